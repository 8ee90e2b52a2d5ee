/*
 * Outside PvP, raises the share of jewels received when a gamble fails, by adding to a running
 * total on PlayManager.
 */
using UnityEngine;

public class SP_GetRsWhenGambleFailed : SkillPointBase
{
    public float    pointPercent;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetRsWhenGambleFailedText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        // Skipped during an in-game load, so the addition is made only on a fresh start.
        if (GameManager.Instance.isLoadingIngame)
            return;
        
        // Percent becomes a fraction: pointPercent 1.5 at level 2 adds 0.03.
        PlayManager.Instance.item_receiveJewelPercentWhenFailGamble += pointPercent * level * 0.01f;
    }

#endregion
}
