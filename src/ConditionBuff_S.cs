/*
 * Gives the owning character a timed buff whenever its attack component reports an extra attack
 * that passes the skill's fire condition. Start subscribes PlaySkill to the attack's
 * additionalIncludeAttack event, and Destroyed unsubscribes it. Each call to PlaySkill pops a
 * pooled particle onto the owner, takes a fresh id from the shared PlayManager counter and grants
 * the buff through BuffCollectManager. Set has to supply the buff type, level, condition,
 * particle, position and timer before the skill fires. UpdateSkillInformValue turns those values
 * into the skill's description.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public sealed class ConditionBuff_S : D2_BufSkillAttack_S
{
    /// <summary>
    /// Keeps only the id from the latest PlaySkill call, because each call overwrites it; Destroyed
    /// removes the buff carrying this id.
    /// </summary>
    int _buffPId;


    void Start()
    {
        base.InitStart();

        if (_attack != null)
        {
            _attack.additionalIncludeAttack += PlaySkill;
        }
    }


    /// <summary>
    /// The unsubscribe runs first so that a late attack cannot start a new buff during teardown.
    /// For the ComposeChart character type the pooled particle and the buff are left untouched.
    /// </summary>
    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalIncludeAttack -= PlaySkill;
        }

        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            string buffPName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];

            BaseObjPoolManager.DeleteObj(buffPName);
            _charac.DirectDelBuff(_buffPId);
        }
        base.Destroyed(comp, isImmediate);
    }




    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
            return;

        // Unity's overloaded equality makes this true once the component has been destroyed, and
        // the skill then stops before it touches the pool or the buff manager.
        if (this == null)
            return;

        // If Pop returns null, no particle is placed, but the buff below is still granted.
        var objBase = BaseObjPoolManager.Pop(s_MyName, _charac);
        if (objBase != null)
        {
            Vector3 posV3;
            // Particle height: myFloor gives 0, myMiddle gives half the height (height 2 gives 1),
            // anything else gives the full height.
            if (_posType == PosType.myFloor)
                posV3 = Vector3.zero;
            else if (_posType == PosType.myMiddle)
                posV3 = Vector3.up * (_charac.height * 0.5f);
            else
                posV3 = Vector3.up * _charac.height;

            p_CharacControlManager.Instance.SetParent(objBase.tf, _charac, _tf, Vector3.one, posV3);
        }

        // The post-increment hands this grant the counter's current value and advances the shared
        // counter, so the next grant from any skill gets a different id.
        _buffPId = PlayManager.Instance.bufPIdPointer++;
        BuffCollectManager.Instance.GiveBuff(_charac, _buffType, _timerFrame, _buffLevel, _skillId, _buffPId);
    }




    /// <summary>
    /// The percent goes into OriginPercent, and UpdateSkillInformValue later reads it back as
    /// FinalPercent.
    /// </summary>
    public void Set(int skillId, BuffType buffType, MySecurityFloat buffLevel, SkillConditionType skillConditionType, MySecurityFloat percent, string particleName, PosType posType, int timerFrame)
    {
        BaseSet(skillId, particleName, 5);

        _skillConditionType = skillConditionType;
        _buffType = buffType;
        _buffLevel = buffLevel;
        OriginPercent = percent;
        _posType = posType;
        _timerFrame = timerFrame;
    }




    

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDataL = new List<InformData>();

        informDataL.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB",
            _skillConditionType, false, FinalPercent.Value));

        informDataL.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            TargetType.me));

        informDataL.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff",
            _buffType, _buffLevel.Value, false));




        MySecurityInt val;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDataL, out val, out informStrSB, out paramObjs, out paramTypes);



        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
