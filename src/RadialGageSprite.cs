/*
 * Draws one atlas sprite as a clockwise radial fill. The mesh is a 17-vertex, 8-triangle fan
 * around the sprite centre, and each triangle covers one eighth of the rectangle, starting at top
 * centre. FinalAwake builds the mesh, caches the half extents and UV centre that UpdateGage needs,
 * and then applies the stored fill. UpdateGage only moves the outer vertex of each eighth and
 * re-uploads positions and UVs. RemakeSprite swaps the sprite and rebuilds the full, unfilled
 * shape in the same arrays, so UpdateGage must be called again to show a fill.
 */
using UnityEngine;

public sealed class RadialGageSprite : SpriteBase
{
	/// <summary>
	/// Read once in FinalAwake to tint the vertex colours blue; neither Remake nor UpdateGage reads
	/// it again.
	/// </summary>
	public bool isBlue;
	public float startGageValue;

	// 버텍스 벡터
	private Vector3[] verticeVec;
	// UV 벡터
	private Vector2[] uvVec;
	
	// 버텍스의 절반 길이
	private Vector2 _verticeHalfLength;
	// UV의 시작 위치
	private Vector2 _uvStartPos;
	// UV의 절반 길이
	private Vector2 _uvHalfLength;

	// 메쉬의 스케일을 만드는데 참고되는 픽셀 길이
	private float interpolX = 0f;	
	private float interpolY = 0f;

	/// <summary>
	/// Last clamped fill in 0..1, written by UpdateGage and re-applied at the end of FinalAwake; it
	/// starts at 0, so a freshly built gage draws nothing.
	/// </summary>
	private float _curPercent;


	/// <summary>
	/// When BaseInitialize returns true the mesh is built at once; otherwise FinalAwake is only
	/// passed to it, and the arrays are just pre-allocated here.
	/// </summary>
	private void Awake()
	{
		if (BaseInitialize(FinalAwake))
		{
			FinalAwake();
		}
		else
		{
			// Gives Remake and UpdateGage 17-entry arrays to index even before FinalAwake has run;
			// FinalAwake later replaces both arrays with new ones.
			if (verticeVec == null)
			{
				verticeVec = new Vector3[17];
				uvVec = new Vector2[17];
				for (int i = 0; i < 17; i++)
				{
					verticeVec[i] = Vector3.zero;
					uvVec[i] = Vector2.zero;
				}
			}
		}

	}

