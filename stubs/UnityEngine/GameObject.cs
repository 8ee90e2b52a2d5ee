// Stand-in for Unity's GameObject (UnityEngine): a named object in the scene with a Transform
// and components; active state of its own and in the hierarchy; tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;    // DontDestroyOnLoad
		internal bool asset;         // a prefab template (Resources): never in a scene, gets no messages
		bool _activeSelf = true;
		Transform _transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, null) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			this.components.Add(_transform);
			UnityPlayer.Register(this);
			if (components != null)
				foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset) : this(name, null)
		{
			this.asset = asset;
			if (asset) UnityPlayer.Unregister(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
		/// is not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any value is kept as the layer here, whereas Unity rejects a layer outside 0..31.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public bool activeSelf { get { return _activeSelf; } }

		// Sets the flag without messages (cloning).
		internal void SetActiveQuiet(bool value) { _activeSelf = value; }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || asset || !_activeSelf) return false;
				Transform p = _transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		// Component searches on a prefab template (never in the scene) go by the active flags alone.
		bool ActiveForSearch()
		{
			if (!asset) return activeInHierarchy;
			for (Transform t = _transform; t != null; t = t.parent)
				if (!t.gameObject._activeSelf) return false;
			return true;
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			if (was && !value)
				UnityPlayer.DeactivateTree(this);
			_activeSelf = value;
			if (!was && activeInHierarchy)
				UnityPlayer.ActivateTree(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return UnityPlayer.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.ActiveForSearch()) return;
			foreach (Component c in g.components)
				if (c is T t && !c.destroyed) list.Add(t);
			foreach (Transform child in g._transform.children.ToArray())
				Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
			{
				if (!t.gameObject.ActiveForSearch()) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// Finds an active GameObject by name, or by a path of names ("a/b/c"; "/a/b" from a root).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool fromRoot = name.StartsWith("/");
			string path = name.TrimStart('/');
			foreach (GameObject g in UnityPlayer.AllGameObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (!path.Contains("/") && !fromRoot) { if (g.name == path) return g; continue; }
				string full = PathOf(g);
				if (full == path || (!fromRoot && full.EndsWith("/" + path))) return g;
			}
			return null;
		}

		static string PathOf(GameObject g)
		{
			string p = g.name;
			for (Transform t = g._transform.parent; t != null; t = t.parent) p = t.gameObject.name + "/" + p;
			return p;
		}
	}
}
