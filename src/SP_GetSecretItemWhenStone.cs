/*
 * When the tracked stone monster dies, picks a secret-shop item tier of 1, 2 or 3 with odds that
 * grow with the skill level, or grants nothing. InGameInit stores the level and hooks either load
 * completion (reload) or the start bonus (fresh start). Both paths end by subscribing GenStone to
 * the stone-bonus event. GenStone keeps exactly one stone's death hooked. DeadStone picks a tier
 * and an item id, then defers granting to the main thread through GetItem, with _itemId carrying
 * the choice between the two calls.
 */
using UnityEngine;

public class SP_GetSecretItemWhenStone : SkillPointBase
{
    private MySecurityInt _curLevel;
    /// <summary>
    /// Stone whose death is currently hooked, kept so the hook can be removed once a newer stone
    /// replaces it.
    /// </summary>
    private Character _preStoneCharac;
    /// <summary>
    /// Written by DeadStone and read later by GetItem on the main thread.
    /// </summary>
    private int _itemId;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetSecretItemWhenStoneText")
            , GetPercent(1, level)
            , GetPercent(2, level)
            , GetPercent(3, level)
            ));
    }

    /// <summary>
    /// Returns a tier's percent chance at a skill level. Any level other than 0 to 4 uses the
    /// default row, and an unknown tier returns 100. The three tiers sum to 25 at level 1 and to 60
    /// at level 5.
    /// </summary>
    int GetPercent(int itemLevel, int pointLevel)
    {
        switch (itemLevel)
        {
            case 1:
                {
                    switch (pointLevel)
                    {
                        case 0: return 0;
                        case 1: return 15;
                        case 2: return 18;
                        case 3: return 21;
                        case 4: return 25;
                        default: return 30;
                    }
                }
            case 2:
                {
                    switch (pointLevel)
                    {
                        case 0: return 0;
                        case 1: return 8;
                        case 2: return 11;
                        case 3: return 14;
                        case 4: return 17;
                        default: return 20;
                    }
                }
            case 3:
                {
                    switch (pointLevel)
                    {
                        case 0: return 0;
                        case 1: return 2;
                        case 2: return 4;
                        case 3: return 6;
                        case 4: return 8;
                        default: return 10;
                    }
                }
        }

        return 100;
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        _curLevel = new MySecurityInt(level, MySecurity.MySecurityType.none);

        // On a reload the stone already exists, so it is hooked once loading completes and later
        // stones are hooked as they appear; on a fresh start each new stone is hooked as it appears.
        if (GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.loadCompAction += LoadComp;
        }
        else
            PlayManager.Instance.ac_np_startBonus += AddGenStone;
    }

    void LoadComp()
    {
        // Only the first stone found is hooked here; later stones arrive through the stone-bonus
        // event that AddGenStone subscribes.
        foreach (var monster in MonsterManager.Instance.monsterList)
        {
            if (monster.IsContain(Character.CharacType.Stone))
            {
                GenStone(monster);
                break;
            }
        }

        // The argument is ignored; AddGenStone only subscribes GenStone.
        AddGenStone(0);
    }

    void AddGenStone(int a)
    {
        EventManager.Instance.af_stoneBonus += GenStone;
    }

    private void GenStone(Character stoneCharac)
    {
        // Removing the previous stone's handler leaves a single death handler active, so only the
        // latest stone can trigger the reward.
        if (_preStoneCharac != null)
            _preStoneCharac.hp.additionalDie -= DeadStone;

        _preStoneCharac = stoneCharac;

        stoneCharac.hp.additionalDie += DeadStone;
    }

    private void DeadStone(Character stoneCharac)
    {
        if (Singleton<SecretShopManager>.Instance == null)
            return;

        int itemLevel = 0;
        // Each tier's percent is subtracted in order until rand goes negative. At level 1, a roll
        // of 10 becomes -5 and gives tier 1. A roll of 20 becomes 5, then -3, and gives tier 2. A
        // roll of 24 ends at -1 and gives tier 3. A roll of 25 ends at 0 and gives nothing.
        int rand = new System.Random().Next(0, 100);

        for (int i = 1;i<4;i++)
        {
            rand -= GetPercent(i, _curLevel.Value);

            if (rand < 0)
            {
                itemLevel = i;
                break;
            }
        }

        // 발동할 레벨
        if (itemLevel != 0)
        {
            // Redraws until the id is not among the scroll ids, so a scroll id is never granted.
            // The loop continues for as long as the draws keep returning scroll ids.
            do
            {
                _itemId = Singleton<SecretShopManager>.Instance.GetRandomItemId(itemLevel).Value;
            } while (Singleton<SecretShopManager>.Instance.GetScrollIds().Contains(_itemId));
            
            // Granting runs on the main thread via GetItem, which reads the _itemId set just
            // above.
            EmptySingleton<p_PlayManager>.Instance.CallToMainThread(GetItem);
        }
    }

    void GetItem()
    {
        Singleton<SecretShopManager>.Instance.AddHavingItem(_itemId, 100);
    }

#endregion
}
