using UnityEngine;
using System.Collections.Generic;

public partial class PlayManager : ManagerBase
{
    #region wave timer

    /// <summary>
    /// Values of timerStatus. Anything above PLAYING holds the wave clock; from GAMEOVER on the
    /// quest countdowns stop as well (DisplayQuestItem).
    /// </summary>
    public enum TimerStatus
    {
        PLAYING = 0,
        STOP = 1,
        GAMEOVER = 2,
    }

    // Timer frame at which the running second of the wave clock began.
    private int _flowFrame;

    /// <summary>
    /// Fixed frames since the stage started. Buffs, displays and PvP messages are timed on it.
    /// Stepping it back holds the wave clock too (time stop).
    /// </summary>
    public int TimerFrame
    {
        get { return _timerFrame; }
        set
        {
            _timerFrame = value;
            if (_flowFrame > value)
            {
                _flowFrame = value;
            }
        }
    }

    /// <summary>
    /// Seconds passed in the current wave; the next wave comes when it reaches WaveTimer.
    /// </summary>
    public int FlowTime
    {
        get { return _flowTime.Value; }
        set { _flowTime.Value = value; }
    }

    /// <summary>
    /// Length of the current wave in seconds (10 before the first wave).
    /// </summary>
    public int WaveTimer
    {
        get { return _waveTimer; }
    }

    public int timerStatus
    {
        get { return _timerStatus; }
        set { _timerStatus = value; }
    }

    public bool IsNoSkip
    {
        get { return _isNoSkip; }
        set { _isNoSkip = value; }
    }

    /// <summary>
    /// Index in bossWave of the next boss to come.
    /// </summary>
    public int BossStagePointer
    {
        get { return _bossStagePointer; }
        set { _bossStagePointer = value; }
    }

    /// <summary>
    /// Live event monsters (stones, quest monsters); they are not counted against the limit.
    /// </summary>
    public int EventObjCount
    {
        get { return _eventObjCount; }
        set { _eventObjCount = value; }
    }

    public bool IsPoppingMonsters
    {
        get { return _isPoppingMonsters; }
        set { _isPoppingMonsters = value; }
    }

    /// <summary>
    /// A quest starts at a wave start when a roll of 0..1 reaches _questPercent, so a bonus of
    /// +5 (percent) lowers the bar from 0.95 to 0.90 and -200 shuts quests off.
    /// </summary>
    public void QuestPercentBonus(float percent)
    {
        _questPercent -= percent * 0.01f;
    }

    /// <summary>
    /// Runs once per fixed frame: the stage clock, the wave clock and the monster popping.
    /// </summary>
    public void MonsterFixedUpdate()
    {
        if (!isGameStart || _isGameEnd)
        {
            return;
        }

        _timerFrame++;

        if (_timerStatus != (int)TimerStatus.PLAYING || isPauseMonsterTimer)
        {
            _flowFrame = _timerFrame;
        }
        else if (_timerFrame - _flowFrame >= 60)
        {
            _flowFrame = _timerFrame;
            _flowTime.Value++;
            playUI.showWaveInformItem.timerSprite.UpdateTimer(_waveTimer - _flowTime.Value);
            if (_flowTime.Value >= _waveTimer)
            {
                if (_stageLevel.Value < StageManager.Instance.waveTimerFrame.Length)
                {
                    LetsGoToNextStage();
                }
                else
                {
                    // The last wave ran out of time with monsters still on the field.
                    GameOver(false);
                    if (_isGameEnd)
                    {
                        _timerStatus = (int)TimerStatus.GAMEOVER;
                    }
                }
            }
        }

        if (_isPoppingMonsters)
        {
            _genCount++;
            if (_genCount >= StageManager.Instance.monGenIntervalFrame)
            {
                _genCount = 0;
                PopWaveMonster();
            }
        }
    }

