/*
 * Shows the attendance reward popup. Each reward slot gets its type and amount, and the days
 * already reached get a received cover. The window then activates itself, posts a lobby message
 * and refreshes the post list. The callback passed to SetData stays stored and runs every time the
 * window is disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CheckAttendanceWindow : SystemBackBase
{
	Action _lobbyPopupCallback;
	public List<RewardItem> shownItemList = new List<RewardItem>();

	void OnDestroy()
	{
		base.OnDestroy ();

		DestroyLink.Play (this);
	}

	void OnEnable()
	{
		base.OnEnable ();
	}
	
	void OnDisable()
	{
		base.OnDisable ();
		
		if (_lobbyPopupCallback != null)
			_lobbyPopupCallback ();
	}
	
	public void SetData(int attendanceDay, int[] rewardTypes, int[] rewardCounts, Action callback)
	{
		_lobbyPopupCallback = callback;
        
        // Slot i reads rewardTypes[i] and rewardCounts[i], so both arrays need at least as many
        // entries as shownItemList.
        for(int i=0; i<shownItemList.Count;++i)
		{
			shownItemList[i].rewardType = rewardTypes[i];
			// HACK 아이템 숫자가 144보다 크면 왼쪽으로 넘어가 부딪치는 문제가 있어 강제 조정
			StageInformLobby.Instance.GetRewardsIcon (shownItemList[i], rewardCounts[i], -1, 144.0f);
			
			// Slots with an index below attendanceDay get a fresh cover instance on each call; for
			// example, attendanceDay 3 covers slots 0, 1 and 2.
			if( i < attendanceDay )
			{
				GameObject prefab = Resources.Load("Lobby/Prefabs/receivedCover") as GameObject;
				GameObject go = Instantiate(prefab) as GameObject;
				go.transform.parent = shownItemList[i].transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
			}
		}
		
		gameObject.SetActive(true);
		
		LobbyManager.Instance.PopupMessage(Localization.Get("@SuccessToGetAttendanceReward"), GOTO.ATTENDANCE);
		
		PostLobby.Instance.InsertPost(0, 0, 0, 0, 0);
     													PostLobby.Instance.postWindow.UpdateList();
	}
	
}
