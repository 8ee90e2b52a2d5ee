// Stand-in for the Unity engine's script messages (UnityEngine): finds a MonoBehaviour's message
// methods (Awake, Start, Update, ...) by name through its class and base classes, public or not,
// and calls them; an exception is logged and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ScriptMessages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name with that many parameters (-1: 0 or 1).
		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(All))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == parameters || (parameters < 0 && n <= 1)) { found = m; break; }
				}
				if (found != null) break;
			}
			cache[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Sends a message with no arguments if the behaviour has it; Start may be a coroutine.
		internal static void Send(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, 0);
			if (m == null) return;
			object r = Call(mb, m, null);
			if (r is IEnumerator e && !mb.destroyed && mb.gameObject.activeInHierarchy)
				CoroutineRunner.Start(mb, e, null);
		}

		// Sends a message with one argument (OnApplicationPause(bool)) if the behaviour has it.
		internal static void Send(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name, 1);
			if (m != null) Call(mb, m, arg);
		}

		internal static bool Has(MonoBehaviour mb, string name)
		{
			return Find(mb.GetType(), name, 0) != null;
		}

		// For StartCoroutine(string[, value]): calls the method (the overload that takes the value,
		// if there are several) and returns its IEnumerator.
		internal static IEnumerator CallRoutine(MonoBehaviour mb, string name, object value)
		{
			MethodInfo pick = null;
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && pick == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(All))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1) continue;
					bool fits = ps.Length == 0 ? value == null : (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value));
					if (fits) { pick = m; break; }
					if (pick == null && ps.Length == 1) pick = m;
				}
			}
			if (pick == null)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			return Call(mb, pick, value) as IEnumerator;
		}
	}
}
