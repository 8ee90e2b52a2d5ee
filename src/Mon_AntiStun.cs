/// <summary>
/// Adds 2 to the owning character's monRun stun resistance when it starts in the Play scene and
/// subtracts 2 when destroyed. Set registers the skill with the character and builds a fixed
/// localized description, so UpdateSkillInformValue has nothing to refresh.
/// </summary>
sealed public class Mon_AntiStun : D0_SkillBase
{
	public Mon_AntiStun()
	{

	}

	void Start()
	{
        if (TaldaNix.TaldaNixManager.IsNotPlayScene) {
            return;
        }

		InitStart();

		if (_charac.monRun)
			_charac.monRun.ResistStunVal += 2f;
	}

	void OnDestroy()
	{
		if (_charac != null && _charac.monRun)
			_charac.monRun.ResistStunVal -= 2f;
	}

	public void Set(int skillId)
	{
		if (_charac == null)
			_charac = this.GetComponent<Character>();

		if (_charac)
			_myIdx = _charac.AddSkillBase(this);

		_skillId = skillId;
		mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@AntiStunText"), new object[0], new Srlz_SkillInform.ParamType[0]);
	}


    public override void UpdateSkillInformValue()
    {
    }
}
