/*
 * Reads a stage ID from a text input and starts a game on that stage, or shows a popup message
 * instead when the text is not an integer.
 */
using System;
using UnityEngine;

public class ButtonTest_GameStart : MonoBehaviour
{
	public UIInput input;
	public LobbyEventReciever receiver;
	public UILabel label;
	public void OnGameStart()
	{
		print("OnGameStart");

        int val;
        // int.Parse throws on empty, non-numeric or out-of-range text, and any exception returns
        // before the stage ID is set.
        try {
            val = int.Parse(input.value);
        } catch(Exception) {
            LobbyManager.Instance.PopupMessage("스테이지 ID는 숫자만 가능", 45);
            return;
        }

		SelectStageLobby.Instance.SelectStageId = new MySecurityInt(val);
        MainLobby.Instance.GameStart(SelectStageLobby.Instance.SelectStageId, new MySecurityInt(0), false, new MySecurityInt(0), null);
    }
}
