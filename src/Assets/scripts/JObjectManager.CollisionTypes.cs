/*
 * Resolves collisions between moving game objects. Object1HitObject2 decides whether object1
 * struck object2 and writes a collision code (0 T-bone, 1 head-on, 2 rear-end, 3 stationary) into
 * a one-element array. The per-pair handlers (player/block, ball/block, block/block, object/ball,
 * rocket/ball, bomb) branch on that code and on M2 flag 8 of each object. They respond by
 * reversing, stopping, re-aiming or giving objects first turns through SetObjectSpeed and
 * SetObjectFirstTurn. Those helpers cancel pending turns and remove objects from the hole/water
 * and tunnel lists, so their call order matters.
 */
using System;
using UnityEngine;

public partial class JObjectManager
{
    void HandleSwitchCollision(JObject switchObject, JObject collideObject)
    {
	// Nothing happens once switch flag 1 is set. Before the switch is turned on, the local-sound
	// flag is set when the collider has Motion3 info or is a monster, and cleared otherwise.
	if (!switchObject.IsSWFlagSet(1))
	{
	    if (collideObject.m_pM3I != null || IsMonsterObject(collideObject.m_eObjectType))
		switchObject.SetFlag(JObject.SOUND_EVENT_LOCAL_OF);
	    else
		switchObject.ClearFlag(JObject.SOUND_EVENT_LOCAL_OF);

	    HandleTurnSwitchOn(switchObject, collideObject);
	}
    }

    bool IsTBoneCollision(JObject object1, JObject object2)
    {
	// Counts as T-bone only when the x directions differ and the y directions also differ.
	// Object1HitObject2 tests this before head-on, so a pair that is opposite on both axes is
	// labelled T-bone.
	return ((Dfn.DIR((int)object1.m_pM1I.m_nXSpeed) != Dfn.DIR((int)object2.m_pM1I.m_nXSpeed)) && 
		(Dfn.DIR((int)object1.m_pM1I.m_nYSpeed) != Dfn.DIR((int)object2.m_pM1I.m_nYSpeed)));
    }

    // both objects are moving in opposite directions
    bool IsHeadOnCollision(JObject object1, JObject object2)
    {
	return ((Dfn.DIR((int)object1.m_pM1I.m_nXSpeed) == -Dfn.DIR((int)object2.m_pM1I.m_nXSpeed)) && 
		(Dfn.DIR((int)object1.m_pM1I.m_nYSpeed) == -Dfn.DIR((int)object2.m_pM1I.m_nYSpeed)));
    }

    // one object is chasing another in the same direction
    bool IsRearEndCollision(JObject object1, JObject object2)
    {
	// Object1HitObject2 does not call this. Its last branch assigns code 2 to every pair that is
	// not stationary, T-bone or head-on, including pairs where only one axis differs.
	return ((Dfn.DIR((int)object1.m_pM1I.m_nXSpeed) == Dfn.DIR((int)object2.m_pM1I.m_nXSpeed)) && 
		(Dfn.DIR((int)object1.m_pM1I.m_nYSpeed) == Dfn.DIR((int)object2.m_pM1I.m_nYSpeed)));
    }

    // returns collisionType 0(T-Bone), 1(Head on), 2(Rear-end) or 3(Stationary object)
    bool Object1HitObject2(JObject object1, JObject object2, bool tieGoesToObject1, int[] collisionType)
    {
	// Without overlap, or if object1 has no Motion1 info or is halted (speed factor 0), object1
	// did not hit anything. collisionType may be null, and it is left untouched here.
	if (!object1.m_sBRect.RectIntersect(object2.m_sBRect) ||
	    object1.m_pM1I == null || (object1.m_pM2I != null && object1.m_pM2I.m_nSpeedFactor == 0))
	    return false;
	else if (object2.m_pM1I == null || (object2.m_pM2I != null && object2.m_pM2I.m_nSpeedFactor == 0))
	{
	    if (collisionType != null)
		collisionType[0] = 3;
	    // Object2 is treated as stationary. Object1 hit it if object1's pre-move rect was clear of
	    // it, or if BackupToBeInsideRect reports true when the two already overlapped before this
	    // move.
	    return !object1.m_pM1I.m_sOldBRect.RectIntersect(object2.m_sBRect) || object1.BackupToBeInsideRect(object2, object2.m_sBRect);
	}
	else if (IsTBoneCollision(object1, object2))
	{
	    if (collisionType != null)
		collisionType[0] = 0;
	    // Object1 was clear before moving, so the hit goes to object1 if its new rect reaches
	    // object2's old position. Otherwise it goes to object1 only when tieGoesToObject1 is set;
	    // HandleRocketHitBall passes true, then false with the arguments swapped.
	    if (!object1.m_pM1I.m_sOldBRect.RectIntersect(object2.m_sBRect))
		return object1.m_sBRect.RectIntersect(object2.m_pM1I.m_sOldBRect) || tieGoesToObject1;

	    // In the rare case when the player is moving a movable block(which is also moving) toward the block
	    // and the player was originally behind the block's current location, we need to check
	    // if the block moved into the player. If it didn't, it's a block, aligned in one dimension,
	    // moving into another block with player in front of the moving block.
	    return (object1 == m_pPlayerObject && object2.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT &&
		    object1.ObjectIsInFront(object2) && !object2.IsM2FlagSet(8) &&
		    object2.m_pM1I.m_sOldBRect.RectIntersect(object1.m_sBRect));
	}
	else if (IsHeadOnCollision(object1, object2))
	{
	    if (collisionType != null)
		collisionType[0] = 1;
	    // A head-on pair is always reported as a hit for whichever object is tested first.
	    return true;
	}
	else
	{
	    if (collisionType != null)
		collisionType[0] = 2;
	    // Rear-end case: object1 is the hitter only if it moved into object2 from a position that
	    // did not overlap it.
	    return !object1.m_pM1I.m_sOldBRect.RectIntersect(object2.m_sBRect);
	}
    }
    
