/*
 * Keeps a bonus on the attack's base power equal to that power times 1.5 times the character's
 * bonus run-speed percentage. The bonus is recomputed whenever the run component raises
 * runSpeedAction. _upAmount records what was added, so each recompute and Destroyed can first undo
 * the previous bonus before refreshing the attack.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 이동 속도 보너스에 비례해서 공격력 증가
/// </summary>
public sealed class IcreasePowerByRunspeed : D0_SkillBase
{
    private MySecurityFloat _upAmount;

    void Start ()
    {
        InitStart();
        if(TaldaNix.TaldaNixManager.IsNotPlayScene)
            return;

        if (_upAmount == null)
            _upAmount = new MySecurityFloat(0f);
        // UpdatedRunSpeed is also called directly, so the bonus applies before the first speed
        // change.
        if (_charac != null && _charac.run != null)
            _charac.run.runSpeedAction += UpdatedRunSpeed;
        UpdatedRunSpeed();
    }

    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        if (_charac != null && _charac.run != null)
            _charac.run.runSpeedAction -= UpdatedRunSpeed;
        if (_attack != null && _upAmount != null)
        {
            // Subtracting and then zeroing _upAmount returns the attack to its base, and any later
            // subtraction takes off nothing.
            _attack.OriAttackPower.Value -= _upAmount.Value;
            _upAmount.Value = 0f;
            _attack.UpdateData(false);
        }
        base.Destroyed(comp, isImmediate);
    }

    private void UpdatedRunSpeed()
    {
        if (_attack == null || _charac.run == null)
            return;

        // The previous bonus is removed before recomputing, so the percentage applies to the power
        // without its own earlier bonus. Example: base 100 with bonus speed 0.2 gives 0.3 * 100 =
        // 30, so power is 130. If the speed then drops to 0.1, power returns to 100 and gains 15.
        if (_upAmount == null)
            _upAmount = new MySecurityFloat(0f);
        else
            _attack.OriAttackPower.Value -= _upAmount.Value;

        float percentBonus = _charac.run.BonusRunSpeedPercent * 1.5f;
        _upAmount.Value = percentBonus * _attack.OriAttackPower.Value;
        _attack.OriAttackPower.Value += _upAmount.Value;
        _attack.UpdateData(false);
    }

    public void Set(int skillId)
    {
        BaseSet(skillId, null, 5);
    }

    public override void UpdateSkillInformValue()
    {
        SetInform();
    }

    private void SetInform()
    {
		var str = new System.Text.StringBuilder();
        var paramsList = new List<object>();
        var paramTypesList = new List<Srlz_SkillInform.ParamType>();
        // Without a run component the text has no numbers. Otherwise it shows the speed bonus and
        // 1.5 times that bonus, both as percentages.
        if (_charac.run == null)
			str.Append(Localization.Get("@CS_IcreasePowerByRunspeed1"));
		else
        	str.Append(string.Format(Localization.Get("@CS_IcreasePowerByRunspeed2"),
        	                            (_charac.run.BonusRunSpeedPercent * 100f), (_charac.run.BonusRunSpeedPercent * 150f)));
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), str.ToString(), paramsList.ToArray(), paramTypesList.ToArray(), 0);
    }
}
