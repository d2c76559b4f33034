/*
 * Resolves what happens after objects move into each other. HandleMovingObjectCollision handles
 * one hit for a mover and, when recursing, re-collides any object whose rectangle changed, so
 * pushes chain outward with a rising iteration count. CheckForNoBackupCollisions builds a
 * collision mask and gathers up to ten overlapping objects with Collide. HandleNoBackupCollision
 * then filters them and dispatches each by type. HandleMSPCollision and SyncObjectWithMSP attach
 * an object to an MSP by copying its speed, speed factor and turn list, and the 0x00000008 M2 flag
 * marks that attachment.
 */
using System;





using UnityEngine;



public partial class JObjectManager

{

	/// <summary>
	/// Undoes an attachment: clears the 0x00000008 flag that SyncObjectWithMSP sets and turns off
	/// automatic frame-set selection.
	/// </summary>
	private void DeSyncObjectWithMSP(JObject obj)

	{

		obj.ClearM2Flag( 0x00000008 );

		obj.SetFrameSetAuto(false);

	}



	/// <summary>
	/// Attaches obj to msp and does nothing unless both are non-null. moveObject picks which one
	/// BackupObject1AndObject2 moves: true passes obj first with msp's rectangle, false passes msp
	/// first with obj's rectangle.
	/// </summary>
	private void SyncObjectWithMSP(JObject obj, JObject msp, bool moveObject)

	{

		if (obj != null && msp != null)

		{

			// Only the first sync of an object resumes the msp's motion and starts sticky
			// particles; repeat calls go straight to copying speed and turns.
			if (!obj.IsM2FlagSet( 0x00000008 ))

			{

				if (msp.IsM2FlagSet( 0x00000040 ))

				{

					this.ResumeMotion3Object(msp);

				}

				obj.SetM2Flag( 0x00000008 );

				if (obj.m_pM2I.m_nSpeedFactor > 0)

				{

					this.SetStickyParticleSystem(obj);

				}

			}

			if (obj == this.m_pPlayerObject)

			{

                this.SetLinkedObjectFirstTurn(obj, 0, 0x0040000000);

			}

			if (moveObject)

			{

				this.BackupObject1AndObject2(obj, msp, msp.m_sBRect, true);

			}

			else

			{

				this.BackupObject1AndObject2(msp, obj, obj.m_sBRect, true);

			}

			this.SetObjectSpeed(obj, msp);

			obj.SetSpeedFactor((int)msp.m_pM2I.m_nSpeedFactor, (int)msp.m_pM2I.m_nSpeedFactorDuration, 100, msp.m_pM2I.m_nSpeedFactorTime, false );

			// Turns are copied one by one up to msp's count, so obj's m_pTurns must hold at least
			// that many entries.
			obj.m_pM2I.m_nNumTurns = msp.m_pM2I.m_nNumTurns;

			for (int i = 0; i < obj.m_pM2I.m_nNumTurns; i++)

			{

				obj.m_pM2I.m_pTurns[i] = msp.m_pM2I.m_pTurns[i];

			}

		}

	}



	/// <summary>
	/// Only a fresh contact is handled: nothing happens when collideObject's platform id already
	/// equals this msp's id, or when their previous rectangles already overlapped.
	/// </summary>
	private void HandleMSPCollision(JObject mspObject, JObject collideObject)

	{

		if (collideObject.m_pM2I.m_nOnPlatformId != mspObject.Id() && !collideObject.m_pM1I.m_sOldBRect.RectIntersect(mspObject.m_pM1I.m_sOldBRect, 0, 0))

		{

			// Three cases are tried in order, each only if the earlier ones failed. Aligned means
			// a shared x or y. Next is the same next grid crossing. Last is reverse, when the
			// object's old rectangle misses the msp's current one.
			bool aligned = mspObject.m_sBRect.x == collideObject.m_sBRect.x || mspObject.m_sBRect.y == collideObject.m_sBRect.y;

			bool sameCrossing = !aligned && collideObject.NextGridCrossingLocSameAsObject(mspObject);

			bool reverseMSP = !aligned && !sameCrossing && !collideObject.m_pM1I.m_sOldBRect.RectIntersect(mspObject.m_sBRect, 0, 0);

			if (aligned || sameCrossing || reverseMSP)

			{

				// Backup is forced when either speed factor is zero or when both speed components
				// differ. For example, an object moving (3,0) against an msp moving (0,3) differs
				// on both axes.
				bool doBackup = mspObject.m_pM2I.m_nSpeedFactor == 0 || collideObject.m_pM2I.m_nSpeedFactor == 0 || (collideObject.m_pM1I.m_nXSpeed != mspObject.m_pM1I.m_nXSpeed && collideObject.m_pM1I.m_nYSpeed != mspObject.m_pM1I.m_nYSpeed);

				this.HandleObjectEnteredMSP(collideObject, mspObject, reverseMSP, doBackup);

				// Immediate sync happens only on an exact position match, and never for a
				// collapsed player.
				if (mspObject.m_sBRect.x == collideObject.m_sBRect.x && mspObject.m_sBRect.y == collideObject.m_sBRect.y && !this.ObjectIsCollapsedPlayer(collideObject))

				{

					this.SyncObjectWithMSP(collideObject, mspObject, false);

				}

			}

		}

	}



