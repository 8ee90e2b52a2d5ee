// Stand-in for NGUI's UIAtlas: a material whose texture holds many sprites, and the list of those
// sprites (name, place and size in the texture, trimmed padding), looked up by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	// The atlas data: one entry per sprite.
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	/// <summary>The sprite of that name, or null when the atlas has none.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name) || spriteList == null) return null;
		foreach (UISpriteData sd in spriteList)
			if (sd != null && sd.name == name) return sd;
		return null;
	}
}
