/*
 * During each including attack, hits enemies around the target, the attacked one included, when
 * the skill condition passes, and runs synchronously on the caller's thread. Start subscribes
 * PlaySkill to additionalIncludeAttack. Destroyed unsubscribes it and, unless the character is a
 * ComposeChart type, releases the pooled debuff particle before the base teardown. Set supplies
 * the condition, damage, debuff, area, count and optional hit delay.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Debuf_NoShoot_R_NoActive : D2_DebufSkillAttack_R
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

        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            // The debuff type maps to a debuff id, then to a buff index, which selects the
            // particle name in the shared table.
            string particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(particleName);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        // A failed skill condition ends the call before any effect, damage or debuff.
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
        {
            return;
        }

        // Unity's overloaded equality treats a destroyed component as null, so a removed object
        // does nothing.
        if (this == null)
        {
            return;
        }

        // The fire effect is spawned before the PvP check, so in PvP it appears without dealing
        // damage.
        SetFireObj(targetCharac);

        if (_isPvp)
        {
            return;
        }

        // Only delays above 0.1 wait; with the Set default of 0, the range hit lands at once.
        if (_waitHitTime > 0.1f && this != null)
        {
            // Passing true lets the attacked target be one of the characters hit.
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, true);
        }
        else
        {
            RangeHit(targetCharac, criVal, atkPower, att, true);
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent,
                    string particleName, float range, int count, PosType posType, bool isFixAngle, int timerFrame, MySecurityFloat debuffLevel, float waitHitTime = 0, bool isTargetChild = false)
    {
        BaseSet(skillId, particleName, (int)SkillType.CondAttack);

        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;
        OriginPercent = percent;

        _range = range;
        // Cached square of the range, so range 2 gives 4, for comparison with squared distances.
        _rangePow = range * range;
        _maxCount = count;

        // Only values above 0.1 make PlaySkill take the waiting path.
        _waitHitTime = waitHitTime;
        _isTargetChild = isTargetChild;

        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        OriginDebufLevel = debuffLevel.Value;

        _timerFrame = timerFrame;
        _posType = posType;
        _isFixAngle = isFixAngle;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();

        // 발동 조건
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }));

        // 대상
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }));

        // 정보
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { _debuffType, _timerFrame, FinalDebufLevel, true, null, null, null, null }));
        // The description lists the debuff entry before the damage entry, so GetSkillInformStr
        // numbers its placeholders in that order.
        informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }));

        PlayManager.Instance.GetSkillInformStr(informDatas,
                                               out MySecurityInt valP,
                                               out System.Text.StringBuilder informStrSB,
                                               out List<object> paramObjs,
                                               out List<Srlz_SkillInform.ParamType> paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
