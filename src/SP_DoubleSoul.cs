/*
 * At game start, outside PvP and not while isLoadingIngame is set, adds 0.5 percent per level to
 * the double-soul bonus. Init shows the real percent and the per-level percent.
 */
using UnityEngine;

public class SP_DoubleSoul : SkillPointBase
{
    float _atkRatePercent = 0.5f;

    MySecurityFloat _resultAtkRatePercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        float realAtkRatePercent = _atkRatePercent * level;

        informStringList.Add(string.Format(Localization.Get("@SP_DoubleSoulText"), realAtkRatePercent + 0.001f, _atkRatePercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)//게임 시작시 // 해당 스킬레벨 만큼 더블 소울 퍼센트 추가해줌
    {
        if (isPvp)
            return;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        _resultAtkRatePercent = new MySecurityFloat(_atkRatePercent * level);

        // The int cast truncates: level 1 gives 0.5 and adds 0, and level 3 gives 1.5 and adds 1.
        PlayManager.Instance.item_soulDoubleBonusPercent += (int)_resultAtkRatePercent.Value;
    }
}
