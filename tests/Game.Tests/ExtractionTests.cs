using System.Linq;
using UnityEngine;
using Xunit;

// Extraction (an item into powder) from the weapon screen's inform window, from a returning
// player's start into the Lobby.
public class ExtractionTests
{
	[Fact]
	public void ExtractingAWeaponTurnsItIntoPowder()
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
			window.LetsExtraction();
			GameRun.Until(() => !run.Account.weapons.Any(w => (int)w["tableId"] == wd.weaponTableId));
			UnityPlayer.Run(0.5f);
			Assert.True(run.Account.money["powder"] > powder);
			Assert.Equal(run.Account.money["powder"], PlayerData.Instance.powder.Value);
			Assert.DoesNotContain(wd, PlayerData.Instance.weaponDatas);
			Assert.True(window.successGetPowderWindow.gameObject.activeSelf);
			Assert.False(window.gameObject.activeSelf);
		}
	}
}
