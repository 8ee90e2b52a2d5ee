/*
 * Builds skill description text piece by piece. Each public method appends one fragment to a
 * shared StringBuilder: a trigger condition, a target, a buff or debuff, a damage line, a cooldown
 * or a duration. Most numbers are not written into the text directly. Instead, a fragment gets a
 * placeholder such as {3}, whose index is taken from the counter valP by post-increment. The
 * matching value and its ParamType go onto paramObjs and paramTypes at the same moment. Callers
 * pass the same counter, builder and lists through successive calls, so indices keep rising and
 * both lists stay in placeholder order. The separate "{", index, "}" arguments let a template
 * written as {0}{1}{2} emit a literal placeholder, as the built-in strings here show.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

public partial class PlayManager : ManagerBase
{
    /// <summary>
    /// Appends the wording for a skill's firing condition. For the percent, seconds, attack-count
    /// and cooltime wordings, isFixValue chooses between a "fix" template and a plain template.
    /// Cases that show a number consume exactly one index and record val once. Cases with fixed
    /// wording append text only and leave valP and both lists untouched.
    /// </summary>
    public void Str_FireConditionB(SkillConditionType skillConditionType, bool isFixValue, float val, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        switch (skillConditionType)
        {
            // This case uses a hardcoded Korean string rather than a Localization key. With valP
            // at 2 and val 30, it appends the text with {2} in place of the number, records 30 as
            // ParamType.none, and leaves valP at 3.
            case SkillConditionType.upperCriPercent:
                informStrSB.Append(string.Format("크리티컬 확률이 {0}{1}{2}% 이상일 경우 ", "{", valP.Value++, "}"));
                paramObjs.Add(val);
                paramTypes.Add(Srlz_SkillInform.ParamType.none);
                break;
            case SkillConditionType.boss:
                informStrSB.Append(Localization.Get("@SkillConditionType_boss"));
                break;
            case SkillConditionType.attackPercent:
                // Values just under 100 still count as a partial percent; for example, 99.8 goes
                // down this branch. Anything from 99.9 upward takes the fixed wording below, which
                // records no value and consumes no index.
                if (val < 99.9f)
                {
                    informStrSB.Append(string.Format(Localization.Get(isFixValue ? "@SkillConditionType_fix_attackPercent0" : "@SkillConditionType_attackPercent0"), "{", valP.Value++, "}"));
                    paramObjs.Add(val);
                    paramTypes.Add(Srlz_SkillInform.ParamType.percent);
                }
                else {   // 100%
                    informStrSB.Append(Localization.Get(isFixValue ? "@SkillConditionType_fix_attackPercent1" : "@SkillConditionType_attackPercent1"));
                }
                break;
            case SkillConditionType.seconds:
                // The threshold of 10 only changes which template is used: 12 picks seconds0 and
                // 9.5 picks seconds1. Both branches take one index and record val as coolTime, so
                // the placeholder count does not depend on the branch.
                if (val >= 10)
                {
                    informStrSB.Append(string.Format(Localization.Get(isFixValue ? "@SkillConditionType_fix_seconds0" : "@SkillConditionType_seconds0"), "{", valP.Value++, "}"));
                }
                else
                { //10 미만
                    informStrSB.Append(string.Format(Localization.Get(isFixValue ? "@SkillConditionType_fix_seconds1" : "@SkillConditionType_seconds1"), "{", valP.Value++, "}"));
                }
                paramObjs.Add(val);
                paramTypes.Add(Srlz_SkillInform.ParamType.coolTime);
                break;
            case SkillConditionType.attackCount:
                informStrSB.Append(string.Format(Localization.Get(isFixValue ? "@SkillConditionType_fix_attackCount" : "@SkillConditionType_attackCount"), "{", valP.Value++, "}"));
                paramObjs.Add(val);
                paramTypes.Add(Srlz_SkillInform.ParamType.atkCount);
                break;
            case SkillConditionType.strongAttribute:
                informStrSB.Append(Localization.Get("@SkillConditionType_strongAttribute"));
                break;
            case SkillConditionType.weakAttribute:
                informStrSB.Append(Localization.Get("@SkillConditionType_weakAttribute"));
                break;
            // Neither HP-percent case has a fix variant. Both record val with ParamType.none, so
            // the value is not tagged for any special formatting.
            case SkillConditionType.upperHpPercent:
                informStrSB.Append(string.Format(Localization.Get("@SkillConditionType_upperHpPercent"), "{", valP.Value++, "}"));
                paramObjs.Add(val);
                paramTypes.Add(Srlz_SkillInform.ParamType.none);
                break;
            case SkillConditionType.lowerHpPercent:
                informStrSB.Append(string.Format(Localization.Get("@SkillConditionType_lowerHpPercent"), "{", valP.Value++, "}"));
                paramObjs.Add(val);
                paramTypes.Add(Srlz_SkillInform.ParamType.none);
                break;
            case SkillConditionType.cooltime:
                // Same split as the seconds case. A value of 10 or more picks cooltime0, anything
                // lower picks cooltime1, and val is recorded as coolTime either way.
                if (val >= 10)
                {
                    informStrSB.Append(string.Format(Localization.Get(isFixValue ? "@SkillConditionType_fix_cooltime0" : "@SkillConditionType_cooltime0"), "{", valP.Value++, "}"));
                }
                else
                {
                    informStrSB.Append(string.Format(Localization.Get(isFixValue ? "@SkillConditionType_fix_cooltime1" : "@SkillConditionType_cooltime1"), "{", valP.Value++, "}"));
                }
                paramObjs.Add(val);
                paramTypes.Add(Srlz_SkillInform.ParamType.coolTime);
                break;
            case SkillConditionType.perEffectCount:
                // Here val only selects between two fixed wordings: 0.5 or less picks the 0
                // template, anything above picks the 1 template. Nothing is recorded and no index
                // is consumed.
                if (val <= 0.5f)
                {
                    informStrSB.Append(Localization.Get("@SkillConditionType_perEffectCount0"));
                }
                else
                {
                    informStrSB.Append(Localization.Get("@SkillConditionType_perEffectCount1"));
                }
                break;
            // An unlisted condition type appends nothing, which keeps valP and the lists in step.
            default:
                break;
        }
    }

    /// <summary>
    /// Appends the wording for who a skill affects. The range value and a count taken from val0
    /// become placeholders, while character names are either recorded as values or spliced straight
    /// into the text. Each placeholder's index is taken in the same order that its value is added
    /// to paramObjs.
    /// </summary>
    public void Str_ToTarget(TargetType targetType, int range, int[] val0, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        switch (targetType)
        {
            case TargetType.allHeros:
                informStrSB.Append(Localization.Get("@SkillTargetType_AllOfHeros"));
                break;
            case TargetType.allMons:
                informStrSB.Append(Localization.Get("@SkillTargetType_AllOfMons"));
                break;
            case TargetType.me:
                informStrSB.Append(Localization.Get("@SkillTargetType_me"));
                break;
            case TargetType.myTeam:
                informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_myTeam"), "{", valP.Value++, "}"));
                paramObjs.Add(range);
                paramTypes.Add(Srlz_SkillInform.ParamType.range);
                break;
            case TargetType.myTeam_SpecialClass:
                // Two indices are taken left to right. The first pairs with range and the second
                // with the character name from val0[0], matching the order of the two adds below.
                // val0 must hold at least one element here.
                informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_myTeam_SpecialClass"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
                paramObjs.Add(range);
                paramTypes.Add(Srlz_SkillInform.ParamType.range);
                paramObjs.Add(GameManager.Instance.GetCharacName(val0[0]));
                paramTypes.Add(Srlz_SkillInform.ParamType.none);
                break;
            case TargetType.myTeam_SpecialTargets:
                // These names are joined with commas and inserted into the template as literal
                // text, not as a recorded parameter. For example, val0 {3, 7} gives "name3,name7".
                // An empty array inserts an empty string. Only range gets an index and a recorded
                // value.
                string sBuffNames = string.Empty;
                for (int i = 0; i < val0.Length; i++)
                {
                    sBuffNames += GameManager.Instance.GetCharacName(val0[i]);
                    if (i < val0.Length - 1) sBuffNames += ",";
                }
                informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_myTeam_SpecialTargets"), "{", valP.Value++, "}", sBuffNames));
                paramObjs.Add(range);
                paramTypes.Add(Srlz_SkillInform.ParamType.range);
                break;
            case TargetType.myTeam_RandomTarget:
                informStrSB.Append(Localization.Get("@SkillTargetType_myTeam_RandomTarget"));
                break;
            case TargetType.target:
                informStrSB.Append(Localization.Get("@SkillTargetType_target"));
                break;
            case TargetType.targetTeam:
                // A range of zero or less is shown as 20, and that substituted value is what gets
                // recorded, since the add comes after this line.
                if (range <= 0) range = 20;
                paramObjs.Add(range);
                paramTypes.Add(Srlz_SkillInform.ParamType.range);
                // A non-null val0 whose first entry is below 100 is shown as a count with its own
                // placeholder. With valP at 5, range is paired with {5} and val0[0] with {6}. A
                // null val0 or a value of 100 or more falls back to the range-only wording. When
                // val0 is not null it must be non-empty.
                if (val0 != null && val0[0] < 100)
                {
                    paramObjs.Add(val0[0]);
                    paramTypes.Add(Srlz_SkillInform.ParamType.none);
                    informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_targetTeam0"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
                }
                else
                {
                    informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_targetTeam1"), "{", valP.Value++, "}"));
                }
                break;
            case TargetType.targetTeam_Line:
                // A positive range is recorded as ParamType.line with a placeholder. Otherwise the
                // fixed wording Line1 is appended and nothing is recorded. The sector case below
                // follows the same pattern with ParamType.sector.
                if (range > 0)
                {
                    paramObjs.Add(range);
                    paramTypes.Add(Srlz_SkillInform.ParamType.line);
                    informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_targetTeam_Line0"), "{", valP.Value++, "}"));
                }
                else
                {
                    informStrSB.Append(Localization.Get("@SkillTargetType_targetTeam_Line1"));
                }
                break;
            case TargetType.targetTeam_Sector:
                if (range > 0)
                {
                    paramObjs.Add(range);
                    paramTypes.Add(Srlz_SkillInform.ParamType.sector);
                    informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_targetTeam_Sector0"), "{", valP.Value++, "}"));
                }
                else
                {
                    informStrSB.Append(Localization.Get("@SkillTargetType_targetTeam_Sector1"));
                }
                break;
            case TargetType.boss:
                informStrSB.Append(Localization.Get("@SkillTargetType_boss"));
                break;
            case TargetType.none:
                // For TargetType.none, a range of zero or less appends nothing at all, so this
                // target can add no text.
                if (range > 0)
                {
                    informStrSB.Append(string.Format(Localization.Get("@SkillTargetType_none"), "{", valP.Value++, "}"));
                    paramObjs.Add(range);
                    paramTypes.Add(Srlz_SkillInform.ParamType.range);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Appends a buff fragment. The buff's name is pushed onto the lists before the format call, so
    /// it must receive the first index taken inside that call. isExistNextInform chooses between
    /// the BuffText0 and BuffText1 templates.
    /// </summary>
    public void Str_GiveBuff(BuffType buffType, float val, bool isExistNextInform, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        paramObjs.Add(BuffManager.GetName(buffType));
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
        if (isExistNextInform)
        {
            // C# evaluates the arguments left to right. valP.Value++ therefore reserves the name's
            // index before BuffManager.GetPostStr runs, and GetPostStr then takes its own indices
            // and adds its own values through the same refs. For example, with valP at 4 the name
            // gets {4} and the post text starts at {5}. Swapping these arguments would misalign
            // the indices from paramObjs.
            informStrSB.Append(string.Format(Localization.Get("@BuffText0"), "{", valP.Value++, "}", BuffManager.GetPostStr(buffType, val, ref valP, ref paramObjs, ref paramTypes)));
        }
        else
        {
            informStrSB.Append(string.Format(Localization.Get("@BuffText1"), "{", valP.Value++, "}", BuffManager.GetPostStr(buffType, val, ref valP, ref paramObjs, ref paramTypes)));
        }
    }

    /// <summary>
    /// Mirrors Str_GiveBuff for debuffs and uses the same BuffText templates. timerFrame is passed
    /// on to DebuffManager.GetPostStr, and the name again takes the first index before the post
    /// text adds its own.
    /// </summary>
    public void Str_GiveDeBuff(DebuffType debuffType, int timerFrame, float val, bool isExistNextInform, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        paramObjs.Add(DebuffManager.GetName(debuffType));
        paramTypes.Add(Srlz_SkillInform.ParamType.none);

        if (isExistNextInform)
        {
            informStrSB.Append(string.Format(Localization.Get("@BuffText0"), "{", valP.Value++, "}", DebuffManager.GetPostStr(debuffType, timerFrame, val, ref valP, ref paramObjs, ref paramTypes)));
        }
        else
        {
            informStrSB.Append(string.Format(Localization.Get("@BuffText1"), "{", valP.Value++, "}", DebuffManager.GetPostStr(debuffType, timerFrame, val, ref valP, ref paramObjs, ref paramTypes)));
        }
    }

    /// <summary>
    /// Builds the inner HP-percent fragment for the curHpPercent and maxHpPercent damage wordings.
    /// It returns the text and hands back fresh lists that the caller must copy onto its own. The
    /// placeholders use the :F1 format, so "{0}{1}:F1{2}%" with valP at 4 produces "{4:F1}%".
    /// percent and power are compared against 0.01 so that near-zero values count as absent.
    /// </summary>
    string GetHpPercentVal(DamageType damageType, float power, float percent, ref MySecurityInt valP, out List<object> paramObjs, out List<Srlz_SkillInform.ParamType> paramTypes)
    {
        StringBuilder informStrSB = new StringBuilder();
        paramObjs = new List<object>();
        paramTypes = new List<Srlz_SkillInform.ParamType>();
        // When percent is 0.01 or less, only power is shown and it is tagged hpPerBoss. For
        // example, percent 0 with power 5 gives one placeholder for 5.
        if (percent <= 0.01f) //백분율 무
        {
            informStrSB.Append(string.Format("{0}{1}:F1{2}%", "{", valP.Value++, "}"));
            paramObjs.Add(power);
            paramTypes.Add(Srlz_SkillInform.ParamType.hpPerBoss);
        }
        else if (power > 0.01f) //둘다 존재하면
        {
            // Both values are present here. Two indices are taken, and percent is added before
            // power to match them: percent is tagged hpPerNormal on the first index, and power is
            // tagged hpPerBoss on the second.
            informStrSB.Append(string.Format(Localization.Get("@HPPercentText"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
            paramObjs.Add(percent);
            paramObjs.Add(power);
            paramTypes.Add(Srlz_SkillInform.ParamType.hpPerNormal);
            paramTypes.Add(Srlz_SkillInform.ParamType.hpPerBoss);
        }
        else   //백분율만 존재하면
        {
            // Reached when percent is above 0.01 but power is 0.01 or less. For example, percent 3
            // with power 0 shows only the 3, tagged hpPerNormal.
            informStrSB.Append(string.Format("{0}{1}:F1{2}%", "{", valP.Value++, "}"));
            paramObjs.Add(percent);
            paramTypes.Add(Srlz_SkillInform.ParamType.hpPerNormal);
        }
        return informStrSB.ToString();
    }

    /// <summary>
    /// Appends the damage wording, first by attack style and then by damage type. In every style,
    /// magical and ignoreMagical share a template. Power and percent values get placeholders tagged
    /// as fixed or percent, magic or physical. Unlisted combinations append nothing and consume no
    /// index.
    /// </summary>
    public void Str_GiveDamage(AtkWayType atkWayType, DamageType damageType, float power, float percent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        switch (atkWayType)
        {
            // Fixed damage shows only power. dotMagical and the magical types are tagged
            // fixMagicAtk, while physical and ignorePhysical are tagged fixPhysicAtk.
            case AtkWayType.fix:
                switch (damageType)
                {
                    case DamageType.dotMagical:
                        informStrSB.Append(string.Format(Localization.Get("@FixDamageType_dotMagical"), "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixMagicAtk);
                        break;
                    case DamageType.ignorePhysical:
                        informStrSB.Append(string.Format(Localization.Get("@FixDamageType_ignorePhysical"), "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixPhysicAtk);
                        break;
                    case DamageType.magical:
                    case DamageType.ignoreMagical:
                        informStrSB.Append(string.Format(Localization.Get("@FixDamageType_magical"), "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixMagicAtk);
                        break;
                    case DamageType.physical:
                        informStrSB.Append(string.Format(Localization.Get("@FixDamageType_physical"), "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixPhysicAtk);
                        break;
                    default:
                        break;
                }
                break;
            case AtkWayType.defPercent:
                // DamageType.dotMagical == damageType 이건 한 턴에 여러개의 데미지를 넣는것이 됨! 하지 말자.
                switch (damageType)
                {
                    case DamageType.ignorePhysical:
                        // In this style the percent is formatted straight into the template as an
                        // ordinary argument. It takes no index and records nothing, so it adds no
                        // entries for later formatting.
                        informStrSB.Append(string.Format(Localization.Get("@DefPercentDamageType_ignorePhysical1"), percent));
                        break;
                    case DamageType.magical:
                    case DamageType.ignoreMagical:
                        informStrSB.Append(string.Format(Localization.Get("@DefPercentDamageType_magical1"), percent));
                        break;
                    case DamageType.physical:
                        informStrSB.Append(string.Format(Localization.Get("@DefPercentDamageType_physical1"), percent));
                        break;
                    default:
                        break;
                }
                break;
            case AtkWayType.percent:
                // A percent within 0.1 of 100 uses the "0" templates, which show no placeholder.
                // The index is still taken so it stays matched to the recorded value.
                if (percent > 99.9f && percent < 100.1f)
                {
                    switch (damageType)
                    {
                        case DamageType.dotMagical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_dotMagical0"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
                            break;
                        case DamageType.ignorePhysical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_ignorePhysical0"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentPhysicAtk);
                            break;
                        case DamageType.magical:
                        case DamageType.ignoreMagical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_magical0"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
                            break;
                        case DamageType.physical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_physical0"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentPhysicAtk);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Every percent outside the 99.9 to 100.1 window uses the 1 templates, for
                    // example 50 or 150. The value types match those in the branch above.
                    switch (damageType)
                    {
                        case DamageType.dotMagical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_dotMagical1"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
                            break;
                        case DamageType.ignorePhysical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_ignorePhysical1"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentPhysicAtk);
                            break;
                        case DamageType.magical:
                        case DamageType.ignoreMagical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_magical1"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
                            break;
                        case DamageType.physical:
                            informStrSB.Append(string.Format(Localization.Get("@PercentDamageType_physical1"), "{", valP.Value++, "}"));
                            paramObjs.Add(percent);
                            paramTypes.Add(Srlz_SkillInform.ParamType.percentPhysicAtk);
                            break;
                        default:
                            break;
                    }
                }
                break;
            // Hybrid damage shows both values. The first index pairs with power, tagged as a fixed
            // type, and the second pairs with percent, tagged as a percent type. This is the same
            // order in which they are added.
            case AtkWayType.hybrid:
                switch (damageType)
                {
                    case DamageType.dotMagical:
                        informStrSB.Append(string.Format(Localization.Get("@HybridDamageType_dotMagical"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixMagicAtk);
                        paramObjs.Add(percent);
                        paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
                        break;
                    case DamageType.ignorePhysical:
                        informStrSB.Append(string.Format(Localization.Get("@HybridDamageType_ignorePhysical"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixPhysicAtk);
                        paramObjs.Add(percent);
                        paramTypes.Add(Srlz_SkillInform.ParamType.percentPhysicAtk);
                        break;
                    case DamageType.magical:
                    case DamageType.ignoreMagical:
                        informStrSB.Append(string.Format(Localization.Get("@HybridDamageType_magical"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixMagicAtk);
                        paramObjs.Add(percent);
                        paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
                        break;
                    case DamageType.physical:
                        informStrSB.Append(string.Format(Localization.Get("@HybridDamageType_physical"), "{", valP.Value++, "}", "{", valP.Value++, "}"));
                        paramObjs.Add(power);
                        paramTypes.Add(Srlz_SkillInform.ParamType.fixPhysicAtk);
                        paramObjs.Add(percent);
                        paramTypes.Add(Srlz_SkillInform.ParamType.percentPhysicAtk);
                        break;
                    default:
                        break;
                }
                break;
            case AtkWayType.curHpPercent:
                switch (damageType)
                {
                    case DamageType.dotMagical:
                        List<object> ob;
                        List<Srlz_SkillInform.ParamType> ot;
                        // GetHpPercentVal runs while the arguments are being evaluated, so it
                        // takes its indices before anything is appended. Its fragment fills the
                        // template's first slot, and its returned lists are then copied in order
                        // onto the caller's lists. This keeps the recorded values aligned with the
                        // indices it used.
                        informStrSB.Append(string.Format(Localization.Get("@CurHpPercentDamageType_dotMagical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                        foreach (object o in ob) paramObjs.Add(o);
                        foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                        break;
                    case DamageType.ignorePhysical:
                        informStrSB.Append(string.Format(Localization.Get("@CurHpPercentDamageType_ignorePhysical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                        foreach (object o in ob) paramObjs.Add(o);
                        foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                        break;
                    case DamageType.magical:
                    case DamageType.ignoreMagical:
                        informStrSB.Append(string.Format(Localization.Get("@CurHpPercentDamageType_magical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                        foreach (object o in ob) paramObjs.Add(o);
                        foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                        break;
                    case DamageType.physical:
                        informStrSB.Append(string.Format(Localization.Get("@CurHpPercentDamageType_physical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                        foreach (object o in ob) paramObjs.Add(o);
                        foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                        break;
                    default:
                        break;
                }
                break;
            case AtkWayType.maxHpPercent:
                // A percent of 100 or more with ignoreMagical selects a fixed one-kill wording
                // that records nothing. Every other case goes through GetHpPercentVal, just like
                // curHpPercent.
                if (percent >= 100 && damageType == DamageType.ignoreMagical)
                {
                    informStrSB.Append(Localization.Get("@MaxHpPercentDamageType_oneKill"));
                }
                else
                {
                    switch (damageType)
                    {
                        case DamageType.dotMagical:
                            List<object> ob;
                            List<Srlz_SkillInform.ParamType> ot;
                            informStrSB.Append(string.Format(Localization.Get("@MaxHpPercentDamageType_dotMagical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                            foreach (object o in ob) paramObjs.Add(o);
                            foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                            break;
                        case DamageType.ignorePhysical:
                            informStrSB.Append(string.Format(Localization.Get("@MaxHpPercentDamageType_ignorePhysical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                            foreach (object o in ob) paramObjs.Add(o);
                            foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                            break;
                        case DamageType.magical:
                        case DamageType.ignoreMagical:
                            informStrSB.Append(string.Format(Localization.Get("@MaxHpPercentDamageType_magical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                            foreach (object o in ob) paramObjs.Add(o);
                            foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                            break;
                        case DamageType.physical:
                            informStrSB.Append(string.Format(Localization.Get("@MaxHpPercentDamageType_physical"), GetHpPercentVal(damageType, power, percent, ref valP, out ob, out ot)));
                            foreach (object o in ob) paramObjs.Add(o);
                            foreach (Srlz_SkillInform.ParamType pT in ot) paramTypes.Add(pT);
                            break;
                        default:
                            break;
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Appends the cooldown sentence with one placeholder. The frame count is divided by 60, so 300
    /// frames are recorded as 5 and 45 frames as 0.75. The value is tagged coolTime.
    /// </summary>
    public void Str_Cooltime(int cooltimeFrame, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        informStrSB.Append(string.Format(Localization.Get("@SkillCoolTimeText"), "{", valP.Value++, "}"));
        paramObjs.Add(cooltimeFrame / 60f);
        paramTypes.Add(Srlz_SkillInform.ParamType.coolTime);
    }

    /// <summary>
    /// Same as Str_Cooltime, but the recorded value is tagged timer; for example, 120 frames are
    /// recorded as 2.
    /// </summary>
    public void Str_DurationTime(int timerFrame, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        informStrSB.Append(string.Format(Localization.Get("@SkillDurationTimeText"), "{", valP.Value++, "}"));
        paramObjs.Add(timerFrame / 60f);
        paramTypes.Add(Srlz_SkillInform.ParamType.timer);
    }

    /// <summary>
    /// Copies every element of objsB into the last slots of objsA, overwriting whatever was there.
    /// For example, with lengths 5 and 2, objsB[0] and objsB[1] land in objsA[3] and objsA[4].
    /// objsA must be at least as long as objsB, or the first write index is negative.
    /// </summary>
    void SumB2A(ref object[] objsA, ref object[] objsB)
    {
        int lengthA = objsA.Length;
        int lengthB = objsB.Length;
        for (int i = 0; i < lengthB; i++)
        {
            objsA[lengthA - lengthB + i] = objsB[i];
        }
    }
}
