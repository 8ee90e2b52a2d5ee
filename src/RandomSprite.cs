/*
 * Shows one of several numbered atlas sprites on a single quad and picks a new one each time the
 * object is enabled. FinalAwake precomputes a vertex and UV set for each variant named spriteName
 * followed by 0 to count - 1, each with its own random uniform scale and one of three anchor
 * layouts, and displays variant 0. OnEnable then swaps in a randomly chosen set.
 */
using UnityEngine;

public sealed class RandomSprite : SpriteBase
{
	private const string s_PlayAnimation = "PlayAnimation";
	public float minSize;			// 스프라이트의 scale을 변경하고싶을 때 최소의 scale의 값
	public float maxSize;			// 스프라이트의 scale을 변경하고싶을 때 최대의 scale의 값
	public int count;				// 몇개의 스프라이트가 있나

	private Vector2[][] uvVector;
	private Vector3[][] verticeVector;

	/// <summary>
	/// Set only after the per-variant arrays exist; OnEnable does nothing until then.
	/// </summary>
	private bool _isAwaked;


	private void Awake()
	{
		_isAwaked = false;
		if (BaseInitialize(FinalAwake))
		{
			FinalAwake();
		}
	}

	private void FinalAwake()
	{
		if (atlas)
		{
			uvVector = new Vector2[count][];
			verticeVector = new Vector3[count][];
			Vector3 vec = new Vector3();
			Vector3 size = new Vector3();
			{
				UISpriteData spriteData;
				for (int i = 0; i < count; i++)
				{
					// x, y, texCoord
					scale = Vector2.one * Random.Range(minSize, maxSize);	// 스킬일 경우 
					spriteData = atlas.GetSprite(spriteName + i);
					vec.x = spriteData.x;
					vec.y = spriteData.y;
					size.x = spriteData.width;
					size.y = spriteData.height;

					// The triangles 0,1,3 and 0,3,2 below rely on this corner order.
					uvVector[i] = new Vector2[]
					{
						new Vector2(1 / _texWidth * vec.x, 1 - 1 / _texHeight * (vec.y + size.y)),	// 왼쪽아래
						new Vector2(1 / _texWidth * vec.x, 1 - 1 / _texHeight * vec.y),				// 왼쪽 위
						new Vector2(1 / _texWidth * (vec.x + size.x), 1 - 1 / _texHeight * (vec.y + size.y)),		// 오른쪽 아래
						new Vector2(1 / _texWidth * (vec.x + size.x), 1 - 1 / _texHeight * vec.y),		// 오른쪽 위
					};

					float interpolX = spriteData.paddingLeft - spriteData.paddingRight;
					float interpolY = spriteData.paddingBottom - spriteData.paddingTop;

					// MiddleCenter centres the quad and shifts it by half the scaled padding.
					// MiddleRight puts its right edge, and BottomCenter its bottom edge, at the
					// full padding offset. Other orientations leave this variant's vertices unset.
					if (spriteOrientation == SpriteOrientation.MiddleCenter)
						verticeVector[i] = new Vector3[]
						{
							new Vector3(-size.x * scale.x * 0.5f + (interpolX * scale.x * 0.5f), -size.y * scale.y * 0.5f + (interpolY * scale.y * 0.5f)) * _pixelPerWorldUnit,
							new Vector3(-size.x * scale.x * 0.5f + (interpolX * scale.x * 0.5f), size.y * scale.y * 0.5f + (interpolY * scale.y * 0.5f)) * _pixelPerWorldUnit,
							new Vector3(size.x * scale.x * 0.5f + (interpolX * scale.x * 0.5f), -size.y * scale.y * 0.5f + (interpolY * scale.y * 0.5f)) * _pixelPerWorldUnit,
							new Vector3(size.x * scale.x * 0.5f + (interpolX * scale.x * 0.5f), size.y * scale.y * 0.5f + (interpolY * scale.y * 0.5f)) * _pixelPerWorldUnit,
						};
					else if (spriteOrientation == SpriteOrientation.MiddleRight)
						verticeVector[i] = new Vector3[]
						{
							new Vector3(-size.x * scale.x + (interpolX * scale.x), -size.y * scale.y * 0.5f + (interpolY * scale.y)) * _pixelPerWorldUnit,
							new Vector3(-size.x * scale.x + (interpolX * scale.x), size.y * scale.y * 0.5f + (interpolY * scale.y)) * _pixelPerWorldUnit,
							new Vector3(0 + (interpolX * scale.x), -size.y * scale.y * 0.5f + (interpolY * scale.y)) * _pixelPerWorldUnit,
							new Vector3(0 + (interpolX * scale.x), size.y * scale.y * 0.5f + (interpolY * scale.y)) * _pixelPerWorldUnit,
						};
					else if (spriteOrientation == SpriteOrientation.BottomCenter)
						verticeVector[i] = new Vector3[]
						{
							new Vector3(-size.x * 0.5f * scale.x + (interpolX * scale.x), (interpolY * scale.y)) * _pixelPerWorldUnit,
							new Vector3(-size.x * 0.5f * scale.x + (interpolX * scale.x), size.y * scale.y + (interpolY * scale.y)) * _pixelPerWorldUnit,
							new Vector3(size.x * 0.5f * scale.x + (interpolX * scale.x), (interpolY * scale.y)) * _pixelPerWorldUnit,
							new Vector3(size.x * 0.5f * scale.x + (interpolX * scale.x), size.y * scale.y + (interpolY * scale.y)) * _pixelPerWorldUnit,
						};
				}
			}

		}

		_mesh.vertices = verticeVector[0];
		_mesh.triangles = new[] { 0, 1, 3, 0, 3, 2 };
		_mesh.uv = uvVector[0];

		_mesh.Optimize();
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();

		_mf.sharedMesh = _mesh;

		_isAwaked = true;
	}

	/// <summary>
	/// 스킬 이펙트를 뿌릴 때 랜덤스프라이트만을 사용해 이처럼 랜덤하게 나오게할 수 있다.
	/// </summary>
	private void OnEnable()
	{
		if (!_isAwaked)
			return;

		// Integer Random.Range excludes the upper bound, so num runs from 0 to count - 1, and the
		// null checks skip a variant with no vertices. Unity calls OnEnable right after Awake, so
		// when FinalAwake ran at once, the first enable already replaces variant 0.
		int num = Random.Range(0, count);

		if (_mesh != null && verticeVector != null && verticeVector[num] != null)
		{
			_mesh.vertices = verticeVector[num];
			_mesh.uv = uvVector[num];
			_mesh.RecalculateBounds();
		}
	}

}
