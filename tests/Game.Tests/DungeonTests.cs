using System.Linq;
using UnityEngine;
using Xunit;

// Special dungeons and temples, from a returning player's start into the Lobby.
public class DungeonTests
{
	[Fact]
	public void SpecialDungeonsLeadToTheGuerrillaShopAndATemplesStoreIsCollected()
	{
		// The gold temple (chapter 1) has stored an hour's production since its last collection.
		using (GameRun run = LobbyTests.Login(a => a.temples.First(t => t[0] == 1)[3] -= 3600))
		{
			UnityPlayer.Run(3f);
			// No descend or daily event runs (the server sends none): their banners are closed.
			LobbyManager.Instance.scene_Main.OnGoToSpecialDungeonScene();
			UnityPlayer.Run(1f);
			SpecialDungeonWindow dungeons = LobbyManager.Instance.scene_SpecialDungeon;
			Assert.True(dungeons.gameObject.activeInHierarchy);
			Assert.All(dungeons.GetComponentsInChildren<SpecialDungeonItem>(), d => Assert.False(d.enterCollider.enabled));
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
			Assert.True(run.Account.temples.First(t => t[0] == 1)[3] > recv);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.Equal(run.Account.temples.First(t => t[0] == 1)[3], PlayerData.Instance.templeDatas.First(t => t.id == 1).lastRecvTime);
		}
	}

	[Fact]
	public void ATemplesLevelUpSpendsItsCostAndStartsItsBuild()
	{
		// A player far enough for the temples (stage 79 opens them) with the gold temple's level-up
		// materials.
		using (GameRun run = LobbyTests.Login(a => { a.stageLevel = 80; a.items[111004] = 50; a.items[101000] = 20; }))
		{
			UnityPlayer.Run(3f);
			// World map, chapter 1, its temple (stage 2100).
			GameRun.Live<MainWindow>().OnGoToWorldMap();
			UnityPlayer.Run(2f);
			GameRun.Live<WorldMapWindow>().OnEnterChapter(1);
			UnityPlayer.Run(1f);
			SelectStageItem temple = Object.FindObjectsOfType(typeof(SelectStageItem)).Cast<SelectStageItem>().First(i => i.stageId == 2100);
			temple.OnEnterStage(temple.stageId, temple.transform);
			UnityPlayer.Run(2f);
			TempleWindow window = StageInformLobby.Instance.stageWindow.stageItem.templeWindow;
			Assert.True(window.gameObject.activeInHierarchy);

			// Level 1 to 2 takes 6000 gold, 50 of 111004 and 20 of 101000, and 30 minutes.
			int gold = run.Account.money["gold"];
			window.OnShow();
			Assert.True(window.templeLevelUpWindow.label_StatusLabel.transform.parent.GetComponent<Collider>().enabled);
			window.templeLevelUpWindow.OnLetsStartLevelUp();
			UnityPlayer.Run(2f);
			Assert.Equal(gold - 6000, run.Account.money["gold"]);
			Assert.Equal(gold - 6000, PlayerData.Instance.gold.Value);
			Assert.False(run.Account.items.ContainsKey(111004));
			// The build runs its 30 minutes on the temple's timer.
			Assert.True(window.restTimeSlider.gameObject.activeSelf);
			TempleData building = PlayerData.Instance.templeDatas.First(t => t.id == 1);
			Assert.Equal(1, building.upState);
			Assert.InRange(building.lvUpEndTime - GameManager.Instance.CurTime, 1790, 1800);
		}
	}
}
