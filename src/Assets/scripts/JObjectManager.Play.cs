using UnityEngine;
using System;
using System.IO;

using UnityEngine.Advertisements;

public partial class JObjectManager
{
	// utility functions
	//--------------------------------------------------------------------------------
	public void	Replace(ObjectList list, JObject obj, int index)
	{
		switch(obj.m_eObjectType)
		{
			case ObjType.ROCK_1_OBJECT:
			case ObjType.ROCK_2_OBJECT:
			case ObjType.ROCK_3_OBJECT:
			{
				// The exploding set index comes from the enum value minus 55. Renumbering or
				// reordering the rock entries of ObjType changes which set each rock uses.
				CreateExplodingObjects(obj, 0 + (int)obj.m_eObjectType - 55);
				if(obj.m_eObjectType == ObjType.ROCK_1_OBJECT)
				{
					CreateFloatyObject(obj, 50, Dfn.ROCK_1_FLOATY_TEXT_COLORS, 300, 2000);
					SetExplodingRock1ParticleSystem(obj);
				}
				else if(obj.m_eObjectType == ObjType.ROCK_2_OBJECT)
				{
					CreateFloatyObject(obj, 50, Dfn.ROCK_2_FLOATY_TEXT_COLORS, 300, 2000);
					SetExplodingRock2ParticleSystem(obj);
				}
				else
				{
					CreateFloatyObject(obj, 50, Dfn.ROCK_3_FLOATY_TEXT_COLORS, 300, 2000);
					SetExplodingRock3ParticleSystem(obj);
				}
				SetOrClearStagnantObjectMap(obj, false);
				Kill(list, obj, index);
			}
			break;

			case ObjType.SHOOTER_OBJECT:
			{
				// Look up the below-ground stagnant object from the shooter's rect before the
				// shooter is cleared from the map and killed. It is killed afterwards with index
				// -1.
				JObject	belowGroundStagnantObject = GetStagnantObjectAt(obj.m_sBRect, 0);

				CreateExplodingObjects(obj, 3);
				if(((ShooterInfo)obj.m_pCI).m_eProjectileType == JObject.BULLET_PT)
				{
					CreateFloatyObject(obj, 50, Dfn.LASER_SHOOTER_FLOATY_TEXT_COLORS, 300, 2000);
					SetExplodingLaserShooterParticleSystem(obj);
				}
				else
				{
					CreateFloatyObject(obj, 50, Dfn.ROCKET_SHOOTER_FLOATY_TEXT_COLORS, 300, 2000);
					SetExplodingRocketShooterParticleSystem(obj);
				}
				SetOrClearStagnantObjectMap(obj, false);
				// Need to remove the shooter from the shooter list as it will be put into
				// the _floaties list
				m_pShooterObjectList.RemoveAt(GetListIndex(m_pShooterObjectList, obj));
				Kill(list, obj, index);

				if(belowGroundStagnantObject != null)
				{
					SetOrClearStagnantObjectMap(belowGroundStagnantObject, false);
					Kill(m_pBelowGroundStagnantObjectList, belowGroundStagnantObject, -1);
				}
			}
			break;

			case ObjType.FAN_OBJECT:
			{
				// The index is read before RemoveAt, because the same index later picks the fan's
				// particle system. That assumes the fan particle systems are kept parallel to
				// m_pFanObjectList.
				int		fanObjectListIndex = GetListIndex(m_pFanObjectList, obj);
				CreateFloatyObject(obj, 50, Dfn.FAN_FLOATY_TEXT_COLORS, 300, 2000);
				CreateExplodingObjects(obj, 4);
				SetExplodingFanParticleSystem(obj);
				SetOrClearStagnantObjectMap(obj, false);
				m_pFanObjectList.RemoveAt(fanObjectListIndex);
				Kill(list, obj, index);
				DestroyFanParticleSystemAt(fanObjectListIndex);
			}
			break;

			case ObjType.SPIKE_OBJECT:
			{
				CreateFloatyObject(obj, 50, Dfn.SPIKE_FLOATY_TEXT_COLORS, 300, 2000);
				CreateExplodingObjects(obj, 5);
				SetExplodingSpikeParticleSystem(obj);
				// Only a spike without m_pM1I is in the stagnant map and
				// m_pAnimStagnantObjectList. A moving spike is killed without touching either.
				if(obj.m_pM1I == null)
				{
					SetOrClearStagnantObjectMap(obj, false);
					m_pAnimStagnantObjectList.RemoveAt(GetListIndex(m_pAnimStagnantObjectList, obj));
				}
				Kill(list, obj, index);
			}
			break;

			case ObjType.STAGNANT_GOAL_OBJECT:
			{
				// When the coin count already equals the total, sound 28 is played. Won() waits
				// for sound 28 to finish before reporting a win.
				if(m_pScoreMgr.GetNumCoins() == m_pScoreMgr.GetNumTotalCoins())
				{
					m_pSoundMgr.PlaySound(28, 0, true);
				}
				else
				{
					// With no combo running (m_combo 0), the coin sound gets 1.
					m_pSoundMgr.PlayCoinSound(m_combo + 1);
				}
				CreateFloatyObject(obj, 0, Dfn.COIN_FLOATY_TEXT_COLORS, 300, 2000);
				SetOrClearStagnantObjectMap(obj, false);
				obj.SetFlag(32);
				// because of the way we use the game message wedge, we need to
				// immediately change the list that the stagnant goal is in
				list.RemoveAt(GetListIndex(list, obj));
				SetCoinParticleSystem(obj);
			}
			break;

			case ObjType.MOVING_GOAL_OBJECT:
			{
				if(m_pScoreMgr.GetNumCoins() == m_pScoreMgr.GetNumTotalCoins())
				{
					m_pSoundMgr.PlaySound(28, 0, true);
				}
				else
				{
					m_pSoundMgr.PlayCoinSound(m_combo + 1);
				}
				CreateFloatyObject(obj, 0, Dfn.COIN_FLOATY_TEXT_COLORS, 300, 2000);
				obj.SetFlag(32);
				SetCoinParticleSystem(obj);
			}
			break;

			case ObjType.BOMB_OBJECT:
			{
				m_pSoundMgr.PlaySound(4, 1, true);
				CreateReplacementObject(obj, ObjType.EXPLODING_BOMB_OBJECT, 0, 0, false);
				// moving bomb could be on moving surface platform
				if(obj.m_pM2I.m_nOnPlatformId != 0xFF)
				{
					// This runs before Kill, while the bomb is still in m_pOnPlatformObjectList,
					// so its list index can still be found.
					HandleObjectExitedMSP(obj, GetMSP(obj.m_pM2I.m_nOnPlatformId), GetListIndex(m_pOnPlatformObjectList, obj));
				}
				CancelObjectTurns(obj);
				SetExplodingBombParticleSystem(obj);
				Kill(list, obj, index);

				TriggerBombExplodeCameraShake();
			}
			break;

			case ObjType.S_POINTS_POWER_UP_OBJECT:
			{
				m_pSoundMgr.PlaySound(3, 1, true);
				CreateFloatyObject(obj, 250, Dfn.FRUIT_1_FLOATY_TEXT_COLORS, 300, 2000);
				obj.SetFlag(32);
				SetEatFruit1ParticleSystem(obj);
				AGR.get().m_pGameData.AddToFruitEaten(m_pScoreMgr.Group(), 1);
			}
			break;

			case ObjType.M_POINTS_POWER_UP_OBJECT:
			{
				m_pSoundMgr.PlaySound(3, 1, true);
				CreateFloatyObject(obj, 500, Dfn.FRUIT_2_FLOATY_TEXT_COLORS, 300, 2000);
				obj.SetFlag(32);
				SetEatFruit2ParticleSystem(obj);
				AGR.get().m_pGameData.AddToFruitEaten(m_pScoreMgr.Group(), 1);
			}
			break;

			case ObjType.L_POINTS_POWER_UP_OBJECT:
			{
				m_pSoundMgr.PlaySound(3, 1, true);
				CreateFloatyObject(obj, 750, Dfn.FRUIT_3_FLOATY_TEXT_COLORS, 300, 2000);
				obj.SetFlag(32);
				SetEatFruit3ParticleSystem(obj);
				AGR.get().m_pGameData.AddToFruitEaten(m_pScoreMgr.Group(), 1);
			}
			break;

			case ObjType.MONSTER_1_OBJECT:
			{
				m_pSoundMgr.PlaySound(12, 1, true);
				ActivateTip(13);
				SetKillScorpionParticleSystem(obj);
				CreateFloatyObject(obj, 500, Dfn.MONSTER_1_FLOATY_TEXT_COLORS, 300, 2000);
				obj.SetFlag(32);
			}
			break;

			case ObjType.MONSTER_2_OBJECT:
			{
				m_pSoundMgr.PlaySound(12, 1, true);
				ActivateTip(14);
				SetKillSnakeParticleSystem(obj);
				CreateFloatyObject(obj, 1000, Dfn.MONSTER_2_FLOATY_TEXT_COLORS, 300, 2000);
				obj.SetFlag(32);
			}
			break;
		}
	}

