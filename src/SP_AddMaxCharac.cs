/*
 * Skill-point effect that, outside PvP, raises the play manager's maximum character count by the
 * skill level, so level 3 allows three more.
 */
using UnityEngine;

public class SP_AddMaxCharac : SkillPointBase
{
	private float _resultAtkRatePercent;

	public override void Init(int level)
    {
        if (!BaseInit(level))
            return;
        
        informStringList.Add(string.Format(Localization.Get("@SP_AddMaxCharacText"), level));
    }

	public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        PlayManager.Instance.MaxCharacExistCount += level;
	}
}
