// Stands in for the Unity engine's core: object lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy),
// coroutine scheduling, destruction, and the scene/prefab deserialisation (wiring of serialised fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, string), MethodInfo> methods = new Dictionary<(Type, string, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>The object and its descendants, parents first; inactive ones only when asked.</summary>
		internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Tree(child.gameObject, includeInactive))
					yield return g;
		}

		internal static string PathOf(GameObject go)
		{
			Transform p = go.transform.parent;
			return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
		}

		// ---- messages, by reflection on private methods too (the engine's own classes declare none)

		static MethodInfo Method(Type type, string name, object[] args)
		{
			var key = (type, name, args.Length == 0 ? "" : string.Join(",", args.Select(a => a == null ? "null" : a.GetType().FullName)));
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && Fits(m.GetParameters(), args));
			return methods[key] = found;
		}

		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; i++)
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
			return true;
		}

		internal static bool Has(object target, string name) { return Method(target.GetType(), name, new object[0]) != null; }

		/// <summary>Calls the method if the target has it (with these arguments, else with none), as SendMessage does.
		/// An exception is logged and recorded in Player.Exceptions, and the engine carries on, as Unity does.</summary>
		internal static object Send(object target, string name, params object[] args)
		{
			MethodInfo m = Method(target.GetType(), name, args);
			if (m == null && args.Length > 0)
			{
				args = new object[0];
				m = Method(target.GetType(), name, args);
			}
			if (m == null) return null;
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException);
				return null;
			}
		}

		internal static void Fail(Exception e)
		{
			Player.Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- lifecycle

		/// <summary>Awake once, then OnEnable if enabled; only while active in the hierarchy.</summary>
		internal static void Wake(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnabled = true;
				Send(b, "OnEnable");
			}
		}

		internal static void HierarchyChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is Behaviour) Wake((Behaviour)c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		/// <summary>OnDisable for the enabled, and every coroutine of the subtree stops, as in Unity.</summary>
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null) continue;
				if (b.onEnabled)
				{
					b.onEnabled = false;
					Send(b, "OnDisable");
				}
				if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.active) Deactivate(child.gameObject);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o is Transform ? ((Transform)o).gameObject : o as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				List<GameObject> tree = Tree(go, true).ToList();
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						DestroyComponent(c);
				foreach (GameObject g in tree) g.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (o is Component) DestroyComponent((Component)o);
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				if (b.onEnabled)
				{
					b.onEnabled = false;
					Send(b, "OnDisable");
				}
				if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
				if (b.awoken) Send(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		internal static void DestroyDue()
		{
			foreach (KeyValuePair<Object, double> d in destroyQueue.ToArray())
			{
				if (d.Value > Time.now + 1e-9) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
		}

		// ---- coroutines

		/// <summary>Runs the coroutine until it yields something to wait for; a yielded IEnumerator runs nested.</summary>
		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Fail(ex);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				if (e.Current is IEnumerator)
				{
					c.stack.Push((IEnumerator)e.Current);
					continue;
				}
				c.wait = e.Current;
				c.frame = Time.frameCount;
				c.since = Time.now;
				return;
			}
		}

		internal static bool Ready(Coroutine c)
		{
			if (Time.frameCount <= c.frame) return false;
			if (c.wait is WaitForSeconds) return Time.now + 1e-9 >= c.since + ((WaitForSeconds)c.wait).seconds;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			return true;
		}

		internal static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		// ---- building scenes and prefabs: what the editor would have serialised

		/// <summary>Unity's serialised fields: public or [SerializeField], instance, not [NonSerialized], not readonly, inherited too.</summary>
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (fields.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				list.AddRange(t.GetFields(Declared).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly));
			return fields[type] = list.ToArray();
		}

		/// <summary>A root holding a component of this type, its tree built and wired, still inactive (unless a template).</summary>
		internal static GameObject Build(Type type, string name, bool template)
		{
			GameObject go = new GameObject(name, template);
			go.active = template;
			Component c = go.AddComponent(type);
			if (c != null) Wire(c, new List<Component> { c });
			return go;
		}

		static void Wire(Component c, List<Component> path)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				if (f.FieldType.IsValueType || f.GetValue(c) != null) continue;
				object v = Make(f.FieldType, f.Name, c, path);
				if (v != null) f.SetValue(c, v);
			}
		}

		static bool Wirable(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract; }

		static object Make(Type type, string name, Component owner, List<Component> path)
		{
			if (type == typeof(GameObject)) return Child(owner, name, true);
			if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : MakeComponent(type, name, owner, path);
			Type el = type.IsArray ? type.GetElementType()
				: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (el == null || !(Wirable(el) || el == typeof(Vector3))) return null;
			// Unity fills an array or list with what the scene saved; here every such field gets
			// exactly seven elements, each a new child, or Vector3.zero for vectors.
			IList list = type.IsArray ? Array.CreateInstance(el, 7) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < 7; i++)
			{
				object e = el == typeof(Vector3) ? (object)Vector3.zero : Make(el, name + i, owner, path);
				if (type.IsArray) list[i] = e;
				else list.Add(e);
			}
			return list;
		}

		/// <summary>A child with the component, wired in turn; a type already on the path links to that ancestor.
		/// Types that are shown by code (a public Show or IsShowing) start inactive.</summary>
		static Component MakeComponent(Type type, string name, Component owner, List<Component> path)
		{
			Component ancestor = path.FirstOrDefault(p => p.GetType() == type);
			if (ancestor != null) return ancestor;
			// Unity keeps each object's saved active state; here a type with a public method named
			// Show or IsShowing starts inactive, and every other type starts active.
			bool shown = type.GetMethods().Any(m => m.Name == "Show" || m.Name == "IsShowing");
			GameObject go = Child(owner, name, !shown);
			if (type == typeof(Transform)) return go.transform;
			Component c = go.AddComponent(type);
			path.Add(c);
			Wire(c, path);
			path.RemoveAt(path.Count - 1);
			return c;
		}

		static GameObject Child(Component owner, string name, bool active)
		{
			GameObject go = new GameObject(name);
			go.active = active;
			go.transform.SetParent(owner.transform);
			return go;
		}

		/// <summary>A prefab builds a fresh wired instance; any other object is cloned with its serialised fields,
		/// references inside the cloned tree pointing at the clones.</summary>
		internal static Object Instantiate(Object original)
		{
			// The cast throws for anything but a GameObject, unlike Unity, which also clones a
			// Component and returns the copy of it.
			GameObject src = (GameObject)original;
			if (src.prefabType != null)
			{
				// A prefab is not copied but built afresh from its type, so changes made to the
				// prefab object don't reach the instance, unlike Unity, which copies them.
				GameObject go = Build(src.prefabType, src.name + "(Clone)", false);
				go.SetActive(true);
				return go;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Clone(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
			{
				if (!(p.Key is Component) || p.Key is Transform) continue;
				foreach (FieldInfo f in Fields(p.Key.GetType()))
					f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
			}
			root.SetActive(src.active);
			return root;
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.active = parent != null && src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localEulerAngles = src.transform.localEulerAngles;
			if (parent != null) go.transform.SetParent(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = go.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				Clone(child.gameObject, go.transform, map);
			return go;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object r;
			if (o != null && map.TryGetValue(o, out r)) return r;
			IList list = v as IList;
			if (list == null) return v;
			IList copy = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType());
			for (int i = 0; i < list.Count; i++)
			{
				if (v is Array) copy[i] = Remap(list[i], map);
				else copy.Add(Remap(list[i], map));
			}
			return copy;
		}
	}
}
