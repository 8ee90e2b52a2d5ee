/*
 * Makes a secret shop purchase free by chance. The shop's price hook calls FF with an item and a
 * price. FF returns 0 when a roll falls below a percent looked up from the item's grade and this
 * skill's level, and otherwise returns the price. Init shows the percents for grades 1, 2 and 3 at
 * the current level. If no SecretShopManager exists at InGameInit, the hook is attached on the
 * start bonus event; outside PvP only.
 */
using UnityEngine;

public class SP_FreeSecretItem : SkillPointBase
{
    MyRan myRan;

    MySecurityInt _level;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        // The arguments are the grade 1, 2 and 3 percents at this level; level 2 shows 4, 2 and 0.
        informStringList.Add(string.Format(Localization.Get("@SP_FreeSecretItemText"), GetPercent(1, level), GetPercent(2, level), GetPercent(3, level)));
    }

    /// <summary>
    /// This is a fixed table by item grade, then skill level. Grade 1 gives 2, 4 or 6, grade 2
    /// gives 1, 2 or 3, and grade 3 gives 0, 0 or 1 for levels 1 to 3. Any other grade or level
    /// falls through to 0, so levels above 3 get no chance.
    /// </summary>
    int GetPercent(int itemLevel, int pointLevel)
    {
        switch (itemLevel)
        {
            case 1:
                switch (pointLevel)
                {
                    case 1:
                        return 2;
                    case 2:
                        return 4;
                    case 3:
                        return 6;
                }
                break;
            case 2:
                switch (pointLevel)
                {
                    case 1:
                        return 1;
                    case 2:
                        return 2;
                    case 3:
                        return 3;
                }
                break;
            case 3:
                switch (pointLevel)
                {
                    case 1:
                        return 0;
                    case 2:
                        return 0;
                    case 3:
                        return 1;
                }
                break;
        }
        return 0;
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        _level = new MySecurityInt(level, MySecurity.MySecurityType.none);

        if (Singleton<SecretShopManager>.Instance != null)
            Singleton<SecretShopManager>.Instance.getPriceAction += FF;
        else
            PlayManager.Instance.ac_np_startBonus += MyStart;

    }

    void MyStart(int c)
    {
        if (Singleton<SecretShopManager>.Instance != null)
            Singleton<SecretShopManager>.Instance.getPriceAction += FF;
    }

    int FF(int itemId, int price)
    {
        // The grade comes from the shop for itemId; a grade 1 item at level 3 gets 6 percent.
        int resultPercent = GetPercent(Singleton<SecretShopManager>.Instance.GetGrade(itemId), _level.Value);

        // A draw below resultPercent makes the price 0 and names the item in a screen message;
        // otherwise the given price passes through.
        if (myRan.Ran(0, 100) < resultPercent)
        {
            EventManager.Instance.ShowInformToScreenCenter(s_Inform, GameManager.Instance.GetCharacName(itemId) + Localization.Get("@IsSellFree"), null);
            return 0;
        }
        else
            return price;
    }
}
