/*
 * Runs the ability equip screen: a fixed column of slot cells beside a scrolling list of abilities
 * the player has not equipped. Awake clones one cell per slot and hooks Udp2InitComp onto the list
 * panel, which redraws the slots and the detail panel. UpdateSlot places equipped abilities, empty
 * slots and locked slots into the cells and records how many free slots remain. UpdateABInform
 * uses that count to decide whether the equip button is live. Equip and reset both go through
 * confirmation windows and ConnectServer, and the chosen ability id is held in _tempAbillityId
 * between those steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbillityWindow : MonoBehaviour {
	public UIPopupList popupList;
	public OpenAbillitySlotWindow openSlotWindow;

	public UIDraggablePanel2 udp2;

	public UISprite resetIconSprite;

	public UILabel resetPriceLabel;
	public UILabel informLabel;
	public UILabel nameLabel;
	public UILabel statusLabel;

	public Transform slotTf;
	public Transform showTapTf;

	/// <summary>
	/// One cell per slot, in display order, created in Awake.
	/// </summary>
	private List<AbillityItem> _abillitySlotItems;
	private int _maxSlotCount;

	/// <summary>
	/// Ability last shown in the detail panel, or -1 for none; OnLetsEquip equips this id.
	/// </summary>
	private int _tempAbillityId;
	/// <summary>
	/// Jewel price of a reset when no reset pass is owned.
	/// </summary>
	private int _resetPrice = 10;

	/// <summary>
	/// Opened slots not taken by equipped abilities, as computed by the last UpdateSlot run.
	/// </summary>
	private int _restSlotCount;

	void OnDestroy(){
		DestroyLink.Play(this);
	}

	private bool _isStarted;
	/// <summary>
	/// Keeps UpdateSlot from running before Awake has created the cells.
	/// </summary>
	private bool isAwaked;

	void Awake () {
		isAwaked = true;

		_tempAbillityId = -1;
		openSlotWindow.gameObject.SetActive(false);

		_abillitySlotItems = new List<AbillityItem>();

		GameObject go = udp2.TemplatePrefab;
		udp2.initAction += Udp2InitComp;

		_maxSlotCount = PlayerData.Instance.abillityData.maxSlotCount;

		for(int i = 0; i < _maxSlotCount; i++){
			GameObject tempObj = (GameObject)Instantiate(go);

			tempObj.transform.parent = slotTf;
			// Cells are stacked 115 units apart going down.
			tempObj.transform.localPosition = Vector3.down * 115f * i;
			tempObj.transform.localScale = Vector3.one;

			_abillitySlotItems.Add (tempObj.GetComponent<AbillityItem>());
		}

		UpdateSlot ();
	}

	void Start(){
		_tempAbillityId = -1;
		showTapTf.localPosition = Vector3.left * 1000f;
		// Hides the equip button holder until an ability is chosen.
		statusLabel.transform.parent.gameObject.SetActive (false);
		nameLabel.text = string.Empty;
		informLabel.text = string.Empty;
	}

	public void OnEnable(){
		// With a reset pass, the cost is shown as one pass item instead of jewels.
		if (Singleton<InventoryDataManager>.Instance.IsHavingPass (InventoryItemType.pass_ResetAbillitySlot)) {
			resetIconSprite.atlas = LobbyManager.Instance.inventoryAtlas;
			resetIconSprite.spriteName = 100002.ToString();
			resetPriceLabel.text = "x1";
		} else {
			resetIconSprite.atlas = LobbyManager.Instance.commonAtlas;
			resetIconSprite.spriteName = "jewel";
			resetPriceLabel.text = _resetPrice.ToString();
		}
	}

	public void UpdateSlot(int selectedAbilId = -1){
		if(isAwaked == false){
			return;
		}

		// 이미 등록해놓은 능력들
		int tempCount = 0;
		// tempCount is the next free cell, and each equipped ability fills as many consecutive
		// cells as it needs. Equipped A (2 slots) and B (1 slot) fill cells 0–1 with A and cell 2
		// with B, which leaves tempCount at 3.
		foreach(int abilityId in PlayerData.Instance.abillityData.usingAbillityIds){
			// The tap marker goes to the first cell of the selected ability.
			if(selectedAbilId >= 0
				&& selectedAbilId == abilityId){
				Transform showTapTf = this.showTapTf;
				showTapTf.position = _abillitySlotItems[tempCount].transform.position;
				showTapTf.gameObject.SetActive (false);
				showTapTf.gameObject.SetActive (true);
			}

			int slotUse = AbillityLobby.Instance.GetAbillityNeedSlot(abilityId);

			for(int i = tempCount; i < tempCount + slotUse; i++){
				_abillitySlotItems[i].UpdateItem(abilityId);
			}

			tempCount += slotUse;
		}

		// Cells after the equipped ones, up to the opened-slot count, are shown empty.
		for(int i = tempCount; i < PlayerData.Instance.abillityData.openedSlotIdxs.Count; i++){
			_abillitySlotItems[i].UpdateItem(-1);
		}

		// 잠긴 슬롯
		int lockedStartIdx = 0;
		// Each remaining cell becomes a locked slot bound to the next slot index that is not
		// opened. With opened indices {0,1,2,4} and 6 slots, cell 4 gets index 3 and cell 5 gets
		// index 5.
		for(int i = PlayerData.Instance.abillityData.openedSlotIdxs.Count; i < _maxSlotCount; i++){
			while(true){
				if(PlayerData.Instance.abillityData.openedSlotIdxs.Contains(lockedStartIdx) == false){
					break;
				} else {
					lockedStartIdx++;
				}
			}

			_abillitySlotItems[i].UpdateItem(-2, lockedStartIdx, true);
			lockedStartIdx++;
		}

		// For example, 4 opened slots with 3 cells used leaves 1 free.
		_restSlotCount = PlayerData.Instance.abillityData.openedSlotIdxs.Count - tempCount;
	}

	public void InitComp(){
		if (_isStarted == false) {
			_isStarted = true;
		}
	}

	public void UpdateABInform(int abillityId){
		// A negative id hides the equip button and leaves the name and description labels as they
		// are.
		if (abillityId < 0) {
			statusLabel.transform.parent.gameObject.SetActive (false);
			return;
		}

		_tempAbillityId = abillityId;

		nameLabel.text = AbillityLobby.Instance.GetName (abillityId);
		informLabel.text = AbillityLobby.Instance.GetInform (abillityId);

		int useSlot = AbillityLobby.Instance.GetAbillityNeedSlot(abillityId);

		// The button's collider is on only when the ability is not equipped and fits in
		// _restSlotCount.
		if (PlayerData.Instance.abillityData.usingAbillityIds.Contains (abillityId)) {
			statusLabel.text = Localization.Get ("@AbilityEquiping");
			statusLabel.transform.parent.GetComponent<Collider>().enabled = false;
		} else {
			if(_restSlotCount >= useSlot){
				statusLabel.text = Localization.Get ("@AbilityEquip");
				statusLabel.transform.parent.GetComponent<Collider>().enabled = true;
			} else {
				statusLabel.text = Localization.Get ("@AbilityLackOfSlot");
				statusLabel.transform.parent.GetComponent<Collider>().enabled = false;
			}
		}

		statusLabel.transform.parent.gameObject.SetActive (true);
	}

	private System.Collections.IEnumerator _LetsEquip(int abillityId){
		// Waits for the server equip call, then rebuilds the list sized to the abilities still
		// unequipped.
		yield return ConnectServer.Instance.WaitEquipAbillity (abillityId);

		udp2.Init (PlayerData.Instance.abillityData.restAbillityIds.Count, AbillityLobby.Instance.UpdateAi);
		// Moves the tap marker far off to the right.
		showTapTf.position = Vector3.right * 3333f;
	}

	public void SuccessResetSlot(){
		udp2.Init (PlayerData.Instance.abillityData.restAbillityIds.Count, AbillityLobby.Instance.UpdateAi);
		// Reuses Start to clear the selection, the marker and the labels after a reset.
		Start ();
	}

	/// <summary>
	/// Registered on udp2.initAction in Awake; it redraws the slots and refreshes the detail panel
	/// for the kept selection.
	/// </summary>
	private void Udp2InitComp(){
		UpdateSlot();
		UpdateABInform (_tempAbillityId);
	}

	public void OnLetsEquip(){
		print ("Cur Id = " + _tempAbillityId);
		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AbillityAskEquip"), RewardType.none, 0, 0, 
		                                               (RewardType priceType, int price, int val) => {
			// _tempAbillityId is read when the player confirms, not when the window opens.
			StartCoroutine(_LetsEquip (_tempAbillityId));
		});
	}

	public void OnResetSlot(){
		// The price is zero when the reset pass is owned.
		int useJewel = _resetPrice;

		if(Singleton<InventoryDataManager>.Instance.IsHavingPass(InventoryItemType.pass_ResetAbillitySlot)){
			useJewel = 0;
		}

		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AbillityAskClearSlot"), RewardType.jewel, useJewel, 1, 
		                                     (RewardType priceType, int pprice, int val) => {
			// The reset request is started here without being waited on.
			ConnectServer.Instance.WaitResetAbillity();
		});
	}

	public void HavingSlotSort(UIGrid grid, string typeStr){
		Comparison<int> compare;

		// Unknown sort keys return without sorting.
		switch (typeStr) {
		case "@SortByGradeDESC":
			compare = OBROVELSortUtil.SortByABGrade;
			break;
		case "@SortByGoddessDESC":
			compare = OBROVELSortUtil.SortByABGoddess;
			break;
		case "@SortBySlotDESC":
			compare = OBROVELSortUtil.SortByABSlot;
			break;
		case "@SortBySlotASC":
			compare = OBROVELSortUtil.SortByABSlot_Reverse;
			break;
		default:
			return;
		}

		// Sorts the shared list of unequipped ids in place, then asks the grid's panel to redraw
		// from its current head item.
		PlayerData.Instance.abillityData.restAbillityIds.Sort (compare);
		UIDraggablePanel2 udp2 = grid.transform.parent.GetComponent<UIDraggablePanel2> ();

		if (udp2 != null && udp2.Head != null) {
			udp2.SetIndexHeadtoTail (udp2.Head.Index, true);
		}
	}
}
