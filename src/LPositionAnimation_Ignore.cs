/*
 * Runs the same keyframed local-position track as LPositionAnimation but keeps every field itself
 * and steps in Update. Frame counts are therefore rendered frames, not physics ticks, and the
 * track keeps advancing while Time.timeScale is 0. Awake caches the transform before the first
 * OnEnable writes through it. A finished non-looping track pushes this object or its parent to
 * ObjectPoolManager or deactivates it, with no ParallelManager branch.
 */
using UnityEngine;

public class LPositionAnimation_Ignore : MonoBehaviour
{
	public bool isParentDestroy;

	public bool isPushToObjectPool;

	public bool isDestroy;

	public bool isLoop;

	public bool isUseGravity;

	public float startGravityForce;

	public float gravityForce;

	public float max_GravityForce;

	[HideInInspector]
	public float _gravity;

	[HideInInspector]
	public float _totalGravityValue;

	/// <summary>
	/// Keyframe times in frames; they must rise strictly, since equal neighbours make a segment of
	/// length 0.
	/// </summary>
	public int[] frame;

	public Vector3[] localPos;

	/// <summary>
	/// Curve for the segment ending at each keyframe; easeType[0] is not read, because pointer is
	/// at least 1 whenever a segment interpolates.
	/// </summary>
	public PosEaseType[] easeType;

	[HideInInspector]
	public bool isFinished;

	[HideInInspector]
	public int pointer;

	[HideInInspector]
	public int fixedCount;

	[HideInInspector]
	public int nextFrame;

	private Transform _tf;

	[HideInInspector]
	public Vector3 lpUnit;

	[HideInInspector]
	public Vector3 startLocalPos;

	[HideInInspector]
	public float oneDivideNextFrame;

	public LPositionAnimation_Ignore()
	{
	}

	private void Awake()
	{
		this._tf = base.gameObject.GetComponent<Transform>();
	}

	private Vector3 easeInQuad(float value)
	{
		return this.startLocalPos + (this.localPos[this.pointer] - this.startLocalPos) * value * value * value;
	}

	private Vector3 easeOutQuad(float value)
	{
		Vector3 vector3 = this.startLocalPos;
		Vector3 target = this.localPos[this.pointer];
		float single = -value * (value - 2f);
		return vector3 + (target - this.startLocalPos) * single;
	}

	private void OnDisable()
	{
	}

	private void OnEnable()
	{
		if (this.localPos == null)
		{
			return;
		}
		this.isFinished = false;
		this.pointer = 0;
		this.nextFrame = 0;
		this._tf.localPosition = this.localPos[this.pointer];
		this.fixedCount = 0;
		this.pointer++;
		// Needs at least two keyframes; segment 1 lasts frame[1] - frame[0] frames, for example 10
		// for {0, 10, 30}.
		this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
		this.oneDivideNextFrame = 1f / (float)this.nextFrame;
		this.startLocalPos = this._tf.localPosition;
		if (this.isUseGravity)
		{
			this._gravity = 0f;
			this._totalGravityValue = this.startGravityForce;
		}
	}

	private Vector3 linear(float value)
	{
		return this.startLocalPos + (this.localPos[this.pointer] - this.startLocalPos) * value;
	}

	private void Update()
	{
		if (this.isFinished)
		{
			return;
		}
		// With {0, 10, 30}, frames with counts 0 to 9 interpolate toward keyframe 1, count 10
		// snaps to it, and the 20-frame segment toward keyframe 2 begins.
		if (this.fixedCount >= this.nextFrame)
		{
			this.fixedCount = 0;
			this._tf.localPosition = this.localPos[this.pointer];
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
					this.pointer = 0;
					this.fixedCount = 0;
					this.nextFrame = 0;
					if (this.isUseGravity)
					{
						this._gravity = 0f;
						this._totalGravityValue = this.startGravityForce;
					}
				}
			}
			else
			{
				this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
				this.oneDivideNextFrame = 1f / (float)this.nextFrame;
				// Read back right after the snap, so it equals localPos[pointer - 1].
				this.startLocalPos = this._tf.localPosition;
			}
		}
		else
		{
			switch (this.easeType[this.pointer])
			{
				case PosEaseType.Linear:
				{
					this._tf.localPosition = this.linear(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseInCubic:
				{
					this._tf.localPosition = this.easeInQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseOutCubic:
				{
					this._tf.localPosition = this.easeOutQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
			}
		}
		this.fixedCount++;
		if (this.isUseGravity)
		{
			// The shift grows each frame by a step that itself grows by gravityForce up to
			// max_GravityForce, and the next curve write undoes it.
			this._tf.position = this._tf.position + Vector3.down * this._totalGravityValue;
			this._gravity = this._gravity + this.gravityForce;
			if (this._gravity > this.max_GravityForce)
			{
				this._gravity = this.max_GravityForce;
			}
			this._totalGravityValue = this._totalGravityValue + this._gravity;
		}
	}
}
