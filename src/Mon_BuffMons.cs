/*
 * Gives every monster a long-lasting debuff of the configured type and level. In a fresh game this
 * covers the monsters present when Start runs, and it also covers each new monster announced
 * through ac_cp_monBonus. Every debuff is tagged with a per-instance id drawn from bufPIdPointer,
 * so Destroyed can remove exactly these from the collect list and from each monster. Start and
 * Destroyed also pair a reference and a release of the debuff id with GameManager.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Mon_BuffMons : D0_SkillBase
{
	private DebuffType _debuffType;

	private MySecurityFloat _buffLevel;

	private int _buffPId;

	private void Start()
	{
		InitStart();
		if (!(TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed))
		{
			GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(_debuffType));
			PlayManager.Instance.ac_cp_monBonus += PopedNewMonster;
			// When loading in-game, no id is drawn and no initial debuffs are given; only the
			// subscription above is made.
			if (!GameManager.Instance.isLoadingIngame)
			{
				// Post-increment: this skill takes the current pointer value and advances it, so
				// the next buff source gets a different id.
				_buffPId = PlayManager.Instance.bufPIdPointer++;
				for (int i = 0; i < MonsterManager.Instance.monsterList.Count; i++)
				{
					GiveBuff(MonsterManager.Instance.monsterList[i]);
				}
			}
		}
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			Singleton<BuffCollectManager>.Instance.DelDeBufInList(_buffPId);
			for (int i = 0; i < MonsterManager.Instance.monsterList.Count; i++)
			{
				Character character = MonsterManager.Instance.monsterList[i];
				character.DelBuff(_buffPId);
			}
			PlayManager.Instance.ac_cp_monBonus -= PopedNewMonster;
			string obj = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
			if (Singleton<ParallelManager>.Instance != null)
			{
				Singleton<ParallelManager>.Instance.DelObj(obj);
			}
			GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(_debuffType));
		}
		base.Destroyed(comp, isImmediate);
	}

	private void PopedNewMonster(Character monCharac, int a)
	{
		GiveBuff(monCharac);
	}

	private void GiveBuff(Character monCharac)
	{
		// Duration 99999999 keeps the debuff on for practical purposes; the giver slot is null
		// here, whereas Mon_MakeAntiDamageToAll passes its owner.
		Singleton<BuffCollectManager>.Instance.GiveDeBuff(monCharac, null, _debuffType, 99999999, _buffLevel.Value, _skillId, _buffPId);
	}

	public void Set(int skillId, DebuffType debuffType, MySecurityFloat buffLevel)
	{
		BaseSet(skillId);
		_debuffType = debuffType;
		_buffLevel = buffLevel;
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> informList = new List<InformData>();
		// The description shows the targets as all monsters with range 0, then the debuff with a
		// display duration of 999999999.
		informList.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[7]
		{
			TargetType.allMons,
			0,
			null,
			null,
			null,
			null,
			null
		}));
		informList.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[8]
		{
			_debuffType,
			999999999,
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
