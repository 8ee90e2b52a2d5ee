/*
 * Shows the weapon compose chart. Recipes are read once from a text resource into a dictionary,
 * and each grade tab lists the recipes whose result falls inside that grade's weapon-id range in a
 * recycled scroll list. Awake parses the data, and TapGrade builds _wList, where each row holds
 * the result id, the base weapon id, then the material id/count pairs; it hands the row count and
 * UpdateWii to udp2 to fill rows. Find and UndoFindPosition switch tabs and, two frames later,
 * scroll to a row with MovePos. TapGrade1 hides the table and shows a fixed set of weapons
 * instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class WeaponComposeChartWindow : SystemBackBase
{
    public UIToggle[] gradeTaps;

    public GameObject undoButton;
    public GameObject showingIcon;

    public UIPanel panel;
    public UIDraggablePanel2 udp2;

    public float[] maxHeights;

    public GameObject tableLines;
    public GameObject grade1WeaponContainer;
    public List<ComposeChartMatItem> grade1Weapons;

    /// <summary>
    /// Returns the recipes stored under weaponId, which in the parsed data is the second-column
    /// weapon of each line, or null when there are none.
    /// </summary>
    public List<WeaponComposeData> GetWeaponComposeList(int weaponId)
    {
        if(weaponComposeChart.ContainsKey(weaponId)){
            return weaponComposeChart[weaponId];
        }
        else
        {
            return null;
        }
    }

    // data - key : result weapon, value list[data]
    Dictionary<int, List<WeaponComposeData>> weaponComposeChart;

    /// <summary>
    /// Guards Awake, which is public, so a second call does nothing.
    /// </summary>
    bool _isAwaked;

    public bool IsAwaked
    {
        get { return _isAwaked; }
    }

    int _maxCount;

    /// <summary>
    /// Rows for the current tab: row[0] is the result weapon, row[1] the base weapon, and later
    /// entries are materials as (id, count).
    /// </summary>
    List<List<IntVector2>> _wList;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    public void Awake()
    {
        if(_isAwaked){
            return;
        }

        _isAwaked = true;

        weaponComposeChart = new Dictionary<int, List<WeaponComposeData>>();

        // Each line reads result,base/…,id/count,…; only the part of the second column before '/'
        // is used.
        string stringData = Resources.Load<TextAsset>("Weapons/weaponComposeData").text;

        // The carriage-return alternative is tried before the CR-LF one, so a CRLF ending yields
        // an empty piece between lines; empty pieces have fewer than two fields and are skipped.
        string[] lines = Regex.Split(stringData, "\n|\r|\r\n");

        foreach (string oneLine in lines)
        {
            string[] oneLineSplit = oneLine.Split(',');

            if(oneLineSplit.Length < 2){
                continue;
            }

            // int.Parse throws on a malformed number and aborts the rest of Awake, and because
            // _isAwaked is already set, a later call will not parse again.
            int index = int.Parse(oneLineSplit[0]);

            int weaponIndex = int.Parse(oneLineSplit[1].Split('/')[0]);

            List<WeaponComposeData> lwc = null;

            if(weaponComposeChart.ContainsKey(weaponIndex)){
                lwc = weaponComposeChart[weaponIndex];
            }
            else
            {
                lwc = new List<WeaponComposeData>();

                // Recipes sharing a base weapon are grouped under that base id in file order.
                weaponComposeChart.Add(weaponIndex, lwc);
            }

            List<IntVector2> requireItems = new List<IntVector2>();

            for (int i = 2; i < oneLineSplit.Length; i++)
            {
                requireItems.Add(new IntVector2(int.Parse(oneLineSplit[i].Split('/')[0]), int.Parse(oneLineSplit[i].Split('/')[1])));
            }

            lwc.Add(new WeaponComposeData(index, requireItems.ToArray()));
        }

        string chartData = string.Empty;

        foreach (KeyValuePair<int, List<WeaponComposeData>> items in weaponComposeChart)
        {
            for(int i = 0;i < items.Value.Count;i++){
                int resultWeaponId = items.Value[i].resWeaponId;

                string oneLine = resultWeaponId + "," + items.Key + "/1";

                for(int j = 0;j < items.Value[i].matItems.Length;j++){
                    oneLine += "," + items.Value[i].matItems[j].x + "/" + items.Value[i].matItems[j].y;
                }

                chartData += oneLine + "\n";
            }
        }

        for (int i = 0; i < grade1Weapons.Count; i++)
        {
            ComposeChartMatItem ccmi = grade1Weapons[i];

            System.Action<int> act = (index) =>
            {
                var ccmi_ = grade1Weapons[index];

                // Sprite names and labels are set immediately; only the atlas waits for the
                // callback.
                GameManager.Instance.GetWeaponAtlas(ccmi_.myId, (atlas) =>
                {
                    ccmi_.character.atlas = atlas;
                });
            };

            act(i);

            ccmi.character.spriteName = ccmi.myId.ToString();

            ccmi.nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(ccmi.myId);
        }

        // Starts on the table view, matching isGrade1Showing = false.
        tableLines.SetActive(true);
        panel.gameObject.SetActive(true);

        grade1WeaponContainer.SetActive(false);

        isGrade1Showing = false;
    }

    private void OnDisable()
    {
        base.OnDisable();

        // Rows are released when the window is hidden; OnEnable rebuilds them from currentTapIdx.
        udp2.RemoveAll();
    }

    private void OnEnable()
    {
        base.OnEnable();

        // currentTapIdx is -1 only while the grade 1 view is open, which needs no rebuild. It
        // starts at 0, so the first enable builds tab 0.
        if (currentTapIdx != -1)
        {
            TapGrade(currentTapIdx);
        }
    }

    bool isGrade1Showing = false;

    int currentTapIdx;


    public void TapGrade1()
    {
        isGrade1Showing = true;

        tableLines.SetActive(false);
        panel.gameObject.SetActive(false);

        grade1WeaponContainer.SetActive(true);

        // -1 marks the grade 1 view for OnEnable and for the tab comparisons in Find and
        // UndoFindPosition.
        currentTapIdx = -1;
    }

    public void TapGrade(int idx)
    {
        if (isGrade1Showing)
        {
            tableLines.SetActive(true);
            panel.gameObject.SetActive(true);

            grade1WeaponContainer.SetActive(false);

            isGrade1Showing = false;
        }

        currentTapIdx = idx;

        int maxWeaponId, minWeaponId;

        // Tab index idx shows grade idx + 2.
        Singleton<WeaponDataManager>.Instance.GetWeaponGradeNumberMinMax(idx + 2, out minWeaponId, out maxWeaponId);

        // Rows are capped at the size of the grade's id range, e.g. ids 120..139 give at most 20
        // rows; the final count is the number of recipes found.
        _maxCount = maxWeaponId - minWeaponId + 1;

        _wList = new List<List<IntVector2>>();


        int idxCounter = 0;

        bool isOver = false;

        foreach (var key in weaponComposeChart.Keys)
        {
            var weaponComposeDatas = weaponComposeChart[key];

            if(weaponComposeDatas == null)
                continue;

            for (int i = 0; i < weaponComposeDatas.Count; i++)
            {
                // A null entry ends the scan of this base weapon's list.
                if(weaponComposeDatas[i] == null)
                    break;

                int resultWeaponId = weaponComposeDatas[i].resWeaponId;

                if(resultWeaponId >= minWeaponId && resultWeaponId <= maxWeaponId)
                {
                    _wList.Add(new List<IntVector2>());

                    // idxCounter is the index of the row just added.
                    _wList[idxCounter].Add(new IntVector2(resultWeaponId, 1));
                    _wList[idxCounter].Add(new IntVector2(key, 1));

                    for(int j = 0;j < weaponComposeDatas[i].matItems.Length;j++){
                        _wList[idxCounter].Add(weaponComposeDatas[i].matItems[j]);
                    }

                    idxCounter++;

                    // isOver is acted on only after this base weapon's whole list is scanned, so
                    // the row count can pass the cap; _maxCount is reset to the real count below.
                    if(idxCounter >= _maxCount){
                        isOver = true;
                    }
                }
            }

            if(isOver)
                break;
        }

        _maxCount = _wList.Count;

        // UpdateWii is handed to udp2 as the row-fill callback.
        udp2.Init(_maxCount, UpdateWii, true);
    }

    public void UndoFindPosition(ChartPosition cp)
    {
        // On the same tab the rows are rebuilt directly; otherwise the target tab's toggle is
        // clicked.
        if(cp.tapIdx == currentTapIdx){
            TapGrade(cp.tapIdx);
        }
        else
        {
            gradeTaps[cp.tapIdx].OnClick();
        }

        StartCoroutine(_UndoFindPosition(cp));
    }

    IEnumerator _UndoFindPosition(ChartPosition cp)
    {
        // Waits two frames after the tab switch before MovePos reads _wList and the grid children.
        yield return null;
        yield return null;

        // cp.myIdx is passed to MovePos as the row index.
        MovePos(cp.myIdx);

        yield break;
    }

    public void Find(int[] datas)
    {
        // datas[0] is the tab index and datas[1] is the result weapon id to scroll to.
        int tIdx = datas[0];

        UIToggle tg = gradeTaps[tIdx];

        if (currentTapIdx != tIdx)
        {
            tg.OnClick();
        }
        else
        {
            TapGrade(tIdx);
        }

        StartCoroutine(_Find(datas[1]));
    }

    IEnumerator _Find(int id)
    {
        yield return null;
        yield return null;

        for (int i = 0; i < _wList.Count; i++)
        {
            // Every matching row triggers MovePos, so the last match decides the final position.
            if (_wList[i][0].x == id)
                MovePos(i);
        }
        
        yield break;
    }

    void MovePos(int i)
    {
        int dummyRootIdx = 0;
        int showingIconIdx = 0;

        // Picks the head row and the visible slot for the marker. With 10 rows, i = 0 gives head 0
        // and slot 0, i = 5 gives head 4 and slot 1, i = 8 gives head 6 and slot 2, and i = 9
        // gives head 6 and slot 3.
        if (i == 0)
        {
            dummyRootIdx = 0;

            showingIconIdx = 0;
        }
        else if (i >= _wList.Count - 2)
        {
            dummyRootIdx = (_wList.Count - 1) - 3;

            if (i == (_wList.Count - 1))
            {
                showingIconIdx = 3;
            }
            else
            {
                showingIconIdx = 2;
            }
        }
        else
        {
            dummyRootIdx = (i - 1);

            showingIconIdx = 1;
        }

        udp2.SetIndexHeadtoTail(dummyRootIdx);

        // The panel's position and clip offset move by this distance in opposite directions, and
        // each grid child is shifted down by it as well.
        float cellHeight = udp2.CellHeight * dummyRootIdx;

        panel.clipOffset = Vector2.up * -cellHeight;
        panel.transform.localPosition = Vector3.up * cellHeight;

        string numk = showingIconIdx.ToString();

        foreach (Transform child in udp2.gridObj.transform)
        {
            child.localPosition -= Vector3.up * cellHeight;

            // Grid children are matched by name against the slot number, and the marker is placed
            // 495 units to the left of the matching row.
            if (child.name == numk)
            {
                showingIcon.transform.localPosition = child.localPosition + Vector3.left * 495f;
            }
        }
    }

    void UpdateWii(UIListItem uli, int idx, bool isUpdateAll)
    {
        // Indices at or beyond the row count are ignored.
        if (idx >= _maxCount)
            return;

        WeaponCCBItem wccbi = uli.Target.GetComponent<WeaponCCBItem>();

        if (wccbi == null)
            return;

        var ids =_wList[idx];

        // On partial updates a row that already shows this result id is skipped. This needs the
        // result sprite name to be a numeric id, because int.Parse throws otherwise.
        if(isUpdateAll == false){
            if(int.Parse(wccbi.resultItem.character.spriteName) == ids[0].x)
                return;
        }

        Color32 topColor = new Color32();
        Color32 bottomColor = new Color32();

        //result

        GameManager.Instance.GetWeaponAtlas(ids[0].x, (atlas) =>
        {
            // The result sprite name is set inside the callback, so the check above sees the new
            // id only after the atlas has arrived.
            wccbi.resultItem.character.atlas = atlas;
            wccbi.resultItem.character.spriteName = ids[0].x.ToString();
        });

        Singleton<WeaponDataManager>.Instance.GetWeaponGradeColor(ids[0].x, ref topColor, ref bottomColor);

        wccbi.resultItem.nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(ids[0].x);

        wccbi.resultItem.nameLabel.gradientTop = topColor;
        wccbi.resultItem.nameLabel.gradientBottom = bottomColor;

        wccbi.resultItem.myIdx = idx;
        wccbi.resultItem.myId = ids[0].x;

        wccbi.resultItem.weaponBack.gameObject.SetActive(true);

        wccbi.resultItem.weaponBack.spriteName = "bg_Weapon" + Singleton<WeaponDataManager>.Instance.GetWeaponGrade(ids[0].x);

        // Entries from index 1 fill matItems[i - 1], so the base weapon takes the first material
        // slot. Ids below 500 are weapons drawn from weapon atlases, and 500 and above are
        // inventory items.
        for(int i = 1;i < ids.Count;i++){
            if(ids[i].x < 500){
                // weapon

                System.Action<int> act = (index) =>
                {
                    GameManager.Instance.GetWeaponAtlas(ids[index].x, (atlas) =>
                    {
                        wccbi.matItems[index - 1].character.atlas = atlas;
                        wccbi.matItems[index - 1].character.spriteName = ids[index].x.ToString();
                    });
                };

                act(i);

                Singleton<WeaponDataManager>.Instance.GetWeaponGradeColor(ids[i].x, ref topColor, ref bottomColor);

                wccbi.matItems[i - 1].nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(ids[i].x);

                wccbi.matItems[i - 1].nameLabel.gradientTop = topColor;
                wccbi.matItems[i - 1].nameLabel.gradientBottom = bottomColor;

                // Grade minus 2 converts back to a tab index, the inverse of TapGrade's idx + 2.
                wccbi.matItems[i - 1].tapIdx = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(ids[i].x) - 2;

                // Each material records the current head row, the tab and the row it came from.
                wccbi.matItems[i - 1].myIdx = udp2.Head.Index;

                wccbi.matItems[i - 1].resultTapIdx = currentTapIdx;
                wccbi.matItems[i - 1].resultIdx = idx;

                wccbi.matItems[i - 1].myId = ids[i].x;
                
                wccbi.matItems[i - 1].gameObject.SetActive(true);
                wccbi.matItems[i - 1].weaponBack.gameObject.SetActive(true);
                wccbi.matItems[i - 1].weaponBack.spriteName = "bg_Weapon" + Singleton<WeaponDataManager>.Instance.GetWeaponGrade(ids[i].x);
            }
            else
            {
                // item

                wccbi.matItems[i - 1].character.atlas = LobbyManager.Instance.inventoryAtlas;

                wccbi.matItems[i - 1].character.spriteName = ids[i].x.ToString();

                Singleton<WeaponDataManager>.Instance.GetWeaponGradeColor(ids[i].x, ref topColor, ref bottomColor);

                // A count above 1 is appended to the name, e.g. a count of 3 adds " x 3".
                wccbi.matItems[i - 1].nameLabel.text = Singleton<InventoryDataManager>.Instance.GetItemName(ids[i].x) + (ids[i].y > 1 ? " x " + ids[i].y : string.Empty);

                wccbi.matItems[i - 1].nameLabel.gradientTop = topColor;
                wccbi.matItems[i - 1].nameLabel.gradientBottom = bottomColor;

                wccbi.matItems[i - 1].tapIdx = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(ids[i].x) - 2;

                wccbi.matItems[i - 1].myIdx = udp2.Head.Index;

                wccbi.matItems[i - 1].resultTapIdx = currentTapIdx;
                wccbi.matItems[i - 1].resultIdx = idx;

                wccbi.matItems[i - 1].myId = ids[i].x;

                wccbi.matItems[i - 1].gameObject.SetActive(true);
                wccbi.matItems[i - 1].weaponBack.gameObject.SetActive(true);
                wccbi.matItems[i - 1].weaponBack.spriteName = "bg_Weapon1";
            }
        }

        // Hides unused material slots: a row of 4 ids fills slots 0 to 2 and hides slot 3 onward.
        for(int i = (ids.Count - 1);i < wccbi.matItems.Length;i++){
            wccbi.matItems[i].gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Recipe record holding the result weapon id and its (id, count) requirements, stored as given.
/// </summary>
public class WeaponComposeData
{
    public int resWeaponId;
    public IntVector2[] matItems;

    public WeaponComposeData(int resWeaponId, params IntVector2[] matItems)
    {
        this.resWeaponId = resWeaponId;
        this.matItems = matItems;
    }
}
