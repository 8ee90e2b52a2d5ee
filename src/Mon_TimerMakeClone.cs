/*
 * A monster skill that spawns copies of its own monster each time its cooldown allows. PlaySkill
 * runs as soon as MyFixedUpdate sees _isCanBuff. It pops _popCountPerTimer clones through
 * PopClone, then clears _isCanBuff and zeroes _curCount. _cloneFieldCount tracks the live clones.
 * The first spawn gives the original an antiDamage debuff, and DeadClone removes it when the count
 * returns to 0. After in-game loading, LoadComp hooks DeadClone onto the other monsters that share
 * this id.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;

using TaldaNix;


public sealed class Mon_TimerMakeClone : D0_CooltimeSkillBase
{
	private const string s_Character = "Character";
	private const string s_GiveGoldWhenDie = "GiveGoldWhenDie";

	private int _popCountPerTimer;
	int _buffPId = 0;

	private MySecurityInt _cloneFieldCount;

	private void Awake()
	{
        if (TaldaNixManager.IsNotPlayScene)
		{
			return;
		}
        base.Awake();
		// The count is created only if it is not already set, so a value present before Awake is
		// kept.
		if (_cloneFieldCount == null)
		{
			_cloneFieldCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
		}
	}

	private void Start()
	{
		InitStart();
        GameManager.Instance.ReferenceBuff(DebuffManager.GetDebuffId(DebuffType.antiDamage));
		if (GameManager.Instance.isLoadingIngame)
		{
            PlayManager.Instance.loadCompAction += LoadComp;
			return;
		}
		_isCanBuff = true;
		_curCount = 100000;
	}

	private void LoadComp()
	{
		foreach (Character mon in MonsterManager.Instance.monsterList)
		{
			if (mon != _charac && mon.id == _charac.id)
			{
				mon.hp.additionalDie += DeadClone;
			}
		}
	}

	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		if (!_isCanBuff)
		{
			return;
		}
		PlaySkill();
	}

	public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
	{
        GameManager.Instance.DestroyedBuff(DebuffManager.GetDebuffId(DebuffType.antiDamage));
        base.Destroyed(comp, isImmediate);
	}

	private void DeadClone(Character monCharac)
	{
		// Each clone unhooks itself, so its death is counted only once.
		monCharac.hp.additionalDie -= DeadClone;
		_cloneFieldCount.Value--;
		// For example, two clones bring the count to 2. The first death leaves 1 and the buff
		// stays. The second death reaches 0 and removes the buff.
		if (_cloneFieldCount.Value == 0)
		{
			_charac.DelBuff(_buffPId);
		}
	}

	public void PlaySkill()
	{

		int monId = _charac.id;
        string characName = GameManager.Instance.s_CharacNames[monId];
		for (int i = 0; i < _popCountPerTimer; ++i)
		{
			PopClone(monId, characName);
		}
		_curCount = 0;
		_isCanBuff = false;

	}

	private void PopClone(int monId, string characName)
	{
		var objBase = BaseObjPoolManager.NoActivePopList("mon");

		var monCharac = objBase.GetComp<Character>(s_Character);
		// The clone takes 40 percent of the original's max HP and defense and the same run speed.
		// Its height comes from the monster table, and its shadow scale is halved.
		var monsterInform = new MonsterInform(monId, _charac.AttributeType, 0.5f,
			GameManager.Instance.monsterInform[monId].height, GameManager.Instance.monsterInform[monId].shadowScale * 0.5f,
            new MySecurityFloat(_charac.hp.HP * 0.4f), new MySecurityFloat(_charac.hp.Def.Value * 0.4f),
            new MySecurityFloat(_charac.monRun.RunSpeed),
            100);
		PlayManager.Instance.UpdateMonsterInform(monCharac, in monsterInform);
		// The clone starts at a random whole distance behind the original's. A TotDistanceRun of
		// 37.8 gives Range(0, 37), that is 0 to 36.
		monCharac.monRun.SetFromTotDistance(UnityEngine.Random.Range(0, (int)_charac.monRun.TotDistanceRun), true);

		if (PlayManager.Instance.ac_cp_monBonus != null)
		{
			PlayManager.Instance.ac_cp_monBonus(monCharac, 1);
		}

		objBase.go.SetActive(true);
		monCharac.UpdateStatus(true, Character.StatusType.clone);

		_cloneFieldCount.Value++;
		if (_cloneFieldCount.Value == 1)
		{
            // A fresh buff id is taken for each cycle, only when the first live clone appears.
            _buffPId = PlayManager.Instance.bufPIdPointer++;
            Singleton<BuffCollectManager>.Instance.GiveDeBuff(_charac, null, DebuffType.antiDamage, 99999999, 0, _skillId, _buffPId);
		}
		monCharac.hp.additionalDie += DeadClone;
	}

	public void Set(int skillId, int coolTimeFrame, int popCountPerTimer)
	{
		BaseSet(skillId, null);
		_popCountPerTimer = popCountPerTimer;
		OriginCooltime = new MySecurityInt(coolTimeFrame, MySecurity.MySecurityType.none);
	}

	public void Str_Inform(int count, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(string.Format(Localization.Get("@CS_MakeMonClone"), count));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> infoms = new List<InformData>();
		infoms.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB",
			new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }));
		infoms.Add(new InformData(SkillInformType.InformA, "Str_Inform",
			new object[] { _popCountPerTimer, null, null, null, null }, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(infoms, out MySecurityInt tmpVal, out var sb, out var paramObjs, out var paramTypes, 0, false);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), sb.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}
}
