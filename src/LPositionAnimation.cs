/*
 * Plays a keyframed local-position track on fixed ticks and can add a world-space fall on top.
 * frame holds keyframe tick numbers, localPos the position at each keyframe and easeType the curve
 * of the segment ending there, while pointer, fixedCount, nextFrame and the end-of-track options
 * come from MyAnimationBase. OnEnable snaps to keyframe 0 and primes segment 1. FixedUpdate then
 * interpolates, snaps at each keyframe, and at the end loops, hides or pools the object.
 */
using UnityEngine;

public sealed class LPositionAnimation : MyAnimationBase
{
	public bool isUseGravity;

	public float startGravityForce;

	public float gravityForce;

	public float max_GravityForce;

	[HideInInspector]
	public float _gravity;

	[HideInInspector]
	public float _totalGravityValue;

	public Vector3[] localPos;

	[HideInInspector]
	public Vector3 lpUnit;

	[HideInInspector]
	public Vector3 startLocalPos;

	[HideInInspector]
	public float oneDivideNextFrame;

	public LPositionAnimation()
	{
	}

	private Vector3 easeInQuad(float value)
	{
		// Progress is cubed, so at t = 0.5 only 12.5% of the segment is covered.
		return this.startLocalPos + (this.localPos[this.pointer] - this.startLocalPos) * value * value * value;
	}

	private Vector3 easeOutQuad(float value)
	{
		Vector3 vector3 = this.startLocalPos;
		Vector3 target = this.localPos[this.pointer];
		// t(2 - t) front-loads the motion: at t = 0.5, 75% of the segment is covered.
		float single = -value * (value - 2f);
		return vector3 + (target - this.startLocalPos) * single;
	}

	private void FixedUpdate()
	{
		if (this.isFinished)
		{
			return;
		}
		// Once fixedCount reaches the segment length the exact keyframe is written, so the
		// interpolation never has to land on t = 1.
		if (this.fixedCount >= this.nextFrame)
		{
			this.fixedCount = 0;
			base._tf.localPosition = this.localPos[this.pointer];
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
							if (!this.isBaseObj)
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
							else if (!this.isParentDestroy)
							{
								// Base objects go back through ParallelManager with _ob; this path
								// has no parent variant and only logs.
								Singleton<ParallelManager>.Instance.Push(base.gameObject.name, this._ob);
							}
							else
							{
								Debug.LogError("Error! Parent");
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
					// nextFrame 0 sends the next tick straight to the snap branch, which rewrites
					// keyframe 0 and rebuilds segment 1.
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
				this.startLocalPos = base._tf.localPosition;
			}
		}
		else
		{
			switch (this.easeType[this.pointer])
			{
				case PosEaseType.Linear:
				{
					base._tf.localPosition = this.linear(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseInCubic:
				{
					base._tf.localPosition = this.easeInQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseOutCubic:
				{
					base._tf.localPosition = this.easeOutQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
			}
		}
		this.fixedCount++;
		if (this.isUseGravity)
		{
			// The next curve write replaces this shift, so the object sits _totalGravityValue
			// below its curve point; with start 0, force 0.1 and max 0.2 that offset runs 0, 0.1,
			// 0.3, 0.5, 0.7.
			base._tf.position = base._tf.position + Vector3.down * this._totalGravityValue;
			this._gravity = this._gravity + this.gravityForce;
			if (this._gravity > this.max_GravityForce)
			{
				this._gravity = this.max_GravityForce;
			}
			this._totalGravityValue = this._totalGravityValue + this._gravity;
		}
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
		base._tf.localPosition = this.localPos[this.pointer];
		this.fixedCount = 0;
		this.pointer++;
		this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
		this.oneDivideNextFrame = 1f / (float)this.nextFrame;
		this.startLocalPos = base._tf.localPosition;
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
}
