/*
 * On each kill by the owner, plays a particle and grants a timed buff whose strength compounds
 * with every kill made while the previous buff is still active, up to a maximum number of stacks.
 * KillMon works out the new bonus and defers GiveBuf to the main thread. _isCanEnter blocks
 * further kills until that deferred call has granted the buff. Start subscribes KillMon to
 * additionalKill, Destroyed unsubscribes it, and Set must supply the configuration before kills
 * arrive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public sealed class GetTimerBufWhenKill : D0_SkillBase
{
    PosType _posType;
    BuffType _buffType;
    int _pointer;
    /// <summary>
    /// Gate that KillMon closes and GiveBuf reopens, so kills that arrive before the deferred grant
    /// are ignored.
    /// </summary>
    bool _isCanEnter;
    /// <summary>
    /// Current stack count. It restarts at zero whenever the owner no longer carries this skill's
    /// buff.
    /// </summary>
    int _overlapCount;
    int _maxOverlapCount;
    int _continueFrame;
    float _risePercent;
    /// <summary>
    /// The current bonus as a percent of the base stat, carried from one kill to the next.
    /// </summary>
    float _amount;

    void Start()
    {
        InitStart();
        GameManager.Instance.ReferenceBuff(_skillId);
        _charac.additionalKill += KillMon;
        _isCanEnter = true;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        _charac.additionalKill -= KillMon;
        if (!_charac.IsContain(global::Character.CharacType.ComposeChart))
        {
            var particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
            BaseObjPoolManager.DeleteObj(particleName);
        }
        GameManager.Instance.DestroyedBuff(_skillId);
        base.Destroyed(comp, isImmediate);
    }

    void KillMon(int monId)
    {
        if (!_isCanEnter)
            return;
        _isCanEnter = false;
        var sun = BaseObjPoolManager.Pop(s_MyName, _charac);
        if (sun != null)
        {
            var parentPos = _posType == PosType.myFloor ? Vector3.zero
                : (_posType == PosType.myMiddle ? Vector3.up * _charac.height * 0.5f : Vector3.up * _charac.height);
            EmptySingleton<p_CharacControlManager>.Instance.SetParent(sun.tf, _charac, _tf, UnityEngine.Vector3.one, parentPos);
        }
        // At maximum stacks the old buff is not collected and _amount is not recomputed, so
        // GiveBuf hands out the same amount again.
        var isEqualMax = _overlapCount >= _maxOverlapCount ? true : false;
        var isContain = false;
        for (int bufIdx = 0, length = _charac.Buffs.Count; bufIdx < length; ++bufIdx)
        {
            var nBuf = _charac.Buffs[bufIdx];
            if (nBuf.bufId == _skillId)
            {
                // The old buff is collected first so the recomputed amount replaces it instead of
                // stacking on top of it.
                if (!isEqualMax)
                    Singleton<BuffCollectManager>.Instance.CollectBuff(nBuf, false);
                isContain = true;
                break;
            }
        }
        // With no active buff, stacking starts over from the first step.
        if (!isContain)
        {
            isEqualMax = false;
            _overlapCount = 0;
            _amount = 0f;
        }
        ++_overlapCount;
        if (_overlapCount > _maxOverlapCount)
            _overlapCount = _maxOverlapCount;
        if (!isEqualMax)
        {
            switch (_buffType)
            {
                case BuffType.percentAtkPower:
                    {
                        // The previous bonus share is subtracted so compounding starts from the
                        // stat without this skill's own contribution. With AttackPower 100, no
                        // other bonus, _amount 0, a rise of 0.1 and 2 stacks: 100 becomes 110,
                        // then 121, and minus 100 leaves 21, which gives 21 percent.
                        float curVal = _attack.AttackPower.Value + _attack.BonusAttackPower - _amount * _attack.AttackPower.Value * 0.01f;
                        _amount = curVal;
                        for (int i = 0; i < _overlapCount; ++i)
                            _amount = _amount + _amount * _risePercent;
                        _amount -= curVal;
                        _amount = _amount / _attack.AttackPower.Value * 100f;
                        break;
                    }
                default:
                    {
                        // Critical chance compounds the same way from base plus bonus, and the
                        // result is expressed as a percent of the base critical value.
                        float curVal = _attack.CriticalPercent.Value + _attack.BonusCriticalPercent.Value;
                        _amount = curVal;
                        for (int i = 0; i < _overlapCount; ++i)
                            _amount = _amount + _amount * _risePercent;
                        _amount -= curVal;
                        _amount = _amount / _attack.CriticalPercent.Value * 100f;
                        break;
                    }
            }
        }

        // The grant is queued for the main thread, and the gate stays closed until it runs.
        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(GiveBuf);
    }

    void GiveBuf()
    {
        Singleton<BuffCollectManager>.Instance.GiveBuff(_charac, _buffType, _continueFrame, new MySecurityFloat(_amount), _skillId, -2);
        _isCanEnter = true;
    }

    public void Set(int skillId, BuffType buffType, int continueFrame, int risePercent, int overlapCount, PosType posType, string particleName)
    {
        base.BaseSet(skillId, particleName);
        _buffType = buffType;
        _continueFrame = continueFrame;
        _maxOverlapCount = overlapCount;
        // The rise is stored as a fraction, so 10 becomes 0.1, and the info text multiplies it
        // back by 100.
        _risePercent = risePercent * 0.01f;
        _posType = posType;
    }

    public override void UpdateSkillInformValue()
    {
        var format = new StringBuilder();
        var valP = new MySecurityInt(0);
        var paramObjs = new List<object>();
        var paramTypes = new List<Srlz_SkillInform.ParamType>();
        paramObjs.Add(_continueFrame / 60f);
        paramTypes.Add(Srlz_SkillInform.ParamType.timer);
        paramObjs.Add(BuffManager.GetName(_buffType));
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
        // Placeholders 0 and 1 hold the duration and the buff name, GetPostStr adds its own
        // placeholders after them, and the last placeholder holds the maximum stack count appended
        // below.
        format.Append(string.Format(Localization.Get("@CSAB_GetTimerBufWhenKill"),
            "{", valP.Value++, "}", "{", valP.Value++, "}", BuffManager.GetPostStr(_buffType, _risePercent * 100f, ref valP, ref paramObjs, ref paramTypes), "{", valP.Value++, "}"));

        paramObjs.Add(_maxOverlapCount);
        paramTypes.Add(Srlz_SkillInform.ParamType.none);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId),
                format.ToString(),
                paramObjs.ToArray(),
                paramTypes.ToArray(),
                0);
    }
}
