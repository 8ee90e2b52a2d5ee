/*
 * Gives a chance of one dark soul whenever a monster dies, outside PvP. InGameInit computes a
 * percent, shows it, then rescales it to a threshold out of 10000. It subscribes AddMons to the
 * start-bonus event; each call attaches Die to every monster currently listed. Die rolls against
 * the threshold, grants the soul and shows a pooled jewel above the dead character.
 */
using UnityEngine;
using System.Collections.Generic;

public class WP_GetDarksoulWhenKill : WeaponBase
{
    public float percent;
    public float interpolateValueUnit;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public WP_GetDarksoulWhenKill()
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
        if (stat >= 0)
        {
            stat *= 40;
            rangeText = (percent + interpolateValueUnit * stat).ToString("0.0");
        }
        else
        {
            rangeText = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
        }
        informStringList.Add(string.Format(Localization.Get("@WP_GetDarksoulWhenKillText"), rangeText));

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

        // The list is rebuilt before the level check, so a locked perk shows no lines in game.
        informStringList = new List<string>();
        if (_level.Value < unlockLevel)
            return;
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
		
		// Monsters that die before the next start-bonus call get no Die handler from this perk.
		PlayManager.Instance.ac_np_startBonus += AddMons;
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(string.Format(Localization.Get("@WP_GetDarksoulWhenKillText"), _resultPercent.Value.ToString("0.0")));
        // Must follow the text line: 2.5 is shown as 2.5 and then becomes 250 for the roll in Die.
        _resultPercent.Value *= 100;
        InitAddGrade(plusStat);
    }

    /// <summary>
    /// The int argument is not used. Each call subscribes Die to every monster in allMonsterList at
    /// that moment.
    /// </summary>
    void AddMons(int a)
    {
        foreach (var monster in MonsterManager.Instance.allMonsterList)
        {
            monster.hp.additionalDie += Die;
        }
    }
	
    void Die(Character charac)
    {
        // With a threshold of 250, the roll must come out below 250 from Ran(0, 10000).
        if (myRan.Ran(0, 10000) < _resultPercent.Value)
        {
            PlayManager.Instance.AddDarkSoul(1);
            // If the pool returns nothing, the soul is still added and only the visual is skipped.
            ObjBase jewelBase = BaseObjPoolManager.Pop("jewel");
            if (jewelBase != null) {
                // Placed 2 units above the top of the character's height.
                jewelBase.pos = charac.myPos + new Vector2(0, charac.height + 2);
                jewelBase.GetComp<CoinAnimation>("CoinAnimation").Number(1);
            }
        }
    }
}
