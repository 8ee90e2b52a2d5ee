/*
 * Gives a chance of one dark soul when a character with id 408 or 409 is sold, outside PvP. It
 * follows the sell perk's setup: after the unlock-level check it shows the percent, rescales it to
 * a threshold out of 10000 and subscribes Sell to the sell-bonus event. Here the chance is flat
 * and does not depend on grade.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_GetDarksoulWhenSellDoppel : WeaponBase
{
    public int percent;
    public float interpolateValueUnit;

    MySecurityFloat _resultPercent;
    MyRan myRan;

    public WP_GetDarksoulWhenSellDoppel()
    {
    }

    /// <summary>
    /// Builds condition lines, then either a single value for a known stat or a base-to-maximum
    /// range when stat is negative.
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
        informStringList.Add(string.Format(Localization.Get("@WP_GetDarksoulWhenSellDoppelText"), rangeText));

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
        // Each stat point counts as 40 interpolation steps, as in Init.
        int plusStat = _stat * 40;
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(string.Format(Localization.Get("@WP_GetDarksoulWhenSellDoppelText"), _resultPercent.Value.ToString("0.0")));
        // Must run after the text line, which shows the unscaled percent.
        _resultPercent.Value *= 100;
        InitAddGrade(plusStat);

        PlayManager.Instance.fc_np_characSellBonus += Sell;
    }

    /// <summary>
    /// Returns true in every path, including every id it ignores.
    /// </summary>
    bool Sell(Character charac, bool isJustDelete)
    {
        // Any other id, or a plain deletion, leaves without consuming a random number.
        if (isJustDelete || (charac.id != 408 && charac.id != 409))
            return true;

        // Unlike the grade-scaled sell perk, this threshold is fixed, e.g. 150 means a roll below
        // 150 out of 10000.
        if (myRan.Ran(0, 10000) < _resultPercent.Value)
        {
            PlayManager.Instance.AddDarkSoul(1);
            ObjBase jewelBase = BaseObjPoolManager.Pop("jewel");
            if (jewelBase != null)
            {
                // The jewel appears near the top of the character, at 95 percent of its height.
                jewelBase.pos = charac.myPos + new Vector2(0, charac.height * 0.95f);
                jewelBase.GetComp<CoinAnimation>("CoinAnimation").Number(1);
            }
        }
        return true;
    }
}
