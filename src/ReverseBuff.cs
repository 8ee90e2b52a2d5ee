/*
 * While active, flips the isReverse flags of BuffManager, DebuffManager and TileBuffManager. It
 * also negates the level of buffs already on characters and on monsters listed by the owner's
 * EnemyDetector, reapplying each one so its effect changes sign. During in-game loading only the
 * flags are flipped, later, through loadCompAction. Destroyed negates the buffs back and flips the
 * flags again. Outside play scenes, for ComposeChart characters and in PvP, nothing is changed.
 */
using UnityEngine;

public class ReverseBuff : D0_SkillBase
{
    private void LoadComp()
    {
        // This loading path flips only the flags; no existing buffs are negated.
        BuffManager.isReverse = !BuffManager.isReverse;
        DebuffManager.isReverse = !DebuffManager.isReverse;
        TileBuffManager.isReverse = !TileBuffManager.isReverse;
        MonoBehaviour.print("Set Rev = " + BuffManager.isReverse);
    }

    private void Start()
    {
        InitStart();
        if (TaldaNix.TaldaNixManager.IsNotPlayScene || _charac.IsContain(Character.CharacType.ComposeChart) || _isPvp)
            return;

        if (GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.loadCompAction += LoadComp;
            return;
        }
        else
        {
            BuffManager.isReverse = !BuffManager.isReverse;
            DebuffManager.isReverse = !DebuffManager.isReverse;
            TileBuffManager.isReverse = !TileBuffManager.isReverse;
            MonoBehaviour.print("Set Rev = " + BuffManager.isReverse);


            foreach (var myCharac in CharacManager.Instance.characList)
            {
                var bufs = myCharac.Buffs;
                for (int bIdx = 0, bLenth = bufs.Count; bIdx < bLenth; ++bIdx)
                {
                    // Iteration stops at the first null entry and does not skip past it.
                    if (bufs[bIdx] == null)
                        break;
                    var buff = bufs[bIdx];
                    // The effect is unset using the old level and set again after negation, so the
                    // applied stats change sign cleanly.
                    buff.UnSetBuff();
                    buff.bufLevel.Value = -buff.bufLevel.Value;
                    buff.SetBuff();
                }
            }

            if (_charac.enemyDtr == null)
                _charac.enemyDtr = _charac.go.AddComponent<EnemyDetector>();

            try
            {
                // This is always true here, because the loading case returned earlier.
                if (!GameManager.Instance.isLoadingIngame)
                    foreach (var mon in _charac.enemyDtr.monList)
                    {
                        var bufs = mon.Buffs;
                        for (int bIdx = 0, bLenth = bufs.Count; bIdx < bLenth; ++bIdx)
                        {
                            if (bufs[bIdx] == null)
                                break;
                            var buff = bufs[bIdx];
                            // hpRegen debuffs are skipped, matching HideGiveDebuff, which never
                            // negates hpRegen.
                            if (buff.debuffType == DebuffType.hpRegen)
                                continue;
                            buff.UnSetBuff();
                            buff.bufLevel.Value = -buff.bufLevel.Value;
                            buff.SetBuff();
                        }
                    }
            }
            catch (System.Exception e)
            {
                Debug.Log("ReverseBuff Err = " + e);
            }
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        // Uses the same conditions as Start, so skipped cases leave the flags and buffs untouched.
        if (!TaldaNix.TaldaNixManager.IsNotPlayScene && !_charac.IsContain(Character.CharacType.ComposeChart) && !_isPvp)
        {
            // Character buffs are negated back before the flags flip, and monster buffs after.
            foreach (var myCharac in CharacManager.Instance.characList)
            {
                var bufs = myCharac.Buffs;
                for (int bIdx = 0, bLenth = bufs.Count; bIdx < bLenth; ++bIdx)
                {
                    if (bufs[bIdx] == null)
                        break;
                    var buff = bufs[bIdx];
                    buff.UnSetBuff();
                    buff.bufLevel.Value = -buff.bufLevel.Value;
                    buff.SetBuff();
                }
            }

            BuffManager.isReverse = !BuffManager.isReverse;
            DebuffManager.isReverse = !DebuffManager.isReverse;
            TileBuffManager.isReverse = !TileBuffManager.isReverse;


            try
            {
                // Any exception here is logged instead of thrown, so base.Destroyed still runs.
                foreach (var mon in _charac.enemyDtr.monList)
                {
                    var bufs = mon.Buffs;
                    for (int bIdx = 0, bLenth = bufs.Count; bIdx < bLenth; ++bIdx)
                    {
                        if (bufs[bIdx] == null)
                            break;
                        var buff = bufs[bIdx];
                        if (buff.debuffType == DebuffType.hpRegen)
                            continue;
                        buff.UnSetBuff();
                        buff.bufLevel.Value = -buff.bufLevel.Value;
                        buff.SetBuff();
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("ReverseBuff Err = " + e);
            }
        }
        base.Destroyed(comp, isImmediate);
    }

    public void Set(int skillId)
    {
        base.BaseSet(skillId, null);
        // The info text takes no parameters.
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_ReverseBuff"), new object[0],
            new Srlz_SkillInform.ParamType[0], 0);
    }

    public override void UpdateSkillInformValue()
    {

    }
}
