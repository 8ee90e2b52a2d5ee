/*
 * Gives the owning character a buff that grows with how many listed partner characters stand near
 * it, and builds the skill's description text. Set stores the settings and, once the game has
 * started, does a first count straight away. After that, OnEnable registers MyFixedUpdate, which
 * counts again every 30 calls. Both counts use the same elliptical range test and the same rule
 * for reissuing the buff when the count changes. Characters of the ComposeChart type get neither
 * counts nor buffs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class SpecialBuff : D0_SkillBase
{
	private void Start()
	{
		// ReferenceBuff here is matched by DestroyedBuff in Destroyed, both keyed by _skillId.
		base.InitStart();
		GameManager.Instance.ReferenceBuff(this._skillId);
	}

	private void OnEnable()
	{
		// The PvP roster is used when _isPvp is set, otherwise the normal one; Set repeats this
		// choice when it runs before OnEnable.
		this._characList = ((!this._isPvp) ? CharacManager.Instance.characList : Singleton<PvpCharacManager>.Instance.pvpCharacList);
		base.AddOnlyPlaySceneFixedUpdate();
	}

	private void OnDisable()
	{
		// Unregisters the fixed update that OnEnable registered, so a disabled buff stops
		// counting.
		base.DelOnlyPlaySceneFixedUpdate();
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		// ComposeChart characters never show the buff particle, so only other characters return
		// the pooled particle object for this skill.
		if (!this._charac.IsContain(Character.CharacType.ComposeChart))
		{
			string obj_name = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(this._skillId)];
			BaseObjPoolManager.DeleteObj(obj_name);
		}
		GameManager.Instance.DestroyedBuff(this._skillId);
		base.Destroyed(comp, isImmediate);
	}

	/// <summary>
	/// Runs once per play-scene fixed update; only every 30th call does any work.
	/// </summary>
	public override void MyFixedUpdate()
	{
		this._count++;
		if (this._count < 30)
		{
			return;
		}
		this._count = 0;
		// These checks run only on the 30th call, after the counter is reset, so a skipped pass
		// still waits another 30 calls.
		if (global::TaldaNix.TaldaNixManager.IsNotPlayScene || this._charac.IsContain(Character.CharacType.ComposeChart))
		{
			return;
		}
		int num = 0;
		for (int i = 0; i < this._characList.Count; i++)
		{
			Character character = this._characList[i];
			// The owner never counts itself, and only characters whose id is in _characIdList
			// count.
			if (!(character == this._charac) && this._characIdList.Contains(character.id))
			{
				Vector2 vector = (Vector2)this._tf.position - character.myPos;
				// Doubling y makes the range an ellipse half as tall as it is wide: with range 5
				// (_rangePow 25), an offset of (3, 1.5) gives 9 + 9 = 18 and counts, while (3, 2)
				// gives 9 + 16 = 25 and does not.
				vector.y *= 2f;
				if (vector.x * vector.x + vector.y * vector.y < this._rangePow)
				{
					num++;
					// The count stops at _maxCount, so the buff level never goes above _buffLevel
					// times _maxCount.
					if (num >= this._maxCount)
					{
						break;
					}
				}
			}
		}
		// When nobody is near, no buff is given or removed here; only _preNearCount drops to 0.
		if (num > 0)
		{
			if (num == this._preNearCount)
			{
				// An unchanged count gives the same level again, e.g. level 10 with 3 partners
				// gives 30.
				Singleton<BuffCollectManager>.Instance.GiveBuff(this._charac, this._buffType, 40, new MySecurityFloat(this._buffLevel.Value * (float)num), this._skillId, -2);
			}
			else
			{
				// A changed count collects the buff already on the owner and gives one at the new
				// level. If no buff with this skill id is present yet, as when the count rises
				// from 0, nothing is given this pass; the next pass with the same count takes the
				// branch above.
				foreach (Buff buff in this._charac.Buffs)
				{
					if (buff.bufId == this._skillId)
					{
						buff.CollectBuff();
						Singleton<BuffCollectManager>.Instance.GiveBuff(this._charac, this._buffType, 40, new MySecurityFloat(this._buffLevel.Value * (float)num), this._skillId, -2);
						break;
					}
				}
			}
		}
		this._preNearCount = num;
	}

	/// <summary>
	/// Stores the settings and, when the game has already started, runs the same count as
	/// MyFixedUpdate at once instead of waiting for the first 30-call interval. The only difference
	/// is the value 30 passed to GiveBuff, where MyFixedUpdate passes 40.
	/// </summary>
	public void Set(int skillId, List<int> characIds, BuffType buffType, float range, MySecurityFloat buffLevel, int maxCount)
	{
		base.BaseSet(skillId, null, 5);
		this._buffType = buffType;
		this._range = range;
		this._rangePow = range * range;
		this._buffLevel = buffLevel;
		this._maxCount = maxCount;
		this._characIdList = characIds;
		if (PlayManager.Instance.isGameStart && !this._charac.IsContain(Character.CharacType.ComposeChart))
		{
			// Set can run before OnEnable or before _tf is assigned, so both are filled in here
			// when still null.
			if (this._characList == null)
			{
				this._characList = ((!this._isPvp) ? CharacManager.Instance.characList : Singleton<PvpCharacManager>.Instance.pvpCharacList);
			}
			if (this._tf == null)
			{
				this._tf = base.GetComponent<Transform>();
			}
			int num = 0;
			for (int i = 0; i < this._characList.Count; i++)
			{
				Character character = this._characList[i];
				if (!(character == this._charac) && this._characIdList.Contains(character.id))
				{
					Vector2 vector = (Vector2)this._tf.position - character.myPos;
					vector.y *= 2f;
					if (vector.x * vector.x + vector.y * vector.y < this._rangePow)
					{
						num++;
						if (num >= this._maxCount)
						{
							break;
						}
					}
				}
			}
			if (num > 0)
			{
				if (num == this._preNearCount)
				{
					Singleton<BuffCollectManager>.Instance.GiveBuff(this._charac, this._buffType, 30, new MySecurityFloat(this._buffLevel.Value * (float)num), this._skillId, -2);
				}
				else
				{
					foreach (Buff buff in this._charac.Buffs)
					{
						if (buff.bufId == this._skillId)
						{
							buff.CollectBuff();
							Singleton<BuffCollectManager>.Instance.GiveBuff(this._charac, this._buffType, 30, new MySecurityFloat(this._buffLevel.Value * (float)num), this._skillId, -2);
							break;
						}
					}
				}
			}
			this._preNearCount = num;
		}
	}

	/// <summary>
	/// Builds the description text and the parameter list that its numbered placeholders refer to.
	/// The wording depends on whether more than one partner can count.
	/// </summary>
	public override void UpdateSkillInformValue()
	{
		// Needs at least one id in _characIdList. The names are joined with ", ", e.g. three ids
		// give "A, B, C".
		string characName = GameManager.Instance.GetCharacName(this._characIdList[0]);
		for (int i = 1; i < this._characIdList.Count; i++)
		{
			characName += ", ";
			characName += GameManager.Instance.GetCharacName(this._characIdList[i]);
		}
		StringBuilder stringBuilder = new StringBuilder();
		MySecurityInt mySecurityInt = new MySecurityInt(0, MySecurity.MySecurityType.none);
		List<object> list = new List<object>();
		List<Srlz_SkillInform.ParamType> list2 = new List<Srlz_SkillInform.ParamType>();
		// Parameter order is the range times 10 (tagged as a range), the joined names, then the
		// buff name. GetPostStr may append more entries, and the multi-partner text adds _maxCount
		// last.
		list.Add(this._range * 10f);
		list.Add(characName);
		list.Add(BuffManager.GetName(this._buffType));
		list2.Add(Srlz_SkillInform.ParamType.range);
		list2.Add(Srlz_SkillInform.ParamType.none);
		list2.Add(Srlz_SkillInform.ParamType.none);
		if (this._maxCount <= 1)
		{
			StringBuilder stringBuilder2 = stringBuilder;
			string format = Localization.Get("@CSAB_SpecialBuff0");
			object[] array = new object[10];
			// Each group of "{", the counter value and "}" is passed into the localized format, so
			// the output keeps a numbered placeholder for the matching entry of list.
			array[0] = "{";
			object[] array2 = array;
			int num = 1;
			MySecurityInt mySecurityInt2 = mySecurityInt;
			int value = mySecurityInt2.Value;
			mySecurityInt2.Value = value + 1;
			array2[num] = value;
			array[2] = "}";
			array[3] = "{";
			object[] array3 = array;
			int num2 = 4;
			MySecurityInt mySecurityInt3 = mySecurityInt;
			value = mySecurityInt3.Value;
			mySecurityInt3.Value = value + 1;
			array3[num2] = value;
			array[5] = "}";
			array[6] = "{";
			object[] array4 = array;
			int num3 = 7;
			MySecurityInt mySecurityInt4 = mySecurityInt;
			value = mySecurityInt4.Value;
			mySecurityInt4.Value = value + 1;
			array4[num3] = value;
			array[8] = "}";
			array[9] = BuffManager.GetPostStr(this._buffType, this._buffLevel.Value, ref mySecurityInt, ref list, ref list2);
			stringBuilder2.Append(string.Format(format, array));
		}
		else
		{
			StringBuilder stringBuilder3 = stringBuilder;
			string format2 = Localization.Get("@CSAB_SpecialBuff1");
			object[] array5 = new object[13];
			array5[0] = "{";
			object[] array6 = array5;
			int num4 = 1;
			MySecurityInt mySecurityInt5 = mySecurityInt;
			int value = mySecurityInt5.Value;
			mySecurityInt5.Value = value + 1;
			array6[num4] = value;
			array5[2] = "}";
			array5[3] = "{";
			object[] array7 = array5;
			int num5 = 4;
			MySecurityInt mySecurityInt6 = mySecurityInt;
			value = mySecurityInt6.Value;
			mySecurityInt6.Value = value + 1;
			array7[num5] = value;
			array5[5] = "}";
			array5[6] = "{";
			object[] array8 = array5;
			int num6 = 7;
			MySecurityInt mySecurityInt7 = mySecurityInt;
			value = mySecurityInt7.Value;
			mySecurityInt7.Value = value + 1;
			array8[num6] = value;
			array5[8] = "}";
			array5[9] = BuffManager.GetPostStr(this._buffType, this._buffLevel.Value, ref mySecurityInt, ref list, ref list2);
			array5[10] = "{";
			object[] array9 = array5;
			int num7 = 11;
			MySecurityInt mySecurityInt8 = mySecurityInt;
			value = mySecurityInt8.Value;
			mySecurityInt8.Value = value + 1;
			array9[num7] = value;
			array5[12] = "}";
			stringBuilder3.Append(string.Format(format2, array5));
			// _maxCount is appended after GetPostStr, so it matches the last placeholder written
			// into array5.
			list.Add(this._maxCount);
			list2.Add(Srlz_SkillInform.ParamType.none);
		}
		// The range is rounded to an int for the final argument, e.g. 2.6 becomes 3.
		this.mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(this._skillId), stringBuilder.ToString(), list.ToArray(), list2.ToArray(), Mathf.RoundToInt(this._range));
	}

	private BuffType _buffType;

	private int _maxCount;

	private float _range;

	/// <summary>
	/// Squared range, compared against squared distances so that no square root is needed.
	/// </summary>
	private float _rangePow;

	private MySecurityFloat _buffLevel;

	private List<Character> _characList;

	/// <summary>
	/// Ids of the characters that count as partners; the owner is skipped even if its id is listed.
	/// </summary>
	private List<int> _characIdList;

	/// <summary>
	/// Fixed-update counter that resets to 0 at 30.
	/// </summary>
	private int _count;

	/// <summary>
	/// Partner count from the last check. It decides whether the buff is given again as it is or
	/// collected and reissued at a new level.
	/// </summary>
	private int _preNearCount;
}
