// Stand-in for the Unity engine's PlayerPrefs: keys kept in PlayerPrefs.json in
// Application.persistentDataPath, read at first use and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string file;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (File.Exists(file))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						{
							if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
							else if (p.Value.ValueKind == JsonValueKind.Number) values[p.Name] = p.Value.TryGetInt32(out int i) ? (object)i : p.Value.GetSingle();
						}
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each set rewrites the whole file at once in this stub, whereas Unity keeps changes
			// in memory until PlayerPrefs.Save is called or the application quits.
			File.WriteAllText(file, JsonSerializer.Serialize(values));
		}

		// host side: Engine.Reset drops the cache, so the next use reads the file again.
		internal static void DropCache() { values = null; file = null; }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
	}
}
