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
}
