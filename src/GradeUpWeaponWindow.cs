/*
 * Lists the player's unequipped weapons that have reached their maximum level and are below grade
 * 6 in a virtual scrolling list, as grade-up candidates. OnEnable rebuilds that list and hands its
 * count and the UpdateWii callback to udp2. It also clears the lobby's clicked weapon and resets
 * the preview item and the cost to zero. OnDisable clears the equip marks and empties the list.
 * The remaining public methods tint result items, toggle the grade-up button, and show hint text
 * or the gold cost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GradeUpWeaponWindow : SystemBackBase
{
    /// <summary>
    /// Weapons at this grade or above stay out of the candidate list, because the filter uses a
    /// strict less-than.
    /// </summary>
    private const int MAX_COMPOSE_GRADE = 6;

    public ShowCostItem showCostItem;
    public int selectedTap = 0;
    public int enabledComposeIdx;
    public UIGrid grid;
    public ShowWeaponItem showWeaponItem;
    public ShowCanComposeWeaponItem[] showCanComposeWeaponItems; // 무기강화가 필요한 모든 정보,
    public GameObject informStrObj;
    public List<WeaponData> maxLvWeaponList; // 현재 레벨이 최대인 무기들
    public UIDraggablePanel2 udp2;
    public UIWidget[] gradeupButtonWidgets;
    public UIToggle[] sortTaps;

    void OnDestroy()
    {
        base.OnDestroy();

        DestroyLink.Play(this);
    }

    void OnDisable()
    {
        base.OnDisable();

        foreach (var child in grid.transform)
        {
            WeaponIconItem wii = ((Transform)child).GetComponent<WeaponIconItem>();
            wii.EquipCheck = false;
        }

        udp2.RemoveAll();

        // The shared gold display is called with 0 on leaving, where OnEnable passes 5, each with
        // its own position.
        LobbyManager.Instance.defaultWindow.SetShowGold(0, new Vector3(-170, 479, 0));
    }

    void OnEnable()
    {
        base.OnEnable();

        // Keeps weapons whose level meets the maximum for their grade and transcend count, that
        // are not equipped, and whose grade is under MAX_COMPOSE_GRADE, ordered by weaponId. A
        // grade-6 weapon never appears, even at full level.
        maxLvWeaponList = PlayerData.Instance.weaponDatas.Where((wd) => wd.level >= Singleton<WeaponDataManager>.Instance.GetMaxLevel(Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId), wd.transcendCount) && !PlayerData.Instance.weaponEquipData.wds.Contains(wd) && Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId) < MAX_COMPOSE_GRADE).OrderBy(wd => { return wd.weaponId; }).ToList();

        Init();

        ShowInformStr(Localization.Get("@SelectGradeUpBaseWeapon"));

        WeaponLobby.Instance.clickedWd = null;
        WeaponLobby.Instance.ClearCanGradeUpList(0);
        WeaponLobby.Instance.UpdateShowWeaponItem(showWeaponItem, 0);
        ShowCost(0);

        LobbyManager.Instance.defaultWindow.SetShowGold(5, new Vector3(-190, 405, 0));
    }

    public void Init()
    {
        udp2.Init(maxLvWeaponList.Count, UpdateWii, true);
    }

    private void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
    {
        if (idx >= maxLvWeaponList.Count) return;

        WeaponIconItem uwii = uli.wii;
        WeaponData wd = maxLvWeaponList[idx];

        // On a partial refresh, a slot that already shows this entry only has its scale reset. A
        // full refresh always rebinds the data and recomputes the check mark.
        if (isUpdateAll == false && uwii.weaponData == maxLvWeaponList[idx])
        {
            uwii.transform.localScale = Vector3.one * 0.9f;
            return;
        }

        uwii.SetWeaponData(wd);
        if (WeaponLobby.Instance.clickedWd == uwii.weaponData)
            uwii.Check = true;
        else
            uwii.Check = false;

        WeaponLobby.Instance.weaponWindow.CheckEquipping(uwii);

        uwii.transform.localScale = Vector3.one * 0.9f;
    }

    public void EnableResultItem(bool enable, int idx)
    {
        ShowCanComposeWeaponItem scwi = showCanComposeWeaponItems[idx];
        var widgets = scwi.resultItem.GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgets)
        {
            widget.color = enable ? Color.white : Color.gray;
        }
    }

    public void EnableGradeupButton(bool enable, int enableIdx = -1)
    {
        // enableIdx is recorded only when enabling, so a disable call leaves enabledComposeIdx at
        // its previous value.
        if (enable) enabledComposeIdx = enableIdx;

        if (enable == true)
        {
            // The collider sits on the parent of the first widget, so switching it off makes the
            // button unclickable while the grey colours show it as disabled.
            gradeupButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = true;
            gradeupButtonWidgets[1].color = new Color32(246, 246, 222, 255);
            gradeupButtonWidgets[0].color = Color.white;
        }
        else
        {
            gradeupButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
            gradeupButtonWidgets[1].color = Color.grey;
            gradeupButtonWidgets[0].color = Color.grey;
        }
    }

    public void ShowInformStr(string str)
    {
        // Turning the object off and then on makes it run OnDisable and OnEnable again, even when
        // it is already showing.
        informStrObj.SetActive(false);
        informStrObj.SetActive(true);

        informStrObj.GetComponentInChildren<UILabel>().text = str;
    }

    public void ShutDownInformStr()
    {
        informStrObj.SetActive(false);
    }

    public void ShowCost(int price)
    {
        showCostItem.ShowCost(RewardType.gold, price);
    }
}
