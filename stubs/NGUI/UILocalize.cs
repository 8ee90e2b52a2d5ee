// Stand-in for NGUI's UILocalize: puts the localized text of its key into the UILabel beside it
// when it starts, when it is enabled again, when its key changes and when the language or the
// tables change.
using System.Collections.Generic;
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	static readonly List<UILocalize> mActive = new List<UILocalize>();

	[SerializeField] string mKey;
	bool mStarted;

	public string key
	{
		get { return mKey; }
		set
		{
			mKey = value;
			if (mStarted && isActiveAndEnabled) OnLocalize();
		}
	}

	void OnEnable()
	{
		mActive.Add(this);
		if (mStarted) OnLocalize();
	}

	void OnDisable()
	{
		mActive.Remove(this);
	}

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		// With no key set, the label's own text is taken as the key.
		if (string.IsNullOrEmpty(mKey)) mKey = label.text;
		if (!string.IsNullOrEmpty(mKey)) label.text = Localization.Get(mKey);
	}

	internal static void LocalizeAll()
	{
		foreach (UILocalize l in mActive.ToArray())
			if (l && l.mStarted) l.OnLocalize();
	}
}
