/*
 * Runs the tenth-stage tutorial around the recommended-compose item. After a four-second wait the
 * Stage10_Start dialog runs, and its callback shows the recommendation for unit 71. Composing unit
 * 71 switches the recommendation to 123; composing 123 unhooks the click and compose checks and
 * destroys the item. A recommend click sweeps the spotlight and restores it one second later, the
 * wave-10 bonus advances the dialog, and a cleared game plays the clear dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage10 : MonoBehaviour {

	DialogManager dialogMng;
	
	GameObject _arrowObj;

	SpotLightImage spotLight;

	/// <summary>
	/// Keeps one tracking arrow at a time: ActiveArrowToGameObj stops the old coroutine before
	/// starting a new one.
	/// </summary>
	Coroutine curArrowAction;

	RecommendComposeChartItem rcci;

	public void NextDialog () {
		dialogMng.IsTutorialFin = true;
	}

	System.Action tutoStartCallback;
	
	void Awake () {
		
		
		dialogMng = DialogManager.GetManager ();
		// Ignores the string[] argument and reads the field at call time.
		dialogMng.TutoStartCallback = delegate (string[] values) {
			if(tutoStartCallback != null)
				tutoStartCallback();
		};
		
		_arrowObj = GameManager.Instance.LoadPrefab ("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
		_arrowObj.SetActive (false);
		PlayManager.Instance.awakeAction += Awaked;


		// spotlightimage
		spotLight = PlayManager.Instance.GetSpotLightImage();
		// Sets the spotlight to a 15 by 9 area at the origin and hides it.
		spotLight.StaticMove(Vector3.zero, new Vector3(15, 9, 1));
		spotLight.gameObject.SetActive(false);


		GameObject rcciObj = GameManager.Instance.LoadPrefab("Play/ComposeChart/RecommendComposeChartItem", PlayManager.Instance.playUI.transform, Vector3.zero, Vector3.one);
		rcci = rcciObj.GetComponent<RecommendComposeChartItem>();
		// The item sits at a fixed spot under playUI and stays hidden until ShowRecommend.
		rcciObj.transform.localPosition = new Vector3(36, 15, 0);
		
		rcciObj.SetActive(false);


		GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ColorScreen", PlayManager.Instance.playUI.transform, Vector3.back, new Vector3(42, 25, 1));


		// All five handlers are hooked here. ComposeCheck and RecommendClickCheck unhook on unit
		// 123 and EndTutorialProcess on the first game over, while FinishWave and CharacBonus stay
		// hooked.
		PlayManager.Instance.ac_np_GameOverBonus += EndTutorialProcess;
		PlayManager.Instance.buttonClickAction += RecommendClickCheck;
		PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;
		PlayManager.Instance.ac_np_waveBonus += FinishWave;
		PlayManager.Instance.ac_cp_characBonus += CharacBonus;
	
	}



	void CharacBonus(Character charac) {

		// Only unit 387 gets an AutoMove, set with 450 and 5 and started with a null argument.
		if (charac.id == 387) {

			AutoMove auto = charac.gameObject.AddComponent<AutoMove>();

			auto.Set(450, 5);

			auto.OnClickAuto(null);

		}
		
	}


	void ComposeCheck(Character charac, int none) {


		if (charac.id == 71) {


			rcci.ShowRecommend(123);


		}



		if (charac.id == 123) {

			PlayManager.Instance.buttonClickAction -= RecommendClickCheck;
			PlayManager.Instance.ac_np_ComposeBonus -= ComposeCheck;
			Destroy(rcci.gameObject);


		}



	}

	void RecommendClickCheck(ref bool isOk, string methodName, GameObject button) {
		

		// isOk is never changed, so every click passes; only OnClickRecommendCompose moves the
		// spotlight, and SpotLightOut restores the 15 by 9 area a second later.
		if (methodName.Equals("OnClickRecommendCompose")) {

			PlayManager.Instance.GetSpotLightImage().AnimateMove(new Vector3(1, 3.15f, 0), new Vector3(40, 1.2f, 1), false);


			Invoke("SpotLightOut", 1f);
		}


	}

	void SpotLightOut() {
		spotLight.AnimateMove(Vector3.zero, new Vector3(15, 9, 1), true);

	}

	void Awaked(int a) {
		
		
		PlayManager.Instance.QuestPercentBonus (-200f);
		Transform btn_arrangeTr = PlayManager.Instance.UICam.transform.FindChild ("Upper").FindChild ("Button_Arrange");
		btn_arrangeTr.GetComponent<UICharacterSprite> ().MyColor = Color.grey;
		btn_arrangeTr.GetComponent<BoxCollider2D> ().enabled = false;
		
		EventManager.Instance.IsCanJoinStoryZone = false;
	}
	
	
	IEnumerator Start () {


		yield return new WaitForSeconds(4f);


		dialogMng.RunDialogs("Stage10_Start", null);

		// Assigned after RunDialogs is called, so it serves the callbacks the manager raises from
		// then on.
		tutoStartCallback = ShowRecommend;
	}

	public void ShowRecommend() {

		rcci.ShowRecommend(71);

	}
	

	void FinishWave (int level, int restSecs) {

		// Only the wave-10 bonus advances the dialog; restSecs is ignored.
		if (level == 10) {

			NextDialog();

		}

	}



	public void EndTutorialProcess (int isClear) {

		// Unhooks on the first game-over bonus whatever the result; only isClear 1 schedules the
		// clear dialog.
		PlayManager.Instance.ac_np_GameOverBonus -= EndTutorialProcess;

		if (isClear == 1) {

			Invoke("GameClear", 2.5f);

		}


	}

	public void GameClear() {
		dialogMng.RunDialogs("Stage10_Clear", null);
        
	}
	
	
	
	
	
	IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle) {
		
		_arrowObj.SetActive(false);
		
		yield return new WaitForSeconds(waitTime);
		
		
		_arrowObj.transform.localPosition = localPos;
		_arrowObj.transform.localEulerAngles = localEulerAngle;

		_arrowObj.SetActive(true);
	}
	
	void ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle) {

		if (curArrowAction != null) {
			StopCoroutine(curArrowAction);
			
		}
		curArrowAction = StartCoroutine(_ActiveArrowToGameObj(waitTime, targetTr, offset, angle));

	}

	void InactiveArrowToGameObj () {

		if (curArrowAction != null) {
			StopCoroutine(curArrowAction);			
		}

		curArrowAction = null;
		
		_arrowObj.SetActive(false);

	}
	
	
	IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle) {

		
		_arrowObj.SetActive(false);
		
		
		yield return new WaitForSeconds(waitTime);
		
		
		
		_arrowObj.SetActive(true);
		
		
		
		Transform arrowTr = _arrowObj.transform;
		Camera mainCam = Camera.main;
		Transform camTr = Camera.main.transform;
		
		
		while(true) {
			
			if (_arrowObj.activeSelf == false) {
				break;
			}
			
			
			// Places the arrow at (target minus camera plus offset) scaled by 1080 / (2 ×
			// orthographicSize); the loop ends when the arrow is hidden, as InactiveArrowToGameObj
			// does.
			float ratio = (1080 / (mainCam.orthographicSize * 2));
			
			Vector3 targetPos = targetTr.localPosition - camTr.localPosition;
			
			targetPos += offset;
			
			arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio);
			
			arrowTr.localEulerAngles = angle;
			
			
			
			yield return null;
			
			
			
		}
		
		
	}


	string GetCharacNameForConvers (int characId) {
		
		// Builds the color tag, the name in 「」 and the closing [-].
		System.Text.StringBuilder sb = new System.Text.StringBuilder( GameManager.Instance.GetNGUIColorStyle (GameManager.Instance.GetCharacGradeOneColor (characId)));
		sb.Append("「");
		sb.Append(GameManager.Instance.GetCharacName(characId));
		sb.Append("」[-]");
		
		return sb.ToString();
		
		
	}


	int displayNoticeId = -1;
	/// <summary>
	/// Replaces any notice on screen with msg, tracked in displayNoticeId.
	/// </summary>
	void ShowInformMsg (string msg) {

		CloseInformMsg();	
		
		displayNoticeId = DisplayManager.Instance.DisplayNotice (msg, 30);

	}

	void CloseInformMsg () {

		if (displayNoticeId != -1) {
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		
		}

	}


	/// <summary>
	/// Returns the first unit with the id, or null.
	/// </summary>
	Character FindCharac (int characId) {

		List<Character> characList = CharacManager.Instance.characList;

		for (int i = 0; i < characList.Count; i++) {
			Character charac = characList[i];
			
			if (charac.id == characId)
				return charac;

		}
		
		return null;

	}
}
