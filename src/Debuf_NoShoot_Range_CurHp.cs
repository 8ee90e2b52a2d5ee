/*
 * On each including attack that passes the skill condition, damages and debuffs up to a set number
 * of enemies inside an elliptical area, using its own target selection and damage formula in
 * MyRangeHit. Start and Destroyed subscribe and unsubscribe PlaySkill on additionalIncludeAttack.
 * Destroyed also releases the debuff particle unless the character is a ComposeChart type.
 * MyRangeHit gathers targets into the shared _tempTargets list, then computes each target's damage
 * by attack way, boosts it through the InitHpPercent threshold if set, applies it by damage type
 * and gives the debuff.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Debuf_NoShoot_Range_CurHp : D2_DebufSkillAttack_R
{
    /// <summary>
    /// Stays false until InitHpPercent runs; while it is false, the health-based boost never
    /// applies.
    /// </summary>
    bool _isInitedHpPercent = false;
    float _hpPercent = 0f;
    float _powerUp = 0f;

    private void Start()
    {
        base.InitStart();

        if (_attack != null)
        {
            _attack.additionalIncludeAttack += PlaySkill;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalIncludeAttack -= PlaySkill;
        }

        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            // The debuff type maps to a debuff id and then a buff index, which selects the pooled
            // particle to release.
            string particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(particleName);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
        {
            return;
        }

        // Unity's overloaded equality treats a destroyed component as null, so a removed object
        // deals nothing.
        if (this == null)
        {
            return;
        }

        SetFireObj(targetCharac);

        // In PvP only the fire effect is spawned; MyRangeHit is not reached.
        if (_isPvp)
        {
            return;
        }

        // The hit is applied at once, with the attacked target included.
        MyRangeHit(targetCharac, criVal, atkPower, att, true);
    }

    void MyRangeHit(Character _targetCharac, float criVal, float atkPower, int att, bool _isIncludeTarget = true)
    {
        // Candidates are the enemy list of this character, scanned in list order.
        List<Character> monsters = _charac.enemyDtr.monList;

        // _tempTargets is reused across calls, so it is cleared before gathering.
        _tempTargets.Clear();

        Vector2 targetPos;
        // myFloorFromMe centres the area on this character; every other position type centres it
        // on the target.
        if (_posType == PosType.myFloorFromMe)
        {
            targetPos = _charac.myPos;
        }
        else
        {
            targetPos = _targetCharac.myPos;
        }

        int curCount = 0;
        int maxCount = _maxCount;
        float rangePow = _rangePow;

        // Example: atkPower 200 with FinalAtkPercent 50 gives 100. Only the default attack way
        // uses this value.
        float myAtkPower = atkPower * FinalAtkPercent * 0.01f;

        try
        {
            for (int i = 0; i < monsters.Count; i++)
            {
                if (!_isIncludeTarget)
                {
                    if (monsters[i] == _targetCharac)
                    {
                        continue;
                    }
                }

                Character tempChar = monsters[i];
                Vector2 tempPos = tempChar.myPos;

                Vector2 posDis = tempPos - targetPos;
                // Vertical distance counts double, so the area is an ellipse half as tall as it is
                // wide. Example: range 2 gives rangePow 4. An offset of (1, 0.8) becomes (1, 1.6),
                // and 1 + 2.56 = 3.56 is inside. An offset of (1, 0.9) gives 4.24, which is
                // outside.
                posDis.y *= 2f;

                if (posDis.x * posDis.x + posDis.y * posDis.y < rangePow)
                {
                    _tempTargets.Add(tempChar);

                    curCount++;
                    // Gathering stops once maxCount targets are collected, taken in list order
                    // rather than by nearness.
                    if (curCount >= maxCount)
                    {
                        break;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            // An exception ends gathering but keeps the targets already added, and the damage loop
            // below still runs on them.
            Debug.Log("D2_DSA_R Error = " + e);
        }

        for (int i = 0; i < _tempTargets.Count; i++)
        {
            float totalAtkPower;

            Hp targethp = _tempTargets[i].hp;

            switch (_atkWayType)
            {
                case AtkWayType.curHpPercent:
                    // Bosses use FinalAtkPower as the percent and other targets use
                    // FinalAtkPercent. For example, CurHp 1000 with a percent of 5 gives 50 before
                    // GetAtkPowerWithTargetHp adjusts it.
                    if (targethp.isBoss)
                    {
                        totalAtkPower = GetAtkPowerWithTargetHp(targethp, targethp.CurHp * 0.01f * FinalAtkPower);
                    }
                    else
                    {
                        totalAtkPower = GetAtkPowerWithTargetHp(targethp, targethp.CurHp * 0.01f * FinalAtkPercent);
                    }

                    break;

                case AtkWayType.maxHpPercent:

                    if (targethp.isBoss)
                    {
                        // Same split as the current-health case but based on HP; for example, HP
                        // 2000 at 5 gives 100.
                        totalAtkPower = GetAtkPowerWithTargetHp(targethp, targethp.HP * 0.01f * FinalAtkPower);
                    }
                    else
                    {
                        totalAtkPower = GetAtkPowerWithTargetHp(targethp, targethp.HP * 0.01f * FinalAtkPercent);
                    }

                    break;

                case AtkWayType.defPercent:
                    // Built from the target's total defence times _oriAtkPercent and
                    // FinalAtkPower, with one 0.01 factor.
                    totalAtkPower = GetAtkPowerWithTargetHp(targethp, (targethp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower));
                    break;

                default:
                    // Example: FinalAtkPower 30 plus myAtkPower 100 gives 130, which is passed to
                    // GetAtkPowerWithTargetHp.
                    totalAtkPower = GetAtkPowerWithTargetHp(targethp, FinalAtkPower + myAtkPower);
                    break;
            }

            if (_isInitedHpPercent)
            {
                // The target must be strictly above the threshold. _powerUp is a plain multiplier,
                // so 1.5 turns 130 into 195.
                if (targethp.curHpPercent > _hpPercent)
                {
                    totalAtkPower *= _powerUp;
                }
            }

            // ignoreMagical and ignorePhysical pass the extra true and false flags; any type not
            // listed takes the default GetDamage call with criVal.
            switch (_damageType)
            {
                case DamageType.magical:
                    targethp.GetMagicalDamage(_charac, totalAtkPower, att);
                    break;

                case DamageType.ignoreMagical:
                    targethp.GetMagicalDamage(_charac, totalAtkPower, att, true, false);
                    break;

                case DamageType.ignorePhysical:
                    targethp.GetDamage(_charac, totalAtkPower, att, criVal, true, false);
                    break;

                default:
                    targethp.GetDamage(_charac, totalAtkPower, att, criVal);
                    break;
            }

            if (!_isPvp)
            {
                // Each target receives the debuff right after its own damage, using the frame
                // timer and level from Set.
                Singleton<BuffCollectManager>.Instance.GiveDeBuff(_tempTargets[i], _charac, _debuffType, _timerFrame, FinalDebufLevel, _skillId, anj);
            }
        }
    }

    /// <summary>
    /// Values are stored as given, with no 0.01 scaling, so hpPercent must match curHpPercent's
    /// scale and powerUpPercent acts as a direct multiplier.
    /// </summary>
    public void InitHpPercent(float hpPercent, float powerUpPercent)
    {
        _isInitedHpPercent = true;
        _hpPercent = hpPercent;
        _powerUp = powerUpPercent;
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent,
                    string particleName, float range, int count, PosType posType, bool isFixAngle, int timerFrame, MySecurityFloat debuffLevel, bool isTargetChild = false)
    {
        BaseSet(skillId, particleName, (int)SkillType.CondAttack);

        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;
        OriginPercent = percent;

        _range = range;
        // Cached square of the range, so range 3 gives 9, which MyRangeHit compares with squared
        // offsets.
        _rangePow = range * range;
        _maxCount = count;
        _isTargetChild = isTargetChild;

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