    /// <summary>
    /// Starts the next wave at once; the seconds left on the wave being left go to the wave
    /// listeners.
    /// </summary>
    public void LetsGoToNextStage()
    {
        StageManager sm = StageManager.Instance;
        if (_isGameEnd || _stageLevel.Value >= sm.waveTimerFrame.Length)
        {
            return;
        }

        int restSecs = _waveTimer - _flowTime.Value;
        if (restSecs < 0)
        {
            restSecs = 0;
        }

        _stageLevel.Value++;
        _flowTime.Value = 0;
        _flowFrame = _timerFrame;
        _waveTimer = sm.waveTimerFrame[_stageLevel.Value - 1];

        // bossWave holds monsterInform indexes, which are one below the wave number.
        _isPoppingBoss = _bossStagePointer < bossWave.Count && bossWave[_bossStagePointer] == _stageLevel.Value - 1;
        if (_isPoppingBoss && _bossStagePointer < bossWave.Count - 1)
        {
            _bossStagePointer++;
        }

        _poppedMonsterCount = 0;
        _genCount = sm.monGenIntervalFrame;
        _isPoppingMonsters = true;
        _bossPortal.SetActive(false);
        if (!_isPoppingBoss)
        {
            for (int i = 0; i < _monPortals.Length; i++)
            {
                _monPortals[i].SetActive(false);
                _monPortals[i].SetActive(true);
            }
        }

        playUI.showWaveInformItem.curWaveNumSprite.UpdateNumber(true, _stageLevel.Value);
        playUI.showWaveInformItem.timerSprite.UpdateTimer(_waveTimer);
        _showNextWave.SetActive(false);
        _showNextWave.SetActive(true);
        _fastForwardButton.SetActive(false);
        UpdateFastForwardPos();

        if (_isPoppingBoss)
        {
            PlayBGMBoss();
        }
        else if (!DefineManager.IsPvp && EventManager.Instance != null && myRan.Ran(0, 100) * 0.01f >= _questPercent)
        {
            EventManager.Instance.Quest(0);
        }

        if (ac_np_waveBonus != null)
        {
            ac_np_waveBonus(_stageLevel.Value, restSecs);
        }
    }

    /// <summary>
    /// One pop of the running wave: the boss alone on a boss wave, else the wave's monster on
    /// the paths in turn.
    /// </summary>
    private void PopWaveMonster()
    {
        StageManager sm = StageManager.Instance;
        int informIdx = _stageLevel.Value - 1;
        if (_isPoppingBoss)
        {
            _isPoppingBoss = false;
            PopMonster(s_MonsterBossName, informIdx, 0, false, 0, false);
            _poppedMonsterCount = sm.monGenCount;
        }
        else
        {
            PopMonster(s_MonsterName, informIdx, _poppedMonsterCount % sm.monPath.Length, false, 0, true);
        }

        if (_poppedMonsterCount >= sm.monGenCount)
        {
            _isPoppingMonsters = false;
            for (int i = 0; i < _monPortals.Length; i++)
            {
                ChildScaleDown scaleDown = _monPortals[i].GetComponent<ChildScaleDown>();
                if (scaleDown != null && _monPortals[i].transform.childCount > 0)
                {
                    scaleDown.PlayScaleDown();
                }
                else
                {
                    _monPortals[i].SetActive(false);
                }
            }
            if (ac_np_waveFinishBonus != null)
            {
                ac_np_waveFinishBonus(_stageLevel.Value);
            }
            ShowSkipButton();
        }
    }

    #endregion wave timer

    #region monster pop

