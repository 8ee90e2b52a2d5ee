/*
 * Only describes the skill: Init shows pointPercent * level and pointPercent, each nudged by
 * 0.001, and InGameInit is empty in every mode.
 */
using UnityEngine;

public class SP_DoubleSoulstone : SkillPointBase
{
    public float pointPercent;
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_DoubleSoulstoneText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
    }
}
