// Stand-in for NGUI's UIEventTrigger: runs its lists of EventDelegates when the object is clicked,
// pressed or released. The game's own addition, the static clickAction, sees each call first
// (its method name and parameters) and may cancel it by setting isOk to false; the tutorials
// use it to let through only the buttons they lead to.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public delegate void ClickAction(ref bool isOk, string methodName, EventDelegate.Parameter[] args);

	public static ClickAction clickAction;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnClick()
	{
		Run(onClick);
	}

	/// <summary>The press message: runs onPress when pressed and onRelease when let go.</summary>
	public void OnPress(bool isPressed)
	{
		Run(isPressed ? onPress : onRelease);
	}

	static void Run(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			if (clickAction != null)
			{
				bool isOk = true;
				clickAction(ref isOk, del.methodName ?? "", del.parameters);
				if (!isOk) continue;
			}
			del.Execute();
		}
	}
}
