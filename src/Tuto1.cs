/*
 * Runs the opening tutorial step. It blocks most UI clicks through the shared
 * UIEventTrigger.clickAction filter and plays the Tuto1 dialog script. When the dialog manager
 * raises its start callback, it shows a hidden name-entry window and lifts the filter. Awake must
 * run before Start, so the dialog manager and the window already exist.
 */
using UnityEngine;
using System.Collections;


public class Tuto1 : MonoBehaviour
{
	private InputNameWindow _inputNameWindow;
	private DialogManager dialogMng;

	private System.Action tutoStartCallback;

	void OnDestroy() {
		_inputNameWindow = null;
		if(GameManager.Instance != null)
			GameManager.Instance.isTutoring = false;
	}

	void NextDialog() {
		dialogMng.IsTutorialFin = true;
	}
	
	void Awake() {
        dialogMng = DialogManager.GetManager();
        // The lambda defers to the field, so the action can be chosen later; while the field is
        // null it does nothing.
        dialogMng.TutoStartCallback = (values) => {
            if (tutoStartCallback != null)
                tutoStartCallback();
        };

		GameObject obj = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/InputNameWindow", dialogMng.ConversationBoxObj.transform, Vector3.zero, Vector3.one);
		_inputNameWindow = obj.GetComponent<InputNameWindow>();
		obj.SetActive(false);
	}
	
	IEnumerator Start () {
		GameManager.Instance.isTutoring = true;

		UIEventTrigger.clickAction = null;
		UIEventTrigger.clickAction += DontClickAnything;

		AssetBundles.AssetBundleManager.LoadAsset<AudioClip>("soundBGM_victoryOfGlory", (clip) => {
			LobbySoundManager.Instance.ChangeBGM(clip);
		});

        Time.timeScale = 1;

		yield return new WaitForSeconds(0.25f);

		dialogMng.RunDialogs("Tuto1");

		// Assigned after RunDialogs, so a start callback raised before this point is ignored.
		tutoStartCallback = GetNickName;
	}
	
	public void GetNickName() {		
		_inputNameWindow.gameObject.SetActive(true);

		UIEventTrigger.clickAction -= DontClickAnything;
		
		// The reference is cleared here, so this method can run only once per instance.
		_inputNameWindow = null;
	}

	void DontClickAnything( ref bool isOk, string methodName, EventDelegate.Parameter[] args )
	{
		if(methodName.CompareTo("OnConfirm") == 0|| methodName.CompareTo("OnPressNextButton") == 0 || methodName.CompareTo("OnShowNextButton") == 0)
        {
			isOk = true;
		}
		else
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("#LobbyTutorial_PlzFollowTuto"));
			isOk = false;
		}
	}
}
