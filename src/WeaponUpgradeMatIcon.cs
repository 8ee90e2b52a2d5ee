/*
 * Shows one required upgrade material and tracks whether an owned weapon has been assigned to it.
 * InitMatType picks by id: below 500 a weapon icon with grade sprite, greyed until assigned; above
 * 100000 an inventory item with its required count, white only when enough is owned; every other
 * id becomes the empty slot. SetAddMatType and SetNoneAddMatType pair up around weaponIdx, where
 * -1 means nothing is assigned, and removal returns the assigned index so the caller can release
 * it.
 */
using UnityEngine;

public class WeaponUpgradeMatIcon : cUIScrollListBase
{
	public int weaponId;
	public int weaponIdx = -1;
	public UISprite gradeSprite;
	public UISprite icon;
	public UISprite background;
	public UILabel levelLabel;
	
	private void OnDestroy()
	{
		base.OnDestroy();

		DestroyLink.Play(this);
	}
	
	public void SetNoneType()
	{
		// The empty slot uses id 499 for the atlas, a "none" icon and a background sprite named by
		// that id.
		weaponId = 499;
		weaponIdx = -1;
		gradeSprite.spriteName = "none";
		UISprite weaponSprite = icon;
		// Both sprites are set in atlas callbacks, which may run after this method returns.
		GameManager.Instance.GetWeaponAtlas(weaponId, atlas => {
			weaponSprite.atlas = atlas;
			weaponSprite.spriteName = "none";
		});
		
		GameManager.Instance.GetWeaponAtlas(weaponId, atlas => {
			background.atlas = atlas;
			background.spriteName = weaponId.ToString();
		});
		gradeSprite.color = Color.white;
		
		icon.color = Color.white;
		background.color = Color.white;
		levelLabel.color = Color.white;
	
		levelLabel.text = string.Empty;
	}
	
	public void InitMatType(int weaponId, int count = 1)
	{
		this.weaponId = weaponId;
		if(weaponId < 500)
		{
			weaponIdx = -1;
			UISprite weaponSprite = icon;
			GameManager.Instance.GetWeaponAtlas(weaponId, atlas => {
				weaponSprite.atlas = atlas;
				weaponSprite.spriteName = weaponId.ToString();
				weaponSprite.MakePixelPerfect();
				// Weapon icons are drawn at 65% of their pixel-perfect size.
				weaponSprite.localSize *= 0.65f;
			});

			int grade = WeaponDataManager.Instance.GetWeaponGrade(weaponId);
			gradeSprite.spriteName = "grade"+grade;
			gradeSprite.gameObject.SetActive(true);
			gradeSprite.MakePixelPerfect();
			gradeSprite.color = Color.gray;
			icon.color = Color.gray;
			background.color = Color.gray;
			levelLabel.color = Color.gray;
			levelLabel.text = string.Empty;
		}
		else if(weaponId > 100000)
		{
			weaponIdx = -1;
			UISprite iconSprite = icon;
			iconSprite.atlas = LobbyManager.Instance.inventoryAtlas;
			iconSprite.spriteName = weaponId.ToString();
			iconSprite.MakePixelPerfect();
			iconSprite.localSize *= 1f;
			gradeSprite.gameObject.SetActive(false);
			
			levelLabel.text = " x " + count;

			bool isOwned = false;

			for(int i = 0; i < PlayerData.Instance.invenItemDatas.Count; i++) {
				InventoryItemData iid = PlayerData.Instance.invenItemDatas[i];

				if(iid.itemId == weaponId) {
					// Only the first stack with this id is checked; owned means its count is at
					// least the required count.
					isOwned = iid.ItemCount >= count;
					break;
				}
			}

			gradeSprite.color = isOwned ? Color.white : Color.gray;
			icon.color = isOwned ? Color.white : Color.gray;
			background.color = isOwned ? Color.white : Color.gray;
			levelLabel.color = isOwned ? Color.white : Color.gray;
		}
		else
		{
			SetNoneType();
		}
	}
	
	/// <summary>
	/// Returns -1 when the id differs or nothing is assigned; otherwise greys the slot, clears it
	/// and returns the index that was held.
	/// </summary>
	public int SetNoneAddMatType(int weaponId)
	{
		if(this.weaponId != weaponId)
			return -1;
		
		if(weaponIdx == -1)
			return -1;
		
		gradeSprite.color = Color.gray;
		icon.color = Color.gray;
		background.color = Color.gray;
		levelLabel.color = Color.gray;
		
		int preWeaponIdx = weaponIdx;
		weaponIdx = -1;
		
		return preWeaponIdx;
	}
	
	
	/// <summary>
	/// Fails when the slot already holds a weapon or the id differs, so each slot takes one weapon.
	/// </summary>
	public bool SetAddMatType(int weaponId, int weaponIdx)
	{
		if(this.weaponIdx != -1)
			return false;
		if(this.weaponId != weaponId)
			return false;
		
		this.weaponIdx = weaponIdx;
		
		gradeSprite.color = Color.white;
		icon.color = Color.white;
		background.color = Color.white;
		levelLabel.color = Color.white;
		
		return true;
	}
	
	public void OnPressItem(int weaponIdx)
	{
		
	}
	
	public void OnRealeaseItem(int weaponIdx)
	{
	
	}
}
