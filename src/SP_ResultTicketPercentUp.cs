/*
 * Supplies only description text, formatted from level * percentUnit. InGameInit returns without
 * changing any game state, in PvP or otherwise.
 */
using UnityEngine;

public class SP_ResultTicketPercentUp : SkillPointBase
{
    public float    percentUnit;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ResultTicketPercentUpText"), level * percentUnit + 0.001f, percentUnit));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
    }
}
