/*
 * Lowers a hit target's bonus defense by 10 on each attack until 200 has been taken from it, and
 * gives the whole amount back when that monster dies. Reductions are tracked per target in an
 * array indexed by _privateIdx. Start hooks PlaySkill to the attack's additionalIncludeAttack and
 * DeadMon to the play manager's monster-death bonus event, and Destroyed unhooks both.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public sealed class AccuReduceDef : D2_SkillAttack_S { //방어구 파괴
	/// <summary>
	/// Total defense taken from each target so far, indexed by its _privateIdx; always a multiple
	/// of 10 between 0 and 200.
	/// </summary>
	private int[] m_reducedDefs;

#region FixedUpdate

	void Start() {
		InitStart();
		if(!GameManager.Instance.isLoadingIngame || m_reducedDefs == null) {
			// Sized 200, so every _privateIdx used as an index here must be below 200. While
			// loading in game the array is created here too, as a load does not restore it.
			m_reducedDefs = new int[200];
			for(int i=0; i < 200; i++) {
				m_reducedDefs[i] = 0;
            }
		}

        if (_attack != null) {
			_attack.additionalIncludeAttack += PlaySkill;
		}
		PlayManager.Instance.ac_cp_monDieBonus += DeadMon;
	}

    public override void Destroyed(Component comp , bool isImmediate) {
        if (_attack != null) {
            _attack.additionalIncludeAttack -= PlaySkill;
        }
		if(PlayManager.Instance != null) {
			PlayManager.Instance.ac_cp_monDieBonus -= DeadMon;
		}
		base.Destroyed(comp, isImmediate);
	}

	private void DeadMon(Character targetCharac) {
		// Returns exactly what was taken, so a target hit 5 times gets 50 back, then zeroes the
		// slot so the amount is not returned twice.
		if(m_reducedDefs[targetCharac._privateIdx] > 0) {
			targetCharac.hp.BonusDef.Value += m_reducedDefs[targetCharac._privateIdx];
			m_reducedDefs[targetCharac._privateIdx] = 0;
		}
	}

	public override void PlaySkill(Character targetCharac , float criVal, float atkPower, int att, bool empty=false) { //부가적 공격 방식
		if(this == null || _isPvp) {
            return;
        }

		// The check runs before adding, so the 20th hit brings the total from 190 to 200 and every
		// later hit is skipped.
		if(m_reducedDefs[targetCharac._privateIdx] < 200) {
			targetCharac.hp.BonusDef.Value -= 10;
			m_reducedDefs[targetCharac._privateIdx] += 10;
		}
    }
#endregion

    #region Set
    public void Set(int skillId) {
		BaseSet(skillId, null, 5);

		StringBuilder informStrSB = new StringBuilder();
		List<object> paramObjs = new List<object>();
		List<Srlz_SkillInform.ParamType> paramTypes = new List<Srlz_SkillInform.ParamType>();
		
		informStrSB.Append("공격시 대상의 방어력을 10씩 감소시킨다. (최대 누적 200)");

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}

	public override void UpdateSkillInformValue() {
		
	}
    #endregion
}
