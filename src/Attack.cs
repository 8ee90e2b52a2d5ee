/*
 * Drives one character's basic attack: it picks and keeps a target, judges whether that target is
 * in range, starts the attack animation, and on the hit deals damage directly, through a pooled
 * projectile, or alongside a particle placed around the target. Attack power and attack frequency
 * are rebuilt from base values, grade and class levels, and bonus setters. The resulting frame
 * count goes to the animation and to the attack manager this component registers with while
 * enabled. Per swing, FirstPlayAttack must run before GiveDamage and PlaySomethingAfterAtk,
 * because both of those do nothing if the target changed since the swing began.
 */
using UnityEngine;

[System.Serializable]
public sealed class Attack : MonoBehaviour
{
	private const string s_EnableSortingWithY = "EnableSortingWithY";
	private const string s_ShootObj = "ShootObj";

	/// <summary>
	/// Hook for each hit: it receives the target's Hp and may change the damage in place, before
	/// the critical roll and before the damage is dealt or handed to a projectile.
	/// </summary>
	public delegate void AddDamage(Hp targetHp, ref float damage);
	/// <summary>
	/// Hook run by both UpdateData overloads before the levels are clamped at zero, so it may raise
	/// or lower the grade and class levels used for power and frequency.
	/// </summary>
	public delegate void AddLevel(Character charac, ref int gradeLevel, ref int classLevel);
	public delegate void Callback();
	
	/// <summary>
	/// Selects the branch in GiveDamage: 0 is a direct hit, 1 is a projectile via ShootObj, and 2
	/// is a direct hit plus a particle from ShootTeleportObj; any other value hits directly and
	/// passes a null sound clip.
	/// </summary>
	public int attackType;
	/// <summary>
	/// Placement mode for ShootTeleportObj, cases 0 to 5; any other value activates the particle
	/// without moving or scaling it.
	/// </summary>
	public int particleLocation;
	/// <summary>
	/// Negative means no base attack particle; ResetBaseAtkParticle sets the particle name only for
	/// zero or above.
	/// </summary>
	public int particleId = -1;

	private MyRan myRan;
	
	public Attack.Callback BonusContCallback;

	public Attack.Callback BonusSkillHpCallback;

	public Attack.Callback BonusSkillPerCallback;

	public Attack.Callback BonusSkillFixCallback;
	
	[HideInInspector]
	public AudioClip atkAudioClip;

	/// <summary>
	/// Pool key for the projectile or particle; it stays null until ResetBaseAtkParticle gets a
	/// non-negative id, and ShootTeleportObj returns early while it is null.
	/// </summary>
	public System.String s_MyParticleName;
	
	private Character _targetCharac;
	private Hp _targetHp;

	public Attack.AddDamage addDamage;

	public Attack.AddLevel addLevel;
	
	/// <summary>
	/// Invoked by PlaySomethingAfterAtk after the hit, with its own critical roll.
	/// </summary>
	public FixedUpdateBase.AdditionalCallback additionalAfterAttack;

	/// <summary>
	/// Invoked in GiveDamage before damage is applied, or handed to the projectile for attack type
	/// 1.
	/// </summary>
	public FixedUpdateBase.AdditionalCallback additionalIncludeAttack;

	private EnemyDetector _enemyDetector;
	private Run _run;
	private CharacterSprite _animation;
	public Character character;
	
	/// <summary>
	/// Reset to true on enable; the IsCanAttack setter accepts true only while the Run component is
	/// not running.
	/// </summary>
	private bool _isCanAttack;

	private int _attribute;
	
	private MySecurityInt _useAtkRateFrame; // 실제 사용중인 공격 빈도
	private MySecurityInt _atkRateFrame; // 캐릭터 등급에 의해 설정된 실제 공격 빈도 // 1 이라는 수는 기본적으로 60초동안 흐른 프레임을 의미
	private MySecurityInt _oriAtkRateFrame; // 초당 몇번 공격할 것인가를 프레임 단위로 변환한 값 예) 3은 초당 3번 공격하는 공격빈도 3을 의미, 기획적으로 불러옴
	
	private MySecurityFloat _atkPower; // 캐릭터 등급에 의해 설정된 실제 공격력
	private MySecurityFloat _oriAtkPower; // 캐릭터의 보정 없는 기본 공격력
	private MySecurityFloat _finalAtkPower;
	/// <summary>
	/// Per-hit damage from the last GiveDamage after addDamage has run; PlaySomethingAfterAtk
	/// reuses it.
	/// </summary>
	private float _resultAtkPower;
	/// <summary>
	/// The bonus attack power actually applied, clamped in BonusAttackPower so the final power
	/// cannot go below zero.
	/// </summary>
	private float _bapApplyVal;
	
	private MySecurityFloat _bonusAtkPower; // 캐릭터의 공격력을 상승시키는 놈
	private MySecurityFloat _oriBonusAtkPower; // 캐릭터의 보정 없는 기본 보너스 공격력
	private MySecurityFloat _bonusCriPercent;

	private MySecurityFloat _bonusSkillFixVal;

	private MySecurityFloat _bonusSkillPerVal;

	private MySecurityFloat _bonusSkillHpPerVal;

	private MySecurityFloat _bonusSkillContVal;

	private MySecurityFloat _bonusAtkRatePercent; // 캐릭터의 공격빈도을 상승시키는 놈
	
