/*
 * Turns a texture region into merged quad meshes. The region is cut into splitUnit-sized cells,
 * and CheckAlpha sorts each cell into skipped, semi-transparent or opaque. CheckCombine then grows
 * the cell right and down over neighbours of the same kind and marks them in the Confirm grid, so
 * the scan in Start skips them. ThrowGarbage trims fully transparent edge rows and columns from
 * semi-transparent rectangles. Each rectangle becomes shared vertices and two triangles in one of
 * two list sets, which CreateObject flushes into a child with a CombineSprite whenever the vertex
 * count reaches MaxVertexPerObject, and again at the end of Start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in the editor too, where each Start builds another generated hierarchy.
/// </summary>
[ExecuteInEditMode]
public class ObjectGenerator : MonoBehaviour
{
	public Texture2D texture;
	/// <summary>
	/// 0 means a fully transparent cell that is skipped, 1 the transparent-material lists, 2 the
	/// opaque-material lists; set by CheckAlpha.
	/// </summary>
	int alphaFlag;
	Vector2 spriteTopLeft;
	Vector2 spriteSize;
	public Material mat_Transparent;
	public Material mat_Opaque;
	/// <summary>
	/// World units per texture pixel for vertex positions, derived from Camera.main's orthographic
	/// size rather than cameraSize.
	/// </summary>
	float pixelPerWorldUnit;
	Vector3[] tempVector3;
	Vector2[] tempVector2;
	int[] tempInt;
	Vector3 tVector3;

	Vector3 center;
	Vector2 tVector2;
	/// <summary>
	/// Pixels from GetPixels32, stored bottom row first, so a top-down y maps to row texHeight - 1
	/// - y.
	/// </summary>
	Color32[] tempColor;
	/// <summary>
	/// Cell columns per Confirm row.
	/// </summary>
	int numOfPointX;
	/// <summary>
	/// Tracks A_verticesList.Count, so a newly added vertex's index is its list position; count
	/// does the same for verticesList.
	/// </summary>
	int count_Alpha;
	int count;
	int texWidth;
	int texHeight;

	/// <summary>
	/// World units per texture pixel used only for the pivot position, from cameraSize and
	/// aspectRatio_Height.
	/// </summary>
	float unityUnit;

//	screen setting -----------------------------------------------
	public float cameraSize;				
	public int aspectRatio_Height;
	//--------------------------------------------------------------
	public Vector2 scale;					
	public Vector2 startPoint;
	public Vector2 size;
	public int splitUnit;
	public int MaxVertexPerObject;
	public SpriteOrientation spriteOrientation;
	public int opaque_Standard;				// standard of opaque (1 ~ 255
	public int transparent_Standard;		// standard of trasparent (0 ~ 254
	bool onlyTrans;
	bool onlyOpaque;
	bool error;
	float defCameraPixels;
	Vector2 endPoint;
	/// <summary>
	/// One flag per splitUnit cell over the whole texture, indexed cell row times numOfPointX plus
	/// cell column; true once a merged rectangle covers the cell.
	/// </summary>
	bool[] Confirm;

	GameObject result;

	/// <summary>
	/// Opaque-material mesh buffers; the A_ lists below hold the transparent-material mesh.
	/// </summary>
	ArrayList verticesList;
	ArrayList triList;
	ArrayList uvList;
	ArrayList A_verticesList;
	ArrayList A_triList;
	ArrayList A_uvList;


	/// <summary>
	/// Sets error so that Start does nothing. With only one material set, onlyOpaque or onlyTrans
	/// routes every non-empty cell to that material.
	/// </summary>
	void Awake ()
	{
		onlyOpaque = false;
		if (texture == null) {
			Debug.LogError ("Plz input texture");
			error = true;
			return;
		} else if (mat_Transparent == null && mat_Opaque == null) {
			Debug.LogError ("Plz input material");
			error = true;
			return;
		} 

		if (mat_Transparent == null)
			onlyOpaque = true;
		else if (mat_Opaque == null)
			onlyTrans = true;

		if (aspectRatio_Height == 0) {
			Debug.LogError ("Plz input aspect ratio. For example, iPhone is 640");
			error = true;
			return;
		} 

		// Example: cameraSize 5 and aspectRatio_Height 640 give 10 / 640 = 0.015625 world units
		// per pixel.
		unityUnit = cameraSize * 2 / aspectRatio_Height;
		defCameraPixels = aspectRatio_Height;
	}

	void Start ()
	{
		if (error)
			return;

		endPoint = startPoint + size;

		// CameraScale check

		if (cameraSize == 0) {
			Debug.LogError ("Input CameraSize plz");
			return;
		}

		// default setting

		if (MaxVertexPerObject == 0)
			MaxVertexPerObject = 10000;
		if (splitUnit == 0) {
			Debug.LogWarning ("Default splitUnit is 8");
			splitUnit = 8;
		}

		if (scale.x == 0)
			scale.x = 1;
		if (scale.y == 0)
			scale.y = 1;

		// input check 

		if (startPoint.x >= texture.width || startPoint.y >= texture.height) {
			Debug.LogError ("Plz check StartPoint");
			return;
		} else if (opaque_Standard < 1 || opaque_Standard > 255) {  
			Debug.LogError ("opaque_Standard can be 1 ~ 255.");
			return;
		} else if (transparent_Standard < 0 || transparent_Standard > 254) {
			Debug.LogError ("transparent_Standard can be 0 ~ 254.");
			return;
		} 

		// Zero in both axes means the rest of the texture from startPoint; example: a 256x128
		// texture with startPoint (16, 0) gives size (240, 128).
		if (size.x == 0 && size.y == 0) {
			size.x = texture.width - startPoint.x;
			size.y = texture.height - startPoint.y;
		}
		endPoint = startPoint + size;

		// combineObject Setting

		if (spriteOrientation == SpriteOrientation.MiddleCenter) {
			// Pivot in world units, with y negated because texture y is counted from the top; for
			// any other orientation, center keeps its previous value.
			center = Vector3.right * (startPoint.x + size.x * 0.5f) * unityUnit * scale.x + Vector3.down * (startPoint.y + size.y * 0.5f) * unityUnit * scale.y;
		} else if (spriteOrientation == SpriteOrientation.TopLeft) {
			center = Vector3.right * startPoint.x * unityUnit * scale.x + Vector3.down * startPoint.y * unityUnit * scale.y;
		} else if (spriteOrientation == SpriteOrientation.TopCenter) {
			center = Vector3.right * (startPoint.x + size.x * 0.5f) * unityUnit * scale.x + Vector3.down * startPoint.y * unityUnit * scale.y;
		}

		// Generated children are created at the origin and parented here; assigning
		// transform.parent keeps world position, so only this root sits at the pivot.
		result = new GameObject ("combineObject_unit" + splitUnit);
		result.transform.position = center;

		// declare

		count = 0;
		count_Alpha = 0;
		verticesList = new ArrayList ();
		triList = new ArrayList ();
		uvList = new ArrayList ();
		A_verticesList = new ArrayList ();
		A_triList = new ArrayList ();
		A_uvList = new ArrayList ();
		texWidth = texture.width;
		texHeight = texture.height;
		
		Debug.Log ("texture width = " + texWidth + ", texture height = " + texHeight);
		pixelPerWorldUnit = Camera.main.orthographicSize * 2f / defCameraPixels;
		int[] temp = new int[4];

		tempColor = texture.GetPixels32 ();

		// Example: width 100, height 50 and splitUnit 8 give 13 cell columns, 7 cell rows and 91
		// Confirm flags.
		numOfPointX = Mathf.CeilToInt (texWidth / (float)splitUnit);
		Confirm = new bool[(int)Mathf.Ceil (texHeight / (float)splitUnit) * numOfPointX];
		// Scans cells top-down, then left to right; i is the pixel y from the top and j is x.
		for (int i = (int)startPoint.y; i < (int)(startPoint.y + size.y); i += splitUnit) {
			for (int j = (int)startPoint.x; j < (int)(startPoint.x + size.x); j += splitUnit) {
				// confirm check

				if (Confirm [(int)(i / splitUnit) * numOfPointX + (int)(j / (float)splitUnit)])
					continue;

				// spriteTopLeft, spriteSize setting

				spriteTopLeft = Vector2.right * j + Vector2.up * i;

				// Cells cut by the region's edge shrink; example: region end 100, i 96, splitUnit
				// 8 give 8 - (104 - 100) = 4 rows.
				if (i + splitUnit > (int)(startPoint.y + size.y))
					spriteSize.y = splitUnit - (i + splitUnit - (int)(startPoint.y + size.y));
				else
					spriteSize.y = splitUnit;

				if (j + splitUnit > (int)(startPoint.x + size.x))
					spriteSize.x = splitUnit - (j + splitUnit - (int)(startPoint.x + size.x));
				else
					spriteSize.x = splitUnit;
				
				// alphaFlag
				alphaFlag = CheckAlpha (spriteTopLeft, spriteSize);

				// Fully transparent cells add no geometry and are not marked in Confirm.
				if (alphaFlag == 0)
					continue;
				
				// Replaces spriteSize with the merged rectangle and, for type 1, also moves
				// spriteTopLeft inward, so the corners below use the final rectangle.
				CheckCombine (alphaFlag);

				// add triList, verticesList, uvList
				if (alphaFlag == 1) {
					// Corners in order bottom-left, top-left, bottom-right, top-right. World y is
					// negated so that rows going down become lower, and UV v is 1 - y / texHeight
					// because v is 0 at the texture's bottom.
					for (int k = 0; k < 4; k ++) {
						switch (k) {
						case 0:
							{
								tVector3 = new Vector3 (spriteTopLeft.x * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * spriteTopLeft.x, 1f - 1f / texHeight * (spriteTopLeft.y + spriteSize.y));
							}
							break;
						case 1:
							{
								tVector3 = new Vector3 (spriteTopLeft.x * scale.x, (-spriteTopLeft.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * spriteTopLeft.x, 1f - 1f / texHeight * spriteTopLeft.y);
							}
							break;
						case 2:
							{
								tVector3 = new Vector3 ((spriteTopLeft.x + spriteSize.x) * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * (spriteTopLeft.x + spriteSize.x), 1f - 1f / texHeight * (spriteTopLeft.y + spriteSize.y));
							}
							break;
						default:
							{
								tVector3 = new Vector3 ((spriteTopLeft.x + spriteSize.x) * scale.x, (-spriteTopLeft.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * (spriteTopLeft.x + spriteSize.x), 1f - 1f / texHeight * spriteTopLeft.y);
							}
							break;
						}

						// An exact-equality linear search reuses a corner already shared with an
						// earlier quad in the same chunk, so each corner costs a scan of the whole
						// list.
						bool found = false;
						for (int n = 0; n < A_verticesList.Count; n++) {
							if (((Vector3)A_verticesList [n]).Equals (tVector3)) {
								temp [k] = n;
								found = true;
								break;
							}
						}

						if (found == false) {
							A_verticesList.Add (tVector3);
							A_uvList.Add (tVector2);
							temp [k] = count_Alpha++;
						} 
					}

					// Triangles 0-1-3 and 0-3-2 split the quad along its bottom-left to top-right
					// diagonal.
					A_triList.Add (temp [0]);
					A_triList.Add (temp [1]);
					A_triList.Add (temp [3]);

					A_triList.Add (temp [0]);
					A_triList.Add (temp [3]);
					A_triList.Add (temp [2]);

					// Checked only after a whole quad, so a chunk can reach up to three vertices
					// past MaxVertexPerObject. Resetting the counter matches CreateObject clearing
					// the lists, so the next chunk's indices start from zero.
					if (count_Alpha >= MaxVertexPerObject) {
						count_Alpha = 0;
						CreateObject (true);
					} 
				} else {

					// Same corner, dedup and triangle steps as the branch above, into the opaque
					// lists.
					for (int k = 0; k < 4; k ++) {
						switch (k) {
						case 0:
							{
								tVector3 = new Vector3 (spriteTopLeft.x * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * spriteTopLeft.x, 1f - 1f / texHeight * (spriteTopLeft.y + spriteSize.y));
							}
							break;
						case 1:
							{
								tVector3 = new Vector3 (spriteTopLeft.x * scale.x, (-spriteTopLeft.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * spriteTopLeft.x, 1f - 1f / texHeight * spriteTopLeft.y);
							}
							break;
						case 2:
							{
								tVector3 = new Vector3 ((spriteTopLeft.x + spriteSize.x) * scale.x, (-spriteTopLeft.y - spriteSize.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * (spriteTopLeft.x + spriteSize.x), 1f - 1f / texHeight * (spriteTopLeft.y + spriteSize.y));
							}
							break;
						default:
							{
								tVector3 = new Vector3 ((spriteTopLeft.x + spriteSize.x) * scale.x, (-spriteTopLeft.y) * scale.y) * pixelPerWorldUnit;
								tVector2 = new Vector2 (1f / texWidth * (spriteTopLeft.x + spriteSize.x), 1f - 1f / texHeight * spriteTopLeft.y);
							}
							break;
						}

						bool found = false;
						for (int n = 0; n < verticesList.Count; n++) {
							if (((Vector3)verticesList [n]).Equals (tVector3)) {
								temp [k] = n;
								found = true;
								break;
							}
						}

						if (found == false) {
							verticesList.Add (tVector3);
							uvList.Add (tVector2);
							temp [k] = count++;
						} 

					}

					triList.Add (temp [0]);
					triList.Add (temp [1]);
					triList.Add (temp [3]);

					triList.Add (temp [0]);
					triList.Add (temp [3]);
					triList.Add (temp [2]);
						
					if (count >= MaxVertexPerObject) {
						count = 0;
						CreateObject (false);
					} 
				}
			}
		}


		// create object and component

		if (A_triList.Count > 0) {
			// Flushes whatever the last transparent chunk holds; each object receives freshly
			// allocated arrays.
			GameObject alphaObj = new GameObject ("alphaObject");
			CombineSprite alpha = alphaObj.GetComponent<CombineSprite> ();
			if (alpha == null)
				alpha = alphaObj.AddComponent<CombineSprite> ();

			alpha.spriteMaterial = mat_Transparent;

			tempVector3 = new Vector3[A_verticesList.Count];
			tempInt = new int[A_triList.Count];
			tempVector2 = new Vector2[A_uvList.Count];

			for (int i = 0; i < A_verticesList.Count; i++)
				tempVector3 [i] = (Vector3)A_verticesList [i];
			alpha.tempVector3 = tempVector3;

			for (int i = 0; i < A_triList.Count; i++)
				tempInt [i] = (int)A_triList [i];
			alpha.tempInt = tempInt;

			for (int i = 0; i < A_uvList.Count; i++)
				tempVector2 [i] = (Vector2)A_uvList [i];
			alpha.tempVector2 = tempVector2;

			alphaObj.transform.parent = result.transform;
		}

		// Same final flush for the opaque lists.
		if (triList.Count > 0) {
			GameObject opaqueObj = new GameObject ("opaqueObject");
			CombineSprite opaque = opaqueObj.GetComponent<CombineSprite> ();
			if (opaque == null)
				opaque = opaqueObj.AddComponent<CombineSprite> ();
			
			opaque.spriteMaterial = mat_Opaque;

			tempVector3 = new Vector3[verticesList.Count];
			tempInt = new int[triList.Count];
			tempVector2 = new Vector2[uvList.Count];

			for (int i = 0; i < verticesList.Count; i++)
				tempVector3 [i] = (Vector3)verticesList [i];
			opaque.tempVector3 = tempVector3;

			for (int i = 0; i < triList.Count; i++)
				tempInt [i] = (int)triList [i];
			opaque.tempInt = tempInt;

			for (int i = 0; i < uvList.Count; i++)
				tempVector2 [i] = (Vector2)uvList [i];
			opaque.tempVector2 = tempVector2;

			opaqueObj.transform.parent = result.transform;
		}


	}
	
	/// <summary>
	/// Copies one list set into new arrays on a new child with a CombineSprite, then clears that
	/// set. Callers reset count or count_Alpha to zero before calling, to match the emptied lists.
	/// </summary>
	void CreateObject (bool alpha)
	{

		GameObject child;

		if (alpha)
			child = new GameObject ("alphaObject");
		else
			child = new GameObject ("opaqueObject");

		child.transform.parent = result.transform;
		CombineSprite comSpr = child.GetComponent<CombineSprite> ();

		if (comSpr == null)
			comSpr = child.AddComponent<CombineSprite> ();
		
		if (alpha) {
			comSpr.spriteMaterial = mat_Transparent;

			tempVector3 = new Vector3[A_verticesList.Count];
			tempInt = new int[A_triList.Count];
			tempVector2 = new Vector2[A_uvList.Count];

			for (int i = 0; i < A_verticesList.Count; i++)
				tempVector3 [i] = (Vector3)A_verticesList [i];
			comSpr.tempVector3 = tempVector3;

			for (int i = 0; i < A_triList.Count; i++)
				tempInt [i] = (int)A_triList [i];
			comSpr.tempInt = tempInt;

			for (int i = 0; i < A_uvList.Count; i++)
				tempVector2 [i] = (Vector2)A_uvList [i];
			comSpr.tempVector2 = tempVector2;

			A_verticesList.Clear ();
			A_triList.Clear ();
			A_uvList.Clear ();

		} else {
			comSpr.spriteMaterial = mat_Opaque;

			tempVector3 = new Vector3[verticesList.Count];
			tempInt = new int[triList.Count];
			tempVector2 = new Vector2[uvList.Count];

			for (int i = 0; i < verticesList.Count; i++)
				tempVector3 [i] = (Vector3)verticesList [i];
			comSpr.tempVector3 = tempVector3;

			for (int i = 0; i < triList.Count; i++)
				tempInt [i] = (int)triList [i];
			comSpr.tempInt = tempInt;

			for (int i = 0; i < uvList.Count; i++)
				tempVector2 [i] = (Vector2)uvList [i];
			comSpr.tempVector2 = tempVector2;

			verticesList.Clear ();
			triList.Clear ();
			uvList.Clear ();
		}
	}

	/// <summary>
	/// Counts pixels at or above opaque_Standard and at or below transparent_Standard; pixels in
	/// between count as neither. It returns 0 if all pixels are transparent and 2 if all are
	/// opaque, unless only the transparent material is set, in which case it returns 1. Otherwise
	/// it returns 1, or 2 when only the opaque material is set.
	/// </summary>
	int CheckAlpha (Vector2 TopLeft, Vector2 Size)
	{
		int TransparentCount, OpaqueCount;
		OpaqueCount = 0;
		TransparentCount = 0;

		// Maps the top-down span TopLeft.y to TopLeft.y + Size.y onto bottom-up rows texHeight -
		// (TopLeft.y + Size.y) through texHeight - TopLeft.y - 1.
		for (int i = texHeight - (int)(TopLeft.y + Size.y); i < texHeight - (int)TopLeft.y; i++) {
			for (int j = (int)TopLeft.x; j < (int)(TopLeft.x + Size.x); j++) {
				if (tempColor [i * texWidth + j].a >= opaque_Standard)
					OpaqueCount++;
				else if (tempColor [i * texWidth + j].a <= transparent_Standard)
					TransparentCount++;
			}
		}

		if (TransparentCount >= Size.x * Size.y)
			return 0;
		else if (OpaqueCount >= Size.x * Size.y && !onlyTrans)
			return 2;
		else if (!onlyOpaque)
			return 1;

		return 2;
	}

	/// <summary>
	/// Tells CheckCombine whether a neighbouring cell may join a rectangle of the given type; any
	/// type other than 1 or 2 gives false.
	/// </summary>
	bool CheckSameType (int type, Vector2 TopLeft, Vector2 Size)
	{
		int TransparentCount, OpaqueCount, Count;
		OpaqueCount = 0;
		TransparentCount = 0;
		Count = 0;

		switch (type) {
		// A type-1 rectangle stops at a fully transparent cell, or at a fully opaque cell when
		// both materials are set.
		case 1:
			for (int i = texHeight - (int)(TopLeft.y + Size.y); i < texHeight - (int)TopLeft.y; i++) {
				for (int j = (int)TopLeft.x; j < (int)(TopLeft.x + Size.x); j++) {
					if (tempColor [i * texWidth + j].a >= opaque_Standard)
						OpaqueCount++;
					else if (tempColor [i * texWidth + j].a <= transparent_Standard)
						TransparentCount++;
					Count++;
				}
			}
			if (OpaqueCount >= Count && !onlyTrans && !onlyOpaque)
				return false;
			else if (TransparentCount >= Count)
				return false;
			return true;
		// With both materials set, the first pixel below opaque_Standard rejects the cell.
		case 2:
			for (int i = texHeight - (int)(TopLeft.y + Size.y); i < texHeight - (int)TopLeft.y; i++) {
				for (int j = (int)TopLeft.x; j < (int)(TopLeft.x + Size.x); j++) {
					if (tempColor [i * texWidth + j].a < opaque_Standard) {
						Count++;
						if (!onlyOpaque)
							return false;
						else if (tempColor [i * texWidth + j].a <= transparent_Standard)
							TransparentCount++;
					}
				}
			}
			// With only the opaque material, the cell joins only if some pixel lies strictly
			// between transparent_Standard and opaque_Standard.
			if (onlyOpaque && TransparentCount >= Count)
				return false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Extends the current cell right one cell at a time, then down across the whole width found.
	/// Each pass stops at a cell already in Confirm, a cell CheckSameType rejects, or the region's
	/// end, and the result is written to spriteSize.
	/// </summary>
	void CheckCombine (int type)
	{
		bool state;
		Vector2 currentPoint;
		// dx and dy stay at the single cell's size when no neighbour is examined.
		int dx = (int)spriteSize.x;
		int dy = (int)spriteSize.y;
		bool Break = false;

		int i;
		// The horizontal pass reuses spriteSize as each neighbour's size, narrowing its width at
		// the region's right edge.
		for (i = (int)(spriteTopLeft.x + splitUnit); i < (int)endPoint.x; i += splitUnit) {
			if (Confirm [(int)(spriteTopLeft.y / splitUnit) * numOfPointX + (int)(i / (float)splitUnit)]) {
				dx = i - (int)spriteTopLeft.x;
				break;
			} else {
				if (i + splitUnit > (int)endPoint.x)
					spriteSize.x = splitUnit - (i + splitUnit - (int)endPoint.x); 
				currentPoint = Vector2.right * i + Vector2.up * spriteTopLeft.y;
				state = CheckSameType (type, currentPoint, spriteSize);

				if (!state) {
					dx = i - (int)spriteTopLeft.x;
					break;
				} else if (i + (int)spriteSize.x >= (int)(startPoint.x + size.x)) { dx = i - (int)spriteTopLeft.x + (int)spriteSize.x;
					break;
				}
			}
		}

		for (i = (int)(spriteTopLeft.y + splitUnit); i < (int)endPoint.y; i += splitUnit) {
			if (Confirm [(int)(i / splitUnit) * numOfPointX + (int)(spriteTopLeft.x / splitUnit)]) {
				dy = i - (int)spriteTopLeft.y;
				break;
			} else {
				if (i + splitUnit > (int)endPoint.y)
					spriteSize.y = splitUnit - (i + splitUnit - (int)endPoint.y); 

				currentPoint = Vector2.right * (float)spriteTopLeft.x + Vector2.up * i;
				// Checks ceil(dx / splitUnit) cells in this row, and the last one may be only dx -
				// splitUnit * j wide.
				for (int j = 0; (float)j < (float)dx / (float)splitUnit; j ++) {
					if (Confirm [(int)(i / splitUnit) * numOfPointX + (int)(currentPoint.x / splitUnit)]) {
						dy = (int)i - (int)spriteTopLeft.y;
						Break = true;
						break;
					} 

					if (currentPoint.x + splitUnit <= endPoint.x) {
						state = CheckSameType (type, currentPoint, Vector2.right * splitUnit + Vector2.up * spriteSize.y);
					} else {
						state = CheckSameType (type, currentPoint, Vector2.right * (dx - splitUnit * j) + Vector2.up * spriteSize.y);
					}

					if (!state) {
						dy = (int)(i - spriteTopLeft.y);
						Break = true;
						break;
					}

					currentPoint += Vector2.right * splitUnit;
				}	
				// A rejected or already covered cell anywhere in the row ends the rectangle above
				// that row.
				if (Break) {
					Break = false;
					dy = (int)i - (int)spriteTopLeft.y;
					break;
				}
			}
			currentPoint.x = spriteTopLeft.x;
			currentPoint.y += splitUnit;

			// Reaching the last row includes it with its possibly shortened height.
			if (i + splitUnit >= (int)endPoint.y) { dy = (int)i - (int)(spriteTopLeft.y) + (int)spriteSize.y;
				break;
			}
		}
		int start_y, start_x;
		start_y = (int)spriteTopLeft.y / splitUnit;
		start_x = (int)spriteTopLeft.x / splitUnit;
		// Marks every cell the dx by dy rectangle touches, partial cells included, so the scan in
		// Start skips them.
		for (i = start_y; i < start_y + Mathf.CeilToInt (dy / (float)splitUnit); i ++) {
			for (int j = start_x; j < start_x + Mathf.CeilToInt (dx / (float)splitUnit); j ++) {
				Confirm [(int)(i * numOfPointX + j)] = true;
			}
		}

		spriteSize.x = dx;
		spriteSize.y = dy;

		if (type == 1)
			ThrowGarbage ();
	}

	/// <summary>
	/// Trims the top rows, then the bottom rows, then the left and right columns, while they hold
	/// only pixels at or below transparent_Standard. Example: an 8-row rectangle at y 16 with two
	/// empty top rows becomes 6 rows at y 18.
	/// </summary>
	void ThrowGarbage ()
	{
		int dist;
		bool found = false;
		// Walks texture rows downward from the rectangle's top, so dist counts the empty rows
		// above the first visible pixel.
		for (int i = texHeight - ((int)spriteTopLeft.y) - 1; i >= texHeight - ((int)spriteTopLeft.y + (int)spriteSize.y); i --) {
			for (int j = (int)spriteTopLeft.x; j < (int)spriteTopLeft.x + (int)spriteSize.x; j ++) {
				if (tempColor [i * texWidth + j].a > transparent_Standard) {
					dist = texHeight - (int)spriteTopLeft.y - 1 - i;
					spriteTopLeft.y += dist;
					spriteSize.y -= dist;
					found = true;
					break;
				}
			}
			if (found)
				break;
		}

		found = false;
		// Walks upward from the bottom row; dist counts the empty rows below.
		for (int i = texHeight - (int)(spriteTopLeft.y + spriteSize.y); i < texHeight - (int)spriteTopLeft.y; i ++) {
			for (int j = (int)spriteTopLeft.x; j < (int)spriteTopLeft.x + (int)spriteSize.x; j ++) {
				if (tempColor [i * texWidth + j].a > transparent_Standard) {
					dist = i - (texHeight - ((int)spriteTopLeft.y + (int)spriteSize.y));
					spriteSize.y -= dist;
					found = true;
					break;
				}
			}
			if (found)
				break;
		}

		found = false;
		// Scans columns from the left; dist counts the empty columns before the first visible
		// pixel.
		for (int i = (int)(spriteTopLeft.x); i < (int)spriteTopLeft.x + (int)spriteSize.x; i ++) {
			for (int j = texHeight - ((int)spriteTopLeft.y) - 1; j >= texHeight - ((int)spriteTopLeft.y + (int)spriteSize.y); j --) {
				if (tempColor [j * texWidth + i].a > transparent_Standard) {
					dist = i - (int)spriteTopLeft.x;
					spriteTopLeft.x += dist;
					spriteSize.x -= dist;
					found = true;
					break;
				}
			}
			if (found)
				break;
		}

		// Scans columns from the right and returns at the first visible pixel.
		for (int i = (int)spriteTopLeft.x + (int)spriteSize.x - 1; i >= (int)(spriteTopLeft.x); i --) {
			for (int j = texHeight - ((int)spriteTopLeft.y) - 1; j >= texHeight - ((int)spriteTopLeft.y + (int)spriteSize.y); j --) {
				if (tempColor [j * texWidth + i].a > transparent_Standard) {
					dist = (int)spriteTopLeft.x + (int)spriteSize.x - 1 - i;
					spriteSize.x -= dist;
					return;
				}
			}
		}
	}


	/// <summary>
	/// Chooses which point of the region sits at the generated root's position: the top-left
	/// corner, the middle of the top edge, or the centre.
	/// </summary>
	public enum SpriteOrientation
	{
		TopLeft = 0,
		TopCenter = 1,
		MiddleCenter = 2,
	}

}
