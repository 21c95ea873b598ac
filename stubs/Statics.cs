// Stand-in for the Unity engine: time, input, screen, application, console, saved preferences and
// resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		// 1/30 s, a hair long as a real frame is never exact: sums of exact 1/30f hit 0.5f on the dot,
		// which Unity never does (PopupManager waits for more than 0.5 s and would wait forever).
		internal const float frame = 0.0333334f;
		public static float timeScale = 1f;
		public static float deltaTime { get { return frame * timeScale; } }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum KeyCode { A, C, D, E, N, P, R, V, Escape, Alpha1, Alpha2, Alpha3, Keypad1, Keypad2, Keypad3 }

	public static class Input
	{
		internal static KeyCode? down, up;
		public static bool GetKeyDown(KeyCode key) { return down == key; }
		public static bool GetKeyUp(KeyCode key) { return up == key; }
		// The pointer stands on the hovered object, or in the middle of the screen.
		public static Vector3 mousePosition
		{
			get { return Scene.hovered ? Camera.WorldToScreenPoint(Scene.hovered.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static bool showCursor = true;
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android, WP8Player }

	public enum SystemLanguage { English, French }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage
		{
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("fr") ? SystemLanguage.French : SystemLanguage.English; }
		}
		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Scene.pendingLevel = name; }
		public static void Quit() { Scene.quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Scene.Print(message.ToString()); }
	}

	// Kept in a JSON file so that it lasts from run to run; PLAYERPREFS_FILE sets its path.
	public static class PlayerPrefs
	{
		static Dictionary<string, double> values;

		static string path
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dungeon-prefs.json"); }
		}

		static Dictionary<string, double> all
		{
			get
			{
				if (values == null)
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(path)) : new Dictionary<string, double>();
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static int GetInt(string key) { double v; return all.TryGetValue(key, out v) ? (int)v : 0; }
		public static float GetFloat(string key) { double v; return all.TryGetValue(key, out v) ? (float)v : 0f; }
		public static void SetInt(string key, int value) { all[key] = value; Save(); }
		public static void SetFloat(string key, float value) { all[key] = value; Save(); }
		public static void DeleteAll() { all.Clear(); Save(); }
		public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(all)); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load<GameObject>(path); }

		// The prefab file when there is one; otherwise a blank placeholder named after the path's end.
		public static T Load<T>(string path) where T : Object
		{
			string key = typeof(T).Name + ":" + path;
			Object o;
			if (!loaded.TryGetValue(key, out o))
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path + ".json");
				if (typeof(T) == typeof(GameObject))
					o = File.Exists(file) ? SceneFile.LoadPrefab(file) : new GameObject(name, false) { placeholder = true };
				else
					o = (T)Activator.CreateInstance(typeof(T));
				o.name = name;
				loaded[key] = o;
			}
			return (T)o;
		}
	}
}
