using UnityEngine;
using Xunit;

public class FastDefenceTests
{
	[Fact]
	public void FastDefenceOfAClearedStageSpendsTicketsAndHeartsForItsRewards()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyTests.SelectStage1(run);
			int gold = run.Account.money["gold"], ticket = run.Account.money["ticket"], heart = run.Account.money["heart"];
			GameRun.Live<LobbyEventReciever>().OnFastDefence();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.money["ticket"] < ticket);
			UnityPlayer.Run(3f);
			// one confirm, one charge (a failed answer would be sent again each second)
			Assert.Equal(ticket - 1, run.Account.money["ticket"]);
			Assert.True(run.Account.money["gold"] > gold && run.Account.money["heart"] < heart);
			Assert.Equal(run.Account.money["ticket"], PlayerData.Instance.ticket.Value);
			Assert.True(StageInformLobby.Instance.fastDefInformWindow.gameObject.activeSelf);
		}
	}
}
