/*
 * Gives monsters the antiDamage debuff at level 0 with the owner as its source. In a fresh game
 * this covers the monsters present at Start, and it also covers each new one announced through
 * ac_cp_monBonus. Start skips the owner, while GiveBuff itself skips only event monsters. The
 * debuffs carry an id from bufPIdPointer, which Destroyed uses to remove them from the collect
 * list and from every monster before releasing the debuff reference taken in Start.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class Mon_MakeAntiDamageToAll : D0_SkillBase
{
	private int _buffPId;

	private void Start()
	{
		InitStart();
		if (!(TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed))
		{
			GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(DebuffType.antiDamage));
			PlayManager.Instance.ac_cp_monBonus += GiveBuff;
			if (!GameManager.Instance.isLoadingIngame)
			{
				// On an in-game load this is skipped, so no id is drawn and no initial debuffs are
				// given.
				_buffPId = PlayManager.Instance.bufPIdPointer++;
				foreach (Character monster in MonsterManager.Instance.monsterList)
				{
					if (monster != _charac)
					{
						// The int argument is ignored; it lets GiveBuff match the (Character, int)
						// handler shape of ac_cp_monBonus.
						GiveBuff(monster, 0);
					}
				}
			}
		}
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (!TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			PlayManager.Instance.ac_cp_monBonus -= GiveBuff;
			Singleton<BuffCollectManager>.Instance.DelDeBufInList(_buffPId);
			foreach (Character monster in MonsterManager.Instance.monsterList)
			{
				monster.DelBuff(_buffPId);
			}
			string obj = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
			Singleton<ParallelManager>.Instance.DelObj(obj);
			GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(DebuffType.antiDamage));
		}
		base.Destroyed(comp, isImmediate);
	}

	public void GiveBuff(Character charac, int a)
	{
		if (!charac.IsContain(Character.CharacType.Event))
		{
			// Unlike Mon_BuffMons, this passes the owner in the giver slot, with a duration of
			// 99999999.
			Singleton<BuffCollectManager>.Instance.GiveDeBuff(charac, _charac, DebuffType.antiDamage, 99999999, 0f, _skillId, _buffPId);
		}
	}

	public void Set(int skillId)
	{
		BaseSet(skillId);
	}

	public void Str_Inform(ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(Localization.Get("@CS_MakeAntiDamageToAll"));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> informList = new List<InformData>();
		// The four empty slots match Str_Inform's four ref parameters.
		informList.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[4], GetType(), this));
		PlayManager.Instance.GetSkillInformStr(informList, out var _, out var informStrSB, out var paramObjs, out var paramTypes);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
}
