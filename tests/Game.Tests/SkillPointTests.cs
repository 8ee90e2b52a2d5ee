using System.Linq;
using UnityEngine;
using Xunit;

// The skill point screen, from a returning player's start into the Lobby.
public class SkillPointTests
{
	// The skill point screen, which opens on its first tab, and a skill in the list of its tab (its
	// id's hundreds, tapped when not the first).
	static SkillItem OpenSkill(LobbyEventReciever lobby, int id)
	{
		lobby.OnGoToSkillPointScene();
		UnityPlayer.Run(0.5f);
		SkillPointWindow window = SkillPointLobby.Instance.skillPointWindow;
		if (id >= 100)
		{
			window.OnTap(true, id / 100, window.transform.Find("Tap" + id / 100));
			UnityPlayer.Run(0.2f);
		}
		return window.udp2.gridObj.GetComponentsInChildren<SkillItem>().First(s => s.skillPointBase.id == id);
	}

	[Fact]
	public void LearningASkillSpendsMedalsForItsLevel()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			SkillItem si = OpenSkill(lobby, 0);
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
			Assert.Equal(medals.ToString(), window.havingPointLabel.text);
		}
	}

	// A skill goes no further than its max, and no more levels are learnt than the medals pay for.
	[Fact]
	public void ASkillStopsAtItsMaxAndNeedsTheMedals()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			SkillItem si = OpenSkill(lobby, 0);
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

	// The server takes no skill the screen's rules lock: the other main skill, which the screen
	// still offers right after one is learnt, a skill whose needed skill is short of its max, and
	// (past the screen's own check) a skill at its max.
	[Fact]
	public void TheServerRefusesALockedSkill()
	{
		using (GameRun run = LobbyTests.ToLobby(a => a.level = 5))
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			int medals = run.Account.money["medal"];
			SkillItem luck = OpenSkill(lobby, 2);
			lobby.OnClickSkillPointIcon(luck);
			lobby.OnUpgradeSkill(luck.skillPointBase.maxPoint);
			GameRun.Until(() => run.Account.skills.ContainsKey(2));
			UnityPlayer.Run(0.5f);
			lobby.OnClickSkillPointIcon(SkillPointLobby.Instance.skillPointWindow.udp2.gridObj.GetComponentsInChildren<SkillItem>().First(s => s.skillPointBase.id == 3));
			lobby.OnUpgradeSkill(1);
			ConnectServer.Instance.WaitUpdateSkillLevel(luck, luck.skillPointBase.needPoint, 1);
			lobby.OnClickSkillPointIcon(OpenSkill(lobby, 101));
			lobby.OnUpgradeSkill(1);
			GameRun.Until(() => run.Account.skills.ContainsKey(101));
			lobby.OnClickSkillPointIcon(OpenSkill(lobby, 102));
			lobby.OnUpgradeSkill(1);
			UnityPlayer.Run(1f);
			Assert.False(run.Account.skills.ContainsKey(3) || run.Account.skills.ContainsKey(102));
			Assert.Equal(luck.skillPointBase.maxPoint, run.Account.skills[2][2]);
			// the luck shop's five points at a medal and 101's point at two
			Assert.Equal(medals - 7, run.Account.money["medal"]);
		}
	}

	// A skill of the fourth tab, open at the player's level 15: a unit at the start of every stage
	// (a 20% chance a point), learnt to its max, gives a unit beside the stage's four.
	[Fact]
	public void ALearntSkillActsInAStage()
	{
		using (GameRun run = LobbyTests.ToLobby(a => a.level = 15))
		{
			LobbyEventReciever lobby = GameRun.Live<LobbyEventReciever>();
			SkillItem si = OpenSkill(lobby, 305);
			lobby.OnClickSkillPointIcon(si);
			lobby.OnUpgradeSkill(si.skillPointBase.maxPoint);
			GameRun.Until(() => PlayerData.Instance.skillLevels.ContainsKey(305));
			lobby.OnGoToMainScene();
			UnityPlayer.Run(0.5f);
			PlayTests.Play(PlayTests.PlainStage);
			GameRun.Until(() => CharacManager.Instance.characList.Count == 5, 10);
		}
	}
}
