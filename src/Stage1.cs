/*
 * Drives the first-stage tutorial as a chain of steps. Each step does its setup and hooks a game
 * event; when that event fires, it calls NextDialog and stores the next step in tutoStartCallback,
 * which the dialog manager's TutoStartCallback forwards to. The chain points at a UI spot, spawns
 * unit 101, waits for a unit to stop and for a monster kill, then waits for a touch on unit 452
 * and for a wave. It then composes unit 10 from unit 1, opens and closes the compose chart, and
 * plays the clear dialog on game over. displayNoticeId, _arrowObj and followCharacCo are shared by
 * the steps, so steps clear the previous notice, arrow or camera follow before setting their own.
 */
using UnityEngine;
using System.Collections;

public class Stage1 : MonoBehaviour {

	/// <summary>
	/// Set in Awake and used by NextDialog and by both RunDialogs calls.
	/// </summary>
	DialogManager dialogMng;

	GameObject _arrowObj;
	/// <summary>
	/// Steps report completion to the dialog manager only through this flag, either directly or
	/// through Invoke("NextDialog", ...); because those calls use the name as a string, renaming
	/// this method breaks them.
	/// </summary>
	public void NextDialog () {
		dialogMng.IsTutorialFin = true;
	}

	/// <summary>
	/// The current step. The dialog manager's callback runs whatever is stored here, and each step
	/// replaces it with the next one; a step that did not reassign it would run again on the next
	/// callback, and null means nothing runs.
	/// </summary>
	System.Action tutoStartCallback;


