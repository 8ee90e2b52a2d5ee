/*
 * Every Nth critical hit, deals area damage around the hit target scaled by the owner's critical
 * chance, and stuns each monster struck. Start attaches PlaySkill to the attack's
 * additionalIncludeAttack. CheckSkillCondition counts criticals; when it fires, the skill collects
 * up to _maxCount monsters within range of the target, damages each according to _damageType, and
 * applies a stun tagged with this instance's buff id. Set must run first to fill the count, range
 * and damage settings, and InitHpPercent optionally adds a multiplier against healthier targets.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public sealed class AttackPerCriCount : D2_SkillAttack_R {
	private int _criCount;
	private int _fireCriCount;

	public AttackPerCriCount() {
    }

	private int  _buffPId;

	#region FixedUpdate

	void Awake() {
		// Takes a fresh id from the shared pointer so the stun from this instance carries its own
		// buff id.
		_buffPId = PlayManager.Instance.bufPIdPointer++;

		base.Awake();
	}

    void Start() {
        base.InitStart();
        if (_attack != null) {
            _attack.additionalIncludeAttack += PlaySkill;
        }
    }

    public override void Destroyed(Component comp , bool isImmediate) {
        if (_attack != null) {
            _attack.additionalIncludeAttack -= PlaySkill;
        }
        base.Destroyed(comp, isImmediate);
    }

	private bool CheckSkillCondition(float criVal) {
		// Only a criVal of 1 or more counts as a critical. With _fireCriCount 3, the third, sixth
		// and ninth criticals return true; a value of 0 or 1 makes every critical fire.
		if(criVal < 1.0f) {
			return false;
		}

		_criCount++;
		if(_criCount >= _fireCriCount) {
			_criCount = 0;
			return true;
		}
		return false;
	}

	private bool _isInitedHpPercent;
	private float _hpPercent;
	private float _powerUp;

    public override void PlaySkill(Character targetCharac , float criVal, float atkPower, int att, bool empty=false) { //부가적 공격 방식
		if(!CheckSkillCondition(criVal)) {
			return;
		}

		if(this == null) {
            return;
        }

		// The fire object is shown even in PvP; only the damage below is skipped there.
		SetFireObj(targetCharac);

		if(_isPvp) {
			return;
		}

		List<Character> monList = _charac.enemyDtr.monList;
		_tempTargets.Clear();
        Vector2 targetPos = targetCharac.myPos;
        int count = 0, maxCount = _maxCount;
		float rangePow = _rangePow;

        float cri = _charac.attack.BonusCriticalPercent.Value + _charac.attack.CriticalPercent.Value;
        // Damage is atkPower times (cri * 10) percent, i.e. atkPower * cri * 0.1: with atkPower
        // 100 and a total critical chance of 25, atkVal is 250.
        float atkVal = atkPower * (cri * 10) * 0.01f;
        try {
            for(int i=0; i < monList.Count; i++) {
                Character monsterCharac = monList[i];
                Vector2 monsPos = monsterCharac.myPos;
                Vector2 dir = monsPos - targetPos;
                // Doubling y makes the area an ellipse half as tall as it is wide. With range 2
                // (rangePow 4), a monster at offset (1, 0.8) gives 1 + 2.56 = 3.56 and is hit.
                dir.y *= 2.0f;

                // Distances are measured from the hit target, which is therefore included when it
                // is in monList. The scan stops at _maxCount in list order rather than nearest
                // first.
                if(dir.x * dir.x + dir.y * dir.y < rangePow) {
                    _tempTargets.Add(monsterCharac);
                    count++;
                    if(count >= maxCount) {
                        break;
                    }
                }
            }
        } catch(System.Exception ex) {
            System.Exception e = ex;
            Debug.Log("D2_SA_R Error = " + e);
        }

		for(int i=0; i < _tempTargets.Count; i++) {
			Hp hpp = _tempTargets[i].hp;
			float av;
			av = this.GetAtkPowerWithTargetHp(hpp, atkVal);
			// Applies only after InitHpPercent: targets whose current HP percent is above
			// _hpPercent take av multiplied by _powerUp.
			if(_isInitedHpPercent && hpp.curHpPercent > _hpPercent) {
				av *= _powerUp;
            }

            switch(_damageType) {
            case DamageType.magical:
                hpp.GetMagicalDamage(_charac, av, att, false);
			break;
            case DamageType.ignoreMagical:
                hpp.GetMagicalDamage(_charac, av, att, true);
			break;
			case DamageType.ignorePhysical:
				hpp.GetDamage(_charac, av, att, criVal, true);
			break;
			default:
				hpp.GetDamage(_charac, av, att, criVal);
			break;
            }
            Singleton<BuffCollectManager>.Instance.GiveDeBuff(_tempTargets[i], _charac, DebuffType.stun, 48, 0, _skillId, _buffPId);
		}
	}
#endregion

#region Get&Set
	public void InitHpPercent(float hpPercent, float powerUpPercent) {
		_isInitedHpPercent = true;
		_hpPercent = hpPercent;
		_powerUp = powerUpPercent;
	}
	public void Set(int skillId, int fireCriCount, DamageType damageType, AtkWayType atkWayType, string particleName, float range, int count, PosType posType, bool isFixAngle, bool isTargetChild=false) {
		BaseSet(skillId, particleName, 5);

		_fireCriCount = fireCriCount;
		this._damageType = damageType;
		this._atkWayType = atkWayType;
		this._range = range;
		this._rangePow = range * range;
		this._maxCount = count;
		this._posType = posType;
		this._isFixAngle = isFixAngle;
		this._isTargetChild = isTargetChild;
	}

	public override void UpdateSkillInformValue() {
        List<InformData> informAll = new List<InformData>();

        informAll.Add(new InformData(SkillInformType.FireConditionA, "Str_FireCondition", new object[] { _fireCriCount, null, null, null, null }, GetType(), this));

        int[] addI = new int[] { _maxCount };
        informAll.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), addI, null, null, null, null }, null, null));

        informAll.Add(new InformData(SkillInformType.InformA, "Str_GiveDamage", new object[4] , GetType(), this));
		
		MySecurityInt increaseVal;
		StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(informAll, out increaseVal, out informStrSB, out paramObjs, out paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}

    public void Str_FireCondition(int fireCriCount, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes) {
        informStrSB.Append(string.Format(Localization.Get("@AttackPerCriCountContidion"), fireCriCount));
    }

	public void Str_GiveDamage(ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes) {
        informStrSB.Append("공격력의 (크리확률 * 10)%의 방어무시 피해를 준다 (0.8초 스턴)");
    }
#endregion
}
