/*
 * Adds a flat bonus attack power to each character of one grade when the character bonus event
 * fires. It also works in PvP, where it subscribes to PvpPlayManager instead of PlayManager.
 */
using UnityEngine;

public class SP_FixAtkPowerUp : SkillPointBase
{
    public int grade;
    public float powerUnit;

    MySecurityInt _level;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_FixAtkPowerUpText"), grade, powerUnit * level + 0.001f, powerUnit + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        // Stored before the mode branch, so AtkPowerUp has the level in both PvP and normal play.
        _level = new MySecurityInt(level, MySecurity.MySecurityType.none);

        if (isPvp)
            Singleton<PvpPlayManager>.Instance.ac_cp_characBonus += AtkPowerUp;
        else
            PlayManager.Instance.ac_cp_characBonus += AtkPowerUp;
    }

    void AtkPowerUp(Character charac)
    {
        if (charac.grade != grade)
            return;

        // Level 3 with powerUnit 2 adds 6 to the base bonus; UpdateData is then called so the
        // attack refreshes from the new value.
        charac.attack.OriBonusAttackPower.Value += _level.Value * powerUnit;
        charac.attack.UpdateData();
    }
}
