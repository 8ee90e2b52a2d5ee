/*
 * Stores achievement progress entries grouped by category, and each entry can report whether it is
 * completable.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementCatData
{
        public Dictionary<AchieveCategory,List<AchievementData>> datas;
	public AchievementCatData ()
	{
	}
}

public class AchievementData
{
	public int index;
	public float currentCount;
	public float completeCount;
	public int rewardType;
	public int rewardCount;

    public bool isC;
	public AchievementData ()
	{
	}
	public bool IsCompletable ()
	{
            // With isC set, staying at or under completeCount counts as completable; otherwise
            // reaching it does.
            return isC? currentCount<=completeCount: currentCount>=completeCount;
	}
}
