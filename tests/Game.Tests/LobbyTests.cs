using System.Linq;
using UnityEngine;
using Xunit;

// The lobby's jobs, from a returning player's start into the Lobby.
public class LobbyTests
{
	// Logs a returning player in (setup prepares the server's account first) and presses
	// touch-to-start on the title: the Lobby is reached.
	public static GameRun Login(System.Action<GameServer.Account> setup = null)
	{
		GameRun run = new GameRun(true);
		if (setup != null) setup(run.Account);
		TouchToStart();
		return run;
	}

	// The title's touch-to-start pressed: the Lobby is reached.
	internal static void TouchToStart()
	{
		TitleEventReceiver title = GameRun.Live<TitleEventReceiver>();
		GameRun.Until(() => title.plzTouchObj.activeSelf);
		title.OnStart();
		GameRun.Until(() => GameRun.Scene == "Lobby" && MainLobby.Instance != null);
	}

	// The Lobby reached; its start-up shows the server's notice (closed by its button), then the
	// day's attendance popup.
	public static GameRun EnterLobby(System.Action<GameServer.Account> setup = null)
	{
		GameRun run = Login(setup);
		CloseNotice();
		GameRun.Until(() => Attendance.gameObject.activeSelf);
		return run;
	}

	internal static void CloseNotice()
	{
		ConfirmWindow notice = LobbyManager.Instance.confirmWindow;
		GameRun.Until(() => notice.gameObject.activeSelf);
		notice.OnConfirm();
	}

	// The Lobby reached, with the attendance popup closed by its close button.
	public static GameRun ToLobby(System.Action<GameServer.Account> setup = null)
	{
		GameRun run = EnterLobby(setup);
		Attendance.exitButton.OnClick();
		UnityPlayer.Run(1f);
		return run;
	}

	static CheckAttendanceWindow Attendance { get { return MainLobby.Instance.mainWindow.checkAttendanceWindow; } }

	// The texts the screen shows: labels active in the hierarchy (as the start's "show").
	public static string[] Labels()
	{
		return Resources.FindObjectsOfTypeAll(typeof(UILabel)).Cast<UILabel>()
			.Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
	}

	[Fact]
	public void TheMainLobbyShowsTheAccountAndTheDaysAttendance()
	{
		using (GameRun run = EnterLobby())
		{
			string[] labels = Labels();
			Assert.Contains(GooglePlayGames.PlayGamesPlatform.PlayerIdSetting, labels);
			Assert.Contains(LobbyManager.Instance.Number2DotNumberStr(run.Account.money["gold"]), labels);
			Assert.Contains(LobbyManager.Instance.Number2DotNumberStr(run.Account.money["jewel"]), labels);
			Assert.Contains(run.Account.money["heart"] + "/" + run.Account.maxHeart, labels);
			// Day one: its reward (1000 gold) is posted, the popup shows the seven days' rewards.
			Assert.Equal(1, run.Account.attendanceDay);
			Assert.Contains(run.Account.posts, p => p[2] == 5000 && p[3] == 1000);
			Assert.Equal(5000, Attendance.shownItemList[0].rewardType);
			// Its exit button shows with it and closes it.
			Assert.True(Attendance.exitButton.gameObject.activeInHierarchy);
			Attendance.exitButton.OnClick();
			UnityPlayer.Run(1f);
			Assert.False(Attendance.gameObject.activeSelf);
			Assert.Empty(PlayerData.Instance.lobbyPopupDataList);
		}
	}

	// The world map: a chapter whose temple has produced gold gives it on the first tap, the next
	// tap opens the chapter's stage select, where stage 1 is chosen and started.
	[Fact]
	public void FromTheWorldMapAStageStarts()
	{
		using (GameRun run = ToLobby())
		{
			StartStage1(run);
			GameRun.Until(() => GameRun.Scene == "Play");
			Assert.Equal(1, GameManager.Instance.curStageId.Value);
		}
	}

	// The world map's chapter 1 (its first tap gives the temple's gold), its stage 1, start.
	internal static void StartStage1(GameRun run)
	{
		SelectStage1(run);
		GameRun.Live<LobbyEventReciever>().OnGameStart();
	}

