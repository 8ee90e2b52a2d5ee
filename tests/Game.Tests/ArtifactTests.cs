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
			lobby.OnClickArtifact(targetIcon);
			lobby.OnClickArtifact(matIcon);
			Assert.Equal("100%", ArtifactLobby.Instance.artifactWindow.levelUpArtifactWindow.informLabel.text);
			int price = MagicDataManager.Instance.GetLevelUpPrice(1, 0);
			lobby.OnLetsLevelUpArtifact();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => !run.Account.magics.Any(m => (int)m["tableId"] == mat.magicTableId));
			UnityPlayer.Run(0.5f);
			Assert.Equal(1, (int)run.Account.magics.First(m => (int)m["tableId"] == target.magicTableId)["level"]);
			Assert.Equal(1, target.itemLevel);
			Assert.Equal(gold - price, run.Account.money["gold"]);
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
		}
	}
}