	//--------------------------------------------------------------------------------
	public void HandleTipActivated()
	{
		// reset the BRHiglightMask during the time pause.	
		SetTipBRects();
		ClearDirEvents();
	}

	//--------------------------------------------------------------------------------
	public void Animate(bool[] tipActivatedAndDeactivated)
	{
		MoveMonsterObjectsAndUpdateData();
		// should do belowGroundMovingObjects first because they should not run
		// into things built later in the same frame
		MoveObjectsAndUpdateData(m_pBelowGroundMovingObjectList);
		MoveObjectsAndUpdateData(m_pAboveGroundMovingObjectList);
		MoveObjectsAndUpdateData(m_pMovingGoalObjectList);
		MoveObjectsAndUpdateData(m_pProjectileObjectList);
		MovePlayerObjectAndUpdateData();
		MoveObjectsAndUpdateData(m_pPowerUpObjectList);
		MoveObjectsAndUpdateData(m_pBelowGroundSpecialObjectList);
		MoveObjectsAndUpdateData(m_pMidLevelSpecialObjectList);
		MoveObjectsAndUpdateData(m_pAboveGroundSpecialObjectList);

		MoveGraphicalObjectsAndUpdateData();
		
		UpdateData();

		// Collisions are tested only after every list has moved and UpdateData has run.
		CollisionDetection();

		m_pTipMgr.Update(tipActivatedAndDeactivated);

		bool windowMoved = CheckMoveWindowBRectWCAndUpdateData();
		// Index 1 of the array means a tip was deactivated, and index 0 means one was activated.
		CleanUp(windowMoved, tipActivatedAndDeactivated[1]);
		if(tipActivatedAndDeactivated[0])
		{
			HandleTipActivated();
		}
		Draw(false);

		// see if we can turn the player
		if (m_pPlayerDirQueue.Count > 0)
		{
			// At most one queued direction is used per frame, and only once the player is stopped
			// and grid-aligned or M2 flag 8 is set. In any other case the queue waits for a later
			// frame.
			if(((m_pPlayerObject.m_pM2I.m_nSpeedFactor == 0) && ObjectIsGridAligned(m_pPlayerObject))
				|| m_pPlayerObject.IsM2FlagSet(8))
			{
				// Queued directions are only applied in health state 2. In other states they stay
				// queued.
				if(GetPlayerHealthState() == 2)
				{
					// sometimes the second direction is not valid after the first one has been processed.
					// e.g. player is moving up one spot, then single taps right and up. he goes right, but
					// up is invalid because he has already moved another tile and he cannot backtrak.
					HandleDirectionButton(m_pPlayerDirQueue[0].m_nXDir, m_pPlayerDirQueue[0].m_nYDir, false);
					m_pPlayerDirQueue.RemoveAt(0);
				}
			}
		}
	}