	/// <summary>
	/// At most one collision is resolved: the loop breaks after the first entry that passes the hit
	/// test, and a null entry skips the test. collisionType is a one-element array starting at 3 so
	/// that Object1HitObject2 can write the kind of hit back. When recursing, each object now
	/// overlapping a changed rectangle is handled as a mover against it at iteration+1.
	/// </summary>
	private void HandleMovingObjectCollision(JObject movingObject, JObject[] collideObjects, AARect[] collideRects, int numCollisions, int iteration, int[] rootMovingObjectIndex, bool recurse )

	{

		JObject[] hitObjects = new JObject[10];

		AARect[] hitRects = new AARect[10];

		int[] collisionType = new int[]{ 3 };

		for (int i = 0; i < numCollisions; i++)

		{

			int numHits = -1;

			if (collideObjects [i] != null) {

				// The third argument is true only for non-player movers where the mover has M3
				// info or the target lacks it.
				if (!this.Object1HitObject2(movingObject, collideObjects[i], movingObject != this.m_pPlayerObject && (movingObject.m_pM3I != null || collideObjects[i].m_pM3I == null), collisionType)) {

					continue;

				}

			}

            // Copies are taken before the hit handler runs so that any rectangle change can be
            // detected afterwards.
            AARect oldMovingRect = new AARect(movingObject.m_sBRect);

			AARect oldCollideRect = new AARect(collideRects[i]);

			int hitIteration = iteration;

			// On the first iteration, a target carrying the 0x00000004 flag bumps the iteration by
			// one. Without recursion, that same flag is set on a mover whose rectangle changed.
			if (iteration == 1 && collideObjects[i] != null && collideObjects[i].IsM2FlagSet( 0x00000004 ))

			{

				hitIteration ++;

			}

			if (recurse)

			{

				this.CheckClearStopMotionFlag(movingObject);

				movingObject.ClearM2Flag( 0x0000000080 );

				if (collideObjects[i] != null && collisionType[0] == 1)

				{

					this.CheckClearStopMotionFlag(collideObjects[i]);

					if (collideObjects[i].IsM2FlagSet( 0x0000000080 ) && collideObjects[i].Moved())

					{

						collideObjects[i].ClearM2Flag( 0x0000000080 );

					}

				}

			}

			this.HandleMovingObjectHitObject(movingObject, collideObjects[i], collideRects[i], collisionType[0], hitIteration, rootMovingObjectIndex);

			if (movingObject != null && !movingObject.m_sBRect.RectsAreEqual(oldMovingRect))

			{

				if (recurse)

				{

					// Only bits 0x0003400000 of the mover's backup mask are used when searching
					// for follow-on hits.
					numHits = this.Collide(movingObject, hitObjects, hitRects, 10, movingObject.m_pM2I.m_nBackupCM & 0x0003400000);

					if (numHits > 0)

					{

						AARect[] movingRects = new AARect[]{ movingObject.m_sBRect };

						JObject[] movingObjects = new JObject[]{ movingObject };

						for (int j = 0; j < numHits; j++)

						{

							this.HandleMovingObjectCollision(hitObjects[j], movingObjects, movingRects, 1, hitIteration + 1, rootMovingObjectIndex, true );

						}

					}

				}

				else

				{

					movingObject.SetM2Flag( 0x00000004 );

				}

			}

			// The same chaining is applied from the collided object when its rectangle entry
			// differs from the copy taken before the hit.
			if (recurse && collideObjects[i] != null && !collideRects[i].RectsAreEqual(oldCollideRect))

			{

				numHits = this.Collide(collideObjects[i], hitObjects, hitRects, 10, collideObjects[i].m_pM2I.m_nBackupCM & 0x0003400000);

				if (numHits > 0)

				{

					AARect[] collideRectList = new AARect[]{ collideRects[i] };

					JObject[] collideObjectList = new JObject[]{ collideObjects[i] };

					for (int j = 0; j < numHits; j++)

					{

						this.HandleMovingObjectCollision(hitObjects[j], collideObjectList, collideRectList, 1, hitIteration + 1, rootMovingObjectIndex, true );

					}

				}

			}

			break;

		}

	}