	void Awake () {
		// Loads the tutorial text table before any of the Localization.Get calls in the steps
		// below.
		Localization.LoadCSV(Resources.Load("Localize/TutorialTexts") as TextAsset);

		dialogMng = DialogManager.GetManager ();
		// The string[] the dialog manager passes is ignored, and the field is read at call time,
		// so later reassignments take effect without registering again.
		dialogMng.TutoStartCallback = delegate (string[] values) {
			if(tutoStartCallback != null)
				tutoStartCallback();
		};
		// The arrow is parented to the conversation box, so every localPosition set on it later is
		// relative to that box; it starts hidden until a step shows it.
		_arrowObj = GameManager.Instance.LoadPrefab ("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
		_arrowObj.SetActive (false);

		// Awaked runs later, when PlayManager raises awakeAction.
		PlayManager.Instance.awakeAction += Awaked;
		

	}
	
	
	/// <summary>
	/// Locks the UI for the tutorial: the Arrange and ComposeChart buttons are greyed and lose
	/// their colliders, the exit buttons under StopUI and the inventory zone are hidden, and
	/// story-zone joining is turned off. SelectComposeChartAction1 re-enables the compose chart
	/// button, while nothing in this class re-enables Arrange. The int argument is ignored.
	/// </summary>
	void Awaked(int a) {
		PlayManager.Instance.isTutorialing = true;
		
		PlayManager.Instance.QuestPercentBonus (-200f);
		Transform btn_arrangeTr = PlayManager.Instance.UICam.transform.FindChild ("Upper").FindChild ("Button_Arrange");
		btn_arrangeTr.GetComponent<UICharacterSprite> ().MyColor = Color.grey;
		btn_arrangeTr.GetComponent<BoxCollider2D> ().enabled = false;
		Transform btn_composeChartTr = PlayManager.Instance.UICam.transform.FindChild ("Upper").FindChild ("Button_ComposeChart");
		btn_composeChartTr.GetComponent<UICharacterSprite> ().MyColor = Color.grey;
		btn_composeChartTr.GetComponent<BoxCollider2D> ().enabled = false;

		Transform buttonsParent = PlayManager.Instance.UICam.transform.FindChild ("StopUI").FindChild ("ExitButtons");
		buttonsParent.gameObject.SetActive (false);

		PlayManager.Instance.mainBgComp.inventoryZoneObj.SetActive (false);

		EventManager.Instance.IsCanJoinStoryZone = false;
	}


	IEnumerator Start () {

		// The gambler is moved 1000 units up and deactivated so it stays out of the tutorial
		// scene.
		PlayManager.Instance.gamblerTf.GetComponent<Character> ().myPos = Vector3.up * 1000f;
		PlayManager.Instance.gamblerTf.gameObject.SetActive (false);

		PlayManager.Instance.IsNoSkip = true;
        
        PlayManager.Instance.AddSoul(200);

		// The two-second wait comes before the timer status change and the first dialog.
		yield return new WaitForSeconds (2f);

        // Sets timerStatus to 2, the same value _BlockNextWave and _BlockGameOver set;
        // WaitNextWaveAction1, AttackCharacAction1 and LeadToCloseComposeChart set it back to 0.
        PlayManager.Instance.timerStatus = 2;

        // The first step is stored before RunDialogs so it is in place when the dialog manager
        // first calls back.
        tutoStartCallback = ArrowAction1;

		dialogMng.RunDialogs ("Stage1_Start", null);


	}

	/// <summary>
	/// Id of the notice on screen, or -1 for none; steps delete the old notice before showing a new
	/// one so notices do not stack.
	/// </summary>
	int displayNoticeId = -1;

	/// <summary>
	/// Holds the running camera-follow coroutine so a later step can stop it by reference;
	/// _FollowCamToPos is started by name and stopped by name instead.
	/// </summary>
	Coroutine followCharacCo;


	public void ArrowAction1 () {

        // Shows the arrow with no delay at a fixed spot in the conversation box, rotated 125
        // degrees about z.
        StartCoroutine(_ActiveArrow(0, new Vector3(-175, 400), Vector3.forward * 125f));

        Invoke ("NextDialog", 1f);

        tutoStartCallback = PopCharacAction1; 

    }
    
    
    public void PopCharacAction1() {

        _arrowObj.SetActive(false);

        // Spawns unit 101 at the origin.
        PlayManager.Instance.PopCharacter(null, 101, Vector3.zero);

        Invoke("NextDialog", 1f);

        tutoStartCallback = MoveCharacAction1;

    }
    
    
    public void MoveCharacAction1() {

        // Hooks only the units that are listed at this moment; units added afterwards are not
        // hooked.
        foreach(Character charac in CharacManager.Instance.characList) {

            charac.stopMoveAction += CallWhenStopMove;

        } 

		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		// The localized format takes one argument, the colored name of unit 1.
		displayNoticeId = DisplayManager.Instance.DisplayNotice (string.Format (Localization.Get ("#Tutorial1_MoveCharac"), GetCharacNameForConvers (1)), 30);

    }


    
    /// <summary>
    /// Runs when the first hooked unit stops. Unhooking from every listed unit makes later stops do
    /// nothing, and the rest of the step is handed to CallToMainThread so the notice and dialog
    /// calls run there.
    /// </summary>
    public void CallWhenStopMove(int a) {
        
        foreach(Character charac in CharacManager.Instance.characList) {
            
            charac.stopMoveAction -= CallWhenStopMove;


        }


		EmptySingleton<p_PlayManager>.Instance.CallToMainThread(CallWhenStopMove2);

    }


	void CallWhenStopMove2 () {
		
		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		
		NextDialog ();
		
		tutoStartCallback = AttackCharacAction1;
		
	}
    
    
    public void AttackCharacAction1() {
		
		
		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = DisplayManager.Instance.DisplayNotice (string.Format (Localization.Get ("#Tutorial1_KillMonster"), GetCharacNameForConvers (1)), 30);


        // FlowTime 9 and timerStatus 0 are the values _BlockNextWave later compares against
        // WaveTimer.
        PlayManager.Instance.FlowTime = 9;
        PlayManager.Instance.timerStatus = 0;


        // KilledThread unhooks Killed once it runs on the main thread.
        PlayManager.Instance.ac_cp_monDieBonus += Killed;
		PlayManager.Instance.ac_np_waveBonus += BlockNextWave;


    }


	/// <summary>
	/// Runs on the first wave bonus after the attack step and unhooks itself. It starts
	/// _BlockNextWave by name so that WaitNextWaveAction1 and LeadToCloseComposeChart can stop it
	/// with the same string.
	/// </summary>
	void BlockNextWave (int a, int b) {
		PlayManager.Instance.ac_np_waveBonus -= BlockNextWave;
		StartCoroutine ("_BlockNextWave");
	}
    
    
    /// <summary>
    /// The killed monster is ignored; all the work is deferred to KilledThread on the main thread.
    /// </summary>
    public void Killed(Character monCharac) {

		EmptySingleton<p_PlayManager>.Instance.CallToMainThread(KilledThread);
    }


	void KilledThread () {

		PlayManager.Instance.ac_cp_monDieBonus -= Killed;



		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;

		}

		// A one-second pause before the dialog moves on.
		Invoke ("KillSuccess", 1);
	}

