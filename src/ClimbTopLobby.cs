/*
 * Lobby stage for the climb-top ranking window that also turns a numeric rank into display text.
 * Init stores the static instance and hides the window, and Enter and Leave show and hide it.
 * Findtri looks up a rank item in the selected tab. SetRankString writes a percentage into a label
 * and, when asked, adds a title chosen by GetRankFloor and GetRankTitle.
 */
using UnityEngine;

public class ClimbTopLobby : LobbyStage
{
	private static ClimbTopLobby _instance = null;

	public ClimbTopWindow climbTopWindow = null;

	public static ClimbTopLobby Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void OnDestroy()
	{
		_instance = null;
		DestroyLink.Play(this);
	}

	public override void Init()
	{
		_instance = this;
		// The window is only taken from LobbyManager in the "Lobby" scene, so Enter, Leave and
		// Findtri depend on Init having run there.
		if (TaldaNix.TaldaNixManager.IsScene("Lobby"))
		{
			climbTopWindow = LobbyManager.Instance.scene_ClimbTop;
			climbTopWindow.gameObject.SetActive(false);
		}
	}

	public override void Enter()
	{
		climbTopWindow.gameObject.SetActive(true);
	}

	public override void Leave()
	{
		climbTopWindow.gameObject.SetActive(false);
	}

	public override void Update()
	{
	}

	public TopRankItem Findtri(ClimbSpecData ci)
	{
		if (ci == null)return null;
		// Only the grid of the tab at TappedIdx is searched, and items are matched by their
		// climbInform name, not by reference.
		Transform t = climbTopWindow.udp2[climbTopWindow.TappedIdx].gridObj.transform;
		
		foreach(Transform tt in t)
		{
			TopRankItem trt = tt.GetComponent<TopRankItem>();
			if(trt.climbInform != null && trt.climbInform.name == ci.name)
			{
				return trt;
			}
		}
		
		return null;
	}

	public void SetRankString(UILabel label, int rank, int totalCount, bool isIncludeFixRank = false)
	{
		string rankString = string.Empty;
		if (rank <= 0)
		{
			label.text = Localization.Get("@NoRanked");
			return;
		}
		
		// Precision grows as the share shrinks: rank 3 of 200 is 1.5, giving "1.50"; 15 of 200
		// gives "7.5"; 40 of 200 gives "20".
		float percent = (float)rank / (float)totalCount * 100f;

		if (percent < 5f) rankString = percent.ToString("0.00");
		else if (percent < 10f) rankString = percent.ToString("0.0");
		else rankString = percent.ToString("0");

		if (isIncludeFixRank)
		{
			string rankTitle = GetRankTitle(rank, totalCount);
			label.text = string.Format(Localization.Get("@SomeRankingWithRankingPercent"), rank, rankTitle, rankString);
		}
		else
		{
			label.text = string.Format(Localization.Get("@RankingPercent"), rankString);
		}
	}

	public string GetRankTitle(int rank, int totalCount)
	{
		int rankFloor = GetRankFloor(rank, totalCount);
		return GetRankTitle(rankFloor);
	}

	public int GetRankFloor(int rank, int totalCount)
	{
		if (rank <= 0)
			return 0;

		// Rank 1 of 2000 is 0.05, giving floor 1; 10 of 2000 is 0.5, giving 2; 1200 of 2000 is 60,
		// giving 0 with no title.
		float rankingRatio = (float)rank / (float)totalCount * 100;
		if (rankingRatio < 0.1f) return 1;
		else if (rankingRatio < 1f) return 2;
		else if (rankingRatio < 5f) return 3;
		else if (rankingRatio < 20f) return 4;
		else if (rankingRatio < 50f) return 5;
		return 0;
	}

	public string GetRankTitle(int rankFloor)
	{
		// The floor number is appended to the key, so floor 3 looks up "@RankTitle3"; a missing
		// key returns an empty title.
		if (Localization.Exists("@RankTitle" + rankFloor))
			return Localization.Get("@RankTitle" + rankFloor);
		return string.Empty;
	}
}