	//--------------------------------------------------------------------------------
	public void UpdateAllParticleSystems()
	{
		// m_particleSystems is indexed with the count of m_particleSystemGameObjects, so the two
		// lists must stay the same length and in step. A null entry is skipped.
		for (int i = 0; i < m_particleSystemGameObjects.Count; i++)
		{
			ParticleSystem particleSystem = m_particleSystems[i];
			if (particleSystem != null)
			{
				// This keeps every particle system in step with the game timer. It is paused while
				// the timer is paused and resumed once the timer runs again, so the two checks
				// never both fire in one pass.
				if (particleSystem.isPlaying && m_pTimer.Paused())
				{
					particleSystem.Pause();
				}
				if (particleSystem.isPaused && !m_pTimer.Paused())
				{
					particleSystem.Play();
				}
			}
		}
	}

	//--------------------------------------------------------------------------------
	public void Reset(bool freeVectorBuffers)
	{
		DeleteAllObjects(freeVectorBuffers);
		UnloadBgImage(freeVectorBuffers);

		m_bButtonsDisabled						= false;

		// The timers restart from the current time, so the delays count from the reset.
		m_nLastPowerUpCreationTime				= m_pTimer.Time();
		m_nPowerUpCreationDelayTime				= GetPowerUpCreationDelayTime();
		m_nLastMovingGoalOverlapCheckTime		= m_pTimer.Time();
		m_nGreatJobGObjectMotionStartTime		= m_pTimer.Time();
		m_bGotLastCoin							= false;
		m_bForceWin								= false;
		m_nNumPlayerArrows						= 0;
		m_beatLevelParticleSystemCreated		= false;
		m_rollScore								= 0;
		m_combo									= 0;
		m_freeMoves								= 0;
	}
		

	//--------------------------------------------------------------------------------
	public bool GotLastCoin()
	{
		return m_bGotLastCoin;
	}

	//--------------------------------------------------------------------------------
	public bool Won()
	{
		// A forced win returns at once. Otherwise every coin must be gone, bit 2 of the great-job
		// object's flags must be clear, 4000 ms must have passed since its motion start, and sound
		// 28 must have stopped.
		return	m_bForceWin ||
				(m_pStagnantGoalObjectList.Count == 0 &&
				m_pMovingGoalObjectList.Count == 0 &&
				(m_cGreatJobGObject.m_pSMI.m_nFlags & 2) == 0 &&
				m_pTimer.Elapsed(m_nGreatJobGObjectMotionStartTime, 4000) &&
				!m_pSoundMgr.IsSoundPlaying(28));
	}

