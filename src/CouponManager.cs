/*
 * The coupon entry window. Two exact command strings switch the shop's test mode and show a popup;
 * any other text is sent to the server as a coupon code. The window hides itself after every
 * submit.
 */
using UnityEngine;
using System.Collections;


public class CouponManager : SystemBackBase
{
	// *.prefab
	public UIInput input;



	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< local functions >>>
	void OnDestroy()
    {
        // 파괴링크
        base.OnDestroy();
        // Calls the base cleanup first, then passes this component to DestroyLink.
        DestroyLink.Play(this);
    }

    void OnEnable()
    {
        base.OnEnable();
    }
	#endregion <<< local functions >>>




	/***********************************************************************************************
	 * event
	 ***********************************************************************************************/
	#region <<< event functions >>>
	public void OnReceive()
	{
		string str = input.value;

		// Only exact, case-sensitive matches count as commands, so extra spaces send the text as a
		// coupon instead.
		if (str.Equals("test shop"))
		{
			ShopLobby.IsTestShopMode = true;
			LobbyManager.Instance.PopupMessage(Localization.Get("@CommandMessage1"), 60);
		}
		else if (str.Equals("no test shop"))
		{
			ShopLobby.IsTestShopMode = false;
			LobbyManager.Instance.PopupMessage(Localization.Get("@CommandMessage2"), 60);
		}
		else
			LobbyManager.Instance.StartCoroutine(_GetCoupon(str));

		gameObject.SetActive(false);
	}
	#endregion <<< event functions >>>




	/***********************************************************************************************
	 * coroutine
	 ***********************************************************************************************/
	#region <<< coroutine functions >>>
	private IEnumerator _GetCoupon(string coupon)
	{
		// Waits on the server's coupon request. Its result is handled inside ConnectServer.
		yield return ConnectServer.Instance.WaitGetCoupon(coupon);
	}
	#endregion <<< coroutine functions >>>


	/***********************************************************************************************
	 * ext
	 ***********************************************************************************************/
	#region <<< ext functions >>>
	public void ShowWindow()
	{
		gameObject.SetActive(true);
	}

	public void OnCloseWindow()
    {
        gameObject.SetActive(false);
    }
    #endregion <<< ext functions >>>
}
