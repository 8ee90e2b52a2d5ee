/*
 * Holds the player's session state as one scene-persistent singleton: MySecurityInt-wrapped
 * currencies and counters, owned weapon, magic, item and goddess lists, ranking and popup queues,
 * and a flat float table of per-character evolve bonuses. UpdateCharacEvolveStatus parses evolve
 * text rows and passes each one to AddStageBuf. AddStageBuf applies the bonus to the character
 * slots chosen by class, attribute, grade or all, and EvolveStats reads them back, from the PvP
 * table when asked. Soul stone exp changes queue lobby popups, refresh the character lobby and
 * feed UpdateAchieveData, which updates the matching achievement and forwards progress for listed
 * ones to the platform manager. Awake must run first, since it creates most collections and the
 * evolve table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class PlayerData : MonoBehaviour 
{
    /// <summary>
    /// Set by the first PlayerData whose Start runs and read through Instance; it stays null until
    /// then, so code reading Instance during Awake sees null.
    /// </summary>
    private static PlayerData _instance = null;

    /// <summary>
    /// Starts as none in Awake and is overwritten by the login-type window's handlers.
    /// </summary>
    public UserLoginType userLoginType;
    public delegate void AddAchievement(bool isClear, MySecurityInt monKillCount, MySecurityInt totalTime, Dictionary<int, int> composeSuccessList, MySecurityInt stageId, MySecurityInt lastWave);
    /// <summary>
    /// All parameters after questType and isClear default to null, so handlers of dailyQuestRenew
    /// must accept missing values.
    /// </summary>
    public delegate void AddAchievementRenew(int questType, bool isClear, MySecurityInt bossKillCount = null, MySecurityInt monKillCount = null, MySecurityInt totalTime = null, Dictionary<int, int> composeSuccessList = null, MySecurityInt stageId = null, MySecurityInt lastWave = null);

    public const int MAX_ARTIFACT_COUNT = 3;
    /// <summary>
    /// Row stride of both evolve tables: slot i owns entries i*15 through i*15+14, one per buff
    /// type.
    /// </summary>
    public const int COUNT_EVOLVESTAT = 15;

    public List<LobbyPopupData> lobbyPopupDataList;

    public ClimbRankAccuData myClimbRankAccuData;
    public ClimbRankData myClimbRankData;

    public List<WeaponData> weaponDatas = new List<WeaponData>();
    public int weaponIdPointer;
    public WeaponEquipData weaponEquipData;

    public List<MagicData> magicDatas = new List<MagicData>();
    public int artifactIdPointer;
    public MagicEquipData magicEquipData;

    public List<InventoryItemData> invenItemDatas = new List<InventoryItemData>();

    public List<GoddessData> goddessDatas;

    /// <summary>
    /// Stored by reference in SavedCharacEvolveData, not copied.
    /// </summary>
    public List<string>[] evolveLevelStatusString;
    public List<RankInform> climbRankTopList;
    public List<RankInform> climbRankMyList;

    public int templeDailyClearCount;                  // 사원 일일 클리어 카운트
    public int chapterFirstRewardVal;                  // 일일던전 1회 클리어보상 정보
    public List<TempleData> templeDatas;               // 사원 카운트 보상 정보

    public AbillityData abillityData;                 // 특성포인트
    public Dictionary<AbillityType, int> effectForEtcDics;      // 스테이지 이펙트 고대 유물류

    public MySecurityInt[] tempInts;
    

    void Awake()
    {
        userLoginType = UserLoginType.none;
        lobbyPopupDataList = new List<LobbyPopupData>();
        climbRankMyList = new List<RankInform>();
        climbRankTopList = new List<RankInform>();
        selectedDifficult = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        startTime = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        isLoad = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        effectForEtcDics = new Dictionary<AbillityType, int>();
        curPId = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        gold = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        jewel = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        powder = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        medal = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        ticket = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        manaLevel = new MySecurityInt
            (0, MySecurity.MySecurityType.none);
        skillLevels = new Dictionary<int, SkillData>();

        // 501 rows of 15 give 7515 entries; row 500 (entries 7500 to 7514) holds the global
        // bonuses AddStageBuf writes for target none, and lower rows are indexed by character
        // slot.
        int evolveStatsCnt = 501 * COUNT_EVOLVESTAT; // 15 is stat count
        _evolveStats = new float[evolveStatsCnt];
        for (int i = 0; i < evolveStatsCnt; i++)
        {
            _evolveStats[i] = 0;
        }

        // 플랫폼연동업적
        int[] tempA = {1103, 1108, 1111, 1302, 1501, 2101, 2301, 2401, 3101, 3201, 3301, 3401, 3501, 3601, 4101, 4201, 4401, 4501, 4601};
        // Only each id's position in this list matters later: UpdatePlatformAchievement reports
        // progress under that position, not under the id.
        platformAchieveDatas = new List<int>(tempA);
    }

    public void Start()
    {
        // A later PlayerData does not replace the first one, but it still gets DontDestroyOnLoad
        // below.
        if (_instance == null)
        {
            _instance = this;
        }
        GameObject.DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Returns 0 while no stage level has been set; otherwise the stored value plus one, so a
    /// stored 4 gives 5.
    /// </summary>
    public int GetMyMaxStageLevel()
    {
        if (stageLevel == null)
            return 0;
        return (int)stageLevel.Value + 1;
    }

    /// <summary>
    /// Write-only; reads go through GetMyMaxStageLevel.
    /// </summary>
    public MySecurityInt StageLevel
    { set { stageLevel = value; } }

    /// <summary>
    /// Linear search that returns the first match by table id, or null; GetMagicData and
    /// GetGoddessData work the same way, but goddessDatas is not created in Awake and must be
    /// assigned before its lookup.
    /// </summary>
    public WeaponData GetWeaponData(int weaponTableId)
    {
        for (int i = 0; i < weaponDatas.Count; i++)
        {
            if (weaponDatas[i].weaponTableId == weaponTableId)
            {
                return weaponDatas[i];
            }
        }
        return null;
    }

    public MagicData GetMagicData(int magicTableId)
    {
        for (int i = 0; i < magicDatas.Count; i++)
        {
            if (magicDatas[i].magicTableId == magicTableId)
            {
                return magicDatas[i];
            }
        }
        return null;
    }

    public GoddessData GetGoddessData(int goddessId)
    {
        for (int i = 0; i < goddessDatas.Count; ++i)
        {
            if (goddessDatas[i].id == goddessId)
            {
                return goddessDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Groups levels in blocks of five by integer division: 1 to 5 give 1, 6 to 10 give 2, and 0
    /// gives 0.
    /// </summary>
    public int GetLevelRank(int level)
    {
        return (level + 4) / 5;
    }

    /// <summary>
    /// Position inside the block of five: level 6 gives (10 % 5) + 1 = 1, level 10 gives 5; level 0
    /// is special-cased to 1, where the formula would give 5.
    /// </summary>
    public int GetLevelTier(int level)
    {
        if (level == 0)
            return 1;
        else
            return ((level + 4) % 5) + 1;
    }

    public void SavedCharacEvolveData(List<string>[] data)
    {
        evolveLevelStatusString = data;
    }

    /// <summary>
    /// Replays the rows between the two levels: rising from 2 to 4 applies rows 2 and 3, and
    /// falling from 4 to 2 subtracts those same rows, so an up-then-down sequence cancels out.
    /// Equal levels apply nothing. Each row is a tab-separated target, buff type and amount.
    /// </summary>
    public void UpdateCharacEvolveStatus(int characId, int preEvolveLevel, int curEvolveLevel, List<string> evolveStatusList)
    {
        // A null character entry or row list leaves the stats unchanged.
        if (GameManager.Instance.characterInform[characId] == null || evolveStatusList == null)
            return;

        if (preEvolveLevel < curEvolveLevel)
        {
            for (int i = preEvolveLevel; i < curEvolveLevel; i++)
            {
                // A row with too few fields or non-numeric text throws here, outside AddStageBuf's
                // catch, and the remaining rows are not applied.
                string[] line = evolveStatusList[i].Split('\t');
                int typeA = int.Parse(line[0]);
                int typeB = int.Parse(line[1]);
                AddStageBuf((EvolveBuffTarget)typeA, (EvolveBuffType)typeB, float.Parse(line[2]), characId);
            }
        }
        else
        {
            for (int i = curEvolveLevel; i < preEvolveLevel; i++)
            {
                string[] line = evolveStatusList[i].Split('\t');
                int typeA = int.Parse(line[0]);
                int typeB = int.Parse(line[1]);
                AddStageBuf((EvolveBuffTarget)typeA, (EvolveBuffType)typeB, -float.Parse(line[2]), characId);
            }
        }
    }

    /// <summary>
    /// Adds value to the table slots chosen by typeA, or to the PvP table when isPvp is set.
    /// UpdateCharacEvolveStatus passes negative values to undo rows, so every branch has to stay
    /// additive for that to cancel.
    /// </summary>
    public void AddStageBuf(EvolveBuffTarget typeA, EvolveBuffType typeB, float value, int characId = 0, bool isPvp = false)
    {
        if (GameManager.Instance == null)
            return;

        CharacterInform[] characInforms = GameManager.Instance.characterInform;

        try
        {
            switch (typeA)
            {
                case EvolveBuffTarget.none:
                    // Only buff types of 100 and above are global; they land in row 500, so type
                    // 103 goes to 7503. Lower types with target none are ignored.
                    if ((int)typeB >= 100)
                    {
                        if (isPvp)
                            _pvp_EvolveStats[7500 + ((int)typeB - 100)] += value;
                        else
                            _evolveStats[7500 + ((int)typeB - 100)] += value;
                    }

                    break;
                case EvolveBuffTarget.me:
                    // Writes only the given character's row; characId defaults to 0 when not
                    // passed.
                    if (isPvp)
                        _pvp_EvolveStats[characId * COUNT_EVOLVESTAT + (int)typeB] += value;
                    else
                        _evolveStats[characId * COUNT_EVOLVESTAT + (int)typeB] += value;

                    break;
                case EvolveBuffTarget.thief:
                case EvolveBuffTarget.knight:
                case EvolveBuffTarget.spirit:
                case EvolveBuffTarget.magician:
                case EvolveBuffTarget.priest:
                case EvolveBuffTarget.archer:
                case EvolveBuffTarget.puncher:
                case EvolveBuffTarget.mechanic:
                    {
                        // The last 200 entries of characterInform are left out; only slots below
                        // Length minus 200 receive group bonuses.
                        int cnt = characInforms.Length - 200;   // 용, 여신제외

                        for (int i = 0; i < cnt; ++i)
                        {
                            CharacterInform charac = characInforms[i];

                            // Class targets sit 2 above the classType values they match; null
                            // slots are skipped.
                            if (charac != null && charac.classType.Value == (int)typeA - 2)
                            {
                                if (isPvp)
                                    _pvp_EvolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                                else
                                    _evolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                            }
                        }
                        break;
                    }
                case EvolveBuffTarget.att_scissor:
                case EvolveBuffTarget.att_rock:
                case EvolveBuffTarget.att_paper:
                    {
                        int cnt = characInforms.Length - 200;   // 용, 여신제외
                        for (int i = 0; i < cnt; ++i)
                        {
                            CharacterInform charac = characInforms[i];

                            // Attribute targets sit 11 above the attribute values they match.
                            if (charac != null && charac.attribute.Value == (int)typeA - 11)
                            {
                                if (isPvp)
                                    _pvp_EvolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                                else
                                    _evolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                            }
                        }

                        break;
                    }
                case EvolveBuffTarget.grade_1:
                case EvolveBuffTarget.grade_2:
                case EvolveBuffTarget.grade_3:
                case EvolveBuffTarget.grade_4:
                case EvolveBuffTarget.grade_5:
                case EvolveBuffTarget.grade_6:
                    {
                        int cnt = characInforms.Length - 200;   // 용, 여신제외
                        for (int i = 0; i < cnt; ++i)
                        {
                            // Grade targets sit 13 above the grade, which comes from
                            // GameManager.GetCharacGrade rather than from the slot object.
                            if (GameManager.Instance.GetCharacGrade(i) == (int)typeA - 13)
                            {
                                if (isPvp)
                                    _pvp_EvolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                                else
                                    _evolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                            }
                        }

                        break;
                    }
                default:
                    {
                        int cnt = characInforms.Length - 200;   // 용, 여신제외

                        // Any other target adds to every slot below the cutoff, including slots
                        // whose character entry is null.
                        for (int i = 0; i < cnt; ++i)
                        {
                            if (isPvp)
                                _pvp_EvolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                            else
                                _evolveStats[i * COUNT_EVOLVESTAT + (int)typeB] += value;
                        }
                        break;
                    }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("AddStageBuf Err = " + e);
        }
    }

    /// <summary>
    /// idx and type are used as given; a type from 0 to 14 keeps the read inside idx's own row.
    /// </summary>
    public float EvolveStats(int idx, int type, bool isPvp = false)
    {
        if (isPvp)
            return _pvp_EvolveStats[idx * COUNT_EVOLVESTAT + type];
        else
            return _evolveStats[idx * COUNT_EVOLVESTAT + type];
    }

    /// <summary>
    /// Takes the caller's array as the PvP table; it must cover every slot later read or written
    /// with isPvp.
    /// </summary>
    public void SetPvpEvolveStats(float[] datas)
    {
        _pvp_EvolveStats = datas;
    }

    public string GetEvolveBufText(EvolveBuffTarget typeA, EvolveBuffType typeB, float value)
    {
        StringBuilder targetStr = new StringBuilder();
        if (Localization.Exists("@EvolveBuffTarget_" + typeA.ToString()))
        {
            targetStr.Append(Localization.Get("@EvolveBuffTarget_" + typeA.ToString()));
        }

        int valueType = value > 0 ? 0 :  1;
        if (Localization.Exists("@EvolveBuffType_" + typeB.ToString() + valueType))
        {
            targetStr.Append(string.Format(Localization.Get("@EvolveBuffType_" + typeB.ToString() + valueType), Mathf.Abs(value)));
        }
        else
        {
            targetStr.Append(Localization.Get("@EvolveBuffType_None"));
        }

        return targetStr.ToString();
    }

    /// <summary>
    /// subDatas[0] selects the rule kind; some kinds read a parameter from subDatas[1], while kinds
    /// 5 and 6 read entries 1 and 2 of the int array. Other kinds give their plain key text, or an
    /// empty string when no key exists.
    /// </summary>
    public string GetRuleInformString(string[] subDatas, int[] tw_ml_wmc_if)
    {
        StringBuilder retStr = new StringBuilder();
        int typeA = int.Parse(subDatas[0]);
        switch (typeA)
        {
            case 1:
                {
                    retStr.Append(string.Format(Localization.Get("@RuleInformString" + typeA), subDatas[1]));
                    break;
                }
            case 3:
            case 4:
                {
                    int param = int.Parse(subDatas[1]);
                    // Unlike GetEvolveBufText, zero takes suffix 0 here.
                    int valueType = param >= 0 ? 0 : 1;
                    retStr.Append(string.Format(Localization.Get("@RuleInformString" + typeA + "_" + valueType), Mathf.Abs(param)));
                    break;
                }
            case 5:
                {
                    retStr.Append(string.Format(Localization.Get("@RuleInformString5"), tw_ml_wmc_if[1]));
                    break;
                }
            case 6:
                {
                    retStr.Append(string.Format(Localization.Get("@RuleInformString6"), tw_ml_wmc_if[2]));
                    break;
                }
            case 11:
            case 12:
            case 13:
                {
                    retStr.Append(string.Format(Localization.Get("@RuleInformString" + typeA), int.Parse(subDatas[1])));
                    break;
                }
            default:
                {
                    if (Localization.Exists("@RuleInformString" + typeA))
                    {
                        retStr.Append(Localization.Get("@RuleInformString" + typeA));
                    }
                    break;
                }
        }

        return retStr.ToString();
    }

    /// <summary>
    /// Always stores the new exp first; the popup, lobby and achievement steps follow only when the
    /// early return below does not fire.
    /// </summary>
    public void UpdatedSoulStone(int characId, int preExp, int curExp, bool isNew, bool isNotice = true)
    {
        GameManager.Instance.characterInform[characId].EvolveExp = curExp;

        // Returns early only for an existing character whose exp did not change and is below 255;
        // at 255 or more the rest runs even when unchanged.
        if (!isNew && preExp == curExp && preExp < 255)
        {
            return;
        }

        // 진화 알림 팝업 추가
        int preLv = CharacBookLobby.GetEvolveLevel(preExp);
        if (isNotice)
        {
            bool find = false;
            // Goes through the singleton rather than this instance.
            for (int i = 0; i < Instance.lobbyPopupDataList.Count; i++)
            {
                LobbyPopupData loob = Instance.lobbyPopupDataList[i];
                if (loob.type == LobbyPopupType.charac)
                {
                    object[] arr = loob.dataObj as object[];
                    int id = (int)arr[0];
                    int oldExp = (int)arr[1];
                    int newExp = (int)arr[2];
                    int beforeLv = CharacBookLobby.GetEvolveLevel(preExp);
                            int curLv = CharacBookLobby.GetEvolveLevel(curExp);

                        if (characId == id)
                        {
                            find = true;
                            // Merging keeps the first queued old exp and replaces the new exp, so
                            // several gains before the popup shows appear as one change; the flag
                            // is true when exp crosses 10 from below.
                            Instance.lobbyPopupDataList[i] = new LobbyPopupData(LobbyPopupType.charac, new object[] { id, oldExp, curExp, (oldExp < 10 && curExp >= 10) ? true : false});
                            preLv = beforeLv;
                        }
                }
            }

            if (find == false)
            {
                // A new notice is queued only while the lobby is missing or not waiting on a
                // confirm; otherwise no popup is added and preLv keeps the level of the previous exp.
                if (LobbyManager.Instance == null || !LobbyManager.Instance.PauseConfirm)
                {
                    Instance.lobbyPopupDataList.Add(new LobbyPopupData(LobbyPopupType.charac, new object[] { characId, preExp, curExp, isNew }));
                    preLv = CharacBookLobby.GetEvolveLevel(preExp);
                }
            }
        }

        if(CharacLobby.Instance != null)
        {
            // A new character is added to the lobby only at 10 exp or more; below that, nothing
            // changes there. An existing one at 0 or less is removed.
            if (isNew && curExp >= 10)
        {
            CharacLobby.Instance.AddedCharac(characId);
        }
        else if(!isNew)
        {
            if(curExp <= 0)
            {
                CharacLobby.Instance.DeletedCharac(characId);
            }
            else
            {
                int curLv = CharacBookLobby.GetEvolveLevel(curExp);
                // Achievement index is level plus 4, so reaching level 2 reports index 6; only a
                // rise above the level before this update counts.
                if (curLv > preLv && curLv > 1)
                {
                    UpdateAchieveData(AchieveCategory.success, curLv + 4, 1);
                }
            }
        }
        }
        
    }

    /// <summary>
    /// Example: 0x10000005 gives 5.
    /// </summary>
    public uint TutoLevelWithoutSurve
    { get { return tutoLevel & 0x0FFFFFFF;/* 상위 4비트 제거 */ } }

    /// <summary>
    /// Returns the live array, so a caller's writes change the stored stats.
    /// </summary>
    public float[] GetEvolveStats
    { get { return _evolveStats; } }

    public static PlayerData Instance
    { get { return _instance; } }

    public AchievementCatData achievementData;
    public List<int> platformAchieveDatas;
    /// <summary>
    /// Compares the hundreds digit of each stored index with index plus one: 1305 gives 305 / 100 =
    /// 3, which matches index 2. The first match wins, and a category missing from the dictionary
    /// throws.
    /// </summary>
    public AchievementData GetAchievementData(AchieveCategory cat, int index)
    {
        Dictionary<AchieveCategory, List<AchievementData>> achievementDatas = achievementData.datas;
        AchievementData data = null;
        for (int i = 0; i < achievementDatas[cat].Count; i++)
        {
            if (achievementDatas[cat][i].index % 1000 / 100 == (int)index + 1)
            {
                data = achievementDatas[cat][i];
                break;
            }
        }
        if (data == null)
        {
            return null;
        }

        return data;
    }
    public void UpdateAchieveData(AchieveCategory cat, int index, int count, bool add = true)
    {
        Dictionary<AchieveCategory, List<AchievementData>> achievementDatas = achievementData.datas;
        AchievementData data = GetAchievementData(cat, index);
        // A negative currentCount blocks every update; otherwise add increments the count and
        // false overwrites it.
        if (data == null || data.currentCount < 0)
        {
            return;
        }

        if (add == true)
        {
            data.currentCount += count;
        }
        else
        {
            data.currentCount = count;
        }

        // Platform progress is reported on every update, even when the count did not change.
        UpdatePlatformAchievement(data.index, data.currentCount, data.completeCount);

        if (AchievementLobby.Instance != null &&
            data.IsCompletable())
        {
            AchievementLobby.Instance.window.CheckCompleteCount();    
        }
    }
    public void UpdatePlatformAchievement(int index, float currntCount, float completeCount)
    {
        List<int> tempA = platformAchieveDatas;
        int idx = tempA.IndexOf(index);

        if (idx == -1)
            return;

        // With float division, 50 of 100 gives 50; a zero completeCount yields infinity or NaN.
        float per = (currntCount / completeCount) * 100;

                                        //100%로 클리어하면 0%도 클리어된다. 그래서 0.0...1의 0% 클리어 작업 추가함.
        if (idx == 0 || idx == 1)     //적에게 100번 데미지 주기 / 골드 100개 모으기
        {
            if (per > 99)
                OBROVELPlatformManager.Instance.ReportProgress(idx + 1, 0.0000001);
        }
        OBROVELPlatformManager.Instance.ReportProgress(idx, per);
        return;
    }

    /// <summary>
    /// TutoLevelWithoutSurve exposes only the low 28 bits of this value.
    /// </summary>
    public UInt32 tutoLevel;

    /// <summary>
    /// Set through StageLevel; null means no stage level has been stored yet.
    /// </summary>
    MySecurityInt stageLevel;
    public int characIdPointer;
    public Dictionary<int, SkillData> skillLevels;
    public UInt32 everydayQuest;

    public MySecurityInt gold;
    public MySecurityInt jewel;
    public MySecurityInt powder;
    public MySecurityInt medal;
    public MySecurityInt ticket;
    public MySecurityInt manaLevel;

    public MySecurityInt selectedDifficult;
    public MySecurityInt startTime;
    public MySecurityInt isLoad;
    public MySecurityInt curPId;

    public List<int[]> curClearRewards;
    public int curExp;
    public int maxExp;

    /// <summary>
    /// Created in Awake with 7515 zeros; _pvp_EvolveStats stays null until SetPvpEvolveStats.
    /// </summary>
    float[] _evolveStats;
    float[] _pvp_EvolveStats;

    public UserLevelData userLevelData;
    public HeartData heart;
    public string privateID = string.Empty;
    public string myVersion;
    public string session = string.Empty;
    public string myName;
    public string ab_TextureCompressType;

    public AddAchievement dailyQuest;


    public AddAchievementRenew dailyQuestRenew;
    public bool HasMonthlyCard { get; set; }
}
