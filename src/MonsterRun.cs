/*
 * Moves a monster along a looping path of waypoints. localPos holds the points and frame holds the
 * cumulative distance at each one, so segment i runs from localPos[i-1] to localPos[i] and has
 * length frame[i]-frame[i-1]. On each tick, ProccessFrame or AddFrame adds the current speed (base
 * speed lowered by ice and raised by haste) to the distance covered in the current segment.
 * ProcessRun then steps to the next or previous waypoint when that distance leaves the segment,
 * and it interpolates the position between startPos and localPos[_pointer]. Stun and airborne
 * states stop movement, and the airborne lift is animated on the character's shape.
 * SetFromTotDistance and GetPosFromTotDistance map a distance along the whole loop to a point.
 */
using System;
using System.Threading;
using UnityEngine;
using System.Collections.Generic;

public sealed class MonsterRun : MonoBehaviour
{
	/// <summary>
	/// Copies the last value given to the RunSpeed setter; movement reads _runSpeed instead.
	/// </summary>
	public float tempRunSpeed;
	
	/// <summary>
	/// Cumulative path distance at each waypoint, matched by index to localPos. SetToStart needs at
	/// least two entries. An empty array keeps the monster unregistered and still.
	/// </summary>
	public float[] frame;
	public Vector2[] localPos;
	
	/// <summary>
	/// Set by the facing logic: false when the segment rises while heading right or falls while
	/// heading left, true otherwise; a segment with no x change leaves it unchanged.
	/// </summary>
	[HideInInspector]
	public bool isMinusLine;
	
	/// <summary>
	/// Index of the waypoint being approached; the current segment runs from startPos to
	/// localPos[_pointer].
	/// </summary>
	private int _pointer;
	
	/// <summary>
	/// Distance covered within the current segment; any overshoot past a waypoint carries into the
	/// next segment.
	/// </summary>
	private float _distanceRun;
	/// <summary>
	/// Distance along the whole loop; one loop length is subtracted on a forward wrap and added on
	/// a backward wrap, so it stays within one lap.
	/// </summary>
	private float _totDistanceRun;
	

	private bool _isStunnig;
	
	/// <summary>
	/// Number of stuns now applied; the stun ends only when every Stun call has been matched by a
	/// ClearStun.
	/// </summary>
	private int _stunCount;

	
	private bool _isDie;
    	
	/// <summary>
	/// Strongest active slow as a fraction; _hasteAmount is zero or negative and speeds the monster
	/// up. Their sum, capped at 0.99, scales the base speed: base 2 with ice 0.3 gives 2 - 2*0.3 =
	/// 1.4.
	/// </summary>
	private float _iceAmount;
	private float _hasteAmount;
	private float _resistAirboneVal;
	private float _resistIceVal;
	private float _resistStunVal;
	
	
	private MySecurityFloat _runSpeed;
	
	
	/// <summary>
	/// Lengths of the current and previous segments, used to carry distance across waypoints in
	/// both directions.
	/// </summary>
	private float _nextFrame;
	private float _preFrame;
	
	
	private bool _isIcing;

	#region components
    private Transform _tf;
    public Character character;
    private CharacterSprite _animation;
	#endregion
	
	/// <summary>
	/// Active ice and haste buffs keyed by buff id, each stored as a whole percent, so ClearIce can
	/// find the strongest one that remains.
	/// </summary>
	private Dictionary<int, int> _iceAmountList;
	private Dictionary<int, int> _hasteAmountList;


	/// <summary>
	/// Set by SetFromTotDistance so that the next OnEnable keeps that position instead of calling
	/// SetToStart.
	/// </summary>
	private bool _isSetedPos;
    
    [HideInInspector]
    public Vector2 startPos;
    /// <summary>
    /// Reciprocal of _nextFrame, so the interpolation factor is a multiply: a segment of 20 with 5
    /// covered gives 0.05*5 = 0.25.
    /// </summary>
    [HideInInspector]
    public float oneDivideNextFrame;


    #region Awake
    void Awake()
    {
        _tf = gameObject.GetComponent<Transform>();
        character = GetComponent<Character>();
        _animation = GetComponentInChildren<CharacterSprite>();

        _iceAmountList = new Dictionary<int, int>(10);
        _hasteAmountList = new Dictionary<int, int>(3);

        _iceAmount = 0;
        _stunCount = 0;
        _runSpeed = new MySecurityFloat(0f);
    }
    #endregion
    