	//--------------------------------------------------------------------------------
	public void ForceWin()
	{
		if(WillBeDead() == false)
		{
			// Coins still left in both goal lists are credited so the score shows a full
			// collection. Nothing happens if the player is already dying.
			m_pScoreMgr.AddToNumCoins(m_pStagnantGoalObjectList.Count + m_pMovingGoalObjectList.Count);
			m_bForceWin = true;
		}
	}

	//--------------------------------------------------------------------------------
	public bool WillBeDead()
	{
		// Health states 0 and 1 both count as dying, and any other state counts as alive.
		return (GetPlayerHealthState() == 0 ||
			GetPlayerHealthState() == 1);
	}

	//--------------------------------------------------------------------------------
	public bool	Died()
	{
		return Died(true);
	}

	//--------------------------------------------------------------------------------
	public bool	Died(bool useMaxDuration)
	{
		// For example, Died() needs the ghost to be 4000 ms old and sound 27 to have stopped.
		// Died(false) needs only 500 ms and ignores the sound. With no ghost it is always false.
		int	maxDuration = useMaxDuration ? 4000 : 500;
		return (m_pPlayerGhostObject != null &&
				m_pTimer.Elapsed(m_pPlayerGhostObject.m_pLI.m_nBirthTime, maxDuration) &&
				(!useMaxDuration || !m_pSoundMgr.IsSoundPlaying(27)));
	}

	//--------------------------------------------------------------------------------
	public bool PlayerCanMove()
	{
		return (!m_bButtonsDisabled && !m_bGotLastCoin && GetPlayerHealthState() != 0 &&
				GetPlayerHealthState() != 1);
	}

	//--------------------------------------------------------------------------------
	public void AppendDirEvent(int buttonXDir, int buttonYDir)
	{
		DirEvent d = new DirEvent(buttonXDir, buttonYDir, m_pTimer.Time());

		// we allow for there to be only 1 or 2 elements. if we already have 2 elements,
		// overwrite the last one. we do this for the case that the player enters direction
		// events fast. if we have 2 already, overwrite the 2nd one.
		if(m_pPlayerDirQueue.Count < 2)
		{
			m_pPlayerDirQueue.Add(d);
		}
		else
		{
			m_pPlayerDirQueue[1] = d;
		}
	}

	//--------------------------------------------------------------------------------
	public void ClearDirEvents()
	{
		m_pPlayerDirQueue.Clear();
	}

	//--------------------------------------------------------------------------------
	public bool CheckActivateEarlyTurnTip(int curXDir, int curYDir)
	{
		bool	activateTip = false;
		bool[]	tipActivatedAndDeactivated = new bool[2];

		// check right away to see if the player has not started moving
		if(m_pPlayerObject.m_pM2I.m_nNumTurns > 0)
		{
			if(m_pPlayerObject.m_pM2I.m_pTurns[0].dir != 0)
			{
				activateTip = true;
			}
		}
		else
		{
			JObject[]	collidedStagnantObjects			= new JObject[10];
			// move the its scaled center up one unit.
			AARect		movedByOnePathBRect	= new AARect();

			// Build the path rect one square ahead in the current direction and test it for
			// above-ground obstacles.
			m_pPlayerObject.m_sBRect.RectSetPathRect(Dfn.SQUARE_SIZE, curXDir, curYDir, movedByOnePathBRect);

			// Short-circuiting means entry 0 of collidedStagnantObjects is only read when at least
			// one object was hit. A wedge that does not stop the player counts as an open path.
			if(CollideWithStagnantObjects(movedByOnePathBRect, collidedStagnantObjects, null, 0, 10, ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM, false) == 0 ||
				(collidedStagnantObjects[0].m_eObjectType == ObjType.WEDGE_OBJECT && WedgeStopsObject(collidedStagnantObjects[0], curXDir, curYDir, true) == false))
			{
				activateTip = true;
			}			
		}

		if(activateTip)
		{
			m_pTipMgr.ActivateTip(61, 0, 250, 4000);
			m_pTipMgr.Update(tipActivatedAndDeactivated);
			if(tipActivatedAndDeactivated[0])
			{
				HandleTipActivated();
			}
		}

		// This returns whether the tip manager actually activated the tip, not just whether it was
		// requested. The fresh array makes this false otherwise.
		return tipActivatedAndDeactivated[0];
	}

