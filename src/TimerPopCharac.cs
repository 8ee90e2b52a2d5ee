using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cooldown skill that, each time it fires on an attack, spawns popCount characters at its owner's
/// position through p_PlayManager. Start hooks PlaySkill into the attack's additionalIncludeAttack
/// outside PvP, and Destroyed unhooks it. PlaySkill clears _isCanBuff and _curCount, so it stays
/// idle until they are set again. UpdateSkillInformValue builds the description from the cooldown
/// and the grade and count given to Set.
/// </summary>
public sealed class TimerPopCharac : D0_CooltimeSkillBase
{
	private MySecurityInt _grade;
	private MySecurityInt _popCount;
	private MyRan myRan;

	private void Start()
	{
        myRan = RandomManager.GetRan();
		InitStart();

		if(_attack != null && !_isPvp)
		{
			_attack.additionalIncludeAttack += PlaySkill;
		}

		// While loading in-game the ready flag and counter are left as they were; otherwise the
		// skill starts ready with a large counter.
		if(GameManager.Instance.isLoadingIngame) return;

		_isCanBuff = true;
		_curCount = 100000;
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if(_attack != null)
		{
			_attack.additionalIncludeAttack -= PlaySkill;
		}

		base.Destroyed(comp, isImmediate);
	}

	public void PlaySkill(Character target, float criVal, float atkPower, int att, bool empty = false)
	{
		if(!_isCanBuff)
		{
			return;
		}

		if(this == null) return;

		// Each spawn rolls first. Below 20, a second roll below 50 picks id 508 and anything else
		// picks 509. Otherwise it takes a random character id of _grade and spawns that id plus
		// 100.
		for(int i = 0; i < _popCount.Value; i++)
		{
            if(myRan.Ran(0, 100) < 20)
            {
                if(myRan.Ran(0, 100) < 50)
                {
                    EmptySingleton<p_PlayManager>.Instance.PopCharacter(null, 508, _charac.myPos, false);
                }
                else
                {
                    EmptySingleton<p_PlayManager>.Instance.PopCharacter(null, 509, _charac.myPos, false);
                }
            }
            else
            {
                int id = PlayManager.Instance.GetRandomCharacId(myRan, _grade.Value);
                EmptySingleton<p_PlayManager>.Instance.PopCharacter(null, id + 100, _charac.myPos, false);
            }
		}

		_curCount = 0;
		_isCanBuff = false;
	}

	public void Set(int skillId, int coolTimeFrame, MySecurityInt grade, MySecurityInt popCount, bool isFixCondition = false)
	{
		// grade and popCount are kept as the passed objects, and the cooltime is given in frames.
		BaseSet(skillId, null, 5);

		_grade = grade;
		_popCount = popCount;
		_isFixCondition = isFixCondition;

		OriginCooltime = new MySecurityInt(coolTimeFrame);
	}

#region OVERRIDE
	/// <summary>
	/// Referred to by the "Str_Inform" string in UpdateSkillInformValue, along with this type and
	/// instance. It only appends the formatted grade and count and leaves the ref lists unchanged.
	/// </summary>
	public void Str_Inform(int grade, int popCount, ref MySecurityInt valP, ref System.Text.StringBuilder informStrSB, ref System.Collections.Generic.List<object> paramObjs, ref System.Collections.Generic.List<Srlz_SkillInform.ParamType> paramTypes)
	{
		informStrSB.Append(string.Format(Localization.Get("@CS_TimerPopCharac"), grade, popCount));
	}

	public override void UpdateSkillInformValue()
	{
		// Entries are read in order: first the cooldown, whose frame count is divided by 60 so 600
		// frames show as 10 s, then the spawn text.
		List<InformData> datas = new List<InformData>();

		//발동조건.쿨타임
		datas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[]{SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null}, null, null));

		datas.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[]{_grade.Value, _popCount.Value, null, null, null, null}, this.GetType(), this));

		PlayManager pm = PlayManager.Instance;
		MySecurityInt valPr;
		System.Text.StringBuilder informStrSB;
		System.Collections.Generic.List<object> paramObjs;
		System.Collections.Generic.List<Srlz_SkillInform.ParamType> paramTypes;

		bool isH = _isFixCondition;
		// Unlike the other skills here, this call passes 0 and _isFixCondition as extra arguments.
		pm.GetSkillInformStr(datas, out valPr, out informStrSB, out paramObjs, out paramTypes, 0, isH);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
#endregion
}
