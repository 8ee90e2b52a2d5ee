/*
 * Adds a skill with no projectile that fires after the owner's normal attack. Start hooks
 * PlaySkill onto the attack's after-attack callback, and Destroyed unhooks it before the base
 * teardown. PlaySkill checks the skill condition, plays the attack motion and queues a thread-pool
 * work item. That work item calls PlayManager.PauseThread, sets the fire object and, outside PvP,
 * deals damage either at once or after a wait. Set must run first to fill the fields these steps
 * read, and UpdateSkillInformValue builds the skill description from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Threading;

public sealed class NoShootAttack_S_Active : D2_SkillAttack_S
{
	private void Start()
	{
		InitStart();

		// The handler is added only when _attack exists. With no attack component, nothing here
		// ever triggers the skill.
		if(_attack != null)
			_attack.additionalAfterAttack += PlaySkill;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		// Removes the same handler Start added, so the attack stops calling into this destroyed
		// skill.
		if(_attack != null)
			_attack.additionalAfterAttack -= PlaySkill;

		base.Destroyed(comp, isImmediate);
	}

	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if(CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
			return;

		if(this == null)
			return;

		_attack.PlayAttackMotion();

		// The four arguments are boxed into one array in a fixed order, and SubThread unpacks them
		// by index in that same order.
		ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
	}

	private void SubThread(object args)
	{
		// Unboxing needs the exact packed types. If criVal or atkPower stops being a float, or att
		// stops being an int, in PlaySkill, these casts throw.
		object[] arr = args as object[];
		Character targetCharac = arr[0] as Character;
		float criVal = (float)arr[1];
		float atkPower = (float)arr[2];
		int att = (int)arr[3];

		// PauseThread receives the attack timer scaled by 0.016667, so an AttackTimer of 60 passes
		// about 1.0. Without a PlayManager, no pause call is made.
		if(PlayManager.Instance != null)
			PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

		SetFireObj(targetCharac);

		// In PvP the fire object is still set, but this method deals no damage.
		if(_isPvp)
			return;

		// A wait of 0.1 or less counts as no wait. A value of 0.1 calls Hit at once, while 0.5
		// goes through WaitAndHit.
		if(_waitHitTime > 0.1f && this != null)
			WaitAndHit(targetCharac, criVal, atkPower, att);
		else
			Hit(targetCharac, criVal, atkPower, att);
	}

	public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, PosType posType, bool isFixAngle, float waitHitTime = 0, bool isTargetChild = false)
	{
		// BaseSet runs first with the skill id and particle name, and then the condition, damage
		// and placement values are copied. The chance is kept as the secured value itself, while
		// attack power and percent are stored through the Origin properties as plain values.
		BaseSet(skillId, particleName, 5);

		_skillConditionType = skillConditionType;
		_damageType = damageType;
		_atkWayType = atkWayType;
		OriginPercent = percent;
		OriginAtkPower = atkPower.Value;
		OriginAtkPercent = atkPercent.Value;
		_posType = posType;
		_isFixAngle = isFixAngle;
		_isTargetChild = isTargetChild;
		_waitHitTime = waitHitTime;
	}

	public override void UpdateSkillInformValue()
	{
		// Builds three description entries in order: the trigger condition with its final chance,
		// a single target, and the damage using the final attack power and percent.
		// GetSkillInformStr turns them into text and parameters for mySkillInform.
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
