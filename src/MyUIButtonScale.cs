/*
 * Animates a press. OnButtonDown switches the sprite to its "_P" variant and steps the scale (and
 * optionally the position) toward the pressed values. OnButtonUp steps back, and Update then
 * disables the component.
 */
using UnityEngine;

public class MyUIButtonScale : MonoBehaviour
{
	public SpriteBase sprite;
	public Vector3 startScale = Vector3.one;
	public Vector3 pressedScale = Vector3.one * 0.9f;
	public bool isPosAni;
	public Vector3 startPos;
	public Vector3 pressedPos;
	
	private bool _isClicked;
	private int count;
	
	void OnEnable()
	{
		transform.localScale = startScale;
		if (isPosAni)
		{
			transform.localPosition = startPos;
		}
		count = 0;
	}
	
	void Update()
	{
		if (_isClicked)
		{
			// While held, counts 0 to 4 are written (0% to 80% of the way), then count stays at 5.
			if (count >= 5)
			{
				count = 5;
				return;
			}
			transform.localScale = startScale + (pressedScale - startScale) * count * 0.2f;
			if (isPosAni)
			{
				transform.localPosition = startPos + (pressedPos - startPos) * count * 0.2f;
			}
			count++;
		}
		else
		{
			// On release from 5, Update writes 100% down to 0%; once count drops below 0 it turns
			// itself off until OnButtonDown enables it again.
			if (count < 0)
			{
				count = 0;
				enabled = false;
				return;
			}
			transform.localScale = startScale + (pressedScale - startScale) * count * 0.2f;
			if (isPosAni)
			{
				transform.localPosition = startPos + (pressedPos - startPos) * count * 0.2f;
			}
			count--;
		}
	}
	
	public void OnButtonDown()
	{
		_isClicked = true;
		if (sprite != null)
		{
			// Every "_P" is stripped first, so repeated presses never stack the suffix.
			sprite.SpriteName = sprite.spriteName.Replace("_P", string.Empty) + "_P";
		}
		enabled = true;
	}
	
	public void OnButtonUp()
	{
		if (sprite != null)
		{
			sprite.SpriteName = sprite.spriteName.Replace("_P", string.Empty);
		}
		_isClicked = false;
	}
}
