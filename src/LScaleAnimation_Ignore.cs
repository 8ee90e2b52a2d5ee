/*
 * Self-contained copy of the local-scale player, stepped in Update once per rendered frame, so
 * timing follows frame rate and keeps advancing while Time.timeScale is 0. Awake caches the
 * transform that OnEnable then uses to snap to localScale[0]. A finished non-looping track with
 * isDestroy pushes this object or its parent to ObjectPoolManager, or deactivates one of them.
 */
using UnityEngine;

public class LScaleAnimation_Ignore : MonoBehaviour
{
	public bool isParentDestroy;

	public bool isPushToObjectPool;

	public bool isDestroy;

	public bool isLoop;

	public int[] frame;

	public Vector3[] localScale;

	public PosEaseType[] easeType;

	private bool isFinished;

	/// <summary>
	/// Index of the keyframe being approached; interpolation reads localScale[pointer] and
	/// easeType[pointer].
	/// </summary>
	private int pointer;

	/// <summary>
	/// Frames spent in the current segment, compared against nextFrame to choose between blending
	/// and snapping.
	/// </summary>
	private int fixedCount;

	private int nextFrame;

	private Transform _tf;

	private Vector3 lpUnit;

	private Vector3 startLocalScale;

	private float oneDivideNextFrame;

	public LScaleAnimation_Ignore()
	{
	}

	private void Awake()
	{
		this._tf = base.gameObject.GetComponent<Transform>();
	}

	private Vector3 easeInQuad(float value)
	{
		return this.startLocalScale + (this.localScale[this.pointer] - this.startLocalScale) * value * value * value;
	}

	private Vector3 easeOutQuad(float value)
	{
		Vector3 vector3 = this.startLocalScale;
		Vector3 target = this.localScale[this.pointer];
		float single = -value * (value - 2f);
		return vector3 + (target - this.startLocalScale) * single;
	}

	private void OnEnable()
	{
		this.isFinished = false;
		this.pointer = 0;
		this.fixedCount = 0;
		this.nextFrame = 0;
		this._tf.localScale = this.localScale[this.pointer];
		this.pointer++;
		this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
		// If frame[1] equals frame[0], nextFrame is 0 and this becomes infinity.
		this.oneDivideNextFrame = 1f / (float)this.nextFrame;
		this.startLocalScale = this._tf.localScale;
	}

	private Vector3 linear(float value)
	{
		return this.startLocalScale + (this.localScale[this.pointer] - this.startLocalScale) * value;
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
			this._tf.localScale = this.localScale[this.pointer];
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
					// After the rewind the next frame snaps to localScale[0], so a loop shows the
					// last and first keyframes on consecutive frames.
					this.pointer = 0;
					this.fixedCount = 0;
					this.nextFrame = 0;
				}
			}
			else
			{
				this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
				this.oneDivideNextFrame = 1f / (float)this.nextFrame;
				this.startLocalScale = this._tf.localScale;
			}
		}
		else
		{
			switch (this.easeType[this.pointer])
			{
				case PosEaseType.Linear:
				{
					// t is fixedCount / nextFrame; in a 4-frame segment it steps through 0.25, 0.5
					// and 0.75.
					this._tf.localScale = this.linear(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseInCubic:
				{
					this._tf.localScale = this.easeInQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseOutCubic:
				{
					this._tf.localScale = this.easeOutQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
			}
		}
		this.fixedCount++;
	}
}
