// Stand-in for NGUI's BMGlyph: one character of a bitmap font: its code, its rectangle in the font
// texture, its offset from the pen position and how far the pen moves after it (pixels).
[System.Serializable]
public class BMGlyph
{
	public int index = 0;
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
	public int offsetX = 0;
	public int offsetY = 0;
	public int advance = 0;
}
