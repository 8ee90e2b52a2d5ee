/*
 * Adds to the luck shop's price discount at the first start of a run, outside PvP. After the
 * unlock-level check, InGameInit shows the percent with a localized title and converts it to a
 * fraction. It then subscribes MyStart to the first-start event. MyStart creates
 * LuckShopManager.priceSalePercent or adds to it, so discounts from several sources accumulate.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_ReducePriceOfLuckCard : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public WP_ReducePriceOfLuckCard()
    {
    }

    /// <summary>
    /// Returns InitAddGrade's result only when a concrete stat is given; a negative stat yields 0.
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
        // The localized title fills the first placeholder and the value or range fills the second.
        informStringList.Add(string.Format(Localization.Get("@WP_ReducePriceOfLuckCardText"), Localization.Get("@SP_ReducePriceOfLuckCardTitle"), rangeText));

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
        // The generator is fetched here but not read by MyStart.
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(string.Format(Localization.Get("@WP_ReducePriceOfLuckCardText"), Localization.Get("@SP_ReducePriceOfLuckCardTitle"), _resultPercent.Value.ToString("0.0")));
        // Shown as a percentage, then stored as a fraction: 10.0 becomes 0.1.
        _resultPercent.Value *= 0.01f;
        InitAddGrade(plusStat);

        // Subscribed after the conversion, so MyStart always adds the fraction.
        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    /// <summary>
    /// Skipped entirely when no LuckShopManager instance exists at first start.
    /// </summary>
    void MyStart(Character c)
    {
        if (Singleton<LuckShopManager>.Instance != null)
        {
            // A null value is replaced by a new wrapper; otherwise the fraction is added, e.g. 0.1
            // plus an existing 0.05 gives 0.15.
            if (Singleton<LuckShopManager>.Instance.priceSalePercent == null)
                Singleton<LuckShopManager>.Instance.priceSalePercent = new MySecurityFloat(_resultPercent.Value);
            else
                Singleton<LuckShopManager>.Instance.priceSalePercent.Value += _resultPercent.Value;
        }
    }
}
