/*
 * Runs one frame of collision handling for the level's objects, then updates the combo meter and
 * the level-complete effect. While m_bGotLastCoin is false, CollisionDetection visits the object
 * lists in a fixed order: below-ground movers and moving goals against stagnant objects and rects,
 * then the player against the world bounds and stagnant obstacles, then above-ground movers
 * against stagnant objects, and then two passes of moving objects against each other. After these
 * come goal overlaps, switches, doors, platforms, avoidance, tunnels, projectiles, fans, monsters,
 * no-backup checks, wedges and power-ups. The loop position is passed to the handlers as the
 * one-element array pIndex, so any handler can read and change it. The rest of the file holds the
 * player collision response, tip activation, stopping, culling and killing, and the coin score
 * table.
 */
using UnityEngine ;

public partial class JObjectManager
{
    /*==================================================================================================
    METHODS
    ==================================================================================================*/

    private void CollisionDetection ()
    {
        // Once the last coin is collected, all collision work is skipped and only the fan paths
        // are still checked (else branch); the combo, level-complete and graphics updates below
        // the if still run every frame.
        if ( !m_bGotLastCoin )
        {
            // One set of scratch buffers serves every Collide call below; their size of 10 matches
            // the maximum count passed to Collide, so a single call can never report more hits
            // than the arrays hold.
            int   i, numCol ;
            int[] pIndex = new int[1];
            JObject[]   ppCol       = new JObject[ 10 ] ;
            AARect[]    psBRectCol  = new AARect [ 10 ] ;
            // motion of the player is forced after collision, so the opposite needs to be forced here
            m_pPlayerObject     . ClearM2Flag ( 4 ) ;

            // collide the moving objects, except the goal with the stagnant objects and rect boundaries
            pIndex       [ 0 ]  =  0 ;
            // pIndex[0] is the loop variable, and it is handed to HandleMovingObjectCollision by
            // reference through the array, so the handler can change where the loop resumes.
            while ( pIndex[0] < m_pBelowGroundMovingObjectList.Count )
            {
                JObject pObject = m_pBelowGroundMovingObjectList.ObjectAt( pIndex[0] );
                 // M2 flag 4 is cleared before each test, so after the pass it is set only on
                 // objects that collided this frame; the two moving-versus-moving passes further
                 // down split on this flag.
                 pObject            . ClearM2Flag ( 4 ) ;
                 // The backup collision mask is ANDed with STAGNANT_OBJECT_AND_RECTS_CM, so this
                 // pass only tests stagnant objects and rect boundaries; hits against moving
                 // objects wait for the later passes.
                 if ( ( numCol      = Collide ( pObject, ppCol, psBRectCol, 10, pObject.m_pM2I.m_nBackupCM & STAGNANT_OBJECT_AND_RECTS_CM ) ) > 0 )
                 {
                     // The final false marks this as a stagnant-phase collision; the
                     // moving-versus-moving passes below pass true instead.
                     HandleMovingObjectCollision ( pObject, ppCol, psBRectCol, numCol, 1, pIndex , false ) ;
                 }
                 ++ pIndex[0] ;
            }

            // collide the goals with the stagnant objects and rect boundaries
            pIndex                 [ 0 ]  =  0 ;
            // Moving goals get the same stagnant-only test as the movers above, but when a goal
            // hits nothing its stopped-after-collision flag is checked for clearing right away.
            while ( pIndex         [ 0 ]     <  m_pMovingGoalObjectList . Count )
            {
                JObject pObject         = m_pMovingGoalObjectList . ObjectAt ( pIndex [ 0 ] ) ;
                 pObject                . ClearM2Flag ( 4 ) ;
                 if ( ( numCol = Collide ( pObject, ppCol, psBRectCol, 10, pObject.m_pM2I.m_nBackupCM & STAGNANT_OBJECT_AND_RECTS_CM ) ) > 0 )
                 {
                     HandleMovingObjectCollision ( pObject ,  ppCol ,  psBRectCol ,  numCol ,  1 ,  pIndex ,  false ) ;
                 }
                 else
                 {
                     // Only goals are checked here on a miss; below-ground and above-ground movers
                     // get the same check later, in the avoidance loops.
                     CheckClearStoppedAfterCollisionFlag ( pObject ) ;
                 }
                 ++ pIndex [ 0 ] ;
            }

            // Collide the player with the rect boundaries and stagnant objects

            // first check for collisions with the boundary walls

            if ( !m_pPlayerObject.m_sBRect.RectIsRect1InsideRect2 ( m_cView.m_sWorldBRectWC) )
            {
                // A null collide object makes HandlePlayerCollision back the player off against
                // m_cView.m_sWorldBRectWC itself, then stop him like a wall hit.
                HandlePlayerCollision ( null, true, true, false, false ) ;
            }

            // now check to see if the player is hitting a stagnant object

            if ( ( numCol = CollideWithStagnantObjects ( m_pPlayerObject, ppCol, null, 0, 1, ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM ) ) > 0 )
            {
                // Only the first stagnant obstacle found, ppCol[0], decides the response, even if
                // the player overlaps more than one.
                switch ( ppCol[0].m_eObjectType )
                {
                case ObjType.SINGLE_SPRING_OBJECT:
                    {
                        // A spring that reverses the player's speed bounces him: he is backed off
                        // but not stopped, his speed is reversed, and the spring animation starts
                        // inside HandlePlayerCollision. Otherwise the spring blocks him like a
                        // wall.
                        bool reverseSpeed = SpringReversesObjectSpeed(ppCol[0], m_pPlayerObject);
                        HandlePlayerCollision(ppCol[0], true, !reverseSpeed, reverseSpeed, false);
                        if (reverseSpeed)
                        {
                            m_pSoundMgr.PlaySound(19, 1, true);
                            ActivateTip(7);
                        }
                      }
                    break;
                case ObjType.SPIKE_OBJECT:
                case ObjType.RETRACTING_SPIKES_OBJECT:
                    // Spikes react only when GetPlayerHealthState returns 2. In any other state
                    // this case does nothing, so the player is neither backed off nor stopped by
                    // the spikes.
                    if ( GetPlayerHealthState () == 2 )
                    {
                        // The last argument marks the hit as fatal, which sets the player's health
                        // state to 0, disables the buttons and plays the fatal sound.
                        HandlePlayerCollision ( ppCol[0], true, true, false, true ) ;
                        if ( ppCol[0].m_eObjectType == ObjType.SPIKE_OBJECT )
                          ActivateTip ( 9 ) ;
                        else
                          ActivateTip ( 10 ) ;
                     }
                    break;
                default:
                    // Any other obstacle backs the player off and stops him, and the if-else chain
                    // then picks at most one tip based on the obstacle type.
                    HandlePlayerCollision ( ppCol[0], true, true, false, false ) ;
                    if ( IsWallObject ( ppCol[0].m_eObjectType ) )
                        ActivateTip ( 3 ) ;
                    else if ( ppCol[0].m_eObjectType == ObjType.STOPPER_OBJECT )
                        ActivateTip ( 8 ) ;
                    else if ( IsOneWayDoorObject ( ppCol[0].m_eObjectType ) )
                        ActivateTip ( 18 ) ;
                    else if ( IsCactusObject ( ppCol[0].m_eObjectType ) )
                        ActivateTip ( 59 ) ;
                    break;
                }
            }

            // Above-ground movers that did not move this frame are skipped, but their M2 flag 4 is
            // still cleared, so they enter the next pass with the flag clear.
            pIndex[0] = 0;
            while (pIndex[0] < m_pAboveGroundMovingObjectList.Count)
            {
                JObject pObject = m_pAboveGroundMovingObjectList.ObjectAt(pIndex[0]);
                pObject.ClearM2Flag(4);
                if (pObject.Moved())
                {
                    // collide the moving object with the stagnant objects and rect boundaries
                    if ((numCol = Collide(pObject, ppCol, psBRectCol, 10, pObject.m_pM2I.m_nBackupCM & STAGNANT_OBJECT_AND_RECTS_CM)) > 0)
                    {
                        HandleMovingObjectCollision(pObject, ppCol, psBRectCol, numCol, 1, pIndex, false);
                    }
                }
                ++pIndex[0];
            }

            // Starting at -1 lets the player take part in the loop as a virtual first entry,
            // before list index 0.
            pIndex[0] = -1;
            while (pIndex[0] < m_pAboveGroundMovingObjectList.Count)
            {
                JObject pObject = (pIndex[0] < 0) ? m_pPlayerObject : m_pAboveGroundMovingObjectList.ObjectAt(pIndex[0]);
                // This first moving pass handles only objects already marked with M2 flag 4 in the
                // earlier passes. HandlePlayerCollision sets that flag whenever it backs the
                // player off, so objects that were pushed back are resolved before the others.
                if (pObject.IsM2FlagSet(4))
                {
                    // collide the moving object with other moving objects and with the objects in the list
                    if ((pObject.m_nCollisionMask & (~BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM)) != 0 && pObject.Moved())
                    {
                        // Complementing STAGNANT_OBJECT_AND_RECTS_CM keeps the stagnant targets,
                        // already handled above, out of this test, so only moving objects remain.
                        if ((numCol = Collide(pObject, ppCol, psBRectCol, 10, pObject.m_pM2I.m_nBackupCM & ~STAGNANT_OBJECT_AND_RECTS_CM)) > 0)
                        {
                            // The true argument marks a moving-versus-moving collision, in
                            // contrast to the false used in the stagnant passes.
                            HandleMovingObjectCollision(pObject, ppCol, psBRectCol, numCol, 1, pIndex, true) ;
                        }
                    }
                    // The list is read again at pIndex[0] after the handler, which had access to
                    // pIndex. CheckStopObjectMotion runs only if the object is still the player or
                    // is still found at that position.
                    if ((pObject == m_pPlayerObject || (pIndex[0] >= 0 && pObject == m_pAboveGroundMovingObjectList.ObjectAt(pIndex[0]))))
                    {
                        // The stop is applied only in this flagged pass; the unflagged pass below
                        // never calls CheckStopObjectMotion.
                        CheckStopObjectMotion(pObject);
                    }
                }
                ++pIndex[0];
            }

            // collide the moving objects that were not stopped with each other

            pIndex[0] = -1;
            // The second pass covers the player and the movers without M2 flag 4, again starting
            // at -1 for the player.
            while (pIndex[0] < m_pAboveGroundMovingObjectList.Count)
            {
                JObject pObject = (pIndex[0] < 0) ? m_pPlayerObject : m_pAboveGroundMovingObjectList.ObjectAt(pIndex[0]);
                if (!pObject.IsM2FlagSet(4))
                {
                    // collide the moving object with other moving objects and with the objects in the list
                    if ((pObject.m_nCollisionMask & (~BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM)) != 0 && pObject.Moved())
                    {
                        if ((numCol = Collide(pObject, ppCol, psBRectCol, 10, pObject.m_pM2I.m_nBackupCM & ~STAGNANT_OBJECT_AND_RECTS_CM)) > 0)
                            HandleMovingObjectCollision(pObject, ppCol, psBRectCol, numCol, 1, pIndex, true) ;
                    }
                }
                ++pIndex[0];
            }

            // check movingGoal overlaps
            if (m_pMovingGoalObjectList.Count > 1 && m_pTimer.Elapsed(m_nLastMovingGoalOverlapCheckTime, m_nMovingGoalOverlapCheckDelayTime))
            {
                // The check runs at most once per delay period, and only when there are at least
                // two moving goals, since a single goal has nothing to overlap.
                m_nLastMovingGoalOverlapCheckTime = m_pTimer.Time();
                for (i = 0; i < m_pMovingGoalObjectList.Count; ++i)
                {
                    JObject pMovingGoalObject = m_pMovingGoalObjectList.ObjectAt(i);
                    // Collide is asked for only one hit, so only the first overlapping goal found
                    // is compared.
                    JObject[] ppCols = new JObject[1];

                    if (Collide(pMovingGoalObject, ppCols, null, 1, MOVING_GOAL_OBJECT_CM) > 0)
                    {
                        // A goal is stopped only when both goals are moving, have identical X and
                        // Y speeds, and this goal is not the one behind. Without this, two stacked
                        // goals moving in lockstep would stay on top of each other.
                        if (pMovingGoalObject.m_pM2I.m_nSpeedFactor > 0 && ppCols[0].m_pM2I.m_nSpeedFactor > 0 &&
                            pMovingGoalObject.m_pM1I.m_nXSpeed == ppCols[0].m_pM1I.m_nXSpeed && pMovingGoalObject.m_pM1I.m_nYSpeed == ppCols[0].m_pM1I.m_nYSpeed &&
                            !pMovingGoalObject.ObjectIsInBack(ppCols[0]))
                        {
                            // SetSpeedFactor(0, 250) stops the goal and also passes 250. Since
                            // only this goal stops, the other one moves off it.
                            pMovingGoalObject.SetSpeedFactor(0, 250);
                        }
                    }
                }
                // The next check happens 2000 plus m_pRandom.GetInt(1001) timer units later, so
                // successive checks do not fall on a fixed rhythm.
                m_nMovingGoalOverlapCheckDelayTime = 2000 + m_pRandom.GetInt(1001);
            }

            // Check switches

            for (i = 0; i < m_pSwitchObjectList.Count; ++i)
            {
                JObject pObject = m_pSwitchObjectList.ObjectAt(i);
                // For switch objects, m_pCI holds a SwitchInfo.
                SwitchInfo pSwitchInfo = (SwitchInfo)pObject.m_pCI;
                // Only switches with SW flag 1 set are examined. Because && binds tighter than ||,
                // the test reads (type 2 AND toggle time elapsed) OR type 3 OR type 1, so types 1
                // and 3 are checked every frame while type 2 waits for its duration.
                if (pObject.IsSWFlagSet(1))
                {
                    // peg or pressure switch
                    if (pSwitchInfo.m_eType == 2 &&
                         m_pTimer.Elapsed(pSwitchInfo.m_nToggleTime, pSwitchInfo.m_nToggleDuration) ||
                         pSwitchInfo.m_eType == 3 || pSwitchInfo.m_eType == 1)
                    {
                        // is there an object still on the switch ?
                        if (Collide(pObject, null, null, 1, PLAYER_OBJECT_CM | (1 << 21) | (1 << 25)) != 0)
                        {
                            // With null buffers, Collide only counts overlaps with the player or
                            // mask bits 21 and 25. A type 2 switch that is still occupied gets its
                            // timer restarted; any switch with nothing on it is turned off.
                            if (pSwitchInfo.m_eType == 2)
                                RestartTimedSwitch(pObject);
                        }
                        else
                        {
                            // Types 1 and 3 reach this branch on the first frame their switch is
                            // found unoccupied.
                            HandleTurnSwitchOff(pObject);
                        }
                    }
                }
            }

            // check and adjust doors

            for (i = 0; i < m_pOneWayDoorObjectList.Count; ++i)
                CheckOpenCloseDoorAnimationOnly(m_pOneWayDoorObjectList[i]);

            // Doors only have their open or close animation updated here; their blocking
            // collisions are handled through the stagnant passes.
            for (i = 0; i < m_pTwoWayDoorObjectList.Count; ++i)
                CheckOpenCloseDoorAnimationOnly(m_pTwoWayDoorObjectList[i]);

            // Check platforms
            
            for ( i = 0 ; i < m_pOnPlatformObjectList.Count ; i ++ )
            {
                JObject pObject = m_pOnPlatformObjectList.ObjectAt( i ) ;
                // GetMSP looks up the platform by the object's m_nOnPlatformId, and the tests
                // below read its rect directly.
                JObject pMSP    = GetMSP( pObject.m_pM2I.m_nOnPlatformId ) ;
                
                // An object not yet synced (M2 flag 8 clear) is synced as soon as
                // TimeToSyncObjectWithMSP allows, and that takes priority over the exit test.
                if ( !pObject.IsM2FlagSet( 8 ) && TimeToSyncObjectWithMSP( pObject, pMSP ) )
                {
                    SyncObjectWithMSP( pObject, pMSP, true ) ;
                }
                else if ( !pObject.m_sBRect.RectIntersect( pMSP.m_sBRect )  )
                {
                    // The handler receives the current i, and i is then decremented, so the next
                    // iteration looks at the same position again. This keeps the loop correct when
                    // the handler removes that entry.
                    HandleObjectExitedMSP( pObject, pMSP, i-- ) ;
                }
                else if ( pObject.IsM2FlagSet( 8 ) && !pObject.m_sBRect.RectsAreEqual( pMSP.m_sBRect ) )
                {
                    // A synced object whose rect no longer matches its platform's rect exactly is
                    // unsynced instead of removed, because it still overlaps the platform.
                    DeSyncObjectWithMSP( pObject ) ;
                }
            }
            
            // Check all moving objects that are still moving ( have come to a complete stop )
            // due a stagnant object collision.

            for ( i = 0 ; i < m_pBelowGroundMovingObjectList.Count ; i ++ )
            {
                JObject pObject = m_pBelowGroundMovingObjectList.ObjectAt( i );
                // Clearing the stopped-after-collision flag comes first, so the avoidance or stop
                // logic below sees the updated state.
                CheckClearStoppedAfterCollisionFlag( pObject ) ;
                if( pObject.IsM2FlagSet(JObject.DO_COLLISION_AVOIDANCE_OF) )
                {
                    // The rider is looked up before CollisionAvoidance moves the platform, because
                    // the equality test below compares the rider's rect with the platform's rect
                    // after the move.
                    JObject pObject2 = GetFirstObjectOnMSP( pObject.Id() );
                    
                    CollisionAvoidance( pObject, pObject.m_pM2I.m_nBackupCM ) ;

                    // The rider is resynced only if its rect still equals the platform's rect, it
                    // is not a collapsed player, and it is either already synced or both the rider
                    // and the platform have a speed factor of 0.
                    if ( pObject2 != null && pObject2.m_sBRect.RectsAreEqual( pObject.m_sBRect ) && !ObjectIsCollapsedPlayer( pObject2 ) )
                    {
                        if ( pObject2.IsM2FlagSet( 8 ) || ( pObject2.m_pM2I.m_nSpeedFactor == 0 && pObject.m_pM2I.m_nSpeedFactor == 0 ) )
                        {
                            SyncObjectWithMSP( pObject2, pObject, true ) ;
                        }
                    }
                    pObject.ClearM2Flag( BELOW_GROUND_TUNNEL_OBJECT_CM ) ;
                }
                else
                {
                    // Objects without the avoidance flag get the stop check here instead of
                    // avoidance.
                    CheckStopObjectMotion( pObject ) ;
                }
            }
            
            // Above-ground movers get avoidance only; their stop check already happened in the
            // flagged moving pass.
            for ( i = 0 ; i < m_pAboveGroundMovingObjectList.Count ; i ++ )
            {
                JObject pObject = m_pAboveGroundMovingObjectList.ObjectAt( i ) ;
                CheckClearStoppedAfterCollisionFlag( pObject ) ;
                if( pObject.IsM2FlagSet(JObject.DO_COLLISION_AVOIDANCE_OF) )
                {
                    CollisionAvoidance( pObject, pObject.m_pM2I.m_nBackupCM ) ;
                    pObject.ClearM2Flag( BELOW_GROUND_TUNNEL_OBJECT_CM ) ;
                }
            }

            // Check to see if any object or player has exited the tunnel

            for ( i = 0 ; i < m_pInTunnelObjectList.Count ; i ++ )
            {
                JObject pObject = m_pInTunnelObjectList.ObjectAt( i ) ;
                if ( CheckExitTunnel( pObject ) )
                {
                    // Removing at i-- keeps the next object, which shifts down into slot i, from
                    // being skipped.
                    m_pInTunnelObjectList.RemoveAt( i-- ) ;
                }
            }

            // Check the projectile objects for collisions

            for ( i = 0 ; i < m_pProjectileObjectList.Count ; i ++ )
            {
                JObject pObject = m_pProjectileObjectList.ObjectAt( i ) ;

                if ( !pObject.m_sBRect.RectIntersect( m_cView.m_sWorldBRectWC ) )
                {
                    // Flag 32 marks the projectile for removal; CheckCull kills any list entry
                    // with that flag, so an off-world projectile ends without collision tests.
                    pObject.SetFlag( 32 ) ;
                    continue ;
                }
                AARect sBRect = new AARect ( ) ;
                AARect sPrevArea = new AARect ( pObject.m_pM1I.m_sOldBRect ) ;
                // The current rect and the old rect are both reduced to a 16-unit hot spot in the
                // direction of travel given by the X and Y speeds.
                GetDirectionalHotSpotRect ( pObject.m_sBRect, pObject.m_pM1I.m_nXSpeed, pObject.m_pM1I.m_nYSpeed, 16, sBRect ) ;
                GetDirectionalHotSpotRect ( pObject.m_pM1I.m_sOldBRect, pObject.m_pM1I.m_nXSpeed, pObject.m_pM1I.m_nYSpeed, 16, pObject.m_pM1I.m_sOldBRect ) ;
                // Up to 2 hits are gathered against the no-backup mask, and the loop below acts
                // only on the first hit that qualifies, then breaks.
                if ( ( numCol = Collide (pObject, sBRect, ppCol, null, 2, pObject.m_pM2I.m_nNoBackupCM ) ) > 0 )
                    {
                    for ( int j = 0 ; j < numCol ; j ++ )
                    {
                        // For projectiles, m_pCI is read as an AARect; a hit counts only if it
                        // also intersects that rect.
                        if ( ( (AARect)pObject.m_pCI ).RectIntersect ( ppCol[j].m_sBRect ) )
                        {
                            // A shooter that still overlaps the projectile's previous hot spot is
                            // ignored, so a projectile is not stopped by a shooter it was already
                            // overlapping last frame.
                            if ( !( ppCol[j].m_eObjectType == ObjType.SHOOTER_OBJECT && ppCol[j].m_sBRect.RectIntersect ( pObject.m_pM1I.m_sOldBRect ) ) )
                            {
                                AARect sCollisionArea = new AARect ( ppCol[j].m_sBRect ) ;
                                bool   bSoundAssociatedWithImpactFX = true ;
                                if ( IsMonsterObject( ppCol[j].m_eObjectType ) )
                                {
                                    // A monster hit by any projectile is replaced; the -1 index
                                    // makes the replacement look up its own position.
                                    Replace ( m_pMonsterObjectList, ppCol[j], -1 ) ;
                                }
                                else if ( ppCol[j].m_eObjectType == ObjType.PLAYER_OBJECT )
                                {
                                    // The player is hurt only in health state 2, and false for
                                    // moveBackwards means he is not pushed back. The tip depends
                                    // on whether a rocket or another projectile hit him.
                                    if ( GetPlayerHealthState() == 2 )
                                    {
                                        HandlePlayerCollision ( pObject, false, true, false, true ) ;
                                        if ( IsRocketObject ( pObject.m_eObjectType ) )
                                            ActivateTip ( 56 ) ;
                                        else
                                            ActivateTip ( 57 ) ;
                                    }
                                }
                                else if ( IsRocketObject(pObject.m_eObjectType) && ( ppCol[j].m_nCollisionMask & ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM ) != 0 && ObjectCanExplode( ppCol[j].m_eObjectType ) )
                                {
                                    // A rocket destroys an explodable stagnant obstacle. Replacing
                                    // the obstacle means the impact sound is played globally
                                    // instead of at the impact point.
                                    Replace( m_pAboveGroundStagnantObjectList, ppCol[j], -1 );
                                    bSoundAssociatedWithImpactFX = false;
                                }
                                else if ( ppCol[j].m_eObjectType == ObjType.BOMB_OBJECT || ( IsRocketObject(pObject.m_eObjectType) && ppCol[j].m_eObjectType == ObjType.SPIKE_OBJECT ) )
                                {
                                    // A bomb plays its own sound before being replaced; a spike
                                    // hit by a rocket is replaced from the moving list without it.
                                    if ( ppCol[j].m_eObjectType == ObjType.BOMB_OBJECT )
                                        m_pSoundMgr.PlaySound ( 4, 1, true ) ;
                                    Replace ( m_pAboveGroundMovingObjectList, ppCol[j], -1 ) ;
                                    bSoundAssociatedWithImpactFX = false ;
                                }
                                else if ( ppCol[j].m_eObjectType == ObjType.BALL_OBJECT && IsRocketObject ( pObject.m_eObjectType ) )
                                {
                                    HandleRocketHitBall ( pObject, ppCol[j] ) ;
                                }
                                if ( IsRocketObject ( pObject.m_eObjectType ) )
                                {
                                    // Every qualifying rocket hit turns the rocket into an
                                    // exploding rocket, starts its particles and flags the
                                    // original rocket for culling.
                                    CreateReplacementObject ( pObject, ObjType.EXPLODING_ROCKET_OBJECT, 0, 0, false ) ;
                                    SetExplodingRocketParticleSystem ( pObject ) ;
                                    pObject          . SetFlag ( 32 ) ;                                
                                    if ( bSoundAssociatedWithImpactFX )
                                    {
                                        // association exists, play local sound
                                        SoundEventLocal ( 5, pObject.m_sBRect, 2 ) ;
                                    }
                                    else
                                    {
                                        // no association, play only global sound not associated with the impact FX
                                        m_pSoundMgr.PlaySound ( 5, 2, true ) ;
                                    }
                                }
                                else
                                {
                                    // For a laser, a 48-unit hot spot at the hit object's rect is
                                    // merged into sPrevArea, so the restored old rect spans from
                                    // the laser's previous area to the impact.
                                    GetDirectionalHotSpotRect ( sCollisionArea, pObject.m_pM1I.m_nXSpeed, pObject.m_pM1I.m_nYSpeed, 48, sCollisionArea ) ;
                                    sPrevArea.RectSetRectToInclude ( sCollisionArea, sPrevArea ) ;
                                    SetExplodingLaserParticleSystem ( pObject ) ;
                                    pObject          . SetFlag ( 32 ) ;
                                }
                                // The first qualifying hit ends the projectile, so a second hit in
                                // ppCol is never processed.
                                break ;
                            }
                        }
                    }
                }
                pObject.m_pM1I.m_sOldBRect.RectSet ( sPrevArea ) ;
            }

            CheckFanPathsForObstacles () ;

            // This must always come last , after the player and all other objects are tested so that we force the player to the 
            // turn pos and stop him when we determine he has hit a monster

            for ( i = 0 ; i < m_pMonsterObjectList.Count ; i ++ )
            {
                JObject pObject = m_pMonsterObjectList.ObjectAt( i ) ;

                // NOTE we add the 8 to make sure there is a collision for a monster moving toward a sitting player  
                if ( ( m_pPlayerObject.m_nCollisionMask & PLAYER_OBJECT_CM ) != 0 && m_pPlayerObject.m_sBRect.RectIntersect ( pObject.m_sBRect , 8, 8 ) )
                {
                    // MONSTER_2 always hurts the player. Any other monster hurts him only if he is
                    // fully stopped (speed factor 0 and not moved) or synced to a platform (M2
                    // flag 8); otherwise a moving player destroys that monster.
                    if ( pObject.m_eObjectType == ObjType.MONSTER_2_OBJECT || ( m_pPlayerObject.m_pM2I.m_nSpeedFactor == 0 && !m_pPlayerObject.Moved ( ) ) || m_pPlayerObject.IsM2FlagSet ( 8 ) )
                    {
                        // Even when the player is not in health state 2, the monster is still
                        // stopped and the tip still shows.
                        if ( GetPlayerHealthState() == 2 )
                            HandlePlayerCollision ( pObject, false, true, false, true ) ;
                        if ( pObject.m_pM2I.m_nSpeedFactor != 0 )
                            pObject.SetSpeedFactor ( 0 ) ;
                        if ( pObject.m_eObjectType == ObjType.MONSTER_2_OBJECT )
                            ActivateTip ( 12 ) ;
                        else
                            ActivateTip ( 11 ) ;
                    }
                    else
                    {
                        // The -1 index makes the replacement locate the monster in the list
                        // itself.
                        Replace ( m_pMonsterObjectList, pObject, -1 ) ;
                    }
                }
                // No-backup collisions are checked for every monster, whether or not it touched
                // the player.
                CheckForNoBackupCollisions ( pObject ) ;
            }

            for ( i = 0 ; i < m_pBelowGroundMovingObjectList.Count ; i ++ )
            {
                CheckForNoBackupCollisions ( m_pBelowGroundMovingObjectList.ObjectAt ( i ) ) ;
            }

            CheckForNoBackupCollisions ( m_pPlayerObject ) ;

            pIndex [ 0 ] = 0 ;
            while ( pIndex [ 0 ] < m_pAboveGroundMovingObjectList.Count )
            {
                // Only the above-ground list passes pIndex to this check, so that handler can
                // change the loop position, as in the earlier passes.
                CheckForNoBackupCollisions ( m_pAboveGroundMovingObjectList.ObjectAt ( pIndex [ 0 ] ), pIndex ) ;
                ++ pIndex [ 0 ] ;
            }

            for ( i = 0 ; i < m_pWedgeObjectList.Count ; i ++ )
            {
                JObject pObject = m_pWedgeObjectList.ObjectAt ( i ) ;
                // For wedge objects, m_pCI holds a WedgeInfo.
                WedgeInfo pWedgeInfo = (WedgeInfo) pObject.m_pCI ;
                // A pending rotation (next frame set index other than 127) is applied only when no
                // moving object is inside the wedge; otherwise it waits for a later frame.
                if ( pWedgeInfo.m_nNextFrameSetIndex != 127 && !IsMovingObjectInsideWedge ( pObject ) )
                {
                    RotateWedge ( pObject, pWedgeInfo.m_nNextFrameSetIndex ) ;
                }
            }
        
            for ( i = 0 ; i < m_pPowerUpObjectList.Count ; i ++ )
            {
                // The 4, 4 arguments are passed to the intersect test, as with the 8, 8 used for
                // monsters. Only the three points power-up types react here; any other type
                // touched is left alone.
                if ( m_pPlayerObject.m_sBRect.RectIntersect ( m_pPowerUpObjectList.ObjectAt( i ).m_sBRect, 4, 4 ) )
                {
                    switch ( m_pPowerUpObjectList.ObjectAt ( i ).m_eObjectType ) 
                    {
                    case ObjType.S_POINTS_POWER_UP_OBJECT:
                    case ObjType.M_POINTS_POWER_UP_OBJECT:
                    case ObjType.L_POINTS_POWER_UP_OBJECT:
                        // The known index i is passed to Replace, so the list does not need to be
                        // searched.
                        Replace ( m_pPowerUpObjectList, m_pPowerUpObjectList.ObjectAt ( i ), i ) ;
                        ActivateTip ( 60 ) ;
                        break;
                    }
                }
            }
        }
        else
        {
            CheckFanPathsForObstacles () ;
        }

        // When the combo meter times out, a stored free move is spent instead of a reset. For
        // example, with m_freeMoves at 2 it drops to 1, m_rollScore becomes 1, and m_combo is
        // kept.
        if ( TimeToResetComboMeter ( ) )
        {
            // use up a free move before resetting the combo
            if ( m_freeMoves > 0 )
            {
                m_freeMoves-- ;
                m_rollScore = 1 ;
            }
            else
            {
                m_combo     = 0 ;
            }
        }
        
        // The level-beaten effect starts once both goal lists are empty, flag 2 on the great-job
        // object is clear and the effect has not been created yet.
        if (  m_pStagnantGoalObjectList . Count == 0
           && m_pMovingGoalObjectList   . Count == 0
           && ( m_cGreatJobGObject.m_pSMI.m_nFlags & 2 ) == 0
           && !m_beatLevelParticleSystemCreated )
        {
            SetBeatLevelParticleSystem ( m_cView.m_sWindowBRectWC ) ;
        }

        // This runs on every frame, including after the last coin is collected.
        UpdateGraphicalObjectTextAndMotion () ;
    }

