/*
 * Shows the stat panel for one focused monster. Init stores its Hp, MonsterRun and Character.
 * UpdateInform redraws the name, HP, defense and move-speed values with colored bonus brackets,
 * plus the skill icons. MyFixedUpdate refreshes the HP bar, current HP and skill cooldown gauges
 * on each play-scene fixed step. UpdateBuffs fills the buff icons and then schedules UpdateInform
 * through Unity's Invoke by name. Init must run before UpdateInform, and _preSkillId carries the
 * last requested icon id from one icon request to the next, across both skills and buffs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterUI : FixedUpdateBase
{
	private const string s_EmptyButton = "none";

	private const string s_Plus = "_plus";
	private const string s_Minus = "_minus";
	
	/// <summary>
	/// This is the method name passed to Invoke, so renaming UpdateInform breaks the delayed
	/// refresh.
	/// </summary>
	private const string s_UpdateInform = "UpdateInform";

	public MyDynamicStringSprite name;
	public HpThumbGageSprite hpBar;
	public NumberSprite curHpValue;
	public NumberSprite maxHpValue;

	public NumberSprite defValue;
	public NumberSprite msdValue;
	public UICharacterSprite[] skillButtons;
	public GameObject defLevelBonus;
	public GameObject msdLevelBonus;
	public Transform defLeftBracket;
	public Transform msdLeftBracket;
	public Transform defBonusValueTf;
	public Transform msdBonusValueTf;
	public StringSprite[] plusMinusLabel;
	private NumberSprite _defBonusValue;
	private NumberSprite _msdBonusValue;
	
	public Transform defRightBracket;
	public Transform msdRightBracket;
	
	public UICharacterSprite[] buffButtons;

	public Transform attributeTf;

	/// <summary>
	/// Holds one gauge per skill button, indexed like skillButtons; entries stay null until
	/// UpdateInform reads each button's first child, and MyFixedUpdate skips null entries.
	/// </summary>
	private RadialGageSprite[] _cooltimeSkillGages;
	
	private Character _charac;

	private int _focusingId;
	/// <summary>
	/// Starts at -1 and is overwritten with each skill or buff id right after that id is passed to
	/// GetSkillIconAtlas.
	/// </summary>
	private int _preSkillId;

	private Hp _focusingHp;
	private MonsterRun _focusingRun;

	
	void Awake()
	{
		_defBonusValue = defBonusValueTf.GetComponent<NumberSprite>();
		_msdBonusValue = msdBonusValueTf.GetComponent<NumberSprite>();
		_cooltimeSkillGages = new RadialGageSprite[skillButtons.Length];
		_preSkillId = -1;
	}

	void OnEnable()
	{
		// Refreshes buffs only when Init has set a target and OnDisable has not yet cleared it.
		if (_focusingHp && PlayManager.Instance.focusingCharac != null)
		{
			UpdateBuffs(PlayManager.Instance.focusingCharac.Buffs);
		}

		AddOnlyPlaySceneFixedUpdate();
	}

	void OnDisable()
	{
		// With the target cleared, UpdateInform and the HP refresh do nothing after re-enabling
		// until Init is called again.
		_focusingHp = null;
		_focusingRun = null;

		DelOnlyPlaySceneFixedUpdate();
	}

	public override void MyFixedUpdate()
	{
		if (_focusingHp)
		{
			hpBar.UpdateGage(_focusingHp.curHpPercent);
			curHpValue.UpdateNumber(true, Mathf.CeilToInt(_focusingHp.CurHp));
		}
		if (_charac == null)
		{
			return;
		}

		// cSkill.idx picks the gauge, so it must be below skillButtons.Length. The fill is the
		// elapsed fraction: with FinalCooltime 10 and CurCount 4 the gauge shows (10 - 4) / 10 =
		// 0.6.
		for (int i = 0 ; i < _charac.cooltimeSkills.Count; i++)
		{
			CooltimeSkill cSkill = _charac.cooltimeSkills[i] as CooltimeSkill;
			float curCooltime = cSkill.cooltimeSkillBase.CurCount;
			float maxCooltime = cSkill.cooltimeSkillBase.FinalCooltime.Value;
			if (_cooltimeSkillGages[cSkill.idx] != null)
			{
				_cooltimeSkillGages[cSkill.idx].UpdateGage((maxCooltime - curCooltime) / maxCooltime);
			}
		}
	}

	public void Init(int focusingId, Hp focusingHp, MonsterRun focusingRun)
	{
		_focusingId = focusingId;
		_focusingHp = focusingHp;
		_focusingRun = focusingRun;
		// The Character is read from the same GameObject as the Hp component, and both the
		// cooldown loop and the skill icon loop rely on it.
		_charac = focusingHp.GetComponent<Character>();
	}

	public void UpdateInform()
	{
		if (! _focusingHp)
		{
			return;
		}

		name.Text = GameManager.Instance.GetMonsterName(_focusingId);
		name.SetColor(Color.white, Color.white);
		// Places the attribute icon to the right of the name, offset by the text width: a maxX of
		// 64 gives an x offset of 1.5 + 64 / 12.8 = 6.5.
		attributeTf.position = name.transform.position + new Vector3(1.5f + name.maxX / 12.8f, 0.15f, 0.0f);

		// left text
		hpBar.UpdateGage(_focusingHp.curHpPercent);
		maxHpValue.UpdateNumber(true, Mathf.CeilToInt(_focusingHp.HP));
		
		defValue.UpdateNumber(true, Mathf.RoundToInt(_focusingHp.Def.Value));
		msdValue.UpdateNumber(true, Mathf.RoundToInt(_focusingRun.RunSpeed * 100.0f));
		
		float def = 0.0f;
		// Assigns and tests in one step; a zero bonus hides the whole bracket group.
		if ((def = _focusingHp.BonusDef.Value) != 0)
		{
			if (def > 0.0f)
			{
				plusMinusLabel[0].SpriteName = s_Plus;
				defLeftBracket.GetComponent<StringSprite>().SetColor(Color.green, Color.green);
				plusMinusLabel[0].SetColor(Color.green, Color.green);
				_defBonusValue.UpdateNumber(true, Mathf.RoundToInt(Mathf.Abs(def)), Color.green);
				defRightBracket.GetComponent<StringSprite>().SetColor(Color.green, Color.green);
			}
			else
			{
				plusMinusLabel[0].SpriteName = s_Minus;
				defLeftBracket.GetComponent<StringSprite>().SetColor(Color.red, Color.red);
				plusMinusLabel[0].SetColor(Color.red, Color.red);
				_defBonusValue.UpdateNumber(true, Mathf.RoundToInt(Mathf.Abs(def)), Color.red);
				defRightBracket.GetComponent<StringSprite>().SetColor(Color.red, Color.red);
			}
			// Lays out "value (±bonus)" from the digit widths: with spriteSize.x 16, scale.x 1 and
			// 3 digits, the left bracket sits at 16 * 0.0625 * 3 + 0.5 = 3.5 and the bonus number
			// at 4.3. The right bracket follows the bonus digits plus 0.2.
			defLeftBracket.localPosition = (Vector3.right * ((defValue.spriteSize.x * defValue.scale.x * 0.0625f) * defValue.count + 0.5f));
			defBonusValueTf.localPosition = (defLeftBracket.localPosition + Vector3.right * 0.8f);
			defRightBracket.localPosition = defBonusValueTf.localPosition + Vector3.right * (_defBonusValue.spriteSize.x * _defBonusValue.scale.x * 0.0625f * _defBonusValue.count + 0.2f);
			defLevelBonus.SetActive(true);
		}
		else
		{
			defLevelBonus.SetActive(false);
		}

		int msd = 0;
		// Multiplies run speed by IceAndHasteAmount as a percent: RunSpeed 1.2 and amount -0.25
		// give -30, which takes the green plus branch and shows 30.
		if ( (msd = Mathf.RoundToInt(_focusingRun.RunSpeed * _focusingRun.IceAndHasteAmount * 100.0f)) != 0)
		{
			if (msd < 0)
			{
				plusMinusLabel[1].SpriteName = s_Plus;
				msdLeftBracket.GetComponent<StringSprite>().SetColor(Color.green, Color.green);
				plusMinusLabel[1].SetColor(Color.green, Color.green);
				_msdBonusValue.UpdateNumber(true, Mathf.Abs(msd), Color.green);
				msdRightBracket.GetComponent<StringSprite>().SetColor(Color.green, Color.green);
			}
			else
			{
				plusMinusLabel[1].SpriteName = s_Minus;
				msdLeftBracket.GetComponent<StringSprite>().SetColor(Color.red, Color.red);
				plusMinusLabel[1].SetColor(Color.red, Color.red);
				_msdBonusValue.UpdateNumber(true, Mathf.Abs(msd), Color.red);
				msdRightBracket.GetComponent<StringSprite>().SetColor(Color.red, Color.red);
			}
			msdLeftBracket.localPosition = (Vector3.right * ((msdValue.spriteSize.x * msdValue.scale.x * 0.0625f) * msdValue.count + 0.5f));
			msdBonusValueTf.localPosition = (msdLeftBracket.localPosition + Vector3.right * 0.8f);
			msdRightBracket.localPosition = msdBonusValueTf.localPosition + Vector3.right * (_msdBonusValue.spriteSize.x * _msdBonusValue.scale.x * 0.0625f * _msdBonusValue.count + 0.2f);
			msdLevelBonus.SetActive(true);
		}
		else
		{
			msdLevelBonus.SetActive(false);
		}
		

		for (int i = 0; i < skillButtons.Length; i++)
		{
			// SkillBases is indexed by button position, so it needs at least skillButtons.Length
			// entries; null slots get the empty icon.
			D0_SkillBase skill = _charac.SkillBases[i];
			if (skill != null)
			{
				int skillId = skill.SkillId;
				// The index is passed as an argument rather than read from the loop variable, so
				// the atlas callback writes to its own button even if it runs later.
				System.Action<int, int, int> updateSkillAction = (index, sId, preSkillId) =>
				{
					GameManager.Instance.GetSkillIconAtlas(sId, preSkillId,
					atlas =>
					{
						skillButtons[index].atlas = atlas;
						skillButtons[index].spriteMaterial = atlas.spriteMaterial;
						skillButtons[index].RemakeSprite(false, -1, GameManager.Instance.s_CharacNames[sId]);
					});
				};
				updateSkillAction(i, skillId, _preSkillId);
				_preSkillId = skillId;
			}
			else
			{
				skillButtons[i].atlas = GameManager.Instance.characIconAtlas[(int)GameManager.CharacterType.Empty];
				skillButtons[i].RemakeSprite(false, -1, s_EmptyButton);
			}
		}

		// thumb gage
		for (int i = 0; i < skillButtons.Length; i++)
		{
			// Each skill button's first child must carry a RadialGageSprite; every gauge restarts
			// empty here.
			_cooltimeSkillGages[i] = skillButtons[i].transform.GetChild(0).GetComponent<RadialGageSprite>();
			_cooltimeSkillGages[i].UpdateGage(0.0f);
		}
	}

	public void UpdateBuffs(List<Buff> buffs)
	{
		// The callbacks index this copy, so later changes to the passed list do not shift which
		// buff a button shows.
		List<Buff> showBuffs = new List<Buff>();
		
		for (int i = 0; i < buffs.Count; i++)
		{
			showBuffs.Add(buffs[i]);
		}

		// At most buffButtons.Length buffs are shown; extra buffs are dropped and the remaining
		// buttons are hidden after the loop.
		int endIdx = (showBuffs.Count > buffButtons.Length)? buffButtons.Length : showBuffs.Count;
		int i_ = 0;
		for (; i_ < buffButtons.Length; i_++)
		{
			if (i_ >= endIdx)
			{
				break;
			}
			System.Action<int, int> updateBuffAction = (index, preSkillId) =>
			{
				GameManager.Instance.GetSkillIconAtlas(showBuffs[index].bufId, preSkillId,
					atlas =>
					{
						buffButtons[index].atlas = atlas;
						buffButtons[index].spriteMaterial = atlas.spriteMaterial;
						buffButtons[index].RemakeSprite(false, showBuffs[index].bufId, GameManager.Instance.s_CharacNames[showBuffs[index].bufId]);
						// A button becomes visible only once its atlas has arrived.
						buffButtons[index].gameObject.SetActive(true);
					});
			};
			updateBuffAction(i_, _preSkillId);
			_preSkillId = showBuffs[i_].bufId;
		}
		for (int i = i_; i < buffButtons.Length; i++)
		{
			buffButtons[i].gameObject.SetActive(false);
		}
		// Schedules the panel redraw 0.01 seconds later instead of running it immediately.
		Invoke(s_UpdateInform, 0.01f);
	}
}
