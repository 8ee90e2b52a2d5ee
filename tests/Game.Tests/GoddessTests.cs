using System.Linq;
using UnityEngine;
using Xunit;

// The goddess screen, from a returning player's start into the Lobby.
public class GoddessTests
{
	// The goddess screen opened on goddess 1.
	static GoddessInformWindow FirstGoddess()
	{
		LobbyManager.Instance.scene_Main.OnGoToGoddessScene();
		UnityPlayer.Run(0.5f);
		GoddessWindow window = GoddessLobby.Instance.goddessWindow;
		window.showGoddessItems.First(g => g.goddessData != null && g.goddessData.id == 1).OnClick();
		return window.goddessInformWindow;
	}

	[Fact]
	public void PresentingRunesGivesTheGoddessTheirExp()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			GoddessInformWindow inform = FirstGoddess();
			inform.OnShowPresentWindow();
			GoddessPresentWindow present = inform.goddessPresentWindow;
			InventoryItem rune = present.udp2.gridObj.GetComponentsInChildren<InventoryItem>().First(i => i.invenItemData.itemId == 110001);
			int runes = run.Account.items[110001];
			rune.OnClick();
			// the slider dragged to one rune sets the count
			present.countSlider.value = 1f / runes;
			Assert.Equal("1/" + runes, present.countLabel.text);
			// the plus button pressed and let go steps it once
			UIEventTrigger plus = present.itemInformObj.transform.Find("plusButton").GetComponent<UIEventTrigger>();
			plus.OnPress(true);
			plus.OnPress(false);
			Assert.Equal("2/" + runes, present.countLabel.text);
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

	[Fact]
	public void TheQuestOfAGoddessWithFullExpTakesItsMaterialsAndRaisesHerLevel()
	{
		int[] mats = new GoddessLobby().GetNeedQuestMats(1, 1);
		// The goddess's exp full, her level 1's ability only, and the quest's materials (all items at
		// level 1) in the bag.
		using (GameRun run = LobbyTests.ToLobby(a =>
		{
			a.abillity[1] = 1;
			a.goddess.First(g => g[0] == 1)[2] = new GoddessLobby().GetGoddessNeedExp(1, 1);
			for (int i = 0; i < mats.Length; i += 2) a.items[mats[i]] = mats[i + 1];
		}))
		{
			GoddessInformWindow inform = FirstGoddess();
			inform.OnShowQuestWindow();
			GoddessQuestWindow quest = inform.goddessQuestWindow;
			// one material a row, the button open
			Assert.Equal(mats.Length / 2, quest.grid.GetComponentsInChildren<RewardItem>().Length);
			Assert.True(quest.compWidgets[0].transform.parent.GetComponent<Collider>().enabled);
			quest.OnQuest();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.goddess.First(g => g[0] == 1)[1] == 2);
			UnityPlayer.Run(0.5f);
			Assert.Equal(2, PlayerData.Instance.GetGoddessData(1).level);
			// her level 2's ability in the ability list
			Assert.Contains(1, PlayerData.Instance.abillityData.restAbillityIds);
			for (int i = 0; i < mats.Length; i += 2)
			{
				Assert.False(run.Account.items.ContainsKey(mats[i]));
				Assert.DoesNotContain(PlayerData.Instance.invenItemDatas, d => d.itemId == mats[i]);
			}
		}
	}
}
