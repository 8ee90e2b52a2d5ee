/*
 * Asks the server on Awake whether a webview event is running and reads its start time, end time
 * and URL. A nonzero end time adds a lobby button and starts a one-second countdown; the button is
 * removed when the countdown reaches zero. Clicking the button opens the event page in
 * WebviewManager with the player's id appended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WebviewEventChecker : MonoBehaviour
{
	private uint startTime = 0u;
	private uint endTime = 0u;

	[SerializeField]
	private Transform buttonParent;
	private GameObject button = null;

	private string eventWebsite = string.Empty;

	void Awake()
	{
		Check();
	}

	private void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	private void Check()
	{
		ConnectServer.Instance.WaitCheckWebviewEvent(delegate(Dictionary<string, object> json) {
			object resultOut;
			// A missing key keeps the previous value, while a null value resets it to 0 or to the
			// default URL; a non-numeric or negative value makes uint.Parse throw.
			if (json.TryGetValue("startTime", out resultOut))
			{
				if (resultOut != null)
				{
					startTime = uint.Parse(resultOut.ToString());
				}
				else
				{
					startTime = 0u;
				}
			}
			if (json.TryGetValue("endTime", out resultOut))
			{
				if (resultOut != null)
				{
					endTime = uint.Parse(resultOut.ToString());
				}
				else
				{
					endTime = 0u;
				}
			}
			if (json.TryGetValue("url", out resultOut))
			{
				if (resultOut != null)
				{
					eventWebsite = resultOut.ToString();
				}
				else
				{
					eventWebsite = GameManager.Instance.webviewURL;
				}
			}

			if (endTime != 0)
			{
				StartCoroutine(Timer());
				AddButton();
			}
		});
	}

	/// <summary>
	/// endTime counts seconds left: starting at 3, it waits three times before removing the button.
	/// </summary>
	private IEnumerator Timer()
	{
		while (endTime > 0u)
		{
			endTime--;
			yield return new WaitForSeconds(1f);
		}
		RemoveButton();
	}

	private void AddButton()
	{
		// Clearing first keeps a repeated server reply from leaving two buttons.
		RemoveButton();

		GameObject prefab = Resources.Load<GameObject>("Lobby/Prefabs/Button_WebviewEvent");
		button = Instantiate(prefab) as GameObject;
		button.transform.parent = buttonParent;
		button.transform.localPosition = new Vector3(-695f, 105f, 0f);
		button.transform.localScale = new Vector3(1f, 1f, 1f);
		UIEventTrigger trigger = button.GetComponent<UIEventTrigger>();
		// The click is bound to the method by its name string, so renaming OnShowWebviewEvent
		// breaks the button.
		EventDelegate onClick = new EventDelegate(this, "OnShowWebviewEvent");
		trigger.onClick.Add(onClick);

		button.SetActive(true);
	}

	private void RemoveButton()
	{
		if (button != null)
		{
			DestroyImmediate(button);
		}
	}

	public void OnShowWebviewEvent()
	{
		if (string.IsNullOrEmpty(eventWebsite))
		{
			return;
		}

		// Opens the page at the full 1920x1080 layout size with no offset.
		WebviewManager.Instance.OpenWebview(eventWebsite + "?userId=" + PlayerData.Instance.privateID, new Vector2(1920.0f, 1080.0f), new Vector2(0.0f, 0.0f));
	}
}
