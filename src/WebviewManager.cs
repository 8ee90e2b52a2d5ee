/*
 * A lazily created singleton that wraps a WebViewObject overlay plus a BoxCollider that blocks
 * touches. Awake sets up the view hidden and routes slash-separated page messages to close,
 * item-refresh or post-refresh actions. OpenWebview loads the URL, fits margins to the screen and
 * starts a coroutine. That coroutine waits for the page-loaded callback and only then shows the
 * view and enables the touch block; CloseWebview hides both again.
 */
using UnityEngine;
using System.Collections;
using System;

public class WebviewManager : MonoBehaviour
{
	private static WebviewManager instance = null;
	public static WebviewManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Reuses a scene object named WebviewManager if one exists; otherwise it creates
				// one with this component.
				GameObject go = GameObject.Find("WebviewManager");
				if (go == null)
				{
					go = new GameObject("WebviewManager");
					go.AddComponent<WebviewManager>();
				}
				instance = go.GetComponent<WebviewManager>();
			}

			return instance;
		}
	}

	private WebViewObject webviewObject;
	private BoxCollider touchBlock;

	private bool isLoadFinished = false;

	private static Action<string> alr;

	private void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	void Awake()
	{
		webviewObject = gameObject.AddComponent<WebViewObject>();
		webviewObject.Init(delegate(string msg)
		{
			// Messages look like name/arg/arg; itemRefresh needs two integer arguments, or
			// int.Parse throws.
			string[] func = msg.Split('/');
			if(func[0].Equals("Close"))
				CloseWebview();
			else if(func[0].Equals("itemRefresh"))
			{
				Debug.LogWarning("itemTableId ??");
				InventoryDataManager.Instance.UpdateItem(int.Parse(func[1]), int.Parse(func[2]));
			}
			else if(func[0].Equals("postRefresh"))
			{
				ConnectServer.Instance.WaitUpdatePost();
			}
		},
		false,
		"Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
		delegate(string error)
		{
			Debug.Log("WebView error >> "+error);
		},
		delegate(string url) {
			isLoadFinished = true;
		});

		webviewObject.SetVisibility(false);

		touchBlock = gameObject.AddComponent<BoxCollider>();
		touchBlock.size = Vector3.one * 5;
		
	}

	IEnumerator WaitLoadFinished()
	{
		while (!isLoadFinished)
		{
			yield return null;
		}

		webviewObject.SetVisibility(true);
		touchBlock.enabled = true;

	}

	public void OpenWebview(string url, Vector2 size, Vector2 offset)
	{
		webviewObject.LoadURL(url);

		// Scales the 1920x1080 layout by screen width and centres it vertically. On a 1920x1200
		// screen, a full-size view gets side margins of 0 and top and bottom margins of 60.
		// Positive offset.x moves the view right, and positive offset.y moves it up.
		float ratio = Screen.width/1920f;
		int marginHeight = (int)((Screen.height - Mathf.Round(1080*ratio))*0.5f);

		int marginX = (int)((1920-size.x)*0.5f * ratio + offset.x * ratio);
		int marginY = (int)((1080-size.y)*0.5f * ratio - offset.y * ratio) + marginHeight;
		int marginXoppsite = (int)((1920-size.x)*0.5f * ratio - offset.x * ratio);
		int marginYoppsite = (int)((1080-size.y)*0.5f * ratio + offset.y * ratio) + marginHeight;

		webviewObject.SetMargins(marginX, marginY, marginXoppsite, marginYoppsite);

		// Reset before the coroutine starts, so it waits for this page's load callback and not an
		// earlier one.
		isLoadFinished = false;
		StartCoroutine(WaitLoadFinished());
	}

	public void CloseWebview()
	{
		print("Close");
		webviewObject.SetVisibility(false);
		touchBlock.enabled = false;
	}
}
