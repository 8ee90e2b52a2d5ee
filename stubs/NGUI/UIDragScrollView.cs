// Stand-in for NGUI's UIDragScrollView: passes presses on a list item to the scroll view around
// it. No dragging exists in this stand-in, so a press has nothing to move.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public void OnPress(bool isPressed) { }
}
