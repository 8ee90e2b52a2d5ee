/*
 * The magic grade-up window. OnEnable collects every player magic at max level that is not
 * equipped, and Init sorts that list by grade and hands its size to udp2. udp2 calls UpdateAi for
 * each row, which fills in the cell and sets its selected and equipped markers. OnDisable clears
 * the markers and rows and resets the gold display.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 아이템창 오브젝트 클래스.
/// </summary>
public class GradeUpArtifactWindow : SystemBackBase
{
	public ShowCostItem showCostItem;
	public UILabel informLabel;
	public ShowWeaponItem showArtifactItem;
	public ArtifactItem[] gradeUpArtifactItems;
	public UIWidget[] gradeUpButtonWidgets;
	public GameObject informStrObj;
	/// <summary>
	/// Rebuilt on each OnEnable. ArtifactWindow also sorts this list when the lobby is at stage 2.
	/// </summary>
	public List<MagicData> maxLvMagicList;

	public UIGrid grid;
	public UIDraggablePanel2 udp2;

	void OnDestroy () { base.OnDestroy(); DestroyLink.Play(this); }
	void OnDisable()
	{
		if(ArtifactLobby.Instance == null || ArtifactLobby.Instance.artifactWindow == null)
			return;
		base.OnDisable();
		// Turns off the equipped marker on every cell so its pooled icon goes back before the rows
		// are removed.
		foreach (Transform tr in grid.transform)
		{
			ArtifactItem ai = tr.GetComponent<ArtifactItem>();
			ai.EquipCheck = false;
		}
        udp2.RemoveAll(false);

        LobbyManager.Instance.defaultWindow.ResetShowGold();
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable ()
	{
		if(ArtifactLobby.Instance == null)
			return;
		base.OnEnable ();

		foreach(GameObject grade in showArtifactItem.grades)
		{
			grade.SetActive(false);
		}

		maxLvMagicList = new List<MagicData>();
		foreach(MagicData md in PlayerData.Instance.magicDatas)
		{
			// Keeps only magic at or above the max level with no equip slot; GetIdx returns below
			// 0 for those.
			if(md.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel() && PlayerData.Instance.magicEquipData.GetIdx(md) < 0)
				maxLvMagicList.Add(md);
		}
		Init ();
		ShowInformStr(false, Localization.Get ("@SelectCombineMagic"), 120);
		ShowCost (0);

		LobbyManager.Instance.defaultWindow.SetShowGold(5, new Vector3(-106f, 421 ,0f));
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		maxLvMagicList.Sort(OBROVELSortUtil.SortByMDGrade);
		udp2.Init(maxLvMagicList.Count, UpdateAi, true);
	}

	private void UpdateAi(UIListItem uli, int idx, bool isUpdateAll)
	{
		// Rows beyond the list are left unchanged.
		if(maxLvMagicList.Count <= idx)
		{
			return;
		}
		
		ArtifactItem ai = uli.ai;
		MagicData ad = maxLvMagicList[idx];
		
		// On a partial refresh, a cell that already shows this magic is skipped.
		if(isUpdateAll == false && ai.myMagicData == maxLvMagicList[idx]) 
			return;
		
		ai.myMagicData = ad;

		ai.grade = MagicDataManager.Instance.GetGrade(ad.itemId);
		ai.gradeSprite.spriteName = "grade" + ai.grade;
		
		// The atlas arrives through a callback, so the icon and backgrounds are filled in when it
		// is ready.
		GameManager.Instance.GetMagicAtlas(ad.itemId, delegate(UIAtlas atlas) 
		{
			ai.iconSprite.atlas = atlas;
			ai.iconSprite.spriteName = ad.itemId.ToString();
			ai.iconSprite.MakePixelPerfect();
			
			ai.bg.atlas = atlas;
			ai.bg.spriteName = "bg" + ai.grade.ToString();
            
            ai.bg_Icon.atlas = atlas;
            ai.bg_Icon.spriteName = "bg_Magic" + ai.grade;
		});
		
		if(ai.myMagicData.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel())
			ai.levelLabel.text = "+ Max";
		else
			ai.levelLabel.text = "+ " + ai.myMagicData.itemLevel;

		// Finds how many slots at the front are filled. For example, slots A, B, empty give len 2.
		int len = gradeUpArtifactItems.Length;
		for(int i = 0; i < len; i++)
		{
			if(gradeUpArtifactItems[i].myMagicData == null)
			{
				len = i;
				break;
			}
		}
		
		int itemId = ad.magicTableId;
		bool isChecked = false;
		// A cell is checked if its magicTableId is in a filled slot, or if it is the magic
		// currently clicked in the lobby.
		for(int i = 0; i < len; i++)
		{
			if(itemId == gradeUpArtifactItems[i].myMagicData.magicTableId)
			{
				ai.Check = true;
				isChecked = true;
				break;
			}
		}
		if(isChecked == false)
		{
			if(ArtifactLobby.Instance.clickedAd == ai.myMagicData)
			{
				ai.Check = true;
			}
			else
			{
				ai.Check = false;
			}
		}
		
		ArtifactLobby.Instance.artifactWindow.CheckEquipping(ai);
		// Cells are drawn at 80 percent scale.
		ai.transform.localScale = Vector3.one * 0.8f;
	}

	public void ShowCost(int price)
	{
		showCostItem.ShowCost(RewardType.gold, price);
	}
	/// <summary>
	/// The object is turned off and then on, so it gets OnDisable and OnEnable again even if it was
	/// already showing. A warning is red; other messages use the gold color.
	/// </summary>
	public void ShowInformStr(bool isWarning, string str, int timerFrame = 120)
	{
		informStrObj.GetComponent<Timer>().timerFrame = timerFrame;
		informStrObj.SetActive(false);
		informStrObj.SetActive (true);
		UILabel label = informStrObj.GetComponentInChildren<UILabel>();
		label.text = str;
		if(isWarning)
		{
			label.color = Color.red;
		}
		else
		{
			label.color = new Color32(232, 181, 12, 255);
		}
	}
	public void ShutDownInformStr()
	{
		informStrObj.SetActive(false);
	}
}
