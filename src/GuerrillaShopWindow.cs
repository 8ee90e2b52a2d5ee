/*
 * Shows the shop list held by GuerrillaShopManager, counts down to its end, and drives buying and
 * refreshing. Refresh runs on every enable and after a successful refresh; it redraws each slot
 * and the refresh button, then restarts CloseTimer. Buying and refreshing check local funds first,
 * then ask confirmWindow, whose callback sends the request through the manager. A "ShopClosed"
 * reply stops the timer, leaves the shop stage and shows the closed message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GuerrillaShopWindow : MonoBehaviour
{
    public UILabel timerLabel;

    public GameObject refreshBtnNode;
    public UILabel refreshCost;
    public UISprite refreshResourceIcon;
    public List< GuerrillaShopItem > itemList = new List<GuerrillaShopItem>();

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    void OnEnable()
    {
        Refresh();
    }

    void Refresh()
    {
        // Stops any earlier CloseTimer so only one countdown runs.
        StopAllCoroutines();

        for( int i = 0; i < itemList.Count; i++ )
        {
            // Slot i shows manager item i, so slots are matched by position.
            itemList[ i ].SetData( i );
        }

        GuerrillaShopManager sm = GuerrillaShopManager.GetManager();

        if( sm.IsRefreshable )
        {
            refreshBtnNode.SetActive( true );
            refreshCost.text = GuerrillaShopManager.GetManager().RefreshCost.ToString();
            // Places the currency icon to the left of the cost label by the label width plus 10,
            // and raises it by 5. A 40-wide label puts it 50 to the left.
            refreshResourceIcon.transform.localPosition = refreshCost.transform.localPosition + Vector3.left * ( refreshCost.localSize.x + 10f ) + Vector3.up * 5f;
        }
        else
        {
            refreshBtnNode.SetActive( false );
        }

        StartCoroutine( CloseTimer() );
    }

    IEnumerator CloseTimer()
    {
        GuerrillaShopManager guerrillaShopMng = GuerrillaShopManager.GetManager();
        long curShopEndTime = guerrillaShopMng.CurShopEndTime;

        while( true )
        {
            System.DateTime time = System.DateTime.UtcNow;
            long now = time.Ticks;

            // gap is the ticks left until the end plus 0.1 s (1,000,000 ticks). It drops below
            // 300,000 ticks (0.03 s) once the clock is more than 0.07 s past the end.
            long gap = curShopEndTime - now + 1000000;

            if ( gap < 300000 )
            {
                // Pops the stage only while the shop stage is current; elsewhere the timer simply
                // stops.
                if (LobbyManager.Instance.StageState == (int)StageType.StageType_GuerrillaShopLobby)
                    LobbyManager.Instance.PopStage(false, true);

                break;
            }

            TimeSpan t = TimeSpan.FromTicks( gap );
            // Only hours, minutes and seconds fill the localized format and days are dropped, so a
            // 25-hour gap shows as 1 hour.
            timerLabel.text = string.Format( Localization.Get("@BlackMarketRestTime"), t.Hours, t.Minutes, t.Seconds );

            yield return new WaitForSeconds(0.5f);
        }
    }

    public void OnClose()
    {
        StopAllCoroutines();
    }

    public void OnClickItem( int index )
    {
        bool enable = false;
        GuerrillaShopItemData itemData = itemList[ index ].ItemData;

        // Only jewel, gold and powder prices are checked. Any other resource type returns without
        // a message.
        switch( itemData.resourceType )
        {
            case RewardType.jewel:
                enable = PlayerData.Instance.jewel.Value >= itemData.itemCost;
                break;
            case RewardType.gold:
                enable = PlayerData.Instance.gold.Value >= itemData.itemCost;
                break;
            case RewardType.powder:
                enable = PlayerData.Instance.powder.Value >= itemData.itemCost;
                break;
            default:
                return;
        }

        // The shortage message is built before the check and names the item's currency.
        string message = GameManager.Instance.GetResourceName((int)itemData.resourceType) + Localization.Get("@IsNotEnough");

        if ( enable == false )
        {
            LobbyManager.Instance.PopupMessage(message, (int)POPUP_PNL_TYPE.ALARM);
            return;
        }

        // The confirm window passes the currency, cost and slot index back to ConfirmToBuyItem.
        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskBuy"), itemData.resourceType, itemData.itemCost, index, ConfirmToBuyItem);
    }

    public void ConfirmToBuyItem(RewardType priceType, int price, int index)
    {
        GuerrillaShopManager guerillaShopMng = GuerrillaShopManager.GetManager();

        // An empty manager list, as after a null shop reply, is reported as the closed-shop
        // message and no request is sent.
        if (guerillaShopMng.GetItemListCount() == 0)
        {
            LobbyManager.Instance.PopupMessage(Localization.Get("@BlackMarketErrorMessage100"), (int)POPUP_PNL_TYPE.ALARM);
            return;
        }

        guerillaShopMng.BuyItem(index, new GuerrillaShopCallback((Dictionary<string, object> json) =>
        {
            object t;
            if ( json.TryGetValue( "ShopClosed", out t ) )
            {
                OnClose();
                LobbyManager.Instance.PopStage(false, true);
                LobbyManager.Instance.PopupMessage(Localization.Get("@BlackMarketErrorMessage100"), (int)POPUP_PNL_TYPE.ALARM);
                return;
            }

            // On success the reply's rewards are granted, lobby displays are updated, and only the
            // bought slot is redrawn.
            Dictionary<string, object> rewards = ConnectServer.Instance.GetTransData<Dictionary<string, object>>(json, "rewards");
            ConnectServer.Instance.GetResource(ResourceLogType.GuerrillaShop, rewards );
            LobbyManager.Instance.UpdateAll();

            itemList[index].SetData(index);

            LobbyManager.Instance.PopupMessage(Localization.Get("@BuySuccess"), (int)POPUP_PNL_TYPE.ALARM);
        }));
    }

    public void OnClickRefreshList()
    {
        GuerrillaShopManager guerillaShopMng = GuerrillaShopManager.GetManager();
        if( PlayerData.Instance.jewel.Value < guerillaShopMng.RefreshCost )
        {
            LobbyManager.Instance.PopupMessage( string.Format( Localization.Get("@IsNotEnough"), Localization.Get("@Jewel")), (int)POPUP_PNL_TYPE.ALARM );
            return;
        }

        // A refresh always costs jewels, priced at the manager's current RefreshCost.
        LobbyManager.Instance.confirmWindow.ShowConfirmWindow( Localization.Get( "@AskBuy" ), RewardType.jewel, guerillaShopMng.RefreshCost, 0, ConfirmToRefreshList);
    }

    public void ConfirmToRefreshList(RewardType priceType, int price, int val)
    {
        GuerrillaShopManager guerillaShopMng = GuerrillaShopManager.GetManager();

        if (guerillaShopMng.GetItemListCount() == 0)
        {
            LobbyManager.Instance.PopupMessage(Localization.Get("@BlackMarketErrorMessage100"), (int)POPUP_PNL_TYPE.ALARM);
            return;
        }
        guerillaShopMng.RefreshList(new GuerrillaShopCallback((Dictionary<string, object> json) =>
        {
            // RefreshList sends null on success, so the whole window redraws from the rebuilt
            // list.
            if ( json == null )
            {
                Refresh();
                return;
            }

            object tObj;
            bool t = json.TryGetValue( "ShopClosed", out tObj );
            if ( t )
            {
                OnClose();
                LobbyManager.Instance.PopStage(false, true);
                LobbyManager.Instance.PopupMessage(Localization.Get("@BlackMarketErrorMessage100"), (int)POPUP_PNL_TYPE.ALARM);
                return;
            }
        }));
    }
}