    /// <summary>
    /// Builds the area tip boxes may use from the UI window rect, inset by an 8-unit gap plus the
    /// left overlay button's height. The player's center is converted from game-camera to UI-camera
    /// canvas coordinates and passed as the tip anchor.
    /// </summary>
    public void SetTipBRects ()
    {
        AARect sBRect = new AARect ( m_cView.m_sUIWindowBRectSC ) ;
        sBRect . RectInset ( 0, 0, 8/*gap*/ + AGR.get().m_leftOverlayButton.m_sBRect.dy, 0 ) ;
        Vector3 ptTipPosPreview = new Vector3( m_pPlayerObject.m_sBRect.RectGetCX(), m_pPlayerObject.m_sBRect.RectGetCY() );
        ptTipPosPreview = UnityUtils.ConvertGameCamCanvasToUICamCanvas( ptTipPosPreview );
        m_pTipMgr.SetActiveTipBRects ( (int)ptTipPosPreview.x, (int)ptTipPosPreview.y, 1, sBRect ) ;
    }

    /// <summary>
    /// Short form used by the collision code: no delay, with the standard minimum and maximum
    /// display durations.
    /// </summary>
    public void ActivateTip ( int index )
    {
        ActivateTip ( index, 0 /*no delay*/, 250 /*0.25sec min disp*/, 4000 /*4.0sec max disp*/ );
    }