    public void Die()
    {
    	_isDie = true;
    }
    
    #region OnEnable & Disable
    /// <summary>
    /// A monster with no path only syncs its reported position, and only while it sits below y 500.
    /// It is never registered for run updates.
    /// </summary>
    void OnEnable()
    {
        _isDie = false;

		if (frame.Length <= 0) {
			if (_tf.position.y < 500) {
			    character.myPos = _tf.position;
			}
			return;
		}
        
        p_RunManager.Instance.AddMonRun(this);

        // While the game is loading, registration still happens but the position, facing and
        // animation setup is skipped.
        if (GameManager.Instance.isLoadingIngame) { return; }

        #region debug
        _animation.ResetColor();

        #region _isSetedPos 기존 Set되어진 것이 아니면 start로 셋팅해주고 그렇지 않으면 그냥 넘어간다.
        // A position placed by SetFromTotDistance is kept once and the flag is cleared. Event
        // characters always reach SetToStart, which returns at once for them.
        if (_isSetedPos && character.IsContain(Character.CharacType.Event) == false) {
                _isSetedPos = false;
        } else {
            SetToStart();
        }
        #endregion
        DrawLookWhere();


        _animation.SetRunSpeed(_runSpeed.Value - ((_runSpeed.Value) * (_iceAmount + _hasteAmount)));

        // Resistances are copied from DebuffManager on each activation, overwriting any values set
        // through the properties.
        _resistAirboneVal     = DebuffManager.resistanceAirboneVal;
        _resistStunVal       = DebuffManager.resistanceStunVal;
        _resistIceVal = DebuffManager.resistanceIceVal;
        #endregion
    }
    #endregion
    
    /// <summary>
    /// Puts a non-Event monster on waypoint 0, heading to waypoint 1, with both distance counters
    /// at zero. _preFrame is set to the last segment's length because stepping back from the first
    /// segment wraps to the end of the loop.
    /// </summary>
    public void SetToStart()
    {
        if (character.IsContain(Character.CharacType.Event)) {
            return;
        }
    	_pointer = 0;
        _distanceRun = 0f;
        _totDistanceRun = 0;
        _tf.position = localPos[_pointer];
        _pointer++;

    	_preFrame = frame[frame.Length - 1] - frame[frame.Length - 2];
        _nextFrame = frame[1] - frame[0];
        
        oneDivideNextFrame = 1f / _nextFrame;
        
        startPos = _tf.position;
        character.myPos = startPos;
    }

    #region OnDisable
    /// <summary>
    /// The null check lets disabling run even when no run manager instance exists.
    /// </summary>
    void OnDisable()
    {
        _isDie = false;
    	
        if (p_RunManager.Instance != null) {
            p_RunManager.Instance.DelMonRun(this);
        }
    }
    #endregion
    
