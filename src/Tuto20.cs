/*
 * Plays two scripted conversations around the first treasure. Each is a chain of
 * ShowConversationBox calls in which every line names the next method by string. The first chain
 * starts in Start unless the PlayerPrefs key Tuto20_AD is set, and its last method sets that key.
 * The second starts from a click filter when the player starts the story stage matching the
 * tutorial level, and its last method sets Tuto20_PD. Both chains share the conversation box
 * created in Awake.
 */
using UnityEngine;


public class Tuto20 : MonoBehaviour
{
    ConversationBox _conversationBox;

    GameObject _artifact;

    void OnDestroy() {
        _conversationBox = null;
        _artifact = null;
    }

    void Awake() {
        // Created with no parent at x 4000 and scale 0.0625; its objs child starts hidden.
        GameObject obj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null, Vector3.right*4000, Vector3.one*0.0625f);
        _conversationBox = obj.GetComponent<ConversationBox>();
        _conversationBox.objs.SetActive(false);

        // Parented to the conversation box 100 units up, so it moves with the box; it stays hidden
        // until the first chain starts.
        _artifact = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/artifact", _conversationBox.transform, Vector3.up*100, Vector3.one);
        _artifact.GetComponentInChildren<UISprite>().spriteName = "art0";
        _artifact.SetActive(false);
    }

    void Start() { 
        // A missing key reads as 0, so the first chain plays on the first run and after any reset
        // of the key.
        if(PlayerPrefs.GetInt("Tuto20_AD", 0) <= 0) {
            LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/intro") as AudioClip);
            _conversationBox.ShowConversationBox(1004, "이것이 현자의 보물이군요.", this, "Conversation1", 45, ConversationBox.ConversationType.none, 22f);
            LobbySoundManager.Instance.PlaySuccessSound();
            _artifact.SetActive(true);
        }
        else if(LobbyManager.Instance != null) {
            // When the chain is skipped, PauseConfirm is cleared here instead of in
            // Conversation15.
            LobbyManager.Instance.PauseConfirm = false;
        }

        if(PlayerPrefs.GetInt("Tuto20_PD", 0) <= 0) {
            // Added with +=, so handlers already on clickAction stay in place; the filter is
            // installed on every load until Conversation30 sets Tuto20_PD.
            UIEventTrigger.clickAction += EnterStage2;
        }
    }

	/// <summary>
	/// Each ConversationN method is named only in a string passed to ShowConversationBox, so
	/// renaming one breaks the chain.
	/// </summary>
	public void Conversation1(GameObject go) {
		_conversationBox.ShowConversationBox(1002, "1000년 전, 고대 왕국을 지켜냈다는 가장 강한 인간 마법사.\n현자라는 이름으로, 후세에 그 보물을 남겨두었군.", this, "Conversation2", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation2(GameObject go) {
		_conversationBox.ShowConversationBox(1003, "보물..엄청난..마력.. 느껴져..", this, "Conversation3", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation3(GameObject go) {
		_conversationBox.ShowConversationBox(1000, "이런 굉장한 물건이 세개나 더 있다는 거잖아?\n이거 엄청 비싸겠지?", this, "Conversation4", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation4(GameObject go) {
		// The chain goes from this line straight to Conversation6.
		_conversationBox.ShowConversationBox(1001, "꿈도꾸지마라, 다오. 세상을 멸망시킬 수 도 있는 힘이다.", this, "Conversation6", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation6(GameObject go) {
        _conversationBox.ShowConversationBox(1006, "마지막에 그 녀석은 뭐지? 그런 거대한 몬스터는 처음 봤어.", this, "Conversation7", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation7(GameObject go) {
		_conversationBox.ShowConversationBox(1007, "이 곳. 마력수치. 평균 8배 이상. 높음. HIGHER.\n강한 마력. 기반. 강한 영체. 소환. 가능.", this, "Conversation8", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation8(GameObject go) {
		_conversationBox.ShowConversationBox(1004, "어쨌든 무사히 첫번째 보물을 손에 넣어 다행이에요.", this, "Conversation9", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation9(GameObject go) {
		_conversationBox.ShowConversationBox(1006, "이대로 모든 보물을 다 쓸어버리자구!", this, "Conversation10", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation10(GameObject go) {
        _conversationBox.ShowConversationBox(1005, "어디로 가면 됩니까?", this, "Conversation11", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation11(GameObject go) {
		_conversationBox.ShowConversationBox(1004, "신녀님께서 말씀해주신 지역 중\n「 잊혀진 지하던전 」이 이곳에서 제일 가까울 것 같아요.", this, "Conversation12", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation12(GameObject go) {
        _conversationBox.ShowConversationBox(1000, "저기, 저 보물은 내가 들게!", this, "Conversation13", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation13(GameObject go) {
		_conversationBox.ShowConversationBox(1001, "기각이다. 너만큼은 안 돼. 보물은 소환사가 항상 가지고 있는 것이 좋겠군.", this, "Conversation14", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation14(GameObject go) {
		_conversationBox.ShowConversationBox(1000, "쳇..\n잘 간수하고 있어, 자기. 나중에 찾으러 갈게.", this, "Conversation15", 45, ConversationBox.ConversationType.none, 22f);
	}

	/// <summary>
	/// Ends the first chain. It clears PauseConfirm when a lobby exists and records Tuto20_AD so
	/// Start skips the chain next time. It then switches back to the lobby music and hides the
	/// artifact.
	/// </summary>
	public void Conversation15(GameObject go) {
        if(LobbyManager.Instance != null)
            LobbyManager.Instance.PauseConfirm = false;
        
        PlayerPrefs.SetInt("Tuto20_AD", 1);

        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);

        _artifact.SetActive(false);
    }

	void EnterStage2( ref bool isOk, string methodName, EventDelegate.Parameter[] args ) {
		// Set before any check, so this filter never blocks a click; it only watches for
		// OnGameStart.
		isOk = true;
        
        if(methodName.CompareTo("OnGameStart") == 0) {
		
            // With too few hearts for the selected stage, the method returns still subscribed, so
            // the next start attempt is checked again.
            if(PlayerData.Instance.heart.IsCantUse(StageInformLobby.Instance.stageWindow.stageItem.needHearts))
				return;
			
			// Unsubscribed before the stage test, so a start on any other stage ends watching for
			// this instance. Tuto20_PD stays unset, so the next load subscribes again.
			UIEventTrigger.clickAction -= EnterStage2;

            if (SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve)) {
                // When the field is null, the first ConversationBox found in the scene is used.
                if(_conversationBox == null)
    				_conversationBox = (FindObjectOfType(typeof(ConversationBox)) as ConversationBox);

                _conversationBox.ShowConversationBox(1007, "현자의 보물. 보유한 자. 숨겨진 공간. 입장. 허가.\n고대 문서. 기록. 발견.", this, "Conversation20", 45, ConversationBox.ConversationType.none, 22f);
            }
        }
	}

	public void Conversation20(GameObject go) {
		_conversationBox.ShowConversationBox(1004, "들은적이 있어요. 현자의 보물은 「고대의 석상」이 숨겨져있는 공간으로 통하는 열쇠가 된다는 이야기에요.", this, "Conversation21", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation21(GameObject go) {
		_conversationBox.ShowConversationBox(1001, "고대의 석상?", this, "Conversation22", 45, ConversationBox.ConversationType.strongLeftIller, 22f);
	}

	public void Conversation22(GameObject go) {
		_conversationBox.ShowConversationBox(1005, "고대 마법사들이 마력을 봉인하기 위해 세워두었다는 봉인의 석상입니다.\n저도 실제로 본적은 없습니다.", this, "Conversation23", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation23(GameObject go) {
		_conversationBox.ShowConversationBox(1000, "복잡해, 복잡해..\n그래서 뭘 어떻게 하면 되는건데?", this, "Conversation24", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation24(GameObject go) {
		// Inserts PlayerData.Instance.myName into the line and shows it with the strongText type.
		_conversationBox.ShowConversationBox(1004, "우선은 틈이 날때마다 소환된 영웅들을 이용해서 이벤트존 안의 석상을\n파괴 해주세요, " + PlayerData.Instance.myName + "님.\n석상이 파괴될때마다 봉인이 풀리면서 전투에 도움을 받으실 수 있으실 거에요.", this, "Conversation25", 45, ConversationBox.ConversationType.strongText, 22f);
	}

	public void Conversation25(GameObject go) {
		_conversationBox.ShowConversationBox(1006, "다들 이야기중에 미안하지만..\n우리 도착한것 같은데!?", this, "Conversation26", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation26(GameObject go) {
		_conversationBox.ShowConversationBox(1003, "여기가.. 지하던전의.. 입구야..\n막스.. 아직.. 무서워?", this, "Conversation27", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation27(GameObject go) {
		_conversationBox.ShowConversationBox(1006, "!!? 뭐야! 그런게 아니라니까!!", this, "Conversation28", 45, ConversationBox.ConversationType.strongLeftIller, 22f);
	}

	public void Conversation28(GameObject go) {
		_conversationBox.ShowConversationBox(1005, "여기에 벌레는 없는것 같습니다만.", this, "Conversation29", 45, ConversationBox.ConversationType.none, 22f);
	}

	public void Conversation29(GameObject go) {
		_conversationBox.ShowConversationBox(1006, "대장! 가자구! 석상이고 벌레고 뭐든지간에 내가 모조리 부숴주겠어!", this, "Conversation30", 45, ConversationBox.ConversationType.strongLeftIller, 22f);
	}

    public void Conversation30(GameObject go) {
        // Reached only at the end of the second chain; stopping earlier leaves the key unset, so
        // the filter returns on the next load.
        PlayerPrefs.SetInt("Tuto20_PD", 1);
    }
}
