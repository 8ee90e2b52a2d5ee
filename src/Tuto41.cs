/*
 * Runs two lobby dialogue sequences through a ConversationBox loaded in Awake, chaining the steps
 * by passing the next method's name as a string to ShowConversationBox. The first sequence plays
 * from Start until Conversation13 sets Tuto41_AD. EnterStage2 is always added to the static
 * UIEventTrigger.clickAction. On an affordable OnGameStart click for the story stage, it starts
 * the second sequence, but only while Tuto41_PD is unset. That sequence shows the brooch artifact
 * from Conversation30 to Conversation35 and sets Tuto41_PD at Conversation43.
 */
using UnityEngine;

public class Tuto41 : MonoBehaviour
{
    /// <summary>
    /// Shared by every step; EnterStage2 searches the scene for a box if this is null.
    /// </summary>
    ConversationBox _conversationBox;
    /// <summary>
    /// Child of the conversation box, visible only between Conversation30 and Conversation35.
    /// </summary>
    GameObject      _artifact;

    void OnDestroy()
    {
        _conversationBox = null;
        _artifact        = null;

        // The event is static, so the handler must be removed here, or it would keep running after
        // this object is destroyed.
        UIEventTrigger.clickAction -= EnterStage2;
    }

    void Awake()
    {
        GameObject obj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ConversationBox",null, Vector3.right * 4000.0f, Vector3.one * 0.0625f);
        _conversationBox = obj.GetComponent<ConversationBox>();

        // Keeps the box's objs hidden when Start has nothing to show.
        _conversationBox.objs.SetActive(false);

        // 아티팩트 불러오기
        _artifact = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/artifact", _conversationBox.transform, Vector3.up * 100.0f, Vector3.one);
        // Uses the shared artifact prefab with the brooch sprite for this stage.
        _artifact.GetComponentInChildren<UISprite>().spriteName = "item_Brooch";
        _artifact.SetActive(false);
    }

    void Start()
    {
        // A missing key reads as 0, so the first sequence plays until Conversation13 stores 1.
        if(PlayerPrefs.GetInt("Tuto41_AD", 0) <= 0)
        {
            LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/intro") as AudioClip);

            _conversationBox.ShowConversationBox(1002, "잠시.. 멈추어라.",  this, "Conversation1");
        }
        else if(LobbyManager.Instance != null)
        {
            // A skipped sequence clears PauseConfirm directly, as Conversation13 does after a
            // played one.
            LobbyManager.Instance.PauseConfirm = false;
        }

        // Unlike Tuto40, this subscribes on every load; the Tuto41_PD check happens inside
        // EnterStage2, after the handler has already removed itself.
        UIEventTrigger.clickAction += EnterStage2;
    }


