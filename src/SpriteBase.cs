/*
 * Turns a GameObject into a mesh sprite drawn with an atlas material, in play mode and, through
 * ExecuteInEditMode, in the editor. Initialize makes sure a MeshFilter and MeshRenderer exist,
 * turns off shadows, motion vectors and reflection probes, and assigns a new Mesh. The material
 * then comes from an assigned UIAtlas or from one loaded by _atlasName. DirectInitialize loads
 * that atlas synchronously, while BaseInitialize returns false and leaves LoadAtlas to finish
 * asynchronously. Subclasses fill in SpriteName, RemakeSprite and Refresh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteBase : MonoBehaviour
{
	public enum SpriteOrientation
    {
        TopLeft,
        MiddleCenter,
        TopCenter,
        MiddleRight,
        BottomCenter,
        MiddleLeft
    };

    public enum SubPixel
    {
        none = 0,
        left = 1,
        right = 2,
        up = 3,
        down = 4,
        leftRight = 5,
        upDown = 6,
        all = 7
    };

    public UIAtlas atlas;
    public string spriteName;

    //Setting
    public SubPixel subPixel;
    public Vector2 scale = Vector3.one;    
    public Vector2 spriteTopLeft;
    public Vector2 spriteSize;

    //Renderer
    public Material spriteMaterial;
    public SpriteOrientation spriteOrientation;

    //DontChange
    public Mesh _mesh;
    protected MeshRenderer _renderer;
    protected MeshFilter _mf;
    //----
    protected float _texWidth;
    protected float _texHeight;
    protected float _defCameraPixels = 720f;

    protected float _pixelPerWorldUnit;

    /// <summary>
    /// Becomes true once the renderer has its material and cached texture size; it stays false
    /// while an atlas is still loading or when edit mode skips loading.
    /// </summary>
    protected bool _isInitedSB;

    protected bool _isFastLoadAtlas;
    public string _atlasName;

    /// <summary>
    /// Synchronous setup: when only _atlasName is known, it loads the atlas with FastLoadAsset and
    /// applies its material before returning. In edit mode it returns early, leaving the material
    /// unassigned and _isInitedSB false.
    /// </summary>
    public void DirectInitialize()
    {
        Initialize();

        if (atlas == null && string.IsNullOrEmpty(_atlasName) == false)
        {
            if (!Application.isPlaying)
                return;

            GameObject atlasObj = AssetBundles.AssetBundleManager.FastLoadAsset<GameObject>(_atlasName);
            atlas = atlasObj.GetComponent<UIAtlas>();

            spriteMaterial = atlas.spriteMaterial;
            _atlasName = atlas.name;
        }

        _renderer.sharedMaterial = spriteMaterial;

        // Texture size is cached only when a material with a main texture exists; otherwise the
        // previous values, 0 at start, remain.
        if (_renderer.sharedMaterial != null && _renderer.sharedMaterial.mainTexture != null)
        {
            _texWidth = _renderer.sharedMaterial.mainTexture.width;
            _texHeight = _renderer.sharedMaterial.mainTexture.height;
        }
        
        _isInitedSB = true;
    }

    /// <summary>
    /// Returns true when setup finished now and false when the atlas must still be loaded. In play
    /// mode LoadAtlas then completes setup and calls callback; in edit mode nothing is loaded.
    /// </summary>
    public bool BaseInitialize(System.Action callback = null)
    {
        Initialize();

        if (atlas == null && string.IsNullOrEmpty(_atlasName) == false)
        {
            if (Application.isPlaying)
                LoadAtlas(callback);

            return false;
        }

        _renderer.sharedMaterial = spriteMaterial;

        if (_renderer.sharedMaterial != null && _renderer.sharedMaterial.mainTexture != null)
        {
            _texWidth = _renderer.sharedMaterial.mainTexture.width;
            _texHeight = _renderer.sharedMaterial.mainTexture.height;
        }
        
        _isInitedSB = true;

        return true;
    }
    void Initialize()
    {
        _mf = gameObject.GetComponent<MeshFilter>();
        if (_mf == null)
        {
            _mf = gameObject.AddComponent<MeshFilter>();
        }

        // A near-zero axis counts as unset, so a scale of (0.005, 2) becomes (1, 2), while -0.02
        // is kept.
        if (scale.x > -0.01f && scale.x < 0.01f)
        {
            scale.x = 1;
        }
        if (scale.y > -0.01f && scale.y < 0.01f)
        {
            scale.y = 1;
        }

        _renderer = gameObject.GetComponent<MeshRenderer>();
        if (_renderer == null)
        {
            _renderer = gameObject.AddComponent<MeshRenderer>();
        }

        //설정
        _renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        _renderer.receiveShadows = false;
        _renderer.motionVectors = false;
        _renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        // Evaluates to 45 / 720 = 0.0625 with the default _defCameraPixels.
        _pixelPerWorldUnit = 45f / _defCameraPixels;

        // Creates a new Mesh on every call and sets it as the shared mesh; this component owns it,
        // and OnDestroy destroys it.
        _mesh = new Mesh();
        _mf.sharedMesh = _mesh;

        //fast load (사용 기피)
        if (atlas != null)
        {
            // An assigned atlas wins: its material and name overwrite spriteMaterial and
            // _atlasName, so the loading branches in the callers are skipped.
            spriteMaterial = atlas.spriteMaterial;
            _atlasName = atlas.name;
        }
    }

    protected virtual void OnDestroy()
    {
        // Meshes made with new Mesh() are not freed along with the GameObject, so the mesh is
        // destroyed here explicitly.
        DestroyImmediate(_mesh);
        _mesh = null;

        atlas = null;
        spriteMaterial = null;

        _renderer = null;
        _mf = null;
    }

    //================================================================

    public void LoadAtlas(System.Action callback)
    {
        // The load completes later; callback runs only after the material and texture size are
        // set.
        AssetBundles.AssetBundleManager.LoadAsset<GameObject>(_atlasName, delegate(GameObject prefab)
        {
            // Ignores the result if the component was destroyed in the meantime. Unity's
            // overloaded == makes a destroyed this compare equal to null, and OnDestroy clears
            // _renderer.
            if (this == null || _renderer == null)
                return;

            atlas = prefab.GetComponent<UIAtlas>();
            spriteMaterial = atlas.spriteMaterial;
            _atlasName = atlas.name;

            _renderer.sharedMaterial = spriteMaterial;
            if (_renderer.sharedMaterial != null && _renderer.sharedMaterial.mainTexture != null)
            {
                _texWidth = _renderer.sharedMaterial.mainTexture.width;
                _texHeight = _renderer.sharedMaterial.mainTexture.height;
            }

            _isInitedSB = true;

            if (callback != null)
                callback();
        });
    }

    //================================================================

    public virtual string SpriteName
    {
        get;
        set;
    }

    public virtual void RemakeSprite(bool isMonster, int privateId, string name)
    {
    }

    /// <summary>
    /// Drops the atlas and material references and leaves the renderer without a material. It needs
    /// _renderer, so an initialize call must have run first.
    /// </summary>
    public void ClearResources()
    {
        atlas = null;
        spriteMaterial = null;
        _renderer.sharedMaterial = null;
    }


    /// <summary>
    /// Empty here; subclasses override it to redraw.
    /// </summary>
    public virtual void Refresh()
    {
    }
}
