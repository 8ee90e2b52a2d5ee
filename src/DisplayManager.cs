/*
 * Keeps a pool of notice, quest, skill-monster and PvP-summon display items and stacks the active
 * ones downward from displayStartPos. The pool array gives each DisplayWindowType a block of
 * MAX_COUNT slots, indexed by the enum value. The Display methods take a free item from their
 * block and fill it, and AddDisplay pushes it onto the top of _displayList and restacks the rest.
 * Items call DelDisplay with their id when their time runs out, which closes the gap they leave.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class DisplayManager : Singleton<DisplayManager>
{
	public readonly 	Vector3 					displayStartPos = new Vector3(979.9F, 22.5F, 0F);
	public 				List<System.Func<DisplayQuestItem, int, bool>> 	callback_eventDisplay;
	public const 		string						s_DisplayQuestItem = "DisplayQuestItem";
	private const 		int 						MAX_COUNT = 10;
	private 			DisplayBase[] 				_displayBaseItems;
	private 			List<DisplayBase> 			_displayList;
	private 			int 						_idP;

	/// <summary>
	/// How long a notice lingers, as DisplayNotice's waitTimerFrame. TOP stays at the top until
	/// its owner takes it down with DelDisplay (an hour of play at 60 frames a second at most).
	/// </summary>
	public enum NoticeType { TOP = 216000 }

	private void Awake()
	{
		Singleton<DisplayManager>._instance = this;

		callback_eventDisplay = new List<System.Func<DisplayQuestItem, int, bool>>();
		_displayList = new List<DisplayBase>();
		// 40 slots give room for type values 0 to 3, with MAX_COUNT slots each.
		_displayBaseItems = new DisplayBase[40];
		_idP = 1;
		
		MakeDisplayItem(DisplayWindowType.notice, 2);
		MakeDisplayItem(DisplayWindowType.quest, 3);
	}

	public void Load()
	{
	}

	public void MakeDisplayItem(DisplayWindowType displayType, int count)
	{
		string prefabName;
		switch(displayType)
		{
		case DisplayWindowType.quest: prefabName = s_DisplayQuestItem;	break;
		case DisplayWindowType.notice: prefabName = "DisplayNoticeItem";	break;
		case DisplayWindowType.skillMon: prefabName = "DisplaySkillMonItem";	break;
		case DisplayWindowType.pvpSummon: prefabName = "DisplayPvpSummonItem";	break;
		default: return;
		}
		int idx;
		int type = (int)displayType;
		// Finds the first empty slot in the type's block (type 1 scans 10 to 19), then makes count
		// items from there, stopping at the block end.
		for(idx=MAX_COUNT*type; idx<MAX_COUNT*(type+1); idx++)
		{
			if(_displayBaseItems[idx] == null) break;
		}
		int max = idx + count;
		if(max > MAX_COUNT*(type+1)) max = MAX_COUNT*(type+1);
		for(int i=idx; i<max; ++i)
		{
			ObjBase questItem = BaseObjPoolManager.MakeObjFromPath(null, "Play/UI/Prefabs/", prefabName, 9999);
			questItem.tf.parent = PlayManager.Instance.transform;
			_displayBaseItems[i] = questItem.GetComponent<DisplayBase>();
		}
	}

	private T GetDisplayItem<T>(DisplayWindowType type)
	{
		int typeIdx = (int)type;
		for(int i=MAX_COUNT*typeIdx; i<MAX_COUNT*(typeIdx+1); ++i)
		{
			// Reuses the first slot that is empty or holds an inactive item, making an item if the
			// slot is empty. It gets a new id from _idP, so an id from its earlier use no longer
			// matches. Returns default when all ten are active.
			if(_displayBaseItems[i] == null || !_displayBaseItems[i].isActive)
			{
				if(_displayBaseItems[i] == null) MakeDisplayItem(type, 1);
				_displayBaseItems[i].id = _idP++;
				return _displayBaseItems[i].GetComponent<T>();
			}
		}
		return default(T);
	}

	private void AddDisplay(DisplayBase displayItem, int timerFrame, int waitTimerFame)
	{
		float addHeight = 0F;
		_displayList.Insert(0, displayItem);
		displayItem.listIdx = 0;
		displayItem.gameObject.SetActive(true);
		// The newest item sits at index 0, its center half its height below the start position.
		// Each older item's center is the summed heights above it plus half its own, so heights 4
		// and 6 put the second center 7 below.
		Vector3 targetPos = displayStartPos - (Vector3.up * displayItem.myHeight * 0.5F);
		displayItem.Move(targetPos, timerFrame, waitTimerFame);

		for(int i=1; i<_displayList.Count; ++i)
		{
			_displayList[i].listIdx = i;
			addHeight += _displayList[i-1].myHeight;
			targetPos = displayStartPos - (Vector3.up * (addHeight + (_displayList[i].myHeight * 0.5F)));
			_displayList[i].Move(targetPos, 0, 0);
		}
	}

	public void DelDisplay(int id)
	{
		float addHeight = 0F;
		// addHeight sums the heights above the removed item, so the items after it move up into
		// its place and are renumbered.
		for(int i=0; i<_displayList.Count; ++i)
		{
			if(_displayList[i].id == id)
			{
				_displayList[i].Del();
				_displayList.RemoveAt(i);
				Vector3 targetPos;
				for(int j=i; j<_displayList.Count; ++j)
				{
					_displayList[j].listIdx = j;
					targetPos = displayStartPos - (Vector3.up * (addHeight + (_displayList[j].myHeight * 0.5F)));
					_displayList[j].Move(targetPos, 0, 0);
					addHeight += _displayList[j].myHeight;
				}
				break;
			}
			addHeight += _displayList[i].myHeight;
		}
	}

	public int DisplayNotice(string str, int waitTimerFrame=30, int sentTimerFrame=0)
	{
		// A sentTimerFrame more than PvpManager.IGNORE_NOTICE_TIMEFRAME frames behind the current
		// timer drops the notice with -1; 0 skips this check.
		if(sentTimerFrame > 0 && PlayManager.Instance.TimerFrame - sentTimerFrame > PvpManager.IGNORE_NOTICE_TIMEFRAME) return -1;
		
		DisplayNoticeItem dispItem = GetDisplayItem<DisplayNoticeItem>(DisplayWindowType.notice);
		if(dispItem == null) return -1;

		dispItem.Set(str);
		AddDisplay(dispItem, 90, waitTimerFrame);
		return dispItem.id;
	}

	public int DisplayQuest(Srlz_QuestInform questInform)
	{
		DisplayQuestItem dispItem = GetDisplayItem<DisplayQuestItem>(DisplayWindowType.quest);
		if(dispItem == null) return -1;

		int timeFrame = EventManager.Instance.GetQuestTime(questInform.questType.Value);
		dispItem.Set(questInform, timeFrame);
		AddDisplay(dispItem, timeFrame, 90);
		// Callbacks run in order until one returns true.
		for(int i=0; i<callback_eventDisplay.Count; ++i)
		{
			if(callback_eventDisplay[i](dispItem, 90)) break;
		}
		return dispItem.id;
	}

	public int DisplaySkillMon(string informStr)
	{
		DisplaySkillMonItem dispItem = GetDisplayItem<DisplaySkillMonItem>(DisplayWindowType.skillMon);
		if(dispItem == null) return -1;
		
		// StageLevel is treated as 1-based when indexing the stage's monster.
		dispItem.Set(StageManager.Instance.monsterInform[PlayManager.Instance.StageLevel.Value-1].monId, informStr);
		AddDisplay(dispItem, 1800, 0);
		return dispItem.id;
	}
	
	public int DisplayPvpSummon(int characId, int sentTimerFrame=0)
	{
		if(sentTimerFrame > 0 && PlayManager.Instance.TimerFrame - sentTimerFrame > PvpManager.IGNORE_NOTICE_TIMEFRAME) return -1;
		
		DisplayPvpSummonItem dispItem = GetDisplayItem<DisplayPvpSummonItem>(DisplayWindowType.pvpSummon);
		if(dispItem == null) return -1;
		
		dispItem.Set(characId);
		AddDisplay(dispItem, 90, 0);
		return dispItem.id;
	}
	
	public void GetScore(int id, int amount)
	{
		for(int i=0; i<_displayBaseItems.Length; ++i)
		{
			if(_displayBaseItems[i] != null && _displayBaseItems[i].id == id)
			{
				_displayBaseItems[i].GetScore(amount);
				break;
			}
		}
	}

	public void InsertToDisplaylistWhenLoad(int listIdx, DisplayBase db)
	{
		// Pads the list with nulls up to listIdx so loaded items can be placed in any order; index
		// 3 on an empty list adds four entries.
		for(int i=0, max=listIdx - _displayList.Count + 1; i<max; ++i)
		{
			_displayList.Add(null);
		}
		_displayList[listIdx] = db;
	}
}
