/*
 * A cooldown skill that fires when its owner attacks: it consumes the nearest character of a
 * chosen class and turns that into a percentage boost to the owner's base attack power and to the
 * attack percent of one child attack skill. PlaySkill picks the victim and spends readiness. Drain
 * maps the victim's grade to a drain amount. Play, run on the main thread, caps that amount,
 * applies it through GetPower, shows a particle and sells the victim. Set supplies the target
 * class, skill id and cap that Start and the later steps read.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrainCharac : D0_CooltimeSkillBase {
    /// <summary>
    /// Loaded into _curCount by Start at the same moment readiness is set.
    /// </summary>
    private const int _maxLengthValue = 100000;

    BuffType _buffType;
    PosType _posType;

    float _range;

    int _timerFrame;
    /// <summary>
    /// _drainCurVal is the total drained so far, used as a percentage, and _maxDrainVal caps it.
    /// The two bonus fields remember the amounts currently added, so they can be removed before
    /// recomputing.
    /// </summary>
    MySecurityFloat _drainCurVal;
    MySecurityFloat _maxDrainVal;
    MySecurityFloat _bonusAtkPowerVal;
    MySecurityFloat _bonusSkillPowerVal;

    MySecurityInt _targetClass;
    MySecurityInt _targetSkillId;

    NoShootAttack_R_NoActive _atkSkill;

    /// <summary>
    /// Marks that Start has run. GetPower calls Start itself if a drain arrives before that.
    /// </summary>
    bool _isStarted = false;

    Character _targetCharac;
    float _drainVal;

    void Start() {
        // 장비 등... 시작시 초기화해야 하는 계산들을 처리해줌
        InitStart();

        //중복실행 방지
        if ((GameManager.Instance.isLoadingIngame == false && _isStarted == true) || _isPvp)
            return;

        // Outside in-game loading, a second Start call returns early; during loading it runs
        // again. In PvP nothing below runs, so the attack hook is never added.
        _isStarted = true;

        // Counters are created only when missing, so a rerun keeps the amounts already drained.
        if (_drainCurVal == null)
            _drainCurVal = new MySecurityFloat(0);

        if (_bonusAtkPowerVal == null)
            _bonusAtkPowerVal = new MySecurityFloat(0);

        if (_bonusSkillPowerVal == null)
            _bonusSkillPowerVal = new MySecurityFloat(0);

        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill;

        // Readiness starts as true, so the first qualifying attack can trigger the drain.
        _isCanBuff = true;
        _curCount = _maxLengthValue;

        FindAttackSkill();

        // Caches the child attack skill whose SkillId matches the target skill id, or null when
        // there is none.
        _atkSkill = FindAttackSkill();
    }

    /// <summary>
    /// Returns the first child NoShootAttack_R_NoActive whose SkillId equals _targetSkillId, or
    /// null. It reads _targetSkillId, which Set provides.
    /// </summary>
    NoShootAttack_R_NoActive FindAttackSkill() {
        NoShootAttack_R_NoActive[] skillList = (NoShootAttack_R_NoActive[])GetComponentsInChildren<NoShootAttack_R_NoActive>();

        for (int i = 0; i < skillList.Length; i++) {
            if (skillList[i].SkillId == _targetSkillId.Value) {
                return skillList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Unhooks from the attack event and drops the cached skill before the base teardown runs.
    /// </summary>
    public override void Destroyed(Component comp, bool isImmediate) {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;

        _atkSkill = null;

        base.Destroyed(comp, isImmediate);
    }

    public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false) {
        if (_isCanBuff == false)
            return;

        if (this == null)
            return;

        // Readiness is spent as soon as an attack triggers, even when no victim is found below.
        _curCount = 0;
        _isCanBuff = false;

        List<Character> characList = CharacManager.Instance.characList;
		Vector2 myVec = _charac.myPos;

        float nearLen = 1000;
        Character nearCharac = null;

        for (int i = 0; i < characList.Count; i++) {
            Vector2 targetVec = characList[i].myPos;

            Vector2 disVec = targetVec - myVec;
            // Doubling y makes the search region an ellipse. For example, a character 9 to the
            // side and 6 above gives (9,12), a squared length of 225, which fails the strict < 225
            // test, that is, a range of 15.
            disVec.y *= 2;

            float disLen = (disVec).sqrMagnitude;

            // Candidates must be of the target class and must not be this character. The closest
            // one by this scaled squared distance wins.
            if (disLen < 225 && characList[i].id != _charac.id && characList[i].classType == _targetClass.Value) {
                if (nearCharac == null || disLen < nearLen) {
                    nearCharac = characList[i];
                    nearLen = disLen;
                }
            }
        }

        if (nearCharac == null)
            return;

        Drain(nearCharac);
    }

    private void Drain(Character targetCharac) {
        // Once the cap has been reached, no victim is consumed.
        if (_drainCurVal.Value >= _maxDrainVal.Value)
            return;

        // Grades 1 to 6 map to drain amounts from 3 to 200. Any other grade gives 0, which Play
        // then discards.
        switch (targetCharac.grade) {
            case 1:
                _drainVal = 3;
                break;
            case 2:
                _drainVal = 8;
                break;
            case 3:
                _drainVal = 20;
                break;
            case 4:
                _drainVal = 50;
                break;
            case 5:
                _drainVal = 100;
                break;
            case 6:
                _drainVal = 200;
                break;
            default:
                _drainVal = 0;
                break;
        }

        _targetCharac = targetCharac;

        // The victim and the amount are kept in fields because Play is handed to the main thread
        // without arguments.
        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(Play);
    }

    void Play() {
        // Clamps the amount to the room left under the cap: with a cap of 100 and 90 already
        // drained, a grade-4 drain of 50 becomes 10.
        if (_drainVal + _drainCurVal.Value > _maxDrainVal.Value)
            _drainVal = _maxDrainVal.Value - _drainCurVal.Value;

        // Amounts below 0.1, such as the 0 from an unknown grade, stop here, and the victim is not
        // sold.
        if (_drainVal < 0.1f)
            return;

        GetPower(_drainVal);

        ObjBase myParticle = BaseObjPoolManager.Pop(s_MyName);

        if (myParticle != null) {
            EmptySingleton<p_CharacControlManager>.Instance.SetParent(myParticle.tf, _charac, _tf, Vector3.one, Vector3.zero);
        }

        // The victim is sold only after the power has been applied and the particle attached.
        _targetCharac.Sell(true);
    }

    public void GetPower(float drainVal) {
        _drainCurVal.Value += drainVal;

        if (_isStarted == false)
            Start();

        // The previous bonus is removed first, so the percentage always applies to the unboosted
        // base. For example, a base of 1000 with 20 drained gives +200, for 1200. Draining 8 more
        // makes 28, so the total drops back to 1000 and then gains 280, for 1280.
        _charac.attack.OriAttackPower.Value -= _bonusAtkPowerVal.Value;
        _bonusAtkPowerVal.Value = _charac.attack.OriAttackPower.Value * _drainCurVal.Value * 0.01f;

        _charac.attack.OriAttackPower.Value += _bonusAtkPowerVal.Value;
        _charac.attack.UpdateData(true);

        // The skill is looked up again in case it was not found when Start ran.
        if (_atkSkill == null)
            _atkSkill = FindAttackSkill();

        if (_atkSkill != null) {
            // The same remove, recompute and add cycle is applied to the skill's attack percent.
            _atkSkill.OriginAtkPercent -= _bonusSkillPowerVal.Value;
            _bonusSkillPowerVal.Value = _atkSkill.OriginAtkPercent * _drainCurVal.Value * 0.01f;
            _atkSkill.OriginAtkPercent += _bonusSkillPowerVal.Value;
        }
    }

    public void Set(int skillId, MySecurityInt targetClass, MySecurityInt targetSkillId, MySecurityFloat maxDrainVal, int coolTime, string particleName) {
        BaseSet(skillId, particleName, 5);

        // The range of 15 matches the squared-distance limit of 225 used in PlaySkill.
        _range = 15.0f;
        OriginPercent = new MySecurityFloat(100f);
        _targetClass = targetClass;
        _targetSkillId = targetSkillId;

        _maxDrainVal = maxDrainVal;
        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);

        if (_drainCurVal == null)
            _drainCurVal = new MySecurityFloat(0);
    }

    /// <summary>
    /// Appends the localized description with two numbered placeholders built from valP. With valP
    /// at 3, the format receives 3 and 4 wrapped in braces, and valP ends at 5. The matching
    /// values, the target class name and the current drain total, are added in the same order with
    /// plain param types.
    /// </summary>
    public void Str_Inform(int targetClass, ref MySecurityInt valP, ref System.Text.StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes) {
        informStrSB.Append(string.Format(Localization.Get("@CS_DrainCharac"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
        paramObjs.Add(GameManager.Instance.GetCharacName(targetClass));
        paramObjs.Add(_drainCurVal.Value);
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
    }

    public float DrainCurVal {
        get {
            return _drainCurVal.Value;
        }
    }

    public override void UpdateSkillInformValue() {
        List<InformData> liInformRawData = new List<InformData>();

        // The three entries are the cooldown condition (cooldown divided by 60), the range scaled
        // by 10, and an entry naming Str_Inform, with this type and instance plus the target class
        // id, which supplies the drain text.
        liInformRawData.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60.0f, null, null, null, null }, null, null));
        liInformRawData.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.none, Mathf.RoundToInt(_range * 10), null, null, null, null, null }, null, null));
		liInformRawData.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[] { (int)_targetClass.Value, null, null, null, null }, this.GetType(), this));
        MySecurityInt OUT_informIndex;
        System.Text.StringBuilder OUT_skillInform;
        List<object> OUT_informParams;
        List<Srlz_SkillInform.ParamType> OUT_informParamTypes;

        PlayManager.Instance.GetSkillInformStr(liInformRawData, out OUT_informIndex, out OUT_skillInform, out OUT_informParams, out OUT_informParamTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), OUT_skillInform.ToString(), OUT_informParams.ToArray(), OUT_informParamTypes.ToArray(), Mathf.RoundToInt(_range));
    }
}
