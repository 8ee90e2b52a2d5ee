/*
 * Adds an attribute-based extra to the character's non-shooting attacks. On start, outside PvP, it
 * subscribes to the additional hook of whichever of the two attack components sits on the same
 * object. The same subscriptions are removed on destruction. Each hit then deals extra magical
 * damage scaled by the strong or the weak amount, chosen by the att value.
 */
using UnityEngine;

public sealed class SkillAttributeAmplify : D0_SkillBase
{
    private float _strongPercentAmount;
    private float _weakPercentAmount;
    private float _amount;

    void Start()
    {
        InitStart();
        if (_isPvp)
            return;

        NoShootAttack_S_NoActive noShootAttack_NoActive;
        if ((noShootAttack_NoActive = GetComponent<NoShootAttack_S_NoActive>()) != null)
            noShootAttack_NoActive.additional += AmplifySkillDamage;

        NoShootAttack_R_Active noShootAttack_Active;
        if ((noShootAttack_Active = GetComponent<NoShootAttack_R_Active>()) != null)
            noShootAttack_Active.additional += AmplifySkillDamage;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {

        if (!_isPvp)
        {
            NoShootAttack_S_NoActive noShootAttack_NoActive;
            if ((noShootAttack_NoActive = GetComponent<NoShootAttack_S_NoActive>()) != null)
                noShootAttack_NoActive.additional -= AmplifySkillDamage;

            NoShootAttack_R_Active noShootAttack_Active;
            if ((noShootAttack_Active = GetComponent<NoShootAttack_R_Active>()) != null)
                noShootAttack_Active.additional -= AmplifySkillDamage;
        }
        base.Destroyed(comp, isImmediate);
    }


    public void AmplifySkillDamage(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        // An att of -1 or 2 adds atkPower times the strong amount, for example 100 * 0.3 = 30. An
        // att of 1 or -2 passes atkPower times the weak amount, negated. Any other att adds
        // nothing.
        if (att == -1 || att == 2)
            targetCharac.hp.GetMagicalDamage(_charac, atkPower * _strongPercentAmount, att);
        else if (att == 1 || att == -2)
            targetCharac.hp.GetMagicalDamage(_charac, -(atkPower * _weakPercentAmount), att);
    }

    public void Set(int skillId, float strongPercentAmount, float weakPercentAmount)
    {
        // Set looks up the character itself if none is assigned yet, then registers this skill
        // with it and keeps the returned index.
        if(_charac == null)
            _charac = GetComponent<Character>();
        if(_charac)
        _myIdx = _charac.AddSkillBase(this);

        _skillId = skillId;
        _strongPercentAmount = strongPercentAmount;
        _weakPercentAmount = weakPercentAmount;
        // The amounts are fractions shown as percentages, so 0.25 appears as 25.
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_SkillAttributeAmplify"), new object[] { strongPercentAmount * 100, weakPercentAmount * 100 }, new Srlz_SkillInform.ParamType[2], 0);
    }

    public override void UpdateSkillInformValue()
    {
        mySkillInform.paramNums[0] = _strongPercentAmount * 100;
        mySkillInform.paramNums[1] = _weakPercentAmount * 100;
    }    
}
