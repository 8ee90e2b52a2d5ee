/*
 * Draws a non-negative integer as a row of up to nine digit quads on one Unity mesh. Each quad is
 * textured with one cell of a horizontal strip of equal-width cells in an atlas sprite. Awake
 * precomputes, for every digit count from one to nine, the vertex, triangle, color and UV arrays
 * around the pivot chosen by spriteOrientation, and leaves a single quad on the mesh.
 * UpdateNumber, its color overload and ResetNumber pick the digit count, write one cell UV per
 * digit into that count's UV array, and swap the precomputed arrays onto the mesh. The count field
 * records which length is on the mesh, so UpdateNumber swaps geometry only when the length
 * changes; Awake resets it to -1.
 */
using UnityEngine;

public sealed class NumberSprite : SpriteBase
{
    /// <summary>
    /// Starting vertex color for every digit quad; the color overload of UpdateNumber overwrites
    /// it.
    /// </summary>
    public Color numberColor;
    /// <summary>
    /// Pixel size of one digit cell; Awake copies it into spriteSize and uses its width as the step
    /// between cells in the atlas strip.
    /// </summary>
    public Vector2 numberSize;
    public int startNumber;
    /// <summary>
    /// Pixels by which neighbouring digits are pulled together: adjacent quads start spriteSize.x -
    /// numberIntervalX apart, so a positive value overlaps them and a negative one spreads them.
    /// </summary>
    public float numberIntervalX;
    /// <summary>
    /// When true, values below 10 take the two-digit path and are drawn with a leading zero cell,
    /// e.g. 7 is drawn as cells 0 and 7.
    /// </summary>
    public bool isFixTenNumber;

    /// <summary>
    /// Indexed by digit count minus one: entry n-1 holds 4n vertex colors, one per corner of n
    /// quads. The vertex, UV and triangle tables below use the same index.
    /// </summary>
    Color[][] _colors;
    Vector3[][] _verticeVec;
    /// <summary>
    /// Eleven four-corner UV sets, one per atlas cell; index d is the cell for digit d and index 10
    /// is used for values of a billion or more.
    /// </summary>
    Vector2[][] _uvVec;
    /// <summary>
    /// Entry n-1 is rewritten by each update with the cells for the current n digits and then
    /// assigned to the mesh.
    /// </summary>
    Vector2[][] _useUvVec;
    int[][] _triAngles;

