/*
 * Dispatches the named method by reflection with the GameObject as the argument, resolving the
 * target on each call; unlike the other button classes it has no click sound and no veto hook.
 */
using UnityEngine;
using System.Reflection;

public class MyUIButtonUp : MonoBehaviour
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
		MethodInfo methodInfo = tComp.GetType().GetMethod(methodName);
		methodInfo.Invoke(tComp, objs);
	}
}