	private MySecurityFloat _criticalPercent;
	private MySecurityFloat _criVal;
	
	private int _atkTiming; // 애니메이션 상에서 타격이 이루어지는 프레임
	private Vector2 _atkParticleLocalPos;

	private float _atkRange;
	/// <summary>
	/// Square of _atkRange, so range checks compare squared distances without taking a square root.
	/// </summary>
	private float _compareDis;
	private MySecurityFloat _oriAtkRange;
	private MySecurityFloat _bonusAtkRangePercent;
	
	private bool _isCompulsionTargeting; // 강재적으로 하나의 타겟에만 집중할 때 대상이 활성화라던가 캐릭터의 타겟 콜라이더에 튀었다던가 하면 강제로 원상복귀 시키기 위해 필요한 변수
	
	private int _atkTotalTime;
	private bool _isAwaked;

	/// <summary>
	/// Value returned by the animation when an attack starts; it is only exposed through
	/// AttackTimer.
	/// </summary>
	private int _attackTimer;
	/// <summary>
	/// Facing chosen when the last attack started; ShootObj and ShootTeleportObj use it to mirror
	/// particle offsets.
	/// </summary>
	private bool _isLookLeft;

	/// <summary>
	/// Set when a swing starts; a hit is dropped if _targetCharac no longer equals it.
	/// </summary>
	private Character _curTempTarget; // 임시 타겟

	/// <summary>
	/// When set, the next type 2 hit skips spawning its particle and clears the flag, so each
	/// setting skips one particle.
	/// </summary>
	public bool IsFiredSkillObj { get; set; }

	/// <summary>
	/// Guarded by _isAwaked, so calling it again does nothing and does not reset values set since
	/// the first call.
	/// </summary>
	public void Awake()
	{
		if(_isAwaked)
			return;

		particleId = -1;

		_isAwaked = true;

		myRan = RandomManager.GetRan();
		
		_enemyDetector = GetComponent<EnemyDetector>();
		_run = GetComponent<Run>();
		
		// The sprite is looked up in children and told about this component; later methods such as
		// FirstPlayAttack and SetUseAtkRateFrame expect it to be present.
		_animation = GetComponentInChildren<CharacterSprite>();
		if(_animation != null)
			_animation.SetMyAttack(this);
		
		character = GetComponent<Character>();

		_useAtkRateFrame = new MySecurityInt(0, MySecurity.MySecurityType.none);
		_atkRateFrame = new MySecurityInt(0, MySecurity.MySecurityType.none);
		_oriAtkRateFrame = new MySecurityInt(0, MySecurity.MySecurityType.none);
		
		_bonusAtkPower = new MySecurityFloat(0.0f);
		_oriBonusAtkPower = new MySecurityFloat(0.0f);

		_atkPower = new MySecurityFloat(0.0f);
		_oriAtkPower = new MySecurityFloat(0.0f);
		_finalAtkPower = new MySecurityFloat(0.0f);

		_bonusAtkRatePercent = new MySecurityFloat(0.0f);
		_oriAtkRange = new MySecurityFloat(0.0f);
		_bonusAtkRangePercent = new MySecurityFloat(0.0f);

		_criticalPercent = new MySecurityFloat(0.0f);

		// Kept if CriVal was already assigned before Awake; otherwise the critical multiplier
		// starts at 4.
		if(_criVal == null) {
			_criVal = new MySecurityFloat(4.0f);
		}

		_bonusCriPercent = new MySecurityFloat(0.0f);

		_bonusSkillFixVal = new MySecurityFloat(0.0f);
		
		_bonusSkillHpPerVal = new MySecurityFloat(0.0f);
		
		_bonusSkillPerVal = new MySecurityFloat(0.0f);
		
		_bonusSkillContVal = new MySecurityFloat(0.0f);
	}

	/// <summary>
	/// Clears any target and compulsion state so re-enabling starts with no target, then registers
	/// with the PvP or normal attack manager by character type; OnDisable removes it from the same
	/// manager.
	/// </summary>
	private void OnEnable()
	{
			_isCompulsionTargeting = false;
			_targetCharac = null;
			_targetHp = null;
			_isCanAttack = true;
		
			// Without a Character there is no type to choose a manager by, so registration is
			// skipped.
			if(character == null)
				return;

			if(character.IsContain(Character.CharacType.Pvp)) {
				if(EmptySingleton<Pvp_AttackManager>.Instance != null) {
					EmptySingleton<Pvp_AttackManager>.Instance.AddAttack(this);
				}
			}
			else {
				if(EmptySingleton<p_AttackManager>.Instance != null) {
					EmptySingleton<p_AttackManager>.Instance.AddAttack(this);
				}
			}
	}

	private void OnDisable()
	{
		if(character == null)
			return;

		if(character.IsContain(Character.CharacType.Pvp)) {
			if(EmptySingleton<Pvp_AttackManager>.Instance != null) {
				EmptySingleton<Pvp_AttackManager>.Instance.DelAttack(this);
			}
		}
		else {
			if(EmptySingleton<p_AttackManager>.Instance != null) {
				EmptySingleton<p_AttackManager>.Instance.DelAttack(this);
			}
		}
	}
	
