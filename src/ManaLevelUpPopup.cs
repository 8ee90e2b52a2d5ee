/*
 * Shows a popup with the new mana level and its localized description, then activates it.
 */
using UnityEngine;

public class ManaLevelUpPopup : MonoBehaviour 
{
	public UILabel informLabel;
	public UILabel nameLabel;
	
	public void ShowPopup(int level)
	{
		nameLabel.text = Localization.Get("@Level") + " " + level;
		informLabel.text = string.Format(Localization.Get("@ManaLevelUpDesc"), nameLabel.text);
		gameObject.SetActive(true);
	}
}
