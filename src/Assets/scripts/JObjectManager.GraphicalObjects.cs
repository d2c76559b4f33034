/*
 * Keeps the manager's pooled world objects and its screen-space text overlays in step with the
 * game. World objects are taken from a spare list when one holds an object, or created otherwise,
 * and each type group goes back to its own spare list. Fan air paths are found from each fan's
 * facing and then cut short at the first blocking obstacle, snapped to 32-unit tiles. Overlay text
 * objects are set up by SetGraphicalObjects, which then calls the layout and motion pass; that
 * pass in turn refreshes the combo and free-move text. Each scored object spawns pooled point and
 * combo text objects, and these raise the combo and the score.
 */
using System;
using UnityEngine;

public partial class JObjectManager
{
	/// <summary>
	/// Uses the reuse path whenever spareList holds an object, and that path appends the object to
	/// list. Callers such as CheckCreateIndicatorObject read list.LastObject() right after this
	/// call.
	/// </summary>
	public void ReuseOrCreateObject(bool intelligent, ObjectList spareList, ObjectList list, ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed, Turn turn = null, int id = 0, int groupId = 0, int flags = 0, int parm1 = 0, int parm2 = 0, int parm3 = 0, int parm4 = 0, int parm5 = 0)
	{
		if (spareList.Count > 0)
		{
			PopSpareObject(spareList, list, objectType, frameSetIndex, x, y, xSpeed, ySpeed, turn, id, groupId, flags, parm1, parm2, parm3, parm4, parm5);
		}
		else
		{
			CreateObject(intelligent, list, objectType, frameSetIndex, x, y, xSpeed, ySpeed, turn, id, groupId, flags, parm1, parm2, parm3, parm4, parm5, false);
		}
	}

	private void PopSpareObject(ObjectList spareList, ObjectList list, ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed, Turn turn = null, int id = 0, int groupId = 0, int flags = 0, int parm1 = 0, int parm2 = 0, int parm3 = 0, int parm4 = 0, int parm5 = 0)
	{
		// Takes objects from the end of the spare list, so the most recently pooled object is
		// reused first and no elements shift.
		JObject spareObject = spareList.LastObject();
		spareList.RemoveAt(spareList.Count - 1);
		// Init resets the reused object so nothing from its previous life carries over.
		spareObject.Init(objectType, frameSetIndex, x, y, xSpeed, ySpeed, null, id, groupId, flags, parm1, parm2, parm3, parm4, parm5);
		list.Add(spareObject);
	}

	/// <summary>
	/// Deactivates the object, detaches its trail and stops its sound before pooling, so a spare
	/// object neither renders nor keeps playing. RemoveAt shifts every later element down by one,
	/// so callers looping over list by index must not step past the next object.
	/// </summary>
	private void PushSpareObject(ObjectList spareList, ObjectList list, int index)
	{
		JObject obj = list.ObjectAt(index);
		obj.CheckSetGameObjectActive(false, false);
		obj.DetachTrailObjectAndAutodestruct();
		m_pSoundMgr.StopSound(obj);
		list.RemoveAt(index);
		obj.ClearFlag(32);
		spareList.Add(obj);
	}

	/// <summary>
	/// Picks the spare list by object type. An object of any other type is left in list untouched.
	/// </summary>
	private void PushSpareObject(ObjectList list, int index)
	{
		if (IsBulletObject(list.ObjectAt(index).m_eObjectType) || IsRocketObject(list.ObjectAt(index).m_eObjectType))
		{
			PushSpareObject(m_pSpareProjectileObjectList, list, index);
		}
		else if (list.ObjectAt(index).m_eObjectType == ObjType.EXPLODING_ROCKET_OBJECT)
		{
			PushSpareObject(m_pSpareExplodingRocketObjectList, list, index);
		}
		else if (list.ObjectAt(index).m_eObjectType == ObjType.GOAL_INDICATOR_OBJECT)
		{
			PushSpareObject(m_pSpareIndicatorObjectList, list, index);
		}
	}

	/// <summary>
	/// Builds the strip from the object to the world edge, chosen by frameSetIndex % 4: 0 runs up
	/// to y=0, 1 runs down to the world bottom, 2 runs left to x=0, 3 runs right. For example, an
	/// object at y=320, dy=32 gives a case 0 rect of y=0, dy=320 (upInset 0), and a case 1 rect
	/// starting at y=352.
	/// </summary>
	private void SetObjectPathRect(JObject obj, AARect pathRect, int upInset = 0, int downInset = 0, int leftRightInset = 0)
	{
		pathRect.RectSet(obj.m_sBRect);
		switch (obj.m_nFrameSetIndex % 4)
		{
		case 0:
			pathRect.dy = pathRect.y + upInset;
			pathRect.y = 0;
			break;
		case 1:
			pathRect.y = pathRect.y + pathRect.dy - downInset;
			pathRect.dy = m_cView.m_sWorldBRectWC.dy - pathRect.y;
			break;
		case 2:
			pathRect.dx = pathRect.x + leftRightInset;
			pathRect.x = 0;
			break;
		case 3:
			pathRect.x = pathRect.x + pathRect.dx - leftRightInset;
			pathRect.dx = m_cView.m_sWorldBRectWC.dx - pathRect.x;
			break;
		}
	}

