/*
 * Grid entry for one goddess. Clicking opens her information window, and does nothing for an
 * unowned placeholder whose goddessData is null.
 */
using UnityEngine;

public class ShowGoddessItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UISprite goddessSprite;
	public UISprite attributeSprite;

	[HideInInspector]
	public GoddessData goddessData;

	void OnDestroy()
	{
		DestroyLink.Play(this);
	}

	public void OnClick()
	{
		if(goddessData == null)
			return;

		GoddessLobby.Instance.goddessWindow.goddessInformWindow.ShowInformWindow(goddessData);
	}
}
