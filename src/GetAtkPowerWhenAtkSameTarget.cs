/*
 * Rewards hitting the same target repeatedly: each consecutive hit raises a stack up to a maximum,
 * and the bonus attack power equals the base attack times the up percent times the stack. Only the
 * change from the last applied bonus is added, so BonusAttackPower always holds exactly one
 * current bonus, which Destroyed removes.
 */
using UnityEngine;

public sealed class GetAtkPowerWhenAtkSameTarget : D2_SkillAttack_S {
    private Character _preTargetCharac;
    private MySecurityInt _sameCount;

    private MySecurityInt _maxCount;
    private MySecurityFloat _upPercent;
    private float _preBonusAtkPower;

    void Awake() {
        base.Awake();

        _sameCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
    }

    // Use this for initialization
    void Start() {
        base.InitStart();

        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill;
    }

    public override void Destroyed(Component comp, bool isImmediate) {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;

        base.Destroyed(comp, isImmediate);

        // Removes the last bonus that was applied.
        _charac.attack.BonusAttackPower += -_preBonusAtkPower;
    }

    /* Override로 이벤트 호출 */
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false) {
        // Repeat hits raise the stack up to _maxCount. Switching targets resets it to 0, so the
        // first hit on any target gives no bonus.
        if (_preTargetCharac == targetCharac) {
            _sameCount.Value++;

            if (_sameCount.Value > _maxCount.Value)
                _sameCount.Value = _maxCount.Value;
        } else {
            _sameCount.Value = 0;
        }

        float nextBonus = (_charac.attack.OriAttackPower.Value * 0.01f * _upPercent.Value * (float)_sameCount.Value);

        _preTargetCharac = targetCharac;

        // Only the difference is applied. For example, a base of 1000 at 5 percent with a stack of
        // 3 gives 150; a target switch then subtracts 150.
        _charac.attack.BonusAttackPower += nextBonus - _preBonusAtkPower;

        _preBonusAtkPower = (_charac.attack.OriAttackPower.Value * 0.01f * _upPercent.Value * (float)_sameCount.Value);
    }

    public void Set(int skillId, MySecurityFloat upPercent, MySecurityInt maxCount) {
        BaseSet(skillId);
        _upPercent = upPercent;
        _maxCount = maxCount;

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_GetAtkPowerWhenAtkSameTarget"), new object[] { upPercent.Value, upPercent.Value * maxCount.Value }, new Srlz_SkillInform.ParamType[] { Srlz_SkillInform.ParamType.none, Srlz_SkillInform.ParamType.none }, 0);
    }

    public override void UpdateSkillInformValue()
    {

    }
}
