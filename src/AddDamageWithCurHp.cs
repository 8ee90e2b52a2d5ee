/*
 * Scales outgoing damage by a fixed fraction when the damaged target's current health is on the
 * configured side of a threshold. Set turns the integer percents into fractions and picks which
 * side counts. OnEnable hooks CheckAndAddDamage into the Attack component's addDamage chain, which
 * passes damage by reference, and OnDisable unhooks it. UpdateSkillInformValue builds the skill
 * description, and Str_Inform supplies the bonus placeholder for it.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class AddDamageWithCurHp : D0_SkillBase
{
    float _hpPercent;
    float _damageUpPercent;
    /// <summary>
    /// True only for SkillConditionType.upperHpPercent; every other condition type makes the bonus
    /// apply at or below the threshold.
    /// </summary>
    bool _isUp = false;

    private void Start()
    {
        InitStart();
    }

    void OnEnable()
    {
        GetComponent<Attack>().addDamage += CheckAndAddDamage;
    }

    void OnDisable()
    {
        // GetComponent returns null when no Attack is attached, so the unsubscribe is skipped in
        // that case.
        if (GetComponent<Attack>() != null)
        {
            GetComponent<Attack>().addDamage -= CheckAndAddDamage;
        }
    }

    /// <summary>
    /// Both comparisons include the threshold itself. Example: with _hpPercent 0.5,
    /// _damageUpPercent 0.2 and _isUp true, a target at 0.5 passes and damage 100 becomes 120. With
    /// _isUp false, a target at 0.6 is left untouched.
    /// </summary>
    public void CheckAndAddDamage(Hp hp, ref float damage)
    {
        if (_isUp)
        {
            if (hp.curHpPercent >= _hpPercent)
            {
                damage = (damage + (damage * _damageUpPercent));
            }
        }
        else
        {
            if (hp.curHpPercent <= _hpPercent)
            {
                damage = (damage + (damage * _damageUpPercent));
            }
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, int hpPercent, int damageUpPercent)
    {
        BaseSet(skillId, null, (int)SkillType.CondAttack);

        _skillConditionType = skillConditionType;

        if (skillConditionType == SkillConditionType.upperHpPercent)
        {
            _isUp = true;
        }
        else
        {
            _isUp = false;
        }

        // Integer percents become fractions, so 50 gives 0.5 and 20 gives 0.2; curHpPercent is
        // compared on that same 0 to 1 scale.
        _hpPercent = hpPercent * 0.01f;
        _damageUpPercent = damageUpPercent * 0.01f;
    }

    public void Str_Inform(float upPercentAmount, ref MySecurityInt valP, ref System.Text.StringBuilder informStrSB,
                                                ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        // The format receives "{", the current placeholder index and "}" as separate arguments.
        // The post-increment moves valP on so the next appended piece uses the next index, and the
        // value added to paramObjs lines up with that index.
        informStrSB.Append(string.Format(Localization.Get("@CS_AddDamageWithCurHp"), "{", valP.Value++, "}"));
        paramObjs.Add(upPercentAmount);
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
    }

    public override void UpdateSkillInformValue()
    {
        // The stored fractions are multiplied back by 100 so the description shows the same
        // percents that were given to Set.
        List<InformData> informDatas = new List<InformData>();

        // 발동 조건
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, _hpPercent * 100, null, null, null, null }));

        // 정보
        informDatas.Add(new InformData(SkillInformType.InformB, "Str_Inform", new object[] { _damageUpPercent * 100, null, null, null, null }, this.GetType(), this));

        PlayManager.Instance.GetSkillInformStr(informDatas,
                                               out MySecurityInt valP,
                                               out System.Text.StringBuilder informStrSB,
                                               out List<object> paramObjs,
                                               out List<Srlz_SkillInform.ParamType> paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