    public void ActivateTip ( int index, int delay, int minDuration, int maxDuration )
    {
        // The tip manager decides, using the current score group and level, whether this tip may
        // show; if it refuses, nothing happens.
        if ( m_pTipMgr.CanActivateTip ( index, m_pScoreMgr.Group(), m_pScoreMgr.Level() ) )
        {
            m_pTipMgr.ActivateTip ( index, delay, minDuration, maxDuration ) ;
        }
    }

    /// <summary>
    /// Restarts the collide-animation object's frames. For a single spring it first picks the frame
    /// set by the colliding object's direction: Y speed below 0 gives set 0, above 0 gives set 1,
    /// otherwise X speed below 0 gives set 2 and anything else set 3. For example, X speed 5 and Y
    /// speed 0 selects set 3.
    /// </summary>
    public void StartCollisionAnimation ( JObject obj, JObject collideAnimObject )
    {
        if ( collideAnimObject.m_eObjectType == ObjType.SINGLE_SPRING_OBJECT )
        {
            if ( obj.m_pM1I.m_nYSpeed < 0 )
                collideAnimObject.SetFrameSet ( 0 ) ;
            else if ( obj.m_pM1I.m_nYSpeed > 0 )    
                collideAnimObject.SetFrameSet ( 1 ) ;
            else if ( obj.m_pM1I.m_nXSpeed < 0 )
                collideAnimObject.SetFrameSet ( 2 ) ;
            else
                collideAnimObject.SetFrameSet ( 3 ) ;
        }
        collideAnimObject       . m_pAI . m_nCurrentFrame        = 0 ;
        // The last frame time is set so the next frame is due one unit after now. With a time of
        // 1000 and a frame interval of 100, the value is 901, clamped at 0 when the time is below
        // the interval.
        collideAnimObject       . m_pAI . m_nLastFrameTimeOrDist  = System.Math.Max ( m_pTimer.Time() - collideAnimObject.m_pAI.m_nFrameInterval + 1, 0 ) ;
        // Objects with no M1I are added to the animated stagnant list so the restarted animation
        // is advanced.
        if ( collideAnimObject .m_pM1I == null )
            m_pAnimStagnantObjectList . Add ( collideAnimObject ) ;
    }

