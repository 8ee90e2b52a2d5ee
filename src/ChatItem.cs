/*
 * A pooled chat row with an icon sprite and a text label, filled in and positioned by
 * ChatWin_Child_Big.
 */
using UnityEngine;


public class ChatItem : MonoBehaviour
{
	// *.prefab
	public UISprite iconSprite;
	public UILabel chatLabel;



	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< local functions >>>
	void OnDestroy()
	{
		// 파괴링크
		DestroyLink.Play(this);
	}
	#endregion <<< local functions >>>
}
