using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

// The shop's jobs (goods for game currency, in-app purchase, guerrilla shop), from a returning
// player's start into the Lobby.
public class ShopTests
{
	// The lobby's shop button opens the shop at a tab, which lists its goods.
	static LobbyEventReciever OpenShop(int tab)
	{
		LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
		lobby.OnOpenShop(tab);
		GameRun.Until(() => ShopLobby.Instance.HasShopGoods && ShopLobby.Instance.shopWindow.gameObject.activeInHierarchy);
		UnityPlayer.Run(0.5f);
		AssertListed(tab);
		return lobby;
	}

	// The tab's goods rows are shown.
	static void AssertListed(int tab)
	{
		Assert.Equal(ShopLobby.Instance.GetShopGoodsDatas(tab).Select(g => g.id).OrderBy(id => id),
			ShopLobby.Instance.shopWindow.grid.GetComponentsInChildren<ShopItem>().Select(i => i.id).OrderBy(id => id));
	}

	// Presses the goods' buy button and the confirm window's yes.
	static void Buy(LobbyEventReciever lobby, int goodsId)
	{
		lobby.OnBuyItem(goodsId);
		LobbyManager.Instance.confirmWindow.OnConfirm();
		UnityPlayer.Run(2f);
	}

	[Fact]
	public void BuyingGoodsWithGameCurrencySpendsItAndHandsTheGoodsOut()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			// A buy tap is refused from the main lobby and for goods no shown row carries.
			System.Func<bool> thrown = GameRun.Exceptions();
			Program.Run("tap LobbyEventReciever OnBuyItem 3002".Split(' '));
			// Tab 1: 10 jewels buy 1000 gold.
			LobbyEventReciever lobby = OpenShop(1);
			Program.Run("tap LobbyEventReciever OnBuyItem 3002".Split(' '));
			Assert.False(thrown() || LobbyManager.Instance.confirmWindow.gameObject.activeSelf);
			Buy(lobby, 2001);
			Assert.Equal(490, run.Account.money["jewel"]);
			Assert.Equal(67000, run.Account.money["gold"]);
			Assert.Equal(490, PlayerData.Instance.jewel.Value);
			Assert.Equal(67000, PlayerData.Instance.gold.Value);
			Assert.Equal(LobbyManager.Instance.Number2DotNumberStr(67000), LobbyManager.Instance.defaultWindow.showGoldLabel.text);

