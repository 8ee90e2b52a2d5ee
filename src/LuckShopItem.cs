/*
 * A shop entry for one character id. Show sets the id and value, draws the icon and activates the
 * entry. Pressing fills PlayManager's shared info panel with the name and shop text, and releasing
 * hides that panel.
 */
using UnityEngine;

public class LuckShopItem : MonoBehaviour
{
	public int id;
	public MySecurityFloat _val;
	public UICharacterSprite iconSprite;

	bool _isTouched;

	public void Show(int id_, MySecurityFloat val)
	{
		id = id_;
		_val = val;

		iconSprite.RemakeSprite(false, id, GameManager.Instance.s_CharacNames[id]);
        gameObject.SetActive(true);
	}

	public void PressItem(GameObject button)
	{
		ShowInform();
	}

	public void ReleaseItem(GameObject button)
	{
		PlayManager.Instance.showSkillInform.gameObject.SetActive(false);
	}

	void ShowInform()
	{
		string headStr = GameManager.Instance.GetCharacName(id);
		string informStr = PlayManager.Instance.GetShopItemInformStr(id);
        PlayManager.Instance.showSkillInform.ShowInform(headStr, informStr);
	}
}
