/// <summary>
/// In the Play scene, for a character that is not ComposeChart and not in PvP, Start subscribes Die
/// to the extra death event of each monster and boss in the manager's lists. Each of those deaths
/// then adds a fixed soul amount and shows a coin over the owning character. Destroyed removes the
/// same subscriptions, under its own conditions, before the base teardown.
/// </summary>
public sealed class GetSoulWhenKill : D0_SkillBase
{
	private const string s_CoinAnimation = "CoinAnimation";
    private MySecurityInt _soulAmount;

	void Start()
	{
		InitStart();
		if (!TaldaNix.TaldaNixManager.IsScene("Play"))
			return;
		
		if ((_charac != null && _charac.IsContain(Character.CharacType.ComposeChart)) || _isPvp)
			return;
		
		// Only monsters that are already in the lists when Start runs get subscribed, and nothing
		// here hooks monsters added later.
		foreach (var item in MonsterManager.Instance.allMonsterList)
			item.hp.additionalDie += Die;
		foreach (var item in MonsterManager.Instance.allBossMonsterList)
			item.hp.additionalDie += Die;
	}

    public override void Destroyed(UnityEngine.Component comp, bool isImmediate)
    {
		// Unsubscribing happens only in Play, with an owner present whose x is at least -900. In
		// any other case the handlers stay attached.
		if (TaldaNix.TaldaNixManager.IsScene("Play") && _charac != null && _charac.myPos.x >= -900.0f)
		{
			foreach (var item in MonsterManager.Instance.allMonsterList)
				item.hp.additionalDie -= Die;
			foreach (var item in MonsterManager.Instance.allBossMonsterList)
				item.hp.additionalDie -= Die;
		}
        base.Destroyed(comp, isImmediate);
    }

    public void Set(int skillId, MySecurityInt soulAmount)
    {
        BaseSet(skillId, null, 5);
        _soulAmount = soulAmount;

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_GetSoulWhenKill"),
                                             new object[] { soulAmount.Value },
                                             new Srlz_SkillInform.ParamType[] { Srlz_SkillInform.ParamType.none },
                                             0);
    }

    public void Die(Character charac)
    {
		// The dying character argument is not used, so each kill gives the same reward. The coin
		// is placed at three quarters of the owner's height.
		PlayManager.Instance.AddSoul(_soulAmount.Value);
		var ob = BaseObjPoolManager.Pop("coin");
		if (ob != null)
		{
			ob.pos = _charac.myPos + new UnityEngine.Vector2(0, _charac.height * 0.75f);
			ob.GetComp<CoinAnimation>(s_CoinAnimation).Number(_soulAmount.Value);
		}
    }

    public override void UpdateSkillInformValue()
    {
    }
}
