/*
 * Skill-point effect that raises the quest reward bonus percent, but only outside PvP and only
 * when the game is not being loaded.
 */
using UnityEngine;

public class SP_BonusQuestRewards : SkillPointBase
{
    public float pointerPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

	    informStringList.Add(string.Format(Localization.Get("@SP_BonusQuestRewardsText"), pointerPercent * level + 0.001f, pointerPercent + 0.001f));
    }
    
    public override void InGameInit(int level, bool isPvp = false)
    {
	    if (isPvp)
		    return;
		
	    if (GameManager.Instance.isLoadingIngame) return;
	    // The cast truncates, so 1.5 × 3 = 4.5 adds 4.
	    PlayManager.Instance.item_bonusQuestRewardPercent += (int) (pointerPercent * (float) level);
    }
}
