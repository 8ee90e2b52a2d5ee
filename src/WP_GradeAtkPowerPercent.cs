/*
 * Raises the original attack power of every character whose grade equals grade by a percent that
 * grows with the item stat. Init builds preview text. InGameInit stores the bonus as a fraction
 * and subscribes AtkPowerUp to a play manager's character-bonus event, which then applies it to
 * each character it is called with.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_GradeAtkPowerPercent : WeaponBase
{
	public int grade;
	public int atkPowerPercent;
	public float interpolateValueUnit;

	private MySecurityFloat _resultAtkPowerPercent;

	public override int Init (int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < 10)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));

		string percent;
		if (stat >= 0)
		{
			// Example: atkPowerPercent 10, unit 0.002 and stat 5 scale to 200 and show "10.4". A
			// negative stat instead shows the range up to scaled stat 10000, here "10~30".
			stat *= 40;
			percent = (atkPowerPercent + interpolateValueUnit * stat).ToString("0.0");
		}
		else
			percent = atkPowerPercent.ToString() + "~" + (atkPowerPercent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		informStringList.Add(string.Format(Localization.Get("@WP_GradeAtkPowerPercentText"), grade, percent));

		if (stat >= 0)
			return InitAddGrade(stat);
		return 0;
	}

	public override void InGameInit (bool isPvp = false)
	{
		informStringList = new List<string>();

		int stat = _stat * 40;
		_resultAtkPowerPercent = new MySecurityFloat(atkPowerPercent * 0.01f + interpolateValueUnit * stat * 0.01f);

		if (_level.Value >= unlockLevel)
		{
			if (isPvp)
			{
				// In PvP only the handler is hooked, and the method returns before the text line
				// and InitAddGrade.
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
				return;
			}
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;

			informStringList.Add(string.Format(Localization.Get("@WP_GradeAtkPowerPercentText"), grade, (_resultAtkPowerPercent.Value * 100).ToString("0.0")));

			InitAddGrade(stat);
		}
	}

	private void AtkPowerUp (Character charac)
	{
		if (charac.grade != grade)
			return;
		Attack at = charac.attack;
		// Multiplies by 1 plus the fraction, so 200 with fraction 0.104 becomes 220.8.
		at.OriAttackPower.Value += at.OriAttackPower.Value * _resultAtkPowerPercent.Value;
		at.UpdateData(false);
	}
}
