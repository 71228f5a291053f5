// Stands in for the Unity engine's services: Time, Application, Screen, Input, SystemInfo, Debug (Player.log)
// and PlayerPrefs (kept in a JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only five of Unity's platforms, each with the number Unity gives it.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	/// <summary>
	/// Only the Escape key, with Unity's number; Unity's KeyCode lists every key.
	/// </summary>
	public enum KeyCode { Escape = 27 }

	/// <summary>Simulated: every frame lasts deltaTime (1/60 s).</summary>
	public static class Time
	{
		internal const double Step = 1.0 / 60;
		internal static int frames;
		internal static double now { get { return frames * Step; } }

		public static float deltaTime { get { return (float)Step; } }
		public static int frameCount { get { return frames; } }
	}

	public static class Application
	{
		/// <summary>Every URL opened (the browser, store and mail app), in order.</summary>
		public static readonly List<string> openedURLs = new List<string>();

		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		/// <summary>The assets folder.</summary>
		public static string dataPath { get; internal set; } = "Assets";
		/// <summary>On Android a jar:file:// URL into the package, as Unity gives it there; elsewhere a plain path.</summary>
		public static string streamingAssetsPath { get { string path = Path.GetFullPath(Path.Combine(dataPath, "StreamingAssets")); return platform == RuntimePlatform.Android ? "jar:file://" + path : path; } }
		public static string persistentDataPath { get; internal set; }
		/// <summary>
		/// These are fixed values here; Unity reads the product name, identifier and version from
		/// the project's player settings.
		/// </summary>
		public static string productName { get { return "Solitaire"; } }
		public static string identifier { get { return "com.example.solitaire"; } }
		public static string bundleIdentifier { get { return identifier; } }
		public static string version { get { return "1.0"; } }

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			// Nothing opens here: the URL is only recorded and printed, where Unity hands it to
			// the device's browser or app.
			Console.WriteLine("OpenURL: " + url);
		}

		/// <summary>The scene loads at the end of the frame.</summary>
		public static void LoadLevel(int index) { Player.pendingScene = index; }
	}

	public static class Screen
	{
		static ScreenOrientation requested = ScreenOrientation.Portrait, current = ScreenOrientation.Portrait;

		/// <summary>Remembered as set; with AutoRotation the screen follows the device's upright orientations.</summary>
		public static ScreenOrientation orientation
		{
			get
			{
				int d = (int)Input.deviceOrientation;
				if (requested == ScreenOrientation.AutoRotation && d >= 1 && d <= 4) current = (ScreenOrientation)d;
				return current;
			}
			set
			{
				requested = value;
				if (value != ScreenOrientation.AutoRotation) current = value;
			}
		}

		internal static void Reset() { requested = current = ScreenOrientation.Portrait; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();

		public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;

		/// <summary>True during the frame after the player's key input.</summary>
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed model, and on Android a fixed system string; Unity reports the real device.
		/// </summary>
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return Application.platform == RuntimePlatform.Android ? "Android OS 10 / API-29" : Environment.OSVersion.ToString(); } }
	}

	/// <summary>Writes to Player.log in persistentDataPath, begun afresh at each Player.Start, as Unity's player does.</summary>
	public static class Debug
	{
		static StreamWriter log;

		static void Write(string line)
		{
			if (log == null)
			{
				// Until Player.Start sets persistentDataPath, lines are dropped; Unity's Debug.Log
				// always reaches its console and log.
				if (Application.persistentDataPath == null) return;
				Directory.CreateDirectory(Application.persistentDataPath);
				log = new StreamWriter(Path.Combine(Application.persistentDataPath, "Player.log"), false) { AutoFlush = true };
			}
			log.WriteLine(line);
		}

		internal static void Close()
		{
			if (log != null) log.Dispose();
			log = null;
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }
		internal static void LogException(Exception exception) { Write("Exception: " + exception); }
		public static void Assert(bool condition) { Assert(condition, null); }

		public static void Assert(bool condition, object message)
		{
			if (!condition) LogError("Assertion failed: " + message);
		}
	}

	/// <summary>Kept in PlayerPrefs.json under persistentDataPath, read at first use, written at every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return prefs;
				foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
					prefs[p.Name] = p.Value.Type == JTokenType.Integer ? p.Value.Value<int>() : (object)p.Value.Value<string>();
				return prefs;
			}
		}

		internal static void Reset() { prefs = null; }

		static void Set(string key, object value)
		{
			Prefs[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
		}
	}
}