    /// <summary>
    /// Per-tick update. Dead, pathless or stunned monsters do not move; for them only an active
    /// airborne lift advances. Otherwise the slowed or hasted speed is added to both counters
    /// before ProcessRun places the monster.
    /// </summary>
    public void ProccessFrame()
    {
		if (frame.Length <= 0 || _isDie) {
		    if (_isStunnig) {
		        // The rising phase counts _airboneCount down from halfTimer-1, with lift =
		        // height*(1-(count/halfTimer)^6). With timer 60 and height 4.5, count 59 lifts
		        // about 0.43 and count 30 about 4.43. The z tilt grows with the lift, and a y turn
		        // of 180 mirrors it for right-facing characters.
		        if (_isAirbone) {

		            if (_isAirboneUpping) {
		                float tL = easeInQuad(_airboneHeight, 0, _airboneCount * _airboneParameter);
		                        
		                Vector3 addAngle__ = (character.IsLookLeft) ? (Vector3.zero) : (Vector3.up*180);
		                addAngle__.z = -tL * 1.5f;
		                p_TfManager.Instance.LocalAngle(character.myShape, addAngle__);
		                p_TfManager.Instance.LocalPos(character.myShape, Vector3.up*tL);
		                
		                _airboneCount--;
		                        
		                // When the count drops below half of halfTimer (29 for 60), it jumps to
		                // half+1 (31) and the falling phase counts up to halfTimer. The pose then
		                // holds until ClearAirbone resets it.
		                if (_airboneCount<(_airboneHalfTimer>>1)) {
		                    _airboneCount = (_airboneHalfTimer>>1) + 1;//2개로 나눴으니 
		                    _isAirboneUpping = false;
		                }
		            } else if (_airboneCount<_airboneHalfTimer) {
		                float tL = easeInQuad(_airboneHeight, 0, _airboneCount * _airboneParameter);
		                        
		                Vector3 addAngle = (character.IsLookLeft) ? (Vector3.zero) : (Vector3.up*180);
		                addAngle.z = -tL * 1.5f;
		                
		                p_TfManager.Instance.LocalAngle(character.myShape, addAngle);
		                p_TfManager.Instance.LocalPos(character.myShape, Vector3.up*tL);
		                
		                _airboneCount++;
		            }
		        }
		    }
			return;
		} 
		
        // Same airborne stepping for a living, stunned monster; a stun without airborne just holds
        // position.
        if (_isStunnig) {
            if (_isAirbone) {
                if (_isAirboneUpping) {
                    float tL = easeInQuad(_airboneHeight, 0, _airboneCount * _airboneParameter);
                            
                    Vector3 addAngle__ = (character.IsLookLeft) ? (Vector3.zero) : (Vector3.up*180);
                    addAngle__.z = -tL * 1.5f;
                    p_TfManager.Instance.LocalAngle(character.myShape, addAngle__);
                    p_TfManager.Instance.LocalPos(character.myShape, Vector3.up*tL);
                    
                    _airboneCount--;
                            
                    if (_airboneCount<(_airboneHalfTimer>>1)) {
                        _airboneCount = (_airboneHalfTimer>>1) + 1;//2개로 나눴으니 
                        _isAirboneUpping = false;
                    }
                } else if (_airboneCount<_airboneHalfTimer) {
                    float tL = easeInQuad(_airboneHeight, 0, _airboneCount * _airboneParameter);
                            
                    Vector3 addAngle = (character.IsLookLeft) ? (Vector3.zero) : (Vector3.up*180);
                    addAngle.z = -tL * 1.5f;
                    
                    p_TfManager.Instance.LocalAngle(character.myShape, addAngle);
                    p_TfManager.Instance.LocalPos(character.myShape, Vector3.up*tL);
                    
                    _airboneCount++;
                }
            }
            return;
        }
        float proportion = _iceAmount + _hasteAmount;
        // The cap keeps at least 1% of the base speed, so stacked slows never stop or reverse the
        // monster.
        if (proportion > 0.99f) {
            proportion = 0.99f;
        }
        
        float curRunSpeed = _runSpeed.Value - (_runSpeed.Value * (proportion));

        _distanceRun += curRunSpeed;
        _totDistanceRun += curRunSpeed;
        
        
        ProcessRun();
        
        
        // Draw order is refreshed only on every 16th call; a lower y gives a higher order, so y
        // -3.26 gives 33.
        _soCount++;
        if (_soCount > 15) {
            _soCount = 0;
            _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
        }
    }
    
    /// <summary>
    /// Moves to the next segment and keeps the overshoot: a segment of 20 with 23 covered leaves 3
    /// in the next one. Past the last waypoint, _pointer wraps to 1 and one loop length is taken
    /// off the total. The first segment then starts at the last waypoint, so the loop closes only
    /// if the last waypoint equals the first. Advances at most one waypoint per call.
    /// </summary>
    private void ArriveNextBlock()
    {
        //다음 블럭도착했으니, 특별히 더 앞으로 갈 필요가 없다.
        _distanceRun -= _nextFrame;
        startPos = localPos[_pointer];
        _pointer++;
    	_preFrame = _nextFrame;

        if (_pointer >= frame.Length) {
            _pointer = 1;
            _totDistanceRun -= frame[frame.Length - 1];
        }
        _nextFrame = frame[_pointer] - frame[_pointer-1];
        oneDivideNextFrame = 1f / _nextFrame;
    }
    
