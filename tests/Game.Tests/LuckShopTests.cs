using System.Linq;
using UnityEngine;
using Xunit;

// The battle's shops, bought with the skill points' perks: the luck shop (the gambler's last
// button) and the secret shop (a shop of its own on the field), paid with the start soul perk.
public class LuckShopTests
{
	// In the Lobby, the skill point screen's shop perk (a point) and start soul (5 points, 5000
	// soul) are learnt, then a stage with no tutorial is started.
	internal static PlayManager PlayWith(GameRun run, int shopSkill)
	{
		LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
		lobby.OnGoToSkillPointScene();
		UnityPlayer.Run(0.5f);
		SkillPointWindow window = SkillPointLobby.Instance.skillPointWindow;
		window.OnTap(true, 0, window.transform.Find("Tap0"));
		UnityPlayer.Run(0.2f);
		foreach (int[] skill in new[] { new[] { shopSkill, 1 }, new[] { 4, 5 } })
		{
			lobby.OnClickSkillPointIcon(window.udp2.gridObj.GetComponentsInChildren<SkillItem>().First(s => s.skillPointBase.id == skill[0]));
			lobby.OnUpgradeSkill(skill[1]);
			GameRun.Until(() => PlayerData.Instance.skillLevels.ContainsKey(skill[0]));
		}
		lobby.OnGoToMainScene();
		UnityPlayer.Run(0.5f);
		PlayTests.Play(PlayTests.PlainStage);
		return PlayManager.Instance;
	}

	// A tap on a shop on the field, then its button idx (a moment after the last one).
	static void Buy(PlayManager pm, Character shop, int idx)
	{
		UnityPlayer.Run(0.5f);
		PlayTests.Tap(pm, shop);
		GameRun.Until(() => shop.IsCanCompose[idx], 2);
		GameRun.Live<UIEventReceiver>().OnCompose(PlayTests.Button(idx));
	}

	// The luck shop: a luck card for 3000 soul, whose bonus is kept and whose price then rises by
	// 500.
	[Fact]
	public void ALuckCardIsBoughtWithSoul()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			PlayManager pm = PlayWith(run, 2);
			Assert.Equal(5000, pm.Soul);
			Buy(pm, pm.gamblerTf.GetComponent<Character>(), 7);
			Assert.Equal(2000, pm.Soul);
			GameRun.Live<ShowLuckCardItem>(); // the card is shown
			Assert.Equal(3500, ComposeChartManager.Instance.composeChart[450][7][2]);
			Assert.Single(Enumerable.Range(651, 12), id => LuckShopManager.Instance.GetEffectValue(id) != "0");
		}
	}

	// The secret shop: its three offers and its reroll (500 soul); an offer bought with soul
	// starts its crafting and the slot gets a new offer.
	[Fact]
	public void TheSecretShopSellsAnItemForSoul()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			PlayManager pm = PlayWith(run, 3);
			Character shop = Object.FindObjectsOfType(typeof(Character)).Cast<Character>().First(c => c.id == 453);
			int[][] offers = ComposeChartManager.Instance.composeChart[453];
			Assert.Equal(new[] { 500, 497, 500, 696 }, offers[3]);
			Buy(pm, shop, 3);
			Assert.Equal(4500, pm.Soul);
			// The first offer paid in soul that the soul left pays for (rerolled until there is one).
			int slot;
			while ((slot = Enumerable.Range(0, 3).FirstOrDefault(i => offers[i][1] == 497 && offers[i][2] <= pm.Soul && offers[i][0] != 511, -1)) < 0 && pm.Soul >= 500)
				Buy(pm, shop, 3);
			Assert.InRange(slot, 0, 2);
			int[] bought = offers[slot];
			int soul = pm.Soul, item = offers[slot][0], price = offers[slot][2];
			Buy(pm, shop, slot);
			Assert.NotSame(bought, offers[slot]);
			Assert.Equal(soul - price, pm.Soul);
			Assert.Equal(item, SecretShopManager.Instance.havingItemInformList.Single().id.Value);
		}
	}
}
