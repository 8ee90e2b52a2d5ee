/*
 * Cooldown skill that gives its own owner a timed buff when an attack fires while ready, and shows
 * a particle on the owner. Start hooks PlaySkill to the attack's additionalIncludeAttack event and
 * sets the starting readiness. Destroyed unhooks it and releases the particle and the buff
 * reference. PlaySkill clears _isCanBuff and _curCount after giving the buff, leaving the next
 * trigger to the cooldown base class.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class TimerBuff_S : D0_CooltimeSkillBase
{
	private void Start()
	{
		base.InitStart();
		GameManager.Instance.ReferenceBuff(this._skillId);
		if (this._attack != null)
		{
			this._attack.additionalIncludeAttack += this.PlaySkill;
		}
		if (GameManager.Instance.isLoadingIngame)
		{
			return;
		}
		BuffType buffType = this._buffType;
		// percentAtkRate_D starts not ready with a count of 0, so it waits out a cooldown first.
		// Every other buff type is ready at once.
		if (buffType != BuffType.percentAtkRate_D)
		{
			this._isCanBuff = true;
			this._curCount = 100000;
		}
		else
		{
			this._isCanBuff = false;
			this._curCount = 0;
		}
	}

	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (this._attack != null)
		{
			this._attack.additionalIncludeAttack -= this.PlaySkill;
		}
		if (!this._charac.IsContain(Character.CharacType.ComposeChart))
		{
			string obj_name = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(this._skillId)];
			BaseObjPoolManager.DeleteObj(obj_name);
		}
		GameManager.Instance.DestroyedBuff(this._skillId);
		base.Destroyed(comp, isImmediate);
	}

	public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if (!this._isCanBuff)
		{
			return;
		}
		// A destroyed component compares equal to null under Unity's ==, so calls arriving through
		// the event after destruction stop here.
		if (this == null)
		{
			return;
		}
		this._attack.IsFiredSkillObj = true;
		// Unlike the other timer buffs, the owner is passed to Pop here.
		ObjBase objBase = BaseObjPoolManager.Pop(this.s_MyName, this._charac);
		if (objBase != null)
		{
			Vector3 v;
			if (this._posType == PosType.myFloor)
			{
				v = Vector3.zero;
			}
			else if (this._posType == PosType.myMiddle)
			{
				// The particle offset is 0 for myFloor, half the height for myMiddle, and the full
				// height for any other PosType.
				v = Vector3.up * this._charac.height * 0.5f;
			}
			else
			{
				v = Vector3.up * this._charac.height;
			}
			p_CharacControlManager.Instance.SetParent(objBase.tf, this._charac, this._tf, Vector3.one, v);
		}
		// The owner is the only target. Readiness is cleared after the buff is given.
		Singleton<BuffCollectManager>.Instance.GiveBuff(this._charac, this._buffType, this._timerFrame, this._buffLevel, this._skillId, -2);
		this._curCount = 0;
		this._isCanBuff = false;
	}

	public void Set(int skillId, MySecurityFloat percent, BuffType buffType, int coolTime, string particleName, PosType posType, int timerFrame, MySecurityFloat buffLevel, bool isFixCondition = false)
	{
		base.BaseSet(skillId, particleName, 5);
		// isFixCondition is stored for the description and is passed on to GetSkillInformStr.
		this._isFixCondition = isFixCondition;
		base.OriginPercent = percent;
		this._buffType = buffType;
		this._posType = posType;
		this._timerFrame = timerFrame;
		this._buffLevel = buffLevel;
		base.OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
	}

	public override void UpdateSkillInformValue()
	{
		List<InformData> list = new List<InformData>();
		list.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[]
		{
			SkillConditionType.cooltime,
			this._isFixCondition,
			(float)this.FinalCooltime.Value / 60f,
			null,
			null,
			null,
			null
		}, null, null));
		list.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[]
		{
			TargetType.me,
			0,
			null,
			null,
			null,
			null,
			null
		}, null, null));
		list.Add(new InformData(SkillInformType.DurationTime, "Str_DurationTime", new object[]
		{
			this._timerFrame,
			null,
			null,
			null,
			null
		}, null, null));
		list.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", new object[]
		{
			this._buffType,
			this._buffLevel.Value,
			false,
			null,
			null,
			null,
			null
		}, null, null));
		PlayManager instance = PlayManager.Instance;
		List<InformData> list2 = list;
		int lvLogic = 0;
		bool isFixCondition = this._isFixCondition;
		// Unlike the other timer buffs, _isFixCondition is forwarded here as well as inside the
		// first InformData.
		instance.GetSkillInformStr(list2, out MySecurityInt mySecurityInt, out StringBuilder stringBuilder, out List<object> list3, out List<Srlz_SkillInform.ParamType> list4, lvLogic, isFixCondition);
		this.mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(this._skillId), stringBuilder.ToString(), list3.ToArray(), list4.ToArray(), 0);
	}

	private BuffType _buffType;

	private PosType _posType;

	private int _timerFrame;

	private MySecurityFloat _buffLevel;
}
