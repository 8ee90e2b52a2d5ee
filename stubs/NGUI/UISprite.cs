// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas. It keeps the atlas and
// the sprite name; MakePixelPerfect sizes it to the sprite as the atlas records it.
using UnityEngine;

public class UISprite : UIWidget
{
	// Held as an Object so that an atlas nobody set stays null (scripts load missing atlases when
	// they find none); it is still copied with the sprite.
	[SerializeField] Object mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas
	{
		get { return mAtlas as UIAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	public override Material material
	{
		get { UIAtlas a = atlas; return a != null ? a.spriteMaterial : null; }
	}

	/// <summary>
	/// Sets the size to the sprite's full size in the atlas, its trimmed padding included: a sprite
	/// of 60 x 40 with 2 pixels of padding left and right becomes 64 x 40. Without the atlas or
	/// the sprite the size stays.
	/// </summary>
	public void MakePixelPerfect()
	{
		UIAtlas a = atlas;
		if (a == null) return;
		UISpriteData sd = a.GetSprite(mSpriteName);
		if (sd == null) return;
		localSize = new Vector2(sd.width + sd.paddingLeft + sd.paddingRight, sd.height + sd.paddingTop + sd.paddingBottom);
	}
}
