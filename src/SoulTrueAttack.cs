/*
 * Attack add-on that runs whenever the character's attack fires and the skill condition passes. It
 * shows the fire object and, outside PvP, deals true damage to up to 30 enemies around a point.
 * That point is the character or the struck target, depending on _posType, and the area is an
 * ellipse squashed vertically. Each target's damage comes from the attack way type, using soul, HP
 * or defence, and is capped at _maxDamage. Str_GiveDamage supplies the fixed-damage sentence for
 * the description.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public sealed class SoulTrueAttack : D1_SkillAttackBase
{
    private float _soulDamPercent;
    private float _rangePow;
    /// <summary>
    /// Range squared, so the hit test can compare squared distances without a square root.
    /// </summary>
    private float _range;

    private MySecurityFloat _maxDamage;

    void Start()
    {
        base.InitStart();
        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;
        base.Destroyed(comp, isImmediate);
    }
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
            return;
        if (this == null)
            return;

        SetFireObj(targetCharac);

        if (_isPvp)
            return;

        RangeHit(targetCharac, atkPower);
    }

    private void RangeHit(Character _targetCharac, float atkPower)
    {
        List<Character> monList = _charac.enemyDtr.monList;
        _tempTargets.Clear();

        Vector2 targetPos;
        if (_posType == PosType.myFloorFromMe)
            targetPos = _charac.myPos;
        else
            targetPos = _targetCharac.myPos;

        int count = 0;
        // At most 30 enemies are collected, in monList order.
        int maxCount = 30;

        float rangePow = _rangePow;
        // The percent part of the incoming attack, for example 200 at FinalAtkPercent 50 adds 100;
        // only the default branch uses it.
        float deltaAtkPower = atkPower * FinalAtkPercent * 0.01f;

        try
        {
            for (int i = 0; i < monList.Count; i++)
            {
                Character targetInRange = monList[i];
                Vector2 monPos = targetInRange.myPos;
                Vector2 diff = monPos - targetPos;
                // Doubling the vertical offset halves the vertical reach. With range 10, an enemy
                // 6 units straight up counts as 12 and is missed, while one 6 units sideways
                // counts as 6 and is hit.
                diff.y *= 2f;
                if (diff.x * diff.x + diff.y * diff.y < rangePow)
                {
                    _tempTargets.Add(targetInRange);
                    
                    count++;
                    if (count >= maxCount)
                        break;
                }
            }
        }
        catch (Exception er)
        {
            // An exception stops the scan, but the enemies already collected are still damaged.
            Debug.Log("D2_SA_R Error = " + er);
        }

        for (int i = 0; i < _tempTargets.Count; i++)
        {
            float totalAtkPower;
            Hp targetHp = _tempTargets[i].hp;

            switch (_atkWayType)
            {
                // For bosses, the HP-percent cases use FinalAtkPower as the percent instead of
                // FinalAtkPercent. For example, CurHp 50000 at 2 gives 1000 before adjustment.
                case AtkWayType.curHpPercent:
                    if (targetHp.isBoss)
                        totalAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.CurHp * 0.01f * FinalAtkPower);
                    else
                        totalAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.CurHp * 0.01f * FinalAtkPercent);
                    break;
                case AtkWayType.maxHpPercent:
                    if (targetHp.isBoss)
                        totalAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.HP * 0.01f * FinalAtkPower);
                    else
                        totalAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.HP * 0.01f * FinalAtkPercent);
                    break;
                case AtkWayType.defPercent:
                    // Defence-based damage is total defence times the original attack percent
                    // times FinalAtkPower, scaled by 0.01.
                    totalAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
                    break;
                default:
                    // Flat power plus the percent part plus current soul times _soulDamPercent,
                    // for example 100 + 50 + 1000 * 0.5 = 650 before GetAtkPowerWithTargetHp.
                    totalAtkPower = GetAtkPowerWithTargetHp(targetHp, FinalAtkPower + deltaAtkPower + PlayManager.Instance.Soul * _soulDamPercent);
                    break;
            }
            // The cap applies after every branch, so no single hit exceeds maxDam.
            if (totalAtkPower > _maxDamage.Value)
                totalAtkPower = _maxDamage.Value;
            targetHp.GetTrueDamage(_charac, totalAtkPower, true);
        }
    }

    public void Set(int skillId, 
        float maxDam,
        SkillConditionType skillConditionType,
        AtkWayType atkWayType, 
        MySecurityFloat percent,
        MySecurityFloat atkPower,
        MySecurityFloat atkPercent,
        float soulDamPercent, 
        string particleName,
        float range,
        PosType posType,
        bool isFixAngle, bool isTargetChild = false)
    {
        BaseSet(skillId, particleName, 5);

        _maxDamage = new MySecurityFloat(maxDam);

        _skillConditionType = skillConditionType;

        _soulDamPercent = soulDamPercent;

        _atkWayType = atkWayType;

        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _range = range;
        _rangePow = range * range;

        _posType = posType;
        _isFixAngle = isFixAngle;
        _isTargetChild = isTargetChild;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> inform = new List<InformData>();
        inform.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }));

        // The range is shown times ten and rounded, with 30 given as the target cap.
        inform.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10f), new int[] { 30 }, null, null, null, null }));


        inform.Add(new InformData(SkillInformType.Etc, "Str_GiveDamage", new object[] { _atkWayType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, GetType(), this));

        MySecurityInt pd;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(inform, out pd, out informStrSB, out paramObjs, out paramTypes, 0);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }


    public void Str_GiveDamage(AtkWayType atkWayType, float atkPower, float atkPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        // Only AtkWayType.fix appends text here; other way types add nothing.
        switch (atkWayType)
        {
            case AtkWayType.fix:

                // The braces go in as format arguments around the running parameter index, which
                // valP advances. The cap is shown divided by 10000 and rounded, and atkPower is
                // added as the matching parameter.
                informStrSB.Append(string.Format(Localization.Get("@FixDamageType_SoulTrue"), "{", valP.Value++, Mathf.RoundToInt(_soulDamPercent), "}", Mathf.RoundToInt(_maxDamage.Value / 10000f)));

                paramObjs.Add(atkPower);
                paramTypes.Add(Srlz_SkillInform.ParamType.fixMagicAtk);
                break;
        }
    }
}
