// Stand-in for Unity's runtime statics: Time, Input, Debug, Application, PlayerPrefs, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		/// <summary>The key counts as pressed during the next frame.</summary>
		public static void Press(KeyCode key) { down.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		internal static void Clear() { down.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[log] " + message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
	}

	public enum SystemLanguage { English, Turkish }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always English here, unlike Unity, which reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static void LoadLevel(string name) { Engine.LevelRequested(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.LevelRequested(name, op);
			return op;
		}
		/// <summary>
		/// Only prints the address, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
		public static void Quit() { Console.WriteLine("[quit]"); Engine.quit = true; }
	}

	/// <summary>Keeps the preferences in the JSON file named by the setting PLAYERPREFS, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		internal static void Reload()
		{
			file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
			values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}
		static Dictionary<string, string> Values { get { if (values == null) Reload(); return values; } }
		static void Save() { File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented)); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class SystemInfo
	{
		/// <summary>A device id made once and kept with this device's preferences.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Because the id is kept in PlayerPrefs, DeleteAll or DeleteKey on it makes a new
				// one, unlike Unity's id, which preferences do not touch.
				if (!PlayerPrefs.HasKey("_device_id")) PlayerPrefs.SetString("_device_id", Guid.NewGuid().ToString("N"));
				return PlayerPrefs.GetString("_device_id");
			}
		}
	}
}
