/// <summary>
/// Holds an HP percentage and a power-up percentage, and in Set passes them to an AttackPerCriCount
/// component on the same object while remembering that component's skill id. It has no runtime
/// behaviour of its own. UpdateSkillInformValue writes both percentages and the target skill's name
/// into the description.
/// </summary>
public class Init_Debuf_NoShoot_Range_CurHp : D0_SkillBase
{
    private float _hpPercent;
    private float _powerUpPercent;

    private int _targetSkillId;

    void Start ()
    {
        InitStart();
    }

    public void Set(int skillId, float hpPercent, float powerUpPercent)
    {
        BaseSet(skillId, null, 5);
        _hpPercent = hpPercent;
        _powerUpPercent = powerUpPercent;
        AttackPerCriCount attackPerCriCount = GetComponent<AttackPerCriCount>();
        // Without such a component the values are kept only for the description, and
        // _targetSkillId stays 0.
        if (attackPerCriCount != null)
        {
            attackPerCriCount.InitHpPercent(hpPercent, powerUpPercent);
            _targetSkillId = attackPerCriCount.SkillId;
        }
    }

    public override void UpdateSkillInformValue()
    {
		var sb = new System.Text.StringBuilder();
        var paramsList = new System.Collections.Generic.List<object>();
        var paramsTypeList = new System.Collections.Generic.List<Srlz_SkillInform.ParamType>();

        // The fractions are shown as whole percentages, so 0.25 is shown as 25.
        sb.Append(string.Format(Localization.Get("@CS_Init_Debuf_NoShoot_Range_CurHp"),
                                UnityEngine.Mathf.RoundToInt(_hpPercent * 100), GameManager.Instance.GetSkillName(_targetSkillId), UnityEngine.Mathf.RoundToInt(_powerUpPercent * 100)
            ));

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(),
                                             paramsList.ToArray(), paramsTypeList.ToArray(),
                                             0);
    }
}
