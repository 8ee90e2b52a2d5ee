/*
 * At game start, outside PvP and not while isLoadingIngame is set, adds 1.5 percent per level to
 * item_genLackOfUnitPercent; Init shows a fixed text.
 */
using UnityEngine;

public class SP_GenLackOfUnit : SkillPointBase
{
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(Localization.Get("@SP_GenLackOfUnitText"));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        // Level 2 adds 3.
        PlayManager.Instance.item_genLackOfUnitPercent.Value += level * 1.5f;
    }
}
