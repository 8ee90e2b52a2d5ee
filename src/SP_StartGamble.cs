/*
 * Outside PvP, at the first-start bonus, grants dark soul equal to twice row 1's third value of
 * compose chart entry 450. It then runs ComposeCharacter twice on the gambler with that row.
 */
using UnityEngine;

public class SP_StartGamble : SkillPointBase
{
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(Localization.Get("@SP_StartGambleText"));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        PlayManager.Instance.ac_cp_FirstStartBonus += Get;
    }

    void Get(Character nullChar)
    {
        // Read before the compose calls. A value of 30 gives 60 dark soul, and any earlier
        // reduction of the chart is reflected here.
        int g = ComposeChartManager.Instance.composeChart[450][1][2];
        PlayManager.Instance.AddDarkSoul(g * 2);

        
        var charac = PlayManager.Instance.gamblerTf.GetComponent<Character>();

        PlayManager.Instance.ComposeCharacter(charac, 450, ComposeChartManager.Instance.composeChart[450][1], 0);
        PlayManager.Instance.ComposeCharacter(charac, 450, ComposeChartManager.Instance.composeChart[450][1], 0);

    }
}
