/*
 * After each attack, plays the attack motion and then, on a thread-pool worker, waits out the
 * attack timer before hitting enemies around the target, the attacked one included. PlaySkill
 * packs its arguments into an object array that SubThread unpacks by position, so both sides must
 * keep the same order and types. Start subscribes PlaySkill to additionalAfterAttack. Destroyed
 * unsubscribes it and releases the pooled particle tied to the debuff, unless the character is a
 * ComposeChart type.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Debuf_NoShoot_R_Active : D2_DebufSkillAttack_R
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

        // The particle name comes from mapping the debuff type to a debuff id, then to a buff
        // index into the shared particle table.
        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            string particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(particleName);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        // Only the skill condition is checked here; if it fails, no motion plays and no work is
        // queued.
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

        // The motion starts on the calling thread; everything after the queue call runs later on a
        // worker.
        _attack.PlayAttackMotion();
        // The arguments are boxed in this order: targetCharac, criVal, atkPower, att.
        System.Threading.ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
    }

    void SubThread(object args)
    {
        object[] paramArray = args as object[];
        Character targetCharac = paramArray[0] as Character;
        // Direct unboxing casts throw if the packed types change; for example, a double in slot 1
        // would fail the float cast.
        float criVal = (float)paramArray[1];
        float atkPower = (float)paramArray[2];
        int att = (int)paramArray[3];

        if (PlayManager.Instance != null)
        {
            // AttackTimer is scaled by about 1/60 before the pause, so 30 gives roughly 0.5. The
            // pause is skipped when no PlayManager exists.
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);
        }

        SetFireObj(targetCharac);

        // The fire effect is still spawned in PvP, but no damage follows.
        if (_isPvp)
        {
            return;
        }

        if (_waitHitTime > 0.1f && this != null)
        {
            // The true argument makes the attacked target part of the area hit, on both the
            // delayed and immediate paths.
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, true);
        }
        else
        {
            RangeHit(targetCharac, criVal, atkPower, att, true);
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent,
                    string particleName, float range, int count, PosType posType, bool isFixAngle, int timerFrame, MySecurityFloat debuffLevel)
    {
        BaseSet(skillId, particleName, (int)SkillType.CondAttack);

        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;
        OriginPercent = percent;

        _range = range;
        // Cached square of the range, so range 4 gives 16, for comparison with squared distances.
        _rangePow = range * range;
        _maxCount = count;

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
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }));

        // 정보
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { _debuffType, _timerFrame, FinalDebufLevel, true, null, null, null, null }));
        informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }));

        PlayManager.Instance.GetSkillInformStr(informDatas,
                                               out MySecurityInt valP,
                                               out System.Text.StringBuilder informStrSB,
                                               out List<object> paramObjs,
                                               out List<Srlz_SkillInform.ParamType> paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
