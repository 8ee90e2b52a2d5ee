/*
 * Outside PvP, counts consecutive gambles on the same id, 428 or 429, whether they succeed or not.
 * Every third one in a row rolls pointPercent * level percent. A win spawns a character of a grade
 * taken from that gamble's grade roll.
 */
using UnityEngine;

public class SP_GetCharacWithGambleCount : SkillPointBase
{
    public float pointPercent;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    int _count;
    int _resultId = -1;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetCharacWithGambleCountText"), pointPercent * level, pointPercent));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        PlayManager.Instance.ac_np_TryGamble += AtkPowerUp;
        _resultPercent = new MySecurityFloat(pointPercent * level);
        _count = 0;
    }

    void AtkPowerUp(int resultId, int isSuccess)
    {
        if (resultId < 428 || resultId > 429)
            return;

        // Switching between the two ids restarts the streak at 1; _resultId starts at -1, so the
        // first gamble always starts a streak.
        if (_resultId != resultId)
        {
            _resultId = resultId;
            _count = 1;
        }
        else
        {
            _count++;

            // Resetting to 0 makes the next same-id gamble count as 1, so the roll comes on the
            // 3rd, 6th, 9th and so on.
            if (_count >= 3)
            {
                _count = 0;

                if (myRan.Ran(0, 100) < _resultPercent.Value)
                {
                    int nextGrade = PlayManager.Instance.GetRandomGradeFromGamble(resultId);
                    PlayManager.Instance.PopCharacter(s_Inform, nextGrade, Vector3.zero);
                }

            }
        }
    }
}
