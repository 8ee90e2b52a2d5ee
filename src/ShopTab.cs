/*
 * Shop category tab that shows a name and forwards toggle clicks, with index, background and
 * label, to the onClick delegate set by the shop window; with no delegate the click is ignored.
 */
using UnityEngine;

public class ShopTab : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;
    public OnClickShopTab   onClick;

    public int index;


    public delegate void OnClickShopTab(bool isOn, int idx, UISprite bg, UILabel label);

    public void SetTabText(string text)
    {
        nameLabel.text = text;
    }

    public void OnClickTab(bool isOn, int idx, UISprite bg, UILabel label)
    {
        if (onClick == null)
            return;

        onClick(isOn, idx, bg, label);
    }

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
