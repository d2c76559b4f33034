using System;

using UnityEngine;

public partial class JObjectManager
{
    /// <summary>
    /// Each section reads and writes m_pTimer-based timestamps. A section that finds its interval
    /// has not elapsed simply waits for a later call, so nothing here blocks or loops on time.
    /// </summary>
    public void UpdateData()
    {
        // A negative m_nButtonsDisabledDuration keeps the buttons disabled until some other code
        // enables them. The tunnel jump below uses this by passing -1 to SetButtonsDisabled.
        if (m_bButtonsDisabled && m_nButtonsDisabledDuration >= 0 &&
            m_pTimer.Elapsed(m_nButtonsDisabledTime, m_nButtonsDisabledDuration))
        {
            // The timestamp is refreshed before SetButtonsEnabled so that the stored time marks
            // when the buttons came back.
            m_nButtonsDisabledTime = m_pTimer.Time();
            SetButtonsEnabled();
        }

        if (WillBeDead())
        {
            // The null check makes the ghost a one-off. It appears no sooner than 1000 ms after
            // the health state time stored in the player's m_pCI, read as HealthStateInfo.
            if (m_pPlayerGhostObject == null &&
                m_pTimer.Elapsed(
                ((HealthStateInfo)(m_pPlayerObject.m_pCI)).m_nHealthStateTime, 1000))
            {
                CreatePlayerGhostObject();
            }

            // The splash fires once, when flag 1 is set, the animation sits on its last frame
            // (m_nFrameCount - 1) and the speed factor has reached zero. Clearing flag 1
            // afterwards stops later calls from repeating it.
            if (m_pPlayerObject.IsM2FlagSet(1) &&
                m_pPlayerObject.m_pAI.m_nCurrentFrame == m_pPlayerObject.m_pAI.m_nFrameCount - 1 &&
                m_pPlayerObject.m_pM2I.m_nSpeedFactor == 0)
            {
                SetWaterOrLavaSplashParticleSystem(m_pPlayerObject);
                m_pPlayerObject.ClearM2Flag(1);
            }
        }

        int i, j;

        for (i = 0; i < m_pBelowGroundSpecialObjectList.Count; i++)
        {
            JObject pObject = m_pBelowGroundSpecialObjectList.ObjectAt(i);

            // This uses the same last-frame-and-stopped test as the player splash above, applied
            // to every below-ground special object.
            if (pObject.IsM2FlagSet(1) &&
                pObject.m_pAI.m_nCurrentFrame == pObject.m_pAI.m_nFrameCount - 1 &&
                pObject.m_pM2I.m_nSpeedFactor == 0)
            {
                // Only the colour table depends on the object type. Bombs and balls get their own
                // colours, every other type uses the block colours, and the remaining arguments
                // are identical.
                if (pObject.m_eObjectType == ObjType.BOMB_OBJECT)
                {
                    CreateFloatyObject(pObject, 50, Dfn.BOMB_FLOATY_TEXT_COLORS, 300, 2000);
                }
                else if (pObject.m_eObjectType == ObjType.BALL_OBJECT)
                {
                    CreateFloatyObject(pObject, 50, Dfn.BALL_FLOATY_TEXT_COLORS, 300, 2000);
                }
                else
                {
                    CreateFloatyObject(pObject, 50, Dfn.BLOCK_FLOATY_TEXT_COLORS, 300, 2000);
                }

                SetWaterOrLavaSplashParticleSystem(pObject);
                pObject.ClearM2Flag(1);
            }
        }

        // Shooters and retracting spikes stop updating once m_bGotLastCoin is true.
        if (!m_bGotLastCoin)
        {
            for (i = 0; i < m_pShooterObjectList.Count; i++)
            {
                JObject pObject = m_pShooterObjectList.ObjectAt(i);

                if (pObject.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
                {
                    continue;
                }

                // A shooter that is not rapid-fire is held while it rotates (m_rotateDuration
                // nonzero). Rapid-fire shooters keep firing during rotation.
                if (!IsRapidFireShooter(pObject) && pObject.m_rotateDuration != 0)
                {
                    continue;
                }

                ShooterInfo pCI = (ShooterInfo)(pObject.m_pCI);

                int shotInterval;

                // The current shot picks the wait before the next shot. For example, with
                // m_nNumRapidFireShots = 3: shot -1 waits m_nFirstShotDelay, shots 0 and 1 wait
                // the short interval, shot 2 waits the long one, and the counter then wraps to 0.
                // With m_nNumRapidFireShots = 1, every shot after the first waits the long
                // interval.
                if (pCI.m_nCurrentShot < 0)
                {
                    shotInterval = pCI.m_nFirstShotDelay;
                }
                else if (pCI.m_nCurrentShot < pCI.m_nNumRapidFireShots - 1)
                {
                    shotInterval = pCI.m_nShortShotInterval;
                }
                else
                {
                    shotInterval = pCI.m_nLongShotInterval;
                }

                // A negative interval disables the shooter for this phase of its cycle.
                if (shotInterval < 0 ||
                    !m_pTimer.Elapsed(pCI.m_nLastShotTime, shotInterval))
                {
                    continue;
                }

                AARect projectileBRect = new AARect();
                AARect bulletPathBRect = new AARect();

                ObjType projectileObjectType;

                bool shootingLaser = (pCI.m_eProjectileType == JObject.BULLET_PT);

                // The shot time is stamped before anything is spawned, so the next interval is
                // measured from the moment of firing.
                pCI.m_nLastShotTime = m_pTimer.Time();

                if (shootingLaser)
                {
                    SetObjectPathRect(pObject, bulletPathBRect, 0, 20, 0);
                }
                else
                {
                    SetObjectPathRect(pObject, bulletPathBRect, -16, 40, 8);
                }

                // The low two bits of m_nFrameSetIndex choose the firing axis and sign. Index 0
                // fires with speed (0, -260), 1 with (0, 260), 2 with (-260, 0) and 3 with (260,
                // 0). Vertical projectile types are used for 0 and 1, horizontal ones for 2 and 3.
                if (pObject.m_nFrameSetIndex % 4 <= 1)
                {
                    projectileObjectType = shootingLaser ? ObjType.VERT_PROJECTILE_OBJECT :
                        ObjType.VERT_ROCKET_OBJECT;
                    // The projectile rect takes the image size first, because
                    // RectAlignRect1InRect2 positions it inside the shooter's rect using that
                    // size.
                    projectileBRect.dx = m_pGameImageMgr.GetObjectImageWidth(projectileObjectType);
                    projectileBRect.dy = m_pGameImageMgr.GetObjectImageHeight(projectileObjectType);

                    if (pObject.m_nFrameSetIndex % 4 == 0)
                    {
                        projectileBRect.RectAlignRect1InRect2(pObject.m_sBRect,
                            1, 0, 0, shootingLaser ? 0 : -16);
                        CreateProjectileObjectXY(projectileObjectType, 0,
                            projectileBRect.x, projectileBRect.y, 0, -260, bulletPathBRect);
                    }
                    else
                    {
                        projectileBRect.RectAlignRect1InRect2(pObject.m_sBRect,
                            1, 2, 0, shootingLaser ? 20 : 40);
                        CreateProjectileObjectXY(projectileObjectType, 1,
                            projectileBRect.x, projectileBRect.y, 0, 260, bulletPathBRect);
                    }
                }
                else
                {
                    projectileObjectType = shootingLaser ? ObjType.HORIZ_PROJECTILE_OBJECT :
                        ObjType.HORIZ_ROCKET_OBJECT;
                    projectileBRect.dx = m_pGameImageMgr.GetObjectImageWidth(projectileObjectType);
                    projectileBRect.dy = m_pGameImageMgr.GetObjectImageHeight(projectileObjectType);

                    if (pObject.m_nFrameSetIndex % 4 == 2)
                    {
                        projectileBRect.RectAlignRect1InRect2(pObject.m_sBRect,
                            0, 1, shootingLaser ? 0 : 8, 0);
                        CreateProjectileObjectXY(projectileObjectType, 0,
                            projectileBRect.x, projectileBRect.y, -260, 0, bulletPathBRect);
                    }
                    else
                    {
                        projectileBRect.RectAlignRect1InRect2(pObject.m_sBRect,
                            2, 1, shootingLaser ? 0 : 8, 0);
                        CreateProjectileObjectXY(projectileObjectType, 1,
                            projectileBRect.x, projectileBRect.y, 260, 0, bulletPathBRect);
                    }
                }

                // Don't play sound effect for rapid fire shooter.
                if (pCI.m_nLongShotInterval >= 500)
                {
                    if (shootingLaser)
                    {
                        SoundEventLocal(16, pObject.m_sBRect, 2);
                    }
                    else
                    {
                        SoundEventLocal(37, pObject.m_sBRect, 2);
                    }
                }

                // Flag 2 is the same flag that CollideWithStagnantObjects sets on hit tiles when
                // setRedrawFlags is true.
                pObject.SetFlag(2);

                // After wrapping, the counter restarts at 0 rather than -1, so this code applies
                // m_nFirstShotDelay only before the very first shot.
                pCI.m_nCurrentShot++;
                if (pCI.m_nCurrentShot == pCI.m_nNumRapidFireShots)
                {
                    pCI.m_nCurrentShot = 0;
                }

                // The animation restarts only when the shooter is not rotating, leaving rotation
                // frames untouched.
                if (pObject.m_rotateDuration == 0)
                {
                    pObject.ResetAnimation();
                }

                if (shootingLaser)
                {
                    SetFireLaserParticleSystem(pObject);
                }
                else
                {
                    SetFireRocketParticleSystem(pObject);
                }
            }

            // A retracting spike alternates between two states. While its
            // BELOW_GROUND_TUNNEL_OBJECT_CM flag is set it waits m_nRaisedInterval and is then
            // closed. Otherwise it waits m_nLoweredInterval and is then opened.
            for (i = 0; i < m_pRetractingSpikesObjectList.Count; i++)
            {
                JObject pObject = m_pRetractingSpikesObjectList.ObjectAt(i);
                RetractingSpikesInfo pCI = (RetractingSpikesInfo)(pObject.m_pCI);

                int toggleInterval;

                // m_nToggleTime of 0 marks a spike that has not toggled yet, so its first wait is
                // m_nInitialDelay.
                if (pCI.m_nToggleTime == 0)
                {
                    toggleInterval = pCI.m_nInitialDelay;
                }
                else if (pObject.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM))
                {
                    toggleInterval = pCI.m_nRaisedInterval;
                }
                else
                {
                    toggleInterval = pCI.m_nLoweredInterval;
                }

                // Requiring Time() > 0 keeps the stored toggle time nonzero, so the zero marker
                // for "not toggled yet" is never written back by a real toggle. A negative
                // interval holds the spike in its current state.
                if (toggleInterval >= 0 && m_pTimer.Time() > 0 && m_pTimer.Elapsed(pCI.m_nToggleTime, toggleInterval))
                {
                    pCI.m_nToggleTime = m_pTimer.Time();
                    if (pObject.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM))
                    {
                        CloseObject(pObject, false);
                        SoundEventLocal(9, pObject.m_sBRect, 2);
                    }
                    else
                    {
                        OpenObject(pObject, false);
                        SoundEventLocal(10, pObject.m_sBRect, 2);
                    }
                }
            }
        }

