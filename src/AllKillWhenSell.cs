/*
 * When the owning character is sold, kills every non-boss, non-event monster its enemy detector
 * lists, one every 0.04 seconds. Start registers Endure on the play manager's sell event outside
 * PvP, and Destroyed removes it. The kill loop runs as a coroutine on PlayManager rather than on
 * this component.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Collections;

public sealed class AllKillWhenSell : D0_SkillBase { //팔리면 모조리 도륙낸다.

    #region FixedUpdate

    void Start() {
        InitStart();

		if(_isPvp) {
			return;
		}

		PlayManager.Instance.fc_np_characSellBonus += Endure;
	}

	public override void Destroyed(Component comp, bool isImmediate) {
		if(!_isPvp) {
			PlayManager.Instance.fc_np_characSellBonus -= Endure;
		}
		base.Destroyed(comp, isImmediate);
	}

	private bool Endure(Character charac, bool isJustDelete) {
		// Plain deletions and sales of other characters start nothing; every path returns true,
		// whether or not the kill is started.
		if(isJustDelete || charac != _charac) {
			return true;
		}

		if(PlayManager.Instance != null) {
			PlayManager.Instance.StartCoroutine(_AllKill());
		}

		return true;
	}

	private IEnumerator _AllKill() {
		List<Character> mons = _charac.enemyDtr.monList;
		// Targets are collected before any waiting, so the staggered loop walks this fixed list
		// rather than monList.
		List<Character> myMons = new List<Character>();
		try {
			for(int i=0; i < mons.Count; i++) {
				if(mons[i] != null && !mons[i].IsContainLeastOne(Character.CharacType.Boss | Character.CharacType.Event)) {
					myMons.Add(mons[i]);
				}
			}
		} catch(System.Exception ex) {
			System.Exception e = ex;
			Debug.Log("AllKillWhenSell Error = " + e);
		}

		for(int i=0; i < myMons.Count; i++) {
			yield return new WaitForSeconds(0.04f);
			// Magic damage of 777 times the target's current HP, with the last flag true as in the
			// ignoreMagical damage case elsewhere.
			myMons[i].hp.GetMagicalDamage(null, myMons[i].hp.HP * 777.0f, 10, true);
		}
    }
#endregion

    #region Set
    public void Set(int skillId, string particleName) {
        BaseSet(skillId, null, 5);

        StringBuilder informStrSB = new StringBuilder();
        List<object> paramObjs = new List<object>();
        List<Srlz_SkillInform.ParamType> paramTypes = new List<Srlz_SkillInform.ParamType>();
		
		informStrSB.Append(Localization.Get("@CS_AllKillWhenSell"));

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }

    public override void UpdateSkillInformValue() {
        
    }
    #endregion
}
