/*
 * Deals a single-target hit after a delay, either through a coroutine that waits on the Unity
 * frame loop or through a thread-pool worker that pauses via PlayManager. Both routes end in Hit.
 * Hit converts _atkWayType into a damage amount and sends it to the target's Hp as physical or
 * magical damage according to _damageType. No debuff is given after the damage.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

public class D2_SkillAttack_S : D1_SkillAttackBase
{
	public override void UpdateSkillInformValue()
	{

	}
	
	public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
	{
	}

	/// <summary>
	/// Must be run with StartCoroutine; WaitForSeconds counts scaled game time, so the delay
	/// stretches when Time.timeScale is lowered.
	/// </summary>
	protected IEnumerator _Hit(float waitTime, Character _targetCharac, float criVal, float atkPower, int att)
	{
		yield return new WaitForSeconds(waitTime);

		Hit(_targetCharac, criVal, atkPower, att);
	}

	protected void WaitAndHit(Character targetCharac, float criVal, float atkPower, int att)
	{
		ThreadPool.QueueUserWorkItem(new WaitCallback(SubThread), new object[] { targetCharac, criVal, atkPower, att });
	}
	
	/// <summary>
	/// Unpacks the array built by WaitAndHit in the same index order; a value of the wrong type
	/// there throws at the unboxing casts.
	/// </summary>
	void SubThread(System.Object args)
	{
		object[] param = args as object[];
		Character targetCharac = param[0] as Character;
		float criVal = (float)param[1];
		float atkPower = (float)param[2];
		int att = (int)param[3];
		if ( PlayManager.Instance != null ) 
		{
			PlayManager.Instance.PauseThread(_waitHitTime);
		}
		
		Hit(targetCharac, criVal, atkPower, att);
	}
	
	protected void Hit(Character _targetCharac, float criVal, float atkPower, int att)
	{
		Hp targetHp = _targetCharac.hp;
		float finalAtkPower_ = 0;

		switch ( _atkWayType )
		{
			case AtkWayType.curHpPercent:			
				if (targetHp.isBoss) {
					finalAtkPower_ = GetAtkPowerWithTargetHp (targetHp, targetHp.CurHp * 0.01f * FinalAtkPower);
				} else {
					finalAtkPower_ = GetAtkPowerWithTargetHp (targetHp, targetHp.CurHp * 0.01f * FinalAtkPercent);
				}
				break;
			case AtkWayType.maxHpPercent:			
				if (targetHp.isBoss) {
					finalAtkPower_ = GetAtkPowerWithTargetHp (targetHp, targetHp.HP * 0.01f * FinalAtkPower);
				} else {
					finalAtkPower_ = GetAtkPowerWithTargetHp (targetHp, targetHp.HP * 0.01f * FinalAtkPercent);
				}
				break;
			case AtkWayType.defPercent:
				finalAtkPower_ = GetAtkPowerWithTargetHp(targetHp, targetHp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
				break;
			default:	// 공격력 퍼센트
				// Percent mode: FinalAtkPower 100 plus atkPower 200 × FinalAtkPercent 50 × 0.01
				// gives 200 before GetAtkPowerWithTargetHp adjusts it.
				finalAtkPower_ = GetAtkPowerWithTargetHp(targetHp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f);
				break;
		}
		
		switch ( _damageType )
		{
			case DamageType.magical:
				targetHp.GetMagicalDamage( _charac, finalAtkPower_, att, false, false);
				break;
			case DamageType.ignoreMagical:
				targetHp.GetMagicalDamage( _charac, finalAtkPower_, att, true, false);
				break;
			case DamageType.ignorePhysical:
				targetHp.GetDamage( _charac, finalAtkPower_, att, criVal, true, false);
				break;
			default:
				targetHp.GetDamage( _charac, finalAtkPower_, att, criVal, false, false);
				break;
		}
	}
}
