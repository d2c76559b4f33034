/*
 * Resolves what happens after a moving object runs into another object or a stagnant rect, and how
 * objects react to stagnant tiles such as fans, aligners, wedges, sync tiles, tunnels, holes and
 * moving sticky platforms (MSPs). HandleMovingObjectHitObject first backs the pair out of overlap.
 * On the first iteration, if a head-on backup leaves one rect unmoved, it only resyncs MSP riders
 * and returns. Otherwise it dispatches on the moving object's type to the specialised handlers and
 * may finally shake a stopped target. Small predicates decide from a tile's frame-set index and an
 * object's direction whether the tile blocks it. MSP riding is tracked through
 * m_pOnPlatformObjectList, the byte m_nOnPlatformId (255 meaning none) and the
 * WAITING_TO_SYNC_WITH_OBJECT_OF flag, with SuspendMotion3Object and ResumeMotion3Object paired
 * around objects boarding and leaving a platform.
 */
using UnityEngine;


#pragma warning disable 0219

using Debug = UnityEngine.Debug;

public partial class JObjectManager
{    
    // ...............................................................................
    // ...............................................................................
    private void HandleMovingObjectHitObject(JObject movingObject, JObject collideObject, AARect collideRect, int collisionType, int iteration, int[] rootMovingObjectIndex)
    {
        // Copies of both rects taken before any backup; the head-on MSP check below compares
        // against them to tell whether the backup left either rect where it was.
        AARect preCollisionMovingObjectRect = new AARect(movingObject.m_sBRect);
        AARect preCollisionCollideRect = new AARect(collideRect);
        
        // Only the first iteration carries a real index from rootMovingObjectIndex[0]; later
        // iterations pass -1 to HandleBallHitBlock and HandleBombHitObject.
        int nCollideRectIndex = (iteration == 1) ? rootMovingObjectIndex[0] : -1;
        
        // Player pressed against a parked movable block that is not stopped on a platform gets no
        // normal backup, so the block is not shoved.
        if ((int)movingObject.m_eObjectType == (int)ObjType.PLAYER_OBJECT &&
            collideObject != null &&
            collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT &&
            collisionType == PARKED_CT &&
            !collideObject.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
        {
            // On the first iteration nothing is done at all: no backup, no type handling and no
            // shake.
            if (iteration == 1)
            {
                return;
            }

            // Overlap is SQUARE_SIZE minus the magnitude sum of the x and y offsets between the
            // two rects, so rects a full square apart along one axis give zero overlap.
            int overlap = Dfn.SQUARE_SIZE - Util.GetMagnitudeSum(movingObject.m_sBRect.x - collideRect.x, movingObject.m_sBRect.y - collideRect.y);
            // Each axis argument is the negated sign of that axis's speed times the overlap, so a
            // player with positive x speed and zero y speed passes (-overlap, 0).
            movingObject.MoveBackward(-Dfn.DIR((int)movingObject.m_pM1I.m_nXSpeed) * overlap, -Dfn.DIR((int)movingObject.m_pM1I.m_nYSpeed) * overlap);

        }
        else
        {
            // All other collisions back the moving object up against collideRect, and the result
            // of that backup is handed on to BackupObject1AndObject2 for the pair.
            BackupObject1AndObject2(movingObject, collideObject, collideRect, movingObject.BackupToBeInsideRect(collideObject, collideRect));
        }


        // .......
        // MSP 
        // .......
        if (collisionType == HEAD_ON_CT && 
            (movingObject.m_sBRect.RectsAreEqual(preCollisionMovingObjectRect) || collideRect.RectsAreEqual(preCollisionCollideRect)) )
        {
            // A head-on hit where one rect did not move during the backup only resyncs riders on
            // the first iteration; the type-specific response below is skipped.
            if (iteration == 1)
            {
                // A rider stopped on a platform is resynced to that platform (looked up by
                // m_nOnPlatformId), while an MSP is resynced with whatever is stopped on it; the
                // last argument tells which side is the platform.
                if (movingObject.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
                {
                    SyncObjectWithMSP(movingObject, GetMSP(movingObject.m_pM2I.m_nOnPlatformId), false);
                }
                else if (movingObject.m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT)
                {
                    SyncObjectWithMSP(GetObjectStoppedOnMSP((int)movingObject.Id()), movingObject, true);
                }

                // The same resync is applied to the other object of the pair.
                if (collideObject.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
                {
                    SyncObjectWithMSP(collideObject, GetMSP(collideObject.m_pM2I.m_nOnPlatformId), false);
                }
                else if (collideObject.m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT)
                {
                    SyncObjectWithMSP(GetObjectStoppedOnMSP((int)collideObject.Id()), collideObject, true);
                }

                // Returning here also skips the shake at the end of the method.
                return;
            }
        }

        // .........................
        // HANDLE OBJECT TYPES
        // .........................
        switch (movingObject.m_eObjectType)
        {
            // Types not listed below get no response beyond the backup already done.
            default:
                break;

            // ..............................
            // SPRING/STOPPER OBJECT LOGIC
            // ..............................
            case ObjType.SINGLE_SPRING_OBJECT:
            case ObjType.STOPPER_OBJECT:

                // When AvoidCollision agrees, the mover is flagged for collision avoidance, and a
                // head-on partner is flagged as well.
                if (AvoidCollision(movingObject, collideObject, collisionType))
                {
                    movingObject.SetM2Flag(JObject.DO_COLLISION_AVOIDANCE_OF);
                    if (collisionType == HEAD_ON_CT)
                    {
                        collideObject.SetM2Flag(JObject.DO_COLLISION_AVOIDANCE_OF);
                    }
                }                                
                else if (collideObject != null && collideObject.m_eObjectType == ObjType.INVISIBLE_SYNC_TILE_OBJECT)
                {
                    // Reaching an invisible sync tile stops the object through the stop-motion
                    // flag instead of a plain speed change.
                    SetStopMotionFlag(movingObject, collideObject);
                }            
                else if (collisionType == HEAD_ON_CT)
                {
                    // Any other head-on hit stops the mover and aligns it to the grid; rear-end
                    // and parked hits fall through with no action.
                    StopAndGridAlignHeadOnCollision(movingObject, collideObject);
                }                          
                break;

            // ..........................
            // SPIKE OBJECT LOGIC
            // ..........................
            case ObjType.SPIKE_OBJECT:

                // Spikes share the spring and stopper avoidance and sync-tile rules but add player
                // and bomb cases.
                if (AvoidCollision(movingObject, collideObject, collisionType))
                {
                    movingObject.SetM2Flag(JObject.DO_COLLISION_AVOIDANCE_OF);
                    if (collisionType == HEAD_ON_CT)
                    {
                        collideObject.SetM2Flag(JObject.DO_COLLISION_AVOIDANCE_OF);
                    }
                }                
                else if (collideObject != null && collideObject.m_eObjectType == ObjType.INVISIBLE_SYNC_TILE_OBJECT)
                {
                    SetStopMotionFlag(movingObject, collideObject);
                }                                         
                else if (collideObject != null && collideObject.m_eObjectType == ObjType.PLAYER_OBJECT)
                {
                    // The player is damaged only while healthy, yet the spike stops and tip 9 is
                    // shown on every hit.
                    if (GetPlayerHealthState() == JObject.HEALTHY_STATE)
                    {
                        HandlePlayerCollision(movingObject, false, true, false, true, true);
                    }
                    movingObject.SetSpeedFactor(0);
                    ActivateTip(9);
                }
                else if (collisionType == HEAD_ON_CT)
                {
                    // A head-on spike explodes a bomb when ObjectExplodesBomb accepts the spike's
                    // type; -1 is passed because the bomb is the object hit, not the root mover.
                    if (collideObject.m_eObjectType == ObjType.BOMB_OBJECT && ObjectExplodesBomb(movingObject.m_eObjectType))
                    {
                        HandleBombHitObject(collideObject, -1, movingObject, rootMovingObjectIndex);                        
                    }
                    else
                    {
                        StopAndGridAlignHeadOnCollision(movingObject, collideObject);
                    }                    
                }
                break;

            // ..........................
            // MOVING GOAL OBJECT LOGIC
            // ..........................
            case ObjType.MOVING_GOAL_OBJECT:
                // A moving goal ignores what it hit and runs collision avoidance with its backup
                // collision mask.
                CollisionAvoidance(movingObject, movingObject.m_pM2I.m_nBackupCM);
                break;

            // .................................
            // MVOING STICKY PLATFORM OBJECT
            // .................................
            case ObjType.MOVING_STICKY_PLATFORM_OBJECT:

                // MSPs apply the same avoidance, sync-tile and head-on rules as springs.
                if (AvoidCollision(movingObject, collideObject, collisionType))
                {
                    movingObject.SetM2Flag(JObject.DO_COLLISION_AVOIDANCE_OF);
                    if (collisionType == HEAD_ON_CT)
                    {
                        collideObject.SetM2Flag(JObject.DO_COLLISION_AVOIDANCE_OF);
                    }
                }                
                else if (collideObject != null && collideObject.m_eObjectType == ObjType.INVISIBLE_SYNC_TILE_OBJECT)
                {
                    SetStopMotionFlag(movingObject, collideObject);
                }                                         
                else if (collisionType == HEAD_ON_CT)
                {
                    StopAndGridAlignHeadOnCollision(movingObject, collideObject);
                }
                 
                // After any response the MSP pulls its stopped rider along; GetObjectStoppedOnMSP
                // returns null when nothing is stopped on it.
                SyncObjectWithMSP(GetObjectStoppedOnMSP((int)movingObject.Id()), movingObject, true);               
                // On a head-on hit the other object's stopped rider is resynced too, looked up
                // with the other object's id.
                if (collisionType == HEAD_ON_CT)
                {
                    SyncObjectWithMSP(GetObjectStoppedOnMSP((int)collideObject.Id()), collideObject, true);
                }
                break;

                
            // ..............................
            // PLAYER OBJECT LOGIC
            // ..............................
            case ObjType.PLAYER_OBJECT:                
                // A null collideObject means a stagnant rect such as a wall, so the player simply
                // stops.
                if (collideObject == null)
                {
                    movingObject.SetSpeedFactor(0);
                }
                else if (collideObject.m_eObjectType == ObjType.SPIKE_OBJECT)
                {
                    if (GetPlayerHealthState() == JObject.HEALTHY_STATE)
                    {
                        // Same spike rule as in the spike case, seen from the player's side; only
                        // the last argument differs.
                        HandlePlayerCollision(collideObject, false, true, false, true, false);
                    }
                    collideObject.SetSpeedFactor(0);
                    ActivateTip(9);
                }
                else if (collideObject.m_pM3I != null && collisionType == HEAD_ON_CT)
                {
                    // Against a motion-3 object head-on, the other object is the one stopped and
                    // grid-aligned, and the sound is chosen from it.
                    StopAndGridAlignHeadOnCollision(collideObject, movingObject);
                    PlayCollisionSound(collideObject);
                }
                else if (collideObject.m_eObjectType == ObjType.SINGLE_SPRING_OBJECT &&
                         SpringReversesObjectSpeed(collideObject, movingObject))
                {
                    // A spring only acts when its orientation matches the axis the player moves
                    // on; otherwise the player falls to the later branches.
                    HandleMovingObjectHitSpring(movingObject, collideObject);
                    ActivateTip(7);
                }
                else if (collideObject.m_eObjectType == ObjType.BALL_OBJECT ||
                         collideObject.m_eObjectType == ObjType.BOMB_OBJECT ||
                         collideObject.m_eObjectType == ObjType.PLAYER_OBJECT)
                {
                    // Player-on-player hits are routed through the ball handler.
                    HandleObjectHitBall(movingObject, collideObject, -1, collisionType, rootMovingObjectIndex);
                }
                else if (collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT)
                {
                    // The block is passed as the object and the player is implied; iteration lets
                    // HandlePlayerHitBlock treat first and later passes differently.
                    HandlePlayerHitBlock(collideObject, collisionType, iteration);
                }                
                else if (collisionType != REAR_END_CT ||
                         (collideObject.m_pM3I != null && ObjectIsGridAligned(movingObject)))
                {
                    movingObject.SetSpeedFactor(0);
                    PlayCollisionSound(collideObject);
                    if (collideObject.m_eObjectType == ObjType.STOPPER_OBJECT)
                    {
                        // Tip 8 is shown only for stoppers.
                        ActivateTip(8);
                    }
                }
                break;

            // .................................
            // MVOABLE BLOCK OBJECT LOGIC
            // .................................
            case ObjType.MOVABLE_BLOCK_OBJECT:
                
                // A stagnant rect stops a moving block through the stop-motion flag.
                if (collideObject == null)
                {
                    SetStopMotionFlag(movingObject, null);               
                }
                else if (collideObject.m_pM3I != null && collisionType == HEAD_ON_CT)
                {
                    StopAndGridAlignHeadOnCollision(collideObject, movingObject);
                }
                else if (collideObject.m_eObjectType == ObjType.SINGLE_SPRING_OBJECT &&
                         SpringReversesObjectSpeed(collideObject, movingObject))
                {
                    HandleMovingObjectHitSpring(movingObject, collideObject);
                }
                else if (collideObject.m_eObjectType == ObjType.PLAYER_OBJECT &&
                         collisionType == HEAD_ON_CT)
                {
                    // Only a head-on player hit uses HandlePlayerHitBlock; a player hit of any
                    // other type reaches the ball/bomb/player branch below.
                    HandlePlayerHitBlock(movingObject, collisionType, iteration);
                }
                else if (collideObject.m_eObjectType == ObjType.BALL_OBJECT ||
                         collideObject.m_eObjectType == ObjType.BOMB_OBJECT ||
                         collideObject.m_eObjectType == ObjType.PLAYER_OBJECT)
                {
                    HandleObjectHitBall(movingObject, collideObject, -1, collisionType, rootMovingObjectIndex);
                } 
                else if (collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT)
                {
                    HandleBlockHitBlock(movingObject, collideObject, collisionType);
                }
                else if (collisionType != REAR_END_CT ||
                         (collideObject.m_pM3I != null && ObjectIsGridAligned(movingObject)))
                {
                    // Objects whose collision mask includes STAGNANT_OBJECT_AND_RECTS_CM stop the
                    // mover via the stop-motion flag; others just zero its speed factor.
                    if ((collideObject.m_nCollisionMask & STAGNANT_OBJECT_AND_RECTS_CM) != 0)
                    {
                        SetStopMotionFlag(movingObject, null);
                    }
                    else
                    {
                        movingObject.SetSpeedFactor(0);
                    }
                }
                break;

            // .................................
            // BALLB OBJECT LOGIC
            // .................................
            case ObjType.BALL_OBJECT:
                // Balls follow the block rules, except that another block goes to
                // HandleBallHitBlock with the first-iteration rect index.
                if (collideObject == null)
                {
                    SetStopMotionFlag(movingObject, null);
                }
                else if (collideObject.m_pM3I != null && collisionType == HEAD_ON_CT)
                {
                    StopAndGridAlignHeadOnCollision(collideObject, movingObject);
                }
                else if (collideObject.m_eObjectType == ObjType.SINGLE_SPRING_OBJECT &&
                         SpringReversesObjectSpeed(collideObject, movingObject))
                {
                    HandleMovingObjectHitSpring(movingObject, collideObject);
                }
                else if (collideObject.m_eObjectType == ObjType.BALL_OBJECT ||
                         collideObject.m_eObjectType == ObjType.BOMB_OBJECT ||
                         collideObject.m_eObjectType == ObjType.PLAYER_OBJECT)
                {
                    HandleObjectHitBall(movingObject, collideObject, -1, collisionType, rootMovingObjectIndex);
                }
                else if (collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT)
                {
                    HandleBallHitBlock(movingObject, nCollideRectIndex, collideObject, collisionType, rootMovingObjectIndex);
                }
                else if (collisionType != REAR_END_CT ||
                         (collideObject.m_pM3I != null && ObjectIsGridAligned(movingObject)))
                {
                    if ((collideObject.m_nCollisionMask & STAGNANT_OBJECT_AND_RECTS_CM) != 0)
                    {
                        SetStopMotionFlag(movingObject, null);
                    }
                    else
                    {
                        movingObject.SetSpeedFactor(0);
                    }

                    // When SOUND_EVENT_LOCAL_OF is set, sound 21 plays as a local event at the
                    // ball's rect and the flag is cleared, so only that one hit is local;
                    // otherwise it plays through the sound manager.
                    if (movingObject.IsFlagSet(JObject.SOUND_EVENT_LOCAL_OF))
                    {
                        SoundEventLocal(21, movingObject.m_sBRect, 2);
                        movingObject.ClearFlag(JObject.SOUND_EVENT_LOCAL_OF);
                    }
                    else
                    {
                        m_pSoundMgr.PlaySound(21, 2, true, null, null);
                    }
                }
                break;

            // .................................
            // BOMB OBJECT LOGIC
            // .................................
            case ObjType.BOMB_OBJECT:
                // Bombs follow the ball rules but can explode against anything ObjectExplodesBomb
                // accepts, both head-on with motion-3 objects and in the generic stop branch.
                if (collideObject == null)
                {
                    SetStopMotionFlag(movingObject, null);
                }
                else if (collideObject.m_pM3I != null && collisionType == HEAD_ON_CT)
                {
                    if (ObjectExplodesBomb(collideObject.m_eObjectType))
                    {
                        HandleBombHitObject(movingObject, nCollideRectIndex, collideObject, rootMovingObjectIndex);                        
                    }
                    else
                    {
                        StopAndGridAlignHeadOnCollision(collideObject, movingObject);                        
                    }
                }
                else if (collideObject.m_eObjectType == ObjType.SINGLE_SPRING_OBJECT &&
                         SpringReversesObjectSpeed(collideObject, movingObject))
                {
                    HandleMovingObjectHitSpring(movingObject, collideObject);
                }
                else if (collideObject.m_eObjectType == ObjType.BALL_OBJECT ||
                         collideObject.m_eObjectType == ObjType.BOMB_OBJECT ||
                         collideObject.m_eObjectType == ObjType.PLAYER_OBJECT)
                {
                    HandleObjectHitBall(movingObject, collideObject, -1, collisionType, rootMovingObjectIndex);
                }
                else if (collideObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT)
                {
                    HandleBallHitBlock(movingObject, nCollideRectIndex, collideObject, collisionType, rootMovingObjectIndex);
                }
                else if (collisionType != REAR_END_CT ||
                         (collideObject.m_pM3I != null && ObjectIsGridAligned(movingObject)))
                {
                    // Non-exploding generic hits stop the bomb as a ball would, with sound 36
                    // instead of 21.
                    if (ObjectExplodesBomb(collideObject.m_eObjectType))
                    {
                        HandleBombHitObject(movingObject, nCollideRectIndex, collideObject, rootMovingObjectIndex);
                    }
                    else
                    {
                        if ((collideObject.m_nCollisionMask & STAGNANT_OBJECT_AND_RECTS_CM) != 0)
                        {
                            SetStopMotionFlag(movingObject, null);
                        }
                        else
                        {
                            movingObject.SetSpeedFactor(0);
                        }
                        m_pSoundMgr.PlaySound(36, 2, true, null, null);
                    }
                }
                break;

        } // end switch (movingObject.m_eObjectType)


        // ...........................
        // NON MSP OBJECT SHAKE
        // ...........................
        if (iteration == 1 && 
            movingObject.m_pM3I == null && 
            !movingObject.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF) && 
            collideObject != null && 
            collideObject.m_pM3I == null)
        {
            // The shake applies only on the first iteration, to a non-motion-3 target with no M2
            // info or a zero speed factor, hit by a non-motion-3 mover not stopped on a platform;
            // hedges and walls never shake.
            if (collideObject.m_pM2I == null || collideObject.m_pM2I.m_nSpeedFactor == 0)
            {
                if (!IsHedgeOrWallObject(collideObject.m_eObjectType))
                {
                    collideObject.TriggerShake(300, 8.0f, -1.0f, false);
                }
            }
        }

    } // end of HandleMovingObjectHitObject(...)
        
                
    // ..........................................................................
    // ..........................................................................
    private bool SpringReversesObjectSpeed(JObject spring, JObject obj)
    {
        // Frame sets 2 and up reverse objects moving along x, lower ones objects moving along y;
        // e.g. frame set 3 with x speed 4 returns true, with only y speed it returns false.
        return (spring.m_nFrameSetIndex >= 2 && obj.m_pM1I.m_nXSpeed != 0) || (spring.m_nFrameSetIndex < 2 && obj.m_pM1I.m_nYSpeed != 0);
    }

    /// <summary>
    /// Frame set modulo 4 picks the one blocked direction: 0 blocks positive y, 1 negative y, 2
    /// positive x, 3 negative x; frame set 6 gives 2, so only xDir &gt; 0 is stopped.
    /// </summary>
    private bool OneWayDoorStopsObject(JObject door, int xDir, int yDir)
    {
        return (door.m_nFrameSetIndex % 4 == 0 && yDir > 0) ||
               (door.m_nFrameSetIndex % 4 == 1 && yDir < 0) ||
               (door.m_nFrameSetIndex % 4 == 2 && xDir > 0) ||
               (door.m_nFrameSetIndex % 4 == 3 && xDir < 0);
    }

    /// <summary>
    /// Even frame sets block any y motion, odd ones any x motion; the sign of the direction does
    /// not matter.
    /// </summary>
    private bool TwoWayDoorStopsObject(JObject door, int xDir, int yDir)
    {
        return (door.m_nFrameSetIndex % 2 == 0 && yDir != 0) || (door.m_nFrameSetIndex % 2 == 1 && xDir != 0);
    }

    /// <summary>
    /// Frame set 0 blocks y motion, 1 blocks x motion, 2 blocks every direction including none, and
    /// any other index never blocks.
    /// </summary>
    private bool InvisibleObstacleStopsObject(JObject obstacle, int xDir, int yDir)
    {
        return (obstacle.m_nFrameSetIndex == 0 && yDir != 0) ||
               (obstacle.m_nFrameSetIndex == 1 && xDir != 0) ||
               (obstacle.m_nFrameSetIndex == 2);
    }

    /// <summary>
    /// When entering, a tunnel admits only one direction: frame set modulo 4 of 0 lets only yDir
    /// &gt; 0 in, 1 only yDir &lt; 0, 2 only xDir &gt; 0, 3 only xDir &lt; 0, so a zero component
    /// on the entry axis counts as blocked; otherwise frame sets 0 and 1 block any x motion and 2
    /// and 3 any y motion.
    /// </summary>
    private bool AboveGroundTunnelStopsObject(JObject tunnel, int xDir, int yDir, bool entering)
    {
        return (entering && ((tunnel.m_nFrameSetIndex % 4 == 0 && yDir <= 0) || (tunnel.m_nFrameSetIndex % 4 == 1 && yDir >= 0) ||
                             (tunnel.m_nFrameSetIndex % 4 == 2 && xDir <= 0) || (tunnel.m_nFrameSetIndex % 4 == 3 && xDir >= 0))) ||
               (!entering && ((tunnel.m_nFrameSetIndex % 4 == 0 && xDir != 0) || (tunnel.m_nFrameSetIndex % 4 == 1 && xDir != 0) ||
                              (tunnel.m_nFrameSetIndex % 4 == 2 && yDir != 0) || (tunnel.m_nFrameSetIndex % 4 == 3 && yDir != 0)));
    }

    /// <summary>
    /// Each of frame sets 0 to 3 blocks two directions when entering and the two opposite ones
    /// otherwise; e.g. frame set 0 blocks xDir &lt; 0 or yDir &gt; 0 on entry, and xDir &gt; 0 or
    /// yDir &lt; 0 otherwise; indices above 3 never block.
    /// </summary>
    private bool WedgeStopsObject(JObject wedge, int xDir, int yDir, bool entering)
    {
        return (entering && ((wedge.m_nFrameSetIndex == 0 && (xDir < 0 || yDir > 0)) ||
                             (wedge.m_nFrameSetIndex == 1 && (xDir > 0 || yDir > 0)) ||
                             (wedge.m_nFrameSetIndex == 2 && (xDir > 0 || yDir < 0)) ||
                             (wedge.m_nFrameSetIndex == 3 && (xDir < 0 || yDir < 0))))
               ||
               (!entering && ((wedge.m_nFrameSetIndex == 0 && (xDir > 0 || yDir < 0)) ||
                              (wedge.m_nFrameSetIndex == 1 && (xDir < 0 || yDir < 0)) ||
                              (wedge.m_nFrameSetIndex == 2 && (xDir < 0 || yDir > 0)) ||
                              (wedge.m_nFrameSetIndex == 3 && (xDir > 0 || yDir > 0))));
    }

    /// <summary>
    /// The tile's ALIGNER_OBJECT_CM flag, set by HandleObjectEnteredSyncTile and cleared on
    /// release, gates blocking: an entering object can be stopped only while it is clear, any other
    /// check only while it is set. Frame set 4 then blocks all directions, 0 to 3 one direction
    /// each.
    /// </summary>
    private bool SyncTileStopsObject(JObject syncTile, int xDir, int yDir, bool entering)
    {
        return ((entering && !syncTile.IsFlagSet(ALIGNER_OBJECT_CM)) || (!entering && syncTile.IsFlagSet(ALIGNER_OBJECT_CM))) &&
               (syncTile.m_nFrameSetIndex == 4 ||
                (syncTile.m_nFrameSetIndex == 0 && yDir < 0) || (syncTile.m_nFrameSetIndex == 1 && yDir > 0) ||
                (syncTile.m_nFrameSetIndex == 2 && xDir < 0) || (syncTile.m_nFrameSetIndex == 3 && xDir > 0));
    }

    
    // ..........................................................................
    // ..........................................................................
    private void HandleObjectHitWedge(JObject obj, JObject wedge)
    {
        // Turn value is the sum of the signs of both speeds, ±1 for an object moving along one
        // axis, negated for odd frame sets; e.g. frame set 1 with x speed positive gives -1 * (1 +
        // 0) = -1.
        SetObjectFirstTurn(obj, ((wedge.m_nFrameSetIndex % 2 > 0) ? -1 : 1) * (Dfn.DIR((int)obj.m_pM1I.m_nXSpeed) + Dfn.DIR((int)obj.m_pM1I.m_nYSpeed)), WEDGE_ENTRANCE_CM);
        SetWedgeParticleSystem(wedge);
        wedge.TriggerShake(333, 10.0f, -1.0f, false);
    }

    /// <summary>
    /// Fills a two-element array: frame sets 0 and 1 point along y (-1 and +1), higher ones along x
    /// with even giving -1 and odd +1; BELOW_GROUND_TUNNEL_OBJECT_CM flips the sign, so frame set 3
    /// with the flag gives (-1, 0).
    /// </summary>
    private void GetFanDir(JObject fan, int[] xAndYDir)
    {
        if (fan.m_nFrameSetIndex < 2)
        {
            xAndYDir[0] = 0;
            xAndYDir[1] = (fan.m_nFrameSetIndex % 2 > 0) ? 1 : -1;
            if (fan.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM))
            {
                xAndYDir[1] *= -1;
            }
        }
        else
        {
            xAndYDir[0] = (fan.m_nFrameSetIndex % 2 > 0) ? 1 : -1;
            if (fan.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM))
            {
                xAndYDir[0] *= -1;
            }
            xAndYDir[1] = 0;
        }
    }
    
