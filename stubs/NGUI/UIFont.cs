// Stand-in for NGUI's UIFont: a bitmap font component holding its BMFont glyph data.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] BMFont mFont = new BMFont();

	public BMFont bmFont
	{
		get { return mFont; }
		set { mFont = value; }
	}
}
