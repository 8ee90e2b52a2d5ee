/*
 * Channels a pooled damage-dealing object for a fixed number of frames when an attack fires while
 * the skill is ready. PlaySkill is hooked to additionalIncludeAttack. It pops the object through
 * SetFireOb, sets the character's run speed to 0 and plays the skill motion. It also starts the
 * _curTimerFrame countdown and can widen attack range. MyFixedUpdate undoes each of these when the
 * countdown reaches 0 and returns the object to the pool. _isShooting blocks a new trigger while a
 * channel runs, and LoadComplete re-creates the object after a load if frames are left.
 */
using System.Text;
using UnityEngine;

public sealed class TimerFireContinueObj : D1_CooltimeSkillAttackBase
{
    private const string s_DotDealObject = "DotDealObject";

    private int _timerFrame;
    /// <summary>
    /// Frames left in the current channel. It rests at -1 when idle, because MyFixedUpdate moves 0
    /// to -1 once and then stops decrementing.
    /// </summary>
    private int _curTimerFrame;
    /// <summary>
    /// Run speed saved when channelling starts and added back when it ends.
    /// </summary>
    private float _preRunSpeed;
    /// <summary>
    /// Attack power from the last PlaySkill, which SetFireOb also uses after a load.
    /// </summary>
    private float _atkPower;
    private ObjBase _fireOb;
    private string _objInformName;
    private bool _isGenToTarget;
    private bool _isIgnoreDef;
    private bool _isIgnoreStone;//적이 스탠드스톤이면 스킬발동 안함
    private bool _isShooting;
    private MySecurityFloat _addRange;

    private void Start()
    {
        InitStart();

        if (_attack != null)
        {
            _attack.additionalIncludeAttack += PlaySkill;
        }

        if (GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.loadCompAction += LoadComplete;
        }
        else
        {
            _isCanBuff = true;
            _curCount = 100000;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalIncludeAttack -= PlaySkill;
        }

        if(_fireOb != null)
        {
            // A fire object still out when the component goes away is destroyed outright instead
            // of being returned to the pool.
            Destroy(_fireOb.go);
        }

        base.Destroyed(comp, isImmediate);
    }

    private void LoadComplete()
    {
        if (_curTimerFrame <= 0)
            return;

        // Prepares pool objects for this particle name before SetFireOb pops one.
        BaseObjPoolManager.PreMakeObj("Play/Particles/SkillParticles/Prefabs/", s_MyName, _charac, 9999);
        SetFireOb();
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        if (_curTimerFrame >= 0)
            _curTimerFrame--;
        else
            return;

        // Reached only on the step that lands on 0, for example 180 steps after PlaySkill with
        // _timerFrame 180.
        if(_curTimerFrame == 0)
        {
            _isShooting = false;

            // Adding the saved speed back restores the value PlaySkill set to 0, for example 1.5 →
            // 0 → 1.5.
            _charac.run.OriRunSpeed += _preRunSpeed;
            _charac.myAnimation.StopSkillMotion();

            if(_fireOb != null)
            {
                BaseObjPoolManager.HidePush(s_MyName, _fireOb);
                _fireOb = null;
            }

            if (_addRange != null)
                _charac.attack.BonusAttackRangePercent -= _addRange.Value;
        }
    }

