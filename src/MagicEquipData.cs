/*
 * Holds the equipped magic slots as MagicData entries split into groups of three, and only the
 * current group's slots count as equipped. Every change goes through ConnectServer. Local slots
 * and the group index update only inside the server's reply callback, so reads made right after
 * SetIdx or SetGroupIdx still see the old values.
 */
using UnityEngine;

public class MagicEquipData
{
	private int		_groupIdx;
	public MagicData[]	mds;

	public MagicEquipData(int groupIdx_, int[] magicTableIds)
	{
		_groupIdx = groupIdx_;
		mds = new MagicData[magicTableIds.Length];

		for (int i = 0; i < magicTableIds.Length; ++i)
		{
			mds[i] = PlayerData.Instance.GetMagicData(magicTableIds[i]);
		}
	}

	public bool IsCurEquip(MagicData md)
	{
		// Group g covers slots 3g to 3g+2; for example, group 1 checks slots 3, 4 and 5.
		int start = _groupIdx * 3;
		for (int i = start; i < start + 3; ++i)
		{
			if (md == mds[i])
				return true;
		}
		return false;
	}

	public int GetIdx(MagicData md)
	{
		if (md == null)
			return -1;

		for (int i = 0; i < mds.Length; ++i)
		{
			if (mds[i] == md)
				return i;
		}
		return -1;
	}

	public void SetIdx(int idx, MagicData md, System.Action callback = null)
	{
		if (idx >= mds.Length)
			return;

		// The slot written is the index returned by the server, not idx, and an empty slot is sent
		// as table id -1.
		ConnectServer.Instance.WaitEquipMagic(idx, md == null ? -1 : md.magicTableId, (resultIdx, preTableId) =>
		{
			mds[resultIdx] = md;

			PrintMds();

			if (callback != null)
				callback();
		});
	}

	public void Clear(MagicData md)
	{
		for (int i = 0; i < mds.Length; ++i)
		{
			if (mds[i] == md)
				SetIdx(i, null);
		}
	}

	public void Clear(int weaponTableId)
	{
		for (int i = 0; i < mds.Length; ++i)
		{
			if (mds[i] == null)
				continue;
			
			if (mds[i].magicTableId == weaponTableId)
				SetIdx(i, null);
		}
	}

	public void SetGroupIdx(int idx, System.Action callback = null)
	{
		// Groups 2 and above need the Expand_WeaponSet ability in use. Otherwise, or when no
		// AbillityManager exists, a request for group 2 falls back to group 0.
		if ((Singleton<AbillityManager>.Instance == null && idx >= 2) ||
			(Singleton<AbillityManager>.Instance != null && !Singleton<AbillityManager>.Instance.IsUsing(AbillityType.Expand_WeaponSet) && idx >= 2))
		{
			idx = 0;
		}

		ConnectServer.Instance.WaitChangeMagicGroup(idx, (resultGroupIdx) =>
		{
			_groupIdx = resultGroupIdx;

			if (callback != null)
				callback();
		});
	}

	public int GroupIdx
	{
		get
		{
			return _groupIdx;
		}
	}

	private void PrintMds()
	{
		string buf = string.Empty;

		for (int i = 0; i < 3; ++i)
		{
			if (i == 8 || i == 16)
				buf += "\n";

			if (mds[i] == null)
				buf += ", -1";
			else
				buf += ", " + mds[i].magicTableId;
		}

		Debug.Log(buf);
	}
}
