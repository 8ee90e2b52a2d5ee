/*
 * Plays a keyframed local-scale track on fixed ticks using MyAnimationBase's counters and
 * end-of-track options, including the ParallelManager return for base objects. OnEnable snaps to
 * keyframe 0 and primes segment 1. ThreadEnable does the same rewind but sends the first scale
 * through p_TfManager and takes the segment start from the array. FixedUpdate then interpolates,
 * snaps at each keyframe, and at the end loops or disposes of the object.
 */
using UnityEngine;

public sealed class LScaleAnimation : MyAnimationBase
{
	public Vector3[] localScale;

	private Vector3 lpUnit;

	private Vector3 startLocalScale;

	private float oneDivideNextFrame;

	public LScaleAnimation()
	{
	}

	private Vector3 easeInQuad(float value)
	{
		// Cubic curve: going from scale 1 to 2, it reaches 1.125 at t = 0.5.
		return this.startLocalScale + (this.localScale[this.pointer] - this.startLocalScale) * value * value * value;
	}

	private Vector3 easeOutQuad(float value)
	{
		Vector3 vector3 = this.startLocalScale;
		Vector3 target = this.localScale[this.pointer];
		float single = -value * (value - 2f);
		// t(2 - t) curve: going from scale 1 to 2, it reaches 1.75 at t = 0.5.
		return vector3 + (target - this.startLocalScale) * single;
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
			base._tf.localScale = this.localScale[this.pointer];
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
								Singleton<ParallelManager>.Instance.Push(base.gameObject.name, this._ob);
							}
							else
							{
								// A base object cannot be returned by its parent here, so this
								// case only logs an error.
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
					this.pointer = 0;
					this.fixedCount = 0;
					this.nextFrame = 0;
				}
			}
			else
			{
				this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
				this.oneDivideNextFrame = 1f / (float)this.nextFrame;
				this.startLocalScale = base._tf.localScale;
			}
		}
		else
		{
			switch (this.easeType[this.pointer])
			{
				case PosEaseType.Linear:
				{
					base._tf.localScale = this.linear(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseInCubic:
				{
					base._tf.localScale = this.easeInQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
				case PosEaseType.EaseOutCubic:
				{
					base._tf.localScale = this.easeOutQuad(this.oneDivideNextFrame * (float)this.fixedCount);
					break;
				}
			}
		}
		this.fixedCount++;
	}

	/// <summary>
	/// Public, so callers can rewind the track directly; it needs at least two keyframes and
	/// strictly rising frame values.
	/// </summary>
	public void OnEnable()
	{
		this.isFinished = false;
		this.pointer = 0;
		this.fixedCount = 0;
		this.nextFrame = 0;
		base._tf.localScale = this.localScale[this.pointer];
		this.pointer++;
		this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
		this.oneDivideNextFrame = 1f / (float)this.nextFrame;
		this.startLocalScale = base._tf.localScale;
	}

	private Vector3 linear(float value)
	{
		return this.startLocalScale + (this.localScale[this.pointer] - this.startLocalScale) * value;
	}

	public void ThreadEnable()
	{
		this.isFinished = false;
		this.pointer = 0;
		this.fixedCount = 0;
		this.nextFrame = 0;
		// With no p_TfManager instance, the first scale is not written at all, but the counters
		// still rewind.
		if (EmptySingleton<p_TfManager>.Instance != null)
		{
			EmptySingleton<p_TfManager>.Instance.LocalScale(base._tf, this.localScale[this.pointer]);
		}
		this.pointer++;
		this.nextFrame = this.frame[this.pointer] - this.frame[this.pointer - 1];
		this.oneDivideNextFrame = 1f / (float)this.nextFrame;
		// Taken from the array because this path never writes _tf itself.
		this.startLocalScale = this.localScale[this.pointer - 1];
	}
}
