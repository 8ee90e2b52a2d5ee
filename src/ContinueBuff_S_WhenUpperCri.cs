/*
 * Grants the owning character a flat attack buff while its combined critical chance stays at or
 * above the threshold, checking on every 30th play-scene fixed update. Start registers the skill
 * id with GameManager.ReferenceBuff and Destroyed releases it with DestroyedBuff, so those two
 * calls stay paired over the component's life.
 */
using UnityEngine;

public sealed class ContinueBuff_S_WhenUpperCri : D0_SkillBase
{
    private int _count;
	private int _preNearCount;

	public ContinueBuff_S_WhenUpperCri()
	{
		
	}
	private void Start()
	{
		InitStart();
		GameManager.Instance.ReferenceBuff(_skillId);
	}
	private void OnEnable()
	{
		AddOnlyPlaySceneFixedUpdate();
	}
	private void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if(!_charac.IsContain(Character.CharacType.ComposeChart))
		{
			string buffPKey = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
			BaseObjPoolManager.DeleteObj(buffPKey);
		}

		GameManager.Instance.DestroyedBuff(_skillId);

		base.Destroyed(comp, isImmediate);
	}
    public override void MyFixedUpdate()
    {
        // Counts fixed-update ticks; the check below runs only when the count reaches 30, then the
        // count restarts from zero.
        _count++;

        if (_count >= 30)
        {
            _count = 0;

            if (TaldaNix.TaldaNixManager.IsNotPlayScene || _charac.IsContain(Character.CharacType.ComposeChart))
                return;

            // Bonus and base critical percent are summed, e.g. 25 + 15 = 40 passes the 39.9 test
            // while 25 + 14.8 = 39.8 does not.
            float criP = _charac.attack.BonusCriticalPercent.Value + _charac.attack.CriticalPercent.Value;

            if (criP >= 39.9f)
            {
                // 50 * 10000 evaluates to 500000, the amount written in the description text that
                // Set builds.
                Singleton<BuffCollectManager>.Instance.GiveBuff(
                _charac,
                BuffType.fixAtkPower, 60, new MySecurityFloat(50 * 10000),
                _skillId,
                -2);
            }
            else
            {
                // Below the threshold, only the first buff on the character whose bufId equals
                // this skill id is handed to CollectBuff.
                for (int i = 0; i < _charac.Buffs.Count; i++)
                {
                    Buff buff = _charac.Buffs[i];
                    if (buff.bufId == _skillId)
                    {
                        buff.CollectBuff();
                        break;
                    }
                }

            }
        }
    }

    public void Set(int skillId)
    {
        BaseSet(skillId, null);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId),
                "크리티컬 확률이 40% 이상일 경우 공격력이 500000 증가한다.", new object[] { }, new Srlz_SkillInform.ParamType[] { });
    }

    public override void UpdateSkillInformValue()
    {
    }
}
