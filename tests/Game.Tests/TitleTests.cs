using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void ANewPlayerSignsInLogsInLoadsTheDataAndGetsTheTermsWindow()
	{
		using (GameRun run = new GameRun(false))
		{
			TitleEventReceiver title = GameRun.Live<TitleEventReceiver>();
			GameRun.Until(() => title.accessTermsWindowObj.activeSelf);
			Assert.Equal(run.Account.userId, PlayerData.Instance.privateID);
			Assert.Equal(0u, PlayerData.Instance.tutoLevel);
			Assert.True(GameManager.Instance.characterInform.Count(c => c != null) > 1);
			Assert.Contains(GameManager.Instance.monsterInform, m => m != null);
		}
	}
}
