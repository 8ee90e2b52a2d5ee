/*
 * Computes a speed-up for shot objects and, in a run, hands it to the play manager. Init builds
 * the description lines and a value or range text, and returns InitAddGrade's result. InGameInit
 * recomputes the value from _stat as a fraction and shows it as a percentage. It then gives the
 * value to PvpPlayManager or PlayManager, unless a game is loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_AccelShootObj : WeaponBase
{
    public int accelPercent;
    public float interpolateValueUnit;

    /// <summary>
    /// Stored as a fraction: accelPercent 10, unit 0.05 and _stat 2 give 0.1 + 0.05 * 80 * 0.01 =
    /// 0.14.
    /// </summary>
    MySecurityFloat _resultAccelPercent;

    public WP_AccelShootObj()
    {
    }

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
        // With stat 2 the value is 10 + 0.05 * 80 = 14.0. A negative stat shows a range ending at
        // the base plus 10000 unit steps, rounded, and returns 0.
        if (stat >= 0)
        {
            stat *= 40;
            rangeText = (accelPercent + interpolateValueUnit * stat).ToString("0.0");
        }
        else
        {
            rangeText = accelPercent.ToString() + "~" + (accelPercent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
        }
        informStringList.Add(string.Format(Localization.Get("@WP_AccelShootObjText"), rangeText));

        if (stat >= 0)
            return InitAddGrade(stat);

        return 0;
    }

    public override void InGameInit(bool isPvp = false)
    {
        informStringList = new List<string>();
        int plusStat = _stat * 40;
        // Computed before the level check, so the field is set even when the perk stays locked.
        _resultAccelPercent = new MySecurityFloat(accelPercent * 0.01f + interpolateValueUnit * plusStat * 0.01f);
        // Below the unlock level the perk shows no text and assigns no acceleration.
        if (_level.Value >= unlockLevel)
        {
            // Multiplying by 100 turns the fraction back into a percentage; no format string is
            // given here.
            informStringList.Add(string.Format(Localization.Get("@WP_AccelShootObjText"), _resultAccelPercent.Value * 100));
            InitAddGrade(plusStat);

            // While a game is loading, the text and grade are still set but neither manager
            // receives the value.
            if (!GameManager.Instance.isLoadingIngame)
            {
                if (isPvp)
                {
                    Singleton<PvpPlayManager>.Instance.item_shootObjAccelPercent = _resultAccelPercent;
                }
                else
                {
                    PlayManager.Instance.item_shootObjAccelPercent = _resultAccelPercent;
                }
            }
        }
    }
}
