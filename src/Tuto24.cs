/*
 * Plays two one-time lobby dialogue chains on the same pattern as Tuto21, gated by the PlayerPrefs
 * keys Tuto24_AD and Tuto24_PD. While Tuto24_AD is unset, Start begins the first chain
 * (Conversation1 to Conversation12) under the boss music; otherwise it only clears
 * LobbyManager.PauseConfirm. While Tuto24_PD is unset, Start also hooks EnterStage2 into the
 * static click event. Each step names the next method as a string given to ShowConversationBox.
 * The second chain, Conversation20 to Conversation34, starts from an OnGameStart click on the
 * story stage and, unlike Tuto21, uses no overlay and no time freeze.
 */
using UnityEngine;
using System;

public class Tuto24 : MonoBehaviour {
    /// <summary>
    /// Created in Awake; OnDestroy nulls it, and EnterStage2 finds a box in the scene again when it
    /// is null.
    /// </summary>
    private ConversationBox _conversationBox;

    void OnDestroy() {
        _conversationBox = null;
        // Detaches the handler from the static event so it does not outlive this component;
        // removing a handler that is not attached has no effect.
        UIEventTrigger.clickAction -= EnterStage2;
    }

    private void Awake() {
        GameObject obj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null,
            Vector3.right * 4000, Vector3.one * 0.0625f);
        _conversationBox = obj.GetComponent<ConversationBox>();
        _conversationBox.objs.SetActive(false);

    }

    private void Start() {
        // An unset key reads as 0, so the first chain plays on every load until Conversation12
        // writes 1.
        if (PlayerPrefs.GetInt("Tuto24_AD", 0) <= 0) {
            LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/appearanceBoss") as AudioClip);
            // The opening line uses strongLeftIller where most later steps use none, and the boss
            // track set just above keeps playing until Conversation12 switches back to the lobby
            // music.
            _conversationBox.ShowConversationBox(1001, "크으윽..", this, "Conversation1", 45,
                ConversationBox.ConversationType.strongLeftIller, 22f);
        }
        else {
            // Skipping the chain still clears PauseConfirm, matching what Conversation12 does at
            // its end.
            if (LobbyManager.Instance != null) {
                LobbyManager.Instance.PauseConfirm = false;
            }
        }
        // Checked separately from Tuto24_AD; the handler is added again on each load until
        // Conversation34 stores Tuto24_PD.
        if (PlayerPrefs.GetInt("Tuto24_PD", 0) <= 0) {
            UIEventTrigger.clickAction += EnterStage2;
        }
    }

    /// <summary>
    /// No code here calls these steps directly; each is reached through the method name passed in
    /// the previous ShowConversationBox call, so names and strings must stay in step.
    /// </summary>
    public void Conversation1(GameObject go) {
        _conversationBox.ShowConversationBox(1005, "이대로면 끝이 없을 것 같습니다.", this, "Conversation2", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation2(GameObject go) {
        _conversationBox.ShowConversationBox(1008, "후후후.. 생각보다는 끈질긴 녀석들이로군.\n" +
            "나도 아직은 마력이 충분히 모이지 않은것 같으니 오늘은 이 정도로 봐 주지.", this, "Conversation3", 45,
            ConversationBox.ConversationType.none, 22f, 297, 22f, false);
    }

    public void Conversation3(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "기다려라! 데브린!\n이대로 보내서는 안 된다! 녀석을 쫓아야 한다!", this, "Conversation4", 45,
            ConversationBox.ConversationType.strongText_LeftIller, 22f);
    }

    public void Conversation4(GameObject go) {
        // Hands off to Conversation6; there is no Conversation5 in this chain.
        _conversationBox.ShowConversationBox(1004, "진! 멈추세요. 저희의 피해가 심각합니다. 추격은 무모한 결정이에요!", this, "Conversation6", 45,
            ConversationBox.ConversationType.strongLeftIller, 22f);
    }

    public void Conversation6(GameObject go) {
        _conversationBox.ShowConversationBox(1000, "헉..헉..", this, "Conversation7", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation7(GameObject go) {
        _conversationBox.ShowConversationBox(1006, "젠장.. 강하잖아..!", this, "Conversation8", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation8(GameObject go) {
        _conversationBox.ShowConversationBox(1007, "마왕. 전력. 높음. 추격. 불가.", this, "Conversation9", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation9(GameObject go) {
        _conversationBox.ShowConversationBox(1003, "서두르면…안돼.. 마력이.. 힘이.. 더 필요..", this, "Conversation10", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation10(GameObject go) {
        _conversationBox.ShowConversationBox(1004, "분하지만 현재로서는 보물을 모으는게 먼저에요.", this, "Conversation11", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation11(GameObject go) {
        _conversationBox.ShowConversationBox(1004, "마왕은 지하로 내려갔습니다. 보물의 존재가 알려지면 큰일이니, 서둘러야겠어요.", this, "Conversation12", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    /// <summary>
    /// Closing step of the first chain: clears PauseConfirm, stores Tuto24_AD = 1 so Start skips
    /// the chain on later loads, and restores the lobby music.
    /// </summary>
    public void Conversation12(GameObject go) {
        if (LobbyManager.Instance != null) {
            LobbyManager.Instance.PauseConfirm = false;
        }
        PlayerPrefs.SetInt("Tuto24_AD", 1);
        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);

    }

    /// <summary>
    /// isOk is set true on every call, so this handler never refuses a click; it only reacts when
    /// the clicked method name is OnGameStart.
    /// </summary>
    void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter[] args) {
        isOk = true;
        if (methodName.CompareTo("OnGameStart") == 0) {
            // With too few hearts for the stage's needHearts, the handler returns while still
            // subscribed, so a later start attempt is checked again.
            if (PlayerData.Instance.heart.IsCantUse(StageInformLobby.Instance.stageWindow.stageItem.needHearts)) {
                return;
            }
            // Removed before the stage comparison, so a start on any other stage with enough
            // hearts also uses up this subscription until the next load.
            UIEventTrigger.clickAction -= EnterStage2;
            // The dialogue appears only when the selected stage id equals the story stage that
            // WorldMapLobby returns for the player's TutoLevelWithoutSurve, cast to int.
            if (SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve)) {
                if (_conversationBox == null) {
                    _conversationBox = FindObjectOfType(typeof(ConversationBox)) as ConversationBox;
                }
                _conversationBox.ShowConversationBox(1004, "상처는 좀 어떠신가요, 막스?", this, "Conversation20", 45,
                    ConversationBox.ConversationType.none);
            }
        }
    }

    public void Conversation20(GameObject go) {
        _conversationBox.ShowConversationBox(1001, "이정도는 괜찮다.\n하지만 아직도 믿기지가 않는군. 힘든 전투였어.", this, "Conversation21", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation21(GameObject go) {
        _conversationBox.ShowConversationBox(1006, "마왕과 함께 있던 몬스터들, 이상하게 처치하는게 쉽지 않아!", this, "Conversation22", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation22(GameObject go) {
        _conversationBox.ShowConversationBox(1000, "너도 느꼈구나 꼬맹이, 소환된 영웅들의 공격이 제대로 먹히지 않는 느낌이었어.", this, "Conversation23", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation23(GameObject go) {
        _conversationBox.ShowConversationBox(1007, "몬스터들. 방어력. 높은 수치로. 증가.", this, "Conversation24", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation24(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "마왕의 검은 마력에 영향을 받은 몬스터들이다.\n방어력에 대한 이해가 필요하다. 선택받은자여.", this, "Conversation25", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation25(GameObject go) {
        _conversationBox.ShowConversationBox(1005, "모든 몬스터들은 방어력을 가지고 있습니다. 방어력은 물리피해를 감소시켜주는\n능력치입니다." +
            "\n물리공격을 행하는 영웅들은 방어력이 높은 몬스터들에게 취약할 수 밖에 없습니다.", this, "Conversation26", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation26(GameObject go) {
        _conversationBox.ShowConversationBox(1001, "따라서, 물리피해를 주는 영웅들을 운용할 때는\n「방어력 감소」에 관련된 스킬이 필요하다.", this, "Conversation27", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation27(GameObject go) {
        _conversationBox.ShowConversationBox(1003, "방어력…감소..?", this, "Conversation28", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation28(GameObject go) {
        _conversationBox.ShowConversationBox(1005, "방어력 감소 스킬을 가진 영웅들은 주변 몬스터의 방어력을 낮추어 줍니다.", this, "Conversation29", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation29(GameObject go) {
        _conversationBox.ShowConversationBox(1006, "그러면 물리피해를 가진 영웅들이 활약할 수 있겠네!", this, "Conversation30", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation30(GameObject go) {
        _conversationBox.ShowConversationBox(1000, "뭐야, 이것도 불공평하잖아. 마법피해는 감소되지 않으면서 물리피해만 감소시킨다는거야?", this, "Conversation31", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation31(GameObject go) {
        _conversationBox.ShowConversationBox(1004, "하지만, 물리피해는 마법피해와 다르게 치명적인 피해를 입힐 수 있어요.\n" +
            "방어력감소 스킬만 잘 갖추어지면, 훨씬 더 높은 화력을 낼 수 있기도 하답니다.", this, "Conversation32", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation32(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "공부하는 건 좋지만, 이제 곧 최하층에 도착한다. 인간들이여.", this, "Conversation33", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation33(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "마왕의 기운이 아직도 느껴지니. 긴장을 풀지 말도록..", this, "Conversation34", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation34(GameObject go) {
        // Final step: once Tuto24_PD = 1 is stored, Start no longer subscribes EnterStage2, so the
        // second chain is not started again on later loads.
        PlayerPrefs.SetInt("Tuto24_PD", 1);
    }
}
