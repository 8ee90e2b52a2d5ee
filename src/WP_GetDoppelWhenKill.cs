/*
 * Gives each dying monster a chance to spawn character 508 for the player, outside PvP. InGameInit
 * attaches Die to every listed monster right away. It also subscribes AddMons to the start-bonus
 * event, which reattaches Die to the current list. The percent is shown, then rescaled to a
 * threshold out of 10000 that Die rolls against.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP_GetDoppelWhenKill : WeaponBase
{
    public float percent;
    public float interpolateValueUnit;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public WP_GetDoppelWhenKill()
    {
    }

    /// <summary>
    /// Returns 0 for a negative stat, which only asks for the range text.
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
            // The upper end adds 10000 unit steps, rounded; with percent 1 and unit 0.001 it reads
            // "1~11".
            rangeText = percent.ToString() + "~" + (percent + Mathf.RoundToInt(interpolateValueUnit * 10000)).ToString();
        }
        informStringList.Add(string.Format(Localization.Get("@WP_GetDoppelWhenKillText"), rangeText));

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
        // The generator must be set before any Die call, which needs it for its roll.
        myRan = RandomManager.GetRan();
        int plusStat = _stat * 40;
        
		// Handlers are attached both now and on each start bonus; a monster still in the list at
		// both points keeps a single Die handler and rolls once.
		PlayManager.Instance.ac_np_startBonus += AddMons;
		foreach(var monster in MonsterManager.Instance.allMonsterList)
		{
            monster.hp.additionalDie += Die;
        }
		
        // Die reads this field, so the threshold in effect is the value after the scaling below,
        // e.g. 0.8 becomes 80.
        _resultPercent = new MySecurityFloat(percent + interpolateValueUnit * plusStat);
        informStringList.Add(string.Format(Localization.Get("@WP_GetDoppelWhenKillText"), _resultPercent.Value.ToString("0.0")));
        _resultPercent.Value *= 100;
        InitAddGrade(plusStat);
    }
	
	/// <summary>
	/// The int argument is unused; the list is read fresh each call.
	/// </summary>
	void AddMons(int a)
	{
        foreach (var monster in MonsterManager.Instance.allMonsterList)
        {
            // Removing before adding keeps one Die per monster however many times AddMons runs.
            monster.hp.additionalDie -= Die;
            monster.hp.additionalDie += Die;
        }
    }
	
    /// <summary>
    /// The dead character is not used; the spawn goes to Vector3.zero.
    /// </summary>
    void Die(Character bossCharac)
    {
        if (myRan.Ran(0, 10000) < _resultPercent.Value)
        {
            // s_Inform is passed through as given, with 508 as the id and false as the last flag.
            PlayManager.Instance.PopCharacter(s_Inform, 508, Vector3.zero, false);
        }
    }
}