	/// <summary>
	/// Stores the id and, for zero or above, turns it into the pool name and asks ParallelManager
	/// to preload that prefab from the character particle folder with a count of 100; a negative id
	/// keeps the previous particle name.
	/// </summary>
	public void ResetBaseAtkParticle(int baseAtkParticleId)
	{
		particleId = baseAtkParticleId;

		if(particleId < 0)
			return;

		s_MyParticleName = particleId.ToString();

		if(Singleton<ParallelManager>.Instance != null)
			Singleton<ParallelManager>.Instance.PreLoadObj(new[]{ "Play/Particles/CharacParticles/Prefabs/", s_MyParticleName }, (Character)character, 100);
	}

	/// <summary>
	/// Acts only while a compulsion target is held. It uses the y-doubled squared distance from
	/// IsTargetOutOfRange, without the size adjustment, against 0.75 of the squared range (about
	/// 0.87 of the range). With range 4, squared 16, tracing stops once the scaled squared distance
	/// drops under 12 and restarts otherwise.
	/// </summary>
	public void ProccessCompulsion() // 강제로 하나의 적 타겟에 집중할 때 해당 적의 콜라이더와 커질 경우 포기하는 처리
	{
		if(_isCompulsionTargeting == false || _targetCharac == null) // 만약 강제적으로 하나의 적 타겟에 지맘대로 반응하도록 설정된 경우
			return;
		
		Vector2 targetPos = _targetCharac.myPos - character.myPos;
		targetPos.y *= 2.0f;
		if(targetPos.x * targetPos.x + targetPos.y * targetPos.y < _compareDis * 0.75f) { // targetPos.magnitude
			_run.StopTrace(); // 해당 적 콜라이더에 붙으면 추적 타겟이 변경되기 때문에 다른 타겟이 들어왔을 때도 스스로 타겟을 설정하기 때문에 강제 타겟이 강제하지 않고 포기하도록 한다
		}
		else {
			_run.StartTrace();
		}
	}

	/// <summary>
	/// Starts a swing if possible and returns whether it did. With no target, or a target out of
	/// range, it asks the detector for a monster within range and returns false, leaving the new
	/// target for a later call; a compulsion target is kept even when out of range. On success it
	/// faces the target, starts the animation at the hit timing and records the target for the hit
	/// check.
	/// </summary>
	public bool FirstPlayAttack()
	{
		if(_isCanAttack == false)
		{
			return false;
		}
		if(_targetCharac == null) // 타겟을 설정하지 않으면 공격 중지
		{
			_enemyDetector.Target = _enemyDetector.FindMonsterInRange(character.myPos, _atkRange);
			return false;
		}
		if(IsTargetOutOfRange() == true) // 타겟이 공격 사정거리를 벗어나면
		{
			if(_isCompulsionTargeting == false) // 강제로 하나의 대상에만 집중하며 공격하도록 설정되어 있지 않은 경우만 타겟 재설정
			{
				_enemyDetector.Target = _enemyDetector.FindMonsterInRange(character.myPos, _atkRange);
			}
			return false;
		}
		
		// A target at exactly the same x counts as facing left.
		if(_targetCharac.myPos.x > character.myPos.x) {
			_isLookLeft = false;
		}
		else {
			_isLookLeft = true;
		}
		
		character.Turn(_isLookLeft);

		_attackTimer = _animation.Attack(_atkTiming);

		_curTempTarget = _targetCharac;

		return true;
	}

	/// <summary>
	/// Deals the hit for the swing started by FirstPlayAttack, returning false if the target was
	/// lost or replaced in between.
	/// </summary>
	public bool GiveDamage()
	{
		if(_curTempTarget == null || _curTempTarget != _targetCharac)
				return false;

		// Damage is rebuilt from final power on every hit, so an addDamage change affects only
		// this hit and its after-attack call.
		_resultAtkPower = _finalAtkPower.Value;
		if(addDamage != null)
			addDamage(_targetCharac.hp, ref _resultAtkPower);

		// Critical roll: the random draw times 0.1 is compared with base plus bonus critical
		// percent, so at 12.5 percent any draw below 125 passes. A critical passes the CriVal
		// multiplier; otherwise 0 is passed.
		var criVal = myRan.Ran(0, 1000) * 0.1f < _criticalPercent.Value + _bonusCriPercent.Value ? _criVal.Value : 0.0f;

		switch(attackType)
		{
		case 0:
			EmptySingleton<p_InSoundManager>.Instance.PlaySE(atkAudioClip, _run.MyLocation); // SE 재생
			if(additionalIncludeAttack != null) // 부가 효과 발동	
				additionalIncludeAttack(_curTempTarget, criVal, _resultAtkPower, _attribute, false);
			_curTempTarget.hp.GetDamage(character, _resultAtkPower, _attribute, criVal, false, false);
			break;
		case 1:
			// Damage and include-effects travel with the projectile, so nothing is applied to the
			// target here.
			ShootObj(criVal);
			break;
		case 2:
			EmptySingleton<p_InSoundManager>.Instance.PlaySE(atkAudioClip, _run.MyLocation);
			if(additionalIncludeAttack != null) // 부가 효과 발동	
				additionalIncludeAttack(_curTempTarget, criVal, _resultAtkPower, _attribute, false);
			
			// The particle is skipped once when IsFiredSkillObj was set, and the flag is cleared;
			// damage is dealt either way.
			if(!IsFiredSkillObj) {
				ShootTeleportObj();
			}
			else {
				IsFiredSkillObj = false;
			}
			_curTempTarget.hp.GetDamage(character, _resultAtkPower, _attribute, criVal, false, false);
			break;
		default:
			EmptySingleton<p_InSoundManager>.Instance.PlaySE((AudioClip)null, _run.MyLocation); // SE 재생
			if(additionalIncludeAttack != null) // 부가 효과 발동	
				additionalIncludeAttack(_curTempTarget, criVal, _resultAtkPower, _attribute, false);
			_curTempTarget.hp.GetDamage(character, _resultAtkPower, _attribute, criVal, false, false);
			break;
		}

		// Returns true even when the projectile could not be taken from the pool.
		return true;
	}

