/*
 * Draws a horizontal health bar as one textured quad whose right edge and vertex color follow a
 * fill fraction. Awake creates the mesh and renderer. When only an atlas name is set, it loads the
 * atlas through AssetBundleManager and runs FinalAwake as the load callback; otherwise it calls
 * FinalAwake at once. FinalAwake reads the sprite rectangle from the atlas, builds a quad centered
 * on the object, and caches the left edge and full length in both world and UV space. UpdateGage
 * then rewrites only the right-hand vertices, their UVs and the colors from those cached values.
 */
using UnityEngine;


public sealed class HpGageSprite : MonoBehaviour
{

	public UIAtlas atlas;

	public string spriteName; 
	public  string _atlasName;
	
	/// <summary>
	/// FinalAwake replaces a zero or negative component with 1, so the quad never collapses or
	/// mirrors.
	/// </summary>
	public UnityEngine.Vector2 scale = Vector3.one;
	private Vector2 spriteTopLeft;
	private Vector2 spriteSize;
	public Material spriteMaterial;
	private float _texWidth, _texHeight, _pixelPerWorldUnit;
	/// <summary>
	/// One color per quad vertex; UpdateGage overwrites all four with the same value on every call.
	/// </summary>
	private Color[] _gageColor;
	private Vector3[] _verticeVec;
	private Vector2[] _uvVec;

	/// <summary>
	/// FinalAwake divides 45 by this value, so each sprite pixel becomes 45 / 720 = 0.0625 world
	/// units.
	/// </summary>
	private float _defCameraPixels = 720f;
	/// <summary>
	/// These four values are cached by FinalAwake, so UpdateGage only has to multiply the two
	/// lengths by the fill fraction.
	/// </summary>
	private float _verticeStartX;
	private float _verticeLength;
	private float _uvStartX;
	private float _uvLength;
	private Mesh _mesh;
	private MeshRenderer _renderer;
	
	
	
	void OnDestroy()
	{
		spriteMaterial = null;
		atlas = null;
		
		UnityEngine.Object.DestroyImmediate(_mesh);
		_mesh = null;
	}

	/// <summary>
	/// The atlas is assigned inside the load callback, before the caller's callback runs, so that
	/// callback can rely on atlas being set.
	/// </summary>
	public  void LoadAtlas( System.Action callback )
	{
		AssetBundles.AssetBundleManager.LoadAsset<GameObject>(_atlasName , delegate(GameObject prefab) 
		{
			atlas = prefab.GetComponent<UIAtlas>();

			if( null != callback )
				callback();

		});
	}
	// Use this for initialization
	void Awake ()
	{
		_mesh = new Mesh();

		_renderer = GetComponent<MeshRenderer>();
		if( _renderer == null )
			_renderer = gameObject.AddComponent<MeshRenderer>();
		
		_gageColor = new Color[]{
			new Color(1, 0, 0, 1.00f),
			new Color(1, 0, 0, 1.00f),
			new Color(1, 0, 0, 1.00f),
			new Color(1, 0, 0, 1.00f)
		};
		// The zero placeholders give UpdateGage arrays to write into while the asynchronous atlas
		// load is still pending.
		if( atlas == null && !string.IsNullOrEmpty( _atlasName ) )
		{
			_verticeVec = new Vector3[]{
				Vector3.zero,
				Vector3.zero,
				Vector3.zero,
				Vector3.zero
			};
			_uvVec = new Vector2[]{
				Vector2.zero,
				Vector2.zero,
				Vector2.zero,
				Vector2.zero
			};

			LoadAtlas( FinalAwake );
		}
		else
			FinalAwake();
	}

