/*
 * Keeps the daily quest list and the number of quests whose reward can be claimed.
 * RefreshQuestData rebuilds the whole list from the server's quest indexes and progress, deriving
 * each target, reward and localized text, then refreshes the lobby quest window.
 * UpdateEverydayQuestData adds progress to one open quest and refreshes the badge while in the
 * lobby. The instance is found in the scene or created on a persistent object on first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class EverydayQuestManager : MonoBehaviour
{
	private static EverydayQuestManager _instance;
	/// <summary>
	/// Both tables are indexed by quest index and hold 13 entries; quests 13 to 28 keep a reward
	/// type and count of zero.
	/// </summary>
	public int[] missionRewardType = new int[] {5002,5000,5004,5006,5004,5006,5000,5004,5006,5000,5000,5002,5000};

	public int[] missionRewardCount = new int[] {3,1500,5,100,5,100,1500,5,100,1500,1500,3,1500};

	public List<EverydayQuestData> questDatas = new List<EverydayQuestData>();

	private int canReceiveCount = 0;

	private static object _lock = new object();
	private static bool applicationIsQuitting = false;
	public static EverydayQuestManager Instance 
	{
		get{
			if (applicationIsQuitting == true)
			{
				applicationIsQuitting = false;
			}
			lock(_lock)
			{
				if (_instance == null)
				{
					_instance = (EverydayQuestManager)FindObjectOfType(typeof(EverydayQuestManager));
					// When the scene holds more than one instance, the first one found is returned
					// and nothing is created.
					if (FindObjectsOfType(typeof(EverydayQuestManager)).Length > 1)
					{
						return _instance;
					}
					if (_instance == null)
					{
						GameObject go = new GameObject();
						_instance = go.AddComponent<EverydayQuestManager>();
						go.name = "EverydayQuestManager";
						DontDestroyOnLoad(go);
					}
				}
				return _instance;
			}
		}
	}



	
	public void OnDestroy()
	{
		applicationIsQuitting = true;

		DestroyLink.Play (this);
	}

	public EverydayQuestData GetQuestDataByIdx(int index)
	{
		if(questDatas.Count > index && index >=0)
		{
			return questDatas[index];
		}
		return null;
	}

	public int CanReceiveCount
	{
		get
		{
			return canReceiveCount;
		}
		set
		{
			canReceiveCount = value;
		}
	}

	public void RefreshQuestData(int[] questIdxs, int[] progress)
	{
		questDatas.Clear();
		canReceiveCount = 0;
		for (int i=0;i<questIdxs.Length;++i)
		{
			EverydayQuestData ed = new EverydayQuestData();
			ed.index = questIdxs[i];
			ed.accu = progress[i];
			// Quest 7 needs 100, quest 31 needs 3, and every other quest needs 1.
			if( ed.index == 7 || ed.index == 31)
			{
				if(ed.index == 7)
					ed.compAccu = 100;				
				else
					ed.compAccu = 3;				
			}
			else
				ed.compAccu = 1;
			// Progress -1 marks a quest already claimed; its progress is shown as full.
			if(ed.accu == -1)
			{
				ed.isComplete = true;
				ed.accu = ed.compAccu;				
			}

			// Quests 29 and 30 give 5003 x15 with progress forced to 1, so they count as reached.
			// Quests 31 and up give 110000 x1.
			if(ed.index>=29)
			{
				if(ed.index == 29 || ed.index == 30)
				{
					ed.rewardType = 5003;
					ed.rewardCount = 15;
					ed.accu = 1;
				}
				else
				{
					ed.rewardType = 110000;
					ed.rewardCount = 1;
				}
			}
			else if(ed.index < missionRewardType.Length && ed.index < missionRewardCount.Length)
			{
				ed.rewardType = missionRewardType[ed.index];
				ed.rewardCount = missionRewardCount[ed.index];
			}
			
			if(Localization.Exists("@EveryDayQuestName"+ed.index))
				ed.name = Localization.Get("@EveryDayQuestName"+ed.index);
			else
				ed.name = string.Empty;

			string expStr = string.Empty;
			
			// The description format receives the target as {0} and an empty string as {1}.
			if(Localization.Exists("@EveryDayQuestDesc"+ed.index))
				ed.desc = string.Format(Localization.Get("@EveryDayQuestDesc"+ed.index),ed.compAccu,expStr);
			else
				ed.desc = string.Empty;

			questDatas.Add(ed);

			// Only unclaimed quests at or past their target count as claimable.
			if(ed.isComplete == false && ed.accu >= ed.compAccu)
			{
				++canReceiveCount;
			}
		}

		ResetDailyQuest();
	}

	public void UpdateEverydayQuestData(int index, int accu)
	{
		// Only the first entry with this index that is still below its target is updated. Once it
		// reaches the target it no longer matches, so the claimable count rises once per quest.
		int updateIdx = 0;
		bool find = false;
		for (int i=0;i<questDatas.Count;++i)
		{
			if(questDatas[i].index == index && questDatas[i].accu < questDatas[i].compAccu)
			{
				updateIdx = i;
				find = true;
				break;
			}
		}
		
		if(find == false || questDatas[updateIdx].isComplete == true)
			return;
		EverydayQuestData ed = questDatas[updateIdx];
		ed.accu += accu;
		if(ed.accu >= ed.compAccu)
		{
			++canReceiveCount;
		}

		if( TaldaNix.TaldaNixManager.IsScene("Lobby"))
		{
			MainLobby.Instance.mainWindow.everydayQuestWindow.UpdateShowCanReceiveCount();
		}
	}

	

	/// <summary>
	/// Refreshes the lobby quest window's list and badge; RefreshQuestData calls this after every
	/// rebuild.
	/// </summary>
	public void ResetDailyQuest()
	{
		MainLobby.Instance.mainWindow.everydayQuestWindow.UpdateQuestUI();
		MainLobby.Instance.mainWindow.everydayQuestWindow.UpdateShowCanReceiveCount();

	}
}

[System.Serializable]
public class EverydayQuestData
{
	public int index;
	public bool isComplete;
	public string name;
	public string desc;
	public int targetId;
	public int accu;
	public int compAccu;
	public int rewardType;
	public int rewardCount;
}
