/*
 * Makes the character's attacks also run RangeHit for a set number of frames each time the skill
 * fires. PlaySkill is hooked to additionalIncludeAttack. It spends the ready state, starts a
 * countdown from _continueTimeFrame and subscribes RangeHit. MyFixedUpdate counts the frames down
 * and unsubscribes RangeHit when the count reaches 0. After a load, LoadComplete re-subscribes
 * RangeHit if the countdown is still positive. Set must run first to supply the timing, range,
 * count and debuff values.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class TimerDebufAtk : D3_Cooltime_DebufSkillAttack_R
{
    private const string s_ShootObj = "ShootObj";

    /// <summary>
    /// Frames left in the active state. The value keeps decreasing below 0 afterwards, so only the
    /// step that lands exactly on 0 ends the state.
    /// </summary>
    private int _superstatRestFrame;
    private int _continueTimeFrame;
    private bool _isSuper;

    private void Start()
    {
        InitStart();

        if (_attack != null)
        {
            _attack.additionalIncludeAttack += PlaySkill;
        }

        if (GameManager.Instance.isLoadingIngame)
        {
            // When loading, readiness and the buff id are not set here. The RangeHit subscription
            // is restored in LoadComplete instead.
            PlayManager.Instance.loadCompAction += LoadComplete;
        }
        else
        {
            _isCanBuff = true;
            _curCount = 100000;

            // Each fresh start takes the next id from PlayManager's shared counter.
            _buffPId = PlayManager.Instance.bufPIdPointer++;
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
            // The particle key is found by turning the debuff type into a debuff id, and that id
            // into a buff index.
            string gobjKey = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(gobjKey);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        // With _continueTimeFrame 300, RangeHit stays subscribed for 300 fixed steps after
        // PlaySkill.
        _superstatRestFrame--;
        if (_superstatRestFrame == 0)
        {
            _isSuper = false;
            _attack.additionalIncludeAttack -= RangeHit;
        }
    }

    private void LoadComplete()
    {
        // A countdown of 0 or less means the active state had already ended, so nothing is
        // re-subscribed.
        if (_superstatRestFrame <= 0)
            return;

        _attack.additionalIncludeAttack += RangeHit;
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!_isCanBuff)
            return;

        if (this == null)
            return;

        _isCanBuff = false;
        _curCount = 0;

        _isSuper = true;
        // Firing again while the state is active restarts the countdown at the full duration
        // rather than adding to it.
        _superstatRestFrame = _continueTimeFrame;

        // Any earlier RangeHit subscription is removed first, so the timer only needs to remove it
        // once.
        _attack.additionalIncludeAttack -= RangeHit;
        _attack.additionalIncludeAttack += RangeHit;

        ObjBase obj = BaseObjPoolManager.Pop(s_MyName, _charac);
        if (obj != null)
        {
            // The particle sits one character height above the origin of _tf, which it is parented
            // to.
            Vector3 pos = Vector3.up * _charac.height;
            EmptySingleton<p_CharacControlManager>.Instance.SetParent(obj.tf, _charac, _tf, Vector3.one, pos);
        }
    }
    #region Set
    public void Set(int skillId, int continueTimeFrame, int coolTimeFrame, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType,
                    MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, 
                    string fireParticleName,
                    float range, int count, int timerFrame,
                    MySecurityFloat debuffLevel)
    {
        BaseSet(skillId, fireParticleName, 5);

        _skillConditionType = skillConditionType;
        _continueTimeFrame = continueTimeFrame;
        OriginCooltime = new MySecurityInt(coolTimeFrame);
        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;

        // _range is kept as given for the displayed range below, and its square goes into
        // _rangePow.
        _range = range;

        _rangePow = range * range;

        _maxCount = count;

        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginDebufLevel = debuffLevel.Value;
        _timerFrame = timerFrame;
    }

    #endregion

    #region Inform_DurationTime
    public void Inform_DurationTime(int timerFrame, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        informStrSB.Append(string.Format(Localization.Get("@SkillDurationTimeText"), "{", valP.Value++, "}"));

        // Frames become seconds for display, so 180 frames shows as 3.
        paramObjs.Add(timerFrame / 60.0f);
        paramTypes.Add(Srlz_SkillInform.ParamType.timer);
    }
    #endregion

    #region UpdateSkillInformValue
    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60.0f));
        // The five-element array lines up with Inform_DurationTime's five parameters, with
        // _continueTimeFrame as its frame count.
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Inform_DurationTime", new object[] { _continueTimeFrame, null, null, null, null }, GetType(), this));
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", _skillConditionType, false, FinalPercent.Value));
        // The range is shown times 10 and rounded, so 1.3 shows as 13, together with _maxCount.
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.targetTeam, Mathf.RoundToInt(_range * 10.0f), new int[] { _maxCount }));
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", _debuffType, _timerFrame, FinalDebufLevel, true));
        informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent));
        

        MySecurityInt default0 = default(MySecurityInt);
        StringBuilder informStrSb;
        System.Collections.Generic.List<object> informParamObjs;
        System.Collections.Generic.List<Srlz_SkillInform.ParamType> informParamTypes;
        PlayManager.Instance.GetSkillInformStr(informDatas, out default0, out informStrSb, out informParamObjs, out informParamTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSb.ToString(), informParamObjs.ToArray(), informParamTypes.ToArray());
    }
    #endregion
}
