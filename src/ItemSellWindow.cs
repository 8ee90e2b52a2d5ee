/*
 * Lets the player choose how many of one item to sell and sends the sale. ShowSellWindow stores
 * the item's id, unit price and owned count, then resets the selection to zero. The amount then
 * changes by dragging the slider (SetCurrentCount snaps it to whole items) or by holding the
 * plus/minus buttons, which run a repeating coroutine until release. Sell asks for confirmation,
 * and the confirmed callback waits for the server before refreshing the inventory window.
 */
using System.Collections;
using UnityEngine;

public class ItemSellWindow : SystemBackBase
{
    /// <summary>
    /// Set by ShowSellWindow; _sellCount is the amount chosen, always kept within 0.._maxCount.
    /// </summary>
    private int _itemId;
    private int _maxCount;
    private int _sellCount;
    private int _oriPrice;

    public InventoryWindow inventoryWindow;

    public UISprite iconSprite;
    public UILabel nameLabel;
    public UILabel havingCountLabel;
    public UILabel oriPriceLabel;
    public UILabel curPriceLabel;
    public UILabel selectedCountLabel;
    public UIProgressBar countBar;

    public UIWidget[] sellButtonWidgets;

    private Coroutine pressBtnCoroutine;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play( this );
    }

    /// <summary>
    /// Snaps the slider to the nearest whole item. For example, with _maxCount 4 and slider 0.6:
    /// 2.4 rounds to 2, the slider becomes 0.5, the label reads "2/4" and the price is 2 ×
    /// _oriPrice.
    /// </summary>
    public void SetCurrentCount()
    {
        this._sellCount = Mathf.RoundToInt(this.countBar.value * this._maxCount);
        this.countBar.value = (float)this._sellCount / (float)this._maxCount;
        this.selectedCountLabel.text = this._sellCount + "/" + this._maxCount;
        this.curPriceLabel.text = (this._sellCount * this._oriPrice).ToString();

        // With a count of zero, every sell widget turns gray and the collider on the first
        // widget's parent is disabled, so selling nothing can't be clicked.
        if (this._sellCount == 0) {
            foreach(var widget in this.sellButtonWidgets)
                widget.color = Color.gray;

            this.sellButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = false;
        }
        else {
            foreach (var widget in this.sellButtonWidgets)
                widget.color = Color.white;

            this.sellButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = true;
        }
    }

    public void ShowSellWindow(int itemId, int itemPrice, int itemCount)
    {
        this._itemId = itemId;
        this._oriPrice = itemPrice;
        // _maxCount and _oriPrice must be set before SetCurrentCount runs. Resetting the slider to
        // 0 makes each opening start at zero, with the sell button disabled.
        this.countBar.value = 0f;
        this._maxCount = itemCount;
        this.SetCurrentCount();

        this.nameLabel.text = InventoryDataManager.Instance.GetItemName(itemId);
        this.havingCountLabel.text = itemCount.ToString();

        this.iconSprite.atlas = LobbyManager.Instance.inventoryAtlas;
        this.iconSprite.spriteName = itemId.ToString();
        this.oriPriceLabel.text = itemPrice.ToString();
        this.gameObject.SetActive(true);
    }

    private void IncreaseOrDecreaseSellCount(bool isIncrease)
    {
        // The new count is clamped to 0.._maxCount, so pressing minus at 0 or plus at the maximum
        // leaves it unchanged.
        this._sellCount = Mathf.Min(Mathf.Max(isIncrease ? this._sellCount + 1 : this._sellCount - 1, 0), this._maxCount);
        this.countBar.value = (float)this._sellCount / (float)this._maxCount;
        this.selectedCountLabel.text = this._sellCount + "/" + this._maxCount;
        this.curPriceLabel.text = (this._sellCount * this._oriPrice).ToString();

        if (this._sellCount == 0) {
            foreach(var widget in this.sellButtonWidgets)
                widget.color = Color.gray;

            this.sellButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = false;
        }
        else {
            foreach(var widget in this.sellButtonWidgets)
                widget.color = Color.white;

            this.sellButtonWidgets[0].transform.parent.GetComponent<Collider>().enabled = true;
        }
    }

    public void OnPressPlusMinusBtn(bool isPlusBtn)
    {
        // Starts the auto-repeat for a held button. OnReleasePlusMinusBtn stops it through the
        // stored handle.
        this.pressBtnCoroutine = StartCoroutine(this.PressingPlusMinusBtn(isPlusBtn));
    }

    /// <summary>
    /// While held, this steps once immediately, again after 0.5 s, then after about 0.167 s (0.5 −
    /// 1/3). After that it steps every 1/30 s, since the interval is clamped there.
    /// </summary>
    IEnumerator PressingPlusMinusBtn(bool isPlusBtn)
    {
        float acc = 0;
        float maxAcc = 0.5f;

        while (true) {
            this.IncreaseOrDecreaseSellCount(isPlusBtn);

            while (true) {
                acc += Time.deltaTime;
                yield return null;

                if (acc >= maxAcc)
                    break;
            }
            acc = 0;
            maxAcc -= 1f / 3f;
            if (maxAcc < 1f / 30f)
                maxAcc = 1f / 30f;
        }
    }

    public void OnReleasePlusMinusBtn(bool isPlusBtn)
    {
        // Releasing without an active press is harmless, because a null handle is skipped.
        if (this.pressBtnCoroutine != null)
            StopCoroutine(this.pressBtnCoroutine);

        this.pressBtnCoroutine = null;
    }

    public void Sell()
    {
        // The confirmation shows the total gold: the chosen count times the unit price.
        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(
            Localization.Get("@AskSell"),
            RewardType.gold,
            this._sellCount * this._oriPrice,
            0,
            new ConfirmCallback(SellConfirm),
            true
         );
    }

    void SellConfirm(RewardType priceType, int price, int val)
    {
        StartCoroutine(_LetsSellItem(priceType, price, val));
    }

    IEnumerator _LetsSellItem(RewardType priceType, int price, int val)
    {
        // _itemId and _sellCount are read when the coroutine runs. After the server call, the
        // inventory window is restarted so its list and selection reflect the sale.
        yield return ConnectServer.Instance.WaitSellInventoryItem(this._itemId, this._sellCount);
        LobbyManager.Instance.PopupMessage(Localization.Get("@SellSuccess"), 45);

        this.inventoryWindow.OnDisable();
        this.inventoryWindow.OnEnable();
    }
}
