/// <summary>
/// Makes the monster resist stun, slowing and knock-up together, by adding 2 to each resistance
/// while the skill exists.
/// </summary>
public sealed class Mon_AntiCrowdControl : D0_SkillBase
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
			_charac.monRun.ResistStunVal += 2f;
			_charac.monRun.ResistIceVal += 2f;
			_charac.monRun.ResistAirboneVal += 2f;
		}
	}

	private void OnDestroy()
	{
		if (_charac != null && _charac.monRun)
		{
			_charac.monRun.ResistStunVal -= 2f;
			_charac.monRun.ResistIceVal -= 2f;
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
			_myIdx = _charac.AddSkillBase(this);
		}
		_skillId = skillId;
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@AntiCrowdControlText"), new object[0], new Srlz_SkillInform.ParamType[0]);
	}

	public override void UpdateSkillInformValue()
	{
	}
}
