/*
 * Wraps one of seven attack-related option components, picked by the type index, each with a fixed
 * base value and unit. With a real stat, Init runs a temporary option for its stat-specific text
 * and return value. With a negative stat, Init lists the unlock conditions and a generic line.
 * InGameInit attaches the option to this object, copies base data into it and runs its InGameInit
 * before taking its text.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_RandomSkill_Attack : WeaponBase
{
	public override int Init (int type, int stat)
	{
		// Example: type 1 and stat 5 create a WP_AtkPowerPercent with 10 and 0.002, so its Init
		// shows "10.4".
		if (stat >= 0)
		{
			GameObject go = new GameObject();
			WeaponBase option = GetOption(go, type);
			int heroLevel = option.Init(type, stat);
			informStringList = option.informStringList;
			// Destroying go removes the throwaway option, and the text list survives through the
			// reference kept above.
			Destroy(go);
			return heroLevel;
		}
		
		informStringList = new List<string>();
		
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < 10)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));

		informStringList.Add(Localization.Get("@WP_RandomSkill_AttackText"));
			
		return 0;
	}
	
	public override void InGameInit (bool isPvp = false)
	{
		// The option goes on this object and keeps its effect, and base data must be copied in
		// before its InGameInit runs.
		WeaponBase option = GetOption(gameObject, _type);

		CopyBaseTo(option);
		option.InGameInit(isPvp);
		
		informStringList = option.informStringList;
	}
	
	/// <summary>
	/// Unlike WP_RandomSkill there is no rank. Each case sets one fixed base and unit after copying
	/// base data, unlockLevel and mustClassType, and indexes outside 0 to 6 return null.
	/// </summary>
	private WeaponBase GetOption (GameObject go, int idx)
	{		
		switch (idx)
		{
		case 0:
			WP_AtkRatePercent atkRatePercent = go.AddComponent<WP_AtkRatePercent>();
			CopyBaseTo(atkRatePercent);
			atkRatePercent.unlockLevel = unlockLevel;
			atkRatePercent.mustClassType = mustClassType;
			atkRatePercent.atkRatePercent = 10;
			atkRatePercent.interpolateValueUnit = 0.001f;
			return atkRatePercent;
		case 1:
			WP_AtkPowerPercent atkPowerPercent = go.AddComponent<WP_AtkPowerPercent>();
			CopyBaseTo(atkPowerPercent);
			atkPowerPercent.unlockLevel = unlockLevel;
			atkPowerPercent.mustClassType = mustClassType;
			atkPowerPercent.atkPowerPercent = 10;
			atkPowerPercent.interpolateValueUnit = 0.002f;
			return atkPowerPercent;
		case 2:
			WP_Critical critical = go.AddComponent<WP_Critical>();
			CopyBaseTo(critical);
			critical.unlockLevel = unlockLevel;
			critical.mustClassType = mustClassType;
			critical.criticalPercent = 8;
			critical.interpolateValueUnit = 0.0007f;
			return critical;
		case 3:
			WP_AtkRangeUp atkRange = go.AddComponent<WP_AtkRangeUp>();
			CopyBaseTo(atkRange);
			atkRange.unlockLevel = unlockLevel;
			atkRange.mustClassType = mustClassType;
			atkRange.bonusAtkRange = 35;
			atkRange.interpolateValueUnit = 0.0015f;
			return atkRange;
		case 4:
			WP_BossAddDamage bossAddDamage = go.AddComponent<WP_BossAddDamage>();
			CopyBaseTo(bossAddDamage);
			bossAddDamage.unlockLevel = unlockLevel;
			bossAddDamage.mustClassType = mustClassType;
			bossAddDamage.percent = 16;
			bossAddDamage.interpolateValueUnit = 0.0014f;
			return bossAddDamage;
		case 5: ;
			WP_BonusAttributePower bonusAttrDamage = go.AddComponent<WP_BonusAttributePower>();
			CopyBaseTo(bonusAttrDamage);
			bonusAttrDamage.unlockLevel = unlockLevel;
			bonusAttrDamage.mustClassType = mustClassType;
			bonusAttrDamage.bonusPercent = 10;
			bonusAttrDamage.interpolateValueUnit = 0.0015f;
			return bonusAttrDamage;
		case 6: ;
			WP_BonusDamToStone bonusStoneDamage = go.AddComponent<WP_BonusDamToStone>();
			CopyBaseTo(bonusStoneDamage);
			bonusStoneDamage.unlockLevel = unlockLevel;
			bonusStoneDamage.mustClassType = mustClassType;
			// At scaled stat 10000 the unit 0.0025 adds 25 to this base of 15.
			bonusStoneDamage.percent_100 = 15;
			bonusStoneDamage.interpolateValueUnit = 0.0025f;
			return bonusStoneDamage;
		default:
			return null;
		}
	}
}
