/*
 * Speeds up the attacks of characters of this weapon's class by a percentage scaled by the
 * weapon's stat. InGameInit computes the percent and, once the weapon level reaches unlockLevel,
 * subscribes AtkPowerUp to the PvP or the normal character bonus event. Init only builds the
 * description and the grade.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_AtkRatePercent : WeaponBase
{
	public int atkRatePercent;

	public float interpolateValueUnit;

	private MySecurityFloat _resultAtkRatePercent;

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
		string value;
		if (stat >= 0)
		{
			stat *= 40;
			value = ((float)atkRatePercent + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			value = atkRatePercent.ToString() + "~" + (atkRatePercent + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
		}
		informStringList.Add(string.Format(Localization.Get("@WP_AtkRatePercentText0"), value));
		if (stat >= 0)
		{
			return InitAddGrade(stat);
		}
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		informStringList = new List<string>();
		int num = _stat * 40;
		// Kept in whole percent; the 0.01 factor is applied in AtkPowerUp.
		_resultAtkRatePercent = new MySecurityFloat((float)atkRatePercent + interpolateValueUnit * (float)num);
		if (_level.Value >= unlockLevel)
		{
			if (isPvp)
			{
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
				return;
			}
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_AtkRatePercentText1"), _resultAtkRatePercent.Value));
			InitAddGrade(num);
		}
	}

	private void AtkPowerUp(Character charac)
	{
		if (charac.classType != _classType)
		{
			return;
		}
		Attack attack = charac.attack;
		// OriAttackRate is turned into 60 / rate, raised by the percent, then turned back and
		// rounded. For example, rate 30 gives 2, a 25 percent raise gives 2.5, and the new rate is
		// 60 / 2.5 = 24. A larger percent therefore lowers OriAttackRate.
		float num = 60f / attack.OriAttackRate.Value;
		num += num * _resultAtkRatePercent.Value * 0.01f;
		attack.OriAttackRate = new MySecurityInt(Mathf.RoundToInt(60f / num));
	}
}
