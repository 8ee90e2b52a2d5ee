/*
 * Base for skills that apply a debuff whose strength is derived from a raw level. OriginDebufLevel
 * turns the raw value into base and final levels, boosting only poison and dot-damage types.
 * ReCalculate reruns it whenever the attack raises BonusContCallback. InitStart references the
 * debuff id with GameManager, and Destroyed releases it.
 */
using UnityEngine;


public class D0_DebufSkillBase : D0_SkillBase {
	protected DebuffType _debuffType;
	protected MySecurityFloat _oriDebufLevel;
	protected MySecurityFloat _baseDebufLevel;
	protected MySecurityFloat _finalDebufLevel;
	protected int anj;
	/// <summary>
	/// Lets Destroyed release the buff reference only if InitStart took one, and at most once.
	/// </summary>
	private bool _buffReferenced;

	public D0_DebufSkillBase() { //메모리풀은 디폴트 생성자로 할 것.
	}

#region virtual
	public override void UpdateSkillInformValue() {
		
	}

	protected void Awake() {
		base.Awake();

		if(_charac.attack != null) {
			_charac.attack.BonusContCallback += ReCalculate;
		}

		if(_finalDebufLevel == null) {
			_finalDebufLevel = new MySecurityFloat(0.0f);
		}

		anj = PlayManager.Instance.bufPIdPointer++;
	}

	public override void InitStart() {
		base.InitStart();
		
		if(GameManager.Instance != null) {
			GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(_debuffType));
			_buffReferenced = true;
		}
	}

	public override void Destroyed(Component comp , bool isImmediate) {
		if(_buffReferenced && GameManager.Instance != null) {
			GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(_debuffType));
		}
		_buffReferenced = false;
        base.Destroyed(comp, isImmediate);
	}

	protected void OnDestroy() {
		if(_charac != null && _charac.attack != null) {
			_charac.attack.BonusContCallback -= ReCalculate;
		}
	}

	private void ReCalculate() {
		// Feeds the stored raw value back through the setter so the bonus is applied to the
		// unchanged original.
		OriginDebufLevel = _oriDebufLevel.Value;
	}
#endregion

	#region OriginDebufLevel
	public float OriginDebufLevel {
		get {return _oriDebufLevel.Value;}
		set {
			if(_charac == null) {
				_charac = GetComponent<Character>();
			}
			if(_oriDebufLevel == null) {
				_oriDebufLevel = new MySecurityFloat(value);
			} else {
				_oriDebufLevel.Value = value;
			}
			float baseVal;
            if(_debuffType == DebuffType.poison || _debuffType == DebuffType.dotDamage) {
                // For poison and dot damage, the evolve stat adds a percent, then
                // BonusSkillContVal adds a fraction. Raw 10 with evolve 20 gives base 12, and a
                // bonus of 0.5 makes the final level 18.
                baseVal = value + (value * (float)PlayerData.Instance.EvolveStats(_charac.id, (int)EvolveBuffType.skill_ContinueDam, _isPvp) * 0.01f);
            } else {
                baseVal = value;
            }
			if(_baseDebufLevel == null) {
				_baseDebufLevel = new MySecurityFloat(baseVal);
			} else {
				_baseDebufLevel.Value = baseVal;
			}

			if(_charac.attack != null && _charac.attack.BonusSkillContVal != 0.0f) {
                if(_debuffType == DebuffType.poison || _debuffType == DebuffType.dotDamage) {
                    baseVal = baseVal + (baseVal * _charac.attack.BonusSkillContVal);
				}
			}

			if(_finalDebufLevel == null) {
				_finalDebufLevel = new MySecurityFloat(baseVal);
			} else {
				_finalDebufLevel.Value = baseVal;
            }
		}
    }

    public float FinalDebufLevel {
        get { return _finalDebufLevel.Value; }
    }

    #endregion
}
