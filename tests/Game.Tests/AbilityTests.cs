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
			// Slot 1 asks a level the account lacks: no window; slot 5 opens at the price its window
			// shows (the game's table).
			AbillityItem[] slots = window.slotTf.GetComponentsInChildren<AbillityItem>();
			slots[1].OnMyClick();
			Assert.Equal(Localization.Get("@AbilityBuyX"), slots[1].nameLabel.text);
			Assert.False(window.openSlotWindow.gameObject.activeSelf);
			slots[5].OnMyClick();
			int jewels = run.Account.money["jewel"], shown = int.Parse(window.openSlotWindow.GetComponentInChildren<RewardItem>().rewardAmoutLabel.text.Split('/')[1]);
			window.openSlotWindow.OnLetsStartLevelUp();
			GameRun.Until(() => (run.Account.abillity[0] & 1L << 5) != 0);
			UnityPlayer.Run(0.5f);
			Assert.Equal(jewels - shown, run.Account.money["jewel"]);
			AbillityItem item = window.udp2.gridObj.GetComponentsInChildren<AbillityItem>().First(ai => ai.id == 0);
			item.OnMyClick();
			Assert.Equal(Localization.Get("@AbilityEquip"), window.statusLabel.text);
			window.OnLetsEquip();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => (run.Account.abillity[3] & 1L) != 0);
			UnityPlayer.Run(0.5f);
			Assert.Contains(0, PlayerData.Instance.abillityData.usingAbillityIds);
			Assert.DoesNotContain(window.udp2.gridObj.GetComponentsInChildren<AbillityItem>(), ai => ai.id == 0);
			Assert.Equal(new[] { 1, 2, 3 }, PlayerData.Instance.abillityData.cantUnlockSlots.Take(3));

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
