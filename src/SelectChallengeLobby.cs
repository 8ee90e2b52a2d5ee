/*
 * Lobby stage for challenge selection. Init stores the static instance and hides the window from
 * LobbyManager, Enter and Leave toggle it, and OnDestroy clears the instance.
 */
using UnityEngine;

public class SelectChallengeLobby : LobbyStage
{
	private static SelectChallengeLobby _instance = null;
	
	public SelectChallengeWindow selectChallengeWindow;
	
	public override void Init()
	{
		_instance = this;
		selectChallengeWindow = LobbyManager.Instance.scene_SelectChallenge;
		selectChallengeWindow.gameObject.SetActive(false);
	}

	public override void OnDestroy()
	{
		_instance = null;
		DestroyLink.Play(this);
	}

	public override void Enter()
	{
		selectChallengeWindow.gameObject.SetActive(true);
	}
	
	public override void Leave()
	{
		selectChallengeWindow.gameObject.SetActive(false);
	}
	
	public override void Update()
	{
	}

	public static SelectChallengeLobby Instance
	{
		get
		{
			return _instance;
		}
	}
}
