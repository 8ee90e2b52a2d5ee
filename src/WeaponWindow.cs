/*
 * Hosts the lobby weapon screen's sub-windows and its shared controls: sort order, weapon set
 * tabs, normal and sell button rows, and chart scrolling. SortCompFunc falls back to grade order
 * when unset; WeaponInventorySort replaces it for a known key, sorts the player's weapon list in
 * place and refreshes the list shown in the current stage. resultPrice and resultExp start at zero
 * in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponWindow : MonoBehaviour
{
	public UIPopupList popUpList;
	public UIGrid inventoryGrid;

	public UIDraggablePanel2 udp2;
	
	public WeaponInformWindow weaponInformWindow;
	public OpenedWeaponSkillWindow openedWeaponSkillWindow;
	public SelectWeaponWindow selectWeaponWindow;
	public LevelUpWeaponWindow levelUpWeaponWindow;
	public GradeUpWeaponWindow gradeUpWeaponWindow;
	public WeaponComposeChartWindow weaponComposeChartWindow;
	public SellWeaponWindow sellWeaponWindow;
	public WeaponGradeUpAnimation weaponGradeupAnimation;

	public MySecurityInt resultPrice;
	public MySecurityInt resultExp;
	
	public TranscendWeaponWindow transcendWindow;

	public GameObject sortDropDown;
	public GameObject setButtonNode; 
	public List<UISprite> setButtons;

	public int selectedSetIdx;
	
	public GameObject normalModeButtonNode;
	public GameObject sellModeButtonNode;
	public UILabel sellModeAllSell1Label;
	public UILabel sellModeAllSell2Label;
	private System.Comparison<WeaponData> sortCompFunc;
	public System.Comparison<WeaponData> SortCompFunc {
		get {
			if(sortCompFunc == null) {
				sortCompFunc = OBROVELSortUtil.SortByWDGrade;
			}

			return sortCompFunc;
		}
	}

	public GameObject groupCButtonObj;

	private void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	private void Awake()
	{
		resultPrice = new MySecurityInt(0, MySecurity.MySecurityType.none);
		resultExp = new MySecurityInt(0, MySecurity.MySecurityType.none);
		
		weaponComposeChartWindow.gameObject.SetActive(false);
		weaponGradeupAnimation.gameObject.SetActive(false);
	}

	private void OnEnable() {
		// The third set tab shows only while the set-expansion ability is in use; the bool cast is
		// Unity's check that the object still exists.
		if(Singleton<AbillityManager>.Instance.IsUsing(AbillityType.Expand_WeaponSet)) {
			if((bool) groupCButtonObj) {
				groupCButtonObj.SetActive(true);
			}
		} else {
			if((bool) groupCButtonObj) {
				groupCButtonObj.SetActive(false);
			}
		}
	}

	public void WeaponInventorySort(UIGrid grid, string typeStr)
	{
		switch(typeStr)
		{
		case "@SortByGradeDESC": sortCompFunc = OBROVELSortUtil.SortByWDGrade; break;
		case "@SortByLevelDESC": sortCompFunc = OBROVELSortUtil.SortByWDLevel; break;
		case "@SortByGradeASC": sortCompFunc = OBROVELSortUtil.SortByWDDesGrade; break;
		// An unknown key leaves both the order and the stored comparison unchanged.
		default: return;
		}
		
		PlayerData.Instance.weaponDatas.Sort(sortCompFunc);
		
		// Stages 0 and 1 refresh the lobby list, stage 3 the sell list; any other stage sorts
		// without a refresh.
		switch (WeaponLobby.Instance.CurStage) {
		case 0:
		case 1:
			WeaponLobby.Instance.UpdateList();
			break;

		case 3:
			sellWeaponWindow.UpdateList();
			break;
		}
	}
	
	/// <summary>
	/// Marks the icon as equipped when any filled slot in the selection window holds the same
	/// weaponTableId, and clears the mark otherwise.
	/// </summary>
	public void CheckEquipping(WeaponIconItem wii)
	{
		WeaponIconItem[] wiis = selectWeaponWindow.weaponIconItems;
		int wiiLn = wiis.Length;
		bool hasEquiping = false;
		
		int id = wii.weaponData.weaponTableId;
		for(int i=0; i<wiiLn; i++)
		{
			if(wiis[i].weaponData==null)
				continue;
			if(id==wiis[i].weaponData.weaponTableId)
			{
				wii.EquipCheck = true;
				hasEquiping = true;
				break;
			}
		}
		if(!hasEquiping)
		{
			wii.EquipCheck = false;
		}		
	}
	
	
	/// <summary>
	/// The old tab gets its collider back and loses its "_P" pressed suffix; the new tab is locked
	/// and gains it. Passing the current index still ends pressed. Hiding the tabs keeps
	/// selectedSetIdx.
	/// </summary>
	public void ChangeStateWeaponSetBtn(bool isVisible, int setIdx = 0)
	{
		setButtonNode.SetActive(isVisible);
		sortDropDown.SetActive(!isVisible);
		
		if(isVisible)
		{
			setButtons[selectedSetIdx].GetComponentInParent<BoxCollider>().enabled = true;
			setButtons[selectedSetIdx].spriteName = setButtons[selectedSetIdx].spriteName.Replace("_P", string.Empty);
			
			setButtons[setIdx].GetComponentInParent<BoxCollider>().enabled = false;
			setButtons[setIdx].spriteName = setButtons[setIdx].spriteName.Replace("_P", string.Empty) + "_P";

			selectedSetIdx = setIdx;
		}
	}
	
	/// <summary>
	/// Mode 0 shows the normal row, mode 1 the sell row with extraction or selling labels, any
	/// other value hides both.
	/// </summary>
	public void SetButtonNodeMode(int mode, bool isExtraction = false)
	{
		if(mode == 0)
		{
			normalModeButtonNode.SetActive(true);	
			sellModeButtonNode.SetActive(false);
		}
		else if(mode == 1)
		{
			normalModeButtonNode.SetActive(false);	
			sellModeButtonNode.SetActive(true);
			
			if(isExtraction)
			{
				sellModeAllSell1Label.text = Localization.Get("@ExtractionAll1Grade");
				sellModeAllSell2Label.text = Localization.Get("@ExtractionAll2Grade");
			}
			else
			{
				sellModeAllSell1Label.text = Localization.Get("@SellingAll1Grade");
				sellModeAllSell2Label.text = Localization.Get("@SellingAll2Grade");
			}
		}
		else
		{
			normalModeButtonNode.SetActive(false);	
			sellModeButtonNode.SetActive(false);
		}
	}

	/// <summary>
	/// Moves the chart panel to the given position and refreshes its scroll state.
	/// </summary>
	public void OnScrollWeaponChart(float percent) {
		udp2.MoveY(percent);
		udp2.UpdateCurrentPosition(true);
	}
}
