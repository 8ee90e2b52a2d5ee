// Stand-in for Unity's Resources (UnityEngine): files under a folder "Resources" (found by walking
// up from the current directory or the program's folder, or set in Resources.root) load as
// TextAssets; any other path gives a blank prefab carrying the component named by its last part.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static string _root;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();

		// Registers what the prefab at a path holds besides its named component, as the editor's
		// prefab asset would (build adds components, children and inspector values); kept by Reset.
		// A path ending in "/*" stands for every prefab in that folder not registered by name.
		public static void RegisterPrefab(string path, Action<GameObject> build)
		{
			prefabs[path] = build;
		}

		static readonly HashSet<string> closedFolders = new HashSet<string>();

		// Declares that a folder holds only the prefabs registered in it (as a start knows a data
		// folder's contents): any other path directly in it loads as null, as a missing asset does.
		public static void OnlyRegisteredIn(string folder)
		{
			closedFolders.Add(folder);
		}

		public static string root
		{
			get
			{
				if (_root == null) _root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? "Resources";
				return _root;
			}
			set { _root = value; loaded.Clear(); }
		}

		static string FindRoot(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(p)) return p;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type want = systemTypeInstance ?? typeof(Object);
			bool prefab = want == typeof(Object) || want == typeof(GameObject) || typeof(Component).IsAssignableFrom(want);
			string key = (prefab ? "" : want.FullName) + "|" + path;
			Object o;
			if (loaded.TryGetValue(key, out o) && o)
			{
				if (o is GameObject pg && typeof(Component).IsAssignableFrom(want))
				{
					Component pc = pg.GetComponent(want);
					if (pc != null) return pc;
				}
				else if (want.IsInstanceOfType(o)) return o;
			}
			o = LoadFile(path, want) ?? MakeBlank(path, want);
			if (o != null) loaded[key] = o is Component c ? c.gameObject : o;
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(root, path ?? "");
			if (Directory.Exists(dir) && typeof(T).IsAssignableFrom(typeof(TextAsset)))
			{
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (f.EndsWith(".meta")) continue;
					string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
					T t = Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), typeof(T)) as T;
					if (t != null) list.Add(t);
				}
			}
			return list.ToArray();
		}

		// Every live object of that type, active or not, and those on the prefabs loaded (as Unity
		// lists loaded assets too).
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> all = new List<Object>(UnityPlayer.LiveObjects(type, true));
			foreach (Object o in LoadedAssets())
				if (o is GameObject prefab)
					foreach (Component c in prefab.GetComponentsInChildren<Component>(true))
						if (type.IsInstanceOfType(c)) all.Add(c);
			return all.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}

		internal static IEnumerable<Object> LoadedAssets() { return new List<Object>(loaded.Values); }

		internal static void Reset() { loaded.Clear(); }

		static Object LoadFile(string path, Type want)
		{
			if (!want.IsAssignableFrom(typeof(TextAsset))) return null;
			string f = FindFile(path);
			return f == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f));
		}

		// The file at path (any extension) under root; names match ignoring case, as in Unity.
		static string FindFile(string path)
		{
			string[] parts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					string n = Path.GetFileName(d);
					if (n == parts[i]) { next = d; break; }
					if (next == null && string.Equals(n, parts[i], StringComparison.OrdinalIgnoreCase)) next = d;
				}
				if (next == null) return null;
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			string last = parts[parts.Length - 1], found = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta")) continue;
				string n = Path.GetFileNameWithoutExtension(f);
				if (n == last) return f;
				if (found == null && string.Equals(n, last, StringComparison.OrdinalIgnoreCase)) found = f;
			}
			return found;
		}

		// A blank stand-in for a missing asset: a prefab template for GameObject/Component loads,
		// an empty asset of the asked type otherwise.
		static Object MakeBlank(string path, Type want)
		{
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (path.LastIndexOf('/') > 0 && closedFolders.Contains(path.Substring(0, path.LastIndexOf('/'))) && !prefabs.ContainsKey(path)) return null;
			if (want == typeof(Object) || want == typeof(GameObject) || typeof(Component).IsAssignableFrom(want))
			{
				GameObject go = new GameObject(last, true);
				Type named = TypeByName(last);
				if (named != null && typeof(Component).IsAssignableFrom(named) && !named.IsAbstract && named != typeof(Transform))
					go.AddComponent(named);
				if (typeof(Component).IsAssignableFrom(want) && want != typeof(Component) && go.GetComponent(want) == null)
				{
					if (want.IsAbstract) return null;
					go.AddComponent(want);
				}
				Action<GameObject> build;
				if (prefabs.TryGetValue(path, out build) || prefabs.TryGetValue(path.Substring(0, path.LastIndexOf('/') + 1) + "*", out build))
				{
					build(go);
					MarkAsset(go.transform);
				}
				ObjectCopier.FillPlaceholders(go);
				if (typeof(Component).IsAssignableFrom(want)) return go.GetComponent(want);
				return go;
			}
			if (want.IsAbstract || want == typeof(TextAsset)) return null;
			Object a;
			try { a = (Object)Activator.CreateInstance(want, true); }
			catch (MissingMethodException) { a = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(want); }
			a.name = last;
			return a;
		}

		// The children a prefab builder made belong to the prefab asset, not to the scene.
		internal static void MarkAsset(Transform t)
		{
			foreach (Transform c in t.children)
			{
				c.gameObject.asset = true;
				UnityPlayer.Unregister(c.gameObject);
				ObjectCopier.FillPlaceholders(c.gameObject);
				MarkAsset(c);
			}
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		// The type with this class name in the loaded assemblies, global namespace first.
		internal static Type TypeByName(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found)) return found;
			Type other = null;
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null || t.Name != name || t.IsNested) continue;
					if (string.IsNullOrEmpty(t.Namespace)) { found = t; break; }
					if (other == null) other = t;
				}
				if (found != null) break;
			}
			found = found ?? other;
			typeCache[name] = found;
			return found;
		}
	}
}
