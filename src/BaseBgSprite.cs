/*
 * Builds one textured quad from four corner points given in pixels inside an atlas sprite and
 * hands it to the mesh filter. When BaseInitialize returns true, FinalAwake builds the mesh at
 * once; otherwise FinalAwake is handed to it as a delegate. Refresh reruns this path so that
 * changes to the corners, scale or sprite rebuild the mesh.
 */
using UnityEngine;
public class BaseBgSprite : SpriteBase
{
    /// <summary>
    /// Corner positions in sprite pixels, measured from the sprite's top-left with y growing
    /// downward; each point drives both its vertex and its UV.
    /// </summary>
    public Vector2 bottomLeft;
    public Vector2 topLeft;
    public Vector2 bottomRight;
    public Vector2 topRight;
	// Use this for initialization
	void Awake()
    {
		if(BaseInitialize(FinalAwake) == true)
		{
			FinalAwake();
		}
    }

    void FinalAwake()
    {
        float paddingWidth = 0.0f;
        float paddingHeigth = 0.0f;
        UISpriteData spriteData;
        if(atlas) {
            spriteData = atlas.GetSprite(spriteName);
            spriteTopLeft.x = spriteData.x;
            spriteTopLeft.y = spriteData.y;
            spriteSize.x = spriteData.width;
            spriteSize.y = spriteData.height;
            // Left trims one pixel column from the left edge; all trims one pixel from every side,
            // so a 32x32 sprite becomes 30x30, starting one pixel in.
            switch (subPixel) {
                case SubPixel.left:
                    spriteTopLeft.x += 1;
                    spriteSize.x -= 1;
                    break;

                case SubPixel.all:
                    spriteTopLeft.x += 1;
                    spriteTopLeft.y += 1;
                    spriteSize.x -= 2;
                    spriteSize.y -= 2;
                    break;

                default:
                    break;
            }

            // The quad shifts by half the scaled padding difference, so paddingLeft 4 and
            // paddingRight 0 move it 2 pixels right at scale 1.
            paddingWidth = spriteData.paddingLeft - spriteData.paddingRight;
            paddingHeigth = spriteData.paddingBottom - spriteData.paddingTop;
        }
        
        // Only MiddleCenter assigns vertices here. Each x reduces to scale.x*(corner.x - width/2),
        // so on a 100x50 sprite at scale 1 a corner at (0,50) lands at (-50,-25) before
        // _pixelPerWorldUnit.
        if(spriteOrientation == SpriteOrientation.MiddleCenter) {
        _mesh.vertices = new Vector3[] {
                    new Vector3(spriteSize.x * scale.x * (bottomLeft.x / spriteSize.x - 0.5f) + paddingWidth * scale.x * 0.5f, spriteSize.y * scale.y * (0.5f - bottomLeft.y / spriteSize.y) + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
                    new Vector3(spriteSize.x * scale.x * (topLeft.x / spriteSize.x - 0.5f) + paddingWidth * scale.x * 0.5f, spriteSize.y * scale.y * (0.5f - topLeft.y / spriteSize.y) + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
                    new Vector3(spriteSize.x * scale.x * (bottomRight.x / spriteSize.x - 0.5f) + paddingWidth * scale.x * 0.5f, spriteSize.y * scale.y * (0.5f - bottomRight.y / spriteSize.y) + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit,
                    new Vector3(spriteSize.x * scale.x * (topRight.x / spriteSize.x - 0.5f) + paddingWidth * scale.x * 0.5f, spriteSize.y * scale.y * (0.5f - topRight.y / spriteSize.y) + paddingHeigth * scale.y * 0.5f) * _pixelPerWorldUnit
                };
        }

        _mesh.triangles = new int[] { 0, 1, 3, 0, 3, 2 };
        // V is flipped because atlas y runs downward; a corner at pixel y 60 in a 256-high texture
        // gives 1 - 60/256.
        _mesh.uv = new Vector2[] {
				new Vector2((1 / _texWidth) * (spriteTopLeft.x + bottomLeft.x), 1 - (1 / _texHeight) * (spriteTopLeft.y + bottomLeft.y)),
				new Vector2((1 / _texWidth) * (spriteTopLeft.x + topLeft.x), 1 - (1 / _texHeight) * (spriteTopLeft.y + topLeft.y)),
				new Vector2((1 / _texWidth) * (spriteTopLeft.x + bottomRight.x), 1 - (1 / _texHeight) * (spriteTopLeft.y + bottomRight.y)),
                new Vector2((1 / _texWidth) * (spriteTopLeft.x + topRight.x), 1 - (1 / _texHeight) * (spriteTopLeft.y + topRight.y))
                                        
			};
        
        _mesh.Optimize();
        _mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
        _mf.sharedMesh = _mesh;
    }

    public override void Refresh() {
        Awake();
    }
}
