/*
 * Tracks a character's health and turns incoming hits into health loss, damage popups, a red hit
 * flash and finally death. Physical and magical hits that respect defense are gathered in a window
 * of 8 fixed ticks: the first hit is applied at once, later ones are summed, and MyFixedUpdate
 * flushes the sum when the timer runs out. True damage skips that window, the attribute bonus and
 * defense. Poison, heal and blood entries keyed by buff id are summed and settled every 15 ticks
 * through GetMagicalDamage, where a negative result heals. Zero health is reported to
 * p_CharacControlManager.MonDead, and Die runs the cleanup, kill credit and reward steps.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Hp : FixedUpdateBase
{
	const string s_Brightness = "_Brightness";
	const string s_NumberSprite = "NumberSprite";
	const string s_MonBossName = "monBoss";
	const string s_CriticalNumber = "criticalNumber";

	/// <summary>
	/// Attribute values given with damage that has no element of its own. THIRD is outside the
	/// three elements (0 to 2), so it gets no element bonus or cut, like the other kill-all hits
	/// that pass 10.
	/// </summary>
	public enum DMGTYPE { THIRD = 10 }

	/// <summary>
	/// Invoked near the end of Die with the dying character, after the gold drop and before buffs
	/// are collected.
	/// </summary>
	public System.Action<Character> additionalDie;

	/// <summary>
	/// When true, all three damage methods return at once, and Die uses the PvP manager's bonus
	/// action instead of the play manager's.
	/// </summary>
	public bool isPvp;

	public Renderer myRenderer;
	
	[HideInInspector]
	public HpGageSprite hpGage;
	
	[HideInInspector]
	public GameObject hpGageObj;
	
	[HideInInspector]
	public List<EnemyDetector> targetMe;

	/// <summary>
	/// Handlers get the final amount by ref and may change it before it is shown and subtracted; an
	/// exception from a handler is logged and the hit goes on.
	/// </summary>
	public delegate void AdditionalHit(Hp hp, ref float damage, bool isShootObj);
	public AdditionalHit additionalHit_Pysical;

	public AdditionalHit additionalHit_Magical;

	/// <summary>
	/// These are fractions, not whole percents: 0.1 adds 10% to a hit. They are only used while the
	/// matching flag is true; the property setters set the flag only for values above zero, while
	/// Start adds the boss item bonus to the fields directly.
	/// </summary>
	public float _addPhysicalDamagePercent;
	public float _addMagicalDamagePercent;
	public bool _isHavingAddPhysicalDamagePercent;
	public bool _isHavingAddMagicalDamagePercent;

	[HideInInspector]
	public Transform _tf;
	
	Character _character;

	[HideInInspector]
	public CharacterSprite animation;
	
	MonsterRun _monRun;
	GiveGoldWhenDie _giveGoldWhenDie;

	[HideInInspector]
	public float curHpPercent;

	public bool isBoss;

	int _attribute;
	int _maxEnergy;
	
	/// <summary>
	/// Its sum with _bonusDef is the defense GetDamage uses; it can be negative, which raises
	/// damage.
	/// </summary>
	MySecurityFloat _def;
	MySecurityFloat _bonusDef;

	/// <summary>
	/// Fraction added to magical hits; GetMagicalDamage clamps it at -1 so a hit can drop to zero
	/// but not below.
	/// </summary>
	float _magicPowerAmplifyPercent;
	float _curHp;
	float _maxHp;
	
	bool _isDie;
	/// <summary>
	/// Set false when Die starts and true only when Die reaches its end; IsAllowDie needs both this
	/// and _isDie.
	/// </summary>
	bool _isSuccessProcessDie;
	
	bool _isPoision;
	float _poisonAmount;
	
	float _healAmount;
	
	bool _isBlood;
	bool _isAntiBlood;
	/// <summary>
	/// Sum of the blood entries as fractions (an entry of 50 adds 0.5); it cuts heal ticks by that
	/// share.
	/// </summary>
	float _bloodAmount;
	
	bool _isDamaging;
	bool _isDamaged;
	/// <summary>
	/// Tick index within the 12-tick hit flash run by MyFixedUpdate.
	/// </summary>
	int _damagedLevel;
	int _bloodAdditiveCount;
	
	int _counter;
	int _poisonAdditiveCount;
	
	/// <summary>
	/// All keyed by buff id. Poison and DotDamage share _poisonAmountList, so one id cannot be used
	/// by both at once.
	/// </summary>
	Dictionary<int, float> _poisonAmountList;
	Dictionary<int, float> _bloodAmountList;
	Dictionary<int, float> _healAmountList;
	
	Dictionary<int, Character> _poisonDeskCharacs;
	/// <summary>
	/// Holds one entry per buff id that has a source, so a character with two poisons appears twice
	/// and is twice as likely to be picked as killer in Die.
	/// </summary>
	List<Character> _poisonDeskCharacList;
	
	//맞음 대기까지
	int _magicTimer;
	int _physicTimer;
	
	/// <summary>
	/// Hits held back while the matching timer is above zero; flushed as one hit.
	/// </summary>
	float _magicDamSum;
	float _physicDamSum;
	
	/// <summary>
	/// Largest held hit of the current window; its source in the Temp fields below gets the credit
	/// when the window is flushed.
	/// </summary>
	float _magicMaxDam;
	float _physicMaxDam;
	
	Character _magicTempCharac;
	Character _physicTempCharac;

	MyRan myRan;

	public string s_MyName;
	
	void Awake()
	{
		myRan = RandomManager.GetRan();
		_tf = GetComponent<Transform>(); 
		
		_character = GetComponent<Character>();
		targetMe = new List<EnemyDetector>();

		// Each instance creates its own gauge and parents it to this transform so it follows the
		// character.
		hpGageObj = Instantiate(Resources.Load("Play/UI/Prefabs/hpGage")) as GameObject;
		hpGageObj.transform.parent = _tf;
		
		hpGageObj.GetComponent<MeshRenderer>().sortingOrder = 1500;
		hpGage = hpGageObj.GetComponent<HpGageSprite>();
		
		animation = GetComponentInChildren<CharacterSprite>();
		
		_monRun = GetComponent<MonsterRun>();
		_giveGoldWhenDie = GetComponent<GiveGoldWhenDie>();
		
		_poisonAmountList = new Dictionary<int, float>(7);
		_healAmountList = new Dictionary<int, float>(2);
		_bloodAmountList = new Dictionary<int, float>(3);
		
		_poisonDeskCharacs = new Dictionary<int, Character>();
		_poisonDeskCharacList = new List<Character>();
		
		_poisonAdditiveCount = 0;
		_bloodAdditiveCount = 0;
		
		_magicTimer = 0;
		_physicTimer = 0;
		
		_magicDamSum = 0f;
		_physicDamSum = 0f;
		
		_magicMaxDam = 0f;
		_physicMaxDam = 0f;
		
		_magicTempCharac = null;
		_physicTempCharac = null;

		_def = new MySecurityFloat(0f);
		_bonusDef = new MySecurityFloat(0f);
	}
	
	void OnEnable()
	{
		// If the object was disabled mid-flash, adds back the 0.5 green and blue that the flash
		// removed.
		if (_isDamaging)
		{
			_isDamaging = false;
			animation.AddColor(new Color(0f, 0.5f, 0.5f, 0f));
		}
		
		_magicDamSum = 0f;
		_physicDamSum = 0f;
		
		_damagedLevel = 0;
		_isDamaged = false;
		_isDie = false;
		
		curHpPercent = _curHp / _maxHp;
		hpGage.UpdateGage( curHpPercent );
		
		if( PlayManager.Instance.isHpOff )
		{
			hpGageObj.SetActive(false);
		}
		else
		{
			hpGageObj.SetActive(true);
		}

		// Registers MyFixedUpdate only while enabled; OnDisable removes it again.
		AddOnlyPlaySceneFixedUpdate();
	}
	
	void OnDisable()
	{
		DelOnlyPlaySceneFixedUpdate();
	}

	void Start()
	{
		isBoss = _character.IsContain(Character.CharacType.Boss);
		// Bosses get the item's extra damage on both hit kinds, unless the game is loading in.
		if (!GameManager.Instance.isLoadingIngame && isBoss && 0f < PlayManager.Instance.item_bossAddDamagePercent)
		{
			_isHavingAddMagicalDamagePercent = true;
			_isHavingAddPhysicalDamagePercent = true;
			_addMagicalDamagePercent += PlayManager.Instance.item_bossAddDamagePercent;
			_addPhysicalDamagePercent += PlayManager.Instance.item_bossAddDamagePercent;
		}
	}
	
	public override void MyFixedUpdate()
	{
		// After death no window is flushed, no flash runs and no dot ticks.
		if (_isDie) { return; }
		
		//일단 Get~Damage로 들어오면, " 딜레이를 체크하고 대기여부에 따라 이함수를 불러들인다. "
		
		if (0 < _physicTimer)
		{
			// When the timer hits zero with held damage left, a hit of 1 is sent through the
			// normal path: it is added to the sum, finds the timer at zero and applies the whole
			// sum, reopening the window. Attribute 30 gives no bonus for an own attribute of 0 to
			// 2.
			_physicTimer--;
			if (0 == _physicTimer)
			{
				if (1f < _physicDamSum)
				{
					GetDamage(_physicTempCharac, 1f, 30, 0f, false);
				}
			}
		}
		
		if (0 < _magicTimer)
		{
			_magicTimer--;
			if (0 == _magicTimer)
			{
				if (1f < _magicDamSum)
				{
					GetMagicalDamage(_magicTempCharac, 1f, 30);
				}
			}
		}

		// Flash schedule over 12 ticks: tinted on ticks 0 and 7 (green and blue lowered by 0.5),
		// restored on ticks 4 and 11.
		if (_isDamaged)
		{
			switch (_damagedLevel)
			{
			case 0:
				animation.SetColor( _character.curColor + new Color(0f, -0.5f, -0.5f, 0f) );
				_isDamaging = true;
				break;

			case 4:
				animation.SetColor( _character.curColor );
				_isDamaging = false;
				break;

			case 7:
				animation.SetColor( _character.curColor + new Color(0f, -0.5f, -0.5f, 0f) );
				_isDamaging = true;
				break;

			case 11:
				animation.SetColor( _character.curColor );
				_isDamaging = false;
				break;

			default:
				break;
			}


			_damagedLevel++;
			if (_damagedLevel >= 12)
			{
				_damagedLevel = 0;
				_isDamaged = false;
			}
		}
		
		// The counter runs only while a poison, dot or heal entry exists, and settles them once
		// every 15 ticks.
		if ((_poisonAmountList.Count + _healAmountList.Count) > 0)
		{
			_counter ++;
			if (_counter >= 15)
			{
				_counter = 0;
				
				// Example: poison 40, heal 20, blood 0.5 gives 10 - 20*0.25*0.5 = 7.5 damage. With
				// poison 0 the result is -2.5, a heal. Blood of 1 or more is capped at 1 and stops
				// healing entirely unless anti-blood is set.
				float dam = _poisonAmount;
				dam *= 0.25f;
				
				if (_isBlood && !_isAntiBlood)
				{
					if (_bloodAmount > 1f)
					{
						_bloodAmount = 1f;
					}
					dam -= _healAmount * 0.25f * (1f - _bloodAmount);
				}
				else
				{
					dam -= _healAmount * 0.25f;
				}
				
				// No source is passed, so a poison kill is credited in Die from
				// _poisonDeskCharacList. Positive ticks still go through the magical window.
				GetMagicalDamage(null, dam, 30, false, false);
			}
		}
	}

	public void UpdateHpBar()
	{
		if(hpGage == null){ return; }
		hpGage.UpdateGage( _curHp / _maxHp );
	}

	public void SetName(string str)
	{
		name = str;
		s_MyName = str;
	}
	
	public void GetDamage(Character giveDeskCharac, float amount, int attribute, float criVal, bool isIgnoreDef = false, bool isShoowObj = false)
	{
		if (isPvp || _isDie) { return; }
		// Hits under 1 are ignored, which is why the flush in MyFixedUpdate sends exactly 1.
		if (amount < 1f) { return; }

		// A critical value above 0.1 multiplies the hit, e.g. 100 with 1.5 becomes 150.
		if (0.1f < criVal)
		{
			amount *= criVal;
		}

		// Example: own attribute 0, hit attribute 1 gives gap -1, so with no item bonus the hit
		// gains 20%; own 1, hit 0 gives gap 1 and loses 20%.
		int gap = _attribute - attribute;
		
		//약간의 이질감이 있더라도 타수를 맞추기 위해 아래와 같이 수정
		if( gap == -1 || gap == 2 ) { amount += amount * ((200f + PlayManager.Instance.item_attributeBonusPercent_T) * .001f); }
		else if( gap == 1 || gap == -2 ) { amount -= amount * .2f; }
		
		// Defense-ignoring hits skip the window and are applied alone at once.
		if( !isIgnoreDef )
		{
			// While the timer runs the hit is only added to the sum; otherwise the window opens
			// and this hit plus anything still summed is applied now.
			_physicDamSum += amount;
			
			if (_physicTimer > 0)
			{
				if (amount > _physicMaxDam)
				{
					_physicMaxDam = amount;
					_physicTempCharac = giveDeskCharac;
				}
				return;
			}
			// 8 fixed ticks until MyFixedUpdate flushes the held sum.
			_physicTimer = 0x08;
			amount = _physicDamSum;
			
			_physicDamSum = 0f;
			
			_physicMaxDam = 0f;
		}

        if (_isHavingAddPhysicalDamagePercent)
        {
            amount += amount * _addPhysicalDamagePercent;
        }

        if ( !isIgnoreDef )
		{
			// Example: defense 50 halves the hit (50/100); defense -50 raises it by half. Defense
			// 0 changes nothing.
			float def = _def.Value + _bonusDef.Value;
			if( def < 0f ) { amount += ( amount * def / (def - 50f) ); }
			else { amount -= ( amount * def / (def + 50f) ); }
		}
		
		_isDamaged = true;

		// The popup style follows this call's critical value only, so a critical hit held in the
		// window is later shown as a plain number.
		if (0.1f < criVal)
		{
			if (additionalHit_Pysical != null)
			{
				try
				{
					additionalHit_Pysical(this, ref amount, isShoowObj);
				}
				catch (System.Exception ex)
				{
					Debug.LogError("Hp Additional Err = " + ex);
				}
			}
			//데미지 넘버 표시용 함수
			var numb = BaseObjPoolManager.Pop(s_CriticalNumber);
			// If the pool has no critical number left, only the popup is skipped.
			if (numb != null)
			{
				// If the pool has no critical number left, only the popup is skipped.
				numb.pos = (Vector3)_character.myPos + new Vector3(0f, _character.height, 0f);
				numb.GetComp<NumberSprite>(s_NumberSprite).UpdateNumber(false, (int)amount);
			}
		}
		else
		{
			if (additionalHit_Pysical != null)
			{
				try
				{
					additionalHit_Pysical(this, ref amount, isShoowObj);
				}
				catch (System.Exception ex)
				{
					Debug.LogError("Hp Additional Err = " + ex);
				}
			}
			
			// The popup gets a random horizontal offset of about -1.5 to 1.5 above the character's
			// height.
			Vector2 tempPos = new Vector2( ((float)myRan.Ran(-150, 150) * 0.01f), _character.height);
			PlayManager.Instance.ShowDamageNumber( (int)amount, (_character.myPos + tempPos) );
		}


		// Health can go below zero; death is reported once, since _isDie blocks every later hit.
		_curHp -= amount;
		
		if (_curHp <= 0f)
		{
			_physicTimer = 0;

			_isDie = true;
			
			EmptySingleton<p_CharacControlManager>.Instance.MonDead(this, giveDeskCharac);
		}
		else
		{
			curHpPercent = _curHp / _maxHp;
			hpGage.UpdateGage( curHpPercent );

			// In PvP the health share is sent in hundredths of a percent: 0.4567 becomes 4567.
			if( DefineManager.IsPvp ) { Singleton<PvpMonsterManager>.Instance.SendHit( _character.privateIdx, Mathf.RoundToInt( curHpPercent * 10000f ) ); }
		}
	}

	public void GetMagicalDamage(Character giveDeskCharac, float amount, int attribute, bool isIgnoreDef=false, bool isShoowObj = false)
	{
		if (isPvp || _isDie) { return; }

		// Here a value of -1 or less heals directly, without window or popup; values between -1
		// and 1 do nothing. Healing is capped at the maximum only when the maximum is above 30.
		if (amount < 1f)
		{
			if(amount <= -1f)
			{
				_curHp -= amount;
				if (_curHp > _maxHp)
				{
					if (_maxHp > 30f)
					{
						_curHp = _maxHp;
					}
				}
				curHpPercent = _curHp / _maxHp;
				hpGage.UpdateGage( curHpPercent );
			}
			return;
		}

		// Unlike GetDamage, the attribute change is cut to a whole number: 7 gains 1, not 1.4.
		int gap = _attribute - attribute;
		
		//약간의 이질감이 있더라도 타수를 맞추기 위해 아래와 같이 수정
		if( gap == -1 || gap == 2 ) { amount += (int)(amount * ((200 + PlayManager.Instance.item_attributeBonusPercent_T) * .001f)); }
		else if( gap == 1 || gap == -2 ) { amount -= (int)(amount * .2f); }
		
		// Same window as the physical path, with its own timer, sum and source.
		if( !isIgnoreDef )
		{
			_magicDamSum += amount;
			
			if (_magicTimer > 0)
			{
				if (amount > _magicMaxDam)
				{
					_magicMaxDam = amount;
					_magicTempCharac = giveDeskCharac;
				}
				return;
			}
			_magicTimer = 0x08;
		
			amount = _magicDamSum;
			
			_magicDamSum = 0f;
			
			_magicMaxDam = 0f;
		}

        if (_isHavingAddMagicalDamagePercent)
        {
            amount += amount * _addMagicalDamagePercent;
        }

        // Magical hits use the amplify value instead of defense.
        if ( !isIgnoreDef )
		{
			float tempPowerAmp = _magicPowerAmplifyPercent;
			if (tempPowerAmp < -1f)
			{
				tempPowerAmp = -1f;
			}
			amount += amount * tempPowerAmp;
		}
		
		_isDamaged = true;

		if (additionalHit_Magical != null)
		{
			try
			{
				additionalHit_Magical(this, ref amount, isShoowObj);
			}
			catch (System.Exception ex)
			{
				Debug.LogError("Hp Additional Err = " + ex);
			}
		}
		
		// Magical hits always use the plain popup, whatever their size.
		Vector2 tempPos = new Vector2( ((float)myRan.Ran(-150, 150) * 0.01f), _character.height);
		PlayManager.Instance.ShowDamageNumber( (int)amount, (_character.myPos + tempPos) );
		
		// A result above the maximum, e.g. after a handler makes the amount negative, is clamped
		// in the branch below.
		_curHp -= amount;
		
		if (_curHp <= 0f)
		{
			_magicTimer = 0;

			_isDie = true;
			
			EmptySingleton<p_CharacControlManager>.Instance.MonDead(this, giveDeskCharac);
		}
		else if (_curHp > _maxHp)
		{
			_curHp = _maxHp;
			curHpPercent = 1f;
			hpGage.UpdateGage( 1f );
		}
		else
		{
			curHpPercent = _curHp / _maxHp;
			hpGage.UpdateGage( curHpPercent );

			if( DefineManager.IsPvp ) { Singleton<PvpMonsterManager>.Instance.SendHit( _character.privateIdx, Mathf.RoundToInt( curHpPercent * 10000f ) ); }
		}
	}

	/// <summary>
	/// Applies the amount unchanged apart from the magical handlers. Returns true when the
	/// character is dead after the call, already dead, or in PvP mode.
	/// </summary>
	public bool GetTrueDamage(Character giveDeskCharac, float amount, bool isShoowObj = false)
	{
		if (isPvp || _isDie) { return true; }

		_isDamaged = true;
		if (additionalHit_Magical != null)
		{
			try
			{
				additionalHit_Magical(this, ref amount, isShoowObj);
			}
			catch (System.Exception ex)
			{
				Debug.LogError("Hp Additional Err = " + ex);
			}
		}
		
		Vector2 tempPos = new Vector2( ((float)myRan.Ran(-150, 150) * 0.01f), _character.height);
		PlayManager.Instance.ShowDamageNumber( (int)amount, (_character.myPos + tempPos) );
		
		_curHp -= amount;
		
		if (_curHp <= 0f)
		{
			_magicTimer = 0;

			_isDie = true;
			
			EmptySingleton<p_CharacControlManager>.Instance.MonDead(this, giveDeskCharac);
			
			return true;
		}
		else if (_curHp > _maxHp)
		{
			_curHp = _maxHp;
			curHpPercent = 1f;
			hpGage.UpdateGage( 1f );
		}
		else
		{
			curHpPercent = _curHp / _maxHp;
			hpGage.UpdateGage( curHpPercent );

			if( DefineManager.IsPvp ) { Singleton<PvpMonsterManager>.Instance.SendHit( _character.privateIdx, Mathf.RoundToInt( curHpPercent * 10000f ) ); }
		}
		
		return false;
	}
	
	public void ReleaseTargetMe()
	{
		if (0 < targetMe.Count)
		{
			// Iterates a copy, so changes to targetMe made during SetCompulsionTarget don't shift
			// the loop.
			List<EnemyDetector> tempListTarget = new List<EnemyDetector>();
			for (int i = 0; i < targetMe.Count; i++)
			{
				tempListTarget.Add(targetMe[i]);
			}
			
			for (int i = 0; i < tempListTarget.Count; i++)
			{
				if (null != tempListTarget[i])
				{
					tempListTarget[i].SetCompulsionTarget(null, false);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Runs the death steps in order: gauge to zero, character death, killer choice, sound,
	/// detector release, bonus actions, UI target cleanup, kill credit, particle, gold, buffs and
	/// removal.
	/// </summary>
	public void Die(Character giveDeskCharac)
	{
		//20170406 gameclear씬으로 넘어간 직후 몬관련 함수에서 퍼미션에러 발생
		if (ParallelManager.Instance == null)
		{
			// Returns without setting _isSuccessProcessDie, so IsAllowDie stays as it was.
			return;
		}
		
		_isSuccessProcessDie = false;

		curHpPercent = 0f;
		hpGage.UpdateGage(0f);
		
		_character.Die();
		
		// Without a direct killer, a random poison source gets the credit.
		if (giveDeskCharac == null && 0 < _poisonDeskCharacList.Count)
		{
			giveDeskCharac = _poisonDeskCharacList[ myRan.Ran(0, _poisonDeskCharacList.Count) ];
		}
		
		if (giveDeskCharac != null)
		{
			EmptySingleton<p_InSoundManager>.Instance.PlaySE(PlayManager.Instance.dieSE, PlayManager.Instance.GetLocation(giveDeskCharac.myPos));
		}
		
		ReleaseTargetMe();
		
		if(isPvp) {
			if(Singleton<PvpPlayManager>.Instance.ac_cp_monDieBonus != null)
				Singleton<PvpPlayManager>.Instance.ac_cp_monDieBonus.Invoke(_character);
		} else if(PlayManager.Instance.ac_cp_monDieBonus != null) {
			PlayManager.Instance.ac_cp_monDieBonus.Invoke(_character);
		}
		
		//만약 몹이 죽었는데, 표시우선순위에 그 몹이 있다면, 지워주는 과정이다.
		//이렇게 해야, 원하지 않는 몹의 체력이 라우이드 끝날 때까지 보이는 현상이 나타나질 않는다.
		if ( PlayManager.Instance.showTarget.Target == _character )
		{
			PlayManager.Instance.showTarget.Target = null;
		}

		//몹이 포커싱중에 죽이면, 셧다운을 시켜줌
		if (PlayManager.Instance.focusingCharac == _character)
		{
			EmptySingleton<p_PlayManager>.Instance.InvokeAction( p_PlayManager.ActionType.ShutDownStatus );
		}

		// Kill count rises only for character ids below 390; additionalKill is called for any id.
		if ( giveDeskCharac != null )
		{
			//몹 킬카운트 확인용. 경험, 보상경험에 있어서는 해적단 작업이후부터는 사용중단
			if (_character.id < 390)
			{
				giveDeskCharac.KillCount++;
			}

			if (giveDeskCharac.additionalKill != null)
			{
				giveDeskCharac.additionalKill(_character.id);
			}
		}
		
		var pt = BaseObjPoolManager.Pop("dieParticle");
		if(pt != null) { pt.pos = _character.myPos + new Vector2( 0f, (_character.height * .5f) ); }
		
		_monRun.Die();
		
		if (additionalDie != null)
		{
			additionalDie(_character);
		}
		
		if (_giveGoldWhenDie != null)
		{
			_giveGoldWhenDie.Die(myRan.Ran(0, 100));
		}

		_character.CollectBuffs();

		// Both branches clean up and play the death animation; only non-event characters lose the
		// Elite type first.
		if( !_character.IsContain(Character.CharacType.Event) )
		{
			_character.DelCharacType(Character.CharacType.Elite);

			PlayManager.Instance.MakeCleanCharacter(_character);

			animation.MonsterDie(_character.go);
		}
		else
		{
			PlayManager.Instance.MakeCleanCharacter(_character);
			
			animation.MonsterDie(_character.go);
		}

		// Only non-PvP instances report their death to the PvP manager, with 0 when there is no
		// killer.
		if( DefineManager.IsPvp && !isPvp ) { Singleton<PvpMonsterManager>.Instance.SendDie( _character.privateIdx, giveDeskCharac != null?giveDeskCharac.privateIdx:0 ); }

		_isSuccessProcessDie = true;
	}
	
	/// <summary>
	/// Unlike DotDamage, this shows the poison status and counts entries so ClearPoison can turn
	/// the status off. A repeated id refreshes the status but adds no amount.
	/// </summary>
	public void Poison(int bufId, float amount, Character giveDeskCharac)
	{
		if (!_isPoision)
		{
			_isPoision = true;
			_character.UpdateStatus(true, Character.StatusType.poison);
		}
		
		// A source is registered only once per bufId; the duplicate check below covers the amount
		// list.
		if (giveDeskCharac != null && !_poisonDeskCharacs.ContainsKey(bufId))
		{
			// A source is registered only once per bufId; the duplicate check below covers the
			// amount list.
			_poisonDeskCharacs.Add(bufId, giveDeskCharac);
			_poisonDeskCharacList.Add(giveDeskCharac);
		}
		
		if(_poisonAmountList.ContainsKey(bufId))
		{
			_character.UpdateStatus(true, Character.StatusType.poison);
			return;
		}
		
		_poisonAmountList.Add(bufId, amount);
		_poisonAmount += amount;
		
		_poisonAdditiveCount ++;
	}
	
	public void ClearPoison(int bufId)
	{
		float amount;
		if ( _poisonAmountList.TryGetValue(bufId, out amount) )
		{
			_poisonAmount -= amount;
			_poisonAmountList.Remove(bufId);
			
			_poisonAdditiveCount --;
			
			// The status ends only when every entry added through Poison is cleared.
			if (_poisonAdditiveCount <= 0)
			{
				_isPoision = false;
				_character.UpdateStatus(false, Character.StatusType.poison);
			}
		}
		
		Character tempRemovemCharac = null;
		if ( _poisonDeskCharacs.TryGetValue(bufId, out tempRemovemCharac) )
		{
			_poisonDeskCharacs.Remove(bufId);
			_poisonDeskCharacList.Remove(tempRemovemCharac);
		}
	}

	/// <summary>
	/// Adds damage over time without the poison status or entry count; a repeated id is ignored.
	/// </summary>
	public void DotDamage(int bufId, float amount, Character giveDeskCharac)
	{
		if(_poisonAmountList.ContainsKey(bufId))
		{
			return;
		}
		
		_poisonAmountList.Add(bufId, amount);
		_poisonAmount += amount;
		
		if (giveDeskCharac != null)
		{
			_poisonDeskCharacs.Add(bufId, giveDeskCharac);
			_poisonDeskCharacList.Add(giveDeskCharac);
		}
	}

	public void ClearDotDamage(int bufId)
	{
		float amount;
		if ( _poisonAmountList.TryGetValue(bufId, out amount) )
		{
			_poisonAmount -= amount;
			_poisonAmountList.Remove(bufId);
		}
		
		Character tempRemovemCharac = null;
		if ( _poisonDeskCharacs.TryGetValue(bufId, out tempRemovemCharac) )
		{
			_poisonDeskCharacs.Remove(bufId);
			_poisonDeskCharacList.Remove(tempRemovemCharac);
		}
	}

	/// <summary>
	/// Replaces the amount of an existing entry and adjusts the total; does nothing for an unknown
	/// id.
	/// </summary>
	public void ResetDotDamage(int bufId, float amount)
	{
		float curValue;
		if ( _poisonAmountList.TryGetValue(bufId, out curValue) )
		{
			_poisonAmount -= curValue;
			_poisonAmount += amount;
			
			_poisonAmountList[bufId] = amount;
		}
	}

	/// <summary>
	/// Heal entries lower each tick's damage; a repeated id is ignored, not stacked.
	/// </summary>
	public void Heal(int bufId, float amount)
	{
		if(_healAmountList.ContainsKey(bufId))
		{
			return;
		}
		
		_healAmountList.Add(bufId, amount);
		_healAmount += amount;
	}
	
	public void ClearHeal(int bufId)
	{
		float amount;
		if ( _healAmountList.TryGetValue(bufId, out amount) )
		{
			_healAmount -= amount;
			_healAmountList.Remove(bufId);
		}
	}
	
	public void Blood(int bufId, float amount)
	{
		if (!_isBlood)
		{
			_isBlood = true;
			_character.UpdateStatus(true, Character.StatusType.blood);
		}
		
		
		if(_bloodAmountList.ContainsKey(bufId))
		{
			_character.UpdateStatus(true, Character.StatusType.blood);
			
			return;
		}
		
		// Amounts are given in percent and stored as fractions.
		amount *= .01f;
		_bloodAmountList.Add(bufId, amount);
		_bloodAmount += amount;
		
		_bloodAdditiveCount ++;
	}

	public void ClearBlood(int bufId)
	{
		float amount;
		if ( _bloodAmountList.TryGetValue(bufId, out amount) )
		{
			_bloodAmount -= amount;
			_bloodAmountList.Remove(bufId);
			
			_bloodAdditiveCount --;
			
			// The status ends only when all blood entries are cleared.
			if (_bloodAdditiveCount <= 0)
			{
				_isBlood = false;
				_character.UpdateStatus(false, Character.StatusType.blood);
			}
		}
	}

	/// <summary>
	/// Setting this sets maximum and current health alike and fills the gauge.
	/// </summary>
	public float HP
	{
		set
		{
			_maxHp = value;
			_curHp = value;
			curHpPercent = 1f;
			hpGage.UpdateGage(1f);
		}
		get
		{
			return _maxHp;
		}
	}

	/// <summary>
	/// Capped at the maximum; a value of zero or less doesn't start death here.
	/// </summary>
	public float CurHp
	{
		set
		{
			if (value > _maxHp)
			{
				value = _maxHp;
			}
			_curHp = value;
			curHpPercent = _curHp / _maxHp;
			hpGage.UpdateGage(curHpPercent);
		}
		get { return _curHp; }
	}

	public MySecurityFloat Def
	{
		set { _def = value; }
		get { return _def; }
	}

	public MySecurityFloat BonusDef
	{
		set { _bonusDef = value; }
		get { return _bonusDef; }
	}

	public float MagicPowerAmplify
	{
		set { _magicPowerAmplifyPercent = value; }
		get { return _magicPowerAmplifyPercent; }
	}

	public int AttributeType
	{
		set { _attribute = value; }
		get { return _attribute; }
	}

	/// <summary>
	/// Only a value above zero turns the bonus on, so a negative value is ignored by GetDamage
	/// rather than lowering damage.
	/// </summary>
	public float AddPhysicalDamagePercent
	{
		set 
		{ 
			_addPhysicalDamagePercent = value;
			if (value > 0f)
			{
				_isHavingAddPhysicalDamagePercent = true;
			}
			else
			{
				_isHavingAddPhysicalDamagePercent = false;
			}
		}
		get { return _addPhysicalDamagePercent; }
	}

	public float AddMagicalDamagePercent
	{
		set 
		{ 
			_addMagicalDamagePercent = value;
			if (value > 0f)
			{
				_isHavingAddMagicalDamagePercent = true;
			}
			else
			{
				_isHavingAddMagicalDamagePercent = false;
			}
		}
		get { return _addMagicalDamagePercent; }
	}

	public bool IsDie { get { return _isDie; } }

	/// <summary>
	/// True only after Die has run to its end.
	/// </summary>
	public bool IsAllowDie { get { return ( _isDie && _isSuccessProcessDie ); } }

	public bool IsPoision {
		get { return _isPoision; }
	}
	
	public bool IsAntiBlood {
		get { return _isAntiBlood; }
		set { _isAntiBlood = value; }
	}

	public float TotalDef { get { return _def.Value + _bonusDef.Value; } }

    /// <summary>
    /// Starts the hit flash without dealing damage.
    /// </summary>
    public void ShowDamaged()
    {
        _isDamaged = true;
    }
}
