/*
 * On each wave bonus event outside PvP, occasionally spawns a random character at the origin.
 */
using UnityEngine;

public sealed class GenRandomCharac : D0_SkillBase {
    MyRan myRan;
    int _riseValue;

    void Awake() {
        myRan = RandomManager.GetRan();
        base.Awake();
    }

    void Start() {
        InitStart();

        if (_isPvp)
            return;

        PlayManager.Instance.ac_np_waveBonus += GenCharac;
    }

    public override void Destroyed(Component comp, bool isImmediate) {
        PlayManager.Instance.ac_np_waveBonus -= GenCharac;

        base.Destroyed(comp, isImmediate);
    }

    void GenCharac(int a, int restSecs) {
        // The spawn continues only when this roll returns 0.
        if (myRan.Ran(0, 500) != 0)
            return;

        // A grade drawn with Ran(3, 6) selects the character, and 100 is added to its id before it
        // is popped.
        int ran = PlayManager.Instance.GetRandomCharacId(myRan, myRan.Ran(3, 6));

        PlayManager.Instance.PopCharacter(Localization.Get("@CS_GenRandomCharac0"), ran + 100, Vector3.zero);
    }

    public void Set(int skillId) {
        BaseSet(skillId);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_GenRandomCharac1"), new object[] { }, new Srlz_SkillInform.ParamType[] { }, 0);
    }

    public override void UpdateSkillInformValue()
    {
        
    }
}
