/*
 * Shows a scrolling list of stage records. Each entry's x is a stage id shown by its stage name,
 * and its y is a count placed in a localized times text.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeepStageRecordWindow : MonoBehaviour
{
	public UILabel titleLabel;
	public UIDraggablePanel2 udp2;
	List<IntVector2> _dataList;

	void OnDestroy()
	{
		DestroyLink.Play (this);
	}

	public void Show( List<IntVector2> deepData)
	{
		_dataList = deepData;
		gameObject.SetActive(true);
		udp2.Init(_dataList.Count, UpdateItem );
	}
	
	void UpdateItem(UIListItem uli, int idx, bool isUpdateAll)
	{
		// Indexes past the stored list leave the row untouched.
		if( idx >= _dataList.Count)
		{
			return;
		}

		MyStageRecordItem item = uli.Target.GetComponent<MyStageRecordItem>();
		item.titleLabel.text = StageInformLobby.GetStageName( _dataList[idx].x );
		item.countLabel.text = string.Format(Localization.Get("@SomeTimes"), _dataList[idx].y);
	
	}

}
