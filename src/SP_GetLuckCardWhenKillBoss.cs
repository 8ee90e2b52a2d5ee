/*
 * Outside PvP, each boss kill has a chance to add a luck-shop item. InGameInit stores pointPercent
 * * level as the chance and subscribes AtkPowerUp to the boss-kill event. The killed boss passed
 * to the handler is not read.
 */
using UnityEngine;

public class SP_GetLuckCardWhenKillBoss : SkillPointBase
{
    public int    pointPercent;

    private MySecurityInt _resultPercent;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetLuckCardWhenKillBossText"), pointPercent * level, pointPercent));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        BaseInGameInit();

        _resultPercent = new MySecurityInt(pointPercent * level, MySecurity.MySecurityType.none);
        PlayManager.Instance.ac_cp_bossKillBonus += AtkPowerUp;
    }

    void AtkPowerUp(Character bossCharac)
    { 
        // System.Random.Next(0, 100) yields 0 to 99, so a stored 15 succeeds on 15 of 100
        // outcomes, and 100 or more always succeeds.
        if (new System.Random().Next(0, 100) < _resultPercent.Value)
            if (Singleton<LuckShopManager>.Instance != null)
                Singleton<LuckShopManager>.Instance.AddHavingItem(true, false);
    }

#endregion
}
