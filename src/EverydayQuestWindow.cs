/*
 * Shows the daily quest list and a badge with the number of claimable rewards, both read from
 * EverydayQuestManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class EverydayQuestWindow : SystemBackBase
{
	public UIGrid questGrid;
	public GameObject listItemPref;
	public List<GameObject> listItems;
	public GameObject showCanReceiveObj;
	public UILabel canReceiveCountLabel;

	void OnDestroy()
	{
		base.OnDestroy ();

		DestroyLink.Play (this);
	}

	void OnEnable()
	{	
		base.OnEnable();
	}

	void OnDisable()
	{
		base.OnDisable();
	}

	public void UpdateShowCanReceiveCount()
	{
		int count = EverydayQuestManager.Instance.CanReceiveCount;
		if(count > 0)
		{
			showCanReceiveObj.SetActive(true);
			canReceiveCountLabel.text = count.ToString();
		}
		else
		{
			showCanReceiveObj.SetActive(false);
		}
	}

	public void UpdateQuestUI()
	{
		// The seven rows are created only once, loading the prefab from Resources if none is
		// assigned; later calls reuse them.
		if(listItems.Count == 0)
		{
			if(listItemPref == null)
			{
				listItemPref = Resources.Load<GameObject>("Lobby/Prefabs/EverydayQuest/EverydayQuestListItem");
			}
			for(int i=0; i< 7;++i)
			{
				GameObject go = GameObject.Instantiate(listItemPref) as GameObject;
				go.transform.parent = questGrid.transform;
				go.transform.localScale = Vector3.one;
				listItems.Add(go);
			}
		}
		EverydayQuestManager eqManager = EverydayQuestManager.Instance;
		for(int i=0; i<listItems.Count;++i)
		{
			GameObject go = listItems[i];
			// Rows past the manager's list are hidden. For example, five quests leave rows 5 and 6
			// hidden.
			if(eqManager.GetQuestDataByIdx(i) != null )
			{
				go.GetComponent<EverydayQuestListItem>().SetData(eqManager.GetQuestDataByIdx(i));
				go.SetActive(true);
			}
			else
			{
				go.SetActive(false);
			}

		}
		// Asks the grid to lay out the rows again after their visibility changes.
		questGrid.repositionNow = true;
		UpdateShowCanReceiveCount();

	}
	public void ResetData()
	{
		
	}
}
