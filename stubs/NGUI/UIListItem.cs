// Stand-in for the game's NGUI list extension (UIListItem): one row of a UIDraggablePanel2 list:
// the row's object (Target), the list index it shows (Index), and the row's weapon or artifact
// icon component when it has one (wii, ai).
using UnityEngine;

public class UIListItem
{
	public GameObject Target;
	public int Index;
	public WeaponIconItem wii;
	public ArtifactItem ai;
}
