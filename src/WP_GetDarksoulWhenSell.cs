/*
 * Gives a chance of one dark soul when a character is sold, outside PvP. After the unlock-level
 * check, InGameInit shows the percent and rescales it to a threshold out of 10000. It then
 * subscribes Sell to the sell-bonus event. Sell skips plain deletions, and the chance grows with
 * the sold character's grade. It returns true in every path.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_GetDarksoulWhenSell : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;
    MyRan myRan;

    public WP_GetDarksoulWhenSell()
    {
    }

    /// <summary>
    /// The same stat value, after scaling by 40, feeds the text and the return value from
    /// InitAddGrade.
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
        informStringList.Add(string.Format(Localization.Get("@WP_GetDarksoulWhenSellText"), rangeText));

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
        // Fetched here and used only by Sell, which runs after this subscription.
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(string.Format(Localization.Get("@WP_GetDarksoulWhenSellText"), _resultPercent.Value.ToString("0.0")));
        // Converts the shown percent to parts of 10000, e.g. 1.5 becomes 150.
        _resultPercent.Value *= 100;
        InitAddGrade(plusStat);

        // Subscribed last, after the threshold is final, so Sell never sees the unscaled percent.
        PlayManager.Instance.fc_np_characSellBonus += Sell;
    }

    /// <summary>
    /// isJustDelete true returns at once with no roll and no soul.
    /// </summary>
    bool Sell(Character charac, bool isJustDelete)
    {
        if (isJustDelete)
            return true;

        // Grade multiplies the threshold: grade 3 with 150 needs a roll below 450 out of 10000.
        if (myRan.Ran(0, 10000) < charac.grade * _resultPercent.Value)
        {
            PlayManager.Instance.AddDarkSoul(1);
            ObjBase jewelBase = BaseObjPoolManager.Pop("jewel");
            if (jewelBase != null)
            {
                // The jewel appears at three quarters of the character's height.
                jewelBase.pos = charac.myPos + new Vector2(0, charac.height * 0.75f);
                jewelBase.GetComp<CoinAnimation>("CoinAnimation").Number(1);
            }
        }
        return true;
    }
}