	internal static void SelectStage1(GameRun run)
	{
		GameRun.Live<MainWindow>().OnGoToWorldMap();
		WorldMapWindow map = null;
		GameRun.Until(() => (map = Object.FindObjectOfType(typeof(WorldMapWindow)) as WorldMapWindow) != null);
		GameRun.Until(() => Object.FindObjectsOfType(typeof(ChapterTempleItem)).Cast<ChapterTempleItem>()
			.Any(c => c.myChapter == 1 && c.getRewardButtonObj.activeSelf));
		int gold = run.Account.money["gold"];
		map.OnEnterChapter(1);
		GameRun.Until(() => run.Account.money["gold"] > gold);
		map.OnEnterChapter(1);
		SelectStageItem item = null;
		GameRun.Until(() => (item = Object.FindObjectsOfType(typeof(SelectStageItem)).Cast<SelectStageItem>().FirstOrDefault(i => i.stageId == 1)) != null);
		item.OnEnterStage(item.stageId, item.transform);
		UnityPlayer.Run(1f);
	}

	[Fact]
	public void APostIsReceived()
	{
		using (GameRun run = ToLobby())
		{
			int jewel = run.Account.money["jewel"];
			int[] post = run.Account.posts.First(p => p[2] == 5004);
			GameRun.Live<LobbyEventReciever>().OnShowPost();
			// the list shows once the connecting overlay is gone
			GameRun.Until(() => PostRow(post[0]) != null);
			GameRun.Live<LobbyEventReciever>().OnRecvPost(PostRow(post[0]));
			GameRun.Until(() => !run.Account.posts.Contains(post) && PostRow(post[0]) == null);
			Assert.Equal(jewel + post[3], run.Account.money["jewel"]);
			Assert.Equal(jewel + post[3], PlayerData.Instance.jewel.Value);
			Assert.Contains(LobbyManager.Instance.Number2DotNumberStr(jewel + post[3]), Labels());
		}
	}

	static PostItem PostRow(long postId)
	{
		return Object.FindObjectsOfType(typeof(PostItem)).Cast<PostItem>().FirstOrDefault(p => p.pId == postId);
	}

	// Options: the music volume and the heart alarm are kept; the option window's coupon window
	// takes a valid code (its reward is posted) and answers an unknown one with its error.
	[Fact]
	public void OptionsAndCoupons()
	{
		using (GameRun run = ToLobby())
		{
			GameRun.Live<LobbyEventReciever>().OnOpenOptionWindow(null);
			OptionWindow options = GameRun.Live<OptionWindow>();
			options.bgmSlider.value = 0.25f;
			Assert.Equal(0.25f, PlayerPrefs.GetFloat("volumeBGM", 1f));
			bool alarm = options.notiCheck[0].activeSelf;
			options.OnToggleNotiHeartAlarm();
			Assert.Equal(!alarm, options.notiCheck[0].activeSelf);
			Assert.Equal(alarm ? 0 : 1, PlayerPrefs.GetInt("IsNoticeHeartAlarm", -1));

			int posts = run.Account.posts.Count;
			Coupon("WELCOME", () => Popup == Localization.Get("@RecvPresent"));
			Assert.Contains(run.Account.posts, p => p[2] == 5004 && p[3] == 100);
			Coupon("NOSUCHCODE", () => Popup == Localization.Get("@CouponError101"));
			Assert.Equal(posts + 1, run.Account.posts.Count);
		}
	}

	// Enters a code in the coupon window, opened by the option window's coupon button.
	static void Coupon(string code, System.Func<bool> answered)
	{
		GameRun.Live<OptionWindow>().GetComponentsInChildren<UIEventTrigger>().First(b => b.onClick.Exists(d => d.methodName == "ShowWindow")).OnClick();
		Assert.True(Program.Run(new[] { "type", "CouponManager", code }));
		Assert.True(Program.Run(new[] { "tap", "CouponManager", "OnReceive" }));
		GameRun.Until(answered);
	}

	// The lobby's short message popup's text.
	internal static string Popup { get { return LobbyManager.Instance.PopUpObj.GetComponent<PopUpItem>().label.text; } }

