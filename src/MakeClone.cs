/*
 * Spawns a copy of the owner when it attacks and the skill is ready. PlaySkill, subscribed to the
 * Attack's additionalIncludeAttack, uses up readiness and defers Make to the main thread. Make
 * asks PlayManager for a clone with the owner's id and position, lasting _timerFrame.
 */
using System.Collections.Generic;

using System.Text;

using UnityEngine;



public sealed class MakeClone : D0_CooltimeSkillBase
{
    /// <summary>
    /// Clone lifetime passed to PopCloneCharacter; the skill text also shows it in seconds.
    /// </summary>
    int _timerFrame;

    void Start()
    {
        InitStart();

        gameObject.GetComponent<Attack>().additionalIncludeAttack += PlaySkill;
        
        // During in-game loading, readiness is left as it is; otherwise _isCanBuff is set so the
        // first attack can fire.
        if (GameManager.Instance.isLoadingIngame)
        {
            return;
        }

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

    public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!_isCanBuff)
        {
            return;
        }

        // In PvP, or once the component is destroyed, readiness is still used up but no clone is
        // made.
        if (this == null || _isPvp)
        {
            _curCount = 0;
            _isCanBuff = false;
            return;
        }

        // playmanager 에 있는 ccallToMainThread 를 이용해서 한 프레임 쉬고 가는 느낌으로다가.
        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(Make);

        _curCount = 0;
        _isCanBuff = false;
    }

    void Make()
    {
        PlayManager.Instance.PopCloneCharacter(_charac.id, _charac.myPos, _timerFrame);
    }

    public void Set(int skillId, int coolTime, int timerFrame)
    {
        BaseSet(skillId, null);

        _timerFrame = timerFrame;

        OriginCooltime = new MySecurityInt(coolTime);
    }

    public void Str_Inform(int timerFrame, ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        // Inserts a placeholder built from the current valP, then advances valP. The frame count
        // divided by 60 fills the slot, so 300 gives 5, flagged as a timer value.
        informStrSB.Append(string.Format(Localization.Get("@CS_MakeClone"), "{", valP.Value++, "}"));
        paramObjs.Add(timerFrame / 60f);
        paramTypes.Add(Srlz_SkillInform.ParamType.timer);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> list = new List<InformData>();

        list.Add(new InformData(
            SkillInformType.FireConditionB,
            "Str_FireConditionB",
            new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f }));

        list.Add(new InformData(
            SkillInformType.InformA,
            "Str_Inform",
            new object[] { _timerFrame},
            this.GetType(),
            this));

        MySecurityInt valP;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(list, out valP, out informStrSB, out paramObjs, out paramTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
