/*
 * Damages every enemy inside an elliptical area around the target or the caster, up to a cap, and
 * debuffs each one outside PvP. WaitAndRangeHit hands the work to a thread-pool thread, which
 * calls PlayManager's PauseThread with _waitHitTime and then runs RangeHit.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections.Generic;

public abstract class D2_DebufSkillAttack_R : D1_DebufSkillAttackBase
{
	protected float _rangePow;
	protected float _range;
	protected int _timerFrame;
	protected int _maxCount;

	protected D2_DebufSkillAttack_R ()
			: base ()
	{
	}

	public override void UpdateSkillInformValue ()
	{
	}

	protected void WaitAndRangeHit (Character targetCharac, float criVal, float atkPower, int att, bool isIncludeTarget = true)
	{
		// Arguments are boxed into an object array that SubThread unpacks by the same index order,
		// so both sides must change together.
		ThreadPool.QueueUserWorkItem (new WaitCallback (SubThread), new object[] {
			targetCharac,
			criVal,
			atkPower,
			att,
			isIncludeTarget,
		});
	}

	private void SubThread (System.Object args)
	{
		object[] paramList = args as object[];
		Character targetCharac = paramList [0] as Character;
		float criVal = (float)paramList [1];
		float atkPower = (float)paramList [2];
		int att = (int)paramList [3];
		bool isIncludeTarget = (bool)paramList [4];

		// When no PlayManager instance exists, no wait call is made and the hit runs straight
		// away.
		if (PlayManager.Instance != null)
			PlayManager.Instance.PauseThread (_waitHitTime);
		
		RangeHit (targetCharac, criVal, atkPower, att, isIncludeTarget);
	}

	protected void RangeHit (Character _targetCharac, float criVal, float atkPower, int att, bool _isIncludeTarget = true)
	{
		List<Character> _monList = _charac.enemyDtr.monList;
		_tempTargets.Clear ();

		Vector2 _myPos;
		// myFloorFromMe centres the area on the caster; every other position type centres it on
		// the target.
		if (_posType == PosType.myFloorFromMe) {
			_myPos = _charac.myPos;
		} else {
			_myPos = _targetCharac.myPos;
		}

		int cnt = 0;
		int maxCount = _maxCount;
		float rangePow = _rangePow;
		// The percentage part of the default damage is the same for every target, so it is
		// computed once.
		float _damageBase = atkPower * FinalAtkPercent * 0.01f;
		try {
			for (int i = 0; i < _monList.Count; i++) {
				if (!_isIncludeTarget && _monList [i] == _targetCharac)
					continue;

				Character _charac2 = _monList [i];
				Vector2 _p2 = _charac2.myPos;
				Vector2 _p = _p2 - _myPos;
				// Doubling the y offset makes the area an ellipse half as tall as it is wide, and
				// rangePow is compared with the squared distance. With rangePow 4, an enemy 1.5 to
				// the side is hit, while one 1.5 above gives 9 and is missed.
				_p.y = _p.y * 2;

				if (_p.x * _p.x + _p.y * _p.y < rangePow) {
					_tempTargets.Add (_charac2);
					cnt++;

					// Scanning stops once maxCount enemies are collected, so list order decides
					// which ones are hit.
					if (cnt >= maxCount)
						break;
				}
			}
		} catch (Exception e) { 
			// An exception during the scan is logged, and targets gathered before it are still
			// damaged.
			Debug.Log ("D2_DSA_R Error = " + e); 
		}

		for (int i = 0; i < _tempTargets.Count; i++) {
			float _damage;
			Hp _hp = _tempTargets [i].hp;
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
				_damage = GetAtkPowerWithTargetHp (_hp, _hp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
				break;
			default:
				_damage = GetAtkPowerWithTargetHp (_hp, FinalAtkPower + _damageBase);
				break;
			}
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

			// Debuffs are applied only outside PvP, after the target has taken its damage.
			if (!_isPvp) {
				Singleton<BuffCollectManager>.Instance.GiveDeBuff (_tempTargets [i], _charac, _debuffType, _timerFrame, FinalDebufLevel, _skillId, BuffReleaseCondition.None);
			}
		}
	}
}
