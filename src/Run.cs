/*
 * Moves one character toward a target position a step per tick, carries it through portals between
 * the normal, story and inventory zones and their pvp counterparts, and applies floor-tile buffs.
 * Proccess1Tick refreshes the target from the chased character and then calls either Move, which
 * steps and starts running, or Block, which settles arrival, takes portals and starts any queued
 * destination. The TargetPos setter sends cross-zone destinations to the matching portal and
 * queues the final spot in _nextTargetPos. Three flags split pausing the chase (_isStopTrace) from
 * parking, where the character's spot is registered with PlayManager (_isStopTraceCompletely).
 */
using UnityEngine;
using System;

public sealed class Run : MonoBehaviour
{
    /// <summary>
    /// Set only by the MyLocation setter; UpdateTileBuff reports no buff while this is false.
    /// </summary>
    public bool isCheckTile = false;
    /// <summary>
    /// When true, UpdateTileBuff gives the listed buff types at three times the tile level and
    /// collects every other type as none.
    /// </summary>
    public bool isIgnoreTile = false;
    /// <summary>
    /// Counts Move calls; when the count passes 30 it resets and tile buffs are rechecked, so this
    /// happens once every 31 moving ticks.
    /// </summary>
    int _checkTileCounter = 0;
    /// <summary>
    /// While true, Proccess1Tick stops pulling a fresh target position from _targetCharac.
    /// </summary>
    bool _isStopTrace = false;
    bool _isStopTraceCompletely = false;//스톱트레이스 명령과 딜레이가 필요한 작업(포탈이나 공격대기) 사이의 분리용
    /// <summary>
    /// Set by StopTraceCompletely and cleared at the next arrival in Block, which then sets
    /// _isStopTraceCompletely, so parking waits until the current walk ends.
    /// </summary>
    bool _isRecieveStopTrace = false;

    float _OriSpeed; //패시브 강화 전의 오리지널 런 스피드
    float _CurSpeed; //최종 반영된 런 스피드
    /// <summary>
    /// Arrival threshold, |_CurSpeed + 0.1|; Move's longest step is _CurSpeed, so a walk stops
    /// before it can overshoot the target by a whole step.
    /// </summary>
    float _speedUpper; //이속 임계치
    MySecurityFloat _bonusSpeedPercent;//강화치
    /// <summary>
    /// Bonus as applied to speed, clamped to -1 while _bonusSpeedPercent keeps the raw value.
    /// </summary>
    float _bspApplyVal; //강화 반영치

    Vector2 _targetPos;
    /// <summary>
    /// Final destination queued while the character walks to a portal; a y of 1000 means nothing is
    /// queued, and Block applies the value only when y &lt; 999.
    /// </summary>
    Vector2 _nextTargetPos;
    bool _isRunning;
    Location _location;

    //아군 캐릭터 관련
    public Character character;
    CharacterSprite _animation;
    Attack _attack;
    Character _targetCharac;


