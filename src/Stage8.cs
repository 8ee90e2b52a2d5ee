/*
 * Runs one stage's tutorial. Four seconds after Start it shows the compose recommendation for 57
 * and runs "Stage8_Start". Dialog start callbacks run whatever tutoStartCallback holds, and each
 * step swaps that field to chain to the next. Composing 57, 71 and then 110 walks the
 * recommendation chain, and composing 110 removes the compose and click handlers and destroys the
 * chart item. The end of wave 7 reports Quest(0) and advances the dialog. The next two callbacks
 * narrow the spotlight and then restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class Stage8 : MonoBehaviour
{
	private DialogManager dialogMng;
	private GameObject _arrowObj;
	private SpotLightImage spotLight;
	private Coroutine curArrowAction;
	private RecommendComposeChartItem rcci;
	
	private int displayNoticeId = -1;
	
	/// <summary>
	/// Holds the step to run on the next dialog start callback. When it is null, the callback does
	/// nothing.
	/// </summary>
	private System.Action tutoStartCallback; // 이거 담고 있음 버튼틸에서 사용하는 거임.

	/// <summary>
	/// Other steps call this by name through Invoke, so its name must stay as it is.
	/// </summary>
	public void NextDialog()
	{
		dialogMng.IsTutorialFin = true;
	}
	void Awake()
	{
		dialogMng = DialogManager.GetManager ();
		// The lambda ignores values, so only the current value of tutoStartCallback decides what
		// happens.
		dialogMng.TutoStartCallback = (values) =>
		{
			if(tutoStartCallback != null)
				tutoStartCallback();
		};
		
		_arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
		_arrowObj.SetActive(false);

		PlayManager.Instance.awakeAction += Awaked;

		spotLight = PlayManager.Instance.GetSpotLightImage ();
		// This wide, centred state is the one SpotLightOut animates back to.
		spotLight.StaticMove(Vector3.zero, new Vector3(15, 9, 1));
		spotLight.gameObject.SetActive(false);

		GameObject rcciTemp = GameManager.Instance.LoadPrefab("Play/ComposeChart/RecommendComposeChartItem", PlayManager.Instance.playUI.transform, new Vector3(0, 0, 0), Vector3.one);
		rcci = rcciTemp.GetComponent<RecommendComposeChartItem>();

		rcciTemp.transform.localPosition = new Vector3(36f, 15f, 0);
		rcciTemp.SetActive (false);

		PlayManager.Instance.buttonClickAction += RecommendClickCheck;

		PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;

		PlayManager.Instance.ac_np_waveBonus += FinishWave;
	}
	
	/// <summary>
	/// Composing 57 recommends 71, and composing 71 recommends 110. Composing 110 ends the chain,
	/// so rcci is destroyed and must not be touched afterwards. Any other id is ignored.
	/// </summary>
	void ComposeCheck(Character charac, int none)
	{
		if (charac.id == 57)
			rcci.ShowRecommend (71);
		if (charac.id == 71)
			rcci.ShowRecommend (110);
		if (charac.id == 110)
		{
			PlayManager.Instance.buttonClickAction -= RecommendClickCheck;
			PlayManager.Instance.ac_np_ComposeBonus -= ComposeCheck;
			Destroy (rcci.gameObject);
		}
	}

	/// <summary>
	/// Lowers the quest percent bonus by 200, greys out and disables the Arrange button, and blocks
	/// the story zone.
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
	/// The recommendation is shown before the dialog starts. Because tutoStartCallback is still
	/// null, start callbacks in "Stage8_Start" do nothing.
	/// </summary>
	IEnumerator Start()
	{
		yield return new WaitForSeconds (4);

		rcci.ShowRecommend(57);

		dialogMng.RunDialogs("Stage8_Start", null);
	}

	/// <summary>
	/// The go argument is not read. The method narrows the spotlight and schedules Conversation1_1
	/// by name 0.75 s later.
	/// </summary>
	public void ShowRecommend(GameObject go)
	{
		spotLight.AnimateMove(new Vector3(25.5f, 14.8f, 0), new Vector3(4f, 1.4f, 1f), false);

		Invoke("Conversation1_1", 0.75f);
	}

	/// <summary>
	/// Reacts only to "OnClickRecommendCompose". It lights a wide strip and restores the spotlight
	/// 1 s later, leaving isOk as it was.
	/// </summary>
	void RecommendClickCheck(ref bool isOk, string methodName, GameObject button)
	{
		if (methodName.Equals("OnClickRecommendCompose"))
		{
			PlayManager.Instance.GetSpotLightImage().AnimateMove(new Vector3(1, 3.15f, 0), new Vector3(40, 1.2f, 1f), false);
			Invoke("SpotLightOut", 1.0f);
		}
	}

	/// <summary>
	/// Only level 7 counts. NextDialog runs 1 s after Quest(0), and SpotLighting waits for the next
	/// start callback.
	/// </summary>
	void FinishWave(int level, int restSecs)
	{
		UnityEngine.Debug.Log("FinishWave level : " + level);
		if (level == 7)
		{
			EventManager.Instance.Quest(0);
			Invoke("NextDialog", 1f);
			
			tutoStartCallback = SpotLighting;
		}
	}

	/// <summary>
	/// Narrows the spotlight onto a small spot at (-21.25, 19), advances the dialog after 0.75 s
	/// and queues the restore step.
	/// </summary>
	public void SpotLighting()
	{
		spotLight.AnimateMove (new Vector3 (-21.25f, 19f, 0f), new Vector3 (3.7f, 1.25f, 1f), false);
		Invoke ("NextDialog", 0.75f);
		
		tutoStartCallback = SpotLightOutAction;
	}
	
	/// <summary>
	/// Restores the spotlight through Invoke with no delay instead of calling it directly, and
	/// leaves tutoStartCallback unchanged, so later start callbacks restore it again.
	/// </summary>
	public void SpotLightOutAction()
	{
		Invoke ("SpotLightOut", 0);
	}

	void SpotLightOut()
	{
		spotLight.AnimateMove (Vector3.zero, new Vector3 (15, 9, 1), true);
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
	/// Stops the earlier follow coroutine so that two loops never move the arrow at once.
	/// </summary>
	void ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
	{
		if(curArrowAction != null)
			StopCoroutine(curArrowAction);
		
		curArrowAction = StartCoroutine(_ActiveArrowToGameObj(waitTime, targetTr, offset, angle));
	}
	
	void InactiveArrowToGameObj()
	{
		if(curArrowAction != null)
			StopCoroutine(curArrowAction);
		curArrowAction = null;
		
		_arrowObj.SetActive(false);
	}
	
	/// <summary>
	/// Each frame it maps the target's position relative to the camera into UI units with ratio =
	/// 1080 / (orthographicSize * 2). For example, size 5 gives 108. The loop ends when the arrow
	/// is hidden.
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
		
		while(_arrowObj.activeSelf)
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
	/// Builds an NGUI colour tag followed by 「name」 and a closing [-] tag.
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
	/// Closing the previous notice first keeps displayNoticeId pointing at the notice that is
	/// currently shown.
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
	/// Returns the first character with the given id, or null when none matches.
	/// </summary>
	private Character FindCharac(int characId)
	{
		List<Character> myCharacs = CharacManager.Instance.characList;
		
		for(int i=0, n=myCharacs.Count; i<n; ++i)
		{
			Character charac = myCharacs[i];
			if(charac.id == characId)
			{
				return charac;
			}
		}
		
		return null;
	}
	#endregion
}
