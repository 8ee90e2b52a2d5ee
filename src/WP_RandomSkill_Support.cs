/*
 * Wraps one of seven support effects picked by index and hands the work to it. For a preview with
 * a non-negative stat, Init attaches the chosen effect to a throwaway GameObject, runs its Init,
 * keeps its text list and result, then destroys that host. With a negative stat it builds generic
 * text and returns 0. InGameInit instead attaches the effect to this weapon's own GameObject,
 * chosen by _type, and runs the effect's in-game setup. GetOption sets each effect's unlock level,
 * class requirement and tuning values.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_RandomSkill_Support : WeaponBase
{
	public override int Init(int type, int stat)
	{
		if (stat >= 0)
		{
			GameObject gameObject = new GameObject();
			WeaponBase option = GetOption(gameObject, type);
			int result = option.Init(type, stat);
			informStringList = option.informStringList;
			// The component was needed only to compute the text and return value, and the list
			// reference is already held, so its host can be destroyed.
			Object.Destroy(gameObject);
			return result;
		}
		// Negative stat: no concrete effect is built, so the text holds only the shared conditions
		// and one fixed description line.
		informStringList = new List<string>();
		if (unlockLevel > 0)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
		}
		// A value of 10 or more skips the class-restriction line.
		if (mustClassType < 10)
		{
			informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
		}
		informStringList.Add(Localization.Get("@WP_RandomSkill_SupportText"));
		return 0;
	}

	public override void InGameInit(bool isPvp = false)
	{
		WeaponBase option = GetOption(base.gameObject, _type);
		CopyBaseTo(option);
		option.InGameInit(isPvp);
		// Read after the effect's InGameInit, which may replace its list.
		informStringList = option.informStringList;
	}

	/// <summary>
	/// Indices 0 to 6 each map to an effect type, and any other index returns null. unlockLevel and
	/// mustClassType are set explicitly after CopyBaseTo.
	/// </summary>
	private WeaponBase GetOption(GameObject go, int idx)
	{
		switch (idx)
		{
		case 0:
		{
			WP_ReduceSkillCooltime wP_ReduceSkillCooltime = go.AddComponent<WP_ReduceSkillCooltime>();
			CopyBaseTo(wP_ReduceSkillCooltime);
			wP_ReduceSkillCooltime.unlockLevel = unlockLevel;
			wP_ReduceSkillCooltime.mustClassType = mustClassType;
			wP_ReduceSkillCooltime.percent = 10;
			wP_ReduceSkillCooltime.interpolateValueUnit = 0.001f;
			return wP_ReduceSkillCooltime;
		}
		case 1:
		{
			WP_ReduceSkillFirePercent wP_ReduceSkillFirePercent = go.AddComponent<WP_ReduceSkillFirePercent>();
			CopyBaseTo(wP_ReduceSkillFirePercent);
			wP_ReduceSkillFirePercent.unlockLevel = unlockLevel;
			wP_ReduceSkillFirePercent.mustClassType = mustClassType;
			wP_ReduceSkillFirePercent.percent = 10;
			wP_ReduceSkillFirePercent.interpolateValueUnit = 0.001f;
			return wP_ReduceSkillFirePercent;
		}
		// Traced through WP_ReduceSkillAtkCountPercent.Init: a negative stat shows 10~20, since
		// round(0.001 × 10000) = 10; stat 5 shows 10 + 0.001 × 200 = 10.2.
		case 2:
		{
			WP_ReduceSkillAtkCountPercent wP_ReduceSkillAtkCountPercent = go.AddComponent<WP_ReduceSkillAtkCountPercent>();
			CopyBaseTo(wP_ReduceSkillAtkCountPercent);
			wP_ReduceSkillAtkCountPercent.unlockLevel = unlockLevel;
			wP_ReduceSkillAtkCountPercent.mustClassType = mustClassType;
			wP_ReduceSkillAtkCountPercent.percent = 10;
			wP_ReduceSkillAtkCountPercent.interpolateValueUnit = 0.001f;
			return wP_ReduceSkillAtkCountPercent;
		}
		case 3:
		{
			WP_BonusSoul wP_BonusSoul = go.AddComponent<WP_BonusSoul>();
			CopyBaseTo(wP_BonusSoul);
			wP_BonusSoul.unlockLevel = unlockLevel;
			wP_BonusSoul.mustClassType = mustClassType;
			wP_BonusSoul.percent = 15;
			wP_BonusSoul.interpolateValueUnit = 0.0015f;
			return wP_BonusSoul;
		}
		case 4:
		{
			WP_ManaRegen wP_ManaRegen = go.AddComponent<WP_ManaRegen>();
			CopyBaseTo(wP_ManaRegen);
			wP_ManaRegen.unlockLevel = unlockLevel;
			wP_ManaRegen.mustClassType = mustClassType;
			wP_ManaRegen.amount = 6;
			wP_ManaRegen.interpolateValueUnit = 0.0006f;
			return wP_ManaRegen;
		}
		case 5:
		{
			WP_PowerUp_Fix wP_PowerUp_Fix = go.AddComponent<WP_PowerUp_Fix>();
			CopyBaseTo(wP_PowerUp_Fix);
			wP_PowerUp_Fix.unlockLevel = unlockLevel;
			wP_PowerUp_Fix.mustClassType = mustClassType;
			wP_PowerUp_Fix.percent = 50;
			wP_PowerUp_Fix.interpolateValueUnit = 0.015f;
			return wP_PowerUp_Fix;
		}
		case 6:
		{
			WP_PowerUp_Per wP_PowerUp_Per = go.AddComponent<WP_PowerUp_Per>();
			CopyBaseTo(wP_PowerUp_Per);
			wP_PowerUp_Per.unlockLevel = unlockLevel;
			wP_PowerUp_Per.mustClassType = mustClassType;
			wP_PowerUp_Per.percent = 30;
			wP_PowerUp_Per.interpolateValueUnit = 0.007f;
			return wP_PowerUp_Per;
		}
		default:
			return null;
		}
	}
}
