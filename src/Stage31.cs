/*
 * Runs a guided sequence on stage 31 that advances only through player input and dialog callbacks.
 * Start waits five seconds and, when 31 is at or above the player's max stage level, starts the
 * "Tuto30_Start" dialog; the dialog's start callback then reaches TutorialStart through
 * tutoStartCallback. TutorialStart pans the camera, points the arrow at the gambler, shows a
 * notice, grants resources and subscribes to touch and compose events. Touching character 450 and
 * releasing it swap the arrow between a fixed spot and the gambler. Composing character 4280
 * undoes the compose-chart change, signals the dialog and destroys this object. displayNoticeId
 * tracks the single notice on screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Stage31 : MonoBehaviour
{
    DialogManager dialogMng;
    /// <summary>
    /// -1 means no notice is shown; every new notice first deletes the one this id refers to.
    /// </summary>
    int displayNoticeId = -1,
        StageId = 31;
    GameObject _arrowObj;

    System.Action tutoStartCallback;
    /// <summary>
    /// Handle of the gambler-tracking coroutine, kept so SelectAction can stop it.
    /// </summary>
    Coroutine arrowAction;
    public void NextDialog() { dialogMng.IsTutorialFin = true; }

    void Awake()
    {
        Localization.LoadCSV((Resources.Load("Localize/TutorialTexts") as TextAsset), true);
        dialogMng = DialogManager.GetManager();
        // The dialog's start callback calls whatever tutoStartCallback holds at that moment, and
        // does nothing while it is null.
        dialogMng.TutoStartCallback = (string[] values) => { if (tutoStartCallback != null)tutoStartCallback(); };

        // The arrow is parented to the conversation box, so its local position is in that box's UI
        // space; it stays hidden until a step shows it.
        _arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform);
        _arrowObj.SetActive(false);
    }

    IEnumerator Start()
    {
        PlayManager.Instance.QuestPercentBonus(-200);
        // The two waits add up to five seconds before the dialog can start.
        yield return new WaitForSeconds(4);
        yield return new WaitForSeconds(1);

        // When the player's max stage level is above 31, nothing is set up and none of the
        // handlers below are ever subscribed.
        if (StageId >= PlayerData.Instance.GetMyMaxStageLevel())
        {
            dialogMng.RunDialogs("Tuto30_Start", null);
            tutoStartCallback = TutorialStart;

            // Raised only on this path.
            PlayManager.Instance.item_genLackOfUnitPercent.Value += 40;
        }
    }

    public void TutorialStart()
    {
        // The camera pan never stops on its own; it ends when this object is destroyed in
        // ComposeAction.
        StartCoroutine(_FollowCamToPos(PlayManager.Instance.gamblerPos));
        arrowAction = StartCoroutine(_ActiveArrowToGameObj(0, PlayManager.Instance.gamblerTf, Vector3.up * 12, Vector3.zero));
        PlayManager.Instance.ac_np_TouchCharacAction += SelectAction;

        if (displayNoticeId != -1)
        {
            Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
            displayNoticeId = -1;
        }
        // The key is looked up in the tutorial texts that Awake loaded.
        displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial30_SelectDarkSoulShop"), (int)DisplayManager.NoticeType.TOP, 0);


        PlayManager.Instance.AddDarkSoul(3);
        // This chart entry is raised by 50 here and lowered by the same 50 in ComposeAction, so it
        // returns to its earlier value once the tutorial ends.
        ComposeChartManager.Instance.composeChart[450][1][5] += 50;

        PlayManager.Instance.af_ComposeAction += ComposeAction;
    }

    void SelectAction(Character charac)
    {
        // Touching any other character only shows the hint, and the handler stays subscribed for
        // the next touch.
        if (charac.id != 450)
        {
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial30_SelectDarkSoulShop"));
            return;
        }
        else
        {
            // Stops the tracking loop so it no longer moves the arrow, which _ActiveArrow then
            // places at a fixed point.
            if (arrowAction != null) StopCoroutine(arrowAction);
            PlayManager.Instance.ac_np_TouchCharacAction -= SelectAction;
            StartCoroutine(_ActiveArrow(0, new Vector3(750, -120), Vector3.zero));
            // The release handler is added only after character 450 is touched, so SelectAction
            // and ReleaseAction take turns being subscribed.
            PlayManager.Instance.cb_ReleaseCharacAction += ReleaseAction;

            if (displayNoticeId != -1)
            {
                Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
                displayNoticeId = -1;
            }
            displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial30_SelectDarkSoulShop"), (int)DisplayManager.NoticeType.TOP, 0);
        }
    }

    /// <summary>
    /// Undoes SelectAction: it unsubscribes itself, aims the arrow at the gambler again and waits
    /// for another touch.
    /// </summary>
    void ReleaseAction()
    {
        PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseAction;
        arrowAction = StartCoroutine(_ActiveArrowToGameObj(0, PlayManager.Instance.gamblerTf, Vector3.up * 12, Vector3.zero));
        PlayManager.Instance.ac_np_TouchCharacAction += SelectAction;

        if (displayNoticeId != -1)
        {
            Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
            displayNoticeId = -1;
        }
        displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial30_SelectDarkSoulShop"), (int)DisplayManager.NoticeType.TOP, 0);
    }

    /// <summary>
    /// Only character 4280 finishes the tutorial. Other ids leave isCan unchanged and keep the
    /// handler subscribed.
    /// </summary>
    void ComposeAction(ref bool isCan, int characId)
    {
        if (characId == 4280)
        {
            PlayManager.Instance.af_ComposeAction -= ComposeAction;
            PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseAction;
            ComposeChartManager.Instance.composeChart[450][1][5] -= 50;

            NextDialog();
            // Destroying the object also stops this component's running coroutines, including the
            // camera pan and any arrow loop.
            Destroy(gameObject);

            if (displayNoticeId != -1)
            {
                Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
                displayNoticeId = -1;
            }
        }
    }

    /// <summary>
    /// Hides the arrow, waits waitTime seconds, then shows it at a fixed local position and
    /// rotation.
    /// </summary>
    IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle)
    {
        _arrowObj.SetActive(false);
        yield return new WaitForSeconds(waitTime);

        _arrowObj.transform.localPosition = localPos;
        _arrowObj.transform.localEulerAngles = localEulerAngle;
        _arrowObj.SetActive(true);
    }

    /// <summary>
    /// Keeps the arrow over a world object each frame until something hides the arrow.
    /// </summary>
    IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
    {
        _arrowObj.SetActive(false);
        yield return new WaitForSeconds(waitTime);
        _arrowObj.SetActive(true);

        Transform arrowTr = _arrowObj.transform;
        Camera mainCam = Camera.main;
        Transform camTr = Camera.main.transform;

        while (true)
        {
            // Any call to _ActiveArrow hides the arrow first, so this loop ends on its next frame.
            if (!_arrowObj.activeSelf) break;

            // Turns world units into UI units for a 1080-unit-high view. With orthographicSize 5,
            // ratio is 1080/10 = 108, so a target 2 units right of the camera with offset (0, 12)
            // ends up at (216, 1296).
            float ratio = 1080f / (mainCam.orthographicSize * 2);
            Vector3 targetPos = (targetTr.localPosition - camTr.localPosition);
            targetPos += offset;

            arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio);
            arrowTr.localEulerAngles = angle;

            yield return null;
        }
    }

    /// <summary>
    /// Eases the camera toward pos for good, after clearing CamMoveVec.
    /// </summary>
    IEnumerator _FollowCamToPos(Vector3 pos)
    {
        Transform camTf = PlayManager.Instance.MainCam.transform;
        PlayManager.Instance.CamMoveVec = Vector2.zero;

        while (true) { 
            Vector3 camPos = camTf.position;
            Vector3 intervalPos = pos - camPos;

            // Each fixed step closes 5% of the remaining gap. From 100 units away the camera moves
            // 5, then 4.75, and so on. z is never changed.
            camPos.x += (intervalPos.x * .05f);
            camPos.y += (intervalPos.y * .05f);
            yield return new WaitForFixedUpdate();
            PlayManager.Instance.TranslateMainCam(camPos);
        }
    }
}
