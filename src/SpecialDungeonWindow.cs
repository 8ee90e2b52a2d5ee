/*
 * Shows three special dungeon banners and handles direct entry into a running daily or descend
 * dungeon. Each entry point turns GameManager's server time into a DateTime. It then scans
 * GameManager.descendTimeTableList, removing entries whose end has passed and picking entries
 * whose window holds the current time. UpdateBanners runs on every enable and maps running black
 * market, daily and descend entries to banner slots 2, 1 and 0. The direct-entry methods enter the
 * first running match of their type.
 */
using UnityEngine;
using System;

public class SpecialDungeonWindow : MonoBehaviour
{
    [SerializeField]
    SpecialDungeonItem[] dungeonItems;
    
    void OnDestroy()
    {
        DestroyLink.Play(this);    
    }
    
    void Awake()
    {
    }
    
    void OnEnable()
    {
        UpdateBanners();
    }
    
    public void OnDirectEnterDaily()
    {
        // CurTime is added as seconds to a fixed base date, and the result is shifted by 9 hours
        // before it is compared with each startTime.
        DateTime curServerTime = new DateTime(0x7b2, 1, 1, 0, 0, 0, 0);
        curServerTime = curServerTime.Add(new TimeSpan(0, 0, GameManager.Instance.CurTime));
        curServerTime = curServerTime.AddHours(9);
        
        for(int i = 0; i < GameManager.Instance.descendTimeTableList.Count; i++)
        {
            DescendTimeTable dtt = GameManager.Instance.descendTimeTableList[i];

            // An entry runs from startTime for continueHour hours. At exactly endTime it is
            // neither picked nor removed.
            DateTime endTime = dtt.startTime.AddHours(dtt.continueHour);

            if (endTime < curServerTime)
            {
                if (GameManager.Instance.descendTimeTableList.Remove(dtt))
                {
                    // Remove shifts later items down, so stepping i back keeps the next entry from
                    // being skipped. Example: removing index 2 of 5 moves the old index 3 to 2,
                    // which the loop visits next.
                    i -= 1;
                }
            }
            else if (curServerTime >= dtt.startTime && curServerTime < endTime)
            {
                IngameStageType isType = GameManager.Instance.GetIngameStageType(dtt.stageId);
                if (isType == IngameStageType.daily)
                {
                    SelectStageLobby.Instance.selectStageWindow.EnterDescend(dtt.stageId);                    
                    // Stops at the first running daily entry in list order.
                    break;
                }
            }
        }    
    }
    
    public void OnDirectEnterDescend()
    {
        DateTime curServerTime = new DateTime(0x7b2, 1, 1, 0, 0, 0, 0);
        curServerTime = curServerTime.Add(new TimeSpan(0, 0, GameManager.Instance.CurTime));
        curServerTime = curServerTime.AddHours(9);
        
        for(int i = 0; i < GameManager.Instance.descendTimeTableList.Count; i++)
        {
            DescendTimeTable dtt = GameManager.Instance.descendTimeTableList[i];

            DateTime endTime = dtt.startTime.AddHours(dtt.continueHour);

            if (endTime < curServerTime)
            {
                if (GameManager.Instance.descendTimeTableList.Remove(dtt))
                {
                    i -= 1;
                }
            }
            else if (curServerTime >= dtt.startTime && curServerTime < endTime)
            {
                IngameStageType isType = GameManager.Instance.GetIngameStageType(dtt.stageId);
                // A descend entry also needs the player's TutoLevelWithoutSurve value to be at
                // least 59.
                if (isType == IngameStageType.descend && PlayerData.Instance.TutoLevelWithoutSurve >= 59u)
                {
                    SelectStageLobby.Instance.selectStageWindow.EnterDescend(dtt.stageId);
                    break;
                }
            }
        }    
    }
    
    public void OnGoToGuerrillaShopScene()
    {
        LobbyManager.Instance.EnterStage(16, true);
    }
    
    public void SetGuerrillaShopState(bool isEnable)
    {
    }
        
    public void UpdateBanners()
    {
        DateTime curServerTime = new DateTime(0x7b2, 1, 1, 0, 0, 0, 0);
        curServerTime = curServerTime.Add(new TimeSpan(0, 0, GameManager.Instance.CurTime));
        curServerTime = curServerTime.AddHours(9);
        
        // Index 0 holds descend, 1 daily and 2 black market. A later running entry of the same
        // type overwrites an earlier one, so the last one in list order wins. dungeonItems needs
        // at least three elements.
        DescendTimeTable[] pickDtts = new DescendTimeTable[3];
        
        for (int i = 0; i < GameManager.Instance.descendTimeTableList.Count; i++)
        {
            DescendTimeTable dtt = GameManager.Instance.descendTimeTableList[i];

            DateTime endTime = dtt.startTime.AddHours(dtt.continueHour);

            if (endTime < curServerTime)
            {
                if (GameManager.Instance.descendTimeTableList.Remove(dtt))
                {
                    i -= 1;
                }
            }
            else if (curServerTime >= dtt.startTime && curServerTime < endTime)
            {
                IngameStageType isType = GameManager.Instance.GetIngameStageType(dtt.stageId);
                
                if(isType == IngameStageType.blackMarket)
                    pickDtts[2] = dtt;
                else if(isType == IngameStageType.daily)
                    pickDtts[1] = dtt;
                else if(isType == IngameStageType.descend && PlayerData.Instance.TutoLevelWithoutSurve >= 59u)
                    pickDtts[0] = dtt;
            }
        }    
        
        //set shutDown state..
        for(int i = 0; i < pickDtts.Length; i++)
        {
            // A slot with no running entry is shown shut down, clearing any banner state left from
            // an earlier call.
            if(pickDtts[i] != null)
            {
                dungeonItems[i].Show(pickDtts[i]);
            }
            else
            {
                dungeonItems[i].ShowShutDown();
            }
        }
    }
}
