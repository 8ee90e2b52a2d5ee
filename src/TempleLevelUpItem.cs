/*
 * Holds the sprite and labels for one level column; TempleLevelUpWindow fills them.
 */
using UnityEngine;

public class TempleLevelUpItem : MonoBehaviour
{
	public UISprite sprite_Temple;
	public UILabel label_Level;
	public UILabel label_Output;
	public UILabel label_StoreAmount;

	void OnDestroy()
	{
		DestroyLink.Play(this);
	}
}
