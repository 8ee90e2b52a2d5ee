/*
 * Builds the post-battle result screen, from a snapshot of equipped weapons and user level taken
 * in Awake through to timed reveal animations. Awake records the pre-reward state, fills the MVP
 * icons and starts a server reward request chosen by stage type; the abyss failure path calls
 * SuccessGetRewardData directly. SuccessGetRewardData compares the snapshot with current data to
 * build reward icons, weapon gauges and the user gauge. It then starts _Start, which shows the
 * aniObjs panels in order and runs the exp gauge animations in parallel.
 */
using System.Collections.Generic;

using System.Collections;
using UnityEngine;
using System;



/// <summary>
/// Keeps the weapon and user values from before the rewards in its fields. The animation coroutines
/// read those fields after SuccessGetRewardData has filled them.
/// </summary>
public class ResultManager : Singleton<ResultManager> {
  public StageResultInformWindow stageResultInformWindow;
  public GameObject[] aniObjs;
  public GameObject noWeaponInformStrObj;
  public TotalRankUpWindow rankUpWindow;
  public ResultUserRankItem resultUserRankItem;
  public UIGrid conditionGrid;
  public UIGrid resultWeaponGrid;
  /// <summary>
  /// Bundles the climb total score and its breakdown so that SuccessGetRewardData can copy both
  /// into the public fields read by StageResultInformWindow and ResultUserRankItem.
  /// </summary>
  public class ClimbTopResultData {
    public int totalScore;
    public ClimbScoreInform climbScoreInform;

    public ClimbTopResultData(int totalScore_, ClimbScoreInform climbScoreInform_) {
      totalScore = totalScore_;
      climbScoreInform = climbScoreInform_;
    }
  }

  public CharacIconItem[] mvpCharacIconItems;
  List<ResultWeaponItem> _resultWeaponItems;

  Dictionary<int, int> _resultComposeSuccessList;

  MySecurityInt _seconds, _lastFlowTime;
  bool _isClear;
  public bool isNewRecordInClimbRank;

  MySecurityInt _result_monKillCount;
  MySecurityInt[] _result_MvpCharacIds, _result_MvpKills;
  MySecurityInt _result_bossKillCount;

  /// <summary>
  /// Per weapon slot: total gauge gain in level units (1.0 means one full level) and the gauge
  /// fraction to end on.
  /// </summary>
  float[] _resultWeaponExpAddValues;
  float[] _resultWeaponExpGagePercents;
  float _resultUserExpValue;
  float _resultUserAddExpValue;
  int _startUserLevel;
  int _resultUserLevel;
  int _selectingWeaponCount;
  int[] _resultWeaponGrades;
  int[] _resultWeaponTranscends;
  public int needHeart;
  public int totalScore;
  public ClimbScoreInform climbScoreInform;
  List<RewardItem> _rewardItems;
  UserLevelData _preUserLevelData;
  int[][] _preWeaponData;
  WeaponData[] _wds;
  int _preStageValue;
  public int preRank;

  public List<int[]> curClearRewards;

  public bool IsClear {
    get { return _isClear; }
  }

  bool _isFinalStageClear;

  public ResultManager() {
  }

  void OnDestroy() {
    base.OnDestroy();
    DestroyLink.Play(this);
  }

