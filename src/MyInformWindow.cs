/*
 * Shows the player's profile: name, exp rank, accumulated exp and skill points, climb rankings and
 * clear counts grouped by big stage. Show fetches clear data from the server once, folds low stage
 * ids into their group's start id and sums counts per big stage, then calls Set; later calls reuse
 * the cached dictionaries. Set writes the labels, grows the pooled record rows with Make and fills
 * one per big stage. It then passes the totals to myInformOpenCallback. OnShowDeepStageData uses
 * the cached clearDatas to list one big stage's stages in the detail window.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MyInformWindow : SystemBackBase
{
    public DeepStageRecordWindow deepStageRecordWindow;

    public UILabel climbAverLabel;
    public UILabel climbBestLabel;
    public UILabel informLabel;
    public UISprite expRankIcon;
    public UISprite expTierIcon;
    public UIGrid grid;

    /// <summary>
    /// Pooled record rows. Make adds rows, Set reuses them by index, and the list never shrinks.
    /// </summary>
    private List<MyStageRecordItem> _recordList;
    public delegate void MyInformOpenCallback(int accuSkillPoints, Dictionary<int, int> bigClearDatas, Dictionary<int, int> clearDatas);
    public MyInformOpenCallback myInformOpenCallback;

    /// <summary>
    /// Null until the first successful fetch in Show. Once set, Show calls Set directly without
    /// asking the server again.
    /// </summary>
    private Dictionary<int, int> clearDatas;
    private Dictionary<int, int> bigClearDatas;
    private MySecurityInt _accuSkillPoint;
    private MySecurityInt _accuUserExp;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play( this );
    }

    void Awake()
    {
        if (this._recordList == null)
            this._recordList = new List<MyStageRecordItem>();
    }

    private void Make(int count)
    {
        if (this._recordList == null)
            this._recordList = new List<MyStageRecordItem>();

        GameObject source = Resources.Load("Lobby/Prefabs/Main/MyStageRecordItem") as GameObject;

        for (int i = 0; i < count; ++i)
        {
            // Each row is cloned from the prefab loaded from Resources and added to the grid and
            // the pool.
            GameObject g = Instantiate<GameObject>(source);
            g.transform.parent = this.grid.transform;
            // Assigning transform.parent keeps the world scale, so the local scale is reset to one
            // under the grid.
            g.transform.localScale = Vector3.one;

            var msri = g.GetComponent<MyStageRecordItem>();
            this._recordList.Add(msri);
        }
        this.grid.Reposition();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        if (this.clearDatas == null) {
            // The callback reads accumulated skill points and exp plus parallel stageId/count
            // arrays. Entry i in countArr is the clear count for stageIdArr[i].
            ConnectServer.Instance.DirectTransmission(new string[0], "ReqGetMyClearData", false, res => {
                int accuSkillPoints = ConnectServer.Instance.GetTransData<int>(res, "accuSkillPoint");
                this._accuUserExp = new MySecurityInt(ConnectServer.Instance.GetTransData<int>(res, "UserExpAccu"));
                this._accuSkillPoint = new MySecurityInt(accuSkillPoints);

                int[] stageIdArr = ConnectServer.Instance.GetTransData<int[]>(res, "stageId");
                int[] countArr = ConnectServer.Instance.GetTransData<int[]>(res, "count");

                this.clearDatas = new Dictionary<int, int>();
                this.bigClearDatas = new Dictionary<int, int>();

                if (stageIdArr != null)
                {
                    for (int i = 0; i < stageIdArr.Length; ++i)
                    {
                        int stageId = stageIdArr[i];
                        int count = countArr[i];

                        // Ids below 499 are merged. The group is ((stageId − 1) / 10) + 1, e.g. 23
                        // → 3. The id then becomes the first start id in that group's list that is
                        // not below it. If the list were {22, 26, 30}, 23 would become 26, and an
                        // id above every entry stays unchanged.
                        if (stageId < 499)     //<=10 단위로 몹아주자
                        {
                            int stageGroupId = ((stageId - 1) / 10) + 1;
                            List<int> stageIdStarts = WorldMapLobby.Instance.GetStageStartIdAndCount(stageGroupId);

                            for (int siIdx = 0; siIdx < stageIdStarts.Count; ++siIdx)
                            {
                                if (stageId <= stageIdStarts[siIdx])
                                {
                                    stageId = stageIdStarts[siIdx];
                                    break;
                                }
                            }

                            int outVal;
                            // Counts of stages folded into the same start id are summed.
                            if (this.clearDatas.TryGetValue(stageId, out outVal))
                                this.clearDatas[stageId] += count;
                            else
                                this.clearDatas.Add(stageId, count);
                        }
                        else {
                            this.clearDatas.Add(stageId, count);
                        }


                        //큰 단계로 이루어진 자료를 만들어준다
                        stageId = GetBigStageId(stageId);
                        // A negative big-stage id is not counted in bigClearDatas, but the stage
                        // stays in clearDatas.
                        if (stageId >= 0)
                        {
                            if (this.bigClearDatas.ContainsKey(stageId))
                                this.bigClearDatas[stageId] += count;
                            else
                                this.bigClearDatas.Add(stageId, count);
                        }
                    }
                }

                this.Set();
            });
        }
        else {
            this.Set();
        }


        // When the player owns the nickname-change pass, the window is loaded once as a child of
        // this window, or its existing entrance button is shown. Without the pass, an existing
        // button is hidden.
        if (InventoryDataManager.Instance.IsHavingPass(InventoryItemType.pass_ChangeNickname))
        {
            if (ChangeNicknameWindow.Instance == null)
                GameManager.Instance.LoadPrefab("Lobby/Prefabs/Main/ChangeNicknameWindow", this.transform, Vector3.zero, Vector3.one);
            else
                ChangeNicknameWindow.Instance.enteranceBtn.SetActive(true);
        }
        else
        {
            if (ChangeNicknameWindow.Instance != null)
                ChangeNicknameWindow.Instance.enteranceBtn.SetActive(false);
        }
    }

    private void Set()
    {
        // UpdateExpRank writes into informLabel before its text is read back. The label ends up
        // with four lines: name, rank text, accumulated exp, accumulated skill points.
        StringBuilder sb = new StringBuilder(PlayerData.Instance.myName);
        MainLobby.Instance.UpdateExpRank(
            PlayerData.Instance.userLevelData.curLevel,
            this.expRankIcon,
            this.expTierIcon,
            this.informLabel,
            0.625f
        );

        sb.Append("\n");
        sb.Append(this.informLabel.text);

        sb.Append("\n");
        sb.Append(LobbyManager.Instance.Number2DotNumberStr(this._accuUserExp.Value));
        sb.Append("\n");
        sb.Append(LobbyManager.Instance.Number2DotNumberStr(this._accuSkillPoint.Value));

        this.informLabel.text = sb.ToString();

        // A rank of zero or less shows the no-ranking text. Otherwise SetRankString fills the
        // label, and that text is wrapped in the localized format with a green tag.
        if (PlayerData.Instance.myClimbRankAccuData.averageRank <= 0)
            this.climbAverLabel.text = string.Format(Localization.Get("@AverageRanking"), Localization.Get("@NoRankingInfo"));
        else
        {
            ClimbTopLobby.Instance.SetRankString(this.climbAverLabel, PlayerData.Instance.myClimbRankAccuData.averageRank, PlayerData.Instance.myClimbRankAccuData.avrgTotalUserCount, true);
            this.climbAverLabel.text = string.Format(Localization.Get("@AverageRanking"), "[00ff00]" + this.climbAverLabel.text);
        }

        if (PlayerData.Instance.myClimbRankAccuData.bestRank <= 0)
            this.climbBestLabel.text = string.Format(Localization.Get("@BestRanking"), Localization.Get("@NoRankingInfo"));
        else
        {
            ClimbTopLobby.Instance.SetRankString(this.climbBestLabel, PlayerData.Instance.myClimbRankAccuData.bestRank, PlayerData.Instance.myClimbRankAccuData.bestTotalUserCount, true);
            this.climbBestLabel.text = string.Format(Localization.Get("@BestRanking"), "[00ff00]" + this.climbBestLabel.text);
        }

        // With no big-stage data, Set returns here, so no rows are filled and myInformOpenCallback
        // is not called.
        if (this.bigClearDatas == null || this.bigClearDatas.Count <= 0)
            return;

        // Only the shortfall is created, e.g. 3 pooled rows and 5 big stages → Make(2).
        if (this._recordList.Count < this.bigClearDatas.Count)
            this.Make(this.bigClearDatas.Keys.Count - this._recordList.Count);

        int idx = 0;

        foreach (var data in this.bigClearDatas)
        {
            this._recordList[idx].titleLabel.text = this.GetBigStageName(data.Key);

            // The count color steps up with clears: under 10 white, under 100 green, under 500
            // blue, under 1000 magenta, otherwise red. For example, 250 clears gives [0000ff].
            if (data.Value < 10)
                this._recordList[idx].countLabel.text = "[ffffff]";
            else if (data.Value < 100)
                this._recordList[idx].countLabel.text = "[00ff00]";
            else if (data.Value < 500)
                this._recordList[idx].countLabel.text = "[0000ff]";
            else if (data.Value < 1000)
                this._recordList[idx].countLabel.text = "[ff00ff]";
            else
                this._recordList[idx].countLabel.text = "[ff0000]";

            this._recordList[idx].countLabel.text += string.Format(Localization.Get("@SomeTimes"), data.Value);
            // The row keeps its big-stage key in myId.
            this._recordList[idx].myId = data.Key;

            ++idx;
        }

        if (this.myInformOpenCallback != null)
        {
            this.myInformOpenCallback(this._accuSkillPoint.Value, this.bigClearDatas, this.clearDatas);
        }
    }

    private int GetBigStageId(int stageId)
    {
        // The big-stage id is the stage's IngameStageType value as an int.
        IngameStageType ist = GameManager.Instance.GetIngameStageType(stageId);
        return (int)ist;
    }

    private string GetBigStageName(int bigStageId)
    {
        if (Localization.Exists("@BigStageName" + bigStageId))
            return Localization.Get("@BigStageName" + bigStageId);
        // Big stages with no localized name show "? ? ?".
        return "? ? ?";
    }

    /// <summary>
    /// Collects (stage id, clear count) pairs from clearDatas whose stage type matches the given
    /// big stage. The result is passed to the detail window, so clearDatas must already be loaded
    /// by Show.
    /// </summary>
    public void OnShowDeepStageData(int bigStageId)
    {
        List<IntVector2> targetData = new List<IntVector2>();

        IngameStageType bigStageType = (IngameStageType)bigStageId;

        foreach (var cd in this.clearDatas)
        {
            if (bigStageType == GameManager.Instance.GetIngameStageType(cd.Key))
                targetData.Add(new IntVector2(cd.Key, cd.Value));
        }

        this.deepStageRecordWindow.Show(targetData);
    }
}

/// <summary>
/// One row of the clear-record grid. Set fills both labels and stores the row's big-stage key in
/// myId.
/// </summary>
public class MyStageRecordItem : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel countLabel;
    public int myId;
}
