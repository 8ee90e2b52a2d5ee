/*
 * Adds a single-target projectile skill that runs inside the owner's attack. Start hooks PlaySkill
 * onto the include-attack callback, and Destroyed unhooks it. PlaySkill does all the work on the
 * calling thread: it checks the condition, takes a pooled projectile, works out the start point
 * and damage, and launches it at the target. There is no motion and no pause. Set supplies the
 * damage values, and UpdateSkillInformValue describes a single-target hit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class ShootAttack_S_NoActive : D2_SkillAttack_S
{
	private const string s_ShootObj = "ShootObj";

	/// <summary>
	/// Passed to the launched projectile as its callback. Nothing here assigns it.
	/// </summary>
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

	/// <summary>
	/// Unlike the other projectile skills, the whole launch happens inside this call, with no
	/// thread-pool step, pause or attack motion.
	/// </summary>
	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if(CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
			return;

		if(this == null)
			return;

		// A null pop means no projectile is launched for this attack.
		ObjBase shoot = BaseObjPoolManager.Pop(s_MyName, _charac);

		if(shoot != null)
		{
			Location myLoc = PlayManager.Instance.GetLocation(_charac.myPos);

			Vector3 centPos;
			// The x of the offset is mirrored unless the attack looks left, so (0.4, 1) becomes
			// (-0.4, 1).
			if(_attack.IsLookLeft)
				centPos = _charac.myPos + _attack.AtkParticleLocalPos;
			else
				centPos = _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);

			Hp hp = targetCharac.hp;
			float atkPowerValue;
			// A boss target uses FinalAtkPower as its percent in the HP modes. For example, a
			// maxHpPercent hit on a boss with 5000 HP and FinalAtkPower 2 gives 100, before
			// GetAtkPowerWithTargetHp.
			switch(_atkWayType)
			{
			case AtkWayType.curHpPercent:
				if(hp.isBoss)
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.CurHp * 0.01f * FinalAtkPower);
				else
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.CurHp * 0.01f * FinalAtkPercent);
				break;
			case AtkWayType.maxHpPercent:
				if(hp.isBoss)
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.HP * 0.01f * FinalAtkPower);
				else
					atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.HP * 0.01f * FinalAtkPercent);
				break;
			case AtkWayType.defPercent:
				atkPowerValue = GetAtkPowerWithTargetHp(hp, hp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
				break;
			// The default is the flat power plus a percent of the incoming atkPower: 80 + 100 x 20
			// x 0.01 = 100.
			default:
			{
				atkPowerValue = GetAtkPowerWithTargetHp(hp, FinalAtkPower + (atkPower * FinalAtkPercent * 0.01f));
				break;
			}
			}

			// The start point, damage, criVal and location all come from this call's state at the
			// moment of the attack.
			shoot.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, (Vector2)centPos, atkPowerValue, additional, att, criVal, myLoc, 0);
		}
	}

	public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName)
	{
		BaseSet(skillId, particleName, 5);

		_skillConditionType = skillConditionType;
		_damageType = damageType;
		_atkWayType = atkWayType;
		OriginPercent = percent;
		OriginAtkPower = atkPower.Value;
		OriginAtkPercent = atkPercent.Value;
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> tempList = new List<InformData>();

		// Builds the condition, single target and damage entries, which are turned into
		// mySkillInform.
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
