/*
 * Fires a projectile at one target after the character's attack and, outside PvP, gives the target
 * a debuff through the projectile's callback. PlaySkill runs on additionalAfterAttack, starts the
 * attack motion and queues SubThread on the thread pool. SubThread pauses for the attack timer,
 * pops the pooled object and shoots it from the attack point, mirrored by facing. GiveDebuff is
 * that callback; it passes the debuff type, timer frames, level and skill id to BuffCollectManager
 * with a new id. Set and UpdateSkillInformValue handle configuration and the description.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public sealed class Debuf_Shoot_S_Active : D2_DebufSkillAttack_S
{
    const string s_ShootObj = "ShootObj";

    public FixedUpdateBase.AdditionalCallback additional;

    void Start()
    {
        base.InitStart();

        if (_attack != null)
            _attack.additionalAfterAttack += PlaySkill; //스킬 구현 방식
        if (_isPvp == false)
        {
            // GiveDebuff is added only outside PvP, so a PvP shot carries no debuff from this
            // class; += keeps any callback already in the field.
            additional += GiveDebuff;
        }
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

        // The motion starts here on the calling thread, while the shot waits in the worker for the
        // pause.
        _attack.PlayAttackMotion();

        // Target, crit value, attack power and attribute are boxed in this order. SubThread reads
        // them back by index, with casts that need the same order and types.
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
        // A null pop means nothing is fired for this attack.
        if (objBase != null)
        {
            Location myLocation = PlayManager.Instance.GetLocation(_charac.myPos);

            if (_attack.IsLookLeft == true)
            {
                // Damage before the hp adjustment is FinalAtkPower + atkPower * FinalAtkPercent *
                // 0.01; with 80, 150 and 40 that is 80 + 60 = 140.
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + _attack.AtkParticleLocalPos, GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, attribute, criVal, myLocation);
            }
            else
            {
                // Facing right negates the offset's x, so the shot leaves from the mirrored side.
                objBase.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y), GetAtkPowerWithTargetHp(targetCharac.hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f),
                    additional, attribute, criVal, myLocation);
            }
        }
    }

    public void GiveDebuff(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        // The post-increment takes the current pointer and then advances it, so each debuff gets
        // its own id: with 7, this call uses 7 and the next sees 8.
        int currPIdPointer = PlayManager.Instance.bufPIdPointer++;
        Singleton<BuffCollectManager>.Instance.GiveDeBuff(targetCharac, _charac, _debuffType, _timerFrame, FinalDebufLevel, _skillId, currPIdPointer);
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
