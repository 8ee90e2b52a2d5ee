using System.Linq;
using UnityEngine;
using Xunit;

// The main window's inventory and runes, from a returning player's start into the Lobby.
public class InventoryTests
{
	const int Rune = 110001, PrizeTicket = 190008;

	// Opens the inventory on a tab and taps the item with that id.
	static InventoryWindow Select(int tab, int itemId)
	{
		InventoryWindow iw = LobbyManager.Instance.scene_Main.inventoryWindow;
		LobbyManager.Instance.scene_Main.ShowInventoryWindow();
		iw.OnTapClick(tab);
		iw.udp2.gridObj.GetComponentsInChildren<InventoryItem>().First(i => i.invenItemData.itemId == itemId).OnClick();
		return iw;
	}

	static int Have(int itemId)
	{
		InventoryItemData iid = PlayerData.Instance.invenItemDatas.FirstOrDefault(i => i.itemId == itemId);
		return iid == null ? 0 : iid.ItemCount;
	}

	[Fact]
	public void SellingARunePaysForTheCountChosen()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			int runes = run.Account.items[Rune], gold = run.Account.money["gold"];
			InventoryWindow iw = Select(0, Rune);
			iw.OnSell();
			// its plus button pressed and let go
			UIEventTrigger plus = iw.itemSellWindow.transform.Find("plusButton").GetComponent<UIEventTrigger>();
			plus.OnPress(true);
			plus.OnPress(false);
			// The price the sell window shows is paid.
			int shown = int.Parse(iw.itemSellWindow.curPriceLabel.text);
			iw.itemSellWindow.Sell();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.items[Rune] == runes - 1);
			UnityPlayer.Run(0.5f);
			Assert.Equal(gold + shown, run.Account.money["gold"]);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.Equal(runes - 1, Have(Rune));
		}
	}

	[Fact]
	public void ComposingRunesSpendsRunesAndPowderForTheNextTier()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			int runes = run.Account.items[Rune], powder = run.Account.money["powder"];
			InventoryWindow iw = Select(0, Rune);
			iw.OnComposeRune();
			// its plus button pressed and let go
			UIEventTrigger plus = iw.composeItemWindow.transform.Find("plusButton").GetComponent<UIEventTrigger>();
			plus.OnPress(true);
			plus.OnPress(false);
			// the slider's change shows the count
			Assert.Equal("x 1", iw.composeItemWindow.resultCountLabel.text);
			iw.composeItemWindow.OnCompose();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.items.ContainsKey(Rune + 1000));
			UnityPlayer.Run(0.5f);
			// A tier-0 rune composes 10 at a time, with 100 powder.
			Assert.Equal(runes - 10, run.Account.items[Rune]);
			Assert.Equal(powder - 100, run.Account.money["powder"]);
			Assert.Equal(runes - 10, Have(Rune));
			Assert.Equal(1, Have(Rune + 1000));
			Assert.Equal(powder - 100, PlayerData.Instance.powder.Value);
			// its success popup shows
			Assert.True(iw.composeItemWindow.composeSuccessWindow.gameObject.activeInHierarchy);
		}
	}

	[Fact]
	public void UsingThePrizeTicketSendsAPresentToThePostBox()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			int posts = run.Account.posts.Count;
			InventoryWindow iw = Select(3, PrizeTicket);
			Assert.True(iw.button_Use.activeSelf);
			iw.OnUse();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.posts.Count == posts + 1);
			UnityPlayer.Run(0.5f);
			Assert.False(run.Account.items.ContainsKey(PrizeTicket));
			Assert.DoesNotContain(PlayerData.Instance.invenItemDatas, i => i.itemId == PrizeTicket);
			// nor shown as the selection
			Assert.False(iw.itemCountLabel.gameObject.activeInHierarchy);
		}
	}
}
