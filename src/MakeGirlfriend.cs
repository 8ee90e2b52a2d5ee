/*
 * Sells the owner once a random lifetime chosen in Set has been counted out, one tick per fixed
 * update, outside PvP and compose charts.
 */
using UnityEngine;



public class MakeGirlfriend : D0_SkillBase
{
    MySecurityInt _curFrame;
    MySecurityInt _lifeFrame;

    System.Random getrandom;


    void Start()
    {
        InitStart();

        if (TaldaNix.TaldaNixManager.IsNotPlayScene)
        {
            return;
        }

        // During in-game loading the counters stay unset, so MyFixedUpdate does nothing until they
        // exist.
        if (GameManager.Instance.isLoadingIngame)
        {
            return;
        }

        if (_lifeFrame == null)
        {
            // A default of 6000 applies when Set was not called.
            _lifeFrame = new MySecurityInt(6000);
        }

        if (_curFrame == null)
        {
            _curFrame = new MySecurityInt(0);
        }
    }

    public override void Destroyed(Component comp, bool isImmediate)
    {
        base.Destroyed(comp, isImmediate);
    }

    void OnEnable()
    {
        AddOnlyPlaySceneFixedUpdate();
    }
    void OnDisable()
    {
        DelOnlyPlaySceneFixedUpdate();
    }

    public override void MyFixedUpdate()
    {
        if (_curFrame == null)
        {
            return;
        }

        if (_charac.IsContain(Character.CharacType.ComposeChart) || _isPvp)
        {
            return;
        }

        _curFrame.Value++;
        // Once the count reaches the lifetime, a line of text is shown and the character is sold.
        if (_curFrame.Value >= _lifeFrame.Value)
        {
            if (_charac != null)
            {
                PlayManager.Instance.LetsShowWord(Localization.Get("@CS_MakeGirlfriendConversation"));

                _charac.Sell(true);
            }
        }
    }

    public void Set(int skillId, int minSeconds, int maxSeconds)
    {
        BaseSet(skillId, null);

        getrandom = new System.Random();

        // percent falls in 0..0.9999. For example, 60 to 120 seconds with 0.5 gives 90 seconds,
        // which is 5400 ticks.
        float percent = getrandom.Next(0, 10000) * 0.0001f;

        int second = minSeconds + Mathf.RoundToInt((maxSeconds - minSeconds) * percent);

        _lifeFrame = new MySecurityInt(second * 60);

        mySkillInform = new Srlz_SkillInform(
            GameManager.Instance.GetSkillName(skillId),
             Localization.Get("@CS_MakeGirlfriend"),
            new object[] { minSeconds, maxSeconds },
            new Srlz_SkillInform.ParamType[2]);
    }

    public override void UpdateSkillInformValue()
    {
    }
}
