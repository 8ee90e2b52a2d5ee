/*
 * Plays a keyframed local Euler-angle track on fixed ticks, using MyAnimationBase's counters and
 * end-of-track options. OnEnable only rewinds, so the first FixedUpdate does the snap to keyframe
 * 0 and primes the first segment.
 */
using UnityEngine;

public sealed class LRotationAnimation : MyAnimationBase
{
	public Vector3[] localEulerAngle;

	private Vector3 lpUnit;

	private Vector3 startLocalEulerAngle;

	private float oneDivideNextFrame;

	public LRotationAnimation()
	{
	}

	private Vector3 easeInQuad(float value)
	{
		// Angles blend per component, so a y keyframe pair of 0 and 360 spins a full turn rather
		// than staying put.
		return this.startLocalEulerAngle + (this.localEulerAngle[this.pointer] - this.startLocalEulerAngle) * value * value * value;
	}

	private Vector3 easeOutQuad(float value)
	{
		Vector3 vector3 = this.startLocalEulerAngle;
		Vector3 target = this.localEulerAngle[this.pointer];
		float single = -value * (value - 2f);
		return vector3 + (target - this.startLocalEulerAngle) * single;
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
			// Each keyframe is written exactly, so rounding in the curves does not carry into the
			// next segment.
			base._tf.localEulerAngles = this.localEulerAngle[this.pointer];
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
					// Same rewind as OnEnable: the next tick snaps back to keyframe 0.
					this.pointer = 0;
					this.fixedCount = 0;
					this.nextFrame = 0;
				}
			}
			else
			{
				this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
				this.oneDivideNextFrame = 1f / (float)this.nextFrame;
				// The start comes from the array, not the transform, whose localEulerAngles reads
				// back in 0 to 360; a keyframe of -90 therefore blends from -90, not 270.
				this.startLocalEulerAngle = this.localEulerAngle[this.pointer - 1];
			}
		}
		else
		{
			switch (this.easeType[this.pointer])
			{
				case PosEaseType.Linear:
				{
					base._tf.localEulerAngles = this.linear(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseInCubic:
				{
					base._tf.localEulerAngles = this.easeInQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseOutCubic:
				{
					base._tf.localEulerAngles = this.easeOutQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
			}
		}
		this.fixedCount++;
	}

	private void OnEnable()
	{
		this.isFinished = false;
		this.pointer = 0;
		this.fixedCount = 0;
		// With fixedCount and nextFrame both 0, the first tick takes the snap branch.
		this.nextFrame = 0;
	}

	private Vector3 linear(float value)
	{
		return this.startLocalEulerAngle + (this.localEulerAngle[this.pointer] - this.startLocalEulerAngle) * value;
	}
}
