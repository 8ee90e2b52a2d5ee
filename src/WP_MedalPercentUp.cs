/*
 * Raises slot 3 of the play manager's game-end bonus percents by a stat-scaled percent outside
 * PvP. Unlike the mana items, _resultPercent is computed before the unlock check. It is applied,
 * shown and passed to InitAddGrade only when the level reaches unlockLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_MedalPercentUp : WeaponBase
{
	public int percent;
	public float interpolateValueUnit;

	private MySecurityFloat _resultPercent;

	public override int Init (int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < 10)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		
		string s;
		if (stat >= 0)
		{
			stat *= 40;
			s = (percent + interpolateValueUnit * stat).ToString("0.0");
		}
		else
			s = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		informStringList.Add(string.Format(Localization.Get("@WP_MedalPercentUpText"), s));

		if (stat >= 0)
			return InitAddGrade(stat);
		return 0;
	}

	public override void InGameInit (bool isPvp = false)
	{
		if (isPvp)
		{
			Destroy(this);
			return;
		}

		informStringList = new List<string>();
		
		int stat = _stat * 40;
		_resultPercent = new MySecurityFloat(percent + interpolateValueUnit * stat);
		if (_level.Value >= unlockLevel)
		{
			if (!GameManager.Instance.isLoadingIngame)
				PlayManager.Instance.item_gameEndBonusPercent[3].Value += _resultPercent.Value * 0.01f;
			informStringList.Add(string.Format(Localization.Get("@WP_MedalPercentUpText"), _resultPercent.Value.ToString("0.0")));

			InitAddGrade(stat);
		}
	}
}
