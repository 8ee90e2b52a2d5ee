/*
 * Outside PvP, sets the abyss stage's nucleus HP reduction when the start bonus fires. InGameInit
 * converts level * percentUnit to a fraction, and MyStart applies it only if an AbyssStageManager
 * exists.
 */
using UnityEngine;

public class SP_ReduceAbyssHp : SkillPointBase
{
    public float    percentUnit;

    private MySecurityFloat _resultPercentVal;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ReduceAbyssHpText"), level * percentUnit + 0.001f, percentUnit));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        _resultPercentVal = new MySecurityFloat(level * percentUnit * 0.01f);
        PlayManager.Instance.ac_np_startBonus += MyStart;
    }

    void MyStart(int a)
    {
        if (Singleton<AbyssStageManager>.Instance != null)
        {
            // Assigns rather than adds, overwriting any earlier value. Level 5 with percentUnit 2
            // sets 0.1.
            Singleton<AbyssStageManager>.Instance.reduceNucleusHpAmount = _resultPercentVal;
        }
    }
}
