/*
 * Builds each hero's skill set for a battle by switching on charac.id and calling AddComponent and
 * then Set for every skill component that id owns. The method keeps no state of its own:
 * everything it produces lives on the hero's GameObject. The Set argument lists follow a few
 * shapes shared by component families (the _R_ and _S_ forms, the Timer forms and the Condition
 * forms). The same leading number recurs across cases and even across component types. Some cases
 * name other hero ids through revival, rebirth, summons or buff lists, which ties those case
 * labels together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Host for per-battle hero setup; the method shown here attaches every skill component a hero owns
/// according to its id.
/// </summary>
public partial class PlayManager : ManagerBase {

	/// <summary>
	/// Attaches skill components to the hero's GameObject according to charac.id. Each call adds
	/// new components, so calling this twice for the same hero stacks duplicate skills on it. An id
	/// with no matching case, and the ids listed with only a break, get no skill components at all.
	/// </summary>
	public void AuthorizeAbillity(Character charac)
	{
		// Dispatch on the hero id. Several ids share a case, and many cases attach two to four
		// components. Each component receives its own settings through Set.
		switch(charac.id)
		{
		// Ids 0, 1 and 2 fall through to a break, so these heroes keep only their plain attack.
		case 0:
		// The switch has no default label, so an id that matches none of these labels, such as 6
		// or 150, leaves the switch silently and raises no error.
		case 1:
		case 2:
			break;
		// Ids 3, 400 and 401 share an empty case and receive no skill components.
		case 3:
		case 400:
		case 401:
			break;
		// Ids 4 and 5 receive no skill components either.
		case 4:
		case 5:
			break;
		// The first argument to each Set is a number that several cases reuse on purpose. Cases 10
		// and 75 both pass 0 to FireStraightFlyObj, and many cases pass 400 to
		// NoShootAttack_R_NoActive. Changing the number in one case changes only that case's call,
		// not the others that share it.
		case 10:
			// Values that feed into damage are wrapped in MySecurityFloat, while counts,
			// frame-like timings and effect names are passed as plain values. Keep each argument
			// in the same kind when editing.
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set(0,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, new MySecurityFloat(12), new MySecurityFloat(312), new MySecurityFloat(0), "swordEnergy", 0.6f, 12, 10, 0, false);
			break;
		case 11:
			// In nearly every attack call, the three MySecurityFloats after the AtkWayType follow
			// that way. With fix the second holds a flat figure and the third is 0 (10, 171, 0
			// here). With percent the second is 0 and the third holds the figure (case 13: 15, 0,
			// 68). With hybrid both are filled (case 65: 10, 300, 162). The first of the three
			// sits next to the SkillConditionType given earlier in the call.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set(15,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(10), new MySecurityFloat(171), new MySecurityFloat(0), "lightColumn", 9, 100, PosType.targetFloor, true, 120, new MySecurityFloat(10f));
			break;
		// Id 12 is left without skill components, so it falls back to its plain attack.
		case 12:
			break;
		case 13:
			// ShootAttack_R_Active calls end with an effect key, a float and an int (9 and 30
			// here) and take no PosType or trailing bool, unlike the NoShoot forms. Number 402
			// also belongs to a NoShootAttack_R_NoActive in case 106, so a number does not
			// identify one component type.
			charac.gameObject.AddComponent<ShootAttack_R_Active> ().Set(402,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(68), "silverArrow", 9, 30);
			break;
		case 14:
			// TimerBuff_S takes two ints, 900 and 300 here. In every TimerBuff_S call in this
			// method the first is the larger of the pair, for example 1200 and 300 in case 53, or
			// 1500 and 180 in case 207. The closing MySecurityFloat, 66 here, ranges from 15 in
			// case 376 to 834 in case 203.
			charac.gameObject.AddComponent<TimerBuff_S> ().Set(1,new MySecurityFloat(100), BuffType.fixAtkPower, 900,"wolfEffect",PosType.myCeil , 300,new MySecurityFloat(66));
			break;
		case 15:
			// ContinueBuff_R takes a BuffType, a float and one MySecurityFloat. Case 51 repeats
			// this shape for percentAtkPower with 15 in place of 5. The float is 20f in most
			// calls, but some pass 25f, 18f, 15f, 10f or 8f.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(2,BuffType.percentAtkPower, 20f, new MySecurityFloat(5));
			break;
		case 16:
			// The _S_ attack forms, such as NoShootAttack_S_Active here, go straight from the
			// effect key to the PosType. The _R_ forms put a float and an int between them (9 and
			// 30 in case 22). Moving a call from one form to the other means adding or removing
			// that pair.
			charac.gameObject.AddComponent<NoShootAttack_S_Active> ().Set(3,SkillConditionType.attackCount, DamageType.magical, AtkWayType.fix, new MySecurityFloat(8), new MySecurityFloat(657), new MySecurityFloat(0), "thunderBolt", PosType.targetFloor, true);
			break;
		case 17:
			// NoShoot_MultiAttack ends with the effect key, a float, an int and a PosType, with no
			// trailing bool. The int is 3 here and in case 68, and 2 in cases 219 and 290.
			charac.gameObject.AddComponent<NoShoot_MultiAttack> ().Set(4,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(70), "dust", 20, 3, PosType.targetMiddle);
			break;
		// Id 18 is also an empty case.
		case 18:
			break;
		case 19:
			// AddDamageWithCurHp takes an HP condition and two ints. With number 403 and
			// lowerHpPercent the pairs are 10 and 20 here, 20 and 95 in case 122, 35 and 78 in
			// case 207, and 25 and 300 in case 293. Case 104 gives number 32 upperHpPercent with
			// 70 and 225.
			charac.gameObject.AddComponent<AddDamageWithCurHp> ().Set(403, SkillConditionType.lowerHpPercent, 10, 20);
			break;
		case 20:
			// This is the same ContinueBuff_R shape as case 15, but for percentAtkRate with 3.
			// Cases 66 and 120 use number 410 for this buff type with 7 and 13.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(5,BuffType.percentAtkRate, 20f, new MySecurityFloat(3));
			break;
		case 21:
			// Timer attack forms put MySecurityFloat(100) and the timer int (300 here) right after
			// the number and take no SkillConditionType. Only two MySecurityFloats follow the
			// AtkWayType, so with fix the flat figure comes first (98, 0) and with percent it
			// comes second (case 111: 0, 245). Case 73 reuses number 6 with 180 and 504.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_Active> ().Set(6,new MySecurityFloat(100),300, DamageType.physical, AtkWayType.fix, new MySecurityFloat(98), new MySecurityFloat(0), null, 9.0f, 30, PosType.targetMiddle);
			break;
		case 22:
			// NoShootAttack_R_Active has no bool between the DamageType and the AtkWayType. That
			// bool appears only in the _R_NoActive and Condition_ forms, so copying arguments
			// between those families means adding or dropping it.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (7, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(5),new MySecurityFloat(0), new MySecurityFloat(49),"rainbowHit",9, 30, PosType.targetMiddle, true);
			break;
		// This call passes one trailing float, 0.33334f, that case 22 leaves out. That argument is
		// therefore optional in this Set overload.
		case 50:
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(8,SkillConditionType.attackCount, DamageType.magical, AtkWayType.fix, new MySecurityFloat(8), new MySecurityFloat(1450), new MySecurityFloat(0), "swordMeteo", 9, 30, PosType.targetFloor, true,0.33334f);
			break;
		case 51:
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(9,BuffType.percentAtkPower, 20f, new MySecurityFloat(15));
			break;
		case 52:
			// Number 404 on NoShootAttack_S_NoActive recurs in cases 108, 117, 128 and 133. Each
			// of those calls uses attackPercent, magical damage, fix and a first value of 100, and
			// only the flat figure changes: 250 here, then 320, 1170, 1100 and 546. Case 128 alone
			// aims at targetFloor and has its own effect key.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(404,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(250), new MySecurityFloat(0), "rainbowHit", PosType.targetMiddle, true);
			break;
		// Case 53 attaches two components to one hero. The NoShootAttack_R_NoActive call with
		// number 400 and an empty effect name (null) is a pattern repeated in many later cases
		// with only the fourth-from-last numeric argument changed.
		case 53:
			// Repeated "400" basic component: the bool after DamageType is false here, and the
			// effect name is null, so no visual effect key is passed.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 10, 30, PosType.myFloorFromMe, true);
			// Number 405 with TimerBuff_S and percentAtkRate appears again in case 101, where the
			// ints become 1440 and 360 and the value becomes 100. Both calls pass the trailing
			// false and the "floodFire" key.
			charac.gameObject.AddComponent<TimerBuff_S> ().Set(405,new MySecurityFloat(100), BuffType.percentAtkRate, 1200,"floodFire",PosType.myCeil , 300,new MySecurityFloat(40), false);
			break;
		case 54:
			// TimerSectorShootAttack_A orders its arguments differently from the other timer
			// forms. DamageType and AtkWayType come first, then MySecurityFloat(100), then the
			// timer int (180), placed between that float and the flat and percent values. Case 130
			// uses the same layout with 240.
			charac.gameObject.AddComponent<TimerSectorShootAttack_A> ().Set(10, DamageType.physical, AtkWayType.fix, new MySecurityFloat(100), 180, new MySecurityFloat(980), new MySecurityFloat(0), "multiArrow", 0.5f);
			break;
		case 55:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 10, 30, PosType.myFloorFromMe, true);
			// Up to its trailing bool, this call's argument list matches NoShootAttack_R_NoActive,
			// including the bool after the DamageType. A plain attack can therefore be turned into
			// a Condition_ one by appending the DebufConditionType.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set(11,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(180), "powerScretch", 12, 30, PosType.targetMiddle, false, DebufConditionType.fireSlow);
			break;
		case 56:
			// This call stops at the PosType and leaves out the trailing bool that the 400 call in
			// case 53 passes. Set accepts both lengths.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (12, SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(15),new MySecurityFloat(0), new MySecurityFloat(52),"fireHit0",12, 30, PosType.targetMiddle);
			// Number 35 also names a NoShootAttack_R_Active in case 108, so the same number can
			// belong to different component types in different cases.
			charac.gameObject.AddComponent<NoShootAttack_S_Active> ().Set (35, SkillConditionType.attackCount, DamageType.physical,AtkWayType.fix, new MySecurityFloat(3),new MySecurityFloat(420), new MySecurityFloat(0), "superBullet", PosType.myAtkParticlePos, true);
			break;
		case 57:
			// The 6000000 duration, used here and again in cases 104, 114, 140, 206 and later, is
			// far longer than the other timers in this file, which run from 30 to 1200. It works
			// as an effectively permanent debuff.
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(13,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.def, new MySecurityFloat(100), new MySecurityFloat(100), new MySecurityFloat(0), null, PosType.targetCeil, true, 6000000, new MySecurityFloat(15));
			break;
		// Id 58 receives no skill components.
		case 58:
			break;
		case 59:
			// Number 407 appears again in case 112 with the same stun, 30 and 0.5f tail. Only the
			// first value (12 and 15), the flat damage (1035 and 2235) and the float (9 and 12)
			// differ.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(407,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(12), new MySecurityFloat(1035), new MySecurityFloat(0), "powerHit_Blue", 9, 100, PosType.targetMiddle, true, 30, new MySecurityFloat(0.5f));
			break;
		case 60:
			// TimerDebuf forms put the DebuffType before the timer int (420 here), then
			// MySecurityFloat(100) and the two damage values. They end with the same duration and
			// MySecurityFloat pair as Debuf_NoShoot. Number 408 returns in case 101 on
			// TimerDebuf_NoShoot_S_NoActive, with a 120 timer and 304 in place of 464.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_S_Active> ().Set(408, DamageType.physical, AtkWayType.percent, DebuffType.stun, 420, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(464), null, PosType.targetMiddle, true, 60, new MySecurityFloat(1f));
			break;
		case 61:
			// Case 11 uses this component type with ice, 100 and 120 as well. Here the first value
			// is 20 instead of 10, the damage is 320 instead of 171, and the closing
			// MySecurityFloat is 20f instead of 10f.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set(14,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(20), new MySecurityFloat(320), new MySecurityFloat(0), "hit_Ice", 9, 100, PosType.targetMiddle, true, 120, new MySecurityFloat(20f));
			charac.gameObject.AddComponent<NoShootAttack_S_Active> ().Set(15,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(316), "lightShot", PosType.targetMiddle, true);
			break;
		case 62:
			// TimerNoShootAttack_R_NoActive carries no SkillConditionType. Its
			// MySecurityFloat(100) and 240 timer follow the number where the
			// Debuf_NoShoot_R_NoActive below has the condition and DamageType.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (16, new MySecurityFloat(100), 240, DamageType.magical, AtkWayType.fix, new MySecurityFloat(735), new MySecurityFloat(0),"hit_Ice", 12, 30, PosType.targetMiddle);
			// The int after the effect float is 5 for this bind debuff, while most Debuf_NoShoot
			// calls pass 100 there. The bind calls in cases 291 and 298 also use small values, 12
			// and 6.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(17,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.bind, new MySecurityFloat(5), new MySecurityFloat(535), new MySecurityFloat(0), "stunWave", 12, 5, PosType.targetMiddle, true, 60, new MySecurityFloat(1f));
			break;
		case 63:
			// The closing MySecurityFloat of a debuff call has a different scale for each
			// DebuffType. Most stun calls pass 0.5 to 3 (case 284 passes 42), ice passes 10 to 95,
			// airBone 0 to 1.2, def 15 to 95, and magicPowerAmplify 10 to 30. Poison passes far
			// larger figures: 217 here, 1656 in case 116, 5000 in case 198 and 50500 in case 211.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(18,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.poison, new MySecurityFloat(50), new MySecurityFloat(100), new MySecurityFloat(0), "poisonShot", 9, 30, PosType.targetMiddle, true, 300, new MySecurityFloat(217));
			break;
		case 64:
			// ContinueDeBuff_R has the ContinueBuff_R shape but takes a DebuffType. Number 409
			// with def and 30f comes back in case 118 with 25 in place of 10.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(409,DebuffType.def, 30f, new MySecurityFloat(10));
			break;
		case 65:
			// AtkWayType.hybrid is the one way that fills both the flat and the percent slot, 300
			// and 162 here. Every hybrid call in this method keeps both values above zero, up to
			// 999999 and 999 in case 387.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(19,SkillConditionType.attackCount, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(10), new MySecurityFloat(300), new MySecurityFloat(162), "naturalShot", 10, 30, PosType.targetMiddle ,true);
			break;
		case 66:
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(410,BuffType.percentAtkRate, 20f, new MySecurityFloat(7));
			break;
		case 67:
			// Number 411 carries this fix explosion again in case 122 (5 and 5130), and on
			// NoShootAttack_S_NoActive in case 289. The 16.5f float is the most common value in
			// the _R_ pair, alongside 9, 12 and 20.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(411,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix,new MySecurityFloat(4), new MySecurityFloat(3200), new MySecurityFloat(0), "blueExplosion", 16.5f , 30, PosType.targetMiddle, true);
			break;
		case 68:
			charac.gameObject.AddComponent<NoShoot_MultiAttack> ().Set(20,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.hybrid, new MySecurityFloat(15), new MySecurityFloat(459), new MySecurityFloat(52), "lightningShot",20, 3, PosType.targetMiddle);
			break;
		case 69:
			// AmplifyAtkPowerWithSameClass takes an int, a float and a MySecurityFloat: 2, 15f and
			// 45 here, and 2, 25f and 47 in case 124. ContinueClassBuff takes the same kind of
			// leading int: 2 in case 195 and 7 in cases 197, 236 and 380.
			charac.gameObject.AddComponent<AmplifyAtkPowerWithSameClass> ().Set(412, 2, 15f , new MySecurityFloat(45));
			break;
		case 70:
			// Two NoShootAttack_R_Active components with different numbers stack on this hero. The
			// first omits the trailing bool and the second passes true, and Set accepts both.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(21,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10),new MySecurityFloat(0),new MySecurityFloat(74),"lightningShot",9,30, PosType.targetMiddle);
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(22,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.fix, new MySecurityFloat(13), new MySecurityFloat(565), new MySecurityFloat(0), "powerStrike", 9, 30, PosType.targetMiddle, true);
			break;
		case 71:
			// This passes a pair of MySecurityInt values tagged MySecurityType.characSkill, 198
			// and 726. Case 307 uses the same component with 22222 and 77777, so the two ints are
			// evidently a low and a high bound and should keep the first no larger than the
			// second.
			charac.gameObject.AddComponent<GetRandomAtkPower> ().Set(23,new MySecurityInt(198,MySecurity.MySecurityType.characSkill),new MySecurityInt(726,MySecurity.MySecurityType.characSkill));
			// Number 413 is used with ignorePhysical, percent and a third value of 100 in this
			// call, in case 107's TimerShootAttack_S_Active and in case 138. Here and in case 138
			// the condition is attackCount, with first values of 3 and 6.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(413,SkillConditionType.attackCount, DamageType.ignorePhysical,  AtkWayType.percent, new MySecurityFloat(3),  new MySecurityFloat(0), new MySecurityFloat(100), "rainbowHit", PosType.targetMiddle, true);
			break;
		case 72:
			charac.gameObject.AddComponent<ShootAttack_R_Active> ().Set(168,SkillConditionType.attackCount, DamageType.physical, AtkWayType.percent, new MySecurityFloat(7), new MySecurityFloat(0), new MySecurityFloat(256), "arrowStrike", 9, 20);
			break;
		case 73:
			charac.gameObject.AddComponent<TimerNoShootAttack_R_Active> ().Set(6,new MySecurityFloat(100), 180, DamageType.physical, AtkWayType.fix, new MySecurityFloat(504), new MySecurityFloat(0), "rainbowHit", 10, 20, PosType.targetMiddle);
			// Number 169 on NoShootAttack_S_NoActive appears again in case 222, with 8 and 1210 in
			// place of 10 and 276 and its own effect key.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(169,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(276), "powerStrike", PosType.targetMiddle, true);
			break;
		case 74:
			// The timer and the debuff duration are both 180 here, but they are separate
			// arguments. The timer comes before MySecurityFloat(100) and the duration after the
			// bool, so changing one leaves the other as it is.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_S_Active> ().Set(170, DamageType.physical, AtkWayType.fix, DebuffType.ice, 180, new MySecurityFloat(100), new MySecurityFloat(1544), new MySecurityFloat(0), "hit_Ice", PosType.targetMiddle, true, 180, new MySecurityFloat(20f));
			break;
		case 75:
			// This value, 25081, is much larger than the 312 in case 10 for the same component,
			// and the effect key differs. Balance values per hero are independent, so changing one
			// hero's numbers never affects another's.
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set (0,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, new MySecurityFloat(10),new MySecurityFloat(25081),new MySecurityFloat(0),"swordEnergy_1", 0.5f,18 , 11 , 0, false);
			// maxHpPercent calls pass small fractional middle values such as 0.5f and 2 in place
			// of a flat damage figure, so the meaning of that slot depends on AtkWayType.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(516,SkillConditionType.attackPercent,DamageType.physical,true,AtkWayType.maxHpPercent,new MySecurityFloat(11),new MySecurityFloat(0.5f),new MySecurityFloat(2), "PS075",10, 30, PosType.targetFloor, false);
			// A hero can hold two FireStraightFlyObj components at once, numbered 0 and 521 here.
			// In every FireStraightFlyObj call the last two arguments are 0 and false, while the
			// float and the two numbers before them change (0.9f, 25 and 10 here).
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set (521,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(33),new MySecurityFloat(0),new MySecurityFloat(333),"swordEnergy_Red", 0.9f,25 ,  10, 0, false);
			break;
		case 98:
			// Number 427 and the key "PS098" appear nowhere else. This NoShootAttack_R_NoActive
			// call stops at the PosType without a trailing bool.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(427,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(500), "PS098", 10, 30, PosType.targetFloor);
			// MakeGirlfriend and LevelUpWhenHit appear only in this case. They are attached after
			// the attack component, and the order of AddComponent calls fixes the order in which
			// the components exist on the object.
			charac.gameObject.AddComponent<MakeGirlfriend> ().Set (428, 50, 250);
			charac.gameObject.AddComponent<LevelUpWhenHit> ().Set (429,new MySecurityFloat(10));
			break;
		case 99:
			// ContinueDeBuff_R with dotDamage puts a damage figure in the MySecurityFloat, 400
			// here, and later dotDamage calls reach 111111 and 120542. The def and ice calls of
			// the same component stay between 10 and 70, so the slot's scale differs with the
			// DebuffType.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (171,DebuffType.dotDamage, 30f, new MySecurityFloat(400));
			break;
		case 100:
			// SectorShootAttack_A number 414 returns in cases 214 and 297 with the same hybrid,
			// 1.5f and true tail. The first value (10 or 12) and both damage figures change, and
			// case 214 uses its own effect key.
			charac.gameObject.AddComponent<SectorShootAttack_A> ().Set (414,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(10), new MySecurityFloat(1045), new MySecurityFloat(134), "sectorEmissionBoom", 1.5f,true);
			// The ValkyrieWakeUp settings here, 1200, "gainEnergy", 15, 30, 0.20f and 600, are
			// repeated in cases 200 and 225 with different values. Each case owns its copy.
			charac.gameObject.AddComponent<ValkyrieWakeUp> ().Set (159, new MySecurityFloat(100), 1200, "gainEnergy", 15, 30, new MySecurityFloat(0.20f), 600);
			break;
		case 101:
			// Three components attach here, each with its own trigger: a timer stun, a timer buff
			// and a strongAttribute attack. The attack's first value is 0, while case 284 passes
			// 100 for the same number 24 and condition.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_S_NoActive> ().Set(408, DamageType.physical, AtkWayType.percent, DebuffType.stun, 120, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(304), null, PosType.myCeil, true, 60, new MySecurityFloat(1f));
			charac.gameObject.AddComponent<TimerBuff_S> ().Set (405, new MySecurityFloat(100), BuffType.percentAtkRate, 1440, "floodFire", PosType.myCeil, 360, new MySecurityFloat(100), false);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(24,SkillConditionType.strongAttribute, DamageType.magical, AtkWayType.percent, new MySecurityFloat(0), new MySecurityFloat(0), new MySecurityFloat(108), null, PosType.myCeil, true);
			break;
		case 102:
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set (25,SkillConditionType.attackCount, DamageType.magical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(10), new MySecurityFloat(2625), new MySecurityFloat(0),"hit_Ice",12,100, PosType.targetMiddle, true,120, new MySecurityFloat(25));
			// TimerBuff_R takes a float, 16.5f, between the effect key and the PosType, which
			// TimerBuff_S does not take. Case 133 uses the same layout with 1200 and 600.
			charac.gameObject.AddComponent<TimerBuff_R> ().Set (26,new MySecurityFloat(100), BuffType.percentAtkPower, 1500,"cowEffect",16.5f , PosType.myCeil,300,new MySecurityFloat(84));
			break;
		case 103:
			// The three components attach in this order: a fix strike, a Condition_ strike tied to
			// fireCantmove, and a dotDamage debuff of 918 at 25f.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (27,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.fix, new MySecurityFloat(20), new MySecurityFloat(3070), new MySecurityFloat(0), "powerStrike", 12, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (28,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(50), new MySecurityFloat(0), new MySecurityFloat(111),"stunWave",16.5f, 100, PosType.targetMiddle, true, DebufConditionType.fireCantmove);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(29,DebuffType.dotDamage, 25f, new MySecurityFloat(918));
			break;
		case 104:
			// This def debuff uses number 30 with 300 and 35, while case 57 uses number 13 with
			// 100 and 15 in the same 6000000 layout.
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(30,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.def, new MySecurityFloat(100), new MySecurityFloat(300), new MySecurityFloat(0), null, PosType.targetCeil, true, 6000000, new MySecurityFloat(35));
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(31,DebuffType.dotDamage, 25f, new MySecurityFloat(960));
			charac.gameObject.AddComponent<AddDamageWithCurHp> ().Set(32,SkillConditionType.upperHpPercent,70,225);
			break;
		case 105:
			// This 400 call aims at targetMiddle with 15, while case 53's copy uses myFloorFromMe
			// with 10. Number 33 returns in case 294 with 4 and 350 and a trailing 0.4f.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 15, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (33,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(20), new MySecurityFloat(0), new MySecurityFloat(377),"bigExplosion", 12, 30, PosType.targetMiddle);
			break;
		case 106:
			// ChainLighting receives string.Empty as its last argument, while cases 373 and 381
			// pass "_Red". This looks like a suffix added to an effect name, so empty means the
			// default look.
			charac.gameObject.AddComponent<ChainLighting> ().Set (34, SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, new MySecurityFloat(100),new MySecurityFloat(0), new MySecurityFloat(100),30, 4,string.Empty);
			// Number 402 is shared with case 13's ShootAttack_R_Active. This
			// NoShootAttack_R_NoActive carries its own values (15, 0, 176).
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (402,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(15),new MySecurityFloat(0), new MySecurityFloat(176),"powerStrike",12, 30, PosType.targetMiddle);
			break;
		case 107:
			// TimerShootAttack_S_Active has neither a SkillConditionType nor a PosType. The 240
			// timer follows the number, and the call ends at the effect key.
			charac.gameObject.AddComponent<TimerShootAttack_S_Active> ().Set(413,240,DamageType.ignorePhysical,AtkWayType.percent, new MySecurityFloat(100),new MySecurityFloat(0), new MySecurityFloat(100), "PS107");
			// RavenWakeUp takes the same layout as ValkyrieWakeUp in case 100: number,
			// MySecurityFloat(100), an int, an effect key, 15, 30, a MySecurityFloat and a second
			// int. Here those values are 600, 0.48f and 300.
			charac.gameObject.AddComponent<RavenWakeUp> ().Set (160, new MySecurityFloat(100), 600, "gainEnergy", 15, 30, new MySecurityFloat(0.48f), 300);
			break;
		case 108:
			// maxHpPercent here puts fractional values, 0.8f and 1.2f, in both the second and the
			// third slot, where fix and percent calls leave one slot at zero.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (35,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.maxHpPercent, new MySecurityFloat(10), new MySecurityFloat(0.8f), new MySecurityFloat(1.2f), "superFire", 10,30, PosType.myAtkParticlePos ,true);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(404,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(320), new MySecurityFloat(0), "rainbowHit", PosType.targetMiddle, true);
			break;
		case 109:
			// Both components here take myFloorFromMe and 13, so the plain 400 attack and the ice
			// debuff share the same position and float.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 13, 30, PosType.myFloorFromMe, true);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set (36,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, DebuffType.ice, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(250),"hit_Ice",13, 100, PosType.myFloorFromMe, true,120, new MySecurityFloat(40));
			break;
		case 110:
			// fixCriticalPercent uses 20f and 5 here. The same buff type appears on ContinueBuff_R
			// number 88 with 18f and 10 in case 208 and with 20f and 12 in case 230.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(37,BuffType.fixCriticalPercent, 20f, new MySecurityFloat(5));
			// Condition_ components end with a DebufConditionType. Their extra damage applies only
			// to targets already under that condition, such as fireSlow here.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (38,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.fix, new MySecurityFloat(30), new MySecurityFloat(3240), new MySecurityFloat(0),"powerStrike",16.5f, 30, PosType.targetMiddle, true, DebufConditionType.fireSlow);
			// GetTimerBufWhenKill is configured as 480, 13 and 7 here, and case 141 uses 480, 17
			// and 7 for the same component number 416.
			charac.gameObject.AddComponent<GetTimerBufWhenKill> ().Set(416,BuffType.percentAtkPower , 480,13,7,PosType.myCeil,"floodFire");
			break;
		case 111:
			// The float here is written 12.0f, while other calls write 12. Both literals give the
			// same float value, so the two spellings used across the method do not differ.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_Active> ().Set(39,new MySecurityFloat(100),300, DamageType.magical, AtkWayType.percent,new MySecurityFloat(0), new MySecurityFloat(245), "fantasticBoom", 12.0f, 30, PosType.targetMiddle);
			// curHpPercent fills all three slots here with 20, 1.5f and 24. Case 205 passes 15, 0
			// and 60 under the same way, so the second slot can be zero there.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (40,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.curHpPercent, new MySecurityFloat(20), new MySecurityFloat(1.5f), new MySecurityFloat(24), "lightShot", PosType.targetMiddle, true);
			break;
		case 112:
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(407,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(15), new MySecurityFloat(2235), new MySecurityFloat(0), "powerHit_Blue", 12, 100, PosType.targetMiddle, true, 30, new MySecurityFloat(0.5f));
			// The key "hit_Ice_Small" appears only here. This ice timer debuff runs on a 360 timer
			// with a 180 duration and a closing 30f.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_S_NoActive> ().Set(41, DamageType.physical, AtkWayType.percent, DebuffType.ice, 360, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(420),"hit_Ice_Small", PosType.targetMiddle, true, 180, new MySecurityFloat(30f));
			break;
		case 113:
			// Condition_NoShootAttack_S_NoActive drops the float and int pair like the other _S_
			// forms. Number 417 also labels case 141's _R_NoActive condition attack.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (42,SkillConditionType.attackCount, DamageType.physical,AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0),new MySecurityFloat(382), "shockWave", PosType.targetFloor, true);
			charac.gameObject.AddComponent<Condition_NoShootAttack_S_NoActive> ().Set (417,SkillConditionType.attackCount, DamageType.physical,AtkWayType.fix, new MySecurityFloat(3), new MySecurityFloat(3615), new MySecurityFloat(0), "darkShot", PosType.targetMiddle, true, DebufConditionType.fireSlow);
			break;
		case 114:
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(418,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.magicPowerAmplify, new MySecurityFloat(100), new MySecurityFloat(300), new MySecurityFloat(0), null, PosType.myCeil, true, 6000000, new MySecurityFloat(10));
			// FireDotDealObject number 419 is shared with cases 219 and 299. Only the duration,
			// damage and last count differ.
			charac.gameObject.AddComponent<FireDotDealObject> ().Set (419, AtkWayType.fix,480, "bigFireWall", PosType.targetFloor,180, new MySecurityFloat(955),10);
			// The trailing 1 is an int literal passed where other calls pass a float such as
			// 0.33334f. C# converts it implicitly, so it arrives as 1.0f.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (43,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.hybrid, new MySecurityFloat(10), new MySecurityFloat(667), new MySecurityFloat(102), "PS114", 12, 30, PosType.targetFloor, true,1);
			break;
		case 115:
			// Ice on ContinueDeBuff_R number 420 is 10 here and 25 in case 220, both at 30f.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (44,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, new MySecurityFloat(15),new MySecurityFloat(2465),new MySecurityFloat(0), "blueExplosion", 12, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(420,DebuffType.ice, 30f, new MySecurityFloat(10));
			break;
		case 116:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (45,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(222),"blueExplosion", 16.5f, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(46,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix,   DebuffType.poison, new MySecurityFloat(12), new MySecurityFloat(300), new MySecurityFloat(0), "poisonShot2", 16.5f, 30, PosType.targetMiddle, true, 180, new MySecurityFloat(1656));
			break;
		case 117:
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (404,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(1170), new MySecurityFloat(0), "rainbowHit", PosType.targetMiddle, true);
			// TimerNoShootAttack_R_NoActive with percent passes 0 and then 501, so the figure sits
			// in the second MySecurityFloat, as in case 111.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (47,new MySecurityFloat(100), 360, DamageType.physical, AtkWayType.percent, new MySecurityFloat(0), new MySecurityFloat(501), "dust", 12, 30, PosType.targetMiddle);
			break;
		case 118:
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (409,DebuffType.def, 30f, new MySecurityFloat(25));
			// The trailing 0.583333f fills the same optional float that case 50 passes as
			// 0.33334f. Case 212 writes a similar value as 0.583f.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (48,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(15), new MySecurityFloat(625), new MySecurityFloat(62), "PS118", 12,30, PosType.targetFloor ,true, 0.583333f);
			break;
		case 119:
			// TimerFireStraightFlyObj takes its timer int (180) right after the number and no
			// SkillConditionType. The rest of the list ends the same way as FireStraightFlyObj,
			// with 0 and false.
			charac.gameObject.AddComponent<TimerFireStraightFlyObj> ().Set (49, 180, DamageType.physical, AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(3350), new MySecurityFloat(0), "naturalEnergy", 0.75f, 45, 16.5f, 0, false);
			// This _S_ ice debuff uses attackCount and a 210 duration with 90. The other ice
			// debuffs in this method pass durations of 120 or 180.
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(50,SkillConditionType.attackCount, DamageType.physical,AtkWayType.percent,  DebuffType.ice, new MySecurityFloat(20), new MySecurityFloat(0), new MySecurityFloat(197), "powerStrike", PosType.targetMiddle, true, 210, new MySecurityFloat(90));
			break;
		case 120:
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(410,BuffType.percentAtkRate, 20f, new MySecurityFloat(13));
			// This airBone debuff uses a duration of 80 and a closing 0. Other airBone calls pass
			// 0 to 1.2 in that closing slot, as in case 201.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set (51,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, DebuffType.airBone, new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(61),"stunWave",9, 100, PosType.targetMiddle, true,80, new MySecurityFloat(0));
			break;
		case 121:
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (52,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.curHpPercent, new MySecurityFloat(10), new MySecurityFloat(1), new MySecurityFloat(25), "lightShot", PosType.targetMiddle, true);
			// ShootAttack_S_NoActive ends at the effect key, with no position, float or int after
			// it.
			charac.gameObject.AddComponent<ShootAttack_S_NoActive> ().Set (53,SkillConditionType.attackCount, DamageType.magical,AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(545), "magicBall");
			break;
		case 122:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 20, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (411,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, new MySecurityFloat(5),new MySecurityFloat(5130), new MySecurityFloat(0), "blueExplosion", 16.5f, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<AddDamageWithCurHp> ().Set (403,SkillConditionType.lowerHpPercent, 20, 95);
			break;
		case 123:
			// ShootAttack_S_Active with maxHpPercent passes 1 and 1 for the second and third
			// values, in the same way the _S_ shoot call in case 121 ends at its key.
			charac.gameObject.AddComponent<ShootAttack_S_Active> ().Set (54,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.maxHpPercent, new MySecurityFloat(10), new MySecurityFloat(1), new MySecurityFloat(1), "PS123");
			// Number 421 on ContinueBuff_R gives cooltimeReduce 15 at 20f here. Case 283 reuses it
			// with 25.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(421,BuffType.cooltimeReduce, 20f, new MySecurityFloat(15));
			break;
		case 124:
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(55,BuffType.percentAtkPower, 20f, new MySecurityFloat(20));
			charac.gameObject.AddComponent<AmplifyAtkPowerWithSameClass> ().Set(412, 2, 25f , new MySecurityFloat(47));
			break;
		case 125:
			// TimerDebuf_NoShoot_R_NoActive keeps the 12 and 100 pair before the PosType, which
			// the _S_ timer debuffs of cases 60 and 74 leave out.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_R_NoActive> ().Set (56, DamageType.magical, AtkWayType.fix, DebuffType.ice, 300, new MySecurityFloat(100), new MySecurityFloat(2195), new MySecurityFloat(0), "hit_Ice", 12, 100, PosType.targetMiddle, true,120, new MySecurityFloat(20));
			// This attackCount call uses 3 and a fix figure of 2250. The key "rainbowHit_Big" is
			// also used by cases 126, 138, 198 and 206.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (57,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(3), new MySecurityFloat(2250), new MySecurityFloat(0),"rainbowHit_Big", 12, 30, PosType.targetFloor);
			break;
		case 126:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 12, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (58,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.fix, new MySecurityFloat(18), new MySecurityFloat(1830), new MySecurityFloat(0),"rainbowHit_Big", 16.5f, 30, PosType.targetFloor);
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (59,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(155),"powerStrike", 12, 30, PosType.targetMiddle, true,DebufConditionType.fireAirbone);
			break;
		case 127:
			// This stun uses myFloorFromMe and "PS127", with a duration of 60 and 1f.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set (60,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, DebuffType.stun, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(121),"PS127", 16.5f, 100, PosType.myFloorFromMe, true, 60, new MySecurityFloat(1f));
			// skillFireReduce uses 20f and 15 here. Cases 137 and 228 use it with 15f and 20 or
			// 40.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(61,BuffType.skillFireReduce, 20f, new MySecurityFloat(15));
			break;
		case 128:
			// 7.5f is the smallest float given to any 400 call in this method. The others range
			// from 9 to 30.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 7.5f, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (404,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(1100), new MySecurityFloat(0), "PS128", PosType.targetFloor, true);
			// ShootAttack_R_Active with hybrid fills both slots (524 and 49). Its 12 and 30 tail
			// is the same pair the NoShoot _R_ forms place before their PosType.
			charac.gameObject.AddComponent<ShootAttack_R_Active> ().Set (62,SkillConditionType.attackCount, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(7),new MySecurityFloat(524), new MySecurityFloat(49), "poisonBottle", 12, 30);
			break;
		case 129:
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (172,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, new MySecurityFloat(35), new MySecurityFloat(0), new MySecurityFloat(290), "lightshot", PosType.targetMiddle, true);
			// 13310 is the fix figure on a 360 timer. Number 173 is reused by case 221's
			// TimerShootAttack_R_Active on a 150 timer.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (173,new MySecurityFloat(100), 360, DamageType.physical, AtkWayType.fix, new MySecurityFloat(13310), new MySecurityFloat(0),"blueExplosion", 13, 20, PosType.targetMiddle);
			break;
		case 130:
			charac.gameObject.AddComponent<TimerSectorShootAttack_A> ().Set (174, DamageType.physical, AtkWayType.fix, new MySecurityFloat(100), 240, new MySecurityFloat(3040), new MySecurityFloat(0), "mSwordEnergy_Purple", 0.5f);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (175,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(10), new MySecurityFloat(2225), new MySecurityFloat(0),"fireHit0", 17, 20, PosType.targetMiddle);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(176,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, DebuffType.stun, new MySecurityFloat(12), new MySecurityFloat(0), new MySecurityFloat(80), "stunWave",10, 100, PosType.targetMiddle, true, 30, new MySecurityFloat(0.5f));
			break;
		case 131:
			// This 400 call uses 9 as the float and lowers the following int from 30 to 20. No
			// other 400 call changes that int.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 9, 20, PosType.targetMiddle, true);
			// FireStraightFlyObj number 177 returns in case 227 with 15 and 662, and with 20 and
			// 20 in place of 17 and 17.
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set (177,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(11), new MySecurityFloat(0), new MySecurityFloat(441),"guardEnergy", 0.5f, 17, 17, 0, false);
			break;
		case 132:
			// This timer debuff pairs ice with the "stunWave" key, which the stun and bind calls
			// also use. The timer is 240, with a closing 20.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_R_NoActive> ().Set (178, DamageType.physical, AtkWayType.fix, DebuffType.ice, 240, new MySecurityFloat(100), new MySecurityFloat(2240), new MySecurityFloat(0),"stunWave", 12, 100, PosType.targetMiddle, true,120, new MySecurityFloat(20));
			charac.gameObject.AddComponent<Condition_NoShootAttack_S_NoActive> ().Set (179,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(334), "superBullet", PosType.myAtkParticlePos, true, DebufConditionType.fireSlow);
			break;
		case 133:
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(404,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(546), new MySecurityFloat(0), "rainbowHit", PosType.targetMiddle, true);
			charac.gameObject.AddComponent<TimerBuff_R> ().Set (180,new MySecurityFloat(100), BuffType.percentAtkRate, 1200,"cowEffect_Yel",16.5f , PosType.myCeil,600,new MySecurityFloat(42));
			// Number 181 returns in case 221 with 12 and 35562 in place of 10 and 2186. Both calls
			// pass 0.6f as the trailing float.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(181,SkillConditionType.attackPercent, DamageType.magical,true, AtkWayType.fix, new MySecurityFloat(10), new MySecurityFloat(2186), new MySecurityFloat(0), "bombing", 12, 20, PosType.targetFloor, true, 0.6f);
			break;
		case 134:
			// ShootAttack_R_NoActive number 567 shares its number with case 297's
			// NoShootAttack_R_NoActive and case 389's Debuf_NoShoot_R_NoActive.
			charac.gameObject.AddComponent<ShootAttack_R_NoActive> ().Set (567,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent,new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(182),"magicBall", 12.5f, 30);
			// Number 42 is also the attackCount "shockWave" attack of cases 113 and 296, where it
			// sits on NoShootAttack_S_NoActive.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(42,SkillConditionType.attackCount, DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(157),"darkShot", 13, 25, PosType.targetMiddle, true);
			break;
		case 135:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 16.5f, 30, PosType.targetMiddle, true);
			// The number 505 breath attack recurs in cases 136, 137, 228, 229 and 237, always with
			// myAtkParticlePos and a trailing false. Most of these calls use 10 and 16.5f, and
			// only the third value and the breath key change (190 here). Case 237 uses 30 and 15.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(505,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(190), "breath_White_Small", 16.5f, 30, PosType.myAtkParticlePos, false);
			break;
		case 136:
			// dotDamage is 1900 at 20f here. Case 229 reuses number 503 with 12290.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(503,DebuffType.dotDamage, 20f, new MySecurityFloat(1900));
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (504,new MySecurityFloat(100), 180, DamageType.physical, AtkWayType.fix, new MySecurityFloat(14845), new MySecurityFloat(0),"darkCross", 16.5f, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(505,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(196), "breath_Dark_Small", 16.5f, 30, PosType.myAtkParticlePos, false);
			break;
		case 137:
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(506,BuffType.skillFireReduce, 15f, new MySecurityFloat(20));
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(505,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(354), "breath_Gold_Small", 16.5f, 30, PosType.myAtkParticlePos, false);
			break;
		case 138:
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(413,SkillConditionType.attackCount, DamageType.ignorePhysical,  AtkWayType.percent, new MySecurityFloat(6),  new MySecurityFloat(0), new MySecurityFloat(100), "redSwing", PosType.targetMiddle, true);
			// Condition number 510 with fireDef120 comes back in case 292 with 698 and
			// "thunderBolt". These are the only two fireDef120 calls.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (510,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(533),"rainbowHit_Big", 10, 30, PosType.targetFloor, true, DebufConditionType.fireDef120);
			// 6038 is the fix figure on a 300 timer.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (511,new MySecurityFloat(100), 300, DamageType.physical, AtkWayType.fix, new MySecurityFloat(6038), new MySecurityFloat(0),"blueCross", 13, 30, PosType.targetMiddle);
			break;
		case 139:
			// GetPermanentAtkPowerGamble here and GetPermanentAtkPower in case 199 each take one
			// MySecurityInt tagged characSkill: 10 here and 33 there.
			charac.gameObject.AddComponent<GetPermanentAtkPowerGamble> ().Set (512,new MySecurityInt(10,MySecurity.MySecurityType.characSkill));
			// EndureSell takes only its number.
			charac.gameObject.AddComponent<EndureSell> ().Set (513);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (514,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(226),"naturalShot_Red", 15.5f, 25, PosType.targetMiddle, true);
			break;
		case 140:
			// Number 418 with magicPowerAmplify comes from case 114, which closes with 10. Here it
			// closes with 15, and case 297 moves the same number onto the _R_ form.
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(418,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.magicPowerAmplify, new MySecurityFloat(100),new MySecurityFloat(300) , new MySecurityFloat(0), null, PosType.myCeil, true, 6000000, new MySecurityFloat(15));
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(66,DebuffType.def, 30f, new MySecurityFloat(30));
			// This bind TimerDebuf runs on a 660 timer, the longest of the TimerDebuf calls in
			// this method, and closes with 1f.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_R_NoActive> ().Set (67, DamageType.magical, AtkWayType.fix, DebuffType.bind, 660, new MySecurityFloat(100),new MySecurityFloat(300) , new MySecurityFloat(0),"stunWave", 12, 100, PosType.targetMiddle, true,120, new MySecurityFloat(1f));
			break;
		case 141:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 16.5f, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (417,SkillConditionType.attackCount, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(5), new MySecurityFloat(0), new MySecurityFloat(250), "darkShot", 12, 30, PosType.targetMiddle, true, DebufConditionType.fireSlow);
			charac.gameObject.AddComponent<GetTimerBufWhenKill> ().Set(416,BuffType.percentAtkPower , 480,17,7,PosType.myCeil,"floodFire");
			break;
		case 191:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (462,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent ,new MySecurityFloat(12),new MySecurityFloat(0), new MySecurityFloat(114), "PS191", 15, 30, PosType.targetFloor);
			// Localization.Get resolves the display text for the cannon at setup time, so the key
			// "@CS_WaterCannon" must exist in the localisation table. The text is fixed when the
			// component is added.
			charac.gameObject.AddComponent<TimerFireContinueObj> ().Set (463, 1200,300,new MySecurityFloat(25542),new MySecurityFloat(0), false,false,false , "WaterLazer", Localization.Get("@CS_WaterCannon"));
			// 999999999 is used as a duration here instead of the 6000000 seen elsewhere. Both act
			// as never-expiring values.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (464,SkillConditionType.attackCount, DamageType.physical, AtkWayType.percent,DebuffType.magicPowerAmplify, new MySecurityFloat(30),new MySecurityFloat(0),new MySecurityFloat(100), "blueExplosion", 10, 100, PosType.targetMiddle, true,999999999, new MySecurityFloat(15));
			break;
		case 192:
			// SummonUrr takes its number, 6000, 5 and a MySecurityFloat of 0.12f.
			charac.gameObject.AddComponent<SummonUrr> ().Set (163, 6000,5 , new MySecurityFloat(0.12f));
			// ContinueSprcialBuff_R takes a list of hero ids, here 297 and 389, that receive the
			// buff. If those ids are renumbered, this list must be updated by hand.
			charac.gameObject.AddComponent<ContinueSprcialBuff_R> ().Set (162,new List<int>() {297,389},BuffType.percentAtkPower,10f, new MySecurityFloat(165)); 
			break;
		case 193:
			// GenRandomCharac takes only its number.
			charac.gameObject.AddComponent<GenRandomCharac> ().Set (191);
			// FixPosition number 185 is also used in cases 196 and 223. The last two arguments are
			// 1,1 here and 3,6 in case 223.
			charac.gameObject.AddComponent<FixPosition> ().Set(185,1,1);
			break;
		case 194:
			// This stun has a duration of 72 and closes with 1.2f. Its _R_ pair is 15 and 100.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(182,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.percent,  DebuffType.stun, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(53), "stunWave", 15,100, PosType.targetMiddle, true, 72, new MySecurityFloat(1.2f));
			// maxHpPercent here passes 0.2f as the second value, the smallest second value for
			// that way in this method.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(183,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.maxHpPercent,new MySecurityFloat(5), new MySecurityFloat(0.2f), new MySecurityFloat(1), "blueExplosion", 12, 25, PosType.targetMiddle, true);
			// TimerBuff_S_Random has no leading MySecurityFloat(100). It takes the BuffType first,
			// then 600, the key, the PosType, 600 and 100.
			charac.gameObject.AddComponent<TimerBuff_S_Random> ().Set (184, BuffType.percentAtkRate, 600, "PS194",PosType.myCeil,600 , new MySecurityFloat(100)); 
			break;
		case 195:
			// ContinueClassBuff takes an int (2 here) before the BuffType, the float and the
			// value.
			charac.gameObject.AddComponent<ContinueClassBuff> ().Set (186, 2, BuffType.percentAtkPower, 15f, new MySecurityFloat(50));
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(187,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix,   DebuffType.ice, new MySecurityFloat(10), new MySecurityFloat(636), new MySecurityFloat(0), "hit_Ice", 12, 100, PosType.targetMiddle, true,180, new MySecurityFloat(40));
			// ConditionTimer_ forms take a timer int (180) where the other forms take a
			// SkillConditionType, and they end with a DebufConditionType. Case 224 reuses number
			// 188 with 120 and 945.
			charac.gameObject.AddComponent<ConditionTimer_NoShootAttack_R_NoActive> ().Set (188, 180, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(534), "fantasticBoom",15, 25, PosType.targetMiddle, true, DebufConditionType.fireElite);
			break;
		case 196:
			// Two ContinueBuff_R components with different numbers stack here, one for
			// percentAtkPower and one for percentAtkRate.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(189,BuffType.percentAtkPower, 15f, new MySecurityFloat(20));
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(190,BuffType.percentAtkRate, 10f, new MySecurityFloat(15));
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(500,DebuffType.dotDamage, 25f, new MySecurityFloat(2746));
			// This is the same FixPosition(185,1,1) call as case 193.
			charac.gameObject.AddComponent<FixPosition> ().Set(185,1,1);
			break;
		case 197:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 16.5f, 30, PosType.targetMiddle, true);
			// ContinueClassBuff number 501 uses 7 where case 195's component uses 2.
			charac.gameObject.AddComponent<ContinueClassBuff> ().Set (501, 7, BuffType.percentAtkPower, 15f, new MySecurityFloat(50));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(502,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(416),"fantasticBoom", 12.5f, 30, PosType.targetMiddle, true);
			break;
		case 198:
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (507,new MySecurityFloat(100), 180, DamageType.magical, AtkWayType.fix, new MySecurityFloat(7325), new MySecurityFloat(0),"rainbowHit_Big", 12, 30, PosType.targetFloor);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (508,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(275),"bigExplosion", 12, 30, PosType.targetMiddle);
			// This poison debuff passes 5000 as both the fix damage and the closing value, with a
			// first value of 80 and a 60 int.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(509,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.poison, new MySecurityFloat(80), new MySecurityFloat(5000), new MySecurityFloat(0), "poisonShot", 12, 60, PosType.targetMiddle, true, 300, new MySecurityFloat(5000));
			break;
		case 199:
			// Two fireHit strikes attach here: a percent one with 140 and an attackCount fix one
			// with 25680.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (64,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(35), new MySecurityFloat(0), new MySecurityFloat(140), "fireHit1", 12, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (65,SkillConditionType.attackCount,DamageType.physical,true, AtkWayType.fix, new MySecurityFloat(12), new MySecurityFloat(25680), new MySecurityFloat(0), "fireHit0", 12, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<GetPermanentAtkPower> ().Set (63,new MySecurityInt(33,MySecurity.MySecurityType.characSkill));
			break;
		case 200:
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (68,SkillConditionType.attackPercent,DamageType.magical,AtkWayType.maxHpPercent,new MySecurityFloat(6), new MySecurityFloat(1), new MySecurityFloat(2.6f),"PS200",15, 30,PosType.targetFloor,true, 0.833333f);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (69,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix,  DebuffType.ice, new MySecurityFloat(20), new MySecurityFloat(7490), new MySecurityFloat(0), "hit_Ice", 16.5f, 100, PosType.targetMiddle, true,120, new MySecurityFloat(55));
			// Number 161 and the null effect key appear again in case 225. Only the
			// MySecurityFloat differs: 0.25f here and 0.5f there.
			charac.gameObject.AddComponent<ValkyrieWakeUp> ().Set (161, new MySecurityFloat(100), 1200, null, 18, 30, new MySecurityFloat(0.25f), 600);
			break;
		case 201:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 12, 30, PosType.targetMiddle, true);
			// Every ignorePhysical call in this method puts 100 in the third value, as here and in
			// cases 71, 107, 138 and 284.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (70,SkillConditionType.attackPercent, DamageType.ignorePhysical, true,AtkWayType.percent,new MySecurityFloat(25), new MySecurityFloat(0), new MySecurityFloat(100), "PS201", 16.5f, 30, PosType.targetFloor, true,0.53333f);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (71,SkillConditionType.attackCount,DamageType.physical, true, AtkWayType.fix, new MySecurityFloat(10), new MySecurityFloat(14216), new MySecurityFloat(0),"blueShot", 12, 30, PosType.targetMiddle);
			// MAX_CHARAC_COUNT is a PlayManager constant used here as a duration argument. In case
			// 209 it is also used as the component number, so changing that constant changes both
			// uses.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set(72,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix,   DebuffType.airBone, new MySecurityFloat(7), new MySecurityFloat(1000), new MySecurityFloat(0), "stunWave", 12, 100, PosType.targetMiddle, true, MAX_CHARAC_COUNT, new MySecurityFloat(0));
			// Ornament only adds visual decoration at the given BuffPosType. It carries no combat
			// numbers.
			charac.gameObject.AddComponent<Ornament> ().Set(BuffPosType.floorBack,"ornament201");
			break;
		case 202:
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(73,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent,  DebuffType.stun, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(122), "PS202", 16.5f, 100, PosType.targetFloor, true, 120, new MySecurityFloat(2));
			// 64379 is the fix figure here. Case 227 reuses number 74 for a stun debuff, and case
			// 234 uses it for a NoShootAttack_S_NoActive.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (74,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.fix, new MySecurityFloat(20), new MySecurityFloat(64379), new MySecurityFloat(0), "lightShot", 12, 30, PosType.targetMiddle);
			// dotDamage is 4000 at 25f.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(75,DebuffType.dotDamage, 25f,new MySecurityFloat(4000));
			break;
		case 203:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 12, 30, PosType.targetMiddle, true);
			// This TimerBuff_S passes null as the effect key, as case 216 does, and 834 as the
			// value, with no trailing bool.
			charac.gameObject.AddComponent<TimerBuff_S> ().Set (76,new MySecurityFloat(100), BuffType.percentAtkPower, 480, null, PosType.myCeil, 180, new MySecurityFloat(834));
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (77,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(70), new MySecurityFloat(0), new MySecurityFloat(336),"PS203", 16.5f, 30, PosType.targetFloor, false, DebufConditionType.fireAirbone);
			break;
		case 204:
			// The extra 0.4f after the closing MySecurityFloat is an optional argument of
			// Debuf_NoShoot_R_NoActive.Set. Cases 218, 234, 282 and 284 also pass it, and case 218
			// adds a bool after it.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(422,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, DebuffType.stun, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(236), "PS204", 20, 100, PosType.targetFloor, true, 50, new MySecurityFloat(0.8f), 0.4f);
			// 183948 is a fix figure with attackCount 2. Number 78 comes back on case 294's
			// ShootAttack_S_NoActive.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (78,SkillConditionType.attackCount, DamageType.physical, AtkWayType.fix, new MySecurityFloat(2), new MySecurityFloat(183948), new MySecurityFloat(0), "lightShot", PosType.targetMiddle, true);
			// BonusGoldWhenKill number 423 takes 25 here and 50 in case 231.
			charac.gameObject.AddComponent<BonusGoldWhenKill> ().Set(423,25);
			break;
		case 205:
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (79,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.curHpPercent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(60), "PS205", PosType.targetCeil, true);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (406,SkillConditionType.attackCount, DamageType.physical,AtkWayType.hybrid, new MySecurityFloat(8), new MySecurityFloat(5020), new MySecurityFloat(246), "darkShot", PosType.targetMiddle, true);
			// ChangeTarget takes its number and a single float, 3.5f.
			charac.gameObject.AddComponent<ChangeTarget> ().Set (80, 3.5f);
			// SkillConditionType.boss appears only on number 81, always with curHpPercent, 100 as
			// the first value and 0 as the third. The second value is 0.30f here, 0.40f in case
			// 227 and 0.60f in case 287.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (81,SkillConditionType.boss, DamageType.physical,AtkWayType.curHpPercent, new MySecurityFloat(100), new MySecurityFloat(0.30f), new MySecurityFloat(0), null, PosType.targetMiddle, true);
			break;
		case 206:
			// ContinueBuff_S takes no float between the BuffType and the value, unlike
			// ContinueBuff_R.
			charac.gameObject.AddComponent<ContinueBuff_S> ().Set (401, BuffType.fixCriticalPercent, new MySecurityFloat(50));
			// Number 82 with strongAttribute and def is reused by case 232 on the _R_ form, with
			// 3000 and 75 in place of 100000 and 95.
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(82,SkillConditionType.strongAttribute, DamageType.physical,AtkWayType.fix,   DebuffType.def, new MySecurityFloat(100), new MySecurityFloat(100000), new MySecurityFloat(0), null, PosType.targetCeil, true, 6000000, new MySecurityFloat(95));
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (424,SkillConditionType.weakAttribute, DamageType.magical,AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(342), "rainbowHit_Big", PosType.targetFloor, true);
			// Debuf_Shoot_R_NoActive keeps the float and int after the effect key (16.5f, 30) but
			// has no PosType or bool, so the duration 100 and the closing 0 follow directly.
			charac.gameObject.AddComponent<Debuf_Shoot_R_NoActive> ().Set (83,SkillConditionType.attackCount, DamageType.magical, AtkWayType.fix,  DebuffType.airBone, new MySecurityFloat(12), new MySecurityFloat(17760), new MySecurityFloat(0),"PS206",16.5f,30, 100, new MySecurityFloat(0));
			break;
		case 207:
			// 1f/10 is float division and evaluates to 0.1f. It fills the same trailing float slot
			// as 0.33334f in case 50.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (85,SkillConditionType.attackPercent,DamageType.magical,true,AtkWayType.percent,new MySecurityFloat(12),new MySecurityFloat(0),new MySecurityFloat(301), "PS207",16.5f, 30, PosType.myFloorFromMe, true,1f/10);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (84,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(602), "blueExplosion",16.5f, 30, PosType.targetMiddle, true);
			// percentAtkRate_D is a different BuffType from percentAtkRate. This TimerBuff_S
			// passes true as the trailing bool, where the other calls that pass it use false.
			charac.gameObject.AddComponent<TimerBuff_S> ().Set (86,new MySecurityFloat(100), BuffType.percentAtkRate_D, 1500,"cowEffect", PosType.myCeil,180,new MySecurityFloat(99),true);
			charac.gameObject.AddComponent<AddDamageWithCurHp> ().Set (403,SkillConditionType.lowerHpPercent, 35, 78);
			break;
		case 208:
			// Number 86 also labels case 207's TimerBuff_S.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (86,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(50), new MySecurityFloat(0),new MySecurityFloat(180), "PS208",16.5f, 30, PosType.myFloorFromMe, true);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(87,DebuffType.def, 30f, new MySecurityFloat(60));
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(88,BuffType.fixCriticalPercent, 18f, new MySecurityFloat(10));
			break;
		case 209:
			// This ignoreMagical maxHpPercent call passes 1, 0 and 777, the same values as case
			// 294's NoShootAttack_S_NoActive 527. Its trailing float is 0.266666f.
			charac.gameObject.AddComponent<NoShootAttack_S_Active> ().Set (89,SkillConditionType.attackPercent, DamageType.ignoreMagical,AtkWayType.maxHpPercent, new MySecurityFloat(1), new MySecurityFloat(0), new MySecurityFloat(777), "PS209", PosType.targetMiddle, true, 0.266666f);
			// The component number here is MAX_CHARAC_COUNT instead of a literal, so it follows
			// that constant's value rather than a fixed number.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (MAX_CHARAC_COUNT,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(20), new MySecurityFloat(55300), new MySecurityFloat(0), "hit_Ice", 12, 100, PosType.targetMiddle, true,180, new MySecurityFloat(60));
			// 311098 and 360 fill both slots because this ConditionTimer call uses hybrid, and its
			// 300 timer sits where a SkillConditionType would be.
			charac.gameObject.AddComponent<ConditionTimer_NoShootAttack_R_NoActive> ().Set (91, 300, DamageType.physical , true, AtkWayType.hybrid, new MySecurityFloat(100), new MySecurityFloat(311098), new MySecurityFloat(360),"fantasticBoom",12, 30, PosType.targetMiddle, true, DebufConditionType.fireCantmove);
			break;
		case 210:
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(92,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(13), new MySecurityFloat(14640), new MySecurityFloat(0), "PS210", 16.5f,100, PosType.targetFloor, true, 45, new MySecurityFloat(0.75f));
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(93,BuffType.percentAtkRate, 20f, new MySecurityFloat(25));
			break;
		case 211:
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (94,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.maxHpPercent, new MySecurityFloat(2),new MySecurityFloat(1),new MySecurityFloat(2), "blueExplosion",15, 30, PosType.targetMiddle, true);
			// ConditionDebuf_NoShoot_R_NoActive appends fireSlow after a full
			// Debuf_NoShoot_R_NoActive list. Here that list has a 600 duration and 50500 as the
			// poison's closing value.
			charac.gameObject.AddComponent<ConditionDebuf_NoShoot_R_NoActive> ().Set (95,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.poison, new MySecurityFloat(70), new MySecurityFloat(1000), new MySecurityFloat(0), "poisonShot2", 12, 30, PosType.targetMiddle,true, 600, new MySecurityFloat(50500), DebufConditionType.fireSlow);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (96,SkillConditionType.attackPercent,DamageType.magical,true, AtkWayType.percent, new MySecurityFloat(7),new MySecurityFloat(0), new MySecurityFloat(335), "PS211",16.5f, 30, PosType.targetMiddle, true, 0.3333333f,true);
			charac.gameObject.AddComponent<Ornament> ().Set (BuffPosType.middleBack , "ornament211");
			break;
		case 212:
			// This call passes false before the trailing 0.583f, while most NoActive calls pass
			// true in that place. It also aims at myFloor.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (97,SkillConditionType.attackCount,DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(9), new MySecurityFloat(0),new MySecurityFloat(272), "PS212", 12, 30, PosType.myFloor,false, 0.583f);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(98,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(15), new MySecurityFloat(1000), new MySecurityFloat(0), "darkShot", 12, 100, PosType.targetMiddle, true, 180, new MySecurityFloat(3));
			// dotDamage is 15202 at 30f.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(99,DebuffType.dotDamage, 30f, new MySecurityFloat(15202));
			break;
		case 213:
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (101,new MySecurityFloat(100), 360, DamageType.magical, AtkWayType.fix, new MySecurityFloat(15090), new MySecurityFloat(0),"blueExplosion", 16.5f, 30, PosType.targetMiddle);
			// NoShootAttack_R_Active also takes a trailing float after its bool, 0.1f here, as
			// case 118 does with 0.583333f.
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set (102,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, new MySecurityFloat(12),new MySecurityFloat(6895), new MySecurityFloat(0),"PS213",16.5f, 30, PosType.targetMiddle, true, 0.1f);
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(103,BuffType.percentAtkPower, 20f, new MySecurityFloat(60));
			// Ornament takes a BuffPosType and a key. floorBack is shared with case 201, and
			// middleBack appears in case 211.
			charac.gameObject.AddComponent<Ornament> ().Set (BuffPosType.floorBack,"ornament213");
			break;
		case 214:
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(104,DebuffType.def, 30f, new MySecurityFloat(50));
			charac.gameObject.AddComponent<SectorShootAttack_A> ().Set (414,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(12), new MySecurityFloat(1695), new MySecurityFloat(156), "PS214", 1.5f,true);
			// Number 425 with ice returns in case 291 with 344315 and 80 in place of 1000 and 60.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (425,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(10), new MySecurityFloat(1000), new MySecurityFloat(0), "greenSonic", 16.5f, 100, PosType.targetMiddle, true,180, new MySecurityFloat(60));
			break;
		case 215:
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(105,BuffType.percentAtkPower, 20f, new MySecurityFloat(40));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (106,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.fix,new MySecurityFloat(20), new MySecurityFloat(5765), new MySecurityFloat(0),"PS215", 16.5f, 30, PosType.targetFloor, false);
			// This guard keeps clones from making further clones. Without it, each clone of hero
			// 215 would gain its own MakeClone component and could keep spawning copies.
			if(!charac.IsContain(Character.CharacType.Clone))
				charac.gameObject.AddComponent<MakeClone> ().Set (107, 720, 480);
			break;
		case 216:
			// Numbers 108 and 109 recur in case 385 with the same component types. There 16, 1 and
			// 45 become 20, 1 and 25, and 22 with 1109 becomes 12 with 900.
			charac.gameObject.AddComponent<NoShootAttack_S_Active> ().Set (108,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.curHpPercent, new MySecurityFloat(16), new MySecurityFloat(1), new MySecurityFloat(45), "thunderBolt",PosType.targetFloor, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (109,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(22), new MySecurityFloat(0), new MySecurityFloat(1109),"lightShot", 20.0f, 30, PosType.targetMiddle);
			// This TimerBuff_S uses a null key and 900 and 300 timing. Case 225 reuses number 110
			// with 600 and 80.
			charac.gameObject.AddComponent<TimerBuff_S> ().Set (110,new MySecurityFloat(100), BuffType.percentAtkRate, 900,null, PosType.myCeil ,300,new MySecurityFloat(61));
			break;
		case 217:
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(111,DebuffType.def, 30f, new MySecurityFloat(50));
			// Number 112 also appears on case 233's NoShootAttack_S_NoActive, where it uses
			// maxHpPercent.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (112,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.fix, new MySecurityFloat(9), new MySecurityFloat(12965), new MySecurityFloat(0), "blueExplosion", 12, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (113,SkillConditionType.attackPercent,DamageType.magical, true, AtkWayType.hybrid, new MySecurityFloat(10), new MySecurityFloat(2801), new MySecurityFloat(135),"PS217",16.5f, 30, PosType.targetFloor);
			break;
		case 218:
			// The 0.5f and true after the closing 3 are both optional tail values. Case 204 passes
			// only the float.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(114,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(10), new MySecurityFloat(8255), new MySecurityFloat(0), "PS218", 12, 100, PosType.targetMiddle, true, 180, new MySecurityFloat(3), 0.5f, true);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(115,DebuffType.dotDamage, 25f, new MySecurityFloat(3800));
			// This timer attack uses the "fireHit1" key with a percent figure of 361 on a 240
			// timer.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (116,new MySecurityFloat(100), 240, DamageType.physical, AtkWayType.percent,new MySecurityFloat(0), new MySecurityFloat(361), "fireHit1", 16.5f, 30, PosType.targetMiddle);
			break;
		case 219:
			// MAX_CHARAC_COUNT fills the same slot here as in case 201, so this call is a third
			// place whose argument follows that constant.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(117,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(4), new MySecurityFloat(1455), new MySecurityFloat(0), "fireHit0", 16.5f, 100, PosType.targetMiddle, true, MAX_CHARAC_COUNT, new MySecurityFloat(1.5f));
			// FireDotDealObject 419 here uses 480 and 180 with 3150 and 5. Case 114 uses 480 and
			// 180 with 955 and 10, and case 299 uses 600 and 300 with 12339 and 10.
			charac.gameObject.AddComponent<FireDotDealObject> ().Set (419, AtkWayType.fix,480, "bigFireWall", PosType.targetFloor,180, new MySecurityFloat(3150),5);
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(118,BuffType.percentAtkPower, 20f, new MySecurityFloat(40));
			// This NoShoot_MultiAttack uses 17 as its first value and 2 as the int.
			charac.gameObject.AddComponent<NoShoot_MultiAttack> ().Set (119,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(17), new MySecurityFloat(0), new MySecurityFloat(100),"fireDust",20, 2, PosType.targetMiddle);
			break;
		case 220:
			// intervalBgDis, a PlayManager field, is read once here and wrapped in a new
			// MySecurityFloat. Later changes to the field do not reach this component. The same
			// applies to cases 305 and 384.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(50), new MySecurityFloat(0), new MySecurityFloat(intervalBgDis), "PS220", 16.5f, 30, PosType.myFloor, true);
			// This attackCount call uses 10 and a percent figure of 251 with the "waterHit" key.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (120,SkillConditionType.attackCount,DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0),new MySecurityFloat(251), "waterHit", 16.5f, 30, PosType.targetFloor);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(420,DebuffType.ice, 30f, new MySecurityFloat(25));
			break;
		case 221:
			// TimerShootAttack_R_Active takes its number, the timer (150), the DamageType, the
			// AtkWayType, MySecurityFloat(100) and the two damage values. It then ends with the
			// key, 16 and 30, with no PosType.
			charac.gameObject.AddComponent<TimerShootAttack_R_Active> ().Set (173, 150, DamageType.physical,AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(25235), new MySecurityFloat(0), "arrowStrike", 16, 30);
			// Number 515 and the key "PS221" appear only here. The call shares myAtkParticlePos
			// with the breath attacks.
			charac.gameObject.AddComponent<NoShootAttack_S_Active> ().Set (515,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, new MySecurityFloat(40),new MySecurityFloat(0), new MySecurityFloat(300),"PS221", PosType.myAtkParticlePos, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (181,SkillConditionType.attackPercent,DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(12), new MySecurityFloat(35562), new MySecurityFloat(0),"bombing", 18, 30, PosType.targetFloor, true, 0.6f);
			break;
		case 222:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 12, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (169,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(1210), "PS222", PosType.targetMiddle, true);
			// This fireSlow condition uses a fix figure of 13530 with a first value of 50.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (517,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(50), new MySecurityFloat(13530), new MySecurityFloat(0), "thunderBolt", 12, 30, PosType.targetFloor, true, DebufConditionType.fireSlow);
			break;
		case 223:
			// ShootAttack_R_NoActive ends at the int after the key, as ShootAttack_R_Active does.
			charac.gameObject.AddComponent<ShootAttack_R_NoActive> ().Set (518,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent,new MySecurityFloat(35), new MySecurityFloat(0), new MySecurityFloat(266), "PS223_1", 10, 30);
			// This timer call passes true after the PosType. Among the
			// TimerNoShootAttack_R_NoActive calls, only this one and case 229 pass that bool.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (519,new MySecurityFloat(100), 600, DamageType.physical,AtkWayType.fix, new MySecurityFloat(166009), new MySecurityFloat(0),"PS223", 20, 30, PosType.targetFloor, true);
			// FixPosition number 185 takes 3 and 6 here.
			charac.gameObject.AddComponent<FixPosition> ().Set(185,3,6);
			break;
		case 224:
			// This NoActive call passes false for the bool after the DamageType, as the plain 400
			// calls do, yet sets a hybrid damage of 397900 and 133 and a 0.5f tail.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (535,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.hybrid, new MySecurityFloat(10),new MySecurityFloat(397900), new MySecurityFloat(133), "PS224",14.5f,30, PosType.targetFloor, true, 0.5f);
			// Number 108 here is a NoShootAttack_S_NoActive, not the _S_Active of cases 216 and
			// 385, and it uses 3, 2 and 50.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (108,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.curHpPercent, new MySecurityFloat(3), new MySecurityFloat(2), new MySecurityFloat(50), "thunderBolt", PosType.targetFloor, true);
			// Number 536 is a stun here and returns in case 288 as an ice debuff.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (536,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.fix, DebuffType.stun, new MySecurityFloat(11), new MySecurityFloat(137000), new MySecurityFloat(0), "lightningShot_Yel", 12, 100, PosType.targetMiddle, true,120, new MySecurityFloat(2));
			// This reuses number 188 from case 195, with a 120 timer and 945.
			charac.gameObject.AddComponent<ConditionTimer_NoShootAttack_R_NoActive> ().Set (188, 120, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(945), "fantasticBoom",20, 30, PosType.targetMiddle, true, DebufConditionType.fireElite);
			break;
		case 225:
			// Ice is 35 at 20f under number 537.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (537,DebuffType.ice, 20f, new MySecurityFloat(35));
			charac.gameObject.AddComponent<ValkyrieWakeUp> ().Set (161, new MySecurityFloat(100), 1200, null, 18, 30, new MySecurityFloat(0.5f), 600);
			charac.gameObject.AddComponent<TimerBuff_S> ().Set (110,new MySecurityFloat(100), BuffType.percentAtkRate, 600,null, PosType.myCeil ,300,new MySecurityFloat(80));
			// The int after the float is 100 here rather than 30, and the bool before the
			// condition is false.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (538,SkillConditionType.attackCount,DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0),new MySecurityFloat(1386), "PS225",17.5f, 100, PosType.targetFloor, false, DebufConditionType.fireSlow);
			break;
		case 226:
			// 468781 is the fix figure on a 180 timer.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (539,new MySecurityFloat(100), 180, DamageType.physical,AtkWayType.fix, new MySecurityFloat(468781), new MySecurityFloat(0),"PS226", 12, 30, PosType.targetFloor);
			// IgnoreTile takes only the number 526, and cases 294 and 308 attach it with the same
			// number.
			charac.gameObject.AddComponent<IgnoreTile> ().Set (526);
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (540,SkillConditionType.attackPercent, DamageType.physical,  true, AtkWayType.percent, new MySecurityFloat(35), new MySecurityFloat(0), new MySecurityFloat(400),"powerStrike", 12,30, PosType.targetMiddle, true, DebufConditionType.fireSlow);
			break;
		case 227:
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set (177, SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(662),"guardEnergy", 0.5f, 20, 20, 0, false);
			// ContinueBuf_WithBuf takes its number, a BuffType, the int 1 and 400.
			charac.gameObject.AddComponent<ContinueBuf_WithBuf> ().Set (541, BuffType.percentAtkPower , 1, new MySecurityFloat(400));
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(74,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix, DebuffType.stun, new MySecurityFloat(8), new MySecurityFloat(57086), new MySecurityFloat(0), "PS227", 12, 100, PosType.targetFloor, true, 120, new MySecurityFloat(2));
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (81,SkillConditionType.boss, DamageType.physical,AtkWayType.curHpPercent, new MySecurityFloat(100), new MySecurityFloat(0.40f), new MySecurityFloat(0), null, PosType.targetMiddle, true);
			break;
		case 228:
			// 30 is the largest float passed to any 400 call in this method.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 30, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(505,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(254), "breath_White", 16.5f, 30, PosType.myAtkParticlePos, false);
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(549,BuffType.skillFireReduce, 15f, new MySecurityFloat(40));
			break;
		case 229:
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(505,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(308), "breath_Red", 16.5f, 30, PosType.myAtkParticlePos, false);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set (547,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(10), new MySecurityFloat(35330), new MySecurityFloat(0),"hit_Ice", 20, 100, PosType.targetMiddle, true,120, new MySecurityFloat(90));
			// This timer call passes true and then 0.15f after the PosType. Case 223 passes the
			// bool without the float.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (548,new MySecurityFloat(100), 360, DamageType.magical, AtkWayType.percent, new MySecurityFloat(0), new MySecurityFloat(632), "PS229", 10, 30, PosType.targetFloor, true, 0.15f);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(503,DebuffType.dotDamage, 20f, new MySecurityFloat(12290));
			break;
		case 230:
			// curHpPercent here uses 10, 1 and 1.8f.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (550,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.curHpPercent, new MySecurityFloat(10), new MySecurityFloat(1), new MySecurityFloat(1.8f), "redHit", 10, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(551,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.percent,   DebuffType.airBone, new MySecurityFloat(9), new MySecurityFloat(0), new MySecurityFloat(119), "waterHit", 12, 100, PosType.targetFloor, true, 60, new MySecurityFloat(1));
			// Number 88 gives fixCriticalPercent 12 at 20f here, and 10 at 18f in case 208.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(88,BuffType.fixCriticalPercent, 20f, new MySecurityFloat(12));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (552,SkillConditionType.attackPercent,DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(416),"purpleSwing", 15, 30, PosType.targetMiddle);
			break;
		case 231:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (124,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.fix, new MySecurityFloat(10), new MySecurityFloat(95340), new MySecurityFloat(0), "lightShot", 16.5f, 30, PosType.targetMiddle);
			// 2/5f divides an int by a float, so the 2 is promoted and the result is 0.4f. The key
			// "PS204" and the number 422 are the same as those of case 204's stun.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (422,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.maxHpPercent, new MySecurityFloat(8), new MySecurityFloat(2), new MySecurityFloat(4),"PS204", 15, 30, PosType.targetFloor, true, 2/5f);
			// attackCountReduce is 30 at 20f here. Case 388 uses 50 at 8f.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set(59,BuffType.attackCountReduce, 20f, new MySecurityFloat(30));
			charac.gameObject.AddComponent<BonusGoldWhenKill> ().Set(423,50);
			break;
		case 232:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 20, 30, PosType.targetMiddle, true);
			// This _R_ def debuff passes null as the key and 20 and 100 as its pair, before the
			// 6000000 duration and 75.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(82,SkillConditionType.strongAttribute, DamageType.physical,AtkWayType.fix,   DebuffType.def, new MySecurityFloat(100), new MySecurityFloat(3000), new MySecurityFloat(0),null, 20, 100, PosType.targetCeil, true, 6000000, new MySecurityFloat(75));
			// Number 424 with weakAttribute also appears in case 206 on the _S_ form. This _R_
			// call has no trailing bool.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (424,SkillConditionType.weakAttribute, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(124), "lightShot", 16.5f, 30, PosType.targetMiddle);
			// This attack uses a first value of 1 and a percent figure of 3622.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (126,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(1), new MySecurityFloat(0),new MySecurityFloat(3622), "bigExplosion", 20, 30, PosType.targetMiddle);
			break;
		case 233:
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(581,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.ice, new MySecurityFloat(10), new MySecurityFloat(8312), new MySecurityFloat(0), "hit_Ice",15, 100, PosType.targetMiddle, true,180, new MySecurityFloat(50));
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (582,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(282), "PS233", 17, 30, PosType.targetFloor, true, DebufConditionType.fireCantmove);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (112,SkillConditionType.attackPercent,DamageType.magical, AtkWayType.maxHpPercent, new MySecurityFloat(4), new MySecurityFloat(0), new MySecurityFloat(90),"redSwing", PosType.targetMiddle, true);
			// def is 60 at 30f, the same pair as case 208's ContinueDeBuff_R.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (584,DebuffType.def, 30f, new MySecurityFloat(60));
			break;
		case 234:
			// TileBuff_S takes its number, a BuffType and one MySecurityFloat, here fixAtkPower
			// with 15000.
			charac.gameObject.AddComponent<TileBuff_S> ().Set (585, BuffType.fixAtkPower, new MySecurityFloat(15000));
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (74,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.fix, new MySecurityFloat(4), new MySecurityFloat(47086), new MySecurityFloat(0), "blueExplosion", PosType.targetMiddle, true);
			// GetSoulEverySeconds takes one MySecurityInt of 30 tagged characSkill.
			charac.gameObject.AddComponent<GetSoulEverySeconds> ().Set (586, new MySecurityInt(30,MySecurity.MySecurityType.characSkill));
			// This blood debuff has a 6000000 duration, closes with 30 and passes the optional
			// 0.4f.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (587, SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, DebuffType.blood, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(137), "PS234", 15, 100, PosType.targetFloor, true,6000000, new MySecurityFloat(30), 0.4f);
			break;
		case 235:
			// 1e+10f gives this component an extremely large damage value. The three trues and the
			// trailing true are switches whose meaning is set inside FireContinueObj.
			charac.gameObject.AddComponent<FireContinueObj> ().Set (465, SkillConditionType.attackCount, new MySecurityFloat(1000), 180, new MySecurityFloat(1e+10f), new MySecurityFloat(0), true, true, true, "PS235", Localization.Get("@CS_MakeHeroBlackhole"), true);
			// This attack uses a fix figure of 155392 with a first value of 25 and the
			// "purpleRoar" key.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (466,SkillConditionType.attackPercent, DamageType.physical, true ,AtkWayType.fix, new MySecurityFloat(25), new MySecurityFloat(155392), new MySecurityFloat(0), "purpleRoar", 20, 30, PosType.myFloorFromMe, true);
			// The trailing 0 and false are extra optional arguments. Case 211 passes a float and
			// true in the same place.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (467,SkillConditionType.attackCount, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(700), "breath_Dark_Small", 20, 30, PosType.myAtkParticlePos, false, 0, false);
			// GetAtkPowerWhenAtkSameTarget takes a MySecurityFloat of 50 and a MySecurityInt of 5.
			charac.gameObject.AddComponent<GetAtkPowerWhenAtkSameTarget> ().Set (468, new MySecurityFloat(50), new MySecurityInt(5, MySecurity.MySecurityType.characSkill));
			break;
		case 236:
			// TimerDebufAtk puts two ints, 600 and 1200, before the SkillConditionType. It then
			// takes a debuff-style list with no PosType, ending in 180 and 40.
			charac.gameObject.AddComponent<TimerDebufAtk> ().Set (601, 600, 1200, SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, DebuffType.ice, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(270),"PS236_Head", 13, 30, 180, new MySecurityFloat(40));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (602,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(485), "PS236", 20, 30, PosType.targetMiddle, true);
			// Two ContinueClassBuff components with the int 7 stack here, one for skillFixDam
			// (150) and one for atkRange (30).
			charac.gameObject.AddComponent<ContinueClassBuff> ().Set (603, 7, BuffType.skillFixDam, 20f, new MySecurityFloat(150));
			charac.gameObject.AddComponent<ContinueClassBuff> ().Set (604, 7, BuffType.atkRange, 20f, new MySecurityFloat(30));
			break;
		case 237:
			// This 400 call differs from the usual copy by using 120 as the third value.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(120), null, 12, 30, PosType.targetMiddle, true);
			// TimeStopAtk takes its number, 1f, 120 and "sandGlass".
			charac.gameObject.AddComponent<TimeStopAtk> ().Set (605, 1f, 120, "sandGlass");
			charac.gameObject.AddComponent<NoShootAttack_R_Active> ().Set(505,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(275), "breath_Gold", 15, 30, PosType.myAtkParticlePos, false);
			// ContinueRandomAtkBuf_R takes only a float, 20f. Case 285's ContinueRandomBuf_R takes
			// 17f.
			charac.gameObject.AddComponent<ContinueRandomAtkBuf_R> ().Set (606, 20f);
			break;
		case 282:
			// The trailing 0 is an int literal in the optional float slot that case 204 fills with
			// 0.4f, and it is converted to 0f.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(458,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.percent,   DebuffType.airBone, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(220), "PS282", 7.5f, 20, PosType.targetFloor, true, 30, new MySecurityFloat(0.5f), 0);
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set (607,BuffType.cooltimeReduce, 15f, new MySecurityFloat(15));
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set (609,BuffType.percentAtkPower, 15f, new MySecurityFloat(30));
			// Sleep takes its number, 1200, 300 and "Zzz".
			charac.gameObject.AddComponent<Sleep> ().Set (610, 1200, 300, "Zzz");
			break;
		case 283:
			// This airBone debuff has a null key, a first value of 17, a duration of 50 and a
			// closing 0.8f.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(454,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.airBone, new MySecurityFloat(17), new MySecurityFloat(1111), new MySecurityFloat(0), null, 12, 100, PosType.targetFloor, true, 50, new MySecurityFloat(0.8f));
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (455,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(77), new MySecurityFloat(0), new MySecurityFloat(477), "PS283", 16.5f, 30, PosType.targetMiddle, true, DebufConditionType.fireAirbone);
			// This strongAttribute attack uses a percent figure of 999.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (456,SkillConditionType.strongAttribute, DamageType.magical, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(999), "rainbowHit", PosType.targetMiddle, true);
			// This reuses number 421 from case 123, with cooltimeReduce 25 in place of 15.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set (421,BuffType.cooltimeReduce, 20f, new MySecurityFloat(25));
			break;
		case 284:
			// This stun passes false as its bool, 42 as both the duration and the closing value,
			// and 0.7f as the optional float.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(594,SkillConditionType.attackCount, DamageType.ignorePhysical,AtkWayType.percent,   DebuffType.stun, new MySecurityFloat(3), new MySecurityFloat(0), new MySecurityFloat(100), "PS284", 8, 100, PosType.targetMiddle, false, 42, new MySecurityFloat(42),0.7f);
			// Condition number 540 also appears in case 226, with 35 and 400 in place of 25 and
			// 358.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (540,SkillConditionType.attackPercent, DamageType.physical,  true, AtkWayType.percent, new MySecurityFloat(25), new MySecurityFloat(0), new MySecurityFloat(358), "rainbowHit_Green", 12, 30, PosType.targetMiddle, true, DebufConditionType.fireSlow);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (24,SkillConditionType.strongAttribute, DamageType.magical, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(254), null, PosType.myCeil, true);
			// maxHpPercent here uses 3, 1 and 8.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(595,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.maxHpPercent, new MySecurityFloat(3), new MySecurityFloat(1), new MySecurityFloat(8), "darkCross", 10, 30, PosType.targetMiddle, true);
			break;
		case 285:
			charac.gameObject.AddComponent<ContinueRandomBuf_R> ().Set (588, 17f);
			// Revival is given 285, which is this case's own id, and BornToAnother points to 286.
			// The hero therefore revives as itself and can be reborn as hero 286, so both ids must
			// stay valid cases.
			charac.gameObject.AddComponent<Revival> ().Set (167, 285, new MySecurityFloat(30));
			// AllKillWhenSell takes its number and a key.
			charac.gameObject.AddComponent<AllKillWhenSell> (). Set (583, "allKillFlower");
			// The next form is hero 286, whose skills are set in the following case.
			charac.gameObject.AddComponent<BornToAnother> ().Set (589, new MySecurityInt(286,MySecurity.MySecurityType.characSkill));
			break;
		case 286:
			// This attackCount call uses a first value of 100 with a fix figure of 333333.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(590,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(100), new MySecurityFloat(333333), new MySecurityFloat(0), "bigExplosion", 8, 30, PosType.targetMiddle, true);
			// SpecialBuff takes a list of hero ids that receive the buff, followed by a final
			// count, here 9. Case 288 lists itself with a count of 1.
			charac.gameObject.AddComponent<SpecialBuff> ().Set(591,new List<int>(){69},BuffType.percentAtkPower, 20f, new MySecurityFloat(20),9);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(592,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(20), new MySecurityFloat(0), new MySecurityFloat(212),"PS286", 12,30, PosType.targetFloor);
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (593,new MySecurityFloat(100), 600, DamageType.magical,AtkWayType.percent,new MySecurityFloat(0), new MySecurityFloat(1687), "blueExplosion", 10, 20, PosType.targetMiddle);
			break;
		case 287:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(570,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(12), new MySecurityFloat(0), new MySecurityFloat(248), "PS287", 10, 30, PosType.myAtkParticlePos, true);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (81,SkillConditionType.boss, DamageType.physical,AtkWayType.curHpPercent, new MySecurityFloat(100), new MySecurityFloat(0.60f), new MySecurityFloat(0), null,  PosType.targetFloor, true);
			// This blood debuff closes with 70 after a 6000000 duration and has a null key.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(571,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.blood, new MySecurityFloat(30), new MySecurityFloat(1000), new MySecurityFloat(0), null,  12, 100, PosType.targetFloor, true,6000000, new MySecurityFloat(70));
			// The two numbers before the 0 and false tail are 50 and 9.5f here.
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set (572, SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(20), new MySecurityFloat(0), new MySecurityFloat(205),"baniEnergy", 0.7f,50 , 9.5f , 0, false);
			break;
		case 288:
			// This call matches the 400 shape (100, 0, 100, null), but it is magical, passes true
			// after the DamageType and uses number 573.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(573,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 8, 30, PosType.targetFloor, true);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(536,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.ice, new MySecurityFloat(12), new MySecurityFloat(4186), new MySecurityFloat(0), "PS288", 12, 100, PosType.targetMiddle, true,180, new MySecurityFloat(60));
			charac.gameObject.AddComponent<SpecialBuff> ().Set(574,new List<int>(){288},BuffType.percentAtkPower, 20f, new MySecurityFloat(150),1);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (575,SkillConditionType.attackCount,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(5), new MySecurityFloat(0), new MySecurityFloat(179),"lightShot", 18,30, PosType.targetMiddle);
			break;
		case 289:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(400,SkillConditionType.attackPercent, DamageType.physical,false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 20, 30, PosType.targetFloor, true);
			// This uses number 411 on NoShootAttack_S_NoActive with a fix figure of 85293.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (411,SkillConditionType.attackPercent,DamageType.magical, AtkWayType.fix, new MySecurityFloat(8), new MySecurityFloat(85293), new MySecurityFloat(0), "lightningShot", PosType.targetMiddle, true);
			// SpecialBuff lists id 122, a case label above, with 40f, 70 and 7.
			charac.gameObject.AddComponent<SpecialBuff> ().Set(576,new List<int>(){122},BuffType.percentAtkPower, 40f, new MySecurityFloat(70),7);
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (577,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(600), "PS289", 12, 30, PosType.targetMiddle, true, DebufConditionType.fireSlow);
			break;
		case 290:
			// This NoShoot_MultiAttack uses a first value of 100 and 2 as its int.
			charac.gameObject.AddComponent<NoShoot_MultiAttack> ().Set (578,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(185),"c46", 15, 2, PosType.targetMiddle);
			// This blood debuff uses a first value of 50 and closes with 50.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(579,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.blood, new MySecurityFloat(50), new MySecurityFloat(1000), new MySecurityFloat(0), null,  10, 100, PosType.targetFloor, true,6000000, new MySecurityFloat(50));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (580,SkillConditionType.attackCount,DamageType.physical,true,AtkWayType.fix, new MySecurityFloat(10), new MySecurityFloat(87582), new MySecurityFloat(0),"blueExplosion", 15, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (525,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(11), new MySecurityFloat(0),new MySecurityFloat(597), "PS290", 20, 30, PosType.targetMiddle);
			break;
		case 291:
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(425,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(10), new MySecurityFloat(344315), new MySecurityFloat(0), "blueShot", 16.5f, 100, PosType.targetMiddle, true,180, new MySecurityFloat(80));
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set (121, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(500),"naturalEnergy", 0.65f,35 , 7.5f , 0, false);
			// This attackCount call uses a first value of 35 with a fix figure of 617470.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (122,SkillConditionType.attackCount,DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(35), new MySecurityFloat(617470), new MySecurityFloat(0),"blueExplosion", 20, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(123,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.bind,new MySecurityFloat(9), new MySecurityFloat(11000), new MySecurityFloat(0), "stunWave", 20, 12, PosType.targetMiddle, true, 180, new MySecurityFloat(3));
			break;
		case 292:
			// The trailing 0 after true is an int converted to 0f.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(520,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(12), new MySecurityFloat(0), new MySecurityFloat(346), "PS292", 16.5f, 30, PosType.targetFloor, true, 0);
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (510,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(698), "thunderBolt", 12, 30, PosType.targetFloor, true, DebufConditionType.fireDef120);
			// Number 522 with attackCount and fix also appears in case 293, with 7 and 531864 and
			// no trailing bool.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (522,SkillConditionType.attackCount,DamageType.physical, true, AtkWayType.fix, new MySecurityFloat(10), new MySecurityFloat(16418), new MySecurityFloat(0),"spear", 13, 30, PosType.targetMiddle, false);
			// This fireCantmove condition uses a fix figure of 76615 with a first value of 70.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (523,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(70), new MySecurityFloat(76615), new MySecurityFloat(0), "redSwing", 15, 30, PosType.targetMiddle, true, DebufConditionType.fireCantmove);
			break;
		case 293:
			// GetTimerBufWhenKill 524 gives fixCriticalPercent with 600, 30 and 2. Number 416 in
			// case 110 uses 480, 13 and 7.
			charac.gameObject.AddComponent<GetTimerBufWhenKill> ().Set(524,BuffType.fixCriticalPercent , 600,30,2,PosType.myCeil,"floodFire");
			// Number 525 returns in case 290 with 11 and 597 in place of 30 and 450.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(525,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(450), "PS293", 14.5f, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (522,SkillConditionType.attackCount,DamageType.physical, true, AtkWayType.fix, new MySecurityFloat(7), new MySecurityFloat(531864), new MySecurityFloat(0),"purpleScretch", 13, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<AddDamageWithCurHp> ().Set (403,SkillConditionType.lowerHpPercent, 25, 300);
			break;
		case 294:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (33,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(4), new MySecurityFloat(0), new MySecurityFloat(350),"PS294", 15, 30, PosType.targetFloor, true,0.4f);
			charac.gameObject.AddComponent<IgnoreTile> ().Set(526);
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (527,SkillConditionType.attackPercent, DamageType.ignoreMagical,AtkWayType.maxHpPercent, new MySecurityFloat(1), new MySecurityFloat(0), new MySecurityFloat(777), "PS294Arrow_1", PosType.targetMiddle, true);
			// This ShootAttack_S_NoActive 78 uses a first value of 30 with a fix figure of 112153.
			charac.gameObject.AddComponent<ShootAttack_S_NoActive> ().Set (78,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.fix, new MySecurityFloat(30), new MySecurityFloat(112153), new MySecurityFloat(0), "PS294Arrow");
			break;
		case 295:
			// dotDamage is 8628 at 25f.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (528,DebuffType.dotDamage, 25f, new MySecurityFloat(8628));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(529,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(360), "fireHit0", 13, 30, PosType.myAtkParticlePos, true);
			// This fireAirbone condition uses a fix figure of 12888.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (530,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(30), new MySecurityFloat(12888), new MySecurityFloat(0), "thunderBolt", 10, 30, PosType.targetFloor, true, DebufConditionType.fireAirbone);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(531,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(440),"PS295", 13, 30, PosType.targetMiddle, true);
			break;
		case 296:
			// This stun has a duration of 150 and closes with 2.5f.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(532,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent,   DebuffType.stun, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(140), "PS296_1", 12, 100, PosType.targetFloor, true,150, new MySecurityFloat(2.5f));
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (533,SkillConditionType.attackPercent, DamageType.physical,  true, AtkWayType.fix, new MySecurityFloat(10), new MySecurityFloat(34680), new MySecurityFloat(0), "PS296", 18, 30, PosType.targetMiddle, true, DebufConditionType.fireCantmove);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (534,DebuffType.def, 30f, new MySecurityFloat(45));
			// Number 42 with the "shockWave" key passes 1544 here. Case 113 passes 382.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(42,SkillConditionType.attackCount, DamageType.physical, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0),new MySecurityFloat(1544),"shockWave", PosType.targetFloor, true);
			break;
		case 297:
			charac.gameObject.AddComponent<SectorShootAttack_A> ().Set (414,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.hybrid, new MySecurityFloat(12), new MySecurityFloat(9099), new MySecurityFloat(202), "sectorEmissionBoom", 1.5f,true );
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(567,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent,new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(713), "PS297", 12.5f, 30, PosType.targetMiddle, true);
			// magicPowerAmplify here sits on the _R_ form with a first value of 10, the pair 15
			// and 100, and myCeil.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(418,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.magicPowerAmplify, new MySecurityFloat(10), new MySecurityFloat(1000), new MySecurityFloat(0), null, 15, 100, PosType.myCeil, true, 6000000, new MySecurityFloat(15));
			break;
		case 298:
			// Three Condition_ components here share firePoision, two on the _R_ form and one on
			// the _S_ form.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (542, SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(35f), new MySecurityFloat(0f),  new MySecurityFloat(539), "PS298", 10,30, PosType.targetFloor, true, DebufConditionType.firePoision);
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (543, SkillConditionType.attackPercent, DamageType.magical,true, AtkWayType.maxHpPercent, new MySecurityFloat(12f), new MySecurityFloat(2),  new MySecurityFloat(3), "thunderBolt_Green", 10,30, PosType.targetFloor, true, DebufConditionType.firePoision);
			charac.gameObject.AddComponent<Condition_NoShootAttack_S_NoActive> ().Set (544, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, new MySecurityFloat(80f), new MySecurityFloat(63833),  new MySecurityFloat(0), "PS298_2", PosType.targetMiddle, true, DebufConditionType.firePoision);
			// Number 123 with bind returns from case 291. Here it uses 5, 1000, 15 and 6 with a
			// 300 duration, in place of 9, 11000, 20, 12 and 180.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (123,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.fix, DebuffType.bind, new MySecurityFloat(5), new MySecurityFloat(1000), new MySecurityFloat(0), "stunWave", 15, 6, PosType.targetMiddle, true, 300, new MySecurityFloat(1));

			break;
		case 299:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(545,SkillConditionType.attackPercent, DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(414), "redCross", 30, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<FireDotDealObject> ().Set (419, AtkWayType.fix,600, "bigFireWall", PosType.targetFloor,300, new MySecurityFloat(12339),10);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(546,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(10), new MySecurityFloat(1000), new MySecurityFloat(0), "redSwing",  12, 100, PosType.targetMiddle, true, 180, new MySecurityFloat(3));
			// Number 118 gives percentAtkPower 60 at 20f here. Case 219 uses 40.
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set (118,BuffType.percentAtkPower, 20f, new MySecurityFloat(60));
			break;
		case 300:
			// Number 127 follows the 400 layout with false and null but uses a third value of 120
			// and a float of 20. Case 306 repeats it under number 151, and case 387 repeats it
			// under number 598 with 100.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(127,SkillConditionType.attackPercent, DamageType.physical, false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(120), null, 20, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set (128,BuffType.percentAtkPower, 25f, new MySecurityFloat(120));
			// This ice debuff uses a fix figure of 1549200, closes with 95 and uses a float of 30.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(129,SkillConditionType.attackCount, DamageType.physical, AtkWayType.fix, DebuffType.ice, new MySecurityFloat(15), new MySecurityFloat(1549200), new MySecurityFloat(0), "blueExplosion", 30, 100, PosType.targetMiddle, true,120, new MySecurityFloat(95));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (130,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(723), "PS300", 20, 30, PosType.targetFloor, true);
			break;
		case 301:
			// This call aims at myMiddle with a false bool and the "PS301_Multi" key.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (131,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(130),"PS301_Multi",16.5f, 30, PosType.myMiddle, false);
			// curHpPercent here uses 5, 4 and 12.5f.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (132,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.curHpPercent, new MySecurityFloat(5), new MySecurityFloat(4), new MySecurityFloat(12.5f), "PS301", 16.5f, 30, PosType.targetFloor, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (133,SkillConditionType.attackPercent,DamageType.magical,true, AtkWayType.percent, new MySecurityFloat(10), new MySecurityFloat(0), new MySecurityFloat(702),"lightShot", 16.5f, 30, PosType.targetMiddle, true);
			// This hybrid call uses 464295 and 762 with an attackCount first value of 40.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (134,SkillConditionType.attackCount, DamageType.magical,true,AtkWayType.hybrid, new MySecurityFloat(40), new MySecurityFloat(464295), new MySecurityFloat(762), "fireHit1",  16.5f, 30, PosType.targetMiddle);
			break;
		case 302:
			// This curHpPercent call uses 30, 3 and 40 under attackCount.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set (135,SkillConditionType.attackCount, DamageType.physical,AtkWayType.curHpPercent, new MySecurityFloat(30), new MySecurityFloat(3), new MySecurityFloat(40), "lightShot", PosType.targetMiddle, true);
			// This _S_ stun uses a fix figure of 1714485, a duration of 180 and a closing 3.
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(136,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.stun, new MySecurityFloat(50), new MySecurityFloat(1714485), new MySecurityFloat(0), "PS302",PosType.targetMiddle, true, 180,new MySecurityFloat(3));
			// This TimerBuff_S starts with MySecurityFloat(5). It is the only TimerBuff_S call
			// that does not pass 100 there.
			charac.gameObject.AddComponent<TimerBuff_S> ().Set (137,new MySecurityFloat(5), BuffType.percentAtkPower, 600,"wolfEffect",PosType.myCeil , 300,new MySecurityFloat(100),false);
			// This def debuff closes with 90 and uses a fix figure of 300000.
			charac.gameObject.AddComponent<Debuf_NoShoot_S_NoActive> ().Set(138,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.fix,   DebuffType.def, new MySecurityFloat(100), new MySecurityFloat(300000), new MySecurityFloat(0), null, PosType.targetCeil, true, 6000000, new MySecurityFloat(90));
			break;
		case 303:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(139,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 12, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_Active> ().Set (140,SkillConditionType.attackCount, DamageType.magical, AtkWayType.fix, DebuffType.stun, new MySecurityFloat(18), new MySecurityFloat(916787), new MySecurityFloat(540),"waterHit", 15,100,PosType.targetFloor, true,120, new MySecurityFloat(2));
			// Polymorph takes its number, attackPercent, a MySecurityFloat of 1, "dust", 5 and 5.
			charac.gameObject.AddComponent<Polymorph> ().Set (141, SkillConditionType.attackPercent, new MySecurityFloat(1), "dust", 5, 5);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (142,SkillConditionType.attackPercent,DamageType.magical,true,AtkWayType.percent,new MySecurityFloat(12),new MySecurityFloat(0),new MySecurityFloat(715), "PS303",20, 30, PosType.targetFloor, true);
			break;

		case 304:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (143, SkillConditionType.attackCount, DamageType.magical,true, AtkWayType.curHpPercent, new MySecurityFloat(40), new MySecurityFloat(5), new MySecurityFloat(16), "thunderBolt", 20, 30, PosType.targetFloor, true);
			// The plus conditions carry an extra int after the DebufConditionType: 4900 here, and
			// 100 and 400 in the next two calls. The fire conditions elsewhere take none.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (144,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(40), new MySecurityFloat(61850), new MySecurityFloat(0), "PS304",20, 30, PosType.targetFloor, true, DebufConditionType.plusCantmove, 4900);
			charac.gameObject.AddComponent<ConditionTimer_NoShootAttack_R_NoActive> ().Set (145, 480, DamageType.magical , true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(4029), "blueExplosion", 20, 30, PosType.targetMiddle, true, DebufConditionType.plusAirbone, 100);
			// ConditionContinueDeBuff_R takes the ContinueDeBuff_R arguments followed by the
			// condition and its int.
			charac.gameObject.AddComponent<ConditionContinueDeBuff_R> ().Set(146,DebuffType.dotDamage, 30f, new MySecurityFloat(108820), DebufConditionType.plusSlow, 400);
			break;
		case 305:
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(147, SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, DebuffType.stun, new MySecurityFloat(20), new MySecurityFloat(0), new MySecurityFloat(intervalBgDis), "PS305", 20, 100, PosType.targetFloor, true, 120, new MySecurityFloat(2));
			// This magicPowerAmplify debuff uses 834827 and a 6000000 duration.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (148,SkillConditionType.attackCount, DamageType.magical, AtkWayType.fix, DebuffType.magicPowerAmplify,new MySecurityFloat(14), new MySecurityFloat(834827), new MySecurityFloat(0), "blueExplosion", 20, 30, PosType.targetMiddle, true, 6000000, new MySecurityFloat(30));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (149,SkillConditionType.attackPercent,DamageType.magical,true,AtkWayType.curHpPercent, new MySecurityFloat(8), new MySecurityFloat(2), new MySecurityFloat(10),"lightShot",15, 30, PosType.targetMiddle, true);
			// TimerPopCharac gets two MySecurityInt values of 1 and a flag. It fires on a 6000
			// timer, which is longer than most timers in this file.
			charac.gameObject.AddComponent<TimerPopCharac> ().Set (150, 6000, new MySecurityInt (1,MySecurity.MySecurityType.characSkill), new MySecurityInt (1,MySecurity.MySecurityType.characSkill), true);
			break;
		case 306:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(151,SkillConditionType.attackPercent, DamageType.physical, false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(120), null, 20, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(152,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, DebuffType.stun, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(710), "fireHit0", 20, 100, PosType.targetMiddle, true, 120, new MySecurityFloat(2));
			// This curHpPercent airBone call uses 6, 3 and 8 and closes with 1.2f.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(153,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.curHpPercent, DebuffType.airBone, new MySecurityFloat(6), new MySecurityFloat(3), new MySecurityFloat(8), "PS306", 20, 100, PosType.targetFloor, true, 70, new MySecurityFloat(1.2f));
			// ContDebufRPlusAddDamageWithCurHp takes AddDamageWithCurHp's condition first, then
			// ContinueDeBuff_R's ice, 30f and 40, then the two ints 30 and 500.
			charac.gameObject.AddComponent<ContDebufRPlusAddDamageWithCurHp> ().Set (154, SkillConditionType.lowerHpPercent, DebuffType.ice, 30f,new MySecurityFloat(40), 30, 500);
			break;
		case 307:
			charac.gameObject.AddComponent<GetRandomAtkPower> ().Set(155,new MySecurityInt(22222,MySecurity.MySecurityType.characSkill),new MySecurityInt(77777,MySecurity.MySecurityType.characSkill));
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(156,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, DebuffType.stun, new MySecurityFloat(20), new MySecurityFloat(0), new MySecurityFloat(364), "stunWave", 20, 100, PosType.targetMiddle, true, 60, new MySecurityFloat(1));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (157,SkillConditionType.attackPercent,DamageType.magical, true, AtkWayType.maxHpPercent, new MySecurityFloat(5), new MySecurityFloat(1), new MySecurityFloat(3),"blueExplosion",20, 30, PosType.targetMiddle, true);
			// Case 191's TimerFireContinueObj call has one argument fewer. Here a MySecurityFloat
			// of 1.75f follows the localised text.
			charac.gameObject.AddComponent<TimerFireContinueObj> ().Set (158, 1080, 300, new MySecurityFloat(858852), new MySecurityFloat(0), false,false,false, "LightLazer", Localization.Get("@CS_IonCannon"), new MySecurityFloat(1.75f));
			break;
		case 308:
			// This TimerDebuf stun runs on a 120 timer with a float of 17.5f.
			charac.gameObject.AddComponent<TimerDebuf_NoShoot_R_NoActive> ().Set(164, DamageType.physical, AtkWayType.percent, DebuffType.stun, 120, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(450), "PS308", 17.5f, 100, PosType.targetMiddle, true, 60, new MySecurityFloat(1f));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (165,SkillConditionType.attackPercent,DamageType.physical, true, AtkWayType.maxHpPercent, new MySecurityFloat(6), new MySecurityFloat(1), new MySecurityFloat(7),"blueExplosion",20, 30, PosType.targetMiddle, true);
			// This fireCantmove condition uses a percent figure of 999.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (166,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(16), new MySecurityFloat(0), new MySecurityFloat(999), "lightColumn", 17, 30, PosType.targetFloor, true, DebufConditionType.fireCantmove);
			charac.gameObject.AddComponent<IgnoreTile> ().Set(526);
			break;
		case 373:
			charac.gameObject.AddComponent<ChainLighting> ().Set (623, SkillConditionType.attackPercent, DamageType.magical,AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(380), 30, 5,"_Red");
			// FixAtkRate takes only its number.
			charac.gameObject.AddComponent<FixAtkRate> ().Set(624);
			// This attackCount call uses 5 with a fix figure of 25000000, and 100 and 15 before
			// the 0 and false tail.
			charac.gameObject.AddComponent<FireStraightFlyObj> ().Set (625, SkillConditionType.attackCount, DamageType.physical,AtkWayType.fix,new MySecurityFloat(5), new MySecurityFloat(25000000), new MySecurityFloat(0), "PS373", 0.6f,100,  15 , 0, false);
			// SectorShootAttack_A here uses percent and has no trailing bool, unlike the 414
			// calls.
			charac.gameObject.AddComponent<SectorShootAttack_A> ().Set (626,SkillConditionType.attackPercent, DamageType.physical, AtkWayType.percent, new MySecurityFloat(100),new MySecurityFloat(0), new MySecurityFloat(750), "multiArrow", 0.5f);
			break;
		case 374:
			// AccuReduceDef and IncAllDamageWithCharacCnt take only numbers. Number 628 is
			// attached last, although it falls between 627 and 629.
			charac.gameObject.AddComponent<AccuReduceDef> ().Set(627);
			// This is the only case that keeps a reference to the component before calling Set.
			// _isFixCondition must be set first, because Set runs afterwards and may read it
			// during setup.
			NoShootAttack_R_NoActive fixConditionAttack = charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ();
			fixConditionAttack._isFixCondition = true;
			fixConditionAttack.Set (629,SkillConditionType.attackCount,DamageType.physical, true, AtkWayType.fix, new MySecurityFloat(3), new MySecurityFloat(2060422), new MySecurityFloat(0), "PS374", 20, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (630,SkillConditionType.attackPercent,DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(320), "blueExplosion", 30, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<IncAllDamageWithCharacCnt> ().Set (628);
			break;
		case 375:
			// SoulTrueAttack takes its number, 10000000, a condition, a way, three values, 5, a
			// key, 30, a PosType and two bools, with no DamageType.
			charac.gameObject.AddComponent<SoulTrueAttack> ().Set (615, 10000000, SkillConditionType.attackCount, AtkWayType.fix, new MySecurityFloat(3), new MySecurityFloat(600000), new MySecurityFloat(0), 5, "PS375", 30, PosType.targetMiddle, true, false);
			// ContinueDarksoulBuf_R takes 12, 480 and 20f.
			charac.gameObject.AddComponent<ContinueDarksoulBuf_R> ().Set (616, 12, 480, 20f);
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (617,DebuffType.dotDamage, 30f, new MySecurityFloat(111111));
			// QuestMaster takes only its number.
			charac.gameObject.AddComponent<QuestMaster> ().Set (618);
			break;
		case 376:
			// fixCriticalPercent is 15 here, with 1500 and 900 timing.
			charac.gameObject.AddComponent<TimerBuff_S> ().Set (619,new MySecurityFloat(100), BuffType.fixCriticalPercent, 1500,"wolfEffect",PosType.myCeil , 900,new MySecurityFloat(15),false);
			// AttackPerCriCount takes no MySecurityFloat values.
			charac.gameObject.AddComponent<AttackPerCriCount> ().Set (620, 9, DamageType.ignorePhysical, AtkWayType.percent, "PS376", 30, 30, PosType.targetMiddle, true, false);
			charac.gameObject.AddComponent<ContinueBuff_S_WhenUpperCri> ().Set (621);
			// Init_Debuf_NoShoot_Range_CurHp takes 0.7f and 4.
			charac.gameObject.AddComponent<Init_Debuf_NoShoot_Range_CurHp> ().Set (622, 0.7f,4);
			break;
		case 377:
			// Ice is 70 at 20f.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (611,DebuffType.ice, 20f, new MySecurityFloat(70));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(612,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(3150),"PS377", 8, 30, PosType.targetMiddle, true);
			// ConditionBuff_S uses BuffType.all with 0.5f, attackCount, 120, a key, myCeil and
			// 600.
			charac.gameObject.AddComponent<ConditionBuff_S> ().Set (613,BuffType.all, new MySecurityFloat(0.5f),SkillConditionType.attackCount, new MySecurityFloat(120), "PS377_FireBuff",PosType.myCeil , 600);
			// Hacking takes attackCount and 1000.
			charac.gameObject.AddComponent<Hacking> ().Set (614,SkillConditionType.attackCount, new MySecurityFloat(1000), "PS377_Hacking");
			break;
		case 378:
			// defPercent appears only here, with 3, 0 and 2.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (457,SkillConditionType.attackCount, DamageType.ignorePhysical, true, AtkWayType.defPercent, new MySecurityFloat(3), new MySecurityFloat(0), new MySecurityFloat(2),"PS378",8, 30, PosType.targetFloor, true);
			// This reuses number 458 with airBone from case 282, here with 550, a duration of 70
			// and a closing 0.
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(458,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent, DebuffType.airBone, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(550), null, 20, 100, PosType.targetFloor, true, 70, new MySecurityFloat(0));
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (459,SkillConditionType.attackPercent, DamageType.physical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(580), "powerStrike", 15, 30, PosType.targetMiddle, true, DebufConditionType.fireAirbone);
			// SummonRandomClassWhenKill takes 250 and 1 as MySecurityInts.
			charac.gameObject.AddComponent<SummonRandomClassWhenKill> ().Set (460, new MySecurityInt(250,MySecurity.MySecurityType.characSkill), new MySecurityInt(1,MySecurity.MySecurityType.characSkill));
			break;
		case 379:
			// AutoMove points to id 380, and case 380 summons 379 through SummonTimerCharac. These
			// two heroes refer to each other, so renumbering either one needs both cases updated.
			charac.gameObject.AddComponent<AutoMove> ().Set (450, 380);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (451,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 20, 30, PosType.targetMiddle, true);
			// Effect keys do not follow the case label: this case uses "PS380", and case 231 uses
			// "PS204". Renumbering a case leaves its keys unchanged.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (452,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(5), new MySecurityFloat(0), new MySecurityFloat(550), "PS380", 30, 30, PosType.targetMiddle, true, 0.66f);
			// percentAtkPower_D with a 100f range buffs hero 379 itself, as listed, with a count
			// of 1.
			charac.gameObject.AddComponent<SpecialBuff> ().Set (447, new List<int>() {379}, BuffType.percentAtkPower_D, 100f, new MySecurityFloat(300),1);
			break;
		case 380:
			// ContinueClassBuff here uses 7 with 30f and 100.
			charac.gameObject.AddComponent<ContinueClassBuff> ().Set (446, 7, BuffType.percentAtkPower, 30f, new MySecurityFloat(100));
			// This buff lists 379, the id that the SummonTimerCharac below spawns.
			charac.gameObject.AddComponent<ContinueSprcialBuff_R> ().Set (448,new List<int>() {379},BuffType.percentAtkPower,20f, new MySecurityFloat(100));
			// SummonTimerCharac spawns hero 379 using a 14400 and 9000 timing, with 1200 wrapped
			// as a secured int.
			charac.gameObject.AddComponent<SummonTimerCharac> ().Set(449, 379, 14400, 9000, new MySecurityInt(1200,MySecurity.MySecurityType.characSkill));
			break;
		case 381:
			charac.gameObject.AddComponent<ChainLighting> ().Set (442, SkillConditionType.attackPercent, DamageType.magical,AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(160), 30, 5,"_Red");
			// TimerPermaBuff_S_Random takes 3, fixAtkPower, 600, a key, targetMiddle and 3000.
			charac.gameObject.AddComponent<TimerPermaBuff_S_Random> ().Set (443,3, BuffType.fixAtkPower,  600, "gainEffect1",PosType.targetMiddle , new MySecurityFloat(3000));
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (444,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent,new MySecurityFloat(12), new MySecurityFloat(0), new MySecurityFloat(800), "PS381", 15,30, PosType.targetMiddle, true);
			// ReverseBuff takes only its number.
			charac.gameObject.AddComponent<ReverseBuff> () .Set (445);
			break;
		case 382:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (438,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(160), null, 15, 30, PosType.targetFloor, true);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(439,SkillConditionType.attackPercent, DamageType.physical,AtkWayType.percent,  DebuffType.stun, new MySecurityFloat(12), new MySecurityFloat(0), new MySecurityFloat(125), "powerStrike", 20, 100, PosType.targetMiddle, true, 180, new MySecurityFloat(3));
			// This timer attack uses a float of 40 and a percent figure of 1540 on a 480 timer.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (440,new MySecurityFloat(100),480, DamageType.physical,AtkWayType.percent,new MySecurityFloat(0),new MySecurityFloat(1540), "PS382", 40, 30, PosType.targetFloor);
			// One MySecurityInt here uses MySecurityType.none while its neighbours use
			// characSkill, so that value is stored under a different security category.
			charac.gameObject.AddComponent<LycanBuff_S> ().Set (441, new MySecurityInt(17, MySecurity.MySecurityType.characSkill), new MySecurityFloat(750), new MySecurityInt(600,MySecurity.MySecurityType.none), new MySecurityInt(10,MySecurity.MySecurityType.characSkill), "buf_Cry0");
			break;
		case 383:
			// FixIgnoreAttack_S and IcreasePowerByRunspeed take only a number. IncreaseCriPower
			// adds a MySecurityFloat of 100.
			charac.gameObject.AddComponent<FixIgnoreAttack_S> ().Set (434);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (435,SkillConditionType.attackPercent,DamageType.physical,true, AtkWayType.percent,new MySecurityFloat(12),new MySecurityFloat(0), new MySecurityFloat(650), "PS383", 10,30, PosType.targetFloor, true);
			charac.gameObject.AddComponent<IcreasePowerByRunspeed> ().Set (436);
			charac.gameObject.AddComponent<IncreaseCriPower> ().Set(437, new MySecurityFloat(100));
			break;
		case 384:
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(430,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(120), null, 20, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (431,SkillConditionType.attackCount, DamageType.magical, true,AtkWayType.percent, new MySecurityFloat(15), new MySecurityFloat(0), new MySecurityFloat(250), "PS384", 40, 30, PosType.myAtkParticlePos, true);
			// DrainCharac refers to component number 431, which is the NoShootAttack_R_NoActive
			// added just above with the same number.
			charac.gameObject.AddComponent<DrainCharac> ().Set (432, new MySecurityInt(2, MySecurity.MySecurityType.characSkill), new MySecurityInt(431,MySecurity.MySecurityType.characSkill), new MySecurityFloat(intervalBgDis), 480, "gainEffect0");
			// dotDamage is 120542 at 30f.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set (433,DebuffType.dotDamage, 30f, new MySecurityFloat(120542));
			break;
		case 385:
			// MakeBombMonClone takes 1 and 9000.
			charac.gameObject.AddComponent<MakeBombMonClone> ().Set (415, 1, 9000);
			charac.gameObject.AddComponent<NoShootAttack_S_Active> ().Set (108,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.curHpPercent, new MySecurityFloat(20), new MySecurityFloat(1), new MySecurityFloat(25), "thunderBolt", PosType.targetFloor, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (109,SkillConditionType.attackCount, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(12), new MySecurityFloat(0), new MySecurityFloat(900),"lightShot", 20.0f, 30, PosType.targetMiddle);
			// Number 426 uses the "superHit" key with 30 and 1250.
			charac.gameObject.AddComponent<NoShootAttack_S_NoActive> ().Set(426,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, new MySecurityFloat(30), new MySecurityFloat(0), new MySecurityFloat(1250), "superHit", PosType.targetFloor, true);
			break;
		case 386:
			// KillToChange turns this hero into 387 after 5 kills, so case 387 must exist.
			// BlockLevelUp is given 17 as its number.
			charac.gameObject.AddComponent<KillToChange> ().Set (596, new MySecurityInt(387,MySecurity.MySecurityType.characSkill), new MySecurityInt(5,MySecurity.MySecurityType.characSkill));
			charac.gameObject.AddComponent<BlockLevelUp> ().Set (17);
			break;
		case 387:
			// ChangeMapAndBuff takes the map key "igdrasil" as written. Here 5 and 100 are its
			// secured count and power values.
			charac.gameObject.AddComponent<ChangeMapAndBuff> ().Set (597,"igdrasil",new MySecurityInt(5,MySecurity.MySecurityType.characSkill), new MySecurityFloat(100));
			// Number 598 is the plain attack in the 400 shape.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set(598,SkillConditionType.attackPercent, DamageType.physical, false, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 20, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (599,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.curHpPercent, new MySecurityFloat(12), new MySecurityFloat(1), new MySecurityFloat(5), "PS387", 15, 30, PosType.targetMiddle, true);
			// This hybrid call uses 999999 and 999 with a float of 35.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (600,SkillConditionType.attackCount, DamageType.physical, true, AtkWayType.hybrid, new MySecurityFloat(8), new MySecurityFloat(999999), new MySecurityFloat(999), "bigTree", 35, 30, PosType.targetFloor);
			break;
		case 388:
			// This curHpPercent timer call passes only two values, 3 and 8.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (553,new MySecurityFloat(100), 300, DamageType.magical, AtkWayType.curHpPercent, new MySecurityFloat(3), new MySecurityFloat(8), "blueExplosion", 20, 30, PosType.targetMiddle);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set (554,SkillConditionType.attackPercent, DamageType.magical, AtkWayType.percent, DebuffType.airBone, new MySecurityFloat(7), new MySecurityFloat(0), new MySecurityFloat(974), "PS388", 12.5f, 100, PosType.targetFloor, true, 70, new MySecurityFloat(0));
			charac.gameObject.AddComponent<ContinueBuff_R> ().Set (555,BuffType.attackCountReduce, 8f, new MySecurityFloat(50));
			// dotDamage is 109913 at 40f, the largest float given to any ContinueDeBuff_R call.
			charac.gameObject.AddComponent<ContinueDeBuff_R> ().Set(556,DebuffType.dotDamage, 40f, new MySecurityFloat(109913));
			break;
		case 389:
			// Number 139 carries the same arguments as in case 303.
			charac.gameObject.AddComponent<NoShootAttack_R_NoActive> ().Set (139,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.percent, new MySecurityFloat(100), new MySecurityFloat(0), new MySecurityFloat(100), null, 12, 30, PosType.targetMiddle, true);
			charac.gameObject.AddComponent<Debuf_NoShoot_R_NoActive> ().Set(567,SkillConditionType.attackPercent, DamageType.magical,AtkWayType.percent,   DebuffType.stun, new MySecurityFloat(8), new MySecurityFloat(0), new MySecurityFloat(528), "PS389", 12.5f, 100, PosType.targetMiddle, true, 150, new MySecurityFloat(2.5f));
			// This fireCantmove condition uses a fix figure of 275984.
			charac.gameObject.AddComponent<Condition_NoShootAttack_R_NoActive> ().Set (558,SkillConditionType.attackPercent, DamageType.magical, true, AtkWayType.fix, new MySecurityFloat(6), new MySecurityFloat(275984), new MySecurityFloat(0), "PS389_1", 20, 30, PosType.targetMiddle, true, DebufConditionType.fireCantmove);
			// This timer attack uses a percent figure of 670 on a 240 timer.
			charac.gameObject.AddComponent<TimerNoShootAttack_R_NoActive> ().Set (559,new MySecurityFloat(100), 240, DamageType.magical,AtkWayType.percent, new MySecurityFloat(0), new MySecurityFloat(670), "darkShot", 19.5f, 30, PosType.targetMiddle);
			break;
		}
		// A full, blocking garbage collection runs after every call, including for ids that fell
		// through to an empty case. Calling this method for many heroes in one frame repeats the
		// collection each time and can cause visible stalls.
		GC.Collect ();
	}
}
