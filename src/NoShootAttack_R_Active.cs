/*
 * Deals area damage after the character's attack without firing a projectile. PlaySkill runs on
 * the attack's additionalAfterAttack event, starts the attack motion and queues SubThread on the
 * thread pool. SubThread waits for the attack timer and shows the fire effect. Then, outside PvP,
 * it applies RangeHit around the target, delayed when a wait time is set. Set stores the range,
 * count, placement and wait time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public sealed class NoShootAttack_R_Active : D2_SkillAttack_R
{
    public FixedUpdateBase.AdditionalCallback additional;

    void Start()
    {
        base.InitStart();
        if (_attack != null)
            _attack.additionalAfterAttack += PlaySkill; //스킬 구현 방식
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalAfterAttack -= PlaySkill; //스킬 구현 방식 
        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
            return;

        if ((this == null))
            return;

        _attack.PlayAttackMotion();

        // The four arguments are boxed in this order and unpacked by index in SubThread, so both
        // sides must change together.
        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
    }

    void SubThread(object args)
    {
        object[] arr_args = args as object[];
        Character targetCharac = arr_args[0] as Character;
        float criVal = (float)arr_args[1];
        float atkPower = (float)arr_args[2];
        int attribute = (int)arr_args[3];

        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);
        SetFireObj(targetCharac);

        // PvP shows only the effect; no damage follows.
        if(_isPvp)
            return;

        // This call always passes true as the last RangeHit argument. A wait above 0.1, such as
        // 0.3, routes through WaitAndRangeHit.
        if (_waitHitTime > 0.1f && this != null)
            WaitAndRangeHit(targetCharac, criVal, atkPower, attribute, true);
        else
            RangeHit(targetCharac, criVal, atkPower, attribute, true);
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType,
        MySecurityFloat percent,
        MySecurityFloat atkPower, MySecurityFloat atkPercent, 
        string particleName,
        float range, int count, PosType posType, bool isFixAngle = true, float waitHitTime = 0f)
    {
        this.BaseSet(skillId, particleName, 5);
        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginPercent = percent;

        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _range = range;
        // A range of 3 stores 9 as the squared range.
        _rangePow = range * range;
        _maxCount = count;

        _posType = posType;
        _isFixAngle = isFixAngle;
        // waitHitTime defaults to 0, so unless one is given, the hit follows the pause with no
        // extra wait.
        _waitHitTime = waitHitTime;
    }

    public override void UpdateSkillInformValue()
    {
        var skillInform = new System.Collections.Generic.List<InformData>();

        skillInform.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
        // The range appears times ten and rounded, so 1.2 becomes 12, with the target count as an
        // extra value.
        skillInform.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.targetTeam, Mathf.RoundToInt(_range * 10f), new int[] { _maxCount }));
        skillInform.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent));

        MySecurityInt formIdx;
        System.Text.StringBuilder informStr;
        System.Collections.Generic.List<object> informValues;
        System.Collections.Generic.List<Srlz_SkillInform.ParamType> informParam;

        PlayManager.Instance.GetSkillInformStr(skillInform, out formIdx, out informStr, out informValues, out informParam);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStr.ToString(), informValues.ToArray(), informParam.ToArray());
    }
}
