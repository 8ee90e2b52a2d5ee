using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Works as a single instance: Init stores it in the static _instance that Instance returns, and
/// OnDestroy clears it.
/// </summary>
public class WeaponLobby: LobbyStage
{
    /// <summary>
    /// EquipWeapon invokes this before equipping; a handler must set isOk to true or the equip is
    /// dropped. idx is the slot within the current group, 0..7.
    /// </summary>
    public delegate void EquipAction(ref bool isOk, int idx);

    public const int MAX_COMPOSE_LIST_INDEX = 2;
    public const int MAX_MAT_INDEX = 3;
    
    /// <summary>
    /// Assigned in Init from LobbyManager's scene_Weapon and holds every sub window this class
    /// opens and closes.
    /// </summary>
    public WeaponWindow weaponWindow;

    /// <summary>
    /// FindMyPositionInChart pushes entries and UndoFindPosition pops them; its count decides
    /// whether the chart's undo button and showing icon are visible.
    /// </summary>
    Stack<ChartPosition> _chartPosStack;

    /// <summary>
    /// 0 : listBase, 1 : levelup, 2 : gradeup, 3 : sell
    /// </summary>
    int _stage;
    public int MAX_SELLCOUNT = 9;
    /// <summary>
    /// SelectBaseWeapon appends the result grade to this prefix, e.g. grade 3 gives "bg_Weapon3".
    /// </summary>
    public string weaponBgPreName = "bg_Weapon";
    /// <summary>
    /// Grade-up materials picked so far, keyed by weaponTableId with weaponId as value; a physical
    /// weapon appears once, while the same weaponId can appear under several keys when copies are
    /// picked.
    /// </summary>
    Dictionary<int, int> selectedWeaponDatas = new Dictionary<int, int>();
    /// <summary>
    /// Prompts for the two-step equip flow: Left is shown when a weapon is chosen first
    /// (TryEquipWeapon), Right when an empty slot is clicked first (ClickedLinkWeaponIcon).
    /// </summary>
    GameObject _plzChoiceWeaponLeft;
    GameObject _plzChoiceWeaponRight;
    /// <summary>
    /// 처음 대상을 보여줄때, 절대 방해하면 안된다.
    /// </summary>
    public WeaponData clickedWd = null;
    /// <summary>
    /// Icon placed off screen in Init. When a weapon has no icon in the current grid, callers put
    /// its data here with Check = true and pass it to ClickedWeaponIcon, so the "already selected"
    /// branch runs and undoes the selection.
    /// </summary>
    public WeaponIconItem tempWii;
    /// <summary>
    /// Pools built inactive in Init: 20 "selected" markers here and 16 "equipped" markers in
    /// equipedStack.
    /// </summary>
    public Stack<GameObject> selectedStack;
    public Stack<GameObject> equipedStack;
    int _canGradeUpCount;
    /// <summary>
    /// Recipes for the current grade-up base, taken from the chart window; entry i belongs to row i
    /// of composableWeaponId, of both _gradeUpMat lists and of showCanComposeWeaponItems.
    /// </summary>
    List<WeaponComposeData> _tempComposeDatas = null;
    /// <summary>
    /// Per recipe row (two rows), the weaponTableIds to send for grade-up: the base first, then
    /// each material placed in that row.
    /// </summary>
    List<int>[] _gradeUpMatPIdxList;
    /// <summary>
    /// Same two rows with weaponIds instead; SuccessWeaponGradeUp hands the chosen row to the
    /// grade-up animation.
    /// </summary>
    List<int>[] _gradeUpMatIdList;
    /// <summary>
    /// Optional; when null, EquipWeapon equips without asking.
    /// </summary>
    public EquipAction equipAction;
    /// <summary>
    /// Snapshot built by SellAllWeapons and read by SellAllConfirm; the two lists line up by index,
    /// and each level is stored as level minus one.
    /// </summary>
    List<WeaponData> _sellAllWeaponDatas = new List<WeaponData>();
    List<int> _sellAllWeaponLevels = new List<int>();

    /// <summary>
    /// Rows shown by udp2: PlayerData's weapons in their sorted order, minus the weapons
    /// SetWeaponDatas finds equipped.
    /// </summary>
    List<WeaponData> weaponDatas;
    /// <summary>
    /// Press time in seconds for each weaponTableId under long-press tracking; an entry exists only
    /// while a press is being tracked.
    /// </summary>
    Dictionary<int, float> accuDict;
    /// <summary>
    /// Running MatItemPressTimeCheck coroutine for each tracked weaponTableId, so that a short
    /// release can stop it.
    /// </summary>
    Dictionary<int, Coroutine> pressCoroutines;
    /// <summary>
    /// It also equals the number of filled slots: insertion writes at this index and increments it,
    /// removal shifts later slots left and decrements it.
    /// </summary>
    int _matPointer; // 재료가 몇번 째에 추가될 지 기억하고 있는 포인터.
    /// <summary>
    /// Slot index saved when an empty slot is clicked first; TryEquipWeapon equips into it once a
    /// weapon is chosen.
    /// </summary>
    int _tempIdx;

    /// <summary>
    /// 2x3 grid of recipe materials for the current grade-up base: row = recipe, column = material,
    /// x = id (-1 when empty), y = count given to InitMatType and IsCanConsume. Flat loops address
    /// it as [i / 3, i % 3], so i = 4 is [1, 1].
    /// </summary>
    IntVector2[,] composableWeaponId;

    /// <summary>
    /// Recipe row chosen in WeaponGradeUp, read again in SuccessWeaponGradeUp.
    /// </summary>
    private int _gradeUpIdx = 0;
    /// <summary>
    /// Becomes true one frame after ShowComposeChart (see _ShowComposeChart) and false in
    /// ShutDownComposeChart.
    /// </summary>
    public bool isShowingComposeChart = false;
    /// <summary>
    /// True while the equip flow waits for its second click, on a slot or on the equip button.
    /// </summary>
    private bool _isPlzChoiceWeapon;
    /// <summary>
    /// Chart tab of the last Find or Undo, or -1 for none; TapGrade clears the undo stack when a
    /// different tab is opened.
    /// </summary>
    private int currentFoundChartTapIdx = -1;

