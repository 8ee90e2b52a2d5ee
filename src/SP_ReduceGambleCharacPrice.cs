/*
 * Outside PvP, lowers the third value of both rows of compose chart entry 450 by the skill level
 * when the start bonus fires. The description shows level and percentUnit_100, but the reduction
 * itself uses only the level.
 */
using UnityEngine;

public class SP_ReduceGambleCharacPrice : SkillPointBase
{
    public float    percentUnit_100;

    private MySecurityInt _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ReduceGambleCharacPriceText"), level, percentUnit_100));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        _resultPercent = new MySecurityInt(level, MySecurity.MySecurityType.none);
        PlayManager.Instance.ac_np_startBonus += MyStart;
    }

    void MyStart(int a)
    {
        // The chart is edited in place, so every later read, including those by the gamble-soul
        // and start-gamble skills, sees the lowered value. Level 3 turns 30 into 27.
        ComposeChartManager.Instance.composeChart[450][1][2] -= _resultPercent.Value;
        ComposeChartManager.Instance.composeChart[450][0][2] -= _resultPercent.Value;
    }
}