	/// <summary>
	/// Walks the collisions in order, skips entries excluded by sticky-platform overlap, fan paths
	/// or turn masks, and dispatches the rest by type. The loop ends early when the mover is null,
	/// has collision mask bit 0x10, or is the player after the last coin.
	/// </summary>
	private void HandleNoBackupCollision(JObject movingObject, int[] movingObjectIndex, JObject[] collideObjects, int numCollisions)

	{

		int numHoleHits = 0;

		int j;

		for (int i = 0; i < numCollisions; i++)

		{

			JObject collideObject = collideObjects[i];

			// An object with any 0x7f8 mask bits that overlaps a moving sticky platform in the
			// same list is skipped. If the mover's turn mask also has those bits, its turns are
			// cancelled. Sound 24 is stopped first when the mover's entered-tunnel id is not 255,
			// the value the tunnel case treats as none.
			if ((collideObject.m_nCollisionMask & 0x00000007f8) != 0)

			{

				for (j = 0; j < numCollisions; j++)

				{

					if (collideObjects[j].m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT && collideObject.m_sBRect.RectIntersect(collideObjects[j].m_sBRect, 0, 0))

					{

						if ((movingObject.m_pM2I.m_nTurnCM & 0x00000007f8) != 0)

						{

							if (this.m_pSoundMgr.IsSoundPlaying(24) && movingObject.m_pM2I.m_nEnteredTunnelId != 255)

							{

								this.m_pSoundMgr.StopSound(24, true, false);

							}

							this.CancelObjectTurns(movingObject);

						}

						break;

					}

				}

				// j below numCollisions means the inner search broke on a match.
				if (j < numCollisions)

				{

					continue;

				}

			}

			// Objects with 0x41000100 bits are ignored inside a fan's path rectangle when the
			// mover's no-backup mask has bit 0x2. A fan itself is ignored when the mover's turn
			// mask has bits outside 0x41000100.
			if ((collideObject.m_nCollisionMask & 0x41000100) != 0 && (movingObject.m_pM2I.m_nNoBackupCM & 0x00000002) != 0)

			{

				for (j = 0; j < numCollisions; j++)

				{

					if (collideObjects[j].m_eObjectType == ObjType.FAN_OBJECT && collideObject.m_sBRect.RectIntersect(((FanInfo)collideObjects[j].m_pCI).m_sPathRect, 0, 0))

					{

						break;

					}

				}

				if (j < numCollisions)

				{

					continue;

				}

			}

			else if (collideObject.m_eObjectType == ObjType.FAN_OBJECT && (movingObject.m_pM2I.m_nTurnCM & (~0x41000100)) != 0)

			{

				continue;

			}

			if (((movingObject.m_pM2I.m_nTurnCM & 0x0020000000) != 0 && (collideObject.m_nCollisionMask & 0x41000382) != 0) || ((movingObject.m_pM2I.m_nTurnCM & 0x0040000000) != 0 && (collideObject.m_nCollisionMask & 0x000c0380) != 0))

			{

				continue;

			}

			switch (collideObject.m_eObjectType)

			{

			case ObjType.WEDGE_OBJECT:

				// A wedge acts on an unattached mover, or on an attached one whose speed magnitude
				// sum is exactly 300.
				if (!movingObject.IsM2FlagSet( 0x00000008 ) || Util.GetMagnitudeSum(movingObject.m_pM1I.m_nXSpeed, movingObject.m_pM1I.m_nYSpeed) == 300)

				{

					if ((movingObject.m_pM2I.m_nTurnCM & 0x01040000) == 0)

					{

						this.HandleObjectHitWedge(movingObject, collideObject);

						this.m_pSoundMgr.PlaySound(23, 2, true, null, null);

						if (movingObject == this.m_pPlayerObject)

						{

							this.ActivateTip(JTipManager.WEDGE_TIP);

						}

					}

				}

				break;

			case ObjType.ABOVE_GROUND_TUNNEL_OBJECT:

			case ObjType.BELOW_GROUND_TUNNEL_OBJECT:

				if (movingObject.m_pM2I.m_nEnteredTunnelId == 255)

				{

					this.HandleObjectEnteredTunnel(movingObject, collideObject);

					this.m_pSoundMgr.PlaySound(24, 2, true, null, null);

					if (movingObject == this.m_pPlayerObject)

					{

						this.ActivateTip(JTipManager.TUNNEL_TIP);

					}

				}

				break;

			case ObjType.STICKY_PLATFORM_OBJECT:

				if ((movingObject.m_pM2I.m_nTurnCM & 0x0000000100) == 0)

				{

					this.SetObjectFirstTurn(movingObject, 0, 0x0000000100, false  );

					collideObject.TriggerShake(333, 10f, -1f, false);

					this.m_pSoundMgr.PlaySound(2, 2, true, null, null);

				}

				break;

			case ObjType.INVISIBLE_SYNC_TILE_OBJECT:

				this.HandleObjectEnteredSyncTile(collideObject);

				break;

			case ObjType.ALIGNER_OBJECT:

				if ((movingObject.m_pM2I.m_nTurnCM & 0x0000000200) == 0)

				{

					this.HandleObjectHitAligner(movingObject, collideObject);

					this.m_pSoundMgr.PlaySound(6, 2, true, null, null);

					if (movingObject == this.m_pPlayerObject)

					{

						this.ActivateTip(JTipManager.ALIGNER_TIP);

					}

				}

				break;

			case ObjType.LARGE_WATER_OBJECT:

			case ObjType.LARGE_LAVA_OBJECT:

			case ObjType.LARGE_HOLE_OBJECT:

				numHoleHits ++;

				// A player at rest and off grid ignores the first hole hit. numHoleHits counts
				// across the whole loop, so a second hole in the same pass is still handled.
				if (movingObject == this.m_pPlayerObject && this.m_pPlayerObject.m_pM2I.m_nSpeedFactor == 0 && !this.ObjectIsGridAligned(this.m_pPlayerObject, true  ) && numHoleHits < 2)

				{

					break;

				}

				this.HandleObjectEnteredHoleOrWaterOrLava(movingObject, collideObject);

				break;

			case ObjType.FAN_OBJECT:

				if (!this.m_bGotLastCoin && !collideObject.IsFlagSet( 0x0000000040 ))

				{

					if (movingObject != this.m_pPlayerObject || this.GetPlayerHealthState() == 2)

					{

						this.HandleObjectInFanPath(movingObject, collideObject);

						if (movingObject == this.m_pPlayerObject)

						{

							this.ActivateTip(JTipManager.FAN_TIP);

						}

					}

				}

				break;

			case ObjType.MOVING_STICKY_PLATFORM_OBJECT:

				if (movingObject != this.m_pPlayerObject || this.GetPlayerHealthState() != 1)

				{

					this.HandleMSPCollision(collideObject, movingObject);

				}

				break;

			case ObjType.STAGNANT_GOAL_OBJECT:

			case ObjType.MOVING_GOAL_OBJECT:

				if (movingObject != this.m_pPlayerObject || this.GetPlayerHealthState() == 2)

				{

					// Goals need the overlap test with the 12, 12 arguments to pass, not just the
					// broad collision.
					if (movingObject.m_sBRect.RectIntersect(collideObject.m_sBRect, 12, 12))

					{

						this.m_pScoreMgr.AddToNumCoins(1);

						// Collecting the last coin stops all motion, sets the mover's speed
						// direction to (0,1), disables buttons, stops time updates and starts the
						// great-job animations at the current time. m_bGotLastCoin then blocks fan
						// handling and ends this loop for the player.
						if (this.m_pScoreMgr.GetNumCoins() == this.m_pScoreMgr.GetNumTotalCoins())

						{

							this.m_bGotLastCoin = true;

							this.StopAllMovingObjects();

							this.CancelObjectTurns(movingObject);

							movingObject.SetSpeedDir(0, 1);

							this.SetButtonsDisabled(this.m_pTimer.Time(), -1);

							this.m_pScoreMgr.SetUpdateTime(false);

							this.m_cGreatJobGObject.ResetMotion(this.m_pTimer.Time());

							this.m_cGreatJobBgGObject.ResetMotion(this.m_pTimer.Time());

							this.m_nGreatJobGObjectMotionStartTime = this.m_pTimer.Time();

						}

						this.Replace((collideObject.m_eObjectType == ObjType.STAGNANT_GOAL_OBJECT) ? this.m_pAboveGroundStagnantObjectList : this.m_pMovingGoalObjectList, collideObject, -1);

						this.ActivateTip(JTipManager.GET_OTHERS_TIP);

					}

				}

				break;

			case ObjType.SWITCH_BLACK_OBJECT:

			case ObjType.SWITCH_BLUE_OBJECT:

			case ObjType.SWITCH_GRAY_OBJECT:

			case ObjType.SWITCH_GREEN_OBJECT:

			case ObjType.SWITCH_PURPLE_OBJECT:

			case ObjType.SWITCH_RED_OBJECT:

			case ObjType.SWITCH_YELLOW_OBJECT:

				this.HandleSwitchCollision(collideObject, movingObject);

				break;

			case ObjType.MONSTER_1_OBJECT:

			case ObjType.MONSTER_2_OBJECT:

				// A bomb hitting a monster is handled only when movingObjectIndex is given, since
				// its first element is read. Any other mover simply replaces the monster.
				if (movingObject.m_eObjectType != ObjType.BOMB_OBJECT || movingObjectIndex != null)

				{

					if (movingObject.m_eObjectType == ObjType.BOMB_OBJECT)

					{

						JObject canDetProtectObj = null;

						this.HandleBombHitObject(movingObject, movingObjectIndex[0], canDetProtectObj, movingObjectIndex);

					}

					this.Replace(this.m_pMonsterObjectList, collideObject, 0);

				}

				break;

			}

			if (movingObject == null || (movingObject.m_nCollisionMask & 0x0000000010) != 0 || (movingObject == this.m_pPlayerObject && this.m_bGotLastCoin))

			{

				break;

			}

		}

	}



