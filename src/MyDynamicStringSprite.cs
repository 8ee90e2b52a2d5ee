/*
 * Builds a text mesh from a Unity dynamic font. UpdateText asks the font to rasterize the
 * characters, strips '^' marks and inline colour tags, lays out one quad per glyph with wrapping
 * at maxWidth, aligns each line to spriteOrientation, assigns per-vertex colours and writes the
 * result into the inherited _mesh. When isOutline is set, Awake creates or reuses one child
 * object; its mesh gets five shifted copies of the same quads in outlineColor. Awake is guarded by
 * _isAwaked so that Text and UpdateText can call it before Unity does. Start subscribes to
 * Font.textureRebuilt so the layout is rebuilt when the font atlas changes, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public sealed class MyDynamicStringSprite : SpriteBase
{
    /// <summary>
    /// Pixel size used for every font request and glyph lookup. The Scale setter overwrites it.
    /// </summary>
    public int fontSize = 22;
    public Font dynamicFont;
    public Color textColor = Color.white;
    /// <summary>
    /// Extra pen advance added after each space-like character, multiplied by scale.x.
    /// </summary>
    public float spaceWidth = 3.5f;
    public FontStyle fontStyle;
    public bool isOutline;
    public Color outlineColor = Color.black;
    public string text;
    /// <summary>
    /// Wrap width, in the same units as the pen x (glyph advances). Awake replaces values below 1
    /// with 1000000, so such text wraps only past that width.
    /// </summary>
    public float maxWidth;
    /// <summary>
    /// Width of the widest line, measured in pen units, from the last layout.
    /// </summary>
    [HideInInspector]
    public float maxX;
    /// <summary>
    /// Pen y one line below the last line of the last layout. It is zero or negative because lines
    /// stack downward.
    /// </summary>
    [HideInInspector]
    public float maxY;
    /// <summary>
    /// The outline object and its mesh are only assigned when isOutline is true at Awake.
    /// </summary>
    GameObject _outlineObj = null;
    Mesh _outlineMesh = null;
    Transform _tf = null;
    bool _isAwaked = false;
    /// <summary>
    /// Reference size. UpdateText sets scale to fontSize / _baseSize, which is 1 at the default of
    /// 22.
    /// </summary>
    int _baseSize = 22;

    public float Scale
    {
        set
        {
            // For example, a value of 1.5 gives RoundToInt(33) = 33. The new size only takes
            // effect at the next UpdateText.
            fontSize = Mathf.RoundToInt(_baseSize * value);
        }
    }

    void Prepare(string text)
    {
        // Must run before GetGlyphToCI so the glyphs exist in the font texture at this size and
        // style. It can cause a texture rebuild, which raises Font.textureRebuilt.
        dynamicFont.RequestCharactersInTexture(text, fontSize, fontStyle);
    }

    CharacterInfo GetGlyphToCI(int ch)
    {
        CharacterInfo ci = new CharacterInfo();
        // If the glyph is not in the texture, GetCharacterInfo returns false and ci stays default.
        // The result is not checked here.
        dynamicFont.GetCharacterInfo((char)ch, out ci, fontSize, fontStyle);
        return ci;
    }

    private void OnFontTextureRebuilt(Font changedFont)
    {
        // Only rebuilds of this sprite's font matter. After such a rebuild, the UVs from the old
        // atlas layout are stale.
        if (changedFont != dynamicFont) return;
        UpdateText();
    }

    //Better to destory explicit
    void OnDestroy()
    {
        base.OnDestroy();
        // Font.textureRebuilt is a static event, so this handler is removed here to stop it
        // running for a destroyed component.
        Font.textureRebuilt -= OnFontTextureRebuilt;
    }

    void Awake()
    {     
       // Awake can run early through the Text setter or UpdateText. This guard makes the later
       // Unity call a no-op.
       if (_isAwaked)
       {
           return;
       }
       _isAwaked = true;

       if (maxWidth < 1)
       {
           maxWidth = 1000000;
       }
       dynamicFont.material.color = Color.white;
       spriteMaterial = dynamicFont.material;

       BaseInitialize(null);

       _tf = GetComponent<Transform>();

       // The outline lives on a single child object. If there is no child, one is created with its
       // own renderer and mesh. Otherwise child 0 is reused: more than one child only logs an
       // error.
       if (isOutline)
       {
           if (_tf.childCount <= 0)
           {
               _outlineObj = new GameObject();
               _outlineObj.transform.parent = gameObject.transform;
               // Puts the outline copy 0.1 along local z from the main text.
               _outlineObj.transform.localPosition = Vector3.forward * 0.1f;
               _outlineObj.transform.localScale = Vector3.one;
               MeshRenderer mr = _outlineObj.GetComponent<MeshRenderer>();
               if (mr == null)
               {
                   mr = _outlineObj.AddComponent<MeshRenderer>();
               }
               mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
               mr.receiveShadows= false;
               mr.sharedMaterial = dynamicFont.material;
               _outlineMesh = new Mesh();
               MeshFilter mf = _outlineObj.GetComponent<MeshFilter>();
               if (mf == null)
               {
                   mf = _outlineObj.AddComponent<MeshFilter>();
               }
               mf.sharedMesh = _outlineMesh;
           }
           else
           {
               if (_tf.childCount > 1)
               {
                   Debug.LogError("MyStringSprite can't have many childs");
               }
               _outlineObj = _tf.GetChild(0).gameObject;
               MeshFilter mf = _outlineObj.GetComponent<MeshFilter>();
               if (mf == null)
               {
                   _outlineMesh = _outlineObj.AddComponent<MeshFilter>().mesh;
               }
               else
               {
                   _outlineMesh = mf.mesh;
               }
           }
       }
    }

    void Start()
    {
        Font.textureRebuilt += OnFontTextureRebuilt; //字体变动后刷新字体
        // The first layout goes through the setter, so UpdateText runs with the serialized text.
        Text = text;
    }

    bool IsSpace(int ch)
    {
        // Code point 32 and two others count as spaces. They get the extra spaceWidth and are
        // trimmed before a line break.
        return ch == 32 || ch == 8202 || ch == 8203;//8203 没有宽度的空格)
    }

    /// <summary>
    /// Turns one hex digit into its value. Lowercase letters go through 'a', so 'c' gives 99 - 97 +
    /// 10 = 12 and '7' gives 7.
    /// </summary>
    int Char2IntValue(char ch)
    {
        //0:48 ~ 9:57
        //A:65 ~ Z:90
        //a:97 ~ z:122
        if (ch > '9')
            return ch - 'a' + 10;
        return ch - '0';
    }

    public Color TextColor
    {
        get
        {
            return textColor;
        }
        // Paints every vertex of _mesh with one colour, which replaces any colours from inline
        // tags. The outline mesh is not touched.
        set
        {
            textColor = value;
            if (_mesh == null) return;
            int size = _mesh.vertices.Length;
            Color[] colorarray = new Color[size];
            for (int i = 0; i < size; i++)
            {
                colorarray[i] = value;
            }
            _mesh.colors = colorarray;
        }
    }

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Setting Text before Awake still works, because it triggers initialization first.
            if (!_isAwaked)
            {
                Awake();
            }
            text = value;
            UpdateText();
        }
    }

    void UpdateText()
    {
        if (!_isAwaked)
        {
            Awake();
        }

        if (text == null)
        {
            text = string.Empty;
        }

        string fReplace;
        // A leading '@' makes the whole string a Localization key. A null result becomes empty
        // text.
        if (text.Length > 0 && text[0] == '@')
        {
            fReplace = Localization.Get(text);
        }
        else
        {
            fReplace = text;
        }

        if (fReplace == null)
        {
            fReplace = string.Empty;
        }

        Prepare(fReplace);
        scale = Vector2.one * fontSize / _baseSize;

        // These are parallel lists. Characters from colorChangeIndex[k] up to the next entry get
        // newColor[k]. They start with white from index 0, and an end marker is appended after tag
        // parsing.
        List<int> colorChangeIndex = new List<int>();
        List<Color32> newColor = new List<Color32>();
        bool hasTag = false;
        colorChangeIndex.Add(0);
        newColor.Add(new Color32(255, 255, 255, 255));
        StringBuilder str = new StringBuilder();
        str.Append(fReplace);
        int len = str.Length;
        try
        {
            #region handle tag
            // Removes markup from str. After each removal i is stepped back, so the character that
            // slid into position i is read next. For example, "[ff0000]AB" drops 8 characters and
            // records red from index 0.
            for (int i = 0; i < len; i++)
            {
                char ch = str[i];
                if (ch == '^')
                {
                    str = str.Remove(i, 1);
                    len--;
                    i--;
                }
                else if (ch == '[' && i + 2 < len && str[i + 1] == '-' && str[i + 2] == ']')
                {
                    //restore the original color of this font.
                    str = str.Remove(i, 3);
                    len -= 3;
                    i--;
                    colorChangeIndex.Add(i + 1);
                    newColor.Add(Color.white);
                }
                else if (ch == '[' && i + 7 < len &&
                    ((str[i + 1] >= '0' && str[i + 1] <= '9') || (str[i + 1] >= 'a' && str[i + 1] <= 'f')) &&
                    ((str[i + 6] >= '0' && str[i + 6] <= '9') || (str[i + 6] >= 'a' && str[i + 6] <= 'f')) &&
                     str[i + 7] == ']')
                {
                    hasTag = true;
                    // Two hex digits make one byte. For example, "f","f" gives (15 << 4) + 15 =
                    // 255.
                    byte r = (byte)((Char2IntValue(str[i + 1]) << 4) + Char2IntValue(str[i + 2]));
                    byte g = (byte)((Char2IntValue(str[i + 3]) << 4) + Char2IntValue(str[i + 4]));
                    byte b = (byte)((Char2IntValue(str[i + 5]) << 4) + Char2IntValue(str[i + 6]));
                    str = str.Remove(i, 8);
                    len -= 8;
                    i--;
                    colorChangeIndex.Add(i + 1);
                    newColor.Add(new Color32(r, g, b, 255));
                }
            }
            #endregion

            // x is the pen position on the current line and y is the line's baseline. tmpY keeps
            // the lowest glyph minY seen over the whole text.
            float x = 0, y = 0, highest = -10, tmpY = 0.0f;
            maxX = 0;
            maxY = 0;

            len = str.Length;
            // End marker, so the last colour span runs to the end of the tag-free text.
            colorChangeIndex.Add(len);
            // The arrays are sized from the tag-free length. Newlines produce no quad, so slots
            // they would have used stay zero.
            Vector3[] vertices = new Vector3[len * 4];
            Vector2[] uv = new Vector2[len * 4];
            int[] triangles = new int[len * 6];
            int index = 0, tmpIndex = 0, triIndex = 0, beginIndex = 0;
            _texWidth = dynamicFont.material.mainTexture.width;
            _texHeight = dynamicFont.material.mainTexture.height;
            #region set mesh
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                // Once the pen passes maxWidth, a '\n' goes in before this character and the loop
                // revisits it; the loop follows the current string length.
                if (x >= maxWidth && ch != '\n')
                {
                    // Moves colour boundaries at or after i one step right, so colours stay
                    // attached to the characters pushed along by the inserted newline.
                    for (int j = 0; j < colorChangeIndex.Count; j++)
                    {
                        if (colorChangeIndex[j] >= i)
                        {
                            colorChangeIndex[j]++;
                        }
                    }
                    // Inserts at i and then steps i back, so the next iteration handles the new
                    // '\n' and then the same character again at x = 0.
                    str.Insert(i--, '\n');
                }
                else if (ch == '\n')
                {
                    if (i > 0 && IsSpace(str[i - 1]))
                    {
                        // Removes a trailing space's width from the line before alignment. For
                        // example, with spaceWidth 3.5, scale.x 1 and an advance of 5, x shrinks
                        // by 8.5.
                        x -= spaceWidth * scale.x + GetGlyphToCI(str[i - 1]).advance;
                    }
                    tmpIndex = index;
                    Vector3 offset = Vector3.zero;
                    // Horizontal alignment of the line that just ended. Centre anchors move it
                    // left by half its width and MiddleRight by its full width. The other cases
                    // leave it in place.
                    switch (spriteOrientation)
                    {
                        case SpriteOrientation.TopLeft: break;
                        case SpriteOrientation.TopCenter: offset = new Vector3(-x * _pixelPerWorldUnit * 0.5f, 0, 0); break;
                        case SpriteOrientation.MiddleLeft: break;
                        case SpriteOrientation.MiddleCenter: offset = new Vector3(-x * _pixelPerWorldUnit * 0.5f, 0, 0); break;
                        case SpriteOrientation.MiddleRight: offset = new Vector3(-x * _pixelPerWorldUnit, 0, 0); break;
                        case SpriteOrientation.BottomCenter: offset = new Vector3(-x * _pixelPerWorldUnit * 0.5f, 0, 0); break;
                    }

                    // Only the vertices emitted since the previous line break are shifted.
                    for (int j = beginIndex; j < tmpIndex; j++)
                    {
                        vertices[j] += offset;
                    }

                    beginIndex = tmpIndex;
                    highest = -10;
                    // Lines are 1.25 × fontSize apart, moving down.
                    y -= fontSize * 1.25f;
                    if (maxX < x)
                    {
                        maxX = x;
                    }
                    x = 0;
                    //刷新颜色变换点的索引
                    for (int j = 0; j < colorChangeIndex.Count; j++)
                    {
                        if (colorChangeIndex[j] >= i)
                        {
                            for (int k = j; k < colorChangeIndex.Count; k++)
                            {
                                colorChangeIndex[k]--;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    CharacterInfo charInfo = GetGlyphToCI(ch);
                    if (highest < charInfo.glyphHeight)
                    {
                        highest = charInfo.glyphHeight;
                    }

                    // The quad spans from the glyph's top (baseline + maxY) down by its height,
                    // with its left edge at the pen.
                    float minx = x,
                    wid = charInfo.glyphWidth,
                    maxy = y + charInfo.maxY,
                    hig = charInfo.glyphHeight;
                    if (charInfo.minY < tmpY)
                    {
                        tmpY = charInfo.minY;
                    }

                    //左,下
                    vertices[index++] = new Vector3(minx, maxy -hig) * _pixelPerWorldUnit;
                    //左，上
                    vertices[index++] = new Vector3(minx, maxy) * _pixelPerWorldUnit;
                    //右，下
                    vertices[index++] = new Vector3(minx + wid, maxy -hig) * _pixelPerWorldUnit;
                    //右，上
                    vertices[index++] = new Vector3(minx + wid, maxy) * _pixelPerWorldUnit;

                    tmpIndex = index - 4;

                    // Two triangles per quad, 0-1-3 and 0-3-2, over that vertex order.
                    triangles[triIndex++] = 0 + tmpIndex;
                    triangles[triIndex++] = 1 + tmpIndex;
                    triangles[triIndex++] = 3 + tmpIndex;
                    triangles[triIndex++] = 0 + tmpIndex;
                    triangles[triIndex++] = 3 + tmpIndex;
                    triangles[triIndex++] = 2 + tmpIndex;

                    uv[tmpIndex] = charInfo.uvBottomLeft;
                    uv[tmpIndex + 1] = charInfo.uvTopLeft;
                    uv[tmpIndex + 2] = charInfo.uvBottomRight;
                    uv[tmpIndex + 3] = charInfo.uvTopRight;

                    // The pen advances by advance minus bearing. Space-like characters then add
                    // spaceWidth on top.
                    x = x + charInfo.advance - charInfo.bearing;
                    if (IsSpace(ch))
                    {
                        x += spaceWidth * scale.x;
                    }
                }
            }
            #endregion

            //handle color change for every vertic
            Color32[] newColorArray = new Color32[len * 4];
            // Fills four vertices per quad for each span. Spans with negative indices are skipped.
            // The loop stops once only the end marker is left. For example, with [0, 0, len] and
            // [white, red], span 0 is empty and span 1 paints every quad red.
            for (int i = 0; i < colorChangeIndex.Count; i++)
            {
                for (int j = colorChangeIndex[i]; j < colorChangeIndex[i + 1]; j++)
                {
                    if (j < 0)
                    {
                        continue;
                    }

                    newColorArray[j * 4] = newColor[i];
                    newColorArray[j * 4 + 1] = newColor[i];
                    newColorArray[j * 4 + 2] = newColor[i];
                    newColorArray[j * 4 + 3] = newColor[i];
                }
                if (i + 2 >= colorChangeIndex.Count)
                {
                    break;
                }
            }

            // The last line gets no '\n' pass, so it is aligned here using its untrimmed width.
            Vector3 totalOffset = Vector3.zero;
            switch (spriteOrientation)
            {
                case SpriteOrientation.TopLeft: break;
                case SpriteOrientation.TopCenter: totalOffset = new Vector3(-x * _pixelPerWorldUnit * 0.5f, 0, 0); break;
                case SpriteOrientation.MiddleLeft: break;
                case SpriteOrientation.MiddleCenter: totalOffset = new Vector3(-x * _pixelPerWorldUnit * 0.5f, 0, 0); break;
                case SpriteOrientation.MiddleRight: totalOffset = new Vector3(-x * _pixelPerWorldUnit, 0, 0); break;
                case SpriteOrientation.BottomCenter: totalOffset = new Vector3(-x * _pixelPerWorldUnit * 0.5f, 0, 0); break;
            }

            for (int i = beginIndex; i < index; i++)
            {
                vertices[i] += totalOffset;
            }

            // Shifts every vertex up by the deepest descender seen (tmpY).
            for (int i = 0; i < index; i++)
            {
                vertices[i].y += -tmpY * _pixelPerWorldUnit;
            }
            //最后一行的y的计算
            if (maxX < x)
            {
                maxX = x;
            }
            // Records one line-step below the last baseline.
            maxY = y - fontSize * 1.25f;
            
            // Vertical anchoring. Top anchors move down one fontSize. Middle anchors centre on the
            // stacked lines: two lines at fontSize 22 end with y = -27.5, giving 13.75 - 11 =
            // 2.75, then scaled by _pixelPerWorldUnit. BottomCenter lifts by -y.
            Vector3 totalOffsetY = Vector3.zero;
            switch (spriteOrientation)
            {
                case SpriteOrientation.TopLeft:
                case SpriteOrientation.TopCenter:
                    totalOffsetY = new Vector3(0, -fontSize * _pixelPerWorldUnit, 0);
                    break;

                case SpriteOrientation.MiddleCenter:
                case SpriteOrientation.MiddleRight:
                case SpriteOrientation.MiddleLeft:
                    totalOffsetY = new Vector3(0, -y * _pixelPerWorldUnit * 0.5f - fontSize * _pixelPerWorldUnit * 0.5f, 0);
                    break;

                case SpriteOrientation.BottomCenter:
                    totalOffsetY = new Vector3(0, -y * _pixelPerWorldUnit, 0);
                    break;
            }

            for (int i = 0; i < index; i++)
            {
                vertices[i] += totalOffsetY;
            }

            if (isOutline)
            {
                // Five copies of the text quads: four diagonal shifts of 1.05 and one of 3.15
                // downward. Each copy's triangle indices are raised by its copy number × vertex
                // count.
                Vector3[] outlineVertices = new Vector3[len * 4 * 5];
                Vector2[] outlineUV = new Vector2[len * 4 * 5];
                int[] outlineTriangles = new int[len * 6 * 5];
                int allVertexCount = len * 4;
                int allTriangleCount = len * 6;
                Vector3 offset = new Vector3(-1.05f, 1.05f, 0) * _pixelPerWorldUnit;
                for(int i = 0; i < allVertexCount; i++)
                {
                    outlineVertices[i] = vertices[i] + offset;
                    outlineUV[i] = uv[i];
                }
                for (int i = 0; i < allTriangleCount; i++)
                {
                    outlineTriangles[i] = triangles[i];
                } 
                offset = new Vector3(1.05f, 1.05f, 0) * _pixelPerWorldUnit;
                for (int i = 0; i < allVertexCount; i++)
                {
                    outlineVertices[i + allVertexCount] = vertices[i] + offset;
                    outlineUV[i + allVertexCount] = uv[i];
                }
                for (int i = 0; i < allTriangleCount; i++)
                {
                    outlineTriangles[i + allTriangleCount] = triangles[i] + allVertexCount;
                } 
                offset = new Vector3(-1.05f, -1.05f, 0) * _pixelPerWorldUnit;
                for (int i = 0; i < allVertexCount; i++)
                {
                    outlineVertices[i + allVertexCount * 2] = vertices[i] + offset;
                    outlineUV[i + allVertexCount * 2] = uv[i];
                }
                for (int i = 0; i < allTriangleCount; i++)
                {
                    outlineTriangles[i + allTriangleCount * 2] = triangles[i] + allVertexCount * 2;
                }           
                offset = new Vector3(1.05f, -1.05f, 0) * _pixelPerWorldUnit;
                for (int i = 0; i < allVertexCount; i++)
                {
                    outlineVertices[i + allVertexCount * 3] = vertices[i] + offset;
                    outlineUV[i + allVertexCount * 3] = uv[i];
                }
                for (int i = 0; i < allTriangleCount; i++)
                {
                    outlineTriangles[i + allTriangleCount * 3] = triangles[i] + allVertexCount * 3;
                }    
                offset = new Vector3(0, -3.15f, 0) * _pixelPerWorldUnit;
                for (int i = 0; i < allVertexCount; i++)
                {
                    outlineVertices[i + allVertexCount * 4] = vertices[i] + offset;
                    outlineUV[i + allVertexCount * 4] = uv[i];
                }
                for (int i = 0; i < allTriangleCount; i++)
                {
                    outlineTriangles[i + allTriangleCount * 4] = triangles[i] + allVertexCount * 4;
                }
                // If the new vertex array is not smaller, vertices are set before triangles.
                // Otherwise triangles are set first. Either way, the triangle indices never point
                // past the mesh's current vertex count when they are assigned.
                if (_outlineMesh.vertices.Length <= outlineVertices.Length)
                {
                    
                    _outlineMesh.vertices = outlineVertices;
                    _outlineMesh.triangles = outlineTriangles;
                    _outlineMesh.uv = outlineUV;
                }
                else
                {
                    _outlineMesh.triangles = outlineTriangles;
                    _outlineMesh.vertices = outlineVertices;
                    _outlineMesh.uv = outlineUV;
                }
                _outlineMesh.Optimize();
                _outlineMesh.RecalculateNormals();
                _outlineMesh.RecalculateBounds();
                
                var outlinecolorArray = new Color[outlineVertices.Length];
                for (int i = 0; i < outlineVertices.Length; i++)
                {
                    outlinecolorArray[i] = outlineColor;
                }
                _outlineMesh.colors = outlinecolorArray;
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
            // Tag colours go on first. If no hex tag was found, they are replaced with plain
            // textColor. A lone "[-]" does not set hasTag.
            _mesh.colors32 = newColorArray;
            _mesh.RecalculateNormals();
            _mesh.RecalculateBounds();

            if (!hasTag)
            {
                var colorArray = new Color[vertices.Length];
                for (int i = 0; i < vertices.Length; i++)
                {
                    colorArray[i] = textColor;
                }
                _mesh.colors = colorArray;
            }
        }
        catch(System.Exception e)
        {
            // A failure anywhere in the layout only logs an error, so the meshes can be left
            // partly updated.
            Debug.LogError("DynamicStringSprite Err = " + e);
        }
    }

    /// <summary>
    /// Vertical gradient per quad: the bottom vertices get lowerColor and the top ones get
    /// upperColor. The loop steps by 4 and relies on the four-vertex order used in UpdateText. Only
    /// the main mesh is changed.
    /// </summary>
    public void SetColor(Color upperColor, Color lowerColor)
    {
        //注意！颜色要跟顶点一一对应！
        int size = _mesh.vertices.Length;
        var colorArray = new Color[size];
        for (int i = 0; i < size; i += 4)
        {
            //down_left
            colorArray[i] = lowerColor;
            //up_left
            colorArray[i + 1] = upperColor;
            //down_right
            colorArray[i + 2] = lowerColor;
            //up_right
            colorArray[i + 3] = upperColor;
        }
        _mesh.colors = colorArray;
    }
}
