/*
 * In the Play scene, for a character that is not ComposeChart and not in PvP, runs an endless
 * coroutine that adds a fixed soul amount once per second and pops a pooled coin above the
 * character. Set supplies the amount and builds the description, and it must run before Start so
 * the coroutine has a value to read.
 */
using System.Collections.Generic;

public sealed class GetSoulEverySeconds : D0_SkillBase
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
		
		StartCoroutine(_GetSoul());
	}

	private System.Collections.IEnumerator _GetSoul()
	{
		// The loop has no exit and runs until Unity stops the coroutine, for example when this
		// component's object is destroyed or deactivated.
		while (true)
		{
			PlayManager.Instance.AddSoul(_soulAmount.Value);
			var ob = BaseObjPoolManager.Pop("coin");
			// If the pool returns nothing, only the popup is skipped, because the soul was already
			// added above.
			if (ob != null)
			{
				ob.pos = _charac.myPos + new UnityEngine.Vector2(0, _charac.height);
				ob.GetComp<CoinAnimation>(s_CoinAnimation).Number(_soulAmount.Value);
			}

			yield return new UnityEngine.WaitForSeconds(1.0f);
		}
	}

    public void Set(int skillId, MySecurityInt soulAmount)
    {
        BaseSet(skillId, null, 5);
        _soulAmount = soulAmount;

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_GetSoulEverySeconds"),
                                             new object[] { soulAmount.Value },
                                             new Srlz_SkillInform.ParamType[] { Srlz_SkillInform.ParamType.none },
                                             0);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
