// Stand-in for the Unity engine's player loop and scene: it keeps the objects of the current scene,
// runs the scripts' lifecycle, messages and coroutines as Unity does, and prints what a person would
// see or hear as lines on Engine.output. The host (the player, the tests) drives it through the
// members marked "host side".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// host side: where every printed line goes.
		public static TextWriter output = Console.Out;

		static readonly object printLock = new object();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>(), keysThisFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, MethodInfo> lifecycleCache = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, List<MethodInfo>> messageCache = new Dictionary<string, List<MethodInfo>>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static int pendingLevel = -1;
		static bool deferring;
		internal static int frame;
		internal static double time;

		// host side: set by Application.Quit.
		public static bool quitRequested { get; private set; }

		// host side: the current scene's root objects, in order.
		public static IEnumerable<GameObject> roots
		{
			get { foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null && !g.destroyed) yield return g; }
		}

		// host side
		public static void RegisterLevel(int index, Action build) { levels[index] = build; }

		// host side: destroys the scene at once and builds that level; Awake follows the builder.
		public static void LoadLevel(int index)
		{
			pendingLevel = -1;
			DestroyScene();
			Build(levels[index]);
		}

		// host side: builds objects with Awake deferred until the builder returns.
		public static void Build(Action build)
		{
			deferring = true;
			try { build(); }
			finally { deferring = false; }
			foreach (GameObject g in objects.ToArray()) if (g.activeInHierarchy) AwakeObject(g);
		}

		// host side: one frame.
		public static void RunFrame(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime;
			time += deltaTime;
			keysThisFrame.Clear();
			keysThisFrame.UnionWith(pressedKeys);
			pressedKeys.Clear();

			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					CallLifecycle(mb, "Start");
				}
			foreach (string step in new[] { "Update", "FixedUpdate" })
				foreach (MonoBehaviour mb in LiveBehaviours())
					if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallLifecycle(mb, step);

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.Ready()) co.Step();
			}
			coroutines.RemoveAll(c => c.done);

			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingLevel >= 0) LoadLevel(pendingLevel);
			keysThisFrame.Clear();
		}

		// host side: frames until that much game time has passed.
		public static void RunFor(float seconds, float deltaTime = 1f / 60)
		{
			double end = time + seconds - 1e-6;
			while (time < end && !quitRequested)
			{
				if (WWW.pending > 0) System.Threading.Thread.Sleep((int)(deltaTime * 1000)); // game time keeps pace with real time while a download is out
				RunFrame(deltaTime);
			}
		}

		// host side: frames until the condition holds or maxSeconds of game time passed.
		public static bool RunUntil(Func<bool> condition, float maxSeconds, float deltaTime = 1f / 60)
		{
			double end = time + maxSeconds - 1e-6;
			while (!condition() && time < end && !quitRequested)
			{
				if (WWW.pending > 0) System.Threading.Thread.Sleep((int)(deltaTime * 1000)); // game time keeps pace with real time while a download is out
				RunFrame(deltaTime);
			}
			return condition();
		}

		// host side: GetKeyDown(key) is true during the next frame.
		public static void PressKey(KeyCode key) { pressedKeys.Add(key); }

		// host side: back to a fresh start, for tests.
		public static void Reset()
		{
			DestroyScene();
			levels.Clear();
			pendingLevel = -1;
			pressedKeys.Clear();
			keysThisFrame.Clear();
			quitRequested = false;
			frame = 0;
			time = 0;
			Time.deltaTime = 0;
			AudioListener.volume = 1f;
			PlayerPrefs.DropCache();
			Application.srcValue = Application.SrcValueDefault();
		}

		internal static void Print(string line)
		{
			lock (printLock) output.WriteLine(line);
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Print("[exception] " + e.GetType().FullName + ": " + e.Message);
			// the first frame outside the framework: the script's line that threw
			foreach (string stackLine in (e.StackTrace ?? "").Split('\n'))
				if (!stackLine.TrimStart().StartsWith("at System.")) { Print(stackLine.TrimEnd()); break; }
		}

		internal static bool GetKeyDown(KeyCode key) { return keysThisFrame.Contains(key); }
		internal static void RequestQuit() { quitRequested = true; }
		internal static void ScheduleLevel(int index) { pendingLevel = index; }

		// ---- objects and components

		internal static void AddObject(GameObject g) { objects.Add(g); }

		internal static Component CreateComponent(GameObject g, Type type)
		{
			GameObject before = Component.creating;
			Component.creating = g;
			try { return (Component)Activator.CreateInstance(type, true); }
			finally { Component.creating = before; }
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == null) return null;
			Component c = CreateComponent(g, type);
			g.components.Add(c);
			if (!deferring && c is MonoBehaviour && g.activeInHierarchy) Awake((MonoBehaviour)c);
			return c;
		}

		internal static Type TypeByName(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) typeCache[name] = found;
			return found;
		}

		// The object and its descendants, depth-first, parent before children.
		internal static List<GameObject> Subtree(GameObject root, bool activeOnly)
		{
			List<GameObject> list = new List<GameObject>();
			if (activeOnly && !root.activeInHierarchy) return list;
			AddSubtree(root, activeOnly, list);
			return list;
		}

		static void AddSubtree(GameObject g, bool activeOnly, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform c in g.transform.children.ToArray())
				if (!activeOnly || c.gameObject.activeSelf_) AddSubtree(c.gameObject, activeOnly, list);
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject r in roots)
					if (r.name == parts[0] && r.activeInHierarchy)
					{
						Transform t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject r in roots)
				foreach (GameObject g in Subtree(r, true)) if (g.name == name) return g;
			return null;
		}

		// Runs a change of active flags or parents, then Awake for what became active and a stop of
		// the coroutines of what became inactive.
		internal static void ChangeActivation(GameObject root, Action change)
		{
			List<GameObject> sub = Subtree(root, false);
			bool[] before = new bool[sub.Count];
			for (int i = 0; i < sub.Count; i++) before[i] = sub[i].activeInHierarchy;
			change();
			for (int i = 0; i < sub.Count; i++)
				if (before[i] && !sub[i].activeInHierarchy) StopCoroutines(sub[i]);
			if (deferring) return;
			for (int i = 0; i < sub.Count; i++)
				if (!before[i] && sub[i].activeInHierarchy) AwakeObject(sub[i]);
		}

		static void AwakeObject(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken && !mb.destroyed && g.activeInHierarchy) Awake(mb);
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			CallLifecycle(mb, "Awake");
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed)
					foreach (Component c in g.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		internal static void ScheduleDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				if (g.transform.parent_ != null) g.transform.parent_.children.Remove(g.transform);
				foreach (GameObject d in Subtree(g, false))
				{
					StopCoroutines(d);
					d.destroyed = true;
					foreach (Component dc in d.components) dc.destroyed = true;
					objects.Remove(d);
				}
			}
			else if (c != null)
			{
				if (c is Transform) return;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
			}
			else o.destroyed = true;
		}

		static void DestroyScene()
		{
			foreach (GameObject g in new List<GameObject>(roots)) DestroyNow(g);
			objects.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
		}

		// ---- reflection: lifecycle methods and messages

		static MethodInfo Lifecycle(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo m;
			if (lifecycleCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == 0) { m = mi; break; }
			lifecycleCache[key] = m;
			return m;
		}

		static void CallLifecycle(MonoBehaviour mb, string name)
		{
			MethodInfo m = Lifecycle(mb.GetType(), name);
			if (m != null) Call(mb, m, null);
		}

		static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			}
			catch (Exception e) { Report(e); }
		}

		// Methods with that name and at most one parameter, most derived class first.
		static List<MethodInfo> Receivers(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			List<MethodInfo> list;
			if (messageCache.TryGetValue(key, out list)) return list;
			list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) list.Add(mi);
			messageCache[key] = list;
			return list;
		}

		// One method per component: with a value, the first whose parameter takes it; else one without
		// parameters; else the first with one parameter.
		static MethodInfo Pick(List<MethodInfo> list, object value)
		{
			if (value != null)
				foreach (MethodInfo m in list)
					if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return m;
			foreach (MethodInfo m in list) if (m.GetParameters().Length == 0) return m;
			return list.Count > 0 ? list[0] : null;
		}

		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (type == typeof(string)) return value.ToString();
			Type u = Nullable.GetUnderlyingType(type) ?? type;
			if (u.IsEnum) return value is string ? Enum.Parse(u, (string)value) : Enum.ToObject(u, value);
			return System.Convert.ChangeType(value, u, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static void Send(GameObject target, string name, object value, SendMessageOptions options, bool broadcast)
		{
			if (!target.activeInHierarchy) return;
			int received = 0;
			foreach (GameObject g in broadcast ? Subtree(target, true) : new List<GameObject> { target })
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					MethodInfo m = Pick(Receivers(mb.GetType(), name), value);
					if (m == null) continue;
					received++;
					object[] args = null;
					if (m.GetParameters().Length == 1)
					{
						try { args = new object[] { Convert(value, m.GetParameters()[0].ParameterType) }; }
						catch (Exception e) { Report(e); continue; }
					}
					Call(mb, m, args);
				}
			}
			if (received == 0 && options == SendMessageOptions.RequireReceiver) Print("[error] SendMessage " + name + " has no receiver");
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner || !owner.gameObject.activeInHierarchy)
			{
				Print("[error] Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		static void StopCoroutines(GameObject g)
		{
			foreach (Coroutine co in coroutines) if (co.owner.gameObject == (object)g) co.done = true;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		object waitFor;
		int yieldFrame;
		double resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal bool Ready()
		{
			if (waitFor is WWW) return ((WWW)waitFor).isDone;
			if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
			if (Engine.frame <= yieldFrame) return false;
			return waitFor is WaitForSeconds ? Engine.time >= resumeAt - 1e-5 : true;
		}

		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Engine.Report(e); more = false; }
			if (!more) { done = true; return; }
			waitFor = routine.Current;
			yieldFrame = Engine.frame;
			if (waitFor is WaitForSeconds) resumeAt = Engine.time + ((WaitForSeconds)waitFor).seconds;
		}
	}
}
