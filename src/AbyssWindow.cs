/*
 * Lobby screen for the abyss floors, whose stage ids start above 1000. The reply passed to
 * SuccessGetRewardList supplies the highest cleared floor, the floor count and a per-floor reward
 * table. Init then selects the next floor, loads its illustration, requests its stage data and
 * shows the next milestone's rewards. SuccessGetStageData refreshes the heart cost, floor label,
 * first-clear rewards and boss skill icons. OnNext steps the shared SelectStageId within limits,
 * OnTapRank switches between the dungeon and ranking views, and ranking rows are fetched in pages
 * as rows are bound.
 */
using UnityEngine;
using System.Collections;
using Coroutine = System.Collections.IEnumerator;
using System;
using System.Collections.Generic;

public class AbyssWindow : MonoBehaviour {
    public UISprite illerSprite;
    public GameObject ruleWindowObj;
    public RewardItem[] rewardItems;
    public RewardItem[] firstRewardItems;
    /// <summary>
    /// Per-floor reward table indexed by stageId - 1001; each entry is a list of (type, count)
    /// vectors.
    /// </summary>
    public IntVector2[][] clearRewards;
    public AbyssRewardsWindow abyssRewardsWindow;
    public UILabel heartLabel;
    public UILabel floorLabel;
    public UILabel nextImportantFloorRewardLabel;
    public Action<int> getStageAction;

    /// <summary>
    /// Highest cleared floor id and number of floors. Both stay null until the first reward list is
    /// stored.
    /// </summary>
    MySecurityInt _level;
    MySecurityInt _stageCount;
    /// <summary>
    /// Highest cleared floor, capped so that Level + 1 never passes the last floor. With 30 floors,
    /// level 1030 gives 1029. Before any data arrives it is 0.
    /// </summary>
    public int Level {
        get {
            if (_level == null || _stageCount == null) { return 0; }
            int temp;
            if (_level.Value >= 1000 + _stageCount.Value) {
                temp = 1000 + _stageCount.Value -1;
            } else {
                temp = _level.Value;
            }
            return temp;
        }
    }

    /// <summary>
    /// Heart cost of the selected floor, handed to GameStart.
    /// </summary>
    int _needHearts;

    void OnDestroy() {
        DestroyLink.Play(this);
    }

    void Awake() {
        // -1 means no previous skill id exists yet for the first icon atlas lookup.
        _preSkillId = -1;
        ruleWindowObj.SetActive(false);
        abyssRewardsWindow.gameObject.SetActive(false);
        rankingDatas = new Dictionary<int, AbyssRankData>();
    }

    void OnEnable() {
        // The screen is rebuilt from stored data only when both the reward list and the level
        // exist; otherwise the reward list is requested from the server again.
        if (abyssRewardsWindow.abyssRewardInforms == null) {
            ConnectServer.Instance.WaitGetAbyssRewardList();
        } else if (_level != null) {
            Init();
        } else {
            ConnectServer.Instance.WaitGetAbyssRewardList();

        }

        // Ranking is fetched only while none has been stored.
        if (rankingDatas.Count == 0) {
            UpdateRankData();
        }

    }

    void _UpdateIller(int stageId) {
        // Ten floors share one illustration: floors 1001 to 1010 load abyssIller0, and 1011 to
        // 1020 load abyssIller1.
        int num = (stageId - 1001) / 10;
        BannerTextureManager.Instance.GetTexture("abyssIller" + num + ".png", (Texture2D tex) => {
            if (tex == null) { return; }
            // The texture goes onto the atlas material itself, so every sprite drawing from that
            // atlas shows it.
            illerSprite.atlas.spriteMaterial.mainTexture = tex;
            illerSprite.MakePixelPerfect();
        });
    }
    void UpdateScene(StageData sd,int stageId) {
        // Floors already cleared cost no hearts; other floors cost the first heart bundle value.
        _needHearts = (_level.Value >= stageId) ? 0 : sd.heart_bundleId[0];
        heartLabel.text = _needHearts.ToString();

        floorLabel.text = string.Format(Localization.Get("@AbyssLevel"), stageId - 1000);

        ShowRewards();
    }
    public void SuccessGetRewardList(int level, int stageCount, IntVector2[][] dataVecs) {
        // The rewards window receives the raw level, and Init runs before getStageAction, so the
        // callback sees a filled screen.
        abyssRewardsWindow.SuccessGetRewardList(level, dataVecs);
        _level = new MySecurityInt(level);
        _stageCount = new MySecurityInt(stageCount);
        clearRewards = dataVecs;
        Init();

        if (getStageAction != null) {
            getStageAction(level);
        }
    }
    void Init() {
        // Selects the floor after the capped cleared floor, for example 1013 when 1012 is cleared.
        SelectStageLobby.Instance.SelectStageId.Value = Level+1;
        _UpdateIller(Level + 1);
        SelectStageLobby.Instance.GetStageData(Level + 1);
        // Rounds to the milestone above the cleared floor: level 1012 gives (12 * 0.2 + 1) floored
        // to 3, then 15, with data index 14.
        int levelIdx = Mathf.FloorToInt((_level.Value - 1000) * 0.2f + 1) * 5;
        int dataIdx = levelIdx - 1;
        int count = 0;
        // There is no next milestone once it would pass the floor count. With 30 floors and level
        // 1030, levelIdx is 35, which exceeds 30.
        if (levelIdx > _stageCount.Value) {
            nextImportantFloorRewardLabel.text = Localization.Get("@NoneNextImportantFloor");
            count = 0;
        } else {
            nextImportantFloorRewardLabel.text = string.Format(Localization.Get("@NextImportantFloorClearReward"), levelIdx);
            count = clearRewards[dataIdx].Length;
        }


        // Milestone rewards fill firstRewardItems from the front, and the loop below hides the
        // rest.
        for (int i = 0; i < count; i++) {
            int type = clearRewards[dataIdx][i].x;
            int rewardCount = clearRewards[dataIdx][i].y;
            RewardItem ri = null;
            ri = firstRewardItems[i];
            ri.gameObject.SetActive(true);
            ri.rewardType = type;
            StageInformLobby.Instance.GetRewardsIcon(ri, rewardCount, -1, 120);
        }
        for (int i = count; i < firstRewardItems.Length; i++) {
            firstRewardItems[i].gameObject.SetActive(false);
        }
    }

