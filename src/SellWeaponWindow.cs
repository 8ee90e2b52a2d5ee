/*
 * Collects the weapons the player picks for selling for gold or extracting into powder, and keeps
 * a running total of the return. Init and UpdateList build weaponDatas from owned weapons that are
 * neither legendary nor already held in a selectWeaponWindow slot. They bind that list to the
 * weapon window's shared udp2 through UpdateWii. Add and Del run for each picked or dropped icon.
 * Depending on the mode set by ShowSellWeaponWindow, they adjust either the weapon window's
 * resultPrice or the powder range held in minNum and maxNum.
 */
using System.Collections.Generic;
using UnityEngine;

public class SellWeaponWindow : SystemBackBase
{
    public UILabel priceLabel;
    public GameObject[] sellMatObjs;
    public UIWidget[] sellButtonWidgets;

    public MySecurityInt minNum;
    public MySecurityInt maxNum;
    /// <summary>
    /// Set by ShowSellWeaponWindow; it decides whether Add and Del update the powder range or the
    /// gold price.
    /// </summary>
    bool _isExtraction = false;
    public UILabel titleLabel;

    public List<WeaponData> weaponDatas = new List<WeaponData>();

    void OnDestroy()
    {
        base.OnDestroy();

        DestroyLink.Play(this);
    }

    void OnDisable()
    {
        base.OnDisable();

        if (WeaponLobby.Instance != null)
        {
            foreach (WeaponIconItem wii in WeaponLobby.Instance.weaponWindow.inventoryGrid.GetComponentsInChildren<WeaponIconItem>())
            {
                wii.EquipCheck = false;
            }
        }
    }

    void OnEnable()
    {
        base.OnEnable();

        Init();

        // Each enable starts with the action button disabled and grey, the count label at "0", and
        // an empty powder range.
        sellButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
        sellButtonWidgets[0].color = Color.grey;
        sellButtonWidgets[1].color = Color.grey;
        sellButtonWidgets[2].color = Color.grey;
        sellButtonWidgets[3].color = Color.grey;
        sellButtonWidgets[2].GetComponent<UILabel>().text = "0";

        minNum = new MySecurityInt(0);
        maxNum = new MySecurityInt(0);
    }

    void Init()
    {
        print("Sell Init!");
        weaponDatas.Clear();

        List<WeaponData> weaponDatas2 = PlayerData.Instance.weaponDatas;
        WeaponIconItem[] wiis = WeaponLobby.Instance.weaponWindow.selectWeaponWindow.weaponIconItems;
        for (int i = 0; i < weaponDatas2.Count; i++)
        {
            bool check = false;
            if (WeaponLobby.Instance.IsLegendaryWeapon(weaponDatas2[i].weaponId))
                continue;

            // Every icon slot is scanned, and a match with any non-null slot keeps the weapon out
            // of the list.
            for (int j = 0; j < wiis.Length; ++j)
            {
                if (wiis[j].weaponData == null)
                    continue;

                if (weaponDatas2[i] == wiis[j].weaponData)
                {
                    check = true;
                }
            }

            if (check == false)
                weaponDatas.Add(weaponDatas2[i]);
        }

        WeaponLobby.Instance.weaponWindow.udp2.Init(weaponDatas.Count, UpdateWii, true);
    }

    public void UpdateList()
    {
        weaponDatas.Clear();

        List<WeaponData> weaponDatas2 = PlayerData.Instance.weaponDatas;
        WeaponIconItem[] wiis = WeaponLobby.Instance.weaponWindow.selectWeaponWindow.weaponIconItems;
        for (int i = 0; i < weaponDatas2.Count; i++)
        {
            bool check = false;
            if (WeaponLobby.Instance.IsLegendaryWeapon(weaponDatas2[i].weaponId))
                continue;

            for (int j = 0; j < wiis.Length; ++j)
            {
                if (wiis[j].weaponData == null)
                    continue;

                if (weaponDatas2[i] == wiis[j].weaponData)
                {
                    check = true;
                }
            }

            if (check == false)
                weaponDatas.Add(weaponDatas2[i]);
        }

        // Unlike Init, this passes false, so slots already showing their entry are kept. It then
        // pulls the scroll position back within bounds.
        WeaponLobby.Instance.weaponWindow.udp2.Init(weaponDatas.Count, UpdateWii, false);
        WeaponLobby.Instance.weaponWindow.udp2.RestrictWithinBounds(true);
    }

    private void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
    {
        if (idx >= weaponDatas.Count) return;

        WeaponIconItem uwii = uli.wii;
        WeaponData wd = weaponDatas[idx];

        // On a partial refresh, an unchanged slot returns early and keeps its current check mark
        // and scale.
        if (isUpdateAll == false && uwii.weaponData == weaponDatas[idx])
        {
            return;
        }

        uwii.SetWeaponData(wd);

        int tableId = wd.weaponTableId;
        bool isChecked = false;
        for (int i = 0; i < sellMatObjs.Length; ++i)
        {
            // The first inactive slot ends the search, so picks after a gap are not compared.
            if (sellMatObjs[i].activeSelf == false) break;

            if (tableId == sellMatObjs[i].GetComponent<WeaponIconItem>().weaponData.weaponTableId)
            {
                uwii.Check = true;
                isChecked = true;
                break;
            }
        }

        if (isChecked == false)
        {
            uwii.Check = false;
        }
        uwii.transform.localScale = Vector3.one * 0.9f;
        WeaponLobby.Instance.weaponWindow.CheckEquipping(uwii);
    }
    