	/// <summary>
	/// Runs the after-attack hook with its own critical roll and the damage from the last
	/// GiveDamage; it is skipped if the target changed.
	/// </summary>
	public void PlaySomethingAfterAtk()
	{
		if(_curTempTarget == null || _curTempTarget != _targetCharac)
				return;
		
		if(additionalAfterAttack != null) // 부가 효과 발동
			additionalAfterAttack(_curTempTarget, ((myRan.Ran(0, 100) < _criticalPercent.Value + _bonusCriPercent.Value) ? _criVal.Value : 0.0f), _resultAtkPower, _attribute, false);
	}
	
	/// <summary>
	/// Takes a projectile from the pool under the particle name and fires it from a launch point
	/// set by facing; the projectile receives the target, damage, include-effects, attribute and
	/// critical value.
	/// </summary>
	private void ShootObj(float criVal) // 투석기류 공격
	{
		var shootObj = BaseObjPoolManager.Pop(s_MyParticleName, character);
		if(shootObj == null)
			return;
		
		if(atkAudioClip != null)
			EmptySingleton<p_InSoundManager>.Instance.PlaySE(atkAudioClip, _run.MyLocation); // SE 재생
		
		// The configured offset is for facing left, and facing right mirrors x, so offset (0.5, 1)
		// launches from (-0.5, 1) relative to the character.
		Vector3 atkParticleLocalPos;
		if(_isLookLeft == true)
		{
			atkParticleLocalPos = character.myPos + _atkParticleLocalPos;
		}
		else
		{
			atkParticleLocalPos = character.myPos + new Vector2(-_atkParticleLocalPos.x, _atkParticleLocalPos.y);
		}
		// Objects without a ShootObj component go back to the pool instead of being fired.
		var objShoot = shootObj.GetComp<ShootObj>(s_ShootObj);
		if(objShoot == null) { // ShootObj 컴포넌트가 없으면 pool에 반환하기
			Singleton<ParallelManager>.Instance.Push("??", shootObj);
			return;
		}

		objShoot.Shoot(_curTempTarget, character, DamageType.physical, atkParticleLocalPos, _resultAtkPower, additionalIncludeAttack, _attribute, criVal, _run.MyLocation, 0); // 발사 개시!!
	}

	/// <summary>
	/// Places a pooled particle for a type 2 hit according to particleLocation, then activates it.
	/// </summary>
	private void ShootTeleportObj()
	{
		if(s_MyParticleName == null)
			return;

		var shootObj = BaseObjPoolManager.Pop(s_MyParticleName, character);
		if(shootObj == null)
			return;
		
		switch(particleLocation)
		{
		// 0: at the target's position, unmirrored.
		case 0:
			shootObj.scale = Vector3.one;
			shootObj.pos = _curTempTarget.myPos;
			break;
		// 1: at half the target's height, mirrored with scale x -1 when facing right.
		case 1:
			if(_isLookLeft == false)
			{
				shootObj.scale = new Vector3(-1.0f, 1.0f, 1.0f);
			}
			else
			{
				shootObj.scale = Vector3.one;
			}
		
			shootObj.pos = _curTempTarget.myPos + new Vector2(0.0f, _curTempTarget.height * 0.5f);
			break;
		// 2: at the attacker's own position.
		case 2:
			if(_isLookLeft == false)
			{
				shootObj.scale = new Vector3(-1.0f, 1.0f, 1.0f);
			}
			else
			{
				shootObj.scale = Vector3.one;
			}
		
			shootObj.pos = character.myPos;
			break;
		// 3: at the attacker plus the launch offset, mirrored the same way as in ShootObj.
		case 3:
			if(_isLookLeft == false)
			{
				shootObj.scale = new Vector3(-1.0f, 1.0f, 1.0f);
				shootObj.pos = character.myPos + new Vector2(-_atkParticleLocalPos.x, _atkParticleLocalPos.y);
			}
			else
			{
				shootObj.scale = Vector3.one;
				shootObj.pos = character.myPos + new Vector2(_atkParticleLocalPos.x, _atkParticleLocalPos.y);
			}
			break;
		// 4 and 5 parent the particle to the target so it follows it; facing here comes from the
		// Character's IsLookLeft rather than _isLookLeft.
		case 4:
			Vector3 scale;
			if(character.IsLookLeft == true)
				scale = Vector3.one;
			else
				scale = new Vector3(-1.0f, 1.0f, 1.0f);
			EmptySingleton<p_CharacControlManager>.Instance.SetParent(shootObj.tf, _curTempTarget, _curTempTarget.myShadow, scale, Vector3.zero);
			shootObj.GetComp<EnableSortingWithY>(s_EnableSortingWithY).WhereMyRenderer(_curTempTarget.myAnimation, 0);
			break;
		case 5:
			if(character.IsLookLeft == true)
				scale = Vector3.one;
			else
				scale = new Vector3(-1.0f, 1.0f, 1.0f);
			// 5 raises the particle by half the target's height and offsets sorting by the height
			// times 5, rounded, so height 2 gives 10.
			EmptySingleton<p_CharacControlManager>.Instance.SetParent(shootObj.tf, _curTempTarget, _curTempTarget.myShadow, scale, new Vector3(0.0f, _curTempTarget.height * 0.5f, 0.0f));
			var enableSortingWithY = shootObj.GetComp<EnableSortingWithY>(s_EnableSortingWithY);
			if(enableSortingWithY != null)
				enableSortingWithY.WhereMyRenderer(_curTempTarget.myAnimation, Mathf.RoundToInt(_curTempTarget.height * 5.0f));
			break;
		}
		shootObj.SetActive(true);
	}