    MySecurityFloat _tempSecFloat;
    public System.Action buffAction;
    public System.Action runSpeedAction;
    MyRan myRan;
    /// <summary>
    /// Counts ticks spent chasing so the target position is refreshed every fifth tick, not every
    /// tick.
    /// </summary>
    int _findTargetPosCounter;
    [HideInInspector]
    public int blockCount;
    /// <summary>
    /// Caches sibling components; when the scene is loading in-game, LoadComp waits for
    /// PlayManager's load-complete callback.
    /// </summary>
    void Awake()
    {
        myRan = RandomManager.GetRan();
        _nextTargetPos = Vector2.up * 1000f;
        character = this.gameObject.GetComponent<Character>();
        _animation = this.gameObject.GetComponentInChildren<CharacterSprite>();
        _attack = this.GetComponent<Attack>();
        _tempSecFloat = new MySecurityFloat(0f);
        // Keeps a bonus already created through the BonusRunSpeedPercent accessors before Awake.
        if (_bonusSpeedPercent == null) _bonusSpeedPercent = new MySecurityFloat(0f);
        if (GameManager.Instance.isLoadingIngame)
        {
            PlayManager.Instance.loadCompAction += LoadComp;
        }
    }
    /// <summary>
    /// OnEnable registers every run with p_RunManager, so a character restored into an inventory
    /// zone is taken back out of the run and attack managers once loading finishes.
    /// </summary>
    void LoadComp()
    {
        if (_location == Location.inventoryZone || _location == Location.pvp_inventoryZone)
        {
            if(EmptySingleton<p_AttackManager>.Instance != null)
            EmptySingleton<p_AttackManager>.Instance.DelAttack(character.attack);
            if (EmptySingleton<p_RunManager>.Instance != null)
                EmptySingleton<p_RunManager>.Instance.DelRun(this);
        }
    }
    /// <summary>
    /// Each enable starts parked, idle and not running, and registers for ticks; _isRunning false
    /// makes the first Block call return at once.
    /// </summary>
    void OnEnable()
    {
        _isRunning = false;
        _isStopTrace = true;
        _isStopTraceCompletely = true;
        _animation.Idle();
        UpdateTileBuff();
        if (EmptySingleton<p_RunManager>.Instance != null)
            EmptySingleton<p_RunManager>.Instance.AddRun(this);
    }
    void OnDisable()
    {
        if (EmptySingleton<p_RunManager>.Instance != null)
            EmptySingleton<p_RunManager>.Instance.DelRun(this);
    }