    void BackupObject1AndObject2(JObject object1, JObject object2, AARect object2Rect, bool backupToBeInsideRect)
    {
	if (backupToBeInsideRect)
	{
	    // Object1 is moved back first. Object2, which may be null, is only adjusted when object1's
	    // move alone did not settle the overlap.
	    object1.MoveBackwardToBeInsideRect(object2Rect);
	    if (object2 != null && !object1.m_sBRect.RectIsRect1InsideRect2(object2Rect))
		object2.MoveBackwardToBeInsideRect(object1.m_sBRect);
	}
	else
	{
	    object1.MoveBackwardToBeNextToRect(object2Rect);
	    if (object2 != null && object1.m_sBRect.RectIntersect(object2Rect))
		object2.MoveBackwardToBeNextToRect(object1.m_sBRect);
	}
    }

    void GetDirectionalHotSpotRect(AARect bRect, int xSpeed, int ySpeed, int inset, AARect hotSpotRect)
    {
	// When bRect and hotSpotRect are the same object, the copy is skipped and the rect is edited
	// in place.
	if (bRect != hotSpotRect)
	    hotSpotRect.RectSet(bRect);

	// The x axis wins when both speeds are non-zero. In either branch x+dx (or y+dy) is kept the
	// same for negative speed. Example: x=10, dx=40, xSpeed=-5, inset=8 gives x=18, dx=32, so x+dx
	// stays 50. For positive speed only dx shrinks.
	if (xSpeed != 0)
	{
	    if (xSpeed < 0)
		hotSpotRect.x += inset;
	    hotSpotRect.dx -= inset;
	}
	else
	{
	    if (ySpeed < 0)
		hotSpotRect.y += inset;
	    hotSpotRect.dy -= inset;
	}
    }

    void CancelObjectTurns(int turnCM)
    {
	CancelObjectTurns(m_pPlayerObject, turnCM);
	// Applies the mask-filtered cancel to the player first, then to every entry of the
	// above-ground moving list.
	for (int a=0; a<m_pAboveGroundMovingObjectList.Count; a++)
	    CancelObjectTurns(m_pAboveGroundMovingObjectList.ObjectAt(a), turnCM);
    }

    void CancelObjectTurns(JObject obj, int turnCM)
    {
	// Only objects whose current turn mask shares a bit with turnCM are affected.
	if ((obj.m_pM2I.m_nTurnCM & turnCM) != 0)
	{
	    // The flag is read before it is set below, so the re-set after CheckForNoBackupCollisions
	    // reflects the state the object had on entry.
	    bool stoppedByCollision = obj.IsM2FlagSet(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM);
	    
	    // The turn mask is tested before the turns are cleared. Sound 22 stops only for an object
	    // whose mask is exactly 2.
	    if (m_pSoundMgr.IsSoundPlaying(22) && obj.m_pM2I.m_nTurnCM == 2)
		m_pSoundMgr.StopSound(22, true, false);
	    CancelObjectTurns(obj);
	    obj.SetM2Flag(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM);
	    CheckForNoBackupCollisions(obj);

	    // If it stopped due to collision, we set the flag again to leave it where it is.
	    if (stoppedByCollision)
		obj.SetM2Flag(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM);
	}
    }

    void CancelMotion3ObjectTurns(JObject obj)
    {
	if (obj.m_pM3I != null && obj.m_pM2I.m_nSpeedFactor > 0 && obj.m_pM2I.m_nNumTurns > 0 && Math.Abs(obj.m_pM2I.m_pTurns[0].dir) == 2)
	    ReverseObjectSpeed(obj);
	else
	    CancelObjectTurns(obj);
    }

    void CancelObjectTurns(JObject obj)
    {
	obj.ClearTurns();
	// M2 flag 32 marks membership in the entered-hole-or-water list. Clearing the flag together
	// with the removal keeps the two in step.
	if (obj.IsM2FlagSet(32))
	{
	    m_pEnteredHoleOrWaterObjectList.RemoveAt(GetListIndex(m_pEnteredHoleOrWaterObjectList, obj));
	    obj.ClearM2Flag(32);
	}
	// 255 is the sentinel meaning the object is not in m_pInTunnelObjectList. Any other id means
	// an entry must be removed.
	if (obj.m_pM2I.m_nEnteredTunnelId != 255)
	{
	    m_pInTunnelObjectList.RemoveAt(GetListIndex(m_pInTunnelObjectList, obj));
	    obj.m_pM2I.m_nEnteredTunnelId = 255;
	}
    }

