// Stand-in for EZ GUI's UIButton: keeps whether the control responds, and colours its renderer.
using UnityEngine;

public class UIButton : MonoBehaviour {
	public bool controlIsEnabled = true;

	public void SetColor(Color c) {
		if (renderer != null) {
			renderer.material.color = c;
		}
	}
}
