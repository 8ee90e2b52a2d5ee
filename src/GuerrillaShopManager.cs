/*
 * Fetches and holds a timed shop's item list from the server and exposes it to the shop window.
 * Start spawns a hidden lobby button and calls GetShopInform. Its callback parses the list,
 * converts the end time to ticks, starts CloseShopTimer and shows the button; once the timer sees
 * the end pass, it calls GetShopInform again. BuyItem and RefreshList send requests, update
 * itemDatas from the replies and report through the caller's callback, using a dictionary with a
 * "ShopClosed" key when the server returns error 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// One shop slot as parsed from the server's parallel comma-separated fields.
/// </summary>
public class GuerrillaShopItemData
{
    public int itemId;
    public int itemCount;
    public RewardType resourceType;
    /// <summary>
    /// True for any isBuy entry other than "0".
    /// </summary>
    public bool isBuy;
    public int itemCost;
    public int discountRate;
}

public class GuerrillaShopManager : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by GetManager.
    /// </summary>
    static GuerrillaShopManager _instance = null;

    GameObject guerrillaShopBtn;

    List<GuerrillaShopItemData> itemDatas = new List<GuerrillaShopItemData>();
    long nextShopOpenTime;
    /// <summary>
    /// End of the current shop as DateTime ticks (100 ns units since year 1), not Unix seconds, so
    /// it can be compared with DateTime.UtcNow.Ticks.
    /// </summary>
    long currentShopEndTime;

    /// <summary>
    /// Server's refresh count for this shop; it drives IsRefreshable and RefreshCost.
    /// </summary>
    int currentShopResetCount = 0;

    bool test = true;

    void OnDestroy()
    {
        itemDatas.Clear();
        StopAllCoroutines();
        DestroyLink.Play(this);
    }

    /// <summary>
    /// Returns null while no object named GuerrillaShopManager exists, and retries the lookup on
    /// the next call.
    /// </summary>
    public static GuerrillaShopManager GetManager()
    {
        if (_instance == null)
        {
            GameObject go = GameObject.Find("GuerrillaShopManager");

            if (go != null)
            {
                _instance = go.GetComponent<GuerrillaShopManager>();
            }
            else
            {
                return null;
            }
        }

        return _instance;
    }

    public int GetItemListCount()
    {
        return itemDatas.Count;
    }

    /// <summary>
    /// Out-of-range indexes give null instead of throwing.
    /// </summary>
    public GuerrillaShopItemData GetItemDataByIdx( int idx )
    {
        if( idx < 0 || idx >= itemDatas.Count )
        {
            return null;
        }
        return itemDatas[ idx ];
    }

    public long CurShopEndTime
    {
        get { return currentShopEndTime; }
    }

    public bool IsRefreshable
    {
        // Counts 0, 1 and 2 allow a refresh.
        get { return currentShopResetCount < 3; }
    }

    public int RefreshCost
    {
        get
        {
            // Cost grows 50, 100, 200 with the count. The 300 default covers every other count,
            // including 3 or more, where IsRefreshable is already false.
            switch( currentShopResetCount )
            {
                case 0:
                    return 50;
                case 1:
                    return 100;
                case 2:
                    return 200;
                default:
                    return 300;
            }
        }
    }

    void Start()
    {
        MainWindow mainWindow = LobbyManager.Instance.scene_Main;
        // The button is parented under the main lobby window at a fixed local position and wired
        // to its OnGoToGuerrillaShopScene method. It stays hidden until shop data arrives.
        GameObject obj = Resources.Load("Lobby/Prefabs/GuerrillaShop/Button_GuerrillaShop") as GameObject;
        guerrillaShopBtn = GameObject.Instantiate(obj) as GameObject;

        guerrillaShopBtn.transform.parent = mainWindow.transform;
        guerrillaShopBtn.transform.localPosition = new Vector3(-866f, -345f, 0f);
        guerrillaShopBtn.transform.localScale = new Vector3(1f, 1f, 1f);

        UIEventTrigger eventTrigger = guerrillaShopBtn.GetComponent<UIEventTrigger>();
        EventDelegate eventDelegate = new EventDelegate(mainWindow, "OnGoToGuerrillaShopScene");
        eventTrigger.onClick.Add(eventDelegate);
        guerrillaShopBtn.SetActive(false);

        GetShopInform();
    }

    void GetShopInform()
    {
        // Clearing first leaves the list empty while the request is outstanding, and it stays
        // empty if the reply is null.
        itemDatas.Clear();

        ConnectServer.Instance.WaitCheckGuerrillaShop(
            new GuerrillaShopCallback((Dictionary<string, object> json) =>
            {
                // A null reply hides the lobby button and leaves itemDatas empty.
                if (json == null)
                {
                    guerrillaShopBtn.SetActive(false);
                    return;
                }

                ConnectServer instance = ConnectServer.Instance;

                //  날짜 서버 데이터는 Unix 시간이다. 시스템에서 사용할수 있는 시간으로 변경.
                currentShopEndTime = instance.GetTransData<long>(json, "endTime");
                // Example: endTime 86400 gives 1970-01-02 00:00, stored as that DateTime's Ticks.
                // The (int) cast limits endTime to Int32 seconds.
                System.DateTime unixTimestamp = new System.DateTime(1970, 1, 1, 0, 0, 0);
                System.DateTime parseTime = unixTimestamp.Add(new System.TimeSpan(0, 0, (int)currentShopEndTime));
                currentShopEndTime = parseTime.Ticks;
                // Each successful reply starts a new CloseShopTimer.
                StartCoroutine(CloseShopTimer());
                
                currentShopResetCount = instance.GetTransData<int>(json, "resetCount");
                Dictionary<string, object> itemList = instance.GetTransData<Dictionary<string, object>>(json, "itemList");
                // Each field is one comma-separated string with one entry per item. The loop runs
                // over itemIds, so every other field needs at least that many entries, and
                // int.Parse throws on a non-integer entry.
                string[] itemIds = instance.GetTransData<string>(itemList, "itemIds").Split(',');
                string[] itemCounts = instance.GetTransData<string>(itemList, "itemCounts").Split(',');
                string[] resourceTypes = instance.GetTransData<string>(itemList, "resourceTypes").Split(',');
                string[] itemCosts = instance.GetTransData<string>(itemList, "itemCosts").Split(',');
                string[] discountRates = instance.GetTransData<string>(itemList, "discountRates").Split(',');
                string[] isBuys = instance.GetTransData<string>(itemList, "isBuy").Split(',');

                for (int i = 0; i < itemIds.Length; ++i)
                {
                    GuerrillaShopItemData newData = new GuerrillaShopItemData();
                    newData.itemId = int.Parse(itemIds[i]);
                    newData.itemCount = int.Parse(itemCounts[i]);
                    newData.resourceType = (RewardType)int.Parse(resourceTypes[i]);
                    newData.itemCost = int.Parse(itemCosts[i]);
                    newData.discountRate = int.Parse(discountRates[i]);
                    newData.isBuy = isBuys[i].Equals("0") ? false : true;

                    itemDatas.Add(newData);
                }

                // The button is shown and SpecialDungeonLobby is told the shop is open only after
                // the whole list has parsed.
                guerrillaShopBtn.SetActive(true);
                SpecialDungeonLobby.Instance.SetGuerrillaShopState(true);
                
                // The end time, shifted by 9 hours and then moved back 240000 hours, is passed
                // with 240000 and 499 to a new DescendTimeTable in GameManager's list. Every
                // successful fetch appends another entry.
                parseTime = parseTime.AddHours(9.0);
                DescendTimeTable table = new DescendTimeTable(parseTime.AddHours(-240000), 240000, 499);
                GameManager.Instance.descendTimeTableList.Add(table);
            }));
    }

    IEnumerator NextShopOpenTimer()
    {
        while (true)
        {
            System.DateTime time = System.DateTime.UtcNow;
            long now = time.Ticks;

            if (now > nextShopOpenTime)
            {
                GetShopInform();
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator CloseShopTimer()
    {
        while (true)
        {
            System.DateTime time = System.DateTime.UtcNow;
            long now = time.Ticks;

            // 10,000,000 ticks is one second, so the list is refetched once the clock is more than
            // one second past the end, and this loop then stops. The new reply starts a fresh
            // timer.
            if (now - 10000000 > currentShopEndTime)
            {
                GetShopInform();
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// index must be valid in itemDatas; the item's cost and resource type are sent with it.
    /// </summary>
    public void BuyItem(int index, GuerrillaShopCallback callback)
    {
        ConnectServer.Instance.WaitGuerrillaShopBuyItem(
            index,
            itemDatas[index].itemCost,
            (int)itemDatas[index].resourceType,
            new GuerrillaShopCallback((Dictionary<string, object> json) =>
            {
                ConnectServer instance = ConnectServer.Instance;

                int errorCode = instance.GetTransData<int>(json, "errorcode");
                // Any nonzero code shows a localized message when a matching key exists. Only code
                // 100 reaches the callback, as a dictionary holding just "ShopClosed", so callers
                // hear nothing for other errors.
                if (errorCode != 0)
                {
                    if (Localization.Exists("@BlackMarketErrorMessage" + errorCode))
                        LobbyManager.Instance.PopupMessage(Localization.Get("@BlackMarketErrorMessage" + errorCode), (int)POPUP_PNL_TYPE.ALARM);

                    /// 상점 닫아짐.
                    if (errorCode == 100)
                    {
                        Dictionary<string, object> t = new Dictionary<string, object>();
                        t.Add("ShopClosed", true);
                        callback.Invoke(t);
                    }
                    return;
                }

                // The item is marked bought locally only after the server reports success. The raw
                // reply, including rewards, goes to the caller.
                itemDatas[index].isBuy = true;

                callback.Invoke(json);
            }
            )
        );
    }

    public void RefreshList(GuerrillaShopCallback callback)
    {
        ConnectServer.Instance.WaitGuerrillaShopRefreshItemList(
            new GuerrillaShopCallback((Dictionary<string, object> json) =>
            {
                print(json);
                ConnectServer instance = ConnectServer.Instance;

                int errorCode = instance.GetTransData<int>(json, "errorcode");

                /// 상점 닫아짐.
                if (errorCode == 100)
                {
                    // Unlike BuyItem, this checks code 100 before any popup, so a closed shop
                    // shows no localized message here.
                    Dictionary<string, object> t = new Dictionary<string, object>();
                    t.Add("ShopClosed", true);
                    callback.Invoke(t);
                    return;
                }

                if (errorCode != 0)
                {
                    if (Localization.Exists("@BlackMarketErrorMessage" + errorCode))
                        LobbyManager.Instance.PopupMessage(Localization.Get("@BlackMarketErrorMessage" + errorCode), (int)POPUP_PNL_TYPE.ALARM);
                    return;
                }

                // The list is replaced only on success, so a failed refresh keeps the old items.
                itemDatas.Clear();

                currentShopResetCount = instance.GetTransData<int>(json, "resetCount");
                Dictionary<string, object> itemList = instance.GetTransData<Dictionary<string, object>>(json, "itemList");
                string[] itemIds = instance.GetTransData<string>(itemList, "itemIds").Split(',');
                string[] itemCounts = instance.GetTransData<string>(itemList, "itemCounts").Split(',');
                string[] resourceTypes = instance.GetTransData<string>(itemList, "resourceTypes").Split(',');
                string[] itemCosts = instance.GetTransData<string>(itemList, "itemCosts").Split(',');
                string[] discountRates = instance.GetTransData<string>(itemList, "discountRates").Split(',');
                string[] isBuys = instance.GetTransData<string>(itemList, "isBuy").Split(',');

                for (int i = 0; i < itemIds.Length; ++i)
                {
                    GuerrillaShopItemData newData = new GuerrillaShopItemData();
                    newData.itemId = int.Parse(itemIds[i]);
                    newData.itemCount = int.Parse(itemCounts[i]);
                    newData.resourceType = (RewardType)int.Parse(resourceTypes[i]);
                    newData.itemCost = int.Parse(itemCosts[i]);
                    newData.discountRate = int.Parse(discountRates[i]);
                    newData.isBuy = isBuys[i].Equals("0") ? false : true;

                    itemDatas.Add(newData);
                }

                // Spent resources are applied from the reply's rewards before the callback, which
                // receives null as its success signal.
                instance.UseResource(ResourceLogType.GuerrillaShop, instance.GetTransData<Dictionary<string, object>>(json, "rewards"));
                callback.Invoke(null);
            }
            )
        );
    }
}
