// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a JSON file in the persistent data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{

	public static class PlayerPrefs
	{
		static Dictionary<string, JValue> _values;
		static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");
		internal static void Unload() => _values = null;

		static Dictionary<string, JValue> Values
		{
			get
			{
				if (_values != null) return _values;
				_values = new Dictionary<string, JValue>();
				try
				{
					if (File.Exists(FilePath))
						foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
							if (p.Value is JValue v) _values[p.Name] = v;
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
				return _values;
			}
		}

		/// <summary>
		/// Each set writes the whole file at once. Unity keeps changes in memory until Save is
		/// called or the application quits.
		/// </summary>
		static void Set(string key, JValue v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) => Set(key, new JValue(value));
		public static void SetFloat(string key, float value) => Set(key, new JValue(value));
		public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v.Type == JTokenType.Float ? (float)v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void Save()
		{
			var o = new JObject();
			foreach (var p in Values) o[p.Key] = p.Value;
			var tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, o.ToString(Formatting.Indented));
			File.Move(tmp, FilePath, true);
		}
	}
}
