/*
 * Shows one player's rank and tier badges and name in the PvP lobby, all hidden until Set supplies
 * a level and a name. Sprite names are built as "level" plus the rank and "tier" plus the tier
 * that PlayerData derives from the level.
 */
using UnityEngine;

public class PvpUserInformItem : MonoBehaviour
{
	
	public MySprite rankSprite;
	public MySprite tierSprite;
	
	public MyDynamicStringSprite nameLabel;

	void Awake()
	{
		rankSprite.gameObject.SetActive(false);
		tierSprite.gameObject.SetActive(false);
		nameLabel.gameObject.SetActive(false);
	}
	
	public void Set(int level, string userName)
	{
		rankSprite.gameObject.SetActive(true);
		tierSprite.gameObject.SetActive(true);
		nameLabel.gameObject.SetActive(true);
		
		int rank = PlayerData.Instance.GetLevelRank(level);
		int tier = PlayerData.Instance.GetLevelTier(level);
		rankSprite.spriteName = "level" + rank;
		// Refresh is called after each name change so that the sprite shows the new image.
		rankSprite.Refresh();
		
		tierSprite.spriteName = "tier" + tier;
		tierSprite.Refresh();
	
		nameLabel.Text = userName;
	}
	
}
