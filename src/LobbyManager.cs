/*
 * Runs the lobby scene. Awake builds the nineteen lobby screens, hides the popup windows and
 * starts loading the atlases. Update then runs a small state machine that calls Leave, Enter and
 * Update on whichever screen EnterStage last asked for. Start runs the server entry sequence, then
 * drains a queue of pending popups one at a time through ConfirmAll, and each popup calls
 * ConfirmAll again when it closes. The back key goes through PopStage, which first clicks the top
 * of exitStack and otherwise walks back along the screen history. The remaining members are shared
 * helpers for checking and spending resources, formatting numbers and times, level curves,
 * long-press detection and info tooltips.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using TaldaNix;

/// <summary>
/// Awake stores each new instance in the static field, so the lobby screens and windows reach this
/// component through the Instance property.
/// </summary>
public class LobbyManager : MonoBehaviour {
    public Transform rootTf;
    public Camera[] normalCams;
    public Camera[] directCams;
    public RewardInformItem rewardInformItem;
    public RewardInformItem specialInformItem;
    public UIAtlas commonAtlas;
    public UIAtlas lobbyAtlas;
    public UIAtlas artifactAtlas;
    public UIAtlas inventoryAtlas;
    public UserRankUpWindow userRankUpWindow;
    public UserTierUpWindow userTierUpWindow;
    public OpenedStageWindow openedStageWindow;
    public ExtractionWindow exctractionWindow;
    public AbyssWindow scene_Abyss;
    public AbillityWindow scene_Abillity;
    public ArtifactWindow scene_Artifact;
    public ClimbTopWindow scene_ClimbTop;
    public MainWindow scene_Main;
    public CharacWindow scene_Charac;
    public GoddessWindow scene_Goddess;
    public WeaponWindow scene_Weapon;
    public WorldMapWindow scene_WorldMap;
    public PostWindow scene_Post;
    public SkillPointWindow scene_SkillPoint;
    public ShopWindow scene_Shop;
    public StageWindow scene_StageInform;
    public SelectStageWindow scene_SelectStage;
    public SelectChallengeWindow scene_SelectChallenge;
    public DefaultWindow defaultWindow;
    public GuerrillaShopWindow scene_GuerrillaShop;
    public GoddessGetWindow goddessGetWindow;
    public SpecialDungeonWindow scene_SpecialDungeon;
    public AchievementWindow scene_Achievement;

    public GameObject savedDataWindow;
    public GameObject optionWindowObj;
    public GameObject buyResultBgObj;
    [HideInInspector]public StageItem[] stageItems;

    public GameObject newPostIcon;
    public GameObject PopUpObj;
    public GameObject postPanel;
    public GameObject postList;
    public UILabel newPostCount;
    public UIGrid postGrid;
    public GameObject characInformWindow;
    public GameObject artifactInformWindow;
    public GameObject levelUpResultWindow;
    public ConfirmWindow confirmWindow;
    public ImgNoticeWindow imgNoticeWindow;
    /// <summary>
    /// levelUpAction receives the new user level from UserLevelUp, and getCharacAction receives the
    /// character index when ConfirmAll shows a newly gained character.
    /// </summary>
    public System.Action<int> levelUpAction;
    public System.Action<int> getCharacAction;

    /// <summary>
    /// Set by Awake; if it is null when Instance is read, Instance fills it with a scene search.
    /// </summary>
    static LobbyManager _instance;

    /// <summary>
    /// One slot per lobby screen. The number passed to EnterStage selects the slot and is also cast
    /// to StageType for the title in defaultWindow, so both numberings must agree. The slots stay
    /// null outside the Lobby scene.
    /// </summary>
    LobbyStage[] _stage = new LobbyStage[19];
    /// <summary>
    /// _stageState is the screen currently running. _stageNewState is the screen requested by
    /// EnterStage, and Update switches to it. _isStageEnter starts true so the first Update calls
    /// Enter on screen 0.
    /// </summary>
    int _stageState = 0;
    int _stageNewState = 0;
    bool _isStageEnter = true;
    /// <summary>
    /// History of screens left through EnterStage with isPush. PopStage pops it to go back, and
    /// when it is empty the back key asks to quit instead.
    /// </summary>
    Stack<int> _stageStack;

    /// <summary>
    /// Triggers that the back key clicks before any screen change. PopStage only peeks at the top
    /// entry and never removes it itself.
    /// </summary>
    public Stack<UIEventTrigger> exitStack;

    /// <summary>
    /// While true, ConfirmAll shows none of the queued popups and Start waits before its saved-data
    /// and popup steps. It is set around tutorial prefabs and intro dialogs.
    /// </summary>
    bool _isPauseConfirm = false;
    /// <summary>
    /// Set only after a press coroutine survives its full 40 frames, so tap handlers can read
    /// IsLongTouched to tell a long press from a tap.
    /// </summary>
    bool _isLongTouched;
    Coroutine _pressArtifactCor, _pressWeaponCor;
    bool _isBlockPopupWindow = false;
    /// <summary>
    /// When set, ConfirmAll removes queued popups without showing them. ConfirmAll clears this flag
    /// and the block flag once the queue is empty or paused.
    /// </summary>
    bool _isDeletePopupWindow = false;
    SpotLightImage _spotLight;

    #region MonoBehaviour

    /// <summary>
    /// Returns at once in the Title scene. Any other scene gets the stacks, the hidden confirm
    /// windows and atlas loading. Only the Lobby scene goes on to build the screens and the
    /// windows.
    /// </summary>
    void Awake() {
        _instance = this;

        // 경우의 수 = 1. 타이틀 씬에서 로비로 돌아올 경우(X), 2. 인게임 씬에서 나갔을 경우(O) -> 결과적으로 인게임 씬일 때만 정리해주면 됨.
        if (TaldaNixManager.IsScene("Title"))
            return;

        // The chart manager is created as a new GameObject only when the Lobby scene loads.
        if (TaldaNixManager.IsScene("Lobby"))
            new GameObject("ComposeChartManager").AddComponent<ComposeChartManager>();

        // PopStage returns early while either stack is null, so the back key does nothing in the
        // Title scene.
        exitStack = new Stack<UIEventTrigger>();
        _stageStack = new Stack<int>();
        if (confirmWindow != null)
            confirmWindow.gameObject.SetActive(false);
        if (imgNoticeWindow != null)
            imgNoticeWindow.gameObject.SetActive(false);

        // Started before the scene check below, so non-Lobby scenes that get this far also load
        // the three atlases.
        StartCoroutine(LoadAssetBundleAtlas());
        if (!TaldaNixManager.IsScene("Lobby"))
            return;

        // ShowConnecting stays up until Start calls ShutdownConnecting. PopStage ignores the back
        // key while ConnectServer reports IsConnecting.
        GameManager.Instance.ClearCharacAtlasAndMats();
        ConnectServer.Instance.ShowConnecting();

        // Any StageManager still alive when the lobby loads is destroyed here.
        if (StageManager.Instance != null)
            GameObject.Destroy(StageManager.Instance.gameObject);

        // Resets the time scale to normal speed, so coroutines that use WaitForSeconds, such as
        // _HeartTimer, keep real pace whatever scale was set before.
        Time.timeScale = 1;

        userRankUpWindow.gameObject.SetActive(false);
        userTierUpWindow.gameObject.SetActive(false);
        openedStageWindow.gameObject.SetActive(false);
        exctractionWindow.gameObject.SetActive(false);
        goddessGetWindow.gameObject.SetActive(false);
        savedDataWindow.SetActive(false);

        // The option window is created from Resources under rootTf's "Anchor" child and placed
        // 2000 units up, the same vertical offset that PressShowInform adds and removes for its
        // tooltip.
        GameObject windowPrefab = Resources.Load<GameObject>("Lobby/Prefabs/OptionWindow");
        optionWindowObj = (GameObject)GameObject.Instantiate(windowPrefab);
        optionWindowObj.transform.parent = Instance.rootTf.Find("Anchor").transform;
        optionWindowObj.transform.localPosition = Vector3.up * 2000f;
        optionWindowObj.transform.localScale = Vector3.one;
        optionWindowObj.SetActive(false);

        buyResultBgObj.SetActive(false);

        _stageState = 0;

        // Each screen is constructed and given Init immediately. The order of these calls is the
        // order in which their Init runs.
        _stage[1] = new AbillityLobby();
        _stage[1].Init();
        _stage[0] = new MainLobby();
        _stage[0].Init();

        _stage[5] = new CharacBookLobby();
        _stage[5].Init();
        _stage[2] = new CharacLobby();
        _stage[2].Init();
        _stage[3] = new SkillPointLobby();
        _stage[3].Init();
        _stage[4] = new WeaponLobby();
        _stage[4].Init();
        _stage[6] = new ArtifactLobby();
        _stage[6].Init();

        _stage[7] = new ShopLobby();
        _stage[7].Init();
        _stage[8] = new PostLobby();
        _stage[8].Init();
        _stage[15] = new WorldMapLobby();
        _stage[15].Init();
        _stage[10] = new StageInformLobby();
        _stage[10].Init();
        _stage[9] = new SelectStageLobby();
        _stage[9].Init();
        _stage[11] = new SelectChallengeLobby();
        _stage[11].Init();
        _stage[12] = new ClimbTopLobby();
        _stage[12].Init();
        _stage[13] = new AbyssLobby();
        _stage[13].Init();

        _stage[14] = new GoddessLobby();
        _stage[14].Init();

        _stage[16] = new GuerrillaShopLobby();
        _stage[16].Init();

        _stage[17] = new SpecialDungeonLobby();
        _stage[17].Init();

        _stage[18] = new AchievementLobby();
        _stage[18].Init();
        // Setting both indices to 0 means no Leave runs on the first Update, only Enter on the
        // main screen.
        _stageState = 0;
        _stageNewState = _stageState;

        rewardInformItem.gameObject.SetActive(false);
        specialInformItem.gameObject.SetActive(false);

        // Lobby cameras are enabled, and the GameObjects of the direct cameras are deactivated.
        foreach (Camera c in normalCams)
            c.enabled = true;
        foreach (Camera c in directCams)
            c.gameObject.SetActive(false);

        // artifactAtlas is filled whenever GameManager invokes this callback, so it may still be
        // unset right after Awake.
        GameManager.Instance.GetMagicAtlas(0, (atlas) => { artifactAtlas = atlas; });
        GameManager.Instance.GetWeaponAtlas(999, (atlas) => { });

        // Runs after the screens exist because it looks up the lobby buttons under scene_Main.
        CheckServeTutorial();
    }

    /// <summary>
    /// Waits frame by frame until AssetBundleDatas reports its dictionary ready, then requests the
    /// three atlas prefabs. Each atlas field is set in that request's callback, not on return.
    /// </summary>
    IEnumerator LoadAssetBundleAtlas()
    {
        while (!AssetBundleDatas.IsSetDictionary)
            yield return null;

        AssetBundleManager.LoadAsset<GameObject>("NewLobby", (prefab) => {
            UIAtlas atlas = prefab.GetComponent<UIAtlas>();
            commonAtlas = atlas;
        });
        AssetBundleManager.LoadAsset<GameObject>("Lobby", (prefab) => {
            UIAtlas atlas = prefab.GetComponent<UIAtlas>();
            lobbyAtlas = atlas;
        });
        AssetBundleManager.LoadAsset<GameObject>("InventoryItems", (prefab) => {
            UIAtlas atlas = prefab.GetComponent<UIAtlas>();
            inventoryAtlas = atlas;
        });
    }

    void CheckServeTutorial()
    {
        // The serve tutorial prefab loads unless all four top bits of tutoLevel are set. For
        // example, 0xF0000003 skips it and 0x70000003 loads it.
        uint tutoLevel = PlayerData.Instance.tutoLevel;
        if ((tutoLevel & 0xF0000000u) != 0xF0000000u)
            GameManager.Instance.LoadPrefab("Tutorial/Prefabs/ServeTutorialManager", null, Vector3.zero, Vector3.one);

        // Main-screen buttons that tutorial progress can lock. Each switch group locks its buttons
        // below a tutorial step and passes a text id of 0, 1 or 2 to AddUnlockIcon for its unlock
        // message.
        string[] btnNames = new string[]
        {
            "Button_Weapon",
            "Button_SkillPoint",
            "Button_Artifact",
            "Button_Market",
            "Button_Challenge",
            "Button_Ability",
            "Button_Goddess",
        };

        foreach (string btnName in btnNames) {
            switch (btnName) {
                //Tuto10 : 무기, 재능재배, 신물, 조각상 버튼 언락
                case "Button_Weapon":
                case "Button_SkillPoint":
                case "Button_Artifact":
                case "Button_Market":
                    // Below step 10 the button is disabled and gets an unlock icon that shows
                    // message 0 when tapped. The same pattern uses step 50 with message 1 and step
                    // 76 with message 2 below.
                    if (PlayerData.Instance.TutoLevelWithoutSurve < 10) {
                        Transform btn = scene_Main.transform.FindChild(btnName);
                        btn.GetComponent<LobbyButton>().Enable(false);
                        AddUnlockIcon(btn, 0, btnName);
                    }
                    break;
                //Tuto50 : 도전 버튼 언락
                case "Button_Challenge":
                    if (PlayerData.Instance.TutoLevelWithoutSurve < 50) {
                        Transform btn = scene_Main.transform.FindChild(btnName);
                        btn.GetComponent<LobbyButton>().Enable(false);
                        AddUnlockIcon(btn, 1, btnName);
                    }
                    break;
                //Tuto76 : 개념 버튼 언락
                case "Button_Ability":
                case "Button_Goddess":
                    if (PlayerData.Instance.TutoLevelWithoutSurve < 76) {
                        Transform btn = scene_Main.transform.FindChild(btnName);
                        btn.GetComponent<LobbyButton>().Enable(false);
                        AddUnlockIcon(btn, 2, btnName);
                    }
                    break;
            }
        }

        // 경우의 수 1. 모든 Lobby에 해당되는 대사일 경우(OK)
        if (PlayerData.Instance.TutoLevelWithoutSurve < 5) {
            // For the first steps a "Tuto" plus step prefab is loaded. The pause is held only
            // while that prefab exists, so a missing prefab lets popups run right away.
            _isPauseConfirm = true;
            GameObject tutoWindow = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/Tuto" + PlayerData.Instance.TutoLevelWithoutSurve, null, Vector3.zero, Vector3.one);
            if (tutoWindow == null)
                _isPauseConfirm = false;
        } else {
            // 경우의 수 2. 각 페이지별 도입 대사일 경우. (Ex: 무기 재료 지급 용도...)
            DialogManager manager = DialogManager.GetManager();
            // The intro dialog of each step is shown once. A PlayerPrefs key with the same name is
            // set to 1 in the completion callback and checked before running.
            var dialogId = "Tuto" + PlayerData.Instance.TutoLevelWithoutSurve + "_AD";
            if (PlayerPrefs.GetInt(dialogId, 0) > 0)
                return;

            _isPauseConfirm = true;
            bool isDone = false;
            bool isSuccess = manager.RunDialogs(dialogId, () => {
                isDone = true;
                _isPauseConfirm = false;
                PlayerPrefs.SetInt(dialogId, 1);
            });

            // The pause is held after RunDialogs only if a dialog started and its callback has
            // not run yet; otherwise it is released.
            _isPauseConfirm = isSuccess && !isDone;
        }
    }

    /// <summary>
    /// Calls OnDestroy on every screen that was created, unloads the three atlas bundles whose
    /// names end with the player's texture compression suffix, and clears the WidgetPos registry.
    /// </summary>
    void OnDestroy() {
        Destroy(_instance);

        foreach (LobbyStage ls in _stage) {
            if (ls != null)
                ls.OnDestroy();
        }

        AssetBundleManager.UnloadAssetBundle("new_lobby" + PlayerData.Instance.ab_TextureCompressType, false);
        AssetBundleManager.UnloadAssetBundle("inventory_items" + PlayerData.Instance.ab_TextureCompressType, false);
        AssetBundleManager.UnloadAssetBundle("lobby" + PlayerData.Instance.ab_TextureCompressType, false);

        WidgetPos.WidgetPosManager.Clear();

        DestroyLink.Play(this);
    }

    /// <summary>
    /// Outside the Lobby disables the component, so Update stops. In the Lobby it waits for the
    /// lobby-entry server check, starts the heart timer, refreshes currency labels, fetches mail
    /// and removes the connecting indicator.
    /// </summary>
    IEnumerator Start() {
        if (!TaldaNixManager.IsScene("Lobby")) {
            this.enabled = false;
            yield break;
        }

        PartyEvent.PartyEventManager.LoadEventPrefabs();
        UpdateProfile();

        yield return ConnectServer.Instance.WaitEnterLobbyCheck();

        StartCoroutine( _HeartTimer() );

        UpdateAll();

        yield return ConnectServer.Instance.WaitUpdatePost(false);
        ConnectServer.Instance.ShutdownConnecting();

        // Saved data and queued popups wait until no tutorial or dialog holds the pause and the
        // player is back on the main screen, index 0.
        while (_isPauseConfirm)
            yield return null;
        while (_stageState != 0)
            yield return null;

        // Saved data made under another app version is discarded. Its flag is set back to -1 and
        // both stored strings are cleared before the player is told.
        if (PlayerPrefs.GetInt("isSaved", -1) > 0) {
            string preVersion = PlayerPrefs.GetString("version", string.Empty);
            if (!preVersion.Equals(PlayerData.Instance.myVersion)) {
                // 버전 불일치로 저장된 캐릭터 불러오기 불가능
                PlayerPrefs.SetInt("isSaved", -1);
                PlayerPrefs.SetString("managerData", null);
                PlayerPrefs.SetString("data", null);

                // The Confirm handler does nothing, so closing this notice leaves the saved-data
                // window hidden.
                confirmWindow.ShowConfirmWindow(Localization.Get("@CannotLoadDataCuzUpdate"), RewardType.gold,
                    0, 0, Confirm, false, Localization.Get("@Confirm"), null, true);
            } else
                savedDataWindow.SetActive(true);
        }

        // 튜토리얼이 끝났을 경우에만
        if (!GameManager.Instance.isFirstEnter) {
            // On the first lobby entry of the session notices are fetched and the queue is drained
            // without the dimmed background. Later entries use LetsConfirmAll, which shows the
            // background first.
            GameManager.Instance.isFirstEnter = true;
            yield return ConnectServer.Instance.WaitGetNotice();
            ConfirmAll();
        }
        else {
            LetsConfirmAll();
        }

        // 개념 슬롯 해금 가능한지 확인
        yield return AbillityLobby.Instance.WaitCheckUnlockSlot();
        // 개념 usable 개념 버튼에 노티 표시해줌
        AbillityManager.Instance.Init();
        // 고대신 해금 확인
        yield return ConnectServer.Instance.WaitGetCanUnlockAbillity();
    }

    /// <summary>
    /// Refreshes the main window's rank, name, experience text and bar, and rank icons from
    /// PlayerData. IsCanConsume calls it again after spending experience.
    /// </summary>
    public void UpdateProfile() {
        ClimbTopLobby.Instance.SetRankString(MainLobby.Instance.mainWindow.totalRankLabel,
            PlayerData.Instance.myClimbRankData.rank, PlayerData.Instance.myClimbRankData.totalUser, true);

        int curExp = PlayerData.Instance.userLevelData.curExp;
        int maxExp = PlayerData.Instance.userLevelData.maxExp;

        print("UpdateProfile TutoLv = " + PlayerData.Instance.TutoLevelWithoutSurve);
        // Before tutorial step 2 the player's name is masked.
        MainLobby.Instance.mainWindow.userNameLabel.text = PlayerData.Instance.TutoLevelWithoutSurve < 2 ? "? ? ?" : PlayerData.Instance.myName;
        MainLobby.Instance.mainWindow.expLabel.text = Number2DotNumberStr(curExp) + "/" + Number2DotNumberStr(maxExp);
        // The float cast keeps the fraction. For example, 30 of 120 experience sets the slider to
        // 0.25 instead of 0.
        MainLobby.Instance.mainWindow.expSlider.value = (float)curExp / maxExp;
        MainLobby.Instance.UpdateExpRank(PlayerData.Instance.userLevelData.curLevel, MainLobby.Instance.mainWindow.rankSprite,
            MainLobby.Instance.mainWindow.tierSprite, MainLobby.Instance.mainWindow.rankLabel, 0.7f);
    }

    /// <summary>
    /// Escape is handled first, even when no screen exists. The screen switch requested by
    /// EnterStage happens here, so Leave and the new Enter run in the same frame and Update resumes
    /// on the next one.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
            PopStage(false);

        // Stops here when the current slot is empty, as in scenes where Awake built no screens.
        if (_stage[_stageState] == null)
            return;

        if (_stageState != _stageNewState) {
            _stage[_stageState].Leave();
            _stageState = _stageNewState;
            _isStageEnter = true;
        }

        if (_isStageEnter) {
            _stage[_stageState].Enter();
            _isStageEnter = false;
        } else
            _stage[_stageState].Update();
    }

    #endregion

    #region Confirms

    /// <summary>
    /// Matches the confirm window's callback signature, so closing a notice popup continues the
    /// popup chain.
    /// </summary>
    public void ConfirmNotice(RewardType priceType, int price, int additionalVal) {
        ConfirmAll();
    }

    /// <summary>
    /// Shows the dimmed background before draining the queue. ConfirmAll hides it again once the
    /// queue empties.
    /// </summary>
    public void LetsConfirmAll() {
        if (buyResultBgObj != null)
            buyResultBgObj.SetActive(true);
        ConfirmAll();
    }

    /// <summary>
    /// Shows one queued popup and passes itself as the close callback, so the popups appear one
    /// after another in order of type, lowest first.
    /// </summary>
    void ConfirmAll() {
        LobbyPopupData ppd = null;
        // Linear scan for the entry with the lowest type. On ties the strict comparison keeps the
        // earliest entry in the list.
        for (int i = 0; i < PlayerData.Instance.lobbyPopupDataList.Count; i++) {
            if (ppd == null) {
                ppd = PlayerData.Instance.lobbyPopupDataList[i];
            }
            else {
                LobbyPopupData newppd = PlayerData.Instance.lobbyPopupDataList[i];
                if (newppd.type < ppd.type)
                    ppd = newppd;
            }
        }

        // A held pause ends the chain as if the queue were empty. The entries stay queued for a
        // later call.
        if (_isPauseConfirm)
            ppd = null;

        if (ppd == null) {
            BlockPopupWindow = false;
            DeletePopupWindow = false;
            if (buyResultBgObj != null)
                buyResultBgObj.SetActive(false);

            return;
        }

        // The chosen entry is removed before it is shown, so each popup appears at most once even
        // if its window calls back more than once.
        PlayerData.Instance.lobbyPopupDataList.Remove(ppd);
        if (PlayerData.Instance.lobbyPopupDataList.Count <= 0 && buyResultBgObj != null)
            buyResultBgObj.SetActive(false);

        // With DeletePopupWindow set, each entry is removed and the method recurses until the
        // queue is empty, then clears the flag.
        if (DeletePopupWindow) {
            ConfirmAll();
            return;
        }
        switch (ppd.type) {
            case LobbyPopupType.getGoddess:
                goddessGetWindow.Show((int)ppd.dataObj, ConfirmAll);
                break;
            case LobbyPopupType.expLevelUp:
                UserLevelUp(ppd.dataObj as int[], ConfirmAll);
                break;
            case LobbyPopupType.notice:
                // The notice path closes through ConfirmNotice rather than ConfirmAll, because the
                // confirm window expects a three-argument callback.
                confirmWindow.ShowConfirmWindow(ppd.dataObj as string, RewardType.heart, 0, 0, ConfirmNotice, false,
                    Localization.Get("@Confirm"), null, true); //공지띄움
                break;
            case LobbyPopupType.eventNotice:
                imgNoticeWindow.ShowImgNotice(ppd.dataObj as DescendTimeTable, false, ConfirmAll);
                break;
            case LobbyPopupType.attendance:
                // Attendance data is an object array holding an int and two int arrays, passed on
                // to the main window's attendance window in that order.
                object[] objs_1 = ppd.dataObj as object[];
                MainLobby.Instance.mainWindow.checkAttendanceWindow.SetData((int)objs_1[0], objs_1[1] as int[],
                    objs_1[2] as int[], ConfirmAll);
                break;
            case LobbyPopupType.newStageOpened:
                openedStageWindow.ShowOependStageWindow((int)ppd.dataObj, ConfirmAll);
                break;
            case LobbyPopupType.weapon:
                object[] objs_2 = ppd.dataObj as object[];
                WeaponData wd = objs_2[0] as WeaponData;
                int addUpg = (int)objs_2[1];
                // The inform type is stored boxed as int and needs both casts, from object to int
                // and then to the enum.
                WeaponInformType wiType = (WeaponInformType)(int)objs_2[2];
                WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(wd, addUpg, wiType, ConfirmAll);
                break;
            case LobbyPopupType.magic:
                object[] objs_3 = ppd.dataObj as object[];
                MagicData md = objs_3[0] as MagicData;
                ArtifactLobby.ArtifactInformType aiType = (ArtifactLobby.ArtifactInformType)(int)objs_3[1];
                ArtifactLobby.Instance.ShowArtifactInformWindow(md, aiType, ConfirmAll);
                break;
            case LobbyPopupType.charac:
                object[] objs_4 = ppd.dataObj as object[];
                int charIdx = (int)objs_4[0];
                int prevGrd = (int)objs_4[1];
                int curGrd = (int)objs_4[2];

                // A character popup shows new-character, rank-up or soul-stone info. Rank-up is
                // chosen only when the evolve level derived from the grade rises, and the grade
                // difference is passed as the amount.
                int preEvoLevel = CharacBookLobby.GetEvolveLevel(prevGrd);
                int curEvoLevel = CharacBookLobby.GetEvolveLevel(curGrd);

                bool isNewCharac = (bool)objs_4[3];
                if (isNewCharac) {
                    CharacBookLobby.Instance.ShowCharacInform(charIdx, false, CharacBookLobby.CharacInformType.newCharac,
                        0, ConfirmAll);
                    if (getCharacAction != null)
                        getCharacAction(charIdx);
                } else {
                    if (curEvoLevel > preEvoLevel)
                        CharacBookLobby.Instance.ShowCharacInform(charIdx, false,
                            CharacBookLobby.CharacInformType.rankUp, curGrd - prevGrd, ConfirmAll);
                    else
                        CharacBookLobby.Instance.ShowCharacInform(charIdx, false,
                            CharacBookLobby.CharacInformType.getSoulStone, curGrd - prevGrd, ConfirmAll);
                }
                break;
        }
    }

    #endregion

    /// <summary>
    /// Refreshes the jewel, gold, ticket, heart, powder and medal labels from PlayerData.
    /// </summary>
    public void UpdateAll() {
        UpdateJewel();
        UpdateGold();
        UpdateTicket();
        UpdateHeart();
        UpdatePowder();
        UpdateMedal();
    }

    /// <summary>
    /// Returns early while the server is connecting, outside the Lobby, or before the stacks exist.
    /// Otherwise it clicks the top exit trigger, goes back one screen, or asks to quit when there
    /// is no history.
    /// </summary>
    public void PopStage(bool isFromButton, bool isIgnorePopup = false) {
        if (ConnectServer.Instance == null
            || GameManager.Instance == null
            || ConnectServer.Instance.IsConnecting
            || !TaldaNixManager.IsScene("Lobby")
            || exitStack == null
            || _stageStack == null)
            return;

        // The hardware back key is refused during the tutorial, but UI back buttons (isFromButton
        // true) still work.
        if (!isFromButton && GameManager.Instance.isTutoring) {
            PopupMessage(Localization.Get("@CannotUseBackBtnInTutorial"));
            return;
        }

        // isIgnorePopup skips open popups and goes straight to screen history.
        if (!isIgnorePopup && exitStack.Count > 0) {
            if (exitStack.Peek() != null)
                exitStack.Peek().OnClick();
        } else {
            // Popping passes isPush false, so going back never records the screen being left.
            if (_stageStack.Count <= 0) {
                if (confirmWindow != null)
                    confirmWindow.ShowConfirmWindow(Localization.Get("@AskQuit"), RewardType.gold,
                        0, 99, ConfirmExit, false, "확인", "취소", false);
            } else
                EnterStage(_stageStack.Pop(), false);
        }

        // The back button is hidden once there is no history left.
        if (_stageStack.Count == 0 && defaultWindow != null && defaultWindow.backBtnObj != null)
            defaultWindow.backBtnObj.SetActive(false);

        if (rewardInformItem != null && rewardInformItem.gameObject != null)
            rewardInformItem.gameObject.SetActive(false);
        if (specialInformItem != null && specialInformItem.gameObject != null)
            specialInformItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Detaches the crash listener's log handler before quitting, so log messages during shutdown
    /// no longer reach it.
    /// </summary>
    void ConfirmExit(RewardType priceType, int price, int val) {
        Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
        Application.Quit();
    }

    /// <summary>
    /// Only records the request. Update performs the switch, and the screen title is set at once
    /// from the same index.
    /// </summary>
    public void EnterStage(int inputStage, bool isPush = true) {
        if (isPush)
            _stageStack.Push(_stageState);

        _stageNewState = inputStage;
        defaultWindow.SetStageName((StageType)inputStage);
    }

    public void UpdateGold() {
        defaultWindow.showGoldLabel.text = Number2DotNumberStr(PlayerData.Instance.gold.Value);
    }

    public void UpdateExp() {

    }

    public void UpdateJewel() {
        defaultWindow.showJewelLabel.text = Number2DotNumberStr(PlayerData.Instance.jewel.Value);
    }

    public void UpdatePowder() {
        defaultWindow.showPowderLabel.text = Number2DotNumberStr(PlayerData.Instance.powder.Value);
    }

    public void UpdateTicket() {
        defaultWindow.showTicketLabel.text = Number2DotNumberStr(PlayerData.Instance.ticket.Value);
    }

    public void UpdateHeart() {
        // A heart refills over 180 seconds. For example, a passTime of 125 gives 55 seconds shown
        // as "0:55", and 175 gives 5, padded to "0:05".
        int remainSec = 180 - PlayerData.Instance.heart.passTime;
        if (remainSec % 60 < 10)
            defaultWindow.showHeartTimer.text = (remainSec / 60) + ":0" + (remainSec % 60);
        else
            defaultWindow.showHeartTimer.text = (remainSec / 60) + ":" + (remainSec % 60);
        defaultWindow.showHeartLabel.text = PlayerData.Instance.heart.curHeart + "/" + PlayerData.Instance.heart.maxHeart;
    }

    public void UpdateMedal() {
        // The medal count is shown on the skill point window, not on defaultWindow.
        SkillPointLobby.Instance.skillPointWindow.havingPointLabel.text = Number2DotNumberStr(PlayerData.Instance.medal.Value);
    }

    /// <summary>
    /// The rank-up window takes precedence over tier-up. When neither rises no window opens here,
    /// but levelUpAction still gets the new level.
    /// </summary>
    void UserLevelUp(int[] datas, Action callback) {
        int preLv = datas[0];
        int curLv = datas[1];

        int preRank = PlayerData.Instance.GetLevelRank(preLv);
        int preTier = PlayerData.Instance.GetLevelTier(preLv);
        int curRank = PlayerData.Instance.GetLevelRank(curLv);
        int curTier = PlayerData.Instance.GetLevelTier(curLv);

        if (curRank > preRank) {
            userRankUpWindow.ShowUserRankUpWindow(datas, callback);
        } else if (curTier > preTier) {
            userTierUpWindow.ShowUserTierUpWindow(datas, callback);
        }

        if (levelUpAction != null)
            levelUpAction(curLv);
    }

    public void Confirm(RewardType priceType, int price, int additionalVal) {

    }

    /// <summary>
    /// Runs for the lifetime of this component once Start begins it. It only advances the heart
    /// timer every second and does not refresh the labels.
    /// </summary>
    IEnumerator _HeartTimer() {
        while (true) {
            yield return new WaitForSeconds(1f);
            PlayerData.Instance.heart.UpdateHeartTimer();
        }
    }

    #region Etc public Functions

    /// <summary>
    /// Shows the shared popup text. The Timer component receives the frame count, 45 by default;
    /// AddUnlockIcon's tap messages use 30.
    /// </summary>
    public void PopupMessage(string str, int frame = 45) {
        if (PopUpObj == null)
            return;
        PopUpObj.GetComponent<PopUpItem>().label.text = str;
        PopUpObj.GetComponent<Timer>().timerFrame = frame;
        PopUpObj.SetActive(true);
    }

    /// <summary>
    /// Subtracts the full requirement of each completed level. For example, grade 2 with 260
    /// experience is level 3, and 260 − 100 − 150 leaves 10.
    /// </summary>
    public int GetCharacCurExp(int grade, int exp) {
        int level = GetCharacLevel(grade, exp);
        for (int i = 1; i < level; i++)
            exp -= GetCharacCurMaxExp(grade, i);

        return exp;
    }

    /// <summary>
    /// The requirement grows linearly: grade × (50 + 25 × (level − 1)). For example, grade 2 at
    /// level 3 needs 200. Levels of 0 or below need 0.
    /// </summary>
    public int GetCharacCurMaxExp(int grade, int level) {
        if (level <= 0)
            return 0;

        int defCurve = 50;
        int plusCurve = 25;
        defCurve *= grade;
        plusCurve *= grade;
        return defCurve + plusCurve * (level - 1);
    }

    /// <summary>
    /// Spends experience level by level while it covers the current requirement. For example, grade
    /// 2 with 260 spends 100 and then 150, reaching level 3 with 10 left.
    /// </summary>
    public int GetCharacLevel(int grade, int exp) {
        int defCurve = 50;
        int plusCurve = 25;
        defCurve *= grade;
        plusCurve *= grade;
        int level = 1;
        int curCurve = defCurve;

        while (curCurve <= exp) {
            exp -= curCurve;
            level++;
            // Stops at the grade's maximum level from GameManager, so extra experience never
            // pushes the level past the cap.
            if (level >= GameManager.Instance.GetCharacMaxLevel(grade))
                break;

            curCurve += plusCurve;
        }

        return level;
    }

    public string GetRankName(int rank) {
        if (Localization.Exists("@PlayerClass" + rank))
            return Localization.Get("@PlayerClass" + rank);

        return string.Empty;
    }

    /// <summary>
    /// Starts long-press detection for an artifact. ReleaseArtifact stops it, so releasing before
    /// 40 frames shows nothing and leaves IsLongTouched false.
    /// </summary>
    public void PressArtifact(ArtifactItem ai) {
        _isLongTouched = false;
        _pressArtifactCor = StartCoroutine(_PressArtifact(ai));
    }

    /// <summary>
    /// Positions are divided by the screen size, so the 0.05 limit is 5% of the screen's width and
    /// height.
    /// </summary>
    IEnumerator _PressArtifact(ArtifactItem ai) {
        Vector2 inputPos = Input.mousePosition;
        inputPos.x /= Screen.width;
        inputPos.y /= Screen.height;

        int clickedFrame = 0;
        // The press is counted in frames, not seconds. At 60 frames per second, 40 frames is about
        // two thirds of a second.
        while (clickedFrame < 40) {
            yield return null;
            Vector2 curPos = Input.mousePosition;
            curPos.x /= Screen.width;
            curPos.y /= Screen.height;
            // Moving more than the limit ends the coroutine without showing anything, so a drag
            // never opens the info window.
            if (Vector2.Distance(inputPos, curPos) > 0.05f)
                yield break;
            clickedFrame++;
        }

        _isLongTouched = true;

        ArtifactLobby.Instance.ShowArtifactInformWindow(ai.myMagicData, ArtifactLobby.ArtifactInformType.none);
    }

    public void ReleaseArtifact() {
        if (_pressArtifactCor != null) {
            StopCoroutine(_pressArtifactCor);
        }
    }

    /// <summary>
    /// Long-press detection for a weapon icon, using the same 40-frame and 5% rules as
    /// PressArtifact.
    /// </summary>
    public void PressWeapon(WeaponIconItem wii) {
        _isLongTouched = false;
        _pressWeaponCor = StartCoroutine(_PressWeapon(wii));
    }

    IEnumerator _PressWeapon(WeaponIconItem wii) {
        Vector2 inputPos = Input.mousePosition;
        inputPos.x /= Screen.width;
        inputPos.y /= Screen.height;

        int clickedFrame = 0;
        while (clickedFrame < 40) {
            yield return null;
            Vector2 curPos = Input.mousePosition;
            curPos.x /= Screen.width;
            curPos.y /= Screen.height;
            if (Vector2.Distance(inputPos, curPos) > 0.05f)
                yield break;
            clickedFrame++;
        }

        _isLongTouched = true;

        // The long-press view passes -1 as the upgrade amount and no close callback, unlike the
        // queued weapon popup in ConfirmAll.
        WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(wii.weaponData, -1, WeaponInformType.none);
    }

    public void ReleaseWeapon() {
        if (_pressWeaponCor != null) {
            StopCoroutine(_pressWeaponCor);
        }
    }

    public bool IsLongTouched {
        get { return _isLongTouched; }
        set { _isLongTouched = value; }
    }

    /// <summary>
    /// Sets the icon sprite and label colours for a price type. The icon atlas is loaded from
    /// Resources on every call that has an icon. Null sprite or label arguments are skipped, and
    /// unmatched types change only the atlas.
    /// </summary>
    public void SetPriceIconLabel(RewardType priceType, ref UISprite iconSprite, ref UILabel label) {
        if (iconSprite != null)
            iconSprite.atlas = (Resources.Load("Lobby/ResIcons/ResIcons", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();

        switch (priceType) {
            case RewardType.gold:
                if (iconSprite != null) {
                    iconSprite.spriteName = "gold";
                    iconSprite.MakePixelPerfect();
                }
                if (label != null) {
                    label.color = new Color32(255, 255, 255, 255);
                    label.applyGradient = true;
                    label.gradientTop = new Color32(255, 142, 4, 255);
                    label.gradientBottom = new Color32(255, 214, 90, 255);
                    label.effectColor = new Color32(67, 27, 28, 255);
                    label.effectStyle = UILabel.Effect.DropShadow;
                }
                break;
            case RewardType.jewel:
                if (iconSprite != null) {
                    iconSprite.spriteName = "jewel";
                    iconSprite.MakePixelPerfect();
                }
                if (label != null) {
                    label.applyGradient = true;
                    label.gradientTop = new Color32(135, 255, 255, 255);
                    label.gradientBottom = new Color32(255, 255, 255, 255);
                    label.effectStyle = UILabel.Effect.None;
                }
                break;
            case RewardType.powder:
                if (iconSprite != null) {
                    iconSprite.spriteName = "powder";
                    iconSprite.MakePixelPerfect();
                }
                if (label != null) {
                    label.color = new Color32(255, 255, 255, 255);
                    label.applyGradient = true;
                    label.gradientTop = new Color32(255, 250, 235, 255);
                    label.gradientBottom = new Color32(223, 134, 0, 255);
                    // Powder sets no effect style, so the label keeps whatever style it had
                    // before.
                    label.effectColor = new Color32(0, 0, 0, 255);
                }
                break;
            case RewardType.heart:
                if (iconSprite != null) {
                    iconSprite.spriteName = "heart";
                    iconSprite.MakePixelPerfect();
                }
                if (label != null) {
                    label.applyGradient = true;
                    label.gradientTop = new Color32(135, 255, 255, 255);
                    label.gradientBottom = new Color32(255, 255, 255, 255);
                    label.effectStyle = UILabel.Effect.None;
                }
                break;
            // The won price uses the same label style as gold.
            case RewardType.koreanDollor:
                if (iconSprite != null) {
                    iconSprite.spriteName = "won";
                    iconSprite.MakePixelPerfect();
                }
                if (label != null) {
                    label.color = new Color32(255, 255, 255, 255);
                    label.applyGradient = true;
                    label.gradientTop = new Color32(255, 142, 4, 255);
                    label.gradientBottom = new Color32(255, 214, 90, 255);
                    label.effectColor = new Color32(67, 27, 28, 255);
                    label.effectStyle = UILabel.Effect.DropShadow;
                }
                break;
        }
    }

    #endregion

    /// <summary>
    /// Adds thousands separators from the right. For example, 1234567 has 7 digits, giving two
    /// commas: one at length 7 − 3 gives "1234,567", then one at length 8 − 7 gives "1,234,567".
    /// </summary>
    public string Number2DotNumberStr(int num) {
        int p = (int)Mathf.Log10(num) + 1;
        System.Text.StringBuilder returnStr = new System.Text.StringBuilder(num.ToString());
        int debug = 0;
        // Counts the groups of three after the first: 4 to 6 digits need one comma, 7 to 9 need
        // two.
        while (p > 3) {
            p -= 3;
            debug++;
        }

        // Each earlier comma lengthens the string by one, so the insert point steps back four
        // characters per group instead of three.
        for (int i = 0; i < debug; i++)
            returnStr.Insert(returnStr.Length - (3 + i * 4), ",");

        return returnStr.ToString();
    }

    /// <summary>
    /// Builds hours, minutes and seconds from localized formats. For example, 3725 gives 1 hour, 2
    /// minutes and 5 seconds. Seconds always appear, even at 0, while zero hours or minutes are
    /// left out.
    /// </summary>
    public string SecondsToTimeStr(int seconds) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        int hour = seconds / 3600;
        if (hour > 0) {
            seconds = seconds % 3600;
            sb.Append(string.Format(Localization.Get("@TimeHour"), hour));
        }
        int mins = seconds / 60;
        if (mins > 0) {
            seconds = seconds % 60;
            if (hour > 0)
                sb.Append(" ");
            sb.Append(string.Format(Localization.Get("@TimeMin"), mins));
        }
        if (hour > 0 || mins > 0)
            sb.Append(" ");
        sb.Append(string.Format(Localization.Get("@TimeSec"), seconds));

        return sb.ToString();
    }

    #region public Properties

    /// <summary>
    /// Falls back to a scene search when no instance is stored and returns null when none exists.
    /// </summary>
    public static LobbyManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(LobbyManager)) as LobbyManager;
                if (_instance == null)
                    return null;
            }
            return _instance;
        }
    }
    /// <summary>
    /// Creates the spotlight once from Resources, next to scene_Main under the same parent, and
    /// reuses it on later calls.
    /// </summary>
    public SpotLightImage GetSpotLightImage() {
        if (_spotLight == null) {
            GameObject LightObj = Resources.Load<GameObject>("Lobby/Prefabs/SpotLight");
            GameObject spotLightObj = GameObject.Instantiate<GameObject>(LightObj);
            spotLightObj.transform.parent = scene_Main.transform.parent;
            spotLightObj.transform.localPosition = Vector3.zero;
            spotLightObj.transform.localScale = Vector3.one;

            _spotLight = spotLightObj.GetComponent<SpotLightImage>();
            _spotLight.SetCam(Camera.main);
        }
        return _spotLight;
    }

    /// <summary>
    /// Places a lock icon on a button whose tap shows the localized unlock message for textId.
    /// Three buttons get their own offsets, and the rest use Vector3.one.
    /// </summary>
    private void AddUnlockIcon(Transform target, int textId, string btnName) {
        GameObject prefab = Resources.Load<GameObject>("Lobby/Prefabs/UnLockIcon");
        GameObject obj = GameObject.Instantiate<GameObject>(prefab);

        obj.transform.parent = target;
        obj.transform.localScale = Vector3.one;
        if (btnName == "Button_Market")
            obj.transform.localPosition = new Vector3(-103, 0, 0);
        else if (btnName == "Button_SkillPoint")
            obj.transform.localPosition = new Vector3(-24, -72, 0);
        else if (btnName == "Button_Artifact")
            obj.transform.localPosition = new Vector3(32, -36, 0);
        else
            obj.transform.localPosition = Vector3.one;

        // The tap is wired through a delegate that calls PopupMessage by name, with the message
        // and a frame count of 30 as its two parameters.
        UIEventTrigger eventTrigger = obj.GetComponent<UIEventTrigger>();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.target = this;
        eventDelegate.methodName = "PopupMessage";
        eventDelegate.parameters[0] = new EventDelegate.Parameter();
        eventDelegate.parameters[0].value = Localization.Get("@PopUpUnLockText_" + textId);
        eventDelegate.parameters[1].value = 30;
        eventTrigger.onClick.Add(eventDelegate);
    }

    /// <summary>
    /// Positions and fills the tooltip near the pressed object. It turns the object's world
    /// position into UI units by dividing by the tooltip's scale and chooses an offset from the
    /// screen region.
    /// </summary>
    public void PressShowInform(GameObject obj, string titleStr, string informStr) {
        RewardInformItem informItem = rewardInformItem;
        float anchorPixel = informItem.transform.lossyScale.y;

        Vector2 wolrdPos = new Vector2(obj.transform.position.x, obj.transform.position.y);
        wolrdPos = wolrdPos / anchorPixel;

        // Removes the 2000-unit lifts used for stacked windows, so objects inside the option
        // window are measured like those on the main layer.
        while (wolrdPos.y >= 1999)
            wolrdPos.y -= 2000;

        // Objects in the upper half get a tooltip placed 350 units lower, objects in the lower
        // half get no vertical shift, and objects beyond ±800 horizontally are pulled 50 units
        // toward the centre.
        wolrdPos.y = wolrdPos.y < 0 ? 0 : anchorPixel * -350;
        wolrdPos.x = wolrdPos.x > 800 ? anchorPixel * -50 : wolrdPos.x < -800 ? anchorPixel * 50 : 0f;

        informItem.transform.position = obj.transform.position + (Vector3)wolrdPos;
        informItem.transform.localPosition += Vector3.up * 2000;

        informItem.nameLabel.text = titleStr;
        informItem.informLabel.text = informStr;

        // The background height follows the text. For example, a 60-unit label gives 500 by 190,
        // the tooltip is lifted 260, shifted 150 toward the centre, and ends at 544 by 234 after
        // the 44-unit padding.
        informItem.bgSprite.localSize = new Vector2(500, 130 + informItem.informLabel.localSize.y);
        informItem.HideGage();

        Vector3 scr = informItem.informLabel.transform.localPosition;
        scr.y = -100;
        informItem.informLabel.transform.localPosition = scr;
        informItem.bgSprite.transform.localPosition = Vector3.zero;

        // Lifts the tooltip by its own height plus 70, so it sits above the pressed point.
        informItem.transform.localPosition += Vector3.up * (informItem.bgSprite.localSize.y + 70);

        // Shifts the tooltip toward the screen centre by half its width minus 100, so it stays
        // inside the screen edge.
        if (informItem.transform.localPosition.x < 0f)
            informItem.transform.localPosition += Vector3.right * (informItem.bgSprite.localSize.x * 0.5f - 100f);
        else
            informItem.transform.localPosition -= Vector3.right * (informItem.bgSprite.localSize.x * 0.5f - 100f);

        informItem.bgSprite.localSize += Vector2.one * 44;
        informItem.gameObject.SetActive(true);
    }

    public void ReleaseShowInform() {
        rewardInformItem.gameObject.SetActive(false);
    }

    public bool BlockPopupWindow { get { return _isBlockPopupWindow; } set { _isBlockPopupWindow = value; } }
    public bool DeletePopupWindow { get { return _isDeletePopupWindow; } set { _isDeletePopupWindow = value; } }
    /// <summary>
    /// Hides the background and sets DeletePopupWindow so the queue is dropped. After 0.1 seconds
    /// it runs a back-key press, which does nothing during the tutorial.
    /// </summary>
    public void CloseAllWaitingWindow() {
        if (buyResultBgObj != null)
            buyResultBgObj.SetActive(false);

        DeletePopupWindow = true;
        StartCoroutine(_PopStage());
    }
    IEnumerator _PopStage() {
        yield return new WaitForSeconds(0.1f);
        PopStage(false);
    }
    #endregion

    public int StageState {
        get { return _stageState; }
    }

    public int MAX_USERLEVEL_GRADE = 14;

    public bool PauseConfirm {
        get { return _isPauseConfirm; }
        set { _isPauseConfirm = value; }
    }

    /// <summary>
    /// Reward types without an icon return their number as text.
    /// </summary>
    public string GetResourceIconName(int type) {
        switch (type) {
            case (int)RewardType.gold:
                return "icon_Gold";
            case (int)RewardType.exp:
                return "icon_Exp";
            case (int)RewardType.ticket:
                return "icon_Ticket";
            case (int)RewardType.heart:
                return "icon_Heart";
            case (int)RewardType.jewel:
                return "icon_Jewel";
            case (int)RewardType.medal:
                return "icon_Medal";
            case (int)RewardType.powder:
                return "icon_Powder";
            case (int)RewardType.weaponExp:
                return "icon_WeaponExp";
            default:
                return type.ToString();
        }
    }

    /// <summary>
    /// Unlisted types, including all special rewards not named here, are shown white.
    /// </summary>
    public Color GetResourceColor(int type) {
        switch (type) {
            case (int)RewardType.gold:
                return new Color32(255, 210, 0, 255);
            case (int)RewardType.exp:
                return new Color32(0, 200, 255, 255);
            case (int)RewardType.ticket:
                return new Color32(150, 50, 190, 255);
            case (int)RewardType.heart:
                return new Color32(30, 230, 255, 255);
            case (int)RewardType.jewel:
                return new Color32(40, 190, 255, 255);
            case (int)RewardType.medal:
                return new Color32(190, 240, 0, 255);
            case (int)RewardType.powder:
                return new Color32(255, 255, 200, 255);

            case (int)SpecialReward.normalChar:
                return new Color32(0, 255, 69, 255);
            case (int)SpecialReward.greaterChar:
                return new Color32(255, 75, 0, 255);
            case (int)SpecialReward.legendaryChar:
                return new Color32(255, 255, 0, 255);
            case (int)SpecialReward.mythicChar:
                return new Color32(200, 0, 200, 255);
            case (int)SpecialReward.commonSoulstone:
                return new Color32(126, 180, 255, 255);

            default:
                return new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// Checks whether the player has enough of a reward type and, with isConsume, spends it and
    /// refreshes its label. havingCount returns the amount found. Success always sends a resource
    /// log, with the count made negative when spending.
    /// </summary>
    public bool IsCanConsume(int rewardType, int rewardCount, out int havingCount, bool isConsume = false,
        ResourceLogType rt = 0, List<int> exceptWeapons = null) {
        havingCount = 0;
        // Types below 500 index a character, whose evolve experience is the resource. An entry not
        // yet loaded counts as none.
        if (rewardType < 500) {
            if (GameManager.Instance.characterInform[rewardType] == null) {
                // 아직 플레이어 정보 못 불러왔음....
                havingCount = 0;
                return false;
            }

            havingCount = GameManager.Instance.characterInform[rewardType].EvolveExp;
            if (havingCount < rewardCount)
                return false;

            if (isConsume)
                GameManager.Instance.characterInform[rewardType].EvolveExp -= rewardCount;
        } else if (rewardType < 1500) {
            // Weapon types carry the weapon id as type minus 1000. When spending, rewardCount is
            // matched against weaponTableId, so it names the exact weapon to remove rather than a
            // count.
            int dataTableWeponId = rewardType - 1000;

            bool canUnlock = false;

            if (isConsume) {
                foreach (WeaponData wd in PlayerData.Instance.weaponDatas) {
                    // Only unequipped weapons can be spent, and the first match is removed. The
                    // loop breaks right after Remove, so the enumeration never continues over the
                    // changed list.
                    if (wd.weaponTableId == rewardCount && PlayerData.Instance.weaponEquipData.GetIdx(wd) < 0) {
                        canUnlock = true;
                        PlayerData.Instance.weaponDatas.Remove(wd);
                        break;
                    }
                }
            } else {
                // A check skips equipped weapons and any table ids in exceptWeapons, and returns
                // the first remaining weapon's table id in havingCount.
                foreach (WeaponData wd in PlayerData.Instance.weaponDatas) {
                    if (wd.weaponId == dataTableWeponId && PlayerData.Instance.weaponEquipData.GetIdx(wd) < 0) {
                        if (exceptWeapons != null) {
                            bool isExcept = false;
                            foreach (int etw in exceptWeapons) {
                                if (wd.weaponTableId == etw)
                                    isExcept = true;
                            }

                            if (isExcept)
                                continue;
                        }
                        canUnlock = true;
                        havingCount = wd.weaponTableId;
                        break;
                    }
                }
            }

            if (!canUnlock) {
                havingCount = 0;
                return false;
            }

            // A table id of 0 is reported as 1 so callers still see a positive amount.
            if (havingCount == 0)
                havingCount = 1;
        } else if (rewardType <= (int)RewardType.gold) {
            havingCount = PlayerData.Instance.gold.Value;
            if (havingCount < rewardCount) {
                return false;
            }

            if (isConsume) {
                PlayerData.Instance.gold.Value -= rewardCount;
                UpdateGold();
            }
        } else if (rewardType <= (int)RewardType.exp) {
            havingCount = PlayerData.Instance.userLevelData.curExp;
            if (havingCount < rewardCount)
                return false;

            if (isConsume) {
                PlayerData.Instance.userLevelData.curExp -= rewardCount;
                UpdateProfile();
            }
        } else if (rewardType <= (int)RewardType.ticket) {
            havingCount = PlayerData.Instance.ticket.Value;
            if (havingCount < rewardCount) {
                return false;
            }

            if (isConsume) {
                PlayerData.Instance.ticket.Value -= rewardCount;
                UpdateTicket();
            }
        } else if (rewardType <= (int)RewardType.heart) {
            // Hearts are checked through IsCantUse, and havingCount stays 0 for them.
            if (PlayerData.Instance.heart.IsCantUse(rewardCount)) {
                return false;
            }

            if (isConsume) {
                PlayerData.Instance.heart.Consume(rewardCount);
                UpdateHeart();
            }
        } else if (rewardType <= (int)RewardType.jewel) {
            havingCount = PlayerData.Instance.jewel.Value;
            if (havingCount < rewardCount) {
                return false;
            }

            if (isConsume) {
                PlayerData.Instance.jewel.Value -= rewardCount;
                UpdateJewel();
            }
        } else if (rewardType <= (int)RewardType.medal) {
            havingCount = PlayerData.Instance.medal.Value;
            if (havingCount < rewardCount) {
                return false;
            }

            if (isConsume) {
                PlayerData.Instance.medal.Value -= rewardCount;
                UpdateMedal();
            }
        } else if (rewardType <= (int)RewardType.powder) {
            havingCount = PlayerData.Instance.powder.Value;
            if (havingCount < rewardCount) {
                return false;
            }

            if (isConsume) {
                PlayerData.Instance.powder.Value -= rewardCount;
                UpdatePowder();
            }
        } else if ((rewardType >= 10000 && rewardType < 10500)) {
            int dataTableMagicId = rewardType - 10000;

            bool canUnlock = false;
            if (isConsume) {
                foreach (MagicData md in PlayerData.Instance.magicDatas) {
                    if (md.magicTableId == rewardCount) {
                        canUnlock = true;

                        PlayerData.Instance.magicDatas.Remove(md);
                        break;
                    }
                }
            } else { // 소모하는 용도가 아닐 때에는 가지고있는 여부만 확인한다.
                foreach (MagicData md in PlayerData.Instance.magicDatas) {
                    if (md.itemId == dataTableMagicId) {
                        canUnlock = true;
                        break;
                    }
                }
            }

            if (!canUnlock) {
                havingCount = 0;
                return false;
            }

            havingCount = 1;
        } else if (rewardType >= 100000 && rewardType < 200000) {
            bool canUnlock = false;
            foreach (InventoryItemData iid in PlayerData.Instance.invenItemDatas) {
                if (iid.itemId == rewardType) {
                    havingCount = iid.ItemCount;
                    // A stack too small for the cost does not end the search, so a later stack
                    // with the same id can still satisfy it.
                    if (rewardCount <= iid.ItemCount) {
                        canUnlock = true;
                        if (isConsume) {
                            int remainCount = iid.ItemCount - rewardCount;
                            if (remainCount > 0)
                                iid.ItemCount = remainCount;
                            else
                                PlayerData.Instance.invenItemDatas.Remove(iid);
                        }
                        break;
                    }
                }
            }

            if (!canUnlock)
                return false;
        }
        ConnectServer.Instance.SendResourceLog((RewardType)rewardType, isConsume ? -rewardCount : rewardCount, rt);
        return true;
    }

    /// <summary>
    /// Hides the navigation UI twice, at 0.5 and 0.9 seconds, then restores the game's resolution.
    /// </summary>
    public IEnumerator _DisableSystemUI() {
        yield return new WaitForSeconds(0.5f);
        DisableSystemUI.DisableNavUI();

        yield return new WaitForSeconds(0.4f);
        DisableSystemUI.DisableNavUI();

        GameManager.Instance.PerfectResolution();
    }

    /// <summary>
    /// On resume in the Lobby the heart label is refreshed for the time spent away. Both pausing
    /// and resuming start the navigation-UI coroutine.
    /// </summary>
    void OnApplicationPause(bool isPause) {
        if (!isPause && TaldaNixManager.IsScene("Lobby"))
            UpdateHeart();
        StartCoroutine(_DisableSystemUI());
    }
}
