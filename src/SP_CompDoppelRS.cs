/*
 * Outside PvP, a compose whose source character id is 408 triggers a roll of pointPercent * level
 * percent. A win grants one dark soul. It also pops a jewel pickup above the composed character
 * and announces the gain at screen centre. InGameInit stores the random source and percent that
 * AtkPowerUp reads.
 */
using UnityEngine;

public class SP_CompDoppelRS : SkillPointBase
{
    public float pointPercent;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_CompDoppelRSText"), pointPercent * level + 0.001f, pointPercent + 0.001f));

    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        _resultPercent = new MySecurityFloat(pointPercent * level);

        PlayManager.Instance.ac_np_ComposeBonus += AtkPowerUp;
    }

    void AtkPowerUp(Character charac, int preCharacId)
    {
        if (preCharacId != 408)
            return;

        if (myRan.Ran(0, 100) < _resultPercent.Value)
        {
            PlayManager.Instance.AddDarkSoul(1);
            ObjBase p = BaseObjPoolManager.Pop("jewel");
            if (p != null)
            {
                // Places the jewel at the character's position plus its height plus 2 upward; if
                // the pool returns null the animation is skipped, but the dark soul was already
                // added.
                p.pos = (Vector3)charac.myPos + new Vector3(0f, charac.height + 2f);
                p.GetComp<CoinAnimation>("CoinAnimation").Number(1);
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The message text is the dark soul label, preceded by the colour markup that
            // Color2WordColorStr builds from GetCharacGradeOneColor(498).
            sb = PlayManager.Instance.Color2WordColorStr(sb, GameManager.Instance.GetCharacGradeOneColor(498));
            sb.Append(Localization.Get("@DarkSoul"));
            EventManager.Instance.ShowInformToScreenCenter(s_Inform, sb.ToString(), Localization.Get("@SomethingGet"));
        }
    }
}
