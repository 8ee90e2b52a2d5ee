/*
 * Draws one atlas image as a single quad on the inherited mesh. Awake passes FinalAwake to
 * BaseInitialize, and runs it at once when that call returns true. FinalAwake reads the sprite's
 * rectangle and padding from the atlas and can trim a border pixel. It then builds four vertices
 * anchored by spriteOrientation, two triangles, and UVs converted from top-down atlas pixels, and
 * assigns the mesh to _mf. Setting SpriteName or calling Refresh reruns Awake, which rebuilds the
 * quad.
 */
using UnityEngine;

public sealed class MySprite : SpriteBase
{
    public void Awake()
    {
        if (BaseInitialize(FinalAwake))
        {
            FinalAwake();
        }
    }

    void FinalAwake()
    {
        // The padding differences stay 0 when there is no atlas. In that case spriteTopLeft and
        // spriteSize keep whatever they already held.
        float pw = 0.0f;
        float ph = 0.0f;

        if (atlas)
        {
            UISpriteData tempData = atlas.GetSprite(spriteName);

            //springTopLeft是图片在图集上的坐标
            spriteTopLeft.x = tempData.x;
            spriteTopLeft.y = tempData.y;

            //spriteSize是图片的大小
            spriteSize.x = tempData.width;
            spriteSize.y = tempData.height;

            // Trims border pixels to avoid sampling neighbours. left drops the first column, and
            // all drops one pixel on each side, so a 64-wide sprite becomes 62 wide and starts one
            // pixel further in.
            switch (subPixel)
            {
                case SubPixel.left:
                    spriteTopLeft.x += 1;
                    spriteSize.x -= 1;
                    break;
                case SubPixel.all:
                    spriteTopLeft.x += 1;
                    spriteTopLeft.y += 1;
                    spriteSize.x -= 2f;
                    spriteSize.y -= 2f;
                    break;
            }

            // Only MiddleCenter uses these. Half of each difference shifts the quad. For example,
            // paddingLeft 4 and paddingRight 0 give pw 4, which moves the quad right by 2 ×
            // scale.x pixels before _pixelPerWorldUnit.
            pw = tempData.paddingLeft - tempData.paddingRight;
            ph = tempData.paddingBottom - tempData.paddingTop;
        }

        if (spriteOrientation == SpriteOrientation.MiddleCenter)
        {
            // The vertex order is bottom-left, top-left, bottom-right, top-right, matching the
            // triangles and UV arrays below.
            _mesh.vertices = new Vector3[]
            {
                 new Vector3(- spriteSize.x * scale.x * 0.5f + pw * scale.x * 0.5f, - spriteSize.y * scale.y * 0.5f + ph * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(- spriteSize.x * scale.x * 0.5f + pw * scale.x * 0.5f, + spriteSize.y * scale.y * 0.5f + ph * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * scale.x * 0.5f + pw * scale.x * 0.5f, - spriteSize.y * scale.y * 0.5f + ph * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * scale.x * 0.5f + pw * scale.x * 0.5f, + spriteSize.y * scale.y * 0.5f + ph * scale.y * 0.5f) * _pixelPerWorldUnit
            };
        }
        else if (spriteOrientation == SpriteOrientation.MiddleLeft)
        {
            _mesh.vertices = new Vector3[]
            {
                 new Vector3(0, - spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(0, + spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * scale.x, - spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * scale.x, + spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
            };
        }
        else if (spriteOrientation == SpriteOrientation.TopCenter)
        {
            _mesh.vertices = new Vector3[]
            {
                 new Vector3(- spriteSize.x * 0.5f * scale.x, - spriteSize.y * scale.y) * _pixelPerWorldUnit,
                 new Vector3(- spriteSize.x * 0.5f * scale.x, 0) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * 0.5f * scale.x, - spriteSize.y * scale.y) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * 0.5f * scale.x, 0) * _pixelPerWorldUnit
            };
        }
        else if (spriteOrientation == SpriteOrientation.TopLeft)
        {
            _mesh.vertices = new Vector3[]
            {
                 new Vector3(0, - spriteSize.y * scale.y) * _pixelPerWorldUnit,
                 new Vector3(0, 0) * _pixelPerWorldUnit,
                 new Vector3(spriteSize.x * scale.x, - spriteSize.y * scale.y) * _pixelPerWorldUnit,
                 new Vector3(spriteSize.x * scale.x, 0) * _pixelPerWorldUnit
            };
        }
        else if (spriteOrientation == SpriteOrientation.BottomCenter)
        {
            _mesh.vertices = new Vector3[]
            {
                 new Vector3(- spriteSize.x * scale.x * 0.5f, 0) * _pixelPerWorldUnit,
                 new Vector3(- spriteSize.x * scale.x * 0.5f, + spriteSize.y * scale.y) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * scale.x * 0.5f, 0) * _pixelPerWorldUnit,
                 new Vector3(+ spriteSize.x * scale.x * 0.5f, + spriteSize.y * scale.y) * _pixelPerWorldUnit
            };
        }
        else
        {
            // Every other orientation is anchored at the middle of the right edge.
            _mesh.vertices = new Vector3[]
            {
                 new Vector3(- spriteSize.x * scale.x, - spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(- spriteSize.x * scale.x, + spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(0, - spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
                 new Vector3(0, + spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
            };
        }

        _mesh.triangles = new int[]
        {
            0, 1, 3,
            0, 3, 2
        };

        // Atlas pixels count down from the top, while UV v counts up, so v = 1 - y / height. For
        // example, with a texture height of 512, top 0 and height 64, the bottom edge gets v =
        // 0.875 and the top edge gets v = 1.
        _mesh.uv = new Vector2[]
        {
            //图片是横向左往右，纵向上至下
            //uv坐标左下角为0,左上角为1
            //左下角  横坐标为图片最左，纵坐标为最底
            new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
            //左上角  横坐标为图片最左，纵坐标为最高
            new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
            //右下角  横坐标为图片最右，纵坐标为最低
            new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
            //右上角  横坐标为图片最右，纵坐标为最高
            new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * spriteTopLeft.y)
        };


        _mesh.Optimize();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
        // The rebuilt mesh is assigned as the filter's shared mesh.
        _mf.sharedMesh = _mesh;
    }

    public override string SpriteName
    {
        set
        {
            spriteName = value;
            // Assigning a name reruns the whole Awake path, including BaseInitialize, so the quad
            // and UVs are rebuilt for the new sprite.
            Awake();
        }
    }

    public override void Refresh()
    {
        Awake();
    }
}