  /// <summary>
  /// Runs before any reward is known, so every value copied here is the state to compare against
  /// later.
  /// </summary>
  void Awake() {

    PartyEvent.PartyEventManager.LoadEventPrefabs();

    GameObject itemListObj = Resources.Load("Result/Prefabs/ResultWeaponItem") as GameObject;
    _resultWeaponItems = new List<ResultWeaponItem>();

    bool isExpand = Singleton<AbillityManager>.Instance.IsUsing(AbillityType.Expand_WeaponSet) ? true : false;
    // Slots 0-7 hold the selected weapon group; with the Expand_WeaponSet ability, slots 8-15 hold
    // a second group.
    int count = (isExpand ? 16 : 8);

    _preWeaponData = new int[count][];
    _wds = new WeaponData[count];

    for (int i = 0; i < count; i++) {
      GameObject go = GameObject.Instantiate(itemListObj) as GameObject;
      go.transform.parent = resultWeaponGrid.transform;
      go.transform.localScale = Vector3.one * 0.6f;
      ResultWeaponItem wpnItem = go.GetComponent<ResultWeaponItem>();
      // Slots 8 and above are flagged as sub group; SuccessGetRewardData shows only 30% of the
      // weapon exp for them.
      if (i >= 8) {
        wpnItem.isSubGroup = true;
      } else {
        wpnItem.isSubGroup = false;
      }
      _resultWeaponItems.Add(wpnItem);
    }

    // Each group occupies 8 consecutive entries of wds, so group 2 starts at index 16.
    int gidx = (int)PlayerData.Instance.weaponEquipData.GroupIdx * 8;
    int idx = 0;
    for (int i = gidx; i < gidx + 8; i++) {
      WeaponData wd = PlayerData.Instance.weaponEquipData.wds[i];
      _wds[idx] = wd;
      // Entry layout is {tableId, 0, exp, level, level}; only indices 2 (exp) and 3 (level) are
      // read later. The ints are copied now, so later reads of wd.exp and wd.level are measured
      // against them.
      _preWeaponData[idx++] = (wd == null ? null : new int[] { wd.weaponTableId, 0, wd.exp, wd.level, wd.level });
    }

    if (isExpand) {
      // The expanded set always reads entries 16-23, whatever the selected group is.
      gidx = (int)16;
      for (int i = gidx; i < gidx + 8; i++) {
        WeaponData wd = PlayerData.Instance.weaponEquipData.wds[i];
        _wds[idx] = wd;
        _preWeaponData[idx++] = (wd == null ? null : new int[] { wd.weaponTableId, 0, wd.exp, wd.level, wd.level });
      }
    }

    _preUserLevelData = new UserLevelData(PlayerData.Instance.userLevelData.curExp, PlayerData.Instance.userLevelData.maxExp, PlayerData.Instance.userLevelData.curLevel);

    resultWeaponGrid.Reposition();

    _resultWeaponExpAddValues = new float[count];
    _resultWeaponExpGagePercents = new float[count];
    _resultWeaponGrades = new int[count];
    _resultWeaponTranscends = new int[count];


    rankUpWindow.gameObject.SetActive(false);

    Time.timeScale = 1f;
    noWeaponInformStrObj.SetActive(false);

    _resultComposeSuccessList = new Dictionary<int, int>();


    StageManager.Instance.GetDatas(out _isClear, out _result_bossKillCount, out _result_monKillCount, out _seconds, out _lastFlowTime, out _resultComposeSuccessList, out curClearRewards, out _result_MvpCharacIds, out _result_MvpKills);

    // Resets these saved-progress keys once the result data has been taken from StageManager.
    PlayerPrefs.SetInt("isSaved", 0);
    PlayerPrefs.SetString("managerData", string.Empty);
    PlayerPrefs.SetString("data", string.Empty);

    CharacIconItem ci;
    // Item 0 shows the first MVP with name and grade colour; items 1..n below show each MVP with
    // its kill count instead of a name.
    if (_result_MvpCharacIds.Length > 0) {
      ci = mvpCharacIconItems[0];
      int cid = _result_MvpCharacIds[0].Value;
      ci.characId = cid;
      ci.characIcon.atlas = GameManager.Instance.GetCharacIconAtlas(cid);
      ci.characIcon.spriteName = GameManager.Instance.s_CharacNames[cid];
      ci.characIcon.MakePixelPerfect();
      string evolveStr = ((GameManager.Instance.characterInform[cid] == null) ? CharacBookLobby.GetEvolveLevelString(0) : CharacBookLobby.GetEvolveLevelString(GameManager.Instance.characterInform[cid].EvolveExp));
      ci.rankIcon.spriteName = "grade_" + evolveStr + "_s";
      ci.rankIcon.MakePixelPerfect();
      ci.nameLabel.text = GameManager.Instance.GetCharacName(cid);
      ci.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(cid);
    }

    for (int i = 0; i < _result_MvpCharacIds.Length; i++) {
      ci = mvpCharacIconItems[i + 1];
      int cid = _result_MvpCharacIds[i].Value;
      ci.characId = cid;
      ci.characIcon.atlas = GameManager.Instance.GetCharacIconAtlas(cid);
      ci.characIcon.spriteName = GameManager.Instance.s_CharacNames[cid];
      ci.characIcon.MakePixelPerfect();
      string evolveStr = ((GameManager.Instance.characterInform[cid] == null) ? CharacBookLobby.GetEvolveLevelString(0) : CharacBookLobby.GetEvolveLevelString(GameManager.Instance.characterInform[cid].EvolveExp));
      ci.rankIcon.spriteName = "grade_" + evolveStr + "_s";
      ci.rankIcon.MakePixelPerfect();

      ci.nameLabel.text = _result_MvpKills[i].Value + Localization.Get("@Kill");
    }

    // All icons start hidden; _PlayMvpCharacAnimation reveals them later.
    for (int i = 0; i < mvpCharacIconItems.Length; i++) {
      mvpCharacIconItems[i].gameObject.SetActive(false);
    }

    foreach (GameObject obj in aniObjs) {
      obj.SetActive(false);
    }

    IngameStageType stageType = GameManager.Instance.GetIngameStageType(StageManager.Instance.stageId.Value);

    if (stageType == IngameStageType.climbTop) {
      preRank = PlayerData.Instance.myClimbRankData.rank;
      // A negative rank is replaced with the total user count, so being unranked compares as last
      // place when StageResultInformWindow checks for a new record.
      if (preRank < 0) {
        preRank = PlayerData.Instance.myClimbRankData.totalUser;
      }
      _preStageValue = 210;

      // At most 4 MVP ids are sent for climb rewards.
      int[] mvpCharacIds = new int[(_result_MvpCharacIds.Length > 3) ? 4 : _result_MvpCharacIds.Length];

      for (int i = 0; i < mvpCharacIds.Length; i++) {
        mvpCharacIds[i] = _result_MvpCharacIds[i].Value;
      }

      ConnectServer.Instance.WaitGetClimbRewards(_isClear, StageManager.Instance.stageId, StageManager.Instance.lastWave, (int)StageManager.Instance.mainSkillType, StageManager.Instance.getSoul, StageManager.Instance.getDarkSoul, StageManager.Instance.useSoul, StageManager.Instance.useDarkSoul, _seconds, _lastFlowTime, mvpCharacIds, StageManager.Instance.climbTopDatas);
    } else if (stageType == IngameStageType.abyss) {
      // A failed abyss run makes no server call and goes straight to building the screen with no
      // rewards.
      if (_isClear) {
        ConnectServer.Instance.WaitRecvAbyssReward(StageManager.Instance.stageId.Value, _seconds.Value);
        PlayerData.Instance.UpdateAchieveData(AchieveCategory.war, 2, 1, true);
      } else {
        SuccessGetRewardData(false, 0, new List<ResourceData>());
      }

    } else {
      _preStageValue = PlayerData.Instance.GetMyMaxStageLevel();

      StartCoroutine(DelayStartGetStageRewards());
    }
  }

