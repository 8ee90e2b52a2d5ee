/*
 * Grants the owner a buff whose level grows with the number of its other buffs of one parity
 * class. Every 60 fixed-update ticks it counts the owner's buffs whose integer buff type modulo 2
 * equals _isWithDebuf, skipping the buff this skill placed itself. When the count changes, the old
 * buff is collected and the level becomes _unitValue times the count. The buff is then renewed
 * under a fixed id. Start and Destroyed register and release the skill id with GameManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class ContinueBuf_WithBuf : D0_SkillBase
{
    BuffType _buffType;

    /// <summary>
    /// Either 0 or 1 for comparison with buffType % 2. Set truncates the float it receives.
    /// </summary>
    int _isWithDebuf;
    MySecurityFloat _unitValue;
    MySecurityFloat _buffLevel;



    int _count;
    /// <summary>
    /// Starts at 0, so the first count above zero always differs from it, and _buffLevel is
    /// computed before its first use.
    /// </summary>
    int _prePlusCount;
    



    void Start()
    {
        InitStart();

        GameManager.Instance.ReferenceBuff(_skillId);
    }
    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }
    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }



    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            string buffPName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
            BaseObjPoolManager.DeleteObj(buffPName);
        }
        GameManager.Instance.DestroyedBuff(_skillId);

        base.Destroyed(comp, isImmediate);
    }

    public override void MyFixedUpdate()
    {
        _count++;
        if (_count >= 60)
        {
            // Unlike the counter reset below, this return keeps _count at 60 or more, so the check
            // repeats on every tick until the conditions clear.
            if (TaldaNix.TaldaNixManager.IsNotPlayScene || _charac.IsContain(Character.CharacType.ComposeChart))
                return;

            _count = 0;

            int bufCount = 0;
            Buff markingBuf = null;
            for (int i = 0; i < _charac.Buffs.Count; i++)
            {
                Buff buf = _charac.Buffs[i];

                // The buff whose bufId equals the skill id is this skill's own. It is set aside
                // for removal and kept out of the count so that it cannot feed its own level.
                if (buf.bufId == _skillId)
                {
                    markingBuf = buf;
                    continue;
                }
                else if (((int)buf.buffType % 2) == _isWithDebuf)
                    bufCount++;
            }

            // With no matching buffs there is no renewal and _prePlusCount keeps its old value.
            if (bufCount <= 0)
                return;



            if (bufCount != _prePlusCount)
            {
                if (markingBuf != null)
                    markingBuf.CollectBuff();


                // Example: unit value 5 with 3 matching buffs gives level 15.
                _buffLevel = new MySecurityFloat(_unitValue.Value * bufCount);
            }

            BuffCollectManager.Instance.GiveBuff(_charac, _buffType, 65, _buffLevel, _skillId, -2);



            _prePlusCount = bufCount;
        }
    }




    public void Set(int skillId, BuffType buffType, 
        float isWithDebuf, MySecurityFloat unitValue)
    {
        BaseSet(skillId, null, 5);

        _buffType = buffType;

        _isWithDebuf = (int)isWithDebuf;
        _unitValue = unitValue;
    }




    public override void UpdateSkillInformValue()
    {
        List<InformData> informDataL = new List<InformData>();

        informDataL.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB",
            SkillConditionType.perEffectCount, false, _isWithDebuf));

        informDataL.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            TargetType.me));

        informDataL.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff",
            _buffType, _unitValue.Value, false));




        MySecurityInt val;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDataL, out val, out informStrSB, out paramObjs, out paramTypes);




        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
