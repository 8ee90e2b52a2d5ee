/*
 * Timer-driven skill components hook an owning attack's callbacks and fire a debuff or damage
 * effect once each time they are re-armed. Start subscribes PlaySkill to the attack's
 * additionalIncludeAttack or additionalAfterAttack event, and Destroyed removes that same handler.
 * PlaySkill checks and clears the _isCanBuff flag, resets _curCount to 0, then either applies the
 * effect at once or queues SubThread on the thread pool. SubThread waits for the attack motion
 * before applying damage or launching a pooled projectile. Set loads the configuration, and
 * UpdateSkillInformValue turns the stored values into the skill's description data.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Timer 디버프 스킬
/// </summary>
public sealed class TimerDebuf_NoShoot_R_NoActive : D3_Cooltime_DebufSkillAttack_R
{
    /// <summary>
    /// Runs base.InitStart before anything else, so _attack and the other inherited fields it reads
    /// are filled in before the hook is attached.
    /// </summary>
    void Start()
    {
        base.InitStart();

        // Hooks the include-attack callback, so PlaySkill receives the target, crit value, attack
        // power and att of each attack while the attack is resolving.
        if (_attack != null)
            _attack.additionalIncludeAttack += this.PlaySkill;

        // During an in-game load, the ready flag and counter keep whatever state the base left, so
        // the ready values below are not forced.
        if (GameManager.Instance.isLoadingIngame == true)
            return;

        // Outside a load the skill starts ready: the flag opens PlaySkill, and _curCount starts at
        // 100000 while PlaySkill resets it to 0 when the skill fires.
        _isCanBuff = true;
        _curCount = 100000;
    }

    /// <summary>
    /// Detaches the hook, releases the debuff particle pool when allowed, and only then hands off
    /// to the base teardown.
    /// </summary>
    public override void Destroyed(Component comp, bool isImmediate)
    {
        // Must remove from the same event that Start added to, or the attack keeps calling
        // PlaySkill on a destroyed component.
        if (_attack != null)
            _attack.additionalIncludeAttack -= this.PlaySkill;

        // Characters of type ComposeChart keep the particle pool; every other character deletes
        // it.
        if (_charac.IsContain(Character.CharacType.ComposeChart) == false)
        {
            // Maps the debuff type to a debuff id, that id to a buff index, and the index to a
            // particle name in s_BufParticles; the pooled objects under that name are deleted.
            string particle = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(particle);
        }

        base.Destroyed(comp, isImmediate);
    }

    /// <summary>
    /// Runs once per arming; the target and stats come from the attack event, and the area version
    /// of the hit is used.
    /// </summary>
    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (_isCanBuff == false)
            return;

        // Unity's overloaded equality reports a destroyed component as null, so a callback that
        // arrives after destruction stops here.
        if (this == null)
            return;
            
        // Clearing the flag before any work means later attack events return at the first check
        // while it stays false.
        _isCanBuff = false;
        _curCount = 0;

        SetFireObj(targetCharac);

        // In PvP the fire object is still shown, but neither hit method is called from here.
        if (_isPvp == true)
            return;

        // A wait time above 0.1 takes the delayed path; 0.1 or less, including the default 0, hits
        // at once.
        if (_waitHitTime > 0.1f && this != null)
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, true);
        else
            RangeHit(targetCharac, criVal, atkPower, att, true);
    }

    /// <summary>
    /// Stores the configuration; the percent stays wrapped as MySecurityFloat while attack power,
    /// attack percent and debuff level are stored as plain values.
    /// </summary>
    public void Set(int skillId, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType, int coolTime, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int count, PosType posType, bool isFixAngle, int timerFrame, MySecurityFloat debuffLevel)
    {
        base.BaseSet(skillId, particleName, 5);

        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;

        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginDebufLevel = debuffLevel.Value;

        _range = range;
        // Keeps the range together with its square; a range of 2.5 stores 6.25.
        _rangePow = range * range;
        _maxCount = count;

        _timerFrame = timerFrame;

        _posType = posType;
        _isFixAngle = isFixAngle;

        // The cooldown is wrapped with MySecurityType.none, and UpdateSkillInformValue later reads
        // it back through FinalCooltime.
        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
    }

    /// <summary>
    /// Builds the description entries in order: fire condition, target, debuff, damage. Each object
    /// array is padded with nulls to a fixed length.
    /// </summary>
    public override void UpdateSkillInformValue()
    {
        List<InformData> templist = new List<InformData>();
        // The cooldown value is divided by 60 for display, so a FinalCooltime of 600 appears as
        // 10.
        templist.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }, null, null));
        // The range is shown times ten and rounded, so 2.5 becomes 25; the target count is passed
        // as a one-element array.
        templist.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }, null, null));
        // The debuff entry carries the type, the timer frame count and the final debuff level.
        templist.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { _debuffType, _timerFrame, FinalDebufLevel, true, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        // The first output is discarded; the template string and the parameter and type lists
        // become the serialized inform together with the skill name looked up by id.
        PlayManager.Instance.GetSkillInformStr(templist, out _, out var strOrigin, out var paramList, out var typeList, 0, false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), strOrigin.ToString(), paramList.ToArray(), typeList.ToArray(), 0);
    }
}

/// <summary>
/// Timer 디버프 스킬
/// </summary>
public sealed class TimerDebuf_NoShoot_S_Active : D3_Cooltime_DebufSkillAttack_S
{
    /// <summary>
    /// Single-target variant that plays the attack motion itself and resolves the hit on a pool
    /// thread after the motion's timer.
    /// </summary>
    void Start()
    {
        base.InitStart();

        // Hooks the after-attack event instead of the include-attack one, so it fires once the
        // owning attack has finished.
        if (_attack != null)
            _attack.additionalAfterAttack += this.PlaySkill;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalAfterAttack -= this.PlaySkill;

        if (_charac.IsContain(Character.CharacType.ComposeChart) == false)
        {
            string particle = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(particle);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (_isCanBuff == false)
            return;

        if (this == null)
            return;
            
        _isCanBuff = false;
        _curCount = 0;

        // Starts the motion on the calling thread before queuing the work, so the animation begins
        // before the delayed hit.
        _attack.PlayAttackMotion();

        // Boxes the arguments in the order target, crit, power, att; SubThread unpacks them by
        // position.
        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
    }

    /// <summary>
    /// Runs on a thread-pool worker. If the array order or the boxed types change, the casts below
    /// throw.
    /// </summary>
    void SubThread(object args)
    {
        object[] objs = args as object[];

        Character targetCharac = objs[0] as Character;
        // Unboxing needs the exact type, so criVal and atkPower must be boxed as float and att as
        // int.
        float criVal = (float)objs[1];
        float atkPower = (float)objs[2];
        int att = (int)objs[3];

        // Scales AttackTimer by 0.016667, about 1/60, so a timer of 30 gives about 0.5. The call
        // runs on the worker, so any wait it makes holds this worker and not the attack callback.
        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

        SetFireObj(targetCharac);

        // PvP again stops after the fire object, with no damage applied from this path.
        if (_isPvp == true)
            return;

        if (_waitHitTime > 0.1f && this != null)
            WaitAndHit(targetCharac, criVal, atkPower, att);
        else
            Hit(targetCharac, criVal, atkPower, att);
    }

    /// <summary>
    /// Same as the area debuff Set, minus range and count, because this variant hits a single
    /// target.
    /// </summary>
    public void Set(int skillId, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType, int coolTime, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, PosType posType, bool isFixAngle, int timerFrame, MySecurityFloat debuffLevel)
    {
        base.BaseSet(skillId, particleName, 5);

        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;

        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginDebufLevel = debuffLevel.Value;

        _timerFrame = timerFrame;

        _posType = posType;
        _isFixAngle = isFixAngle;

        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> templist = new List<InformData>();
        templist.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }, null, null));
        // The target entry is the single target with a range of 0 and no count.
        templist.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.target, 0, null, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { _debuffType, _timerFrame, FinalDebufLevel, true, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        PlayManager.Instance.GetSkillInformStr(templist, out _, out var strOrigin, out var paramList, out var typeList, 0, false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), strOrigin.ToString(), paramList.ToArray(), typeList.ToArray(), 0);
    }
}

/// <summary>
/// Timer 디버프 스킬
/// </summary>
public sealed class TimerDebuf_NoShoot_S_NoActive : D3_Cooltime_DebufSkillAttack_S
{
    /// <summary>
    /// Single-target debuff that fires inline from the include-attack event, with no motion and no
    /// thread hop.
    /// </summary>
    void Start()
    {
        base.InitStart();

        // This hook is removed again in Destroyed, and both places must name the same event.
        if (_attack != null)
            _attack.additionalIncludeAttack += this.PlaySkill;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= this.PlaySkill;

        if (_charac.IsContain(Character.CharacType.ComposeChart) == false)
        {
            string particle = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(DebuffManager.GetDebuffId(_debuffType))];
            BaseObjPoolManager.DeleteObj(particle);
        }

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (_isCanBuff == false)
            return;

        if (this == null)
            return;
            
        _isCanBuff = false;
        _curCount = 0;
        // The fire object is set right after the flag is cleared and before the PvP check, so it
        // appears in every mode.
        SetFireObj(targetCharac);

        if (_isPvp == true)
            return;

        if (_waitHitTime > 0.1f && this != null)
            WaitAndHit(targetCharac, criVal, atkPower, att);
        else
            Hit(targetCharac, criVal, atkPower, att);
    }

    public void Set(int skillId, DamageType damageType, AtkWayType atkWayType, DebuffType debuffType, int coolTime, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, PosType posType, bool isFixAngle, int timerFrame, MySecurityFloat debuffLevel)
    {
        base.BaseSet(skillId, particleName, 5);

        _damageType = damageType;
        _atkWayType = atkWayType;
        _debuffType = debuffType;

        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        OriginDebufLevel = debuffLevel.Value;

        _timerFrame = timerFrame;

        _posType = posType;
        _isFixAngle = isFixAngle;

        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> templist = new List<InformData>();
        templist.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.target, 0, null, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformA, "Str_GiveDeBuff", new object[] { _debuffType, _timerFrame, FinalDebufLevel, true, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        PlayManager.Instance.GetSkillInformStr(templist, out _, out var strOrigin, out var paramList, out var typeList, 0, false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), strOrigin.ToString(), paramList.ToArray(), typeList.ToArray(), 0);
    }
}

/// <summary>
/// Damage-only area skill that plays the motion and resolves a range hit on a pool thread after the
/// attack timer; it has no debuff and no particle cleanup.
/// </summary>
public sealed class TimerNoShootAttack_R_Active : D3_Cooltime_SkillAttack_R
{
    void Start()
    {
        base.InitStart();

        if (_attack != null)
            _attack.additionalAfterAttack += this.PlaySkill;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        // Only the hook is removed here, because this class has no debuff particle pool to delete.
        if (_attack != null)
            _attack.additionalAfterAttack -= this.PlaySkill;

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (_isCanBuff == false)
            return;

        if (this == null)
            return;

        _isCanBuff = false;
        _curCount = 0;

        _attack.PlayAttackMotion();

        // PlaySkill returns as soon as the work is queued, so the hit lands on the worker after
        // the attack callback has finished.
        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att });
    }

    void SubThread(object args)
    {
        object[] objs = args as object[];

        Character targetCharac = objs[0] as Character;
        float criVal = (float)objs[1];
        float atkPower = (float)objs[2];
        int att = (int)objs[3];

        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

        SetFireObj(targetCharac);

        if (_isPvp == true)
            return;

        // The true argument is passed to both area hit methods, just as in the debuff area
        // variant.
        if (_waitHitTime > 0.1f && this != null)
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, true);
        else
            RangeHit(targetCharac, criVal, atkPower, att, true);
    }

    /// <summary>
    /// Unlike the debuff setters, this one also stores _waitHitTime and _isTargetChild. With the
    /// defaults, waitHitTime is 0, so SubThread takes the immediate RangeHit path.
    /// </summary>
    public void Set(int skillId, MySecurityFloat percent, int coolTime, DamageType damageType, AtkWayType atkWayType, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int count, PosType posType, bool isFixAngle = true, float waitHitTime = 0, bool isTargetChild = false)
    {
        base.BaseSet(skillId, particleName, 5);

        OriginPercent = percent;
        _range = range;
        _rangePow = range * range;
        _maxCount = count;

        _posType = posType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        _isFixAngle = isFixAngle;

        _isTargetChild = isTargetChild;
        // This value decides the delayed path in SubThread, which it takes only when it is above
        // 0.1.
        _waitHitTime = waitHitTime;

        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> templist = new List<InformData>();
        templist.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        PlayManager.Instance.GetSkillInformStr(templist, out _, out var strOrigin, out var paramList, out var typeList, 0, false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), strOrigin.ToString(), paramList.ToArray(), typeList.ToArray(), 0);
    }
}

/// <summary>
/// Area damage fired inline from the include-attack event, without a motion or a worker thread.
/// </summary>
public sealed class TimerNoShootAttack_R_NoActive : D3_Cooltime_SkillAttack_R
{
    void Start()
    {
        base.InitStart();

        // Attached to the include-attack event, so the range hit lands during the owning attack
        // instead of after it.
        if (_attack != null)
            _attack.additionalIncludeAttack += this.PlaySkill;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= this.PlaySkill;

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (_isCanBuff == false)
            return;

        if (this == null)
            return;
            
        _isCanBuff = false;
        _curCount = 0;

        SetFireObj(targetCharac);

        if (_isPvp == true)
            return;

        if (_waitHitTime > 0.1f && this != null)
            WaitAndRangeHit(targetCharac, criVal, atkPower, att, true);
        else
            RangeHit(targetCharac, criVal, atkPower, att, true);
    }

    public void Set(int skillId, MySecurityFloat percent, int coolTime, DamageType damageType, AtkWayType atkWayType, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int count, PosType posType, bool isFixAngle = true, float waitHitTime = 0, bool isTargetChild = false)
    {
        base.BaseSet(skillId, particleName, 5);

        OriginPercent = percent;
        _range = range;
        _rangePow = range * range;
        _maxCount = count;

        _posType = posType;
        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;
        _isFixAngle = isFixAngle;

        _isTargetChild = isTargetChild;
        _waitHitTime = waitHitTime;

        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> templist = new List<InformData>();
        templist.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        PlayManager.Instance.GetSkillInformStr(templist, out _, out var strOrigin, out var paramList, out var typeList, 0, false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), strOrigin.ToString(), paramList.ToArray(), typeList.ToArray(), 0);
    }
}

/// <summary>
/// Area skill that launches a pooled projectile from the attacker's particle offset, with damage
/// computed from the target's HP or defense.
/// </summary>
public sealed class TimerShootAttack_R_Active : D3_Cooltime_SkillAttack_R
{
    /// <summary>
    /// Component key used to fetch the ShootObj from the popped pooled object.
    /// </summary>
    const string s_ShootObj = "ShootObj";

    /// <summary>
    /// Callback handed to ShootObj.Shoot with each launch.
    /// </summary>
    public FixedUpdateBase.AdditionalCallback additional;

    void Start()
    {
        base.InitStart();

        if (_attack != null)
            _attack.additionalAfterAttack += this.PlaySkill;

        // Bound before the loading early return, so the callback is set even when readiness is
        // left to the base.
        additional = this.RangeHit;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalAfterAttack -= this.PlaySkill;

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (_isCanBuff == false)
            return;

        if (this == null)
            return;

        _isCanBuff = false;
        _curCount = 0;

        // This variant plays no motion of its own; the worker only waits on the attack timer
        // before launching.
        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att});
    }

    /// <summary>
    /// Pops a projectile, works out its start point and damage, and launches it. Nothing happens if
    /// the pool returns null.
    /// </summary>
    void SubThread(object args)
    {
        object[] objs = args as object[];

        Character targetCharac = objs[0] as Character;
        float criVal = (float)objs[1];
        float atkPower = (float)objs[2];
        int att = (int)objs[3];

        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

        // Pops from the pool under this skill's name for the owning character, and the result can
        // be null.
        ObjBase shootObj = BaseObjPoolManager.Pop(s_MyName, _charac);

        if (shootObj != null)
        {
            // The location is resolved from the character's position before launch and then passed
            // to Shoot.
            Location myPos = PlayManager.Instance.GetLocation(_charac.myPos);

            Vector3 firePos;
            // Facing left adds the particle offset as it is; otherwise x is mirrored, so an offset
            // of (0.5, 1) becomes (-0.5, 1). The Vector2 casts leave z at 0.
            if (_attack.IsLookLeft == true)
                firePos = (Vector2)_charac.myPos + _attack.AtkParticleLocalPos;
            else
                firePos = (Vector2)_charac.myPos + (new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y));

            Hp targetHp = targetCharac.hp;
            float myAtkPower;
            // The raw amount depends on _atkWayType, and each branch passes it through
            // GetAtkPowerWithTargetHp with the target's Hp.
            switch (_atkWayType)
            {
                // On a non-boss, CurHp 5000 with FinalAtkPercent 10 gives 5000 × 0.01 × 10 = 500.
                // A boss uses FinalAtkPower in place of the percent.
                case AtkWayType.curHpPercent:
                    if (targetHp.isBoss)
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.CurHp * 0.01f * FinalAtkPower);
                    else
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.CurHp * 0.01f * FinalAtkPercent);
                    break;
                // Same as above but based on total HP; HP 8000 with a factor of 5 gives 400.
                case AtkWayType.maxHpPercent:
                    if (targetHp.isBoss)
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.HP * 0.01f * FinalAtkPower);
                    else
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.HP * 0.01f * FinalAtkPercent);
                    break;
                // Multiplies total defense by _oriAtkPercent, 0.01 and FinalAtkPower; defense 200,
                // percent 50 and power 2 give 200.
                case AtkWayType.defPercent:
                    myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
                    break;
                // Flat power plus a percent of the incoming attack power: FinalAtkPower 100 plus
                // 200 × 50 × 0.01 gives 200.
                default:
                    myAtkPower = GetAtkPowerWithTargetHp(targetHp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f);
                    break;
            }

            // Launches toward the target with the computed power, the callback, att, crit, the
            // attacker's location and a final argument of 0.
            shootObj.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, firePos, myAtkPower, additional, att, criVal, myPos, 0);
        }
    }

    public void Set(int skillId, int coolTime, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName, float range, int count)
    {
        base.BaseSet(skillId, particleName, 5);

        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        _range = range;
        _rangePow = range * range;
        _maxCount = count;

        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> templist = new List<InformData>();
        templist.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.targetTeam, Mathf.RoundToInt(_range * 10), new int[] { _maxCount }, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        PlayManager.Instance.GetSkillInformStr(templist, out _, out var strOrigin, out var paramList, out var typeList, 0, false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), strOrigin.ToString(), paramList.ToArray(), typeList.ToArray(), 0);
    }
}

/// <summary>
/// Single-target projectile variant, with the same launch and damage steps as the area version but
/// a single-target description.
/// </summary>
public sealed class TimerShootAttack_S_Active : D3_Cooltime_SkillAttack_S
{
    const string s_ShootObj = "ShootObj";

    /// <summary>
    /// Handed to Shoot in SubThread, but Start in this class does not assign it.
    /// </summary>
    public FixedUpdateBase.AdditionalCallback additional;

    void Start()
    {
        base.InitStart();

        // Subscribed to the after-attack event, so launches follow the completed attack.
        if (_attack != null)
            _attack.additionalAfterAttack += this.PlaySkill;

        if (GameManager.Instance.isLoadingIngame == true)
            return;

        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalAfterAttack -= this.PlaySkill;

        base.Destroyed(comp, isImmediate);
    }

    public override void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (_isCanBuff == false)
            return;

        if (this == null)
            return;

        _isCanBuff = false;
        _curCount = 0;

        ThreadPool.QueueUserWorkItem(SubThread, new object[] { targetCharac, criVal, atkPower, att});
    }

    void SubThread(object args)
    {
        object[] objs = args as object[];

        Character targetCharac = objs[0] as Character;
        float criVal = (float)objs[1];
        float atkPower = (float)objs[2];
        int att = (int)objs[3];

        if (PlayManager.Instance != null)
            PlayManager.Instance.PauseThread(_attack.AttackTimer * 0.016667f);

        // A null pop skips the launch, while the flag stays cleared and the counter stays reset.
        ObjBase shootObj = BaseObjPoolManager.Pop(s_MyName, _charac);

        if (shootObj != null)
        {
            Location myPos = PlayManager.Instance.GetLocation(_charac.myPos);

            Vector3 firePos;
            if (_attack.IsLookLeft == true)
                firePos = (Vector2)_charac.myPos + _attack.AtkParticleLocalPos;
            else
                firePos = (Vector2)_charac.myPos + (new Vector2(-_attack.AtkParticleLocalPos.x, _attack.AtkParticleLocalPos.y));

            // 계산된 공격력 수치 받아오기
            Hp targetHp = targetCharac.hp;
            float myAtkPower;
            switch (_atkWayType)
            {
                case AtkWayType.curHpPercent:
                    if (targetHp.isBoss)
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.CurHp * 0.01f * FinalAtkPower);
                    else
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.CurHp * 0.01f * FinalAtkPercent);
                    break;
                case AtkWayType.maxHpPercent:
                    if (targetHp.isBoss)
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.HP * 0.01f * FinalAtkPower);
                    else
                        myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.HP * 0.01f * FinalAtkPercent);
                    break;
                case AtkWayType.defPercent:
                    myAtkPower = GetAtkPowerWithTargetHp(targetHp, targetHp.TotalDef * _oriAtkPercent.Value * 0.01f * FinalAtkPower);
                    break;
                default:
                    myAtkPower = GetAtkPowerWithTargetHp(targetHp, FinalAtkPower + atkPower * FinalAtkPercent * 0.01f);
                    break;
            }

            // Passes the additional field unchanged to Shoot.
            shootObj.GetComp<ShootObj>(s_ShootObj).Shoot(targetCharac, _charac, _damageType, firePos, myAtkPower, additional, att, criVal, myPos, 0);
        }
    }

    /// <summary>
    /// Stores only the damage and cooldown settings; there are no range, count, position or angle
    /// values to store.
    /// </summary>
    public void Set(int skillId, int coolTime, DamageType damageType, AtkWayType atkWayType, MySecurityFloat percent, MySecurityFloat atkPower, MySecurityFloat atkPercent, string particleName)
    {
        base.BaseSet(skillId, particleName, 5);

        _damageType = damageType;
        _atkWayType = atkWayType;
        OriginPercent = percent;
        OriginAtkPower = atkPower.Value;
        OriginAtkPercent = atkPercent.Value;

        OriginCooltime = new MySecurityInt(coolTime, MySecurity.MySecurityType.none);
    }

    public override void UpdateSkillInformValue()
    {
        List<InformData> templist = new List<InformData>();
        templist.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", new object[] { SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60f, null, null, null, null }, null, null));
        // The single-target entry shows a range of 0, matching the lack of a stored range.
        templist.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", new object[] { TargetType.target, 0, null, null, null, null, null }, null, null));
        templist.Add(new InformData(SkillInformType.InformB, "Str_GiveDamage", new object[] { _atkWayType, _damageType, FinalAtkPower, FinalAtkPercent, null, null, null, null }, null, null));

        PlayManager.Instance.GetSkillInformStr(templist, out _, out var strOrigin, out var paramList, out var typeList, 0, false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), strOrigin.ToString(), paramList.ToArray(), typeList.ToArray(), 0);
    }
}
