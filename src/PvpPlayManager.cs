/*
 * Sets up and runs the local side of a PvP match. Awake builds the portals, the level arrays and
 * the wave display. It also fills the monster and character pools of PvpMonsterManager and
 * PvpCharacManager by privateIdx, so their arrays must already exist. During play, SetMonPos lays
 * out monster paths and FixedUpdate steps monsters only while intervalTimerVal is negative.
 * UpdateMonCount tracks how many monsters are active, and SendTimerFrame is the base frame that
 * PvpMonsterManager measures its time offsets from.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpPlayManager : Singleton<PvpPlayManager>
{
    public const string s_PvpMonsterName = "mon_Pvp";
    public const string s_PvpMonsterBossName = "monBoss_Pvp";
    public const string s_PvpCharacName = "charac_Pvp";

    public System.Action<Character, int> ac_cp_monBonus;
    public System.Action<Character> ac_cp_monDieBonus;
    public System.Action<Character> ac_cp_bossKillBonus;
    public System.Action<Character> ac_cp_characBonus;

    public MySecurityFloat item_shootObjAccelPercent;

    public int[] classLevel; // gradeLevel * classCount
    public int[] gradeLevel;

    private MySecurityInt _monCount;
    /// <summary>
    /// Subtracted in UpdateMonCount so that event monsters, which GetMonCount also counts, do not
    /// add to the shown number.
    /// </summary>
    private int _eventObjCount; // 네트워크 이벤트 몬스터는 0이 아니다.
    private int _poppedMonsterCount;
    private int _bossStagePointer;
    private int _popCharCount;
    private bool _isDangerous;

    // 생성시 위치
    public static readonly Vector2 intervalMapPos = new Vector2(90, -45);
    private GameObject[] _monPortals;
    private GameObject _bossPortal;

    private MyRan monmyRan;


    public PvpShowWaveInformItem showWaveInformItem;

    public int intervalTimerVal;
    private bool _isReqSkip;
    private bool _isResSkip;

    void Awake()
    {
        monmyRan = RandomManager.GetRan();
        _instance = this;

        _eventObjCount = 0;
        _monCount = new MySecurityInt(0, MySecurity.MySecurityType.none);

        _monPortals = PlayManager.Instance.MakeMonPortals(intervalMapPos);
        _bossPortal = PlayManager.Instance.MakeBossPortal();

        // Eight class levels start at 0, and six grade levels start at 1.
        classLevel = new int[8];
        for (int i = 0; i < 8; i++)
        {
            classLevel[i] = 0;
        }

        gradeLevel = new int[6] { 1, 1, 1, 1, 1, 1 };
        

        showWaveInformItem = GameManager.Instance.LoadPrefab("Play/Pvp/PvpShowWaveInformItem", null, new Vector3(1002.8f, 18.5f, 0f), Vector3.one).GetComponent<PvpShowWaveInformItem>();
        showWaveInformItem.curMonNumSprite.UpdateNumber(true, 0);

        // 몬스터 풀 생성
        List<Character> mons = PlayManager.Instance.MakeMons(true, transform);
        for (int i = 0; i < mons.Count; i++)
        {
            Character mon = mons[i];
            // Pool slots come from each monster's own privateIdx, so PvpMonsterManager.Awake must
            // have allocated pvpMonArr before this runs.
            Singleton<PvpMonsterManager>.Instance.pvpMonArr[mon.privateIdx] = mon;

            Singleton<PvpMonsterManager>.Instance.pvpMonRunArr[mon.privateIdx] = mon.GetComponent<PvpMonsterRun>();
        }

        // Event monsters go into pvpMonArr only. Their pvpMonRunArr slot stays unset, which is why
        // the PvpMonsterManager receivers null-check it.
        mons = EventManager.Instance.MakeMons(true, transform);
        for (int i = 0; i < mons.Count; i++)
        {
            Character mon = mons[i];
            Singleton<PvpMonsterManager>.Instance.pvpMonArr[mon.privateIdx] = mon;
        }

        // 캐릭터 풀 생성
        List<Character> characs = PlayManager.Instance.MakeCharacs(true, transform);
        for (int i = 0; i < characs.Count; i++)
        {
            Character charac = characs[i];
            Singleton<PvpCharacManager>.Instance.pvpCharacArr[charac.privateIdx] = charac;
        }

        Singleton<DisplayManager>.Instance.MakeDisplayItem(DisplayWindowType.pvpSummon, 2);
    }

    public void SetMonPos(MonsterRun mr, int idx = 0)
    {
        // Both arrays get one entry per waypoint of the chosen path.
        mr.frame = new float[StageManager.Instance.monPath[idx].Length];
        mr.localPos = new Vector2[StageManager.Instance.monPath[idx].Length];

        mr.frame[idx] = 0;
        
        // Ran values in -50..50 are scaled by 0.01 to an offset of about half a unit. The same
        // offset is added to every waypoint, so the path shape and its segment lengths stay the
        // same.
        float anyX = monmyRan.Ran(-50, 50) * 0.01f;
        float randomRange = monmyRan.Ran(-50, 50) * 0.01f;
        mr.localPos[0] = intervalMapPos + StageManager.Instance.monPath[idx][0] + Vector2.up * (PlayManager.Instance.MapIntervalY + 1.1f) + new Vector2(anyX, randomRange);

        float fullFrame = 0;
        
        for (int i = 1; i < StageManager.Instance.monPath[idx].Length; i++)
        {
            mr.localPos[i] = intervalMapPos + StageManager.Instance.monPath[idx][i] + Vector2.up * (PlayManager.Instance.MapIntervalY + 1.1f) + new Vector2(anyX, randomRange);
            // The frame for each waypoint is the running path length times 20: segments of 3 and 2
            // units give frames 60 and 100.
            fullFrame += Vector2.Distance(mr.localPos[i], mr.localPos[i - 1]) * 20;
            mr.frame[i] = fullFrame;
        }
    }

    void FixedUpdate()
    {
        // A negative value counts up by one each fixed step. For example, -3 runs three monster
        // and parallel updates and then stops at 0.
        if (intervalTimerVal < 0)
        {
            intervalTimerVal += 1;
            PlayManager.Instance.MonsterFixedUpdate();
            Singleton<ParallelManager>.Instance.FixedUpdate();
        }
    }


    public void OpenMonPortal()
    {
        for (int i = 0; i < _monPortals.Length; i++)
        {
            // Deactivating first makes activation fire again even on a portal that is already
            // active.
            _monPortals[i].SetActive(false);
            _monPortals[i].SetActive(true);
        }
    }

    public void CloseMonPortal()
    {
        for (int i = 0; i < _monPortals.Length; i++)
        {
            _monPortals[i].GetComponent<ChildScaleDown>().PlayScaleDown();
        }
    }

    public void OpenBossPortal(Vector3 pos)
    {
        _bossPortal.transform.position = pos;
        _bossPortal.SetActive(true);
    }

    private int GetMonCount()
    {
        if (Singleton<PvpMonsterManager>.Instance == null)
            return 0;

        int count = Singleton<PvpMonsterManager>.Instance.pvpMonArr.Length;
        int realCount = 0;

        // Index 0 is skipped, and the scan stops at the first null slot, so it counts only a
        // contiguous run of pooled monsters from index 1. Inactive monsters are skipped, not
        // counted.
        for (int i = 1; i < count; i++)
        {
            Character mon = Singleton<PvpMonsterManager>.Instance.pvpMonArr[i];

            if (mon == null)
                break;
            if (!mon.isActive)
                continue;

            realCount++;
        }

        return realCount;
    }

    public void UpdateMonCount()
    {
        int eventTypeCount = _eventObjCount;

        int count = GetMonCount();

        // Event monsters are excluded: for example, 12 active with 2 event objects shows 10.
        _monCount.Value = count - eventTypeCount;

        showWaveInformItem.curMonNumSprite.UpdateNumber(true, _monCount.Value);

        if (_monCount.Value <= 0)
        {
        }
        else
        {
            // At or below 0, and above MaxMonCount, the danger flag is left as it is.
            if (_monCount.Value > StageManager.Instance.MaxMonCount.Value)
            {
            }
            else if (_isDangerous && _monCount.Value < Mathf.RoundToInt(StageManager.Instance.MaxMonCount.Value * 0.85f))
            {
                _isDangerous = false;
            }
            else if (!_isDangerous && _monCount.Value >= Mathf.RoundToInt(StageManager.Instance.MaxMonCount.Value * 0.85f))
            {
                _isDangerous = true;
            }
        }
    }

    
    public void OnFastForward()
    {
        // A skip is requested at most once, and never when StageLevel is at or past the length of
        // waveTimerFrame.
        if (_isReqSkip || PlayManager.Instance.StageLevel.Value >= StageManager.Instance.waveTimerFrame.Length)
            return;

        _isReqSkip = true;
    }

    public int EventObjCount
    {
        get { return _eventObjCount; }
        set { _eventObjCount = value; }
    }

    private int _sendTimerFrame;

    /// <summary>
    /// Base frame that PvpMonsterManager subtracts from PlayManager.TimerFrame to get the time
    /// offsets it sends.
    /// </summary>
    public int SendTimerFrame
    {
        get { return _sendTimerFrame; }
        set { _sendTimerFrame = value; }
    }

    public void SendGameEnd(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher, int isWin)
    {
        // The result is a single digit, read back by RecvGameEnd.
        pvpSend.EncryptData(1, isWin, ref byteList, ref curByte, ref curCipher);
    }

    public void RecvGameEnd(PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        int isWin = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
        // A negative value is ignored. Otherwise 0 calls GameOver(true) and any other value calls
        // GameOver(false).
        if (isWin < 0)
            return;

        if(isWin == 0)
            PlayManager.Instance.GameOver(true);
        else
            PlayManager.Instance.GameOver(false);
    }
}
