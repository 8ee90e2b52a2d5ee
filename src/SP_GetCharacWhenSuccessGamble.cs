/*
 * Outside PvP, after a successful gamble on id 428 or 429, rolls pointPercent * level percent and
 * spawns a reward; with isHighClass set, only 429 counts. resultGradeOrId 0 means a random
 * character of the gamble's rolled grade whose EvolveExp is at least 10. A value below 100 means a
 * random character of that grade. Otherwise it is a character id plus 100.
 */
using UnityEngine;

public class SP_GetCharacWhenSuccessGamble : SkillPointBase
{
    public bool isHighClass;

    public int resultGradeOrId;
    public float pointPercent;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        string resultKind;
        if (resultGradeOrId == 0)
            resultKind = Localization.Get("@SP_TwoCharacReward");
        else if (resultGradeOrId < 100)
            resultKind = string.Format(Localization.Get("@SP_RandomCharacReward"), resultGradeOrId);
        else
            resultKind = GameManager.Instance.GetCharacName(resultGradeOrId - 100);

        // isHighClass only picks between two description texts; both get the same arguments.
        if (isHighClass)
            informStringList.Add(string.Format(Localization.Get("@SP_GetCharacWhenSuccessGambleText1"), pointPercent * level + 0.001f, pointPercent + 0.001f, resultKind));
        else
            informStringList.Add(string.Format(Localization.Get("@SP_GetCharacWhenSuccessGambleText0"), pointPercent * level + 0.001f, pointPercent + 0.001f, resultKind));

    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        _resultPercent = new MySecurityFloat(pointPercent * level);
        PlayManager.Instance.ac_np_TryGamble += AtkPowerUp;
    }

    void AtkPowerUp(int characId, int isSuccess)
    {
        // An isSuccess of 0 or below grants nothing.
        if (isSuccess <= 0)
            return;

        if (characId != 428 && characId != 429)
            return;

        if (isHighClass && characId != 429)
            return;

        if (myRan.Ran(0, 100) < _resultPercent.Value)
        {
            if (resultGradeOrId == 0)// 임의의 2성체
            {
                // The gamble's own grade roll picks the grade, and candidates are then drawn from
                // that grade's id range.
                int resultGrade = PlayManager.Instance.GetRandomGradeFromGamble(characId);

                int minN = 0;
                int maxN = 0;
                GameManager.Instance.GetCharacGradeNumberMinMax(resultGrade, out minN, out maxN);

                int rerollN = 0;
                // Redraws ids until one has character data with EvolveExp of at least 10; the loop
                // has no other exit, so the grade range must contain such a character.
                while (true)
                {
                    // The upper bound is maxN + 1 so that maxN itself can be drawn.
                    rerollN = myRan.Ran(minN, maxN + 1);

                    if (GameManager.Instance.characterInform[rerollN] != null)
                    {
                        if (GameManager.Instance.characterInform[rerollN].EvolveExp >= 10)
                            break;
                    }

                }

                // Adds 100 so the drawn id is passed in the specific-character form.
                PlayManager.Instance.PopCharacter(s_Inform, rerollN + 100, Vector3.zero);
            }
            else
                PlayManager.Instance.PopCharacter(s_Inform, resultGradeOrId, Vector3.zero);
        }
    }
}
