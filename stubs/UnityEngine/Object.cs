// Stands in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		string mName = "";
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

		/// <summary>Destroyed at the end of the frame (or after t seconds), as in Unity.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null) Engine.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>The first such component on an active object, roots in order.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject root in Engine.roots.ToArray())
			{
				Component c = root.FindInChildren(type, false);
				if (c != null) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, template;
		internal Type prefabType;
		readonly Transform mTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		/// <summary>A template (prefab asset) is in no scene and never active in the hierarchy.</summary>
		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			mTransform = new Transform();
			mTransform.gameObject = this;
			components.Add(mTransform);
			if (!template) Engine.roots.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null ? !template : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Awake and OnEnable run at once when the object is active in the hierarchy, else at its activation.</summary>
		public Component AddComponent(Type type)
		{
			if (type.IsAbstract)
			{
				Debug.LogError("AddComponent: cannot add abstract " + type.Name);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				Engine.behaviours.Add(b);
				if (activeInHierarchy) Engine.Wake(b);
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)FindInChildren(typeof(T), includeInactive); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.Tree(this, includeInactive))
				list.AddRange(go.components.OfType<T>());
			return list.ToArray();
		}

		internal Component FindInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in Engine.Tree(this, includeInactive))
			{
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	/// <summary>Local values only: re-parenting keeps them, and nothing is computed in world space.</summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Transform parent { get { return mParent; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// Out of range, this throws the list's ArgumentOutOfRangeException, where Unity throws a
		/// UnityException ("Transform child out of bounds").
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// Unity's one-argument SetParent and its parent setter keep the world position instead, so
		/// they change the local position, scale and rotation under a moved, scaled or turned
		/// parent.
		/// </summary>
		public void SetParent(Transform p)
		{
			if (p == mParent) return;
			bool was = gameObject.activeInHierarchy;
			if (mParent != null) mParent.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			mParent = p;
			if (p != null) p.children.Add(this);
			else if (!gameObject.template) Engine.roots.Add(gameObject);
			Engine.HierarchyChanged(gameObject, was);
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		internal bool awoken, onEnabled, started;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (value) Engine.Wake(this);
				else if (onEnabled)
				{
					onEnabled = false;
					Engine.Send(this, "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now; as in Unity, an inactive object cannot start one.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("StartCoroutine refused: '" + name + "' is not active");
				return null;
			}
			Coroutine c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) Engine.Finish(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (c.owner == this) Engine.Finish(c);
		}
	}

	public class YieldInstruction { }

	/// <summary>A running coroutine: its stack of nested routines and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal double since;
		internal bool done;
	}

	/// <summary>Waits for that many seconds of game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