	/// <summary>
	/// Passes no index array, so bomb-versus-monster hits are ignored.
	/// </summary>
	private void CheckForNoBackupCollisions(JObject movingObject)

	{

		this.CheckForNoBackupCollisions(movingObject, null);

	}



	/// <summary>
	/// Skipped when the mover's mask has no bits besides 0x10, since 4294967279 is every 32-bit bit
	/// except 0x10. An attached mover drops bits 0x7f8, because -2041 is ~0x7f8. An unattached
	/// mover on a platform (id not 255) carries M2 flag 0x10 during the check, and the flag is
	/// always cleared at the end.
	/// </summary>
	private void CheckForNoBackupCollisions(JObject movingObject, int[] movingObjectIndex)

	{

		if ((movingObject.m_nCollisionMask & 4294967279L) != 0)

		{

			int nNoBackupCM = movingObject.m_pM2I.m_nNoBackupCM;

			if (movingObject.IsM2FlagSet( 0x00000008 ))

			{

				nNoBackupCM &= -2041;

			}

			else if (movingObject.m_pM2I.m_nOnPlatformId != 255)

			{

				movingObject.SetM2Flag( 0x0000000010 );

			}

			JObject[] collideObjects = new JObject[10];

			int numCollisions = this.Collide(movingObject, collideObjects, null, 10, nNoBackupCM);

			this.HandleNoBackupCollision(movingObject, movingObjectIndex, collideObjects, numCollisions);

		}

		if (movingObject != null)

		{

			movingObject.ClearM2Flag( 0x0000000010 );

		}

	}



