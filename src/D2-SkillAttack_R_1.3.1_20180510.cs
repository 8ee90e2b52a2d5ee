/*
 * Picks enemies around a point and hits each one after a delay, with the damage optionally
 * reshaped by registered callbacks. WaitAndRangeHit packs its arguments for a thread-pool worker.
 * SubThread unpacks them and has PlayManager pause for _waitHitTime before calling RangeHit.
 * RangeHit first fills the shared _tempTargets list from the enemy list, then computes and deals
 * damage to every collected target. AddFunc_ResultPower and DelFunc_ResultPower change the
 * delegate chain and a counter together, and the counter decides whether the chain runs.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;

public class D2_SkillAttack_R : D1_SkillAttackBase
{

	/// <summary>
	/// Compared directly against the squared, y-scaled distance, so it is in squared units.
	/// </summary>
	protected float _rangePow;
	protected float _range;
	/// <summary>
	/// Cap on collected targets; because the check comes after the add, any value of 1 or less
	/// still lets the first in-range enemy through.
	/// </summary>
	protected int _maxCount;

	System.Func<float, float> func_resultPower;
	/// <summary>
	/// Counts adds minus removes; the chain is only invoked while this is above zero.
	/// </summary>
	int m_func_resultPowerP = 0;
	
	public override void UpdateSkillInformValue()
	{

	}
	
	public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
	{
	}
	
	protected void WaitAndRangeHit(Character targetCharac, float criVal, float atkPower, int att, bool isIncludeTarget = true)
	{
		ThreadPool.QueueUserWorkItem(new WaitCallback(SubThread), new object[] { targetCharac, criVal, atkPower, att, isIncludeTarget });
	}
	
	void SubThread(System.Object args)
	{
		object[] param = args as object[];
		Character targetCharac = param[0] as Character;
		float criVal = (float)param[1];
		float atkPower = (float)param[2];
		int att = (int)param[3];
		bool isIncludeTarget = (bool)param[4];
		if ( PlayManager.Instance != null)
		{
			PlayManager.Instance.PauseThread(_waitHitTime);
		}
		
		RangeHit(targetCharac, criVal, atkPower, att, isIncludeTarget);
	}
	
	protected void RangeHit(Character _targetCharac, float criVal, float atkPower, int att, bool _isIncludeTarget = true)
	{
		List<Character> tempAllTargets = _charac.enemyDtr.monList;
		_tempTargets.Clear();

		Vector2 targetPos;

		// With myFloorFromMe the area is centred on the caster, otherwise on the given target.
		if ( _posType == PosType.myFloorFromMe )
			targetPos = _charac.myPos;
		else
			targetPos = _targetCharac.myPos;

		int tempCount = 0;
		int maxCount = _maxCount;
		float tempRangePow = _rangePow;
		// This does not depend on the target, so it is computed once before the loop.
		float tempAtkPower = atkPower * FinalAtkPercent * 0.01f;
		
		// 범위 안에 잇는 타겟 선정
		try
		{
			for ( int i=0; i < tempAllTargets.Count; i++ )
			{
				if (  !_isIncludeTarget )			// 타겟이 포함 안되있으면 continue
				if ( tempAllTargets[i] == _targetCharac )
					continue;
				
				Character tempChar = tempAllTargets[i];
				Vector2 tempCharPos = tempChar.myPos;
				
				Vector2 distPos = tempCharPos - targetPos;
				// Vertical offsets count double: dx 3 and dy 2 give 9 + 16 = 25, which is inside
				// only if _rangePow exceeds 25.
				distPos.y *= 2;					// y축은 2배가 길다!!!
				
				if ( distPos.x * distPos.x + distPos.y * distPos.y < tempRangePow )
				{
					_tempTargets.Add(tempChar);
					tempCount++;
					if ( tempCount >= maxCount )
						break;
				}
			}
		}catch(System.Exception e){
			// An exception stops the scan, but the targets already collected are still hit below.
			Debug.Log("D2_SA_R Error = " + e);
		}

		// _tempTargets 만큼 Hit를 해줘야 하드라고!
		for ( int i=0; i < _tempTargets.Count; i++ )
		{
			float finalAtkPower_ = 0f;
			Hp targetHp = _tempTargets[i].hp;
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
			default:	//  (공격력 퍼센트)
				finalAtkPower_ = GetAtkPowerWithTargetHp(targetHp, FinalAtkPower + tempAtkPower);
				break;
			}
			
			// For a multicast chain every handler gets the same input, and only the last handler's
			// return value is kept.
			if (m_func_resultPowerP > 0) {
				finalAtkPower_ = func_resultPower.Invoke (finalAtkPower_);	
			}

			switch ( _damageType )
			{
			case DamageType.magical:
				targetHp.GetMagicalDamage(_charac, finalAtkPower_, att, false, false);
				break;
			case DamageType.ignoreMagical:
				targetHp.GetMagicalDamage(_charac, finalAtkPower_, att, true, false);
				break;
			case DamageType.ignorePhysical:
				targetHp.GetDamage(_charac, finalAtkPower_, att, criVal, true, false);
				break;
			default:
				targetHp.GetDamage(_charac, finalAtkPower_, att, criVal, false, false);
				break;
			}
		}
	}

	public void AddFunc_ResultPower (System.Func<float, float> func) {
		m_func_resultPowerP++;
		func_resultPower += func;
	}

	public void DelFunc_ResultPower (System.Func<float, float> func) {
		m_func_resultPowerP--;
		func_resultPower -= func;
	}
}
