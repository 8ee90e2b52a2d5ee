/*
 * Outside PvP, after any compose whose result grade is at least composeGrade, rolls pointPercent *
 * level percent. A win spawns resultGradeOrId, which is a grade below 100 or a character id plus
 * 100. Init shows the threshold grade, the two percents without the 0.001 nudge, and the reward
 * text.
 */
using UnityEngine;

public class SP_GetCharacWhenCompose : SkillPointBase
{
    public int composeGrade;

    public int resultGradeOrId;
    public float pointPercent;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        string resultKind;
        if (resultGradeOrId < 100)
            resultKind = string.Format(Localization.Get("@SP_RandomCharacReward"), resultGradeOrId);
        else
            resultKind = GameManager.Instance.GetCharacName(resultGradeOrId - 100);

        informStringList.Add(string.Format(Localization.Get("@SP_GetCharacWhenComposeText"), composeGrade, pointPercent * level, pointPercent, resultKind));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        PlayManager.Instance.ac_np_ComposeBonus += AtkPowerUp;
        _resultPercent = new MySecurityFloat(pointPercent * level);
    }

    void AtkPowerUp(Character charac, int preCharacId)
    {
        // Results of a lower grade are ignored; with composeGrade 3, results of grade 3 or higher
        // roll.
        if (charac.grade < composeGrade)
            return;

        // pointPercent 2 at level 5 gives 10, so draws below 10 spawn.
        if (myRan.Ran(0, 100) < _resultPercent.Value)
        {
            PlayManager.Instance.PopCharacter(s_Inform, resultGradeOrId, Vector3.zero);
        }
    }
}
