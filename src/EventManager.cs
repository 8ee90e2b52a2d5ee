/*
 * Runs a stage's event content: a chain of stone monsters and short timed quests, built from
 * pooled objects and reported through floating notices. Awake fills the pools, five notice slots,
 * two result objects and the reward table. Start or LoadedGame calls UpdateStory to place the
 * stone for the current level, and GetStoryReward later schedules the next one through a countdown
 * in MyFixedUpdate. Quest waits, rolls a reward and quest type, shows it through AddQuest and
 * spawns a crystal or a wave of crips, grouped by quest id. ShutDownQuest ends a quest, kills its
 * group and pays out, while _curQuestCount holds Quest to one open quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class EventManager : FixedUpdateBase
{
    /// <summary>
    /// Serves as both the prefab name under Play/Event/Prefabs and the pool key that UpdateStory
    /// pops stones from. MakeMons adds "_Pvp" for a PvP set, which also changes the pool key those
    /// copies go under.
    /// </summary>
    public const string s_Tree = "mon_Stone";
    const string s_Crystal = "mon_E_Crystal";
    const string s_Crip0 = "mon_E_Crip0";

    /// <summary>
    /// Set in Awake and read through Instance, so the most recent Awake wins.
    /// </summary>
    static EventManager _instance;
    static Dictionary<string, int> amf;

    /// <summary>
    /// Share taken off every quest kill count in GetQuestKillCount. Awake creates it before
    /// MakeMons, because MakeMons already reads it.
    /// </summary>
    public MySecurityFloat reducQueSucsCdtPer;
    /// <summary>
    /// Index i of the prefix, infix and postfix arrays together make up one floating notice.
    /// _isUsingIndemnify marks a slot busy while its rise animation runs.
    /// </summary>
    MyDynamicStringSprite[] ss_Prefix;
    MyDynamicStringSprite[] ss_Infix;
    MyDynamicStringSprite[] ss_Postfix;
    bool[] _isUsingIndemnify;
    /// <summary>
    /// Offset from 301 into StageManager.monsterInform for the next stone. UpdateStory raises it on
    /// every call, including the call that ends the story.
    /// </summary>
    int _eventLevel;
    int _maxIndemnifyCount;

    public System.Action<Character> af_stoneBonus;
    public System.Action<bool, DisplayQuestItem> shutdownEventAction;
    public System.Action<int> destroyedAllStoneAction;

    /// <summary>
    /// One weighted reward choice. percentVal is its weight in the roll in _Quest, and minPrice and
    /// maxPrice bound the base amount, which _Quest scales by 100 to draw it in hundredths.
    /// </summary>
    [System.Serializable]
    public class MyEventType
    {
        public RewardsType rewardType;
        public int percentVal;
        public int minPrice;
        public int maxPrice;
        public MyEventType(RewardsType rewardType_, int percentVal_, int minPrice_, int maxPrice_)
        {
            rewardType = rewardType_;
            percentVal = percentVal_;
            minPrice = minPrice_;
            maxPrice = maxPrice_;
        }
    }
    public List<MyEventType> eventTypeList;
    /// <summary>
    /// Maps a quest id from AddQuest to every object spawned for that quest, so that ShutDownQuest
    /// can kill the whole group.
    /// </summary>
    public Dictionary<int, List<ObjBase>> curEventObjDic;

    /// <summary>
    /// Index of the result object that ShutDownQuest last returned. It toggles between 0 and 1.
    /// </summary>
    int _missionResultObjP;
    bool _isStoryEnd;
    bool _isCanJoinStoryZone;
    bool _isWaitingStory;
    public Character curStoneCharac;
    /// <summary>
    /// Number of open quests. Quest refuses to start another while this is above zero, KillBoss
    /// raises it without that check, and ShutDownQuest never lowers it below zero.
    /// </summary>
    MySecurityInt _curQuestCount;
    List<ObjBase> _missionResultObjs;
    MyRan myRan;
    MyRan ranPosRan;
    public MyRan bossRan;
    public MyRan stoneRan;
    /// <summary>
    /// Fixed-update countdown set by GetStoryReward. MyFixedUpdate calls UpdateStory when it
    /// reaches zero.
    /// </summary>
    int _nextStoryCount;
    /// <summary>
    /// Localized text, fetched and cached on the first GetStoryReward.
    /// </summary>
    string s_DestroyStoneIndemnify;

    private new void Awake()
    {
        // Reward rolls and spawn positions draw from separate random streams, so drawing from one
        // does not shift the other's sequence.
        myRan = RandomManager.GetRan();
        ranPosRan = RandomManager.GetRan();
        
        _instance = this;

        // Must exist before MakeMons below, since GetQuestKillCount reads its value.
        if (reducQueSucsCdtPer == null)
            reducQueSucsCdtPer = new MySecurityFloat(0f);

        // The field starts false, so this assignment runs the setter and sets the arrow. The
        // notice slots are made below, so the start shows no "opened" notice: that notice tells of
        // a change in play, when a special stage opens the zone again.
        IsCanJoinStoryZone = true;

        // Sets the notice slot count. The arrays below and the loop in ShowInformToScreenCenter
        // are sized by it.
        _maxIndemnifyCount = 5;
        eventTypeList = new List<MyEventType>();
        _curQuestCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
        ss_Prefix = new MyDynamicStringSprite[_maxIndemnifyCount];
        ss_Infix = new MyDynamicStringSprite[_maxIndemnifyCount];
        ss_Postfix = new MyDynamicStringSprite[_maxIndemnifyCount];
        _isUsingIndemnify = new bool[_maxIndemnifyCount];
        GameObject go;
        for (int i = 0; i < _maxIndemnifyCount; ++i)
        {
            go = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/normalMyStringSprite", transform, Vector3.zero, Vector3.one);
            ss_Prefix[i] = go.GetComponent<MyDynamicStringSprite>();
            go.SetActive(false);

            go = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/normalMyStringSprite", transform, Vector3.zero, Vector3.one);
            ss_Infix[i] = go.GetComponent<MyDynamicStringSprite>();
            go.SetActive(false);

            go = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/normalMyStringSprite", transform, Vector3.zero, Vector3.one);
            ss_Postfix[i] = go.GetComponent<MyDynamicStringSprite>();
            go.SetActive(false);

            _isUsingIndemnify[i] = false;
        }

        // Builds the stones, crystal and crips up front, parents them under PlayManager and
        // registers them with MonsterManager by privateIdx. They stay hidden in the pool until
        // something pops them.
        List<Character> tl = MakeMons(false, PlayManager.Instance.transform);
        for(int i = 0; i < tl.Count; ++i)
        {
            MonsterManager.Instance.allEventMonsterList.Add(tl[i]);
            MonsterManager.Instance.monArr[tl[i].privateIdx] = tl[i];
        }

        // With two result objects, ShutDownQuest can hand out a different one than it returned
        // last time.
        _missionResultObjs = new List<ObjBase>();
        _missionResultObjs.Add(GameManager.Instance.LoadPrefab("Play/UI/Prefabs/QuestResult", null, Vector3.zero, Vector3.one).GetComponent<ObjBase>());
        _missionResultObjs[0].SetActive(false);
        _missionResultObjs.Add(GameManager.Instance.LoadPrefab("Play/UI/Prefabs/QuestResult", null, Vector3.zero, Vector3.one).GetComponent<ObjBase>());        
        _missionResultObjs[1].SetActive(false);

        curEventObjDic = new Dictionary<int, List<ObjBase>>();

        // Equal weights of 1000 give each reward type an even chance in the default roll in
        // _Quest.
        eventTypeList.Add(new MyEventType(RewardsType.soul, 1000, 100, 200));
        eventTypeList.Add(new MyEventType(RewardsType.darkSoul, 1000, 1, 3));

        // PvP takes two more streams. stoneRan draws and drops ten values, so later use starts
        // after them.
        if (DefineManager.IsPvp)
        {
            bossRan = RandomManager.GetRan();
            stoneRan = RandomManager.GetRan();
            for (int i = 0; i < 10; ++i)
                stoneRan.Ran(0, 1);
        }
    }

    /// <summary>
    /// Registers for MyFixedUpdate only while the component is enabled, so the story countdown
    /// stops while it is disabled.
    /// </summary>
    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }
    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    /// <summary>
    /// Loads 3 + GetQuestKillCount(398) characters. Indices 0 and 1 are stones, 2 is the crystal
    /// and the rest are crips, so with no reduction the count is 2 + 1 + 10 = 13. Each one is named
    /// by its prefab name, reparented and pushed hidden into the pool under that name.
    /// </summary>
    public List<Character> MakeMons(bool isPvp, Transform parentTf)
    {
        List<Character> rl = new List<Character>();

        GameObject go;
        string s_Path = "Play/Event/Prefabs/";
        string s_tree = s_Tree;
        string s_crystal = s_Crystal;
        string s_crip0 = s_Crip0;
        if (isPvp)
        {
            s_tree += "_Pvp";
            s_crystal += "_Pvp";
            s_crip0 += "_Pvp";
        }
        for (int i = 0; i < 3 + GetQuestKillCount(398); ++i)
        {
            string tss;
            switch (i)
            {
                case 0:
                case 1:
                    {
                        tss = s_tree;
                        break;
                    }
                case 2:
                    {
                        tss = s_crystal;
                        break;
                    }
                default:
                    {
                        tss = s_crip0;
                        break;
                    }
            }
            go = GameManager.Instance.LoadPrefab(s_Path + tss, transform, Vector3.zero, Vector3.one);

            Character curCharac = go.GetComponent<Character>();
            curCharac.hp.SetName(tss);
            curCharac.tf.parent = parentTf;
            BaseObjPoolManager.HidePushList(tss, curCharac);
            rl.Add(curCharac);
        }
        return rl;
    }

    /// <summary>
    /// While a save is loading, the first stone waits for LoadedGame instead.
    /// </summary>
    void Start()
    {
        if (!GameManager.Instance.isLoadingIngame)
        {
            UpdateStory();
        }
    }

    /// <summary>
    /// Restores curStoneCharac from the first active stone among the event monsters, then runs the
    /// story step that was waiting, if any.
    /// </summary>
    void LoadedGame(int a)
    {
        foreach(Character f_curC in MonsterManager.Instance.allEventMonsterList)
        {
            if(f_curC.isActive && f_curC.IsContain(Character.CharacType.Stone))
            {
                Instance.curStoneCharac = f_curC;
                break;
            }
        }
        if(_isWaitingStory)
        {
            _isWaitingStory = false;
            UpdateStory();
        }

    }

    /// <summary>
    /// Counts down once per fixed step. The 43 set by GetStoryReward makes the next stone appear 43
    /// fixed steps later.
    /// </summary>
    public override void MyFixedUpdate()
    {
        if(_nextStoryCount > 0)
        {
            --_nextStoryCount;
            if (_nextStoryCount <= 0)
            {
                _isWaitingStory = false;
                UpdateStory();
            }
        }
    }

    /// <summary>
    /// Places the stone for the current level from monsterInform[301 + _eventLevel] on a hidden
    /// pooled object. When that entry is null the story ends: destroyedAllStoneAction gets the
    /// level reached, and later calls return at once.
    /// </summary>
    public void UpdateStory()
    {
        if (_isStoryEnd)
            return;

        MonsterInform curInform = StageManager.Instance.monsterInform[301 + _eventLevel];
        if (curInform != null)
        {
            ObjBase curBase = BaseObjPoolManager.NoActivePopList(s_Tree);
            Character curCharac = curBase.GetComp<Character>("Character");
            curStoneCharac = curCharac;
            curCharac.id = curInform.monId;
            curCharac.AttributeType = curInform.attribute;
            int shapeId = StageManager.Instance.GetMonShapeId(curInform.monId);
            curCharac.myAnimation.CharacName = GameManager.Instance.s_CharacNames[shapeId];
            float interpolateY = curInform.scale * curInform.interpolateY;
            curCharac.myShape.localScale = Vector3.one * curInform.scale;
            curCharac.myShape.localPosition = Vector3.zero;
            curCharac.mySize = 5f * curInform.scale;
            curCharac.height = interpolateY;
            curCharac.myShadow.localPosition = Vector3.forward * 100f;
            curCharac.myShadowSprite.Scale = Vector3.one * curInform.shadowScale * 0.25f;
            Hp curHp = curCharac.hp;
            curHp.hpGageObj.transform.localPosition = new Vector3(0f, interpolateY, -0.1f);
            curHp.HP = curInform.hp.Value;
            // The defense cut uses item_reduceStoneDefPercent as a plain fraction: def 100 with
            // 0.2 gives 80.
            curHp.Def = new MySecurityFloat(curInform.def.Value - (curInform.def.Value * PlayManager.Instance.item_reduceStoneDefPercent));


            curBase.pos = new Vector3(-208f, 4f, 0f);
            GiveStoryRewardsWhenDie giver = curBase.GetComp<GiveStoryRewardsWhenDie>("GiveStoryRewardsWhenDie");
            if (giver != null)
            {
                giver.Set(curInform.price);
            }
            // A pooled object keeps components from earlier uses. So each component is looked up
            // first and added only when missing, which avoids stacking a second copy.
            Mon_AntiAirbone antiAirboneScr = curBase.GetComponent<Mon_AntiAirbone>();
            if (antiAirboneScr == null)
                antiAirboneScr = curBase.go.AddComponent<Mon_AntiAirbone>();
            antiAirboneScr.Set(314);

            Mon_AntiBlood antiBlood = curBase.GetComponent<Mon_AntiBlood>();
            if (antiBlood == null)
                antiBlood = curBase.go.AddComponent<Mon_AntiBlood>();
            antiBlood.Set(317);

            // Subscribers get the stone before it is activated.
            if (af_stoneBonus != null)
                af_stoneBonus(curCharac);

            curBase.SetActive(true);

            curCharac.myPos = new Vector2(-208f, 4f);
        }
        else
        {
            _isStoryEnd = true;
            if(destroyedAllStoneAction != null)
                destroyedAllStoneAction(_eventLevel);
        }

        ++_eventLevel;
    }

    /// <summary>
    /// Opens a boss quest of type bossId with a zero soul reward and returns its display index. The
    /// count rises without the limit that Quest checks, so an open boss quest also makes Quest
    /// refuse until ShutDownQuest runs.
    /// </summary>
    public int KillBoss(int bossId)
    {
        Srlz_QuestInform temp = new Srlz_QuestInform(new MySecurityInt(bossId, MySecurity.MySecurityType.none), RewardsType.soul, new MySecurityInt(0, MySecurity.MySecurityType.none));
        if(_curQuestCount == null)
            _curQuestCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
        ++_curQuestCount.Value;
        int rr = AddQuest(temp);
        return rr;
    }

    int AddQuest(Srlz_QuestInform questInform)
    {
        // Types under 390 count as boss quests and light the boss warning. The 398 and 399 from
        // _Quest light the quest warning.
        bool isBossQuest = questInform.questType.Value < 390;
        if (isBossQuest)
        {
            PlayManager.Instance.warning_BossObj.SetActive(true);
        }
        else
        {
            PlayManager.Instance.warning_QuestObj.SetActive(true);
        }
        int idx = Singleton<DisplayManager>.Instance.DisplayQuest(questInform);
        // The displayed index becomes the quest id that spawned objects and curEventObjDic are
        // keyed by.
        questInform.questId = new MySecurityInt(idx, MySecurity.MySecurityType.none);

        return idx;
    }

    /// <summary>
    /// Starts a random quest unless one is open, and returns false if one is. The count rises at
    /// once, before the 1.5 s wait in _Quest, so a second call during the wait is refused too.
    /// </summary>
    public bool Quest(int idx)
    {
        if (_curQuestCount == null)
            _curQuestCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
        if (_curQuestCount.Value > 0)
        {
            return false;
        }

        ++_curQuestCount.Value;

        // Unity reports a destroyed component as null, and StartCoroutine cannot run on it.
        if (this != null)
            StartCoroutine(_Quest(idx));

        return true;
    }
    /// <summary>
    /// After 1.5 seconds, picks the reward row and quest type, displays the quest, then spawns its
    /// monsters. An idx of 511, 534 or 552 fixes the row, and 511 and 552 also fix the type; 534
    /// and any other idx roll the type.
    /// </summary>
    IEnumerator _Quest(int idx)
    {
        yield return new WaitForSeconds(1.5f);

        int resultIdx = 0;
        switch (idx)
        {
            case 511:
                {
                    resultIdx = 0;
                    break;
                }
            case 534:
                {
                    resultIdx = 0;
                    break;
                }
            case 552:
                {
                    resultIdx = 1;
                    break;
                }
            default:
                {
                    // Weighted pick with both rows weighing 1000: a roll of 1500 goes to 500, then
                    // -500, and picks row 1, while a roll of 1000 reaches 0 on row 0. If no row
                    // brings the roll to zero or below, resultIdx stays 0.
                    int percentVal = 0;
                    for (int i = 0; i < eventTypeList.Count; ++i)
                        percentVal += eventTypeList[i].percentVal;
                    int resultVal = myRan.Ran(0, percentVal);
                    for (int i = 0; i < eventTypeList.Count; ++i)
                    {
                        resultVal -= eventTypeList[i].percentVal;
                        if (resultVal <= 0)
                        {
                            resultIdx = i;
                            break;
                        }
                    }
                    break;
                }
        }
        RewardsType curRewardsType = eventTypeList[resultIdx].rewardType;
        // Draws in hundredths: a range of 100 to 200 becomes Ran(10000, 20000), and a draw of
        // 15000 gives 150.00.
        float priceVal = myRan.Ran(eventTypeList[resultIdx].minPrice * 100, eventTypeList[resultIdx].maxPrice * 100) * 0.01f;
        float curRewardsAmount = 0f;
        switch(curRewardsType)
        {
            case RewardsType.soul:
                {
                    // Soul scales with the stage: 150 at StageLevel 4 gives 750, and a bonus
                    // percent of 20 adds 150 for 900. The amount is rounded when the quest is
                    // built.
                    curRewardsAmount = priceVal * (PlayManager.Instance.StageLevel.Value + 1);
                    curRewardsAmount += curRewardsAmount * (PlayManager.Instance.item_bonusQuestRewardPercent * 0.01f);
                    break;
                }
            case RewardsType.darkSoul:
                {
                    curRewardsAmount = priceVal;
                    curRewardsAmount += curRewardsAmount * (PlayManager.Instance.item_bonusQuestRewardPercent * 0.01f);
                    break;
                }
            case RewardsType.jewel:
                {
                    // A jewel price above 2.4 is halved when a second roll comes out under one
                    // half.
                    if (priceVal > (240 * 0.01f) && myRan.Ran(0, 100)* 0.01f < (50 * 0.01f))
                        priceVal *= (50 * 0.01f);
                    curRewardsAmount = priceVal;
                    break;
                }
        }

        int selectedQuest = 0;
        switch (idx)
        {
            case 511:
                {
                    selectedQuest = 399;
                    break;
                }
            case 534:
                {
                    // The switch below spawns monsters only for 398 and 399; any other value
                    // displays the quest with no monsters.
                    selectedQuest = myRan.Ran(398, 400);
                    break;
                }
            case 552:
                {
                    selectedQuest = 398;
                    break;
                }
            default:
                {
                    selectedQuest = myRan.Ran(398, 400);
                    break;
                }
        }

        Srlz_QuestInform questInform = new Srlz_QuestInform(new MySecurityInt(selectedQuest, MySecurity.MySecurityType.none), curRewardsType, new MySecurityInt(Mathf.RoundToInt(curRewardsAmount), MySecurity.MySecurityType.none));
        int questId = AddQuest(questInform);
        
        // A missing monster entry stops here after the quest is shown, which also skips the PvP
        // message below.
        MonsterInform monInform = StageManager.Instance.monsterInform[selectedQuest];
        if(monInform == null)
        {
            yield break;
        }
        switch (selectedQuest)
        {
            case 399:
                {
                    // The crystal spawns at once. Crips arrive over several frames from their own
                    // coroutine.
                    CreateCrystal(selectedQuest, monInform, questId);
                    break;
                }
            case 398:
                {
                    if(this != null)
                        StartCoroutine(_GenerateCrips(selectedQuest, monInform, questId));

                    break;
                }
        }

        if (DefineManager.IsPvp)
        {
            Singleton<PvpManager>.Instance.SendGenQuest(selectedQuest);
        }
    }
    /// <summary>
    /// Spawns one crystal for the quest, if the pool has one, at a random normal-zone position and
    /// files it under questId. Its huge HP, and a defense of 25 plus four per stage level (level 3
    /// gives 37), are set here rather than taken from monInform.
    /// </summary>
    void CreateCrystal(int selectedQuest, MonsterInform monInform, int questId)
    {
        ObjBase curBase = BaseObjPoolManager.NoActivePopList(s_Crystal);
        if (curBase == null)
            return;
        Character curCharac = curBase.GetComp<Character>("Character");
        curCharac.id = selectedQuest;
        curCharac.AttributeType = monInform.attribute;
        curCharac.myAnimation.CharacName = GameManager.Instance.s_CharacNames[selectedQuest];
        float interpolateY = monInform.scale * monInform.interpolateY;
        curCharac.myShape.localScale = Vector3.one * monInform.scale;
        curCharac.myShape.localPosition = Vector3.zero;
        curCharac.height = interpolateY;
        curCharac.myShadow.localPosition = Vector3.forward * 100f;
        curCharac.myShadow.localScale = Vector3.one * monInform.shadowScale;
        Hp curHp = curCharac.hp;
        curHp.hpGageObj.transform.localPosition = new Vector3(0f, interpolateY, -100f);
        curHp.HP = 1000000000f;
        curHp.Def = new MySecurityFloat(25f + (PlayManager.Instance.StageLevel.Value << 2));
        Vector3 targetPos = PlayManager.Instance.GetRandomPos(ranPosRan, Location.normal);
        // pos adds y onto z, while myPos replaces z with y. The two agree when the random position
        // has a z of zero.
        curBase.pos = targetPos + (Vector3.forward * targetPos.y);
        // EventIdx and the ID component tie hit rewards to this quest.
        Quest_GiveGoldWhenHit targetGgwdScr = curBase.GetComp<Quest_GiveGoldWhenHit>("Quest_GiveGoldWhenHit");
        targetGgwdScr.EventIdx = questId;
        Vector3 zLocalPos = targetPos;
        zLocalPos.z = targetPos.y;
        curCharac.myPos = zLocalPos;
        curBase.GetComp<ID>("ID").id = questId;
        curBase.SetActive(true);
        AddMon(questId, curBase);
        Mon_AntiAirbone antiAirboneScr = curBase.GetComponent<Mon_AntiAirbone>();
        if (antiAirboneScr == null)
            antiAirboneScr = curBase.go.AddComponent<Mon_AntiAirbone>();
        antiAirboneScr.Set(314);

        Mon_AntiBlood antiBlood = curBase.GetComponent<Mon_AntiBlood>();
        if (antiBlood == null)
            antiBlood = curBase.go.AddComponent<Mon_AntiBlood>();
        antiBlood.Set(317);

        Mon_ContinueDeBuff_S curm_CD_S = curBase.GetComponent<Mon_ContinueDeBuff_S>();
        if (curm_CD_S == null)
            curm_CD_S = curBase.go.AddComponent<Mon_ContinueDeBuff_S>();
        curm_CD_S.Set(307, DebuffType.hpRegen, new MySecurityFloat(10000000000f));
    }

    /// <summary>
    /// Spawns GetQuestKillCount(selectedQuest) crips, one per frame. Each has half the HP and
    /// defense of the current stage's monster, or of entry 1 when that entry is null, with look and
    /// speed from monInform.
    /// </summary>
    IEnumerator _GenerateCrips(int selectedQuest, MonsterInform monInform, int questId)
    {
        MonsterInform stageMonInform = StageManager.Instance.monsterInform[PlayManager.Instance.StageLevel.Value];
        if(stageMonInform == null)
        {
            stageMonInform = StageManager.Instance.monsterInform[1];
        }
        
        for (int i = 0; i < GetQuestKillCount(selectedQuest); ++i)
        {
            Character monCharacter = null;
            ObjBase monOb = null;
            float interpolateY = 0f;
            // The two blocks log with "11" and "22" prefixes, so a log shows which half failed.
            // The second block runs even after the first fails, using whatever fields were set.
            try
            {
                monOb = BaseObjPoolManager.NoActivePopList(s_Crip0);
                // An empty pool skips this crip. The continue also skips the frame wait, so the
                // next attempt is immediate.
                if (monOb == null) continue;
                monCharacter = monOb.GetComp<Character>("Character");
                monCharacter.id = selectedQuest;
                monCharacter.AttributeType = monInform.attribute;
                monCharacter.myAnimation.CharacName = GameManager.Instance.s_CharacNames[selectedQuest];
                interpolateY = monInform.scale * monInform.interpolateY;
                monCharacter.myShape.localScale = Vector3.one * monInform.scale;
                monCharacter.myShape.localPosition = Vector3.zero;
                monCharacter.height = interpolateY;
                monCharacter.myShadow.localScale = Vector3.one * monInform.shadowScale;
            }
            catch(Exception e)
            {
                Debug.LogError("11 " + e);
            }
            try
            {
                Hp monHp = monCharacter.hp;
                monHp.hpGageObj.transform.localPosition = new Vector3(0f, interpolateY, 0f);
                monHp.HP = stageMonInform.hp.Value * 0.5f;
                monHp.Def.Value = stageMonInform.def.Value * 0.5f;
                Vector2 pos = PlayManager.Instance.GetRandomPos(ranPosRan, Location.normal);
                MonsterRun monRun = monCharacter.monRun;
                monRun.RunSpeed = monInform.speed.Value;
                monRun.localPos[0] = pos;
                monCharacter.myPos = pos;
                monOb.pos = pos;
                Quest_GiveGoldWhenDie qggwd = monOb.GetComp<Quest_GiveGoldWhenDie>("Quest_GiveGoldWhenDie");
                ID id = monOb.GetComp<ID>("ID");
                if (qggwd != null && id != null)
                {
                    qggwd.EventIdx = questId;
                    id.id = questId;
                }
                monOb.SetActive(true);
                AddMon(questId, monOb);
            }
            catch (Exception e)
            {
                Debug.LogError("22 " + e);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Ends a quest: plays the clear sound, lowers the count, removes the quest's group from
    /// curEventObjDic and kills members that are still active. Rewards and shutdownEventAction run
    /// only on a clear, and jewel pays nothing here. Returns the other result object than last
    /// time, so the first call gives index 1.
    /// </summary>
    public ObjBase ShutDownQuest(bool isClear, DisplayQuestItem dqi)
    {
        EmptySingleton<p_InSoundManager>.Instance.PlaySE(PlayManager.Instance.missionClearSE, Location.all);

        if (_curQuestCount == null)
            _curQuestCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
        if (_curQuestCount.Value > 0)
            --_curQuestCount.Value;

        List<ObjBase> curEvent;
        if (curEventObjDic.TryGetValue(dqi.questInform.questId.Value, out curEvent))
        {
            curEventObjDic.Remove(dqi.questInform.questId.Value);
            for(int i = 0; i < curEvent.Count; ++i)
            {
                ObjBase curOb = curEvent[i];
                Character curCharac = curOb.GetComp<Character>("Character");
                if(curCharac.isActive && curCharac.hp != null)
                    curCharac.hp.Die(null);
            }
        }
        
        if (isClear)
        {
            switch (dqi.questInform.rewardType)
            {
                case RewardsType.soul:
                    {
                        PlayManager.Instance.AddSoul(dqi.questInform.rewardCount.Value);
                        break;
                    }
                case RewardsType.darkSoul:
                    {
                        PlayManager.Instance.AddDarkSoul(dqi.questInform.rewardCount.Value);
                        break;
                    }
                case RewardsType.jewel:
                    {
                        break;
                    }
            }
            if (shutdownEventAction != null)
                shutdownEventAction(isClear, dqi);
        }

        _missionResultObjP = _missionResultObjP == 0 ? 1 : 0;
        return _missionResultObjs[_missionResultObjP];
    }

    /// <summary>
    /// Appends to the quest's list, or creates the list with this object as its first entry.
    /// </summary>
    public void AddMon(int idx, ObjBase monOb)
    {
        List<ObjBase> temp;
        if (curEventObjDic.TryGetValue(idx, out temp))
        {
            curEventObjDic[idx].Add(monOb);
        }
        else
        {
            curEventObjDic.Add(idx, new List<ObjBase>(new ObjBase[] { monOb }));
        }
    }

    /// <summary>
    /// Base counts are 10 for 398, 250 plus 30 per stage level for 399, and 1 otherwise, less the
    /// rounded reducQueSucsCdtPer share. For example, 10 with 0.25 gives 10 - RoundToInt(2.5) = 8,
    /// since Mathf.RoundToInt rounds halves to even.
    /// </summary>
    public int GetQuestKillCount(int type)
    {
        int rVal;
        switch (type)
        {
            case 398:
                rVal = 10;
                break;
            case 399:
                rVal = 250 + PlayManager.Instance.StageLevel.Value * 30;
                break;
            default:
                rVal = 1;
                break;
        }
        rVal = rVal - Mathf.RoundToInt(rVal * reducQueSucsCdtPer.Value);

        return rVal;
    }
    /// <summary>
    /// Types 398 and 399 get fixed values. Other types get (WaveTimer - FlowTime) * 60 + 40, so
    /// values of 10 and 4 give 400.
    /// </summary>
    public int GetQuestTime(int type)
    {
        switch (type)
        {
            case 398:
                {
                    return 3000;
                }
            case 399:
                {
                    return 3600;
                }
        }
        return (PlayManager.Instance.WaveTimer - PlayManager.Instance.FlowTime) * 60 + 40;
    }

    public bool IsStoryEnd
    {
        get
        {
            return _isStoryEnd;
        }
    }
    /// <summary>
    /// The setter acts only when the value changes.
    /// </summary>
    public bool IsCanJoinStoryZone
    {
        get
        {
            return _isCanJoinStoryZone;
        }
        set
        {
            if (value == _isCanJoinStoryZone)
                return;

            _isCanJoinStoryZone = value;

            // Opening swaps the arrow and shows the opened notice three times. Each call takes the
            // next free slot, since _ShowIndemnify marks its slot busy before StartCoroutine
            // returns.
            if (value)
            {
                PlayManager.Instance.storyzoneArrowSprite.RemakeSprite(false, 0, "arrowZone");
                ShowInformToScreenCenter(null, Localization.Get("@AncientRoomOpened"));
                ShowInformToScreenCenter(null, Localization.Get("@AncientRoomOpened"));
                ShowInformToScreenCenter(null, Localization.Get("@AncientRoomOpened"));
            }
            
            // Closing swaps the arrow, moves the camera to the normal zone and sends each
            // character in the story zone back, clearing its forced target first.
            if (!value)
            {
                PlayManager.Instance.storyzoneArrowSprite.RemakeSprite(false, 0, "arrowZone_D");
                ShowInformToScreenCenter(null, Localization.Get("@AncientRoomClosed"));

                PlayManager.Instance.TranslateCamLocation(Location.normal);
                foreach (Character curC in CharacManager.Instance.characList)
                {
                    if (curC.run.MyLocation == Location.storyZone)
                    {
                        if (curC.GetComponent<EnemyDetector>().CompulsionTarget)
                            curC.GetComponent<EnemyDetector>().SetCompulsionTarget(null);
                        curC.run.CompulsionMov_Story_2_Main();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pops every reward character listed for privateId with the cached notice text. Positions go
    /// round-robin over characPos, shifted up by MapIntervalY: with 4 positions, a count of 5 uses
    /// position 1. Then clears the stone and starts the 43-step wait.
    /// </summary>
    public void GetStoryReward(int privateId)
    {
        if (s_DestroyStoneIndemnify == null)
            s_DestroyStoneIndemnify = Localization.Get("@DestroyStoneIndemnifyText");
        for (int i = 0; i < StageManager.Instance.waveRewardCharacs[privateId].Length; ++i)
        {
            EmptySingleton<p_PlayManager>.Instance.PopCharacter(s_DestroyStoneIndemnify, StageManager.Instance.waveRewardCharacs[privateId][i], StageManager.Instance.characPos[PlayManager.Instance._popCharCount++ % StageManager.Instance.characPos.Length] + Vector2.up * PlayManager.Instance.MapIntervalY, false);
        }

        curStoneCharac = null;
        _isWaitingStory = true;
        _nextStoryCount = 43;
    }

    /// <summary>
    /// Shows up to three text parts as one centered line in the first free slot. If all five slots
    /// are busy, the message is dropped.
    /// </summary>
    public void ShowInformToScreenCenter(string prefix = null, string infix = null, string postfix = null)
    {
        // StartCoroutine fails on an inactive object.
        if (!gameObject.activeInHierarchy)
            return;

        // For English, the prefix and postfix trade places.
        switch (Localization.language)
        {
            case "English":
                {
                    string swapper = prefix;
                    prefix = postfix;
                    postfix = swapper;
                    break;
                }
            default:
                {
                    break;
                }
        }

        for (int i = 0; i < _maxIndemnifyCount; ++i)
        {
            if (_isUsingIndemnify[i])
                continue;

            float preX = 0f;
            if (prefix != null)
            {
                ss_Prefix[i].Text = prefix;
                // A part's width is its maxX times its x scale, divided by 16.
                preX = ss_Prefix[i].maxX * ss_Prefix[i].scale.x * 0.0625f;
                ss_Prefix[i].gameObject.SetActive(true);
            }
            else
            {
                ss_Prefix[i].gameObject.SetActive(false);
            }
            float infX = 0f;
            if (infix != null)
            {
                ss_Infix[i].Text = infix;
                infX = ss_Infix[i].maxX * ss_Infix[i].scale.x * 0.0625f;
                ss_Infix[i].gameObject.SetActive(true);
            }
            else
            {
                ss_Infix[i].gameObject.SetActive(false);
            }
            float postX = 0f;
            if (postfix != null)
            {
                ss_Postfix[i].Text = postfix;
                postX = ss_Postfix[i].maxX * ss_Postfix[i].scale.x * 0.0625f;
                ss_Postfix[i].gameObject.SetActive(true);
            }
            else
            {
                ss_Postfix[i].gameObject.SetActive(false);
            }

            // The parts are centered on x 1000 and laid out left to right: widths of 4, 6 and 0
            // put them at 995, 999 and 1005. Slot 0 sits at y 13, and each later slot sits 3
            // lower, down to 1.
            float totX = preX + infX + postX;
            float randY = 13f - (i * 3f);
            ss_Prefix[i].transform.position = new Vector3(1000f + (-totX * 0.5f), randY, 0f);
            ss_Infix[i].transform.position = new Vector3(1000f + (-totX * 0.5f) + preX, randY, 0f);
            ss_Postfix[i].transform.position = new Vector3(1000f + (-totX * 0.5f) + preX + infX, randY, 0f);

            if (this != null)
                StartCoroutine(_ShowIndemnify(i));
            // Each message uses only one slot.
            break;
        }
    }
    /// <summary>
    /// Marks the slot busy, lifts it 0.03 per fixed step for 100 steps (3 units, the spacing
    /// between slots), holds for 0.5 s, then hides the slot and frees it.
    /// </summary>
    IEnumerator _ShowIndemnify(int pointer)
    {
        _isUsingIndemnify[pointer] = true;
        for (int i = 0; i < 100; ++i)
        {
            ss_Prefix[pointer].transform.position += Vector3.up * 0.03f;
            ss_Infix[pointer].transform.position += Vector3.up * 0.03f;
            ss_Postfix[pointer].transform.position += Vector3.up * 0.03f;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(0.5f);
        ss_Prefix[pointer].gameObject.SetActive(false);
        ss_Infix[pointer].gameObject.SetActive(false);
        ss_Postfix[pointer].gameObject.SetActive(false);
        _isUsingIndemnify[pointer] = false;
    }

    /// <summary>
    /// Returns the component set by the most recent Awake.
    /// </summary>
    public static EventManager Instance
    {
        get
        {
            return _instance;
        }
    }
}
