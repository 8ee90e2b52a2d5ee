/*
 * Fires a projectile during the character's attack, with RangeHit as its callback and with a range
 * and a target count, as a debuff skill. Start hooks PlaySkill into the attack's
 * additionalIncludeAttack event and Destroyed unhooks it. PlaySkill pops the pooled object and
 * shoots at once on the calling thread, with no attack motion and no pause.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Debuf_Shoot_R_NoActive : D2_DebufSkillAttack_R
{
    const string s_ShootObj = "ShootObj";

    public FixedUpdateBase.AdditionalCallback additional;
    
    void Start()
    {
        base.InitStart();

        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill; //스킬 구현 방식

        // Only RangeHit is stored here, replacing any earlier value; it is handed to Shoot as the
        // callback.
        additional = RangeHit;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill; //스킬 구현 방식 
        // Unhooking comes before base.Destroyed so the attack event no longer reaches this skill.
        // The particle named for the debuff's buff index is deleted only for characters that are
        // not ComposeChart.
        if (_charac.IsContain(Character.CharacType.ComposeChart) == false)
        {
            string name = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(name);
        }
        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (CheckSkillConditionType(_skillConditionType, targetCharac, att) == false)
            return;

        // Unity makes a destroyed component compare equal to null, so a late event call exits
        // here.
        if ((this == null))
            return;
        
        ObjBase objBase = BaseObjPoolManager.Pop(s_MyName, _charac);
        // If the pool has no object, the skill does nothing for this attack.
        if (objBase != null)
        {
            Location myLocation = PlayManager.Instance.GetLocation(_charac.myPos);

            if (_attack.IsLookLeft == true)
            {
                // The incoming att value goes straight through. Damage is FinalAtkPower + atkPower
                // * FinalAtkPercent / 100 before GetAtkPowerWithTargetHp; for example, 50 + 300 *
                // 20 * 0.01 = 110.
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + _attack.AtkParticleLocalPos, GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, att, criVal, myLocation);
            }
            else
            {
                // When not looking left, the x of the attack point offset is negated, so (0.3,
                // 0.8) becomes (-0.3, 0.8).
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y), GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, att, criVal, myLocation);
            }
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType,
        DebuffType debuffType, MySecurityFloat percent,
        MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName,
        float range, int count, int timerFrame,
        MySecurityFloat debuffLevel)
    {
        this.BaseSet(skillId, particleName, 5);
        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;

        OriginPercent = percent;

        _range = range;
        // A range of 2 stores a squared range of 4.
        _rangePow = range * range;
        _maxCount = count;


        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginDebufLevel = debuffLevel.Value;

        _timerFrame = timerFrame;
    }

    public override void UpdateSkillInformValue()
    {
        var skillInform = new System.Collections.Generic.List<InformData>();

        skillInform.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
        // The description shows the range times ten and rounded, so 2.5 becomes 25, plus the
        // maximum target count.
        skillInform.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.targetTeam, Mathf.RoundToInt(_range * 10f), new int[] { _maxCount }));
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
