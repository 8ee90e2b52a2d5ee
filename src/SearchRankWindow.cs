/*
 * Searches the climb ranking by player name typed on the touch keyboard. InputID opens the
 * keyboard, and Update polls it each frame until it finishes or is canceled. A non-empty name
 * clears the previous results and starts a server search. Every exit path ends by starting
 * _SetResolution, which restores the screen resolution and hides the system UI again.
 */
using UnityEngine;


public class SearchRankWindow : MonoBehaviour
{
    /**********************************************************************************************/

    public UILabel targetNameLabel;

	/**********************************************************************************************/

	private TouchScreenKeyboard _keyboard;
    private string _preName;
    



	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< local functions >>>
	void OnDestroy()
    {
		DestroyLink.Play(this);
	}
	#endregion <<< local functions >>>




	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< global functions >>>
	/**********************************************************************************************/
	public void InputID()
    {
        // Opens a single-line, non-secure keyboard with autocorrection, starting from empty text.
        _keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, true, false, false, true);
    }
    #endregion <<< foundamental functions >>>




    /***********************************************************************************************
	 * event
	 ***********************************************************************************************/
	#region <<< event functions >>>
	/**********************************************************************************************/
	void Update()
    {
        if (_keyboard != null && _keyboard.done)
        {
            // The text is taken from the keyboard object on the frame the keyboard finishes.
            string input = _keyboard.text;
            // Clears the keyboard reference so the finished result is handled only once.
            _keyboard = null;

            // Does nothing when the text matches _preName. In this case the resolution is not
            // restored.
            if (input == _preName)
                return;

            if (input.Length < 1)
            {
				// An empty name shows an error dialog with the no-op Confirm callback, clears the
				// label and restores the resolution.
				LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@SearchRankErrorMessage"), RewardType.none, 0, 0, Confirm, false, Localization.Get("@Confirm"));
                targetNameLabel.text = string.Empty;
                LobbyManager.Instance.StartCoroutine(_SetResolution());
            }
            else
            {
                targetNameLabel.text = input;
                // Clears the old results before the search so the list holds only the new replies.
                ClimbTopLobby.Instance.climbTopWindow.climbRankSearchList.Clear();
                LobbyManager.Instance.StartCoroutine(_SearchTargetRank(input));
            }
        }

        else if (_keyboard != null && _keyboard.wasCanceled)
        {
            _keyboard = null;
            LobbyManager.Instance.StartCoroutine(_SetResolution());
        }
    }

    /**********************************************************************************************/

    void OnDisable()
    {
		// Checks for LobbyManager first, because it may be gone when this window is disabled
		// during teardown.
		if (LobbyManager.Instance != null)
			LobbyManager.Instance.StartCoroutine(_SetResolution());
	}
	#endregion <<< event functions >>>




	/***********************************************************************************************
	 * ext
	 ***********************************************************************************************/
	#region <<< ext functions >>>
	/**********************************************************************************************/
	private void Confirm(RewardType priceType, int price, int val)
    {
        // nothing
    }

    /**********************************************************************************************/
    #endregion <<< foundamental functions >>>




    /***********************************************************************************************
	 * coroutine
	 ***********************************************************************************************/
    #region <<< coroutine functions >>>
    private System.Collections.IEnumerator _SearchTargetRank(string mname)
    {
        yield return ConnectServer.Instance.WaitSearchRank(mname);
        // Starts the resolution fix on this component after the server reply arrives.
        StartCoroutine(_SetResolution());
    }

    /**********************************************************************************************/

    private System.Collections.IEnumerator _SetResolution()
    {
        // Waits one frame before fixing the resolution. It then hides the system UI three more
        // times, one second apart.
        yield return null;

        GameManager.Instance.PerfectResolution();

		for (int i = 0; i < 3; i++)     // 뒤처짐 방지를 위해 3번
		{
			yield return new WaitForSeconds(1);

			Singleton<ChatManager>.Instance.DisableSystemUI();
		}
    }
    #endregion <<< coroutine functions >>>
}
