/*
 * Runs a cooldown skill that drops a damage-over-time object when the attack raises its
 * additionalIncludeAttack event. While the skill is ready, PlaySkill uses up the charge and pops a
 * pooled object. It sets the object's angle, places it according to _posType, and gives its
 * DotDealObject a quarter of FinalAtkPower. Readiness is tracked in the base fields _isCanBuff and
 * _curCount. Set stores the configuration and builds the description once from the raw arguments;
 * UpdateSkillInformValue rebuilds it from the Final values.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 해당 스킬은 도트데미지를 가하는 오브젝트를 소환합니다.
/// </summary>
public sealed class FireDotDealObject : D1_CooltimeSkillAttackBase
{
	#region member, property
	const string s_DotDealObject = "DotDealObject";

	/// <summary>
	/// In this class both are read only when the description is built: range is shown rounded after
	/// ×10, and the timer frames are passed on as they are.
	/// </summary>
	float _range;
	int _timerFrame;
	#endregion

	#region MonoBehaviourFunc
	void Start()
	{
		base.InitStart();

		if (_attack != null)
		{
			_attack.additionalIncludeAttack += PlaySkill;
		}

		// During an in-game load the ready state is left untouched. Otherwise the skill starts
		// ready, with _isCanBuff true and _curCount at 100000.
		if (GameManager.Instance.isLoadingIngame)
		{
			return;
		}
		else
		{
			_isCanBuff = true;
			_curCount = 100000;
		}
	}
	#endregion  // MonoBehaviourFunc

	// overriding
	public override void Destroyed(Component comp, bool isImmediate)
	{
		if (_attack != null){ _attack.additionalIncludeAttack -= PlaySkill; }
		
		base.Destroyed(comp, isImmediate);
	}

	#region public function
	// overriding
	public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
		if (!_isCanBuff)
		{
			return;
		}

		if (this == null)
		{
			return;
		}

		// The charge is used up before the pop, so a failed pop still starts the cooldown.
		_isCanBuff = false;
		_curCount = 0;

		_attack.IsFiredSkillObj = true;

		ObjBase ob = BaseObjPoolManager.Pop(s_MyName, _charac);
		if (ob != null)
		{
			if (_isFixAngle) { ob.angle = Vector3.zero; }
			else { ob.angle = targetCharac.monRun.isMinusLine ? Vector3.forward * 150f : Vector3.forward * 30f; }

			// Floor positions use myPos, middle adds half the height, and ceiling adds the full
			// height. Example: height 2 puts myMiddle 1 unit above the caster. The default branch
			// covers targetCeil and any other PosType.
			switch (_posType)
			{
				case PosType.myFloor:
					ob.pos = _charac.myPos;
					break;
				case PosType.myMiddle:
					ob.pos = _charac.myPos + Vector2.up * _charac.height * 0.5f;
					break;
				case PosType.myCeil:
					ob.pos = _charac.myPos + Vector2.up * _charac.height;
					break;
				case PosType.targetFloor:
					ob.pos = targetCharac.myPos;
					break;
				case PosType.targetMiddle:
					ob.pos = targetCharac.myPos + Vector2.up * targetCharac.height * 0.5f;
					break;
				default:
					ob.pos = targetCharac.myPos + Vector2.up * targetCharac.height;
					break;
			}

			// The damage is a quarter of FinalAtkPower, for example 40 gives 10, with the att
			// value taken from the triggering attack. Both flags are false here, unlike
			// FireContinueObj, which passes true and its ignore-defence setting.
			ob.GetComp<DotDealObject>(s_DotDealObject).Set(_charac, FinalAtkPower * 0.25f, att, false, false);
		}
	}
	
	public void Set(int skillId, AtkWayType atkWayType, int coolTime, string particleName, PosType posType, int timerFrame, MySecurityFloat atkPower, float range, bool isFixAngle = true)
	{
		BaseSet(skillId, particleName, 9999);

		_atkWayType = atkWayType;
		_range = range;

		// The fire chance is fixed at 100; the cooldown is the only limit.
		OriginPercent = new MySecurityFloat(100.0f);
		OriginAtkPower = atkPower.Value;
		_timerFrame = timerFrame;
		_posType = posType;
		_isFixAngle = isFixAngle;

		OriginCooltime = new MySecurityInt(coolTime);

		List<InformData> informDatas = new List<InformData>();
		// The cooldown frames are divided by 60 for display (300 gives 5), and the range is shown
		// as range × 10 rounded (2.5 gives 25).
		informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, coolTime / 60f, null, null, null, null }));
		informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(range * 10), null, null, null, null, null }));
		informDatas.Add(new InformData(SkillInformType.DurationTime, "Str_DurationTime", new object[] { timerFrame, null, null, null, null }));
		// The description uses the raw atkPower argument. UpdateSkillInformValue later uses
		// FinalAtkPower, so a modified value only appears after it runs.
		informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { atkWayType, DamageType.dotMagical, atkPower.Value, 0.0f, null, null, null, null }));

		MySecurityInt maxValPoint;
		StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
		PlayManager.Instance.GetSkillInformStr(informDatas, out maxValPoint, out informStrSB, out paramObjs, out paramTypes, 0);
		
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}

	// overriding
	public override void UpdateSkillInformValue()
	{
		// Same four entries as Set, but built from FinalCooltime and FinalAtkPower so that changes
		// to the cooldown or attack show up.
		List<InformData> informDatas = new List<InformData>();
		informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }));
		informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10.0f), null, null, null, null, null }));
		informDatas.Add(new InformData(SkillInformType.DurationTime, "Str_DurationTime", new object[] { _timerFrame, null, null, null, null }));
		informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, DamageType.dotMagical, FinalAtkPower, 0.0f, null, null, null, null }));

		MySecurityInt maxValPoint;
		StringBuilder informStrSB;
		List<object> paramObjs;
		List<Srlz_SkillInform.ParamType> paramTypes;
		PlayManager.Instance.GetSkillInformStr(informDatas, out maxValPoint, out informStrSB, out paramObjs, out paramTypes, 0);
		
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
	}
	#endregion // public function
}
