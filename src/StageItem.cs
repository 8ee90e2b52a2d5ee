/*
 * Fills the stage panel's slot grid and shows one of three sub-windows (normal, temple, descend)
 * for the selected stage. DifficultyItem objects are pooled: hidden ones wait on
 * _difficultyItemStack, and shown ones sit in _workingDifficultyItems until ClearGrid moves them
 * back. Each SetTo method clears the grid, pops and configures slots, then calls grid.Reposition.
 * The grid's onReposition event then runs CompleteReposition, which reads the saved slot from
 * PlayerPrefs, taps it through StageWindow.TapDifficult and moves the scroll bar and tap marker.
 * For temples, a coroutine refreshes the stored-reward display every two seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StageItem : MonoBehaviour
{
    public UIGrid grid;	
    public UIScrollBar lifeScrollBar;
    public NormalWindow normalWindow;
    public TempleWindow templeWindow;
    public DescendWindow descendWindow;
    public UILabel titleLabel;
    public UILabel[] needHeartsLabel;
    public int needHearts;
    public int clearCount;
    /// <summary>
    /// Both maps are keyed by stage id and filled by StageWindow.SuccessGetStageData; each entry
    /// holds reward id and count pairs.
    /// </summary>
    public Dictionary<int, List<int[]>> oriClearRewards;
    public Dictionary<int, List<int[]>> curClearRewards;
    [HideInInspector]
    public TempleData curTempleData;
    Stack<DifficultyItem> _difficultyItemStack;
    List<DifficultyItem> _workingDifficultyItems;
    bool _isAwaked = false;
    Coroutine _showCanGetTempleRewardCoroutine;
    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    /// <summary>
    /// The _isAwaked guard makes a repeated call do nothing, so onReposition is subscribed once and
    /// the pool is built once even if Awake is called directly as well as by Unity.
    /// </summary>
    public void Awake()
    {
        if (_isAwaked) return;
        _isAwaked = true;

        grid.onReposition += CompleteReposition;

        // This sort by SortIndex only lasts until a SetTo method runs, because each of them
        // replaces onCustomSort.
        grid.onCustomSort = (tr1, tr2) =>
        {
            DifficultyItem di1 = tr1.GetComponent<DifficultyItem>();
            DifficultyItem di2 = tr2.GetComponent<DifficultyItem>();
            return di1.SortIndex - di2.SortIndex;
        };

        _difficultyItemStack = new Stack<DifficultyItem>();

        _workingDifficultyItems = new List<DifficultyItem>();

        MakeDifficultyItem(6);
    }

    /// <summary>
    /// Setting transform.parent keeps the world scale, so localScale is reset to one afterwards.
    /// New items start hidden on the stack.
    /// </summary>
    void MakeDifficultyItem(int count)
    {
        GameObject prefab = Resources.Load("Lobby/Prefabs/StageInform/difficultyItem") as GameObject;
        for (int i = 0; i < count; i++)
        {
            GameObject item = GameObject.Instantiate(prefab);
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;
            item.SetActive(false);
            _difficultyItemStack.Push(item.GetComponent<DifficultyItem>());
        }
    }

    void ClearGrid()
    {
        // Items go back hidden, and the list is cleared after the loop rather than during it,
        // which would break the enumeration.
        foreach (DifficultyItem item in _workingDifficultyItems)
        {
            _difficultyItemStack.Push(item);
            item.gameObject.SetActive(false);
        }
        _workingDifficultyItems.Clear();
    }

    /// <summary>
    /// Pops four slots. For a normal stage at or beyond the player's max stage level, only slot 0
    /// is selectable and the rest are grayed. Otherwise all four are selectable and white.
    /// </summary>
    public void SetToNormalWindow(int stageId, StageData sd)
    {
        grid.onCustomSort = OBROVELSortUtil.SortByLifeItemId;

        titleLabel.text = StageInformLobby.Instance.GetPlayBGName(WorldMapLobby.Instance.CurChapter);
        normalWindow.gameObject.SetActive(true);
        templeWindow.gameObject.SetActive(false);
        descendWindow.gameObject.SetActive(false);

        normalWindow.stageNameLabel.text = StageInformLobby.GetStageName(stageId);
        normalWindow.playBgSprite.spriteName = WorldMapLobby.Instance.CurChapter + "_0";
        normalWindow.dataInformLabel0.text = string.Format(Localization.Get("@StageInformText"), sd.tw_ml_wmc_if[0]
            , sd.waveGold, sd.waveExp);

        ClearGrid();
        for (int i = 0; i < 4; i++)
        {
            DifficultyItem item = _difficultyItemStack.Pop();
            if (item == null)
            {
                return;
            }
            _workingDifficultyItems.Add(item);
            item.gameObject.SetActive(true);
        }

        if (GameManager.Instance.GetIngameStageType(stageId) == IngameStageType.normal && stageId >= PlayerData.Instance.GetMyMaxStageLevel())
        {
            _workingDifficultyItems[0].SetToLifeItem(0, sd.tw_ml_wmc_if[1], true);
            for (int i = 1; i < _workingDifficultyItems.Count; i++)
            {
                // Each slot's value drops from the base by a rounded share. With a base of 60,
                // slots 0 to 3 get 60, 50, 40 and 30, since 60*2*0.166667 rounds to 20.
                _workingDifficultyItems[i].SetToLifeItem(i, sd.tw_ml_wmc_if[1] - Mathf.RoundToInt(sd.tw_ml_wmc_if[1] * i * 0.166667f), false);
                foreach (UIWidget uiW in _workingDifficultyItems[i].GetComponentsInChildren<UIWidget>())
                {
                    uiW.color = Color.gray;
                }
            }
        }
        else
        {
            for(int i=0; i<_workingDifficultyItems.Count; i++)
            {
                _workingDifficultyItems[i].SetToLifeItem(i, sd.tw_ml_wmc_if[1] - Mathf.RoundToInt(sd.tw_ml_wmc_if[1] * i * 0.166667f), true);
                foreach (UIWidget uiW in _workingDifficultyItems[i].GetComponentsInChildren<UIWidget>())
                {
                    uiW.color = Color.white;
                }
            }
        }

        grid.Reposition();
    }

    /// <summary>
    /// A level of 0 or less blanks the label and slider and ends at once. Otherwise the loop never
    /// exits on its own and runs until SetToTempleWindow stops it. Example: 30 gathered out of 120
    /// shows "30 / 120" and a slider value of 0.25.
    /// </summary>
    IEnumerator _ShowCanGetTempleReward(TempleData td)
    {
        if (td.level <= 0)
        {
            templeWindow.storeLabel.text = string.Empty;
            templeWindow.storeSlider.value = 0;
            yield break;
        }

        while (true)
        {
            int maxAmount = WorldMapLobby.GetTempleMaxStorage(td.id, td.level);
            // Elapsed time is measured from the temple's last receive time to the current game
            // time. The amount is then recomputed from that on each pass.
            int flowTime = GameManager.Instance.CurTime - td.lastRecvTime;
            int getAmount = WorldMapLobby.GetTempleReward(td.id, td.level, flowTime);
            templeWindow.storeLabel.text = getAmount + " / " + maxAmount;
            templeWindow.storeSlider.value = (float)getAmount / (float)maxAmount;
            yield return new WaitForSeconds(2f);
        }
    }

    public void SetToTempleWindow(int stageId)
    {
        grid.onCustomSort = OBROVELSortUtil.SortByLifeItemId;

        titleLabel.text = StageInformLobby.GetTempleName(WorldMapLobby.Instance.CurChapter);
        normalWindow.gameObject.SetActive(false);
        templeWindow.gameObject.SetActive(true);
        descendWindow.gameObject.SetActive(false);

        IngameStageType type = GameManager.Instance.GetIngameStageType(stageId);
        // The temple id strips the type value from the stage id and divides by 100. A temple with
        // no data gets a zero-filled placeholder, so its level of 0 makes the coroutine blank the
        // storage display.
        int id = (stageId - (int)type) / 100;
        TempleData templeData = WorldMapLobby.Instance.FindTempleData(id);
        if (templeData == null)
        {
            templeData = new TempleData(id, 0,0,0,0,0,0);
        }
        curTempleData = templeData;

        int max = WorldMapLobby.Instance.MaxTempleDCC;
        int count = PlayerData.Instance.templeDailyClearCount;
        templeWindow.dccLabel.text = string.Format(Localization.Get("@TodayTempleClearTimes"), count, max);
        if(count >= max)
        {
            templeWindow.dccLabel.color = Color.red;
        }
        else
        {
            templeWindow.dccLabel.color = new Color32(246, 246, 222, 255);
        }

        // remain is the number of clears left today. With more than 3 left, the cost labels keep
        // the state that SuccessGetStageData set just before this call.
        int remain = max - count;

        if (remain <= 3)
        {
            // Cases 3, 2 and 1 show the second cost as 3, 6 and 9 with the ticket sprite. Any
            // remain of 0 or less hides both cost labels and disables and grays the challenge
            // button until SuccessGetStageData enables it again.
            switch (remain)
            {
                case 3:
                    needHeartsLabel[1].transform.parent.gameObject.SetActive(true);
                    needHeartsLabel[1].text = "3";
                    templeWindow.needSecondResourceSprite.spriteName = "ticket";
                    break;
                case 2:
                    needHeartsLabel[1].transform.parent.gameObject.SetActive(true);
                    needHeartsLabel[1].text = "6";
                    templeWindow.needSecondResourceSprite.spriteName = "ticket";
                    break;
                case 1:
                    needHeartsLabel[1].transform.parent.gameObject.SetActive(true);
                    needHeartsLabel[1].text = "9";
                    templeWindow.needSecondResourceSprite.spriteName = "ticket";
                    break;
                default:
                    needHeartsLabel[0].transform.parent.gameObject.SetActive(false);
                    needHeartsLabel[1].transform.parent.gameObject.SetActive(false);
                    StageInformLobby.Instance.stageWindow.challengeButton.GetComponent<Collider>().enabled = false;
                    foreach(UIWidget uiw in StageInformLobby.Instance.stageWindow.challengeButton.GetComponentsInChildren<UIWidget>())
                    {
                        uiw.color = Color.gray;
                    }
                    break;

            }
        }

        // MakePixelPerfect first resizes the sprite to its native size, and the 0.65 scale is then
        // applied on top of that.
        templeWindow.needSecondResourceSprite.MakePixelPerfect();
        templeWindow.needSecondResourceSprite.transform.localScale = Vector3.one * 0.65f;

        ClearGrid();

        // Any earlier refresh loop is stopped before a new one starts, so only one coroutine
        // writes to the storage label.
        if(_showCanGetTempleRewardCoroutine != null)
        {
            StopCoroutine(_showCanGetTempleRewardCoroutine);
        }
        _showCanGetTempleRewardCoroutine = StartCoroutine(_ShowCanGetTempleReward(templeData));

        templeWindow.UpdateStuatus(templeData);

        int[] minMax = WorldMapLobby.Instance.GetTempleDifficultyMinMax(id);
        // One slot is used per difficulty level in the half-open range from minMax[0] to
        // minMax[1]. The pool is grown first when it holds fewer hidden items than that.
        int difference = minMax[1] - minMax[0];
        if(difference > _difficultyItemStack.Count)
        {
            MakeDifficultyItem(difference - _difficultyItemStack.Count);
        }

        for (int i = minMax[0]; i < minMax[1]; i++)
        {
            DifficultyItem item = _difficultyItemStack.Pop();
            if (item == null)
            {
                return;
            }
            _workingDifficultyItems.Add(item);
            item.gameObject.SetActive(true);
        }

        // max2 is the highest unlocked level, and it is never below the lowest level. Example:
        // with minMax {2, 7} and clearLevel 4, slots 0 to 2 (levels 2 to 4) are white and slots 3
        // and 4 (levels 5 and 6) are gray. With clearLevel 0, only slot 0 is unlocked.
        int max2 = templeData.clearLevel > minMax[0] ? templeData.clearLevel : minMax[0];
        for(int i=0; i<= max2 - minMax[0]; i++)
        {
            // Compares the slot index with the slot count, so the loop never runs past the last
            // slot.
            if (i >= _workingDifficultyItems.Count) break;
            _workingDifficultyItems[i].SetToDifficultItem(i + minMax[0], true);
            foreach (UIWidget uiw in _workingDifficultyItems[i].GetComponentsInChildren<UIWidget>())
            {
                uiw.color = Color.white;
            }
        }
        // The remaining slots start just after the last unlocked one and are set as not
        // selectable.
        for(int i=max2 - minMax[0] + 1; i < _workingDifficultyItems.Count; i++)
        {
            if (i >= _workingDifficultyItems.Count) break;
            _workingDifficultyItems[i].SetToDifficultItem(i + minMax[0], false);
            foreach(UIWidget uiw in _workingDifficultyItems[i].GetComponentsInChildren<UIWidget>())
            {
                uiw.color = Color.gray;
            }
        }

        grid.Reposition();
    }

    public void SetToDescendWindow(int stageId, StageData sd)
    {
        grid.onCustomSort = OBROVELSortUtil.SortByLifeItemId;

        int saveStageId;
        IngameStageType type = GameManager.Instance.GetIngameStageType(stageId);
        // Descend ids are rounded down to a multiple of 10, so 12347 gives 12340. Any other type
        // is cut by 7 until it is at most 506, so 520 gives 513 and then 506. The reduced id picks
        // the name, description and banner.
        if (type == IngameStageType.descend)
        {
            saveStageId = stageId / 10 * 10;
            titleLabel.text = Localization.Get("@DescendDungeon");
        }
        else
        {
            saveStageId = stageId;
            while (saveStageId > 506) saveStageId -= 7;
            titleLabel.text = Localization.Get("@DailyDungeon");
        }
        normalWindow.gameObject.SetActive(false);
        templeWindow.gameObject.SetActive(false);
        descendWindow.gameObject.SetActive(true);

        descendWindow.stageNameLabel.text = StageInformLobby.GetStageName(saveStageId);
        descendWindow.stageInformLabel.text = StageInformLobby.Instance.GetStageInform(saveStageId);
        _SetBanner(saveStageId);
        descendWindow.dataInformLabel0.text = string.Format(Localization.Get("@StageInformText"), sd.tw_ml_wmc_if[0],sd.waveGold,sd.waveExp);

        ClearGrid();
        // Exactly three slots, indexes 0 to 2, are shown and all are selectable.
        // StageWindow.TapDifficult adds the chosen index to the base stage id.
        int[] minMax = new int[] { 0, 3 };
        int difference = minMax[1] - minMax[0];
        if (difference > _difficultyItemStack.Count)
        {
            MakeDifficultyItem(difference - _difficultyItemStack.Count);
        }
        for (int i = minMax[0]; i < minMax[1]; i++)
        {
            DifficultyItem item = _difficultyItemStack.Pop();
            if (item == null)
            {
                return;
            }
            _workingDifficultyItems.Add(item);
            item.SetToDifficultItem(i + (minMax[0]), true);
            item.gameObject.SetActive(true);
            foreach (UIWidget uiw in item.GetComponentsInChildren<UIWidget>())
            {
                uiw.color = Color.white;
            }
        }
        grid.Reposition();
    }

    /// <summary>
    /// The texture is fetched by the name "&lt;stageId&gt;.png" through a callback. A null result
    /// leaves the banner as it was.
    /// </summary>
    void _SetBanner(int stageId)
    {
        BannerTextureManager.Instance.GetTexture(stageId + ".png", (tex) =>
        {
            if (tex == null) return;

            descendWindow.bannerSprite.spriteMaterial.mainTexture = tex;

            // The sprite size is set to the texture's pixel size before Awake is called again, so
            // the sprite is rebuilt with the new texture.
            descendWindow.bannerSprite.spriteSize.x = tex.width;
            descendWindow.bannerSprite.spriteSize.y = tex.height;

            descendWindow.bannerSprite.Awake();
            // Turning the component off and on runs its disable and enable callbacks again.
            descendWindow.renderQueue.enabled = false;
            descendWindow.renderQueue.enabled = true;
        }, null);
    }

    /// <summary>
    /// Runs after every grid reposition. It restores the saved slot for the stage through
    /// TapDifficult, which ignores a slot that is already selected.
    /// </summary>
    void CompleteReposition()
    {
        if (_workingDifficultyItems != null && _workingDifficultyItems.Count > 0)
        {
            int sId = SelectStageLobby.Instance.SelectStageId.Value;
            IngameStageType type = GameManager.Instance.GetIngameStageType(sId);
            int saveDifult = 0;
            if (type == IngameStageType.temple)
            {
                // Temple choices are stored under the stage id rounded down to hundreds, so stage
                // 2304 uses the key "stage2300" and temple id 3. A saved level above that temple's
                // clearLevel is reset to 0.
                saveDifult = PlayerPrefs.GetInt("stage" + sId/100 * 100, 0);
                int curId = (sId - 2000) / 100;
                foreach (TempleData td in PlayerData.Instance.templeDatas)
                {
                    if (td.id == curId)
                    {
                        if (saveDifult > td.clearLevel)
                        {
                            PlayerPrefs.SetInt("stage" + sId/100 * 100, 0);
                            saveDifult = 0;
                        }
                        break;
                    }
                }
            }
            else
            {
                // Descend and daily ids are reduced the same way as in SetToDescendWindow, so they
                // read the key that TapDifficult writes.
                if (type == IngameStageType.descend)
                {
                    sId = sId / 10 * 10;
                }
                else if (type == IngameStageType.daily)
                {
                    while (sId > 506) sId -= 7;
                }
                else
                {
                    int MaxMyStageLevel = PlayerData.Instance.GetMyMaxStageLevel();
                    // A normal stage beyond the player's max level that is not the highest stage
                    // has its saved slot reset to 0 before the read below.
                    if (sId > MaxMyStageLevel && type == IngameStageType.normal && !SelectStageLobby.Instance.IsMyHighestStage(MaxMyStageLevel, sId))
                    {
                        PlayerPrefs.SetInt("stage" + sId, 0);
                        saveDifult = 0;
                    }
                }
                saveDifult = PlayerPrefs.GetInt("stage" + sId, 0);
            }

            bool findItem = false;
            // The scroll value is the slot's share of the list. Slot 2 of 6 gives 0.333. When no
            // slot matches the saved index, the first slot is chosen and the scroll is set to 0.
            for(int i=0; i<_workingDifficultyItems.Count; i++)
            {
                DifficultyItem di = _workingDifficultyItems[i];
                if(di.idx == saveDifult)
                {
                    findItem = true;
                    StageInformLobby.Instance.stageWindow.TapDifficult(di);
                    _ControlScrollBar((float)i/(float)_workingDifficultyItems.Count);
                    break;
                }
            }
            if(!findItem)
            {
                StageInformLobby.Instance.stageWindow.TapDifficult(_workingDifficultyItems[0]);
                _ControlScrollBar(0);
            }

            _workingDifficultyItems[0].GetComponent<UIDragScrollView>().OnPress(true);
            _workingDifficultyItems[0].GetComponent<UIDragScrollView>().OnPress(false);
        }
    }

    void _ControlScrollBar(float value)
    {
        if (lifeScrollBar == null) return;

        // With fewer than five slots, the scroll is always forced to 0. The grid's local position
        // is reset together with the scroll bar.
        if (_workingDifficultyItems.Count < 5) value = 0;

        lifeScrollBar.value = value;
        this.grid.transform.localPosition = Vector3.zero;

        // The tap marker follows the slot whose idx matches the last selection made by
        // TapDifficult. Difficulty slots get the same 22-unit upward offset that TapDifficult
        // applies.
        int saveIdx = StageInformLobby.Instance.stageWindow.CurSelectedSlotIdx;
        foreach (DifficultyItem item in _workingDifficultyItems)
        {
            if (item.idx == saveIdx)
            {
                StageInformLobby.Instance.stageWindow.showTapObj.transform.position = item.transform.position;
                if (!item.isLifeItem)
                {
                    StageInformLobby.Instance.stageWindow.showTapObj.transform.localPosition += Vector3.up * 22;
                }
                break;
            }
        }
    }
}
