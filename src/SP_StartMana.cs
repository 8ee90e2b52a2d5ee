/*
 * Outside PvP, adds starting mana at the first-start bonus: level * manaUnit normally, or 99999999
 * when isAll is set. Init shows the text that matches the chosen mode.
 */
using UnityEngine;

public class SP_StartMana : SkillPointBase
{
    public bool isAll;
    public int  manaUnit;

    private float _resultAtkRatePercent;
    private MySecurityInt _value;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        if (!isAll)
            informStringList.Add(string.Format(Localization.Get("@SP_StartManaText0"), level * manaUnit, manaUnit));
        else
            informStringList.Add(Localization.Get("@SP_StartManaText1"));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        if (isAll)
            _value = new MySecurityInt(99999999, MySecurity.MySecurityType.none);
        else
            _value = new MySecurityInt(level * manaUnit, MySecurity.MySecurityType.none);

        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    void MyStart(Character nullChar)
    {
        // Added to, not assigned over, the mana present when the bonus fires. Level 4 with
        // manaUnit 5 adds 20.
        ManaManager.Instance.Mana += _value.Value;
    }
}
