/*
 * Every 30 fixed updates, while the ready flag is set and the owner is at or below 99% HP, this
 * picks one victim, heals the owner by a share of the owner's max HP, and removes the victim: a
 * hero is sold and anything else dies. The victim is either the first other non-event monster or
 * the first other character of the target grade, depending on _isMonsterDrain. A drain or a pass
 * clears _isCanBuff and sets _curCount; this class sets the flag again only in Start. The heal and
 * removal run through CallToMainThread.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class Mon_DrainCharac : D0_CooltimeSkillBase
{
	private bool _isMonsterDrain;

	private MySecurityFloat _hpUpPercent;

	private MySecurityInt _targetGrade;

	private Character _targetCharac;

	private int _counter;

	private void Start()
	{
		InitStart();
		if (!(TaldaNix.TaldaNixManager.IsNotPlayScene || _isDestroyed))
		{
			_isCanBuff = true;
			_curCount = 100000;
		}
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		base.Destroyed(comp, isImmediate);
	}

	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		_counter++;
		if (_counter >= 30)
		{
			_counter = 0;
			PlaySkill();
		}
	}

	public void PlaySkill()
	{
		// Unity overloads ==, so this == null also catches a destroyed component.
		if (this == null || !_isCanBuff)
		{
			return;
		}
		// An owner above 99% HP does not drain; Pass sets the shorter wait instead.
		if (_charac.hp.curHpPercent > 0.99f)
		{
			Pass();
			return;
		}
		Character character = null;
		if (_isMonsterDrain)
		{
			List<Character> monsterList = MonsterManager.Instance.monsterList;
			for (int i = 0; i < monsterList.Count; i++)
			{
				// Monster mode skips the owner by privateIdx and also excludes event monsters.
				if (monsterList[i].privateIdx != _charac.privateIdx && !monsterList[i].IsContain(Character.CharacType.Event))
				{
					character = monsterList[i];
					break;
				}
			}
			if (character == null)
			{
				Pass();
				return;
			}
		}
		else
		{
			List<Character> characList = CharacManager.Instance.characList;
			for (int j = 0; j < characList.Count; j++)
			{
				// Character mode compares id instead, so any character sharing the owner's id is
				// skipped as well.
				if (characList[j].id != _charac.id && characList[j].grade == _targetGrade.Value)
				{
					character = characList[j];
					break;
				}
			}
			if (character == null)
			{
				Pass();
				return;
			}
		}
		Drain(character);
		// A drain restarts _curCount at 0.
		_curCount = 0;
		_isCanBuff = false;
	}

	private void Pass()
	{
		// A skipped attempt starts the count 60 frames below the final cooldown instead of at 0:
		// with _finalCooltime 600, it sets 540.
		_curCount = _finalCooltime.Value - 60;
		_isCanBuff = false;
	}

	private void Drain(Character targetCharac)
	{
		_targetCharac = targetCharac;
		// The victim is kept in a field because Play takes no arguments and runs later; a second
		// Drain before Play runs would overwrite it.
		EmptySingleton<p_PlayManager>.Instance.CallToMainThread(Play);
	}

	private void Play()
	{
		// The heal is a share of the owner's max HP: HP 1000 with hpUpPercent 30 adds 300 to
		// CurHp.
		_charac.hp.CurHp += _charac.hp.HP * _hpUpPercent.Value;
		ObjBase objBase = BaseObjPoolManager.Pop(s_MyName);
		if (objBase != null)
		{
			EmptySingleton<p_CharacControlManager>.Instance.SetParent(objBase.tf, _charac, _tf, Vector3.one, Vector3.zero);
		}
		if (_targetCharac.IsContain(Character.CharacType.Hero))
		{
			_targetCharac.Sell(true);
		}
		else
		{
			_targetCharac.hp.Die(null);
		}
	}

	public void Set(int skillId, bool isMonDrain, float hpUpPercent, int targetGrade, int coolTimeFrame, string particleName)
	{
		BaseSet(skillId, particleName, 5);
		OriginPercent = new MySecurityFloat(100f);
		_targetGrade = new MySecurityInt(targetGrade);
		_isMonsterDrain = isMonDrain;
		_hpUpPercent = new MySecurityFloat(hpUpPercent * 0.01f);
		// The cooldown is counted in frames; the description divides it by 60 to show seconds.
		OriginCooltime = new MySecurityInt(coolTimeFrame);
	}

	public void Str_Inform(bool isMonDrain, int characGrade, int i_recoveryPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		// The target phrase depends on the drain mode, and the grade appears only in the hero
		// phrase.
		string arg = ((!isMonDrain) ? string.Format(Localization.Get("@CS_HeroOfGrade"), characGrade) : string.Format(Localization.Get("@CS_MonsterOfLine")));
		informStrSB.Append(string.Format(arg + " " + Localization.Get("@CS_DrainAndRecoveryHp"), i_recoveryPercent));
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> informList = new List<InformData>();
		informList.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[7]
		{
			SkillConditionType.cooltime,
			_isFixCondition,
			FinalCooltime.Value / 60f,
			null,
			null,
			null,
			null
		}));
		informList.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[7]
		{
			_isMonsterDrain,
			_targetGrade.Value,
			Mathf.RoundToInt(_hpUpPercent.Value * 100f),
			null,
			null,
			null,
			null
		}, GetType(), this));
		PlayManager.Instance.GetSkillInformStr(informList, out var _, out var informStrSB, out var paramObjs, out var paramTypes);
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
}
