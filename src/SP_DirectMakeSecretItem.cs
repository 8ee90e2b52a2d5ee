/*
 * Hooks the secret shop's make action so that each make has level * percentUnit_100 percent chance
 * to finish at once. If no SecretShopManager exists when InGameInit runs, the hook is attached
 * later on the start bonus event; outside PvP only.
 */
using UnityEngine;

public class SP_DirectMakeSecretItem : SkillPointBase
{
    public int percentUnit_100;

    MySecurityInt _resultPercent;

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_DirectMakeSecretItemText"), level * percentUnit_100, percentUnit_100));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;

        BaseInGameInit();

        // This is an integer percent: level 3 with percentUnit_100 5 gives 15.
        _resultPercent = new MySecurityInt(level * percentUnit_100, MySecurity.MySecurityType.none);

        if (Singleton<SecretShopManager>.Instance != null)
            Singleton<SecretShopManager>.Instance.makeAction += FF;
        else
            PlayManager.Instance.ac_np_startBonus += MyStart;
    }

    void MyStart(int c)
    {
        if (Singleton<SecretShopManager>.Instance != null)
            Singleton<SecretShopManager>.Instance.makeAction += FF;
    }

    /// <summary>
    /// Returns 0 frames on a win, otherwise the timerFrame passed in unchanged; the draw comes from
    /// a new System.Random, not from RandomManager.
    /// </summary>
    int FF(int isShowMsg, int timerFrame)
    {
        if (new System.Random().Next(0, 100) < _resultPercent.Value)
        {
            // The message is shown only when the caller passes isShowMsg above 0.
            if (isShowMsg > 0)
                EventManager.Instance.ShowInformToScreenCenter(s_Inform, Localization.Get("@MakeDone"), null);

            return 0;
        }

        return timerFrame;
    }
}
