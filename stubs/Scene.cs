// Stand-in for the Unity engine: the scene, the lifecycle of components, placeholders and copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static int frameIndex;
		internal static bool loading, quit;
		internal static string pendingLevel;
		internal static GameObject hovered, pressed;
		internal static System.IO.TextWriter output = Console.Out;

		internal static void Print(string line) { output.WriteLine(line); }

		internal static bool IsMedia(Type type)
		{
			return typeof(Renderer).IsAssignableFrom(type) || type == typeof(TextMesh) || type == typeof(Animator)
				|| type == typeof(ParticleSystem) || type == typeof(AudioSource) || type == typeof(Camera);
		}

		// GetComponent adds a media component on any object, a game script only on a placeholder.
		internal static bool MayAdd(GameObject o, Type type)
		{
			if (typeof(Collider2D).IsAssignableFrom(type)) return false;
			return IsMedia(type) || (o.placeholder && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract);
		}

		internal static Component Create(Type type, GameObject o)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = o;
			c.createdFrame = frameIndex;
			FillDefaults(c, 0);
			o.components.Add(c);
			if (o.inScene) components.Add(c);
			return c;
		}

		// Unity's serializer leaves no null string, array, List or [Serializable] class in a public field.
		internal static void FillDefaults(object target, int depth)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
				else if (IsSerializable(t) && depth < 7) f.SetValue(target, New(t, depth + 1));
			}
		}

		internal static bool IsSerializable(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && Attribute.IsDefined(t, typeof(SerializableAttribute)) && t != typeof(string);
		}

		internal static object New(Type t, int depth)
		{
			object o = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) FillDefaults(o, depth);
			return o;
		}

		internal static void Awake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Send(c, "Awake");
		}

		internal static void AwakeAll(GameObject o)
		{
			if (loading || !o.inScene) return;
			foreach (GameObject s in Subtree(o, false).ToList())
				foreach (Component c in s.components.ToList())
					Awake(c);
		}

		internal static IEnumerable<GameObject> Subtree(GameObject o, bool includeInactive)
		{
			if (!includeInactive && !o.activeInHierarchy) yield break;
			yield return o;
			foreach (Transform child in o.transform.children.ToList())
				foreach (GameObject s in Subtree(child.gameObject, includeInactive))
					yield return s;
		}

		internal static IEnumerable<Component> ActiveComponents(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) yield return c;
		}

		internal static GameObject Find(string name)
		{
			bool named = false;
			foreach (GameObject o in objects)
				if (o.name == name)
				{
					if (o.activeInHierarchy) return o;
					named = true;
				}
			return named ? null : new GameObject(name, true) { placeholder = true };
		}

		// Instantiate: copies an object with its children and components into the scene.
		internal static Object Copy(Object original, Vector3? position)
		{
			if (original is Sprite || original is AudioClip)
			{
				Object asset = (Object)Activator.CreateInstance(original.GetType());
				asset.name = original.name;
				return asset;
			}
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is MonoBehaviour)
					foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.localPosition = position.Value;
			AwakeAll(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, true) { tag = source.tag, active = source.active, placeholder = source.placeholder };
			map[source] = copy;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : c.Bare();
				n.gameObject = copy;
				n.awoken = n.started = false;
				n.createdFrame = frameIndex;
				copy.components.Add(n);
				components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v.GetType().IsValueType) return v;
			if (v is Object) { Object m; return map.TryGetValue((Object)v, out m) ? m : v; }
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(CopyValue(e, map));
				return l;
			}
			if (!IsSerializable(v.GetType())) return v;
			object o = RuntimeHelpers.GetUninitializedObject(v.GetType());
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				f.SetValue(o, CopyValue(f.GetValue(v), map));
			return o;
		}

		// Destroy takes an object and its children out of the scene at once.
		internal static void Destroy(Object o)
		{
			// Unity defers destruction to the end of the frame and sends OnDestroy; here nothing
			// is deferred and no OnDestroy is sent.
			if (o == null) return;
			if (o is Component)
			{
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				components.Remove(c);
				return;
			}
			GameObject g = o as GameObject;
			if (g == null) { o.destroyed = true; return; }
			foreach (GameObject s in Subtree(g, true).ToList())
			{
				s.destroyed = true;
				foreach (Component c in s.components) { c.destroyed = true; components.Remove(c); }
				objects.Remove(s);
			}
			g.transform.parent = null;
		}

		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		// Messages are found by name, private ones included, the most derived declaration first.
		internal static void Send(Component c, string message)
		{
			string key = c.GetType().FullName + "." + message;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = m;
			}
			if (m == null) return;
			try
			{
				m.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Print("[exception] " + e.InnerException.GetType().FullName + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
			}
		}

		static bool live(Component c)
		{
			return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		// One frame in Unity's order: Start, pointer messages, Update; a level load at the end.
		internal static void Frame(Action pointer)
		{
			frameIndex++;
			Time.realtimeSinceStartup += Time.frame;
			foreach (Component c in components.ToList())
				if (c is MonoBehaviour && !c.started && c.awoken && c.createdFrame < frameIndex && live(c))
				{
					c.started = true;
					Send(c, "Start");
				}
			if (pointer != null) pointer();
			if (hovered && hovered.activeInHierarchy) SendAll(hovered, "OnMouseOver");
			foreach (Component c in components.ToList())
			{
				if (c is MonoBehaviour && c.started && live(c)) Send(c, "Update");
				if (c is Animator && live(c)) ((Animator)c).time += Time.deltaTime;
			}
			if (pendingLevel != null) Load(pendingLevel);
		}

		internal static void SendAll(GameObject o, string message)
		{
			if (o == null || !o.activeInHierarchy) return;
			var colliders = o.components.OfType<Collider2D>().ToList();
			// An object with no Collider2D still gets pointer messages, where Unity sends OnMouse
			// messages only to objects with a collider; here only colliders that are all disabled
			// block them.
			if (colliders.Count > 0 && colliders.All(c => !c.enabled)) return;
			foreach (Component c in o.components.ToList())
				if (c is MonoBehaviour) Send(c, message);
		}

		internal static void Load(string name)
		{
			pendingLevel = null;
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList()) Destroy(o);
			objects.Clear();
			components.Clear();
			hovered = pressed = null;
			Application.loadedLevelName = name;
			Print("[scene] " + name);
			loading = true;
			try { SceneFile.LoadScene(name); }
			finally { loading = false; }
			foreach (Component c in components.ToList())
				if (c.gameObject.activeInHierarchy) Awake(c);
		}
	}
}
