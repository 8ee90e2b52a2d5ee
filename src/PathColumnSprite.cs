/*
 * Builds the six-vertex side walls of a column that hangs below a diamond tile: two faces meet at
 * a centre edge and drop sideHeight pixels from a top edge 5 pixels above the origin. Awake and
 * the SideHeight setter both rebuild the whole mesh from the atlas sprite.
 */
using UnityEngine;

public sealed class PathColumnSprite : SpriteBase
{
	public float sideHeight;
	public float floorHeight = 32;
	
	#region initailize update
	private void Awake()
	{
		// FinalAwake is handed to BaseInitialize, and it is also run directly only when that call
		// returns true.
		if(BaseInitialize(FinalAwake))
			FinalAwake();
	}
	
	private void FinalAwake()
	{
		float move_x = 0.0f;
		if(atlas)
		{
			UISpriteData sprite = atlas.GetSprite(spriteName);
			
			spriteTopLeft.x = sprite.x;
			spriteTopLeft.y = sprite.y;
			spriteSize.x = sprite.width;
			spriteSize.y = sprite.height;
			
			// Trimming insets the sampled rectangle. For example, a 64x32 sprite with SubPixel.all
			// samples from x+1, y+1 over an area of 62x30.
			switch(subPixel)
			{
			case SubPixel.left:
				spriteTopLeft.x += 1.0f;
				spriteSize.x -= 1.0f;
				break;
			case SubPixel.all:
				spriteTopLeft.x += 1.0f;
				spriteTopLeft.y += 1.0f;
				spriteSize.x -= 2.0f;
				spriteSize.y -= 2.0f;
				break;
			}
			
			// The padding difference moves the mesh by half its value in scaled pixels. With
			// paddingLeft 4 and paddingRight 0, every vertex moves 2*scale.x to the right.
			move_x = sprite.paddingLeft - sprite.paddingRight;
		}
		
		if(spriteOrientation == SpriteOrientation.MiddleCenter)
		{
			// Vertices 0 and 1 are the left edge, 2 is the front top corner, 3 and 4 are the right
			// edge, and 5 is the front bottom. The centre drops by a quarter of the scaled width,
			// and sideHeight is not multiplied by scale.
			_mesh.vertices = new Vector3[]
			{
				new Vector3(-spriteSize.x * scale.x * 0.5f + move_x * scale.x * 0.5f, - sideHeight + 5.0f, -1.0f) * _pixelPerWorldUnit,
				new Vector3(-spriteSize.x * scale.x * 0.5f + move_x * scale.x * 0.5f, 5.0f, -1.0f) * _pixelPerWorldUnit,
				new Vector3(0.0f + move_x * scale.x * 0.5f, -spriteSize.x * scale.y * 0.25f + 5.0f, -1.0f) * _pixelPerWorldUnit,
				new Vector3(spriteSize.x * scale.x * 0.5f + move_x * scale.x * 0.5f, 5.0f, -1.0f) * _pixelPerWorldUnit,
				new Vector3(spriteSize.x * scale.x * 0.5f + move_x * scale.x * 0.5f, - sideHeight + 5.0f, -1.0f) * _pixelPerWorldUnit,
				new Vector3(0.0f + move_x * scale.x * 0.5f, - sideHeight - spriteSize.x * scale.y * 0.25f + 5.0f, -1.0f) * _pixelPerWorldUnit}
			;
			
		}
		
		
		// Two quads make up the walls: the left face is 0-1-2-5 and the right face is 5-2-3-4.
		_mesh.triangles = new int[] {0,1,2,0,2,5,5,2,3,5,3,4};
		// v is 1 minus y/texHeight because atlas y counts down from the top. Each face samples a
		// sideHeight-tall strip from the sprite's top edge, so the centre vertices map to the same
		// texture row as the corners.
		_mesh.uv = new Vector2[]
		{
			new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + sideHeight)),
			new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + sideHeight)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + sideHeight))};
		
		_mesh.Optimize();
		_mesh.RecalculateNormals();	
		_mesh.RecalculateBounds();
		_mf.sharedMesh = _mesh;
	}
	#endregion
	
	#region interface
	public float SideHeight
	{ 
		get{return sideHeight;}
		set
		{
			sideHeight = value;
			// The setter re-runs Awake, so the mesh is rebuilt at once with the new height.
			Awake();
		}
	}
	#endregion
}
