// Stand-in for the Unity engine's components: Component, Transform, Behaviour, MonoBehaviour,
// Renderer with its Material, Camera, GUITexture, and the plain assets Font and TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject creating;
		readonly GameObject gameObject_;

		public Component() { gameObject_ = creating; }

		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_.transform; } }
		public Renderer renderer { get { return gameObject_.renderer; } }
		public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
		public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }

		public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject_.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject_.GetComponentsInChildren(type); }

		public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject_.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject_.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value) { gameObject_.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, value, options); }
	}

	public class Transform : Component
	{
		internal Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		// The rotation as Euler angles in degrees; Rotate adds to it.
		public Vector3 eulerAngles;

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			eulerAngles = new Vector3((eulerAngles.x + xAngle) % 360f, (eulerAngles.y + yAngle) % 360f, (eulerAngles.z + zAngle) % 360f);
		}

		public Transform parent
		{
			get { return parent_; }
			set
			{
				for (Transform t = value; t != null; t = t.parent_) if (t == this) return;
				Engine.ChangeActivation(gameObject, () => {
					if (parent_ != null) parent_.children.Remove(this);
					parent_ = value;
					if (value != null) value.children.Add(this);
				});
			}
		}

		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		// Direct children, active or not; "a/b" walks down.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Renderer : Component
	{
		Material material_;
		public bool enabled = true;
		public Material material { get { if (material_ == null) material_ = new Material(); return material_; } set { material_ = value; } }
		public Material[] materials { get { return new Material[] { material }; } }
	}

	public class Material : Object
	{
		// host side: the named shader values, for the player's display.
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public Texture mainTexture;

		// host side: Renderer makes one per renderer.
		public Material() { colors["_Color"] = new Color(1f, 1f, 1f, 1f); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; colors.TryGetValue(propertyName, out c); return c; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; floats.TryGetValue(propertyName, out f); return f; }
		public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { Vector4 v; vectors.TryGetValue(propertyName, out v); return v; }
	}

	public class Camera : Behaviour
	{
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
	}
}