	//--------------------------------------------------------------------------------
	// returns whether the remote tap was used.
	public bool HandleDirectionButton(int buttonXDir, int buttonYDir, bool canActivateEarlyTurnTip)
	{
		bool	turnTapUsed = false;//used for remote taps
		if(!m_bButtonsDisabled)
		{
			int		curXDir = Dfn.DIR((int)m_pPlayerObject.m_pM1I.m_nXSpeed);
			int		curYDir = Dfn.DIR((int)m_pPlayerObject.m_pM1I.m_nYSpeed);

			// From a dead stop a valid direction starts a new move, counts one move and restarts
			// the roll score. An invalid direction is silently ignored.
			if(m_pPlayerObject.m_pM2I.m_nSpeedFactor == 0 && ObjectIsGridAligned(m_pPlayerObject))
			{
				if(PlayerDirIsValid(buttonXDir, buttonYDir))
				{
					m_pScoreMgr.AddToNumMoves(1);
					m_rollScore = 0;// start the roll count over whenever the player starts a new move from a dead stop.
					SetObjectSpeedDirMag(m_pPlayerObject, buttonXDir, buttonYDir);
					CheckForNoBackupCollisions(m_pPlayerObject);
				}
			}
			else
			{
				// A mid-move turn or reversal is taken only when M2 flag 8 is set and the speed
				// magnitude sum is exactly 140. Otherwise the tap is queued.
				if(m_pPlayerObject.IsM2FlagSet(8) &&
					Util.GetMagnitudeSum(m_pPlayerObject.m_pM1I.m_nXSpeed, m_pPlayerObject.m_pM1I.m_nYSpeed) == 140)
				{
					SetObjectSpeedMag(m_pPlayerObject);
					// this is a move.
					if(m_pPlayerObject.m_pM2I.m_nNumTurns == 0)
					{
						m_pScoreMgr.AddToNumMoves(1);
						m_rollScore = 0;// start the roll count over whenever the player starts a new move from a dead stop.
					}
					// Both components differ only for a perpendicular press. For example, moving
					// (1,0) and pressing (0,-1) is a turn, while pressing (-1,0) falls to the
					// reversal test.
					if(curXDir != buttonXDir &&
						curYDir != buttonYDir)
					{
						// the player can only do a normal turn if this is less than
						// PERSISTENT_TURN_DISTANCE cm.
						SetObjectFirstTurn(m_pPlayerObject, buttonXDir + buttonYDir, PLAYER_OBJECT_CM);
					}
					// if the buttonDir is the opposite of the currently moving direction
					// on 11/22/12, I decided that there should be no backups (for all monsters and the hero) unless it was due to taking damage.
					else if(curXDir == -buttonXDir && curYDir == -buttonYDir)
					{
						ReverseObjectSpeed(m_pPlayerObject);
						CheckForNoBackupCollisions(m_pPlayerObject);
					}
					else
					{
						// this should never happen
						m_pPlayerObject.ClearTurns();
					}
				}
				else
				{
					AppendDirEvent(buttonXDir, buttonYDir);
					// The early-turn tip is considered only for a perpendicular press that had to
					// be queued. Its result is the method's return value.
					if(canActivateEarlyTurnTip && m_pTipMgr.CanActivateTip(61, m_pScoreMgr.Group(), m_pScoreMgr.Level()) &&
						curXDir != buttonXDir && curYDir != buttonYDir)
					{
						turnTapUsed = CheckActivateEarlyTurnTip(curXDir, curYDir);
					}
				}
			}
		}
		return turnTapUsed;
	}

	//***************Screen Irregularity Functions**************************
	//--------------------------------------------------------------------------------
	public bool WorldIsBiggerThanWindow()
	{
		return (m_cView.m_sViewableWorldBRectWC.dx > m_cView.m_sWindowBRectWC.dx ||
				m_cView.m_sViewableWorldBRectWC.dy > m_cView.m_sWindowBRectWC.dy);
	}

	//--------------------------------------------------------------------------------
	public bool AllowPeekMode()
	{
		return (WorldIsBiggerThanWindow() && WillBeDead() == false && GotLastCoin() == false);
	}
	
	//--------------------------------------------------------------------------------
	public AARect GetWindowBRectSC()
	{
		return m_cView.m_sUIWindowBRectSC;
	}

