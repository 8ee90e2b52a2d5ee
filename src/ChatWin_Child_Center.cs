/*
 * Shows a centered notice whose background is sized to fit the text, and sets a Timer to a given
 * number of seconds.
 */
using UnityEngine;


public class ChatWin_Child_Center : MonoBehaviour
{
	// prefab
	public ChatWindow chatWindow;					// chatWindow 가 마스터

	public Timer timer;								// Timer 확인
	public UISprite bgSprite;						// BG 확인
	public UILabel strLabel;							// Str 확인

    /*-------------------------------------------------------------------------*/
	public void SetTimerPreShow(int timerSec)
	{
		// Converts seconds to frames at 60 per second, e.g. 5 becomes 300, before resetting the
		// timer.
		timer.timerFrame = timerSec * 60;
		timer.ResetTimer();
	}

	/*-------------------------------------------------------------------------*/
	// TopRight Show
	public void Show(ChatWindow chatWindow, string informStr) 
	{
		this.chatWindow = chatWindow;
		gameObject.SetActive(true);
		strLabel.text = informStr;
		// Runs after the text is set because the label size depends on the text. The background is
		// the label plus 150 on each axis.
		bgSprite.localSize = strLabel.localSize + Vector2.one * 150;
	}

	/*-------------------------------------------------------------------------*/
	public void ShutDown()
	{
		gameObject.SetActive(false);
	}
}
