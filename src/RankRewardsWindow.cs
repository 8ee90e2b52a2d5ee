/*
 * Lists climb rank rewards in a draggable panel. The server's reward rows are parsed into
 * climbRewardInforms and cached, so later openings reuse them without a new request. The same
 * parse also serves two other windows: when it is requested on their behalf, the result is handed
 * to one of them instead of filling this list.
 */
using System.Collections.Generic;

public class RankRewardsWindow : SystemBackBase
{
	// *.prefab
	public UIDraggablePanel2 udp2;			// 드래그 패널

	/// <summary>
	/// Stays null until the first server reply; OnEnable uses null to decide whether to request the
	/// list.
	/// </summary>
	public List<ClimbRewardInform> climbRewardInforms;


	public enum ClimbRankType { fixRank, percentRank }
	public class ClimbRewardInform
	{
		public ClimbRankType crt;
		public float mustRankPercent;
		public int[] rewardTypes;
		public int[] rewardAmounts;

		public ClimbRewardInform(ClimbRankType crt_, float mustRankPercent_, int[] rewardTypes_, int[] rewardAmounts_)
		{
			crt = crt_;
			mustRankPercent = mustRankPercent_;
			rewardTypes = rewardTypes_;
			rewardAmounts = rewardAmounts_;
		}
	}


	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< local functions: >>>
	void OnDestroy()
	{
		// 파괴링크
		base.OnDestroy();
		DestroyLink.Play(this);
	}
	#endregion <<< local functions >>>




	/***********************************************************************************************
	 * global
	 ***********************************************************************************************/
	#region <<< global functions: >>>
	// Server wait functions
	public void SuccessGetRankRewardList(bool isRequiredFromAnother, IntVector2[][] dataVecs)
	{
		climbRewardInforms = new List<RankRewardsWindow.ClimbRewardInform>();

		for (int i = 0; i < dataVecs.Length; i++)
		{
			// In each row, element 0 holds the rank percent in y, and the later elements are
			// (reward type, amount) pairs. Example: a row ending in (1, 100), (2, 3) gives types
			// [1, 2] and amounts [100, 3].
			int mustRankPercent = dataVecs[i][0].y;

			int[] rewardTypes = new int[dataVecs[i].Length - 1];
			int[] rewardAmounts = new int[dataVecs[i].Length - 1];
			for (int j = 0; j < rewardTypes.Length; j++)
			{
				rewardTypes[j] = dataVecs[i][j + 1].x;
				rewardAmounts[j] = dataVecs[i][j + 1].y;
			}

			// The server sends whole percent, so 5 stays 5f here. UpdateWii prints this
			// stored value as is.
			climbRewardInforms.Add(new ClimbRewardInform(ClimbRankType.fixRank, mustRankPercent, rewardTypes, rewardAmounts));
		}

		// Routes the parsed list to the climb top rule window when StageState is 12, and to the
		// post result window otherwise. Only a request made for this window fills its own panel.
		if (isRequiredFromAnother)
		{
			if (LobbyManager.Instance.StageState == 12 /* climbTop window 일 경우 */)
				ClimbTopLobby.Instance.climbTopWindow.ruleWindow.SuccessGetRewardDatas();
			else/* postWindow.climbTopResultWindow 일 경우 */
				PostLobby.Instance.postWindow.climbTopResultWindow.SuccessGetRewardDatas();
        }
		else
			Init();
	}
	#endregion <<< global functions >>>




	/***********************************************************************************************
	 * event
	 ***********************************************************************************************/
	#region <<< event functions: >>>
	void OnEnable()
	{
		base.OnEnable();

		if (climbRewardInforms == null)
			ConnectServer.Instance.WaitGetRewadList(false);
		else
			Init();
	}

    void OnDisable()
    {
		base.OnDisable();

        // Clears the panel rows on close; Init rebuilds them from the cached list on the next
        // opening.
        udp2.RemoveAll(false);
    }

    #endregion <<< event functions >>>




    /***********************************************************************************************
	 * initial object
	 ***********************************************************************************************/
    #region <<< initial object >>>
    public void Init()
    {
        // Builds one row per reward tier and fills each row through UpdateWii.
        udp2.Init(climbRewardInforms.Count, UpdateWii, false);
    }

    void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
    {
        // Ignores row indices past the list, which the panel may request.
        if (idx >= climbRewardInforms.Count)
            return;

        // 등수는 이제 '상위 몇 %' 를 보여준다.
        RankRewardItem rri = uli.Target.GetComponent<RankRewardItem>();
        float percent = climbRewardInforms[idx].mustRankPercent;
        // Percents below 1 show one decimal and the rest show none, e.g. 0.5 shows as "0.5" and 5
        // as "5".
        string str = (percent < 1f ? percent.ToString("0.0") : percent.ToString("0"));
        rri.rankLabel.text = string.Format(Localization.Get("@RankingPercent"), str);

        // 보상
        for (int i = 0; i < climbRewardInforms[idx].rewardTypes.Length; i++)
        {
            rri.rewardItems[i].gameObject.SetActive(true);
            RewardItem ri = rri.rewardItems[i];
            ri.rewardType = climbRewardInforms[idx].rewardTypes[i];
            StageInformLobby.Instance.GetRewardsIcon(ri, climbRewardInforms[idx].rewardAmounts[i], -1, 144, false);
        }

        // Hides the unused slots up to index 3, so each row expects at least 4 reward slots and at
        // most 4 rewards.
        for (int i = climbRewardInforms[idx].rewardTypes.Length; i < 4; i++)
            rri.rewardItems[i].gameObject.SetActive(false);
    }

    #endregion <<< initial prefab >>>
}
