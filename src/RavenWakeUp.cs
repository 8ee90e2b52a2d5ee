/*
 * Gives the character a timed attack-rate buff when an attack fires while the skill is ready.
 * While that buff is active, each attack can also damage monsters near the hit target. Start hooks
 * PlaySkill onto additionalIncludeAttack. PlaySkill spends the ready state, attaches a pooled
 * particle and hands the buff to BuffCollectManager. SetWakeUp and ClearWakeUp are not called in
 * this file and must be used as a pair: one adds the bonus rate and the splash handler, and the
 * other removes them. Destroyed undoes the subscription, the buff and the particle.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class RavenWakeUp : D0_CooltimeSkillBase
{
    private int _timerFrame;
    private float _rangePow;
    /// <summary>
    /// Reused by every RangeSuperAttack call: it is cleared at the start of each call and then
    /// filled with the splash victims.
    /// </summary>
    private List<Character> _physicTargets;
    private MySecurityFloat _addAtkRatePercent;
    private int _maxCount;
    private void Awake()
    {
        base.Awake();

        _charac.AddComp<RavenWakeUp>("RavenWakeUp", this);

        _physicTargets = new List<Character>();
    }

    private void Start()
    {
        InitStart();

        GameManager.Instance.ReferenceBuff(_skillId);

        _attack.additionalIncludeAttack += PlaySkill;

        if (GameManager.Instance.isLoadingIngame)    
           return;

        // When isLoadingIngame is true, the ready flag and the counter are left untouched here.
        _isCanBuff = true;
        _curCount = 100000;
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_attack != null)
            _attack.additionalIncludeAttack -= PlaySkill;

        // ComposeChart characters skip this cleanup. For any other character, only the first
        // ravenWakeUp buff found is deleted, and then the pooled particle object for this skill's
        // buff index is removed.
        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            foreach (Buff buff in _charac.Buffs)
            {
                if(buff.buffType == BuffType.ravenWakeUp)
                {
                    Singleton<BuffCollectManager>.Instance.DirectDelete(buff);
                    break;
                }
            }

            string gobjKey = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
            BaseObjPoolManager.DeleteObj(gobjKey);
        }

        GameManager.Instance.DestroyedBuff(_skillId);

        base.Destroyed(comp, isImmediate);
    }

    public void PlaySkill(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        if (!_isCanBuff)
            return;

        if (this == null)
            return;

        _isCanBuff = false;

        ObjBase particleOb = BaseObjPoolManager.Pop(s_MyName, _charac);
        if (particleOb != null)
        {
            EmptySingleton<p_CharacControlManager>.Instance.SetParent(particleOb.tf, _charac, _charac.myShape, Vector3.one, new Vector3(0, _charac.height * 0.5f, -1));
            particleOb.GetComp<SortingOrder>("SortingOrder").SetThreadSortingOrder(_charac.myAnimation.SortingOrder + 10);
        }

        // The buff lasts _timerFrame and carries a new MySecurityFloat built from the current
        // bonus value.
        Singleton<BuffCollectManager>.Instance.GiveBuff(_charac, BuffType.ravenWakeUp, _timerFrame, new MySecurityFloat(_addAtkRatePercent.Value), _skillId, -2);

        _curCount = 0;
    }

    public void SetWakeUp()
    {
        // In PvP no splash handler is added. ClearWakeUp's removal then changes nothing, because
        // removing a delegate that is absent from an event leaves the event unchanged.
        if (!_isPvp)
            _attack.additionalIncludeAttack += RangeSuperAttack;

        // ClearWakeUp subtracts this same field, so the two calls only cancel out if
        // _addAtkRatePercent is unchanged in between.
        _attack.BonusAttackRatePercent.Value += _addAtkRatePercent.Value;

        _attack.SetUseAtkRateFrame();
    }

    public void ClearWakeUp()
    {
        _attack.additionalIncludeAttack -= RangeSuperAttack;

        _attack.BonusAttackRatePercent.Value -= _addAtkRatePercent.Value;

        _attack.SetUseAtkRateFrame();
    }

    public void RangeSuperAttack(Character targetCharac, float criVal, float atkPower, int att, bool empty = false)
    {
        List<Character> monL = _charac.enemyDtr.monList;
        Vector2 targetPos = targetCharac.myPos;
        _physicTargets.Clear();

        int physicTarCnt = 0;
        try
        {
            for (int i = 0; i < monL.Count; i++)
            {
                if (monL[i] == null || monL[i] == targetCharac)
                    continue;
                Character mon = monL[i];

                Vector2 pos = mon.myPos;
                Vector2 diff = pos - targetPos;
                // Doubling the vertical offset makes the hit area an ellipse half as tall as it is
                // wide. With range 2 (_rangePow 4), an offset of (1.5, 0.5) gives 2.25 + 1 = 3.25
                // and is hit. An offset of (1.5, 0.8) gives 2.25 + 2.56 = 4.81 and is not.
                diff.y = diff.y * 2;
                if (diff.x * diff.x + diff.y * diff.y < _rangePow)
                {
                    _physicTargets.Add(mon);

                    physicTarCnt++;
                    // The search stops after _maxCount extra monsters. The directly attacked
                    // target is skipped above and is never counted.
                    if (physicTarCnt >= _maxCount)
                        break;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("RavenWakeUp Error = " + e);
        }
        
        // Damage is applied after the search, with the original attack's power, attribute and crit
        // value. Monsters collected before an exception in the loop are still hit.
        for (int i = 0; i < _physicTargets.Count; i++)
        {
            _physicTargets[i].hp.GetDamage(_charac, atkPower, att, criVal);
        }
    }

    #region Set
    public void Set(int skillId, MySecurityFloat percent, int coolTime, string particleName, float range, int count, MySecurityFloat addAtkRatePercent,
                    int timerFrame)
    {
        BaseSet(skillId, particleName, 5);

        OriginPercent = percent;
        // Squared once here so that RangeSuperAttack can compare squared distances.
        _rangePow = range * range;
        _maxCount = count;
        _addAtkRatePercent = addAtkRatePercent;
        _timerFrame = timerFrame;
        OriginCooltime = new MySecurityInt(coolTime);
    }
    #endregion

    #region UpdateSkillInformValue
    public override void UpdateSkillInformValue()
    {
        List<InformData> informDatas = new List<InformData>();
        // Cooldown frames are divided by 60 for display, so 600 shows as 10. The bonus rate is
        // shown times 100, so 0.2 shows as 20.
        informDatas.Add(new InformData(SkillInformType.FireConditionB, "Str_FireConditionB", SkillConditionType.cooltime, _isFixCondition, FinalCooltime.Value / 60.0f));
        informDatas.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.me, 0));
        informDatas.Add(new InformData(SkillInformType.DurationTime, "Str_DurationTime", _timerFrame));
        informDatas.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", BuffType.ravenWakeUp, _addAtkRatePercent.Value * 100.0f, false));


        MySecurityInt default0 = default(MySecurityInt);
        StringBuilder informStrSb;
        List<object> informParamObjs;
        List<Srlz_SkillInform.ParamType> informParamTypes;
        PlayManager.Instance.GetSkillInformStr(informDatas, out default0, out informStrSb, out informParamObjs, out informParamTypes);

        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSb.ToString(), informParamObjs.ToArray(), informParamTypes.ToArray());
    }
    #endregion
}
