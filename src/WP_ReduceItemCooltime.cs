/*
 * Adds a share to the secret shop's time-sale percentage at the first start of a run, outside PvP.
 * InGameInit shows the percent, converts it to a fraction and subscribes MyStart to the
 * first-start event. MyStart creates the shop's value or adds to it, so several perks stack.
 * Nothing happens if no SecretShopManager exists at that point.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_ReduceItemCooltime : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;

    public WP_ReduceItemCooltime()
    {
    }

    /// <summary>
    /// Init only prepares description lines; the shop is changed solely through MyStart during a
    /// run.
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
        informStringList.Add(string.Format(Localization.Get("@WP_ReduceItemCooltimeText"), rangeText));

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
        // Each _stat point adds 40 unit steps to the base percentage.
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(
            string.Format(Localization.Get("@WP_ReduceItemCooltimeText"), _resultPercent.Value.ToString("0.0")));
        // Converted after the text is built: 8.0 is shown as 8.0 and stored as 0.08.
        _resultPercent.Value *= 0.01f;
        InitAddGrade(plusStat);

        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    /// <summary>
    /// The character argument is unused.
    /// </summary>
    void MyStart(Character c)
    {
        if (Singleton<SecretShopManager>.Instance != null)
        {
            // The first perk to run creates the value; later ones add to it, so 0.08 and 0.05 give
            // 0.13.
            if (Singleton<SecretShopManager>.Instance.makeTimeSalePercent == null)
                Singleton<SecretShopManager>.Instance.makeTimeSalePercent = new MySecurityFloat(_resultPercent.Value);
            else
                Singleton<SecretShopManager>.Instance.makeTimeSalePercent.Value += _resultPercent.Value;
        }
    }
}