	/// <summary>
	/// Plays a sound tied to a location; priority defaults to 1.
	/// </summary>
	public void SoundEventLocal(int sound, AARect pLocation, int priority = 1)

	{

		this.m_pSoundMgr.PlaySound(sound, priority, true, null, pLocation);

	}



    /// <summary>
    /// Doors with a frame set index below 2 treat x motion as sideways; index 2 or more treats y
    /// motion as sideways.
    /// </summary>
    private bool ObjectIsHittingOneWayDoorSideways(JObject door, JObject obj)
    {
        return (door.m_nFrameSetIndex < 2 && obj.m_pM1I.m_nXSpeed != 0)
               || (door.m_nFrameSetIndex >= 2 && obj.m_pM1I.m_nYSpeed != 0);
    }

	/// <summary>
	/// Returns true when the object is stationary, hits sideways, or moves in a direction
	/// OneWayDoorStopsObject does not block. It returns false only for a moving object approaching
	/// from the blocked side.
	/// </summary>
	private bool OpenOneWayDoorForObject(JObject door, JObject obj)

	{

		if (obj.m_pM2I.m_nSpeedFactor == 0)

		{

			return true;

		}

		if (this.ObjectIsHittingOneWayDoorSideways(door, obj))

		{

			return true;

		}

		if (!this.OneWayDoorStopsObject(door, Dfn.DIR((int)obj.m_pM1I.m_nXSpeed), Dfn.DIR((int)obj.m_pM1I.m_nYSpeed)))

		{

			return true;

		}

		return false;

	}



