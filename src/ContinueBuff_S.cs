/*
 * Gives the owner a buff once, in Start, and removes it by id when destroyed. The grant is skipped
 * outside the play scene, for ComposeChart characters and while an in-game load is in progress.
 * Each grant takes a new id from PlayManager's shared counter, and Destroyed uses that id to
 * delete the buff directly from the owner.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public sealed class ContinueBuff_S : D0_SkillBase
{
    BuffType _buffType;
    MySecurityFloat _buffLevel;


    /// <summary>
    /// Written only in Start when the buff is granted. Destroyed deletes by whatever value it
    /// holds.
    /// </summary>
    int _buffPId;






    void Start()
    {
        InitStart();

        // The scene check returns before any id is taken, so the shared counter does not move
        // here.
        if (TaldaNix.TaldaNixManager.IsNotPlayScene)
            return;

        if (!_charac.IsContain(Character.CharacType.ComposeChart) && !GameManager.Instance.isLoadingIngame)
        {
            _buffPId = PlayManager.Instance.bufPIdPointer++;
            BuffCollectManager.Instance.GiveBuff(_charac, _buffType, 99999999, _buffLevel, _skillId, _buffPId);
        }
    }
    public override void Destroyed(Component comp, bool isImmediate)
    {
        if (!_charac.IsContain(Character.CharacType.ComposeChart))
        {
            string buffPName = PlayManager.Instance.s_BufParticles[BuffManager.GetBuffIdx(_skillId)];

            BaseObjPoolManager.DeleteObj(buffPName);
            _charac.DirectDelBuff(_buffPId);
        }

        base.Destroyed(comp, isImmediate);
    }






    public void Set(int skillId, BuffType buffType, MySecurityFloat buffLevel)
    {
        BaseSet(skillId, null, 5);

        _buffType = buffType;
        _buffLevel = buffLevel;
    }




    public override void UpdateSkillInformValue()
    {
        List<InformData> informDataL = new List<InformData>();

        informDataL.Add(new InformData(SkillInformType.ToTarget, "Str_ToTarget",
            TargetType.me));

        informDataL.Add(new InformData(SkillInformType.InformA, "Str_GiveBuff",
            _buffType, _buffLevel.Value, false));




        MySecurityInt val;
        StringBuilder informStrSB;
        List<object> paramObjs;
        List<Srlz_SkillInform.ParamType> paramTypes;

        PlayManager.Instance.GetSkillInformStr(informDataL, out val, out informStrSB, out paramObjs, out paramTypes);




        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(_skillId), informStrSB.ToString(), paramObjs.ToArray(), paramTypes.ToArray());
    }
}
