/*
 * Shows a character's portrait on a fixed quad. Awake builds a square of 100 pixels per side with
 * blank UVs, then RemakeSprite asks GameManager for the character's atlas. In the callback it
 * switches the material and points the UVs at an 80x80 area at the top-left of the sprite named by
 * s_CharAniNames[0][characId][0]. The previous id goes with each request, and once more on destroy
 * with -1 as the new id.
 */
using UnityEngine;

public sealed class ProfileIconSprite : SpriteBase
{
	#region Member
	/// <summary>
	/// 인게임 캐릭터 프로필의 아이콘을 그려주는 스프라이트입니다. 각각의 아틀라스에 따라 아이콘을 그려줍니다. 사이즈는 100.
	/// </summary>
	public int characId;
	/// <summary>
	/// Holds the id passed on the last request; -1 means none.
	/// </summary>
	private int		_preCharacId;
	
	private UnityEngine.Vector3[] _verticeVec;
	private UnityEngine.Vector2[] _uvVec;
	private UnityEngine.Color[] _myColors;
	
	private float 	_iconSize = 100.0f;
	#endregion
	#region initailize update
	
	private void Awake()
	{
		_preCharacId = -1;
		
		BaseInitialize(null);			
		_myColors = new Color[]{Color.white,Color.white,Color.white,Color.white};
		
		
		_verticeVec = new Vector3[]{
			new Vector3(-_iconSize * scale.x * 0.5f, -_iconSize * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(-_iconSize * scale.x * 0.5f, _iconSize * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(_iconSize * scale.x * 0.5f, -_iconSize * scale.y * 0.5f) * _pixelPerWorldUnit,
			new Vector3(_iconSize * scale.x * 0.5f, _iconSize * scale.y * 0.5f) * _pixelPerWorldUnit
		};
		
		_mesh.vertices = _verticeVec;
		// Vertex order is bottom-left, top-left, bottom-right, top-right, and the UVs written
		// later follow the same order.
		_mesh.triangles = new int[] { 0, 1, 3, 0, 3, 2 };
		
		// All UVs stay zero until RemakeSprite's callback fills them.
		_uvVec = new Vector2[]{Vector2.zero,Vector2.zero,Vector2.zero,Vector2.zero};
		
		_mesh.uv = _uvVec;
						
		_mesh.Optimize();
		_mesh.RecalculateNormals();	
		_mesh.RecalculateBounds();
		_mf.sharedMesh = _mesh;
		
		RemakeSprite(characId);
	}
	
	private void OnDestroy()
	{
		base.OnDestroy();
		
		if(_preCharacId >= 0 && GameManager.Instance != null)
		{
			// Passes -1 as the new id together with the last id and an empty callback. Resetting
			// to -1 stops a second call from repeating this.
			GameManager.Instance.GetCharacAtlas(-1, _preCharacId, (UIAtlas getAtlas)=>{});
			_preCharacId = -1;
		}
	}
	#endregion
	#region Interface
	
	/// <summary>
	/// 스프라이트를 다시 그려줍니다. 캐릭터 아틀라스에 다운받은 모든 캐릭터의 데이터가 들어있습니다.
	/// </summary>
	/// <param name="characId">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void RemakeSprite(int characId)
	{
		// Negative ids are clamped to 0. The clamped value is the one the callback uses and the
		// one stored in _preCharacId.
		if(characId < 0)	characId = 0;

		GameManager.Instance.GetCharacAtlas(characId, _preCharacId, (UIAtlas getAtlas)=>
		{
			atlas = getAtlas;
			// A null atlas leaves the mesh and material as they were.
			if(atlas == null)
				return;
			
			this.spriteMaterial = atlas.spriteMaterial;
			_renderer.sharedMaterial = spriteMaterial;
			
			_texWidth = _renderer.sharedMaterial.mainTexture.width;
			_texHeight = _renderer.sharedMaterial.mainTexture.height;
			
			UISpriteData sprite = atlas.GetSprite(GameManager.Instance.s_CharAniNames[0][characId][0]);

			spriteTopLeft.x = sprite.x;
			spriteTopLeft.y = sprite.y;
			spriteSize.x = sprite.width;
			spriteSize.y = sprite.height;
			
			// The 80x80 region is drawn on the 100-pixel quad, so it appears at 1.25 times its
			// size. The 0,0 offset keeps the region's top-left at the sprite's own top-left.
			Rect iconSize = new Rect(0,0,80,80);
			
			spriteTopLeft.x += iconSize.x;
			spriteTopLeft.y += iconSize.y;
			
			spriteSize.x = iconSize.width;
			spriteSize.y = iconSize.height;
			
			// u = x/texWidth and v = 1 - y/texHeight. For example, x=200 on a 1024-wide texture
			// gives u≈0.195.
			_uvVec[0] = new Vector2(1.0f / _texWidth * (spriteTopLeft.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y));
			_uvVec[1] = new Vector2(1.0f / _texWidth * (spriteTopLeft.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y));
			_uvVec[2] = new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y));
			_uvVec[3] = new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1.0f - 1.0f / _texHeight * (spriteTopLeft.y));
			
			_mesh.uv = _uvVec;
		});
		// The id is recorded right after the request is made, not inside the callback.
		_preCharacId = characId;
	}
	
	/// <summary>
	/// 스프라이트의 색을 조정합니다.
	/// </summary>
	public Color MyColor
	{
		set
		{
			// This needs Awake to have created _myColors first. Every vertex gets the same color.
			for(int i=0;i<4;i++)
				_myColors[i] = value;
			_mesh.colors = _myColors;
		}
	}
	#endregion
}
