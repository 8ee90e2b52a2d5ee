/*
 * A singleton of weapon balance tables, plus the rules that turn them into grades, max levels, exp
 * gains, prices and colours. The public arrays are indexed directly by grade or level with no
 * bounds checks, so they must be filled before any lookup runs. Grades come from id ranges in
 * GetWeaponGrade, which most other methods call first. WeaponData is a plain record of one owned
 * weapon. WeaponEquipData keeps equip slots in groups of eight and changes a slot or group only
 * when the server callback returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class WeaponDataManager : Singleton<WeaponDataManager>
{
    public WeaponInform[] weaponInform;

	public MySecurityInt fcExpPercent;
	public MySecurityInt sellPercent;
	public MySecurityInt powderPercent;

	public float expPercent = 0f;

	public int[] needExp;
    public int[] price;
    public int[] weaponValue;
    public int[] powderValue;
	
	public int[] gradeMinIdx;
	public int[] gradeMaxIdx;
	public int[] gradeUpPrices;

	public List<WeaponData> selectingWeaponDatas; // 현재 합성하려고 선택한 웨폰 데이타들

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

		selectingWeaponDatas = new List<WeaponData>();
	}

	/// <summary>
	/// Averages a size bucket over a weapon's usable stat slots: grade 3 has two slots, and stats
	/// 50 and 130 give 2000 and 5200, so buckets 1 and 5 average to 3; grade 1 has no slots and
	/// returns 0.
	/// </summary>
	public int GetTotalGradeOfStatus(WeaponData wd)
	{
		int grade = GetWeaponGrade(wd.weaponId);

		int availSkillCount;
		// Grade 7 and above always gets four slots; grade 6 gets five after three transcends and
		// four before, other grades get grade-1.
		if (grade >= 7)
		{
			availSkillCount = 4;
		}
		else if (grade == 6)
		{
			if (wd.transcendCount >= 3)
			{
				availSkillCount = grade - 1;
			}
			else
			{
				availSkillCount = grade - 2;
			}
		}
		else
		{
			availSkillCount = grade - 1;
		}

		int validSkillCount = availSkillCount;
		int decreaseCount = 0;
		int tableId = wd.weaponId;
		for (int i = 0; i < availSkillCount; ++i)
		{
			// Slot 3 of id 220 and slot 2 of id 395 are skipped, and also left out of the divisor.
			if ((tableId == 220 && i == 3) || (tableId == 395 && i == 2))
			{
				validSkillCount--;
				continue;
			}

			// wd.stat must have at least availSkillCount entries; a stat of 62 or less falls in
			// the smallest bucket.
			int statCount = wd.stat[i] * 40;
			if (statCount < 2500)
			{
				decreaseCount += 1;
			}
			else if (statCount < 5000)
			{
				decreaseCount += 3;
			}
			else if (statCount < 7500)
			{
				decreaseCount += 5;
			}
			else
			{
				decreaseCount += 7;
			}
			// 1 : 소, 3 : 중, 5 : 대, 7 : 특대
		}

		return (validSkillCount == 0) ? 0 : decreaseCount / validSkillCount;
	}

	/// <summary>
	/// Each step rounds before the next one: 1000 with two transcends gives 1200, then 1440.
	/// </summary>
	public int AddTranscendPrice(int price, int transcend)
	{
		for (int i = 0; i < transcend; ++i)
		{
			price = Mathf.RoundToInt(price * 1.2f);
		}
		return price;
	}

	/// <summary>
	/// Adds price[0..level-1] times the percent and divides by 100 once, then adds the grade value
	/// and compounds the transcend bonus; with percent 50 and prices 100 and 200 at level 2, this
	/// gives 15000 / 100 = 150 plus the grade value.
	/// </summary>
	public int GetSellPrice(int deskGrade, int deskLevel, int transcend)
	{
        int lPrice = 0;
		int weaponValue = GetWeaponValue(deskGrade);

		int weaponSellPercent = sellPercent.Value;
		for (int i = 0; i < deskLevel; ++i)
		{
			lPrice += price[i] * weaponSellPercent;
		}
		lPrice /= 100;

		lPrice += weaponValue;

		lPrice = AddTranscendPrice(lPrice, transcend);

        return lPrice;
	}

	/// <summary>
	/// Only the price of the current level is added, not the sum up to it; level 0 adds nothing.
	/// </summary>
	public int GetLevelUpMatPrice(int deskGrade, int deskLevel)
	{
		int weaponValue = GetWeaponValue(deskGrade);

		if (deskLevel > 0)
		{
			weaponValue += price[deskLevel -1];
		}
		return weaponValue;
	}
	
	public int GetLevelUpMatExp(int matId, int matGrade, int matLevel)
	{
        int matExp = GetWeaponValue(matGrade);
		for (int i = 0; i < matLevel; ++i)
		{
			matExp += needExp[i];
		}
		// The multiply and divide are integer arithmetic, so the fraction is dropped before
		// RoundToInt: 255 at 90 percent gives 22950 / 100 = 229.
		matExp =  Mathf.RoundToInt((matExp * fcExpPercent.Value) / 100);

		if (WeaponLobby.Instance.IsExpWeapon(matId))
		{
			matExp = Mathf.RoundToInt(matExp * 1.5f);
		}
		return matExp;
	}

	public int GetCurMaxExp(int level)
	{
		if (level <= 0)
		{
			return 0;
		}
		return needExp[level - 1];
	}

	/// <summary>
	/// Level 0 reads needExp[-1] and throws, so a weapon must be at least level 1. needExp[level-1]
	/// is the exp that clears the current level. With level 1, exp 30, a gain of 100 and needExp
	/// starting {50, 100}: 130 clears 50 to leave 80, which is short of 100, so this returns 80.
	/// </summary>
	public int GetExp(WeaponData wd, int addExp)
	{
		int addCount = wd.level;
		int receiveExp = wd.exp + addExp;
		while (true)
		{
			if (addCount >= this.needExp.Length)
			{
				break;
			}

			int needExp = this.needExp[addCount - 1];
			if (receiveExp >= needExp)
			{
				receiveExp -= needExp;
				addCount++;
			}
			else
			{
				break;
			}
		}

		return receiveExp;
	}

	/// <summary>
	/// Runs the same loop as GetExp but returns the level reached, 2 in that example. Levels stop
	/// at needExp.Length, not at GetMaxLevel, and leftover exp keeps piling up.
	/// </summary>
	public int GetLevel(WeaponData wd, int addExp)
	{
		int addCount = wd.level;
		int receiveExp = wd.exp + addExp;
		while (true)
		{
			if (addCount >= this.needExp.Length)
			{
				break;
			}

			int needExp = this.needExp[addCount - 1];
			if (receiveExp >= needExp)
			{
				receiveExp -= needExp;
				addCount++;
			}
			else
			{
				break;
			}
		}

		return addCount;
	}

    public int GetWeaponGradeUpPrice(int weaponId)
    {
        int grade = GetWeaponGrade(weaponId);
        // Clamps grade-1 into the table, so grades below 1 use the first price and grades past the
        // end use the last.
        int arrayIdx = (grade < 1 ? 0 : (grade >= gradeUpPrices.Length ? gradeUpPrices.Length - 1 : grade - 1));
        return gradeUpPrices[arrayIdx];
    }

	public void GetWeaponGradeNumberMinMax(int grade, out int minIdx, out int maxIdx)
	{
		minIdx = gradeMinIdx[grade];
		maxIdx = gradeMaxIdx[grade];
	}

    public int GetWeaponValue(int grade)
    {
        return weaponValue[grade];
    }

	/// <summary>
	/// Grade 6 gains two levels per transcend up to 50, so transcend 3 gives 46; any grade outside
	/// 1 to 7 gets 50.
	/// </summary>
	public int GetMaxLevel(int grade, int transcend)
	{
		switch(grade)
		{
			case 1:		return 5;
			case 2:		return 10;
			case 3:		return 20;
			case 4:		return 30;
			case 5:		return 40;
			case 6:		return Mathf.Min(40 + (transcend * 2), 50);
            case 7:     return 50;
		}
        return 50;
	}

	public int GetMaxLevel(WeaponData wd)
	{
		int grade = GetWeaponGrade(wd.weaponId);
		bool isLegend = IsLegend(wd.weaponId);
		switch (grade)
		{
		case 1:		return 5;
		case 2:		return 10;
		case 3:		return 20;
		case 4:		return 30;
		case 5:
			return 40;
		case 6:
			return Mathf.Min(40 + (wd.transcendCount * 2), 50);
		case 7:
			return 50;
		}

        // GetWeaponGrade returns only 1 to 7, so a weapon id never reaches this -1.
        return -1;
	}

    public int GetWeaponGrade(int privateId)
    {
		// Ids 495 to 498 are checked before the ranges and map to grades 4 down to 1; otherwise
		// the thresholds 10, 50, 100, 200, 300 and 390 split grades 1 to 6, and anything higher is
		// grade 7.
		switch (privateId)
		{
			case 498:
				return 1;
			case 497:
				return 2;
			case 496:
				return 3;
			case 495:
				return 4;
		}

		if (privateId < 10)
		{
			return 1;
		}

		if (privateId < 50)
		{
			return 2;
		}

        if (privateId < 100)
        {
            return 3;
        }

		if (privateId < 200)
		{
			return 4;
		}

		if (privateId < 300)
		{
			return 5;
		}

        if (privateId < 390)
        {
            return 6;
        }


        return 7;
    }

	/// <summary>
	/// Subtracts the fixed base of 1000, so transcend 0 gives 0, 1 gives 111, and 5 or more gives
	/// 2000.
	/// </summary>
	public float GetCanGetMaxPoint_Transcend(int transcend)
	{
		return GetMaxPoint_Transcend(transcend) - GetWeaponTranscendPoint();
	}

	private float GetMaxPoint_Transcend(int transcend)
	{
		switch (transcend)
		{
			case 0:
				return 1000;
			case 1:
				return 1111;
			case 2:
				return 1330;
			case 3:
				return 2000;
			case 4:
				return 2500;
			default:
				return 3000;
		}
	}

	public float GetWeaponTranscendPoint()
	{
		return 1000;
	}

	/// <summary>
	/// Returns fractions, not percents: at transcend 3 the cap is 2000, so the base is 0.5 and a
	/// transcendExp of 500 adds 0.25.
	/// </summary>
	public float[] GetSuccesspercentForTranscend(WeaponData deskWd)
	{
		float basicPoint = GetWeaponTranscendPoint();
		float canGetMaxPoint = GetMaxPoint_Transcend(deskWd.transcendCount);
		float basicPercent = (float)basicPoint / (float)canGetMaxPoint;
		float curPoint = deskWd.transcendExp;
		float curPercent = curPoint / canGetMaxPoint;

		return new float[] {basicPercent, curPercent};
	}

	public int GetTranscendPrice(int fromTranscend)
	{
		switch (fromTranscend)
		{
			case 0: return 50000;
			case 1: return 65000;
			case 2: return 84500;
			case 3: return 110000;
			case 4: return 143000;
			default: return 186250;
		}
	}

	/// <summary>
	/// Two-colour gradient for a weapon's name: the grade colour on top, fading to half-way to
	/// white at the bottom.
	/// </summary>
	public void GetWeaponGradeColor(int privateId, ref Color32 top, ref Color32 bottom)
	{
		top = GetWeaponGradeColor(privateId);
		// Each channel moves half-way to 255: green (89, 185, 93) gives (172, 220, 174), and alpha
		// is kept.
		bottom = new Color32((byte)((top.r + 255) / 2), (byte)((top.g + 255) / 2), (byte)((top.b + 255) / 2), top.a);
	}

	/// <summary>
	/// Uses the same ranges as GetWeaponGrade but not its special ids, so ids 495 to 498 and grade
	/// 7 all come out white.
	/// </summary>
	public Color32 GetWeaponGradeColor(int privateId)
    {
		if (privateId < 10) // white
		{
			return new Color32(255, 255, 255, 255);
		}

		if (privateId < 50) // green
		{
			return new Color32(89, 185, 93, 255);
		}

		if (privateId < 100) // blue
        {
			return new Color32(55, 160, 215, 255);
        }
		
		if (privateId < 200) // purple
		{
			return new Color32(230, 95, 238, 255);
		}

		if (privateId < 300) // orange
		{
			return new Color32(240, 155, 70, 255);
		}

		if (privateId < 390) // red
		{
			return new Color32(255, 0, 0, 255);
		}

        return new Color32(255, 255, 255, 255);
	}

    public bool IsLegend(int weaponId)
    {
        if (weaponId >= 390 && weaponId < 400)
        {
            return true;
        }
        return false;
    }

	public string GetWeaponName(int weaponId)
	{
		// Falls back to the shared default entry when no localized name exists for this id;
		// GetWeaponInformString does the same for descriptions.
		string keyName = "@WeaponName" + weaponId;
		if (Localization.Exists(keyName))
		{
			return Localization.Get(keyName);
		}
		return Localization.Get("@WeaponNameDefault");
	}

	public string GetWeaponInformString(int weaponId)
	{
		string descKey = "@WeaponDesc" + weaponId;
		if (Localization.Exists(descKey))
		{
			return Localization.Get(descKey);
		}
		return Localization.Get("@WeaponDescDefault");
	}
}

public class WeaponData
{
	public int weaponTableId;
	public int weaponId;
	public int level;
	public int exp;
	public int[] type;
	public int[] stat;
	public int transcendCount;
	public int transcendExp;

	public WeaponData(int weaponTableId_, int weaponId_, int level_, int weaponExp_, int[] types_, int[] stats_, int transcend_ = 0, int transcendExp_ = 0)
	{
		this.weaponTableId = weaponTableId_;
		this.weaponId = weaponId_;
		this.level = level_;
		this.exp = weaponExp_;
		// Only the array references are stored, so later changes to the caller's arrays show up
		// here.
		this.type = types_;
		this.stat = stats_;
		this.transcendCount = transcend_;
		this.transcendExp = transcendExp_;
	}
}

public class WeaponEquipData
{
	private int _groupIdx;

	/// <summary>
	/// A flat array in which group g owns slots g*8 through g*8+7.
	/// </summary>
	public WeaponData[] wds = null;

	private const int MAX_EQUIP_COUNT = 8;

	public WeaponEquipData(int groupIdx_, int[] weaponTableIds)
	{
		_groupIdx = groupIdx_;
		wds = new WeaponData[weaponTableIds.Length];
		for (int i = 0; i < weaponTableIds.Length; ++i)
		{
			wds[i] = PlayerData.Instance.GetWeaponData(weaponTableIds[i]);
		}
	}

	/// <summary>
	/// Checks only the current group's eight slots, so wds must reach (group+1)*8 entries; GetIdx,
	/// by contrast, searches every group.
	/// </summary>
	public bool IsCurEquip(WeaponData wd)
	{
		int resultIdx = _groupIdx * MAX_EQUIP_COUNT;
		for (int i = resultIdx; i < resultIdx + MAX_EQUIP_COUNT; ++i)
		{
			if (wd == wds[i])
			{
				return true;
			}
		}
		return false;
	}

	public int GetIdx(WeaponData wd)
	{
		if (wd == null)
		{
			return -1;
		}

		for (int i = 0; i < wds.Length; ++i)
		{
			if (wds[i] == wd)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Out-of-range and unchanged slots return without a request. An empty slot is sent as -1. The
	/// local slot changes only in the server callback, at the index the server returns.
	/// </summary>
	public void SetIdx(int idx, WeaponData wd, Action callback = null)
	{
		if (idx >= wds.Length)
		{
			return;
		}

		if (wds[idx] == wd)
		{
			return;
		}

		ConnectServer.Instance.WaitEquipWeapon(idx, (wd == null ? -1 : wd.weaponTableId), delegate(int resultIdx, int preTableId) {
			wds[resultIdx] = wd;

			Debug.Log("Callback = " + callback);
			if (callback != null)
			{
				callback();
			}
		});
	}

	public void Clear(WeaponData wd)
	{
		for (int i = 0; i < wds.Length; ++i)
		{
			if (wds[i] == wd)
			{
				SetIdx(i, null);
			}
		}
	}

	/// <summary>
	/// The callback is handed to every matching slot, so it can run once per slot cleared.
	/// </summary>
	public void Clear(int weaponTableId, Action callback = null)
	{
		for (int i = 0; i < wds.Length; ++i)
		{
			if (wds[i] == null)
				continue;

			if (wds[i].weaponTableId == weaponTableId)
			{
				SetIdx(i, null, callback);
			}
		}
	}

	public void SetGroupIdx(int idx, Action callback = null)
	{
		// Groups 2 and up need the Expand_WeaponSet ability; without it, a request for group 2
		// becomes group 0.
		if ((AbillityManager.Instance == null && idx >= 2) || ((AbillityManager.Instance != null) && !AbillityManager.Instance.IsUsing(AbillityType.Expand_WeaponSet) && idx >= 2))
		{
			idx = 0;
		}

		ConnectServer.Instance.WaitChangeWeaponGroup(idx, delegate(int resultGroupIdx) {
			_groupIdx = resultGroupIdx;
			if (callback != null)
			{
				callback();
			}
			return;
		});
	}

	public int GroupIdx
	{
		get { return _groupIdx; }
	}

	private void PrintWds()
	{
		string str = string.Empty;
		// Logs the first three groups, breaking the line every eight slots, so wds needs at least
		// 24 entries.
		for (int i = 0; i < 24; ++i)
		{
			if ((i == 8) || (i == 16))
			{
				str += "\n";
			}

			if (wds[i] == null)
			{
				str += ", -1";
			}
			else
			{
				str += ", " + wds[i].weaponTableId;
			}
		}
		Debug.Log(str);
	}
}

public class WeaponInform
{
	public MySecurityFloat attackPower; // 병기가 몬스터에 주는 데미지
	public MySecurityFloat attackPowerUnit;

	public WeaponInform(MySecurityFloat atkPower, MySecurityFloat atkPowerUnit)
	{
		attackPower = atkPower;
		attackPowerUnit = atkPowerUnit;
	}
}
