/*
 * Cooldown skill that puts its own character to sleep. When _isCanBuff is set, MyFixedUpdate
 * spends it and starts a countdown of _timerFrame fixed updates. LetsSleep shows the sleep effect,
 * halts movement, removes the run speed and lowers the attack rate. WakeUp undoes those changes
 * when the countdown reaches zero. If the skill fires while the character is already asleep, only
 * the countdown restarts, so the penalties are never stacked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class Sleep : D0_CooltimeSkillBase
{
    private int _timerFrame;
    private int _curTimerFrame;
    private float _preRunSpeed;
    private ObjBase _fireOb;

    private bool _isGenToTarget;
    private bool _isIgnoreDef;
    void Start()
    {
        base.InitStart();

        // During in-game loading, a sleep in progress is shown again once loading completes.
        // Otherwise the skill starts without a charge and with its count at zero.
        if (GameManager.Instance.isLoadingIngame)
            PlayManager.Instance.loadCompAction += LoadComplete;
        else
        {
            _isCanBuff = false;
            _curCount = 0;
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_fireOb != null)
            Destroy(_fireOb.go);
        base.Destroyed(comp, isImmediate);
    }

    private void LoadComplete()
    {
        if (_curTimerFrame <= 0)
            return;

        ShowZzzEffect();
        _charac.myAnimation.PlaySkillMotion(true);
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        if (_curTimerFrame > 0)
        {
            // The countdown runs before the charge check. So a charge arriving in the same update
            // that woke the character puts it straight back to sleep.
            _curTimerFrame--;
            if (_curTimerFrame == 0)
            {
                WakeUp();
            }
        }

        if (_isCanBuff)
        {
            _isCanBuff = false;
            _curCount = 0;
            // isAsleep must be read before the countdown is reset; otherwise a re-trigger would
            // apply the speed and attack penalties a second time.
            bool isAsleep = _curTimerFrame > 0;
            _curTimerFrame = _timerFrame;
            if (!isAsleep)
                LetsSleep();
        }
    }

    private void ShowZzzEffect()
    {
        _fireOb = BaseObjPoolManager.Pop(s_MyName, _charac);
        if (_fireOb != null)
        {
            // The effect is placed 3 units sideways at the character's height.
            Vector3 ah = new Vector3(3f, _charac.height, 0f);
            EmptySingleton<p_CharacControlManager>.Instance.SetParent(_fireOb.tf, _charac, _tf, Vector3.one, ah);
        }
    }

    private void LetsSleep()
    {
        ShowZzzEffect();

        // A running character is stopped by setting its target position to where it already
        // stands.
        if (_charac.run.IsRunning)
            _charac.run.TargetPos = _charac.myPos;

        // The whole base run speed is saved and subtracted, leaving it at zero. WakeUp adds the
        // saved value back, and the 1000 taken from the attack rate is returned the same way.
        _preRunSpeed = _charac.run.OriRunSpeed;
        _charac.run.OriRunSpeed -= _preRunSpeed;

        _charac.attack.BonusAttackRatePercent = new MySecurityFloat(_charac.attack.BonusAttackRatePercent.Value - 1000);

        _charac.myAnimation.PlaySkillMotion(true);
    }

    private void WakeUp()
    {
        if (_fireOb != null)
        {
            // The effect goes back to the pool here. Destroyed handles the case where it is still
            // out when the component goes away.
            BaseObjPoolManager.HidePush(s_MyName, _fireOb);
            _fireOb = null;
        }

        _charac.run.OriRunSpeed += _preRunSpeed;
        _charac.attack.BonusAttackRatePercent = new MySecurityFloat(_charac.attack.BonusAttackRatePercent.Value + 1000);

        _charac.myAnimation.StopSkillMotion();
    }

    public void Set(int skillId, int coolTime, int timerFrame, string particleName)
    {
        BaseSet(skillId, particleName, 9999);
        _timerFrame = timerFrame;

        _isFixCondition = true;
        OriginCooltime = new MySecurityInt(coolTime);
    }


    public void Str_Inform(string timeSec, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        informStrSB.Append(string.Format(Localization.Get("@CS_Sleep"), timeSec));
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> inform = new List<InformData>();

        // The cooltime is kept in frames and divided by 60 for seconds.
        inform.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }));

        // _timerFrame / 60 gives seconds with one decimal, for example 300 frames becomes "5.0".
        // The entry names Str_Inform on this instance, which formats that string into the
        // localized text.
        inform.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[] { (_timerFrame/ 60f).ToString("0.0"), null, null, null, null }, GetType(), this));

        MySecurityInt pd;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(inform, out pd, out informStrSB, out paramObjs, out paramTypes, 0, true);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }
}