	void FinalAwake()
	{
		if( atlas != null )
		{
			spriteMaterial = atlas.spriteMaterial;
			_atlasName = atlas.name; 

		}
		_renderer.sharedMaterial = spriteMaterial;
		
		
		if( _renderer.sharedMaterial && _renderer.sharedMaterial.mainTexture )
		{
			_texWidth = _renderer.sharedMaterial.mainTexture.width;
			_texHeight = _renderer.sharedMaterial.mainTexture.height;
		}
		
		if( scale.x <= 0.0f )
			scale.x = 1.0f;
		if( scale.y <= 0.0f )
			scale.y = 1.0f;
		
		// 45 / 720 = 0.0625 world units per pixel.
		_pixelPerWorldUnit = 45f / _defCameraPixels;
		
		_texWidth = spriteMaterial.mainTexture.width;
		_texHeight = spriteMaterial.mainTexture.height;
		
		
		
		//스프라이트 아틀라스가 있는 경우 아틀라스의 스프라이트에 맞게 설정값을 다시 잡아준다.
		if( atlas )
		{
			// The sprite rectangle is in texture pixels, measured from the texture's top edge; the
			// UV rows below flip it with 1 - y / height.
			spriteTopLeft.x = atlas.GetSprite(spriteName).x;
			spriteTopLeft.y = atlas.GetSprite(spriteName).y;
			spriteSize.x = atlas.GetSprite(spriteName).width;
			spriteSize.y = atlas.GetSprite(spriteName).height;
		}	
		
		// Example: a 64-pixel-wide sprite at scale 1 gives a length of 64 × 0.0625 = 4 units and a
		// start of -2. _uvLength reduces to width / texture width.
		_verticeLength = spriteSize.x * scale.x * _pixelPerWorldUnit;
		_uvLength = (1/_texWidth*(spriteTopLeft.x+spriteSize.x)) - (1/_texWidth*spriteTopLeft.x);
		_verticeStartX = -_verticeLength*0.5f;
		_uvStartX = 1/_texWidth*(spriteTopLeft.x);
		
		
		
		// The vertices are ordered bottom-left, top-left, bottom-right, top-right; UpdateGage
		// relies on indices 2 and 3 being the right edge.
		_verticeVec = new Vector3[]{
			new Vector3(-spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3(-spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3(spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3(spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f
		};
		_uvVec = new Vector2[]{
			new Vector2(1/_texWidth*(spriteTopLeft.x), 1-1/_texHeight*(spriteTopLeft.y+spriteSize.y)),
			new Vector2(1/_texWidth*(spriteTopLeft.x), 1-1/_texHeight*(spriteTopLeft.y)),
			new Vector2(1/_texWidth*(spriteTopLeft.x+spriteSize.x), 1-1/_texHeight*(spriteTopLeft.y+spriteSize.y)),
			new Vector2(1/_texWidth*(spriteTopLeft.x+spriteSize.x), 1-1/_texHeight*(spriteTopLeft.y))
		};
		
		_mesh = new Mesh();
		_mesh.name = "Quad";
		// An existing MeshFilter is reused; one is added only if the object has none.
		MeshFilter filter = GetComponent<MeshFilter>();
		if( filter == null )
			filter = gameObject.AddComponent<MeshFilter>();
		
		_renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		_renderer.receiveShadows = false;
		_mesh.vertices = _verticeVec;
		// These two triangles, 0-1-3 and 0-3-2, cover the quad using the vertex order above.
		_mesh.triangles = new int[]{0,1,3,0,3,2};
		_mesh.uv = _uvVec;
		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
		filter.sharedMesh = _mesh;
	}
	
	
	
	
	/// <summary>
	/// The bar is cropped rather than stretched: the right edge and its UV move by the same
	/// fraction. Example: percent 0.5 on a 4-unit bar puts the right edge at -2 + 2 = 0 and shows
	/// the left half of the sprite.
	/// </summary>
	public void UpdateGage( float percent )
	{		
		if( _verticeVec == null ) return;
		
		_verticeVec[0].x = _verticeStartX;
		_verticeVec[1].x = _verticeStartX;
		_verticeVec[2].x = _verticeStartX + (_verticeLength * percent);
		_verticeVec[3].x = _verticeVec[2].x;

		_uvVec[0].x = _uvStartX;
		_uvVec[1].x = _uvStartX;
		_uvVec[2].x = _uvStartX + (_uvLength * percent);
		_uvVec[3].x = _uvVec[2].x;
		
		// The color ramp runs from red through yellow to green. Red stays full below 0.67; at 1.0
		// it is 255 - 0.33 × 770 ≈ 0.9, which truncates to 0. Green stays full above 0.33; at 0.1
		// it is 77.
		byte r;
		if (percent < 0.67f)
		{
			r = 255;
		}
		else
		{
			r = (byte)(255f - ((percent - 0.67f) * 770f));
		}
		
		byte g;
		if (percent > 0.33f)
		{
			g = 255;
		}
		else
		{
			g = (byte)(percent * 770f);
		}
		
		for( int iColoridx = 0; iColoridx < 4; iColoridx++)
			_gageColor[iColoridx] = new Color32(r, g, 0, 255);
		
		// The updated colors, vertices and UVs are handed to the shared mesh manager instead of
		// being assigned to the mesh here.
		p_MeshManager.Instance.UpdateColorMesh( _mesh, _gageColor, _verticeVec, _uvVec );
		
	}
	
}
