/*
 * On Awake, reads the attached EverydayQuestBase and shows its name, text and progress. The
 * success button shows once progress reaches the maximum. Up to ten reward icons are laid out from
 * saved preferences.
 */
using UnityEngine;

public class EverydayQuestItem : MonoBehaviour
{
	public UILabel questNameLabel;
	public UILabel questInformLabel;
	public Transform rewardParentTf;

	public UILabel valueLabel;

	public GameObject successButton;

	void OnDestroy()
	{
		DestroyLink.Play (this);
	}

	void Awake()
	{
		EverydayQuestBase everydayBase = GetComponent<EverydayQuestBase>();

		everydayBase.UpdateValue();

		if(everydayBase.curVal >= everydayBase.maxVal)
		{
			successButton.SetActive(true);
		}
		else
		{
			successButton.SetActive(false);
		}

		questNameLabel.text = everydayBase.questName;
		questInformLabel.text = everydayBase.questInform;
		valueLabel.text = everydayBase.curVal + "/" + everydayBase.maxVal;


		Vector3 createPos = Vector3.right*140.0f;

		for (int i=0;i<10;++i)
		{
			// Keys join the quest idx and the slot as text, so idx 2 slot 3 reads
			// dailyRewardType23. The first missing type (-1) ends the row.
			int rewardType = PlayerPrefs.GetInt("dailyRewardType"+everydayBase.idx+i, -1 );
			if(rewardType < 0)
			{
				break;
			}

			GameObject go = GameManager.Instance.LoadPrefab( "Lobby/Prefabs/rewardItem", rewardParentTf, createPos, Vector3.one );
			RewardItem ri = go.GetComponent<RewardItem>();
			ri.rewardType = rewardType;
			
			int count = PlayerPrefs.GetInt("dailyRewardAmount"+everydayBase.idx+i,0 );
			
			StageInformLobby.Instance.GetRewardsIcon(ri, count, -1, 55.0f);
			// Each icon sits to the right of the previous one by 72 plus the width of its amount
			// label.
			createPos += Vector3.right*(72.0f+ri.rewardAmoutLabel.localSize.x);
		}
	}
}
