// Stand-in for Unity 4's PlayerPrefs: keys kept in a JSON file (PlayerPrefs.filePath, else env PLAYERPREFS_FILE, else ./playerprefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>the file the keys are kept in; null = env PLAYERPREFS_FILE or playerprefs.json</summary>
		public static string filePath;
		static Dictionary<string, object> keys;
		static string loadedFrom;
		static DateTime loadedStamp;
		static readonly object gate = new object();
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		static string CurrentPath => filePath ?? Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

		/// <summary>the keys of the current file, read again when another file is named or the file was changed from outside</summary>
		static Dictionary<string, object> Keys
		{
			get
			{
				string path = Path.GetFullPath(CurrentPath);
				if (keys == null || loadedFrom != path || loadedStamp != File.GetLastWriteTimeUtc(path))
				{
					keys = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path), settings) : null;
					keys ??= new Dictionary<string, object>();
					loadedFrom = path;
					loadedStamp = File.GetLastWriteTimeUtc(path);
				}
				return keys;
			}
		}

		static void Set(string key, object value) { lock (gate) { Keys[key] = value; Save(); } }
		static object Get(string key) { lock (gate) { return Keys.TryGetValue(key, out object v) ? v : null; } }

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Get(key) switch { long l => (int)l, int i => i, _ => defaultValue };
		public static string GetString(string key, string defaultValue = "") => Get(key) is string s ? s : defaultValue;
		public static bool HasKey(string key) => Get(key) != null;
		public static void DeleteKey(string key) { lock (gate) { Keys.Remove(key); Save(); } }
		public static void DeleteAll() { lock (gate) { Keys.Clear(); Save(); } }

		public static void Save()
		{
			lock (gate)
			{
				Dictionary<string, object> k = Keys;
				string dir = Path.GetDirectoryName(loadedFrom);
				if (dir != "") Directory.CreateDirectory(dir);
				File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(k, Formatting.Indented));
				loadedStamp = File.GetLastWriteTimeUtc(loadedFrom);
			}
		}
	}
}
