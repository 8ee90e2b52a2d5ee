/*
 * After each attack that passes the skill condition, plays the attack motion, then on a
 * thread-pool worker waits out the attack timer before a single-target hit on the attacked
 * character. PlaySkill packs targetCharac, criVal, atkPower and att into an object array that
 * SubThread unboxes by position, so order and types must match on both sides. Start subscribes
 * PlaySkill to additionalAfterAttack. Destroyed unsubscribes it and releases the debuff particle
 * unless the character is a ComposeChart type.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Debuf_NoShoot_S_Active : D2_DebufSkillAttack_S
{
    private void Start()
    {
        base.InitStart();

        if (_attack != null)
        {
            _attack.additionalAfterAttack += PlaySkill;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalAfterAttack -= PlaySkill;
        }

        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            // The particle name is found through the debuff id and buff index mapped from the
            // debuff type.
            string particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(particleName);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        // A failed skill condition means no motion, no queued work and no damage.
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
        {
            return;
        }

        // Unity's overloaded equality treats a destroyed component as null, so nothing is queued
        // for a removed object.
        if (this == null)
        {
            return;
        }

        _attack.PlayAttackMotion();
        // The motion starts on the calling thread; the effect and hit run later on a worker.
        System.Threading.ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
    }

    void SubThread(object args)
    {
        object[] paramArray = args as object[];
        // The target uses `as`, so a wrong type gives null. The value slots use direct casts,
        // which throw on a type mismatch.
        Character targetCharac = paramArray[0] as Character;
        float criVal = (float)paramArray[1];
        float atkPower = (float)paramArray[2];
        int att = (int)paramArray[3];

        if (PlayManager.Instance != null)
        {
            // AttackTimer is scaled by about 1/60, so 30 waits roughly 0.5. The pause is skipped
            // when no PlayManager exists.
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);
        }

        SetFireObj(targetCharac);

        // The fire effect is still spawned in PvP, but no hit follows.
        if (_isPvp)
        {
            return;
        }

        // Only delays above 0.1 take the waiting path.
        if (_waitHitTime > 0.1f && this != null)
        {
            WaitAndHit(targetCharac, criVal, atkPower, att);
        }
        else
        {
            Hit(targetCharac, criVal, atkPower, att);
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent,
                    string particleName, PosType posType, bool isFixAngle, int timerFrame, MySecurityFloat debuffLevel)
    {
        BaseSet(skillId, particleName, (int)SkillType.CondAttack);

        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;
        OriginPercent = percent;

        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        OriginDebufLevel = debuffLevel.Value;

        _timerFrame = timerFrame;
        _posType = posType;
        _isFixAngle = isFixAngle;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();

        // 발동 조건
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }));

        // 대상
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.target, 0, null, null, null, null, null }));

        // 정보
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { _debuffType, _timerFrame, FinalDebufLevel, true, null, null, null, null }));
        informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }));

        // The ToTarget entry names only the attacked character, with range 0, since the hit is
        // single-target.
        PlayManager.Instance.GetSkillInformStr(informDatas,
                                               out MySecurityInt valP,
                                               out System.Text.StringBuilder informStrSB,
                                               out List<object> paramObjs,
                                               out List<Srlz_SkillInform.ParamType> paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
