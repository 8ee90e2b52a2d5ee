/*
 * Adds to the secret shop's reset-price discount at the first start of a run, outside PvP.
 * InGameInit shows the percent, converts it to a fraction and subscribes MyStart to the
 * first-start event. MyStart creates or increases SecretShopManager.resetPriceSalePercent. It does
 * nothing while a game is loading or when no shop instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_ReduceSecretShopResetPrice : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;

    public WP_ReduceSecretShopResetPrice()
    {
    }

    /// <summary>
    /// The description lines are rebuilt from scratch on each call, so repeated calls do not pile
    /// up text.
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
        informStringList.Add(string.Format(Localization.Get("@WP_ReduceSecretShopResetPriceText"), rangeText));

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
        // Below the unlock level the method returns before subscribing, so the shop is never
        // changed.
        if (_level.Value < unlockLevel)
            return;
        int plusStat = _stat * 40;
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(
            string.Format(Localization.Get("@WP_ReduceSecretShopResetPriceText"), _resultPercent.Value.ToString("0.0")));
        // 5.0 shown becomes 0.05 stored, the form MyStart adds to the shop.
        _resultPercent.Value *= 0.01f;
        InitAddGrade(plusStat);

        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    /// <summary>
    /// The character argument is ignored.
    /// </summary>
    void MyStart(Character none)
    {
        // While a game is being loaded, this handler adds no discount.
        if (!GameManager.Instance.isLoadingIngame && Singleton<SecretShopManager>.Instance != null)
        {
            // Created on first use and summed afterwards, so two perks of 0.05 and 0.03 leave
            // 0.08.
            if (Singleton<SecretShopManager>.Instance.resetPriceSalePercent == null)
                Singleton<SecretShopManager>.Instance.resetPriceSalePercent = new MySecurityFloat(_resultPercent.Value);
            else
                Singleton<SecretShopManager>.Instance.resetPriceSalePercent.Value += _resultPercent.Value;
        }
    }
}
