/*
 * The partial PlayManager moves and limits the cameras, switches the main camera between the
 * normal, story and inventory areas, and reacts to taps on characters, monsters and zone
 * colliders. It also handles currencies, damage numbers, game end, saving and scene loading. Touch
 * handling fills _clickedTf and focusingCharac, which ClickedMyCharac, ClickedMonster, MoveOrder,
 * ShowStatus and ShowTargets then read. TranslateCam sends main-camera drags through the clamp
 * that matches _location. TranslateCamLocation stores the main camera position of the normal or
 * story area when leaving it, so going back restores it. GameOver runs once per match, clears the
 * saved PlayerPrefs, records the top killers and starts a coroutine that ends in LoadScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaldaNix;
using UnityEngine;
using Firebase.Auth;


public partial class PlayManager : ManagerBase
{
	#region Move_Cam_TransCoords
	/// <summary>
	/// Clamps a requested main camera position and applies it, keeping the camera's z. Only the
	/// main or UI camera can move it. In PVP the map is a diamond whose four edges have slope ±0.5,
	/// and each view corner is checked against its edge.
	/// </summary>
	public void TranslateMainCam(Vector2 tempPos)
	{
		if (curCam != MainCam && curCam != UICam)
		{
			return;
		}
		if (DefineManager.IsPvp)
		{
			float halfWidth = MainCam.orthographicSize * _aspectRatio;
			float halfHeight = halfWidth * _aspectRatio_Reverse;
			float edgeOffset = _mapY + halfWidth * 0.5f;

			// upper right corner against the upper right edge
			Vector2 corner = tempPos + new Vector2(halfWidth, halfHeight);
			// overflow is how far the corner sits vertically past the edge line. Moving x by
			// overflow and y by half of it puts the corner exactly on the line: with overflow 4, x
			// drops 4 and y drops 2, and the line rises by 2 at the new x, so the new overflow is
			// 0.
			float overflow = corner.y - (-0.5f * corner.x + edgeOffset);
			if (overflow > 0f)
			{
				tempPos.y -= overflow * 0.5f;
				tempPos.x -= overflow;
			}

			// lower right corner against the lower right edge
			corner = tempPos + new Vector2(halfWidth, -halfHeight);
			// This lower-right edge line sits 90 units lower than its mirror on the lower left.
			overflow = corner.y - (0.5f * corner.x - edgeOffset - 90f);
			if (overflow < 0f)
			{
				tempPos.y -= overflow * 0.5f;
				tempPos.x += overflow;
			}

			// lower left corner against the lower left edge
			corner = tempPos + new Vector2(-halfWidth, -halfHeight);
			overflow = corner.y - (-0.5f * corner.x - edgeOffset);
			if (overflow < 0f)
			{
				tempPos.y -= overflow * 0.5f;
				tempPos.x -= overflow;
			}

			// upper left corner against the upper left edge
			corner = tempPos + new Vector2(-halfWidth, halfHeight);
			overflow = corner.y - (0.5f * corner.x + edgeOffset);
			if (overflow > 0f)
			{
				tempPos.y -= overflow * 0.5f;
				tempPos.x += overflow;
			}
		}
		else
		{
			// Outside PVP the limit is mapLimitRect[0], shrunk by the half view width less a
			// 48-unit margin. When the view is wider than the allowed range, x_Left ends up at or
			// past x_Right and the axis snaps to 0.
			float x_Left = mapLimitRect[0].xMin + (-48f + MainCam.orthographicSize * _aspectRatio);
			float x_Right = mapLimitRect[0].xMax - (-48f + MainCam.orthographicSize * _aspectRatio);
			if (tempPos.x <= x_Left)
			{
				tempPos.x = tempPos.x >= x_Right ? 0f : x_Left;
			}
			else if (tempPos.x >= x_Right)
			{
				tempPos.x = tempPos.x <= x_Left ? 0f : x_Right;
			}
			// The vertical limit works the same way, with a 7.75-unit margin and the half view
			// height.
			float y_Up = mapLimitRect[0].yMin + (-7.75f + MainCam.orthographicSize);
			float y_Down = mapLimitRect[0].yMax - (-7.75f + MainCam.orthographicSize);
			if (tempPos.y <= y_Up)
			{
				tempPos.y = tempPos.y >= y_Down ? 0f : y_Up;
			}
			else if (tempPos.y >= y_Down)
			{
				tempPos.y = tempPos.y <= y_Up ? 0f : y_Down;
			}
		}
		MainCam.transform.position = new Vector3(tempPos.x, tempPos.y, MainCam.transform.position.z);
	}

	/// <summary>
	/// Moves the current camera by a drag delta and keeps it in bounds. The main camera is clamped
	/// by area. The compose chart camera moves only vertically. Any other camera ignores the call.
	/// </summary>
	void TranslateCam(Vector3 vecAmount)
	{
		Vector3 pos = curCam.transform.position;
		if (curCam == MainCam)
		{
			pos += vecAmount;
			switch (_location)
			{
				case Location.normal:
					TranslateMainCam(pos);
					break;
				
				case Location.storyZone:
					// The story area uses mapLimitRect[0] shifted left by intervalBgDis, with a
					// 39.25 horizontal margin. If the shrunk range collapses, the axis snaps to 0.
					float x_Left = mapLimitRect[0].xMin + (-39.25f + (curCam.orthographicSize * _aspectRatio)) - intervalBgDis;
					float x_Right = mapLimitRect[0].xMax - (-39.25f + (curCam.orthographicSize * _aspectRatio)) - intervalBgDis;
					if (pos.x <= x_Left)
					{
						if (pos.x >= x_Right)
						{
							pos.x = 0f;
						}
						else
						{
							pos.x = x_Left;
						}
					}
					else if (pos.x >= x_Right)
					{
						if (pos.x <= x_Left)
						{
							pos.x = 0f;
						}
						else
						{
							pos.x = x_Right;
						}
					}
					float y_Up = mapLimitRect[0].yMin + (-3.125f + curCam.orthographicSize);
					float y_Down = mapLimitRect[0].yMax - (-3.125f + curCam.orthographicSize);
					if (pos.y <= y_Up)
					{
						if (pos.y >= y_Down)
						{
							pos.y = 0f;
						}
						else
						{
							pos.y = y_Up;
						}
					}
					else if (pos.y >= y_Down)
					{
						if (pos.y <= y_Up)
						{
							pos.y = 0f;
						}
						else
						{
							pos.y = y_Down;
						}
					}
					curCam.transform.position = pos;
					break;
				case Location.inventoryZone:
					// The inventory area uses the same rectangle shifted 400 units left, which
					// matches the x of -400 that TranslateCamLocation gives this area.
					x_Left = mapLimitRect[0].xMin + (-39.25f + (curCam.orthographicSize * _aspectRatio)) - 400f;
					x_Right = mapLimitRect[0].xMax - (-39.25f + (curCam.orthographicSize * _aspectRatio)) - 400f;
					if (pos.x <= x_Left)
					{
						if (pos.x >= x_Right)
						{
							pos.x = 0f;
						}
						else
						{
							pos.x = x_Left;
						}
					}
					else if (pos.x >= x_Right)
					{
						if (pos.x <= x_Left)
						{
							pos.x = 0f;
						}
						else
						{
							pos.x = x_Right;
						}
					}
					y_Up = mapLimitRect[0].yMin + (-3.125f + curCam.orthographicSize);
					y_Down = mapLimitRect[0].yMax - (-3.125f + curCam.orthographicSize);
					if (pos.y <= y_Up)
					{
						if (pos.y >= y_Down)
						{
							pos.y = 0f;
						}
						else
						{
							pos.y = y_Up;
						}
					}
					else if (pos.y >= y_Down)
					{
						if (pos.y <= y_Up)
						{
							pos.y = 0f;
						}
						else
						{
							pos.y = y_Down;
						}
					}
					curCam.transform.position = pos;
					break;
				// Other locations move without any limit.
				default:
					curCam.transform.position = pos;
					break;
			}
		}
		else if (curCam == ComposeChartUICam)
		{
			// Vertical drag is amplified five times on the compose chart.
			pos += Vector3.up * vecAmount.y * 5f;
			// Allowed y runs from heights[curShowingGrade] + 27 up to 0. With a height of -100, a
			// y of -80 is clamped to -73. When the height is above -23 the lower bound is above 4,
			// and the camera is pinned at 0.
			if (pos.y <= ComposeChartManager.Instance.heights[ComposeChartManager.Instance.curShowingGrade] + 27f)
			{
				if (pos.y >= 0f)
				{
					pos.y = 0f;
				}
				else
				{
					if (ComposeChartManager.Instance.heights[ComposeChartManager.Instance.curShowingGrade] > -23f)
					{
						pos.y = 0f;
					}
					else
					{
						pos.y = ComposeChartManager.Instance.heights[ComposeChartManager.Instance.curShowingGrade] + 27f;
					}
				}
			}
			else
			{
				if (pos.y >= 0f)
				{
					pos.y = 0f;
				}
			}
			// The chart refresh is requested before the new position is written.
			ComposeChartManager.Instance.UpdateComposeChart(false);
			curCam.transform.position = pos;
		}
	}

	/// <summary>
	/// Blocks tap navigation into the story and inventory areas only. Tapping the normal zone still
	/// works.
	/// </summary>
	public bool IsBlockMoveAnywhere { get; set; }

	/// <summary>
	/// Sends a tap to an action by tag, in this order: player shows status, monsters are ignored
	/// here, zone tags switch the camera area, and anything else closes the status panel. A null
	/// transform does nothing.
	/// </summary>
	public void TouchObject(Transform clickedTf)
	{
		if (clickedTf != null)
		{
			if (clickedTf.CompareTag(s_Player))
			{
				ShowStatus();
				return;
			}
			if (clickedTf.CompareTag(s_Monster) || clickedTf.CompareTag(s_EventMonster))
			{
				return;
			}
			if (clickedTf.CompareTag(s_StoryZone))
			{
				if (IsBlockMoveAnywhere)
				{
					return;
				}
				if (EventManager.Instance.IsCanJoinStoryZone)
				{
					TranslateCamLocation(Location.storyZone);
				}
				else
				{
					EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertCannotLookAncientRoom"));
				}
				return;
			}
			if (clickedTf.CompareTag(s_InventoryZone))
			{
				if (IsBlockMoveAnywhere)
				{
					return;
				}
				TranslateCamLocation(Location.inventoryZone);
				return;
			}
			if (clickedTf.CompareTag(s_NormalZone))
			{
				TranslateCamLocation(Location.normal);
				return;
			}
			ShutDownStatus();
		}
	}

	/// <summary>
	/// Starts at (0, 0, -500) and is used if the normal area is entered before any position has
	/// been stored.
	/// </summary>
	Vector3 _preNormalCamPos = Vector3.back * 500f;

	/// <summary>
	/// Switches the main camera between areas and turns on the camera followers of the target area.
	/// Inventory always opens at (-400, 0, -200), and its own position is never stored. Story
	/// restores _preStoryCamPos. Normal restores _preNormalCamPos, or uses targetPos when isFixPos
	/// is set. Both loops run to storyCamFollower.Length, so inventoryCamFollower must be at least
	/// that long.
	/// </summary>
	public void TranslateCamLocation(Location location, bool isFixPos = false, Vector3 targetPos = default(Vector3))
	{
		switch (location)
		{
			case Location.inventoryZone:
				if (_location == Location.storyZone)
				{
					_preStoryCamPos = MainCam.transform.position;
				}
				else if (_location == Location.normal)
				{
					_preNormalCamPos = MainCam.transform.position;
				}
				_location = Location.inventoryZone;
				MainCam.transform.position = new Vector3(-400f, 0f, -200f);
				// Zoom is capped per area. Normal has no cap here.
				if (MainCam.orthographicSize > _inventoryMaxSize)
				{
					MainCam.orthographicSize = _inventoryMaxSize;
				}
				for (int i = 0; i < mainBgComp.storyCamFollower.Length; i++)
				{
					mainBgComp.storyCamFollower[i].gameObject.SetActive(false);
				}
				for (int k = 0; k < mainBgComp.storyCamFollower.Length; k++)
				{
					mainBgComp.inventoryCamFollower[k].gameObject.SetActive(true);
				}
				break;
			case Location.normal:
				// Re-entering normal without a fixed target does nothing, and the followers are
				// left as they are.
				if (_location == Location.normal && !isFixPos)
				{
					return;
				}
				if (_location == Location.storyZone)
				{
					_preStoryCamPos = MainCam.transform.position;
				}
				_location = Location.normal;
				MainCam.transform.position = isFixPos ? targetPos : _preNormalCamPos;
				for (int j = 0; j < mainBgComp.storyCamFollower.Length; j++)
				{
					mainBgComp.storyCamFollower[j].gameObject.SetActive(false);
				}
				for (int l = 0; l < mainBgComp.storyCamFollower.Length; l++)
				{
					mainBgComp.inventoryCamFollower[l].gameObject.SetActive(false);
				}
				break;
			case Location.storyZone:
				if (_location == Location.normal)
				{
					_preNormalCamPos = MainCam.transform.position;
				}
				_location = Location.storyZone;
				MainCam.transform.position = _preStoryCamPos;
				if (MainCam.orthographicSize > _storyMaxSize)
				{
					MainCam.orthographicSize = _storyMaxSize;
				}
				for (int m = 0; m < mainBgComp.storyCamFollower.Length; m++)
				{
					mainBgComp.storyCamFollower[m].gameObject.SetActive(true);
				}
				for (int n = 0; n < mainBgComp.storyCamFollower.Length; n++)
				{
					mainBgComp.inventoryCamFollower[n].gameObject.SetActive(false);
				}
				break;
		}
	}
	#endregion

	#region Click_Events
	/// <summary>
	/// Turning statusUI off and then on makes Unity run its disable and enable again, even if it
	/// was already shown. The panel stays active even when no character is focused.
	/// </summary>
	public void ShowStatus()
	{
		statusUI.go.SetActive(false);
		statusUI.go.SetActive(true);
		Character charac = focusingCharac;
		if (charac == null)
		{
			return;
		}
		ShutDownViewGroupButtons();
		if (_isShowingGroupCharacs)
		{
			ShutDownBelongToGroupCharacs();
		}

		if (ac_np_TouchCharacAction != null)
		{
			ac_np_TouchCharacAction(charac);
		}
	}

	/// <summary>
	/// Undoes the selection visuals that ClickedMyCharac sets up, then invokes the release
	/// callback.
	/// </summary>
	public void ShutDownStatus()
	{
		CharacManager.Instance.OpacifySurround();
		_isTouchedCharac = false;
		_showPeak[0].SetActive(false);
		_showRange.gameObject.SetActive(false);
		statusUI.go.SetActive(false);
		ShutDownTargets();
		ShowViewGroupButtons();
		if (cb_ReleaseCharacAction != null)
		{
			cb_ReleaseCharacAction();
		}
	}

	/// <summary>
	/// Ignored in PVP, while _timerStatus is positive, and while monsters are still being spawned.
	/// The stage only advances when skipping is allowed and wave timers are left, but the button is
	/// hidden either way.
	/// </summary>
	public void OnFastForward()
	{
		if (DefineManager.IsPvp)
		{
			return;
		}
		if (_timerStatus > 0)
		{
			return;
		}
		if (!_isPoppingMonsters)
		{
			if (!_isNoSkip && _stageLevel.Value < StageManager.Instance.waveTimerFrame.Length)
			{
				LetsGoToNextStage();
			}
			_fastForwardButton.SetActive(false);
			UpdateFastForwardPos();
		}
	}

	/// <summary>
	/// Selects one of the player's characters. A null _clickedTf falls back to the first entry of
	/// characList, so that list must not be empty.
	/// </summary>
	public void ClickedMyCharac(bool isCompulsionMove)
	{
		ShutDownTargets();
		_isTouchedCharac = true;
		_isClickingCharac = true;
		if (_clickedTf == null)
		{
			_clickedTf = CharacManager.Instance.characList[0].tf;
		}
		
		focusingCharac = _clickedTf.GetComponent<Character>();
		PlayClickSound();
		// groupId > 0 means the character belongs to a group. A compulsion move always takes the
		// single-character branch and drops any group selection.
		_selectedGroupPlusOne = focusingCharac.groupId;
		if ((!isCompulsionMove) && focusingCharac.groupId > 0)
		{
			_isGroupSelected = true;
			_showPeak[0].SetActive(false);
			_showPeak[0].transform.parent = focusingCharac.tf;
			_showPeak[0].transform.localPosition = Vector3.zero;
			_showPeak[0].SetActive(true);
		}
		else
		{
			if (_selectedGroupPlusOne > 0)
			{
				ShutDownBelongToGroupCharacs();
			}
			_isGroupSelected = false;
			_showPeak[0].SetActive(false);
			_showPeak[0].transform.parent = focusingCharac.tf;
			_showPeak[0].transform.localPosition = Vector3.zero;
			_showPeak[0].SetActive(true);
		}
		_showRange.tf.parent = focusingCharac.tf;
		_showRange.tf.localPosition = Vector3.zero;
		// A sorting order of -2000 draws the range mesh behind other sprites.
		_showRange.GetComponent<MeshRenderer>().sortingOrder = -2000;
		UpdateShowRange(true);
		_showRange.gameObject.SetActive(true);
		ShowTargets();
		if (statusUI.isActive)
		{
			statusUI.go.SetActive(false);
		}
		// Surroundings are made opaque again before the new transparency is applied.
		CharacManager.Instance.OpacifySurround();
		CharacManager.Instance.TransparentizeSurround();
	}

	/// <summary>
	/// Selects a monster. Both Hp and Character must be on the tapped transform. Dead monsters are
	/// ignored. The range indicator is hidden because it only applies to the player's own
	/// characters.
	/// </summary>
	void ClickedMonster()
	{
		if (_clickedTf == null)
			return;
		Hp monsterHp = _clickedTf.GetComponent<Hp>();
		if (monsterHp.IsDie)
		{
			return;
		}


		PlayClickSound();
		CharacManager.Instance.OpacifySurround();
		_isTouchedCharac = false;
		ShutDownTargets();
		focusingCharac = _clickedTf.GetComponent<Character>();
		_showPeak[0].SetActive(false);
		_showPeak[0].transform.parent = focusingCharac.tf;
		_showPeak[0].transform.localPosition = Vector3.zero;
		_showPeak[0].SetActive(true);
		_showRange.gameObject.SetActive(false);
		ShowStatus();
	}

	/// <summary>
	/// Gives the move for the current tap. _touchWPos picks the collider that was hit, and
	/// _canMoveWPos is the destination for a free move.
	/// </summary>
	void MoveOrder()
	{
		// 블록 무브가 켜져있다면
		if (isBlockMove)
		{
			return;
		}

		if (_isGroupSelected)
		{
			GroupMove(Physics2D.OverlapPoint(_touchWPos), _canMoveWPos);
		}
		else
		{
			if (focusingCharac == null)
			{
				return;
			}
			// An existing forced target is cleared so that the move replaces it.
			if (focusingCharac.enemyDtr.CompulsionTarget)
			{
				focusingCharac.enemyDtr.SetCompulsionTarget(null, true);
				ShutDownTargets();
			}
			var overlapCollider = Physics2D.OverlapPoint(_touchWPos);
			if (overlapCollider != null)
			{
				if (overlapCollider.CompareTag(s_StoryZone))
				{
					if (EventManager.Instance.IsCanJoinStoryZone)
					{
						_canMoveWPos = Main_2_Story_Pos;
						focusingCharac.run.TargetPos = _canMoveWPos;
					}
					else
					{
						EventManager.Instance.ShowInformToScreenCenter(null, Localization.Get("@AlertCannotLookAncientRoom"));
					}
				}
				else if (overlapCollider.CompareTag(s_NormalZone))
				{
					// Leaving for the normal area depends on where the character stands now. From
					// story it walks to Story_2_Main_Pos, and from inventory it goes through a
					// portal. A character already in the normal area gets no order.
					Run characRun = focusingCharac.run;
					if (characRun.MyLocation == Location.storyZone)
					{
						_canMoveWPos = Story_2_Main_Pos;
						characRun.TargetPos = _canMoveWPos;
					}
					else if (characRun.MyLocation == Location.inventoryZone)
					{
						SendToPortal(PortalType.Inven_2_Main, focusingCharac);
					}
				}
				else if (overlapCollider.CompareTag(s_InventoryZone))
				{
					// Only characters of grade 1 or lower may be sent to the inventory.
					if (focusingCharac.grade <= 1)
					{
						_canMoveWPos = Main_2_Inven_Pos;
						focusingCharac.run.TargetPos = _canMoveWPos;
					}
				}
				else
				{
					// 자유롭게 옮길수있다.
					focusingCharac.run.TargetPos = _canMoveWPos;
				}
			}
			else
			{
				focusingCharac.run.TargetPos = _canMoveWPos;
			}
		}
	}

	/// <summary>
	/// Uses the Manhattan distance against a threshold of 2 world units or 15 screen units. A
	/// screen delta of (10, 6) sums to 16 and counts as a drag. A world delta of (1, 0.5) sums to
	/// 1.5 and does not.
	/// </summary>
	bool IsDragging(bool isWorldPos, Vector2 vec1, Vector2 vec2)
	{
		Vector2 vecAmount = vec1 - vec2;
		float criterion;
		if (isWorldPos)
		{
			criterion = 2f;
		}
		else
		{
			criterion = 15f;
		}
		if(Mathf.Abs(vecAmount.x) + Mathf.Abs(vecAmount.y) > criterion)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sends a character through a portal. A stopped, non-running character gives up its reserved
	/// spot first. If ComeinPortal returns a negative value, the spot is pushed back and nothing
	/// else happens.
	/// </summary>
	public void SendToPortal(PortalType portalType, Character charac)
	{
		var hasStopped = false;
		Vector3 curPlace = charac.myPos;
		if (!charac.run.IsRunning && charac.run.IsStopTrace)
		{
			hasStopped = true;
			PopUsingPos(charac.run.MyLocation, curPlace, false);
		}

		if (charac.run.ComeinPortal(portalType) < 0)
		{
			if (hasStopped)
			{
				PushUsingPos(charac.run.MyLocation, curPlace, 1);
			}
			return;
		}

		var effect = BaseObjPoolManager.Pop(s_Teleport, null);
		if (effect != null)
		{
			effect.pos = curPlace;
			// The teleport effect appears at the old position, tilted -60 degrees on x.
			effect.angle = new Vector3(-60f, 0f, 0f);
		}
		// 상대에게도 날아가요
		if (DefineManager.IsPvp)
		{
			// Characters flagged as Pvp are not reported to the opponent.
			if (!charac.IsContain(Character.CharacType.Pvp))
			{
				PvpManager.Instance.SendTeleport(charac.privateIdx, (int)portalType);
			}
		}
	}

	/// <summary>
	/// Only a forced target is marked. Otherwise showTarget keeps whatever it had, which is
	/// normally null after ShutDownTargets.
	/// </summary>
	void ShowTargets()
	{
		if (focusingCharac == null || focusingCharac.enemyDtr == null)
		{
			return;
		}
		var compulTarget = focusingCharac.enemyDtr.CompulsionTarget;
		if (compulTarget)
		{
			showTarget.Target = compulTarget;
			return;
		}
	}

	void ShutDownTargets()
	{
		showTarget.Target = null;
	}

	public void ShowWeaponInform()
	{
		if (focusingCharac == null)
		{
			return;
		}
		showSkillInform.ShowWeaponInform(focusingCharac.classType);
	}

	public void ShowSkillInform(bool isComposeChart, Srlz_SkillInform skillInform)
	{
		showSkillInform.ShowSI(isComposeChart, skillInform);
	}

	public void ShowMagicInform(ArtifactSkillBase asb)
	{
		showSkillInform.ShowMagicInform(asb);
	}

	public void ShutDownSkillInform()
	{
		showSkillInform.gameObject.SetActive(false);
	}

	/// <summary>
	/// Simulates tapping the focused character, or the first character, with a forced move. The
	/// character is saved and put back after OnButtonUp and ShutDownStatus, then the touch state is
	/// set as if the main camera was touched.
	/// </summary>
	public void CompulsionMove()
	{
		if (focusingCharac == null)
		{
			focusingCharac = CharacManager.Instance.characList[0];
		}
		Character tempCharac = focusingCharac;
		OnButtonUp();
		ShutDownStatus();
		focusingCharac = tempCharac;
		_touchStartWPos = focusingCharac.myPos;
		_clickedTf = focusingCharac.tf;
		_isTouchingScreen = true;
		_clickedType = ClickedType.mainCam;
		curCam = MainCam;
		ClickedMyCharac(true);
	}

	/// <summary>
	/// Every 200 units to the left of the origin is one Location step: x = -400 gives
	/// -RoundToInt(-2) = 2. At or right of zero, points inside the diamond |x| + 2|y| &lt; width
	/// count as normal, and all others count as pvp_normal.
	/// </summary>
	public Location GetLocation(Vector2 pos)
	{
		int location = -Mathf.RoundToInt(pos.x * 0.005f);
		if (location <= 0)
		{
			if(Mathf.Abs(pos.x) + Mathf.Abs(pos.y * 2f) < mapLimitRect[0].width)
			{
				return Location.normal;
			}
			else
			{
				return Location.pvp_normal;
			}
		}
		else
		{
			return (Location)location;
		}
	}
	#endregion

	/// <summary>
	/// Damage numbers reuse a ring of _max_damageNumber pooled objects. The pointer moves forward
	/// before it is used and wraps to 0. Errors are logged and not rethrown.
	/// </summary>
	public void ShowDamageNumber(int amount, Vector3 pos)
	{
		// 끄면 넘버를 비활성시켜서 아예 보이지 않아.
		if (!isDamageOn)
		{
			return;
		}
		_damageNumberPointer++;
		if (_damageNumberPointer >= _max_damageNumber)
		{
			_damageNumberPointer = 0;
		}
		try
		{
			_damageNumberObs[_damageNumberPointer].pos = pos;
			_damageNumberObs[_damageNumberPointer].GetComp<DamageNumberAnimation>(s_DamageNumberAnimation).Number = amount;
			_damageNumberObs[_damageNumberPointer].SetActive(true);
		}
		catch (Exception e)
		{
			Debug.Log("ShowDamageNumber Error! " + e + ", _damageNumberPointer = " + _damageNumberPointer);
		}
	}
	#region Gem & Coin
	public int Soul
	{
		get { return _soul.Value; }
	}

	/// <summary>
	/// Negative amounts spend soul, and the balance is floored at 0. _getSoul adds up gains, and
	/// _useSoul adds up the size of each request, even when the floor cut it short: spending 30 out
	/// of 20 adds 30.
	/// </summary>
	public void AddSoul(int amount)
	{
		if(p_InSoundManager.Instance != null)
			p_InSoundManager.Instance.PlaySE(scoreSE, MyLocation);
		_soul.Value += amount;
		if (_soul.Value < 0)
		{
			_soul.Value = 0;
		}
		ShowSoul.UpdateNumber(false, _soul.Value);
		if (amount > 0)
		{
			_getSoul.Value += amount;
		}
		else
		{
			_useSoul.Value -= amount;
		}
		if (characUI != null)
		{
			if (characUI.isActive)
			{
				// The compose view refresh goes through CallToMainThread.
				p_PlayManager.Instance.CallToMainThread(characUI.UpdateCompose);
			}
		}
	}

	public int DarkSoul
	{
		get { return _darkSoul.Value; }
	}

	/// <summary>
	/// Works the same as AddSoul, but with no compose view refresh.
	/// </summary>
	public void AddDarkSoul(int amount)
	{
		if (p_InSoundManager.Instance != null)
			p_InSoundManager.Instance.PlaySE(scoreSE, MyLocation);
		_darkSoul.Value += amount;
		if (_darkSoul.Value < 0)
		{
			_darkSoul.Value = 0;
		}

		if (amount > 0)
		{
			_getDarkSoul.Value += amount;
		}
		else
		{
			_useDarkSoul.Value -= amount;
		}
		ShowDarkSoul.UpdateNumber(false, _darkSoul.Value);
	}
	#endregion

	// 게임종료(로비로 화면전환) 또는 앱종료
	public bool SaveGame()
	{
		// Nothing is saved during a tutorial or for stage ids of 10 or lower. The return value
		// tells whether a save was started.
		if (isTutorialing || stageId.Value <= 10)
		{
			return false;
		}
		SaveAndLoad.Instance.Save();
		return true;
	}

	/// <summary>
	/// Quits, waiting first for any save that was started. The crash log handler is removed before
	/// every Application.Quit.
	/// </summary>
	public void SaveGameAndQuitGame()
	{
		if (isTutorialing)
		{
			Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
			Application.Quit();
			return;
		}
		if (SaveGame())
		{
			StartCoroutine(_SaveGame());
		}
		else
		{
			Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
			Application.Quit();
		}
	}
	/// <summary>
	/// Waits at least one frame, then polls isSavedComplete each frame before quitting.
	/// </summary>
	IEnumerator _SaveGame()
	{
		yield return null;
		while (!SaveAndLoad.Instance.isSavedComplete)
		{
			yield return null;
		}
		Application.logMessageReceived -= CALVITIACrashListener.Instance.LogMessageHandler;
		Application.Quit();
	}

	/// <summary>
	/// Ends the match once. gameClearAction can veto through its ref flag, and _isGameEnd is only
	/// set after it agrees. The saved-game PlayerPrefs keys are cleared so the match cannot be
	/// resumed.
	/// </summary>
	public void GameOver(bool isClear)
	{
		if (_isGameEnd)
		{
			return;
		}

		var isOk = true;
		if (gameClearAction != null)
		{
			gameClearAction(ref isOk, isClear);
		}

		if (!isOk)
		{
			return;
		}
			
		_isGameEnd = true;
		_isClear = isClear;
		PlayerPrefs.SetInt("isSaved", 0);
		PlayerPrefs.SetString("managerData", string.Empty);
		PlayerPrefs.SetString("data", string.Empty);
		if (SpecialStageManager.Instance != null)
		{
			SpecialStageManager.Instance.UnSet();
		}
		// 기록
		List<Character> killList = new List<Character>();
		foreach (var character in CharacManager.Instance.characList)
		{
			if (character.KillCount > 0)
			{
				killList.Add(character);
			}
		}

		// Up to five top killers are recorded by picking the highest KillCount again and again.
		// Because the test is strictly greater, ties go to the earlier character in the list:
		// kills of 7, 3 and 7 give the first 7, then the second 7, then 3.
		var killerIds = new MySecurityInt[(killList.Count > 4 ? 5 : killList.Count)];
		var killCounts = new MySecurityInt[killerIds.Length];
		for (int i = 0; i < killerIds.Length; i++)
		{
			int maxKillCount = 0;
			int killerId = 0;
			Character curCharac = null;
			foreach (var character in killList)
			{
				if (character.KillCount > maxKillCount)
				{
					curCharac = character;
					maxKillCount = character.KillCount;
					killerId = character.id;
				}
			}
			killerIds[i] = new MySecurityInt(killerId, MySecurity.MySecurityType.none);
			killCounts[i] = new MySecurityInt(maxKillCount, MySecurity.MySecurityType.none);
			killList.Remove(curCharac);
		}
		var tempIntegerIdx = _stageLevel;
		StageManager.Instance.SaveDatas(isClear, bossKillCount, monKillCount, new MySecurityInt(_timerFrame / 60 - _flowTime.Value - 1, MySecurity.MySecurityType.none), new MySecurityInt(_flowTime.Value, MySecurity.MySecurityType.none), _composeSuccessList, stageId, _selectedDifficult, tempIntegerIdx, _getSoul, _getDarkSoul,
						 _useSoul, _useDarkSoul, item_gameEndBonusPercent, _curClearRewards, killerIds, killCounts);
		if (ac_np_GameOverBonus != null)
		{
			ac_np_GameOverBonus(isClear ? 1 : 0);
		}

		int sum = composeCount.Length;
		if (isClear)
		{
			StartCoroutine(_ShowGameClear());
		}
		else
		{
			// On defeat every character is sold, looping over a copy of characList so the loop
			// still works if Sell removes entries.
			killList = new List<Character>();
			foreach (var character in CharacManager.Instance.characList)
			{
				killList.Add(character);
			}
			foreach (var character in killList)
			{
				character.Sell(true);
			}
			StartCoroutine(_ShowGameOver());
			if (DefineManager.IsPvp)
			{
				PvpManager.Instance.SendGameEnd(0);
			}
		}
	}
	/// <summary>
	/// Stage 499 shows the clear object and stays there. Normal, hidden and climbTop stages wait
	/// 3.5 s, sell one character per frame, then load the result scene. Other stage types show a
	/// selection object and take every character out of its group.
	/// </summary>
	IEnumerator _ShowGameClear()
	{
		PlayMissionSound(true);
		if (stageId.Value == 499)
		{
			gameOverObj = GameManager.Instance.LoadPrefab("Play/UI/GameOver/GameClearObj", null, Vector3.right * 1000);
		}
		else if (stageType == IngameStageType.normal
		         || stageType == IngameStageType.hidden
		         || stageType == IngameStageType.climbTop)
		{
			gameOverObj = GameManager.Instance.LoadPrefab("Play/UI/GameOver/GameClearObj", null, Vector3.right * 1000);
			yield return new WaitForSeconds(3.5f);
			List<Character> tempCharacList = new List<Character>();
			foreach (var character in CharacManager.Instance.characList)
			{
				tempCharacList.Add(character);
			}
			foreach (var character in tempCharacList)
			{
				yield return null;
				character.Sell(true);
			}
			GameManager.Instance.UpdateMemory();
			yield return new WaitForSeconds(0.5f);
			LoadScene("ToResult");
		}
		else
		{
			gameOverObj = GameManager.Instance.LoadPrefab("Play/UI/GameOver/GameClearSelectObj", null, Vector3.right * 1000);
			foreach (var character in CharacManager.Instance.characList)
			{
				ExitGroup(character);
			}
		}
	}
	/// <summary>
	/// After 4.5 s this loads the result scene, except for stage 1000, which goes back to the
	/// lobby.
	/// </summary>
	IEnumerator _ShowGameOver()
	{
		gameOverObj = GameManager.Instance.LoadPrefab("Play/UI/GameOver/GameOverObj", null, Vector3.right * 1000);

		PlayMissionSound(false);
		yield return new WaitForSeconds(4.5f);
		if (stageId.Value != 1000)
		{
			LoadScene("ToResult");
		}
		else
		{
			LoadScene("ToLobby");
		}
	}

	public MySecurityInt ShopEndIdx
	{
		set { _shopEndIdx = value; }
	}

	/// <summary>
	/// Hides all regular, boss and event monsters, destroys each non-null skill base, invokes the
	/// move-scene bonus with 0, then loads. isGoingToLobby is true only for the length of this
	/// call.
	/// </summary>
	public void LoadScene(string sceneName)
	{
		isGoingToLobby = true;
		var tempMons = new List<Character>();
		foreach (var mon in MonsterManager.Instance.monsterList)
		{
			tempMons.Add(mon);
		}
		foreach (var bossMon in MonsterManager.Instance.allBossMonsterList)
		{
			tempMons.Add(bossMon);
		}
		foreach (var bonusMon in MonsterManager.Instance.allEventMonsterList)
		{
			tempMons.Add(bonusMon);
		}

        foreach (var mon in tempMons)
		{
			mon.go.SetActive(false);
		}
		foreach (var c in CharacManager.Instance.characList)
		{
			for (int j = 0; j < c.SkillBases.Length; j++)
			{
				var sb = c.SkillBases[j];
				if (sb == null)
				{
					continue;
				}
				sb.Destroyed(sb, true);
			}
		}

		if (ac_np_MovSceneBonus != null)
		{
			ac_np_MovSceneBonus(0);
		}
		TaldaNixManager.LoadScene(sceneName);
		isGoingToLobby = false;
	}

	/// <summary>
	/// Pauses the game, then forces a garbage collection and a memory update while the stop UI is
	/// up.
	/// </summary>
	public void GameStop()
	{
		isStoped = true;
		stopUI.SetActive(true);
		System.GC.Collect();
		GameManager.Instance.UpdateMemory();
		System.GC.WaitForPendingFinalizers();
	}

	public void GameContinue()
	{
		stopUI.SetActive(false);
		isStoped = false;
		if (SpecialStageManager.Instance != null)
		{
			SpecialStageManager.Instance.showSpecialInformItem.ShutDownSpecialInform(null);
		}
	}

	public void GoToLobby()
	{
		Instance.playUI.confirmWindow.Show(Localization.Get("@ConfirmGoToLobbyTitle"), Localization.Get("@ConfirmGoToLobby"), OnConfirmGoToLobby);
	}

	/// <summary>
	/// A non-positive isOk means the player cancelled. The saved data is cleared only when GameOver
	/// has not already done it. Skill bases and ParallelManager are destroyed before the scene is
	/// loaded.
	/// </summary>
	void OnConfirmGoToLobby(int isOk)
	{
		if (isOk <= 0)
			return;
		if (!_isGameEnd)
		{
			_isGameEnd = true;
			PlayerPrefs.SetInt("isSaved", 0);
			PlayerPrefs.SetString("managerData", string.Empty);
			PlayerPrefs.SetString("data", string.Empty);
			if (SpecialStageManager.Instance != null)
			{
				SpecialStageManager.Instance.UnSet();
			}
		}
		foreach (var c in CharacManager.Instance.characList)
		{
			foreach (var skillBase in c.SkillBases)
			{
				Destroy(skillBase);
			}
		}
		if (ParallelManager.Instance != null)
		{
			DestroyImmediate(ParallelManager.Instance.gameObject);
		}
		LoadScene("ToLobby");
	}

	/// <summary>
	/// Going to the background in the Play scene outside PVP stops and saves the game. The
	/// resolution is applied again on both pause and resume.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if (isPause && TaldaNixManager.IsScene("Play") && !DefineManager.IsPvp)
		{
			GameStop();
			SaveGame();
		}
		if (TaldaNixManager.IsScene("Play"))
		{
			GameManager.Instance.PerfectResolution();
		}
	}

	void OnApplicationQuit()
	{
		// Closes network connections with a 200 ms timeout when the app quits.
		Network.Disconnect(200);
	}

	public bool IsGameEnd
	{
		get { return _isGameEnd; }
		set { _isGameEnd = value; }
	}

	public float CamMaxSize
	{
		get { return _playMaxSize; }
	}


	/// <summary>
	/// Write-only. It lets other code choose the transform that the click handlers act on.
	/// </summary>
	public Transform ClickedTf
	{
		set { _clickedTf = value; }
	}

	public float AfterMaxSize
	{
		get { return _afterMaxSize; }
		set { _afterMaxSize = value; }
	}
}
