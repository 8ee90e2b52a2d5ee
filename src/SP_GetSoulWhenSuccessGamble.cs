/*
 * Outside PvP, a successful gamble by character id 429 or 428 has a chance to grant soul.
 * InGameInit stores the chance and the level, then subscribes AtkPowerUp to the gamble event. The
 * payout multiplies stage level, skill level, soulAmount and a value read from compose chart entry
 * 450 for the matching id. A coin is shown at the gambler's position, along with a centre-screen
 * notice.
 */
using System.Text;
using UnityEngine;

public class SP_GetSoulWhenSuccessGamble : SkillPointBase
{
    public float    pointPercent;
    public int      soulAmount;

    private MyRan myRan;
    private MySecurityFloat _resultPercent;

    private int _level;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetSoulWhenSuccessGambleText"), pointPercent * level + 0.001f, pointPercent + 0.001f, soulAmount));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        myRan = RandomManager.GetRan();
        BaseInGameInit();
        
        _resultPercent = new MySecurityFloat(pointPercent * level);
        _level = level;
        PlayManager.Instance.ac_np_TryGamble += AtkPowerUp;
    }

    void AtkPowerUp(int characId, int isSuccess)
    {
        // Failed gambles never pay out, whatever the id.
        if (isSuccess <= 0)
            return;

        if (characId != 429
            && characId != 428)
            return;

        if (myRan.Ran(0, 100) < _resultPercent.Value)
        {
            // Id 429 reads row 0 and 428 reads row 1 of entry 450, taking the third element.
            // SP_ReduceGambleCharacPrice lowers these same values in place, so that skill can also
            // shrink this payout.
            int subComposeId = (characId == 429)
                ? ComposeChartManager.Instance.composeChart[450][0][2]
                : ComposeChartManager.Instance.composeChart[450][1][2];

            // Stage 10, level 2, chart value 30 and soulAmount 1 give 600 soul.
            int soul = PlayManager.Instance.StageLevel.Value * _level * subComposeId * soulAmount;
            PlayManager.Instance.AddSoul(soul);
            
            ObjBase coin = BaseObjPoolManager.Pop("coin", null);

            if (coin != null)
            {
                coin.pos = PlayManager.Instance.gamblerPos;
                coin.GetComp<CoinAnimation>("CoinAnimation").Number(PlayManager.Instance.StageLevel.Value * soulAmount);
            }

            var strBuilder = new StringBuilder();

            strBuilder = PlayManager.Instance.Color2WordColorStr(strBuilder, GameManager.Instance.GetCharacGradeOneColor(497));
                
            strBuilder.Append(soul.ToString());
            strBuilder.Append(Localization.Get("@Soul"));
                
            EventManager.Instance.ShowInformToScreenCenter(s_Inform, strBuilder.ToString(), Localization.Get("@SomethingGet"));
        }
    }

#endregion
}
