/*
 * Outside PvP, rolls pointPercent * level percent on each monster death, and a win spawns
 * gradeOrId. The roll runs inside the death handler, but the spawn is queued through
 * CallToMainThread.
 */
using UnityEngine;

public class SP_GetCharacWhenKill : SkillPointBase
{
    public int gradeOrId;

    MyRan myRan;
    public float pointPercent;
    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        float realPercent = pointPercent * level;

        string resultKind;
        // Below 100 means a random character of that grade; otherwise it names character id
        // gradeOrId - 100.
        if (gradeOrId < 100)
            resultKind = string.Format(Localization.Get("@SP_RandomCharacReward"), gradeOrId);
        else
            resultKind = GameManager.Instance.GetCharacName(gradeOrId - 100);

        informStringList.Add(string.Format(Localization.Get("@SP_GetCharacWhenKillText"), realPercent, pointPercent, resultKind));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        PlayManager.Instance.ac_cp_monDieBonus += AtkPowerUp;
        _resultPercent = new MySecurityFloat(pointPercent * level);
    }

    void AtkPowerUp(Character charac)
    {
        // pointPercent 0.5 at level 4 gives 2, so draws below 2 spawn.
        if (myRan.Ran(0, 100) < _resultPercent.Value)
        {
            // PopCharac is queued instead of called directly, so PopCharacter runs on the main
            // thread even if the death event fires elsewhere.
            EmptySingleton<p_PlayManager>.Instance.CallToMainThread(PopCharac);
        }
    }

    void PopCharac()
    {
        PlayManager.Instance.PopCharacter(s_Inform, gradeOrId, Vector3.zero);
    }
}
