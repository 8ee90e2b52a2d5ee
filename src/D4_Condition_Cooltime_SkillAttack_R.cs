/*
 * Abstract base that adds debuff conditions to range cooldown skills. IsFire blocks the skill
 * unless a "fire" condition holds on the target. GetConditionAtkPower raises the power when a
 * "plus" condition holds. Each condition value is handled by only one of the two methods, so a
 * fire condition never boosts and a plus condition never blocks. Subclasses store
 * _debufPlusPercent as a fraction.
 */
using UnityEngine;
using TaldaNix;

public abstract class D4_Condition_Cooltime_SkillAttack_R : D3_Cooltime_SkillAttack_R
{
    public DebufConditionType _debufConditionType;
    protected float _debufPlusPercent;

    public override void UpdateSkillInformValue()
    { }

    public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
    { }


    protected bool IsFire(Character targetCharac)
    {
        // Any value not listed here, including every plus condition, lets the skill fire.
        switch (_debufConditionType)
        {
            case DebufConditionType.fireAirbone:
                if (!targetCharac.monRun.IsAirbone) return false;
                break;
            case DebufConditionType.fireCantmove:
                if (!targetCharac.monRun.IsStunning) return false;
                break;
            case DebufConditionType.firePoision:
                if (!targetCharac.hp.IsPoision) return false;
                break;
            case DebufConditionType.fireSlow:
                if (!targetCharac.monRun.IsIcing) return false;
                break;
            case DebufConditionType.fireElite:
                if (!targetCharac.IsContain(Character.CharacType.Elite)) return false;
                break;
            case DebufConditionType.fireDef120:
                // The skill fires only when the target's defence is at least 120.
                if (targetCharac.hp.Def.Value < 120) return false;
                break;
            default:
                break;
        }
        return true;
    }

    protected float GetConditionAtkPower(float atkPower_, Character targetCharac)
    {
        // The power grows by the stored fraction. For example, 0.3 on a power of 100 gives 130,
        // and an unmatched condition returns the power unchanged.
        switch (_debufConditionType)
        {
            case DebufConditionType.plusAirbone:
                if (targetCharac.monRun.IsAirbone) atkPower_ += atkPower_ * _debufPlusPercent;
                break;
            case DebufConditionType.plusCantmove:
                if (targetCharac.monRun.IsStunning) atkPower_ += atkPower_ * _debufPlusPercent;
                break;
            case DebufConditionType.plusPoison:
                if (targetCharac.hp.IsPoision)atkPower_ += atkPower_ * _debufPlusPercent;
                break;
            case DebufConditionType.plusSlow:
                if (targetCharac.monRun.IsIcing) atkPower_ += atkPower_ * _debufPlusPercent;
                break;
            default:
                break;
        }
        return atkPower_;
    }
}
