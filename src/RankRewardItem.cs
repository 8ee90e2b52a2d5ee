/*
 * Holds the rank label and reward items of one reward row.
 */
using UnityEngine;

public class RankRewardItem : MonoBehaviour
{
	public UILabel rankLabel;
	public RewardItem[] rewardItems;

	protected void OnDestroy()
	{
		DestroyLink.Play(this);
	}
}
