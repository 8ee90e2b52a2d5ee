/*
 * Forces the owning character's grade and class levels to zero whenever its attack component
 * collects level bonuses through the addLevel event. Start subscribes FF and refreshes the attack
 * data. Destroyed unsubscribes before the base teardown. Outside a play scene, or in PvP, nothing
 * is subscribed.
 */
using UnityEngine;

public class BlockLevelUp : D0_SkillBase
{

	// Use this for initialization
	void Start ()
    {

        InitStart();
        if (TaldaNix.TaldaNixManager.IsNotPlayScene || _isPvp) return;
        if (_attack != null)
        {
            _attack.addLevel += FF;
            _charac.attack.UpdateData(true);
        }
	}

    public override void Destroyed(Component comp, bool isImmediate)
    {
        
        if (_attack != null)
        {
            _attack.addLevel -= FF;
        }
        base.Destroyed(comp, isImmediate);
    }

    private void FF(Character charac, ref int gradeLevel, ref int classLevel)
    {
        // The handler gets a character argument, so it leaves the levels alone unless the call is
        // for this skill's own character.
        if (charac != _charac) return;
        gradeLevel = 0;
        classLevel = 0;
    }

    public void Set(int skillId)
    {
        BaseSet(skillId, null, 5);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_BlockLevelUp"), new object[] { GameManager.Instance.GetCharacName(_charac.id) }, new Srlz_SkillInform.ParamType[1]);
    }

    public override void UpdateSkillInformValue()
    { }
}
