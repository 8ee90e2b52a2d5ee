/*
 * Base for cooldown skills that hit a single target. Hit works out the damage by attack-way type
 * and applies it by damage type. _Hit is a coroutine that waits waitTime seconds and then calls
 * Hit, so a subclass must start it with StartCoroutine. PlaySkill and UpdateSkillInformValue are
 * empty here and are meant to be overridden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TaldaNix;

public class D3_Cooltime_SkillAttack_S : D1_CooltimeSkillAttackBase
{
    protected const string s_Hit = "Hit";

    public override void UpdateSkillInformValue()
    { }

    public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
    { }


    protected IEnumerator _Hit(float waitTime, Character _targetCharac, float criVal, float atkPower, int att)
    {
        // A wait of zero or less still yields once before the hit.
        yield return new WaitForSeconds(waitTime);
        Hit(_targetCharac, criVal, atkPower, att);
    }

    protected void Hit(Character _targetCharac, float criVal, float atkPower, int att)
    {
        float otherPow;
        Hp monHp = _targetCharac.hp;
        // For the HP-percent ways, a boss uses FinalAtkPower as its percent and other monsters use
        // FinalAtkPercent. For example, max HP 10000 at 1.5 passes 150 to GetAtkPowerWithTargetHp.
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
                // Uses the target's total defence, times the original attack percent over 100,
                // times FinalAtkPower. For example, defence 100, percent 50 and power 2 give 100.
                otherPow = GetAtkPowerWithTargetHp(monHp, monHp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
                break;
            default:
                // Adds a flat part to a share of the triggering attack's power. For example, 40 +
                // 300 × 20 × 0.01 = 100.
                otherPow = GetAtkPowerWithTargetHp(monHp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f);
                break;
        }
        // The magical types pass no criVal. The two ignore types set the flag argument to true.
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
