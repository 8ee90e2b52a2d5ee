/*
 * Outside PvP and only when not loading, raises PlayManager's share of jewels received when
 * selling. The description adds 0.001 to each shown percent.
 */
using UnityEngine;

public class SP_ReceiveRSPercentWhenSell : SkillPointBase
{
    public float    pointerPercent;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ReceiveRSPercentWhenSellText"), pointerPercent * level + 0.001f, pointerPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        if (GameManager.Instance.isLoadingIngame)
            return;
        
        // Percent becomes a fraction added to the total: 3 at level 4 adds 0.12.
        PlayManager.Instance.receiveJewelPercentWhenSell += pointerPercent * level * 0.01f;
    }

#endregion
}
