/*
 * Draws a sprite as a four-vertex diamond whose corners sit on the midpoints of the sprite's
 * edges, so only the rhombus inside the atlas rectangle is shown. FinalAwake builds the mesh,
 * triangle and UV arrays once. The SpriteName setter loads the atlas first when none is set, then
 * rewrites those same arrays through UpdateTile. Refresh reruns the whole setup, replacing the
 * arrays.
 */
using UnityEngine;



public sealed class DynamicPathSprite : SpriteBase
{
    /// <summary>
    /// Corner positions in the order left, top, right, bottom; the mesh is fed this array.
    /// </summary>
    [HideInInspector] public Vector3[] _verticeVec;
    private Vector2[] _uvVec;

    void Awake()
    {
        // When BaseInitialize returns true, FinalAwake runs now; it is also handed over as a
        // callback.
        if (BaseInitialize(FinalAwake))
        {
            FinalAwake();
        }
    }

    private void FinalAwake()
    {
        UISpriteData data;
        float adjustX = 0.0f;
        float adjustY = 0.0f;

        // Without an atlas, the values already in spriteTopLeft and spriteSize are used with no
        // padding shift.
        if (atlas)
        {
            data = atlas.GetSprite(spriteName);

            spriteTopLeft.x = data.x;
            spriteTopLeft.y = data.y;

            spriteSize.x = data.width;
            spriteSize.y = data.height;

            adjustX = (data.paddingLeft - data.paddingRight);
            adjustY = (data.paddingBottom - data.paddingTop);
        }

        if (spriteOrientation == SpriteOrientation.MiddleCenter)
        {
            // Only the centered pivot builds the positions here; another orientation gets an
            // empty array of four that UpdateTile writes into.
            _verticeVec = new Vector3[] { new Vector3(-spriteSize.x * scale.x * 0.5f + adjustX * scale.x * 0.5f, adjustY  *scale.y * 0.5f) * _pixelPerWorldUnit,
                              new Vector3(0 + adjustX * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit, 
                              new Vector3(spriteSize.x * scale.x  * 0.5f + adjustX * scale.x * 0.5f, adjustY  *scale.y * 0.5f) * _pixelPerWorldUnit, 
                              new Vector3(0 + adjustX * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit};
        }
        else
        {
            _verticeVec = new Vector3[4];
        }

        _mesh.vertices = _verticeVec;
        // Triangles 0,1,3 and 3,1,2 split the diamond along its vertical diagonal from top to
        // bottom.
        _mesh.triangles = new int[6] { 0, 1, 3, 3, 1, 2 };

        // UVs take the edge midpoints: a 64 by 64 sprite at (0, 0) in a 128 by 128 texture gives
        // (0, 0.75), (0.25, 1), (0.5, 0.75) and (0.25, 0.5).
        _uvVec = new Vector2[] { new Vector2(1.0f / _texWidth * spriteTopLeft.x,                1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y*0.5f)), 
                           new Vector2(1.0f / _texWidth * (spriteTopLeft.x+spriteSize.x*0.5f),      1.0f - 1.0f / _texHeight * (spriteTopLeft.y)), 
                           new Vector2(1.0f / _texWidth * (spriteTopLeft.x+spriteSize.x),           1.0f - 1.0f / _texHeight * (spriteTopLeft.y+spriteSize.y*0.5f)),
                           new Vector2(1.0f / _texWidth * (spriteTopLeft.x+spriteSize.x*0.5f),      1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)) };

        _mesh.uv = _uvVec;

        _mesh.Optimize();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();

        _mf.sharedMesh = _mesh;
    }

    public override string SpriteName
    {
        set
        {
                spriteName = value;

                // With no atlas yet, the tile update waits for the LoadAtlas callback.
                if (atlas == null)
                {
                    LoadAtlas(() => 
                    {
                        UpdateTile(value);
                    }); 
                }
                else
                {
                    UpdateTile(value);
                }
        }
    }

    /// <summary>
    /// Writes the centered diamond whatever the orientation, reusing the arrays FinalAwake
    /// allocated, so FinalAwake must have run first; bounds are not recalculated.
    /// </summary>
    void UpdateTile(string spriteName)
    {
        UISpriteData data = atlas.GetSprite(spriteName);

        spriteTopLeft.x = data.x;
        spriteTopLeft.y = data.y;

        spriteSize.x = data.width;
        spriteSize.y = data.height;

        float adjustX = (data.paddingLeft - data.paddingRight);
        float adjustY = (data.paddingBottom - data.paddingTop);

        _verticeVec[0] = new Vector3(-spriteSize.x * scale.x * 0.5f + adjustX * scale.x * 0.5f, adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;
        _verticeVec[1] = new Vector3(0 + adjustX * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;
        _verticeVec[2] = new Vector3(spriteSize.x * scale.x * 0.5f + adjustX * scale.x * 0.5f, adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;
        _verticeVec[3] = new Vector3(0 + adjustX * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f + adjustY * scale.y * 0.5f) * _pixelPerWorldUnit;

        _mesh.vertices = _verticeVec;

        _uvVec[0] = new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));
        _uvVec[1] = new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y));
        _uvVec[2] = new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));
        _uvVec[3] = new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y));

        _mesh.uv = _uvVec;
    }

    /// <summary>
    /// Reruns Awake, rebuilding the mesh and arrays from the current sprite name.
    /// </summary>
    public override void Refresh()
    {
        Awake();
    }
}