    void ReverseObjectSpeed(JObject obj)
    {
	// Both axes are negated, so a speed of (120, 0) becomes (-120, 0). The direction change on x
	// also resets the old rect inside SetObjectSpeed.
	SetObjectSpeed(obj, null, -1*obj.m_pM1I.m_nXSpeed, -1*obj.m_pM1I.m_nYSpeed);
    }

    void SetObjectSpeedMag(JObject obj)	// default speed mag
    {
	SetObjectSpeedMag(obj, 300);
    }

    void SetObjectSpeedMag(JObject obj, int speedMag)
    {
	// Keeps the current direction per axis and replaces the size. If Dfn.DIR yields -1 and 0 for
	// the current speeds, the default gives (-300, 0).
	SetObjectSpeed(obj, null, Dfn.DIR((int)obj.m_pM1I.m_nXSpeed)*speedMag, Dfn.DIR((int)obj.m_pM1I.m_nYSpeed)*speedMag);
    }

    void SetObjectSpeedDirMag(JObject obj, int xDir, int yDir)	// default speed mag
    {
	SetObjectSpeedDirMag(obj, xDir, yDir, 300);
    }

    void SetObjectSpeedDirMag(JObject obj, int xDir, int yDir, int speedMag)
    {
	SetObjectSpeed(obj, null, xDir*speedMag, yDir*speedMag);
    }

    void CheckClearStopMotionFlag(JObject obj)
    {
	if (obj.IsFlagSet(JObject.STOP_MOTION_OF))
	{
	    obj.ClearFlag(JObject.STOP_MOTION_OF);
	    // Only Motion3 objects drop the stored collide object here. Other objects keep m_pCI.
	    if (obj.m_pM3I != null)
		obj.m_pCI = null;
	}
    }

    void CheckClearStoppedAfterCollisionFlag(JObject obj)
    {
	if (obj.m_pM3I != null && obj.IsFlagSet(JObject.STOPPED_AFTER_COLLISION_OF) && obj.Moved())
	    obj.ClearFlag(JObject.STOPPED_AFTER_COLLISION_OF);
    }

    void SetStopMotionFlag(JObject obj, JObject collideObject)
    {
	obj.SetFlag(JObject.STOP_MOTION_OF);
	// A null collideObject leaves any previously stored m_pCI in place.
	if (collideObject != null)
	    obj.m_pCI = collideObject;
    }

    void CheckStopObjectMotion(JObject obj)
    {
	if (obj.IsFlagSet(JObject.STOP_MOTION_OF))
	{
	    // A Motion3 object is handed back to sync-tile handling with the object stored by
	    // SetStopMotionFlag. Any other object just has its speed factor set to 0.
	    if (obj.m_pM3I != null) // resume Motion3Info updates
		HandleObjectOnSyncTile(obj, (JObject)obj.m_pCI);
	    else
		obj.SetSpeedFactor(0);
	    obj.ClearFlag(JObject.STOP_MOTION_OF);
	    if (obj.m_pM3I != null)
		obj.m_pCI = null;
	}
    }

    void SetObjectSpeed(JObject obj, JObject matchObject)
    {
	SetObjectSpeed(obj, matchObject, 0, 0);
    }

    void SetObjectSpeed(JObject obj, JObject matchObject, int xSpeed, int ySpeed)
    {
	// It looks unnecessary to set m_sOldBRect for an object that some other object is setting its speed to,
	// but when the two objects have different speed direction, it requires a backup run, if this backup run happens
	// with a stationary player object, we would need the Player to face the right direction and be ready for the new speed
	if (matchObject != null)
	{
	    // When the direction on either axis changes, the old rect is moved to the current
	    // location. Any backup run then starts from where the object is now, not from where it was
	    // before the turn.
	    if (Dfn.DIR((int)obj.m_pM1I.m_nXSpeed) != Dfn.DIR((int)matchObject.m_pM1I.m_nXSpeed) ||
		Dfn.DIR((int)obj.m_pM1I.m_nYSpeed) != Dfn.DIR((int)matchObject.m_pM1I.m_nYSpeed))
		       obj.m_pM1I.m_sOldBRect.RectSetLocation(obj.m_sBRect.x, obj.m_sBRect.y);
	    obj.SetSpeed(matchObject);
	}
	else
	{
	    if (Dfn.DIR((int)obj.m_pM1I.m_nXSpeed) != Dfn.DIR(xSpeed) || Dfn.DIR((int)obj.m_pM1I.m_nYSpeed) != Dfn.DIR(ySpeed))
		obj.m_pM1I.m_sOldBRect.RectSetLocation(obj.m_sBRect.x, obj.m_sBRect.y);
	    obj.SetSpeed(xSpeed, ySpeed, true, true, true);
	}
	// Each speed change also clears stop-motion and collision-avoidance state and drops all
	// pending turns, so turns set earlier are lost. Callers that need a turn, such as
	// PushObjectBack, set it afterwards.
	CheckClearStopMotionFlag(obj);
	obj.ClearM2Flag(JObject.DO_COLLISION_AVOIDANCE_OF);
	CancelObjectTurns(obj);
	obj.SetM2Flag(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM);
	// stops moving sticky platform
	if (obj.IsM2FlagSet(8))
	{
	    // An object with M2 flag 8 is desynced from its platform unless it is being matched to a
	    // moving sticky platform. Both platform move times get the current timer value.
	    if (matchObject == null || matchObject.m_eObjectType != ObjType.MOVING_STICKY_PLATFORM_OBJECT)
	    {
		GetMSP(obj.m_pM2I.m_nOnPlatformId).SetLastMoveTimes(m_pTimer.Time(), m_pTimer.Time());
		DeSyncObjectWithMSP(obj);
	    }
	}
    }

