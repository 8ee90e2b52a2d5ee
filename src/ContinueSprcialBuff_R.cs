/*
 * Keeps a buff on a fixed set of characters, chosen by id, while they stand within range of the
 * owning character. Set stores the target ids, buff type, range and level, and builds the skill
 * info text. Start hooks GiveBuffForMe to the owner's run.buffAction, so each time that fires,
 * every character in _characList is checked and given or stripped of the buff by distance.
 * Destroyed unhooks the handler, removes the buff from every listed character and drops it from
 * BuffCollectManager. For ComposeChart characters the buff logic is skipped and only base setup
 * and teardown run.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class ContinueSprcialBuff_R : D1_BufSkillBase
{
    /// <summary>
    /// Ids allowed to receive the buff. It is null until Set runs, and GiveBuff locks on it, so Set
    /// must come before any GiveBuff call.
    /// </summary>
    List<int> _targetIds = null;

    void Start()
    {
        InitStart();
        // Returning here means the handler is never attached, which is why Destroyed takes its own
        // early branch for the same condition.
        if (_charac.IsContain(global::Character.CharacType.ComposeChart))
            return;
        if (_charac.run != null)
            _charac.run.buffAction += GiveBuffForMe;
        SetBuff();
        // While the game is still loading, the first pass is skipped and later passes arrive
        // through buffAction.
        if (!GameManager.Instance.isLoadingIngame)
            GiveBuffForMe();
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (_charac.IsContain(global::Character.CharacType.ComposeChart))
        {
            base.Destroyed(comp, isImmediate);
            return;
        }
        var particleName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
        BaseObjPoolManager.DeleteObj(particleName);
        if (_charac != null && _charac.run != null)
            _charac.run.buffAction -= GiveBuffForMe;
        // The buff is removed by its _buffPId from every listed character, whether or not it is
        // currently in range.
        if (_characList != null)
            for (int idx = 0; idx < _characList.Count; ++idx)
                _characList[idx].DirectDelBuff(_buffPId);
        Singleton<BuffCollectManager>.Instance.DelBufInList(base._buffPId);
        UpdateBuff();
        base.Destroyed(comp, isImmediate);
    }
    public override void GiveBuff(global::Character charac)
    {
        bool isContain = false;
        lock (_targetIds)
        {
            isContain = _targetIds.Contains(charac.id);
        }
        if (!isContain)
            return;
        var dist = _charac.myPos - charac.myPos;
        // Doubling y makes the area an ellipse in which vertical distance counts twice. With range
        // 3 (_rangePow 9) and dx 2: dy 1 gives 4+4=8, which is inside, while dy 1.2 gives
        // 4+5.76=9.76, which is outside.
        dist.y *= 2f;
        if (dist.x * dist.x + dist.y * dist.y < _rangePow)
            Singleton<BuffCollectManager>.Instance.GiveBuff(charac, _buffType, 99999999, _buffLevel, _skillId, _buffPId);
        else
        {
            // The collect manager is updated only when DelBuff reports that a buff was actually
            // removed.
            if (charac.DelBuff(_buffPId))
                Singleton<BuffCollectManager>.Instance.UpdateBuff(charac);
        }
    }

    void GiveBuffForMe()
    {
        if (_characList == null)
            return;
        for (int cIdx = 0; cIdx < _characList.Count; ++cIdx)
            GiveBuff(_characList[cIdx]);
    }

    public void Set(int skillId,
        List<int> targetIds,
        BuffType buffType,
        float range,
        MySecurityFloat buffLevel)
    {
        base.BaseSet(skillId, null);

        _targetIds = targetIds;
        _buffType = buffType;
        _range = range;
        // The squared range lets GiveBuff compare squared distances without a square root.
        _rangePow = range * range;
        _buffLevel = buffLevel;

        var nList = new List<InformData>();
        // The range is sent scaled by ten, so a range of 2.5 appears as 25.
        nList.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.myTeam_SpecialTargets, Mathf.RoundToInt(range * 10f), targetIds.ToArray(), null, null, null, null));
        nList.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", buffType, buffLevel.Value, false, null, null, null, null));

        MySecurityInt valP;
        StringBuilder format;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(nList, out valP, out format, out paramObjs, out paramTypes, 0);

        mySkillInform = new Srlz_SkillInform(
            GameManager.Instance.GetSkillName(skillId),
            format.ToString(),
            paramObjs.ToArray(),
            paramTypes.ToArray(),
            Mathf.RoundToInt(range));
    }

    /// <summary>
    /// Rebuilds the same info as Set, using the stored fields instead of the arguments.
    /// </summary>
    public override void UpdateSkillInformValue()
    {
        var nList = new List<InformData>();
        nList.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget", TargetType.myTeam_SpecialTargets, Mathf.RoundToInt(_range * 10f), _targetIds.ToArray(), null, null, null, null));
        nList.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff", _buffType, _buffLevel.Value, false, null, null, null, null));

        MySecurityInt valP;
        StringBuilder format;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;
        PlayManager.Instance.GetSkillInformStr(nList, out valP, out format, out paramObjs, out paramTypes, 0);

        mySkillInform = new Srlz_SkillInform(
            GameManager.Instance.GetSkillName(_skillId),
            format.ToString(),
            paramObjs.ToArray(),
            paramTypes.ToArray(),
            Mathf.RoundToInt(_range));
    }
}
