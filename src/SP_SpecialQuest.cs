/*
 * Outside PvP, adds a jewel-reward quest type to the event list and reports completed jewel quests
 * to the server. The added type's weight grows with hearts used. MyStart hooks quest shutdown and
 * MyStart2 inserts the weighted type. Success records the reward count and defers to the main
 * thread. Successs toggles a PlayerPrefs flag, removing the added type on every second success,
 * then sends the request behind a loading overlay.
 */
using System.Collections.Generic;
using UnityEngine;

public class SP_SpecialQuest : SkillPointBase
{
    public float    percentUnit;

    private float _resultAtkRatePercent;
    private MySecurityFloat _resultPercentVal;
    private EventManager.MyEventType _eventType;

    private MySecurityInt _val;

#region MonoBehaviours

    void OnDestroy()
    {
        // Resetting the flag on destroy restarts the every-second-success alternation for the next
        // instance.
        PlayerPrefs.SetInt("sp_SpecialQuest", 0);
        print("Set 0!");
    }

    public override void Init(int level)
    {
        if (!BaseInit(level))
            return;

        informStringList.Add(string.Format(Localization.Get("@SP_SpecialQuestText"), level * percentUnit, percentUnit));
    }

    public override void InGameInit(int level, bool isPvp = false)
    {
        if (isPvp)
            return;
        
        _resultPercentVal = new MySecurityFloat(level * percentUnit * 0.01f);
        PlayManager.Instance.ac_np_startBonus += MyStart;
        PlayManager.Instance.ac_cp_FirstStartBonus += MyStart2;
    }

    void MyStart(int a)
    {
        EventManager.Instance.shutdownEventAction += Success;
    }

    void MyStart2(Character nullChar)
    {
        int tt = 0;

        foreach (var e in EventManager.Instance.eventTypeList)
        {
            tt += e.percentVal;
        }

        // The weight x gives the new entry a share val2 of the new total. With tt 90 and val2 0.1,
        // x = 90 * 0.1 / 0.9 = 10, which is 10 of 100.
        float val2 = StageManager.Instance.usedHeart * _resultPercentVal.Value;
        int x = Mathf.RoundToInt(tt * val2 / (1 - val2));
        
        _eventType = new EventManager.MyEventType(RewardsType.jewel, x, 1, 3);
        EventManager.Instance.eventTypeList.Add(_eventType);
    }

    void Success(bool isClear, DisplayQuestItem dqi)
    {
        // Stored for Successs, which runs later on the main thread.
        _val = dqi.questInform.rewardCount;

        if (dqi.questInform.rewardType != RewardsType.jewel)
            return;

        EmptySingleton<p_PlayManager>.Instance.CallToMainThread(Successs);
    }

    void Successs()
    {
        int showPopupFlag = PlayerPrefs.GetInt("sp_SpecialQuest", 0);

        // The flag alternates. One success sets it to 1; the next resets it to 0 and removes the
        // added quest type.
        if (showPopupFlag == 1)
        {
            PlayerPrefs.SetInt("sp_SpecialQuest", 0);
            EventManager.Instance.eventTypeList.Remove(_eventType);
        }
        else
            PlayerPrefs.SetInt("sp_SpecialQuest", 1);

        PlayManager.Instance.showLoading.SetActive(true);

        // The overlay shown above stays until this server callback hides it.
        ConnectServerBase.DirectTransmission_Ingame(new string[]
        {
            "userId", PlayerData.Instance.privateID,
            "type", id.ToString(),
            "val", _val.Value.ToString(),
        }, "ReqSuccessEffectPreCheck", delegate (Dictionary<string, object> res)
        {
            PlayManager.Instance.showLoading.SetActive(false);
        });
    }
#endregion
}
