using UnityEngine;

/// <summary>
/// Game-wide switches read by the play scene.
/// IsPvp: the current play is a versus match; PlayManager builds the PvpManager and the match
/// connection when it is set, and the single-player paths check it everywhere else.
/// IsIgnorePlayEffect: low spec mode, skill effects are not shown. It is the "isLowSpec" option
/// that StopUI saves; PlayManager.OnMode and StopUI change it.
/// IsUseMultiThread: the attack, run and shoot managers work on their worker threads. It is the
/// "IsUseMultiThread" option (on by default) that OptionWindow toggles and saves.
/// Both options are read from PlayerPrefs on first use, so they hold the saved setting even
/// before the screens that load them have run.
/// </summary>
public static class DefineManager
{
    public static bool IsPvp;

    static bool? _isIgnorePlayEffect;
    static bool? _isUseMultiThread;

    public static bool IsIgnorePlayEffect
    {
        get
        {
            if (_isIgnorePlayEffect == null)
                _isIgnorePlayEffect = PlayerPrefs.GetInt("isLowSpec", 0) == 1;
            return _isIgnorePlayEffect.Value;
        }
        set { _isIgnorePlayEffect = value; }
    }

    public static bool IsUseMultiThread
    {
        get
        {
            if (_isUseMultiThread == null)
                _isUseMultiThread = PlayerPrefs.GetInt("IsUseMultiThread", 1) == 1;
            return _isUseMultiThread.Value;
        }
        set { _isUseMultiThread = value; }
    }
}
