/*
 * Outside PvP, contributes level * percentUnit_100 / 100 to the secret shop's priceSalePercent at
 * the first-start bonus. The field is created when still null and added to otherwise, so stacked
 * contributions combine.
 */
using UnityEngine;

public class SP_ReduceSecretShopPrice : SkillPointBase
{
    public float    percentUnit_100;

    private MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ReduceSecretShopPriceText"), level * percentUnit_100, percentUnit_100));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        _resultPercent = new MySecurityFloat(level * percentUnit_100 * 0.01f);
        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    void MyStart(Character c)
    {
        if (Singleton<SecretShopManager>.Instance != null)
        {
            // For example, level 3 at 2 contributes 0.06, which either becomes the initial value
            // or is added to whatever value the shop already holds.
            if (Singleton<SecretShopManager>.Instance.priceSalePercent == null)
                Singleton<SecretShopManager>.Instance.priceSalePercent = new MySecurityFloat(_resultPercent.Value);
            else
                Singleton<SecretShopManager>.Instance.priceSalePercent.Value += _resultPercent.Value;
        }
    }
}
