/*
 * Only describes the skill: Init shows level * percent, nudged by 0.001, and percent, and
 * InGameInit changes no game state.
 */
using UnityEngine;

public class SP_CollectHeart : SkillPointBase
{
    public float percent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_CollectHeartText"), level * percent + 0.001f, percent));

    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
    }
}
