/*
 * A scroll list row holding a result item and its material items.
 */
using UnityEngine;

public class WeaponCCBItem : cUIScrollListBase
{
	public ComposeChartMatItem resultItem;
	public ComposeChartMatItem[] matItems;


	private void OnDestroy()
	{
		base.OnDestroy();
		DestroyLink.Play(this);
	}
}
