/*
 * Switches a lobby button between usable and disabled: Enable toggles its collider and text node
 * together and tints its image white or gray.
 */
using UnityEngine;

public class LobbyButton : MonoBehaviour
{
    [SerializeField]
    private GameObject textNode;
    [SerializeField]
    private UISprite image;
    [SerializeField]
    private BoxCollider col;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    public void Enable(bool isEnable)
    {
        this.col.enabled = isEnable;
        this.textNode.SetActive(isEnable);
        this.image.color = isEnable ? Color.white : Color.gray;
    }
}
