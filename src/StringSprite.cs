/*
 * Builds a single four-vertex quad mesh that shows one atlas sprite with a vertical color
 * gradient, anchored according to spriteOrientation. Awake reads the sprite's pixel rectangle from
 * the atlas, builds vertex, UV and color arrays, and hands the mesh to the mesh filter. The
 * SpriteName setter and SetColor later rewrite those same arrays in place and push them back to
 * the mesh, so both depend on Awake having run with an atlas present.
 */
using UnityEngine;

//自己ｈａｃｋ的ＳＰＲＩＴＥ，一個ＭＥＳＨ就搞定
public sealed class StringSprite : SpriteBase
{
	/// <summary>
	/// Bottom and top vertex colors read once by Awake; SetColor changes the mesh colors without
	/// writing back to these fields.
	/// </summary>
	public Color upperColor = Color.white;
	public Color lowerColor = Color.white;
	/// <summary>
	/// These arrays are allocated only in Awake and then reused in place by SpriteName and
	/// SetColor.
	/// </summary>
	Color[] _color;
	Vector2[] _uvVector;
	Vector3[] _verticeVector;
	
	void Awake()
	{
		BaseInitialize();
		
		// With no atlas, Awake stops before any mesh data or arrays are created.
		if (atlas == null)return;
		
		UISpriteData mySpriteData = atlas.GetSprite(spriteName);
		if (atlas)
		{
			// Atlas coordinates are in pixels with y measured from the top edge of the texture.
			spriteTopLeft.x = mySpriteData.x;
			spriteTopLeft.y = mySpriteData.y;
			spriteSize.x = mySpriteData.width;
			spriteSize.y = mySpriteData.height;
		}

		//超重要 坐標不同之孳生
		if (spriteOrientation ==  SpriteOrientation.MiddleCenter)
		{
			_verticeVector = new Vector3[]
			{
			new Vector3(-spriteSize.x * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(-spriteSize.x * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
			};
		}
		else if (spriteOrientation ==  SpriteOrientation.MiddleLeft)
		{
			_verticeVector = new Vector3[]
			{
			new Vector3(0, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(0, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
			};
		}
		else if (spriteOrientation == SpriteOrientation.TopCenter)
		{
			_verticeVector = new Vector3[]
			{
			new Vector3(-spriteSize.x * 0.5f * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit,
			new Vector3(-spriteSize.x * 0.5f * scale.x, 0) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * 0.5f * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * 0.5f * scale.x, 0) * _pixelPerWorldUnit
			};
		}
		else if (spriteOrientation == SpriteOrientation.TopLeft)
		{
			_verticeVector = new Vector3[]
			{
			new Vector3(0, -spriteSize.y * scale.y) * _pixelPerWorldUnit,
			new Vector3(0, 0) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x, 0) * _pixelPerWorldUnit
			};
		}
		else if (spriteOrientation == SpriteOrientation.BottomCenter)
		{
			_verticeVector = new Vector3[]
			{
			new Vector3(-spriteSize.x * scale.x * 0.5f, 0) * _pixelPerWorldUnit,
			new Vector3(-spriteSize.x * scale.x * 0.5f, spriteSize.y * scale.y) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x* 0.5f, 0) * _pixelPerWorldUnit,
			new Vector3(spriteSize.x * scale.x* 0.5f, spriteSize.y * scale.y) * _pixelPerWorldUnit
			};
		}
		else
		{
			// Any other orientation puts the pivot at the middle of the right edge, so x runs from
			// -width to 0.
			_verticeVector = new Vector3[]
			{
			new Vector3(-spriteSize.x * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(-spriteSize.x * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(0, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(0, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit
			};
		}
		
		_mesh.vertices = _verticeVector;

		// Two triangles (0,1,3) and (0,3,2) cover the quad using the vertex order above.
		_mesh.triangles = new int[] { 0, 1, 3, 0, 3, 2
		};
		
		// Pixel rect to UV, flipping y because UV v grows upward. Example: texture 512x256, sprite
		// at (64,32) sized 32x16 gives u 0.125 to 0.1875 and v from 1-48/256=0.8125 at the bottom
		// to 1-32/256=0.875 at the top.
		_uvVector = new Vector2[]
		{
		new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y)),
		new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * spriteTopLeft.y),
		new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y)),
		new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * spriteTopLeft.y)
		};
		
		_mesh.uv = _uvVector;
		
		// Bottom vertices 0 and 2 take lowerColor and top vertices 1 and 3 take upperColor,
		// producing the vertical gradient.
		_color = new Color[] {
		lowerColor,
		upperColor,
		lowerColor,
		upperColor
		};
		
		_mesh.colors = _color;

		//最佳化 
		_mesh.Optimize ();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();

		_mf.sharedMesh = _mesh;
	}
	
