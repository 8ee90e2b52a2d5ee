/*
 * A weapon effect, active outside pvp only, that adds to PlayManager's stone defense reduction.
 * Init writes the description in percent, while InGameInit stores the same amount as a fraction.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// 돌의 방어력을 깎습니다. 횟수에 영향 받지 않음.
public class WP_ReduceStoneDef : WeaponBase
{
	public int percent;
	public float interpolateValueUnit;

	MySecurityFloat _resultPercent;


	public override int Init(int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < (int)CharacterType.assassin)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));

		string str;
		if (stat >= 0)
		{
			stat = stat * 40;
			str = (percent + (interpolateValueUnit * stat)).ToString("0.0");
		}
		else
		{
			str = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		}

		informStringList.Add(string.Format(Localization.Get("@WP_ReduceStoneDefText"), str));

		if (stat >= 0)
		{
			return InitAddGrade(stat);
		}
		else
		{
			return 0;
		}
	}


	public override void InGameInit(bool isPvp = false)
	{
		if (isPvp)
		{
			// In pvp the component destroys itself and contributes nothing.
			UnityEngine.Object.Destroy(this);
			return;
		}

		informStringList = new List<string>();

		int statRatio = _stat * 40;
		// Stored as a fraction. For example, percent 5 and unit 0.001 with stat 100 (ratio 4000)
		// give 0.05 + 0.04 = 0.09, shown as 9.0.
		_resultPercent = new MySecurityFloat(percent * 0.01f + (interpolateValueUnit * statRatio * 0.01f));
		if (_level.Value >= unlockLevel)
		{
			// Adds to a shared total, so several such weapons add up.
			PlayManager.Instance.item_reduceStoneDefPercent += _resultPercent.Value;

			informStringList.Add(string.Format(Localization.Get("@WP_ReduceStoneDefText"), (_resultPercent.Value * 100).ToString("0.0")));

			InitAddGrade(statRatio);
		}
	}
}
