/*
 * Raises each character's run speed by pointPercent * level percent, in both PvP and normal play.
 * InGameInit stores the percent before branching, so both paths share it. It then subscribes
 * AtkPowerUp to the per-character bonus event of whichever play manager applies.
 */
using UnityEngine;

public class SP_RunSpeed : SkillPointBase
{
    public float    pointPercent;

    private MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_RunSpeedText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        _resultPercent = new MySecurityFloat(pointPercent * level);

        if (isPvp)
        {
            Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
            return;
        }
        
        PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
    }

    void AtkPowerUp(Character charac)
    {
        Run run = charac.run;
        // Percent becomes a fraction added to the run bonus: 5 adds 0.05.
        run.BonusRunSpeedPercent += _resultPercent.Value * 0.01f;
    }
}
