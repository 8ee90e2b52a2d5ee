/*
 * Runs one stage's tutorial. Four seconds after Start it recommends composing 55 and runs
 * "Stage9_Start". Composing 55 recommends 106, and composing 106 removes the handlers and destroys
 * the chart item. After wave 5 ends the dialog advances, and the next start callback points an
 * arrow that follows character 408. Touching that character hides the arrow, unsubscribes the
 * touch handler and advances the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class Stage9 : MonoBehaviour
{
	private DialogManager dialogMng;
	private GameObject _arrowObj;
	private SpotLightImage spotLight;
	private Coroutine curArrowAction;
	private RecommendComposeChartItem rcci;
	
	private int displayNoticeId = -1;
	
	/// <summary>
	/// Holds the step to run on the next dialog start callback. When it is null, nothing runs.
	/// </summary>
	private System.Action tutoStartCallback; // 이거 담고 있음 버튼틸에서 사용하는 거임.
	
	public void NextDialog()
	{
		dialogMng.IsTutorialFin = true;
	}
	void Awake()
	{
		dialogMng = DialogManager.GetManager ();
		// values is ignored, so only the current value of tutoStartCallback matters.
		dialogMng.TutoStartCallback = (values) =>
		{
			if(tutoStartCallback != null)
				tutoStartCallback();
		};

		_arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
		_arrowObj.SetActive(false);

		PlayManager.Instance.awakeAction += Awaked;
		
		spotLight = PlayManager.Instance.GetSpotLightImage ();
		// This centred, wide state is the one SpotLightOut animates back to.
		spotLight.StaticMove(Vector3.zero, new Vector3(15, 9, 1));
		spotLight.gameObject.SetActive(false);

		GameObject rcciTemp = GameManager.Instance.LoadPrefab("Play/ComposeChart/RecommendComposeChartItem", PlayManager.Instance.playUI.transform, new Vector3(0, 0, 0), Vector3.one);
		rcci = rcciTemp.GetComponent<RecommendComposeChartItem>();
		
		rcciTemp.transform.localPosition = new Vector3(36f, 15f, 0);
		rcciTemp.SetActive(false);

		PlayManager.Instance.ac_np_waveBonus += FinishWave;

		PlayManager.Instance.buttonClickAction += RecommendClickCheck;

		PlayManager.Instance.ac_np_ComposeBonus += ComposeCheck;
	}

	/// <summary>
	/// Only 55 and 106 count. After 106, rcci is destroyed and both handlers are gone, so the chain
	/// cannot run again.
	/// </summary>
	void ComposeCheck(Character charac, int none)
	{
		if (charac.id == 55)
			rcci.ShowRecommend (106);
		if (charac.id == 106)
		{
			PlayManager.Instance.buttonClickAction -= RecommendClickCheck;
			PlayManager.Instance.ac_np_ComposeBonus -= ComposeCheck;
			Destroy (rcci.gameObject);
		}
	}

	/// <summary>
	/// Lowers the quest percent bonus by 200, disables and greys out the Arrange button, and turns
	/// off story-zone entry.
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
	/// tutoStartCallback is null here, so start callbacks during "Stage9_Start" do nothing until
	/// FinishWave sets ArrowAction.
	/// </summary>
	IEnumerator Start()
	{
		yield return new WaitForSeconds (4);

		rcci.ShowRecommend(55);

		dialogMng.RunDialogs("Stage9_Start", null);
	}

	/// <summary>
	/// Reacts only to "OnClickRecommendCompose". It shows a wide strip of light for 1 s and never
	/// changes isOk.
	/// </summary>
	void RecommendClickCheck(ref bool isOk, string methodName, GameObject button)
	{
		if (methodName.Equals("OnClickRecommendCompose"))
		{
			PlayManager.Instance.GetSpotLightImage().AnimateMove(new Vector3(1, 3.15f, 0), new Vector3(40, 1.2f, 1f), false);
			Invoke("SpotLightOut", 1.0f);
		}
	}
	
	void SpotLightOut()
	{
		spotLight.AnimateMove(Vector3.zero, new Vector3(15, 9, 1), true);
	}
	
	/// <summary>
	/// Only the end of wave 5 moves on. NextDialog runs 1 s later, and ArrowAction is queued for
	/// the next start callback.
	/// </summary>
	void FinishWave(int level, int restSecs)
	{
		UnityEngine.Debug.Log("FinishWave level : " + level);
		if (level == 5)
		{
			Invoke("NextDialog", 1f);
			
			tutoStartCallback = ArrowAction;
		}
	}
	
	/// <summary>
	/// The loop keeps the last character with id 408. The touch handler is subscribed even when
	/// none is found, so touching 408 later still advances the dialog. The follow coroutine is
	/// started directly rather than through ActiveArrowToGameObj, so curArrowAction stays null. It
	/// tracks a point 8 units above the character.
	/// </summary>
	public void ArrowAction()
	{
		Character found10067 = null;
		for (int i = 0, iMax = CharacManager.Instance.characList.Count; i < iMax; ++i)
			if(CharacManager.Instance.characList[i].id == 408)
				found10067 = CharacManager.Instance.characList[i];
		
		PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac;
		
		if(found10067 != null)
			StartCoroutine(_ActiveArrowToGameObj(0f, found10067.transform, Vector3.up * 8 , Vector3.zero));
	}
	
	/// <summary>
	/// Hiding the arrow also ends the follow loop, because that loop runs only while
	/// _arrowObj.activeSelf is true.
	/// </summary>
	private void SelectCharac(Character charac)
	{
		if (charac.id == 408) // 듄
		{
			_arrowObj.SetActive(false);
			PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac;
			Invoke("NextDialog", 0.5f);
		}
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
	/// Only one follow loop is tracked, and any earlier one is stopped first.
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
	/// The per-frame scale is ratio = 1080 / (orthographicSize * 2). For example, size 9 gives 60,
	/// so a target at (1, 2) relative to the camera with offset (0, 8) lands at (60, 600).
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
	/// Returns an NGUI colour tag, then 「name」, then the [-] closing tag.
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
	/// Any earlier notice is deleted first so that at most one is tracked.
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
	/// Returns the first match by id, or null when there is none.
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
