/*
 * Outside PvP, each successful gamble by character id 429 has a chance to add a luck-shop item.
 * Init adds the description text only when BaseInit succeeds. InGameInit stores the chance as
 * pointPercent * level and subscribes AtkPowerUp to the gamble event, which then rolls against
 * that chance.
 */
using UnityEngine;

public class SP_GetLuckCardWhenGamble : SkillPointBase
{
    public int    pointPercent;

    private MySecurityInt _resultPercent;
#region MonoBehaviours

    private MyRan myRan;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetLuckCardWhenGambleText"), pointPercent * level, pointPercent));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        myRan = RandomManager.GetRan();
        // Whole-percent chance: pointPercent 2 at level 5 stores 10.
        _resultPercent = new MySecurityInt(pointPercent * level, MySecurity.MySecurityType.none);
        PlayManager.Instance.ac_np_TryGamble += AtkPowerUp;
    }

    void AtkPowerUp(int characId, int isSuccess)
    {
        // Failed gambles (isSuccess zero or below) and every other character id return before any
        // roll.
        if (isSuccess <= 0 || characId != 429)
            return;

        if (myRan.Ran(0, 100) < _resultPercent.Value)
            if (Singleton<LuckShopManager>.Instance != null)
                Singleton<LuckShopManager>.Instance.AddHavingItem(true, false);
    }

#endregion
}