    public void Proccess1Tick()
    {
        // Chasing needs both a target character and an unpaused chase.
        if (_targetCharac && !_isStopTrace)
        {
            _findTargetPosCounter++;
            if (_findTargetPosCounter >= 5)
            {
                _findTargetPosCounter = 0;
                // The refresh is skipped while the target is in another zone; the TargetCharac
                // setter has already pointed _targetPos at a portal.
                if (PlayManager.Instance.GetLocation(_targetCharac.myPos) == _location)
                {
                    _targetPos = PlayManager.Instance.GetCanMovePosition(_location, _targetCharac.myPos, character.myPos);
                }
            }
        }

        // Points from the target back to this character, which is why Move subtracts it.
        Vector2 distance = character.myPos - _targetPos;

        // Manhattan distance is compared. With _CurSpeed 0.5, _speedUpper is 0.6: a gap of (0.4,
        // 0.1) sums to 0.5, so Block runs instead of Move. Speed at or below 0.01 never moves.
        if (_CurSpeed > 0.01f && _speedUpper < Mathf.Abs(distance.x) + Mathf.Abs(distance.y)) //아직 못갔으면 움직인다.
        {
            Move(distance);
        }
        else
        {
            // Block does its arrival work only on the first idle tick after running.
            Block(_isRunning);
        }
    }
    /// <summary>
    /// Puts the character at the story-to-main exit like the Story_2_Main portal branch, with no
    /// teleport effect.
    /// </summary>
    public void CompulsionMov_Story_2_Main()
    {
        this.character.myPos = PlayManager.Instance.Main_2_Story_Pos;
        this.character.pos = character.myPos;
        _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10); //NOTE 캐릭터가 카메라와 멀수록 소팅오더를 적게 가져가야 하기 때문에 Y값을 그대로 가져가면 안되고 10을 곱해서 부여한다.
        this.MyLocation = Location.normal;
        _targetPos = PlayManager.Instance.GetCanMovePosition(_location, character.myPos, Vector2.zero);
    }
    /// <summary>
    /// Teleports the character for the given portal and returns the new location as an int, or -1
    /// when an inventory move is refused.
    /// </summary>
    public int  ComeinPortal(PortalType portalType) // 로케이션, 스프라이트 소팅오더, 타겟포지션을 잡아준다.
    {
        ObjBase teleportEffect = BaseObjPoolManager.Pop("teleportEffect");
        if (teleportEffect != null)
        {
            teleportEffect.pos = character.myPos;
            teleportEffect.angle = new Vector3(-60, 0, 0);
        }
        switch (portalType)
        {
            case PortalType.Main_2_Story:
                this.character.myPos = PlayManager.Instance.Story_2_Main_Pos;
                this.character.pos = character.myPos;
                _animation.SortingOrder = 210;
                this.MyLocation = Location.storyZone;
                // Spreads arrivals over a lower arc: angle 240–360 from Ran, radius 50–95 percent
                // of attack range, vertical offset halved, around a base point whose x depends on
                // the zone's enum value.
                var offsetScale = myRan.Ran(50, 95) * 0.01f;
                var angle = myRan.Ran(240, 360);
                var offsetPosX = MyMathManager.Cos(angle) * _attack.AttackRange * offsetScale;
                var offsetPosY = MyMathManager.Sin(angle) * _attack.AttackRange * 0.5f * offsetScale;
                _targetPos = PlayManager.Instance.GetCanMovePosition(_location, new Vector2(-200 * (int)_location - 8 + offsetPosX, 4 + offsetPosY), Vector2.zero);
                break;
            case PortalType.PvpMain_2_PvpStory:
                this.character.myPos = PlayManager.Instance.PvpStory_2_PvpMain_Pos;
                this.character.pos = character.myPos;
                _animation.SortingOrder = 210;
                this.MyLocation = Location.pvp_storyZone;
                offsetScale = myRan.Ran(50, 95) * 0.01f;
                angle = myRan.Ran(240, 360);
                offsetPosX = MyMathManager.Cos(angle) * _attack.AttackRange * offsetScale;
                offsetPosY = MyMathManager.Sin(angle) * _attack.AttackRange * 0.5f * offsetScale;
                _targetPos = PlayManager.Instance.GetCanMovePosition(_location, new Vector2(-200 * (int)_location - 8 + offsetPosX, 4 + offsetPosY), Vector2.zero);
                break;
            case PortalType.Story_2_Main:
                this.character.myPos = PlayManager.Instance.Main_2_Story_Pos;
                this.character.pos = character.myPos;
                _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
                this.MyLocation = Location.normal;
                _targetPos = PlayManager.Instance.GetCanMovePosition(_location, character.myPos, Vector2.zero);
                break;
            case PortalType.PvpStory_2_PvpMain:
                this.character.myPos = PlayManager.Instance.PvpMain_2_PvpStory_Pos;
                this.character.pos = character.myPos;
                _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
                this.MyLocation = Location.pvp_normal;
                _targetPos = PlayManager.Instance.GetCanMovePosition(_location, character.myPos, Vector2.zero);
                break;
            case PortalType.Main_2_Inven:
                // Only grade 1 or lower may enter the inventory; a refusal returns before moving,
                // and Block then passes -1 to stopMoveAction.
                if (character.grade > 1)
                {
                    return -1;
                }
                // The slot is fixed by character id (see GetInventoryPosition), then adjusted by
                // PlayManager to a movable spot.
                this.character.myPos = PlayManager.Instance.GetCanMovePosition(Location.inventoryZone, GetInventoryPosition(2f, character.id), Vector2.zero);
                this.character.pos = character.myPos;
                _targetPos = this.character.myPos;
                _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
                this.MyLocation = Location.inventoryZone;
                // The character stands still here, so its spot is registered right away and the
                // character is marked parked below.
                PlayManager.Instance.PushUsingPos(Location.inventoryZone, this.character.myPos);
                _attack.IsCanAttack = false;//NOTE 인벤으로 가면 공격이 꺼진다.
                _isStopTraceCompletely = true;
                _animation.Idle();
                if (CharacManager.Instance.buffAction != null)
                {
                    CharacManager.Instance.buffAction(character);
                }
                if (EmptySingleton<p_AttackManager>.Instance != null)
                    EmptySingleton<p_AttackManager>.Instance.DelAttack(character.attack);
                // Leaves the tick loop entirely; Inven_2_Main or PvpInven_2_PvpMain adds it back.
                if (EmptySingleton<p_RunManager>.Instance != null)
                    EmptySingleton<p_RunManager>.Instance.DelRun(this);
                break;
            case PortalType.PvpMain_2_PvpInven:
                if (character.grade > 1)
                {
                    return -1;
                }
                this.character.myPos = PlayManager.Instance.GetCanMovePosition(Location.pvp_inventoryZone, GetInventoryPosition(5f, character.id), Vector2.zero);
                this.character.pos = character.myPos;
                _targetPos = this.character.myPos;
                _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
                this.MyLocation = Location.pvp_inventoryZone;
                PlayManager.Instance.PushUsingPos(Location.pvp_inventoryZone, this.character.myPos);
                _attack.IsCanAttack = false;//NOTE 인벤으로 가면 공격이 꺼진다.
                _isStopTraceCompletely = true;
                _animation.Idle();
                if (Singleton<PvpCharacManager>.Instance.buffAction != null)
                {
                    Singleton<PvpCharacManager>.Instance.buffAction(character);
                }
                if (EmptySingleton<Pvp_AttackManager>.Instance != null)
                    EmptySingleton<Pvp_AttackManager>.Instance.DelAttack(character.attack);
                if (EmptySingleton<p_RunManager>.Instance != null)
                    EmptySingleton<p_RunManager>.Instance.DelRun(this);
                break;
            case PortalType.Inven_2_Main:
                // Re-registers with the run and attack managers before the character is placed
                // back in the main zone.
                if (EmptySingleton<p_RunManager>.Instance != null)
                    EmptySingleton<p_RunManager>.Instance.AddRun(character.run);
                if (EmptySingleton<p_AttackManager>.Instance != null)
                    EmptySingleton<p_AttackManager>.Instance.AddAttack(character.attack);
                this.character.myPos = PlayManager.Instance.Main_2_Inven_Pos;
                this.character.pos = character.myPos;
                _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
                this.MyLocation = Location.normal;
                _targetPos = PlayManager.Instance.GetCanMovePosition(_location, character.myPos, Vector2.zero);
                break;
            case PortalType.PvpInven_2_PvpMain:
                if (EmptySingleton<p_RunManager>.Instance != null)
                    EmptySingleton<p_RunManager>.Instance.AddRun(character.run);
                if (EmptySingleton<Pvp_AttackManager>.Instance != null)
                    EmptySingleton<Pvp_AttackManager>.Instance.AddAttack(character.attack);
                this.character.myPos = PlayManager.Instance.PvpMain_2_PvpInven_Pos;
                this.character.pos = character.myPos;
                _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
                this.MyLocation = Location.pvp_normal;
                _targetPos = PlayManager.Instance.GetCanMovePosition(_location, character.myPos, Vector2.zero);
                break;

        }
        // Read after the switch, so a portal case that did not change the location returns the
        // current one.
        return (int)this.MyLocation;
    }
    /// <summary>
    /// Runs when a walk ends: snaps to the target or takes a portal, restores attack and idle
    /// animation, reports the location, refreshes buffs, then starts any queued destination.
    /// </summary>
    void Block(bool isRunning)
    {
        if (isRunning == false) return;

        // Applies a stop requested mid-walk now that the walk is over.
        if(_isRecieveStopTrace)
        {
            _isRecieveStopTrace = false;
            _isStopTraceCompletely = true;
        }
        int resultLocationVal = 0;
        PortalType portalType = PlayManager.Instance.IsPortalPos(_location, _targetPos);
        if (portalType == PortalType.nonePortal)
        {
            resultLocationVal = (int)_location;
            // A parked character whose target spot IsExistPos reports is given a new target and
            // left running, so the next tick walks on instead of settling.
            if (_isStopTraceCompletely && PlayManager.Instance.IsExistPos(_location, _targetPos))
            {
                _targetPos = PlayManager.Instance.GetCanMovePosition(_location, character.myPos, Vector2.zero);
                return;
            }
            else
            {
                this.character.myPos = _targetPos;
                this.character.pos = _targetPos;
                if (_isStopTraceCompletely == true)
                {
                    // Only a parked character claims its spot; Move frees the same spot when it
                    // starts walking again.
                    PlayManager.Instance.PushUsingPos(_location, this.character.myPos);
                    //릴레이션 관련
                    if (PlayManager.Instance.focusingCharac == character) CharacManager.Instance.TransparentizeSurround();
                }
            }
        }
        else
        {
            resultLocationVal = ComeinPortal(portalType);
        }
        _isRunning = false;
        // Inventory characters stay unable to attack; Move turned attack off when the walk began.
        if (_attack && _location != Location.inventoryZone) _attack.IsCanAttack = true;
        if (!_animation.IsIdle() && !_animation.IsAttacking()) _animation.Idle();
        if (character.stopMoveAction != null)
        {
            // Receives the zone the character ended in, or -1 from a refused inventory portal.
            character.stopMoveAction(resultLocationVal);
        }
        UpdateTileBuff();
        if (character.IsContain(Character.CharacType.Pvp))
        {
            if (Singleton<PvpCharacManager>.Instance.buffAction != null)
            {
                Singleton<PvpCharacManager>.Instance.buffAction(character);
            }
        }
        else
        {
            if (CharacManager.Instance.buffAction != null)
            {
                CharacManager.Instance.buffAction(character);
            }
        }
        if (buffAction != null)
        {
            buffAction();
        }
        // After a portal, the destination queued by SetNextPos is routed through the TargetPos
        // setter in the new zone.
        if(_nextTargetPos.y < 999)
        {
            TargetPos = _nextTargetPos;
            _nextTargetPos = Vector2.up * 1000f;
        }
    }

    /// <summary>
    /// Slot offsets by character id on a ring around x = -200 × locationVal. For id 3 and
    /// locationVal 2: (28 − 400, 0) = (−372, 0); ids outside 0–7 get the centre (−400, 0).
    /// </summary>
    Vector2 GetInventoryPosition(float locationVal, int classType)
    {
        switch(character.id)
        {
            case 0:
                return new Vector2(-28f - 200 * locationVal, 0);
            case 1:
                return new Vector2(-14f - 200 * locationVal, 7f);
            case 2:
                return new Vector2(0 - 200 * locationVal, 14f);
            case 3:
                return new Vector2(28f - 200 * locationVal, 0);
            case 4:
                return new Vector2(14f - 200 * locationVal, -7f);
            case 5:
                return new Vector2(0 - 200 * locationVal, -14);
            case 6:
                return new Vector2(-14f - 200 * locationVal, -7f);
            case 7:
                return new Vector2(14f - 200 * locationVal, 7f);

            default:
                return new Vector2(-200 * locationVal, 0);
        }
    }
    void Move(Vector2 distance)
    {
        // First step of a walk: mark running, disable attack, and release the spot a parked
        // character had registered.
        if (_isRunning == false)
        {
            _isRunning = true;
            if (_attack) _attack.IsCanAttack = false;
            if (_isStopTraceCompletely == true)
            {
                PlayManager.Instance.PopUsingPos(_location, character.myPos);
                //릴레이션 관련
                if (PlayManager.Instance.focusingCharac == character) CharacManager.Instance.OpacifySurround();
            }

        }
        if (!_animation.IsRunning() && !_animation.IsAttacking())
        {
            // Run animation speed scales with move speed, so 0.5 plays at 3.5.
            _animation.Run(_CurSpeed * 7f);
        }
        // distance.x < 0 means the target lies at larger x.
        if (distance.x < 0)
        {
            character.Turn(false);
        }
        else
        {
            character.Turn(true);
        }

        Vector2 resComeTo = character.myPos;
        // Dividing by the Manhattan length makes |x| + |y| = 1, so each step covers _CurSpeed ×
        // lerpVal in Manhattan distance.
        float allDist = Mathf.Abs(distance.x) + Mathf.Abs(distance.y);
        float normalizeDistX = distance.x / allDist;
        float normalizeDistY = distance.y / allDist;


        //NOTE: 런 스피드 보간
        float lerpVal = 0.5f + 0.25f * (Mathf.Abs(normalizeDistX) - Mathf.Abs(normalizeDistY) + 1);

        resComeTo.x = resComeTo.x - normalizeDistX * _CurSpeed * lerpVal;
        resComeTo.y = resComeTo.y - normalizeDistY * _CurSpeed * lerpVal;
        this.character.pos = resComeTo;
        this.character.myPos = resComeTo;
        _animation.SortingOrder = Mathf.RoundToInt(-resComeTo.y * 10); //NOTE 캐릭터가 카메라와 멀수록 소팅오더를 적게 가져가야 하기 때문에 Y값을 그대로 가져가면 안되고 10을 곱해서 부여한다.

        // Rechecking tile buffs during a walk keeps them current as the character crosses tiles.
        _checkTileCounter++;
        if (_checkTileCounter > 30)
        {
            _checkTileCounter = 0;
            UpdateTileBuff();
            if (character.IsContain(Character.CharacType.Pvp))
            {
                if (Singleton<PvpCharacManager>.Instance.buffAction != null)
                {
                    Singleton<PvpCharacManager>.Instance.buffAction(character);
                }
            }
            else
            {
                if (CharacManager.Instance.buffAction != null)
                {
                    CharacManager.Instance.buffAction(character);
                }
            }
            if (buffAction != null)
            {
                buffAction();
            }
        }
    }
    /// <summary>
    /// Pauses chasing by pinning the target to the current spot; the parked state is left as it is.
    /// </summary>
    public void StopTrace()
    {
        if (_isStopTrace == false)
        {
            _isStopTrace = true;
            _targetPos = this.character.myPos;
        }
    }
    /// <summary>
    /// Resumes chasing, and a parked character is unparked, which frees its registered spot.
    /// </summary>
    public void StartTrace()
    {
        _isStopTrace = false;
        if (_isStopTraceCompletely)
        {
            StartTraceCompletely();
        }
    }
    /// <summary>
    /// Active non-Pvp characters with base speed above 0.1 are first sent to a movable spot that
    /// PlayManager works out from their position. Parking is deferred to the next arrival through
    /// _isRecieveStopTrace.
    /// </summary>
    void StopTraceCompletely()
    {
        if (character.isActive == true && OriRunSpeed > 0.1f && character.IsContain(Character.CharacType.Pvp) == false)
        {
            TargetPos = PlayManager.Instance.GetCanMovePosition(_location, character.myPos, character.myPos + Vector2.up);
        }
        _isStopTrace = true;
        _isRecieveStopTrace = true;
    }
    public void StartTraceCompletely()
    {
        _isStopTraceCompletely = false;
        PlayManager.Instance.PopUsingPos(_location, character.myPos);
    }
    public bool IsRunning
    {
        get { return _isRunning; }
        set { _isRunning = value; }
    }
    /// <summary>
    /// Reports the parked flag, not the chase-pause flag.
    /// </summary>
    public bool IsStopTrace
    {
        get { return _isStopTraceCompletely; }
    }
    public Character TargetCharac
    {
        get { return _targetCharac; }
        // A null target or an inactive self stops chasing. A target in another zone sends the
        // character to the connecting portal between normal and story zones or their pvp
        // counterparts; other zone pairs change nothing.
        set { 
            _targetCharac = value;
            if(value == null || character.isActive == false)
            {
                StopTraceCompletely();
            }
            else
            {
                var priorityLocation = PlayManager.Instance.GetLocation(value.tf.position);
                if(priorityLocation != _location)
                {
                    switch(_location)
                    {
                        case Location.normal:
                            if(priorityLocation == Location.storyZone)
                            {
                                TargetPos = PlayManager.Instance.Main_2_Story_Pos;
                            }
                            break;
                        case Location.storyZone:
                            if(priorityLocation == Location.normal)
                            {
                                TargetPos = PlayManager.Instance.Story_2_Main_Pos;
                            }
                            break;
                        case Location.pvp_normal:
                            if (priorityLocation == Location.pvp_storyZone)
                            {
                                TargetPos = PlayManager.Instance.PvpMain_2_PvpStory_Pos;
                            }
                            break;
                        case Location.pvp_storyZone:
                            if (priorityLocation == Location.pvp_normal)
                            {
                                TargetPos = PlayManager.Instance.PvpStory_2_PvpMain_Pos;
                            }
                            break;
                    }
                }
            }
        }
    }
    public Vector2 TargetPos
    {
        get { return _targetPos; }
        set
        {
            // Changes under one unit are ignored, so repeated chase refreshes don't reset the
            // walk.
            if (Vector2.Distance(_targetPos, value) < 1 || character.IsBlockControl) return; //타겟이 이미 타겟포지션 과 같으면 무시한다.
            // A character that cannot move keeps its own position as target, so Proccess1Tick goes
            // straight to Block.
            if (_CurSpeed < 0.01f)
            {
                _targetPos = this.character.myPos;
                return;
            }
            // Each new order drops any destination queued by an earlier one.
            _nextTargetPos = Vector3.up * 1000f;
            Location toLocation = PlayManager.Instance.GetLocation(value);
            // Cross-zone orders go to the portal first; story crossings queue the final spot,
            // inventory crossings do not, and orders from inside an inventory zone are ignored.
            if (toLocation != _location)
            {
                switch (_location)
                {
                    case Location.normal:
                        switch (toLocation)
                        {
                            case Location.storyZone:
                                _targetPos = PlayManager.Instance.Main_2_Story_Pos;
                                SetNextPos(value);
                                return;
                            case Location.inventoryZone:
                                _targetPos = PlayManager.Instance.Main_2_Inven_Pos;
                                return;
                            default:
                                break;
                        }
                        break;
                    case Location.pvp_normal:
                        switch (toLocation)
                        {
                            case Location.pvp_storyZone:
                                _targetPos = PlayManager.Instance.PvpMain_2_PvpStory_Pos;
                                SetNextPos(value);
                                return;
                            case Location.pvp_inventoryZone:
                                _targetPos = PlayManager.Instance.PvpMain_2_PvpInven_Pos;
                                return;
                            default:
                                break;
                        }
                        break;
                    case Location.storyZone:
                        switch (toLocation)
                        {
                            case Location.normal:
                                _targetPos = PlayManager.Instance.Story_2_Main_Pos;
                                SetNextPos(value);
                                return;
                            default:
                                break;
                        }
                        break;
                    case Location.inventoryZone:
                        return;
                    case Location.pvp_storyZone:
                        switch (toLocation)
                        {
                            case Location.pvp_normal:
                                _targetPos = PlayManager.Instance.PvpStory_2_PvpMain_Pos;
                                SetNextPos(value);
                                return;
                            default:
                                break;
                        }
                        break;
                    case Location.pvp_inventoryZone:
                        return;
                }
            }
            // Same-zone orders, and zone pairs the switch does not handle, are taken as given.
            _targetPos = value;

            if(DefineManager.IsPvp)
            {
                if (character.IsContain(Character.CharacType.Pvp) == false) //내 캐릭터일때만 수행.
                {
                    // In pvp, moves of this player's own characters are sent with the destination
                    // zone and a tile index for the target.
                    Singleton<PvpManager>.Instance.SendMoveOrder(character.privateIdx, (int)toLocation, PlayManager.Instance.GetIdxFromPos(_location, _targetPos));
                }
            }
        }
    }
    /// <summary>
    /// Finds the tile under the character and applies its buff, then tells tileAction whether a
    /// buff with a nonzero level applies (1) or not (0).
    /// </summary>
    public void UpdateTileBuff()
    {
        if(isCheckTile == false || (this.MyLocation != Location.normal && this.MyLocation != Location.pvp_normal))
        {
            if (character.tileAction != null) character.tileAction(0);
            return;
        }
        IntVector2 helpVec;
        helpVec = PlayManager.Instance.Pos2Index(character.myPos, _location);
        // Indexes are rounded down to even, so one tile entry covers a 2×2 block: (5, 3) becomes
        // (4, 2), and because C# keeps the sign of the remainder, -3 becomes -4.
        if (helpVec.x % 2 != 0) helpVec.x -= 1;
        if (helpVec.y % 2 != 0) helpVec.y -= 1;

        TileBuffInform tileBuffInform = null;
        int tileIdx = -1;
        // The shared tile lists are read under a lock on each list.
        lock (SpecialStageManager.Instance.tileVec)
        {
            tileIdx = SpecialStageManager.Instance.tileVec.IndexOf(helpVec);
        }

        if (tileIdx >= 0)
        {
            lock (SpecialStageManager.Instance.tileBuffInform)
            {
                tileBuffInform = SpecialStageManager.Instance.tileBuffInform[tileIdx];
            }
            if (isIgnoreTile == true)
            {
                switch (tileBuffInform.buffType)
                {
                    case BuffType.fixAtkPower:
                    case BuffType.percentAtkPower:
                    case BuffType.fixAtkRate:
                    case BuffType.percentAtkRate:
                    case BuffType.fixCriticalPercent:
                    case BuffType.cooltimeReduce:
                    case BuffType.attackCountReduce:
                    case BuffType.skillFireReduce:
                    case BuffType.runSpeed:
                    case BuffType.valkyrieWakeUp:
                    case BuffType.ravenWakeUp:
                        tileBuffInform.action(character, tileBuffInform.buffType, new MySecurityFloat(tileBuffInform.buffLevel.Value * 3f));
                        break;
                    default:
                        // Buff types outside the list are collected as none with a zero value.
                        SpecialStageManager.Instance.Collect(character, BuffType.none, _tempSecFloat);
                        break;
                }
            }
            else
            {
                tileBuffInform.action(character, tileBuffInform.buffType, tileBuffInform.buffLevel);
            }
        }

        if (character.tileAction != null)
        {
            var isInitParam = 1;
            // tileBuffInform is still null when no tile matched, so tileAction gets 0.
            if (tileBuffInform == null || tileBuffInform.buffLevel == 0) isInitParam = 0;
            character.tileAction(isInitParam);
        }
    }
    public float OriRunSpeed
    {
        get
        {
            return _OriSpeed;
        }
        set
        {
            // Treated as base speed before bonuses; reassigning the bonus recomputes _CurSpeed and
            // _speedUpper.
            _OriSpeed = value;//WARNIG 강화 전의 런스피드로 간주하고 변경시킴.
            BonusRunSpeedPercent = BonusRunSpeedPercent;
        }
    }

    /// <summary>
    /// The next bonus access recreates a zero bonus, but _CurSpeed stays as it was until
    /// OriRunSpeed or the bonus setter runs.
    /// </summary>
    public void ResetBonusSpeed()
    {
        _bonusSpeedPercent = null;
    }
    public float BonusRunSpeedPercent
    {
        get
        {
            if (_bonusSpeedPercent == null) _bonusSpeedPercent = new MySecurityFloat(0f);
            return _bonusSpeedPercent.Value;
        }
        set //WARNING CurSpeed로 런 스피드 어트리뷰트 제어 공통화
        {
            if (_bonusSpeedPercent == null) _bonusSpeedPercent = new MySecurityFloat(0f);
            _bonusSpeedPercent.Value = value;
            _bspApplyVal = value;
            if (_bspApplyVal < -1f) _bspApplyVal = -1f; //스피드는 -100% 까지만
            // With base 0.4 and bonus 0.25, speed becomes 0.5 and the threshold 0.6; a bonus of
            // -1.5 is clamped to -1, speed becomes 0, and the character stops moving.
            _CurSpeed = _OriSpeed + _OriSpeed * _bspApplyVal;
            _speedUpper = Mathf.Abs(_CurSpeed + 0.1f);
            if (runSpeedAction != null)
            {
                runSpeedAction();
            }
        }
    }

    /// <summary>
    /// In tile stages only the two normal zones check tiles; entering any other zone collects the
    /// buff as none with a zero value.
    /// </summary>
    public Location MyLocation
    {   
        get
        {
            return _location;
        }
        set
        {
            _location = value;
            if (PlayManager.Instance.isCheckTileStage)
            {
                switch (value)
                {
                    case Location.normal:
                    case Location.pvp_normal:
                        isCheckTile = true;
                        break;
                    default:
                        isCheckTile = false;
                        SpecialStageManager.Instance.Collect(character, BuffType.none, _tempSecFloat);
                        break;
                }
            }
            else
            {
                isCheckTile = false;
            }
        }
    }

    public void UpdateSortingOrder()
    {
        _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10); //NOTE 캐릭터가 카메라와 멀수록 소팅오더를 적게 가져가야 하기 때문에 Y값을 그대로 가져가면 안되고 10을 곱해서 부여한다.
    }

    /// <summary>
    /// Read back in Block after the portal crossing.
    /// </summary>
    void SetNextPos(Vector2 pos)
    {
        _nextTargetPos = pos; //NOTE 타겟위치 설정과 연계
    }
    public void ResetNextTargetPos()
    {
        _nextTargetPos = Vector2.up * 1000f;
    }
}
