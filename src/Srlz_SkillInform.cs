/*
 * Serializable skill description whose text is a format string, filled from paramNums on request.
 */
using UnityEngine;
using System;

/// <summary>
/// SkillDataObj.Buff과 달리 이름과 설명을 문자열로 가져온다.
/// </summary>
[Serializable]
public class Srlz_SkillInform 
{
	public string skillName;
	public string informStr;
	public object[] paramNums;
	public ParamType[] paramTypes;
	public int skillRange;	// 0(none), 1(range), 2(line), 3(sector)

	public Srlz_SkillInform(string name, string informStr_, object[] paramNums_, ParamType[] paramTypes_, int skillRange_ = 0)
	{
		skillName = name;
		informStr = informStr_;
		paramNums = paramNums_;
		paramTypes = paramTypes_;
		skillRange = skillRange_;
	}

	public enum ParamType
	{
		none,
		atkCount,
		fixMagicAtk, 
		fixPhysicAtk,
		percentMagicAtk,
		percentPhysicAtk,
		hpPerNormal,
		hpPerBoss,
		coolTime,
		buff,
		debuff,
		dotDamage,
		percent,
		timer,
		range,
		line,
		sector,
	}

	public string GetSkillInform()
	{
		// Each {n} in informStr takes paramNums[n]; for example, "Deals {0} damage" with 120 gives
		// "Deals 120 damage".
		return string.Format(informStr, paramNums);
	}
}