    /// <summary>
    /// Mirror of ArriveNextBlock for a negative distance: it adds the previous segment's length (-2
    /// into a previous segment of 15 gives 13) and steps the pointer back. Stepping back from the
    /// first segment wraps to the last waypoint and adds one loop length to the total.
    /// </summary>
    private void GoToPreBlock()
    {
  		_distanceRun += _preFrame;
  	
        _pointer--;
        _nextFrame = _preFrame;
        
        
        if (_pointer <= 0) {
            _pointer = frame.Length - 1;
            _totDistanceRun += frame[frame.Length - 1];
        }
        
        oneDivideNextFrame = 1f / _nextFrame;
        
        startPos = localPos[_pointer-1];
    }
    
    /// <summary>
    /// Faces the character by the x direction of the current segment and restarts the run animation
    /// if it stopped. A segment with no x change plays idle.
    /// </summary>
    void DrawLookWhere() 
    {
        if (localPos[_pointer].x > startPos.x) {
            if (character) {
                character.Turn(false);
            }

            if (_animation.IsRunning() == false) {
                _animation.Run(_runSpeed.Value - (_runSpeed.Value * (_iceAmount + _hasteAmount)));
            }

            if (localPos[_pointer].y > startPos.y) {
                isMinusLine = false;
            } else {
                isMinusLine = true;
            }
        } else if (localPos[_pointer].x < startPos.x) {
            if (character) {
                character.Turn(true);
            }

            if (_animation.IsRunning() == false) {
                _animation.Run(_runSpeed.Value - (_runSpeed.Value * (_iceAmount + _hasteAmount)));
            }
            
            if (localPos[_pointer].y < startPos.y) {
                isMinusLine = false;
            } else {
                isMinusLine = true;
            }
        } else {
        	_animation.Idle();
        }
    }
    
    /// <summary>
    /// Crosses at most one waypoint and redraws facing if it did. It then interpolates within the
    /// segment and writes the point through p_TfManager and to character.myPos.
    /// </summary>
    void ProcessRun()
    {

        #region 좌표 계산
        if (_distanceRun >= _nextFrame) {
            ArriveNextBlock();
            DrawLookWhere();
        } else if (_distanceRun < 0) {
            GoToPreBlock();
            DrawLookWhere();
        }

        Vector2 linearLocalPos = linear(oneDivideNextFrame * _distanceRun);
        
        #region 캐릭터 그리기
	    p_TfManager.Instance.Pos(character.tf, linearLocalPos);
        #endregion
        character.myPos = linearLocalPos;
        #endregion
    }
    

    private int _soCount;
    /// <summary>
    /// Advances by frame ticks' worth of distance in a single call; a negative count moves backward
    /// through earlier waypoints. Unlike ProccessFrame, it ignores stun and death.
    /// </summary>
    public void AddFrame(int frame)
    {
        float proportion = _iceAmount + _hasteAmount;
        if (proportion > 0.99f) {
            proportion = 0.99f;
        }
        
        float curRunSpeed = _runSpeed.Value - (_runSpeed.Value * (proportion));

        _distanceRun += curRunSpeed * frame;
        _totDistanceRun += curRunSpeed * frame;
        _soCount++;
        if (_soCount > 15) {
            _soCount = 0;
            _animation.SortingOrder = Mathf.RoundToInt(-character.myPos.y * 10);
        }
        ProcessRun();
    }

    /// <summary>
    /// Maps a loop distance to a point without changing state. With frame {0,10,25} and 12, the
    /// first segment (10) is passed with 2 left, which lies in the second (15), giving localPos[1]
    /// + (localPos[2]-localPos[1])*2/15. A distance past the end interpolates from the last
    /// waypoint toward localPos[0].
    /// </summary>
    public Vector2 GetPosFromTotDistance(float totDistance)
    {
        float deadFrame = 0;
        int bPointer = 0;
        for (bPointer = 0; bPointer < frame.Length - 1; bPointer++) {
            deadFrame = frame[bPointer + 1] - frame[bPointer];
            if (totDistance > deadFrame) {
                totDistance -= deadFrame;
            } else {
                break;
            }
        }
        
        int bPointer2 = bPointer + 1;
        if (bPointer2 >= frame.Length) {
            bPointer2 = 0;
        }
        
        Vector2 val = localPos[bPointer] + ((localPos[bPointer2] - localPos[bPointer]) * (totDistance / deadFrame));
        return val;
    }
    
