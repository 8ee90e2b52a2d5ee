/// <summary>
/// Every 30 frames, counts the characters in CharacManager. When the count falls below 10, it adds
/// a result-power function that multiplies by 5 to each NoShootAttack_R_NoActive on the same
/// object, and when the count reaches 10 or more it removes that function. While the function is
/// registered, PreSave removes it and AfterSave adds it back, so it is absent between those two
/// save callbacks.
/// </summary>
public sealed class IncAllDamageWithCharacCnt : D2_SkillAttack_S
{
    private NoShootAttack_R_NoActive[] m_skills;
    private int m_preCharacCnt;
    private int m_cnt;
    private bool m_isRegistered;

    public IncAllDamageWithCharacCnt()
    {
    }

    private void Start()
    {
		base.InitStart();

        m_skills = base.gameObject.GetComponents<NoShootAttack_R_NoActive>();
        // Starting the previous count at 60 (not below 10) means the first check registers the
        // function if fewer than 10 characters exist.
        m_preCharacCnt = 60;

        if (SaveAndLoad.Instance != null)
        {
            SaveAndLoad.Instance.preSaveAction += PreSave;
            SaveAndLoad.Instance.afterSaveAction += AfterSave;
        }
    }

    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;
        base.Destroyed(comp, isImmediate);
    }

    private void PreSave()
    {
        if (m_isRegistered)
        {
            for (int i = 0; i < m_skills.Length; i++)
            {
                m_skills[i].DelFunc_ResultPower(addResultPower);
            }
        }
    }
    private void AfterSave()
    {
        if (m_isRegistered)
        {
            for (int i = 0; i < m_skills.Length; i++)
            {
                m_skills[i].AddFunc_ResultPower(addResultPower);
            }
        }
    }

	private void Update()
	{
		// The character count is checked only on every 30th Update, and m_cnt goes back to 0 after
		// each check.
		if (++m_cnt < 30)
			return;
		m_cnt = 0;

		var cnt = CharacManager.Instance.characList.Count;
		// Registration changes only when the count crosses 10, so the function is added or removed
		// once per crossing. Example: 12 then 9 registers it, while 9 then 8 does nothing.
		if (m_preCharacCnt >= 10 && cnt < 10)
		{
			m_isRegistered = true;
			for (int i = 0; i < m_skills.Length; i++)
			{
				m_skills[i].AddFunc_ResultPower(addResultPower);
			}
		}
		else if (m_preCharacCnt < 10 && cnt >= 10)
		{
			m_isRegistered = false;
			for (int i = 0; i < m_skills.Length; i++)
			{
				m_skills[i].DelFunc_ResultPower(addResultPower);
			}
		}
		m_preCharacCnt = cnt;
	}

	/// <summary>
	/// Multiplies the incoming power by 5, so 40 becomes 200.
	/// </summary>
	private float addResultPower(float power)
	{
		return power * 5;
	}

    public void Set(int skillId)
    {
        BaseSet(skillId, null, 5);

		var str = new System.Text.StringBuilder();
        var paramsList = new System.Collections.Generic.List<object>();
        var paramTypesList = new System.Collections.Generic.List<Srlz_SkillInform.ParamType>();

		str.Append("유닛 개체수 10 이하일때 모든 스킬 데미지 6배 증가");
		
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), str.ToString(), paramsList.ToArray(), paramTypesList.ToArray(), 0);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
