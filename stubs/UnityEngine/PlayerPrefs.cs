// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json in Application.DataFolder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, WriteIndented = true };
		static readonly object s_lock = new object();
		static Store s_store;

		static string FilePath { get { return Path.Combine(Application.DataFolder, "PlayerPrefs.json"); } }

		static Store Prefs
		{
			get
			{
				if (s_store == null)
					s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_options) : new Store();
				return s_store;
			}
		}

		internal static void Reload() { lock (s_lock) s_store = null; }

		/// <summary>
		/// Each setter, DeleteKey and DeleteAll writes the whole file straight away; Unity keeps
		/// changes in memory and writes them on Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { lock (s_lock) { Remove(key); Prefs.Ints[key] = value; Save(); } }
		public static void SetFloat(string key, float value) { lock (s_lock) { Remove(key); Prefs.Floats[key] = value; Save(); } }
		public static void SetString(string key, string value) { lock (s_lock) { Remove(key); Prefs.Strings[key] = value ?? ""; Save(); } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { lock (s_lock) return Prefs.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { lock (s_lock) return Prefs.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { lock (s_lock) return Prefs.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static bool HasKey(string key)
		{
			lock (s_lock) return Prefs.Ints.ContainsKey(key) || Prefs.Floats.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key) { lock (s_lock) { Remove(key); Save(); } }
		public static void DeleteAll() { lock (s_lock) { s_store = new Store(); Save(); } }

		static void Remove(string key) { Prefs.Ints.Remove(key); Prefs.Floats.Remove(key); Prefs.Strings.Remove(key); }

		public static void Save()
		{
			lock (s_lock)
			{
				Directory.CreateDirectory(Application.DataFolder);
				File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, s_options));
			}
		}
	}
}
