using System.Linq;
using UnityEngine;
using Xunit;

// Special dungeons and temples, from a returning player's start into the Lobby.
public class DungeonTests
{
	[Fact]
	public void SpecialDungeonsLeadToTheGuerrillaShopAndATemplesStoreIsCollected()
	{
		// The gold temple (chapter 1) has stored an hour's production since its last collection
		// (the account's start). The account is at level 5, the last of its rank.
		using (GameRun run = LobbyTests.ToLobby(a => a.level = 5))
		{
			// The server's schedule runs a descend and a daily dungeon: their banners are open and
			// each enters its stage, whose window shows its special rules' kinds.
			LobbyManager.Instance.scene_Main.OnGoToSpecialDungeonScene();
			UnityPlayer.Run(1f);
			SpecialDungeonWindow dungeons = LobbyManager.Instance.scene_SpecialDungeon;
			Assert.True(dungeons.gameObject.activeInHierarchy);
			SpecialDungeonItem[] banners = dungeons.GetComponentsInChildren<SpecialDungeonItem>();
			Assert.True(banners[0].enterCollider.enabled && banners[1].enterCollider.enabled);
			StageItem stage = StageInformLobby.Instance.stageWindow.stageItem;
			foreach (bool daily in new[] { true, false })
			{
				if (daily) dungeons.OnDirectEnterDaily(); else dungeons.OnDirectEnterDescend();
				UnityPlayer.Run(1f);
				Assert.Equal(daily ? IngameStageType.daily : IngameStageType.descend, GameManager.Instance.GetIngameStageType(SelectStageLobby.Instance.SelectStageId.Value));
				Assert.Equal(Localization.Get(daily ? "@DailyDungeon" : "@DescendDungeon"), stage.titleLabel.text);
				Assert.Equal(new[] { "icon_Special1", "icon_Special2", "icon_Special3" }, stage.descendWindow.specialInformItems.Where(i => i.gameObject.activeSelf).Select(i => i.iconSprite.spriteName));
				LobbyManager.Instance.PopStage(true);
				UnityPlayer.Run(1f);
			}
			dungeons.OnGoToGuerrillaShopScene();
			UnityPlayer.Run(1f);
			Assert.True(GuerrillaShopLobby.Instance.shopWindow.gameObject.activeInHierarchy);

			// The world map collects the temple's store.
			LobbyManager.Instance.PopStage(true);
			LobbyManager.Instance.PopStage(true);
			UnityPlayer.Run(1f);
			GameRun.Live<MainWindow>().OnGoToWorldMap();
			UnityPlayer.Run(2f);
			int gold = run.Account.money["gold"];
			int recv = run.Account.temples.First(t => t[0] == 1)[3];
			GameRun.Live<WorldMapWindow>().OnEnterChapter(1);
			GameRun.Until(() => run.Account.money["gold"] > gold);
			UnityPlayer.Run(1f);
			int now = run.Account.temples.First(t => t[0] == 1)[3], made = run.Account.money["gold"] - gold;
			Assert.True(now > recv);
			// The server gave what the game's table makes in the time since the last collection,
			// as the chapter shows.
			Assert.Equal(WorldMapLobby.GetTempleReward(1, 1, now - recv), made);
			Assert.Equal(made.ToString(), Object.FindObjectsOfType(typeof(ChapterTempleItem)).Cast<ChapterTempleItem>().First(c => c.myChapter == 1).particle_RewardCountLabel.text);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.Equal(run.Account.temples.First(t => t[0] == 1)[3], PlayerData.Instance.templeDatas.First(t => t.id == 1).lastRecvTime);
			// Chapter 2's temple stores exp: collected, it raises the rank, whose popup is queued.
			GameRun.Live<WorldMapWindow>().OnEnterChapter(2);
			GameRun.Until(() => PlayerData.Instance.lobbyPopupDataList.Count > 0);

			// The daily dungeon lost in its second wave: back in the lobby its exp has raised the
			// rank, and the rank-up popups show (the temple's, then the dungeon's), with no exception;
			// a popup opened before the stage is closed by back after it too.
			System.Func<bool> thrown = GameRun.Exceptions();
			GameRun.Live<LobbyEventReciever>().OnOpenOptionWindow(null);
			LobbyManager.Instance.PopStage(false);
			LobbyManager.Instance.PopStage(true);
			UnityPlayer.Run(1f);
			LobbyManager.Instance.scene_Main.OnGoToSpecialDungeonScene();
			UnityPlayer.Run(1f);
			LobbyManager.Instance.scene_SpecialDungeon.OnDirectEnterDaily();
			UnityPlayer.Run(1f);
			GameRun.Live<LobbyEventReciever>().OnGameStart();
			GameRun.Until(() => GameRun.Scene == "Play" && PlayManager.Instance.StageLevel.Value == 2, 90);
			PlayManager.Instance.GameOver(false);
			GameRun.Until(() => GameRun.Scene == "Result", 40);
			UnityPlayer.Run(3f);
			GameRun.Live<ResultEventManager>().OnGoToLobby(null);
			GameRun.Until(() => LobbyManager.Instance != null && LobbyManager.Instance.userRankUpWindow.gameObject.activeSelf, 30);
			Assert.True(run.Account.level > 5);
			GameRun.Live<LobbyEventReciever>().OnOpenOptionWindow(null);
			OptionWindow options = GameRun.Live<OptionWindow>();
			LobbyManager.Instance.PopStage(false);
			Assert.False(options.gameObject.activeSelf);
			Assert.False(thrown());
			// The first rank-up's exit button shows the second, whose back leaves none queued; the
			// event button then opens the event's banner.
			UserRankUpWindow rankUp = LobbyManager.Instance.userRankUpWindow;
			rankUp.exitButton.OnClick();
			GameRun.Until(() => rankUp.gameObject.activeSelf, 5);
			LobbyManager.Instance.PopStage(false);
			GameRun.Live<MainWindow>().ShowEventWindow();
			GameRun.Until(() => LobbyManager.Instance.imgNoticeWindow.gameObject.activeSelf, 5);
			Assert.False(rankUp.gameObject.activeSelf);
			Assert.Empty(PlayerData.Instance.lobbyPopupDataList);
		}
	}