	/// <summary>
	/// Same rule as the one-way door but without the sideways test.
	/// </summary>
	private bool OpenTwoWayDoorForObject(JObject door, JObject obj)

	{

		if (obj.m_pM2I.m_nSpeedFactor == 0)

		{

			return true;

		}

		if (!this.TwoWayDoorStopsObject(door, Dfn.DIR((int)obj.m_pM1I.m_nXSpeed), Dfn.DIR((int)obj.m_pM1I.m_nYSpeed)))

		{

			return true;

		}

		return false;

	}



	/// <summary>
	/// Runs only for doors without flag 0x80 and not rotating. Up to two colliders are gathered but
	/// only the first decides; with none, shouldOpen stays false and an open door closes. Open or
	/// close is called only when the state actually changes.
	/// </summary>
	private void CheckOpenCloseDoorAnimationOnly(JObject door)

	{

		if (!door.IsFlagSet( 0x0000000080 ) && door.m_rotateDuration == 0)

		{

			JObject[] collideObjects = new JObject[10];

			bool isOpen = door.IsAFlagSet( 0x00000002 );

			bool shouldOpen = false;

			int numCollisions = this.Collide(door, collideObjects, null, 2, 190840832);

			if (numCollisions > 0)

			{

				if (this.IsOneWayDoorObject(door.m_eObjectType))

				{

					shouldOpen = this.OpenOneWayDoorForObject(door, collideObjects[0]);

				}

				else

				{

					shouldOpen = this.OpenTwoWayDoorForObject(door, collideObjects[0]);

				}

			}

			if (!isOpen && shouldOpen)

			{

				this.OpenObject(door, true);

			}

			else if (isOpen && !shouldOpen)

			{

				this.CloseObject(door, true);

			}

		}

	}



	/// <summary>
	/// True only when a stagnant object exists at rect and it is a sticky platform.
	/// </summary>
	public bool IsStagnantStickyPlatformAt(AARect rect)

	{

		JObject stagnantObjectAt = this.GetStagnantObjectAt(rect, 0);

		return stagnantObjectAt != null && stagnantObjectAt.m_eObjectType == ObjType.STICKY_PLATFORM_OBJECT;

	}



	/// <summary>
	/// True only when nothing is scoring or moving: roll score is not positive, and the player is
	/// stopped or attached. The tunnel list must be empty. No above-ground mover without M3 info
	/// may be moving unattached, and no below-ground special object may have M2 flag 0x1.
	/// </summary>
	private bool TimeToResetComboMeter()

	{

		if (this.m_rollScore > 0)

		{

			return false;

		}

		if (this.m_pPlayerObject.m_pM2I.m_nSpeedFactor > 0 && !this.m_pPlayerObject.IsM2FlagSet( 0x00000008 ))

		{

			return false;

		}

		if (this.m_pInTunnelObjectList.Count > 0)

		{

			return false;

		}

		for (int i = 0; i < this.m_pAboveGroundMovingObjectList.Count; i++)

		{

			JObject obj = this.m_pAboveGroundMovingObjectList[i];

			if (obj.m_pM3I == null && obj.m_pM2I.m_nSpeedFactor > 0 && !obj.IsM2FlagSet( 0x00000008 ))

			{

				return false;

			}

		}

		for (int j = 0; j < this.m_pBelowGroundSpecialObjectList.Count; j++)

		{

			JObject obj = this.m_pBelowGroundSpecialObjectList[j];

			if (obj.IsM2FlagSet( 0x00000001 ))

			{

				return false;

			}

		}

		return true;

	}

}
