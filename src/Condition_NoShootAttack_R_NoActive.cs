/*
 * Fires an area hit on enemies around the attacked character during each including attack,
 * provided the skill condition and fire check pass. Start subscribes PlaySkill to the Attack
 * component's additionalIncludeAttack event, and Destroyed removes it before the base teardown.
 * Set must supply the condition, damage values, range and count beforehand. PlaySkill filters the
 * call, spawns the fire effect, adjusts power, then delays the range hit or applies it at once.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Condition_NoShootAttack_R_NoActive : D3_Condition_SkillAttack_R
{
    /// <summary>
    /// Passed to both range-hit paths to choose whether the attacked target itself can be among
    /// those hit.
    /// </summary>
    bool _isIncludeTarget = false;
    private void Start()
    {
        base.InitStart();

        if (_attack != null)
        {
            _attack.additionalIncludeAttack += PlaySkill;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalIncludeAttack -= PlaySkill;
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        // The checks run in this order: skill condition, fire check, then whether this component
        // was destroyed. Any failure ends the call with no effect.
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
        {
            return;
        }

        if(IsFire(targetCharac) == false)
        {
            return;
        }

        // Unity's overloaded equality reports a destroyed component as null, so this stops work on
        // an object removed after the event fired.
        if (this == null)
        {
            return;
        }

        SetFireObj(targetCharac);

        // The fire effect is still spawned in PvP, but no damage is dealt on this path.
        if (_isPvp)
        {
            return;
        }

        // Attack power is replaced by the condition-adjusted value before either hit path sees it.
        atkPower = GetConditionAtkPower(atkPower, targetCharac);

        // Only delays above 0.1 take the waiting path; smaller values, including the default 0,
        // hit at once.
        if (_waitHitTime > 0.1f && this != null)
        {
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, _isIncludeTarget);
        }
        else
        {
            RangeHit(targetCharac, criVal, atkPower, att, _isIncludeTarget);
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, bool isIncludeTarget, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent,
                         string particleName, float range, int count, PosType posType, bool isFixAngle, DebufConditionType debufConType, float debufPlusPercent = 0, float waitHitTime = 0, bool isTargetChild = false)
    {
        BaseSet(skillId, particleName, (int)SkillType.CondAttack);

        _debufConditionType = debufConType;
        // Stored as a fraction, so 30 becomes 0.3; the description multiplies it back by 100 to
        // show 30.
        _debufPlusPercent = debufPlusPercent * 0.01f;

        _skillConditionType = skillConditionType;
        _damageType = damageType;
		_isIncludeTarget    = isIncludeTarget;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _range = range;

        // Cached square of the range, so range 3 gives 9, for comparison with squared distances.
        _rangePow = range * range;
        _maxCount = count;

        _posType = posType;
        _isFixAngle = isFixAngle;

        _isTargetChild = isTargetChild;

        _waitHitTime = waitHitTime;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();

        // 발동 조건
        informDatas.Add(new InformData(SkillInformType.FireConditionA, "Str_FireConditionA", new object[] { _debufConditionType, (float)_debufPlusPercent * 100, null, null, null, null }));
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }));

        // 대상
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }));

        // 정보
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }));

        // The ToTarget entry shows the range times ten, rounded, so 2.5 appears as 25, next to the
        // single maximum target count.
        PlayManager.Instance.GetSkillInformStr(informDatas,
                                               out MySecurityInt valP,
                                               out System.Text.StringBuilder informStrSB,
                                               out List<object> paramObjs,
                                               out List<Srlz_SkillInform.ParamType> paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