	//--------------------------------------------------------------------------------
	public bool CheckMoveWindowBRectWCAndUpdateData()
	{
		bool		moved;

		// After a jump, the window is first checked against the pre-jump rect. Then its motion is
		// aimed at the new location, and the flag is cleared so this happens once.
		AARect	lastPlayerObjectBRect = m_bPlayerJumpedLocations ? m_sPreJumpBRect : m_pPlayerObject.m_sBRect;

		moved = m_cView.CheckMoveWindowBRectWCAndUpdateData(lastPlayerObjectBRect);
		if(m_bPlayerJumpedLocations)
		{
			m_cView.SetWindowMotion(0, 0, m_pPlayerObject.m_sBRect, 232, false);
			m_bPlayerJumpedLocations = false;
		}

		// move the floaties to track with any window motion...but not too much!

		// Adjustments for Screen Resolution Changes - Setting Floaties
		int	newCenterWindowX = m_cView.m_sWindowBRectWC.RectGetCX();
		int	newCenterWindowY = m_cView.m_sWindowBRectWC.RectGetCY();
		// Despite the name, this holds the new window center, converted to UI canvas space.
		Vector3 oldCenterWindowVector = new Vector3(newCenterWindowX, newCenterWindowY);
		oldCenterWindowVector = UnityUtils.ConvertGameCamCanvasToUICamCanvas(oldCenterWindowVector);
		// the floaties have to be shifted "with" the window so that they will still
		// be on-screen when the window moves
		{
			int deltaX;
			int deltaY;
			for (int i = 0; i < m_floaties.Count; i++)
			{
				JGraphicalObject floaty = m_floaties[i];
  
				// m_nDataParm2 and m_nDataParm3 hold the window center stored for this floaty last
				// time. The delta is the window's move since then, in UI canvas space. For
				// example, a stored center of 100 and a new center of 100 give a delta of 0.
				Vector3 oldCenterFWindowVector = new Vector3(floaty.m_nDataParm2, floaty.m_nDataParm3);
				oldCenterFWindowVector = UnityUtils.ConvertGameCamCanvasToUICamCanvas(oldCenterFWindowVector);
				deltaX = (int)oldCenterFWindowVector.x - (int)oldCenterWindowVector.x;
				// if the 'aligner' flag is set, that means that we can
				// kill this floaty if it would otherwise move outside of
				// m_cView.m_sUIWindowBRectSC.
				if(floaty.IsFlagSet(JGraphicalObject.KEEP_IN_WINDOW_GOF))
				{
					// While the window is still, a KEEP_IN_WINDOW floaty is nudged horizontally so
					// its rect, inset by -5, stays inside the UI window. Once the window moves,
					// the flag is cleared for good.
					if(deltaX == 0)
					{
						// calculate where the floaty used to be.
						AARect	floatyPlusBRectSC		= floaty.GetScaledBRect(true, true);

						// calculate the scaled bounding rect to match the translated one.
						AARect	floatyPlusBRect1SC		= new AARect();
						floatyPlusBRectSC.RectInset(-5, 0);
						floatyPlusBRect1SC.RectSet(floatyPlusBRectSC);
						floatyPlusBRect1SC.RectEnsureRect1IsInRect2(m_cView.m_sUIWindowBRectSC);
						deltaX += floatyPlusBRect1SC.x - floatyPlusBRectSC.x;
					}
					else
					{
						// since the floaty is moving, we want to get rid of this flag.
						floaty.ClearFlags(JGraphicalObject.KEEP_IN_WINDOW_GOF);
					}
				}
				deltaY = (int)oldCenterFWindowVector.y - (int)oldCenterWindowVector.y;

				// Start and end locations are shifted too, so a floaty already in motion keeps its
				// path relative to the window.
				floaty.m_pSMI.m_nStartXLoc += deltaX;
				floaty.m_pSMI.m_nEndXLoc += deltaX;
				floaty.m_pSMI.m_nStartYLoc += deltaY;
				floaty.m_pSMI.m_nEndYLoc += deltaY;
				floaty.Move(deltaX, deltaY);
				// Store the current center so the next call's delta is zero unless the window
				// moves.
				floaty.m_nDataParm2 = newCenterWindowX;
				floaty.m_nDataParm3 = newCenterWindowY;
			}
		}
		return moved;
	}

	//--------------------------------------------------------------------------------
	public void SetWindowMotion(int xDelta, int yDelta)
	{
		m_cView.SetWindowMotion(xDelta, yDelta);
	}
	
	//--------------------------------------------------------------------------------
	public void SetWindowMotion(int xDir, int yDir, AARect playerBRect, int speedMag, bool keepPlayerInPlayerWindow = false)
	{
		// this function typically gets called with just 3 params when the screen
		// is being bumped in a direction. however, when the user is doing a turn-tap
		// while the screen is moving after a regular tap, this function needs to be
		// called with all 4 parms. note that jupmMgr.m_pPlayerObject is not necesarily
		// where the the window should be moving to...which is why playerBRect gets specified
		// as a parm (not just use jupmMgr.m_pPlayerObject.m_sBRect).
		if(playerBRect == null)
		{
			// A null rect falls back to the player's current rect.
			playerBRect = m_pPlayerObject.m_sBRect;
		}
		m_cView.SetWindowMotion(xDir, yDir, playerBRect, speedMag, keepPlayerInPlayerWindow);
	}
	
	//--------------------------------------------------------------------------------
	public void StopWindowMotion()
	{
		m_cView.StopWindowMotion();
	}
	
