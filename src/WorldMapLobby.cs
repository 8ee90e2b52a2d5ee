/*
 * Acts as a lobby stage that shows the world map window, and works out temple production through
 * pure table lookups: per-minute rate, accumulated reward, seconds until storage fills, storage
 * cap, level-up time and level-up materials. Init runs from the constructor. It publishes the
 * instance, takes the window from LobbyManager, and builds the removed-stage list and the
 * story-stage map that GetStageStartIdAndCount, GetStageIdForGenStory and IsStoryStage read. Enter
 * hides the stage selection window and the default background and then shows the map; Leave
 * restores the background and hides the map. Per-temple saved state comes from
 * PlayerData.Instance.templeDatas.
 */
using System.Collections.Generic;
using UnityEngine;


public class WorldMapLobby : LobbyStage
{
    /// <summary>
    /// Init fills this from LobbyManager.Instance.scene_WorldMap. Enter and Leave switch it on and
    /// off directly, so it must be non-null by the time the stage is entered.
    /// </summary>
    public WorldMapWindow worldmapWindow;

    /// <summary>
    /// Keyed by the tutoLevel that GetStageIdForGenStory receives. Keys and values are read
    /// separately: GetStageIdForGenStory looks up keys, while IsStoryStage searches values.
    /// </summary>
    Dictionary<int, int> _storyStageDic;
    /// <summary>
    /// Stage ids that GetStageStartIdAndCount leaves out of chapter listings. It is public, so
    /// other code can change it, but every Init call replaces it with a fresh list.
    /// </summary>
    public List<int> removedStageList;
    /// <summary>
    /// Init sets this to 10, the last level that the production and storage tables list. The
    /// level-up tables stop at 9, so a temple at this level gets an empty materials array.
    /// </summary>
    public int TEMPLE_MAX_LEVEL;

    /// <summary>
    /// Backing field for CurChapter; Init never sets it, so it stays 0 until assigned.
    /// </summary>
    int _curChapter;
    /// <summary>
    /// Backing field for MaxTempleDCC; Init sets it to 5 and nothing here changes it.
    /// </summary>
    int _maxTempleDCC;

    /// <summary>
    /// Runs Init straight away, so LobbyManager.Instance must already exist when this object is
    /// built, because Init dereferences it.
    /// </summary>
    public WorldMapLobby()
    {
        Init();
    }

    /// <summary>
    /// Holds the most recently initialized object; OnDestroy of any instance resets it to null.
    /// Read through Instance.
    /// </summary>
    static WorldMapLobby _instance = null;


    /// <summary>
    /// Gives the seconds left before storage fills after flowTime seconds of production. It returns
    /// 0 when the truncated reward is above the cap, and also when it equals the cap, because the
    /// remaining amount is then 0. Example: temple 5 at level 8 makes 0.075 per minute with a cap
    /// of 31. After 1200 seconds the reward is 1.5, truncated to 1, leaving 30, which takes 30 /
    /// 0.075 = 400 minutes, about 24000 seconds.
    /// </summary>
    public static int GetTempleRemainSecondsToMaxReward(int templeId, int templeLevel, int flowTime)
    {
        float rewardPerMinute = GetRewardAmountPerMinute(templeId, templeLevel); // 60분당 지금 보상 갯수.

        // Truncation drops the partial unit, so the remaining time is counted from the last whole
        // unit produced.
        int reward = (int)(rewardPerMinute / 60f * flowTime);// 보상 갯수.

        int maxReward = GetTempleMaxStorage(templeId, templeLevel);

        if (reward > maxReward)
        {
            return 0;
        }

        int remainMaxReward = maxReward - reward;
        // Minutes needed at the current rate; the return line truncates them to whole seconds.
        float minute = (float)remainMaxReward / rewardPerMinute;
        return (int)(minute * 60);
    }

    /// <summary>
    /// 마지막 수령 이시점부터 flowTime초 후의 축척보상 구하기.
    /// 최대축적보상을 넘지 않음.
    /// </summary>
    public static int GetTempleReward(int templeId, int templeLevel, int flowTime)
    {
        // Uses the same rate and the same truncated-reward-against-cap comparison as
        // GetTempleRemainSecondsToMaxReward, so the two stay consistent about when storage is
        // full.
        float rewardPerMinute = GetRewardAmountPerMinute(templeId, templeLevel); // 60분당 지금 보상 갯수.

        float reward = rewardPerMinute / 60f * flowTime;
        // Example: temple 1 at level 2 makes 6.666666 per minute, so 600 seconds gives about
        // 66.67, truncated to 66, well under the level-2 cap of 2400.
        int rewardInt = (int)reward;

        int maxRewardInt = GetTempleMaxStorage(templeId, templeLevel);

        // Only an upper clamp is applied; the result never exceeds GetTempleMaxStorage for the
        // same id and level.
        if (rewardInt > maxRewardInt)
        {
            rewardInt = maxRewardInt;
        }

        return rewardInt;
    }

