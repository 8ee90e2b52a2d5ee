/*
 * Plays a scripted boss scene in a ConversationBox, and then a second scene when the player starts
 * the story stage for the current tutorial level. Each ConversationN step passes the name of the
 * next step to ShowConversationBox, so the lines form a chain. Where an effect needs time, a step
 * refuses all clicks with DontClickAnything and uses Invoke to run the next step after a delay;
 * that next step lifts the block. Two PlayerPrefs flags, Tuto30_AD and Tuto30_PD, are checked in
 * Start and set by the last step of each scene. The second scene is armed by subscribing
 * EnterStage2 to the shared UIEventTrigger.clickAction delegate.
 */
using UnityEngine;

public class Tuto30 : MonoBehaviour
{
    ConversationBox _conversationBox = null;
    GameObject _flickerLight = null;
    GameObject _artifact = null;

    /// <summary>
    /// clickAction is reached through the type and outlives this object, so EnterStage2 is removed
    /// here. Removing a handler that was never subscribed does nothing.
    /// </summary>
    void OnDestroy()
    {
        _conversationBox = null;
        _flickerLight = null;
        _artifact = null;

        UIEventTrigger.clickAction -= EnterStage2;
    }

    /// <summary>
    /// Loads the conversation box at (4000, 0, 0), scaled to 1/16. The flicker light and the art1
    /// artifact are hung under it, and all stay hidden until a scene step enables them.
    /// </summary>
    void Awake()
    {
        // 보스 대화 연출
        GameObject tempObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox", null,
            Vector3.right * 4000f, Vector3.one * 0.0625f);
        _conversationBox = tempObj.GetComponent<ConversationBox>();
        _conversationBox.objs.SetActive(false);
        _flickerLight = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/flickerLight", _conversationBox.transform,
            Vector3.zero, Vector3.one);
        _flickerLight.SetActive(false);

        _artifact = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/artifact", _conversationBox.transform,
            Vector3.up * 100f, Vector3.one);
        _artifact.GetComponentInChildren<UISprite>().spriteName = "art1";
        _artifact.SetActive(false);
    }

    void Start()
    {
        // GetInt returns the default 0 when the key is absent, so the boss scene plays until
        // Conversation28 stores 1.
        if (UnityEngine.PlayerPrefs.GetInt("Tuto30_AD", 0) <= 0)
        {
            LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/appearanceBoss") as AudioClip);

            _conversationBox.ShowConversationBox(1008, "후후. 역시 보물을 가지러 온것인가. 하찮은 것들.",
                this, "Conversation1", 45, ConversationBox.ConversationType.none, 22f, 297, 22f, false, null);
        }
        else
        {
            // 3.3.13 필드보스가 등장했을 시, 턴이 넘어가는 부분 처리. 
            if (LobbyManager.Instance != null)
                LobbyManager.Instance.PauseConfirm = false;
        }

        // This check is independent of the first flag. The stage-entry filter is subscribed until
        // Conversation37 stores Tuto30_PD, even if the boss scene was already seen.
        if (UnityEngine.PlayerPrefs.GetInt("Tuto30_PD", 0) <= 0)
        {
            UIEventTrigger.clickAction += EnterStage2;
        }
    }

    /// <summary>
    /// Each step from here shows one line and names the next ConversationN method to run.
    /// </summary>
    public void Conversation1(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "이미 보물의 존재를 알고 있었나!", this, "Conversation2", 45, 
            ConversationBox.ConversationType.strongLeftIller, 22f, 297, 22f, true, null);
    }

    public void Conversation2(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "잘도 이곳까지 도착했다만, 힘이 바닥을 보이는구나.\n" +
            "예언의 존재들이여, 안됐지만 고대 수호자의 보물은 내가 가져가도록 하지. 후후..", 
            this, "Conversation3", 45, ConversationBox.ConversationType.none, 22f, 297, 22f, false, null);
    }

    /// <summary>
    /// A timed step: the flicker light is enabled, and every click is refused for 0.5s until
    /// Conversation4 removes the block.
    /// </summary>
    public void Conversation3(GameObject go)
    {
        _flickerLight.SetActive(true);

        UIEventTrigger.clickAction += DontClickAnything;
        Invoke("Conversation4", 0.5f);
    }

    /// <summary>
    /// Reached through Invoke, which calls methods without parameters, so this step takes no
    /// GameObject argument.
    /// </summary>
    public void Conversation4()
    {
        UIEventTrigger.clickAction -= DontClickAnything;

        // This line names Conversation6 as the step that follows.
        _conversationBox.ShowConversationBox(1005, "으윽! 몸이 움직이지 않습니다!", this, "Conversation6", 45,
            ConversationBox.ConversationType.strongLeftIller, 22f, -1, 22f, true, null);
    }

    public void Conversation6(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "보물을…탈환..해야한다..!! " +
            "루시! 마왕을 막아..!", this, "Conversation7", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation7(GameObject go)
    {
        _conversationBox.ShowConversationBox(1003, "루시의..마력이..통하지..않아..",
            this, "Conversation8", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation8(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "제발..!! 움직여..!", this, "Conversation9", 45,
            ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation9(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "크윽.. 이정도로 성장했는가…", 
            this, "Conversation10", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation10(GameObject go)
    {
        _conversationBox.ShowConversationBox(1007, "위험! 위험! 마력 피해. 탈출 요망. ESCAPE.",
            this, "Conversation11", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    /// <summary>
    /// Blocks clicks for 0.5s before FirstLight runs. FirstLight adds 0.05s before Conversation12
    /// lifts the block, so the pause is 0.55s in all.
    /// </summary>
    public void Conversation11(GameObject go)
    {
        UIEventTrigger.clickAction += DontClickAnything;
        Invoke("FirstLight", 0.5f);
    }

    void FirstLight()
    {
        _flickerLight.SetActive(true);

        Invoke("Conversation12", 0.05f);
    }

    public void Conversation12()
    {
        UIEventTrigger.clickAction -= DontClickAnything;

        _conversationBox.ShowConversationBox(1010, "멈추어라, 마왕!\n" +
            "레 데브 알리센 카이어스 뷔 !", this, "Conversation13", 45, 
            ConversationBox.ConversationType.strongText_LeftIller, 22f, -1, 22f, true, null);        
    }

    public void Conversation13(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "!?\n" +
            "네녀석은?", this, "Conversation14", 45, 
            ConversationBox.ConversationType.strongRightIller, 22f, 297, 22f, false, null);
    }

    public void Conversation14(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "수호자 여러분, 정신들 차리세요!\n" +
            "제가 마왕에게 주박을 걸었습니다. 이 틈에 보물을 부탁드립니다!!",
            this, "Conversation15", 45, ConversationBox.ConversationType.none, 22f, 297, 22f, true, null);
    }

    public void Conversation15(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "크으..윽! 뭐냐 이 힘은..!\n" +
            "이몸은 마계의 주인이다!! 이따위 얄팍한 결계따위로..!!",
            this, "Conversation16", 45, ConversationBox.ConversationType.none, 22f, 297, 22f, false, null);
    }

    public void Conversation16(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "하윽..! 오래버티지 못합니다!!\n" +
            "어서 보물을 탈환하세요!", this, "Conversation17", 45, 
            ConversationBox.ConversationType.strongLeftIller, 22f, 297, 22f, true, null);
    }

    public void Conversation17(GameObject go)
    {
        UIEventTrigger.clickAction += DontClickAnything;
        Invoke("SecondLight", 0.75f);
    }

    /// <summary>
    /// Lifts the block set in Conversation17 after 0.75s, plays the success sound, and shows the
    /// artifact along with this line.
    /// </summary>
    void SecondLight()
    {
        UIEventTrigger.clickAction -= DontClickAnything;
        LobbySoundManager.Instance.PlaySuccessSound();
        _artifact.SetActive(true);
        _conversationBox.ShowConversationBox(1000, "됐어! 보물은 무사해! " +
            "어서 결계를 닫아버려!!", this, "Conversation18", 45, 
            ConversationBox.ConversationType.strongLeftIller, 22f, -1, 22f, true, null);
    }

    public void Conversation18(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "하압!!", this, "Conversation19", 70, 
            ConversationBox.ConversationType.strongText, 22f, -1, 22f, true, null);
    }

    /// <summary>
    /// The longest pause in the scene: clicks are refused for 1.0s until Conversation20 runs.
    /// </summary>
    public void Conversation19(GameObject go)
    {
        _flickerLight.SetActive(true);

        UIEventTrigger.clickAction += DontClickAnything;
        Invoke("Conversation20", 1.0f);
    }

    /// <summary>
    /// Switches the music to startTravel before lifting the click block.
    /// </summary>
    public void Conversation20()
    {
        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/startTravel") as AudioClip);

        UIEventTrigger.clickAction -= DontClickAnything;

        _conversationBox.ShowConversationBox(1010, "헉..헉..\n성공..입니다..", 
            this, "Conversation21", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation21(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "신녀님! 괜찮으신가요?", 
            this, "Conversation22", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation22(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "전..괜찮습니다.. 헉..헉..\n" +
            "미완성이지만 결계에 모든 마력을 쏟아부었습니다.\n" +
            "당분간은 마왕을 가둬둘 수... 있을.. 거에요..",
            this, "Conversation23", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation23(GameObject go)
    {
        _conversationBox.ShowConversationBox(1003, "결계마법.. 마나.. 많이.. 필요해..",
            this, "Conversation24", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation24(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "오래 버티지는 못해요. " +
            "마왕이 마력을 회복하는 즉시 풀려날 겁니다.\n" +
            "서둘러 남은 보물을 모아주셔야 해요.. 여러분..",
            this, "Conversation25", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation25(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "큰 빚을 졌군. 인간이여.",
            this, "Conversation26", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation26(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "저런 괴물을 처치하려면.. 아직도 힘이 더 필요해!", 
            this, "Conversation27", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation27(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "목적은 달성했다.\n" +
            "우선은 이곳을 벗어나도록 하지.",
            this, "Conversation28", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    /// <summary>
    /// The last step of the boss scene. It starts no further line, lets the lobby confirm flow
    /// resume, stores Tuto30_AD so Start skips the scene next time, restores the lobby music, and
    /// hides the artifact.
    /// </summary>
    public void Conversation28(GameObject go)
    {
        if (LobbyManager.Instance != null)
            LobbyManager.Instance.PauseConfirm = false;

        PlayerPrefs.SetInt("Tuto30_AD", 1);
        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);

        _artifact.SetActive(false);
    }

    /// <summary>
    /// Acts as an observer rather than a gate. isOk is set to true first, so no click is ever
    /// refused here; only OnGameStart is examined.
    /// </summary>
    void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter[] args)
    {
        isOk = true;

        if (methodName.CompareTo("OnGameStart") == 0)
        {
            // When the stage's heart cost can't be paid, the handler returns while still
            // subscribed, so the next OnGameStart is checked again.
            if (PlayerData.Instance.heart.IsCantUse(StageInformLobby.Instance.stageWindow.stageItem.needHearts))
            {
                return;
            }

            // One-shot from here: the handler unsubscribes whether or not the selected stage is
            // the story stage. Starting any other stage with enough hearts ends the watch for this
            // object.
            UIEventTrigger.clickAction -= EnterStage2;

            // The scene plays only when the selected stage equals the story stage that
            // GetStageIdForGenStory returns for the current tutorial level.
            if (SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve))
            {
                // Unity's == null is also true for a destroyed object, so a lost box reference is
                // replaced by any ConversationBox found in the scene.
                if (_conversationBox == null)
                    _conversationBox = FindObjectOfType(typeof(ConversationBox)) as ConversationBox;

                LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/enterAtmosphere") as AudioClip);

                _conversationBox.ShowConversationBox(1010, "지하던전에서 얻어주신 수호자의 보물은 고대왕국의 수호자들이 남겨놓은 힘입니다.\n" +
                    "그들은 높은 마력의 정수인 다크소울을 활용해 영웅들을 소환하는 것이\n" +
                    "가능했습니다.",
                    this, "Conversation30", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
                // The artifact is shown alongside the first line and hidden again in
                // Conversation35.
                _artifact.SetActive(true);
            }
        }
    }

    public void Conversation30(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "그러면 이제 저희도 그 힘을 사용할 수 있는 것입니까?",
            this, "Conversation31", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation31(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "그렇습니다.\n전투 중에 「 다크소울 상점 」에서 다크소울을 사용해 다양한 영웅들을 소환 할 수\n있으실 거에요.",
            this, "Conversation32", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation32(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "전력에 큰 도움이 되겠군.",
            this, "Conversation33", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation33(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "하지만, 실패할때도 있으니 조심하셔야 합니다.\n다크소울을 어떻게 사용하실지는 소환사님이 결정해 주셔야 합니다.",
            this, "Conversation34", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation34(GameObject go)
    {
        _conversationBox.ShowConversationBox(1000, "하이리스크 하이리턴이라 이건가? 맘에 들어.",
            this, "Conversation35", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation35(GameObject go)
    {
        _artifact.SetActive(false);
        _conversationBox.ShowConversationBox(1010, "저는 이만 사원으로 돌아가야 할 것 같군요.\n결계를 유지하는데 최선을 다하고 있겠습니다.\n여러분들께는 보물회수를 부탁드리겠습니다.",
            this, "Conversation36", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    public void Conversation36(GameObject go)
    {
        _conversationBox.ShowConversationBox(1010, "다음 보물은 세이렌의 빙하동굴에 남겨져 있습니다.\n이곳 드래곤의 둥지를 지나면 곧 도착 하실 겁니다.\n그대들에게 아슈렌의 영광이 함께하길..",
            this, "Conversation37", 45, ConversationBox.ConversationType.none, 22f, -1, 22f, true, null);
    }

    /// <summary>
    /// The final step. It stores Tuto30_PD so that Start no longer subscribes EnterStage2.
    /// </summary>
    public void Conversation37(GameObject go)
    {
        PlayerPrefs.SetInt("Tuto30_PD", 1);
    }

    /// <summary>
    /// Unlike the filter of the same name in Tuto3, this one refuses every click, with no
    /// pass-through list and no hint; it is used only during the timed pauses between lines.
    /// </summary>
    void DontClickAnything(ref bool isOk, string methodName, object[] args = null)
    {
        isOk = false;
    }
}
