/*
 * Base for cooldown skills that damage enemies inside an ellipse around a point. RangeHit gathers
 * up to _maxCount monsters from the enemy detector's list into _tempTargets, then works out damage
 * for each by attack-way type and applies it by damage type. WaitAndRangeHit defers the same hit
 * by packing its arguments and queuing SubThread on the thread pool. SubThread waits _waitHitTime
 * through PlayManager and then calls RangeHit on that worker thread. Subclasses supply the range
 * fields and PlaySkill.
 */
using UnityEngine;
using System.Collections.Generic;
using TaldaNix;
using System.Threading;

public class D3_Cooltime_SkillAttack_R : D1_CooltimeSkillAttackBase
{
    /// <summary>
    /// The squared radius, compared against squared distances in RangeHit.
    /// </summary>
    protected float _rangePow;
    protected float _range;
    protected int _maxCount;



    public override void UpdateSkillInformValue()
    { }

    public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
    { }

    protected void WaitAndRangeHit(Character targetCharac, float criVal, float atkPower, int att, bool isIncludeTarget = true)
    {
        // The element order here must match the unpacking order in SubThread.
        object[] objs = { targetCharac, criVal, atkPower,att,isIncludeTarget };
        ThreadPool.QueueUserWorkItem(SubThread, objs);
    }
    void SubThread(object args)
    {
        object[] objs = args as object[];
        Character targetCharac = objs[0] as Character;
        // Unboxing needs the exact boxed type, so these casts rely on the array holding float,
        // float, int and bool in that order.
        float criVal = (float)objs[1];
        float atkPower = (float)objs[2];
        int att = (int)objs[3];
        bool isIncludeTarget = (bool)objs[4];
        if (PlayManager.Instance != null)
        {
            // If no PlayManager exists, the hit goes ahead without any wait.
            PlayManager.Instance.PauseThread(_waitHitTime);
        }
        RangeHit(targetCharac, criVal, atkPower, att, isIncludeTarget);
    }

    protected void RangeHit(Character _targetCharac, float criVal, float atkPower, int att, bool _isIncludeTarget = true)
    {
        List<Character> monList = _charac.enemyDtr.monList;
        _tempTargets.Clear();
        Vector2 standardPos;
        // myFloorFromMe centres the area on the caster. Every other position type centres it on
        // the target.
        if (_posType == PosType.myFloorFromMe)
        {
            standardPos = _charac.myPos;
        }
        else
        {
            standardPos = _targetCharac.myPos;
        }
        int tempCount = 0;
        int maxCount = _maxCount;
        float atkPowF = _rangePow;

        // The percent share of the triggering attack's power is computed once and used for every
        // target.
        float plusPow = atkPower * FinalAtkPercent * 0.01f;
        try
        {
            for (int n = 0; n < monList.Count; ++n)
            {
                if (!_isIncludeTarget && monList[n] == _targetCharac) continue;

                Character charac = monList[n];
                Vector2 curPos = charac.myPos;
                Vector2 pPow = curPos - standardPos;
                // Doubling y makes the area an ellipse half as tall as it is wide. With a squared
                // radius of 4, a monster 1 across and 0.8 up gives 1 + 2.56 = 3.56, which is
                // inside.
                pPow.y *= 2f;
                if (pPow.x * pPow.x + pPow.y * pPow.y < atkPowF)
                {
                    _tempTargets.Add(charac);
                    ++tempCount;
                    // Targets are taken in list order, not by distance. With a maximum of 3 and
                    // five monsters in range, the first three in the list are hit.
                    if (tempCount >= maxCount) break;
                }
            }
        }
        catch (System.Exception e)
        {
            // An exception during the scan is logged, and any targets already gathered are still
            // damaged below.
            Debug.Log("D3_C_SA_R Error = " + e);
        }
        for (int n = 0; n < _tempTargets.Count; ++n)
        {
            float otherPow;
            Hp monHp = _tempTargets[n].hp;
            // For the HP-percent ways, a boss uses FinalAtkPower as its percent and other monsters
            // use FinalAtkPercent. The default way adds the flat power to plusPow.
            switch (_atkWayType)
            {
                case AtkWayType.curHpPercent:
                    {
                        if (monHp.isBoss)
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.CurHp * 0.01f * FinalAtkPower);
                        }
                        else
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.CurHp * 0.01f * FinalAtkPercent);
                        }
                    }
                    break;
                case AtkWayType.maxHpPercent:
                    {
                        if (monHp.isBoss)
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.HP * 0.01f * FinalAtkPower);
                        }
                        else
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.HP * 0.01f * FinalAtkPercent);
                        }
                    }
                    break;
                case AtkWayType.defPercent:
                    otherPow = GetAtkPowerWithTargetHp(monHp, monHp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
                    break;
                default:
                    otherPow = GetAtkPowerWithTargetHp(monHp, FinalAtkPower + plusPow);
                    break;
            }
            // The ignore types pass true in the flag position. Only the physical types forward
            // criVal.
            switch (_damageType)
            {
                case DamageType.magical:
                    monHp.GetMagicalDamage(_charac, otherPow, att, false, false);
                    break;
                case DamageType.ignoreMagical:
                    monHp.GetMagicalDamage(_charac, otherPow, att, true, false);
                    break;
                case DamageType.ignorePhysical:
                    monHp.GetDamage(_charac, otherPow, att, criVal, true, false);
                    break;
                default:
                    monHp.GetDamage(_charac, otherPow, att, criVal, false, false);
                    break;
            }
        }
    }
}