    /// <summary>
    /// Places the monster at a loop distance using the same walk as GetPosFromTotDistance,
    /// rebuilding _pointer, startPos and both counters. It marks the position to survive the next
    /// OnEnable and updates facing without touching the animation.
    /// </summary>
    public void SetFromTotDistance(int totDistance, bool isMainThread = false)
    {
        if (localPos.Length <= 0) {
            return;
        }
        
        _isSetedPos = true;
        
        #region basePointer 위치계산
        

        float remainderDistance = totDistance;
        
        float deadFrame = 0;
        
        
        int bPointer = 0;
        for(bPointer = 0; bPointer < frame.Length-1; bPointer++) {
            deadFrame = frame[bPointer+1] - frame[bPointer];
            if (remainderDistance > deadFrame) {
                remainderDistance -= deadFrame;
            } else {
                break;
            }
        }
        #endregion
        _nextFrame = deadFrame;
        _pointer = bPointer + 1;
        // A distance past the last segment targets waypoint 0, so the monster moves from the last
        // waypoint back toward the first.
        if (_pointer >= frame.Length) { _pointer = 0; }
        
        oneDivideNextFrame = 1f / _nextFrame;
        
        startPos = localPos[bPointer];
        _distanceRun = remainderDistance;
        _totDistanceRun = totDistance;
        
        
        #region Draw Look Where
        if (localPos[_pointer].x > startPos.x) {
            if (character) { character.Turn(false);  }
            
            isMinusLine = !(localPos[_pointer].y > startPos.y);
        } else if (localPos[_pointer].x < startPos.x) {
            if (character){ character.Turn(true);  }
            
            isMinusLine = !(localPos[_pointer].y < startPos.y);
        }
        #endregion

        
        #region 좌표 계산
        Vector2 linearLocalPos = linear(oneDivideNextFrame * _distanceRun);
        
        
        // isMainThread writes the Transform directly; otherwise the write goes through
        // p_TfManager, as in normal movement.
        if (isMainThread) {
            _tf.position = linearLocalPos;
        } else {
            p_TfManager.Instance.Pos(character.tf, linearLocalPos);
        }
        character.myPos = linearLocalPos;
        #endregion
    }

    /// <summary>
    /// A value of 0 returns startPos and 1 returns localPos[_pointer]; values outside 0..1
    /// extrapolate along the segment.
    /// </summary>
    private Vector2 linear(float value)
    {
        return startPos + ((localPos[_pointer] - startPos) * value);
    }

    /// <summary>
    /// Only the first of overlapping stuns starts the stun animation; each call adds one to the
    /// count that ClearStun removes.
    /// </summary>
    public void Stun()
    {

        if (_isStunnig == false) { 
            _isStunnig = true;
            _animation.Stun();
        }

        Interlocked.Increment(ref _stunCount);
    }

    /// <summary>
    /// When the count reaches zero, the animation resumes at the current adjusted speed and
    /// movement restarts.
    /// </summary>
    public void ClearStun()
    {
        Interlocked.Decrement(ref _stunCount);

        if (_stunCount <= 0) {
            _animation.ClearStun((_runSpeed.Value) - ((_runSpeed.Value) * (_iceAmount + _hasteAmount)));
            _isStunnig = false;
        }
    }
	
    /// <summary>
    /// Returns timer unchanged when not airborne. While airborne the two steps reduce to
    /// _airboneCount + 1: halfTimer 60 with count 40 gives 41.
    /// </summary>
    public int GetResetTimer(int timer)
    {
        if (_isAirbone == false) {
            return timer;
        } else {
            int tFrame = _airboneHalfTimer - _airboneCount - 1;
            return _airboneHalfTimer - tFrame;
        }
    }

