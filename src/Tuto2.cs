/*
 * Walks the player from the lobby into the first stage through a chain of click filters on
 * UIEventTrigger.clickAction. After the dialog script ends, each filter accepts a fixed set of
 * neutral actions plus one target action. On the target it swaps itself for the next filter and
 * moves a pointer arrow and spotlight to the next target. The order is enter world, pick chapter
 * 1, pick stage 1, start game. The last filter removes itself and signals the dialog manager
 * through NextDialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Tuto2 : MonoBehaviour
{
	private DialogManager dialogMng;
	private GameObject _arrowObj;
	private SpotLightImage _spotLight;
	private System.Action tutoStartCallback;
	
	void OnDestroy() {
		_arrowObj = null;
		if(GameManager.Instance != null)
			GameManager.Instance.isTutoring = false;
	}
	
	public void NextDialog() {
		dialogMng.IsTutorialFin = true;
	}
	
	void Awake() {
		Localization.LoadCSV((Resources.Load("Localize/TutorialTexts") as TextAsset), true);
		
		dialogMng = DialogManager.GetManager();
		dialogMng.TutoStartCallback = (values) => {
			if (tutoStartCallback != null)
				tutoStartCallback();
		};
		
		if(_spotLight == null)
			_spotLight = LobbyManager.Instance.GetSpotLightImage();
		
		// Starts the spotlight centred at 1920 by 1920, the size each later step animates it down
		// from.
		_spotLight.StaticMove(Vector3.zero, new Vector3(1920,1920,1));
		_spotLight.gameObject.SetActive(false);
	}
	
	IEnumerator Start () {
		GameManager.Instance.isTutoring = true;
		
		// Clears every handler, so no filter is active while the dialog runs; the first filter is
		// installed only in DialogFinished.
		UIEventTrigger.clickAction = null;
		
		yield return null;
		
		dialogMng.RunDialogs("Tuto2");

		_arrowObj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Arrow_LookLow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);

		_arrowObj.SetActive(false);

		tutoStartCallback = DialogFinished;
	}

	public void DialogFinished()
	{
		UIEventTrigger.clickAction -= DontClickAnything;
		UIEventTrigger.clickAction += LeadToEnterWorld;

		StartCoroutine(_ActiveArrow(0.1f, new Vector3(0, 0, 0)));

		// Vector3.down*225 puts the spotlight at (0,-225,0), below the arrow placed at the origin.
		_spotLight.AnimateMove(Vector3.down*225, new Vector3(600,600,1), false);
	}

	void LeadToEnterWorld( ref bool isOk, string methodName, object[] args )
	{
		// These actions pass at this step: the three dialog names, OnCloseParentObj, any name
		// starting with OnPress, OnRelease or OnExit, and any name ending in ShutDown. The suffix
		// test starts at Length-8, or at 0 for short names. OnShutDown has length 10, so it is
		// compared from index 2 and matches; a name shorter than eight characters never matches.
		if(methodName.CompareTo("OnConfirm") == 0|| methodName.CompareTo("OnPressNextButton") == 0 || methodName.CompareTo("OnShowNextButton") == 0
			|| methodName.CompareTo("OnCloseParentObj") == 0 || string.Compare (methodName, 0, "OnPress", 0, 7) == 0 || string.Compare (methodName, 0, "OnRelease", 0, 9) == 0
			|| string.Compare (methodName, methodName.Length > 8 ? methodName.Length - 8 : 0, "ShutDown", 0, 10) == 0 
			|| string.Compare (methodName, 0, "OnExit", 0, 6) == 0)
        {
			isOk = true;
		}
		else if(methodName.CompareTo("OnGoToWorldMap") == 0)
		{
			isOk = true;

			UIEventTrigger.clickAction -= LeadToEnterWorld;
			UIEventTrigger.clickAction += LeadToSelectStage;

			// Each step shows the arrow after 0.5 s, above the spotlight centre: here the arrow at
			// y 320 sits 180 units above the spotlight at y 140.
			StartCoroutine(_ActiveArrow(0.5f, new Vector3(-745, 320, 0)));
			
			_spotLight.AnimateMove(new Vector3(-745, 140, 0), new Vector3(440,440,1), false);
		}
		else
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_GoAdventure"));
			isOk = false;
		}
	}

	void LeadToSelectStage( ref bool isOk, string methodName, EventDelegate.Parameter[] args )
	{
		if(methodName.CompareTo("OnConfirm") == 0|| methodName.CompareTo("OnPressNextButton") == 0 || methodName.CompareTo("OnShowNextButton") == 0
			|| methodName.CompareTo("OnCloseParentObj") == 0 || string.Compare (methodName, 0, "OnPress", 0, 7) == 0 || string.Compare (methodName, 0, "OnRelease", 0, 9) == 0
			|| string.Compare (methodName, methodName.Length > 8 ? methodName.Length - 8 : 0, "ShutDown", 0, 10) == 0 
			|| string.Compare (methodName, 0, "OnExit", 0, 6) == 0)
        {
			isOk = true;
		}
		else if(methodName.CompareTo("OnEnterChapter") == 0 && (int)args[0].value == 1)
		{
			// Reached only when the chapter argument is 1; any other chapter falls through to the
			// reminder popup.
			isOk = true;

			UIEventTrigger.clickAction -= LeadToSelectStage;
			UIEventTrigger.clickAction += LeadToEnterStage;
			
			StartCoroutine(_ActiveArrow(0.5f, new Vector3(-450, 375, 0)));
			
			_spotLight.AnimateMove(new Vector3(-450, 265, 0), new Vector3(256,256,1), false);
		}
		else
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_SelectChapter1"));
			isOk = false;
		}
	}
	
	void LeadToEnterStage( ref bool isOk, string methodName, EventDelegate.Parameter[] args )
	{
		if(methodName.CompareTo("OnConfirm") == 0|| methodName.CompareTo("OnPressNextButton") == 0 || methodName.CompareTo("OnShowNextButton") == 0
			|| methodName.CompareTo("OnCloseParentObj") == 0 || string.Compare (methodName, 0, "OnPress", 0, 7) == 0 || string.Compare (methodName, 0, "OnRelease", 0, 9) == 0
			|| string.Compare (methodName, methodName.Length > 8 ? methodName.Length - 8 : 0, "ShutDown", 0, 10) == 0 
			|| string.Compare (methodName, 0, "OnExit", 0, 6) == 0)
        {
            isOk = true;
		}
		else if(methodName.CompareTo("OnEnterStage") == 0
		        && (args[0].obj as SelectStageItem).stageId == 1)
		{
			// Reached only for the stage item whose stageId is 1.
			isOk = true;
			
			UIEventTrigger.clickAction -= LeadToEnterStage;
			UIEventTrigger.clickAction += LeadToGameStart;
			
			StartCoroutine(_ActiveArrow(0.5f, new Vector3(690, -290, 0)));
			
			_spotLight.AnimateMove(new Vector3(690, -380, 0), new Vector3(370,230,1), false);
		}
		else
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_SelectStage1"));
			isOk = false;
		}
	}
	
	void LeadToGameStart( ref bool isOk, string methodName, object[] args )
	{
		// Unlike the earlier steps, names starting with OnPress or OnRelease are not accepted
		// here, so those presses get the start-game reminder.
		if(methodName.CompareTo("OnConfirm") == 0|| methodName.CompareTo("OnPressNextButton") == 0 || methodName.CompareTo("OnShowNextButton") == 0
			|| methodName.CompareTo("OnCloseParentObj") == 0 
			|| string.Compare (methodName, methodName.Length > 8 ? methodName.Length - 8 : 0, "ShutDown", 0, 10) == 0 
			|| string.Compare (methodName, 0, "OnExit", 0, 6) == 0)
        {
			isOk = true;
		}
		else if(methodName.CompareTo("OnGameStart") == 0)
		{
			isOk = true;

			UIEventTrigger.clickAction -= LeadToGameStart;
			
			_arrowObj.SetActive(false);
			
			// With this filter removed and the arrow hidden, the chain leaves no filter behind;
			// NextDialog sets IsTutorialFin so the dialog manager can continue.
			NextDialog();
		}
		else
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_SelectStartGame"));
			isOk = false;
		}
	}
    
	void DontClickAnything( ref bool isOk, string methodName, object[] args )
	{
		// Same accepted set as LeadToGameStart; anything else is refused with the
		// follow-the-tutorial popup.
		if(methodName.CompareTo("OnConfirm") == 0|| methodName.CompareTo("OnPressNextButton") == 0 || methodName.CompareTo("OnShowNextButton") == 0
			|| methodName.CompareTo("OnCloseParentObj") == 0 		
			|| string.Compare (methodName, methodName.Length > 8 ? methodName.Length - 8 : 0, "ShutDown", 0, 10) == 0 
			|| string.Compare (methodName, 0, "OnExit", 0, 6) == 0)
        {
			isOk = true;
		}
		else
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_PlzFollowTuto"));
			isOk = false;
		}
	}

	/// <summary>
	/// Hides the arrow first, so it stays invisible while the spotlight animates, then moves it and
	/// shows it after waitTime seconds.
	/// </summary>
	IEnumerator _ActiveArrow(float waitTime, Vector3 localPos)
	{
		_arrowObj.SetActive(false);
		
		yield return new WaitForSeconds(waitTime);
		
		_arrowObj.transform.localPosition = localPos;
		
		_arrowObj.SetActive(true);
	}
}