    void KillSuccess () {
        
        NextDialog();
        
        tutoStartCallback = SelectSoulShopAction1;

    }

    
    public void SelectSoulShopAction1() {



        // This call starts the Transform overload, and WaitNextWaveAction1 stops it through
        // followCharacCo.
        followCharacCo = StartCoroutine(_FollowCamToCharac(PlayManager.Instance.gradeUpgraderTf));
        

        // TouchedCharac stays hooked until unit 452 is touched.
        PlayManager.Instance.ac_np_TouchCharacAction += TouchedCharac;

		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = DisplayManager.Instance.DisplayNotice (Localization.Get ("#Tutorial1_SelectSoulShop"), 30);

        // This tracking arrow follows the upgrader, 12 units above it, until Conversation13 hides
        // it.
        StartCoroutine(_ActiveArrow(0, PlayManager.Instance.gradeUpgraderTf, Vector3.up * 12f, Vector3.zero));

    }


    void TouchedCharac(Character charac) {
        
        
        // Only a touch on unit 452 completes the step; any other touch repeats the instruction and
        // leaves the handler hooked.
        if (charac.id != 452) {
            
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial1_SelectSoulShop"));    
            
            return;
            
        }


        PlayManager.Instance.ac_np_TouchCharacAction -= TouchedCharac;

        Invoke("Conversation13", 1f);


		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;

		}

    }
    
    
    void Conversation13() {

        // Hiding the arrow also ends the tracking loop in _ActiveArrow, which checks activeSelf on
        // each frame.
        _arrowObj.SetActive(false);
        
        NextDialog();
        
        tutoStartCallback = WaitNextWaveAction1;

    }

    
    /// <summary>
    /// Lets the wave run: it stops the wave blocker, resets timerStatus to 0, and waits for the
    /// next wave bonus in Conversation15 while the camera eases back to the origin.
    /// </summary>
    public void WaitNextWaveAction1() {



		StopCoroutine ("_BlockNextWave");
        PlayManager.Instance.timerStatus = 0;
        PlayManager.Instance.ac_np_waveBonus += Conversation15;

       
        if (followCharacCo != null) StopCoroutine(followCharacCo);
        // Started by name with the position as its argument, so ComposeCharacAction1 can stop it
        // with StopCoroutine("_FollowCamToPos").
        StartCoroutine("_FollowCamToPos", Vector3.zero);
		

    }
    


    
    /// <summary>
    /// Unhooks itself on the first wave bonus and moves on after one second.
    /// </summary>
    void Conversation15(int a, int b) {
        
        PlayManager.Instance.ac_np_waveBonus -= Conversation15;

        Invoke("Conversation16", 1f);

    }
    
    void Conversation16() {


		// Blocks the next wave again for the compose part.
		StartCoroutine ("_BlockNextWave");

        NextDialog();
        
        tutoStartCallback = ComposeCharacAction1;
        
    }

    public void ComposeCharacAction1() {

        
        // Stops the origin follow before the follow on unit 1 starts, so the two do not move the
        // camera at the same time.
        StopCoroutine("_FollowCamToPos");

        
        // If either manager is gone, the step ends here with nothing hooked and no next step
        // stored.
        if (EventManager.Instance == null || PlayManager.Instance == null) {
            
            return;
            
        }

		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		// The format takes two names: unit 1 first, then unit 10.
		displayNoticeId = DisplayManager.Instance.DisplayNotice (string.Format (Localization.Get ("#Tutorial1_Compose"), GetCharacNameForConvers (1), GetCharacNameForConvers (10)), 30);



        // This call starts the int overload, which looks up the unit with id 1 once; if none
        // is found it fails on its first frame.
        followCharacCo = StartCoroutine(_FollowCamToCharac(1));



        PlayManager.Instance.af_ComposeAction += GetComposeAction;


        // If no unit with id 1 exists, SetArrowToChar does nothing, and SelectCharacAction is
        // never hooked.
        SetArrowToChar(1, SelectCharacAction);




    }



    /// <summary>
    /// Finds the first unit with characId. Only if one is found does it start a tracking arrow 6
    /// units above that unit and hook action to touches; calling it again before action is unhooked
    /// adds action a second time.
    /// </summary>
    void SetArrowToChar (int characId, System.Action<Character> action) {

         // 화살표에 묶어줌.
        Transform arrowTargetTr = null;


        foreach(Character eachCharac in CharacManager.Instance.characList) {

            if (eachCharac.id == characId) {

                arrowTargetTr = eachCharac.tf;

                break;

            }

        }



        if (arrowTargetTr != null) {
            

            StartCoroutine(_ActiveArrow(0f, arrowTargetTr, Vector3.up * 6f, Vector3.zero));
            PlayManager.Instance.ac_np_TouchCharacAction += action;


        }

    }
    



    void SelectCharacAction(Character charac) {


        // Touches on units other than unit 1 are ignored. On unit 1 the arrow moves to a fixed
        // spot and the touch handler is swapped for the release handler, so each touch and release
        // of unit 1 rearms the arrow through ReleaseCharacAction.
        if (charac.id != 1) {

            return;

        }



        StopCoroutine("_ActiveArrow");
        StartCoroutine(_ActiveArrow(0f, new Vector3(575, -345), Vector3.zero));


        PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharacAction;


        PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharacAction;




    }




    /// <summary>
    /// Unhooks itself and points the arrow back at unit 1, hooking SelectCharacAction again; this
    /// select-and-release loop goes on until GetComposeAction accepts unit 10.
    /// </summary>
    void ReleaseCharacAction () {




        PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharacAction;
        SetArrowToChar(1, SelectCharacAction);




    }




    // 조합 제한.
    void GetComposeAction(ref bool isCan, int characId) {


        // Only composing unit 10 is allowed: for any other id, isCan is forced to false and the
        // instruction is shown again. On success, the handler unhooks itself, clears the notice,
        // hides the arrow, stops following unit 1 and moves on after one second.
        if (characId == 10) {

            isCan = true;


			if (displayNoticeId != -1) {
				DisplayManager.Instance.DelDisplay(displayNoticeId);
				displayNoticeId = -1;
			}



            PlayManager.Instance.af_ComposeAction -= GetComposeAction;

            _arrowObj.SetActive (false);
            if (followCharacCo != null) StopCoroutine(followCharacCo);

        
            Invoke("SuccessCompose", 1f);



        } else {
            
            
            isCan = false;

            EventManager.Instance.ShowInformToScreenCenter(null, string.Format(Localization.Get("#Tutorial1_Compose"), GetCharacNameForConvers(1), GetCharacNameForConvers(10)));
        }



    }


    void SuccessCompose () {

        
        
        NextDialog();

        tutoStartCallback = SelectComposeChartAction1;


    }


    public void SelectComposeChartAction1 () {

        // Points the arrow at a fixed spot, rotated -125 degrees about z.
        StartCoroutine(_ActiveArrow(0, new Vector3(-805, 395, 0), Vector3.back * 125f));

		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		displayNoticeId = DisplayManager.Instance.DisplayNotice (Localization.Get ("#Tutorial1_TouchComposeChart"), 30);


        // The click filter is hooked before the button is re-enabled below.
        PlayManager.Instance.buttonClickAction += LeadToClickComposeChart;

        Transform btn_composeChartTr = PlayManager.Instance.UICam.transform.FindChild ("Upper").FindChild ("Button_ComposeChart");
        // Restores the button that Awaked greyed out and disabled.
        btn_composeChartTr.GetComponent<UICharacterSprite> ().MyColor = Color.white;
        btn_composeChartTr.GetComponent<BoxCollider2D> ().enabled = true;

    }



    public void LeadToClickComposeChart(ref bool isOk, string methodName, GameObject button) {
        
        // While hooked, this filters every button click. OnContinue passes untouched, and any
        // method other than OnShowComposeChart is refused by setting isOk to false and repeating
        // the instruction. OnShowComposeChart passes, ends the step and unhooks the filter.
        if(methodName.CompareTo("OnContinue") == 0) {
            return;
        }

        if (methodName.CompareTo ("OnShowComposeChart") != 0) {
			isOk = false;

            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial1_TouchComposeChart"));
            
            return;
            
        }




		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

        _arrowObj.SetActive(false);


        PlayManager.Instance.buttonClickAction -= LeadToClickComposeChart;

        // Waits a quarter second before NextDialog.
        Invoke("OpenedComposeChart", 0.25f);


    }

    void OpenedComposeChart () {
        
        NextDialog();
        
        tutoStartCallback = CloseComposeChartAction1;

    }


    public void CloseComposeChartAction1 () {

        // Points the arrow at a fixed spot with no rotation.
        StartCoroutine(_ActiveArrow(0, new Vector3(819, 250, 0), Vector3.zero));

        PlayManager.Instance.buttonClickAction += LeadToCloseComposeChart;


		// Started without a name and not stopped in this class; it ends itself once it sets
		// timerStatus or when PlayManager is gone.
		StartCoroutine (_BlockGameOver ());

    }

    public void LeadToCloseComposeChart(ref bool isOk, string methodName, GameObject button) {
        // Unlike the open filter, this one never refuses a click and only reacts to
        // OnExitComposeChart. It then stops the wave blocker, resets timerStatus to 0 and hooks
        // Finish to the game-over bonus.
        if (methodName.CompareTo("OnExitComposeChart") == 0) {
            

            _arrowObj.SetActive(false);
            PlayManager.Instance.buttonClickAction -= LeadToCloseComposeChart;



			StopCoroutine ("_BlockNextWave");
			PlayManager.Instance.timerStatus = 0;

            
            PlayManager.Instance.ac_np_GameOverBonus += Finish;


            NextDialog();
            
        }
    }


    public void Finish (int a) {


        // The argument is ignored; the clear dialog starts 2.5 seconds after the game-over bonus.
        Invoke("Finish2", 2.5f);


    }

    void Finish2 () {
        dialogMng.RunDialogs("Stage1_Clear", null);
    }

    




    /// <summary>
    /// Hides the arrow, waits waitTime, then sets its local position and angle once and shows it.
    /// </summary>
    IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle) {

        if (_arrowObj != null) {
            _arrowObj.SetActive(false);
        }

        yield return new WaitForSeconds(waitTime);

        if (_arrowObj != null) {

            _arrowObj.transform.localPosition = localPos;
            _arrowObj.transform.localEulerAngles = localEulerAngle;

            _arrowObj.SetActive(true);

        }
        
    }
    
    
    /// <summary>
    /// Keeps the arrow over a world object on each frame while the arrow stays active; hiding the
    /// arrow anywhere ends the loop on its next frame.
    /// </summary>
    IEnumerator _ActiveArrow(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle) {
        
        if (_arrowObj != null) {
            _arrowObj.SetActive(false);
        }

        yield return new WaitForSeconds(waitTime);
        
        
        if (_arrowObj == null) {
            yield break;
        }
        
        _arrowObj.SetActive(true);
        
        
        Transform arrowTr = _arrowObj.transform;
        Camera mainCam = Camera.main;
        Transform camTr = Camera.main.transform;
        
        
        while(true) {
            
            if (_arrowObj.activeSelf == false) {
                break;
            }
            
            
            // Scales world units so the camera's full view height maps to 1080 UI units. For
            // example, orthographicSize 5 gives 1080 / 10 = 108, so a target 2 units right of the
            // camera, after the offset, lands at x = 216. The division is done in float because
            // orthographicSize is a float.
            float ratio = (1080 / (mainCam.orthographicSize * 2));
            
            Vector3 targetPos = targetTr.localPosition - camTr.localPosition;
            
            // The offset is added in world units before scaling, and z is dropped.
            targetPos += offset;
            
            arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio);
            
            arrowTr.localEulerAngles = angle;
            
            
            
            yield return null;
            
            
            
        }
        
        
    }
    

    /// <summary>
    /// Looks up the unit once, then on each fixed step moves the camera 5% of the remaining x and y
    /// distance and keeps z. For example, with the camera at x 0 and the unit at x 10, the camera
    /// goes to 0.5, then 0.975, easing in. It runs until stopped, or until PlayManager or the
    /// camera transform is gone.
    /// </summary>
    IEnumerator _FollowCamToCharac (int characId) {


        if (PlayManager.Instance == null) {

            yield break;

        }



        Transform camTf = PlayManager.Instance.MainCam.transform;
        PlayManager.Instance.CamMoveVec = Vector2.zero;

        Transform tf = null;
        


        foreach(Character ccharac in CharacManager.Instance.characList) {


            if (ccharac.id == characId) {


                tf = ccharac.tf;


                break;

            }


        }



        while(true) {



            // The new position is computed before the wait and applied after it, so each step is
            // based on the camera position from the step before.
            Vector3 camPos = camTf.position;
            Vector3 intervalPos = (tf.position - camPos);
            
            
            camPos.x += intervalPos.x * 0.05f;
            camPos.y += intervalPos.y * 0.05f;


            yield return new WaitForFixedUpdate();


            if (PlayManager.Instance == null || camTf == null) {

                yield break;

            }



            PlayManager.Instance.TranslateMainCam(camPos);

        }


    }






    /// <summary>
    /// Uses the same easing as the int overload but on a given transform, and checks only that
    /// PlayManager still exists.
    /// </summary>
    IEnumerator _FollowCamToCharac (Transform tf) {


        if (PlayManager.Instance == null) {

            yield break;

        }



        Transform camTf = PlayManager.Instance.MainCam.transform;
        PlayManager.Instance.CamMoveVec = Vector2.zero;


        while(true) {



            Vector3 camPos = camTf.position;
            Vector3 intervalPos = (tf.position - camPos);
            
            
            camPos.x += intervalPos.x * 0.05f;
            camPos.y += intervalPos.y * 0.05f;


            yield return new WaitForFixedUpdate();


            if (PlayManager.Instance == null) {

                yield break;

            }



            PlayManager.Instance.TranslateMainCam(camPos);

        }


    }










    /// <summary>
    /// Eases the camera toward a fixed point by 5% on each fixed step; it runs until stopped by
    /// name in ComposeCharacAction1 or until PlayManager is gone.
    /// </summary>
    IEnumerator _FollowCamToPos (Vector3 pos) {


        if (PlayManager.Instance == null) {

            yield break;

        }



        Transform camTf = PlayManager.Instance.MainCam.transform;
        PlayManager.Instance.CamMoveVec = Vector2.zero;


        while(true) {



            Vector3 camPos = camTf.position;
            Vector3 intervalPos = (pos - camPos);
            
            
            camPos.x += intervalPos.x * 0.05f;
            camPos.y += intervalPos.y * 0.05f;


            yield return new WaitForFixedUpdate();


            if (PlayManager.Instance == null) {

                yield break;

            }



            PlayManager.Instance.TranslateMainCam(camPos);

        }


    }




    string GetCharacNameForConvers (int characId) {

		// Puts the unit's name in 「」 after the NGUI color tag for its grade-one color; the
		// trailing [-] closes that color in NGUI markup, so the rest of the notice keeps its own
		// color.
		System.Text.StringBuilder sb = new System.Text.StringBuilder( GameManager.Instance.GetNGUIColorStyle (GameManager.Instance.GetCharacGradeOneColor (characId)));
        sb.Append("「");
		sb.Append(GameManager.Instance.GetCharacName(characId));
        sb.Append("」[-]");
                
        return sb.ToString();


    }


    /// <summary>
    /// Polls every half second. Once WaveTimer minus FlowTime is 1 or less (for example 20 and 19),
    /// it sets timerStatus to 2 and ends. It is started and stopped by name only.
    /// </summary>
    IEnumerator _BlockNextWave () {


        while (true) {

            yield return new WaitForSeconds (0.5f);

            if (PlayManager.Instance == null) {
                yield break;
            }


            if (PlayManager.Instance.WaveTimer - PlayManager.Instance.FlowTime <= 1) {

                PlayManager.Instance.timerStatus = 2;

                yield break;

            }


        }
    }


    /// <summary>
    /// Uses the same half-second poll with a 2-second margin, but acts only from stage level 3 on;
    /// below that it keeps looping without acting.
    /// </summary>
    IEnumerator _BlockGameOver () {


        while (true) {
            
            yield return new WaitForSeconds (0.5f);

			if (PlayManager.Instance == null) {
				yield break;
			}

			// 3부터 game over가 없다.
			if (PlayManager.Instance.StageLevel.Value < 3)
				continue;


			if (PlayManager.Instance.WaveTimer - PlayManager.Instance.FlowTime <= 2) {
				
				PlayManager.Instance.timerStatus = 2;
				
				yield break;
				
			}
        }

    }
}