    /// <summary>
    /// Starts from the base rate of GetTempleRewardAmount and raises it when PlayerData holds an
    /// Increase_TempleOutput effect.
    /// </summary>
    public static float GetRewardAmountPerMinute(int templeId, int templeLevel)
    {
        float rewardPerMinute = GetTempleRewardAmount(templeId, templeLevel); // 60분당 지금 보상 갯수.

        // 이펙트 적용.
        int addPerCent = 0;
        if (PlayerData.Instance.effectForEtcDics.TryGetValue(AbillityType.Increase_TempleOutput, out addPerCent))
        {
            // The effect value counts in parts of 100000: an effect of 10000 adds 10%, so a base
            // of 3.333333 becomes about 3.666666. When there is no entry, the base is returned
            // unchanged.
            float tmp = rewardPerMinute / 100000f;
            rewardPerMinute += tmp * addPerCent;
        }

        return rewardPerMinute;
    }


    /// <summary>
    /// 각 신전별 자원 타입.
    /// </summary>
    public int GetTempleResourceType(int templeId)
    {
        // Unlike the other temple lookups this is an instance method, so it needs an object. Ids
        // outside 1 to 10 fall through to the same value as temple 4.
        switch (templeId)
        {
            // 금.
            case 1: return 5000;
            // 은.
            case 2: return 5001;
            // 다이아.
            case 3: return 5005;
            // 젬.
            case 4: return 5006;
            // 티켓.
            case 5: return 5003;
            // 채집 고양이
            case 6: return 112002;
            // 채굴 고양이.
            case 7: return 112001;
            // 멀린 고양이.
            case 8: return 112004;
            // 어둠 고양이.
            case 9: return 112000;
            // 근위 고양이.
            case 10: return 112003;
        }
        return 5006;
    }

    /// <summary>
    /// 각 신전별 축척 양.
    /// </summary>
    public static float GetTempleRewardAmount(int templeId, int templeLevel)
    {
        // Base amount per minute before effects. Each literal is written divided by 1000, so
        // 16.66667/1000 is about 0.01667, one unit per 60 minutes. Temples 1 and 2 scale linearly
        // at 3.333333 × level, which is 200 per hour at level 1. Level 0 gives 0 for the linear
        // cases, except temple 4, whose (level + 1) factor still gives 0.01667.
        switch (templeId)
        {
            // 금.
            case 1: return 3333.333f / 1000f * templeLevel;
            // 은.
            case 2: return 3333.333f / 1000f * templeLevel;
            // 다이아.
            case 3:
                // Level 1 is special-cased because (level - 1) would give nothing there. Level 2
                // then gives 0.03333 and level 3 gives 0.06667.
                if (templeLevel == 1) return 16.66667f / 1000f;
                return 33.33334f / 1000f * (templeLevel - 1);
            // 젬.
            case 4: return 16.66667f / 1000f * (templeLevel + 1);
            // 티켓.
            case 5:
                // Levels 1 to 3 grow by 0.01667 per level. From level 4, each level adds about
                // 0.004167, up to 0.08333 at level 10. Any other level, including 0 or a negative
                // one, gets the level-10 rate.
                switch (templeLevel)
                {
                    case 1:
                    case 2:
                    case 3: return 16.66667f / 1000f * (templeLevel);
                    case 4: return 58.33333f / 1000f;
                    case 5: return 62.5f / 1000f;
                    case 6: return 66.66668f / 1000f;
                    case 7: return 70.83333f / 1000f;
                    case 8: return 75f / 1000f;
                    case 9: return 79.16667f / 1000f;
                    case 10: return 83.33334f / 1000f;
                    default: return 83.33334f / 1000f;
                }
            // 채집 고양이
            case 6:
            // 채굴 고양이.
            case 7:
            // 멀린 고양이.
            case 8:
            // 어둠 고양이.
            case 9:
            // 근위 고양이.
            case 10: return 16.66667f / 1000f * templeLevel;
        }
        // Ids outside 1 to 10 get a flat 0.5 per minute whatever their level.
        return 500f / 1000f;
    }

