/*
 * A monster skill that gives its character an HP regeneration debuff once its HP fraction falls
 * below a threshold. The buff is removed when HP is back above 99 percent. The coroutine polls
 * every 0.25 seconds. _isGived marks that the buff is active, and _isFinished that the cycle is
 * over, so the skill fires once per character. During in-game loading, Start defers the coroutine
 * to LoadComp, which does not restart a finished skill.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TaldaNix;
using UnityEngine;


public sealed class Mon_RecoveryWhenDangerous : D0_SkillBase
{
	int _buffPId = 0;

	private MySecurityFloat _limitHpPercent;

	private MySecurityFloat _upHpPercent;

	private bool _isGived;

	private bool _isFinished;

	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
        GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(DebuffType.hpRegen));
		if (GameManager.Instance.isLoadingIngame)
		{
            PlayManager.Instance.loadCompAction += LoadComp;
			return;
		}
        // This line is reached only when not loading, so on the LoadComp path _buffPId stays 0.
        _buffPId = PlayManager.Instance.bufPIdPointer++;

		StartCoroutine(_CheckAndBuff());
	}

	private void LoadComp()
	{
		if (!_isFinished)
		{
			StartCoroutine(_CheckAndBuff());
		}
	}

	private IEnumerator _CheckAndBuff()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.25f);
			if (_isGived)
			{
				// curHpPercent is compared as a fraction: against 0.99 here, and against the Set
				// percent divided by 100 below.
				if (_charac.hp.curHpPercent > 0.99f)
				{
					_charac.DirectDelBuff(_buffPId);

					string bufName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(DebuffType.hpRegen))];
                    if (Singleton<ParallelManager>.Instance != null)
                    {
                        Singleton<ParallelManager>.Instance.DelObj(bufName);
                    }
					_isFinished = true;
					yield break;
				}
			}
			else if (_charac.hp.curHpPercent < _limitHpPercent.Value)
			{
				_isGived = true;
				// The regen value is max HP times the Set rate. With limit 30 and up 5 on HP 1000,
				// the buff starts below 0.3 with a value of 50.
				Singleton<BuffCollectManager>.Instance.GiveDeBuff(_charac, _charac, DebuffType.hpRegen, 99999999, _charac.hp.HP * _upHpPercent.Value, _skillId, _buffPId);
			}
		}
	}

	public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
	{
		// Clearing _isGived first means a second Destroyed call skips removing the buff again.
		if (_isGived)
		{
			_isGived = false;
			string bufName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(DebuffType.hpRegen))];
            if (Singleton<ParallelManager>.Instance != null)
            {
                Singleton<ParallelManager>.Instance.DelObj(bufName);
            }
			_charac.DelBuff(_buffPId);
		}

		if (!TaldaNixManager.IsNotPlayScene)
		{
            GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(DebuffType.hpRegen));
		}
        base.Destroyed(comp, isImmediate);
	}

	public void Set(int skillId, float limitHpPercent, float upHpPercent)
	{
		BaseSet(skillId, null);
		_limitHpPercent = new MySecurityFloat(limitHpPercent * 0.01f);
		_upHpPercent = new MySecurityFloat(upHpPercent * 0.01f);
	}

	public void Str_Inform(int i_untilHpPercent, int i_recoveryPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(string.Format(Localization.Get("@CS_GetHpRegenUntilHpFull"), i_untilHpPercent, i_recoveryPercent));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> infoms = new List<InformData>();

        infoms.Add(new InformData(SkillInformType.InformA, "Str_Inform",
            new object[] { Mathf.RoundToInt(_limitHpPercent.Value * 100f), Mathf.RoundToInt(_upHpPercent.Value * 100f), null, null, null, null }, GetType(), this));
        PlayManager.Instance.GetSkillInformStr(infoms, out MySecurityInt tmpVal, out var sb, out var paramObjs, out var paramTypes, 0, false);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}
}
