// Stand-in for NGUI's UITweener: the base of the tweens. While enabled, each Update moves its
// factor from 0 to 1 over `duration` seconds after `delay` (unscaled time unless ignoreTimeScale
// is off, so interface tweens go on while the game is paused) and hands it to the tween. Style
// Once stops at the end and disables the tween; Loop starts again; PingPong turns back.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	// Inspector data.
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;

	float mFactor = 0f;
	int mDirection = 1;
	bool mStarted = false;
	float mStartTime = 0f;

	void Update()
	{
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
		}

		if (style == Style.Once && (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = mFactor >= 1f ? 1f : 0f;
			OnUpdate(mFactor);
			enabled = false;
		}
		else OnUpdate(mFactor);
	}

	/// <summary>Plays from where it is towards the end.</summary>
	public void PlayForward()
	{
		mDirection = 1;
		enabled = true;
		Update();
	}

	/// <summary>Goes back to the start of the current direction; the delay counts again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0 ? 1f : 0f;
		OnUpdate(mFactor);
	}

	/// <summary>Applies the tween at factor 0 (from) to 1 (to).</summary>
	protected abstract void OnUpdate(float factor);
}
