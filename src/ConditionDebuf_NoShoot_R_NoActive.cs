/*
 * Adds a conditional ranged hit and debuff to the owner's attacks by subscribing PlaySkill to the
 * attack component's additionalIncludeAttack event. For each attack, PlaySkill checks the skill
 * condition and then IsFire against the target. It then calls SetFireObj and, outside PvP, applies
 * the condition bonus before hitting the area now or after a wait. Set loads every tuning value
 * into fields declared on the D3_Condition_DebufSA_R base. Destroyed removes the handler and,
 * except on ComposeChart characters, the pooled particle tied to the debuff type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public sealed class ConditionDebuf_NoShoot_R_NoActive : D3_Condition_DebufSA_R
{
    void Start()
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
            // The particle name is found by mapping the debuff type to its debuff id, then to a
            // buff index, then into PlayManager's particle name table.
            string buffPName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(buffPName);
        }

        base.Destroyed(comp, isImmediate);
    }




    /// <summary>
    /// The checks run cheapest-first and return early. A rejected attack spawns nothing and deals
    /// no damage.
    /// </summary>
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
            return;

        if (!IsFire(targetCharac))
            return;

        if (this == null)
            return;

        SetFireObj(targetCharac);

        // In PvP, SetFireObj has already run, but no bonus is computed and no range hit is made.
        if (_isPvp)
            return;

        // This replaces the incoming atkPower, and both hit paths below receive the adjusted
        // value.
        atkPower = GetConditionAtkPower(atkPower, targetCharac);

        // A wait of 0.1 or less counts as no wait, so the hit is immediate.
        if (_waitHitTime > 0.1f && this != null)
        {
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, true);
        }
        else
        {
            RangeHit(targetCharac, criVal, atkPower, att, true);
        }
    }




    /// <summary>
    /// Optional parameters keep their defaults when omitted: no condition bonus, no wait and no
    /// child targeting. The plus percent is stored as a fraction, and count becomes _maxCount,
    /// which the description shows as the target count.
    /// </summary>
    public void Set(int skillId, SkillConditionType skillConditionType,
        DamageType damageType, AtkWayType atkWayType, 
        DebuffType debuffType,
        MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent,
        string particleName,
        float range, int count, PosType posType, bool isFixAngle, int timerFrame, 
        MySecurityFloat debuffLevel,
        DebufConditionType debufCondType, float debufPlusPercent = 0,
        float waitHitTime = 0, bool isTargetChild = false)
    {
        BaseSet(skillId, particleName, 5);

        _debufConditionType = debufCondType;
        _debufPlusPercent = debufPlusPercent * 0.01f;

        _skillConditionType = skillConditionType;

        _damageType = damageType;
        _atkWayType = atkWayType;

        _debuffType = debuffType;

        OriginPercent = percent;


        _range = range;
        _rangePow = range * range;

        _maxCount = count;

        _waitHitTime = waitHitTime;
        _isTargetChild = isTargetChild;

        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _timerFrame = timerFrame;
        OriginDebufLevel = debuffLevel.Value;
        _posType = posType;
        _isFixAngle = isFixAngle;
    }




    /// <summary>
    /// Each InformData contributes one part of the description, and the parts follow the order of
    /// this list.
    /// </summary>
    public override void UpdateSkillInformValue()
    {
        List<InformData> informDataL = new List<InformData>();

        informDataL.Add(new InformData(SkillInformType.FireConditionA, "Str_FireConditionA",
            _debufConditionType, _debufPlusPercent * 100));

        informDataL.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB",
            _skillConditionType, false, FinalPercent.Value));


        informDataL.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }));


        informDataL.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff",
            _debuffType, _timerFrame, FinalDebufLevel, true));

        informDataL.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", 
            _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent));




        MySecurityInt val;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDataL, out val, out informStrSB, out paramObjs, out paramTypes);



        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