	// The profile shows the name; with the account's change pass its nickname window renames the
	// account (the pass is used up), and the profile and the header show the new name.
	[Fact]
	public void TheProfileAndANicknameChange()
	{
		using (GameRun run = ToLobby())
		{
			MainWindow main = GameRun.Live<MainWindow>();
			main.ShowMyInform();
			GameRun.Until(() => main.myInformWindow.informLabel.text.StartsWith(run.Account.name + "\n"));
			ChangeNicknameWindow nick = null;
			GameRun.Until(() => (nick = ChangeNicknameWindow.Instance) != null);
			// Its confirm is in the input window: refused while that is closed.
			Assert.True(Program.Run(new[] { "tap", "ChangeNicknameWindow", "OnInputData" }));
			UnityPlayer.Run(1f);
			Assert.False(nick.badWordObj.activeSelf);
			nick.ShowInputWindow();
			// A name with a word of the bad-word list is refused.
			nick.input.value = "나는바보";
			UnityPlayer.Run(1f);
			nick.OnInputData();
			UnityPlayer.Run(1f);
			Assert.True(nick.badWordObj.activeSelf);
			nick.input.value = "Renamed";
			UnityPlayer.Run(1f);
			nick.OnInputData();
			GameRun.Until(() => run.Account.name == "Renamed");
			UnityPlayer.Run(1f);
			Assert.Equal("Renamed", PlayerData.Instance.myName);
			Assert.Equal(0, run.Account.items.TryGetValue(100005, out int passes) ? passes : 0);
			// The open profile and the lobby's header show the new name.
			Assert.StartsWith("Renamed\n", main.myInformWindow.informLabel.text);
			Assert.Equal("Renamed", main.userNameLabel.text);
		}
	}

	// Help from the guerrilla shop: its page (5) with its title and categories, the third one open.
	[Fact]
	public void HelpShowsThePageOfTheLobbyWindow()
	{
		using (GameRun run = ToLobby())
		{
			HelpManager.GetManager().ShowHelp((int)StageType.StageType_GuerrillaShopLobby);
			HelpWindow window = GameRun.Live<HelpWindow>();
			HelpCategoryBtn[] btns = window.GetComponentsInChildren<HelpCategoryBtn>(true);
			Assert.Equal(3, btns.Length);
			Assert.False(btns.Single(b => b.index == 2).Pressable);
			UnityPlayer.Frame();
			Assert.Contains(window.GetComponentsInChildren<Transform>(true), t => t.name.StartsWith("Help5_3"));
			Assert.Empty(new[] { "@HelpTitle5", "@HelpCategory5_1", "@HelpCategory5_3" }.Except(Labels()));
		}
	}

	// The server's notice shows first on entering the lobby, then the attendance; the server's
	// web view event puts its button on the main window, which opens the event's page; the
	// server's running event shows its banner popup.
	[Fact]
	public void TheNoticeAndTheWebViewEvent()
	{
		using (GameRun run = Login(a => { a.notice = "Maintenance at 4"; a.webviewEventSeconds = 600; }))
		{
			ConfirmWindow confirm = LobbyManager.Instance.confirmWindow;
			GameRun.Until(() => confirm.gameObject.activeSelf);
			Assert.Equal("Maintenance at 4", confirm.informLabel.text);
			confirm.OnConfirm();
			GameRun.Until(() => Attendance.gameObject.activeSelf);

			Assert.Contains(MainLobby.Instance.mainWindow.GetComponentsInChildren<UIEventTrigger>(), t => t.name.StartsWith("Button_WebviewEvent"));
			GameRun.Live<WebviewEventChecker>().OnShowWebviewEvent();
			WebViewObject view = GameRun.Live<WebViewObject>();
			GameRun.Until(() => view.visibility);
			Assert.Equal(GameManager.Instance.webviewURL + "?userId=" + run.Account.userId, view.url);

			// The running event's banner popup shows its period; its button opens the link its
			// banner page gives.
			GameRun.Live<MainWindow>().ShowEventWindow();
			ImgNoticeWindow banner = LobbyManager.Instance.imgNoticeWindow;
			GameRun.Until(() => banner.gameObject.activeSelf);
			Assert.NotEmpty(banner.periodLabel.text);
			banner.Connect();
			GameRun.Until(() => Application.openedURL != null);
			Assert.Equal(run.start.server.Url + "event" + run.Account.events[0][2], Application.openedURL);
		}
	}

