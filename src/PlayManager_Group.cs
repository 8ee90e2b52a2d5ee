/*
 * Keeps player characters in a small number of groups, drives the group UI, moves a whole group to
 * free grid cells, and sets up monsters. GroupAwake must run first, because every other group
 * method indexes the arrays and lists it builds. ChangeGroup and ExitGroup keep each character's
 * groupId matched with its slot in _belongToGroupList. The view buttons, member icons and peak
 * markers are pooled objects that are reused, not created per use. GroupMove frees the members'
 * cells, asks GetCanGroupMovePosition for free cells near the goal, and assigns them in list
 * order. MonsterAwake builds the monster pool through MakeMons, and the two skill methods attach
 * elite components to a monster.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayManager : ManagerBase
{
    /// <summary>
    /// Builds every pooled group object once: MAX_GROUP_CHARAC peak markers and member icons, one
    /// goal marker, MAX_GROUP view buttons and MAX_GROUP empty member lists. MAX_GROUP is 3 when
    /// the Increase_GroupCount ability is in use and 2 otherwise. It is set here before any array
    /// is sized with it.
    /// </summary>
    private void GroupAwake()
    {
        if (Singleton<AbillityManager>.Instance != null && Singleton<AbillityManager>.Instance.IsUsing(AbillityType.Increase_GroupCount)) {
            MAX_GROUP = 3;
        }
        else { MAX_GROUP = 2; }
        // The selected group is stored as index plus one, so 0 means no group is selected.
        // ShutDownBelongToGroupCharacs and GroupSetCompusionTarget test it against zero before
        // subtracting one.
        _selectedGroupPlusOne = 0;

        // There is one peak marker and one icon for each member slot. ShowBelongToGroupCharacs
        // uses slot i for the i-th member of a group, so no group may hold more than
        // MAX_GROUP_CHARAC characters.
        _showPeak = new GameObject[MAX_GROUP_CHARAC];
        _groupCharacIcons = new GameObject[MAX_GROUP_CHARAC];
        for (int i = 0; i < MAX_GROUP_CHARAC; i++)
        {
            _showPeak[i] = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowPeak", null, Vector3.zero, Vector3.one);
            _showPeak[i].SetActive(false);

            _groupCharacIcons[i] = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/GroupCharacIcon", null, Vector3.zero, Vector3.one);
            _groupCharacIcons[i].SetActive(false);
        }

        _showGroupGoal = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowGroupGoal", null, Vector3.zero, Vector3.one);
        _showGroupGoal.SetActive(false);

        _viewGroupButton = new GameObject[MAX_GROUP];
        for (int i = 0; i < MAX_GROUP; i++) {
            _viewGroupButton[i] = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ViewGroupButton", null, Vector3.zero, Vector3.one);
            // The button's ID component holds its group index. The button sprite is "Button_Group"
            // plus that index, and its first child gets the same name with "_P".
            _viewGroupButton[i].GetComponent<ID>().id = i;
            _viewGroupButton[i].GetComponent<UICharacterSprite>().RemakeSprite(false, 0, "Button_Group" + i);
            _viewGroupButton[i].transform.GetChild(0).GetComponent<UICharacterSprite>().RemakeSprite(false, 0, "Button_Group" + i + "_P");

            _viewGroupButton[i].SetActive(false);
        }

        // Indexed by groupId - 1, so a character with groupId 0 belongs to no list.
        _belongToGroupList = new List<Character>[MAX_GROUP];
        for (int i = 0; i < MAX_GROUP; i++) {
            _belongToGroupList[i] = new List<Character>();
        }
    }
    /// <summary>
    /// Moves the character to the next group that has room, or out of all groups after the last
    /// one. With MAX_GROUP 2, groupId 0 goes to group 1 and groupId 1 goes to group 2. From groupId
    /// 2, targetGroupIdx is 1, which already equals MAX_GROUP - 1, so the method returns with
    /// groupId left at 0. With isJustUpdate the loop is skipped and the character goes back into
    /// its own group at its sorted place.
    /// </summary>
    public void ChangeGroup(Character charac, bool isJustUpdate = false)
    {
        // Characters that are null, inactive, have an id of 400 or more, or are blocked from
        // control keep their current group.
        if (charac == null || !charac.gameObject.activeSelf || charac.id >= 400 || charac.IsBlockControl) { return; }
        int targetGroupIdx = charac.groupId - 1;

        // The character leaves its current list first, so it is never in two lists and is not
        // counted against the room check below.
        ExitGroup(charac);
        while (!isJustUpdate)
        {
            if (targetGroupIdx >= MAX_GROUP - 1) { characUI.UpdateInform(); return; }
            targetGroupIdx++;
            // A full group is skipped and the next one is tried. If every later group is full, the
            // check above ends the loop with the character ungrouped.
            if (_belongToGroupList[targetGroupIdx].Count >= MAX_GROUP_CHARAC) { continue; }
            break;
        }
        // This is reached only with isJustUpdate when the character had no group (groupId 0 gives
        // -1). The character is left ungrouped and the UI is not refreshed.
        if (targetGroupIdx < 0) { return; }

        // insertIdx counts members with a strictly smaller attack range, so each list stays
        // ordered by ascending AttackRange. Example: ranges [2,5,8] and a new range of 5 give
        // insertIdx 1, so the new member goes in front of the existing 5.
        int insertIdx = 0;
        float attackRange = charac.attack.AttackRange;
        List<Character> characList = _belongToGroupList[targetGroupIdx];
        for (int i = 0; i < characList.Count; i++)
        {
            if (attackRange > characList[i].attack.AttackRange) { insertIdx++; }
        }

        // If Insert throws, the character is appended to the end of the list instead.
        try
        {
            _belongToGroupList[targetGroupIdx].Insert(insertIdx, charac);
        }
        catch { _belongToGroupList[targetGroupIdx].Add(charac); }

        charac.groupId = targetGroupIdx + 1;
        characUI.UpdateInform();
    }
    /// <summary>
    /// Removes the character from the list its groupId points to and sets groupId to 0, which means
    /// no group. A character already at 0 only has its groupId written again.
    /// </summary>
    public void ExitGroup(Character charac)
    {
        if (charac == null) { return; }
        int exitGroupIdx = charac.groupId - 1;
        if (exitGroupIdx >= 0)
        {
            _belongToGroupList[exitGroupIdx].Remove(charac);
        }
        charac.groupId = 0;
    }
    /// <summary>
    /// Does nothing while IsShowingCCC is true. Only non-empty groups get a visible button, stacked
    /// upward 6.5 units apart from (964, -19.5). Example: if groups 0 and 2 have members, button 0
    /// sits at y -19.5 and button 2 at y -13.0. The buttons of empty groups are neither moved nor
    /// activated.
    /// </summary>
    public void ShowViewGroupButtons()
    {
        if (IsShowingCCC) { return; }
        Vector3 posAccumulate = new Vector3(964f, -19.5f, 0f);
        for (int i = 0; i < MAX_GROUP; i++) {
            if (_belongToGroupList[i].Count > 0) {
                _viewGroupButton[i].transform.position = posAccumulate;
                _viewGroupButton[i].GetComponent<MeshRenderer>().sortingOrder = -10;
                // Each button's highlight icon starts hidden. ShowBelongToGroupCharacs turns it on
                // only for the chosen group.
                _viewGroupButton[i].GetComponent<GroupCharacIcon>().characIcon.GetComponent<Renderer>().enabled = false;

                _viewGroupButton[i].SetActive(true);

                posAccumulate += Vector3.up * 6.5f;
            }
        }

        // Any member display that is already open is closed, so its icons and peak markers do not
        // stay around when the buttons are redrawn.
        ShutDownBelongToGroupCharacs();
        artifactsBg.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            if (artifacts[i] == null) { continue; }
            // Hidden artifacts are parked 1000 units higher. This brings them down when they are
            // above y 500, so repeated calls do not shift them twice. ShutDownViewGroupButtons
            // reverses it.
            if (artifacts[i].transform.position.y > 500f) { artifacts[i].transform.position -= Vector3.up * 1000f; }
        }
    }
    /// <summary>
    /// Deactivates all MAX_GROUP buttons, whether or not they were shown, and hides the artifact
    /// background.
    /// </summary>
    public void ShutDownViewGroupButtons()
    {
        for (int i = 0; i < MAX_GROUP; i++)
        {
            _viewGroupButton[i].SetActive(false);
        }
        artifactsBg.SetActive(false);
        for (int i=0; i< 3; i++)
        {
            if (artifacts[i] == null) { continue; }
            // Lifts the artifacts back above y 500 only when they are below it, which mirrors the
            // check in ShowViewGroupButtons.
            if (artifacts[i].transform.position.y < 500f) { artifacts[i].transform.position += Vector3.up * 1000f; }
        }
    }
    /// <summary>
    /// Marks groupIdx as selected, then lays out one icon and one peak marker for each member of
    /// that group. Any slots left over are hidden.
    /// </summary>
    public void ShowBelongToGroupCharacs(int groupIdx, GroupCharacIcon groupCharacIcon)
    {
        _isShowingGroupCharacs = true;
        _selectedGroupPlusOne = groupIdx + 1;

        Transform basisTf = _viewGroupButton[groupIdx].transform;
        // Only the button whose GroupCharacIcon is the one passed in shows its highlight. All
        // other buttons are cleared, so just one group looks selected.
        for (int i = 0; i < MAX_GROUP; i++)
        {
            var icon = _viewGroupButton[i].GetComponent<GroupCharacIcon>();
            if (groupCharacIcon == icon) {
                icon.characIcon.GetComponent<Renderer>().enabled = true;
            }
            else {
                icon.characIcon.GetComponent<Renderer>().enabled = false;
            }
        }

        Vector3 placePos = Vector3.right * 5f;
        int i1;
        for(i1 = 0; i1 < _belongToGroupList[groupIdx].Count; i1++) {

            Character characInGroup = _belongToGroupList[groupIdx][i1];

            // Peak
            _showPeak[i1].SetActive(false);
            // The marker is deactivated before it is reparented under the member's transform at
            // local zero, and reactivated afterward, so it follows that character.
            _showPeak[i1].transform.parent = characInGroup.tf;
            _showPeak[i1].transform.localPosition = Vector3.zero;
            _showPeak[i1].SetActive(true);

            // GroupCharacIcon
            var groupCharacIconClone = _groupCharacIcons[i1].GetComponent<GroupCharacIcon>();
            // The atlas and sprite name are looked up by the member's id. connectCharacTf stores
            // the transform that ClickGroupCharac later reads back.
            groupCharacIconClone.characIcon.atlas = GameManager.Instance.GetCharacIconAtlas(characInGroup.id);
            groupCharacIconClone.characIcon.RemakeSprite(false, 0, GameManager.Instance.s_CharacNames[characInGroup.id]);
            groupCharacIconClone.connectCharacTf = characInGroup.tf;
            Transform tf = _groupCharacIcons[i1].transform;
            // Icons are children of the selected group's button and are placed to its right at x
            // 5, 10, 15 and so on in local space, in the group's attack-range order.
            tf.parent = basisTf;
            tf.localPosition = placePos;
            tf.localScale = Vector3.one;
            placePos += Vector3.right * 5f;
            _groupCharacIcons[i1].SetActive(true);
        }
        // i1 now equals the member count, so this loop hides only the unused slots, from the
        // member count up to MAX_GROUP_CHARAC.
        for (int i = i1; i < MAX_GROUP_CHARAC; i++)
        {
            _groupCharacIcons[i].SetActive(false);
            _showPeak[i].SetActive(false);
        }
    }
    public void ShutDownBelongToGroupCharacs()
    {
        _isShowingGroupCharacs = false;
        // Clears the highlight on the previously selected button before the selection is reset to
        // 0, meaning none.
        if (_selectedGroupPlusOne - 1 >= 0) { _viewGroupButton[_selectedGroupPlusOne - 1].GetComponent<GroupCharacIcon>().characIcon.GetComponent<Renderer>().enabled = false; }
        _selectedGroupPlusOne = 0;

        for (int i = 0; i < MAX_GROUP_CHARAC; i++)
        {
            _showPeak[i].SetActive(false);
            _groupCharacIcons[i].SetActive(false);
        }
    }
    /// <summary>
    /// Focuses the camera on the character linked to the clicked icon. Icons with no linked
    /// transform are ignored. The member display is closed first, which also clears the selected
    /// group.
    /// </summary>
    public void ClickGroupCharac(GroupCharacIcon groupCharacIcon)
    {
        if (groupCharacIcon == null || groupCharacIcon.connectCharacTf == null) { return; }
        ShutDownBelongToGroupCharacs();

        focusingCharac = groupCharacIcon.connectCharacTf.GetComponent<Character>();
        _clickedTf = focusingCharac.tf;
        Location location = GetLocation(focusingCharac.myPos);
        // The camera location is switched first. The camera then pans smoothly within the normal
        // location and jumps directly for any other location.
        TranslateCamLocation(location);
        Vector3 pos = MainCam.transform.position;
        pos.x = focusingCharac.myPos.x;
        pos.y = focusingCharac.myPos.y;
        if (location == Location.normal) { TranslateMainCam(pos); }
        else { MainCam.transform.position = pos; }
        ClickedMyCharac(false);

        ShowStatus();
    }
    /// <summary>
    /// Sets the same forced target on every member of the selected group except those blocked from
    /// control. It does nothing when no group is selected. Errors are logged together with the
    /// group index.
    /// </summary>
    public void GroupSetCompusionTarget(Character target)
    {
        if (_selectedGroupPlusOne <= 0) { return; }
        try
        {
            List<Character> characs = _belongToGroupList[_selectedGroupPlusOne - 1];
            for (int j = 0; j < characs.Count; j++)
            {
                if (characs[j].IsBlockControl) {continue;}
                characs[j].enemyDtr.SetCompulsionTarget(target);
            }
        }
        catch (Exception e) { Debug.LogError("idx = " + (_selectedGroupPlusOne - 1) + ", " + e); }
    }
    /// <summary>
    /// Sends the selected group toward goalPos. The request is ignored when nothing is focused,
    /// when EventManager is missing, or when the goal is within 1 unit of the focused character.
    /// </summary>
    private void GroupMove(Collider2D collider, Vector3 goalPos)
    {
        if (focusingCharac == null || EventManager.Instance == null) { return; }
        if (Vector2.Distance(focusingCharac.myPos, goalPos) <= 1f) {  return; }
        // When the story zone cannot be joined, clicking it shows a localized alert and moves no
        // one.
        if (collider != null && collider.CompareTag(s_StoryZone) && !EventManager.Instance.IsCanJoinStoryZone)
        {
            EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertCannotEnterAncientRoom"));
            return;
        }
        try
        {
            List<Character> characs = _belongToGroupList[_selectedGroupPlusOne - 1];

            Vector3[] nowPos = new Vector3[characs.Count];
            Location[] nowLocation = new Location[characs.Count];
            for (int j = 0; j < characs.Count; j++)
            {
                Run run = characs[j].run;
                // Members that are standing still release their own reserved cell, so the search
                // below can hand those cells back to the group. Members that are still running
                // keep their cell and get a placeholder far above the map with the normal
                // location.
                if (!run.IsRunning && run.IsStopTrace)
                {
                    Instance.PopUsingPos(run.MyLocation, characs[j].myPos);
                    nowPos[j] = characs[j].myPos;
                    nowLocation[j] = run.MyLocation;
                }
                else { nowPos[j] = Vector3.up * 2000f; nowLocation[j] = Location.normal; }
            }
            // The search runs once, for the whole group, in the goal's location. The result has
            // one cell for each member, in list order.
            Vector2[] targets = GetCanGroupMovePosition(GetLocation(goalPos), goalPos, characs.Count);

            for (int j = 0; j < characs.Count; j++)
            {
                // The recorded positions are reserved again after the search, which restores the
                // used-cell grid. For running members, the placeholder position is what gets
                // pushed.
                Instance.PushUsingPos(nowLocation[j], nowPos[j]);
            }
            for (int j = 0; j < characs.Count; j++)
            {
                // A new move order clears any forced target and hides the target markers.
                if (characs[j].enemyDtr.CompulsionTarget) { characs[j].enemyDtr.SetCompulsionTarget(null); ShutDownTargets(); }
                if (collider != null)
                {
                    // Clicking the story-zone collider sends only members in the normal location
                    // to the story entrance. Clicking the normal-zone collider returns story-zone
                    // members through Story_2_Main_Pos and inventory members through the portal.
                    // Members already in the normal location are not retargeted in either of these
                    // two cases.
                    if (collider.CompareTag(s_StoryZone))
                    {//Go to storyZone
                        Run run = characs[j].run;
                        if (run.MyLocation == Location.normal) { characs[j].run.TargetPos = Main_2_Story_Pos; }
                    }
                    else if (collider.CompareTag(s_NormalZone))
                    {
                        Run run = characs[j].run;
                        if (run.MyLocation == Location.storyZone) { run.TargetPos = Story_2_Main_Pos; }
                        else if (run.MyLocation == Location.inventoryZone) { SendToPortal(PortalType.Inven_2_Main, characs[j]); }
                    }
                    else
                    {
                        characs[j].run.TargetPos = targets[j];
                    }
                }
                else
                {
                    characs[j].run.TargetPos = targets[j];
                }
            }
        }
        catch(Exception e) { Debug.LogError("Err = " + e); }
    }
    /// <summary>
    /// Finds count distinct free grid cells near targetPos and returns their world positions. It
    /// searches square rings around the target cell with radius 0 to 9. It returns null when fewer
    /// than count free cells exist within that radius.
    /// </summary>
    public Vector2[] GetCanGroupMovePosition(Location location, Vector2 targetPos, int count)
    {
        Vector2[] returnPos = new Vector2[count];
        int locationInt = (int)location;
        Rect limitRect = mapLimitRect[locationInt];
        int width = _usingPosWidth[locationInt];
        int height = _usingPosHeight[locationInt];
        int[][] locationUsingPos = usingPos[locationInt];
        // World positions are shifted into the location's own grid frame. The normal location
        // drops by _mapIntervalY. Location n moves right by n times intervalBgDis. The reverse
        // shift is applied when positions are returned.
        if (location == Location.normal) { targetPos -= Vector2.up * _mapIntervalY; }
        else { targetPos += Vector2.right * intervalBgDis * locationInt; }
        Vector2 nextTargetPos = new Vector2(_cosAngle * targetPos.x + _sinAngle * targetPos.y * _inverseIntervalXRotate,
            -_rightSubCos * targetPos.x + _rightSubSin * targetPos.y * _inverseIntervalXRotate);

        // Grid cells are 4 world units wide (times 0.25). This waypoint is not clamped, so
        // distances are still measured to the true target even when it lies outside the map.
        int wayPointIdxX = Mathf.RoundToInt((nextTargetPos.x - limitRect.x) * 0.25f);
        int wayPointIdxY = Mathf.RoundToInt((nextTargetPos.y - limitRect.y) * 0.25f);

        // The search centre is the same cell clamped into [0, width-1] by [0, height-1], so the
        // ring loops always start on the grid.
        int standardIdxX = Mathf.RoundToInt((nextTargetPos.x - limitRect.x) * 0.25f);
        int standardIdxY = Mathf.RoundToInt((nextTargetPos.y - limitRect.y) * 0.25f);
        if (standardIdxX < 0) {standardIdxX = 0; }
        else if (standardIdxX >= width) { standardIdxX = width - 1; }
        if (standardIdxY < 0) { standardIdxY = 0; }
        else if (standardIdxY >= height) { standardIdxY = height - 1; }

        List<IntVector2> movePosList = new List<IntVector2>(8);
        List<int> distList = new List<int>();
        List<IntVector2> goalPosList = new List<IntVector2>(count);
        // Ring t examines the offset pairs (±t, ±i) and (±i, ±t) for each i from 0 to t, so the
        // centre is tried first and then larger rings. At t=0 all eight checks hit the centre
        // cell, so the same cell can appear up to eight times. The duplicate check below keeps
        // only one copy.
        for (int t = 0; t < 10; t++)
        {
            for (int i = 0; i <= t; i++)
            {
                movePosList.Clear();
                //#1
                try
                {
                    if (standardIdxY + i < height && standardIdxX - t >= 0)
                    {
                        // A cell is free when its usingPos value is 0 or less. Every access is
                        // guarded by width and height bounds.
                        if (locationUsingPos[standardIdxY + i][standardIdxX - t] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX - t, standardIdxY + i)); }
                    }
                    if (standardIdxY + i < height && standardIdxX + t < width)
                    {
                        if (locationUsingPos[standardIdxY + i][standardIdxX + t] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX + t, standardIdxY + i)); }
                    }
                    if (standardIdxY - i >= 0 && standardIdxX - t >= 0)
                    {
                        if (locationUsingPos[standardIdxY - i][standardIdxX - t] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX - t, standardIdxY - i)); }
                    }
                    if (standardIdxY - i >= 0 && standardIdxX + t < width)
                    {
                        if (locationUsingPos[standardIdxY - i][standardIdxX + t] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX + t, standardIdxY - i)); }
                    }
                    if (standardIdxY + t < height && standardIdxX - i >= 0)
                    {
                        if (locationUsingPos[standardIdxY + t][standardIdxX - i] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX - i, standardIdxY + t)); }
                    }
                    if (standardIdxY + t < height && standardIdxX + i < width)
                    {
                        if (locationUsingPos[standardIdxY + t][standardIdxX + i] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX + i, standardIdxY + t)); }
                    }
                    if (standardIdxY - t >= 0 && standardIdxX - i >= 0)
                    {
                        if (locationUsingPos[standardIdxY - t][standardIdxX - i] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX - i, standardIdxY - t)); }
                    }
                    if (standardIdxY - t >= 0 && standardIdxX + i < width)
                    {
                        if (locationUsingPos[standardIdxY - t][standardIdxX + i] <= 0)
                        { movePosList.Add(new IntVector2(standardIdxX + i, standardIdxY - t)); }
                    }
                }
                catch(Exception e)
                {
                    Debug.LogError("11 Group Move Err ! = " + e);
                }
                
                //#2
                if (movePosList.Count > 0)
                {
                    //GetShortestDist : #1
                    int shortestDist, dist, j;
                    // Of the free candidates for this (t, i), only those tied for the smallest
                    // Manhattan distance to the unclamped waypoint are kept. For example,
                    // distances [3,2,2,4] keep indices 1 and 2.
                    shortestDist = Mathf.Abs(movePosList[0].x - wayPointIdxX) + Mathf.Abs(movePosList[0].y - wayPointIdxY);
                    distList.Add(0);
                    try
                    {
                        for (j = 1; j < movePosList.Count; j++)
                        {
                            dist = Mathf.Abs(movePosList[j].x - wayPointIdxX) + Mathf.Abs(movePosList[j].y - wayPointIdxY);
                            if (dist < shortestDist)
                            {
                                shortestDist = dist;
                                distList.Clear();
                                distList.Add(j);
                            }
                            else if (dist == shortestDist) { distList.Add(j); }
                        }
                        for (j = 0; j < distList.Count; j++)
                        {
                            bool isSame = false;
                            for (int p = 0; p < goalPosList.Count; p++)
                            {
                                // A cell already chosen is skipped, so each member gets a
                                // different cell even when candidates repeat across rings.
                                if (goalPosList[p] == movePosList[distList[j]]) { isSame = true; break; }
                            }
                            if (isSame) { continue; }
                            goalPosList.Add(movePosList[distList[j]]);
                            if (goalPosList.Count >= count)
                            {
                                for (int p = 0; p < goalPosList.Count; p++)
                                {
                                    wayPointIdxX = goalPosList[p].x;
                                    wayPointIdxY = goalPosList[p].y;

                                    // Converts each cell back through cell × 4 plus the rect
                                    // minimum (Rect.xMin equals Rect.x) and applies the paired
                                    // rotation coefficients. It then undoes the location shift
                                    // made at the start.
                                    returnPos[p] = new Vector2(wayPointIdxX / 0.25f + limitRect.xMin, wayPointIdxY / 0.25f + limitRect.yMin);

                                    float copyPosX = _cosAngle * returnPos[p].x - _sinAngle * returnPos[p].y;
                                    float copyPosY = (_rightSubCos * returnPos[p].x + _rightSubSin * returnPos[p].y) * _intervalXRotate;
                                    returnPos[p].x = copyPosX; returnPos[p].y = copyPosY;
                                    if (location == Location.normal) { returnPos[p] += Vector2.up * _mapIntervalY; }
                                    else { returnPos[p] -= Vector2.right * intervalBgDis * locationInt; }
                                }

                                if (location == Location.normal)
                                {//sort for targetPos
                                    // Sorting happens only in the normal location, and it uses the
                                    // target after its _mapIntervalY shift. In the other locations
                                    // the cells stay in the order the search found them.
                                    returnPos = SortReturnPos(returnPos, targetPos);
                                }
                                return returnPos;
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        Debug.LogError("22 Group Move Err ! = " + e);
                    }

                    // distList holds the tied indices for only one candidate batch, so it is
                    // cleared before the next (t, i) pair.
                    distList.Clear();
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Reorders the positions in place so that those furthest toward the target's quadrant come
    /// first. Since GroupMove gives targets[j] to member j, and the lists are ordered by attack
    /// range, the shortest-range member gets the leading cell. An x or y of exactly 0 counts as
    /// left or down.
    /// </summary>
    private Vector2[] SortReturnPos(Vector2[] returnPos, Vector2 targetPos)
    {
        int length = returnPos.Length;
        int[] sortNum = new int[length];
        if (targetPos.x > 0f)
        {
            if(targetPos.y > 0f)
            {//right up
                for (int i = 0; i < length; i++)
                {
                    // The score is ±x plus or minus twice y, rounded, with signs chosen by
                    // quadrant, so vertical offsets weigh double. Example for right-up: (1,1)
                    // scores 3 and (4,0) scores 4.
                    sortNum[i] = Mathf.RoundToInt(returnPos[i].x + returnPos[i].y * 2f);
                }
            }
            else
            {//right down
                for (int i = 0; i < length; i++)
                {
                    sortNum[i] = Mathf.RoundToInt(returnPos[i].x - returnPos[i].y * 2f);
                }
            }
        }
        else
        {
            if (targetPos.y > 0f)
            {//left up
                for (int i = 0; i < length; i++)
                {
                    sortNum[i] = Mathf.RoundToInt(-returnPos[i].x + returnPos[i].y * 2f);
                }
            }
            else
            {//left down
                for (int i = 0; i < length; i++)
                {
                    sortNum[i] = Mathf.RoundToInt(-returnPos[i].x - returnPos[i].y * 2f);
                }
            }

        }

        int idx = 0;
        int data = 0;
        int copyData = 0;
        Vector2 copyPos = Vector2.zero;
        // A selection sort puts the highest score first. Because of the strict comparison, ties
        // keep the earlier index. Example: scores [3,4,4] for (1,1),(4,0),(0,2) give the order
        // (4,0),(0,2),(1,1).
        for (int i = 0; i < length - 1; i++)
        {
            idx = i;
            data = sortNum[i];
            for(int j = i+1; j<length; j++)
            {
                if(data < sortNum[j])
                {
                    idx = j;
                    data = sortNum[j];
                }
            }
            copyPos = returnPos[i]; returnPos[i] = returnPos[idx]; returnPos[idx] = copyPos;
            copyData = sortNum[i]; sortNum[i] = sortNum[idx]; sortNum[idx] = copyData;
        }

        return returnPos;
    }
    /// <summary>
    /// A null array marks the monster as not elite and removes the type. Otherwise the monster is
    /// marked elite, and each row adds one skill component chosen by its first value. Later values
    /// in the row are the parameters, so each code needs a row long enough for the indices it
    /// reads. Rows with unknown codes are skipped. Repeated rows add repeated components.
    /// </summary>
    public void GetMonSkillFromArrayData(Character monCharac, int[][] skillDataArray)
    {
        if (skillDataArray == null)
        {
            monCharac.DelCharacType(Character.CharacType.Elite);
            return;
        }
        monCharac.AddCharacType(Character.CharacType.Elite);

        for (int i = 0; i < skillDataArray.Length; i++)
        {
            int[] skillDatum = skillDataArray[i];
            int skillInt = skillDatum[0];
            switch (skillInt)
            {
                case 901://AntiDamageToAll
                    Mon_MakeAntiDamageToAll antiDamageToAll
                        = monCharac.go.AddComponent<Mon_MakeAntiDamageToAll>();
                    antiDamageToAll.Set(skillInt);
                    break;
                case 902://CloneTime
                    Mon_TimerMakeClone cloneTimer
                        = monCharac.go.AddComponent<Mon_TimerMakeClone>();
                    cloneTimer.Set(skillInt, skillDatum[1], skillDatum[2]);
                    break;
                case 903://Berserk
                    Mon_Berserker berserker = monCharac.go.AddComponent<Mon_Berserker>();
                    berserker.Set(skillInt, skillDatum[1], skillDatum[2]);
                    break;
                case 904://BuildUp
                    Mon_BuildUp sprint = monCharac.go.AddComponent<Mon_BuildUp>();
                    sprint.Set(skillInt, skillDatum[1], skillDatum[2]);
                    break;
                case 905://Steal (ATK)  magicPower
                    Mon_DrainCharac stealer
                        = monCharac.go.AddComponent<Mon_DrainCharac>();
                    stealer.Set(skillInt, false, skillDatum[1], 1, skillDatum[2], "gainEffect0");
                    break;
                case 906://Soul Recover
                    Mon_RecoveryPerMonCount soulRecover
                        = monCharac.go.AddComponent<Mon_RecoveryPerMonCount>();
                    soulRecover.Set(skillInt, skillDatum[1] * 0.01f);
                    break;
                case 907://Steal Unlimited (ATK)  magicPower
                    stealer
                        = monCharac.go.AddComponent<Mon_DrainCharac>();
                    stealer.Set(skillInt, true, skillDatum[1], -1, skillDatum[2], "gainEffect0");
                    break;
                case 908://돌파
                    Mon_RecoveryWhenDangerous safeguard
                        = monCharac.go.AddComponent<Mon_RecoveryWhenDangerous>();
                    safeguard.Set(skillInt, skillDatum[1], skillDatum[2]);
                    break;
                case 909://Strong Ice
                case 910://Strong Heat
                case 911://Strong Poison
                case 912://Strong Bleeding
                case 913://Strong Overload
                case 914://Freeze Power
                    Mon_DebufHero debufToHero
                        = monCharac.go.AddComponent<Mon_DebufHero>();
                    // Codes 909 to 914 all add the same hero debuff component. The buff kind comes
                    // from the row, not from the code.
                    debufToHero.Set(skillInt, (BuffType)skillDatum[1], new MySecurityFloat(skillDatum[2]));
                    break;
                case 915://Steal Soul
                    Mon_StealSoul soulSteal = monCharac.go.AddComponent<Mon_StealSoul>();
                    soulSteal.Set(skillInt, skillDatum[1], skillDatum[2], skillDatum[3], "stealSoul");
                    break;
                case 916://Teleport
                    Mon_Teleport teleport = monCharac.go.AddComponent<Mon_Teleport>();
                    teleport.Set(skillInt, skillDatum[1], "teleport_NoPool");
                    break;
                case 917://the one who can call another one takes Anti Damage
                    Mon_AntiDamageWhenExistMon antiDamageWheExistMon
                        = monCharac.go.AddComponent<Mon_AntiDamageWhenExistMon>();
                    antiDamageWheExistMon.Set(skillInt);
                    break;
                case 918://MindControl
                    Mon_MindControl mindControl = monCharac.go.AddComponent<Mon_MindControl>();
                    mindControl.Set(skillInt, skillDatum[1], skillDatum[2], skillDatum[3]);
                    break;
                case 919://BlackHole
                    Mon_BlackHoleGenerator blackHoleGenerator = monCharac.go.AddComponent<Mon_BlackHoleGenerator>();
                    blackHoleGenerator.Set(skillInt, skillDatum[1], "_boss_BlackHole");
                    break;
                case 920://JustMove (single)
                    Mon_AutoSkip justMove = monCharac.go.AddComponent<Mon_AutoSkip>();
                    justMove.Set(skillInt);
                    break;
                case 921://BuffMon | DebuffType, floatPercent
                    Mon_BuffMons buffMonster = monCharac.go.AddComponent<Mon_BuffMons>();
                    buffMonster.Set(skillInt, (DebuffType)skillDatum[1], new MySecurityFloat(skillDatum[2]));
                    break;
                case 922://AntiCrowdControl
                    Mon_AntiCrowdControl antiCC = monCharac.go.AddComponent<Mon_AntiCrowdControl>();
                    antiCC.Set(skillInt);
                    break;
                case 926://BlockComeToMe
                    Mon_BlockComeToMe blockComeToMe
                        = monCharac.go.AddComponent<Mon_BlockComeToMe>();
                    blockComeToMe.Set(skillInt, skillDatum[1], "absoluteZone_NoPool");
                    break;
                case 307://HPRegen -
                    Mon_ContinueDeBuff_S debuffContinue
                    = monCharac.go.AddComponent<Mon_ContinueDeBuff_S>();
                    // The regeneration amount is the given percent of current HP. Example: HP 1000
                    // with a value of 5 gives 50. Every 3xx code passes its code minus 100 as the
                    // skill id, so 307 becomes 207.
                    float hpRegenVal = monCharac.hp.HP * skillDatum[1] * 0.01f;
                    debuffContinue.Set(skillInt - 100, DebuffType.hpRegen, new MySecurityFloat(hpRegenVal));
                    break;
                case 308://NDEF
                    debuffContinue = monCharac.go.AddComponent<Mon_ContinueDeBuff_S>();
                    debuffContinue.Set(skillInt - 100, DebuffType.defUp, new MySecurityFloat(skillDatum[1]));
                    break;
                case 309://NMEF
                    debuffContinue = monCharac.go.AddComponent<Mon_ContinueDeBuff_S>();
                    debuffContinue.Set(skillInt - 100, DebuffType.magicPowerReduction, new MySecurityFloat(skillDatum[1]));
                    break;
                case 306://NSPEED
                    debuffContinue = monCharac.go.AddComponent<Mon_ContinueDeBuff_S>();
                    debuffContinue.Set(skillInt - 100, DebuffType.haste, new MySecurityFloat(skillDatum[1]));
                    break;
                case 313:
                    AntiIce_Mon abA = monCharac.go.AddComponent<AntiIce_Mon>();
                    abA.Set(skillInt - 100);
                    break;
                case 314:
                    Mon_AntiAirbone ab = monCharac.go.AddComponent<Mon_AntiAirbone>();
                    ab.Set(skillInt - 100);
                    break;
                case 315:
                    Mon_AntiStun st = monCharac.go.AddComponent<Mon_AntiStun>();
                    st.Set(skillInt - 100);
                    break;
                case 317:
                    Mon_AntiBlood bD = monCharac.go.AddComponent<Mon_AntiBlood>();
                    bD.Set(skillInt - 100);
                    break;
                case 318://AntiPhysical
                    debuffContinue = monCharac.go.AddComponent<Mon_ContinueDeBuff_S>();
                    // The immunity codes 318 to 320 add a continuous debuff with a value of 0, so
                    // the DebuffType alone sets the effect.
                    debuffContinue.Set(skillInt - 100, DebuffType.antiPhysical, new MySecurityFloat(0f));
                    break;
                case 319://AntiMagical
                    debuffContinue = monCharac.go.AddComponent<Mon_ContinueDeBuff_S>();
                    debuffContinue.Set(skillInt - 100, DebuffType.antiMagical, new MySecurityFloat(0f));
                    break;
                case 320://AntiShootObject
                    debuffContinue = monCharac.go.AddComponent<Mon_ContinueDeBuff_S>();
                    debuffContinue.Set(skillInt - 100, DebuffType.antiShootObj, new MySecurityFloat(0f));
                    break;
                case 985://Nparalyze
                case 986://Nfreezing
                case 987://Nsleep
                case 988://Nconfusion
                case 989://Ndemon
                    // Codes 985 to 989 share one component. The row gives the buff kind, the time
                    // in seconds and a chance value, which are read from indices 1 to 3.
                    int debuffIdx = skillDatum[1];
                    int timeSecond = skillDatum[2];
                    int ran = skillDatum[3];
                    Mon_ContinueBuff_R continueR = monCharac.go.AddComponent<Mon_ContinueBuff_R>();
                    continueR.Set(skillInt, (BuffType)debuffIdx, timeSecond, new MySecurityFloat(ran));
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Applies the current wave's skills, each entry being a vector whose rounded x is a DebuffType
    /// number and whose y is a value. Ids are 300 plus that number. When the array has at least one
    /// entry, the monster is marked elite. Types with no case add nothing.
    /// </summary>
    private void GetSkill(Character monCharac)
    {
        if (waveMonSkillVec == null) { return; }

        for (int i = 0; i < waveMonSkillVec.Length; i++)
        {
            monCharac.AddCharacType(Character.CharacType.Elite);
            int skillNum = Mathf.RoundToInt(waveMonSkillVec[i].x);
            float value = waveMonSkillVec[i].y;
            switch ((DebuffType)skillNum)
            {
                case DebuffType.hpRegen:
                    Mon_ContinueDeBuff_S debuffContinue
                    = monCharac.gameObject.AddComponent<Mon_ContinueDeBuff_S>();
                    // The percent is scaled by a further 0.04. Example: HP 1000 with a value of 50
                    // gives 1000 × 50 × 0.0004 = 20.
                    float hpRegenVal = monCharac.hp.HP * value * 0.01f * 0.04f;
                    debuffContinue.Set(300 + skillNum, DebuffType.hpRegen, new MySecurityFloat(hpRegenVal));
                    break;
                case DebuffType.defUp:
                    debuffContinue = monCharac.gameObject.AddComponent<Mon_ContinueDeBuff_S>();
                    debuffContinue.Set(300 + skillNum, DebuffType.defUp, new MySecurityFloat(value));
                    break;
                case DebuffType.magicPowerReduction:
                    debuffContinue = monCharac.gameObject.AddComponent<Mon_ContinueDeBuff_S>();
                    // Magic-power reduction uses 30% of the value and haste uses 50%. The other
                    // types pass the value unchanged or ignore it.
                    debuffContinue.Set(300 + skillNum, DebuffType.magicPowerReduction, new MySecurityFloat(value* 0.3f));
                    break;
                case DebuffType.haste:
                    debuffContinue = monCharac.gameObject.AddComponent<Mon_ContinueDeBuff_S>();
                    debuffContinue.Set(300 + skillNum, DebuffType.haste, new MySecurityFloat(value * 0.5f));
                    break;
                case DebuffType.antiIce:
                    AntiIce_Mon abA = monCharac.gameObject.AddComponent<AntiIce_Mon>();
                    abA.Set(300 + skillNum);
                    break;
                case DebuffType.antiAirbone:
                    Mon_AntiAirbone ab = monCharac.gameObject.AddComponent<Mon_AntiAirbone>();
                    ab.Set(300 + skillNum);
                    break;
                case DebuffType.antiStun:
                    Mon_AntiStun st = monCharac.gameObject.AddComponent<Mon_AntiStun>();
                    st.Set(300 + skillNum);
                    break;
                case DebuffType.antiBlood:
                    Mon_AntiBlood bD = monCharac.gameObject.AddComponent<Mon_AntiBlood>();
                    bD.Set(300 + skillNum);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Prepares the monster side of a session. It draws two random values, resets counters, loads
    /// the wave and warning UI off-screen at x 1000, and creates the portals. It then builds the
    /// whole monster pool.
    /// </summary>
    private void MonsterAwake()
    {
        monBossRan = RandomManager.GetRan();
        monmyRan = RandomManager.GetRan();
        _eventObjCount = 0;
        _timerFrame = 0;
        _showNextWave = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/ShowNextWave", null, Vector3.right * 1000f, Vector3.one);
        _showNextWave.SetActive(false);

        // PvP uses a fixed cap of 50 and other modes use the stage's value. The cap has to be set
        // here, before MakeMons below, because it decides how many monsters are made.
        _maxMonCount = (DefineManager.IsPvp) ? new MySecurityInt(50, MySecurity.MySecurityType.monCount) : 
            StageManager.Instance.MaxMonCount;
        bossWave = StageManager.Instance.bossWave;
        _bossStagePointer = 0;
        _monPortals = MakeMonPortals(Vector2.zero);
        _bossPortal = MakeBossPortal();

        _questPercent = 0.95f;//0.95f, at this percent start quest
        dragonPercent = 0.35f;//begin add dragon

        playUI.showWaveInformItem.maxMonNumSprite.UpdateNumber(false, _maxMonCount.Value);

        _countAni = playUI.showWaveInformItem.curMonNumSprite.GetComponent<LScaleAnimation>();
        _maxCountAni = playUI.showWaveInformItem.maxMonNumSprite.GetComponent<LScaleAnimation>();

        _monCount = new MySecurityInt(0, MySecurity.MySecurityType.monCount);

        warning_BossObj = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/Warning_Boss", null, Vector3.right * 1000f, Vector3.one);
        warning_BossObj.SetActive(false);
        warning_QuestObj = GameManager.Instance.LoadPrefab("Play/UI/Prefabs/Warning_Quest", null, Vector3.right * 1000f, Vector3.one);
        warning_QuestObj.SetActive(false);

        // Every pooled monster is registered in the boss list or the normal list according to
        // hp.isBoss. Each one is also stored in monArr under its privateIdx.
        List<Character> mons = MakeMons(false, transform);
        for (int i = 0; i < mons.Count; i++)
        {
            if(mons[i].hp.isBoss) { MonsterManager.Instance.allBossMonsterList.Add(mons[i]); }
            else { MonsterManager.Instance.allMonsterList.Add(mons[i]); }
            MonsterManager.Instance.monArr[mons[i].privateIdx] = mons[i];
        }

        _waveTimer = 10;
        _isHavingDragons = false;
        // Dragons are enabled only when the character at index 99 has an EvolveExp of 10 or more.
        if (GameManager.Instance.characterInform[99].EvolveExp >= 10) { _isHavingDragons = true; }
    }

    /// <summary>
    /// Creates the cap plus 5 monster instances. The first two are bosses and the rest are normal
    /// monsters, so a cap of 50 gives 2 bosses and 53 normal ones. In PvP the prefab names end in
    /// "_Pvp". Positions come from PvpPlayManager or from this class.
    /// </summary>
    public List<Character> MakeMons(bool isPvp, Transform parentTf)
    {
        List<Character> returnList = new List<Character>();
        GameObject mon;
        string commonPath = "Play/Monsters/Prefabs/";
        string monStr = s_MonsterName;
        string bossStr = s_MonsterBossName;
        if (isPvp) { monStr += "_Pvp"; bossStr += "_Pvp"; }
        for (int i = 0; i < _maxMonCount.Value + 3 + 2; i++)
        {
            string name;
            if (i < 2) { name = bossStr; }
            else { name = monStr; }
            mon = GameManager.Instance.LoadPrefab(commonPath + name, parentTf, Vector3.zero, Vector3.one);
            Character charac = mon.GetComponent<Character>();
            charac.hp.SetName(name);
            if (isPvp) { Singleton<PvpPlayManager>.Instance.SetMonPos(charac.monRun); }
            else { SetMonPos(charac.monRun); }
            // Each instance is pushed hidden into the object pool under its prefab name, and it is
            // also returned so callers can register it.
            BaseObjPoolManager.HidePushList(name, charac);
            returnList.Add(charac);
        }

        return returnList;
    }
}