    /// <summary>
    /// Pops a pooled monster ("mon" or "monBoss") with the stage's monsterInform[informIdx] on
    /// path pathIdx, totDistance along it. Pops outside the wave schedule (isCompulsion) are not
    /// counted for the wave; isWaveSkill gives the elite skills of the wave.
    /// </summary>
    public void PopMonster(string monName, int informIdx, int pathIdx, bool isCompulsion, int totDistance, bool isWaveSkill)
    {
        if (!isCompulsion)
        {
            _poppedMonsterCount++;
        }

        StageManager sm = StageManager.Instance;
        MonsterInform inform = (informIdx >= 0 && informIdx < sm.monsterInform.Length) ? sm.monsterInform[informIdx] : null;
        if (inform == null)
        {
            Debug.Log("MonInform Null! idx = " + informIdx);
            return;
        }

        ObjBase monOb = BaseObjPoolManager.NoActivePopList(monName);
        if (monOb == null)
        {
            return;
        }

        Character monCharac = monOb.GetComp<Character>(s_Character);
        UpdateMonsterInform(monCharac, inform);
        SetMonPos(monCharac.monRun, pathIdx);
        if (totDistance > 0)
        {
            monCharac.monRun.SetFromTotDistance(totDistance, true);
        }

        bool isBoss = monName == s_MonsterBossName;
        if (isBoss)
        {
            int bossIdx = bossWave.IndexOf(informIdx);
            if (sm.bossSkillDatas != null && bossIdx >= 0 && bossIdx < sm.bossSkillDatas.Length)
            {
                GetMonSkillFromArrayData(monCharac, sm.bossSkillDatas[bossIdx]);
            }
        }
        else if (isWaveSkill)
        {
            GetSkill(monCharac);
        }

        if (ac_cp_monBonus != null)
        {
            ac_cp_monBonus(monCharac, 0);
        }
        monOb.go.SetActive(true);

        if (isBoss)
        {
            _bossPortal.transform.position = monCharac.monRun.localPos[0];
            _bossPortal.SetActive(true);
            Boss boss = monOb.GetComponent<Boss>();
            if (boss != null && EventManager.Instance != null)
            {
                boss.EventIdx = EventManager.Instance.KillBoss(monCharac.id);
            }
        }

        if (DefineManager.IsPvp)
        {
            Singleton<PvpMonsterManager>.Instance.SendPop(monCharac.privateIdx, monCharac.id, totDistance);
        }
    }

    /// <summary>
    /// Scripted pop of a given monster on the first path, totDistance along it; nothing is sent
    /// to a PvP opponent.
    /// </summary>
    public void CompulsionPopMonsterOnlySinglePlay(MonsterInform inform, int totDistance)
    {
        ObjBase monOb = BaseObjPoolManager.NoActivePopList(s_MonsterName);
        if (monOb == null)
        {
            return;
        }

        Character monCharac = monOb.GetComp<Character>(s_Character);
        UpdateMonsterInform(monCharac, inform);
        monCharac.monRun.SetFromTotDistance(totDistance, true);
        if (ac_cp_monBonus != null)
        {
            ac_cp_monBonus(monCharac, 0);
        }
        monOb.go.SetActive(true);
    }

    /// <summary>
    /// Gives a pooled monster the id, look, hp, defence, speed and reward of an inform.
    /// </summary>
    public void UpdateMonsterInform(Character monCharac, in MonsterInform inform)
    {
        monCharac.id = inform.monId;
        monCharac.AttributeType = inform.attribute;
        monCharac.myAnimation.CharacName = GameManager.Instance.s_CharacNames[inform.monId];
        float interpolateY = inform.scale * inform.interpolateY;
        monCharac.myShape.localScale = Vector3.one * inform.scale;
        monCharac.myShape.localPosition = Vector3.zero;
        monCharac.mySize = 5f * inform.scale;
        monCharac.height = interpolateY;
        monCharac.myShadowSprite.Scale = Vector3.one * inform.shadowScale * 0.25f;

        Hp monHp = monCharac.hp;
        monHp.hpGageObj.transform.localPosition = new Vector3(0f, interpolateY, -0.1f);
        monHp.HP = inform.hp.Value;
        monHp.Def = new MySecurityFloat(inform.def.Value);
        monCharac.monRun.RunSpeed = inform.speed.Value;

        GiveGoldWhenDie giver = monCharac.GetComponent<GiveGoldWhenDie>();
        if (giver != null)
        {
            giver.SetPrice(inform.price);
        }
    }

    /// <summary>
    /// Counts the live monsters without the event ones, shows the count, and ends the game when
    /// the limit is passed or the last wave is cleared.
    /// </summary>
    public void UpdateMonCount()
    {
        if (_monCount == null)
        {
            return;
        }

        _monCount.Value = MonsterManager.Instance.monsterList.Count - _eventObjCount;

        // The count turns red at 85% of the limit.
        int dangerCount = Mathf.RoundToInt(_maxMonCount.Value * 0.85f);
        if (_isDangerous != (_monCount.Value >= dangerCount))
        {
            _isDangerous = !_isDangerous;
            if (_isDangerous && _maxCountAni != null)
            {
                _maxCountAni.enabled = false;
                _maxCountAni.enabled = true;
            }
        }
        playUI.showWaveInformItem.curMonNumSprite.UpdateNumber(true, _monCount.Value, _isDangerous ? new Color32(255, 0, 0, 255) : new Color32(255, 255, 255, 255));
        if (_countAni != null)
        {
            _countAni.enabled = false;
            _countAni.enabled = true;
        }

        if (!_isGameEnd)
        {
            if (_monCount.Value > _maxMonCount.Value)
            {
                GameOver(false);
            }
            else if (!DefineManager.IsPvp && _monCount.Value <= 0 && !_isPoppingMonsters && _stageLevel.Value >= StageManager.Instance.totalWave)
            {
                GameOver(true);
            }
            if (_isGameEnd)
            {
                _timerStatus = (int)TimerStatus.GAMEOVER;
            }
        }

        if (ac_np_MonCountUpdate != null)
        {
            ac_np_MonCountUpdate(_monCount.Value);
        }
    }

