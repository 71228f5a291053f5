// Stands in for the Unity player: its main loop (frames, scenes) and the device's touch screen, keys and sensors.
// For the start and the tests only; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>The seed of UnityEngine.Random, applied at each Start.</summary>
		public static int Seed = 1;
		/// <summary>Appended to Screen(), e.g. the cards of each slot.</summary>
		public static Func<string> ExtraScreen;
		/// <summary>Objects Screen() leaves out with their children, e.g. the cards ExtraScreen lists.</summary>
		public static Func<GameObject, bool> HideFromScreen;
		/// <summary>Exceptions thrown out of the game's callbacks and coroutines (logged, and the player carries on, as Unity's does).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static int pendingScene = -1;
		static readonly Dictionary<int, Type[]> scenes = new Dictionary<int, Type[]>();

		/// <summary>Ends what ran before (OnApplicationQuit, then every object destroyed) and starts afresh.</summary>
		public static void Start(RuntimePlatform platform, string assetsFolder, string dataFolder)
		{
			foreach (Behaviour b in Engine.behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Engine.Send(b, "OnApplicationQuit");
			foreach (GameObject go in Engine.roots.ToArray()) Engine.DestroyNow(go);
			Engine.roots.Clear();
			Engine.behaviours.Clear();
			Engine.coroutines.Clear();
			Engine.destroyQueue.Clear();
			Resources.cache.Clear();
			PlayerPrefs.Reset();
			Debug.Close();
			scenes.Clear();
			pendingScene = -1;
			Exceptions.Clear();
			Time.frames = 0;
			Application.openedURLs.Clear();
			AudioSource.played.Clear();
			Animation.played.Clear();
			AndroidJavaObject.calls.Clear();
			Advertisement.Reset();
			Input.down.Clear();
			Input.pending.Clear();
			Input.deviceOrientation = DeviceOrientation.Portrait;
			UnityEngine.Screen.Reset();
			AudioListener.volume = 1f;
			Random.rng = new System.Random(Seed);
			Application.platform = platform;
			Application.dataPath = Path.GetFullPath(assetsFolder);
			Application.persistentDataPath = Path.GetFullPath(dataFolder);
			Directory.CreateDirectory(Application.persistentDataPath);
		}

		/// <summary>A scene is its root component types: each gets a root object named after it.</summary>
		public static void RegisterScene(int index, params Type[] rootTypes) { scenes[index] = rootTypes; }

		/// <summary>Loads the scene now and runs its first frame.</summary>
		public static void LoadScene(int index)
		{
			LoadNow(index);
			Frame();
		}

		static void LoadNow(int index)
		{
			foreach (GameObject go in Engine.roots.ToArray())
				if (!go.keep) Engine.DestroyNow(go);
			Type[] types;
			if (!scenes.TryGetValue(index, out types))
			{
				Debug.LogError("Scene " + index + " couldn't be loaded: it is not registered");
				return;
			}
			List<GameObject> built = types.Select(t => Engine.Build(t, t.Name, false)).ToList();
			foreach (GameObject go in built) go.SetActive(true);
		}

		static bool Live(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		/// <summary>One frame of 1/60 s: Start of new components, Update, coroutines, LateUpdate, then destruction
		/// and a requested scene load.</summary>
		public static void Frame()
		{
			Time.frames++;
			Input.down.UnionWith(Input.pending);
			Input.pending.Clear();
			for (bool any = true; any; )
			{
				any = false;
				foreach (Behaviour b in Engine.behaviours.ToArray())
				{
					if (b.started || !b.awoken || !Live(b)) continue;
					any = b.started = true;
					IEnumerator routine = Engine.Send(b, "Start") as IEnumerator;
					if (routine != null && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine(routine);
				}
			}
			foreach (Behaviour b in Engine.behaviours.ToArray())
				if (b.started && Live(b)) Engine.Send(b, "Update");
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (!c.done && Engine.Ready(c)) Engine.Step(c);
			foreach (Behaviour b in Engine.behaviours.ToArray())
				if (b.started && Live(b)) Engine.Send(b, "LateUpdate");
			Engine.DestroyDue();
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				LoadNow(index);
			}
			Input.down.Clear();
		}

		/// <summary>Runs frames for that many seconds of game time.</summary>
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / Time.Step); n > 0; n--) Frame();
		}

		/// <summary>Runs frames until the condition holds (true) or maxSeconds of game time have passed (false).</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (int n = (int)Math.Round(maxSeconds / Time.Step); !condition(); n--)
			{
				if (n <= 0) return false;
				Frame();
			}
			return true;
		}

		// ---- input, delivered as NGUI does: messages to every enabled component of the touched object

		static void Notify(GameObject go, string message, params object[] args)
		{
			if (go == null) throw new ArgumentNullException("go");
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) Engine.Send(c, message, args);
		}

		public static void Press(GameObject go, bool down) { Notify(go, "OnPress", down); }

		/// <summary>OnPress(true), OnPress(false), OnClick.</summary>
		public static void Click(GameObject go)
		{
			Notify(go, "OnPress", true);
			Notify(go, "OnPress", false);
			Notify(go, "OnClick");
		}

		/// <summary>OnPress(true), OnDragStart, OnDrag in four steps summing to delta (a frame after each), OnDragEnd, OnPress(false).</summary>
		public static void Drag(GameObject go, Vector2 delta)
		{
			const int steps = 4;
			Notify(go, "OnPress", true);
			Notify(go, "OnDragStart");
			for (int i = 0; i < steps; i++)
			{
				Notify(go, "OnDrag", delta / steps);
				Frame();
			}
			Notify(go, "OnDragEnd");
			Notify(go, "OnPress", false);
		}

		/// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
		public static void KeyDown(KeyCode key) { Input.pending.Add(key); }

		/// <summary>OnApplicationPause(paused) to every component of the active objects.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in Engine.behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Engine.Send(b, "OnApplicationPause", paused);
		}

		public static void SetDeviceOrientation(DeviceOrientation orientation) { Input.deviceOrientation = orientation; }

		// ---- looking at the scene

		/// <summary>An object, active or not, by its names from a root: "Root/child/child".</summary>
		public static GameObject Find(string path)
		{
			return Find(Engine.roots.Select(r => r.transform), path.Split('/'), 0);
		}

		static GameObject Find(IEnumerable<Transform> level, string[] names, int i)
		{
			foreach (Transform t in level.ToArray())
			{
				if (t.name != names[i] && Label(t, level) != names[i]) continue;
				GameObject found = i == names.Length - 1 ? t.gameObject : Find(t.children, names, i + 1);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>The name, with "#k" for the k-th later sibling of the same name ("Date(Clone)#12").</summary>
		static string Label(Transform t, IEnumerable<Transform> level)
		{
			int k = level.TakeWhile(s => s != t).Count(s => s.name == t.name);
			return k == 0 ? t.name : t.name + "#" + k;
		}

		/// <summary>What is on screen: each active object that shows something, by path, with its texts ("..."),
		/// sprites, buttons, toggles and other clickables; then ExtraScreen.</summary>
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Engine.roots.ToArray()) Dump(root, root.name, sb);
			sb.AppendLine("screen " + UnityEngine.Screen.orientation);
			if (ExtraScreen != null) sb.Append(ExtraScreen());
			return sb.ToString();
		}

		static void Dump(GameObject go, string path, StringBuilder sb)
		{
			if (!go.activeInHierarchy || (HideFromScreen != null && HideFromScreen(go))) return;
			List<string> shown = new List<string>();
			foreach (Component c in go.components)
			{
				bool enabled = !(c is Behaviour) || ((Behaviour)c).enabled;
				string type = c.GetType().Name;
				object text = Member(c, "text"), sprite = Member(c, "spriteName"), texture = Member(c, "mainTexture");
				if (enabled && text is string && (string)text != "") shown.Add("\"" + text + "\"");
				if (enabled && sprite is string && (string)sprite != "") shown.Add("sprite:" + sprite);
				if (enabled && texture is Object && (Object)texture) shown.Add("texture:" + ((Object)texture).name);
				if (type.Contains("Button")) shown.Add(enabled ? "[button]" : "[button, disabled]");
				else if (type.Contains("Toggle")) shown.Add(Equals(Member(c, "value"), true) ? "[toggle on]" : "[toggle off]");
				else if (enabled && Engine.Has(c, "OnClick")) shown.Add("[clickable]");
				MethodInfo isShowing = c.GetType().GetMethod("IsShowing", Type.EmptyTypes);
				if (isShowing != null && Equals(isShowing.Invoke(c, null), true)) shown.Add("[panel]");
			}
			// A bare leaf object stands for a picture the scene would show (a crown, a tip dot).
			if (go.components.Count == 1 && go.transform.childCount == 0) shown.Add("[shown]");
			if (shown.Count > 0) sb.AppendLine(path + "  " + string.Join(" ", shown));
			foreach (Transform child in go.transform.children.ToArray())
				Dump(child.gameObject, path + "/" + Label(child, go.transform.children), sb);
		}

		static object Member(object o, string name)
		{
			PropertyInfo p = o.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(o);
			FieldInfo f = o.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			return f != null ? f.GetValue(o) : null;
		}
	}
}
