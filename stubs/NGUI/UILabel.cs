// Stand-in for NGUI's UILabel: a text widget. It keeps its text and text settings as set; a
// literal "\n" (backslash, n) in the text, as the localization tables write it, becomes a line
// break, and null becomes an empty text.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		DropShadow,
	}

	public enum Overflow
	{
		ShrinkContent,
		ResizeFreely,
	}

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] bool mApplyGradient = false;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set { mText = string.IsNullOrEmpty(value) ? "" : value.Replace("\\n", "\n"); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { mApplyGradient = value; }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; }
	}
}
