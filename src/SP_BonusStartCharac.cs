/*
 * Gives extra characters through a skill point, either at the first start bonus or after a boss
 * kill. Init builds the description text. Outside PvP, InGameInit rolls once per game against
 * pointPercent * level. On a win, it subscribes Gen to one of two PlayManager events, chosen by
 * isAfterKillBoss. Gen then spawns count characters of the configured grade or id.
 */
using UnityEngine;

public class SP_BonusStartCharac : SkillPointBase
{
    public bool isAfterKillBoss;    //xxx 처치 후 xxx 개 얻기
    public int grade;
    public int count;
    public float pointPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;


        string forFrontString;
        if (isAfterKillBoss)
            forFrontString = Localization.Get("@SP_BonusStartCharacText0");
        else
            forFrontString = Localization.Get("@SP_BonusStartCharacText1");

        string whatChaapKind;
        if (grade < 100)
            whatChaapKind = string.Format(Localization.Get("@SP_BonusStartCharacReward"), grade);
        else
            whatChaapKind = GameManager.Instance.GetCharacName(grade - 100);

        // The arguments are the current percent, the per-level percent, the reward text and the
        // count, and both percents are nudged up by 0.001; pointPercent 2 at level 3 shows 6.001
        // and 2.001.
        informStringList.Add(string.Format(forFrontString, pointPercent * level + 0.001f, pointPercent + 0.001f, whatChaapKind, count));

    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        BaseInGameInit();

        // The roll decides once per game whether Gen is attached at all; pointPercent 2 at level 5
        // attaches it on draws below 10.
        if(RandomManager.GetRan().Ran(0, 100) < pointPercent * level)
        {
            if (isAfterKillBoss)
                PlayManager.Instance.ac_cp_bossKillBonus += Gen;
            else
                PlayManager.Instance.ac_cp_FirstStartBonus += Gen;

        }
        
    }

    void Gen(Character nothing)
    {
        if(isAfterKillBoss == true)
        {
            // Boss-kill path: once StageLevel is above 15, Gen returns before unsubscribing, so it
            // stays attached but grants nothing.
            if (PlayManager.Instance.StageLevel.Value > 15)
                return;

            // Unsubscribes itself before spawning, so a boss kill at stage 15 or lower grants the
            // characters only once.
            PlayManager.Instance.ac_cp_bossKillBonus -= Gen;
        }

        Vector3 temp = new Vector3(0, 0, 0);

        // Uses the same encoding as Init: below 100 is a grade, 100 and up is a character id plus
        // 100; every spawn uses the origin position.
        for (int i = 0; i < count; i++)
            PlayManager.Instance.PopCharacter(s_Inform, grade, temp);

    }
}
