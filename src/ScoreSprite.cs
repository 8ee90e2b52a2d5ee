/*
 * Draws a score of up to three digits as a row of quads whose right edge sits at the object's
 * origin, swapping in UV rectangles from a table of eleven glyph rectangles read once from the
 * atlas. Awake prepares triangle lists for one, two and three quads and hands FinalAwake to
 * BaseInitialize. FinalAwake fills the vertex layouts and the UV table. UpdateScore widens the
 * mesh one quad at a time as values gain digits, and OnEnable drops back to one quad showing glyph
 * 0.
 */
using UnityEngine;

public sealed class ScoreSprite : SpriteBase
{
    private Vector2 _spriteTopLeft;
    private Vector2 _spriteSize;
    private float _intervalNumber;
    /// <summary>
    /// Index of the active layout, one less than the number of digit quads; UpdateScore only raises
    /// it and OnEnable resets it to 0.
    /// </summary>
    private int _count;

    private Vector3[][] _verticeVec;
    private Vector2[][] _uvVec;
    private int[][] _triAngles;

    private Vector2[] _uvVec0;
    private Vector2[] _uvVec1;
    private Vector2[] _uvVec2;

    /// <summary>
    /// Loop counters kept as fields and shared by FinalAwake and UpdateScore; the recursive
    /// UpdateScore calls happen outside the loops, so no loop sees them change midway.
    /// </summary>
    private int i, j;

