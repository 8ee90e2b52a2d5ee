/*
 * Queues buff, tile buff and debuff requests and buff removals from any caller, then applies them
 * all in Update. It also keeps active Buff objects in _buffList sorted by endTimerFrame, so expiry
 * only has to check the front of the list. Give requests go to BuffManager, TileBuffManager or
 * DebuffManager. Make requests first instantiate the named buff object through PlayManager and
 * then give again. Characters queued with UpdateBuff get the PvP or non-PvP buffAction once per
 * drain. Expiry runs on even Update counts, with a full scan once every 1024 calls; Insert,
 * ResetTimer and AddNew keep the sort order that expiry relies on.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffCollectManager : Singleton<BuffCollectManager>
{
	/// <summary>
	/// Make requests are added without a lock, and Update instantiates s_BuffName before it gives
	/// the buff.
	/// </summary>
	private List<BuffInform> _makeBuffList;

	private List<BuffInform> _giveBuffList;

	/// <summary>
	/// Tile requests always carry a timerFrame of 99999999, and TileBuffManager is called without
	/// passing it.
	/// </summary>
	private List<BuffInform> _makeTileBufList;

	private List<BuffInform> _giveTileBufList;

	private List<DeBuffInform> _makeDebuffList;

	private List<DeBuffInform> _giveDebuffList;

	/// <summary>
	/// Live buffs are sorted ascending by endTimerFrame. The expiry pass in Update only pops index
	/// 0, so an entry added out of order stays until CheckAll scans the whole list.
	/// </summary>
	private List<Buff> _buffList;

	/// <summary>
	/// Pending collections. When isRemoveList is set, the buff is also dropped from _buffList
	/// before CollectBuff runs.
	/// </summary>
	private List<CollectInform> _collectBufList;

	private List<Character> _updateBufList;

	/// <summary>
	/// Counts Update calls; its low bits choose between the expiry pass, the full scan and doing
	/// nothing.
	/// </summary>
	private int _updateCount;

	/// <summary>
	/// Insert position from the last AddNew, used as the first probe of the next search.
	/// </summary>
	private int _lastIdx;

	private void Awake()
	{
		// Sets the singleton instance directly. Every queue is created here, so the queuing
		// methods need Awake to have run first.
		Singleton<BuffCollectManager>._instance = this;
		_makeBuffList = new List<BuffInform>();
		_giveBuffList = new List<BuffInform>();
		_makeTileBufList = new List<BuffInform>();
		_giveTileBufList = new List<BuffInform>();
		_makeDebuffList = new List<DeBuffInform>();
		_giveDebuffList = new List<DeBuffInform>();
		_collectBufList = new List<CollectInform>();
		_updateBufList = new List<Character>();
		_buffList = new List<Buff>();
	}

	private void Update()
	{
		// Collections are drained first, so a buff deleted this frame is out of _buffList before
		// the expiry pass at the end.
		if (_collectBufList.Count > 0)
		{
			lock (_collectBufList)
			{
				for (int i = 0; i < _collectBufList.Count; i++)
				{
					CollectInform inform = _collectBufList[i];
					if (inform.isRemoveList)
					{
						_buffList.Remove(inform.buff);
					}
					inform.buff.CollectBuff();
				}
				_collectBufList.Clear();
			}
		}
		// Each give list is drained before its make list. A HideGiveBuff call that finds no pooled
		// object calls MakeBuff, and that request is then handled later in this same Update.
		if (_giveBuffList.Count > 0)
		{
			lock (_giveBuffList)
			{
				for (int i = 0; i < _giveBuffList.Count; i++)
				{
					BuffInform inform = _giveBuffList[i];
					BuffManager.HideGiveBuff(inform.charac, inform.buffType, inform.timerFrame, inform.buffLevel, inform.skillId, inform.pId);
				}
				_giveBuffList.Clear();
			}
		}
		if (_makeBuffList.Count > 0)
		{
			for (int i = 0; i < _makeBuffList.Count; i++)
			{
				BuffInform inform = _makeBuffList[i];
				// Creates the object named by s_BuffName, then retries the same give with the
				// stored values.
				PlayManager.Instance.InstantiateBuff(inform.s_BuffName);
				BuffManager.HideGiveBuff(inform.charac, inform.buffType, inform.timerFrame, inform.buffLevel, inform.skillId, inform.pId);
			}
			_makeBuffList.Clear();
		}
		if (_giveTileBufList.Count > 0)
		{
			lock (_giveTileBufList)
			{
				for (int i = 0; i < _giveTileBufList.Count; i++)
				{
					BuffInform inform = _giveTileBufList[i];
					TileBuffManager.HideGiveBuff(inform.charac, inform.buffType, inform.buffLevel, inform.skillId, inform.pId);
				}
				_giveTileBufList.Clear();
			}
		}
		if (_makeTileBufList.Count > 0)
		{
			for (int i = 0; i < _makeTileBufList.Count; i++)
			{
				BuffInform inform = _makeTileBufList[i];
				PlayManager.Instance.InstantiateBuff(inform.s_BuffName);
				TileBuffManager.HideGiveBuff(inform.charac, inform.buffType, inform.buffLevel, inform.skillId, inform.pId);
			}
			_makeTileBufList.Clear();
		}
		if (_giveDebuffList.Count > 0)
		{
			lock (_giveDebuffList)
			{
				for (int i = 0; i < _giveDebuffList.Count; i++)
				{
					DeBuffInform inform = _giveDebuffList[i];
					DebuffManager.HideGiveDebuff(inform.target, inform.giveDeskCharac, inform.debuffType, inform.timerFrame, inform.debuffLevel, inform.skillId, inform.pId);
				}
				_giveDebuffList.Clear();
			}
		}
		if (_makeDebuffList.Count > 0)
		{
			for (int i = 0; i < _makeDebuffList.Count; i++)
			{
				DeBuffInform inform = _makeDebuffList[i];
				PlayManager.Instance.InstantiateBuff(inform.s_BuffName);
				DebuffManager.HideGiveDebuff(inform.target, inform.giveDeskCharac, inform.debuffType, inform.timerFrame, inform.debuffLevel, inform.skillId, inform.pId);
			}
			_makeDebuffList.Clear();
		}
		if (_updateBufList.Count > 0)
		{
			lock (_updateBufList)
			{
			// Only the manager for the current mode is called. If its buffAction is null, the
			// queued characters are still cleared without any call.
			if (DefineManager.IsPvp && Singleton<PvpCharacManager>.Instance.buffAction != null)
			{
				for (int i = 0; i < _updateBufList.Count; i++)
				{
					if (_updateBufList[i] != null)
					{
						Singleton<PvpCharacManager>.Instance.buffAction(_updateBufList[i]);
					}
				}
			}
			else if (!DefineManager.IsPvp && CharacManager.Instance.buffAction != null)
			{
				for (int i = 0; i < _updateBufList.Count; i++)
				{
					if (_updateBufList[i] != null)
					{
						CharacManager.Instance.buffAction(_updateBufList[i]);
					}
				}
			}
			_updateBufList.Clear();
			}
		}
		_updateCount++;
		// Odd counts skip expiry. When the low ten bits are all set (1023, 2047, ...), which
		// happens once every 1024 calls, CheckAll runs instead.
		if ((_updateCount & 1) == 1)
		{
			if ((_updateCount & 1023) == 1023)
			{
				CheckAll();
			}
			return;
		}
		int timerFrame = PlayManager.Instance.TimerFrame;
		// Because the list is sorted, the loop stops at the first buff whose end frame is still
		// ahead. Example: end frames [5, 9, 14] at frame 9 pop 5 and 9 and leave 14.
		while (_buffList.Count > 0 && _buffList[0].endTimerFrame <= timerFrame)
		{
			_buffList[0].CollectBuff();
			_buffList.RemoveAt(0);
		}
	}

	private void CheckAll()
	{
		int timerFrame = PlayManager.Instance.TimerFrame;
		// This full scan skips null entries and catches expired buffs that sit behind later ones.
		// The i-- revisits the same index after each removal.
		for (int i = 0; i < _buffList.Count; i++)
		{
			if (_buffList[i] != null && _buffList[i].endTimerFrame <= timerFrame)
			{
				_buffList[i].CollectBuff();
				_buffList.RemoveAt(i);
				i--;
			}
		}
	}

	public void Insert(Buff buff)
	{
		// Passes the list count as the inclusive upper bound, so the search can settle on Count
		// and append.
		AddNew(_lastIdx, _buffList.Count, buff);
	}

	public void Delete(Buff buff)
	{
		// Deferred: the buff leaves _buffList and is collected during the next Update.
		CollectBuff(buff, true);
	}

	public void DirectDelete(Buff buff)
	{
		// Immediate counterpart of Delete that bypasses the collect queue.
		buff.CollectBuff();
		_buffList.Remove(buff);
	}

	public void ResetTimer(Buff buff, int timerFrame)
	{
		// Buffs not in _buffList are left untouched. Removing and reinserting keeps the list
		// sorted after the end frame changes.
		if (!_buffList.Remove(buff))
		{
			return;
		}
		buff.endTimerFrame = PlayManager.Instance.TimerFrame + timerFrame;
		Insert(buff);
	}

	/// <summary>
	/// Binary search for the slot of newBuff by endTimerFrame. It starts at lastIdx instead of the
	/// middle, with endIdx as the upper bound. Example: end frames [10, 20, 30], lastIdx 0, new 25.
	/// Probe 0 gives 10 &lt; 25, so start becomes 1. Probe 2 gives 30 &gt; 25, so end becomes 1.
	/// Probe 1 gives 20 &lt; 25, so start becomes 2, which is past end 1. The buff is inserted at
	/// 2, giving [10, 20, 25, 30].
	/// </summary>
	private void AddNew(int lastIdx, int endIdx, Buff newBuff)
	{
		if (newBuff == null)
		{
			return;
		}
		int count = _buffList.Count;
		if (count <= 0)
		{
			_buffList.Add(newBuff);
			return;
		}
		if (lastIdx >= count)
		{
			lastIdx = count - 1;
		}
		int startIdx = 0;
		int idx = lastIdx;
		// The search is capped at 200 probes. If the cap is reached, the buff goes in at the last
		// probed index.
		for (int tryCount = 0; tryCount < 200; tryCount++)
		{
			// Null entries are removed in place, and the same index is probed again after clamping
			// it to the shorter list.
			if (_buffList[idx] == null)
			{
				_buffList.RemoveAt(idx);
				count = _buffList.Count;
				if (idx >= count)
				{
					idx = count - 1;
					if (idx < 0)
					{
						idx = 0;
						break;
					}
				}
				continue;
			}
			int diff = _buffList[idx].endTimerFrame - newBuff.endTimerFrame;
			// An equal end frame inserts the new buff in front of the matching entry.
			if (diff == 0)
			{
				break;
			}
			if (diff > 0)
			{
				if (idx <= 0)
				{
					break;
				}
				endIdx = idx - 1;
			}
			else
			{
				// The probe is past the last element, so the buff is appended. Example: a new 40
				// against [10, 20, 30] stops at index 3.
				if (idx >= count - 1)
				{
					idx++;
					break;
				}
				startIdx = idx + 1;
			}
			if (startIdx > endIdx)
			{
				idx = startIdx;
				break;
			}
			// The midpoint can reach Count because Insert passes Count as endIdx, hence the clamp
			// below.
			idx = (startIdx + endIdx) >> 1;
			if (idx < 0)
			{
				idx = 0;
			}
			else if (idx >= _buffList.Count)
			{
				idx = _buffList.Count - 1;
			}
		}
		_lastIdx = idx;
		_buffList.Insert(idx, newBuff);
	}

	public void MakeBuff(Character charac, BuffType buffType, int timerFrame, MySecurityFloat buffLevel, int skillId, int pId, string s_BuffName)
	{
		// No lock here, unlike the give queues.
		_makeBuffList.Add(new BuffInform(charac, buffType, timerFrame, buffLevel, skillId, pId, s_BuffName));
	}

	public void GiveBuff(Character charac, BuffType buffType, int timerFrame, MySecurityFloat buffLevel, int skillId, int pId = -2)
	{
		lock (_giveBuffList)
		{
			_giveBuffList.Add(new BuffInform(charac, buffType, timerFrame, buffLevel, skillId, pId, null));
		}
	}

	public void MakeTileBuff(Character charac, BuffType buffType, MySecurityFloat buffLevel, int skillId, int pId, string s_BuffName)
	{
		_makeTileBufList.Add(new BuffInform(charac, buffType, 99999999, buffLevel, skillId, pId, s_BuffName));
	}

	public void GiveTileBuff(Character charac, BuffType buffType, MySecurityFloat buffLevel, int skillId, int pId = -3)
	{
		lock (_giveTileBufList)
		{
			_giveTileBufList.Add(new BuffInform(charac, buffType, 99999999, buffLevel, skillId, pId, null));
		}
	}

	public void MakeDeBuff(Character target, Character giveDeskCharac, DebuffType debuffType, int timerFrame, float debuffLevel, int skillId, int pId, string s_BuffName)
	{
		_makeDebuffList.Add(new DeBuffInform(target, giveDeskCharac, debuffType, timerFrame, debuffLevel, skillId, pId, s_BuffName));
	}

	public void GiveDeBuff(Character target, Character giveDeskCharac, DebuffType debuffType, int timerFrame, float debuffLevel, int skillId, int pId = -2)
	{
		lock (_giveDebuffList)
		{
			_giveDebuffList.Add(new DeBuffInform(target, giveDeskCharac, debuffType, timerFrame, debuffLevel, skillId, pId, null));
		}
	}

	/// <summary>
	/// Null buffs are ignored. With isRemList true, the buff is also removed from _buffList when
	/// the queue is drained.
	/// </summary>
	public void CollectBuff(Buff buff, bool isRemList = false)
	{
		if (buff == null)
		{
			return;
		}
		lock (_collectBufList)
		{
			_collectBufList.Add(new CollectInform(buff, isRemList));
		}
	}

	/// <summary>
	/// Drops queued gives with this pId that have not been applied yet. Applied buffs and make
	/// requests are not touched.
	/// </summary>
	public void DelBufInList(int bufPId)
	{
		lock (_giveBuffList)
		{
			for (int i = 0; i < _giveBuffList.Count; i++)
			{
				if (_giveBuffList[i].pId == bufPId)
				{
					_giveBuffList.RemoveAt(i);
					i--;
				}
			}
		}
	}

	public void DelDeBufInList(int bufPId)
	{
		lock (_giveDebuffList)
		{
			for (int i = 0; i < _giveDebuffList.Count; i++)
			{
				if (_giveDebuffList[i].pId == bufPId)
				{
					_giveDebuffList.RemoveAt(i);
					i--;
				}
			}
		}
	}

	/// <summary>
	/// The lock covers the add, and Update takes the same lock while it reads and clears the list.
	/// </summary>
	public void UpdateBuff(Character charac)
	{
		lock (_updateBufList)
		{
			// Each character is queued at most once per drain, so buffAction runs once per
			// character per Update.
			if (!_updateBufList.Contains(charac))
			{
				_updateBufList.Add(charac);
			}
		}
	}

	/// <summary>
	/// A buff waiting for collection, plus whether to drop it from _buffList as well.
	/// </summary>
	private struct CollectInform
	{
		public Buff buff;

		public bool isRemoveList;

		public CollectInform(Buff buff_, bool isRemoveList_)
		{
			buff = buff_;
			isRemoveList = isRemoveList_;
		}
	}

	/// <summary>
	/// Arguments of a queued buff or tile-buff give. s_BuffName is null for give requests and set
	/// for make requests.
	/// </summary>
	private struct BuffInform
	{
		public Character charac;

		public BuffType buffType;

		public int timerFrame;

		public MySecurityFloat buffLevel;

		public int skillId;

		public int pId;

		public string s_BuffName;

		public BuffInform(Character charac_, BuffType buffType_, int timerFrame_, MySecurityFloat buffLevel_, int skillId_, int pId_, string s_BuffName_)
		{
			charac = charac_;
			buffType = buffType_;
			timerFrame = timerFrame_;
			buffLevel = buffLevel_;
			skillId = skillId_;
			pId = pId_;
			s_BuffName = s_BuffName_;
		}
	}

	/// <summary>
	/// Arguments of a queued debuff give, with the target and the character that applied it.
	/// </summary>
	private struct DeBuffInform
	{
		public Character target;

		public Character giveDeskCharac;

		public DebuffType debuffType;

		public int timerFrame;

		public float debuffLevel;

		public int skillId;

		public int pId;

		public string s_BuffName;

		public DeBuffInform(Character target_, Character giveDeskCharac_, DebuffType debuffType_, int timerFrame_, float debuffLevel_, int skillId_, int pId_, string s_BuffName_)
		{
			target = target_;
			giveDeskCharac = giveDeskCharac_;
			debuffType = debuffType_;
			timerFrame = timerFrame_;
			debuffLevel = debuffLevel_;
			skillId = skillId_;
			pId = pId_;
			s_BuffName = s_BuffName_;
		}
	}
}
