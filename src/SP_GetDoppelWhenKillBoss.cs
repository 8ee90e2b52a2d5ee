/*
 * Outside PvP, rolls pointPercent * level percent on each boss kill and spawns character id 508 on
 * a win.
 */
using UnityEngine;

public class SP_GetDoppelWhenKillBoss : SkillPointBase
{
    public float pointPercent;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetDoppelWhenKillBossText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        _resultPercent = new MySecurityFloat(pointPercent * level);

        PlayManager.Instance.ac_cp_bossKillBonus += AtkPowerUp;
    }

    void AtkPowerUp(Character bossCharac)
    {
        // pointPercent 3 at level 2 gives 6, so draws below 6 win.
        if (myRan.Ran(0, 100) < _resultPercent.Value)
        {
            // Once isGoingToLobby is set, a winning roll spawns nothing; the roll is still drawn.
            if (PlayManager.Instance.isGoingToLobby == false)
            {
                PlayManager.Instance.PopCharacter(s_Inform, 508, Vector3.zero);
            }
        }
    }
}
