/*
 * Holds an inspector-assigned array of UI sprites; OnEnable leaves them untouched.
 */
using UnityEngine;

public class SetBrightUISprite : MonoBehaviour {

	#region PublicMembers
	public UISprite[] targetSprites;
	#endregion


	void OnEnable() {
	}
}