    public void SuccessGetStageData(StageData sd, int stageId, bool isFirstData = true) {
        UpdateScene(sd, stageId);

        SetBossSkillIcons(sd.bossSkills);
    }

    public void ShowRewards() {
        int stageId = SelectStageLobby.Instance.SelectStageId.Value;
        bool isGoldForFirst = false;
        bool isMatForFirst = false;
        int count = 0;
        // First-clear rewards show only for the floor right after the cleared one. Any other floor
        // leaves count at 0, so every slot is hidden.
        if (_level.Value + 1 == stageId) {
            stageId -= 1001;
            count = clearRewards[stageId].Length;
            for (int i = 0; i < clearRewards[stageId].Length; i++) {
                IntVector2 iv = clearRewards[stageId][i];
                int type = iv.x;
                // The first gold entry and the first weaponExp entry are skipped. Every other
                // reward keeps the slot matching its position in the list, so the slots at skipped
                // positions are not filled here.
                if (type == (int)RewardType.gold && isGoldForFirst == false) {
                    isGoldForFirst = true;
                } else if (type == (int)RewardType.weaponExp && isMatForFirst == false) {
                    isMatForFirst = true;
                } else {
                    int rewardCount = iv.y;
                    RewardItem ri = null;
                    ri = rewardItems[i];
                    ri.gameObject.SetActive(true);
                    ri.rewardType = type;
                    StageInformLobby.Instance.GetRewardsIcon(ri, rewardCount, -1, 120);


                }
            }
        }
        for (int i = count; i < rewardItems.Length; i++) {
            rewardItems[i].gameObject.SetActive(false);
        }
    }
    public void GameStart() {
        // Starts the selected floor with the heart cost worked out in UpdateScene.
        MainLobby.Instance.GameStart(SelectStageLobby.Instance.SelectStageId, new MySecurityInt(0), false, new MySecurityInt(_needHearts));
    }

    public void OnShowRuleWindow() {
        ruleWindowObj.SetActive(true);
    }
    public void OnShowRewardWindow() {
        abyssRewardsWindow.gameObject.SetActive(true);
    }
    public void OnNext(bool isPre) {
        int stageId = SelectStageLobby.Instance.SelectStageId.Value;
        if (isPre) {
            stageId -= 1;
            // 1001 is the first floor; stepping below it shows a popup and changes nothing.
            if (stageId <= 1000) {
                LobbyManager.Instance.PopupMessage(Localization.Get("@AbyssFirstFloor"), 45);
                return;
            }
            SelectStageLobby.Instance.SelectStageId.Value--;
        } else {
            stageId += 1;
            // Moving up stops past the last floor, or at more than one floor beyond the capped
            // cleared floor. With Level 1012, moving to 1013 is allowed and moving to 1014 is
            // refused.
            if (stageId > 1000 + _stageCount.Value) {
                LobbyManager.Instance.PopupMessage(Localization.Get("@DiscoveredYet"), 45);
                return;
            }else if( stageId -1 > Level) {
                LobbyManager.Instance.PopupMessage(Localization.Get("@ClearToNextLevel"), 45);
                return;
            }
            SelectStageLobby.Instance.SelectStageId.Value++;
        }
        // Both the illustration and the stage data are requested again for the new floor.
        _UpdateIller(SelectStageLobby.Instance.SelectStageId.Value);
        SelectStageLobby.Instance.GetStageData(SelectStageLobby.Instance.SelectStageId.Value);
    }

