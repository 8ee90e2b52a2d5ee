/*
 * Cooldown-based area skill that damages every enemy within range and, outside PvP, attaches a
 * debuff to each one. OriginDebufLevel stores the raw debuff level, adds an evolve percentage for
 * poison and dotDamage, then adds the caster's skill bonus, and FinalDebufLevel exposes the
 * result. Awake subscribes ReCalculate to BonusContCallback so a bonus change rebuilds those
 * stages, and registers the debuff with GameManager; OnDestroy undoes both. Hits run through
 * WaitAndRangeHit on a pool thread and then RangeHit.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;

public class D3_Cooltime_DebufSkillAttack_R : D1_CooltimeSkillAttackBase
{
	protected float _rangePow;
	protected float _range;
	protected int _timerFrame;
	/// <summary>
	/// Target cap checked after each add, so values of 1 or less still allow one target.
	/// </summary>
	protected int _maxCount;
	/// <summary>
	/// Set once in Awake from PlayManager's counter and passed with every debuff this instance
	/// gives.
	/// </summary>
	protected int _buffPId;
	protected DebuffType _debuffType;

	/// <summary>
	/// The three stages of the debuff level: raw input, after the evolve percentage, and after the
	/// skill bonus.
	/// </summary>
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

		// Created here so FinalDebufLevel reads 0 before OriginDebufLevel is ever set.
		if (_finalDebufLevel == null) {
			_finalDebufLevel = new MySecurityFloat (0);
		}

		GameManager.Instance.ReferenceBuff (DebuffManager.GetDebuffId(_debuffType));
		// Post-increment: this instance keeps the current pointer value and the next instance gets
		// one more.
		_buffPId = PlayManager.Instance.bufPIdPointer++;
	}
	
	protected void OnDestroy () {
		base.OnDestroy();

		// The null check keeps teardown from failing when GameManager no longer exists; this
		// releases the reference taken in Awake.
		if ( GameManager.Instance != null )
			GameManager.Instance.DestroyedBuff (DebuffManager.GetDebuffId(_debuffType));


		if (_charac != null && _charac.attack != null) {
			_charac.attack.BonusContCallback -= this.ReCalculate;
		}
	}
	
	/// <summary>
	/// Reruns the setter with the stored raw level so the base and final levels pick up the current
	/// bonus; it relies on _oriDebufLevel having been created by the setter.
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
				// Lets the setter work even before _charac has been assigned.
				_charac = this.GetComponent<Character>();
			}
			if (_oriDebufLevel == null) {
				_oriDebufLevel = new MySecurityFloat (value);
			} else {
				_oriDebufLevel.Value = value;
			}

			float tempBaseDebufLevel;
			if (_debuffType == DebuffType.poison || _debuffType == DebuffType.dotDamage) {
				// Only poison and dotDamage get the evolve boost: raw 20 with EvolveStats 15 gives
				// 20 + 20 × 15 × 0.01 = 23.
				tempBaseDebufLevel = value +  (value * PlayerData.Instance.EvolveStats(_charac.id, 10, _isPvp) * 0.01f);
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
				// BonusSkillContVal acts as a fraction: base 23 with 0.1 becomes 25.3 in
				// _finalDebufLevel, while _baseDebufLevel keeps 23.
				if (_debuffType == DebuffType.poison || _debuffType == DebuffType.dotDamage) {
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
		
		if ( _posType == PosType.myFloorFromMe )
			targetPos = _charac.myPos;
		else
			targetPos = _targetCharac.myPos;
		
		int tempCount = 0;
		int maxCount = _maxCount;
		float tempRangePow = _rangePow;
		float tempAtkPower = atkPower * FinalAtkPercent * 0.01f;
		
		// 범위 안에 잇는 타겟 선정
		try
		{
			for ( int i=0; i < tempAllTargets.Count; i++ )
			{
				// An excluded main target is skipped, but the area still centres on its position
				// unless myFloorFromMe is set.
				if (  !_isIncludeTarget )			// 타겟이 포함 안되있으면 continue
					if ( tempAllTargets[i] == _targetCharac )
						continue;
				
				Character tempChar = tempAllTargets[i];
				Vector2 tempCharPos = tempChar.myPos;
				
				Vector2 distPos = tempCharPos - targetPos;
				distPos.y *= 2;					// y축은 2배가 길다!!!
				
				// Strict less-than, so an enemy exactly on the edge is left out.
				if ( distPos.x * distPos.x + distPos.y * distPos.y < tempRangePow )
				{
					_tempTargets.Add(tempChar);
					tempCount++;
					if ( tempCount >= maxCount )
						break;
				}
			}
		}catch(System.Exception e){
			Debug.Log("D3_C_DSA_R Error = " + e);
		}
		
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
			default:	// 공격력 퍼센트
				finalAtkPower_ = GetAtkPowerWithTargetHp(targetHp, FinalAtkPower + tempAtkPower);
				break;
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
			
			// Each damaged target gets its own debuff call, and all of them share this instance's
			// _buffPId.
			if ( !_isPvp ) {
				Singleton<BuffCollectManager>.Instance.GiveDeBuff(_tempTargets[i], _charac, _debuffType, _timerFrame, FinalDebufLevel, _skillId, _buffPId);
			}
		}
	}
}
