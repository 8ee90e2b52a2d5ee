// Stand-in for NGUI's UIPopupList: a drop-down list; keeps the chosen value and the atlas and
// sprite names its list is drawn with.
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	// Held as an Object so that an atlas nobody set stays null (UIPopupListAtlasSetter loads it
	// when it finds none); it is still copied with the list.
	[SerializeField] Object mAtlas;
	public string backgroundSprite = "";
	public string highlightSprite = "";
	[SerializeField] string mSelectedItem = "";

	public UIAtlas atlas
	{
		get { return mAtlas as UIAtlas; }
		set { mAtlas = value; }
	}

	public string value
	{
		get { return mSelectedItem; }
		set { mSelectedItem = value; }
	}
}
