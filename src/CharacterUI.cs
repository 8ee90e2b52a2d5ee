/*
 * Drives the detail panel for one character: name, group, grade and class levels, sell price,
 * attack power and attack rate with bonuses, skills, buffs, weapon and compose buttons. Init has
 * to set the character, attack and grade before the panel is enabled. OnEnable then either redraws
 * the inform view in compose chart mode or refreshes buffs and compose buttons, and UpdateBuffs
 * calls UpdateInform by name 0.01 s later. While enabled, MyFixedUpdate redraws the cooldown
 * gauges and the kill count on every tick. OnDisable clears the character and shows the compose
 * buttons' parent again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterUI : FixedUpdateBase
{
	const string s_EmptyButton = "none";
	const string s_Plus = "_plus";
	const string s_Minus = "_minus";
	const string s_BgWeapon = "bg_Weapon";
	const string s_BorderWeapon = "border_Weapon";
	const string s_EmptyWeapon = "499";
	
	/// <summary>
	/// Name passed to Invoke, so it has to match the UpdateInform method name exactly.
	/// </summary>
	const string s_UpdateInform = "UpdateInform";
	
	// 다른 캐릭터의 제작법들을 보여주는 창
	public ShowMatsItem showMatsItem;
	
	/// <summary>
	/// Both callbacks are called with 0, on enable and on disable, and only when they are set.
	/// </summary>
	public Action<int> openAction;
	public Action<int> closeAction;
	
	public MyDynamicStringSprite firstNameSprite;
	public NumberSprite gradeLevelValue;
	public NumberSprite classLevelValue;
	/// <summary>
	/// Slot 0 shows attack power, 1 the whole part of the attack rate, 2 its hundredths and 3 the
	/// kill count.
	/// </summary>
	public NumberSprite[] statsValue;
	/// <summary>
	/// Entry 0 is the attack-power bonus group and entry 1 the attack-rate bonus group;
	/// UpdateInform shows or hides each one.
	/// </summary>
	public GameObject[] levelBonus;
	public Transform[] bonusValueTf;
	/// <summary>
	/// Filled in Awake from the first three bonusValueTf entries: 0 holds the power bonus, 1 the
	/// whole part of the rate bonus and 2 its hundredths.
	/// </summary>
	private NumberSprite[] _bonusValue;
	public NumberSprite sellGoldValue;
	public GameObject storeButton;
	public GameObject moveButton;
	public GameObject sellButton;
	public GameObject groupBtn;	
	public Transform[] leftBracket;
	public Transform[] rightBracket;
	
	public StringSprite[] plusMinusLabel;
	public MyColorSprite bonusAtkRateDot;
	
	public UICharacterSprite[] skillButtons;
	public UICharacterSprite[] buffButtons;
	
	public Transform composeButtonParentTf;
	/// <summary>
	/// One button per compose slot, spawned in Awake; each button's ID component holds its slot
	/// index.
	/// </summary>
	ShowComposeText[] _composeButtons;
	
	public UICharacterSprite weaponBg;
	public UICharacterSprite weaponIcon;
	
	// 공격력 강화, 치유력 강화 등을 보여주는 그림
	public UICharacterSprite attributeSprite;
	public UICharacterSprite groupSprite;
	
	public MyDynamicStringSprite groupButtonLabel;
	private Renderer _groupSpriteRen;
	
	/// <summary>
	/// Four gauges indexed by the cooltime skill idx. They stay null until UpdateInform fills them,
	/// and MyFixedUpdate skips null entries.
	/// </summary>
	RadialGageSprite[] _cooltimeSkillGages;
	Character _charac;
	
	public bool isActive;
	/// <summary>
	/// True when the panel shows the compose chart's temporary character; the action buttons,
	/// weapon and compose buttons are then hidden.
	/// </summary>
	bool _isComposeChart;
	/// <summary>
	/// Grade copied in Init: 0 or less hides every action button, and only grade 1 shows the store
	/// button.
	/// </summary>
	int _grade;
	int _focusingId;
	/// <summary>
	/// Id of the last skill or buff icon requested, passed along with the next icon request; it is
	/// -1 before the first request.
	/// </summary>
	int _preSkillId;
	Attack _focusingAttack;
	
	int MAX_CAN_COMPOSE_TYPE;
	
	/// <summary>
	/// Last kill count drawn; statsValue[3] is only redrawn when the character's count differs from
	/// it.
	/// </summary>
	int _curKillCount;
	
	void Awake()
	{
		_preSkillId = -1;
		
		showMatsItem.gameObject.SetActive(false);
		MAX_CAN_COMPOSE_TYPE = 8;
		
		_composeButtons = new ShowComposeText[MAX_CAN_COMPOSE_TYPE];
		_cooltimeSkillGages = new RadialGageSprite[4];
		_bonusValue = new NumberSprite[3];
		// Needs at least three bonusValueTf entries, each with a NumberSprite.
		for (int i = 0; i < 3; i++)
		{
			_bonusValue[i] = bonusValueTf[i].GetComponent<NumberSprite>();
		}
		
		for (int i = 0; i < MAX_CAN_COMPOSE_TYPE; i++)
		{
			// Buttons are spawned 2000 units to the right at scale 2.2 under
			// composeButtonParentTf; UpdateCompose decides which of them are active.
			var ob = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/composeButtonBundle", composeButtonParentTf,
				Vector3.right * 2000, Vector3.one * 2.2f);
			_composeButtons[i] = ob.GetComponent<ShowComposeText>();
			ob.GetComponent<ID>().id = i;
		}
		
		
		// The weapon background gets the atlas returned for id 999 when the callback runs, which
		// may be after Awake returns.
		GameManager.Instance.GetWeaponAtlas(999, delegate (UIAtlas atlas)
		{
			weaponBg.atlas = atlas;
		});
		
		// Replaces any inspector value with the child named GroupButton; if that child is missing,
		// reading gameObject throws.
		groupBtn = transform.FindChild("GroupButton").gameObject;
		
		_groupSpriteRen = groupSprite.GetComponent<Renderer>();
	}
	
	void OnEnable()
	{
		isActive = true;
		// With no character set by Init, enabling only fires openAction and registers the tick.
		if (_charac)
		{
			if (_isComposeChart)
			{
				// The first compose button's parent is hidden in compose chart mode; OnDisable
				// shows it again.
				_composeButtons[0].transform.parent.gameObject.SetActive(false);
				
				UpdateInform();
			}
			else if (PlayManager.Instance.focusingCharac != null)
			{
				// UpdateBuffs schedules UpdateInform itself, so this branch does not call it
				// directly.
				UpdateBuffs(PlayManager.Instance.focusingCharac.Buffs);
				UpdateCompose();
			}
			
		}
		
		if (openAction != null)
			openAction(0);
		
		AddOnlyPlaySceneFixedUpdate();
	}
	
	void OnDisable()
	{
		isActive = false;
		
		if (_composeButtons != null && _composeButtons.Length > 0)
		{
			_composeButtons[0].transform.parent.gameObject.SetActive(true);
		}
		
		
		// Clearing the character stops the tick and kill-count work, and Init has to run again
		// before the next enable shows any data.
		_charac = null;
		
		if (closeAction != null)
			closeAction(0);
		
		DelOnlyPlaySceneFixedUpdate();
	}
	
	public override void MyFixedUpdate()
	{
		if (_charac == null)
			return;
		
		for (int i = 0; i < _charac.cooltimeSkills.Count; i++)
		{
			var cs = _charac.cooltimeSkills[i];
			float cur = cs.cooltimeSkillBase.CurCount;
			float max = cs.cooltimeSkillBase.FinalCooltime.Value;
			if (_cooltimeSkillGages[cs.idx] != null)
			{
				// Fills the gauge with the fraction of cooldown still left; for example, CurCount
				// 3 of a 12 cooldown gives (12 - 3) / 12 = 0.75.
				_cooltimeSkillGages[cs.idx].UpdateGage((max - cur) / max);
			}
		}
		
		UpdateKillCount();
	}
	
	public void UpdateCompose()
	{
		// Compose buttons are hidden as a group when there is no character, for the compose
		// chart's temporary character and for PvP characters.
		if (_charac == null || _charac == ComposeChartManager.Instance.composeChartTempCharac ||
			_charac.IsContain(Character.CharacType.Pvp))
		{
			composeButtonParentTf.gameObject.SetActive(false);
			return;
		}
		if (!composeButtonParentTf.gameObject.activeSelf)
		{
			composeButtonParentTf.gameObject.SetActive(true);
		}
		
		// Clones keep the parent visible but have every compose button turned off.
		if (_charac.IsContain(Character.CharacType.Clone))
		{
			for (int j = 0; j < _composeButtons.Length; j++)
			{
				_composeButtons[j].gameObject.SetActive(false);
			}
			
			return;
		}
		
		for (int j = 0; j < _composeButtons.Length; j++)
		{
			ShowComposeText scb = _composeButtons[j].GetComponent<ShowComposeText>();
			if (ComposeChartManager.Instance == null || scb == null)
				continue;
			
			
			int[] compose;
			// Row _focusingId, slot j of the chart holds that slot's recipe, or null when the slot
			// is empty.
			if ((compose = ComposeChartManager.Instance.composeChart[_focusingId][j]) != null)
			{
		
				bool isCanCompose = scb.IsCanCompose(_focusingId, compose, j);
				
				// A recipe whose last entry is negative appears only while it can be composed;
				// other recipes stay visible even when not composable.
				if (!isCanCompose && compose[compose.Length - 1] < 0)
				{
					_composeButtons[j].gameObject.SetActive(false);
					continue;
				}
				
				// Only shown slots update the character's flag, so hidden or empty slots keep
				// their earlier value.
				_charac.IsCanCompose[j] = isCanCompose;
				
				_composeButtons[j].gameObject.SetActive(true);
			}
			else
			{
				_composeButtons[j].gameObject.SetActive(false);
			}
		}
		
	}
	
	public void UpdateKillCount()
	{
		if (_charac == null)
			return;
		
		
		if (_curKillCount != _charac.KillCount)
		{
			_curKillCount = _charac.KillCount;
			statsValue[3].UpdateNumber(false, _curKillCount);
		}
	}
	
	public void SetEnableFalse()
	{
		if (_charac == null)
			return;
		
		// Turns off every MonoBehaviour on the character, the Character component included.
		MonoBehaviour[] mbs = _charac.GetComponents<MonoBehaviour>();
		foreach (var item in mbs)
		{
			item.enabled = false;
		}
	}
	
	public void UpdateInform()
	{
		if (_charac == null)
			return;

		bool isContainPvp = _charac.IsContain(Character.CharacType.Pvp);
		
		
		// 그룹에 관한 것
		switch (_charac.groupId)
		{
		case 0:
			groupButtonLabel.Text = Localization.Get("@Group");
			_groupSpriteRen.enabled = false;
			break;
		case 1:
			groupButtonLabel.Text = Localization.Get("@GroupA");
			_groupSpriteRen.enabled = true;
			groupSprite.RemakeSprite(false, 0, "groupA");
			break;
		case 2:
			groupButtonLabel.Text = Localization.Get("@GroupB");
			_groupSpriteRen.enabled = true;
			groupSprite.RemakeSprite(false, 0, "groupB");
			break;
		case 3:
			groupButtonLabel.Text = Localization.Get("@GroupC");
			_groupSpriteRen.enabled = true;
			groupSprite.RemakeSprite(false, 0, "groupC");
			break;
		default:
			break;
		}
		
		
		
		// 파는 버튼, 이동 버튼, 저장 버튼 다루기
		if (isContainPvp || _grade <= 0)
		{
			sellButton.SetActive(false);
			storeButton.SetActive(false);
			moveButton.SetActive(false);
			groupBtn.SetActive(false);
		}
		else if (!_isComposeChart && !PlayManager.Instance.isTutorialing)
		{
			groupBtn.SetActive(true);
			
			if (_charac.IsContain(Character.CharacType.Clone))
				sellButton.SetActive(false);
			else
				sellButton.SetActive(true);
			
			if (_grade == 1)
			{
				storeButton.SetActive(true);
				moveButton.SetActive(true);
			}
			else
			{
				storeButton.SetActive(false);
				moveButton.SetActive(true);
			}
		}
		else
		{
			groupBtn.SetActive(false);
			sellButton.SetActive(false);
			moveButton.SetActive(false);
			storeButton.SetActive(false);
		}
		
		
		// 캐릭터, 이름 이미지 다루기
		Color32 color1 = new Color32(), color2 = new Color32();
		// Fills the two grade colors that are then used for the name's gradient.
		GameManager.Instance.GetCharacGradeColor(_focusingId, ref color1, ref color2);
		
		firstNameSprite.Text = GameManager.Instance.GetCharacName(_focusingId);
		firstNameSprite.SetColor(color1, color2);
		
		// Puts the attribute icon to the right of the name's width; for example, maxX 64 places it
		// 1.5 + 5 = 6.5 right and 0.15 up.
		attributeSprite.transform.position = firstNameSprite.transform.position +
			new Vector3(1.5f + firstNameSprite.maxX / 12.8f, 0.15f, 0);
		
		// 레벨, 레벨보너스, 판매금액
		
		int classGrade = _charac.grade;
		// Raising grades below 1 to 1 keeps the gradeLevel index classGrade - 1 at 0 or above.
		if (classGrade < 1)
		{
			classGrade = 1;
		}
		
		bool isPvp = _charac.IsContain(Character.CharacType.Pvp);
		
		// PvP characters read their levels from PvpPlayManager and others from PlayManager; class
		// level is indexed by classType and grade level by grade minus one.
		int classLevel = isPvp ? 
			Singleton<PvpPlayManager>.Instance.classLevel[_charac.classType] :
			PlayManager.Instance.classLevel[_charac.classType];
		int gradeLevel = isPvp ?
			Singleton<PvpPlayManager>.Instance.gradeLevel[classGrade - 1] :
			PlayManager.Instance.gradeLevel[classGrade - 1];
		
		if (_charac.attack!= null && _charac.attack.addLevel != null)
		{
			// The attack's addLevel hook can change both levels by ref before they are displayed
			// and used for the price.
			_charac.attack.addLevel(_charac, ref gradeLevel, ref classLevel);
		}
		
		gradeLevelValue.UpdateNumber(true, gradeLevel);
		classLevelValue.UpdateNumber(true, classLevel);
		// The price uses the grade stored in Init together with the grade level after any addLevel
		// change.
		sellGoldValue.UpdateNumber(true, PlayManager.Instance.GetCharacPrice(_grade, gradeLevel));
		
		
		
		// 스탯, 스탯보너스 다루기
		float originPower;
		float bonusPower = 0;
		
		if (_focusingAttack == null)
		{
			originPower = 0;
		}
		else
		{
			originPower = _focusingAttack.AttackPower.Value;
			bonusPower = _focusingAttack.BonusAttackPower + 
						_focusingAttack.OriBonusAttackPower.Value;
						
		}
		
		statsValue[0].UpdateNumber(true, Mathf.RoundToInt(originPower));
			
		// Bonuses within ±0.9 hide the bracket. For example, 0.5 is hidden and -3.2 shows as a red
		// minus 3 after rounding the absolute value.
		if (Mathf.Abs(bonusPower) > 0.9f)
		{
			if (bonusPower > 0)
			{
				plusMinusLabel[0].SpriteName = s_Plus;
				leftBracket[0].GetComponent<StringSprite>().SetColor(Color.green, Color.green);
				plusMinusLabel[0].SetColor(Color.green, Color.green);
				
				_bonusValue[0].UpdateNumber(true, Mathf.RoundToInt(Mathf.Abs(bonusPower)), 
					Color.green);
				
				rightBracket[0].GetComponent<StringSprite>().SetColor(Color.green, Color.green);
			}
			else
			{
				plusMinusLabel[0].SpriteName = s_Minus;
				leftBracket[0].GetComponent<StringSprite>().SetColor(Color.red, Color.red);
				plusMinusLabel[0].SetColor(Color.red, Color.red);
				_bonusValue[0].UpdateNumber(true, Mathf.RoundToInt(Mathf.Abs(bonusPower)),
					Color.red);
				rightBracket[0].GetComponent<StringSprite>().SetColor(Color.red, Color.red);
			}
			
			// Places the left bracket past the power digits: width per digit times scale divided
			// by 16 times digit count, plus 0.5. For example, 16 × 1 / 16 × 3 + 0.5 = 3.5. The
			// bonus then sits 0.8 further right, and the right bracket follows its digits plus
			// 0.2.
			leftBracket[0].localPosition = Vector3.right * 
				(statsValue[0].spriteSize.x * statsValue[0].scale.x * 0.0625f * statsValue[0].count + 0.5f);
			bonusValueTf[0].localPosition = leftBracket[0].localPosition + Vector3.right * 0.8f;
			rightBracket[0].localPosition = bonusValueTf[0].localPosition +
				Vector3.right * (_bonusValue[0].spriteSize.x * statsValue[0].scale.x * 0.0625f * _bonusValue[0].count + 0.2f);
			
			levelBonus[0].SetActive(true);
		}
		else
		{
			levelBonus[0].SetActive(false);
		}
		
		int originRate = 0; 
		float bonusPercentAtkRate = 0;
		
		if (_focusingAttack == null)
		{
			// With no attack, this very large frame count makes the rate shown effectively 0.
			originRate = 99999999;
		}
		else
		{
			originRate = _focusingAttack.AttackRate.Value;
			bonusPercentAtkRate = _charac.attack.BonusAttackRatePercent.Value;
		}
		
		// Turns frames per attack at 60 frames per second into attacks per second, plus 0.0001 so
		// the truncation below does not fall short; for example, 40 frames gives 1.5001.
		float atkRate = 60.0f / originRate + 0.0001f;
		
		// The cap is the fastest rate the grade allows, from its minimum frame count.
		float maxAtkRate = 60.0f / PlayManager.Instance.GetMaxAtkRateFrame(_grade);
		
		// Keeps the rate just under the grade cap.
		if (atkRate >= maxAtkRate) 
			atkRate = maxAtkRate - 0.0001f;
		
		// Splits the rate into a whole part and hundredths for two number sprites. For example,
		// 1.5001 becomes 1 and 50, and 1.996 rounds to 100 hundredths, which carries to 2 and 0.
		int integer = (int)(atkRate);
		int decimalPoint = Mathf.RoundToInt((atkRate - integer) * 100);
		if (decimalPoint >= 100)
		{
			integer++;
			decimalPoint -= 100;
		}
			
		statsValue[1].UpdateNumber(true, integer);
		statsValue[2].UpdateNumber(true, decimalPoint);

		
		// Percent bonuses within ±0.01 hide the rate bonus group.
		if (bonusPercentAtkRate < -0.01f || bonusPercentAtkRate > 0.01f)
		{
			
			// For example, rate 1.5 with a 0.2 bonus gives 0.3. A bonus that would reach the cap
			// is cut to the gap up to it, and the value is then nudged 0.0001 away from zero so
			// truncation does not fall short.
			float bonusValue = atkRate * bonusPercentAtkRate;
			
			if (atkRate + bonusValue >= maxAtkRate)
				bonusValue = maxAtkRate - atkRate + 0.0001f;
				
			if (bonusValue < 0)
				bonusValue -= 0.0001f;
			else
				bonusValue += 0.0001f;
			
			// A bonus inside ±0.01 at this point matches neither branch below, so the labels keep
			// their last values and the group is hidden.
			bool isShowBonus = bonusValue > 0.01f || bonusValue < -0.01f;
				
			if (bonusValue > 0.01f)
			{
				integer = (int)(bonusValue);
				decimalPoint = Mathf.RoundToInt((bonusValue - integer)* 100);
				if (decimalPoint >= 100)
				{
					integer++;
					decimalPoint -= 100;
				}
				
				plusMinusLabel[1].SpriteName = s_Plus;
				leftBracket[1].GetComponent<StringSprite>().SetColor(Color.green, Color.green);
				
				plusMinusLabel[1].SetColor(Color.green, Color.green);
				_bonusValue[1].UpdateNumber(true, integer, Color.green);
				bonusAtkRateDot.MyColor = Color.green;
				_bonusValue[2].UpdateNumber(true, decimalPoint, Color.green);
				
				rightBracket[1].GetComponent<StringSprite>().SetColor(Color.green, Color.green);
			}
			else if (bonusValue < -0.01f)
			{
				
				// A negative bonus is limited so that rate plus bonus does not drop below 0.
				if (bonusValue + atkRate < 0)
				{
					bonusValue = -atkRate;
				}
				
				// A cast truncates toward zero. For example, -0.3501 gives integer 0 and
				// hundredths 35, and a carry of 100 moves integer to -1 with 0.
				integer = (int)(bonusValue);
				decimalPoint = -Mathf.RoundToInt((bonusValue - integer) * 100);
				if (decimalPoint >= 100)
				{
					integer--;
					decimalPoint -= 100;
				}
				
				
				plusMinusLabel[1].SpriteName = s_Minus;
				leftBracket[1].GetComponent<StringSprite>().SetColor(Color.red, Color.red);
				
				plusMinusLabel[1].SetColor(Color.red, Color.red);
				// The whole part is negated because the minus sign comes from the label sprite.
				_bonusValue[1].UpdateNumber(true, -integer, Color.red);
				bonusAtkRateDot.MyColor = Color.red;
				_bonusValue[2].UpdateNumber(true, decimalPoint, Color.red);
				
				rightBracket[1].GetComponent<StringSprite>().SetColor(Color.red, Color.red);
			}
			
			levelBonus[1].SetActive(isShowBonus);
		}
		else
		{
			levelBonus[1].SetActive(false);
		}
		
		
		// 스킬 다루기
		for(int i = 0; i < skillButtons.Length; i++)
		{
			var s = _charac.SkillBases[i];
			if (s != null)
			{
				int id = s.SkillId;
				// Passing i in as a parameter gives each atlas callback its own index; capturing
				// the shared for-loop variable directly would make later callbacks see its final
				// value.
				Action<int,int,int> a = delegate (int index, int sId, int preSkillId)
				{
					GameManager.Instance.GetSkillIconAtlas(sId, preSkillId, delegate (UIAtlas atlas)
					{
						skillButtons[index].atlas = atlas;
						skillButtons[index].spriteMaterial = atlas.spriteMaterial;
						skillButtons[index].RemakeSprite(false, -1, GameManager.Instance.s_CharacNames[sId]);
					});
				};
				
				a.Invoke(i, id, _preSkillId);
				
				_preSkillId = id;
			}
			else
			{
				// Empty skill slots use icon atlas 4 with the none sprite.
				skillButtons[i].atlas = GameManager.Instance.characIconAtlas[4];
				skillButtons[i].RemakeSprite(false, -1, s_EmptyButton);
			}
		}
		
		
		
		if (_isComposeChart || isContainPvp)
		{
			weaponBg.GetComponent<Renderer>().enabled = false;
			weaponIcon.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			// Equipment holds 8 slots per group; for example, group 1 and class type 3 read entry
			// 11.
			WeaponData wd = PlayerData.Instance.weaponEquipData.wds[PlayerData.Instance.weaponEquipData.GroupIdx * 8 + _charac.classType];
			
			if (wd != null)
			{
				weaponBg.GetComponent<Renderer>().enabled = true;
				weaponIcon.GetComponent<Renderer>().enabled = true;
				GameManager.Instance.GetWeaponAtlas(wd.weaponId, delegate (UIAtlas atlas)
				{
					weaponIcon.atlas = atlas;
					weaponIcon.RemakeSprite(false, wd.weaponId, wd.weaponId.ToString());
				});
				
				int grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(wd.weaponId);
				// The background sprite name adds the weapon grade, so grade 2 gives bg_Weapon2;
				// with no weapon the grade 1 background is shown and the icon is hidden.
				weaponBg.RemakeSprite(false, 0, s_BgWeapon + grade);
			}
			else
			{
				weaponBg.GetComponent<Renderer>().enabled = true;
				weaponIcon.GetComponent<Renderer>().enabled = false;
				weaponBg.RemakeSprite(false, 0, s_BgWeapon + 1);
			}
		}
		
		// Fetches the gauge on the first child of each of the first four skill buttons and resets
		// it to 0; this is what lets MyFixedUpdate draw cooldowns.
		for (int i = 0; i < 4; i++)
		{
			_cooltimeSkillGages[i] = skillButtons[i].transform.GetChild(0).GetComponent<RadialGageSprite>();
			_cooltimeSkillGages[i].UpdateGage(0);
		}
		
		PlayManager.Instance.UpdateShowRange(false);
	}
	
	public void UpdateBuffs(List<Buff> buffs)
	{
		// The copy keeps the deferred atlas callbacks reading a list that later changes to the
		// caller's list cannot alter.
		List<Buff> showBuffs = new List<Buff>();
		for (int i = 0; i < buffs.Count; i++)
		{
			showBuffs.Add(buffs[i]);
		}
		
		// At most one buff per button is shown, and extra buffs are dropped.
		int frame = showBuffs.Count > buffButtons.Length ? buffButtons.Length : showBuffs.Count;
		
		int j = 0;
		for (; j < frame; j++)
		{
			// A button becomes active only when its atlas callback runs; index is a parameter so
			// each callback keeps its own slot.
			Action<int,int> a = delegate (int index, int preSkillId)
			{
				GameManager.Instance.GetSkillIconAtlas(showBuffs[index].bufId, preSkillId, delegate (UIAtlas atlas)
				{
					buffButtons[index].atlas = atlas;
					buffButtons[index].spriteMaterial = atlas.spriteMaterial;
					buffButtons[index].RemakeSprite(false, showBuffs[index].bufId, 
						GameManager.Instance.s_CharacNames[showBuffs[index].bufId]);
					
					buffButtons[index].gameObject.SetActive(true);
				});
			};
			
			a.Invoke(j, _preSkillId);
			
			_preSkillId = showBuffs[j].bufId;
		}
		

		// Hides the buttons left over after the shown buffs.
		for (int i = j; i < buffButtons.Length; i++)
		{
			buffButtons[i].gameObject.SetActive(false);
		}
		
		// Unity's Invoke calls UpdateInform by name after 0.01 s, on this component.
		Invoke(s_UpdateInform, 0.01f);
	}
	
	/// <summary>
	/// Has to run before the panel is enabled; it stores the character's id, grade and attack at
	/// this moment.
	/// </summary>
	public void Init(bool isComposeChart, Character charac)
	{
		_isComposeChart = isComposeChart;
		_charac = charac;
		_focusingId = charac.id;
		_grade = charac.grade;
		
		_focusingAttack = charac.attack;
	}
	
	public void ShowSkillInform(int idx)
	{
		Character charac;
		// Compose chart mode reads the chart's temporary character, and the normal mode reads the
		// focused character, not _charac.
		if (_isComposeChart)
		{
			charac = ComposeChartManager.Instance.composeChartTempCharac;
		}
		else
		{
			charac = PlayManager.Instance.focusingCharac;
		}
		
		if (charac != null)
		{
			// Empty skill slots show no inform panel.
			var skillBase = charac.SkillBases[idx];
			if (skillBase != null)
			{
				skillBase.UpdateSkillInformValue();
				// skillInform.informString 매번 만들어 주기
				PlayManager.Instance.ShowSkillInform(_isComposeChart, skillBase.mySkillInform);
			}
		}
	}
}
