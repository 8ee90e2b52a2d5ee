/*
 * Shop lobby stage that holds the list of goods and the tab names, and starts purchase requests.
 * ClearDatas must run before any tab names or goods are added, because it creates both
 * collections. Tap records the current tab. BuyItem picks a confirmation from that tab, the goods'
 * cost type and its iabId, and the confirm window calls back into Confirm. Confirm checks the shop
 * version, then sends the purchase to the platform store or to ConnectServer. SuccessBuyChest
 * plays the chest animation for the result.
 */
using UnityEngine;


using System.Collections.Generic;
using Prime31;
using System.Linq;
using System;

public class ShopLobby : LobbyStage
{
    private static ShopLobby _instance = null;

    // 각 창 별 가지고 있는 객체들에 대한 참조
    public ShopWindow shopWindow;

    /// <summary>
    /// Goods list. It is null until ClearDatas runs; in that state the getters below return 0,
    /// false or null.
    /// </summary>
    private List<ShopGoodsData> shopGoodList;
    public int GetShopItemCount { get { if (shopGoodList == null) return 0; return shopGoodList.Count; } }
    public bool HasShopGoods { get { if (shopGoodList == null || shopGoodList.Count == 0) return false; return true; } }

    private Dictionary<int, string> shopTabNames;

    private static bool isTestShopMode = false;
    public static bool IsTestShopMode { get { return isTestShopMode; } set { isTestShopMode = value; } }

    public int shopVersion = 0;
    public Dictionary<int, string> ShopTabs { get { return shopTabNames; } }
    /// <summary>
    /// Indexes the dictionary directly, so an unknown tabId throws KeyNotFoundException.
    /// </summary>
    public string GetTabName(int tabId) { return shopTabNames[tabId]; }

    /// <summary>
    /// Tab index set by Tap. On tab 2, jewel-priced goods take the ticket path in BuyItem and the
    /// chest request in Confirm.
    /// </summary>
    int _curTab = 0;

    public override void OnDestroy()
    {
        _instance = null;

        DestroyLink.Play(this);
    }

    public override void Init()
    {
        _instance = this;
        shopWindow = LobbyManager.Instance.scene_Shop;
        shopWindow.Awake();
        // The window is woken by hand and then hidden together with its buy animation window, so
        // it stays inactive until Enter.
        shopWindow.gameObject.SetActive(false);
        shopWindow.buyAnimationWindow.gameObject.SetActive(false);
    }

    public override void Enter()
    {
        shopWindow.gameObject.SetActive(true);
    }

    public override void Leave()
    {
        shopWindow.gameObject.SetActive(false);
    }

    public override void Update()
    {

    }

    public void ClearDatas()
    {
        if (shopTabNames == null)
            shopTabNames = new Dictionary<int, string>();
        shopTabNames.Clear();

        if (shopGoodList == null)
            shopGoodList = new List<ShopGoodsData>();
        shopGoodList.Clear();
    }

