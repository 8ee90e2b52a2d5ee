/*
 * Draws a character or monster sprite as a four-vertex quad mesh cut from an atlas. Awake runs
 * base setup and, once BaseInitialize reports readiness, FinalAwake builds the vertex, triangle
 * and UV arrays. Later changes reuse those arrays in place: the Scale setter recomputes only
 * vertices, while RemakeSprite fetches an atlas through GameManager, or uses the held one for
 * icons, and GetAtlas_SetMeshs rebuilds vertices and UVs. The id of the last atlas request is kept
 * in _preCharacId and handed back on the next request and on destroy.
 */
using UnityEngine;

public sealed class UICharacterSprite : SpriteBase
{
	public bool isIcon;
	[HideInInspector]
	public Vector3[] _verticeVec;
	Vector2[] _uvVec;
	Color[] _myColors;
	bool _isAwaked = false;
	bool _isMonster;
	/// <summary>
	/// Id of the last atlas request, or -1 when none is held; it is passed as the previous id on
	/// each new request.
	/// </summary>
	int _preCharacId;

	void Awake()
	{
        // RemakeSprite can call Awake before Unity does, so the flag stops a second setup.
        if (_isAwaked)
            return;
		_isAwaked = true;
		_preCharacId = -1;

		_myColors = new Color[]{Color.white, Color.white, Color.white, Color.white};

		BaseSet();

		// While the in-game scene is still loading and no atlas is assigned, BaseSet is queued on
		// the load-complete action so setup is tried again then.
		if(GameManager.Instance != null && GameManager.Instance.isLoadingIngame && PlayManager.Instance != null && atlas == null)
		{
			PlayManager.Instance.loadCompAction += BaseSet; 
		}
	}

	void BaseSet()
	{
		// FinalAwake runs at once when BaseInitialize returns true; it is also handed to
		// BaseInitialize as a callback.
		if(BaseInitialize(FinalAwake))
		{
			FinalAwake();
		}
	}

