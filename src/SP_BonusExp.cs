/*
 * Skill-point effect that, outside PvP, adds pointPercent × level × 0.01 to game-end bonus slot 1;
 * for example, 2 at level 5 adds 0.1.
 */
using UnityEngine;

public class SP_BonusExp : SkillPointBase
{
    public float pointPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_BonusExpText"), (pointPercent * level + 0.001f), (pointPercent + 0.001f)));
    }

	public override void InGameInit(int level, bool isPvp = false)
	{
		if (isPvp)
			return;
		
		PlayManager.Instance.item_gameEndBonusPercent[1].Value += pointPercent * level * 0.01f;
	}
}
