/*
 * Outside PvP, a compose whose second argument is 408 has a chance to grant soul equal to stage
 * level times soulAmount. The amount is shown on a pooled coin and in a centre-screen notice.
 * InGameInit stores pointPercent * level as the chance and subscribes AtkPowerUp to the compose
 * event. A skill bonus is added to the chance at each roll rather than stored.
 */
using System.Text;
using UnityEngine;

public class SP_GetSoulWhenComposeDoppel : SkillPointBase
{
    public float    pointPercent;
    public int      soulAmount;

    private MyRan myRan;
    private MySecurityFloat _resultPercent;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_CompDoppelSoulText"), pointPercent * level + 0.001f, pointPercent + 0.001f, soulAmount));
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
        // Every other compose leaves without rolling.
        if (preCharacId != 408)
            return;

        // The roll is compared with the float percent plus the current bonus; for example, 2.5
        // plus 0.5 needs a roll below 3.
        if (myRan.Ran(0, 100) < _resultPercent.Value + SkillBonus.SkillBonusManager.GetSkillBonus("SP_GetSoulWhenComposeDoppel"))
        {
            // Stage level 12 with soulAmount 5 gives 60 soul.
            int soul = PlayManager.Instance.StageLevel.Value * soulAmount;
            PlayManager.Instance.AddSoul(soul);
            
            ObjBase coin = BaseObjPoolManager.Pop("coin", null);

            if (coin != null)
            {
                coin.pos = (Vector3)charac.myPos + new Vector3(0, charac.height * 0.5f, 0);
                coin.GetComp<CoinAnimation>("CoinAnimation").Number(PlayManager.Instance.StageLevel.Value * soulAmount);
            }

            // The notice starts with whatever Color2WordColorStr writes for id 497's grade-one
            // colour, followed by the amount and the localized soul word.
            var strBuilder = new StringBuilder();

            strBuilder = PlayManager.Instance.Color2WordColorStr(strBuilder, GameManager.Instance.GetCharacGradeOneColor(497));
                
            strBuilder.Append(soul.ToString());
            strBuilder.Append(Localization.Get("@Soul"));
                
            EventManager.Instance.ShowInformToScreenCenter(s_Inform, strBuilder.ToString(), Localization.Get("@SomethingGet"));
        }
    }

#endregion
}
