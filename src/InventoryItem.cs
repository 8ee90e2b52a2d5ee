/*
 * Shows one inventory slot's icon and count, and sends clicks to the goddess present window or the
 * main inventory window depending on the lobby state. The Check setter adds or returns a cover
 * object from InventoryDataManager's pool.
 */
using UnityEngine;

public class InventoryItem : cUIScrollListBase
{
	public UISprite itemSprite;
	public UILabel itemCountLabel;

	public InventoryItemData invenItemData;
	public bool isMat = false;
	GameObject _coverObj;

	void OnDestroy()
	{
		base.OnDestroy ();
		DestroyLink.Play (this);
	}

	public void OnClick()
	{
		int state = LobbyManager.Instance.StageState;
		switch(state)
		{
		// In this state, material slots go to the material handler and the rest to the inventory
		// handler.
		case 14: // goddess
			if(isMat)
			{
				GoddessLobby.Instance.goddessWindow.goddessInformWindow.goddessPresentWindow.OnClickedItemInMatList(this);
			}
			else
			{
				GoddessLobby.Instance.goddessWindow.goddessInformWindow.goddessPresentWindow.OnClickedItemInInventory(this);
			}
			break;
		default: // main
			LobbyManager.Instance.scene_Main.inventoryWindow.Click(invenItemData);
			break;
		}
	}
	
	public void UpdateItem( InventoryItemData iid )
	{
		invenItemData = iid;
		
		itemSprite.atlas = LobbyManager.Instance.inventoryAtlas;
		itemSprite.spriteName = iid.itemId.ToString();
		
		if(itemCountLabel != null)
		{
			// Material slots with a show count of zero show no count text.
			if(isMat == true && iid.showCount == 0)
			{
				itemCountLabel.text = string.Empty;
			}
			else
			{
			itemCountLabel.text = "x"+iid.showCount;
			}
		}
	}

	public bool Check{
		set{
			if(value == true){
				// Setting true twice keeps the first cover, and setting false without a cover does
				// nothing, so each cover is popped and pushed exactly once.
				if(_coverObj!=  null) return;
				_coverObj = Singleton< InventoryDataManager>.Instance.PopCoverObj();
				_coverObj.transform.parent = this.transform;
				_coverObj.transform.localScale = Vector3.one;
				_coverObj.transform.localPosition = Vector3.zero;
			}else{
				if(_coverObj == null) return;
				Singleton<InventoryDataManager>.Instance.PushCoverObj(_coverObj);
				_coverObj = null;
			}
		}
	}
}
