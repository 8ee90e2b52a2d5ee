/*
 * Runs a scripted tutorial as a chain of steps: each TutoStartN subscribes handlers to PlayManager
 * events, shows one notice and points an arrow or finger at a target. When the player does the
 * expected action, the step unsubscribes its handlers, calls NextDialog, and stores the next step
 * in tutoStartCallback, which Awake routes from the dialog manager's start callback. Button
 * handlers veto clicks by setting their ref flag to false. displayNoticeId, _savedRoutines and the
 * single _arrowObj are shared by every step. _BlockNextWave holds the wave timer until TutoStart4
 * and StartDef release it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

public class Stage2 : MonoBehaviour
{
	#region fields
	DialogManager dialogMng;
	/// <summary>
	/// Single arrow instance reused by every arrow coroutine; follow loops in _ActiveArrowToGameObj
	/// exit once it is deactivated.
	/// </summary>
	GameObject _arrowObj;

	FingerPoint _fingerPoint;

	/// <summary>
	/// The step to run when the dialog manager next fires its start callback; each completed step
	/// replaces it with the following one.
	/// </summary>
	Action tutoStartCallback;

	/// <summary>
	/// Pointer coroutines keyed by name so later handlers can stop them; Dictionary.Add throws on
	/// an existing key, so a key must be removed before a new routine is added under it.
	/// </summary>
	Dictionary<string, Coroutine> _savedRoutines = new Dictionary<string, Coroutine>();

	/// <summary>
	/// Set only by LeadMove on an OnMove click; until then CallWhenStopMove ignores characters
	/// stopping.
	/// </summary>
	bool _isClickedMove;


	/// <summary>
	/// Id of the one notice on screen, or -1 for none; each step deletes the old notice before
	/// showing a new one.
	/// </summary>
	int displayNoticeId = -1;
	#endregion

	#region life cycle
	void OnDestroy()
	{
		// Stops every stored pointer coroutine; routines started without a key, such as
		// _ActiveArrow and _BlockNextWave, are not in this map.
		var e = _savedRoutines.GetEnumerator();
		while (e.MoveNext())
			this.StopCoroutine(e.Current.Value);
		_savedRoutines.Clear();
	}
	#endregion

	public void NextDialog()
	{
		// Called directly and through Invoke by name, so the method name must keep matching those
		// strings.
		dialogMng.IsTutorialFin = true;
	}

	void Awake()
	{
		// Loads the tutorial texts before any Localization.Get call in the steps below.
		Localization.LoadCSV((Resources.Load("Localize/TutorialTexts") as TextAsset), true);

		dialogMng = DialogManager.GetManager();
		// Ignores the passed values and runs whichever step is stored at that moment; a null step
		// does nothing.
		dialogMng.TutoStartCallback = (values) => { if (tutoStartCallback != null) tutoStartCallback(); };

		// Parented under the conversation box, so the localPosition values used by the arrow
		// coroutines are in that box's space.
		_arrowObj = GameManager.Instance.LoadPrefab(
			"Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform,
			Vector3.zero, Vector3.one);
		_arrowObj.SetActive(false);
		var fp = GameManager.Instance.LoadPrefab(
	"Tutorial/Prefabs/FingerPoint", dialogMng.ConversationBoxObj.transform,
	Vector3.zero, Vector3.one);
		fp.SetActive(false);
		_fingerPoint = fp.GetComponent<FingerPoint>();
		_fingerPoint.Init();


		// Awaked runs when PlayManager raises its awake action.
		PlayManager.Instance.awakeAction += Awaked;
	}

	void Awaked(int a)
	{
		// Applies a -200 quest percent bonus, greys out the arrange button and disables its
		// collider so it cannot be clicked, and closes the story zone.
		PlayManager.Instance.QuestPercentBonus(-200f);

		var obj = PlayManager.Instance.UICam.transform.FindChild("Upper").FindChild("Button_Arrange");
		obj.GetComponent<UICharacterSprite>().MyColor = Color.grey;
		obj.GetComponent<BoxCollider2D>().enabled = false;

		EventManager.Instance.IsCanJoinStoryZone = false;
	}

	IEnumerator Start()
	{
		// Moves the gambler 1000 units up and deactivates it, taking it out of play.
		PlayManager.Instance.gamblerTf.GetComponent<Character>().myPos = Vector3.up * 1000f;
		PlayManager.Instance.gamblerTf.gameObject.SetActive(false);

		PlayManager.Instance.IsNoSkip = true;

		PlayManager.Instance.ac_np_GameOverBonus += GameClearr;

		// BlockSell stays subscribed until TutoStart7, so selling is refused through the early
		// steps.
		PlayManager.Instance.buttonClickAction += BlockSell;

		// Started by string name because StopCoroutine(string) only stops coroutines started with
		// the string overload; TutoStart4 and StartDef depend on this.
		StartCoroutine("_BlockNextWave");

		// The first dialog starts 4 seconds after Start, and the first step is queued for the
		// dialog's start callback.
		yield return new WaitForSeconds(4f);
		dialogMng.RunDialogs("Stage2_Start");
		tutoStartCallback = new Action(TutoStart1);
	}

	public void BlockSell(ref bool isOk, string methodName, GameObject button)
	{
		// Only OnSell is vetoed, with a message; every other button passes unchanged.
		if (methodName.CompareTo("OnSell") == 0)
		{
			isOk = false;
			EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial2_DontSell"));
			return;
		}
	}

	#region 첫 번째 대화
	/// <summary>
	/// 오토바이 맨 선택하도록 지시
	/// </summary>
	public void TutoStart1()
	{
		// Subscribes the touch handler first, then shows the prompt naming character 6.
		PlayManager.Instance.ac_np_TouchCharacAction += TouchedCharac;

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(
			string.Format(Localization.Get("#Tutorial2_SelectCharac0"), GetCharacNameForConvers(6)), 30);

		Character c = null;
		// No break, so if several characters have id 6, the last one in the list becomes the
		// target.
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.id == 6)
				c = charac;
		}
		// The arrow follows the target 8 units above it.
		_savedRoutines.Add("arrowAction1", this.StartCoroutine(
			 _ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));
	}

	/// <summary>
	/// 오토바이 맨 터치됨
	/// </summary>
	/// <param name="charac"></param>
	void TouchedCharac(Character charac)
	{
		// A wrong character only shows a hint; the handler stays subscribed and waits for
		// character 6.
		if (charac.id != 6)
		{
			EventManager.Instance.ShowInformToScreenCenter(null,
				 string.Format(Localization.Get("#Tutorial2_SelectCharac1"), GetCharacNameForConvers(6)));
			return;
		}


		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		PlayManager.Instance.ac_np_TouchCharacAction -= TouchedCharac;
		// The indexer throws if the key is missing; TutoStart1 is where it was stored.
		this.StopCoroutine(_savedRoutines["arrowAction1"]);
		_savedRoutines.Remove("arrowAction1");
		_arrowObj.SetActive(false);

		// The dialog advances after 0.5 s, while the next step is stored at once so it is ready.
		Invoke("NextDialog", 0.5f);
		tutoStartCallback = new Action(TutoStart2);
	}
	#endregion
	#region 두 번째 대화
	/// <summary>
	/// Prompts the player to use the group button and points the arrow at a fixed local position
	/// (-820, -445), where -270 - 175 gives -445.
	/// </summary>
	public void TutoStart2()
	{
		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial2_SelectGroup1"), 30);
		PlayManager.Instance.buttonClickAction += LeadToClickGroup;

		this.StartCoroutine(_ActiveArrow(0f, new Vector3(-820f, -270 - 175, 0f), Vector3.zero));

		// Releasing the character and touching a character are both handled, so the player can
		// deselect and retry.
		PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac1;

		PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac1;
	}

	/// <summary>
	/// 캐릭터를 내려놓으면
	/// </summary>
	void ReleaseCharac1()
	{
		// Once released, the group button is no longer the goal; the player is led back to
		// character 6, and SelectCharac1 subscribes these handlers again.
		PlayManager.Instance.buttonClickAction -= LeadToClickGroup;
		PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac1;

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(
			string.Format(Localization.Get("#Tutorial2_SelectCharac0"), GetCharacNameForConvers(6)), 30);


		Character c = null;
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.id == 6)
				c = charac;
		}

		// Stops any earlier follow arrow so the Add below cannot hit an existing key.
		if (_savedRoutines.ContainsKey("arrowAction2"))
		{
			StopCoroutine(_savedRoutines["arrowAction2"]);
			_savedRoutines.Remove("arrowAction2");
		}

		_savedRoutines.Add("arrowAction2", this.StartCoroutine(
		 _ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));
	}

	/// <summary>
	/// 무엇을 선택하든
	/// </summary>
	/// <param name="charac"></param>
	void SelectCharac1(Character charac)
	{
		// Any touch first stops the follow arrow; the wrong-character branch can then Add the key
		// again without a duplicate.
		if (_savedRoutines.ContainsKey("arrowAction2"))
		{
			StopCoroutine(_savedRoutines["arrowAction2"]);
			_savedRoutines.Remove("arrowAction2");
		}

		if (charac.id != 6)
		{
			EventManager.Instance.ShowInformToScreenCenter(null,
				 string.Format(Localization.Get("#Tutorial2_SelectCharac1"), GetCharacNameForConvers(6)));

			if (displayNoticeId != -1)
			{
				Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
				displayNoticeId = -1;
			}

			displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(
				string.Format(Localization.Get("#Tutorial2_SelectCharac0"), GetCharacNameForConvers(6)), 30);


			// Reuses the charac parameter to hold the id 6 target.
			foreach (var c in CharacManager.Instance.characList)
			{
				if (c.id == 6)
					charac = c;
			}
			_savedRoutines.Add("arrowAction2", this.StartCoroutine(
				_ActiveArrowToGameObj(0f, charac.transform, Vector3.up * 8f, Vector3.zero)));
			return;
		}

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial2_SelectGroup1"), 30);

		// Correct character: notice and arrow move to the group button, and release and click are
		// watched again.
		this.StartCoroutine(_ActiveArrow(0f, new Vector3(-820f, -270 - 175, 0f), Vector3.zero));

		PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac1;
		PlayManager.Instance.buttonClickAction += LeadToClickGroup;
	}

	public void LeadToClickGroup(ref bool isOk, string methodName, GameObject button)
	{
		// OnContinue passes untouched, any other button except OnJoinGroup is vetoed with a
		// message, and OnJoinGroup is allowed and ends this step.
		if (methodName.CompareTo("OnContinue") == 0)
		{
			return;
		}
		if (methodName.CompareTo("OnJoinGroup") != 0)
		{
			isOk = false;
			EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial2_SelectGroup0"));
			return;
		}

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		PlayManager.Instance.buttonClickAction -= LeadToClickGroup;
		PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac1;
		PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac1;
		_arrowObj.SetActive(false);
		Invoke("NextDialog", 0.25f);

		tutoStartCallback = new Action(TutoStart3);
	}
	#endregion
	#region 세 번째 대화
	public void TutoStart3()
	{
		// Returns early when either manager instance is null.
		if (PlayManager.Instance == null || EventManager.Instance == null)
			return;

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial2_GroupAllCharac"), 30);

		PlayManager.Instance.buttonClickAction += LeadToClickGroupAll;


		Character c = null;
		// Targets the last character not in group 1.
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac != null && charac.groupId != 1)
				c = charac;
		}

		if (_savedRoutines != null)
		{
			Coroutine coro;
			// Chooses between replacing the stored handle and adding a new key, so neither path
			// throws on a duplicate.
			if (_savedRoutines.TryGetValue("arrowAction3", out coro))
				_savedRoutines["arrowAction3"] = this.StartCoroutine(
					_ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero));
			else
				_savedRoutines.Add("arrowAction3", this.StartCoroutine(
					_ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));
		}

		PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac2;
		PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac2;
	}

	/// <summary>
	/// Touching an ungrouped character swaps the follow arrow for the fixed arrow at the group
	/// button; touching a group 1 character changes nothing.
	/// </summary>
	void SelectCharac2(Character charac)
	{
		if (charac.groupId != 1)
		{
			if (_savedRoutines.ContainsKey("arrowAction3"))
			{
				StopCoroutine(_savedRoutines["arrowAction3"]);
				_savedRoutines.Remove("arrowAction3");
			}
			this.StartCoroutine(_ActiveArrow(0f, new Vector3(-820f, -270 - 175, 0f), Vector3.zero));
		}
	}

	/// <summary>
	/// After a release, points again at the last ungrouped character; if every character is in
	/// group 1 (or the list is empty), it returns.
	/// </summary>
	void ReleaseCharac2()
	{
		Character c = null;
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.groupId != 1)
				c = charac;
		}

		if (c == null)
			return;

		if (_savedRoutines.ContainsKey("arrowAction3"))
		{
			StopCoroutine(_savedRoutines["arrowAction3"]);
			_savedRoutines.Remove("arrowAction3");
		}
		_savedRoutines.Add("arrowAction3", this.StartCoroutine(
			_ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));

	}

	public void LeadToClickGroupAll(ref bool isOk, string methodName, GameObject button)
	{
		if (methodName.CompareTo("OnContinue") == 0)
		{
			return;
		}
		if (methodName.CompareTo("OnJoinGroup") == 0)
		{
			// A 0-second Invoke defers the check out of the click handler rather than running it
			// inside; other buttons are vetoed silently.
			Invoke("CheckAllGrouped", 0f);
		}
		else
		{
			isOk = false;
		}
	}

	void CheckAllGrouped()
	{
		Character c = null;
		// If c stays null, every character has groupId 1. For example, groups {1, 1, 2} pick the
		// third character, while {1, 1, 1} leave c null and succeed.
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.groupId != 1)
				c = charac;
		}

		if (c == null)
		{
			if (displayNoticeId != -1)
			{
				Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
				displayNoticeId = -1;
			}

			SuccessGroupAll();
		}
		else
		{
			if (_savedRoutines.ContainsKey("arrowAction3"))
			{
				StopCoroutine(_savedRoutines["arrowAction3"]);
				_savedRoutines.Remove("arrowAction3");
			}
			_savedRoutines.Add("arrowAction3", this.StartCoroutine(
				_ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));
		}
	}

	/// <summary>
	/// Ends the grouping step, blocks further OnJoinGroup clicks, and starts the move hint on the
	/// first group 1 character with a (-5, -5) offset.
	/// </summary>
	void SuccessGroupAll()
	{
		if (_savedRoutines.ContainsKey("arrowAction3"))
		{
			StopCoroutine(_savedRoutines["arrowAction3"]);
			_savedRoutines.Remove("arrowAction3");
		}
		_arrowObj.SetActive(false);

		PlayManager.Instance.buttonClickAction -= LeadToClickGroupAll;
		PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac2;
		PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac2;

		PlayManager.Instance.buttonClickAction += BlockReleaseGroup;

		NextDialog();
		tutoStartCallback = new Action(TutoStart4);

		Character c = null;
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.groupId == 1 && c == null)
				c = charac;
			// Every character gets CharacMoved, so a stop by any of them ends the hint.
			charac.stopMoveAction += CharacMoved;
		}

		_savedRoutines.Add("arrowAction4", this.StartCoroutine(
			_fingerPoint.RunDinamicToStaticMoveFingerPoint(
			 c.transform, new Vector3(-5f, -5f))));

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial2_MoveAnyCharac"), 30);
	}

	/// <summary>
	/// The state argument is ignored; the work is forwarded through CallToMainThread to
	/// CharacMoved2.
	/// </summary>
	void CharacMoved(int state)
	{
		EmptySingleton<p_PlayManager>.Instance.CallToMainThread(CharacMoved2);
	}
	void CharacMoved2()
	{
		// Clears the finger hint and the notice and unsubscribes from all characters, but does not
		// advance the dialog; TutoStart4 follows from the dialog already started.
		if (_savedRoutines.ContainsKey("arrowAction4"))
		{
			StopCoroutine(_savedRoutines["arrowAction4"]);
			_savedRoutines.Remove("arrowAction4");
		}

		if (_fingerPoint != null)
			_fingerPoint.gameObject.SetActive(false);

		foreach (var c in CharacManager.Instance.characList)
		{
			c.stopMoveAction -= CharacMoved;
		}

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
	}

	public void BlockReleaseGroup(ref bool isOk, string methodName, GameObject button)
	{
		if (methodName.CompareTo("OnContinue") == 0)
		{
			return;
		}
		// After grouping, OnJoinGroup is refused with a message; all other buttons pass.
		if (methodName.CompareTo("OnJoinGroup") == 0)
		{
			isOk = false;
			EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial2_DontRelease"));
		}
	}
	#endregion
	#region 웨이브 동안 모두 다 터치, 릴리즈함
	public void TutoStart4()
	{
		// Stops the wave hold by its string name and clears the timerStatus value of 2 that it
		// sets, then waits for a wave to begin.
		StopCoroutine("_BlockNextWave");
		PlayManager.Instance.timerStatus = 0;

		PlayManager.Instance.ac_np_waveBonus += WaveStart;
	}

	/// <summary>
	/// Runs once; it watches for the wave's end and holds the timer again before the following
	/// wave.
	/// </summary>
	void WaveStart(int a, int restSecs)
	{
		PlayManager.Instance.ac_np_waveBonus -= WaveStart;

		PlayManager.Instance.ac_np_waveFinishBonus += FinishWave;

		StartCoroutine("_BlockNextWave");
	}

	/// <summary>
	/// Runs once; the finished wave moves the tutorial to TutoStart5.
	/// </summary>
	void FinishWave(int a)
	{
		PlayManager.Instance.ac_np_waveFinishBonus -= FinishWave;
		NextDialog();
		tutoStartCallback = new Action(TutoStart5);
	}
	#endregion
	#region 네 번째 대화
	public void TutoStart5()
	{
		PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac3;
		PlayManager.Instance.ac_np_TouchCharacAction += TouchedCharac2;

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(
			string.Format(Localization.Get("#Tutorial2_SelectCharac0"), GetCharacNameForConvers(6)), 30);

		Character c = null;
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.id == 6)
				c = charac;
		}

		// Adds without checking, so "arrowAction2" must already have been removed by the earlier
		// steps.
		_savedRoutines.Add("arrowAction2", this.StartCoroutine(
			 _ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));
	}
	/// <summary>
	/// A wrong touch only shows a hint; on character 6 the dialog advances after 0.5 s, and
	/// ReleaseCharac3 remains subscribed.
	/// </summary>
	void TouchedCharac2(Character charac)
	{
		if (charac.id != 6)
		{
			EventManager.Instance.ShowInformToScreenCenter(null,
				 string.Format(Localization.Get("#Tutorial2_SelectCharac1"), GetCharacNameForConvers(6)));
			return;
		}
		PlayManager.Instance.ac_np_TouchCharacAction -= TouchedCharac2;
		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}


		Invoke("NextDialog", 0.5f);
		tutoStartCallback = new Action(TutoStart6);

		this.StopCoroutine(_savedRoutines["arrowAction2"]);
		_savedRoutines.Remove("arrowAction2");
		_arrowObj.SetActive(false);

	}


	/// <summary>
	/// Runs once per subscription; it re-points the arrow at character 6 and hides the finger.
	/// </summary>
	void ReleaseCharac3()
	{
		if (PlayManager.Instance == null)
			return;

		PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac3;
		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(
			string.Format(Localization.Get("#Tutorial2_SelectCharac0"), GetCharacNameForConvers(6)), 30);

		Character c = null;
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.id == 6)
				c = charac;
		}
		if (_savedRoutines.ContainsKey("arrowAction2"))
		{
			StopCoroutine(_savedRoutines["arrowAction2"]);
			_savedRoutines.Remove("arrowAction2");
		}
		_fingerPoint.gameObject.SetActive(false);

		_savedRoutines.Add("arrowAction2", this.StartCoroutine(
			 _ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));
	}
	#endregion
	#region 다섯 번째 대화
	public void TutoStart6()
	{
		foreach (var c in CharacManager.Instance.characList)
		{
			// CallWhenStopMove is attached to every character, but it acts only after LeadMove
			// sets _isClickedMove.
			c.stopMoveAction += CallWhenStopMove;
		}

		// Removing before adding leaves at most one copy, because -= on an absent handler does
		// nothing.
		PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac3;
		PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac3;

		PlayManager.Instance.ac_np_TouchCharacAction += TouchedCharac3;

		PlayManager.Instance.buttonClickAction += LeadMove;

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial2_MoveSolo"), 30);

		// The finger moves toward the fixed UI position (-600, -485).
		_savedRoutines.Add("arrowAction2", this.StartCoroutine(
			 _fingerPoint.RunUIPosMoveFingerPoint(
			 new Vector3(-600f, -485f, 0f), Vector3.zero)));
	}
	void TouchedCharac3(Character charac)
	{
		// On character 6, the arrow is replaced by the finger hint toward (-600, -485) and
		// ReleaseCharac3 is reset to a single subscription.
		if (charac.id != 6)
		{
			EventManager.Instance.ShowInformToScreenCenter(null,
				 string.Format(Localization.Get("#Tutorial2_SelectCharac1"), GetCharacNameForConvers(6)));
			return;
		}

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		if (_savedRoutines.ContainsKey("arrowAction2"))
		{
			StopCoroutine(_savedRoutines["arrowAction2"]);
			_savedRoutines.Remove("arrowAction2");
		}
		_arrowObj.SetActive(false);

		_savedRoutines.Add("arrowAction2", this.StartCoroutine(
			 _fingerPoint.RunUIPosMoveFingerPoint(
			 new Vector3(-600f, -485f, 0f), Vector3.zero)));

		PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac3;
		PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac3;
	}
	public void LeadMove(ref bool isOk, string methodName, GameObject button)
	{
		if (methodName.CompareTo("OnContinue") == 0)
		{
			return;
		}
		// OnMove is allowed, sets _isClickedMove and drops ReleaseCharac3; every other button
		// except OnContinue is vetoed silently.
		if (methodName.CompareTo("OnMove") == 0)
		{
			PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac3;
			_isClickedMove = true;
		}
		else
		{
			isOk = false;
		}
	}

	public void CallWhenStopMove(int a)
	{
		// Stops that happen before Move is clicked are ignored and leave the handlers attached.
		if (!_isClickedMove)
			return;

		foreach (var c in CharacManager.Instance.characList)
		{
			c.stopMoveAction -= CallWhenStopMove;
		}

		EmptySingleton<p_PlayManager>.Instance.CallToMainThread(CallWhenStopMove2);
	}

	/// <summary>
	/// Clears the hint and notice, drops the touch and click handlers, and advances to TutoStart7.
	/// </summary>
	void CallWhenStopMove2()
	{
		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		if (_savedRoutines.ContainsKey("arrowAction2"))
		{
			StopCoroutine(_savedRoutines["arrowAction2"]);
			_savedRoutines.Remove("arrowAction2");
		}
		_fingerPoint.gameObject.SetActive(false);
		PlayManager.Instance.ac_np_TouchCharacAction -= TouchedCharac3;
		PlayManager.Instance.buttonClickAction -= LeadMove;
		NextDialog();
		tutoStartCallback = new Action(TutoStart7);
	}
	#endregion
	#region 여섯 번째 대화
	public void TutoStart7()
	{
		// Lifts the blocks on OnJoinGroup and OnSell before leading the player to sell character
		// 6.
		PlayManager.Instance.buttonClickAction -= BlockReleaseGroup;
		PlayManager.Instance.buttonClickAction -= BlockSell;


		Character c = null;
		foreach (var charac in CharacManager.Instance.characList)
		{
			if (charac.id == 6)
				c = charac;
		}

		_savedRoutines.Add("arrowAction2", this.StartCoroutine(
			_ActiveArrowToGameObj(0f, c.transform, Vector3.up * 8f, Vector3.zero)));

		PlayManager.Instance.ac_np_TouchCharacAction += SelectCharac3;

		PlayManager.Instance.buttonClickAction += SellAction;
	}
	void SellAction(ref bool isOk, string methodName, GameObject button)
	{
		if (methodName.CompareTo("OnContinue") == 0)
		{
			return;
		}
		// OnSell is allowed, drops the step's handlers, points the arrow at (295, 445) rotated 180
		// degrees about z, and runs StartDef 1 s later; other buttons except OnContinue are
		// vetoed.
		if (methodName.CompareTo("OnSell") == 0)
		{
			PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac3;

			PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac3;
			PlayManager.Instance.buttonClickAction -= SellAction;


			StartCoroutine(_ActiveArrow(0f, new Vector3(295f, 445f, 0f), Vector3.forward * 180f));

			Invoke("StartDef", 1f);
		}
		else
		{
			isOk = false;
		}
	}
	void SelectCharac3(Character charac)
	{
		// As in SelectCharac1, the follow arrow is stopped first so the wrong-character branch can
		// Add the key again.
		if (_savedRoutines.ContainsKey("arrowAction2"))
		{
			StopCoroutine(_savedRoutines["arrowAction2"]);
			_savedRoutines.Remove("arrowAction2");
		}

		if (charac.id != 6)
		{
			EventManager.Instance.ShowInformToScreenCenter(null,
				 string.Format(Localization.Get("#Tutorial2_SelectCharac1"), GetCharacNameForConvers(6)));

			if (displayNoticeId != -1)
			{
				Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
				displayNoticeId = -1;
			}

			displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(
				string.Format(Localization.Get("#Tutorial2_SelectCharac0"), GetCharacNameForConvers(6)), 30);

			foreach (var c in CharacManager.Instance.characList)
			{
				if (c.id == 6)
					charac = c;
			}
			_savedRoutines.Add("arrowAction2", this.StartCoroutine(
				_ActiveArrowToGameObj(0f, charac.transform, Vector3.up * 8f, Vector3.zero)));
		}
		else
		{
			if (displayNoticeId != -1)
			{
				Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
				displayNoticeId = -1;
			}

			displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial2_SellCharac"), 30);

			// Correct character: points the arrow at (-385, -445) and watches for a release.
			this.StartCoroutine(_ActiveArrow(0f, new Vector3(-385f, -445f, 0f), Vector3.zero));

			PlayManager.Instance.cb_ReleaseCharacAction += ReleaseCharac3;
		}
	}

	public void StartDef()
	{
		// Releases the wave hold for good and advances the dialog to TutoStart8.
		StopCoroutine("_BlockNextWave");
		PlayManager.Instance.timerStatus = 0;

		PlayManager.Instance.ac_np_TouchCharacAction -= SelectCharac3;
		PlayManager.Instance.cb_ReleaseCharacAction -= ReleaseCharac3;

		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		_arrowObj.SetActive(false);


		NextDialog();
		tutoStartCallback = new Action(TutoStart8);
	}
	#endregion
	#region 일곱 번째 대화
	public void TutoStart8()
	{
		// Skipping is allowed again; each wave start is checked by CheckBoss.
		PlayManager.Instance.IsNoSkip = false;

		PlayManager.Instance.ac_np_waveBonus += CheckBoss;
	}

	void CheckBoss(int a, int restSecs)
	{
		// Waits until the stage level equals exactly 11; earlier waves leave the handler
		// subscribed, and the dialog advances 2.75 s later.
		if (PlayManager.Instance.StageLevel.Value == 11)
		{
			PlayManager.Instance.ac_np_waveBonus -= CheckBoss;
			Invoke("NextDialog", 2.75f);

			tutoStartCallback = new Action(TutoStart9);
		}
	}

	public void TutoStart9()
	{
		// Last step: it shows a notice and stores no further callback.
		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial2_ForceAttack"), 30);
	}
	#endregion
	#region 게임 오버, 클리어

	public void GameClearr(int isClear)
	{
		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}

		PlayManager.Instance.ac_np_GameOverBonus -= GameClearr;
		// A value above 0 counts as clear, while 0 or below counts as fail; either dialog starts
		// 2.5 s later, and the handler runs once.
		if (isClear > 0)
		{
			Invoke("GameClear", 2.5f);
		}
		else
			Invoke("GameOver", 2.5f);
	}

	public void GameClear()
	{
		dialogMng.RunDialogs("Stage2_Clear");
	}

	public void GameOver()
	{
		dialogMng.RunDialogs("Stage2_Fail");
	}
	#endregion
	#region i don't know
	private void BlockClick(ref bool isCan, string methodName, GameObject button)
	{
		// Allows only OnContinue; every other button is vetoed with an alert.
		if (methodName.CompareTo("OnContinue") == 0)
		{
			isCan = true;
		}
		else
		{
			isCan = false;
			EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("#Tutorial2_Alert"));
		}
	}

	IEnumerator _BlockNextWave()
	{
		// Polls every 0.5 s. For example, WaveTimer 30 and FlowTime 28.3 leave 1.7, which is at
		// most 2, so timerStatus becomes 2 and the loop ends.
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (PlayManager.Instance.WaveTimer - PlayManager.Instance.FlowTime <= 2)
			{
				PlayManager.Instance.timerStatus = 2;
				break;
			}
		}
	}
	#endregion
	#region about arrow
	IEnumerator _ActiveArrow(float waitTime, Vector3 localPos, Vector3 localEulerAngle)
	{
		// Hiding first lets a running _ActiveArrowToGameObj loop see the inactive arrow and exit;
		// this routine is not stored under any key.
		_arrowObj.SetActive(false);
		yield return new WaitForSeconds(waitTime);

		_arrowObj.transform.localPosition = localPos;
		_arrowObj.transform.localEulerAngles = localEulerAngle;
		_arrowObj.SetActive(true);
	}

	IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset, Vector3 angle)
	{
		_arrowObj.SetActive(false);
		yield return new WaitForSeconds(waitTime);

		_arrowObj.SetActive(true);
		var arrowTr = _arrowObj.transform;
		var mainCam = Camera.main;
		var camTr = Camera.main.transform;


		// Runs until the arrow is deactivated or the coroutine is stopped through its stored
		// handle.
		while (true)
		{
			if (!_arrowObj.activeSelf)
				break;

			// Converts world units into the 1080-high UI space. With orthographicSize 5 the ratio
			// is 108, so a target at (2, 3) from the camera plus an offset of 8 up gives (216,
			// 1188).
			float ratio = 1080f / (mainCam.orthographicSize * 2f);
			var targetPos = targetTr.localPosition - camTr.localPosition;
			targetPos += offset;

			arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio, 0);
			arrowTr.localEulerAngles = angle;

			yield return null;
		}
	}
	#endregion

	#region convenient

	/// <summary>
	/// 대화문에 들어갈 캐릭터 이름 얻는 함수 : [4326AD]「」[-]
	/// </summary>
	/// <param name="characId"></param>
	/// <returns></returns>
	string GetCharacNameForConvers(int characId)
	{
		// Builds an NGUI color tag from the character's grade-one color, wraps the name in 「」, and
		// closes the color with [-], for use inside string.Format.
		var character = new StringBuilder(GameManager.Instance.GetNGUIColorStyle((Color32)GameManager.Instance.GetCharacGradeOneColor(characId)));
		character.Append("「");
		character.Append(GameManager.Instance.GetCharacName(characId));
		character.Append("」[-]");
		return character.ToString();
	}
	#endregion
}
