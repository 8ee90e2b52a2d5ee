/*
 * Shows which climb rank reward bracket the player's current rank falls into, along with the rule
 * text. When enabled, it renders at once if rankRewardWindow already holds the reward list;
 * otherwise it requests the list and lets SuccessGetRewardDatas render it.
 */
using UnityEngine;

public class ClimbTopRuleWindow : SystemBackBase
{
	public RankRewardsWindow rankRewardWindow;
	public RewardItem[] rewardItems;
	public UILabel rankLabel;
	public UILabel informLabel;

	protected void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}

	protected void OnEnable()
	{
		base.OnEnable();
		
		// Play needs the reward list, so when the list is missing it is requested first and
		// rendering is left to SuccessGetRewardDatas.
		if (rankRewardWindow.climbRewardInforms == null)
		{
			ConnectServer.Instance.WaitGetRewadList(true);
		}
		else
		{
			Play();
		}
	}

	protected void OnDisable()
	{
		base.OnDisable();
	}

	void Play()
	{
		int[] rewardTypes = null;
		int[] rewardAmounts = null;
		
		// Rank as a percentage of all users: rank 5 of 1000 gives 0.5 and prints as "0.5", while
		// rank 50 gives 5 and prints as "5". An unranked player at rank 0 lands at 0 and is moved
		// to 100, the bottom.
		float rankPercent = (float)PlayerData.Instance.myClimbRankData.rank / (float)PlayerData.Instance.myClimbRankData.totalUser * 100f;
		if (rankPercent <= 0.0001f)
		{
			rankPercent = 100f;
		}
		string rankStr = (rankPercent < 1f ? rankPercent.ToString("0.0") : rankPercent.ToString("0"));

		bool isExist = false;
		
		// The first entry whose mustRankPercent is at least the player's percent wins, so entry
		// order decides the bracket; slots past that bracket's reward count, up to four, are
		// hidden.
		for (int i = 0;i < rankRewardWindow.climbRewardInforms.Count;i++)
		{
			if (rankPercent <= rankRewardWindow.climbRewardInforms[i].mustRankPercent)
			{
				rankLabel.text = string.Format(Localization.Get("@ClimbTowerRankBonusText0"), rankStr);
				rewardTypes = rankRewardWindow.climbRewardInforms[i].rewardTypes;
				rewardAmounts = rankRewardWindow.climbRewardInforms[i].rewardAmounts;
				
				for (int j = 0;j < rewardTypes.Length;j++)
				{
					rewardItems[j].gameObject.SetActive(true);
					rewardItems[j].rewardType = rewardTypes[j];
					StageInformLobby.Instance.GetRewardsIcon(rewardItems[j], rewardAmounts[j], -1, 144f, false);
				}
				
				for (int j = rewardTypes.Length;j < 4;j++)
				{
					rewardItems[j].gameObject.SetActive(false);
				}
				
				isExist = true;
				break;
			}
		}
		
		if (!isExist)
		{
			// No bracket matched; at 99.99 or more, which includes the unranked case, the text
			// without a percent is shown.
			if (rankPercent >= 99.99f)
			{
				rankLabel.text = Localization.Get("@ClimbTowerRankBonusText1");
			}
			else
			{
				rankLabel.text = string.Format(Localization.Get("@ClimbTowerRankBonusText0"), rankStr);
			}

			for (int j = 0;j < rewardItems.Length;j++)
			{
				rewardItems[j].gameObject.SetActive(false);
			}
		}
		
		// WeekVal 602 picks the alternate rule description.
		if (LobbyManager.Instance.scene_SelectChallenge.WeekVal == 602)
		{
			informLabel.text = Localization.Get("@ClimbTowerRuleDesc1");
		}
		else
		{
			informLabel.text = Localization.Get("@ClimbTowerRuleDesc");
		}
	}

	public void SuccessGetRewardDatas()
	{
		Play();
	}
}
