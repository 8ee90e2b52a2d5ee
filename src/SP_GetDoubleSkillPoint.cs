/*
 * Outside PvP, adds a flat 25 to the end-of-game bonus percent at index 2 at game start, whatever
 * the level; Init shows a fixed text.
 */
using UnityEngine;

public class SP_GetDoubleSkillPoint : SkillPointBase
{
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetDoubleSkillPointText")));
    }

    public override void InGameInit(int level, bool isPvp = false)//게임 시작시
    {
        if (isPvp)
            return;

        PlayManager.Instance.item_gameEndBonusPercent[2].Value += 25;//index2 => 스킬포인트
    }
}
