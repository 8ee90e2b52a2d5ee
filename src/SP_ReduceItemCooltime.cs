/*
 * Outside PvP, contributes level * percentUnit_100 / 100 to the secret shop's makeTimeSalePercent
 * at the first-start bonus. The shop's field is created if still null and added to otherwise, so
 * several contributions combine.
 */
using UnityEngine;

public class SP_ReduceItemCooltime : SkillPointBase
{
    public float percentUnit_100;

    private MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ReduceItemCooltimeText"), level * percentUnit_100, percentUnit_100));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        // Percent to fraction: level 5 with percentUnit_100 1 gives 0.05.
        _resultPercent = new MySecurityFloat(level * percentUnit_100 * 0.01f);
        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    void MyStart(Character c)
    {
        if (Singleton<SecretShopManager>.Instance != null)
        {
            // The first contributor creates the shared value and later ones add to it. For
            // example, 0.05 added to an existing 0.1 gives 0.15.
            if (Singleton<SecretShopManager>.Instance.makeTimeSalePercent == null)
                Singleton<SecretShopManager>.Instance.makeTimeSalePercent = new MySecurityFloat(_resultPercent.Value);
            else
                Singleton<SecretShopManager>.Instance.makeTimeSalePercent.Value += _resultPercent.Value;
        }
    }
}
