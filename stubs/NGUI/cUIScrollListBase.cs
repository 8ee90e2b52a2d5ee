// Stand-in for the game's NGUI list extension (cUIScrollListBase): the base of the scripts on
// UIDraggablePanel2 rows. ListItem is the row this object is shown in, set by the list.
using UnityEngine;

public class cUIScrollListBase : MonoBehaviour
{
	public UIListItem ListItem;

	/// <summary>Called by the subclasses' OnDestroy: lets go of the row.</summary>
	public void OnDestroy()
	{
		if (ListItem != null && ListItem.Target == gameObject) ListItem.Target = null;
		ListItem = null;
	}
}