    /// <summary>
    /// 해당 신전 최대 축적양.
    /// </summary>
    public static int GetTempleMaxStorage(int templeId, int templeLevel)
    {
        // default.
        float ret;

        // Picks the cap as a float and rounds it once at the end. For listed temples, levels
        // outside 1 to 10 use the level-10 cap.
        switch (templeId)
        {
            case 1:
            case 2:
                switch (templeLevel)
                {
                    // Temples 1 and 2 share this table; its step between levels grows by 100 to
                    // 200 each time (1400, 1500, 1700, 1900, ...).
                    case 1: ret = 1000f; break;
                    case 2: ret = 2400f; break;
                    case 3: ret = 3900f; break;
                    case 4: ret = 5600f; break;
                    case 5: ret = 7500f; break;
                    case 6: ret = 9600f; break;
                    case 7: ret = 11900f; break;
                    case 8: ret = 14400f; break;
                    case 9: ret = 17100f; break;
                    case 10: ret = 20000f; break;
                    default: ret = 20000f; break;
                }
                break;
            case 3:
                switch (templeLevel)
                {
                    case 1: ret = 5f; break;
                    case 2: ret = 12f; break;
                    case 3: ret = 26f; break;
                    case 4: ret = 42f; break;
                    case 5: ret = 60f; break;
                    case 6: ret = 80f; break;
                    case 7: ret = 102f; break;
                    case 8: ret = 126f; break;
                    case 9: ret = 152f; break;
                    case 10: ret = 180f; break;
                    default: ret = 180f; break;
                }
                break;
            case 4:
                switch (templeLevel)
                {
                    case 1: ret = 10f; break;
                    case 2: ret = 18f; break;
                    case 3: ret = 26f; break;
                    case 4: ret = 35f; break;
                    case 5: ret = 45f; break;
                    case 6: ret = 56f; break;
                    case 7: ret = 68f; break;
                    case 8: ret = 81f; break;
                    case 9: ret = 95f; break;
                    case 10: ret = 110f; break;
                    default: ret = 110f; break;
                }
                break;
            case 5:
                switch (templeLevel)
                {
                    case 1: ret = 5f; break;
                    case 2: ret = 12f; break;
                    case 3: ret = 16f; break;
                    case 4: ret = 19f; break;
                    case 5: ret = 22f; break;
                    case 6: ret = 24f; break;
                    case 7: ret = 28f; break;
                    case 8: ret = 31f; break;
                    case 9: ret = 34f; break;
                    case 10: ret = 40f; break;
                    default: ret = 40f; break;
                }
                break;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                switch (templeLevel)
                {
                    case 1: ret = 5f; break;
                    case 2: ret = 11f; break;
                    case 3: ret = 18f; break;
                    case 4: ret = 26f; break;
                    case 5: ret = 35f; break;
                    case 6: ret = 45f; break;
                    case 7: ret = 56f; break;
                    case 8: ret = 68f; break;
                    case 9: ret = 81f; break;
                    case 10: ret = 100f; break;
                    default: ret = 100f; break;
                }
                break;
            default:
                // Unlisted ids get 25 + 2 × level, e.g. 45 at level 10 and 27 at level 1.
                ret = 25f + templeLevel * 2f;
                break;
        }

        // Rounding only has an effect on the default formula, since every table value is already
        // whole.
        return Mathf.RoundToInt(ret);
    }

    /// <summary>
    /// The temple-1 case and the fallback both return 0 and 6, so every id gets the same range. A
    /// new array is allocated on each call.
    /// </summary>
    public int[] GetTempleDifficultyMinMax(int templeId)
    {
        switch (templeId)
        {
            case 1: return new int[] { 0, 6 };
        }

        return new int[] { 0, 6 };
    }

