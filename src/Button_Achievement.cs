using UnityEngine;

/// <summary>
/// Holds the achievement button's completion marker, count label and count.
/// </summary>
public class Button_Achievement : MonoBehaviour {
	public GameObject completeObj;
	public UILabel completeCountLabel;

	public int count;

	void OnDestroy () {	DestroyLink.Play(this); }
}