			// Tab 2: a chest for 1000 gold gives a weapon.
			int weapons = run.Account.weapons.Count;
			lobby.OnOpenShop(2);
			UnityPlayer.Run(1f);
			AssertListed(2);
			Buy(lobby, 3001);
			Assert.Equal(66000, run.Account.money["gold"]);
			Assert.Equal(weapons + 1, run.Account.weapons.Count);
			Assert.True(LobbyManager.Instance.scene_Shop.buyAnimationWindow.gameObject.activeSelf);
			Assert.Equal(66000, PlayerData.Instance.gold.Value);
			Assert.Equal(run.Account.weapons.Count, PlayerData.Instance.weaponDatas.Count);
		}
	}

	[Fact]
	public void TooLittleCurrencyBuysNothing()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = OpenShop(2);
			// The game's own check: 450 jewels asked, 500 held on the server but 400 in the game.
			PlayerData.Instance.jewel.Value = 400;
			Buy(lobby, 3003);
			Assert.Equal(500, run.Account.money["jewel"]);
			// The server's check: the game thinks 500 are held, the server has 40 left -> 701.
			PlayerData.Instance.jewel.Value = 500;
			run.Account.money["jewel"] = 40;
			int weapons = run.Account.weapons.Count, myWeapons = PlayerData.Instance.weaponDatas.Count;
			Buy(lobby, 3003);
			Assert.Equal(40, run.Account.money["jewel"]);
			Assert.Equal(weapons, run.Account.weapons.Count);
			Assert.Equal(500, PlayerData.Instance.jewel.Value);
			Assert.Equal(myWeapons, PlayerData.Instance.weaponDatas.Count);
		}
	}

	[Fact]
	public void AnInAppPurchaseEndsUnpaidAndOnlyAPaidReceiptHandsTheGoodsOut()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = OpenShop(0);
			Buy(lobby, 1001);
			// The store was asked and answered unpaid (the game logs its answer).
			Assert.Contains("purchaseFailedEvent", PlayerPrefs.GetString("logData"));
			Assert.Equal(500, run.Account.money["jewel"]);
			Assert.Equal(500, PlayerData.Instance.jewel.Value);

			// The store's answer after a paid purchase; the receipt check hands out 100 jewels once.
			GooglePurchase paid = new GooglePurchase { orderId = "order1", packageName = "game", productId = "jewel_100", purchaseState = GooglePurchase.GooglePurchaseState.Purchased, purchaseToken = "token1", signature = "sig" };
			CALVITIAAndroidPlugin.TestDeliverPurchase(paid);
			GameRun.Until(() => PlayerData.Instance.jewel.Value == 600);
			Assert.Equal(600, run.Account.money["jewel"]);
			CALVITIAAndroidPlugin.TestDeliverPurchase(paid);
			UnityPlayer.Run(2f);
			Assert.Equal(600, run.Account.money["jewel"]);
			Assert.Equal(600, PlayerData.Instance.jewel.Value);
		}
	}

	[Fact]
	public void TheGuerrillaShopSellsAnItemAndRefreshesItsList()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyManager.Instance.scene_Main.OnGoToGuerrillaShopScene();
			UnityPlayer.Run(1f);
			GuerrillaShopWindow shop = GuerrillaShopLobby.Instance.shopWindow;
			Assert.True(shop.gameObject.activeInHierarchy);
			Assert.Equal(GuerrillaShopManager.GetManager().GetItemListCount(), shop.itemList.Count);

			// Item 0 (one 101001) for the gold it shows; the server remembers it bought, as the list
			// shows after a relaunch.
			int id = shop.itemList[0].ItemData.itemId, have = run.Account.items.TryGetValue(id, out int n) ? n : 0, gold = 66000 - int.Parse(shop.itemList[0].itemCost.text);
			shop.OnClickItem(0);
			LobbyManager.Instance.confirmWindow.OnConfirm();
			UnityPlayer.Run(2f);
			Assert.Equal(gold, run.Account.money["gold"]);
			Assert.Equal(have + shop.itemList[0].ItemData.itemCount, run.Account.items[id]);
			Assert.Equal(gold, PlayerData.Instance.gold.Value);
			Assert.True(shop.itemList[0].ItemData.isBuy);
			run.Relaunch();
			GameRun.Until(() => GameRun.Live<TitleEventReceiver>().plzTouchObj.activeSelf);
			GameRun.Live<TitleEventReceiver>().OnStart();
			GameRun.Until(() => GameRun.Scene == "Lobby" && MainLobby.Instance != null);
			UnityPlayer.Run(1f);
			LobbyManager.Instance.scene_Main.OnGoToGuerrillaShopScene();
			UnityPlayer.Run(1f);
			shop = GuerrillaShopLobby.Instance.shopWindow;
			Assert.True(shop.itemList[0].ItemData.isBuy && shop.itemList[0].itemSoldOut.activeSelf);
			Assert.False(shop.itemList[1].ItemData.isBuy);

			// A refresh costs 50 jewels, then 100.
			shop.OnClickRefreshList();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			UnityPlayer.Run(2f);
			Assert.Equal(450, run.Account.money["jewel"]);
			Assert.Equal(450, PlayerData.Instance.jewel.Value);
			Assert.Equal("100", shop.refreshCost.text);
			// The third refresh is the last: the button and its cost go.
			Assert.True(shop.refreshCost.gameObject.activeInHierarchy);
			for (int i = 0; i < 2; i++)
			{
				shop.OnClickRefreshList();
				LobbyManager.Instance.confirmWindow.OnConfirm();
				UnityPlayer.Run(2f);
			}
			Assert.False(shop.refreshCost.gameObject.activeInHierarchy);
		}
	}
}