    JObject GetBlockPlayerIsPushing()
    {
	JObject pushObject = null;
	// Returns the first movable block in list order that is moving (speed factor above 0), lacks
	// M2 flag 8 and is in front of the player. Returns null if none qualifies.
	for (int a=0; a<m_pAboveGroundMovingObjectList.Count; a++)
	{
	    JObject obj = m_pAboveGroundMovingObjectList.ObjectAt(a);
	    if (obj.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT && obj.m_pM2I.m_nSpeedFactor > 0 && 
		!obj.IsM2FlagSet(8) && m_pPlayerObject.ObjectIsInFront(obj))
	    {
		pushObject = obj;
		break;
	    }
	}
	return pushObject;
    }

    void SetLinkedObjectFirstTurn(JObject obj, int turnDir, int turnCM)
    {
	SetLinkedObjectFirstTurn(obj, turnDir, turnCM, true);
    }

    void SetLinkedObjectFirstTurn(JObject obj, int turnDir, int turnCM, bool turnAtFirstGridLoc)
    {
	switch (obj.m_eObjectType)
	{
	case ObjType.PLAYER_OBJECT:
	    JObject blockPlayerIsPushing = GetBlockPlayerIsPushing();
	    // The block is only touched while its turn mask has no bit in common with -787329.
	    if (blockPlayerIsPushing != null && (blockPlayerIsPushing.m_pM2I.m_nTurnCM & -787329) == 0)
	    {
		// Player lets go of the block
		if (!obj.m_sBRect.RectIntersect(blockPlayerIsPushing.m_sBRect))
		{
		    CancelObjectTurns(blockPlayerIsPushing);
		    // Player and block no longer overlap, so the block's turns are replaced with a turn-0
		    // push turn.
		    blockPlayerIsPushing.SetFirstTurn(0, PUSH_OBJECT_CM, turnAtFirstGridLoc);
		}
		// Player turns around with block in front of him
		else if (blockPlayerIsPushing.m_pM2I.m_nNumTurns == 0)
		    blockPlayerIsPushing.SetFirstTurn(-3, 0, turnAtFirstGridLoc);
	    }
	    break;
	case ObjType.MOVABLE_BLOCK_OBJECT:
	    // A turn-0 block turn whose mask has no bit of 524416 gives the player a push turn. This
	    // happens only if the player's mask has no bit of -787329 and the player lacks M2 flag 8.
	    if (turnDir == 0 && (turnCM & 524416) == 0 && 
		(m_pPlayerObject.m_pM2I.m_nTurnCM & -787329) == 0 &&
		!m_pPlayerObject.IsM2FlagSet(8))
	    {
		CancelObjectTurns(m_pPlayerObject);
		m_pPlayerObject.SetFirstTurn(0, PUSH_OBJECT_CM, turnAtFirstGridLoc);
	    }
	    break;
	default:
	    break;
	}
    }

    void SetObjectFirstTurn(JObject obj, int turnDir, int turnCM)
    {
	SetObjectFirstTurn(obj, turnDir, turnCM, true);
    }

    void SetObjectFirstTurn(JObject obj, int turnDir, int turnCM, bool turnAtFirstGridLoc)
    {
	// Existing turns, and any hole/water or tunnel list entries, are removed before the new first
	// turn is set.
	CancelObjectTurns(obj);
	obj.SetFirstTurn(turnDir, turnCM, turnAtFirstGridLoc);
	// A half-speed object (factor 50) is restored to 100 only for a turn of ±1. PushObjectBack
	// sets 50 and then a turn of ±2, so that object stays at 50.
	if (obj.m_pM2I.m_nSpeedFactor == 50 && Math.Abs(turnDir) == 1)
	    obj.SetSpeedFactor(100);
	SetLinkedObjectFirstTurn(obj, turnDir, turnCM);
    }

