/*
 * Gives characters whose id is listed in characIds one randomly chosen skill component when the
 * play manager raises its character bonus event. Init builds the description list from the
 * unlock-level and class conditions, the bracketed character names and the skill text. InGameInit
 * takes a random source from RandomManager and, once the weapon level reaches unlockLevel,
 * subscribes AddSkill to the PvP or the normal play manager. AddSkill filters characters by id,
 * draws an index, and GiveSkill turns that index into one of twenty fixed component setups.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_AddRandomSkill : WeaponBase
{
	/// <summary>
	/// Character ids that can receive a skill. The same array drives the bracketed names in the
	/// description, so an empty array matches no character and adds no names.
	/// </summary>
	public int[] characIds;

	/// <summary>
	/// Random source assigned in InGameInit. AddSkill relies on InGameInit having run first, since
	/// the field starts out null.
	/// </summary>
	private MyRan myRan;

	/// <summary>
	/// Rebuilds informStringList from scratch on each call. The condition lines are added only when
	/// unlockLevel is positive or mustClassType is below 10. Each id then adds three entries ("[",
	/// name, "]"), so two ids add six entries before the closing skill text.
	/// </summary>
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
		for (int i = 0; i < characIds.Length; i++)
		{
			informStringList.Add("[");
			informStringList.Add(GameManager.Instance.GetCharacName(characIds[i]));
			informStringList.Add("]");
		}
		informStringList.Add(Localization.Get("@WP_AddRandomSkillText"));
		// The return value does not depend on how large stat is: any stat of zero or more gives 8,
		// and a negative stat gives 0.
		if (stat >= 0)
		{
			return 8;
		}
		return 0;
	}

	/// <summary>
	/// myRan is taken before the level check, so it is set even while the weapon is locked. Below
	/// unlockLevel nothing is subscribed and informStringList stays empty.
	/// </summary>
	public override void InGameInit(bool isPvp = false)
	{
		myRan = RandomManager.GetRan();
		informStringList = new List<string>();
		if (_level.Value >= unlockLevel)
		{
			if (isPvp)
			{
				// In PvP the method returns right after subscribing, so the description list stays
				// empty in that mode.
				Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AddSkill;
				return;
			}
			PlayManager.Instance.ac_cp_characBonus += AddSkill;
			for (int i = 0; i < characIds.Length; i++)
			{
				informStringList.Add("[");
				informStringList.Add(GameManager.Instance.GetCharacName(characIds[i]));
				informStringList.Add("]");
			}
			informStringList.Add(Localization.Get("@WP_AddRandomSkillText"));
		}
	}

	/// <summary>
	/// Searches characIds linearly for charac.id and stops at the first match, so a duplicate id
	/// changes nothing. A character that does not match draws no random number, so the random
	/// sequence advances only for target characters.
	/// </summary>
	public void AddSkill(Character charac)
	{
		bool isTarget = false;
		for (int i = 0; i < characIds.Length; i++)
		{
			if (charac.id == characIds[i])
			{
				isTarget = true;
				break;
			}
		}
		if (isTarget)
		{
			GiveSkill(charac, myRan.Ran(0, 20));
		}
	}

	/// <summary>
	/// Each case attaches a new component to the character's GameObject and configures it with one
	/// fixed Set call. This method never removes earlier components, so a character that passes
	/// through AddSkill twice can end up with two skills or two copies of the same one.
	/// </summary>
	private void GiveSkill(Character charac, int idx)
	{
		switch (idx)
		{
		case 0:
		{
			NoShoot_MultiAttack noShoot_MultiAttack = charac.gameObject.AddComponent<NoShoot_MultiAttack>();
			noShoot_MultiAttack.Set(4, SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(100f), new MySecurityFloat(0f), new MySecurityFloat(100f), "dust", 20f, 4, PosType.targetMiddle);
			break;
		}
		case 1:
		{
			// Cases 1 and 16 add the continuous buff and debuff components, whose Set calls take
			// only four arguments.
			ContinueBuff_R continueBuff_R = charac.gameObject.AddComponent<ContinueBuff_R>();
			continueBuff_R.Set(9, BuffType.percentAtkPower, 20f, new MySecurityFloat(10f));
			break;
		}
		case 2:
		{
			// TimerBuff_S is used twice: here with BuffType.percentAtkRate, and in case 13 with
			// BuffType.percentAtkPower and different values.
			TimerBuff_S timerBuff_S = charac.gameObject.AddComponent<TimerBuff_S>();
			timerBuff_S.Set(405, new MySecurityFloat(100f), BuffType.percentAtkRate, 1200, "floodFire", PosType.myCeil, 300, new MySecurityFloat(50f));
			break;
		}
		case 3:
		{
			// NoShootAttack_R_NoActive is set up by seven cases (3, 8, 9, 14, 15, 17, 19), each
			// with its own arguments. Its Set takes a bool after the damage type, which the
			// _Active variant in cases 10 and 11 does not.
			NoShootAttack_R_NoActive noShootAttack_R_NoActive = charac.gameObject.AddComponent<NoShootAttack_R_NoActive>();
			noShootAttack_R_NoActive.Set(400, SkillConditionType.attackPercent, DamageType.physical, false, AtkWayType.percent, new MySecurityFloat(100f), new MySecurityFloat(0f), new MySecurityFloat(100f), null, 15f, 30, PosType.myFloor);
			break;
		}
		case 4:
		{
			// Cases 4 and 12 are the two debuff attacks: case 4 applies DebuffType.def and case 12
			// applies DebuffType.stun.
			Debuf_NoShoot_S_NoActive debuf_NoShoot_S_NoActive = charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive>();
			debuf_NoShoot_S_NoActive.Set(417, SkillConditionType.attackPercent, DamageType.physical, AtkWayType.fix, DebuffType.def, new MySecurityFloat(100f), new MySecurityFloat(0f), new MySecurityFloat(0f), null, PosType.targetCeil, true, 6000000, new MySecurityFloat(15f));
			break;
		}
		case 5:
		{
			SectorShootAttack_A sectorShootAttack_A = charac.gameObject.AddComponent<SectorShootAttack_A>();
			sectorShootAttack_A.Set(414, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(10f), new MySecurityFloat(2000f), new MySecurityFloat(80f), "sectorEmissionBoom", 1.5f);
			break;
		}
		case 6:
		{
			ValkyrieWakeUp valkyrieWakeUp = charac.gameObject.AddComponent<ValkyrieWakeUp>();
			valkyrieWakeUp.Set(159, new MySecurityFloat(100f), 1200, null, 18f, 30, new MySecurityFloat(0.1f), 600);
			break;
		}
		case 7:
		{
			TimerBuff_R timerBuff_R = charac.gameObject.AddComponent<TimerBuff_R>();
			timerBuff_R.Set(32, new MySecurityFloat(100f), BuffType.percentAtkPower, 1200, "cowEffect", 20f, PosType.myCeil, 600, new MySecurityFloat(20f));
			break;
		}
		case 8:
		{
			// Cases 8 and 9 pass SkillConditionType.attackCount, while the other attack cases pass
			// attackPercent. Case 18 is the only other case that uses attackCount.
			NoShootAttack_R_NoActive noShootAttack_R_NoActive = charac.gameObject.AddComponent<NoShootAttack_R_NoActive>();
			noShootAttack_R_NoActive.Set(21, SkillConditionType.attackCount, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(5f), new MySecurityFloat(0f), new MySecurityFloat(130f), "powerStrike", 15f, 30, PosType.targetMiddle);
			break;
		}
		case 9:
		{
			NoShootAttack_R_NoActive noShootAttack_R_NoActive = charac.gameObject.AddComponent<NoShootAttack_R_NoActive>();
			noShootAttack_R_NoActive.Set(21, SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(20f), new MySecurityFloat(0f), new MySecurityFloat(300f), "blueExplosion", 25f, 30, PosType.targetMiddle);
			break;
		}
		case 10:
		{
			NoShootAttack_R_Active noShootAttack_R_Active = charac.gameObject.AddComponent<NoShootAttack_R_Active>();
			noShootAttack_R_Active.Set(21, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(5f), new MySecurityFloat(2000f), new MySecurityFloat(70f), "fantasticBoom", 15f, 30, PosType.targetMiddle);
			break;
		}
		case 11:
		{
			NoShootAttack_R_Active noShootAttack_R_Active = charac.gameObject.AddComponent<NoShootAttack_R_Active>();
			// Only case 11 passes the trailing bool and float to NoShootAttack_R_Active.Set; case
			// 10 calls it without them.
			noShootAttack_R_Active.Set(68, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.curHpPercent, new MySecurityFloat(8f), new MySecurityFloat(2f), new MySecurityFloat(2f), "PS200", 15f, 30, PosType.targetFloor, true, 0.833333f);
			break;
		}
		case 12:
		{
			Debuf_NoShoot_R_NoActive debuf_NoShoot_R_NoActive = charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive>();
			debuf_NoShoot_R_NoActive.Set(50, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.stun, new MySecurityFloat(15f), new MySecurityFloat(0f), new MySecurityFloat(0f), "powerStrike", 15f, 100, PosType.targetMiddle, true, 90, new MySecurityFloat(1f));
			break;
		}
		case 13:
		{
			TimerBuff_S timerBuff_S = charac.gameObject.AddComponent<TimerBuff_S>();
			timerBuff_S.Set(32, new MySecurityFloat(100f), BuffType.percentAtkPower, 600, null, PosType.myCeil, 300, new MySecurityFloat(100f));
			break;
		}
		case 14:
		{
			NoShootAttack_R_NoActive noShootAttack_R_NoActive = charac.gameObject.AddComponent<NoShootAttack_R_NoActive>();
			noShootAttack_R_NoActive.Set(91, SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.maxHpPercent, new MySecurityFloat(5f), new MySecurityFloat(0f), new MySecurityFloat(5f), "bigExplosion", 13f, 30, PosType.targetFloor);
			break;
		}
		case 15:
		{
			NoShootAttack_R_NoActive noShootAttack_R_NoActive = charac.gameObject.AddComponent<NoShootAttack_R_NoActive>();
			noShootAttack_R_NoActive.Set(91, SkillConditionType.attackPercent, DamageType.physical, false, AtkWayType.percent, new MySecurityFloat(20f), new MySecurityFloat(0f), new MySecurityFloat(200f), "powerStrike", 15f, 30, PosType.targetMiddle);
			break;
		}
		case 16:
		{
			ContinueDeBuff_R continueDeBuff_R = charac.gameObject.AddComponent<ContinueDeBuff_R>();
			continueDeBuff_R.Set(111, DebuffType.def, 27f, new MySecurityFloat(55f));
			break;
		}
		case 17:
		{
			NoShootAttack_R_NoActive noShootAttack_R_NoActive = charac.gameObject.AddComponent<NoShootAttack_R_NoActive>();
			noShootAttack_R_NoActive.Set(153, SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.hybrid, new MySecurityFloat(15f), new MySecurityFloat(1500f), new MySecurityFloat(200f), "blueExplosion", 25f, 30, PosType.targetMiddle);
			break;
		}
		case 18:
		{
			NoShootAttack_S_NoActive noShootAttack_S_NoActive = charac.gameObject.AddComponent<NoShootAttack_S_NoActive>();
			noShootAttack_S_NoActive.Set(153, SkillConditionType.attackCount, DamageType.physical, AtkWayType.maxHpPercent, new MySecurityFloat(30f), new MySecurityFloat(2f), new MySecurityFloat(40f), "lightShot", PosType.targetMiddle);
			break;
		}
		case 19:
		{
			NoShootAttack_R_NoActive noShootAttack_R_NoActive = charac.gameObject.AddComponent<NoShootAttack_R_NoActive>();
			noShootAttack_R_NoActive.Set(139, SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.hybrid, new MySecurityFloat(20f), new MySecurityFloat(2500f), new MySecurityFloat(100f), null, 20f, 30, PosType.targetMiddle);
			break;
		}
		// Reached for any drawn index outside 0 to 19, in which case the character gets no skill.
		default:
			break;
		}
	}
}
