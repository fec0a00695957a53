// A plain stand-in for the Unity engine, which is not rebuilt here: objects, components, the
// transform hierarchy (translation only) and messages, only as far as Zalrarix and its host call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { DontRequireReceiver }

	public class HideInInspectorAttribute : Attribute { }

	public class WaitForEndOfFrame { }

	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in the engine, a destroyed Object equals null and is false.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Clones a GameObject with its children and components into the scene, and runs each MonoBehaviour's Awake.
		public static GameObject Instantiate(GameObject original)
		{
			var copy = original.Clone(null);
			copy.name += "(Clone)";
			foreach (var behaviour in copy.GetComponentsInChildren<MonoBehaviour>()) GameObject.Call(behaviour, "Awake");
			return copy;
		}

		public static T[] FindObjectsOfType<T>() { return SceneManager.objects.SelectMany(o => o.components.OfType<T>()).ToArray(); }

		// Takes a GameObject and its children out of the scene at once.
		public static void Destroy(Object obj)
		{
			// Unity defers the removal to the end of the frame and also takes a lone component.
			// This stub casts to GameObject, so passing any other Object throws
			// InvalidCastException.
			var go = (GameObject)obj;
			go.transform.parent = null;
			go.Remove();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			if (inScene) SceneManager.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour) Call(component, "Awake");
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var found = components.OfType<T>().ToList();
			foreach (var child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Calls the method on every MonoBehaviour of this object that has it; none having it is no error.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (var component in components.ToArray())
			{
				if (component is MonoBehaviour) Call(component, methodName, value == null ? new object[0] : new[] { value });
			}
		}

		/// <summary>
		/// Matches only an object's own name. Unity's GameObject.Find also accepts a hierarchy path
		/// such as "Arrows/BtnPrev", which here matches nothing.
		/// </summary>
		public static GameObject Find(string name) { return SceneManager.objects.FirstOrDefault(o => o.name == name); }

		/// <summary>
		/// A tag that was never defined just gives null in this stub, unlike Unity, which throws
		/// for an undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return SceneManager.objects.FirstOrDefault(o => o.tag == tag); }

		internal static void Call(Component component, string methodName, params object[] args)
		{
			var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method != null) method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(name);
			copy.tag = tag;
			copy.layer = layer;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			foreach (var component in components) copy.components.Add(component.CloneTo(copy));
			foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
			return copy;
		}

		internal void Remove()
		{
			destroyed = transform.destroyed = true;
			foreach (var component in components) component.destroyed = true;
			foreach (var child in transform.children) child.gameObject.Remove();
			SceneManager.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		internal virtual Component CloneTo(GameObject go)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = go;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				var world = position;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// Looks only at direct children by name. Unity's Transform.Find also follows a path such
		/// as "Arrows/BtnPrev" down through grandchildren.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the coroutine through at once: a WaitForEndOfFrame just lets it go on.
		public void StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext()) { }
		}
	}

	public class Collider : Behaviour { }

	public class AudioSource : Behaviour { }

	public class Renderer : Behaviour
	{
		public Material material = new Material();

		public Renderer() { material.SetColor("_Color", new Color(1, 1, 1, 1)); }

		internal override Component CloneTo(GameObject go)
		{
			var copy = (Renderer)base.CloneTo(go);
			copy.material = new Material(material);
			return copy;
		}
	}

	public class Material
	{
		private readonly Dictionary<string, Color> colors;

		public Material() { colors = new Dictionary<string, Color>(); }
		public Material(Material source) { colors = new Dictionary<string, Color>(source.colors); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public bool HasProperty(string name) { return colors.ContainsKey(name); }
		public Color GetColor(string name) { return colors[name]; }
		public void SetColor(string name, Color value) { colors[name] = value; }
	}
}
