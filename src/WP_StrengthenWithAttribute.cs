/*
 * Increases the damage of characters whose AttributeType equals attributeType, outside pvp only.
 * InGameInit subscribes AtkPowerUp, which hooks AddDamage onto each matching character's Attack.
 * It also subscribes Collect, which unhooks AddDamage when such a character is removed. Init only
 * builds the description text and returns a grade value from the stat.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// 속성 몬스터 공격력 증가
public class WP_StrengthenWithAttribute : WeaponBase
{
	public int attributeType;
	public int damagePercent;
	public float interpolateValueUnit;

	MySecurityFloat _resultDamagePercent;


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
			stat = stat * 40;
			// For example, damagePercent 20 and unit 0.001 with stat 50 (ratio 2000) give 22.0.
			float percent = damagePercent + interpolateValueUnit * stat;
			str = percent.ToString("0.0");
		}
		else
		{
			str = damagePercent.ToString() + "~" + (damagePercent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
		}

		// Falls back to the text error when there is no localized name for this attribute number.
		string attrStr = "error";
		if (Localization.Exists("@WP_AttributeText" + attributeType))
		{
			attrStr = Localization.Get("@WP_AttributeText" + attributeType);
		}
		informStringList.Add(string.Format(Localization.Get("@WP_StrengthenWithAttributeText"), attrStr, str));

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
		if (isPvp)
		{
			// In pvp the component removes itself before subscribing anything.
			UnityEngine.Object.Destroy(this);
			return;
		}

		informStringList = new List<string>();
		int statRatio = _stat * 40;
		// Stored as a fraction. The example above becomes 0.2 + 0.02 = 0.22, and it is shown
		// multiplied back by 100.
		_resultDamagePercent = new MySecurityFloat(damagePercent * 0.01f + (interpolateValueUnit * statRatio * 0.01f));
		if (_level.Value >= unlockLevel)
		{
			PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
			PlayManager.Instance.fc_np_characSellBonus += Collect;

			string attrStr = "error";
			if (Localization.Exists("@WP_AttributeText" + attributeType))
			{
				attrStr = Localization.Get("@WP_AttributeText" + attributeType);
			}
			informStringList.Add(string.Format(Localization.Get("@WP_StrengthenWithAttributeText"), attrStr, (_resultDamagePercent.Value * 100).ToString("0.0")));
		}
	}

	void AtkPowerUp(Character charac)
	{
		if (charac.AttributeType != attributeType)
			return;

		Attack c = charac.GetComponent<Attack>();
		c.addDamage += AddDamage;
	}


	public void AddDamage(Hp targetHp, ref float damage)
	{
		// Scales the damage passed by reference. For example, 100 with 0.22 becomes 122.
		damage = damage + damage * _resultDamagePercent.Value;
	}


	bool Collect(Character charac, bool isJustDelete)
	{
		// Always returns true. Nothing is unhooked when isJustDelete is set or the attribute
		// differs.
		if (isJustDelete || charac.AttributeType != attributeType)
			return true;

		Attack c = charac.attack;
		{
			c.addDamage -= AddDamage;
		}

		return true;
	}
}
