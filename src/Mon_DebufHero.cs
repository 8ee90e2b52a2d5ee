/*
 * Gives every character in CharacManager's list a long-lasting buff of the set type and level. In
 * a fresh game this covers those present when Start runs, and it also covers any later character
 * announced through ac_cp_characBonus. The buffs are tagged with an id drawn from bufPIdPointer,
 * so Destroyed can strip them from each character and from the collect list, and then release the
 * buff reference taken in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Mon_DebufHero : D0_SkillBase
{
	private BuffType _buffType;

	private MySecurityFloat _buffLevel;

	private int _buffPId;

	private void Start()
	{
		InitStart();
		if (!(TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed))
		{
			GameManager.Instance.ReferenceBuff(_skillId);
			// On an in-game load, no id is drawn and no initial buffs are given; the subscription
			// below is still made.
			if (!GameManager.Instance.isLoadingIngame)
			{
				_buffPId = PlayManager.Instance.bufPIdPointer++;
				for (int i = 0; i < CharacManager.Instance.characList.Count; i++)
				{
					Character character = CharacManager.Instance.characList[i];
					Singleton<BuffCollectManager>.Instance.GiveBuff(character, _buffType, 99999999, _buffLevel, _skillId, _buffPId);
				}
			}
			PlayManager.Instance.ac_cp_characBonus += PopedCharac;
		}
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			// The handler is removed before the buffs are stripped, so PopedCharac cannot add
			// another buff during teardown.
			PlayManager.Instance.ac_cp_characBonus -= PopedCharac;
			Singleton<BuffCollectManager>.Instance.DelDeBufInList(_buffPId);
			for (int i = 0; i < CharacManager.Instance.characList.Count; i++)
			{
				Character character = CharacManager.Instance.characList[i];
				character.DelBuff(_buffPId);
			}
			string obj = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
			if (Singleton<ParallelManager>.Instance != null)
			{
				Singleton<ParallelManager>.Instance.DelObj(obj);
			}
			GameManager.Instance.DestroyedBuff(_skillId);
		}
		base.Destroyed(comp, isImmediate);
	}

	private void PopedCharac(Character charac)
	{
		// A newly announced character gets the same _buffPId, so the removal in Destroyed covers
		// it too.
		Singleton<BuffCollectManager>.Instance.GiveBuff(charac, _buffType, 99999999, _buffLevel, _skillId, _buffPId);
	}

	public void Set(int skillId, BuffType buffType, MySecurityFloat buffLevel)
	{
		BaseSet(skillId);
		_buffType = buffType;
		_buffLevel = buffLevel;
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> informList = new List<InformData>();
		// The description shows the targets as all heroes at range 0.
		informList.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[7]
		{
			TargetType.allHeros,
			0,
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
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
}
