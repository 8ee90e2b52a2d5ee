/*
 * Lobby stage for the main screen that also starts games and finishes daily-quest rewards. Init
 * takes the main window from LobbyManager and hides it along with its attendance and quest
 * sub-windows. Enter shows it and spawns clouds under the current cloud name. GameStart runs
 * _GameStart as a coroutine on LobbyManager. That coroutine checks the optional start callback and
 * the heart cost, writes stage and difficulty to PlayerPrefs and PlayerData, then loads the
 * "ToPlay" scene.
 */
using UnityEngine;
using System.Collections;

public class MainLobby : LobbyStage
{
	private static MainLobby _instance = null;

	public MainWindow mainWindow;
	/// <summary>
	/// A callback can veto a start by setting isOk to false. It is only asked when the game is not
	/// a load.
	/// </summary>
	public delegate void GameStartCallback(int stageId, ref bool isOk);
	public GameStartCallback gameStartCheckCallback = null;

	private string mainCloudName = "mainCloud";

	/// <summary>
	/// Setting the name also renames the clouds in CloudManager straight away. Init resets the
	/// field directly, without that call.
	/// </summary>
	public string MainCloudName
	{
		set
		{
			mainCloudName = value;
			Singleton<CloudManager>.Instance.ChangeCloudName(mainCloudName);
		}
	}

	public static MainLobby Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void OnDestroy()
	{
		_instance = null;
		DestroyLink.Play(this);
	}
	
	public override void Init()
	{
		_instance = this;
		mainCloudName = "mainCloud";
		mainWindow = LobbyManager.Instance.scene_Main;
		mainWindow.gameObject.SetActive(false);

		mainWindow.checkAttendanceWindow.gameObject.SetActive(false);
		
		// Briefly activating the quest window lets its components run Awake and OnEnable once
		// before it is hidden again.
		mainWindow.everydayQuestWindow.gameObject.SetActive(true);
		mainWindow.everydayQuestWindow.gameObject.SetActive(false);
	}

	public override void Enter()
	{
		mainWindow.gameObject.SetActive(true);
		Singleton<CloudManager>.Instance.SetCloud(mainCloudName, Singleton<CloudManager>.Instance.startGenerateCount);
	}

	public override void Leave()
	{
		mainWindow.gameObject.SetActive(false);
	}

	public override void Update()
	{
	}

	/// <summary>
	/// stageId에 해당하는 스테이지 인덱스 받아오는 구조
	/// </summary>
	private int FindStageIdx(int stageId)
	{
		for (int i = 0; i < LobbyManager.Instance.stageItems.Length; i++)
		{
			// Each stage item's name must parse as an integer, or int.Parse throws. The method
			// returns -1 when no item matches.
			if (int.Parse(LobbyManager.Instance.stageItems[i].name) == stageId)
			{
				return i;
			}
		}
		return -1;
	}

	public void UpdateExpRank(int level, UISprite rankSprite, UISprite tierSprite, UILabel nameLabel, float rankScale = 0.7f)
	{
		int rank = PlayerData.Instance.GetLevelRank(level);
		int tier = PlayerData.Instance.GetLevelTier(level);
		
		if (nameLabel != null)
		{
			nameLabel.text = LobbyManager.Instance.GetRankName(rank) + " " + tier;
		}

		// Sprite names come from the numbers, so rank 3 and tier 2 give "level3" and "tier2".
		// MakePixelPerfect restores the native size first, so rankScale applies to that size.
		rankSprite.spriteName = "level" + rank;
		rankSprite.MakePixelPerfect();
		rankSprite.transform.localScale = Vector3.one * rankScale;

		tierSprite.spriteName = "tier" + tier;
		tierSprite.MakePixelPerfect();
		tierSprite.transform.localScale = Vector3.one * rankScale;
	}
	
	public void GameStart(MySecurityInt stageId, MySecurityInt selectedDifficult, bool isLoad, MySecurityInt needHeart, System.Collections.Generic.List<int[]> curClearRewards = null)
	{
		LobbyManager.Instance.StartCoroutine(_GameStart(stageId, selectedDifficult, isLoad, needHeart, curClearRewards));
	}

