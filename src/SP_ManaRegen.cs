/*
 * Outside PvP and only on a fresh start, adds pointPercent * level to PlayManager's
 * mana-regeneration bonus per ten seconds.
 */
using UnityEngine;

public class SP_ManaRegen : SkillPointBase
{
    public float  pointPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ManaRegenText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        if (GameManager.Instance.isLoadingIngame)
            return;
        
        // The cast truncates: 2.5 * 3 = 7.5 adds 7.
        PlayManager.Instance.item_manaRegenBonusForTenSeconds += (int)(pointPercent * level);
    }
}
