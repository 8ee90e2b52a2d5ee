/*
 * Shows the composed rune's icon and a localized message built from the item name and count, then
 * activates the window and plays the lobby success sound.
 */
using UnityEngine;

public class ComposeSuccessWindow : SystemBackBase
{
	public UISprite runeSprite;
	public UILabel informLabel;

	void OnDestroy()
	{
		base.OnDestroy ();
		
		DestroyLink.Play (this);
	}

	public void Show(int runeId, int count)
	{
		runeSprite.atlas = LobbyManager.Instance.inventoryAtlas;
		runeSprite.spriteName = runeId.ToString();

		informLabel.text = string.Format(Localization.Get("@CompleteCompose"), Singleton<InventoryDataManager>.Instance.GetItemName(runeId), count);

		gameObject.SetActive(true);
		
		LobbySoundManager.Instance.PlaySuccessSound();
		
	}
}
