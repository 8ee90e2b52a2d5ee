// Stand-in for NGUI's UIToggle: an on/off button. A click flips it; toggles sharing a group number
// (not 0) work as radio buttons: turning one on turns the others off, and clicking the one that is
// on leaves it on unless optionCanBeNone. Each change of value runs onChange; one that starts active
// turns on at its Start.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> mEnabled = new List<UIToggle>();

	// Inspector data.
	public int group = 0;
	public bool optionCanBeNone = false;
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void Start()
	{
		if (startsActive) value = true;
	}

	void OnEnable()
	{
		mEnabled.Add(this);
	}

	void OnDisable()
	{
		mEnabled.Remove(this);
	}

	/// <summary>The click message (public in this game, which clicks tabs from code).</summary>
	public void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle other in mEnabled.ToArray())
				if (other != this && other.group == group && other.mIsActive) other.Set(false);
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}
}