	private IEnumerator _GameStart(MySecurityInt stageId, MySecurityInt selectedDifficult, bool isLoad, MySecurityInt needHeart, System.Collections.Generic.List<int[]> curClearRewards)
	{
		Debug.Log(stageId.Value + " " + selectedDifficult.Value);
		if (isLoad)
		{
			// A loaded game costs no hearts and skips the start callback.
			needHeart.Value = 0;
		}
		else if (gameStartCheckCallback != null)
		{
			bool isOk = true;
			gameStartCheckCallback(stageId.Value, ref isOk);
			if (!isOk)
			{
				LobbyManager.Instance.PopupMessage(Localization.Get("@BlackMarketErrorMessage103"));
				yield break;
			}
		}

		if (PlayerData.Instance.heart.IsCantUse(needHeart.Value))
		{
			LobbyManager.Instance.PopupMessage(Localization.Get("@NetworkErrorMessage2"));
			yield break;
		}

		// The stage's changed-reward count is reset and the stage id is saved before the scene
		// changes.
		PlayerPrefs.SetInt("changedRewardCount" + stageId.Value, 0);
		PlayerPrefs.SetInt("stageId", stageId.Value);
		GameManager.Instance.curStageId.Value = stageId.Value;
		PlayerData.Instance.curClearRewards = curClearRewards;
		// A weapon group index of 2 or more is reset to 0 before play.
		if (PlayerData.Instance.weaponEquipData.GroupIdx >= 2)
		{
			PlayerData.Instance.weaponEquipData.SetGroupIdx(0);
		}

		PlayerData.Instance.isLoad.Value = (isLoad ? 1 : 0);

		// A load reuses the difficulty saved in PlayerPrefs; a new start saves its difficulty for
		// a later load.
		if (isLoad)
			PlayerData.Instance.selectedDifficult.Value = PlayerPrefs.GetInt("selectedDifficult");
		else
		{
			PlayerData.Instance.selectedDifficult = selectedDifficult;
			PlayerPrefs.SetInt("selectedDifficult", selectedDifficult.Value);
		}
		// Waits one fixed update before the scene load.
		yield return new WaitForFixedUpdate();

		TaldaNix.TaldaNixManager.LoadScene("ToPlay");
	}

	public void Confirm(RewardType priceType, int price, int additionalVal)
	{
	}

	public void ShowGetAttendanceAwards()
	{
		mainWindow.checkAttendanceWindow.gameObject.SetActive(true);
		LobbyManager.Instance.PopupMessage(Localization.Get("@SuccessToGetAttendanceReward"));
	}

	public Coroutine WaitSuccessGetEverydayQuestReward(int idx, EverydayQuestBase eqb)
	{
		return LobbyManager.Instance.StartCoroutine (_SuccessGetEverydayQuestReward(idx, eqb));
	}

	private IEnumerator _SuccessGetEverydayQuestReward(int idx, EverydayQuestBase eqb)
	{
		LobbyManager.Instance.PopupMessage(Localization.Get("@SuccessToGetEveryDayQuestReward"));
		ConnectServer.Instance.WaitUpdatePost(false);

		// The grid is taken before the item is destroyed, because the parent must still be
		// reachable.
		UIGrid grid = eqb.transform.parent.GetComponent<UIGrid>();

		PlayerData.Instance.dailyQuest -= eqb.Quest;
		
		Object.Destroy(eqb.gameObject);
		// Destroy takes effect at the end of the frame, so waiting a frame keeps the removed item
		// out of the reposition.
		yield return null;
		
		grid.repositionNow = true;

		mainWindow.everydayQuestWindow.UpdateShowCanReceiveCount();
	}

	public void ShowEverydayQuestWindow()
	{
		//오늘의 퀘스트를 터치했을 때만, 재부팅함
		EverydayQuestManager.Instance.ResetDailyQuest();
		mainWindow.everydayQuestWindow.gameObject.SetActive(true);
	}
}