    /// <summary>
    /// Applies the player's response to a hit in a fixed order: back off, clear turns, spring
    /// animation, speed reversal, stop or resume, fatal handling, sound and effects, then shaking
    /// the hit object.
    /// </summary>
    public void HandlePlayerCollision ( JObject collideObject, bool moveBackwards, bool stop, bool reverseSpeed, bool isFatal, bool fatalCollisionTurnsPlayer = true )
    {
        if ( moveBackwards )
        {
            // With no collide object, the world rect is used as the thing to back away from, which
            // matches the boundary call in CollisionDetection.
            m_pPlayerObject    . MoveBackward ( collideObject, collideObject != null ? collideObject.m_sBRect : m_cView.m_sWorldBRectWC ) ;
            // Setting M2 flag 4 here is what puts the player into the first moving-versus-moving
            // pass.
            m_pPlayerObject    . SetM2Flag ( 4 ) ;
        }
        m_pPlayerObject    . ClearTurns ( ) ;
        if ( collideObject != null && collideObject.m_eObjectType == ObjType.SINGLE_SPRING_OBJECT && reverseSpeed )
        {
            StartCollisionAnimation ( m_pPlayerObject, collideObject ) ;
        }
        if ( reverseSpeed )
        {
            ReverseObjectSpeed ( m_pPlayerObject ) ;
        }
        // A backed-off, non-fatal stop goes through SetStopMotionFlag. A fatal stop, or a stop
        // without a back-off, zeroes the speed factor at once, and a non-stopping hit such as a
        // bounce sets it to 100.
        if ( m_pPlayerObject.IsM2FlagSet ( 4 )
          && stop && !isFatal )
        {
            SetStopMotionFlag ( m_pPlayerObject, null ) ;
        }
        else if ( stop )
        {
            m_pPlayerObject    . SetSpeedFactor ( 0 ) ;
        }
        else
        {
            m_pPlayerObject    . SetSpeedFactor ( 100 ) ;
        }
        if ( stop && isFatal )
        {
            CancelObjectTurns    ( m_pPlayerObject ) ;
            // On a fatal stop, pending turns are cancelled and the linked first turn is reset to
            // 0, 0.
            SetLinkedObjectFirstTurn ( m_pPlayerObject, 0, 0 ) ;
        }
        if ( isFatal )
        {
            if ( fatalCollisionTurnsPlayer && collideObject.m_pM1I != null )
            {
                // The player is turned to face against the collide object's motion, but only if
                // that object can move and is not stopped. For example, a monster with X speed 3
                // and Y speed 0 sets the player's direction to -DIR(3), -DIR(0).
                if ( collideObject.m_pM2I == null || collideObject.m_pM2I.m_nSpeedFactor > 0 )
                {
                    m_pPlayerObject    . SetSpeedDir ( -Dfn.DIR(collideObject.m_pM1I.m_nXSpeed), -Dfn.DIR(collideObject.m_pM1I.m_nYSpeed ) ) ;
                }
            }
            // Health state 0 is set with the current time, score time updates are paused and the
            // buttons are disabled from now on.
            m_pPlayerObject    . SetHealthState ( 0,  0, m_pTimer.Time ( ), -1 ) ;
            m_pScoreMgr        . SetUpdateTime ( false ) ;
            SetButtonsDisabled ( m_pTimer.Time(), -1 ) ;
            m_pPlayerObject    . ClearM2Flag ( 8 ) ;
        }
        if ( isFatal )
        {
            m_pSoundMgr . PlaySound ( 0, 1, true ) ;
        }
        else if ( !reverseSpeed )
        {
            // Bounces skip the collision sound and particles; the spring case in
            // CollisionDetection plays its own sound instead.
            PlayCollisionSound ( collideObject ) ;
            SetCollisionParticleSystem ( m_pPlayerObject, collideObject ) ;
        }
        // The hit object shakes for 300 only when the player is not synced to a platform, the
        // object has no M3I, it is not moving, and it is neither a hedge nor a wall.
        if ( !m_pPlayerObject.IsM2FlagSet ( 8 ) && collideObject != null && collideObject.m_pM3I == null )
        {
            if ( collideObject.m_pM2I==null || collideObject.m_pM2I.m_nSpeedFactor == 0 )
            {
              if( !IsHedgeOrWallObject( collideObject.m_eObjectType ) )
              { // means no hedge nor wall
                collideObject  . TriggerShake ( 300 ) ;
              }
            }
        }
    }
    
