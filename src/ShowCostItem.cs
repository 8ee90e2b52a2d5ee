/*
 * Shows a price tag: it picks a currency icon, prints the formatted price and sizes the background
 * to fit. A price of zero or less hides the tag.
 */
using UnityEngine;


public class ShowCostItem : MonoBehaviour
{
	// *.prefab
    public UISprite bgSprite;
    public UISprite resourceIcon;
    public UILabel priceLabel;



    public void ShowCost(RewardType priceType, int price)
    {
        if (price <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        switch (priceType)
        {
            case RewardType.gold:
                // Every case uses the common atlas; only the sprite name changes.
                resourceIcon.atlas = LobbyManager.Instance.commonAtlas;
                resourceIcon.spriteName = "gold";
                break;
            case RewardType.jewel:
				resourceIcon.atlas = LobbyManager.Instance.commonAtlas;
				resourceIcon.spriteName = "jewel";
				break;
			case RewardType.heart:
				resourceIcon.atlas = LobbyManager.Instance.commonAtlas;
				resourceIcon.spriteName = "heart";
				break;
			default:
                resourceIcon.atlas = LobbyManager.Instance.commonAtlas;
				// Any type other than gold, jewel or heart shows the "won" icon.
				resourceIcon.spriteName = "won";
                break;
        }

		resourceIcon.MakePixelPerfect ();		// x2

		priceLabel.text = LobbyManager.Instance.Number2DotNumberStr(price);
        // The object is shown after the text is set, and the label width is read after that.
        gameObject.SetActive(true);

        float priceLen = priceLabel.localSize.x;
		// Layout example: a price 80 wide with an icon 40 wide puts the icon at x = -90 and makes
		// the background 170 wide. The background keeps its height.
		resourceIcon.transform.localPosition = Vector3.left * (priceLen + 10);
        bgSprite.localSize = new Vector2(priceLen + resourceIcon.localSize.x + 50, bgSprite.localSize.y);
	}



	/***********************************************************************************************
	 * ext
	 ***********************************************************************************************/
	#region <<< ext functions >>>
	public void ShutDown()
    {
        gameObject.SetActive(false);
    }
    #endregion <<< ext functions >>>
}