    private bool SetFireOb()
    {
        _fireOb = BaseObjPoolManager.Pop(s_MyName, _charac);
        if (_fireOb == null)
            return false;

        // The damage value passed to DotDealObject is FinalAtkPower plus a quarter of the percent
        // share of the attack. With FinalAtkPower 0, attack 400 and FinalAtkPercent 50, it is 400
        // × 50 × 0.01 × 0.25 = 50.
        _fireOb.GetComp<DotDealObject>(s_DotDealObject).Set(_charac, FinalAtkPower + _atkPower * FinalAtkPercent * 0.01f * 0.25f, _charac.AttributeType, true, _isIgnoreDef);

        if (_isGenToTarget)
        {
            // Without a current target, the object is placed at the first point of the first
            // monster path.
            if (_charac.attack.Target != null)
                _fireOb.pos = _charac.attack.Target.myPos;
            else
                _fireOb.pos = StageManager.Instance.monPath[0][0];
        }
        else
        {
            EmptySingleton<p_CharacControlManager>.Instance.SetParent(_fireOb.tf, _charac, _charac.myShape, Vector3.one, _charac.attack.AtkParticleLocalPos);
        }

        _isShooting = true;

        return true;
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (this == null || !_isCanBuff || _isShooting || (_isIgnoreStone && targetCharac.IsContain(Character.CharacType.Stone)))
            return;

        // The ready state and _curCount are spent before the pop. They stay spent even if
        // SetFireOb fails and the method returns early.
        _isCanBuff = false;
        _curCount = 0;
        _attack.IsFiredSkillObj = true;

        _atkPower = atkPower;

        if (!SetFireOb())
            return;

        _preRunSpeed = _charac.run.OriRunSpeed;
        // Subtracting the saved value sets the run speed to 0 for the whole channel.
        _charac.run.OriRunSpeed -= _preRunSpeed;
        _charac.myAnimation.PlaySkillMotion(true);

        _curTimerFrame = _timerFrame;

        // _addRange is optional: Set leaves it null unless one is given. MyFixedUpdate removes the
        // same amount when the channel ends.
        if (_addRange != null)
            _charac.attack.BonusAttackRangePercent += _addRange.Value;

    }
    #region Set
    public void Set(int skillId, int coolTime, int timerFrame, MySecurityFloat atkPower, MySecurityFloat atkPercent, bool isGenToTarget,
                    bool isIgnoreDef, bool isIgnoreStone, string particleName, string objInformName, MySecurityFloat addRange = null)
    {
        BaseSet(skillId, particleName, 9999);

        _atkWayType = AtkWayType.fix;

        _timerFrame = timerFrame;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginCooltime = new MySecurityInt(coolTime);
        _isGenToTarget = isGenToTarget;
        _isIgnoreDef = isIgnoreDef;
        _isIgnoreStone = isIgnoreStone;

        _objInformName = objInformName;

        _addRange = addRange;
    }
    #endregion

    #region Str_Inform
    public void Str_Inform(float atkPower, float atkPercent, ref MySecurityInt valP, ref StringBuilder informStrSB, ref System.Collections.Generic.List<object> paramObjs, ref System.Collections.Generic.List<Srlz_SkillInform.ParamType> paramTypes)
    {
        // Values above 1 are shown as a fixed amount, and values of 9999999999 or more as the bare
        // text. Values of 1 or less are shown as a percentage of attack power, such as the
        // localized label followed by 150%.
        if (atkPower > 1.0f)
        {
            if (atkPower < 9999999999.0f)
            {
                informStrSB.Append(string.Format(_objInformName, "{", valP.Value++, "}"));

                paramObjs.Add(string.Format("{0:0}", atkPower));
                paramTypes.Add(Srlz_SkillInform.ParamType.fixMagicAtk);
            }
            else
            {
                informStrSB.Append(_objInformName);
            }
        }
        else
        {
            informStrSB.Append(string.Format(_objInformName, "{", valP.Value++, "}"));

            paramObjs.Add(string.Format(Localization.Get("@AttackPower") + " {0:0}%", atkPercent));
            paramTypes.Add(Srlz_SkillInform.ParamType.percentMagicAtk);
        }
    }
    #endregion

    #region UpdateSkillInformValue
    public override void UpdateSkillInformValue()
    {
        // No text is built when Set received no objInformName.
        if (_objInformName == null)
            return;

        System.Collections.Generic.List<InformData> informDatas = new System.Collections.Generic.List<InformData>();
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60.0f));
        // The six-element array lines up with Str_Inform's six parameters.
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[] { FinalAtkPower, FinalAtkPercent, null, null, null, null }, GetType(), this));

        MySecurityInt default0 = default(MySecurityInt);
        StringBuilder informStrSb;
        System.Collections.Generic.List<object> informParamObjs;
        System.Collections.Generic.List<Srlz_SkillInform.ParamType> informParamTypes;
        PlayManager.Instance.GetSkillInformStr(informDatas, out default0, out informStrSb, out informParamObjs, out informParamTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSb.ToString(), informParamObjs.ToArray(), informParamTypes.ToArray());
    }
    #endregion
}
