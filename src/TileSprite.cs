/*
 * Builds a quad mesh for one atlas sprite, precomputing vertex positions for MAX_TILE quads laid
 * side by side along x. Only the first of those positions is assigned to the mesh here; the rest
 * stay in _verticeVecs.
 */
using UnityEngine;

public sealed class TileSprite : SpriteBase
{
	
	Vector3[][] _verticeVecs;
	Vector2[] _uvVec;
	public int MAX_TILE = 3;

	void Awake()
	{
		// When BaseInitialize returns true the mesh is built right away; FinalAwake is also handed
		// to it as a callback.
		if(BaseInitialize(FinalAwake) == true) FinalAwake ();
	}
	
	void FinalAwake()
	{
		if (atlas)
		{
			UISpriteData mySpriteData = atlas.GetSprite(spriteName);
			spriteTopLeft.x = mySpriteData.x;
			spriteTopLeft.y = mySpriteData.y;
			spriteSize.x = mySpriteData.width;
			spriteSize.y = mySpriteData.height;
		}

		// MAX_TILE is read here, so changing it after Awake does not resize _verticeVecs.
		_verticeVecs = new Vector3[MAX_TILE][];
		int i = 0;
		for (i = 0; i < MAX_TILE; ++i)
		{
			// Tile i spans x from i to i+1 sprite widths, vertically centered. Example: width 50,
			// scale 1 gives tile 2 from 100 to 150 pixels before _pixelPerWorldUnit.
			_verticeVecs[i] = new Vector3[]
			{
			new Vector3(spriteSize.x * scale.x * i, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x * i, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,

			new Vector3(spriteSize.x * scale.x * (i+1), -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x * (i+1), spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit

			};
		}

		_mesh.vertices = _verticeVecs[0];
		_mesh.triangles = new int[] { 0, 1, 3, 0, 3,2
		};
		
		_uvVec= new Vector2[]
		{
		new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y)),
		new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * spriteTopLeft.y),
		new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y)),
		new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * spriteTopLeft.y)
		};
		
		_mesh.uv = _uvVec;

		//最佳化 
		_mesh.Optimize ();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();

		_mf.sharedMesh = _mesh;
	}
}
