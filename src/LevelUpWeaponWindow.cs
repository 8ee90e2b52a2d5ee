/*
 * Shows the player's weapons in a sortable virtual list so a base weapon and materials can be
 * picked for a level-up. UpdateList fills weaponDatas either with every owned weapon or without
 * legendary and equipped ones. It then sorts the list by the selected tab and hands its count to
 * udp2, which calls UpdateWii for each visible slot. ChangeSortTap swaps the highlighted tab and
 * re-sorts the same list. The tab index is not reset on enable, so reopening keeps the last sort.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelUpWeaponWindow : SystemBackBase
{
    public UIPopupList sort;
    public UILabel levelUpPriceLabel;
    public GameObject[] levelUpMatObjs;
    public GameObject informStrObj;
    public UILabel totalAddExpLabel;
    public ShowWeaponItem showWeaponItem;
    public UIDraggablePanel2 udp2;
    public UIGrid grid;
    public UIWidget[] levelUpButtonWidgets;
    public UISprite costResourceIcon;
    public UISprite[] sortTaps;
    public UILabel[] sortTapLabels;

    private int selectedTapIdx = 0;

    private List<WeaponData> weaponDatas = new List<WeaponData>();

    void OnDestroy()
    {
        base.OnDestroy();

        DestroyLink.Play(this);
    }

    void OnEnable()
    {
        base.OnEnable();

        Init();

        ShowInformStr(Localization.Get("@SelectLevelUpBaseWeapon"));

        WeaponLobby.Instance.UpdateShowWeaponItem(showWeaponItem, 0);

        LobbyManager.Instance.defaultWindow.SetShowGold(5, new Vector3(-106, 421, 0));
    }

    void OnDisable()
    {
        base.OnDisable();

        if (grid != null)
        {
            foreach (var child in grid.transform)
            {
                var wii = ((Transform)child).GetComponent<WeaponIconItem>();
                if (wii != null)
                    wii.EquipCheck = false;
            }
        }

        if (udp2 != null)
        {
            udp2.RemoveAll();
        }

        if (LobbyManager.Instance != null)
        {
            LobbyManager.Instance.defaultWindow.ResetShowGold();
        }
    }

    public void Init()
    {
        UpdateList(true, true);
    }

    // 무기 리스트 업데이트
    public void UpdateList(bool isShowAll, bool isFirst=false)
    {
        weaponDatas.Clear();

        List<WeaponData> weaponDatas2 = PlayerData.Instance.weaponDatas;
        if (isShowAll)
        {
            for (int i = 0; i < weaponDatas2.Count; i++)
            {
                weaponDatas.Add(weaponDatas2[i]);
            }
        }
        else
        {
            for (int i = 0; i < weaponDatas2.Count; i++)
            {
                if (WeaponLobby.Instance.IsLegendaryWeapon(weaponDatas2[i].weaponId) || PlayerData.Instance.weaponEquipData.wds.Contains(weaponDatas2[i]))
                    continue;
                weaponDatas.Add(weaponDatas2[i]);
            }
        }

        // Sorting happens before udp2.Init so slots are bound in the new order.
        Resorting(selectedTapIdx);

        udp2.Init(weaponDatas.Count, UpdateWii, false);
        udp2.RestrictWithinBounds(true);
    }
    
    private void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
    {
        if (idx >= weaponDatas.Count) return;

        WeaponIconItem uwii = uli.wii;
        WeaponData wd = weaponDatas[idx];

        // A slot already holding this entry is only rescaled, and any other slot is rebound. The
        // check mark below is recomputed in both cases.
        if (uwii.weaponData == weaponDatas[idx])
            uwii.transform.localScale = Vector3.one * 0.9f;
        else
            uwii.SetWeaponData(wd);

        // 강화할 List 있는지 확인
        int matListCount = levelUpMatObjs.Length;
        // Counts active material slots up to the first inactive one: with five slots and the third
        // inactive, only the first two are compared.
        for( int i = 0; i < matListCount; ++i )
        {
            if( levelUpMatObjs[i].activeSelf == false )
            {
                matListCount = i;
                break;
            }
        }

        int tableId = wd.weaponTableId;
        bool isChecked = false;
        // A weapon is checked when any picked material shares its weaponTableId. Only when none
        // does, the check falls back to whether it is the lobby's clicked weapon.
        for (int i = 0; i < matListCount; i++)
        {
            if (tableId == levelUpMatObjs[i].GetComponent<WeaponIconItem>().weaponData.weaponTableId)
            {
                uwii.Check = true;
                isChecked = true;
                break;
            }
        }

        if (!isChecked)
        {
            if (WeaponLobby.Instance.clickedWd == uwii.weaponData)
                uwii.Check = true;
            else
                uwii.Check = false;
        }

        WeaponLobby.Instance.weaponWindow.CheckEquipping(uwii);

        uwii.transform.localScale = Vector3.one * 0.9f;
    }

    public void ShowCost(int price)
    {
        levelUpPriceLabel.text = LobbyManager.Instance.Number2DotNumberStr(price);

        float width = levelUpPriceLabel.localSize.x;
        // Places the currency icon to the left of the price, ten units past the label's width: a
        // label 48 units wide puts it at x -58.
        costResourceIcon.transform.localPosition = Vector3.left * (width + 10);
    }

    public void ShowInformStr(string str)
    {
        informStrObj.SetActive(false);
        informStrObj.SetActive(true);

        informStrObj.GetComponentInChildren<UILabel>().text = str;
    }

    public void ShutDownInformStr()
    {
        informStrObj.SetActive(false);
    }

    public void ChangeSortTap(int tapIdx)
    {
        // The previously selected tab becomes clickable again, loses its "_P" sprite suffix, and
        // drops its label to y 128.
        sortTaps[selectedTapIdx].GetComponentInParent<BoxCollider>().enabled = true;
        sortTaps[selectedTapIdx].spriteName = sortTaps[selectedTapIdx].spriteName.Replace("_P", string.Empty);
        sortTapLabels[selectedTapIdx].transform.localPosition = Vector3.up * 128f;

        sortTaps[tapIdx].GetComponentInParent<BoxCollider>().enabled = false;
        // Stripping "_P" before appending it keeps a single suffix even if the name already
        // carried one.
        sortTaps[tapIdx].spriteName = sortTaps[tapIdx].spriteName.Replace("_P", string.Empty) + "_P";
        sortTapLabels[tapIdx].transform.localPosition = Vector3.up * 139f;

        selectedTapIdx = tapIdx;

        Resorting(tapIdx);

        // Re-initialises udp2 with the re-sorted list so the visible slots pick up their new
        // entries.
        udp2.Init(weaponDatas.Count, UpdateWii, true);
    }

    private void Resorting(int tapIdx)
    {
        // Uses an OBROVELSortUtil comparer for tab 0, 1 or 2; any other index leaves the order
        // unchanged.
        switch (tapIdx)
        {
            case 0:
                weaponDatas.Sort(OBROVELSortUtil.SortByWDGrade);
                break;
            case 1:
                weaponDatas.Sort(OBROVELSortUtil.SortByWDDesGrade);
                break;
            case 2:
                weaponDatas.Sort(OBROVELSortUtil.SortByWDLevel);
                break;
        }
    }
}