	/// <summary>
	/// Restarts the attack animation without the target checks of FirstPlayAttack and without
	/// updating _curTempTarget.
	/// </summary>
	public void PlayAttackMotion()
	{
		_attackTimer = _animation.Attack(_atkTiming);
	}

	/// <summary>
	/// A missing, dead or inactive target, or a missing own Character, counts as out of range.
	/// Otherwise the squared offset, with vertical distance doubled, is compared to the squared
	/// range. With range 3, squared 9, an offset of (2, 1) becomes (2, 2), giving 8, which is in
	/// range; (2, 1.5) gives 13, which is out.
	/// </summary>
	private bool IsTargetOutOfRange()
	{
		if(_targetHp == null || _targetHp.IsDie == true || _targetCharac == null || _targetCharac.isActive == false || character == null) // 타겟이 없거나 죽었거나 존재할수 없는 상태이면
		{
			return true;
		}
		
		Vector2 targetPos = _targetCharac.myPos - character.myPos;
		
		// For targets larger than 0.5, distance is measured to their edge: the offset is folded to
		// positive, shortened along its angle by the size (half the size vertically), and clamped
		// at zero.
		if(_targetCharac.mySize > 0.5000f)
		{
			targetPos.x = Mathf.Abs(targetPos.x);
			targetPos.y = Mathf.Abs(targetPos.y);
			float f_targetAng= Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg;
			targetPos.x -= MyMathManager.Cos(f_targetAng) * _targetCharac.mySize;
			targetPos.y -= MyMathManager.Sin(f_targetAng) * _targetCharac.mySize * 0.5000f;
			
			if(targetPos.x < 0.0f)
			{
				targetPos.x = 0.0f;
			}
			if(targetPos.y < 0.0f)
			{
				targetPos.y = 0.0f;
			}
		}
		
		targetPos.y *= 2.0f;
		if(targetPos.x * targetPos.x + targetPos.y * targetPos.y < _compareDis) { // targetPos.magnitude
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Turns _atkRateFrame into the frame value actually used. A rate of 30 with bonus 0.5 gives
	/// 60/30 = 2, then 2 + 2*0.5 = 3, then 60/3 = 20; a time under 0.001 is raised to 0.001. The
	/// animation speed is set from the result. A result at or below the grade's limit from
	/// PlayManager is replaced by that limit, which also raises _atkRateFrame if it is lower.
	/// Managers hear about it only when the value changed.
	/// </summary>
	public void SetUseAtkRateFrame()
	{
		float atkRateTime = 60.0f / _atkRateFrame.Value;
		atkRateTime += atkRateTime * _bonusAtkRatePercent.Value;

		if(atkRateTime < 0.001f)
			atkRateTime = 0.001f;

		var oldAtkRate = _useAtkRateFrame.Value;

		_useAtkRateFrame.Value = Mathf.RoundToInt(60.0f / atkRateTime);

		_atkTotalTime = _animation.SetAtkMotionSpeed(_useAtkRateFrame.Value); // 기본적인 공격 애니메이션 속도가 정해진 공격 횟수(Frame 으로 변환되어진 상태)에 맞춰지게 되는데, 해당 캐릭터의 공격 애니메이션 Clip은 이게 빠르면 속도도 빨라짐 느리면 느려짐
		if(_useAtkRateFrame.Value <= PlayManager.Instance.GetMaxAtkRateFrame(character.grade)) // 레벨에 의해 변경된 최대 공격 최대 빈도 제약을 검사
		{
			_useAtkRateFrame.Value = PlayManager.Instance.GetMaxAtkRateFrame(character.grade);
			_atkTotalTime = _animation.SetAtkMotionSpeed(_useAtkRateFrame.Value);

			if(_atkRateFrame.Value < _useAtkRateFrame.Value) {
				_atkRateFrame.Value = _useAtkRateFrame.Value;
			}
		}

		if(_useAtkRateFrame.Value != oldAtkRate && EmptySingleton<p_AttackManager>.Instance != null) {
			if(character.IsContain(Character.CharacType.Pvp)) {
				EmptySingleton<Pvp_AttackManager>.Instance.ModAttack(oldAtkRate, _useAtkRateFrame.Value, this);
			}
			else {
				EmptySingleton<p_AttackManager>.Instance.ModAttack(oldAtkRate, _useAtkRateFrame.Value, this);
			}
		}
	}
	
	/// <summary>
	/// Blends the base frequency toward a grade cap as level rises, using (60 + level) / (60 / base
	/// + level / cap). Base 30 at level 0 gives 30; at level 60 with grade 5 (cap 10) it gives 120
	/// / (2 + 6) = 15, and very high levels approach the cap. Character id 373 always gets 60.
	/// </summary>
	private int GetAtkFrame(int level) // 레벨별 공격빈도 산출하는 함수
	{
		float maxAtkRateFrame; // 캐릭터의 특정 레벨에 도달할 수 있는 최대 공격 빈도 제한 값

		switch(character.grade)
		{
		case 1:  // 1성
		case 2:  // 2성
		case 3:  // 3성
			maxAtkRateFrame = 12.0f;
			break;
		case 4: // 4성
			maxAtkRateFrame = 11.0f;
			break;
		case 5: // 5성
			maxAtkRateFrame = 10.0f;
			break;
		default: // 그 외 해당되지 않는 등급은 이곳에서 처리
			maxAtkRateFrame = 8.0f;
			break;
		}

		if(character.id == 373) { // 템페스트
			return 60;
		}

		return Mathf.RoundToInt((60.0f + level) / (60.0f / _oriAtkRateFrame.Value + level / maxAtkRateFrame));
	}
	
	/// <summary>
	/// Attack power added per grade level; grades outside 1 to 5, including 0, use 1380.
	/// </summary>
	private float GetCharacAtkPowerUnit(int grade)
	{
		switch(grade)
		{
		case 1: // 1성
			return 10.0f;
		case 2: // 2성
			return 25.0f;
		case 3: // 3성
			return 60.0f;
		case 4: // 4성
			return 156.0f;
		case 5: // 5성
			return 324.0f;
		}

		return 1380.0f; // 전설
	}
	
	/// <summary>
	/// Recomputes power and frequency from the given levels, after the addLevel hook and clamping
	/// at zero. Base power 100, grade 3 (60 per level), grade level 2 and class level 4 give 220,
	/// then 220 + 220 * 0.25 * 4 = 440; the applied and original bonus power are added for the
	/// final value. Buffs are unset first and set again at the end.
	/// </summary>
	public void UpdateData(int classLevel, int gradeLevel, bool isUpdateRange)
	{
		character.UnSetBuffs();
		
		if(addLevel != null)
			addLevel(character, ref gradeLevel, ref classLevel);

		if(classLevel < 0)
		{
			classLevel = 0;
		}
		if(gradeLevel < 0)
		{
			gradeLevel = 0;
		}

		var tempClassPower = _oriAtkPower.Value + GetCharacAtkPowerUnit(character.grade) * gradeLevel;
		_atkPower.Value = tempClassPower + tempClassPower * 0.25f * classLevel;
		
		_finalAtkPower.Value = _atkPower.Value + _bapApplyVal + _oriBonusAtkPower.Value;
		_atkRateFrame.Value = GetAtkFrame(gradeLevel);
		
		SetUseAtkRateFrame();
		
		character.SetBuffs();

		if(isUpdateRange == true)
			PlayManager.Instance.UpdateShowRange(true);
	}
	
	/// <summary>
	/// Same recomputation, but the levels are read from the PvP or normal play manager by class
	/// type and grade. Grades under 1 index as grade 1, while the power unit still uses the real
	/// grade. Passing false skips unsetting and setting buffs, as the Ori setters do.
	/// </summary>
	public void UpdateData(bool isUpdateBuff = true)
	{
		int charGrade = character.grade; // 3/4/5성
		if(charGrade < 1)
			charGrade = 1;

		var isPvp = character.IsContain(Character.CharacType.Pvp);
		
		// classType and charGrade - 1 index the managers' level arrays.
		int classLevel = (isPvp == true) ? Singleton<PvpPlayManager>.Instance.classLevel[character.classType] : PlayManager.Instance.classLevel[character.classType]; // 공격가가 소속된 클래스의 레벨
		int gradeLevel = (isPvp == true) ? Singleton<PvpPlayManager>.Instance.gradeLevel[charGrade - 1] : PlayManager.Instance.gradeLevel[charGrade - 1];
		
		if(addLevel != null)
			addLevel(character, ref gradeLevel, ref classLevel);

		if(classLevel < 0)
		{
			classLevel = 0;
		}
		if(gradeLevel < 0)
		{
			gradeLevel = 0;
		}
		if(isUpdateBuff == true)
			character.UnSetBuffs();

		var tempClassPower = _oriAtkPower.Value + GetCharacAtkPowerUnit(character.grade) * gradeLevel;
		_atkPower.Value = tempClassPower + tempClassPower * 0.25f * classLevel;
		
		_finalAtkPower.Value = _atkPower.Value + _bapApplyVal + _oriBonusAtkPower.Value;
		_atkRateFrame.Value = GetAtkFrame(gradeLevel);
		
		SetUseAtkRateFrame();
		
		if(isUpdateBuff == true)
			character.SetBuffs();
	}

	/// <summary>
	/// Setting true is ignored while the Run component reports running; setting false always
	/// applies.
	/// </summary>
	public bool IsCanAttack
	{
		get
		{
			return _isCanAttack;
		}
		set
		{
			if(value == true)
			{
				if(_run.IsRunning == false)
				{
					_isCanAttack = true;
				}
			}
			else
			{
				_isCanAttack = false;
			}
		}
	}

	/// <summary>
	/// Plain targeting clears compulsion mode; a non-null target also caches its Hp.
	/// </summary>
	public Character Target
	{
		get
		{
			return _targetCharac;
		}
		set
		{
			_isCompulsionTargeting = false;
			_targetCharac = value;
			if(value != null) _targetHp = value.hp;
		}
	}

	/// <summary>
	/// Forced targeting: FirstPlayAttack keeps this target even when it is out of range, and
	/// tracing starts at once if it is out of range now. Null leaves compulsion mode.
	/// </summary>
	public Character CompulsionTarget
	{
		get
		{
			return _targetCharac;
		}
		set
		{
			_targetCharac = value;
			if(value != null)
			{
				_isCompulsionTargeting = true;
				_targetHp = value.hp;

				if(IsTargetOutOfRange() == true) // 타겟이 사거리 안에 없으면
				{
					_run.StartTrace(); // 기사 11의 기본공격/기사 15 기본공격 사거리 이슈 처리
				}
			}
			else
			{
				_isCompulsionTargeting = false;
			}
		}
	}
	
	/// <summary>
	/// Stores the given object and rebuilds power and frequency with UpdateData(false).
	/// </summary>
	public MySecurityInt OriAttackRate
	{
		set
		{
			_oriAtkRateFrame = value;
			UpdateData(false);
		}
		get
		{
			return _oriAtkRateFrame;
		}
	}
	
	/// <summary>
	/// Stores the given object; for id 373 its Value is overwritten with 60, then the used frame is
	/// recomputed.
	/// </summary>
	public MySecurityInt AttackRate
	{
		set
		{
			_atkRateFrame = value;
			if(character.id == 373) { // 템페스트
				_atkRateFrame.Value = 60;
			}

			SetUseAtkRateFrame();
		}
		get
		{
			if(_atkRateFrame == null)
			{
				_atkRateFrame = new MySecurityInt(0, MySecurity.MySecurityType.none);
			}
			return _atkRateFrame;
		}
	}

	public int AtkTimingFrame
	{
		get
		{
			return _animation.GetAtkTime(_atkTiming);
		}
	}
	
	/// <summary>
	/// Stores the given object; id 373 gets 0, so its frequency ignores this bonus, then the used
	/// frame is recomputed.
	/// </summary>
	public MySecurityFloat BonusAttackRatePercent
	{
		set
		{
			_bonusAtkRatePercent = value;
			if(character.id == 373) { // 템페스트
				_bonusAtkRatePercent.Value = 0.0f;
			}

			SetUseAtkRateFrame();
		}
		get
		{
			if(_bonusAtkRatePercent == null)
			{
				_bonusAtkRatePercent = new MySecurityFloat(0.0f);
			}
			return _bonusAtkRatePercent;
		}
	}

	public MySecurityFloat OriAttackPower
	{
		set
		{
			_oriAtkPower = value;
			UpdateData(false);
		}
		get
		{
			return _oriAtkPower;
		}
	}
	
	/// <summary>
	/// Replaces the computed power directly and refreshes the final power without UpdateData; the
	/// next UpdateData overwrites its Value.
	/// </summary>
	public MySecurityFloat AttackPower
	{
		set
		{
			_atkPower = value;
			
			_finalAtkPower.Value = _atkPower.Value + _bapApplyVal + _oriBonusAtkPower.Value;
		}
		get
		{
			if(_atkPower == null)
			{
				_atkPower = new MySecurityFloat(0.0f);
			}
			return _atkPower;
		}
	}

	public MySecurityFloat OriBonusAttackPower
	{
		set
		{
			_oriBonusAtkPower = value;
			_finalAtkPower.Value = _atkPower.Value + _bapApplyVal + _oriBonusAtkPower.Value;
		}
		get
		{
			return _oriBonusAtkPower;
		}
	}

	/// <summary>
	/// The raw value is kept for the getter, but the applied part is clamped so final power never
	/// drops below zero: power 100, original bonus 20 and value -150 apply -120, for a final power
	/// of 0.
	/// </summary>
	public float BonusAttackPower
	{
		set
		{
			_bonusAtkPower.Value = value;
			_bapApplyVal = value;
			if(_bapApplyVal < -(AttackPower.Value + _oriBonusAtkPower.Value))
			{
				_bapApplyVal = -(AttackPower.Value + _oriBonusAtkPower.Value);
			}
			_finalAtkPower.Value = _atkPower.Value + _bapApplyVal + _oriBonusAtkPower.Value;
		}
		get
		{
			if(_bonusAtkPower == null)
			{
				_bonusAtkPower = new MySecurityFloat(0.0f);
			}
			return _bonusAtkPower.Value;
		}
	}

	/// <summary>
	/// Each skill bonus setter reuses or creates its holder and then fires the matching callback;
	/// each getter creates a zero holder on first use.
	/// </summary>
	public float BonusSkillFixVal {
		set {
			if(_bonusSkillFixVal != null) {
				_bonusSkillFixVal.Value = value;
			}
			else {
				_bonusSkillFixVal = new MySecurityFloat(value);
			}

			if(BonusSkillFixCallback != null)
				BonusSkillFixCallback();
		}
		get {
			if(_bonusSkillFixVal == null)
				_bonusSkillFixVal = new MySecurityFloat(0.0f);
			
			return _bonusSkillFixVal.Value;
		}
	}

	public float BonusSkillPerVal {
		set {
			if(_bonusSkillPerVal != null) {
				_bonusSkillPerVal.Value = value;
			}
			else {
				_bonusSkillPerVal = new MySecurityFloat(value);
			}

			if(BonusSkillPerCallback != null)
				BonusSkillPerCallback();
		}
		get {
			if(_bonusSkillPerVal == null)
				_bonusSkillPerVal = new MySecurityFloat(0.0f);
			
			return _bonusSkillPerVal.Value;
		}
	}

	public float BonusSkillHpPerVal {
		set {
			if(_bonusSkillHpPerVal != null) {
				_bonusSkillHpPerVal.Value = value;
			}
			else {
				_bonusSkillHpPerVal = new MySecurityFloat(value);
			}

			if(BonusSkillHpCallback != null)
				BonusSkillHpCallback();
		}
		get {
			if(_bonusSkillHpPerVal == null)
				_bonusSkillHpPerVal = new MySecurityFloat(0.0f);
			
			return _bonusSkillHpPerVal.Value;
		}
	}

	public float BonusSkillContVal {
		set {
			if(_bonusSkillContVal != null) {
				_bonusSkillContVal.Value = value;
			}
			else {
				_bonusSkillContVal = new MySecurityFloat(value);
			}

			if(BonusContCallback != null)
				BonusContCallback();
		}
		get
		{
			if(_bonusSkillContVal == null)
				_bonusSkillContVal = new MySecurityFloat(0.0f);
			
			return _bonusSkillContVal.Value;
		}
	}

	public float AttackRange
	{
		get
		{
			return _atkRange;
		}
	}
	
	/// <summary>
	/// Range is base times (1 + bonus percent), cached with its square: base 4 and bonus 0.25 give
	/// 5 and 25.
	/// </summary>
	public float OriAttackRange
	{
		set
		{
			_oriAtkRange = new MySecurityFloat(value);
			_atkRange = _oriAtkRange.Value + _oriAtkRange.Value * _bonusAtkRangePercent.Value;
			_compareDis = _atkRange * _atkRange;
			
		}
		get
		{
			return _oriAtkRange.Value;
		}
	}

	/// <summary>
	/// Re-runs the OriAttackRange setter with the current base so the range and squared range pick
	/// up the new percent.
	/// </summary>
	public float BonusAttackRangePercent
	{
		set
		{
			_bonusAtkRangePercent.Value = value;
			OriAttackRange = _oriAtkRange.Value;
		}
		get
		{
			if(_bonusAtkRangePercent == null)
			{
				_bonusAtkRangePercent = new MySecurityFloat(0.0f);
			}
			return _bonusAtkRangePercent.Value;
		}
	}

	public int AttackTimer
	{
		get
		{
			return _attackTimer;
		}
	}
	
	public int AttackTiming
	{
		get
		{
			return _atkTiming;
		}
		set
		{
			_atkTiming = value;
		}
	}

	public MySecurityInt UseAtkFrame
	{
		get
		{
			return _useAtkRateFrame;
		}
	}
		
	public Vector2 AtkParticleLocalPos
	{
		set
		{
			_atkParticleLocalPos = value;
		}
		get
		{
			return _atkParticleLocalPos;
		}
	}

	public bool IsLookLeft
	{
		get
		{
			return _isLookLeft;
		}
		set
		{
			_isLookLeft = value;
		}
	}

	/// <summary>
	/// Set by SetUseAtkRateFrame from the animation's motion speed result; this setter can
	/// overwrite it.
	/// </summary>
	public int AtkTotalTime
	{
		set
		{
			_atkTotalTime = value;
		}
		get
		{
			return _atkTotalTime;
		}
	}

	/// <summary>
	/// Base critical chance in percent, added to BonusCriticalPercent for each roll.
	/// </summary>
	public MySecurityFloat CriticalPercent
	{
		set
		{
			_criticalPercent = value;
		}
		get
		{
			return _criticalPercent;
		}
	}

	public MySecurityFloat BonusCriticalPercent
	{
		set
		{
			_bonusCriPercent = value;
		}
		get
		{
			if(_bonusCriPercent == null)
			{
				_bonusCriPercent = new MySecurityFloat(0.0f);
			}
			return _bonusCriPercent;
		}
	}

	public int AttributeType
	{
		set
		{
			_attribute = value;
		}
		get
		{
			return _attribute;
		}
	}

	public bool IsCompulsionTargeting
	{
		get
		{
			return _isCompulsionTargeting;
		}
	}

	/// <summary>
	/// Unlike the other setters, this copies the value into the existing holder instead of storing
	/// the given object; the getter defaults to 4.
	/// </summary>
	public MySecurityFloat CriVal
	{
		set
		{
			if(_criVal == null) {
				_criVal = new MySecurityFloat(value.Value);
			}
			else {
				_criVal.Value = value.Value;
			}
		}
		get
		{
			if(_criVal == null) {
				_criVal = new MySecurityFloat(4.0f);
			}
			return _criVal;
		}
	}
}