    /// <summary>
    /// Swaps only the positions and the X and Y speeds of two objects; their sizes and all other
    /// state stay with each object.
    /// </summary>
    public void SwapInfo ( JObject object1, JObject object2 )
    {
        int temp ;
        temp                 = object1.m_sBRect.x ;
        object1.m_sBRect.x   = object2.m_sBRect.x ;
        object2.m_sBRect.x   = temp ;
        temp                 = object1.m_sBRect.y ;
        object1.m_sBRect.y   = object2.m_sBRect.y ;
        object2.m_sBRect.y   = temp ;
        temp                 = object1.m_pM1I.m_nXSpeed ;
        object1.m_pM1I.m_nXSpeed = object2.m_pM1I.m_nXSpeed ;
        // The casts are needed because temp is an int and the speed fields are stored as short.
        object2.m_pM1I.m_nXSpeed = (short) temp ;
        temp                 = object1.m_pM1I.m_nYSpeed ;
        object1.m_pM1I.m_nYSpeed = object2.m_pM1I.m_nYSpeed ;
        object2.m_pM1I.m_nYSpeed = (short) temp ;
    }
    
    private void StopMovingObject ( JObject obj )
    {
        // Stopping here means setting the speed factor to 0; the speeds themselves are not
        // changed.
        obj.SetSpeedFactor ( 0 ) ;
    }
    
