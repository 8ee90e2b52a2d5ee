/*
 * Builds merged quad meshes from one texture region. The region is cut into splitUnit-pixel cells,
 * and each cell is classed by its average RGB brightness as empty, partial or solid. Runs of cells
 * of the same class are grown greedily into larger rectangles. Start drives all of it once: for
 * each cell not yet covered it calls CheckAlpha to class it, then CheckCombine to widen and deepen
 * the rectangle while marking covered cells in the shared Confirm grid, then, for partial
 * rectangles, ThrowGarbage to trim transparent borders by alpha. Each rectangle becomes
 * deduplicated vertices, UVs and two triangles in the alpha or opaque lists, and CreateObject
 * moves full lists into CombineSprite children of one result object. The working rectangle lives
 * in the spriteTopLeft and spriteSize fields, which CheckCombine and ThrowGarbage overwrite, so
 * the order of these calls matters.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// With this attribute Unity also runs Awake and Start in the editor, so a mesh set can be
/// generated outside play mode too.
/// </summary>
[ExecuteInEditMode]
public class EffectGenerator : MonoBehaviour {

    /// <summary>
    /// Start uses this to place the result object's origin at the region's top-left corner, at the
    /// middle of its top edge, or at its centre.
    /// </summary>
    public enum SpriteOrientation
    {        
        TopLeft = 0,
        TopCenter = 1,
        MiddleCenter = 2
        
    }

    //0 : topleft
    //1 : topCenter
    //2 : MiddleCenter

    public Texture2D texture;
    private int alphaFlag = 0; // 0 : 투명, 1 : 알파, 2 : 불투명
    /// <summary>
    /// The current rectangle in texture pixels, with y counted downward from the texture's top.
    /// Start sets it per cell, CheckCombine grows it, ThrowGarbage shrinks it, and the quad is
    /// built from whatever it holds afterwards.
    /// </summary>
    private Vector2 spriteTopLeft;
    private Vector2 spriteSize;
    public Material mat_Transparent;
    public Material mat_Opaque;
    /// <summary>
    /// World units per texture pixel for vertex positions. Start takes it from the main camera's
    /// orthographic size, not from cameraSize.
    /// </summary>
    private float pixelPerWorldUnit;

    /// <summary>
    /// Typed copies handed to each CombineSprite. They are reallocated on every hand-off, so each
    /// child gets its own arrays.
    /// </summary>
    private Vector3[] tempVector3;
    private Vector2[] tempVector2;
    private int[] tempInt;

    private Vector3 tVector3;
    private Vector3 center;
    private Vector2 tVector2;
    /// <summary>
    /// Whole-texture pixels from GetPixels32, stored bottom row first. This is why every scan
    /// converts a top-down y with texHeight minus y.
    /// </summary>
    private Color32[] tempColor;

    /// <summary>
    /// Cells per texture row, used as the row stride of Confirm: the cell in row r, column c sits
    /// at r * numOfPointX + c.
    /// </summary>
    private int numOfPointX;
    /// <summary>
    /// Next vertex index for the alpha and opaque lists. Each counter is zeroed right before
    /// CreateObject clears its list, so it stays equal to that list's length.
    /// </summary>
    private int count_Alpha;
    private int count;

    private int texWidth;
    private int texHeight;

    /// <summary>
    /// World units per source pixel, cameraSize * 2 / aspectRatio_Height; for example, 3.2 and 640
    /// give 0.01. It only places the result object's origin.
    /// </summary>
    private float unityUnit;

    public float cameraSize = 0; //UNITY 카메라 SIZE
    public int aspectRatio_Height = 0; //레터박스없이 가로길이. iphone은 640임.
    public Vector2 scale = new Vector2(0,0); //이미지비율에따라 확대.
    public Vector2 startPoint = Vector2.zero;

    public Vector2 size;

    public int splitUnit = 0;//몇픽셀단위로 쪼갤건지. 기본값8. 만약 32x32 squarebuilding 이미지를 원한다면 16으로 설정.
    public int MaxVertexPerObject = 0; // 오브젝트당 정점수. 단 200 이상으로 할 경우 Scripts/CombineSprites 스크립트에서 인덱스배열타입을 short로 변경하던가 int로 변경해줘야함.
    public SpriteOrientation spriteOrientation;
    /// <summary>
    /// A pixel whose integer average of r, g and b is at or above this counts as light in
    /// CheckAlpha and CheckSameType.
    /// </summary>
    public int opaque_Standard = 0; // 1~255
    /// <summary>
    /// At or below this, the RGB average counts as dark; ThrowGarbage compares it against the alpha
    /// channel instead.
    /// </summary>
    public int transparent_Standard = 0; //0~254
    /// <summary>
    /// Set in Awake when one material is missing. CheckAlpha then sends every drawn block to the
    /// material that exists.
    /// </summary>
    bool onlyTrans = false;
    bool onlyOpaque = false;

    /// <summary>
    /// Set by a failed check in Awake; Start returns at once when it is true.
    /// </summary>
    bool error = false;

    private float defCameraPixels;

    void Awake()
    {
        onlyOpaque = false;
        if (texture == null)
        {
            Debug.LogError("Plz input texture");
            error = true;
            return;
        }
        // Only both materials missing is fatal; one missing just narrows classification through
        // onlyOpaque or onlyTrans.
        if (mat_Transparent == null && mat_Opaque == null)
        {
            Debug.LogError("Plz input material");
            error = true;
            return;
        }

        if (mat_Transparent == null)
        {
            onlyOpaque = true;
        }
        else if (mat_Opaque == null)
        {
            onlyTrans = true;
        }

        // A zero here would divide by zero in the unityUnit formula below.
        if (aspectRatio_Height == 0)
        {
            Debug.LogError("Plz input aspect ratio. For example, iPhone is 640");
            error = true;
            return;
        }
        unityUnit = (cameraSize * 2) / (aspectRatio_Height);
        defCameraPixels = aspectRatio_Height;

    }
    private Vector2 endPoint;
    /// <summary>
    /// One flag per cell, set once a merged rectangle covers the cell. Start skips flagged cells,
    /// and CheckCombine stops growing when it meets one.
    /// </summary>
    private bool[] Confirm;
    GameObject result;
    /// <summary>
    /// Opaque geometry waiting for the next hand-off: Vector3 positions, Vector2 UVs and boxed int
    /// triangle indices in parallel order.
    /// </summary>
    ArrayList verticesList;
    ArrayList triList;
    ArrayList uvList;

    /// <summary>
    /// The same three lists for partial blocks, drawn with mat_Transparent.
    /// </summary>
    ArrayList A_verticesList;
    ArrayList A_triList;
    ArrayList A_uvList;

    void Start()
    {
        if (error)
            return;


        // endPoint is fixed here from size as it stands before the zero-size default further down.
        // CheckCombine uses it to bound its growth scans.
        endPoint = startPoint + size;


        // Returning here leaves no result object at all.
        if (cameraSize == 0)
        {
            Debug.LogError("Input CameraSize plz");
            return;
        }

        // Once a list reaches this vertex count, it is handed to a child object and restarted.
        if (MaxVertexPerObject == 0)
            MaxVertexPerObject = 10000; //기본값 10000

        if (splitUnit == 0)
        {
            Debug.LogWarning("Default splitUnit is 8");
            splitUnit = 8;
        }
        if (scale.x == 0)
            scale.x = 1;
        if (scale.y == 0)
            scale.y = 1;

        // The start point must lie inside the texture, or the first cell would index outside the
        // pixel array.
        if (startPoint.x >= texture.width || startPoint.y >= texture.height)
        {
            Debug.LogError("Plz check StartPoint");
            return;
        }

        // Out-of-range thresholds stop generation before any object is created.
        if (opaque_Standard < 1 || opaque_Standard > 255)
        {
            Debug.LogError("opaque_Standard can be 1 ~ 255.");
            return;
        }

        if (transparent_Standard < 0 || transparent_Standard > 254)
        {
            Debug.LogError("transparent_Standard can be 0 ~ 254.");
            return;
        }

        // Only when both dimensions are zero does the region extend to the texture's right and
        // bottom edges; a single zero is kept as is.
        if (size.x == 0 && size.y == 0)
        {
            ////sizeX*sizeY 0 시내부조사전체
            size.x = texture.width - startPoint.x;
            size.y = texture.height - startPoint.y;
        }

        // Example for MiddleCenter: startPoint (0,0), size (64,32), unityUnit 0.01 and scale 1
        // give a centre of (0.32, -0.16, 0). y is negated because texture y runs downward.
        if (spriteOrientation == SpriteOrientation.MiddleCenter)
            center = Vector3.right * (startPoint.x + size.x * 0.5f) * unityUnit * (scale.x) + Vector3.down * (startPoint.y + size.y * 0.5f) * unityUnit * (scale.y);
        else if (spriteOrientation == SpriteOrientation.TopLeft)
            center = Vector3.right * startPoint.x * unityUnit * scale.x + Vector3.down * startPoint.y * unityUnit * scale.y;
        else
            center = Vector3.right * (startPoint.x + size.x * 0.5f) * unityUnit * scale.x + Vector3.down * startPoint.y * unityUnit * scale.y;


        // Every chunk built later is parented under this object.
        result = new GameObject("combineObject_unit" + splitUnit);
        result.transform.position = center;

        count = 0;
        count_Alpha = 0;

        verticesList = new ArrayList();
        triList = new ArrayList();
        uvList = new ArrayList();
        A_verticesList = new ArrayList();
        A_triList = new ArrayList();
        A_uvList = new ArrayList();
        texWidth = texture.width;
        texHeight = texture.height;

        Debug.Log("texture width = " + texWidth + ", texture height = " + texHeight);

        // Needs a camera tagged MainCamera, since Camera.main supplies the orthographic size.
        pixelPerWorldUnit = Camera.main.orthographicSize * 2 / (defCameraPixels);

        int[] quad = new int[4];
        tempColor = texture.GetPixels32();
        // Example: a 100x60 texture with splitUnit 8 gives 13 cells per row and 8 rows, so Confirm
        // holds 104 flags.
        numOfPointX = Mathf.CeilToInt(texWidth / (float)splitUnit);
        Confirm = new bool[(int)(Mathf.Ceil(texHeight / (float)splitUnit) * numOfPointX)];
        // Cells are visited row by row, from the region's top edge down, in steps of splitUnit.
        for (int i = (int)startPoint.y; i < (int)(startPoint.y + size.y); i += splitUnit)
        {
            for (int j = (int)startPoint.x; j < (int)(startPoint.x + size.x); j += splitUnit)
            {
                //아래에서 CheckCombine 돌리면서 Confirm 배열이 true가 되면 건너뜀.
                if (Confirm[(int)(i / splitUnit) * numOfPointX + (int)(j / (float)splitUnit)])
                {
                    continue;
                }

                spriteTopLeft = Vector2.right * j + (Vector2.up) * i;

                //칸을 나누는 기준크기가 splitunit이 되도록 spriteSize 계산함. sizeX*sizeY는 0이아닐때만.(전체)
                if (i + splitUnit > (int)(startPoint.y + size.y))
                {
                    // The last row or column is clipped to the region. Example: region bottom 60,
                    // i 56, splitUnit 8 gives 8 - (64 - 60) = 4 pixels.
                    spriteSize.y = splitUnit - (i + splitUnit - (int)(startPoint.y + size.y));
                }
                else
                {
                    spriteSize.y = splitUnit;
                }
                if (j + splitUnit > (int)(startPoint.x + size.x))
                {
                    spriteSize.x = splitUnit - (j + splitUnit - (int)(startPoint.x + size.x));
                }
                else
                {
                    spriteSize.x = splitUnit;
                }

                //(0이면 투명, 1이면 알파, 2면 불투명.)
                alphaFlag = CheckAlpha(spriteTopLeft, spriteSize);
                // Fully dark blocks produce no geometry, and their cells stay unflagged.
                if (alphaFlag == 0)
                {
                    continue;
                }
                // After this call spriteSize holds the merged rectangle. For partial blocks
                // spriteTopLeft and spriteSize are also trimmed, and the quad below uses those
                // values.
                CheckCombine(alphaFlag);

                //(투명일 경우 아무것도 생성안하고 넘어감.)
                if (alphaFlag == 1)
                {


                    // The corners are taken in this order: 0 bottom-left, 1 top-left, 2
                    // bottom-right, 3 top-right. Positions are negated in y, and V is flipped as 1
                    // minus y / texHeight.
                    for (int q = 0; q < 4; q++)
                    {
                        switch (q)
                        {
                            case 0:
                                // Example: top-left (16,8), size (8,8), a 64x64 texture, scale 1
                                // and pixelPerWorldUnit 0.01 give corner 0 at (0.16, -0.16) with
                                // UV (0.25, 0.75).
                                tVector3 = new Vector3(spriteTopLeft.x * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * spriteTopLeft.x, 1f - (1f / texHeight) * (spriteTopLeft.y + spriteSize.y));
                                break;
                            case 1:
                                tVector3 = new Vector3(spriteTopLeft.x * scale.x, -spriteTopLeft.y * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * spriteTopLeft.x, 1f - (1f / texHeight) * spriteTopLeft.y);
                                break;
                            case 2:
                                tVector3 = new Vector3((spriteTopLeft.x + spriteSize.x) * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * (spriteTopLeft.x + spriteSize.x), 1f - (1f / texHeight) * (spriteTopLeft.y + spriteSize.y));
                                break;
                            default:
                                tVector3 = new Vector3((spriteTopLeft.x + spriteSize.x) * scale.x, -spriteTopLeft.y * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * (spriteTopLeft.x + spriteSize.x), 1f - (1f / texHeight) * spriteTopLeft.y);
                                break;
                        }
                        int k;
                        // A linear search with exact Vector3.Equals reuses a corner already shared
                        // with a neighbouring quad, so each new vertex costs time proportional to
                        // the list length.
                        for (k = 0; k < A_verticesList.Count; k++)
                        {
                            if (((Vector3)A_verticesList[k]).Equals(tVector3))
                            {
                                quad[q] = k;
                                break;
                            }
                        }
                        if (k >= A_verticesList.Count)
                        {
                            A_verticesList.Add(tVector3);
                            A_uvList.Add(tVector2);
                            quad[q] = count_Alpha++;
                        }
                    }

                    // Two triangles, (0,1,3) and (0,3,2), cover the rectangle with the same
                    // winding.
                    A_triList.Add(quad[0]);
                    A_triList.Add(quad[1]);
                    A_triList.Add(quad[3]);
                    A_triList.Add(quad[0]);
                    A_triList.Add(quad[3]);
                    A_triList.Add(quad[2]);


                    //정점수를 MaxVertexPerObject이상으로 설정할 경우 SpriteScript에서 인덱스배열의 타입을 short에서 int형으로 변경해줘야 할수도 있음.
                    if (count_Alpha >= MaxVertexPerObject)
                    {
                        // The check runs after a whole quad, so a chunk can hold up to
                        // MaxVertexPerObject + 3 vertices. Zeroing the counter as CreateObject
                        // clears the lists restarts indices at 0 for the next chunk.
                        count_Alpha = 0;
                        CreateObject(true);

                    }//if  					

                }//if
                else
                {
                    // The opaque branch mirrors the alpha one with its own lists and counter.
                    // Opaque rectangles are never trimmed, because CheckCombine runs ThrowGarbage
                    // only for type 1.
                    for (int q = 0; q < 4; q++)
                    {
                        switch (q)
                        {
                            case 0:
                                tVector3 = new Vector3(spriteTopLeft.x * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * spriteTopLeft.x, 1f - (1f / texHeight) * (spriteTopLeft.y + spriteSize.y));
                                break;
                            case 1:
                                tVector3 = new Vector3(spriteTopLeft.x * scale.x, -spriteTopLeft.y * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * spriteTopLeft.x, 1f - (1f / texHeight) * spriteTopLeft.y);
                                break;
                            case 2:
                                tVector3 = new Vector3((spriteTopLeft.x + spriteSize.x) * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * (spriteTopLeft.x + spriteSize.x), 1f - (1f / texHeight) * (spriteTopLeft.y + spriteSize.y));
                                break;
                            default:
                                tVector3 = new Vector3((spriteTopLeft.x + spriteSize.x) * scale.x, -spriteTopLeft.y * scale.y) * pixelPerWorldUnit;
                                tVector2 = new Vector2((1f / texWidth) * (spriteTopLeft.x + spriteSize.x), 1f - (1f / texHeight) * spriteTopLeft.y);
                                break;
                        }
                        int k;
                        for (k = 0; k < verticesList.Count; k++)
                        {
                            if (((Vector3)verticesList[k]).Equals(tVector3))
                            {
                                quad[q] = k;
                                break;
                            }
                        }
                        if (k >= verticesList.Count)
                        {
                            verticesList.Add(tVector3);
                            uvList.Add(tVector2);
                            quad[q] = count++;
                        }
                    }

                    triList.Add(quad[0]);
                    triList.Add(quad[1]);
                    triList.Add(quad[3]);
                    triList.Add(quad[0]);
                    triList.Add(quad[3]);
                    triList.Add(quad[2]);

                    if (count >= MaxVertexPerObject)
                    {
                        count = 0;
                        CreateObject(false);
                    }
                }
            }
        }
        //이미지 전체순회.

        if (A_triList.Count > 0)
        {
            // Flushes the alpha geometry left after the scan into one last child. Unlike
            // CreateObject, this path does not clear the lists.
            GameObject go = new GameObject("alphaObject");
            CombineSprite cs = go.GetComponent<CombineSprite>();
            if (cs == null)
                cs = go.AddComponent<CombineSprite>();

            cs.spriteMaterial = mat_Transparent;
            tempVector3 = new Vector3[A_verticesList.Count];
            tempInt = new int[A_triList.Count];
            tempVector2 = new Vector2[A_uvList.Count];
            for (int i = 0; i < A_verticesList.Count; i++)
            {
                tempVector3[i] = (Vector3)A_verticesList[i];
            }
            cs.tempVector3 = tempVector3;

            for (int i = 0; i < A_triList.Count; i++)
            {
                tempInt[i] = (int)A_triList[i];
            }
            cs.tempInt = tempInt;

            for (int i = 0; i < A_uvList.Count; i++)
            {
                tempVector2[i] = (Vector2)A_uvList[i];
            }

            cs.tempVector2 = tempVector2;

            go.transform.parent = result.transform;

        }

        if (triList.Count > 0)
        {
            // The same final flush for the opaque lists.
            GameObject go = new GameObject("opaqueObject");
            CombineSprite cs = go.GetComponent<CombineSprite>();
            if (cs == null)
                cs = go.AddComponent<CombineSprite>();

            cs.spriteMaterial = mat_Opaque;
            tempVector3 = new Vector3[verticesList.Count];
            tempInt = new int[triList.Count];
            tempVector2 = new Vector2[uvList.Count];
            for (int i = 0; i < verticesList.Count; i++)
            {
                tempVector3[i] = (Vector3)verticesList[i];
            }
            cs.tempVector3 = tempVector3;

            for (int i = 0; i < triList.Count; i++)
            {
                tempInt[i] = (int)triList[i];
            }
            cs.tempInt = tempInt;

            for (int i = 0; i < uvList.Count; i++)
            {
                tempVector2[i] = (Vector2)uvList[i];
            }
            cs.tempVector2 = tempVector2;
            go.transform.parent = result.transform;
        }
    }

    /// <summary>
    /// Moves the current alpha or opaque lists into a new child of result, with a CombineSprite
    /// holding typed copies and the matching material. It then clears the lists, which Start relies
    /// on because it has just zeroed the matching index counter.
    /// </summary>
    void CreateObject(bool alpha)
    {
        GameObject go;
        if (alpha)
        {
            go = new GameObject("alphaObject");
        }
        else
        {
            go = new GameObject("opaqueObject");
        }
        // The child is attached before its arrays are filled. CombineSprite gets the same
        // assignments as the final flushes in Start.
        go.transform.parent = result.transform;


        CombineSprite cs = go.GetComponent<CombineSprite>();
        if (cs == null)
            cs = go.AddComponent<CombineSprite>();
        if (alpha)
        {
            cs.spriteMaterial = mat_Transparent;
            tempVector3 = new Vector3[A_verticesList.Count];
            tempInt = new int[A_triList.Count];
            tempVector2 = new Vector2[A_uvList.Count];
            for (int i = 0; i < A_verticesList.Count; i++)
            {
                tempVector3[i] = (Vector3)A_verticesList[i];
            }
            cs.tempVector3 = tempVector3;

            for (int i = 0; i < A_triList.Count; i++)
            {
                tempInt[i] = (int)A_triList[i];
            }
            cs.tempInt = tempInt;

            for (int i = 0; i < A_uvList.Count; i++)
            {
                tempVector2[i] = (Vector2)A_uvList[i];
            }

            cs.tempVector2 = tempVector2;

            // Clearing here keeps list length and count_Alpha in step for the next chunk.
            A_verticesList.Clear();
            A_triList.Clear();
            A_uvList.Clear();
        }
        else
        {
            cs.spriteMaterial = mat_Opaque;
            tempVector3 = new Vector3[verticesList.Count];
            tempInt = new int[triList.Count];
            tempVector2 = new Vector2[uvList.Count];
            for (int i = 0; i < verticesList.Count; i++)
            {
                tempVector3[i] = (Vector3)verticesList[i];
            }
            cs.tempVector3 = tempVector3;

            for (int i = 0; i < triList.Count; i++)
            {
                tempInt[i] = (int)triList[i];
            }
            cs.tempInt = tempInt;

            for (int i = 0; i < uvList.Count; i++)
            {
                tempVector2[i] = (Vector2)uvList[i];
            }
            cs.tempVector2 = tempVector2;
            verticesList.Clear();
            triList.Clear();
            uvList.Clear();
        }
    }

    /// <summary>
    /// Classes a rectangle by counting pixels against the two brightness thresholds. It returns 0
    /// when every pixel is dark, 2 when every pixel is light and onlyTrans is off, and otherwise 1,
    /// or 2 when onlyOpaque is set. Pixels between the thresholds count as neither, so they force a
    /// partial block.
    /// </summary>
    int CheckAlpha(Vector2 TopLeft, Vector2 Size)
    {
        int dark = 0;
        int light = 0;

        //유니티 좌표의 top
        for (int i = texHeight - (int)(TopLeft.y + Size.y); i < texHeight - (int)TopLeft.y; i++)
        {
            for (int j = (int)TopLeft.x; j < (int)(TopLeft.x + Size.x); j++)
            {

                // The byte channels are promoted to int before adding, so the sum cannot wrap.
                // Example: (210,200,190) averages to 200, which counts as light when
                // opaque_Standard is 200.
                if ((tempColor[i * texWidth + j].r + tempColor[i * texWidth + j].g + tempColor[i * texWidth + j].b) / 3 >= opaque_Standard)
                {
                    light++;

                }
                else if ((tempColor[i * texWidth + j].r + tempColor[i * texWidth + j].g + tempColor[i * texWidth + j].b) / 3 <= transparent_Standard)
                {
                    dark++;
                }
            }
        }
        //투명색칸수가 sprite영역과 같은경우.
        if (dark >= Size.x * Size.y)
        {
            return 0;
        }

        if ((light >= Size.x * Size.y) && !onlyTrans) //불투명색칸수가 sprite영역과 같은경우.
            return 2;
        // When onlyOpaque is set, mixed blocks fall through to 2 because there is no alpha
        // material for them.
        if (!onlyOpaque)
            return 1;
        return 2;

    }//method

    //0 : transparent, 1 : trans, 2: opaque
    bool CheckSameType(int type, Vector2 TopLeft, Vector2 Size) //topleft 좌표
    {
        // Tells CheckCombine whether a neighbouring cell may join a rectangle of the given type.
        // It repeats the brightness tests of CheckAlpha, and any other type value is rejected.
        int dark = 0;
        int light = 0;
        int tempSize = 0;

        switch (type)
        {
            // A partial rectangle accepts a cell that is neither all dark nor, with both materials
            // present, all light. This matches how CheckAlpha would class that cell on its own.
            case 1:
                for (int i = texHeight - (int)(TopLeft.y + Size.y); i < texHeight - (int)TopLeft.y; i++)
                {
                    for (int j = (int)TopLeft.x; j < (int)(TopLeft.x + Size.x); j++)
                    {

                        if ((tempColor[i * texWidth + j].r + tempColor[i * texWidth + j].g + tempColor[i * texWidth + j].b) / 3 >= opaque_Standard)
                        {
                            light++;

                        }
                        else if ((tempColor[i * texWidth + j].r + tempColor[i * texWidth + j].g + tempColor[i * texWidth + j].b) / 3 <= transparent_Standard)
                        {
                            dark++;
                        }
                        tempSize++;
                    }
                }
                //불투명색칸수가 sprite영역과 같은경우.
                if (light >= tempSize && !onlyTrans && !onlyOpaque)
                    return false;
                //투명색칸수가 sprite영역과 같은경우.
                if (dark >= tempSize)
                {
                    return false;
                }
                return true;

            // With both materials present, an opaque rectangle rejects a cell as soon as one pixel
            // falls below opaque_Standard. In onlyOpaque mode it tallies those pixels and the dark
            // ones and compares them at the end.
            case 2:
                for (int i = texHeight - (int)(TopLeft.y + Size.y); i < texHeight - (int)TopLeft.y; i++)
                {
                    for (int j = (int)TopLeft.x; j < (int)(TopLeft.x + Size.x); j++)
                    {

                        if ((tempColor[i * texWidth + j].r + tempColor[i * texWidth + j].g + tempColor[i * texWidth + j].b) / 3 < opaque_Standard)
                        {
                            tempSize++;
                            if (!onlyOpaque)
                                return false;
                            if ((tempColor[i * texWidth + j].r + tempColor[i * texWidth + j].g + tempColor[i * texWidth + j].b) / 3 <= transparent_Standard)
                            {
                                dark++;
                            }

                        }

                    }
                }
                if (onlyOpaque && dark >= tempSize)
                    return false;
                return true;
            default:
                return false;
        }

    }//method

    /// <summary>
    /// Grows the current cell into a larger rectangle of the same type. It first extends right
    /// along the cell's row, then adds whole rows below, each tested across the width already
    /// found. It stops at covered cells, at a failed CheckSameType or at the region edge. It then
    /// flags every covered cell in Confirm, writes the size back to spriteSize and, for type 1,
    /// trims the result.
    /// </summary>
    void CheckCombine(int type)
    {

        bool flag;
        bool outFlag = false;
        Vector3 tempVec = new Vector3();
        // The rectangle starts as the single cell. These widths stay in pixels, not cells.
        int sizeX = (int)spriteSize.x;
        int sizeY = (int)spriteSize.y;

        int i = 0;
        int j = 0;
        //가로검사.
        for (j = (int)(spriteTopLeft.x + splitUnit); j < (int)endPoint.x; j += splitUnit)
        {
            // Stopping at a covered cell keeps rectangles from overlapping. Example: left edge 16
            // and a covered cell at j 40 give sizeX 24.
            if (Confirm[(int)(spriteTopLeft.y / (float)splitUnit) * numOfPointX + (int)(j / (float)splitUnit)])
            {
                sizeX = j - (int)(spriteTopLeft.x);
                break;
            }
            // The last partial column narrows spriteSize.x, so CheckSameType reads only pixels
            // inside the region.
            if (j + splitUnit > (int)endPoint.x)
            {
                spriteSize.x = splitUnit - (j + splitUnit - (int)endPoint.x);
            }
            tempVec = Vector3.right * j + Vector3.up * spriteTopLeft.y;
            flag = CheckSameType(type, tempVec, spriteSize);
            if (!flag)
            {
                sizeX = j - (int)(spriteTopLeft.x);
                break;
            }
            // Reaching the region's right edge ends the row with the clipped width. Example: left
            // 40, j 56, cell width 4 and edge 60 give sizeX 20.
            if (j + (int)spriteSize.x >= (int)(startPoint.x + size.x))
            {
                sizeX = j - (int)(spriteTopLeft.x) + (int)spriteSize.x;
                break;
            }

        }//for

        //세로검사.
        for (i = (int)(spriteTopLeft.y + splitUnit); i < (int)endPoint.y; i += splitUnit)
        {
            // The next row is first checked for a covered cell under the left column.
            if (Confirm[ i /splitUnit * numOfPointX + (int)(spriteTopLeft.x/(float)splitUnit)])
            {
                sizeY = i - (int)spriteTopLeft.y;
                break;
            }
            // The last partial row narrows spriteSize.y, the height used for every cell test in
            // that row.
            if (i + splitUnit > (int)endPoint.y)
            {
                spriteSize.y = splitUnit - (i + splitUnit - (int)endPoint.y);
            }
            tempVec = Vector3.right * (spriteTopLeft.x) + Vector3.up * (i);

            //가로
            for (j = 0; j < (float)(sizeX) / (float)splitUnit; j++)
            {
                // Every cell across sizeX must be uncovered and of the same type, or the whole row
                // is rejected. sizeY then keeps only the rows above it.
                if (Confirm[ i /splitUnit * numOfPointX + (int)(tempVec.x / splitUnit)])
                {
                    sizeY = i - (int)spriteTopLeft.y;
                    outFlag = true;
                    break;
                }
                // The rightmost cell may be narrower. Example: sizeX 20 with splitUnit 8 makes the
                // third test, j = 2, 20 - 16 = 4 pixels wide.
                if ((tempVec.x + splitUnit) <= endPoint.x)
                {
                    flag = CheckSameType(type, tempVec, Vector2.right * splitUnit + Vector2.up * spriteSize.y);
                }
                else
                {
                    flag = CheckSameType(type, tempVec, Vector2.right * (sizeX - (splitUnit * j)) + Vector2.up * spriteSize.y);
                }
                if (!flag)
                {
                    sizeY = i - (int)spriteTopLeft.y;
                    outFlag = true;
                    break;
                }
                tempVec += Vector3.right * splitUnit;
            }
            // A rejected row ends the vertical growth, and outFlag is cleared before leaving.
            if (outFlag)
            {
                outFlag = false;
                sizeY = i - (int)spriteTopLeft.y;
                break;
            }
            // Resets the scan position to the left edge for the next row.
            tempVec.x = spriteTopLeft.x;
            tempVec.y += splitUnit;

            // Reaching the region's bottom edge includes this row's clipped height.
            if (i + splitUnit >= (int)endPoint.y)
            {
                sizeY = i - (int)spriteTopLeft.y + (int)spriteSize.y;
                break;
            }

        }//for

        //Confirm초기화
        int tempi = (int)(spriteTopLeft.y / splitUnit);
        int tempj = (int)(spriteTopLeft.x / splitUnit);

        // Example: top-left (16,8), sizeX 20, sizeY 16 and splitUnit 8 flag rows 1 and 2 across
        // columns 2 to 4. Partial cells are rounded up.
        for (i = tempi; i < tempi + Mathf.CeilToInt((float)sizeY / (float)splitUnit); ++i)
        {
            for (j = tempj; j < tempj + Mathf.CeilToInt((float)sizeX / (float)splitUnit); ++j)
            {
                Confirm[i * numOfPointX + j] = true;
            }
        }

        //sizeX sizeY 초기화.
        spriteSize.x = sizeX;
        // From here on, spriteSize is the merged rectangle that Start turns into a quad.
        spriteSize.y = sizeY;
        // Only partial rectangles have their fully transparent borders trimmed.
        if (type == 1)
            ThrowGarbage();
    }

    //alpha일경우만 동작. 외곽투명을 제외할때 사용.
    void ThrowGarbage()
    {
        // Shrinks the partial rectangle, one side at a time, to the first pixel whose alpha
        // exceeds transparent_Standard, working top, bottom, left, then right. Each later side
        // uses the bounds already narrowed. If no pixel passes, nothing changes.
        int throwSize;
        int stX = (int)spriteTopLeft.x;
        int stY = (int)spriteTopLeft.y;
        bool found = false;
        //위쪽
        for (int i = texHeight - (int)spriteTopLeft.y - 1; i >= texHeight - ((int)(spriteTopLeft.y) + (int)(spriteSize.y)); --i)
        {
            // Rows are scanned from the rectangle's top downward in image terms. Example:
            // texHeight 64, top 8 and the first hit in array row 53 give throwSize 64 - 8 - 1 - 53
            // = 2, so the top moves to 10 and the height loses 2.
            for (int j = stX; j < stX + (int)spriteSize.x; ++j)
            {
                if (tempColor[i * texWidth + j].a > transparent_Standard)
                {
                    throwSize = texHeight - stY - 1 - i;
                    spriteTopLeft.y += throwSize;
                    spriteSize.y -= throwSize;
                    found = true;
                    break;
                }
            }//for
            if (found)
                break;

        }//for

        // The bottom scan starts at the lowest row, using the top and height left by the top trim.
        // Each row skipped before a hit comes off the height.
        found = false;
        //아래쪽
        for (int i = texHeight - ((int)(spriteTopLeft.y) + (int)(spriteSize.y)); i < texHeight - (int)(spriteTopLeft.y); ++i)
        {

            for (int j = stX; j < stX + (int)spriteSize.x; ++j)
            {
                if (tempColor[i * texWidth + j].a > transparent_Standard)
                {
                    throwSize = i - (texHeight - ((int)(spriteTopLeft.y) + (int)(spriteSize.y)));
                    spriteSize.y -= throwSize;
                    found = true;
                    break;
                }

            }//for
            if (found)
                break;
        }//for

        // Columns are scanned from the left edge. The number of empty columns moves the left edge
        // right and narrows the width by the same amount.
        found = false;
        //왼쪽
        for (int j = stX; j < stX + (int)spriteSize.x; ++j)
        {
            for (int i = texHeight - (int)spriteTopLeft.y - 1; i >= texHeight - ((int)(spriteTopLeft.y) + (int)(spriteSize.y)); --i)
            {

                if (tempColor[i * texWidth + j].a > transparent_Standard)
                {
                    throwSize = j - stX;
                    spriteTopLeft.x += throwSize;
                    spriteSize.x -= throwSize;
                    found = true;
                    break;
                }

            }//for
            if (found)
                break;

        }//for

        //오른쪽
        for (int j = (int)spriteTopLeft.x + (int)spriteSize.x - 1; j >= (int)spriteTopLeft.x; --j)
        {
            // The right scan starts at the current right edge and moves left, dropping the empty
            // columns. The method returns at the first hit, which finishes the trim.
            for (int i = texHeight - (int)spriteTopLeft.y - 1; i >= texHeight - ((int)(spriteTopLeft.y) + (int)(spriteSize.y)); --i)
            {
                if (tempColor[i * texWidth + j].a > transparent_Standard)
                {
                    throwSize = (int)spriteTopLeft.x + (int)spriteSize.x - 1 - j;
                    spriteSize.x -= throwSize;
                    return;
                }
            }//for

        }//for
    }

}//class
