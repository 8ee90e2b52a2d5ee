/*
 * Runs two one-time lobby dialogue sequences, each gated by a PlayerPrefs flag. Awake builds a
 * conversation box and a hidden black overlay. Start either begins the first chain (Conversation1
 * to Conversation15, which stores Tuto21_AD) or only clears LobbyManager.PauseConfirm, and it
 * hooks EnterStage2 into the static click event while Tuto21_PD is unset. Each dialogue step names
 * its successor as a string passed to ShowConversationBox, so the chain advances by callback. The
 * second chain starts from a game-start click on the story stage, freezes time with clicks refused
 * while the overlay shows, and then runs to Conversation30, which stores Tuto21_PD.
 */
using UnityEngine;
using System.Collections;
using System;

public class Tuto21 : MonoBehaviour {
    /// <summary>
    /// Created in Awake and reused by every dialogue step; OnDestroy nulls it, and EnterStage2
    /// looks a box up in the scene again if it is null.
    /// </summary>
    private ConversationBox _conversationBox;
    /// <summary>
    /// Overlay enabled by the Conversation21 coroutine; it is parented to the conversation box, so
    /// it is destroyed along with it.
    /// </summary>
    private GameObject _comingBlackObj;

    private void OnDestroy() {
        _conversationBox = null;
        // clickAction is reached through the type, so it is a static event and a handler left on
        // it would outlive this component; removing a handler that was never added, or was already
        // removed, has no effect.
        UIEventTrigger.clickAction -= EnterStage2;

    }

    private void Awake() {
        // The box is placed at x = 4000 with scale 0.0625 (1/16), and its objs child is
        // deactivated before any dialogue is shown.
        GameObject obj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null,
            Vector3.right * 4000, Vector3.one * 0.0625f);
        _conversationBox = obj.GetComponent<ConversationBox>();
        _conversationBox.objs.SetActive(false);

