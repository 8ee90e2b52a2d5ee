using System.Linq;
using UnityEngine;
using Xunit;

// The skill point screen, from a returning player's start into the Lobby.
public class SkillPointTests
{
	// The skill point screen, which opens on its first tab, and its skill 0 in the list.
	static SkillItem OpenFirstSkill(LobbyEventReciever lobby)
	{
		lobby.OnGoToSkillPointScene();
		UnityPlayer.Run(0.5f);
		return SkillPointLobby.Instance.skillPointWindow.udp2.gridObj.GetComponentsInChildren<SkillItem>().First(s => s.skillPointBase.id == 0);
	}

	[Fact]
	public void LearningASkillSpendsMedalsForItsLevel()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			SkillItem si = OpenFirstSkill(lobby);
			int medals = run.Account.money["medal"];
			// the tab selected its first skill
			lobby.OnUpgradeSkill(2);
			GameRun.Until(() => run.Account.skills.ContainsKey(0));
			UnityPlayer.Run(0.5f);
			Assert.Equal(2, run.Account.skills[0][2]);
			Assert.Equal(medals - 2, run.Account.money["medal"]);
			Assert.Equal(2, PlayerData.Instance.skillLevels[0].exp);
			Assert.Equal(medals - 2, PlayerData.Instance.medal.Value);
			Assert.Equal("2/5", si.levelLabel.text);

			// The reset takes the jewels the window shows and gives the medals back.
			SkillPointWindow window = SkillPointLobby.Instance.skillPointWindow;
			int jewel = run.Account.money["jewel"], price = int.Parse(window.resetPriceLabel.text);
			window.OnResetSkillPoint();
			LobbyManager.Instance.confirmWindow.OnConfirm();
			GameRun.Until(() => run.Account.skills.Count == 0);
			UnityPlayer.Run(0.5f);
			Assert.Equal(jewel - price, run.Account.money["jewel"]);
			Assert.Equal(jewel - price, PlayerData.Instance.jewel.Value);
			Assert.Equal(medals, PlayerData.Instance.medal.Value);
		}
	}

	// A skill goes no further than its max, and no more levels are learnt than the medals pay for.
	[Fact]
	public void ASkillStopsAtItsMaxAndNeedsTheMedals()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			SkillItem si = OpenFirstSkill(lobby);
			lobby.OnClickSkillPointIcon(si);
			lobby.OnUpgradeSkill(si.skillPointBase.maxPoint);
			GameRun.Until(() => run.Account.skills.ContainsKey(0));
			UnityPlayer.Run(0.5f);
			int medals = run.Account.money["medal"];

			lobby.OnUpgradeSkill(1);
			UnityPlayer.Run(1f);
			Assert.Equal(si.skillPointBase.maxPoint, run.Account.skills[0][2]);
			Assert.Equal(Localization.Get("@AlreadyMaxLevel"), LobbyManager.Instance.PopUpObj.GetComponent<PopUpItem>().label.text);

			SkillItem other = SkillPointLobby.Instance.skillPointWindow.udp2.gridObj.GetComponentsInChildren<SkillItem>().First(s => s.skillPointBase.id == 1);
			lobby.OnClickSkillPointIcon(other);
			lobby.OnUpgradeSkill(medals + 1);
			UnityPlayer.Run(1f);
			Assert.False(run.Account.skills.ContainsKey(1));
			Assert.Equal(medals, run.Account.money["medal"]);
			Assert.Equal(medals, PlayerData.Instance.medal.Value);
		}
	}
}