    public GameObject[] dungeonListUIs;
    public GameObject[] rankingListUIs;
    public UIDraggablePanel2 udp;
    /// <summary>
    /// Ranking rows keyed by their 1-based rank, filled page by page by UpdateRankData.
    /// </summary>
    public Dictionary<int, AbyssRankData> rankingDatas;

    /// <summary>
    /// Depths shift by 3 in each direction, so every tap on must be matched by a tap off on the
    /// same tab. id 0 shows the dungeon view and any other id shows the ranking view.
    /// </summary>
    public void OnTapRank(bool isOn, int id, Transform tf) {
        if (isOn) {
            var widgets = tf.GetComponentsInChildren<UIWidget>();

            foreach (var widget in widgets) {
                widget.depth += 3;
            }
            var label = tf.GetComponentInChildren<UILabel>();
            label.gradientTop = new Color32(255, 254, 251, 255);
            label.gradientBottom = new Color32(227, 187, 100, 255);
            label.transform.localPosition = Vector3.up * 49;

            var sprite = tf.GetComponentInChildren<UISprite>();
            // Any existing _P is stripped before it is added, so the pressed suffix appears only
            // once.
            sprite.spriteName = sprite.spriteName.Replace("_P", string.Empty) + "_P";
            if (id == 0) {
                foreach (var dm in dungeonListUIs)
                    dm.SetActive(true);
                foreach (var r in rankingListUIs)
                    r.SetActive(false);
            } else {
                foreach (var dm in dungeonListUIs)
                    dm.SetActive(false);
                foreach (var r in rankingListUIs)
                    r.SetActive(true);
            }

        } else {
            var widgets = tf.GetComponentsInChildren<UIWidget>();

            foreach (var widget in widgets) {
                widget.depth -= 3;
            }
            var label = tf.GetComponentInChildren<UILabel>();
            label.gradientTop = new Color32(204, 182, 154, 255);
            label.gradientBottom = new Color32(145, 130, 110, 255);
            label.transform.localPosition = Vector3.up * 39;

            var sprite = tf.GetComponentInChildren<UISprite>();
            sprite.spriteName = sprite.spriteName.Replace("_P", string.Empty);
        }
    }
    void UpdateRankData() {
        // Asks for ranks starting just after those already stored. Entries are merged by rank,
        // with duplicates overwritten, and an empty page returns without rebuilding the list.
        ConnectServer.Instance.WaitRecvAbyssRanking(rankingDatas.Count + 1, (AbyssRankData[] list) => {
            Debug.Log("WaitRecvAbyssRanking > " + list.Length);
            if (list.Length == 0) { return; }
            for(int i = 0; i < list.Length; i++) {
                if (rankingDatas.ContainsKey(list[i].ranking)) {
                    rankingDatas[list[i].ranking] = list[i];
                } else {
                    rankingDatas.Add(list[i].ranking, list[i]);
                }
            }
            UpdateRankList();
        });
    }
    public void UpdateRankList() {
        udp.Init(rankingDatas.Count, (item, index, isUpdateAll) => {
            var comp = item.Target.GetComponent<TopRankItem>();

            AbyssRankData temp;
            if (rankingDatas.TryGetValue(index + 1, out temp)) {
                // accuPlayTime is read as seconds and shown as days.hours:minutes:seconds; for
                // example, 90061 gives 01.01:01:01.
                comp.timePlusBonusScoreLabel.text = string.Format(@"{0:dd\.hh\:mm\:ss}", new TimeSpan(0, 0, temp.accuPlayTime));
                comp.waveLabel.text = string.Format(Localization.Get("@AbyssClearFloor"), temp.floor);
                comp.rankLabel.text = temp.ranking.ToString();
                comp.rankIcon.spriteName = "bg_Rank" + (temp.ranking - 1);
                comp.nameLabel.text = temp.userName;
                // Each tier covers five user levels: level 12 gives ceil(2.4) = 3, which picks the
                // sprite level3.
                comp.tierIcon.spriteName = "level" + Mathf.Ceil((float)temp.userLevel * 0.2f);
            } else {
                comp.timePlusBonusScoreLabel.text = string.Empty;
                comp.waveLabel.text = string.Empty;
                comp.rankLabel.text = string.Empty;
                comp.rankIcon.spriteName = string.Empty;
                comp.nameLabel.text = string.Empty;
                comp.tierIcon.spriteName = string.Empty;
            }

            // Binding rows 10, 20 and so on up to 90 fetches the next page when the rank after
            // that row is missing; row 90 is the last one that triggers a fetch.
            if (!rankingDatas.ContainsKey((index+1) + 1) && (index+1) % 10 == 0 && index < 99) {
                UpdateRankData();
            }

        }, false);
    }