    /// <summary>
    /// Airborne state: count*_airboneParameter gives a ratio in 0..1 for the lift curve, and
    /// _airboneHeight is the peak lift.
    /// </summary>
    private bool _isAirbone;
    private bool _isAirboneUpping;
    private int _airboneCount;
    private int _airboneHalfTimer;
    private float _airboneParameter;
    private float _airboneHeight;
    /// <summary>
    /// A new airborne also stuns, so ClearAirbone must follow to release it. Applying it again
    /// while airborne only restarts the rising phase from the current count, with no new stun and
    /// no new height.
    /// </summary>
    public void AirBone(int timer)
    {
        if (_isAirbone) {
            if (_isAirboneUpping == false) {
                _isAirboneUpping = true;
            }

            return;
        } else {
            _airboneHalfTimer = timer;
            _airboneCount = _airboneHalfTimer - 1;
            
            _isAirbone = true;
            _isAirboneUpping = true;
        }

        // Peak lift is 0.15 per timer step minus 4.5: timer 60 gives 4.5 and timer 80 gives 6 +
        // 1.5 = 7.5.
        _airboneHeight = (timer)*0.075f + ((timer-60) * 0.075f);
        _airboneParameter = 1f / _airboneHalfTimer;

        Stun();
    }

    /// <summary>
    /// Setting the base speed restarts the run animation at the raw value, not at the ice- and
    /// haste-adjusted speed.
    /// </summary>
    public float RunSpeed
    {
        set
        {
        	tempRunSpeed = value;
            _runSpeed.Value = value;
            _animation.Run(value);
        }
        get
        {
            return _runSpeed.Value;
        }
    }
    
	/// <summary>
	/// Levels the tilt and returns the shape to its unlifted position, then balances the Stun from
	/// AirBone; movement resumes if no other stuns remain.
	/// </summary>
	public void ClearAirbone()
    {
		Vector3 addAngle__ = character.myShape.localEulerAngles;
		addAngle__.z = 0;

		p_TfManager.Instance.LocalAngle(character.myShape, addAngle__);
		p_TfManager.Instance.LocalPos(character.myShape, Vector3.zero);
		_isAirbone = false;
		ClearStun();
    }
    

    /// <summary>
    /// With start as the height and end as 0, this gives height*(1 - value^6), so a value of 0.5
    /// keeps 63/64 of the height.
    /// </summary>
    private float easeInQuad(float start, float end, float value){
        return start + (end - start) * Mathf.Pow(value, 6);
    }
    
	
    /// <summary>
    /// True only while heading toward waypoint 2 or 4.
    /// </summary>
    public bool IsHor()
    {
        if (_pointer == 2 || _pointer == 4) { return true; }
        return false;
    }
    
    

    #region Ice

    /// <summary>
    /// Unclamped sum; PvpMonsterRun caps it at 0.99 before scaling speed.
    /// </summary>
    public float IceAndHasteAmount
    {
        get
        {
            return _iceAmount + _hasteAmount;
        }
    }



    /// <summary>
    /// A positive amount is a slow; anything else is a haste. Each buff id is recorded once as a
    /// whole percent, and a repeated ice id only repeats the ice status update. The strongest slow
    /// wins (0.3 then 0.5 gives 0.5, and a later 0.2 keeps 0.5). For haste, the most negative value
    /// wins.
    /// </summary>
    public void Ice(int bufId, float amount)//0~99
    {
        
        float proportion = _iceAmount + _hasteAmount;
        if (proportion > 0.99f) {
            proportion = 0.99f;
        }
        if (amount > 0) {
            
            if (_isIcing == false) {
                _isIcing = true;
                _animation.SetRunSpeed(_runSpeed.Value - (_runSpeed.Value) * (proportion));
                character.UpdateStatus(true, Character.StatusType.ice);
            }

            if (_iceAmountList.ContainsKey(bufId)) {
                character.UpdateStatus(true, Character.StatusType.ice);
                return;
            }
            _iceAmountList.Add(bufId, Mathf.RoundToInt(amount * 100f));

            
            if (_iceAmount < amount) {
                _iceAmount = amount;

                _animation.SetRunSpeed(_runSpeed.Value - ((_runSpeed.Value) * (proportion)));
            }
            
        } else {
            
            if (_hasteAmountList.ContainsKey(bufId)) {
                return;
            }
            _hasteAmountList.Add(bufId, Mathf.RoundToInt(amount * 100f));
            if (_hasteAmount > amount) {
                _hasteAmount = amount;
            }
            
            _animation.SetRunSpeed(_runSpeed.Value - (_runSpeed.Value) * (proportion));

        }

    }
    

    
    /// <summary>
    /// Removes the id from whichever table holds it. With no slows left, icing ends. Otherwise the
    /// remaining slow is found by scanning percents from 95 down to 5 in steps of 5; only those
    /// multiples match, and _iceAmount keeps its old value when none does. Haste is rescanned the
    /// same way, from -100 upward.
    /// </summary>
    public void ClearIce(int bufId)
    {
        int iceAmount;
        if (_iceAmountList.TryGetValue(bufId, out iceAmount)) {
            _iceAmountList.Remove(bufId);

            if (_iceAmountList.Count <= 0) {
                
                float proportion = _iceAmount + _hasteAmount;
                if (proportion > 0.99f) {
                    proportion = 0.99f;
                }
                
                _isIcing = false;
                _iceAmount = 0;
                
                
                _animation.SetRunSpeed(_runSpeed.Value - (_runSpeed.Value) * proportion);
                character.UpdateStatus(false, Character.StatusType.ice);
            } else {
                for (int i = 95; i > 0; i -= 5) {
                    if (_iceAmountList.ContainsValue(i)) {
                        _iceAmount = i * 0.01f;
                        break;
                    }
                }
            }

            
        }
        
        if (_hasteAmountList.TryGetValue(bufId, out iceAmount)) {
            _hasteAmountList.Remove(bufId);
            
            if (_hasteAmountList.Count <= 0) {
                _hasteAmount = 0;
            } else {
                for (int i = -100; i < 0; i += 5) {
                    if (_hasteAmountList.ContainsValue(i)) {
                        _hasteAmount = i * 0.01f;
                        break;
                    }
                }
            }
        }
        
    }


