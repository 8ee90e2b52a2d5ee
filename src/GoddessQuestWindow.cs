/*
 * Shows the materials a goddess quest needs at her current level, marks the ones the player lacks,
 * and enables the complete button only when all of them can be consumed. RewardItem prefabs are
 * pooled in _rewardItemList. ShowWindow grows the pool when needed and activates its first
 * entries, tracking them in _workingItemList so the next call can hide them. OnQuest asks for
 * confirmation, Confirm sends the request, and SuccessQuest closes this window and opens the
 * level-up window.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoddessQuestWindow : SystemBackBase
{
	public UISprite goddessSprite;
	public UILabel titleLabel;
    public UILabel informLabel;

    public UIGrid grid;

    public UIWidget[] compWidgets;

    private List<RewardItem> _rewardItemList;
	private List<RewardItem> _workingItemList;
	private int _curShowMatCount;
	private GoddessData _tempGD;

	/// <summary>
	/// Guards against building the pool a second time.
	/// </summary>
	private bool _isAwake = false;

	void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}

	void Awake()
	{
        if(_isAwake)
			return;

		_isAwake = true;

		// The pool starts with four items.
		_curShowMatCount = 4;
		_rewardItemList = new List<RewardItem>();
		_workingItemList = new List<RewardItem>();		
		MakeRewardItem(_curShowMatCount);
	}
    
    void MakeRewardItem(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/rewardItem", grid.transform, Vector3.zero, Vector3.one);
            _rewardItemList.Add(go.GetComponent<RewardItem>());
            go.SetActive(false);
        }
    }

    public void ShowWindow(GoddessData gd)
	{
		_tempGD = gd;
        gameObject.SetActive(true);
		goddessSprite.spriteName = "goddess" + gd.id;
		titleLabel.text = string.Format(Localization.Get("@GoddessQuestTitle"), GoddessLobby.Instance.GetQuestTitleString(gd.id, gd.level), gd.level);
		informLabel.text = GoddessLobby.Instance.GetQuestInformString(gd.id, gd.level);

        foreach(RewardItem ri in _workingItemList)
        {
            ri.gameObject.SetActive(false);
        }

		_workingItemList.Clear();

        int[] matDatas = GoddessLobby.Instance.GetNeedQuestMats(gd.id, gd.level);
        // matDatas holds (type, count) pairs, so 6 entries describe 3 materials.
        int length = matDatas.Length / 2;
		// For example, 6 materials against a pool of 4 create two more items and raise the pool
		// size to 6.
		if(length > _curShowMatCount)
		{
			MakeRewardItem(length-_curShowMatCount);
			_curShowMatCount = length;
		}

		bool cantMake = false;
		// For types 1000 up to 1499 that can be consumed, the index returned through equipIdx is
		// collected. The list is passed to every later IsCanConsume call.
		List<int> runeIds = new List<int>();
        for (int i = 0; i < length; i++)
        {
			RewardItem ri = _rewardItemList[i];
			ri.gameObject.SetActive(true);
			_workingItemList.Add(ri);
			ri.rewardType = matDatas[i * 2];
			ri.rewardCount = matDatas[i * 2 + 1];

            int equipIdx;
			if(!LobbyManager.Instance.IsCanConsume(ri.rewardType, ri.rewardCount, out equipIdx, false, ResourceLogType.none, runeIds))
            {
				cantMake = true;
				// A lacking material gets a 144-pixel overlay sprite from the common atlas.
				ri.sprites[0].atlas = LobbyManager.Instance.commonAtlas;
				ri.sprites[0].spriteName = "selected_Lack";
                ri.sprites[0].localSize = Vector2.one * 144;
            }
            else if(ri.rewardType >= 1000 && ri.rewardType < 1500)
            {
                runeIds.Add(equipIdx);
            }

			StageInformLobby.Instance.GetRewardsIcon(ri, equipIdx, ri.rewardCount, 144f, false);
        }

        grid.Reposition();

		// If any material is lacking, the button is greyed and its parent's collider is turned
		// off.
		if(cantMake)
		{
			foreach(UIWidget widget in compWidgets)
			{
				widget.color = UnityEngine.Color.gray;
			}
			compWidgets[0].transform.parent.GetComponent<Collider>().enabled = false;
		}
		else
		{
			foreach(UIWidget widget in compWidgets)
			{
				widget.color = UnityEngine.Color.white;
			}
			compWidgets[0].transform.parent.GetComponent<Collider>().enabled = true;
		}
    }

	public void OnQuest()
	{
		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskGoddessQuest")
			, RewardType.gold, 0, 0, Confirm
			, false, "확인", "취소");
	}

	void Confirm(RewardType priceType, int price, int val)
    {
		ConnectServer.Instance.WaitQuestGoddess(_tempGD);
    }

	public void SuccessQuest(List<ResourceData> useList, List<ResourceData> getList)
	{
		// The first entry of getList carries the updated goddess. The goddess grid is refreshed
		// after the level-up window is shown.
		GoddessData gd = getList[0].data as GoddessData;

        gameObject.SetActive(false);
        GoddessLobby.Instance.goddessWindow.goddessInformWindow.goddessLevelUpWindow.Show(gd);
        GoddessLobby.Instance.goddessWindow.UpdateGoddessItems();
	}
}
