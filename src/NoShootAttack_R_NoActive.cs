/*
 * Deals area damage during the character's attack, without a projectile or a separate thread.
 * Start hooks PlaySkill into additionalIncludeAttack and Destroyed unhooks it. PlaySkill checks
 * the fire condition, shows the fire effect and, outside PvP, applies RangeHit at once or after
 * the wait time. Set stores the flag passed on as RangeHit's last argument, along with the range,
 * count and placement.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class NoShootAttack_R_NoActive : D2_SkillAttack_R
{
    void Start()
    {
        base.InitStart();
        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill; //스킬 구현 방식
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill; //스킬 구현 방식 
        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
            return;

        // Unity reports a destroyed component as null, so a late event call stops here.
        if ((this == null))
            return;

        SetFireObj(targetCharac);

        // In PvP the effect shows but no damage is dealt.
        if(_isPvp)
            return;

        // The stored _isIncludeTarget flag goes to either hit path. A wait of 0.1 or less,
        // including the default 0, hits at once.
        if (_waitHitTime > 0.1f && this != null)
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, _isIncludeTarget);
        else
            RangeHit(targetCharac, criVal, atkPower, att, _isIncludeTarget);
    }

    /// <summary>
    /// This is assigned only by Set, so it stays false until Set is called.
    /// </summary>
    bool _isIncludeTarget;
    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, bool isIncludeTarget, AtkWayType atkWayType,
        MySecurityFloat percent,
        MySecurityFloat atkPower, MySecurityFloat atkPercent, 
        string particleName,
        float range, int count, PosType posType, bool isFixAngle = true, float waitHitTime = 0f, bool isTargetChild = false)
    {
        this.BaseSet(skillId, particleName, 5);
        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _isIncludeTarget = isIncludeTarget;
        _atkWayType = atkWayType;
        OriginPercent = percent;

        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _range = range;
        _rangePow = range * range;
        _maxCount = count;

        _posType = posType;
        _isFixAngle = isFixAngle;
        // isTargetChild is optional and is stored as false unless one is given.
        _isTargetChild = isTargetChild;

        _waitHitTime = waitHitTime;
    }

    public override void UpdateSkillInformValue()
    {
        var skillInform = new System.Collections.Generic.List<InformData>();

        skillInform.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
        skillInform.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.targetTeam, Mathf.RoundToInt(_range * 10f), new int[] { _maxCount }));
        skillInform.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent));

        MySecurityInt formIdx;
        System.Text.StringBuilder informStr;
        System.Collections.Generic.List<object> informValues;
        System.Collections.Generic.List<Srlz_SkillInform.ParamType> informParam;

        // This call adds 0 and _isFixCondition as extra arguments to GetSkillInformStr.
        PlayManager.Instance.GetSkillInformStr(skillInform, out formIdx, out informStr, out informValues, out informParam, 0, _isFixCondition);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStr.ToString(), informValues.ToArray(), informParam.ToArray());
    }
}