    /// <summary>
    /// Clears the static reference so Instance gives null after destruction, then calls
    /// DestroyLink.Play.
    /// </summary>
    public override void OnDestroy()
    {
        _instance = null;
        DestroyLink.Play(this);
    }
    /// <summary>
    /// Redraws the equip slot icons of the current group. With idx &lt; 0 all eight slots are
    /// redrawn from weaponEquipData and nothing is stored. Otherwise only slot idx changes: the old
    /// weapon's list icon is unchecked, the new one's is checked, and SetIdx stores the change and
    /// receives callback. A null newWeaponData empties the slot.
    /// </summary>
    void UpdateEquipSlot(int idx = -1, WeaponData newWeaponData = null, System.Action callback = null)
    {
        // Start of the current group in the flat wds array, eight slots per group; GroupIdx 1
        // gives slots 8..15.
        int servIdx = PlayerData.Instance.weaponEquipData.GroupIdx * 8;
        if (idx < 0)
        {
            // Full redraw: empty slots are cleared and reset to scale 1, filled ones are bound to
            // their WeaponData.
            for (int i = 0; i < 8; i++)
            {
                WeaponData wd = PlayerData.Instance.weaponEquipData.wds[i + servIdx];
                WeaponIconItem wii = weaponWindow.selectWeaponWindow.weaponIconItems[i];
                if (wd == null)
                {
                    wii.Clear();
                    wii.transform.localScale = Vector3.one;
                }
                else
                {
                    wii.SetWeaponData(wd);
                }
            }
        }
        else
        {
            WeaponIconItem wii = weaponWindow.selectWeaponWindow.weaponIconItems[idx];
            WeaponData oldWd = PlayerData.Instance.weaponEquipData.wds[idx + servIdx];
            //기존에 등록된 주적이 있으면 리스트 표시 체크 취소
            if(oldWd != null)
            {
                WeaponIconItem findedWii = FindWii(oldWd);
                if (findedWii != null)
                    findedWii.Check = false;
            }

            if (newWeaponData == null)
            {
                // 등록 취소인 경우
                wii.Clear();
                wii.transform.localScale = Vector3.one;
            }
            else
            {
                int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(newWeaponData.weaponId);
                WeaponIconItem findedWii = FindWii(newWeaponData);
                if (findedWii != null)
                    findedWii.Check = true;

                wii.SetWeaponData(newWeaponData);
            }
            // Icons change first and the stored data after; callers pass callbacks such as
            // UpdateList, which must run after the change is stored.
            PlayerData.Instance.weaponEquipData.SetIdx(idx + servIdx, newWeaponData,callback);
        }
    }
    /// <summary>
    /// Returns the icon for this weaponTableId from the grid of the current stage, or null. Stages
    /// 0, 3 and any other value search the inventory grid; stage 1 searches the level-up grid and
    /// stage 2 the grade-up grid. -1 means no weapon and returns null.
    /// </summary>
    public WeaponIconItem FindWii(int weaponPrivateIdx)
    {
        if (weaponPrivateIdx == -1)
            return null;
        Transform t;
        switch (_stage)
        {
            case 0:
                t = weaponWindow.inventoryGrid.transform;
                break;
            case 1:
                t = weaponWindow.levelUpWeaponWindow.grid.transform;
                break;
            case 2:
                t = weaponWindow.gradeUpWeaponWindow.grid.transform;
                break;
            case 3:
                t = weaponWindow.inventoryGrid.transform;
                break;
            default:
                t = weaponWindow.inventoryGrid.transform;
                break;
                
        }

        // Only the grid's current child transforms are searched, and each child is expected to
        // carry a WeaponIconItem; a weapon with no icon there gives null.
        foreach (Transform child in t)
        {
            WeaponIconItem wii = child.GetComponent<WeaponIconItem>();
            if (wii.weaponData != null && wii.weaponData.weaponTableId == weaponPrivateIdx)
            {
                return wii;
            }
        }
        return null;
    }
    /// <summary>
    /// Same lookup keyed by wd.weaponTableId. The match is on table id, not on the object, so a
    /// different WeaponData for the same weapon is still found; null wd gives null.
    /// </summary>
    public WeaponIconItem FindWii(WeaponData wd)
    {
        if (wd == null)
            return null;
        Transform t;
        switch (_stage)
        {
            case 0:
                t = weaponWindow.inventoryGrid.transform;
                break;
            case 1:
                t = weaponWindow.levelUpWeaponWindow.grid.transform;
                break;
            case 2:
                t = weaponWindow.gradeUpWeaponWindow.grid.transform;
                break;
            case 3:
                t = weaponWindow.inventoryGrid.transform;
                break;
            default:
                t = weaponWindow.inventoryGrid.transform;
                break;

        }

        foreach (Transform child in t)
        {
            WeaponIconItem wii = child.GetComponent<WeaponIconItem>();
            if (wii.weaponData != null && wii.weaponData.weaponTableId == wd.weaponTableId)
            {
                return wii;
            }
        }
        return null;
    }
    /// <summary>
    /// Item callback passed to udp2.Init that binds row idx of weaponDatas to a recycled list item.
    /// Rows past the end and null entries are left alone, and when isUpdateAll is false an item
    /// already showing the same weaponTableId is skipped.
    /// </summary>
    private void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
    {
        if (idx >= weaponDatas.Count)
            return;
        WeaponIconItem wii = uli.wii;
        WeaponData wd = weaponDatas[idx];
        if (wd == null || (!isUpdateAll && wii.weaponData.weaponTableId == weaponDatas[idx].weaponTableId))
            return;
        wii.SetWeaponData(wd);
        // The icon is checked only if this exact WeaponData object is in one of the current
        // group's eight slots; here the comparison is by reference, not by table id.
        int servIdx = PlayerData.Instance.weaponEquipData.GroupIdx * 8;
        bool isEquiped = false;
        for (int i = servIdx; i < servIdx + 8; i++)
        {
            if (wd == PlayerData.Instance.weaponEquipData.wds[i])
            {
                wii.Check = true;
                isEquiped = true;
                break;
            }
        }
        if (!isEquiped)
            wii.Check = false;
        // List icons are drawn at 90% size; cleared equip slots go back to full size.
        wii.transform.localScale = Vector3.one * 0.9f;
    }
    /// <summary>
    /// Builds the stage once per scene. Outside the Lobby scene only the static instance is set.
    /// Otherwise it creates the containers, pools list icons, spawns tempWii, the marker pools and
    /// the prompts, prepares the two grade-up rows, and puts every sub window in its closed state
    /// with stage 0.
    /// </summary>
    public override void Init()
    {
        _instance = this;
        // _instance is set before this check, so Instance works in other scenes too, but there
        // every other field stays unset.
        if (!TaldaNix.TaldaNixManager.IsScene("Lobby"))
            return;
        composableWeaponId = new IntVector2[2, 3];
        weaponDatas = new List<WeaponData>();
        accuDict = new Dictionary<int, float>();
        pressCoroutines = new Dictionary<int, Coroutine>();
        weaponWindow = LobbyManager.Instance.scene_Weapon;
        weaponWindow.gameObject.SetActive(false);

        // Pre-creates 80 icon objects under the pool name of udp2's template prefab, for the list
        // to reuse.
        ObjectPoolManager.PreMakeObjs(weaponWindow.udp2.TemplatePrefab.name, weaponWindow.gameObject,  Resources.Load("Lobby/Prefabs/Weapon/weaponIcon") as GameObject, 80);

        // Spawned 1500 units to the right, out of view; only its data and Check flag are used.
        GameObject temp = GameManager.Instance.LoadPrefab("Lobby/Prefabs/Weapon/weaponIcon", weaponWindow.transform
            , Vector3.right * 1500f, Vector3.one);
        tempWii = temp.GetComponent<WeaponIconItem>();


        selectedStack = new Stack<GameObject>();
        for (int i = 0; i < 20; i++)
        {
            GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/selected", weaponWindow.transform
                , Vector3.zero, Vector3.one);
            selectedStack.Push(go);
            go.SetActive(false);
        }
        equipedStack = new Stack<GameObject>();
        for (int i = 0; i < 16; i++)
        {
            GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/equipped", weaponWindow.transform
                , Vector3.zero, Vector3.one);
            equipedStack.Push(go);
            go.SetActive(false);
        }
        _plzChoiceWeaponLeft = GameManager.Instance.LoadPrefab("Lobby/Prefabs/plzChoiceWeaponLeft", weaponWindow.transform
                , new Vector3(0,0,0), Vector3.one);
        _plzChoiceWeaponLeft.SetActive(false);
        _plzChoiceWeaponRight = GameManager.Instance.LoadPrefab("Lobby/Prefabs/plzChoiceWeaponRight", weaponWindow.transform
                , new Vector3(0, 0, 0), Vector3.one);
        _plzChoiceWeaponRight.SetActive(false);
        _chartPosStack = new Stack<ChartPosition>();
        // Two rows, matching the two rows of composableWeaponId and the two result panels of the
        // grade-up window.
        _gradeUpMatPIdxList = new List<int>[2];
        _gradeUpMatPIdxList[0] = new List<int>();
        _gradeUpMatPIdxList[1] = new List<int>();
        _gradeUpMatIdList = new List<int>[2];
        _gradeUpMatIdList[0] = new List<int>();
        _gradeUpMatIdList[1] = new List<int>();
        _stage = 0;
        weaponWindow.selectWeaponWindow.gameObject.SetActive(true);
        weaponWindow.levelUpWeaponWindow.gameObject.SetActive(false);
        weaponWindow.gradeUpWeaponWindow.gameObject.SetActive(false);
        weaponWindow.weaponComposeChartWindow.gameObject.SetActive(false);
        weaponWindow.sellWeaponWindow.gameObject.SetActive(false);
        weaponWindow.openedWeaponSkillWindow.gameObject.SetActive(false);
        foreach (GameObject go in weaponWindow.levelUpWeaponWindow.levelUpMatObjs)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in weaponWindow.sellWeaponWindow.sellMatObjs)
        {
            go.SetActive(false);
        }

        weaponWindow.weaponInformWindow.ShutDownWeaponInform();
    }
    /// <summary>
    /// Rebuilds weaponDatas from PlayerData.weaponDatas in their current order, leaving out every
    /// weapon whose table id is shown in a slot icon or stored in the excluded slot ranges.
    /// </summary>
    void SetWeaponDatas()
    {
        weaponDatas.Clear();
        List<WeaponData> tempWds = PlayerData.Instance.weaponDatas;
        List<int> tempEquipedIdxs = new List<int>();

        // Weapons shown in the slot icons are excluded as well as those stored in wds.
        foreach (WeaponIconItem go in Instance.weaponWindow.selectWeaponWindow.weaponIconItems)
        {
            if (go.weaponData != null)
                tempEquipedIdxs.Add(go.weaponData.weaponTableId);
        }
        int servIdx = PlayerData.Instance.weaponEquipData.GroupIdx * 8;
        for (int i = servIdx; i < servIdx + 8; i++)
        {
            WeaponData wd = PlayerData.Instance.weaponEquipData.wds[i];
            if (wd != null)
                tempEquipedIdxs.Add(wd.weaponTableId);
        }
        // Besides the current group, other ranges are excluded: with GroupIdx 2, slots 0..15,
        // otherwise slots 16..23. Example: GroupIdx 0 excludes 0..7 and 16..23, so weapons stored
        // only in 8..15 stay listed.
        if(PlayerData.Instance.weaponEquipData.GroupIdx == 2)
        {
            for (int i = 0; i < 16; i++)
            {
                WeaponData wd = PlayerData.Instance.weaponEquipData.wds[i];
                if (wd != null)
                    tempEquipedIdxs.Add(wd.weaponTableId);
            }
        }
        else
        {
            for (int i = 16; i < 24; i++)
            {
                WeaponData wd = PlayerData.Instance.weaponEquipData.wds[i];
                if (wd != null)
                    tempEquipedIdxs.Add(wd.weaponTableId);
            }
        }

        // Membership is by weaponTableId; duplicates in tempEquipedIdxs do no harm.
        for (int i = 0; i < tempWds.Count; i++)
        {
            if (!tempEquipedIdxs.Contains(tempWds[i].weaponTableId))
            {
                weaponDatas.Add(tempWds[i]);
            }
        }
    }
    /// <summary>
    /// Call after any change to the player's weapons or equip data: it rebuilds the filtered rows
    /// and re-inits udp2 with UpdateWii as the item callback.
    /// </summary>
    public void UpdateList()
    {
        SetWeaponDatas();
        weaponWindow.udp2.Init(weaponDatas.Count, UpdateWii, false);
        weaponWindow.udp2.RestrictWithinBounds(true);
    }
    /// <summary>
    /// Slots are drawn first; the source list is sorted by grade before UpdateList so
    /// SetWeaponDatas keeps that order.
    /// </summary>
    public override void Enter()
    {
        weaponWindow.gameObject.SetActive(true);
        UpdateEquipSlot();
        PlayerData.Instance.weaponDatas.Sort(OBROVELSortUtil.SortByWDGrade);
        UpdateList();
        weaponWindow.ChangeStateWeaponSetBtn(true, PlayerData.Instance.weaponEquipData.GroupIdx);
        // If the screen was left in sell mode, that mode is closed here so stage 0 is restored.
        if(_stage == 3)
        {
            Instance.ShutDownSellWeaponWindow();
        }
    }
    /// <summary>
    /// Closes whichever work mode is open so its selection is undone, falls back to set 0 when
    /// GroupIdx is 2 or more, then empties the list and hides the window.
    /// </summary>
    public override void Leave()
    {
        switch (_stage)
        {
            case 1:
                ShutDownLevelUpWeaponWindow();
                break;
            case 2:
                ShutDownGradeUpWeaponWindow();
                break;
            case 3:
                ShutDownSellWeaponWindow();
                break;
            default:
                break;
        }
        // Sets with index 2 or higher are not kept on leaving; ChangeWeaponSet(0) stores group 0
        // and redraws once that is done.
        if(PlayerData.Instance.weaponEquipData.GroupIdx >= 2)
        {
            Instance.ChangeWeaponSet(0);
        }
        weaponWindow.udp2.RemoveAll();
        weaponWindow.gameObject.SetActive(false);
        
    }
    public override void Update()
    {

    }

    /// <summary>
    /// afterLevel이 <=0가 아니라면 현재 레벨과 afterLevel을 비교해 색상을 바꿔준다.
    /// </summary>
    public void UpdateShowWeaponItem(ShowWeaponItem showWeaponItem, int afterLevel = 0)
    {
        // The cost label is refreshed from resultPrice on every call, even with no base chosen.
        weaponWindow.levelUpWeaponWindow.ShowCost(weaponWindow.resultPrice.Value);
        // No base: grade objects hidden, labels blank, and the picture set to sprite "none" from
        // the atlas fetched for id 499.
        if (clickedWd == null)
        {
            foreach (GameObject go in showWeaponItem.grades)
            {
                go.SetActive(false);
            }
            if (showWeaponItem.levelLabel != null)
            {
                showWeaponItem.levelLabel.text = string.Empty;
            }
            showWeaponItem.nameLabel.text = string.Empty;
            GameManager.Instance.GetWeaponAtlas(499, (atlas) =>
            {
                showWeaponItem.weapon.atlas = atlas;
                showWeaponItem.weapon.spriteName = "none";
                showWeaponItem.weapon.MakePixelPerfect();
            });
            showWeaponItem.expLabel.text = string.Empty;
            showWeaponItem.expSlider.value = 0;
        }
        else
        {
            int weaponId = clickedWd.weaponId;
            int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(weaponId);
            int curLevel = clickedWd.level;
            int curExp = clickedWd.exp;
            int maxExp = Singleton<WeaponDataManager>.Instance.GetCurMaxExp(curLevel);
            // Grade n shows the first n grade objects and hides the rest; e.g. grade 3 shows
            // indices 0..2.
            for (int i = 0; i < grade; i++)
            {
                showWeaponItem.grades[i].SetActive(true);
            }
            for (int i = grade; i < showWeaponItem.grades.Length; i++)
            {
                showWeaponItem.grades[i].SetActive(false);
            }
            if (showWeaponItem.levelLabel != null)
            {
                // If afterLevel is above curLevel, the label previews the new level in green with
                // the gain in red superscript, e.g. cur 7, after 9 gives
                // "[00ff00]9[sup][ff0000]+2"; otherwise it shows the plain current level, which
                // the default 0 always does.
                showWeaponItem.levelLabel.text = afterLevel <= curLevel? "" + curLevel : "[00ff00]" + afterLevel + "[sup][ff0000]+" + (afterLevel - curLevel);
                // Two-digit levels, current or previewed, move the label further left.
                if (curLevel >= 10 || afterLevel >= 10)
                {
                    showWeaponItem.levelLabel.transform.localPosition = new Vector3(-200.5f, 0, 0);
                }
                else
                {
                    showWeaponItem.levelLabel.transform.localPosition = new Vector3(-183.7f, 0, 0);
                }
            }
            showWeaponItem.nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(weaponId);
            GameManager.Instance.GetWeaponAtlas(weaponId, (atlas) =>
            {
                string spriteName = weaponId.ToString();
                showWeaponItem.weapon.atlas = atlas;
                showWeaponItem.weapon.spriteName = spriteName;
                showWeaponItem.weapon.MakePixelPerfect();
            });
            // At the cap for this grade and transcend count, the bar shows full with the localized
            // max text instead of exp numbers.
            if (curLevel >= Singleton<WeaponDataManager>.Instance.GetMaxLevel(grade, clickedWd.transcendCount))
            {
                showWeaponItem.expLabel.text = Localization.Get("@Max");
                showWeaponItem.expSlider.value = 1;
            }
            else
            {
                showWeaponItem.expLabel.text = "" + curExp + " / " + maxExp;
                // Cast to float so the ratio is not integer division; e.g. 30 / 120 gives 0.25.
                showWeaponItem.expSlider.value = (float)curExp / maxExp;
            }
        }
    }

    public WeaponLobby()
    {
    }

    private static WeaponLobby _instance = null;
    /// <summary>
    /// Set by Init and cleared in OnDestroy; null before Init has run.
    /// </summary>
    public static WeaponLobby Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Click handler for list icons, with rules picked by _stage. Other methods also call it to
    /// toggle a selection back off (ClearDesk, ClearLevelUpMats, the Success* methods), and rely on
    /// the icon's Check flag to reach the removal branch.
    /// </summary>
    public void ClickedWeaponIcon(WeaponIconItem wii)
    {
        switch (_stage)
        {
            // 대기 상태
            case 0:
                Debug.Log("Check - "+wii.Check);
                clickedWd = wii.weaponData;
                // In stage 0 a checked icon belongs to an equipped weapon (see UpdateWii), so the
                // info window offers unequip; otherwise it offers equip.
                if (wii.Check)
                {
                    weaponWindow.weaponInformWindow.ShowWeaponInform(wii.weaponData, -1, WeaponInformType.clear);
                }
                else
                {
                    weaponWindow.weaponInformWindow.ShowWeaponInform(wii.weaponData, -1, WeaponInformType.equip);
                }
                break;

            // 레벨업 상태
            case 1:
                // 대상이 아직 없었다.
                if (clickedWd == null)
                {
                    // 레벨업 대상이 될 수 없는 경우를 걸러내자.
                    int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wii.weaponData.weaponId);
                    // A weapon already at its level cap cannot become the base; a notice is shown
                    // and nothing is selected.
                    int maxLevel = Singleton<WeaponDataManager>.Instance.GetMaxLevel(grade, wii.weaponData.transcendCount);
                    int curLevel = wii.weaponData.level;
                    if(curLevel >= maxLevel)
                    {
                        weaponWindow.levelUpWeaponWindow.ShowInformStr(Localization.Get("@WeaponMaxLevelAlert"));
                        return;
                    }

                    // The clicked weapon becomes the base, and the list is refreshed with
                    // UpdateList(false).
                    clickedWd = wii.weaponData;
                    weaponWindow.levelUpWeaponWindow.ShowInformStr(Localization.Get("@SelectLevelUpMatWeapon"));
                    UpdateShowWeaponItem(weaponWindow.levelUpWeaponWindow.showWeaponItem);
                    weaponWindow.levelUpWeaponWindow.UpdateList(false);
                }
                else if(clickedWd.weaponTableId == wii.weaponData.weaponTableId)
                {
                    // Clicking the base again deselects it. Materials are cleared while clickedWd
                    // is still set, because insertion and removal do nothing without a base.
                    weaponWindow.levelUpWeaponWindow.ShowInformStr(Localization.Get("@SelectLevelUpBaseWeapon"));
                    ClearLevelUpMats();     // 대상 무기를 취소할 경우 재료가 같이 사라지게 되었다.
                    clickedWd = null;
                    UpdateShowWeaponItem(weaponWindow.levelUpWeaponWindow.showWeaponItem);
                    weaponWindow.levelUpWeaponWindow.UpdateList(true);
                }
                else if (!wii.Check)
                {
                    // Every material slot is full, so the click is ignored.
                    if(_matPointer >= weaponWindow.levelUpWeaponWindow.levelUpMatObjs.Length)
                    {
                        return;
                    }
                        wii.Check = true;
                        InsertInMatList(wii);
                }
                else
                {
                    wii.Check = false;
                    RemoveInMatList(wii);
                }
                
                // The level-up button is enabled only with a base and at least one material;
                // materials are packed from slot 0, so an active slot 0 means the list is not
                // empty.
                if (clickedWd == null || !weaponWindow.levelUpWeaponWindow.levelUpMatObjs[0].activeSelf)
                {
                    weaponWindow.levelUpWeaponWindow.levelUpButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
                    weaponWindow.levelUpWeaponWindow.levelUpButtonWidgets[0].color = Color.grey;
                    weaponWindow.levelUpWeaponWindow.levelUpButtonWidgets[1].color = Color.grey;
                }
                else
                {
                    weaponWindow.levelUpWeaponWindow.levelUpButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = true;
                    weaponWindow.levelUpWeaponWindow.levelUpButtonWidgets[0].color = new Color32(246, 246, 222, 255);
                    weaponWindow.levelUpWeaponWindow.levelUpButtonWidgets[1].color = Color.white;
                }
                break;

            // 그레이드업 상태
            case 2:
                // 대상이 아직 없었다.
                if (clickedWd == null)
                {
                    // The first pick becomes the base; SelectBaseWeapon loads its recipes and
                    // fills the rows.
                    weaponWindow.gradeUpWeaponWindow.ShutDownInformStr();
                    clickedWd = wii.weaponData;
                    SelectBaseWeapon(wii.weaponData);
                    wii.Check = true;
                }
                else if (clickedWd.weaponTableId == wii.weaponData.weaponTableId)
                {
                    // Clicking the base again drops it and resets every result row from index 0.
                    weaponWindow.gradeUpWeaponWindow.ShowInformStr(Localization.Get("@SelectGradeUpBaseWeapon"));
                    clickedWd = null;
                    ClearCanGradeUpList(0);
                    wii.Check = false;
                }
                // 이미 선택이 되었던 무기라면 선택을 해제한다.
                else if (wii.Check)
                {
                    // A checked icon other than the base is a picked material; unselecting it also
                    // re-checks whether the button can be on.
                    UnselectMatWeapon(wii.weaponData);
                    wii.Check = false;
                }
                // 필요한 재료 무기라면 선택하여 재료 목록에 표시한다.
                else
                {
                    // 선택한 무기가 재료 무기라면 셀렉트 / 없었으면 베이스 무기로 변경
                    bool isMatWeapon = false;
                    // The weapon counts as a material if any of the six recipe cells holds its
                    // weaponId; otherwise it replaces the base.
                    for (int i = 0; i < composableWeaponId.Length; i++)
                    {
                        if (wii.weaponData.weaponId == composableWeaponId[i / 3, i % 3].x)
                        {
                            isMatWeapon = true;
                        }
                    }
                    if (isMatWeapon)
                    {
                        SelectMatWeapon(wii.weaponData);
                        wii.Check = true;
                    }
                    else
                    {
                        // ClearDesk clicks the old base again, which in stage 2 reaches the "same
                        // as base" branch and resets the rows before the new base is set.
                        ClearDesk();
                        clickedWd = wii.weaponData;
                        SelectBaseWeapon(wii.weaponData);
                        wii.Check = true;
                    }
                }
                // The preview panel is redrawn after every grade-up click.
                UpdateShowWeaponItem(weaponWindow.gradeUpWeaponWindow.showWeaponItem);
                break;
            // 판매 및 분해 상태
            case 3:
                
                // Unchecked icons are added to the sell/extract slots unless they are full or the
                // weapon is legendary; checked ones are removed.
                if (!wii.Check)
                {
                    if (_matPointer >= weaponWindow.sellWeaponWindow.sellMatObjs.Length)
                        return;
                    // Weapons that IsLegendaryWeapon accepts are never added; the popup text
                    // depends on whether the window is in extraction mode.
                    if (IsLegendaryWeapon(wii.weaponData.weaponId))
                    {
                        if (weaponWindow.sellWeaponWindow.IsExtraction)
                            LobbyManager.Instance.PopupMessage(Localization.Get("@AlertCannotExtract"), 45);
                        else
                            LobbyManager.Instance.PopupMessage(Localization.Get("@AlertCannotSell"), 45);

                    }
                    else
                    {
                        wii.Check = true;
                        InsertInMatList(wii);
                    }
                }
                else
                {
                    wii.Check = false;
                    RemoveInMatList(wii);
                }
                // Same rule as level-up: the sell buttons are enabled only while slot 0 is filled.
                if (!weaponWindow.sellWeaponWindow.sellMatObjs[0].activeSelf)
                {
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[0].color = Color.grey;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[1].color = Color.grey;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[2].color = Color.grey;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[3].color = Color.grey;
                }
                else
                {
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = true;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[0].color = Color.white;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[1].color = Color.white;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[2].color = Color.white;
                    weaponWindow.sellWeaponWindow.sellButtonWidgets[3].color = new Color32(246, 246, 222, 255);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Click on an equip slot icon. When _isPlzChoiceWeapon is set it is the second step of the
    /// equip flow; otherwise an empty slot starts the flow and a filled one is forwarded to
    /// ClickedWeaponIcon.
    /// </summary>
    public void ClickedLinkWeaponIcon(WeaponIconItem wii, int idx = -1)
    {
        if (_isPlzChoiceWeapon)
        {
            _isPlzChoiceWeapon = false;
            _plzChoiceWeaponLeft.SetActive(false);
            // If the flow began on an empty slot (Right shown), this click only cancels it; if it
            // began with a weapon (Left shown), that weapon goes into slot idx.
            if (_plzChoiceWeaponRight.activeSelf)
            {
                _plzChoiceWeaponRight.SetActive(false);
            }
            else
            {
                EquipWeapon(idx);
            }
        }
        else
        {
            if (wii.weaponData == null)
            {
                // Empty slot first: idx is saved and the flow waits for a weapon; TryEquipWeapon
                // finishes it.
                clickedWd = null;
                _isPlzChoiceWeapon = true;
                _plzChoiceWeaponRight.SetActive(true);
                _plzChoiceWeaponRight.GetComponent<ArtifactItem>().iconSprite.transform.position = wii.transform.position;
                _plzChoiceWeaponRight.GetComponent<ArtifactItem>().iconSprite.transform.localScale = Vector3.zero * 0.9f;
                _tempIdx = idx;
                return;
            }
            // If no list icon is found, tempWii is marked checked so that, in stage 0, the info
            // window offers unequip for the slot's weapon.
            WeaponIconItem wii2 = FindWii(wii.weaponData);
            if (wii2 != null)
            {
                ClickedWeaponIcon(wii2);
            }
            else
            {
                tempWii.weaponData = wii.weaponData;
                tempWii.Check = true;
                ClickedWeaponIcon(tempWii);
            }
        }
    }
    /// <summary>
    /// 장착 창 업데이트 부분.
    /// </summary>
    void EquipWeapon(int idx)
    {
        // A weapon must have been chosen into clickedWd first.
        if (clickedWd == null)
        {
            return;
        }
        // The hook can refuse the equip by leaving isOk false.
        if (equipAction != null)
        {
            bool isOk = false;
            equipAction.Invoke(ref isOk, idx);
            if (!isOk)
            {
                return;
            }
        }
                // After the slot is stored, the list is rebuilt so the equipped weapon leaves the
                // inventory rows.
                UpdateEquipSlot(idx, clickedWd, () =>
                {
                    UpdateList();
                });
    }

    #region WeaponUpgrade 

    /// <summary>
    /// Disables the set buttons, then switches to stage 1 with no base before ClearDesk, so later
    /// clicks follow level-up rules.
    /// </summary>
    public void ShowLevelUpWeaponWindow()
    {
        // 강화 쪽으로 넘어 가는 순간 비활성화하자.
        weaponWindow.ChangeStateWeaponSetBtn(false, 0);
        // 강화를 보여준다.
        _stage = 1;
        clickedWd = null;
        weaponWindow.levelUpWeaponWindow.gameObject.SetActive(true);

        ClearDesk();
    }
    /// <summary>
    /// ClearDesk runs while _stage is still 1 and the base still set, so the base is dropped
    /// through the level-up branch, which also releases its materials. Only then are stage 0, the
    /// sort, the list and the slots restored.
    /// </summary>
    public void ShutDownLevelUpWeaponWindow()
    {
        weaponWindow.ChangeStateWeaponSetBtn(true, PlayerData.Instance.weaponEquipData.GroupIdx);
        ClearDesk();
        _stage = 0;
        clickedWd = null;
        PlayerData.Instance.weaponDatas.Sort(OBROVELSortUtil.SortByWDGrade);
        UpdateList();
        weaponWindow.levelUpWeaponWindow.gameObject.SetActive(false);
        UpdateEquipSlot();
    }
    /// <summary>
    /// Same as the level-up opening, but for stage 2.
    /// </summary>
    public void ShowGradeUpWeaponWindow()
    {
        // 강화 쪽으로 넘어 가는 순간 비활성화하자.
        weaponWindow.ChangeStateWeaponSetBtn(false, 0);
        // 강화를 보여준다.
        _stage = 2;
        clickedWd = null;
        weaponWindow.gradeUpWeaponWindow.gameObject.SetActive(true);
        ClearDesk();
    }
    /// <summary>
    /// ClearDesk runs in stage 2, so the base click resets the recipe rows before stage 0 is
    /// restored.
    /// </summary>
    public void ShutDownGradeUpWeaponWindow()
    {
        weaponWindow.ChangeStateWeaponSetBtn(true, PlayerData.Instance.weaponEquipData.GroupIdx);
        ClearDesk();
        _stage = 0;
        clickedWd = null;
        PlayerData.Instance.weaponDatas.Sort(OBROVELSortUtil.SortByWDGrade);
        UpdateList();
        weaponWindow.gradeUpWeaponWindow.gameObject.SetActive(false);
        UpdateEquipSlot();
    }

    /// <summary>
    /// Switches to stage 3 in sell or extraction mode, forces the inventory sort to grade
    /// descending through the popup list, and hides the equip panel.
    /// </summary>
    public void ShowSellWeaponWindow(bool isExtraction)
    {
        // 강화 쪽으로 넘어 가는 순간 비활성화하자.
        weaponWindow.ChangeStateWeaponSetBtn(false, 0);
        weaponWindow.SetButtonNodeMode(1, isExtraction);
        // 강화를 보여준다.
        _stage = 3;
        clickedWd = null;
        weaponWindow.sellWeaponWindow.ShowSellWeaponWindow(isExtraction);

        //start sort
        weaponWindow.popUpList.GetComponent<UIPopupList>().value = "@SortByGradeDESC";
        // The sort is applied directly to the grid as well as set on the popup list.
        weaponWindow.WeaponInventorySort(weaponWindow.inventoryGrid, "@SortByGradeDESC");
        weaponWindow.selectWeaponWindow.gameObject.SetActive(false);
    }
    /// <summary>
    /// Closes the sell window and resets the button mode before stage 0 and the list are restored.
    /// </summary>
    public void ShutDownSellWeaponWindow()
    {
        weaponWindow.ChangeStateWeaponSetBtn(true, PlayerData.Instance.weaponEquipData.GroupIdx);
        weaponWindow.sellWeaponWindow.ShutDownWindow();
        weaponWindow.SetButtonNodeMode(0, false);
        _stage = 0;
        clickedWd = null;
        PlayerData.Instance.weaponDatas.Sort(OBROVELSortUtil.SortByWDGrade);
        UpdateList();
        weaponWindow.selectWeaponWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only the window is shown; _stage does not change.
    /// </summary>
    public void ShowTranscendWeaponWindow()
    {
        weaponWindow.transcendWindow.gameObject.SetActive(true);
    }
    /// <summary>
    /// After closing, the sort, list and slots are refreshed, as in the other ShutDown methods.
    /// </summary>
    public void ShutDownTranscendWeaponWindow()
    {
        weaponWindow.transcendWindow.gameObject.SetActive(false);

        PlayerData.Instance.weaponDatas.Sort(OBROVELSortUtil.SortByWDGrade);
        UpdateList();
        weaponWindow.selectWeaponWindow.gameObject.SetActive(true);
        UpdateEquipSlot();
    }

    /// <summary>
    /// Quadratic ease-out: the factor is value*(2 - value), so 0 returns sv, 1 returns tv and 0.5
    /// gives 0.75 of the way.
    /// </summary>
    Vector3 easeOutQuad(float value, Vector3 sv, Vector3 tv)
    {
        return sv + (tv - sv) * (-value * (value - 2));
    }

    /// <summary>
    /// 강화 재료 목록과 가운데 타일에 표시될 바를 추가한다. - 체크 후 처리
    /// </summary>
    void InsertInMatList(WeaponIconItem wii)
    {
        GameObject go = null;
        if(_stage == 1)
        {
            // In level-up a material is never added without a base or when it is the base itself.
            if (clickedWd == null || clickedWd.weaponTableId == wii.weaponData.weaponTableId)
            {
                return;
            }
            // _matPointer is the next free slot; callers check it against the slot count before
            // this.
            go = weaponWindow.levelUpWeaponWindow.levelUpMatObjs[_matPointer];
        }
        else
        {
            go = weaponWindow.sellWeaponWindow.sellMatObjs[_matPointer];
        }
        
        // The slot copies the list icon's sprites, texts, level and data; the icon is then scaled
        // by 4/4.8, about 83%.
        WeaponIconItem wii2 = go.GetComponent<WeaponIconItem>();
        wii2.icon.atlas = wii.icon.atlas;
        wii2.icon.spriteName = wii.icon.spriteName;
        wii2.icon.MakePixelPerfect();
        wii2.icon.localSize *= 4 / 4.8f;
        wii2.bg.spriteName = wii.bg.spriteName;
        wii2.gradeSprite.spriteName = wii.gradeSprite.spriteName;
        wii2.levelLabel.text = wii.levelLabel.text;
        wii2.weaponLevel = wii.weaponLevel;
        wii2.weaponData = wii.weaponData;
        go.SetActive(true);
        _matPointer++;

        // WeaponLevelUpWindow 내부의 작업들 - 필요하면 분리할 생각
        if (_stage == 1)
        {
            weaponWindow.levelUpWeaponWindow.ShutDownInformStr();
            // The base's grade and transcend count set the level cap used below.
            int maxWeaponId = clickedWd.weaponId;
            int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wii.weaponData.weaponId);
            // resultExp and resultPrice keep running totals over all placed materials;
            // RemoveInMatList subtracts amounts for each one.
            weaponWindow.resultExp.Value += Singleton<WeaponDataManager>.Instance.GetLevelUpMatExp(wii.weaponData.weaponId, grade, wii.weaponLevel);
            weaponWindow.resultPrice.Value += Singleton<WeaponDataManager>.Instance.GetLevelUpMatPrice(grade, wii.weaponData.level);

            int maxGrade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(maxWeaponId);
            int curLevel = clickedWd.level;
            // GetLevel and GetExp project the base's level and leftover exp after adding
            // resultExp; the projected level is then capped at maxLevel.
            int sumLevel = Singleton<WeaponDataManager>.Instance.GetLevel(clickedWd, weaponWindow.resultExp.Value);
            int curExp = Singleton<WeaponDataManager>.Instance.GetExp(clickedWd, weaponWindow.resultExp.Value);  // sumExp
            int maxExp = Singleton<WeaponDataManager>.Instance.GetCurMaxExp(sumLevel);
            int maxLevel = Singleton<WeaponDataManager>.Instance.GetMaxLevel(maxGrade, clickedWd.transcendCount);
            // The cap keeps the preview from showing a level above the maximum for this grade and
            // transcend count.
            sumLevel = Mathf.Min(sumLevel, maxLevel);
            // showMax 업데이트, curExp, maxExp는 sumLevel에 의해 결정됨.
            if (curLevel != sumLevel)
            {
                // The preview level is redrawn only when the projected level differs from the
                // current one.
                UpdateShowWeaponItem(weaponWindow.levelUpWeaponWindow.showWeaponItem, sumLevel);
            }
            weaponWindow.levelUpWeaponWindow.showWeaponItem.expSlider.value = (float)curExp / maxExp;

            // With any exp added, the label turns green, or shows MAX with a full bar once the
            // projection reaches the cap; with none it stays plain.
            if (weaponWindow.resultExp.Value > 0)
            {
                if (sumLevel >= Singleton<WeaponDataManager>.Instance.GetMaxLevel(maxGrade, clickedWd.transcendCount))
                {
                    weaponWindow.levelUpWeaponWindow.showWeaponItem.expLabel.text = "[00ffff]M A X";
                    weaponWindow.levelUpWeaponWindow.showWeaponItem.expSlider.value = 1;
                }
                else
                {
                    weaponWindow.levelUpWeaponWindow.showWeaponItem.expLabel.text = "[00ff00]" + curExp + "[ffffff] / " + maxExp;
                }
            }
            else
            {
                weaponWindow.levelUpWeaponWindow.showWeaponItem.expLabel.text = curExp + " / " + maxExp;
            }
            weaponWindow.levelUpWeaponWindow.ShowCost(weaponWindow.resultPrice.Value);
            weaponWindow.levelUpWeaponWindow.totalAddExpLabel.text = string.Empty;
            weaponWindow.levelUpWeaponWindow.totalAddExpLabel.text = "+" + weaponWindow.resultExp.Value.ToString();
        }
        else
        {
            // In sell mode, sellWeaponWindow.Add receives the icon instead.
            weaponWindow.sellWeaponWindow.Add(wii);
        }
    }
    /// <summary>
    /// 강화 재료 목록에서 제거한다. - 체크 해제 후 처리
    /// </summary>
    public void RemoveInMatList(WeaponIconItem wii)
    {
        GameObject[] gos = null;
        if (_stage == 1)
        {
            // Same guards as insertion: no base, or the base itself, means nothing to remove.
            if (clickedWd == null || wii.weaponData.weaponTableId == clickedWd.weaponTableId)
            {
                return;
            }
            gos = weaponWindow.levelUpWeaponWindow.levelUpMatObjs;
        }
        else
        {
            gos = weaponWindow.sellWeaponWindow.sellMatObjs;
        }
        // Finds the slot holding this weapon by table id and copies each later active slot one
        // step left, stopping at the first inactive one, then turns off the last used slot.
        // Example: slots A, B, C active, remove A: B moves to 0, C to 1, slot 2 turns off and
        // _matPointer goes from 3 to 2.
        for (int i = 0; i < gos.Length; i++)
        {
            WeaponData wd2 = gos[i].GetComponent<WeaponIconItem>().weaponData;
            if (wd2.weaponTableId == wii.weaponData.weaponTableId)
            {
                if (i != gos.Length - 1)
                {
                    for (int j = i; j < gos.Length - 1; j++)
                    {
                        if (gos[j + 1].activeSelf == false)
                            break;
                        GameObject go = gos[j];
                        WeaponIconItem wii2 = go.GetComponent<WeaponIconItem>();
                        WeaponIconItem wii3 = gos[j + 1].GetComponent<WeaponIconItem>();
                        wii2.icon.atlas = wii3.icon.atlas;
                        wii2.icon.spriteName = wii3.icon.spriteName;
                        wii2.icon.MakePixelPerfect();
                        wii2.icon.localSize *= 4 / 4.8f;
                        wii2.bg.spriteName = wii3.bg.spriteName;
                        wii2.gradeSprite.spriteName = wii3.gradeSprite.spriteName;
                        wii2.levelLabel.text = wii3.levelLabel.text; 
                        wii2.weaponLevel = wii3.weaponLevel;
                        wii2.weaponData = wii3.weaponData;
                    }
                }
                // After the shift, the old last filled slot is the one to turn off.
                _matPointer--;
                gos[_matPointer].SetActive(false);
                // WeaponLevelUpWindow 내부의 작업들 - 필요하면 분리할 생각
                if (_stage == 1)
                {
                    int maxWeaponId = clickedWd.weaponId;
                    int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wii.weaponData.weaponId);
                    int matLevel = wii.weaponData.level;
                    // This material's exp and gold are subtracted, and the projection is redone as
                    // in InsertInMatList; here the preview is always redrawn.
                    weaponWindow.resultExp.Value -= Singleton<WeaponDataManager>.Instance.GetLevelUpMatExp(wii.weaponData.weaponId, grade, matLevel);
                    weaponWindow.resultPrice.Value -= Singleton<WeaponDataManager>.Instance.GetLevelUpMatPrice(grade, matLevel);

                    int maxGrade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(maxWeaponId);
                    int sumLevel = Singleton<WeaponDataManager>.Instance.GetLevel(clickedWd, weaponWindow.resultExp.Value);
                    int curExp = Singleton<WeaponDataManager>.Instance.GetExp(clickedWd, weaponWindow.resultExp.Value);  // sumExp
                    int maxExp = Singleton<WeaponDataManager>.Instance.GetCurMaxExp(sumLevel);
                    int maxLevel = Singleton<WeaponDataManager>.Instance.GetMaxLevel(maxGrade, clickedWd.transcendCount);
                    sumLevel = Mathf.Min(sumLevel, maxLevel);
                    // showMax 업데이트, curExp, maxExp는 sumLevel에 의해 결정됨.
                    UpdateShowWeaponItem(weaponWindow.levelUpWeaponWindow.showWeaponItem, sumLevel);
                    weaponWindow.levelUpWeaponWindow.showWeaponItem.expSlider.value = (float)curExp / maxExp;

                    if (weaponWindow.resultExp.Value > 0)
                    {
                        if (sumLevel >= Singleton<WeaponDataManager>.Instance.GetMaxLevel(maxGrade, clickedWd.transcendCount))
                        {
                            weaponWindow.levelUpWeaponWindow.showWeaponItem.expLabel.text = "[00ffff]M A X";
                            weaponWindow.levelUpWeaponWindow.showWeaponItem.expSlider.value = 1;
                        }
                        else
                        {
                            weaponWindow.levelUpWeaponWindow.showWeaponItem.expLabel.text = "[00ff00]" + curExp + "[ffffff] / " + maxExp;
                        }
                        weaponWindow.levelUpWeaponWindow.totalAddExpLabel.text = "+" + weaponWindow.resultExp.Value.ToString();
                    }
                    else
                    {
                        weaponWindow.levelUpWeaponWindow.showWeaponItem.expLabel.text = curExp + " / " + maxExp;
                        // No exp left: plain label and empty total.
                        weaponWindow.levelUpWeaponWindow.totalAddExpLabel.text = string.Empty;
                    }
                    weaponWindow.levelUpWeaponWindow.ShowCost(weaponWindow.resultPrice.Value);
                }
                else
                {
                    // In sell mode, sellWeaponWindow.Del receives the icon instead.
                    weaponWindow.sellWeaponWindow.Del(wii);
                }
                break;
            }
        }
    }
    /// <summary>
    /// 강화 재료 목록을 비운다.
    /// </summary>
    public void ClearLevelUpMats()
    {
        // Unselects every placed material by clicking its list icon, or tempWii, again. Each click
        // removes slot i and shifts the rest left, so the loop revisits the same index until that
        // slot is inactive.
        for (int i = 0; i < weaponWindow.levelUpWeaponWindow.levelUpMatObjs.Length; i++)
        {
            if (weaponWindow.levelUpWeaponWindow.levelUpMatObjs[i].activeSelf)
            {
                WeaponIconItem wii = weaponWindow.levelUpWeaponWindow.levelUpMatObjs[i].GetComponent<WeaponIconItem>();
                WeaponIconItem wii2 = FindWii(wii.weaponData);

                if (wii2 == null)
                {
                    tempWii.weaponData = wii.weaponData;
                    tempWii.Check = true;
                    ClickedWeaponIcon(tempWii);
                }
                else
                {
                    ClickedWeaponIcon(wii2);
                }
                // Steps back so that, after the loop's increment, slot i is read again with the
                // material that shifted into it.
                i--;
            }
        }
        // The same is done for the sell slots.
        for (int i = 0; i < weaponWindow.sellWeaponWindow.sellMatObjs.Length; i++)
        {
            if (weaponWindow.sellWeaponWindow.sellMatObjs[i].activeSelf)
            {
                WeaponIconItem wii = weaponWindow.sellWeaponWindow.sellMatObjs[i].GetComponent<WeaponIconItem>();
                WeaponIconItem wii2 = FindWii(wii.weaponData);

                if (wii2 == null)
                {
                    tempWii.weaponData = wii.weaponData;
                    tempWii.Check = true;
                    ClickedWeaponIcon(tempWii);
                }
                else
                {
                    ClickedWeaponIcon(wii2);
                }
                i--;
            }
        }
    }

    /// <summary>
    /// 강화 재료를 골라놨는지 검사. - 재료 검수 과정
    /// </summary>
    public void TryWeaponLevelUp()
    {
        // Shows a confirm with the gold total; on accept, Confirm routes by _stage to
        // WeaponLevelUp with that price.
        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskItemLevelUpWithNotice")
            , RewardType.gold, weaponWindow.resultPrice.Value, 0, Confirm);
    }

    /// <summary>
    /// Collects the active material slots in slot order into an array sized to the slot count,
    /// leaving unused entries null, with each material's weaponLevel minus one, and sends them with
    /// the base's table id and the gold.
    /// </summary>
    void WeaponLevelUp(int needGold)
    {
        if(clickedWd == null)
        {
            return;
        }
        int mainWeaponIdx = clickedWd.weaponTableId;
        WeaponData[] matWds = new WeaponData[weaponWindow.levelUpWeaponWindow.levelUpMatObjs.Length];
        int tempDataIdx = 0;
        int[] preLevels = new int[matWds.Length];
        foreach (GameObject go in weaponWindow.levelUpWeaponWindow.levelUpMatObjs)
        {
            if (go.activeSelf)
            {
                WeaponIconItem wii = go.GetComponent<WeaponIconItem>();
                matWds[tempDataIdx] = wii.weaponData;
                
                // Level sent as weaponLevel minus one, e.g. 5 is sent as 4.
                preLevels[tempDataIdx] = wii.weaponLevel - 1;
                tempDataIdx++;
            }
        }
        ConnectServer.Instance.WaitLevelUpWeapon(mainWeaponIdx, matWds, preLevels, needGold);
    }

    /// <summary>
    /// Server reply for level-up. It stores the base's new exp and level, releases every consumed
    /// material, rebuilds the rows and shows the info popup. At the level cap it also drops the
    /// base.
    /// </summary>
    public void SuccessWeaponLevelUp(List<ResourceData> useList, int[] lvUpDatas)
    {
        int tempGrade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(clickedWd.weaponId);
        int tempMaxLvl = Singleton<WeaponDataManager>.Instance.GetMaxLevel(tempGrade, clickedWd.transcendCount);
        // lvUpDatas[4] is the level before, [3] the level after and [2] the new exp; no other
        // entries are read here.
        int preLevel = lvUpDatas[4];
        int curLevel = lvUpDatas[3];
        //요청 로직은 재료 아이템 소모 -> 서버로부터 successWeaponLevelup을 받고 성공적으로 done 호출이 온 이후 로직이 진행 되어야 함.
        clickedWd.exp = lvUpDatas[2];
        WeaponIconItem wii = FindWii(clickedWd);
        if (wii != null)
        {
            wii.weaponLevel = curLevel;
            UpdateShowWeaponItem(weaponWindow.levelUpWeaponWindow.showWeaponItem);
        }

        // Each consumed weapon is clicked again so its slot and the totals are undone, as in
        // ClearLevelUpMats.
        foreach (ResourceData rd in useList)
        {
            switch (rd.type)
            {
                case RewardType.weapon:
                    WeaponData tempWd = rd.data as WeaponData;
                    WeaponIconItem wii2 = FindWii(tempWd);
                    if (wii2 != null)
                    {
                        ClickedWeaponIcon(wii2);
                    }
                    else
                    {
                        tempWii.weaponData = tempWd;
                        tempWii.Check = true;
                        ClickedWeaponIcon(tempWii);
                    }
                    break;
            }
        }
        // Rows are rebuilt before the popup and list refresh so consumed weapons no longer appear.
        SetWeaponDatas();
        // On a level gain the tens are compared: crossing a multiple of ten (e.g. 9 to 12 gives 0
        // to 1) loads the weapon prefab and checks whether any WeaponBase unlocks at exactly that
        // multiple (10 here); if one does, the popup announces a new skill.
        if (curLevel > preLevel)
        {
            int curTranscendCount = curLevel / 10;
            int preTranscendCount = preLevel / 10;

            bool isGetNewSkill = false;
            if (curTranscendCount > preTranscendCount)
            {
                GameObject go = Resources.Load("Weapons/Prefabs/" + clickedWd.weaponId) as GameObject;
                WeaponBase[] weaponBase = go.GetComponents<WeaponBase>();
                foreach (WeaponBase wb in weaponBase)
                {
                    if (curTranscendCount*10 == wb.unlockLevel)
                    {
                        isGetNewSkill = true;
                        break;
                    }
                }
            }
            if (isGetNewSkill)
            {
                LobbyManager.Instance.StartCoroutine(_Show_WeaponInform(clickedWd, preLevel, WeaponInformType.newSkill));
            }
            else
            {
                LobbyManager.Instance.StartCoroutine(_Show_WeaponInform(clickedWd, preLevel, WeaponInformType.levelUp));
            }
            
        }
        else
        {
            // No gain: the popup gets -1 as the previous level.
            LobbyManager.Instance.StartCoroutine(_Show_WeaponInform(clickedWd, -1, WeaponInformType.levelUp));
        }
        
        // At the cap the base is dropped through ClearDesk and the list is refreshed with no base;
        // otherwise the base stays selected.
        if (curLevel >= tempMaxLvl)
        {
            if (wii != null)
            {
                wii.levelLabel.text = Localization.Get("@ItemLevelMax");
            }
            ClearDesk();
            weaponWindow.levelUpWeaponWindow.UpdateList(true);
        }
        else
        {
            if (wii != null)
            {
                wii.levelLabel.text = Localization.Get("@ItemLevel") + " " + curLevel;
            }
            weaponWindow.levelUpWeaponWindow.UpdateList(false);
        }
    }
    /// <summary>
    /// Waits 0.1 s before opening the info window; callers start it on LobbyManager.
    /// </summary>
    IEnumerator _Show_WeaponInform(WeaponData cd, int preLevel, WeaponInformType weaponInformType)
    {
        yield return new WaitForSeconds(.1f);
        weaponWindow.weaponInformWindow.ShowWeaponInform(cd, preLevel, weaponInformType);
    }
    #endregion

    #region WeaponGradeUp

    /// <summary>
    /// 조합 데이터를 초기화 시킨다.
    /// </summary>
    void ClearComposeData()
    {
        // Resets all six recipe cells to id -1, unchecks the list icons of picked materials and
        // empties the selection map. The per-row id lists are not touched here; SelectBaseWeapon
        // clears them row by row.
        for (int i = 0; i < 6; i++)
        {
            composableWeaponId[i / 3, i % 3] = new IntVector2(-1, 0);
        }

        foreach (KeyValuePair<int, int> kv in selectedWeaponDatas)
        {
            WeaponIconItem wii = FindWii(kv.Key);
            if (wii != null)
            {
                wii.Check = false;
            }
        }
        selectedWeaponDatas.Clear();
    }

    void SelectBaseWeapon(WeaponData wd)
    {
        // 베이스 웨폰에 대한 조합 데이터를 초기화 시킨다.
        ClearComposeData();
        
        // The chart window's Awake is called here if it has not run yet, before its recipe data is
        // queried.
        if (!weaponWindow.weaponComposeChartWindow.IsAwaked)
        {
            weaponWindow.weaponComposeChartWindow.Awake();
        }
        
        _tempComposeDatas = weaponWindow.weaponComposeChartWindow.GetWeaponComposeList(wd.weaponId);
        if (_tempComposeDatas != null)
        {
            // A null entry ends the recipe scan.
            for (int i = 0; i < _tempComposeDatas.Count; i++)
            {
                if (_tempComposeDatas[i] == null)
                {
                    break;
                }
                _gradeUpMatPIdxList[i].Clear();
                _gradeUpMatIdList[i].Clear();

                WeaponComposeData c = _tempComposeDatas[i];
                int resWeaponId = c.resWeaponId;
                
                // 합성 재료를 셋팅한다.
                for (int j = 0; j < c.matItems.Length; j++)
                {
                    // Materials fill row i from column 0; columns beyond matItems.Length keep -1
                    // from ClearComposeData.
                    composableWeaponId[i, j] = c.matItems[j];
                }

                int tempGrade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(resWeaponId);
                
                // 승급 할 수 있는 무기의 UI를 설정한다.
                ShowCanComposeWeaponItem scci = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[i];
                
                scci.weaponId = resWeaponId;

                Color32 gradeTop;
                gradeTop = new Color32();
                Color32 gradeBottom;
                gradeBottom = new Color32();
                Singleton<WeaponDataManager>.Instance.GetWeaponGradeColor(resWeaponId, ref gradeTop, ref gradeBottom);
                
                scci.resultItem.bg.spriteName = weaponBgPreName + tempGrade;
                scci.resultItem.gradeSprite.spriteName = "grade" + tempGrade;
                scci.resultItem.gradeSprite.MakePixelPerfect();


                // The row index is passed in as a parameter, so the atlas callback reads this
                // row's result rather than a later value of the loop variable.
                System.Action<int> lbd = (index) =>
                {
                    WeaponComposeData tempCd = _tempComposeDatas[index];
                    int resultWeaponId = tempCd.resWeaponId;
                    ShowCanComposeWeaponItem scci_ = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[index];
                    GameManager.Instance.GetWeaponAtlas(resultWeaponId, (atlas) =>
                    {
                        string spriteName = resultWeaponId.ToString();
                        scci_.resultItem.icon.atlas = atlas;
                        scci_.resultItem.icon.spriteName = spriteName;
                        scci_.resultItem.icon.MakePixelPerfect();
                        scci_.resultItem.icon.localSize *= 0.65f;
                    });
                };
                lbd(i);
                scci.resultItem.levelLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(resWeaponId);
                scci.resultItem.levelLabel.gradientTop = gradeTop;
                scci.resultItem.levelLabel.gradientBottom = gradeBottom;
                // The base is the first entry of each row list; the server request and the
                // animation receive it with the materials.
                _gradeUpMatIdList[i].Add(wd.weaponId);
                _gradeUpMatPIdxList[i].Add(wd.weaponTableId);
                WeaponUpgradeMatIcon[] matItems = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[i].mats;
                for (int j = 0; j < matItems.Length; j++)
                {
                    WeaponUpgradeMatIcon itf = matItems[j];
                    // Material icons beyond this recipe's materials are set to the empty type.
                    if (j < c.matItems.Length)
                    {
                        int weaponId = c.matItems[j].x;
                        itf.InitMatType(weaponId, c.matItems[j].y);
                    }
                    else
                    {
                        itf.SetNoneType();
                    }
                }
                // The result starts greyed out and disabled until CheckGradeUpMatList finds a
                // complete row.
                foreach(UIWidget w in scci.resultItem.GetComponentsInChildren<UIWidget>())
                {
                    w.color = Color.gray;
                }
                weaponWindow.gradeUpWeaponWindow.EnableResultItem(false, i);
            }
        }
        // The button stays off after a base change until materials complete a row.
        weaponWindow.gradeUpWeaponWindow.EnableGradeupButton(false);
        weaponWindow.gradeUpWeaponWindow.ShowInformStr(Localization.Get("@SelectGradeUpMatWeapon"));
    }
    /// <summary>
    /// wd는 null이면 안된다.
    /// 자료 구조 : ast[a,b] a는 결과 무기의 개수.(현재는 2개) b는 한 결과를 만들 수 있는 재료 조합의 개수.(현재 가운데 과정의 무기 하나만 요구하도록 함) 
    /// 그레이드업 창에서 불릴 예정.
    /// </summary>
    void SelectMatWeapon(WeaponData wd)
    {
        if (wd == null)
        {
            return;
        }
        // 일치하는 무기가 있는 톱 라인의 플래그를 킨다.
        List<int> matIndexes = new List<int>();
        // Notes each recipe row that uses this weapon; after a hit, i jumps to the row's last cell
        // so a row is noted once. Example: a hit at i = 1 sets i to 2, and the loop's i++ moves to
        // row 1 at i = 3.
        for (int i = 0; i < 6; i++)
        {
            if (composableWeaponId[i / 3, i % 3].x == wd.weaponId)
            {
                matIndexes.Add(i / 3);
                int tempLineNumber = i / 3 + 1;
                i = tempLineNumber * 3 - 1;
            }
        }
        // Over the matching rows, gathers each distinct material id and counts how often this
        // weapon appears per row; tempMaxCount ends as the largest count, e.g. a row needing it
        // twice gives 2.
        List<int> invaildWeapons = new List<int>();
        int tempMaxCount = 0, curCount = 0;
        for (int i = 0; i < 6; i++)
        {
            int line = i / 3;
            int column = i % 3;
            if (matIndexes.Contains(line) && composableWeaponId[line, column].x != -1)
            {
                bool isOverlaped = false;
                // 비교 대상 무기가 유효한지 검사.
                for (int j = 0; j < invaildWeapons.Count; j++)
                {
                    if (composableWeaponId[line, column].x == invaildWeapons[j])
                    {
                        isOverlaped = true;
                    }
                }
                if (!isOverlaped)
                {
                    invaildWeapons.Add(composableWeaponId[line, column].x);
                }

                if (composableWeaponId[line, column].x == wd.weaponId)
                {
                    curCount++;
                }
            }
            // At each row's end the count goes into the maximum and is reset.
            if (column == 2)
            {
                tempMaxCount = Mathf.Max(tempMaxCount, curCount);
                curCount = 0;
            }
        }
        // 재료 창에 표시되었던 무기중에 유효하지 않은 무기들이 있다면 지우기.
        for (int i = 0; i < 6; i++)
        {
            // In rows that do not use this weapon, placed materials whose ids the matching rows
            // don't need are taken out again: their cell is emptied, their icon unchecked, and
            // they leave the selection and the row lists.
            int line = i / 3;
            int column = i % 3;

            if (!matIndexes.Contains(line))
            {
                int tempId = composableWeaponId[line, column].x;

                // Cells holding this weapon or nothing are left alone.
                if (tempId == wd.weaponId || tempId == -1)
                {
                    continue;
                }
                bool isInVaild = false;
                for (int j = 0; j < invaildWeapons.Count; j++)
                {
                    if (tempId == invaildWeapons[j])
                    {
                        isInVaild = true;
                        break;
                    }
                }
                if (isInVaild)
                {
                    continue;
                }

                WeaponUpgradeMatIcon tempItf = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[line].mats[column];
                int tempAddIdx = tempItf.SetNoneAddMatType(tempId);
                if (tempAddIdx != -1)
                {
                    WeaponIconItem tempWii = FindWii(tempAddIdx);
                    if (tempWii != null)
                    {
                        tempWii.Check = false;
                        selectedWeaponDatas.Remove(tempAddIdx);
                        _gradeUpMatIdList[line].Remove(tempId);
                        _gradeUpMatPIdxList[line].Remove(tempAddIdx);
                    }
                }
            }
        }
        
        // Counts copies of this weapon already picked. If that already meets the needed count, one
        // placed copy is removed from each row, scanning columns right to left, and the icon of
        // the last counted copy is unchecked, so the new pick replaces an old one.
        curCount = 0;
        int theIdx = -1;
        foreach (KeyValuePair<int, int> kv in selectedWeaponDatas)
        {
            if (kv.Value == wd.weaponId)
            {
                curCount++;
                theIdx = kv.Key;
            }
        }
        if (curCount == tempMaxCount)
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 2; j >= 0; j--)
                {
                    WeaponUpgradeMatIcon itf = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[i].mats[j];
                    int tempAddIdx = itf.SetNoneAddMatType(wd.weaponId);
                    if (tempAddIdx != -1)
                    {
                        selectedWeaponDatas.Remove(tempAddIdx);
                        _gradeUpMatIdList[i].Remove(wd.weaponId);
                        _gradeUpMatPIdxList[i].Remove(tempAddIdx);
                        break;
                    }
                }
            }
            FindWii(theIdx).Check = false;
        }
        // Dictionary.Add throws on a weaponTableId that is already a key; clicks on checked icons
        // go to UnselectMatWeapon, not here.
        selectedWeaponDatas.Add(wd.weaponTableId, wd.weaponId);
        // The new pick goes into the first cell of each row whose SetAddMatType accepts it, at
        // most once per row, and is added to that row's lists.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                WeaponUpgradeMatIcon itf = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[i].mats[j];
                bool canInsert = itf.SetAddMatType(wd.weaponId, wd.weaponTableId);
                if (canInsert)
                {
                    _gradeUpMatPIdxList[i].Add(wd.weaponTableId);
                    _gradeUpMatIdList[i].Add(wd.weaponId);
                    break;
                }
            }
        }
        // The button and cost are re-evaluated after every change to the selection.
        CheckGradeUpMatList();
    }

    // 강화창에서 재료 표시 칸을 누를 때 불린다.
    public void OnPressMaterialItem(int weaponTableId)
    {
        // Starts long-press tracking for a material cell: the weapon is found by table id in
        // PlayerData, a zero timer is stored and MatItemPressTimeCheck runs on weaponWindow. -1
        // and unknown ids do nothing.
        if(weaponTableId == -1)
        {
            return;
        }
        WeaponData pressWd = null;
        for(int i = 0; i < PlayerData.Instance.weaponDatas.Count; i++)
        {
            if(PlayerData.Instance.weaponDatas[i].weaponTableId == weaponTableId)
            {
                pressWd = PlayerData.Instance.weaponDatas[i];
                break;
            }
        }
        if (pressWd == null)
        {
            return;
        }
        // Add throws if this id is already tracked, so a press has to end (release, drag or
        // timeout) before the same cell can be pressed again.
        accuDict.Add(weaponTableId, 0);
        pressCoroutines.Add(weaponTableId, weaponWindow.StartCoroutine(MatItemPressTimeCheck(pressWd)));
    }

    /// <summary>
    /// Adds deltaTime to the timer each frame and compares the pointer with its start in
    /// screen-normalized units. A move over 0.05 (5% of the screen) cancels; reaching 1 s opens the
    /// info window. Both exits remove the entries, so the release handler then finds no press.
    /// </summary>
    IEnumerator MatItemPressTimeCheck(WeaponData wd)
    {
        var inputPos = (Vector2)Input.mousePosition;
        inputPos.x /= Screen.width;
        inputPos.y /= Screen.height;
        float timer;
        // The entry normally comes from OnPressMaterialItem; it is added here if missing.
        if(!accuDict.TryGetValue(wd.weaponTableId, out timer))
        {
            accuDict.Add(wd.weaponTableId, 0);
        }
        while (true)
        {
            accuDict[wd.weaponTableId] += Time.deltaTime;
            var curPos = (Vector2)Input.mousePosition;
            curPos.x /= Screen.width;
            curPos.y /= Screen.height;
            if (Vector2.Distance(inputPos, curPos) > .05f)
            {
                pressCoroutines.Remove(wd.weaponTableId);
                accuDict.Remove(wd.weaponTableId);
                yield break;
            }
            if (accuDict[wd.weaponTableId] < 1)
            {
                yield return null;
            }
            else
            {
                // 웨폰 자세한 정보 보여주기.
                Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(wd, -1, WeaponInformType.none);
                pressCoroutines.Remove(wd.weaponTableId);
                accuDict.Remove(wd.weaponTableId);
                yield break;
            }
        }
    }

    // 강화창에서 재료 표시 칸에서 손가락을 떼어낼 때 불린다.
    public void OnReleaseMaterialItem(int weaponTableId)
    {
        // Only a press still being tracked counts, i.e. one released before the timeout without
        // moving. Such a tap unchecks the weapon's icon, unselects it as a material, stops the
        // timer coroutine and clears the tracking entries.
        if (!accuDict.ContainsKey(weaponTableId))
        {
            return;
        }
        if (weaponTableId == -1)
        {
            return;
        }
        WeaponData touchedWd = null;
        for (int i = 0; i < PlayerData.Instance.weaponDatas.Count; i++)
        {
            if (PlayerData.Instance.weaponDatas[i].weaponTableId == weaponTableId)
            {
                touchedWd = PlayerData.Instance.weaponDatas[i];
                break;
            }
        }

        float value = 0f;
        accuDict.TryGetValue(weaponTableId, out value);
        if(touchedWd != null && value < 2)
        {
            WeaponIconItem wii = FindWii(touchedWd);
            // 일치하는 아이템이 있다면
            if(wii != null)
            {
                wii.Check = false;
                UnselectMatWeapon(touchedWd);
                if (pressCoroutines.ContainsKey(weaponTableId))
                {
                    weaponWindow.StopCoroutine(pressCoroutines[weaponTableId]);
                    pressCoroutines.Remove(weaponTableId);
                }
                accuDict.Remove(weaponTableId);
            }
        }
    }
    /// <summary>
    /// Removes the weapon from the selection and calls SetNoneAddMatType with its weaponId on all
    /// six cells; each cell that returns a table id (not -1) removes one matching entry from its
    /// row's lists. The button is then re-evaluated.
    /// </summary>
    void UnselectMatWeapon(WeaponData wd)
    {
        selectedWeaponDatas.Remove(wd.weaponTableId);
        for (int i = 0; i < 6; i++)
        {
            WeaponUpgradeMatIcon itf = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[i / 3].mats[i % 3];
            int removeIdx = itf.SetNoneAddMatType(wd.weaponId);
            if (removeIdx != -1)
            {
                _gradeUpMatIdList[i / 3].Remove(wd.weaponId);
                _gradeUpMatPIdxList[i / 3].Remove(removeIdx);
            }
        }
        CheckGradeUpMatList();
    }

    /// <summary>
    /// Decides which recipe row can be made. For each row with a material in column 0, a fresh copy
    /// of the picked weaponIds is used up cell by cell; ids above 100000 are checked against
    /// inventory with count y instead. If both rows pass, the later row becomes resultIndex.
    /// Example: a row needing A, A with picks {A} uses A once, then fails.
    /// </summary>
    void CheckGradeUpMatList()
    {
        // 체크된 무기들의 목록
        List<int> tempChecked = new List<int>();
        bool isCan = false;
        int resultIndex = -1;
        for (int i = 0; i < 2; i++)
        {
            // i번째 라인의 결과물을 만들 수 있는가 검사.
            bool tempCanCompose = true;
            tempChecked.Clear();
            foreach (KeyValuePair<int, int> kv in selectedWeaponDatas)
            {
                tempChecked.Add(kv.Value);
            }
            if (composableWeaponId[i, 0].x != -1)
            {
                for (int j = 0; j < 3; j++)
                {
                    IntVector2 iv = composableWeaponId[i, j];
                    if (iv.x == -1)
                        continue;

                    // These ids are not picked from the list; only the inventory stock is checked.
                    if (iv.x > 100000)
                    {
                        if (!Singleton<InventoryDataManager>.Instance.IsCanConsume(iv.x, iv.y))
                        {
                            tempCanCompose = false;
                        }
                    }
                    else if (tempChecked.Contains(iv.x))
                    {
                        tempChecked.Remove(iv.x);
                    }
                    else
                    {
                        tempCanCompose = false;
                    }
                }
                if (tempCanCompose)
                {
                    // A later passing row overwrites an earlier one.
                    resultIndex = i;
                    isCan = true;
                }
            }
        }

        // Button state and row are set together; the cost shown is the base's grade-up price when
        // ready, 0 otherwise.
        weaponWindow.gradeUpWeaponWindow.EnableGradeupButton(isCan, resultIndex);
        if(isCan)
        {
            weaponWindow.gradeUpWeaponWindow.ShowInformStr(Localization.Get("@ReadyToGradeUpWeapon"));
            weaponWindow.gradeUpWeaponWindow.ShowCost(Singleton<WeaponDataManager>.Instance.GetWeaponGradeUpPrice(clickedWd.weaponId));
        }
        else
        {
            weaponWindow.gradeUpWeaponWindow.ShowInformStr(Localization.Get("@SelectGradeUpMatWeapon"));
            weaponWindow.gradeUpWeaponWindow.ShowCost(0);
        }
    }

    /// <summary>
    /// 1) 선택된 무기 목록을 초기화 시킨다.
    /// 2) canupID를 모두 비운다.
    /// 3) 베이스 무기를 무조건 제외시킨다.
    /// 4) gradeupButton을 끈다.
    /// </summary>
    public void ClearCanGradeUpList(int startIdx)
    {
        // Resets the recipe data, then every result panel from startIdx through row 1 to an empty
        // look (atlas of id 499, sprite names "none"), empties their material cells and turns the
        // button and cost off.
        ClearComposeData();

        // 승급 할 수 있는 무기의 UI를 설정한다.
        for (int i = startIdx; i < 2; i++)
        {
            int weaponId = 499;
            ShowCanComposeWeaponItem scci = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[i];

            scci.weaponId = weaponId;

            scci.resultItem.levelLabel.text = string.Empty;

            Color32 gradeTop;
            gradeTop = new Color32();
            Color32 gradeBottom;
            gradeBottom = new Color32();
            Singleton<WeaponDataManager>.Instance.GetWeaponGradeColor(weaponId, ref gradeTop, ref gradeBottom);

            scci.resultItem.bg.spriteName = "none";
            scci.resultItem.gradeSprite.spriteName = "none";
            GameManager.Instance.GetWeaponAtlas(weaponId, (atlas) =>
            {
                string spriteName = weaponId.ToString();
                scci.resultItem.icon.atlas = atlas;
                scci.resultItem.icon.spriteName = spriteName;
                scci.resultItem.icon.MakePixelPerfect();
            });

            // 승급 재료 - matItem
            for (int j = 0; j < 3; j++)
            {
                WeaponUpgradeMatIcon itf = weaponWindow.gradeUpWeaponWindow.showCanComposeWeaponItems[i].mats[j];
                itf.SetNoneType();
            }
            weaponWindow.gradeUpWeaponWindow.EnableResultItem(false, i);
        }
        
        weaponWindow.gradeUpWeaponWindow.EnableGradeupButton(false);
        weaponWindow.gradeUpWeaponWindow.ShowCost(0);
    }

    /// <summary>
    /// 승급 재료 확인.
    /// </summary>
    public void TryGradeUp(int idx)
    {
        // idx is the recipe row; it travels through the confirm window as additionalVal and
        // Confirm passes it to WeaponGradeUp.
        LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskItemGradeUpWithNotice")
            , RewardType.none, 0, idx, Confirm);
    }

    /// <summary>
    /// Stores the row, drops the base by clicking it again (the stage 2 branch resets panels and
    /// the selection map), clears clickedWd, then sends the row's table ids and result id.
    /// </summary>
    public void WeaponGradeUp(int idx)
    {
        _gradeUpIdx = idx;
        WeaponIconItem wii = FindWii(clickedWd);
        if (wii != null)
        {
            ClickedWeaponIcon(wii);
        }
        else
        {
            tempWii.weaponData = clickedWd;
            tempWii.Check = true;
            ClickedWeaponIcon(tempWii);
        }
        clickedWd = null;
        // Row lists and recipes survive the reset above because ClearComposeData doesn't clear
        // them; the list holds the base first, then the materials.
        ConnectServer.Instance.WaitGradeUpWeapon(_gradeUpMatPIdxList[idx], _tempComposeDatas[idx].resWeaponId);
    }

    /// <summary>
    /// Server reply for grade-up: consumed weapons leave the window's max-level list, rows are
    /// rebuilt, the window re-inits and the animation plays with the weaponIds of the row saved in
    /// _gradeUpIdx.
    /// </summary>
    public void SuccessWeaponGradeUp(List<ResourceData> useList, WeaponData resultWd)
    {
        foreach (ResourceData rd in useList)
        {
            switch (rd.type)
            {
                case RewardType.weapon:
                    WeaponData tempWd = rd.data as WeaponData;
                    weaponWindow.gradeUpWeaponWindow.maxLvWeaponList.Remove(tempWd);
                    break;
            }
        }

        SetWeaponDatas();
        weaponWindow.gradeUpWeaponWindow.Init();

        // _gradeUpIdx was set in WeaponGradeUp before the request.
        weaponWindow.weaponGradeupAnimation.ShowWeaponGradeupAnimation(resultWd, _gradeUpMatIdList[_gradeUpIdx]);

        // Results of grade 5 or higher are announced in chat, only when a chat window exists.
        if(Singleton<WeaponDataManager>.Instance.GetWeaponGrade(resultWd.weaponId) >= 5 && Singleton<ChatManager>.Instance.chatWindow != null)
        {
            Singleton<ChatManager>.Instance.chatWindow.NoticeGetWeapon(ChatEnums.GetItemFromWhere.weaponGradeUp, resultWd.weaponId, resultWd.stat);
        }
    }

    /// <summary>
    /// 무기 분해.
    /// </summary>
    public void TryWeaponSell()
    {
        // The gold total is passed negated; WeaponSell makes the value positive again.
        if(weaponWindow.sellWeaponWindow.IsExtraction)
            LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskExtract")
            , RewardType.gold, -weaponWindow.resultPrice.Value, 2, Confirm, true, "확인", "취소");
        else
            LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskSell")
            , RewardType.gold, -weaponWindow.resultPrice.Value, 2, Confirm, true, "확인", "취소");
    }

    /// <summary>
    /// Collects the active sell slots, sorts them by ascending weaponTableId and sends the weapons
    /// with each weaponLevel minus one; data and level arrays are filled in the same loop, so they
    /// line up.
    /// </summary>
    void WeaponSell(int needGold)
    {
        List<WeaponIconItem> tempMatWiis = new List<WeaponIconItem>();
        for (int i = 0; i < weaponWindow.sellWeaponWindow.sellMatObjs.Length; i++)
        {
            GameObject go = weaponWindow.sellWeaponWindow.sellMatObjs[i];
            if (go.activeSelf)
            {
                WeaponIconItem wii = go.GetComponent<WeaponIconItem>();
                tempMatWiis.Add(wii);
            }
        }
        if (needGold < 0)
        {
            needGold = -needGold;
        }
        // Sorting by table id makes the request order independent of the order in which slots were
        // filled.
        tempMatWiis.Sort((x, y) =>
        {
            if (x.weaponData.weaponTableId < y.weaponData.weaponTableId)
            { return -1; }
            else if (x.weaponData.weaponTableId > y.weaponData.weaponTableId)
            { return 1; }
            else
            { return 0; }
        });
        
        List<WeaponData> tempMatWds = new List<WeaponData>();
        List<int> tempIntValues = new List<int>();
        for (int i = 0; i < tempMatWiis.Count; i++)
        {
            tempMatWds.Add(tempMatWiis[i].weaponData);
            tempIntValues.Add(tempMatWiis[i].weaponLevel - 1);
        }
        ConnectServer.Instance.WaitSellWeapon(weaponWindow.sellWeaponWindow.IsExtraction, tempMatWds.ToArray(), tempIntValues.ToArray());
    }

    /// <summary>
    /// Server reply for sell or extract: each consumed weapon still in a sell slot is clicked again
    /// to free the slot; the rows are rebuilt, then each reward shows its result, the extraction
    /// window with the first int for powder and a sell popup for gold.
    /// </summary>
    public void SuccessWeaponSell(List<ResourceData> useList, List<ResourceData> getList)
    {
        foreach (ResourceData rd in useList)
        {
            switch (rd.type)
            {
                case RewardType.weapon:
                    WeaponData tempWd = rd.data as WeaponData;
                    bool isAdd = false;
                    for (int i = 0; i < weaponWindow.sellWeaponWindow.sellMatObjs.Length; i++)
                    {
                        GameObject go2 = weaponWindow.sellWeaponWindow.sellMatObjs[i];
                        if (go2.activeSelf)
                        {
                            WeaponIconItem wii = go2.GetComponent<WeaponIconItem>();
                            if (wii.weaponData.weaponTableId == tempWd.weaponTableId)
                            {
                                isAdd = true;
                                break;
                            }
                        }
                    }
                    if (isAdd)
                    {
                        WeaponIconItem wii2 = FindWii(tempWd);
                        if (wii2 != null)
                        {
                            ClickedWeaponIcon(wii2);
                        }
                        else
                        {
                            tempWii.weaponData = tempWd;
                            tempWii.Check = true;
                            ClickedWeaponIcon(tempWii);
                        }
                    }
                    break;
            }
        }
        // Rebuilt after the slots are freed so the list no longer shows the consumed weapons.
        SetWeaponDatas();
        foreach (ResourceData rd in getList)
        {
            Debug.Log(rd.type);
            switch (rd.type)
            {
                case RewardType.powder:
                    Debug.Log((rd.data as int[])[0]);
                    LobbyManager.Instance.exctractionWindow.ShowSuccessExtraction((rd.data as int[])[0]);
                    break;
                case RewardType.gold:
                    LobbyManager.Instance.PopupMessage(Localization.Get("@SellSuccess"), 45);
                    break;
                default:
                    break;
            }
        }
        weaponWindow.sellWeaponWindow.UpdateList();
    }
    /// <summary>
    /// Picks every listed weapon of the given grade, sorts by table id, stores levels minus one and
    /// sums sell prices. Equipped weapons are not in weaponDatas, so they are never picked.
    /// </summary>
    public void SellAllWeapons(int grade)
    {
        _sellAllWeaponDatas.Clear();
        _sellAllWeaponLevels.Clear();
        WeaponDataManager wdm = Singleton<WeaponDataManager>.Instance;
        for (int i = 0; i < weaponDatas.Count; i++)
        {
            if(wdm.GetWeaponGrade(weaponDatas[i].weaponId) == grade)
            {
                _sellAllWeaponDatas.Add(weaponDatas[i]);
            }
        }
        // No weapon of that grade: no confirm is shown.
        if (_sellAllWeaponDatas.Count <= 0)
            return;
        _sellAllWeaponDatas.Sort((x, y) =>
        {
            if (x.weaponTableId < y.weaponTableId)
            { return -1; }
            else if (x.weaponTableId > y.weaponTableId)
            { return 1; }
            else
            { return 0; }
        });
        int priceSum = 0;
        for (int i = 0; i < _sellAllWeaponDatas.Count; i++)
        {
            WeaponData wd = _sellAllWeaponDatas[i];
            int lv = wd.level;
            _sellAllWeaponLevels.Add(lv - 1);
            // Price uses the real level and transcend count, while the stored level is one lower.
            priceSum += wdm.GetSellPrice(grade, lv, wd.transcendCount);
        }
        // Extraction asks without a gold amount; selling shows the summed price.
        if (weaponWindow.sellWeaponWindow.IsExtraction)
        {
            LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskExtractAllTargetGradeWeapon"), grade)
                            , RewardType.none, 0, 2, SellAllConfirm, true, "확인", "취소");
        }
        else
        {
            LobbyManager.Instance.confirmWindow.ShowConfirmWindow(string.Format(Localization.Get("@AskSellAllTargetGradeWeapon"), grade)
                , RewardType.gold, priceSum, 2, SellAllConfirm, true, "확인", "취소");
        }
        
    }
    /// <summary>
    /// Sends the snapshot built by SellAllWeapons; the confirm's arguments are not read.
    /// </summary>
    void SellAllConfirm(RewardType priceType, int price, int additionalVal)
    {
        WeaponData[] tempMatWds = _sellAllWeaponDatas.ToArray();
        int[] tempIntValues = _sellAllWeaponLevels.ToArray();
        ConnectServer.Instance.WaitSellWeapon(weaponWindow.sellWeaponWindow.IsExtraction, tempMatWds, tempIntValues);
    }

    /// <summary>
    /// The chart's Awake is called by hand if needed; the undo controls are set from the stack
    /// before the window opens.
    /// </summary>
    public void ShowComposeChart()
    {
        if(!weaponWindow.weaponComposeChartWindow.IsAwaked)
        {
            weaponWindow.weaponComposeChartWindow.Awake();
        }
        UpdateChartPosStack();
        LobbyManager.Instance.StartCoroutine(_ShowComposeChart());
    }
    /// <summary>
    /// Activation waits one frame, and the flag turns true only then.
    /// </summary>
    IEnumerator _ShowComposeChart()
    {
        yield return null;
        isShowingComposeChart = true;
        weaponWindow.weaponComposeChartWindow.gameObject.SetActive(true);
    }
    /// <summary>
    /// Closing forgets the undo history.
    /// </summary>
    public void ShutDownComposeChart()
    {
        _chartPosStack.Clear();
        isShowingComposeChart = false;
        weaponWindow.weaponComposeChartWindow.gameObject.SetActive(false);
    }
    /// <summary>
    /// Undo button and showing icon are visible only while there is something to undo.
    /// </summary>
    void UpdateChartPosStack()
    {
        if (_chartPosStack.Count > 0)
        {
            weaponWindow.weaponComposeChartWindow.undoButton.SetActive(true);
            weaponWindow.weaponComposeChartWindow.showingIcon.SetActive(true);
        }
        else
        {
            weaponWindow.weaponComposeChartWindow.undoButton.SetActive(false);
            weaponWindow.weaponComposeChartWindow.showingIcon.SetActive(false);
        }
    }
    /// <summary>
    /// Tab toggle: on appends "_P" to each child sprite name after stripping any existing one, so
    /// "tab_P" stays "tab_P", and raises the label to y 139; off strips it and lowers the label to
    /// y 128.
    /// </summary>
    public void TapGradeFirst(bool isOn, int id, Transform tf)
    {
        if (isOn)
        {
            foreach(UISprite us in tf.GetComponentsInChildren<UISprite>())
            {
                us.spriteName = us.spriteName.Replace("_P", string.Empty) + "_P";
            }
            tf.GetComponentInChildren<UILabel>().transform.localPosition = Vector3.up * 139f;
            weaponWindow.weaponComposeChartWindow.TapGrade1();
        }
        else
        {
            foreach (UISprite us in tf.GetComponentsInChildren<UISprite>())
            {
                us.spriteName = us.spriteName.Replace("_P", string.Empty);
            }
            tf.GetComponentInChildren<UILabel>().transform.localPosition = Vector3.up * 128f;
        }
    }

    /// <summary>
    /// Same visuals as TapGradeFirst; opening a tab other than the one of the last Find clears the
    /// undo stack first.
    /// </summary>
    public  void TapGrade(bool isOn, int id, Transform tf)
    {
        if (isOn && currentFoundChartTapIdx != -1 && id != currentFoundChartTapIdx)
        {
            currentFoundChartTapIdx = -1;
            _chartPosStack.Clear();
        }
        if (isOn)
        {
            foreach (UISprite us in tf.GetComponentsInChildren<UISprite>())
            {
                us.spriteName = us.spriteName.Replace("_P", string.Empty) + "_P";
            }
            tf.GetComponentInChildren<UILabel>().transform.localPosition = Vector3.up * 139f;
            weaponWindow.weaponComposeChartWindow.TapGrade(id);
            UpdateChartPosStack();
        }
        else
        {
            foreach (UISprite us in tf.GetComponentsInChildren<UISprite>())
            {
                us.spriteName = us.spriteName.Replace("_P", string.Empty);
            }
            tf.GetComponentInChildren<UILabel>().transform.localPosition = Vector3.up * 128f;
        }
    }
    /// <summary>
    /// Items with a negative tapIdx are ignored. Otherwise the item's result position is pushed for
    /// undo and the chart jumps to the item's own tab and id.
    /// </summary>
    public void FindMyPositionInChart(ComposeChartMatItem ccmi)
    {
        if (ccmi.tapIdx < 0)
        {
            return;
        }
        Transform thObj = ccmi.transform.parent;
        Transform tvObj = thObj.parent.parent;
        float curPosY = tvObj.localPosition.y;
        int tempIdx = Mathf.CeilToInt((thObj.localPosition.y + curPosY) / tvObj.GetComponent<UIDraggablePanel2>().CellHeight);
        tempIdx = tempIdx < 0 ? 1 - tempIdx : 2 - tempIdx;
        tempIdx = thObj.GetComponent<cUIScrollListBase>().ListItem.Index - tempIdx;
        // The position pushed is where the user came from, so UndoFindPosition can return there.
        _chartPosStack.Push(new ChartPosition(ccmi.resultTapIdx, ccmi.resultIdx));

        currentFoundChartTapIdx = ccmi.tapIdx;
        weaponWindow.weaponComposeChartWindow.Find(new int[] { ccmi.tapIdx, ccmi.myId });

        UpdateChartPosStack();
    }

    /// <summary>
    /// Pops one position, makes its tab current and lets the chart return there; once the stack is
    /// empty the current tab becomes -1.
    /// </summary>
    public void UndoFindPosition()
    {
        if (_chartPosStack.Count > 0)
        {
            ChartPosition cp = _chartPosStack.Pop();
            currentFoundChartTapIdx = cp.tapIdx;
            weaponWindow.weaponComposeChartWindow.UndoFindPosition(cp);

            UpdateChartPosStack();
        }
        if(_chartPosStack.Count == 0)
        {
            currentFoundChartTapIdx = -1;
        }
    }

    /// <summary>
    /// Drops the current base by clicking its icon again, or tempWii when none is shown. The result
    /// depends on _stage, so callers run it before changing the stage.
    /// </summary>
    public void ClearDesk()
    {
        if (clickedWd == null)
        {
            return;
        }
        WeaponIconItem wii = FindWii(clickedWd);
        if (wii != null)
        {
            ClickedWeaponIcon(wii);
        }
        else
        {
            tempWii.weaponData = clickedWd;
            tempWii.Check = true;
            ClickedWeaponIcon(tempWii);
        }
    }

    /// <summary>
    /// Equip button of the info window, acting only in stage 0: if an empty slot was chosen first,
    /// the weapon goes into it; otherwise the Left prompt waits for a slot click. The info window
    /// closes either way.
    /// </summary>
    public void TryEquipWeapon()
    {
        int curStage = _stage;
        switch (curStage)
        {
            case 0:
                if (_isPlzChoiceWeapon)
                {
                    _isPlzChoiceWeapon = false;
                    _plzChoiceWeaponRight.SetActive(false);
                    EquipWeapon(_tempIdx);
                }
                else
                {
                    _isPlzChoiceWeapon = true;
                    _plzChoiceWeaponLeft.SetActive(true);
                }
                break;
            default:
                break;
        }
        weaponWindow.weaponInformWindow.ShutDownWeaponInform();
    }
    /// <summary>
    /// Cancels only the weapon-first flow; the Right prompt is left as it is.
    /// </summary>
    public void CancelEquipWeapon()
    {
        _isPlzChoiceWeapon = false;
        _plzChoiceWeaponLeft.SetActive(false);
    }
    /// <summary>
    /// Unequips a slot. With selIdx &lt; 0 the slot is found by matching clickedWd's table id among
    /// the slot icons, and nothing happens if none matches.
    /// </summary>
    public void ClearWeapon(int selIdx = -1)
    {
        if (selIdx < 0)
        {
            WeaponIconItem[] tempWiis = weaponWindow.selectWeaponWindow.weaponIconItems;
            for (int i = 0; i < tempWiis.Length; i++)
            {
                if (tempWiis[i].weaponData != null && tempWiis[i].weaponData.weaponTableId == clickedWd.weaponTableId)
                {
                    selIdx = i;
                    break;
                }
            }
            if (selIdx < 0)
            {
                return;
            }
        }
        // UpdateEquipSlot unchecks the list icon and stores null for the slot; the callback then
        // closes the info window, rebuilds the list and clears the slot in weaponEquipData.
        UpdateEquipSlot(selIdx, null, () =>
        {
            weaponWindow.weaponInformWindow.ShutDownWeaponInform();
            UpdateList();
            PlayerData.Instance.weaponEquipData.Clear(selIdx, null);
        });
    }

    /// <summary>
    /// Shared confirm callback, routed by _stage; confirms in stage 0 or any other stage do
    /// nothing.
    /// </summary>
    public void Confirm(RewardType priceType, int price, int additionalVal)
    {
        switch (_stage)
        {
            case 1:
                WeaponLevelUp(price);
                break;
            case 2:
                WeaponGradeUp(additionalVal);
                break;
            case 3:
                WeaponSell(price);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Cuts a float's text to at most four characters, appends ".0" when one character is left and
    /// drops a trailing dot. Examples: 3.14159 gives "3.14", 5 gives "5.0", 123.45 gives "123"
    /// ("123." loses its dot).
    /// </summary>
    public string GetFloatStringFromFloat(float value)
    {
        string tempFloat = value.ToString();
        if(tempFloat.Length >= 5)
        {
            tempFloat = tempFloat.Remove(4);
        }
        else if (tempFloat.Length <= 1)
        {
            tempFloat += ".0";
        }
        if (tempFloat[tempFloat.Length - 1] == '.')
        {
            tempFloat = tempFloat.Remove(3);
        }
        return tempFloat;
    }
    /// <summary>
    /// True for ids 390 to 399; such weapons are kept out of the sell slots.
    /// </summary>
    public bool IsLegendaryWeapon(int weaponId)
    {
        if(weaponId >= 390 && weaponId <400)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True for ids 490 to 499.
    /// </summary>
    public bool IsExpWeapon(int weaponId)
    {
        if(weaponId >= 490 && weaponId < 500)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Read-only view of _stage: 0 list, 1 level-up, 2 grade-up, 3 sell.
    /// </summary>
    public int CurStage
    {
        get
        {
            return _stage;
        }
    }
    /// <summary>
    /// Set buttons change at once; slots and list are redrawn in the callback, after SetGroupIdx
    /// has stored the new group.
    /// </summary>
    public void ChangeWeaponSet(int setIdx)
    {
        weaponWindow.ChangeStateWeaponSetBtn(true, setIdx);
        PlayerData.Instance.weaponEquipData.SetGroupIdx(setIdx, () =>
        {
            UpdateEquipSlot();
            UpdateList();
        });
    }
    #endregion

}
