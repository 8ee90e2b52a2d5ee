/*
 * Outside the lobby and outside an in-game load, replaces the attached attack's base power with a
 * random integer between a minimum and maximum supplied by Set. Set must run before Start, since
 * Start reads both bounds, and Set also builds the localized description from them.
 */
using System.Collections.Generic;

public sealed class GetRandomAtkPower : D0_SkillBase
{
    private MySecurityInt _minAtkPower;
    private MySecurityInt _maxAtkPower;

    void Start ()
    {
        InitStart();
        // Returning here in the lobby or during an in-game load leaves the current attack power as
        // it is, with no reroll.
        if (TaldaNix.TaldaNixManager.IsScene("Lobby") || GameManager.Instance.isLoadingIngame)
            return;

        // The roll passes max + 1 as its upper argument, and the integer result is cast to float
        // and wrapped in a new value that replaces OriAttackPower outright rather than adding to
        // it.
        _attack.OriAttackPower = new MySecurityFloat((float)RandomManager.GetRan().Ran(_minAtkPower.Value, _maxAtkPower.Value + 1));
    }

    public void Set(int skillId, MySecurityInt minAtkPower, MySecurityInt maxAtkPower)
    {
        BaseSet(skillId, null, 5);
        _minAtkPower = minAtkPower;
        _maxAtkPower = maxAtkPower;
		
		var str = new System.Text.StringBuilder();
        var paramsList = new List<object>();
        var paramTypesList = new List<Srlz_SkillInform.ParamType>();
		// Both bounds go into the parameter list in min-then-max order, the same order as the
		// format arguments below.
		paramsList.Add(_minAtkPower.Value); paramTypesList.Add(Srlz_SkillInform.ParamType.none);
		paramsList.Add(_maxAtkPower.Value); paramTypesList.Add(Srlz_SkillInform.ParamType.none);
		str.Append(string.Format(Localization.Get("@CS_GetRandomAtkPower"),
		                    _minAtkPower.Value,
		                    _maxAtkPower.Value));
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), str.ToString(), paramsList.ToArray(), paramTypesList.ToArray(), 0);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
