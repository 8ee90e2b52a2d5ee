/*
 * Cooldown attack skill base. It turns original attack power and attack percent into base values,
 * using evolve stats, and final values, using the Attack component's bonus fields. It recomputes
 * them whenever Attack raises its bonus callbacks. At hit time, CheckSkillConditionType decides
 * whether the skill fires for this hit. SetFireObj then pops the hit effect from the pool, orients
 * it toward the facing direction or the target, and places or parents it at the chosen position.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class D1_CooltimeSkillAttackBase : D0_CooltimeSkillBase, ISkillAttack
{
    protected AtkWayType _atkWayType; // 공격방식
    protected PosType _posType = PosType.myFloor; // 생성할 위치
    protected DamageType _damageType; // 데미지방식
    protected bool _isFixAngle = true; // 각도가 고정인지 아니면 타겟을 바라보는지?
    protected float _waitHitTime; // 피격대기시간
    protected int _count; // 공격성공횟수
    protected bool _isTargetChild = false; // 타겟으로부터 자식인지 아니면 본인으로부터 자식인지 체크
    protected MySecurityFloat _oriAtkPower;	// 원본 공격력
    protected MySecurityFloat _baseAtkPower;	// 베이스 공격력 (진화 후 공격력)
    protected MySecurityFloat _finalAtkPower;	// 최종 공격력
    protected MySecurityFloat _oriAtkPercent;	// 원본 공격력 퍼센트
    protected MySecurityFloat _baseAtkPercent;	// 베이스 공격력 퍼센트
    protected MySecurityFloat _finalAtkPercent;	// 최종 공격력 퍼센트
    protected MyRan myRan; // 랜덤난수 객체
    protected List<Character> _tempTargets;

    /// <summary>
    /// The random source is taken before base.Awake. The original holders exist before any bonus
    /// callback can reassign them.
    /// </summary>
    protected void Awake() {
        myRan = RandomManager.GetRan();
        base.Awake();
        if(_oriAtkPower == null) { _oriAtkPower = new MySecurityFloat(0); }
        if(_oriAtkPercent == null) { _oriAtkPercent = new MySecurityFloat(0); }
        if(_charac.attack != null) {
            // Each callback re-feeds a stored original into its setter, so final values follow
            // changes to Attack's bonus values.
            _charac.attack.BonusSkillPerCallback += ReCalculatePer;
            _charac.attack.BonusSkillFixCallback += ReCalculateFix;
            _charac.attack.BonusSkillHpCallback += ReCalculateHpPer;
        }
        _tempTargets = new List<Character>();
    }

    private void ReCalculatePer() {
        OriginAtkPercent = _oriAtkPercent.Value;
    }
    private void ReCalculateFix() {
        OriginAtkPower = _oriAtkPower.Value;
    }
    /// <summary>
    /// HP-based attack ways read BonusSkillHpPerVal in both setters, so this callback refreshes
    /// both power and percent.
    /// </summary>
    private void ReCalculateHpPer() {
        OriginAtkPower = _oriAtkPower.Value;
        OriginAtkPercent = _oriAtkPercent.Value;
    }

    /// <summary>
    /// Unsubscribes the three callbacks added in Awake. Attack would otherwise keep calling this
    /// destroyed component.
    /// </summary>
    protected void OnDestroy() {
        base.OnDestroy();
        if(_charac != null && _charac.attack != null) {
            _charac.attack.BonusSkillPerCallback -= ReCalculatePer;
            _charac.attack.BonusSkillFixCallback -= ReCalculateFix;
            _charac.attack.BonusSkillHpCallback -= ReCalculateHpPer;
        }
    }

    /* 실제 스킬을 발동 */
    public abstract void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false);

    public override void UpdateSkillInformValue() {

    }

    #region [ 공격력 체크 ]
    /// <summary>
    /// Base power applies evolve stat 9 for fix and hybrid, or stat 12 for HP ways. Final power
    /// then adds Attack's matching bonus fraction. Example: fix 100 with stat 20 gives base 120,
    /// and a fix bonus of 0.5 gives final 180. A percent-only way keeps base and final equal to the
    /// value.
    /// </summary>
    public float OriginAtkPower {
        get { return _oriAtkPower.Value; }
        set {
            if(_charac == null) { _charac = GetComponent<Character>(); }
            int id = _charac.id;
            if(_oriAtkPower == null) { _oriAtkPower = new MySecurityFloat(value); } else { _oriAtkPower.Value = value; }
            float val = 0;
            switch(_atkWayType) {
                case AtkWayType.fix:
                case AtkWayType.hybrid:
                    val = value + value * PlayerData.Instance.EvolveStats(id, 9, _isPvp) * 0.01f;
                    break;
                case AtkWayType.curHpPercent:
                case AtkWayType.maxHpPercent:
                    val = value + value * PlayerData.Instance.EvolveStats(id, 12, _isPvp) * 0.01f;
                    break;
                default:
                    val = value;
                    break;
            }

            if(_baseAtkPower == null) {
                _baseAtkPower = new MySecurityFloat(val);
            } else {
                _baseAtkPower.Value = val;
            }

            switch(_atkWayType) {
                case AtkWayType.fix:
                case AtkWayType.hybrid:
                    if(_charac.attack != null && _charac.attack.BonusSkillFixVal != 0) {
                        val += val * _charac.attack.BonusSkillFixVal;
                    }
                    break;
                case AtkWayType.curHpPercent:
                case AtkWayType.maxHpPercent:
                    if(_charac.attack != null && _charac.attack.BonusSkillHpPerVal != 0) {
                        val += val * _charac.attack.BonusSkillHpPerVal;
                    }
                    break;
                default:
                    break;
            }

            if(_finalAtkPower == null) {
                _finalAtkPower = new MySecurityFloat(val);
            } else {
                _finalAtkPower.Value = val;
            }
        }
    }

    public float BaseAtkPower {
        get { return _baseAtkPower.Value; }
    }
    public float FinalAtkPower {
        get { return _finalAtkPower.Value; }
    }

    /// <summary>
    /// Percent and hybrid ways use evolve stat 11 and BonusSkillPerVal, while HP ways use stat 12
    /// and BonusSkillHpPerVal. Example: 50 with stat 10 gives base 55, and a bonus of 0.2 gives
    /// final 66. A fix way leaves both unchanged.
    /// </summary>
    public float OriginAtkPercent {
        get { return _oriAtkPercent.Value; }
        set {
            if(_charac == null) { _charac = GetComponent<Character>(); }
            int id = _charac.id;
            if(_oriAtkPercent == null) { _oriAtkPercent = new MySecurityFloat(value); } else { _oriAtkPercent.Value = value; }
            float val = 0;
            switch(_atkWayType) {
                case AtkWayType.percent:
                case AtkWayType.hybrid:
                    val = value + value * PlayerData.Instance.EvolveStats(id, 11, _isPvp) * 0.01f;
                    break;
                case AtkWayType.curHpPercent:
                case AtkWayType.maxHpPercent:
                    val = value + value * PlayerData.Instance.EvolveStats(id, 12, _isPvp) * 0.01f;
                    break;
                default:
                    val = value;
                    break;
            }
            if(_baseAtkPercent == null) {
                _baseAtkPercent = new MySecurityFloat(val);
            } else {
                _baseAtkPercent.Value = val;
            }

            switch(_atkWayType) {
                case AtkWayType.percent:
                case AtkWayType.hybrid:
                    if(_charac.attack != null && _charac.attack.BonusSkillPerVal != 0) {
                        val += val * _charac.attack.BonusSkillPerVal;
                    }
                    break;
                case AtkWayType.curHpPercent:
                case AtkWayType.maxHpPercent:
                    if(_charac.attack != null && _charac.attack.BonusSkillHpPerVal != 0) {
                        val += val * _charac.attack.BonusSkillHpPerVal;
                    }
                    break;
                default:
                    break;
            }

            if(_finalAtkPercent == null) {
                _finalAtkPercent = new MySecurityFloat(val);
            } else {
                _finalAtkPercent.Value = val;
            }
        }
    }
    public float BaseAtkPercent {
        get { return _baseAtkPercent.Value; }
    }
    public float FinalAtkPercent {
        get { return _finalAtkPercent.Value; }
    }
    #endregion

    /* 공격력 */
    public float GetAtkPowerWithTargetHp(Hp targetHp, float atkPower) {
        if(_attack.addDamage != null) {
            _attack.addDamage(targetHp, ref atkPower);
            return atkPower;
        } else {
            return atkPower;
        }
    }

    /* 조건타입에 따른 체크 */
    protected bool CheckSkillConditionType(SkillConditionType sct, Character targetCharac, int attribute) {
        switch(sct) {
            case SkillConditionType.attackPercent: // 타격 시 +-n퍼확률로 연타 타격1
                // Passes when the roll does not exceed the final percent. With 39.99, a roll of 40
                // fails.
                if(myRan.Ran(0, 100) > FinalPercent.Value) { return false; }
                break;
            case SkillConditionType.seconds: // n초마다 지속타격
                break;
            case SkillConditionType.attackCount: // 4회타격당 n% 확률로  -n% 연타타격3
                // Counts every checked hit and fires on reaching the threshold, then restarts.
                // With a final percent of 1.99 it fires on every second call.
                _count++;
                if(_count >= FinalPercent.Value) {
                    _count = 0;
                } else {
                    return false;
                }
                break;
            case SkillConditionType.strongAttribute:
                // Example: attribute 1 against target 0 gives -1, and attribute 0 against target 2
                // gives 2, so both are strong. The weak case accepts the mirrored differences 1
                // and -2.
                int checkType = targetCharac.AttributeType - attribute;
                if(checkType != -1 && checkType != 2) { return false; }
                break;
            case SkillConditionType.weakAttribute:
                checkType = targetCharac.AttributeType - attribute;
                if(checkType != 1 && checkType != -2) { return false; }
                break;
        }

        return true;
    }

    /* 타격이펙트 생성 */
    protected void SetFireObj(Character targetCharac) {
        if(s_MyName == null) { return; }
        // No effect name, ignored play effects or an empty pool all leave without spawning
        // anything.
        ObjBase obj = DefineManager.IsIgnorePlayEffect ?null: BaseObjPoolManager.Pop(s_MyName, _charac);
        if(obj == null) { return; }
        _attack.IsFiredSkillObj = true; // 그리기 방식으로 콜리젼처리를 하지 않는다.
        Transform tf = obj.tf;
        Vector3 mySkillObjScale;
        // With a fixed angle the effect is not rotated. It is mirrored on x when the caster is not
        // looking left.
        if(_isFixAngle == true) {
            obj.angle = Vector3.zero;
            if(_charac.IsLookLeft) { // 캐릭터가 왼쪽을 보고있으면
                mySkillObjScale = Vector3.one;
            } else {
                mySkillObjScale = new Vector3(-1, 1, 1); // 캐릭터가 왼쪽을 보고있지 않으면
            }
        } else {
            // Angle in degrees from caster to target.
            Vector2 v = targetCharac.myPos - _charac.myPos;
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            float absAngle = Mathf.Abs(angle);
            // Angles beyond 60° snap to the ±150° to ±180° band with y flipped. Example: 90
            // becomes 150, and 170 stays. Smaller angles are clamped to ±30, so 45 becomes 30 and
            // 20 stays.
            if(absAngle > 60) {
                if(absAngle < 150) {
                    if(angle > 0) {
                        angle = 150;
                    } else {
                        angle = -150;
                    }
                }

                obj.angle = Vector3.forward * angle;
                mySkillObjScale = new Vector3(1, -1, 1);
            } else {
                if(absAngle > 30) {
                    if(angle > 0) {
                        angle = 30;
                    } else {
                        angle = -30;
                    }
                }
                obj.angle = Vector3.forward * angle;

                mySkillObjScale = Vector3.one;
            }
        }

        switch(_posType) {
            case PosType.myFloor: // 발치
            case PosType.myFloorFromMe:
                // By the code, this flag chooses between parenting the effect to a shadow with an
                // offset and placing it in world space. For my* cases the caster's shadow is used.
                if(_isTargetChild == true) {
                    p_CharacControlManager.Instance.SetParent(tf, _charac, _charac.myShadow, mySkillObjScale, Vector3.zero);
                } else {
                    obj.scale = mySkillObjScale;
                    obj.pos = _charac.myPos;
                }
                break;
            case PosType.myMiddle:// 중앙에 
                if(_isTargetChild == true) {
                    p_CharacControlManager.Instance.SetParent(tf, _charac, _charac.myShadow, mySkillObjScale, Vector3.up * _charac.height * 0.5f);
                } else {
                    obj.scale = mySkillObjScale;
                    obj.pos = _charac.myPos + Vector2.up * _charac.height * 0.5f;
                }
                break;
            // Always parented to the caster's shape. When not looking left, the x offset is
            // mirrored and the effect is turned 180° on y.
            case PosType.myAtkParticlePos: // 들고 있는 각도에서
                Vector3 setVec;
                if(_charac.IsLookLeft) {
                    setVec = new Vector2(_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
                } else {
                    obj.addAngle(Vector3.up * 180);
                    setVec = new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
                }
                p_CharacControlManager.Instance.SetParent(tf, _charac, _charac.myShape, mySkillObjScale, setVec);
                break;
            case PosType.myCeil: // 머리위에서
                if(_isTargetChild == true) {
                    p_CharacControlManager.Instance.SetParent(tf, _charac, _charac.myShadow, mySkillObjScale, Vector2.up * _charac.height);
                } else {
                    obj.scale = mySkillObjScale;
                    obj.pos = _charac.myPos + Vector2.up * _charac.height;
                }
                break;
            // Same as the caster cases, but measured from the target's shadow or position.
            case PosType.targetFloor:
                if(_isTargetChild == true) {
                    p_CharacControlManager.Instance.SetParent(tf, _charac, targetCharac.myShadow, mySkillObjScale, Vector3.zero);
                } else {
                    obj.scale = mySkillObjScale;
                    obj.pos = targetCharac.myPos;
                }
                break;
            case PosType.targetMiddle:// 중앙에 
                if(_isTargetChild == true) {
                    p_CharacControlManager.Instance.SetParent(tf, _charac, targetCharac.myShadow, mySkillObjScale, Vector3.up * targetCharac.height * 0.5f);
                } else {
                    obj.scale = mySkillObjScale;
                    obj.pos = (Vector3)targetCharac.myPos + Vector3.up * targetCharac.height * 0.5f;
                }
                break;
            // Covers the head-top case and any other PosType value, one target height above the
            // target.
            default: // 머리위에서
                if(_isTargetChild == true) {
                    p_CharacControlManager.Instance.SetParent(tf, _charac, targetCharac.myShadow, mySkillObjScale, Vector3.up * targetCharac.height);
                } else {
                    obj.scale = mySkillObjScale;
                    obj.pos = (Vector3)targetCharac.myPos + Vector3.up * targetCharac.height;
                }
                break;
        }
    }

    /// <summary>
    /// Explicit interface member that exposes the shared skill information through ISkillAttack.
    /// </summary>
    Srlz_SkillInform ISkillAttack.MySkillInform {
        get { return MySkillInform; }
    }
}
