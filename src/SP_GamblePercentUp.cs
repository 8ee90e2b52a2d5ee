/*
 * At game start, outside PvP and not while isLoadingIngame is set, adds pointPercent * level,
 * truncated to an integer, to the gamble bonus percent.
 */
using UnityEngine;

public class SP_GamblePercentUp : SkillPointBase
{

    public float pointPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GamblePercentUpText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        // pointPercent 2.5 at level 3 gives 7.5, which is added as 7.
        PlayManager.Instance.item_gambleBonusPercent += (int)(pointPercent * level);
    }
}
