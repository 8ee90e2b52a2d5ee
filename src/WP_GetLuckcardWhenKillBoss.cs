/*
 * Gives a chance at a luck-shop item each time a boss is killed, outside PvP. InGameInit shows the
 * percent, rescales it to a threshold out of 10000 and subscribes AtkPowerUp to the boss-kill
 * event. That handler rolls once per kill. It adds an item only when the roll passes and a
 * LuckShopManager instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_GetLuckcardWhenKillBoss : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public WP_GetLuckcardWhenKillBoss()
    {
    }

    /// <summary>
    /// When stat is zero or more, it is multiplied by 40 before both the text and InitAddGrade.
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
        informStringList.Add(string.Format(Localization.Get("@WP_GetLuckcardWhenKillBossText"), rangeText));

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

        // The list is reset even when the perk is locked, so a locked perk shows nothing.
        informStringList = new List<string>();
        if (_level.Value < unlockLevel)
            return;
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(string.Format(Localization.Get("@WP_GetLuckcardWhenKillBossText"), _resultPercent.Value.ToString("0.0")));
        // 3.0 shown becomes 300, compared against Ran(0, 10000).
        _resultPercent.Value *= 100;
        InitAddGrade(plusStat);

        PlayManager.Instance.ac_cp_bossKillBonus += AtkPowerUp;
    }

    /// <summary>
    /// The boss character is ignored; only the roll and the shop's presence decide the result.
    /// </summary>
    void AtkPowerUp(Character bossCharac)
    {
        // The roll is taken first, so a random number is drawn even when no LuckShopManager
        // exists.
        if (myRan.Ran(0, 10000) < _resultPercent.Value && Singleton<LuckShopManager>.Instance != null)
        {
            Singleton<LuckShopManager>.Instance.AddHavingItem(true, false);
        }
    }
}