        // This is a weighted draw: rnd falls in [0, m_nNumPowerUpChoices) and the loop finds the
        // slot whose running count range contains it. For example, with counts {2, 1, 0, 3} and a
        // total of 6, rnd 0–1 picks slot 0, rnd 2 picks slot 1, and rnd 3–5 picks slot 3; slot 2,
        // with count 0, is never picked.
        if (m_nNumPowerUpChoices > 0 && m_pTimer.Elapsed(m_nLastPowerUpCreationTime, m_nPowerUpCreationDelayTime))
        {
            int rnd = m_pRandom.GetInt((int)m_nNumPowerUpChoices);
            int cum;

            cum = 0;
            for (i = 0; i < 4; i++)
            {
                if (rnd < cum + m_pPowerUpChoices[i].m_nCount)
                {
                    break;
                }
                cum += m_pPowerUpChoices[i].m_nCount;
            }

            if (m_pPowerUpChoices[i].m_eType != ObjType._NO_OBJECT)
            {
                int[] xy = new int[2];
                int filter = 47071208;

                // If no location is found, the creation time is left untouched, so the same draw
                // is retried on the next call instead of waiting a full delay.
                if (FindValidRandomLocation(Dfn.SQUARE_SIZE, Dfn.SQUARE_SIZE,
                    50, filter, xy))
                {
                    CreatePowerUpObjectXY(m_pPowerUpChoices[i].m_eType, xy[0], xy[1], false);

                    // Update counts if only one power-up appearance is allowed.
                    if (IsOneTimeUsePowerUp(m_pPowerUpChoices[i].m_eType))
                    {
                        m_pPowerUpChoices[i].m_nCount--;
                        // One unit of weight moves from the chosen slot to slot 3. This keeps the
                        // counts summing to m_nNumPowerUpChoices, so the next draw still covers
                        // the whole range.
                        m_pPowerUpChoices[3].m_nCount++;
                    }

                    m_nLastPowerUpCreationTime = m_pTimer.Time();
                    m_nPowerUpCreationDelayTime = GetPowerUpCreationDelayTime();
                }
            }
            else
            {
                // Try again later if a power-up object cannot be created for "none" power-up.
                m_nLastPowerUpCreationTime = m_pTimer.Time();
                m_nPowerUpCreationDelayTime = GetPowerUpCreationDelayTime();
            }
        }

