/*
 * Self-contained copy of the mesh color player, stepped in Update once per rendered frame and
 * still advancing while Time.timeScale is 0. Awake caches the transform and builds the four-slot
 * color buffer. Start fetches the mesh after the first OnEnable, which is why OnEnable checks for
 * null. Start does not pad the mesh, so the mesh must already have four vertices for the four
 * colors to be accepted.
 */
using UnityEngine;

public class MeshColorAnimation_Ignore : MonoBehaviour
{
	public bool isParentDestroy;

	public bool isPushToObjectPool;

	public bool isDestroy;

	public bool isLoop;

	public int[] frame;

	public Color[] color;

	public PosEaseType[] easeType;

	private bool isFinished;

	private int pointer;

	private int fixedCount;

	private int nextFrame;

	/// <summary>
	/// Reused on every step instead of allocating a new array per update.
	/// </summary>
	private Color[] _colors;

	private Color _curColor;

	private Mesh _mesh;

	private Transform _tf;

	private Color startColor;

	private float oneDivideNextFrame;

	public MeshColorAnimation_Ignore()
	{
	}

	private void Awake()
	{
		this._tf = base.gameObject.GetComponent<Transform>();
		this._colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
	}

	private Color easeInQuad(float value)
	{
		return this.startColor + (this.color[this.pointer] - this.startColor) * value * value * value;
	}

	private Color easeOutQuad(float value)
	{
		Color color = this.startColor;
		Color targetColor = this.color[this.pointer];
		float single = -value * (value - 2f);
		// t(2 - t) blend: red going from 0 to 1 reaches 0.75 at t = 0.5.
		return color + (targetColor - this.startColor) * single;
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
			this._mesh = base.gameObject.GetComponent<SpriteObjBase>()._mesh;
		}
	}

	private void Update()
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
			// The snap writes the exact keyframe color, which also becomes startColor of the next
			// segment.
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
								// With isParentDestroy, the parent, keyed by its own name, goes to
								// the pool instead of this object.
								ObjectPoolManager.Push(this._tf.parent.gameObject.name, this._tf.parent.gameObject);
							}
						}
						else if (this.isParentDestroy)
						{
							this._tf.parent.gameObject.SetActive(false);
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
					// A looping track snaps back to color[0] on the frame after the last keyframe.
					this.nextFrame = 0;
				}
			}
			else
			{
				this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
				this.oneDivideNextFrame = 1f / (float)this.nextFrame;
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
			// This mesh write covers only the blend branch; snap frames write inside the branch
			// above.
			this._mesh.colors = this._colors;
		}
		this.fixedCount++;
	}
}
