/*
 * Backs the options panel: volume sliders, a version label, three check marks, user data reset,
 * logout and a test-shop toggle. Awake loads the saved volumes and check states. Each toggle flips
 * a shared setting, saves it to PlayerPrefs as 1 or 0 and updates the matching check mark.
 */
using UnityEngine;

public class OptionWindow : SystemBackBase 
{
	public UISlider bgmSlider;

	public UISlider seSlider;

	public UILabel versionLabel;

	/// <summary>
	/// notiCheck index 0 is the heart alarm, 1 the temple alarm and 2 the multi-thread setting;
	/// Awake and the toggle methods rely on this order.
	/// </summary>
	public UISprite[] notiCheckBox;
	public GameObject[] notiCheck;

	void Awake()
	{
		// Missing keys default to full volume, 1.0. The version label is optional and is skipped
		// when unassigned.
		this.bgmSlider.value = PlayerPrefs.GetFloat("volumeBGM", 1.0f);
		this.seSlider.value = PlayerPrefs.GetFloat("volumeSE", 1.0f);

		if(this.versionLabel != null)
			this.versionLabel.text = "v" + PlayerData.Instance.myVersion;

		this.notiCheck[0].SetActive(NotificationManager.Instance.IsNoticeHeartAlarm);
		this.notiCheck[1].SetActive(NotificationManager.Instance.IsNoticeTempleAlarm);
		this.notiCheck[2].SetActive(DefineManager.IsUseMultiThread);
	}

	/// <summary>
	/// Runs the base cleanup before DestroyLink.
	/// </summary>
	void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}

	/// <summary>
	/// Slider callbacks; they only forward the value to the sound manager.
	/// </summary>
	public void SetVolume_SE(float value)
	{
		LobbySoundManager.Instance.SetVolume_SE(value);
	}

	public void SetVolume_BGM(float value)
	{
		LobbySoundManager.Instance.SetVolume_BGM(value);
	}

	//data reset
	public void OnResetUserdata()
	{
		// The confirm callback ignores its price arguments. On confirmation it waits for the
		// server-side reset and then exits the game.
		ConfirmWindow confirmWindow = LobbyManager.Instance.confirmWindow;

        ConfirmCallback _resetUserDataCallback = delegate(RewardType priceType, int price, int val) {
            ConnectServer.Instance.WaitResetUserdata(delegate
            {
                GameManager.Instance.OnExitGame();
            });
        };

		confirmWindow.ShowConfirmWindow(Localization.Get("@RequestResetUserData"), 
		                                RewardType.none, 0, 0 ,
	                                        _resetUserDataCallback,
                                            false, "확인", "취소", false);
	}

	public void OnCloseWindow()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Logs out of the platform before exiting the game.
	/// </summary>
	public void OnLogOut()
	{
		OBROVELPlatformManager.Instance.Logout();
		GameManager.Instance.OnExitGame();
	}

	public void OnToggleTestShop()
	{
		ShopLobby.IsTestShopMode = !ShopLobby.IsTestShopMode;
	}

	public void OnToggleNotiHeartAlarm()
	{
		NotificationManager.Instance.IsNoticeHeartAlarm = !NotificationManager.Instance.IsNoticeHeartAlarm;
		PlayerPrefs.SetInt("IsNoticeHeartAlarm", NotificationManager.Instance.IsNoticeHeartAlarm ? 1 : 0);
		this.notiCheck[0].SetActive(NotificationManager.Instance.IsNoticeHeartAlarm);
	}

	public void OnToggleNotiTempleAlarm()
	{
		NotificationManager.Instance.IsNoticeTempleAlarm = !NotificationManager.Instance.IsNoticeTempleAlarm;
		PlayerPrefs.SetInt("IsNoticeTempleAlarm", NotificationManager.Instance.IsNoticeTempleAlarm ? 1 : 0);
		this.notiCheck[1].SetActive(NotificationManager.Instance.IsNoticeTempleAlarm);
	}

	public void OnToggleUseMultiThread()
	{
		DefineManager.IsUseMultiThread = !DefineManager.IsUseMultiThread;
		PlayerPrefs.SetInt("IsUseMultiThread", DefineManager.IsUseMultiThread ? 1 : 0);
		this.notiCheck[2].SetActive(DefineManager.IsUseMultiThread);
	}
}
