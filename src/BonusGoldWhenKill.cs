/*
 * Adds a percentage to the play manager's shared soul bonus while this skill exists and removes it
 * again when the skill is destroyed. Set stores the fraction, Start adds it and Destroyed
 * subtracts it, so Set must run before Start. Both sides use the same ComposeChart and PvP test,
 * so every addition has a matching subtraction.
 */
using UnityEngine;

public sealed class BonusGoldWhenKill : D0_SkillBase
{
    const string s_MonBoss = "monBoss";
    const string s_Mon = "mon";

    private float _percentAmount;

    void Start()
    {
        InitStart();
        if (_charac != null && !_charac.IsContain(Character.CharacType.ComposeChart) && !_isPvp)
        {
            PlayManager.Instance.item_soulBonusPercent += _percentAmount;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_charac != null && !_charac.IsContain(Character.CharacType.ComposeChart) && !_isPvp)
        {
            PlayManager.Instance.item_soulBonusPercent -= _percentAmount;
        }
        base.Destroyed(comp, isImmediate);
    }

    public void Set(int skillId,int percentAmount)
    {
        BaseSet(skillId, null, 5);
        // The whole-number percent is stored as a fraction, so 15 becomes 0.15.
        _percentAmount = percentAmount * 0.01f;
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_BonusGoldWhenKill"), new object[] { percentAmount }, new Srlz_SkillInform.ParamType[1]);
    }

    public override void UpdateSkillInformValue()
    { }
}
