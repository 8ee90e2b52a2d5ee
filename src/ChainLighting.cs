/*
 * Turns a qualifying attack into a chain that hits the attacked target and then hops to nearby
 * monsters, up to a maximum number of hits. PlaySkill only arms the chain state. MyFixedUpdate
 * advances it every tenth fixed tick: it picks the next target with FindNextTarget, works out
 * damage by attack-way type, applies it, and places effect objects taken from two pools of 16.
 * Start builds the pools from prefabs named with _colorName and subscribes PlaySkill to the attack
 * event, so Set must run first. Destroyed unsubscribes and destroys the pools.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class ChainLighting : D1_SkillAttackBase
{
    #region Member Variable
    /// <summary>
    /// The squared range, compared against squared distances so no square root is needed.
    /// </summary>
    float _rangePow;
    string _colorName;
    GameObject[] _electricities;
    GameObject[] _thunders;
    /// <summary>
    /// Write positions into the two 16-slot effect pools. They wrap from 15 back to 0 through the
    /// &amp; 15 mask.
    /// </summary>
    int _elecP;
    int _thunP;
    int _targetMaxCount;
    /// <summary>
    /// Hits dealt in the current chain. Zero means the original target has not been hit yet.
    /// </summary>
    int _curTargetCount;
    float _atkPower;
    bool _isFire;
    int _att;
    Character _curTarget;
    /// <summary>
    /// Counts fixed ticks between hops. One step of the chain is processed each time it reaches 10.
    /// </summary>
    int _chainCount;
    /// <summary>
    /// Half the body height of each target. Effects are lifted by this amount so they sit at
    /// mid-body, and the current target's value is the start point of the next bolt.
    /// </summary>
    float _curTargetHeight;
    float _nextTargetHeight;
    #endregion
    #region Start, OnEnable, OnDisable, OnDestroy

    void Start()
    {
        // ComposeChart characters skip all setup, including the pools. MyFixedUpdate and Destroyed
        // test the same type, so they never touch the unbuilt arrays.
        if (_charac.IsContain(Character.CharacType.ComposeChart)) return;
        _tf = GetComponent<Transform>();
        GameObject electricity = Resources.Load("Play/Particles/SkillParticles/NoObPrefabs/electricity" + _colorName) as GameObject;
        GameObject thunder = Resources.Load("Play/Particles/SkillParticles/NoObPrefabs/thunder" + _colorName) as GameObject;
        // The pool size has to stay a power of two, because the write indices wrap with & 15.
        _electricities = new GameObject[16];
        _thunders = new GameObject[16];
        for (int n = 0; n < 16; ++n)
        {
            _electricities[n] = Instantiate(electricity) as GameObject;
            _electricities[n].SetActive(false);
            _thunders[n] = Instantiate(thunder) as GameObject;
            _thunders[n].SetActive(false);
        }

        InitStart();
        if (_attack != null)
        {
            _attack.additionalIncludeAttack += PlaySkill;
        }
    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }

    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }
    /// <summary>
    /// PvpManager.EndPvp()에서 소환된 몬스터의 Destroy()시 Attack.OnDisable()에서 null 에러 방지.
    /// </summary>
    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_charac != null && !_charac.IsContain(Character.CharacType.ComposeChart))
        {
            if (_attack != null)
            {
                _attack.additionalIncludeAttack -= PlaySkill;
            }
            for (int n = 0; n < 16; ++n)
            {
                Destroy(_electricities[n]);
                Destroy(_thunders[n]);
            }
        }
        base.Destroyed(comp, isImmediate);
    }
    #endregion
    #region Public Methods

    public override void MyFixedUpdate()
    {
        if (!_isFire || _charac.IsContain(Character.CharacType.ComposeChart)) return;
        ++_chainCount;
        // At the fixed update rate, this makes one chain step every ten ticks.
        if (_chainCount >= 10)
        {
            _chainCount = 0;
            // On the first step the count is still zero, so the original target is hit without a
            // search. Every later step hops first.
            if (_curTargetCount > 0)
            {
                Character nextTarget = FindNextTarget();
                if (nextTarget == null)
                {
                    // The chain ends early when no other monster is within range of the current
                    // target.
                    _isFire = false;
                    return;
                }
                if (!DefineManager.IsIgnorePlayEffect)
                {
                    _nextTargetHeight = nextTarget.height * 0.5f;
                    // This is the vector from the next target's mid-body to the current target's
                    // mid-body.
                    Vector2 hitToForce = _curTarget.myPos + Vector2.up * _curTargetHeight - (nextTarget.myPos + Vector2.up * _nextTargetHeight);
                    float angle__ = Mathf.Atan2(hitToForce.y, hitToForce.x);
                    Transform child = _thunders[_thunP].transform;
                    // Atan2 gives radians, and 57.29578 converts them to degrees. Adding 180 turns
                    // the vector round, so the bolt placed at the next target is rotated along the
                    // direction from the current target to the next.
                    child.localEulerAngles = Vector3.forward * (180f + angle__ * 57.29578f);
                    child.position = nextTarget.myPos + new Vector2(0f, _nextTargetHeight);
                    // The bolt is stretched by one sixteenth of the distance, so a gap of 8 units
                    // gives an x-scale of 0.5.
                    child.localScale = new Vector3(Mathf.Sqrt(hitToForce.x * hitToForce.x + hitToForce.y * hitToForce.y) * 0.0625f, 1f, 1f);
                    // Advances the ring position, so 15 + 1 = 16, and 16 & 15 = 0.
                    _thunders[_thunP].SetActive(true); ++_thunP; _thunP &= 15;
                }
                _curTarget = nextTarget;

            }
            if (_curTarget == null)
            {
                return;
            }
            float otherPow;
            Hp monHp = _curTarget.hp;
            // For the HP-percent ways, a boss uses FinalAtkPower as its percent and other monsters
            // use FinalAtkPercent. For example, current HP 5000 at 2 passes 100 to
            // GetAtkPowerWithTargetHp.
            switch (_atkWayType)
            {
                case AtkWayType.curHpPercent:
                    {
                        if (monHp.isBoss)
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.CurHp * 0.01f * FinalAtkPower);
                        }
                        else
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.CurHp * 0.01f * FinalAtkPercent);
                        }
                    }
                    break;
                case AtkWayType.maxHpPercent:
                    {
                        if (monHp.isBoss)
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.HP * 0.01f * FinalAtkPower);
                        }
                        else
                        {
                            otherPow = GetAtkPowerWithTargetHp(monHp, monHp.HP * 0.01f * FinalAtkPercent);
                        }
                    }
                    break;
                case AtkWayType.defPercent:
                    otherPow = GetAtkPowerWithTargetHp(monHp, monHp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
                    break;
                default:
                    // Adds a flat part to a share of the triggering attack's power. For example,
                    // FinalAtkPower 50, atkPower 200 and FinalAtkPercent 30 give 50 + 60 = 110.
                    otherPow = GetAtkPowerWithTargetHp(monHp, FinalAtkPower + _atkPower * FinalAtkPercent * 0.01f);
                    break;
            }
            if (_damageType == DamageType.magical)
            {
                // Any damage type other than magical goes to GetDamage with a criVal of 0.
                monHp.GetMagicalDamage(_charac, otherPow, _att, false, false);
            }
            else
            {
                monHp.GetDamage(_charac, otherPow, _att, 0f, false, false);
            }

            // Stored so that the next hop's bolt starts from this target's mid-body.
            _curTargetHeight = _curTarget.height * 0.5f;
            _electricities[_elecP].transform.position = _curTarget.myPos + new Vector2(0f, _curTargetHeight);
            _electricities[_elecP].SetActive(true);
            ++_elecP;
            _elecP &= 15;
            ++_curTargetCount;
            // The original target counts as the first hit, so a maximum of 6 means the target plus
            // five hops.
            if (_curTargetCount >= _targetMaxCount)
            {
                _isFire = false;
            }
        }
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
	{
        switch (_skillConditionType)
        {
            // The roll must not exceed FinalPercent. With 30, any roll above 30 cancels the chain.
            case SkillConditionType.attackPercent: if (myRan.Ran(0, 100) > FinalPercent.Value) return; break;
            case SkillConditionType.seconds: break;
            case SkillConditionType.attackCount:
                // Fires on every Nth counted attack, where N is FinalPercent, then resets the
                // counter.
                ++_count;
                if (_count >= FinalPercent.Value)
                {
                    _count = 0;
                }
                else
                {
                    return;
                }
                break;
            default:
                break;
        }

        // Unity's overloaded comparison is true for a destroyed component, so an event call that
        // arrives after destruction stops here.
        if (this == null) return;
        _atkPower = atkPower;
        _att = att;
        _curTarget = targetCharac;
        _curTargetCount = 0;
        // Starting at 30, which is already past 10, makes the very next fixed tick deal the first
        // hit instead of waiting ten ticks.
        _chainCount = 30;
        // Arming again while a chain is running restarts it from the new target with the count
        // reset.
        _isFire = true;
	}

    Character FindNextTarget()
    {
        if (_curTarget == null)
        {
            return null;
        }
        try
        {
            List<Character> charactorList = _charac.enemyDtr.monList;
            // The search starts at a random index and wraps round. The two loops together visit
            // each index once, so the pick among in-range monsters is not always the earliest in
            // the list.
            int random = myRan.Ran(0, charactorList.Count);
            Vector2 pos = _curTarget.myPos;
            for (int n = random; n < charactorList.Count; ++n)
            {
                Character charac = charactorList[n];
                if (charac == null || charac == _curTarget) continue;

                Vector2 otherMonster = charac.myPos;
                Vector2 force = otherMonster - pos;
                // Doubling y makes the range an ellipse half as tall as it is wide. With range 3,
                // the squared range is 9, and a monster 1 to the right and 1.4 up gives 1 + 7.84 =
                // 8.84, which is in range.
                force.y *= 2;
                if (force.x * force.x + force.y * force.y < _rangePow)
                {
                    return charac;
                }
            }
            for (int n = 0; n < random; ++n)
            {
                Character charac = charactorList[n];
                if (charac == null || charac == _curTarget) continue;

                Vector2 otherMonster = charac.myPos;
                Vector2 force = otherMonster - pos;
                force.y *= 2;
                if (force.x * force.x + force.y * force.y < _rangePow)
                {
                    return charac;
                }
            }
        }
        catch (System.Exception e)
        {
            // An exception is logged and treated as no target found, which ends the chain in
            // MyFixedUpdate.
            Debug.Log("ChainLightning Error = " + e);
        }
        return null;
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType,
                    MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, float range, int maxTargetcount, string colorName)
    {
        BaseSet(skillId, null, 5);
        _skillConditionType = skillConditionType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        // Squared once here so that FindNextTarget can compare squared distances.
        _rangePow = range * range;
        _targetMaxCount = maxTargetcount;
        _colorName = colorName;
    }

    public void Str_Inform(ref MySecurityInt valP, ref StringBuilder informStrSB, ref List<object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        informStrSB.Append(string.Format(Localization.Get("@CS_ChainLighting11_9"), _targetMaxCount));
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_Inform", new object[] { null, null, null, null }, GetType(), this)); //효과 6타에 최대 6마리
        informDatas.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null })); // 공격력의 100%의 물리피해를 입힌다.
        MySecurityInt valP; StringBuilder informStrSB; List<object> paramObjs; List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(informDatas, out valP, out informStrSB, out paramObjs, out paramTypes);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }
    #endregion
}
