// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object from `from` to
// `to`.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = from * (1f - factor) + to * factor;
	}
}
