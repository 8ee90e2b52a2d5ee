/*
 * A weapon passive that raises the base attack power of characters passed to the play manager's
 * character-bonus callback, once the weapon's level reaches unlockLevel. Init only builds the
 * description text and grade value for the lobby. InGameInit computes the bonus and hooks
 * AtkPowerUp into that callback.
 */
using UnityEngine;
using System.Collections.Generic;

#region Additional Code
public class WP_AtkPowerPercent_All : WeaponBase
{
    public int atkPowerPercent;
    public float interpolateValueUnit;

    MySecurityFloat _resultAtkPowerPercent;

    public override int Init(int type, int stat)
    {
        informStringList = new List<string>();

        if (unlockLevel > 0)
            informStringList.Add(string.Format(Localization.Get("@WP_ConditionText0"), unlockLevel));
        if (mustClassType < 10)
            informStringList.Add(string.Format(Localization.Get("@WP_ConditionText1"), GameManager.Instance.GetCharacName(mustClassType)));

        string atpStr;
        // A stat of 0 or more is scaled by 40: atkPowerPercent 5, interpolateValueUnit 0.01 and
        // stat 2 give 80 and the text 5.8. A negative stat shows the range 5~105 instead.
        if (stat >= 0)
        {
            stat *= 40;
            atpStr = (atkPowerPercent + interpolateValueUnit * stat).ToString("0.0");
        }
        else
        {
            atpStr = (atkPowerPercent).ToString() + "~" +
                (atkPowerPercent + Mathf.RoundToInt(interpolateValueUnit * 10000f)).ToString();
        }
        informStringList.Add(string.Format(Localization.Get("@WP_AtkPowerPercent_AllText"), atpStr));

        if (stat >= 0)
        {
            return InitAddGrade(stat);
        }
        return 0;
    }

    public override void InGameInit(bool isPvp = false)
    {
        informStringList = new List<string>();

        int statNum = _stat * 40;
        // Stored as a fraction: the same 5, 0.01 and stat 2 give 0.05 + 0.008 = 0.058.
        _resultAtkPowerPercent = new MySecurityFloat(atkPowerPercent * 0.01f + interpolateValueUnit * statNum * 0.01f);

        if (_level.Value >= unlockLevel)
        {
            // PvP only subscribes the bonus; the description line and InitAddGrade run only
            // outside PvP.
            if (isPvp)
            {
                Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
            }
            else
            {
                PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
                informStringList.Add(string.Format(Localization.Get("@WP_AtkPowerPercent_AllText"), (_resultAtkPowerPercent.Value * 100).ToString("0.0")));

                InitAddGrade(statNum);
            }
        }
    }

    private void AtkPowerUp(Character charac)
    {
        Attack atk = charac.attack;
        // Adds that fraction of the current value, so 0.058 turns 200 into 211.6.
        atk.OriAttackPower.Value += atk.OriAttackPower.Value * _resultAtkPowerPercent.Value;
        atk.UpdateData(false);
    }
}
#endregion
