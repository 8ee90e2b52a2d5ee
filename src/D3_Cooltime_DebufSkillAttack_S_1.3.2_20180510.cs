/*
 * Cooldown-based single-target skill that deals one hit and, outside PvP, attaches a debuff.
 * OriginDebufLevel turns a raw level into base and final values, boosting poison and dotDamage
 * first by an evolve percentage and then by the caster's skill bonus. ReCalculate reruns it when
 * BonusContCallback fires. Awake subscribes that callback and registers the debuff with
 * GameManager, and OnDestroy reverses both. A hit can be delayed by WaitAndHit on a pool thread or
 * by the _Hit coroutine, and both finish in Hit.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

public class D3_Cooltime_DebufSkillAttack_S : D1_CooltimeSkillAttackBase
{

	protected int _timerFrame;
	/// <summary>
	/// Passed to GiveDeBuff with each debuff this instance gives.
	/// </summary>
	protected int _buffPId;
	protected DebuffType _debuffType;

	protected MySecurityFloat _oriDebufLevel;				// _finalPower와 같은 개념입니당!
	protected MySecurityFloat _baseDebufLevel;				// _finalPower와 같은 개념입니당!
	protected MySecurityFloat _finalDebufLevel;				// _finalPower와 같은 개념입니당!

	public override void UpdateSkillInformValue()
	{
	}
	
	public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
	{
	}

	protected void Awake () {
		base.Awake();
		
		if (_charac.attack != null) {
			_charac.attack.BonusContCallback += this.ReCalculate;
		}

		// Ensures FinalDebufLevel reads 0 rather than failing when no level has been set yet.
		if (_finalDebufLevel == null) {
			_finalDebufLevel = new MySecurityFloat (0);
		}

		// Counterpart to DestroyedBuff in OnDestroy; both use the id that DebuffManager gives for
		// _debuffType.
		GameManager.Instance.ReferenceBuff (DebuffManager.GetDebuffId(_debuffType));
	}
	
	protected void OnDestroy () {
		base.OnDestroy();

		if ( GameManager.Instance != null )
			GameManager.Instance.DestroyedBuff (DebuffManager.GetDebuffId(_debuffType));


		if (_charac != null && _charac.attack != null) {
			_charac.attack.BonusContCallback -= this.ReCalculate;
		}
	}
	
	/// <summary>
	/// Called through BonusContCallback; rebuilding from the stored raw value means the bonus is
	/// applied once, not stacked on the previous final level.
	/// </summary>
	private void ReCalculate () {
		OriginDebufLevel = _oriDebufLevel.Value;
	}
	
	public float OriginDebufLevel {
		get {
			return _oriDebufLevel.Value;
		}
		set {
			
			if (_charac == null) {
				// Fallback lookup so the setter can run without _charac assigned.
				_charac = this.GetComponent<Character>();
			}
			if (_oriDebufLevel == null) {
				_oriDebufLevel = new MySecurityFloat (value);
			} else {
				_oriDebufLevel.Value = value;
			}

			float tempBaseDebufLevel;
			if (_debuffType == DebuffType.poison || _debuffType == DebuffType.dotDamage) {
				// With raw 40 and EvolveStats 25: 40 + 40 × 25 × 0.01 = 50; other debuff types
				// keep 40.
				tempBaseDebufLevel = value +  value * PlayerData.Instance.EvolveStats(_charac.id, 10, _isPvp) * 0.01f;
			} else {
				tempBaseDebufLevel = value;
			}

			if (_baseDebufLevel == null) {
				_baseDebufLevel = new MySecurityFloat (tempBaseDebufLevel);
			} else {
				_baseDebufLevel.Value = tempBaseDebufLevel;
			}
			
			// 스킬 강화에 대한 내용을 해당 스탯에 적용한다.
			if (_charac.attack != null && _charac.attack.BonusSkillContVal != 0) {
				if (_debuffType == DebuffType.poison || _debuffType == DebuffType.dotDamage) {
					// A nonzero bonus of 0.2 turns base 50 into 60, for the final level only.
					tempBaseDebufLevel = tempBaseDebufLevel + (tempBaseDebufLevel * _charac.attack.BonusSkillContVal);	
				}
			}
			
			if (_finalDebufLevel == null) {
				_finalDebufLevel = new MySecurityFloat (tempBaseDebufLevel);
			} else {
				_finalDebufLevel.Value = tempBaseDebufLevel;
			}
		}
	}
	
	public float FinalDebufLevel {
		get {
			return _finalDebufLevel.Value;
		}
	}

	
	protected void WaitAndHit(Character targetCharac, float criVal, float atkPower, int att)
	{
		ThreadPool.QueueUserWorkItem(new WaitCallback(SubThread), new object[] { targetCharac, criVal, atkPower, att });
	}

	void SubThread(System.Object args)
	{
		object[] param = args as object[];
		// Index order follows the array built in WaitAndHit.
		Character targetCharac = param[0] as Character;
		float criVal = (float)param[1];
		float atkPower = (float)param[2];
		int att = (int)param[3];
		if ( PlayManager.Instance != null) 
		{
			PlayManager.Instance.PauseThread(_waitHitTime);
		}
		
		Hit(targetCharac, criVal, atkPower, att);
	}

	protected IEnumerator _Hit(float waitTime, Character _targetCharac, float criVal, float atkPower, int att)
	{
		// Scaled-time wait on the main loop; it needs StartCoroutine to run.
		yield return new WaitForSeconds(waitTime);
		
		Hit(_targetCharac, criVal, atkPower, att);
	}
	
	
	protected void Hit(Character _targetCharac, float criVal, float atkPower, int att)
	{
		float finalAtkPower_ = 0;
		Hp targetHp = _targetCharac.hp;
		// 최종 공격력 산출
		
		switch ( _atkWayType )
		{
		case AtkWayType.curHpPercent:			
			if (targetHp.isBoss) {
				finalAtkPower_ = GetAtkPowerWithTargetHp (targetHp, targetHp.CurHp * 0.01f * FinalAtkPower);
			} else {
				// Bosses use FinalAtkPower as the percent, and other targets use FinalAtkPercent.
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
		
		// Only the physical branches receive criVal; the two magical branches differ only in the
		// ignore flag, passed as true or false.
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
		
		// PvP hits deal damage but give no debuff.
		if ( !_isPvp ) {
			Singleton<BuffCollectManager>.Instance.GiveDeBuff(_targetCharac, _charac, _debuffType, _timerFrame, FinalDebufLevel, _skillId, _buffPId);
		}
	}
}
