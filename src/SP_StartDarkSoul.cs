/*
 * Outside PvP and only on a fresh start, grants level * soulAmount dark soul once. Level 3 with
 * soulAmount 10 gives 30.
 */
using UnityEngine;

public class SP_StartDarkSoul : SkillPointBase
{
    public int  soulAmount;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_StartDarkSoulText"), level * soulAmount, soulAmount));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        // Skipped during an in-game load, so the grant happens only on a fresh start.
        if (GameManager.Instance.isLoadingIngame)
            return;

        PlayManager.Instance.AddDarkSoul(level * soulAmount);
    }

#endregion
}