	// The day's quests: the free hearts quest is reached; its reward button gives the hearts and
	// the quest then shows as received.
	[Fact]
	public void AnEverydayQuestsRewardIsReceived()
	{
		using (GameRun run = ToLobby())
		{
			GameRun.Live<LobbyEventReciever>().OnShowEverydayQuestWindow();
			EverydayQuestListItem row = Object.FindObjectsOfType(typeof(EverydayQuestListItem)).Cast<EverydayQuestListItem>().Single(i => i.DataIndex == 29);
			Assert.True(row.successButton.activeSelf);
			EverydayQuestWindow window = GameRun.Live<EverydayQuestWindow>();
			Assert.True(window.canReceiveCountLabel.gameObject.activeInHierarchy);
			int hearts = run.Account.money["heart"];
			GameRun.Live<LobbyEventReciever>().OnGetEverydayQuestReward(row.DataIndex);
			GameRun.Until(() => row.complete.activeSelf);
			Assert.Equal(hearts + 15, run.Account.money["heart"]);
			Assert.False(row.successButton.activeSelf);

			// Asked again, the server refuses: nothing more is paid.
			GameRun.Live<LobbyEventReciever>().OnGetEverydayQuestReward(row.DataIndex);
			UnityPlayer.Run(1f);
			Assert.Equal(hearts + 15, run.Account.money["heart"]);
			Assert.Equal(hearts + 15, PlayerData.Instance.heart.curHeart);

			// The last reward received, the window's badge and its count go.
			foreach (EverydayQuestListItem other in Object.FindObjectsOfType(typeof(EverydayQuestListItem)).Cast<EverydayQuestListItem>().Where(i => i.successButton.activeSelf))
				GameRun.Live<LobbyEventReciever>().OnGetEverydayQuestReward(other.DataIndex);
			GameRun.Until(() => !window.canReceiveCountLabel.gameObject.activeInHierarchy);
		}
	}

	// Achievements: a reached one's reward is received; opened again, it shows as received.
	[Fact]
	public void AnAchievementsRewardIsReceived()
	{
		using (GameRun run = ToLobby())
		{
			int jewel = run.Account.money["jewel"];
			Button_Achievement badge = GameRun.Live<Button_Achievement>();
			Assert.True(badge.completeObj.activeSelf);
			Assert.Null(Object.FindObjectOfType(typeof(AchievementWindow))); // shown only while open
			GameRun.Live<MainWindow>().OnGoToAchievementScene();
			AchievementItem row = null;
			GameRun.Until(() => (row = AchievementRow(1100)) != null);
			Assert.True(row.recvebutton.activeSelf);
			AchieveCategoryBtn category = GameRun.Live<AchieveCategoryBtn>();
			Assert.True(category.completeCountLabel.gameObject.activeInHierarchy);
			GameRun.Live<LobbyEventReciever>().OnCompleteAchievement(row);
			GameRun.Until(() => run.Account.money["jewel"] == jewel + 10);
			UnityPlayer.Run(1f);
			// The row shows it received and the lobby's badge has nothing left to claim.
			Assert.True(row.completeButton.activeSelf);
			Assert.False(row.recvebutton.activeSelf);
			Assert.False(badge.completeObj.activeSelf);
			Assert.False(category.completeCountLabel.gameObject.activeInHierarchy);
			GameRun.Live<LobbyEventReciever>().OnGoToMainScene();
			UnityPlayer.Run(1f);
			GameRun.Live<MainWindow>().OnGoToAchievementScene();
			GameRun.Until(() => AchievementRow(1100) != null && AchievementRow(1100).completeButton.activeSelf);
			Assert.Equal(jewel + 10, PlayerData.Instance.jewel.Value);

			// Asked again, the server refuses: nothing more is paid.
			GameRun.Live<LobbyEventReciever>().OnCompleteAchievement(AchievementRow(1100));
			UnityPlayer.Run(1f);
			Assert.Equal(jewel + 10, run.Account.money["jewel"]);
			Assert.Equal(jewel + 10, PlayerData.Instance.jewel.Value);
		}
	}

	static AchievementItem AchievementRow(int index)
	{
		return Object.FindObjectsOfType(typeof(AchievementItem)).Cast<AchievementItem>().FirstOrDefault(i => i.index == index);
	}
}
