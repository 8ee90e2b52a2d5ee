// Stand-in for NGUI's UISpriteData: one sprite of an atlas, its rectangle in the atlas texture
// (x, y from the top left, width, height, in pixels), its border (the edges that keep their size
// when the sprite is stretched) and the transparent padding trimmed from it.
[System.Serializable]
public class UISpriteData
{
	public string name = "";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
	public int borderLeft = 0;
	public int borderRight = 0;
	public int borderTop = 0;
	public int borderBottom = 0;
	public int paddingLeft = 0;
	public int paddingRight = 0;
	public int paddingTop = 0;
	public int paddingBottom = 0;
}
