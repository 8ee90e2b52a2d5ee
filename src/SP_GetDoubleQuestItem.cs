/*
 * Only describes the skill: Init shows the integers pointPercent * level and pointPercent with no
 * 0.001 nudge, and InGameInit changes no state.
 */
using UnityEngine;

public class SP_GetDoubleQuestItem : SkillPointBase
{
    public int pointPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetDoubleQuestItemText"), pointPercent * level, pointPercent));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
    }
}