        _comingBlackObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/comingBlack", _conversationBox.transform, Vector3.zero,
            Vector3.one);
        // SetPanel is given the box's UIPanel so the overlay's render queue is set against that
        // panel; the overlay then stays inactive until Conversation21.
        _comingBlackObj.GetComponent<SetRenderQueue>().SetPanel(_conversationBox.GetComponent<UIPanel>());
        _comingBlackObj.SetActive(false);
    }

    private void Start() {
        // GetInt returns the default 0 when the key has never been written, so the first chain
        // plays on every load until Conversation15 stores 1.
        if (PlayerPrefs.GetInt("Tuto21_AD", 0) <= 0) {
            LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/enterAtmosphere") as AudioClip);
            _conversationBox.ShowConversationBox(1004, "석상의 봉인에는 많은 힘이 담겨있네요.", this, "Conversation1", 45,
                ConversationBox.ConversationType.none, 22f);
        }
        else {
            // When the chain is skipped, PauseConfirm is cleared at once, which is the same end
            // state Conversation15 leaves; the null check allows a scene with no LobbyManager.
            if (LobbyManager.Instance != null) {
                LobbyManager.Instance.PauseConfirm = false;
            }
        }

        // Checked separately from Tuto21_AD; only Conversation30 writes Tuto21_PD, so until then
        // every load subscribes EnterStage2 again.
        if (PlayerPrefs.GetInt("Tuto21_PD", 0) <= 0) {
            UIEventTrigger.clickAction += EnterStage2;
        }
    }

    /// <summary>
    /// No code here calls the ConversationN methods directly; each is the string target of the
    /// previous ShowConversationBox call, so renaming one without updating that string stops the
    /// chain at that point.
    /// </summary>
    public void Conversation1(GameObject go) {
        _conversationBox.ShowConversationBox(1003, "신비한.. 마력.. 차가운..느낌이야..", this, "Conversation2", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation2(GameObject go) {
        _conversationBox.ShowConversationBox(1006, "대체 1000년전의 마법사들은 어떤 힘을 가지고 있던거지? ", this, "Conversation3", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation3(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "1000년전의 고대왕국은 지금처럼 두개의 세계로 분할되지 않았다.\n" +
            "덕분에 최대 황금기를 누렸다.\n" +
            "마력의 폭주로 인해 마왕이 나타나기 전까진 정령과 마족이 모두 평화롭게 살았다.", this, "Conversation4", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation4(GameObject go) {
        // Hands off straight to Conversation6; there is no Conversation5.
        _conversationBox.ShowConversationBox(1000, "잠깐, 넌 그럼 도대체 몇살인거야?", this, "Conversation6", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation6(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "정령은 혼으로 이루어진 존재다.\n" +
            "인간과는 삶의 시간이 다를 수밖에 없다.", this, "Conversation7", 45,
            ConversationBox.ConversationType.none, 22f);

    }

    public void Conversation7(GameObject go) {
        _conversationBox.ShowConversationBox(1001, "그때의 마왕과 지금 우리를 위협하는 마왕은 같은 존재인가?", this, "Conversation8", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation8(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "다르다.\n" +
            "마왕이란 건 마족을 이끄는 수장에게 붙는 칭호같은 것이다.\n" +
            "현재 아델린을 통치하고 있는 마왕은 당시 갓난아기에 불과했었다.", this, "Conversation9", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation9(GameObject go) {
        _conversationBox.ShowConversationBox(1007, "아델린에도. 기계가. 존재합니까? EXIST?", this, "Conversation10", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation10(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "아델린은 아슈렌과 평행한 세상이다.\n" +
            "이곳처럼 발전하진 않았지만, 기계의 잔재들은 분명하게 남아있지.", this, "Conversation11", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation11(GameObject go) {
        _conversationBox.ShowConversationBox(1000, "신기하네~ 한번 가보고 싶어지는데? 여기서 놓친 보물도 거기서 먹을 수 있겠어.", this, "Conversation12", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation12(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "그곳은 마족들에 의해 모두 점령당한 불모지다. 네가 원하는 건 없다.\n" +
            "아슈렌의 인간들은 다른 존재들과의 화합을 인정했지만, 그들은 그렇지 못하다.", this, "Conversation13", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation13(GameObject go) {
        _conversationBox.ShowConversationBox(1005, "이야기는 조금 미뤄두어야 할 것 같습니다.", this, "Conversation14", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation14(GameObject go) {
        _conversationBox.ShowConversationBox(1005, "앞으로의 전투에서도 석상을 잘 활용하는것이 관건이 된다는것을 숙지하십시오.\n" +
            "앞쪽에서 심상치 않은 기운이 느껴집니다.", this, "Conversation15", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    /// <summary>
    /// Closing step of the first chain: Tuto21_AD = 1 makes Start take the else branch on later
    /// loads, and the lobby music replaces the track started in Start.
    /// </summary>
    public void Conversation15(GameObject go) {

        if (LobbyManager.Instance != null) {
            LobbyManager.Instance.PauseConfirm = false;
        }
        PlayerPrefs.SetInt("Tuto21_AD", 1);
        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);
    }

    /// <summary>
    /// isOk is set true first, so this handler itself never refuses a click; it only acts further
    /// when the clicked method name equals OnGameStart, for which CompareTo returns 0.
    /// </summary>
    void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter[] args) {
        isOk = true;
        if (methodName.CompareTo("OnGameStart") == 0) {
            // If the player lacks the hearts that the stage's needHearts requires, the handler
            // returns while still subscribed, so the next OnGameStart click is checked again.
            if (PlayerData.Instance.heart.IsCantUse(StageInformLobby.Instance.stageWindow.stageItem.needHearts)) {
                return;
            }
            // Unsubscribed before the stage comparison, so a start on any other stage with enough
            // hearts also uses up this subscription; Start adds it again on the next load while
            // Tuto21_PD is unset.
            UIEventTrigger.clickAction -= EnterStage2; 
            if (SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve)) {
                // OnDestroy nulls the field, so the box is found in the scene again when needed.
                if (_conversationBox == null) {
                    _conversationBox = FindObjectOfType(typeof(ConversationBox)) as ConversationBox;
                }
                _conversationBox.ShowConversationBox(1004, "조심하세요. 처음보는 마력의 양입니다.", this, "Conversation20", 45,
                    ConversationBox.ConversationType.strongLeftIller);
            }
        }
    }

    public void Conversation20(GameObject go) {
        _conversationBox.ShowConversationBox(1001, "무언가 나타나려한다. 전투를 준비하라.", this, "Hold", 45,
            ConversationBox.ConversationType.none);
    }

    /// <summary>
    /// Time is frozen and DontClickAnything is attached before the coroutine starts, so clicks are
    /// refused for the whole overlay sequence.
    /// </summary>
    public void Hold(GameObject go) {
        Time.timeScale = 0f;
        UIEventTrigger.clickAction += DontClickAnything;
        StartCoroutine(Conversation21());
    }


    IEnumerator Conversation21() {
        _comingBlackObj.SetActive(true);
        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/appearanceBoss") as AudioClip);
        // Counting frames still works with timeScale at 0, because yield return null resumes on
        // the next frame regardless of the time scale.
        for (int i = 0; i < 60; ++i) {
            yield return null;
        }
        // Time.time does not advance while timeScale is 0, so this wait measures unscaledTime; at
        // 60 fps the two waits add up to about 1 + 1.95 = 2.95 seconds.
        float st = Time.unscaledTime;
        while (Time.unscaledTime - st < 1.95f) {
            yield return null;
        }
        // Time and clicks are restored before the next line is shown, so the dialogue that follows
        // runs at normal speed with clicks accepted again.
        Time.timeScale = 1f;
        UIEventTrigger.clickAction -= DontClickAnything;
        _conversationBox.ShowConversationBox(1008, "후후. 예언의 용사들이 네녀석들인가."
            , this, "Conversation22", 45, ConversationBox.ConversationType.strongText, 22f, 297, 22f, false);
    }

    public void Conversation22(GameObject go) {
        _conversationBox.ShowConversationBox(1002, "!!!\n마왕..! 네녀석이 어떻게 여기에.. ", this, "Conversation23", 45,
            ConversationBox.ConversationType.none, 22f);
    }

    public void Conversation23(GameObject go) {
        _conversationBox.ShowConversationBox(1008, "아하하핫! 오랜만이구나 정령의 수호자여,\n"
            + "이런 졸개무리를 데리고 세상을 구하느라 수고가 많구나.", this, "Conversation24", 45,
            ConversationBox.ConversationType.none, 22f, 297, 22f, false);
    }


    public void Conversation24(GameObject go) {
        _conversationBox.ShowConversationBox(1001, "어떻게 된것인가. 이미 마왕이 아슈렌에 넘어왔다는 말인가!", this, "Conversation25", 45,
            ConversationBox.ConversationType.none, 22f);
    }


    public void Conversation25(GameObject go) {
        _conversationBox.ShowConversationBox(1008, "천년전의 예언을 잇는 용사들이라기에 어떠한가 보러왔는데, "
            + "쥐새끼마냥 가련하기 그지없구나.", this, "Conversation26", 45,
            ConversationBox.ConversationType.none, 22f, 297, 22f, false);
    }


    public void Conversation26(GameObject go) {
        _conversationBox.ShowConversationBox(1005, "(루시, 마왕을 공격할 수 있습니까?)", this, "Conversation27", 45,
            ConversationBox.ConversationType.none, 22f);
    }


    public void Conversation27(GameObject go) {
        _conversationBox.ShowConversationBox(1003, "(마왕.. 영체로.. 넘어왔어.. 공격은..안 맞아..)", this, "Conversation28", 45,
            ConversationBox.ConversationType.none, 22f);
    }


    public void Conversation28(GameObject go) {
        _conversationBox.ShowConversationBox(1008, "충분한 마나가 모이면 곧 아슈렌은 나의 것이 된다.\n하지만, "
            + "네녀석들은 불완전한 지금의 나라도 짓밟아버릴 수 있을 것 같구나.", this, "Conversation29", 45,
            ConversationBox.ConversationType.none, 22f, 297, 22f, false);

    }

    public void Conversation29(GameObject go) {
        _conversationBox.ShowConversationBox(1008, "후후..반가웠다. 소환사여. 그리고 잘 가거라.", this, "Conversation30", 45,
            ConversationBox.ConversationType.none, 22f, 297, 22f, false);
    }

    public void Conversation30(GameObject go) {
        // Once Tuto21_PD = 1 is stored, Start no longer subscribes EnterStage2, so the second
        // chain is not started again on later loads.
        PlayerPrefs.SetInt("Tuto21_PD", 1);
    }

    /// <summary>
    /// Refuses every click while it is attached; Hold adds it and the Conversation21 coroutine
    /// removes it after the wait.
    /// </summary>
    void DontClickAnything(ref bool isOk, string methodName, object[] args) {
        isOk = false;
    }
}
