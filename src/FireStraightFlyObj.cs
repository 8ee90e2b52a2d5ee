/*
 * After each of the owner's attacks, fires a projectile that flies straight from the owner toward
 * the target. PlaySkill checks the firing condition, starts the attack motion and hands the rest
 * to a thread-pool worker. SubThread waits out the attack timer, takes a pooled particle, and
 * configures its StraightFlyObject with velocity, travel, radius and damage before orienting and
 * positioning it. Set supplies every tuning value, and these are read at fire time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public sealed class FireStraightFlyObj : D1_SkillAttackBase {
    /// <summary>
    /// Key used to fetch the StraightFlyObject component from the pooled particle.
    /// </summary>
    private const string s_StraightFlyObject = "StraightFlyObject";

    float _speed;
    float _fly;
    float _radius;
    int _timerFrame;

    void Start() {
        // 장비 등... 시작시 초기화해야 하는 계산들을 처리해줌
        base.InitStart();

        // Hooked to the after-attack event, so this runs after the normal hit has been processed.
        if (_attack != null)
            _attack.additionalAfterAttack += PlaySkill;
    }

    public override void Destroyed(Component comp, bool isImmediate) {
        if (_attack != null)
            _attack.additionalAfterAttack -= PlaySkill;

        base.Destroyed(comp, isImmediate);
    }

    /* 이거로 호출 */
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false) {
        // Returns when the firing condition for this target and attribute fails.
        if (!CheckSkillConditionType(_skillConditionType, targetCharac, att))
            return;

        if (this == null)
            return;

        _attack.PlayAttackMotion();

        // The arguments are packed into an object array because the thread-pool callback takes a
        // single object. SubThread unpacks them in the same order and with the same types.
        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
    }

    private void SubThread(object args) {
        object[] elements = args as object[];

        Character targetCharac = elements[0] as Character;
        float criVal = (float)elements[1];
        float atkPower = (float)elements[2];
        int att = (int)elements[3];

        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

        ObjBase particle = BaseObjPoolManager.Pop(s_MyName, _charac);

        if (particle != null) {
            // The direction is read after the pause, so the shot aims at the target's position at
            // launch.
            Vector2 dirVec = targetCharac.myPos - _charac.myPos;

            float angle = Mathf.Atan2(dirVec.y, dirVec.x) * Mathf.Rad2Deg;
            // Turns the direction into a velocity of length _speed at the same angle; a target
            // straight above gives an angle of 90 and a velocity of (0, _speed).
            dirVec.x = MyMathManager.Cos(angle) * _speed;
            dirVec.y = MyMathManager.Sin(angle) * _speed;

            // Damage is flat power plus a percentage of the incoming attack; for example, flat 10
            // with attack 200 at 50 percent gives 110.
            particle.GetComp<StraightFlyObject>(s_StraightFlyObject).Set(_charac, s_MyName, dirVec, _fly, _radius, FinalAtkPower + (atkPower * FinalAtkPercent * 0.01f), att, criVal, _damageType, _timerFrame);

            // With a fixed angle, the sprite only flips, turning 180 degrees around y when the
            // shot goes left. Otherwise it rotates around z to the flight angle.
            if (_isFixAngle) {
                if (dirVec.x > 0)
                    particle.angle = Vector3.zero;
                else
                    particle.angle = Vector3.up * 180f;
            } else {
                particle.angle = Vector3.forward * angle;
            }

            // The spawn offset is used as is when looking left and is mirrored on x otherwise.
            if (_attack.IsLookLeft == true)
                particle.pos = _charac.myPos + _attack.AtkParticleLocalPos;
            else
                particle.pos = _charac.myPos + new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y);
        }
    }

    public void Set(int skillId, SkillConditionType skillConditionType, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float speed, float fly, float radius, int timerFrame, bool isFixAngle = false) {
        BaseSet(skillId, particleName, 9999);

        _skillConditionType = skillConditionType;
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
    }

    public override void UpdateSkillInformValue() {
        List<InformData> liInformRawData = new List<InformData>();
        liInformRawData.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { _skillConditionType, false, FinalPercent.Value, null, null, null, null }, null, null));
        // The displayed range is _fly times 10.
        liInformRawData.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam_Line, Mathf.RoundToInt(_fly * 10), null, null, null, null, null }, null, null));
        liInformRawData.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        MySecurityInt OUT_informIndex;
        System.Text.StringBuilder OUT_skillInform;
        List<object> OUT_informParams;
        List<Srlz_SkillInform.ParamType> OUT_informParamTypes;

        PlayManager.Instance.GetSkillInformStr(liInformRawData, out OUT_informIndex, out OUT_skillInform, out OUT_informParams, out OUT_informParamTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), OUT_skillInform.ToString(), OUT_informParams.ToArray(), OUT_informParamTypes.ToArray(), 0);
    }
}
