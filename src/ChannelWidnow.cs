/*
 * Handles the channel-change dialog: it reads the typed channel number, rejects bad input with a
 * popup, and on success moves ChatManager to that channel by disconnecting its client.
 */
using UnityEngine;


public class ChannelWidnow : MonoBehaviour 
{
	private const int CHANNEL_MIN = 1;
	private const int CHANNEL_MAX = 999;

	// prefab
	public UIInput input;

	 /*-------------------------------------------------------------------------*/
	void OnDestroy() 
	{
		// 파괴링크
		DestroyLink.Play(this);
	}

	 /*-------------------------------------------------------------------------*/
	public void OnInputData()
	{
		string inputStr = input.value;
		int chNo = 0;

		try
		{
			// int.Parse throws on text that is not a number or does not fit in an int. The catch
			// shows message 1, while a number outside 1..999 shows message 0. Both paths clear the
			// field and leave the window open.
			chNo = int.Parse(inputStr);

			if (chNo < CHANNEL_MIN || chNo > CHANNEL_MAX) // 1 ~ 999
			{
				LobbyManager.Instance.PopupMessage(Localization.Get("@ChangeChannelErrorMessage0"), 90);
				input.value = string.Empty;
				return;
			}
		}
		catch
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("@ChangeChannelErrorMessage1"), 90);
			input.value = string.Empty;
			return;
		}

		// Posts the first system message, stores the new channel, disconnects the client and flags
		// the chat window as updated before the dialog hides itself.
		input.value = string.Empty;
		Singleton<ChatManager>.Instance.chatWindow.AddChat(0, Singleton<ChatManager>.Instance.chatWindow.sysMsgs[0]);  // ChatManger.cs의 systemMsgs[0]=서버에 연결한다.
		Singleton<ChatManager>.Instance.chNo = chNo;
		Singleton<ChatManager>.Instance.pClient.disconnect();
		Singleton<ChatManager>.Instance.chatWindow.IsUpdated = true;
		Singleton<ChatManager>.Instance.DisableSystemUI();

		gameObject.SetActive(false);
	}

	 /*-------------------------------------------------------------------------*/
	public void OnCancel() 
	{
		Singleton<ChatManager>.Instance.DisableSystemUI();
	}
}