	[Fact]
	public void ATemplesLevelUpSpendsItsCostAndStartsItsBuild()
	{
		// The returning player is far enough for the temples (within 3 of stage 79) and holds the
		// gold temple's (level 1) level-up materials.
		using (GameRun run = LobbyTests.Login())
		{
			UnityPlayer.Run(3f);
			// World map, chapter 1 (the first tap collects its temple's store), its temple (stage 2100).
			GameRun.Live<MainWindow>().OnGoToWorldMap();
			UnityPlayer.Run(2f);
			for (int i = 0; i < 2; i++) { GameRun.Live<WorldMapWindow>().OnEnterChapter(1); UnityPlayer.Run(1f); }
			SelectStageItem temple = Object.FindObjectsOfType(typeof(SelectStageItem)).Cast<SelectStageItem>().First(i => i.stageId == 2100);
			temple.OnEnterStage(temple.stageId, temple.transform);
			UnityPlayer.Run(2f);
			TempleWindow window = StageInformLobby.Instance.stageWindow.stageItem.templeWindow;
			Assert.True(window.gameObject.activeInHierarchy);

			// Level 1 to 2 takes the gold and items the window shows.
			window.OnShow();
			Assert.True(window.templeLevelUpWindow.label_StatusLabel.transform.parent.GetComponent<Collider>().enabled);
			RewardItem[] cost = window.templeLevelUpWindow.grid.GetComponentsInChildren<RewardItem>(true).Where(c => c.gameObject.activeSelf).ToArray();
			int gold = run.Account.money["gold"] - int.Parse(cost.Single(c => c.rewardType == 5000).rewardAmoutLabel.text.Split('/')[1]);
			window.templeLevelUpWindow.OnLetsStartLevelUp();
			UnityPlayer.Run(2f);
			Assert.Equal(gold, run.Account.money["gold"]);
			Assert.Equal(gold, PlayerData.Instance.gold.Value);
			Assert.Equal(3, cost.Length);
			Assert.All(cost.Where(c => c.rewardType != 5000), c => Assert.False(run.Account.items.ContainsKey(c.rewardType)));
			// The build runs its time (the game's table) on the temple's timer.
			Assert.True(window.restTimeSlider.gameObject.activeSelf);
			TempleData building = PlayerData.Instance.templeDatas.First(t => t.id == 1);
			Assert.Equal(1, building.upState);
			int secs = 60 * WorldMapLobby.Instance.GetTempleNeedLevelUpMinute(1, 1);
			Assert.InRange(building.lvUpEndTime - GameManager.Instance.CurTime, secs - 10, secs);

			// Its completion before the build's time has passed is refused: the level stays.
			window.OnLevelUp();
			UnityPlayer.Run(1f);
			Assert.Equal(1, run.Account.temples.First(t => t[0] == 1)[1]);
			Assert.Equal(1, building.level);
		}
	}
}
