/// <summary>
/// 타일 무시
/// </summary>
public sealed class IgnoreTile : D0_SkillBase
{
    void Start()
    {
        InitStart();
        // Start sets the flag only when a run component exists. Destroyed sets it to false
        // regardless of its earlier value.
        if (_charac.run != null)
            _charac.run.isIgnoreTile = true;
    }

    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        if (_charac != null && _charac.run != null)
            _charac.run.isIgnoreTile = false;
        base.Destroyed(comp, isImmediate);
    }

    public void Set(int skillId)
    {
        BaseSet(skillId, null, 5);
        // The description takes no parameters, so both arrays are empty.
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_IgnoreTile"),
                                             new object[] { },
                                             new Srlz_SkillInform.ParamType[] { },
                                             0);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
