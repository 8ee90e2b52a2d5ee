/*
 * Adds a flat attack-range bonus, scaled by the weapon's stat, to characters of this weapon's
 * class. Init builds the description and the grade. InGameInit computes the bonus and, once
 * unlocked, subscribes AtkPowerUp to the character bonus event of the PvP or the normal play
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_AtkRangeUp : WeaponBase
{
	public int bonusAtkRange;

	public float interpolateValueUnit;

	private MySecurityFloat _resultBonusAtkRange;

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
			value = ((float)bonusAtkRange + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			value = bonusAtkRange.ToString() + "~" + (bonusAtkRange + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
		}
		informStringList.Add(string.Format(Localization.Get("@WP_AtkRangeUpText0"), value));
		if (stat >= 0)
		{
			// Init and InGameInit both pass the stat after multiplying it by 40 to InitAddGrade.
			return InitAddGrade(stat);
		}
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		informStringList = new List<string>();
		int num = _stat * 40;
		// Unlike the value Init displays, the stat part is rounded to a whole number here. For
		// example, bonusAtkRange 5, unit 0.012 and stat 5 give 5 + round(2.4) = 7, while Init
		// shows 7.4.
		_resultBonusAtkRange = new MySecurityFloat(bonusAtkRange + Mathf.RoundToInt(interpolateValueUnit * (float)num));
		if (_level.Value >= unlockLevel)
		{
			if (isPvp)
			{
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
				return;
			}
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_AtkRangeUpText1"), _resultBonusAtkRange.Value));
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
		// The stored bonus is applied at one tenth, so a bonus of 7 adds 0.7 to OriAttackRange.
		attack.OriAttackRange += _resultBonusAtkRange.Value * 0.1f;
	}
}
