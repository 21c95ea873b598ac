// Stand-in for the Unity engine: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return alive(a) || alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) { return Scene.Copy(original, null); }
		/// <summary>
		/// The rotation is ignored; Unity's Instantiate applies it to the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Scene.Copy(original, position); }
		public static void Destroy(Object o) { Scene.Destroy(o); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Scene.ActiveComponents(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Scene.ActiveComponents(typeof(T)).Cast<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		internal bool placeholder;
		internal bool active = true;
		public string tag = "Untagged";

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			components.Add(new Transform { gameObject = this });
			if (inScene) Scene.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only Awake is sent on activation; Unity also sends OnEnable here and OnDisable on
		/// deactivation, which this stub never sends.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			if (value && activeInHierarchy) Scene.AwakeAll(this);
		}

		/// <summary>
		/// If no object bears the name, this gives a new placeholder object, where Unity gives
		/// null; an inactive object of that name still gives null.
		/// </summary>
		public static GameObject Find(string name) { return Scene.Find(name); }
		public static GameObject FindGameObjectWithTag(string tag) { return Scene.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c));
			// A missing media component, or a game script on a placeholder, is added and returned,
			// where Unity returns null; a missing Collider2D still gives null.
			if (found != null || !Scene.MayAdd(this, type)) return found;
			return AddBlank(type);
		}
		public T GetComponentInChildren<T>() where T : Component
		{
			T found = Scene.Subtree(this, false).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
			if (found == null && Scene.IsMedia(typeof(T))) return (T)AddBlank(typeof(T));
			return found;
		}
		// Missing art is blank: a SpriteRenderer added so shows a blank Sprite named after its object.
		Component AddBlank(Type type)
		{
			Component c = AddComponent(type);
			if (c is SpriteRenderer r) r.sprite = new Sprite { name = name };
			return c;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Scene.Subtree(this, includeInactive).SelectMany(o => o.components).OfType<T>().ToArray();
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type)
		{
			Component c = Scene.Create(type, this);
			if (inScene && activeInHierarchy) Scene.Awake(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;
		internal int createdFrame;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		internal Component Bare() { return (Component)MemberwiseClone(); }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return _parent; }
			// The local position is kept, so the world position moves; Unity's parent setter keeps
			// the world position instead.
			set
			{
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Parent rotation and scale are ignored, so position is the sum of local positions;
			// Unity applies both.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		/// <summary>
		/// Missing path parts are created as placeholder children, where Unity's Find returns null.
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform child = t.children.FirstOrDefault(c => c.name == part);
				if (child == null)
				{
					child = new GameObject(part, gameObject.inScene) { placeholder = true }.transform;
					child.parent = t;
				}
				t = child;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
