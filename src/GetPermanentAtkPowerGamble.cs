/*
 * Ties base attack power to gambling outside PvP. Each successful gamble adds riseValue, and each
 * soul gamble whose result is below its price takes the same amount away. Both hooks are attached
 * in Start and detached in Destroyed.
 */
using UnityEngine;

public sealed class GetPermanentAtkPowerGamble : D0_SkillBase {
    MySecurityInt _riseValue;

    void Start() {
        InitStart();

        if (_isPvp)
            return;

        PlayManager.Instance.ac_np_TryGamble += GetPower;
        PlayManager.Instance.ac_np_SoulGamble += CollectPower;
    }

    public override void Destroyed(Component comp, bool isImmediate) {
        PlayManager.Instance.ac_np_TryGamble -= GetPower;
        PlayManager.Instance.ac_np_SoulGamble -= CollectPower;

        base.Destroyed(comp, isImmediate);
    }

    void GetPower(int characId, int isSuccess) {
        // Any positive success value counts as a success.
        if(isSuccess > 0)
        {
            _attack.OriAttackPower.Value += _riseValue.Value;
            _attack.UpdateData(true);
        }
    }

    /// <summary>
    /// Returns resultAmount unchanged, so this hook never alters the gamble's outcome.
    /// </summary>
    int CollectPower(int resultAmount, int price)
    {
        if (resultAmount < price)
        {
            _attack.OriAttackPower.Value -= _riseValue.Value;
            _attack.UpdateData(true);
        }

        return resultAmount;
    }

    public void Set(int skillId, MySecurityInt riseValue) {
        BaseSet(skillId);
        _riseValue = riseValue;

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_GetPermanentAtkPowerGamble"), new object[] { riseValue.Value }, new Srlz_SkillInform.ParamType[] { Srlz_SkillInform.ParamType.none }, 0);
    }

    public override void UpdateSkillInformValue()
    {

    }
}
