/*
 * Adds a stat-scaled percent, as a fraction, to PlayManager.item_reduceNeedManaPercent, outside
 * PvP only. The text and stat scaling follow the same rules as the other percent effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_ReduceNeedMana : WeaponBase
{
	public int percent;

	public float interpolateValueUnit;

	private MySecurityFloat _resultPercent;

	public override int Init(int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		}
		if (mustClassType < 10)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		}
		string arg;
		if (stat >= 0)
		{
			stat *= 40;
			arg = (percent + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			arg = percent + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000f));
		}
		informStringList.Add(string.Format(Localization.Get("@WP_ReduceNeedManaText"), arg));
		if (stat >= 0)
		{
			return InitAddGrade(stat);
		}
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		if (isPvp)
		{
			Object.Destroy(this);
			return;
		}
		informStringList = new List<string>();
		int num = _stat * 40;
		// The value is a whole percent: base 5, step 0.001 and stat 10 give 5.4, and 0.054 is
		// added below.
		_resultPercent = new MySecurityFloat(percent + interpolateValueUnit * (float)num);
		if (_level.Value >= unlockLevel)
		{
			// Skipped while isLoadingIngame is set; the text line and InitAddGrade still run.
			if (!GameManager.Instance.isLoadingIngame)
			{
				PlayManager.Instance.item_reduceNeedManaPercent += _resultPercent.Value * 0.01f;
			}
			informStringList.Add(string.Format(Localization.Get("@WP_ReduceNeedManaText"), _resultPercent.Value.ToString("0.0")));
			InitAddGrade(num);
		}
	}
}
