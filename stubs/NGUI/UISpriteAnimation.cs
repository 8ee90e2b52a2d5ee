// Stand-in for NGUI's UISpriteAnimation: plays the sprites of the UISprite's atlas whose names start
// with namePrefix, in name order, one after another at framesPerSecond (unscaled time), looping.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	// Inspector data.
	public int framesPerSecond = 30;
	public bool loop = true;
	[SerializeField] string mPrefix = "";

	UISprite mSprite;
	readonly List<string> mNames = new List<string>();
	int mIndex = 0;
	float mDelta = 0f;

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix == value) return;
			mPrefix = value;
			RebuildSpriteList();
		}
	}

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (mNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.unscaledDeltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mNames.Count)
			{
				if (!loop) { mIndex = mNames.Count - 1; enabled = false; break; }
				mIndex = 0;
			}
		}
		mSprite.spriteName = mNames[mIndex];
	}

	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mNames.Clear();
		mIndex = 0;
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData sd in mSprite.atlas.spriteList)
			if (sd != null && sd.name.StartsWith(mPrefix ?? "")) mNames.Add(sd.name);
		mNames.Sort(System.StringComparer.Ordinal);
		if (mNames.Count > 0) mSprite.spriteName = mNames[0];
	}
}
