using System.Linq;
using UnityEngine;
using Xunit;

// The character screen and book, from a returning player's start into the Lobby.
public class CharacterTests
{
	[Fact]
	public void BuyingACharacterSpendsItsPriceAndShowsItInTheBook()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			lobby.OnGoToCharacScene();
			UnityPlayer.Run(0.5f);
			// the first grade-2 character not owned, nor the one after it
			int characId = Enumerable.Range(GameServer.Account.GradeBase[2], GameServer.Account.Jobs).First(id => !run.Account.characs.ContainsKey(id) && !run.Account.characs.ContainsKey(id + 1));
			int gold = run.Account.money["gold"], price = GameManager.Instance.GetCharacBuyPrice(characId)[0];
			Assert.False(run.Account.characs.ContainsKey(characId));
			CharacLobby.Instance.TryBuyCharacter(0, characId);
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.characs.ContainsKey(characId));
			GameRun.Until(() => CharacBookLobby.Instance.characInformWindow.gameObject.activeSelf);

			Assert.Equal(gold - price, run.Account.money["gold"]);
			Assert.Equal(run.Account.money["gold"], PlayerData.Instance.gold.Value);
			Assert.True(GameManager.Instance.characterInform[characId].EvolveExp >= 10);
			Assert.Equal(characId, CharacBookLobby.Instance.lastShowedCharacId);

			// The second price is in jewels (the game reads its marker): those jewels are taken.
			int other = characId + 1, jewel = run.Account.money["jewel"], jewels = GameManager.Instance.GetCharacBuyPrice(other)[1] - 100000000;
			CharacLobby.Instance.TryBuyCharacter(1, other);
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.characs.ContainsKey(other));
			UnityPlayer.Run(0.5f);
			Assert.InRange(jewels, 1, jewel);
			Assert.Equal(jewel - jewels, run.Account.money["jewel"]);
			Assert.Equal(gold - price, run.Account.money["gold"]);
			Assert.Equal(jewel - jewels, PlayerData.Instance.jewel.Value);
		}
	}

	// Too little gold for a second character: the confirm says so and nothing is bought; an owned
	// character is not offered again.
	[Fact]
	public void ACharacterIsNotBoughtWithTooLittleGoldOrTwice()
	{
		using (GameRun run = LobbyTests.ToLobby(a => a.money["gold"] = 10000))
		{
			GameRun.Live<LobbyEventReciever>().OnGoToCharacScene();
			UnityPlayer.Run(0.5f);
			int first = GameServer.Account.GradeBase[6], second = first + 1;
			CharacLobby.Instance.TryBuyCharacter(0, first);
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.characs.ContainsKey(first));
			UnityPlayer.Run(0.5f);
			int gold = run.Account.money["gold"];
			Assert.True(gold < GameManager.Instance.GetCharacBuyPrice(second)[0]);

			CharacLobby.Instance.TryBuyCharacter(0, second);
			LobbyManager.Instance.confirmWindow.OnConfirm();
			UnityPlayer.Run(1f);
			Assert.False(run.Account.characs.ContainsKey(second));
			Assert.Equal(gold, run.Account.money["gold"]);
			Assert.Equal(gold, PlayerData.Instance.gold.Value);
			Assert.EndsWith(Localization.Get("@IsNotEnough"), LobbyManager.Instance.PopUpObj.GetComponent<PopUpItem>().label.text);

			CharacLobby.Instance.TryBuyCharacter(0, first);
			Assert.False(LobbyManager.Instance.confirmWindow.gameObject.activeSelf);
		}
	}

	// From the character screen's icon of 61 (stage 1 gives it; outside the server's grade-3
	// range, 50-57) into the book's inform window, whose special exp stone window spends a pass
	// for 50 exp.
	[Fact]
	public void AnExpStoneInTheBookAddsExpForAPass()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			lobby.OnGoToCharacScene();
			UnityPlayer.Run(0.5f);
			lobby.OnCharacTap(true, 61 % GameServer.Account.Jobs, CharacLobby.Instance.characWindow.taps[61 % GameServer.Account.Jobs].transform);
			CharacIconItem icon = CharacLobby.Instance.characWindow.udp2.GetComponentsInChildren<CharacIconItem>().First(c => c.characId == 61);
			int characId = icon.characId, exp = run.Account.characs[characId], passes = run.Account.items[100004];
			lobby.OnClickCharac(null, icon);
			GameRun.Until(() => CharacBookLobby.Instance.characInformWindow.gameObject.activeSelf);
			SpecialExpStoneWindow stone = Resources.FindObjectsOfTypeAll(typeof(SpecialExpStoneWindow)).Cast<SpecialExpStoneWindow>().First();
			Assert.True(stone.button_Use.activeSelf);
			stone.OnShowUseWindow();
			stone.OnUsePass();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.characs[characId] == exp + 50);
			UnityPlayer.Run(0.5f);
			Assert.Equal(passes - 1, run.Account.items[100004]);
			Assert.Equal(exp + 50, GameManager.Instance.characterInform[characId].EvolveExp);
			Assert.Equal(passes - 1, PlayerData.Instance.invenItemDatas.First(i => i.itemId == 100004).ItemCount);

			// Every character's inform window opens and closes (its skills hook the window's
			// character's attack and the buff particles), with no exception logged.
			System.Func<bool> thrown = GameRun.Exceptions();
			for (int tab = 0; tab < GameServer.Account.Jobs; tab++)
			{
				lobby.OnCharacTap(true, tab, CharacLobby.Instance.characWindow.taps[tab].transform);
				foreach (CharacIconItem each in CharacLobby.Instance.characWindow.udp2.GetComponentsInChildren<CharacIconItem>())
				{
					CharacBookLobby.Instance.ShutDownCharacInform();
					Assert.False(CharacBookLobby.Instance.characInformWindow.gameObject.activeSelf);
					lobby.OnClickCharac(null, each);
					GameRun.Until(() => CharacBookLobby.Instance.characInformWindow.gameObject.activeSelf, 2);
					UnityPlayer.Run(0.1f);
				}
			}
			Assert.False(thrown());
		}
	}
}
