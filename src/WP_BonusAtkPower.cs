/*
 * Adds a flat bonus attack power, scaled by the weapon's stat, to characters of this weapon's
 * class. InGameInit computes the bonus and, once the weapon level reaches unlockLevel, subscribes
 * AtkPowerUp to the PvP or the normal character bonus event. Init builds only the description and
 * the grade.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_BonusAtkPower : WeaponBase
{
	public int bonusAtkPower;

	public float interpolateValueUnit;

	private MySecurityFloat _resultBonusAtkPower;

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
			value = ((float)bonusAtkPower + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			value = bonusAtkPower.ToString() + "~" + (bonusAtkPower + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
		}
		informStringList.Add(string.Format(Localization.Get("@WP_BonusAtkPowerText0"), value));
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
		// For example, bonusAtkPower 50, unit 0.1 and stat 5 give 50 + 0.1 * 200 = 70. AtkPowerUp
		// adds this to OriBonusAttackPower without rounding.
		_resultBonusAtkPower = new MySecurityFloat((float)bonusAtkPower + interpolateValueUnit * (float)num);
		if (_level.Value >= unlockLevel)
		{
			if (isPvp)
			{
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
				return;
			}
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_BonusAtkPowerText1"), _resultBonusAtkPower.Value));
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
		attack.OriBonusAttackPower.Value += _resultBonusAtkPower.Value;
	}
}
