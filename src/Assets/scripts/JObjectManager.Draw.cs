/*
 * Handles the per-frame housekeeping and drawing for the object lists owned by JObjectManager.
 * EraseAndDraw first runs CleanUp, which culls list entries, repositions off-screen indicators,
 * drops finished animations and particle systems, and refreshes stagnant objects. It then runs
 * Draw(false), which walks the lists in a fixed sequence and finishes with the tip and overlay
 * graphics in UI coordinates. The Move* methods advance the player, monsters, lists and floating
 * graphics. CheckExitTunnel decides when an object may leave a tunnel and restores its collision
 * mask and speed.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public partial class JObjectManager
{
	public void SetBgInfo(int worldBgImageId)
	{
		// Registers a single background layer from the given image id; every other argument is a
		// fixed value.
		m_pWorldBgMgr.AddLayer(worldBgImageId, 1, 1, 1879048192, -1, -1, 1, 1, 0, 0);
	}

	public void UnloadBgImage(bool freeVectorBuffers)
	{
		m_pWorldBgMgr.DeleteLayers(freeVectorBuffers);
	}

	private void CleanUp(ObjectList list, bool erase, int wCToSCX, int wCToSCY)
	{
		// CheckCull's return value replaces the index before the increment, and Count is re-read
		// on each pass, so culling can shift the position within the list.
		for (int i = 0; i < list.Count; i = CheckCull(list, i), i++)
		{
		}
	}

	/// <summary>
	/// Uses the same CheckCull stepping, then refreshes each remaining object's data and sets its
	/// flag 2. Draw treats flag 2 as a request to redraw when redrawAll is false.
	/// </summary>
	private void CleanUpStagnantObjects(ObjectList list, bool erase, bool checkRedrawStagnantObjects, int wCToSCX, int wCToSCY)
	{
		for (int i = 0; i < list.Count; i = CheckCull(list, i), i++)
		{
			list.ObjectAt(i).UpdateData();
			list.ObjectAt(i).SetFlag(2);
		}
	}

	private void CleanUp(bool windowBRectMoved, bool tipDeactivated)
	{
		int wCToSCX = 0;
		int wCToSCY = 0;
		bool erase = true;
		// The indicator's m_pCI is cast to JObject and treated as the object the indicator stands
		// for. When that object is back inside the window, its flag 8 is cleared and the indicator
		// gets flag 32.
		for (int indicatorIndex = 0; indicatorIndex < m_pIndicatorObjectList.Count; indicatorIndex = CheckCull(m_pIndicatorObjectList, indicatorIndex), indicatorIndex++)
		{
			JObject indicatorObject = m_pIndicatorObjectList.ObjectAt(indicatorIndex);
			if (((JObject)indicatorObject.m_pCI).m_sBRect.RectIntersect(m_cView.m_sWindowBRectWC))
			{
				((JObject)indicatorObject.m_pCI).ClearFlag(8);
				indicatorObject.SetFlag(32);
			}
			else
			{
				// For an off-window target, the frame set is recomputed. If it changed to a value
				// above 3 that another indicator already uses, this indicator is flagged 32 the
				// same way as an on-screen one.
				int oldFrameSetIndex = indicatorObject.m_nFrameSetIndex;
				indicatorObject.SetFrameSetAuto();
				if (indicatorObject.m_nFrameSetIndex != oldFrameSetIndex && indicatorObject.m_nFrameSetIndex > 3)
				{
					for (int otherIndex = 0; otherIndex < m_pIndicatorObjectList.Count; otherIndex++)
					{
						if (indicatorIndex != otherIndex && m_pIndicatorObjectList.ObjectAt(otherIndex).m_nFrameSetIndex == indicatorObject.m_nFrameSetIndex)
						{
							((JObject)indicatorObject.m_pCI).ClearFlag(8);
							indicatorObject.SetFlag(32);
							break;
						}
					}
				}
				// Only indicators still without flag 32 are moved next to their target's rectangle
				// and refreshed.
				if (!indicatorObject.IsFlagSet(32))
				{
					SetIndicatorBRectLocation(((JObject)indicatorObject.m_pCI).m_sBRect, indicatorObject.m_sBRect);
					indicatorObject.UpdateData();
				}
			}
		}
		for (int belowGroundIndex = 0; belowGroundIndex < m_pBelowGroundSpecialObjectList.Count; belowGroundIndex = CheckCull(m_pBelowGroundSpecialObjectList, belowGroundIndex), belowGroundIndex++)
		{
		}
		for (int midLevelIndex = 0; midLevelIndex < m_pMidLevelSpecialObjectList.Count; midLevelIndex = CheckCull(m_pMidLevelSpecialObjectList, midLevelIndex), midLevelIndex++)
		{
		}
		CleanUp(m_pBelowGroundMovingObjectList, erase, wCToSCX, wCToSCY);
		CleanUp(m_pMovingGoalObjectList, erase, wCToSCX, wCToSCY);
		CleanUp(m_pProjectileObjectList, erase, wCToSCX, wCToSCY);
		CleanUp(m_pMonsterObjectList, erase, wCToSCX, wCToSCY);
		CleanUp(m_pAboveGroundMovingObjectList, erase, wCToSCX, wCToSCY);
		CleanUp(m_pPowerUpObjectList, erase, wCToSCX, wCToSCY);
		CleanUp(m_pAboveGroundSpecialObjectList, erase, wCToSCX, wCToSCY);
		CleanUpStagnantObjects(m_pShooterObjectList, erase, false, wCToSCX, wCToSCY);
		CleanUpStagnantObjects(m_pStagnantGoalObjectList, erase, true, wCToSCX, wCToSCY);
		// When animation flag 4 is set and the animation is complete, the entry is removed. The
		// post-decrement keeps the loop from skipping the entry that shifts into the freed slot.
		for (int animObjIndex = 0; animObjIndex < m_pAnimStagnantObjectList.Count; animObjIndex++)
		{
			m_pAnimStagnantObjectList.ObjectAt(animObjIndex).UpdateAnimationData();
			if (m_pAnimStagnantObjectList.ObjectAt(animObjIndex).IsAFlagSet(4) && m_pAnimStagnantObjectList.ObjectAt(animObjIndex).IsAnimationComplete())
			{
				m_pAnimStagnantObjectList.RemoveAt(animObjIndex--);
			}
		}
		CleanUpStagnantObjects(m_pBelowGroundStagnantObjectList, erase, false, wCToSCX, wCToSCY);
		CleanUpStagnantObjects(m_pAboveGroundStagnantObjectList, erase, false, wCToSCX, wCToSCY);
		// The bound comes from m_particleSystemGameObjects while the component is read from
		// m_particleSystems, so both lists must stay indexed in step.
		for (int pSysIndex = 0; pSysIndex < m_particleSystemGameObjects.Count; pSysIndex++)
		{
			ParticleSystem pSys = m_particleSystems[pSysIndex];
			// Only non-looping systems with no live particles are destroyed. The time > 0 test
			// keeps a system that has not yet advanced, and so also has zero particles, from being
			// removed.
			if (!pSys.loop && pSys.particleCount == 0 && pSys.time > 0f)
			{
				DestroyParticleSystemAt(pSysIndex);
				pSysIndex--;
			}
		}
	}

	/// <summary>
	/// Overlay graphics are drawn with zero offsets and a null last argument. The background effect
	/// is drawn before the foreground effect, and floaties are drawn last, in list order.
	/// </summary>
	public void DrawGraphicalObjects(AARect clipRect, int wCToSCX, int wCToSCY)
	{
		m_cGreatJobBgGObject.Draw(clipRect, 0, 0, null);
		m_cGreatJobGObject.Draw(clipRect, 0, 0, null);
		m_cPeekModeGObject.Draw(clipRect, 0, 0, null);
		m_comboGObject.Draw(clipRect, 0, 0, null);
		m_freeMoveGObject.Draw(clipRect, 0, 0, null);
		for (int i = 0; i < m_floaties.Count; i++)
		{
			m_floaties[i].Draw(clipRect, 0, 0, null);
		}
	}

	public void Draw(JObject obj, AARect clipRect, int wCToSCX, int wCToSCY, bool redrawAll, bool drawIndicator, bool drawDifferentLayerObjects, bool checkRedrawStagnantObjects)
	{
		// An object is handled only when its flag 4 matches drawDifferentLayerObjects, so each
		// call selects objects from one side of that flag.
		if (obj.IsFlagSet(4) == drawDifferentLayerObjects)
		{
			if (redrawAll || obj.IsFlagSet(2))
			{
				obj.Draw(clipRect, wCToSCX, wCToSCY);
			}
			// An object outside the window, and without flag 8, is passed to
			// CheckCreateIndicatorObject.
			if (drawIndicator && !obj.m_sBRect.RectIntersect(m_cView.m_sWindowBRectWC) && !obj.IsFlagSet(8))
			{
				CheckCreateIndicatorObject(obj);
			}
		}
	}

	public void Draw(ObjectList list, AARect clipRect, int wCToSCX, int wCToSCY, bool redrawAll, bool drawIndicator, bool drawDifferentLayerObjects, bool checkRedrawStagnantObjects = false)
	{
		for (int i = 0; i < list.Count; i++)
		{
			Draw(list.ObjectAt(i), clipRect, wCToSCX, wCToSCY, redrawAll, drawIndicator, drawDifferentLayerObjects, checkRedrawStagnantObjects);
		}
	}

	public void DrawActiveTip()
	{
		m_pTipMgr.DrawActiveTip(m_cView.m_sUIWindowBRectSC, m_cView.GetUIWCToSCX(), m_cView.GetUIWCToSCY());
	}

	/// <summary>
	/// Calls run in a fixed sequence, so reordering them changes which lists are drawn after which.
	/// World objects use zero offsets and clip to the world window rect. The tip and overlays then
	/// switch to the UI offsets and the UI window rect.
	/// </summary>
	public void Draw(bool redrawAll)
	{
		int wCToSCX = 0;
		int wCToSCY = 0;
		AARect clipRect = new AARect();
		clipRect.RectSet(m_cView.m_sWindowBRectWC);
		// The background is drawn only on a full redraw. An incremental pass relies on per-object
		// flags instead.
		if (redrawAll)
		{
			m_pWorldBgMgr.Draw(clipRect, wCToSCX, wCToSCY, true);
		}
		for (int belowGroundIndex = 0; belowGroundIndex < m_pBelowGroundStagnantObjectList.Count; belowGroundIndex++)
		{
			JObject obj = m_pBelowGroundStagnantObjectList.ObjectAt(belowGroundIndex);
			// Water and lava objects that have an m_pAI advance their animation here, so they keep
			// animating even when nothing else forces a redraw.
			if (obj.m_pAI != null && IsWaterOrLavaObject(obj.m_eObjectType))
			{
				obj.UpdateAnimationData();
			}
			if (redrawAll || obj.IsFlagSet(2) || obj.IsAFlagSet(4))
			{
				obj.Draw(clipRect, wCToSCX, wCToSCY);
			}
		}
		Draw(m_pOneWayDoorObjectList, clipRect, wCToSCX, wCToSCY, redrawAll, false, true, false);
		Draw(m_pTwoWayDoorObjectList, clipRect, wCToSCX, wCToSCY, redrawAll, false, true, false);
		Draw(m_pRetractingSpikesObjectList, clipRect, wCToSCX, wCToSCY, redrawAll, false, true, false);
		Draw(m_pBelowGroundSpecialObjectList, clipRect, wCToSCX, wCToSCY, true, false, false, false);
		// The player is drawn at one of two points. With health state 1 it is drawn early, before
		// the moving lists; in every other state it is drawn after the goal objects.
		if (GetPlayerHealthState() == 1)
		{
			m_pPlayerObject.Draw(clipRect, wCToSCX, wCToSCY);
		}
		Draw(m_pBelowGroundMovingObjectList, clipRect, wCToSCX, wCToSCY, true, false, false, !redrawAll);
		Draw(m_pPowerUpObjectList, clipRect, wCToSCX, wCToSCY, true, false, false, false);
		for (int midLevelIndex = 0; midLevelIndex < m_pMidLevelSpecialObjectList.Count; midLevelIndex++)
		{
			JObject midLevelObj = m_pMidLevelSpecialObjectList.ObjectAt(midLevelIndex);
			// For mid-level objects, the last argument is true only when the object has flag 8192
			// and this is an incremental pass.
			Draw(midLevelObj, clipRect, wCToSCX, wCToSCY, true, false, false, midLevelObj.IsFlagSet(8192) && !redrawAll);
		}
		Draw(m_pProjectileObjectList, clipRect, wCToSCX, wCToSCY, true, false, false, !redrawAll);
		Draw(m_pAboveGroundStagnantObjectList, clipRect, wCToSCX, wCToSCY, redrawAll, false, false, false);
		Draw(m_pAboveGroundMovingObjectList, clipRect, wCToSCX, wCToSCY, true, false, false, !redrawAll);
		Draw(m_pMovingGoalObjectList, clipRect, wCToSCX, wCToSCY, true, true, false, false);
		Draw(m_pStagnantGoalObjectList, clipRect, wCToSCX, wCToSCY, redrawAll, true, true, false);
		if (GetPlayerHealthState() != 1)
		{
			m_pPlayerObject.Draw(clipRect, wCToSCX, wCToSCY);
		}
		Draw(m_pMonsterObjectList, clipRect, wCToSCX, wCToSCY, true, false, false, !redrawAll);
		Draw(m_pTunnelObjectList, clipRect, wCToSCX, wCToSCY, redrawAll, false, true, false);
		Draw(m_pWedgeObjectList, clipRect, wCToSCX, wCToSCY, redrawAll, false, true, false);
		Draw(m_pAboveGroundSpecialObjectList, clipRect, wCToSCX, wCToSCY, true, false, false, false);
		for (int indicatorIndex = 0; indicatorIndex < m_pIndicatorObjectList.Count; indicatorIndex++)
		{
			m_pIndicatorObjectList.ObjectAt(indicatorIndex).Draw(clipRect, wCToSCX, wCToSCY);
		}
		wCToSCX = m_cView.GetUIWCToSCX();
		wCToSCY = m_cView.GetUIWCToSCY();
		clipRect.RectSet(m_cView.m_sUIWindowBRectSC);
		m_pTipMgr.DrawActiveTip(clipRect, wCToSCX, wCToSCY);
		DrawGraphicalObjects(clipRect, wCToSCX, wCToSCY);
	}

	/// <summary>
	/// CleanUp must run first so that flags, frame sets and indicator positions are current before
	/// the incremental Draw reads them.
	/// </summary>
	public void EraseAndDraw(bool tipDeactivated)
	{
		CleanUp(false, tipDeactivated);
		Draw(false);
	}

	public void MoveObjectsAndUpdateData(ObjectList list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			list.ObjectAt(i).MoveForward();
			list.ObjectAt(i).UpdateData();
		}
	}

	/// <summary>
	/// ySep is the current gap between the bottom of the top rect and the top of the bottom rect.
	/// overlap adds half of each rect's height growth from its current scale to the separation
	/// scaled by the top object's scale. Example: top y=100, dy=40, scale 1.5; bottom y=140, dy=40,
	/// scale 1.0; separation -16. Then ySep=0, overlap=10+0-24=-14 and move=-14. The top object
	/// moves +7 and the bottom object moves -7. Integer halving drops one unit when move is odd.
	/// </summary>
	public void MaintainGraphicalObjectVertSeparation(JGraphicalObject topObject, JGraphicalObject bottomObject, int separation, bool moveBottomObjectOnly)
	{
		int currentTime = m_pTimer.Time();
		float topScale = topObject.GetScale(currentTime);
		int ySep = bottomObject.m_sBRect.y - (topObject.m_sBRect.y + topObject.m_sBRect.dy);
		int overlap = (int)((float)topObject.m_sBRect.dy * (topScale - 1f) / 2f + (float)bottomObject.m_sBRect.dy * (bottomObject.GetScale(currentTime) - 1f) / 2f + (float)separation * topScale);
		int move = overlap - ySep;
		if (moveBottomObjectOnly)
		{
			bottomObject.Move(0, move);
		}
		else
		{
			topObject.Move(0, -move / 2);
			bottomObject.Move(0, move / 2);
		}
	}

	public void MoveGraphicalObjectsAndUpdateData()
	{
		m_cGreatJobGObject.MoveAndUpdateData(m_pTimer);
		m_cGreatJobBgGObject.MoveAndUpdateData(m_pTimer);
		// The peek-mode graphic is the only one driven by m_pAuxTimer; the others all use
		// m_pTimer.
		m_cPeekModeGObject.MoveAndUpdateData(m_pAuxTimer);
		m_comboGObject.MoveAndUpdateData(m_pTimer);
		m_freeMoveGObject.MoveAndUpdateData(m_pTimer);
		for (int i = 0; i < m_floaties.Count; i++)
		{
			m_floaties[i].MoveAndUpdateData(m_pTimer);
			// A floaty that is neither moving nor pending is released before it is removed, and
			// the index is stepped back so the next floaty is not skipped.
			if (!m_floaties[i].InMotionOrPending())
			{
				m_floaties[i].ReleaseObject();
				m_floaties.RemoveAt(i);
				i--;
			}
		}
		if (m_floaties.Count <= 1)
		{
			return;
		}
		for (int j = 0; j < m_floaties.Count - 1; j++)
		{
			// Adjacent floaties with equal m_nDataParm1 and equal last X move time are pushed
			// apart. The extra j++ puts each floaty in at most one pair per call.
			if (m_floaties[j].m_nDataParm1 == m_floaties[j + 1].m_nDataParm1 && m_floaties[j].m_pSMI.m_nLastXMoveTime == m_floaties[j + 1].m_pSMI.m_nLastXMoveTime)
			{
				MaintainGraphicalObjectVertSeparation(m_floaties[j], m_floaties[j + 1], -16, false);
				j++;
			}
		}
	}

	public void MovePlayerObjectAndUpdateData()
	{
		// The turn value is captured before moving so that tip 4 fires only on the step where it
		// goes from 256 to 0.
		int playerTurn = m_pPlayerObject.m_pM2I.m_nTurnCM;
		m_pPlayerObject.MoveForward();
		m_pPlayerObject.UpdateData();
		if (m_pPlayerObject.m_pM2I.m_nTurnCM == 0 && playerTurn == 256)
		{
			ActivateTip(4);
		}
	}

	public void MoveMonsterObjectsAndUpdateData()
	{
		int i = 0;
		// Each call allocates fresh buffers for up to 10 collisions, but only the first entry is
		// used to back the monster out.
		JObject[] collisionsData = new JObject[10];
		AARect[] collisionRects = new AARect[10];
		for (i = 0; i < m_pMonsterObjectList.Count; i++)
		{
			JObject monsterObject = m_pMonsterObjectList.ObjectAt(i);
			monsterObject.MoveForward();
			if (Collide(monsterObject, collisionsData, collisionRects, 10, monsterObject.m_pM2I.m_nBackupCM) > 0)
			{
				monsterObject.MoveBackward(collisionsData[0], collisionRects[0]);
				CancelObjectTurns(monsterObject);
				CollisionAvoidance(monsterObject, monsterObject.m_pM2I.m_nBackupCM);
			}
			((JIntelligentObject)monsterObject).UpdateData(m_pPlayerObject);
		}
	}

	public bool FindValidRandomLocation(int width, int height, int numTries, int collisionMask, int[] xAndYLoc)
	{
		AARect testRect = new AARect(0, 0, width, height);
		AARect moveZone = new AARect(m_pPlayerObject.m_sBRect);
		int tries = 0;
		// The search zone starts at the player's rect. If the player is between grid cells, the
		// zone is moved to the next grid crossing along x when it has x speed, otherwise along y.
		if (!ObjectIsGridAligned(m_pPlayerObject))
		{
			if (m_pPlayerObject.m_pM1I.m_nXSpeed != 0)
			{
				moveZone.x = m_pPlayerObject.GetNextGridCrossingLocation(m_pPlayerObject.m_sBRect.x, m_pPlayerObject.m_pM1I.m_nXSpeed);
			}
			else
			{
				moveZone.y = m_pPlayerObject.GetNextGridCrossingLocation(m_pPlayerObject.m_sBRect.y, m_pPlayerObject.m_pM1I.m_nYSpeed);
			}
		}
		// The zone is inset by -192 on each side, then clipped to the playable world rect.
		moveZone.RectInset(-192, -192);
		moveZone.RectSetRectToIntersect(m_cView.m_sPlayableWorldBRectWC, moveZone);
		// A negative numTries retries without limit until a free spot is found. A numTries of 0
		// never enters the loop and returns false. xAndYLoc needs at least two elements and is
		// written only on success.
		while (numTries < 0 || tries < numTries)
		{
			// Candidates snap to 64-unit steps from the zone origin. For example, if GetInt
			// returns 3, x is moveZone.x + 192.
			testRect.x = moveZone.x + m_pRandom.GetInt(moveZone.dx / 64) * 64;
			testRect.y = moveZone.y + m_pRandom.GetInt(moveZone.dy / 64) * 64;
			if (Collide(testRect, null, null, 1, collisionMask) == 0)
			{
				xAndYLoc[0] = testRect.x;
				xAndYLoc[1] = testRect.y;
				return true;
			}
			if (numTries > 0)
			{
				tries++;
			}
		}
		return false;
	}

	public void SetButtonsDisabled(int time, int duration)
	{
		m_bButtonsDisabled = true;
		// The disable time and duration are stored together. SetButtonsEnabled clears only the
		// flag and leaves them unchanged.
		m_nButtonsDisabledTime = time;
		m_nButtonsDisabledDuration = duration;
	}

	public void SetButtonsEnabled()
	{
		m_bButtonsDisabled = false;
	}

	public bool NeedToWaitForObjectInFrontToExitTunnel(JObject obj)
	{
		for (int inTunnelIndex = 0; inTunnelIndex < m_pInTunnelObjectList.Count; inTunnelIndex++)
		{
			JObject inTunnelObject = m_pInTunnelObjectList.ObjectAt(inTunnelIndex);
			// The caller must wait when another overlapping in-tunnel object has a strictly
			// smaller entry time plus duration, meaning it is due out first. Equal sums do not
			// cause a wait.
			if (inTunnelObject != obj && inTunnelObject.m_sBRect.RectIntersect(obj.m_sBRect) && inTunnelObject.m_pM2I.m_nSpeedFactorTime + inTunnelObject.m_pM2I.m_nInTunnelDuration < obj.m_pM2I.m_nSpeedFactorTime + obj.m_pM2I.m_nInTunnelDuration)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckExitTunnel(JObject inTunnelObject)
	{
		bool playSound = false;
		// Flag 16 marks an object that has already exited, so repeat calls do nothing and return
		// false.
		if (!inTunnelObject.IsFlagSet(16))
		{
			if ((inTunnelObject == m_pPlayerObject || inTunnelObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT) && !m_cView.m_bKeepPlayerInPlayerWindow && m_cView.m_bWindowMovingTowardsPlayer)
			{
				return playSound;
			}
			if (!m_pTimer.Elapsed(inTunnelObject.m_pM2I.m_nSpeedFactorTime, inTunnelObject.m_pM2I.m_nInTunnelDuration) || NeedToWaitForObjectInFrontToExitTunnel(inTunnelObject))
			{
				return playSound;
			}
			JObject[] collisionTarget = new JObject[1];
			int collisionMask = 54525952;
			// When the exit is clear, the object is flagged, and the tunnel whose rect equals the
			// object's rect is shaken. That tunnel also gets particles when it is above ground, or
			// when the player leaves a tunnel that is not above ground.
			if (Collide(inTunnelObject, collisionTarget, null, 1, collisionMask) == 0)
			{
				inTunnelObject.SetFlag(16);
				for (int tunnelIndex = 0; tunnelIndex < m_pTunnelObjectList.Count; tunnelIndex++)
				{
					if (inTunnelObject.m_sBRect.RectsAreEqual(m_pTunnelObjectList.ObjectAt(tunnelIndex).m_sBRect))
					{
						if (m_pTunnelObjectList.ObjectAt(tunnelIndex).m_eObjectType == ObjType.ABOVE_GROUND_TUNNEL_OBJECT)
						{
							m_pTunnelObjectList.ObjectAt(tunnelIndex).SetFlag(2);
							SetAboveGroundTunnelParticleSystem(m_pTunnelObjectList.ObjectAt(tunnelIndex));
						}
						else if (inTunnelObject == m_pPlayerObject)
						{
							ActivateTip(52);
							SetBelowGroundTunnelParticleSystem(m_pTunnelObjectList.ObjectAt(tunnelIndex));
						}
						m_pTunnelObjectList.ObjectAt(tunnelIndex).TriggerShake(333, 10f);
						break;
					}
				}
				// A movable block leaving while the player's health state is not 2 has its pending
				// speed factor cleared, so it does not resume moving.
				if (inTunnelObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT && GetPlayerHealthState() != 2)
				{
					inTunnelObject.m_pM2I.m_nNextSpeedFactor = 0;
				}
				if (inTunnelObject.m_pM2I.m_nNextSpeedFactor > 0)
				{
					inTunnelObject.SetSpeedFactor(inTunnelObject.m_pM2I.m_nNextSpeedFactor);
				}
				if (inTunnelObject == m_pPlayerObject)
				{
					SetButtonsEnabled();
					inTunnelObject.m_nCollisionMask = 4194304;
					inTunnelObject.SetPlayerRollingAnimationInfo();
					for (int objIndex = 0; objIndex < m_pAboveGroundMovingObjectList.Count; objIndex++)
					{
						JObject obj = m_pAboveGroundMovingObjectList.ObjectAt(objIndex);
						// Movable blocks with mask bit 0x2000000 whose previous rect overlaps the
						// player are handled here. The player is moved along its own speed
						// direction by GetMagnitudeSum of the offset minus 64, using the block's
						// last move times. Easing is turned off on both, and the player is stopped
						// if the block is stopped.
						if (obj.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT && (obj.m_nCollisionMask & 0x2000000) != 0 && m_pPlayerObject.m_sBRect.RectIntersect(obj.m_pM1I.m_sOldBRect))
						{
							int midPointMag = Util.GetMagnitudeSum(obj.m_sBRect.x - m_pPlayerObject.m_sBRect.x, obj.m_sBRect.y - m_pPlayerObject.m_sBRect.y) - 64;
							int midPointXDif = midPointMag * Dfn.DIR(m_pPlayerObject.m_pM1I.m_nXSpeed);
							int midPointYDif = midPointMag * Dfn.DIR(m_pPlayerObject.m_pM1I.m_nYSpeed);
							obj.m_pM1I.m_easeFunction = 0;
							m_pPlayerObject.m_pM1I.m_easeFunction = 0;
							m_pPlayerObject.MoveForward(midPointXDif, midPointYDif, obj.m_pM1I.m_nLastXMoveTime, obj.m_pM1I.m_nLastYMoveTime);
							m_pPlayerObject.UpdateData();
							if (obj.m_pM2I.m_nSpeedFactor == 0 && m_pPlayerObject.m_pM2I.m_nSpeedFactor > 0)
							{
								m_pPlayerObject.SetSpeedFactor(0);
							}
						}
					}
				}
				else
				{
					inTunnelObject.m_nCollisionMask = 33554432;
					inTunnelObject.SetFrameSetAuto();
					// When a block exits onto a player whose mask has bit 0x10 and who overlaps
					// it, the player's in-tunnel duration is set to 0.
					if (inTunnelObject.m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT && (m_pPlayerObject.m_nCollisionMask & 0x10) != 0 && m_pPlayerObject.m_sBRect.RectIntersect(inTunnelObject.m_sBRect))
					{
						m_pPlayerObject.m_pM2I.m_nInTunnelDuration = 0;
					}
				}
				playSound = true;
			}
			else if (collisionTarget[0].m_pM3I == null && collisionTarget[0].m_pM2I.m_nSpeedFactor == 0 && (collisionTarget[0] != m_pPlayerObject || GetPlayerHealthState() == 2))
			{
				collisionTarget[0].SetSpeedFactor(100);
			}
		}
		if (playSound)
		{
			// The exit sound plays only when an object actually left the tunnel on this call.
			m_pSoundMgr.PlaySound(25, 2, true);
		}
		return playSound;
	}

	public bool IsRapidFireShooter(JObject shooter)
	{
		ShooterInfo cInfo = (ShooterInfo)shooter.m_pCI;
		// Both intervals must be 500 or less; for example, 400 and 600 returns false.
		if (cInfo.m_nShortShotInterval <= 500)
		{
			return cInfo.m_nLongShotInterval <= 500;
		}
		return false;
	}
}
