/*
 * Grants story rewards and a dark-soul payout when its character dies, through Die, which Start
 * hooks onto the character's hp.additionalDie for non-PvP characters. Set stores the payout and
 * registers the character's surroundings as used in the story zone. When disabled during a started
 * PvP match, it fires a combo skill picked from EventManager's stoneRan and shows a notice about
 * it.
 */
using UnityEngine;

public sealed class GiveStoryRewardsWhenDie : MonoBehaviour {

    // F i e l d s
    // --------------------------
    private int           _amount;
    private Character     _charac;

	// P e r s i s t e n t  ------------------------------------------------
    void Awake() {
        _charac = GetComponent<Character>();
    }

    void Start() {
		if (!_charac.IsContain(Character.CharacType.Pvp)) {
        	_charac.hp.additionalDie += Die;
		}
    }

    void OnEnable() {
    }

    void OnDisable() {
		if (DefineManager.IsPvp && EventManager.Instance != null && Singleton<PvpSkillManager>.Instance != null && PlayManager.Instance != null && PlayManager.Instance.isGameStart) {
			int id = PvpHeader.Skill.AboutCombo.GetSkillId(EventManager.Instance.stoneRan);
			Singleton<PvpSkillManager>.Instance.FireComboSkill(id);
			Singleton<DisplayManager>.Instance.DisplayNotice("[ff00ff]- 석상 처치 스킬 발현 -\n[00ff00]" + 
					Singleton<PvpSkillManager>.Instance.GetSendSkillInform(id), 90);
		}
    }

    // P u b l i c  ------------------------------------------------
    private void Die(Character charac) {
        // Replaces the cached character with the one that died before its position is used for the
        // jewel.
        _charac = charac;
        if (PlayManager.Instance.isGameStart) {
            EventManager.Instance.GetStoryReward(charac.id);
            int jewel = _amount;
            if (jewel > 0) {
                PlayManager.Instance.AddDarkSoul(jewel);
                ObjBase jewelObj = BaseObjPoolManager.Pop("jewel");
                if (jewelObj != null) {
                    jewelObj.pos = _charac.myPos + new Vector2(0f, _charac.height);
                    jewelObj.GetComp<CoinAnimation>("CoinAnimation").Number(jewel);
                }
            }
        }
    }

    public void Set(int price) {
        _amount = price;
		if (_charac != null) {
			// The radius is 2.5 times the character's size, for example 5 for size 2; this step is
			// skipped when Awake has not yet cached the character.
			PlayManager.Instance.PushUsingPosSurround(Location.storyZone, _charac.tf.position, _charac.mySize * 2.5f, true);
		}
    }

    public void PopPosition() {
    }
    
}
