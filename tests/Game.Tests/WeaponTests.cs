using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The weapon screen's jobs, from a returning player's start into the Lobby.
public class WeaponTests
{
	// Opens the weapon screen (its list filled from PlayerData) and returns the lobby's receiver.
	static LobbyEventReciever WeaponScreen()
	{
		LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
		lobby.OnGoToWeaponScene();
		UnityPlayer.Run(0.5f);
		return lobby;
	}

	static WeaponIconItem[] ListIcons()
	{
		return WeaponLobby.Instance.weaponWindow.inventoryGrid.GetComponentsInChildren<WeaponIconItem>();
	}

	[Fact]
	public void SellingAWeaponPaysItsPriceIntoTheAccountAndTheGoldLabel()
	{
		// An exp weapon (499: grade 7, as every weapon from 390 on) is sold.
		using (GameRun run = LobbyTests.ToLobby(a => a.weapons.Add(a.NewWeapon(499))))
		{
			LobbyEventReciever lobby = WeaponScreen();
			int weapons = run.Account.weapons.Count, gold = run.Account.money["gold"];
			lobby.OnShowSellWeaponTap(false);
			WeaponIconItem wii = ListIcons().First(w => w.weaponData.weaponId == 499);
			int tableId = wii.weaponData.weaponTableId;
			lobby.OnClickWeapon(wii);
			// Its slot's tap takes it back off; it is chosen again.
			WeaponLobby.Instance.weaponWindow.sellWeaponWindow.sellMatObjs[0].GetComponent<UIEventTrigger>().OnClick();
			lobby.OnClickWeapon(wii);
			int shown = int.Parse(WeaponLobby.Instance.weaponWindow.sellWeaponWindow.priceLabel.text);
			// on the sell button
			Assert.Equal(shown.ToString(), ((UILabel)WeaponLobby.Instance.weaponWindow.sellWeaponWindow.sellButtonWidgets[2]).text);
			lobby.OnWeaponSell();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.weapons.Count == weapons - 1);
			UnityPlayer.Run(0.5f);

			Assert.DoesNotContain(run.Account.weapons, w => (int)w["tableId"] == tableId);
			Assert.Equal(gold + shown, run.Account.money["gold"]);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.Equal(LobbyManager.Instance.Number2DotNumberStr(run.Account.money["gold"]), LobbyManager.Instance.defaultWindow.showGoldLabel.text);
			Assert.DoesNotContain(PlayerData.Instance.weaponDatas, w => w.weaponTableId == tableId);
			// Back (the sell window's exit) ends sell mode: the normal mode's buttons come back.
			LobbyManager.Instance.PopStage(false, false);
			Assert.True(WeaponLobby.Instance.weaponWindow.normalModeButtonNode.activeSelf);
		}
	}

	[Fact]
	public void EquippingAWeaponPutsItInTheAccountsSlot()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = WeaponScreen();
			WeaponIconItem wii = ListIcons().First();
			int tableId = wii.weaponData.weaponTableId;
			// the icon's own click
			wii.GetComponent<UIEventTrigger>().OnClick();
			lobby.OnEquipInWeaponInform();
			lobby.OnClickLinkWeapon(WeaponLobby.Instance.weaponWindow.selectWeaponWindow.weaponIconItems[2], 2);
			GameRun.Until(() => run.Account.weaponEquip[2] == tableId);
			UnityPlayer.Run(0.5f);
			Assert.Equal(tableId, PlayerData.Instance.weaponEquipData.wds[2].weaponTableId);
			Assert.DoesNotContain(ListIcons(), w => w.gameObject.activeSelf && w.weaponData == PlayerData.Instance.weaponEquipData.wds[2]);
		}
	}

	[Fact]
	public void LevellingUpAWeaponSpendsGoldAndTheMaterialForExp()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = WeaponScreen();
			lobby.OnShowLevelUpWeaponTap();
			WeaponIconItem[] icons = WeaponLobby.Instance.weaponWindow.levelUpWeaponWindow.grid.GetComponentsInChildren<WeaponIconItem>();
			// A level-1 first-grade weapon fed the level-1 second-grade one: the window previews
			// its exp and the level it reaches, and its gold.
			WeaponIconItem baseIcon = icons.First(w => w.weaponData.weaponId == 2), matIcon = icons.First(w => w.weaponData.weaponId == GameServer.Account.GradeBase[2]);
			WeaponData baseWd = baseIcon.weaponData, matWd = matIcon.weaponData;
			int gold = run.Account.money["gold"];
			lobby.OnClickWeapon(baseIcon);
			lobby.OnClickWeapon(matIcon);
			LevelUpWeaponWindow window = WeaponLobby.Instance.weaponWindow.levelUpWeaponWindow;
			string preview = window.showWeaponItem.levelLabel.text, addExp = window.totalAddExpLabel.text;
			int price = WeaponLobby.Instance.weaponWindow.resultPrice.Value;
			lobby.OnClickLevelUpWeapon();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => !run.Account.weapons.Any(w => (int)w["tableId"] == matWd.weaponTableId));
			UnityPlayer.Run(0.5f);
			Dictionary<string, object> after = run.Account.weapons.First(w => (int)w["tableId"] == baseWd.weaponTableId);
			Assert.Equal("+400", addExp);
			Assert.StartsWith("[00ff00]" + (int)after["level"] + "[sup]", preview);
			Assert.Equal(3, (int)after["level"]);
			Assert.Equal(gold - price, run.Account.money["gold"]);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.Equal((int)after["exp"], baseWd.exp);
			// Its exit button ends level-up mode.
			window.exitButton.OnClick();
			Assert.Equal(0, WeaponLobby.Instance.CurStage);
		}
	}

	[Fact]
	public void ChangingAWeaponsOptionSpendsAChangePass()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = WeaponScreen();
			WeaponData wd = ListIcons().First().weaponData;
			int passes = run.Account.items[(int)InventoryItemType.pass_ChangeWeaponStat];
			lobby.OnClickWeapon(ListIcons().First());
			UnityPlayer.Run(0.5f);
			WeaponInformWindow inform = WeaponLobby.Instance.weaponWindow.weaponInformWindow;
			inform.ShowChangeOptionWindow();
			inform.changeOptionWindow.LetsChangeOption();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.items[(int)InventoryItemType.pass_ChangeWeaponStat] == passes - 1);
			UnityPlayer.Run(1.5f);
			Assert.Equal((int[])run.Account.weapons.First(w => (int)w["tableId"] == wd.weaponTableId)["type"], wd.type);
			Assert.Equal(passes - 1, PlayerData.Instance.invenItemDatas.First(i => i.itemId == (int)InventoryItemType.pass_ChangeWeaponStat).ItemCount);
			Assert.False(inform.changeOptionWindow.gameObject.activeSelf);
		}
	}

	// The compose chart's first tab (grade 2) has a row for each of the grade's 8 weapons, its
	// recipe's result first, then its materials (10 from 0 and 1); grading those two up makes 10.
	[Fact]
	public void GradingUpTwoMaxLevelWeaponsMakesTheRecipesResult()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = WeaponScreen();
			lobby.OnShowWeaponComposeChart();
			UnityPlayer.Run(0.2f);
			WeaponCCBItem[] rows = WeaponLobby.Instance.weaponWindow.weaponComposeChartWindow.udp2.gridObj.GetComponentsInChildren<WeaponCCBItem>();
			Assert.Equal(Enumerable.Range(10, 8), rows.Select(r => r.resultItem.myId));
			Assert.Equal(new[] { 0, 1 }, rows[0].matItems.Where(m => m.gameObject.activeSelf).Select(m => m.myId));
			lobby.OnShutDownWeaponComposeChart();
			lobby.OnShowGradeUpWeaponTap();
			UnityPlayer.Run(0.2f);
			WeaponIconItem[] icons = WeaponLobby.Instance.weaponWindow.gradeUpWeaponWindow.grid.GetComponentsInChildren<WeaponIconItem>();
			WeaponIconItem baseIcon = icons.First(w => w.weaponData.weaponId == 0), matIcon = icons.First(w => w.weaponData.weaponId == 1);
			int baseId = baseIcon.weaponData.weaponTableId, matId = matIcon.weaponData.weaponTableId, gold = run.Account.money["gold"];
			lobby.OnClickWeapon(baseIcon);
			lobby.OnClickWeapon(matIcon);
			// The gold the window shows is taken.
			int price = int.Parse(WeaponLobby.Instance.weaponWindow.gradeUpWeaponWindow.showCostItem.priceLabel.text.Replace(",", ""));
			lobby.OnRealGradeUpWeapon(0);
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.weapons.Any(w => (int)w["weaponId"] == 10 && (int)w["tableId"] > matId));
			UnityPlayer.Run(0.5f);
			Assert.DoesNotContain(run.Account.weapons, w => (int)w["tableId"] == baseId || (int)w["tableId"] == matId);
			Assert.DoesNotContain(PlayerData.Instance.weaponDatas, w => w.weaponTableId == baseId || w.weaponTableId == matId);
			Assert.Equal(run.Account.weapons.Count, PlayerData.Instance.weaponDatas.Count);
			Assert.Equal(gold - price, run.Account.money["gold"]);
			Assert.Equal(gold - price, PlayerData.Instance.gold.Value);
		}
	}

	[Fact]
	public void TranscendingAMaxLevelRedWeaponSpendsItsPriceAndTheMaterial()
	{
		// The returning player's two red (grade-6) weapons at their max level, 40; from transcend 0
		// the game's table gives 1000 of 1000 points, a sure success, for 50000 gold, which the
		// account holds without buying gold.
		using (GameRun run = LobbyTests.Login())
		{
			LobbyEventReciever lobby = WeaponScreen();
			lobby.OnShowTranscendWeaponTap();
			UnityPlayer.Run(0.2f);
			TranscendWeaponWindow tw = WeaponLobby.Instance.weaponWindow.transcendWindow;
			WeaponData baseWd = Tap(tw, 0), matWd = Tap(tw, 1);
			Assert.Equal("100%", tw.percentLabel.text);
			tw.OnLetsDescend();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.weapons.Count(w => (int)w["weaponId"] == 300) == 1);
			UnityPlayer.Run(0.5f);
			Assert.Equal(1, (int)run.Account.weapons.First(w => (int)w["tableId"] == baseWd.weaponTableId)["transcend"]);
			Assert.Equal(16000, run.Account.money["gold"]);
			Assert.Equal(16000, PlayerData.Instance.gold.Value);
			Assert.Equal(1, baseWd.transcendCount);
			Assert.DoesNotContain(matWd, PlayerData.Instance.weaponDatas);

			// Closed, it gives its list's icons (kept as the list is filled again) their clicks back.
			System.Func<bool> thrown = GameRun.Exceptions();
			lobby.OnShutdownTranscendWeaponTap();
			Assert.False(tw.gameObject.activeSelf);
			Assert.False(thrown());
		}
	}

	// Each set button chooses its weapon set; the weapon set ability (23) adds set C's, which its
	// release (the ability slots' reset) takes off again, set C chosen falling back to set A.
	[Fact]
	public void TheSetButtonsChooseTheirSetAndTheWeaponSetAbilityAddsSetC()
	{
		using (GameRun run = LobbyTests.ToLobby(a => a.abillity[1] |= 1L << 23))
		{
			System.Func<bool> thrown = GameRun.Exceptions();
			AbillityWindow window = Abilities();
			window.UpdateABInform(23);
			window.OnLetsEquip();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => (run.Account.abillity[3] & 1L << 23) != 0);
			UnityPlayer.Run(2f);
			LobbyManager.Instance.PopStage(false, false);
			WeaponScreen();
			List<UISprite> sets = WeaponLobby.Instance.weaponWindow.setButtons;
			Assert.Equal(3, sets.Count);
			foreach (int i in new[] { 1, 2 })
			{
				sets[i].GetComponentInParent<UIEventTrigger>().OnClick();
				GameRun.Until(() => run.Account.weaponGroup == i);
			}
			Assert.False(sets[2].GetComponentInParent<BoxCollider>().enabled);
			Assert.True(sets[1].GetComponentInParent<BoxCollider>().enabled);

			LobbyManager.Instance.PopStage(false, false);
			Abilities().OnResetSlot();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.abillity[3] == 0);
			UnityPlayer.Run(2f);
			LobbyManager.Instance.PopStage(false, false);
			WeaponScreen();
			Assert.Equal(2, WeaponLobby.Instance.weaponWindow.setButtonNode.GetComponentsInChildren<UIEventTrigger>().Length);
			Assert.Equal(0, run.Account.weaponGroup);
			sets[1].GetComponentInParent<UIEventTrigger>().OnClick();
			GameRun.Until(() => run.Account.weaponGroup == 1);
			Assert.False(thrown());
		}
	}

	static AbillityWindow Abilities()
	{
		LobbyManager.Instance.scene_Main.OnGoToAbillityScene();
		UnityPlayer.Run(0.5f);
		return AbillityLobby.Instance.abillityWindow;
	}

	// The returning player's red weapon (level 40) equipped: in a stage its bonus of level 10
	// (WP_ExpandMaxCharacCount) lets the field hold that many more units.
	[Fact]
	public void AnEquippedWeaponsBonusActsInAStage()
	{
		using (GameRun run = LobbyTests.ToLobby(a => a.weaponEquip[0] = (int)a.weapons.First(w => (int)w["weaponId"] == 300)["tableId"]))
		{
			PlayManager pm = PlayTests.Play(PlayTests.PlainStage);
			WP_ExpandMaxCharacCount bonus = Resources.Load<GameObject>("Weapons/Prefabs/300").GetComponent<WP_ExpandMaxCharacCount>();
			Assert.Equal(pm.baseStartMaxCharacExistCount.Value + bonus.amount, pm.MaxCharacExistCount);
		}
	}

	// Weapon 10 (grade 2, max level 10) carries WP_AccelShootObj, unlocked at level 10: equipped
	// at level 1 its projectile acceleration stays off in a stage, at level 10 it is on.
	[Theory]
	[InlineData(1, false)]
	[InlineData(10, true)]
	public void AWeaponsBonusBelowItsUnlockLevelDoesNotActInAStage(int level, bool acts)
	{
		using (GameRun run = LobbyTests.ToLobby(a =>
		{
			Dictionary<string, object> wd = a.weapons.First(w => (int)w["weaponId"] == 10);
			wd["level"] = level;
			a.weaponEquip[0] = (int)wd["tableId"];
		}))
		{
			PlayManager pm = PlayTests.Play(PlayTests.PlainStage);
			// Unset (the play manager's default, 0) below the level; from it accelPercent 10 plus
			// the first stat row's 10 * 40 steps of 0.001 percent, as a fraction: 0.104.
			Assert.Equal(acts ? 0.104f : 0f, pm.item_shootObjAccelPercent?.Value ?? 0f, 3);
		}
	}

	// Taps the transcend list's icon at idx (as its click trigger calls the window).
	static WeaponData Tap(TranscendWeaponWindow tw, int idx)
	{
		WeaponIconItem icon = tw.grid.GetComponentsInChildren<WeaponIconItem>()[idx];
		WeaponData wd = icon.weaponData;
		EventDelegate.Execute(icon.GetComponent<UIEventTrigger>().onClick);
		return wd;
	}
}
