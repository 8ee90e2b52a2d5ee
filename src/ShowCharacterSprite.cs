/*
 * Shows one character or monster picture as a single quad whose atlas is fetched through
 * GameManager. Setting CharacName reads a three-digit id from the name and requests the atlas
 * along with the previously requested id. GetAtlas_SetMeshs then applies the atlas material and
 * texture size and rebuilds vertices and UVs through MakeVertexAndUv. Awake builds a blank quad
 * before Start applies the inspector name, OnDestroy makes a final request with id -1, and
 * AddColor and ResetColor tint the vertex colours.
 */
using UnityEngine;

public sealed class ShowCharacterSprite : SpriteBase
{
    public string characName;
    public bool isMonster;

    private UISpriteData _selSprite;
    private Vector2[] _uvVector;
    private Vector3[] _verticeVector;
    private Color[] _color;

    /// <summary>
    /// Id last requested from GameManager, or -1 for none; it is passed as the previous id on each
    /// new request and on destroy.
    /// </summary>
    private int _preCharacId;

    private void MakeVertexAndUv() //キャラクター表示
    {
        Vector3 lPos = new Vector3();
        lPos.x = _selSprite.x;
        lPos.y = _selSprite.y;

        Vector3 lSize = new Vector2();

        lSize.x = _selSprite.width;
        lSize.y = _selSprite.height;

        // Only the top 85% of the sprite's atlas rectangle is sampled, because the bottom UV
        // corners use y plus 0.85 times height; e.g. y 100 and height 200 on a 1024 texture give v
        // = 1 - 270/1024.
        float hozon = 0.85f;

        _uvVector[0] = new Vector2(
            ((1.0f / _texWidth) * lPos.x),
            1.0f - ((1.0f / _texHeight) * (lPos.y + (lSize.y * hozon))));

        _uvVector[1] = new Vector2(
            ((1.0f / _texWidth) * lPos.x),
            1.0f - ((1.0f / _texHeight) * lPos.y));

        _uvVector[2] = new Vector2(
            ((1.0f / _texWidth) * (lPos.x + lSize.x)),
            1.0f - ((1.0f / _texHeight) * (lPos.y + (lSize.y * hozon))));

        _uvVector[3] = new Vector2(
            ((1.0f / _texWidth) * (lPos.x + lSize.x)),
            1.0f - ((1.0f / _texHeight) * lPos.y));

        // Padding differences shift the quad: with paddingLeft 4 and paddingRight 0, wide is 4,
        // moving a MiddleCenter quad right by 2 scaled pixels and a BottomCenter quad by 4.
        float wide = _selSprite.paddingLeft - _selSprite.paddingRight;
        float high = _selSprite.paddingBottom - _selSprite.paddingTop;

        if (spriteOrientation == SpriteOrientation.MiddleCenter)
        {

            _verticeVector[0] = new Vector3(
                (-lSize.x * scale.x * 0.5f + wide * scale.x * 0.5f),
                (-lSize.y * scale.y * 0.5f + high * scale.y * 0.5f)) * _pixelPerWorldUnit;

            _verticeVector[1] = new Vector3(
                (-lSize.x * scale.x * 0.5f + wide * scale.x * 0.5f),
                (lSize.y * scale.y * 0.5f + high * scale.y * 0.5f)) * _pixelPerWorldUnit;

            _verticeVector[2] = new Vector3(
                (lSize.x * scale.x * 0.5f + wide * scale.x * 0.5f),
                (-lSize.y * scale.y * 0.5f + high * scale.y * 0.5f)) * _pixelPerWorldUnit;

            _verticeVector[3] = new Vector3(
                (lSize.x * scale.x * 0.5f + wide * scale.x * 0.5f),
                (lSize.y * scale.y * 0.5f + high * scale.y * 0.5f)) * _pixelPerWorldUnit;
        }
        else if (spriteOrientation == SpriteOrientation.BottomCenter)
        {
            // The quad's base rests on the origin, and its height is cut to 85% like the UV range.
            _verticeVector[0] = new Vector3(
                (-lSize.x * 0.5f * scale.x + wide * scale.x),
                0) * _pixelPerWorldUnit;

            _verticeVector[1] = new Vector3(
                (-lSize.x * 0.5f * scale.x + wide * scale.x),
                (lSize.y * scale.y * hozon)) * _pixelPerWorldUnit;

            _verticeVector[2] = new Vector3(
                (lSize.x * 0.5f * scale.x + wide * scale.x),
                0) * _pixelPerWorldUnit;

            _verticeVector[3] = new Vector3(
                (lSize.x * 0.5f * scale.x + wide * scale.x),
                (lSize.y * scale.y * hozon)) * _pixelPerWorldUnit;
        }
    }