    void PushObjectBack(JObject obj)
    {
	ReverseObjectSpeed(obj);
	obj.SetSpeedFactor(50);
	// A moving sticky platform that is waiting to sync gets turn 2. Every other object gets turn
	// -2.
	if (obj.m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT && obj.IsM2FlagSet(JObject.WAITING_TO_SYNC_WITH_OBJECT_OF))
	    SetObjectFirstTurn(obj, 2, PUSH_OBJECT_CM);
	else
	    SetObjectFirstTurn(obj, -2, PUSH_OBJECT_CM);
    }

    void StopAndGridAlignHeadOnCollision(JObject object1, JObject object2)
    {
	// Only object1's grid alignment is checked. Objects with Motion3 info keep their speed factor
	// unless a switch stopped or rotated them.
	if (ObjectIsGridAligned(object1))
	{
	    if (object1.m_pM3I == null || object1.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
		object1.SetSpeedFactor(0);
	    if (object2.m_pM3I == null || object2.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
		object2.SetSpeedFactor(0);
	}
	else
	{
	    // The object with the farther distance to its next grid crossing is pushed back, and
	    // object1 wins a tie. Example: distances 10 (object1) and 4 (object2) push back object1.
	    JObject pushObject = object2.GetDistToNextGridCrossingLocation() <= object1.GetDistToNextGridCrossingLocation() ? object1 : object2;
	    PushObjectBack(pushObject);
	}
    }

    void HandleMovingObjectHitSpring(JObject movingObject, JObject spring)
    {
	StartCollisionAnimation(movingObject, spring);
	ReverseObjectSpeed(movingObject);
	m_pSoundMgr.PlaySound(19, 1, true, null, null);
    }

    void PlayCollisionSound(JObject collideObject)
    {
	// Hedge is tested before stopper, wall and doors, so a type matching several predicates takes
	// the first listed sound. A null collider and unmatched types share sound 1.
	if (collideObject == null)
	    m_pSoundMgr.PlaySound(1, 2, true, null, null);
	else if (IsHedgeObject(collideObject.m_eObjectType))
	    m_pSoundMgr.PlaySound(48, 1, true, null, null);
	else if (collideObject.m_eObjectType == ObjType.STOPPER_OBJECT)
	    m_pSoundMgr.PlaySound(49, 1, true, null, null);
	else if (IsWallObject(collideObject.m_eObjectType))
	    m_pSoundMgr.PlaySound(50, 1, true, null, null);
	else if (IsOneWayDoorObject(collideObject.m_eObjectType) || IsTwoWayDoorObject(collideObject.m_eObjectType))
	    m_pSoundMgr.PlaySound(51, 1, true, null, null);
	else
	    m_pSoundMgr.PlaySound(1, 2, true, null, null);
    }
    
    void HandlePlayerHitBlock(JObject block, int collisionType, int iteration)
    {
	// A player with M2 flag 8 simply stops, whatever the collision code.
	if (m_pPlayerObject.IsM2FlagSet(8))
	    m_pPlayerObject.SetSpeedFactor(0);
	else if (block.IsM2FlagSet(8))
	{
	    // For any code but T-bone the block takes the player's speed while the player is eased. On
	    // a T-bone the player stops with a collision sound.
	    if (collisionType != 0)
	    {
		m_pPlayerObject.SetEase(27, 125, 0, 0);
		SetObjectSpeed(block, m_pPlayerObject);
	    }
	    else
	    {
		m_pPlayerObject.SetSpeedFactor(0);
		PlayCollisionSound(block);
	    }
	}
	else
	{
	    // Player is in front of the block but the player is not allowed to push it.
	    if (collisionType == 1 || (collisionType == 0 && block.ObjectIsInFront(m_pPlayerObject)))
	    {
		if (block.m_pM2I.m_nNumTurns > 0 && block.m_pM2I.m_pTurns[0].dir == -2)
		    PushObjectBack(m_pPlayerObject);
		else
		    ReverseObjectSpeed(m_pPlayerObject);
	    }
	    else if (collisionType == 3)
	    {
		// Only the first iteration lets a stationary block start moving with the player and shows
		// tip 15. Later iterations stop the player instead. Code 2 in this branch does nothing.
		if (iteration == 1)
		{
		    m_pPlayerObject.SetEase(27, 125, 0, 0);
		    SetObjectSpeed(block, m_pPlayerObject);
		    ActivateTip(15);
		}
		else
		{
		    m_pPlayerObject.SetSpeedFactor(0);
		    PlayCollisionSound(block);
		}
	    }
	}
    }
    
    void HandleBallHitBlock(JObject ball, int ballIndex, JObject block, int collisionType, int[] rootMovingObjectIndex)
    {
	if (ball.IsM2FlagSet(8))
	{
	    // A ball with M2 flag 8 is re-aimed along the block's direction on head-on, and stopped on
	    // stationary or T-bone.
	    if (collisionType == 1)
		SetObjectSpeedDirMag(ball, Dfn.DIR((int)block.m_pM1I.m_nXSpeed), Dfn.DIR((int)block.m_pM1I.m_nYSpeed));
	    else if (collisionType == 3 || collisionType == 0)
		ball.SetSpeedFactor(0);
	}
	else if (block.IsM2FlagSet(8))
	{
	    if (collisionType == 1)
	    {
		// The block's speed is reset to magnitude 300 before PushObjectBack reverses it and sets
		// its factor to 50.
		SetObjectSpeedMag(block);
		PushObjectBack(block);
		block.m_pM2I.m_pTurns[0].dir = 0; // Cancel the first half turn, and just do a second half turn
	    }
	    else if (collisionType == 3 || collisionType == 0)
	    {
		// A bomb explodes only against block types for which ObjectExplodesBomb is true. Any other
		// ball simply stops.
		if (ball.m_eObjectType == ObjType.BOMB_OBJECT && ObjectExplodesBomb(block.m_eObjectType))
		    HandleBombHitObject(ball, ballIndex, block, rootMovingObjectIndex);
		else 
		    ball.SetSpeedFactor(0);
	    }
	    else if (collisionType == 2 && (ball.m_pM2I.m_nTurnCM & -787329) == 0)
		SetObjectFirstTurn(ball, 0, PUSH_OBJECT_CM);
	}
	else
	{
	    // On head-on a free block (no mask bit of -787329) gets a push turn, and the ball is
	    // reversed in any case. Rear-end is left alone.
	    if (collisionType == 1)
	    {
		if ((block.m_pM2I.m_nTurnCM & -787329) == 0)
		    SetObjectFirstTurn(block, 0, PUSH_OBJECT_CM);
		ReverseObjectSpeed(ball);
	    }
	    else if (collisionType == 2)
	    {}
	    else if (ball.m_eObjectType == ObjType.BOMB_OBJECT && ObjectExplodesBomb(block.m_eObjectType))
		HandleBombHitObject(ball, ballIndex, block, rootMovingObjectIndex);
	    else
		ball.SetSpeedFactor(0);
	}
    }
    
    void HandleBlockHitBlock(JObject block, JObject collideBlock, int collisionType)
    {
	// When both objects were on a block, bounce back the first one that hit
	if ((block.IsM2FlagSet(8) || collideBlock.IsM2FlagSet(8)) && collisionType == 1)
	{
	    // Block is chosen over collideBlock when both carry M2 flag 8.
	    JObject bounceObject = block.IsM2FlagSet(8) ? block : collideBlock;
	    SetObjectSpeedMag(bounceObject);
	    PushObjectBack(bounceObject);
	    bounceObject.m_pM2I.m_pTurns[0].dir = 0; // Cancel the first half turn, and just do a second half turn
	}
	else
	{
	    // In every non-bounce case only block's own speed factor or turns change. collideBlock is
	    // never modified here.
	    if (block.IsM2FlagSet(8))
	    {
		if (collisionType == 3 || collisionType == 0)
		    block.SetSpeedFactor(0);
	    }
	    else if (collideBlock.IsM2FlagSet(8))
	    {
		if (collisionType == 3 || collisionType == 0)
		    block.SetSpeedFactor(0);
		else if (collisionType == 2 && (block.m_pM2I.m_nTurnCM & -787329) == 0)
		    SetObjectFirstTurn(block, 0, PUSH_OBJECT_CM);
	    }
	    else if (collisionType != 2)
		block.SetSpeedFactor(0);
	}
    }
    
    void HandleObjectHitBall(JObject obj, JObject ball, int ballIndex, int collisionType, int[] rootMovingObjectIndex)
    {
	// The sound plays unless obj has M2 flag 8 and the collision is not head-on. A player hitting
	// a type other than ball or bomb plays nothing.
	if (!obj.IsM2FlagSet(8) || collisionType == 1)	// ball not switching position, same as turning around situation
	{
	    if (obj.m_eObjectType == ObjType.PLAYER_OBJECT)
	    {
		if (ball.m_eObjectType == ObjType.BALL_OBJECT)
		    m_pSoundMgr.PlaySound(21, 2, true, null, null);
		else if (ball.m_eObjectType == ObjType.BOMB_OBJECT)
		    m_pSoundMgr.PlaySound(36, 2, true, null, null);
	    }
	    else
	    {
		if (obj.m_eObjectType == ObjType.BOMB_OBJECT && ball.m_eObjectType == ObjType.BOMB_OBJECT)
		    m_pSoundMgr.PlaySound(36, 2, true, null, null);
		else
		    m_pSoundMgr.PlaySound(21, 2, true, null, null);
	    }
	}

	// object is pushing the ball with the player next to the ball
	if (obj.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT && collisionType == 1)
	    HandleBallHitBlock(ball, ballIndex, obj, collisionType, rootMovingObjectIndex);
	else if (obj.IsM2FlagSet(8))
	{
	    if (collisionType == 1)
		SetObjectSpeedDirMag(obj, Dfn.DIR((int)ball.m_pM1I.m_nXSpeed), Dfn.DIR((int)ball.m_pM1I.m_nYSpeed));
	    else if (collisionType == 3 || collisionType == 0) // not switching position, same as player has no motion, no backup at all situation
		obj.SetSpeedFactor(0);
	}
	else if (ball.IsM2FlagSet(8))
	{
	    if (collisionType == 1)
		SetObjectSpeedDirMag(ball, Dfn.DIR((int)obj.m_pM1I.m_nXSpeed), Dfn.DIR((int)obj.m_pM1I.m_nYSpeed));
	    else if (collisionType == 3)
	    {
		SetObjectSpeedDirMag(ball, Dfn.DIR((int)obj.m_pM1I.m_nXSpeed), Dfn.DIR((int)obj.m_pM1I.m_nYSpeed));
		obj.SetSpeedFactor(0);
	    }
	    else if (collisionType == 0)
	    {
		if ((ball.m_pM2I.m_nTurnCM & -1090519939) == 0) // not already turning (Pull)
		{
		    SetObjectSpeedMag(ball); // ball can be too slow right after previous interaction with another ball
		    // The turn direction is the sum of obj's per-axis directions. If those are 0 and -1,
		    // the ball turns -1.
		    SetObjectFirstTurn(ball, Dfn.DIR((int)obj.m_pM1I.m_nXSpeed)+Dfn.DIR((int)obj.m_pM1I.m_nYSpeed), DEFLECT_OBJECT_CM);
		}
		obj.SetSpeedFactor(0);
	    }
	    else if (collisionType == 2)
		SetObjectSpeedMag(ball);
	}
	else if (collisionType == 1)
	{
	    ReverseObjectSpeed(obj);
	    ReverseObjectSpeed(ball); 
	    // Relevant only for balls because player block exchange are handled by the sync/friendly/ie system, 
	    // and there must be a block at where the player is
	    // Balls can just stop on a turn tile, but there would never be a block since they too would be part of head on collision
	}
	else // collisionType==0(T-Bone) or collisionType==2(RearEnd) or collisionType==3(stationary object)
	{
	    // A stationary hit sends the ball along obj's direction and stops obj. The exception is a
	    // movable block hitting the player, which falls to the next branch and only stops the
	    // block.
	    if (collisionType == 3 && (obj.m_eObjectType != ObjType.MOVABLE_BLOCK_OBJECT || ball != m_pPlayerObject))
	    {    // Don't set speed to the player when hit by a ball because the player would collide with something else and 
		    // just bounce off and check for another ball and tell player to turn around again.
		if (ball != m_pPlayerObject || GetPlayerHealthState() != HEALTH_STATE.INVULNERABLE)
		    SetObjectSpeedDirMag(ball, Dfn.DIR((int)obj.m_pM1I.m_nXSpeed), Dfn.DIR((int)obj.m_pM1I.m_nYSpeed));
		obj.SetSpeedFactor(0);
		if (obj == m_pPlayerObject)
		{
		    if (ball.m_eObjectType == ObjType.BALL_OBJECT)
			ActivateTip(16);
		    else
			ActivateTip(17);
		}
	    }
	    else if (collisionType == 3 || collisionType == 0) // stop the spike so it doesn't come back
		obj.SetSpeedFactor(0);
	}		
    }

    void HandleRocketHitBall(JObject rocket, JObject ball)
    {
	int[] collisionType = new int[1];
	if (!Object1HitObject2(rocket, ball, true, collisionType))
	    Object1HitObject2(ball, rocket, false, collisionType);

	if (collisionType[0] == 1)
	    SetObjectSpeedDirMag(ball, Dfn.DIR((int)rocket.m_pM1I.m_nXSpeed), Dfn.DIR((int)rocket.m_pM1I.m_nYSpeed));
	else if (collisionType[0] == 3)
	{
	    SetObjectSpeedDirMag(ball, Dfn.DIR((int)rocket.m_pM1I.m_nXSpeed), Dfn.DIR((int)rocket.m_pM1I.m_nYSpeed));
	    ball.SetFlag(JObject.SOUND_EVENT_LOCAL_OF);
	}
	else if (collisionType[0] == 0 && (ball.m_pM2I.m_nTurnCM & -1090519939) == 0)
	{
	    if (ball.IsM2FlagSet(8))
		SetObjectSpeedMag(ball);
	    SetObjectFirstTurn(ball, Dfn.DIR((int)rocket.m_pM1I.m_nXSpeed)+Dfn.DIR((int)rocket.m_pM1I.m_nYSpeed), DEFLECT_OBJECT_CM);
	}
    }

    void HandleBombHitObject(JObject bomb, int bombIndex, JObject collideObject, int[] rootMovingObjectIndex)
    {
	// A negative bombIndex means the caller did not know the position, so it is looked up.
	if (bombIndex < 0)
	    bombIndex = GetListIndex(m_pAboveGroundMovingObjectList, bomb);
	Replace(m_pAboveGroundMovingObjectList, bomb, bombIndex);
	bomb = null;

	// The caller's loop index is shifted down when the replaced entry sits at or before it.
	// Example: bombIndex 2 and root index 5 give 4, so the caller keeps pointing at the same
	// object.
	if (rootMovingObjectIndex != null && bombIndex <= rootMovingObjectIndex[0])
	    rootMovingObjectIndex[0]--;

	if (collideObject != null)
	{
	    // Only collide objects in the above-ground stagnant obstacle mask that can explode are
	    // replaced, looked up by object (index -1).
	    if ((collideObject.m_nCollisionMask & ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM) != 0 && ObjectCanExplode(collideObject.m_eObjectType))
	    {
		Replace(m_pAboveGroundStagnantObjectList, collideObject, -1);
		collideObject = null;
	    }
	    else if (collideObject.m_eObjectType == ObjType.SPIKE_OBJECT)
	    {
		// A spike is replaced in the moving list as well, with the same root index adjustment as
		// the bomb.
		int collideObjectIndex = GetListIndex(m_pAboveGroundMovingObjectList, collideObject);
		Replace(m_pAboveGroundMovingObjectList, collideObject, collideObjectIndex);
		collideObject = null;
		if (rootMovingObjectIndex != null && collideObjectIndex <= rootMovingObjectIndex[0])
		    rootMovingObjectIndex[0]--;
	    }
	}
    }

    void PlayObjectFallsIntoMediumSound(JObject fallingObject, JObject mediumObject)
    {
	// Player and non-player falls use separate sounds. Media other than the large hole, water and
	// lava play nothing.
	if (fallingObject == m_pPlayerObject)
	{
	    if (mediumObject.m_eObjectType == ObjType.LARGE_HOLE_OBJECT)
		m_pSoundMgr.PlaySound(52, 1, true, null, null);
	    else if (mediumObject.m_eObjectType == ObjType.LARGE_WATER_OBJECT)
		m_pSoundMgr.PlaySound(53, 1, true, null, null);
	    else if (mediumObject.m_eObjectType == ObjType.LARGE_LAVA_OBJECT)
		m_pSoundMgr.PlaySound(54, 1, true, null, null);
	}
	else
	{
	    if (mediumObject.m_eObjectType == ObjType.LARGE_HOLE_OBJECT)
		m_pSoundMgr.PlaySound(55, 1, true, null, null);
	    else if (mediumObject.m_eObjectType == ObjType.LARGE_WATER_OBJECT)
		m_pSoundMgr.PlaySound(56, 1, true, null, null);
	    else if (mediumObject.m_eObjectType == ObjType.LARGE_LAVA_OBJECT)
		m_pSoundMgr.PlaySound(57, 1, true, null, null);
	}
    }

    void HandleMovingObjectFallsInWaterOrHole(JObject movingObject, JObject collideObject)
    {
	if (movingObject == m_pPlayerObject)
	{
	    // Water and lava set M2 flag 1, and large water also sets flag 2. A hole instead marks the
	    // player as in a hole and shrinks it to 0.25 scale over 375.
	    if (IsWaterOrLavaObject(collideObject.m_eObjectType))
	    {
		m_pPlayerObject.SetM2Flag(1);
		if (collideObject.m_eObjectType == ObjType.LARGE_WATER_OBJECT)
		    m_pPlayerObject.SetM2Flag(2);
	    }
	    else
	    {
		m_pPlayerObject.SetM2Flag(JObject.IS_IN_HOLE_OF);
		m_pPlayerObject.TriggerScale(0.25f, 375);
	    }
	    // The player then leaves the above-ground collision masks, loses its shadow and is drawn
	    // on the background special layer. It enters the plunged health state, score timing stops
	    // and the buttons are disabled from now with no end time.
	    m_pPlayerObject.m_nCollisionMask = BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;

	    m_pPlayerObject.m_shadowObject.SetActive(false);
	    m_pPlayerObject.SetGameObjectSortingInfo(false, "BG Special Normal Layer", 0);
	    m_pPlayerObject.SetHealthState(JObject.PLUNGED_STATE, JObject.PLUNGED_STATE, m_pTimer.Time(), -1);
	    m_pScoreMgr.SetUpdateTime(false);
	    SetButtonsDisabled(m_pTimer.Time(), -1);
	    if (IsWaterOrLavaObject(collideObject.m_eObjectType))
		ActivateTip(5);
	    else
		ActivateTip(6);
	}
	else
	{
	    if (IsWaterOrLavaObject(collideObject.m_eObjectType))
	    {
		movingObject.SetM2Flag(1);
		if (collideObject.m_eObjectType == ObjType.LARGE_WATER_OBJECT)
		    movingObject.SetM2Flag(2);
	    }
	    // A non-player object gets no hole flags. Both it and the medium are switched to the
	    // below-ground mask, so the medium stops catching other objects.
	    movingObject.m_nCollisionMask = BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
	    movingObject.m_shadowObject.SetActive(false);
	    movingObject.SetFrameSetAuto();
	    collideObject.m_nCollisionMask = BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
	    // The object is added to the below-ground special list before it is removed from the
	    // above-ground moving list. Callers iterating that list by index see later entries shift
	    // down by one.
	    m_pBelowGroundSpecialObjectList.Add(movingObject);
	    m_pAboveGroundMovingObjectList.RemoveAt(GetListIndex(m_pAboveGroundMovingObjectList, movingObject));
	    movingObject.SetGameObjectSortingInfo(false, "BG Special Normal Layer", 0);
	}
	
	PlayObjectFallsIntoMediumSound(movingObject, collideObject);	
    }
}