        if (!m_bGotLastCoin)
        {
            // Platform syncing runs only when there are below-ground moving objects. The loop
            // starts at -1 so that the player is handled first, ahead of the above-ground movers.
            if (m_pBelowGroundMovingObjectList.Count > 0)
            {
                for (i = -1; i < m_pAboveGroundMovingObjectList.Count; i++)
                {
                    JObject pObject = (i < 0) ? m_pPlayerObject : m_pAboveGroundMovingObjectList.ObjectAt(i);
                    // Objects that have an m_pM3I are left out of platform syncing.
                    if (pObject.m_pM3I != null)
                    {
                        continue;
                    }

                    // When m_nOnPlatformId is 255, the object is only synced if it moved this step
                    // and a collision test finds a BELOW_GROUND_MOVING_OBJECT_CM object under it.
                    // With any other id, the platform is looked up directly by GetMSP, unless M2
                    // flag 8 is set.
                    if (pObject.m_pM2I.m_nOnPlatformId == 255)
                    {
                        if (pObject.Moved())
                        {
                            JObject[] collideObject = new JObject[1];
                            // A maximum of 1 means only the first hit is kept, in
                            // collideObject[0].
                            if (Collide(pObject, collideObject, null, 1, BELOW_GROUND_MOVING_OBJECT_CM) > 0 &&
                                TimeToSyncObjectWithMSP(pObject, collideObject[0]))
                            {
                                BackupObject1AndObject2(pObject, collideObject[0], collideObject[0].m_sBRect, true);
                            }
                        }
                    }
                    else if (!pObject.IsM2FlagSet(8))
                    {
                        JObject pMSP = GetMSP(pObject.m_pM2I.m_nOnPlatformId);
                        if (TimeToSyncObjectWithMSP(pObject, pMSP))
                        {
                            BackupObject1AndObject2(pObject, pMSP, pMSP.m_sBRect, true);
                        }
                    }
                }
            }

            // Objects inside a tunnel are moved to its partner tunnel once they have stopped,
            // meaning the speed factor is 0 and a tunnel has been entered.
            for (i = 0; i < m_pInTunnelObjectList.Count; i++)
            {
                JObject pObject = m_pInTunnelObjectList.ObjectAt(i);
                if (pObject.m_pM2I.m_nEnteredTunnelId != 255 &&
                    pObject.m_pM2I.m_nSpeedFactor == 0)
                {
                    // Tunnels are paired as 2n and 2n + 1. For example, entered id 4 gives 4 / 2 *
                    // 2 + (1 - 0) = 5, and entered id 5 gives 4 + (1 - 1) = 4.
                    int targetTunnelId = (pObject.m_pM2I.m_nEnteredTunnelId / 2) * 2 + (1 - pObject.m_pM2I.m_nEnteredTunnelId % 2);

                    for (j = 0; j < m_pTunnelObjectList.Count; j++)
                    {
                        JObject pTunnelObject = m_pTunnelObjectList.ObjectAt(j);
                        if (pTunnelObject.Id() == targetTunnelId)
                        {
                            // targetDist is the distance between the entry object's corner and the
                            // exit tunnel's corner. It later sets how long the object stays hidden
                            // in the tunnel.
                            int targetDist = Util.GetMagnitudeSqrt(pObject.m_sBRect.x - pTunnelObject.m_sBRect.x,
                                pObject.m_sBRect.y - pTunnelObject.m_sBRect.y);

                            // For the player, the pre-jump rect is saved and the buttons are
                            // disabled with duration -1. The timed re-enable at the top of
                            // UpdateData therefore never releases them.
                            if (pObject == m_pPlayerObject)
                            {
                                m_bPlayerJumpedLocations = true;
                                m_sPreJumpBRect.RectSet(pObject.m_sBRect);
                                SetButtonsDisabled(m_pTimer.Time(), -1);
                            }

                            pObject.SetLocation(pTunnelObject.m_sBRect.x, pTunnelObject.m_sBRect.y);
                            // Setting the old rect equal to the new position means collision
                            // checks that compare rect and old rect see no travel across the map
                            // from the jump.
                            pObject.m_pM1I.m_sOldBRect.RectSet(pObject.m_sBRect);

                            if (pObject == m_pPlayerObject)
                            {
                                // j is reused as this loop's counter. This is harmless because the
                                // tunnel search breaks right after. Leaving the loop with j <
                                // Count means an above-ground movable block, not headed to this
                                // same tunnel, overlaps the player at the exit.
                                for (j = 0; j < m_pAboveGroundMovingObjectList.Count; j++)
                                {
                                    JObject pMovingObject = m_pAboveGroundMovingObjectList.ObjectAt(j);

                                    if (pMovingObject.m_eObjectType != ObjType.MOVABLE_BLOCK_OBJECT ||
                                        (pMovingObject.m_nCollisionMask & ABOVE_GROUND_MOVING_OBJECT_CM) == 0 ||
                                        pMovingObject.m_pM2I.m_nEnteredTunnelId == targetTunnelId ||
                                        !(m_pPlayerObject.m_sBRect.RectIntersect(pMovingObject.m_sBRect)))
                                    {
                                        continue;
                                    }

                                    break;
                                }
                            }
                            else
                            {
                                // Setting j to Count makes non-player objects take the "no
                                // overlapping block" branch below.
                                j = m_pAboveGroundMovingObjectList.Count;
                            }

                            if (j < m_pAboveGroundMovingObjectList.Count)
                            {
                                // A movable block overlaps the player at the exit tunnel.
                                pObject.m_pM2I.m_nInTunnelDuration = 0;
                            }
                            else
                            {
                                // Convert to millisecs by considering old axis speed (factor of 300).
                                pObject.m_pM2I.m_nInTunnelDuration = (short)(targetDist * 500 / 300);
                            }

                            // Above-ground tunnels set the exit direction from their frame set
                            // index: 0 gives (0, -1), 1 gives (0, +1), 2 gives (-1, 0) and 3 gives
                            // (+1, 0). Any other index leaves the direction unchanged.
                            if (pTunnelObject.m_eObjectType == ObjType.ABOVE_GROUND_TUNNEL_OBJECT)
                            {
                                switch (pTunnelObject.m_nFrameSetIndex)
                                {
                                    case 0: pObject.SetSpeedDir(0, -1); break;
                                    case 1: pObject.SetSpeedDir(0, +1); break;
                                    case 2: pObject.SetSpeedDir(-1, 0); break;
                                    case 3: pObject.SetSpeedDir(+1, 0); break;
                                }
                            }

                            // The object is hidden and deactivated while it travels, and its trail
                            // is rebuilt so that no line is drawn across the jump.
                            pObject.ClearFlag(JObject.VISIBLE_OF);
                            pObject.CheckSetGameObjectActive(false, false);
                            pObject.DetachAndRecreateTrail();
                            break;
                        }
                    }

                    // These resets run even when no tunnel with the target id exists. This clears
                    // the tunnel entry so the object is not processed again.
                    pObject.m_pM2I.m_nEnteredTunnelId = 255;
                    pObject.m_nCollisionMask = BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
                }
            }

            // Objects heading into a hole or water are tracked here until they stop.
            for (i = 0; i < m_pEnteredHoleOrWaterObjectList.Count; i++)
            {
                JObject pObject = m_pEnteredHoleOrWaterObjectList.ObjectAt(i);

                float distRatio = 0f;

                // distRatio measures, in tiles, the distance from the current position on the axis
                // of travel to the first turn point. The x axis is used when there is x speed, y
                // otherwise. With no turns the ratio stays 0, so the trail is detached at once.
                if (pObject.m_pM2I.m_nNumTurns > 0)
                {
                    float initAxisPos = (pObject.m_pM1I.m_nXSpeed != 0) ?
                        pObject.m_sBRect.x : pObject.m_sBRect.y;

                    distRatio = Math.Abs((pObject.m_pM2I.m_pTurns[0].loc - initAxisPos) /
                        (float)Dfn.SQUARE_SIZE);
                }

                // Detach the trail once the object is within half a tile of its first turn.
                if (distRatio <= 0.5f)
                {
                    // For example, if SQUARE_SIZE were 40, an object 20 units from its first turn
                    // has a ratio of 0.5 and loses its trail.
                    pObject.DetachTrailObjectAndAutodestruct();
                }

                // Once the object has stopped, let it fall in and remove it from the list.
                if (pObject.m_pM2I.m_nSpeedFactor == 0)
                {
                    // At most one hole, water or lava tile is looked up under the stopped object.
                    // If none is found, the object is still removed from the list without falling.
                    JObject[] collideObject = new JObject[1];

                    if (CollideWithStagnantObjects(
                        pObject.m_sBRect, collideObject, null, 0, 1, HOLE_AND_WATER_OBJECT_CM, false) > 0)
                    {
                        HandleMovingObjectFallsInWaterOrHole(pObject, collideObject[0]);
                    }

                    pObject.ClearM2Flag(32);

                    // The i-- keeps the loop on the element that shifts into slot i after removal.
                    m_pEnteredHoleOrWaterObjectList.RemoveAt(i--);
                }
            }
        }

