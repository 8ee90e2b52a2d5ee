/*
 * Can override the result of a luck-card gamble, outside PvP. InGameInit shows the percent,
 * rescales it to a threshold out of 10000 and subscribes FFF to the start-bonus event. On each
 * call, FFF attaches FF to the luck shop's gamble hook when a shop exists. FF then either passes
 * the gamble value through or replaces it with a new random number.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_SpringOfLuckCard : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;
    MyRan myRan;

    public WP_SpringOfLuckCard()
    {
    }

    /// <summary>
    /// Shows a single value for stat zero or more, or the range from the base to its 10000-step
    /// maximum for a negative stat.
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
        informStringList.Add(string.Format(Localization.Get("@WP_SpringOfLuckCardText"), rangeText));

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
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(string.Format(Localization.Get("@WP_SpringOfLuckCardText"), _resultPercent.Value.ToString("0.0")));
        // 2.0 shown becomes 200 for the roll in FF.
        _resultPercent.Value *= 100;
        InitAddGrade(plusStat);

        PlayManager.Instance.ac_np_startBonus += FFF;
    }

    /// <summary>
    /// The int argument is unused; without a LuckShopManager nothing is attached.
    /// </summary>
    void FFF(int a)
    {
        if (Singleton<LuckShopManager>.Instance == null)
            return;
        // Each call adds FF again with no removal first.
        Singleton<LuckShopManager>.Instance.af_LuckCardGamble += FF;
    }

    /// <summary>
    /// The second argument is not read.
    /// </summary>
    int FF(int val, int b)
    {
        // A roll at or above the threshold keeps the incoming value, e.g. 200 or more when the
        // threshold is 200.
        if (myRan.Ran(0, 10000) >= _resultPercent.Value)
            return val;

        // Otherwise the value comes from Ran(0, 4) instead of the gamble's own result.
        return myRan.Ran(0, 4);
    }
}
