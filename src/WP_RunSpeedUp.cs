/*
 * Raises run speed for characters of one class. InGameInit subscribes AtkPowerUp to the character
 * event of the pvp or normal play manager. The handler adds the percentage, as a fraction, to each
 * matching character's run bonus.
 */
using System.Collections.Generic;

using UnityEngine;

// 아처 - FF1
public class WP_RunSpeedUp : WeaponBase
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
			// For example, stat 25 becomes 1000; with percent 5 and unit 0.005 the text reads
			// 10.0, and the stat is rated C.
			stat = stat * 40;
			str = (percent + (interpolateValueUnit * stat)).ToString("0.0");
		}
		else
		{
			str = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		}

		informStringList.Add(string.Format(Localization.Get("@WP_RunSpeedUpText0"), str));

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
		informStringList = new List<string>();

		int statRatio = _stat * 40;
		_resultPercent = new MySecurityFloat(percent + (interpolateValueUnit * statRatio));
		if (_level.Value >= unlockLevel)
		{
			// In pvp the method returns before the description and grade are filled, so
			// informStringList stays empty.
			if (isPvp)
			{
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
				return;
			}

			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;

			informStringList.Add(GameManager.Instance.GetCharacName(_classType));
			informStringList.Add(string.Format(Localization.Get("@WP_RunSpeedUpText1"), _resultPercent.Value));

			InitAddGrade(statRatio);
		}
	}


	void AtkPowerUp(Character charac)
	{
		if (charac.classType != _classType)
			return;

		Run c = charac.run;
		{
			// For example, a result of 12 adds 0.12 to BonusRunSpeedPercent, once each time the
			// event fires for a character of this class.
			c.BonusRunSpeedPercent += (_resultPercent.Value * 0.01f);
		}
	}
}
