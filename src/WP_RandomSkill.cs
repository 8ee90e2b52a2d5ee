/*
 * Stands in for one of fifteen option components, picked by the type index and given base values
 * and interpolation units that depend on skillRank. With a real stat, Init runs a throwaway option
 * to get its stat-specific text and return value. With a negative stat, Init builds a generic text
 * of its own. InGameInit attaches the chosen option to this object, copies base data into it, lets
 * it apply its effect and then takes over its text. Both entry points first force the high rank
 * for ids 300 to 315 with unlockLevel 20.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_RandomSkill : WeaponBase
{
	/// <summary>
	/// The rank only selects which pair of base value and unit GetOption writes into the option.
	/// </summary>
	public enum SkillRank
	{
		intermediate,
		high,
	}
	public SkillRank skillRank;

    public override int Init (int type, int stat)
    {
		// This must run before GetOption, which reads skillRank. Any other item keeps the rank it
		// was configured with.
		if (_id >= 300 && _id <= 315 && unlockLevel == 20)
			skillRank = SkillRank.high;

		// With a real stat the option's own Init applies its formula and text. For example, rank
		// high, type 1 and stat 5 give a WP_AtkPowerPercent with 10 and 0.001, scaled stat 200,
		// showing "10.2".
		if (stat >= 0)
		{
			GameObject go = new GameObject();
			WeaponBase option = GetOption(go, type);
			int heroLevel = option.Init(type, stat);
			informStringList = option.informStringList;
			// Only the temporary object is destroyed, and informStringList keeps the reference to
			// the option's list built above.
			Destroy(go);
			return heroLevel;
		}

		// A negative stat is not forwarded, so no numeric range appears: the text only names the
		// unlock conditions and the rank.
		informStringList = new List<string>();
		if (unlockLevel > 0)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		if (mustClassType < 10)
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));

		switch (skillRank)
		{
		case SkillRank.intermediate:
			informStringList.Add(Localization.Get("@WP_RandomSkillText0"));
			break;
		case SkillRank.high:
			informStringList.Add(Localization.Get("@WP_RandomSkillText1"));
			break;
		}

		return 0;
    }

	/// <summary>
	/// Unlike Init, the option is added to this object itself, so it stays alongside this component
	/// and keeps its effect.
	/// </summary>
	public override void InGameInit (bool isPvp = false)
	{
		if (_id >= 300 && _id <= 315 && unlockLevel == 20)
			skillRank = SkillRank.high;

		WeaponBase option = GetOption(gameObject, _type);

		// The option's InGameInit reads its own _level and _stat, so the base copy has to come
		// before it.
		CopyBaseTo(option);
		option.InGameInit(isPvp);

		// This is read after InGameInit, since options such as WP_ManaRegen create a new list
		// there.
		informStringList = option.informStringList;
	}

	/// <summary>
	/// Each case adds the option component to go and copies base data, unlockLevel and
	/// mustClassType into it. It then sets the option's base value and unit for the rank, which the
	/// option's stat × 40 formula uses.
	/// </summary>
	private WeaponBase GetOption (GameObject go, int idx)
	{		
		switch (idx)
		{
		// Type 0 intermediate has base 5 and unit 0.0004, so at scaled stat 10000 the top value is
		// 9.
		case 0:
			WP_AtkRatePercent atkRatePercent = go.AddComponent<WP_AtkRatePercent>();
			CopyBaseTo(atkRatePercent);
			atkRatePercent.unlockLevel = unlockLevel;
			atkRatePercent.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				atkRatePercent.atkRatePercent = 5;
				atkRatePercent.interpolateValueUnit = 0.0004f;
				break;
			case SkillRank.high:
				atkRatePercent.atkRatePercent = 5;
				atkRatePercent.interpolateValueUnit = 0.0008f;
				break;
			}

			return atkRatePercent;
		case 1:
			WP_AtkPowerPercent atkPowerPercent = go.AddComponent<WP_AtkPowerPercent>();
			CopyBaseTo(atkPowerPercent);
			atkPowerPercent.unlockLevel = unlockLevel;
			atkPowerPercent.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				atkPowerPercent.atkPowerPercent = 8;
				atkPowerPercent.interpolateValueUnit = 0.0006f;
				break;
			case SkillRank.high:
				// Type 1 high raises both the base (8 to 10) and the unit (0.0006 to 0.001) over
				// intermediate.
				atkPowerPercent.atkPowerPercent = 10;
				atkPowerPercent.interpolateValueUnit = 0.001f;
				break;
			}

			return atkPowerPercent;
		case 2:
			WP_Critical critical = go.AddComponent<WP_Critical>();
			CopyBaseTo(critical);
			critical.unlockLevel = unlockLevel;
			critical.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				critical.criticalPercent = 5;
				critical.interpolateValueUnit = 0.0002f;
				break;
			case SkillRank.high:
				critical.criticalPercent = 6;
				critical.interpolateValueUnit = 0.0004f;
				break;
			}
			
			return critical;
		case 3:
			WP_AtkRangeUp atkRange = go.AddComponent<WP_AtkRangeUp>();
			CopyBaseTo(atkRange);
			atkRange.unlockLevel = unlockLevel;
			atkRange.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				atkRange.bonusAtkRange = 25;
				atkRange.interpolateValueUnit = 0.001f;
				break;
			case SkillRank.high:
				atkRange.bonusAtkRange = 35;
				atkRange.interpolateValueUnit = 0.001f;
				break;
			}
			
			return atkRange;
		case 4:
			WP_RunSpeedUp runSpeed = go.AddComponent<WP_RunSpeedUp>();
			CopyBaseTo(runSpeed);
			runSpeed.unlockLevel = unlockLevel;
			runSpeed.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				runSpeed.percent = 6;
				runSpeed.interpolateValueUnit = 0.0006f;
				break;
			case SkillRank.high:
				// High has the larger base but the smaller unit here, and the two ranks reach
				// equal values only at scaled stat 20000.
				runSpeed.percent = 10;
				runSpeed.interpolateValueUnit = 0.0004f;
				break;
			}
			
			return runSpeed;
		case 5:
			WP_ReduceSkillCooltime reduceCooltime = go.AddComponent<WP_ReduceSkillCooltime>();
			CopyBaseTo(reduceCooltime);
			reduceCooltime.unlockLevel = unlockLevel;
			reduceCooltime.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				reduceCooltime.percent = 3;
				reduceCooltime.interpolateValueUnit = 0.0006f;
				break;
			case SkillRank.high:
				reduceCooltime.percent = 6;
				reduceCooltime.interpolateValueUnit = 0.0006f;
				break;
			}

			return reduceCooltime;
		case 6:
			WP_ReduceSkillFirePercent reduceCoolDown = go.AddComponent<WP_ReduceSkillFirePercent>();
			CopyBaseTo(reduceCoolDown);
			reduceCoolDown.unlockLevel = unlockLevel;
			reduceCoolDown.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				reduceCoolDown.percent = 3;
				reduceCoolDown.interpolateValueUnit = 0.0006f;
				break;
			case SkillRank.high:
				reduceCoolDown.percent = 5;
				reduceCoolDown.interpolateValueUnit = 0.0007f;
				break;
			}

			return reduceCoolDown;
		case 7:
			WP_ReduceSkillAtkCountPercent reduceAtkCount = go.AddComponent<WP_ReduceSkillAtkCountPercent>();
			CopyBaseTo(reduceAtkCount);
			reduceAtkCount.unlockLevel = unlockLevel;
			reduceAtkCount.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				reduceAtkCount.percent = 5;
				reduceAtkCount.interpolateValueUnit = 0.0008f;
				break;
			case SkillRank.high:
				reduceAtkCount.percent = 7;
				reduceAtkCount.interpolateValueUnit = 0.0008f;
				break;
			}

			return reduceAtkCount;
		case 8:
			WP_ReduceClassUpgradePrice reduceClassPrice = go.AddComponent<WP_ReduceClassUpgradePrice>();
			CopyBaseTo(reduceClassPrice);
			reduceClassPrice.unlockLevel = unlockLevel;
			reduceClassPrice.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				reduceClassPrice.percent = 8;
				reduceClassPrice.interpolateValueUnit = 0.0008f;
				break;
			case SkillRank.high:
				reduceClassPrice.percent = 10;
				reduceClassPrice.interpolateValueUnit = 0.0012f;
				break;
			}

			return reduceClassPrice;
		case 9:
			WP_BonusSoul bonusSoul = go.AddComponent<WP_BonusSoul>();
			CopyBaseTo(bonusSoul);
			bonusSoul.unlockLevel = unlockLevel;
			bonusSoul.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				bonusSoul.percent = 8;
				bonusSoul.interpolateValueUnit = 0.0014f;
				break;
			case SkillRank.high:
				bonusSoul.percent = 10;
				bonusSoul.interpolateValueUnit = 0.002f;
				break;
			}

			return bonusSoul;
		case 10:
			// Type 10 intermediate gives amount 2 and unit 0.0005, so stat 250 scales to 10000 and
			// Init shows "7.0".
			WP_ManaRegen manaRegen = go.AddComponent<WP_ManaRegen>();
			CopyBaseTo(manaRegen);
			manaRegen.unlockLevel = unlockLevel;
			manaRegen.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				manaRegen.amount = 2;
				manaRegen.interpolateValueUnit = 0.0005f;
				break;
			case SkillRank.high:
				manaRegen.amount = 3;
				manaRegen.interpolateValueUnit = 0.0006f;
				break;
			}
			
			return manaRegen;
		case 11:
			WP_GameEndBonusGold gameEndGold = go.AddComponent<WP_GameEndBonusGold>();
			CopyBaseTo(gameEndGold);
			gameEndGold.unlockLevel = unlockLevel;
			gameEndGold.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				gameEndGold.percent = 8;
				gameEndGold.interpolateValueUnit = 0.0009f;
				break;
			case SkillRank.high:
				gameEndGold.percent = 12;
				gameEndGold.interpolateValueUnit = 0.0011f;
				break;
			}

			return gameEndGold;
		case 12:
			WP_GameEndBonusExp gameEnExp = go.AddComponent<WP_GameEndBonusExp>();
			CopyBaseTo(gameEnExp);
			gameEnExp.unlockLevel = unlockLevel;
			gameEnExp.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				gameEnExp.percent = 8;
				gameEnExp.interpolateValueUnit = 0.0009f;
				break;
			case SkillRank.high:
				gameEnExp.percent = 12;
				gameEnExp.interpolateValueUnit = 0.0011f;
				break;
			}

			return gameEnExp;
		case 13:
			WP_BossAddDamage bossAddDamage = go.AddComponent<WP_BossAddDamage>();
			CopyBaseTo(bossAddDamage);
			bossAddDamage.unlockLevel = unlockLevel;
			bossAddDamage.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				bossAddDamage.percent = 11;
				bossAddDamage.interpolateValueUnit = 0.0008f;
				break;
			case SkillRank.high:
				bossAddDamage.percent = 14;
				bossAddDamage.interpolateValueUnit = 0.001f;
				break;
			}
			
			return bossAddDamage;
		case 14:
			WP_BonusAttributePower bonusAttrDamage = go.AddComponent<WP_BonusAttributePower>();
			CopyBaseTo(bonusAttrDamage);
			bonusAttrDamage.unlockLevel = unlockLevel;
			bonusAttrDamage.mustClassType = mustClassType;

			switch (skillRank)
			{
			case SkillRank.intermediate:
				bonusAttrDamage.bonusPercent = 4;
				bonusAttrDamage.interpolateValueUnit = 0.0008f;
				break;
			case SkillRank.high:
				bonusAttrDamage.bonusPercent = 8;
				bonusAttrDamage.interpolateValueUnit = 0.0008f;
				break;
			}

			return bonusAttrDamage;
		// Indexes outside 0 to 14 get no option.
		default:
			return null;
		}
	}
}
