/*
 * Saves and restores the object manager's game state. Save writes an occupancy mask of the
 * stagnant map, then each object list as a count followed by its records, then a block of flags
 * and counters. Load reads the same sequence in the same order. It rebuilds each object by
 * creating it from its saved type, parameter, map location and size, and then lets the object read
 * its own state. The levels-file reader runs between the mask and the lists, and
 * PostLoadObjectsFunc runs only after everything has been read. Any change to the order or field
 * sizes on one side has to be made on the other side too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

	public partial class JObjectManager
	{
        /// <summary>
        /// When a progress bar is given, it advances by one after each of 15 stages. The total the
        /// caller passed to Reset decides how much of the bar that fills, and increments past that
        /// total are clamped.
        /// </summary>
        public void Load(MemFile mf, JLevelsFileReader levelsFileReader, JProgressBar progressBar)
        {
            JGridMask levelsFileLoadObjectMask = null;

			ObjType eObjectType;
			int[] nObjectParameterValues = new int[1];
			int[] nObjectMapXYLoc = new int[2];
			int[] nObjectMapColRowDim = new int[2];

			int i;

			//Pre-Store Position Load
				//Create & Load Level File Load Object Mask
				levelsFileLoadObjectMask = new JGridMask(m_nNumColsAndRows[0], m_nNumColsAndRows[1], 2);
				// The mask has two layers, matching the two that SetLevelsFileLoadObjectMask
				// writes. Its size comes from the current m_nNumColsAndRows, so those values need
				// to match the grid the save was written with.
				levelsFileLoadObjectMask.Load(mf);

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			// The group and level come from the score manager. The reader receives the mask just
			// read, along with this manager and the progress bar.
			levelsFileReader.LoadObjects(m_pScoreMgr.Group(), m_pScoreMgr.Level(), this, levelsFileLoadObjectMask, progressBar);

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Stagnant Object Lists				
			Load(mf, m_pGateObjectList, false);
			// Each bool in these stagnant-list loads equals the third flag that Save passes for
			// the same list: true for doors, wedges, shooters and switches. The two have to stay
			// paired.
			Load(mf, m_pOneWayDoorObjectList, true);
			Load(mf, m_pTwoWayDoorObjectList, true);
			Load(mf, m_pRetractingSpikesObjectList, false);
			Load(mf, m_pFanObjectList, false);
			Load(mf, m_pWedgeObjectList, true);
			Load(mf, m_pShooterObjectList, true);
			Load(mf, m_pSwitchObjectList, true);
			Load(mf, m_pStagnantGoalObjectList, false);
			Load(mf, m_pSyncTileObjectList, false);

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Animated Stagnant Object List
			int numObjects = mf.readShort();
			// Each record is a parameter block followed by the object's own state.
			for (i=0; i<numObjects; i++)
			{				
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, null);

				// A spring is not created anew. The existing object at the saved cell in layer 1
				// of the stagnant map is fetched and added, and its frame set then comes from the
				// saved parameter.
				if(eObjectType == ObjType.SINGLE_SPRING_OBJECT)
					m_pAnimStagnantObjectList.Add(GetStagnantObjectAt(nObjectMapXYLoc[0], nObjectMapXYLoc[1], 1));

				// ObjectAt(i) means the entry just added, which holds only if this list started
				// the loop empty.
				m_pAnimStagnantObjectList.ObjectAt(i).SetFrameSet(nObjectParameterValues[0]);
				m_pAnimStagnantObjectList.ObjectAt(i).Load(mf);
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Projectile Object List
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{				
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, nObjectMapColRowDim);
				CreateProjectileObjectXY(eObjectType, nObjectParameterValues[0], nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1], null);					
				// The Create call appends the projectile, and ObjectAt(i) reaches it only when the
				// list was empty before this loop. The same pattern repeats in each list below.
				m_pProjectileObjectList.ObjectAt(i).Load(mf);
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Monster Object List
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{				
				// Null is passed for the parameter array because CreateMonsterObjectXY takes no
				// parameter value.
				LoadObjectParameters(mf, out eObjectType, null, nObjectMapXYLoc, nObjectMapColRowDim);
				CreateMonsterObjectXY(eObjectType, nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1]);					
				m_pMonsterObjectList.ObjectAt(i).Load(mf);
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);
			
			//Below Ground Moving Object List
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{				
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, nObjectMapColRowDim);
				
				// The trailing zeros are creation arguments that are not taken from the saved
				// record. The object's own Load restores its state right after.
				CreateBelowGroundMovingObjectXY(eObjectType, nObjectParameterValues[0], nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1], 0, 0);					
				m_pBelowGroundMovingObjectList.ObjectAt(i).Load(mf);

				// This runs after the object's Load, so any other list it is placed in receives
				// the restored object.
				CheckAddMovingObjectToOtherLists(m_pBelowGroundMovingObjectList.ObjectAt(i));
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Above Ground Moving Object List
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{				
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, nObjectMapColRowDim);				
				CreateAboveGroundMovingObjectXY(eObjectType, nObjectParameterValues[0], nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1], 0, 0, 0, 0);
				m_pAboveGroundMovingObjectList.ObjectAt(i).Load(mf);

				CheckAddMovingObjectToOtherLists(m_pAboveGroundMovingObjectList.ObjectAt(i));
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Moving goal Objects
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, nObjectMapColRowDim);
				CreateMovingGoalObjectXY(eObjectType, nObjectParameterValues[0], nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1], 0,0);
				m_pMovingGoalObjectList.ObjectAt(i).Load(mf);
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);
			
			//Player Object
			LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, nObjectMapColRowDim);
			// Exactly one player record is read, with no count before it, mirroring Save.
			CreatePlayerObjectXY(eObjectType, nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1]);
			m_pPlayerObject.Load(mf);
			CheckAddMovingObjectToOtherLists(m_pPlayerObject);

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Power Up Objects
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{
				// Power-up records carry only a type and a map location.
				LoadObjectParameters(mf, out eObjectType, null, nObjectMapXYLoc, null);
				CreatePowerUpObjectXY(eObjectType, nObjectMapXYLoc[0], nObjectMapXYLoc[1], false);
				m_pPowerUpObjectList.ObjectAt(i).Load(mf);
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);
            
			//Below Ground Special Objects
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, null);
				CreateBelowGroundSpecialObjectXY(eObjectType, nObjectParameterValues[0], nObjectMapXYLoc[0], nObjectMapXYLoc[1], 0, 0, 0);
				m_pBelowGroundSpecialObjectList.ObjectAt(i).Load(mf);
				if(m_pBelowGroundSpecialObjectList.ObjectAt(i).m_pM2I != null)
				{
					//Set Stagnant Objects on control cell as having 'no-collide'			
					JObject[] objGettingPushed = new JObject[1];
					// The code treats a result above 0 as having filled objGettingPushed[0] with
					// the stagnant object overlapping the special object's bounding rect among
					// HOLE_AND_WATER_OBJECT_CM objects. Only that one entry gets its mask changed.
					if(CollideWithStagnantObjects(m_pBelowGroundSpecialObjectList.ObjectAt(i).m_sBRect, objGettingPushed, (AARect[])null, 0, 1, HOLE_AND_WATER_OBJECT_CM,false)>0)
						objGettingPushed[0].m_nCollisionMask=BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;//Stagnant object with non-obstacle status below the ground
				}
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Mid Level Special Objects
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, nObjectMapColRowDim);
				CreateMidLevelSpecialObjectXY(eObjectType, nObjectParameterValues[0], nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1]);
				m_pMidLevelSpecialObjectList.ObjectAt(i).Load(mf);
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);

			//Above Ground Special Objects
			numObjects = mf.readShort();
			for (i=0; i<numObjects; i++)
			{
				LoadObjectParameters(mf, out eObjectType, nObjectParameterValues, nObjectMapXYLoc, nObjectMapColRowDim);
				CreateAboveGroundSpecialObjectXY(eObjectType, nObjectParameterValues[0], nObjectMapXYLoc[0], nObjectMapXYLoc[1], nObjectMapColRowDim[0], nObjectMapColRowDim[1]);
				m_pAboveGroundSpecialObjectList.ObjectAt(i).Load(mf);
				// The ghost is also kept in m_pPlayerGhostObject. If several are read, the last
				// one wins.
				if(eObjectType == ObjType.PLAYER_GHOST_OBJECT)
						m_pPlayerGhostObject = m_pAboveGroundSpecialObjectList.ObjectAt(i);
			}

			if(progressBar != null) progressBar.IncrementNumTasksDone(1);
			
            
            // Booleans are stored as one byte, and any nonzero value reads as true.
            m_bGotLastCoin = (mf.readByte()) == 0 ? false : true;
			if(m_bGotLastCoin)
			{
				// Example: with 3 stagnant goals and 2 moving goals in the lists, 5 coins are
				// added and the win is forced.
				m_pScoreMgr.AddToNumCoins(m_pStagnantGoalObjectList.Count+m_pMovingGoalObjectList.Count);
				m_bForceWin = true;
			}
			m_bButtonsDisabled=(mf.readByte()) == 0 ? false : true;
			// These ints are read in the exact order Save writes them after its two flag bytes.
			m_nButtonsDisabledTime=mf.readInt();
			m_nButtonsDisabledDuration=mf.readInt();

			m_nLastPowerUpCreationTime = mf.readInt();
			m_nPowerUpCreationDelayTime = mf.readInt();
			m_rollScore=mf.readInt();
			m_combo=mf.readInt();
			m_freeMoves=mf.readInt();

			//Re-Store Position Post-Load
			PostLoadObjectsFunc();
			
			// This is the last of the 15 progress steps, taken after the post-load pass.
			if(progressBar != null) progressBar.IncrementNumTasksDone(1);			
		}

		/// <summary>
		/// Rebuilds the mask from m_pStagnantObjectMap. For each row and each of the two layers,
		/// the row is cleared first so no stale bits remain, and then a bit is set wherever a
		/// stagnant object sits. The map is indexed row-first while SetBit takes the column first.
		/// Example: an object at map[5][3][1] sets bit (3,5,1).
		/// </summary>
		private void SetLevelsFileLoadObjectMask(JGridMask levelsFileLoadObjectMask)
		{
			for(int r=0; r<m_nNumColsAndRows[1]; r++)
			{
				int c;

				for(int h=0; h<2; h++)
				{
					levelsFileLoadObjectMask.ClearRow(r, h);
					
					for(c=0; c<m_nNumColsAndRows[0]; c++)					
					{					
						if(m_pStagnantObjectMap[r][c][h]!=null)
							levelsFileLoadObjectMask.SetBit(c,r,h);
					}
				}
			}			
		}

        /// <summary>
        /// The flags on each Save(dos, list, ...) call are part of that list's stored format, so
        /// changing one means changing how Load reads the same list.
        /// </summary>
        public void Save(BinaryWriter dos)
        {
            JGridMask levelsFileLoadObjectMask = null;

			//Level File Load Object Mask
            levelsFileLoadObjectMask = new JGridMask(m_nNumColsAndRows[0], m_nNumColsAndRows[1], 2);
			SetLevelsFileLoadObjectMask(levelsFileLoadObjectMask);
			levelsFileLoadObjectMask.Save(dos);

			//Stagnant Object Lists			
			Save(dos, m_pGateObjectList,				false,	false,	false,	false,	false);
			Save(dos, m_pOneWayDoorObjectList,			false,	false,	true,	false,	false);
			Save(dos, m_pTwoWayDoorObjectList,			false,	false,	true,	false,	false);
			Save(dos, m_pRetractingSpikesObjectList,	false,	false,	false,	false,	false);
			Save(dos, m_pFanObjectList,					false,	false,	false,	false,	false);
			Save(dos, m_pWedgeObjectList,				false,	false,	true,	false,	false);
			Save(dos, m_pShooterObjectList,				false,	false,	true,	false,	false);
			Save(dos, m_pSwitchObjectList,				false,	false,	true,	false,	false);
			Save(dos, m_pStagnantGoalObjectList,		false,	false,	false,	false,	false);
			Save(dos, m_pSyncTileObjectList,			false,	false,	false,	false,	false);

			//Animated Stagnant Object List
			Save(dos, m_pAnimStagnantObjectList,		true,	true,	true,	true,	false);

			int i;

			//Projectile Object List
			short numObjects=0;
			// Projectiles with a speed factor of zero are not saved. The count is worked out in a
			// separate pass because it has to be written before the records. Example: speeds 2, 0,
			// 5 give a count of 2 and two records.
			for (i = 0; i < m_pProjectileObjectList.Count; i++)
			{
				if(m_pProjectileObjectList.ObjectAt(i).m_pM2I.m_nSpeedFactor>0)
					numObjects++;
			}
			
			dos.Write(numObjects);
			for (i = 0; i < m_pProjectileObjectList.Count; i++)
			{
				if(m_pProjectileObjectList.ObjectAt(i).m_pM2I.m_nSpeedFactor==0)
					continue;

				SaveObjectParameters(dos, m_pProjectileObjectList.ObjectAt(i), true, true, true, true);
				m_pProjectileObjectList.ObjectAt(i).Save(dos);
			}

			//Monster Object List
			Save(dos, m_pMonsterObjectList,				true,	true,	false,	true,	true);
						
			//Below Ground Moving Object List
			Save(dos, m_pBelowGroundMovingObjectList,	true,	true,	true,	true,	true);

			//Above Ground Moving Object List
			Save(dos, m_pAboveGroundMovingObjectList,	true,	true,	true,	true,	true);
			
			//Moving goal Objects
			Save(dos, m_pMovingGoalObjectList,			true,	true,	true,	true,	true);
						
			//Player Object
			SaveObjectParameters(dos, m_pPlayerObject, true, true, true, true);
			m_pPlayerObject.Save(dos);

			//Power Up Objects
			Save(dos, m_pPowerUpObjectList,				true,	true,	false,	true,	false);
            
			//Below Ground Special Objects
			Save(dos, m_pBelowGroundSpecialObjectList,	true,	true,	true,	true,	false);

			//Mid Level Special Objects
			Save(dos, m_pMidLevelSpecialObjectList,		true,	true,	true,	true,	true);

			//Above Ground Special Objects
			numObjects = (short)(m_pAboveGroundSpecialObjectList.Count - m_nNumPlayerArrows);
			dos.Write(numObjects);
			for (i = 0; i < m_pAboveGroundSpecialObjectList.Count; i++)
			{
				if(m_pAboveGroundSpecialObjectList.ObjectAt(i).m_eObjectType == ObjType.ARROW_OBJECT)
					continue;

				SaveObjectParameters(dos, m_pAboveGroundSpecialObjectList.ObjectAt(i), true, true, true, true);
				m_pAboveGroundSpecialObjectList.ObjectAt(i).Save(dos);
			}
			
            // Writing 1 or 0 lets Load's nonzero test recover the value.
            dos.Write(m_bGotLastCoin ? (byte)1 : (byte)0);
			dos.Write(m_bButtonsDisabled ? (byte)1 : (byte)0);
            dos.Write(m_nButtonsDisabledTime);
            dos.Write(m_nButtonsDisabledDuration);

			dos.Write(m_nLastPowerUpCreationTime);
			dos.Write(m_nPowerUpCreationDelayTime);
			dos.Write(m_rollScore);
			dos.Write(m_combo);
			dos.Write(m_freeMoves);
        }		

		/// <summary>
		/// Load sets the player object when it creates the player, near its end.
		/// </summary>
		public bool IsLoaded()
		{
			return (m_pPlayerObject != null);
		}
			
		/// <summary>
		/// The result is taken from a single graphical object's IsDataValid.
		/// </summary>
		public bool AreGraphicalObjectsSet()
		{
			return m_cGreatJobBgGObject.IsDataValid();
		}
	}
