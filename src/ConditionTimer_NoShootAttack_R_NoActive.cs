/*
 * Runs an area hit on attacks that meet a debuff condition, limited by a cooldown timer. Start
 * subscribes PlaySkill to the attack's additionalIncludeAttack event and, unless an in-game load
 * is running, sets _isCanBuff and a large cooldown count. PlaySkill checks the condition with
 * IsFire, then the timer with CheckTimer, then shows the fire object. In PvP it stops there.
 * Otherwise it scales the power by any plus condition and calls RangeHit, either at once or on a
 * thread-pool worker after _waitHitTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class ConditionTimer_NoShootAttack_R_NoActive : D4_Condition_Cooltime_SkillAttack_R
{
    private bool _isIncludeTarget;

    void Start()
    {
        InitStart();
        if (_attack != null)
        {
            _attack.additionalIncludeAttack += PlaySkill;
        }
        // While an in-game load is running, the preset cooldown state below is left as it is.
        if (GameManager.Instance.isLoadingIngame) return;
        _isCanBuff = true;
        _curCount = 100000;
    }
    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalIncludeAttack -= PlaySkill;
        }
        base.Destroyed(comp, isImmediate);
    }
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        // The condition is checked before CheckTimer, so a target that does not qualify returns
        // before the timer is consulted.
        if (!IsFire(targetCharac)) return;
        if (!CheckTimer()) return;
        if (this == null) return;
        SetFireObj(targetCharac);
        // In PvP the fire object is still shown, but no damage is dealt from here.
        if (_isPvp) return;
        // A matching plus condition raises the power. For example, a plus percent of 0.5 on a
        // qualifying target turns 200 into 300.
        atkPower = GetConditionAtkPower(atkPower, targetCharac);
        // Waits longer than 0.1 seconds are deferred through WaitAndRangeHit. Shorter waits hit
        // immediately on the calling thread.
        if (_waitHitTime > 0.1f && this != null)
        {
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, _isIncludeTarget);
        }
        else
        {
            RangeHit(targetCharac, criVal, atkPower, att, _isIncludeTarget);
        }
    }

    public void Set(int skillId, int coolTime, DamageType damageType, bool isIncludeTarget, AtkWayType atkWayType,
        MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int count, PosType posType, bool isFixAngle, DebufConditionType debufConType, float debufPlusPercent = 0, float waitHitTime = 0f,bool isTargetChild = false)
    {
        BaseSet(skillId, particleName, 5);
        _debufConditionType = debufConType;
        // The plus percent is stored as a fraction, so 50 becomes 0.5.
        _debufPlusPercent = debufPlusPercent * 0.01f;
        _damageType = damageType;
        _isIncludeTarget = isIncludeTarget;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        _range = range;
        // Both values are kept: RangeHit uses the squared radius, and the inform text uses the
        // plain range.
        _rangePow = range * range;
        _maxCount = count;
        _posType = posType;
        _isFixAngle = isFixAngle;
        _isTargetChild = isTargetChild;
        _waitHitTime = waitHitTime;
        // The inform text divides this by 60 to show seconds, so 240 is shown as 4.
        OriginCooltime = new MySecurityInt(coolTime);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();
        informDatas.Add(new InformData(SkillInformType.FireConditionA, "Str_FireConditionA", new object[] { _debufConditionType, _debufPlusPercent * 100f, null, null, null, null })); // 적이 어떤 상태일 때 효과 발동
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }));//효과 4초마다
        // The range is shown multiplied by ten and rounded, so 1.5 is shown as 15.
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }));//대상에게 10명 이하에게
        informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }));// 공격력의 100%의 물리 피해를 입힌다.
        MySecurityInt valP; StringBuilder informStrSB; List<object> paramObjs; List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(informDatas, out valP, out informStrSB, out paramObjs, out paramTypes);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }
}
