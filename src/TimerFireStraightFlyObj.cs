/*
 * Launches a pooled straight-flying projectile toward the attacked target after an attack, when
 * the skill is ready. Start hooks PlaySkill onto additionalAfterAttack. PlaySkill spends the ready
 * state, plays the attack motion, and sets the projectile's velocity, facing, start position and
 * damage. Set must run first to supply the speed, fly, radius and timer values.
 */
using System.Text;
using UnityEngine;

public sealed class TimerFireStraightFlyObj : D1_CooltimeSkillAttackBase
{
    private const string s_StraightFlyObject = "StraightFlyObject";

    private float _speed;
    private float _fly;
    private float _radius;
    private int _timerFrame;

    private void Start()
    {
        InitStart();

        if (_attack != null)
        {
            _attack.additionalAfterAttack += PlaySkill;
        }

        if (GameManager.Instance.isLoadingIngame)    
           return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
        {
            _attack.additionalAfterAttack -= PlaySkill;
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!_isCanBuff)
            return;

        if (this == null)
            return;

        _isCanBuff = false;
        _curCount = 0;

        _attack.PlayAttackMotion();

        ObjBase flyOb = BaseObjPoolManager.Pop(s_MyName, _charac);
        if(flyOb != null)
        {
            Vector2 diff = targetCharac.myPos - _charac.myPos;
            // The direction becomes an angle in degrees and then a vector of length _speed. An
            // offset of (3, 4) gives about 53.13 degrees and a velocity of (0.6, 0.8) times
            // _speed.
            float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            diff.x = MyMathManager.Cos(angle) * _speed;
            diff.y = MyMathManager.Sin(angle) * _speed;
            // Damage is FinalAtkPower plus the attack's power scaled by FinalAtkPercent, for
            // example 0 + 200 × 150 × 0.01 = 300.
            flyOb.GetComp<StraightFlyObject>(s_StraightFlyObject).Set(_charac, s_MyName, diff, _fly, _radius, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f, att, criVal, _damageType, _timerFrame);

            // With a fixed angle, the object faces right, or is turned 180 degrees about y when
            // moving left. Otherwise it is rotated about z to the flight angle.
            if (_isFixAngle)
            {
                if (diff.x > 0)
                    flyOb.angle = Vector3.zero;
                else
                    flyOb.angle = Vector3.up * 180;
            }
            else
                flyOb.angle = Vector3.forward * angle;

            // The particle offset is used as given when looking left and is mirrored on x
            // otherwise.
            if(_attack.IsLookLeft)
            {
                flyOb.pos = _charac.myPos + _attack.AtkParticleLocalPos;
            }
            else
            {
                flyOb.pos = _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
            }
        }
    }

    #region Set
    public void Set(int skillId, int coolTime, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName,
                    float speed, float fly, float radius,
                    int timerFrame,
                    bool isFixAngle = false)
    {
        BaseSet(skillId, particleName, 9999);

        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        _speed = speed;
        _fly = fly;
        _radius = radius;
        _timerFrame = timerFrame;

        _isFixAngle = isFixAngle;

        OriginCooltime = new MySecurityInt(coolTime);
    }

    #endregion
	
	#region UpdateSkillInformValue
    public override void UpdateSkillInformValue()
    {
        System.Collections.Generic.List<InformData> informDatas = new System.Collections.Generic.List<InformData>();
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60.0f));
        // The fly value is shown times 10 and rounded, so 2.5 shows as 25.
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.targetTeam_Line, Mathf.RoundToInt(_fly * 10.0f)));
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
