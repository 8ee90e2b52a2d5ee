/*
 * Maps world positions onto per-location occupancy grids and back, finds free cells for movement,
 * detects portals, maps stage ids to theme numbers, and applies play-setting toggles. Every
 * location shares one scheme: undo a location-specific world offset, undo the rotate-and-scale
 * projection, then divide by 4 to get a cell in `usingPos[location][y][x]`. A cell with a count
 * above zero is taken and one at zero or below is free. `PushUsingPos`/`PopUsingPos` and the
 * surround variant change those counts, and `GetCanMovePosition` reads them. Counts stay correct
 * only when every push is later matched by pops at the same position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public partial class PlayManager : ManagerBase
{
    /// <summary>
    /// Checks only the portals of the given location and returns the first one within 1.8 world
    /// units of pos. Positions are compared in raw world space, with no grid conversion.
    /// </summary>
    public PortalType IsPortalPos(Location location, Vector2 pos)
    {
        switch (location)
        {
        // In the normal area the story portal is tested first, so a point within 1.8 of both
        // portals resolves to Main_2_Story.
        case Location.normal:
            if (Vector2.Distance(pos, Main_2_Story_Pos) < 1.8f)
            {
                return PortalType.Main_2_Story;
            }
            else if (Vector2.Distance(pos, Main_2_Inven_Pos) < 1.8f)
            {
                return PortalType.Main_2_Inven;
            }
            break;
        case Location.pvp_normal:
            if (Vector2.Distance(pos, PvpMain_2_PvpStory_Pos) < 1.8f)
            {
                return PortalType.PvpMain_2_PvpStory;
            }
            else if (Vector2.Distance(pos, PvpMain_2_PvpInven_Pos) < 1.8f)
            {
                return PortalType.PvpMain_2_PvpInven;
            }
            break;
        case Location.storyZone:
            if (Vector2.Distance(pos, Story_2_Main_Pos) < 1.8f)
            {
                return PortalType.Story_2_Main;
            }
            break;
        case Location.inventoryZone:
            if (Vector2.Distance(pos, Inven_2_Main_Pos) < 1.8f)
            {
                return PortalType.Inven_2_Main;
            }
            break;
        case Location.pvp_storyZone:
            if (Vector2.Distance(pos, PvpStory_2_PvpMain_Pos) < 1.8f)
            {
                return PortalType.PvpStory_2_PvpMain;
            }
            break;
        case Location.pvp_inventoryZone:
            if (Vector2.Distance(pos, PvpInven_2_PvpMain_Pos) < 1.8f)
            {
                return PortalType.PvpInven_2_PvpMain;
            }
            break;
        }

        // Reached when no portal is near enough or the location has no portals listed above.
        return PortalType.nonePortal;
    }

    /// <summary>
    /// Returns true when the cell under targetPos is occupied or lies off the grid, so callers
    /// treat outside-the-map as blocked.
    /// </summary>
    public bool IsExistPos(Location location, Vector2 targetPos)
    {
        // The enum value indexes `mapLimitRect`, `_usingPosWidth`, `_usingPosHeight` and
        // `usingPos`, so the enum order must match the layout of those arrays.
        int idx = (int)location;

        // Removes the per-location world offset that `GetPosFromIdx` and `GetCanMovePosition` add
        // back. The normal areas sit `_mapIntervalY` higher (pvp also shifted by
        // `PvpPlayManager.intervalMapPos`), and every other location sits `intervalBgDis` times
        // its index to the left.
        switch (location)
        {
        case Location.normal:
            targetPos -= Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            targetPos -= Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            targetPos += Vector2.right * intervalBgDis * idx;
            break;
        }

        // Inverse of the projection in `Index2Pos`: y is first divided by `_intervalXRotate` (via
        // its inverse), then the point is rotated back onto the grid axes.
        float tx = _cosAngle * targetPos.x + _sinAngle * targetPos.y * _inverseIntervalXRotate;
        float ty = -_rightSubCos * targetPos.x + _rightSubSin * targetPos.y * _inverseIntervalXRotate;
        targetPos.x = tx;
        targetPos.y = ty;

        // A cell spans 4 units in grid space, so the offset from the rect origin is multiplied by
        // 0.25 and rounded to the nearest cell. Example: an offset of 9 gives 2.25, which rounds
        // to cell 2.
        int x = Mathf.RoundToInt((targetPos.x - mapLimitRect[idx].x) * 0.25f);
        int y = Mathf.RoundToInt((targetPos.y - mapLimitRect[idx].y) * 0.25f);

        // Bounds are checked before indexing, because `usingPos` is row-major ([y][x]) and an
        // index outside it would throw.
        if (x < 0 || x > _usingPosWidth[idx] - 1 || y < 0 || y > _usingPosHeight[idx] - 1)
        {
            return true;
        }

        // The counts can go negative after unbalanced pops, so only strictly positive values count
        // as occupied.
        if (usingPos[idx][y][x] > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts a cell back to a world point in the caller-supplied rect, without any location
    /// offset. It multiplies by 4, adds the rect minimum, rotates, then scales y by
    /// `_intervalXRotate`.
    /// </summary>
    public Vector2 Index2Pos(IntVector2 idx, Rect mapLimitRect, bool isIntervalMapY = false)
    {
        // Dividing by 0.25 multiplies by 4. Example: cell (3,2) in a rect whose minimum is
        // (-10,-10) gives (2,-2) before rotation.
        float ix = idx.x / 0.25f + mapLimitRect.xMin;
        float iy = idx.y / 0.25f + mapLimitRect.yMin;
        Vector2 pos = new Vector2(_cosAngle * ix - _sinAngle * iy, (_rightSubCos * ix + _rightSubSin * iy) * _intervalXRotate);

        if (isIntervalMapY)
        {
            // Adds 1.1 beyond the plain `_mapIntervalY` shift that the other methods use for the
            // normal location.
            pos += Vector2.up * (_mapIntervalY + 1.1f);
        }

        return pos;
    }

    /// <summary>
    /// Same transform as `IsExistPos`, but the index is returned unclamped and may lie outside the
    /// grid, so callers must bounds-check it (`PushUsingPosSurround` does).
    /// </summary>
    public IntVector2 Pos2Index(Vector2 targetPos, Location location)
    {
        int idx = (int)location;

        switch (location)
        {
        case Location.normal:
            targetPos -= Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            targetPos -= Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            targetPos += Vector2.right * intervalBgDis * idx;
            break;
        }

        float tx = _cosAngle * targetPos.x + _sinAngle * targetPos.y * _inverseIntervalXRotate;
        float ty = -_rightSubCos * targetPos.x + _rightSubSin * targetPos.y * _inverseIntervalXRotate;
        targetPos.x = tx;
        targetPos.y = ty;

        return new IntVector2(Mathf.RoundToInt((targetPos.x - mapLimitRect[idx].x) * 0.25f),
                              Mathf.RoundToInt((targetPos.y - mapLimitRect[idx].y) * 0.25f));
    }

    /// <summary>
    /// 갈 수 있는 위치 검색
    /// </summary>
    /// <param name="targetPos">목표 위치</param>
    /// <param name="startPos">시작 위치</param>
    /// <param name="isExceptTargetPos">목표 위치 유실 여부</param>
    /// <returns>갈 수 있는 위치</returns>
    public Vector2 GetCanMovePosition(Location location, Vector2 targetPos, Vector2 startPos, bool isExceptTargetPos = false)
    {
        // `l_usingPos` refers to the live grid array, so the temporary increment below is visible
        // to the shared grid until it is undone at the end.
        int locationIdx = (int)location;
        Rect mapLimitRect = this.mapLimitRect[locationIdx];
        int using_pos_width = _usingPosWidth[locationIdx];
        int using_pos_height = _usingPosHeight[locationIdx];
        int[][] l_usingPos = usingPos[locationIdx];

        // Moves both points into the unshifted grid frame. Every return path must reverse this:
        // the early return and the final conversion both do.
        switch (location)
        {
        case Location.normal:
            targetPos -= Vector2.up * _mapIntervalY;
            startPos -= Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            targetPos -= Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            startPos -= Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            targetPos += Vector2.right * intervalBgDis * locationIdx;
            startPos += Vector2.right * intervalBgDis * locationIdx;
            break;
        }

        // Projects the target into grid space to find its cell.
        Vector2 transPos = new Vector2((_cosAngle * targetPos.x + _sinAngle * targetPos.y * _inverseIntervalXRotate),
                                        (-_rightSubCos * targetPos.x + _rightSubSin * targetPos.y * _inverseIntervalXRotate));
        float tx, ty;
        int cx = Mathf.RoundToInt((transPos.x - mapLimitRect.x) * 0.25f);
        int cy = Mathf.RoundToInt((transPos.y - mapLimitRect.y) * 0.25f);

        // Clamping means a target beyond the map edge starts the search from the nearest edge cell
        // instead of failing.
        if (cx < 0) cx = 0;
        else if (cx >= using_pos_width) cx = using_pos_width - 1;

        if (cy < 0) cy = 0;
        else if (cy >= using_pos_height) cy = using_pos_height - 1;

        // A move shorter than 2 units on both axes skips the search. The offsets are restored and
        // the original startPos is returned, so the unit stays where it is.
        if (Mathf.Abs(targetPos.x - startPos.x) < 2 && Mathf.Abs(targetPos.y - startPos.y) < 2)
        {
            switch (location)
            {
            case Location.normal:
                targetPos += Vector2.up * _mapIntervalY;
                startPos += Vector2.up * _mapIntervalY;
                break;
            case Location.pvp_normal:
                targetPos += Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
                startPos += Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
                break;
            default:
                targetPos -= Vector2.right * intervalBgDis * locationIdx;
                startPos -= Vector2.right * intervalBgDis * locationIdx;
                break;
            }

            return startPos;
        }

        // With `isExceptTargetPos`, a free target cell is marked taken for the duration of the
        // search so it cannot be chosen. `targetPosIdx` remembers which cell to release
        // afterwards.
        bool isTempSubUsingPosTarget = false;
        IntVector2 targetPosIdx = new IntVector2();

        try
        {
            if (isExceptTargetPos && l_usingPos[cy][cx] <= 0)
            {
                isTempSubUsingPosTarget = true;
                l_usingPos[cy][cx]++;
                targetPosIdx = new IntVector2(cx, cy);
            }

            List<IntVector2> list = new List<IntVector2>(8);
            int k, h, w;
            int j;

            // Square-ring search. k is the ring radius from 0 to 9, and w walks from the ring's
            // axis toward its corners, with up to eight mirrored cells tested per (k,w). At k=0
            // all eight tests hit the centre cell, so a free target cell is returned as is. If
            // nothing is free within radius 9, cx and cy stay at the clamped target cell.
            for (k = 0; k < 10; k++)
            {
                for (w = 0; w <= k; w++)
                {
                    list.Clear();

                    if (cy + w < using_pos_height && cx - k >= 0 && l_usingPos[cy + w][cx - k] <= 0)
                    {
                        list.Add(new IntVector2(cx - k, cy + w));
                    }
                    if (cy + w < using_pos_height && cx + k < using_pos_width && l_usingPos[cy + w][cx + k] <= 0)
                    {
                        list.Add(new IntVector2(cx + k, cy + w));
                    }
                    if (cy - w >= 0 && cx - k >= 0 && l_usingPos[cy - w][cx - k] <= 0)
                    {
                        list.Add(new IntVector2(cx - k, cy - w));
                    }
                    if (cy - w >= 0 && cx + k < using_pos_width && l_usingPos[cy - w][cx + k] <= 0)
                    {
                        list.Add(new IntVector2(cx + k, cy - w));
                    }
                    if (cy + k < using_pos_height && cx - w >= 0 && l_usingPos[cy + k][cx - w] <= 0)
                    {
                        list.Add(new IntVector2(cx - w, cy + k));
                    }
                    if (cy + k < using_pos_height && cx + w < using_pos_width && l_usingPos[cy + k][cx + w] <= 0)
                    {
                        list.Add(new IntVector2(cx + w, cy + k));
                    }
                    if (cy - k >= 0 && cx - w >= 0 && l_usingPos[cy - k][cx - w] <= 0)
                    {
                        list.Add(new IntVector2(cx - w, cy - k));
                    }
                    if (cy - k >= 0 && cx + w < using_pos_width && l_usingPos[cy - k][cx + w] <= 0)
                    {
                        list.Add(new IntVector2(cx + w, cy - k));
                    }

                    // Among the free candidates of this step, picks the one with the smallest
                    // Manhattan distance to the start cell.
                    if (list.Count > 0)
                    {
                        transPos = new Vector2((_cosAngle * startPos.x + _sinAngle * startPos.y * _inverseIntervalXRotate),
                                                (-_rightSubCos * startPos.x + _rightSubSin * startPos.y * _inverseIntervalXRotate));
                        int fromX = Mathf.RoundToInt((transPos.x - mapLimitRect.x) * 0.25f);
                        int fromY = Mathf.RoundToInt((transPos.y - mapLimitRect.y) * 0.25f);

                        // `_posPointer` is a field that persists across calls and sets where the
                        // scan begins. With strict `<`, ties go to the first candidate at or after
                        // the pointer, so repeated calls rotate among equally close cells.
                        // Example: three candidates all at distance 2 with pointer 1 picks index
                        // 1.
                        _posPointer++;
                        if (_posPointer >= list.Count)
                        {
                            _posPointer = 0;
                        }

                        int idx = _posPointer;
                        int dis = Mathf.Abs(list[_posPointer].x - fromX) + Mathf.Abs(list[_posPointer].y - fromY);
                        for (h = _posPointer + 1; h < list.Count; h++)
                        {
                            j = Mathf.Abs(list[h].x - fromX) + Mathf.Abs(list[h].y - fromY);
                            if (j < dis)
                            {
                                dis = j;
                                idx = h;
                            }
                        }
                        // Wraps the scan around to the candidates before the pointer. Re-checking
                        // the pointer itself is harmless because `<` never replaces on equal
                        // distance.
                        for (h = 0; h <= _posPointer; h++)
                        {
                            j = Mathf.Abs(list[h].x - fromX) + Mathf.Abs(list[h].y - fromY);
                            if (j < dis)
                            {
                                dis = j;
                                idx = h;
                            }
                        }

                        cx = list[idx].x;
                        cy = list[idx].y;

                        // The first (k,w) step with any free cell ends the inner loop; the check
                        // below ends the outer ring loop.
                        break;
                    }
                }
                if (list.Count > 0)
                {
                    break;
                }
            }
        }
        catch (Exception e)
        {
            // Logs the failure and carries on with whatever cx and cy held at that moment. The
            // temporary mark is still released below.
            Debug.LogError("Location = " + (Location)locationIdx + ", l_usingPos Len=" + l_usingPos.Length + ", idx=(" + cx + "," + cy + "), " + e);
        }

        // Converts the chosen cell back to world space with the same projection as `Index2Pos`,
        // then restores the location offset.
        targetPos.x = cx / 0.25f + mapLimitRect.xMin;
        targetPos.y = cy / 0.25f + mapLimitRect.yMin;
        tx = _cosAngle * targetPos.x - _sinAngle * targetPos.y;
        ty = (_rightSubCos * targetPos.x + _rightSubSin * targetPos.y) * _intervalXRotate;
        targetPos.x = tx;
        targetPos.y = ty;

        switch (location)
        {
        case Location.normal:
            targetPos += Vector2.up * _mapIntervalY;
            startPos += Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            targetPos += Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            startPos += Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            targetPos -= Vector2.right * intervalBgDis * locationIdx;
            startPos -= Vector2.right * intervalBgDis * locationIdx;
            break;
        }

        // Releases the temporary mark, so the grid counts after the call match those before it.
        if (isTempSubUsingPosTarget)
        {
            l_usingPos[targetPosIdx.y][targetPosIdx.x]--;
        }

        return targetPos;
    }

    /// <summary>
    /// Unlike the other converters, this one computes a -45° rotation inline (0.0174532925 converts
    /// degrees to radians) instead of using the cached coefficients. It divides y by
    /// `_intervalXRotate` before rotating. The result is not bounds-checked.
    /// </summary>
    public IntVector2 GetIdxFromPos(Location location, Vector2 pos)
    {
        int idx = (int)location;

        switch (location)
        {
        case Location.normal:
            pos -= Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            pos -= Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            pos += Vector2.right * intervalBgDis * idx;
            break;
        }

        pos.y /= _intervalXRotate;

        float angle = -45;
        float cos = Mathf.Cos(angle * 0.0174532925f);
        float sin = Mathf.Sin(angle * 0.0174532925f);
        float px = cos * pos.x - sin * pos.y;
        float py = cos * pos.y + sin * pos.x;
        pos.x = px;
        pos.y = py;

        int cx = Mathf.RoundToInt((pos.x - mapLimitRect[idx].xMin) * 0.25f);
        int cy = Mathf.RoundToInt((pos.y - mapLimitRect[idx].yMin) * 0.25f);

        return new IntVector2(cx, cy);
    }

    /// <summary>
    /// Cell-to-world conversion that also re-applies the location offset, making it the inverse
    /// path for `Pos2Index` within one location.
    /// </summary>
    public Vector2 GetPosFromIdx(Location location, IntVector2 idx)
    {
        int locationIdx = (int)location;

        Vector2 targetPos;
        targetPos.x = idx.x / 0.25f + mapLimitRect[locationIdx].xMin;
        targetPos.y = idx.y / 0.25f + mapLimitRect[locationIdx].yMin;
        float tx = _cosAngle * targetPos.x - _sinAngle * targetPos.y;
        float ty = _cosAngle * targetPos.y + _sinAngle * targetPos.x;
        targetPos.x = tx;
        targetPos.y = ty * _intervalXRotate;

        switch (location)
        {
        case Location.normal:
            targetPos += Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            targetPos += Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            targetPos -= Vector2.right * intervalBgDis * locationIdx;
            break;
        }

        return targetPos;
    }

    /// <summary>
    /// Picks a random cell from bounds 0 and size-1, converts it to world space, then sends it
    /// through `GetCanMovePosition` so an occupied cell is moved to a nearby free one. Because the
    /// start is `Vector2.zero`, a random point within 2 units of the origin on both axes comes back
    /// as `Vector2.zero`.
    /// </summary>
    public Vector2 GetRandomPos(MyRan ran, Location location)
    {
        int locationIdx = (int)location;

        int x = ran.Ran(0, _usingPosWidth[locationIdx] - 1);
        int y = ran.Ran(0, _usingPosHeight[locationIdx] - 1);

        Vector2 targetPos;
        targetPos.x = x / 0.25f + mapLimitRect[locationIdx].xMin;
        targetPos.y = y / 0.25f + mapLimitRect[locationIdx].yMin;
        float tx = _cosAngle * targetPos.x - _sinAngle * targetPos.y;
        float ty = (_rightSubCos * targetPos.x + _rightSubSin * targetPos.y) * _intervalXRotate;
        targetPos.x = tx;
        targetPos.y = ty;
        switch (location)
        {
        case Location.normal:
            targetPos += Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            targetPos += Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            targetPos -= Vector2.right * intervalBgDis * locationIdx;
            break;
        }

        return GetCanMovePosition(location, targetPos, Vector2.zero);
    }

    /// <summary>
    /// Adds count to the cell under pos. Positions off the grid are ignored without error, so a
    /// push there needs no matching pop.
    /// </summary>
    public void PushUsingPos(Location location, Vector2 pos, int count = 1)
    {
        int locationIdx = (int)location;

        switch (location)
        {
        case Location.normal:
            pos -= Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            pos -= Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            pos += Vector2.right * intervalBgDis * locationIdx;
            break;
        }

        float tx = _cosAngle * pos.x + _sinAngle * pos.y * _inverseIntervalXRotate;
        float ty = -_rightSubCos * pos.x + _rightSubSin * pos.y * _inverseIntervalXRotate;
        pos.x = tx;
        pos.y = ty;

        int x = Mathf.RoundToInt((pos.x - mapLimitRect[locationIdx].x) * 0.25f);
        int y = Mathf.RoundToInt((pos.y - mapLimitRect[locationIdx].y) * 0.25f);

        if (x < 0 || x > _usingPosWidth[locationIdx] - 1 || y < 0 || y > _usingPosHeight[locationIdx] - 1)
        {
            return;
        }

        usingPos[locationIdx][y][x] += count;
    }

    /// <summary>
    /// Removes exactly one occupant per call whatever count was pushed, so `PushUsingPos` with
    /// count 3 needs three pops. `isLimitZero` stops the count going below zero; errors are logged
    /// instead of thrown.
    /// </summary>
    public void PopUsingPos(Location location, Vector2 pos, bool isLimitZero = false)
    {
        int locationIdx = (int)location;

        switch (location)
        {
        case Location.normal:
            pos -= Vector2.up * _mapIntervalY;
            break;
        case Location.pvp_normal:
            pos -= Vector2.up * _mapIntervalY + PvpPlayManager.intervalMapPos;
            break;
        default:
            pos += Vector2.right * intervalBgDis * locationIdx;
            break;
        }

        float tx = _cosAngle * pos.x + _sinAngle * pos.y * _inverseIntervalXRotate;
        float ty = -_rightSubCos * pos.x + _rightSubSin * pos.y * _inverseIntervalXRotate;
        pos.x = tx;
        pos.y = ty;
        
        try
        {
            int x = Mathf.RoundToInt((pos.x - mapLimitRect[locationIdx].x) * 0.25f);
            int y = Mathf.RoundToInt((pos.y - mapLimitRect[locationIdx].y) * 0.25f);

            if (x < 0 || x > _usingPosWidth[locationIdx] - 1 || y < 0 || y > _usingPosHeight[locationIdx] - 1)
            {
                return;
            }

            usingPos[locationIdx][y][x]--;
            if (isLimitZero && usingPos[locationIdx][y][x] < 0)
            {
                usingPos[locationIdx][y][x] = 0;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("PopUsingPos - " + e);
        }
    }

    /// <summary>
    /// Adds or removes 10 on every in-grid cell of a square of half-width `rangeIdx` around pos. It
    /// writes through `PlayManager.Instance` rather than this object. Example: range 11 gives
    /// `rangeIdx` 2 and a 5×5 block of 25 cells; range 2.7 gives 0 and only the centre cell. Push
    /// and removal must use the same pos and range to cancel out.
    /// </summary>
    public void PushUsingPosSurround(Location location, Vector2 pos, float range, bool isPush = true)
    {
        IntVector2 idx = Pos2Index(pos, location);
        int ix = idx.x;
        int iy = idx.y;

        int location_v = (int)location;
        int l_usingPos_width = _usingPosWidth[location_v];
        int l_usingPos_height = _usingPosHeight[location_v];

        // 5.5 world units of range per grid step, rounded to the nearest whole step.
        int rangeIdx = Mathf.RoundToInt(range / 5.5f);

        for (int i = iy - rangeIdx; i <= iy + rangeIdx; i++)
        {
            for (int j = ix - rangeIdx; j <= ix + rangeIdx; j++)
            {
                if (j < 0 || j > l_usingPos_width - 1 ||
                    i < 0 || i > l_usingPos_height - 1) continue;

                if (isPush)
                {
                    PlayManager.Instance.usingPos[location_v][i][j] += 10;
                }
                else
                {
                    PlayManager.Instance.usingPos[location_v][i][j] -= 10;
                }
            }
        }
    }

    /// <summary>
    /// Turns the current touch into a move goal for the focused character and shows the goal marker
    /// there. It first drops any temporary target, then may scroll the camera when the touch is
    /// near a screen edge.
    /// </summary>
    public void FindMovePos()
    {
        if (focusingCharac == null)
        {
            return;
        }

        if (_tempTargetingCharac)
        {
            _tempTargetingCharac = null;
            ShutDownTargets();
        }

        // The goal is snapped to a free cell near the touch point, with the character's position
        // as the tie-breaking start.
        _canMoveWPos = GetCanMovePosition(_location, _touchWPos, focusingCharac.myPos);
        // Edge zones are the outer 10% of the width and the outer 15% of the height.
        if (_touchPos.x < Screen.width * 0.1f ||
            _touchPos.x > Screen.width * 0.9f ||
            _touchPos.y < Screen.height * 0.15f ||
            _touchPos.y > Screen.height * 0.85f)
        {
            // Moves the camera toward the touch point by a share of the offset that shrinks as
            // `orthographicSize` grows. At size 22.5 the step is 2% of the offset per call.
            TranslateCam(-(Vector2)(curCam.transform.position - _touchWPos) * (22.5f / curCam.orthographicSize) * 0.02f);
        }
        // Group moves use a separate marker that is only enabled.
        if (_isGroupSelected)
        {
            _showGroupGoal.transform.position = _canMoveWPos;
            _showGroupGoal.SetActive(true);
        }
        else
        {
            _showGoal.transform.position = _canMoveWPos;
            // An already visible single marker has its animation restarted instead of being
            // re-enabled.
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

    /// <summary>
    /// Refreshes tile buffs for every listed character, and for the pvp list as well when in pvp.
    /// Null characters and characters without `run` are skipped.
    /// </summary>
    public void UpdateTileBuffAllCharacs()
    {
        List<Character> list = CharacManager.Instance.characList;
        foreach (Character charac in list)
        {
            if (charac != null && charac.run != null)
            {
                charac.run.UpdateTileBuff();
            }
        }
        if (DefineManager.IsPvp)
        {
            list = Singleton<PvpCharacManager>.Instance.pvpCharacList;
            foreach (Character charac in list)
            {
                if (charac != null && charac.run != null)
                {
                    charac.run.UpdateTileBuff();
                }
            }
        }
    }

    /// <summary>
    /// Returns a theme number for a stage id. Ids 2001–3999 are first remapped to (id-2000)/10 - 9
    /// with integer division. Example: 2105 gives 10 - 9 = 1, which returns 4, and 2200 gives 11,
    /// which returns 0.
    /// </summary>
    public static int GetThema(int stageId)
    {
        if (stageId > 2000 && stageId < 4000)
        {
            stageId = (stageId - 2000) / 10 - 10 + 1;
        }

        switch (stageId)
        {
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 20001:
        case 499:
            return 4;
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
        case 16:
        case 17:
        case 18:
        case 19:
        case 20:
        case 20002:
            return 0;
        case 21:
        case 22:
        case 23:
        case 24:
        case 25:
        case 26:
        case 27:
        case 28:
        case 29:
        case 30:
        case 20003:
            return 1;
        case 31:
        case 32:
        case 33:
        case 34:
        case 35:
        case 36:
        case 37:
        case 38:
        case 39:
        case 40:
        case 20004:
            return 2;
        case 41:
        case 42:
        case 43:
        case 44:
        case 45:
        case 46:
        case 47:
        case 48:
        case 49:
        case 50:
        case 20005:
            return 3;
        case 51:
        case 52:
        case 53:
        case 54:
        case 55:
        case 56:
        case 57:
        case 58:
        case 59:
        case 60:
        case 20006:
            return 10000;
        case 61:
        case 62:
        case 63:
        case 64:
        case 65:
        case 66:
        case 67:
        case 68:
        case 69:
        case 70:
        case 20007:
            return 7;
        case 71:
        case 72:
        case 73:
        case 74:
        case 75:
        case 76:
        case 77:
        case 78:
        case 79:
        case 80:
        case 20008:
            return 6;
        case 81:
        case 82:
        case 83:
        case 84:
        case 85:
        case 86:
        case 87:
        case 88:
        case 89:
        case 90:
        case 20009:
            return 8;
        case 91:
        case 92:
        case 93:
        case 94:
        case 95:
        case 96:
        case 97:
        case 98:
        case 99:
        case 100:
        case 20010:
            return 9;
        // Ids not listed above land here. 0 gives 100000, 500–529 give 500, and 1001–1999 give
        // 1000. Anything else gives 10000, including 2001–2009, which remap to -9.
        default:
        {
            int result = stageId;

            if (result == 0)
            {
                result = 100000;
            }
            else if (result >= 500 && result < 530)
            {
                result = 500;
            }
            else if (result > 1000 && result < 2000)
            {
                result = 1000;
            }
            else
            {
                result = 10000;
            }

            return result;
        }
        }
    }

    public float MapIntervalY
    {
        get
        {
            return _mapIntervalY;
        }
    }

    private void SettingAwake()
    {
    }

    /// <summary>
    /// Forwards start-up to the `StopUI` component on `stopUI`.
    /// </summary>
    public void SettingStart()
    {
        stopUI.GetComponent<StopUI>().SettingStart();
    }

    /// <summary>
    /// `isHpOff` is the opposite of isOn. Only monsters already in the list when this runs get
    /// their HP gauge toggled; null entries are skipped.
    /// </summary>
    public void OnHp(bool isOn)
    {
        if (!isOn)
        {
            isHpOff = true;
            for (int i = 0; i < MonsterManager.Instance.monsterList.Count; i++)
            {
                if (MonsterManager.Instance.monsterList[i] != null)
                {
                    MonsterManager.Instance.monsterList[i].hp.hpGage.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            isHpOff = false;
            for (int i = 0; i < MonsterManager.Instance.monsterList.Count; i++)
            {
                if (MonsterManager.Instance.monsterList[i] != null)
                {
                    MonsterManager.Instance.monsterList[i].hp.hpGage.gameObject.SetActive(true);
                }
            }
        }
        stopUI.GetComponent<StopUI>().OnHp(isOn);
    }

    /// <summary>
    /// `IsIgnorePlayEffect` follows isOn, and the same flag is passed to every character as its
    /// low-spec setting.
    /// </summary>
    public void OnMode(bool isOn)
    {
        if (isOn)
        {
            DefineManager.IsIgnorePlayEffect = true;
        }
        else
        {
            DefineManager.IsIgnorePlayEffect = false;
        }
        stopUI.GetComponent<StopUI>().OnMode(isOn);

        // LowSpec Mode 업데이트
        for (int i = 0; i < CharacManager.Instance.characList.Count; i++)
        {
            CharacManager.Instance.characList[i].UpdateLowSpecMode(isOn);
        }
    }

    /// <summary>
    /// `isDamageOn` mirrors isOn, and `StopUI` receives the same value.
    /// </summary>
    public void OnDamage(bool isOn)
    {
        if (isOn)
        {
            isDamageOn = true;
        }
        else
        {
            isDamageOn = false;
        }
        stopUI.GetComponent<StopUI>().OnDamage(isOn);
    }

    /// <summary>
    /// `isAutoSkip` is set to the opposite of isOn, and `StopUI` receives `isAutoSkip` rather than
    /// isOn.
    /// </summary>
    public void OnAutoSkip(bool isOn)
    {
        if (!isOn)
        {
            isAutoSkip = true;
        }
        else
        {
            isAutoSkip = false;
        }
        stopUI.GetComponent<StopUI>().OnAutoSkip(isAutoSkip);
    }

    /// <summary>
    /// As with auto skip, `isAuto` is the inverse of isOn, and `StopUI` receives `isAuto`.
    /// </summary>
    public void OnAuto(bool isOn)
    {
        if (!isOn)
        {
            isAuto = true;
        }
        else
        {
            isAuto = false;
        }
        stopUI.GetComponent<StopUI>().OnAuto(isAuto);
    }

    public int MaxSpeedId
    {
        set { _maxSpeedId = value; }
        get { return _maxSpeedId; }
    }
    /// <summary>
    /// Cycles the speed id stored on the button from 1 up to `_maxSpeedId`, wrapping back to 1, and
    /// adjusts the time scale to match. With a maximum of 3: 1→2 adds 0.5, 2→3 adds 0.5, and 3→1
    /// subtracts 1.0, so a full cycle nets zero. Ids above 3 change the icon but not the time
    /// scale.
    /// </summary>
    public void OnX2(GameObject button)
    {
        ID id = button.GetComponent<ID>();
        int value = id.id;

        value++;
        if (value > _maxSpeedId)
        {
            value = 1;
        }
        button.GetComponent<ID>().id = value;

        switch (value)
        {
        case 1:
            PlayManager.Instance.TimeScale -= 0.5f * (_maxSpeedId - value);
            break;
        case 2:
        case 3:
            PlayManager.Instance.TimeScale += 0.5f;
            break;
        }

        // The icon sprite name is built from the new id, e.g. "icon_X2".
        button.GetComponent<UICharacterSprite>().RemakeSprite(false, -1, "icon_X" + value);

        // 현재 스피드 ID 갱신 (다른 전투로 이동할 시에도 2배속 유지)
        _curSpeedId = value;
    }
    
    /// <summary>
    /// Re-applies the stored auto-skip flag and speed icon to the UI, using `_curSpeedId` kept from
    /// the last `OnX2` call.
    /// </summary>
    public void UpdateSetting()
    {
        stopUI.GetComponent<StopUI>().OnAutoSkip(isAutoSkip);
        playUI.x2ButtonSprite.RemakeSprite(false, -1, "icon_X" + _curSpeedId);
    }

    /// <summary>
    /// Builds the particle names "bufParticle0" onward once for each buff type, so lookups later
    /// need no string building.
    /// </summary>
    private void SkillAwake()
    {
        s_BufParticles = new string[MAX_BUFF_TYPE_COUNT];
        for (int i = 0; i < MAX_BUFF_TYPE_COUNT; i++)
        {
            s_BufParticles[i] = "bufParticle" + i;
        }
    }

    /// <summary>
    /// Appends the localized description of a debuff condition to `informStrSB`. The six fire types
    /// append their own localized key.
    /// </summary>
    public void Str_FireConditionA(DebufConditionType debufConditionType, float val, ref MySecurityInt valP,
                                   ref StringBuilder informStrSB,
                                   ref List<System.Object> paramObjs, ref List<Srlz_SkillInform.ParamType> paramTypes)
    {
        switch (debufConditionType)
        {
        case DebufConditionType.firePoision:
        case DebufConditionType.fireCantmove:
        case DebufConditionType.fireAirbone:
        case DebufConditionType.fireSlow:
        case DebufConditionType.fireElite:
        case DebufConditionType.fireDef120:
            informStrSB.Append(Localization.Get("@SkillDebufConditionType_" + debufConditionType.ToString()));
            break;
        default:
        {
            // val is read as a percent bonus over 100 and shown with one decimal. Example: val 50
            // gives 1.5, shown as "1.5".
            string valStr = ((val + 100f) * 0.01f).ToString("0.0");
            string basisStrID;
            switch (debufConditionType)
            {
            case DebufConditionType.plusPoison:
            case DebufConditionType.plusCantmove:
            case DebufConditionType.plusAirbone:
            case DebufConditionType.plusSlow:
                basisStrID = Localization.Get("@SkillDebufConditionType_" + debufConditionType.ToString());
                break;
            default:
                // Types that are not plus* get an empty basis text but still use the shared
                // plusText format, with the basis as argument 0 and the value as argument 1.
                basisStrID = string.Empty;
                break;
            }
        
            informStrSB.Append(string.Format(Localization.Get("@SkillDebufConditionType_plusText"), basisStrID, valStr));
        }
            break;
        }
    }

} //end of class PlayManager
