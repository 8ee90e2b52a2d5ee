/*
 * Outside PvP, every fifth luck-card gamble has a chance to have its result replaced by a new
 * roll. FFF hooks FF into the luck shop's gamble filter at start and creates the counter _p once.
 * FF counts calls and returns either the value passed in or a replacement.
 */
using UnityEngine;

public class SP_SpringOfLuckCard : SkillPointBase
{
    public int  amount;

    private MyRan myRan;
    private MySecurityInt _resultPercent;
    private MySecurityInt _p;

#region MonoBehaviours

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_SpringOfLuckCardText"), level * amount, amount));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        myRan = RandomManager.GetRan();
            
        PlayManager.Instance.ac_np_startBonus += FFF;
        _resultPercent = new MySecurityInt(level * amount, MySecurity.MySecurityType.none);
    }

    void FFF(int a)
    {
        if (Singleton<LuckShopManager>.Instance == null)
            return;

        Singleton<LuckShopManager>.Instance.af_LuckCardGamble += FF;

        if (_p == null)
            _p = new MySecurityInt(0, MySecurity.MySecurityType.none);
    }

    int FF(int val, int b)
    {
        // The counter runs 1 to 5. The first four calls pass val through; the fifth resets the
        // counter and rolls.
        _p.Value += 1;

        if (_p.Value < 5)
            return val;
        
        _p.Value = 0;

        // A stored chance of 20 replaces val only when the roll is below 20.
        if (myRan.Ran(0, 100) >= _resultPercent.Value)
            return val;
            
        return myRan.Ran(0, 4);
    }

#endregion
}