    /// <summary>
    /// 해당 신전을 레벨업 하기 위해 필요한 시간(분단위)
    /// </summary>
    public int GetTempleNeedLevelUpMinute(int templeId, int templeLevel)
    {
        // Temple 1 doubles from 30 minutes, 30 × 2^(level - 1), so level 5 needs 480 and level 9
        // needs 7680. The other listed temples share a table that rises to 600 by level 6 and then
        // doubles to 4800. For listed temples, levels outside 1 to 9, including 10, reuse the
        // level-9 time.
        switch (templeId)
        {
            // 금.
            case 1:
                switch (templeLevel)
                {
                    case 1: return 30;
                    case 2: return 60;
                    case 3: return 120;
                    case 4: return 240;
                    case 5: return 480;
                    case 6: return 960;
                    case 7: return 1920;
                    case 8: return 3840;
                    case 9: return 7680;
                    default: return 7680;
                }
            // 은.
            case 2:
            // 다이아.
            case 3:
            // 젬.
            case 4:
            // 티켓.
            case 5:
            // 채집 고양이
            case 6:
            // 채굴 고양이.
            case 7:
            // 멀린 고양이.
            case 8:
            // 어둠 고양이.
            case 9:
            // 근위 고양이.
            case 10:
                switch (templeLevel)
                {
                    case 1: return 30;
                    case 2: return 120;
                    case 3: return 240;
                    case 4: return 360;
                    case 5: return 480;
                    case 6: return 600;
                    case 7: return 1200;
                    case 8: return 2400;
                    case 9: return 4800;
                    default: return 4800;
                }
        }

        // Unlisted ids get level + 1 minutes, e.g. 4 at level 3.
        return 1 + templeLevel * 1;
    }

