/*
 * Draws one cell of the ability screen and handles taps on it. A cell is a locked slot, an empty
 * slot or an ability. UpdateItem stores the id, slot index and slot flag that OnPress, OnMyClick
 * and OnPressInGoddess later read, so it must run before any of them. OnPress explains how a
 * locked slot unlocks. OnMyClick either opens the unlock window or shows the ability's details on
 * AbillityLobby's shared window. ShowInform places LobbyManager's shared RewardInformItem popup
 * above this cell.
 */
using System.Text;
using UnityEngine;

public class AbillityItem : cUIScrollListBase {
	public UISprite borderSprite;
	public UISprite bgSprite;
	public UISprite useSlotSprite;
	public UILabel nameLabel;

	/// <summary>
	/// Ability id shown here; -2 means a locked slot and -1 an empty slot.
	/// </summary>
	public int id;
	/// <summary>
	/// Defaults to -1, which makes OnPress return at once; AbillityWindow passes a real index only
	/// for locked slots.
	/// </summary>
	private int _idx;
	private bool _isSlot;

	/// <summary>
	/// True when this locked slot's index is not in cantUnlockSlots; OnMyClick opens the unlock
	/// window only when it is set.
	/// </summary>
	private bool _isCanBuy;

	void OnDestroy(){
		base.OnDestroy ();
		DestroyLink.Play (this);
	}

	public void UpdateItem(int abillityId, int idx = -1, bool isSlot = false){
		id = abillityId;
		_idx = idx;
		_isSlot = isSlot;

		switch (abillityId) {
		case -2:				// 잠긴 슬롯
			bgSprite.spriteName = "button_Lock";
			bgSprite.MakePixelPerfect ();
			
			_isCanBuy = (PlayerData.Instance.abillityData.cantUnlockSlots.Contains (idx) == false);
			// The key ends in O when the slot can be unlocked and X when it cannot.
			nameLabel.text = Localization.Get ("@AbilityBuy" + (_isCanBuy ? "O" : "X"));
			
			borderSprite.enabled = false;
			useSlotSprite.enabled = false;
			break;
		case -1:		// 빈 슬롯
			bgSprite.spriteName = "button_Empty";
			bgSprite.MakePixelPerfect ();
			nameLabel.text = string.Empty;
			
			borderSprite.enabled = false;
			useSlotSprite.enabled = false;
			break;
		default:										// 능력
			// Each run of five ids shares one background, and id % 5 picks the border: id 12 gives
			// goddess2 and slot_1 (12 % 5 = 2, 2 / 2 = 1). Remainders 0 to 4 map to borders 0, 0,
			// 1, 1, 2.
			bgSprite.spriteName = "goddess" + abillityId / 5;
			bgSprite.MakePixelPerfect ();
			borderSprite.spriteName = "slot_" + ((abillityId % 5) / 2);
			nameLabel.text = AbillityLobby.Instance.GetName (abillityId);
			
			// The badge sprite carries the number of slots the ability takes, e.g. no2.
			useSlotSprite.spriteName = "no" + AbillityLobby.Instance.GetAbillityNeedSlot (abillityId);
			useSlotSprite.MakePixelPerfect();
			
			borderSprite.enabled = true;
			useSlotSprite.enabled = true;
			break;
		}
	}

