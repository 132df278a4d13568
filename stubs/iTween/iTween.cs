// Stand-in for the iTween tweening library: each tween is an iTween component on the target object
// that moves a position, scale or material alpha to its target over "time" seconds of game time
// (linearly), then sends "oncomplete" to "oncompletetarget" (default: the object itself).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInOutCubic, linear }
	public enum LoopType { none }

	string kind_;
	float time_, elapsed_;
	bool done_;
	Hashtable args_;
	Vector3 from_, to_;
	Vector3[] path_;
	Renderer[] renderers_;
	float[] fromAlpha_;
	float toAlpha_;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, "move", args);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, "scale", args);
	}

	public static void FadeTo(GameObject target, Hashtable args) {
		Launch(target, "fade", args);
	}

	public static void FadeTo(GameObject target, float alpha, float time) {
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	static void Launch(GameObject target, string kind, Hashtable args) {
		// A new tween of a kind replaces the one of that kind already running on the object.
		foreach (iTween old in target.GetComponents<iTween>()) {
			if (old.kind_ == kind && !old.done_) {
				old.done_ = true;
				Destroy(old);
			}
		}
		iTween tw = target.AddComponent<iTween>();
		tw.kind_ = kind;
		tw.args_ = args;
		tw.time_ = args.Contains("time") ? Convert.ToSingle(args["time"]) : 0f;
		Transform tr = target.transform;
		if (kind == "move") {
			tw.from_ = tr.position;
			if (args.Contains("path")) {
				tw.path_ = (Vector3[])args["path"];
			} else {
				object p = args["position"];
				tw.to_ = p is Transform ? ((Transform)p).position : (Vector3)p;
			}
		} else if (kind == "scale") {
			tw.from_ = tr.localScale;
			tw.to_ = (Vector3)args["scale"];
		} else {
			tw.toAlpha_ = Convert.ToSingle(args["alpha"]);
			tw.renderers_ = target.GetComponentsInChildren<Renderer>();
			tw.fromAlpha_ = new float[tw.renderers_.Length];
			for (int i = 0; i < tw.renderers_.Length; i++) {
				tw.fromAlpha_[i] = tw.renderers_[i].material.color.a;
			}
		}
		if (tw.time_ <= 0f) {
			tw.Step(0f);
		}
	}

	void Update() {
		if (!done_) {
			Step(Time.deltaTime);
		}
	}

	void Step(float dt) {
		elapsed_ += dt;
		float t = time_ <= 0f || elapsed_ >= time_ ? 1f : elapsed_ / time_;
		if (kind_ == "move") {
			transform.position = path_ != null ? OnPath(t) : Lerp(from_, to_, t);
		} else if (kind_ == "scale") {
			transform.localScale = Lerp(from_, to_, t);
		} else {
			for (int i = 0; i < renderers_.Length; i++) {
				if (renderers_[i] == null) continue;
				Color c = renderers_[i].material.color;
				c.a = fromAlpha_[i] + (toAlpha_ - fromAlpha_[i]) * t;
				renderers_[i].material.color = c;
			}
		}
		if (t >= 1f) {
			done_ = true;
			Destroy(this);
			if (args_.Contains("oncomplete")) {
				GameObject target = args_.Contains("oncompletetarget") ? (GameObject)args_["oncompletetarget"] : gameObject;
				target.SendMessage((string)args_["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// Along the path's nodes, each leg taking an equal share of the time.
	Vector3 OnPath(float t) {
		if (path_.Length == 1 || t >= 1f) return path_[path_.Length - 1];
		float f = t * (path_.Length - 1);
		int i = (int)f;
		return Lerp(path_[i], path_[i + 1], f - i);
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}
}
