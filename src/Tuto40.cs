/*
 * Plays two scripted dialogue sequences in the lobby through a ConversationBox that Awake loads.
 * Each step calls ShowConversationBox with a line of text, this component and the name of the next
 * method as a string. The play order follows those strings, not the numbers in the method names.
 * Start runs the first sequence unless the Tuto40_AD preference is already positive; it shows,
 * then hides, an artifact sprite partway through. The second sequence starts from EnterStage2, a
 * handler on the static UIEventTrigger.clickAction, when a game-start click for the story stage
 * passes the heart check, and it ends by setting Tuto40_PD.
 */
using UnityEngine;

public class Tuto40 : MonoBehaviour
{
    /// <summary>
    /// Created in Awake and reused by every step; EnterStage2 searches the scene for a box again if
    /// this reference is null.
    /// </summary>
    ConversationBox _conversationBox;
    /// <summary>
    /// Child of the conversation box, kept hidden except between Conversation18 and Conversation23.
    /// </summary>
    GameObject      _artifact;

    void OnDestroy()
    {
        _conversationBox = null;
        _artifact        = null;

        // clickAction is reached through the type, so it outlives this object; removing
        // EnterStage2 here keeps a destroyed component from handling later clicks. Removing a
        // handler that was never added, as when Tuto40_PD was already set, does nothing for C#
        // delegates.
        UIEventTrigger.clickAction -= EnterStage2;
    }
    void Awake()
    {
        // Loaded with no parent in Awake, so the box exists before Start makes the first
        // ShowConversationBox call.
        GameObject obj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox",null, Vector3.right * 4000.0f, Vector3.one * 0.0625f);
        _conversationBox = obj.GetComponent<ConversationBox>();

        // Hidden at load, so nothing from the box shows when Start skips the first sequence.
        _conversationBox.objs.SetActive(false);

        // 아티팩트 불러오기
        _artifact = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/artifact", _conversationBox.transform, Vector3.up * 100.0f, Vector3.one);
        // Sets the artifact image for this stage; Tuto41 uses the same prefab with a different
        // sprite name.
        _artifact.GetComponentInChildren<UISprite>().spriteName = "item_DragonScale";
        // Stays hidden until Conversation18 turns it on.
        _artifact.SetActive(false);
    }

    void Start()
    {
        // GetInt returns the default 0 for a key never written, so the first sequence plays on
        // every load until Conversation23 stores 1.
        if(PlayerPrefs.GetInt("Tuto40_AD", 0) <= 0)
        {
            LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/startTravel") as AudioClip);

            _conversationBox.ShowConversationBox(1002, "휴..  가까스로 처치했나.",  this, "Conversation1");
        }
        else if(LobbyManager.Instance != null)
        {
            // When the sequence is skipped, PauseConfirm is cleared here, as Conversation23 does
            // at the end of a played sequence; the null check covers scenes without a
            // LobbyManager.
            LobbyManager.Instance.PauseConfirm = false;
        }

        // Subscribes only while the second sequence has not finished; once Conversation43 sets
        // Tuto40_PD, later loads never add the handler.
        if(PlayerPrefs.GetInt("Tuto40_PD", 0) <= 0)
        {
            UIEventTrigger.clickAction += EnterStage2;
        }
    }


