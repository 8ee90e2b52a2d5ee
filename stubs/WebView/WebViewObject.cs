// Stand-in for the web view plug-in's WebViewObject (a native browser view over the game): keeps
// the URL, margins and visibility it is given and shows nothing. A page "finishes loading" on the
// frame after LoadURL (the loaded callback gets the URL); no page runs, so no page message comes.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callFromJS;
	Action<string> onError;
	Action<string> onLoaded;
	string pendingLoad;

	public string url { get; private set; }
	public bool visibility { get; private set; }
	public int marginLeft { get; private set; }
	public int marginTop { get; private set; }
	public int marginRight { get; private set; }
	public int marginBottom { get; private set; }

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld)
	{
		callFromJS = cb;
		onError = err;
		onLoaded = ld;
	}

	public void LoadURL(string url)
	{
		this.url = url;
		pendingLoad = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	void Update()
	{
		if (pendingLoad == null)
			return;
		string loaded = pendingLoad;
		pendingLoad = null;
		if (onLoaded != null)
			onLoaded(loaded);
	}
}
