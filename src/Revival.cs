/*
 * Skill with no active behaviour: Set only registers it through BaseSet and fixes its displayed
 * description text, and the inform update does nothing.
 */
using UnityEngine;

public sealed class Revival : D0_SkillBase
{
    private MySecurityFloat _sellPercentVal;

    void Start()
	{
        InitStart();
	}

    public void Set(int skillId, int targetId, MySecurityFloat sellPercent_100)
    {
        BaseSet(skillId, null, 5);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), "네피림은 다른 네피림으로 다시 태어날 수 있다.", new object[] { }, new Srlz_SkillInform.ParamType[] { }, 0);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