    private void StopMovingObjectList ( ObjectList list )
    {
        for ( int i = 0 ; i < list.Count ; i ++ )
            StopMovingObject ( list.ObjectAt ( i ) ) ;
    }
    
    /// <summary>
    /// Every list of moving objects is stopped, plus the player, who is not part of any of these
    /// lists.
    /// </summary>
    private void StopAllMovingObjects ( ) 
    {
        StopMovingObjectList ( m_pMonsterObjectList ) ;
        StopMovingObjectList ( m_pBelowGroundMovingObjectList ) ;
        StopMovingObjectList ( m_pAboveGroundMovingObjectList ) ;
        StopMovingObjectList ( m_pProjectileObjectList ) ;
        StopMovingObject ( m_pPlayerObject ) ;
    }
    
    /// <summary>
    /// Decides whether the entry at index should be removed: it is flagged with 32, its lifetime
    /// has run out, or a one-shot animation has shown its last frame and the next frame is due. It
    /// returns the index minus one when the entry was removed, so the caller's i++ revisits that
    /// slot; for example, culling at index 3 returns 2.
    /// </summary>
    private int CheckCull ( ObjectList list, int index )
    {
        bool cullMe = false ;
        if ( list.ObjectAt ( index ).IsFlagSet ( 32 ) )
        {
            cullMe = true ;
        }
        else
        if ( list.ObjectAt ( index ).IsLFlagSet ( 1 ) && m_pTimer.Time() - list.ObjectAt ( index ).m_pLI.m_nBirthTime > list.ObjectAt ( index ).m_pLI.m_nLifeTime )
        {
            if ( IsOneTimeUsePowerUp ( list.ObjectAt ( index ).m_eObjectType ) )
                // Replace a power up the player has missed.
                ReplacePowerUpChoices ( ObjType._NO_OBJECT, list.ObjectAt ( index ).m_eObjectType, 1 ) ;
            cullMe = true ;
        }
        else if ( list.ObjectAt ( index ).IsAFlagSet ( 1 ) 
               && list.ObjectAt ( index ).m_pAI.m_nCurrentFrame == list.ObjectAt ( index ).m_pAI.m_nFrameCount - 1 
               && list.ObjectAt ( index ).TimeForNewAnimFrame () )
        {
            cullMe = true ;
        }
        if ( cullMe )
        {
            // Objects with the switch bits set are returned to the spare pool instead of being
            // killed.
            if ( ( list.ObjectAt ( index ).m_nFlags & SWITCH_OBJECT_CM ) != 0 )
                PushSpareObject ( list, index-- ) ;
            else
                Kill            ( list, list.ObjectAt ( index ), index-- ) ;
        }
        return index ;
    }

