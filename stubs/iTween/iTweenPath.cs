// Stand-in for iTween's iTweenPath: a named path of nodes placed in the scene; GetPath(name) returns
// the nodes of the path of that name in the current scene.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour {
	public string pathName = string.Empty;
	public Vector3[] nodes = new Vector3[0];

	static List<iTweenPath> paths_ = new List<iTweenPath>();

	void Awake() {
		paths_.Add(this);
	}

	public static Vector3[] GetPath(string name) {
		paths_.RemoveAll(p => p == null);
		foreach (iTweenPath p in paths_) {
			if (p.pathName == name) return p.nodes;
		}
		return null;
	}
}
