/*
 * A passive monster skill that gives its own character an HP regeneration debuff scaled by how
 * many other monsters are on the field. A coroutine started in Start polls the count every half
 * second and calls UpdateBuff only when the count changes. UpdateBuff swaps the old buff for a new
 * one under a fresh buff id. Start also sets IsAntiBlood, and Destroyed clears it along with the
 * buff, its particle and the buff reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TaldaNix;
using UnityEngine;


public sealed class Mon_RecoveryPerMonCount : D0_SkillBase
{
	int _buffPId = 0;

	private MySecurityFloat _unitRegenPercent;

	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
		GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(DebuffType.hpRegen));
		StartCoroutine(_CheckAndBuff());
		if (_charac.hp)
		{
			_charac.hp.IsAntiBlood = true;
		}
	}

	private IEnumerator _CheckAndBuff()
	{
		int preMonCount = 0;
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
            // The count leaves out event objects and one more monster. Because preMonCount starts
            // at 0, a first count of 0 causes no update.
            int monCount = MonsterManager.Instance.monsterList.Count - PlayManager.Instance.EventObjCount - 1;
			if (preMonCount != monCount)
			{
				UpdateBuff(monCount);
			}
			preMonCount = monCount;
		}

	}

	private void UpdateBuff(int monCount)
	{
		// The previous buff is removed first, so this skill keeps at most one regen buff. A count
		// of 0 or less leaves none.
		_charac.DirectDelBuff(_buffPId);
		if (monCount <= 0)
		{
			return;
		}
        
		_buffPId = PlayManager.Instance.bufPIdPointer++;
        // The regen value is count times max HP times the unit rate. With Set(id, 2), 5 monsters
        // and HP 1000, it is 5 × 1000 × 0.02 = 100.
        Singleton<BuffCollectManager>.Instance.GiveDeBuff(_charac, _charac, DebuffType.hpRegen, 99999999, monCount * _charac.hp.HP * _unitRegenPercent.Value, _skillId, _buffPId);
	}

	public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
	{
		if (!TaldaNixManager.IsNotPlayScene)
		{
            string bufName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(DebuffType.hpRegen))];
            if (Singleton<ParallelManager>.Instance != null)
            {
                Singleton<ParallelManager>.Instance.DelObj(bufName);
            }
            _charac.DelBuff(_buffPId);

			if (_charac.hp)
			{
				_charac.hp.IsAntiBlood = false;
			}

            GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(DebuffType.hpRegen));
		}
		
        base.Destroyed(comp, isImmediate);

	}
	public void Set(int skillId, float regenPercentPerMonCount)
	{
		BaseSet(skillId, null);
		// The rate is stored as a fraction, and UpdateSkillInformValue multiplies it by 100 again
		// for display.
		_unitRegenPercent = new MySecurityFloat(regenPercentPerMonCount * 0.01f);
	}

	public void Str_Inform(float f_recoveryPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		string header = string.Format(Localization.Get("@CS_MonsterOfLine"));
		informStrSB.Append(string.Format(header + " " + Localization.Get("@CS_HpRegenPerMonCount"), f_recoveryPercent));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> infoms = new List<InformData>();

		infoms.Add(new InformData(SkillInformType.InformA, "Str_Inform",
			new object[] { _unitRegenPercent.Value * 100f, null, null, null, null }, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(infoms, out MySecurityInt tmpVal, out var sb, out var paramObjs, out var paramTypes, 0, false);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}
}
