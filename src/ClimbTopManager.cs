/*
 * Gathers score parts for the climb mode while a game runs, then turns them into one result set
 * when the game ends. Awake creates every counter before Start subscribes the handlers to
 * PlayManager and EventManager events, so no handler meets an unset field. During play the
 * handlers add up skip seconds, kills, the stone score and raid quest points. At game over,
 * GameEnd works out the compose and kill bonuses and hands five values to StageManager; the kill
 * count is only used inside the kill bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClimbTopManager : Singleton<ClimbTopManager> {
    protected MySecurityInt _composeScore;
    protected MySecurityInt _killScore;
    protected MySecurityInt _destroyStoneScore;
    protected MySecurityInt _questScore;
    protected MySecurityInt _killCount;
    protected MySecurityInt _totalSkipTime;

    void Awake() {
        _instance = this;
        _composeScore = new MySecurityInt(0, MySecurity.MySecurityType.none);
        _destroyStoneScore = new MySecurityInt(0, MySecurity.MySecurityType.none);
        _questScore = new MySecurityInt(0, MySecurity.MySecurityType.none);
        _killScore = new MySecurityInt(0, MySecurity.MySecurityType.none);
        _totalSkipTime = new MySecurityInt(0, MySecurity.MySecurityType.none);
        _killCount = new MySecurityInt(0, MySecurity.MySecurityType.none);
    }

    void Start() {
        PlayManager.Instance.ac_np_MonCountUpdate += AutoSkip;
        PlayManager.Instance.ac_np_waveBonus += SumSkipTime;
        EventManager.Instance.destroyedAllStoneAction += DestroyAllStone;
        EventManager.Instance.shutdownEventAction += ClearQuest;
        PlayManager.Instance.ac_np_GameOverBonus += GameEnd;
        PlayManager.Instance.ac_cp_monDieBonus += KillCount;
    }

    /// <summary>
    /// Moves to the next stage once no monsters remain and none are still being spawned.
    /// </summary>
    void AutoSkip(int curMonCount) {
        if (curMonCount <= 0 && !PlayManager.Instance.IsPoppingMonsters) {
            PlayManager.Instance.LetsGoToNextStage();
        }
    }

    void KillCount(Character charac) {
        // Locks on the counter object itself around the increment.
        lock (_killCount) {
            _killCount.Value++;
        }
    }

    void SumSkipTime(int stageLevel, int restSecs) {
        _totalSkipTime.Value += restSecs;
    }

    /// <summary>
    /// Starts from zero on each call, so calling it again gives the same total rather than adding
    /// to it.
    /// </summary>
    void ComposeBonus() {
        List<int> composedCheckList = new List<int>();

        _composeScore.Value = 0;
        foreach (Character c in CharacManager.Instance.characList) {
            // Each character id scores once, so duplicates of the same id add nothing.
            if (composedCheckList.Contains(c.id))
                continue;

            composedCheckList.Add(c.id);
            // Grade 4 gives 20, grade 5 gives 70, grade 6 gives 200, and any other grade gives 0.
            switch (c.grade) {
                case 4:
                    _composeScore.Value += 20;
                    break;
                case 5:
                    _composeScore.Value += 70;
                    break;
                case 6:
                    _composeScore.Value += 200;
                    break;
            }
        }

        if (_composeScore.Value > 2500)
            _composeScore.Value = 2500;
    }

    void DestroyAllStone(int stoneId) {
        int stageLevel = PlayManager.Instance.StageLevel.Value;
        // From stage 110 onward this returns without changing the score, which keeps whatever
        // value it had before.
        if (stageLevel >= 110)
            return;
        // Overwrites rather than adds; at stage 50 the score is 2500 - 5000/5 = 1500, and at stage
        // 109 it is 320.
        _destroyStoneScore.Value = 2500 - stageLevel * 100 / 5;
    }

    void ClearQuest(bool isClear, DisplayQuestItem dqi) {
        if (!isClear) return;
        // Only quests whose type value is 390 or more count, and only when cleared; at 200 each
        // with a cap of 2000, ten such quests reach the maximum.
        bool IsRaid = dqi.questInform.questType.Value < 390 ? false : true;
        if (!IsRaid) return;
        _questScore.Value += 200;
        if (_questScore.Value > 2000)
            _questScore.Value = 2000;
    }

    void KillBonus() {
        MySecurityInt[] kills = StageManager.Instance.MvpKills;
        // Fills null slots in the shared StageManager array in place, so later readers of that
        // array see zeros.
        for (int i = 0; i < kills.Length; i++) {
            if (kills[i] == null)
                kills[i] = new MySecurityInt(0, MySecurity.MySecurityType.none);
        }

        int sum = 0;
        for (int i = 0; i < kills.Length; i++) {
            sum += kills[i].Value;
        }

        // Ratio of kills by the tracked top units to all kills counted by KillCount.
        float averageKillPercentage = _killCount.Value == 0 ? 0 : (float)sum / _killCount.Value;
        // Share of the first slot in that sum; when the sum is zero this starts at 0 and the clamp
        // below raises it to 0.4.
        float mvpKillPercentage = kills.Length > 0 && sum != 0 ? (float)kills[0].Value / sum : 0;
        if (mvpKillPercentage < 0.4f)
            mvpKillPercentage = 0.4f;
        else if (mvpKillPercentage > 0.9f)
            mvpKillPercentage = 0.9f;

        //평균 팀킬(최고킬x(전체 킬에 대한 최고킬 비율)) 퍼센트에 대한 보상
        float a, b;
        if (averageKillPercentage <= 0.5f) {
            a = 0; b = 0;
        } else if (averageKillPercentage <= 0.6f) {
            a = 3; b = 1;
        } else if (averageKillPercentage <= 0.7f) {
            a = 5; b = 1;
        } else if (averageKillPercentage <= 0.8f) {
            a = 7; b = 1.6f;
        } else if (averageKillPercentage <= 0.9f) {
            a = 10; b = 2;
        } else {
            a = 15; b = 2;
        }

        //보상 = [X + ((최고킬 비율 - 0.5)/0.1) x Y + Y ] X 100
        //단, 최고킬비율: 최소40% ~ 최대90% 까지로 간주
        _killScore.Value = Mathf.RoundToInt((a + (mvpKillPercentage - 0.5f) / 0.1f * b + b) * 100);
    }

    void GameEnd(int isClear) {
        ComposeBonus();
        KillBonus();

        // Stores the order skip time, compose, kill, stone and quest, which readers of
        // climbTopDatas depend on.
        StageManager.Instance.climbTopDatas = new MySecurityInt[] { _totalSkipTime, _composeScore, _killScore, _destroyStoneScore, _questScore, };
    }
}