	public override string SpriteName
	{
		get
		{
			return spriteName;
		}
		
		set
		{
			// A null name is ignored and the current sprite stays.
			if (value == null)return;
			UISpriteData mySpriteData = atlas.GetSprite(value);
			// An unknown name clears spriteName and leaves the mesh showing the previous sprite.
			if (mySpriteData == null)
			{
				spriteName = null;
				return;
			}
			spriteName = value;
			spriteTopLeft.x = mySpriteData.x;
			spriteTopLeft.y = mySpriteData.y;
			spriteSize.x = mySpriteData.width;
			spriteSize.y = mySpriteData.height;
			// Same pivot layouts as in Awake, written into the existing array so the vertex count
			// and triangles stay valid.
			if (spriteOrientation == SpriteOrientation.MiddleCenter)
			{
				_verticeVector[0] = new Vector3(-spriteSize.x * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[1] = new Vector3(-spriteSize.x * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[2] = new Vector3(spriteSize.x * scale.x * 0.5f, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[3] = new Vector3(spriteSize.x * scale.x * 0.5f, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
			}
			else if (spriteOrientation == SpriteOrientation.MiddleLeft)
			{
				_verticeVector[0] = new Vector3(0, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[1] = new Vector3(0, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[2] = new Vector3(spriteSize.x * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[3] = new Vector3(spriteSize.x * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
			}
			else if (spriteOrientation == SpriteOrientation.TopCenter)
			{
				_verticeVector[0] = new Vector3(-spriteSize.x * 0.5f * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit;
				_verticeVector[1] = new Vector3(-spriteSize.x * 0.5f * scale.x, 0) * _pixelPerWorldUnit;
				_verticeVector[2] = new Vector3(spriteSize.x * 0.5f * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit;
				_verticeVector[3] = new Vector3(spriteSize.x * 0.5f * scale.x, 0) * _pixelPerWorldUnit;
			}
			else if (spriteOrientation == SpriteOrientation.TopLeft)
			{
				_verticeVector[0] = new Vector3(0, -spriteSize.y * scale.y) * _pixelPerWorldUnit;
				_verticeVector[1] = new Vector3(0, 0) * _pixelPerWorldUnit;
				_verticeVector[2] = new Vector3(spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit;
				_verticeVector[3] = new Vector3(spriteSize.x * scale.x, 0) * _pixelPerWorldUnit;
			}
			else if (spriteOrientation == SpriteOrientation.BottomCenter)
			{
				_verticeVector[0] = new Vector3(-spriteSize.x * scale.x * 0.5f, 0) * _pixelPerWorldUnit;
				_verticeVector[1] = new Vector3(-spriteSize.x * scale.x * 0.5f, spriteSize.y * scale.y) * _pixelPerWorldUnit;
				_verticeVector[2] = new Vector3(spriteSize.x * scale.x * 0.5f, 0) * _pixelPerWorldUnit;
				_verticeVector[3] = new Vector3(spriteSize.x * scale.x * 0.5f, spriteSize.y * scale.y) * _pixelPerWorldUnit;
			}
			else
			{
				_verticeVector[0] = new Vector3(-spriteSize.x * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[1] = new Vector3(-spriteSize.x * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[2] = new Vector3(0, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
				_verticeVector[3] = new Vector3(0, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
			}

			_mesh.vertices = _verticeVector;

			_uvVector[0] = new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y));
			_uvVector[1] = new Vector2((1f/_texWidth) * spriteTopLeft.x,1f - (1f/_texHeight) * spriteTopLeft.y);
			_uvVector[2] = new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * (spriteTopLeft.y + spriteSize.y));
			_uvVector[3] = new Vector2((1f/_texWidth) * (spriteTopLeft.x + spriteSize.x),1f - (1f/_texHeight) * spriteTopLeft.y);

			_mesh.uv = _uvVector;
			// Only bounds are refreshed; triangles and colors are unchanged because the vertex
			// count stays four.
			_mesh.RecalculateBounds ();
		}
	}

	public void SetColor(Color upperColor, Color lowerColor)
	{
		// Parameter names hide the public fields, so only the mesh colors change; vertices 0 and 2
		// are the bottom corners.
		_color [0] = lowerColor;
		_color [1] = upperColor;
		_color [2] = lowerColor;
		_color [3] = upperColor;
		_mesh.colors = _color;
	}
}