    /// <summary>
    /// Returns the object's position in the list by reference comparison, or list.Count if the
    /// object is not in the list.
    /// </summary>
    private int GetListIndex ( ObjectList list, JObject obj )
    {
        int i ;
        for ( i = 0 ; i < list.Count ; i ++ )
        {
            if ( list.ObjectAt ( i ) == obj )
                break ;
        }
        return i ;
    }
    
    private void Kill ( ObjectList list, JObject obj, int index )
    {
        // A negative index means the caller does not know the position, so it is looked up.
        if ( index < 0 )
        {
            index = GetListIndex ( list, obj ) ;
        }
        // Objects with flag 8 have an indicator, which is killed first.
        if ( obj.IsFlagSet ( 8 ) )
        {
            KillIndicator ( obj ) ;
        }
        // The object is released and its sound stopped before it is removed from the list.
        obj.ReleaseObject ( ) ;
        m_pSoundMgr.StopSound ( obj ) ;
        list.RemoveAt ( index ) ;
    }
    
    /// <summary>
    /// Finds the indicator whose m_pCI refers to obj and kills it; only the first match is removed.
    /// </summary>
    public void KillIndicator ( JObject obj )
    {
        for ( int i = 0 ; i < m_pIndicatorObjectList.Count ; i ++ )
        {
            if ( (JObject) m_pIndicatorObjectList.ObjectAt(i).m_pCI == obj )
            {
                Kill ( m_pIndicatorObjectList, m_pIndicatorObjectList.ObjectAt(i), i );
                break ;
            }
        }
    }