    #endregion monster pop

    #region monster path

    /// <summary>
    /// Lays a monster's run along monPath[idx], lifted onto the monster floor and shifted by one
    /// random offset (under half a unit) for the whole path. frame holds the distance × 20.
    /// </summary>
    public void SetMonPos(MonsterRun mr, int idx = 0)
    {
        Vector2[] path = StageManager.Instance.monPath[idx];
        mr.frame = new float[path.Length];
        mr.localPos = new Vector2[path.Length];

        Vector2 lift = Vector2.up * (_mapIntervalY + 1.1f) + new Vector2(monmyRan.Ran(-50, 50) * 0.01f, monmyRan.Ran(-50, 50) * 0.01f);
        mr.localPos[0] = path[0] + lift;
        mr.frame[0] = 0;

        float fullFrame = 0;
        for (int i = 1; i < path.Length; i++)
        {
            mr.localPos[i] = path[i] + lift;
            fullFrame += Vector2.Distance(mr.localPos[i], mr.localPos[i - 1]) * 20;
            mr.frame[i] = fullFrame;
        }
    }

    /// <summary>
    /// Moves a monster to a random spot of its path.
    /// </summary>
    public void SetMonRandomPos(MonsterRun mr)
    {
        mr.SetFromTotDistance(monmyRan.Ran(0, Mathf.RoundToInt(mr.MaxDistanceRun)), true);
    }

    /// <summary>
    /// One closed portal at the start of every monster path, moved by offset (the PvP side).
    /// </summary>
    public GameObject[] MakeMonPortals(Vector2 offset)
    {
        Vector2[][] paths = StageManager.Instance.monPath;
        GameObject[] portals = new GameObject[paths.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            Vector2 pos = paths[i][0] + offset + Vector2.up * (_mapIntervalY + 1.1f);
            portals[i] = GameManager.Instance.LoadPrefab("Play/Monsters/Prefabs/monPortal", null, pos, Vector3.one);
            if (portals[i].GetComponent<ChildScaleDown>() == null)
            {
                portals[i].AddComponent<ChildScaleDown>();
            }
            portals[i].SetActive(false);
        }
        return portals;
    }

    /// <summary>
    /// The closed boss portal; it is opened where a boss comes out.
    /// </summary>
    public GameObject MakeBossPortal()
    {
        GameObject portal = GameManager.Instance.LoadPrefab("Play/Monsters/Prefabs/bossPortal", null, Vector3.right * 1000f, Vector3.one);
        portal.SetActive(false);
        return portal;
    }

    #endregion monster path

    #region skip

    /// <summary>
    /// Offers the skip once a wave has popped all its monsters; with auto skip on it skips at
    /// once.
    /// </summary>
    public void ShowSkipButton()
    {
        if (DefineManager.IsPvp || _timerStatus > 0 || _isPoppingMonsters || _isNoSkip || _isGameEnd
            || _stageLevel.Value >= StageManager.Instance.waveTimerFrame.Length)
        {
            return;
        }

        if (isAutoSkip)
        {
            OnFastForward();
            return;
        }

        _fastForwardButton.SetActive(true);
        UpdateFastForwardPos();
        if (ac_np_ShowSkipAction != null)
        {
            ac_np_ShowSkipAction(_stageLevel.Value);
        }
    }