    /// <summary>
    /// Horizontal pixel step between consecutive cells in the atlas strip, equal to the digit
    /// width.
    /// </summary>
    float _interval;
    /// <summary>
    /// Number of digit quads currently on the mesh; Awake sets it to -1, which matches no digit
    /// count.
    /// </summary>
    [HideInInspector] public int count = 0;
    /// <summary>
    /// Last value shown; Start renders whatever it holds, so the value set on the component is what
    /// appears first.
    /// </summary>
    public int curNumber;
    /// <summary>
    /// Guards Awake against a second run; the Scale setter clears it to rebuild everything.
    /// </summary>
    bool _isAwaked;
    void Awake()
    {
        if (_isAwaked) return;
        _isAwaked = true;

        DirectInitialize();
        spriteSize = numberSize;
        _interval = spriteSize.x;

        // Nine variants cover one to nine digits; index i holds i + 1 quads of four vertices each.
        _verticeVec = new Vector3[9][];
        _triAngles = new int[9][];
        _colors = new Color[9][];

        for(int i=0;i<9;i++)
        {
            int count = 4 * (i + 1);
            _colors[i] = new Color[count];
            for (int j = 0; j < count; j++)
            {
                _colors[i][j] = numberColor;
            }
        }

        // Centers the row on the origin. len starts at n/2 (beginPosition grows by 0.5 per extra
        // digit) and falls by one per quad. For two digits, quad 0 spans -size + interval/2 to
        // interval/2 and quad 1 spans -interval/2 to size - interval/2, so quad 0 is leftmost.
        if(this.spriteOrientation == SpriteOrientation.MiddleCenter)
        {
            float beginPosition = 0.5f;
            for(int i=0;i<9;i++)
            {
                int num = i + 1;
                _verticeVec[i] = new Vector3[num * 4];

                float len = beginPosition;
                
                for(int j=0;j<num;j++)
                {
                    // Corner order is bottom-left, top-left, bottom-right, top-right; the triangle
                    // and UV tables depend on this order.
                    _verticeVec[i][j * 4] = new Vector3((-spriteSize.x * len + numberIntervalX * (len - 0.5f)) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
                    _verticeVec[i][j * 4 + 1] = new Vector3((-spriteSize.x * len + numberIntervalX * (len - 0.5f)) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;

                    _verticeVec[i][j * 4 + 2] = new Vector3((-spriteSize.x * (len - 1) + numberIntervalX * (len - 0.5f)) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
                    _verticeVec[i][j * 4 + 3] = new Vector3((-spriteSize.x * (len - 1) + numberIntervalX * (len - 0.5f)) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;

                    len -= 1;
                }
                beginPosition += 0.5f;
            }
        }
        else if (this.spriteOrientation == SpriteOrientation.MiddleLeft)
        {
            // Left edge on the origin and digits growing to the right: quad j starts at j *
            // (spriteSize.x - numberIntervalX).
            for (int i = 0; i < 9; i++)
            {
                int num = i + 1;
                _verticeVec[i] = new Vector3[num * 4];

                float len = 0;
                int intervalTimes = 0;
                for (int j = 0; j < num; j++)
                {
                    _verticeVec[i][j * 4] = new Vector3((len - numberIntervalX * intervalTimes) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
                    _verticeVec[i][j * 4 + 1] = new Vector3((len - numberIntervalX * intervalTimes) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;

                    _verticeVec[i][j * 4 + 2] = new Vector3((len + spriteSize.x - numberIntervalX * intervalTimes) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
                    _verticeVec[i][j * 4 + 3] = new Vector3((len + spriteSize.x - numberIntervalX * intervalTimes) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;

                    len += spriteSize.x;
                    intervalTimes += 1;
                }
            }
        }
        else if (this.spriteOrientation == SpriteOrientation.MiddleRight)
        {
            // Right edge on the origin. j runs from the last quad down, so the last quad spans
            // -spriteSize.x to 0 and each earlier quad sits spriteSize.x - numberIntervalX further
            // left, keeping quad 0 leftmost.
            for (int i = 8; i>=0 ; i--)
            {
                int num = i + 1;
                _verticeVec[i] = new Vector3[num * 4];

                float len = 0;
                int intervalTimes = 0;
                for (int j = num-1; j >=0; j--)
                {
                    _verticeVec[i][j * 4] = new Vector3((-len-spriteSize.x + numberIntervalX * intervalTimes) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
                    _verticeVec[i][j * 4 + 1] = new Vector3((-len - spriteSize.x + numberIntervalX * intervalTimes) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;

                    _verticeVec[i][j * 4 + 2] = new Vector3((-len + numberIntervalX * intervalTimes) * scale.x, -spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;
                    _verticeVec[i][j * 4 + 3] = new Vector3((-len + numberIntervalX * intervalTimes) * scale.x, spriteSize.y * scale.y * 0.5f) * _pixelPerWorldUnit;

                    len += spriteSize.x;
                    intervalTimes += 1;
                }
            }
        }
        // The one-quad vertices go in before the one-quad triangles, so the triangle indices refer
        // to vertices that already exist.
        _mesh.vertices = _verticeVec[0];
        
        for (int i = 0; i < 9; i++)
        {
            int num = i + 1;
            _triAngles[i] = new int[6 * num];
            // Each quad gets two triangles, (0,1,3) and (0,3,2) offset by 4j, splitting it along
            // the bottom-left to top-right diagonal.
            for (int j = 0; j < num; j++)
            {
                _triAngles[i][0 + 6 * j] = 0 + 4 * j;
                _triAngles[i][1 + 6 * j] = 1 + 4 * j;
                _triAngles[i][2 + 6 * j] = 3 + 4 * j;

                _triAngles[i][3 + 6 * j] = 0 + 4 * j;
                _triAngles[i][4 + 6 * j] = 3 + 4* j;
                _triAngles[i][5 + 6 * j] = 2 + 4* j;
            }
        }
        _mesh.triangles = _triAngles[0];

        _useUvVec = new Vector2[9][];
        _useUvVec[0] = new Vector2[4];
        _useUvVec[1] = new Vector2[4 * 2];
        _useUvVec[2] = new Vector2[4 * 3];
        _useUvVec[3] = new Vector2[4 * 4];
        _useUvVec[4] = new Vector2[4 * 5];
        _useUvVec[5] = new Vector2[4 * 6];
        _useUvVec[6] = new Vector2[4 * 7];
        _useUvVec[7] = new Vector2[4 * 8];
        _useUvVec[8] = new Vector2[4 * 9];

        // Eleven cells: digits 0 to 9 plus one more at index 10.
        int _numCount = 11;
        _uvVec = new Vector2[_numCount][];

        // Without an atlas, Awake stops here: the UV tables stay empty and this method does not
        // hand the mesh to the mesh filter.
        if (atlas == null) return;

        // spriteTopLeft is reloaded from the atlas on every Awake, because the loop below advances
        // it cell by cell.
        spriteTopLeft.x = atlas.GetSprite(spriteName).x;
        spriteTopLeft.y = atlas.GetSprite(spriteName).y;

        for (int i = 0; i < _numCount; i++)
        {
            // UV y is flipped (1 - y / height) because atlas y counts down from the top. The
            // corners follow the vertex order, so the first UV is the cell's bottom-left.
            _uvVec[i] = new Vector2[]{new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1 - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
                                      new Vector2(1.0f / _texWidth * spriteTopLeft.x, 1 - 1.0f / _texHeight * (spriteTopLeft.y)),
                                      new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1.0f / _texHeight * (spriteTopLeft.y + spriteSize.y)),
                                      new Vector2(1.0f / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1.0f / _texHeight * (spriteTopLeft.y)) };
            // Moves to the next cell: cell k starts k * spriteSize.x to the right of the named
            // sprite.
            spriteTopLeft.x += _interval; ;
        }

        // The single quad starts out showing cell 0.
        for(int i=0;i<4;i++)
        {
            _useUvVec[0][i] = _uvVec[0][i];
        }

        _mesh.uv = _useUvVec[0];
        _mesh.colors = _colors[0];
        _mesh.Optimize();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();


        _mf.sharedMesh = _mesh;
        // Because -1 matches no digit count, the first UpdateNumber or ResetNumber takes the count
        // < start branch and pushes vertices, triangles and colors.
        count = -1;
    }

    void Start()
    {
        // Replaces the cell-0 quad that Awake left with the digits of curNumber.
        ResetNumber();
    }

    /// <summary>
    /// Called from another thread, the request goes to p_MeshManager's UpdateNumber when that
    /// singleton exists. Otherwise, or on the main thread, the mesh is updated here, with negative
    /// values clamped to 0.
    /// </summary>
    public void UpdateNumber(bool isMainThread,int showNumber)
    {
        if (!isMainThread && EmptySingleton<p_MeshManager>.Instance != null)
        {
            EmptySingleton<p_MeshManager>.Instance.UpdateNumber(this, showNumber);
            return;
        }

        if (showNumber < 0) showNumber = 0;
        curNumber = showNumber;
        int start=0;
        // start is the digit count, found by comparing against powers of ten; e.g. 4321 gives 4. A
        // start of 10 means ten digits, one more than there are quads.
        if (showNumber < 10&&isFixTenNumber==false)
        {
            start = 1;//从个位数开始加载uv贴图
        }
        else if (showNumber < 100)
        {
            start = 2;//从十位数开始加载uv贴图
        }
        else if (showNumber < 1000)
        {
            start = 3;//从百位数开始加载uv贴图
        }
        else if (showNumber < 10000)
        {
            start = 4;//从千位数开始加载uv贴图
        }
        else if (showNumber < 100000)
        {
            start = 5;//从万位数开始加载uv贴图
        }
        else if (showNumber < 1000000)
        {
            start = 6;//从十万位数开始加载uv贴图
        }
        else if (showNumber < 10000000)
        {
            start = 7;//从百万位数开始加载uv贴图
        }
        else if (showNumber < 100000000)
        {
            start = 8;//从千万位数加载
        }
        else if (showNumber < 1000000000)
        {
            start = 9;//从亿位数开始
        }
        else
        {
            start = 10;//从十亿位数开始
        }

        // Digits are taken least significant first and written from the last quad back to quad 0,
        // so quad 0 holds the leading digit. For 345, quad 2 gets cell 5, quad 1 cell 4 and quad 0
        // cell 3.
        if (start < 10)
        {
            for (int i = start - 1; i >= 0; i--)
            {
                for (int j = i * 4; j < i * 4 + 4; j++)
                {
                    _useUvVec[start - 1][j] = _uvVec[showNumber % 10][j - i * 4];
                }
                showNumber /= 10;
            }
            // When the length grows, vertices are assigned before triangles so the new indices
            // never exceed the vertex count. When it shrinks (next branch), triangles go first for
            // the same reason, since Unity rejects triangles that refer to missing vertices.
            if (count < start)
            {
                count = start;
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else if (count > start)
            {
                count = start;
                _mesh.triangles = _triAngles[start - 1];
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            // UVs are assigned last, once the mesh already has the matching 4 * start vertices.
            _mesh.uv = _useUvVec[start - 1];
        }
        else
        {
            // With ten or more digits, all nine quads show cell 10 instead of the digits.
            start = 9;
            for (int i = start - 1; i >= 0; i--)
            {
                for (int j = i * 4; j < i * 4 + 4; j++)
                {
                    _useUvVec[start - 1][j] = _uvVec[10][j - i * 4];
                }
                showNumber /= 10;
            }
            if (count < start)
            {
                count = start;
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else if (count > start)
            {
                count = start;
                _mesh.triangles = _triAngles[start - 1];
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            _mesh.uv = _useUvVec[start - 1];
        }
    }

    /// <summary>
    /// Uses the same digit layout as the other overload, then recolors. Off the main thread it
    /// always returns, forwarding only when p_MeshManager exists, so nothing is drawn here in that
    /// case.
    /// </summary>
    public void UpdateNumber(bool isMainThread, int showNumber,Color col)
    {
        if (!isMainThread)
        {
            if (EmptySingleton<p_MeshManager>.Instance != null)
                EmptySingleton<p_MeshManager>.Instance.UpdateNumber(this, showNumber,col);
            return;
        }

        if (showNumber < 0) showNumber = 0;
        curNumber = showNumber;
        int start = 0;
        if (showNumber < 10 && isFixTenNumber == false)
        {
            start = 1;//从个位数开始加载uv贴图
        }
        else if (showNumber < 100)
        {
            start = 2;//从十位数开始加载uv贴图
        }
        else if (showNumber < 1000)
        {
            start = 3;//从百位数开始加载uv贴图
        }
        else if (showNumber < 10000)
        {
            start = 4;//从千位数开始加载uv贴图
        }
        else if (showNumber < 100000)
        {
            start = 5;//从万位数开始加载uv贴图
        }
        else if (showNumber < 1000000)
        {
            start = 6;//从十万位数开始加载uv贴图
        }
        else if (showNumber < 10000000)
        {
            start = 7;//从百万位数开始加载uv贴图
        }
        else if (showNumber < 100000000)
        {
            start = 8;//从千万位数加载
        }
        else if (showNumber < 1000000000)
        {
            start = 9;//从亿位数开始
        }
        else
        {
            start = 10;//从十亿位数开始
        }

        if (start < 10)
        {
            for (int i = start - 1; i >= 0; i--)
            {
                for (int j = i * 4; j < i * 4 + 4; j++)
                {
                    _useUvVec[start - 1][j] = _uvVec[showNumber % 10][j - i * 4];
                }
                showNumber /= 10;
            }
            if (count < start)
            {
                count = start;
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else if (count > start)
            {
                count = start;
                _mesh.triangles = _triAngles[start - 1];
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            _mesh.uv = _useUvVec[start - 1];
        }
        else
        {
            start = 9;
            for (int i = start - 1; i >= 0; i--)
            {
                for (int j = i * 4; j < i * 4 + 4; j++)
                {
                    _useUvVec[start - 1][j] = _uvVec[10][j - i * 4];
                }
                showNumber /= 10;
            }
            if (count < start)
            {
                count = start;
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else if (count > start)
            {
                count = start;
                _mesh.triangles = _triAngles[start - 1];
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            _mesh.uv = _useUvVec[start - 1];
        }

        // Every length's color table is overwritten, so a later change in digit count keeps the
        // new color.
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < (4 + 4 * i); j++)
            {
                _colors[i][j] = col;
            }
        }
        numberColor = col;
        // The vertex count divided by four, minus one, is start - 1 (8 when the value overflows).
        // For three digits: 12 / 4 - 1 = 2.
        _mesh.colors = _colors[(_verticeVec[start-1].Length/4)-1];


    }


    public int CurNumber
    {
        get { return curNumber; }
    }

    /// <summary>
    /// Redraws curNumber with the same digit layout as UpdateNumber; Start calls it.
    /// </summary>
    public void ResetNumber()
    {
        int showNumber = curNumber;
        int start = 0;
        if (showNumber < 10 && isFixTenNumber == false)
        {
            start = 1;//从个位数开始加载uv贴图
        }
        else if (showNumber < 100)
        {
            start = 2;//从十位数开始加载uv贴图
        }
        else if (showNumber < 1000)
        {
            start = 3;//从百位数开始加载uv贴图
        }
        else if (showNumber < 10000)
        {
            start = 4;//从千位数开始加载uv贴图
        }
        else if (showNumber < 100000)
        {
            start = 5;//从万位数开始加载uv贴图
        }
        else if (showNumber < 1000000)
        {
            start = 6;//从十万位数开始加载uv贴图
        }
        else if (showNumber < 10000000)
        {
            start = 7;//从百万位数开始加载uv贴图
        }
        else if (showNumber < 100000000)
        {
            start = 8;//从千万位数加载
        }
        else if (showNumber < 1000000000)
        {
            start = 9;//从亿位数开始
        }
        else
        {
            start = 10;//从十亿位数开始
        }


        if (start < 10)
        {
            for (int i = start - 1; i >= 0; i--)
            {
                for (int j = i * 4; j < i * 4 + 4; j++)
                {
                    _useUvVec[start - 1][j] = _uvVec[showNumber % 10][j - i * 4];
                }
                showNumber /= 10;
            }
            if (count < start)
            {
                count = start;
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else if (count > start)
            {
                count = start;
                _mesh.triangles = _triAngles[start - 1];
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else
            {
                // Unlike UpdateNumber, an unchanged digit count still reassigns vertices,
                // triangles and colors, so the current tables always reach the mesh.
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            _mesh.uv = _useUvVec[start - 1];
        }
        else {
            start = 9;
            for (int i = start - 1; i >= 0; i--)
            {
                for (int j = i * 4; j < i * 4 + 4; j++)
                {
                    _useUvVec[start - 1][j] = _uvVec[10][j - i * 4];
                }
                showNumber /= 10;
            }
            if (count < start)
            {
                count = start;
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else if (count > start)
            {
                count = start;
                _mesh.triangles = _triAngles[start - 1];
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            else
            {
                _mesh.vertices = _verticeVec[start - 1];
                _mesh.triangles = _triAngles[start - 1];
                _mesh.colors = _colors[start - 1];
            }
            _mesh.uv = _useUvVec[start - 1];
        }
    }

    public Color CurColor
    {
        set
        {
            // The digit count comes from the mesh's vertex count at four per quad: 12 vertices >>
            // 2 = 3, so index 2. Only that length's color table changes and numberColor is left as
            // it is, so other lengths keep their earlier color.
            int start = (_mesh.vertices.Length >> 2) - 1;

            for (int i = 0; i < (4 + 4 * start); i++)
            {
                _colors[start][i] = value;
            }
            _mesh.colors = _colors[start];
        }
    }

    public Vector2 Scale
    {
        set
        {
            // Clearing _isAwaked lets Awake rerun and rebuild every table with the new scale.
            // Awake ends on the single cell-0 quad with count at -1, so the number reappears only
            // on the next update or ResetNumber.
            scale = value;
            _isAwaked = false;
            Awake();
        }
    }

    
}
