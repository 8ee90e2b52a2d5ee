// Stand-in for NGUI's EventDelegate: a call to a method of a target script, named by its method
// name, with one Parameter per argument (a value, an object, or an object's field or property). Once target and method name are set, reading parameters
// gives one slot per argument of that method.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
	/// <summary>One argument of the call: a fixed value, an object reference, or a field or
	/// property of that object (field), read at the call.</summary>
	[Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		[SerializeField] object mValue;

		public Parameter() { }

		public Parameter(object value)
		{
			this.value = value;
		}

		/// <summary>The value; an engine object given as the value is kept as obj.</summary>
		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj && !string.IsNullOrEmpty(this.field))
				{
					FieldInfo f = obj.GetType().GetField(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					return f != null ? f.GetValue(obj) : obj.GetType().GetProperty(this.field).GetValue(obj);
				}
				return obj ? obj : null;
			}
			set
			{
				if (value is Object o) { obj = o; mValue = null; }
				else mValue = value;
			}
		}
	}

	const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mMethod = null; mParameters = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mMethod = null; mParameters = null; }
	}

	/// <summary>One slot per parameter of the target method (each slot starts empty).</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null || mMethod == null)
			{
				MethodInfo m = FindMethod();
				if (m != null)
				{
					ParameterInfo[] info = m.GetParameters();
					if (mParameters == null || mParameters.Length != info.Length)
					{
						Parameter[] slots = new Parameter[info.Length];
						for (int i = 0; i < slots.Length; i++)
							slots[i] = mParameters != null && i < mParameters.Length && mParameters[i] != null ? mParameters[i] : new Parameter();
						mParameters = slots;
					}
				}
				else if (mParameters == null) mParameters = new Parameter[0];
			}
			return mParameters;
		}
	}

	// The most derived method of that name on the target's class or its bases (one taking as many
	// arguments as there are parameter slots, if there is one).
	MethodInfo FindMethod()
	{
		if (mMethod != null) return mMethod;
		if (!mTarget || string.IsNullOrEmpty(mMethodName)) return null;
		MethodInfo first = null;
		for (Type t = mTarget.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(Methods))
			{
				if (m.Name != mMethodName || m.IsGenericMethodDefinition) continue;
				if (mParameters == null || m.GetParameters().Length == mParameters.Length) return mMethod = m;
				if (first == null) first = m;
			}
		}
		return mMethod = first;
	}

	/// <summary>
	/// Calls the method on the target with the parameters' values (a GameObject given where a
	/// component is taken passes its component, and the other way round; an unset value passes the
	/// argument's default). False when the target is gone or has no such method.
	/// </summary>
	public bool Execute()
	{
		MethodInfo m = FindMethod();
		if (m == null) return false;
		ParameterInfo[] info = m.GetParameters();
		Parameter[] ps = parameters;
		object[] args = new object[info.Length];
		for (int i = 0; i < info.Length; i++)
		{
			object v = i < ps.Length && ps[i] != null ? ps[i].value : null;
			args[i] = v == null && info[i].HasDefaultValue ? info[i].DefaultValue : Convert(v, info[i].ParameterType);
		}
		try
		{
			m.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e) when (e.InnerException != null)
		{
			// The handler's own exception goes on to the caller, as from a direct call.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static object Convert(object v, Type type)
	{
		if (v == null || (v is Object uo && !uo)) return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsInstanceOfType(v)) return v;
		if (v is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
		if (v is Component c && type == typeof(GameObject)) return c.gameObject;
		if (v is Component c2 && typeof(Component).IsAssignableFrom(type)) return c2.GetComponent(type);
		if (type.IsEnum) return Enum.ToObject(type, v);
		if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(v, type);
		return type.IsValueType ? Activator.CreateInstance(type) : null;
	}

	/// <summary>Calls every delegate of the list in order.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}
}