  /// <summary>
  /// Waits frame by frame until the lobby inventory atlas exists before requesting normal stage
  /// rewards.
  /// </summary>
  IEnumerator DelayStartGetStageRewards() {
    while(LobbyManager.Instance.inventoryAtlas == null) {
      yield return null;
    }

    ConnectServer.Instance.WaitGetStageRewards(_isClear, StageManager.Instance.stageId, StageManager.Instance.lastWave, _seconds, StageManager.Instance.selectedDifficult, curClearRewards);
  }

  /// <summary>
  /// Builds every result widget in its starting state and then starts _Start. It runs after the
  /// reward data is known; the abyss failure path calls it from Awake with bestSecs 0 and an empty
  /// list.
  /// </summary>
  public void SuccessGetRewardData(bool isFinalStageClear, int bestSecs, List<ResourceData> rewardDatas, ClimbTopResultData climbTopResultData = null) {
    if (climbTopResultData != null) {
      totalScore = climbTopResultData.totalScore;
      climbScoreInform = climbTopResultData.climbScoreInform;
    }

    StageInformLobby stageInformLobby = new StageInformLobby();
    stageInformLobby.Init();

    WeaponLobby wpnLobby = new WeaponLobby();
    wpnLobby.Init();


    _rewardItems = new List<RewardItem>();
    int rewardCount = 0;
    int resultUserExp = 0;
    int resultWeaponExp = 0;
    foreach (ResourceData rd in rewardDatas) {
      GameObject go = GameObject.Instantiate(Resources.Load("Result/Prefabs/RewardItem")) as GameObject;
      go.transform.parent = conditionGrid.transform;
      go.transform.localScale = Vector3.one;
      // Lays rewards out 6 per row, 150 units apart; e.g. the 7th reward (rewardCount 6) goes to
      // (0, -150).
      go.transform.localPosition = new Vector3((rewardCount % 6) * 150, (rewardCount / 6) * -150);
      RewardItem rewardItem = go.GetComponent<RewardItem>();
      rewardItem.isGet = true;
      _rewardItems.Add(rewardItem);

      rewardItem.rewardType = ConnectServer.Instance.GetIntRewardType(rd);
      int cnt = ConnectServer.Instance.GetIntRewardCount(rd);
      // Reward types below 500 are used as character indices. The rank-up icon shows when the
      // character already has at least the level-1 evolve exp and cnt exceeds the exp above its
      // current level threshold, e.g. evolveExp 120, threshold 100, cnt 30 gives 20 - 30 < 0, so
      // it shows.
      if (rewardItem.rewardType < 500) {
        CharacterInform ci = GameManager.Instance.characterInform[rewardItem.rewardType];
        int evolveExp = ci.EvolveExp;
        int evolveLevel = CharacBookLobby.GetEvolveLevel(evolveExp);
        int needExpSub = evolveExp - CharacBookLobby.GetNeedExp(evolveLevel);
        rewardItem.rankUpIcon.SetActive(evolveExp >= CharacBookLobby.GetNeedExp(1) && needExpSub - cnt < 0);
      } else {
        rewardItem.rankUpIcon.SetActive(false);
      }

      // Each match assigns rather than adds, so if a list held several exp rewards, the last one
      // would set the shown value.
      if (rd.type == RewardType.exp) {
        resultUserExp = cnt;
      } else if (rd.type == RewardType.weaponExp) {
        resultWeaponExp = cnt;
      }

      stageInformLobby.GetRewardsIcon(rewardItem, cnt, -1, 144, false);
      rewardCount++;
    }

    // Rewards start hidden; _Start reveals them one every 0.25 s.
    for (int i = 0; i < _rewardItems.Count; i++) {
      _rewardItems[i].gameObject.SetActive(false);
    }

    for (int i = 0; i < _resultWeaponItems.Count; i++) {
      WeaponData wd = _wds[i];
      // Empty slots are hidden; the weapon animation skips inactive items and does not count them
      // in _selectingWeaponCount.
      if(wd == null) {
        _resultWeaponItems[i].gameObject.SetActive(false);
        continue;
      }
        int preCurExp = _preWeaponData[i][2];
        int preLevel = _preWeaponData[i][3];

        // rci is declared inside the loop, so each atlas callback sets its own slot's icon even if
        // it runs later.
        ResultWeaponItem rci = _resultWeaponItems[i];
        GameManager.Instance.GetWeaponAtlas(wd.weaponId, (atlas) => {
          rci.icon.atlas = atlas;
          rci.icon.spriteName = wd.weaponId.ToString();
          rci.icon.MakePixelPerfect();
        });
      rci.bg.spriteName = wpnLobby.weaponBgPreName + Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);
      rci.gradeSprite.spriteName = "grade" +
          Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);

