/*
 * Holds the widgets of a card shown in the shop's buy animation. Each time the card is enabled,
 * every FollowTargetDepth under it is pointed at the buy-animation window's UIPanel.
 */
using UnityEngine;

public class ShopCard : MonoBehaviour
{
    public UISprite    cardBackSprite;
    public UISprite    cardBackJewelSprite;
    public UISprite    objSprite;
    public LobbyCharacSprite lobbyCharacSprite;
    
    public Transform[] grades;
    public UISprite bgSprite;
    public UILabel nameLabel;

    public TweenColor cardLightTweenColor;
    
    public GameObject goodAniObj;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }
    
    private void OnEnable()
    {
        var components = GetComponentsInChildren<FollowTargetDepth>();
        foreach (var component in components)
        {
            component.rendererTargetPanel = ShopLobby.Instance.shopWindow.buyAnimationWindow.GetComponent<UIPanel>();
        }
    }
}
