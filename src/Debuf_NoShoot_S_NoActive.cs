/*
 * Attaches a single-target debuff attack to a character's ordinary attack without firing a
 * projectile. Start subscribes PlaySkill to the attack's additionalIncludeAttack event and
 * Destroyed removes it, so the skill runs only between those two calls. Set fills the skill's
 * types and Origin values, and UpdateSkillInformValue turns them into the displayed skill
 * description.
 */
using UnityEngine;

public sealed class Debuf_NoShoot_S_NoActive : D2_DebufSkillAttack_S
{
    void Start()
    {
        base.InitStart();

        // InitStart runs before _attack is read; with no attack component the skill never
        // subscribes, and PlaySkill is never called through it.
        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill; //스킬 구현 방식
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        // Unsubscribing comes first so the attack stops calling into a destroyed skill. Then, for
        // characters that are not ComposeChart, the debuff type maps to a debuff id, then a buff
        // index, and the pooled particle with that name is deleted.
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill; //스킬 구현 방식 
        if(_charac.IsContain(Character.CharacType.ComposeChart) == false)
        {
            string name = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx( DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(name);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
            return;

        // Unity reports a destroyed component as equal to null, so a late event call on a
        // destroyed skill stops here.
        if ((this == null))
            return;

        SetFireObj(targetCharac);

        // In PvP the fire effect still shows but no hit is applied.
        if(_isPvp)
            return;

        // A wait above 0.1 delays the hit: 0.5 goes through WaitAndHit, while 0.05 hits at once.
        if (_waitHitTime > 0.1f && this != null)
            WaitAndHit(targetCharac, criVal, atkPower, att);
        else
            Hit(targetCharac, criVal, atkPower, att);
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType,
        DebuffType debuffType, MySecurityFloat percent,
        MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, PosType posType, bool isFixAngle, int timerFrame,
        MySecurityFloat debuffLevel)
    {
        this.BaseSet(skillId, particleName, 5);
        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;

        // percent is kept as its MySecurityFloat, while the other Origin values are unwrapped with
        // Value.
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginDebufLevel = debuffLevel.Value;

        _posType = posType;
        _isFixAngle = isFixAngle;
        _timerFrame = timerFrame;
    }

    public override void UpdateSkillInformValue()
    {
        var skillInform = new System.Collections.Generic.List<InformData>();

        skillInform.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
        skillInform.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.target, 0));
        skillInform.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", _debuffType, _timerFrame, FinalDebufLevel, true));
        skillInform.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent));

        MySecurityInt formIdx;
        System.Text.StringBuilder informStr;
        System.Collections.Generic.List<object> informValues;
        System.Collections.Generic.List<Srlz_SkillInform.ParamType> informParam;

        PlayManager.Instance.GetSkillInformStr(skillInform, out formIdx, out informStr, out informValues, out informParam);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStr.ToString(), informValues.ToArray(), informParam.ToArray());
    }
}