    /// <summary>
    /// 해당 신전을 레벨업 하기 위해 필요한 품목.
    /// </summary>
    public int[] GetTempleNeedLevelUpMats(int templeId, int templeLevel)
    {
        // Each entry is a flat list of value pairs. Every per-temple entry starts with 5000 and an
        // amount that grows with level: temple 1 asks 6000 × level² (level 3 gives 54000), and
        // temples 2 and 3 ask 3000 × level² (level 4 gives 48000). For listed temples, levels
        // outside 1 to 9 return an empty array.
        switch (templeId)
        {
            // 금.
            case 1:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 6000, 111004, 50, 101000, 20 };
                    case 2: return new int[] { 5000, 24000, 111004, 40, 101000, 30, 102000, 10 };
                    case 3: return new int[] { 5000, 54000, 112004, 20, 102000, 20 };
                    case 4: return new int[] { 5000, 96000, 112004, 30, 102000, 20, 103000, 10 };
                    case 5: return new int[] { 5000, 150000, 113004, 10, 103000, 10 };
                    case 6: return new int[] { 5000, 216000, 113004, 15, 103000, 20, 104000, 10 };
                    case 7: return new int[] { 5000, 294000, 114004, 8, 104000, 20, 5004, 10, 110000, 1 };
                    case 8: return new int[] { 5000, 384000, 114004, 10, 105000, 10, 5004, 50, 110000, 3 };
                    case 9: return new int[] { 5000, 486000, 115004, 5, 106000, 5, 5004, 100, 110000, 5 };
                    default: return new int[0];
                }
            // 은.
            case 2:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 3000, 111002, 50, 111000, 30, 101001, 15 };
                    case 2: return new int[] { 5000, 12000, 111002, 50, 111000, 40, 101001, 20 };
                    case 3: return new int[] { 5000, 27000, 112002, 30, 112000, 20, 102001, 24 };
                    case 4: return new int[] { 5000, 48000, 112002, 40, 112000, 30, 102001, 40 };
                    case 5: return new int[] { 5000, 75000, 113002, 15, 112001, 30, 103001, 10 };
                    case 6: return new int[] { 5000, 108000, 113002, 15, 113001, 10, 103001, 30 };
                    case 7: return new int[] { 5000, 147000, 114002, 10, 113001, 10, 104001, 20, 5004, 10, 5005, 300 };
                    case 8: return new int[] { 5000, 192000, 114002, 15, 114001, 10, 105001, 15, 5004, 50, 5005, 500 };
                    case 9: return new int[] { 5000, 243000, 115002, 5, 115001, 5, 106001, 5, 5004, 100, 5005, 1000 };
                    default: return new int[0];
                }
            // 다이아.
            case 3:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 3000, 111003, 80, 101002, 15 };
                    case 2: return new int[] { 5000, 12000, 112003, 60, 101002, 20 };
                    case 3: return new int[] { 5000, 27000, 113003, 40, 102002, 15 };
                    case 4: return new int[] { 5000, 48000, 114003, 20, 102002, 20 };
                    case 5: return new int[] { 5000, 75000, 115003, 10, 103002, 10 };
                    case 6: return new int[] { 5000, 108000, 114003, 30, 114001, 30, 103002, 15 };
                    case 7: return new int[] { 5000, 147000, 115003, 10, 115000, 10, 104002, 10, 5004, 10, 110000, 1 };
                    case 8: return new int[] { 5000, 192000, 115003, 10, 115004, 10, 105002, 10, 5004, 50, 110000, 3 };
                    case 9: return new int[] { 5000, 243000, 115003, 15, 115002, 15, 106002, 5, 5004, 100, 110000, 5 };
                    default: return new int[0];
                }
            // 젬.
            case 4:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 100, 111001, 20, 101003, 10, 5006, 200 };
                    case 2: return new int[] { 5000, 500, 112001, 50, 102003, 9, 5006, 500 };
                    case 3: return new int[] { 5000, 1000, 111001, 50, 112001, 30, 103003, 8, 5006, 800 };
                    case 4: return new int[] { 5000, 5000, 113001, 50, 104003, 7, 5006, 1000 };
                    case 5: return new int[] { 5000, 10000, 113001, 30, 113000, 20, 105003, 6, 5006, 2000 };
                    case 6: return new int[] { 5000, 20000, 114001, 30, 114004, 20, 106003, 5, 5006, 3000 };
                    case 7: return new int[] { 5000, 50000, 115001, 20, 115002, 10, 5004, 10, 110000, 1 };
                    case 8: return new int[] { 5000, 80000, 115001, 20, 115003, 10, 5004, 50, 110000, 3 };
                    case 9: return new int[] { 5000, 120000, 115001, 30, 5004, 100, 110000, 5 };
                    default: return new int[0];
                }
            // 티켓.
            case 5:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 25000, 111000, 50, 112000, 20, 101004, 30 };
                    case 2: return new int[] { 5000, 50000, 111000, 60, 113000, 20, 101004, 50 };
                    case 3: return new int[] { 5000, 90000, 112000, 30, 113000, 30, 102004, 30 };
                    case 4: return new int[] { 5000, 140000, 112000, 40, 114000, 15, 102004, 40 };
                    case 5: return new int[] { 5000, 200000, 113000, 30, 114000, 15, 103004, 20 };
                    case 6: return new int[] { 5000, 280000, 114000, 15, 115000, 10, 103004, 30, 5004, 10 };
                    case 7: return new int[] { 5000, 370000, 115000, 20, 115002, 10, 104004, 25, 5004, 50, 110000, 1 };
                    case 8: return new int[] { 5000, 500000, 115000, 20, 115001, 15, 105004, 20, 5004, 100, 110000, 3 };
                    case 9: return new int[] { 5000, 700000, 115000, 30, 115003, 15, 106004, 15, 5004, 150, 110000, 5 };
                    default: return new int[0];
                }
            // 채집 고양이
            case 6:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 20000, 111002, 50, 112000, 30, 101005, 30, 5006, 500 };
                    case 2: return new int[] { 5000, 40000, 112002, 30, 112004, 35, 101005, 40, 5006, 1000 };
                    case 3: return new int[] { 5000, 65000, 112002, 45, 113001, 20, 102005, 25, 5006, 2000 };
                    case 4: return new int[] { 5000, 95000, 113002, 25, 113003, 30, 102005, 35, 5006, 3000 };
                    case 5: return new int[] { 5000, 130000, 113002, 40, 114000, 15, 103005, 25, 5006, 4000 };
                    case 6: return new int[] { 5000, 190000, 114002, 20, 114003, 20, 103005, 30, 5004, 10, 5006, 5000 };
                    case 7: return new int[] { 5000, 280000, 114002, 35, 115004, 10, 104005, 30, 5004, 50, 110000, 1 };
                    case 8: return new int[] { 5000, 380000, 115002, 15, 115001, 10, 105005, 20, 5004, 100, 110000, 3 };
                    case 9: return new int[] { 5000, 500000, 115002, 25, 115003, 15, 106005, 15, 5004, 150, 110000, 5 };
                    default: return new int[0];
                }
            // 채굴 고양이.
            case 7:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 20000, 111001, 50, 112002, 30, 101006, 30, 5006, 500 };
                    case 2: return new int[] { 5000, 40000, 112001, 30, 112000, 35, 101006, 40, 5006, 1000 };
                    case 3: return new int[] { 5000, 65000, 112001, 45, 113003, 20, 102006, 25, 5006, 2000 };
                    case 4: return new int[] { 5000, 95000, 113001, 25, 113004, 30, 102006, 35, 5006, 3000 };
                    case 5: return new int[] { 5000, 130000, 113001, 40, 114000, 15, 103006, 25, 5006, 4000 };
                    case 6: return new int[] { 5000, 190000, 114001, 20, 114002, 20, 103006, 30, 5004, 10, 5006, 5000 };
                    case 7: return new int[] { 5000, 280000, 114001, 35, 115002, 10, 104006, 30, 5004, 50, 110000, 1 };
                    case 8: return new int[] { 5000, 380000, 115001, 15, 115004, 10, 105006, 20, 5004, 100, 110000, 3 };
                    case 9: return new int[] { 5000, 500000, 115001, 25, 115000, 15, 106006, 15, 5004, 150, 110000, 5 };
                    default: return new int[0];
                }
            // 멀린 고양이.
            case 8:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 20000, 111004, 50, 112002, 30, 101007, 30, 5006, 500 };
                    case 2: return new int[] { 5000, 40000, 112004, 30, 112003, 35, 101007, 40, 5006, 1000 };
                    case 3: return new int[] { 5000, 65000, 112004, 45, 113001, 20, 102007, 25, 5006, 2000 };
                    case 4: return new int[] { 5000, 95000, 113004, 25, 113000, 30, 102007, 35, 5006, 3000 };
                    case 5: return new int[] { 5000, 130000, 113004, 40, 114002, 15, 103007, 25, 5006, 4000 };
                    case 6: return new int[] { 5000, 190000, 114004, 20, 114001, 20, 103007, 30, 5004, 10, 5006, 5000 };
                    case 7: return new int[] { 5000, 280000, 114004, 35, 115001, 10, 104007, 30, 5004, 50, 110000, 1 };
                    case 8: return new int[] { 5000, 380000, 115004, 15, 115000, 10, 105007, 20, 5004, 100, 110000, 3 };
                    case 9: return new int[] { 5000, 500000, 115004, 25, 115002, 15, 106007, 15, 5004, 150, 110000, 5 };
                    default: return new int[0];
                }
            // 어둠 고양이.
            case 9:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 20000, 111000, 50, 112003, 30, 101008, 30, 5006, 500 };
                    case 2: return new int[] { 5000, 40000, 112000, 30, 112001, 35, 101008, 40, 5006, 1000 };
                    case 3: return new int[] { 5000, 65000, 112000, 45, 113000, 20, 102008, 25, 5006, 2000 };
                    case 4: return new int[] { 5000, 95000, 113000, 25, 113001, 30, 102008, 35, 5006, 3000 };
                    case 5: return new int[] { 5000, 130000, 113000, 40, 114000, 15, 103008, 25, 5006, 4000 };
                    case 6: return new int[] { 5000, 190000, 114000, 20, 114002, 20, 103008, 30, 5004, 10, 5006, 5000 };
                    case 7: return new int[] { 5000, 280000, 114000, 35, 115002, 10, 104008, 30, 5004, 50, 110000, 1 };
                    case 8: return new int[] { 5000, 380000, 115000, 15, 115004, 10, 105008, 20, 5004, 100, 110000, 3 };
                    case 9: return new int[] { 5000, 500000, 115000, 25, 115001, 15, 106008, 15, 5004, 150, 110000, 5 };
                    default: return new int[0];
                }
            // 근위 고양이.
            case 10:
                switch (templeLevel)
                {
                    case 1: return new int[] { 5000, 20000, 111003, 50, 112004, 30, 101009, 30, 5006, 500 };
                    case 2: return new int[] { 5000, 40000, 112003, 30, 112001, 35, 101009, 40, 5006, 1000 };
                    case 3: return new int[] { 5000, 65000, 112003, 45, 113000, 20, 102009, 25, 5006, 2000 };
                    case 4: return new int[] { 5000, 95000, 113003, 25, 113001, 30, 102009, 35, 5006, 3000 };
                    case 5: return new int[] { 5000, 130000, 113003, 40, 114004, 15, 103009, 25, 5006, 4000 };
                    case 6: return new int[] { 5000, 190000, 114003, 20, 114002, 20, 103009, 30, 5004, 10, 5006, 5000 };
                    case 7: return new int[] { 5000, 280000, 114003, 35, 115000, 10, 104009, 30, 5004, 50, 110000, 1 };
                    case 8: return new int[] { 5000, 380000, 115003, 15, 115004, 10, 105009, 20, 5004, 100, 110000, 3 };
                    case 9: return new int[] { 5000, 500000, 115003, 25, 115002, 15, 106009, 15, 5004, 150, 110000, 5 };
                    default: return new int[0];
                }
        }

        // Fallback for ids outside 1 to 10: level 1 gets a single pair, and every other level gets
        // the same two pairs.
        if (templeLevel == 1)
        {
            return new int[] { 5000, 1000 };
        }
        return new int[] { 101001, 1, 5002, 100 };
    }

    /// <summary>
    /// Fixed at 10. Together with GetStageStartIdAndCount this covers stage ids 1 to 100, the range
    /// that the removed list and the story map use.
    /// </summary>
    public int GetMaxChapter()
    {
        return 10;
    }


    /// <summary>
    /// Clears the static reference so that Instance no longer returns this destroyed object, then
    /// hands the object to DestroyLink.Play.
    /// </summary>
    public override void OnDestroy()
    {
        _instance = null;
        DestroyLink.Play(this);
    }

    /// <summary>
    /// Rebuilds all state on each call. It publishes this object as Instance, sets the temple
    /// limits, fetches the map window and keeps it hidden until Enter, and creates a new stage list
    /// and story map. Fresh collections matter here, because adding the same keys again to an
    /// existing Dictionary would throw.
    /// </summary>
    public override void Init()
    {
        _instance = this;
        _maxTempleDCC = 5;

        TEMPLE_MAX_LEVEL = 10;

        worldmapWindow = LobbyManager.Instance.scene_WorldMap;
        // The null check lets construction go ahead when the lobby has no world map window; only
        // Enter and Leave then depend on it.
        if (worldmapWindow != null)
        {
            worldmapWindow.gameObject.SetActive(false);
        }

        // 2-5 스테이지 라는 기획이 있지만, 모든 4-? 번째 스테이지는 스킵해 버려야 한다.
        removedStageList = new List<int>(new int[]
        {5, 6, 8, 9,
            12, 13, 14, 15, 17, 18, 19,
            22, 23, 25, 26, 27, 28, 29,
            32, 33, 34, 35, 37, 38, 39,
            42, 43, 44, 45, 47, 48, 49,
            53, 54, 55, 56, 57, 58,
            61, 62, 63, 64, 65,
            72, 73, 74,
            76, 77, 78,
            82, 83, 84,
            86, 87, 89,
            92, 94,
            96, 98, 99,

});
        // Story Stage mapping.
        _storyStageDic = new Dictionary<int, int>();
        // Keys must stay unique because Dictionary.Add throws on a duplicate. From 10 onward the
        // entries form a chain where each value is the next key (10 → 11 → 16 → 20 ... → 97 →
        // 100), while 3 → 1 and 4 → 2 stand apart.
        _storyStageDic.Add(3, 1);
        _storyStageDic.Add(4, 2);
        _storyStageDic.Add(10, 11);
        _storyStageDic.Add(11, 16);
        _storyStageDic.Add(16, 20);
        _storyStageDic.Add(20, 21);
        _storyStageDic.Add(21, 24);
        _storyStageDic.Add(24, 30);
        _storyStageDic.Add(30, 31);
        _storyStageDic.Add(31, 36);
        _storyStageDic.Add(36, 40);
        _storyStageDic.Add(40, 41);
        _storyStageDic.Add(41, 46);
        _storyStageDic.Add(46, 50);
        _storyStageDic.Add(50, 51);
        _storyStageDic.Add(51, 52);
        _storyStageDic.Add(52, 59);
        _storyStageDic.Add(59, 60);
        _storyStageDic.Add(60, 66);
        _storyStageDic.Add(66, 67);
        _storyStageDic.Add(67, 68);
        _storyStageDic.Add(68, 69);
        _storyStageDic.Add(69, 70);
        _storyStageDic.Add(70, 71);
        _storyStageDic.Add(71, 75);
        _storyStageDic.Add(75, 79);
        _storyStageDic.Add(79, 80);
        _storyStageDic.Add(80, 81);
        _storyStageDic.Add(81, 85);
        _storyStageDic.Add(85, 88);
        _storyStageDic.Add(88, 90);
        _storyStageDic.Add(90, 91);
        _storyStageDic.Add(91, 93);
        _storyStageDic.Add(93, 95);
        _storyStageDic.Add(95, 97);
        _storyStageDic.Add(97, 100);
    }

    /// <summary>
    /// Needs SelectStageLobby.Instance, LobbyManager.Instance and worldmapWindow to exist. The
    /// selection window and the default background are removed before the map is shown. The cloud
    /// call passes a fixed name and number that this class does not interpret.
    /// </summary>
    public override void Enter()
    {
        SelectStageLobby.Instance.selectStageWindow.gameObject.SetActive(false);

        LobbyManager.Instance.defaultWindow.HideBg();


        worldmapWindow.gameObject.SetActive(true);

        Singleton<CloudManager>.Instance.SetCloud("worldCloud", 4);
    }

    /// <summary>
    /// Reverses only the background and map-window changes of Enter. It does not reactivate the
    /// stage selection window or touch the clouds.
    /// </summary>
    public override void Leave()
    {
        LobbyManager.Instance.defaultWindow.ShowBg();
        worldmapWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Nothing happens per frame; all work runs in Init, Enter and Leave.
    /// </summary>
    public override void Update()
    {

    }

    // etc.
    public List<int> GetStageStartIdAndCount(int chapter)
    {
        List<int> ret = new List<int>();
        // Chapter c spans stage ids 10c - 9 to 10c. For example, chapter 1 checks 1 to 10 and,
        // with 5, 6, 8 and 9 removed, returns [1, 2, 3, 4, 7, 10]. The result is the kept ids in
        // ascending order.
        int stageIdStart = chapter * 10 - 9;

        for (int i = stageIdStart; i <= chapter * 10; i++)
        {
            // A linear scan of the removed list for each of the ten ids in the chapter.
            if (removedStageList.Contains(i) == false)
            {
                // 생겨나는 스테이지.
                ret.Add(i);
            }
        }

        return ret;
    }

    public TempleData FindTempleData(int templeId)
    {
        // With no temple list loaded there is nothing to search, so callers get null as if the id
        // were absent.
        if (PlayerData.Instance.templeDatas == null)
        {
            return null;
        }

        // Linear search that returns the first record with a matching id; null means the player
        // has no record for that temple.
        foreach (TempleData templeData in PlayerData.Instance.templeDatas)
        {
            if (templeData.id == templeId)
            {
                return templeData;
            }
        }

        return null;
    }

    // 해당 신전 아이디 전까지의 모든  신전이 오픈되어 있는지
    public bool IsOpenTemple(int templeId)
    {
        // One flag per id from 1 to templeId - 1. For example, templeId 4 with records for temples
        // 1 and 3 leaves flag 2 unset and returns false. templeId 1 makes an empty array and
        // returns true.
        bool[] templeOpenResult = new bool[templeId - 1];

        int maxloop = templeOpenResult.Length;
        // 해당 templeId 미만의 모든 신전이 오픈되어 있어야 한다.
        foreach (TempleData templeData in PlayerData.Instance.templeDatas)
        {
            // Records with ids at or above templeId are ignored, and a duplicate record for one id
            // just sets the same flag again.
            if (templeData.id <= maxloop)
                templeOpenResult[templeData.id - 1] = true;
        }

        for (int i = 0; i < maxloop; i++)
        {
            if (templeOpenResult[i] == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Stores whatever is assigned; nothing here keeps it within 1 to GetMaxChapter.
    /// </summary>
    public int CurChapter
    {
        get
        {
            return _curChapter;
        }
        set
        {
            _curChapter = value;
        }
    }

    /// <summary>
    /// 튜토리얼 스테이지에 대응하는 스토리 스테이지를 반환함.
    /// </summary>
    public int GetStageIdForGenStory(int tutoLevel)
    {
        int value;
        // Only keys are looked up: 10 returns 11, while 5 is not a key and returns 0, so 0 means
        // no matching story stage.
        if (_storyStageDic.TryGetValue(tutoLevel, out value))
        {
            return value;
        }

        return 0;
    }

    public bool IsStoryStage(int stageId)
    {
        // Searches values, not keys, so 11 counts as a story stage (the value of key 10) but 10
        // does not, and 3 and 4 are keys only. ContainsValue scans every entry.
        return _storyStageDic.ContainsValue(stageId);
    }

    /// <summary>
    /// Null until Init runs, and null again after OnDestroy.
    /// </summary>
    public static WorldMapLobby Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Read-only view of the value 5 set in Init.
    /// </summary>
    public int MaxTempleDCC
    {
        get
        {
            return _maxTempleDCC;
        }
    }
}


/// <summary>
/// Plain record of one temple's saved state. FindTempleData and IsOpenTemple match records on id.
/// </summary>
public class TempleData
{
    public int id;
    public int level;
    public int clearLevel;
    public int lastRecvTime;
    public int upState;
    public int lvUpEndTime;
    public int requireTime;

    /// <summary>
    /// Copies its seven arguments into the fields in declaration order without validating them.
    /// </summary>
    public TempleData(int id_, int level_, int clearLevel_, int lastRecvTime_, int upState_, int lvUpEndTime_, int requireTime_)
    {
        id = id_;
        level = level_;
        clearLevel = clearLevel_;
        lastRecvTime = lastRecvTime_;
        upState = upState_;
        lvUpEndTime = lvUpEndTime_;
        requireTime = requireTime_;
    }
}
