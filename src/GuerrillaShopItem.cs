/*
 * Displays one guerrilla shop offer at a given index. It shows the offer's icon, a name chosen by
 * item id range with the count appended, and the cost with its resource icon. It also shows an
 * optional discount badge and a sold-out state that turns the collider off.
 */
using UnityEngine;

public class GuerrillaShopItem : MonoBehaviour
{
	int index;
	GuerrillaShopItemData itemData;

	public RewardItem rewardItem;
	public UILabel itemName;
    public UIWidget itemCostNode;
	public UISprite itemResourceImage;
    public UILabel itemCost;

	public UILabel itemDiscountRate;

	public GameObject itemSoldOut;

	public int Index { get { return index; } }
	public GuerrillaShopItemData ItemData { get { return itemData; } }

	BoxCollider bc;

	void OnDestroy()
	{
		DestroyLink.Play(this);
	}
	
	public void SetData(int index)
	{
		this.index = index;

        itemData = GuerrillaShopManager.GetManager().GetItemDataByIdx(index);

		if(itemData == null)
			return;

		rewardItem.rewardType = itemData.itemId;
		StageInformLobby.Instance.GetRewardsIcon(rewardItem, itemData.itemCount, -1, 144f, false);

		string labelStr = null;
		// The ranges are tested in order, so an id whose last three digits exceed 500 takes the
		// random-name path first. For example, 1501 resolves here, not as a weapon.
		if(itemData.itemId % 1000 > 500)
		{
			labelStr = GetRandomName(itemData.itemId);
		}
		else if(itemData.itemId < 1000)
		{
			labelStr = GameManager.Instance.GetCharacName(itemData.itemId);
		}
		else if(itemData.itemId < 2000)
		{
			// Weapon ids are offset by 1000, so 1003 looks up weapon 3.
			int equipId = itemData.itemId - 1000;
			labelStr = Singleton<WeaponDataManager>.Instance.GetWeaponName(equipId);
		}
		else if(itemData.itemId < 6000)
		{
			labelStr = GameManager.Instance.GetResourceName(itemData.itemId); 
		}
		else if(itemData.itemId < 11000)
		{
			int magicId = itemData.itemId - 10000;
			labelStr = Singleton<MagicDataManager>.Instance.GetMagicName(magicId);
		}
		else if(itemData.itemId >= 100000)
		{
			labelStr = Singleton<InventoryDataManager>.Instance.GetItemName(itemData.itemId);
		}
		else
		{
			labelStr = string.Empty;
		}

		labelStr += " X " + itemData.itemCount;

		itemName.text = labelStr;
		itemResourceImage.spriteName = itemData.resourceType.ToString();
		itemResourceImage.MakePixelPerfect();
		itemResourceImage.transform.localScale = new Vector3(0.7f, 0.7f, 0.0f);
		itemCost.text = itemData.itemCost.ToString();

		// The cost node's width is the icon width times 0.7, plus the cost label width, plus 10.
		// For example, an icon of 40 and a label of 60 give 28 + 60 + 10 = 98.
		float len = itemResourceImage.localSize.x * itemResourceImage.transform.localScale.x
            + itemCost.localSize.x + 10.0f;

		itemCostNode.localSize = new Vector2(len, 2.0f);

		if(itemData.discountRate > 0)
		{
			itemDiscountRate.transform.parent.gameObject.SetActive(true);
			itemDiscountRate.text = string.Format("{0}%", itemData.discountRate);
		}
		else
		{
			itemDiscountRate.transform.parent.gameObject.SetActive(false);
		}

        // The collider is fetched once and cached.
        if(bc == null) { bc = GetComponent<BoxCollider>(); }
		bc.enabled = !itemData.isBuy;
		itemSoldOut.SetActive(itemData.isBuy);
	}

	string GetRandomName(int id)
	{
		if(Localization.Exists("@RandomName" + id))
		{
			return Localization.Get("@RandomName" + id);
		}
		else
		{
			return string.Empty;
		}
	}

	string GetResourceName(int id)
	{
		if(Localization.Exists("@ResourceName" + id))
		{
			return Localization.Get("@ResourceName" + id);
		}
		else
		{
			return string.Empty;
		}
	}
}
