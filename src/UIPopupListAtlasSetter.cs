/*
 * Each time it is enabled, loads the named atlas from an asset bundle and gives it, with the
 * background and highlight sprite names, to the sibling UIPopupList.
 */
using UnityEngine;
using AssetBundles;

public class UIPopupListAtlasSetter : MonoBehaviour
{
	[SerializeField]
	private string atlasName;
	[SerializeField]
	private string backgroundName;
	[SerializeField]
	private string highlightName;

	void OnEnable()
	{
		SetResData();
	}

	public void SetResData()
	{
		UIPopupList popupList = GetComponent<UIPopupList>();
		// Skips when there is no popup list or it already has an atlas.
		if (popupList == null || popupList.atlas != null)
			return;

		AssetBundleManager.LoadAsset(atlasName,
			(GameObject prefab) =>
			{
				popupList.atlas = prefab.GetComponent<UIAtlas>();
				popupList.backgroundSprite = backgroundName;
				popupList.highlightSprite = highlightName;
			});

	}
}