    Character _skillParentCharac;
    GameObject bossSkillNode;
    List<AbyssBossSkill> skillIcons;
    int _preSkillId;
    UnityEngine.Coroutine settingCoroutine;
    /// <summary>
    /// Icon objects are created on the first call and reused afterwards. An earlier setup that is
    /// still running is stopped, so only the latest skill set fills the icons.
    /// </summary>
    public void SetBossSkillIcons(int[][] skillDatas) {
        if (bossSkillNode == null) {
            // An empty object with a Character component hosts the boss skill components from
            // which the icon data is read.
            bossSkillNode = new GameObject();
            bossSkillNode.AddComponent<Character>();
            bossSkillNode.transform.parent = dungeonListUIs[1].transform;
            bossSkillNode.transform.localPosition = new Vector3(0, -175, 0);
            bossSkillNode.transform.localScale = Vector3.one;
        }

        if (skillIcons == null) {
            skillIcons = new List<AbyssBossSkill>();
            // Four icon objects are made. Reading CachedTr here also fills the field that
            // AbyssBossSkill.OnPress reads.
            for (int i = 0; i < 4; i++) {
                var temp = (GameObject)Instantiate(Resources.Load("Lobby/Prefabs/AbyssBossSkill"));
                var tempSi = temp.GetComponent<AbyssBossSkill>();
                tempSi.CachedTr.parent = bossSkillNode.transform;
                tempSi.CachedTr.localScale = Vector3.one * 0.9f;
                tempSi.CachedTr.localPosition = Vector3.zero;
                tempSi.CachedGO.SetActive(false);
                skillIcons.Add(tempSi);
            }
        } else {
            for (int i = 0; i < skillIcons.Count; i++) {
                skillIcons[i].CachedGO.SetActive(false);
            }
        }

        if (settingCoroutine != null) { StopCoroutine(settingCoroutine); }
        settingCoroutine = StartCoroutine(SettingBossSkillIcons(skillDatas));

    }
    Coroutine SettingBossSkillIcons(int[][] skillDatas) {
        var target = bossSkillNode.GetComponent<Character>();

        var isHavedSkill = false;
        // Destroyed is called on each existing skill component, and two frames pass only when
        // there was at least one.
        foreach (var sb in target.GetComponents<D0_SkillBase>()) {
            if (sb == null) { continue; }
            isHavedSkill = true;
            sb.Destroyed(sb, false);
        }
        if (isHavedSkill) {
            yield return null;
            yield return null;
        }

        PlayManager.Instance.GetMonSkillFromArrayData(target, skillDatas);

        int totalCount = skillDatas.Length;
        // Icons are centred and spaced 140 apart: three skills give x = -140, 0 and 140.
        float initPosX = -70 * (totalCount-1);

        int i = 0;
        foreach (var sb in target.GetComponents<D0_SkillBase>()) {
            sb.UpdateSkillInformValue();
            // The skill, the previous id and the slot go in as parameters, so each atlas callback
            // keeps its own values rather than the loop's later ones.
            Action<D0_SkillBase, int, int> act 
                = (skillBase, preSkillId, iconIdx) => {
                    GameManager.Instance.GetSkillIconAtlas(skillBase.SkillId, preSkillId, (UIAtlas atlas) => {
                        skillIcons[iconIdx].icon.atlas = atlas;
                        skillIcons[iconIdx].icon.spriteName = GameManager.Instance.s_CharacNames[skillBase.SkillId];
                        skillIcons[iconIdx].icon.localSize = new Vector2(112, 112);

                        skillIcons[iconIdx].CachedGO.SetActive(true);
                        var lpos = skillIcons[iconIdx].CachedTr.localPosition;
                        lpos.x = initPosX + (140 * iconIdx);
                        skillIcons[iconIdx].transform.localPosition = lpos;

                        skillIcons[iconIdx].skillName = skillBase.mySkillInform.skillName;
                        skillIcons[iconIdx].skillInform = skillBase.mySkillInform.GetSkillInform();

                    });
                };
            // _preSkillId carries the previous skill id into the next lookup, including lookups in
            // later calls.
            act(sb, _preSkillId, i++);

            _preSkillId = sb.SkillId;
        }

        settingCoroutine = null;
    }
}

/// <summary>
/// One ranking entry from the server. ranking is the 1-based key used in rankingDatas, and
/// accuPlayTime is in seconds.
/// </summary>
public class AbyssRankData {
    public int ranking;
    public string userName;
    public int floor;
    public int accuPlayTime;
    public int userLevel;
}