    public void Conversation1(GameObject go)
    {
        // Some steps pass two extra arguments, 45 or 54 and a ConversationType, while the rest use
        // the shorter form of the call.
        _conversationBox.ShowConversationBox(1005, "애기는? 애기는 어떤데?",  this, "Conversation2", 45, ConversationBox.ConversationType.strongText);
    }
    public void Conversation2(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "살아있습니다. 기절한것 뿐이에요.",  this, "Conversation3");
    }
    public void Conversation3(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "다행이군.",  this, "Conversation4");
    }
    public void Conversation4(GameObject go)
    {
        // Names Conversation6 next, so there is no Conversation5; after Conversation6 the chain
        // detours through Conversation100 to Conversation104 and returns at Conversation7.
        _conversationBox.ShowConversationBox(1000, "막무가내로 달려가서, 싸우지도 못하는 우리를 위험에 빠뜨리다니. 어떻게 생각해?",  this, "Conversation6");
    }
    
    public void Conversation6(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "죄송합니다. 다시는 이런 일이 없도록 하겠습니다.",  this, "Conversation100");   
    }


    public void Conversation100(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "그렇게 용을 품에 안고 죄송하다고 말해봐야 설득력이 없는데요?",  this, "Conversation101");
    }
    public void Conversation101(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "아! 나도 모르게 그만…",  this, "Conversation102");
    }
    public void Conversation102(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "어이! 그렇다고 팔을 풀면 어떡해! 떨어지잖아!",  this, "Conversation103", 45, ConversationBox.ConversationType.strongLeftIller);
    }
    public void Conversation103(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "꺄악! 미안해!",  this, "Conversation104", 45, ConversationBox.ConversationType.strongLeftIller);
    }
    public void Conversation104(GameObject go)
    {
        _conversationBox.ShowConversationBox(1003, "오늘.. 레아는.. 좀 이상해..",  this, "Conversation7");
    }

    public void Conversation7(GameObject go)
    {
        // While added, DontClickAnything sets isOk to false for every click action raised, holding
        // input during the one-second delay before Conversation8.
        UIEventTrigger.clickAction += DontClickAnything;

        // Invoke calls the method by name after one second, which is why Conversation8 takes no
        // GameObject parameter, unlike the steps named to the box.
        Invoke("Conversation8", 1.0f);

        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/victoryOfGlory") as AudioClip);
    }


    public void Conversation8()
    {
        // Removes the blocker that Conversation7 added, so clicks work again once this line is
        // shown.
        UIEventTrigger.clickAction -= DontClickAnything;
        // 드래곤 1
        _conversationBox.ShowConversationBox(1009, "…………………………………\n엘whne tes..Gauis..엘프..여..",  this, "Conversation9", 54, ConversationBox.ConversationType.strongText);
    }

    public void Conversation9(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "? 네? 누가 부르셨습니까?",  this, "Conversation10");
    }
    public void Conversation10(GameObject go)
    {
        _conversationBox.ShowConversationBox(1009, "엘프와 그의 일행들이여.. 그대들의 용기에 감사를 보낸다.",  this, "Conversation11", 54, ConversationBox.ConversationType.strongText);
    }
    public void Conversation11(GameObject go)
    {
        _conversationBox.ShowConversationBox(1000, "뭐야.. 이 목소리는..?\n나한테만 들리는거 아니지?",  this, "Conversation200");
    }
    public void Conversation200(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "머..머릿속에서 소리가 울려.",  this, "Conversation12");
    }


    public void Conversation12(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "이건… 진언! 누구시죠?",  this, "Conversation13" ,45 ,ConversationBox.ConversationType.strongLeftIller);
    }
    public void Conversation13(GameObject go)
    {
        _conversationBox.ShowConversationBox(1009, "짐은 아델린의 드래곤들의 왕이다.\n짐의 혈육을 구해주어 고맙다. 작은 존재들이여.",  this, "Conversation14" ,54 ,ConversationBox.ConversationType.strongText);
    }
    public void Conversation14(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "이 아이가 어떻게 이곳으로 넘어온 것입니까?",  this, "Conversation15");
    }
    public void Conversation15(GameObject go)
    {
        _conversationBox.ShowConversationBox(1009, "마력의 폭주로 열린 균열에 휩쓸렸다.\n그대들은 예언을 잇는 자들인가.. 맑은 마나를 가지고 있군.",  this, "Conversation16" ,54 ,ConversationBox.ConversationType.strongText);
    }

    public void Conversation16(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "저희는 마왕의 침공을 막기 위한 소환사와 여덟 수호자들입니다.\n저희에게 힘을 나눠주실 수 있습니까?",  this, "Conversation17");
    }
    public void Conversation17(GameObject go)
    {
        _conversationBox.ShowConversationBox(1009, "드래곤들은 중립을 지키는 자들이다.\n허나 큰 은혜를 입었으니 그 아이의 비늘을 하나 가지고 가도록 하라. ",  this, "Conversation18" ,54 ,ConversationBox.ConversationType.strongText);
    }
    public void Conversation18(GameObject go)
    {
        LobbySoundManager.Instance.PlaySuccessSound();

        // The artifact appears with the success sound and stays visible through Conversation22.
        _artifact.SetActive(true);

        _conversationBox.ShowConversationBox(1009, "앞으로 그대들의 의지에 동조하는 근처 드래곤들의 힘을 빌릴 수 있을 것이다.",  this, "Conversation19" , 54, ConversationBox.ConversationType.strongText);
    }


    public void Conversation19(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "감사합니다. 드래곤의 주인이시여.",  this, "Conversation20");
    }

    public void Conversation20(GameObject go)
    {
        // The player's name from PlayerData is joined into the line when this step runs.
        _conversationBox.ShowConversationBox(1009, "그곳에 있는자가 " + PlayerData.Instance.myName + "인가.\n자네의 미래에 큰 갈림길이 하나 있다네. 선택은 자네의 몫. 하지만..\n무엇이든지 보이는대로 믿고 판단하지 않길 바라네.",  this, "Conversation300" ,54, ConversationBox.ConversationType.strongText);
    }

    public void Conversation300(GameObject go)
    {
        _conversationBox.ShowConversationBox(1009, "밝음과 어두움, 선과 악을 가르는 것은 자네가 서 있는 자리에 따라\n달라지는 것이니.\n새햐얀 가면을 뒤집어쓴 악한, 순백의 어둠을 경계하게.",  this, "Conversation21" ,54, ConversationBox.ConversationType.strongText);
    }
    public void Conversation21(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "그건.. 어떤 의미인가요?",  this, "Conversation22");
    }
    public void Conversation22(GameObject go)
    {
        _conversationBox.ShowConversationBox(1009, "이 이상은 개입할 수 없다.\n드래곤의 축복이 너희와 함께할 것이다\n..gius..dan..shi..",  this, "Conversation23" ,54, ConversationBox.ConversationType.strongText);
    }

    public void Conversation23(GameObject go)
    {
        // Last step of the first sequence: it names no next method, so the chain stops here.
        if(LobbyManager.Instance != null)
        {
            LobbyManager.Instance.PauseConfirm = false;
        }

        // Storing 1 makes Start skip this sequence on every later load.
        PlayerPrefs.SetInt("Tuto40_AD", 1);

        _artifact.SetActive(false);

        // Restores the lobby music that Start replaced before the first line.
        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);
    }

    /// <summary>
    /// Matches the ref bool handler shape of clickAction; it ignores the method name and arguments
    /// and refuses every click while subscribed.
    /// </summary>
    void DontClickAnything(ref bool isOk, string methodName, object[] args)
    {
        isOk = false;
    }




    // Tuto40 PlayData
    void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter []args)
    {
        // isOk is set to true first, so this handler never blocks a click, including the ones it
        // ignores.
        isOk = true;

        // Only the click that targets OnGameStart matters; CompareTo returning 0 means the names
        // are equal.
        if(methodName.CompareTo("OnGameStart") == 0)
        {
            // When the player cannot spend the hearts the stage needs, the handler stays
            // subscribed, so the next OnGameStart click is checked again.
            if(PlayerData.Instance.heart.IsCantUse(StageInformLobby.Instance.stageWindow.stageItem.needHearts))
            {
                return;
            }
            else
            {
                // Unsubscribing before the stage check makes this one-shot: if the selected stage
                // is not the story stage, the dialogue is not offered again until a new Tuto40
                // runs Start.
                UIEventTrigger.clickAction -= EnterStage2;

                // The dialogue plays only when the selected stage id equals the story stage id for
                // the player's tutorial level, cast to int from TutoLevelWithoutSurve.
                if(SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve))
                {
                    // Falls back to any ConversationBox in the scene if the field was cleared, as
                    // OnDestroy does.
                    if(_conversationBox == null)
                        _conversationBox = FindObjectOfType(typeof(ConversationBox)) as ConversationBox;

                    // Starts the second sequence, which runs by name from Conversation30 to
                    // Conversation43.
                    _conversationBox.ShowConversationBox(1004, "신녀님으로 부터의 연락이 도착했어요.\n결계의 힘이 약해지고 있으니 서둘러달라고 합니다. 그리고..",  this, "Conversation30");
                }
            }
        }
    }

    public void Conversation30(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "무슨일인가?",  this, "Conversation31");
    }

    public void Conversation31(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "왕국의 제1왕녀님께서 실종되셨다고 합니다.",  this, "Conversation32");
    }

    public void Conversation32(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "뭐라! 왕녀님이 어찌 되셨다고?\n좀 더 자세히 말해봐! 어서!",  this, "Conversation33", 45, ConversationBox.ConversationType.strongLeftIller);
    }

    public void Conversation33(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "자세한건 쓰여있지 않아요..\n게다가 제도 전체에 마물들에 대한 공포가 확산되고 있다고 합니다.",  this, "Conversation34");
    }

    public void Conversation34(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "왕녀는 어떤 사람이야?",  this, "Conversation35");
    }

    public void Conversation35(GameObject go)
    {
        _conversationBox.ShowConversationBox(1007, "검색결과. 송출. 샤르헨 왕국 제1왕녀. 아멜리아 샤르헨. 현 21세. 문무겸비. 왕국 최고의 미녀. 1순위 계승자.",  this, "Conversation36");
    }
    public void Conversation36(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "왕녀님은 그야말로 왕국 최고의 보물이네.\n항상 정의롭고 어둠에 굴복하지 않으시는 빛과 같은 분.",  this, "Conversation37");
    }
    public void Conversation37(GameObject go)
    {
        // Names Conversation400, which then leads back into the chain at Conversation38.
        _conversationBox.ShowConversationBox(1003, "루시는.. 왕녀 만났어.. 소환사와.. 비슷한.. 따뜻한.. 마력.. 가지고있어..",  this, "Conversation400");
    }

    public void Conversation400(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "네. 말 그대로 희망이죠. 잘 모르겠지만 아마 그녀의 영향력 때문에 마왕이 손을 대지 않았을까요. 어쩌면 최악의 경우도...",  this, "Conversation38");
    }

    public void Conversation38(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "제기랄! 마왕 이자식… 제멋대로 구는군.",  this, "Conversation39");
    }
    public void Conversation39(GameObject go)
    {
        _conversationBox.ShowConversationBox(1000, "불평은 가면서! 안 그래도 누구 덕에 시간 많이 잡아먹었어.",  this, "Conversation40");
    }
    public void Conversation40(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "…",  this, "Conversation41");
    }
    public void Conversation41(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "동굴의 입구에 도착했다.\n이곳은.. 이미 몬스터들로 가득차있군.",  this, "Conversation42");
    }
    public void Conversation42(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "모두 제거한다!",  this, "Conversation43"   ,45 ,ConversationBox.ConversationType.strongText);
    }

    public void Conversation43(GameObject go)
    {
        // End of the second sequence: setting Tuto40_PD stops Start from subscribing EnterStage2
        // on later loads.
        PlayerPrefs.SetInt("Tuto40_PD", 1);

    }

}
