/*
 * A passive skill that only registers itself and stores a fixed description text through Set;
 * nothing here changes attack speed itself.
 */
using UnityEngine;

public sealed class FixAtkRate : D0_SkillBase {
	void Start() {
		InitStart();
	}

	public override void Destroyed (Component comp, bool isImmediate)
	{
		base.Destroyed (comp, isImmediate);
	}

	public void Set(int skillId){
		BaseSet (skillId);

        mySkillInform = new Srlz_SkillInform (GameManager.Instance.GetSkillName (skillId), "알바트로스는 공격속도가 초당 1번으로 고정됩니다.", new object[]{ }, new Srlz_SkillInform.ParamType[]{ }, 0);
	}

    public override void UpdateSkillInformValue()
    {

    }
}
