/*
 * Rolls pointPercent * level percent after a compose, and only when the source character id is
 * 408. A win spawns an extra character: the composed character's own id if gradeOrId is 0 or less,
 * otherwise gradeOrId. InGameInit sets the random source and the percent the handler reads, so it
 * must run before any compose. In PvP it returns early and subscribes nothing.
 */
using UnityEngine;

public class SP_CompDoppelGetSameCharac : SkillPointBase {

    public int gradeOrId;
    public float pointPercent;

    MyRan myRan;
    MySecurityFloat _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        // 0 means the same character, below 100 means a random character of that grade, and
        // anything else names character id gradeOrId - 100.
        string whatCharac;
        if (gradeOrId == 0)
            whatCharac = Localization.Get("@SP_SameCharacReward");
        else if (gradeOrId < 100)
            whatCharac = string.Format(Localization.Get("@SP_RandomCharacReward"), gradeOrId);
        else
            whatCharac = GameManager.Instance.GetCharacName(gradeOrId - 100);

        informStringList.Add(string.Format(Localization.Get("@SP_CompDoppelGetSameCharacText"), pointPercent * level + 0.001f, pointPercent + 0.001f, whatCharac));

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

        // Level 4 at pointPercent 5 gives 20, so draws below 20 win; adding 100 to charac.id
        // passes it in the id-plus-100 form that the other branch's gradeOrId also uses.
        if (myRan.Ran(0, 100) < _resultPercent.Value)
        {
            // if this is for doppe's character
            if(gradeOrId <= 0 )
                PlayManager.Instance.PopCharacter(s_Inform, charac.id + 100, Vector3.zero);
            else
                PlayManager.Instance.PopCharacter(s_Inform, gradeOrId, Vector3.zero);
        }
    }
}
