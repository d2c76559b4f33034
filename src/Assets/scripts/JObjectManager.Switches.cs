/*
 * Resolves collisions for moving objects and runs switch logic that toggles linked gates, doors,
 * shooters, fans, wedges, moving objects and retracting spikes. Collide is the central query: it
 * tests a candidate rectangle against the world bounds and the object categories chosen by a
 * collision mask, and stores hits through SetCollision into arrays the caller supplies, up to a
 * limit. PlayerCollide, PlayerDirIsValid, CollisionAvoidance, IsMovingObjectInsideWedge and
 * HandleTurnSwitchOn build candidate rectangles or masks and query it. Switch presses flow from
 * HandleTurnSwitchOn and HandleTurnSwitchOff into TurnSwitchOn, TurnSwitchOff and
 * ToggleLinkedObjects, which picks a toggle routine by the switch's link-object value, plays that
 * routine's return value as a sound index and may show a tip. Switch state lives in SW flag 1 (on)
 * and SW flag 2 (remembered open state), and linked objects are matched by GroupId.
 */
using System;

using UnityEngine;

public partial class JObjectManager
{
	//-------------------------
	//	Collision functions
	//-------------------------
	private int Collide(JObject obj, AARect rect, AARect oldRect, int xDir, int yDir, JObject[] collideObjects, AARect[] collideRects, int startIndex, int maxNumCollisions, int collisionMask)
	{
		// Running count of hits stored by this call. After each category is added, the method
		// returns once the total equals maxNumCollisions, so categories later in this fixed order
		// are not examined when the limit is reached.
		int numCollisions = 0;
		int i;
		
		// An empty candidate rectangle reports no collisions at all, not even with the world
		// bounds.
		if (rect.RectIsEmpty())
			return 0;
		
		// A rectangle that is not fully inside the world bounds records one hit with a null object
		// and the world rectangle.
		if ((collisionMask & WORLD_RECT_CM) != 0 && !rect.RectIsRect1InsideRect2(m_cView.m_sWorldBRectWC))
			if ((numCollisions += SetCollision(xDir, yDir, null, m_cView.m_sWorldBRectWC, collideObjects, collideRects, startIndex + numCollisions)) == maxNumCollisions)
				return numCollisions;
		
		// Each category gets write offset startIndex + numCollisions and capacity maxNumCollisions
		// - numCollisions, so hits from different categories fill consecutive slots of
		// collideObjects and collideRects.
		if ((collisionMask & BELOW_GROUND_MOVING_OBJECT_CM) != 0)
			if ((numCollisions += CollideWithObjects(obj, rect, xDir, yDir, m_pBelowGroundMovingObjectList, 0,
													 collideObjects, collideRects, startIndex + numCollisions, maxNumCollisions - numCollisions, collisionMask)) == maxNumCollisions)
				return numCollisions;
		
		if ((collisionMask & PROJECTILE_OBJECT_CM) != 0)
			if ((numCollisions += CollideWithObjects(obj, rect, xDir, yDir, m_pProjectileObjectList, 0,
													 collideObjects, collideRects, startIndex + numCollisions, maxNumCollisions - numCollisions, collisionMask)) == maxNumCollisions)
				return numCollisions;
		
		// Stagnant objects are the only list that also receives oldRect, the rectangle before the
		// move.
		if ((collisionMask & STAGNANT_OBJECT_CM) != 0)
			if ((numCollisions += CollideWithStagnantObjects(obj, rect, oldRect, xDir, yDir,
															 collideObjects, collideRects, startIndex + numCollisions, maxNumCollisions - numCollisions, collisionMask, false)) == maxNumCollisions)
				return numCollisions;
		
		if ((collisionMask & MOVING_GOAL_OBJECT_CM) != 0)
			if ((numCollisions += CollideWithObjects(obj, rect, xDir, yDir, m_pMovingGoalObjectList, 0,
													 collideObjects, collideRects, startIndex + numCollisions, maxNumCollisions - numCollisions, collisionMask)) == maxNumCollisions)
				return numCollisions;
		
		if ((collisionMask & ABOVE_GROUND_MOVING_OBJECT_CM) != 0)
			if ((numCollisions += CollideWithObjects(obj, rect, xDir, yDir, m_pAboveGroundMovingObjectList, 0,
													 collideObjects, collideRects, startIndex + numCollisions, maxNumCollisions - numCollisions, collisionMask)) == maxNumCollisions)
				return numCollisions;
		
		if ((collisionMask & MONSTER_OBJECT_CM) != 0)
			if ((numCollisions += CollideWithObjects(obj, rect, xDir, yDir, m_pMonsterObjectList, 0,
													 collideObjects, collideRects, startIndex + numCollisions, maxNumCollisions - numCollisions, collisionMask)) == maxNumCollisions)
				return numCollisions;
		
		// The player is skipped when the moving object is the player itself, and it counts only
		// when the mask shares at least one bit with the player's own collision mask.
		if ((collisionMask & PLAYER_OBJECT_CM) != 0)
			if (obj != m_pPlayerObject && ((collisionMask & m_pPlayerObject.m_nCollisionMask) != 0) && rect.RectIntersect(m_pPlayerObject.m_sBRect))
				if ((numCollisions += SetCollision(xDir, yDir, m_pPlayerObject, m_pPlayerObject.m_sBRect, collideObjects, collideRects, startIndex + numCollisions)) == maxNumCollisions)
					return numCollisions;
		
		if ((collisionMask & FAN_PATH_RECT_CM) != 0)
			for (i = 0; i < m_pFanObjectList.Count; ++i)
			{
				JObject pFanObject = m_pFanObjectList.ObjectAt(i);
				FanInfo pFanInfo = (FanInfo)pFanObject.m_pCI;
				
				// Fans with STOPPED_OR_ROTATED_BY_SWITCH_OF set, the flag ToggleFansOffOn toggles,
				// are ignored. A hit here stores the fan object together with its path rectangle.
				if (!pFanObject.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF) && (rect.RectIntersect(pFanInfo.m_sPathRect)))
					if ((numCollisions += SetCollision(xDir, yDir, pFanObject, pFanInfo.m_sPathRect, collideObjects, collideRects, startIndex + numCollisions)) == maxNumCollisions)
						return numCollisions;
			}
		
