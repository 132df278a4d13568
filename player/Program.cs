// The player does Unity's host part: it builds the levels in place of Unity scenes (Levels.cs), runs
// the engine stand-in's frame loop, and turns typed lines on standard input into what a person's taps
// would give. It holds no app logic.
//
// Options: --level N (0 sign-in, default; 1 the app), --speed F (game time runs F times real time),
// --src URL (Application.srcValue, the address of the hosting web page).
// Settings read by the engine stand-in: UNITY_WWW_BASE (server base address), UNITY_DATA_PATH.
// Commands: send <path> <message> [value] | type <path> <text> | click <path> | key <KeyCode> |
//           wait <seconds> | show [path] | png <path> <file> | quit
// Each input command (send, type, click, key) is followed by one frame, as a person's taps come in
// separate frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	// Game time per second of real time; frames run about 60 a second of real time.
	public static float Speed = 1f;
	// When set, frames are paced to real time (the command-line player); tests leave it off.
	public static bool Paced;

	static readonly Stopwatch clock = new Stopwatch();
	static double nextFrameAt;

	public static int Main(string[] args)
	{
		int level = 0;
		for (int i = 0; i < args.Length; i++)
		{
			string a = args[i];
			string next = i + 1 < args.Length ? args[i + 1] : null;
			if (a == "--level" && next != null) { level = int.Parse(next, CultureInfo.InvariantCulture); i++; }
			else if (a == "--speed" && next != null) { Speed = float.Parse(next, CultureInfo.InvariantCulture); i++; }
			else if (a == "--src" && next != null) { Application.srcValue = next; i++; }
			else
			{
				Console.Error.WriteLine("usage: Player [--level N] [--speed F] [--src URL] < commands");
				return 2;
			}
		}
		Console.OutputEncoding = new UTF8Encoding(false);
		Engine.output = Console.Out;
		Paced = true;
		clock.Start();

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Levels.Register();
		Engine.LoadLevel(level);
		Frame(); // Start runs before the first command, as no tap comes before the first frame

		while (!Engine.quitRequested)
		{
			string line;
			if (lines.TryTake(out line))
			{
				if (!Execute(line)) break;
			}
			else if (lines.IsCompleted) break;
			else Frame();
		}
		Console.Out.Flush();
		return 0;
	}

	// One frame of Speed/60 seconds of game time; paced to real time when Paced is set.
	public static void Frame()
	{
		Engine.RunFrame(Speed / 60f);
		if (!Paced) return;
		nextFrameAt = Math.Max(nextFrameAt + 1000.0 / 60, clock.Elapsed.TotalMilliseconds - 100);
		double wait = nextFrameAt - clock.Elapsed.TotalMilliseconds;
		if (wait > 0) Thread.Sleep(TimeSpan.FromMilliseconds(wait));
	}

	// Runs frames until that much game time has passed (unpaced: Engine.RunFor, which lets pending
	// downloads arrive).
	public static void Wait(float seconds)
	{
		if (!Paced) { Engine.RunFor(seconds, Speed / 60f); return; }
		int frames = (int)Math.Ceiling(seconds * 60f / Speed - 1e-4);
		for (int i = 0; i < frames && !Engine.quitRequested; i++) Frame();
	}

	static void Say(string text) { Engine.output.WriteLine("[player] " + text); }

	// One command line; false when the player should stop.
	public static bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] w = line.Split(new[] { ' ' }, 2);
		string cmd = w[0], rest = w.Length > 1 ? w[1].Trim() : string.Empty;
		string[] r = rest.Split(new[] { ' ' }, 2);
		string path = r[0], arg = r.Length > 1 ? r[1] : string.Empty;
		try
		{
			switch (cmd)
			{
				case "quit":
					return false;
				case "wait":
					Wait(float.Parse(rest, CultureInfo.InvariantCulture));
					return true;
				case "key":
					Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					Frame();
					return true;
				case "show":
					if (rest.Length == 0) { foreach (GameObject g in Engine.roots) Show(g, 0); }
					else
					{
						GameObject g = Need(rest);
						if (g != null && !g.activeInHierarchy) Say(rest + " is inactive");
						else if (g != null) Show(g, 0);
					}
					return true;
			}
			GameObject target = Need(path);
			if (target == null) return true;
			switch (cmd)
			{
				case "send":
				{
					string[] m = arg.Split(new[] { ' ' }, 2);
					if (m[0].Length == 0) { Say("send needs a message"); break; }
					if (m.Length > 1) target.SendMessage(m[0], Value(m[1].Trim()));
					else target.SendMessage(m[0]);
					break;
				}
				case "type":
				{
					UITextField field = target.GetComponent<UITextField>();
					if (field == null) { Say("no UITextField at " + path); break; }
					foreach (char c in arg) field.TypeCharacter(c);
					break;
				}
				case "click":
				{
					UIListItem item = target.GetComponent<UIListItem>();
					if (item == null) { Say("no list button at " + path); break; }
					item.Click();
					break;
				}
				case "png":
				{
					Renderer ren = target.renderer;
					Texture2D tex = ren == null ? null : ren.material.mainTexture as Texture2D;
					if (tex == null) { Say("no texture at " + path); break; }
					File.WriteAllBytes(arg, tex.EncodeToPNG());
					Say("wrote " + arg + " " + tex.width + "x" + tex.height);
					break;
				}
				default:
					Say("unknown command: " + cmd);
					return true;
			}
			if (cmd != "png") Frame();
		}
		catch (Exception e)
		{
			Say("error in '" + line + "': " + e.GetType().Name + ": " + e.Message);
		}
		return true;
	}

	// A typed value: int, float, true/false, or else text.
	public static object Value(string s)
	{
		int i;
		float f;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (s == "true") return true;
		if (s == "false") return false;
		return s;
	}

	static GameObject Need(string path)
	{
		GameObject g = Find(path);
		if (g == null) Say("no object at " + path);
		return g;
	}

	// The object at a slash path from a root of the scene, active or not.
	public static GameObject Find(string path)
	{
		string[] parts = path.Trim('/').Split('/');
		foreach (GameObject root in Engine.roots)
		{
			if (root.name != parts[0]) continue;
			Transform t = root.transform;
			for (int i = 1; t != null && i < parts.Length; i++) t = t.Find(parts[i]);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	// ---- show: one line per active object, indented by depth, with its visible state

	public static void Show(GameObject g, int depth)
	{
		if (!g.activeInHierarchy) return;
		Engine.output.WriteLine(new string(' ', depth * 2) + g.name + Describe(g));
		for (int i = 0; i < g.transform.GetChildCount(); i++) Show(g.transform.GetChild(i).gameObject, depth + 1);
	}

	static string F(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }
	static string Q(string s) { return "\"" + (s ?? "") + "\""; }

	public static string Describe(GameObject g)
	{
		StringBuilder sb = new StringBuilder();
		foreach (Component c in g.GetComponents<Component>())
		{
			if (c is SpriteText st) sb.Append(" text=" + Q(st.Text) + Tint(" color=", st.color));
			else if (c is UITextField tf) sb.Append(" field=" + Q(tf.Text) + (tf.controlIsEnabled ? "" : " disabled") + (tf.hasFocus ? " focused" : ""));
			else if (c is UIButton b) sb.Append(" button=" + (b.controlIsEnabled ? "enabled" : "disabled"));
			else if (c is UISlider sl) sb.Append(" slider=" + F(sl.Value));
			else if (c is UIRadioBtn rb) sb.Append(" radio=" + (rb.Value ? "on" : "off"));
			else if (c is UIProgressBar pb) sb.Append(" progress=" + F(pb.Value) + (pb.hidden ? " hidden" : ""));
			else if (c is UIStateToggleBtn tb) sb.Append(" toggle=" + tb.stateName);
			else if (c is PackedSprite ps) sb.Append(" anim=" + Q(ps.animName) + " " + ps.animState + " frame=" + ps.frame + " fps=" + F(ps.framerate) + (ps.width != 0 || ps.height != 0 ? " size=" + F(ps.width) + "x" + F(ps.height) : "") + Tint(" color=", ps.color));
			else if (c is SuperSprite ss) sb.Append(" anim=" + Q(ss.animName) + " " + ss.animState);
			else if (c is UIScrollList list) sb.Append(" scroll=" + F(list.ScrollPosition) + " items=" + list.items.Count);
			else if (c is UIListItem li) sb.Append(" item=" + Q(li.Text) + (li.Data != null ? " data=" + Q(li.Data.ToString()) : ""));
			else if (c is GUITexture gt) sb.Append(" guitexture=" + Size(gt.texture));
			else if (c is AudioSource au) sb.Append(" audio=" + (au.clip != null ? au.clip.name : "none") + (au.isPlaying ? " playing" : " stopped") + " vol=" + F(au.volume));
			else if (c is Renderer ren)
			{
				if (!ren.enabled) sb.Append(" renderer=off");
				Material m = ren.material;
				sb.Append(Tint(" mat=", m.color));
				foreach (var kv in m.colors) if (kv.Key != "_Color") sb.Append(" " + kv.Key + "=" + kv.Value);
				foreach (var kv in m.floats) sb.Append(" " + kv.Key + "=" + F(kv.Value));
				foreach (var kv in m.vectors) sb.Append(" " + kv.Key + "=(" + F(kv.Value.x) + ", " + F(kv.Value.y) + ", " + F(kv.Value.z) + ", " + F(kv.Value.w) + ")");
				if (m.mainTexture != null) sb.Append(" texture=" + Size(m.mainTexture));
			}
		}
		Vector3 p = g.transform.position;
		if (p.x != 0 || p.y != 0 || p.z != 0) sb.Append(" pos=" + p);
		Vector3 s = g.transform.localScale;
		if (s.x != 1 || s.y != 1 || s.z != 1) sb.Append(" scale=" + s);
		return sb.ToString();
	}

	// Colours show only when they are not opaque white (the default).
	static string Tint(string label, Color c) { return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : label + c; }

	static string Size(Texture t) { return t == null ? "none" : t.width + "x" + t.height; }
}
