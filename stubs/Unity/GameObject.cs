// Stand-in for the Unity engine's GameObject: a named scene object with a Transform, components in
// order, a tag and an active flag; it is active in the hierarchy when it and all its parents are.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;
		readonly Transform transform_;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform_ = (Transform)Engine.CreateComponent(this, typeof(Transform));
			components.Add(transform_);
			Engine.AddObject(this);
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string can be set as the tag here, while Unity throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool active { get { return activeSelf_; } set { SetActive(value); } }
		// host side: Unity 4's names for the own flag and for the flag in the hierarchy.
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy
		{
			// A destroyed object reports false here, where reading this property on a destroyed
			// object in Unity throws a MissingReferenceException.
			get { return !destroyed && activeSelf_ && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { Engine.ChangeActivation(this, () => activeSelf_ = value); }

		public void SetActiveRecursively(bool value)
		{
			Engine.ChangeActivation(this, () => { foreach (GameObject g in Engine.Subtree(this, false)) g.activeSelf_ = value; });
		}

		public static GameObject Find(string name) { return Engine.Find(name); }

		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
		public Component AddComponent(string className) { return Engine.AddComponent(this, Engine.TypeByName(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		// Leaves out objects that are not active in the hierarchy.
		public T[] GetComponentsInChildren<T>() { return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)(object)c); }

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in Engine.Subtree(this, true))
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options, false); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options, false); }

		public void BroadcastMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options, true); }
		public void BroadcastMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options, true); }
	}
}