    /// <summary>
    /// Like SetToStart but also applied to Event characters: back to waypoint 0, heading to 1, with
    /// myPos, facing and the run animation synced.
    /// </summary>
    public void ResetPointer()
    {
        _pointer = 0;
        _distanceRun = 0;
        _totDistanceRun = 0;
	    _tf.position = localPos[_pointer];
	    character.myPos = localPos[_pointer];

        _pointer++;

        _nextFrame = frame[_pointer] - frame[_pointer-1];
        oneDivideNextFrame = 1f / _nextFrame;

        startPos = _tf.position;

        float proportion = _iceAmount + _hasteAmount;
        if (proportion > 0.99f) {
            proportion = 0.99f;
        }

        #region Draw Look Where
        if (localPos[_pointer].x > startPos.x) {
            if (character) { character.Turn(false); }
            
            if (_animation.IsRunning() == false) {
                _animation.Run(_runSpeed.Value - ((_runSpeed.Value) * (proportion)));
            }
            
        } else if (localPos[_pointer].x < startPos.x) {
            if (character) { character.Turn(true); }
            
            if (_animation.IsRunning() == false) {
                _animation.Run(_runSpeed.Value - ((_runSpeed.Value) * (proportion)));
            }
        } else {
        	_animation.Idle();
        }
        #endregion
    }

    
    public float IceAmount
    {
        get
        {
            return _iceAmount;
        }
    }
    
    public bool IsIcing
    {
        set
        {
            _isIcing = value;
        }
        get
        {
            return _isIcing;
        }
    }
    
    #endregion
    
    
    /// <summary>
    /// True only for a plain stun; an airborne monster is also stunned but reports false here.
    /// </summary>
    public bool IsStunning
    {
        get
        {
            return _isStunnig & ((_isAirbone)?false:true);
        }
    }
    
    
    public bool IsAirbone
    {
        get
        {
            return _isAirbone;
        }
    }

    public float ResistAirboneVal
    {
        get
        {
            return _resistAirboneVal;
        }
        set
        {
            _resistAirboneVal = value;
        }
        
    }

    public float ResistStunVal 
    {
    	get
        {
            return _resistStunVal;
        }
        set
        {
            _resistStunVal = value;
        }
    }

    public float ResistIceVal
    {
        get
        {
            return _resistIceVal;
        }
        set
        {
            _resistIceVal = value;
        }
        
    }

    public CharacterSprite Ani
    {	get {
        	return _animation;
        }
    }
    
    public float TotDistanceRun
    {
        get
        {
            return _totDistanceRun;
        }
    }

    /// <summary>
    /// Cumulative distance at the last waypoint, the loop length that the total wraps by.
    /// </summary>
    public float MaxDistanceRun
    {
        get
        {
            return frame[frame.Length-1];
        }
    }
}
