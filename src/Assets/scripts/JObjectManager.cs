/*
 * Holds the object manager's shared state and its setup, teardown and creation of stagnant
 * objects: collision-mask bit constants, references to the timer, score, sound and tip services, a
 * set of object lists, and a grid map of stagnant objects. Each creation helper calls
 * CreateObject, which appends the new object to a primary list, then reads it back with
 * LastObject() to mark the grid and, for some types, to add it to a second type-specific list, so
 * one object can sit in two lists at once. The grid map is allocated by the level Load method and
 * discarded by DeleteAllObjects, so the map helpers only work between those two calls.
 * ReleaseObjects and CheckSetGameObjectsActive walk the primary lists plus the player, ghost and
 * graphical objects.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class JObjectManager
{
    /// <summary>
    /// Index 0 holds the column count and index 1 the row count, as read by the level loader; the
    /// stagnant map is sized from them with rows as its outer dimension.
    /// </summary>
    public int[] m_nNumColsAndRows = new int[2] { 0, 0 };
    /// <summary>
    /// Collision type codes, numbered 0 to 3.
    /// </summary>
    public const int TBONE_CT = 0;
    public const int HEAD_ON_CT = 1;
    public const int REAR_END_CT = 2;
    public const int PARKED_CT = 3;

    /// <summary>
    /// Collision masks are bit flags, one bit per category from 1 up to 1073741824, so an object's
    /// m_nCollisionMask can be tested with a bitwise AND, as SetOrClearStagnantObjectMap does. The
    /// other values below are unions of these bits.
    /// </summary>
    public const int WORLD_RECT_CM = 1;
    public const int FAN_PATH_RECT_CM = 2;
    public const int AGAINST_FAN_WIND_CM = 4;
    /// <summary>
    /// Union of WORLD_RECT, FAN_PATH_RECT and AGAINST_FAN_WIND (1 + 2 + 4).
    /// </summary>
    public const int STAGNANT_RECT_CM = 7;
    public const int BELOW_GROUND_STAGNANT_OBSTACLE_OBJECT_CM = 8;
    public const int BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM = 16;
    public const int BG_INVISIBLE_PU_OBSTACLE_OBJECT_CM = 32;
    /// <summary>
    /// Shares bit 32 with BG_INVISIBLE_PU_OBSTACLE_OBJECT_CM, so a test for either value matches
    /// both.
    /// </summary>
    public const int BELOW_GROUND_INVISIBLE_OBSTACLE_OBJECT_CM = 32;
    public const int HOLE_AND_WATER_OBJECT_CM = 64;
    public const int BELOW_GROUND_TUNNEL_OBJECT_CM = 128;
    public const int STICKY_PLATFORM_OBJECT_CM = 256;
    public const int ALIGNER_OBJECT_CM = 512;
    public const int SWITCH_OBJECT_CM = 1024;
    /// <summary>
    /// Union of bits 64 through 1024: hole and water, below-ground tunnel, sticky platform, aligner
    /// and switch.
    /// </summary>
    public const int BELOW_GROUND_STAGNANT_INTERACTIVE_NON_OBSTACLE_OBJECT_CM = 1984;
    public const int ABOVE_GROUND_STAGNANT_OBSTACLE_OBJECT_CM = 2048;
    public const int ABOVE_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM = 4096;
    public const int INVISIBLE_PU_OBSTACLE_OBJECT_CM = 8192;
    public const int INVISIBLE_MONSTER_OBSTACLE_OBJECT_CM = 16384;
    public const int INVISIBLE_MOVING_OBJECT_OBSTACLE_OBJECT_CM = 32768;
    public const int INVISIBLE_SYNC_TILE_OBSTACLE_OBJECT_CM = 65536;
    /// <summary>
    /// Union of the four invisible-obstacle bits 8192 + 16384 + 32768 + 65536.
    /// </summary>
    public const int ABOVE_GROUND_INVISIBLE_OBSTACLE_OBJECT_CM = 122880;
    public const int STAGNANT_GOAL_OBJECT_CM = 131072;
    public const int WEDGE_ENTRANCE_CM = 262144;
    public const int ABOVE_GROUND_TUNNEL_ENTRANCE_CM = 524288;
    public const int INVISIBLE_SYNC_TILE_ENTRANCE_CM = 1048576;
    /// <summary>
    /// Union of the stagnant goal, wedge entrance, above-ground tunnel entrance and sync tile
    /// entrance bits (131072 through 1048576).
    /// </summary>
    public const int ABOVE_GROUND_STAGNANT_INTERACTIVE_NON_OBSTACLE_OBJECT_CM = 1966080;
    /// <summary>
    /// Below-ground stagnant obstacle (8) plus above-ground stagnant obstacle (2048).
    /// </summary>
    public const int STAGNANT_VISIBLE_OBSTACLE_OBJECT_CM = 2056;
    public const int STAGNANT_INTERACTIVE_NON_OBSTACLE_OBJECT_CM = 1968064;
    /// <summary>
    /// Every bit from 8 through 1024; SetOrClearStagnantObjectMap uses this to put an object in
    /// plane 0 of the grid map.
    /// </summary>
    public const int BELOW_GROUND_STAGNANT_OBJECT_CM = 2040;
    /// <summary>
    /// Every bit from 2048 through 1048576, that is 2^21 - 2^11.
    /// </summary>
    public const int ABOVE_GROUND_STAGNANT_OBJECT_CM = 2095104;
    /// <summary>
    /// Bits 8 through 1048576 (2^21 - 8): all stagnant object categories but none of the three rect
    /// bits.
    /// </summary>
    public const int STAGNANT_OBJECT_CM = 2097144;
    /// <summary>
    /// Bits 1 through 1048576 (2^21 - 1): every stagnant category plus the three rect bits.
    /// </summary>
    public const int STAGNANT_OBJECT_AND_RECTS_CM = 2097151;
    /// <summary>
    /// From here on the bits stand for moving, goal, projectile and special categories, all above
    /// the stagnant range.
    /// </summary>
    public const int MONSTER_OBJECT_CM = 2097152;
    public const int PLAYER_OBJECT_CM = 4194304;
    public const int POWER_UP_OBJECT_CM = 8388608;
    public const int BELOW_GROUND_MOVING_OBJECT_CM = 16777216;
    public const int ABOVE_GROUND_MOVING_OBJECT_CM = 33554432;
    public const int MOVING_GOAL_OBJECT_CM = 67108864;
    public const int PROJECTILE_OBJECT_CM = 134217728;
    public const int SPECIAL_OBJECT_CM = 268435456;
    public const int DEFLECT_OBJECT_CM = 536870912;
    public const int PUSH_OBJECT_CM = 1073741824;
    /// <summary>
    /// Equals PUSH + BELOW_GROUND_MOVING + ALIGNER + STICKY_PLATFORM + BELOW_GROUND_TUNNEL +
    /// FAN_PATH_RECT (1073741824 + 16777216 + 512 + 256 + 128 + 2).
    /// </summary>
    public const int DEFLECT_LOWER_PRIORITY_CM = 1090519938;
    /// <summary>
    /// Equals PUSH + BELOW_GROUND_MOVING + STICKY_PLATFORM (1073741824 + 16777216 + 256).
    /// </summary>
    public const int FAN_PATH_LOWER_PRIORITY_CM = 1090519296;
    /// <summary>
    /// Equals ABOVE_GROUND_TUNNEL_ENTRANCE + WEDGE_ENTRANCE + ALIGNER + STICKY_PLATFORM +
    /// BELOW_GROUND_TUNNEL (524288 + 262144 + 512 + 256 + 128).
    /// </summary>
    public const int PUSH_LOWER_PRIORITY_CM = 787328;

    public JView m_cView;
    public PeldaVioTimer m_pTimer;
    public PeldaVioTimer m_pAuxTimer;
    public JScoreManager m_pScoreMgr;
    public AARandom m_pRandom;
    public PeldaVioImageManager m_pGameImageMgr;
    public JBgManager m_pWorldBgMgr;
    public JSoundManager m_pSoundMgr;
    public JTipManager m_pTipMgr;

    /// <summary>
    /// Null after construction and after DeleteAllObjects. Several members here dereference it
    /// without a check, so they expect a level to be loaded.
    /// </summary>
    public JObject m_pPlayerObject;
    /// <summary>
    /// Died() treats a non-null ghost whose birth time is far enough in the past as the death of
    /// the player.
    /// </summary>
    public JObject m_pPlayerGhostObject;

    /// <summary>
    /// Indexed [row][column][plane]: plane 0 holds below-ground stagnant objects and plane 1 all
    /// others. An empty cell is null, and the whole map is null until the level Load method builds
    /// it.
    /// </summary>
    public JObject[][][] m_pStagnantObjectMap;
    /// <summary>
    /// Primary lists. Objects are created into these, and ReleaseObjects and
    /// CheckSetGameObjectsActive walk them.
    /// </summary>
    public ObjectList m_pBelowGroundStagnantObjectList = new ObjectList();
    public ObjectList m_pAboveGroundStagnantObjectList = new ObjectList();
    public ObjectList m_pMonsterObjectList = new ObjectList();
    public ObjectList m_pBelowGroundMovingObjectList = new ObjectList();
    public ObjectList m_pAboveGroundMovingObjectList = new ObjectList();
    public ObjectList m_pMovingGoalObjectList = new ObjectList();
    public ObjectList m_pPowerUpObjectList = new ObjectList();
    public ObjectList m_pBelowGroundSpecialObjectList = new ObjectList();
    public ObjectList m_pMidLevelSpecialObjectList = new ObjectList();
    public ObjectList m_pAboveGroundSpecialObjectList = new ObjectList();
    public ObjectList m_pProjectileObjectList = new ObjectList();
    /// <summary>
    /// Secondary lists hold objects that also sit in a primary list, such as switches, shooters,
    /// aligners and tunnels. They are cleared but never released, so each object is released only
    /// once.
    /// </summary>
    public ObjectList m_pGateObjectList = new ObjectList();
    public ObjectList m_pRetractingSpikesObjectList = new ObjectList();
    public ObjectList m_pShooterObjectList = new ObjectList();
    public ObjectList m_pSwitchObjectList = new ObjectList();
    public ObjectList m_pOneWayDoorObjectList = new ObjectList();
    public ObjectList m_pTwoWayDoorObjectList = new ObjectList();
    public ObjectList m_pAlignerObjectList = new ObjectList();
    public ObjectList m_pWedgeObjectList = new ObjectList();
    public ObjectList m_pTunnelObjectList = new ObjectList();
    public ObjectList m_pSyncTileObjectList = new ObjectList();
    /// <summary>
    /// Kept ordered by m_nSpeedFactorTime when CheckAddMovingObjectToOtherLists adds a below-ground
    /// non-obstacle object that is not in a tunnel.
    /// </summary>
    public ObjectList m_pInTunnelObjectList = new ObjectList();
    public ObjectList m_pEnteredHoleOrWaterObjectList = new ObjectList();
    public ObjectList m_pOnSyncTileObjectList = new ObjectList();
    public ObjectList m_pOnPlatformObjectList = new ObjectList();
    public ObjectList m_pFanObjectList = new ObjectList();
    public ObjectList m_pStagnantGoalObjectList = new ObjectList();
    public ObjectList m_pAnimStagnantObjectList = new ObjectList();
    public ObjectList m_pIndicatorObjectList = new ObjectList();
    /// <summary>
    /// Spare pools are released and toggled active together with the live lists.
    /// </summary>
    public ObjectList m_pSpareProjectileObjectList = new ObjectList();
    public ObjectList m_pSpareExplodingRocketObjectList = new ObjectList();
    public ObjectList m_pSpareIndicatorObjectList = new ObjectList();

    /// <summary>
    /// Won() requires flag 2 of this object's m_pSMI flags to be clear, and at least 4000 to have
    /// elapsed since m_nGreatJobGObjectMotionStartTime.
    /// </summary>
    public JGraphicalObject m_cGreatJobGObject = new JGraphicalObject();
    public JGraphicalObject m_cGreatJobBgGObject = new JGraphicalObject();
    public JGraphicalObject m_cPeekModeGObject = new JGraphicalObject();
    public JGraphicalObject m_comboGObject = new JGraphicalObject();
    public JGraphicalObject m_freeMoveGObject = new JGraphicalObject();

    /// <summary>
    /// Fixed four slots, filled from the front; m_nNumPowerUpChoices counts the slots in use and
    /// ClearPowerUpChoices empties them all.
    /// </summary>
    public ChoiceInfo[] m_pPowerUpChoices = new ChoiceInfo[4];
    public int m_nNumPowerUpChoices;
    public int m_nNumPlayerArrows;
    /// <summary>
    /// Checked by PlayerCanMove and AllowPeekMode; Reset clears it.
    /// </summary>
    public bool m_bGotLastCoin;
    /// <summary>
    /// Set by ForceWin, which first credits every coin still left, so Won() returns true at once.
    /// </summary>
    public bool m_bForceWin;
    public int m_nGreatJobGObjectMotionStartTime;
    public bool m_bButtonsDisabled;
    public int m_nButtonsDisabledTime;
    public int m_nButtonsDisabledDuration;
    public int m_nLastPowerUpCreationTime;
    public int m_nPowerUpCreationDelayTime;
    /// <summary>
    /// Reset to 0 whenever the player starts a new move from a stop.
    /// </summary>
    public int m_rollScore;
    /// <summary>
    /// PlayCoinSound receives m_combo + 1, so a combo of 0 plays coin sound 1.
    /// </summary>
    public int m_combo;
    public int m_freeMoves;

    public int m_nLastMovingGoalOverlapCheckTime;
    public int m_nMovingGoalOverlapCheckDelayTime;

    /// <summary>
    /// Holds at most two pending direction taps: AppendDirEvent overwrites the second one when the
    /// queue is full.
    /// </summary>
    public List<DirEvent> m_pPlayerDirQueue = new List<DirEvent>();
    /// <summary>
    /// When set, CheckMoveWindowBRectWCAndUpdateData moves the window using m_sPreJumpBRect instead
    /// of the player's current rect, then starts motion toward the new position and clears the
    /// flag.
    /// </summary>
    public bool m_bPlayerJumpedLocations;
    public AARect m_sPreJumpBRect = new AARect();
    /// <summary>
    /// Indexed by an object's m_nOnSyncTileId; m_nNumSyncdObjects counts the objects on each tile.
    /// </summary>
    public List<SyncTileInfo> m_pSyncTileInfo = new List<SyncTileInfo>();
	public int m_beatLevelMsgId = -1;
	public bool m_beatLevelParticleSystemCreated;
	/// <summary>
	/// Parallel to m_particleSystems: UpdateAllParticleSystems loops over the count of this list
	/// and reads the other at the same index.
	/// </summary>
	public List<GameObject> m_particleSystemGameObjects = new List<GameObject>();
	public List<ParticleSystem> m_particleSystems = new List<ParticleSystem>();
	public List<GameObject> m_fanParticleSystemGameObjects = new List<GameObject>();
	public List<ParticleSystem> m_fanParticleSystems = new List<ParticleSystem>();
	/// <summary>
	/// Live floating text objects; each frame they are shifted with the window, and m_nDataParm2
	/// and m_nDataParm3 hold the window center they were last aligned to.
	/// </summary>
	public List<JGraphicalObject> m_floaties = new List<JGraphicalObject>();

    /// <summary>
    /// The fields are set in a fixed order: the timer and random source must be stored before
    /// GetPowerUpCreationDelayTime and the random delay read them.
    /// </summary>
    public JObjectManager(PeldaVioTimer timer, PeldaVioTimer auxTimer, AARandom random,
        JScoreManager scoreMgr, PeldaVioImageManager gameImageMgr, JSoundManager soundMgr,
		JTipManager tipMgr)
    {
    	m_cView = new JView(timer);
        m_pTimer = timer;
        m_pStagnantObjectMap = null;
        m_nNumColsAndRows[0] = m_nNumColsAndRows[1] = 0;
        m_pAuxTimer = auxTimer;
        m_pRandom = random;
        m_pScoreMgr = scoreMgr;
        m_pGameImageMgr = gameImageMgr;
        m_pSoundMgr = soundMgr;
        m_pTipMgr = tipMgr;
        // m_pTimer.Time() is usually 0 at this point, so GetPowerUpCreationDelayTime takes its
        // short first-delay branch.
        m_nLastPowerUpCreationTime = m_pTimer.Time();
        m_nPowerUpCreationDelayTime = GetPowerUpCreationDelayTime();
        m_nLastMovingGoalOverlapCheckTime = m_pTimer.Time();
        // A base of 2000 plus a random offset drawn with GetInt(1001), so moving goals are not
        // checked for overlap in lockstep across runs.
        m_nMovingGoalOverlapCheckDelayTime = 2000 + m_pRandom.GetInt(1001);
		m_pPlayerObject = null;
		m_pPlayerGhostObject = null;
		m_bGotLastCoin = false;
		m_nGreatJobGObjectMotionStartTime = m_pTimer.Time();
		m_bForceWin = false;
		m_nNumPlayerArrows = 0;
		m_bButtonsDisabled = false;
		m_nButtonsDisabledTime = m_pTimer.Time();
		m_nButtonsDisabledDuration = 0;
		// The slots must exist before ClearPowerUpChoices writes to each of them.
		for (int i = 0; i < 4; i++)
		{
			m_pPowerUpChoices[i] = new ChoiceInfo();
		}

		ClearPowerUpChoices();
		m_bPlayerJumpedLocations = false;
		m_beatLevelParticleSystemCreated = false;
		m_rollScore = 0;
		m_combo = 0;
		m_freeMoves = 0;        
        m_pWorldBgMgr = new JBgManager(null, null, JGraphicalObject.PROP_WORLD_COORDS, 0, "World Bg Manager Layer");
 
        PreallocateFloatyPool();
    }

    /// <summary>
    /// Static, so the pool is shared by every JObjectManager instance and outlives any one level.
    /// </summary>
    public static List<JGraphicalObject> m_floatyPool = new List<JGraphicalObject>();

    public static List<JGraphicalObject> m_subFloatyPool = new List<JGraphicalObject>();

    /// <summary>
    /// Returns the delay before the next power-up appears. When the timer reads exactly 0 the base
    /// is 4000, otherwise 10000, and a random offset from GetInt(2001) is added; for example, an
    /// offset of 500 gives 4500 at time 0 and 10500 later.
    /// </summary>
    private int GetPowerUpCreationDelayTime()
    {
        if (m_pTimer.Time() == 0)
        {
            return 4000 + m_pRandom.GetInt(2001);
        }
        return 10000 + m_pRandom.GetInt(2001);
    }

    /// <summary>
    /// Calls ReleaseObject on every entry but leaves the list itself unchanged.
    /// </summary>
    public void ReleaseObjects(ObjectList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].ReleaseObject();
        }
    }

    /// <summary>
    /// Releases only the primary and spare lists, because objects in the secondary lists are the
    /// same instances. Graphical objects are released with false, floaties are released and the
    /// list emptied, and particle GameObjects are destroyed before both parallel lists are cleared.
    /// </summary>
    public void ReleaseObjects()
    {
        ReleaseObjects(m_pBelowGroundStagnantObjectList);
        ReleaseObjects(m_pAboveGroundStagnantObjectList);
        ReleaseObjects(m_pProjectileObjectList);
        ReleaseObjects(m_pMonsterObjectList);
        ReleaseObjects(m_pBelowGroundMovingObjectList);
        ReleaseObjects(m_pAboveGroundMovingObjectList);
        ReleaseObjects(m_pMovingGoalObjectList);
        ReleaseObjects(m_pPowerUpObjectList);
        ReleaseObjects(m_pBelowGroundSpecialObjectList);
        ReleaseObjects(m_pMidLevelSpecialObjectList);
        ReleaseObjects(m_pAboveGroundSpecialObjectList);
        ReleaseObjects(m_pIndicatorObjectList);
        ReleaseObjects(m_pSpareProjectileObjectList);
        ReleaseObjects(m_pSpareExplodingRocketObjectList);
        ReleaseObjects(m_pSpareIndicatorObjectList);
        // The player object must exist; the ghost is optional and checked for null below.
        m_pPlayerObject.ReleaseObject();

        if (m_pPlayerGhostObject != null)
        {
            m_pPlayerGhostObject.ReleaseObject();
        }

        m_cGreatJobGObject.ReleaseObject(false);
        m_cGreatJobBgGObject.ReleaseObject(false);
        m_cPeekModeGObject.ReleaseObject(false);
        m_comboGObject.ReleaseObject(false);

		m_freeMoveGObject.ReleaseObject(false);
        for (int i = 0; i < m_floaties.Count; i++)
        {
        	m_floaties[i].ReleaseObject(false);
		}

        m_floaties.Clear();

		// Destroying the GameObjects first keeps m_particleSystemGameObjects and m_particleSystems
		// the same length; both are emptied right after.
		for (int i = 0; i < m_particleSystemGameObjects.Count; i++)
			GameObject.Destroy(m_particleSystemGameObjects[i]);

		m_particleSystemGameObjects.Clear();
		m_particleSystems.Clear();
		m_fanParticleSystemGameObjects.Clear();
		m_fanParticleSystems.Clear();
    }

    /// <summary>
    /// Covers the player and the moving, moving goal and projectile lists; the player object must
    /// be non-null.
    /// </summary>
    public void DestroyAndRecreateAllGameObjectTrails()
    {
        m_pPlayerObject.DestroyAndRecreateTrail();

        for (int i = 0; i < m_pAboveGroundMovingObjectList.Count; i++)
        {
            m_pAboveGroundMovingObjectList[i].DestroyAndRecreateTrail();
        }

        for (int i = 0; i < m_pBelowGroundMovingObjectList.Count; i++)
        {
            m_pBelowGroundMovingObjectList[i].DestroyAndRecreateTrail();
        }

        for (int i = 0; i < m_pMovingGoalObjectList.Count; i++)
        {
            m_pMovingGoalObjectList[i].DestroyAndRecreateTrail();
        }

        for (int i = 0; i < m_pProjectileObjectList.Count; i++)
        {
            m_pProjectileObjectList[i].DestroyAndRecreateTrail();
        }
    }

    /// <summary>
    /// Walks the same objects as DestroyAndRecreateAllGameObjectTrails, calling UpdateTrailObject
    /// on each.
    /// </summary>
    public void UpdateAllTrails()
    {
        m_pPlayerObject.UpdateTrailObject();

        for (int i = 0; i < m_pAboveGroundMovingObjectList.Count; i++)
        {
            m_pAboveGroundMovingObjectList[i].UpdateTrailObject();
        }

        for (int i = 0; i < m_pBelowGroundMovingObjectList.Count; i++)
        {
            m_pBelowGroundMovingObjectList[i].UpdateTrailObject();
        }

        for (int i = 0; i < m_pMovingGoalObjectList.Count; i++)
        {
            m_pMovingGoalObjectList[i].UpdateTrailObject();
        }

        for (int i = 0; i < m_pProjectileObjectList.Count; i++)
        {
            m_pProjectileObjectList[i].UpdateTrailObject();
        }
    }

    /// <summary>
    /// Passes true as the second argument to each object's CheckSetGameObjectActive.
    /// </summary>
    public void CheckSetGameObjectsActive(ObjectList list, bool active)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].CheckSetGameObjectActive(active, true);
        }
    }

    /// <summary>
    /// Walks the same lists and objects as ReleaseObjects, but toggles active state instead of
    /// releasing, so it can be called again with the opposite value.
    /// </summary>
    public void CheckSetGameObjectsActive(bool active)
    {
        CheckSetGameObjectsActive(m_pBelowGroundStagnantObjectList, active);
        CheckSetGameObjectsActive(m_pAboveGroundStagnantObjectList, active);
        CheckSetGameObjectsActive(m_pProjectileObjectList, active);
        CheckSetGameObjectsActive(m_pMonsterObjectList, active);
        CheckSetGameObjectsActive(m_pBelowGroundMovingObjectList, active);
        CheckSetGameObjectsActive(m_pAboveGroundMovingObjectList, active);
        CheckSetGameObjectsActive(m_pMovingGoalObjectList, active);
        CheckSetGameObjectsActive(m_pPowerUpObjectList, active);
        CheckSetGameObjectsActive(m_pBelowGroundSpecialObjectList, active);
        CheckSetGameObjectsActive(m_pMidLevelSpecialObjectList, active);
        CheckSetGameObjectsActive(m_pAboveGroundSpecialObjectList, active);
        CheckSetGameObjectsActive(m_pIndicatorObjectList, active);
        CheckSetGameObjectsActive(m_pSpareProjectileObjectList, active);
        CheckSetGameObjectsActive(m_pSpareExplodingRocketObjectList, active);
        CheckSetGameObjectsActive(m_pSpareIndicatorObjectList, active);

        m_pPlayerObject.CheckSetGameObjectActive(active, true);

        if (m_pPlayerGhostObject != null)
        {
            m_pPlayerGhostObject.CheckSetGameObjectActive(active, true);
        }

        m_cGreatJobGObject.CheckSetGameObjectActive(active);
        m_cGreatJobBgGObject.CheckSetGameObjectActive(active);
        m_cPeekModeGObject.CheckSetGameObjectActive(active);
        m_comboGObject.CheckSetGameObjectActive(active);
        m_freeMoveGObject.CheckSetGameObjectActive(active);

        for (int i = 0; i < m_floaties.Count; i++)
        {
        	m_floaties[i].CheckSetGameObjectActive(active);
		}
    }

    /// <summary>
    /// Resets all four slots to _NO_OBJECT with a count of 0, and sets the count in use to 0.
    /// </summary>
    public void ClearPowerUpChoices()
    {
        for (int i = 0; i < 4; i++)
        {
            m_pPowerUpChoices[i].m_eType = ObjType._NO_OBJECT;
            m_pPowerUpChoices[i].m_nCount = 0;
        }

        m_nNumPowerUpChoices = 0;
    }

    public void DeleteObjects(ObjectList list)
    {
    }

    /// <summary>
    /// Drops the player and ghost references, empties all the object lists, the direction queue and
    /// the sync tile info, and discards the stagnant map. Reset calls this before restoring its
    /// timers and counters, and the level Load method must run before the map helpers are used
    /// again.
    /// </summary>
    public void DeleteAllObjects(bool freeVectorBuffers)
    {
        DeleteObjects(m_pBelowGroundStagnantObjectList);
        DeleteObjects(m_pAboveGroundStagnantObjectList);
        DeleteObjects(m_pProjectileObjectList);
        DeleteObjects(m_pMonsterObjectList);
        DeleteObjects(m_pBelowGroundMovingObjectList);
        DeleteObjects(m_pAboveGroundMovingObjectList);
        DeleteObjects(m_pMovingGoalObjectList);
        DeleteObjects(m_pPowerUpObjectList);
        DeleteObjects(m_pBelowGroundSpecialObjectList);
        DeleteObjects(m_pMidLevelSpecialObjectList);
        DeleteObjects(m_pAboveGroundSpecialObjectList);
        DeleteObjects(m_pIndicatorObjectList);
        DeleteObjects(m_pSpareProjectileObjectList);
        DeleteObjects(m_pSpareExplodingRocketObjectList);
        DeleteObjects(m_pSpareIndicatorObjectList);
        // Plain reference drops; ReleaseObjects is the method that releases these objects.
        m_pPlayerObject = null;
        m_pPlayerGhostObject = null;
        ClearPowerUpChoices();

        if (freeVectorBuffers)
        {
            m_pBelowGroundStagnantObjectList.Clear();
            m_pAboveGroundStagnantObjectList.Clear();
            m_pMonsterObjectList.Clear();
            m_pBelowGroundMovingObjectList.Clear();
            m_pAboveGroundMovingObjectList.Clear();
            m_pMovingGoalObjectList.Clear();
            m_pPowerUpObjectList.Clear();
            m_pBelowGroundSpecialObjectList.Clear();
            m_pMidLevelSpecialObjectList.Clear();
            m_pAboveGroundSpecialObjectList.Clear();
            m_pProjectileObjectList.Clear();
            m_pGateObjectList.Clear();
            m_pRetractingSpikesObjectList.Clear();
            m_pShooterObjectList.Clear();
            m_pSwitchObjectList.Clear();
            m_pOneWayDoorObjectList.Clear();
            m_pTwoWayDoorObjectList.Clear();
            m_pAlignerObjectList.Clear();
            m_pWedgeObjectList.Clear();
            m_pTunnelObjectList.Clear();
            m_pSyncTileObjectList.Clear();
            m_pInTunnelObjectList.Clear();
            m_pEnteredHoleOrWaterObjectList.Clear();
            m_pOnSyncTileObjectList.Clear();
            m_pOnPlatformObjectList.Clear();
            m_pFanObjectList.Clear();
            m_pStagnantGoalObjectList.Clear();
            m_pAnimStagnantObjectList.Clear();
            m_pIndicatorObjectList.Clear();
            m_pSpareProjectileObjectList.Clear();
            m_pSpareExplodingRocketObjectList.Clear();
            m_pSpareIndicatorObjectList.Clear();
            m_pPlayerDirQueue.Clear();
            m_pSyncTileInfo.Clear();
        }
        else
        {
            m_pBelowGroundStagnantObjectList.Clear();
            m_pAboveGroundStagnantObjectList.Clear();
            m_pMonsterObjectList.Clear();
            m_pBelowGroundMovingObjectList.Clear();
            m_pAboveGroundMovingObjectList.Clear();
            m_pMovingGoalObjectList.Clear();
            m_pPowerUpObjectList.Clear();
            m_pBelowGroundSpecialObjectList.Clear();
            m_pMidLevelSpecialObjectList.Clear();
            m_pAboveGroundSpecialObjectList.Clear();
            m_pProjectileObjectList.Clear();
            m_pGateObjectList.Clear();
            m_pRetractingSpikesObjectList.Clear();
            m_pShooterObjectList.Clear();
            m_pSwitchObjectList.Clear();
            m_pOneWayDoorObjectList.Clear();
            m_pTwoWayDoorObjectList.Clear();
            m_pAlignerObjectList.Clear();
            m_pWedgeObjectList.Clear();
            m_pTunnelObjectList.Clear();
            m_pSyncTileObjectList.Clear();
            m_pInTunnelObjectList.Clear();
            m_pEnteredHoleOrWaterObjectList.Clear();
            m_pOnSyncTileObjectList.Clear();
            m_pOnPlatformObjectList.Clear();
            m_pFanObjectList.Clear();
            m_pStagnantGoalObjectList.Clear();
            m_pAnimStagnantObjectList.Clear();
            m_pIndicatorObjectList.Clear();
            m_pSpareProjectileObjectList.Clear();
            m_pSpareExplodingRocketObjectList.Clear();
            m_pSpareIndicatorObjectList.Clear();
            m_pPlayerDirQueue.Clear();
            m_pSyncTileInfo.Clear();
        }

        // Once the map is null, GetStagnantObjectAt and SetOrClearStagnantObjectMap cannot be used
        // until Load allocates a new map.
        if (m_pStagnantObjectMap != null)
        {
            m_pStagnantObjectMap = null;
        }

        // Each floaty's internals are deleted, but m_floaties itself is not emptied here.
        DeleteGraphicalObjectInternals();
        for (int i = 0; i < m_floaties.Count; i++)
        {
        	m_floaties[i].DeleteInternals();
        }
    }
    
    /// <summary>
    /// Builds a JIntelligentObject when intelligent is true and a plain JObject otherwise, passing
    /// all placement and parameter values through. The object always goes to the end of list, which
    /// is why callers read it back with LastObject().
    /// </summary>
    public void CreateObject(bool intelligent, ObjectList list, ObjType objectType, int frameSetIndex,
        int x, int y, int xSpeed, int ySpeed, Turn turn = null, int id = 0, int groupId = 0,
        int flags = 0, int parm1 = 0, int parm2 = 0, int parm3 = 0, int parm4 = 0, int parm5 = 0, bool setInactive = false)
    {
        JObject obj = null;

        if (intelligent)
        {
            obj = new JIntelligentObject(objectType, frameSetIndex, x, y,
                xSpeed, ySpeed, turn, this, id, groupId, flags, parm1, parm2, parm3, 
                parm4, parm5);
        }
        else
        {
            obj = new JObject(objectType, frameSetIndex, x, y,
                xSpeed, ySpeed, turn, this, id, groupId, flags, parm1, parm2, parm3,
                parm4, parm5);
        }

        list.Add(obj);

        // Makes the object inactive right after creation, passing true as the second argument.
        if (setInactive)
        {
            obj.CheckSetGameObjectActive(false, true);
        }
    }

    /// <summary>
    /// Writes obj into, or clears, every grid cell its bounding rect covers. Column and row come
    /// from integer division by SQUARE_SIZE; for example, with S = SQUARE_SIZE, a rect at x = 2S, y
    /// = 3S, dx = 2S, dy = S covers row 3, columns 2 and 3. The map must exist and the rect must
    /// lie inside it, because no bounds are checked.
    /// </summary>
    public void SetOrClearStagnantObjectMap(JObject obj, bool set)
    {
        int i, j, firstCol, numCols, firstRow, numRows;
        // Any bit in BELOW_GROUND_STAGNANT_OBJECT_CM puts the object in plane 0; every other
        // object goes to plane 1.
        int zPlane = ((obj.m_nCollisionMask & BELOW_GROUND_STAGNANT_OBJECT_CM) != 0 ? 0 : 1);
        // A rect narrower or shorter than one square gives 0 columns or rows here, so no cell is
        // written.
        firstCol = obj.m_sBRect.x / Dfn.SQUARE_SIZE;
        firstRow = obj.m_sBRect.y / Dfn.SQUARE_SIZE;
        numCols = obj.m_sBRect.dx / Dfn.SQUARE_SIZE;
        numRows = obj.m_sBRect.dy / Dfn.SQUARE_SIZE;
        for (i = 0; i < numRows; i++)
        {
            for (j = 0; j < numCols; j++)
            {
                if (set)
                {
                    // Setting never replaces a bridge already in the cell, so an object set later
                    // on the same plane leaves the bridge in place.
                    if (m_pStagnantObjectMap[firstRow + i][firstCol + j][zPlane] == null ||
                        m_pStagnantObjectMap[firstRow + i][firstCol + j][zPlane].m_eObjectType != ObjType.BRIDGE_OBJECT)
                    {
                        m_pStagnantObjectMap[firstRow + i][firstCol + j][zPlane] = obj;
                    }
                }
                else
                {
                    // Clearing nulls the cell whatever it holds, including a bridge or some other
                    // object.
                    m_pStagnantObjectMap[firstRow + i][firstCol + j][zPlane] = null;
                }
            }
        }
    }

    /// <summary>
    /// Looks up only the cell under the rect's top-left corner, not the whole rect.
    /// </summary>
    public JObject GetStagnantObjectAt(AARect rect, int zPlane)
    {
        return GetStagnantObjectAt(rect.x, rect.y, zPlane);
    }

    /// <summary>
    /// Converts world coordinates to a cell by dividing by SQUARE_SIZE. Returns null for an empty
    /// cell; zPlane is 0 for below ground and 1 otherwise.
    /// </summary>
    public JObject GetStagnantObjectAt(int x, int y, int zPlane)
    {
        return m_pStagnantObjectMap[y / Dfn.SQUARE_SIZE][x / Dfn.SQUARE_SIZE][zPlane];
    }

    /// <summary>
    /// Column and row are multiplied by SQUARE_SIZE to get the world position passed to the XY
    /// version.
    /// </summary>
    public void CreateSwitchObjectCR(ObjType objectType, int frameSetIndex, int col,
        int row, int groupId, int type, int linkObject, int toggleDuration)
    {
        CreateSwitchObjectXY(objectType, frameSetIndex, col * Dfn.SQUARE_SIZE,
            row * Dfn.SQUARE_SIZE, groupId, type, linkObject, toggleDuration);
    }

    /// <summary>
    /// Switches are placed in the below-ground stagnant list; type, linkObject and toggleDuration
    /// are passed on as parm1 to parm3.
    /// </summary>
    public void CreateSwitchObjectXY(ObjType objectType, int frameSetIndex, int x,
        int y, int groupId, int type, int linkObject, int toggleDuration)
    {
        CreateObject(false, m_pBelowGroundStagnantObjectList, objectType, frameSetIndex,
            x, y, 0, 0, null, 0, groupId, 0, type, linkObject, toggleDuration, 0, 0, false);
        SetOrClearStagnantObjectMap(m_pBelowGroundStagnantObjectList.LastObject(), true);
        // The same switch instance is also tracked in m_pSwitchObjectList.
        m_pSwitchObjectList.Add(m_pBelowGroundStagnantObjectList.LastObject());
    }

    public void CreateBelowGroundStagnantObjectCR(ObjType objectType, int frameSetIndex,
        int col, int row, int xSpeed, int ySpeed, int id, int groupId, int flags)
    {
        CreateBelowGroundStagnantObjectXY(objectType, frameSetIndex, col * Dfn.SQUARE_SIZE,
            row * Dfn.SQUARE_SIZE, xSpeed, ySpeed, id, groupId, flags);
    }

    /// <summary>
    /// Places the object in the below-ground stagnant list, marks its cells on the grid, and also
    /// registers aligners and below-ground tunnels in their own lists.
    /// </summary>
    public void CreateBelowGroundStagnantObjectXY(ObjType objectType, int frameSetIndex,
        int x, int y, int xSpeed, int ySpeed, int id, int groupId, int flags)
    {
        CreateObject(false, m_pBelowGroundStagnantObjectList, objectType, frameSetIndex,
            x, y, xSpeed, ySpeed, null, id, groupId, flags, 0, 0, 0, 0, 0, false);

        // The mask is overridden before the grid is marked: bit 32 lies inside
        // BELOW_GROUND_STAGNANT_OBJECT_CM, so SetOrClearStagnantObjectMap then files the object in
        // plane 0.
        if (objectType == ObjType.INVISIBLE_PU_OBSTACLE_OBJECT)
        {
            m_pBelowGroundStagnantObjectList.LastObject().m_nCollisionMask =
                BG_INVISIBLE_PU_OBSTACLE_OBJECT_CM;
        }

        SetOrClearStagnantObjectMap(m_pBelowGroundStagnantObjectList.LastObject(), true);

        // An aligner is registered only when the object has m_pAI; otherwise it stays in the
        // stagnant list and on the grid alone.
        if (objectType == ObjType.ALIGNER_OBJECT &&
            m_pBelowGroundStagnantObjectList.LastObject().m_pAI != null)
        {
            m_pAlignerObjectList.Add(m_pBelowGroundStagnantObjectList.LastObject());
        }
        else if (objectType == ObjType.BELOW_GROUND_TUNNEL_OBJECT)
        {
            m_pTunnelObjectList.Add(m_pBelowGroundStagnantObjectList.LastObject());
        }
    }

    public void CreateShooterObjectCR(int frameSetIndex, int col, int row, int groupId,
        int flags, int firstShotDelay, int longShotInterval, int shortShotInterval,
        int numRapidFireShots, int projectileType)
    {
        CreateShooterObjectXY(frameSetIndex, col * Dfn.SQUARE_SIZE,
            row * Dfn.SQUARE_SIZE, groupId, flags, firstShotDelay, longShotInterval,
            shortShotInterval, numRapidFireShots, projectileType);
    }

    /// <summary>
    /// Shooter timing values go to parm1 through parm5 in order: first shot delay, long interval,
    /// short interval, number of rapid-fire shots and projectile type.
    /// </summary>
    public void CreateShooterObjectXY(int frameSetIndex, int x, int y, int groupId,
        int flags, int firstShotDelay, int longShotInterval, int shortShotInterval,
        int numRapidFireShots, int projectileType)
    {
        CreateObject(false, m_pAboveGroundStagnantObjectList, ObjType.SHOOTER_OBJECT, frameSetIndex, x, y, 0, 0,
            null, 0, groupId, flags, firstShotDelay, longShotInterval, shortShotInterval,
            numRapidFireShots, projectileType, false);
        SetOrClearStagnantObjectMap(m_pAboveGroundStagnantObjectList.LastObject(), true);
        // Shared with m_pAboveGroundStagnantObjectList; Replace removes the shooter from this list
        // by index before killing it in its primary list.
        m_pShooterObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
    }

    public void CreateRetractingSpikesObjectCR(int frameSetIndex, int col, int row,
        int groupId, int flags, int initialDelay, int raisedInterval, int loweredInterval)
    {
        CreateRetractingSpikesObjectXY(frameSetIndex, col * Dfn.SQUARE_SIZE,
            row * Dfn.SQUARE_SIZE, groupId, flags, initialDelay,
            raisedInterval, loweredInterval);
    }

    /// <summary>
    /// Initial delay, raised interval and lowered interval go to parm1 through parm3.
    /// </summary>
    public void CreateRetractingSpikesObjectXY(int frameSetIndex, int x, int y, int groupId,
        int flags, int initialDelay, int raisedInterval, int loweredInterval)
    {
        CreateObject(false, m_pAboveGroundStagnantObjectList, ObjType.RETRACTING_SPIKES_OBJECT, 
            frameSetIndex, x, y, 0, 0, null, 0, groupId, flags, initialDelay, raisedInterval, 
            loweredInterval, 0, 0, false);
        SetOrClearStagnantObjectMap(m_pAboveGroundStagnantObjectList.LastObject(), true);
        // Also registered in m_pRetractingSpikesObjectList, alongside its primary stagnant list.
        m_pRetractingSpikesObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
    }

    /// <summary>
    /// Converts column and row to world coordinates by multiplying by SQUARE_SIZE, then calls the
    /// XY version.
    /// </summary>
    public void CreateAboveGroundStagnantObjectCR(ObjType objectType, int frameSetIndex, int col,
        int row, int xSpeed, int ySpeed, int id, int groupId, int flags)
    {
        CreateAboveGroundStagnantObjectXY(objectType, frameSetIndex, col * Dfn.SQUARE_SIZE,
            row * Dfn.SQUARE_SIZE, xSpeed, ySpeed, id, groupId, flags);
    }
}
