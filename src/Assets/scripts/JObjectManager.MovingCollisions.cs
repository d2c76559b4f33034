using System;





using UnityEngine;



public partial class JObjectManager

{

	private void DeSyncObjectWithMSP(JObject obj)

	{

		obj.ClearM2Flag( 0x00000008 );

		obj.SetFrameSetAuto(false);

	}



	private void SyncObjectWithMSP(JObject obj, JObject msp, bool moveObject)

	{

		if (obj != null && msp != null)

		{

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

			obj.m_pM2I.m_nNumTurns = msp.m_pM2I.m_nNumTurns;

			for (int i = 0; i < obj.m_pM2I.m_nNumTurns; i++)

			{

				obj.m_pM2I.m_pTurns[i] = msp.m_pM2I.m_pTurns[i];

			}

		}

	}



	private void HandleMSPCollision(JObject mspObject, JObject collideObject)

	{

		if (collideObject.m_pM2I.m_nOnPlatformId != mspObject.Id() && !collideObject.m_pM1I.m_sOldBRect.RectIntersect(mspObject.m_pM1I.m_sOldBRect, 0, 0))

		{

			bool flag = mspObject.m_sBRect.x == collideObject.m_sBRect.x || mspObject.m_sBRect.y == collideObject.m_sBRect.y;

			bool flag2 = !flag && collideObject.NextGridCrossingLocSameAsObject(mspObject);

			bool flag3 = !flag && !flag2 && !collideObject.m_pM1I.m_sOldBRect.RectIntersect(mspObject.m_sBRect, 0, 0);

			if (flag || flag2 || flag3)

			{

				bool doBackup = mspObject.m_pM2I.m_nSpeedFactor == 0 || collideObject.m_pM2I.m_nSpeedFactor == 0 || (collideObject.m_pM1I.m_nXSpeed != mspObject.m_pM1I.m_nXSpeed && collideObject.m_pM1I.m_nYSpeed != mspObject.m_pM1I.m_nYSpeed);

				this.HandleObjectEnteredMSP(collideObject, mspObject, flag3, doBackup);

				if (mspObject.m_sBRect.x == collideObject.m_sBRect.x && mspObject.m_sBRect.y == collideObject.m_sBRect.y && !this.ObjectIsCollapsedPlayer(collideObject))

				{

					this.SyncObjectWithMSP(collideObject, mspObject, false);

				}

			}

		}

	}



	private void HandleMovingObjectCollision(JObject movingObject, JObject[] collideObjects, AARect[] collideRects, int numCollisions, int iteration, int[] rootMovingObjectIndex, bool recurse )

	{

		JObject[] array = new JObject[10];

		AARect[] array2 = new AARect[10];

		int[] array3 = new int[]{ 3 };

		for (int i = 0; i < numCollisions; i++)

		{

			int num = -1;

			if (collideObjects [i] != null) {

				if (!this.Object1HitObject2(movingObject, collideObjects[i], movingObject != this.m_pPlayerObject && (movingObject.m_pM3I != null || collideObjects[i].m_pM3I == null), array3)) {

					continue;

				}

			}

            AARect sBRect = new AARect(movingObject.m_sBRect);

			AARect sBRect2 = new AARect(collideRects[i]);

			int num2 = iteration;

			if (iteration == 1 && collideObjects[i] != null && collideObjects[i].IsM2FlagSet( 0x00000004 ))

			{

				num2 ++;

			}

			if (recurse)

			{

				this.CheckClearStopMotionFlag(movingObject);

				movingObject.ClearM2Flag( 0x0000000080 );

				if (collideObjects[i] != null && array3[0] == 1)

				{

					this.CheckClearStopMotionFlag(collideObjects[i]);

					if (collideObjects[i].IsM2FlagSet( 0x0000000080 ) && collideObjects[i].Moved())

					{

						collideObjects[i].ClearM2Flag( 0x0000000080 );

					}

				}

			}

			this.HandleMovingObjectHitObject(movingObject, collideObjects[i], collideRects[i], array3[0], num2, rootMovingObjectIndex);

			if (movingObject != null && !movingObject.m_sBRect.RectsAreEqual(sBRect))

			{

				if (recurse)

				{

					num = this.Collide(movingObject, array, array2, 10, movingObject.m_pM2I.m_nBackupCM & 0x0003400000);

					if (num > 0)

					{

						AARect[] array4 = new AARect[]{ movingObject.m_sBRect };

						JObject[] array5 = new JObject[]{ movingObject };

						for (int j = 0; j < num; j++)

						{

							this.HandleMovingObjectCollision(array[j], array5, array4, 1, num2 + 1, rootMovingObjectIndex, true );

						}

					}

				}

				else

				{

					movingObject.SetM2Flag( 0x00000004 );

				}

			}

			if (recurse && collideObjects[i] != null && !collideRects[i].RectsAreEqual(sBRect2))

			{

				num = this.Collide(collideObjects[i], array, array2, 10, collideObjects[i].m_pM2I.m_nBackupCM & 0x0003400000);

				if (num > 0)

				{

					AARect[] array6 = new AARect[]{ collideRects[i] };

					JObject[] array7 = new JObject[]{ collideObjects[i] };

					for (int j = 0; j < num; j++)

					{

						this.HandleMovingObjectCollision(array[j], array7, array6, 1, num2 + 1, rootMovingObjectIndex, true );

					}

				}

			}

			break;

		}

	}



