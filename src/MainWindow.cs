/*
 * Lobby main screen, with buttons that open the info, inventory and event windows or enter other
 * lobby stages by fixed id. On enable it hides the inventory, refreshes the stage item when that
 * lobby exists and runs mainEnterAction if set. ShowEventWindow removes expired events from the
 * shared GameManager list and queues the rest as lobby popups. _GetConnectUrl reads a small banner
 * file and may open the link it holds.
 */
using BoostResource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainWindow : MonoBehaviour
{
    public UILabel userNameLabel;
    public UILabel expLabel;
    public UILabel rankLabel;
    public UILabel totalRankLabel;
    public UILabel totalRankPercentLabel;

    public UISprite rankSprite;
    public UISprite tierSprite;
    public UISlider expSlider;

    public CheckAttendanceWindow checkAttendanceWindow;
    public EverydayQuestWindow everydayQuestWindow;
    public InventoryWindow inventoryWindow;
    public MyInformWindow myInformWindow;

    public System.Action mainEnterAction;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    void OnEnable()
    {
        this.inventoryWindow.gameObject.SetActive(false);   //미리 인벤토리를 한번 닫아둠

        if (StageInformLobby.Instance != null)
        {
            StageInformLobby.Instance.stageWindow.stageItem.Awake();
        }

        if (this.mainEnterAction != null)
            this.mainEnterAction();
    }

    public void ShowMyInform()
    {
        this.myInformWindow.Show();
    }

    public void ShowEventWindow()
    {
        // Builds "now" as CurTime seconds after 1970-01-01 plus 9 hours. For example, CurTime
        // 86400 gives 1970-01-02 09:00.
        DateTime now = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        now = now.Add(new TimeSpan(0, 0, GameManager.Instance.CurTime));
        now = now.AddHours(9);

        for (int i = 0; i < GameManager.Instance.constEventTimeTabelList.Count; ++i)
        {
            DescendTimeTable dtt = GameManager.Instance.constEventTimeTabelList[i];
            DateTime endTime = dtt.startTime.AddHours(dtt.continueHour);

            // An event has expired when startTime plus continueHour is before now, and it is
            // removed from the shared list. The --i recheck is needed because removal shifts the
            // next element into slot i.
            if (endTime < now)
            {
                if (GameManager.Instance.constEventTimeTabelList.Remove(dtt))
                    --i;
            }
        }

        // Each remaining event is queued as an event-notice popup, and LetsConfirmAll then
        // presents the queue.
        foreach (var d in GameManager.Instance.constEventTimeTabelList)
        {
            PlayerData.Instance.lobbyPopupDataList.Add(new LobbyPopupData(LobbyPopupType.eventNotice, d));
        }
        LobbyManager.Instance.LetsConfirmAll();
    }


    public void ShowInventoryWindow()
    {
        this.inventoryWindow.gameObject.SetActive(true);
    }


    public IEnumerator _GetConnectUrl(int id)
    {
        // The file is bannerURL + id + ".txt". Its first line must parse as an integer; 0 opens
        // the URL on the second line. Any other value stops here, and a request error is printed
        // before stopping.
        string url = GameManager.Instance.bannerURL + id + ".txt";
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null) {
            print(www.error);
            yield break;
        }

        string[] datas = www.text.Split(new string[] { "\n" }, StringSplitOptions.None);
        int openOrClosed = int.Parse(datas[0]);

        if (openOrClosed != 0)
            yield break;

        Application.OpenURL(datas[1]);
    }

    public void OnGoToWorldMap()
    {
        // Each navigation button enters a stage by a fixed id, passing true.
        LobbyManager.Instance.EnterStage(15, true);
    }

    public void OnGoToAbillityScene()
    {
        LobbyManager.Instance.EnterStage(1, true);
    }

    public void OnGoToGoddessScene()
    {
        LobbyManager.Instance.EnterStage(14, true);
    }

    public void OnGoToSpecialDungeonScene()
    {
        LobbyManager.Instance.EnterStage(17, true);
    }

    public void OnGoToGuerrillaShopScene()
    {
        LobbyManager.Instance.EnterStage(16, true);
    }

    public void OnGoToAchievementScene()
    {
        LobbyManager.Instance.EnterStage(18, true);
    }
}
