/*
 * Raises the attack power of characters of this weapon's class by a percentage that grows with the
 * weapon's stat. Init only builds the description text and the grade. InGameInit turns the stat
 * into a fraction and, once the weapon level reaches unlockLevel, subscribes AtkPowerUp to the
 * character bonus event.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_AtkPowerPercent : WeaponBase
{
	public int atkPowerPercent;

	public float interpolateValueUnit;

	private MySecurityFloat _resultAtkPowerPercent;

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
			// The stat is scaled by 40 before use. For example, atkPowerPercent 10,
			// interpolateValueUnit 0.01 and stat 5 give 10 + 0.01 * 200 = 12.0. A negative stat
			// instead shows the range from the base to base + round(unit * 10000).
			stat *= 40;
			value = (atkPowerPercent + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			value = atkPowerPercent.ToString() + "~" + (atkPowerPercent + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
		}
		informStringList.Add(string.Format(Localization.Get("@WP_AtkPowerPercentText0"), value));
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
		// Stored as a fraction, so the 12 percent above becomes 0.12. It is computed before the
		// level check, so it is set even for a locked weapon.
		_resultAtkPowerPercent = new MySecurityFloat((float)atkPowerPercent * 0.01f + interpolateValueUnit * (float)num * 0.01f);
		if (_level.Value >= unlockLevel)
		{
			if (isPvp)
			{
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
				return;
			}
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_AtkPowerPercentText1"), _resultAtkPowerPercent.Value * 100f));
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
		// Multiplies the power by 1 plus the fraction: 500 with 0.12 becomes 560.
		attack.OriAttackPower.Value += attack.OriAttackPower.Value * _resultAtkPowerPercent.Value;
		attack.UpdateData();
	}
}
