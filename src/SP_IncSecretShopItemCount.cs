/*
 * Outside PvP, adds entries to the secret shop's item chart through FF each time the shop raises
 * setAction. If the shop exists at InGameInit, FF is hooked immediately. Otherwise MyStart waits
 * for the start bonus, hooks FF, and then either rebuilds the chart (fresh start) or adds the
 * entries directly (reload).
 */
using UnityEngine;

public class SP_IncSecretShopItemCount : SkillPointBase
{
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_IncSecretShopItemCountText")));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        if (Singleton<SecretShopManager>.Instance != null)
            Singleton<SecretShopManager>.Instance.setAction += FF;
        else
            PlayManager.Instance.ac_np_startBonus += MyStart;
    }

    void MyStart(int c)
    {
        if (Singleton<SecretShopManager>.Instance != null)
        {
            Singleton<SecretShopManager>.Instance.setAction += FF;
            
            // A fresh start calls SetChart(-1). A reload calls AddItemChart(4, false) directly,
            // the same call FF makes.
            if (!GameManager.Instance.isLoadingIngame)
                Singleton<SecretShopManager>.Instance.SetChart(-1);
            else
                Singleton<SecretShopManager>.Instance.AddItemChart(4, false);
        }
    }

    void FF(float f)
    {
        Singleton<SecretShopManager>.Instance.AddItemChart(4, false);
    }
}
