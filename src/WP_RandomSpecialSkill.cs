/*
 * Wraps one of twenty special effects picked by index and hands the work to it. For a preview with
 * a non-negative stat, Init builds the chosen effect on a temporary GameObject, runs its Init,
 * takes its text and result, and destroys the host. A negative stat yields only the condition
 * lines plus a fixed description and returns 0. InGameInit attaches the effect chosen by _type to
 * this weapon's own GameObject and runs its in-game setup. GetOption supplies each effect's base
 * and per-stat step values.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_RandomSpecialSkill : WeaponBase
{
	/// <summary>
	/// The type argument selects the effect here, while InGameInit uses _type. The same stat is
	/// passed on, so the effect computes its own value and grade.
	/// </summary>
	public override int Init(int type, int stat)
	{
		if (stat >= 0)
		{
			// The temporary host exists only for this preview, because the effect component must
			// sit on some GameObject for AddComponent to work.
			GameObject gameObject = new GameObject();
			WeaponBase option = GetOption(gameObject, type);
			int result = option.Init(type, stat);
			informStringList = option.informStringList;
			Object.Destroy(gameObject);
			return result;
		}
		// With a negative stat no effect is built, and the text shows only the unlock conditions
		// and one fixed line.
		informStringList = new List<string>();
		if (unlockLevel > 0)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		}
		if (mustClassType < 10)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		}
		informStringList.Add(Localization.Get("@WP_RandomSpecialSkillText"));
		return 0;
	}

	/// <summary>
	/// The effect becomes a further component on this weapon's GameObject, so it is kept with the
	/// weapon rather than destroyed, and its informStringList replaces this one's.
	/// </summary>
	public override void InGameInit(bool isPvp = false)
	{
		WeaponBase option = GetOption(base.gameObject, _type);
		CopyBaseTo(option);
		option.InGameInit(isPvp);
		informStringList = option.informStringList;
	}

	/// <summary>
	/// Twenty entries, 0 to 19, and any other index returns null. Each case attaches a component,
	/// copies base state, then sets unlockLevel and mustClassType from this wrapper along with its
	/// own base and step values.
	/// </summary>
	private WeaponBase GetOption(GameObject go, int idx)
	{
		switch (idx)
		{
		case 0:
		{
			WP_AtkRatePercent wP_AtkRatePercent = go.AddComponent<WP_AtkRatePercent>();
			CopyBaseTo(wP_AtkRatePercent);
			wP_AtkRatePercent.unlockLevel = unlockLevel;
			wP_AtkRatePercent.mustClassType = mustClassType;
			wP_AtkRatePercent.atkRatePercent = 6;
			wP_AtkRatePercent.interpolateValueUnit = 0.0014f;
			return wP_AtkRatePercent;
		}
		case 1:
		{
			WP_AtkPowerPercent wP_AtkPowerPercent = go.AddComponent<WP_AtkPowerPercent>();
			CopyBaseTo(wP_AtkPowerPercent);
			wP_AtkPowerPercent.unlockLevel = unlockLevel;
			wP_AtkPowerPercent.mustClassType = mustClassType;
			wP_AtkPowerPercent.atkPowerPercent = 10;
			wP_AtkPowerPercent.interpolateValueUnit = 0.002f;
			return wP_AtkPowerPercent;
		}
		case 2:
		{
			WP_Critical wP_Critical = go.AddComponent<WP_Critical>();
			CopyBaseTo(wP_Critical);
			wP_Critical.unlockLevel = unlockLevel;
			wP_Critical.mustClassType = mustClassType;
			wP_Critical.criticalPercent = 6;
			wP_Critical.interpolateValueUnit = 0.001f;
			return wP_Critical;
		}
		case 3:
		{
			WP_AtkRangeUp wP_AtkRangeUp = go.AddComponent<WP_AtkRangeUp>();
			CopyBaseTo(wP_AtkRangeUp);
			wP_AtkRangeUp.unlockLevel = unlockLevel;
			wP_AtkRangeUp.mustClassType = mustClassType;
			wP_AtkRangeUp.bonusAtkRange = 35;
			wP_AtkRangeUp.interpolateValueUnit = 0.002f;
			return wP_AtkRangeUp;
		}
		case 4:
		{
			WP_RunSpeedUp wP_RunSpeedUp = go.AddComponent<WP_RunSpeedUp>();
			CopyBaseTo(wP_RunSpeedUp);
			wP_RunSpeedUp.unlockLevel = unlockLevel;
			wP_RunSpeedUp.mustClassType = mustClassType;
			wP_RunSpeedUp.percent = 10;
			wP_RunSpeedUp.interpolateValueUnit = 0.001f;
			return wP_RunSpeedUp;
		}
		// Cases 5 to 7 use the same three effect types as the support wrapper's cases 0 to 2, but
		// with base 8 and step 0.0012 instead of 10 and 0.001.
		case 5:
		{
			WP_ReduceSkillCooltime wP_ReduceSkillCooltime = go.AddComponent<WP_ReduceSkillCooltime>();
			CopyBaseTo(wP_ReduceSkillCooltime);
			wP_ReduceSkillCooltime.unlockLevel = unlockLevel;
			wP_ReduceSkillCooltime.mustClassType = mustClassType;
			wP_ReduceSkillCooltime.percent = 8;
			wP_ReduceSkillCooltime.interpolateValueUnit = 0.0012f;
			return wP_ReduceSkillCooltime;
		}
		case 6:
		{
			WP_ReduceSkillFirePercent wP_ReduceSkillFirePercent = go.AddComponent<WP_ReduceSkillFirePercent>();
			CopyBaseTo(wP_ReduceSkillFirePercent);
			wP_ReduceSkillFirePercent.unlockLevel = unlockLevel;
			wP_ReduceSkillFirePercent.mustClassType = mustClassType;
			wP_ReduceSkillFirePercent.percent = 8;
			wP_ReduceSkillFirePercent.interpolateValueUnit = 0.0012f;
			return wP_ReduceSkillFirePercent;
		}
		// Traced through WP_ReduceSkillAtkCountPercent.Init: a negative stat shows 8~20, since
		// round(0.0012 × 10000) = 12; stat 5 gives 8 + 0.0012 × 200 = 8.24, shown as 8.2.
		case 7:
		{
			WP_ReduceSkillAtkCountPercent wP_ReduceSkillAtkCountPercent = go.AddComponent<WP_ReduceSkillAtkCountPercent>();
			CopyBaseTo(wP_ReduceSkillAtkCountPercent);
			wP_ReduceSkillAtkCountPercent.unlockLevel = unlockLevel;
			wP_ReduceSkillAtkCountPercent.mustClassType = mustClassType;
			wP_ReduceSkillAtkCountPercent.percent = 8;
			wP_ReduceSkillAtkCountPercent.interpolateValueUnit = 0.0012f;
			return wP_ReduceSkillAtkCountPercent;
		}
		// Traced through WP_ReduceClassUpgradePrice: the range reads 10~30. With stat 5 the value
		// is 10 + 0.002 × 200 = 10.4, and in game 0.104 is added to
		// item_reduceClassUpgradePricePercent.
		case 8:
		{
			WP_ReduceClassUpgradePrice wP_ReduceClassUpgradePrice = go.AddComponent<WP_ReduceClassUpgradePrice>();
			CopyBaseTo(wP_ReduceClassUpgradePrice);
			wP_ReduceClassUpgradePrice.unlockLevel = unlockLevel;
			wP_ReduceClassUpgradePrice.mustClassType = mustClassType;
			wP_ReduceClassUpgradePrice.percent = 10;
			wP_ReduceClassUpgradePrice.interpolateValueUnit = 0.002f;
			return wP_ReduceClassUpgradePrice;
		}
		// Base 10 and step 0.001 here, against 15 and 0.0015 for the same type in the support
		// wrapper.
		case 9:
		{
			WP_BonusSoul wP_BonusSoul = go.AddComponent<WP_BonusSoul>();
			CopyBaseTo(wP_BonusSoul);
			wP_BonusSoul.unlockLevel = unlockLevel;
			wP_BonusSoul.mustClassType = mustClassType;
			wP_BonusSoul.percent = 10;
			wP_BonusSoul.interpolateValueUnit = 0.001f;
			return wP_BonusSoul;
		}
		// WP_ManaRegen takes amount rather than percent: 3 with step 0.0012 here, where the
		// support wrapper uses 6 with 0.0006.
		case 10:
		{
			WP_ManaRegen wP_ManaRegen = go.AddComponent<WP_ManaRegen>();
			CopyBaseTo(wP_ManaRegen);
			wP_ManaRegen.unlockLevel = unlockLevel;
			wP_ManaRegen.mustClassType = mustClassType;
			wP_ManaRegen.amount = 3;
			wP_ManaRegen.interpolateValueUnit = 0.0012f;
			return wP_ManaRegen;
		}
		case 11:
		{
			WP_BossAddDamage wP_BossAddDamage = go.AddComponent<WP_BossAddDamage>();
			CopyBaseTo(wP_BossAddDamage);
			wP_BossAddDamage.unlockLevel = unlockLevel;
			wP_BossAddDamage.mustClassType = mustClassType;
			wP_BossAddDamage.percent = 14;
			wP_BossAddDamage.interpolateValueUnit = 0.0016f;
			return wP_BossAddDamage;
		}
		case 12:
		{
			WP_BonusAttributePower wP_BonusAttributePower = go.AddComponent<WP_BonusAttributePower>();
			CopyBaseTo(wP_BonusAttributePower);
			wP_BonusAttributePower.unlockLevel = unlockLevel;
			wP_BonusAttributePower.mustClassType = mustClassType;
			wP_BonusAttributePower.bonusPercent = 8;
			wP_BonusAttributePower.interpolateValueUnit = 0.0012f;
			return wP_BonusAttributePower;
		}
		// Cases 13 and 14 carry the same values as the support wrapper's cases 5 and 6.
		case 13:
		{
			WP_PowerUp_Fix wP_PowerUp_Fix = go.AddComponent<WP_PowerUp_Fix>();
			CopyBaseTo(wP_PowerUp_Fix);
			wP_PowerUp_Fix.unlockLevel = unlockLevel;
			wP_PowerUp_Fix.mustClassType = mustClassType;
			wP_PowerUp_Fix.percent = 50;
			wP_PowerUp_Fix.interpolateValueUnit = 0.015f;
			return wP_PowerUp_Fix;
		}
		case 14:
		{
			WP_PowerUp_Per wP_PowerUp_Per = go.AddComponent<WP_PowerUp_Per>();
			CopyBaseTo(wP_PowerUp_Per);
			wP_PowerUp_Per.unlockLevel = unlockLevel;
			wP_PowerUp_Per.mustClassType = mustClassType;
			wP_PowerUp_Per.percent = 30;
			wP_PowerUp_Per.interpolateValueUnit = 0.007f;
			return wP_PowerUp_Per;
		}
		// Cases 15 and 16 share one type and differ only in their grade and atkPowerPercent pairs:
		// grade 6 with 5, and grade 5 with 10.
		case 15:
		{
			WP_GradeAtkPowerPercent wP_GradeAtkPowerPercent = go.AddComponent<WP_GradeAtkPowerPercent>();
			CopyBaseTo(wP_GradeAtkPowerPercent);
			wP_GradeAtkPowerPercent.unlockLevel = unlockLevel;
			wP_GradeAtkPowerPercent.mustClassType = mustClassType;
			wP_GradeAtkPowerPercent.grade = 6;
			wP_GradeAtkPowerPercent.atkPowerPercent = 5;
			wP_GradeAtkPowerPercent.interpolateValueUnit = 0.001f;
			return wP_GradeAtkPowerPercent;
		}
		case 16:
		{
			WP_GradeAtkPowerPercent wP_GradeAtkPowerPercent2 = go.AddComponent<WP_GradeAtkPowerPercent>();
			CopyBaseTo(wP_GradeAtkPowerPercent2);
			wP_GradeAtkPowerPercent2.unlockLevel = unlockLevel;
			wP_GradeAtkPowerPercent2.mustClassType = mustClassType;
			wP_GradeAtkPowerPercent2.grade = 5;
			wP_GradeAtkPowerPercent2.atkPowerPercent = 10;
			wP_GradeAtkPowerPercent2.interpolateValueUnit = 0.001f;
			return wP_GradeAtkPowerPercent2;
		}
		case 17:
		{
			WP_BonusDamToStone wP_BonusDamToStone = go.AddComponent<WP_BonusDamToStone>();
			CopyBaseTo(wP_BonusDamToStone);
			wP_BonusDamToStone.unlockLevel = unlockLevel;
			wP_BonusDamToStone.mustClassType = mustClassType;
			wP_BonusDamToStone.percent_100 = 15;
			wP_BonusDamToStone.interpolateValueUnit = 0.0025f;
			return wP_BonusDamToStone;
		}
		case 18:
		{
			WP_GenLackOfUnit wP_GenLackOfUnit = go.AddComponent<WP_GenLackOfUnit>();
			CopyBaseTo(wP_GenLackOfUnit);
			wP_GenLackOfUnit.unlockLevel = unlockLevel;
			wP_GenLackOfUnit.mustClassType = mustClassType;
			wP_GenLackOfUnit.percent = 50;
			wP_GenLackOfUnit.interpolateValueUnit = 0.005f;
			return wP_GenLackOfUnit;
		}
		case 19:
		{
			WP_PowerUp_Dot wP_PowerUp_Dot = go.AddComponent<WP_PowerUp_Dot>();
			CopyBaseTo(wP_PowerUp_Dot);
			wP_PowerUp_Dot.unlockLevel = unlockLevel;
			wP_PowerUp_Dot.mustClassType = mustClassType;
			wP_PowerUp_Dot.percent = 50;
			wP_PowerUp_Dot.interpolateValueUnit = 0.01f;
			return wP_PowerUp_Dot;
		}
		// Indices outside 0 to 19 reach here, and the caller receives null.
		default:
			return null;
		}
	}
}
