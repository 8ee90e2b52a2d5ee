/*
 * Registers a soul-on-compose bonus in the shared skill bonus table, outside PvP. Init and
 * InGameInit share the stat-times-40 interpolation for display. Once unlocked, InGameInit
 * registers the value as a fraction under "SP_GetSoulWhenCompose" and grades the perk. Below the
 * unlock level, nothing is registered and the text list stays empty.
 */
using UnityEngine;
using System.Collections.Generic;

using SkillBonus;

public class WP_GetSoulWhenCompose : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;
    MyRan myRan;

    public WP_GetSoulWhenCompose()
    {
    }

    /// <summary>
    /// The same formula serves the collection screen and the in-game text; only the in-game path
    /// registers a bonus.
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
        // This text takes two arguments: a localized title and the value or range.
        informStringList.Add(string.Format(Localization.Get("@WP_GetSoulWhenComposeText"), Localization.Get("@SP_GetSoulWhenComposeTitle"), rangeText));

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
        // The generator is fetched but no method here reads it.
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
        // Percent 10 and unit 0.05 with _stat 1 give 10 + 0.05 * 40 = 12.0.
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(
            string.Format(Localization.Get("@WP_GetSoulWhenComposeText"), Localization.Get("@SP_GetSoulWhenComposeTitle"), _resultPercent.Value.ToString("0.0")));
        // Divided by 100 before registering, so 12.0 is stored as 0.12. The compose-dark-soul perk
        // in this document registers its plain percentage instead.
        SkillBonusManager.AddSkillBonus("SP_GetSoulWhenCompose", _resultPercent.Value * 0.01f);
        InitAddGrade(plusStat);
    }
}
