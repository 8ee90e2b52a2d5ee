/// <summary>
/// Grants the owner a timed percent attack-power buff each time its kill count reaches a threshold,
/// and then raises that threshold by a fixed step. Each kill event may also add one extra kill by
/// chance. Set stores the values and builds a fixed info string. Start subscribes PlaySkill to
/// additionalKill, and Destroyed unsubscribes it.
/// </summary>
public class LycanBuff_S : D0_SkillBase
{
    private System.Random getrandom;
    private MySecurityInt _curCompareKillCount;
    private MySecurityInt _timerFrame;
    private MySecurityInt _standardKillCount;
    private MySecurityInt _doubleKillPercent;
    private MySecurityFloat _buffLevel;

    void Start()
    {
        getrandom = new System.Random();
        base.InitStart();
        GameManager.Instance.ReferenceBuff(_skillId);
        if (_charac != null)
            _charac.additionalKill += PlaySkill;
    }
    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        if (_charac != null)
            _charac.additionalKill -= PlaySkill;

        if (!_charac.IsContain(global::Character.CharacType.ComposeChart))
        {
            var particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
            BaseObjPoolManager.DeleteObj(particleName);
        }
        GameManager.Instance.DestroyedBuff(_skillId);
        base.Destroyed(comp, isImmediate);
    }
    public void PlaySkill(int a)
    {
        // Next(0, 100) returns 0 to 99, so a chance of 25 adds an extra kill for 25 of the 100
        // values. A chance of 0 never adds one, and 100 or more always does.
        var randomvalue = getrandom.Next(0, 100);
        if (randomvalue < _doubleKillPercent.Value)
        {
            _charac.KillCount++;
        }
        // The kill count itself is incremented by other code, so this only checks it against the
        // threshold.
        if (_charac.KillCount < _curCompareKillCount.Value)
            return;
        // The threshold advances one step per grant, so a step of 10 grants at 10, 20 and 30. A
        // single call grants at most once, even if the count has passed several steps.
        _curCompareKillCount.Value += _standardKillCount.Value;
        Singleton<BuffCollectManager>.Instance.GiveBuff(_charac, BuffType.percentAtkPower, _timerFrame.Value, _buffLevel, _skillId, -2);
    }

    public void Set(int skillId,
        MySecurityInt standardKillCount,
        MySecurityFloat buffLevel,
        MySecurityInt timerFrame,
        MySecurityInt doubleKillPercent,
        string bufACName
)
    {
        base.BaseSet(skillId, null);
        // A new MySecurityInt starts the moving threshold at one step.
        _curCompareKillCount = new MySecurityInt(standardKillCount.Value);
        _standardKillCount = standardKillCount;
        _timerFrame = timerFrame;
        _buffLevel = buffLevel;
        _doubleKillPercent = doubleKillPercent;
        // The duration uses integer division, so 150 frames show as 2 seconds.
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), string.Format(Localization.Get("@CSAB_LycanBuff_S"), _doubleKillPercent.Value, _standardKillCount.Value, timerFrame.Value / 60, _buffLevel.Value), new object[0],
new Srlz_SkillInform.ParamType[0], 0);
    }
    public override void UpdateSkillInformValue()
    {

    }
}
