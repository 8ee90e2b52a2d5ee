/*
 * Serves as the shared base for damaging skills. It derives original, base and final attack power
 * and attack percent, tests trigger conditions per hit, and positions the skill's pooled effect.
 * Awake hooks the owner's three bonus callbacks, each of which pushes the stored original back
 * through a setter so base and final track bonus changes; OnDestroy unhooks them. Subclasses
 * implement PlaySkill and use the final values when dealing damage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스킬전용 기본
/// </summary>
public abstract class D1_SkillAttackBase : D0_SkillBase, ISkillAttack
{
	public abstract void PlaySkill (Character target, float criVal, float atkPower, int att, bool empty = false);
	
	/// <summary>
	/// Decides which evolve stat and bonus the setters use, and which damage formula subclasses
	/// apply.
	/// </summary>
	protected AtkWayType _atkWayType;
	protected PosType _posType;
	protected DamageType _damageType;

	protected float _waitHitTime;
	protected int _count;
	protected bool _isTargetChild;

	/// <summary>
	/// Three stages per stat: original as configured, base after the evolve stat, and final after
	/// the owner's bonus. Only the setters write base and final.
	/// </summary>
	protected MySecurityFloat _oriAtkPower;
	protected MySecurityFloat _baseAtkPower;
	protected MySecurityFloat _finalAtkPower;
	protected MySecurityFloat _oriAtkPercent;
	protected MySecurityFloat _baseAtkPercent;
	protected MySecurityFloat _finalAtkPercent;

	protected MyRan myRan;
	/// <summary>
	/// Scratch list of targets for a single hit, allocated in Awake.
	/// </summary>
	protected List<Character> _tempTargets;

	/// <summary>
	/// True keeps effects unrotated and only mirrored by facing; false lets SetFireObj aim them at
	/// the target.
	/// </summary>
	protected bool _isFixAngle = true;

	protected D1_SkillAttackBase ()
	{
	}

	public override void UpdateSkillInformValue ()
	{
		
	}

	protected new void Awake ()
	{
		// Used by the attackPercent branch of CheckSkillConditionType.
		myRan = RandomManager.GetRan (); 

		base.Awake ();

		// Only the originals get a default. Base and final remain null until a setter runs, so
		// their getters need OriginAtkPower or OriginAtkPercent assigned first.
		if (_oriAtkPower == null) {
			_oriAtkPower = new MySecurityFloat (0);
		}
		if (_oriAtkPercent == null) {
			_oriAtkPercent = new MySecurityFloat (0);
		}

		// These three subscriptions are undone one by one in OnDestroy; adding a callback here
		// means removing it there too.
		if (_charac.attack != null) {
			_charac.attack.BonusSkillPerCallback += ReCalculatePer;
			_charac.attack.BonusSkillFixCallback += ReCalculateFix;
			_charac.attack.BonusSkillHpCallback += ReCalculateHpPer;
		}
		_tempTargets = new List<Character> ();
	}

	/// <summary>
	/// Re-running the setter with the unchanged original refreshes base and final for the new
	/// percent bonus.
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
	/// Hp-percent attack types use BonusSkillHpPerVal in both setters, so both are refreshed.
	/// </summary>
	private void ReCalculateHpPer ()
	{
		OriginAtkPower = _oriAtkPower.Value;
		OriginAtkPercent = _oriAtkPercent.Value;
	}

	/// <summary>
	/// Detaches the three handlers, guarding against an owner or attack component that is already
	/// gone.
	/// </summary>
	protected new void OnDestroy ()
	{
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
		set {
			// Fetches _charac on demand so assignment works even before Awake; its id keys the
			// evolve stat lookup.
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
			// Evolve stat stage, read as a percentage. Example: value 200 with skill_HpPerDam 25
			// on an hp-percent type gives 200 + 200*25*0.01 = 250. Percent and unlisted types pass
			// through unchanged.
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

			// Bonus stage, a plain fraction. Continuing the example, a BonusSkillHpPerVal of 0.2
			// gives 250 + 250*0.2 = 300 as the final power; a zero bonus leaves 250.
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
		// Same two stages as the power setter, with skill_PerDam and BonusSkillPerVal for the
		// percent and hybrid types; the fix type keeps the value. Example: 40 with skill_PerDam 50
		// gives base 60, and a bonus of 0.5 gives final 90.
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
	/// The owner's attack hook, when present, may change the amount through ref for this target;
	/// otherwise the input is returned.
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
	/// Decides whether the skill fires on this hit. Any condition type not handled below returns
	/// true.
	/// </summary>
	protected bool CheckSkillConditionType (SkillConditionType sct, Character targetCharac, int attribute)
	{
		switch (sct) {
		case SkillConditionType.attackPercent:
			// The skill is blocked when the roll from myRan.Ran(0, 100) is above FinalPercent.
			if (myRan.Ran (0, 100) > FinalPercent.Value) {
				return false;
			}
			break;
		case SkillConditionType.seconds:	//시간퍼센트는 여기로 들어오지 않음
		// Cooltime conditions always pass here.
		case SkillConditionType.cooltime:
			break;
		case SkillConditionType.boss:
			// Returns the target's boss flag directly, skipping the shared true at the end.
			return targetCharac.hp.isBoss;
		case SkillConditionType.attackCount:
			// Increments on every call. With FinalPercent 4, calls one to three fail and the
			// fourth passes and resets the count.
			_count++;
			if (_count >= FinalPercent.Value) {
				_count = 0;
			} else {
				return false;
			}
			break;
		case SkillConditionType.strongAttribute:
			// A difference of -1 or 2 passes: for example, attribute 2 against target 1, or
			// attribute 0 against target 2.
			int _att = targetCharac.AttributeType - attribute;
			if (_att != -1 && _att != 2) {
				return false;
			}
			break;
		case SkillConditionType.weakAttribute:
			_att = targetCharac.AttributeType - attribute;
			// The opposite pairing: a difference of 1 or -2 passes, for example attribute 2
			// against target 0.
			if (_att != 1 && _att != -2) {
				return false;
			}
			break;
		}
		
		return true;
	}

	protected void SetFireObj (Character targetCharac)
	{
		// Returns without an effect when there is no pool name, effects are ignored, or the pool
		// yields null. IsFiredSkillObj is flagged only for a real object.
		if (s_MyName == null)
			return;

		ObjBase _myObj = DefineManager.IsIgnorePlayEffect ? null : BaseObjPoolManager.Pop (s_MyName, _charac);

		if (_myObj == null)
			return;

		_attack.IsFiredSkillObj = true;
		Transform _t = _myObj.tf;

		Vector3 _scale;
		// Fixed angle: no rotation; facing left uses scale one, and facing right mirrors x.
		if (_isFixAngle) {
			_myObj.angle = Vector3.zero;

			if (_charac.IsLookLeft)
				_scale = Vector3.one;
			else
				_scale = new Vector3 (-1, 1, 1);
		} else {
			// Aims via atan2 of the offset to the target, then snaps. Example: an offset of (2,1)
			// is about 26.6 degrees and stays as is. An offset of (1,2) is about 63.4 degrees,
			// inside 60 to 150, so it becomes 150 with y flipped. An offset of (-2,-1) is about
			// -153 degrees and is kept with y flipped.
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
		
		// With _isTargetChild, the object is parented to a shadow at a local offset and moves with
		// that character; without it, a world position is set once.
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
		// Always parents to the caster's shape regardless of _isTargetChild. Facing right adds a
		// 180 degree y turn, and the offset is passed with its x unchanged in both branches.
		case PosType.myAtkParticlePos:
			if (_charac.IsLookLeft) {
				Vector3 myPos = new Vector2 (_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
				p_CharacControlManager.Instance.SetParent (_t, _charac, _charac.myShape, _scale, myPos);
			} else {
				_myObj.addAngle (Vector3.up * 180f);
				Vector3 myPos = new Vector2 (_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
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
		// Unlisted position types place the effect at the target's full height.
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
	/// Exposes the inherited MySkillInform for the ISkillAttack interface.
	/// </summary>
	Srlz_SkillInform ISkillAttack.MySkillInform {
		get{ 
			return MySkillInform;	
		}
	}
}
