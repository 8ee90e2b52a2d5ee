/*
 * Runs the lobby screen where the player's magic items are equipped, enhanced, combined, sold or
 * extracted. The private stage value picks the mode (0 inventory, 1 level-up, 2 grade-up, 3 sell),
 * and ClickedArtifact routes every list click by that value, with each row's Check flag marking it
 * as equipped or selected. Init must run first: it finds the windows, allocates the two-entry
 * material arrays and creates helper objects. Enter sorts PlayerData.Instance.magicDatas and binds
 * list rows through UpdateAi. Level-up and grade-up fill a target and a material slot, confirm a
 * gold price, then call the server in a coroutine and rewrite equip data, lists and slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;



/// <summary>
/// Lobby stage kept as a singleton: Init stores the instance, OnDestroy clears it, and the static
/// Instance property returns it.
/// </summary>
public class ArtifactLobby : LobbyStage
{
	public ArtifactWindow artifactWindow;
	public GameObject artifactInformWindow;
	/// <summary>
	/// Item most recently chosen. In the inventory it is the item whose inform window is open, and
	/// EquipArtifact and ClearArtifact use it. In level-up and grade-up it is the slot-0 target,
	/// which ClickedArtifact compares against to decide whether a second click clears both slots or
	/// only the material.
	/// </summary>
	public MagicData clickedAd;
	/// <summary>
	/// Spare row created in Init and parented to the window, not to a grid, so FindAi never returns
	/// it; it lets ClickedArtifact run for data that has no row in the current grid.
	/// </summary>
	public ArtifactItem tempAi;
	
	private GameObject _levelUpResultWindow;
	private GameObject _plzChoiceArtifactLeft;
	private GameObject _plzChoiceArtifactRight;
	
	/// <summary>
	/// Current mode: 0 inventory, 1 level-up, 2 grade-up, 3 sell. The Show and ShutDown methods set
	/// it; FindAi, GetCurSlotCount, ClickedArtifact and Leave branch on it.
	/// </summary>
	private int _stage;
	private int _selectedSlotIdx;
	
	/// <summary>
	/// Created with two entries in Init: [0] is the item being enhanced and [1] is the material
	/// consumed. GetCurSlotCount counts the entries that are not null.
	/// </summary>
	private MagicData[] _levelUpMats;
	/// <summary>
	/// Same layout as the level-up array: [0] is the item kept, [1] is the material combined into
	/// it.
	/// </summary>
	private MagicData[] _gradeUpMats;
	/// <summary>
	/// Overwritten to 5 in Init. It gates the level shown in the inform window, refuses max-level
	/// targets in level-up and admits only max-level items to grade-up. The "+ Max" labels use
	/// GetMagicMaxLevel instead.
	/// </summary>
	public int MAX_ARTIFACT_LEVEL;

	private Dictionary<int, string> informStrings;
	private Dictionary<int, string> nameStrings;
	private Dictionary<int, string[]> statusStrings;
	
	/// <summary>
	/// Chooses which buttons and bands ShowArtifactInformWindow shows; levelUp and newArtifact also
	/// play the success sound.
	/// </summary>
	public enum ArtifactInformType
	{
		equip,
		clear,
		levelUp,
		gradeUp,
		newArtifact,
		none,
	}

	enum ConfirmType
	{
		sell,
		levelUp,
		gradeUp
	}
	/// <summary>
	/// Optional veto hook. EquipArtifact passes isOk as false together with the slot index and
	/// equips only if the handler sets isOk to true.
	/// </summary>
	public delegate void EquipAction(ref bool isOk, int idx);
	public EquipAction equipAction;
	/// <summary>
	/// Pairs an item with the inform type it should be shown with.
	/// </summary>
	public class ArtifactInformDataSet
	{
		public MagicData ad;
		public ArtifactInformType informType;

		public ArtifactInformDataSet(MagicData ad_, ArtifactInformType informType_)
		{
			this.ad = ad_;
			this.informType = informType_;
		}
	}


	/// <summary>
	/// Length of the array that _ShowSellScene sends to the server; it copies one entry per active
	/// mat slot, and entries it does not fill stay null.
	/// </summary>
	public int MAX_SELLCOUNT = 9;
	/// <summary>
	/// Number of filled sell mat slots, which is also the index of the next free one.
	/// InsertInMatList raises it and RemoveInMatList lowers it after compacting.
	/// </summary>
	private int _matPointer = 0;
	/// <summary>
	/// Equip slot the player tapped first in the slot-first equip flow; TryEquipArtifact uses it
	/// once an item is picked.
	/// </summary>
	private int _tempIdx = 0;
	/// <summary>
	/// True while a two-step equip is half done: either an item is chosen and a slot tap is awaited
	/// (left prompt), or a slot is chosen and an item is awaited (right prompt).
	/// </summary>
	private bool _isPlzChoiceArtifact = false;


	private static ArtifactLobby _instance = null;

	public override void OnDestroy()
	{
		// Cleared so that Instance returns null once this stage is destroyed.
		_instance = null;
		
		DestroyLink.Play(this);
	}

	/// <summary>
	/// With idx below zero, redraws the three visible equip slots from saved equip data and writes
	/// nothing. With an index, it unchecks the old item's row, checks the new one, redraws that
	/// slot and then stores the change with SetIdx. The callback is only passed along on this
	/// single-slot path.
	/// </summary>
	public void UpdateEquipSlot(int idx = -1, MagicData newMagicData = null, System.Action callback = null) {
		

		// Equip data stores groups of 8 entries, and only the first three of the current group are
		// shown. For example, GroupIdx 2 shows entries 16, 17 and 18.
		int groupIdx = PlayerData.Instance.magicEquipData.GroupIdx * 8;
		if (idx < 0) {
			for (int i = 0; i < 3; ++i) {
				MagicData magicData = PlayerData.Instance.magicEquipData.mds[i + groupIdx];
				ArtifactItem ai = this.artifactWindow.selectArtifactItems[i];
				if (magicData == null) {
					ai.myMagicData = null;
					ai.iconSprite.spriteName = "none";
					ai.levelLabel.text = string.Empty;
					ai.tempPId = -1;
					
					ai.bg_Icon.spriteName = "none";
				}
				else {
					ai.myMagicData = magicData;
					ai.tempPId = ai.myMagicData.magicTableId;
					
					ai.grade = MagicDataManager.Instance.GetGrade(magicData.itemId);
					// The atlas arrives through a callback, so the icon and background are set
					// when it loads, while the level label below is set at once.
					GameManager.Instance.GetMagicAtlas(magicData.itemId, (atlas) => {
						ai.iconSprite.atlas = atlas;
						ai.iconSprite.spriteName = magicData.itemId.ToString();
						ai.iconSprite.MakePixelPerfect();
						ai.iconSprite.transform.localScale = Vector3.one * 1.3f;
						
						ai.bg_Icon.atlas = atlas;
						ai.bg_Icon.spriteName = "bgi" + ai.grade;
						ai.bg_Icon.MakePixelPerfect();
						ai.bg_Icon.transform.localScale = Vector3.one * 1.3f;
					});
					
					// Items at or above the manager's max level show "+ Max"; others show "+ n",
					// for example "+ 3".
					if (ai.myMagicData.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel()) {
						ai.levelLabel.text = "+ " + Localization.Get("@Max");
					}
					else {
						ai.levelLabel.text = "+ " + ai.myMagicData.itemLevel;
					}
				}
			}
		}
		else {
			ArtifactItem ai = this.artifactWindow.selectArtifactItems[idx];
			MagicData originMd = PlayerData.Instance.magicEquipData.mds[idx + groupIdx];
			// The old row is unchecked before the new one is checked, so re-equipping the same
			// item into its own slot leaves its row checked.
			if (originMd != null) {
				ArtifactItem findAi = FindAi(originMd);
				if (findAi != null) {
					findAi.Check = false;
				}
			}
			if (newMagicData == null) {
				ai.myMagicData = null;
				ai.iconSprite.spriteName = "none";
				ai.bg_Icon.spriteName = "none";
				ai.levelLabel.text = string.Empty;
				ai.tempPId = -1;
			}
			else {
				ArtifactItem findAi = FindAi(newMagicData);
				if (findAi != null) {
					findAi.Check = true;
				}
				
				ai.myMagicData = newMagicData;
				ai.tempPId = newMagicData.magicTableId;
				
				ai.grade = MagicDataManager.Instance.GetGrade(newMagicData.itemId);
				GameManager.Instance.GetMagicAtlas(newMagicData.itemId, (atlas) => {
					ai.iconSprite.atlas = atlas;
					ai.iconSprite.spriteName = newMagicData.itemId.ToString();
					ai.iconSprite.MakePixelPerfect();
					ai.iconSprite.transform.localScale = Vector3.one * 1.3f;

					ai.bg_Icon.atlas = atlas;
					ai.bg_Icon.spriteName = "bgi" + ai.grade;
					ai.bg_Icon.MakePixelPerfect();
					ai.bg_Icon.transform.localScale = Vector3.one * 1.3f;
				});
				
				if (ai.myMagicData.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel()) {
					ai.levelLabel.text = "+ " + Localization.Get("@Max");
				}
				else {
					ai.levelLabel.text = "+ " + ai.myMagicData.itemLevel;
				}
			}
			// Writes the slot only after the UI is updated. Passing null empties the slot.
			PlayerData.Instance.magicEquipData.SetIdx(idx + groupIdx, newMagicData, callback);
		}
	}

	/// <summary>
	/// Searches the grid that belongs to the current stage: the level-up grid for 1, the grade-up
	/// grid for 2, and the inventory grid otherwise. It matches by magicTableId, not by reference,
	/// and returns null for null input or when no child row of that grid holds the item.
	/// </summary>
	public ArtifactItem FindAi(MagicData ad) {
		if (ad == null) {
			return null;
		}

		Transform grid;
		switch (_stage) {
		case 0:
			grid = artifactWindow.inventoryGrid.transform;
			break;
		case 1:
			grid = artifactWindow.levelUpArtifactWindow.grid.transform;
			break;
		case 2:
			grid = artifactWindow.gradeUpArtifactWindow.grid.transform;
			break;
		case 3:
			grid = artifactWindow.inventoryGrid.transform;
			break;
		default:
			grid = artifactWindow.inventoryGrid.transform;
			break;
		}

		foreach (Transform buff in grid) {
			ArtifactItem ai = buff.GetComponent<ArtifactItem>();
			if (ai.myMagicData != null && ai.myMagicData.magicTableId == ad.magicTableId) {
				return ai;
			}
		}

		return null;
	}

	/// <summary>
	/// Row-binding callback handed to udp2.Init. It ignores indexes past the end of magicDatas.
	/// When isUpdateAll is false, it skips rows already showing the same magicTableId. Otherwise it
	/// redraws the row and sets Check when the item is one of the three visible equipped entries.
	/// </summary>
	public void UpdateAi(UIListItem uli, int idx, bool isUpdateAll) {
		ArtifactItem ai = uli.ai;
		
		if (idx >= PlayerData.Instance.magicDatas.Count) {
			return;
		}

		MagicData ad = PlayerData.Instance.magicDatas[idx];

		if (!isUpdateAll && ai.myMagicData.magicTableId == PlayerData.Instance.magicDatas[idx].magicTableId)
		{
			return;
		}
		
		ai.myMagicData = ad;
		ai.grade = MagicDataManager.Instance.GetGrade(ad.itemId);
		GameManager.Instance.GetMagicAtlas(ad.itemId, (atlas) => {
			ai.iconSprite.atlas = atlas;
			ai.iconSprite.spriteName = ad.itemId.ToString();
			ai.iconSprite.MakePixelPerfect();
			
			ai.bg.atlas = atlas;
			ai.bg.spriteName = "bg" + ai.grade.ToString();

			ai.bg_Icon.atlas = atlas;
			ai.bg_Icon.spriteName = "bg_Magic" + ai.grade;

			ai.gradeSprite.spriteName = "grade" + ai.grade;
			
			ai.iconSprite.transform.localScale = Vector3.one * 0.75f;
			ai.bg.transform.localScale = Vector3.one * 0.75f;
		});
		
		if (ai.myMagicData.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel()) {
			ai.levelLabel.text = "+ " + Localization.Get("@Max");
		}
		else {
			ai.levelLabel.text = "+ " + ai.myMagicData.itemLevel;
		}

		int startIdx = PlayerData.Instance.magicEquipData.GroupIdx * 8;
		bool flag = false;
		// Compares references here, unlike the id comparison in FindAi; only the three visible
		// entries of the current group count as equipped.
		for (int i = startIdx; i < startIdx + 3; i++)
		{
			if (ad == PlayerData.Instance.magicEquipData.mds[i])
			{
				ai.Check = true;
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			ai.Check = false;
		}
		
		ai.transform.localScale = Vector3.one * 0.9f;
	}



	/// <summary>
	/// Must run before Enter and the click handlers. It gets the windows from LobbyManager, hides
	/// every sub-window, allocates the material arrays, loads the two prompt prefabs under the
	/// artifact window, pre-makes 60 row objects in the pool under the template's name and builds
	/// tempAi.
	/// </summary>
	public override void Init()
	{
		_instance = this;

		artifactWindow = LobbyManager.Instance.scene_Artifact;

		artifactWindow.gameObject.SetActive(false);

		// Overrides any inspector value, so every level check in this class uses 5.
		MAX_ARTIFACT_LEVEL = 5;

		_levelUpMats = new MagicData[2];
		_gradeUpMats = new MagicData[2];

		artifactWindow.levelUpArtifactWindow.gameObject.SetActive(false);
		artifactWindow.gradeUpArtifactWindow.gameObject.SetActive(false);
		artifactWindow.sellArtifactWindow.gameObject.SetActive(false);

		artifactInformWindow = LobbyManager.Instance.artifactInformWindow;
		artifactInformWindow.SetActive(false);

		foreach (var o in artifactWindow.sellArtifactWindow.sellMatObjs) {
			o.SetActive(false);
		}
		
		_levelUpResultWindow = LobbyManager.Instance.levelUpResultWindow;
		_levelUpResultWindow.SetActive(false);

		_plzChoiceArtifactLeft = GameManager.Instance.LoadPrefab("Lobby/Prefabs/PlzChoiceArtifactLeft",
			artifactWindow.transform,
			Vector3.zero,
			Vector3.one);
		_plzChoiceArtifactLeft.SetActive(false);

		_plzChoiceArtifactRight = GameManager.Instance.LoadPrefab("Lobby/Prefabs/PlzChoiceArtifactRight",
			artifactWindow.transform,
			Vector3.zero,
			Vector3.one);
		_plzChoiceArtifactRight.SetActive(false);

		ObjectPoolManager.PreMakeObjs(artifactWindow.udp2.TemplatePrefab.name,
			artifactWindow.gameObject,
			artifactWindow.udp2.TemplatePrefab,
			60);

		GameObject go = (GameObject)GameObject.Instantiate(artifactWindow.udp2.TemplatePrefab);
		go.transform.parent = artifactWindow.transform;
		// Moved 1500 units to the right of the window's origin, away from the layout.
		go.transform.localPosition = Vector3.right * 1500f;
		go.transform.localScale = Vector3.one;
		tempAi = go.GetComponent<ArtifactItem>();
	}

	public override void Enter()
	{
		artifactWindow.gameObject.SetActive(true);

		// Sorts before binding so that row index i shows magicDatas[i] in display order.
		PlayerData.Instance.magicDatas.Sort(artifactWindow.SortCompFunc);

		UpdateManaInform(false);
		UpdateEquipSlot(-1, null, null);
		artifactWindow.udp2.Init(PlayerData.Instance.magicDatas.Count, new UIDraggablePanel2.ChangeIndexDelegate(UpdateAi), true);

		// If the sell stage is still set, closes the sell window, which also returns the stage to
		// 0.
		if (_stage == 3) {
			ShutDownSellArtifactWindow();
		}
	}
	/// <summary>
	/// Closes the open sub-window through its ShutDown method, each of which sets the stage back to
	/// 0, then empties the list and hides the screen.
	/// </summary>
	public override void Leave() {
		switch (_stage) {
			case 1:
				ShutDownLevelUpArtifactWindow();
				break;
			case 2:
				ShutDownGradeUpArtifactWindow();
				break;
			case 3:
				ShutDownSellArtifactWindow();
				break;
			default:
				break;
		}
		artifactWindow.udp2.RemoveAll(false);
		artifactWindow.gameObject.SetActive(false);
	}

	public override void Update()
	{
	}
	
	/// <summary>
	/// Re-sorts and rebinds with isUpdateAll false, so rows already bound to the same item keep
	/// their sprites, then clamps the scroll position inside the panel bounds.
	/// </summary>
	public void UpdateList()
	{
		PlayerData.Instance.magicDatas.Sort(artifactWindow.SortCompFunc);
		artifactWindow.udp2.Init(PlayerData.Instance.magicDatas.Count, new UIDraggablePanel2.ChangeIndexDelegate(UpdateAi), false);
		artifactWindow.udp2.RestrictWithinBounds(true);
	}

	/// <summary>
	/// Looks only in the inventory grid, whatever the stage, and matches by magicTableId.
	/// </summary>
	private ArtifactItem FindArtifactItem(int magicTableId)
	{
		ArtifactItem[] ais = artifactWindow.inventoryGrid.GetComponentsInChildren<ArtifactItem>();
		foreach (ArtifactItem ai in ais)
		{
			if (ai.myMagicData.magicTableId == magicTableId)
				return ai;
		}

		return null;
	}

	public void UpdateManaInform(bool isUp)
	{
		artifactWindow.levelSprite.text = Localization.Get("@Level.") + PlayerData.Instance.manaLevel.Value;
		// Digit count minus one moves the level text left 62 units per extra digit. Level 9 gives
		// 0 and x = -165; level 123 gives 2 and x = -289.
		int numOffset = (int)Mathf.Log10(PlayerData.Instance.manaLevel.Value);
		artifactWindow.levelTextSprite.transform.localPosition = new Vector3(-165f - 62f * numOffset, -148f, 0f);
		artifactWindow.levelUpPriceLabel.text = MagicDataManager.Instance.GetManaLevelUpPrice().ToString();
		artifactWindow.maxManaLabel.text = MagicDataManager.Instance.GetMaxMana().ToString();
		artifactWindow.manaGenLabel.text = string.Format(Localization.Get("@ManaGen"), MagicDataManager.Instance.GetManaGenForSeconds());
		
		// Only a real level-up plays the success sound and shows the popup; a plain refresh passes
		// false.
		if (isUp) {
			LobbySoundManager.Instance.PlaySuccessSound();
			artifactWindow.manaLevelupPopup.ShowPopup(PlayerData.Instance.manaLevel.Value);
		}

		artifactWindow.UpdateMana();
	}

	/// <summary>
	/// Refreshes the level labels of both slots, then sets the hint text and the inform panel from
	/// the number of filled slots (0, 1 or 2).
	/// </summary>
	private void UpdateLevelUpSlot() {
		int count = GetCurSlotCount();

		foreach (ArtifactItem ai in artifactWindow.levelUpArtifactWindow.levelUpArtifactItems) {
			if (ai.myMagicData != null) {
				if (ai.myMagicData.itemLevel >= MagicDataManager.Instance.GetMagicMaxLevel()) {
					ai.levelLabel.text = "+ " + Localization.Get("@Max");
				}
				else {
					ai.levelLabel.text = "+ " + ai.myMagicData.itemLevel;
				}
			}
		}
		switch (count) {
			case 0:
				UpdateLevelUpInform(0);
				artifactWindow.levelUpArtifactWindow.ShowInformStr(false, Localization.Get("@SelectEnhanceMagic"), 120);
				break;
			case 1:
				UpdateLevelUpInform(1);
				artifactWindow.levelUpArtifactWindow.ShowInformStr(false, Localization.Get("@SelectMatMagic"), 120);
				break;
			default:
				UpdateLevelUpInform(2);
				artifactWindow.levelUpArtifactWindow.ShowInformStr(false, Localization.Get("@ReadyToEnhanceMagic"), 60);
				break;
		}
	}
	
	/// <summary>
	/// Same as the level-up version but for the combine slots; it shows no level labels.
	/// </summary>
	private void UpdateGradeUpSlot() {
		int count = GetCurSlotCount();
		switch (count) {
			case 0:
				UpdateGradeUpInform(0);
				artifactWindow.gradeUpArtifactWindow.ShowInformStr(false, Localization.Get("@SelectCombineMagic"), 120);
				break;
			case 1:
				UpdateGradeUpInform(1);
				artifactWindow.gradeUpArtifactWindow.ShowInformStr(false, Localization.Get("@SelectCombineMatMagic"), 120);
				break;
			default:
				UpdateGradeUpInform(2);
				artifactWindow.gradeUpArtifactWindow.ShowInformStr(false, Localization.Get("@ReadyToCombineMagic"), 120);
				break;
		}
	}

	/// <summary>
	/// With fewer than two items it clears or shows the target's exp bar, shows 0% and greys out
	/// and disables the button. With both items it shows the success chance: the base percent comes
	/// from the material's exp value for its grade, and the green bonus comes from the target's
	/// stored exp. It then enables the button and shows the gold price for the target's grade and
	/// level.
	/// </summary>
	private void UpdateLevelUpInform(int fillCount) {
		if (fillCount < 2) {
			if (fillCount == 0) {
				artifactWindow.levelUpArtifactWindow.showArtifactItem.expLabel.text = string.Empty;
				artifactWindow.levelUpArtifactWindow.showArtifactItem.expSlider.value = 0;
			}
			else {
				MagicData ad = _levelUpMats[0];
				int grade = MagicDataManager.Instance.GetGrade(ad.itemId);
				int curExp = ad.itemExp;
				artifactWindow.levelUpArtifactWindow.showArtifactItem.expLabel.text = curExp + "/" + MagicDataManager.Instance.GetNeedExp(grade);
				// The ratio is clamped so extra exp fills the bar without overshooting: 150 of 100
				// needed gives 1.
				float expProgress = (float)curExp / MagicDataManager.Instance.GetNeedExp(grade);
				if (expProgress > 1) {
					expProgress = 1;
				}
				artifactWindow.levelUpArtifactWindow.showArtifactItem.expSlider.value = expProgress;
			}
			artifactWindow.levelUpArtifactWindow.informLabel.text = "0%";
			artifactWindow.levelUpArtifactWindow.levelUpButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
			artifactWindow.levelUpArtifactWindow.levelUpButtonWidgets[0].color = Color.gray;
			artifactWindow.levelUpArtifactWindow.levelUpButtonWidgets[1].color = Color.gray;
		}
		else {
			MagicData ad = _levelUpMats[0];
			MagicData mat = _levelUpMats[1];
			int grade = MagicDataManager.Instance.GetGrade(ad.itemId);
			int curExp = ad.itemExp;
			artifactWindow.levelUpArtifactWindow.showArtifactItem.expLabel.text = curExp + "/" + MagicDataManager.Instance.GetNeedExp(grade);
			float expProgress = (float)curExp / MagicDataManager.Instance.GetNeedExp(grade);
			if (expProgress > 1) {
				expProgress = 1;
			}
			artifactWindow.levelUpArtifactWindow.showArtifactItem.expSlider.value = expProgress;
			int matGrade = MagicDataManager.Instance.GetGrade(mat.itemId);
			int origin = MagicDataManager.Instance.GetLevelUpPercent(grade, MagicDataManager.Instance.GetHavingExp(matGrade));
			int additionalPercent = MagicDataManager.Instance.GetLevelUpPercent(grade, curExp);
			// The bonus part only appears when the target already has exp; a target at 0 shows
			// only the base percent.
			if (curExp > 0) {
				artifactWindow.levelUpArtifactWindow.informLabel.text = origin + "%" + "[00FF00](+" + additionalPercent + "%)";
			}
			else {
				artifactWindow.levelUpArtifactWindow.informLabel.text = origin + "%";
			}
			artifactWindow.levelUpArtifactWindow.levelUpButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = true;
			artifactWindow.levelUpArtifactWindow.levelUpButtonWidgets[0].color = Color.white;
			// This tint marks the second button widget as enabled; the same value is used in the
			// grade-up and sell windows.
			artifactWindow.levelUpArtifactWindow.levelUpButtonWidgets[1].color = new Color32(246, 246, 222, 255);

			artifactWindow.levelUpArtifactWindow.ShowCost(MagicDataManager.Instance.GetLevelUpPrice(grade, ad.itemLevel));
		}
	}

	/// <summary>
	/// With both slots filled, the chance is always shown as 100% and the price depends only on the
	/// target's grade; otherwise the button is disabled.
	/// </summary>
	private void UpdateGradeUpInform(int fillCount) {
		if (fillCount < 2) {
			artifactWindow.gradeUpArtifactWindow.informLabel.text = "0%";
			artifactWindow.gradeUpArtifactWindow.gradeUpButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
			artifactWindow.gradeUpArtifactWindow.gradeUpButtonWidgets[0].color = Color.gray;
			artifactWindow.gradeUpArtifactWindow.gradeUpButtonWidgets[1].color = Color.gray;
		}
		else {
			MagicData ad = _gradeUpMats[0];
			int grade = MagicDataManager.Instance.GetGrade(ad.itemId);
			int percent = 100;
			artifactWindow.gradeUpArtifactWindow.informLabel.text = percent + "%";
			artifactWindow.gradeUpArtifactWindow.gradeUpButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = true;
			artifactWindow.gradeUpArtifactWindow.gradeUpButtonWidgets[0].color = Color.white;
			artifactWindow.gradeUpArtifactWindow.gradeUpButtonWidgets[1].color = new Color32(246, 246, 222, 255);

			artifactWindow.gradeUpArtifactWindow.ShowCost(MagicDataManager.Instance.GetGradeUpPrice(grade));
		}
	}

	/// <summary>
	/// Matches by reference in the grade-up grid, not by magicTableId.
	/// </summary>
	private ArtifactItem GetMagicItemInGradeUp(MagicData ad) {
		foreach (Transform buff in artifactWindow.gradeUpArtifactWindow.grid.transform) {
			ArtifactItem ai = buff.GetComponent<ArtifactItem>();
			if (ai.myMagicData == ad) {
				return ai;
			}
		}
		return null;
	}
	
	/// <summary>
	/// For null data it runs the callback at once and shows nothing. Otherwise it stores the
	/// callback on the window, lights one star per grade, fills in the name, icon, description, exp
	/// bar and current and next stats, and then picks buttons and bands from informType before
	/// showing the window.
	/// </summary>
	public void ShowArtifactInformWindow(MagicData ad, ArtifactInformType informType, System.Action callback = null) {
		if (ad == null) {
			if (callback != null) {
				callback();
			}
			return;
		}
		switch (informType) {
		case ArtifactInformType.levelUp:
		case ArtifactInformType.newArtifact:
			LobbySoundManager.Instance.PlaySuccessSound();
			break;
		case ArtifactInformType.equip:
		case ArtifactInformType.clear:
		case ArtifactInformType.none:
		default:
			break;
		}

		ArtifactInformWindow aiw = artifactInformWindow.GetComponent<ArtifactInformWindow>();
		aiw.lobbyPopupCallback = callback;

		int grade = MagicDataManager.Instance.GetGrade(ad.itemId);

		// Turns on one star for each grade level and hides the rest, so grade 3 shows stars 0 to
		// 2.
		for (int i = 0; i < grade; ++i) {
			aiw.gradeUnits[i].SetActive(true);
		}
		for (int i = grade; i < aiw.gradeUnits.Length; ++i) {
			aiw.gradeUnits[i].SetActive(false);
		}

		aiw.nameLabel.text = GetName(ad.itemId);
		// The name glow is sized to the label's width plus 50, at a fixed height of 95.
		aiw.nameLight.localSize = new Vector2(aiw.nameLabel.localSize.x + 50f, 95f);
		GameManager.Instance.GetMagicAtlas(ad.itemId, (atlas) => {
			aiw.iconSprite.atlas = atlas;
			aiw.iconSprite.spriteName = ad.itemId.ToString();
			aiw.iconSprite.MakePixelPerfect();
			aiw.bg.atlas = atlas;
			aiw.bg.spriteName = "bg" + grade;
			aiw.bg.MakePixelPerfect();
			aiw.bg.transform.localScale = Vector3.one * 1.5f;
			aiw.iconSprite.transform.localScale = Vector3.one * 1.5f;
		});
		aiw.informLabel.text = MagicDataManager.Instance.GetMagicInformString(ad.itemId);

		aiw.expLabel.text = ad.itemExp + "/" + MagicDataManager.Instance.GetNeedExp(grade);
		float expProgress = (float)ad.itemExp / MagicDataManager.Instance.GetNeedExp(grade);
		if (expProgress > 1) {
			expProgress = 1;
		}
		aiw.expBar.value = expProgress;

		// Below the level cap it shows the current and next level and stats. At level 4 with a cap
		// of 5, the next level reads as Max. At the cap it hides the next-stat panel.
		if (ad.itemLevel < MAX_ARTIFACT_LEVEL) {
			aiw.levelLabels[0].text = string.Format(Localization.Get("@CurMagicLevel"), ad.itemLevel);
			aiw.levelLabels[1].text = string.Format(Localization.Get("@NextMagicLevel"), ad.itemLevel + 1 == MAX_ARTIFACT_LEVEL ? Localization.Get("@Max") : (ad.itemLevel + 1).ToString());
			aiw.statusLabels[0].text = GetStatus(ad.itemId, ad.itemLevel);
			aiw.statusLabels[1].text = GetStatus(ad.itemId, ad.itemLevel + 1);
			aiw.nextStatWindowObj.SetActive(true);
		}
		else {
			aiw.levelLabels[0].text = string.Format(Localization.Get("@CurMagicLevel"), Localization.Get("@Max"));

			aiw.levelLabels[0].text = Localization.Get("@MaxMagicLevel");
			aiw.statusLabels[0].text = GetStatus(ad.itemId, ad.itemLevel);
			aiw.statusLabels[1].text = Localization.Get("@MaxMagicLevel");
			aiw.nextStatWindowObj.SetActive(false);
		}

		switch (informType) {
		case ArtifactInformType.equip:
			// In the inventory, an item that is equipped gets a clear button instead of an equip
			// button; in the other stages the equip button is always shown.
			if (_stage == 0) {
				bool flag = false;
				if (PlayerData.Instance.magicEquipData.IsCurEquip(ad)) {
					aiw.equipButton.SetActive(false);
					aiw.clearButton.SetActive(true);
					aiw.closeButton.SetActive(false);
					flag = true;
				}

				if (flag == false) {
					aiw.equipButton.SetActive(true);
					aiw.clearButton.SetActive(false);
					aiw.closeButton.SetActive(false);
				}
			}
			else {
				aiw.equipButton.SetActive(true);
				aiw.clearButton.SetActive(false);
				aiw.closeButton.SetActive(false);
			}
			break;
		case ArtifactInformType.clear:
			aiw.equipButton.SetActive(false);
			aiw.clearButton.SetActive(true);
			aiw.closeButton.SetActive(false);
			break;
		case ArtifactInformType.none:
			aiw.equipButton.SetActive(false);
			aiw.clearButton.SetActive(false);
			aiw.closeButton.SetActive(true);
			break;
		default:
			aiw.equipButton.SetActive(false);
			aiw.clearButton.SetActive(false);
			aiw.closeButton.SetActive(false);
			break;
		}
		
		// Second pass over the type: levelUp and gradeUp show the congratulation band and their
		// own marker, newArtifact shows the new band, and these result types hide every button set
		// by the first pass.
		switch (informType) {
		case ArtifactInformType.equip:
		case ArtifactInformType.clear:
		case ArtifactInformType.none:
			aiw.upperCongBand.SetActive(false);
			aiw.newBand.SetActive(false);
			aiw.gradeUpObj.SetActive(false);
			aiw.levelUpObj.SetActive(false);
			break;
		case ArtifactInformType.newArtifact:
			aiw.upperCongBand.SetActive(false);
			aiw.newBand.SetActive(true);
			aiw.gradeUpObj.SetActive(false);
			aiw.levelUpObj.SetActive(false);
			aiw.equipButton.SetActive(false);
			aiw.clearButton.SetActive(false);
			aiw.closeButton.SetActive(false);
			break;
		default:
			aiw.upperCongBand.SetActive(true);
			aiw.newBand.SetActive(false);
			if (informType == ArtifactInformType.levelUp) {
				aiw.gradeUpObj.SetActive(false);
				aiw.levelUpObj.SetActive(true);
			}
			else {
				aiw.gradeUpObj.SetActive(true);
				aiw.levelUpObj.SetActive(false);
			}
			aiw.equipButton.SetActive(false);
			aiw.clearButton.SetActive(false);
			aiw.closeButton.SetActive(false);
			break;
		}

		artifactInformWindow.SetActive(true);
	}
	
	private string GetName(int itemId)
	{
		return MagicDataManager.Instance.GetMagicName(itemId);
	}

	/// <summary>
	/// Loads the item's skill prefab by item id from Resources, using a fresh ArtifactSkillBase if
	/// none is found, initialises it at the given level and joins its inform strings. It then
	/// appends cooldown in seconds and mana cost. For example, 300 frames with a bonus of -30 at
	/// level 2 gives 240 frames, which is 4 seconds.
	/// </summary>
	private string GetStatus(int itemId, int itemLevel)
	{
		GameObject go = (GameObject)Resources.Load("Artifacts/InGame/Prefabs/" + itemId);
		ArtifactSkillBase artifact = go != null ? go.GetComponent<ArtifactSkillBase>() : new ArtifactSkillBase();
		artifact.Init(itemLevel);
		if (artifact.informStringList == null) {
			artifact.informStringList = new List<string>();
		}
		StringBuilder sb = new StringBuilder();
		foreach (string str in artifact.informStringList) {
			sb.Append(str);
		}
		sb.Append(string.Format(Localization.Get("@AF_CoolTimeAndMana"), WeaponLobby.Instance.GetFloatStringFromFloat((artifact.cooltimeFrame + itemLevel * artifact.bonusCoolTimeFrame) / 60f), artifact.needManaAmount + artifact.bonusManaAmount  * itemLevel));

		return sb.ToString();
	}

	/// <summary>
	/// Does nothing until both slots are filled. The price comes from the target's grade and level,
	/// and the coroutine runs on LobbyManager with the price returned by the confirm window.
	/// </summary>
	public void ShowLevelUpConfirmWindow() {
		if (GetCurSlotCount() < 2) {
			return;
		}
		MagicData ad = _levelUpMats[0];
		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskItemLevelUp"), RewardType.gold, MagicDataManager.Instance.GetLevelUpPrice(MagicDataManager.Instance.GetGrade(ad.itemId), ad.itemLevel), 0, (priceType, resultPrice, additionalVal) =>
		{
			LobbyManager.Instance.StartCoroutine(_ShowLevelUpScene(resultPrice));
		}, false, "확인", "취소", false, null);
	}
	
	/// <summary>
	/// Same as the level-up confirm but priced only by the target's grade.
	/// </summary>
	public void ShowGradeUpConfirmWindow() {
		if (GetCurSlotCount() < 2) {
			return;
		}
		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(Localization.Get("@AskItemGradeUp"), RewardType.gold, MagicDataManager.Instance.GetGradeUpPrice(MagicDataManager.Instance.GetGrade(_gradeUpMats[0].itemId)), 0, (priceType, resultPrice, additionalVal) =>
		{
			LobbyManager.Instance.StartCoroutine(_ShowGradeUpScene(resultPrice));
		}, false, "확인", "취소", false, null);
	}

	/// <summary>
	/// The price is passed negated because the player is paid. The question text depends on whether
	/// the window is in extraction mode.
	/// </summary>
	public void ShowSellConfirmWindow() {
		string question = (artifactWindow.sellArtifactWindow.IsExtraction) ? Localization.Get("@AskExtract") : Localization.Get("@AskSell");
		LobbyManager.Instance.confirmWindow.ShowConfirmWindow(question, RewardType.gold, - artifactWindow.resultPrice.Value, 0, (priceType, resultPrice, additionalVal) => {
			LobbyManager.Instance.StartCoroutine(_ShowSellScene());
		}, true, "확인", "취소", false, null);
	}

	/// <summary>
	/// Captures both slot entries before the server call. If the call succeeds it shows the
	/// level-up inform window; if it fails it shows the failure window with the target's icon and
	/// level. In both cases the material is used up: it is removed from equip data and from
	/// magicDatas, and the target is written back into its equip slot.
	/// </summary>
	private IEnumerator _ShowLevelUpScene(int price) {
		MagicData ad = _levelUpMats[0];
		MagicData matAd = _levelUpMats[1];

		yield return ConnectServer.Instance.WaitUpgradeArtifact_Gold(ad, matAd, price, (bool res) => {
			if (res) {
				ShowArtifactInformWindow(ad, ArtifactInformType.levelUp);
			}
			else {
				LevelUpResultWindow lurw = _levelUpResultWindow.GetComponent<LevelUpResultWindow>();

				GameManager.Instance.GetMagicAtlas(ad.itemId, (atlas) => {
					lurw.iconSprite.atlas = atlas;
					lurw.iconSprite.spriteName = ad.itemId.ToString();
					lurw.iconSprite.MakePixelPerfect();
					
					lurw.bgSprite.atlas = atlas;
					lurw.bgSprite.spriteName = "bg" + MagicDataManager.Instance.GetGrade(ad.itemId);
					lurw.bgSprite.MakePixelPerfect();
				});
				lurw.nameLabel.text = GetName(ad.itemId);
				lurw.levelLabel.text = "+" + ad.itemLevel;
				
				_levelUpResultWindow.SetActive(true);

				LobbySoundManager.Instance.PlayFailSound();
			}
			
			{
				// Equip lookups read the slot array before ClearLevelUpSlot sets its entries to
				// null; reversing these steps would find nothing.
				int idx = PlayerData.Instance.magicEquipData.GetIdx(_levelUpMats[1]);
				if (idx >= 0) {
					PlayerData.Instance.magicEquipData.SetIdx(idx, null);
				}
				
				idx = PlayerData.Instance.magicEquipData.GetIdx(_levelUpMats[0]);
				if (idx >= 0) {
					PlayerData.Instance.magicEquipData.SetIdx(idx, ad);
				}
				
				// A target that reaches the cap is cleared along with the material, since a
				// max-level item cannot be a level-up target; otherwise it stays in place for
				// another try.
				if (ad.itemLevel >= MAX_ARTIFACT_LEVEL) {
					ClearLevelUpSlot(-1, true);
				}
				else { 
					ClearLevelUpSlot(1, false);
				}
				PlayerData.Instance.magicDatas.Remove(matAd);
				artifactWindow.levelUpArtifactWindow.Init();
				LobbyManager.Instance.UpdateGold();
			}
		});

	}
	
	/// <summary>
	/// Calls the compose request and then, without checking a result, redraws the target's row at
	/// its new grade with "+ 0", moves the equip slots, clears both slots, removes the material
	/// from magicDatas and both items from maxLvMagicList, refreshes the window and gold, plays the
	/// animation and posts a chat notice for grade 5 and above.
	/// </summary>
	private IEnumerator _ShowGradeUpScene(int price) {
		MagicData ad = _gradeUpMats[0];
		MagicData matAd = _gradeUpMats[1];
		
		// Records both item ids as they are before the server call; the animation gets these
		// together with the item as it is afterwards.
		int[] matIds = new int[]{ad.itemId, matAd.itemId};
		
		yield return ConnectServer.Instance.WaitComposeArtifact_Gold(ad, matAd, price);
		{
			ArtifactItem ai = GetMagicItemInGradeUp(ad);
			ai.grade = MagicDataManager.Instance.GetGrade(ad.itemId);
			GameManager.Instance.GetMagicAtlas(ad.itemId, (atlas) => {
				ai.iconSprite.atlas = atlas;
				ai.iconSprite.spriteName = ad.itemId.ToString();
				ai.iconSprite.MakePixelPerfect();
				
				ai.bg.atlas = atlas;
				ai.bg.spriteName = "bg" + ai.grade.ToString();
				
				ai.levelLabel.text = "+ 0";
				
				ai.iconSprite.transform.localScale = Vector3.one * 0.75f;
				ai.bg.transform.localScale = Vector3.one * 0.75f;
			});
			
			// As in level-up, the equip data is updated before ClearGradeUpSlot sets the slot
			// array entries to null.
			int idx = PlayerData.Instance.magicEquipData.GetIdx(_gradeUpMats[1]);
			if (idx >= 0) {
				PlayerData.Instance.magicEquipData.SetIdx(idx, null);
			}
			
			idx = PlayerData.Instance.magicEquipData.GetIdx(_gradeUpMats[0]);
			if (idx >= 0) {
				PlayerData.Instance.magicEquipData.SetIdx(idx, ad);
			}
			
			ClearGradeUpSlot(-1, true);
			
			PlayerData.Instance.magicDatas.Remove(matAd);
			
			artifactWindow.gradeUpArtifactWindow.maxLvMagicList.Remove(ad);
			artifactWindow.gradeUpArtifactWindow.maxLvMagicList.Remove(matAd);
			artifactWindow.gradeUpArtifactWindow.Init();
			LobbyManager.Instance.UpdateGold();
			UpdateGradeUpSlot();
			
			artifactWindow.magicGradeUpAnimationWindow.ShowMagicGradeupAnimation(ad, matIds);
			
			int grade = MagicDataManager.Instance.GetGrade(ad.itemId);
			if (grade >= 5 && Singleton<ChatManager>.Instance.chatWindow != null) {
				Singleton<ChatManager>.Instance.chatWindow.NoticeGetMagic(ChatEnums.GetItemFromWhere.magicGradeUp, ad.itemId);
			}
		}
	}

	/// <summary>
	/// Copies the data of each active mat slot, in slot order, into the request array; the server
	/// result is handled later in SuccessSellArtifact.
	/// </summary>
	private IEnumerator _ShowSellScene() {
		MagicData[] matPrivateIds = new MagicData[MAX_SELLCOUNT];
		int pointer = 0;
		foreach (GameObject go in artifactWindow.sellArtifactWindow.sellMatObjs) {
			if (go.activeSelf) {
				matPrivateIds[pointer++] = go.GetComponent<ArtifactItem>().myMagicData;
			}
		}
		
		yield return ConnectServer.Instance.WaitSellArtifact(matPrivateIds);
	}

	/// <summary>
	/// For each magic item the server used up, it clicks that item's row again. With the stage
	/// still at 3 and the row checked, this unchecks it and removes it from the mat slots. It then
	/// clears the item from equip data, sets up the sell window again and shows a powder or gold
	/// message for each reward received.
	/// </summary>
	public void SuccessSellArtifact(List<ResourceData> useList, List<ResourceData> getList) {
		foreach (ResourceData rd in useList) {
			switch (rd.type) {
			case RewardType.magic:
				{
					MagicData ad = rd.data as MagicData;
					ArtifactItem ai = FindAi(ad);
					if (ai != null) {
						ClickedArtifact(ai);
					}
					else {
						tempAi.myMagicData = ad;
						tempAi.Check = true;
						ClickedArtifact(tempAi);
					}
					int idx = PlayerData.Instance.magicEquipData.GetIdx(ad);
					if (idx >= 0) {
						// Converts the stored index to a visible slot. With GroupIdx 1, index 10
						// gives slot 2, which is redrawn and cleared. Index 3 gives -5, so the
						// entry is cleared directly in equip data.
						int slotIdx = idx - PlayerData.Instance.magicEquipData.GroupIdx * 8;
						if (slotIdx >= 0 && slotIdx < MagicDataManager.MAX_SLOT_COUNT) {
							UpdateEquipSlot(slotIdx);
						}
						else {
							PlayerData.Instance.magicEquipData.SetIdx(idx, null);
						}
					}
				}
				break;
			default:
				break;
			}
		}
		artifactWindow.sellArtifactWindow.Init();
		foreach (var rd in getList) {
			switch (rd.type) {
			case RewardType.powder:
				LobbyManager.Instance.exctractionWindow.ShowSuccessExtraction(ConnectServer.Instance.GetIntRewardCount(rd));
				break;
			case RewardType.gold:
				LobbyManager.Instance.PopupMessage(Localization.Get("@SellSuccess"), 45);
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Dispatches a list-row click by stage. Any exception is caught and logged together with the
	/// stage and the row.
	/// </summary>
	public void ClickedArtifact(ArtifactItem ai) {
		try {
			switch (_stage) {
				case 0:  // Inventory
				{
					clickedAd = ai.myMagicData;
					// A checked row in the inventory is an equipped item, so its window offers
					// clear instead of equip.
					if (ai.Check) {
						ShowArtifactInformWindow(ai.myMagicData, ArtifactInformType.clear);
					}
					else {
						ShowArtifactInformWindow(ai.myMagicData, ArtifactInformType.equip);
					}
					break;
				}
				case 1:  // LevelUp
					if (!ai.Check) // Check flag is false, so put the magicdata to mat slot.
					{
						// Slots fill in order, so the filled count is also the index of the next
						// slot: 0 is the target and 1 is the material.
						int count = GetCurSlotCount();
						if (count >= 2) {
							artifactWindow.levelUpArtifactWindow.ShowInformStr(true, Localization.Get("@MaxSlotErrorMessage"), 60);
							return;
						}
						if (ai.myMagicData == null || _levelUpMats == null) {
							return;
						}
						// A max-level item is refused only as the target, when slot 0 is empty; it
						// may still be used as material.
						if (ai.myMagicData.itemLevel >= MAX_ARTIFACT_LEVEL && _levelUpMats[0] == null) {
							artifactWindow.levelUpArtifactWindow.ShowInformStr(true, Localization.Get("@MaxMagicLevelErrorMessage"), 60);
							return;
						}

						// Items whose itemId is 690 cannot be used as material.
						if (ai.myMagicData.itemId == 690) {
							LobbyManager.Instance.PopupMessage(Localization.Get("@AlertCannotUseMat"), 45);
							return;
						}

						ai.Check = !ai.Check;
						if (count == 0) {
							clickedAd = ai.myMagicData;
						}
						_levelUpMats[count] = ai.myMagicData;
						artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].grade = ai.grade;
						artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].levelLabel.text = ai.levelLabel.text;
						artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].myMagicData = ai.myMagicData;
						artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].iconSprite.atlas = ai.iconSprite.atlas;
						artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].iconSprite.spriteName = ai.iconSprite.spriteName;
						artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].iconSprite.MakePixelPerfect();
						// The target slot copies the background and the star row; the material
						// slot copies the grade sprite and shows its icon at 1.5 scale.
						if (count == 0) {
							artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].bg.atlas = ai.bg.atlas;
							artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].bg.spriteName = ai.bg.spriteName;
							artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].bg.MakePixelPerfect();

							for (int i = 0; i < ai.grade; ++i) {
								artifactWindow.levelUpArtifactWindow.showArtifactItem.grades[i].SetActive(true);
							}
							for (int i = ai.grade; i < artifactWindow.levelUpArtifactWindow.showArtifactItem.grades.Length; ++i) {
								artifactWindow.levelUpArtifactWindow.showArtifactItem.grades[i].SetActive(false);
							}
						}
						else {
							artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].gradeSprite.spriteName = ai.gradeSprite.spriteName;
							artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[count].iconSprite.transform.localScale = Vector3.one * 1.5f;
						}

						UpdateLevelUpSlot();
					}
					else if (clickedAd.magicTableId == ai.myMagicData.magicTableId) {
						ClearLevelUpSlot(-1, true);
					}
					else {
						ClearLevelUpSlot(1, false);
					}
					break;
				case 2:  // GradeUp
					if (!ai.Check) {	// Check flag is false, so put the magicdata to mat slot.
						int count = GetCurSlotCount();
						if (count >= 2) {
							artifactWindow.gradeUpArtifactWindow.ShowInformStr(true, Localization.Get("@MaxSlotErrorMessage"), 60);
							return;
						}

						// Only items at the level cap and below the maximum grade can be combined,
						// and a second item must have the same grade as the first.
						if (ai.myMagicData.itemLevel < MAX_ARTIFACT_LEVEL) {
							artifactWindow.gradeUpArtifactWindow.ShowInformStr(true, Localization.Get("@MaxMagicLevelErrorMessage"), 60);
							return;
						}
						if (MagicDataManager.Instance.GetGrade(ai.myMagicData.itemId) >= MagicDataManager.Instance.GetMaxGrade()) {
							artifactWindow.gradeUpArtifactWindow.ShowInformStr(true, Localization.Get("@ConnotComposeMagicErrorMessage0"), 60);
							return;
						}

						if (_gradeUpMats[0] != null) {
							MagicData firstAd = artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[0].myMagicData;
							int firstGrade = MagicDataManager.Instance.GetGrade(firstAd.itemId);
							if (firstGrade != ai.grade) {
								artifactWindow.gradeUpArtifactWindow.ShowInformStr(true, Localization.Get("@ConnotComposeMagicErrorMessage1"), 60);
								return;
							}
						}

						ai.Check = !ai.Check;
						if (count == 0) {
							clickedAd = ai.myMagicData;
						}
						_gradeUpMats[count] = ai.myMagicData;
						artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].grade = ai.grade;
						artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].myMagicData = ai.myMagicData;
						artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].iconSprite.atlas = ai.iconSprite.atlas;
						artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].iconSprite.spriteName = ai.iconSprite.spriteName;
						artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].iconSprite.MakePixelPerfect();
						// if coming slot is first slot, then make grade bar and bg
						if (count == 0) {
							artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].bg.atlas = ai.bg.atlas;
							artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].bg.spriteName = ai.bg.spriteName;
							artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].bg.MakePixelPerfect();
							for (int i = 0; i < ai.grade; ++i) {
								artifactWindow.gradeUpArtifactWindow.showArtifactItem.grades[i].SetActive(true);
							}
							for (int i = ai.grade; i < artifactWindow.gradeUpArtifactWindow.showArtifactItem.grades.Length; ++i) {
								artifactWindow.gradeUpArtifactWindow.showArtifactItem.grades[i].SetActive(false);
							}
						}
						else {
							artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].levelLabel.text = ai.levelLabel.text;
							artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].gradeSprite.spriteName = ai.gradeSprite.spriteName;
							artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[count].iconSprite.transform.localScale = Vector3.one * 1.5f;
						}

						UpdateGradeUpSlot();
					}
					else if (clickedAd.magicTableId == ai.myMagicData.magicTableId) {
						ClearGradeUpSlot(-1, true);
					}
					else {
						ClearGradeUpSlot(1, false);
					}
					break;
				case 3:  // Sell
					if (ai.myMagicData.itemId == 690) {
						LobbyManager.Instance.PopupMessage(Localization.Get("@AlertCannotExtractOrSell"), 45);
						return;
					}
					if (!ai.Check) {
						// When every mat slot is full, the click is ignored and the row stays
						// unchecked.
						if (_matPointer >= artifactWindow.sellArtifactWindow.sellMatObjs.Length) {
							return;
						}
						ai.Check = true;
						InsertInMatList(ai);
					}
					else {
						ai.Check = false;
						RemoveInMatList(ai);
					}
					// RemoveInMatList keeps the filled slots packed from index 0, so slot 0 being
					// active means at least one item is selected and selling is allowed.
					if (!artifactWindow.sellArtifactWindow.sellMatObjs[0].activeSelf) {
						artifactWindow.sellArtifactWindow.sellButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = false;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[0].color = Color.grey;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[1].color = Color.grey;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[2].color = Color.grey;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[3].color = Color.grey;
					}
					else {
						artifactWindow.sellArtifactWindow.sellButtonWidgets[0].transform.parent.GetComponent<BoxCollider>().enabled = true;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[0].color = Color.white;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[1].color = Color.white;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[2].color = Color.white;
						artifactWindow.sellArtifactWindow.sellButtonWidgets[3].color = new Color32(246, 246, 222, 255);
					}
					break;
				default:
					break;
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("stage = " + _stage + ", " + ai + ", " + e);
		}
	}

	/// <summary>
	/// Copies the row's sprites, level and data into the mat slot at _matPointer, shows it, moves
	/// the pointer forward and registers the row with the sell window. Callers check first that a
	/// free slot exists.
	/// </summary>
	private void InsertInMatList(ArtifactItem ai) {
		GameObject matGo = artifactWindow.sellArtifactWindow.sellMatObjs[_matPointer];
		ArtifactItem sellAi = matGo.GetComponent<ArtifactItem>();
		sellAi.iconSprite.atlas = ai.iconSprite.atlas;
		sellAi.iconSprite.spriteName = ai.iconSprite.spriteName;
		sellAi.iconSprite.MakePixelPerfect();
		sellAi.bg.atlas = ai.bg.atlas;
		sellAi.bg.spriteName = ai.bg.spriteName;
		sellAi.bg.MakePixelPerfect();
		sellAi.bg_Icon.atlas = ai.bg_Icon.atlas;
		sellAi.bg_Icon.spriteName = ai.bg_Icon.spriteName;
		sellAi.gradeSprite.spriteName = ai.gradeSprite.spriteName;
		sellAi.iconSprite.transform.localScale = Vector3.one * 0.75f;
		sellAi.bg.transform.localScale = Vector3.one * 0.75f;
		sellAi.levelLabel.text = ai.levelLabel.text;
		sellAi.myMagicData = ai.myMagicData;
		sellAi.tempPId = sellAi.myMagicData.magicTableId;
		Debug.Log(sellAi.myMagicData.itemId + " " + sellAi.transform.localPosition);
		matGo.SetActive(true);
		_matPointer++;
		artifactWindow.sellArtifactWindow.Add(ai);
	}

	/// <summary>
	/// Finds the mat slot holding the same magicTableId and shifts each later active slot one place
	/// left, so filled slots stay contiguous. It then lowers the pointer and empties and hides the
	/// last filled slot. For example, with A, B and C selected, removing A moves B to 0 and C to 1,
	/// and hides slot 2.
	/// </summary>
	private void RemoveInMatList(ArtifactItem ai)
	{
		GameObject[] matObjs = artifactWindow.sellArtifactWindow.sellMatObjs;
		for (int i = 0; i < matObjs.Length; ++i) {
			ArtifactItem sellAi = matObjs[i].GetComponent<ArtifactItem>();
			if (sellAi.myMagicData.magicTableId == ai.myMagicData.magicTableId) {
				if (i != matObjs.Length - 1) {
					for (int j = i; j < matObjs.Length - 1; ++j) {
						if (!matObjs[j + 1].activeSelf) {
							break;
						}
						GameObject currMatObj = matObjs[j];
						ArtifactItem currAi = currMatObj.GetComponent<ArtifactItem>();
						ArtifactItem nextAi = matObjs[j + 1].GetComponent<ArtifactItem>();
						currAi.iconSprite.atlas = nextAi.iconSprite.atlas;
						currAi.iconSprite.spriteName = nextAi.iconSprite.spriteName;
						currAi.iconSprite.MakePixelPerfect();
						currAi.bg.atlas = nextAi.bg.atlas;
						currAi.bg.spriteName = nextAi.bg.spriteName;
						currAi.bg.MakePixelPerfect();
						currAi.bg_Icon.atlas = nextAi.bg_Icon.atlas;
						currAi.bg_Icon.spriteName = nextAi.bg_Icon.spriteName;
						currAi.gradeSprite.spriteName = nextAi.gradeSprite.spriteName;
						currAi.iconSprite.transform.localScale = Vector3.one * 0.75f;
						currAi.bg.transform.localScale = Vector3.one * 0.75f;
						currAi.levelLabel.text = nextAi.levelLabel.text;
						currAi.myMagicData = nextAi.myMagicData;
						currAi.tempPId = currAi.myMagicData.magicTableId;
					}
				}
				_matPointer--;
				artifactWindow.sellArtifactWindow.Del(ai);
				matObjs[_matPointer].GetComponent<ArtifactItem>().myMagicData = null;
				matObjs[_matPointer].GetComponent<ArtifactItem>().tempPId = -1;
				matObjs[_matPointer].SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Returns 0 to 2. Stage 1 counts the level-up array; every other stage counts the grade-up
	/// array.
	/// </summary>
	private int GetCurSlotCount() {
		if (_stage == 1) {
			int one = 0;
			if (_levelUpMats[0] != null) {
				one++;
			}
			
			int two = 0;
			if (_levelUpMats[1] != null) {
				two++;
			}
			return one + two;
		}
		else {
			int one = 0;
			if (_gradeUpMats[0] != null) {
				one++;
			}
			
			int two = 0;
			if (_gradeUpMats[1] != null) {
				two++;
			}
			return one + two;
		}
	}
	
	/// <summary>
	/// Handles taps on the equip slots. While an item waits for a slot (left prompt), a tap equips
	/// it there; while the right prompt is up, the tap cancels it. Otherwise, an empty slot in the
	/// inventory starts the slot-first flow and places the right prompt's icon over that slot, and
	/// a filled slot acts like a click on its item's row.
	/// </summary>
	public void ClickedLinkArtifact (int idx, ArtifactItem ai) {
		if (_stage == 0 && _isPlzChoiceArtifact) {
			_isPlzChoiceArtifact = false;
			_plzChoiceArtifactLeft.SetActive(false);
			
			artifactWindow.sortDropDown.SetActive(true);
			if (_plzChoiceArtifactRight.activeSelf) {
				_plzChoiceArtifactRight.SetActive(false);
			}
			else {
				EquipArtifact(idx);
			}
		}
		else {
			if (ai.myMagicData == null) {
				if (_stage != 0) {
					return;
				}
				clickedAd = null;
				_isPlzChoiceArtifact = true;
				_plzChoiceArtifactRight.SetActive(true);
				artifactWindow.sortDropDown.SetActive(false);
				_plzChoiceArtifactRight.GetComponent<ArtifactItem>().iconSprite.transform.position = ai.transform.position;
				_tempIdx = idx;
			}
			else {
				ArtifactItem findAi = FindAi(ai.myMagicData);
				if (findAi != null) {
					ClickedArtifact(findAi);
				}
				else {
					tempAi.myMagicData = ai.myMagicData;
					tempAi.Check = true;
					ClickedArtifact(tempAi);
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing when no item is chosen. When a veto hook is set, it equips only if the hook
	/// agrees.
	/// </summary>
	void EquipArtifact (int idx) {
		if (clickedAd == null) {
			return;
		}
		
		if (equipAction != null) {
			bool isOk = false;
			equipAction(ref isOk, idx);
			if (isOk == false) {
				return;
			}
		}
		
		UpdateEquipSlot(idx, clickedAd);
	}

	/// <summary>
	/// Equip button of the inform window, used only in the inventory. If a slot was already chosen,
	/// it equips into the saved _tempIdx. Otherwise it shows the left prompt and waits for a slot
	/// tap in ClickedLinkArtifact. The inform window closes in every stage.
	/// </summary>
	public void TryEquipArtifact() {
		switch (_stage) {
		case 0:
			if (_isPlzChoiceArtifact) {
				_isPlzChoiceArtifact = false;
				_plzChoiceArtifactRight.SetActive(false);
				artifactWindow.sortDropDown.SetActive(true);
				EquipArtifact(_tempIdx);
			}
			else {
				_isPlzChoiceArtifact = true;
				_plzChoiceArtifactLeft.SetActive(true);
				artifactWindow.sortDropDown.SetActive(false);
			}
		break;
		default:
			break;
		}
		artifactInformWindow.SetActive(false);
	}

	/// <summary>
	/// Leaves the item-first flow; only the left prompt is hidden.
	/// </summary>
	public void CancelEquipArtifcat() {
		_isPlzChoiceArtifact = false;
		_plzChoiceArtifactLeft.SetActive(false);
		artifactWindow.sortDropDown.SetActive(true);
	}
	
	/// <summary>
	/// Without an index, it finds the visible slot whose item has the same magicTableId as
	/// clickedAd and returns if there is none. The slot is emptied through UpdateEquipSlot with an
	/// empty callback.
	/// </summary>
	public void ClearArtifact(int selIdx = -1) {
		if (selIdx < 0) {
			ArtifactItem[] ais = artifactWindow.selectArtifactItems;
			for (int i = 0; i < ais.Length; ++i) {
				if (ais[i].myMagicData != null && ais[i].myMagicData.magicTableId == clickedAd.magicTableId) {
					selIdx = i;
					break;
				}
			}
			if (selIdx < 0) {
				return;
			}
		}
		UpdateEquipSlot(selIdx, null, () => {
			});
		artifactInformWindow.SetActive(false);
	}
	
	/// <summary>
	/// With isAll, it empties both slots, unchecks their rows in the current stage's grid, hides
	/// the stars and forgets clickedAd; otherwise it empties only slot idx. It then refreshes hints
	/// and the button and resets the cost to 0, which replaces any cost just shown.
	/// </summary>
	public void ClearLevelUpSlot(int idx, bool isAll) {
		if (isAll) {
			for (int i = 0; i < _levelUpMats.Length; ++i) {
				ArtifactItem ai = artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[i];
				var findAi = FindAi(ai.myMagicData);
				if (findAi != null) {
					findAi.Check = false;
				}
				ai.levelLabel.text = string.Empty;
				ai.myMagicData = null;
				ai.iconSprite.spriteName = "none";

				// Slot 0 shows a background and slot 1 shows a grade sprite, so each slot resets
				// only its own sprite.
				if (i == 0) {
					ai.bg.spriteName = "none";
				}
				else {
					ai.gradeSprite.spriteName = "none";
				}
				
				_levelUpMats[i] = null;
			}
			foreach (var go in artifactWindow.levelUpArtifactWindow.showArtifactItem.grades) {
				go.SetActive(false);
			}
			clickedAd = null;
		}
		else {
			ArtifactItem ai = artifactWindow.levelUpArtifactWindow.levelUpArtifactItems[idx];
			if (ai.myMagicData != null) {
				var findAi = FindAi(ai.myMagicData);
				if (findAi != null) {
					findAi.Check = false;
				}
				ai.levelLabel.text = string.Empty;
				ai.myMagicData = null;
				ai.iconSprite.spriteName = "none";
				if (idx == 0) {
					ai.bg.spriteName = "none";
				}
				else {
					ai.gradeSprite.spriteName = "none";
				}
			}
			_levelUpMats[idx] = null;
		}
		UpdateLevelUpSlot();
		artifactWindow.levelUpArtifactWindow.ShowCost(0);
	}
	
	/// <summary>
	/// Grade-up version of ClearLevelUpSlot; here only slot 1 carries a level label to reset.
	/// </summary>
	private void ClearGradeUpSlot(int idx, bool isAll) {
		if (isAll) {
			for (int i = 0; i < _gradeUpMats.Length; ++i) {
				ArtifactItem ai = artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[i];
				var findAi = FindAi(ai.myMagicData);
				if (findAi != null) {
					findAi.Check = false;
				}
				ai.myMagicData = null;
				ai.iconSprite.spriteName = "none";
				if (i == 0) {
					ai.bg.spriteName = "none";
				}
				else {
					ai.levelLabel.text = string.Empty;
					ai.gradeSprite.spriteName = "none";
				}
				
				_gradeUpMats[i] = null;
			}
			foreach (var go in artifactWindow.gradeUpArtifactWindow.showArtifactItem.grades) {
				go.SetActive(false);
			}
			clickedAd = null;
		}
		else {
			ArtifactItem ai = artifactWindow.gradeUpArtifactWindow.gradeUpArtifactItems[idx];
			if (ai.myMagicData != null) {
				var findAi = FindAi(ai.myMagicData);
				if (findAi != null) {
					findAi.Check = false;
				}
				ai.myMagicData = null;
				ai.iconSprite.spriteName = "none";
				if (idx == 0) {
					ai.bg.spriteName = "none";
				}
				else {
					ai.levelLabel.text = string.Empty;
					ai.gradeSprite.spriteName = "none";
				}
			}
			_gradeUpMats[idx] = null;
		}
		UpdateGradeUpSlot();
		artifactWindow.gradeUpArtifactWindow.ShowCost(0);
	}
	
	/// <summary>
	/// The stage is set before the slots are cleared, so FindAi unchecks rows in the level-up grid.
	/// </summary>
	public void ShowLevelUpArtifactWindow() {
		_stage = 1;
		clickedAd = null;
		artifactWindow.levelUpArtifactWindow.ShowLevelUpWindow();
		ClearLevelUpSlot(-1, true);
	}
	/// <summary>
	/// The stage is set first for the same reason, so rows are looked up in the grade-up grid.
	/// </summary>
	public void ShowGradeUpArtifactWindow() {
		_stage = 2;
		clickedAd = null;
		artifactWindow.gradeUpArtifactWindow.gameObject.SetActive(true);
		ClearGradeUpSlot(-1, true);
	}
	/// <summary>
	/// Enters sell or extraction mode and hides the equip slot panel while it is open.
	/// </summary>
	public void ShowSellArtifactWindow(bool isExtraction) {
		_stage = 3;
		artifactWindow.sellArtifactWindow.ShowSellArtifactWindow(isExtraction);
		artifactWindow.selectArtifactWindowObj.SetActive(false);
	}
	
	/// <summary>
	/// Sets the stage back to 0 before clearing, so FindAi looks in the inventory grid. It then
	/// redraws the equip slots and rebinds every row.
	/// </summary>
	public void ShutDownLevelUpArtifactWindow() {
		_stage = 0;
		ClearLevelUpSlot(-1, true);
		UpdateEquipSlot();
		artifactWindow.udp2.Init(PlayerData.Instance.magicDatas.Count, new UIDraggablePanel2.ChangeIndexDelegate(UpdateAi), true);
		artifactWindow.levelUpArtifactWindow.ShutDownLevelUpWindow();
	}
	/// <summary>
	/// Same sequence as the level-up shutdown, for the grade-up window.
	/// </summary>
	public void ShutDownGradeUpArtifactWindow() {
		_stage = 0;
		ClearGradeUpSlot(-1, true);
		UpdateEquipSlot();
		artifactWindow.udp2.Init(PlayerData.Instance.magicDatas.Count, new UIDraggablePanel2.ChangeIndexDelegate(UpdateAi), true);
		artifactWindow.gradeUpArtifactWindow.gameObject.SetActive(false);
	}

	/// <summary>
	/// The sell window clears its own selection. Here the stage is reset, the chosen item is
	/// forgotten, every row is rebound and the equip panel is shown again.
	/// </summary>
	public void ShutDownSellArtifactWindow() {
		artifactWindow.sellArtifactWindow.ShutDownWindow();
		_stage = 0;
		clickedAd = null;
		artifactWindow.udp2.Init(PlayerData.Instance.magicDatas.Count, new UIDraggablePanel2.ChangeIndexDelegate(UpdateAi), true);
		artifactWindow.selectArtifactWindowObj.SetActive(true);
	}

	public void ExitArtifactInformWindow()
	{
		artifactInformWindow.SetActive(false);
	}
	
	
	/// <summary>
	/// Read-only view of the current stage for other lobby code.
	/// </summary>
	public int CurStage
	{
		get
		{
			return _stage;
		}
	}

	public static ArtifactLobby Instance
	{
		get
		{
			return _instance;
		}
	}
}
