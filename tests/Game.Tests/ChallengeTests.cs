using System.Linq;
using UnityEngine;
using Xunit;

// The challenge menu and its two challenges (climb-top with its ranking, abyss), from a returning
// player's start into the Lobby.
public class ChallengeTests
{
	static SelectChallengeWindow OpenChallengeMenu()
	{
		GameRun.Live<LobbyEventReciever>().OnGoToChallengeScene();
		UnityPlayer.Run(1f);
		SelectChallengeWindow menu = LobbyManager.Instance.scene_SelectChallenge;
		Assert.True(menu.gameObject.activeInHierarchy);
		return menu;
	}

	[Fact]
	public void TheChallengeMenuShowsThisWeeksClimbTopWhoseRankingListsTheAccountAndWhichStarts()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			SelectChallengeWindow menu = OpenChallengeMenu();
			Assert.InRange(menu.WeekVal, 600, 604);
			Assert.Equal(menu.WeekVal.ToString(), menu.climbTopImage.spriteName);

			menu.EnterStage(0);
			UnityPlayer.Run(1f);
			ClimbTopWindow climb = LobbyManager.Instance.scene_ClimbTop;
			Assert.True(climb.gameObject.activeInHierarchy);
			// The top-ranks tab.
			climb.OnTapRank(true, 1, climb.transform.Find("tab1"));
			GameRun.Until(() => PlayerData.Instance.climbRankTopList.Count > 0);
			Assert.Equal(1, PlayerData.Instance.climbRankTopList[0].rank);
			Assert.Equal(run.Account.name, PlayerData.Instance.climbRankTopList[0].climbInform.name);
			// Its stored run, totalled as the game totals the columns it shows.
			ClimbScoreInform shown = PlayerData.Instance.climbRankTopList[0].climbInform.climbScoreInform;
			Assert.Equal(run.Account.climbScore[1], shown.lastWave);
			Assert.Equal(shown.timeScore + shown.totalBonusScore, PlayerData.Instance.climbRankTopList[0].timePlusBonusScore);
			// the rows shown (active), the account's among them
			Assert.Contains(climb.udp2[1].gridObj.GetComponentsInChildren<TopRankItem>(), r => r.nameLabel.text == run.Account.name);
			// The rank rewards: a row a tier the server gives (three).
			climb.OnShowRankRewardWindow();
			GameRun.Until(() => climb.rankRewardWindow.udp2.gridObj.GetComponentsInChildren<RankRewardItem>().Length == 3);

			// This week's climb-top stage starts for 20 hearts.
			int hearts = run.Account.money["heart"], week = menu.WeekVal;
			climb.GameStart();
			GameRun.Until(() => GameRun.Scene == "Play");
			Assert.Equal(week, GameManager.Instance.curStageId.Value);
			GameRun.Until(() => run.Account.money["heart"] == hearts - 20);

			// Lost in the first wave: the result screen asks for the run's rewards once, and the medals
			// it pays come to the account and PlayerData.
			GameRun.Until(() => PlayManager.Instance.isGameStart && PlayManager.Instance.StageLevel.Value == 1, 20);
			int medals = run.Account.money["medal"];
			PlayManager.Instance.GameOver(false);
			GameRun.Until(() => GameRun.Scene == "Result" && run.Account.money["medal"] != medals, 40);
			UnityPlayer.Run(3f);
			Assert.Equal(medals + StageManager.Instance.lastWave.Value, run.Account.money["medal"]);
			Assert.Equal(run.Account.money["medal"], PlayerData.Instance.medal.Value);
			// It shows this run's score, the total the server gave it (the account's best is higher).
			ClimbScoreInform best = new ClimbScoreInform(run.Account.climbScore);
			Assert.True(ResultManager.Instance.totalScore < best.timeScore + best.totalBonusScore);
			Assert.Equal(LobbyManager.Instance.Number2DotNumberStr(ResultManager.Instance.totalScore), ResultManager.Instance.stageResultInformWindow.inform_Climb.totalScoreLabel.text);
		}
	}

	[Fact]
	public void TheAbyssOffersTheNextFloorListsItsRankingStartsAClearedOneFreeAndSummonsItsNucleus()
	{
		using (GameRun run = LobbyTests.ToLobby())
		{
			OpenChallengeMenu().EnterStage(1);
			AbyssWindow abyss = LobbyManager.Instance.scene_Abyss;
			// Its next floor with its heart cost, and the ranking.
			GameRun.Until(() => abyss.heartLabel.text == "5" && abyss.rankingDatas.Count > 0);
			Assert.Equal(run.Account.abyssLevel + 1, SelectStageLobby.Instance.SelectStageId.Value);
			Assert.Equal(run.Account.name, abyss.rankingDatas[1].userName);
			Assert.Equal(run.Account.abyssLevel - 1000, abyss.rankingDatas[1].floor);
			Assert.Equal(run.Account.abyssPlayTime, abyss.rankingDatas[1].accuPlayTime);
			// It opens on its floors' tab, the ranking hidden; its ranking's tab shows it.
			Assert.False(abyss.udp.gameObject.activeSelf);
			abyss.OnTapRank(true, 1, abyss.transform.Find("tab1"));
			Assert.True(abyss.udp.gameObject.activeSelf);
			Assert.Contains(abyss.udp.gridObj.GetComponentsInChildren<TopRankItem>(), r => r.nameLabel.text == run.Account.name);
			// Its first-clear rewards: a row every fifth floor of the server's 30 (10 jewels and one
			// more a floor), none received yet above the account's floor.
			abyss.OnShowRewardWindow();
			AbyssRewardItem[] rows = abyss.abyssRewardsWindow.udp2.gridObj.GetComponentsInChildren<AbyssRewardItem>();
			Assert.Equal(new[] { 14, 19, 24, 29, 34, 39 }, rows.Select(r => r.rewardItem.rewardCount));
			Assert.All(rows, r => Assert.Equal("@AbyssRewardRecv2", r.recvLabel.text));
			abyss.abyssRewardsWindow.gameObject.SetActive(false);

			// The floor below, cleared, shows no heart cost and starts for none.
			abyss.OnNext(true);
			GameRun.Until(() => abyss.heartLabel.text == "0");
			int hearts = run.Account.money["heart"];
			abyss.GameStart();
			GameRun.Until(() => GameRun.Scene == "Play");
			Assert.Equal(run.Account.abyssLevel, GameManager.Instance.curStageId.Value);
			Assert.Equal(hearts, run.Account.money["heart"]);

			// The summoned nucleus comes out with the floor's data for it.
			GameRun.Until(() => PlayManager.Instance.isGameStart, 20);
			AbyssStageManager.Instance.ClickedSummonNucleus();
			GameRun.Until(() => Object.FindObjectsOfType(typeof(Boss)).Cast<Boss>().Any(b => b.name == "mon_Nucleus"), 10);
			Assert.Equal(StageManager.Instance.monsterInform[StageManager.Instance.totalWave].monId, GameObject.Find("mon_Nucleus").GetComponent<Character>().id);
		}
	}
}