	/// <summary>
	/// Reads the sprite rectangle and padding from the atlas when one is set, otherwise keeps the
	/// inherited spriteTopLeft and spriteSize, then builds the fan mesh and the cached lengths
	/// UpdateGage relies on.
	/// </summary>
	private void FinalAwake()
	{
		if (atlas)
		{
			UISpriteData spriteData = atlas.GetSprite(spriteName);
			spriteTopLeft.x = spriteData.x;
			spriteTopLeft.y = spriteData.y;
			spriteSize.x = spriteData.width;
			spriteSize.y = spriteData.height;

			// Half of this padding difference, scaled, offsets the fan centre; e.g. paddingLeft 4
			// and paddingRight 0 give interpolX 4 and shift every vertex 2 * scale.x pixels right
			// before multiplying by _pixelPerWorldUnit.
			interpolX = spriteData.paddingLeft - spriteData.paddingRight;
			interpolY = spriteData.paddingBottom - spriteData.paddingTop;
		}

		_mesh = new Mesh();
		_mesh.name = "SpriteMesh";

		// 버텍스와 트라이앵글을 만든다
		verticeVec = new Vector3[17]{
			new Vector3((interpolX * scale.x) * 0.5f, (interpolY * scale.y) * 0.5f) * _pixelPerWorldUnit,
			new Vector3((interpolX * scale.x) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit,
			new Vector3(((spriteSize.x * scale.x) + (interpolX * scale.x)) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit,
			new Vector3(((spriteSize.x * scale.x) + (interpolX * scale.x)) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit,
			new Vector3(((spriteSize.x * scale.x) + (interpolX * scale.x)) * 0.5f, (interpolY * scale.y) * 0.5f) * _pixelPerWorldUnit,
			new Vector3((spriteSize.x * scale.x) + (interpolX * scale.x), interpolY * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3((spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f,
			new Vector3((spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f,
			new Vector3(interpolX * scale.x, ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f,
			new Vector3(interpolX * scale.x, ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f,
			new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f,
			new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f,
			new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), interpolY * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), interpolY * scale.y) * _pixelPerWorldUnit * 0.5f,
			new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), (spriteSize.y * scale.y) + (interpolY * scale.y)) * _pixelPerWorldUnit * 0.5f,
			new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), (spriteSize.y * scale.y) + (interpolY * scale.y)) * _pixelPerWorldUnit * 0.5f,
			new Vector3((interpolX * scale.x) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit,
		};
		// Vertex 0 is the centre, and vertices 1 to 16 walk the rectangle clockwise from top
		// centre in pairs: 1-2 top centre to top right, 3-4 top right to right middle, and so on
		// to 15-16 top left to top centre. Each pair repeats the corner it shares with the
		// previous pair, so every triangle (0, 2i+1, 2i+2) owns its outer vertex and UpdateGage
		// can move it without disturbing its neighbours.
		_mesh.vertices = verticeVec;

		// 트라이앵글을 만든다
		_mesh.triangles = new int[]
		{
			0, 1, 2, 
			0, 3, 4,
			0, 5, 6,
			0, 7, 8,
			0, 9, 10,
			0, 11, 12,
			0, 13, 14,
			0, 15, 16
		};

		// 버텍스에 대응하는 UV의 좌표를 만든다
		uvVec = new Vector2[17]{
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * spriteTopLeft.y),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * spriteTopLeft.y),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * spriteTopLeft.y),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y)),
			new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)),
			new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)),
			new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * spriteTopLeft.y),
			new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * spriteTopLeft.y),
			new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * spriteTopLeft.y)
		};
		// UVs mirror the vertex layout over the sprite's atlas rectangle, and v is 1 minus pixel y
		// over texture height, so a smaller atlas y lands higher, matching vertex 1 at the top.
		// For example, a 64-pixel-wide sprite at x 128 in a 512-wide texture has its centre u at
		// (128 + 32) / 512 = 0.3125.
		_mesh.uv = uvVec;

		// 버텍스 컬러를 만든다(버텍스 0번만 빼고 나머지 반투명 효과)
		Color colorV = (isBlue) ? new Color(0.2f, 0.2f, 1f, 1f) : new Color(1f, 1f, 1f, 1f);
		// Vertex 0 is opaque and every outer vertex has alpha 0.5, so each triangle fades from the
		// centre outwards; isBlue swaps white for (0.2, 0.2, 1).
		Color colorT = (isBlue) ? new Color(0.2f, 0.2f, 1f, 0.5f) : new Color(1f, 1f, 1f, 0.5f);
		_mesh.colors = new Color[]{
			colorV, colorT,
			colorT, colorT,
			colorT, colorT,
			colorT, colorT,
			colorT, colorT,
			colorT, colorT,
			colorT, colorT,
			colorT, colorT,
			colorT
		};

		_mesh.Optimize();
		_mesh.RecalculateNormals();
		// Bounds come from the full rectangle; UpdateGage moves vertices only inside it and does
		// not recalculate them.
		_mesh.RecalculateBounds();
		// 메쉬 넣어주기
		_mf.sharedMesh = _mesh;

		// 버텍스 벡터의 절반 길이
		_verticeHalfLength = new Vector2(spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f;
		// UV벡터의 절반 길이
		_uvHalfLength = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x) - 1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f),
					1 - 1 / _texHeight * spriteTopLeft.y - (1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)));
		// UV벡터의 시작 위치
		_uvStartPos = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));

		// The cached lengths are half the scaled sprite size in world units and half the sprite
		// rectangle in UV, and _uvStartPos is the UV centre. UpdateGage measures every moved
		// vertex from these, so they must be set before this call.
		UpdateGage(_curPercent);
	}

	/// <summary>
	/// 이미지의 버텍스와 UV를 조정해서 게이지 형태로 바꾼다. 이 형태를 다시 원형으로 되돌리려면 다시 Remake를 한다.
	/// percent 1이 100%이다.
	/// 시계방향으로 그려진다.
	/// </summary>
	public void UpdateGage(float percent)
	{
		// Clamping keeps count within 0..8, the range the switches below handle.
		if (percent > 1f) percent = 1f;
		else if (percent < 0f) percent = 0f;

		_curPercent = percent;

		// 몇개의 면이 나와야 하나
		int count = Mathf.FloorToInt(percent / 0.125f);

		// Eighths fully covered, count being floor(percent / 0.125), e.g. 0.3 gives 2. Each one's
		// outer vertex 2i+2 is put back one half length from its partner 2i+1 along its edge, in
		// both position and UV, which undoes any collapse or partial placement left by an earlier
		// call.
		for (int i = 0; i < count; i++)
		{
			switch (i)
			{
				// Eighths 0 and 7 run along the top edge, so only x moves, rightwards from top
				// centre or from top left.
				case 0: case 7:
					verticeVec[(i + 1) * 2].x = verticeVec[((i + 1) * 2) - 1].x + _verticeHalfLength.x;
					uvVec[(i + 1) * 2].x = uvVec[((i + 1) * 2) - 1].x + _uvHalfLength.x;
					break;
				// Eighths 1 and 2 run down the right edge, reaching right middle and then bottom
				// right.
				case 1: case 2:
					verticeVec[(i + 1) * 2].y = verticeVec[((i + 1) * 2) - 1].y - _verticeHalfLength.y;
					uvVec[(i + 1) * 2].y = uvVec[((i + 1) * 2) - 1].y - _uvHalfLength.y;
					break;
				// Eighths 3 and 4 run leftwards along the bottom; 5 and 6 run up the left edge.
				case 3: case 4:
					verticeVec[(i + 1) * 2].x = verticeVec[((i + 1) * 2) - 1].x - _verticeHalfLength.x;
					uvVec[(i + 1) * 2].x = uvVec[((i + 1) * 2) - 1].x - _uvHalfLength.x;
					break;
				case 5: case 6:
					verticeVec[(i + 1) * 2].y = verticeVec[((i + 1) * 2) - 1].y + _verticeHalfLength.y;
					uvVec[(i + 1) * 2].y = uvVec[((i + 1) * 2) - 1].y + _uvHalfLength.y;
					break;
				default:
					break;
			}
		}

		// 예를 들어 percent가 0.125이면 8개중 1개의 면이 생성된다. 면의 버텍스 갯수는 2개씩이 늘기때문에
		// 1개로는 면이 만들어지지 않는다 선으로 생성되니까 선 뒤에 꼬리를 그리지 않도록해준다(count+1인 i가 나머지 선의 뒷꼬리가 이어지지 않게 해준다)
		for (int i = count + 1; i < 8; i++)
		{
			// Eighths after the partial one collapse their outer vertex onto its partner along the
			// moving axis; the other axis already matches, so the triangle has zero area. Starting
			// at count + 1 leaves eighth count to the switch below, so the two loops and the
			// switch together rewrite every outer vertex on each call.
			switch(i)
			{
				case 0: case 3: case 4: case 7:
					// 꼬리가 좀 꼬여있으니 꼬리가 선에 붙어 다니게 한다
					verticeVec[(i + 1) * 2].x = verticeVec[((i + 1) * 2) - 1].x;
					uvVec[(i + 1) * 2].x = uvVec[((i + 1) * 2) - 1].x;
					break;
				case 1: case 2: case 5: case 6:
					// 꼬리가 좀 꼬여있으니 꼬리가 선에 붙어 다니게 한다
					verticeVec[(i + 1) * 2].y = verticeVec[((i + 1) * 2) - 1].y;
					uvVec[(i + 1) * 2].y = uvVec[((i + 1) * 2) - 1].y;
					break;
			}
		}

		// 마지막 선을 조정해준다
		float radian = (percent % 0.125f) * Mathf.PI * 2;
		// The remainder within the current eighth becomes an angle below pi/4, so its tangent
		// stays under 1 and the vertex never passes the end of the edge. For 0.3, the remainder
		// 0.05 gives about 0.314 rad with a tan of about 0.325, and case 2 lowers vertex 6 by
		// 0.325 half heights below the centre. At percent 1, count 8 reaches default, and nothing
		// is partial.
		switch (count)
		{
			case 0:
				// Each case moves one vertex along its edge by tan(angle) times a half length,
				// measured from the centre offset by half the scaled padding; case 0 slides vertex
				// 2 right from top centre.
				float left = Mathf.Tan(radian) * (_verticeHalfLength.x);
				float uv = Mathf.Tan(radian) * _uvHalfLength.x;
				verticeVec[2].x = (interpolX * _pixelPerWorldUnit * scale.x) * 0.5f + left;
				uvVec[2].x = _uvStartPos.x + uv;
				break;

			// Odd cases start their eighth at a corner, so the base is the centre plus or minus a
			// half length; even cases start at an edge midpoint and use the centre coordinate
			// itself.
			case 1:
				left = Mathf.Tan(radian) * (_verticeHalfLength.y);
				uv = Mathf.Tan(radian) * _uvHalfLength.y;
				verticeVec[4].y = (interpolY * _pixelPerWorldUnit * scale.y) * 0.5f + (_verticeHalfLength.y) - left;
				uvVec[4].y = _uvStartPos.y + _uvHalfLength.y - uv;
				break;

			case 2:
				left = Mathf.Tan(radian) * (_verticeHalfLength.y);
				uv = Mathf.Tan(radian) * _uvHalfLength.y;
				verticeVec[6].y = (interpolY * _pixelPerWorldUnit * scale.y) * 0.5f - (left);
				uvVec[6].y = _uvStartPos.y - uv;
				break;

			case 3:
				left = Mathf.Tan(radian) * (_verticeHalfLength.x);
				uv = Mathf.Tan(radian) * _uvHalfLength.x;
				verticeVec[8].x = (interpolX * _pixelPerWorldUnit * scale.x) * 0.5f + (_verticeHalfLength.x) - left;
				uvVec[8].x = _uvStartPos.x + _uvHalfLength.x - uv;
				break;

			case 4:
				left = Mathf.Tan(radian) * (_verticeHalfLength.x);
				uv = Mathf.Tan(radian) * _uvHalfLength.x;
				verticeVec[10].x = (interpolX * _pixelPerWorldUnit * scale.x) * 0.5f - (left);
				uvVec[10].x = _uvStartPos.x - uv;
				break;

			case 5:
				left = Mathf.Tan(radian) * (_verticeHalfLength.y);
				uv = Mathf.Tan(radian) * _uvHalfLength.y;
				verticeVec[12].y = (interpolY * _pixelPerWorldUnit * scale.y) * 0.5f - (_verticeHalfLength.y) + left;
				uvVec[12].y = _uvStartPos.y - _uvHalfLength.y + uv;
				break;

			case 6:
				left = Mathf.Tan(radian) * (_verticeHalfLength.y);
				uv = Mathf.Tan(radian) * _uvHalfLength.y;
				verticeVec[14].y = (interpolY * _pixelPerWorldUnit * scale.y) * 0.5f + (left);
				uvVec[14].y = _uvStartPos.y + uv;
				break;

			case 7:
				left = Mathf.Tan(radian) * (_verticeHalfLength.x);
				uv = Mathf.Tan(radian) * _uvHalfLength.x;
				verticeVec[16].x = (interpolX * _pixelPerWorldUnit * scale.x) * 0.5f - _verticeHalfLength.x + left;
				uvVec[16].x = _uvStartPos.x - _uvHalfLength.x + uv;
				break;
			default:
				break;

		}

		// Only positions and UVs are re-uploaded; triangles, colours and bounds keep what was set
		// before.
		_mesh.vertices = verticeVec;
		_mesh.uv = uvVec;

	}

	/// <summary>
	/// Different sprite.
	/// </summary>
	public void RemakeSprite(string sname)
	{
		// Stored first so that Remake, run now or from the LoadAtlas callback, reads the new
		// sprite.
		spriteName = sname;

		if (atlas == null)
		{
			LoadAtlas(() => 
				{
					Remake();
				});
		}
		else
		{
			Remake();
		}
	}

	/// <summary>
	/// Recomputes the FinalAwake positions and UVs in place for spriteName, showing the whole
	/// sprite whatever _curPercent holds, and refreshes the cached lengths; it leaves triangles and
	/// colours untouched.
	/// </summary>
	private void Remake()
	{
		UISpriteData spriteData = atlas.GetSprite(spriteName);
		spriteTopLeft.x = spriteData.x;
		spriteTopLeft.y = spriteData.y;
		spriteSize.x = spriteData.width;
		spriteSize.y = spriteData.height;

		interpolX = spriteData.paddingLeft - spriteData.paddingRight;
		interpolY = spriteData.paddingBottom - spriteData.paddingTop;

		// 버텍스와 트라이앵글을 만든다
		verticeVec[0] = new Vector3((interpolX * scale.x) * 0.5f, (interpolY * scale.y) * 0.5f) * _pixelPerWorldUnit;
		verticeVec[1] = new Vector3((interpolX * scale.x) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit;
		verticeVec[2] = new Vector3(((spriteSize.x * scale.x) + (interpolX * scale.x)) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit;
		verticeVec[3] = new Vector3(((spriteSize.x * scale.x) + (interpolX * scale.x)) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit;
		verticeVec[4] = new Vector3(((spriteSize.x * scale.x) + (interpolX * scale.x)) * 0.5f, (interpolY * scale.y) * 0.5f) * _pixelPerWorldUnit;
		verticeVec[5] = new Vector3((spriteSize.x * scale.x) + (interpolX * scale.x), interpolY * scale.y) * _pixelPerWorldUnit * 0.5f;
		verticeVec[6] = new Vector3((spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f;
		verticeVec[7] = new Vector3((spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f;
		verticeVec[8] = new Vector3(interpolX * scale.x, ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f;
		verticeVec[9] = new Vector3(interpolX * scale.x, ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f;
		verticeVec[10] = new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f;
		verticeVec[11] = new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), ((-spriteSize.y * scale.y) + (interpolY * scale.y))) * _pixelPerWorldUnit * 0.5f;
		verticeVec[12] = new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), interpolY * scale.y) * _pixelPerWorldUnit * 0.5f;
		verticeVec[13] = new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), interpolY * scale.y) * _pixelPerWorldUnit * 0.5f;
		verticeVec[14] = new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), (spriteSize.y * scale.y) + (interpolY * scale.y)) * _pixelPerWorldUnit * 0.5f;
		verticeVec[15] = new Vector3((-spriteSize.x * scale.x) + (interpolX * scale.x), (spriteSize.y * scale.y) + (interpolY * scale.y)) * _pixelPerWorldUnit * 0.5f;
		verticeVec[16] = new Vector3((interpolX * scale.x) * 0.5f, ((spriteSize.y * scale.y) + (interpolY * scale.y)) * 0.5f) * _pixelPerWorldUnit;
		_mesh.vertices = verticeVec;

		// 버텍스에 대응하는 UV의 좌표를 만든다
		uvVec[0] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));
		uvVec[1] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * spriteTopLeft.y);
		uvVec[2] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * spriteTopLeft.y);
		uvVec[3] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * spriteTopLeft.y);
		uvVec[4] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));
		uvVec[5] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));
		uvVec[6] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y));
		uvVec[7] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y));
		uvVec[8] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y));
		uvVec[9] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y));
		uvVec[10] = new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y));
		uvVec[11] = new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y));
		uvVec[12] = new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));
		uvVec[13] = new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));
		uvVec[14] = new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * spriteTopLeft.y);
		uvVec[15] = new Vector2(1 / _texWidth * spriteTopLeft.x, 1 - 1 / _texHeight * spriteTopLeft.y);
		uvVec[16] = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * spriteTopLeft.y);
		_mesh.uv = uvVec;

		// 버텍스 벡터의 절반 길이
		_verticeHalfLength = new Vector2(spriteSize.x * scale.x, spriteSize.y * scale.y) * _pixelPerWorldUnit * 0.5f;
		// UV벡터의 절반 길이
		_uvHalfLength = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x) - 1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f),
					1 - 1 / _texHeight * spriteTopLeft.y - (1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f)));
		// UV벡터의 시작 위치
		_uvStartPos = new Vector2(1 / _texWidth * (spriteTopLeft.x + spriteSize.x * 0.5f), 1 - 1 / _texHeight * (spriteTopLeft.y + spriteSize.y * 0.5f));

	}

	/// <summary>
	/// 프로그레스바의 컬러를 조정한다.
	/// </summary>
	public Color MyColor
	{
		set
		{
			// One colour for all 17 vertices, replacing the opaque-centre and half-alpha edge
			// pattern; the value's own alpha applies everywhere.
			_mesh.colors = new Color[]{
				value, value,
				value, value,
				value, value,
				value, value,
				value, value,
				value, value,
				value, value,
				value, value,
				value
			};
		}
	}

}