		if ((collisionMask & AGAINST_FAN_WIND_CM) != 0)
			for (i = 0; i < m_pFanObjectList.Count; ++i)
			{
				JObject fanObject = m_pFanObjectList.ObjectAt(i);
				FanInfo fanInfo = (FanInfo)fanObject.m_pCI;
				
				// Fans with the BELOW_GROUND_TUNNEL_OBJECT_CM flag set (toggled by
				// ToggleFansSuckBlow) or the switch flag set are skipped. A hit needs the
				// rectangle to enter the path on this step, meaning oldRect is null or did not
				// already overlap it.
				if (!fanObject.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM) && !fanObject.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF) &&
					rect.RectIntersect(fanInfo.m_sPathRect)
					&& (oldRect == null || !oldRect.RectIntersect(fanInfo.m_sPathRect)))
				{
					int[] dir = new int[2];
					
					GetFanDir(fanObject, dir);
					
					// Only movement exactly opposite to the fan direction counts. Example:
					// GetFanDir gives (1, 0) and the object moves with xDir -1, yDir 0, so a hit
					// is stored with a null object and the path rectangle.
					if ((xDir == -dir[0]) && (yDir == -dir[1]))
					{
						if ((numCollisions += SetCollision(xDir, yDir, null, fanInfo.m_sPathRect, collideObjects, collideRects, startIndex + numCollisions)) == maxNumCollisions)
							return numCollisions;
						
						// Stops after the first opposing fan, so this category stores at most one
						// hit per call.
						break;
					}
				}
			}
		
		if ((collisionMask & JObjectManager.POWER_UP_OBJECT_CM) != 0)
			if ((numCollisions += CollideWithObjects(obj, rect, xDir, yDir, m_pPowerUpObjectList, 0,
													 collideObjects, collideRects, startIndex + numCollisions, maxNumCollisions - numCollisions, collisionMask)) == maxNumCollisions)
				return numCollisions;
		
		return numCollisions;
	}

	private int PlayerCollide(int xDir, int yDir, JObject[] collideObjects, int maxNumCollisions)
	{
		// When M2 flag 8 is set and the player turns onto an axis while off-grid on the other
		// axis, the move is tested in two stages: first one step along the old speed direction,
		// then one step in the new direction from the next grid crossing. Otherwise it is a single
		// step test.
		int	numCollisions = 0;
		// current is passed to Collide as the old rectangle and replacement as the candidate, so
		// entry-based checks such as the fan-wind test compare the two.
		AARect current = new AARect(m_pPlayerObject.m_sBRect);
		AARect replacement = new AARect(m_pPlayerObject.m_sBRect);
		int	playerOldSpeedXDir = Dfn.DIR((int)m_pPlayerObject.m_pM1I.m_nXSpeed);
		int	playerOldSpeedYDir = Dfn.DIR((int)m_pPlayerObject.m_pM1I.m_nYSpeed);

		if (m_pPlayerObject.IsM2FlagSet(8) && xDir != 0 && !LocIsGridAligned(replacement.y))
		{
			// Example: the player is moving vertically with y off-grid and asks for xDir 1. The
			// first stage moves y one step in the old vertical direction and keeps x unchanged.
			replacement.y = m_pPlayerObject.m_sBRect.y + playerOldSpeedYDir;

			if ((numCollisions += Collide(m_pPlayerObject, replacement, current, playerOldSpeedXDir, playerOldSpeedYDir, collideObjects, null, numCollisions, maxNumCollisions - numCollisions, m_pPlayerObject.m_pM2I.m_nBackupCM)) == maxNumCollisions)
				return numCollisions;

			// The second stage starts from the next grid crossing on y. current is moved there
			// too, so the sideways step is judged as starting from the crossing.
			replacement.y = m_pPlayerObject.GetNextGridCrossingLocation(m_pPlayerObject.m_sBRect.y, m_pPlayerObject.m_pM1I.m_nYSpeed);
			current.RectSet(replacement);
			replacement.x += xDir;

			// The write offset is numCollisions, so second-stage hits follow first-stage hits in
			// collideObjects. collideRects is null in every stage, so only objects are reported.
			return numCollisions + Collide(m_pPlayerObject, replacement, current, xDir, yDir, collideObjects, null, numCollisions, maxNumCollisions - numCollisions, m_pPlayerObject.m_pM2I.m_nBackupCM);
		}
		else if (m_pPlayerObject.IsM2FlagSet(8) && yDir != 0 && !LocIsGridAligned(replacement.x))
		{
			// Mirror of the first branch for a vertical turn while x is off-grid.
			replacement.x = m_pPlayerObject.m_sBRect.x + playerOldSpeedXDir;

			if ((numCollisions += Collide(m_pPlayerObject, replacement, current, playerOldSpeedXDir, playerOldSpeedYDir, collideObjects, null, numCollisions, maxNumCollisions - numCollisions, m_pPlayerObject.m_pM2I.m_nBackupCM)) == maxNumCollisions)
				return numCollisions;

			replacement.x = m_pPlayerObject.GetNextGridCrossingLocation(m_pPlayerObject.m_sBRect.x, m_pPlayerObject.m_pM1I.m_nXSpeed);
			current.RectSet(replacement);
			replacement.y += yDir;

			return numCollisions + Collide(m_pPlayerObject, replacement, current, xDir, yDir, collideObjects, null, numCollisions, maxNumCollisions - numCollisions, m_pPlayerObject.m_pM2I.m_nBackupCM);
		}
		else
		{
			// Plain case: one step in the requested direction from the current bounding rectangle,
			// using the player's backup collision mask.
			replacement.RectMove(xDir, yDir);
			return Collide(m_pPlayerObject, replacement, current, xDir, yDir, collideObjects, null, 0, maxNumCollisions - numCollisions, m_pPlayerObject.m_pM2I.m_nBackupCM);
		}
	}

	private bool ObjectIsGridAligned(JObject obj)
	{
		return ObjectIsGridAligned(obj, false);
	}

	/// <summary>
	/// When checkBothDirs is false, only the axis of motion is checked: x if XSpeed is non-zero,
	/// otherwise y, which includes a stationary object.
	/// </summary>
	private bool ObjectIsGridAligned(JObject obj, bool checkBothDirs)
	{
		if (checkBothDirs)
			return LocIsGridAligned(obj.m_sBRect.x) && LocIsGridAligned(obj.m_sBRect.y);
		
		if (obj.m_pM1I.m_nXSpeed != 0)
			return LocIsGridAligned(obj.m_sBRect.x);
		else
			return LocIsGridAligned(obj.m_sBRect.y);
	}

	private bool PlayerDirIsValid(int xDir, int yDir)
	{
		// Without M2 flag 8 and while the speed factor is positive, the only valid direction is
		// the one derived from the current x and y speeds.
		if (!m_pPlayerObject.IsM2FlagSet(8) && m_pPlayerObject.m_pM2I.m_nSpeedFactor > 0)
			return xDir == Dfn.DIR((int)m_pPlayerObject.m_pM1I.m_nXSpeed) && yDir == Dfn.DIR((int)m_pPlayerObject.m_pM1I.m_nYSpeed);

		// Probe a one-square rectangle placed at the next tile in the requested direction, keeping
		// at most one obstacle hit.
		JObject[] collideObjects = new JObject[1];
		AARect replacement = new AARect();
		AARect current = new AARect(0, 0, Dfn.SQUARE_SIZE, Dfn.SQUARE_SIZE);

		GetNextTileLoc(m_pPlayerObject, xDir, yDir, 0, out current.x, out current.y);

		if (CollideWithStagnantObjects(current, collideObjects, null, 0, 1, ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM, false) > 0)
		{
			// An above-ground tunnel can accept the direction outright, reject it outright, or
			// fall through to the final obstacle test, depending on the two
			// AboveGroundTunnelStopsObject results.
			if (collideObjects[0].m_eObjectType == ObjType.ABOVE_GROUND_TUNNEL_OBJECT)
			{
				if (!AboveGroundTunnelStopsObject(collideObjects[0], xDir, yDir, true))
					return true;

				if (AboveGroundTunnelStopsObject(collideObjects[0], xDir, yDir, false))
					return false;
			}
			else if (collideObjects[0].m_eObjectType == ObjType.WEDGE_OBJECT && WedgeStopsObject(collideObjects[0], xDir, yDir, false))
			{
				// A blocking wedge deflects the direction by swapping the x and y components, and
				// an odd frame set index negates both. Example: (1, 0) becomes (0, 1), or (0, -1)
				// on an odd frame.
				int tmp = xDir;
				
				xDir = yDir;
				yDir = tmp;
				
				if ((collideObjects[0].m_nFrameSetIndex % 2) == 1)
				{
					xDir *= -1;
					yDir *= -1;
				}
			}
		}
		// Final rule: one step from the probe tile in the possibly deflected direction must hit no
		// above-ground stagnant obstacle.
		replacement.RectSet(current);
		replacement.RectMove(xDir, yDir);

		return CollideWithStagnantObjects(m_pPlayerObject, replacement, current, xDir, yDir, null, null, 0, 1, ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM, false) == 0;
	}

	private bool AvoidCollision(JObject obj, JObject collideObject, int collisionType)
	{
		// False for any object without M3I. Otherwise true when there is no collide object; when
		// the collide object is stagnant and not an invisible sync tile; when it is above-ground
		// moving with zero speed factor and no M3I; or when it has M3I, collisionType is 1 and obj
		// is aligned on its axis of motion. m_pM2I is read only when the above-ground moving bit
		// is set.
		return obj.m_pM3I != null 
			&& (collideObject == null 
				|| !(((collideObject.m_nCollisionMask & STAGNANT_OBJECT_CM) == 0 
						|| collideObject.m_eObjectType == ObjType.INVISIBLE_SYNC_TILE_OBJECT) 
					&& ((collideObject.m_nCollisionMask & ABOVE_GROUND_MOVING_OBJECT_CM) == 0 
						|| collideObject.m_pM2I.m_nSpeedFactor != 0 
						|| collideObject.m_pM3I != null))
				|| (collideObject.m_pM3I != null
					&& collisionType == 1
					&& ObjectIsGridAligned(obj)));
	}

	private void CollisionAvoidance(JObject obj, int collisionMask)
	{
		// Tries the candidate directions from GetCADirs in order, at most four slots. The first
		// one whose one-step move collides with nothing under the mask becomes the new speed
		// direction. If none is free, the direction is left unchanged.
		AARect	replacement = new AARect(obj.m_sBRect);
		int[][] CADirs = new int[4][];
		int		numCADirs = 0;
		int		i;
		int		stopDuration = obj.m_pM3I != null ? obj.m_pM3I.m_nCollisionStopDuration : 0;

		for (i = 0; i < 4; ++i)
			CADirs[i] = new int[2];

		// Spikes leave the player out of the mask, so the player never blocks a spike's escape
		// direction.
		if (obj.m_eObjectType == ObjType.SPIKE_OBJECT)
			collisionMask &= ~JObjectManager.PLAYER_OBJECT_CM;
		
		numCADirs = obj.GetCADirs(CADirs);

		for (i = 0; i < numCADirs; ++i)
		{
			replacement.x = obj.m_sBRect.x + CADirs[i][0];
			replacement.y = obj.m_sBRect.y + CADirs[i][1];

			// Null arrays with a limit of 1 make this a yes-or-no test for any hit at all.
			if (Collide(obj, replacement, obj.m_sBRect, CADirs[i][0], CADirs[i][1], null, null, 0, 1, collisionMask) == 0)
			{
				obj.SetSpeedDir(CADirs[i][0], CADirs[i][1]);

				break;
			}
		}

		// A non-zero stop duration halts the object once. STOPPED_AFTER_COLLISION_OF keeps later
		// calls from restarting the stop while the flag stays set.
		if (stopDuration != 0 && !obj.IsFlagSet(JObject.STOPPED_AFTER_COLLISION_OF))
		{
			obj.SetSpeedFactor(0, stopDuration);
			obj.SetFlag(JObject.STOPPED_AFTER_COLLISION_OF);
		}
	}

	private void OpenObject(JObject obj)
	{
		OpenObject(obj, false);
	}

	private void OpenObject(JObject obj, bool animationOnly)
	{
		// A full open sets BELOW_GROUND_TUNNEL_OBJECT_CM as the open marker read by
		// OpenCloseObjects and ToggleRetractingSpikes, and swaps in the non-obstacle mask.
		// animationOnly changes only the visual state.
		if (!animationOnly) {
			obj.SetFlag(JObjectManager.BELOW_GROUND_TUNNEL_OBJECT_CM);
			obj.m_nCollisionMask = JObjectManager.ABOVE_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
		}
		
		obj.SetAFlag(2);

		// Gates keep their sorting layer. Other opened objects move to the background stagnant
		// layer.
		if (!IsGateObject(obj.m_eObjectType))
			obj.SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
	}

	private void CloseObject(JObject obj)
	{
		CloseObject(obj, false);
	}

	private void CloseObject(JObject obj, bool animationOnly)
	{
		// Reverse of OpenObject: clears the open marker, restores the obstacle mask and, for
		// non-gates, returns to the above-ground layer at order 4.
		if (!animationOnly) {
			obj.ClearFlag(JObjectManager.BELOW_GROUND_TUNNEL_OBJECT_CM);
			obj.m_nCollisionMask = JObjectManager.ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM;
		}
		obj.ClearAFlag(2);

		if (!IsGateObject(obj.m_eObjectType))
			obj.SetGameObjectSortingInfo(true, "AG Object Layer", 4);
	}

	/// <summary>
	/// Flips every object of the group: open ones close, closed ones open. Returns 8 if any object
	/// closed, else 7, and ToggleLinkedObjects plays that value as the sound index.
	/// ToggleLinkedObjects passes its open value as triggerScale, so the scale pulse runs only in
	/// that case.
	/// </summary>
	private int OpenCloseObjects(ObjectList list, int groupId, bool triggerScale)
	{
		int i;
		bool closed = false;
		
		for (i = 0; i < list.Count; ++i)
			if (list.ObjectAt(i).GroupId() == groupId)
			{
				if (list.ObjectAt(i).IsFlagSet(JObjectManager.BELOW_GROUND_TUNNEL_OBJECT_CM))
				{
					CloseObject(list.ObjectAt(i), false);
					closed = true;
				}
				else
				{
					OpenObject(list.ObjectAt(i), false);
				}
				
				if (triggerScale)
					list.ObjectAt(i).TriggerScale(1.25f, 375);
			}
		
		return closed ? 8 : 7;
	}

	private int ToggleRetractingSpikes(int groupId, bool triggerScale)
	{
		int i;
		bool closed = false;
		
		for (i = 0; i < m_pRetractingSpikesObjectList.Count; ++i)
			if (((RetractingSpikesInfo)m_pRetractingSpikesObjectList.ObjectAt(i).m_pCI).m_nInitialDelay < 0 && m_pRetractingSpikesObjectList.ObjectAt(i).GroupId() == groupId)
			{
				if (m_pRetractingSpikesObjectList.ObjectAt(i).IsFlagSet(JObjectManager.BELOW_GROUND_TUNNEL_OBJECT_CM))
				{
					CloseObject(m_pRetractingSpikesObjectList.ObjectAt(i), false);
					closed = true;
				}
				else
				{
					OpenObject(m_pRetractingSpikesObjectList.ObjectAt(i), false);
				}
				
				if (triggerScale)
					m_pRetractingSpikesObjectList.ObjectAt(i).TriggerScale(1.25f, 375);
			}
		
		return closed ? 9 : 10;
	}

	private int FlipRotateObjects(ObjectList list, int groupId, bool triggerScale)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			JObject obj = list.ObjectAt(i);

			if (obj.GroupId() == groupId)
			{
				int frameSetIndex;
				int rotateDir;
				
				// Frame sets come in even/odd pairs and flipping moves to the partner. Example: 3
				// becomes 2 with rotateDir 1, and 2 becomes 3 with rotateDir -1.
				if ((obj.m_nFrameSetIndex % 2) > 0)
				{
					frameSetIndex = obj.m_nFrameSetIndex - 1;
					rotateDir = 1;
				}
				else
				{
					frameSetIndex = obj.m_nFrameSetIndex + 1;
					rotateDir = -1;
				}
				
				// One-way doors turn 180 degrees and any other object turns 90, over 250 in the
				// time units TriggerRotate takes.
				if (IsOneWayDoorObject(obj.m_eObjectType))
					obj.TriggerRotate(obj.m_nFrameSetIndex, frameSetIndex, 2, rotateDir * 180, 250, true);
				else
					obj.TriggerRotate(obj.m_nFrameSetIndex, frameSetIndex, 2, rotateDir * 90, 250, true);
				
				obj.SetFlag(2);
				
				if (triggerScale)
					obj.TriggerScale(1.25f, 375);
			}
		}
		
		// The same value 11 is returned whatever the group contains.
		return 11;
	}

	private bool IsMovingObjectInsideWedge(JObject wedge)
	{
		JObject[] collideObject = new JObject[1];
		
		// True only when the first hit among above-ground moving objects and the player has a
		// positive speed factor.
		return (Collide(wedge, collideObject, null, 1, JObjectManager.ABOVE_GROUND_MOVING_OBJECT_CM | JObjectManager.PLAYER_OBJECT_CM) > 0) 
				&& collideObject[0].m_pM2I.m_nSpeedFactor > 0;
	}

	private void RotateWedge(JObject wedge, int frameSetIndex)
	{
		// A difference larger than one step, such as 3 to 0 giving -3, is replaced by the negated
		// Dfn.DIR of that difference, and TriggerRotate receives rotateCount * 90 degrees.
		int rotateCount = frameSetIndex - wedge.m_nFrameSetIndex;
		
		if (Math.Abs(rotateCount) > 1)
			rotateCount = -1 * Dfn.DIR(rotateCount);
		
		wedge.TriggerRotate(wedge.m_nFrameSetIndex, frameSetIndex, 1, rotateCount * 90, 250, true);
		wedge.SetFlag(2);

		// Flag 4 marks frame set indices 2 and 3.
		if (frameSetIndex >= 2)
			wedge.SetFlag(4);
		else
			wedge.ClearFlag(4);

		((WedgeInfo)wedge.m_pCI).m_nNextFrameSetIndex = 127;
	}
	
	private int RotateWedges(int groupId, int rotateDir, bool triggerScale)
	{
		for (int j = 0; j < m_pWedgeObjectList.Count; ++j)
		{
			JObject wedge = m_pWedgeObjectList.ObjectAt(j);
			WedgeInfo wedgeInfo = (WedgeInfo)wedge.m_pCI;
			// A pending target takes priority over the current frame, so repeated presses before
			// RotateWedge runs accumulate on the pending value.
			int frameSetIndex = wedgeInfo.m_nNextFrameSetIndex == 127 ? wedge.m_nFrameSetIndex : wedgeInfo.m_nNextFrameSetIndex;
			
			if (wedge.GroupId() == groupId)
			{
				// The switch flag alternates each press, so one press turns by rotateDir and the
				// next turns back by -rotateDir.
				if (wedge.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
				{
					frameSetIndex += rotateDir * -1;
					wedge.ClearFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
				}
				else
				{
					frameSetIndex += rotateDir;
					wedge.SetFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
				}
				
				// Wraps into 0..3. Example: 0 plus -1 gives 3, and (3 + 4) % 4 = 3. Only the
				// target is stored here, and RotateWedge applies it.
				frameSetIndex = (frameSetIndex + 4) % 4;
				wedgeInfo.m_nNextFrameSetIndex = (byte)frameSetIndex;
				
				if (triggerScale)
					wedge.TriggerScale(1.25f, 375);
			}
		}
		
		return 11;
	}

	private int FlipShooters(int groupId, bool triggerScale)
	{
		for (int i = 0; i < m_pShooterObjectList.Count; ++i)
		{
			JObject obj = m_pShooterObjectList.ObjectAt(i);

			if (obj.GroupId() == groupId)
			{
				// The stagnant object under the shooter's rectangle, if any, is rotated along with
				// it.
				JObject	stagnantObj = GetStagnantObjectAt(obj.m_sBRect, 0);
				int		frameSetIndex;
				int		rotateDir;
				
				// Same even/odd pairing as FlipRotateObjects, with a 180-degree turn.
				if ((obj.m_nFrameSetIndex % 2) > 0)
				{
					frameSetIndex = obj.m_nFrameSetIndex - 1;
					rotateDir = 1;
				}
				else
				{
					frameSetIndex = obj.m_nFrameSetIndex + 1;
					rotateDir = -1;
				}

				obj.TriggerRotate(obj.m_nFrameSetIndex, frameSetIndex, 2, rotateDir * 180, 250, true);
				obj.SetFlag(2);
				
				if (triggerScale)
					obj.TriggerScale(1.25f, 375);

				if (stagnantObj != null)
				{
					// The stagnant object's target is frameSetIndex % 4. Example: shooter frame 5
					// flips to 4, so the stagnant object goes to 0.
					stagnantObj.TriggerRotate(stagnantObj.m_nFrameSetIndex, frameSetIndex % 4, 1, rotateDir * 180, 250, true);
					stagnantObj.SetFlag(2);
					
					if (triggerScale)
						stagnantObj.TriggerScale(1.25f, 375);
				}
			}
		}
		
		return 11;
	}

	private int ToggleShootersOffOn(int groupId, bool triggerScale)
	{
		int 	i;
		bool	turnedOff = false;
		
		for (i = 0; i < m_pShooterObjectList.Count; ++i)
		{
			JObject obj = m_pShooterObjectList.ObjectAt(i);

			if (obj.GroupId() == groupId)
			{
				JObject stagnantObj = GetStagnantObjectAt(obj.m_sBRect, 0);

				// Clearing the flag lightens the shooter and setting it darkens it. Returns 17 if
				// any shooter had its flag cleared, else 18.
				if (obj.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
				{
					obj.ClearFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
					obj.TriggerDarkenOrLighten(false, 250);
					turnedOff = true;
				}
				else
				{
					obj.SetFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
					obj.TriggerDarkenOrLighten(true, 250);
				}
				
				obj.SetFlag(2);
				
				if (triggerScale)
					obj.TriggerScale(1.25f, 375);

				// The stagnant object under the shooter is only marked with flag 2 and scaled. Its
				// frame is not changed.
				if (stagnantObj != null)
				{
					stagnantObj.SetFlag(2);
					
					if (triggerScale)
						stagnantObj.TriggerScale(1.25f, 375);
				}
			}
		}
		
		return turnedOff ? 17 : 18;
	}

	private int ToggleMovingObjects(int groupId, bool triggerScale)
	{
		int i;
		bool	turnedOn = false;
		
		for (i = 0; i < m_pAboveGroundMovingObjectList.Count; ++i)
		{
			JObject obj = m_pAboveGroundMovingObjectList.ObjectAt(i);

			// Only objects with M3I respond. A set flag suspends motion and a cleared flag resumes
			// it. Returns 14 if any object resumed, else 13.
			if (obj.m_pM3I != null && obj.GroupId() == groupId)
			{
				if (obj.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
				{
					obj.ClearFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
					ResumeMotion3Object(obj);
					turnedOn = true;
				}
				else
				{
					obj.SetFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
					SuspendMotion3Object(obj, false, JObjectManager.SWITCH_OBJECT_CM);
				}

				if (triggerScale)
					obj.TriggerScale(1.25f, 375);
			}
		}
		
		return turnedOn ? 14 : 13;
	}

	private int ToggleFansOffOn(int groupId, bool triggerScale)
	{
		int i;
		bool	turnedOff = false;
		
		for (i = 0; i < m_pFanObjectList.Count; ++i)
		{
			JObject obj = m_pFanObjectList.ObjectAt(i);

			if (obj.GroupId() == groupId)
			{
				// Setting the flag switches the animation type to 4 and darkens the fan. Clearing
				// it restores type 0 and lightens it.
				if (obj.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
				{
					obj.ClearFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
					obj.m_pAI.m_eAnimType = 0;
					obj.TriggerDarkenOrLighten(false, 250);
					turnedOff = true;
				}
				else
				{
					obj.SetFlag(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF);
					obj.m_pAI.m_eAnimType = 4;
					obj.TriggerDarkenOrLighten(true, 250);
				}

				((FanInfo)obj.m_pCI).m_nFanLinesCreationDelayTime = 0;
				
				if (triggerScale)
					obj.TriggerScale(1.25f, 375);
			}
		}
		
		// Runs once after the loop, even when no fan matched the group.
		CancelObjectTurns(2);
		
		return turnedOff ? 14 : 13;
	}

	private int ToggleFansSuckBlow(int groupId, bool triggerScale)
	{
		int i;
		
		for (i = 0; i < m_pFanObjectList.Count; ++i)
		{
			JObject obj = m_pFanObjectList.ObjectAt(i);

			if (obj.GroupId() == groupId)
			{
				// Toggles BELOW_GROUND_TUNNEL_OBJECT_CM and animation flag 2 in opposite senses.
				// Collide's against-wind check skips fans with that flag set. Returns 15.
				if (obj.IsFlagSet(JObjectManager.BELOW_GROUND_TUNNEL_OBJECT_CM))
				{
					obj.ClearFlag(JObjectManager.BELOW_GROUND_TUNNEL_OBJECT_CM);
					obj.SetAFlag(2);
				}
				else
				{
					obj.SetFlag(JObjectManager.BELOW_GROUND_TUNNEL_OBJECT_CM);
					obj.ClearAFlag(2);
				}
				
				((FanInfo)obj.m_pCI).m_nFanLinesCreationDelayTime = 0;
				
				if (triggerScale)
					obj.TriggerScale(1.25f, 375);
			}
		}
		
		return 15;
	}

	private void TurnSwitchOn(JObject switchObject)
	{
		// Selects the odd member of the frame set pair, so 4 or 5 both become 5. SW flag 1 is the
		// on state read by AtLeastOneOtherLinkedSwitchIsOn.
		switchObject.SetFrameSet((switchObject.m_nFrameSetIndex / 2) * 2 + 1);
		switchObject.SetFlag(2);
		switchObject.SetSWFlag(1);
	}

	private void ToggleLinkedObjects(JObject switchObject, JObject collideObject)
	{
		int					groupId = switchObject.GroupId();
		SwitchInfo			switchInfo = (SwitchInfo)switchObject.m_pCI;
		// 78 stays as the sound index only for link values not handled below.
		int					soundFileIndex = 78;
		bool				open;
		
		// A press by a collider decides the open value: true if the collider has no M3I. It is
		// stored in SW flag 2 so a later call without a collider, from HandleTurnSwitchOff, reuses
		// it.
		if (collideObject != null)
		{
			if (collideObject.m_pM3I == null)
			{
				open = true;
				switchObject.SetSWFlag(2);
			}
			else
			{
				open = false;
				switchObject.ClearSWFlag(2);
			}
		}
		else
		{
			open = switchObject.IsSWFlagSet(2);
		}
		
		// Tips are shown only when the collider is the player or a movable block, chosen by group
		// and switch type. Cases 5 to 12 always pass group 0 rather than the switch's own group.
		switch (switchInfo.m_eLinkObject)
		{
			case 0 :
				soundFileIndex = OpenCloseObjects(m_pGateObjectList, groupId, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
				{
					if (groupId == 0)
					{
						if (switchInfo.m_eType == 2)
							ActivateTip(21);
						else
							ActivateTip(19);
					}
					else if (switchInfo.m_eType == 2)
					{
						ActivateTip(22);
					}
					else
					{
						ActivateTip(20);
					}
				}
				break;
			case 1:
				soundFileIndex = OpenCloseObjects(m_pOneWayDoorObjectList, groupId, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
				{
					if (groupId == 0)
					{
						ActivateTip(23);
					}
					else if (groupId == 1)
					{
						ActivateTip(24);
					}
					else if (groupId == 2)
					{
						ActivateTip(25);
					}
					else
					{
						ActivateTip(26);
					}
				}
				break;
			case 2:
				soundFileIndex = FlipRotateObjects(m_pOneWayDoorObjectList, groupId, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
				{
					if (groupId == 0)
					{
						if (switchInfo.m_eType == 2)
							ActivateTip(31);
						else
							ActivateTip(27);
					}
					else if (groupId == 1)
					{
						if (switchInfo.m_eType == 2)
							ActivateTip(32);
						else
							ActivateTip(28);
					}
					else if (groupId == 2)
					{
						if (switchInfo.m_eType == 2)
							ActivateTip(33);
						else
							ActivateTip(29);
					}
					else if (switchInfo.m_eType == 2)
					{
						ActivateTip(34);
					}
					else
					{
						ActivateTip(30);
					}
				}
				break;
			case 3:
				soundFileIndex = OpenCloseObjects(m_pTwoWayDoorObjectList, groupId, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
				{
					if (groupId == 0)
					{
						ActivateTip(35);
					}
					else if (groupId == 1)
					{
						ActivateTip(36);
					}
					else if (groupId == 2)
					{
						ActivateTip(37);
					}
					else
					{
						ActivateTip(38);
					}
				}
				break;
			case 4:
				soundFileIndex = FlipRotateObjects(m_pTwoWayDoorObjectList, groupId, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
				{
					if (groupId == 0)
					{
						ActivateTip(39);
					}
					else if (groupId == 1)
					{
						ActivateTip(40);
					}
					else if (groupId == 2)
					{
						ActivateTip(41);
					}
					else
					{
						ActivateTip(42);
					}
				}
				break;
			case 5 :
				soundFileIndex = ToggleShootersOffOn(0, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
					ActivateTip(44);
				break;
			case 6 :
				soundFileIndex = FlipShooters(0, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
					ActivateTip(43);
				break;
			case 8 :
				soundFileIndex = ToggleFansOffOn(0, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
				{
					if (switchInfo.m_eType == 2)
						ActivateTip(46);
					else
						ActivateTip(45);
				}
				break;
			case 9 :
				soundFileIndex = ToggleFansSuckBlow(0, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
					ActivateTip(47);
				break;
			case 10 :
				soundFileIndex = RotateWedges(0, -1, open);

				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
					ActivateTip(48);
				break;
			case 11 :
				soundFileIndex = RotateWedges(0, 1, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
					ActivateTip(48);
				break;
			case 7 :
				soundFileIndex = ToggleMovingObjects(0, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
				{
					if (switchInfo.m_eType == 2)
						ActivateTip(50);
					else
						ActivateTip(49);
				}
				break;
			case 12 :
				soundFileIndex = ToggleRetractingSpikes(0, open);
				
				if (collideObject == m_pPlayerObject || (collideObject != null && collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT))
					ActivateTip(51);
				break;
		}
		
		// The sound index is the toggle routine's return value, played at the switch's position
		// when SOUND_EVENT_LOCAL_OF is set and globally otherwise.
		if (switchObject.IsFlagSet(JObject.SOUND_EVENT_LOCAL_OF))
			SoundEventLocal(soundFileIndex, switchObject.m_sBRect, 2);
		else
			m_pSoundMgr.PlaySound(soundFileIndex, 1, true, null, null);
	}

	private void RestartTimedSwitch(JObject switchObject)
	{
		SwitchInfo switchInfo = (SwitchInfo)switchObject.m_pCI;
		int[] loc = new int[2];
		
		// Records the toggle start time and spawns a switch counter object near the switch that
		// carries the toggle duration.
		switchInfo.m_nToggleTime = m_pTimer.Time();

		GetReplacementObjectLocation(switchObject.m_sBRect, ObjType.SWITCH_COUNTER_OBJECT, loc, true);
		CreateBelowGroundSpecialObjectXY(ObjType.SWITCH_COUNTER_OBJECT, 0, loc[0], loc[1], 0, 0, switchInfo.m_nToggleDuration);
	}

	private bool SwitchesAreLinked(JObject switch1, SwitchInfo switch1Info, JObject switch2, SwitchInfo switch2Info)
	{
		// Either info may be null and is then read from the switch. Two switches are linked when
		// they are distinct objects with equal link object, type and group.
		if (switch1Info == null)
			switch1Info = (SwitchInfo)switch1.m_pCI;

		if (switch2Info == null)
			switch2Info = (SwitchInfo)switch2.m_pCI;
		
		return switch1 != switch2
			&& switch1Info.m_eLinkObject == switch2Info.m_eLinkObject
			&& switch1Info.m_eType == switch2Info.m_eType 
			&& switch1.GroupId() == switch2.GroupId();
	}

	private void HandleTurnSwitchOn(JObject switchObject, JObject collideObject)
	{
		SwitchInfo switchInfo = (SwitchInfo)switchObject.m_pCI;
		
		// Order: show the on state, toggle linked objects, then restart the timer for type 2
		// switches.
		TurnSwitchOn(switchObject);
		ToggleLinkedObjects(switchObject, collideObject);
		
		if (switchInfo.m_eType == 2)
			RestartTimedSwitch(switchObject);
		
		if (switchInfo.m_eType == 0 || switchInfo.m_eType == 1)
		{
				int	i;
				
				for (i = 0; i < m_pSwitchObjectList.Count; ++i)
				{
					JObject obj = m_pSwitchObjectList.ObjectAt(i);

					if (SwitchesAreLinked(switchObject, switchInfo, obj, null))
					{
						// Type 0 switches turn their linked partners on visually only, so the
						// linked objects are toggled once per press. For type 1, a partner turns
						// off only if no player, above-ground moving object or monster is on it.
						if (switchInfo.m_eType == 0)
						{
							TurnSwitchOn(obj);
						}
						else if (Collide(obj, null, null, 1, JObjectManager.ABOVE_GROUND_MOVING_OBJECT_CM | JObjectManager.PLAYER_OBJECT_CM | JObjectManager.MONSTER_OBJECT_CM) == 0)
						{
							TurnSwitchOff(obj);
						}
					}
				}
		}
	}

	private void TurnSwitchOff(JObject switchObject)
	{
		// Selects the even member of the frame set pair, for example 5 becomes 4.
		switchObject.SetFrameSet((switchObject.m_nFrameSetIndex / 2) * 2);
		switchObject.SetFlag(2);
		switchObject.ClearSWFlag(1);
	}

	private bool AtLeastOneOtherLinkedSwitchIsOn(JObject switchObject)
	{
		int i;
		
		for (i = 0; i < m_pSwitchObjectList.Count; ++i)
		{
			JObject obj = m_pSwitchObjectList.ObjectAt(i);
	
			// SwitchesAreLinked excludes the switch itself, so only other switches count.
			if (obj.IsSWFlagSet(1) && SwitchesAreLinked(switchObject, null, obj, null))
				return true;
		}
		
		return false;
	}

	private void HandleTurnSwitchOff(JObject switchObject)
	{
		bool atLeastOneOtherLinkedSwitchIsOn = AtLeastOneOtherLinkedSwitchIsOn(switchObject);
		bool isLimitedSwitch = ((SwitchInfo)switchObject.m_pCI).m_eType == 1;
		
		// A type 1 switch stays on while no other linked switch is on.
		if (isLimitedSwitch && !atLeastOneOtherLinkedSwitchIsOn)
			return;
		
		TurnSwitchOff(switchObject);
		
		// Linked objects are toggled back only when this was the last linked switch on. Example:
		// with two linked type 0 switches both on, turning one off leaves the objects unchanged.
		if (atLeastOneOtherLinkedSwitchIsOn)
			return;
		
		ToggleLinkedObjects(switchObject, null);
	}
}
