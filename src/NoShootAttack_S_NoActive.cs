/*
 * Adds a skill with no projectile that runs inside the owner's attack rather than after it. Start
 * hooks PlaySkill onto the attack's include-attack callback, and Destroyed removes it. PlaySkill
 * runs on the calling thread with no attack motion or pause: it checks the condition, sets the
 * fire object and, outside PvP, deals damage at once or after the wait time. Set fills the fields
 * beforehand, and UpdateSkillInformValue builds the description from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class NoShootAttack_S_NoActive : D2_SkillAttack_S
{
	public FixedUpdateBase.AdditionalCallback additional;

	private void Start()
	{
		InitStart();

		if(_attack != null)
			_attack.additionalIncludeAttack += PlaySkill;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if(_attack != null)
			_attack.additionalIncludeAttack -= PlaySkill;

		base.Destroyed(comp, isImmediate);
	}

	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if(CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
			return;

		if(this == null)
			return;

		// The fire object is set before the PvP check, so in PvP it still appears but no damage is
		// dealt here.
		SetFireObj(targetCharac);

		if(_isPvp)
			return;
		
		// Only a wait above 0.1 is delayed. For example, 0.05 goes straight to Hit.
		if(_waitHitTime > 0.1f && this != null)
			WaitAndHit(targetCharac, criVal, atkPower, att);
		else
			Hit(targetCharac, criVal, atkPower, att);
	}

	/// <summary>
	/// This Set takes no wait time or child-target option, and isFixAngle defaults to true.
	/// _waitHitTime keeps whatever value it already holds.
	/// </summary>
	public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, PosType posType, bool isFixAngle = true)
	{
		BaseSet(skillId, particleName, 5);

		_skillConditionType = skillConditionType;
		_damageType = damageType;
		_atkWayType = atkWayType;
		OriginPercent = percent;
		OriginAtkPower = atkPower.Value;
		OriginAtkPercent = atkPercent.Value;
		_posType = posType;
		_isFixAngle = isFixAngle;
	}

	public override void UpdateSkillInformValue()
	{
		// Builds the same three entries as the other single-target skills: the condition with its
		// chance, one target, and the damage values. The results are turned into mySkillInform.
		List<InformData> tempList = new List<InformData>();

		tempList.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
		tempList.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.target, 0));
		tempList.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent));

		MySecurityInt totalValue;
		StringBuilder outStr;
		List<object> outData;
		List<Srlz_SkillInform.ParamType> outParamType;
		PlayManager.Instance.GetSkillInformStr(tempList, out totalValue, out outStr, out outData, out outParamType);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), outStr.ToString(), outData.ToArray(), outParamType.ToArray());
	}
}