	void FinalAwake()
	{
		float plusX = 0f;
		float plusY = 0f;
		
		if(atlas)
		{
            _atlasName = atlas.name;
			UISpriteData spriteData = atlas.GetSprite(spriteName);
			spriteTopLeft.x = spriteData.x;
			spriteTopLeft.y = spriteData.y;
			spriteSize.x = spriteData.width;
			spriteSize.y = spriteData.height;
				
			// The padding difference shifts the quad: paddingLeft 4 and paddingRight 0 give plusX
			// 4, moving every vertex right by 2*scale.x before the pixel-per-unit factor.
			plusX = spriteData.paddingLeft - spriteData.paddingRight;
			plusY = spriteData.paddingBottom - spriteData.paddingTop;
		}
		
		// MiddleCenter centres the quad on the pivot. Example: a 100x50 sprite with scale 1 and no
		// padding gives corners (-50,-25) to (50,25), times _pixelPerWorldUnit.
		if(spriteOrientation == SpriteOrientation.MiddleCenter)
		{
			_verticeVec = new Vector3[]{new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit, 
				new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit, 
				new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit, 
				new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit};
		}
		else if(spriteOrientation == SpriteOrientation.BottomCenter)
		{
			// BottomCenter puts the bottom edge on the pivot, so y runs from plusY*scale.y up to
			// the full scaled height above it.
			_verticeVec = new Vector3[]{new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, 0f + plusY*scale.y)*_pixelPerWorldUnit, 
				new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y + plusY*scale.y)*_pixelPerWorldUnit, 
				new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, 0f + plusY*scale.y)*_pixelPerWorldUnit, 
				new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y + plusY*scale.y)*_pixelPerWorldUnit};
		}
		else
		{
			// Any other orientation puts the left edge at x 0, centres the quad vertically and
			// ignores padding.
			_verticeVec = new Vector3[]{new Vector3(0f, -spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit, new Vector3(0f, spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit,
				new Vector3(spriteSize.x*scale.x, -spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit, new Vector3(spriteSize.x*scale.x, spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit};
		}
		_mesh.vertices = _verticeVec;
		// Two triangles, 0-1-3 and 0-3-2, cover the quad using the corner order above.
		_mesh.triangles = new int[]{0, 1, 3, 0, 3, 2};
		
		// Atlas rows count down from the top while UV v counts up, hence the 1 minus. Example:
		// texHeight 256, sprite y 0 and height 64 give v 0.75 at the bottom and 1 at the top.
		_uvVec = new Vector2[]{new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y)), 
			new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*spriteTopLeft.y), 
			new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y)), 
			new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*spriteTopLeft.y)};
		_mesh.uv = _uvVec;
		
		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
		
		_mf.sharedMesh = _mesh;
	}

	void OnDestroy()
	{
		base.OnDestroy();

		// Runs only when an atlas request was made; clearing the id afterwards keeps this to a
		// single call.
		if(_preCharacId >= 0 && GameManager.Instance != null)
		{
			if(_isMonster)
			{
				// Passes -1 as the new id and the held id as the previous one, in the same
				// argument order RemakeSprite uses, with an empty callback.
				GameManager.Instance.GetMonAtlas(-1, _preCharacId, (UIAtlas getAtlas) => {});
			}
			else
			{
				GameManager.Instance.GetCharacAtlas(-1, _preCharacId, (UIAtlas getAtlas) => {});
			}
			_preCharacId = -1;
		}
	}
	
	public Vector2 Scale
	{
		set
		{
			scale = value;
			// Without an atlas the vertices are rebuilt only after LoadAtlas calls back.
			if(atlas == null)
			{
				LoadAtlas(()=>
				{
					SetScale();
				});
			}
			else
			{
				SetScale();
			}
		}
	}
	
	/// <summary>
	/// Recomputes only the vertices from the current sprite data and scale; UVs are left alone
	/// because scale does not change which atlas pixels are shown.
	/// </summary>
	void SetScale()
	{
		UISpriteData spriteData = atlas.GetSprite(spriteName);
		spriteTopLeft.x = spriteData.x;
		spriteTopLeft.y = spriteData.y;
		spriteSize.x = spriteData.width;
		spriteSize.y = spriteData.height;
		float plusX = spriteData.paddingLeft - spriteData.paddingRight;
		float plusY = spriteData.paddingBottom - spriteData.paddingTop;
		
		if(spriteOrientation == SpriteOrientation.MiddleCenter)
		{
			_verticeVec[0] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[1] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[2] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[3] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
		}
		else if(spriteOrientation == SpriteOrientation.BottomCenter)
		{
			_verticeVec[0] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, 0f + plusY*scale.y)*_pixelPerWorldUnit; 
			_verticeVec[1] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y + plusY*scale.y)*_pixelPerWorldUnit; 
			_verticeVec[2] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, 0f + plusY*scale.y)*_pixelPerWorldUnit; 
			_verticeVec[3] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y + plusY*scale.y)*_pixelPerWorldUnit;
		}
		else
		{
			_verticeVec[0] = new Vector3(0f, -spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit; 
			_verticeVec[1] = new Vector3(0f, spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[2] = new Vector3(spriteSize.x*scale.x, -spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit; 
			_verticeVec[3] = new Vector3(spriteSize.x*scale.x, spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit;
		}
		_mesh.vertices = _verticeVec;
	}
	
	public override string SpriteName
	{
		set
		{
			// Going through SpriteName keeps a monster on its held id; otherwise it is treated as a character with id 0.
			RemakeSprite(_isMonster, _isMonster ? _preCharacId : 0, value);
		}
	}

	/// <summary>
	/// Records whether the sprite is a monster before Awake, so the SpriteName setter and OnDestroy
	/// pick the matching atlas getter later. Without a renderer the call stops after Awake.
	/// </summary>
	public override void RemakeSprite(bool isMonster, int privateId, string sname)
	{
		_isMonster = isMonster;
		if(_isAwaked == false)
		{
			Awake();
		}

		if(_renderer == null)
			return;

		spriteName = sname;

		if(isIcon == false)
		{
			if(isMonster)
				GameManager.Instance.GetMonAtlas(privateId, _preCharacId, GetAtlas_SetMeshs);
			else
				GameManager.Instance.GetCharacAtlas(privateId, _preCharacId, GetAtlas_SetMeshs);
			// Updated after the request so the call above still receives the previous id.
			_preCharacId = privateId;
		}
		else
		{
			// Icons skip GameManager and re-cut the sprite from the atlas already assigned.
			GetAtlas_SetMeshs(atlas);
		}
	}

	void GetAtlas_SetMeshs(UIAtlas getAtlas)
	{
		// A null atlas clears the material so nothing is drawn; the mesh is left as it is.
		if(getAtlas == null)
		{
			spriteMaterial = null;
			_renderer.sharedMaterial = spriteMaterial; 
			return;
		}

		if(atlas != getAtlas)
		{
			atlas = getAtlas;
			_atlasName = atlas.name;
		}

		spriteMaterial = atlas.spriteMaterial;
		
		_renderer.sharedMaterial = spriteMaterial;
		// Texture size comes from the material just applied and is the divisor for every UV below.
		_texWidth = _renderer.sharedMaterial.mainTexture.width;
		_texHeight = _renderer.sharedMaterial.mainTexture.height;
		
		UISpriteData spriteData = atlas.GetSprite(spriteName);
		// Unknown sprite names are logged, and the earlier vertices and UVs stay in place.
		if(spriteData == null)
		{
			print("Error! " + gameObject.name + ", atlas = " + atlas + ", name=" + spriteName);
			return;
		}
		spriteTopLeft.x = spriteData.x;
		spriteTopLeft.y = spriteData.y;
		spriteSize.x = spriteData.width;
		spriteSize.y = spriteData.height;
		float plusX = spriteData.paddingLeft - spriteData.paddingRight;
		float plusY = spriteData.paddingBottom - spriteData.paddingTop;
		
		if(spriteOrientation == SpriteOrientation.MiddleCenter)
		{
			_verticeVec[0] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[1] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[2] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, -spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[3] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y*.5f + plusY*scale.y*.5f)*_pixelPerWorldUnit;
		}
		else if(spriteOrientation == SpriteOrientation.BottomCenter)
		{
			_verticeVec[0] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, 0f + plusY*scale.y)*_pixelPerWorldUnit; 
			_verticeVec[1] = new Vector3(-spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y + plusY*scale.y)*_pixelPerWorldUnit; 
			_verticeVec[2] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, 0f + plusY*scale.y)*_pixelPerWorldUnit; 
			_verticeVec[3] = new Vector3(spriteSize.x*scale.x*.5f + plusX*scale.x*.5f, spriteSize.y*scale.y + plusY*scale.y)*_pixelPerWorldUnit;
		}
		else
		{
			_verticeVec[0] = new Vector3(0f, -spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit; 
		 	_verticeVec[1] = new Vector3(0f, spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit;
			_verticeVec[2] = new Vector3(spriteSize.x*scale.x, -spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit; 
			_verticeVec[3] = new Vector3(spriteSize.x*scale.x, spriteSize.y*scale.y*.5f)*_pixelPerWorldUnit;
		}
		_mesh.vertices = _verticeVec;
		
		_uvVec[0] = new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y)); 
		_uvVec[1] = new Vector2(1f/_texWidth*spriteTopLeft.x, 1f - 1f/_texHeight*spriteTopLeft.y);
		_uvVec[2] = new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*(spriteTopLeft.y + spriteSize.y));
		_uvVec[3] = new Vector2(1f/_texWidth*(spriteTopLeft.x + spriteSize.x), 1f - 1f/_texHeight*spriteTopLeft.y);
		_mesh.uv = _uvVec;
	}
	
	/// <summary>
	/// Writes the one colour into all four vertex slots and pushes them to the mesh.
	/// </summary>
	public Color MyColor
	{
		set
		{
			for(int i = 0; i < 4; ++i)
			{
				_myColors[i] = value;
			}
			_mesh.colors = _myColors;
		}
	}
	
	public override void Refresh()
	{
		// Re-runs the SpriteName path with the current name.
		SpriteName = spriteName;
	}
}