        // Kill the player's arrows if needed.
        if (NeedToKillPlayerArrows())
        {
            KillPlayerArrows();
        }

        // Handle player direction queue.
        for (i = 0; i < m_pPlayerDirQueue.Count; i++)
        {
            // Queued directions expire 500 ms after their m_nDirTime. The same i-- pattern as
            // above keeps the scan from skipping entries.
            if (m_pTimer.Elapsed(m_pPlayerDirQueue[i].m_nDirTime, 500))
            {
                m_pPlayerDirQueue.RemoveAt(i--);
            }
        }

        // Start blinking the peek mode gameplay help image if appropriate.
        if (!m_cPeekModeGObject.m_pSBI.m_bBlink &&
            (m_cPeekModeGObject.m_pSMI.m_nFlags & 8) != 0 &&
            (m_cPeekModeGObject.m_pSMI.m_nFlags & 2) == 0 &&
            m_cPeekModeGObject.m_sBRect.RectIntersect
            (m_cView.m_sUIWindowBRectSC))
        {
            // Blinking starts only when the help object is not already blinking, has SMI flag 8
            // set, has flag 2 clear and overlaps the UI window. The blink is timed on m_pAuxTimer
            // rather than m_pTimer.
            m_cPeekModeGObject.StartBlink(m_pAuxTimer.Time());
        }
    }

    /// <summary>
    /// This returns the coordinate a mover moving in direction (xDir, yDir) reaches first on
    /// collideRect. Only the sign of each direction matters. x is checked before y, and (0, 0)
    /// falls through to the top edge y. The world bounds are treated as a wall just outside the
    /// world; any other rect is entered through its near edge.
    /// </summary>
    public int GetFirstCollideEdge(int xDir, int yDir, AARect collideRect)
    {
        int firstCollideEdge;

        // For example, with the world at x = 0 and dx = 800, moving left gives -1 and moving right
        // gives 800. The comparison uses == against m_cView.m_sWorldBRectWC.
        if (collideRect == m_cView.m_sWorldBRectWC)
        {
            if (xDir < 0)
            {
                firstCollideEdge = collideRect.x - 1;
            }
            else if (xDir > 0)
            {
                firstCollideEdge = collideRect.x + collideRect.dx;
            }
            else if (yDir < 0)
            {
                firstCollideEdge = collideRect.y - 1;
            }
            else
            {
                firstCollideEdge = collideRect.y + collideRect.dy;
            }
        }
        else
        {
            // For example, a tile at x = 100 with dx = 40 gives 139 when moving left (its right
            // edge) and 100 when moving right.
            if (xDir < 0)
            {
                firstCollideEdge = collideRect.x + collideRect.dx - 1;
            }
            else if (xDir > 0)
            {
                firstCollideEdge = collideRect.x;
            }
            else if (yDir < 0)
            {
                firstCollideEdge = collideRect.y + collideRect.dy - 1;
            }
            else
            {
                firstCollideEdge = collideRect.y;
            }
        }

        return firstCollideEdge;
    }

    /// <summary>
    /// This is one insertion-sort step. The new hit starts at slot startIndex and moves toward slot
    /// 0 past entries whose first edge is met later, so slot 0 holds the nearest hit along the
    /// direction. It always returns 1 so callers can add the result to their count. When both
    /// arrays are null, nothing is stored.
    /// </summary>
    public int SetCollision(int xDir, int yDir, JObject collideObject, AARect collideRect,
        JObject[] collideObjects, AARect[] collideRects, int startIndex)
    {
        if (collideObjects != null || collideRects != null)
        {
            int i;
            int firstCollideEdge = 0;

            for (i = startIndex; i >= 0; i--)
            {
                // With no direction there is no ordering, so hits are stored in the order they
                // were found.
                if (i == 0 || (xDir == 0 && yDir == 0))
                {
                    if (collideObjects != null)
                    {
                        collideObjects[i] = collideObject;
                    }

                    if (collideRects != null)
                    {
                        collideRects[i] = collideRect;
                    }

                    break;
                }

                if (i == startIndex)
                {
                    firstCollideEdge = GetFirstCollideEdge(xDir, yDir, collideRect);
                }

                // Edges are compared using collideRects when it is given, otherwise using the
                // stored objects' rects. Either array therefore needs to hold every slot below
                // startIndex.
                int targetFirstCollideEdge = GetFirstCollideEdge(xDir, yDir, (collideRects != null) ?
                    collideRects[i - 1] : collideObjects[i - 1].m_sBRect);

                // For example, moving right with [100] stored and a new edge of 60: 60 >= 100
                // fails, so 100 shifts to slot 1 and 60 lands in slot 0. On equal edges the new
                // hit goes after the existing one.
                if (((xDir < 0 || yDir < 0) && firstCollideEdge <= targetFirstCollideEdge) ||
                    ((xDir > 0 || yDir > 0) && firstCollideEdge >= targetFirstCollideEdge))
                {
                    if (collideObjects != null)
                    {
                        collideObjects[i] = collideObject;
                    }

                    if (collideRects != null)
                    {
                        collideRects[i] = collideRect;
                    }

                    break;
                }

                if (collideObjects != null)
                {
                    collideObjects[i] = collideObjects[i - 1];
                }

                if (collideRects != null)
                {
                    collideRects[i] = collideRects[i - 1];
                }
            }
        }

        return 1;
    }

    /// <summary>
    /// This scans list from listStartIndex, skipping obj itself. Each entry whose collision mask
    /// shares a bit with collisionMask and whose rect intersects rect is recorded at
    /// collideStartIndex + numCollisions. The scan returns early once maxNumCollisions hits are
    /// stored.
    /// </summary>
    public int CollideWithObjects(JObject obj, AARect rect, int xDir, int yDir, ObjectList list, int listStartIndex,
        JObject[] collideObjects, AARect[] collideRects, int collideStartIndex, int maxNumCollisions, int collisionMask)
    {
        int i;
        int numCollisions = 0;

        for (i = listStartIndex; i < list.Count; i++)
        {
            if (obj != null && obj == list.ObjectAt(i))
            {
                continue;
            }

            if ((collisionMask & list.ObjectAt(i).m_nCollisionMask) != 0 &&
                rect.RectIntersect(list.ObjectAt(i).m_sBRect))
            {
                numCollisions += SetCollision(xDir, yDir, list.ObjectAt(i), list.ObjectAt(i).m_sBRect,
                    collideObjects, collideRects, collideStartIndex + numCollisions);

                if (numCollisions == maxNumCollisions)
                {
                    return numCollisions;
                }
            }
        }

        return numCollisions;
    }

    /// <summary>
    /// There is no object, no old rect and no direction here. Door, obstacle, wedge, tunnel and
    /// similar rules therefore count every overlap as a hit, and this is the only overload that
    /// passes setRedrawFlags through.
    /// </summary>
    public int CollideWithStagnantObjects(AARect rect, JObject[] collideObjects, AARect[] collideRects,
        int startIndex, int maxNumCollisions, int collisionMask, bool setRedrawFlags)
    {
        return CollideWithStagnantObjects(null, rect, (AARect)null, 0, 0,
            collideObjects, collideRects, startIndex, maxNumCollisions, collisionMask, setRedrawFlags);
    }

    /// <summary>
    /// This tests the object's own current rect.
    /// </summary>
    public int CollideWithStagnantObjects(JObject obj, JObject[] collideObjects, AARect[] collideRects,
        int startIndex, int maxNumCollisions, int collisionMask)
    {
        return CollideWithStagnantObjects(obj, obj.m_sBRect,
            collideObjects, collideRects, startIndex, maxNumCollisions, collisionMask);
    }

    /// <summary>
    /// A moving object contributes its previous rect and a direction taken from its speeds through
    /// Dfn.DIR, so the type rules can tell entering from leaving. Redraw flags are not set on this
    /// path.
    /// </summary>
    public int CollideWithStagnantObjects(JObject obj, AARect rect,
        JObject[] collideObjects, AARect[] collideRects, int startIndex, int maxNumCollisions, int collisionMask)
    {
        if (obj != null && obj.m_pM1I != null)
        {
            return CollideWithStagnantObjects(obj, rect, obj.m_pM1I.m_sOldBRect,
                Dfn.DIR(obj.m_pM1I.m_nXSpeed), Dfn.DIR(obj.m_pM1I.m_nYSpeed),
                collideObjects, collideRects, startIndex, maxNumCollisions, collisionMask, false);
        }
        else
        {
            return CollideWithStagnantObjects(obj, rect, (AARect)null, 0, 0,
                collideObjects, collideRects, startIndex, maxNumCollisions, collisionMask, false);
        }
    }

    /// <summary>
    /// This scans every grid cell that rect overlaps, in row-major order, testing the below-ground
    /// layer (k = 0) and then the above-ground layer (k = 1). Each map slot holds at most one
    /// object. Hits are added through SetCollision starting at startIndex, and the scan stops when
    /// maxNumCollisions is reached.
    /// </summary>
    public int CollideWithStagnantObjects(JObject obj, AARect rect, AARect oldRect, int xDir, int yDir,
        JObject[] collideObjects, AARect[] collideRects, int startIndex, int maxNumCollisions, int collisionMask,
        bool setRedrawFlags)
    {
        int i, j, k, firstCol, lastCol, firstRow, lastRow;

        const int belowGroundDim = 0;
        const int aboveGroundDim = 1;

        int numCollisions = 0;

        int firstObjectDim = belowGroundDim;
        int lastObjectDim = aboveGroundDim;

        // The cell range is clipped to the map, and a rect lying wholly past the far edge returns
        // 0. For example, if SQUARE_SIZE were 40, x = 30 with dx = 50 covers columns 30 / 40 = 0
        // through 79 / 40 = 1.
        firstCol = rect.x / Dfn.SQUARE_SIZE;
        if (firstCol >= m_nNumColsAndRows[0])
        {
            return 0;
        }
        else if (firstCol < 0)
        {
            firstCol = 0;
        }

        lastCol = (rect.x + rect.dx - 1) / Dfn.SQUARE_SIZE;
        if (lastCol < 0)
        {
            return 0;
        }
        else if (lastCol >= m_nNumColsAndRows[0])
        {
            lastCol = m_nNumColsAndRows[0] - 1;
        }

        firstRow = rect.y / Dfn.SQUARE_SIZE;
        if (firstRow >= m_nNumColsAndRows[1])
        {
            return 0;
        }
        else if (firstRow < 0)
        {
            firstRow = 0;
        }

        lastRow = (rect.y + rect.dy - 1) / Dfn.SQUARE_SIZE;
        if (lastRow < 0)
        {
            return 0;
        }
        else if (lastRow >= m_nNumColsAndRows[1])
        {
            lastRow = m_nNumColsAndRows[1] - 1;
        }

        // Based on collisionMask, determine layers that need to be checked.
        // Identify first and last layer to check and iterate through those layers.
        if ((collisionMask & BELOW_GROUND_STAGNANT_OBJECT_CM) == 0)
        {
            firstObjectDim = aboveGroundDim;
        }
        // If collisionMask has neither stagnant layer bit, firstObjectDim ends up as 1 and
        // lastObjectDim as 0. No layer is scanned and the result is 0.
        if ((collisionMask & ABOVE_GROUND_STAGNANT_OBJECT_CM) == 0)
        {
            lastObjectDim = belowGroundDim;
        }

        for (i = firstRow; i <= lastRow; i++)
        {
            for (j = firstCol; j <= lastCol; j++)
            {
                for (k = firstObjectDim; k <= lastObjectDim; k++)
                {
                    if (m_pStagnantObjectMap[i][j][k] == null ||
                        (collisionMask & m_pStagnantObjectMap[i][j][k].m_nCollisionMask) == 0)
                    {
                        continue;
                    }

                    // Object types not listed in the switch count as a hit whenever the mask
                    // matches.
                    bool collisionHasOccurred = true;

                    // Some object types only count as collisions in certain situations.
                    switch (m_pStagnantObjectMap[i][j][k].m_eObjectType)
                    {
                        case ObjType.ONE_WAY_DOOR_YELLOW_OBJECT:
                        case ObjType.ONE_WAY_DOOR_BLUE_OBJECT:
                        case ObjType.ONE_WAY_DOOR_RED_OBJECT:
                        case ObjType.ONE_WAY_DOOR_GREEN_OBJECT:
                            // Doors only filter moving objects. A door already overlapping the old
                            // rect lets the object move on, so it can leave a door it is inside.
                            // Otherwise the door's own rule decides by direction. With zero
                            // direction, every overlap is a hit.
                            if (xDir != 0 || yDir != 0)
                            {
                                if ((oldRect != null && m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect)) ||
                                    !OneWayDoorStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir))
                                {
                                    collisionHasOccurred = false;
                                }
                            }
                            break;
                        case ObjType.TWO_WAY_DOOR_YELLOW_OBJECT:
                        case ObjType.TWO_WAY_DOOR_BLUE_OBJECT:
                        case ObjType.TWO_WAY_DOOR_RED_OBJECT:
                        case ObjType.TWO_WAY_DOOR_GREEN_OBJECT:
                            if (xDir != 0 || yDir != 0)
                            {
                                if ((oldRect != null && m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect)) ||
                                    !TwoWayDoorStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir))
                                {
                                    collisionHasOccurred = false;
                                }
                            }
                            break;
                        case ObjType.INVISIBLE_MOVING_OBJECT_OBSTACLE_OBJECT:
                            if (xDir != 0 || yDir != 0)
                            {
                                if ((oldRect != null && m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect)) ||
                                    !InvisibleObstacleStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir))
                                {
                                    collisionHasOccurred = false;
                                }
                            }
                            break;
                        // A gate already overlapping the old rect does not block, so an object
                        // inside a gate can move out of it.
                        case ObjType.GATE_GRAY_OBJECT:
                        case ObjType.GATE_BLACK_OBJECT:
                            if (oldRect != null && m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect))
                            {
                                collisionHasOccurred = false;
                            }
                            break;
                        case ObjType.RETRACTING_SPIKES_OBJECT:
                            // A stopped player is always hit by spikes. Other objects, and a
                            // moving player, pass through spikes they already overlapped at the
                            // old rect.
                            if (obj != m_pPlayerObject || m_pPlayerObject.m_pM2I.m_nSpeedFactor > 0)
                            {
                                if (oldRect != null && m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect))
                                {
                                    collisionHasOccurred = false;
                                }
                            }
                            break;
                        case ObjType.WEDGE_OBJECT:
                            // Wedge rules need both an object and an old rect; without them any
                            // overlap counts. There are three cases: the wedge lies behind rect
                            // for this direction, the object is newly entering it, or the old rect
                            // already overlapped it. In each case the outcome is split between the
                            // obstacle bit and the WEDGE_ENTRANCE_CM bit of collisionMask.
                            if (obj != null && oldRect != null)
                            {
                                if (Util.Rect2IsInBackOfRect1(rect, xDir, yDir, m_pStagnantObjectMap[i][j][k].m_sBRect))
                                {
                                    // When the wedge is behind, it blocks only if it stops this
                                    // direction, the obstacle bit is requested, the old rect was
                                    // not already behind it, and the object's m_nNoBackupCM lacks
                                    // WEDGE_ENTRANCE_CM.
                                    collisionHasOccurred = WedgeStopsObject(m_pStagnantObjectMap[i][j][k],
                                        xDir, yDir, false) &&
                                        (collisionMask & ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM) != 0 &&
                                        (!Util.Rect2IsInBackOfRect1(oldRect, xDir, yDir, m_pStagnantObjectMap[i][j][k].m_sBRect) &&
                                        obj.m_pM2I != null &&
                                        (obj.m_pM2I.m_nNoBackupCM & WEDGE_ENTRANCE_CM) == 0);
                                }
                                else if (!m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect))
                                {
                                    collisionHasOccurred = ((WedgeStopsObject(m_pStagnantObjectMap[i][j][k],
                                        xDir, yDir, true) &&
                                        (collisionMask & ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM) != 0) ||
                                        (!WedgeStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir, true) &&
                                        (collisionMask & WEDGE_ENTRANCE_CM) != 0));
                                }
                                else
                                {
                                    // Once inside a wedge, a hit needs the object's M2 flag
                                    // BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM, a direction
                                    // the wedge lets through, and a request for the entrance bit.
                                    collisionHasOccurred = obj.IsM2FlagSet(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM) &&
                                        (!WedgeStopsObject(m_pStagnantObjectMap[i][j][k],
                                        xDir, yDir, true) &&
                                        (collisionMask & WEDGE_ENTRANCE_CM) != 0);
                                }
                            }
                            break;
                        case ObjType.ABOVE_GROUND_TUNNEL_OBJECT:
                            if (obj != null && oldRect != null)
                            {
                                // This follows the same three cases as wedges, using
                                // AboveGroundTunnelStopsObject and ABOVE_GROUND_TUNNEL_ENTRANCE_CM
                                // in place of the entrance bit.
                                if (Util.Rect2IsInBackOfRect1(rect, xDir, yDir, m_pStagnantObjectMap[i][j][k].m_sBRect))
                                {
                                    collisionHasOccurred = AboveGroundTunnelStopsObject(m_pStagnantObjectMap[i][j][k],
                                        xDir, yDir, false) && (collisionMask & ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM) != 0;
                                }
                                else if (!m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect))
                                {
                                    collisionHasOccurred =
                                        (AboveGroundTunnelStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir, true) &&
                                        (collisionMask & ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM) != 0) ||
                                        (!AboveGroundTunnelStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir, true) &&
                                        (collisionMask & ABOVE_GROUND_TUNNEL_ENTRANCE_CM) != 0);
                                }
                                else
                                {
                                    collisionHasOccurred = obj.IsM2FlagSet(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM) &&
                                        (!AboveGroundTunnelStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir, true) &&
                                        (collisionMask & ABOVE_GROUND_TUNNEL_ENTRANCE_CM) != 0);
                                }
                            }
                            break;
                        case ObjType.INVISIBLE_SYNC_TILE_OBJECT:
                            if (obj != null && oldRect != null)
                            {
                                // A sync tile behind rect blocks only when the old rect was not
                                // already behind it; after that it stops counting. An object
                                // resting exactly on the tile, with rect equal to both the old
                                // rect and the tile rect, produces no entrance hit.
                                if (Util.Rect2IsInBackOfRect1(rect, xDir, yDir, m_pStagnantObjectMap[i][j][k].m_sBRect))
                                {
                                    if (!Util.Rect2IsInBackOfRect1(oldRect, xDir, yDir, m_pStagnantObjectMap[i][j][k].m_sBRect))
                                    {
                                        collisionHasOccurred = SyncTileStopsObject(m_pStagnantObjectMap[i][j][k],
                                            xDir, yDir, false) && (collisionMask & INVISIBLE_SYNC_TILE_OBSTACLE_OBJECT_CM) != 0;
                                    }
                                    else
                                    {
                                        collisionHasOccurred = false;
                                    }
                                }
                                else if (!m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect))
                                {
                                    collisionHasOccurred =
                                        SyncTileStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir, true) &&
                                        ((collisionMask & INVISIBLE_SYNC_TILE_ENTRANCE_CM) != 0);
                                }
                                else
                                {
                                    collisionHasOccurred = (obj.IsM2FlagSet(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM) &&
                                        (!rect.RectsAreEqual(oldRect) || !rect.RectsAreEqual(m_pStagnantObjectMap[i][j][k].m_sBRect)) &&
                                        SyncTileStopsObject(m_pStagnantObjectMap[i][j][k], xDir, yDir, true) &&
                                        ((collisionMask & INVISIBLE_SYNC_TILE_ENTRANCE_CM) != 0));
                                }
                            }
                            break;
                        case ObjType.STICKY_PLATFORM_OBJECT:
                        case ObjType.ALIGNER_OBJECT:
                        case ObjType.BELOW_GROUND_TUNNEL_OBJECT:
                        case ObjType.LARGE_WATER_OBJECT:
                        case ObjType.LARGE_LAVA_OBJECT:
                        case ObjType.LARGE_HOLE_OBJECT:
                            if (obj != null && oldRect != null)
                            {
                                // For these tiles, the behind case never hits and a newly entered
                                // tile always hits. An overlapped tile hits an object flagged
                                // BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM if the tile is
                                // water, lava or a hole, or if the object is not sitting exactly
                                // on it unmoved.
                                if (Util.Rect2IsInBackOfRect1(rect, xDir, yDir,
                                    m_pStagnantObjectMap[i][j][k].m_sBRect))
                                {
                                    collisionHasOccurred = false;
                                }
                                else if (!m_pStagnantObjectMap[i][j][k].m_sBRect.RectIntersect(oldRect))
                                {
                                    collisionHasOccurred = true;
                                }
                                else
                                {
                                    collisionHasOccurred = obj.IsM2FlagSet(BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM) &&
                                        (IsWaterOrLavaOrHoleObject(m_pStagnantObjectMap[i][j][k].m_eObjectType) ||
                                        !rect.RectsAreEqual(oldRect) ||
                                        !rect.RectsAreEqual(m_pStagnantObjectMap[i][j][k].m_sBRect));
                                }
                            }
                            break;
                    }

                    if (collisionHasOccurred)
                    {
                        // Hit tiles get flag 2, the same flag set on shooters when they fire.
                        if (setRedrawFlags)
                        {
                            m_pStagnantObjectMap[i][j][k].SetFlag(2);
                        }

                        numCollisions += SetCollision(xDir, yDir, m_pStagnantObjectMap[i][j][k],
                            m_pStagnantObjectMap[i][j][k].m_sBRect, collideObjects, collideRects,
                            startIndex + numCollisions);

                        if (numCollisions == maxNumCollisions)
                        {
                            return numCollisions;
                        }
                    }
                }
            }
        }

        return numCollisions;
    }

    /// <summary>
    /// This is a rect-only test with no object, old rect or direction, so no entry is excluded as
    /// the caller itself.
    /// </summary>
    private int Collide(AARect rect, JObject[] collideObjects, AARect[] collideRects,
        int maxNumCollisions, int collisionMask)
    {
        return Collide(null, rect, (AARect)null, 0, 0, collideObjects, collideRects, 0, maxNumCollisions, collisionMask);
    }

    /// <summary>
    /// This tests obj at its current rect.
    /// </summary>
    private int Collide(JObject obj, JObject[] collideObjects, AARect[] collideRects, int maxNumCollisions, int collisionMask)
    {
        return Collide(obj, obj.m_sBRect, collideObjects, collideRects, maxNumCollisions, collisionMask);
    }

    /// <summary>
    /// Like the matching CollideWithStagnantObjects overload, this takes the old rect and direction
    /// from m_pM1I when present. Hits are always stored from slot 0.
    /// </summary>
    private int Collide(JObject obj, AARect rect, JObject[] collideObjects, AARect[] collideRects,
        int maxNumCollisions, int collisionMask)
    {
        if (obj != null && obj.m_pM1I != null)
        {
            return Collide(obj, rect, obj.m_pM1I.m_sOldBRect,
                Dfn.DIR(obj.m_pM1I.m_nXSpeed), Dfn.DIR(obj.m_pM1I.m_nYSpeed),
                collideObjects, collideRects, 0, maxNumCollisions, collisionMask);
        }
        else
        {
            return Collide(obj, rect, (AARect)null, 0, 0, collideObjects, collideRects, 0, maxNumCollisions, collisionMask);
        }
    }
}
