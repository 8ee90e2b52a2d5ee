/*
 * Manages the player's inventory items and the static rules tied to item ids. The ranges of an
 * item id choose its category, price, use and compose rules, and display colour. The add, set,
 * consume and check methods all scan PlayerData.Instance.invenItemDatas and act on the first entry
 * with a matching id. When such a method removes an entry while the inventory window is active, it
 * also clears that window's selected item so no removed entry stays selected. A stack of
 * deactivated cover objects is reused so inventory covers don't have to be loaded from the prefab
 * each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryDataManager : Singleton<InventoryDataManager>
{
    /// <summary>
    /// The values mark the lower bound of each id range, but GetItemBigType classifies ids by its
    /// own comparisons, not by these numbers.
    /// </summary>
    public enum ItemBigType
    {
        itemPiece = 90000,
        passTicket = 100000,
        questItem = 101000,
        rune = 110000,
        eventItem = 190000,
        none = 190001,
    }

    /// <summary>
    /// Pool of inactive cover objects. It is null until PopCoverObj first runs.
    /// </summary>
    public Stack<GameObject> coverObjStack;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Returns a pooled cover after reactivating it. When the pool is empty, it loads a fresh cover
    /// prefab under the lobby inventory window instead.
    /// </summary>
    public GameObject PopCoverObj()
    {
        if (coverObjStack == null)
            coverObjStack = new Stack<GameObject>();

        if (coverObjStack.Count <= 0)
        {
            GameObject res = GameManager.Instance.LoadPrefab("Lobby/Prefabs/InventoryItem/cover", MainLobby.Instance.mainWindow.inventoryWindow.transform, Vector3.zero, Vector3.one);
            return res;
        }

        GameObject popObj = coverObjStack.Pop();
        popObj.SetActive(true);
        return popObj;
    }

    /// <summary>
    /// Needs coverObjStack to exist already, which PopCoverObj ensures. The object is deactivated
    /// as it is pooled.
    /// </summary>
    public void PushCoverObj(GameObject obj)
    {
        coverObjStack.Push(obj);
        obj.SetActive(false);
    }

    /// <summary>
    /// Falls back to the shared default name when no localized key exists for this id.
    /// </summary>
    public string GetItemName(int itemId)
    {
        if(Localization.Exists("@ItemName"+itemId))
            return Localization.Get("@ItemName" + itemId);
        else
            return Localization.Get("@ItemNameDefault");
    }

    public string GetItemInformString(int itemId)
    {
        if (Localization.Exists("@ItemDesc" + itemId))
            return Localization.Get("@ItemDesc" + itemId);
        else
            return Localization.Get("@ItemDescDefault");
    }

    public int GetItemPrice(int itemId)
    {
        // Integer thousands offset from 100000, rounded down. Examples: 99500 gives -0.5, floored
        // to -1, so price 500; 101234 gives 1, so 100; 190008 gives 90, so 1; 90500 gives -10,
        // which is the default 50000.
        int switchInt = Mathf.FloorToInt(((float)itemId - 100000) / 1000);        
        
        switch (switchInt)
        {
            case -1: // 전신소포.
                return 500;

            // Ids 100000–100999 are priced one by one. Any id in that range not listed here costs
            // 2000.
            case 0:
                switch (itemId)
                {
                    case 100000: // 도전권
                        return 1500;
                    case 100001: // 보물권
                        return 2500;
                    case 100002: // 성장권
                        return 2500;
                    case 100003: // 도전권
                    case 100004: // 보물권
                        return 2000;
                    case 100005: // 성장권
                        return 2500;
                    default:
                        return 2000;
                }

            case 1: // 광부의 소포.
                return 100;

            case 2: // 병사의 소포.
                return 200;

            case 3: // 전령의 소포.
                return 400;

            case 4: // 기사의 소포.
                return 800;

            case 5: // 군주의 소포.
                return 1500;

            case 6: // 전설의 소포.
                return 3000;

            case 10: // 활의 소포.
                return 3333;

            case 11: // 씨앗상자.
                return 44;

            case 12: // 새싹상자.
                return 98;

            case 13: // 묘목상자.
                return 220;

            case 14: // 고목상자.
                return 538;

            case 15: // 나무상자.
                return 1412;

            case 20: // 운석.
                return 50000;

            case 90: // 가루, 17 가루.
                return 1;

            default:
                return 50000;
        }
    }

    /// <summary>
    /// Sets an absolute count for the first matching entry. A count of zero or below removes it,
    /// and the loop exits right after, so the removal doesn't disturb the iteration. A missing item
    /// is added only when the new count is positive.
    /// </summary>
    public void UpdateItem(int itemId, int itemCount)
    {
        bool isHaving = false;
        for (int i = 0; i < PlayerData.Instance.invenItemDatas.Count; i++)
        {
            InventoryItemData invenItemData = PlayerData.Instance.invenItemDatas[i];
            if (invenItemData.itemId == itemId)
            {
                isHaving = true;
                invenItemData.ItemCount = itemCount;
                if (invenItemData.ItemCount <= 0)
                {
                    PlayerData.Instance.invenItemDatas.Remove(invenItemData);
                    if (LobbyManager.Instance.scene_Main.inventoryWindow.gameObject.activeSelf)
                    {
                        LobbyManager.Instance.scene_Main.inventoryWindow.selectedItemData = null;
                    }
                }
                break;
            }
        }
        if (!isHaving)
        {
            if (itemCount > 0)
            {
                PlayerData.Instance.invenItemDatas.Add(new InventoryItemData(itemId, itemCount));
            }
        }
    }

    /// <summary>
    /// Subtracts from the first matching entry and removes it at zero or below. It does not check
    /// that enough are held and does nothing when the item is absent, so callers pair it with
    /// IsCanConsume.
    /// </summary>
    public void ConsumeItem(int itemId, int itemCount)
    {
        for (int i = 0; i < PlayerData.Instance.invenItemDatas.Count; i++)
        {
            InventoryItemData invenItemData = PlayerData.Instance.invenItemDatas[i];
            if (invenItemData.itemId == itemId)
            {
                invenItemData.ItemCount -= itemCount;
                if (invenItemData.ItemCount <= 0)
                {
                    PlayerData.Instance.invenItemDatas.Remove(invenItemData);
                    if (LobbyManager.Instance.scene_Main.inventoryWindow.gameObject.activeSelf)
                    {
                        LobbyManager.Instance.scene_Main.inventoryWindow.selectedItemData = null;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Only the first matching entry decides. For example, holding 3 and asking for 5 gives false.
    /// An absent item also gives false.
    /// </summary>
    public bool IsCanConsume(int itemId, int itemCount)
    {
        for (int i = 0; i < PlayerData.Instance.invenItemDatas.Count; i++)
        {
            InventoryItemData invenItemData = PlayerData.Instance.invenItemDatas[i];
            if (invenItemData.itemId == itemId)
            {
                if (invenItemData.ItemCount < itemCount)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the count held before the change, or 0 when the item was absent. With isReplace, a
    /// count of 0 removes the entry and any other value overwrites it; without it, the count is
    /// added. Unlike UpdateItem, a missing item is added whatever itemCount is.
    /// </summary>
    public int ReceiveItem(int itemId, int itemCount, bool isReplace)
    {
        int originalCount = 0;
        bool isHaving = false;
        for (int i = 0; i < PlayerData.Instance.invenItemDatas.Count; i++)
        {
            InventoryItemData invenItemData = PlayerData.Instance.invenItemDatas[i];
            if (invenItemData.itemId == itemId)
            {
                originalCount = invenItemData.ItemCount;
                if (isReplace)
                {
                    if (itemCount == 0)
                    {
                        PlayerData.Instance.invenItemDatas.Remove(invenItemData);
                        if (LobbyManager.Instance.scene_Main.inventoryWindow.gameObject.activeSelf)
                        {
                            LobbyManager.Instance.scene_Main.inventoryWindow.selectedItemData = null;
                        }
                    }
                    else
                    {
                        invenItemData.ItemCount = itemCount;
                    }
                }
                else
                {
                    invenItemData.ItemCount += itemCount;
                }
                isHaving = true;
                break;
            }
        }
        if (!isHaving)
        {
            PlayerData.Instance.invenItemDatas.Add(new InventoryItemData(itemId, itemCount));
        }
        return originalCount;
    }

    /// <summary>
    /// The search stops at the first entry with this pass id. An entry with a count of 0 ends the
    /// search with false instead of looking further.
    /// </summary>
    public bool IsHavingPass(InventoryItemType iit)
    {
        foreach (InventoryItemData iid in PlayerData.Instance.invenItemDatas)
        {
            if (iid.itemId == (int)iit)
            {
                if (iid.ItemCount > 0) // 도전권.
                {
                    return true;
                }
                else
                {
                    break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first matching entry's count, or 0 when the pass is not held.
    /// </summary>
    public int GetPassCount(InventoryItemType iit)
    {
        foreach (InventoryItemData iid in PlayerData.Instance.invenItemDatas)
        {
            if (iid.itemId == (int)iit)
            {
                return iid.ItemCount;
            }
        }
        return 0;
    }

    public ItemBigType GetItemBigType(int itemId) // 90000번대만 가루, 가루로 사용하기위한 아이템임.
    {
        // The order of the checks matters. After the first two tests, the open-ended "< 110000"
        // test also catches every id below 90000. 110000–119999 are runes, 120000–189999 fall
        // through to none, and 190000 and above are event items. Example: 500 gives questItem,
        // 150000 gives none.
        if (itemId >=90000 && itemId < 100000) // 아이템 가루.
        {
            return ItemBigType.itemPiece;
        }
        else if (itemId >= 100000 && itemId < 101000) // 티켓
        {
            return ItemBigType.passTicket;
        }
        else if (itemId < 110000) // 퀘스트.
        {
            return ItemBigType.questItem;
        }
        else if (itemId < 120000) // 부적.
        {
            return ItemBigType.rune;
        }
        else if (itemId >= 190000) // 이벤트 아이템들.
        {
            return ItemBigType.eventItem;
        }

        return ItemBigType.none;
    }

    // 현재 사용가능한 아이템인지 판단하는 함수.
    public bool IsCanUseItem(int itemId)
    {
        ItemBigType ibt = Singleton<InventoryDataManager>.Instance.GetItemBigType(itemId);

        switch (ibt)
        {
            case ItemBigType.passTicket:
                // Among passes and event items, only these two specific ids are usable. Every
                // other category is not.
                if (itemId == 100006) // 리롤권.
                {
                    return true;
                }
                return false;

            case ItemBigType.eventItem:
                if (itemId == 190008) // 경품응모권.
                {
                    return true;
                }
                return false;

            default:
                return false;
        }
    }

    // 부적합성 가능 여부.
    public bool IsCanComposeItem(int itemId)
    {
        ItemBigType ibt = Singleton<InventoryDataManager>.Instance.GetItemBigType(itemId);
        switch(ibt)
        {
            case ItemBigType.rune:
                int diffValue = itemId - 110000;
                // Only runes 110001–114999 can be composed. 110000 itself and 115000 upward give
                // false.
                if (diffValue > 0 && diffValue < 5000) // 11xx부터.
                {
                    return true;
                }
                return false;

            case ItemBigType.itemPiece:
                if (itemId == (int)InventoryItemType.piece_SpecialExpStone) // 곶가루 합성 가능
                {
                    return true;
                }
                return false;

            default:
                return false;
        }
    }

    // 성공시 나오게될 아이템.
    public int GetComposeResultId(int itemId)
    {
        ItemBigType ibt = Singleton<InventoryDataManager>.Instance.GetItemBigType(itemId);
        switch (ibt)
        {
            case ItemBigType.rune:
                // A rune composes into the next thousand band. For example, 112005 becomes 113005.
                return itemId + 1000;

            case ItemBigType.itemPiece:
                if (itemId == (int)InventoryItemType.piece_SpecialExpStone) // 곶가루 합성 시 도전권.
                {
                    return (int)InventoryItemType.pass_SpecialExpStone;
                }
                return -1;

            default:
                return -1;
        }
    }

    // 아이템 합성에 필요한 아이템수.
    public int GetNeedCountWhenComposeItem(int itemId)
    {
        ItemBigType ibt = Singleton<InventoryDataManager>.Instance.GetItemBigType(itemId);
        switch (ibt)
        {
            case ItemBigType.rune:
                // Thousands band of the rune. For example, 112005 gives band 2, which needs 5
                // items. Band 0 (110000–110999) and bands 5 and above fall to 10.
                int diffValue = (itemId - 110000) / 1000;
                switch (diffValue)
                {
                    case 1:
                        return 3;
                    case 2:
                        return 5;
                    case 3:
                        return 7;
                    case 4:
                        return 9;
                    default:
                        return 10;
                }

            case ItemBigType.itemPiece:
                if (itemId == (int)InventoryItemType.piece_SpecialExpStone) // 곶가루 합성 시 도전권.
                {
                    return 10;
                }
                return -1;

            default:
                return -1;
        }
    }

    // 아이템 합성 1회에 필요한 가루.
    public int GetNeedPowderWhenComposeItem(int itemId)
    {
        ItemBigType ibt = Singleton<InventoryDataManager>.Instance.GetItemBigType(itemId);
        switch (ibt)
        {
            case ItemBigType.rune:
                // Powder cost uses the same band as the item count. For example, band 3 costs 50
                // powder. Bands outside 1–4 cost 100.
                int diffValue = (itemId - 110000) / 1000;
                switch (diffValue)
                {
                    case 1:
                        return 5;
                    case 2:
                        return 10;
                    case 3:
                        return 50;
                    case 4:
                        return 100;
                    default:
                        return 100;
                }

            case ItemBigType.itemPiece:
                if (itemId == (int)InventoryItemType.piece_SpecialExpStone) // 곶가루 합성 시 도전권.
                {
                    return 500;
                }
                return -1;

            default:
                return -1;
        }
    }

    public Color32 GetColor(int itemId) // 100017 전신 가루
    {
        // Ids below 100010 get the tinted colour (128,255,255). Every other id is white.
        if (itemId < 100010)
        {
            return new Color32(128, 255, 255, 255);
        }
        return Color.white;
    }
}

/// <summary>
/// An inventory entry that keeps a separate showCount. The three-argument constructor can set it
/// apart from the real count, and the ItemCount setter resets it.
/// </summary>
public class InventoryItemData
{
    public int itemId;
    private int itemCount;
    public int showCount;
    public int tempVal;

    public InventoryItemData(int itemId_, int itemCount_)
    {
        itemId = itemId_;
        itemCount = itemCount_;
        showCount = itemCount;
        // tempVal starts at -1 in both constructors.
        tempVal = -1;
    }

    public InventoryItemData(int itemId_, int itemCount_, int showCount_)
    {
        itemId = itemId_;
        itemCount = itemCount_;
        showCount = showCount_;
        tempVal = -1;
    }

    public int ItemCount
    {
        get { return itemCount; }
        // Assigning through the property keeps the displayed count equal to the real count.
        // Writing the field directly would not.
        set { itemCount = value; showCount = value; }
    }
}
