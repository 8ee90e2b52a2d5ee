// Stand-in for NGUI's TypewriterEffect: types out the text of the UILabel on its object,
// charsPerSecond characters a second (unscaled time), starting when it is enabled or reset.
// Colour and style tags such as [ff0000], [-] or [b] are typed at once as one step.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	// Inspector data.
	public int charsPerSecond = 20;

	UILabel mLabel;
	string mFullText = "";
	int mOffset = 0;
	float mPending = 0f;
	bool mReset = true;
	bool mActive = false;

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	/// <summary>Starts typing the label's current text again from its first character.</summary>
	public void ResetToBeginning()
	{
		mActive = true;
		Begin();
	}

	/// <summary>Shows the whole text at once and stops typing.</summary>
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (mReset) return;
		mOffset = mFullText.Length;
		if (mLabel != null) mLabel.text = mFullText;
	}

	void Begin()
	{
		mReset = false;
		mLabel = GetComponent<UILabel>();
		mFullText = mLabel != null ? mLabel.text : "";
		mOffset = 0;
		mPending = 0f;
		if (mLabel != null) mLabel.text = "";
	}

	void Update()
	{
		if (!mActive) return;
		if (mReset) Begin();
		if (mLabel == null) { mActive = false; return; }

		mPending += Time.unscaledDeltaTime * charsPerSecond;
		while (mPending >= 1f && mOffset < mFullText.Length)
		{
			mPending -= 1f;
			mOffset = NextOffset(mFullText, mOffset);
		}
		mLabel.text = mFullText.Substring(0, mOffset);
		if (mOffset >= mFullText.Length) mActive = false;
	}

	// The offset after the character at `at`, or after the whole tag that starts there.
	static int NextOffset(string s, int at)
	{
		if (s[at] == '[')
		{
			int close = s.IndexOf(']', at);
			if (close > at && IsTag(s.Substring(at + 1, close - at - 1))) return close + 1;
		}
		return at + 1;
	}

	static bool IsTag(string t)
	{
		if (t == "-") return true;
		if (t.Length == 6 || t.Length == 8)
		{
			foreach (char c in t) if (!System.Uri.IsHexDigit(c)) return false;
			return true;
		}
		if (t.StartsWith("/")) t = t.Substring(1);
		return t == "b" || t == "i" || t == "u" || t == "s" || t == "sub" || t == "sup" || t == "c";
	}
}