	private void HandleNoBackupCollision(JObject movingObject, int[] movingObjectIndex, JObject[] collideObjects, int numCollisions)

	{

		int num = 0;

		int j;

		for (int i = 0; i < numCollisions; i++)

		{

			JObject jObject = collideObjects[i];

			if ((jObject.m_nCollisionMask & 0x00000007f8) != 0)

			{

				for (j = 0; j < numCollisions; j++)

				{

					if (collideObjects[j].m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT && jObject.m_sBRect.RectIntersect(collideObjects[j].m_sBRect, 0, 0))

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

				if (j < numCollisions)

				{

					continue;

				}

			}

			if ((jObject.m_nCollisionMask & 0x41000100) != 0 && (movingObject.m_pM2I.m_nNoBackupCM & 0x00000002) != 0)

			{

				for (j = 0; j < numCollisions; j++)

				{

					if (collideObjects[j].m_eObjectType == ObjType.FAN_OBJECT && jObject.m_sBRect.RectIntersect(((FanInfo)collideObjects[j].m_pCI).m_sPathRect, 0, 0))

					{

						break;

					}

				}

				if (j < numCollisions)

				{

					continue;

				}

			}

			else if (jObject.m_eObjectType == ObjType.FAN_OBJECT && (movingObject.m_pM2I.m_nTurnCM & (~0x41000100)) != 0)

			{

				continue;

			}

			if (((movingObject.m_pM2I.m_nTurnCM & 0x0020000000) != 0 && (jObject.m_nCollisionMask & 0x41000382) != 0) || ((movingObject.m_pM2I.m_nTurnCM & 0x0040000000) != 0 && (jObject.m_nCollisionMask & 0x000c0380) != 0))

			{

				continue;

			}

			switch (jObject.m_eObjectType)

			{

			case ObjType.WEDGE_OBJECT:

				if (!movingObject.IsM2FlagSet( 0x00000008 ) || Util.GetMagnitudeSum(movingObject.m_pM1I.m_nXSpeed, movingObject.m_pM1I.m_nYSpeed) == 300)

				{

					if ((movingObject.m_pM2I.m_nTurnCM & 0x01040000) == 0)

					{

						this.HandleObjectHitWedge(movingObject, jObject);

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

					this.HandleObjectEnteredTunnel(movingObject, jObject);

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

					jObject.TriggerShake(333, 10f, -1f, false);

					this.m_pSoundMgr.PlaySound(2, 2, true, null, null);

				}

				break;

			case ObjType.INVISIBLE_SYNC_TILE_OBJECT:

				this.HandleObjectEnteredSyncTile(jObject);

				break;

			case ObjType.ALIGNER_OBJECT:

				if ((movingObject.m_pM2I.m_nTurnCM & 0x0000000200) == 0)

				{

					this.HandleObjectHitAligner(movingObject, jObject);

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

				num ++;

				if (movingObject == this.m_pPlayerObject && this.m_pPlayerObject.m_pM2I.m_nSpeedFactor == 0 && !this.ObjectIsGridAligned(this.m_pPlayerObject, true  ) && num < 2)

				{

					break;

				}

				this.HandleObjectEnteredHoleOrWaterOrLava(movingObject, jObject);

				break;

			case ObjType.FAN_OBJECT:

				if (!this.m_bGotLastCoin && !jObject.IsFlagSet( 0x0000000040 ))

				{

					if (movingObject != this.m_pPlayerObject || this.GetPlayerHealthState() == 2)

					{

						this.HandleObjectInFanPath(movingObject, jObject);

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

					this.HandleMSPCollision(jObject, movingObject);

				}

				break;

			case ObjType.STAGNANT_GOAL_OBJECT:

			case ObjType.MOVING_GOAL_OBJECT:

				if (movingObject != this.m_pPlayerObject || this.GetPlayerHealthState() == 2)

				{

					if (movingObject.m_sBRect.RectIntersect(jObject.m_sBRect, 12, 12))

					{

						this.m_pScoreMgr.AddToNumCoins(1);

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

						this.Replace((jObject.m_eObjectType == ObjType.STAGNANT_GOAL_OBJECT) ? this.m_pAboveGroundStagnantObjectList : this.m_pMovingGoalObjectList, jObject, -1);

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

				this.HandleSwitchCollision(jObject, movingObject);

				break;

			case ObjType.MONSTER_1_OBJECT:

			case ObjType.MONSTER_2_OBJECT:

				if (movingObject.m_eObjectType != ObjType.BOMB_OBJECT || movingObjectIndex != null)

				{

					if (movingObject.m_eObjectType == ObjType.BOMB_OBJECT)

					{

						JObject canDetProtectObj = null;

						this.HandleBombHitObject(movingObject, movingObjectIndex[0], canDetProtectObj, movingObjectIndex);

					}

					this.Replace(this.m_pMonsterObjectList, jObject, 0);

				}

				break;

			}

			if (movingObject == null || (movingObject.m_nCollisionMask & 0x0000000010) != 0 || (movingObject == this.m_pPlayerObject && this.m_bGotLastCoin))

			{

				break;

			}

		}

	}



	private void CheckForNoBackupCollisions(JObject movingObject)

	{

		this.CheckForNoBackupCollisions(movingObject, null);

	}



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

			JObject[] array = new JObject[10];

			int num = this.Collide(movingObject, array, null, 10, nNoBackupCM);

			this.HandleNoBackupCollision(movingObject, movingObjectIndex, array, num);

		}

		if (movingObject != null)

		{

			movingObject.ClearM2Flag( 0x0000000010 );

		}

	}



	public void SoundEventLocal(int sound, AARect pLocation, int priority = 1)

	{

		this.m_pSoundMgr.PlaySound(sound, priority, true, null, pLocation);

	}



    private bool ObjectIsHittingOneWayDoorSideways(JObject door, JObject obj)
    {
        return (door.m_nFrameSetIndex < 2 && obj.m_pM1I.m_nXSpeed != 0)
               || (door.m_nFrameSetIndex >= 2 && obj.m_pM1I.m_nYSpeed != 0);
    }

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



	private void CheckOpenCloseDoorAnimationOnly(JObject door)

	{

		if (!door.IsFlagSet( 0x0000000080 ) && door.m_rotateDuration == 0)

		{

			JObject[] array = new JObject[10];

			bool flag = door.IsAFlagSet( 0x00000002 );

			bool flag2 = false;

			int num = this.Collide(door, array, null, 2, 190840832);

			if (num > 0)

			{

				if (this.IsOneWayDoorObject(door.m_eObjectType))

				{

					flag2 = this.OpenOneWayDoorForObject(door, array[0]);

				}

				else

				{

					flag2 = this.OpenTwoWayDoorForObject(door, array[0]);

				}

			}

			if (!flag && flag2)

			{

				this.OpenObject(door, true);

			}

			else if (flag && !flag2)

			{

				this.CloseObject(door, true);

			}

		}

	}



	public bool IsStagnantStickyPlatformAt(AARect rect)

	{

		JObject stagnantObjectAt = this.GetStagnantObjectAt(rect, 0);

		return stagnantObjectAt != null && stagnantObjectAt.m_eObjectType == ObjType.STICKY_PLATFORM_OBJECT;

	}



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

			JObject jObject = this.m_pAboveGroundMovingObjectList[i];

			if (jObject.m_pM3I == null && jObject.m_pM2I.m_nSpeedFactor > 0 && !jObject.IsM2FlagSet( 0x00000008 ))

			{

				return false;

			}

		}

		for (int j = 0; j < this.m_pBelowGroundSpecialObjectList.Count; j++)

		{

			JObject jObject2 = this.m_pBelowGroundSpecialObjectList[j];

			if (jObject2.IsM2FlagSet( 0x00000001 ))

			{

				return false;

			}

		}

		return true;

	}

}
