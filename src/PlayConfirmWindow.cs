/*
 * Modal dialog: Show fills the title, message and button labels, stores a callback and activates
 * the window. OnConfirm or OnCancel calls the callback with 1 or 0 and hides the window.
 */
using UnityEngine;

public class PlayConfirmWindow : MonoBehaviour
{
	public MyDynamicStringSprite titleSS;
	public MyDynamicStringSprite informStringSprite;
	public MyDynamicStringSprite okSS;
	public MyDynamicStringSprite noSS;

	private System.Action<int> callbackAction;
	
	public void Show(string titleMsg, string imformMsg, System.Action<int> action, string okStr = "", string noStr = "")
	{
		// An empty label falls back to a localized default, but null is not empty, so a null noStr
		// passes through and hides the cancel button below.
		if (okStr == string.Empty)
		{
			okStr = Localization.Get("@Confirm");
		}
		if (noStr == string.Empty)
		{
			noStr = Localization.Get("@Cancel");
		}
		
		Transform okTf = okSS.transform.parent;
		if (noStr == null)
		{
			noSS.transform.parent.gameObject.SetActive(false);
			Vector3 tPos = okTf.localPosition;
			tPos.x = 0;
			okTf.localPosition = tPos;
		}
		else
		{
			Transform noTf = noSS.transform.parent;
			noTf.gameObject.SetActive(true);
			// With two buttons they sit symmetrically at -5.7 and 5.7; with one, the OK button is
			// centered at 0.
			Vector3 tPos = okTf.localPosition;
			tPos.x = -5.7f;
			okTf.localPosition = tPos;
			tPos = noTf.localPosition;
			tPos.x = 5.7f;
			noTf.localPosition = tPos;
		}
		
		// Each text is assigned only when it differs from the current one.
		if (titleSS.Text != titleMsg)
		{
			titleSS.Text = titleMsg;
		}
		if (informStringSprite.Text != imformMsg)
		{
			informStringSprite.Text = imformMsg;
		}
		if (okSS.Text != okStr)
		{
			okSS.Text = okStr;
		}
		if (noSS.Text != noStr)
		{
			noSS.Text = noStr;
		}
		callbackAction = action;
		
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The GameObject parameter fits the single-argument reflection call that the button classes
	/// make.
	/// </summary>
	public void OnConfirm(GameObject obj)
	{
		// The callback runs before the window hides, and Show must have been called first so that
		// callbackAction is set.
		callbackAction(1);
		gameObject.SetActive(false);
	}
	
	public void OnCancel(GameObject obj)
	{
		callbackAction(0);
		gameObject.SetActive(false);
	}
}
