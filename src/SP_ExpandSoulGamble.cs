/*
 * Outside PvP, at the first start bonus, moves both soul gamble bounds up by pointPercent * level
 * percent of the current maximum.
 */
using UnityEngine;

public class SP_ExpandSoulGamble : SkillPointBase
{
    public float pointPercent;

    MySecurityInt _level;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ExpandSoulGambleText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        _level = new MySecurityInt(level, MySecurity.MySecurityType.none);

        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    void MyStart(Character nullChar)
    {
        // With maxSoulGambleVal 100, level 2 and pointPercent 5, realEM is 10, so both min and max
        // rise by 10.
        float realEM = PlayManager.Instance.maxSoulGambleVal.Value * _level.Value * pointPercent * 0.01f;

        // realEM is computed from max before either bound changes, so both bounds shift by the
        // same amount and the width of the range is kept.
        PlayManager.Instance.minSoulGambleVal.Value += realEM;
        PlayManager.Instance.maxSoulGambleVal.Value += realEM;
    }
}
