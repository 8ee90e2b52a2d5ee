/*
 * Deals one delayed hit to a single target and, outside PvP, applies this skill's debuff to it.
 * WaitAndHit hands the target and the hit values to a thread-pool worker as an object array.
 * SubThread unpacks them in the same order, has PlayManager pause for _waitHitTime when one
 * exists, then calls Hit. Hit turns _atkWayType into a damage amount, routes it by _damageType to
 * physical or magical damage, and then calls GiveDeBuff.
 */
using UnityEngine;
using System.Threading;

public class D2_DebufSkillAttack_S : D1_DebufSkillAttackBase
{

	/// <summary>
	/// Duration passed to GiveDeBuff for each debuff this skill applies.
	/// </summary>
	protected int _timerFrame;

	public override void UpdateSkillInformValue()
	{

	}
	
	public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
	{

	}

	protected void WaitAndHit(Character targetCharac, float criVal, float atkPower, int att)
	{
		// The element order of this array must match the index casts in SubThread.
		ThreadPool.QueueUserWorkItem(new WaitCallback(SubThread), new object[] { targetCharac, criVal, atkPower, att });
	}
	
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
		float finalAtkPower_ = 0;
		Hp targetHp = _targetCharac.hp;
		
		switch ( _atkWayType )
		{
		case AtkWayType.curHpPercent:			
			if (targetHp.isBoss) {
				finalAtkPower_ = GetAtkPowerWithTargetHp (targetHp, targetHp.CurHp * 0.01f * FinalAtkPower);
			} else {
				// Non-boss targets scale current HP by FinalAtkPercent and bosses by
				// FinalAtkPower: with CurHp 5000 and FinalAtkPercent 10, the amount passed on is
				// 5000 × 0.01 × 10 = 500.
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
		
		if ( !_isPvp )
		{
			Singleton<BuffCollectManager>.Instance.GiveDeBuff(_targetCharac, _charac, _debuffType, _timerFrame, FinalDebufLevel, _skillId, anj);
		}
	}
}
