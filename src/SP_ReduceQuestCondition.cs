/*
 * Outside PvP, contributes level * percentUnit_100 / 100 to EventManager's reducQueSucsCdtPer at
 * the first-start bonus. The field is created when null and added to otherwise.
 */
using UnityEngine;

public class SP_ReduceQuestCondition : SkillPointBase
{
    public float percentUnit_100;

    private float _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_ReduceQuestConditionText"), level * percentUnit_100, percentUnit_100));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        _resultPercent = level * percentUnit_100 * 0.01f;
        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart;
    }

    void MyStart(Character c)
    {
        if (EventManager.Instance != null)
        {
            // With an existing 0.1 and level 2 at 5, the total becomes 0.2; with no existing
            // value, it starts at 0.1.
            if (EventManager.Instance.reducQueSucsCdtPer == null)
                EventManager.Instance.reducQueSucsCdtPer = new MySecurityFloat(_resultPercent);
            else
                EventManager.Instance.reducQueSucsCdtPer.Value += _resultPercent;
        }
    }
}
