/*
 * Deals an extra single-target hit to the attacked character during each including attack,
 * provided the skill condition and fire check pass. Start subscribes PlaySkill to the Attack
 * component's additionalIncludeAttack event, and Destroyed removes it before the base teardown.
 * Set fills in the condition, damage and effect settings first. PlaySkill filters the call, spawns
 * the fire effect, adjusts attack power by the condition, then hits now or after a wait.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Condition_NoShootAttack_S_NoActive : D3_Condition_SkillAttack_S
{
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
        // The checks run in this order: skill condition, fire check, then destroyed state. Any
        // failure ends the call before the effect or damage.
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
        {
            return;
        }

        if (IsFire(targetCharac) == false)
        {
            return;
        }

        // Unity's overloaded equality treats a destroyed component as null, so work stops if this
        // object was removed after the event fired.
        if (this == null)
        {
            return;
        }

        SetFireObj(targetCharac);

        // In PvP only the fire effect appears; no damage is dealt here.
        if (_isPvp)
        {
            return;
        }

        // The incoming attack power is swapped for the condition-adjusted value before either hit
        // path uses it.
        atkPower = GetConditionAtkPower(atkPower, targetCharac);

        // Only delays above 0.1 wait; the default 0 gives an immediate hit.
        if (_waitHitTime > 0.1f && this != null)
        {
            WaitAndHit(targetCharac, criVal, atkPower, att);
        }
        else
        {
            Hit(targetCharac, criVal, atkPower, att);
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent,
                         string particleName, PosType posType, bool isFixAngle, DebufConditionType debufConType, float debufPlusPercent = 0, float waitHitTime = 0, bool isTargetChild = false)
    {
        BaseSet(skillId, particleName, (int)SkillType.CondAttack);

        _debufConditionType = debufConType;
        // Stored as a fraction, so 30 becomes 0.3.
        _debufPlusPercent = debufPlusPercent * 0.01f;

        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _posType = posType;
        _isFixAngle = isFixAngle;

        _isTargetChild = isTargetChild;

        // With the default of 0, PlaySkill always takes the immediate Hit path.
        _waitHitTime = waitHitTime;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();

        // 발동 조건
        informDatas.Add(new InformData(SkillInformType.FireConditionA, "Str_FireConditionA", new object[] { _debufConditionType, _debufPlusPercent, null, null, null, null }));
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }));

        // 대상
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.target, 0, null, null, null, null, null }));

        // 정보
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }));

        // The ToTarget entry names the attacked character with range 0, because this skill hits
        // only that one target.
        PlayManager.Instance.GetSkillInformStr(informDatas,
                                               out MySecurityInt valP,
                                               out System.Text.StringBuilder informStrSB,
                                               out List<object> paramObjs,
                                               out List<Srlz_SkillInform.ParamType> paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