    public void SetShopTabNames(JsonObject tabNames)
    {
        // Keys must be integer strings, or int.Parse throws. Entries with a null value are
        // skipped, and a repeated tab id overwrites the earlier name.
        foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)tabNames)
        {
            int tabId;

            tabId = int.Parse(kv.Key);

            if (kv.Value == null)
            {
                continue;
            }

            if (!shopTabNames.ContainsKey(tabId))
            {
                shopTabNames.Add(tabId, kv.Value.ToString());
            }
            else
            {
                shopTabNames[tabId] = kv.Value.ToString();
            }
        }
    }

    public void AddShopGoodsDatas(List<ShopGoodsData> datas)
    {
        foreach (ShopGoodsData data in datas)
        {
            shopGoodList.Add(data);
        }
    }

    public void AddShopGoodsData(ShopGoodsData data, bool isAddFront = false)
    {
        // With isAddFront, the goods go to index 0, so lookups and tab listings reach them before
        // earlier entries.
        if (isAddFront)
            shopGoodList.Insert(0, data);
        else
            shopGoodList.Add(data);
    }

    /// <summary>
    /// Goods ids hold the tab and slot in thousands: 3005 gives tab 3005 / 1000 - 1 = 2 here and
    /// position 5 in GetShopPosIdx. Ids below 1000 give tab -1.
    /// </summary>
    public int GetShopTapId(int goodId)
    {
        return goodId / 1000 - 1;
    }
    public int GetShopPosIdx(int goodId)
    {
        return goodId % 1000;
    }

    public ShopGoodsData GetShopGoodsData(int goodsId)
    {
        if (shopGoodList == null)
            return null;

        // Returns the first goods with a matching id, or null; later entries with the same id are
        // never returned.
        return shopGoodList.Where(x => x.id == goodsId).FirstOrDefault();
    }

    public ShopGoodsData GetShopGoodsData(Func<ShopGoodsData, bool> pre)
    {
        if (shopGoodList == null)
            return null;

        return shopGoodList.Where(pre).FirstOrDefault();
    }

    public IEnumerable<ShopGoodsData> GetShopGoodsDatas(int tabId)
    {
        if (shopGoodList == null)
            return null;

        // The query is deferred, so it reflects the list at the time it is enumerated, not at the
        // time this method returns.
        return shopGoodList.Where(x=>GetShopTapId(x.id) == tabId);
    }

    public void RemoveShopGoodsData(int goodsId)
    {
        if (shopGoodList == null)
            return;

        ShopGoodsData sgData = shopGoodList.Where(x => x.id == goodsId).FirstOrDefault();
        if (sgData != null)
        {
            // Removes only the first matching entry.
            shopGoodList.Remove(sgData);
        }
    }

    void Confirm(RewardType priceType, int price, int goodId)
    {
        // Callback given to ShowConfirmWindow. It waits for CheckShopVersion; if the list was
        // refreshed, it shows a message and buys nothing. Otherwise it looks up the goods again by
        // goodId.
        shopWindow.StartCoroutine(shopWindow.CheckShopVersion((isRefreshed) =>
        {
            if (isRefreshed)
            {
                LobbyManager.Instance.PopupMessage(Localization.Get("@ShopListRefreshed"), 45);
                return;
            }

            ShopGoodsData data = GetShopGoodsData(goodId);
            if (!string.IsNullOrEmpty(data.iabId))
            {
                // A non-empty iabId sends the purchase to the platform store, with the first
                // argument true for ids starting with "package_". Such goods never reach the
                // server calls below.
                OBROVELPlatformManager.Instance.RequestBuy(data.iabId.StartsWith("package_"), data.iabId);
            }
            else
            {
                // On the chest tab, the server is told whether the chest is priced in jewels.
                if (_curTab == 2)
                {
                    ConnectServer.Instance.WaitBuyChest(data.costType == RewardType.jewel, data.id);
                }
                else
                {
                    ConnectServer.Instance.WaitBuyResource(data.id);
                }
            }
        }));
    }

    public void SuccessBuyChest(bool isPremium, List<ResourceData> rewardDatas)
    {
        // Exactly ten rewards play the ten-item animation; any other count plays the single one.
        if (rewardDatas.Count == 10)
        {
            shopWindow.buyAnimationWindow.ShowTenAnimation(isPremium, rewardDatas);
        }
        else
        {
            shopWindow.buyAnimationWindow.ShowOneAnimation(isPremium, rewardDatas);
        }

        if (isPremium)
            shopWindow.UpdateList();
    }

    public void Tap(int idx)
    {
        this._curTab = idx;
        shopWindow.Set(idx);
    }

    public void BuyItem(int goodId)
    {
        ShopGoodsData sgData = GetShopGoodsData(goodId);

        int ticketCount = InventoryDataManager.Instance.GetPassCount(InventoryItemType.pass_FreePremiumChest);
        // Integer division: a cost of 300 needs 10 tickets, and a cost under 30 needs 0, which any
        // ticket count meets.
        int spendCount = sgData.cost / 30;

        if (_curTab == 2 && sgData.costType == RewardType.jewel && ticketCount >= spendCount)
        {
            // With enough tickets, the confirmation shows a price of 0 and returns before the
            // iabId checks.
            LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskUseTicket"), InventoryDataManager.Instance.GetItemName(100003)), sgData.costType, 0, sgData.id, Confirm);
            return;
        }

        if (sgData.iabId != null)
        {
            // Monthly card goods are refused with a message while the player already has a monthly
            // card.
            if (sgData.iabId == "buy_monthly_card0")
            {
                if (PlayerData.Instance.HasMonthlyCard)
                    LobbyManager.Instance.PopupMessage(Localization.Get("@CannotBuyLeaPackage"), 60);
                else
                {
                    LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskBuy"), sgData.costType, sgData.cost, sgData.id, Confirm, false, "확인", "취소", false, sgData.iabId);
                }
                return;
            }
            else if (sgData.iabId.StartsWith("package"))
            {
                LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskBuyJustOnce"), sgData.costType, sgData.cost, sgData.id, Confirm, false, "확인", "취소", false, sgData.iabId);
                return;
            }
        }


        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskBuy"), sgData.costType, sgData.cost, sgData.id, Confirm, false, "확인", "취소", false, sgData.iabId);

    }

    public static ShopLobby Instance
    {
        get { return _instance; }
    }
}

/// <summary>
/// One shop entry. Its id follows the thousands encoding read by GetShopTapId and GetShopPosIdx,
/// and a non-empty iabId marks a platform store purchase in Confirm.
/// </summary>
[System.Serializable]
public class ShopGoodsData
{
    public int id;
    public string name;
    public string desc;

    public string atlas;
    public string image;

    public int cost;
    public RewardType costType;

    public string iabId;

    public ShopGoodsData(int id_, string name_, string desc_, string atlas_, string image_, int cost_, RewardType costType_, string iabId_ = null)
    {
        id = id_;
        name = name_;
        desc = desc_;

        atlas = atlas_;
        image = image_;

        cost = cost_;
        costType = costType_;
        iabId = iabId_;
    }
}
