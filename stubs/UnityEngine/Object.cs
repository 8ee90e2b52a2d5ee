// Stand-in for Unity's Object (UnityEngine): the base of every engine object. Keeps a name,
// compares equal to null once destroyed, destroys at the end of the frame, clones hierarchies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name;

		// Engine state is kept in properties (private backing fields), so scripts that clear their
		// own fields by reflection (DestroyLink) do not touch it.
		internal bool destroyed { get; set; }

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		internal Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			UnityPlayer.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			UnityPlayer.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component) go = ((Component)obj).gameObject;
			if (go == null) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			return ObjectCopier.Clone(original);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in UnityPlayer.LiveObjects(type))
				return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(UnityPlayer.LiveObjects(type)).ToArray();
		}
	}
}
