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
			MagicData target = icons[0].myMagicData, mat = icons[1].myMagicData;
			int gold = run.Account.money["gold"];
			lobby.OnClickArtifact(icons[0]);
			lobby.OnClickArtifact(icons[1]);
			lobby.OnLetsLevelUpArtifact();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => !run.Account.magics.Any(m => (int)m["tableId"] == mat.magicTableId));
			UnityPlayer.Run(0.5f);
			Assert.Equal(1, (int)run.Account.magics.First(m => (int)m["tableId"] == target.magicTableId)["level"]);
			Assert.Equal(1, target.itemLevel);
			Assert.True(run.Account.money["gold"] < gold);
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
			lobby.OnLetsSellArtifact();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => !run.Account.magics.Any(m => (int)m["tableId"] == md.magicTableId));
			UnityPlayer.Run(0.5f);
			Assert.True(run.Account.money["gold"] > gold);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.DoesNotContain(md, PlayerData.Instance.magicDatas);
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
}
