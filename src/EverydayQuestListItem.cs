/*
 * Shows one daily quest row from an EverydayQuestData: name, description, progress, a state marker
 * and a single reward icon that is reused across calls. Exactly one of complete, successButton or
 * nonComplete is active: claimed, target reached, or still in progress.
 */
using UnityEngine;

public class EverydayQuestListItem : MonoBehaviour
{
	public UILabel questNameLabel;
	public UILabel questInformLabel;
	public Transform rewardParentTf;
	public UILabel valueLabel;
	public GameObject successButton;
	public GameObject nonComplete;
	public GameObject complete;
	public UISprite icon;
	private EverydayQuestData data;

	public int DataIndex
	{
		get
		{
			// -1 means SetData has not been called yet.
			if(data == null)
				return -1;
			else
				return data.index;
		}
	}

	void OnDestroy()
	{
		DestroyLink.Play (this);
	}
	public void SetData(EverydayQuestData data)
	{
		this.data = data;
		questNameLabel.text = data.name;
		
		if(data.isComplete)
		{
			questNameLabel.text += Localization.Get("@EvertDayQuestFinished");
		}
		questInformLabel.text = data.desc;
		valueLabel.text = data.accu + "/" + data.compAccu;
		complete.SetActive(data.isComplete);
		successButton.SetActive(!data.isComplete && data.accu >= data.compAccu);
		nonComplete.SetActive(!data.isComplete && data.accu < data.compAccu);
		Vector3 createPos = Vector3.right*140.0f;
		GameObject go = null;
		// Only the first child serves as the reward icon, so repeated SetData calls reuse it
		// instead of adding more icons.
		if(rewardParentTf.childCount == 0)
		{
			go = GameManager.Instance.LoadPrefab( "Lobby/Prefabs/rewardItem", rewardParentTf, createPos, Vector3.one );
		}
		else
		{
			go = rewardParentTf.GetChild(0).gameObject;
		}
		
		RewardItem ri = go.GetComponent<RewardItem>();
		ri.rewardType = data.rewardType;
		
		int count = data.rewardCount;
		StageInformLobby.Instance.GetRewardsIcon(ri, count, -1,60.0f);

		ri.sprites[2].gameObject.SetActive(false);
		ri.sprites[1].localSize = Vector2.one * 96.0f;
		ri.rewardAmoutLabel.pivot = UIWidget.Pivot.Left;
		ri.rewardAmoutLabel.transform.localPosition = new Vector3(30.0f, 0.0f, 0.0f);
		// Shifting the icon left by the label width keeps the label's right edge near x -10 for
		// any width, given unit scale; for example, width 50 puts the icon at -90.
		ri.transform.localPosition = new Vector3(-40.0f - ri.rewardAmoutLabel.localSize.x, 0.0f, 0.0f);

		// Index 31 uses the master icon and other indexes above 28 use the free heart icon; 28 and
		// below use mission_<index>.
		if(data.index>28)
		{
			if(data.index == 31)
				icon.spriteName = "mission_master";
			else
				icon.spriteName = "mission_freeheart";
		}
		else
		{
			icon.spriteName = "mission_"+data.index;
		}
	}
}
