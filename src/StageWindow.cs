/*
 * Runs the stage panel. Awake loads 15 hidden reward items. OnEnable clears the selection, hides
 * the three sub-windows and asks for the selected stage's data. SuccessGetStageData caches that
 * stage's rewards, resets the cost labels and challenge button, fills the special-rule items and
 * hands off to StageItem. StageItem's grid reposition then calls TapDifficult. For a difficulty
 * slot, TapDifficult maps the slot to a stage id, saves it in PlayerPrefs and may request that
 * stage's data, so the cycle runs again for the new id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class StageWindow : MonoBehaviour
{
    public StageInformWindow fastDefInformWindow;
	public UILabel maxRecordLabel;
	public GameObject showTapObj;
	public RewardsWindow rewardsWindow;
	public StageItem stageItem;
    public GameObject fastDefButton;
    public GameObject challengeButton;
    public GameObject rewardPercentUpObj;
    public UILabel rewardPercentUpLabel;
    [HideInInspector]
    public int waveCount;

    /// <summary>
    /// _selectedDifficult is the last chosen slot index. _preIdx is -1 after enable or disable, so
    /// the first tap is never ignored.
    /// </summary>
    int _selectedDifficult;
    int _preIdx;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

	void Awake()
	{
		rewardsWindow.rewardItemList = new List<RewardItem>();
		for (int i = 0; i < 15; i++)
		{
			GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/rewardItem", rewardsWindow.rewardsGrid.transform, Vector3.zero, Vector3.one);
			rewardsWindow.rewardItemList.Add(go.GetComponent<RewardItem>());
			go.SetActive(false);
		}
        rewardPercentUpObj.SetActive(false);
	}

	void OnEnable()
	{
        _preIdx = -1;
        int stageId = SelectStageLobby.Instance.SelectStageId.Value;
        stageItem.normalWindow.gameObject.SetActive(false);
        stageItem.templeWindow.gameObject.SetActive(false);
        stageItem.descendWindow.gameObject.SetActive(false);
        SelectStageLobby.Instance.GetStageData(stageId);
	}

    void OnDisable()
    {
        _preIdx = -1;
    }

	public void TapDifficult(DifficultyItem difficultyItem)
	{
        int idx = difficultyItem.idx;
		if (idx == _preIdx)
        {
            return;
		}//해당 아이템이 이미 선택된 아이템에서 또 다시 선택을 한 순간 아무런 동작이 일어나지 않게 한다.
        _preIdx = idx;

		showTapObj.transform.position = difficultyItem.transform.position;

		// Difficulty slots change the selected stage id. Life slots only record the index under
		// the current stage id.
		if (!difficultyItem.isLifeItem)
		{
			_selectedDifficult = idx;
            rewardPercentUpObj.SetActive(false);

			showTapObj.transform.localPosition += Vector3.up * 22;

            int i;
			int SId = SelectStageLobby.Instance.SelectStageId.Value;
            // Daily ids from 500 to 520 are cut by 7 to at most 506, and the new id is the base
            // plus idx times 7. Example: id 513 with idx 2 gives base 506 and stage 520. The
            // choice is saved under the base id.
            if (SId >= 500 && SId <= 520)
            {
                i = SId;
                while (i > 506) i -= 7;
                PlayerPrefs.SetInt("stage" + i, idx);
                SelectStageLobby.Instance.SelectStageId.Value = i + idx * 7;
                SelectStageLobby.Instance.GetStageData(i + idx * 7);
            }
            else if (SId > 10000 && SId < 20000)
            {
                // Ids between 10000 and 20000 are rounded down to tens, and the new id is the base
                // plus idx. Example: 12341 with idx 2 gives 12342.
                i = SId / 10 * 10;
                PlayerPrefs.SetInt("stage" + i, idx);
                SelectStageLobby.Instance.SelectStageId.Value = i + idx;
                SelectStageLobby.Instance.GetStageData(i + idx);
            }
            else
            {
                // Temple ids are 2000 plus the chapter times 100, plus idx. Chapter 3 with idx 1
                // gives 2301. Data is only requested when that id differs from the current one.
                i = 2000 + WorldMapLobby.Instance.CurChapter * 100;
                if (i + idx != SelectStageLobby.Instance.SelectStageId.Value)
                {
                    PlayerPrefs.SetInt("stage" + i, idx);
                    SelectStageLobby.Instance.SelectStageId.Value = i + idx;
                    SelectStageLobby.Instance.GetStageData(i + idx);
                }
			}

            StageInformLobby.Instance.ShowRewards(_selectedDifficult);
		}
		else
		{
			_selectedDifficult = idx;
			switch (idx)
			{
			case 0:
                rewardPercentUpObj.SetActive(false);
				break;
			default:
				break;
			}

			PlayerPrefs.SetInt("stage" + SelectStageLobby.Instance.SelectStageId.Value, idx);
            StageInformLobby.Instance.ShowRewards(_selectedDifficult);
        }
	}

    public void SuccessGetStageData(StageData sd, int stageId, bool isFirstData = true)
    {
        // Rewards are cached once per stage id. The ori and cur maps get separate lists and
        // arrays, so later changes to cur do not alter ori.
        if (!stageItem.curClearRewards.ContainsKey(stageId))
        {
            stageItem.oriClearRewards.Add(stageId, new List<int[]>());
            for (int i = 0; i < sd.rewardId.Length; i++)
            {
                int rewardItemId = sd.rewardId[i];
                // A condition type above 10 folds into the id. Type 12 with reward 5 gives
                // 200000005.
                if (sd.clearConditionType[i] > 10)
                {
                    rewardItemId += ((sd.clearConditionType[i] - 10) * 100000000);
                }
                stageItem.oriClearRewards[stageId].Add(new int[] { rewardItemId, sd.rewardCount[i] });
            }


            stageItem.curClearRewards.Add(stageId, new List<int[]>());
            for (int i = 0; i < sd.rewardId.Length; i++)
            {
                int rewardItemId = sd.rewardId[i];
                if (sd.clearConditionType[i] > 10)
                {
                    rewardItemId += ((sd.clearConditionType[i] - 10) * 100000000);
                }
                stageItem.curClearRewards[stageId].Add(new int[] { rewardItemId, sd.rewardCount[i] });
            }
        }

        IngameStageType type = GameManager.Instance.GetIngameStageType(stageId);
        this.waveCount = sd.tw_ml_wmc_if[0];
        // Labels 0 and 2 show the heart cost, and label 3 shows the ticket count for this stage
        // type. Label 1 is hidden, and SetToTempleWindow may show it again.
        stageItem.needHearts = sd.heart_bundleId[0];
        stageItem.needHeartsLabel[0].text = stageItem.needHearts.ToString();
        stageItem.needHeartsLabel[0].transform.parent.gameObject.SetActive(true);
        stageItem.needHeartsLabel[1].transform.parent.gameObject.SetActive(false);
        stageItem.needHeartsLabel[2].text = stageItem.needHearts.ToString();
        stageItem.needHeartsLabel[3].text = StageInformLobby.Instance.GetNeedTicketCount(type, stageItem.needHearts).ToString();
        
        // The challenge button is always enabled and whitened here, which undoes the graying that
        // SetToTempleWindow applies when no clears are left.
        StageInformLobby.Instance.stageWindow.challengeButton.GetComponent<Collider>().enabled = true;
        foreach(UIWidget uiw in StageInformLobby.Instance.stageWindow.challengeButton.GetComponentsInChildren<UIWidget>())
        {
            uiw.color = Color.white;
        }

        if (isFirstData)
        {
            // Each first load lowers this stage's counter by one from a default of 0, so the first
            // time it reads -1.
            PlayerPrefs.SetInt("changedRewardCount" + stageId, PlayerPrefs.GetInt("changedRewardCount" + stageId, 0) - 1);
            StageInformLobby.Instance.ResetRewards(_selectedDifficult, true);
        }

        if (type == IngameStageType.temple)
        {
            stageItem.SetToTempleWindow(stageId);
            maxRecordLabel.gameObject.SetActive(false);

            if (fastDefButton.activeSelf)
            {
                fastDefButton.SetActive(false);
            }
        }
        else
        {
            InformItem[] informItems;
            if (type== IngameStageType.normal || type  == IngameStageType.hidden)
            {
                informItems = stageItem.normalWindow.specialInformItems;
            }
            else
            {
                informItems = stageItem.descendWindow.specialInformItems;
            }

            //특수조건 띄워주기
            for (int i = 0; i < sd.specialDatas.Length; i++)
            {
                // data[0] is the rule type. Type 0 reads data[1] as comma-separated monster ids,
                // so "101,102" gives [101, 102]. Types 1 and 2 format each later row and join the
                // rows with newlines. Any other type leaves the text empty with no monsters.
                string[] data = sd.specialDatas[i];
                int ruleType = int.Parse(data[0]);
                string[] ruleValue;
                string valueTitle = null;
                if (Localization.Exists("@SpecialRuleTitle" + ruleType))
                {
                    valueTitle = Localization.Get("@SpecialRuleTitle" + ruleType);
                }

                StringBuilder sb = new StringBuilder();
                int[] monsterIds = new int[0];
                switch (ruleType)
                {
                    case 0:
                        ruleValue = data[1].Split(',');
                        monsterIds = new int[ruleValue.Length];
                        for (int j = 0; j < monsterIds.Length; j++)
                        {
                            monsterIds[j] = int.Parse(ruleValue[j]);
                        }
                        break;
                    case 1:
                        for (int j = 1; j < data.Length; j++)
                        {
                            ruleValue = data[j].Split(',');
                            sb.Append(PlayerData.Instance.GetRuleInformString(ruleValue, sd.tw_ml_wmc_if));
                            if (j != data.Length - 1)
                            {
                                sb.Append("\n");
                            }
                        }
                        break;
                    case 2:
                        for (int j = 1; j < data.Length; j++)
                        {
                            ruleValue = data[j].Split(',');
                            sb.Append(PlayerData.Instance.GetEvolveBufText((EvolveBuffTarget)(int.Parse(ruleValue[0])), (EvolveBuffType)(int.Parse(ruleValue[1])), float.Parse(ruleValue[2])));
                            if (j != data.Length - 1)
                            {
                                sb.Append("\n");
                            }
                        }
                        break;
                }
                informItems[i].gameObject.SetActive(true);
                informItems[i].Set(ruleType, valueTitle, sb.ToString(), monsterIds);
            }
            // On normal stages at or beyond the player's max level, the fast button is hidden.
            // Hidden stages and lower normal stages show it.
            if (type == IngameStageType.normal || type == IngameStageType.hidden)
            {
                stageItem.SetToNormalWindow(stageId, sd);
                maxRecordLabel.gameObject.SetActive(false);
                if (stageId >= PlayerData.Instance.GetMyMaxStageLevel() && type == IngameStageType.normal)
                {
                    fastDefButton.SetActive(false);
                }
                else if (!fastDefButton.activeSelf)
                {
                    fastDefButton.SetActive(true);
                }
            }
            else
            {
                stageItem.SetToDescendWindow(stageId, sd);
                maxRecordLabel.gameObject.SetActive(true);
                maxRecordLabel.text = string.Format(Localization.Get("@TotalClearCount"), sd.clearCount);
                fastDefButton.SetActive(false);
            }
            // Rule slots from the rule count up to index 5 are hidden and cleared with type -1.
            for (int i = sd.specialDatas.Length; i < 6; i++)
            {
                informItems[i].gameObject.SetActive(false);
                informItems[i].Set(-1, null, null, new int[0]);
            }
        }
    }
    public int SelectedDifficult { get { return _selectedDifficult; } }
    /// <summary>
    /// Returns -1 when nothing has been tapped since the panel was last enabled.
    /// </summary>
    public int CurSelectedSlotIdx { get { return _preIdx; } }

    /// <summary>
    /// Runs the reward reset again for the current selection.
    /// </summary>
    public void OnResetRewards()
    {
        StageInformLobby.Instance.ResetRewards(_selectedDifficult, true);
    }
}
