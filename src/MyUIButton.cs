/*
 * Calls a public method by name through reflection on a target component when clicked, passing the
 * button's GameObject as the only argument. The target is resolved in Start, again by Set, and
 * again on demand if it is still missing.
 */
using UnityEngine;
using System.Reflection;

public class MyUIButton : MonoBehaviour
{
	public Component comp;
	public string compName;
	public string methodName;

	private Component _targetComp;
	
	private Object[] objs;
	void Awake()
	{
		objs = new Object[1];
		objs[0] = gameObject;
	}

	void Start()
	{
		// With no comp, the global PlayManager uiEventReceiver is used; a non-empty compName
		// selects a component on comp by type name.
		if (comp == null)
		{
			_targetComp = PlayManager.Instance.uiEventReceiver;
		}
		else if (compName != string.Empty && compName != null)
		{
			_targetComp = (Component)comp.GetComponent(compName);
		}
		else
		{
			_targetComp = comp;
		}
	}
	
	public void Set(Component comp_, string compName_, string methodName_)
	{
		comp = comp_;
		compName = compName_;
		methodName = methodName_;
		Start();
	}

	public void Invoke()
	{
		PlayManager.Instance.PlayClickSound();

		if (PlayManager.Instance.buttonClickAction != null)
		{
			bool b = true;
			// A handler can veto the click by setting the flag to false, though the click sound
			// has already played.
			PlayManager.Instance.buttonClickAction(ref b, methodName, gameObject);
			if (!b)
			{
				return;
			}
		}

		if (_targetComp == null)
		{
			Start();
		}
		if (_targetComp == null)
		{
			return;
		}
		MethodInfo methodInfo = _targetComp.GetType().GetMethod(methodName);
		methodInfo.Invoke(_targetComp, objs);
	}
}