    private void Awake()
    {
        _verticeVec = new Vector3[3][];
        _triAngles = new int[3][];
        // Each quad's vertices run bottom-left, top-left, bottom-right, top-right, so 0,1,3 and
        // 0,3,2 cover it; the longer lists repeat this offset by 4 and 8.
        _triAngles[0] = new[]
        {
            0, 1, 3,
            0, 3, 2
        };

        _triAngles[1] = new[]
        {
            0, 1, 3,
            0, 3, 2,
            4, 5, 7,
            4, 7, 6
        };

        _triAngles[2] = new[]
        {
            0, 1, 3,
            0, 3, 2,
            4, 5, 7,
            4, 7, 6,
            8, 9, 11,
            8, 11, 10
        };

        _uvVec0 = new Vector2[4];
        _uvVec1 = new Vector2[8];
        _uvVec2 = new Vector2[12];
        _uvVec = new Vector2[11][];

        // When BaseInitialize returns true FinalAwake runs at once; otherwise the arrays are
        // zero-filled so later mesh assignments have entries to use.
        if (BaseInitialize(FinalAwake))
        {
            FinalAwake();
        }
        else
        {
            _verticeVec = new Vector3[3][];
            for (var i = 0; i < 12; i++)
            {
                if (i < 3) _verticeVec[i] = new[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
                if (i < 11) _uvVec[i] = new[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
                if (i < 4) _uvVec0[i] = Vector2.zero;
                if (i < 8) _uvVec1[i] = Vector2.zero;
                _uvVec2[i] = Vector2.zero;
            }
        }
    }

    private void FinalAwake()
    {
        _spriteTopLeft.x = atlas.GetSprite(spriteName).x;
        _spriteTopLeft.y = atlas.GetSprite(spriteName).y;
        // Glyphs are 16 by 20 atlas pixels, placed 16 pixels apart in a row.
        _spriteSize = Vector2.right * 16 + Vector2.up * 20;
        _intervalNumber = 16;

        if(spriteOrientation == SpriteOrientation.MiddleRight)
        {
            // Quad k of an n-digit layout spans x from -(n-k) to -(n-k-1) glyph widths, centred on
            // y; with scale 1 the two-digit layout covers -32..-16 and -16..0 before
            // _pixelPerWorldUnit, so added digits grow leftward.
            _verticeVec[0] = new[]
            {
                new Vector3(-_spriteSize.x * scale.x, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(0f, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(0f, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
            };

            _verticeVec[1] = new[]
            {
                new Vector3(-_spriteSize.x * scale.x * 2, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x * 2, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(0f, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(0f, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
            };

            _verticeVec[2] = new[]
            {
                new Vector3(-_spriteSize.x * scale.x * 3, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x * 3, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x * 2, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x * 2, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x * 2, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x * 2, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(-_spriteSize.x * scale.x, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(0f, -_spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                new Vector3(0f, _spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
            };
        }

        _mesh.vertices = _verticeVec[0];
        _mesh.triangles = _triAngles[0];

        // Entries 0 to 9 step 16 pixels right; the eleventh entry is taken 24 pixels lower with
        // height 18, 160 pixels right of the start.
        for(i=0; i < 11; i++)
        {
            if (i == 10)
            {
                _spriteTopLeft.y += 24;
                _spriteSize.x = 16;
                _spriteSize.y = 18;
            }
            // Atlas y counts down while v counts up, hence 1 minus y over texture height; e.g. y 0
            // and height 20 on a 256-high texture give v = 1 - 20/256 ≈ 0.922 at the bottom
            // corners.
            _uvVec[i] = new[]
            {
                new Vector2(1f / _texWidth * _spriteTopLeft.x, 1f - 1f / _texHeight * (_spriteTopLeft.y + _spriteSize.y)),
                new Vector2(1f / _texWidth * _spriteTopLeft.x, 1f - 1f / _texHeight * _spriteTopLeft.y),
                new Vector2(1f / _texWidth * (_spriteTopLeft.x + _spriteSize.x), 1f - 1f / _texHeight * (_spriteTopLeft.y + _spriteSize.y)),
                new Vector2(1f / _texWidth * (_spriteTopLeft.x + _spriteSize.x), 1f - 1f / _texHeight * _spriteTopLeft.y)
            };

            _spriteTopLeft.x += _intervalNumber;
        }

        for (i = 0; i < 4; i++)
            _uvVec0[i] = _uvVec[0][i];
        
        _mesh.uv = _uvVec0;
        _mesh.Optimize();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
        _mf.sharedMesh = _mesh;
    }

    public void UpdateScore(int _fps)   //losgate_FPS
    {
        // Tracing 47 from _count 0: it is not below 10, so the two-quad layout is set and the call
        // repeats under case 1, where j=1 puts glyph 7 on vertices 4..7 (the right quad), then
        // 47/10 = 4 and j=0 puts glyph 4 on vertices 0..3.
        switch (_count)
        {
            case 0:
                if (_fps < 10)
                {
                    _mesh.uv = _uvVec[_fps];                    
                }
                else
                {
                    _count++;
                    _mesh.vertices = _verticeVec[1];
                    _mesh.triangles = _triAngles[1];
                    UpdateScore(_fps);
                }
                break;

            case 1:
                // _count never falls here, so a later 5 in this layout shows glyph 0 then glyph 5.
                if (_fps < 100)
                {
                    for (j = 1; j >= 0; j--)
                    {
                        for (i = j * 4; i < j * 4 + 4; i++)
                            _uvVec1[i] = _uvVec[_fps % 10][i - j * 4];

                        _fps /= 10;
                    }

                    _mesh.uv = _uvVec1;
                }
                else
                {
                    _count++;
                    _mesh.vertices = _verticeVec[2];
                    _mesh.triangles = _triAngles[2];
                    UpdateScore(_fps);
                }
                break;

            case 2:
                // Values of 1000 or more match no branch and leave the current UVs in place.
                if (_fps < 1000)
                {
                    for (j = 2; j >= 0; j--)
                    {
                        for (i = j * 4; i < j * 4 + 4; i++)
                            _uvVec2[i] = _uvVec[_fps % 10][i - j * 4];

                        _fps /= 10;
                    }

                    _mesh.uv = _uvVec2;
                }
                break;
        }
    }

    /// <summary>
    /// Each enable restarts with one quad showing glyph 0, so widening begins again.
    /// </summary>
    private void OnEnable()
    {
        _count = 0;
        _mesh.vertices = _verticeVec[0];
        _mesh.triangles = _triAngles[0];
        _mesh.uv = _uvVec[0];
    }
}
