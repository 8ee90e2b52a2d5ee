/*
 * Runs a channelled fire skill that roots its caster while a damage object is out. When the attack
 * raises its additionalIncludeAttack event, PlaySkill checks the fire condition and pops a pooled
 * object whose DotDealObject gets the damage. It then sets OriRunSpeed to zero and starts a frame
 * countdown. MyFixedUpdate runs that countdown once per fixed tick; at zero it adds the saved
 * speed back, stops the skill motion and pushes the object back to the pool. If an in-game load
 * finishes while the countdown is above zero, LoadComplete fills the pool and pops a new object.
 * Set stores the configuration, and Str_Inform and UpdateSkillInformValue build the description
 * text from it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 해당 스킬은 스킬 오브젝트를 소환합니다.
/// 해당 스킬을 발동시킨 유닛의 이동속도를 0으로 바꾸고, 스킬오브젝트가 사라지면 이를 원래 이동속도로 되돌립니다.
/// </summary>
public sealed class FireContinueObj : D2_SkillAttack_R
{
	#region member, property
	const string s_DotDealObject = "DotDealObject";

	/// <summary>
	/// _timerFrame is the configured length in fixed frames and _curTimerFrame counts down from it.
	/// An idle value of 0 is decremented once to -1 without reaching the restore branch, so only a
	/// countdown started above zero restores speed.
	/// </summary>
	int _timerFrame;
	int _curTimerFrame;

	/// <summary>
	/// The run speed that PlaySkill took from the caster, kept so MyFixedUpdate can add exactly
	/// that amount back.
	/// </summary>
	float _preRunSpeed;

	/// <summary>
	/// The atkPower argument of the last PlaySkill call, read by SetFireOb's damage formula.
	/// </summary>
	float _atkPower;
	ObjBase _fireOb;

	/// <summary>
	/// Format string whose {0}{1}{2} pieces become a numbered placeholder in Str_Inform; while it
	/// is null, UpdateSkillInformValue builds no description.
	/// </summary>
	string _objInformStr;

	#region skill element
	/// <summary>
	/// True places the object at the target's position; false attaches it to the caster.
	/// _isIgnoreDef is passed on to DotDealObject, and _isIgnoreStone makes PlaySkill skip Stone
	/// targets.
	/// </summary>
	bool _isGenToTarget;
	bool _isIgnoreDef;
	bool _isIgnoreStone;
	#endregion	// skill element
	#endregion

	#region MonoBehaviourFunc
	void Start()
	{
		base.InitStart();
		
		if (_attack != null)
		{
			// Destroyed removes this handler again, so the event never calls into a destroyed
			// skill.
			_attack.additionalIncludeAttack += PlaySkill;
		}

		if (GameManager.Instance.isLoadingIngame)
		{
			// The loaded countdown is only acted on once loading completes.
			PlayManager.Instance.loadCompAction += LoadComplete;
		}
	}
	
	void OnEnable()
	{
		AddOnlyPlaySceneFixedUpdate();
	}

	void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}
	#endregion MonoBehaviourFunc

	// overriding
	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (_attack != null) { _attack.additionalIncludeAttack -= PlaySkill; }
		
		base.Destroyed(comp, isImmediate);
	}

	#region private func
	void LoadComplete()
	{
		if (_curTimerFrame <= 0)
		{
			return;
		}
		
		// The pool must hold objects under s_MyName before SetFireOb can pop one.
		BaseObjPoolManager.PreMakeObj("Play/Particles/SkillParticles/Prefabs/", s_MyName, _charac, 9999);

		SetFireOb();
	}
	#endregion // private func

	#region override function
	public override void MyFixedUpdate()
	{
		if (_curTimerFrame < 0)
		{
			return;
		}

		// Example: _timerFrame 180 counts 179, 178 and so on, and the restore below runs on the
		// 180th tick after PlaySkill.
		--_curTimerFrame;

		if (_curTimerFrame == 0)
		{
			// PlaySkill subtracted the full speed, so adding it back returns it to the old value.
			// For example 5 becomes 0 and then 0 + 5 = 5; any other change made meanwhile is kept.
			_charac.run.OriRunSpeed += _preRunSpeed;
			_charac.myAnimation.StopSkillMotion();

			if (_fireOb != null)
			{
				BaseObjPoolManager.HidePush(s_MyName, _fireOb);
			}
		}
	}
	#endregion // override function

	#region public function
	bool SetFireOb()
	{
		// A null pop makes PlaySkill return before the caster's speed or the countdown are
		// touched.
		_fireOb = BaseObjPoolManager.Pop(s_MyName, _charac);

		if (_fireOb == null)
		{
			return false;
		}

		// The damage is FinalAtkPower plus a quarter of atkPower scaled by FinalAtkPercent as a
		// fraction. Example: 10 + 200 × 50 × 0.01 × 0.25 = 35.
		_fireOb.GetComp<DotDealObject>(s_DotDealObject).Set(_charac, FinalAtkPower + _atkPower * FinalAtkPercent * 0.01f * 0.25f, _charac.AttributeType, true, _isIgnoreDef);
		if (_isGenToTarget)
		{
			if (_charac.attack.Target != null)
			{
				_fireOb.pos = _charac.attack.Target.myPos;
			}
			else {
				// With no current target, the object is placed at the first point of the first
				// monster path.
				_fireOb.pos = StageManager.Instance.monPath[0][0];
			}
		}
		else {
			// Parenting to the caster's shape at AtkParticleLocalPos makes the object follow the
			// caster.
			EmptySingleton<p_CharacControlManager>.Instance.SetParent(_fireOb.tf, _charac, _charac.myShape, Vector3.one, _charac.attack.AtkParticleLocalPos);
		}

		return true;
	}
	
	// overriding
	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		// The this == null test uses Unity's destroyed-object comparison, so a destroyed component
		// does nothing.
		if (!CheckSkillConditionType(_skillConditionType, targetCharac, att) || this == null)
		{
			return;
		}

		if (_isIgnoreStone && targetCharac.IsContain(Character.CharacType.Stone))
		{
			return;
		}

		// This flag is set before the pop, so it stays set even when SetFireOb then returns false.
		_attack.IsFiredSkillObj = true;

		_atkPower = atkPower;

		if (!SetFireOb())
		{
			return;
		}
		
		// The full current speed is saved and then subtracted, which leaves OriRunSpeed at 0 until
		// the countdown ends.
		_preRunSpeed = _charac.run.OriRunSpeed;
		_charac.run.OriRunSpeed -= _preRunSpeed;

		_charac.myAnimation.PlaySkillMotion(true);
		_curTimerFrame = _timerFrame;
	}
	
	/// <summary>
	/// Hides the base Set. percent, atkPower and atkPercent go into the base Origin properties; the
	/// timer and flags stay in this class.
	/// </summary>
	public new void Set(int skillId, SkillConditionType skillConditionType, MySecurityFloat percent, int timerFrame, MySecurityFloat atkPower, MySecurityFloat atkPercent, bool isGenToTarget, bool isIgnoreDef, bool isIgnoreStone, string particleName, string objInformStr, bool isFixCondition = false)
	{
		BaseSet(skillId, particleName, 9999);

		_skillConditionType = skillConditionType;
		_isFixCondition = isFixCondition;

		OriginPercent = percent;

		_timerFrame = timerFrame;
		
		OriginAtkPower = atkPower.Value;
		OriginAtkPercent = atkPercent.Value;

		_isGenToTarget = isGenToTarget;
		_isIgnoreDef = isIgnoreDef;
		_isIgnoreStone = isIgnoreStone;

		_objInformStr = objInformStr;
	}

	public void Str_Inform(float atkPower, float atkPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
	{
		// Above 1 the value is shown as a fixed attack amount; at or below 1 it is shown as a
		// percentage of attack power. Values at or above 9999999999 append the text with no
		// parameter.
		if (atkPower > 1f)
		{
			if (atkPower < 9999999999f)
			{
				// Format turns the pieces into a placeholder such as "{2}" and advances valP to 3,
				// so the matching paramObjs entry lines up with that index.
				informStrSB.Append(string.Format(_objInformStr, "{", valP.Value++, "}"));
				paramObjs.Add(string.Format("{0:0}", atkPower));
				paramTypes.Add(Srlz_SkillInform.ParamType.fixMagicAtk);
			}
			else {
				informStrSB.Append(_objInformStr);
			}
		}
		else {
			informStrSB.Append(string.Format(_objInformStr, "{", valP.Value++, "}"));
			paramObjs.Add(string.Format(Localization.Get("@AttackPower") + " {0:0}%", atkPercent));
			paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
		}
	}

	// overriding
	public override void UpdateSkillInformValue()
	{
		if (_objInformStr == null)
		{
			return;
		}
		
		List<InformData> informDatas = new List<InformData>();
		// FireConditionB shows the fire condition and chance. The InformA entry names Str_Inform
		// and passes this type and instance, with FinalAtkPower and FinalAtkPercent as its first
		// arguments.
		informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, _isFixCondition, FinalPercent.Value, null, null, null, null }));
		informDatas.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[] { FinalAtkPower, FinalAtkPercent, null, null, null, null }, GetType(), this));

		MySecurityInt maxValPoint;
		StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
		bool isFixCondition = _isFixCondition;
		PlayManager.Instance.GetSkillInformStr(informDatas, out maxValPoint, out informStrSB, out paramObjs, out paramTypes, 0, isFixCondition);

		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
	#endregion // public function
}
