/*
 * At game start, outside PvP and only when isLoadingIngame is false, adds level items to the luck
 * shop's holdings after a 0.2 s delay.
 */
using UnityEngine;

public class SP_BonusStartLuckCard : SkillPointBase
{
    MySecurityInt _level;
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_BonusStartLuckCardText"), level, 1));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        // Kept in _level because FF runs later, through the delayed Invoke, and needs the level
        // then.
        _level = new MySecurityInt(level, MySecurity.MySecurityType.none);
                
        if (GameManager.Instance.isLoadingIngame == false)
            PlayManager.Instance.ac_np_startBonus += MyStart;
    }

    void MyStart(int c)
    {
        // Unity's Invoke finds FF by its name string, so renaming FF stops the items from being
        // added.
        Invoke("FF", 0.2f);
    }

    void FF()
    {
        // Nothing happens if no LuckShopManager exists; at level 3, AddHavingItem is called three
        // times.
        if (Singleton<LuckShopManager>.Instance != null)
        {
            for (int i = 0; i < _level.Value; i++)
                Singleton<LuckShopManager>.Instance.AddHavingItem(false, false);
        }

    }
}