    private void HandleObjectInFanPath(JObject obj, JObject fan)
    {
        // Sound 78 marks that no sound is due; every branch that acts replaces it with 22 or 23.
        int nPlayerSound = 78;
        // The fan's m_pCI is cast to FanInfo to reach m_sPathRect.
        FanInfo psFanInfo = (FanInfo)fan.m_pCI;
        int nXObjectDir = Dfn.DIR((int)obj.m_pM1I.m_nXSpeed);
        int nYObjectDir = Dfn.DIR((int)obj.m_pM1I.m_nYSpeed);

        int[] xAndYFanDir = new int[2];
        GetFanDir(fan, xAndYFanDir);

        // ....................................................
        // OBJECT IS NOT MOVING, SO ALMOST GUARANTEED TO MOVE
        // ....................................................
        if (obj.m_pM2I.m_nSpeedFactor == 0)
        {
            // The test rect is the object's rect shifted one unit in the fan direction; Collide
            // returning 0 for that step means the fan can start the object.
            AARect sTranslatedCollideRect = new AARect(obj.m_sBRect);
            sTranslatedCollideRect.RectMove(xAndYFanDir[0], xAndYFanDir[1]);

            // .........................
            // NO COLLISION, SET SPEED
            // .........................
            if (Collide(obj, sTranslatedCollideRect, obj.m_sBRect, xAndYFanDir[0], xAndYFanDir[1], null, null, 0, 1, obj.m_pM2I.m_nBackupCM) == 0)
            {
                SetObjectSpeedDirMag(obj, xAndYFanDir[0], xAndYFanDir[1]);
                nPlayerSound = 22;

                // Unless the fan is flagged as a below-ground tunnel, a wedge found under the
                // object immediately turns it and switches the sound to 23.
                if (!fan.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM))
                {
                    JObject stagnant = GetStagnantObjectAt(obj.m_sBRect, 1);
                    if (stagnant != null && stagnant.m_eObjectType == ObjType.WEDGE_OBJECT)
                    {
                        HandleObjectHitWedge(obj, stagnant);
                        nPlayerSound = 23;
                    }
                }
            }
        }

