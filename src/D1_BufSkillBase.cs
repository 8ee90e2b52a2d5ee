/*
 * Base for buff skills that push a buff onto characters through a manager-wide buffAction
 * delegate. PvP skills use PvpCharacManager's list and delegate, and others use CharacManager's.
 * GameManager is told when the buff is referenced on init and when it is destroyed. SetBuff
 * subscribes GiveBuff and applies it right away. UpdateBuff unsubscribes it and reruns the
 * remaining handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class D1_BufSkillBase : D0_SkillBase
{
    protected BuffType _buffType;
    protected float _range;
    protected float _rangePow;
    protected MySecurityFloat _buffLevel;
    protected int _buffPId;
    protected List<Character> _characList;

    public override void Destroyed(Component comp, bool isImmediate) {
        GameManager.Instance.DestroyedBuff(_skillId);
        base.Destroyed(comp, isImmediate);
    }

    #region [ 초기화 ]
    /* 초기화 */
    public override void InitStart() {
        base.InitStart();
        GameManager.Instance.ReferenceBuff(_skillId);
    }

    /// <summary>
    /// A new buff instance id is drawn only outside in-game loading, so a reload keeps the old one.
    /// </summary>
    protected void SetBuff() {
        if(GameManager.Instance.isLoadingIngame == false) {
            _buffPId = PlayManager.Instance.bufPIdPointer++;
        }
        if(_isPvp) {
            _characList = Singleton<PvpCharacManager>.Instance.pvpCharacList;
            Singleton<PvpCharacManager>.Instance.buffAction += GiveBuff;
        } else {
            _characList = CharacManager.Instance.characList;
            CharacManager.Instance.buffAction += GiveBuff;
        }

        // The subscription alone does not cover characters already listed, so each of them gets
        // GiveBuff now.
        for(int i = 0; i < _characList.Count; i++) {
            GiveBuff(_characList[i]);
        }
    }

    /* 버프를 업데이트 */
    protected void UpdateBuff() {
        // After this skill's GiveBuff is removed, invoking buffAction reapplies every other
        // subscribed buff to each listed character. The null check matters because invoking an
        // empty delegate throws.
        if(_isPvp && Singleton<PvpCharacManager>.Instance != null) {
            Singleton<PvpCharacManager>.Instance.buffAction -= GiveBuff;
            if(Singleton<PvpCharacManager>.Instance.buffAction != null && _characList != null) {
                for(int i = 0; i < _characList.Count; i++) {
                    if(_characList[i] != null) {
                        Singleton<PvpCharacManager>.Instance.buffAction(_characList[i]);
                    }
                }
            }
        } else if(_isPvp == false && CharacManager.Instance != null) {
            CharacManager.Instance.buffAction -= GiveBuff;
            if(CharacManager.Instance.buffAction != null && _characList != null) {
                for(int i = 0; i < _characList.Count; i++) {
                    if(_characList[i] != null) {
                        CharacManager.Instance.buffAction(_characList[i]);
                    }
                }
            }
        }
    }
    #endregion


    /* 버프 부여 */
    public virtual void GiveBuff(Character charac) {

    }
}
