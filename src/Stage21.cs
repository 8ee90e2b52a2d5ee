/*
 * Runs the stage 21 tutorial. Awake loads the tutorial texts, makes a hidden arrow and finger
 * pointer under the conversation box and blocks movement. Start adjusts stage values, waits, then
 * either starts the tutorial dialog or unblocks movement. When the dialog manager fires its start
 * callback, TutorialStart points at the story position and waits for a character to report state
 * 1. CharacMoveAction2 then tears everything down, moves the camera to the story zone and destroys
 * this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage21 : MonoBehaviour
{
	DialogManager dialogMng;

	private void Awake()
	{
		Localization.LoadCSV(Resources.Load("Localize/TutorialTexts") as TextAsset);
		dialogMng = DialogManager.GetManager();
		// The lambda reads tutoStartCallback each time it runs, so the later assignment in Start
		// takes effect. While the field is null the call does nothing, and the values argument is
		// ignored.
		dialogMng.TutoStartCallback = (values) =>
		{
			if (tutoStartCallback != null)
			{
				tutoStartCallback();
			}
		};

		// Arrow positions are set as localPosition under the conversation box, in pixel units
		// scaled by the ratio in the arrow coroutines.
		_arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform);
		_arrowObj.SetActive(false);

		var fingerPointObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/FingerPoint", dialogMng.ConversationBoxObj.transform);
		fingerPointObj.SetActive(false);
		_fingerPoint = fingerPointObj.GetComponent<FingerPoint>();
		_fingerPoint.Init();

		// Stays blocked until CharacMoveAction2 runs, or until Start finds the tutorial should be
		// skipped.
		PlayManager.Instance.IsBlockMoveAnywhere = true;
	}

	System.Action tutoStartCallback;

	// Use this for initialization
	IEnumerator Start()
	{
		PlayManager.Instance.QuestPercentBonus(-200);
		if (PlayManager.Instance.gamblerTf != null)
		{
			PlayManager.Instance.gamblerTf.GetComponent<Character>().myPos = Vector3.up * 1000;
			PlayManager.Instance.gamblerTf.gameObject.SetActive(false);
		}
		if (PlayManager.Instance.item_genLackOfUnitPercent != null)
		{
			PlayManager.Instance.item_genLackOfUnitPercent.Value += 40;
		}
		// The two waits add up to five seconds before the stage level is checked.
		yield return new WaitForSeconds(4);
		yield return new WaitForSeconds(1);
		int myStageLevel = PlayerData.Instance.GetMyMaxStageLevel();
		// Runs only on first arrival. With a max level of 21 or lower the tutorial plays, and
		// above that movement is unblocked at once.
		if (StageId >= myStageLevel)
		{
			dialogMng.RunDialogs("Stage21_Start");
			tutoStartCallback = TutorialStart;
		}
		else
		{
			PlayManager.Instance.IsBlockMoveAnywhere = false;
		}
	}

	public void TutorialStart()
	{
		var targetPos = new Vector3(PlayManager.Instance.Main_2_Story_Pos.x,
			PlayManager.Instance.Main_2_Story_Pos.y, 0);

		StartCoroutine(_ActiveArrowToFixedPos(0, targetPos, Vector3.up * 12,
			Vector3.zero));

		// After the loop this holds the last character in the list. It stays null when the list is
		// empty, and then no finger animation runs.
		Character character = null;
		for (int i = 0; i < CharacManager.Instance.characList.Count; i++)
		{
			character = CharacManager.Instance.characList[i];
			character.stopMoveAction += CharacMoveAction;
		}

		if (character != null)
		{
			StartCoroutine(_fingerPoint.RunDinamicToStaticMoveFingerPoint(character.transform, targetPos));
		}

		// Removes any earlier notice first, so only one notice id is tracked at a time.
		if (displayNoticeId != -1)
		{
			Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			displayNoticeId = -1;
		}
		displayNoticeId = Singleton<DisplayManager>.Instance.DisplayNotice(Localization.Get("#Tutorial21_WhataHelpfulStoneBuddy"), 30);

		StartCoroutine(_FollowCamToPos(targetPos));
	}

	public void CharacMoveAction(int state)
	{
		// Only state 1 ends this step. Unsubscribing from every character makes the teardown run
		// once.
		if (state == 1)
		{
			for (int i = 0; i < CharacManager.Instance.characList.Count; i++)
			{
				Character character = CharacManager.Instance.characList[i];
				character.stopMoveAction -= CharacMoveAction;
			}
			EmptySingleton<p_PlayManager>.Instance.CallToMainThread(CharacMoveAction2);
		}
	}
	private void CharacMoveAction2()
	{
		// Unity's null check also returns early when the arrow object has been destroyed.
		if (_arrowObj == null)
		{
			return;
		}

		_arrowObj.SetActive(false);

		// Ends the arrow loop, the finger animation and the endless camera follow, which would
		// otherwise keep moving the camera.
		StopAllCoroutines();

		NextDialog();
		if (displayNoticeId != -1)
		{
			// The notice is deleted only when EventManager exists, but the id is reset either way.
			if (EventManager.Instance != null)
			{
				Singleton<DisplayManager>.Instance.DelDisplay(displayNoticeId);
			}
			displayNoticeId = -1;
		}

		if (PlayManager.Instance != null)
		{
			PlayManager.Instance.IsBlockMoveAnywhere = false;
			PlayManager.Instance.TranslateCamLocation(Location.storyZone, false); ;
		}
		Destroy(gameObject);
	}

	#region Arrow

	GameObject _arrowObj;
	FingerPoint _fingerPoint;

	/// <summary>
	/// Follows a moving transform each frame until the arrow is made inactive.
	/// </summary>
	IEnumerator _ActiveArrowToGameObj(float waitTime, Transform targetTr, Vector3 offset,
		Vector3 angle)
	{
		_arrowObj.SetActive(false);
		yield return new WaitForSeconds(waitTime);
		_arrowObj.SetActive(true);
		Transform arrowTr = _arrowObj.transform;

		Camera mainCam = Camera.main;
		var camTr = Camera.main.transform;
		while (true)
		{
			if (!_arrowObj.activeSelf)
			{
				break;
			}
			float ratio = 1080 / (mainCam.orthographicSize * 2);

			Vector3 targetPos = targetTr.localPosition - camTr.localPosition;
			targetPos += offset;
			arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio, 0);
			arrowTr.localEulerAngles = angle;
			yield return null;
		}
	}

	IEnumerator _ActiveArrowToFixedPos(float waitTime, Vector3 originPos, Vector3 offset,
		Vector3 angle)
	{
		_arrowObj.SetActive(false);
		yield return new WaitForSeconds(waitTime);
		_arrowObj.SetActive(true);
		Transform arrowTr = _arrowObj.transform;

		Camera mainCam = Camera.main;
		Vector3 targetPos = Vector3.zero;
		while (true)
		{
			if (!_arrowObj.activeSelf)
			{
				break;
			}
			targetPos = originPos + offset
				- mainCam.transform.localPosition;
			// Converts world units to pixels for a 1080-high canvas. With size 8 the ratio is 67.5.
			float ratio = 1080 / (mainCam.orthographicSize * 2);
			arrowTr.localPosition = new Vector3(targetPos.x * ratio, targetPos.y * ratio, 0);
			arrowTr.localEulerAngles = angle;
			yield return null;
		}
	}

	/// <summary>
	/// Each physics step moves the camera 5% of the remaining distance: from 10 units away it moves
	/// 0.5, then 0.475. The loop never ends by itself.
	/// </summary>
	IEnumerator _FollowCamToPos(Vector3 pos)
	{
		var camTf = PlayManager.Instance.MainCam.transform;
		PlayManager.Instance.CamMoveVec = Vector2.zero;
		while (true)
		{
			var camPos = camTf.position;
			var intervalPos = pos - camPos;
			camPos.x += intervalPos.x * 0.05f;
			camPos.y += intervalPos.y * 0.05f;
			yield return new WaitForFixedUpdate();
			PlayManager.Instance.TranslateMainCam(camPos);
		}
	}
	#endregion

	#region DialogSet
	int displayNoticeId = -1;

	/// <summary>
	/// Marks the dialog manager's tutorial as finished.
	/// </summary>
	public void NextDialog()
	{
		dialogMng.IsTutorialFin = true;
	}
	#endregion

	/// <summary>
	/// Compared with the player's max stage level to decide whether the tutorial plays.
	/// </summary>
	private int StageId = 21;
}
