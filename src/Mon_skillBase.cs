/*
 * Three passive monster skills, each changing one thing on its character while the component
 * exists. Mon_AntiAirbone and AntiIce_Mon add 2 to the airborne and ice resistance values, and
 * Mon_AntiBlood sets IsAntiBlood. Start applies the change in a play scene, and OnDestroy reverts
 * it. Each Set registers the component with its Character and builds fixed skill text, so
 * UpdateSkillInformValue has nothing to refresh.
 */
using UnityEngine;


public sealed class Mon_AntiAirbone : D0_SkillBase
{
	private void Start()
	{
		if (TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			return;
		}
		InitStart();
		if (_charac.monRun)
		{
			_charac.monRun.ResistAirboneVal += 2f;
		}
	}

	private void OnDestroy()
	{
		// This subtracts the same 2 that Start added, undoing its change.
		if (_charac != null && _charac.monRun)
		{
			_charac.monRun.ResistAirboneVal -= 2f;
		}
	}

	public void Set(int skillId)
	{
		if (_charac == null)
		{
			_charac = GetComponent<Character>();
		}

		if (_charac)
		{
			// AddSkillBase returns the index kept in _myIdx.
			_myIdx = _charac.AddSkillBase(this);
		}

		_skillId = skillId;
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@AntiAirboneText"), new object[] { }, new Srlz_SkillInform.ParamType[] { }, 0);
	}

	public override void UpdateSkillInformValue()
	{
	}
}

public sealed class Mon_AntiBlood : D0_SkillBase
{
	private void Start()
	{
		if (TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			return;
		}
		InitStart();
		if (_charac.hp)
		{
			_charac.hp.IsAntiBlood = true;
		}
	}

	private void OnDestroy()
	{
		if (_charac != null && _charac.hp)
		{
			_charac.hp.IsAntiBlood = false;
		}
	}

	public void Set(int skillId)
	{
		if (_charac == null)
		{
			_charac = GetComponent<Character>();
		}

		if (_charac)
		{
			_myIdx = _charac.AddSkillBase(this);
		}

		_skillId = skillId;
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@AntiBloodText"), new object[] { }, new Srlz_SkillInform.ParamType[] { }, 0);
	}

	public override void UpdateSkillInformValue()
	{
	}
}

public sealed class AntiIce_Mon : D0_SkillBase
{
	private void Start()
	{
		if (TaldaNix.TaldaNixManager.IsNotPlayScene)
		{
			return;
		}
		InitStart();
		if (_charac.monRun)
		{
			_charac.monRun.ResistIceVal += 2f;
		}
	}

	private void OnDestroy()
	{
		if (_charac != null && _charac.monRun)
		{
			_charac.monRun.ResistIceVal -= 2f;
		}
	}

	public void Set(int skillId)
	{
		if (_charac == null)
		{
			_charac = GetComponent<Character>();
		}
		if (_charac)
		{
			_myIdx = _charac.AddSkillBase(this);
		}
		_skillId = skillId;
		// This class uses a literal text rather than a localization key like the other two.
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), "둔화에 면역을 가진다.", new object[] { }, new Srlz_SkillInform.ParamType[] { }, 0);
	}

	public override void UpdateSkillInformValue()
	{
	}
}
