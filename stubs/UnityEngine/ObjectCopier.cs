// Stand-in for the Unity engine's object copying (UnityEngine): Instantiate's deep copy of a
// GameObject hierarchy with its components' serialized fields (references into the copied
// hierarchy point at the copies), and the blank placeholders a scene or prefab gets for its
// null serialized Component/GameObject references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class ObjectCopier
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		internal static Object Clone(Object original)
		{
			GameObject g = original as GameObject;
			Component comp = original as Component;
			if (g == null && comp == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (g == null) g = comp.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyObjects(g, null, map);
			root.name = g.name + "(Clone)";
			root.transform.position = g.transform.position;
			root.transform.localEulerAngles = g.transform.eulerAngles;
			foreach (KeyValuePair<object, object> e in new List<KeyValuePair<object, object>>(map))
				if (e.Key is Component src && !(src is Transform))
					CopyFields(src, e.Value, src.GetType(), map, 0);
			UnityPlayer.ActivateTree(root);
			return comp == null ? (Object)root : (Object)map[comp];
		}

		static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.SetActiveQuiet(src.activeSelf);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.isStatic = src.isStatic;
			map[src] = dst;
			map[src.transform] = dst.transform;
			if (parent != null) dst.transform.SetParent(parent, false);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.localEulerAngles = src.transform.localEulerAngles;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = UnityPlayer.NewComponent(c.GetType());
				n.go = dst;
				lock (dst.components) dst.components.Add(n);
				if (c is Behaviour b) ((Behaviour)n).SetEnabledQuiet(b.enabled);
				if (n is MonoBehaviour mb) UnityPlayer.AddBehaviour(mb);
				map[c] = n;
			}
			foreach (Transform t in src.transform.children)
				if (!t.gameObject.destroyed) CopyObjects(t.gameObject, dst.transform, map);
			return dst;
		}

		// Engine-side stand-ins keep their state however they like, so all their fields are copied;
		// script fields follow Unity's rule (public or [SerializeField], not [NonSerialized]).
		static bool EngineType(Type t)
		{
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		// A [Serializable] class of the scripts (not a library or engine type, not a collection).
		static bool ScriptSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
				&& (t.Namespace == null || !(t.Namespace.StartsWith("System") || t.Namespace.StartsWith("UnityEngine")));
		}

		// An element type Unity serializes: a primitive, enum, string, engine object or value, or a
		// [Serializable] class or struct of the scripts.
		static bool SerializedElement(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || EngineType(t)
				|| ScriptSerializable(t) || (t.IsValueType && (t.Attributes & TypeAttributes.Serializable) != 0);
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = EngineType(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					bool ser = Serialized(f);
					if (!ser && !engine) continue;
					object v = Copy(f.GetValue(src), map, depth, engine && !ser);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static object Copy(object v, Dictionary<object, object> map, int depth, bool shareUnknown)
		{
			if (v == null) return null;
			if (v is Object o)
			{
				object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Delegate) return shareUnknown ? v : Skip;
			if (depth > 7) return shareUnknown ? v : Skip;
			if (v is Array a)
			{
				Type et = t.GetElementType();
				if (a.Rank != 1) return shareUnknown ? v : Skip;
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = Copy(a.GetValue(i), map, depth + 1, true);
					n.SetValue(e == Skip ? null : e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = Copy(e, map, depth + 1, true);
					n.Add(c == Skip ? null : c);
				}
				return n;
			}
			if (ScriptSerializable(t))
			{
				object n;
				try { n = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return shareUnknown ? v : Skip;
		}

		// For each script component of g: a null serialized field of a GameObject or Component type
		// gets an inactive child named after the field (carrying that component type), one of
		// another asset type a blank asset (not for [HideInInspector] fields); null arrays and lists
		// (of an element type Unity serializes) become empty, null strings empty, null [Serializable]
		// class fields new objects (as Unity makes them, also without a parameterless constructor, and
		// their own such fields filled alike). A placeholder's own script gets placeholders too, a few
		// levels deep (a window's labels).
		const int PlaceholderDepth = 3;
		// What a placeholder carrying a script type holds (UnityPlayer.PlaceholderContent).
		internal static readonly Dictionary<Type, Action<GameObject>> contents = new Dictionary<Type, Action<GameObject>>();

		internal static void FillPlaceholders(GameObject g, int depth = 0)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (c is Transform || c.destroyed || EngineType(c.GetType())) continue;
				for (Type t = c.GetType(); t != null && !EngineType(t) && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Fields))
					{
						if (!Serialized(f)) continue;
						object v = f.GetValue(c);
						if (v is Object uo ? (bool)uo : v != null) continue;
						object p = Blank(f, g, depth);
						if (p != null) f.SetValue(c, p);
					}
				}
			}
		}

		static object Blank(FieldInfo f, GameObject owner, int depth)
		{
			Type ft = f.FieldType;
			// [HideInInspector] references are set by code, never in a scene: they stay null; so does
			// one of any component (type Component), which the scripts resolve when it is None.
			bool hidden = f.IsDefined(typeof(HideInInspector), true);
			if (!hidden && (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component))))
			{
				GameObject p = new GameObject(f.Name);
				p.asset = owner.asset;
				if (p.asset) UnityPlayer.Unregister(p);
				p.SetActiveQuiet(false);
				p.transform.SetParent(owner.transform, false);
				if (ft == typeof(GameObject)) return p;
				if (ft == typeof(Transform)) return p.transform;
				Component pc = p.AddComponent(ft);
				Action<GameObject> content;
				if (contents.TryGetValue(ft, out content))
				{
					content(p);
					if (p.asset) Resources.MarkAsset(p.transform);
					foreach (Transform c in p.GetComponentsInChildren<Transform>(true))
						if (c != p.transform) FillPlaceholders(c.gameObject, depth + 1);
				}
				if (depth < PlaceholderDepth) FillPlaceholders(p, depth + 1);
				return pc;
			}
			if (!hidden && typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject)
				&& ft != typeof(TextAsset) && ft != typeof(Object) && !ft.IsAbstract)
			{
				// a blank asset (texture, material, clip...) for missing art
				try
				{
					Object a = (Object)Activator.CreateInstance(ft, true);
					a.name = f.Name;
					return a;
				}
				catch (Exception) { return null; }
			}
			if (ft == typeof(string)) return "";
			// an array of arrays Unity does not serialize: it stays null
			if (ft.IsArray && ft.GetArrayRank() == 1 && !ft.GetElementType().IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
			// a list of a type Unity does not serialize (a plain class of the scripts) stays null
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				return SerializedElement(ft.GetGenericArguments()[0]) ? Activator.CreateInstance(ft) : null;
			if (ScriptSerializable(ft) && !ft.IsGenericType)
			{
				object n;
				try { n = Activator.CreateInstance(ft, true); }
				catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(ft); }
				catch (Exception) { return null; }
				foreach (FieldInfo nf in ft.GetFields(Fields))
					if (Serialized(nf) && nf.GetValue(n) == null && !typeof(Object).IsAssignableFrom(nf.FieldType) && depth < PlaceholderDepth)
						nf.SetValue(n, Blank(nf, owner, depth + 1));
				return n;
			}
			return null;
		}
	}
}
