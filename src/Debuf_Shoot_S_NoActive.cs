/*
 * Fires a projectile at one target during the character's attack and, outside PvP, applies a
 * debuff through the projectile's callback. Start hooks PlaySkill into additionalIncludeAttack and
 * adds GiveDebuff to the callback. Destroyed unhooks PlaySkill and removes the debuff's pooled
 * particle. PlaySkill shoots at once on the calling thread, from the attack point mirrored by
 * facing, with no motion and no pause.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Debuf_Shoot_S_NoActive : D2_DebufSkillAttack_S
{
    const string s_ShootObj = "ShootObj";

    public FixedUpdateBase.AdditionalCallback additional;

    void Start()
    {
        base.InitStart();

        if (_attack != null)
            _attack.additionalIncludeAttack += PlaySkill; //스킬 구현 방식
        if (_isPvp == false)
        {
            // In PvP nothing is added here, so Shoot gets whatever the field already holds, which
            // is null unless it is set from outside.
            additional += GiveDebuff;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill; //스킬 구현 방식 
        // For characters that are not ComposeChart, the debuff type maps to a debuff id, then a
        // buff index, then a name in s_BufParticles, and that pooled object is deleted.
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

        // Unity makes a destroyed component equal to null, so late event calls stop here.
        if ((this == null))
            return;
        
        ObjBase objBase = BaseObjPoolManager.Pop(s_MyName, _charac);
        // With no pooled object, Shoot is never called for this attack.
        if (objBase != null)
        {
            Location myLocation = PlayManager.Instance.GetLocation(_charac.myPos);

            if (_attack.IsLookLeft == true)
            {
                // Damage is FinalAtkPower + atkPower * FinalAtkPercent * 0.01, then passed through
                // GetAtkPowerWithTargetHp with the target's hp; for example, 0 + 400 * 25 * 0.01 =
                // 100.
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + _attack.AtkParticleLocalPos, GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, att, criVal, myLocation);
            }
            else
            {
                // Facing right flips the offset's x: (0.4, 0.6) becomes (-0.4, 0.6).
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y), GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, att, criVal, myLocation);
            }
        }
    }


    public void GiveDebuff(Character target, float criVal, float atkPower, int att, bool empty = false)
    {
        // The shared bufPIdPointer is read and then incremented, so consecutive debuffs get ids 3,
        // 4, 5 and so on.
        int currPIdPointer = PlayManager.Instance.bufPIdPointer++;
        Singleton<BuffCollectManager>.Instance.GiveDeBuff(target, _charac, _debuffType, _timerFrame, FinalDebufLevel, _skillId, currPIdPointer);
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType,
        DebuffType debuffType, MySecurityFloat percent,
        MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName,
        int timerFrame,
        MySecurityFloat debuffLevel)
    {
        this.BaseSet(skillId, particleName, 5);
        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;

        OriginPercent = percent;

        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginDebufLevel = debuffLevel.Value;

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
