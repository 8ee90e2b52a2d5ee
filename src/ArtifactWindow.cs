/*
 * The magic item (artifact) screen. It holds the level-up, grade-up and sell subwindows, sorts
 * whichever inventory list is active, marks items that are already equipped, and shows the mana
 * upgrade button until mana level 80.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 아이템창 오브젝트 클래스.
/// </summary>
public class ArtifactWindow : MonoBehaviour 
{
	public GameObject selectArtifactWindowObj;
	public LevelUpArtifactWindow levelUpArtifactWindow;
	public GradeUpArtifactWindow gradeUpArtifactWindow;
	public SellArtifactWindow sellArtifactWindow;
	public MagicGradeUpAnimation magicGradeUpAnimationWindow;

	public UISprite levelTextSprite;
	public UILabel levelSprite;
	public UILabel levelUpPriceLabel;
	public UILabel maxManaLabel;
	public UILabel manaGenLabel;
	public ArtifactItem[] selectArtifactItems;
	public MySecurityInt resultPrice;
	public UIGrid inventoryGrid;
	public UIDraggablePanel2 udp2;
	public ManaLevelUpPopup manaLevelupPopup;
	public GameObject buyButtonObj;
	public GameObject maxLevelLabel;
	public GameObject sortDropDown;

	void OnDestroy () {	DestroyLink.Play(this); }
	
	void Awake()
	{
		// Starts at 0 with no protection type.
		resultPrice = new MySecurityInt(0, MySecurity.MySecurityType.none);
		manaLevelupPopup.gameObject.SetActive(false);
	}
	private void OnEnable()
	{
		UpdateMana();
	}

	private System.Comparison<MagicData> sortCompFunc = null;
	/// <summary>
	/// Falls back to sorting by grade until MagicInventorySort picks another comparison.
	/// </summary>
	public System.Comparison<MagicData> SortCompFunc
	{
		get 
		{
			if(null == this.sortCompFunc)
			{
				this.sortCompFunc = OBROVELSortUtil.SortByMDGrade;
			}
			return this.sortCompFunc;
		}
	}

	/// <summary>
	/// An unknown sort key returns before anything changes. Otherwise the comparison is stored and
	/// the list for the current lobby stage is sorted in place: stages 0 and 1 use all player
	/// magic, 2 the grade-up list, and 3 the sell list. The visible rows are then redrawn, starting
	/// from the head item's index.
	/// </summary>
	public void MagicInventorySort(UIGrid grid, string typeStr)
	{
		switch(typeStr)
		{
		case "@SortByGradeDESC" : this.sortCompFunc = OBROVELSortUtil.SortByMDGrade; break;
		case "@SortByLevelDESC" : this.sortCompFunc = OBROVELSortUtil.SortByMDLevel; break;
		case "@SortByGradeASC" : this.sortCompFunc = OBROVELSortUtil.SortByMDDesGrade; break;
		default : return;
		}
		
		List<MagicData> canInventories = null;
		switch(ArtifactLobby.Instance.CurStage)
		{
		case 0:
		case 1:
			canInventories = PlayerData.Instance.magicDatas; break;
		case 2:
			canInventories = this.gradeUpArtifactWindow.maxLvMagicList; break;
		case 3:
			canInventories = this.sellArtifactWindow.magicDatas; break;
			
		default: return;
		}
		
		canInventories.Sort(this.sortCompFunc);
		
		UIDraggablePanel2 udp = grid.transform.parent.GetComponent<UIDraggablePanel2>();
		if(udp != null && udp.Head != null)
			udp.SetIndexHeadtoTail(udp.Head.Index, true);
	}

	/// <summary>
	/// Marks ai as equipped if any filled select slot has the same magicTableId. Empty slots are
	/// skipped.
	/// </summary>
	public void CheckEquipping(ArtifactItem ai)
	{
		ArtifactItem[] ais = selectArtifactItems;
		int cnt = ais.Length;
		bool isChecked = false;
		
		int itemId = ai.myMagicData.magicTableId;
		for(int i = 0; i < cnt; i++)
		{
			if(ais[i].myMagicData == null)
				continue;
			if(itemId == ais[i].myMagicData.magicTableId)
			{
				ai.EquipCheck = true;
				isChecked = true;
				break;
			}
		}
		if(isChecked == false)
			ai.EquipCheck = false;
	}
	
	public void UpdateMana()
	{
		// Level 80 or higher counts as top: the buy button is hidden and the max-level label is
		// shown.
		bool isTop = PlayerData.Instance.manaLevel.Value >= new MySecurityInt(80, MySecurity.MySecurityType.none).Value;
		buyButtonObj.SetActive(!isTop);
		maxLevelLabel.SetActive(isTop);
	}

	public void UpgradeMana()
	{
		// If gold is below the price, shows a not-enough-gold message. Otherwise the purchase
		// request goes to the server.
		int price = MagicDataManager.Instance.GetManaLevelUpPrice();
		if(PlayerData.Instance.gold.Value < price)
		{
			LobbyManager.Instance.PopupMessage(GameManager.Instance.GetResourceName(5000) + Localization.Get("@IsNotEnough"), 45);
		}
		else
		{
            ConnectServer.Instance.WaitBuyMana(price);
		}
	}
	
	public void OnScrollMagicChart(float percent)
	{
		// Moves the list to the chart percentage and then refreshes which rows are shown.
		udp2.MoveY(percent);
		udp2.UpdateCurrentPosition(true);
	}
}
