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
			// One term ticked: the start button's collider is off, its tap refused.
			Assert.True(Program.Run("tap AccessTermsWindow OnCheck 0 true".Split(' ')));
			Assert.True(Program.Run("tap AccessTermsWindow OnStart".Split(' ')));
			Assert.True(title.accessTermsWindowObj.activeSelf);
			// Touch to start, shown under the terms window: its tap refused too.
			Assert.True(title.plzTouchObj.activeInHierarchy);
			Assert.True(Program.Run("tap TitleEventReceiver OnStart".Split(' ')));
			Assert.Equal("Title", GameRun.Scene);
		}
	}

	// The version file at the CDN: a minimum version above ours leaves only the store button; a
	// current version above ours can be skipped into the login; a maintenance line shows a notice
	// whose button quits.
	[Fact]
	public void TheVersionFileStopsOrLetsThroughTheLogin()
	{
		using (GameRun run = new GameRun(false))
		{
			run.start.server.version = "9.0";
			TitleEventReceiver title = GameRun.Live<TitleEventReceiver>();
			GameRun.Until(() => title.gotoPlayStoreWindow.gameObject.activeSelf);
			UnityPlayer.Run(5f);
			Assert.False(title.gotoPlayStoreWindow.skipButton.activeSelf);
			Assert.False(title.isLoginFinished);
		}
		using (GameRun run = new GameRun(false))
		{
			run.start.server.version = "1.0\n2.0";
			TitleEventReceiver title = GameRun.Live<TitleEventReceiver>();
			GameRun.Until(() => title.gotoPlayStoreWindow.gameObject.activeSelf);
			Assert.True(title.gotoPlayStoreWindow.skipButton.activeSelf);
			title.OnSkipUpdate();
			GameRun.Until(() => title.accessTermsWindowObj.activeSelf);
		}
		using (GameRun run = new GameRun(false))
		{
			run.start.server.version = "1.0\n1.0\n2612131200\t2612131400";
			ConfirmWindow notice = LobbyManager.Instance.confirmWindow;
			GameRun.Until(() => notice.gameObject.activeSelf);
			Assert.StartsWith(Localization.Get("@ServerMaintaining"), notice.informLabel.text);
			notice.OnConfirm();
			GameRun.Until(() => UnityPlayer.quit, 1f);
		}
	}
}
