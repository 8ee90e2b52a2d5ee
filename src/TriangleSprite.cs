/*
 * Builds a single-triangle mesh from an atlas sprite's rectangle, optionally trimming one-pixel
 * edges and offsetting the shape by the sprite's padding. FinalAwake runs either straight from
 * Awake or through the callback given to BaseInitialize.
 */
using UnityEngine;

public sealed class TriangleSprite : SpriteBase
{
	void Awake()
	{
		if(BaseInitialize(FinalAwake) == true) FinalAwake ();
	}
	
	void FinalAwake()
	{
		UISpriteData mySpriteData;
		
		//atlas有值
		float paddingWidth = 0;
		float paddingHeight = 0;
		if (atlas)
		{
			mySpriteData = atlas.GetSprite(spriteName);
			spriteTopLeft.x = mySpriteData.x;
			spriteTopLeft.y = mySpriteData.y;
			spriteSize.x = mySpriteData.width;
			spriteSize.y = mySpriteData.height;
			// SubPixel.left trims one pixel off the left edge; SubPixel.all trims one pixel from
			// every edge, so a 32x32 rect becomes 30x30 at (x+1, y+1).
			switch (subPixel)
			{
			case SubPixel.left:
				spriteTopLeft.x += 1f;
				spriteSize.x -= 1f;
				break;
			case SubPixel.all:
				spriteTopLeft.x += 1f;
				spriteTopLeft.y += 1f;
				spriteSize.x -= 2;
				spriteSize.y -= 2;
				break;
			}

			// Half of each padding difference shifts the triangle. Example: paddingLeft 4 and
			// paddingRight 0 move it right by 2 pixels times scale.x.
			paddingWidth = mySpriteData.paddingLeft - mySpriteData.paddingRight;
			paddingHeight = mySpriteData.paddingBottom - mySpriteData.paddingTop;
		}

		//超重要
		if (spriteOrientation ==  SpriteOrientation.MiddleCenter)
		{
			// Vertices are bottom-left, top-left and top-right of the rect; only MiddleCenter sets
			// them.
			_mesh.vertices = new Vector3[]
			{
				new Vector3(-spriteSize.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f + paddingHeight * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(-spriteSize.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f + paddingHeight * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x * 0.5f + paddingWidth * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f + paddingHeight * scale.y * 0.5f) * _pixelPerWorldUnit

			};
		}
		_mesh.triangles = new int[] { 0, 1, 2
		};

		// UVs follow the same three corners, flipping atlas y into upward-growing v.
		_mesh.uv = new Vector2[]
		{
		new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y)),
		new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * spriteTopLeft.y),
		new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * spriteTopLeft.y)
		};

		//最佳化 
		_mesh.Optimize ();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();

		_mf.sharedMesh = _mesh;
	}
}