    public void ShutDownWindow()
    {
        for (int i = 0; i < sellMatObjs.Length; ++i)
        {
            if (sellMatObjs[i].activeSelf == false) continue;

            WeaponData wd = sellMatObjs[i].GetComponent<WeaponIconItem>().weaponData;

            // Undoes the pick by clicking it again through WeaponLobby. It uses the visible icon
            // when FindWii returns one, otherwise tempWii loaded with the data and marked checked.
            WeaponIconItem wii = WeaponLobby.Instance.FindWii(wd);
            if (wii != null)
            {
                WeaponLobby.Instance.ClickedWeaponIcon(wii);
            }
            else
            {
                WeaponLobby.Instance.tempWii.weaponData = wd;
                WeaponLobby.Instance.tempWii.Check = true;
                WeaponLobby.Instance.ClickedWeaponIcon(WeaponLobby.Instance.tempWii);
            }

            // Stays on index i so the same slot is tested again; the loop only moves past it once
            // the click has left it inactive.
            --i;
        }

        gameObject.SetActive(false);
    }

    public void Add(WeaponIconItem wii)
    {
        int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wii.weaponData.weaponId);
        if (_isExtraction)
        {
            int extraction = Singleton<WeaponDataManager>.Instance.powderValue[grade];
            extraction = Singleton<WeaponDataManager>.Instance.AddTranscendPrice(extraction, wii.weaponData.transcendCount);
            // Builds the powder range around the base amount. With extraction 155 and
            // powderPercent 10, min is 155 - Ceil(15.5) = 139 and max is 155 + 1550 / 100 = 170,
            // the integer division dropping the fraction.
            int miniunNum = extraction - Mathf.CeilToInt(extraction * Singleton<WeaponDataManager>.Instance.powderPercent.Value / 100f);
            int maxNum = extraction + (extraction * Singleton<WeaponDataManager>.Instance.powderPercent.Value / 100);

            minNum.Value += miniunNum;
            this.maxNum.Value += maxNum;
            priceLabel.text = minNum.Value + "~" + this.maxNum.Value;
        }
        else
        {
            // Gold mode accumulates into the weapon window's resultPrice, which this window only
            // adds to and subtracts from.
            WeaponLobby.Instance.weaponWindow.resultPrice.Value += Singleton<WeaponDataManager>.Instance.GetSellPrice(grade, wii.weaponData.level, wii.weaponData.transcendCount);
            priceLabel.text = WeaponLobby.Instance.weaponWindow.resultPrice.Value.ToString();
        }
    }

    public void Del(WeaponIconItem wii)
    {
        int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wii.weaponData.weaponId);
        if (_isExtraction)
        {
            // Recomputes the same amounts Add used. A pick added and then removed in the same
            // mode, with the same powderPercent, returns minNum and maxNum to their earlier
            // values.
            int extraction = Singleton<WeaponDataManager>.Instance.powderValue[grade];
            extraction = Singleton<WeaponDataManager>.Instance.AddTranscendPrice(extraction, wii.weaponData.transcendCount);
            int miniunNum = extraction - Mathf.CeilToInt(extraction * Singleton<WeaponDataManager>.Instance.powderPercent.Value / 100f);
            int maxNum = extraction + (extraction * Singleton<WeaponDataManager>.Instance.powderPercent.Value / 100);

            minNum.Value -= miniunNum;
            this.maxNum.Value -= maxNum;
            priceLabel.text = minNum.Value + "~" + this.maxNum.Value;
        }
        else
        {
            WeaponLobby.Instance.weaponWindow.resultPrice.Value -= Singleton<WeaponDataManager>.Instance.GetSellPrice(grade, wii.weaponData.level, wii.weaponData.transcendCount);
            priceLabel.text = WeaponLobby.Instance.weaponWindow.resultPrice.Value.ToString();
        }
    }

    public void ShowSellWeaponWindow(bool isExtraction)
    {
        titleLabel.text = isExtraction ? Localization.Get("@Extraction") : Localization.Get("@WeaponSell");
        // If the window is already open, existing picks are cleared first, from the last slot
        // down, through ClickedLinkWeaponIcon with -1. sellMatObjs must hold at least
        // MAX_SELLCOUNT entries.
        if (gameObject.activeSelf)
        {
            for (int i = WeaponLobby.Instance.MAX_SELLCOUNT - 1; i >= 0; i--)
            {
                if (sellMatObjs[i].activeSelf == false)
                    continue;

                WeaponIconItem wii = sellMatObjs[i].GetComponent<WeaponIconItem>();
                WeaponLobby.Instance.ClickedLinkWeaponIcon(wii, -1);
            }
        }

        if (isExtraction)
        {
            sellButtonWidgets[1].GetComponent<UISprite>().spriteName = "powder";
            sellButtonWidgets[3].GetComponent<UILabel>().text = Localization.Get("@Extracting");
        }
        else
        {
            sellButtonWidgets[1].GetComponent<UISprite>().spriteName = "gold";
            sellButtonWidgets[3].GetComponent<UILabel>().text = Localization.Get("@Sell");
        }
        // MakePixelPerfect resizes the widget to the newly chosen sprite's own size.
        sellButtonWidgets[1].GetComponent<UISprite>().MakePixelPerfect();

        // Activation comes before the mode is stored. A closed window runs OnEnable here and
        // zeroes the range, and the picks cleared above were subtracted under the mode they were
        // added in.
        gameObject.SetActive(true);
        _isExtraction = isExtraction;
    }

    public bool IsExtraction
    {
        get 
        { 
            return _isExtraction; 
        }
    }
}
