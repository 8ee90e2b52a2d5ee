/*
 * Applies a debuff to every enemy inside an elliptical range around the owner. The check runs once
 * every 16 fixed-update ticks, and it is skipped outside the play scene, for ComposeChart
 * characters and in PvP. Enemies come from the owner's EnemyDetector list, which OnEnable creates
 * when it is missing. For dot damage, the level first passes through the attack's addDamage
 * handlers. It then gets a bonus when the target is in the state named by the debuff condition.
 * Set converts the bonus percent to a fraction and caches the squared range for the distance test.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class ConditionContinueDeBuff_R : D0_DebufSkillBase
{
    /// <summary>
    /// Selects which target state in GetConditionAtkPower earns the bonus.
    /// </summary>
    DebufConditionType _debufConditionType;
    /// <summary>
    /// Stored as a fraction: Set turns 25 into 0.25.
    /// </summary>
    float _debufPlusPercent;


    /// <summary>
    /// Squared range, compared with squared distances so that no square root is needed.
    /// </summary>
    float _rangePow;
    float _range;
    /// <summary>
    /// This is the EnemyDetector's own list, not a copy, so enemies it adds or removes show up in
    /// the next scan.
    /// </summary>
    List<Character> _monList;
    List<Character> _targetList;


    /// <summary>
    /// Counts ticks between scans and is reset to 0 after each scan.
    /// </summary>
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
    /// A detector is added only when none exists, so skills on the same character share one
    /// EnemyDetector.
    /// </summary>
    void OnEnable()
    {
        if (_charac.enemyDtr == null)
        {
            _charac.enemyDtr = _charac.go.AddComponent<EnemyDetector>();
        }

        _monList = _charac.enemyDtr.monList;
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
            string buffPName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];

            BaseObjPoolManager.DeleteObj(buffPName);
        }

        base.Destroyed(comp, isImmediate);
    }





    /// <summary>
    /// With the test count &gt; 15 the counter climbs from 1 to 16, so a scan runs on every 16th
    /// tick. The counter resets before the scene, ComposeChart and PvP checks, so a skipped scan
    /// still waits the full interval.
    /// </summary>
    public override void MyFixedUpdate()
    {
        _count++;
        if (_count > 15)
        {
            _count = 0;

            if (TaldaNix.TaldaNixManager.IsNotPlayScene || _charac.IsContain(Character.CharacType.ComposeChart) || _isPvp)
                return;

            _targetList.Clear();

            // A single buff id is taken per scan and shared by every target hit in that scan. It
            // is taken even when no enemy is in range.
            int bPId = PlayManager.Instance.bufPIdPointer++;

            // An exception is logged and the scan ends. Enemies collected before the failure are
            // still debuffed below.
            try
            {
                for (int i = 0; i < _monList.Count; i++)
                {
                    Character charac = _monList[i];

                    if (charac == null)
                        continue;

                    // Doubling y makes the vertical reach half the horizontal one. With range 3
                    // (_rangePow 9), an enemy 2 units to the side gives 4 < 9 and is hit. One 2
                    // units above gives 16 and is missed. The comparison is strict, so an enemy at
                    // exactly the range is excluded.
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
                Debug.Log("ConditionContinueDeBuff_R Error = " + e);
            }


            for (int i = 0; i < _targetList.Count; i++)
            {
                // Only dot damage is scaled by addDamage and the condition bonus. Every other
                // debuff type uses FinalDebufLevel unchanged.
                if (_debuffType == DebuffType.dotDamage)
                {
                    float atkPower = FinalDebufLevel;

                    // The handlers run in subscription order, and each one can change atkPower
                    // through the ref parameter before the next sees it.
                    if (_attack.addDamage != null)
                        _attack.addDamage(_targetList[i].hp, ref atkPower);

                    atkPower = GetConditionAtkPower(atkPower, _targetList[i]);

                    BuffCollectManager.Instance.GiveDeBuff(_targetList[i], _charac, _debuffType, 40, atkPower, _skillId, bPId);
                }

                else
                {
                    BuffCollectManager.Instance.GiveDeBuff(_targetList[i], _charac, _debuffType, 40, FinalDebufLevel, _skillId, bPId);
                }
            }
        }
    }




    public void Set(int skillId, DebuffType debuffType, 
        float range, MySecurityFloat buffLevel, DebufConditionType debufCondType, float debufPlusPercent)
    {
        BaseSet(skillId, null, 5);

        _debuffType = debuffType;

        _debufConditionType = debufCondType;
        _debufPlusPercent = debufPlusPercent * 0.01f;


        _range = range;
        _rangePow = range * range;

        OriginDebufLevel = buffLevel.Value;
    }

    /// <summary>
    /// When the target is in the matching state, the power is scaled by 1 + _debufPlusPercent, so
    /// 10 with 0.5 becomes 15. A condition type with no case, or a target not in that state,
    /// returns the value unchanged.
    /// </summary>
    float GetConditionAtkPower(float atkPower_, Character targetCharac)
    {
        switch (_debufConditionType)
        {
            case DebufConditionType.plusAirbone:

                if (targetCharac.monRun.IsAirbone)
                {
                    atkPower_ += atkPower_ * _debufPlusPercent;
                }
                break;



            case DebufConditionType.plusCantmove:

                if (targetCharac.monRun.IsStunning)
                {
                    atkPower_ += atkPower_ * _debufPlusPercent;
                }
                break;



            case DebufConditionType.plusPoison:

                if (targetCharac.hp.IsPoision)
                {
                    atkPower_ += atkPower_ * _debufPlusPercent;
                }
                break;



            case DebufConditionType.plusSlow:

                if (targetCharac.monRun.IsIcing)
                {
                    atkPower_ += atkPower_ * _debufPlusPercent;
                }
                break;
        }


        return atkPower_;
    }




    

    /// <summary>
    /// The stored fraction is multiplied back by 100 for display, and the range is shown as range ×
    /// 10 rounded, so 2.5 becomes 25.
    /// </summary>
    public override void UpdateSkillInformValue()
    {
        List<InformData> informDataL = new List<InformData>();

        informDataL.Add(new InformData(SkillInformType.FireConditionA, "Str_FireConditionA",
            _debufConditionType, _debufPlusPercent * 100));

        informDataL.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            TargetType.targetTeam, Mathf.RoundToInt(_range * 10)));

        informDataL.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff",
            _debuffType, 0, FinalDebufLevel, false));




        MySecurityInt val;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDataL, out val, out informStrSB, out paramObjs, out paramTypes);



        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), Mathf.RoundToInt(_range));
    }
}
