// Stand-in for NGUI's UIProgressBar: a bar with a value from 0 to 1 and its foreground and
// background widgets. The value is kept (clamped to 0..1); nothing is drawn.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
