/*
 * Sets up and spawns the player's characters for the play scene, and holds the stat, colour and
 * price tables that go with them. CharacterAwake fills the character pool through MakeCharacs,
 * loads the localized strings and resets the level arrays. PopCharacter and PopCloneCharacter take
 * an inactive pooled object, choose an id, place it on a free map cell through GetCanMovePosition
 * and PushUsingPos, and in PvP report it to PvpManager. Both refuse to spawn once CharacManager's
 * live list reaches _maxCharacExistCount. ComposeCharacters starts a merge from the chart, and
 * _DeleteMats removes one material character a few frames later.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class PlayManager : ManagerBase
{   
    /// <summary>
    /// Limit value for characters. Nothing in this part of the class reads it.
    /// </summary>
    private const int MAX_CHARAC_COUNT = 90;
    public Grade1Generator grade1Generator;
    public const string s_SortingOrder = "SortingOrder";
    public const string s_CharacName = "charac";
    public const string s_GenEffect = "genEffect";
    public const string s_Clone = "Clone";
    /// <summary>
    /// CharacterAwake fills this with nine fixed character ids.
    /// </summary>
    public List<int> onlyOneList;
    /// <summary>
    /// Name key used with s_Check by the group UI.
    /// </summary>
    private const string s_Max = "s_Max";
    private const string s_Check = "groupCheckIcon";
    #region monster
    [HideInInspector]
    public const string s_MonsterName = "mon";
    public const string s_MonsterBossName = "monBoss";
    [HideInInspector]
    public int[] splitAreaCount;
    public const string s_Character = "Character";
    
    /// <summary>
    /// Starts empty in CharacterAwake, next to onlyOneList.
    /// </summary>
    public List<int> onlyOnePopedList;
    [HideInInspector]
    public CharacterInform[] characterInform;
    //character
    private GameObject[] _showCantMoveArea;

    /// <summary>
    /// CharacterAwake allocates 500 slots, all zero.
    /// </summary>
    protected int[] composeCount;
    /// <summary>
    /// Eight class entries, each reset to 0 in CharacterAwake.
    /// </summary>
    public int[] classLevel;
    /// <summary>
    /// Six grade entries, each reset to 1 in CharacterAwake, not 0.
    /// </summary>
    public int[] gradeLevel;
    /// <summary>
    /// ComposeCharacters sets _touchWaitFrame to 9 and refuses to run while it is above zero. Both
    /// id pointers start at 1 in CharacterAwake.
    /// </summary>
    private int _touchWaitFrame, _characIdPointer, _monIdPointer;
    [HideInInspector]
    public MySecurityInt baseStartMaxCharacExistCount;
    /// <summary>
    /// Live-character cap. PopCharacter and PopCloneCharacter compare
    /// CharacManager.characList.Count against it, and outside PvP MakeCharacs sizes the pool from
    /// it.
    /// </summary>
    private MySecurityInt _maxCharacExistCount;

    [HideInInspector]
    public MySecurityFloat minSoulGambleVal, maxSoulGambleVal;
    public int _popCharCount;

    private const string s_GiveGoldWhenDie = "GiveGoldWhenDie";

    public const float intervalBgDis = 200f;

    private const float _intervalPosX = 0.25f, _intervalPosY = 0.25f;

    /// <summary>
    /// Filled lazily by the first PopCharacter call, so Localization is queried only once.
    /// </summary>
    private string s_FullCharacter;

    public ComposeAction af_ComposeAction;
    [HideInInspector]
    public string s_Received;
    private string s_Lost,
                   s_FailGamble,
                s_ToGamble;
                


    private List<GameObject> _characWordItems;
    public NumberSprite ShowFiveSecondsDamage, ShowOneSecondsDamage;
    private int[] _damageStats;
    private int _damageStatsPointer;


    
	public List<string>[] weaponInformStr;
    public string[] weaponNameStr;
    /// <summary>
    /// Maps a compose entry to its success count.
    /// </summary>
    private Dictionary<int, int> _composeSuccessList;
    #endregion monster

    #region artifactsLayout
    [HideInInspector]
    public GameObject artifactsBg;
    #endregion artifactsLayout

    #region peak
    private GameObject[] _showPeak;
    #endregion peak

    #region group

    private GameObject[] _viewGroupButton;
    private GameObject[] _groupCharacIcons;
    private GameObject _showGroupGoal;
    private List<Character>[] _belongToGroupList;
    /// <summary>
    /// MAX_GROUP is the number of groups. _selectedGroupPlusOne keeps 0 free to mean that no group
    /// is selected.
    /// </summary>
    private int MAX_GROUP, _selectedGroupPlusOne;
    private bool _isGroupSelected, _isShowingGroupCharacs;

    #endregion group

    #region wave
    #region monster
    private MySecurityInt _monCount;

    [HideInInspector]
    public GameObject warning_BossObj;
    [HideInInspector]
    public GameObject warning_QuestObj;

    protected int _eventObjCount;

    [HideInInspector]
    public MySecurityInt monKillCount, bossKillCount;
    private int _timerStatus;

    public List<int> bossWave;
    protected MySecurityInt _maxMonCount;
    private LScaleAnimation _countAni, _maxCountAni;

    private int _timerFrame, _bossStagePointer, _waveTimer;
    private bool _isPoppingMonsters, _isPoppingBoss, _isHavingDragons;
    private float _questPercent;
    [HideInInspector]
    public float dragonPercent;
    private GameObject _showNextWave;
    private GameObject[] _monPortals;
    private GameObject _bossPortal;

    public Vector2[] waveMonSkillVec;
    public Character bossCharac;
    private MyRan monBossRan, monmyRan;
    
    public const string s_DieParticle = "dieParticle";
    

    #endregion monster

    private bool _isBossAnimation;
    private int _bossAniCount, _aniCount, _genCount;
    private int _tempBossPosIdx, _tempMonRunTotDistance;

    protected bool _isDangerous;

    [HideInInspector]
    public bool isEasterEggTimeStopping;
    #endregion wave

    #region gps

    #region location
    /// <summary>
    /// Screen aspect ratio and its inverse, 16:9 and 9:16.
    /// </summary>
    const float _aspectRatio = 16 / 9f, _aspectRatio_Reverse = 9 / 16f;
    const float _mapY = 51.75f;
    #endregion location

    #region characGPSm

    [HideInInspector]
    public int[][][] usingPos;
    private int[] _usingPosWidth, _usingPosHeight;
    public Rect[] mapLimitRect;

    [HideInInspector]
    public Vector2 Main_2_Story_Pos, Story_2_Main_Pos, Main_2_Inven_Pos, Inven_2_Main_Pos
                    , PvpMain_2_PvpStory_Pos, PvpStory_2_PvpMain_Pos, PvpMain_2_PvpInven_Pos, PvpInven_2_PvpMain_Pos;

    public Vector2[] portalPoses;
    [HideInInspector]
    public int characFloor;
    [HideInInspector]
    public int thema;
    private float _mapIntervalY;
#endregion characGPS
    #endregion gps

    private GameObject _showLight1, _showLight2;

    #region NormalZone

    [HideInInspector]
    public Vector2 gamblerPos;
    protected Vector2 _classUpgraderPos, _gradeUpgraderPos;

    #endregion NormalZone

    #region StoryZone

    public UICharacterSprite storyzoneArrowSprite;

    #endregion StoryZone

    #region InventoryZone

    #endregion InventoryZone

    #region ItemZone

    #endregion ItemZone

    #region TestZone

    #endregion TestZone

	[HideInInspector]
	public MainBG mainBgComp;

    private int _posPointer;

    #region panel

    #endregion panel

    #region skipable

    [HideInInspector]
    public bool isHpOff;
    [HideInInspector]
    public bool isDamageOn;
    [HideInInspector]
    public bool isEtcOff;
    [HideInInspector]
    public bool isAutoSkip;
    [HideInInspector]
    public bool isAuto;
    private bool _isNoSkip;

    #endregion skipable

    #region buff

    [HideInInspector]
    public string[] s_BufParticles;
    public const string buffPrefabPath = "Play/Particles/BufParticles/Prefabs/";
    [HideInInspector]
    public int MAX_BUFF_TYPE_COUNT = 12;
    #endregion buff

    #region sound

    #region BGM

    public AudioSource audio_BG;
    public AudioSource audio_SE;

    private AudioClip bgm;
    private AudioClip bgmBoss;
    #endregion BGM

    #region SE

    public AudioClip missionClearSE;
    public AudioClip missionFailSE;
    public AudioClip percentSuccessSE;
    public AudioClip percentFailSE;
    public AudioClip genSE;
    public AudioClip composeSE;
    public AudioClip getRewardsSE;
    public AudioClip scoreSE;
    public AudioClip clickSE;
    public AudioClip bossSE;
    public AudioClip dieSE;

    private AudioClip[] beHitSEs;

    private int _soundingCount;

    #endregion SE
    private Dictionary<string, SoundData> _audioCipDataDic;

    #endregion sound
    protected MyRan myRan;

    #region uisetting

    #region postion

    #endregion position

    #region text

    #endregion text

    #region animation

    #endregion animation
    #endregion uisetting
    public static PlayManager _instance;
    public GameObject showLoading;
    public MySecurityInt stageId;
    public IngameStageType stageType;
    public bool isCheckTileStage, isGoingToLobby;
    public System.Action<Character, int>                ac_cp_monBonus;
    public System.Action<Character>                     ac_cp_monDieBonus, ac_cp_bossKillBonus, 
                                                        ac_cp_FirstStartBonus, ac_cp_characBonus;
    public MySecurityFloat item_shootObjAccelPercent;
    public System.Func<Character, bool, bool>           fc_np_characSellBonus;
    public System.Action<Character, int>                ac_np_ComposeBonus;
    public System.Action<Character>                     ac_np_TouchCharacAction;
    public ReleaseCharacAction                          cb_ReleaseCharacAction;
    public System.Action<int>                           ac_np_BossAttackAction, ac_np_waveFinishBonus, 
                                                        ac_np_startBonus, ac_np_GameOverBonus,
                                                        ac_np_MovSceneBonus, ac_np_MonCountUpdate, 
                                                        ac_np_ShowSkipAction;
    public System.Action<int, int>                      ac_np_waveBonus,  ac_np_TryGamble;
    public System.Func<int, int, int>                   ac_np_SoulGamble;

    [HideInInspector]
    public MySecurityFloat[] item_gameEndBonusPercent;

    [HideInInspector]
    public MySecurityFloat item_genLackOfUnitPercent;

    [HideInInspector]
    public float item_receiveJewelPercentWhenFailGamble
               , item_soulBonusPercent, item_reduceClassUpgradePricePercent, item_reduceNeedManaPercent,
               item_bossAddDamagePercent, item_reduceStoneDefPercent;
    [HideInInspector]
    public int  item_attributeBonusPercent_T, item_gambleBonusPercent, item_manaRegenBonusForTenSeconds, item_soulDoubleBonusPercent, 
                item_manaMax, item_weaponBasePowerUp, item_bonusQuestRewardPercent;

    public System.Action<int>           awakeAction;
    public System.Action                loadCompAction;
    [HideInInspector]
    public float receiveJewelPercentWhenSell;
    /// <summary>
    /// Up to 10 characters per group. INTERVAL_BOSS is 10.
    /// </summary>
    private int MAX_GROUP_CHARAC = 10, INTERVAL_BOSS = 10;

    [HideInInspector]
    public int                  bufPIdPointer;

    public UIEventReceiver      uiEventReceiver;

    public ButtonClickAction    buttonClickAction;
    public GameClearAction      gameClearAction;

    #region UICanvases

    #region firstpad

    [HideInInspector]
    public GameObject           stopUI;

    [HideInInspector]
    public ShowStatus           statusUI;

    [HideInInspector]
    public CharacterUI          characUI;

    [HideInInspector]
    public MonsterUI            monUI;

    #endregion firstpad
    #endregion UICanvases

    #region playcontrol

    #region PlayingData
    #endregion PlayingData

   
    public Camera MainCam, ComposeChartUICam, ComposeChartUIBGCam, UICam;

    [HideInInspector]
    public Camera curCam;

    [HideInInspector]
    public PlayUI playUI;
    
    [HideInInspector]
    public NumberSprite ShowCharCount,
                        ShowCharMaxCount,

                        ShowSoul,
                        ShowDarkSoul;

    #region skill
    [HideInInspector]
    public ArtifactSkillBase[] artifactSkillBases;
    [HideInInspector]
    public GameObject[] artifacts;
    [HideInInspector]
    public ShowSkillInform showSkillInform;
    public ShowTarget showTarget;
    private ShowRange _showRange;
    private GameObject _showGoal, _showTargetComplete;
    public ObjBase showLevelUpOb;
    [HideInInspector]
    public GameObject weaponInformObj;
    private ParticleSprite _showGoalAni;
    #endregion skill

    #region numberString
    #endregion numberString

    #region skip
    #endregion skip

    #region damagenumber popanimation

    private const string s_DamageNumberAnimation = "DamageNumberAnimation";

    [HideInInspector]
    private ObjBase[]           _damageNumberObs;

    private int                 _damageNumberPointer,
                                _max_damageNumber = 20;
    #endregion damagenumber popanimation

    [HideInInspector]
    public Transform gamblerTf, gradeUpgraderTf;

    private GameObject _fastForwardButton;

    /// <summary>
    /// Speed index starts at 1, with 2 as the highest.
    /// </summary>
    private int _curSpeedId = 1, _maxSpeedId = 2;

    protected float _curTimeScale = 1f;

    private const string s_Teleport = "teleportEffect";

    [HideInInspector]
    public Character focusingCharac;

    [HideInInspector]
    public bool isTutorialing, isPauseMonsterTimer;

    protected List<int[]> _curClearRewards;

    private MySecurityInt _stageLevel;

    [HideInInspector]
    public bool isGameStart, isFixGrade1GenPercent;

    #region NormalMode
    private const string s_Player = "Player", s_Monster = "Monster", s_EventMonster = "EventMonster", s_StoryZone = "StoryZone", s_InventoryZone = "InventoryZone", s_NormalZone = "NormalZone";

    protected MySecurityInt _selectedDifficult;
    protected MySecurityInt _shopStartIdx, _shopEndIdx;
    protected string _parityVal;
    private List<Character> _shops;

    #region range

    private float _normalMaxSize, _storyMaxSize, _inventoryMaxSize, _playMaxSize, _playMinSize, _afterMaxSize;
    private Vector3 _preStoryCamPos;

    private Location _location;
    #endregion range
    #endregion NormalMode

    #region StoryMode

    #endregion

    #region dataDisplay
    private MySecurityInt _soul, _darkSoul;
    #endregion dataDisplay
    #endregion playcontrol

    #region fieldcamera

    #endregion fieldcamera

    #region touch&dragging

    #region test
    private MySecurityInt _useSoul, _useDarkSoul, _getSoul, _getDarkSoul;

    private float _cosAngle, _sinAngle, _rightSubCos, _rightSubSin, _intervalXRotate, _inverseIntervalXRotate;

    public const string s_Ornament = "Ornament";
    public const string s_JewelParticle = "jewel";
    public const string s_CoinParticle = "coin";
    private bool _isFirstDirectionStarted, _isFairGame;

    protected int _startCharacPopCount;

    private Collider2D _tempCollider;
    private Transform _clickedTf;
    private Transform[] _clickedTfs;

    private Vector3 _touchStartWPos, _touchLastPos, _draggingLastPos;
    private Vector2 _camMoveVec;
    #endregion test
    private bool _isTouchedCharac, _isClickingCharac, _isDraggingCharac, _isTouchingScreen, _isDraggedScreen, _isTwoTouching;
    private float _twoTouchStartDis;
    #endregion touch&dragging

    #region ScoreAndTarget

    private MySecurityInt _flowTime;
    private int _poppedMonsterCount;
    #endregion ScoreAndTarget

    #region actionTest

    private Character _tempTargetingCharac;

    private Vector3 _touchPos, _touchWPos, _touchCCUiPos, _touchCCUiBgPos, _touchUiWPos, _canMoveWPos;
    
    private bool _isClicked;
    public bool isBlockMove;

    protected bool _isGameEnd, _isClear;

    public GameObject gameOverObj;
    #endregion actionTest

    #region timer
    public float pauseTimeVal;
    [HideInInspector]
    public float timeAmount;
    public int timeCount;
    #endregion timer

    #region analytics
    #endregion analytics

    #region spotlight

    private SpotLightImage _spotLight;

    #endregion spotlight

    #region character

    /// <summary>
    /// Runs once at scene start. It resets the id pointers and level arrays, loads the strings,
    /// builds the character pool, then fills CharacManager.characArr by each character's
    /// privateIdx. Finally it preloads the spawn effect that ShowGenEffect pops.
    /// </summary>
    private void CharacterAwake()
    {
        _monIdPointer = 1;
        _characIdPointer = 1;
        // Nine fixed ids, listed from highest to lowest.
        onlyOneList = new List<int>(new int[] { 386, 385, 384, 383, 382, 381, 380, 379, 378 });
        s_Received = Localization.Get("@InGameReceiveCharac");
        s_Lost = Localization.Get("@InGameLostCharac");
        s_FailGamble = Localization.Get("@InGameFailGamble");
        s_ToGamble = Localization.Get("@InGameToGamble");
        onlyOnePopedList = new List<int>();
        minSoulGambleVal = new MySecurityFloat(4.25f);
        maxSoulGambleVal = new MySecurityFloat(6.25f);
        baseStartMaxCharacExistCount = new MySecurityInt(50, MySecurity.MySecurityType.maxCharacCount);
        // Indexed by character id, so ids of 500 or more fall outside this array.
        composeCount = new int[500];

        classLevel = new int[8];
        for (int i = 0; i < classLevel.Length; i++)
            classLevel[i] = 0;

        gradeLevel = new int[6];
        for (int i = 0; i < gradeLevel.Length; i++)
            gradeLevel[i] = 1;

        // Adds the base cap before MakeCharacs runs below, because MakeCharacs reads
        // _maxCharacExistCount to decide how many objects to pool.
        MaxCharacExistCount += baseStartMaxCharacExistCount.Value;

        // Every pooled character is stored in characArr under its privateIdx, so each can be
        // looked up by that index later.
        List<Character> characs = Instance.MakeCharacs(false, transform);
        for (int i = 0; i < characs.Count; i++)
        {
            Character charac = characs[i];
            CharacManager.Instance.characArr[charac.privateIdx] = charac;
        }

        characterInform = GameManager.Instance.characterInform;

        // Five instances of the spawn effect are made up front, so that ShowGenEffect can usually
        // pop one instead of getting null.
        for (int i = 0; i < 5; i++)
            BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Play/Particles/genEffect") as GameObject, 9999);
    }

    /// <summary>
    /// Creates a fixed number of character objects through the object pool and parents each one to
    /// parentTf. isPvp only picks the prefab: "charac" or "charac_Pvp". The count comes from
    /// DefineManager.IsPvp: 80 in PvP, otherwise the cap plus 5. For example, a cap of 50 gives 55
    /// objects.
    /// </summary>
    public List<Character> MakeCharacs(bool isPvp, Transform parentTf)
    {
        List<Character> characs = new List<Character>();
        string prefabName = s_CharacName;
        if (isPvp)
            prefabName += "_Pvp";

        int count = DefineManager.IsPvp ? 80 : _maxCharacExistCount.Value + 5;
        for (int i = 0; i < count; i++)
        {
            ObjBase ob = BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Characs/Prefabs/" + prefabName) as GameObject, 9999);
            ob.tf.parent = parentTf;
            characs.Add(ob.GetComponent<Character>());
        }
        return characs;
    }

    /// <summary>
    /// Spawns one character. It returns null, without changing anything, when the live cap is
    /// reached (an alert is shown in that case) or when no inactive pooled object is left. idx
    /// chooses how the id is picked. When isDirect is false, the returned object is still inactive:
    /// the coroutine activates it about 0.67 seconds later.
    /// </summary>
    public ObjBase PopCharacter(string informStr, int idx, Vector3 pos, bool isDirect = false)
    {
        if (s_FullCharacter == null)
            s_FullCharacter = Localization.Get("@AlertFullOfCharac");

        // Same cap check as PopCloneCharacter, but this one also shows the full-of-characters
        // alert.
        if (CharacManager.Instance.characList.Count >= _maxCharacExistCount.Value)
        {
            EventManager.Instance.ShowInformToScreenCenter(null, s_FullCharacter, null);
            return null;
        }

        ObjBase ob = BaseObjPoolManager.NoActivePop(s_CharacName);
        if (ob == null)
            return null;

        int characId;
        // idx 1 uses the grade-1 generator. idx 2 to 6 pick a random id of that grade from myRan.
        // Any other value is a direct id offset by 100 and clamped at 0. For example, 150 gives id
        // 50, while 7 gives -93, which becomes 0.
        switch (idx)
        {
            case 1:
                characId = grade1Generator.GetCharacId(isFixGrade1GenPercent, item_genLackOfUnitPercent);
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                characId = GetRandomCharacId(myRan, idx);
                break;
            default:
                characId = idx - 100;
                if (characId < 0)
                    characId = 0;
                break;
        }

        // On abyss stages, id 408 is always replaced by 409.
        if (characId == 408 && stageType == IngameStageType.abyss)
            characId = 409;

        Character charac = ob.GetComp<Character>(s_Character);
        // Every spawn starts in the normal location. The delayed path overwrites this with the
        // location computed from pos.
        charac.run.MyLocation = Location.normal;

        if (!isDirect)
        {
            // StartCoroutine needs an active object. If this manager is inactive, the character is
            // never activated, but the word is still shown.
            if (this != null && gameObject.activeSelf)
                StartCoroutine(_PopCharacter(charac, characId, pos));
            ShowCharacWord(characId);
        }
        else
        {
            // Immediate placement finds a free cell near pos and sets the sorting order from the y
            // position. For example, y = 1.26 gives RoundToInt(-12.6) = -13, so lower characters
            // draw on top.
            Vector3 targetPos = GetCanMovePosition(charac.run.MyLocation, pos, Vector2.up * 10f, false);
            charac.myAnimation.SortingOrder = Mathf.RoundToInt(-targetPos.y * 10f);
            // The sorting order is set both before and after ReInitStat and activation, so the
            // value that stays is the one applied at the end.
            charac.ReInitStat(characId, characterInform[characId], isDirect, false);
            charac.run.TargetPos = targetPos;
            ob.go.SetActive(true);
            charac.myPos = targetPos;
            EmptySingleton<p_TfManager>.Instance.Pos(ob.tf, targetPos);
            // Marks the chosen cell as used, so the next spawn picks another one.
            PushUsingPos(charac.run.MyLocation, targetPos, 1);
            charac.myAnimation.SortingOrder = Mathf.RoundToInt(-targetPos.y * 10f);
            // In PvP, the opponent receives the pool index, character id, location and cell index.
            if (DefineManager.IsPvp)
                Singleton<PvpManager>.Instance.SendPopCharac(charac.privateIdx, charac.id, charac.run.MyLocation, GetIdxFromPos(charac.run.MyLocation, targetPos));
        }

        // When informStr is given, a centered message shows the name in the colour of the
        // character's grade, followed by s_Received.
        if (informStr != null)
        {
            StringBuilder sb = new StringBuilder();
            sb = Color2WordColorStr(sb, GameManager.Instance.GetCharacGradeOneColor(characId));
            sb.Append(GameManager.Instance.GetCharacName(characId));
            EventManager.Instance.ShowInformToScreenCenter(informStr, sb.ToString(), s_Received);
        }
        return ob;
    }

    /// <summary>
    /// Spawns a temporary copy of characId at targetPos, for the timer length given in timerFrame.
    /// Unlike PopCharacter, a full cap returns null with no alert. The Clone type flag is what lets
    /// _DeleteMats skip clones when it looks for compose materials.
    /// </summary>
    public Clone PopCloneCharacter(int characId, Vector2 targetPos, int timerFrame, bool isNoChangeColor = false)
    {
        if (CharacManager.Instance.characList.Count >= _maxCharacExistCount.Value)
            return null;

        ObjBase ob = BaseObjPoolManager.NoActivePop(s_CharacName);
        if (ob == null)
            return null;

        CharacterInform inform = Instance.characterInform[characId];
        Character charac = ob.GetComp<Character>(s_Character);
        charac.AddCharacType(Character.CharacType.Clone);

        // A new Clone component is added to the pooled object on each call.
        Clone clone = ob.go.AddComponent<Clone>();
        clone.Set(timerFrame, isNoChangeColor);
        charac.ReInitStat(characId, inform, true, false);

        Run run = charac.run;
        // The location comes from targetPos itself, and a zero offset is passed when looking for a
        // free cell.
        run.MyLocation = GetLocation(targetPos);
        run.TargetPos = Instance.GetCanMovePosition(run.MyLocation, targetPos, Vector2.zero, false);
        charac.myPos = run.TargetPos;

        // The effect plays at once, because a clone has no delayed arrival like _PopCharacter.
        Instance.ShowGenEffect(s_GenEffect, characId, charac.myPos);
        EmptySingleton<p_TfManager>.Instance.Pos(ob.tf, charac.myPos);
        ob.go.SetActive(true);
        // Sorting is updated after the object is positioned and activated, so it uses the final
        // position.
        run.UpdateSortingOrder();
        Instance.PushUsingPos(run.MyLocation, charac.myPos, 1);

        if (DefineManager.IsPvp)
            Singleton<PvpManager>.Instance.SendPopCharac(charac.privateIdx, charac.id, charac.run.MyLocation, GetIdxFromPos(charac.run.MyLocation, charac.myPos));

        return clone;
    }

    /// <summary>
    /// Pops a pooled effect by name and scales it up by 5% per grade above 1. Grade 1 gives scale
    /// 1.0 and grade 6 gives 1.25. If the pool returns null, nothing happens.
    /// </summary>
    public void ShowGenEffect(string genEffName, int characId, Vector3 pos)
    {
        ObjBase ob = BaseObjPoolManager.Pop(genEffName, null);
        if (ob != null)
        {
            ob.pos = pos;
            ob.scale = Vector3.one * (1f + (GameManager.Instance.GetCharacGrade(characId) - 1) * 0.05f);
            ob.angle = Vector3.zero;
        }
    }

    /// <summary>
    /// Delayed half of PopCharacter. It reserves the target cell and plays the effect at once, then
    /// waits, then applies stats, position and activation. Reserving the cell before the wait stops
    /// another spawn during the delay from taking the same spot. Each phase has its own try/catch,
    /// so a failure in one is logged and the coroutine goes on.
    /// </summary>
    private IEnumerator _PopCharacter(Character charac, int characId, Vector3 pos)
    {
        Location resultLocation = Instance.GetLocation(pos);
        // Searches upward with a large offset for a free cell, far wider than the 10 used for
        // immediate placement.
        Vector3 targetPos = GetCanMovePosition(resultLocation, pos, Vector2.up * 3000f, false);

        try
        {
            PushUsingPos(resultLocation, targetPos, 1);
            ShowGenEffect(s_GenEffect, characId, targetPos);
            // The compose panel is refreshed through the main-thread queue, and only while both
            // the status UI and the character UI are showing.
            if (statusUI.isActive && characUI.isActive)
                EmptySingleton<p_PlayManager>.Instance.CallToMainThread(characUI.UpdateCompose);
        }
        catch (Exception ex)
        {
            Debug.LogError("11 characId=" + characId + ", " + ex);
        }

        // WaitForSeconds uses scaled time, so fast-forward shortens this delay and a time scale of
        // 0 holds it.
        yield return new WaitForSeconds(0.6666666f);

        try
        {
            PlayGenSound();
            charac.myPos = targetPos;
            // Stats are set before the location, target and sorting order, and the object is shown
            // only after all of these.
            charac.ReInitStat(characId, characterInform[characId], true, false);
            charac.run.MyLocation = resultLocation;
            charac.run.TargetPos = targetPos;
            charac.myAnimation.SortingOrder = Mathf.RoundToInt(-targetPos.y * 10f);
            EmptySingleton<p_TfManager>.Instance.Pos(charac.tf, targetPos);
            charac.go.SetActive(true);
        }
        catch (Exception ex)
        {
            Debug.LogError("22 characId=" + characId + ", " + ex);
        }

        // The PvP message sits outside the try blocks, so it is sent even if an earlier step
        // threw.
        if (DefineManager.IsPvp)
            Singleton<PvpManager>.Instance.SendPopCharac(charac.privateIdx, charac.id, charac.run.MyLocation, GetIdxFromPos(charac.run.MyLocation, targetPos));
    }

    /// <summary>
    /// Maps class types 0 to 5 to fixed colours. Any other value gives pure blue.
    /// </summary>
    public Color GetClassTypeColor(int classType)
    {
        switch (classType)
        {
            case 0: return new Color(1f, 0.231f, 0.231f);
            case 1: return new Color(1f, 0.596f, 0.325f, 1f);
            case 2: return new Color(0.803f, 0.552f, 0.874f, 1f);
            case 3: return new Color(0.411f, 0.819f, 0.972f, 1f);
            case 4: return new Color(1f, 0.956f, 0.447f, 1f);
            case 5: return new Color(0.768f, 0.811f, 0.203f, 1f);
            default: return new Color(0f, 0f, 1f, 1f);
        }
    }

    /// <summary>
    /// Attack-power ceiling by grade. Grades 0 to 5 rise from 10 to 50000, and any other grade,
    /// including negative ones, gives 100000.
    /// </summary>
    public int GetMaxAtkPower(int grade)
    {
        switch (grade)
        {
            case 0: return 10;
            case 1: return 200;
            case 2: return 1000;
            case 3: return 4000;
            case 4: return 16000;
            case 5: return 50000;
            default: return 100000;
        }
    }

    /// <summary>
    /// Attack-interval ceiling in frames. It falls as grade rises, from 20 at grade 0 to 10 at
    /// grade 5, with 8 for any other grade. A lower value means faster attacks.
    /// </summary>
    public int GetMaxAtkRateFrame(int grade)
    {
        switch (grade)
        {
            case 0: return 20;
            case 1: return 17;
            case 2: return 14;
            case 3: return 12;
            case 4: return 11;
            case 5: return 10;
            default: return 8;
        }
    }

    /// <summary>
    /// Attack-range ceiling by class type. Class 5 gives 90, while any unlisted type gives 80.
    /// </summary>
    public int GetMaxAtkRange(int classType)
    {
        switch (classType)
        {
            case 0: return 25;
            case 1: return 35;
            case 2: return 50;
            case 3: return 60;
            case 4: return 70;
            case 5: return 90;
            default: return 80;
        }
    }

    /// <summary>
    /// Price by grade for grades 1 to 6. level has no effect, and grade 0, negative grades or
    /// grades above 6 cost 0.
    /// </summary>
    public int GetCharacPrice(int grade, int level)
    {
        int price = 0;
        switch (grade)
        {
            case 1: price = 50; break;
            case 2: price = 100; break;
            case 3: price = 500; break;
            case 4: price = 1600; break;
            case 5: price = 5000; break;
            case 6: price = 20000; break;
        }
        return price;
    }

    /// <summary>
    /// Starts a compose with recipe idx for the focused character. It returns false when nothing is
    /// focused, the recipe isn't available, the wait is still running or control is blocked. It
    /// returns true once the work is handed to ComposeCharacter.
    /// </summary>
    public bool ComposeCharacters(int idx)
    {
        if (focusingCharac == null || !focusingCharac.IsCanCompose[idx] || _touchWaitFrame > 0 || focusingCharac.IsBlockControl)
            return false;

        // The wait is set before the recipe lookup, so a call that finds no materials also blocks
        // further touches for 9 frames.
        _touchWaitFrame = 9;
        int characId = focusingCharac.id;
        // The recipe is read as composeChart[character id][recipe index].
        int[] mats = ComposeChartManager.Instance.composeChart[characId][idx];
        if (mats == null)
            return false;

        ComposeCharacter(focusingCharac, characId, mats, idx);
        return true;
    }

    /// <summary>
    /// Removes one material of matId. It takes the first character in characList with that id that
    /// is not charac itself and not a clone. It drops that character from CharacManager's list at
    /// once, so later lookups and the cap count no longer see it, then waits 2 × (idx + 1) frames
    /// before selling it. For example, idx 2 waits 6 frames. This staggers removals when the index
    /// differs per material. If no match is found, nothing happens.
    /// </summary>
    private IEnumerator _DeleteMats(List<Character> characList, Character charac, int matId, int idx)
    {
        Character targetCharac = null;
        for (int i = 0; i < characList.Count; i++)
        {
            if (characList[i].id == matId && characList[i] != charac && !characList[i].IsContain(Character.CharacType.Clone))
            {
                targetCharac = characList[i];
                break;
            }
        }

        if (targetCharac != null)
        {
            CharacManager.Instance.characList.Remove(targetCharac);
            // Two yields per loop pass, so the delay grows by two frames for each step of idx.
            for (int i = 0; i < idx + 1; i++)
            {
                yield return null;
                yield return null;
            }
            // Sell runs only after the delay, so the character stays in the scene for those frames
            // even though it has already left the list.
            targetCharac.Sell(true);
        }
    }

    #endregion character

}
