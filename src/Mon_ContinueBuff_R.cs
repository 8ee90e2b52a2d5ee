/*
 * An aura that, every 25 fixed updates, gives each character within range of the owner a buff of
 * the set type and level lasting 35. It uses the same vertically doubled distance as the push
 * skill. Fixed-update registration follows OnEnable and OnDisable, and Destroyed also removes it
 * and releases the buff reference taken in Start. When Set runs after the game has started,
 * characters already in range have their existing buff with this skill's id collected.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Mon_ContinueBuff_R : D0_SkillBase
{
	private BuffType _buffType;

	private float _range;

	private float _rangePow;

	private MySecurityFloat _buffLevel;

	private List<Character> _characList;

	private int _count;

	private void Start()
	{
		InitStart();
		if (!(TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed))
		{
			GameManager.Instance.ReferenceBuff(_skillId);
		}
	}

	private void OnEnable()
	{
		// This caches the list object that CharacManager holds at enable time, so later additions
		// to that same list are seen without fetching it again.
		_characList = CharacManager.Instance.characList;
		AddOnlyPlaySceneFixedUpdate();
	}

	private void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		string obj = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
		if (Singleton<ParallelManager>.Instance != null)
		{
			Singleton<ParallelManager>.Instance.DelObj(obj);
		}
		DelOnlyPlaySceneFixedUpdate();
		if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			GameManager.Instance.DestroyedBuff(_skillId);
		}
		base.Destroyed(comp, isImmediate);
	}

	public override void MyFixedUpdate()
	{
		_count++;
		// Duration 35 is longer than the 25-tick pulse, so a character staying in range receives
		// the buff again before 35 ticks pass.
		if (_count >= 25)
		{
			_count = 0;
			if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
			{
				for (int i = 0; i < _characList.Count; i++)
				{
					Character character = _characList[i];
					// An offset of (0, 1) gives a scaled squared distance of 4, which is inside
					// range 3 (9) but outside range 1.5 (2.25).
					Vector2 vector = _charac.myPos - character.myPos;
					vector.y *= 2f;
					if (vector.x * vector.x + vector.y * vector.y < _rangePow)
					{
						// -2 goes where the other skills pass their per-instance buff id.
						Singleton<BuffCollectManager>.Instance.GiveBuff(character, _buffType, 35, _buffLevel, _skillId, -2);
					}
				}
			}
		}
	}

	public void Set(int skillId, BuffType buffType, float range, MySecurityFloat buffLevel)
	{
		BaseSet(skillId);
		_buffType = buffType;
		_range = range;
		_rangePow = range * range;
		_buffLevel = buffLevel;
		// Before the game starts, Set only stores the fields.
		if (!PlayManager.Instance.isGameStart)
		{
			return;
		}
		// Set can run before OnEnable has cached the list, so the list and transform are fetched
		// here if they are still missing.
		if (_characList == null)
		{
			_characList = CharacManager.Instance.characList;
		}
		if (_tf == null)
		{
			_tf = GetComponent<Transform>();
		}
		for (int i = 0; i < _characList.Count; i++)
		{
			Character character = _characList[i];
			Vector2 vector = _charac.myPos - character.myPos;
			vector.y *= 2f;
			if (!(vector.x * vector.x + vector.y * vector.y < _rangePow))
			{
				continue;
			}
			for (int j = 0; j < character.Buffs.Count; j++)
			{
				Buff buff = character.Buffs[j];
				// Only the first buff carrying this skill's id on each character is collected.
				if (buff.bufId == _skillId)
				{
					buff.CollectBuff();
					break;
				}
			}
		}
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> informList = new List<InformData>();
		informList.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[7]
		{
			TargetType.myTeam,
			Mathf.RoundToInt(_range * 10f),
			null,
			null,
			null,
			null,
			null
		}));
		informList.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", new object[7]
		{
			_buffType,
			_buffLevel.Value,
			false,
			null,
			null,
			null,
			null
		}));
		PlayManager.Instance.GetSkillInformStr(informList, out var _, out var informStrSB, out var paramObjs, out var paramTypes);
		// The text shows the range times ten, while the last argument carries it rounded to whole
		// units.
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), Mathf.RoundToInt(_range));
	}
}
