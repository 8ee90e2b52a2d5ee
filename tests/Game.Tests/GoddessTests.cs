using System.Linq;
using UnityEngine;
using Xunit;

// The goddess screen, from a returning player's start into the Lobby.
public class GoddessTests
{
	[Fact]
	public void PresentingRunesGivesTheGoddessTheirExp()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyManager.Instance.scene_Main.OnGoToGoddessScene();
			UnityPlayer.Run(0.5f);
			GoddessWindow window = GoddessLobby.Instance.goddessWindow;
			window.showGoddessItems.First(g => g.goddessData != null && g.goddessData.id == 1).OnClick();
			window.goddessInformWindow.OnShowPresentWindow();
			GoddessPresentWindow present = window.goddessInformWindow.goddessPresentWindow;
			InventoryItem rune = present.udp2.gridObj.GetComponentsInChildren<InventoryItem>().First(i => i.invenItemData.itemId == 110001);
			int runes = run.Account.items[110001];
			rune.OnClick();
			present.OnInsertAll();
			present.OnPresent();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.goddess.First(g => g[0] == 1)[2] > 0);
			UnityPlayer.Run(0.5f);
			// All runes, or as many as fill the goddess's exp to her next level.
			int left = run.Account.items.TryGetValue(110001, out int n) ? n : 0;
			int exp = (runes - left) * GoddessLobby.Instance.GetRuneExpForGoddess(1, 110001);
			Assert.True(left < runes);
			Assert.True(left == 0 || exp >= GoddessLobby.Instance.GetGoddessNeedExp(1, 1));
			Assert.Equal(exp, run.Account.goddess.First(g => g[0] == 1)[2]);
			Assert.Equal(exp, PlayerData.Instance.GetGoddessData(1).exp);
			Assert.Equal(left, PlayerData.Instance.invenItemDatas.Where(i => i.itemId == 110001).Sum(i => i.ItemCount));
		}
	}
}
