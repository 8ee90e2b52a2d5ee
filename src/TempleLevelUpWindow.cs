/*
 * Shows a temple's level-up preview: the current level column, the next-level column (hidden at
 * max level), the time required, and the materials needed with shortages marked. Its status button
 * is enabled only when the temple is below max level and every material can be consumed. Reward
 * items for the materials come from a pool that is created in Awake, grown when a temple needs
 * more, and reused between showings. Starting the level-up goes to the server; SuccessStartLvUp
 * then stores the timing in the temple data and hands it to TempleWindow's timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempleLevelUpWindow : SystemBackBase
{
	public TempleLevelUpItem[] templeLevelUpItems;
	public UILabel label_TimeRequired;
	public UILabel label_StatusLabel;
	public UIGrid grid;

	/// <summary>
	/// Every reward item created so far; it is never shrunk.
	/// </summary>
	List<RewardItem> _rewardItemList;
	/// <summary>
	/// The pool items shown for the current temple, hidden again at the next show.
	/// </summary>
	List<RewardItem> _workingItemList;

	/// <summary>
	/// Starts at 4, the initial pool size.
	/// </summary>
	int _curShowMatCount;

	bool _isAwake;

	void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}

	void Awake()
	{
		// Guards so the pool is made only once, whether Unity calls Awake or ShowLevelUpWindow
		// does.
		if(_isAwake)
		{
			return;
		}
		_isAwake = true;

		_curShowMatCount = 4;
		_rewardItemList = new List<RewardItem>();
		_workingItemList = new List<RewardItem>();
		MakeRewardItem(_curShowMatCount);
	}

	void MakeRewardItem(int count)
	{
		for(int i = 0; i < count; i++)
		{
			GameObject go = GameManager.Instance.LoadPrefab("Lobby/Prefabs/rewardItem", grid.transform, Vector3.zero, Vector3.one);
			_rewardItemList.Add(go.GetComponent<RewardItem>());
			go.SetActive(false);
		}
	}

	public void ShowLevelUpWindow(TempleData td)
	{
		if (!_isAwake)
		{
			// The window may be shown before it was ever active, so Awake is called here by hand.
			Awake();
		}
		gameObject.SetActive(true);

		bool isMax = td.level >= WorldMapLobby.Instance.TEMPLE_MAX_LEVEL;

		TempleLevelUpItem tlui = templeLevelUpItems[0];
		tlui.sprite_Temple.spriteName = "temple" + td.id;
		tlui.label_Level.text = (isMax ? "LV.MAX" : ("LV." + td.level.ToString("00")));
		tlui.label_StoreAmount.text = WorldMapLobby.GetTempleMaxStorage(td.id, td.level).ToString();
		// The per-minute rate times 60 gives a per-hour rate, kept to one decimal by scaling by
		// 10: 0.25 per minute gives 150, a whole number so Desc1 shows 15; 0.2583 gives 155, so
		// Desc2 shows 15.5.
		int value = Mathf.RoundToInt(WorldMapLobby.GetRewardAmountPerMinute(td.id, td.level) * 60f * 10f);
		if(value % 10 == 0)
		{
			tlui.label_Output.text = string.Format(Localization.Get("@ProductionSpeedDesc1"), (value * 0.1f));
		}
		else
		{
			tlui.label_Output.text = string.Format(Localization.Get("@ProductionSpeedDesc2"), (value * 0.1f));
		}

		TempleLevelUpItem tlui2 = templeLevelUpItems[1];
		if (isMax)
		{
			tlui2.gameObject.SetActive(false);			
		}
		else
		{
			tlui2.gameObject.SetActive(true);
			tlui2.sprite_Temple.spriteName = "temple" + td.id;
			tlui2.label_Level.text = "LV." + (td.level + 1).ToString("00");
			tlui2.label_StoreAmount.text = WorldMapLobby.GetTempleMaxStorage(td.id, td.level + 1).ToString();
			value = Mathf.RoundToInt(WorldMapLobby.GetRewardAmountPerMinute(td.id, td.level + 1) * 60f * 10f);
			if(value % 10 == 0)
			{
				tlui2.label_Output.text = string.Format(Localization.Get("@ProductionSpeedDesc1"), (value * 0.1f));
			}
			else
			{
				tlui2.label_Output.text = string.Format(Localization.Get("@ProductionSpeedDesc2"), (value * 0.1f));
			}
		}

		// The minutes are split into days, hours and minutes, skipping zero units: 1530 shows 1
		// day, 1 hour and 30 minutes; 0 shows only the suffix text.
		int requireMinute = WorldMapLobby.Instance.GetTempleNeedLevelUpMinute(td.id, td.level);
		System.Text.StringBuilder lvUpTimeStringBuilder = new System.Text.StringBuilder();
		bool isShownTime = false;
		if (requireMinute / 1440 > 0)
		{
			lvUpTimeStringBuilder.Append(string.Format(Localization.Get("@TimeDay"),(requireMinute / 1440)));
			requireMinute = requireMinute % 1440;
			isShownTime = true;
		}
		if (requireMinute / 60 > 0) 
		{
			if(isShownTime)
			{
				isShownTime = false;
				lvUpTimeStringBuilder.Append(" ");
			}
			lvUpTimeStringBuilder.Append(string.Format(Localization.Get("@TimeHour"),(requireMinute / 60)));
			requireMinute = requireMinute % 60;
			isShownTime = true;				
		}
		if (requireMinute > 0)
		{
			if(isShownTime)
			{
				lvUpTimeStringBuilder.Append(" ");
			}
			lvUpTimeStringBuilder.Append(string.Format(Localization.Get("@TimeMin"),requireMinute));
		}
		lvUpTimeStringBuilder.Append(Localization.Get("@TempleGrowUpNeedTime"));
		label_TimeRequired.text = lvUpTimeStringBuilder.ToString();

		foreach(var wi in _workingItemList)
		{
			wi.gameObject.SetActive(false);
		}
		_workingItemList.Clear();

		// Flat pairs of (reward type, count); a trailing odd element is ignored.
		int[] needMats = WorldMapLobby.Instance.GetTempleNeedLevelUpMats(td.id, td.level);
		int itemCount = needMats.Length / 2;
		if (itemCount > _curShowMatCount)
		{
			MakeRewardItem(itemCount - _curShowMatCount);
		}

		bool shortage = false;
		for(int i = 0; i < itemCount; i++)
		{
			RewardItem ri = _rewardItemList[i];
			ri.gameObject.SetActive(true);
			_workingItemList.Add(ri);

			ri.rewardType = needMats[i * 2];
			ri.rewardCount = needMats[(i * 2) + 1];
			int havingAmount;
			// Any material that cannot be consumed marks the whole window as short and gets the
			// lack sprite; the icon is then drawn with the owned and required amounts.
			if (!LobbyManager.Instance.IsCanConsume(ri.rewardType, ri.rewardCount, out havingAmount))
			{
				shortage = true;
				ri.sprites[0].atlas = LobbyManager.Instance.commonAtlas;
				ri.sprites[0].spriteName = "selected_Lack";
				ri.sprites[0].localSize = Vector2.one * 100f;
			}

			StageInformLobby.Instance.GetRewardsIcon(ri, havingAmount, ri.rewardCount, 100f, false);
		}

		// Re-lays out the grid after items were shown or hidden.
		grid.Reposition();

		// Status priority is max level, then material shortage, then ready; the collider on the
		// label's parent decides whether the button can be pressed.
		if (isMax)
		{
			label_StatusLabel.text = Localization.Get("@MaxLevel");
			label_StatusLabel.color = Color.red;
			label_StatusLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
		else if (shortage)
		{
			label_StatusLabel.text = Localization.Get("@LackOfMat");
			label_StatusLabel.color = Color.red;
			label_StatusLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
		else
		{
			label_StatusLabel.text = Localization.Get("@TempleLevelUp");
			label_StatusLabel.color = Color.white;
			label_StatusLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
	}

	public void OnLetsStartLevelUp()
	{
		// Uses the stage item's current temple data, not the object given to ShowLevelUpWindow.
		ConnectServer.Instance.WaitLevelUpTemple(StageInformLobby.Instance.stageWindow.stageItem.curTempleData);
	}

	public void SuccessStartLvUp(TempleData td, int requireTime, int endTime)
	{
		gameObject.SetActive(false);
		td.requireTime = requireTime;
		td.lvUpEndTime = endTime;
		// upState 1 makes TempleWindow show the timer until lvUpEndTime passes, then the
		// completion button.
		td.upState = 1;
		StageInformLobby.Instance.stageWindow.stageItem.templeWindow.ShowTimer(td);
	}
}
