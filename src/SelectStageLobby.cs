/*
 * Lobby stage for choosing a stage. Init builds the stage caches and resets the reward
 * dictionaries on StageInformLobby's stage item. Enter and Leave switch the selection window, the
 * lobby background and cloud generation. GetStageData serves StageData from the stageData cache or
 * asks ConnectServer for it, and SuccessGetStageData caches results and hands them to the abyss
 * window or the stage inform window, depending on LobbyManager.StageState. Setting SelectStageId
 * closes IsCanEnterStage for five frames through a coroutine run on LobbyManager. The static
 * Instance is set in Init and cleared in OnDestroy.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class SelectStageLobby : LobbyStage
{
    /// <summary>
    /// Singleton returned by Instance. It is null until Init runs and again after OnDestroy, so
    /// callers reached outside that span get null.
    /// </summary>
    private static SelectStageLobby _instance = null;

    // 각 창 별 가지고 있는 객체들에 대한 참조
    public SelectStageWindow selectStageWindow;

    /// <summary>
    /// Selected stage id, created in Init with value 0 and read or replaced through SelectStageId.
    /// </summary>
    MySecurityInt _selectStageId;

    /// <summary>
    /// Cache of StageData keyed by stage id. SuccessGetStageData fills it, GetStageData reads it,
    /// and every Init recreates it empty.
    /// </summary>
    public Dictionary<int, StageData> stageData;
    public Dictionary<int, int[][]> abyssBossSkillDatas;
    public int maxStageCount = 100;
    public int templeOpenStageIdx = 79;

    /// <summary>
    /// Gate exposed as IsCanEnterStage. It is true after Init, drops to false whenever
    /// SelectStageId is set, and is raised again by _BlockEnter.
    /// </summary>
    bool _isCanEnter = false;

    public override void OnDestroy()
    {
        _instance = null;

        DestroyLink.Play(this);
    }

    public override void Init()
    {
        _instance = this;
        selectStageWindow = LobbyManager.Instance.scene_SelectStage;


        _selectStageId = new MySecurityInt(0, MySecurity.MySecurityType.none);

        stageData = new Dictionary<int, StageData>();
        abyssBossSkillDatas = new Dictionary<int, int[][]>();

        // StageInformLobby.Instance must already exist here, because every Init replaces both
        // clear reward dictionaries of its stage item with empty ones.
        StageItem stageItem = StageInformLobby.Instance.stageWindow.stageItem;

        stageItem.oriClearRewards = new Dictionary<int, List<int[]>>();
        stageItem.curClearRewards = new Dictionary<int, List<int[]>>();

        _isCanEnter = true;
    }

    public override void Enter()
    {
        LobbyManager.Instance.defaultWindow.HideBg();

        selectStageWindow.gameObject.SetActive(true);
    

        // Cloud generation is switched off and existing clouds are collected while this window is
        // open; Leave only sets IsGenCloud back to true.
        CloudManager.Instance.IsGenCloud = false;
        CloudManager.Instance.CollectClouds();
    }

    public override void Leave()
    {
        LobbyManager.Instance.defaultWindow.ShowBg();

        selectStageWindow.gameObject.SetActive(false);
   

        CloudManager.Instance.IsGenCloud = true;
    }


    public override void Update()
    {

    }


    #region Stage 관련
    public void SuccessGetStageData(StageData stageData_, int stageId)
    {
        StageData s;
        // Only the first StageData received for an id is cached. A later one for the same id is
        // not stored but is still forwarded below with the flag true, while GetStageData forwards
        // cached entries with false.
        if (!stageData.TryGetValue(stageId, out s))
        {
            stageData.Add(stageId, stageData_);
        }

        // The receiving window is chosen by LobbyManager.StageState: the abyss lobby state goes to
        // AbyssLobby's window and every other state goes to StageInformLobby's stage window.
        if (LobbyManager.Instance.StageState == (int)StageType.StageType_AbyssLobby)
            AbyssLobby.Instance.abyssWindow.SuccessGetStageData(stageData_, stageId, true);
        else
            StageInformLobby.Instance.stageWindow.SuccessGetStageData(stageData_, stageId, true);

    }

    public void GetStageData(int idx)
    {
        StageData s;
        if (stageData.TryGetValue(idx, out s))
        {
            if (LobbyManager.Instance.StageState == (int)StageType.StageType_AbyssLobby)
                AbyssLobby.Instance.abyssWindow.SuccessGetStageData(stageData[idx], idx, false);
            else
                StageInformLobby.Instance.stageWindow.SuccessGetStageData(stageData[idx], idx, false);
        }
        else
        {
            // On a cache miss the data is requested through ConnectServer, and nothing is
            // forwarded from here.
            ConnectServer.Instance.WaitGetStageData(idx);
        }
    }

    /// <summary>
    /// Returns the 1-based position of stageId in the list WorldMapLobby gives for the chapter, or,
    /// when stageId is absent, the index of the first larger entry. With entries [11, 13, 15]: 13
    /// gives 2; 14 stops at 15 (i = 2) and gives 2; 10 gives 0; 20 passes every entry and gives the
    /// count, 3.
    /// </summary>
    public int GetStageNumber(int chapter, int stageId)
    {
        List<int> stageIdAndCount;
        if (WorldMapLobby.Instance != null)
        {
            stageIdAndCount = WorldMapLobby.Instance.GetStageStartIdAndCount(chapter);
        }
        else
        {
            // Without a live WorldMapLobby, the lookup runs on a newly constructed one.
            stageIdAndCount = new WorldMapLobby().GetStageStartIdAndCount(chapter);
        }

        for (int i = 0; i < stageIdAndCount.Count; i++)
        {
            if (stageId == stageIdAndCount[i])
                return i + 1;
        }

        for (int i = 0; i < stageIdAndCount.Count; i++)
        {
            if (stageId < stageIdAndCount[i])
                return i == 0 ? 0 : i;
        }
        return stageIdAndCount.Count;
    }

    /// <summary>
    /// True when myMaxStageId is not above thisStageId but is above the entry just before
    /// thisStageId in its chapter list. With the list [21, 24, 27] and thisStageId 24, a
    /// myMaxStageId of 22 gives true and 21 gives false. A stage id missing from the list gives
    /// false.
    /// </summary>
    public bool IsMyHighestStage(int myMaxStageId, int thisStageId)
    {
        if (myMaxStageId > thisStageId)
            return false;

        // Integer division groups ids in tens: ids 1 to 10 are chapter 1, and 23 is chapter 3 ((23
        // - 1) / 10 + 1). Unlike GetStageNumber, this needs WorldMapLobby.Instance to be non-null.
        int thisStageChapter = (thisStageId - 1) / 10 + 1;

        List<int> stageIdAndCount = WorldMapLobby.Instance.GetStageStartIdAndCount(thisStageChapter);

        for (int i = 0; i < stageIdAndCount.Count; i++)
        {
            if (thisStageId == stageIdAndCount[i])
            {
                // The first entry of a chapter has no predecessor in this list. In chapter 1 it
                // counts only when myMaxStageId is at most 1; in later chapters it is compared
                // with the last entry of the previous chapter's list.
                if (i == 0)
                {
                    if (thisStageChapter == 1)
                    {
                        if (myMaxStageId <= 1)
                            return true;
                        return false;
                    }

                    List<int> stageIdAndCount_Before = WorldMapLobby.Instance.GetStageStartIdAndCount(thisStageChapter - 1);

                    if (myMaxStageId > stageIdAndCount_Before[stageIdAndCount_Before.Count - 1])
                        return true;

                    return false;
                }

                if (myMaxStageId > stageIdAndCount[i - 1])
                    return true;

                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// 처음 스테이지 위치는 앞에서 설정해줬으니 이 함수에서는 2번 스테이지 부터 리턴
    /// </summary>
    public Vector3[] GetStagePoses(int chapter)
    {
        // The array lengths differ by chapter: 8 for chapter 1, 5 for chapters 2 to 5, 6 for
        // chapters 6, 8 and 9, and 7 for chapters 7 and 10. Any chapter outside 1 to 10 takes the
        // default case, which repeats chapter 10's positions. Each call builds a new array.
        switch (chapter)
        {
            case 1:
                return new Vector3[8]
                {
                    new Vector3(-450, 194, 0),
                    new Vector3(-156, 241.5f, 0),
                    new Vector3(147.5f, 181, 0),
                    new Vector3(222.5f, -5, 0),
                    new Vector3(43.5f, -180, 0),
                    new Vector3(332.5f, -202.5f, -1),
                    new Vector3(618.5f, -113.5f, 0),
                    new Vector3(-218.5f, -222.5f, 0),
                };
            case 2:
                return new Vector3[5]
                {
                    new Vector3(-464f, -74f, 0),
                    new Vector3(-209f, -239.5f, -1),
                    new Vector3(160f, -233f, -2),
                    new Vector3(436.5f, -3.5f, -3),
                    new Vector3(458, -194, 0),
                };
            case 3:
                return new Vector3[5]
                {
                    new Vector3(-355.5f, 90, 0),
                    new Vector3(-198.5f, -141.5f, 0),
                    new Vector3(154.5f, -165, 0),
                    new Vector3(160.5f, 57.5f , 0),
                    new Vector3(403, -19, 0),
                };
            case 4:
                return new Vector3[5]
                {
                    new Vector3(-429.5f, 150.5f , 0),
                    new Vector3(-198.5f, -8, 0),
                    new Vector3(208.5f, 37.5f, 0),
                    new Vector3(397f, 171f, -1),
                    new Vector3(535, 34.5f, 0),
                };
            case 5:
                return new Vector3[5]
                {
                    new Vector3(-307.5f, 66f, 0),
                    new Vector3(8.5f, -79 , 0),
                    new Vector3(414, 3.5f, 0),
                    new Vector3(291.5f, 215f, -1),
                    new Vector3(-355, -169 , 0),
                };
            case 6:
                return new Vector3[6]
                {
                    new Vector3(-449f, -16, 0),
                    new Vector3(-169f, -16 , 0),
                    new Vector3(-37f, 177f, -1),
                    new Vector3(356.5f, 310.5f, 0),
                    new Vector3(638.5f, 221, 0),
                    new Vector3(306, 60.5f , 0),
                };
            case 7:
                return new Vector3[7]
                {
                    new Vector3(-373.5f, 96, 0),
                    new Vector3(-217.5f, -111.5f , 0),
                    new Vector3(88.5f, -211.5f , 0),
                    new Vector3(498f, -198.5f, 0),
                    new Vector3(590, 7f, 0),
                    new Vector3(86f, 167.5f, 0),
                    new Vector3(-594, -59, 0),
                };
            case 8:
                return new Vector3[6]
                {
                    new Vector3(-502f, 6.5f, 0),
                    new Vector3(-133f, -110 , 0),
                    new Vector3(225f, 59f, 0),
                    new Vector3(603.5f, -213.5f , 0),
                    new Vector3(789.5f, 212, 0),
                    new Vector3(-98, 238, 0),
                };
            case 9:
                return new Vector3[6]
                {
                    new Vector3(-421f, 49, 0),
                    new Vector3(-322f, -164.5f, 0),
                    new Vector3(0, -164.5f , -1),
                    new Vector3(152.5f, 47.5f, -2),
                    new Vector3(462.5f, 156f, 0),
                    new Vector3(41.5f, 268, 0),
                };
            case 10:
                return new Vector3[7]
                {
                    new Vector3(-411f, -76.5f, 0),
                    new Vector3(-208.5f, 148.5f , 0),
                    new Vector3(54.5f , 315f , 0),
                    new Vector3(422.5f, 292.5f, 0),
                    new Vector3(434, 20, 0),
                    new Vector3(488, -218, 0),
                    new Vector3(-489, 122, 0),
                };
            default:
                return new Vector3[7]
                {
                    new Vector3(-411f, -76.5f, 0),
                    new Vector3(-208.5f, 148.5f , 0),
                    new Vector3(54.5f , 315f , 0),
                    new Vector3(422.5f, 292.5f, 0),
                    new Vector3(434, 20, 0),
                    new Vector3(488, -218, 0),
                    new Vector3(-489, 122, 0),
                };
        }
    }

    public MySecurityInt SelectStageId
    {
        get { return _selectStageId; }
        // Every assignment closes the entry gate at once and starts _BlockEnter on LobbyManager.
        set { _selectStageId = value; _isCanEnter = false; LobbyManager.Instance.StartCoroutine(_BlockEnter()); }
    }

    /// <summary>
    /// Holds IsCanEnterStage false for five yielded frames, then sets it true. Each SelectStageId
    /// assignment starts its own run, and each run sets the gate true when it finishes.
    /// </summary>
    IEnumerator _BlockEnter()
    {
        _isCanEnter = false;

        for (int i = 0; i < 5; ++i)
            yield return null;

        _isCanEnter = true;
    }

    public bool IsCanEnterStage { get { return _isCanEnter; } }
    #endregion

    public static SelectStageLobby Instance
    {
        get { return _instance; }
    }
}

/// <summary>
/// Values for one stage id, cached by SelectStageLobby. The constructor stores the given array
/// references, so later changes to those arrays also appear through this object.
/// </summary>
public class StageData
{
    public int waveExp;
    public int waveGold;
    public int[] clearConditionType;
    public int[] rewardId;
    public int[] rewardCount;
    public int[] clearConditionIdx;
    public int[] heart_bundleId;
    public int[] tw_ml_wmc_if;
    public int clearCount;
    public int firstBonusCount;

    /// <summary>
    /// 0 - imagename
    /// 1 - text
    /// 2 - gold
    /// 3 - startpig
    /// 4 - heal
    /// 5 - ornament
    /// 6 - abyss stage
    /// 7 - party stage
    /// 8 - party stage hero
    /// 9 - abyss venom
    /// 10 - abyss 에서 추가된 만큼의 배율
    /// 11 - 적에게 주는 대미지 만큼의 곱해지는 배율
    /// 12 - 적에게 받는 대미지 만큼의 곱해지는 배율
    /// 13 - 크리트컬 확률 증가
    /// 14 - 속도
    /// </summary>
    public string[][] specialDatas;

    public int[][] bossSkills;

    public StageData(int[] heart_bundleId_, int[] tw_ml_wmc_if_, int waveExp_, int waveGold_, int[] clearConditionType_, int[] rewardId_, int[] rewardCount_, int[] clearConditionIdx_, int clearCount_, int firstBonusCount_,
        string[][] specialDatas_, int[][] bossSkills)
    {
        heart_bundleId = heart_bundleId_;
        tw_ml_wmc_if = tw_ml_wmc_if_;
        waveExp = waveExp_;
        waveGold = waveGold_;
        clearConditionType = clearConditionType_;
        rewardId = rewardId_;
        rewardCount = rewardCount_;
        clearConditionIdx = clearConditionIdx_;
        firstBonusCount = firstBonusCount_;
        clearCount = clearCount_;
        this.specialDatas = specialDatas_;
        this.bossSkills = bossSkills;
    }
}
