/*
 * A compact chat strip: it shows one line of text, pulses an alarm object and sizes its background
 * to the text.
 */
using UnityEngine;


public class ChatWin_Child_Small : MonoBehaviour
{
	// prefab
	public ChatWindow chatWindow;					// chatWindow 가 마스터

	public GameObject alarmObj;
	public UISprite bgSprite;					    // BG 확인
	public UILabel strLabel;						// Str 확인


    /*-------------------------------------------------------------------------*/
    // TopLeft Show
    public void Show(ChatWindow chatWindow) 
	{
		this.chatWindow = chatWindow;
		gameObject.SetActive(true);
	}

	 /*-------------------------------------------------------------------------*/
	public void ShutDown()
	{
		gameObject.SetActive(false);
	}

	 /*-------------------------------------------------------------------------*/
	public void UpdateWindow(string str)
	{
		// Turning the alarm object off and on again re-runs its enable handlers on every update.
		alarmObj.SetActive(false);
		alarmObj.SetActive(true);
		strLabel.text = str;
		// Uses the label size measured after the new text is set, plus 5 on each axis.
		bgSprite.localSize = strLabel.localSize + Vector2.one * 5;
	}

	 /*-------------------------------------------------------------------------*/
	public void UpdateChatWindow()
	{
		// Shows the last entry of chatContent, so the list must hold at least one message.
		UpdateWindow(chatWindow.chatContent[chatWindow.chatContent.Count - 1]);
	}
}
