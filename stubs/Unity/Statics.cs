// Stand-in for the Unity engine's static services: Time, Debug, Input, Screen and Application.
// What a person would see (log lines, opened pages, calls to the hosting web page) is printed.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		// host side: game time since the start.
		public static float time { get { return (float)Engine.time; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("[log] " + (message == null ? "Null" : message.ToString())); }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.GetKeyDown(key); }
		public static int touchCount { get { return 0; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
	}

	public static class Screen
	{
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool fullScreen;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		// The address of the web page that hosts the player; the host may set it.
		public static string srcValue = SrcValueDefault();

		internal static string SrcValueDefault() { return Environment.GetEnvironmentVariable("UNITY_SRC_VALUE") ?? ""; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Engine.Print("[open-url] " + url); }

		public static void ExternalCall(string functionName, params object[] args)
		{
			Engine.Print("[external] " + functionName + (args == null || args.Length == 0 ? "" : " " + string.Join(" ", args)));
		}

		// Loads at the end of the frame.
		public static void LoadLevel(int index) { Engine.ScheduleLevel(index); }

		public static void Quit() { Engine.RequestQuit(); }
	}
}
