// Stand-in for NGUI's BMFont: the glyphs of a bitmap font, looked up by character code.
using System.Collections.Generic;

[System.Serializable]
public class BMFont
{
	// The font data: one entry per character.
	public List<BMGlyph> glyphs = new List<BMGlyph>();

	/// <summary>The glyph of that character code, or null when the font has none.</summary>
	public BMGlyph GetGlyph(int index)
	{
		if (glyphs == null) return null;
		foreach (BMGlyph g in glyphs)
			if (g != null && g.index == index) return g;
		return null;
	}
}
