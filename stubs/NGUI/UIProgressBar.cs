// Stand-in for NGUI's UIProgressBar: a bar with a value from 0 to 1 and its foreground and
// background widgets. The value is kept (clamped to 0..1); a change runs onChange (not again for
// a change its handlers make); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float before = mValue;
			mValue = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (mValue == before || current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}