	//--------------------------------------------------------------------------------
	public void SetBRects(int worldWidth, int worldHeight, AARect gameWindowBRectSC, AARect uiWindowBRectSC, AARect playableBRectWC)
	{
		// always call this first.
		m_cView.SetBRects(worldWidth, worldHeight, gameWindowBRectSC, uiWindowBRectSC, playableBRectWC, m_pPlayerObject != null ? m_pPlayerObject.m_sBRect : null);

		// This depends on m_sWorldBRectWC, which the view's SetBRects has just computed.
		m_pWorldBgMgr.SetBRect(m_cView.m_sWorldBRectWC);

		if(m_pPlayerObject != null && m_pTipMgr.TipActive())
		{
			SetTipBRects();
		}
	}


	//--------------------------------------------------------------------------------
	public int GetNumLoadTasks(JLevelsFileReader levelsFileReader, int group, int level, bool loadNewGame)
	{
		int[]	numColsAndRows = new int[2];
		levelsFileReader.GetNumColsAndRows(group, level, numColsAndRows);

		// Entry 1 is the row count, so there is one load step per row. For example, 12 rows gives
		// 12 steps for a new game and 27 otherwise.
		int		numStepsToLoadObjectsTiles = numColsAndRows[1];
		int		numStepsToLoadObjects	= numStepsToLoadObjectsTiles;
		
		if(loadNewGame == false)
		{
			numStepsToLoadObjects += 15;
		}
		return numStepsToLoadObjects;
	}
	
	//--------------------------------------------------------------------------------
	public void Load(JLevelsFileReader levelsFileReader, int group, int level, bool loadObjects,
						JProgressBar progressBar)
	{
		// the levelsFileReader must already be loaded before this method can be called!
		levelsFileReader.LoadHeader(group, level, this);

		// create stagnant object map
		levelsFileReader.GetNumColsAndRows(group, level, m_nNumColsAndRows);
		// The map is indexed [row][column][layer] and has two layers. Layer 0 is the one queried
		// for below-ground objects.
		m_pStagnantObjectMap = new JObject[m_nNumColsAndRows[1]][][];
		for(int i = 0; i < m_nNumColsAndRows[1]; i++)
		{
			m_pStagnantObjectMap[i] = new JObject[m_nNumColsAndRows[0]][];
			for(int j = 0; j < m_nNumColsAndRows[0]; j++)
			{
				m_pStagnantObjectMap[i][j] = new JObject[2];
				for(int k = 0; k < 2; k++)
				{
					m_pStagnantObjectMap[i][j][k] = null;
				}
			}
		}

		if(loadObjects)
		{
			levelsFileReader.LoadObjects(group, level, this, null, progressBar);
			// The post-load steps run only when objects were loaded here.
			PostLoadObjectsFunc();
		}
	}
	
	//--------------------------------------------------------------------------------
	public void PostLoadObjectsFunc()
	{
		CheckFanPathsForObstacles();
		CreateSpareObjects();
		UpdateAllParticleSystems();
	}

	//--------------------------------------------------------------------------------
	public void LoadObjectParameters_FrameSetIndex(MemFile mf, int[] frameSetIndex)
	{
		frameSetIndex[0] = mf.readByte();
	}

	//--------------------------------------------------------------------------------
	public void LoadObjectParameters(MemFile mf, out ObjType type, int[] frameSetIndex, int[] xAndYLoc, int[] xAndYSpeed)
	{
		// The read order must mirror SaveObjectParameters: type (short), frame set (byte), x and y
		// (shorts), then x and y speeds (shorts). Each part is present only when its array is
		// non-null.
		type			= (ObjType)mf.readShort();
		if(frameSetIndex != null)
		{
			frameSetIndex[0]	= mf.readByte();
		}
		if(xAndYLoc != null)
		{
			xAndYLoc[0]		= mf.readShort();
			xAndYLoc[1]		= mf.readShort();
		}
		if(xAndYSpeed != null)
		{
			xAndYSpeed[0]	= mf.readShort();
			xAndYSpeed[1]	= mf.readShort();
		}
	}

