/*
 * Sets up and starts one in-game play session for PlayManager. Awake chooses between load mode and
 * fresh mode from PlayerPrefs and freezes time. It then creates the sub-managers, UI camera,
 * artifacts, weapon info panel, pooled effects and the three upgrade shops. It parks the event
 * manager, UI camera and climb-top manager in ObjectPoolManager. PopPlayObjects takes those pooled
 * objects out again: a fresh game calls it at the end of Awake, while a loaded game leaves it for
 * the load step. The Start coroutine then restores a saved session through SaveAndLoad or begins a
 * fresh one, redraws the UI, and hands off to _StartPopCharac, which spawns the stage's opening
 * characters on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using CALVITIA;
using Firebase.Auth;
using System.Text;
using TaldaNix;

public partial class PlayManager : ManagerBase
{
    /// <summary>
    /// Activates the objects that Awake pushed into ObjectPoolManager, so it only works after Awake
    /// has run. It pops the event manager, the UI camera at x = 1000 (where it was loaded), the
    /// climb-top manager on climbTop stages only, and artifacts under keys "Artifact0" to
    /// "Artifact2". An empty magic slot was never pushed, so NoActivePop gives null for it and the
    /// null check skips it.
    /// </summary>
    public void PopPlayObjects(IngameStageType stageType)
    {
        ObjectPoolManager.Pop("EventManager", Vector3.zero);
        ObjectPoolManager.Pop("UICam", Vector3.right * 1000f);
        if (stageType == IngameStageType.climbTop)
        {
            ObjectPoolManager.Pop("ClimbTopManager", Vector3.zero);
        }
        for(int i = 0; i < 3; i++)
        {
            GameObject go = ObjectPoolManager.NoActivePop("Artifact" + i);
            if(go != null)
            {
                go.SetActive(true);
            }
            
        }
    }

    /// <summary>
    /// Outside the play scene (TaldaNixManager.IsNotPlayScene), Awake stops after the shared
    /// managers and the buff particle names are made. In that case the UI, weapon, artifact and
    /// stat setup and every later *Awake helper are skipped, and Start exits early in the same
    /// case.
    /// </summary>
    void Awake()
    {
        // Load mode needs the isSaved flag above zero and both saved strings non-empty. Start
        // clears all three after a load, so the next launch is fresh unless a new save is written.
        if (PlayerPrefs.GetInt("isSaved") > 0 && PlayerPrefs.GetString("managerData", null) != string.Empty && PlayerPrefs.GetString("data", null) != string.Empty)   // 저장할만할 기록이 있는 상태이면
        {
            // 로딩모드
            GameManager.Instance.isLoadingIngame = true;
            // In load mode the stage comes from the saved stageId key instead of the lobby's
            // current stage.
            stageId = new MySecurityInt(PlayerPrefs.GetInt("stageId"), MySecurity.MySecurityType.none);
        }
        else
        {
            // 비로딩모드
            GameManager.Instance.isLoadingIngame = false;
            // A fresh game uses the stage the lobby left in GameManager.curStageId.
            stageId = GameManager.Instance.curStageId;
        }

        // 타임스케일 처음엔 멈춰접속
        Time.timeScale = 0f;
        // Time is frozen before anything spawns, and Start later changes it through PauseGame,
        // ResumeGame or TimeScale. RandomManager must be initialised before GetRan hands out the
        // generator that myRan uses just below.
        RandomManager.Init();
        myRan = RandomManager.GetRan();
        IsBlockMoveAnywhere = false;

        // 변수 초기화
        _instance = this;   // 전역접근자
        _parityVal = string.Empty;
        // _parityVal becomes a run of 'z' characters whose length is drawn from myRan.Ran(0, 10).
        // After a load, Start doubles that length, so 3 characters become 6.
        int parityLen = myRan.Ran(0, 10);
        for (int i = 0; i < parityLen; i++)
        {
            _parityVal += 'z';
        }
        // The shop id range includes the start and excludes the end, so the shop loop at the end
        // of Awake builds ids 450, 451 and 452.
        _shopStartIdx = new MySecurityInt(450, MySecurity.MySecurityType.none);
        _shopEndIdx = new MySecurityInt(453, MySecurity.MySecurityType.none);
        // _startCharacPopCount counts opening spawns that are already counted as done.
        // _AddStartCharacPopCount raises it, and a loaded game resumes _StartPopCharac from this
        // index.
        _startCharacPopCount = 0;

        // 각종 매니저 붙여넣기(이들 매니저는 플레이생성 및 매니저생성 스크립트가 아닌 바로 이 스크립트에서 붙여넣는것이 순서상 맞음.)
        MyMathManager.SetTrigonometric();   // 삼각함수 설정
        // These three managers and the sound setup are created in both scene modes, ahead of the
        // early return for non-play scenes.
        GameObject characManagerObj = new GameObject("CharacManager"); // 캐릭매니저 생성
        characManagerObj.AddComponent<CharacManager>();
        GameObject monsterManagerObj = new GameObject("MonsterManager"); // 몬스터매니저 생성
        monsterManagerObj.AddComponent<MonsterManager>();
        GameObject buffCollectManagerObj = new GameObject("BuffCollectManager"); // 버프수집매니저
        buffCollectManagerObj.AddComponent<BuffCollectManager>();
        SoundAwake();

        if (TaldaNixManager.IsNotPlayScene)
        {
            // One particle name per buff type, from "bufParticle0" to "bufParticle" +
            // (MAX_BUFF_TYPE_COUNT - 1).
            s_BufParticles = new string[MAX_BUFF_TYPE_COUNT];
            for (int i = 0; i < MAX_BUFF_TYPE_COUNT; i++)
            {
                s_BufParticles[i] = "bufParticle" + i;
            }
            return;
        }
        else
        {
            // 해당 씬 로딩완료됐을 때 호출되는 이벤트에 OnSceneLoaded 함수 추가
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnLoaded;
            // Everything from here to the end of this branch runs only in the play scene.
            GameObject parallelManagerObj = new GameObject("ParallelManager");
            parallelManagerObj.AddComponent<ParallelManager>();
            item_genLackOfUnitPercent = new MySecurityFloat(0f);// 잠겨있는에센스슬롯 무시 퍼센트
            // Counters are wrapped in MySecurityInt or MySecurityFloat and read through .Value.
            // The second constructor argument picks the MySecurityType for each counter.
            _stageLevel = new MySecurityInt(0, MySecurity.MySecurityType.wave);    // 스테이지레벨 초기화
            _flowTime = new MySecurityInt(0, MySecurity.MySecurityType.flowTime);  // 인게임 흐른 시간초기화
            _selectedDifficult = PlayerData.Instance.selectedDifficult;  // 로비에서 선택한 난이도 불러옴
            _curClearRewards = PlayerData.Instance.curClearRewards;  // 로비에서 누적한 보상 불러옴
            receiveJewelPercentWhenSell = 0.1f; // 캐릭터, 장비 등을 판매했을 때 다이아를 받는 퍼센트 값
            // Four end-game bonus percents, indices 0 to 3, all starting at zero.
            item_gameEndBonusPercent = new MySecurityFloat[4];
            for (int i = 0; i < 4; i++)
            {
                item_gameEndBonusPercent[i] = new MySecurityFloat(0f);   // 게임엔드보너스 증가율 퍼센트 값
            }
            _soul = new MySecurityInt(0);  // 소울 초기화
            _darkSoul = new MySecurityInt(0, MySecurity.MySecurityType.darkSoul);  // 다크소울 초기화

            _useSoul = new MySecurityInt(0);
            _useDarkSoul = new MySecurityInt(0);
            _getSoul = new MySecurityInt(0);
            _getDarkSoul = new MySecurityInt(0);

            _normalMaxSize = 51.2325f;   // 양 최대 사이즈
            _storyMaxSize = 46f;     // 스토리모드 시 양 최대 사이즈
            _inventoryMaxSize = 46f;   // 인벤토리 윈도우 시 양 최대 사이즈
            _playMinSize = 15f;   // 플레이 최소 사이즈
            _playMaxSize = 28.5f;   // 플레이 최대 사이즈
            // PvP raises the outer size limit to 48 instead of 36.
            _afterMaxSize = DefineManager.IsPvp ? 48f : 36f;    // 그 이상의 최대 사이즈
            stageType = GameManager.Instance.GetIngameStageType(stageId.Value);
            // Only stage id 602 sets _isFairGame. A fair game replaces every weapon entry with the
            // no-weapon text below and skips skill point entries whose key is 800 or more.
            if (stageId.Value == 602)
            {
                _isFairGame = true;
            }
            else
            {
                _isFairGame = false;
            }

            string path = "Play/UI/Prefabs/UI Camera";
            // The UI camera is loaded at x = 1000, away from the play area, which is the same
            // offset PopPlayObjects uses when it pops it. PlayUI and the version label are read
            // from this camera object.
            UICam = GameManager.Instance.LoadPrefab(path, transform, new Vector3(1000f, 0, 0), Vector3.one).GetComponent<Camera>();  // UI카메라 프리팹 받아옴
            GameManager.Instance.PerfectResolution();
            playUI = UICam.GetComponent<PlayUI>();
            playUI.versionSprite.Text = "v" + PlayerData.Instance.myVersion;

            // 마나 풀만들기
            GameObject manaObj = new GameObject("ManaManager");
            // ManaManager is parented to the instance set at the top of Awake and pooled under its
            // own name.
            manaObj.transform.parent = Instance.transform;
            manaObj.name = "ManaManager";
            manaObj.AddComponent<ManaManager>();
            ObjectPoolManager.Push("ManaManager", manaObj);
            stopUI = playUI.stopUI;  // 정지UI 불러옴
            // 스탑UI 특별규칙 설명버튼 비활성화
            stopUI.GetComponent<StopUI>().specialRuleSprite.MyColor = Color.gray;
            // The special-rule button in the stop UI starts grey, and its collider is turned off
            // so it cannot be clicked.
            stopUI.GetComponent<StopUI>().specialRuleSprite.GetComponent<BoxCollider2D>().enabled = false;

            // UI스프라이트 할당
            ShowCharCount = playUI.ShowCharCount;  // 캐릭개수 텍스트 스프라이트 받아옴
            ShowCharMaxCount = playUI.ShowCharMaxCount;  // 캐릭최대개수 텍스트 스프라이트 받아옴
            ShowSoul = playUI.ShowGold;          // 소울보유량 텍스트 스프라이트 받아옴
            ShowDarkSoul = playUI.ShowJewel;      // 다크소울보유량 텍스트 스프라이트 받아옴
            // FindChild follows a fixed child path, so renaming "Upper" or "FastForwardButton" in
            // the UI camera prefab makes this lookup fail.
            _fastForwardButton = UICam.transform.FindChild("Upper").FindChild("FastForwardButton").gameObject;  // 빨리감기 버튼 받아옴
            artifactsBg = UICam.transform.FindChild("Artifacts").gameObject;

            artifacts = new GameObject[3];
            artifactSkillBases = new ArtifactSkillBase[3];
            // Each filled magic slot loads its artifact prefab by itemId and stores the slot index
            // in ArtifactSkillBase.myIdx. It is then pooled as "Artifact" + slot, the key
            // PopPlayObjects activates; empty slots get no object.
            for (int i = 0; i < 3; i++)
            {
                MagicData magicData = PlayerData.Instance.magicEquipData.mds[i];
                if (magicData != null)
                {
                    GameObject artifact = GameManager.Instance.LoadPrefab("Artifacts/InGame/Prefabs/" + magicData.itemId, transform, Vector3.zero, Vector3.one);
                    artifact.GetComponent<ArtifactSkillBase>().myIdx = i;
                    string name2 = "Artifact" + i;
                    artifact.name = name2;
                    ObjectPoolManager.Push(name2, artifact);
                }
                else
                {
                    PlayerData.Instance.magicEquipData.mds[i] = null;
                }
            }

            // 무기 정보창 세팅
            weaponInformObj = new GameObject("weaponInformObj");
            weaponInformObj.transform.parent = playUI.weaponInformWindow.transform;
            grade1Generator = new Grade1Generator();  // 마법무기 생성 클래스 생성
            weaponNameStr = new string[8];
            // Both arrays hold one entry per weapon slot, 0 to 7, and every slot below receives a
            // name and a description list, real or placeholder.
            weaponInformStr = new List<string>[8];

            // 현재 선택된 그룹에 맞추어 인게임 시작시 모든 무기를 불러옴
            int groupPointer = PlayerData.Instance.weaponEquipData.GroupIdx * 8;
            // Counts slots that produced a real info item; when it stays zero, noWeaponInformObj
            // is shown instead.
            int completedInformCount = 0;
            for (int i = 0; i < 8; i++)
            {
                int dataIdx = i + groupPointer;
                WeaponData myData = PlayerData.Instance.weaponEquipData.wds[dataIdx];
                if (_isFairGame == false)
                {
                    if (myData != null)
                    {
                        completedInformCount++;
                        int[] myTypes = myData.type;
                        int[] myStats = myData.stat;
                        GameObject newItem = GameObject.Instantiate((Resources.Load("Play/UI/Prefabs/weaponInformItem") as GameObject));
                        newItem.transform.parent = weaponInformObj.transform;
                        // Items form two columns of four: i / 4 picks the column and i % 4 the
                        // row. Slot 5 lands at x = -19.08 + 38.16 = 19.08, y = 13.8 - 10 = 3.8.
                        newItem.transform.position = new Vector3(-19.08f + 38.16f * (i / 4), 13.8f - i % 4 * 10, 0);
                        newItem.transform.localScale = Vector3.one;
                        WeaponInformItem newInform = newItem.GetComponent<WeaponInformItem>();
                        weaponNameStr[i] = Singleton<WeaponDataManager>.Instance.GetWeaponName(myData.weaponId);
                        weaponInformStr[i] = new List<string>();
                        // A weapon prefab can carry several WeaponBase components, and each one
                        // that applies to this slot adds one description line.
                        GameObject myBase = GameManager.Instance.LoadPrefab("Weapons/Prefabs/" + myData.weaponId, transform, Vector3.zero, Vector3.one);
                        WeaponBase[] wBases = myBase.GetComponents<WeaponBase>();
                        foreach (var basedWeapon in wBases)   // 붙어있는 ~~WeaponBase 스크립트 foreach문
                        {
                            // A mustClassType below 10 ties the component to that one slot index;
                            // a value of 10 or more applies to every slot.
                            if ((basedWeapon.mustClassType < 10) && basedWeapon.mustClassType != i)  // 만약 타입이 10 미만이고 해당 무기에 대응되는 캐릭터타입하고 다르면
                                continue;   // 건너뜀

                            // Converts unlockLevel into an index for the weapon's type and stat
                            // arrays. A level of 30 gives 30 / 10 - 1 = 2, so myTypes[2] and
                            // myStats[2] are passed. Any level below 10 gives -1, and 0 is passed
                            // for both.
                            int getUnlockPointer = basedWeapon.unlockLevel / 10 - 1;
                            basedWeapon.Set(myData.weaponId,
                                            i,
                                            myData.transcendCount,
                                            myData.level,
                                            Singleton<WeaponDataManager>.Instance.weaponInform[myData.weaponId].attackPower.Value,
                                            getUnlockPointer >= 0 ? myTypes[getUnlockPointer] : 0,
                                            getUnlockPointer >= 0 ? myStats[getUnlockPointer] : 0,
                                            false
                                            );
                            // The component's string pieces are joined into a single entry, so a
                            // weapon shows one line per applicable component.
                            if (basedWeapon.informStringList != null)
                            {
                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                foreach (var str in basedWeapon.informStringList)
                                {
                                    sb.Append(str);
                                }
                                weaponInformStr[i].Add(sb.ToString());
                            }
                        }
                        newInform.Set(myData.weaponId, weaponInformStr[i]);
                    }
                    else
                    {
                        // A slot with no equipped weapon gets the localized placeholder name and a
                        // single placeholder description line.
                        weaponNameStr[i] = Localization.Get("@AlertNoEquipWeapon0");
                        weaponInformStr[i] = new List<string>(new string[] { Localization.Get("@AlertNoEquipWeapon1") });
                    }
                }
                else
                {
                    weaponNameStr[i] = Localization.Get("@AlertNoEquipWeapon0");
                    weaponInformStr[i] = new List<string>(new string[] { Localization.Get("@AlertNoEquipWeapon1") });
                }
            }
            // Every info item under weaponInformObj draws at sorting order 310, and the parent is
            // pulled forward to z = -1.
            weaponInformObj.AddComponent<SetChildsSortingOrder>().sortingOrder = 310;
            weaponInformObj.transform.localPosition = new Vector3(0f, 0f, -1f);
            if (completedInformCount > 0)
            {
                playUI.stopUI.GetComponent<StopUI>().noWeaponInformObj.SetActive(false);
            }
            else
            {
                playUI.stopUI.GetComponent<StopUI>().noWeaponInformObj.SetActive(true);
            }
            // 스킬포인트
            if (_isFairGame == true)
            {
                // A fair game applies only skill point entries with keys below 800, while a normal
                // game applies all of them. Keys without a prefab under SkillPoints/Prefabs are
                // skipped. InGameInit is called on the loaded prefab asset itself, with no
                // instance created.
                foreach (KeyValuePair<int, SkillData> sd in PlayerData.Instance.skillLevels)
                {
                    if (sd.Key >= 800)
                    {
                        continue;
                    }
                    GameObject stAblObj = (Resources.Load("SkillPoints/Prefabs/" + sd.Key) as GameObject);
                    if (stAblObj != null)
                    {
                        // 각각의 스킬포인트 스크립트의 함수 호출
                        stAblObj.GetComponent<SkillPointBase>().InGameInit(sd.Value.exp, false);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<int, SkillData> sd in PlayerData.Instance.skillLevels)
                {
                    GameObject stAblObj = (Resources.Load("SkillPoints/Prefabs/" + sd.Key) as GameObject);
                    if (stAblObj != null)
                    {
                        // 각각의 스킬포인트 스크립트의 함수 호출
                        stAblObj.GetComponent<SkillPointBase>().InGameInit(sd.Value.exp, false);
                    }
                }
            }
            for (int i = 0; i < PlayerData.Instance.abillityData.usingAbillityIds.Count; i++)
            {
                // Each ability in use is applied with the current load flag, so it can tell a
                // restored session from a fresh one.
                Singleton<AbillityManager>.Instance.ApplyAbillityInInGame(PlayerData.Instance.abillityData.usingAbillityIds[i], GameManager.Instance.isLoadingIngame);
            }


            UICam.gameObject.name = "UICam";
            // The UI camera is pooled under "UICam" so that PopPlayObjects can take it out again.
            ObjectPoolManager.Push("UICam", UICam.gameObject);
        }

        // 매니저 자료 초기화
        SettingAwake();
        // Reached only in the play scene, because the other branch returns above.
        PositionAwake();
        CharacterAwake();
        MonsterAwake();
        SkillAwake();
        GroupAwake();
        CharacWordAwake();
        _composeSuccessList = new Dictionary<int, int>();   // 합성목록 초기화
        
        // 스테이지별 스토리 나타냄
        GameObject stageDialog = GameManager.Instance.LoadPrefab("Play/StageStorys/" + stageId.Value, null, Vector3.zero, Vector3.one);
        // When no stage-specific story prefab exists, the generic StageDialog is used instead.
        // Stage ids above 10000 are rounded down to a multiple of ten for it, so 10237 becomes
        // 10230.
        if (stageDialog == null)
        {
            stageDialog = GameManager.Instance.LoadPrefab("Play/StageStorys/StageDialog", null, Vector3.zero, Vector3.one);
            int dialogStageId = stageId.Value;
            if (dialogStageId > 10000)
                dialogStageId -= dialogStageId % 10;
            stageDialog.GetComponent<StageDialog>().StageID = dialogStageId;
        }
        // 생성차트 매니저를 사라지도록 몰래 생성시킴
        GameManager.Instance.LoadPrefab("Play/ComposeChart/ComposeChartManager", null, new Vector3(-1500f, 0f, 0f), Vector3.one);

        // 화면 몰라이트(StatusCam 달아짐) 프리팹생성
        statusUI = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/StatusUI", UICam.transform, new Vector3(0, -14.5f, 0), Vector3.one).GetComponent<ShowStatus>();
        // StatusUI hangs under the UI camera at y = -14.5, and the character and monster panels
        // are read from it.
        characUI = statusUI.characUI;
        monUI = statusUI.monUI;

        // 드래그 관련 변수 초기화
        float cos_sin45 = 45f;
        // Drag constants: cos 45° and sin 45° are both about 0.7071, and the 90° - 45° pair gives
        // the same values. _intervalXRotate is cos 60° = 0.5, so its inverse is 2.
        _cosAngle = Mathf.Cos(cos_sin45 * Mathf.Deg2Rad);
        _sinAngle = Mathf.Sin(cos_sin45 * Mathf.Deg2Rad);
        _rightSubCos = Mathf.Cos((90f - cos_sin45) * Mathf.Deg2Rad);
        _rightSubSin = Mathf.Sin((90f - cos_sin45) * Mathf.Deg2Rad);
        _intervalXRotate = Mathf.Cos(60f * Mathf.Deg2Rad);
        _inverseIntervalXRotate = 1f / _intervalXRotate;
        _isTouchedCharac = false;

        // 인게임에서 쓰일 프리팹 불러옴
        {   // 사거리 프리팹
            // Each helper prefab is loaded once and kept hidden until it is needed.
            _showRange = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowRange", null, Vector3.zero, Vector3.one).GetComponent<ShowRange>();
            _showRange.gameObject.SetActive(false);
        }
        _showGoal = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowGoal", null, Vector3.zero, Vector3.one);
        _showGoalAni = _showGoal.GetComponentInChildren<ParticleSprite>();
        _showGoal.SetActive(false);
        _showTargetComplete = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowTargetComplete", null, Vector3.zero, Vector3.one);
        _showTargetComplete.SetActive(false);
        {   // 스킬정보 설명창 프리팹
            showSkillInform = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowSkillInform", transform, Vector3.zero, Vector3.one).GetComponent<ShowSkillInform>();
            showSkillInform.gameObject.SetActive(false);
        }
        showTarget = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowTarget", null, Vector3.zero, Vector3.one).GetComponent<ShowTarget>();
        showLevelUpOb = GameManager.Instance.LoadPrefab("Play/Effects/LevelUp/Prefabs/ShowLevelUp", null, Vector3.zero, Vector3.one).GetComponent<ObjBase>();
        showLevelUpOb.AddComp<SortingOrder>(s_SortingOrder, showLevelUpOb.GetComponent<SortingOrder>());
        showLevelUpOb.go.SetActive(false);

        // 데미지 넘버 변수 초기화
        _damageNumberObs = new ObjBase[_max_damageNumber];
        for (int i = 0; i < _max_damageNumber; i++)
        {
            GameObject ob = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/damageNumber", null, Vector3.zero, Vector3.one);
            _damageNumberObs[i] = ob.GetComponent<ObjBase>();   // 데미지 숫자 스프라이트 넘버 받아옴
            ob.transform.position = Vector3.up * 1000f;
            ob.SetActive(false);
        }

        // 파티클 오브젝트 생성
        MakeParticles();
        {   // 몬스터죽음 파티클
            {   // 일단 보스파티클 2개 생성
                // Pre-made pooled objects: two boss death particles forced to sorting order 1000
                // like the regular ones in MakeParticles, twenty coins, five jewels and twenty
                // critical numbers.
                string pName = "dieParticle_Boss";
                for (int i = 0; i < 2; i++)
                {
                    ObjBase obd = BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Play/Particles/DieParticles/Prefabs/" + pName) as GameObject, 9999);
                    foreach (var go in obd.GetComponentsInChildren<MeshRenderer>())
                    {
                        go.sortingOrder = 1000;
                    }
                }
            }
            {   // 돈파티클 20개 생성
                for (int i = 0; i < 20; i++)
                {
                    ObjBase obd = BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Play/Particles/DieParticles/Prefabs/coin") as GameObject, 9999);
                }
            }
            {   // 다이아파티클 5개 생성
                for (int i = 0; i < 5; i++)
                {
                    ObjBase obd = BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Play/Particles/DieParticles/Prefabs/jewel") as GameObject, 9999);
                }
            }
            {   // 치명타 넘버 생성
                string path = "Play/UI/Prefabs/criticalNumber";
                for (int i = 0; i < 20; i++)
                {
                    ObjBase obd = BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load(path) as GameObject, 9999);
                }
            }
            
        }

        // The event manager always gets DisplayManager and gets AbyssStageManager only on abyss
        // stages. It is then pooled for PopPlayObjects.
        GameObject eventManagerGameObject = GameManager.Instance.LoadPrefab("Play/Event/Prefabs/EventManager", transform, Vector3.zero, Vector3.one);
        eventManagerGameObject.name = "EventManager";
        eventManagerGameObject.AddComponent<DisplayManager>();
        if(stageType == IngameStageType.abyss)
        {
            eventManagerGameObject.AddComponent<AbyssStageManager>();
        }
        ObjectPoolManager.Push("EventManager", eventManagerGameObject);
        print("STageId = " + StageManager.Instance.stageId.Value);

        if(stageType == IngameStageType.climbTop)
        {
            // The climb-top manager exists only on climbTop stages and is pooled under the key
            // PopPlayObjects checks for that stage type.
            GameObject clbManager = new GameObject("ClimbTopManager");
            clbManager.transform.parent = transform;
            clbManager.AddComponent<ClimbTopManager>();
            ObjectPoolManager.Push("ClimbTopManager", clbManager);
        }

        // 로딩을 시작하면 그동안 누가부른지모르는 이벤트매니저, 유저인터페이스 및 경우에 따라 클라임탑매니저는 꺼둬서 이 스크립트에서 껏다켯다가 해야함..걱정여부추가
        // (불러오기면 세이브컨트롤 스크립트가 로딩을 마치고 켠다: PopPlayObjects)
        if (GameManager.Instance.isLoadingIngame == false)
        {
            // A fresh game activates the pooled objects right away, while load mode leaves them in
            // the pool for now.
            PopPlayObjects(stageType);
        }

        // 게임 시작시 캐릭클릭 상태
        curCam = MainCam;
        // The session starts with the main camera selected in the normal location. Both saved
        // camera positions sit 200 units back, and the story one also sits 200 units to the left.
        _clickedType = ClickedType.mainCam;
        _location = Location.normal;
        _preNormalCamPos = new Vector3(0f, 0f, -200f);
        _preStoryCamPos = new Vector3(-200f, 0f, -200f);

        SetEvolveDatas();  // 진화정보 초기화
        _shops = new List<Character>();   // 상점리스트 초기화
        // Ids 450, 451 and 452 map to the gambler, class upgrader and grade upgrader positions.
        // The midpoint default applies only if the id range is widened.
        for (int i = _shopStartIdx.Value; i < _shopEndIdx.Value; i++)
        {
			// 캐릭 상점들 위치배치
			Vector2 shopPos;
            switch (i)
            {
                case 450:
                    shopPos = gamblerPos;
                    break;
                case 451:
                    shopPos = _classUpgraderPos;
                    break;
                case 452:
                    shopPos = _gradeUpgraderPos;
                    break;
                default:
                    shopPos = (gamblerPos + _classUpgraderPos) * 0.5f;
                    break;
            }
            GameObject shop = GameManager.Instance.LoadPrefab("Characs/Prefabs/upgradeShop", transform, shopPos, Vector3.one);

			// 이름정보 할당
			CharacterInform cInform = characterInform[i];
            // Each shop is a Character from the upgradeShop prefab, filled from
            // characterInform[id]. Its shape sits at local zero while height takes interpolateY,
            // and its shadow is scaled by the entry's scale.
            Character shopCh = shop.GetComponent<Character>();
            shopCh.myPos = shopPos;
            shopCh.myAnimation.SortingOrder = 1000;
            shopCh.classType = cInform.classType.Value;
            shopCh.AttributeType = cInform.attribute.Value;
            shopCh.id = i;
			shopCh.myAnimation.CharacName = GameManager.Instance.s_CharacNames[i];
            float newietv = cInform.interpolateY;    // 몬스터 위치보정값
			shopCh.height = newietv;
            shopCh.myShape.localPosition = Vector3.zero;   // 보정값만큼 모양새만 y축이동
            shopCh.myShadow.localScale = Vector3.one * cInform.scale;

            // 겜블러와 강화상점을 인게임 종료시 위치변경을 위해 할당
            if (i == 450)
            {
                // Only the gambler and grade upgrader transforms are kept; the class upgrader's
                // transform is not stored.
                gamblerTf = shop.transform;
            }
            else if (i == 452)
            {
                gradeUpgraderTf = shop.transform;
            }

            // The bobbing animation is disabled while its arrays are filled and enabled
            // afterwards. Keyframes every 60 frames move the sprite from 0.5 up to 1, back to 0.5,
            // down to 0 and back to 0.5, giving a 240-frame loop.
            LPositionAnimation ani = shopCh.myAnimation.gameObject.AddComponent<LPositionAnimation>();
            ani.enabled = false;
            ani.localPos = new Vector3[]
            {
                        new Vector3( 0, 0.5f, 0),
                        new Vector3( 0, 1, 0),
                        new Vector3( 0, 0.5f, 0),
                        new Vector3( 0, 0f, 0),
                        new Vector3( 0, 0.5f, 0)
            };
            ani.easeType = new PosEaseType[] {
                    PosEaseType.EaseOutCubic,
                    PosEaseType.EaseOutCubic,
                    PosEaseType.EaseInCubic,
                    PosEaseType.EaseOutCubic,
                    PosEaseType.EaseInCubic
            };
            ani.frame = new int[]
            {
                        0,
                        60,
                        120,
                        180,
                        240
            };

            ani.isLoop = true;
            ani.enabled = true;
            // 여기서 리스트에 집어넣어 일괄처리
            _shops.Add(shopCh);        // 상점리스트에 추가
        }

        // 스페셜DB확인 되면 특별스테이지관리자를 생성시킨다.
        if (StageManager.Instance.specialDatas != null)
        {
            // The special stage manager is made only when special data exists, and Start checks
            // its Instance to regenerate tiles after a load.
            GameObject special = new GameObject("SpecialStageManager");
            special.AddComponent<SpecialStageManager>();
        }

        // MemoryCleaner runs on each wave-finish bonus event.
        ac_np_waveFinishBonus += MemoryCleaner;
        // Awake subscribers are told that setup finished, with the argument 1.
        if (awakeAction != null)
            awakeAction(1);

        if (DefineManager.IsPvp)
        {
            GameObject pvpManager = new GameObject("PvpManager");
            pvpManager.AddComponent<PvpManager>();
            // In PvP the wave info display switches to its PvP layout, using the fast forward
            // button's transform.
            playUI.showWaveInformItem.SetToPvp(_fastForwardButton.transform);
        }
    }

    /// <summary>
    /// Pre-makes pooled effects: ten monster death particles at sorting order 1000 and three
    /// teleport effects. Awake calls it once, before it makes the boss, coin, jewel and critical
    /// number objects.
    /// </summary>
    public void MakeParticles()
    {
        {   // 몬스터죽음 파티클
            {   // 몬스터 참조 10개 생성
                for (int i = 0; i < 10; i++)
                {
                    ObjBase obd = BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Play/Particles/DieParticles/Prefabs/dieParticle") as GameObject, 9999);
                    foreach (var go in obd.GetComponentsInChildren<MeshRenderer>())
                    {
                        go.sortingOrder = 1000;
                    }
                }
            }
        }
        for (int i = 0; i < 3; i++)
        {   //부활진행 파티클 생성
            ObjBase ob = BaseObjPoolManager.MakeObjFromLoadedObj(null, Resources.Load("Play/Particles/teleportEffect") as GameObject, 9999);
        }
    }

    // 게임시작(Awake에서 부여된 순서대로 실행)
    IEnumerator Start()
    {
        // 픽스드업데이트를 실시간으로 도는 업데이트버튼들 서버를 등록함
        AddOnlyPlaySceneFixedUpdate();
        // Start runs as a coroutine after Awake. isGameStart stays false through all setup and is
        // reset after the waits in the load path. Outside the play scene the coroutine stops right
        // after registering the fixed-update entries.
        isGameStart = false;   // 치명적인 변수문제 해결을 위해 게임시작을 체크해주었음
        if (TaldaNixManager.IsNotPlayScene)  // 인게임에서만 돌아가도록
        {
            yield break;
        }

        SoundStart();

        statusUI.go.SetActive(false);  // 캐릭UI 종료
        // timeCount begins at 1, and a load lowers it by 2 to -1.
        timeCount = 1;    // 타임몇초에 웨이브번호 나타나는지
        if (GameManager.Instance.isLoadingIngame)     // 불러오기로 접속했을 때
        {
            Time.timeScale = 0f;
            showLoading.SetActive(true);
            // Two frames pass, with isGameStart cleared between them, before SaveAndLoad.Load runs
            // with time frozen and the loading screen shown.
            yield return null;
            isGameStart = false;   // 치명적인 변수문제 해결을 위해 게임시작을 체크해주었음
            yield return null;

            // 세이브컨트롤 스크립트로 로딩
            yield return SaveAndLoad.Instance.Load();

            // 로딩으로 바로 접속했기에 타임스케일 강제 조정
            Time.timeScale = 0f;

            // 패리티값 2배로 증식
            int preParityLen = _parityVal.Length;
            // Doubles the length of _parityVal, so a length of 4 becomes 8.
            for (int i = 0; i < preParityLen; i++)
            {
                _parityVal += 'z';
            }

            // 로딩 완료했으면 플레이어 프리팹 저장기록 없앰
            PlayerPrefs.SetInt("isSaved", 0);
            // Clears the saved keys so that Awake's load-mode test fails on the next launch.
            PlayerPrefs.SetString("managerData", string.Empty);
            PlayerPrefs.SetString("data", string.Empty);

            // 웨이브 얼러트 메세지 관련
            timeCount -= 2;
            isGameStart = false;   // 치명적인 변수문제 해결을 위해 게임시작을 체크해주었음
            // 전직상점 전직개수에 맞게 비용수정해줌
            for (int i = 0; i < 8; i++)
            {
                // Class upgrade prices are rebuilt from the restored class levels as price =
                // classUpgrade_StartPrice + classUpgrade_UnitPrice * classLevel. For example,
                // start 100, unit 50 and level 3 give 250, which is stored in column 2 of shop
                // 451's row for each class 0 to 7.
                int idx = ComposeChartManager.Instance.GetClassUpgradeIdx(i);
                int startPrice = ComposeChartManager.Instance.classUpgrade_StartPrice + ComposeChartManager.Instance.classUpgrade_UnitPrice * classLevel[idx];
                ComposeChartManager.Instance.composeChart[451][i][2] = startPrice;
            }
            // 등급 전직상점 등급개수에 맞게 비용수정해줌
            for (int i = 0; i < 6; i++)
            {
                // Grade upgrade prices are refreshed for grades 0 to 5.
                ComposeChartManager.Instance.UpdateGradeUpgradePrice(i);
            }

            // 인게임 종료시 몬스터목록
            List<Character> monList = new List<Character>();
            // The loops run over a copy, so monsterList can change while buffs are re-applied
            // without breaking the enumeration.
            foreach (Character charac in MonsterManager.Instance.monsterList)
            {
                monList.Add(charac);
            }

            // 몬스터 목록 순회 (붙이기 및 버프효과 알맞게 재부여)
            foreach (Character charac in monList)
            {
                charac.hp.UpdateHpBar();   //몬스터 체력바 길이 설정
                if (charac.GetBuffAllInform.buffSerializer == null)
                {
                    // 받아온 버프목록이 없음.
                }
                else
                {
                    // 받아온 버프 순회(캐릭터에 재부여)
                    for (int i = 0; i < charac.GetBuffAllInform.buffSerializer.Count; i++)
                    {
                        // Null entries in a saved buff list are skipped.
                        BuffSerializer bs = charac.GetBuffAllInform.buffSerializer[i];
                        if (bs == null)
                        {
                            continue;
                        }
                        // The saved level is divided by the debuff type's multiplier before it is
                        // re-applied. The remaining time is endTimerFrame minus the current
                        // _timerFrame, so an end at 900 with the timer at 600 leaves 300 frames.
                        bs.bufLevel.Value *= 1f / DebuffManager.GetBuffMulVal(bs.debuffType);
                        DebuffManager.HideGiveDebuff(charac, null, bs.debuffType, bs.endTimerFrame - _timerFrame, bs.bufLevel.Value, bs.bufId, bs.pId);
                    }
                }
            }


            // 인게임 종료시 캐릭터목록
            List<Character> characList = new List<Character>();
            foreach (Character charac in CharacManager.Instance.characList)
            {
                characList.Add(charac);
            }
            // 캐릭터 목록 순회 (붙이기 및 버프효과 알맞게 재부여)
            foreach (Character charac in characList)
            {
                // Sorting order is round(-y * 10), so y = 3.2 gives -32 and y = -1.5 gives 15,
                // which draws lower characters in front.
                charac.myAnimation.SortingOrder = Mathf.RoundToInt(-charac.transform.position.y * 10f);
                charac.attack.ResetBaseAtkParticle(charac.attack.particleId);      // 분리된 공격 프리팹이 인게임에서 바뀌면서 프리팹 할당이 다시 필요
                Instance.GetAudioClip(ref charac.attack.atkAudioClip, charac.atkClipName, true);
                // Each restored character gets its attack particle, audio clip and group
                // registration rebuilt, and then its saved buffs are re-applied the same way as
                // the monsters' debuffs.
                ChangeGroup(charac, true);

                if (charac.GetBuffAllInform.buffSerializer == null)
                {
                    // 받아온 버프목록이 없음.
                }
                else
                {
                    // 받아온 버프 순회(캐릭터에 재부여)
                    for (int i = 0; i < charac.GetBuffAllInform.buffSerializer.Count; i++)
                    {
                        BuffSerializer bs = charac.GetBuffAllInform.buffSerializer[i];
                        if (bs == null)
                        {
                            continue;
                        }
                        bs.bufLevel.Value *= 1f / BuffManager.GetBuffMulVal(bs.buffType);
                        BuffManager.HideGiveBuff(charac, bs.buffType, bs.endTimerFrame - _timerFrame, bs.bufLevel, bs.bufId, bs.pId);
                    }
                }
            }

            // Monster portals are re-enabled if the save was taken while monsters were still
            // spawning.
            if (_isPoppingMonsters)
            {
                for (int i = 0; i < _monPortals.Length; i++)
                {
                    _monPortals[i].SetActive(true);
                }
            }
            if (SpecialStageManager.Instance != null)
            {
                // Calls GenTile once per frame until a call leaves TileWavePointer unchanged, then
                // sets the story zone for the restored wave.
                int pt;
                do
                {
                    pt = SpecialStageManager.Instance.TileWavePointer;   // 타일생성 포인터 변수 저장
                    SpecialStageManager.Instance.GenTile(_stageLevel.Value, 0);
                    yield return null;
                } while (SpecialStageManager.Instance.TileWavePointer != pt);  // 타일생성 포인터 변수가 바뀌지 않을 때까지 타일생성
                SpecialStageManager.Instance.SetStoryzonePointer(_stageLevel.Value);  // 스토리존 설정
            }
            // If the game ended while the load was running, the flag and the queued clear actions
            // are reset so that GameOver runs once with the saved result.
            if (_isGameEnd)  // 몬스터를 자르는 중 웨이브 자동 넘김이 발생했을 때
            {
                _isGameEnd = false;     // 누적 실행된 게임엔드함수를 봉쇄하기 조치
                gameClearAction = null;   // 누적 실행된 몰려있는 액션 해제
                GameOver(_isClear);  // 로딩했는데 로딩하는 몇초 사이에 게임오버된 상태
            }

            else if (StageManager.Instance.startGenCharacs != null && _startCharacPopCount < StageManager.Instance.startGenCharacs.Length)     // 아직 로딩을 다 했다하기엔 타이밍이 아직 아닐 때
            {
                // Opening spawns that were not yet counted as done resume from
                // _startCharacPopCount.
                StartCoroutine(_StartPopCharac(_startCharacPopCount)); // 해당 인덱스부터 시작하여 로딩한 것처럼 코루틴으로 생성시키기(미리깔기팝)
            }

        }

        // Both paths end here. The stop UI is hidden, the game is paused, the loading screen is
        // removed, and every counter display is redrawn from current values.
        stopUI.SetActive(false);        // 스톱유아이 비활성화(다만 안에있는 20개정보중 돌고있지는모름)
        PauseGame();     // 일시정지 해줘서 타임스케일 건드려줌
        showLoading.SetActive(false);   // 일시정지와 정지상태 이벤트는 마찬가지로 먼저 오는 순서의 문제로 지연적 함수호출
        UpdateFastForwardPos();  // 빨리감기 버튼 위치 조정
        UpdateSetting();         // 옵션카메라 업데이트
        ShowSoul.UpdateNumber(false, _soul.Value);        // 창에 골드 업데이트
        ShowDarkSoul.UpdateNumber(false, _darkSoul.Value);    // 창에 다이아 업데이트
        playUI.showWaveInformItem.maxMonNumSprite.UpdateNumber(true, _maxMonCount.Value);  // 최대마릿수 숫자 업데이트
        // The current monster count is drawn blue in PvP and white otherwise.
        playUI.showWaveInformItem.curMonNumSprite.UpdateNumber(true, _monCount.Value, DefineManager.IsPvp ? new Color32(0, 128, 255, 255) : new Color32(255, 255, 255, 255));    // 현재 잡아야 될 마릿수 숫자 업데이트
        // The timer shows the remaining wave time, so a _waveTimer of 60 with 15 elapsed shows 45.
        playUI.showWaveInformItem.timerSprite.UpdateTimer(_waveTimer - _flowTime.Value);   // 타이머 초기화
        playUI.showWaveInformItem.curWaveNumSprite.UpdateNumber(true, _stageLevel.Value);  // 현재 웨이브 숫자 업데이트
        playUI.showWaveInformItem.maxWaveNumSprite.UpdateNumber(true, StageManager.Instance.totalWave);  // 전부 활성화되어있거나 비활성화되어있기에 따로 함수를 호출해줌
        ShowCharCount.UpdateNumber(false, CharacManager.Instance.characList.Count);        // 캐릭수 업데이트

        // 인게임 종료시 있었던 셋팅 적용
        SettingStart();

        // A full collection and finalizer wait run before isGameStart turns true.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        isGameStart = true;    // 이제부터는 게임이 제대로 시작됨을 표시해 줄 변수
        // Start-bonus subscribers are called with 0.
        if (ac_np_startBonus != null)
            ac_np_startBonus(0);
        // The class upgrade discount is capped at 0.5. When the cap applies, the player is told
        // and grade prices 0 to 5 are recomputed.
        if (item_reduceClassUpgradePricePercent > 0.5f)
        {
            item_reduceClassUpgradePricePercent = 0.5f;
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertMaxUpgradeFeeDiscountRate"));
            for (int i = 0; i < 6; i++)
            {
                ComposeChartManager.Instance.UpdateGradeUpgradePrice(i);
            }
        }







        if (GameManager.Instance.isLoadingIngame)     // 불러오기로 접속했을 때
        {
            // The load path continues one frame later and sets speed as 1 + (_curSpeedId - 1) *
            // 0.5, so speed ids 1, 2 and 3 give 1, 1.5 and 2.
            yield return null;  // 한프레임 뒤에 실행시키기 시작(반드시 실행)
            TimeScale = 1f + (_curSpeedId - 1) * 0.5f; // 배속설정
            if (SaveAndLoad.Instance.isLoadFailed)
            {
                UICam.gameObject.SetActive(true);
                // On a failed load the UI camera is forced on and a confirm window is shown. Its
                // callback, LoadingFailed, returns to the lobby.
                playUI.confirmWindow.Show("Loading Failed", "저장 데이터가 손상되었습니다.\n로비로 돌아갑니다.", LoadingFailed, "@Confirm");
                PauseGame();
            }
            else
            {
                // On success the game stops and two frames pass. Then load-complete subscribers
                // run and the load flag is cleared.
                GameStop();
                yield return null;
                yield return null;
                if (loadCompAction != null)
                {
                    loadCompAction();
                }
                GameManager.Instance.isLoadingIngame = false;
            }
            // A loaded session never reaches _StartPopCharac(0), because its opening spawns were
            // resumed from _startCharacPopCount earlier.
            yield break;
        }
        else if (DefineManager.IsPvp)
        {
            // In PvP, the coroutine waits for InitPvp before the fresh-game start.
            yield return Singleton<PvpManager>.Instance.InitPvp();
        }
        // 로딩완료(또는 중도포기) 했으므로 상자 관련 함수 호출
        if (false == GameManager.Instance.isLoadingIngame)     // 불러오기로 접속했을 땐 상자 중간부터 올리기에 이 느낌표가 필수적이다.
        {
            // Reached only in a fresh game, because the load path ends above. The game resumes and
            // spawns the opening characters from index 0.
            ResumeGame();
            StartCoroutine(_StartPopCharac(0));
        }
    }

    void MemoryCleaner(int wave)
    {
        // Bit 4 of the wave number decides: waves 0 to 3 and 8 to 11 update memory, while waves 4
        // to 7 skip it, so wave 5 (0101) skips.
        if ((wave & 0x04) == 0)
        {
            GameManager.Instance.UpdateMemory();
        }
    }

    /// <summary>
    /// Ignores isOk and always loads the "ToLobby" scene.
    /// </summary>
    void LoadingFailed(int isOk)
    {
        TaldaNixManager.LoadScene("ToLobby");
    }
    IEnumerator _AddStartCharacPopCount()
    {
        // WaitForSeconds uses scaled time, so the count trails each spawn by about 0.67 seconds of
        // game time and does not advance while timeScale is 0.
        yield return new WaitForSeconds(0.6666666f);
        _startCharacPopCount++;   // 시작할 때 몬스터 팝업 인덱스가 해당 인덱스+1부터 할당됨
    }

    IEnumerator _StartPopCharac(int startIdx)
    {
        if (StageManager.Instance.startGenCharacs != null)
        {
            // Spawns one opening character every 0.4 seconds, starting at startIdx, in the order
            // listed in startGenCharacs.
            for (int i = startIdx; i < StageManager.Instance.startGenCharacs.Length; i++)
            {
                // 경고 메세지(로딩) 0.4초 간격으로 시작
                yield return new WaitForSeconds(0.4f);
                // 몬스터 등장하기
                int newMonNum = StageManager.Instance.startGenCharacs[i];
                // Positions cycle through characPos by the post-incremented _popCharCount. With 3
                // positions, a count of 4 picks index 1, and the result is shifted up by
                // _mapIntervalY.
                PopCharacter(null, newMonNum, StageManager.Instance.characPos[_popCharCount++ % StageManager.Instance.characPos.Length] + Vector2.up * _mapIntervalY);    // 등장유무 판단차 몬스터 시작위치 만들어진 개수는1단위로 증식

                StartCoroutine(_AddStartCharacPopCount());   // 시작과함께 등장시켜야할 몬스터 개수만큼 더해주어짐
            }
        }
        // After the last spawn and a further wait of about 0.67 seconds, the first-start bonus
        // fires. Background running is then enabled, and PvP adds 0.25 to TimeScale.
        yield return new WaitForSeconds(0.6666f);
        // 등장 몬스터가 있을 시 함수 발동하기
        if (ac_cp_FirstStartBonus != null)
        {
            ac_cp_FirstStartBonus(null);
        }
        Application.runInBackground = true;
        if (DefineManager.IsPvp)
        {
            TimeScale += 0.25f;
        }
    }
}
