/*
 * Serves as the shared base for damaging debuff skills. It turns a configured attack power and
 * attack percent into base and final values, decides whether a skill triggers on a given hit, and
 * places the skill's pooled effect object. Awake subscribes to the owner's attack bonus callbacks.
 * Each callback re-runs the matching setter with the stored original value, so base and final
 * values follow bonus changes, and OnDestroy removes the subscriptions. Subclasses implement
 * PlaySkill and read FinalAtkPower and FinalAtkPercent when applying damage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 디버프스킬전용 기본
/// </summary>
public abstract class D1_DebufSkillAttackBase : D0_DebufSkillBase, ISkillAttack
{
	/// <summary>
	/// Selects which evolve stat and which bonus value the two setters apply, and which damage
	/// formula subclasses use.
	/// </summary>
	protected AtkWayType _atkWayType;
	protected PosType _posType;
	protected DamageType _damageType;
	
	protected float _waitHitTime;
	protected int _count;
	protected bool _isTargetChild;

	/// <summary>
	/// Each stat is kept in three stages: original as configured, base after the evolve stat, and
	/// final after the owner's bonus. Only the setters write base and final.
	/// </summary>
	protected MySecurityFloat _oriAtkPower;
	protected MySecurityFloat _baseAtkPower;
	protected MySecurityFloat _finalAtkPower;
	protected MySecurityFloat _oriAtkPercent;
	protected MySecurityFloat _baseAtkPercent;
	protected MySecurityFloat _finalAtkPercent;

	protected MyRan myRan;
	/// <summary>
	/// Reusable scratch list for the targets collected during one hit. It is created in Awake and
	/// cleared by users before each fill.
	/// </summary>
	protected List<Character> _tempTargets;

	public abstract void PlaySkill (Character target, float criVal, float atkPower, int att, bool empty = false);

	/// <summary>
	/// When true, effects keep zero rotation and are only mirrored by facing; when false,
	/// SetFireObj aims them at the target.
	/// </summary>
	protected bool _isFixAngle = true;

	protected D1_DebufSkillAttackBase ()
	{
	}

	public override void UpdateSkillInformValue ()
	{
		
	}

	protected new void Awake ()
	{
		// The attackPercent condition in CheckSkillConditionType draws from this random source.
		myRan = RandomManager.GetRan (); 

		base.Awake ();

		// Only the original values get a default here. Base and final stay null until a setter
		// runs, so their getters must not be read before OriginAtkPower or OriginAtkPercent is
		// assigned.
		if (_oriAtkPower == null) {
			_oriAtkPower = new MySecurityFloat (0);
		}
		if (_oriAtkPercent == null) {
			_oriAtkPercent = new MySecurityFloat (0);
		}

		// Each bonus callback re-runs a setter. OnDestroy removes these same three handlers, so
		// both lists must stay in step.
		if (_charac.attack != null) {
			_charac.attack.BonusSkillPerCallback += ReCalculatePer;
			_charac.attack.BonusSkillFixCallback += ReCalculateFix;
			_charac.attack.BonusSkillHpCallback += ReCalculateHpPer;
		}
		_tempTargets = new List<Character> ();
	}

	/// <summary>
	/// Re-assigning the stored original through the setter recomputes base and final with the
	/// current percent bonus.
	/// </summary>
	private void ReCalculatePer ()
	{
		OriginAtkPercent = _oriAtkPercent.Value;
	}
	
	private void ReCalculateFix ()
	{
		OriginAtkPower = _oriAtkPower.Value;
	}

	/// <summary>
	/// Hp-percent attack types read BonusSkillHpPerVal in both setters, so both stats are rebuilt.
	/// </summary>
	private void ReCalculateHpPer ()
	{
		OriginAtkPower = _oriAtkPower.Value;
		OriginAtkPercent = _oriAtkPercent.Value;
	}

	/// <summary>
	/// base.OnDestroy runs first, then the handlers are detached. The null checks cover an owner or
	/// attack component that is already gone.
	/// </summary>
	protected new void OnDestroy ()
	{
		base.OnDestroy ();

		if (_charac != null && _charac.attack != null) {
			_charac.attack.BonusSkillPerCallback -= ReCalculatePer;
			_charac.attack.BonusSkillFixCallback -= ReCalculateFix;
			_charac.attack.BonusSkillHpCallback -= ReCalculateHpPer;
		}
	}

	public float OriginAtkPower {
		get {
			return _oriAtkPower.Value;
		}
		// Resolves _charac lazily, so the setter also works if called before Awake; the character
		// id selects the evolve stats.
		set {
			if (_charac == null) {
				_charac = GetComponent<Character> ();
			}
			int myID = _charac.id;

			if (_oriAtkPower == null) {
				_oriAtkPower = new MySecurityFloat (value);
			} else {
				_oriAtkPower.Value = value;
			}
			float _temp;
			// Stage one scales by the evolve stat, read as a percentage. Example: value 100 with a
			// skill_FixDam stat of 20 gives 100 + 100*20*0.01 = 120. The percent type and any
			// unlisted type keep the value unchanged.
			switch (_atkWayType) {
			case AtkWayType.fix:
			case AtkWayType.hybrid:
				_temp = value + value * PlayerData.Instance.EvolveStats (myID, (int)EvolveBuffType.skill_FixDam, _isPvp) * 0.01f;
				break;
			case AtkWayType.curHpPercent:
			case AtkWayType.maxHpPercent:
				_temp = value + value * PlayerData.Instance.EvolveStats (myID, (int)EvolveBuffType.skill_HpPerDam, _isPvp) * 0.01f;
				break;
			default:
				_temp = value;
				break;
			}
			if (_baseAtkPower == null) {
				_baseAtkPower = new MySecurityFloat (_temp);
			} else {
				_baseAtkPower.Value = _temp;
			}

			// Stage two applies the owner's bonus as a plain fraction with no 0.01 factor.
			// Continuing the example, a BonusSkillFixVal of 0.1 gives 120 + 120*0.1 = 132 as the
			// final power. A bonus of 0 skips the step.
			switch (_atkWayType) {
			case AtkWayType.fix:
			case AtkWayType.hybrid:
				if (_charac.attack != null && _charac.attack.BonusSkillFixVal != 0) {
					_temp = _temp + _temp * _charac.attack.BonusSkillFixVal;
				}
				break;
			case AtkWayType.curHpPercent:
			case AtkWayType.maxHpPercent:
				if (_charac.attack != null && _charac.attack.BonusSkillHpPerVal != 0) {
					_temp = _temp + _temp * _charac.attack.BonusSkillHpPerVal;
				}
				break;
			default:
				break;
			}
			if (_finalAtkPower == null) {
				_finalAtkPower = new MySecurityFloat (_temp);
			} else {
				_finalAtkPower.Value = _temp;
			}
		}
	}

	public float BaseAtkPower {
		get {
			return _baseAtkPower.Value;
		}
	}

	public float FinalAtkPower {
		get {
			return _finalAtkPower.Value;
		}
	}

	public float OriginAtkPercent {
		get {
			return _oriAtkPercent.Value;
		}
		// Mirrors the power setter, but uses skill_PerDam for the percent and hybrid types and
		// BonusSkillPerVal for the bonus; the fix type leaves the percent unchanged. Example:
		// value 50, skill_PerDam 10 and BonusSkillPerVal 0.2 give base 55 and final 66.
		set {
			if (_charac == null) {
				_charac = GetComponent<Character> ();
			}
			int myID = _charac.id;

			if (_oriAtkPercent == null) {
				_oriAtkPercent = new MySecurityFloat (value);
			} else {
				_oriAtkPercent.Value = value;
			}
			float _temp;
			switch (_atkWayType) {
			case AtkWayType.percent:
			case AtkWayType.hybrid:
				_temp = value + value * PlayerData.Instance.EvolveStats (myID, (int)EvolveBuffType.skill_PerDam, _isPvp) * 0.01f;
				break;
			case AtkWayType.curHpPercent:
			case AtkWayType.maxHpPercent:
				_temp = value + value * PlayerData.Instance.EvolveStats (myID, (int)EvolveBuffType.skill_HpPerDam, _isPvp) * 0.01f;
				break;
			default:
				_temp = value;
				break;
			}
			if (_baseAtkPercent == null) {
				_baseAtkPercent = new MySecurityFloat (_temp);
			} else {
				_baseAtkPercent.Value = _temp;
			}

			switch (_atkWayType) {
			case AtkWayType.percent:
			case AtkWayType.hybrid:
				if (_charac.attack != null && _charac.attack.BonusSkillPerVal != 0) {
					_temp = _temp + _temp * _charac.attack.BonusSkillPerVal;
				}
				break;
			case AtkWayType.curHpPercent:
			case AtkWayType.maxHpPercent:
				if (_charac.attack != null && _charac.attack.BonusSkillHpPerVal != 0) {
					_temp = _temp + _temp * _charac.attack.BonusSkillHpPerVal;
				}
				break;
			default:
				break;
			}
			if (_finalAtkPercent == null) {
				_finalAtkPercent = new MySecurityFloat (_temp);
			} else {
				_finalAtkPercent.Value = _temp;
			}
		}
	}

	public float BaseAtkPercent {
		get {
			return _baseAtkPercent.Value;
		}
	}

	public float FinalAtkPercent {
		get {
			return _finalAtkPercent.Value;
		}
	}

	/// <summary>
	/// Lets the owner's attack hook adjust damage against a specific target through the ref
	/// parameter. With no hook, the amount is returned unchanged.
	/// </summary>
	public float GetAtkPowerWithTargetHp (Hp targetHp, float atkPower)
	{
		if (_attack.addDamage != null) {
			_attack.addDamage (targetHp, ref atkPower);
			return atkPower;
		}
		return atkPower;
	}

	/// <summary>
	/// Returns whether the skill triggers for this hit. Condition types not listed in the switch
	/// fall through to true.
	/// </summary>
	protected bool CheckSkillConditionType (SkillConditionType sct, Character targetCharac, int attribute)
	{
		switch (sct) {
		case SkillConditionType.attackPercent:
			// A roll from myRan.Ran(0, 100) that exceeds FinalPercent blocks the skill, so a
			// larger FinalPercent triggers more often.
			if (myRan.Ran (0, 100) > FinalPercent.Value) {
				return false;
			}
			break;
		case SkillConditionType.seconds:	//시간퍼센트는 여기로 들어오지 않음
			break;
		case SkillConditionType.attackCount:
			// Counts every call, including ones that do not trigger. With FinalPercent 3, the
			// third call passes and resets the count to 0; the counter is per instance.
			_count++;
			if (_count >= FinalPercent.Value) {
				_count = 0;
			} else {
				return false;
			}
			break;
		case SkillConditionType.strongAttribute:
			// Passes only when the target's attribute minus the given one is -1 or 2. For example,
			// attribute 1 against target 0 passes, and so does attribute 0 against target 2.
			int _att = targetCharac.AttributeType - attribute;
			if (_att != -1 && _att != 2) {
				return false;
			}
			break;
		case SkillConditionType.weakAttribute:
			_att = targetCharac.AttributeType - attribute;
			// The mirror case: differences of 1 or -2 pass, for example attribute 0 against target
			// 1.
			if (_att != 1 && _att != -2) {
				return false;
			}
			break;
		}
		
		return true;
	}

	protected void SetFireObj (Character targetCharac)
	{
		// No effect is spawned without a pool name, when effect playback is ignored, or when the
		// pool returns nothing. IsFiredSkillObj is set only after an object is obtained.
		if (s_MyName == null)
			return;

		ObjBase _myObj = DefineManager.IsIgnorePlayEffect ? null : BaseObjPoolManager.Pop (s_MyName, _charac);

		if (_myObj == null)
			return;

		_attack.IsFiredSkillObj = true;
		Transform _t = _myObj.tf;

		Vector3 _scale;
		// With a fixed angle the effect is only mirrored: facing left keeps scale one, and facing
		// right flips x.
		if (_isFixAngle) {
			_myObj.angle = Vector3.zero;

			if (_charac.IsLookLeft)
				_scale = Vector3.one;
			else
				_scale = new Vector3 (-1, 1, 1);
		} else {
			// The aim angle comes from atan2 of the direction to the target, then snaps into two
			// bands. Direction (1,1) is 45 degrees, above 30 but not above 60, so it clamps to 30
			// with normal scale. Direction (-1,1) is 135 degrees, inside 60 to 150, so it becomes
			// 150 with y flipped. An angle of 180 stays 180 with y flipped.
			Vector2 _dir = targetCharac.myPos - _charac.myPos;
			float _angle = Mathf.Atan2 (_dir.y, _dir.x) * Mathf.Rad2Deg;
			float _absAngle = Mathf.Abs (_angle);
			if (_absAngle > 60) {
				if (_absAngle < 150) {
				if (_angle > 0) {
						_angle = 150;
					} else {
						_angle = -150;
					}
				}
				_scale = new Vector3 (1, -1, 1);
			} else {
			if (_absAngle > 30) {
				if (_angle > 0) {
						_angle = 30;
					} else {
						_angle = -30;
					}
			}
				_scale = Vector3.one;
			}
			
			_myObj.angle = Vector3.forward * _angle;
		}
		
		// With _isTargetChild, the object is parented to a shadow with a local offset so it
		// follows that character; otherwise it is placed once at a world position.
		switch (_posType) {
		case PosType.myFloor:
		case PosType.myFloorFromMe:
			if (_isTargetChild) {
				p_CharacControlManager.Instance.SetParent (_t, _charac, _charac.myShadow, _scale, Vector3.zero);
			} else {
				_myObj.scale = _scale;
				_myObj.pos = _charac.myPos;
			}
			break;
		case PosType.myMiddle:
			if (_isTargetChild) {
				p_CharacControlManager.Instance.SetParent (_t, _charac, _charac.myShadow, _scale, Vector3.up * _charac.height * 0.5f);
			} else {
				_myObj.scale = _scale;
				_myObj.pos = _charac.myPos + Vector2.up * _charac.height * 0.5f;
			}
			break;
		// This position always parents to the caster's shape and ignores _isTargetChild. Facing
		// right adds a 180 degree turn about y and negates the x offset.
		case PosType.myAtkParticlePos :
			if (_charac.IsLookLeft) {
				Vector3 myPos = new Vector2 (_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
				p_CharacControlManager.Instance.SetParent (_t, _charac, _charac.myShape, _scale, myPos);
			} else {
				_myObj.addAngle (Vector3.up * 180f);
				Vector3 myPos = new Vector2 (-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
				p_CharacControlManager.Instance.SetParent (_t, _charac, _charac.myShape, _scale, myPos);
			}
			break;
		case PosType.myCeil:
			if (_isTargetChild) {
				p_CharacControlManager.Instance.SetParent (_t, _charac, _charac.myShadow, _scale, Vector2.up * _charac.height);
			} else {
				_myObj.scale = _scale;
				_myObj.pos = _charac.myPos + Vector2.up * _charac.height;
			}
			break;
		case PosType.targetFloor:
			if (_isTargetChild) {
				p_CharacControlManager.Instance.SetParent (_t, _charac, targetCharac.myShadow, _scale, Vector3.zero);
			} else {
				_myObj.scale = _scale;
				_myObj.pos = targetCharac.myPos;
			}
			break;
		case PosType.targetMiddle:
			if (_isTargetChild) {
				p_CharacControlManager.Instance.SetParent (_t, _charac, targetCharac.myShadow, _scale, Vector3.up * targetCharac.height * 0.5f);
			} else {
				_myObj.scale = _scale;
				_myObj.pos = (Vector3)targetCharac.myPos + Vector3.up * targetCharac.height * 0.5f;
			}
			break;
		// Any other position type places the effect at the target's full height, the target-side
		// counterpart of myCeil.
		default:
			if (_isTargetChild) {
				p_CharacControlManager.Instance.SetParent (_t, _charac, targetCharac.myShadow, _scale, Vector3.up * targetCharac.height);
			} else {
				_myObj.scale = _scale;
				_myObj.pos = (Vector3)targetCharac.myPos + Vector3.up * targetCharac.height;
			}
			break;
		}
	}

	/// <summary>
	/// Explicit interface member that exposes the inherited MySkillInform.
	/// </summary>
	Srlz_SkillInform ISkillAttack.MySkillInform {
		get{ 
			return MySkillInform;	
		}
	}
}
