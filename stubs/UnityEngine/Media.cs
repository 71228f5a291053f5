// Stands in for the Unity engine's assets and media: Resources, Texture, Texture2D, TextAsset, AudioClip,
// AudioSource, AudioListener, Animation, ParticleSystem, WWW, and AndroidJavaClass/Object (the Android system).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object { }

	/// <summary>A picture by name; nothing draws it here.</summary>
	public class Texture2D : Texture
	{
		internal Texture2D(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		internal TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
	}

	public class AudioClip : Object { }

	/// <summary>Reads Assets/Resources: pictures, texts and sounds by name without extension; a path with no file
	/// is a prefab named after its component type.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		/// <summary>A picture, text or sound; for a prefab, its template object (in no scene, never active), which
		/// Instantiate builds afresh; null for an unknown name.</summary>
		public static Object Load(string path)
		{
			Object o;
			if (cache.TryGetValue(path, out o)) return o;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
			string file = !Directory.Exists(dir) ? null : Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && FromFile(f) != null);
			if (file != null) o = FromFile(file);
			else
			{
				Type t = PrefabType(name);
				if (t != null)
				{
					GameObject go = Engine.Build(t, name, true);
					go.prefabType = t;
					o = go;
				}
			}
			return cache[path] = o;
		}

		/// <summary>Every asset in the folder and its subfolders.</summary>
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(FromFile).Where(o => o != null).ToArray();
		}

		static Object FromFile(string file)
		{
			Object o;
			if (cache.TryGetValue(file, out o)) return o;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": o = new Texture2D(name); break;
				case ".txt": case ".json": case ".bytes": case ".csv": case ".xml": o = new TextAsset(name, File.ReadAllBytes(file)); break;
				case ".wav": case ".ogg": case ".mp3": o = new AudioClip { name = name }; break;
				default: return null;
			}
			return cache[file] = o;
		}

		/// <summary>The component type a prefab is named after: "CardDeck", "Date" (UIDate), "UI_BackdropItem"
		/// (UIBackdropItem), "UI_LanguageItem_Horizontal" (UILanguageItem).</summary>
		static Type PrefabType(string name)
		{
			int cut = name.LastIndexOf('_');
			string[] names = { name, "UI" + name, name.Replace("_", ""), cut > 0 ? name.Substring(0, cut).Replace("_", "") : null };
			List<Type> types = new List<Type>();
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try { types.AddRange(a.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType)); }
				catch (System.Reflection.ReflectionTypeLoadException e) { types.AddRange(e.Types.Where(t => t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)); }
			}
			foreach (string n in names)
			{
				Type found = types.FirstOrDefault(t => t.Name == n);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary>The names of the clips played by any source, in order.</summary>
		public static readonly List<string> played = new List<string>();

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null) return;
			played.Add(clip.name);
			isPlaying = true;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null) played.Add(clip.name);
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	/// <summary>No clip runs here: playing one ends at once, and is recorded.</summary>
	public class Animation : Behaviour
	{
		/// <summary>"path/of/object:clip" for every clip played, in order.</summary>
		public static readonly List<string> played = new List<string>();

		public bool isPlaying { get { return false; } }

		public bool Play() { return Play(""); }

		public bool Play(string animation)
		{
			played.Add(Engine.PathOf(gameObject) + ":" + animation);
			return true;
		}

		public void Rewind() { }
		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true) { isPlaying = true; }
		public void Stop(bool withChildren = true) { isPlaying = false; }
	}

	/// <summary>Reads file:// (and Android's jar:file://) URLs at once; there is no network, so other URLs fail, and so does a path with no scheme.</summary>
	public class WWW
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D(Name); } }
		string Name { get { return error != null ? "" : Path.GetFileNameWithoutExtension(url); } }

		public WWW(string url)
		{
			this.url = url;
			bytes = new byte[0];
			string path = url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(4) : url;
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string p = Uri.UnescapeDataString(path.Substring(7)).TrimStart('/');
				path = p.Length > 1 && p[1] == ':' ? p : "/" + p;
			}
			else
			{
				// A path with no scheme is no URL to Unity either.
				error = (url.Contains("://") ? "no network here for " : "no URL scheme in ") + url;
				return;
			}
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "no file at " + path;
		}

		public AudioClip GetAudioClip(bool threeD = false, bool stream = false) { return error != null ? null : new AudioClip { name = Name }; }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	/// <summary>The Android system and the analytics agent: every call is recorded; answers are empty
	/// (a new object for object types, "" for strings, default values otherwise).</summary>
	public class AndroidJavaObject
	{
		public static readonly List<(string className, string method, object[] args)> calls = new List<(string, string, object[])>();
		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (!(this is AndroidJavaClass)) Record("<init>", args);
		}

		internal AndroidJavaObject(bool quiet, string className) { this.className = className; }

		void Record(string method, object[] args) { calls.Add((className, method, args ?? new object[0])); }

		T Answer<T>(string method, object[] args)
		{
			Record(method, args);
			Type t = typeof(T);
			if (t == typeof(string)) return (T)(object)"";
			if (typeof(AndroidJavaObject).IsAssignableFrom(t)) return (T)(object)new AndroidJavaObject(true, className + "." + method);
			if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public T Get<T>(string fieldName) { return Answer<T>(fieldName, null); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
