/*
 * Doubles soul gamble winnings by chance, outside PvP. AmplifySoul is registered on the soul
 * gamble event and receives the result and the price. It returns the result, possibly doubled.
 */
using UnityEngine;

public class SP_GambleLevelUp : SkillPointBase
{
    public int pointPercent;
    MySecurityInt _firePercent;

    MyRan myRan;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GambleLevelUpText"), pointPercent * level, pointPercent));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        PlayManager.Instance.ac_np_SoulGamble += AmplifySoul;

        _firePercent = new MySecurityInt(pointPercent * level, MySecurity.MySecurityType.none);
    }

    int AmplifySoul(int resultAmount, int price)
    {
        // Only results at least equal to the price can be doubled; a smaller result comes back
        // unchanged.
        if (resultAmount < price)
            return resultAmount;

        // pointPercent 5 at level 4 gives 20, so a result of 300 becomes 600 on a draw below 20.
        if (myRan.Ran(0, 100) < _firePercent.Value)
            return resultAmount * 2;
        else
            return resultAmount;
    }
}
