using System.Linq;
using UnityEngine;
using Xunit;

// The artifact screen's jobs (artifacts and mana), from a returning player's start into the Lobby.
public class ArtifactTests
{
	static LobbyEventReciever ArtifactScreen()
	{
		LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
		lobby.OnGoToArtifactScene();
		UnityPlayer.Run(0.5f);
		return lobby;
	}

	static ArtifactItem[] Icons(UIGrid grid)
	{
		return grid.GetComponentsInChildren<ArtifactItem>().Where(ai => ai.myMagicData != null).ToArray();
	}

	// Puts the first two icons in the window's slots, presses its button (lets) and confirms: the
	// second is spent.
	static void Combine(GameRun run, LobbyEventReciever lobby, ArtifactItem[] icons, System.Action lets)
	{
		MagicData mat = icons[1].myMagicData;
		lobby.OnClickArtifact(icons[0]);
		lobby.OnClickArtifact(icons[1]);
		lets();
		LobbyManager.Instance.confirmWindow.OnConfirm();
		GameRun.Until(() => !run.Account.magics.Any(m => (int)m["tableId"] == mat.magicTableId));
		UnityPlayer.Run(0.5f);
	}

	[Fact]
	public void LevellingUpAnArtifactSpendsGoldAndTheMaterial()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = ArtifactScreen();
			lobby.OnLevelUpArtifact();
			UnityPlayer.Run(0.2f);
			ArtifactItem[] icons = Icons(ArtifactLobby.Instance.artifactWindow.levelUpArtifactWindow.grid);
			// Two level-0 first-grade artifacts: the material's exp is all the target needs, the
			// window shows a sure chance and the gold of its level.
			ArtifactItem targetIcon = icons.First(ai => ai.myMagicData.itemId == 0), matIcon = icons.First(ai => ai.myMagicData.itemId == 1);
			MagicData target = targetIcon.myMagicData, mat = matIcon.myMagicData;
			int gold = run.Account.money["gold"];
			int price = MagicDataManager.Instance.GetLevelUpPrice(1, 0);
			Combine(run, lobby, new[] { targetIcon, matIcon }, () =>
			{
				Assert.Equal("100%", ArtifactLobby.Instance.artifactWindow.levelUpArtifactWindow.informLabel.text);
				// the window's own button
				ArtifactLobby.Instance.artifactWindow.levelUpArtifactWindow.levelUpButtonWidgets[0].transform.parent.GetComponent<UIEventTrigger>().OnClick();
			});
			Assert.Equal(1, (int)run.Account.magics.First(m => (int)m["tableId"] == target.magicTableId)["level"]);
			Assert.Equal(1, target.itemLevel);
			Assert.Equal(gold - price, run.Account.money["gold"]);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.DoesNotContain(mat, PlayerData.Instance.magicDatas);
			// Its exit button ends level-up mode.
			ArtifactLobby.Instance.artifactWindow.levelUpArtifactWindow.exitButton.OnClick();
			Assert.Equal(0, ArtifactLobby.Instance.CurStage);
		}
	}

	[Fact]
	public void GradingUpTwoArtifactsAtTheirMaxLevelMakesTheNextGradeForGold()
	{
		// The account's two first-grade artifacts at their max level.
		using (GameRun run = LobbyTests.ToLobby(a => a.magics.ForEach(m => m["level"] = MagicDataManager.Instance.GetMagicMaxLevel())))
		{
			LobbyEventReciever lobby = ArtifactScreen();
			lobby.OnGradeUpArtifact();
			UnityPlayer.Run(0.2f);
			ArtifactItem[] icons = Icons(ArtifactLobby.Instance.artifactWindow.gradeUpArtifactWindow.grid);
			MagicData target = icons[0].myMagicData, mat = icons[1].myMagicData;
			int itemId = target.itemId, gold = run.Account.money["gold"];
			Combine(run, lobby, icons, ArtifactLobby.Instance.artifactWindow.gradeUpArtifactWindow.gradeUpButtonWidgets[0].transform.parent.GetComponent<UIEventTrigger>().OnClick);
			Assert.Equal(itemId + 100, (int)run.Account.magics.First(m => (int)m["tableId"] == target.magicTableId)["itemId"]);
			Assert.Equal(itemId + 100, target.itemId);
			Assert.Equal(gold - MagicDataManager.Instance.GetGradeUpPrice(1), run.Account.money["gold"]);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.DoesNotContain(mat, PlayerData.Instance.magicDatas);
		}
	}

	[Fact]
	public void SellingAnArtifactPaysGold()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = ArtifactScreen();
			lobby.OnSellArtifact(false);
			UnityPlayer.Run(0.2f);
			ArtifactItem icon = Icons(ArtifactLobby.Instance.artifactWindow.inventoryGrid)[0];
			MagicData md = icon.myMagicData;
			int gold = run.Account.money["gold"];
			lobby.OnClickArtifact(icon);
			// The price the sell window shows is paid.
			int shown = int.Parse(ArtifactLobby.Instance.artifactWindow.sellArtifactWindow.priceLabel.text);
			// on the sell button
			Assert.Equal(shown.ToString(), ((UILabel)ArtifactLobby.Instance.artifactWindow.sellArtifactWindow.sellButtonWidgets[2]).text);
			lobby.OnLetsSellArtifact();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => !run.Account.magics.Any(m => (int)m["tableId"] == md.magicTableId));
			UnityPlayer.Run(0.5f);
			Assert.Equal(gold + shown, run.Account.money["gold"]);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.DoesNotContain(md, PlayerData.Instance.magicDatas);

			// Extraction pays powder within the range the window shows, and no gold.
			lobby.OnSellArtifact(true);
			UnityPlayer.Run(0.2f);
			icon = Icons(ArtifactLobby.Instance.artifactWindow.inventoryGrid)[0];
			md = icon.myMagicData;
			int powder = run.Account.money["powder"];
			gold = run.Account.money["gold"];
			lobby.OnClickArtifact(icon);
			int[] range = ArtifactLobby.Instance.artifactWindow.sellArtifactWindow.priceLabel.text.Split('~').Select(int.Parse).ToArray();
			lobby.OnLetsSellArtifact();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => !run.Account.magics.Any(m => (int)m["tableId"] == md.magicTableId));
			UnityPlayer.Run(0.5f);
			Assert.InRange(run.Account.money["powder"] - powder, range[0], range[1]);
			Assert.Equal(gold, run.Account.money["gold"]);
			Assert.Equal(run.Account.money["powder"], PlayerData.Instance.powder.Value);
		}
	}

	// An artifact equipped in another group's slot (4, the second group's) sells like any other,
	// and that slot is emptied.
	[Fact]
	public void SellingAnArtifactEquippedInAnotherGroupEmptiesItsSlot()
	{
		int tableId = 0;
		using (GameRun run = LobbyTests.ToLobby(a => a.magicEquip[4] = tableId = (int)a.magics[0]["tableId"]))
		{
			LobbyEventReciever lobby = ArtifactScreen();
			lobby.OnSellArtifact(false);
			UnityPlayer.Run(0.2f);
			lobby.OnClickArtifact(Icons(ArtifactLobby.Instance.artifactWindow.inventoryGrid).First(ai => ai.myMagicData.magicTableId == tableId));
			lobby.OnLetsSellArtifact();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => !run.Account.magics.Any(m => (int)m["tableId"] == tableId));
			UnityPlayer.Run(0.5f);
			Assert.Equal(-1, run.Account.magicEquip[4]);
			Assert.Null(PlayerData.Instance.magicEquipData.mds[4]);
		}
	}

	[Fact]
	public void UpgradingManaSpendsItsPriceForALevel()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = ArtifactScreen();
			int level = run.Account.manaLevel, gold = run.Account.money["gold"], price = MagicDataManager.Instance.GetManaLevelUpPrice();
			lobby.UpgradeMana();
			GameRun.Until(() => run.Account.manaLevel == level + 1);
			UnityPlayer.Run(0.5f);
			Assert.Equal(gold - price, run.Account.money["gold"]);
			Assert.Equal(level + 1, PlayerData.Instance.manaLevel.Value);
			Assert.Equal(gold - price, PlayerData.Instance.gold.Value);
			// The screen shows the new level and the next level's price.
			ArtifactWindow window = ArtifactLobby.Instance.artifactWindow;
			Assert.Equal(Localization.Get("@Level.") + (level + 1), window.levelSprite.text);
			Assert.Equal(MagicDataManager.Instance.GetManaLevelUpPrice().ToString(), window.levelUpPriceLabel.text);
		}
	}

	// An equipped artifact in a stage: a touch on its slot (pressed and released) fires its skill
	// for its mana once it is charged; artifact 1 trades the stage's soul for a dark soul.
	[Fact]
	public void AnEquippedArtifactTouchedInAStageSpendsItsManaOnItsSkill()
	{
		using (GameRun run = LobbyTests.ToLobby(a => a.magicEquip[0] = (int)a.magics.First(m => (int)m["itemId"] == 1)["tableId"]))
		{
			PlayManager pm = PlayTests.Play(PlayTests.PlainStage);
			ArtifactSkillBase artifact = pm.artifactSkillBases[0];
			Assert.IsType<AF_ActiveTradeGoldToJewel>(artifact);
			GameRun.Until(() => artifact.isCanFire && !artifact.isEmptyMana && pm.Soul >= 10);
			int mana = ManaManager.Instance.Mana, soul = pm.Soul, darkSoul = pm.DarkSoul;
			Input.touches = new[] { new Touch { position = pm.UICam.WorldToScreenPoint(artifact.transform.position) } };
			UnityPlayer.Frame();
			Input.touches = new Touch[0];
			UnityPlayer.Frame();
			Assert.Equal(mana - artifact.ResultNeedManaAmount, ManaManager.Instance.Mana);
			Assert.Equal(soul - 10, pm.Soul);
			Assert.Equal(darkSoul + 1, pm.DarkSoul);
			Assert.False(artifact.isCanFire);
		}
	}
}
