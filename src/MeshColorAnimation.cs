/*
 * Fades the vertex color of a four-vertex sprite mesh along a keyframed color track on fixed
 * ticks. Every step puts one color into _curColor, copies it to all four slots of _colors and
 * assigns that array to the mesh. Start finds the mesh on SpriteBase or SpriteObjBase, and Unity
 * runs Start after the first OnEnable, so OnEnable skips the mesh write while the mesh is still
 * null. Keyframe stepping and end-of-track handling follow the other MyAnimationBase players.
 */
using UnityEngine;

public sealed class MeshColorAnimation : MyAnimationBase
{
	public Color[] color;

	private Color[] _colors;

	private Color _curColor;

	private Mesh _mesh;

	private Color startColor;

	private float oneDivideNextFrame;

	public MeshColorAnimation()
	{
	}

	private void Awake()
	{
		// Calls base.Awake explicitly so the base class's setup still runs alongside the color
		// buffer.
		base.Awake();
		// One entry per quad vertex; Mesh.colors must match the vertex count.
		this._colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
	}

	private Color easeInQuad(float value)
	{
		// Color math is per channel, alpha included: fading alpha from 1 to 0 gives 0.875 at t =
		// 0.5.
		return this.startColor + (this.color[this.pointer] - this.startColor) * value * value * value;
	}

	private Color easeOutQuad(float value)
	{
		Color color = this.startColor;
		Color targetColor = this.color[this.pointer];
		float single = -value * (value - 2f);
		return color + (targetColor - this.startColor) * single;
	}

	private void FixedUpdate()
	{
		if (this.isFinished)
		{
			return;
		}
		if (this.fixedCount >= this.nextFrame)
		{
			this.fixedCount = 0;
			this._curColor = this.color[this.pointer];
			for (int i = 0; i < 4; i++)
			{
				this._colors[i] = this._curColor;
			}
			this._mesh.colors = this._colors;
			this.pointer++;
			if (this.pointer >= (int)this.frame.Length)
			{
				if (!this.isLoop)
				{
					this.isFinished = true;
					if (this.isDestroy)
					{
						if (this.isPushToObjectPool)
						{
							if (!this.isParentDestroy)
							{
								ObjectPoolManager.Push(base.gameObject.name, base.gameObject);
							}
							else
							{
								ObjectPoolManager.Push(base._tf.parent.gameObject.name, base._tf.parent.gameObject);
							}
						}
						else if (this.isParentDestroy)
						{
							base._tf.parent.gameObject.SetActive(false);
						}
						else
						{
							base.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					this.pointer = 0;
					this.fixedCount = 0;
					this.nextFrame = 0;
				}
			}
			else
			{
				this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
				this.oneDivideNextFrame = 1f / (float)this.nextFrame;
				// The next segment starts from the keyframe color just written to the mesh.
				this.startColor = this._curColor;
			}
		}
		else
		{
			switch (this.easeType[this.pointer])
			{
				case PosEaseType.Linear:
				{
					this._curColor = this.linear(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseInCubic:
				{
					this._curColor = this.easeInQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseOutCubic:
				{
					this._curColor = this.easeOutQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
			}
			for (int j = 0; j < 4; j++)
			{
				this._colors[j] = this._curColor;
			}
			this._mesh.colors = this._colors;
		}
		this.fixedCount++;
	}

	private Color linear(float value)
	{
		return this.startColor + (this.color[this.pointer] - this.startColor) * value;
	}

	private void OnEnable()
	{
		this.isFinished = false;
		this.pointer = 0;
		this.fixedCount = 0;
		this.nextFrame = 0;
		this._curColor = this.color[this.pointer];
		for (int i = 0; i < 4; i++)
		{
			this._colors[i] = this._curColor;
		}
		if (this._mesh != null)
		{
			this._mesh.colors = this._colors;
		}
		this.pointer++;
		this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
		this.oneDivideNextFrame = 1f / (float)this.nextFrame;
		this.startColor = this._curColor;
	}

	private void Start()
	{
		SpriteBase component = base.gameObject.GetComponent<SpriteBase>();
		if (component != null)
		{
			this._mesh = component._mesh;
		}
		else
		{
			// Falls back to SpriteObjBase, so the object needs one of the two sprite components.
			this._mesh = base.gameObject.GetComponent<SpriteObjBase>()._mesh;
		}
		// A mesh with fewer than four vertices gets four at the origin plus matching UVs, so the
		// four-entry color array fits.
		if (this._mesh.vertices.Length < 4)
		{
			this._mesh.vertices = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
			this._mesh.uv = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
		}
	}
}
