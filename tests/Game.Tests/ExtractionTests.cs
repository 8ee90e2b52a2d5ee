using System.Linq;
using UnityEngine;
using Xunit;

// Extraction (an item into powder) and selling from the weapon screen's inform window, from a
// returning player's start into the Lobby: the server pays what the window shows.
public class ExtractionTests
{
	[Fact]
	public void ExtractingAWeaponTurnsItIntoPowderAndSellingOneIntoGold()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			lobby.OnGoToWeaponScene();
			UnityPlayer.Run(0.5f);
			WeaponIconItem wii = WeaponLobby.Instance.weaponWindow.inventoryGrid.GetComponentsInChildren<WeaponIconItem>().First();
			WeaponData wd = wii.weaponData;
			int powder = run.Account.money["powder"];
			lobby.OnClickWeapon(wii);
			lobby.OnOpenExtractionWindow(true);
			ExtractionWindow window = LobbyManager.Instance.exctractionWindow;
			Assert.True(window.gameObject.activeSelf);
			Assert.False(window.successGetPowderWindow.gameObject.activeInHierarchy);
			int[] range = window.powderCountLabel.text.Split(" ~ ").Select(int.Parse).ToArray();
			window.LetsExtraction();
			GameRun.Until(() => !run.Account.weapons.Any(w => (int)w["tableId"] == wd.weaponTableId));
			UnityPlayer.Run(0.5f);
			Assert.InRange(run.Account.money["powder"] - powder, range[0], range[1]);
			Assert.Equal(run.Account.money["powder"], PlayerData.Instance.powder.Value);
			Assert.DoesNotContain(wd, PlayerData.Instance.weaponDatas);
			// Its popup, over the window it closed, shows the powder got.
			Assert.True(window.successGetPowderWindow.gameObject.activeInHierarchy);
			Assert.Equal(string.Format(Localization.Get("@SomePowder"), run.Account.money["powder"] - powder), window.successGetPowderWindow.nameLabel.text);
			Assert.False(window.gameObject.activeSelf);

			// Selling the next one pays the price the window shows.
			wii = WeaponLobby.Instance.weaponWindow.inventoryGrid.GetComponentsInChildren<WeaponIconItem>().First();
			wd = wii.weaponData;
			int gold = run.Account.money["gold"];
			lobby.OnClickWeapon(wii);
			lobby.OnOpenExtractionWindow(false);
			int price = int.Parse(window.powderCountLabel.text);
			window.LetsSell();
			GameRun.Until(() => !run.Account.weapons.Any(w => (int)w["tableId"] == wd.weaponTableId));
			UnityPlayer.Run(0.5f);
			Assert.Equal(gold + price, run.Account.money["gold"]);
			Assert.Equal(gold + price, PlayerData.Instance.gold.Value);
		}
	}
}
