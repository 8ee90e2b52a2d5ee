/*
 * Buff skill whose hit damages a target and then grants a buff to the caster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class D2_BufSkillAttack_S : D1_SkillAttackBase
{
	protected BuffType _buffType;
	protected int _timerFrame;
	protected MySecurityFloat _buffLevel;

	public D2_BufSkillAttack_S()
			: base ()
	{
	}

	public override void UpdateSkillInformValue ()
	{
	}
	
	public override void PlaySkill (Character target, float criVal, float atkPower, int att, bool empty = false)
	{
	}

	/// <summary>
	/// Coroutine that delays Hit by waitTime seconds; it runs only when started through
	/// StartCoroutine.
	/// </summary>
	protected IEnumerator _Hit (float waitTime, Character _targetCharac, float criVal, float atkPower, int att)
	{
		yield return new WaitForSeconds (waitTime);

		Hit (_targetCharac, criVal, atkPower, att);
	}

	protected void Hit (Character _targetCharac, float criVal, float atkPower, int att)
	{
		float _damage;
		Hp _hp = _targetCharac.hp;
		// Hp-based types take a percentage of the target's current or maximum hp, using
		// FinalAtkPower for bosses and FinalAtkPercent otherwise. The default adds a share of the
		// passed atkPower to the flat power, for example 100 + 200*50*0.01 = 200.
		switch (_atkWayType) {
		case AtkWayType.curHpPercent:
			if (_hp.isBoss) {
				_damage = GetAtkPowerWithTargetHp (_hp, _hp.CurHp * 0.01f * FinalAtkPower);
			} else {
				_damage = GetAtkPowerWithTargetHp (_hp, _hp.CurHp * 0.01f * FinalAtkPercent);
			}
			break;
		case AtkWayType.maxHpPercent:
			if (_hp.isBoss) {
				_damage = GetAtkPowerWithTargetHp (_hp, _hp.HP * 0.01f * FinalAtkPower);
			} else {
				_damage = GetAtkPowerWithTargetHp (_hp, _hp.HP * 0.01f * FinalAtkPercent);
			}
			break;
		case AtkWayType.defPercent:
			// Multiplies the target's total defense by the original, not the final, percent and by
			// the final power.
			_damage = GetAtkPowerWithTargetHp (_hp, _hp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
			break;
		default:
			_damage = GetAtkPowerWithTargetHp (_hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f);
			break;
		}
		// The ignore variants pass true as the first boolean flag, and only the physical calls
		// forward criVal.
		switch (_damageType) {
		case DamageType.magical:
			_hp.GetMagicalDamage (_charac, _damage, att, false, false);
			break;
		case DamageType.ignoreMagical:
			_hp.GetMagicalDamage (_charac, _damage, att, true, false);
			break;
		case DamageType.ignorePhysical:
			_hp.GetDamage (_charac, _damage, att, criVal, true, false);
			break;
		default:
			_hp.GetDamage (_charac, _damage, att, criVal, false, false);
			break;
		}

		// The buff is given to the caster, not the target, after every hit.
		Singleton<BuffCollectManager>.Instance.GiveBuff (_charac, _buffType, _timerFrame, _buffLevel, _skillId, eShareFlagsState.exceptNotShare);
	}
}
