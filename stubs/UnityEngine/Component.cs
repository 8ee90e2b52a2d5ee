// Stand-in for Unity's Component (UnityEngine): a part attached to a GameObject; finds its
// siblings, children's and parents' components.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go { get; set; }

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go == null ? null : go.transform; } }

		/// <summary>
		/// With no GameObject, this stub keeps the name on the component itself; in Unity a live
		/// component always has a GameObject and shares its name.
		/// </summary>
		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public bool CompareTag(string tag) { return go.CompareTag(tag); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}
}
