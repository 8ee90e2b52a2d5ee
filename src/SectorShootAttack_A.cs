/*
 * Attack add-on that runs each time the character's attack fires and the skill condition passes.
 * It plays the attack motion and hands the rest to a thread-pool work item. The worker calls
 * PauseThread for the attack timer in seconds, then places the pooled projectile effect. It calls
 * PauseThread again for a flight time scaled by distance and _objSpeed. Finally it damages every
 * enemy within 35 units horizontally whose direction lies within 22.5 degrees of the aim, a
 * 45-degree sector. In PvP only the effect is placed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Threading;


public sealed class SectorShootAttack_A : D1_SkillAttackBase
{
    /// <summary>
    /// Reused for every hit and cleared at the start of GiveDamage, so it only ever holds the
    /// current sector's targets.
    /// </summary>
    private List<Character> _targetList;
    private float _objSpeed;
    private bool _isMyFloor;
    void Awake()
    {
        base.Awake();
        _targetList = new List<Character>();
    }

    void Start()
    {
        base.InitStart();
        if(_attack != null)
            _attack.additionalIncludeAttack += PlaySkill;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;
        base.Destroyed(comp, isImmediate);
    }
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
            return;
        if (this == null)
            return;

        _attack.PlayAttackMotion();

        // The work item takes a single state object, so the arguments are packed into an array
        // that SubThread unpacks in the same order and types.
        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
    }

    private void SubThread(object args)
    {
        object[] arr = args as object[];

        Character targetCharac = arr[0] as Character;
        float criVal = (float)arr[1];
        float atkPower = (float)arr[2];
        int att = (int)arr[3];

        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.01666667f);

        // ob stays null when play effects are ignored; damage below still goes ahead.
        ObjBase ob = DefineManager.IsIgnorePlayEffect ? null : BaseObjPoolManager.Pop(s_MyName, _charac);

        // The aim points at the target's vertical middle, half its height above its position,
        // while dis uses the two plain positions.
        Vector2 diff = ((Vector2)targetCharac.myPos + Vector2.up * targetCharac.height * 0.5f) - (Vector2)_charac.myPos;
        float dis = Vector2.Distance(targetCharac.myPos, _charac.myPos);
        // Atan2 gives degrees from -180 to 180; GiveDamage shifts negatives into the 0-360 range.
        float deg = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

        if (ob != null)
        { 
            ob.angle = Vector3.forward * deg;
            if (_isMyFloor)
            {
                ob.pos = _charac.myPos;
            }
            else
            {
                Vector2 particlePos = _attack.AtkParticleLocalPos;

                // The particle offset is used as is when looking left and mirrored on x otherwise.
                if (_attack.IsLookLeft)
                    ob.pos = _charac.myPos + particlePos;
                else
                    ob.pos = _charac.myPos + new Vector2(-particlePos.x, particlePos.y);

            }
        }

        if (_isPvp)
            return;

        // The flight wait is dis * _objSpeed frames; for example, distance 20 at speed 3 is 60
        // frames, about one second.
        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(dis * _objSpeed * 0.0166667f);//발사체의 속도에 맞추어 거시기를 해줌

        GiveDamage(atkPower, att, criVal, deg);
    }
    private void GiveDamage(float atkPower, int att, float criVal, float myDeg)
    {
        List<Character> monList = _charac.enemyDtr.monList;
        _targetList.Clear();

        Vector2 standPos = _charac.myPos;

        try
        {
            for (int i = 0; i < monList.Count; i++)
            {
                if (monList[i] == null)
                    continue;

                Vector2 monPos = monList[i].myPos;
                Vector2 diff = monPos - standPos;

                // Enemies more than 35 units away horizontally are skipped; there is no vertical
                // or radial limit.
                if (Mathf.Abs(diff.x) > 35f)
                    continue;

                // Inside the loop, this only changes myDeg on its first pass; after that, the
                // value is already non-negative.
                if (myDeg < 0)
                    myDeg += 360f;

                float monRad = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

                if (monRad < 0f)
                    monRad += 360f;

                // Both angles are in 0-360, so the wraparound is caught by the 337.5 test. An aim
                // of 350 and an enemy at 10 give a delta of 340, which is really 20 degrees apart,
                // so the enemy is hit.
                float deltaRad = Mathf.Abs(myDeg - monRad);
                if (deltaRad <= 22.5f || deltaRad >= 337.5f)
                    _targetList.Add(monList[i]);
            }
        }
        catch (System.Exception er)
        {
            // An exception ends the scan, but the targets gathered so far are still damaged below.
            Debug.Log("SectorShootAttack_A Error = " + er);
        }

        // Each target gets FinalAtkPower plus FinalAtkPercent percent of the incoming atkPower,
        // passed through GetAtkPowerWithTargetHp. For example, 100 + 500 * 20 * 0.01 = 200 before
        // that adjustment.
        if (_damageType == DamageType.magical)
        {
            for (int i = 0; i < _targetList.Count; i++)
                _targetList[i].hp.GetMagicalDamage(_charac, GetAtkPowerWithTargetHp(_targetList[i].hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f), att, false, true);
        }
        else
        {
            for (int i = 0; i < _targetList.Count; i++)
                _targetList[i].hp.GetDamage(_charac, GetAtkPowerWithTargetHp(_targetList[i].hp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f), att, criVal, false, true);
        }
    }
    public void Set(int skillId,
        SkillConditionType skillConditionType, 
        DamageType damageType, 
        AtkWayType atkWayType,
        MySecurityFloat percent,
        MySecurityFloat atkPower,
        MySecurityFloat atkPercent,
        string particleName, 
        float objSpeed, 
        bool isMyFloor = false)
    {
        BaseSet(skillId, particleName, 9999);

        _skillConditionType = skillConditionType;

        _objSpeed = objSpeed;

        _damageType = damageType;
        _atkWayType = atkWayType;

        // percent is kept as the wrapped value, while atkPower and atkPercent are stored as plain
        // values.
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _isMyFloor = isMyFloor;
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> inform = new List<InformData>();
        // The description takes the Final values as they are at the time of this call.
        inform.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }));

        inform.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam_Sector, 0, null, null, null, null, null }));

        inform.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }));

        MySecurityInt pd;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(inform, out pd, out informStrSB, out paramObjs, out paramTypes, 0);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), 0);
    }
}
