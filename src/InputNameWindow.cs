/*
 * A nickname entry window. It loads a comma-separated bad-word asset, cuts input to ten characters
 * and enables the confirm button only when text is present. OnInputData checks the name through
 * ChatManager and sends it to the server. On success it loads the first tutorial prefab and
 * destroys itself. While a request is in flight, _isComp pauses the per-frame checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputNameWindow : SystemBackBase {
	public UIInput input;
	public GameObject confirmButton;
	public GameObject alreadyExistObj;
	public GameObject badWordObj;

	/// <summary>
	/// Stays null until the asset load finishes, which keeps Update idle until then.
	/// </summary>
	private List<string> _badWords;
	private bool _isComp;

	void OnDestroy(){
		base.OnDestroy ();

		input = null;
		confirmButton = null;
		alreadyExistObj = null;
		badWordObj = null;
	}

	void Awake(){
		alreadyExistObj.SetActive (false);
		badWordObj.SetActive (false);
	}

	void Start(){
		AssetBundles.AssetBundleManager.LoadAsset<TextAsset> ("badwords", (TextAsset badWordAsset) => {
			_badWords = new List<string>();

			// Empty entries between commas are kept.
			string[] data = badWordAsset.text.Split (new string[]{","}, System.StringSplitOptions.None);

			foreach (string str in data) {
				_badWords.Add (str);
			}
		});
	}

	void Update(){
		if (_isComp || _badWords == null) {
			return;
		}

		if (input.value.Length >= 1) {
			if (input.value.Length > 10) {
				// Input longer than 10 characters is cut to its first 10.
				input.value = input.value.Remove (10);
			}
			confirmButton.GetComponentInChildren<UISprite> ().color = Color.white;
			confirmButton.GetComponent<Collider> ().enabled = true;
		} else {
			confirmButton.GetComponentInChildren<UISprite> ().color = Color.gray;
			confirmButton.GetComponent<Collider> ().enabled = false;
		}
	}

	public void OnInputData(){
		_isComp = true;

		if (Singleton<ChatManager>.Instance.IsIncludeBadWords (input.value) || (!Singleton<ChatManager>.Instance.IsValid (input.value))) {
			// Clearing the flag lets the user edit the name and try again.
			_isComp = false;
			badWordObj.SetActive (true);
		} else {
			Singleton<ChatManager>.Instance.DisableSystemUI ();

			ConnectServer.Instance.WaitChangeNickname (input.value, (bool isSuccess, int restTicketCount) => {
				if (isSuccess) {
					// The prefab path ends with the tutorial level, e.g. Tuto3 for level 3.
					uint firstTutoLevel = PlayerData.Instance.TutoLevelWithoutSurve;

					GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Tuto" + firstTutoLevel, null, Vector3.zero, Vector3.one);
					// 닉네임 중복이 되지 않아서 튜토리얼로 넘김
					gameObject.SetActive(false);
					input = null;
					confirmButton = null;
					
					DialogManager.GetManager().IsTutorialFin = true;
					
					Destroy(gameObject);
					
				} else {
					// A failed change shows the already-exists notice and lets editing resume.
					_isComp = false;
					alreadyExistObj.SetActive (true);
				}
			});
		}
	}
}
