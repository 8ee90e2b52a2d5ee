/*
 * Adds a Polymorph component to each character with id 213 when the character event fires, in pvp
 * or normal play. It has no stat scaling, so Init returns a fixed grade value.
 */
using System.Collections.Generic;

using UnityEngine;

// 세이지 - 세이지 생명체 폴리모프
public class WP_SageGivePolymorph : WeaponBase
{
	public override int Init(int type, int stat)
	{
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < (int)CharacterType.assassin)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));

		informStringList.Add(Localization.Get("@WP_SageGivePolymorphText"));

		if (stat >= 0)
		{
			// Any non-negative stat reports 7, the value InitAddGrade gives to grade S.
			return 7;
		}
		else
		{
			return 0;
		}
	}

	public override void InGameInit(bool isPvp = false)
	{
		informStringList = new List<string>();
		if (_level.Value >= unlockLevel)
		{
			if (isPvp)
			{
				// As in the normal path, the handler is subscribed, but the description line is
				// skipped in pvp.
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
				return;
			}

			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;

			informStringList.Add(Localization.Get("@WP_SageGivePolymorphText"));
		}
	}


	void AtkPowerUp(Character charac)
	{
		if (charac.id != 213)		// 세이지 생명체가 아니면
			return;

		{
			// A new Polymorph is added on each event, with fixed arguments.
			Polymorph p = charac.gameObject.AddComponent<Polymorph>();
			p.Set(141, SkillConditionType.attackPercent, new MySecurityFloat(1), "dust", 20, 3);
		}
	}
}
