using System;
using UnityEngine;

/// <summary>
/// Nine-sliced quad for panels, ropes and arrows that are stretched: the sprite's border (from the
/// atlas) keeps its pixel size at the edges and corners, and only the middle stretches with
/// scale. Anchored by spriteOrientation like the other sprites.
/// </summary>
public sealed class SlicedSprite : SpriteBase
{
	public void Awake()
	{
		if (BaseInitialize(new Action(FinalAwake)))
		{
			FinalAwake();
		}
	}

	private void FinalAwake()
	{
		float borderL = 0f, borderR = 0f, borderT = 0f, borderB = 0f;
		if (atlas)
		{
			UISpriteData sprite = atlas.GetSprite(spriteName);
			spriteTopLeft.x = sprite.x;
			spriteTopLeft.y = sprite.y;
			spriteSize.x = sprite.width;
			spriteSize.y = sprite.height;
			borderL = sprite.borderLeft;
			borderR = sprite.borderRight;
			borderT = sprite.borderTop;
			borderB = sprite.borderBottom;
		}

		float width = spriteSize.x * scale.x;
		float height = spriteSize.y * scale.y;
		// A sprite shrunk below its borders squeezes the borders instead of overlapping them.
		if (borderL + borderR > width && borderL + borderR > 0f)
		{
			float k = width / (borderL + borderR);
			borderL *= k;
			borderR *= k;
		}
		if (borderT + borderB > height && borderT + borderB > 0f)
		{
			float k = height / (borderT + borderB);
			borderT *= k;
			borderB *= k;
		}

		// Bottom-left corner of the quad relative to the pivot.
		float left, bottom;
		switch (spriteOrientation)
		{
			case SpriteOrientation.TopLeft: left = 0f; bottom = -height; break;
			case SpriteOrientation.TopCenter: left = -width * 0.5f; bottom = -height; break;
			case SpriteOrientation.MiddleRight: left = -width; bottom = -height * 0.5f; break;
			case SpriteOrientation.BottomCenter: left = -width * 0.5f; bottom = 0f; break;
			case SpriteOrientation.MiddleLeft: left = 0f; bottom = -height * 0.5f; break;
			default: left = -width * 0.5f; bottom = -height * 0.5f; break;
		}

		float[] xs = { left, left + borderL, left + width - borderR, left + width };
		float[] ys = { bottom, bottom + borderB, bottom + height - borderT, bottom + height };
		float[] us = { spriteTopLeft.x, spriteTopLeft.x + borderL, spriteTopLeft.x + spriteSize.x - borderR, spriteTopLeft.x + spriteSize.x };
		float[] vs = { spriteTopLeft.y + spriteSize.y, spriteTopLeft.y + spriteSize.y - borderB, spriteTopLeft.y + borderT, spriteTopLeft.y };

		Vector3[] vertices = new Vector3[16];
		Vector2[] uv = new Vector2[16];
		for (int row = 0; row < 4; row++)
		{
			for (int col = 0; col < 4; col++)
			{
				vertices[row * 4 + col] = new Vector3(xs[col], ys[row]) * _pixelPerWorldUnit;
				uv[row * 4 + col] = new Vector2(1.0f / _texWidth * us[col], 1.0f - 1.0f / _texHeight * vs[row]);
			}
		}

		int[] triangles = new int[54];
		int t = 0;
		for (int row = 0; row < 3; row++)
		{
			for (int col = 0; col < 3; col++)
			{
				int i = row * 4 + col;
				triangles[t++] = i; triangles[t++] = i + 4; triangles[t++] = i + 5;
				triangles[t++] = i; triangles[t++] = i + 5; triangles[t++] = i + 1;
			}
		}

		_mesh.vertices = vertices;
		_mesh.triangles = triangles;
		_mesh.uv = uv;
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
		_mf.sharedMesh = _mesh;
	}

	public override void Refresh()
	{
		Awake();
	}

	/// <summary>
	/// Setting the scale rebuilds the mesh at the new size.
	/// </summary>
	public Vector2 Scale
	{
		get { return scale; }
		set
		{
			scale = value;
			Awake();
		}
	}
}
