/*
 * Runs two one-time dialogue chains in the lobby, each guarded by its own PlayerPrefs flag. Awake
 * creates a hidden ConversationBox. Start then either plays the arrival chain or just clears the
 * lobby's pause confirmation. While the stage-entry chain is still pending, Start also hooks the
 * static UIEventTrigger.clickAction event. Each ConversationN step shows one line and passes the
 * box this component plus the name of the next step, so the chain advances one method per line
 * until a final step stores its flag.
 */
using UnityEngine;

public class Tuto31 : MonoBehaviour{

	/// <summary>
	/// Created in Awake and shared by every step of both chains. EnterStage2 looks it up in the
	/// scene again if it has become null.
	/// </summary>
	private ConversationBox _conversationBox;

	/// <summary>
	/// clickAction is reached through the type, so it is static; without this removal the event
	/// would keep calling into a destroyed component. Removing a handler that was never added does
	/// nothing.
	/// </summary>
	void OnDestroy(){
		_conversationBox = null;
		UIEventTrigger.clickAction -= this.EnterStage2;
	}

	void Awake(){
		// Placed far to the right at one sixteenth of normal scale, with its content object hidden
		// until a conversation is shown.
		GameObject t = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null, Vector3.right * 4000f, Vector3.one * 0.0625f);
		_conversationBox = t.GetComponent<ConversationBox> ();
		_conversationBox.objs.SetActive (false);
	}


	void Start(){
		// A value of 0, which is also the default when the key is absent, means the arrival chain
		// has not finished; only Conversation9 writes 1.
		if (PlayerPrefs.GetInt ("Tuto31_AD", 0) <= 0) {
			LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/startTravel") as AudioClip);
			_conversationBox.ShowConversationBox (1001, "이곳은.. 뜨겁군. 공기도 끈적해.", this, "Conversation1");
		} else if(LobbyManager.Instance != null) {
			LobbyManager.Instance.PauseConfirm = false;
		}
		// Only Conversation34 sets Tuto31_PD, so until the stage-entry chain completes, this
		// subscribes again on every Start.
		if (PlayerPrefs.GetInt ("Tuto31_PD",0) <= 0) {
			UIEventTrigger.clickAction += this.EnterStage2;
		}
	}

	public void Conversation1(GameObject go){
		_conversationBox.ShowConversationBox (1007, "현재 체감 온도. 39도. 습도. 78%. 매우 더운 날씨. 주의바람.", this, "Conversation2");
	}

	public void Conversation2(GameObject go){
		_conversationBox.ShowConversationBox (1004, "과거에는 이곳에 드래곤들이 살았었다고 해요.", this, "Conversation3");
	}

	public void Conversation3(GameObject go){
		_conversationBox.ShowConversationBox (1006, "오옷! 드래곤!? 실존하는 거였어?", this, "Conversation4");
	}

	/// <summary>
	/// The chain goes from Conversation4 to Conversation6: the string passed links the steps, not
	/// the numbering.
	/// </summary>
	public void Conversation4(GameObject go){
		_conversationBox.ShowConversationBox (1002, "그들은 지혜롭고 긴 수명을 가진 절대적인 존재들이었지.\n허나 차원이 분열되면서 아슈렌에 남았던 모든 드래곤들은 탐욕에 눈이 먼 인간들에게 죽고 말았다.", this, "Conversation6");
	}

	public void Conversation6(GameObject go){
		_conversationBox.ShowConversationBox (1000, "'아슈렌'의 모든 드래곤이라는 말이지?", this, "Conversation7");
	}

	public void Conversation7(GameObject go){
		_conversationBox.ShowConversationBox (1002, "그래. 아델린에는 지금도 드래곤이 존재한다.\n그들은 중립을 지키는 절대적인 존재들이며 마족도 어쩌지 못할만큼 크고 강하지.", this, "Conversation8");
	}

	public void Conversation8(GameObject go){
		_conversationBox.ShowConversationBox (1006, "으.. 괜히 무섭잖아..", this, "Conversation9");
	}

	public void Conversation9(GameObject go){
		// Last step of the arrival chain. It clears the pause confirmation just as Start does when
		// the chain was already seen, marks the chain done and restores the lobby music.
		if(LobbyManager.Instance != null) {
			LobbyManager.Instance.PauseConfirm = false;
		}
		PlayerPrefs.SetInt ("Tuto31_AD",1);
		LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);
	}

	/// <summary>
	/// Click hook that always sets isOk to true, so it never refuses a click, and that acts only on
	/// OnGameStart. If the hearts are too few for the selected stage, it returns while still
	/// subscribed, so the next start attempt is checked again. Otherwise it unsubscribes before
	/// anything else, so the chain begins at most once per component. It then plays the chain only
	/// when the chosen stage is the story stage for the current tutorial level. On any other stage
	/// the flag stays 0, and the hook is added again the next time Start runs.
	/// </summary>
	private void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter[] args){
		isOk = true;
		if(methodName.CompareTo("OnGameStart") == 0){
			if (PlayerData.Instance.heart.IsCantUse (StageInformLobby.Instance.stageWindow.stageItem.needHearts)) {
				return;
			}
			UIEventTrigger.clickAction -= this.EnterStage2;
			if(SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve)){
				if(_conversationBox == null){
					_conversationBox = FindObjectOfType(typeof(ConversationBox)) as ConversationBox;
				}
				_conversationBox.ShowConversationBox (1004, "무슨 소리 안들리시나요?", this, "Conversation20");
			}
		}
	}

	public void Conversation20(GameObject go){
		_conversationBox.ShowConversationBox (1000, "아무소리도 안들리는데?", this, "Conversation21");
	}

	public void Conversation21(GameObject go){
		_conversationBox.ShowConversationBox (1003, "고양이가.. 울어.. 고양이?", this, "Conversation22");
	}

	public void Conversation22(GameObject go){
		_conversationBox.ShowConversationBox (1005, "저 안쪽에서 마물들이 뭔가를 공격하려 하고 있는것 같습니다.", this, "Conversation23");
	}

	public void Conversation23(GameObject go){
		_conversationBox.ShowConversationBox (1007, "객체의. 투시도 감식결과. 드래곤. 유아기. 데이터. 97%. 일치.", this, "Conversation24");
	}

	public void Conversation24(GameObject go){
		// The only step in this chain that also passes 45 and a ConversationType.
		_conversationBox.ShowConversationBox (1006, "드래곤의 새끼?", this, "Conversation25", 45, ConversationBox.ConversationType.strongText_LeftIller);
	}

	public void Conversation25(GameObject go){
		_conversationBox.ShowConversationBox (1005, "그럴수가!\n어서 구하도록 하죠!", this, "Conversation26");
	}

	public void Conversation26(GameObject go){
		_conversationBox.ShowConversationBox (1001, "그럴 시간이 없다. 우리는 보물을 회수해야해!", this, "Conversation27");
	}

	public void Conversation27(GameObject go){
		_conversationBox.ShowConversationBox (1006, "그..그래! 일단은 드래곤같은건 내버려두고, 보물부터..", this, "Conversation28");
	}

	public void Conversation28(GameObject go){
		// The player's name is read when this step runs, so a later rename is reflected.
		_conversationBox.ShowConversationBox (1005, "안됩니다!\n새끼잖아요? 분명히 귀여..아니, 어쨌든 구해야 합니다, "+PlayerData.Instance.myName+"님!", this, "Conversation29");
	}

	public void Conversation29(GameObject go){
		_conversationBox.ShowConversationBox (1004, "어째서 이런곳에?", this, "Conversation30");
	}

	public void Conversation30(GameObject go){
		_conversationBox.ShowConversationBox (1002, "마력이 폭주할 때 차원의 균열에 휩싸인 모양이군.\n아직 어린 새끼인것 같은데, 놔두고 가면 분명히 죽을 거다.", this, "Conversation31");
	}

	public void Conversation31(GameObject go){
		_conversationBox.ShowConversationBox (1000, "이봐, 우린 수호자야. 마왕의 결계가 풀리기 전에 보물을 찾는 게 우선이라고!", this, "Conversation32");
	}

	public void Conversation32(GameObject go){
		_conversationBox.ShowConversationBox (1003, "수호자는.. 지키는 존재야..", this, "Conversation33");
	}

	public void Conversation33(GameObject go){
		_conversationBox.ShowConversationBox (1005, "살려야 합니다. 눈앞에서 귀여운.. 아니 가여운 생명이 죽어가는 걸 놔두고 갈 수는 없습니다!\n.. 저 혼자서라도 싸우겠습니다! 싫으면 구경이나 하시죠!", this, "Conversation34");
	}

	public void Conversation34(GameObject go){
		// Last step: storing 1 stops Start from adding the click hook again.
		PlayerPrefs.SetInt ("Tuto31_PD",1);
	}
}
