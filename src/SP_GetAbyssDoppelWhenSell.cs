/*
 * Outside PvP, when a character is sold, rolls a chance and may spawn character id 508. A skill
 * point with id 808 also sets the stage's main skill type to DoppelMaster.
 */
using UnityEngine;

public class SP_GetAbyssDoppelWhenSell : SkillPointBase
{
    public float pointPercent;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_GetAbyssDoppelWhenSellText"), pointPercent * level + 0.001f, pointPercent + 0.001f));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        myRan = RandomManager.GetRan();

        BaseInGameInit();
        _resultPercent = new MySecurityFloat(pointPercent * level);

        PlayManager.Instance.fc_np_characSellBonus += AtkPowerUp;

        if (id == 808)
            StageManager.Instance.mainSkillType = StageManager.MainSkillType.DoppelMaster;
    }

    bool AtkPowerUp(Character charac, bool isJustDelete)
    {
        // Plain deletions return true at once, with no roll.
        if (isJustDelete)
            return true;

        // The threshold is pointPercent * level minus 0.7, so 5 percent at level 1 wins only on
        // draws below 4.3, and totals of 0.7 or less never win.
        if (myRan.Ran(0, 100) < _resultPercent.Value - 0.7f)
        {
            PlayManager.Instance.PopCharacter(s_Inform, 508, Vector3.zero);
        }
        return true;
    }
}
