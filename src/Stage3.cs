/*
 * Runs a scripted tutorial on top of normal stage play that leads the player through the compose
 * chart and then through four compositions in a chain. DialogManager calls TutoStartCallback,
 * which forwards to whatever Action is stored in tutoStartCallback, so each step stores the next
 * step and then advances the dialog with NextDialog. Clicks pass through
 * PlayManager.buttonClickAction handlers that can veto them through the ref isOk flag. Character
 * touch, release, stop-move and compose events are subscribed for one step and removed when it
 * ends. One arrow object and one notice id are reused across steps, and waves are held back by
 * _BlockNextWave until StartWave lets one begin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class Stage3 : MonoBehaviour {
  private DialogManager dialogMng;
  private GameObject _arrowObj;
  private SpotLightImage spotLight;

  /// <summary>
  /// Handle of the running follow-arrow coroutine started by ActiveArrowToGameObj, kept so the next
  /// call can stop it first.
  /// </summary>
  private Coroutine curArrowAction;
  /// <summary>
  /// The next tutorial step, run when the dialog fires its callback; each step overwrites it, and
  /// null makes the callback do nothing.
  /// </summary>
  private Action tutoStartCallback;
  /// <summary>
  /// Composed character id that ComposeCheck waits for; 0 means no compose step is active and
  /// ComposeCheck returns at once.
  /// </summary>
  private int targetComposeCharacId = 0;
  /// <summary>
  /// Id of the notice currently shown by DisplayManager, or -1 when none is shown.
  /// </summary>
  private int displayNoticeId = -1;

  /// <summary>
  /// Also called by name through Invoke("NextDialog", ...) in several places, so renaming it
  /// silently breaks those delayed calls.
  /// </summary>
  public void NextDialog() {
    dialogMng.IsTutorialFin = true;
  }

  private void Awake() {
    // The tutorial texts are loaded here, before any Localization.Get call in this class runs.
    TextAsset textAsset = Resources.Load("Localize/TutorialTexts") as TextAsset;
    Localization.LoadCSV(textAsset, true);

    dialogMng = DialogManager.GetManager();
    // The incoming values are ignored; the null check keeps a dialog callback that fires before
    // any step is stored from throwing.
    dialogMng.TutoStartCallback = (string[] values) => {
      if(tutoStartCallback != null) {
        tutoStartCallback();
      }
    };

    // The arrow is a child of the conversation box, so the local positions set by _ActiveArrow and
    // _ActiveArrowToGameObj are in that box's space.
    _arrowObj = GameManager.Instance.LoadPrefab(
      "Tutorial/Prefabs/Arrow_LookLow", 
      dialogMng.ConversationBoxObj.transform,
      Vector3.zero, 
      Vector3.one);
    _arrowObj.SetActive(false);

    // BlockCompose stays subscribed until CloseComposeChart removes it, so compose clicks are
    // refused up to that step.
    PlayManager.Instance.awakeAction += Awaked;
    PlayManager.Instance.buttonClickAction += BlockCompose;

    spotLight = PlayManager.Instance.GetSpotLightImage();
    // Starts at the full-screen size (15, 9) centred on zero and stays hidden until
    // HighLightCharac turns it on.
    spotLight.StaticMove(Vector3.zero, new Vector3(15f, 9f, 1f));
    spotLight.gameObject.SetActive(false);
  }

  void Awaked(int a) {
    PlayManager.Instance.QuestPercentBonus(-200);

    // Greys out the arrange button and disables its collider, so it cannot be pressed for the rest
    // of the stage.
    Transform composeButtonTr = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_Arrange");
    composeButtonTr.GetComponent<UICharacterSprite>().MyColor = Color.grey;
    composeButtonTr.GetComponent<BoxCollider2D>().enabled = false;

    EventManager.Instance.IsCanJoinStoryZone = false;
  }
    
  /// <summary>
  /// Vetoes only "OnCompose"; any other method name leaves isOk as the caller set it.
  /// </summary>
  void BlockCompose (ref bool isOk, string methodName, GameObject button) {
    if(methodName.Equals("OnCompose")) {
      isOk = false;
      return;
    }
  }

  void BlockSellButton(ref bool isOk, string methodName, GameObject button) {
    if(methodName.Equals("OnSell")) {
      isOk = false;
      EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial2_DontSell"), null);
      return;
    }
  }

  private IEnumerator Start() {
    // Moves the chart row whose first value is 100 to index 0 by swapping it with the current
    // first row. Example: first values [22, 50, 100] become [100, 50, 22]. If no row starts with
    // 100, the list is left as it is.
    List<int[]> list = ComposeChartManager.Instance.ComposeChartList[2];
    if(list[0][0] != 100) {
      for(int i = 0 ; i < list.Count ; i ++ ) {
        if(list[i][0] == 100) {
          int[] temp = list[0];
          list[0] = list[i];
          list[i] = temp;
          print("Find!");
          break;
        }
      }
    }

    // Skipping is turned off and the wave timer is held before the first dialog starts.
    PlayManager.Instance.IsNoSkip = true;
    StartCoroutine("_BlockNextWave");

    yield return new WaitForSeconds(4f);
    dialogMng.RunDialogs("Stage3_Start", null);

    // Stored right after RunDialogs returns; it is in place before the dialog raises its callback.
    tutoStartCallback 
      = new Action(LeadToOpenComposeChart);
    PlayManager.Instance.buttonClickAction += BlockSellButton;
  }


  public void LeadToOpenComposeChart() {
    // Fixed arrow on the compose chart button, rotated by -125 degrees on z (Vector3.back * 125).
    StartCoroutine(_ActiveArrow(0f, new Vector3(-805f, 395f, 0), Vector3.back * 125f));
    ShowInformMsg(Localization.Get("#Tutorial3_TouchComposeChart"));

    PlayManager.Instance.buttonClickAction += ButtonClick1;
  }

  /// <summary>
  /// "OnContinue" passes through untouched. "OnShowComposeChart" clears the notice and the arrow,
  /// unhooks this handler and schedules OpenedComposeChart 0.25 s later. No branch sets isOk, so
  /// this handler blocks nothing.
  /// </summary>
  void ButtonClick1 (ref bool isOk, string methodName, GameObject button) {
    if(methodName.Equals("OnContinue")) {
      return;
    }
    if(methodName.Equals("OnShowComposeChart")) {
      if(displayNoticeId != -1) {
        Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
        displayNoticeId = -1;
      }

      _arrowObj.SetActive(false);
      PlayManager.Instance.buttonClickAction -= ButtonClick1;
      Invoke("OpenedComposeChart", 0.25f);
      return;
    }
  }

  void OpenedComposeChart() {
    ComposeChartManager.Instance.Find(-1, 100);
    NextDialog();

    tutoStartCallback 
      = new Action(HighLightCharac);
  }



  public void HighLightCharac() {
    spotLight.gameObject.SetActive(true);
    // Shrinks the spotlight from full screen to a 6.6 x 1 area at (5.5, 3.4); HighlightedCharac
    // follows 1 s later.
    spotLight.AnimateMove(new Vector3(5.5f, 3.4f, 0), new Vector3(6.6f, 1f, 1), false);

    Invoke("HighlightedCharac", 1f);
  }

  void HighlightedCharac() {
    ComposeChartManager.Instance.Find(-1, 100);
    PlayManager.Instance.IsBlockCCCScroll = true;

    NextDialog();

    tutoStartCallback 
      = new Action(FindRuneKnight);
  }



  public void FindRuneKnight() {
    // Expands the spotlight back to the full-screen size, this time with the flag set to true.
    spotLight.AnimateMove(Vector3.zero, new Vector3(15f, 9f, 1), true);
    StartCoroutine(_ActiveArrow(0f, new Vector3(32f, 145f, 0f), Vector3.zero));

    PlayManager.Instance.buttonClickAction += ButtonClick2;
}

  /// <summary>
  /// Advances only when the clicked icon has id 50 and the last icon under the same parent has id
  /// 100. Example: icon 50 in a row ending in 100 advances, while icon 50 in another row, or icon
  /// 10 in the row ending in 100, does nothing. isOk is never changed.
  /// </summary>
  void ButtonClick2(ref bool isOk, string methodName, GameObject button) {
    if(methodName.Equals("OnTrackingCharac")) {
      ComposeIcon icon = button.GetComponent<ComposeIcon>();
      if(icon == null) return;
      int id = icon.id;

      // 마지막 아이콘 Id 검색
      Transform iconParent = button.transform.parent;
      // Takes the parent's final child as the row's last icon.
      Transform lastIcon = iconParent.GetChild(iconParent.childCount - 1);
      ComposeIcon lastIconScript = lastIcon.GetComponent<ComposeIcon>();
      if(lastIconScript == null) return;

      int lastId = lastIconScript.id;
      // 올바른 아이콘일 경우에
      if(lastId == 100 && id == 50) {
        PlayManager.Instance.buttonClickAction -= ButtonClick2;

        _arrowObj.SetActive(false);
        spotLight.AnimateMove(new Vector3(5.5f, 3.4f, 0), new Vector3(6.6f, 1f, 1), false);
        Invoke("NextDialog", 1f);

        tutoStartCallback 
          = new Action(ComposeWorkStart);
      }
      return;
    }
  }




  public void ComposeWorkStart() {
    spotLight.AnimateMove(Vector3.zero, new Vector3(15f, 9f, 1), true);
    StartCoroutine(_ActiveArrow(0f, new Vector3(818f, 245f, 0), Vector3.zero));

    PlayManager.Instance.buttonClickAction += CloseComposeChart;
  }

  /// <summary>
  /// While subscribed, every click except "OnExitComposeChart" is vetoed, so closing the chart is
  /// the only possible action. Closing starts the first compose step, which turns character 1 into
  /// character 10.
  /// </summary>
  void CloseComposeChart(ref bool isOk, string methodName, GameObject button) {
    if(methodName.Equals("OnExitComposeChart")) {
      PlayManager.Instance.buttonClickAction -= CloseComposeChart;

      PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac3;
      PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac3;
      PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;
      targetComposeCharacId = 10;

      ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(1)));

      AddMoveAction(MoveAction3);
      _arrowObj.SetActive(false);
      Character charac = FindCharac(1);
      if(charac != null) {
        try {
          // This follow coroutine is not stored in curArrowAction. It still ends once anything
          // deactivates the arrow, because its loop breaks when the arrow is inactive.
          StartCoroutine(_ActiveArrowToGameObj(0f, charac.transform, Vector3.up * 8f, Vector3.zero));
        } catch(Exception error) {
          Debug.LogError("ActiveArrowToGameObj Err = " + error);
        }
      }

      // Composing is allowed from here on.
      PlayManager.Instance.buttonClickAction -= BlockCompose;
      return;
    }
    isOk = false;
  }

  /// <summary>
  /// Touching character 1 replaces the follow arrow with a fixed arrow and the compose prompt.
  /// Touching any other character points the arrow back at character 1.
  /// </summary>
  void SelectCharac3(Character charac) {
    if(charac.id == 1) {
      InactiveArrowToGameObj();
      StartCoroutine(_ActiveArrow(0f, new Vector3(575f, -335, 0f), Vector3.zero));

      ShowInformMsg(string.Format(Localization.Get("#Tutorial3_ComposeCharac"), GetCharacNameForConvers(10)));
    } else {
      Character targetCharac = FindCharac(1);
      if(targetCharac != null) {
        ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
      }
    }
  }

  /// <summary>
  /// Attached to every character's stopMoveAction. It ignores state and runs ReleaseCharac3 through
  /// CallToMainThread rather than calling it directly.
  /// </summary>
  void MoveAction3 (int state) {
    EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ReleaseCharac3);
  }

  /// <summary>
  /// Restores the step's opening prompt and arrow after a release or a stop.
  /// </summary>
  void ReleaseCharac3() {
    ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(1)));
    Character targetCharac = FindCharac(1);
    if(targetCharac != null) {
      ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
    }
  }

  /// <summary>
  /// Handles the compose chain 1→10, 6→22, 10→50 and 50→100. Compose events for other ids are
  /// ignored until the target id appears. Each branch unhooks its step's handlers and stores the
  /// next step, and the shared tail unsubscribes this method, closes the notice and resets the
  /// target to 0. The next step subscribes it again.
  /// </summary>
  void ComposeCheck(Character charac, int none) {
    if(targetComposeCharacId == 0) {
      return;
    }
    if(charac.id == targetComposeCharacId) {
      _arrowObj.SetActive(false);

      if(targetComposeCharacId == 10) {
        PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac3;
        PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac3;
        RemoveMoveAction(MoveAction3);
        // NextDialog goes through Invoke with zero delay instead of a direct call.
        Invoke("NextDialog", 0);
        tutoStartCallback 
          = new Action(PassWave);
      } else if(targetComposeCharacId == 22) {
        PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac4;
        PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac4;
        RemoveMoveAction(MoveAction4);
        Invoke("NextDialog", 0);
        tutoStartCallback 
          = new Action(ComposeWorkStart3);
      } else if(targetComposeCharacId == 50) {
        PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac5;
        PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac5;
        RemoveMoveAction(MoveAction5);
        Invoke("NextDialog", 0);
        tutoStartCallback 
          = new Action(StartLastWave);
      } else if(targetComposeCharacId == 100) {
        PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac6;
        PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac6;
        _arrowObj.SetActive(false);
        PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac6;
        PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac6;
        RemoveMoveAction(MoveAction6);

        // After the last composition, every wave finish starts the next wave, and game over ends
        // the tutorial.
        PlayManager.Instance.ac_np_waveFinishBonus += FinishWave3;
        PlayManager.Instance.ac_np_GameOverBonus += EndTutorialProcess;
        // Cleared so that no further dialog callback starts another step.
        tutoStartCallback = null;
        StartWave();
      }
      PlayManager.Instance.ac_np_ComposeBonus -= ComposeCheck;
      CloseInformMsg();
      targetComposeCharacId = 0;
    }
  }

  /// <summary>
  /// The first wave starts, and its finish hands over to FinishWave1 and then FinishWave2.
  /// </summary>
  public void PassWave() {
    StartWave();
    PlayManager.Instance.ac_np_waveFinishBonus += FinishWave1;
  }

  void FinishWave1(int a) {
    PlayManager.Instance.ac_np_waveFinishBonus -= FinishWave1;
    PlayManager.Instance.ac_np_waveFinishBonus += FinishWave2;
    StartWave();

    // IsNoSkip is lowered only around the OnFastForward call and set back to true straight after.
    PlayManager.Instance.IsNoSkip = false;
    PlayManager.Instance.OnFastForward();
    PlayManager.Instance.IsNoSkip = true;
  }

  void FinishWave2(int a) {
    PlayManager.Instance.ac_np_waveFinishBonus -= FinishWave2;
    StartWave();
    
    PlayManager.Instance.IsNoSkip = false;
    PlayManager.Instance.OnFastForward();
    PlayManager.Instance.IsNoSkip = true;

    // After the second extra wave, the dialog moves on to the 6→22 compose step.
    Invoke("NextDialog", 1f);

    tutoStartCallback 
      = new Action(ComposeWorkStart2);
  }

  /// <summary>
  /// Same pattern as CloseComposeChart's compose setup, starting from character 6 and targeting 22.
  /// </summary>
  public void ComposeWorkStart2() {
    PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac4;
    PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac4;
    PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;
    targetComposeCharacId = 22;

    AddMoveAction(MoveAction4);
    ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(6)));
    Character charac = FindCharac(6);
    if(charac != null) {
      ActiveArrowToGameObj(0f, charac.transform, Vector3.up * 8f, Vector3.zero);
    }
  }

  void SelectCharac4(Character charac) {
    if(charac.id == 6) {
      InactiveArrowToGameObj();
      // Fixed arrow position for the 22 compose, 150 units higher than the 10 compose arrow.
      StartCoroutine(_ActiveArrow(0f, new Vector3(575f, -185, 0f), Vector3.zero));

      ShowInformMsg(string.Format(Localization.Get("#Tutorial3_ComposeCharac"), GetCharacNameForConvers(22)));
    } else {
      Character targetCharac = FindCharac(6);
      if(targetCharac != null) {
        ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
      }
    }
  }

  void MoveAction4 (int state) {
    EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ReleaseCharac4);
  }

  void ReleaseCharac4() {
    ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(6)));
    Character targetCharac = FindCharac(6);
    if(targetCharac != null) {
      ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
    }
  }

  /// <summary>
  /// Third compose step, from character 10 to target 50.
  /// </summary>
  public void ComposeWorkStart3() {
    PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac5;
    PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac5;
    PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;
    targetComposeCharacId = 50;

    AddMoveAction(MoveAction5);
    ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(10)));
    Character charac = FindCharac(10);
    if(charac != null) {
      ActiveArrowToGameObj(0f, charac.transform, Vector3.up * 8f, Vector3.zero);
    }
  }

  void SelectCharac5(Character charac) {
    if(charac.id == 10) {
      InactiveArrowToGameObj();
      StartCoroutine(_ActiveArrow(0f, new Vector3(440f, -335, 0f), Vector3.zero));

      ShowInformMsg(string.Format(Localization.Get("#Tutorial3_ComposeCharac"), GetCharacNameForConvers(50)));
    } else {
      Character targetCharac = FindCharac(10);
      if(targetCharac != null) {
        ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
      }
    }
  }

  void MoveAction5 (int state) {
    EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ReleaseCharac5);
  }

  void ReleaseCharac5() {
    ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(10)));
    Character targetCharac = FindCharac(10);
    if(targetCharac != null) {
      ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
    }
  }

  /// <summary>
  /// Starts a wave and waits for its wave-start event once before the dialog continues.
  /// </summary>
  public void StartLastWave() {
    StartWave();
    PlayManager.Instance.ac_np_waveBonus += LastWaveStarted;
  }

  public void LastWaveStarted(int none, int restSecs) {
    PlayManager.Instance.ac_np_waveBonus -= LastWaveStarted;
    Invoke("NextDialog", 1f);

    tutoStartCallback 
      = new Action(ComposeWorkStart4);
  }

  /// <summary>
  /// Last compose step, from character 50 to target 100; ComposeCheck's 100 branch then starts the
  /// final wave loop.
  /// </summary>
  public void ComposeWorkStart4() {
    PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac6;
    PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac6;
    PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;
    targetComposeCharacId = 100;

    AddMoveAction(MoveAction6);
    ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(50)));
    Character charac = FindCharac(50);
    if(charac != null) {
      ActiveArrowToGameObj(0f, charac.transform, Vector3.up * 8f, Vector3.zero);
    }
  }

  void SelectCharac6(Character charac) {
    if(charac.id == 50) {
      InactiveArrowToGameObj();
      // Same fixed arrow position as the 50 compose step.
      StartCoroutine(_ActiveArrow(0f, new Vector3(440f, -335, 0f), Vector3.zero));

      ShowInformMsg(string.Format(Localization.Get("#Tutorial3_ComposeCharac"), GetCharacNameForConvers(100)));
    } else {
      Character targetCharac = FindCharac(50);
      if(targetCharac != null) {
        ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
      }
    }
  }

  void MoveAction6 (int state) {
    EmptySingleton<p_PlayManager>.Instance.CallToMainThread(ReleaseCharac6);
  }

  void ReleaseCharac6() {
    ShowInformMsg(string.Format(Localization.Get("#Tutorial3_SelectCharac"), GetCharacNameForConvers(50)));
    Character targetCharac = FindCharac(50);
    if(targetCharac != null) {
      ActiveArrowToGameObj(0f, targetCharac.transform, Vector3.up * 8f, Vector3.zero);
    }
  }

  /// <summary>
  /// Stays subscribed here. Each finished wave immediately starts the next one and fast-forwards
  /// it.
  /// </summary>
  void FinishWave3(int a) {
    StartWave();
    
    PlayManager.Instance.IsNoSkip = false;
    PlayManager.Instance.OnFastForward();
    PlayManager.Instance.IsNoSkip = true;
  }

  /// <summary>
  /// isClear is ignored; the final dialog line comes 2.5 s after game over.
  /// </summary>
  public void EndTutorialProcess(int isClear) {
    PlayManager.Instance.ac_np_GameOverBonus -= EndTutorialProcess;
    Invoke("NextDialog", 2.5f);
  }



  /// <summary>
  /// Stops the wave hold, resets timerStatus to 0 and adds a one-shot WaveStart that restarts the
  /// hold once the wave begins. The coroutine is started and stopped by its string name so the two
  /// calls match.
  /// </summary>
  void StartWave() {
    StopCoroutine("_BlockNextWave");
    PlayManager.Instance.timerStatus = 0;
    PlayManager.Instance.ac_np_waveBonus += WaveStart;
  }

  void WaveStart (int a, int restSecs) {
    PlayManager.Instance.ac_np_waveBonus -= WaveStart;
    StartCoroutine("_BlockNextWave");
  }

  /// <summary>
  /// Every 0.5 s, checks the time left as WaveTimer - FlowTime, and once it is 2 or less sets
  /// timerStatus to 2 and stops. Example: WaveTimer 30 and FlowTime 28.3 leave 1.7, which ends the
  /// loop.
  /// </summary>
  private IEnumerator _BlockNextWave() {
    while(true) { 
      yield return new WaitForSeconds(0.5f);
      if(PlayManager.Instance.WaveTimer - PlayManager.Instance.FlowTime <= 2) {
        PlayManager.Instance.timerStatus = 2;
        break;
      }
    }
  }

  

  /// <summary>
  /// Hides the arrow, waits, places it and shows it again. Hiding it first also ends any running
  /// follow loop.
  /// </summary>
  IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle) {
    _arrowObj.SetActive(false);
    yield return new WaitForSeconds(waitTime);
    _arrowObj.transform.localPosition = localPos;
    _arrowObj.transform.localEulerAngles = localEulerAngle;
    _arrowObj.SetActive(true);
  }

  /// <summary>
  /// Stops the previous follow coroutine before starting the next one, so only one of them moves
  /// the arrow at a time.
  /// </summary>
  void ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle) {
    if(curArrowAction != null) {
      StopCoroutine(curArrowAction);
    }

    try {
      curArrowAction = StartCoroutine(_ActiveArrowToGameObj(waitTime, targetTr, offset, angle));
    } catch(Exception error) {
      Debug.LogError("ActiveArrowToGameObj Err = " + error);
    }
  }

  /// <summary>
  /// Clears the handle and hides the arrow; hiding alone is enough to end a follow loop that is not
  /// stored in the handle.
  /// </summary>
  void InactiveArrowToGameObj() {
    if(curArrowAction != null) {
      StopCoroutine(curArrowAction);
    }
    curArrowAction = null;
    _arrowObj.SetActive(false);
  }

  IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle) {
    if(_arrowObj == null) yield break;
    _arrowObj.SetActive(false);

    yield return new WaitForSeconds(waitTime);
    if(_arrowObj == null) yield break;

    _arrowObj.SetActive(true);
    Transform arrowTr = _arrowObj.transform;
    Camera mainCam = Camera.main;
    Transform ccTr = Camera.main.transform;

    // Runs once per frame until the arrow is destroyed or deactivated elsewhere.
    while(true) {
      if(_arrowObj == null) yield break;
      if(!_arrowObj.activeSelf) break;

      // Converts camera units to pixels for a 1080-pixel-high view. Example: orthographicSize 5
      // gives 108 per unit, so a target at (2, 1) relative to the camera with offset (0, 8) lands
      // at (216, 972).
      float correctionSize = 1080f / (mainCam.orthographicSize*2f);
      Vector3 pos = (targetTr.localPosition - ccTr.localPosition);
      pos += offset;
      arrowTr.localPosition = new Vector3(pos.x*correctionSize, pos.y*correctionSize, 0);
      arrowTr.localEulerAngles = angle;

      yield return null;
    }
  }

  /// <summary>
  /// Builds the colour tag from GetNGUIColorStyle, the name in corner brackets, and NGUI's "[-]",
  /// which closes the colour.
  /// </summary>
  string GetCharacNameForConvers(int characId) {
    StringBuilder convers = 
      new StringBuilder(GameManager.Instance.GetNGUIColorStyle(GameManager.Instance.GetCharacGradeOneColor(characId)));
    convers.Append("「");
    convers.Append(GameManager.Instance.GetCharacName(characId));
    convers.Append("」[-]");

    return convers.ToString();
  }

  /// <summary>
  /// Closes the previous notice first, so only one notice id is ever tracked.
  /// </summary>
  void ShowInformMsg(string msg) {
    CloseInformMsg();
    displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(msg, 30, 0);
  }

  void CloseInformMsg() {
    if(displayNoticeId != -1) {
      Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
      displayNoticeId = -1;
    }
  }

  /// <summary>
  /// Returns the first character with that id in CharacManager's list, or null if none has it.
  /// </summary>
  Character FindCharac(int characId) {
    List<Character> list = CharacManager.Instance.characList;
    for(int i = 0 ; i < list.Count ; i++) {
      Character charac = list[i];
      if(charac.id == characId) {
        return charac;
      }
    }
    return null;
  }

  /// <summary>
  /// Adds the handler only to characters that are in the list right now. Characters added later do
  /// not get it, and RemoveMoveAction reaches only those still in the list.
  /// </summary>
  void AddMoveAction(Action<int> action) {
    List<Character> list = CharacManager.Instance.characList;
    for(int i = 0 ; i < list.Count ; i++) {
      Character charac = list[i];
      charac.stopMoveAction += action;
    }
  }

  void RemoveMoveAction(Action<int> action) {
    List<Character> list = CharacManager.Instance.characList;
    for(int i = 0 ; i < list.Count ; i++) {
      Character charac = list[i];
      charac.stopMoveAction -= action;
    }
  }
}