    public bool NeedToKillPlayerArrows () 
    {
        // Arrows are cleared only while there are some and the timer is running.
        return m_nNumPlayerArrows > 0 && !m_pTimer.Paused () ; 
    }
    
    public void KillPlayerArrows ()
    {
        for ( int i = 0 ; i < m_pAboveGroundSpecialObjectList.Count ; i ++ )
        {
            // Arrows already flagged 32 are skipped, so m_nNumPlayerArrows drops only once per
            // arrow even if this runs again before the cull removes them.
            if ( !m_pAboveGroundSpecialObjectList.ObjectAt ( i ).IsFlagSet ( 32 ) && m_pAboveGroundSpecialObjectList.ObjectAt ( i ).m_eObjectType == ObjType.ARROW_OBJECT )
            {
                m_pAboveGroundSpecialObjectList.ObjectAt ( i ) . SetFlag ( 32 ) ;
                m_nNumPlayerArrows -- ;
            }
        }
    }

    /// <summary>
    /// Maps a combo level to a coin score from a fixed table, for example combo 4 gives 750.
    /// </summary>
    public int GetCoinScore ( int combo )
    {
        switch( combo )
        {
        case 1:
            return 100 ;
        case 2:
            return 250 ;
        case 3:
            return 500 ;
        case 4:
            return 750 ;
        case 5:
            return 1000 ;
        case 6:
            return 1500 ;
        case 7:
            return 2000 ;
        case 8:
            return 3000 ;
        case 9:
            return 4000 ;
        case 10:
            return 5000;
        default:
            // Any value outside 1 to 10 is computed from the m_combo field rather than the combo
            // argument. For example, m_combo 13 gives 6000 + 2 * 1000 = 8000.
            return 6000 + (m_combo - 11) * 1000;
        }
    }
}
