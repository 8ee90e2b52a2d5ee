/*
 * Outside PvP, raises the damage percents of every monster in MonsterManager's allEventMonsterList
 * when the play manager's first-start bonus event fires. InGameInit computes the fraction from
 * percent_100 and the stat-scaled part, then subscribes FF once the weapon is unlocked.
 */
using UnityEngine;

public class WP_BonusDamToStone : WeaponBase
{
	public int percent_100;

	public float interpolateValueUnit;

	private MySecurityFloat _resultPercent;

	public override int Init(int type, int stat)
	{
		informStringList = new System.Collections.Generic.List<string>();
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
			value = ((float)percent_100 + interpolateValueUnit * (float)stat).ToString("0.0");
		}
		else
		{
			value = percent_100.ToString() + "~" + (percent_100 + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
		}
		informStringList.Add(string.Format(Localization.Get("@WP_BonusDamToStoneText"), value));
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
		informStringList = new System.Collections.Generic.List<string>();
		int num = _stat * 40;
		// For example, percent_100 20, unit 0.01 and stat 5 give 0.2 + 0.02 = 0.22, which is shown
		// as 22. The value is computed before the level check.
		_resultPercent = new MySecurityFloat((float)percent_100 * 0.01f + interpolateValueUnit * (float)num * 0.01f);
		if (_level.Value >= unlockLevel)
		{
			PlayManager.Instance.ac_cp_FirstStartBonus += FF;
			informStringList.Add(string.Format(Localization.Get("@WP_BonusDamToStoneText"), _resultPercent.Value * 100f));
			InitAddGrade(num);
		}
	}

	/// <summary>
	/// Each time the event fires, every monster in the list gains the fraction on both
	/// AddPhysicalDamagePercent and AddMagicalDamagePercent.
	/// </summary>
	private void FF(Character ch)
	{
		foreach (Character allEventMonster in MonsterManager.Instance.allEventMonsterList)
		{
			allEventMonster.hp.AddPhysicalDamagePercent += _resultPercent.Value;
			allEventMonster.hp.AddMagicalDamagePercent += _resultPercent.Value;
		}
	}
}
