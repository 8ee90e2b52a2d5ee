/*
 * Confirms equipping a secret item on the focused character. Show stores the slot and fills the
 * prompt with the character's colored name and the item's name. Equip hands both to
 * SecretShopManager.AddUsingItem, Cancel just closes, and both clear the stored slot.
 */
using UnityEngine;

public class SecretItemEquipWindow : MonoBehaviour
{
    public MyDynamicStringSprite informStringSprite;

    SecretItem _secretHavingItem = null;

    public void Equip(GameObject go)
    {
        // With no focused character nothing happens: the window stays open and the slot stays
        // stored.
        if (PlayManager.Instance.focusingCharac == null)
            return;

        // 캐릭터에만 장착 가능
        if (PlayManager.Instance.focusingCharac.id >= 390)
        {
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertOnlyEquipCharac"), null);
            this.gameObject.SetActive(false);
            _secretHavingItem = null;
            return;
        }

        Singleton<SecretShopManager>.Instance.AddUsingItem(PlayManager.Instance.focusingCharac, _secretHavingItem);
        this.gameObject.SetActive(false);
        _secretHavingItem = null;
    }

    public void Cancel(GameObject go)
    {
        this.gameObject.SetActive(false);
        _secretHavingItem = null;
    }

    public void Show(SecretItem secretHavingItem)
    {
		if (PlayManager.Instance.focusingCharac == null)
			return;

        _secretHavingItem = secretHavingItem;

        Character focusCharac = PlayManager.Instance.focusingCharac;
        informStringSprite.Text = string.Format(Localization.Get("@AskEquipItem"),
            GameManager.Instance.GetNGUIColorStyle(GameManager.Instance.GetCharacGradeOneColor(focusCharac.id)),
            GameManager.Instance.GetCharacName(focusCharac.id),
            GameManager.Instance.GetCharacName(secretHavingItem.havingItemInform.id.Value));
        this.gameObject.SetActive(true);
    }
}
