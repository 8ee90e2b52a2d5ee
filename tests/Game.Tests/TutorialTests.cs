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
}
