/*
 * Extends the single-target attack skill D2_SkillAttack_S with helpers that read the target's
 * state for a configured _debufConditionType. IsFire returns whether the skill may go off,
 * checking monRun flags, hp.IsPoision, the Elite type or a defence floor of 120.
 * GetConditionAtkPower returns the attack power raised by _debufPlusPercent when the matching plus
 * state holds.
 */
using UnityEngine;

public abstract class D3_Condition_SkillAttack_S : D2_SkillAttack_S
{
	public DebufConditionType _debufConditionType;
	/// <summary>
	/// Fraction of the incoming power, added once: 0.1 turns 300 into 330.
	/// </summary>
	protected float _debufPlusPercent;
	
	public override void UpdateSkillInformValue()
	{
	}
	
	public override void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
	{

	}
	
	protected bool IsFire (Character targetCharac) {
		switch (_debufConditionType) {
		case DebufConditionType.fireAirbone:
			if (targetCharac.monRun.IsAirbone) {
				return true;
			} else {
				return false;
			}
		case DebufConditionType.fireCantmove:
			if (targetCharac.monRun.IsStunning) {
				return true;
			} else {
				return false;
			}
		case DebufConditionType.firePoision:
			if (targetCharac.hp.IsPoision) {
				return true;
			} else {
				return false;
			}
		case DebufConditionType.fireSlow:
			if (targetCharac.monRun.IsIcing) {
				return true;
			} else {
				return false;
			}
			
		case DebufConditionType.fireElite:
			// Tested with IsContain on the character type rather than a state flag.
			if (targetCharac.IsContain(Character.CharacType.Elite)) {
				return true;
			} else {
				return false;
			}
		case DebufConditionType.fireDef120:
			if (targetCharac.hp.Def.Value >= 120f) {
				return true;
			} else {
				return false;
			}
			
		default:
			break;
		}
		
		// Unlisted types, the plus ones among them, never stop the skill.
		return true;
	}
	
	protected float GetConditionAtkPower (float atkPower_, Character targetCharac) {
		switch (_debufConditionType) {
		case DebufConditionType.plusAirbone:
			if (targetCharac.monRun.IsAirbone) {
				atkPower_ += atkPower_ * _debufPlusPercent;
			}
			break;
		case DebufConditionType.plusCantmove:
			if (targetCharac.monRun.IsStunning) {
				atkPower_ += atkPower_ * _debufPlusPercent;
			}
			break;
		case DebufConditionType.plusPoison:
			if (targetCharac.hp.IsPoision) {
				atkPower_ += atkPower_ * _debufPlusPercent;
			}
			break;
		case DebufConditionType.plusSlow:
			if (targetCharac.monRun.IsIcing) {
				atkPower_ += atkPower_ * _debufPlusPercent;
			}
			break;
		default:
			break;
		}
		
		return atkPower_;
	}
}
