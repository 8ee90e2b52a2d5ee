/*
 * Draws a horizontal slider quad that crops to a fill fraction and, optionally, moves a separate
 * thumb object to the fill edge. Setup matches the health gauge. Awake makes the mesh and renderer
 * and either loads the named atlas asynchronously or calls FinalAwake directly. FinalAwake builds
 * a centered quad from the atlas sprite and caches its left edge and length. The component also
 * runs in the editor, but LoadAtlas does nothing outside play mode, so a name-only atlas is never
 * loaded there. UpdateGage clamps the fraction, moves the right edge and its UVs, repositions the
 * thumb, and writes the arrays straight into the mesh.
 */
using UnityEngine;


[ExecuteInEditMode]
public sealed class HpThumbGageSprite : MonoBehaviour
{


	/// <summary>
	/// The optional thumb is placed along its parent's local x axis at the bar's current right
	/// edge.
	/// </summary>
	public UnityEngine.GameObject thumbObj;

	public UIAtlas atlas;

	public string spriteName; 
	public string _atlasName;

	public UnityEngine.Vector2 scale = Vector3.one;
	private Vector2 spriteTopLeft;
	private Vector2 spriteSize;
	public Material spriteMaterial;
	private float _texWidth, _texHeight, _pixelPerWorldUnit;
	private Vector3[] _verticeVec;
	private Vector2[] _uvVec;

	private float _defCameraPixels = 720f;
	private float _verticeStartX;
	private float _verticeLength;
	private float _uvStartX;
	private float _uvLength;
	private Mesh _mesh;
	private Renderer _renderer;
	
	void OnDestroy()
	{
		spriteMaterial = null;
		atlas = null;
		
		UnityEngine.Object.DestroyImmediate(_mesh);
		_mesh = null;
	}

	public  void LoadAtlas( System.Action callback )
	{
		// In edit mode the load is skipped and the callback is never called, so FinalAwake does
		// not run for an atlas that is only named.
		if( !Application.isPlaying )
			return;

		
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
		// 3D에 사용되는 Sprite Gage
		_mesh = new Mesh();

		_renderer = GetComponent<MeshRenderer>();
		if( _renderer == null )
			_renderer = gameObject.AddComponent<MeshRenderer>();

		if( atlas == null && !string.IsNullOrEmpty( _atlasName ) )
		{

			// These placeholders let UpdateGage index the arrays before the atlas callback has
			// built the real quad.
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
		
		
		if( _renderer.sharedMaterial && _renderer.sharedMaterial.mainTexture  )
		{
			_texWidth = _renderer.sharedMaterial.mainTexture.width;
			_texHeight = _renderer.sharedMaterial.mainTexture.height;
		}
		
		if( scale.x <= 0.0f )
			scale.x = 1.0f;
		if( scale.y <= 0.0f )
			scale.y = 1.0f;
		// 45 / 720 = 0.0625 world units per sprite pixel.
		_pixelPerWorldUnit = 45f / _defCameraPixels;
		
		_texWidth = spriteMaterial.mainTexture.width;
		_texHeight = spriteMaterial.mainTexture.height;
		
		
		
		//스프라이트 아틀라스가 있는 경우 아틀라스의 스프라이트에 맞게 설정값을 다시 잡아준다.
		if( atlas )
		{
			spriteTopLeft.x = atlas.GetSprite(spriteName).x;
			spriteTopLeft.y = atlas.GetSprite(spriteName).y;
			spriteSize.x = atlas.GetSprite(spriteName).width;
			spriteSize.y = atlas.GetSprite(spriteName).height;
		}	
		
		_verticeLength = spriteSize.x * scale.x * _pixelPerWorldUnit;
		// The UV span is inset by whole texels: it starts 1 pixel inside the sprite's left edge
		// and uses width - 2 as its length. This keeps sampling away from neighbouring atlas
		// sprites.
		_uvLength = (1/_texWidth*(spriteTopLeft.x+spriteSize.x-2)) - (1/_texWidth*spriteTopLeft.x);
		_verticeStartX = -_verticeLength*0.5f;
		_uvStartX = 1/_texWidth*(spriteTopLeft.x+1);
		
		// The vertex order is bottom-left, top-left, bottom-right, top-right; indices 2 and 3 form
		// the right edge that UpdateGage moves.
		_verticeVec = new Vector3[]{
			new Vector3(-spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3(-spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3(spriteSize.x * scale.x, -spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3(spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f
		};
		// Rows use 1 - y / height because the atlas rectangle is measured from the top of the
		// texture.
		_uvVec = new Vector2[]{
			new Vector2(1/_texWidth*(spriteTopLeft.x+1), 1-1/_texHeight*(spriteTopLeft.y+spriteSize.y)),
			new Vector2(1/_texWidth*(spriteTopLeft.x+1), 1-1/_texHeight*(spriteTopLeft.y)),
			new Vector2(1/_texWidth*(spriteTopLeft.x+spriteSize.x-2), 1-1/_texHeight*(spriteTopLeft.y+spriteSize.y)),
			new Vector2(1/_texWidth*(spriteTopLeft.x+spriteSize.x-2), 1-1/_texHeight*(spriteTopLeft.y))
		};
		
		MeshFilter filter = GetComponent<MeshFilter>();
		if( filter == null )
			filter = gameObject.AddComponent<MeshFilter>();
		
		_renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		_renderer.receiveShadows = false;
		_renderer.material = spriteMaterial;
		_mesh.vertices = _verticeVec;
		_mesh.triangles = new int[]{0,1,3,0,3,2};
		_mesh.uv = _uvVec;
		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
		filter.sharedMesh = _mesh;
	}


	void Start()
	{
	}

	/// <summary>
	/// Example: after clamping, percent 0.25 on a 4-unit bar starting at -2 puts the right edge and
	/// the thumb at x = -1.
	/// </summary>
	public void UpdateGage( float percent )
	{		
		// The clamp keeps the right edge and the thumb within the quad's original extent.
		if( percent < 0 )
			percent = 0;
		else if( percent > 1 )
		    percent = 1;
		
		_verticeVec[0].x = _verticeStartX;
		_verticeVec[1].x = _verticeStartX;
		_verticeVec[2].x = _verticeStartX + (_verticeLength * percent);
		_verticeVec[3].x = _verticeVec[2].x;

		if( thumbObj != null )
			thumbObj.transform.localPosition = Vector3.right * _verticeVec[2].x;

		_uvVec[0].x = _uvStartX;
		_uvVec[1].x = _uvStartX;
		_uvVec[2].x = _uvStartX + (_uvLength * percent);
		_uvVec[3].x = _uvVec[2].x;
		
		// Only the vertices and UVs change, so the bounds are recalculated but the normals are
		// left as they are.
		_mesh.vertices = _verticeVec;
		_mesh.uv = _uvVec;
		
		_mesh.RecalculateBounds();
	}
	
}