        _resultWeaponGrades[i] = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);
        _resultWeaponTranscends[i] = wd.transcendCount;
        rci.level = preLevel;

        // Weapons already at max level for their grade and transcend count show MAX with a full
        // bar; their add values stay 0 and the animations skip them by the label text.
        if (preLevel >= Singleton<WeaponDataManager>.Instance.GetMaxLevel(_resultWeaponGrades[i], _resultWeaponTranscends[i])) {
          rci.levelLabel.text = Localization.Get("@ItemLevelMax");
          rci.expLabel.text = Localization.Get("@Max");
          rci.expSlider.value = 1f;
        } else {
          rci.levelLabel.text = Localization.Get("@ItemLevel") + preLevel;
          int curExp = preCurExp;
          int maxExp = Singleton<WeaponDataManager>.Instance.GetCurMaxExp(preLevel);
          // Integer arithmetic before the float conversion: 100 weapon exp shows as 30 for a sub
          // group slot, and 15 shows as 4.
          float wpnExp = rci.isSubGroup ? resultWeaponExp * 30 / 100 : resultWeaponExp;

          float weaponExpGage = (float)curExp / (float)maxExp;

          rci.expSlider.value = weaponExpGage;
          rci.expLabel.text = Localization.Get("@Exp") + " +" + wpnExp;

          int updatedExp = wd.exp;
          int updatedLv = wd.level;
          // The gain in level units is the rest of the old level, plus 1 for each level passed
          // through, plus the fraction of the new level. E.g. level 5 at 30/100 up to level 7 at
          // 50/200 gives 0.7 + 1 + 0.25 = 1.95.
          if (updatedLv > preLevel) {
            int preLevelGrade = preLevel / 10;

            _resultWeaponExpAddValues[i] = 1f - ((float)curExp / (float)maxExp);
            _resultWeaponExpAddValues[i] += (float)(updatedLv - preLevel - 1);
            maxExp = Singleton<WeaponDataManager>.Instance.GetCurMaxExp(updatedLv);
            _resultWeaponExpAddValues[i] += ((float)updatedExp / (float)maxExp);
            _resultWeaponExpGagePercents[i] = (float)updatedExp / (float)maxExp;

            int updatedLevelGrade = updatedLv / 10;

            // Queues a new-skill lobby popup when a weapon above grade 1 with id below 450 crosses
            // a multiple of 10, e.g. level 9 to 11.
            if (_resultWeaponGrades[i] > 1 && updatedLevelGrade > preLevelGrade && wd.weaponId < 450) {
              PlayerData.Instance.lobbyPopupDataList.Add(new LobbyPopupData(LobbyPopupType.weapon, new object[] { wd, preLevel, WeaponInformType.newSkill }));
            }

          } else {
            _resultWeaponExpGagePercents[i] = (float)updatedExp / (float)maxExp;
            _resultWeaponExpAddValues[i] = (float)((updatedExp) - (curExp)) / (float)maxExp;
          }

        }
        // Counts every non-empty slot, maxed weapons included; zero shows the no-weapon notice.
        _selectingWeaponCount++;
      
    }

    IngameStageType stageType = GameManager.Instance.GetIngameStageType(StageManager.Instance.stageId.Value);
    stageResultInformWindow.Set(stageType, bestSecs, _seconds.Value);

    if (_selectingWeaponCount <= 0) {
      noWeaponInformStrObj.SetActive(true);
    }

    int preUserLevelCurExp = _preUserLevelData.curExp;
    int preUserLevelCurLevel = _preUserLevelData.curLevel;
    int preUserLevelMaxExp = _preUserLevelData.maxExp;

    int preLevelRank = PlayerData.Instance.GetLevelRank(preUserLevelCurLevel);
    int preLevelTier = PlayerData.Instance.GetLevelTier(preUserLevelCurLevel);

    _startUserLevel = preUserLevelCurLevel;

    int curUserLevelCurExp = PlayerData.Instance.userLevelData.curExp;
    int curUserLevelCurLevel = PlayerData.Instance.userLevelData.curLevel;
    _resultUserLevel = curUserLevelCurLevel;

    float beforeLevelUpExpGage = (float)preUserLevelCurExp / (float)preUserLevelMaxExp;

    resultUserRankItem.levelUpIcon.SetActive(false);
    resultUserRankItem.icon.spriteName = "level" + preLevelRank;
    resultUserRankItem.icon.MakePixelPerfect();
    resultUserRankItem.icon.transform.localScale = Vector3.one * 0.85f;
    resultUserRankItem.tier.spriteName = "tier" + preLevelTier;
    resultUserRankItem.expLabel.text = Localization.Get("@EXP") + " +" + resultUserExp;
    resultUserRankItem.expSlider.value = beforeLevelUpExpGage;

    // Same level-unit scheme as weapons: from level 10 at 0.6 to level 12 at 0.3, the first pass
    // adds 0.4, the second adds 1 because the gauge was reset to 0, and the final fraction adds
    // 0.3, for a total of 1.7.
    if (curUserLevelCurLevel > preUserLevelCurLevel) {
      float levelupGage = 0f;
      do {
        levelupGage += (1f - beforeLevelUpExpGage);
        preUserLevelCurLevel++;
        beforeLevelUpExpGage = 0f;
      }
      while (curUserLevelCurLevel > preUserLevelCurLevel);
      int curUserLevelMaxExp = PlayerData.Instance.userLevelData.maxExp;

      _resultUserExpValue = (float)curUserLevelCurExp / (float)curUserLevelMaxExp;
      levelupGage += _resultUserExpValue;

      _resultUserAddExpValue = levelupGage;
    } else {
      // Without a level-up, the current exp is measured against the old level's max exp.
      _resultUserExpValue = (float)curUserLevelCurExp / (float)preUserLevelMaxExp;
      _resultUserAddExpValue = _resultUserExpValue - beforeLevelUpExpGage;
    }

    resultUserRankItem.newIcon.gameObject.SetActive(false);
    resultUserRankItem.icon.GetComponent<LPositionAnimation>().enabled = false;
    resultUserRankItem.icon.GetComponent<LRotationAnimation>().enabled = false;

    _isFinalStageClear = isFinalStageClear;

    StartCoroutine(_Start());

    GameManager.Instance.SetCharacAndWeaponShaders(GameManager.Instance.lobbyShader);
  }

  /// <summary>
  /// Runs the reveal sequence. The aniObjs array must hold at least 6 panels, because indices 0-5
  /// are switched on in order with fixed delays.
  /// </summary>
  IEnumerator _Start() {
    if (PlayerData.Instance.dailyQuest != null) {
      PlayerData.Instance.dailyQuest(_isClear, _result_monKillCount, _seconds, _resultComposeSuccessList, StageManager.Instance.stageId, StageManager.Instance.lastWave);
    }
    if (PlayerData.Instance.dailyQuestRenew != null) {
      PlayerData.Instance.dailyQuestRenew(0, _isClear, _result_bossKillCount, _result_monKillCount, _seconds, _resultComposeSuccessList, StageManager.Instance.stageId, StageManager.Instance.lastWave);
    }

    int stageId = StageManager.Instance.stageId.Value;
    IngameStageType stageType = GameManager.Instance.GetIngameStageType(stageId);

    // Climb stages pass 0 here, so any new-stage popup value for them would be -1.
    int newStageValue = (stageType == IngameStageType.climbTop) ? 0 : PlayerData.Instance.GetMyMaxStageLevel();

    if (_isFinalStageClear) {
      PlayerData.Instance.lobbyPopupDataList.Add(new LobbyPopupData(LobbyPopupType.newStageOpened, (newStageValue - 1)));
    }

    LobbySoundManager.Instance.PlayStageSound(_isClear);

    aniObjs[0].SetActive(true);

    if (stageType == IngameStageType.climbTop) {
      yield return new WaitForSeconds(3f);
    } else {
      yield return new WaitForSeconds(2f);
    }

    aniObjs[1].SetActive(true);

    yield return StartCoroutine(_PlayMvpCharacAnimation());

    yield return new WaitForSeconds(0.5f);

    aniObjs[2].SetActive(true);

    for (int i = 0; i < _rewardItems.Count; i++) {
      yield return new WaitForSeconds(0.25f);
      _rewardItems[i].gameObject.SetActive(true);
    }

    yield return new WaitForSeconds(0.5f);

    aniObjs[3].SetActive(true);

    aniObjs[4].SetActive(true);

    // Both gauge coroutines are started without waiting, so they run together while the last panel
    // appears after 0.5 s.
    StartCoroutine(_PlayWeaponExpAnimation());
    StartCoroutine(_PlayUserExpAnimation());

    needHeart = StageManager.Instance.usedHeart;

    yield return new WaitForSeconds(0.5f);

    aniObjs[5].SetActive(true);
  }

  void RankUpAnimation(int preRank, int nextRank) {
    resultUserRankItem.newIcon.spriteName = "level" + nextRank;
    resultUserRankItem.newIcon.gameObject.SetActive(true);
    resultUserRankItem.icon.GetComponent<LPositionAnimation>().enabled = true;
    resultUserRankItem.icon.GetComponent<LRotationAnimation>().enabled = true;
  }

  /// <summary>
  /// Spreads the total gain over 100 frames, 1% per frame. Each time the bar passes 1 it wraps to
  /// the remainder and advances _startUserLevel, updating tier and possibly rank.
  /// </summary>
  IEnumerator _PlayUserExpAnimation() {
    for (int i = 0; i < 100; i++) {
      yield return null;
      resultUserRankItem.expSlider.value += (_resultUserAddExpValue * 0.01f);
      if (resultUserRankItem.expSlider.value >= 1f) {
        resultUserRankItem.expSlider.value--;

        resultUserRankItem.levelUpIcon.SetActive(false);
        // Switching the icon off and on again re-activates it even when it is already showing.
        resultUserRankItem.levelUpIcon.SetActive(true);

        int preRank = PlayerData.Instance.GetLevelRank(_startUserLevel);
        _startUserLevel++;

        int nextRank = PlayerData.Instance.GetLevelRank(_startUserLevel);
        int nextTier = PlayerData.Instance.GetLevelTier(_startUserLevel);

        if (nextRank > preRank) {
          RankUpAnimation(preRank, nextRank);
        }
        resultUserRankItem.tier.spriteName = "tier" + nextTier;
      }
    }

    // Snaps to the exact final value. If float rounding stopped the loop one wrap short, the final
    // level's rank and tier are applied here.
    resultUserRankItem.expSlider.value = _resultUserExpValue;
    if (_startUserLevel < _resultUserLevel) {
      resultUserRankItem.levelUpIcon.SetActive(false);
      resultUserRankItem.levelUpIcon.SetActive(true);
      int preRank = PlayerData.Instance.GetLevelRank(_startUserLevel);

      int nextRank = PlayerData.Instance.GetLevelRank(_resultUserLevel);
      int nextTier = PlayerData.Instance.GetLevelTier(_resultUserLevel);

      if (nextRank > preRank) {
        RankUpAnimation(preRank, nextRank);
      }
      resultUserRankItem.tier.spriteName = "tier" + nextTier;
    }


  }

  /// <summary>
  /// Moves every active, non-maxed weapon bar 2% of its total gain per frame for 50 frames,
  /// wrapping at 1 and raising the level shown in the label.
  /// </summary>
  IEnumerator _PlayWeaponExpAnimation() {
    int weaponScrollCount = 0;
    for (int j = 0; j < 50; j++) {
      yield return null;
      for (int i = 0; i < _resultWeaponItems.Count; i++) {
        if (_resultWeaponItems[i].gameObject.activeSelf &&
            _resultWeaponItems[i].levelLabel.text != Localization.Get("@ItemLevelMax")) {
          _resultWeaponItems[i].expSlider.value += (_resultWeaponExpAddValues[i] * 0.02f);

          if (_resultWeaponItems[i].expSlider.value >= 1f) {
            _resultWeaponItems[i].expSlider.value--;
            _resultWeaponItems[i].levelUpIcon.SetActive(false);
            _resultWeaponItems[i].levelUpIcon.SetActive(true);

            string curLvStr = _resultWeaponItems[i].levelLabel.text;
            // The current level is recovered by stripping the localized level prefix from the
            // label and parsing what remains.
            string levelStr = curLvStr.Replace(Localization.Get("@ItemLevel"), string.Empty);
            int replaceLv = int.Parse(levelStr) + 1;
            int maxLv = Singleton<WeaponDataManager>.Instance.GetMaxLevel(_resultWeaponGrades[i], _resultWeaponTranscends[i]);
            // Passing the max level switches the label to MAX. Later frames and the final pass
            // then skip this item because of that label.
            if (replaceLv > maxLv) {
              _resultWeaponItems[i].levelLabel.text = Localization.Get("@ItemLevelMax");
              _resultWeaponItems[i].expSlider.value = 1f;
              _resultWeaponItems[i].levelUpIcon.SetActive(false);
              break;
            }
            _resultWeaponItems[i].levelLabel.text = Localization.Get("@ItemLevel") + replaceLv;
          }
        }
        weaponScrollCount++;
      }
    }

    // Final pass sets exact gauges and labels from the current weapon data, whatever the per-frame
    // steps added up to.
    for (int i = 0; i < _resultWeaponItems.Count; i++) {
      if (_resultWeaponItems[i].gameObject.activeSelf &&
            _resultWeaponItems[i].levelLabel.text != Localization.Get("@ItemLevelMax")) {
        _resultWeaponItems[i].expSlider.value =
          _resultWeaponExpGagePercents[i];
        // A gain that lands exactly on a level boundary ends with an empty bar, so the level-up
        // icon is shown to mark it.
        if (_resultWeaponExpGagePercents[i] < 0.001f && _resultWeaponExpAddValues[i] > 0.001f) {
          _resultWeaponItems[i].levelUpIcon.SetActive(true);
        }
        int maxLv = Singleton<WeaponDataManager>.Instance.GetMaxLevel(_resultWeaponGrades[i],_resultWeaponTranscends[i]);
        if (_wds[i].level >= maxLv) {
          _resultWeaponItems[i].levelLabel.text = Localization.Get("@ItemLevelMax");
          _resultWeaponItems[i].expSlider.value = 1f;
        } else {
          _resultWeaponItems[i].levelLabel.text = Localization.Get("@ItemLevel") +
            _wds[i].level;
        }
      }
    }



  }

  /// <summary>
  /// Counts down from the last icon index to 0, one every 0.1 s, so the per-MVP entries appear from
  /// last to first and the top MVP (index 0) appears last. Indices above the MVP count stay hidden.
  /// </summary>
  IEnumerator _PlayMvpCharacAnimation() {
    if (_result_MvpCharacIds.Length < 1) {
      yield break;
    }

    int mvpCharacCount = mvpCharacIconItems.Length - 1;
    while (mvpCharacCount >= 0) {
      if(mvpCharacCount <= _result_MvpCharacIds.Length) {
        mvpCharacIconItems[mvpCharacCount].gameObject.SetActive(true);
      }

      yield return new WaitForSeconds(0.1f);

      --mvpCharacCount;

    }
  }
}


