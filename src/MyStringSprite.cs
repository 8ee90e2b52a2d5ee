/*
 * Builds a text mesh from a bitmap font. The Text setter first strips inline markup, then lays out
 * one quad per glyph with line wrapping and per-line alignment, and finally writes vertices, UVs,
 * triangles and colours into the inherited mesh. Tags of the form [rrggbb] and the reset tag [-]
 * split the string into colour runs that are written per vertex; when no colour tag is found,
 * textColor is used instead. With isOutline set, a child object holds a second mesh made of five
 * offset copies of the quads in outlineColor. TextColor and SetColor later recolour the existing
 * vertices without rebuilding them.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class MyStringSprite : SpriteBase
{
	public bool isOutline;
	public UIFont uiFont;
	public string text;
	public float maxWidth;
	/// <summary>
	/// Filled by the Text setter. maxX is the widest line's pen advance in font pixels, and maxY is
	/// the lowest y reached, which is zero or negative because lines advance downward.
	/// </summary>
	[HideInInspector] public float maxX;
	[HideInInspector] public float maxY;
	/// <summary>
	/// spaceWidth is added after every space glyph on top of its advance, and spaceHeight is the
	/// downward step between lines.
	/// </summary>
	public float spaceWidth = 3.5f;
	public float spaceHeight = 25f;
	public Color textColor = Color.white;
	public Color outlineColor = Color.black;

	/// <summary>
	/// Used only when isOutline is set; holds the child that renders the outline copies.
	/// </summary>
	GameObject _outlineObj;

	Mesh _outlineMesh;

	Transform _tf;
	/// <summary>
	/// Guards Awake from running twice, because the Text setter calls it when the setter runs
	/// first.
	/// </summary>
	bool _isAwaked;

#region UNITY_FUNCTIONS
	void Awake()
	{
		if (_isAwaked) { return; }
		_isAwaked = true;

		// A maxWidth below 1 means no wrapping, so it is replaced by a limit that is never reached
		// in practice.
		if (maxWidth < 1) { maxWidth = 1000000; }

		BaseInitialize(null);



		_tf = GetComponent<Transform>();
		if (isOutline)
		{
			// With no child, a new one is created at local z 0.1 with the same material and a
			// fresh mesh. Otherwise the first existing child and its mesh are reused.
			if (_tf.childCount <= 0)
			{
				_outlineObj = new GameObject();
				_outlineObj.transform.parent = transform;
				_outlineObj.transform.localPosition = Vector3.forward * 0.1f;
				_outlineObj.transform.localScale = Vector3.one;
				MeshRenderer renderer = _outlineObj.GetComponent<MeshRenderer>();
				if (renderer == null) { renderer = _outlineObj.AddComponent<MeshRenderer>(); }
				renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				renderer.receiveShadows = false;
				renderer.sharedMaterial = spriteMaterial;
				_outlineMesh = new Mesh();
				MeshFilter mf = _outlineObj.GetComponent<MeshFilter>();
				if (mf == null) { mf = _outlineObj.AddComponent<MeshFilter>(); }
				mf.sharedMesh = _outlineMesh;
			}
			else
			{
				if (_tf.childCount > 1) { Debug.LogError("MyStringSprite can't have many childs"); }
				_outlineObj = _tf.GetChild(0).gameObject;
				_outlineMesh = _outlineObj.GetComponent<MeshFilter>().mesh;
			}
		}

		// Assigning the serialized text here builds the mesh for the first time.
		Text = text;
	}
#endregion UNITY_FUNCTIONS

	bool IsSpace(int ch)
	{
		// These three code points get the extra spaceWidth, and a trailing one is trimmed from a
		// line's width when the line breaks.
		return (ch == 32 || ch == 8202 || ch == 8203);
	}

	/// <summary>
	/// Maps '0'-'9' to 0-9 and 'a'-'f' to 10-15, matching the lowercase-only digit check in the tag
	/// parser. For example, "c8" gives (12 &lt;&lt; 4) + 8 = 200.
	/// </summary>
	int Char2IntValue(char ch)
	{
		return (ch > '9' ? (ch - 'a' + 10) : ch - '0');
	}

	public string Text
	{
		get { return text; }
		set
		{
			if (!_isAwaked) { Awake(); }

			// Skips the rebuild only when the text is unchanged and the mesh already holds four
			// vertices per character.
			if (text == value && _mesh.vertexCount == text.Length * 4) { return; }
			text = value;

			// indexWordFrom stores the start index of each colour run in the stripped string, and
			// colors stores that run's colour at the same position. Run 0 always starts at 0 in
			// white.
			List<int> indexWordFrom = new List<int>();
			List<Color32> colors = new List<Color32>();

			bool isColored = false;
			indexWordFrom.Add(0);
			colors.Add(new Color32(255, 255, 255, 255));

			StringBuilder str = new StringBuilder();
			str.Append(value);
			int count = str.Length;
			for (int i = 0; i < count; ++i)
			{
				char ch = str[i];
				if (ch == '^')
				{
					// Each removal shifts later characters left, so count shrinks and i steps back
					// to re-read the character that moved into slot i.
					str = str.Remove(i, 1);
					count -= 1;
					i--;
				}
				else if (ch == '[' && i + 2 < count && str[i + 1] == '-' && str[i + 2] == ']')
				{
					// "[-]" is removed, and a white run starts at the original position, which is
					// i + 1 after the decrement.
					str = str.Remove(i, 3);
					count -= 3;
					i--;
					indexWordFrom.Add(i + 1);
					colors.Add(Color.white);
				}
				else if (ch == '[')
				{
					// The check looks at the first and sixth digit and the closing bracket.
					// Unmatched brackets stay as literal text. For example, "[ff8000]" gives
					// r=255, g=128, b=0, and all eight characters are removed.
					if (i + 7 < count &&
						((str[i + 1] >= '0' && str[i + 1] <= '9') || (str[i + 1] >= 'a' && str[i + 1] <= 'f')) &&
						((str[i + 6] >= '0' && str[i + 6] <= '9') || (str[i + 6] >= 'a' && str[i + 6] <= 'f')) &&
						(str[i + 7] == ']'))
					{
						isColored = true;
						byte r = (byte)((Char2IntValue(str[i + 1]) << 4) + Char2IntValue(str[i + 2]));
						byte g = (byte)((Char2IntValue(str[i + 3]) << 4) + Char2IntValue(str[i + 4]));
						byte b = (byte)((Char2IntValue(str[i + 5]) << 4) + Char2IntValue(str[i + 6]));
						str = str.Remove(i, 8);
						count -= 8;
						i--;
						indexWordFrom.Add(i + 1);
						colors.Add(new Color32(r, g, b, 255));
					}
				}
			}


			float x = 0;
			float y = 0;
			// Starts at -10 so the first glyph's height replaces it; after that it tracks the
			// tallest glyph on the current line.
			float lineHeight = -10;

			maxX = 0;
			maxY = 0;


			count = str.Length;
			// Acts as a closing sentinel that marks where the last run ends.
			indexWordFrom.Add(count);
			// Sized for every remaining character. Newlines and characters without a glyph use no
			// slot, so the unused slots at the end stay zero.
			Vector3[] vertices = new Vector3[count * 4];
			Vector2[] uv = new Vector2[count * 4];
			int[] triangles = new int[count * 6];
			int vertexCount = 0;
			int uvCount = 0;
			int triangleCount = 0;

			int lastLine = 0;

			for (int i = 0; i < count; ++i)
			{
				char ch = str[i];
				// A width break does not consume the character: i is stepped back below, so the
				// same character starts the next line.
				if (ch == '\n' || x >= maxWidth)
				{
					// A trailing space's advance and spaceWidth are removed so that alignment
					// ignores it.
					BMGlyph lastGlyph = i > 0 && IsSpace(str[i - 1]) ? uiFont.bmFont.GetGlyph(str[i - 1]) : null;
					if (lastGlyph != null)
					{
						x -= spaceWidth + lastGlyph.advance;
					}

					int stop = vertexCount;

					Vector3 delta = Vector3.zero;

					// Shifts the finished line horizontally, by half its width for centred layouts
					// or its full width for right alignment. For example, a 100-pixel line centred
					// moves by -50 × _pixelPerWorldUnit × scale.x.
					switch (spriteOrientation)
					{
						case SpriteOrientation.TopLeft:
							break;
						case SpriteOrientation.TopCenter:
							delta = new Vector3(-x * _pixelPerWorldUnit * .5f, 0) * scale.x;
							break;
						case SpriteOrientation.MiddleLeft:
							break;
						case SpriteOrientation.MiddleCenter:
							delta = new Vector3(-x * _pixelPerWorldUnit * .5f, 0f) * scale.x;
							break;
						case SpriteOrientation.MiddleRight:
							delta = new Vector3(-x * _pixelPerWorldUnit, 0) * scale.x;
							break;
						case SpriteOrientation.BottomCenter:
							delta = new Vector3(-x * _pixelPerWorldUnit * .5f, 0f) * scale.x;
							break;
					}

					// Only vertices added since lastLine belong to this line.
					for (int aCount = lastLine; aCount < stop; ++aCount) { vertices[aCount] += delta; }
					lastLine = stop;
					lineHeight = -10;
					// The step down is always spaceHeight, whatever the glyph heights on the line.
					y -= spaceHeight;
					if (maxX < x) { maxX = x; }
					x = 0;

					// Colour runs are indexed by character, but vertex slots are only spent on
					// drawn glyphs. Each '\n' shifts every later run start back by one to keep
					// runs aligned with the packed vertices.
					for (int k = 0; k < indexWordFrom.Count; ++k)
					{
						if (ch == '\n' && indexWordFrom[k] > vertexCount / 4)
						{
							for (int l = k; l < indexWordFrom.Count; ++l) { indexWordFrom[l]--; }
							break;
						}
					}
					if (ch != '\n') { --i; }
					continue;
				}
				BMGlyph glyph = uiFont.bmFont.GetGlyph(ch);

				// A character with no glyph gets no quad and uses no vertex slot.
				if (glyph == null) { continue; }
				if (lineHeight < glyph.height) { lineHeight = glyph.height; }

				float charX = x + glyph.offsetX;
				float charY = y - glyph.offsetY;
				
				// Corners are written in the order bottom-left, top-left, bottom-right, top-right,
				// and the triangles 0-1-3 and 0-3-2 depend on that order. SetColor also relies on
				// slots 1 and 3 being the top corners.
				vertices[vertexCount++] = new Vector3(charX * scale.x, (charY - glyph.height) * scale.y) * _pixelPerWorldUnit;
				vertices[vertexCount++] = new Vector3(charX * scale.x, charY * scale.y) * _pixelPerWorldUnit;
				vertices[vertexCount++] = new Vector3((charX + glyph.width) * scale.x, (charY - glyph.height) * scale.y) * _pixelPerWorldUnit;
				vertices[vertexCount++] = new Vector3((charX + glyph.width) * scale.x, charY * scale.y) * _pixelPerWorldUnit;



				int vertexBase = vertexCount - 4;
				
				triangles[triangleCount++] = 0 + vertexBase;
				triangles[triangleCount++] = 1 + vertexBase;
				triangles[triangleCount++] = 3 + vertexBase;

				triangles[triangleCount++] = 0 + vertexBase;
				triangles[triangleCount++] = 3 + vertexBase;
				triangles[triangleCount++] = 2 + vertexBase;

				// glyph.x and glyph.y are texel positions measured from the top of the texture, so
				// v is flipped as 1 minus the normalised y.
				uv[uvCount++] = new Vector2(1f / _texWidth * glyph.x, 1 - 1f / _texHeight * (glyph.y + glyph.height));
				uv[uvCount++] = new Vector2(1f / _texWidth * glyph.x, 1 - 1f / _texHeight * glyph.y);
				uv[uvCount++] = new Vector2(1f / _texWidth * (glyph.x + glyph.width), 1 - 1f / _texHeight * (glyph.y + glyph.height));
				uv[uvCount++] = new Vector2(1f / _texWidth * (glyph.x + glyph.width), 1 - 1f / _texHeight * (glyph.y));

				x += glyph.advance;
				if (IsSpace(ch)) { x += spaceWidth; }
			}

			// Run i fills quads from indexWordFrom[i] up to indexWordFrom[i + 1]. The break at the
			// end stops before i + 1 reaches past the sentinel, and negative starts are skipped.
			// Quads beyond the covered runs keep the default Color32.
			Color32[] colorArray = new Color32[count * 4];
			for (int i = 0; i < indexWordFrom.Count; ++i)
			{
				for (int j = indexWordFrom[i]; j < indexWordFrom[i + 1]; ++j)
				{
					if (j < 0) { continue; }
					colorArray[j * 4] = colors[i];
					colorArray[j * 4 + 1] = colors[i];
					colorArray[j * 4 + 2] = colors[i];
					colorArray[j * 4 + 3] = colors[i];
				}
				if (i + 2 >= indexWordFrom.Count) { break; }
			}

			// The last line has no terminating break, so it is aligned here with the same offsets
			// as in the loop.
			int stopNow = vertexCount;

			Vector3 deltaNow = Vector3.zero;

			switch (spriteOrientation)
			{
				case SpriteOrientation.TopLeft:
					break;
				case SpriteOrientation.TopCenter:
					deltaNow = new Vector3(-x * _pixelPerWorldUnit * .5f, 0) * scale.x;
					break;
				case SpriteOrientation.MiddleLeft:
					break;
				case SpriteOrientation.MiddleCenter:
					deltaNow = new Vector3(-x * _pixelPerWorldUnit * .5f, 0f) * scale.x;
					break;
				case SpriteOrientation.MiddleRight:
					deltaNow = new Vector3(-x * _pixelPerWorldUnit, 0) * scale.x;
					break;
				case SpriteOrientation.BottomCenter:
					deltaNow = new Vector3(-x * _pixelPerWorldUnit * .5f, 0f) * scale.x;
					break;
			}

			for (int aCount = lastLine; aCount < stopNow; ++aCount) { vertices[aCount] += deltaNow; }
			// Adding the last line's height makes maxY the bottom edge of the text block.
			y -= lineHeight;
			if (maxX < x) { maxX = x; }
			if (maxY > y) { maxY = y; }

			// Shifts the whole block vertically. Middle layouts move up by half of -maxY and
			// bottom layouts by all of it. For example, with maxY = -60 a middle layout moves up
			// 30 pixels before scaling.
			Vector3 deltaAll = Vector3.zero;

			switch (spriteOrientation)
			{
				case SpriteOrientation.TopLeft:
					deltaAll = new Vector3(0, 0, 0f) * scale.x;
					break;
				case SpriteOrientation.TopCenter:
					break;
				case SpriteOrientation.MiddleLeft:
					deltaAll = new Vector3(0f, -maxY * _pixelPerWorldUnit * .5f) * scale.x;
					break;
				case SpriteOrientation.MiddleCenter:
					deltaAll = new Vector3(0f, -maxY * _pixelPerWorldUnit * .5f) * scale.x;
					break;
				case SpriteOrientation.MiddleRight:
					deltaAll = new Vector3(0f, -maxY * _pixelPerWorldUnit * .5f) * scale.x;
					break;
				case SpriteOrientation.BottomCenter:
					deltaAll = new Vector3(0f, -maxY * _pixelPerWorldUnit) * scale.x;
					break;
			}

			for (int aCount = 0; aCount < stopNow; ++aCount) { vertices[aCount] += deltaAll; }

			if (isOutline)
			{
				// Makes five copies of every quad: four moved diagonally by 1.05 and one moved
				// straight down by 3.15, in units of _pixelPerWorldUnit × scale.x. Copy n's
				// triangle indices are raised by n × vCount.
				Vector3[] outlineVertices = new Vector3[count * 4 * 5];
				Vector2[] outlineUv = new Vector2[count * 4 * 5];
				int[] outlineTriangles = new int[count * 6 * 5];
				int vCount = count * 4;
				int tCount = count * 6;
				Vector3 pixelPerWorld = new Vector3(-1.05f, 1.05f, 0f) * _pixelPerWorldUnit * scale.x;
				int i;
				for (i = 0; i < vCount; ++i)
				{
					outlineVertices[i] = vertices[i] + pixelPerWorld;
					outlineUv[i] = uv[i];
				}
				for (i = 0; i < tCount; ++i)
				{
					outlineTriangles[i] = triangles[i];
				}
				pixelPerWorld = new Vector3(1.05f, 1.05f, 0f) * _pixelPerWorldUnit * scale.x;
				for (i = 0; i < vCount; ++i)
				{
					outlineVertices[i + vCount] = vertices[i] + pixelPerWorld;
					outlineUv[i + vCount] = uv[i];
				}
				for (i = 0; i < tCount; ++i)
				{
					outlineTriangles[i + tCount] = triangles[i] + vCount;
				}

				pixelPerWorld = new Vector3(-1.05f, -1.05f, 0f) * _pixelPerWorldUnit * scale.x;
				for (i = 0; i < vCount; ++i)
				{
					outlineVertices[i + vCount * 2] = vertices[i] + pixelPerWorld;
					outlineUv[i + vCount * 2] = uv[i];
				}
				for (i = 0; i < tCount; ++i)
				{
					outlineTriangles[i + tCount * 2] = triangles[i] + vCount * 2;
				}
				pixelPerWorld = new Vector3(1.05f, -1.05f, 0f) * _pixelPerWorldUnit * scale.x;
				for (i = 0; i < vCount; ++i)
				{
					outlineVertices[i + vCount * 3] = vertices[i] + pixelPerWorld;
					outlineUv[i + vCount * 3] = uv[i];
				}
				for (i = 0; i < tCount; ++i)
				{
					outlineTriangles[i + tCount * 3] = triangles[i] + vCount * 3;
				}
				pixelPerWorld = new Vector3(0f, -3.15f, 0f) * _pixelPerWorldUnit * scale.x;
				for (i = 0; i < vCount; ++i)
				{
					outlineVertices[i + vCount * 4] = vertices[i] + pixelPerWorld;
					outlineUv[i + vCount * 4] = uv[i];
				}
				for (i = 0; i < tCount; ++i)
				{
					outlineTriangles[i + tCount * 4] = triangles[i] + vCount * 4;
				}

				// Unity rejects triangle indices past the current vertex count. So a mesh that
				// grows takes its vertices first, and a mesh that shrinks takes its triangles
				// first.
				if (_outlineMesh.vertices.Length <= outlineVertices.Length)
				{
					_outlineMesh.vertices = outlineVertices;
					_outlineMesh.triangles = outlineTriangles;
					_outlineMesh.uv = outlineUv;
				}
				else
				{
					_outlineMesh.triangles = outlineTriangles;
					_outlineMesh.vertices = outlineVertices;
					_outlineMesh.uv = outlineUv;
				}
				_outlineMesh.Optimize();
				_outlineMesh.RecalculateNormals();
				_outlineMesh.RecalculateBounds();
				// Every outline vertex uses the single outlineColor.
				Color[] oc = new Color[outlineVertices.Length];
				for (int j = 0; j < outlineVertices.Length; ++j) { oc[j] = outlineColor; }
				_outlineMesh.colors = oc;
			}
			if (_mesh.vertices.Length <= vertices.Length)
			{
				_mesh.vertices = vertices;
				_mesh.triangles = triangles;
				_mesh.uv = uv;
			}
			else
			{
				_mesh.triangles = triangles;
				_mesh.vertices = vertices;
				_mesh.uv = uv;
			}

			_mesh.colors32 = colorArray;
			_mesh.RecalculateNormals();
			_mesh.RecalculateBounds();

			// Without colour tags, the colours32 written above are replaced with textColor on
			// every vertex.
			if (!isColored)
			{
				Color[] cl = new Color[vertices.Length];
				for (int i = 0; i < vertices.Length; ++i) { cl[i] = textColor; }
				_mesh.colors = cl;
			}
		}
	}

	/// <summary>
	/// Setting TextColor overwrites all vertex colours, including any from colour tags, and leaves
	/// the geometry as it is.
	/// </summary>
	public Color TextColor
	{
		get { return textColor; }
		set
		{
			textColor = value;
			int count = _mesh.vertices.Length;
			Color[] colors = new Color[count];
			for (int i = 0; i < count; ++i)
			{
				colors[i] = value;
			}
			_mesh.colors = colors;
		}
	}

	/// <summary>
	/// Colours each quad as a vertical gradient, with the bottom corners at slots 0 and 2 and the
	/// top corners at 1 and 3. It expects the vertex count to be a multiple of four, which the Text
	/// setter keeps.
	/// </summary>
	public void SetColor(Color upperColor, Color lowerColor)
	{
		int count = _mesh.vertices.Length;
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i += 4)
		{
			colors[i] = lowerColor;
			colors[i + 1] = upperColor;
			colors[i + 2] = lowerColor;
			colors[i + 3] = upperColor;
		}
		_mesh.colors = colors;
	}
}
