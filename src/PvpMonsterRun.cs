/*
 * Keeps a PvP monster in step with positions reported by the other side. RecvedDebuff records
 * stun-like and ice debuffs in a ring log, then estimates where the monster is now by adding the
 * distance run since sentTime at the speed those debuffs allowed. Small gaps are stored and worked
 * off in Update one run step at a time, while gaps over 100 snap the position.
 */
using UnityEngine;

public class PvpMonsterRun : MonoBehaviour
{
    /// <summary>
    /// The log holds 5 entries of 3 ints each (start frame, end frame, speed percent), 15 ints in
    /// all.
    /// </summary>
    private const int LEN_LOGCOUNT = 5;
    private const int LEN_LOGDATA = 3;
    private const int LEN_LOGSTORAGE = 15;

    private MonsterRun _monRun;
    private float _intervalDistanceRun;
    
    private int[] _debufLog;
    private int _debufP = 0;
    private int _len_Log;

    void Awake()
    {
        _monRun = GetComponent<MonsterRun>();
        _debufLog = new int[LEN_LOGSTORAGE];
        _debufP = 0;
    }

    void OnEnable()
    {
        for (int i = 0; i < LEN_LOGSTORAGE; i++) {
            _debufLog[i] = 0;
        }
    }

    void Update()
    {
        ProcessPvpRun();
    }

    private void ProcessPvpRun()
    {
        float proportion = _monRun.IceAndHasteAmount;
        if (proportion > 0.99f) {
            proportion = 0.99f;
        }
        float curMonRunSpeed = _monRun.RunSpeed - (_monRun.RunSpeed) * (proportion);
        // Corrects only while the gap is at least two steps, moving one step per Update toward the
        // estimate so that small jitter is left alone.
        if (Mathf.Abs(_intervalDistanceRun) >= curMonRunSpeed*2) {
            if (_intervalDistanceRun > 0) {
                _intervalDistanceRun -= curMonRunSpeed;
                _monRun.AddFrame(1);
            } else {
                _intervalDistanceRun += curMonRunSpeed;
                _monRun.AddFrame(-1);
            }
        }
    }

    public void RecvedDebuff(int sentTime, float totDisRun, DebuffType debufType, 
                          int durationTime, float bufLv)
    {
        switch(debufType)
        {
            case DebuffType.airBone:
            case DebuffType.bind:
            case DebuffType.stun:
                // Stun, bind and airborne record speed 0. Each entry takes 3 slots, and the write
                // index wraps after the fifth entry, overwriting the oldest.
                _debufLog[_debufP++] = sentTime;
                _debufLog[_debufP++] = sentTime + durationTime;
                _debufLog[_debufP++] = 0;
                if (_debufP >= LEN_LOGSTORAGE) {
                    _debufP = 0;
                }
                break;
            case DebuffType.ice:
                _debufLog[_debufP++] = sentTime;
                _debufLog[_debufP++] = sentTime + durationTime;
                // bufLv is read as a slow percent, so 30 stores 70 percent of speed.
                _debufLog[_debufP++] = 100 - Mathf.RoundToInt(bufLv);
                if (_debufP >= LEN_LOGSTORAGE) {
                    _debufP = 0;
                }
                break;
            default:
                break;
        }
        
        CalculateCurPos(sentTime, totDisRun);
    }
    
    
    private void CalculateCurPos(int sentTime, float totDisRun) 
    {
        // Each lagged frame uses the lowest speed percent among log entries active at that frame,
        // or 100 when none is active; a 0 ends the search. With a lag of 3 and an ice entry of 70
        // over all three frames, the estimate gains 3*RunSpeed*0.7.
        int frameLag = PlayManager.Instance.TimerFrame - sentTime;//1.5초(90)
        if (frameLag < 0) { frameLag = 0; }
        int[] debufDetail = new int[frameLag];
        for (int i = 0; i < frameLag; i++){
            int min = 100;
            for (int j = 0; j < LEN_LOGCOUNT; j++) {
                int P = j*3;
                if (_debufLog[P] < sentTime && sentTime <= _debufLog[P+1]) {
                    if (_debufLog[P+2] == 0) {
                        min = 0;
                        break;
                    }
                    if (_debufLog[P+2] < min) {
                        min = _debufLog[P+2];
                    }
                }
            }
            debufDetail[i] = min;
            sentTime++;
        }
        
        for (int i = 0; i < frameLag; i++) {
            if (debufDetail[i] == 0) { continue; }
            totDisRun += _monRun.RunSpeed * debufDetail[i] * 0.01f;
        }
        
        float RD = totDisRun - _monRun.TotDistanceRun;
        // Gaps over 100 are set directly on the main thread; smaller ones become the backlog that
        // ProcessPvpRun works off.
        if (Mathf.Abs(RD) > 100f) {
            _intervalDistanceRun = 0f;
            _monRun.SetFromTotDistance((int)totDisRun, true);
        } else {
            _intervalDistanceRun = RD;
        }
    }
}
