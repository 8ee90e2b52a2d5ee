/*
 * Each kill by the owner permanently adds riseValue to its base attack power and refreshes the
 * attack data. The kill hook is added in Start and removed in Destroyed.
 */
using UnityEngine;

public sealed class GetPermanentAtkPower : D0_SkillBase {
    MySecurityInt _riseValue;

    void Start() {
        InitStart();

        _charac.additionalKill += KillMon;
    }

    public override void Destroyed(Component comp, bool isImmediate) {
        _charac.additionalKill -= KillMon;

        base.Destroyed(comp, isImmediate);
    }

    void KillMon(int monId) {
        _attack.OriAttackPower.Value += _riseValue.Value;
        _attack.UpdateData(true);
    }

    public void Set(int skillId, MySecurityInt riseValue) {
        BaseSet(skillId);
        _riseValue = riseValue;

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_GetPermanentAtkPower"), new object[] { riseValue.Value }, new Srlz_SkillInform.ParamType[] { Srlz_SkillInform.ParamType.none }, 0);
    }

    public override void UpdateSkillInformValue()
    {

    }
}
