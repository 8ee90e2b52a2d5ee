/*
 * Keeps the PvP monster pool and carries monster state between the two peers as digit-encoded
 * updates. The Send methods record pop, debuff, hit and kill events in five per-monster slots of
 * _sendInforms and mark the monster index in _needSendIdxs. Hit and kill calls are first queued
 * under a lock, and Update moves them into the slots on the main thread. SendMonUpdates writes the
 * pending slots of every marked monster and then clears them. RecvMonUpdates parses the same
 * layout and hands each record to a Recv method, which applies it to the matching monster in
 * pvpMonArr.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpMonsterManager : Singleton<PvpMonsterManager>
{
    /// <summary>
    /// Next id handed out by MonIdPointer; Awake starts it at 1.
    /// </summary>
    private int _monIdPointer;

    /// <summary>
    /// Monster pool indexed by each monster's privateIdx; PvpPlayManager fills it, and every Recv
    /// method bounds-checks the index against its length of 100.
    /// </summary>
    public Character[] pvpMonArr;
    /// <summary>
    /// Movement components in parallel with pvpMonArr; an entry stays null for monsters that have
    /// no PvpMonsterRun, so receivers check it before use.
    /// </summary>
    public PvpMonsterRun[] pvpMonRunArr;

    public List<Character> pvpMonsterList;
    /// <summary>
    /// Lists that GenMonster and DieMonster keep in step with pvpMonsterList, one Add or Remove per
    /// list for each spawn or death.
    /// </summary>
    public List<List<Character>> pvpMonAddDelList;
    

    /// <summary>
    /// Five slots per monster index, at monIdx * 5 + type: type 0 is a pop, 1 is a pop with
    /// distance, 2 holds debuffs, 3 is a hit and 4 is a kill. Index 7 therefore uses slots 35 to
    /// 39.
    /// </summary>
    public List<int[]>[] _sendInforms;
    /// <summary>
    /// Monster indices that have at least one non-empty slot; SendMonUpdates walks it in order and
    /// clears it afterwards.
    /// </summary>
    public List<int> _needSendIdxs;
    /// <summary>
    /// Hit and kill requests from other threads are held in these two lists under a lock until
    /// Update drains them on the main thread.
    /// </summary>
    private List<int[]> _sendHitList;
    private List<int[]> _sendDieList;

    // SC 한테 보낼때
    private const string s_PvpTree = "mon_Stone_Pvp";
    private const string s_PvpCrystal = "mon_E_Crystal_Pvp";
    private const string s_PvpCrip0 = "mon_E_Crip0_Pvp";
    
    /// <summary>
    /// Allocates every pool and buffer. Other components such as PvpPlayManager write into
    /// pvpMonArr, so this must run before they touch it.
    /// </summary>
    void Awake()
    {
        _instance = this;

        _monIdPointer = 1;
        pvpMonArr = new Character[100];
        pvpMonRunArr = new PvpMonsterRun[100];
        pvpMonsterList = new List<Character>();
        pvpMonAddDelList = new List<List<Character>>();

        // 500 slot lists cover 100 monster indices times the five event types.
        int max = 500; //캐릭터 100
        _sendInforms = new List<int[]>[max];
        for (int i = 0; i < max; i++)
        {
            _sendInforms[i] = new List<int[]>();
        }
        _needSendIdxs = new List<int>();
        _sendHitList = new List<int[]>();
        _sendDieList = new List<int[]>();
    }

    /// <summary>
    /// Drains the locked queues once per frame into _sendInforms, so that the slot lists and
    /// _needSendIdxs are only changed on the main thread.
    /// </summary>
    void Update()
    {
        // Main Thread가 아닌 곳에서 보낼때
        if (_sendHitList.Count > 0)
        {
            lock (_sendHitList)
            {
                // The lock is held for the whole loop and the Clear, so items added by another
                // thread during the drain wait until it ends and are not lost.
                for (int i = 0; i < _sendHitList.Count; i++)
                    SendHitFromSubThread(_sendHitList[i][0], _sendHitList[i][1]);
                _sendHitList.Clear();
            }
        }

        if (_sendDieList.Count > 0)
        {
            lock (_sendDieList)
            {
                for (int i = 0; i < _sendDieList.Count; i++)
                    SendDieFromSubThread(_sendDieList[i][0], _sendDieList[i][1]);
                _sendDieList.Clear();
            }
        }
    }

    /*
     *  충돌처리할때 몬스터 따로 빼기 위해
     */
    public void GenMonster(Character newMon)
    {
        // List.Add does not reject duplicates, so calling this twice for one monster lists it
        // twice.
        pvpMonsterList.Add(newMon);

        for (int i = 0; i < pvpMonAddDelList.Count; i++)
        {
            pvpMonAddDelList[i].Add(newMon);
        }
    }

    public void DieMonster(Character dieMon)
    {
        // List.Remove drops only the first match and does nothing if the monster is absent.
        pvpMonsterList.Remove(dieMon);

        for (int i = 0; i < pvpMonAddDelList.Count; i++)
        {
            pvpMonAddDelList[i].Remove(dieMon);
        }
    }

    /*
     * monsterList에서 고유할 번호 얻기.
     * 보낼때 순서대로 보낼건데 비동기로 처리하기 때문에 인덱스가 안맞을 수 있다.
     */
    public int MonIdPointer
    {
        get
        {
            // Post-increment: each read returns the current value and advances it, so the first
            // read gives 1 and the next gives 2.
            return _monIdPointer++;
        }
    }

    /*
     *  SC하고 싱크가 안맞으면 강제로 설정시킨다.
     */
    public Character CompulsionPopMonster(Character monCharacter)
    {
        // Stage levels appear to start at 1 while the monsterInform index starts at 0. Stage 1
        // maps to index 0, and anything below is clamped to 0.
        int level = PlayManager.Instance.StageLevel.Value - 1;
        if (level < 0)
            level = 0;

        MonsterInform mi = StageManager.Instance.monsterInform[level];
        if(mi == null)
            Debug.Log("MonInform Null! level = " + level);
        PlayManager.Instance.UpdateMonsterInform(monCharacter, mi);
        
        // The bonus callback is optional and always receives 0 as its second argument here.
        if (Singleton<PvpPlayManager>.Instance.ac_cp_monBonus != null)
            Singleton<PvpPlayManager>.Instance.ac_cp_monBonus(monCharacter, 0);

        // The object is activated only after its stats and bonus are applied.
        monCharacter.go.SetActive(true);
        return monCharacter;
    }

    public void SendPop(int monIdx, int monId, int totDistance = 0)
    {
        // The time value is the number of frames since SendTimerFrame. The wire gives it two
        // digits, so it is read back as 0 to 99, and the receiver adds its own base frame back on.
        if (totDistance > 0) // 몬스터가 생성되는 시점이 조금 달랐다. 이 시간을 전송
        {
            _sendInforms[monIdx * 5 + 1].Add(new int[] { monId, PlayManager.Instance.TimerFrame - Singleton<PvpPlayManager>.Instance.SendTimerFrame, totDistance });
        }
        else
        {
            _sendInforms[monIdx * 5].Add(new int[] { monId, PlayManager.Instance.TimerFrame - Singleton<PvpPlayManager>.Instance.SendTimerFrame });
        }

        // An index is listed once, however many slots it fills.
        if (!_needSendIdxs.Contains(monIdx))
            _needSendIdxs.Add(monIdx);
    }

    /// <summary>
    /// Arrays implement ICollection, so Count here is the array length; a null collection counts as
    /// out of range.
    /// </summary>
    private static bool IsInRange(System.Collections.ICollection collection, int idx)
    {
        return collection != null && idx >= 0 && idx < collection.Count;
    }

    private void RecvPopMonster(int monIdx, int monId, int sentTime, int totDistance)
    {
        if (!IsInRange(pvpMonArr, monIdx))
            return;
        Character mon = pvpMonArr[monIdx];
        if (mon == null)
            return;
        // A new monId is accepted only if it indexes monsterInform; an unchanged id skips that
        // check.
        if (monId != mon.id && !IsInRange(StageManager.Instance.monsterInform, monId))
            return;
        // An inactive monster on this side is force-spawned so both peers show it.
        if (!mon.isActive)
            CompulsionPopMonster(mon);
        
        if (monId != mon.id)
        {
            if (StageManager.Instance.monsterInform[monId] == null)
                Debug.Log("MonInform Null! monId = " + monId);
            PlayManager.Instance.UpdateMonsterInform(mon, StageManager.Instance.monsterInform[monId]);
        }

        // Passing DebuffType.none applies only the sent time and distance, which realigns the
        // monster's position on its path.
        if (pvpMonRunArr[monIdx] != null)
        {
            pvpMonRunArr[monIdx].RecvedDebuff(sentTime, totDistance, DebuffType.none, 0, 0);
        }
    }

    public void SendRecvDebuff(int monIdx, int debufType, int bufId, int bufLevel, int totDistanceRun, int durationFrame)
    {
        // Frames elapsed since the base frame; resending refreshes this on the existing entry.
        int rest = PlayManager.Instance.TimerFrame - Singleton<PvpPlayManager>.Instance.SendTimerFrame;
        List<int[]> list = _sendInforms[monIdx * 5 + 2];

        bool dupl = false;
        // Debuffs are keyed by bufId. A repeat updates distance, duration and time, but keeps the
        // type and level first recorded.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i][1] == bufId)
            {
                dupl = true;
                list[i][3] = totDistanceRun;
                // The wire field has three digits, so durations over 999 are sent as 0. The
                // receiver turns 0 into a near-endless duration, so a duration of 1500 arrives as
                // 200000000.
                list[i][4] = durationFrame > 999 ? 0 : durationFrame;
                list[i][5] = rest;
                break;
            }
        }

        // A duplicate is already pending in a non-empty slot, so its index is already listed.
        if (!dupl)
        {
            _sendInforms[monIdx * 5 + 2].Add(new int[] { debufType, bufId, bufLevel, totDistanceRun, durationFrame > 999 ? 0 : durationFrame, rest });

            if (!_needSendIdxs.Contains(monIdx))
                _needSendIdxs.Add(monIdx);
        }
    }

    private void RecvRecvDebuff(int monIdx, int debufType, int bufId, int bufLevel, int totDistanceRun, int durationFrame, int sentTime)
    {
        if (!IsInRange(pvpMonArr, monIdx))
            return;
        Character mon = pvpMonArr[monIdx];
        if (mon == null || !mon.isActive)
            return;

        // Frames that passed between sending and now. They are taken off the duration, so a
        // 300-frame debuff sent 20 frames ago runs 280 frames here.
        int rest = PlayManager.Instance.TimerFrame - sentTime;

        if (durationFrame <= 0) // 전송했을때 레스트가 0일땐 지속 버프
        {
            durationFrame = 200000000;
        }

        DebuffType dType = (DebuffType)debufType;
        DebuffManager.HideGiveDebuff(mon, null, dType, durationFrame - rest, bufLevel,  bufId, -2);

        if (pvpMonRunArr[monIdx] != null)
        {
            pvpMonRunArr[monIdx].RecvedDebuff(sentTime, totDistanceRun, dType, durationFrame, bufLevel);
        }
    }

    public void SendHit(int monIdx, int curHpPercent)
    {
        lock (_sendHitList)
        {
            // The value is in hundredths of a percent and is stored one lower. A full 10000
            // becomes 9999 and fits the four-digit field; RecvMonUpdates adds the 1 back.
            _sendHitList.Add(new int[] { monIdx, curHpPercent - 1});
        }
    }

    private void SendHitFromSubThread(int monIdx, int curHpPercent)
    {
        List<int[]> list = _sendInforms[monIdx * 5 + 3];
        if (list.Count > 0)
        {
            list[0][0] = curHpPercent; // 히트는 중복일 수 있으니 덮어 씌우기
        }
        else
        {
            _sendInforms[monIdx * 5 + 3].Add(new int[] { curHpPercent});

            if (!_needSendIdxs.Contains(monIdx))
                _needSendIdxs.Add(monIdx);
        }
    }

    private void RecvHit(int monIdx, int curHpPercent)
    {
        if (!IsInRange(pvpMonArr, monIdx))
            return;
        Character mon = pvpMonArr[monIdx];
        if (mon == null || !mon.isActive)
            return;

        // The value is read in 1/10000 units: 5000 sets CurHp to half of HP.
        mon.hp.CurHp = mon.hp.HP * (curHpPercent * 0.0001f);
        mon.hp.ShowDamaged();
    }

    public void SendDie(int monIdx, int killCharacIdx)
    {
        lock (_sendDieList)
        {
            // Only queued here; Update later calls SendDieFromSubThread on the main thread.
            _sendDieList.Add(new int[] { monIdx, killCharacIdx });
        }
    }

    private void SendDieFromSubThread(int monIdx, int killCharacIdx)
    {
        _needSendIdxs.Add(monIdx); // 히트와 다르게 수신자는 0의 값으로도 인식을 해야하기 때문에 무조건 메시지를 보내야한다.

        List<int[]> list = _sendInforms[monIdx * 5 + 4];
        if (list.Count > 0)
        {
            // The latest killer index replaces any earlier one still pending.
            list[0][0] = killCharacIdx; // 중복일 수 있으니 덮어 씌우기
        }
        else
        {
            _sendInforms[monIdx * 5 + 4].Add(new int[] { killCharacIdx });

            if (!_needSendIdxs.Contains(monIdx))
                _needSendIdxs.Add(monIdx);
        }
    }

    private void RecvDie(int monIdx, int killCharacIdx)
    {
        if (!IsInRange(pvpMonArr, monIdx))
            return;
        Character mon = pvpMonArr[monIdx];
        if (mon == null || !mon.isActive)
            return;
        // The killer index must fall inside pvpCharacArr; the entry found there is passed to Die
        // as is.
        if (!IsInRange(Singleton<PvpCharacManager>.Instance.pvpCharacArr, killCharacIdx))
            return;

        mon.hp.Die(Singleton<PvpCharacManager>.Instance.pvpCharacArr[killCharacIdx]);
    }

    /// <summary>
    /// Appends the pending monster updates to byteList. The first argument of each EncryptData call
    /// is the digit width that RecvMonUpdates reads back with GetNextNumber, so the two methods
    /// must change together. It writes nothing when no index is pending.
    /// </summary>
    public void SendMonUpdates(PvpHeader.PvpSend pvpSend, ref List<byte> byteList, ref byte curByte, ref int curCipher)
    {
        if (_needSendIdxs.Count <= 0)
            return;

        // Writes the constant 2 in two digits, then the monster count in two digits.
        // RecvMonUpdates starts reading at that count.
        pvpSend.EncryptData(2, 2, ref byteList, ref curByte, ref curCipher);
        pvpSend.EncryptData(2, _needSendIdxs.Count, ref byteList, ref curByte, ref curCipher);

        for (int i = 0; i < _needSendIdxs.Count; i++)
        {
            int monIdx = _needSendIdxs[i];
            pvpSend.EncryptData(2, monIdx, ref byteList, ref curByte, ref curCipher); // monIdx

            int typeCount = 0;
            // Counts the non-empty slots first, because the receiver needs the type count before
            // the records.
            for (int j = monIdx * 5; j < monIdx * 5 + 5; j++) // 정보 타입 0 ~ 4
            {
                if (_sendInforms[j].Count > 0)
                    typeCount++;
            }

            // The type count is a single digit; at most five slots exist per monster.
            pvpSend.EncryptData(1, typeCount, ref byteList, ref curByte, ref curCipher); // 들어갈 정보 타입 개수 몬가드

            for (int j = monIdx * 5; j < monIdx * 5 + 5; j++) // 정보 타입 0 ~ 4
            {
                int iCount = _sendInforms[j].Count;
                if (iCount > 0)
                {
                    int type = j - monIdx * 5;
                    pvpSend.EncryptData(1, type, ref byteList, ref curByte, ref curCipher); // free type

                    switch (type)
                    {
                        // For pops only the first queued entry is sent; the Clear below drops any
                        // later ones.
                        case 0: // monId, sentFrame
                            pvpSend.EncryptData(3, _sendInforms[j][0][0], ref byteList, ref curByte, ref curCipher); // monId
                            pvpSend.EncryptData(2, _sendInforms[j][0][1], ref byteList, ref curByte, ref curCipher); // sentFrame 
                            break;
                        case 1: // monId, sentFrame, totDistance
                            pvpSend.EncryptData(3, _sendInforms[j][0][0], ref byteList, ref curByte, ref curCipher); // monId
                            pvpSend.EncryptData(2, _sendInforms[j][0][1], ref byteList, ref curByte, ref curCipher); // sentFrame 
                            pvpSend.EncryptData(4, _sendInforms[j][0][2], ref byteList, ref curByte, ref curCipher); // totDistance 
                            break;
                        case 2: // counter count, debuffType, debuffId, bufLevel, totDistance, durationFrame, sentFrame 들어간다.
                            {
                                // Unlike the other types, debuffs send every entry, preceded by a
                                // two-digit count.
                                pvpSend.EncryptData(2, iCount, ref byteList, ref curByte, ref curCipher); // 쪼개질 개수 몬가드

                                for (int k = 0; k < iCount; k++)
                                {
                                    int[] dataArr = _sendInforms[j][k];
                                    pvpSend.EncryptData(2, dataArr[0], ref byteList, ref curByte, ref curCipher); // SentDebuffType :: 0 ~ 22
                                    pvpSend.EncryptData(3, dataArr[1], ref byteList, ref curByte, ref curCipher); // debuffId :: 0 ~ 999
                                    pvpSend.EncryptData(3, dataArr[2], ref byteList, ref curByte, ref curCipher); // bufIdlevel :: 0 ~ 999
                                    pvpSend.EncryptData(4, dataArr[3], ref byteList, ref curByte, ref curCipher); // totDistance :: 0 ~ 9999
                                    pvpSend.EncryptData(3, dataArr[4], ref byteList, ref curByte, ref curCipher); // durationFrame :: 0 ~ 999
                                    pvpSend.EncryptData(2, dataArr[5], ref byteList, ref curByte, ref curCipher); // rest time
                                }
                            }
                            break;
                        case 3:
                            pvpSend.EncryptData(4, _sendInforms[j][0][0], ref byteList, ref curByte, ref curCipher); // hpPercent
                            break;
                        case 4:
                            pvpSend.EncryptData(2, _sendInforms[j][0][0], ref byteList, ref curByte, ref curCipher); // killCharacId
                            break;
                        default:
                            break;
                    }
                    // Each slot is emptied right after it is written, so it is sent once.
                    _sendInforms[j].Clear();
                }
            }
        }
        // Every index has been written, so the list is reset for the next batch.
        _needSendIdxs.Clear();
    }

    /// <summary>
    /// Reads fields in the exact order and widths that SendMonUpdates writes. Each GetNextNumber
    /// returns one digit, and multi-digit fields are rebuilt in base ten: digits 0, 4, 2 form monId
    /// 42. sentTimerFrame is added to each record's frame offset.
    /// </summary>
    public void RecvMonUpdates(int sentTimerFrame, PvpHeader.PvpRecv pvpRecv, ref byte[] bytes, ref int byteP, ref int inByteP)
    {
        // Nothing is read past the count when it is zero.
        int monCount = (pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP));

        if (monCount <= 0)
            return;

        for (int i = 0; i < monCount; i++)
        {
            int monIdx = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP); // IDX

            // One digit, matching the single-digit type count that the sender writes.
            int typeCount = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

            for (int j = 0; j < typeCount; j++)
            {
                int type = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
                switch (type)
                {
                    case 0:
                        {
                            int monId = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                            int sentTime = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                            // Case 0 carries no distance, so 0 is passed for it.
                            RecvPopMonster(monIdx, monId, sentTimerFrame + sentTime, 0);
                        }
                        break;
                    case 1:
                        {
                            int monId = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                            int sentTime = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                            int totDistance = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 1000 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP); // 조금 지연될 수 있기 때문에

                            RecvPopMonster(monIdx, monId, sentTimerFrame + sentTime, totDistance);
                        }
                        break;
                    case 2:
                        {
                            int iCount = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                            for (int k = 0; k < iCount; k++)
                            {
                                int sentType = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                                int debuffId = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                                int debuffLevel = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                                int totDistance = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 1000 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP); // 조금 지연될 수 있기 때문에 

                                int duration = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);

                                int sentTime = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);


                                RecvRecvDebuff(monIdx, sentType, debuffId, debuffLevel, totDistance, duration, sentTimerFrame + sentTime);
                            }
                        }
                        break;
                    case 3:
                        {
                            int hpPercent = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 1000 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 100 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
                            // Adds back the 1 that SendHit took off: 9999 on the wire becomes
                            // 10000, which is full health.
                            RecvHit(monIdx, hpPercent + 1);
                        }
                        break;
                    case 4:
                        {
                            int killCharacterIdx = pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP) * 10 + pvpRecv.GetNextNumber(ref bytes, ref byteP, ref inByteP);
                            // The two-digit killer index is checked against pvpCharacArr inside
                            // RecvDie.
                            RecvDie(monIdx, killCharacterIdx);
                        }
                        break;
                    default:
                        break;
                }
            }

        }

    }
}
