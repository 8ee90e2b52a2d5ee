using UnityEngine;
using Xunit;

public class FastDefenceTests
{
	// The server takes the hearts and tickets the confirm window asks for, once.
	[Fact]
	public void FastDefenceOfAClearedStageSpendsTicketsAndHeartsForItsRewards()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyTests.SelectStage1(run);
			int gold = run.Account.money["gold"], ticket = run.Account.money["ticket"], heart = run.Account.money["heart"];
			int hearts = StageInformLobby.Instance.stageWindow.stageItem.needHearts, tickets = StageInformLobby.Instance.GetNeedTicketCount(IngameStageType.normal, hearts);
			GameRun.Live<LobbyEventReciever>().OnFastDefence();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.money["heart"] < heart);
			UnityPlayer.Run(3f);
			// one confirm, one charge (a failed answer would be sent again each second)
			Assert.True(run.Account.money["gold"] > gold);
			Assert.Equal(heart - hearts, run.Account.money["heart"]);
			Assert.Equal(ticket - tickets, run.Account.money["ticket"]);
			Assert.Equal(run.Account.money["ticket"], PlayerData.Instance.ticket.Value);
			Assert.True(StageInformLobby.Instance.fastDefInformWindow.gameObject.activeSelf);
		}
	}
}