    private void Awake()
    {
        _preCharacId = -1;

        // No callback is passed, so the atlas arrives only through the CharacName setter.
        BaseInitialize(null);

        _color = new Color[4];
        for (var i = 0; i < 4; i++)
        {
            _color[i] = Color.white;
        }

        _uvVector = new[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        _verticeVector = new[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };

        _mesh.vertices = _verticeVector;
        _mesh.triangles = new[]
        {
            0, 1, 3,
            0, 3, 2
        };
        _mesh.uv = _uvVector;
        _mf.sharedMesh = _mesh;
    }

    private void Start()
    {
        // Routes the inspector name through the setter, after Awake has built the mesh the
        // callback updates.
        CharacName = characName;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Requests with id -1 and the last id using an empty callback, then clears the id so this
        // runs only once.
        if(_preCharacId >= 0 && GameManager.Instance != null)
        {
            if (isMonster)
            {
                GameManager.Instance.GetMonAtlas(-1, _preCharacId, getAtlas =>
                {
                });
            }
            else
            {
                GameManager.Instance.GetCharacAtlas(-1, _preCharacId, getAtlas =>
                {
                });
            }
            _preCharacId = -1;
        }
    }

    //キャラクター番号
    public string CharacName
    {
        get { return characName; }

        set
        {
            // Null or names shorter than 4 characters are ignored and keep the current picture.
            if (value == null || value.Length < 4)
            {
                return;
            }

            // Characters 1 to 3 are read as decimal digits, so "a123" gives 100 + 20 + 3 = 123;
            // index 0 is not used.
            int charaId = (int)(value[1] - '0') * 100 + (int)(value[2] - '0') * 10 + (int)(value[3] - '0');
            characName = value;

            if (isMonster)
            {
                GameManager.Instance.GetMonAtlas(charaId, _preCharacId, GetAtlas_SetMeshs);
            }
            else
            {
                GameManager.Instance.GetCharacAtlas(charaId, _preCharacId, GetAtlas_SetMeshs);
            }

            _preCharacId = charaId;
        }
    }

    private void GetAtlas_SetMeshs(UIAtlas getAtlas)
    {
        atlas = getAtlas;
        _renderer.sharedMaterial = atlas.spriteMaterial;

        // The texture size only updates when the material and its texture exist; otherwise the
        // earlier size stays.
        if (_renderer.sharedMaterial && _renderer.sharedMaterial.mainTexture)
        {
            _texWidth = _renderer.sharedMaterial.mainTexture.width;
            _texHeight = _renderer.sharedMaterial.mainTexture.height;
        }

        _selSprite = atlas.GetSprite(characName);

        // If the atlas has no sprite by this name, the previous vertices and UVs are reapplied
        // unchanged.
        if (_selSprite != null)
            MakeVertexAndUv();

        _mesh.vertices = _verticeVector;
        _mesh.uv = _uvVector;
        _mesh.Optimize();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
        _mf.sharedMesh = _mesh;
    }

    public void AddColor(Color col)
    {
        for (var i= 0; i < 4; i++)
        {
            // Adds per channel on top of earlier calls, so tints accumulate until ResetColor
            // returns all four to white.
            _color[i] += col;
        }

        _mesh.colors = _color;
    }

    public void ResetColor()
    {
        for (var i = 0; i < 4; i++)
        {
            _color[i] = Color.white;
        }

        _mesh.colors = _color;
    }
}
