/*
 * Marks the game as tutoring while this component exists. When the player starts the current
 * tutorial level's story stage with enough hearts, it runs the Tuto4 dialog.
 */
using UnityEngine;

public class Tuto4 : MonoBehaviour {

	void OnDestroy(){
		UIEventTrigger.clickAction -= this.EnterStage2;
		// GameManager may already be gone during teardown.
		if(GameManager.Instance != null) {
			GameManager.Instance.isTutoring = false;
		}
	}

	void Start(){
		GameManager.Instance.isTutoring = true;
		UIEventTrigger.clickAction += this.EnterStage2;
		if(LobbyManager.Instance != null) {
			LobbyManager.Instance.PauseConfirm = false;
		}
	}

	/// <summary>
	/// No stored flag guards this hook, so it is added on every Start and removed after the first
	/// start that has enough hearts.
	/// </summary>
	private void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter[] args){
		isOk = true;
		if(methodName.CompareTo("OnGameStart") == 0){
			if (PlayerData.Instance.heart.IsCantUse (StageInformLobby.Instance.stageWindow.stageItem.needHearts)) {
				return;
			}
			UIEventTrigger.clickAction -= this.EnterStage2;
			if(SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve)){
				DialogManager.GetManager().RunDialogs("Tuto4");
			}
		}
	}
}
