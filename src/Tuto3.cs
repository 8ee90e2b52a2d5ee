/*
 * Runs a scripted lobby tutorial that guides the player into the character lobby, through
 * selecting character 100, and through buying it with gold, then saves progress and loads the next
 * tutorial prefab. Awake prepares the arrows and the spotlight. Start either saves at once when
 * character 100 already has an EvolveExp of 10 or more, or runs the "Tuto3" dialog. Each step
 * swaps one filter on the shared UIEventTrigger.clickAction delegate, which sets isOk to allow or
 * refuse a click by its method name, and each step ends by letting the dialog continue. The
 * handlers present before the tutorial are kept in tempAction, and NextTuto puts them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Text;

public class Tuto3 : MonoBehaviour 
{
    DialogManager dialogMng = null;

    GameObject _arrowObj = null;
    GameObject _characInformArrows = null;
    SpotLightImage _spotLight = null;

    /// <summary>
    /// Clears the isTutoring flag set in Start; the null check covers the case where
    /// GameManager.Instance is already null when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        _arrowObj = null;
        _characInformArrows = null;

        if (GameManager.Instance != null)
            GameManager.Instance.isTutoring = false;
    }

    /// <summary>
    /// Called when a step is done: from EnteredCharacLobby, and after the server save in _SaveTuto.
    /// </summary>
    void NextDialog()
    {
        // 대화상자 종료 이용해서 강제 다음 다이얼로그 유도
        dialogMng.IsTutorialFin = true;
    }

    void Awake()
    {
        Localization.LoadCSV(Resources.Load("Localize/TutorialTexts") as TextAsset, true);
        
        dialogMng = DialogManager.GetManager();
        // Bound once. It forwards to the tutoStartCallback field, so later steps only reassign
        // that field to choose what runs next. The values array is ignored, and nothing runs while
        // the field is null.
        dialogMng.TutoStartCallback = (string[] values) =>
            {
                if (tutoStartCallback != null)
                    tutoStartCallback();
            };

        // Both arrow prefabs hang under the conversation box, so the localPosition values set
        // later, for example by _ActiveArrow, are relative to that box.
        _arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
        _arrowObj.SetActive(false);

        _characInformArrows = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/characInformArrows", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
        _characInformArrows.SetActive(false);

        // 스팟라이트
        if (_spotLight == null)
            _spotLight = LobbyManager.Instance.GetSpotLightImage();
        // Parks the spotlight at the centre at 1920 by 1920 before hiding it; the steps later
        // animate it down to smaller target areas.
        _spotLight.StaticMove(Vector3.zero, new Vector3(1920f, 1920f, 1.0f));
        _spotLight.gameObject.SetActive(false);
    }

    IEnumerator Start()
    {
        GameManager.Instance.isTutoring = true;

        // If hero 100 already has an EvolveExp of 10 or more, the guided steps are skipped: the
        // saved tutorial level is advanced and the next tutorial is loaded at once.
        if (GameManager.Instance.characterInform[100].EvolveExp >= 10)
        {
            // The current handlers are captured even on this path, because NextTuto assigns
            // tempAction back to clickAction; without this line it would assign null.
            tempAction = UIEventTrigger.clickAction;
            yield return StartCoroutine(_SaveTuto());
            NextTuto();
            yield break;
        }

        // 튜토얼 실행 때, 클릭되면 안되는 버튼들은 처리하기
        tempAction = UIEventTrigger.clickAction;
        // Assigning null drops every handler subscribed before the tutorial, so only this class's
        // filter decides whether a click goes through.
        UIEventTrigger.clickAction = null;
        UIEventTrigger.clickAction += DontClickAnything;

        AssetBundles.AssetBundleManager.LoadAsset<AudioClip>("soundBGM_lightStep", (clip) => 
        {
            LobbySoundManager.Instance.ChangeBGM(clip);
        });

        yield return new WaitForSeconds(0.25f);
        dialogMng.RunDialogs("Tuto3", DialogFinished);

        // 대화과정 캐릭터 하이라이팅
        tutoStartCallback = TutoStart1;
    }

    /// <summary>
    /// The step the DialogManager callback runs next: TutoStart1 after Start, then TutoStart2 after
    /// EnteredCharacLobby.
    /// </summary>
    System.Action tutoStartCallback = null;

    /// <summary>
    /// Swaps the blanket block for a filter that lets only the character-lobby button through. The
    /// arrow appears after 0.5s at (-623, 76), 96 units above the 600 by 600 spotlight centred at
    /// (-623, -20).
    /// </summary>
    public void TutoStart1()
    {
        UIEventTrigger.clickAction -= DontClickAnything;
        UIEventTrigger.clickAction += LeadToCharacLobby;

        StartCoroutine(_ActiveArrow(0.5f, new Vector3(-623f, 76f, 0f)));
        _spotLight.AnimateMove(new Vector3(-623f, -20f, 0), new Vector3(600f, 600f, 1.0f), false);
    }

    void LeadToCharacLobby(ref bool isOk, string methodName, object[] args = null)
    {
        // Dialog-advance and close calls always pass. The last two checks compare only a prefix:
        // with a length of 10, any name starting with OnShutDown matches, while a shorter name
        // such as OnShut compares unequal.
        if (methodName.CompareTo("OnConfirm") == 0 || methodName.CompareTo("OnPressNextButton") == 0 || 
            methodName.CompareTo("OnShowNextButton") == 0 || methodName.CompareTo("OnCloseParentObj") == 0 || 
            string.Compare(methodName, 0, "OnShutDown", 0, 10) == 0 || string.Compare(methodName, 0, "OnExit", 0, 6) == 0)
        {
            isOk = true;
        }
        else if (methodName.CompareTo("OnGoToCharacScene") == 0)
        {
            // The filter removes itself and waits for the CharacLobby.entered event instead of
            // another click, while the spotlight opens back out to full size.
            isOk = true;
            _arrowObj.SetActive(false);

            UIEventTrigger.clickAction -= LeadToCharacLobby;

            CharacLobby.Instance.entered += EnteredCharacLobby;
            _spotLight.AnimateMove(Vector3.zero, new Vector3(1920f, 1920f, 1.0f), true);
        }
        else
        {
            LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_SelectCharacUI"), 45);
            isOk = false;
        }
    }

    public void EnteredCharacLobby()
    {
        // Unsubscribing first makes this a one-shot handler, so entering the character lobby again
        // later does not rerun the step.
        CharacLobby.Instance.entered -= EnteredCharacLobby;

        UIEventTrigger.clickAction += DontClickAnything;
        NextDialog();

        tutoStartCallback = TutoStart2;
    }

    public void TutoStart2()
    {
        // The arrow is moved under the udp2 transform and placed 200 right and 120 up in that
        // transform's local space.
        UnityEngine.Transform target = CharacLobby.Instance.characWindow.udp2.transform;

        _arrowObj.transform.parent = target;
        _arrowObj.transform.localScale = Vector3.one;
        _arrowObj.transform.localPosition = Vector3.right * 200f + Vector3.up * 120f;
        _arrowObj.SetActive(true);

        // The handle is stored so that LeadToClickValkyri can stop the follow loop.
        spotlightingAnim = StartCoroutine(SpotLighting(target, Vector3.right * 535f + Vector3.down * 65f, (Vector3)new Vector2(250, 250)));

        UIEventTrigger.clickAction -= DontClickAnything;
        UIEventTrigger.clickAction += LeadToClickValkyri;
    }

    /// <summary>
    /// Loops until it is stopped. Every 0.25s it moves the spotlight to the target's world position
    /// times 16, plus the offset. A target at world (10, -5) with offset (535, -65) gives (695,
    /// -145).
    /// </summary>
    IEnumerator SpotLighting(Transform target, Vector3 offset, Vector3 size)
    {
        while (true)
        {
            _spotLight.AnimateMove(target.position * 16f + offset, size, false);

            yield return new WaitForSeconds(0.25f);
        }
    }

    Coroutine spotlightingAnim = null;

    void LeadToClickValkyri(ref bool isOk, string methodName, EventDelegate.Parameter[] args)
    {
        if (methodName.CompareTo("OnConfirm") == 0 || methodName.CompareTo("OnPressNextButton") == 0 ||
            methodName.CompareTo("OnShowNextButton") == 0 || methodName.CompareTo("OnCloseParentObj") == 0 ||
            string.Compare(methodName, 0, "OnShutDown", 0, 10) == 0 || string.Compare(methodName, 0, "OnExit", 0, 6) == 0)
        {
            isOk = true;
        }        
        else if (methodName.CompareTo("OnClickCharac") == 0 && ((args[1].obj as CharacIconItem).characId == 100))
        {
            // Only a click on the icon of character 100 advances; args[1] carries the
            // CharacIconItem. The arrow goes back under the conversation box, so the position
            // (275, -130) is relative to the box again.
            isOk = true;
            _arrowObj.SetActive(false);
            UIEventTrigger.clickAction -= LeadToClickValkyri;
            UIEventTrigger.clickAction += LeadToBuyValkyri;
                        
            _arrowObj.transform.parent = dialogMng.ConversationBoxObj.transform;
            // The follow loop has to stop before the spotlight moves, or its next tick would pull
            // the spotlight back to the icon.
            StopCoroutine(spotlightingAnim);

            StartCoroutine(_ActiveArrow(0.25f, new Vector3(275f, -130f, 0f)));
            _spotLight.AnimateMove(new Vector3(275f, -215f, 0f), (Vector3)new Vector2(510, 235), false);
        }
        else 
        {
            LobbyManager.Instance.PopupMessage(string.Format(Localization.Get("#LobbyTutorial_SelectCharac"), GetCharacNameForConvers(100)), 45);
            isOk = false;
        }
    }

    void LeadToBuyValkyri(ref bool isOk, string methodName, EventDelegate.Parameter[] args)
    {
        // This filter is stricter than the earlier ones: only OnConfirm passes freely, so the next
        // and close buttons are refused during the purchase.
        if (methodName.CompareTo("OnConfirm") == 0)
        {
            isOk = true;
        }
        else if (methodName.CompareTo("OnBuyCharacter") == 0 && ((args[1].obj as CharacBuyItem).characId == 100) && 
            ((args[1].obj as CharacBuyItem).priceType == RewardType.gold))
        {
            // The purchase counts only for character 100 priced in gold.
            isOk = true;
            _arrowObj.SetActive(false);
            UIEventTrigger.clickAction -= LeadToBuyValkyri;
            UIEventTrigger.clickAction += SuccessBuyValkyri;

            _spotLight.AnimateMove(new Vector3(0f, 0f, 0f), (Vector3)new Vector2(2200, 2200), true);
        }
        else
        {
            LobbyManager.Instance.PopupMessage(string.Format(Localization.Get("#LobbyTutorial_BuyCharac"), GetCharacNameForConvers(100)), 45);
            isOk = false;
        }
    }

    void SuccessBuyValkyri(ref bool isOk, string methodName, EventDelegate.Parameter[] args)
    {
        // OnCloseParentObj is left out of this list because closing the purchase result is what
        // triggers the next step.
        if (methodName.CompareTo("OnConfirm") == 0 || methodName.CompareTo("OnPressNextButton") == 0 ||
            methodName.CompareTo("OnShowNextButton") == 0 || 
            string.Compare(methodName, 0, "OnShutDown", 0, 10) == 0 || string.Compare(methodName, 0, "OnExit", 0, 6) == 0)
        {
            isOk = true;
        }
        else if (methodName.CompareTo("OnCloseParentObj") == 0)
        {
            isOk = true;
            _characInformArrows.SetActive(true);

            // The info arrows stay visible for 1.5s. SuccessBuyValkyri remains the filter until
            // SuccessShowComposeMats runs.
            Invoke("SuccessShowComposeMats", 1.5f);
        }
        else
        {
            LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_PlzFollowTuto"), 45);
            isOk = false;
        }
    }

    void SuccessShowComposeMats()
    {
        // After this removal, no tutorial filter is attached until NextTuto restores tempAction.
        UIEventTrigger.clickAction -= SuccessBuyValkyri;

        if (_characInformArrows != null)
            _characInformArrows.SetActive(false);

        StartCoroutine(_SaveTuto());
    }

    public void Conversation9(GameObject go)
    {
    }

    IEnumerator _SaveTuto()
    {
        // Waits for the server to store the saved level plus one (a level of 3 becomes 4) before
        // the dialog continues.
        uint tutoLevel = PlayerData.Instance.tutoLevel;
        yield return ConnectServer.Instance.WaitUpdateTutoLevel(tutoLevel + 1);
        NextDialog();
    }

    public void DialogFinished()
    {
        // NextTuto is deferred until the main scene is entered, rather than run when the dialog
        // ends.
        LobbyManager.Instance.scene_Main.mainEnterAction += NextTuto;
    }

    void NextTuto()
    {
        LobbyManager.Instance.scene_Main.mainEnterAction -= NextTuto;

        // The level number is appended to the path, so a level of 4 loads Tutorial/Prefabs/Tuto4.
        GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Tuto" + PlayerData.Instance.TutoLevelWithoutSurve, null, Vector3.zero, Vector3.one);

        // Replaces any filter still attached with the handlers captured in Start.
        UIEventTrigger.clickAction = tempAction;

        if (LobbyManager.Instance != null)
            LobbyManager.Instance.PauseConfirm = false;

        Destroy(gameObject);
    }

    UIEventTrigger.ClickAction tempAction = null;

    /// <summary>
    /// The default filter between steps. It lets dialog-advance, close, shut-down and exit calls
    /// through and refuses everything else with a hint.
    /// </summary>
    void DontClickAnything(ref bool isOk, string methodName, object[] args = null)
    {
        if (methodName.CompareTo("OnConfirm")== 0 || methodName.CompareTo("OnPressNextButton") == 0 ||
             methodName.CompareTo("OnShowNextButton") == 0 || methodName.CompareTo("OnCloseParentObj") == 0 ||
             string.Compare(methodName, 0, "OnShutDown", 0, 10) == 0 || string.Compare(methodName, 0, "OnExit", 0, 6) == 0)
        {
            isOk = true;
        }
        else
        {
            LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_PlzFollowTuto"), 45);
            isOk = false;
        }
    }

    /// <summary>
    /// Hides the arrow at once and shows it again after waitTime at localPos, relative to the
    /// arrow's parent at that moment.
    /// </summary>
    IEnumerator _ActiveArrow(float waitTime, Vector3 localPos)
    {
        _arrowObj.SetActive(false);

        yield return new WaitForSeconds(waitTime);

        _arrowObj.transform.localPosition = localPos;
        _arrowObj.SetActive(true);
    }

    string GetCharacNameForConvers(int characId)
    {
        // Produces an NGUI color tag for the character's grade-one color, then the name in 「」
        // brackets, then [-], which ends the color in NGUI markup.
        StringBuilder boxMsg = new StringBuilder(GameManager.Instance.GetNGUIColorStyle(GameManager.Instance.GetCharacGradeOneColor(characId)));
        boxMsg.Append("「");
        boxMsg.Append(GameManager.Instance.GetCharacName(characId));
        boxMsg.Append("」[-]");

        return boxMsg.ToString();
    }
}