/// <summary>
/// Holds the user level widgets that ResultManager drives. It also shows the climb score breakdown
/// from ResultManager.climbScoreInform.
/// </summary>
public class ResultUserRankItem : MonoBehaviour {
  public GameObject levelUpIcon;
  public UISprite icon;
  public UISprite tier;
  public UISprite newIcon;


  public UISlider expSlider;
  public UILabel expLabel;
  void OnDestroy() {
    DestroyLink.Play(this);
  }

  /// <summary>
  /// Formats the climb score breakdown into a confirm dialog. The bonus fields are scaled by 0.01
  /// before formatting, and the wave shown is lastWave - 1.
  /// </summary>
  public void ShowStandardScore() {
    ClimbScoreInform climbScoreInform = Singleton<ResultManager>.Instance.climbScoreInform;

    string additionalStr = string.Empty;
    // The ability bonus line is added only when that bonus is positive.
    if(climbScoreInform.abilBonus > 0) {
      additionalStr = string.Format(Localization.Get("@ResultAdditionalText"), climbScoreInform.abilBonus * 0.01f);
    }

    string descStr = 
      string.Format(Localization.Get("@ResultText"),
      climbScoreInform.lastWave - 1, LobbyManager.Instance.SecondsToTimeStr(climbScoreInform.seconds), 
      LobbyManager.Instance.SecondsToTimeStr(climbScoreInform.totalSkipTime), 
      LobbyManager.Instance.Number2DotNumberStr(climbScoreInform.timeScore),
      climbScoreInform.compose * 0.01f,
      climbScoreInform.kill * 0.01f,
      climbScoreInform.destroyStone * 0.01f,
      climbScoreInform.quest * 0.01f,
      additionalStr,
      climbScoreInform.rankBonus * 0.01f,
      LobbyManager.Instance.Number2DotNumberStr(climbScoreInform.totalBonusScore)
      );

    ConfirmWindow confirmWindow = LobbyManager.Instance.confirmWindow;
    string okBtnStr = Localization.Get("@Confirm");
    confirmWindow.ShowConfirmWindow(descStr, RewardType.none, 0, 0, null, false, okBtnStr, null, false, null);

  }

  public void Confirm(RewardType priceType, int price, int additionalVal) {
  }

}
