/*
 * A monster skill that, each time it is ready, stuns a random set of characters that stand in the
 * normal location. MyFixedUpdate checks every 20 fixed updates and calls PlaySkill. PlaySkill acts
 * only while _isCanBuff is true, then clears it and zeroes _curCount. Set supplies the cooldown,
 * the target count and the stun length. Start registers the buff and arms the skill, and Destroyed
 * releases the buff reference and its particle.
 */
using TaldaNix;

using System.Collections.Generic;
using System.Text;
using UnityEngine;


public sealed class Mon_MindControl : D0_CooltimeSkillBase
{
	private MySecurityInt _heroCount;
	private MySecurityInt _timerFrame;
	int _counter = 0;

    /// <summary>
    /// This is the buff id shared by every stun this skill gives. It stays 0 when Start returns
    /// early during in-game loading.
    /// </summary>
    int _buffPId = 0;

	private void Start()
	{
		InitStart();
		if (TaldaNixManager.IsNotPlayScene || _isDestroyed)
		{
			return;
		}
		// The buff is registered before the loading check, so in a play scene Destroyed always
		// pairs it with DestroyedBuff.
		GameManager.Instance.ReferenceBuff(_skillId);
		if (GameManager.Instance.isLoadingIngame)
		{
			return;
		}
		_isCanBuff = true;
		_curCount = 100000;

        _buffPId = PlayManager.Instance.bufPIdPointer++;

    }

	public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
	{
        string bufName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
        if (Singleton<ParallelManager>.Instance != null)
        {
            Singleton<ParallelManager>.Instance.DelObj(bufName);
        }

		if (!TaldaNixManager.IsNotPlayScene)
		{
            GameManager.Instance.DestroyedBuff(_skillId);
		}

        base.Destroyed(comp, isImmediate);
	}

	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		_counter++;
		if (_counter >= 20)
		{
			_counter = 0;
			PlaySkill();
		}
	}

	private void PlaySkill()
	{
        if (this == null || !_isCanBuff || TaldaNixManager.IsNotPlayScene)
		{
			return;
		}
		List<Character> list = new List<Character>();
		for (int i = 0; i < CharacManager.Instance.characList.Count; i++)
		{
			if (CharacManager.Instance.characList[i].run.MyLocation == Location.normal)
			{
				list.Add(CharacManager.Instance.characList[i]);
			}
		}
		List<Character> list2 = new List<Character>();
		// Picks are drawn without repeats, because each pick is removed from the pool. With 5
		// candidates and _heroCount 3, three distinct characters are stunned. With 2 candidates
		// and _heroCount 8, the loop stops at 2.
		for (int j = 0; j < _heroCount.Value && list.Count > 0; j++)
		{
			int index = UnityEngine.Random.Range(0, list.Count);
			Character item = list[index];
			list2.Add(item);
			list.Remove(item);
		}
		for (int k = 0; k < list2.Count; k++)
		{
			Singleton<BuffCollectManager>.Instance.GiveBuff(list2[k], BuffType.spiritStun, _timerFrame.Value, new MySecurityFloat(0f), _skillId, _buffPId);
		}
		_curCount = 0;
		_isCanBuff = false;
	}

	public void Set(int skillId, int coolTimeFrame, int heroCount, int timerFrame)
	{
		BaseSet(skillId, null);
		OriginPercent = new MySecurityFloat(100f);
		OriginCooltime = new MySecurityInt(coolTimeFrame, MySecurity.MySecurityType.none);
		_timerFrame = new MySecurityInt(timerFrame, MySecurity.MySecurityType.none);
		_heroCount = new MySecurityInt(heroCount, MySecurity.MySecurityType.none);
	}

	public void Str_Inform(int heroCount, int timerSecs, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(string.Format(Localization.Get("@CS_MindControl"), heroCount, timerSecs));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> infoms = new List<InformData>();
        infoms.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB",
			new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }));
		// The array has one slot per Str_Inform parameter: two values, then nulls for its four ref
		// arguments. A change to that signature needs a matching change here.
		infoms.Add(new InformData(SkillInformType.InformA, "Str_Inform",
			new object[] { _heroCount.Value, Mathf.RoundToInt(_timerFrame.Value / 60f), null, null, null, null }, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(infoms, out MySecurityInt tmpVal, out var sb, out var paramObjs, out var paramTypes, 0, false);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}
}
