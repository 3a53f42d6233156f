// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.json under
// Application.persistentDataPath. Every change is written at once (as Unity writes on quit); the file is read
// again after EngineHost.Reset or when persistentDataPath changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		internal static void ResetCache() { values = null; loadedFrom = null; }

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string file = FilePath;
				if (values != null && loadedFrom == file) return values;
				values = new Dictionary<string, object>();
				loadedFrom = file;
				if (!File.Exists(file)) return values;
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					{
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						{
							JsonElement v;
							if (p.Value.TryGetProperty("int", out v)) values[p.Name] = v.GetInt32();
							else if (p.Value.TryGetProperty("float", out v)) values[p.Name] = v.GetSingle();
							else if (p.Value.TryGetProperty("string", out v)) values[p.Name] = v.GetString();
						}
					}
				}
				catch (Exception e) { Debug.LogError("PlayerPrefs file unreadable: " + e.Message); }
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			Dictionary<string, object> all = Values;
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> p in all)
					{
						w.WriteStartObject(p.Key);
						if (p.Value is int) w.WriteNumber("int", (int)p.Value);
						else if (p.Value is float) w.WriteNumber("float", (float)p.Value);
						else w.WriteString("string", (string)p.Value);
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(FilePath, ms.ToArray());
			}
		}
	}
}