	/// <summary>
	/// For each fan, clears the flag, sets the full-length path, then shortens the path at
	/// obstacles and refreshes that fan's particles. The collision buffer holds 30 entries,
	/// matching the limit passed to Collide.
	/// </summary>
	private void CheckFanPathsForObstacles()
	{
		if (m_pFanObjectList.Count <= 0)
		{
			return;
		}
		JObject[] pCOList = new JObject[30];
		for (int i = 0; i < m_pFanObjectList.Count; i++)
		{
			JObject fan = m_pFanObjectList.ObjectAt(i);
			FanInfo fanInfo = (FanInfo)fan.m_pCI;
			int[] fanDir = new int[2];
			fan.ClearFlag(INVISIBLE_PU_OBSTACLE_OBJECT_CM);
			SetObjectPathRect(fan, fanInfo.m_sPathRect);
			GetFanDir(fan, fanDir);
			int numCollisions = Collide(null, fanInfo.m_sPathRect, null, fanDir[0], fanDir[1], pCOList, null, 0, 30, 33687552);
			for (int j = 0; j < numCollisions; j++)
			{
				// A stagnant goal in the path only sets the flag and does not shorten the path.
				// Balls and bombs never block.
				if (pCOList[j].m_eObjectType == ObjType.STAGNANT_GOAL_OBJECT)
					fan.SetFlag(INVISIBLE_PU_OBSTACLE_OBJECT_CM);
				else if (pCOList[j].m_eObjectType != ObjType.BALL_OBJECT && pCOList[j].m_eObjectType != ObjType.BOMB_OBJECT && fanInfo.m_sPathRect.RectIntersect(pCOList[j].m_sBRect))
				{
					switch (fan.m_nFrameSetIndex % 4)
					{
					case 0:
						{
							// For an upward path, the path now starts at the obstacle's bottom
							// edge rounded up to a 32 multiple, and moves back one tile if the
							// obstacle's x is off-grid. For example, an obstacle with y=100, dy=32
							// gives 132, which rounds to 160; with x=40 it becomes 128.
							fanInfo.m_sPathRect.y = pCOList[j].m_sBRect.y + pCOList[j].m_sBRect.dy;
							int remainder = fanInfo.m_sPathRect.y % 32;
							if (remainder != 0)
							{
								fanInfo.m_sPathRect.y += 32 - remainder;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.x))
							{
								fanInfo.m_sPathRect.y -= 32;
							}
							fanInfo.m_sPathRect.dy = fan.m_sBRect.y - fanInfo.m_sPathRect.y;
							break;
						}
					case 1:
						{
							// For a downward path, the length runs to the obstacle's top, rounded
							// down to a 32 multiple, plus one tile if the obstacle's x is
							// off-grid. For example, a start of 352 and an obstacle at 470 give
							// 118, which becomes 96, or 128 if off-grid.
							fanInfo.m_sPathRect.dy = pCOList[j].m_sBRect.y - fanInfo.m_sPathRect.y;
							int remainder = fanInfo.m_sPathRect.dy % 32;
							if (remainder != 0)
							{
								fanInfo.m_sPathRect.dy -= remainder;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.x))
							{
								fanInfo.m_sPathRect.dy += 32;
							}
							break;
						}
					case 2:
						{
							// Mirrors case 0 along x, using the obstacle's y for the grid test.
							fanInfo.m_sPathRect.x = pCOList[j].m_sBRect.x + pCOList[j].m_sBRect.dx;
							int remainder = fanInfo.m_sPathRect.x % 32;
							if (remainder != 0)
							{
								fanInfo.m_sPathRect.x += 32 - remainder;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.y))
							{
								fanInfo.m_sPathRect.x -= 32;
							}
							fanInfo.m_sPathRect.dx = fan.m_sBRect.x - fanInfo.m_sPathRect.x;
							break;
						}
					case 3:
						{
							// Mirrors case 1 along x, using the obstacle's y for the grid test.
							fanInfo.m_sPathRect.dx = pCOList[j].m_sBRect.x - fanInfo.m_sPathRect.x;
							int remainder = fanInfo.m_sPathRect.dx % 32;
							if (remainder != 0)
							{
								fanInfo.m_sPathRect.dx -= remainder;
							}
							if (!LocIsGridAligned(pCOList[j].m_sBRect.y))
							{
								fanInfo.m_sPathRect.dx += 32;
							}
							break;
						}
					}
					// A wedge that does not stop movement in the fan's direction does not end the
					// path. The path grows to include the wedge, and the flag is set.
					if (pCOList[j].m_eObjectType == ObjType.WEDGE_OBJECT && !WedgeStopsObject(pCOList[j], fanDir[0], fanDir[1], !fan.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM)))
					{
						fanInfo.m_sPathRect.RectSetRectToInclude(pCOList[j].m_sBRect, fanInfo.m_sPathRect);
						fan.SetFlag(INVISIBLE_PU_OBSTACLE_OBJECT_CM);
					}
				}
			}
			SetFanParticleSystem(i);
		}
	}

	/// <summary>
	/// Converts tile column and row to world units at 32 per tile. For example, col 3, row 2 gives
	/// (96, 64).
	/// </summary>
	private void CreateAboveGroundSpecialObjectCR(ObjType objectType, int frameSetIndex, int col, int row, int xSpeed, int ySpeed)
	{
		CreateAboveGroundSpecialObjectXY(objectType, frameSetIndex, col * 32, row * 32, xSpeed, ySpeed);
	}

	private void CreateAboveGroundSpecialObjectXY(ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed)
	{
		CreateObject(false, m_pAboveGroundSpecialObjectList, objectType, frameSetIndex, x, y, xSpeed, ySpeed, null, 0, 0, 0, 0, 0, 0, 0, 0, false);
	}

	private void SetIndicatorBRectLocation(AARect objectRect, AARect indicatorRect)
	{
		// Centres the indicator on the object, then pulls it back inside the visible window.
		indicatorRect.RectAlignRect1InRect2(objectRect, 1, 1);
		indicatorRect.RectEnsureRect1IsInRect2(m_cView.m_sWindowBRectWC);
	}

	/// <summary>
	/// Allows at most one indicator per screen position. If an indicator already has exactly this
	/// rect, nothing is created. A new indicator keeps the goal object in m_pCI, and the goal gets
	/// flag 8.
	/// </summary>
	private void CheckCreateIndicatorObject(JObject obj)
	{
		AARect indicatorRect = new AARect();
		indicatorRect.dx = m_pGameImageMgr.GetObjectImageWidth(ObjType.GOAL_INDICATOR_OBJECT);
		indicatorRect.dy = m_pGameImageMgr.GetObjectImageHeight(ObjType.GOAL_INDICATOR_OBJECT);
		SetIndicatorBRectLocation(obj.m_sBRect, indicatorRect);
		int index = 0;
		while (index < m_pIndicatorObjectList.Count)
		{
			if (m_pIndicatorObjectList.ObjectAt(index).m_sBRect.RectsAreEqual(indicatorRect))
			{
				break;
			}
			index++;
		}
		if (index == m_pIndicatorObjectList.Count)
		{
			ReuseOrCreateObject(false, m_pSpareIndicatorObjectList, m_pIndicatorObjectList, ObjType.GOAL_INDICATOR_OBJECT, 0, indicatorRect.x, indicatorRect.y, 0, 0);
			m_pIndicatorObjectList.LastObject().m_pCI = obj;
			m_pIndicatorObjectList.LastObject().SetFrameSetAuto();
			obj.SetFlag(8);
		}
	}

	public bool LocIsGridAligned(int loc)
	{
		// A coordinate counts as aligned when it is an exact multiple of Dfn.SQUARE_SIZE; zero and
		// negative multiples count too.
		return loc % Dfn.SQUARE_SIZE == 0;
	}

	public void GetNextTileLoc(JObject obj, int xDir, int yDir, int distance, out int xLoc, out int yLoc)
	{
		// When moving horizontally while between grid rows, y snaps to the next grid crossing in
		// the direction of the current y speed. Vertical movement off-grid in x does the same for
		// x. On-grid, both coordinates simply step distance along the direction.
		if (xDir != 0 && !LocIsGridAligned(obj.m_sBRect.y))
		{
			xLoc = obj.m_sBRect.x + xDir * distance;
			yLoc = obj.GetNextGridCrossingLocation(obj.m_sBRect.y, obj.m_pM1I.m_nYSpeed);
		}
		else if (yDir != 0 && !LocIsGridAligned(obj.m_sBRect.x))
		{
			xLoc = obj.GetNextGridCrossingLocation(obj.m_sBRect.x, obj.m_pM1I.m_nXSpeed);
			yLoc = obj.m_sBRect.y + yDir * distance;
		}
		else
		{
			xLoc = obj.m_sBRect.x + xDir * distance;
			yLoc = obj.m_sBRect.y + yDir * distance;
		}
	}

	public void CreatePlayerArrows()
	{
		// Arrows are created only when none exist. The index i is used as the frame set, so 0 is
		// up, 1 is down, 2 is left and 3 is right, the same order SetObjectPathRect uses.
		if (m_nNumPlayerArrows == 0)
		{
			int[][] dirs = new int[4][]
			{
				new int[2] { 0, -1 },
				new int[2] { 0, 1 },
				new int[2] { -1, 0 },
				new int[2] { 1, 0 }
			};
			// Reads the time once so every arrow blinks in phase.
			int time = m_pAuxTimer.Time();
			for (int i = 0; i < 4; i++)
			{
				if (PlayerDirIsValid(dirs[i][0], dirs[i][1]))
				{
					int xLoc;
					int yLoc;
					GetNextTileLoc(m_pPlayerObject, dirs[i][0], dirs[i][1], 32, out xLoc, out yLoc);
					// A standing player's up arrow sits one more tile higher.
					if (dirs[i][1] < 0 && m_pPlayerObject.PlayerIsStanding())
					{
						yLoc -= 32;
					}
					CreateAboveGroundSpecialObjectXY(ObjType.ARROW_OBJECT, i, xLoc, yLoc, 0, 0);
					m_pAboveGroundSpecialObjectList.LastObject().StartBlink(time, -1, 250, true);
					m_nNumPlayerArrows++;
				}
			}
		}
	}

	public void CreatePlayerGhostObject()
	{
		// Only one ghost exists at a time. It is read back as the last above-ground special
		// object, which is where CreateReplacementObject appends non-rocket types.
		if (m_pPlayerGhostObject == null)
		{
			CreateReplacementObject(m_pPlayerObject, ObjType.PLAYER_GHOST_OBJECT, 0, -80, true);
			m_pSoundMgr.PlaySound(27, 0, true, null, null);
			m_pPlayerGhostObject = m_pAboveGroundSpecialObjectList.LastObject();
		}
	}

	public void SetGraphicalObjects(AADrawText drawText, bool getNewBeatLevelMsgId = true, bool showPeekModeObject = false)
	{
		// Releases the previous overlay contents before new image and text data are set on the
		// same objects.
		m_cGreatJobGObject.ReleaseObject(false);
		m_cGreatJobBgGObject.ReleaseObject(false);
		m_cPeekModeGObject.ReleaseObject(false);
		m_comboGObject.ReleaseObject(false);
		m_freeMoveGObject.ReleaseObject(false);
		if (getNewBeatLevelMsgId || m_beatLevelMsgId < 0)
			m_beatLevelMsgId = 88 + m_pRandom.GetInt(5);
		m_cGreatJobBgGObject.SetImageData(116, 4, 3, SPECIAL_OBJECT_CM, "Graphical Object Layer", 0, 0, 0, null);
		m_cGreatJobGObject.SetTextData(AGR.get().m_pTxtMgr.Txt(m_beatLevelMsgId), 0, -1, drawText, Dfn.LIGHT_HORZ_BOARD_NORMAL_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_cPeekModeGObject.SetTextData(AGR.get().m_pTxtMgr.Txt(93), 0, -1, drawText, Dfn.PEEK_MODE_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_comboGObject.SetTextData(GetComboText(1234567890), 0, -1, AGR.get().m_pFonts.Get("SMALLER_2"), Dfn.COMBO_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_freeMoveGObject.SetTextData(GetFreeMoveText(1234567890), 0, -1, AGR.get().m_pFonts.Get("SMALLER_4"), Dfn.FREE_MOVE_TEXT_COLORS, 0, "Graphical Object Layer", 1, null, true, -1, -1);
		m_cGreatJobBgGObject.SetMargins(108, 108, 0, 0);
		m_cPeekModeGObject.SetBlink(m_pAuxTimer.Time(), -1, 250, false);
		m_comboGObject.SetPulse(true, m_pTimer.Time(), 0);
		m_freeMoveGObject.SetPulse(true, m_pTimer.Time(), 0);
		SetGraphicalObjectLocationsAndMotion(showPeekModeObject);
	}

	/// <summary>
	/// Lays out every overlay in the UI window, starts its motion, then moves each overlay whose
	/// show condition fails to another alignment. The free-move text sits 8 units plus the combo
	/// text's height below the top, so the two texts stack.
	/// </summary>
	public void SetGraphicalObjectLocationsAndMotion(bool showPeekModeObject)
	{
		m_cGreatJobGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 1, 0, 0);
		// The background is sized to the text's current rect, so the text must be laid out first.
		m_cGreatJobBgGObject.SetBRect(m_cGreatJobGObject.m_sBRect.dx, m_cGreatJobGObject.m_sBRect.dy, m_cGreatJobGObject.m_sBRect, 1, 1, 0, 0);
		m_cPeekModeGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 2, 0, 0);
		m_comboGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 0, 0, 8);
		m_freeMoveGObject.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 0, 0, 8 + m_comboGObject.m_sBRect.dy);
		m_cGreatJobGObject.SetMotion(0, 0, 272, m_pTimer.Time(), true, 18, 1000, m_cView.m_sUIWindowBRectSC, m_cGreatJobBgGObject.m_sBRect);
		m_cGreatJobBgGObject.SetMotion(0, 0, 272, m_pTimer.Time(), true, 18, 1000, m_cView.m_sUIWindowBRectSC, m_cGreatJobBgGObject.m_sBRect);
		// The peek banner runs on the auxiliary timer, with a travel distance opposite in sign to
		// the great-job banner.
		m_cPeekModeGObject.SetMotion(0, 0, -272, m_pAuxTimer.Time(), true, 18, 500, m_cView.m_sUIWindowBRectSC, null);
		m_comboGObject.SetMotion(0, 0, 1, m_pTimer.Time(), true, 18, 250, m_cView.m_sUIWindowBRectSC, null);
		m_freeMoveGObject.SetMotion(0, 0, 1, m_pTimer.Time(), true, 18, 250, m_cView.m_sUIWindowBRectSC, null);
		if (!m_bGotLastCoin)
		{
			m_cGreatJobGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
			m_cGreatJobBgGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
		}
		if (!showPeekModeObject)
		{
			m_cPeekModeGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 4, 0, 0);
		}
		if (m_combo < 1)
		{
			m_comboGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
		}
		if (m_freeMoves < 1)
		{
			m_freeMoveGObject.SetBRectLocation(m_cView.m_sUIWindowBRectSC, 1, 3, 0, 0);
		}
		UpdateGraphicalObjectTextAndMotion();
	}

	public void SetPeekModeObjectMotion(bool moveIn)
	{
		m_cPeekModeGObject.StopBlink();
		SetGraphicalObjectMotion(m_cPeekModeGObject, moveIn, m_pAuxTimer.Time());
	}

	public void SetGraphicalObjectMotion(JGraphicalObject obj, bool moveIn, int time)
	{
		// Reverses motion when moveIn disagrees with bit 8 of the motion flags. It then restarts
		// the motion if bit 2 is clear and the object is not at its end location.
		if (moveIn != ((obj.m_pSMI.m_nFlags & 8) != 0))
		{
			obj.ReverseMotion(time, -1, 0);
		}
		if ((obj.m_pSMI.m_nFlags & 2) == 0 && (obj.m_sBRect.x != obj.m_pSMI.m_nEndXLoc || obj.m_sBRect.y != obj.m_pSMI.m_nEndYLoc))
		{
			obj.ResetMotion(time);
		}
	}

	public void DeleteGraphicalObjectInternals()
	{
		m_cGreatJobGObject.DeleteInternals();
		m_cGreatJobBgGObject.DeleteInternals();
		m_cPeekModeGObject.DeleteInternals();
		m_comboGObject.DeleteInternals();
		m_freeMoveGObject.DeleteInternals();
	}

	/// <summary>
	/// Re-lays out the object only when its text changed. The start and end x are pinned to the new
	/// x, so only y moves.
	/// </summary>
	private void UpdateGraphicalObjectTextAndMotion(JGraphicalObject obj, bool moveIn, string newText, bool scale)
	{
		SetGraphicalObjectMotion(obj, moveIn, m_pTimer.Time());
		string oldText = (string)((TextInfo)obj.m_nData).m_pText;
		if (newText.CompareTo(oldText) != 0)
		{
			((TextInfo)obj.m_nData).m_pText = newText;
			obj.SetBRect(0, 0, m_cView.m_sUIWindowBRectSC, 1, 5, 0, 0);
			obj.m_pSMI.m_nStartXLoc = obj.m_sBRect.x;
			obj.m_pSMI.m_nEndXLoc = obj.m_sBRect.x;
		}
		if (scale)
		{
			// Scale grows with the combo and is capped at 1.2. For example, combo 1 gives 0.8,
			// combo 3 gives 0.96, and combo 6 or more gives 1.2.
			float magnitude = 0.8f + 0.08f * (float)(m_combo - 1);
			if (magnitude > 1.2f)
				magnitude = 1.2f;
			obj.TriggerScale(m_pTimer.Time(), magnitude, 250);
		}
	}

	private void UpdateGraphicalObjectTextAndMotion()
	{
		UpdateGraphicalObjectTextAndMotion(m_comboGObject, m_combo >= 1, GetComboText(m_combo), true);
		UpdateGraphicalObjectTextAndMotion(m_freeMoveGObject, m_freeMoves >= 1, GetFreeMoveText(m_freeMoves), false);
	}

	private void SetGhostObjectLocationAndMotion(JGraphicalObject floaty, int x, int y, int xDir, int yDir, int travelDistance, int motionDuration)
	{
		// Snaps instantly to half size, then grows over 250 ms to a combo-based size capped at
		// 1.5, which combo 8 reaches. From combo 6 onward the object also shakes.
		floaty.TriggerScale(m_pTimer.Time(), 0.5f, 0);
		floaty.SetFlags(JGraphicalObject.KEEP_IN_WINDOW_GOF);
		float magnitude = 0.8f + 0.1f * (float)(m_combo - 1);
		if (magnitude > 1.5f)
		{
			magnitude = 1.5f;
		}
		floaty.TriggerScale(m_pTimer.Time(), magnitude, 250);
		floaty.SetFadeOut(true, 0.5f, 1f);
		if (m_combo >= 6)
		{
			floaty.TriggerShake(m_pTimer.Time(), 333, 10f, -1f, false);
		}
		floaty.SetBRectLocation(x, y);
		floaty.SetMotion(0, xDir, yDir, m_pTimer.Time(), false, 18, motionDuration, floaty.m_sBRect, null);
		// Overrides the end point set by SetMotion so the object travels travelDistance from (x,
		// y), then restarts the motion from these values.
		floaty.m_pSMI.m_nEndXLoc = x + xDir * travelDistance;
		floaty.m_pSMI.m_nEndYLoc = y + yDir * travelDistance;
		floaty.ResetMotion(m_pTimer.Time());
	}

	private string GetComboText(int combo)
	{
		// For example, combo 3 gives the label text followed by " 3x". The free-move text gives
		// the label followed by " +2" for 2.
		return AGR.get().m_pTxtMgr.Txt(126) + " " + combo.ToString() + "x";
	}

	private string GetFreeMoveText(int freeMoves)
	{
		return AGR.get().m_pTxtMgr.Txt(138) + " +" + freeMoves.ToString();
	}

	/// <summary>
	/// Releases every active object and both pools, then creates 10 floaties and 10 sub-floaties,
	/// each with fresh motion info. Every created object is then released again with false and
	/// removed, so m_floaties ends empty.
	/// </summary>
	public void PreallocateFloatyPool()
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < m_floaties.Count; i++)
		{
			m_floaties[i].ReleaseObject(true);
		}
		m_floaties.Clear();
		for (int j = 0; j < m_floatyPool.Count; j++)
		{
			m_floatyPool[j].ReleaseObject(true);
		}
		for (int k = 0; k < m_subFloatyPool.Count; k++)
		{
			m_subFloatyPool[k].ReleaseObject(true);
		}
		m_floatyPool.Clear();
		m_subFloatyPool.Clear();
		int numFloaties = Math.Max(10 - num, 0);
		for (int l = 0; l < numFloaties; l++)
		{
			JGraphicalObject floaty = ReuseOrCreateFloaty(1234567890, Dfn.COIN_FLOATY_TEXT_COLORS);
			floaty.m_pSMI = new SimpleMotionInfo();
			m_floaties.Add(floaty);
		}
		int numSubFloaties = Math.Max(10 - num2, 0);
		for (int m = 0; m < numSubFloaties; m++)
		{
			JGraphicalObject subFloaty = ReuseOrCreateSubFloaty(1234567890, Dfn.COIN_FLOATY_TEXT_COLORS);
			subFloaty.m_pSMI = new SimpleMotionInfo();
			m_floaties.Add(subFloaty);
		}
		int n = num + num2;
		while (n < m_floaties.Count)
		{
			m_floaties[n].ReleaseObject(false);
			m_floaties.RemoveAt(n);
		}
	}

	private JGraphicalObject ReuseOrCreateFloaty(int points, AATextColors colors)
	{
		return JGraphicalObject.ReuseOrCreateTextObject(points.ToString(), 0, -1, AGR.get().m_pFonts.Get("FLOATY_POINTS"), colors, 0, "AG Object Layer", 18, m_floatyPool, true, -1, -1);
	}

	private JGraphicalObject ReuseOrCreateSubFloaty(int combo, AATextColors colors)
	{
		return JGraphicalObject.ReuseOrCreateTextObject(GetComboText(combo), 0, -1, AGR.get().m_pFonts.Get("SMALLER_4"), colors, 0, "AG Object Layer", 18, m_subFloatyPool, true, -1, -1);
	}

	/// <summary>
	/// Each call raises the combo and gives a free move on every 5th combo. Coins score
	/// GetCoinScore(combo) and other objects score points times combo; for example, 50 points at
	/// combo 3 adds 150. It records a new maximum combo, then launches the point text, plus a combo
	/// sub-text from combo 2 upward.
	/// </summary>
	private void CreateFloatyObject(JObject oldObject, int points, AATextColors colors, int travelDistance = 300, int motionDuration = 2000)
	{
		JGraphicalObject floaty = null;
		JGraphicalObject subFloaty = null;
		int xDir = 0;
		// yDir is 1 when the object's y is below BELOW_GROUND_TUNNEL_OBJECT_CM and -1 otherwise,
		// so the text travels down or up.
		int yDir = ((oldObject.m_sBRect.y < BELOW_GROUND_TUNNEL_OBJECT_CM) ? 1 : (-1));
		int windowCenterX = m_cView.m_sWindowBRectWC.RectGetCX();
		int windowCenterY = m_cView.m_sWindowBRectWC.RectGetCY();
		bool isCoin = oldObject.m_eObjectType == ObjType.STAGNANT_GOAL_OBJECT || oldObject.m_eObjectType == ObjType.MOVING_GOAL_OBJECT;
		m_combo++;
		if (m_combo % 5 == 0)
		{
			m_freeMoves++;
		}
		if (AGR.get().m_pGameData.IsNewMaxCombo(m_pScoreMgr.Group(), m_combo))
		{
			AGR.get().m_pGameData.ReplaceMaxCombo(m_pScoreMgr.Group(), m_combo);
		}
		if (isCoin)
		{
			points = GetCoinScore(m_combo);
		}
		else
		{
			points *= m_combo;
		}
		m_rollScore += points;
		m_pScoreMgr.AddToScore(points);
		floaty = ReuseOrCreateFloaty(points, colors);
		floaty.m_nDataParm1 = m_combo;
		floaty.m_nDataParm2 = windowCenterX;
		floaty.m_nDataParm3 = windowCenterY;
		int width = floaty.m_sBRect.dx;
		int height = floaty.m_sBRect.dy;
		if (m_combo >= 2)
		{
			subFloaty = ReuseOrCreateSubFloaty(m_combo, colors);
			subFloaty.m_nDataParm1 = m_combo;
			subFloaty.m_nDataParm2 = windowCenterX;
			subFloaty.m_nDataParm3 = windowCenterY;
			width = Math.Max(width, subFloaty.m_sBRect.dx);
			// The sub-text overlaps the point text by 16. For example, heights of 40 and 30 give a
			// combined height of 54.
			height += subFloaty.m_sBRect.dy + -16;
		}
		AARect drawRect = oldObject.GetDrawRect(null, -1);
		AARect floatyRect = new AARect(0, 0, width, height);
		AARect anchorRect = new AARect(0, 0, 1, 1);
		Vector3 v = new Vector3(drawRect.RectGetCX(), drawRect.RectGetCY());
		// The object's centre is in game-camera space, while the floaties live in UI-camera space,
		// so the anchor is converted first.
		v = UnityUtils.ConvertGameCamCanvasToUICamCanvas(v);
		anchorRect.RectSetLocation((int)v.x, (int)v.y);
		floatyRect.RectAlignRect1InRect2(anchorRect, 1, 1);
		floatyRect.RectEnsureRect1IsInRect2(m_cView.m_sUIWindowBRectSC);
		int zindex = 0;
		for (int i = 0; i < m_floaties.Count; i++)
		{
			// Age is the elapsed fraction of each live text's motion. A live text that has not
			// begun fading starts fading now and finishes 0.3 later, so older texts clear out
			// faster.
			float age = (float)(m_pTimer.Time() - m_floaties[i].m_pSMI.m_nLastXMoveTime) / (float)m_floaties[i].m_pSMI.m_duration;
			if (age < m_floaties[i].m_beginFadeAge)
			{
				m_floaties[i].m_beginFadeAge = age;
				m_floaties[i].m_endFadeAge = age + 0.3f;
			}
			if (m_floaties[i].m_dfControl.zindex > zindex)
			{
				zindex = m_floaties[i].m_dfControl.zindex;
			}
		}
		// Centres each text horizontally within the combined width and places it above the highest
		// live z-index.
		SetGhostObjectLocationAndMotion(floaty, floatyRect.x + (width - floaty.m_sBRect.dx) / 2, floatyRect.y, xDir, yDir, travelDistance, motionDuration);
		if (m_floaties.Count > 0 && floaty.m_dfControl.zindex <= zindex)
		{
			floaty.m_dfControl.zindex = zindex + 1;
		}
		m_floaties.Add(floaty);
		if (subFloaty != null)
		{
			SetGhostObjectLocationAndMotion(subFloaty, floatyRect.x + (width - subFloaty.m_sBRect.dx) / 2, floatyRect.y + floaty.m_sBRect.dy + -16, xDir, yDir, travelDistance, motionDuration);
			if (m_floaties.Count > 1 && subFloaty.m_dfControl.zindex <= zindex)
			{
				subFloaty.m_dfControl.zindex = zindex + 1;
			}
			m_floaties.Add(subFloaty);
		}
	}

	/// <summary>
	/// Four corner pieces fly out diagonally at ±164 speed on each axis. Edge-middle pieces are
	/// added only along a side more than twice as long as a piece.
	/// </summary>
	private void CreateExplodingObjects(JObject obj, int frameSetIndex)
	{
		AARect pieceRect = new AARect();
		int objectImageWidth = m_pGameImageMgr.GetObjectImageWidth(ObjType.EXPLODING_OBJECT);
		int objectImageHeight = m_pGameImageMgr.GetObjectImageHeight(ObjType.EXPLODING_OBJECT);
		pieceRect.RectSetDimensions(objectImageWidth, objectImageHeight);
		pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 0, 0);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, -41 * 4, -41 * 4);
		pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 2, 0);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, 41 * 4, -41 * 4);
		pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 0, 2);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, -41 * 4, 41 * 4);
		pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 2, 2);
		CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, 41 * 4, 41 * 4);
		if (obj.m_sBRect.dx > 2 * pieceRect.dx)
		{
			pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 1, 0);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, 0, -41 * 4);
			pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 1, 2);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, 0, 41 * 4);
		}
		if (obj.m_sBRect.dy > 2 * pieceRect.dy)
		{
			pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 0, 1);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, -41 * 4, 0);
			pieceRect.RectAlignRect1InRect2(obj.m_sBRect, 2, 1);
			CreateAboveGroundSpecialObjectXY(ObjType.EXPLODING_OBJECT, frameSetIndex, pieceRect.x, pieceRect.y, 41 * 4, 0);
		}
	}

	private void GetReplacementObjectLocation(AARect oldObjectBRect, ObjType newObjectType, int[] xAndYLoc, bool keepInBounds)
	{
		int objectImageWidth = m_pGameImageMgr.GetObjectImageWidth(newObjectType);
		int objectImageHeight = m_pGameImageMgr.GetObjectImageHeight(newObjectType);
		GetReplacementObjectLocation(oldObjectBRect, objectImageWidth, objectImageHeight, xAndYLoc, keepInBounds);
	}

	/// <summary>
	/// Centres a rect of the given size on the old object and, when asked, clamps it inside the
	/// world bounds.
	/// </summary>
	private void GetReplacementObjectLocation(AARect oldObjectBRect, int width, int height, int[] xAndYLoc, bool keepInBounds)
	{
		AARect newRect = new AARect(0, 0, width, height);
		newRect.RectAlignRect1InRect2(oldObjectBRect, 1, 1);
		if (keepInBounds)
		{
			newRect.RectEnsureRect1IsInRect2(m_cView.m_sWorldBRectWC);
		}
		xAndYLoc[0] = newRect.x;
		xAndYLoc[1] = newRect.y;
	}

	private void CreateReplacementObject(JObject oldObject, ObjType newObjectType, int xSpeed, int ySpeed, bool keepInBounds)
	{
		int[] xAndYLoc = new int[2];
		GetReplacementObjectLocation(oldObject.GetDrawRect(), newObjectType, xAndYLoc, keepInBounds);
		// Exploding rockets come from their own spare list; every other type is created directly.
		if (newObjectType == ObjType.EXPLODING_ROCKET_OBJECT)
		{
			ReuseOrCreateObject(false, m_pSpareExplodingRocketObjectList, m_pAboveGroundSpecialObjectList, newObjectType, 0, xAndYLoc[0], xAndYLoc[1], xSpeed, ySpeed);
		}
		else
		{
			CreateAboveGroundSpecialObjectXY(newObjectType, 0, xAndYLoc[0], xAndYLoc[1], xSpeed, ySpeed);
		}
	}

	private void CreateGhostObject(JObject oldObject, ObjType ghostType, int ySpeedMag)
	{
		// The ghost rises when the object is at y of 32 or more, and moves down otherwise.
		CreateReplacementObject(oldObject, ghostType, 0, (oldObject.m_sBRect.y >= 32) ? (-ySpeedMag) : ySpeedMag, true);
	}

	private void CreateProjectileObjectXY(ObjType objectType, int frameSetIndex, int x, int y, int xSpeed, int ySpeed, AARect pathRect = null)
	{
		if (pathRect != null)
		{
			// The path rect travels to the new projectile as parm1 through parm4.
			ReuseOrCreateObject(false, m_pSpareProjectileObjectList, m_pProjectileObjectList, objectType, frameSetIndex, x, y, xSpeed, ySpeed, null, 0, 0, 0, pathRect.x, pathRect.y, pathRect.dx, pathRect.dy);
		}
		else
		{
			ReuseOrCreateObject(false, m_pSpareProjectileObjectList, m_pProjectileObjectList, objectType, frameSetIndex, x, y, xSpeed, ySpeed);
		}
	}

	private int GetDistFromObject1ToObject2(AARect object1Rect, int object1XDir, int object1YDir, AARect object2Rect)
	{
		int[] diffs = new int[2];
		object1Rect.RectDistancesFromRect1ToRect2(object2Rect, diffs);
		// Returns the horizontal gap when the rects overlap vertically and object1 moves
		// horizontally toward object2, or already touches it. The vertical case works the same
		// way, and any other case returns -1. For example, diffs of {64, 0} with xDir 1 give 64
		// when DIR(64) is 1.
		if (object1XDir != 0 && diffs[1] == 0 && (diffs[0] == 0 || object1XDir == Dfn.DIR(diffs[0])))
		{
			return Math.Abs(diffs[0]);
		}
		if (object1YDir != 0 && diffs[0] == 0 && (diffs[1] == 0 || object1YDir == Dfn.DIR(diffs[1])))
		{
			return Math.Abs(diffs[1]);
		}
		return -1;
	}
}
