using System.Linq;
using UnityEngine;
using Xunit;

// The ability screen, from a returning player's start into the Lobby.
public class AbilityTests
{
	[Fact]
	public void EquippingAnAbilityPutsItInAnOpenSlot()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyManager.Instance.scene_Main.OnGoToAbillityScene();
			UnityPlayer.Run(0.5f);
			AbillityWindow window = AbillityLobby.Instance.abillityWindow;
			AbillityItem item = window.udp2.gridObj.GetComponentsInChildren<AbillityItem>().First(ai => ai.id == 0);
			item.OnMyClick();
			Assert.Equal(Localization.Get("@AbilityEquip"), window.statusLabel.text);
			window.OnLetsEquip();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => (run.Account.abillity[3] & 1L) != 0);
			UnityPlayer.Run(0.5f);
			Assert.Contains(0, PlayerData.Instance.abillityData.usingAbillityIds);
			Assert.DoesNotContain(window.udp2.gridObj.GetComponentsInChildren<AbillityItem>(), ai => ai.id == 0);

			// One the account doesn't own is refused (701) and stays off.
			window.UpdateABInform(5);
			window.OnLetsEquip();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			UnityPlayer.Run(1f);
			Assert.Equal(1L, run.Account.abillity[3]);
			Assert.DoesNotContain(5, PlayerData.Instance.abillityData.usingAbillityIds);

			// The reset takes the jewels the window shows and empties the slots.
			int jewel = run.Account.money["jewel"], price = int.Parse(window.resetPriceLabel.text);
			window.OnResetSlot();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.abillity[3] == 0);
			UnityPlayer.Run(0.5f);
			Assert.Equal(jewel - price, run.Account.money["jewel"]);
			Assert.Equal(jewel - price, PlayerData.Instance.jewel.Value);
			Assert.DoesNotContain(0, PlayerData.Instance.abillityData.usingAbillityIds);

			// A locked slot with no condition (4) is for sale: its window lists its materials.
			AbillityItem slot = window.slotTf.GetComponentsInChildren<AbillityItem>().First(s => s.nameLabel.text == Localization.Get("@AbilityBuyO"));
			slot.OnMyClick();
			Assert.True(window.openSlotWindow.gameObject.activeSelf);
			Assert.Equal(Localization.Get("@OpenAbility"), window.openSlotWindow.label_Status.text);
		}
	}
}
