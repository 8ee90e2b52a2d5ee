/*
 * Adds a dark-soul bonus for composing through the shared skill bonus table. Init builds condition
 * lines and a single value or a range for display. InGameInit removes the component in PvP. Below
 * the unlock level it leaves the list empty. Otherwise it registers the percent under
 * "SP_GetDarksoulWhenCompose" and grades the perk.
 */
using UnityEngine;
using System.Collections.Generic;

using SkillBonus;

public class WP_GetDarksoulWhenCompose : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;
    MyRan myRan;

    public WP_GetDarksoulWhenCompose()
    {
    }

    /// <summary>
    /// Returns InitAddGrade of the stat scaled by 40 when stat is zero or more, else 0 after
    /// building only the text.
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
            // The scaled stat is used both for the shown value and for InitAddGrade below. Stat 1
            // with percent 3 and unit 0.05 shows 3 + 0.05 * 40 = 5.0.
            stat *= 40;
            rangeText = (percent + interpolateValueUnit * stat).ToString("0.0");
        }
        else
        {
            rangeText = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
        }
        informStringList.Add(string.Format(Localization.Get("@WP_GetDarksoulWhenComposeText"), Localization.Get("@SP_GetDarksoulWhenComposeTitle"), rangeText));
        
        if(stat >= 0)
            return InitAddGrade(stat);

        return 0;
    }

    public override void InGameInit(bool isPvp = false)
    {
        if (isPvp)
        {
            // Destroying the component means no bonus or text is set up for PvP matches.
            Destroy(this);
            return;
        }

        informStringList = new List<string>();
        if (_level.Value < unlockLevel)
            return;
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
        // Kept as a plain percentage: 5.0 stays 5.0. The compose-soul perk in this document
        // divides its value by 100 before registering.
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(
            string.Format(Localization.Get("@WP_GetDarksoulWhenComposeText"), Localization.Get("@SP_GetDarksoulWhenComposeTitle"), _resultPercent.Value.ToString("0.0")));
        // The value is handed over as a float read from the secure wrapper, so later changes to
        // _resultPercent do not reach the table.
        SkillBonusManager.AddSkillBonus("SP_GetDarksoulWhenCompose", _resultPercent.Value);
        InitAddGrade(plusStat);
    }
}
