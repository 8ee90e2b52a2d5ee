/*
 * Fires a projectile at the target after the character's attack and passes RangeHit as its
 * callback, as a debuff skill with a range and a target count. PlaySkill runs on the attack's
 * additionalAfterAttack event, starts the attack motion and hands the rest to a thread-pool
 * worker. SubThread pauses for the attack timer, pops the skill's pooled object and shoots it from
 * the character's attack point with the computed damage. Set stores the range, count and Origin
 * values, and UpdateSkillInformValue builds the description from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public sealed class Debuf_Shoot_R_Active : D2_DebufSkillAttack_R
{
    const string s_ShootObj = "ShootObj";

    public FixedUpdateBase.AdditionalCallback additional;
    
    void Start()
    {
        base.InitStart();

        if (_attack != null)
            _attack.additionalAfterAttack += PlaySkill; //스킬 구현 방식

        // This is assigned with =, so the callback holds only RangeHit, which is handed to every
        // Shoot call.
        additional = RangeHit;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalAfterAttack -= PlaySkill; //스킬 구현 방식 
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

        if ((this == null))
            return;

        // The motion starts on the calling thread before the work is queued, so it plays while the
        // worker waits.
        _attack.PlayAttackMotion();

        // The arguments are boxed into an object array in this order. SubThread unpacks them by
        // position and casts them, so changing the order or the types breaks those casts.
        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });       
    }

    void SubThread(object args)
    {
        object[] arr_args = args as object[];
        Character targetCharac = arr_args[0] as Character;
        float criVal = (float)arr_args[1];
        float atkPower = (float)arr_args[2];
        int attribute = (int)arr_args[3];

        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

        ObjBase objBase = BaseObjPoolManager.Pop(s_MyName, _charac);
        // When the pool returns null, no projectile is fired and no damage is dealt for this
        // attack.
        if (objBase != null)
        {
            Location myLocation = PlayManager.Instance.GetLocation(_charac.myPos);

            if (_attack.IsLookLeft == true)
            {
                // Damage is FinalAtkPower plus atkPower times FinalAtkPercent percent, then
                // adjusted by GetAtkPowerWithTargetHp with the target's hp; for example, 100 + 200
                // * 50 * 0.01 = 200.
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + _attack.AtkParticleLocalPos, GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, attribute, criVal, myLocation);
            }
            else
            {
                // Facing right mirrors the attack point horizontally: an offset of (0.5, 1)
                // becomes (-0.5, 1).
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y), GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, attribute, criVal, myLocation);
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
        // The squared range is kept alongside the range; a range of 1.5 stores 2.25.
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
        // The range is shown times ten and rounded, so 1.5 appears as 15, with the maximum target
        // count as an extra value.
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
