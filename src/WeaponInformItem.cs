/*
 * Shows a weapon's icon, grade background, name and a multi-line description. The icon is set
 * inside a GetWeaponAtlas callback, so it can appear after the rest. UpdateInformStr can also be
 * called alone to refresh only the text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class WeaponInformItem : MonoBehaviour
{
	public UICharacterSprite weaponIcon;
	public UICharacterSprite bgIcon;
	public MyDynamicStringSprite weaponName;
	public MyDynamicStringSprite weaponInformSprite;
	public List<string> informStr;

	public void Set(int weaponId, List<string> informStr)
	{		
		GameManager.Instance.GetWeaponAtlas(weaponId, (UIAtlas atlas) => 
		{
			weaponIcon.atlas = atlas;
			weaponIcon.spriteMaterial = atlas.spriteMaterial;
			weaponIcon.RemakeSprite(false, weaponId, weaponId.ToString());	

		});

		bgIcon.RemakeSprite(false, weaponId, "bg_Weapon" + WeaponDataManager.Instance.GetWeaponGrade(weaponId));

		weaponName.Text = WeaponDataManager.Instance.GetWeaponName(weaponId);

		UpdateInformStr(informStr);
	}

	public void UpdateInformStr(List<string> informStr_)
	{
		StringBuilder strBuilder = new StringBuilder();
		// Joins the lines with newlines, then trims the last one. For example, ["a","b"] gives
		// "a\nb", and an empty list gives an empty string.
		for(int i = 0; i < informStr_.Count; ++i)
		{
			strBuilder.Append(informStr_[i]);
			strBuilder.Append("\n");
		}
		if (strBuilder.Length > 0)
		{
			strBuilder = strBuilder.Remove(strBuilder.Length - 1, 1);
		}
		strBuilder = strBuilder.Replace("^[", "[");
		weaponInformSprite.Text = strBuilder.ToString();		
	}
}