    public void Conversation1(GameObject go)
    {
        _conversationBox.ShowConversationBox(1003, "…여기.. 소름끼쳐..",  this, "Conversation2");
    }
    public void Conversation2(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "무슨 일이야?",  this, "Conversation3");
    }
    public void Conversation3(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "앞쪽에 처음 보는 마나의 흐름이 존재한다.\n기분나쁜 마력이로군.",  this, "Conversation4");
    }
    public void Conversation4(GameObject go)
    {
        // Names Conversation6 next; there is no Conversation5, and the string, not the number,
        // sets the order.
        _conversationBox.ShowConversationBox(1003, "우리랑.. 다른 느낌.. 검은..마력..",  this, "Conversation6");
    }


    public void Conversation6(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "뭐 아무것도 안느껴지는데? 그냥 추워서 그런거 아닐까?!",  this, "Conversation7"); 
    }

    public void Conversation7(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "우리의 마나를 빨아들이는 느낌이로군.\n마나로 이루어진 나는 1초라도 빨리 이곳을 나가고 싶을정도로 강렬한 불쾌함이다.",  this, "Conversation8");
    }
    public void Conversation8(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "보물이 안쪽에 있는 이상, 돌파해야 해요.",  this, "Conversation9");
    }
    public void Conversation9(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "진, 루시. 계속 마나의 흐름을 감지해주게.\n아직은 마왕이 결계에 갇혀 있을 터, 마왕의 힘은 아닐 것이다.",  this, "Conversation10");
    }
    public void Conversation10(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "마왕이 아닌데도 이 정도 힘이라니... 이 세상은 대체 어떻게 생겨 먹은 거야?",  this, "Conversation11");
    }
    public void Conversation11(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "아직 저희가 모르는 것이 너무 많습니다.\n우선은 전열을 가다듬고 힘을 키우는데 집중해야 합니다. 안쪽으로 진입합니다.",  this, "Conversation12");
    }
    public void Conversation12(GameObject go)
    {
        _conversationBox.ShowConversationBox(999, "...",  this, "Conversation13");
    }

    public void Conversation13(GameObject go)
    {
        // Last step of the first sequence; it names no next method.
        if(LobbyManager.Instance != null)
        {
            LobbyManager.Instance.PauseConfirm = false;
        }

        // Storing 1 makes Start skip this sequence from now on.
        PlayerPrefs.SetInt("Tuto41_AD", 1);

        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/Lobby/lobbyBGM") as AudioClip);
    }



    // Tuto41 PlayData
    void EnterStage2(ref bool isOk, string methodName, EventDelegate.Parameter []args)
    {
        // Set first, so this handler never blocks the click, whatever it decides below.
        isOk = true;
        if(methodName.CompareTo("OnGameStart") == 0)
        {
            // Without enough hearts for the stage, it returns while still subscribed, so a later
            // OnGameStart click tries again.
            if(PlayerData.Instance.heart.IsCantUse(StageInformLobby.Instance.stageWindow.stageItem.needHearts))
            {
                return;
            }
            else
            {
                // Removed before the stage and Tuto41_PD checks, so any affordable game start ends
                // this handler's work for this object's lifetime.
                UIEventTrigger.clickAction -= EnterStage2;

                if(SelectStageLobby.Instance.SelectStageId.Value == WorldMapLobby.Instance.GetStageIdForGenStory((int)PlayerData.Instance.TutoLevelWithoutSurve))
                {
                    // Offers the second sequence only until Conversation43 sets Tuto41_PD.
                    if(PlayerPrefs.GetInt("Tuto41_PD", 0) <= 0)
                    {
                        if(_conversationBox == null)
                            _conversationBox = FindObjectOfType(typeof(ConversationBox)) as ConversationBox;

                        // Switches the music as the second sequence begins.
                        LobbySoundManager.Instance.ChangeBGM(Resources.Load("Sounds/BGMs/intro") as AudioClip);
                        _conversationBox.ShowConversationBox(1000, "어라? 좋은 거 주웠다! 반짝이야!",  this, "Conversation30");
                    }
                }
            }
        }
    }

    public void Conversation30(GameObject go)
    {
        LobbySoundManager.Instance.PlaySuccessSound();

        // The brooch appears together with the success sound.
        _artifact.SetActive(true);

        _conversationBox.ShowConversationBox(1001, "아! 그거!",  this, "Conversation31", 45,ConversationBox.ConversationType.strongText_LeftIller);
    }

    public void Conversation31(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "알아보시겠나요 머서?",  this, "Conversation32");
    }
    public void Conversation32(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "왕녀님이 항상 착용하시던 브로치다.",  this, "Conversation33");
    }

    public void Conversation33(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "왕녀가. 이곳에 왔었다는 말인가.",  this, "Conversation34");
    }

    public void Conversation34(GameObject go)
    {
        _conversationBox.ShowConversationBox(1001, "안쪽에 왕녀님이 계실지도 모른다. 모두 서둘러서 진입하도록 하지!",  this, "Conversation35");
    }

    public void Conversation35(GameObject go)
    {
        // Hides the brooch before the next line, so it stays gone for the rest of the sequence.
        _artifact.SetActive(false);
        _conversationBox.ShowConversationBox(1003, "여기.. 검은 마나가.. 한가득이야..",  this, "Conversation36");
    }


    public void Conversation36(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "저 앞쪽의 공간에서 마나가 뿜어져 나오고 있군.",  this, "Conversation37");
    }

    public void Conversation37(GameObject go)
    {
        _conversationBox.ShowConversationBox(1006, "주의해야 할 정도인건가!?",  this, "Conversation38");
    }

    public void Conversation38(GameObject go)
    {
        _conversationBox.ShowConversationBox(1002, "이질적인 마나때문에 우리의 마나가 제대로 응축되지 않는다.\n이대로라면, 소울도 제대로 모이지 않을 것 같군.",  this, "Conversation39");
    }

    public void Conversation39(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "소울이 제대로 모이지 않는 상태로 전투를 진행해야 하는건가요?",  this, "Conversation40");
    }
    public void Conversation40(GameObject go)
    {
        _conversationBox.ShowConversationBox(1005, "앞쪽에서 마물의 기척도 느껴지고 있습니다.\n전투는 피할 수 없습니다.",  this, "Conversation41");
    }
    public void Conversation41(GameObject go)
    {
        _conversationBox.ShowConversationBox(1007, "마력..공급..... 부족…..에너지..감소..LOW.",  this, "Conversation42");
    }
    public void Conversation42(GameObject go)
    {
        _conversationBox.ShowConversationBox(1004, "소울이 제대로 모이지 않는다면, 업그레이드에 제약이 생기겠네요.\n조합을 좀더 서두르며 전투를 진행해야 할 것 같아요.",  this, "Conversation500");
    }
    public void Conversation500(GameObject go)
    {
        // Conversation500 sits between Conversation42 and Conversation43 in the chain, although
        // its number breaks the sequence.
        _conversationBox.ShowConversationBox(1001, "너의 지휘를 믿겠다, 소환사!",  this, "Conversation43");
    }

    public void Conversation43(GameObject go)
    {
        // Final step: once Tuto41_PD is set, EnterStage2 still removes itself on game start but no
        // longer opens this dialogue.
        PlayerPrefs.SetInt("Tuto41_PD", 1);
    }

}
