/*
 * Runs one stage's scripted tutorial by chaining dialog steps, a pointing arrow, a spotlight, a
 * compose recommendation and a finger pointer. Awake loads the helper objects and subscribes to
 * DialogManager and PlayManager events. Start waits four seconds and then runs the first dialog.
 * When the dialog manager fires its start callback, the method held in tutoStartCallback runs.
 * Most steps show a cue, call NextDialog on a delay and put the next step into the field.
 * Composing characters moves the recommendation along a fixed chain of ids, and the end of wave 11
 * starts the spotlight and boss-drag sequence, which ends on a boss attack or game over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class Stage7 : MonoBehaviour
{
	private DialogManager dialogMng;
	private GameObject _arrowObj;
	private SpotLightImage spotLight;
	private Coroutine curArrowAction;
	private RecommendComposeChartItem rcci;

	/// <summary>
	/// -1 means no notice is on screen. ShowInformMsg stores the id that DisplayManager returns,
	/// and CloseInformMsg deletes that notice and resets the id to -1.
	/// </summary>
	private int displayNoticeId = -1;

	private FingerPoint _fingerPoint;

	/// <summary>
	/// Holds the step to run on the next dialog start callback. When it is null, that callback does
	/// nothing.
	/// </summary>
	private System.Action tutoStartCallback; // 이거 담고 있음 버튼틸에서 사용하는 거임.
	/// <summary>
	/// Holds the coroutine that moves the finger from the merger to the boss, so that
	/// BossAttackAction can stop it.
	/// </summary>
	private Coroutine fingerAction;

	/// <summary>
	/// Several steps call this by name through Invoke, so renaming it breaks those delayed calls.
	/// </summary>
	public void NextDialog()
	{
		dialogMng.IsTutorialFin = true;
	}

	void Awake()
	{
		// The tutorial texts must be loaded before DragToBoss calls Localization.Get for
		// "#Tutorial7_AttackBoss".
		Localization.LoadCSV(Resources.Load("Localize/TutorialTexts") as TextAsset, true);
		dialogMng = DialogManager.GetManager();
		// The lambda ignores values and calls whatever tutoStartCallback holds when it fires.
		// Reassigning the field is therefore enough to change the next step.
		dialogMng.TutoStartCallback = (values) =>
		{
			if(tutoStartCallback != null)
				tutoStartCallback();
		};

		_arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
		_arrowObj.SetActive(false);

		PlayManager.Instance.awakeAction += Awaked;

		spotLight = PlayManager.Instance.GetSpotLightImage();
		// The spotlight is reset to the centre at a wide 15x9 scale and then hidden. SpotLightOut
		// animates it back to this same state.
		spotLight.StaticMove(Vector3.zero, new Vector3(15, 9, 1));
		spotLight.gameObject.SetActive(false);

		GameObject rcciTemp = GameManager.Instance.LoadPrefab("Play/ComposeChart/RecommendComposeChartItem", PlayManager.Instance.playUI.transform, new Vector3(0, 0, 0), Vector3.one);
		rcci = rcciTemp.GetComponent<RecommendComposeChartItem>();

		rcciTemp.transform.localPosition = new Vector3(36f, 15f, 0f);
		rcciTemp.SetActive(false);

		// ComposeCheck removes both this handler and its own once id 122 is composed.
		PlayManager.Instance.buttonClickAction += RecommendClickCheck;

		PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;

		PlayManager.Instance.ac_np_waveBonus += FinishWave;

		PlayManager.Instance.ac_np_GameOverBonus += EndTutorialProcess;

		GameObject fpObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/FingerPoint", dialogMng.transform, Vector3.zero, Vector3.one);
		fpObj.SetActive(false);
		_fingerPoint = fpObj.GetComponent<FingerPoint>();
		_fingerPoint.Init();
	}

	/// <summary>
	/// Each composed id moves the recommendation one step along 67 → 50 → 73 → 122, and other ids
	/// are ignored. Composing 122 unsubscribes both handlers and destroys the chart item, so rcci
	/// must not be used after that.
	/// </summary>
	void ComposeCheck(Character charac, int none)
	{
		if (charac.id == 67)
			rcci.ShowRecommend(50);
		if (charac.id == 50)
			rcci.ShowRecommend(73);
		if (charac.id == 73)
			rcci.ShowRecommend(122);
		if (charac.id == 122)
		{
			PlayManager.Instance.buttonClickAction -= RecommendClickCheck;
			PlayManager.Instance.ac_np_ComposeBonus -= ComposeCheck;
			Destroy(rcci.gameObject);
		}
	}

	/// <summary>
	/// Runs from PlayManager.awakeAction. It lowers the quest percent bonus by 200, greys out the
	/// Arrange button and disables its collider, and blocks entry to the story zone.
	/// </summary>
	void Awaked(int a)
	{
		PlayManager.Instance.QuestPercentBonus(-200);

		Transform btnTr = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_Arrange");
		btnTr.GetComponent<UICharacterSprite>().MyColor = Color.grey;
		btnTr.GetComponent<BoxCollider2D>().enabled = false;

		EventManager.Instance.IsCanJoinStoryZone = false;
	}

	/// <summary>
	/// The first start callback after "Stage6_Start" runs ArrowAction1_1, and NextTutorial is
	/// passed as the callback argument of RunDialogs.
	/// </summary>
	IEnumerator Start()
	{
		yield return new WaitForSeconds(4);

		dialogMng.RunDialogs("Stage6_Start", NextTutorial);

		tutoStartCallback = ArrowAction1_1;
	}

	/// <summary>
	/// Each of these three steps places the arrow at a fixed local position, rotated 180° about z,
	/// and calls NextDialog after a short delay. ArrowAction1_3 does not replace tutoStartCallback,
	/// so another start callback would run it again.
	/// </summary>
	public void ArrowAction1_1()
	{
		StartCoroutine(_ActiveArrow(0, new Vector3(810, 425, 0), Vector3.forward * 180));
		Invoke("NextDialog", 0.75f);
		tutoStartCallback = ArrowAction1_2;
	}

	public void ArrowAction1_2()
	{
		StartCoroutine(_ActiveArrow(0, new Vector3(70, 310, 0), Vector3.forward * 180));
		Invoke("NextDialog", 0.75f);
		tutoStartCallback = ArrowAction1_3;
	}

	public void ArrowAction1_3()
	{
		StartCoroutine(_ActiveArrow(0, new Vector3(145, 450, 0), Vector3.forward * 180));
		Invoke("NextDialog", 0.5f);
	}

	private void NextTutorial()
	{
		Invoke("ShowRecommend", 0.25f);
	}

	/// <summary>
	/// Starts the compose chain at 67 and clears tutoStartCallback, so start callbacks in
	/// "Stage7_Start" do nothing until FinishWave sets a step. It then narrows the spotlight onto
	/// one spot and resets it 1.25 s later.
	/// </summary>
	public void ShowRecommend()
	{
		rcci.ShowRecommend(67);

		tutoStartCallback = null;
		dialogMng.RunDialogs("Stage7_Start", null);

		_arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
		_arrowObj.SetActive(false);

		spotLight.AnimateMove(new Vector3(25.5f, 14.8f, 0), new Vector3(4f, 1.4f, 1f), false);
		Invoke("SpotLightOut", 1.25f);
	}

	/// <summary>
	/// Only the click on "OnClickRecommendCompose" matters here. It lights a wide strip for 1 s,
	/// and isOk is never changed.
	/// </summary>
	void RecommendClickCheck(ref bool isOk, string methodName, GameObject button)
	{
		if (methodName.Equals("OnClickRecommendCompose"))
		{
			PlayManager.Instance.GetSpotLightImage().AnimateMove(new Vector3(1, 3.15f, 0), new Vector3(40, 1.2f, 1f), false);
			Invoke("SpotLightOut", 1f);
		}
	}

	void SpotLightOut()
	{
		spotLight.AnimateMove(Vector3.zero, new Vector3(15, 9, 1), true);
	}

	/// <summary>
	/// Only the end of wave 11 moves the tutorial on, and it queues SpotLighting for the next start
	/// callback.
	/// </summary>
	void FinishWave(int level, int restSecs)
	{
		if (level == 11)
		{
			NextDialog();
			tutoStartCallback = SpotLighting;
		}
	}

	public void SpotLighting()
	{
		spotLight.AnimateMove(new Vector3(-21.25f, 19f, 0f), new Vector3(3.7f, 1.25f, 1f), false);
		Invoke("NextDialog", 0.75f);
		tutoStartCallback = DragToBoss;
	}

	/// <summary>
	/// The merger is the character with the highest id, and on a tie the first one found is kept.
	/// For example, ids 50, 122 and 73 give 122. The boss is the last non-null monster whose
	/// hp.isBoss is set. The finger runs only when both are found.
	/// </summary>
	public void DragToBoss()
	{
		tutoStartCallback = null;

		spotLight.AnimateMove(Vector3.zero, new Vector3(15, 9, 1), true);

		List<Character> characs = CharacManager.Instance.characList;
		int maxId = -1;
		Character merger = null;

		for (int i = 0, iMax = characs.Count; i < iMax; ++i)
		{
			Character item = characs[i];
			if (item.id > maxId)
			{
				merger = item;
				maxId = item.id;
			}
		}

		// The subscription is made before the boss search, so a boss attack still ends this step
		// even when no finger is shown.
		PlayManager.Instance.ac_np_BossAttackAction += BossAttackAction;

		Character boss = null;

		for (int i = 0, iMax = MonsterManager.Instance.monsterList.Count; i < iMax; ++i)
		{
			if (MonsterManager.Instance.monsterList[i] == null)
				continue;

			if (MonsterManager.Instance.monsterList[i].hp.isBoss)
			{
				boss = MonsterManager.Instance.monsterList[i];
			}
		}

		ShowInformMsg(Localization.Get("#Tutorial7_AttackBoss"));

		if (merger != null && boss != null)
			fingerAction = StartCoroutine(_fingerPoint.RunDinamicMoveFingerPoint(merger.transform, boss.transform));
	}

	/// <summary>
	/// The handler removes itself first. EndTutorialProcess also calls it, and removing a handler
	/// that is not subscribed leaves the event unchanged.
	/// </summary>
	public void BossAttackAction(int none)
	{
		PlayManager.Instance.ac_np_BossAttackAction -= BossAttackAction;

		if (_fingerPoint != null)
		{
			_fingerPoint.StopAllCoroutines();
			_fingerPoint.gameObject.SetActive(false);
			
			if(fingerAction != null)
				StopCoroutine(fingerAction);

		}

		Invoke("NextDialog", 0.5f);
		CloseInformMsg();
	}

	/// <summary>
	/// A game over runs the same cleanup as a boss attack, whatever isClear is, and then
	/// unsubscribes.
	/// </summary>
	public void EndTutorialProcess(int isClear)
	{
		BossAttackAction(0);

		PlayManager.Instance.ac_np_GameOverBonus -= EndTutorialProcess;
	}

	#region 지시선
	IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle)
	{
		_arrowObj.SetActive(false);
		yield return new WaitForSeconds(waitTime);

		_arrowObj.transform.localPosition = localPos;
		_arrowObj.transform.localEulerAngles = localEulerAngle;
		_arrowObj.SetActive(true);
	}

	/// <summary>
	/// Stops the coroutine running before this call, so only one arrow-follow loop runs at a time.
	/// </summary>
	void ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
	{
		if (curArrowAction != null)
			StopCoroutine(curArrowAction);

		curArrowAction = StartCoroutine(_ActiveArrowToGameObj(waitTime, targetTr, offset, angle));
	}

	void InactiveArrowToGameObj()
	{
		if (curArrowAction != null)
			StopCoroutine(curArrowAction);
		curArrowAction = null;

		_arrowObj.SetActive(false);
	}

	/// <summary>
	/// Each frame converts the target's offset from the camera into UI units with ratio = 1080 /
	/// (orthographicSize * 2). For example, size 9 gives 60, so a target 2 units right of the
	/// camera with offset (0, 8) places the arrow at (120, 480). The loop stops once the arrow is
	/// hidden.
	/// </summary>
	IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
	{
		_arrowObj.SetActive(false);
		yield return new WaitForSeconds(waitTime);
		_arrowObj.SetActive(true);

		Transform arrowTr = _arrowObj.transform;
		Camera mainCam = Camera.main;
		Transform camTr = Camera.main.transform;
		float ratio;
		Vector3 targetPos;

		while (_arrowObj.activeSelf)
		{
			ratio = 1080f / (mainCam.orthographicSize * 2);
			targetPos = targetTr.localPosition - camTr.localPosition;
			targetPos += offset;

			arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio, 0f);
			arrowTr.localEulerAngles = angle;

			yield return null;
		}
	}
	#endregion

	#region 캐릭명String
	/// <summary>
	/// Wraps the character name as an NGUI colour tag, then 「name」, then the [-] closing tag.
	/// </summary>
	private string GetCharacNameForConvers(int characId)
	{
		StringBuilder builder = new StringBuilder(GameManager.Instance.GetNGUIColorStyle(GameManager.Instance.GetCharacGradeOneColor(characId)));
		builder.Append("「");
		builder.Append(GameManager.Instance.GetCharacName(characId));
		builder.Append("」[-]");
		return builder.ToString();
	}
	#endregion

	#region 메세지
	/// <summary>
	/// Any earlier notice is closed first, so displayNoticeId only ever tracks one notice.
	/// </summary>
	private void ShowInformMsg(string msg)
	{
		CloseInformMsg();
		displayNoticeId = DisplayManager.Instance.DisplayNotice(msg, 30, 0);
	}

	private void CloseInformMsg()
	{
		if (displayNoticeId != -1)
		{
			DisplayManager.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
	}
	#endregion

	#region 유틸함수
	/// <summary>
	/// Returns the first character whose id matches, or null when none does.
	/// </summary>
	private Character FindCharac(int characId)
	{
		List<Character> myCharacs = CharacManager.Instance.characList;

		for (int i = 0, n = myCharacs.Count; i < n; ++i)
		{
			Character charac = myCharacs[i];
			if (charac.id == characId)
			{
				return charac;
			}
		}

		return null;
	}
	#endregion
}
