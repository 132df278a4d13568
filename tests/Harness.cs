// Test harness: the stand-in server on a loopback port, and a fresh engine that loads the player's
// levels, with an empty data folder for each test.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public const string Email = "maya.lind@lakeside.example", Password = "exhale42";
	public const string NoAppEmail = "tom.berg@northgate.example", NoAppPassword = "inhale7";
	public const string QuoteEmail = "ines.moreau@lakeside.example", QuotePassword = "sé\"cret\\7";
	static Process server_;
	public static StringWriter output = new StringWriter();

	// The server's base address; started once, on a free loopback port, for the whole run.
	public static string Server()
	{
		if (server_ == null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory); // tests/bin/<config>/net10.0
			string root = bin.Parent.Parent.Parent.Parent.FullName;
			string dll = Path.Combine(root, "stubs", "Server", "bin", bin.Parent.Name, bin.Name, "Server.dll");
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port) { RedirectStandardOutput = true };
			server_ = Process.Start(start);
			server_.StandardOutput.ReadLine(); // "listening on ..."
			AppDomain.CurrentDomain.ProcessExit += (s, e) => server_.Kill();
			Environment.SetEnvironmentVariable("UNITY_WWW_BASE", "http://127.0.0.1:" + port);
		}
		return Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
	}

	// A fresh engine and data folder (kept when keepData), then the level loaded and its first frame.
	public static void Load(int level, bool keepData = false)
	{
		Server();
		Engine.Reset();
		try { WorkoutSessionLibrary.sharedManager.clearForLogout(); } catch (NullReferenceException) { }
		if (!keepData)
		{
			string old = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
			if (old != null && old.Contains("player-test")) Directory.Delete(old, true);
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Directory.CreateTempSubdirectory("player-test").FullName);
		}
		output = new StringWriter();
		Engine.output = output;
		Levels.Register();
		Engine.LoadLevel(level);
		Engine.RunFrame(1f / 60);
	}

	public static GameObject Find(string path) { return Program.Find(path); }

	public static string Text(string path) { return Find(path).GetComponent<SpriteText>().Text; }

	public static void Run(string commands)
	{
		foreach (string line in commands.Split('\n')) Program.Execute(line);
	}

	public static bool Until(Func<bool> condition, float seconds = 60) { return Engine.RunUntil(condition, seconds); }

	// Signs in on level 0 (the subscription check stops there with the login stored), then starts
	// the app on level 1 (after signedIn, when given) and waits until it is ready.
	public static void StartApp(Action signedIn = null)
	{
		Load(0);
		Find("loginPanel").GetComponent<LoginPanelController>().login(Email, Password);
		Assert.True(Until(() => PlayerPrefs.GetString("login_info", "") != ""));
		if (signedIn != null) signedIn();
		Load(1, true);
		Assert.True(Until(() => Find("Notifications/warningPopup").activeSelf)); // the first-run warning ends the start
	}

	// Posts to the stand-in server's API with the stored login's session id; the answer's JSON.
	public static System.Collections.Generic.Dictionary<string, object> Api(string route, string fields = "")
	{
		string session = JsonFx.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(PlayerPrefs.GetString("login_info"))["session_id"].ToString();
		string body = "{\"session_id\":\"" + session + "\", \"app\":\"pranayama\"" + fields + "}";
		using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
		{
			string text = http.PostAsync(Server() + "/api/" + route, new System.Net.Http.StringContent(body)).Result.Content.ReadAsStringAsync().Result;
			return JsonFx.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(text);
		}
	}
}
