/*
 * Runs an in-game secret shop: it rolls random items with prices into slots of row 453 of the
 * shared compose chart, records bought items as held entries with a start and end timer frame, and
 * lets them be equipped on characters as permanent buffs. Init must run first: it builds the UI
 * objects and subscribes handlers to PlayManager events, so chart loading, compose checks,
 * character sell and compose, and character UI open and close all route back here. Three
 * index-aligned lists hold each rolled slot's item id, price and resource type. Equipped ids are
 * kept per character in one dictionary for local play and one for PVP characters, and in PVP every
 * local equip or removal is also sent through PvpManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SecretShopManager : Singleton<SecretShopManager> {
    //Func으로 제작시간할인 즉, 제작가능시간 true로 제작 false로 원래 가격
    public Func<int, int, int> makeAction;
    //Func으로 할인된 가격 false 원래 가격
    public Func<int, int, int> getPriceAction;
    /// <summary>
    /// Serves both as the chart id of the reset entry, which ProccessBuy matches as case 500, and
    /// as that entry's base price.
    /// </summary>
    private const int PriceOfResetItem = 500;
    /// <summary>
    /// Fraction taken off every production time by GetNeedTimerFrame; 0 means no reduction.
    /// </summary>
    public MySecurityFloat makeTimeSalePercent;
    /// <summary>
    /// Fraction taken off every item price by GetResourceAmount, e.g. 0.1 turns 1500 into 1500 -
    /// 150 = 1350.
    /// </summary>
    public MySecurityFloat priceSalePercent;
    /// <summary>
    /// Fraction taken off the reset entry's price, e.g. 0.2 gives 500 - 100 = 400 in chart slot 3.
    /// </summary>
    public MySecurityFloat resetPriceSalePercent;
    /// <summary>
    /// Called with 0 after a full reroll of the shop chart in SetChart.
    /// </summary>
    public SalePriceAction setAction;

    public SecretItemEquipWindow equipWindow;

    /// <summary>
    /// Items bought but not yet equipped, each with its start and end timer frame;
    /// CheckLimitHavingCount stops new purchases once this holds 12.
    /// </summary>
    public List<HavingItemInform> havingItemInformList;
    /// <summary>
    /// Pool of SecretItem views reused by OpenedCharacUI; it only grows, through MakeSecretItem,
    /// and surplus views stay hidden.
    /// </summary>
    public List<SecretItem> havingItemList;

    /// <summary>
    /// Maps a character's privateIdx to the item ids equipped on it, at most 6 per character; list
    /// order also fixes each item's buff id.
    /// </summary>
    protected Dictionary<int, List<int>> _usingItemDic;
    /// <summary>
    /// Same as the local dictionary, but keyed by index into PvpCharacManager.pvpCharacArr; created
    /// in Awake only when DefineManager.IsPvp is set.
    /// </summary>
    protected Dictionary<int, List<int>> _pvpUsingItemDic;

    /// <summary>
    /// Rolled item id per shop slot; entries here, in _secretItemPrice and in
    /// _secretItemResourceType share the same index.
    /// </summary>
    protected List<MySecurityInt> _shopItemList;
    protected List<MySecurityInt> _secretItemPrice;
    protected List<MySecurityInt> _secretItemResourceType;

    private SecretInventoryWindow _secretInventoryWindow;
    private ShowMakeSecretItem _showMakeSecretItem;
    private MyRan myRan;

    private GameObject _button_Inventory;
    /// <summary>
    /// Number of equipped items the last OpenedCharacUI call drew for the focused character, or 0
    /// if it has none.
    /// </summary>
    public int curShowingItemCount;

    //-- Method
    private void Awake() {
        // The random source must exist before any chart roll, since AddItemChart,
        // GetRandomItemType and GetResourceType all draw from it.
        myRan = RandomManager.GetRan();

        // Fields not already assigned default to no reduction, so later subtraction of value times
        // price never hits a null.
        if (makeTimeSalePercent == null) {
            makeTimeSalePercent = new MySecurityFloat(0);
        }
        if (priceSalePercent == null) {
            priceSalePercent = new MySecurityFloat(0);
        }
        if(resetPriceSalePercent == null) {
            resetPriceSalePercent = new MySecurityFloat(0);
        }

        havingItemInformList = new List<HavingItemInform>();
        _usingItemDic = new Dictionary<int, List<int>>();
        if (DefineManager.IsPvp) {
            _pvpUsingItemDic = new Dictionary<int, List<int>>();
        }
        havingItemList = new List<SecretItem>();
    }

    void Start () {
        // Outside the in-game loading path Init is left to other code, which can then choose the
        // PVP flag.
        if(GameManager.Instance.isLoadingIngame) {
            Init(false);
        }
    }

    /// <summary>
    /// With isPvp true nothing is built or subscribed, so the UI fields stay null and later calls
    /// guarded on them, such as AddHavingItem, return early.
    /// </summary>
    public void Init(bool isPvp) {
        if (!isPvp) {
            _button_Inventory = GameManager.Instance.LoadPrefab("Play/SecretShop/Button_Inventory", null, new Vector3(963.75f, 5.9f, 0), Vector3.one);

            var obj = GameManager.Instance.LoadPrefab("Play/SecretShop/SecretInventoryWindow", null, new Vector3(1000, 0, 0), Vector3.one);
            _secretInventoryWindow = obj.GetComponent<SecretInventoryWindow>();
            obj.SetActive(false);

            // The production effect is parented to PlayManager and pushed into the object pool
            // under the same name it is given here.
            var go = GameManager.Instance.LoadPrefab("Play/SecretShop/ShowMakeSecretItem", PlayManager.Instance.transform, new Vector3(1000, 0, 0), Vector3.one);
            _showMakeSecretItem = go.GetComponent<ShowMakeSecretItem>();
            ((GameObject)go).name = "ShowMakeSecretItem";
            ObjectPoolManager.Push("ShowMakeSecretItem", go);

            go = Resources.Load("Play/SecretShop/SecretItemEquipWindow") as GameObject;
            GameObject go2 = Instantiate(go);
            equipWindow = go2.GetComponent<SecretItemEquipWindow>();
            equipWindow.transform.position = Vector3.right * 1000;
            go2.SetActive(false);

            // The inventory button moves under the character UI and then has its position set
            // again to the same coordinates used at load.
            _button_Inventory.transform.parent = PlayManager.Instance.characUI.transform;
            _button_Inventory.transform.position = new Vector3(963.75f, 5.9f, 0);

            // From here on, loading, character UI, compose and sell events are handled by this
            // class; the handlers rely on the objects created above.
            PlayManager.Instance.loadCompAction += SetToSavedData;
            PlayManager.Instance.characUI.openAction += OpenedCharacUI;
            PlayManager.Instance.characUI.closeAction += ClosedCharacUI;
            PlayManager.Instance.af_ComposeAction += CheckLimitHavingCount;
            PlayManager.Instance.fc_np_characSellBonus += SelledCharac;
            PlayManager.Instance.ac_np_ComposeBonus += ComposedCharac;
        }
    }

    /// <summary>
    /// Grows the view pool by count inactive SecretItem instances loaded from one prefab; existing
    /// views are kept.
    /// </summary>
    private void MakeSecretItem(int count) {
        GameObject go = Resources.Load("Play/SecretShop/SecretItem") as GameObject;
        for(int i=0;i< count;i++) {
            GameObject go2 = Instantiate(go);
            havingItemList.Add(go2.GetComponent<SecretItem>());
            go2.SetActive(false);
        }
    }

    // 로딩완료시점에 체크하는건데 일단 로딩방식을 이렇게 만들었으니까 그냥 넣음
    public void SetToSavedData() {
        // Nothing has been rolled yet, so the chart keeps whatever it holds.
        if(_shopItemList == null) { return; }
        for(int i=0;i<_shopItemList.Count;i++) {
            MySecurityInt item = _shopItemList[i];
            // Each chart entry is id, resource type, price and the fixed value 696, the same
            // layout AddItemChart writes.
            ComposeChartManager.Instance.composeChart[453][i] = new int[4] { item.Value, _secretItemResourceType[i].Value, _secretItemPrice[i].Value, 696 };
        }
        // The reset entry is written last, so it always ends up in slot 3 with its reduced price.
        ComposeChartManager.Instance.composeChart[453][3] = new int[4] { PriceOfResetItem, 497, PriceOfResetItem - Mathf.RoundToInt(500f * resetPriceSalePercent.Value), 696 };
    }

    /// <summary>
    /// Rolls one item, its price and its payment type, stores them in the three aligned lists, and
    /// writes the entry into chart slot idx. Chart slot 3 belongs to the reset entry, so for
    /// updates a chart index above 3 maps one list index lower: idx 4 updates list index 3.
    /// </summary>
    public void AddItemChart(int idx, bool isUpdate) {        
        MySecurityInt id = GetRandomItemType();

        if (isUpdate) { _shopItemList[idx > 3 ? idx - 1 : idx] = id; }
        else if(_shopItemList.Count < 5) { _shopItemList.Add(id); }
        else { return; }
        // The base price is scaled by a random percentage from Ran(90, 110); a roll of 95 turns
        // 1500 into 1425.
        float amount = GetResourceAmount(id.Value);
        amount = myRan.Ran(90, 110) * 0.01f * amount;

        // This may rewrite amount when the price is converted to resource type 498, so it must run
        // before the price is rounded.
        int type = GetResourceType(id.Value, ref amount);
        
        MySecurityInt price = new MySecurityInt(Mathf.RoundToInt(amount), MySecurity.MySecurityType.none);
        if (isUpdate) { _secretItemResourceType[idx > 3 ? idx - 1 : idx] = new MySecurityInt(type, MySecurity.MySecurityType.none); }
        else { _secretItemResourceType.Add(new MySecurityInt(type, MySecurity.MySecurityType.none)); }
        if (isUpdate) { _secretItemPrice[idx > 3 ? idx - 1 : idx] = price; }
        else { _secretItemPrice.Add(price); }

        ComposeChartManager.Instance.composeChart[453][idx] = new int[4] { id.Value, type, price.Value, 696 };
    }

    /// <summary>
    /// With no index, all three lists are rebuilt, three fresh items fill chart slots 0 to 2 and
    /// the reset entry fills slot 3; with an index, only that slot is rerolled.
    /// </summary>
    public void SetChart(int idx = -1) {
        if(idx < 0) {
            _shopItemList = new List<MySecurityInt>();
            _secretItemPrice = new List<MySecurityInt>();
            _secretItemResourceType = new List<MySecurityInt>();

            for(int i =0;i<3;i++) {
                AddItemChart(i, false);
            }
            ComposeChartManager.Instance.composeChart[453][3] = new int[4] { PriceOfResetItem, 497, PriceOfResetItem - Mathf.RoundToInt(500f * resetPriceSalePercent.Value), 696 };
            if (setAction != null) {
                setAction(0);
            }
        }
        else {
            AddItemChart(idx, true);
        }
    }

    /// <summary>
    /// Records a purchase as held with an end frame equal to the current timer frame plus the
    /// item's production frames, then plays the production effect next to the inventory button.
    /// Returns without recording anything if the play manager, list or effect is missing.
    /// </summary>
    public void AddHavingItem(int id, int idx) {
        if(PlayManager.Instance == null || havingItemInformList == null || _showMakeSecretItem == null) {
            return;
        }

        int curTimeFrame = PlayManager.Instance.TimerFrame;
        havingItemInformList.Add(new HavingItemInform(new MySecurityInt(id, MySecurity.MySecurityType.none),
                                                      new MySecurityInt(curTimeFrame, MySecurity.MySecurityType.none),
                                                      new MySecurityInt(curTimeFrame + GetNeedTimerFrame(id), MySecurity.MySecurityType.none)));
        _showMakeSecretItem.Show(id, _button_Inventory);
        
        // Only an idx below 10 rerolls the bought slot and redraws the equipped items.
        if(idx < 10) {
            SetChart(idx);
            OpenedCharacUI(0);
        }
    }

    /// <summary>
    /// Drops the sold character's equipped list, tells the PVP peer in PVP mode, and always returns
    /// true.
    /// </summary>
    private bool SelledCharac(Character charac, bool isJustDelete) {
        if (_usingItemDic.ContainsKey(charac.privateIdx)) {
            _usingItemDic.Remove(charac.privateIdx);
        }

        if (DefineManager.IsPvp) {
            PvpManager.Instance.SendCUSTOM_SecretShop_DelItem(charac.privateIdx);
        }
        return true;
    }

    /// <summary>
    /// After a compose the character's equipped list is dropped just as on sale, and the view is
    /// redrawn only while the status UI is open.
    /// </summary>
    public void ComposedCharac(Character charac, int preCharacId) {
        if (_usingItemDic.ContainsKey(charac.privateIdx)) {
            _usingItemDic.Remove(charac.privateIdx);
        }

        if (DefineManager.IsPvp) {
            PvpManager.Instance.SendCUSTOM_SecretShop_DelItem(charac.privateIdx);
        }
        if(PlayManager.Instance.statusUI.isActive) { OpenedCharacUI(0); }
    }

    /// <summary>
    /// Equips a held item: it must pass the 6-item limit and still be in the held list, which it
    /// then leaves. The buff id starts at 990 and grows by the number of items already equipped, so
    /// the first item uses 990 and a third one uses 992. The list entry is keyed by the focused
    /// character's privateIdx.
    /// </summary>
    public void AddUsingItem(Character charac, SecretItem secretHavingItem) {
        if (!CheckLimitUsingCount(charac.privateIdx, false)) { return; }

        // Fails when the entry was already removed, so one held item cannot be equipped twice.
        if (!havingItemInformList.Remove(secretHavingItem.havingItemInform)) { return; }

        List<int> list;
        int enumBase = 990;
        int addItemId = secretHavingItem.havingItemInform.id.Value;
        if (_usingItemDic.TryGetValue(PlayManager.Instance.focusingCharac.privateIdx, out list)) {
            enumBase += list.Count;
            list.Add(addItemId);
        }
        else {
            _usingItemDic.Add(PlayManager.Instance.focusingCharac.privateIdx, new List<int>() { addItemId });
        }

        GiveBuff(charac, addItemId, enumBase);
        OpenedCharacUI(0);

        // Only local equips are sent; remote ones arrive through RecvAddUsingItem, which sends
        // nothing back.
        if (DefineManager.IsPvp) {
            PvpManager.Instance.SendCUSTOM_SecretShop_EquipItem(charac.privateIdx, addItemId);
        }
    }

    //return false면 원래 알림창 표시
    public bool ProccessBuy(int resultId, int idx) {
        // Set only when a scroll is refused; every other path returns false.
        bool isReject = false;
        switch (resultId) {
            // Buying the reset entry rerolls the whole chart.
            case 500:
                SetChart(-1);
                break;
            // These three ids are the scrolls from GetScrollIds; they start a quest and become no
            // held item.
            case 511:
            case 534:
            case 552:
                //퀘스트는 1개씩만! 깔릴 수 있도록
                if (EventManager.Instance.Quest(resultId)) {
                    SetChart(idx);
                }
                else {
                    EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@QuestCountIsMustBeOnlyOne"));
                    isReject = true;
                }

                break;
            // Every other id is kept as a held item, and its slot is rerolled inside
            // AddHavingItem.
            default:
                AddHavingItem(resultId, idx);
                break;
        }
        // The compose UI refresh is queued through CallToMainThread instead of being called
        // directly.
        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(PlayManager.Instance.characUI.UpdateCompose);
        return isReject;
    }

    /// <summary>
    /// Redraws the focused character's equipped items: it hides every pooled view, reads the list
    /// from the PVP or local dictionary by character type, grows the pool to cover held plus
    /// equipped items, then places equipped items in two columns starting at (991, -20). Even
    /// indexes step right by 3.74 and odd ones step back left and up by 3.74, so item 0 sits at x
    /// 991, item 1 at 994.74 and item 2 at 991 with y -16.26. The int argument is not read.
    /// </summary>
    private void OpenedCharacUI(int a) {
        if (PlayManager.Instance.focusingCharac == null) {
            return;
        }

        for (int i=0;i< havingItemList.Count;i++) {            
            havingItemList[i].gameObject.SetActive(false);
        }

        Vector3 startPos = new Vector3(991, -20, 0);
        
        List<int> list;
        if (PlayManager.Instance.focusingCharac.IsContain(Character.CharacType.Pvp)) {
            _pvpUsingItemDic.TryGetValue(PlayManager.Instance.focusingCharac.privateIdx, out list);
        }
        else {
            _usingItemDic.TryGetValue(PlayManager.Instance.focusingCharac.privateIdx, out list);
        }
        if (list != null) {
            curShowingItemCount = list.Count;
            //활성화될 아이템 갯수
            int needCount = havingItemInformList.Count + curShowingItemCount;
            if (havingItemList.Count < needCount) {
                MakeSecretItem(needCount - havingItemList.Count);
            }
            for (int i = 0; i < list.Count; i++) {                                
                // Each equipped item takes the pooled view with the same index, so views from
                // index list.Count onward stay hidden.
                int idx = i;
                havingItemList[i].Show(list[idx]);
                havingItemList[i].transform.localPosition = startPos;
                if(idx % 2 == 1) {
                    startPos -= Vector3.right * 3.74f;
                    startPos += Vector3.up * 3.74f;
                }
                else {
                    startPos += Vector3.right * 3.74f;
                }
            }
        }
        else {
            curShowingItemCount = 0;
            //list가 없을 때 - 장착한게 없을 때
            if (havingItemList.Count < havingItemInformList.Count) {
                MakeSecretItem(havingItemInformList.Count - havingItemList.Count);
            }
        }
        
        //값이 바꼈으면 갱신
        if (_secretInventoryWindow.gameObject.activeSelf) {
            _secretInventoryWindow.UpdateSlot();
        }
    }

    /// <summary>
    /// Hides every pooled view, skipping entries that are null.
    /// </summary>
    private void ClosedCharacUI(int a) {
        for (int i = 0; i < havingItemList.Count; i++) {
            if (havingItemList[i] != null) {
                havingItemList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs before a compose: only result ids above 500 and below 600 are checked, and a result is
    /// refused by setting isCan false with an alert once 12 items are held. Otherwise isCan is left
    /// as the caller set it.
    /// </summary>
    private void CheckLimitHavingCount(ref bool isCan, int resultId) {
        if (resultId <= 500 || resultId >= 600) { return; }
        if (havingItemInformList.Count >= 12) {
            isCan = false;
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertCannotHaveMoreSecretItem"));
            return;
        }
    }

    /// <summary>
    /// Returns false with an alert once a character has 6 items equipped; a character with no list
    /// passes.
    /// </summary>
    private bool CheckLimitUsingCount(int characPIdx, bool isPvp) {
        List<int> list;
        if (isPvp) {
            _pvpUsingItemDic.TryGetValue(characPIdx, out list);
        }
        else {
            _usingItemDic.TryGetValue(characPIdx, out list);
        }
        if (list != null && list.Count >= 6) {
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertCannotEquipMoreSecretItem"));
            return false;
        }
        return true;
    }


    #region //-- Utils

    public void ShowInventory() {
        _secretInventoryWindow.Show();
    }

    /// <summary>
    /// Applies the buff for an item id with the fixed duration 99999999 under bufId, so each
    /// equipped slot uses its own buff id. Ids with no case, the scroll ids included, give no buff.
    /// </summary>
    private void GiveBuff(Character charac, int id, int bufId) {
        switch (id) {
            case 501:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkPower, 99999999, new MySecurityFloat(10), bufId);
                break;
            case 502:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(2500), bufId);
                break;
            case 503:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(3500), bufId);
                break;
            case 504:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(5000), bufId);
                break;
            case 505:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkRate, 99999999, new MySecurityFloat(15), bufId);
                break;
            case 506:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkRate, 99999999, new MySecurityFloat(25), bufId);
                break;
            case 507:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixCriticalPercent, 99999999, new MySecurityFloat(4), bufId);
                break;
            case 508:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixCriticalPercent, 99999999, new MySecurityFloat(6), bufId);
                break;
            case 509:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillFixDam, 99999999, new MySecurityFloat(40), bufId);
                break;
            case 510:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillContDam, 99999999, new MySecurityFloat(50), bufId);
                break;
            case 521:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkPower, 99999999, new MySecurityFloat(15), bufId);
                break;
            case 522:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkPower, 99999999, new MySecurityFloat(25), bufId);
                break;
            case 523:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(12000), bufId);
                break;
            case 524:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(20000), bufId);
                break;
            case 525:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkRate, 99999999, new MySecurityFloat(30), bufId);
                break;
            case 526:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkRate, 99999999, new MySecurityFloat(50), bufId);
                break;
            case 527:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillFixDam, 99999999, new MySecurityFloat(100), bufId);
                break;
            case 528:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillContDam, 99999999, new MySecurityFloat(120), bufId);
                break;
            case 529:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.cooltimeReduce, 99999999, new MySecurityFloat(10), bufId);
                break;
            case 530:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.attackCountReduce, 99999999, new MySecurityFloat(10), bufId);
                break;
            case 531:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillHpPerDam, 99999999, new MySecurityFloat(15), bufId);
                break;
            case 532:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillPerDam, 99999999, new MySecurityFloat(15), bufId);
                break;
            case 533:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillFireReduce, 99999999, new MySecurityFloat(10), bufId);
                break;
            case 541:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkPower, 99999999, new MySecurityFloat(40), bufId);
                break;
            case 542:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkPower, 99999999, new MySecurityFloat(60), bufId);
                break;
            case 543:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(35000), bufId);
                break;
            case 544:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(60000), bufId);
                break;
            case 545:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkRate, 99999999, new MySecurityFloat(100), bufId);
                break;
            case 546:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixCriticalPercent, 99999999, new MySecurityFloat(12), bufId);
                break;
            case 547:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.cooltimeReduce, 99999999, new MySecurityFloat(20), bufId);
                break;
            case 548:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.attackCountReduce, 99999999, new MySecurityFloat(20), bufId);
                break;
            case 549:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillFireReduce, 99999999, new MySecurityFloat(20), bufId);
                break;
            case 550:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillHpPerDam, 99999999, new MySecurityFloat(25), bufId);
                break;
            case 551:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillPerDam, 99999999, new MySecurityFloat(25), bufId);
                break;
            case 561:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.percentAtkPower, 99999999, new MySecurityFloat(120), bufId);
                break;
            case 562:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixAtkPower, 99999999, new MySecurityFloat(200000), bufId);
                break;
            case 563:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.fixCriticalPercent, 99999999, new MySecurityFloat(20), bufId);
                break;
            case 564:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillFixDam, 99999999, new MySecurityFloat(300), bufId);
                break;
            case 565:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillContDam, 99999999, new MySecurityFloat(350), bufId);
                break;
            case 566:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillHpPerDam, 99999999, new MySecurityFloat(40), bufId);
                break;
            case 567:
                BuffCollectManager.Instance.GiveBuff(charac, BuffType.skillPerDam, 99999999, new MySecurityFloat(40), bufId);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// One roll from Ran(0, 100) picks a grade through the thresholds 40, 70 and 90, lower rolls
    /// giving lower grades.
    /// </summary>
    private MySecurityInt GetRandomItemType() {
        int rangeType = myRan.Ran(0, 100);

        if(rangeType < 40) {
            return GetRandomItemId(1);
        }
        else if(rangeType < 70) {
            return GetRandomItemId(2);
        }
        else if(rangeType < 90) {
            return GetRandomItemId(3);
        }
        else {
            return GetRandomItemId(4);
        }
    }
    /// <summary>
    /// Each grade draws its id from its own range; GetGrade uses the upper bounds of these ranges
    /// as its thresholds, and any level other than 1 to 3 uses the grade 4 range.
    /// </summary>
    public MySecurityInt GetRandomItemId(int level) {
        switch(level) {
            case 1: return new MySecurityInt(myRan.Ran(501, 512), MySecurity.MySecurityType.none);
            case 2: return new MySecurityInt(myRan.Ran(521, 535), MySecurity.MySecurityType.none);
            case 3: return new MySecurityInt(myRan.Ran(541, 553), MySecurity.MySecurityType.none);
            default: return new MySecurityInt(myRan.Ran(561, 568), MySecurity.MySecurityType.none);
        }
    }

    /// <summary>
    /// These ids are the scrolls that ProccessBuy turns into quests.
    /// </summary>
    public List<int> GetScrollIds() {
        return new List<int> { 511, 534, 552 };
    }

    /// <summary>
    /// Grades by id threshold only, so the scrolls 511, 534 and 552 grade as 1, 2 and 3, and any id
    /// of 553 or more grades as 4.
    /// </summary>
    public int GetGrade(int itemId) {
        if(itemId < 512) {
            return 1;
        }
        else if(itemId < 535) {
            return 2;
        }
        else if(itemId < 553) {
            return 3;
        }
        return 4;
    }
    /// <summary>
    /// Scrolls always cost type 497; other items pick 497 or 498 from Ran(0, 2). Type 498 is kept
    /// only for amounts of 7500 or more and then rescaled: 15000 times 0.00013333 gives 1.99995,
    /// rounded up to 2, and 7500 becomes 1. Below 7500 the type falls back to 497 and the amount is
    /// left as it was.
    /// </summary>
    private int GetResourceType(int id, ref float amount) {
        int resourceId;
        switch (id) {
            case 511:
            case 534:
            case 552:
                resourceId = 497;
                break;
            default:
                if (myRan.Ran(0, 2) < 1) {
                    resourceId = 497;
                }
                else {
                    resourceId = 498;
                }
                break;
        }
        if(resourceId == 498) {
            if(amount < 7500) {
                resourceId = 497;
            }
            else { 
                amount = Mathf.Ceil(amount * 0.00013333f);
            }
        }

        return resourceId;
    }

    /// <summary>
    /// Looks up the base price of an item id, 10000 for ids with no case, and lets getPriceAction
    /// replace it with a value computed from the rounded price. The price reduction is then
    /// subtracted in whole units, so it always applies last.
    /// </summary>
    private float GetResourceAmount(int id) {
        float result;
        switch (id) {
            case 501: result = 1500; break;
            case 502: result = 1000; break;
            case 503: result = 1500; break;
            case 504: result = 2500; break;
            case 505: result = 1000; break;
            case 506: result = 2000; break;
            case 507: result = 2000; break;
            case 508: result = 3000; break;
            case 509: result = 2000; break;
            case 510: result = 2000; break;
            case 521: result = 4000; break;
            case 522: result = 7500; break;
            case 523: result = 6000; break;
            case 524: result = 12000; break;
            case 525: result = 5000; break;
            case 526: result = 8000; break;
            case 527: result = 9500; break;
            case 528: result = 9500; break;
            case 529: result = 15000; break;
            case 530: result = 15000; break;
            case 531: result = 15000; break;
            case 532: result = 15000; break;
            case 533: result = 15000; break;
            case 541: result = 23000; break;
            case 542: result = 34000; break;
            case 543: result = 23000; break;
            case 544: result = 34000; break;
            case 545: result = 23000; break;
            case 546: result = 23000; break;
            case 547: result = 40000; break;
            case 548: result = 40000; break;
            case 549: result = 40000; break;
            case 550: result = 40000; break;
            case 551: result = 40000; break;
            case 561: result = 115000; break;
            case 562: result = 115000; break;
            case 563: result = 115000; break;
            case 564: result = 115000; break;
            case 565: result = 115000; break;
            case 566: result = 115000; break;
            case 567: result = 115000; break;
            case 511: result = 5000; break;
            case 534: result = 15000; break;
            case 552: result = 45000; break;
            default: result = 10000; break;
        }
        if (getPriceAction != null) {
            result = getPriceAction(id, Mathf.RoundToInt(result));
        }

        return result - Mathf.RoundToInt(result * priceSalePercent.Value);
    }

    /// <summary>
    /// Production frames come from the item's grade band, written as a count times 60, with 20 * 60
    /// for ids with no case. makeAction receives isShowMsg and the base value and may replace it;
    /// the time reduction is then taken off, e.g. 900 with 0.2 gives 720.
    /// </summary>
    public int GetNeedTimerFrame(int id, int isShowMsg = 1) {
        int result = 0;
        switch (id) {
            case 501: result = 15 * 60; break;
            case 502: result = 15 * 60; break;
            case 503: result = 15 * 60; break;
            case 504: result = 15 * 60; break;
            case 505: result = 15 * 60; break;
            case 506: result = 15 * 60; break;
            case 507: result = 15 * 60; break;
            case 508: result = 15 * 60; break;
            case 509: result = 15 * 60; break;
            case 510: result = 15 * 60; break;
            case 521: result = 45 * 60; break;
            case 522: result = 45 * 60; break;
            case 523: result = 45 * 60; break;
            case 524: result = 45 * 60; break;
            case 525: result = 45 * 60; break;
            case 526: result = 45 * 60; break;
            case 527: result = 45 * 60; break;
            case 528: result = 45 * 60; break;
            case 529: result = 45 * 60; break;
            case 530: result = 45 * 60; break;
            case 531: result = 45 * 60; break;
            case 532: result = 45 * 60; break;
            case 533: result = 45 * 60; break;
            case 541: result = 100 * 60; break;
            case 542: result = 100 * 60; break;
            case 543: result = 100 * 60; break;
            case 544: result = 100 * 60; break;
            case 545: result = 100 * 60; break;
            case 546: result = 100 * 60; break;
            case 547: result = 100 * 60; break;
            case 548: result = 100 * 60; break;
            case 549: result = 100 * 60; break;
            case 550: result = 100 * 60; break;
            case 551: result = 100 * 60; break;
            case 561: result = 240 * 60; break;
            case 562: result = 240 * 60; break;
            case 563: result = 240 * 60; break;
            case 564: result = 240 * 60; break;
            case 565: result = 240 * 60; break;
            case 566: result = 240 * 60; break;
            case 567: result = 240 * 60; break;
            default: result = 20 * 60; break;
        }
        if (makeAction != null) {
            result = makeAction(isShowMsg, result);
        }

        return result - Mathf.RoundToInt(result * makeTimeSalePercent.Value);
    }

    //PVP Utils
    public void RecvAddUsingItem(int characIdx, int itemId) {
        if (characIdx < 0 || characIdx >= PvpCharacManager.Instance.pvpCharacArr.Length) { return; }
        Character charac = PvpCharacManager.Instance.pvpCharacArr[characIdx];
        if(charac == null) { return; }
        if (!CheckLimitUsingCount(characIdx, true)) { return; }

        List<int> list;

        int enumBase = 990;
        if (_pvpUsingItemDic.TryGetValue(characIdx, out list)) {
            enumBase += list.Count;
            list.Add(itemId);
        }
        else {
            _pvpUsingItemDic.Add(characIdx, new List<int>() { itemId });
        }
        GiveBuff(charac, itemId, enumBase);
    }

    /// <summary>
    /// Clears a remote character's equipped list; an unknown index is ignored.
    /// </summary>
    public void RecvDelUsingItem(int characIdx) {
        if (_pvpUsingItemDic.ContainsKey (characIdx)) {
            _pvpUsingItemDic.Remove(characIdx);
        }
    }

    #endregion


    #region //-- Inner Class

    /// <summary>
    /// One held item: its id plus the timer frames at which production started and ends, both fixed
    /// by AddHavingItem.
    /// </summary>
    [Serializable]
    public class HavingItemInform {
        public MySecurityInt id;
        public MySecurityInt startTimeFrame;
        public MySecurityInt endTimeFrame;

        public HavingItemInform(MySecurityInt id_, MySecurityInt startTimeFrame_, MySecurityInt endTimeFrame_) {
            id = id_;
            startTimeFrame = startTimeFrame_;
            endTimeFrame = endTimeFrame_;
        }
    }

    #endregion

    /// <summary>
    /// Signature of setAction, which SetChart calls with 0 after a full reroll.
    /// </summary>
    public delegate void SalePriceAction(float PriceType);

}
