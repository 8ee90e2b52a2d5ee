/*
 * Passes a stat-scaled percent to the play manager's QuestPercentBonus outside PvP, and removes
 * itself in PvP. The value goes over as a percent, not a fraction, and is skipped while the game
 * is loading in-game. When unlocked, the text and InitAddGrade still run in that case.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_QuestPercentUp : WeaponBase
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
		informStringList.Add(string.Format(Localization.Get("@WP_QuestPercentUpText"), s));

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
		// Percent 10, unit 0.001 and _stat 5 give 10.2, which is passed and shown as "10.2". It is
		// computed even below unlockLevel but used only at or above it.
		_resultPercent = new MySecurityFloat(percent + interpolateValueUnit * stat);
		if (_level.Value >= unlockLevel)
		{
			if (!GameManager.Instance.isLoadingIngame)
				PlayManager.Instance.QuestPercentBonus(_resultPercent.Value);
			informStringList.Add(string.Format(Localization.Get("@WP_QuestPercentUpText"), _resultPercent.Value.ToString("0.0")));

			InitAddGrade(stat);
		}
	}
}
