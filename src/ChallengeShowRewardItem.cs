/*
 * Holds a condition label and a reward item, and calls DestroyLink.Play when destroyed.
 */
using UnityEngine;

public class ChallengeShowRewardItem : MonoBehaviour 
{

	void OnDestroy()
	{
		DestroyLink.Play( this );
	}
	
	public UILabel conditionLabel;
	public RewardItem rewardItem;
}
