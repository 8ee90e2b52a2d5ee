/*
 * Gives a character a small chance to turn into another character id. Awake rolls the chance once,
 * outside PvP and outside play and loading states. Set stores the target id and calls Change at
 * once if the roll succeeded. Change re-initialises the stats as the target id and refreshes the
 * open status and character UI when this character is focused. Outside PvP it also notifies the
 * PvP and secret-shop managers. Change can also be called directly with isPvp true, which skips
 * the UI and notification steps.
 */
using UnityEngine;
using System;

public sealed class BornToAnother : D0_SkillBase
{
    private int _riseValue;
    private MySecurityInt _targetId;
    private bool _isChange;
    #region Awake, Start

    void Awake()
    {
        if (_isPvp || GetComponent<Character>().IsContain(Character.CharacType.ComposeChart) || TaldaNix.TaldaNixManager.IsNotPlayScene || GameManager.Instance.isLoadingIngame) return;
        // Rolls below 5 pass, so if Ran returns 0 to 99 about one roll in twenty marks the
        // character.
        if (RandomManager.GetRan().Ran(0, 100) < 5)
        {
            _isChange = true;
        }
    }

    void Start()
    {
        InitStart();
    }

    /// <summary>for pvp</summary>
    public void Change(bool isPvp)
    {
        // Read before ReInitStat, so the secret shop call below still gets the character's id from
        // before the change.
        int preId = _charac.id;

        int curId = _targetId.Value;
        if (PlayManager.Instance != null) PlayManager.Instance.MakeCleanCharacter(_charac);
        _charac.ReInitStat(curId, PlayManager.Instance.characterInform[curId], true);

        if (!isPvp)
        {
            if (PlayManager.Instance.statusUI.isActive && PlayManager.Instance.focusingCharac == _charac)
            {
                ShowStatus showStat = PlayManager.Instance.statusUI;
                if (PlayManager.Instance.characUI.gameObject.activeSelf)
                {
                    PlayManager.Instance.characUI.Init(false, _charac);
                    PlayManager.Instance.characUI.Invoke("UpdateInform", 0.01f);
                    // After the character UI is rebuilt for the new id, this forces a collection
                    // and unloads unreferenced assets, then queues UpdateCompose through
                    // CallToMainThread.
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();
                    System.GC.WaitForPendingFinalizers();
                    EmptySingleton<p_PlayManager>.Instance.CallToMainThread(PlayManager.Instance.characUI.UpdateCompose);
                }
                showStat.UpdateProfile(_charac);
            }
        }

        if (!isPvp)
        {
            if (Singleton<PvpManager>.Instance != null)
            {
                Singleton<PvpManager>.Instance.SendCUSTOM_BornToAnother(_charac.privateIdx);
            }
            PlayManager.Instance.ShowCharacWord(curId);
            if (Singleton<SecretShopManager>.Instance != null)
            {
                Singleton<SecretShopManager>.Instance.ComposedCharac(_charac, preId);
            }
        }
        _charac.run.UpdateTileBuff();
    }
    #endregion

    #region Public Methods

    public void Set(int skillId, MySecurityInt targetId)
    {
        BaseSet(skillId, null, 5);
        _targetId = targetId;
        // Change reads _targetId, so it must run after the assignment above. Whether it runs was
        // decided earlier in Awake.
        if (_isChange) Change(false);
        mySkillInform = new Srlz_SkillInform(GameManager.Instance.GetSkillName(skillId), Localization.Get("@CS_BornToAnother"), new object[] { GameManager.Instance.GetCharacName(targetId.Value) }, new Srlz_SkillInform.ParamType[1]);
    }

    public override void UpdateSkillInformValue()
    { }
    #endregion
}
