/*
 * Gives a buff to characters in the base's _characList that stand inside an elliptical range of
 * the owner, and takes it away from those outside. Outside ComposeChart characters, Start
 * subscribes GiveBuffForMe to the owner's run.buffAction and calls SetBuff. It applies the buff at
 * once unless an in-game load is in progress. Each grant uses the shared _buffPId, so a single id
 * removes the buff from every character. Destroyed unsubscribes and strips that id from each
 * listed character and from BuffCollectManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;



public sealed class ContinueBuff_R : D1_BufSkillBase
{
    void Start()
    {
        InitStart();

        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            if (_charac.run != null)
            {
                _charac.run.buffAction += GiveBuffForMe;
            }
            SetBuff();

            if (!GameManager.Instance.isLoadingIngame)
                GiveBuffForMe();
        }
    }
    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            string buffPName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];
            BaseObjPoolManager.DeleteObj(buffPName);


            if (_charac != null && _charac.run != null)
                _charac.run.buffAction -= GiveBuffForMe;


            if (_characList != null)
            {
                for (int i = 0; i < _characList.Count; i++)
                {
                    _characList[i].DirectDelBuff(_buffPId);
                }
            }

            BuffCollectManager.Instance.DelBufInList(_buffPId);


            UpdateBuff();
        }
        base.Destroyed(comp, isImmediate);
    }


    /// <summary>
    /// Uses the same test as the debuff skills, with y doubled and a strict comparison against the
    /// squared range. A character that has left the range is refreshed only when DelBuff reports
    /// that a buff was actually removed.
    /// </summary>
    public override void GiveBuff(Character charac)
    {
        Vector2 dir = _charac.myPos - charac.myPos;
        dir.y *= 2;

        if ((dir.x * dir.x + dir.y * dir.y) < _rangePow)
        {
            BuffCollectManager.Instance.GiveBuff(charac, _buffType, 99999999, _buffLevel, _skillId, _buffPId);
        }
        else if (charac.DelBuff(_buffPId))
        {
            BuffCollectManager.Instance.UpdateBuff(charac);
        }
    }
    /// <summary>
    /// Does nothing until _characList has been set.
    /// </summary>
    void GiveBuffForMe()
    {
        if (_characList == null)
            return;

        for (int i = 0; i < _characList.Count; i++)
        {
            GiveBuff(_characList[i]);
        }
    }








    /// <summary>
    /// The squared range is cached so GiveBuff can compare squared distances.
    /// </summary>
    public void Set(int skillId, BuffType buffType, float range, MySecurityFloat buffLevel)
    {
        BaseSet(skillId, null, 5);

        _buffType = buffType;
        _range = range;
        _rangePow = range * range;
        _buffLevel = buffLevel;
    }




    



    public override void UpdateSkillInformValue()
    {
        List<InformData> informDataL = new List<InformData>();

        informDataL.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            TargetType.myTeam, Mathf.RoundToInt(_range * 10)));

        informDataL.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff",
            _buffType, _buffLevel.Value, false));




        MySecurityInt val;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDataL, out val, out informStrSB, out paramObjs, out paramTypes);



        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray(), Mathf.RoundToInt(_range));
    }
}
