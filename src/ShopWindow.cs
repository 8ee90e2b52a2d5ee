/*
 * Shop screen that builds one tab per shop category and fills a grid with pooled ShopItem rows for
 * the chosen tab. Each time it is enabled, it waits for the server's shop data, then rebuilds the
 * tabs and sets isEnabled. TapAndShowShop waits for both goods and that flag before clicking a
 * tab. Set, also reached through UpdateList, recycles the current rows into a stack and then
 * reuses or creates rows for the tab's goods.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class ShopWindow : MonoBehaviour
{
    public BuyAnimationWindow buyAnimationWindow;
    /// <summary>
    /// Rebuilt on every Initialize; the previous toggles' objects are destroyed first.
    /// </summary>
    private List<UIToggle>  toggles;

    public UIGrid              grid;
    public UIScrollBar      scrollBar;
    
    /// <summary>
    /// Hidden rows waiting for reuse; GetShopItem pops from here before instantiating.
    /// </summary>
    private Stack<ShopItem>  _shopItemStack;
    private List<ShopItem>   _curShopItemList;

    private int currentTapIdx;

    private string[][] itemNames;
    
    private bool _isAwaked = false;
    /// <summary>
    /// True only between a finished refresh in OnEnable and the next OnDisable.
    /// </summary>
    private bool isEnabled;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    public void Awake()
    {
        // The guard makes repeated calls, explicit or from Unity, create the lists only once.
        if (_isAwaked)
            return;

        _isAwaked = true;

        _curShopItemList = new List<ShopItem>();
        _shopItemStack = new Stack<ShopItem>();
    }

    private void OnEnable()
    {
        StartCoroutine(CheckShopVersion((isRefreshed) =>
        {
            // The tabs are rebuilt whether or not the shop version changed.
            Initialize();
            isEnabled = true;
        }));
    }

	private void OnDisable()
	{
        isEnabled = false;
	}

	public void Initialize()
    {
        if (toggles != null)
        {            
            for (int i = 0; i < toggles.Count; ++i)
                DestroyImmediate(toggles[i].gameObject);

            toggles.Clear();
        }

        toggles = new List<UIToggle>();

        foreach (var keyValuePair in ShopLobby.Instance.ShopTabs)
        {
            var tabIdx = keyValuePair.Key;

            var prefabResource = Resources.Load<GameObject>("Lobby/Prefabs/ShopTab");
            var prefab         = Instantiate(prefabResource);
            var tf             = prefab.transform;
            
            tf.parent        = transform;
            // Tabs sit 244 apart starting at x = -804 for key 1; key 3, for example, lands at
            // -316.
            tf.localPosition = new Vector3(-804 + 244 * (tabIdx - 1), 446, 0);
            tf.localScale    = Vector3.one;
            
            var tab = prefab.GetComponent<ShopTab>();
            tab.SetTabText(ShopLobby.Instance.GetTabName(tabIdx));
            tab.onClick = OnTapShop;
            // Tab indices are zero-based, one below the ShopTabs key.
            tab.index = tabIdx - 1;
            toggles.Add(prefab.GetComponent<UIToggle>());
        }
    }

    public void TapAndShowShop(int idx)
    {
        StartCoroutine(WaitLoadShopDataList(idx));
	}
    
    private IEnumerator WaitLoadShopDataList(int idx)
    {
        // Waits frame by frame for goods and for OnEnable's refresh; if no tab index matches idx,
        // nothing is clicked.
        while (!ShopLobby.Instance.HasShopGoods || !isEnabled)
        {
            yield return null;
        }

        for (int i = 0; i < toggles.Count; ++i)
        {
            var tab = toggles[i].GetComponent<ShopTab>();
            if (tab.index == idx)
            {
                toggles[i].OnClick();
                break;
            }
        }
    }

    public void OnTapShop(bool isOn, int idx, UISprite bg, UILabel bgLabel)
    {
        if (isOn == true)
        {
            ShopLobby.Instance.Tap(idx); // shopWindow의 tapIdx값이 바뀜
            bgLabel.gradientTop = new Color32(255, 254, 251, 255);
            bgLabel.gradientBottom = new Color32(227, 187, 100, 255);
            // Removing any existing "_P" before appending keeps the pressed suffix from doubling.
            bg.spriteName = bg.spriteName.Replace("_P", string.Empty) + "_P";
            bg.depth     = 1;
            bgLabel.depth = 2;
        }
        else
        {
            bgLabel.gradientTop = new Color32(204, 182, 154, 255);
            bgLabel.gradientBottom = new Color32(145, 130, 110, 255);
            bg.spriteName = bg.spriteName.Replace("_P", string.Empty);
            bg.depth = -2;
            bgLabel.depth = -1;
        }
    }
    
    public void UpdateList()
    {
        Set(currentTapIdx);
    }

    public void Set(int idx)
    {
        currentTapIdx = idx;

        // Return
        for (int i = _curShopItemList.Count - 1; i >= 0; i--)
        {
            // Walking from the end pushes the first row last, so pops hand rows back in their old
            // order.
            var shopItem = _curShopItemList[i];
            shopItem.gameObject.SetActive(false);
            _shopItemStack.Push(shopItem);
        }

        _curShopItemList.Clear();

        // Set
        var goodsData = ShopLobby.Instance.GetShopGoodsDatas(currentTapIdx);

        var serial = 0;
        var itemList = new List<ShopItem>();
        foreach (var goods in goodsData)
        {
            var shopItem = GetShopItem();
            _curShopItemList.Add(shopItem);

            // Rows are filled while still inactive; inserting each at the front makes activation
            // run in reverse order.
            shopItem.SetData(idx, serial, goods);
            itemList.Insert(0, shopItem);

            serial++;
        }

        foreach (ShopItem item in itemList)
        {
            item.gameObject.SetActive(true);
        }

        grid.repositionNow = true;
        scrollBar.value    = 0;
    }
    
    public IEnumerator CheckShopVersion(Action<bool> callback)
    {
	    var prevShopVersion = ShopLobby.Instance.shopVersion;
	    yield return ConnectServer.Instance.WaitGetShopData();
	    var curShopVersion  = ShopLobby.Instance.shopVersion;
	    // Reports true when the shop version differs before and after the wait for the server's
	    // shop data.
	    callback?.Invoke(!prevShopVersion.Equals(curShopVersion));
    }

    private ShopItem GetShopItem()
    {
        if (_shopItemStack.Count > 0)
            return _shopItemStack.Pop();

        // New rows are parented to the grid and start inactive, like recycled ones.
        var prefabObj 	   = Resources.Load("Lobby/Prefabs/shopItem") as GameObject;
        var go 			   = Instantiate(prefabObj) as GameObject;
        go.transform.parent = grid.transform;
        go.transform.localScale = Vector3.one;
		go.SetActive(false);

        return go.GetComponent<ShopItem>();
    }
}
