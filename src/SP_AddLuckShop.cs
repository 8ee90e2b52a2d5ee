/*
 * Skill-point effect that gives a game a luck shop. Outside PvP it creates the shop manager only
 * if none exists, pushes it into the object pool, and marks the stage's main skill type. For a
 * game that is not being loaded, it defers setup to the play manager's awake event. In PvP it
 * creates the manager if needed and initializes it at once in PvP mode.
 */
using UnityEngine;

public class SP_AddLuckShop : SkillPointBase
{
    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(Localization.Get("@SP_AddLuckShopText"));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (Singleton<LuckShopManager>.Instance == null && !isPvp)
        {
            var obj = new GameObject("LuckShopManager");
            obj.transform.parent = PlayManager.Instance.transform;

            obj.AddComponent<LuckShopManager>();
            ObjectPoolManager.Push("LuckShopManager", obj);

            StageManager.Instance.mainSkillType = StageManager.MainSkillType.LuckPeriod;

            if (!GameManager.Instance.isLoadingIngame)
                PlayManager.Instance.awakeAction += NoLoad;
        }

        else if (isPvp)
        {
            if (Singleton<LuckShopManager>.Instance == null)
            {
                var obj = new GameObject("LuckShopManager");

                obj.transform.parent = PlayManager.Instance.transform;
                obj.AddComponent<LuckShopManager>();
            }

            Singleton<LuckShopManager>.Instance.Init(true);
        }
    }

    void NoLoad(int value)
    {
        // Pops the pooled object back out by name before Init(false) and Set run on the singleton.
        ObjectPoolManager.Pop("LuckShopManager", Vector3.zero);
        if (Singleton<LuckShopManager>.Instance != null)
        {
            Singleton<LuckShopManager>.Instance.Init(false);
            Singleton<LuckShopManager>.Instance.Set();
        }
    }
}
