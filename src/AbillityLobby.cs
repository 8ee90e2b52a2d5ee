/*
 * Drives the lobby's ability screen and holds the player's ability ownership state. AbillityLobby
 * registers a static instance in Init, shows or hides the window it gets from LobbyManager, and
 * fills the window's list rows from AbillityData.restAbillityIds through UpdateAi.
 * WaitCheckUnlockSlot walks the slots that cannot yet be unlocked. For each one it either hooks a
 * handler onto a game event or asks the server for fresh unlock data, and each handler unhooks
 * itself and makes that server request once its condition holds. The lookup methods map ids to
 * slot costs, localized text, unlock conditions and unlock materials, and AbillityData decodes
 * server bitmasks into id lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbillityLobby : LobbyStage
{
    public AbillityWindow abillityWindow;

    /// <summary>
    /// _instance is set by Init and cleared by OnDestroy. Instance is therefore null before Init
    /// runs and after the stage is destroyed, so callers of AbillityLobby.Instance must be in that
    /// window.
    /// </summary>
    static AbillityLobby _instance = null;   
    public static AbillityLobby Instance
    {
        get
        {
            return _instance;
        }
    }

    public override void OnDestroy()
    {
        _instance = null;
        DestroyLink.Play(this);
    }
    
    public override void Init()
    {
        _instance = this;

        // The window object belongs to LobbyManager; this stage only toggles it, and it starts
        // hidden until Enter.
        abillityWindow = LobbyManager.Instance.scene_Abillity;
        abillityWindow.gameObject.SetActive(false);
        
        // The handler is hooked in Init rather than in Enter, so the subscription is made once per
        // Init call instead of on every visit to the screen.
        abillityWindow.udp2.initAction += abillityWindow.InitComp;
    }
    
    public override void Enter()
    {
        abillityWindow.gameObject.SetActive(true);
        // The list is sized from the current count of owned abilities that are not in use, and
        // UpdateAi is passed as the callback that fills each row. Because this runs on every
        // Enter, changes to restAbillityIds since the last visit are reflected in the row count.
        abillityWindow.udp2.Init(PlayerData.Instance.abillityData.restAbillityIds.Count, UpdateAi, true);
    }
    
    public override void Leave()
    {
        abillityWindow.gameObject.SetActive(false);   
    }
    
    public override void Update()
    {
        
    }
    
    /// <summary>
    /// Row callback for udp2: it maps row index idx to restAbillityIds[idx] and passes that ability
    /// id to the row's AbillityItem. An index at or past the list's count returns early, so such
    /// rows are left as they are.
    /// </summary>
    public void UpdateAi(UIListItem uli, int idx, bool isUpdateAll)
    {
        if(idx >= PlayerData.Instance.abillityData.restAbillityIds.Count)
            return;
            
        AbillityItem ai = uli.Target.GetComponent<AbillityItem>();
        int abillityId = PlayerData.Instance.abillityData.restAbillityIds[idx];
        
        ai.UpdateItem(abillityId, -1, false);
    }
    
    /// <summary>
    /// Runs _CheckUnlockSlot on LobbyManager's coroutine host and returns the Coroutine, so a
    /// caller can yield until the optional server request has finished.
    /// </summary>
    public Coroutine WaitCheckUnlockSlot()
    {
        return LobbyManager.Instance.StartCoroutine(_CheckUnlockSlot());
    }
    
    /// <summary>
    /// For each slot in cantUnlockSlots, a slot with a case of its own gets an event handler
    /// subscribed. Any other slot index below maxSlotCount marks that one server refresh is needed
    /// after the loop. Example: cantUnlockSlots {1, 5, 30} subscribes UnLock1, flags slot 5, passes
    /// over 30 as out of range, then yields once on WaitGetCanUnlockAbillity.
    /// </summary>
    IEnumerator _CheckUnlockSlot()
    {
        bool isUpdateUnLockData = false;
        foreach(int slotIdx in PlayerData.Instance.abillityData.cantUnlockSlots)
        {
            switch(slotIdx)
            {
            case 1:
                LobbyManager.Instance.levelUpAction += UnLock1;
                break;
            case 2:
                LobbyManager.Instance.levelUpAction += UnLock2;
                break;
            case 3:
                LobbyManager.Instance.levelUpAction += UnLock3;
                break;
            case 8:
                LobbyManager.Instance.getCharacAction += UnLock8;
                break;
            case 9:
                LobbyManager.Instance.goddessGetWindow.getGoddessAction += UnLock9;
                break;
            // Slot 14 gets neither a handler nor the server refresh.
            case 14:
                break;
            case 15:
                AbyssLobby.Instance.abyssWindow.getStageAction += UnLock15;
                break;
            case 16:
                // Removing before adding keeps exactly one UnLock16 in purchaseAction when this
                // check runs again while it is still subscribed.
                ConnectServer.Instance.purchaseAction -= UnLock16;
                ConnectServer.Instance.purchaseAction += UnLock16;
                break;
            case 18:
                MainLobby.Instance.mainWindow.myInformWindow.myInformOpenCallback += UnLock18;
                break;
            case 21:
                ConnectServer.Instance.purchaseAction -= UnLock21;
                ConnectServer.Instance.purchaseAction += UnLock21;
                break;
            case 23:
                MainLobby.Instance.mainWindow.myInformWindow.myInformOpenCallback += UnLock23;
                break;
            case 24:
                MainLobby.Instance.mainWindow.myInformWindow.myInformOpenCallback += UnLock24;
                break;
            default:
                // Slots below maxSlotCount that have no event case only need their unlock data
                // refreshed from the server.
                if(slotIdx < PlayerData.Instance.abillityData.maxSlotCount)
                {
                    isUpdateUnLockData = true;    
                }
                break;
            }
        }
        
        // The request is made at most once per run, however many slots set the flag.
        if(isUpdateUnLockData)
            yield return ConnectServer.Instance.WaitGetCanUnlockAbillity();
    }
    
    /// <summary>
    /// UnLock1, UnLock2 and UnLock3 are called on every level-up and act once the level reaches 13,
    /// 33 or 53, the values GetUnLockCondition reports for slots 1 to 3. Each then removes itself
    /// from levelUpAction, so later level-ups no longer trigger it, and calls the server refresh,
    /// discarding its return value.
    /// </summary>
    void UnLock1(int level)
    {
        if(level >= 13)
        {
            LobbyManager.Instance.levelUpAction -= UnLock1;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    void UnLock2(int level)
    {
        if(level >= 33)
        {
            LobbyManager.Instance.levelUpAction -= UnLock2;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    void UnLock3(int level)
    {
        if(level >= 53)
        {
            LobbyManager.Instance.levelUpAction -= UnLock3;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    /// <summary>
    /// Acts only for character id 134, the value GetUnLockCondition gives slot 8's ownCharac
    /// condition.
    /// </summary>
    void UnLock8(int characId)
    {
        if(characId == 134)
        {
            LobbyManager.Instance.getCharacAction -= UnLock8;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    /// <summary>
    /// Acts only for goddess id 10, matching slot 9's ownGoddess condition.
    /// </summary>
    void UnLock9(int goddessId)
    {
        if(goddessId == 10)
        {
            LobbyManager.Instance.goddessGetWindow.getGoddessAction -= UnLock9;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    /// <summary>
    /// Both checks must pass: the stage must be of abyss type, and its id must be at least the
    /// abyss enum's integer value plus 30. Only then does the handler unhook itself.
    /// </summary>
    void UnLock15(int stageId)
    {
        IngameStageType ist = GameManager.Instance.GetIngameStageType(stageId);
        
        if(ist == IngameStageType.abyss && stageId >= (int)ist + 30)
        {
            AbyssLobby.Instance.abyssWindow.getStageAction -= UnLock15;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    /// <summary>
    /// Compares the product id exactly, so any other purchase leaves the handler subscribed for the
    /// next one.
    /// </summary>
    void UnLock16(string productId)
    {
        if(productId == "package_abyss")
        {
            ConnectServer.Instance.purchaseAction -= UnLock16;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    /// <summary>
    /// Sums the clear counts stored under the ten keys 2200 through 2209 of clearDatas, with absent
    /// keys adding nothing, and unlocks at a total of 100. Example: 60 clears on 2200 and 40 on
    /// 2205 give 100 and unhook the handler, while 99 keeps it waiting for the next info-window
    /// open.
    /// </summary>
    void UnLock18(int accuSkillPoints, Dictionary<int, int> bigClearDatas, Dictionary<int, int> clearDatas)
    {
        int clearCount = 0;
        for(int i = 2200; i < 2210; i++)
        {
            int temp = 0;
            if(clearDatas.TryGetValue(i, out temp) == true)            
            {  
                clearCount += temp;
            }
        }

        if(clearCount >= 100)
        {
            MainLobby.Instance.mainWindow.myInformWindow.myInformOpenCallback -= UnLock18;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();    
        }                
    }
    
    void UnLock21(string productId)
    {
        if(productId == "package_event_abillity")
        {
            ConnectServer.Instance.purchaseAction -= UnLock21;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();
        }
    }
    
    /// <summary>
    /// Ignores both dictionaries and checks only the accumulated skill points against 50000.
    /// </summary>
    void UnLock23(int accuSkillPoints, Dictionary<int, int> bigClearDatas, Dictionary<int, int> clearDatas)
    {
        if(accuSkillPoints >= 50000)
        {
            MainLobby.Instance.mainWindow.myInformWindow.myInformOpenCallback -= UnLock23;
            ConnectServer.Instance.WaitGetCanUnlockAbillity();    
        }                
    }

    /// <summary>
    /// Reads only key 0 of bigClearDatas. If that key is absent, the handler stays subscribed
    /// whatever the other entries hold.
    /// </summary>
    void UnLock24(int accuSkillPoints, Dictionary<int, int> bigClearDatas, Dictionary<int, int> clearDatas)
    {
        int clearCount = 0;
        if(bigClearDatas.TryGetValue(0, out clearCount) == true)            
        {  
            if(clearCount >= 100)
            {
                MainLobby.Instance.mainWindow.myInformWindow.myInformOpenCallback -= UnLock24;
                ConnectServer.Instance.WaitGetCanUnlockAbillity();    
            }                
        }
    }
    
    /// <summary>
    /// Slot cost for each ability id from 0 to 49. Any other id, negatives included, falls back to
    /// 1.
    /// </summary>
    public int GetAbillityNeedSlot(int abillityId)
    {
        switch(abillityId)
        {
        case 0:
            return 1;
        case 1:
            return 3;
        case 2:
            return 2;
        case 3:
            return 1;
        case 4:
            return 3;
        case 5:
            return 2;
        case 6:
            return 2;
        case 7:
            return 3;
        case 8:
            return 4;
        case 9:
            return 2;
        case 10:
            return 1;
        case 11:
            return 2;
        case 12:
            return 3;
        case 13:
            return 2;
        case 14:
            return 3;
        case 15:
            return 3;
        case 16:
            return 1;
        case 17:
            return 2;
        case 18:
            return 3;
        case 19:
            return 5;
        case 20:
            return 2;
        case 21:
            return 3;
        case 22:
            return 3;
        case 23:
            return 4;
        case 24:
            return 2;
        case 25:
            return 2;
        case 26:
            return 3;
        case 27:
            return 3;
        case 28:
            return 3;
        case 29:
            return 2;
        case 30:
            return 2;
        case 31:
            return 3;
        case 32:
            return 3;
        case 33:
            return 2;
        case 34:
            return 3;
        case 35:
            return 2;
        case 36:
            return 3;
        case 37:
            return 3;
        case 38:
            return 4;
        case 39:
            return 2;
        case 40:
            return 2;
        case 41:
            return 4;
        case 42:
            return 3;
        case 43:
            return 3;
        case 44:
            return 2;
        case 45:
            return 2;
        case 46:
            return 4;
        case 47:
            return 3;
        case 48:
            return 2;
        case 49:
            return 3;
        default:
            return 1;
        }
    }
    
    public string GetName(int abillityId)
    {
        if(Localization.Exists("@AbilityName" + abillityId))
            return Localization.Get("@AbilityName" + abillityId);
        
        return string.Empty;     
    }
    
    public string GetInform(int abillityId)
    {
        if(Localization.Exists("@AbilityDesc" + abillityId))
            return Localization.Get("@AbilityDesc" + abillityId);
            
        return string.Empty;    
    }
    
    /// <summary>
    /// value2 is set only for clearSpecificStageCount; for slots 18 and 24 it is the 100 that their
    /// handlers check. Slots without a case get UnLockType.none with value 0.
    /// </summary>
    public UnLockCondition GetUnLockCondition(int slotIdx)
    {
        switch(slotIdx)
        {
        case 1:
            return new UnLockCondition(UnLockType.reachExpRank, 13);
        case 2:
            return new UnLockCondition(UnLockType.reachExpRank, 33);
        case 3:
            return new UnLockCondition(UnLockType.reachExpRank, 53);
        case 8:
            return new UnLockCondition(UnLockType.ownCharac, 134);
        case 9:
            return new UnLockCondition(UnLockType.ownGoddess, 10);
        case 14:
            return new UnLockCondition(UnLockType.reachBestClimbTopRank, 3);
        case 15:
            return new UnLockCondition(UnLockType.clearSpecificStageCount, 1030, 1);
        case 16:
            return new UnLockCondition(UnLockType.checkBoughtPackage, 0);
        case 18:
            return new UnLockCondition(UnLockType.clearSpecificStageCount, 2000, 100);
        case 21:
            return new UnLockCondition(UnLockType.checkBoughtPackage, 1);
        case 23:
            return new UnLockCondition(UnLockType.accuSkillPoint, 50000);
        case 24:
            return new UnLockCondition(UnLockType.clearSpecificStageCount, 0, 100);
        default:
            return new UnLockCondition(UnLockType.none, 0);
        }    
    }
    
    /// <summary>
    /// Most entries hold two values; slot 17 holds twenty, with each value followed by 1. Slots
    /// without a case, such as 1 to 3, 16 and 21, return null, so callers must check for null
    /// before reading.
    /// </summary>
    public int[] GetUnLockMats(int slotIdx)
    {
        switch(slotIdx)
        {
        case 0:
            return new int[]{5000, 500};
        case 4:
            return new int[]{5004, 100};
        case 5:
            return new int[]{5004, 300};
        case 6:
            return new int[]{115001, 200};
        case 7:
            return new int[]{115003, 100};
        case 8:
            return new int[]{5000, 100000};
        case 9:
            return new int[]{5000, 1500000};
        case 10:
            return new int[]{5005, 5000};
        case 11:
            return new int[]{5006, 10000};
        case 12:
            return new int[]{110000, 10};
        case 13:
            return new int[]{110000, 30};
        case 14:
            return new int[]{5000, 50000};
        case 15:
            return new int[]{5000, 100000};
        case 17:
            return new int[]{106000, 1, 106001, 1, 106002, 1, 106003, 1, 106004, 1, 106005, 1, 106006, 1, 106007, 1, 106008, 1, 106009, 1};
        case 18:
            return new int[]{5002, 50};
        case 19:
            return new int[]{110000, 100};
        case 20:
            return new int[]{5004, 500};
        case 22:
            return new int[]{5004, 1000};
        case 23:
            return new int[]{5005, 10000};
        case 24:
            return new int[]{5004, 150};
        default:
            return null;
        }    
    }
}

/// <summary>
/// Data holder for a condition type plus up to two integers; value2 is 0 when omitted.
/// </summary>
public class UnLockCondition
{
    public UnLockType unLockType;
    public int value;
    public int value2;
    
    public UnLockCondition(UnLockType unLockType_, int value_, int value2_ = 0)
    {
        unLockType = unLockType_;
        value = value_;
        value2 = value2_;
    }
}

/// <summary>
/// Decodes server bitmasks. Bit i of openedSlot marks slot i open, bit i of bundle0 and bundle1
/// marks ability ids i and i + 64 owned, and the using bundles mark ids in use the same way.
/// restAbillityIds is kept equal to the owned ids minus the ones in use.
/// </summary>
public class AbillityData
{
    /// <summary>
    /// Bounds how many low bits of openedSlot are read and which default slots _CheckUnlockSlot
    /// refreshes.
    /// </summary>
    public int maxSlotCount = 25;

    public List<int> openedSlotIdxs;
    public List<int> havingAbilltyIds;
    public List<int> usingAbillityIds;
    public List<int> cantUnlockSlots;
    public List<int> restAbillityIds;

    public AbillityData(int openedSlot, long bundle0, long bundle1, long usingBundle0, long usingBundle1)
    {
        openedSlotIdxs = new List<int>();
        cantUnlockSlots = new List<int>();
        havingAbilltyIds = new List<int>();
        usingAbillityIds = new List<int>();
        restAbillityIds = new List<int>();
        
        // Example: openedSlot 13, binary 1101, yields slots 0, 2 and 3; bits at or above
        // maxSlotCount are never read.
        for(int i = 0; i < maxSlotCount; i++)
        {
            if((openedSlot & 1) == 1)
                openedSlotIdxs.Add(i);
            
            openedSlot >>= 1;
        }
        
        // All 64 bits of each long are read, the sign bit at i = 63 included. Because the shift
        // runs only 64 times, the sign bits that >> fills in on a negative value never reach a
        // tested position. Example: bundle0 6 and usingBundle0 2 give having {1, 2}, using {1} and
        // rest {2}.
        for(int i = 0; i < 64; i++)
        {            
            if((bundle0 & 1) == 1)
            {
                restAbillityIds.Add(i);
                havingAbilltyIds.Add(i);
            }
            if((bundle1 & 1) == 1)
            {
                restAbillityIds.Add(i + 64);
                havingAbilltyIds.Add(i + 64);
            }
            
            if((usingBundle0 & 1) == 1)
                usingAbillityIds.Add(i);
            
            if((usingBundle1 & 1) == 1)
                usingAbillityIds.Add(i + 64);
            
            bundle0 >>= 1;
            bundle1 >>= 1;
            usingBundle0 >>= 1;
            usingBundle1 >>= 1;
        }
        
        // Removing the in-use ids keeps rest equal to having minus using; a using id that is not
        // owned is simply not found by Remove.
        foreach(int usingId in usingAbillityIds)
        {
            restAbillityIds.Remove(usingId);
        }
    }
    
    /// <summary>
    /// Rebuilds only openedSlotIdxs; the ability lists are untouched.
    /// </summary>
    public void ResetOpenedSlot(int openedSlot)
    {
        openedSlotIdxs.Clear();

        for(int i = 0; i < maxSlotCount; i++)
        {
            if((openedSlot & 1) == 1)
                openedSlotIdxs.Add(i);
            
            openedSlot >>= 1;
        }        
    }
    
    /// <summary>
    /// Replaces the in-use set and recomputes restAbillityIds from havingAbilltyIds, so it relies
    /// on the owned list already being current.
    /// </summary>
    public void UpdateUsingBundle(long usingBundle0, long usingBundle1)
    {
        usingAbillityIds.Clear();
        
        for(int i = 0; i < 64; i++)
        {           
            if((usingBundle0 & 1) == 1)
            {
                usingAbillityIds.Add(i);
            }
            if((usingBundle1 & 1) == 1)
            {
                usingAbillityIds.Add(i + 64);
            }
            
            usingBundle0 >>= 1;
            usingBundle1 >>= 1;
        }        
        
        restAbillityIds.Clear();

        foreach(int havingId in havingAbilltyIds)
        {            
            restAbillityIds.Add(havingId);            
        }
        foreach(int usingId in usingAbillityIds)
        {
            Debug.Log("Using = " + usingId);
            restAbillityIds.Remove(usingId);
        }
    }
    
    /// <summary>
    /// Replaces the owned set and subtracts the existing usingAbillityIds. When both bundles
    /// change, calling this and UpdateUsingBundle in either order ends with the same
    /// restAbillityIds.
    /// </summary>
    public void UpdateBundle(long bundle0, long bundle1)
    {
        restAbillityIds.Clear();
        havingAbilltyIds.Clear();
        
        for(int i = 0; i < 64; i++)
        {            
            if((bundle0 & 1) == 1)
            {
                restAbillityIds.Add(i);
                havingAbilltyIds.Add(i);
            }
            if((bundle1 & 1) == 1)
            {
                restAbillityIds.Add(i + 64);
                havingAbilltyIds.Add(i + 64);
            }
            
            bundle0 >>= 1;
            bundle1 >>= 1;
        }        
        
        foreach(int usingId in usingAbillityIds)
        {
            restAbillityIds.Remove(usingId);
        }        
    }
}