        // ...............................................
        // OBJECT IS MOVING ACROSS THE FAN DIRECTION
        // ...............................................
        else if (nXObjectDir != xAndYFanDir[0] && nYObjectDir != xAndYFanDir[1])
        {
            // Moving across the fan, e.g. fan (0, 1) with object (1, 0): a first turn toward the
            // fan direction is queued, unless a turn with mask bit 2 is already set or the fan's
            // path rect is not ahead of the object.
            if ((obj.m_pM2I.m_nTurnCM & 2) == 0 && Util.Rect2IsInFrontOfRect1(obj.m_sBRect, nXObjectDir, nYObjectDir, psFanInfo.m_sPathRect))
            {
                // A rider stopped on a platform gets its speed magnitude back before the turn is
                // queued.
                if (obj.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
                {
                    SetObjectSpeedMag(obj);
                }
                SetObjectFirstTurn(obj, xAndYFanDir[0] + xAndYFanDir[1], 2);
                nPlayerSound = 22;
            }
        }
        // ......................................................
        // OBJECT IS MOVING IN FRONT OF FAN, IN THE OPPOSITE DIR
        // ......................................................
        else if (nXObjectDir == -xAndYFanDir[0] && nYObjectDir == -xAndYFanDir[1])
        {
            // Moving straight against the fan: a stopped rider is set directly to the fan
            // direction, anything else gets turn -2, with the last argument true when the object
            // is off the grid.
            if (obj.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
            {
                SetObjectSpeedDirMag(obj,xAndYFanDir[0], xAndYFanDir[1]);
            }
            else
            {
                SetObjectFirstTurn(obj, -2, 2, (!ObjectIsGridAligned(obj)));
            }
            nPlayerSound = 22;

        }
        // ..............................
        //  OTHERWISE, RESUME OBJECTS
        //  SPEED IF ON MSP
        // ..............................
        else if (obj.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
        {
            // Moving with the fan falls through to here; only a stopped rider is affected, by
            // getting its speed magnitude back.
            SetObjectSpeedMag(obj);
            nPlayerSound = 22;
        }

        // ....................................................
        // PLAY SOUND, SINCE PLAYER OBJECT COULD BE ON MSP
        // ....................................................
        if (nPlayerSound != 78)
        {
            // The sound is played globally rather than as a local event, since the player may be
            // riding a platform.
            m_pSoundMgr.PlaySound(nPlayerSound, 2, true, null, null);
        }
    }
    
    
    // ..........................................................................
    // ..........................................................................
    private void HandleObjectHitAligner(JObject obj, JObject aligner)
    {
        int nXObjectDir = Dfn.DIR((int)obj.m_pM1I.m_nXSpeed);
        int nYObjectDir = Dfn.DIR((int)obj.m_pM1I.m_nYSpeed);

        int nXAlignerDir;
        int nYAlignerDir;
        // Direction mapping matches GetFanDir without the below-ground flip: frame sets 0 and 1 on
        // y, higher on x, odd positive.
        if (aligner.m_nFrameSetIndex < 2)
        {
            nXAlignerDir = 0;
            nYAlignerDir = (aligner.m_nFrameSetIndex % 2 > 0) ? 1 : -1;
        }
        else
        {
            nXAlignerDir = (aligner.m_nFrameSetIndex % 2 > 0) ? 1 : -1;
            nYAlignerDir = 0;
        }

        // ...................
        // SET TURN DIR
        // ...................
        if (nXObjectDir != nXAlignerDir && nYObjectDir != nYAlignerDir)
        {
            SetObjectFirstTurn(obj, nXAlignerDir + nYAlignerDir, ALIGNER_OBJECT_CM);
        }
        else if (nXObjectDir == -nXAlignerDir && nYObjectDir == -nYAlignerDir)
        {
            SetObjectFirstTurn(obj, -2, ALIGNER_OBJECT_CM);
        }

        SetAlignerParticleSystem(aligner);

    } // end of HandleObjectHitAligner(..)
    
    
    // ..............................................
    // ..............................................
    private void HandleObjectEnteredHoleOrWaterOrLava(JObject obj, JObject holeOrWaterOrLavaObject)
    {
        // M2 flag 32 marks an object already queued for a hole, water or lava, so it is not turned
        // or added to the list twice.
        if (obj.IsM2FlagSet(32))
        {
            return;
        }

        // A stationary object falls in at once after detaching its trail; a moving one gets a turn
        // with HOLE_AND_WATER_OBJECT_CM, is flagged and is queued in
        // m_pEnteredHoleOrWaterObjectList.
        if (obj.m_pM2I.m_nSpeedFactor == 0)
        {
            obj.DetachTrailObjectAndAutodestruct();
            HandleMovingObjectFallsInWaterOrHole(obj, holeOrWaterOrLavaObject);
        }
        else
        {
            SetObjectFirstTurn(obj, 0, HOLE_AND_WATER_OBJECT_CM);
            obj.SetM2Flag(32);
            m_pEnteredHoleOrWaterObjectList.Add(obj);
        }
    }

    
    // ..........................................................................
    // ..........................................................................
    private void HandleObjectEnteredSyncTile(JObject syncTile)
    {
        // The flag marks the tile as occupied for SyncTileStopsObject until HandleObjectOnSyncTile
        // releases the group.
        syncTile.SetFlag(ALIGNER_OBJECT_CM);
    }


    /// <summary>
    /// Tiles of one group share an id; m_pSyncTileInfo[id] counts objects arrived against
    /// m_nNumSyncTiles, and all waiting objects resume only when every tile is taken.
    /// </summary>
    private void HandleObjectOnSyncTile(JObject obj, JObject syncTile)
    {
        // The object always stops here; it is restarted only by the release below.
        obj.SetSpeedFactor(0);

        // 255 means not registered on a sync tile, so a repeat call for the same object does not
        // count it twice.
        if (obj.m_pM2I.m_nOnSyncTileId == 255)
        {
            m_pSyncTileInfo[(int)syncTile.Id()].m_nNumSyncdObjects++;
            obj.m_pM2I.m_nOnSyncTileId = (byte)syncTile.Id();
            m_pOnSyncTileObjectList.Add(obj);
        }

        // E.g. with 3 tiles in the group, the third distinct object makes the count 3 and triggers
        // the release, resetting the count to 0 for the next round.
        if (m_pSyncTileInfo[(int)syncTile.Id()].m_nNumSyncdObjects == m_pSyncTileInfo[(int)syncTile.Id()].m_nNumSyncTiles)
        {
            m_pSyncTileInfo[(int)syncTile.Id()].m_nNumSyncdObjects = 0;

            int i;

            // Every tile of the group loses its occupied flag.
            for (i = 0; i < m_pSyncTileObjectList.Count; i++)
            {
                if (m_pSyncTileObjectList.ObjectAt(i).Id() == syncTile.Id())
                {
                    m_pSyncTileObjectList.ObjectAt(i).ClearFlag(ALIGNER_OBJECT_CM);
                }
            }

            for (i = 0; i < m_pOnSyncTileObjectList.Count; i++)
            { 
                if (m_pOnSyncTileObjectList.ObjectAt(i).m_pM2I.m_nOnSyncTileId == syncTile.Id())
                {
                    m_pOnSyncTileObjectList.ObjectAt(i).m_pM2I.m_nOnSyncTileId = 255;

                    // Released objects restart at speed factor 100, except an MSP still waiting to
                    // sync with an object, which stays stopped; a restarted MSP pulls its stopped
                    // rider along.
                    if (m_pOnSyncTileObjectList.ObjectAt(i).m_eObjectType != ObjType.MOVING_STICKY_PLATFORM_OBJECT ||
                        !m_pOnSyncTileObjectList.ObjectAt(i).IsM2FlagSet(JObject.WAITING_TO_SYNC_WITH_OBJECT_OF))
                    {
                        m_pOnSyncTileObjectList.ObjectAt(i).SetSpeedFactor(100);

                        if (m_pOnSyncTileObjectList.ObjectAt(i).m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT)
                        {
                            SyncObjectWithMSP(GetObjectStoppedOnMSP((int)m_pOnSyncTileObjectList.ObjectAt(i).Id()), 
                                              m_pOnSyncTileObjectList.ObjectAt(i), 
                                              true);
                        }
                    }
                    // The index is stepped back after removal so the next element, shifted into
                    // this slot, is not skipped.
                    m_pOnSyncTileObjectList.RemoveAt(i--);
                }
            }
        }
        else if (obj.m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT)
        {     
            // Without a release, an MSP arriving on a tile still keeps its stopped rider in sync.
            SyncObjectWithMSP(GetObjectStoppedOnMSP((int)obj.Id()), obj, true);
        }

    } // end of HandleObjectOnSyncTile(..)

    // ..........................................................................
    // ..........................................................................
    private void HandleObjectEnteredTunnel(JObject obj, JObject tunnel)
    {
        // The tunnel's own collision mask is passed as the turn mask, and its id is stored as a
        // byte in m_nEnteredTunnelId.
        SetObjectFirstTurn(obj, 0, (int)tunnel.m_nCollisionMask);
        obj.m_pM2I.m_nEnteredTunnelId = (byte)tunnel.Id();
        m_pInTunnelObjectList.Add(obj);
        tunnel.TriggerShake(333, 10.0f, -1.0f, false);
        // Above-ground tunnels get their particle system; any other tunnel type gets the
        // below-ground one.
        if (tunnel.m_eObjectType == ObjType.ABOVE_GROUND_TUNNEL_OBJECT)
        {
            SetAboveGroundTunnelParticleSystem(tunnel);
        }
        else
        {
            SetBelowGroundTunnelParticleSystem(tunnel);
        }
    }
    
        
    /// <summary>
    /// Linear search of m_pBelowGroundMovingObjectList by id; returns null when no platform has
    /// that id.
    /// </summary>
    private JObject GetMSP(int id)
    {
        JObject msp = null;

        for (int i = 0; i < m_pBelowGroundMovingObjectList.Count; i++)
        {
            if (m_pBelowGroundMovingObjectList.ObjectAt(i).Id() == id)
            {
                msp = m_pBelowGroundMovingObjectList.ObjectAt(i);
                break;
            }
        }

        return msp;
    }

    /// <summary>
    /// First entry in list order riding the platform, whether or not it is stopped; null if none.
    /// </summary>
    private JObject GetFirstObjectOnMSP(int mspId)
    {
        JObject obj = null;

        for (int i = 0; i < m_pOnPlatformObjectList.Count; i++)
        {
            if (m_pOnPlatformObjectList.ObjectAt(i).m_pM2I.m_nOnPlatformId == mspId)
            {
                obj = m_pOnPlatformObjectList.ObjectAt(i);
                break;
            }
        }

        return obj;
    }

    /// <summary>
    /// Like GetFirstObjectOnMSP but also requires STOPPED_ON_PLATFORM_OF; callers pass the result
    /// straight to SyncObjectWithMSP even when it is null.
    /// </summary>
    private JObject GetObjectStoppedOnMSP(int mspId)
    {
        JObject obj = null;

        for (int i = 0; i < m_pOnPlatformObjectList.Count; i++)
        {
            if (m_pOnPlatformObjectList.ObjectAt(i).m_pM2I.m_nOnPlatformId == mspId && 
                m_pOnPlatformObjectList.ObjectAt(i).IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
            {
                obj = m_pOnPlatformObjectList.ObjectAt(i);
                break;
            }
        }

        return obj;
    }
    
    private bool ObjectIsCollapsedPlayer(JObject obj)
    {      
        return obj == m_pPlayerObject && GetPlayerHealthState() == JObject.COLLAPSED_STATE;
    }

    /// <summary>
    /// A collapsed player never syncs; two stationary objects sync when their rects coincide.
    /// </summary>
    private bool TimeToSyncObjectWithMSP(JObject obj, JObject msp)
    {
        if (ObjectIsCollapsedPlayer(obj))
        {
            return false;
        }

        if (obj.m_pM2I.m_nSpeedFactor == 0 && msp.m_pM2I.m_nSpeedFactor == 0 && obj.m_sBRect.RectsAreEqual(msp.m_sBRect))
        {
            return true;
        }

        // If both speed components differ the object is not moving with the platform, so it cannot
        // catch up with it.
        if (obj.m_pM1I.m_nXSpeed != msp.m_pM1I.m_nXSpeed && obj.m_pM1I.m_nYSpeed != msp.m_pM1I.m_nYSpeed)
        {
            return false;
        }

        // Syncs when the object crossed the platform's position this frame along its motion; e.g.
        // x speed -2, old x 40 against the platform's old x 32, new x 32 against the platform's 32
        // gives true.
        return (obj.m_pM1I.m_nXSpeed < 0 && obj.m_pM1I.m_sOldBRect.x > msp.m_pM1I.m_sOldBRect.x && obj.m_sBRect.x <= msp.m_sBRect.x) ||
               (obj.m_pM1I.m_nXSpeed > 0 && obj.m_pM1I.m_sOldBRect.x < msp.m_pM1I.m_sOldBRect.x && obj.m_sBRect.x >= msp.m_sBRect.x) ||
               (obj.m_pM1I.m_nYSpeed < 0 && obj.m_pM1I.m_sOldBRect.y > msp.m_pM1I.m_sOldBRect.y && obj.m_sBRect.y <= msp.m_sBRect.y) ||
               (obj.m_pM1I.m_nYSpeed > 0 && obj.m_pM1I.m_sOldBRect.y < msp.m_pM1I.m_sOldBRect.y && obj.m_sBRect.y >= msp.m_sBRect.y);
    }

    /// <summary>
    /// A moving object is either reversed and given turn 2, or given turn 0 unless its first queued
    /// turn is -2, which is changed to 2 in place.
    /// </summary>
    private void SuspendMotion3Object(JObject obj, bool reverseSpeed, int turnCM)
    {
        if (obj.m_pM2I.m_nSpeedFactor > 0)
        {
            if (reverseSpeed)
            {
                ReverseObjectSpeed(obj);
                SetObjectFirstTurn(obj, 2, turnCM);
            }
            else if (obj.m_pM2I.m_nNumTurns == 0 || obj.m_pM2I.m_pTurns[0].dir != -2)
            {
                SetObjectFirstTurn(obj, 0, turnCM);
            }
            else
            {
                obj.m_pM2I.m_pTurns[0].dir = 2;
            }
        }
        else 
        {
            // Already stopped: a negative duration with next factor 0 keeps it stopped, and is the
            // state ResumeMotion3Object looks for.
            obj.m_pM2I.m_nSpeedFactorDuration = -1;
            obj.m_pM2I.m_nNextSpeedFactor = 0;
        }

        // An MSP is marked as waiting so the exit and sync-tile code know to resume it later.
        if (obj.m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT)
        {
            obj.SetM2Flag(JObject.WAITING_TO_SYNC_WITH_OBJECT_OF);
        }
    }

    /// <summary>
    /// Undoes SuspendMotion3Object: a stopped object restarts at once if a next speed factor is
    /// pending or its collision stop duration has elapsed since m_nSpeedFactorTime, otherwise the
    /// restart to 100 is scheduled for that duration; an object that was still moving has its
    /// pending turns cancelled.
    /// </summary>
    private void ResumeMotion3Object(JObject obj)
    {
        if (obj.m_pM2I.m_nSpeedFactor == 0 && 
            obj.m_pM2I.m_nSpeedFactorDuration < 0)
        {
            if (obj.m_pM2I.m_nNextSpeedFactor > 0 || 
                m_pTimer.Elapsed(obj.m_pM2I.m_nSpeedFactorTime, obj.m_pM3I.m_nCollisionStopDuration))
            {
                obj.SetSpeedFactor(100);
            }
            else 
            {
                obj.m_pM2I.m_nNextSpeedFactor = 100;
                obj.m_pM2I.m_nSpeedFactorDuration = obj.m_pM3I.m_nCollisionStopDuration;
            }
        }
        else 
        {
            CancelMotion3ObjectTurns(obj);
        }

        if (obj.m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT)
        {
            obj.ClearM2Flag(JObject.WAITING_TO_SYNC_WITH_OBJECT_OF);
        }
    }

    private void HandleObjectEnteredMSP(JObject obj, JObject msp, bool reverseMSP, bool suspendObject)
    {       
        // Pending turns of the arriving object are dropped before the platform is suspended, with
        // reversal when reverseMSP is set.
        CancelObjectTurns(obj);
        SuspendMotion3Object(msp, reverseMSP, ABOVE_GROUND_MOVING_OBJECT_CM);

        // With suspendObject a moving object gets a stopping turn with
        // BELOW_GROUND_MOVING_OBJECT_CM; a stationary one is set to speed factor 0 directly.
        if (suspendObject)
        {
            if (obj.m_pM2I.m_nSpeedFactor > 0)
            {
                SetObjectFirstTurn(obj, 0, BELOW_GROUND_MOVING_OBJECT_CM);
            }
            else
            {
                obj.SetSpeedFactor(0);
            }
        }

        // 255 means not on any platform, so only new riders are added to the list; moving from
        // another platform lets that platform resume if it was waiting.
        if (obj.m_pM2I.m_nOnPlatformId == 255)
        {
            m_pOnPlatformObjectList.Add(obj);
        }
        else if (obj.m_pM2I.m_nOnPlatformId != msp.Id())
        {
            JObject previousMSP = GetMSP(obj.m_pM2I.m_nOnPlatformId);
            if (previousMSP.IsM2FlagSet(JObject.WAITING_TO_SYNC_WITH_OBJECT_OF))
            {
                ResumeMotion3Object(previousMSP);
            }
        }

        // The id is stored as a byte, matching the 255 check above.
        obj.m_pM2I.m_nOnPlatformId = (byte)msp.Id();

        // A stationary non-player object boarding plays sound 2 as a local event at its rect; the
        // player or a moving object plays it globally.
        if (obj != m_pPlayerObject && obj.m_pM2I.m_nSpeedFactor == 0)
        {
            SoundEventLocal(2, obj.m_sBRect, 2);
        }
        else 
        {
            m_pSoundMgr.PlaySound(2, 2, true, null, null);
        }

    } // end of HandleObjectEnteredMSP(..)

    /// <summary>
    /// objectIndex must be obj's position in m_pOnPlatformObjectList, since the entry is removed by
    /// index.
    /// </summary>
    private void HandleObjectExitedMSP(JObject obj, JObject msp, int objectIndex)
    {
        if (obj.IsM2FlagSet(JObject.STOPPED_ON_PLATFORM_OF))
        {
            DeSyncObjectWithMSP(obj);
        }

        obj.m_pM2I.m_nOnPlatformId = 255;
        m_pOnPlatformObjectList.RemoveAt(objectIndex);
        obj.SetM2Flag(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM);

        // Searches the remaining riders after obj's removal; if none still has this platform's id
        // and it is waiting to sync, it resumes.
        int i = 0;
        for (i = 0; i < m_pOnPlatformObjectList.Count; i++)
        {
            if (m_pOnPlatformObjectList.ObjectAt(i).m_pM2I.m_nOnPlatformId == msp.Id())
            {
                break;
            }
        }
        if (i == m_pOnPlatformObjectList.Count && msp.IsM2FlagSet(JObject.WAITING_TO_SYNC_WITH_OBJECT_OF))
        {
            ResumeMotion3Object(msp);
        }

    } // end of HandleObjectExitedMSP(..)
    
    

} // end of JObjectManager class