	//--------------------------------------------------------------------------------
	private void Load(MemFile mf, ObjectList list, bool loadFrameSetIndex)
	{
		int	i;
		int[] frameSetIndex = new int[1];

		for(i = 0; i < list.Count; i++)
		{
			if(loadFrameSetIndex)
			{
				// The frame set index precedes each object's own data, so loadFrameSetIndex must
				// match the flag used when saving.
				LoadObjectParameters_FrameSetIndex(mf, frameSetIndex);
				list.ObjectAt(i).m_nFrameSetIndex = (byte)frameSetIndex[0];
			}
			list.ObjectAt(i).Load(mf);
			// added this because the saveFrameSetIndex thing now allows
			// just shooters to save the frame set index for them...the associated
			// below ground shooter objects (now implemented as stagnant objects)
			// should have the correct frame set upon loading.
			if(list.ObjectAt(i).m_eObjectType == ObjType.SHOOTER_OBJECT)
			{
				JObject	belowGroundStagnantObject = GetStagnantObjectAt(list.ObjectAt(i).m_sBRect, 0);
				if(belowGroundStagnantObject != null)
				{
					// The below-ground object uses the shooter's frame set modulo 4. For example,
					// frame set 6 gives 2.
					belowGroundStagnantObject.SetFrameSet(list.ObjectAt(i).m_nFrameSetIndex % 4);
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------
	public void SaveObjectParameters(BinaryWriter dos, JObject obj, bool saveType, bool saveFrameSetIndex, bool saveLocation, bool saveSpeeds)
	{
		if(saveType)
		{
			dos.Write((short)obj.m_eObjectType);
		}
		if(saveFrameSetIndex)
		{
			// m_nFrameSetIndex is a byte, so one byte is written, which matches readByte on load.
			dos.Write(obj.m_nFrameSetIndex);
		}
		if(saveLocation)
		{
			// Locations and speeds are narrowed to short. A value outside the short range will not
			// load back as saved.
			dos.Write((short)obj.m_sBRect.x);
			dos.Write((short)obj.m_sBRect.y);
		}
		if(saveSpeeds)
		{
			int	xSpeed, ySpeed;
			if(obj.m_pM1I != null)
			{
				xSpeed = obj.m_pM1I.m_nXSpeed;
				ySpeed = obj.m_pM1I.m_nYSpeed;
			}
			else
			{
				// An object without m_pM1I saves zero speeds.
				xSpeed = 0;
				ySpeed = 0;
			}
			dos.Write((short)xSpeed);
			dos.Write((short)ySpeed);
		}
	}
	
	//--------------------------------------------------------------------------------
	public void Save(BinaryWriter dos, ObjectList list, bool saveCount, bool saveType, bool saveFrameSetIndex, bool saveLocation, bool saveSpeeds)
	{
		int	i;
		if(saveCount)
		{
			int	numItems = list.Count;
			// The count is written as a short ahead of the objects.
			dos.Write((short)numItems);
		}
		for(i = 0; i < list.Count; i++)
		{
			SaveObjectParameters(dos, list.ObjectAt(i), saveType, saveFrameSetIndex, saveLocation, saveSpeeds);
			list.ObjectAt(i).Save(dos);
		}
	}

	//--------------------------------------------------------------------------------
	public bool Load(JLevelsFileReader levelsFileReader, JProgressBar progressBar)
	{
		MemFile	mf				= SaveFileMgr.GetInstance().CheckLoadSavedGameMemFile();
		// Returns false when there is no saved game to load.
		if(mf== null)
		{
			return false;
		}
		
		// skip past the file version - we already know its right because we pulled it out when checking file validity
		mf.seek(47);
		
		Load(mf, levelsFileReader, progressBar);
		
		return true;
	}

	/*******************************Object checking functions******************/
	//--------------------------------------------------------------------------------
	public void CheckAddMovingObjectToOtherLists(JObject movingObject)
	{
		// this is to make sure that the properties of a moving object are added
		// to the appropriate lists. basically this function gets called when an object
		// is replaced with a moving object (and it has special non-OMI information
		// that we need to prepare) or when a level is restored after performing
		// a save world.
		if(movingObject.IsM2FlagSet(32))
		{
			m_pEnteredHoleOrWaterObjectList.Add(movingObject);
		}
		// 0xFF marks "none" for the sync tile, platform and tunnel ids.
		if(movingObject.m_pM2I.m_nOnSyncTileId != 0xFF)
		{
			// if the object is on a sync tile, it means that we have to increment the
			// count of objects on that sync tile
			m_pSyncTileInfo[movingObject.m_pM2I.m_nOnSyncTileId].m_nNumSyncdObjects++;
			m_pOnSyncTileObjectList.Add(movingObject);
		}
		if(movingObject.m_pM2I.m_nOnPlatformId != 0xFF)
		{
			m_pOnPlatformObjectList.Add(movingObject);
		}
		if(movingObject.m_pM2I.m_nEnteredTunnelId != 0xFF)
		{
			m_pInTunnelObjectList.Add(movingObject);
		}
		else if((movingObject.m_nCollisionMask & BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM) != 0)
		{
			// we need to maintain a specific order
			int lcv = 0;
			// Below-ground non-obstacle objects are kept sorted by ascending m_nSpeedFactorTime. A
			// new object goes before the first strictly later one, so equal times keep their
			// arrival order.
			for(; lcv < m_pInTunnelObjectList.Count; lcv++)
			{
				if(movingObject.m_pM2I.m_nSpeedFactorTime < m_pInTunnelObjectList.ObjectAt(lcv).m_pM2I.m_nSpeedFactorTime)
				{
					break;
				}
			}
			if(lcv < m_pInTunnelObjectList.Count)
			{
				m_pInTunnelObjectList.Insert(lcv, movingObject);
			}
			else
			{
				m_pInTunnelObjectList.Add(movingObject);
			}
		}
	}
};