	public void OnPress(){
		// Only cells given a slot index show unlock help.
		if (_idx < 0) {
			return;
		}

		if (_isSlot) {
			// 슬롯
			UnLockCondition unLockCondition = AbillityLobby.Instance.GetUnLockCondition(_idx);
			StringBuilder unLockInform = new StringBuilder();

			// The NGUI color tag turns the whole text red when the slot is listed as not
			// unlockable.
			if(PlayerData.Instance.abillityData.cantUnlockSlots.Contains (_idx)){
				unLockInform.Append("[ff0000]");
			}

			switch(unLockCondition.unLockType){
			case UnLockType.none:
				unLockInform.Append(Localization.Get("@AbilityUnlockCondition0"));
				break;
			case UnLockType.reachExpRank:
				int reachExp = unLockCondition.value;
				// The stored value is experience, which is turned into a rank and a star tier for
				// the message.
				int reachLv = PlayerData.Instance.GetLevelRank(reachExp);
				int reachStar = PlayerData.Instance.GetLevelTier(reachExp);
				
				unLockInform.Append(string.Format(Localization.Get("@AbilityUnlockCondition1"), LobbyManager.Instance.GetRankName(reachLv), reachStar.ToString()));
				break;
			case UnLockType.reachBestClimbTopRank:
				unLockInform.Append(string.Format(Localization.Get("@AbilityUnlockCondition4"), ClimbTopLobby.Instance.GetRankTitle(unLockCondition.value)));
				break;
			case UnLockType.ownCharac:
				unLockInform.Append(string.Format(Localization.Get("@AbilityUnlockCondition2"), GameManager.Instance.GetCharacName(unLockCondition.value)));
				break;
			case UnLockType.ownGoddess:
				unLockInform.Append(string.Format(Localization.Get("@AbilityUnlockCondition3"), GoddessLobby.Instance.GetGoddessName(unLockCondition.value)));
				break;
			case UnLockType.checkBoughtPackage:
				string packageName;
				// Package value 1 names the event package; 0 and every other value name the Abyss
				// package.
				switch(unLockCondition.value){
				case 0:
					packageName = Localization.Get("@Package_Abyss");
					break;
				case 1:
					packageName = Localization.Get("@Package_EventAbillity");
					break;
				default:
					packageName = Localization.Get("@Package_Abyss");
					break;
				}
				unLockInform.Append(string.Format(Localization.Get("@AbilityUnlockCondition5"), packageName));
				break;
			case UnLockType.clearSpecificStageCount:
				string stageName = StageInformLobby.GetStageName(unLockCondition.value);
				unLockInform.Append(string.Format(Localization.Get("@AbilityUnlockCondition6"), stageName, unLockCondition.value2));
				break;
			case UnLockType.accuSkillPoint:
				unLockInform.Append(string.Format(Localization.Get("@AbilityUnlockCondition7"), unLockCondition.value));
				break;
			}

			// An unlock type not handled above leaves only the optional color tag as the body.
			ShowInform(Localization.Get("@AbilityUnlockCondition"), unLockInform.ToString(), 500f);
		}
	}

	public void OnMyClick(){
		// Non-slot cells with a negative id (empty slots) ignore clicks; locked slots still pass.
		if (_isSlot == false && id < 0) {
			return;
		}

		if (_isSlot) {
			// 슬롯
			if(_isCanBuy){
				AbillityLobby.Instance.abillityWindow.openSlotWindow.ShowWindow(_idx);
			}
		} else {
			// 능력
			AbillityLobby.Instance.abillityWindow.UpdateABInform (id);
		}

		Transform showTapTf = AbillityLobby.Instance.abillityWindow.showTapTf;

		showTapTf.position = transform.position;
		// The marker is switched off and on so that it is re-enabled even when it is already
		// active.
		showTapTf.gameObject.SetActive (false);
		showTapTf.gameObject.SetActive (true);
	}

	public void OnRelease(){
		StageInformLobby.Instance.ReleaseRewardItem ();
	}

	private void ShowInform(string title, string inform, float maxXSize = 500f){
		RewardInformItem rii = LobbyManager.Instance.rewardInformItem;
		rii.transform.position = transform.position;
		// Lifts the popup 2000 units first; it is lifted again below once the background height is
		// known.
		rii.transform.localPosition += Vector3.up * 2000f;

		Vector3 tempVec = rii.informLabel.transform.localPosition;
		tempVec.y = -100f;
		rii.informLabel.transform.localPosition = tempVec;

		rii.HideGage ();
		rii.nameLabel.text = title;
		rii.informLabel.text = inform;

		// Height is 130 plus the text height, so a 200-tall label gives a 500 by 330 background.
		rii.bgSprite.localSize = new Vector2(maxXSize, 130f + rii.informLabel.localSize.y);
		rii.bgSprite.transform.localPosition = Vector3.zero;
		rii.transform.localPosition += Vector3.up * (rii.bgSprite.localSize.y + 70f);

		// Shifts the popup toward the middle by half its width minus 100, which is 150 for the
		// default width of 500.
		if (rii.transform.localPosition.x < 0f) {
			rii.transform.localPosition += Vector3.right * (rii.bgSprite.localSize.x * 0.5f - 100f);
		} else {
			rii.transform.localPosition -= Vector3.right * (rii.bgSprite.localSize.x * 0.5f - 100f);
		}
		// The extra 44 in each dimension is added after placement, so it does not change the
		// offsets above.
		rii.bgSprite.localSize += Vector2.one * 44f;

		rii.gameObject.SetActive(true);
	}

	public void OnPressInGoddess(){
		ShowInform (AbillityLobby.Instance.GetName (id), AbillityLobby.Instance.GetInform (id));
	}
}
