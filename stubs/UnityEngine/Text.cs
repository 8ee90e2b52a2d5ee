// Stand-in for Unity's fonts and immediate-mode GUI (UnityEngine): Font, CharacterInfo, FontStyle,
// GUI, GUIStyle and GUIStyleState. Nothing is drawn: a font has a blank texture and no glyphs
// (GetCharacterInfo answers false with an empty glyph), and GUI.Label shows nothing.
using System;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}

	public struct CharacterInfo
	{
		public int advance { get; set; }
		public int bearing { get; set; }
		public int glyphWidth { get; set; }
		public int glyphHeight { get; set; }
		public int minY { get; set; }
		public int maxY { get; set; }
		public Vector2 uvBottomLeft { get; set; }
		public Vector2 uvBottomRight { get; set; }
		public Vector2 uvTopLeft { get; set; }
		public Vector2 uvTopRight { get; set; }
	}

	public class Font : Object
	{
		public static event Action<Font> textureRebuilt;

		// The font's material, holding its (blank) glyph texture.
		public Material material { get; set; } = new Material((Shader)null) { mainTexture = new Texture2D(256, 256) };

		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			info = new CharacterInfo();
			return false;
		}
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
