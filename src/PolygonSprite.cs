/*
 * Draws a filled pentagon in a single vertex color. Its five corners lie on spokes 72 degrees
 * apart, starting straight up, and each spoke's length comes from one entry of percents. Awake
 * builds the whole mesh once; SetPolygon later replaces only the vertex positions and keeps the
 * UVs, triangles and colors.
 */
using UnityEngine;

public sealed class PolygonSprite : SpriteBase
{
	#region initailize update
	public Color32 color;
	public float[] percents;
	
	private bool _isAwaked;
	
	private void Awake()
	{
		if(_isAwaked)
			return;
		// The flag makes Awake run only once, including when SetPolygon calls it first.
		_isAwaked = true;
		
		BaseInitialize(null);
		
		if(atlas)
		{
			UISpriteData sprite = atlas.GetSprite(spriteName);
			
			spriteTopLeft.x = sprite.x;
			spriteTopLeft.y = sprite.y;
			spriteSize.x = sprite.width;
			spriteSize.y = sprite.height;
			
			
			// One pixel is always trimmed on each side, whatever subPixel is set to.
			spriteTopLeft.x += 1.0f;
			spriteTopLeft.y += 1.0f;
			spriteSize.x -= 2.0f;
			spriteSize.y -= 2.0f;
			
		}
		
		Vector3[] vertices = new Vector3[5];
		// The angle 90 - i*72 goes clockwise from the top. The radius is the full sprite size
		// times percents[i], so percents[0]=1 with a 100x100 sprite at scale 1 puts vertex 0 at
		// (0,100) pixels. percents needs at least five entries.
		for(int i = 0; i < 5; i++)
			vertices[i] = new Vector3(spriteSize.x * scale.x * percents[i] * Mathf.Cos((90.0f - i * 72.0f) * Mathf.Deg2Rad)
					    , spriteSize.y * scale.y * percents[i] * Mathf.Sin((90.0f - i * 72.0f) * Mathf.Deg2Rad)
						) * _pixelPerWorldUnit;
		
		_mesh.vertices = vertices;
		// A fan from vertex 0 forms three triangles.
		_mesh.triangles = new int[] {0,1,2,0,2,3,0,3,4};
		_mesh.uv = new Vector2[]
		{
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y)),
			new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y))}
		;
		
		_mesh.colors32 = new Color32[] {color,color,color,color,color};
		
		_mesh.Optimize();	
		_mesh.RecalculateNormals();	
		_mesh.RecalculateBounds();
		_mf.sharedMesh = _mesh;
	}
	
	/// <summary>
	/// The argument shadows the field, so the field keeps its old values.
	/// </summary>
	public void SetPolygon(float[] percents)
	{
		if(!_isAwaked)
			Awake();
		
		Vector3[] vertices = new Vector3[5];
		for(int i = 0; i < 5; i++)
			vertices[i] = new Vector3(spriteSize.x * scale.x * percents[i] * Mathf.Cos((90.0f - i * 72.0f) * Mathf.Deg2Rad)
					    , spriteSize.y * scale.y * percents[i] * Mathf.Sin((90.0f - i * 72.0f) * Mathf.Deg2Rad)
						) * _pixelPerWorldUnit;
		
		_mesh.vertices = vertices;
		
		
	}
	
	#endregion
}
