/*
 * Uses the same reflection dispatch as MyUIButton but plays no click sound. The target is resolved
 * again on every Invoke, so changes to comp or compName take effect at once.
 */
using UnityEngine;
using System.Reflection;

public class MyUIButtonDown : MonoBehaviour
{
	public Component comp;
	public string compName;
	public string methodName;
	
	private Object[] objs;
	void Awake()
	{
		objs = new Object[1];
		objs[0] = gameObject;
	}
	
	public void Invoke()
	{
		Component tComp = null;
		if (comp == null)
		{
			tComp = PlayManager.Instance.uiEventReceiver;
		}
		else if (compName != string.Empty && compName != null)
		{
			tComp = (Component)comp.GetComponent(compName);
		}
		else
		{
			tComp = comp;
		}

		// The target is resolved before the veto hook runs, but the hook can still stop the call.
		if (PlayManager.Instance.buttonClickAction != null)
		{
			bool b = true;
			PlayManager.Instance.buttonClickAction(ref b, methodName, gameObject);
			if (!b)
			{
				return;
			}
		}

		MethodInfo methodInfo = tComp.GetType().GetMethod(methodName);
		methodInfo.Invoke(tComp, objs);
	}
}
