/*
 * Keeps a debuff on every enemy inside an elliptical range around the owner, checking once every
 * 15 fixed-update ticks. It also adds a handler to the owner's addDamage chain that raises damage
 * depending on the target's current HP percentage. OnEnable adds that handler and OnDisable
 * removes it, so the bonus is active only while the component is enabled. Dot damage from the
 * periodic scan passes through the addDamage chain as well. Set chooses the above-threshold or
 * below-threshold mode from the skill condition type, and UpdateSkillInformValue joins two
 * description blocks into one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class ContDebufRPlusAddDamageWithCurHp : D0_DebufSkillBase
{
    float _rangePow;
    float _range;

    List<Character> _monList;



    /// <summary>
    /// HP threshold as a fraction: Set turns 50 into 0.5.
    /// </summary>
    float _hpPercent;
    float _damageUpPercent;
    /// <summary>
    /// True only for the upperHpPercent condition. Any other condition type makes the bonus apply
    /// at or below the threshold.
    /// </summary>
    bool _isUp;


    List<Character> _targetList;

    int _count;


    void Awake()
    {
        base.Awake();

        _targetList = new List<Character>();
    }

    void Start()
    {
        InitStart();
    }
    /// <summary>
    /// The detector is created only when missing, and its enemy list is shared by reference.
    /// </summary>
    void OnEnable()
    {
        if (_charac.enemyDtr == null)
        {
            _charac.enemyDtr = _charac.go.AddComponent<EnemyDetector>();
        }
        _monList = _charac.enemyDtr.monList;

        if (_attack != null)
        {
            _attack.addDamage += CheckAndAddDamage;
        }

        AddOnlyPlaySceneFixedUpdate();
    }
    void OnDisable()
    {
        if (_attack != null)
        {
            _attack.addDamage -= CheckAndAddDamage;
        }

        DelOnlyPlaySceneFixedUpdate();
    }
    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            string buffPName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];

            BaseObjPoolManager.DeleteObj(buffPName);
        }

        base.Destroyed(comp, isImmediate);
    }




    /// <summary>
    /// This uses count &gt;= 15, so the counter climbs from 1 to 15 and a scan runs every 15 ticks.
    /// </summary>
    public override void MyFixedUpdate()
    {
        _count++;
        if (_count >= 15)
        {
            _count = 0;

            if (TaldaNix.TaldaNixManager.IsNotPlayScene || _charac.IsContain(Character.CharacType.ComposeChart) || _isPvp)
                return;

            _targetList.Clear();

            int bPId = PlayManager.Instance.bufPIdPointer++;

            try
            {
                for (int i = 0; i < _monList.Count; i++)
                {
                    Character charac = _monList[i];

                    if (charac == null)
                        continue;

                    Vector2 dir = _charac.myPos - charac.myPos;
                    dir.y *= 2;

                    if ((dir.x * dir.x + dir.y * dir.y) < _rangePow)
                    {
                        _targetList.Add(charac);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("ContDebufRPlusAddDamageWithCurHp Error = " + e);
            }


            for (int i = 0; i < _targetList.Count; i++)
            {
                if (_debuffType == DebuffType.dotDamage)
                {
                    float atkPower = FinalDebufLevel;

                    // If CheckAndAddDamage is subscribed to this same attack, it scales the dot
                    // damage here according to the target's HP.
                    if (_attack.addDamage != null)
                        _attack.addDamage(_targetList[i].hp, ref atkPower);

                    BuffCollectManager.Instance.GiveDeBuff(_targetList[i], _charac, _debuffType, 40, atkPower, _skillId, bPId);
                }

                else
                {
                    BuffCollectManager.Instance.GiveDeBuff(_targetList[i], _charac, _debuffType, 40, FinalDebufLevel, _skillId, bPId);
                }
            }
        }
    }




    /// <summary>
    /// Example with _hpPercent 0.5 and _damageUpPercent 0.2 in upper mode: a target at 0.8 HP turns
    /// damage 10 into 12, while a target at 0.3 keeps 10. Both modes include the threshold itself.
    /// </summary>
    public void CheckAndAddDamage(Hp hp, ref float damage)
    {
        if (_isUp)
        {
            if (hp.curHpPercent >= _hpPercent)
                damage = damage + damage * _damageUpPercent;
        }


        else
        {
            if (hp.curHpPercent <= _hpPercent)
                damage = damage + damage * _damageUpPercent;
        }
    }




    public void Set(int skillId, SkillConditionType skillConditionType, DebuffType debuffType, 
        float range, MySecurityFloat buffLevel, int hpPercent, int damageUpPercent)
    {
        BaseSet(skillId, null, 5);

        _debuffType = debuffType;


        _skillConditionType = skillConditionType;
        if (skillConditionType == SkillConditionType.upperHpPercent)
            _isUp = true;


        else
            _isUp = false;

        _range = range;
        _rangePow = range * range;

        OriginDebufLevel = buffLevel.Value;

        _hpPercent = hpPercent * 0.01f;
        _damageUpPercent = damageUpPercent * 0.01f;
    }




    /// <summary>
    /// Appends the localized text with a "{n}" placeholder made from the current counter value. The
    /// post-increment moves valP on, so the next parameter gets n + 1. The bonus amount is added as
    /// that placeholder's parameter.
    /// </summary>
    public void Str_Inform(float upPercentAmount,
        ref MySecurityInt valP, 
        ref StringBuilder informStrSB, 
        ref List<object> paramObjs, 
        ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        informStrSB.Append(string.Format(
            Localization.Get("@CS_AddDamageWithCurHp"), "{", valP.Value++, "}"));

        paramObjs.Add(upPercentAmount);
        paramTypes.Add(Srlz_SkillInform.ParamType.none);
    }




    public override void UpdateSkillInformValue()
    {
        List<InformData> informDataL = new List<InformData>();



        // The threshold is shown as a percentage by scaling the stored fraction back by 100.
        informDataL.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB",
            _skillConditionType, false, _hpPercent * 100));

        informDataL.Add(new InformData(SkillInformType.InformB, "Str_Inform", 
            new object[] { _damageUpPercent * 100, null, null, null, null }, GetType(), this));




        MySecurityInt val;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDataL, out val, out informStrSB, out paramObjs, out paramTypes);



        informDataL = new List<InformData>();

        informDataL.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            TargetType.targetTeam, Mathf.RoundToInt(_range * 10)));

        informDataL.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff",
            _debuffType, 0, FinalDebufLevel, false));


        MySecurityInt val_2;
        StringBuilder informStrSB_2;
        List<object> paramObjs_2;
        List<Srlz_SkillInform.ParamType> paramTypes_2;

        // The trailing val.Value starts the second block's placeholder numbers where the first
        // block stopped, so indices stay unique after the blocks are merged.
        PlayManager.Instance.GetSkillInformStr(informDataL, out val_2, out informStrSB_2, out paramObjs_2, out paramTypes_2, val.Value);




        // The second block goes on a new line, and its parameters are appended in order so that
        // they line up with the continued placeholder numbers.
        informStrSB.Append("\n" + informStrSB_2.ToString());

        foreach (object obj in paramObjs_2)
        {
            paramObjs.Add(obj);
        }
        foreach (Srlz_SkillInform.ParamType paramType in paramTypes_2)
        {
            paramTypes.Add(paramType);
        }



        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }
}
