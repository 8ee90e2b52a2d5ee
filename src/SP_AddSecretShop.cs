/*
 * Skill-point effect that gives a game a secret shop, following the same steps as the luck-shop
 * skill. Outside PvP it creates the manager only if none exists, sets the shop end index to 454,
 * pools the object and marks the stage's main skill type. A game that is not being loaded defers
 * Init(false) and SetChart to the awake event. PvP creates the manager if missing and initializes
 * it immediately in PvP mode.
 */
using UnityEngine;

public class SP_AddSecretShop : SkillPointBase
{
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(Localization.Get("@SP_AddSecretShopText"));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (Singleton<SecretShopManager>.Instance == null && !isPvp)
        {
            PlayManager.Instance.ShopEndIdx = new MySecurityInt(454, MySecurity.MySecurityType.none);

            var obj = new GameObject("SecretShopManager");
            obj.transform.parent = PlayManager.Instance.transform;

            obj.AddComponent<SecretShopManager>();
            ObjectPoolManager.Push("SecretShopManager", obj);

            StageManager.Instance.mainSkillType = StageManager.MainSkillType.SecretShop;

            // When the game is being loaded, NoLoad is not hooked, so the pooled object is neither
            // popped nor initialized here.
            if (!GameManager.Instance.isLoadingIngame)
                PlayManager.Instance.awakeAction += NoLoad;
        }
        else if (isPvp)
        {
            if (Singleton<SecretShopManager>.Instance == null)
            {
                var obj = new GameObject("SecretShopManager");

                obj.transform.parent = PlayManager.Instance.transform;
                obj.AddComponent<SecretShopManager>();
            }

            Singleton<SecretShopManager>.Instance.Init(true);
        }
    }

    void NoLoad(int value)
    {
        ObjectPoolManager.Pop("SecretShopManager", Vector3.zero);
        if (Singleton<SecretShopManager>.Instance != null)
        {
            Singleton<SecretShopManager>.Instance.Init(false);
            Singleton<SecretShopManager>.Instance.SetChart();
        }
    }
}
