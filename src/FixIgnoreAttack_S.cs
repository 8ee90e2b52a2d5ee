/*
 * On each of the owner's attacks outside PvP, adds an extra hit through the base Hit. Set
 * configures that hit as ignore-physical damage equal to 50 percent of the attack, with no flat
 * power, and gives it a parameterless description.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class FixIgnoreAttack_S : D2_SkillAttack_S {

    void Start()
    {
        base.InitStart();

        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;

        base.Destroyed(comp, isImmediate);
    }

    /* Override로 이벤트 호출 */
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false) {
		// In PvP the extra hit is skipped entirely.
		if (this == null || _isPvp)
			return;

        Hit(targetCharac, criVal, atkPower, att);
    }
		
	public void Set(int skillId){
		BaseSet (skillId);
		_damageType = DamageType.ignorePhysical;
        OriginAtkPower = 0f;
        OriginAtkPercent = 50f;

		// The description has no parameters, so the object and type lists stay empty.
		System.Text.StringBuilder strBuilder = new System.Text.StringBuilder ();
		List<object> paramObjs = new List<object> ();
		List<Srlz_SkillInform.ParamType> paramTypes = new List<Srlz_SkillInform.ParamType> ();

		strBuilder.Append (Localization.Get ("@CS_FixIgnoreAttack_S"));

		mySkillInform = new Srlz_SkillInform (GameManager.Instance.GetSkillName (skillId), strBuilder.ToString (), paramObjs.ToArray(), paramTypes.ToArray(), 0);
	}

    public override void UpdateSkillInformValue()
    {

    }
}
