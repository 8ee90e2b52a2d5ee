/*
 * Shows the player's inventory as a tabbed, filtered list and a detail panel for the chosen item,
 * with sell, compose and use actions. OnTapClick filters PlayerData's items into sortedInvenList
 * and hands the row count to the draggable panel, which calls UpdateII to fill each visible row.
 * Click stores the selection, and UpdateInform fills the detail panel from it. UpdateInform also
 * copies the id, price and count into secured fields, which the three action handlers read. After
 * a use or a sale, the window is refreshed by calling OnDisable then OnEnable, which rebuilds the
 * list and clears the selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryWindow : SystemBackBase
{
    public GameObject selectedObj;
    public GameObject noneSelectedObj;
    public GameObject button_ComposeRune;
    public GameObject button_Use;
    public UIDraggablePanel2 udp2;
    public UILabel itemNameLabel;
    public UILabel itemCountLabel;
    public UILabel itemInformLabel;
    public UISprite itemSprite;

    public ItemSellWindow itemSellWindow;
    public ComposeItemWindow composeItemWindow;

    public InventoryItemData selectedItemData;
    /// <summary>
    /// These three fields are filled only by UpdateInform when an item is shown. OnSell,
    /// OnComposeRune and OnUse read these fields, not selectedItemData. Each handler returns early
    /// while a field it needs is still null, which is the case until the first selection.
    /// </summary>
    private MySecurityInt _tempItemId;
    private MySecurityInt _tempItemPrice;
    private MySecurityInt _tempItemCount;

    public GameObject[] sortTaps;
    public UISprite[] sortTapImages;
    public UILabel[] sortTapLabels;
    /// <summary>
    /// -1 means no tab has been opened yet, so OnEnable opens tab 0. Otherwise OnEnable reopens the
    /// last tab the player chose.
    /// </summary>
    private int selectedTapIdx = -1;

    private InventoryItemData[] sortedInvenList;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    void Awake()
    {
        this.itemSprite.atlas = LobbyManager.Instance.inventoryAtlas;
    }

    public void OnEnable()
    {
        base.OnEnable();
        this.itemSellWindow.gameObject.SetActive(false);
        this.composeItemWindow.gameObject.SetActive(false);
        // Hooks InitComp onto the panel's initAction, so InitComp runs whenever the panel invokes
        // that action.
        this.udp2.initAction += this.InitComp;
        // The tab is applied first so the list is built, and then the selection is cleared so the
        // detail panel opens in its empty state.
        this.OnTapClick(this.selectedTapIdx == -1 ? 0 : this.selectedTapIdx);
        this.selectedItemData = null;
        this.UpdateInform();
        LobbyManager.Instance.defaultWindow.ShowPowder();
    }

    private void InitComp()
    {
        // With true, GetComponentsInChildren also returns inactive children and the grid object
        // itself, so every transform in the grid's hierarchy, the grid included, is set to 0.95
        // scale.
        GameObject[] objs = udp2.gridObj.GetComponentsInChildren<Transform>(true).Select(x => x.gameObject).ToArray();
        foreach (GameObject obj in objs)
        {
            obj.transform.localScale = Vector3.one * 0.95f;
        }
    }

    public void OnDisable()
    {
        base.OnDisable();
        LobbyManager.Instance.defaultWindow.ShowTicket();
    }

    private void UpdateInform()
    {
        // With nothing selected, the placeholder is shown and both action buttons are hidden.
        if (this.selectedItemData == null)
        {
            this.selectedObj.SetActive(false);
            this.noneSelectedObj.SetActive(true);
            this.button_ComposeRune.SetActive(false);
            this.button_Use.SetActive(false);
        }
        else
        {
            this.selectedObj.SetActive(true);
            this.noneSelectedObj.SetActive(false);
            // The cached values are wrapped in new MySecurityInt instances on each selection, so
            // they always describe the item currently shown.
            this._tempItemId = new MySecurityInt(this.selectedItemData.itemId);
            this._tempItemPrice = new MySecurityInt(InventoryDataManager.Instance.GetItemPrice(this.selectedItemData.itemId));
            this._tempItemCount = new MySecurityInt(this.selectedItemData.ItemCount);
            this.itemNameLabel.text = InventoryDataManager.Instance.GetItemName(this.selectedItemData.itemId);
            // The [00ff00] tag makes the count after the localized prefix render in green.
            this.itemCountLabel.text = Localization.Get("@ItemCount:") + " [00ff00]" + this.selectedItemData.ItemCount.ToString();
            this.itemInformLabel.text = InventoryDataManager.Instance.GetItemInformString(this.selectedItemData.itemId);
            this.itemSprite.spriteName = this.selectedItemData.itemId.ToString();
			// The compose and use buttons are decided separately for each item, so an item may
			// show either button, both or neither.
			if (InventoryDataManager.Instance.IsCanComposeItem(this.selectedItemData.itemId))
			{
				this.button_ComposeRune.SetActive(true);
			}
			else
			{
				this.button_ComposeRune.SetActive(false);
			}
			if (InventoryDataManager.Instance.IsCanUseItem(this.selectedItemData.itemId))
			{
				this.button_Use.SetActive(true);
			}
			else
			{
				this.button_Use.SetActive(false);
			}
        }
    }

    /// <summary>
    /// Row callback passed to udp2.Init: idx is the index in sortedInvenList that this row should
    /// show. Indexes past the end leave the row untouched. Unless isUpdateAll is set, a row already
    /// bound to the same data object (compared by reference) is not rebound.
    /// </summary>
    void UpdateII(UIListItem uli, int idx, bool isUpdateAll)
    {
        if (idx >= this.sortedInvenList.Length)
        {
            return;
        }
        var inventoryItem = uli.Target.GetComponent<InventoryItem>();
        if (!isUpdateAll && inventoryItem.invenItemData == this.sortedInvenList[idx])
        {
            return;
        }
        inventoryItem.UpdateItem(this.sortedInvenList[idx]);
    }

    /// <summary>
    /// The given data becomes the selection, and the detail panel and cached action values are
    /// rebuilt from it.
    /// </summary>
    public void Click(InventoryItemData iid)
    {
        this.selectedItemData = iid;
        this.UpdateInform();
    }

    public void OnSell()
    {
        if (this._tempItemId == null ||
            this._tempItemPrice == null ||
            this._tempItemCount == null)
            return;

		this.itemSellWindow.ShowSellWindow(this._tempItemId.Value, this._tempItemPrice.Value, this._tempItemCount.Value);
    }

    public void OnComposeRune()
    {
        if (this._tempItemId == null ||
            this._tempItemCount == null)
            return;

        this.composeItemWindow.ShowComposeWindow(this._tempItemId.Value, this._tempItemCount.Value);
    }

    public void OnUse()
    {
		print(this._tempItemId);
		if (this._tempItemId == null ||
			this._tempItemCount == null)
			return;

		var cw = LobbyManager.Instance.confirmWindow;
		// The callback ignores its three arguments and only sends the use request once the player
		// confirms.
		var cf = new ConfirmCallback(
			(priceType, price, val) =>
			{
                ConnectServer.Instance.WaitUseInventoryItem(this._tempItemId.Value, res =>
                {
                    // The window restarts first, so the list shows the new counts. Then the
                    // response keys are checked in this order: "exist" puts its value into an
                    // already-in-use message, "boost" registers the boost and shows its endTime,
                    // and "presentChest" refreshes the post list. Any other response shows the
                    // failure message.
                    this.OnDisable();   this.OnEnable();

                    if (res.ContainsKey("exist"))
                        LobbyManager.Instance.PopupMessage(string.Format(Localization.Get("@AlreadyUsingItem"), res["exist"]), 120);
                    else if (res.ContainsKey("boost"))
                    {
                        var boostData = res["boost"] as Dictionary<string, object>;
                        BoostResource.Lobby_BoostManager.AddBoostItem(boostData);
                        LobbyManager.Instance.PopupMessage(string.Format(Localization.Get("@SuccessUsingItem"), boostData["endTime"]), 120);
                    }
                    else if (res.ContainsKey("presentChest")) {
                        LobbyManager.Instance.PopupMessage(Localization.Get("@RecvPresent"), 45);
                        ConnectServer.Instance.WaitUpdatePost(false);
                        PostLobby.Instance.postWindow.UpdateList();
                    }
                    else
                        LobbyManager.Instance.PopupMessage(Localization.Get("@FailUsingItem"), 60);
                });
			}
		);
        // RewardType.none with zero amounts gives a plain yes/no confirmation with no price.
        cw.ShowConfirmWindow(Localization.Get("@ConfirmUseItem"), RewardType.none, 0, 0, cf);
    }

    public void OnTapClick(int idx)
    {
        // Restores the previously selected tab's look: its collider is re-enabled, the "_P" suffix
        // is dropped and its label is lowered to y 128.
        if (this.selectedTapIdx != -1)
        {
            this.sortTaps[this.selectedTapIdx].GetComponentInParent<BoxCollider>().enabled = true;
            this.sortTapImages[this.selectedTapIdx].spriteName = this.sortTapImages[this.selectedTapIdx].spriteName.Replace("_P", string.Empty);
            this.sortTapLabels[this.selectedTapIdx].transform.localPosition = Vector3.up * 128f;
        }
        // The active tab's collider is turned off so it can't be clicked again. Because "_P" is
        // stripped before it is appended, the suffix appears once even if a name already has it,
        // e.g. "tab_P" → "tab" → "tab_P".
        this.sortTaps[idx].GetComponentInParent<BoxCollider>().enabled = false;
        this.sortTapImages[idx].spriteName = this.sortTapImages[idx].spriteName.Replace("_P", string.Empty) + "_P";
        this.sortTapLabels[idx].transform.localPosition = Vector3.up * 139f;
        this.selectedTapIdx = idx;

        // Each case filters by item id range and sorts ascending by id. For example, id 105000
        // lands in tab 1 (101000 ≤ id < 110000). Tab 2 returns before Init, so the previous list
        // and panel contents stay as they were.
        switch (idx)
        {
            case 0:
                this.sortedInvenList = PlayerData.Instance.invenItemDatas.Where(item => item.itemId >= 110000 && item.itemId < 120000).OrderBy(item => item.itemId).ToArray();
                break;
            case 1:
                this.sortedInvenList = PlayerData.Instance.invenItemDatas.Where(item => item.itemId >= 101000 && item.itemId < 110000).OrderBy(item => item.itemId).ToArray();
                break;
            case 2: return;
            case 3:
                this.sortedInvenList = PlayerData.Instance.invenItemDatas.Where(item => (item.itemId < 101000 || item.itemId >= 190000)).OrderBy(item => item.itemId).ToArray();
                break;
        }

        // The panel is given the row count and UpdateII, which fills each row by index.
        this.udp2.Init(this.sortedInvenList.Length, this.UpdateII);
    }
}
