/*
 * Deals area damage around the struck target when the attack hook fires and the skill condition
 * passes. PlaySkill sets the fire effect, then, outside PvP, deals the damage either after a wait
 * or at once. Set fills the range, count, damage and position fields that these calls and the
 * skill text rely on.
 */
using System.Collections.Generic;

using System.Text;

using UnityEngine;




public sealed class NoShoot_MultiAttack : D2_SkillAttack_R
{
    void Start()
    {
        InitStart();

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
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
        {
            return;
        }

        if (this == null)
        {
            return;
        }

        SetFireObj(targetCharac);
        
        // In PvP only the fire effect is set; no damage is dealt here.
        if (_isPvp)
        {
            return;
        }

        // Waits longer than 0.1 seconds go through the delayed hit; shorter ones hit immediately.
        if (_waitHitTime > 0.1f && this != null)
        {
            WaitAndRangeHit(targetCharac, criVal, atkPower, att);
        }
        else
        {
            RangeHit(targetCharac, criVal, atkPower, att);
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int maxMultiCount, PosType posType, bool isFixAngle = true)
    {
        BaseSet(skillId, particleName);

        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        // Both the squared range and the plain range are kept.
        _rangePow = range * range;
        _range = range;
        // Stores one less than the total; UpdateSkillInformValue adds it back, so 3 is stored as 2
        // and shown as 3.
        _maxCount = maxMultiCount - 1;

        _posType = posType;
        _isFixAngle = isFixAngle;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> list = new List<InformData>();

        list.Add(new InformData(
            SkillInformType.FireConditionB,
            "Str_FireConditionB",
            new object[] { _skillConditionType, false, FinalPercent.Value }));

        // The range is shown times ten and rounded, so 2.5 becomes 25.
        list.Add(new InformData(
            SkillInformType.ToTarget,
            "Str_ToTarget",
            new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount + 1 } }));

        list.Add(new InformData(
            SkillInformType.InformB,
            "Str_GiveDamage",
            new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent }));

        MySecurityInt valP;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
