/*
 * Base for skills that run on a cooldown counted in fixed-update ticks. Setting OriginCooltime
 * derives the base and final cooldowns from the raw value, evolve stats and a bonus percent.
 * MyFixedUpdate counts ticks until the final cooldown is reached, and subclasses call CheckTimer
 * to consume a ready charge and restart the count. InitStart registers the skill in the
 * character's cooltimeSkills list, and InitDestroy removes it.
 */
using UnityEngine;
using System.Collections.Generic;


public class D0_CooltimeSkillBase : D0_SkillBase {

#region Cooltime
	/// <summary>
	/// Cooltime의 현재 Count. CheckTimer를 한 순간 0이 된다.
	/// </summary>
	public int _curCount;
	/// <summary>
	/// Cooltime의 원본 Value.
	/// </summary>
	protected MySecurityInt _oriCooltime;
	/// <summary>
	/// 보정이 끝난 기본 Cooltime Value.
	/// </summary>
	protected MySecurityInt _baseCooltime;
	/// <summary>
	/// 부가추가보정을 포함하고 실제 사용하는 Cooltime Value.
	/// </summary>
	protected MySecurityInt _finalCooltime;
	/// <summary>
	/// 외부적인 요인에 의한 쿨감 비율 보정 수치.
	/// </summary>
	protected MySecurityFloat _bonusCooltimePercent;

#endregion
	/// <summary>
	/// Entry added to _charac.cooltimeSkills in InitStart and removed by reference in InitDestroy.
	/// </summary>
	private CooltimeSkill _myCooltimeSkill;
	protected bool _isCanBuff;

	public D0_CooltimeSkillBase() { //메모리풀은 디폴트 생성자로 할 것.
	}

	#region virtual
	public override void UpdateSkillInformValue() {

	}

	public void Awake() {
		base.Awake();
		csb = this;
		if(_bonusCooltimePercent == null) {
			_bonusCooltimePercent = new MySecurityFloat(0.0f);
		}
		if(_oriCooltime == null) {
			_oriCooltime = new MySecurityInt(0, MySecurity.MySecurityType.none);
		}
	}

	void OnEnable() {
		AddOnlyPlaySceneFixedUpdate();
	}

	void OnDisable() {
		DelOnlyPlaySceneFixedUpdate();
	}

	public override void InitStart() {
		base.InitStart();

		_myCooltimeSkill = new CooltimeSkill(_myIdx, this);
		_charac.cooltimeSkills.Add(_myCooltimeSkill);

		if(_oriCooltime == null) {
				_oriCooltime = new MySecurityInt(0, MySecurity.MySecurityType.none);
			}
		if(_bonusCooltimePercent == null) {
			_bonusCooltimePercent = new MySecurityFloat(0.0f);
		}
	}
	
	/// <summary>
	/// _finalCooltime is created only by the OriginCooltime setter, so it must have been assigned
	/// before the first tick. The count stops once ready, so a skill that never calls CheckTimer
	/// stays ready.
	/// </summary>
	public override void MyFixedUpdate() {
		if(_isCanBuff) {
            return;
        }

		_curCount++;
		if(_curCount >= _finalCooltime.Value) {
			_isCanBuff = true;
		}
	}

	protected virtual void OnDestroy() {
		InitDestroy();
	}
#endregion
	
	#region Cooltime
	protected void InitDestroy() {
		if(_charac == null) {
			_charac = GetComponent<Character>();
		}
		if(_charac != null && _charac.cooltimeSkills != null) {
			_charac.cooltimeSkills.Remove(_myCooltimeSkill);
		}
	}

	public int CurCount { get { return _curCount; } set { _curCount = value; } }

	public MySecurityInt OriginCooltime {
		get {return _oriCooltime;}
		set {
			if(_charac == null) {
				_charac = GetComponent<Character>();
			}

			if(_oriCooltime == null) {
				_oriCooltime = value;
			} else {
				_oriCooltime.Value = value.Value;
            }
			
			// Fixed-condition skills use the given object itself as base and final cooldown, with
			// no evolve or bonus reduction.
			if(_isFixCondition) {
				_baseCooltime = value;
				_finalCooltime = value;
				return;
            }
			int baseVal;
            if(!_charac.IsContain(Character.CharacType.Monster)) {
				// The evolve stat is a percent off, while the bonus percent is a fraction. Raw
				// 1000 with evolve 30 gives 700, then bonus 0.5 gives 350. Both results are
				// floored at 20% of the raw value, so evolve 90 gives 200.
				baseVal = (value.Value - Mathf.RoundToInt(value.Value * 0.01f * PlayerData.Instance.EvolveStats(_charac.id, (int)EvolveBuffType.skillCooltime, _isPvp)));
			} else {
				baseVal = value.Value;
			}

			if(baseVal < value.Value * 0.2f) {
				baseVal = (int)(value.Value * 0.2f);
			}
			
			if(_baseCooltime == null) {
				_baseCooltime = new MySecurityInt(baseVal, MySecurity.MySecurityType.none);
			} else {
				_baseCooltime.Value = baseVal;
			}

			if(_bonusCooltimePercent != null && _bonusCooltimePercent.Value != 0.0f) {
				baseVal -= Mathf.RoundToInt(baseVal * _bonusCooltimePercent.Value);
            }

			if(baseVal < value.Value * 0.2f) {
				baseVal = (int)(value.Value * 0.2f);
			}

			if(_finalCooltime == null) {
				_finalCooltime = new MySecurityInt(baseVal, MySecurity.MySecurityType.none);
			} else {
				_finalCooltime.Value = baseVal;
            }
		}
    }

	public MySecurityInt BaseCooltime { get { return _baseCooltime; } }
	public MySecurityInt FinalCooltime { get { return _finalCooltime; } }

	public float BonusCooltimePercent {
		get {
			if(_bonusCooltimePercent == null) {
				_bonusCooltimePercent = new MySecurityFloat(0.0f);
			}
			return _bonusCooltimePercent.Value;
		}
		set {
			if(_bonusCooltimePercent == null) {
				_bonusCooltimePercent = new MySecurityFloat(value);
			} else {
				_bonusCooltimePercent.Value = value;
            }
			// Reruns the setter with the stored original so base and final cooldowns reflect the
			// new percent.
			OriginCooltime = _oriCooltime;
		}
	}

	protected bool CheckTimer() {
		if(!_isCanBuff) {
			return false;
		}
		// Consumes the ready state; until the count reaches the final cooldown again, later calls
		// return false.
		_isCanBuff = false;
		_curCount = 0;
		return true;
	}

    #endregion
}
