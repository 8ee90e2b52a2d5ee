/*
 * Registers a bonus for composing doppels in the shared skill bonus table, outside PvP. The
 * displayed value follows the same stat-times-40 interpolation used in Init. Once the level is
 * reached, it grades the perk and registers the plain percentage under
 * "SP_GetSoulWhenComposeDoppel". No random generator or event subscription is involved.
 */
using UnityEngine;
using System.Collections.Generic;

using SkillBonus;

public class WP_GetSoulWhenComposeDoppel : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;
    MyRan myRan;

    public WP_GetSoulWhenComposeDoppel()
    {
    }

    /// <summary>
    /// A negative stat shows only the range from the base percentage up to the scaled maximum and
    /// returns 0.
    /// </summary>
    public override int Init(int type, int stat)
    {
        informStringList = new List<string>();
        
        if (unlockLevel > 0)
        {
            informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
        }
        if (mustClassType < 10)
        {
            informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));
        }
        string rangeText;
        if (stat >= 0)
        {
            stat *= 40;
            rangeText = (percent + interpolateValueUnit * stat).ToString("0.0");
        }
        else
        {
            rangeText = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
        }
        // The title and the value or range are the two format arguments for this localized text.
        informStringList.Add(string.Format(Localization.Get("@WP_GetSoulWhenComposeDoppelText"), Localization.Get("@SP_CompDoppelSoulTitle"), rangeText));

        if (stat >= 0)
            return InitAddGrade(stat);

        return 0;
    }

    public override void InGameInit(bool isPvp = false)
    {
        if (isPvp)
        {
            Destroy(this);
            return;
        }

        informStringList = new List<string>();
        if (_level.Value < unlockLevel)
            return;
        int plusStat = _stat * 40;
        // _stat 2 with percent 4 and unit 0.025 gives 4 + 0.025 * 80 = 6.0.
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(
            string.Format(Localization.Get("@WP_GetSoulWhenComposeDoppelText"), Localization.Get("@SP_CompDoppelSoulTitle"), _resultPercent.Value.ToString("0.0")));
        InitAddGrade(plusStat);
        // Registered unscaled, so 6.0 goes into the table as 6.0 rather than a fraction.
        SkillBonusManager.AddSkillBonus("SP_GetSoulWhenComposeDoppel", _resultPercent.Value);
    }
}
