/*
 * Static helpers for debuffs: localized names, the info-text fragments that come with their
 * parameter lists, and applying a debuff to a target. HideGiveDebuff adjusts duration or level by
 * the target's resistances and by the global isReverse flag. It then refreshes an existing buff,
 * or hands the work to BuffCollectManager when no pooled particle is available, or configures a
 * pooled Buff component under the target's shape. ReverseBuff toggles isReverse.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DebuffManager
{
    public static float resistanceStunVal;
    public static float resistanceIceVal;
    public static float resistanceAirboneVal;

    /// <summary>
    /// When true, HideGiveDebuff negates the level of every debuff type except hpRegen, and for
    /// blood it negates only after the anti-blood check.
    /// </summary>
    public static bool isReverse = false;

    public static string GetName(DebuffType debuffType)
    {
        var sKey = "@DebuffName_" + debuffType.ToString();
        // If no localized name exists for the type, the stun name is returned.
        return Localization.Exists(sKey) ? Localization.Get(sKey) : Localization.Get("@DebuffName_stun");
    }

    /// <summary>
    /// Each placeholder is written as the text "{n}", taking n from valP and then incrementing it,
    /// and a matching value and type are appended in the same order. For example, with valP at 2
    /// the fragment gets "{2}" and valP becomes 3.
    /// </summary>
    public static string GetPostStr(DebuffType debuffType, int timerFrame, float buffVal, ref MySecurityInt valP,
        ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        var result = string.Empty;
        switch (debuffType)
        {
            case DebuffType.stun:
            case DebuffType.bind:
                {
                    result = string.Format(Localization.Get("@DebuffPostText0"), "{", valP.Value++, "}");
                    // Frames are converted to seconds at 60 per second, so 180 frames show as 3.
                    paramObjs.Add(timerFrame / 60f);
                    paramTypes.Add(Srlz_SkillInform.ParamType.debuff);
                    return result;
                }
            case DebuffType.ice:
            case DebuffType.magicPowerAmplify:
            case DebuffType.haste:
            case DebuffType.magicPowerReduction:
            case DebuffType.blood:
                // A duration over 5000 seconds, or one of zero or less, is treated as lasting, so
                // only the value placeholder is emitted.
                if (timerFrame / 60f > 5000f || timerFrame <= 0)
                {
                    result = string.Format(Localization.Get("@DebuffPostText1"), "{", valP.Value++, "}");
                    paramObjs.Add(buffVal);
                    paramTypes.Add(Srlz_SkillInform.ParamType.debuff);
                }
                else
                {
                    // Two placeholders are emitted, the value first and then the timer, matching
                    // the order of the appended parameters.
                    result = string.Format(Localization.Get("@DebuffPostText2"),
                        "{", valP.Value++, "}", "{", valP.Value++, "}");
                    paramObjs.Add(buffVal);
                    paramTypes.Add(Srlz_SkillInform.ParamType.debuff);
                    paramObjs.Add(timerFrame / 60f);
                    paramTypes.Add(Srlz_SkillInform.ParamType.timer);
                }
                return result;
            case DebuffType.def:
            case DebuffType.dotDamage:
            case DebuffType.hpRegen:
            case DebuffType.defUp:
                {
                    result = string.Format(Localization.Get("@DebuffPostText3"), "{", valP.Value++, "}");
                    paramObjs.Add(buffVal);
                    paramTypes.Add(debuffType == DebuffType.dotDamage ? Srlz_SkillInform.ParamType.dotDamage : Srlz_SkillInform.ParamType.debuff);
                    return result;
                }
            case DebuffType.poison:
                // Poison lists the timer first and the value second, and both are tagged
                // dotDamage.
                result = string.Format(Localization.Get("@DebuffPostText4"),
                    "{", valP.Value++, "}", "{", valP.Value++, "}");
                paramObjs.Add(timerFrame / 60f);
                paramTypes.Add(Srlz_SkillInform.ParamType.dotDamage);
                paramObjs.Add(buffVal);
                paramTypes.Add(Srlz_SkillInform.ParamType.dotDamage);
                return result;
            default:
                return string.Empty;
        }
    }

    public static int GetDebuffId(DebuffType debuffType)
    {
        // Debuff ids start at 200, so an enum value of 12 gives 212.
        return (int)debuffType + 200;
    }

    public static void HideGiveDebuff(Character target, Character giveDeskCharac, DebuffType debuffType,
        int timerFrame, float debuffLevel, int skillId, int pId = -2)
    {
        if (target == null)
        {
            Debug.Log("HideGiveDebuff target null!");
            return;
        }
        // In PvP the debuff is reported through PvpMonsterManager before any resistance check or
        // early return, except for dotDamage and for targets of type Pvp.
        if (DefineManager.IsPvp && !target.IsContain(global::Character.CharacType.Pvp) && debuffType != DebuffType.dotDamage)
            Singleton<PvpMonsterManager>.Instance.SendRecvDebuff(target.privateIdx, (int)debuffType, skillId, Mathf.RoundToInt(debuffLevel), Mathf.RoundToInt(target.monRun.TotDistanceRun), timerFrame);

        var tempId = GetDebuffId(debuffType);
        // For debuff ids 200, 210 and 212, the existing-buff lookup key is the debuff id itself,
        // so applications from any skill share one entry. Every other type is keyed by skill id.
        int backUpId = (tempId == 200 || tempId == 212 || tempId == 210) ? tempId : skillId;

        switch (debuffType)
        {
            case DebuffType.airBone:
                // Resistance is taken as a fraction of the duration: 120 frames with resistance
                // 0.25 gives 120-30=90. A resistance of 1 or more drops the duration to zero or
                // below, and the debuff is skipped.
                timerFrame -= Mathf.RoundToInt(timerFrame * target.monRun.ResistAirboneVal);
                if (timerFrame <= 0)
                    return;
                break;
            case DebuffType.bind:
            case DebuffType.stun:
                timerFrame -= Mathf.RoundToInt(timerFrame * target.monRun.ResistStunVal);
                if (timerFrame <= 0)
                    return;
                break;
            case DebuffType.ice:
                if (isReverse)
                    debuffLevel = -debuffLevel;
                // Ice scales the level instead of the time. With resistance 0.3 a level of 10
                // becomes 7, and a resistance above 1 skips the debuff entirely.
                float remainResistVal = 1f - target.monRun.ResistIceVal;
                if (remainResistVal < 0f)
                    return;
                debuffLevel *= remainResistVal;
                break;
            case DebuffType.blood:
                if (target.hp.IsAntiBlood)
                    return;
                if (isReverse)
                    debuffLevel = -debuffLevel;
                break;
            case DebuffType.hpRegen:
                break;
            default:
                if (isReverse)
                    debuffLevel = -debuffLevel;
                break;
        }

        var buffParticleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(tempId)];

        // If a matching buff already exists, its timer is reset and no new buff is made. A dead
        // target gets nothing.
        if (target.IsExistBuffThenResetTimer(backUpId, timerFrame, debuffLevel) || target.hp.IsDie)
            return;

        var newParticle = BaseObjPoolManager.Pop(buffParticleName);
        if (newParticle == null)
        {
            // With no pooled particle the work goes to MakeDeBuff. Here the level has the
            // isReverse sign flip applied again, which brings a reversed level back to its earlier
            // sign, except for hpRegen, which is passed unchanged.
            Singleton<BuffCollectManager>.Instance.MakeDeBuff(target, giveDeskCharac, debuffType, timerFrame,  debuffType == DebuffType.hpRegen ? debuffLevel : (isReverse ? -debuffLevel : debuffLevel), skillId, pId, buffParticleName);
            return;
        }
        var shadowScale = target.myShadowSprite.scale * 2f;
        var bufScale = shadowScale;
        // The buff sprite follows twice the shadow scale but is clamped to (2,2,1) once x exceeds
        // 2, so a shadow scale of 1.5 gives 3, which is clamped.
        if (bufScale.x > 2f)
            bufScale = new Vector3(2f, 2f, 1f);
        BuffSprite buffSprite = newParticle.GetComp<BuffSprite>(BuffManager.s_BuffSprite);
        if (buffSprite != null)
            buffSprite.RemakeBufSprite(tempId, bufScale);
        newParticle.tf.parent = target.myShape;
        newParticle.tf.localScale = Vector3.one;
        Buff newBuff = newParticle.GetComp<Buff>(BuffManager.s_Buff);
        newBuff.giveDeskCharac = giveDeskCharac;
        // The end time is an absolute frame: the current frame plus the adjusted duration.
        newBuff.endTimerFrame = PlayManager.Instance.TimerFrame + timerFrame;
        newBuff.pId = pId;
        newBuff.bufId = backUpId;
        newBuff.debufId = tempId;
        newBuff.debuffType = debuffType;
        newBuff.buffType = BuffType.none;
        // The stored level is multiplied by GetBuffMulVal, so magicPowerAmplify at level 30
        // becomes 0.3 and haste at 0.2 becomes -0.2.
        newBuff.bufLevel.Value = (debuffLevel) * GetBuffMulVal(debuffType);
        newBuff.MyName = buffParticleName;
        newBuff.enabled = true;
        newBuff.Init(target);
    }

    public static float GetBuffMulVal(DebuffType debuffType)
    {
        switch (debuffType)
        {
            case DebuffType.magicPowerAmplify:
                return 0.01f;
            case DebuffType.haste:
            case DebuffType.defUp:
                return -1f;
            case DebuffType.magicPowerReduction:
                return -0.01f;
        }
        // Every type not listed above keeps its level unchanged.
        return 1f;
    }
}
