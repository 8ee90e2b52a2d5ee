/*
 * Shows a tooltip while a boss skill icon is held down. Pressing fills the lobby's shared
 * RewardInformItem with this icon's skillName and skillInform and raises it above the icon.
 * Releasing hides it again. The cached Transform and GameObject properties are looked up once, on
 * first read.
 */
using UnityEngine;

public class AbyssBossSkill : MonoBehaviour {
    public UISprite icon;
    public string skillName;
    public string skillInform;

    Transform cachedTr;
    public Transform CachedTr { get { if (cachedTr == null) { cachedTr = transform; } return cachedTr; } }
    GameObject cachedGO;
    public GameObject CachedGO { get { if (cachedGO == null) { cachedGO = gameObject; } return cachedGO; } }

    public void OnPress() {
        RewardInformItem rii = LobbyManager.Instance.rewardInformItem;
        // This reads the cachedTr field rather than CachedTr, so CachedTr must have been read at
        // least once before a press. The icon setup in AbyssWindow does this when it creates the
        // icons.
        rii.transform.position = cachedTr.position;
        Vector3 v = rii.informLabel.transform.localPosition;
        v.y = -100f;
        rii.informLabel.transform.localPosition = v;
        rii.HideGage();
        rii.nameLabel.text = skillName;
        rii.informLabel.text = skillInform;
        // The background height grows with the text: an info label 60 high gives a background 500
        // by 190.
        rii.bgSprite.localSize = new Vector2(500, 130 + rii.informLabel.localSize.y);
        rii.bgSprite.transform.localPosition = Vector3.zero;
        rii.transform.localPosition += Vector3.up * (rii.bgSprite.localSize.y + 70 + 2000);
        rii.gameObject.SetActive(true);
    }

    public void OnRelease() {
        LobbyManager.Instance.rewardInformItem.gameObject.SetActive(false);
    }
}
