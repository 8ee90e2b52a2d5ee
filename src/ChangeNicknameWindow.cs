/*
 * Runs a nickname-change dialog. Start loads a comma-separated word asset asynchronously, and
 * Update does nothing until that list arrives or while a request is pending. Otherwise Update caps
 * the input at 10 characters and enables the confirm button only for non-empty text. OnInputData
 * checks the name through ChatManager and sends it to the server. On success it destroys the
 * window when no change pass remains, or hides it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeNicknameWindow : Singleton<ChangeNicknameWindow>
{
	public UIInput input;
	public GameObject inputWindowObj;
	public GameObject confirmButton;
    public GameObject alreadyExistObj;
	public GameObject badWordObj;
	public GameObject enteranceBtn;

	List<string> _badWords;
	/// <summary>
	/// True from submission until validation fails or the server answers, freezing Update so the
	/// input is not edited mid-request.
	/// </summary>
	bool _isComp = false;

	void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}

	void Awake()
	{
		_instance = this;

		inputWindowObj.SetActive(false);
        alreadyExistObj.SetActive(false);
		badWordObj.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{
        AssetBundles.AssetBundleManager.LoadAsset<TextAsset> ( "badwords", (TextAsset badWordAsset) => {
            _badWords = new List<string>();

            // None keeps empty entries, so "a,,b" yields "a", "" and "b".
            string[] badWord = badWordAsset.text.Split(new string[] { "," }, System.StringSplitOptions.None);

            foreach (string word in badWord)
            {
                _badWords.Add(word);
            }
        });
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!inputWindowObj.activeSelf || _isComp || _badWords == null)
			return;

		if (input.value.Length >= 1)
		{
			if (input.value.Length > 10)
			{
				// Keeps the first 10 characters, so a 12-character entry loses its last 2.
				input.value = input.value.Remove(10);
			}

			confirmButton.GetComponentInChildren<UISprite>().color = Color.white;
			confirmButton.GetComponent<Collider>().enabled = true;
		}
		else
		{
			confirmButton.GetComponentInChildren<UISprite>().color = Color.gray;
			confirmButton.GetComponent<Collider>().enabled = false;
		}
	}

	public void ShowInputWindow()
	{
		inputWindowObj.SetActive(true);
	}

	public void CloseInputWindow()
	{
		inputWindowObj.SetActive(false);

    }

	public void OnInputData()
	{
		_isComp = true;

		if (ChatManager.Instance.IsIncludeBadWords(input.value) || !ChatManager.Instance.IsValid(input.value))
		{
		_isComp = false;
			badWordObj.SetActive(true);
			return;
		}

		ChatManager.Instance.DisableSystemUI();

		ConnectServer.Instance.WaitChangeNickname(input.value, (isSuccess, restTicketCount) =>
		{
			if (isSuccess)
			{
				InventoryDataManager.Instance.UpdateItem(100005, restTicketCount);

				if (!InventoryDataManager.Instance.IsHavingPass(InventoryItemType.pass_ChangeNickname))
				{
					Destroy(gameObject);
				}
				else
				{
					_isComp = false;
					inputWindowObj.SetActive(false);
				}

				ClimbTopLobby.Instance.climbTopWindow.ClearRankData();
            }
            else
			{
				_isComp = false;
				alreadyExistObj.SetActive(true);
			}
		});
	}
}
