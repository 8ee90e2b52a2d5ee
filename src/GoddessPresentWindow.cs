/*
 * Lets the player stage rune items from the inventory as a present to one goddess and previews the
 * resulting experience before the request goes to the server. ShowWindow collects the runes,
 * resets the staging slots and fills the scrolling list through UpdateII. Clicking a list item
 * makes it the current item (_tempIID), and SetCurrentCount turns the count slider into a staged
 * count that is written both into a willGiveItems slot and into _presentDic. UpdateExp sums
 * _presentDic into the preview bar and enables the present button only when some experience is
 * staged. tempVal links the two sides: on a rune it holds the index of its staging slot or -1, and
 * on a slot it holds the slot's own index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GoddessPresentWindow : SystemBackBase
{
	public ShowGoddessItem showGoddessItem;
	public UISlider expSlider;
	public UILabel expLabel;
	public UILabel countLabel;

	/// <summary>
	/// Staging slots. An empty slot holds item id 0 and keeps its own array index in
	/// invenItemData.tempVal, which SetCurrentCount copies onto the rune staged there.
	/// </summary>
	public InventoryItem[] willGiveItems;

	public UIDraggablePanel2 udp2;
	public InventoryItem selectedItem;

	public UISlider countSlider;
	public UIWidget[] presentButtonWidgets;

	public GameObject itemInformObj;
	public GameObject lvUpEffectObj;
	public UILabel lvUpMentLabel;

	void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}
	
	void OnEnable()
	{
		base.OnEnable();
		// SuccessPresent turns the level-up effect on, so it is hidden again each time the window
		// is enabled.
		lvUpEffectObj.SetActive(false);
	}

	public void ShutDown()
	{
		// Clearing resets tempVal and showCount on the runes, so no staging carries over to the
		// next ShowWindow.
		ClearWillGiveSlot();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// _sellCount is the staged count of the current item and _maxCount is its owned count.
	/// _maxAddableCount is the count that would reach the experience the level needs.
	/// </summary>
	int _sellCount = 0;
	int _maxCount = 0;
	int _maxAddableCount;
	/// <summary>
	/// The current item picked from the list; it stays null until the first click.
	/// </summary>
	InventoryItemData _tempIID = null;
	List<InventoryItemData> _runeDatas;
	public void ShowWindow(GoddessData gd)
	{
		this.gameObject.SetActive(true);

		showGoddessItem.goddessData = gd;
		// The "00" format pads the level, so level 5 shows as "05".
		showGoddessItem.levelLabel.text = Localization.Get("@Lv") + gd.level.ToString("00");
		showGoddessItem.goddessSprite.spriteName = "goddess" + gd.id;
		showGoddessItem.attributeSprite.spriteName = "att" + GoddessLobby.Instance.GetGoddessAttribute(gd.id);
        
        int goddessNeedExp = GoddessLobby.Instance.GetGoddessNeedExp(gd.id, gd.level);

		expLabel.text = gd.exp + " / " + goddessNeedExp;
		// For example, exp 30 against a need of 120 puts the bar at 0.25.
		expSlider.value = (float)gd.exp / goddessNeedExp;

		_runeDatas = new List<InventoryItemData>();

        foreach(InventoryItemData iid in PlayerData.Instance.invenItemDatas)
        {
            // Only item ids from 110000 up to 119999 are offered.
            if (iid.itemId >= 110000 && iid.itemId < 120000)
            {
                _runeDatas.Add(iid);
            }
        }

		// This must run after _runeDatas is rebuilt, because it resets tempVal and showCount on
		// that list.
		ClearWillGiveSlot();

        if (_runeDatas.Count > 0)
        {
            _runeDatas.Sort(new Comparison<InventoryItemData>(OBROVELSortUtil.SortByRuneID));
            // InitComp runs through the panel's init callback here, and directly in the else
            // branch when there are no runes.
            udp2.initAction += InitComp;
            udp2.Init(_runeDatas.Count, UpdateII, true);
        }
        else
        {
            InitComp();
        }
    }

	void InitComp()
	{
		UpdateBuyButton(0);
		itemInformObj.SetActive(false);
	}

	public void UpdateII(UIListItem uli, int idx, bool isUpdateAll)
	{
        if (idx >= _runeDatas.Count)
            return;

		InventoryItem ii = uli.Target.GetComponent<InventoryItem>();
        InventoryItemData iid = _runeDatas[idx];
		ii.UpdateItem(iid);
		// A non-negative tempVal means the rune is staged in a slot, so it is shown checked.
		if(ii.invenItemData.tempVal >= 0)
		{
			ii.Check = true;
		}
		else
		{
			ii.Check = false;
		}
	}

	/// <summary>
	/// Maps an item id to a pair: x is the count staged and y is the experience that count gives.
	/// It is rebuilt empty on every clear.
	/// </summary>
	Dictionary<int, IntVector2> _presentDic;
	private void ClearWillGiveSlot()
	{
		_presentDic = new Dictionary<int, IntVector2>();
		for(int i = 0; i < willGiveItems.Length; ++i)
		{
			InventoryItem ii = willGiveItems[i];
			ii.isMat = true;
            // Blank data with item id 0 is what FindEmptyWillPresentSlot treats as an empty slot.
            ii.UpdateItem(new InventoryItemData(0, 0));
			ii.invenItemData.tempVal = i;
		}

        foreach (InventoryItemData iid in _runeDatas)
        {
			iid.tempVal = -1;
            iid.showCount = iid.ItemCount;
        }
	}

	public void OnClickedItemInInventory(InventoryItem ii)
	{
        if (_tempIID != null)
        {
            InventoryItem ii2 = FindII(_tempIID);
            if (ii2 != null)
            {
                ii2.Check = false;
            }
        }

		itemInformObj.SetActive(true);

		_tempIID = ii.invenItemData;
		int itemId = _tempIID.itemId;
		int itemCount = _tempIID.ItemCount;
		_maxCount = itemCount;

		int expForGoddess = GoddessLobby.Instance.GetRuneExpForGoddess(showGoddessItem.goddessData.id, _tempIID.itemId);
		int curExp = showGoddessItem.goddessData.exp;
		// Experience staged by other items is added, so the cap counts only what this item still
		// has to supply. The item's own entry is skipped because its count is being chosen again.
		foreach(KeyValuePair<int, IntVector2> kv in _presentDic)
		{
			if(kv.Key.Equals(itemId) == false)
				curExp += kv.Value.y;
		}
		int goddessNeedExp = GoddessLobby.Instance.GetGoddessNeedExp(showGoddessItem.goddessData.id, showGoddessItem.goddessData.level);
		int restNeedExp = goddessNeedExp - curExp;
		// For example, a need of 100, current plus other staged experience of 70, and 8 per rune
		// give 30/8 = 3.75, which rounds up to 4. If the need is already met, Max clamps the
		// result to 0.
		_maxAddableCount = Mathf.Max(0, Mathf.CeilToInt((float)restNeedExp / expForGoddess));
		// The slider is restored from showCount: owning 10 with a showCount of 6 means 4 are
		// staged, so the slider starts at 0.4.
		countSlider.value = (float)(_maxCount - _tempIID.showCount) / _maxCount;

		SetCurrentCount();
		ii.Check = true;
	}

	public void OnClickedItemInMatList(InventoryItem ii)
	{
		itemInformObj.SetActive(false);

        if (_tempIID != null)
        {
            InventoryItem ii2 = FindII(_tempIID);
            if (ii2 != null)
            {
                ii2.Check = false;
            }
        }

		int tempVal = ii.invenItemData.tempVal;
		if(tempVal < 0)
			return;

		int itemId = 0;
		itemId = ii.invenItemData.itemId;

        // The list item for this rune gets its full count back and is unstaged. If FindII finds no
        // list item, the first matching inventory entry is reset instead.
        InventoryItem ii3 = FindII(ii.invenItemData);
        if (ii3 != null)
        {
            ii3.invenItemData.showCount = ii3.invenItemData.ItemCount;
            ii3.invenItemData.tempVal = -1;
            ii3.UpdateItem(ii3.invenItemData);
            ii3.Check = false;
        }
        else
        {
            foreach (InventoryItemData iid in PlayerData.Instance.invenItemDatas)
            {
                if (iid.itemId == itemId)
                {
                    iid.showCount = iid.ItemCount;
                    iid.tempVal = -1;
                    break;
                }
            }
        }

		// The slot is emptied but keeps its index. Passing a count of 0 then drops the item's
		// entry from _presentDic.
		ii.UpdateItem(new InventoryItemData(0, 0));
		ii.invenItemData.tempVal = tempVal;

		UpdateExp(itemId, 0);
	}

	public void OnClickedNothing()
	{
		itemInformObj.SetActive(false);
        InventoryItem ii = FindII(_tempIID);
        if (ii != null)
        {
            ii.Check = false;
        }
	}

    public void SetCurrentCount()
    {
		if(_tempIID == null)
			return;

        // For example, a slider at 0.62 with 10 owned gives 6. If _maxAddableCount is 4, the count
        // drops to 4 and the slider snaps to 0.4.
        _sellCount = Mathf.RoundToInt(countSlider.value * _maxCount);
		_sellCount = Mathf.Min(_maxAddableCount, _sellCount);
		countSlider.value = (float)_sellCount / _maxCount;
        countLabel.text = _sellCount + "/" + _maxCount;

		if(_sellCount > 0)
		{
			// An unstaged item takes the first empty slot. When every slot is full the method
			// returns here, leaving the list, the slots and the experience preview unchanged.
			if(_tempIID.tempVal < 0)
			{
				InventoryItem ii = FindEmptyWillPresentSlot();
				if(ii == null)
					return;

				_tempIID.tempVal = ii.invenItemData.tempVal;
			}
		}
		else
		{
			// A count of 0 empties the item's slot and marks the item as unstaged.
			if(_tempIID.tempVal >= 0)
			{
				willGiveItems[_tempIID.tempVal].UpdateItem(new InventoryItemData(0, 0));
				willGiveItems[_tempIID.tempVal].invenItemData.tempVal = _tempIID.tempVal;
				_tempIID.tempVal = -1;
			}
		}


        InventoryItem ii2 = FindII(_tempIID);
        if (ii2 != null)
        {
            // The list item shows how many remain after staging.
            ii2.invenItemData.showCount = _maxCount - _sellCount;
            ii2.UpdateItem(ii2.invenItemData);
        }

		if(_tempIID.tempVal >= 0)
		{
            willGiveItems[_tempIID.tempVal].UpdateItem(new InventoryItemData(_tempIID.itemId, _sellCount) );
			willGiveItems[_tempIID.tempVal].invenItemData.tempVal = _tempIID.tempVal;
		}

        selectedItem.UpdateItem(new InventoryItemData(_tempIID.itemId, _maxCount - _sellCount));
        UpdateExp(_tempIID.itemId, _sellCount);
    }

    /// <summary>
    /// Stores presentCount for itemId in _presentDic, removing the entry when the count is 0. It
    /// then rebuilds the preview from the goddess's current experience plus all staged experience.
    /// </summary>
    private void UpdateExp(int itemId, int presentCount)
    {
		IntVector2 outV;
		
		int ExpForGoddess = GoddessLobby.Instance.GetRuneExpForGoddess(showGoddessItem.goddessData.id, itemId);
		if(_presentDic.TryGetValue(itemId, out outV))
		{
			if(presentCount > 0)
			{
				_presentDic[itemId] = new IntVector2(presentCount, presentCount * ExpForGoddess);
			}
			else
			{
				_presentDic.Remove(itemId);
			}
		}
		else
		{
			if(presentCount > 0)
			{
                _presentDic.Add(itemId, new IntVector2(presentCount, presentCount * ExpForGoddess));
			}
		}

		int totalExp = 0;
		foreach(KeyValuePair<int, IntVector2> kv in _presentDic)
		{
			totalExp += kv.Value.y;
		}

		int resultExp = showGoddessItem.goddessData.exp + totalExp;
		int goddessNeedExp = GoddessLobby.Instance.GetGoddessNeedExp(showGoddessItem.goddessData.id, showGoddessItem.goddessData.level);
		expLabel.text = resultExp + " / " + goddessNeedExp;
		expSlider.value = (float)resultExp / (float)goddessNeedExp;

		// The bar turns cyan once the staged total reaches the level requirement.
		if(resultExp >= goddessNeedExp)
		{
			expSlider.foregroundWidget.color = new Color(0f, 1f, 1f);
		}
		else
		{
			expSlider.foregroundWidget.color = UnityEngine.Color.white;
		}

		UpdateBuyButton(totalExp);
    }

	/// <summary>
	/// The present button is enabled only for positive staged experience. The collider on the
	/// parent of the first widget is the one that takes clicks.
	/// </summary>
	void UpdateBuyButton(int totalExp)
	{
		if(totalExp > 0)
		{
			foreach(UIWidget widget in presentButtonWidgets)
			{
				widget.color = UnityEngine.Color.white;
			}
			presentButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			foreach(UIWidget widget in presentButtonWidgets)
			{
                widget.color = UnityEngine.Color.gray;
            }
			presentButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	public void OnInsertAll()
	{
		// Setting the slider to 1 asks for everything owned, and SetCurrentCount then clamps the
		// count to _maxAddableCount.
		countSlider.value = 1;
        SetCurrentCount();
	}

    /// <summary>
    /// Searches only the grid's current children, by item id, and returns null for a rune that has
    /// no list item among them.
    /// </summary>
    InventoryItem FindII(InventoryItemData iid)
    {
        if (iid == null)
        {
            return null;
        }

        Transform parentGo = udp2.gridObj.transform;

        foreach (Transform trans in parentGo)
        {
            InventoryItem ii = trans.GetComponent<InventoryItem>();
            if (ii.invenItemData != null && ii.invenItemData.itemId == iid.itemId)
            {
                return ii;
            }
        }

        return null;
    }

	/// <summary>
	/// Returns the first slot whose item id is 0, or null when every slot is filled.
	/// </summary>
	InventoryItem FindEmptyWillPresentSlot()
	{
		foreach(InventoryItem ii in willGiveItems)
		{
			if(ii.invenItemData.itemId == 0)
				return ii;
		}

		return null;
	}

    public void OnPresent()
    {
		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskGoddessGift")
            , RewardType.gold, 0, 0, Confirm
            , false, "확인", "취소");
    }

    void Confirm(RewardType priceType, int price, int val)
    {
        // Sends the goddess together with every staged entry in _presentDic.
        ConnectServer.Instance.WaitPresentGoddess(showGoddessItem.goddessData, _presentDic);
    }

	public void SuccessPresent(List<ResourceData> useList, List<ResourceData> getList)
	{
		// The first entry of getList carries the updated goddess. Reopening the window with it
		// clears all staging against her new state.
		GoddessData gd = getList[0].data as GoddessData;
		ShowWindow(gd);
		GoddessLobby.Instance.goddessWindow.goddessInformWindow.ShowInformWindow(gd);
		lvUpEffectObj.SetActive(true);

		lvUpMentLabel.text = GoddessLobby.Instance.GetLvUpText(gd.id);
		UpdateBuyButton(0);
		itemInformObj.SetActive(false);
	}

	/// <summary>
	/// Steps the count by one within 0 to _maxCount and updates only the slider and the label.
	/// </summary>
	void IncreaseOrDecreaseSellCount(bool isIncrease)
	{
		_sellCount = isIncrease ? _sellCount + 1 : _sellCount - 1;
		_sellCount = Mathf.Min(Mathf.Max(_sellCount, 0), _maxCount);
		countSlider.value = (float)_sellCount / (float)_maxCount;
		countLabel.text = _sellCount + "/" + _maxCount;
	}

	private Coroutine pressBtnCoroutine = null;

	public void OnPressPlusMinusBtn(bool isPlusBtn)
	{
		pressBtnCoroutine = StartCoroutine(PressingPlusMinusBtn(isPlusBtn));
	}

	/// <summary>
	/// Repeats the step while the button is held. The first step waits 0.5 s, the second about
	/// 0.167 s, and every later step about 0.067 s once the floor applies.
	/// </summary>
	IEnumerator PressingPlusMinusBtn(bool isPlusBtn)
	{
		float acc = 0f;
		float maxAcc = 0.5f;
		while(true)
		{
			IncreaseOrDecreaseSellCount(isPlusBtn);
			while(true)
			{
				acc += Time.deltaTime;
				yield return null;
				if(acc >= maxAcc)
					break;
			}
			acc = 0f;
			maxAcc -= 0.33333334f;
			if(maxAcc < 0.06666667f)
				maxAcc = 0.06666667f;
		}
	}

	/// <summary>
	/// Stops the repeat started by OnPressPlusMinusBtn, if one is running.
	/// </summary>
	public void OnReleasePlusMinusBtn(bool isPlusBtn)
	{
		if(pressBtnCoroutine != null)
			StopCoroutine(pressBtnCoroutine);
		pressBtnCoroutine = null;
	}
}