    /// <summary>
    /// The skip button sits on the wave timer. PvP keeps the place SetToPvp gave it.
    /// </summary>
    public void UpdateFastForwardPos()
    {
        if (DefineManager.IsPvp)
        {
            return;
        }
        _fastForwardButton.transform.position = playUI.timerTf.position;
    }

    #endregion skip

    #region position

    /// <summary>
    /// Sets up the map of the stage: the floor height, one occupancy grid per location from
    /// mapLimitRect (a cell per 4 map units), the gateways and the shop spots.
    /// </summary>
    private void PositionAwake()
    {
        thema = GetThema(stageId.Value);
        characFloor = StageManager.Instance.characFloor;
        // Each floor lifts the map as PathSprite lifts its tiles.
        _mapIntervalY = 2.828427f * characFloor + 0.5f;
        _posPointer = 0;

        GameObject bg = GameManager.Instance.LoadPrefab("Play/BG/BG_" + thema + "/MainBG", null, Vector3.zero, Vector3.one);
        if (bg != null)
        {
            mainBgComp = bg.GetComponent<MainBG>();
        }

        usingPos = new int[mapLimitRect.Length][][];
        _usingPosWidth = new int[mapLimitRect.Length];
        _usingPosHeight = new int[mapLimitRect.Length];
        for (int i = 0; i < mapLimitRect.Length; i++)
        {
            _usingPosWidth[i] = Mathf.RoundToInt(mapLimitRect[i].width * 0.25f) + 1;
            _usingPosHeight[i] = Mathf.RoundToInt(mapLimitRect[i].height * 0.25f) + 1;
            usingPos[i] = new int[_usingPosHeight[i]][];
            for (int y = 0; y < _usingPosHeight[i]; y++)
            {
                usingPos[i][y] = new int[_usingPosWidth[i]];
            }
        }

        // portalPoses holds the four gateways of the own side (in PortalType order) in zone
        // coordinates; the zones lie apart in world space as GetPosFromIdx places them.
        if (portalPoses != null && portalPoses.Length >= 4)
        {
            Vector2 normalLift = Vector2.up * _mapIntervalY;
            Main_2_Story_Pos = portalPoses[(int)PortalType.Main_2_Story] + normalLift;
            Story_2_Main_Pos = portalPoses[(int)PortalType.Story_2_Main] - Vector2.right * intervalBgDis * (int)Location.storyZone;
            Main_2_Inven_Pos = portalPoses[(int)PortalType.Main_2_Inven] + normalLift;
            Inven_2_Main_Pos = portalPoses[(int)PortalType.Inven_2_Main] - Vector2.right * intervalBgDis * (int)Location.inventoryZone;
            PvpMain_2_PvpStory_Pos = Main_2_Story_Pos + PvpPlayManager.intervalMapPos;
            PvpStory_2_PvpMain_Pos = portalPoses[(int)PortalType.Story_2_Main] - Vector2.right * intervalBgDis * (int)Location.pvp_storyZone;
            PvpMain_2_PvpInven_Pos = Main_2_Inven_Pos + PvpPlayManager.intervalMapPos;
            PvpInven_2_PvpMain_Pos = portalPoses[(int)PortalType.Inven_2_Main] - Vector2.right * intervalBgDis * (int)Location.pvp_inventoryZone;
        }

        // The three shops stand just outside the upper left edge of the field, at a quarter, a
        // half and three quarters of it.
        if (mapLimitRect.Length > 0)
        {
            int height = _usingPosHeight[0];
            _classUpgraderPos = FieldCellPos(-2, height / 4);
            gamblerPos = FieldCellPos(-2, height / 2);
            _gradeUpgraderPos = FieldCellPos(-2, height * 3 / 4);
        }
    }

    /// <summary>
    /// World position of a cell of the normal field (same turn as GetPosFromIdx, which needs the
    /// angles that Awake sets later).
    /// </summary>
    private Vector2 FieldCellPos(int x, int y)
    {
        float mx = x / 0.25f + mapLimitRect[0].xMin;
        float my = y / 0.25f + mapLimitRect[0].yMin;
        float c = Mathf.Cos(45f * Mathf.Deg2Rad);
        return new Vector2(c * mx - c * my, (c * my + c * mx) * Mathf.Cos(60f * Mathf.Deg2Rad) + _mapIntervalY);
    }

    #endregion position
}
