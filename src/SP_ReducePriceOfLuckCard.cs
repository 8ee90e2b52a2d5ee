/*
 * Outside PvP, contributes level * percentUnit_100 / 100 to the luck shop's priceSalePercent at
 * the first-start bonus. The result is stored as a plain float, and nothing is applied when no
 * luck shop exists.
 */
using UnityEngine;

public class SP_ReducePriceOfLuckCard : SkillPointBase
{
    public float  percentUnit_100;

    private float _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ReducePriceOfLuckCardText"), level * percentUnit_100, percentUnit_100));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        _resultPercent = level * percentUnit_100 * 0.01f;
        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    void MyStart(Character c)
    {
        if (Singleton<LuckShopManager>.Instance != null)
        {
            // A null field is created from this contribution; otherwise the contribution is added,
            // so level 4 at 2.5 adds 0.1.
            if (Singleton<LuckShopManager>.Instance.priceSalePercent == null)
                Singleton<LuckShopManager>.Instance.priceSalePercent = new MySecurityFloat(_resultPercent);
            else
                Singleton<LuckShopManager>.Instance.priceSalePercent.Value += _resultPercent;
        }
    }
}
