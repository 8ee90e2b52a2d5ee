/*
 * Banner entry for one special dungeon. Show colors its widgets white, enables the enter collider
 * and hands the time table to the banner. ShowShutDown grays the widgets, disables entry and
 * clears the banner sprite and timer text.
 */
using UnityEngine;

public class SpecialDungeonItem : MonoBehaviour
{
    public Collider enterCollider;
    public UIWidget[] widgets;
    public DescendBannerItem bannerItem;
        
    void OnDestroy()
    {
        DestroyLink.Play(this);    
    }

    public void Show(DescendTimeTable dtt)
    {
        foreach(UIWidget widget in widgets)
            widget.color = Color.white;
        enterCollider.enabled = true;
        bannerItem.bannerSprite.gameObject.SetActive(true);
        
        bannerItem.ShowDescend(dtt);        
    }
    
    public void ShowShutDown()
    {
        foreach(UIWidget widget in widgets)
            widget.color = Color.gray;
        enterCollider.enabled = false;
        bannerItem.bannerSprite.gameObject.SetActive(false);
        bannerItem.timerLabel.text = string.Empty;
    }
}
