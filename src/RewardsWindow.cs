/*
 * Resets the rewards scroll bar to zero whenever the grid repositions, through the onReposition
 * handler registered in Awake.
 */
using System.Collections.Generic;

using UnityEngine;

public class RewardsWindow : MonoBehaviour
{
	void OnDestroy()
	{
		DestroyLink.Play( this );
	}

	public UIGrid rewardsGrid;
	public UIScrollBar rewardsScrollBar;
	public List< RewardItem > rewardItemList;
	public UILabel changeRewardsLabel;

	void Awake()
	{
		rewardsGrid.onReposition += CompleteReposition;
	}

	void CompleteReposition()
	{
		rewardsScrollBar.value = 0;
	}
}
