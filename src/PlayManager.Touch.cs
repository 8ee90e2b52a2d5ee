/*
 * Handles touch input for the play scene. Each fixed step, MyFixedUpdate counts touches: two
 * fingers pinch-zoom the main camera, and one finger has its screen point converted through four
 * cameras before being routed to OnButtonDown on the first frame, OnButtonDowning while held, and
 * OnButtonUp on release. OnButtonDown records what was hit in _clickedType, _clickedTf,
 * _tempCollider and curCam, and the later two handlers branch on those fields. Camera panning
 * builds up in _camMoveVec, which is applied and damped every step. Update handles the back key
 * and, while the game is stopped, runs a reduced touch flow using only the UI camera.
 */
using Firebase.Auth;
using TaldaNix;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayManager : ManagerBase
{
    #region Touch

    public override void MyFixedUpdate()
    {
        // Counted down once per fixed step, with no lower bound in this method.
        _touchWaitFrame--;

        // Monsters are updated before any input is read, so touch handling in this step sees their
        // updated positions.
        MonsterFixedUpdate();

        // Camera -----
        TranslateCam(_camMoveVec);
        // Damps the accumulated pan so a flick glides to a stop: a vector of length 1 falls to
        // about 0.30 after three steps (0.67³).
        _camMoveVec *= 0.67f;
        int count = Input.touchCount;
        // Three or more touches also take this branch, and only the first two are used.
        if (count >= 2)
        {
            if (_isTwoTouching == true)
            {
                // The new size is the current size minus the change in world-space finger distance
                // since the pinch began, times 0.06. For example, fingers 10 world units farther
                // apart than at the start lower the size by 0.6 in that step. The start distance
                // is not refreshed, so the change keeps applying on every step while the fingers
                // stay spread.
                float s = MainCam.orthographicSize - (Vector2.Distance(MainCam.ScreenToWorldPoint(Input.GetTouch(0).position), MainCam.ScreenToWorldPoint(Input.GetTouch(1).position)) - _twoTouchStartDis) * 0.06f;
                // Each location caps the size at its own maximum and floors it at the shared
                // _playMinSize. A location not listed here leaves s unclamped.
                switch (_location)
                {
                    case Location.normal:
                        if (s > _normalMaxSize)
                            s = _normalMaxSize;
                        else if (s <= _playMinSize)
                            s = _playMinSize;
                        break;
                    case Location.storyZone:
                        if (s > _storyMaxSize)
                            s = _storyMaxSize;
                        else if (s <= _playMinSize)
                            s = _playMinSize;
                        break;
                    case Location.inventoryZone:
                        if (s > _inventoryMaxSize)
                            s = _inventoryMaxSize;
                        else if (s <= _playMinSize)
                            s = _playMinSize;
                        break;
                }
                MainCam.orthographicSize = s;
            }
            else
            {
                // The first step with two fingers only records the start distance. Setting
                // _isTouchingScreen makes the later release go through OnButtonUp.
                _isTouchingScreen = true;
                _isTwoTouching = true;
                _twoTouchStartDis = Vector2.Distance(MainCam.ScreenToWorldPoint(Input.GetTouch(0).position), MainCam.ScreenToWorldPoint(Input.GetTouch(1).position));
            }
        }
        else if (count == 1)
        {
            // After a pinch, lifting one finger leaves _isTwoTouching set, so the remaining finger
            // is ignored until all fingers lift. This stops the end of a pinch from being read as
            // a tap or drag.
            if (_isTwoTouching == false)
            {
                // All per-camera points are refreshed here before the handlers run, because
                // OnButtonDown, OnButtonDowning and OnButtonUp read these fields instead of the
                // raw touch.
                _touchPos = Input.GetTouch(0).position;
                _touchWPos = MainCam.ScreenToWorldPoint(_touchPos);

                _touchUiWPos = UICam.ScreenToWorldPoint(_touchPos);
                _touchCCUiPos = ComposeChartUICam.ScreenToWorldPoint(_touchPos);
                _touchCCUiBgPos = ComposeChartUIBGCam.ScreenToWorldPoint(_touchPos);

                // _isTouchingScreen is false on the first frame of a touch, which selects
                // OnButtonDown. OnButtonDown sets it, so later frames go to OnButtonDowning.
                if (_isTouchingScreen == true)
                {
                    OnButtonDowning();
                }
                else
                {
                    OnButtonDown();
                }

                // Opening zoom. While the size is above _playMaxSize it shrinks by 0.2 per step.
                // Until the opening has finished, the camera is also pulled toward y =
                // _mapIntervalY: at y = 100 with _mapIntervalY = 20, the pan changes by -0.2 in y
                // that step.
                if (MainCam.orthographicSize > _playMaxSize)
                {
                    if (_isFirstDirectionStarted == false)
                    {
                        _camMoveVec -= Vector2.up * (MainCam.transform.position.y - _mapIntervalY) * 0.0025f;
                    }
                    MainCam.orthographicSize -= 0.2f;
                }
                else
                {
                    if (_isFirstDirectionStarted == false)
                    {
                        // Once the opening size is reached, the cap switches to _afterMaxSize, so
                        // this branch later limits the size against that value instead.
                        _isFirstDirectionStarted = true;
                        _playMaxSize = _afterMaxSize;
                    }
                }
            }
        }
        else
        {
            // Releasing from a pinch clears every touch flag before OnButtonUp. That way a drag
            // flag left over from before the pinch cannot block a later tap.
            if (_isTwoTouching == true)
            {
                _isTwoTouching = false;
                _isTouchingScreen = false;
                _isDraggedScreen = false;
                OnButtonUp();
            }
            else if (_isTouchingScreen == true)
            {
                OnButtonUp();
            }

            // The opening zoom also runs here, so it continues with no finger on the screen. It is
            // skipped only while two fingers are down.
            if (MainCam.orthographicSize > _playMaxSize)
            {
                if (_isFirstDirectionStarted == false)
                {
                    _camMoveVec -= Vector2.up * (MainCam.transform.position.y - _mapIntervalY) * 0.0025f;
                }
                MainCam.orthographicSize -= 0.2f;
            }
            else
            {
                if (_isFirstDirectionStarted == false)
                {
                    _isFirstDirectionStarted = true;
                    _playMaxSize = _afterMaxSize;
                }
            }
        }
    }

    /// <summary>
    /// Runs once per touch start. It saves the start points that drag detection and panning compare
    /// against, then hit-tests in a fixed order: UI camera, compose-chart background camera,
    /// compose-chart UI camera, then characters in the world. The first hit decides _clickedType
    /// for the rest of the touch.
    /// </summary>
    void OnButtonDown()
    {
        _isTouchingScreen = true;
        _touchStartWPos = _touchWPos;
        _touchLastPos = _touchPos;
        _draggingLastPos = _touchPos;

        // The assignment inside the condition relies on Unity's Object-to-bool conversion: it is
        // true only when OverlapPoint returned a live collider.
        if ((_tempCollider = Physics2D.OverlapPoint(_touchUiWPos)))
        {
            _clickedType = ClickedType.uiCam;
            _clickedTf = _tempCollider.transform;
            curCam = UICam;

            // The scale component gives visual press feedback, and MyUIButtonDown fires on press.
            // MyUIButton, by contrast, fires only on release, in OnButtonUp.
            if (_tempCollider.GetComponent<MyUIButtonScale>())
            {
                _tempCollider.GetComponent<MyUIButtonScale>().OnButtonDown();
            }
            if (_tempCollider.GetComponent<MyUIButtonDown>())
            {
                _tempCollider.GetComponent<MyUIButtonDown>().Invoke();
            }
        }
        else if ((_tempCollider = Physics2D.OverlapPoint(_touchCCUiBgPos)))
        {
            _clickedType = ClickedType.uiCCBgCam;
            _clickedTf = _tempCollider.transform;
            curCam = ComposeChartUIBGCam;

            if (_tempCollider.GetComponent<MyUIButtonScale>())
            {
                _tempCollider.GetComponent<MyUIButtonScale>().OnButtonDown();
            }
            if (_tempCollider.GetComponent<MyUIButtonDown>())
            {
                _tempCollider.GetComponent<MyUIButtonDown>().Invoke();
            }
        }
        else if ((_tempCollider = Physics2D.OverlapPoint(_touchCCUiPos)))
        {
            Vector3 pos = _tempCollider.transform.position;
            float posY = pos.y;
            // A compose-chart collider more than 26 units above or below that camera's centre is
            // treated as no hit. For example, with the camera at y = 0, a collider at y = 30 is
            // ignored. The world is not hit-tested in that case, so the touch becomes a plain
            // camera drag.
            if (Mathf.Abs(posY - ComposeChartUICam.transform.position.y) > 26)
            {
                _clickedType = ClickedType.none;
                _clickedTf = null;
                _tempCollider = null;
                curCam = MainCam;
            }
            else
            {
                _clickedType = ClickedType.uiCCCam;
                _clickedTf = _tempCollider.transform;
                curCam = ComposeChartUICam;

                if (_tempCollider.GetComponent<MyUIButtonScale>())
                {
                    _tempCollider.GetComponent<MyUIButtonScale>().OnButtonDown();
                }
                if (_tempCollider.GetComponent<MyUIButtonDown>())
                {
                    _tempCollider.GetComponent<MyUIButtonDown>().Invoke();
                }
            }
        }
        else if ((_clickedTf = GetNearestCollider(_touchWPos)))
        {
            _clickedType = ClickedType.mainCam;
            _tempCollider = null;
            curCam = MainCam;

            // Only player and monster tags trigger a selection here. Any other hit, such as a
            // zone, just clears _isClickingCharac and leaves later dragging to OnButtonDowning.
            if (_clickedTf.CompareTag(s_Player) == true)
            {  // Player
                ClickedMyCharac(false);
            }
            else if (_clickedTf.CompareTag(s_Monster) == true ||
                      _clickedTf.CompareTag(s_EventMonster) == true)
            {  // Monster
                ClickedMonster();
            }
            else
            {
                _isClickingCharac = false;
            }
        }
        else
        {
            _clickedType = ClickedType.none;
            _tempCollider = null;
            _clickedTf = null;
            curCam = MainCam;
        }
    }

    /// <summary>
    /// Runs every step while a single finger stays down, branching on the type recorded at touch
    /// start.
    /// </summary>
    void OnButtonDowning()
    {
        switch (_clickedType)
        {
            case ClickedType.uiCam:
                if (_tempCollider == null)
                {
                    break;
                }
                // Sliding off the pressed collider releases its scale without clearing
                // _tempCollider, so sliding back on presses it again. The slider follows the
                // finger only while the finger is over it.
                if (_tempCollider == Physics2D.OverlapPoint(_touchUiWPos))
                {
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonDown();
                    }
                    
                    if (_tempCollider.GetComponent<MyUISliderBar>())
                    {
                        _tempCollider.GetComponent<MyUISliderBar>().UpdatePos(_touchUiWPos.x);
                    }
                }
                else
                {
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonUp();
                    }
                }
                break;
            case ClickedType.uiCCBgCam:
                if (_tempCollider == null)
                {
                    break;
                }
                if (_tempCollider == Physics2D.OverlapPoint(_touchCCUiBgPos))
                {
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonDown();
                    }
                }
                else
                {
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonUp();
                    }
                }
                break;
            case ClickedType.uiCCCam:
                if (_tempCollider == Physics2D.OverlapPoint(_touchCCUiPos))
                {
                    if (_tempCollider == null)
                    {
                        break;
                    }
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonDown();
                    }
                }
                else
                {
                    if (_tempCollider == null)
                    {
                        break;
                    }
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonUp();
                    }
                }

                // When compose-chart scrolling is blocked, the button feedback above still
                // happens, but the pan below is skipped.
                if (IsBlockCCCScroll)
                {
                    break;
                }

                // _draggingLastPos moves only when IsDragging reports true, so the threshold is
                // measured from the last point that counted as a drag. _isDraggedScreen later
                // stops the release from counting as a tap.
                if (IsDragging(false, _draggingLastPos, _touchPos) == true)
                {
                    _isDraggedScreen = true;
                    _draggingLastPos = _touchPos;
                }
                // The pan shrinks as the camera zooms out. With size 45 and a 10-pixel move, the
                // pan is 10 × (75 - 45) × 0.0003 = 0.09 units. _touchLastPos is updated every
                // step, so each step adds only that step's movement.
                Vector2 v2 = (_touchLastPos - _touchPos) * (75 - curCam.orthographicSize) * 0.0003f;
                _touchLastPos = _touchPos;
                _camMoveVec += v2;
                break;
            case ClickedType.mainCam:
                // 캐릭터를 이동시킨다
                if (_isTouchedCharac == true &&
                    _isClickingCharac == true)
                {
                    // The drag is measured in world units from the touch start point, not step to
                    // step, so a character drag begins once the finger has moved far enough from
                    // where it pressed.
                    if (IsDragging(true, _touchWPos, _touchStartWPos) == true)
                    {
                        // If the finger is more than 80 world units from the focused character,
                        // the goal marker is hidden and the whole method returns, which also skips
                        // the break.
                        if (focusingCharac == null ||
                            Vector2.Distance(_touchWPos, focusingCharac.myPos) > 80)
                        {
                            _showGoal.SetActive(false);
                            return;
                        }

                        if (_isDraggingCharac == false)
                        {
                            _isDraggingCharac = true;
                        }

                        Transform tf = null;
                        // Anything under the finger takes priority over choosing a free spot: a
                        // monster becomes a pending attack target, a zone becomes a travel point,
                        // and any other object falls through to a computed move position.
                        if ((tf = GetNearestColliderExceptMonster(_touchWPos)))
                        {
                            if (tf.CompareTag(s_Monster) == true)
                            { // 몬스터
                                _tempTargetingCharac = tf.GetComponent<Character>();
                                showTarget.Target = _tempTargetingCharac;
                            }
                            else if (tf.CompareTag(s_EventMonster) == true)
                            { // 이벤트몬터
                                _tempTargetingCharac = tf.GetComponent<Character>();
                                showTarget.Target = _tempTargetingCharac;
                            }
                            else if (tf.CompareTag(s_StoryZone) == true ||
                                     tf.CompareTag(s_InventoryZone) == true ||
                                     tf.CompareTag(s_NormalZone) == true)
                            { // 지역 이동
                                // Pointing at a zone drops any pending attack target, so releasing
                                // here moves instead of attacks.
                                if (_tempTargetingCharac)
                                {
                                    _tempTargetingCharac = null;
                                    ShutDownTargets();
                                }
                                tf.GetComponent<RendererTimer>().ResetTimer();

                                if (tf.CompareTag(s_StoryZone))
                                {
                                    _canMoveWPos = Main_2_Story_Pos;
                                }
                                else if (tf.CompareTag(s_InventoryZone))
                                {
                                    _canMoveWPos = Main_2_Inven_Pos;
                                }
                                else if (tf.CompareTag(s_NormalZone))
                                {
                                    // The normal-zone entry point depends on where the focused
                                    // character is now. Coming from the inventory zone uses (-430,
                                    // -15), and anywhere else uses (-174.5, -12.5).
                                    if (focusingCharac.run.MyLocation == Location.inventoryZone)
                                    {
                                        _canMoveWPos = new Vector3(-430, -15, 0);
                                    }
                                    else
                                    {
                                        _canMoveWPos = new Vector3(-174.5f, -12.5f, 0);
                                    }
                                }

                                // A group selection shows the group goal marker. Otherwise, a
                                // single goal marker that is already visible has its animation
                                // restarted instead of being re-enabled.
                                if (_isGroupSelected)
                                {
                                    _showGroupGoal.transform.position = _canMoveWPos;
                                    _showGroupGoal.SetActive(true);
                                }
                                else
                                {
                                    _showGoal.transform.position = _canMoveWPos;
                                    if (_showGoal.activeSelf)
                                    {
                                        _showGoalAni.Reset();
                                    }
                                    else
                                    {
                                        _showGoal.SetActive(true);
                                    }
                                }

                                // Edge scroll. A finger in the outer 10% of the width or outer 15%
                                // of the height pans the camera toward itself right away by
                                // (finger - centre) × (22.5 / size) × 0.02. At size 22.5, a finger
                                // 50 units right of centre moves the camera 1 unit per step.
                                if (_touchPos.x < Screen.width * 0.1f || _touchPos.x > Screen.width * 0.9f || _touchPos.y < Screen.height * 0.15f || _touchPos.y > Screen.height * 0.85f)
                                {
                                    TranslateCam(-(Vector2)(curCam.transform.position - _touchWPos) * (22.5f / curCam.orthographicSize) * 0.02f);
                                }
                            }
                            else
                            {
                                if (_tempTargetingCharac)
                                {
                                    _tempTargetingCharac = null;
                                    ShutDownTargets();
                                }
                                // Over open ground, the goal comes from GetCanMovePosition for the
                                // current location, the finger point and the character's position.
                                _canMoveWPos = GetCanMovePosition(_location, _touchWPos, focusingCharac.myPos);

                                if (_touchPos.x < Screen.width * 0.1f || _touchPos.x > Screen.width * 0.9f || _touchPos.y < Screen.height * 0.15f || _touchPos.y > Screen.height * 0.85f)
                                {
                                    TranslateCam(-(Vector2)(curCam.transform.position - _touchWPos) * (22.5f / curCam.orthographicSize) * 0.02f);
                                }

                                if (_isGroupSelected)
                                {
                                    _showGroupGoal.transform.position = _canMoveWPos;
                                    _showGroupGoal.SetActive(true);
                                }
                                else
                                {
                                    _showGoal.transform.position = _canMoveWPos;

                                    if (_showGoal.activeSelf)
                                    {
                                        _showGoalAni.Reset();
                                    }
                                    else
                                    {
                                        _showGoal.SetActive(true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With nothing under the finger, FindMovePos picks the move position
                            // instead.
                            FindMovePos();
                        }
                    }
                }
                else if (_clickedTf != null)
                {  // mainCam을 끌고 다닌다 
                   // 지역을 끌고 다닌다
                    if (_clickedTf.CompareTag(s_NormalZone) == true ||
                        _clickedTf.CompareTag(s_StoryZone) == true ||
                        _clickedTf.CompareTag(s_InventoryZone) == true)
                    {
                        _clickedTf.GetComponent<RendererTimer>().ResetTimer();

                        if (IsDragging(false, _draggingLastPos, _touchPos) == true)
                        {
                            _isDraggedScreen = true;
                            _draggingLastPos = _touchPos;
                        }
                        v2 = (_touchLastPos - _touchPos) * curCam.orthographicSize * 0.001f;
                        _touchLastPos = _touchPos;
                        _camMoveVec += v2;
                    }
                }
                break;
            // A touch that hit nothing pans the camera the same way as dragging a zone.
            case ClickedType.none:
                if (IsDragging(false, _draggingLastPos, _touchPos) == true)
                {
                    _isDraggedScreen = true;
                    _draggingLastPos = _touchPos;
                }
                v2 = (_touchLastPos - _touchPos) * curCam.orthographicSize * 0.001f;
                _touchLastPos = _touchPos;
                _camMoveVec += v2;
                break;
        }
    }

    /// <summary>
    /// Ends a touch. UI types fire their click only if the finger is released over the same
    /// collider it pressed. Main-camera touches become a tap, an attack order or a move order. The
    /// shared fields are cleared at the end whatever the type.
    /// </summary>
    void OnButtonUp()
    {
        _isTouchingScreen = false;

        switch (_clickedType)
        {
            case ClickedType.uiCam:
                if (_tempCollider == null)
                {
                    break;
                }
                // MyUIButton fires only on release over the pressed collider, but MyUIButtonUp
                // fires on any release, even after sliding off.
                if (_tempCollider == Physics2D.OverlapPoint(_touchUiWPos))
                {
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonUp();
                    }
                    if (_tempCollider.GetComponent<MyUIButton>())
                    {
                        _tempCollider.GetComponent<MyUIButton>().Invoke();
                    }
                }
                if (_tempCollider != null)
                {
                    if (_tempCollider.GetComponent<MyUIButtonUp>())
                    {
                        _tempCollider.GetComponent<MyUIButtonUp>().Invoke();
                    }
                }
                break;
            case ClickedType.uiCCBgCam:
                if (_tempCollider == null)
                {
                    break;
                }
                if (_tempCollider == Physics2D.OverlapPoint(_touchCCUiBgPos))
                {
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonUp();
                    }
                    if (_tempCollider.GetComponent<MyUIButton>())
                    {
                        _tempCollider.GetComponent<MyUIButton>().Invoke();
                    }
                }
                if (_tempCollider != null)
                {
                    if (_tempCollider.GetComponent<MyUIButtonUp>())
                    {
                        _tempCollider.GetComponent<MyUIButtonUp>().Invoke();
                    }
                }
                break;
            case ClickedType.uiCCCam:
                if (_tempCollider == null)
                {
                    break;
                }
                if (_tempCollider == Physics2D.OverlapPoint(_touchCCUiPos))
                {
                    if (_tempCollider.GetComponent<MyUIButtonScale>())
                    {
                        _tempCollider.GetComponent<MyUIButtonScale>().OnButtonUp();
                    }
                    if (_tempCollider.GetComponent<MyUIButton>())
                    {
                        _tempCollider.GetComponent<MyUIButton>().Invoke();
                    }
                    else
                    {
                        // Releasing on a compose-chart collider without MyUIButton closes the
                        // character information.
                        ComposeChartManager.Instance.ShutDownCharacInform();
                    }
                }
                if (_tempCollider != null)
                {
                    if (_tempCollider.GetComponent<MyUIButtonUp>())
                    {
                        _tempCollider.GetComponent<MyUIButtonUp>().Invoke();
                    }
                }
                break;
            case ClickedType.mainCam:
                // If _clickedTf is empty but a collider is still held, its transform stands in, so
                // the tap test below compares against it.
                if (_clickedTf == null && _tempCollider != null)
                {
                    _clickedTf = _tempCollider.transform;
                }

                // A tap counts only when the nearest object at release is the one pressed and
                // neither a character drag nor a screen drag occurred.
                if (_clickedTf == GetNearestCollider(_touchWPos) &&
                    _isDraggingCharac == false &&
                    _isDraggedScreen == false)
                {
                    TouchObject(_clickedTf);
                }
                else if (_isDraggingCharac == true &&
                        focusingCharac != null)
                {
                    _isDraggingCharac = false;
                    _isClickingCharac = false;

                    EnemyDetector enemyDtr = focusingCharac.enemyDtr;
                    if (enemyDtr != null)
                    {
                        if (_tempTargetingCharac != null)
                        {
                            if (_isGroupSelected)
                            {
                                // A group selection gives the target to the whole group. Otherwise
                                // only the focused character's detector is forced onto it.
                                GroupSetCompusionTarget(_tempTargetingCharac);
                            }
                            else
                            {
                                enemyDtr.SetCompulsionTarget(_tempTargetingCharac);
                            }
                            // The confirmation marker is parented to the target at half its height
                            // so it follows the target as it moves. ac_np_BossAttackAction, if
                            // set, is called with 0.
                            _showTargetComplete.transform.parent = _tempTargetingCharac.tf;
                            _showTargetComplete.transform.localPosition = new Vector3(0, _tempTargetingCharac.height * 0.5f, 0);
                            _showTargetComplete.SetActive(true);

                            _tempTargetingCharac = null;
                            ShutDownTargets();
                            if (ac_np_BossAttackAction != null)
                            {
                                ac_np_BossAttackAction(0);
                            }
                        }
                        else
                        {
                            // With no target, a move order is issued only when the goal is within
                            // 90 world units of the focused character and that character is not a
                            // Pvp type.
                            if (Vector2.Distance(_canMoveWPos, focusingCharac.myPos) < 90)
                            {
                                if (focusingCharac.IsContain(Character.CharacType.Pvp) == false)
                                {
                                    MoveOrder();
                                }
                            }
                        }
                    }
                }
                break;
            case ClickedType.none:
                // A tap on empty space with no drag closes the status display. A drag that ends on
                // empty space leaves it open.
                if (_isDraggedScreen == false)
                {
                    ShutDownStatus();
                }
                break;
        }

        // Clearing these fields after every release keeps a new touch from reading the previous
        // target. _isDraggingCharac is cleared only in the attack/move branch above.
        _isDraggedScreen = false;
        _clickedTf = null;
        _tempCollider = null;
    }

    #endregion Touch

    /// <summary>
    /// Runs each frame, unlike the fixed-step touch handling. Outside the play scene it returns
    /// before reading the back key.
    /// </summary>
    void Update()
    {
        if (TaldaNixManager.IsNotPlayScene)
        {
            return;
        }

        // 뒤로가기 버튼
        if (Input.GetKeyDown(KeyCode.Escape))
        { // Android BackButton
            // The back key toggles between stopping and continuing the game.
            if (isStoped == true)
            {
                GameContinue();
            }
            else
            {
                GameStop();
            }
        }

        // Counted down each frame until it reaches zero.
        if (_soundingCount > 0)
        {
            _soundingCount--;
        }

        // The clock PauseThread measures a pause by, kept every frame: a pause held by a tutorial's
        // line, not the stop menu, counts as well.
        CurUnscaledTime = Time.unscaledTime;

        // While stopped, one finger drives the same handlers, but only the UI camera point is
        // refreshed. Every other point keeps the value it had when play stopped, and _isClicked
        // stands in for _isTouchingScreen. Two or more fingers do nothing here.
        if (isStoped == true)
        {

            if (Input.touchCount == 1)
            {
                // 터치를 했을 때
                if (_isClicked == false)
                {
                    // 터치를 하기 시작했을 때

                    _isClicked = true;

                    _touchUiWPos = UICam.ScreenToWorldPoint(Input.GetTouch(0).position);

                    OnButtonDown();
                }
                else
                {
                    _touchUiWPos = UICam.ScreenToWorldPoint(Input.GetTouch(0).position);

                    OnButtonDowning();
                }
            }
            else if (Input.touchCount == 0)
            {
                if (_isClicked == true)
                {
                    _isClicked = false;

                    // Release is detected only when the touch count reaches zero, so a press that
                    // grows to two fingers is not released until all fingers lift.
                    OnButtonUp();
                }
            }
        }
    }

    #region Else

    /// <summary>
    /// Shows the focused character's attack range. isStartZero assigns Range directly, while false
    /// passes the value to UpdateRange. A character without an attack component gets
    /// UpdateRange(0). With no focused character, nothing changes.
    /// </summary>
    public void UpdateShowRange(bool isStartZero = true)
    {
        if (focusingCharac != null)
        {
            if (focusingCharac.attack)
            {
                if (isStartZero == true)
                {
                    _showRange.Range = focusingCharac.attack.AttackRange;
                }
                else
                {
                    _showRange.UpdateRange(focusingCharac.attack.AttackRange);
                }
            }
            else
            {
                _showRange.UpdateRange(0);
            }
        }
    }

    #endregion Else

    #region GetNearestCollider

    Transform FindNearestTf(Vector2 touchWPos)
    {
        return null;
    }

    /// <summary>
    /// Picks the character closest to a world point. It scans the player list, the monster list,
    /// the Pvp lists when Pvp is active, and the shops. A character is a candidate when the touch
    /// lies within 0.45 × height to either side of its position and within 0.6 × height of its
    /// mid-height. Its score is the horizontal distance plus the distance from mid-height, and the
    /// lowest score wins. A physics overlap is used only when no character qualifies.
    /// </summary>
    Transform GetNearestCollider(Vector2 touchWPos)
    {
        // The starting bound of 1000 means any score of 1000 or more never wins. Because the
        // comparison is strictly less-than, ties go to the candidate scanned first.
        float minDis = 1000;
        Transform resultTf = null;

        List<Character> tfs = CharacManager.Instance.characList;
        List<Character> tfs2 = MonsterManager.Instance.monsterList;

        // Player
        int count = tfs.Count;
        for (int i = 0; i < count; i++)
        {
            Character tf = tfs[i];
            if (tf == null)
            {
                continue;
            }
            Vector2 distance = touchWPos - tf.myPos;

            distance.x = Mathf.Abs(distance.x);
            if (distance.x > tf.height * 0.45f)
            {
                continue;
            }

            // The vertical test is measured from mid-height, so the box runs from 0.1 × height
            // below the position to 1.1 × height above it. For a height of 20 at (0,0), a touch at
            // (5,12) gives 5 + |12 - 10| = 7.
            distance.y -= tf.height * 0.5f;
            distance.y = Mathf.Abs(distance.y);
            if (distance.y > tf.height * 0.6f)
            {
                continue;
            }

            if (distance.x + distance.y < minDis)
            {
                minDis = distance.x + distance.y;
                resultTf = tf.tf;
            }
        }

        // Monster
        count = tfs2.Count;
        // Unlike the player loop, this loop has no null check, so every entry in the monster list
        // is expected to be non-null.
        for (int i = 0; i < count; i++)
        {
            Character tf = tfs2[i];

            Vector2 distance = touchWPos - tf.myPos;
            distance.x = Mathf.Abs(distance.x);
            if (distance.x > tf.height * 0.45f)
            {
                continue;
            }

            distance.y -= tf.height * 0.5f;
            distance.y = Mathf.Abs(distance.y);
            if (distance.y > tf.height * 0.6f)
            {
                continue;
            }

            if (distance.x + distance.y < minDis)
            {
                minDis = distance.x + distance.y;
                resultTf = tf.tf;
            }
        }

        if (DefineManager.IsPvp == true)
        {
            tfs = Singleton<PvpCharacManager>.Instance.pvpCharacList;
            tfs2 = Singleton<PvpMonsterManager>.Instance.pvpMonsterList;

            // Player
            count = tfs.Count;
            for (int i = 0; i < count; i++)
            {
                Character tf = tfs[i];
                if (tf == null)
                {
                    continue;
                }
                Vector2 distance = touchWPos - tf.myPos;
                distance.x = Mathf.Abs(distance.x);
                if (distance.x > tf.height * 0.45f)
                {
                    continue;
                }

                distance.y -= tf.height * 0.5f;
                distance.y = Mathf.Abs(distance.y);
                if (distance.y > tf.height * 0.6f)
                {
                    continue;
                }
                if (distance.x + distance.y < minDis)
                {
                    minDis = distance.x + distance.y;
                    resultTf = tf.tf;
                }
            }

            // Monster
            count = tfs2.Count;
            for (int i = 0; i < count; i++)
            {
                Character tf = tfs2[i];
                Vector2 distance = touchWPos - tf.myPos;
                distance.x = Mathf.Abs(distance.x);
                if (distance.x > tf.height * 0.45f)
                {
                    continue;
                }
                distance.y -= tf.height * 0.5f;
                distance.y = Mathf.Abs(distance.y);
                if (distance.y > tf.height * 0.6f)
                {
                    continue;
                }
                if (distance.x + distance.y < minDis)
                {
                    minDis = distance.x + distance.y;
                    resultTf = tf.tf;
                }
            }
        }

        // Shops are scanned last and compete on the same score, so a shop beats a character only
        // with a strictly lower score.
        count = _shops.Count;
        for (int i = 0; i < count; i++)
        {
            Character tf = _shops[i];
            Vector2 distance = touchWPos - tf.myPos;
            distance.x = Mathf.Abs(distance.x);
            if (distance.x > tf.height * 0.45f)
            {
                continue;
            }
            distance.y -= tf.height * 0.5f;
            distance.y = Mathf.Abs(distance.y);
            if (distance.y > tf.height * 0.6f)
            {
                continue;
            }

            if (distance.x + distance.y < minDis)
            {
                minDis = distance.x + distance.y;
                resultTf = tf.tf;
            }
        }

        // The fallback repeats OverlapPoint to read the transform.
        if (resultTf == null && Physics2D.OverlapPoint(touchWPos) != null)
        {
            return Physics2D.OverlapPoint(touchWPos).transform;
        }
        return resultTf;
    }

    /// <summary>
    /// Used while dragging a character. A physics collider under the point wins outright. Otherwise
    /// only boss monsters, checked through hp.isBoss, are scored with the same box and sum as
    /// GetNearestCollider, and a miss returns null.
    /// </summary>
    Transform GetNearestColliderExceptMonster(Vector2 touchWPos)
    {
        if (Physics2D.OverlapPoint(touchWPos) != null)
        {
            return Physics2D.OverlapPoint(touchWPos).transform;
        }
        float minDis = 1000;
        Transform resultTf = null;

        List<Character> tfs2 = MonsterManager.Instance.monsterList;

        // Monster
        int count = tfs2.Count;
        for (int i = 0; i < count; i++)
        {
            Character tf = tfs2[i];

            if (tf == null ||
                !tf.hp.isBoss)
            {
                continue;
            }

            Vector2 distance = touchWPos - tf.myPos;
            distance.x = Mathf.Abs(distance.x);
            if (distance.x > tf.height * 0.45f)
            {
                continue;
            }

            distance.y -= tf.height * 0.5f;
            distance.y = Mathf.Abs(distance.y);
            if (distance.y > tf.height * 0.6f)
            {
                continue;
            }
            if (distance.x + distance.y < minDis)
            {
                minDis = distance.x + distance.y;
                resultTf = tf.tf;
            }
        }

        return resultTf;
    }
    #endregion GetNearestCollider
}
