/*
 * Fills labels with the old and new rank, each as a percentage of all users, plus the places
 * gained, then shows the window.
 */
using UnityEngine;

public class TotalRankUpWindow : MonoBehaviour
{

	public UILabel	preRankLabel;
	public UILabel	curRankLabel;
	public UILabel	passCountLabel;
	public void ShowRankUp(int preRank, int curRank)
	{
		// Rank 25 of 1000 users gives "2.5"; the float division means a totalUser of 0 does not
		// throw.
		string	rankString = ((float)preRank / (float)PlayerData.Instance.myClimbRankData.totalUser * 100.0f).ToString("0.0");
		preRankLabel.text = string.Format(Localization.Get("@TotalRankUpText0"), preRank, rankString);
		rankString = ((float)curRank / (float)PlayerData.Instance.myClimbRankData.totalUser * 100.0f).ToString("0.0");
		curRankLabel.text = string.Format(Localization.Get("@TotalRankUpText0"), curRank, rankString);
		passCountLabel.text = string.Format(Localization.Get("@TotalRankUpText1"), preRank - curRank);
		gameObject.SetActive (true);
	}
}
