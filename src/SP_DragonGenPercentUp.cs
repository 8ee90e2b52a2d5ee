/*
 * Outside PvP, raises dragonPercent by pointPercent percent per level, relative to its current
 * value, when the first start bonus fires.
 */
using UnityEngine;

public class SP_DragonGenPercentUp : SkillPointBase
{
    public float pointPercent;

    MySecurityFloat _percent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        // Shown as a multiplier: pointPercent 10 at level 2 shows 1.2 in total and 0.1 per level.
        informStringList.Add(string.Format(Localization.Get("@SP_DragonGenPercentUpText"), 1f + pointPercent * 0.01f * level, pointPercent * 0.01f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        _percent = new MySecurityFloat(pointPercent * level * 0.01f);

        PlayManager.Instance.ac_cp_FirstStartBonus += FF;
    }

    void FF(Character charac)
    {
        // A relative increase: dragonPercent 5 with _percent 0.2 becomes 6, and each further
        // firing applies to the already raised value.
        PlayManager.Instance.dragonPercent += PlayManager.Instance.dragonPercent * _percent.Value;
    }
}
