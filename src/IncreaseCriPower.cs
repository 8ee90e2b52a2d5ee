/*
 * Raises the character's crit value by a fixed amount that Set computes once, as upPercent percent
 * of the crit value at that moment. Start adds the amount and Destroyed subtracts it. Start falls
 * back to an amount of zero if Set has not supplied one.
 */
using System.Text;

public sealed class IncreaseCriPower : D0_SkillBase
{
    private MySecurityFloat _upAmount;
    private MySecurityFloat _upPercent;

    void Start ()
    {
        if (_upAmount == null)
            _upAmount = new MySecurityFloat(0f);
		base.InitStart();
        if (_charac != null && _charac.attack != null && !GameManager.Instance.isLoadingIngame)
        {   
            // If CriVal does not exist yet, it is created holding only the bonus.
            if (_charac.attack.CriVal == null)
                _charac.attack.CriVal = new MySecurityFloat(_upAmount.Value);
            else
                _charac.attack.CriVal.Value += _upAmount.Value;
        }
    }
    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        if (_charac != null && _charac.attack != null && _charac.attack.CriVal != null)
        {
            // Subtracts the same stored _upAmount that Start added, so this amount must not change
            // in between.
            _charac.attack.CriVal.Value -= _upAmount.Value;
        }
        base.Destroyed(comp, isImmediate);
    }
    public void Set(int skillId, MySecurityFloat upPercent)
    {
        BaseSet(skillId, null, 5);
        _upPercent = upPercent;
        // Without an attack the amount falls back to a fixed 2. Otherwise, for example, crit value
        // 150 with upPercent 20 gives 150 * 20 * 0.01 = 30.
        if (_charac.attack == null)
        {
            _upAmount = new MySecurityFloat(2);
        }
        else
        {
            _upAmount = new MySecurityFloat(_charac.attack.CriVal.Value * upPercent.Value * 0.01f);
        }
    }

    public override void UpdateSkillInformValue()
    {
		var sb = new System.Text.StringBuilder();
		var paramsList = new System.Collections.Generic.List<object>();
        var paramTypesList = new System.Collections.Generic.List<Srlz_SkillInform.ParamType>();
		// The second text shows the percent, the crit value without the bonus (current minus
		// _upAmount), and the current crit value.
		if (_charac.attack == null)
			sb.Append(string.Format(Localization.Get("@CS_IncreaseCriPower1"),
				_upPercent.Value));
		else
			sb.Append(string.Format(Localization.Get("@CS_IncreaseCriPower2"),
				_upPercent.Value,
				_charac.attack.CriVal.Value - _upAmount.Value,
				_charac.attack.CriVal.Value));
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(), paramsList.ToArray(), paramTypesList.ToArray(), 0);
    }
}
