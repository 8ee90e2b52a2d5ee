/*
 * Runs the stage 4 tutorial, which advances through dialog callbacks and game events. Awake
 * creates the arrow, spotlight and recommendation item, subscribes to game-over, button, compose
 * and wake events, and blocks skipping. tutoStartCallback is reassigned at each step, so the
 * dialog's callback walks through ShowRecommend, SpotLightOutAction and ComposeWorkStart. The
 * player then selects character 1 and composes 11. Next they press a MyUIButtonDown, which
 * unsubscribes the step handlers and lifts the skip block. Game over shows the clear dialog.
 * displayNoticeId and curArrowAction hold the one notice and the one tracking coroutine in use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class Stage4 : MonoBehaviour
{
    DialogManager dialogMng;
    /// <summary>
    /// displayNoticeId is -1 when no notice is shown. targetComposeCharacId is 0 when no compose is
    /// awaited, and ComposeCheck ignores compose events then. targetSelectCharacId names the
    /// character the player is told to touch.
    /// </summary>
    int displayNoticeId = -1,
        targetComposeCharacId = 0,
        targetSelectCharacId;
    GameObject _arrowObj;
    SpotLightImage spotLight;
    Coroutine curArrowAction;
    RecommendComposeChartItem rcci;

    System.Action tutoStartCallback;
    public void NextDialog() { dialogMng.IsTutorialFin = true; }

    void Awake()
    {
        Localization.LoadCSV((Resources.Load("Localize/TutorialTexts") as TextAsset), true);
        dialogMng = DialogManager.GetManager();
        // Forwards the dialog's start callback to the current tutoStartCallback; a null callback
        // is skipped.
        dialogMng.TutoStartCallback = (string[] values) => { if (tutoStartCallback != null)tutoStartCallback(); };

        _arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform);
        _arrowObj.SetActive(false);

        PlayManager.Instance.awakeAction += Awaked;
        spotLight = PlayManager.Instance.GetSpotLightImage();
        // The spotlight starts at the origin with scale (15, 9, 1), the same values SpotLightOut
        // animates back to.
        spotLight.StaticMove(Vector3.zero, new Vector3(15, 9, 1));
        spotLight.gameObject.SetActive(false);

        GameObject rcciObj = GameManager.Instance.LoadPrefab("Play/ComposeChart/RecommendComposeChartItem", PlayManager.Instance.playUI.transform);
        rcci = rcciObj.GetComponent<RecommendComposeChartItem>();
        // The recommendation item stays hidden until ShowRecommend asks it to show character 53.
        rcciObj.transform.localPosition = new Vector3(36, 15);
        rcciObj.SetActive(false);

        PlayManager.Instance.ac_np_GameOverBonus += EndTutorialProcess;
        PlayManager.Instance.buttonClickAction += RecommendClickCheck;
        // Both button handlers share one event: RecommendClickCheck watches for the recommend
        // button and BlockSell cancels sell clicks until the preview step removes it.
        PlayManager.Instance.buttonClickAction += BlockSell;
        PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;

        // Skipping stays blocked and timerStatus is 2 until ShowPreviewClickCheck sets them to
        // false and 0.
        PlayManager.Instance.IsNoSkip = true;
        PlayManager.Instance.timerStatus = 2;
    }

    /// <summary>
    /// Chains recommendations: composing 53 makes the item recommend 104, and composing 104
    /// destroys the item and drops its click check. The rcci null test keeps a destroyed item from
    /// being used.
    /// </summary>
    void ComposeCheck(Character charac, int none)
    {
        if (charac.id == 53 && rcci != null)
        {
            rcci.ShowRecommend(104);
        }
        if (charac.id == 104 && rcci != null)
        {
            PlayManager.Instance.buttonClickAction -= RecommendClickCheck;
            Destroy(rcci.gameObject);
        }

        // A target of 0 means no step is waiting, so composes before ComposeWorkStart or after the
        // target is reached do nothing more.
        if (targetComposeCharacId == 0) return;
        if (charac.id == targetComposeCharacId)
        {
            _arrowObj.SetActive(false);
            CloseInformMsg();
            // Composing 11 starts the preview step: touching 11 now triggers the preview prompt
            // and button presses go through ShowPreviewClickCheck.
            if (targetComposeCharacId == 11)
            {
                targetSelectCharacId = 11;
                PlayManager.Instance.buttonClickAction += ShowPreviewClickCheck;
                StartCoroutine(_ActiveArrow(0, new Vector3(650, -200, 0), Vector3.forward * 45));
                ShowInformMsg(Localization.Get("#Tutorial4_PressForComposePreview"));

                // Cleared so a later dialog start callback does not run a step again.
                tutoStartCallback = null;
                NextDialog();
            }
            // Reset so the same compose cannot trigger this step twice.
            targetComposeCharacId = 0;
        }
    }

    void Awaked(int a)
    {
        PlayManager.Instance.QuestPercentBonus(-200);

        // Greys out the arrange button under the UI camera and disables its collider, so it cannot
        // be pressed during the tutorial.
        Transform arrangeBtnTr = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_Arrange");
        arrangeBtnTr.GetComponent<UICharacterSprite>().MyColor = Color.grey;
        arrangeBtnTr.GetComponent<BoxCollider2D>().enabled = false;

        EventManager.Instance.IsCanJoinStoryZone = false;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(4);
        // SpotLightOutAction is passed to the dialog here, and the first callback step is set to
        // ShowRecommend.
        dialogMng.RunDialogs("Stage4_Start", SpotLightOutAction);
        tutoStartCallback = ShowRecommend;
    }

    public void ShowRecommend()
    {
        rcci.ShowRecommend(53);
        // Moves the spotlight onto the recommendation item. NextDialog fires 0.75 s later, and the
        // next callback step becomes SpotLightOutAction.
        spotLight.AnimateMove(new Vector3(25.5f, 14.8f, 0), new Vector3(4f, 1.4f, 1), false);
        Invoke("NextDialog", .75f);
        tutoStartCallback = SpotLightOutAction;
    }

    /// <summary>
    /// Never cancels a click; it only moves the spotlight onto the recommend button's area and
    /// hides it one second later.
    /// </summary>
    void RecommendClickCheck(ref bool isOk, string methodName, GameObject button)
    {
        if (methodName.Equals("OnClickRecommendCompose"))
        {
            PlayManager.Instance.GetSpotLightImage().AnimateMove(new Vector3(1f, 3.15f, 0), new Vector3(40, 1.2f, 1), false);
            Invoke("SpotLightOut", 1f);
        }
    }

    public void SpotLightOutAction()
    {
        Invoke("SpotLightOut", .5f);
        // The next dialog callback starts the compose task.
        tutoStartCallback = ComposeWorkStart;
        Invoke("NextDialog", 1f);
    }

    void SpotLightOut()
    {
        spotLight.AnimateMove(Vector3.zero, new Vector3(15, 9, 1), true);
    }

    /// <summary>
    /// Starts the compose task: the player must touch character 1 to compose 11. Every character
    /// present now gets MoveAction on its stopMoveAction.
    /// </summary>
    public void ComposeWorkStart()
    {
        PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac;
        PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac;

        targetComposeCharacId = 11;
        targetSelectCharacId = 1;

        AddMoveAction(MoveAction);
        ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(targetSelectCharacId)));

        Character tutoCharacObj = FindCharac(targetSelectCharacId);
        // The arrow is shown only if a character with that id exists in CharacManager's list.
        if (tutoCharacObj != null) ActiveArrowToGameObj(0, tutoCharacObj.transform, Vector3.up * 8, Vector3.zero);
    }

    void SelectCharac(Character charac)
    {
        if (charac.id == targetSelectCharacId)
        {
            // Touching the right character moves the arrow off the character: to a fixed spot with
            // the compose hint for id 1, or tilted 45° to the preview spot for id 11.
            if (targetSelectCharacId == 1)
            {
                InactiveArrowToGameObj();
                StartCoroutine(_ActiveArrow(0, new Vector3(575, -185, 0), Vector3.zero));

                ShowInformMsg(string.Format(Localization.Get("#Tutorial3_ComposeCharac"), GetCharacNameForConvers(targetComposeCharacId)));
            }
            else if (targetSelectCharacId == 11)
            {
                StartCoroutine(_ActiveArrow(0, new Vector3(650, -200, 0), Vector3.forward * 45));
                ShowInformMsg(Localization.Get("#Tutorial4_PressForComposePreview"));
            }
        }
        else
        {
            // Touching the wrong character points the arrow back at the target.
            Character tutoCharacObj = FindCharac(targetSelectCharacId);
            if (tutoCharacObj != null) ActiveArrowToGameObj(0, tutoCharacObj.transform, Vector3.up * 8, Vector3.zero);
        }
    }

    void MoveAction(int state)
    {
        // While skipping is blocked, a character stopping its move resets the hint and arrow.
        // CallToMainThread queues ReleaseCharac onto the main thread.
        if (PlayManager.Instance.IsNoSkip) EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ReleaseCharac);
    }

    /// <summary>
    /// Shows the select hint for the current target again and points the arrow at it.
    /// </summary>
    void ReleaseCharac()
    {
        ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(targetSelectCharacId)));
        Character tutoCharacObj = FindCharac(targetSelectCharacId);
        if (tutoCharacObj != null) ActiveArrowToGameObj(0, tutoCharacObj.transform, Vector3.up * 8, Vector3.zero);
    }

    /// <summary>
    /// Stays subscribed while the preview step is active. A press on a MyUIButtonDown ends the
    /// tutorial's control, and any other button click is cancelled through isOk.
    /// </summary>
    void ShowPreviewClickCheck(ref bool isOk, string methodName, GameObject button)
    {
        MyUIButtonDown btnDown = button.GetComponent<MyUIButtonDown>();
        if (btnDown != null && methodName.Equals("OnPress"))
        {
            PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac;
            PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac;
            PlayManager.Instance.buttonClickAction -= ShowPreviewClickCheck;
            PlayManager.Instance.buttonClickAction -= BlockSell;
            CloseInformMsg();

            RemoveMoveAction(MoveAction);
            Invoke("NextDialog", 1f);
            // Skipping and the timer status are restored only here.
            PlayManager.Instance.IsNoSkip = false;
            PlayManager.Instance.timerStatus = 0;
            return;
        }
        isOk = false;
    }

    public void EndTutorialProcess(int isClear)
    {
        // Unsubscribes so the clear dialog is scheduled only once, 2.5 s after game over, whatever
        // isClear is.
        PlayManager.Instance.ac_np_GameOverBonus -= EndTutorialProcess;
        Invoke("GameClear", 2.5f);
    }

    public void GameClear()
    {
        dialogMng.RunDialogs("Stage4_Clear", null);
    }

    public void BlockSell(ref bool isOk, string methodName, GameObject button)
    {
        // Only "OnSell" clicks are cancelled; any other method name passes through unchanged.
        if (methodName.CompareTo("OnSell") == 0)
        {
            isOk = false;
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial2_DontSell"));
            return;
        }
    }

    IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle)
    {
        _arrowObj.SetActive(false);
        yield return new WaitForSeconds(waitTime);

        _arrowObj.transform.localPosition = localPos;
        _arrowObj.transform.localEulerAngles = localEulerAngle;
        _arrowObj.SetActive(true);
    }

    /// <summary>
    /// Stops any earlier tracking loop before starting a new one, so only one loop moves the arrow.
    /// </summary>
    void ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
    {
        if (curArrowAction != null) StopCoroutine(curArrowAction);
        curArrowAction = StartCoroutine(_ActiveArrowToGameObj(waitTime, targetTr, offset, angle));
    }

    void InactiveArrowToGameObj()
    {
        if (curArrowAction != null) StopCoroutine(curArrowAction);
        curArrowAction = null;
        _arrowObj.SetActive(false);
    }

    IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
    {
        // These null checks end the loop once the arrow object has been destroyed.
        if (_arrowObj == null) yield break;
        _arrowObj.SetActive(false);
        yield return new WaitForSeconds(waitTime);
        _arrowObj.SetActive(true);

        Transform arrowTr = _arrowObj.transform;
        Camera mainCam = Camera.main;
        Transform camTr = Camera.main.transform;

        while (_arrowObj != null)
        {
            if (!_arrowObj.activeSelf) break;

            // Same conversion as ratio = 1080 / view height: orthographicSize 9 gives 1080/18 = 60
            // UI units per world unit.
            float ratio = 1080f / (mainCam.orthographicSize * 2);
            Vector3 targetPos = (targetTr.localPosition - camTr.localPosition);
            targetPos += offset;

            arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio);
            arrowTr.localEulerAngles = angle;

            yield return null;
        }
    }

    /// <summary>
    /// Wraps the name in 「」 between an NGUI colour tag for the character's grade colour and NGUI's
    /// [-] closing tag, so only the name is coloured.
    /// </summary>
    string GetCharacNameForConvers(int characId)
    {
        StringBuilder sb = new StringBuilder(GameManager.Instance.GetNGUIColorStyle(GameManager.Instance.GetCharacGradeOneColor(characId)));
        sb.Append("「");
        sb.Append(GameManager.Instance.GetCharacName(characId));
        sb.Append("」[-]");

        return sb.ToString();
    }

    void ShowInformMsg(string msg)
    {
        // Closing first keeps a single notice on screen, tracked by displayNoticeId.
        CloseInformMsg();
        displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(msg, (int)DisplayManager.NoticeType.TOP, 0);
    }

    void CloseInformMsg()
    {
        if (displayNoticeId != -1)
        {
            Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
            displayNoticeId = -1;
        }
    }

    /// <summary>
    /// Linear search that returns the first character with the id, or null when none is present.
    /// </summary>
    Character FindCharac(int characId)
    {
        List<Character> characList = CharacManager.Instance.characList;
        for (int i = 0; i < characList.Count; i++)
        {
            Character charac = characList[i];
            if (charac.id == characId) return charac;
        }

        return null;
    }

    /// <summary>
    /// Covers only characters in the list at call time; RemoveMoveAction walks the same list to
    /// detach.
    /// </summary>
    void AddMoveAction(Action<int> action)
    {
        List<Character> characList = CharacManager.Instance.characList;
        for (int i = 0; i < characList.Count; i++)
        {
            characList[i].stopMoveAction += action;
        }
    }

    void RemoveMoveAction(Action<int> action)
    {
        List<Character> characList = CharacManager.Instance.characList;
        for (int i = 0; i < characList.Count; i++)
        {
            characList[i].stopMoveAction -= action;
        }
    }
}
