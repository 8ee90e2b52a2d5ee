using UnityEngine;
using Xunit;

public class TutorialTests
{
	// Stage 499 plays its script to the clear and the NPCs' meeting, saves tutorial level 1 on the
	// server and hands over to the lobby.
	[Fact]
	public void Stage499RaisesTheTutorialLevelAndHandsOverToTheLobby()
	{
		using (GameRun run = new GameRun(false))
		{
			IntroTests.ReachStage499();
			GameRun.Until(() => GameRun.Scene == "Lobby", 600f);
			Assert.Equal(1u, run.Account.tutoLevel);
			Assert.Equal(1u, PlayerData.Instance.tutoLevel);
		}
	}

	// A typed command of the start (a tap goes through the tutorial's click filter first).
	static void Type(string line)
	{
		Assert.True(Program.Run(line.Split(' ')), line);
	}

	// A new player past stage 499 (the server's account at tutorial level 1, no name) comes into the
	// lobby's naming step: an empty name is refused, a name moves the level on to Tuto2, whose
	// filter lets only the world map's button through, then only chapter 1, then leads to stage 1.
	[Fact]
	public void ANewPlayerIsNamedAndTuto2LeadsToTheWorldMap()
	{
		using (GameRun run = LobbyTests.Login(a => { a.Reset(); a.tutoLevel = 1; }))
		{
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto1)) != null);
			IntroTests.NextLine();
			InputNameWindow window = null;
			GameRun.Until(() => (window = Object.FindObjectOfType(typeof(InputNameWindow)) as InputNameWindow) != null, 5f);
			UnityPlayer.Run(1f);
			Type("tap InputNameWindow OnInputData");
			UnityPlayer.Run(1f);
			Assert.True(window.badWordObj.activeSelf);
			Assert.Equal(1u, run.Account.tutoLevel);
			Type("type InputNameWindow Hero");
			Type("tap InputNameWindow OnInputData");
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto2)) != null, 5f);
			Assert.Equal(2u, run.Account.tutoLevel);
			Assert.Equal("Hero", MainLobby.Instance.mainWindow.userNameLabel.text);
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnGoToCharacScene");
			Assert.Equal(Localization.Get("#LobbyTutorial_GoAdventure"), LobbyTests.Popup);
			Assert.Null(Object.FindObjectOfType(typeof(WorldMapWindow)));
			Type("tap MainWindow OnGoToWorldMap");
			UnityPlayer.Run(2f);
			Type("tap WorldMapWindow OnEnterChapter 2");
			Assert.Equal(Localization.Get("#LobbyTutorial_SelectChapter1"), LobbyTests.Popup);
			Type("tap WorldMapWindow OnEnterChapter 1");
			Type("tap LobbyEventReciever OnGoToCharacScene");
			Assert.Equal(Localization.Get("#LobbyTutorial_SelectStage1"), LobbyTests.Popup);
		}
	}

	// A player back from stage 1 (tutorial level 3, owning Valkyrie's compose materials) follows
	// Tuto3: only the character screen's button passes, then Valkyrie's class and icon, her gold
	// purchase and the new-character window's close save level 4; the main screen then loads Tuto4.
	[Fact]
	public void Tuto3LeadsToValkyriesPurchaseAndHandsOverToTuto4()
	{
		using (GameRun run = LobbyTests.Login(a => { a.Reset(); a.tutoLevel = 3; a.name = "Hero"; a.stageLevel = 1; a.stageClears[1] = 1; foreach (int c in new[] { 50, 61, 52 }) a.characs[c] = 10; }))
		{
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto3)) != null);
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap MainWindow OnGoToWorldMap");
			Assert.Equal(Localization.Get("#LobbyTutorial_SelectCharacUI"), LobbyTests.Popup);
			Type("tap LobbyEventReciever OnGoToCharacScene");
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnCharacTap true 4 UIToggle#5");
			UnityPlayer.Run(2f);
			Type("tap LobbyEventReciever OnClickCharac CharacIconItem#4 CharacIconItem#4");
			UnityPlayer.Run(1f);
			Type("tap CharacInformWindow OnBuyCharacter 0 CharacBuyItem#1.characId");
			Type("tap ConfirmWindow OnConfirm");
			GameRun.Until(() => run.Account.characs.ContainsKey(100), 5f);
			UnityPlayer.Run(2f);
			Assert.Equal(3u, run.Account.tutoLevel);
			Type("tap LobbyEventReciever OnCloseParentObj UIEventTrigger#1");
			GameRun.Until(() => run.Account.tutoLevel == 4u, 5f);
			UnityPlayer.Run(3f);
			Type("tap CharacInformWindow OnShutDownCharacInform");
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			GameRun.Until(() => Object.FindObjectOfType(typeof(Tuto4)) != null, 5f);
		}
	}

	// From level 10 each screen's button starts its serve tutorial once: a weapon equipped (then a
	// touch), an artifact equipped, the skill point and the shop lines read, each adding its top
	// bit to the level the server stores.
	[Fact]
	public void TheServeTutorialsRunOnTheirScreensAndMarkTheLevel()
	{
		using (GameRun run = LobbyTests.Login(a => { a.Reset(); a.tutoLevel = 10; a.name = "Hero"; }))
		{
			UnityPlayer.Run(5f);
			Type("tap ConfirmWindow OnConfirm");
			Type("tap LobbyEventReciever OnGoToWeaponScene");
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnClickWeapon WeaponIconItem#10");
			Type("tap LobbyEventReciever OnEquipInWeaponInform");
			Type("tap LobbyEventReciever OnClickLinkWeapon WeaponIconItem#3 2");
			GameRun.Until(() => run.Account.tutoLevel == 0x8000000Au, 5f);
			UnityPlayer.Run(2f);
			Type("touch 640 360");
			GameRun.Until(() => Object.FindObjectOfType(typeof(TutoWeapon)) == null, 5f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			Type("tap LobbyEventReciever OnGoToArtifactScene");
			IntroTests.NextLine();
			UnityPlayer.Run(1f);
			Type("tap LobbyEventReciever OnClickArtifact ArtifactItem#5");
			Type("tap LobbyEventReciever OnEquipInArtifactInform");
			Type("tap LobbyEventReciever OnClickLinkArtifact 0 ArtifactItem#1");
			GameRun.Until(() => run.Account.tutoLevel == 0xC000000Au, 5f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			Type("tap LobbyEventReciever OnGoToSkillPointScene");
			IntroTests.NextLine();
			GameRun.Until(() => run.Account.tutoLevel == 0xE000000Au, 5f);
			Type("tap LobbyEventReciever OnGoToMainScene");
			Type("tap LobbyEventReciever OnClickGoToShopScene");
			IntroTests.NextLine();
			GameRun.Until(() => run.Account.tutoLevel == 0xF000000Au, 5f);
		}
	}
}
