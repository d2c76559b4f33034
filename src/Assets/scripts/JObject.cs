/*
 * Models one game object on a grid of 64-unit cells: a bounding rect, bit flags, optional info
 * blocks for lifetime, motion, animation and blinking, a per-type block in m_pCI, and Unity
 * objects for its sprite, shadow and trail. Init sizes the object, allocates and defaults the
 * blocks its type needs, and picks its collision bits, frames and sorting layer. UpdateData
 * advances timers, animation and the visual effects, MoveForward and the MoveBackward family shift
 * the rect along its speed and queued turns or back it out of a collision, and Draw pushes the
 * result to Unity. Save and Load share one field order and touch only blocks Init created.
 */
using System;
using System.IO;
using UnityEngine;

public class JObject
{
	/// <summary>
	/// Id sentinel; it equals byte.MaxValue, the value CheckCreateAndInitInfoStructs writes into
	/// the Motion2Info tunnel, platform and sync-tile id fields as their starting value.
	/// </summary>
	public const byte NO_ID = 255;

	/// <summary>
	/// Frame set sentinel; WedgeInfo.m_nNextFrameSetIndex starts at this value (127) in
	/// CheckCreateAndInitInfoStructs.
	/// </summary>
	public const int NO_FRAME_SET = 127;

	/// <summary>
	/// Bits of m_nFlags, used through SetFlag, ClearFlag and IsFlagSet. Init always sets REDRAW_OF
	/// and VISIBLE_OF, Draw clears REDRAW_OF on every call, and Save strips OFF_SCREEN_OF before
	/// writing, so Load never restores that bit.
	/// </summary>
	public const int AG_OBJECT_LAYER_OF = 1;

	public const int REDRAW_OF = 2;

	public const int DRAW_ON_DIFFERENT_LAYER_OF = 4;

	public const int OFF_SCREEN_OF = 8;

	public const int VISIBLE_OF = 16;

	public const int CULL_OF = 32;

	public const int STOPPED_OR_ROTATED_BY_SWITCH_OF = 64;

	public const int REVERSED_BY_SWITCH_OF = 128;

	public const int DONT_DELETE_CUSTOM_INFO_OF = 256;

	public const int CLOSED_OF = 512;

	public const int DONT_DELETE_OF = 1024;

	public const int NO_TRANSPARENT_PIX_OF = 2048;

	public const int SOUND_EVENT_LOCAL_OF = 4096;

	public const int CHECK_REDRAW_STAGNANT_OBJECTS_OF = 8192;

	public const int STOP_MOTION_OF = 16384;

	public const int STOPPED_AFTER_COLLISION_OF = 32768;

	/// <summary>
	/// Lifetime block flag in m_pLI.m_nFlags. GetAlpha fades an object, and UpdateData starts the
	/// end-of-life blink, only while this bit is set.
	/// </summary>
	public const int MORTAL_OF = 1;

	/// <summary>
	/// Bits of m_pM2I.m_nFlags, used through SetM2Flag, ClearM2Flag and IsM2FlagSet. Bit 256
	/// changes the player's draw rect, alignment, frame interval and starting scale; bit 8 selects
	/// standing or still frames and a separate move sound.
	/// </summary>
	public const int CREATE_SPLASH_OF = 1;

	public const int IS_WATER_SPLASH_OF = 2;

	public const int HIT_STAGNANT_OBJECT_OF = 4;

	public const int STOPPED_ON_PLATFORM_OF = 8;

	public const int FORCE_JUST_ENTERED_OF = 16;

	public const int ENTERED_WATER_OR_HOLE_OF = 32;

	public const int WAITING_TO_SYNC_WITH_OBJECT_OF = 64;

	public const int DO_COLLISION_AVOIDANCE_OF = 128;

	public const int IS_IN_HOLE_OF = 256;

	/// <summary>
	/// Bits of m_pAI.m_nFlags. FORWARD_ANIM_OF is the play direction, NEW_ANIM_FRAME_OF is raised
	/// when the frame changes and cleared by Draw, and UPDATE_ON_DISTANCE times frames by distance
	/// moved instead of milliseconds.
	/// </summary>
	public const int ONESHOT_MORTAL_OF = 1;

	public const int FORWARD_ANIM_OF = 2;

	public const int NEW_ANIM_FRAME_OF = 4;

	public const int UPDATE_ON_DISTANCE = 8;

	/// <summary>
	/// Bits of m_pBI.m_nFlags: blinking active, and whether the blink runs on the manager's aux
	/// timer instead of the main timer.
	/// </summary>
	public const int BLINK_OF = 1;

	public const int BLINK_WITH_AUX_TIMER_OF = 2;

	/// <summary>
	/// Bits of the SwitchInfo flags byte, reached through SetSWFlag, ClearSWFlag and IsSWFlagSet.
	/// </summary>
	public const int SWITCH_ON_OF = 1;

	public const int TRIGGER_SCALE_OF = 2;

	/// <summary>
	/// Mask bits for CheckCreateAndInitInfoStructs, one per info block; Init adds them per type.
	/// The player's 54 is 2 + 4 + 16 + 32, so it gets motion 1, motion 2, animation and health
	/// blocks. HEALTH_STATE_IS through PROJECTILE_IS except BLINK_IS all fill the single m_pCI
	/// slot, and every mask Init passes sets at most one of those.
	/// </summary>
	public const int LIFETIME_IS = 1;

	public const int MOTION_1_IS = 2;

	public const int MOTION_2_IS = 4;

	public const int MOTION_3_IS = 8;

	public const int ANIMATION_IS = 16;

	public const int HEALTH_STATE_IS = 32;

	public const int BLINK_IS = 64;

	public const int SHOOTER_IS = 128;

	public const int RETRACTING_SPIKES_IS = 256;

	public const int SWITCH_IS = 512;

	public const int FAN_IS = 1024;

	public const int WEDGE_IS = 2048;

	public const int PROJECTILE_IS = 4096;

	/// <summary>
	/// Values of HealthStateInfo.m_eHealthState; CheckCreateAndInitInfoStructs starts at
	/// HEALTHY_STATE, and SetFrameSetAuto gives the player separate frame sets for the other two.
	/// </summary>
	public const int COLLAPSED_STATE = 0;

	public const int PLUNGED_STATE = 1;

	public const int HEALTHY_STATE = 2;

	/// <summary>
	/// SwitchInfo.m_eType values; Init copies the type from parm1 for switch objects.
	/// </summary>
	public const int PERMANENT_ON_ST = 0;

	public const int TOGGLE_ST = 1;

	public const int TIMED_ON_ST = 2;

	public const int PRESS_ON_ST = 3;

	/// <summary>
	/// ShooterInfo.m_eProjectileType values; GetFrame moves a shooter's frame down by 2 when the
	/// type is ROCKET_PT.
	/// </summary>
	public const int BULLET_PT = 0;

	public const int ROCKET_PT = 1;

	/// <summary>
	/// SwitchInfo.m_eLinkObject values, copied from parm2 for switch objects.
	/// </summary>
	public const int GATES_SLO = 0;

	public const int ONE_WAY_DOORS_OPEN_CLOSE_SLO = 1;

	public const int ONE_WAY_DOORS_FLIP_SLO = 2;

	public const int TWO_WAY_DOORS_OPEN_CLOSE_SLO = 3;

	public const int TWO_WAY_DOORS_ROTATE_SLO = 4;

	public const int SHOOTERS_OFF_ON_SLO = 5;

	public const int SHOOTERS_FLIP_SLO = 6;

	public const int MOVING_OBJECTS_SLO = 7;

	public const int FANS_OFF_ON_SLO = 8;

	public const int FANS_SUCK_BLOW_SLO = 9;

	public const int WEDGES_ROTATE_CW_SLO = 10;

	public const int WEDGES_ROTATE_CCW_SLO = 11;

	public const int RETRACTING_SPIKES_SLO = 12;

	/// <summary>
	/// Index values packed in nibbles of Motion3Info.m_nCollisionDirOrder: bits 0-3 for RV, 4-7 for
	/// LF and 8-11 for RT, read by the GET_*_DIR_INDEX helpers. NO_DIR_INDEX (15) drops that
	/// candidate from GetCADirs.
	/// </summary>
	public const int NO_DIR_INDEX = 15;

	public const int RV_DIR_INDEX = 0;

	public const int LF_DIR_INDEX = 1;

	public const int RT_DIR_INDEX = 2;

	/// <summary>
	/// Darkening depth: GetDarkenFactor runs from 1 down to 1 minus this value, using the same 0.5
	/// as a literal.
	/// </summary>
	public const float DARKEN_INTENSITY = 0.5f;

	/// <summary>
	/// Bit set of the *_OF flags above.
	/// </summary>
	public ushort m_nFlags;

	/// <summary>
	/// Holds the id in the low byte and the group id in the high byte; see SetId and SetGroupId.
	/// </summary>
	public short m_nId;

	public ObjType m_eObjectType;

	/// <summary>
	/// Frame set in use. With an animation block it sets the first frame offset as index times
	/// image frame count; without one GetFrame uses it as the frame itself.
	/// </summary>
	public byte m_nFrameSetIndex;

	/// <summary>
	/// Collision category bits, 2048 unless Init picks others; Draw and Save test 0x8000000 to find
	/// projectiles with a clip rect in m_pCI.
	/// </summary>
	public int m_nCollisionMask;

	public JObjectManager m_pMgr;

	/// <summary>
	/// Optional info blocks, each null unless the type's mask in Init asked for it; helpers check
	/// for null, while type-specific code relies on the type having the block.
	/// </summary>
	public LifetimeInfo m_pLI;

	public Motion1Info m_pM1I;

	public Motion2Info m_pM2I;

	public Motion3Info m_pM3I;

	public AnimationInfo m_pAI;

	public BlinkInfo m_pBI;

	/// <summary>
	/// Per-type block whose class depends on the type: HealthStateInfo for the player, ShooterInfo,
	/// RetractingSpikesInfo, SwitchInfo, FanInfo, WedgeInfo, an AARect clip rect for bullets and
	/// rockets, and a JObject target for the goal indicator. Each use casts it to the class the
	/// type implies.
	/// </summary>
	public object m_pCI;

	/// <summary>
	/// Shake effect set by TriggerShake and advanced by UpdateShakeData; m_shakeDelta is added to
	/// sprite and shadow positions.
	/// </summary>
	public float m_shakeStartIntensity;

	public float m_shakePeriod;

	public int m_shakeStartTime;

	public int m_shakeDuration;

	public bool m_horzShake;

	/// <summary>
	/// Darken effect: m_darken is the target, and a nonzero duration means a transition is still
	/// running from the start time.
	/// </summary>
	public bool m_darken;

	public int m_darkenStartTime;

	public int m_darkenDuration;

	/// <summary>
	/// Rotation effect set by TriggerRotate: total angle in degrees, timing, and how many entries
	/// of m_rotateFrames are in use.
	/// </summary>
	public int m_rotateStartTime;

	public int m_rotateDuration;

	public int m_rotation;

	public int m_numRotateFrames;

	/// <summary>
	/// Scale tween from start to end value over the duration, read by GetScale.
	/// </summary>
	public float m_scaleStartValue;

	public float m_scaleEndValue;

	public int m_scaleStartTime;

	public int m_scaleDuration;

	/// <summary>
	/// Unity objects that render this object; shadow and trail are optional, and the trail is
	/// parented under m_gameObject.
	/// </summary>
	public GameObject m_gameObject;

	public GameObject m_shadowObject;

	public GameObject m_trailObject;

	public MeshRenderer m_gameObjectRenderer;

	public MeshFilter m_gameObjectFilter;

	public BasicSprite m_customSprite;

	public TrailRenderer m_trailObjectRenderer;

	/// <summary>
	/// Bounding rect in world coordinates; most types size it to one 64 by 64 cell.
	/// </summary>
	public AARect m_sBRect = new AARect();

	public Vector3 m_shakeDelta = default(Vector3);

	/// <summary>
	/// Up to three sprite frames shown in turn during a rotation, filled by TriggerRotate.
	/// </summary>
	public int[] m_rotateFrames = new int[3];

	public JObject(ObjType objectType, int frameSetIndex, int xLoc, int yLoc, int xSpeed, int ySpeed, Turn turn, JObjectManager mgr, int id, int groupId, int flags, int parm1, int parm2, int parm3, int parm4, int parm5)
	{
		// Every info block starts null so CheckCreateAndInitInfoStructs allocates fresh ones
		// inside Init.
		m_pMgr = mgr;
		m_pLI = null;
		m_pM1I = null;
		m_pM2I = null;
		m_pM3I = null;
		m_pAI = null;
		m_pBI = null;
		m_pCI = null;
		Init(objectType, frameSetIndex, xLoc, yLoc, xSpeed, ySpeed, turn, id, groupId, flags, parm1, parm2, parm3, parm4, parm5);
	}

	public void ReleaseObject()
	{
		// Only the Unity side is torn down; the rect, flags and info blocks stay, so Save still
		// works on the object afterwards.
		UnityEngine.Object.Destroy(m_gameObject);
		m_gameObject = null;
		m_gameObjectRenderer = null;
		m_gameObjectFilter = null;
		m_customSprite = null;
		if (m_shadowObject != null)
		{
			UnityEngine.Object.Destroy(m_shadowObject);
			m_shadowObject = null;
		}
		DestroyTrailObject();
	}

	public void DestroyTrailObject()
	{
		if (m_trailObject != null)
		{
			UnityEngine.Object.Destroy(m_trailObject);
			m_trailObject = null;
			m_trailObjectRenderer = null;
		}
	}

	public void DetachTrailObjectAndAutodestruct()
	{
		// Unparents the trail so it stays where it is instead of following the sprite, and lets
		// the renderer destroy itself once its trail is gone; clearing the fields lets a new trail
		// be created.
		if (m_trailObject != null)
		{
			m_trailObject.transform.parent = null;
			m_trailObjectRenderer.autodestruct = true;
			m_trailObject = null;
			m_trailObjectRenderer = null;
		}
	}

	public void UpdateTrailObject()
	{
	}

	public void CheckSetGameObjectActive(bool active, bool setTrailObject = true)
	{
		// Acts only when the requested state differs from the sprite's, so shadow and trail follow
		// the sprite's changes. The shadow is always hidden with the sprite but not shown again
		// for collision mask 16; setTrailObject false leaves the trail alone.
		if (m_gameObject != null && active != m_gameObject.activeSelf)
		{
			m_gameObject.SetActive(active);
			if (m_shadowObject != null && (!active || m_nCollisionMask != 16))
			{
				m_shadowObject.SetActive(active);
			}
			if (setTrailObject && m_trailObject != null)
			{
				m_trailObject.SetActive(active);
			}
		}
	}

	public void SetGameObjectSortingInfo(bool agObjectLayer, string sortingLayerName, int sortingOrder)
	{
		// A moving sticky platform's trail (mask 16777216) goes to its own trail layer. With
		// agObjectLayer the object gets AG_OBJECT_LAYER_OF and a row-based order; otherwise
		// sortingOrder is used as given.
		if (m_gameObject != null)
		{
			m_gameObjectRenderer.sortingLayerName = sortingLayerName;
			if (m_trailObjectRenderer != null)
			{
				if ((m_nCollisionMask & 16777216) != 0)
				{
					m_trailObjectRenderer.sortingLayerName = "BG Moving Trail Layer";
				}
				else
				{
					m_trailObjectRenderer.sortingLayerName = sortingLayerName;
				}
			}
			if (agObjectLayer)
			{
				SetFlag(1);
				SetAGGameObjectSortingOrder(sortingOrder);
			}
			else
			{
				ClearFlag(1);
				m_gameObjectRenderer.sortingOrder = sortingOrder;
				if (m_trailObjectRenderer != null)
				{
					m_trailObjectRenderer.sortingOrder = sortingOrder;
				}
			}
		}
	}

	public void SetAGGameObjectSortingOrder(int sortingOrder)
	{
		// Orders above-ground objects by the grid row of their rect centre, 19 slots per row, with
		// sortingOrder as the slot. Example: y 128 and dy 64 give centre 160 and row 2, so slot 14
		// yields 2 * 19 + 14 = 52 and the trail gets 51, just under the sprite.
		int row = (m_sBRect.y + m_sBRect.dy / 2) / 64;
		m_gameObjectRenderer.sortingOrder = row * 19 + sortingOrder;
		if (m_trailObjectRenderer != null)
		{
			m_trailObjectRenderer.sortingOrder = row * 19 + sortingOrder - 1;
		}
	}

	public void CheckUpdateGameObjectSortingOrder(int frame)
	{
		// Recomputes the row order after movement, for above-ground objects only.
		if (!(m_gameObject != null) || !IsFlagSet(1))
		{
			return;
		}
		// Recovers the slot from the current order, e.g. 52 % 19 = 14.
		int order = m_gameObjectRenderer.sortingOrder % 19;
		// Wedges choose slot 16 on frame 1 and slot 4 otherwise.
		if (m_eObjectType == ObjType.WEDGE_OBJECT)
		{
			order = ((frame == 1) ? 16 : 4);
		}
		// Slot 18, which Init gives ghosts, explosions and arrows, keeps its order from creation.
		if (order != 18)
		{
			SetAGGameObjectSortingOrder(order);
		}
	}

	public void CheckCreateGameObject()
	{
		// Creates the sprite once, showing the first sprite of the type's image; later calls leave
		// it as it is.
		if (!(m_gameObject != null))
		{
			AAImage objectImage = m_pMgr.m_pGameImageMgr.GetObjectImage(m_eObjectType);
			m_gameObject = UnityUtils.CreateBasicGameObject(objectImage._sprites[0], null, 0, 0, out m_gameObjectRenderer, out m_gameObjectFilter);
		}
	}

	public void CheckCreateShadowObject()
	{
		// Creates the shadow once on the Shadow Layer, from the first sprite of the SHADOW_OBJECT
		// image.
		if (!(m_shadowObject != null))
		{
			MeshRenderer renderer;
			MeshFilter meshFilter;
			m_shadowObject = UnityUtils.CreateBasicGameObject(m_pMgr.m_pGameImageMgr.GetObjectImage(ObjType.SHADOW_OBJECT)._sprites[0], "Shadow Layer", 0, 0, out renderer, out meshFilter);
		}
	}

	public void CheckCreateTrailRenderer(string prefabString, float xOffset = 0f, float yOffset = 0f)
	{
		// Loads the prefab from Resources once and parents it to the sprite at the given local
		// offset; m_gameObject must already exist for the parenting step.
		if (!(m_trailObject != null))
		{
			m_trailObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabString));
			m_trailObjectRenderer = m_trailObject.GetComponent<TrailRenderer>();
			m_trailObject.transform.parent = m_gameObject.transform;
			m_trailObject.transform.localPosition = new Vector3(xOffset, yOffset, 0f);
		}
	}

	public void CreateTrailAndSetSortingOrder()
	{
		// Gives each moving type its trail prefab and sort slot; unlisted types get no trail and
		// keep their sorting.
		switch (m_eObjectType)
		{
		case ObjType.PLAYER_OBJECT:
			CheckCreateTrailRenderer("objects/ArmadilloTrailRenderer");
			SetGameObjectSortingInfo(true, "AG Object Layer", 14);
			break;
		case ObjType.BALL_OBJECT:
			CheckCreateTrailRenderer("objects/BallTrailRenderer");
			SetGameObjectSortingInfo(true, "AG Object Layer", 10);
			break;
		case ObjType.BOMB_OBJECT:
			CheckCreateTrailRenderer("objects/BombTrailRenderer");
			SetGameObjectSortingInfo(true, "AG Object Layer", 10);
			break;
		case ObjType.MOVING_STICKY_PLATFORM_OBJECT:
			CheckCreateTrailRenderer("objects/MovingStickyTrailRenderer");
			SetGameObjectSortingInfo(false, "BG Moving Layer", 0);
			break;
		case ObjType.SINGLE_SPRING_OBJECT:
			CheckCreateTrailRenderer("objects/SpringTrailRenderer");
			SetGameObjectSortingInfo(true, "AG Object Layer", 10);
			break;
		case ObjType.SPIKE_OBJECT:
			CheckCreateTrailRenderer("objects/SpikeTrailRenderer");
			SetGameObjectSortingInfo(true, "AG Object Layer", 10);
			break;
		case ObjType.STOPPER_OBJECT:
			CheckCreateTrailRenderer("objects/StopperTrailRenderer");
			SetGameObjectSortingInfo(true, "AG Object Layer", 10);
			break;
		case ObjType.MOVING_GOAL_OBJECT:
			CheckCreateTrailRenderer("objects/CoinTrailRenderer");
			SetGameObjectSortingInfo(true, "AG Object Layer", 12);
			break;
		case ObjType.HORZ_BULLET_OBJECT:
		case ObjType.VERT_BULLET_OBJECT:
			// The trail sits a third of a cell (64 / 3, about 21.3) along the direction of motion,
			// e.g. (21.3, 0) for a positive x speed.
			CheckCreateTrailRenderer("objects/LaserTrailRenderer", (float)(Dfn.DIR(m_pM1I.m_nXSpeed) * 64) / 3f, (float)(Dfn.DIR(m_pM1I.m_nYSpeed) * 64) / 3f);
			SetGameObjectSortingInfo(true, "AG Object Layer", 6);
			break;
		case ObjType.HORZ_ROCKET_OBJECT:
		case ObjType.VERT_ROCKET_OBJECT:
			CheckCreateTrailRenderer("objects/RocketTrailRenderer", (float)(Dfn.DIR(m_pM1I.m_nXSpeed) * 64) / 3f, (float)(Dfn.DIR(m_pM1I.m_nYSpeed) * 64) / 3f);
			SetGameObjectSortingInfo(true, "AG Object Layer", 6);
			break;
		}
	}

	public void DestroyAndRecreateTrail()
	{
		// Drops the current trail at once before building a new one.
		DestroyTrailObject();
		CreateTrailAndSetSortingOrder();
	}

	public void DetachAndRecreateTrail()
	{
		// Leaves the current trail behind to fade and remove itself before building a new one.
		DetachTrailObjectAndAutodestruct();
		CreateTrailAndSetSortingOrder();
	}

	public void SetGameObjectPosition(AARect rect, AARect shadowRect, int wCToSCX, int wCToSCY)
	{
		// An empty rect is skipped, so a fully clipped projectile keeps its last position;
		// otherwise the sprite gets the shake offset and the shadow follows.
		if (!rect.RectIsEmpty())
		{
			UnityUtils.SetNormalGameObjectPosition(m_gameObject, rect, m_shakeDelta.x, m_shakeDelta.y);
			SetShadowPositionAndScale(rect, shadowRect, wCToSCX, wCToSCY);
		}
	}

	private void CheckCreateAndInitInfoStructs(int isMask, int xSpeed, int ySpeed, int time)
	{
		CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 0);
	}

	private void CheckCreateAndInitInfoStructs(int isMask, int xSpeed, int ySpeed, int time, int maxNumTurns)
	{
		// Each block selected by isMask is allocated if missing and then reset to defaults for the
		// given time, so rerunning Init reuses existing blocks. The m_pCI blocks share one slot
		// and are cast to the expected class when present.
		if ((isMask & 1) != 0)
		{
			if (m_pLI == null)
			{
				m_pLI = new LifetimeInfo();
			}
			m_pLI.m_nBirthTime = time;
			// Default life of 1250 ms from birth; types with another life overwrite it after this
			// call.
			m_pLI.m_nLifeTime = 1250;
			m_pLI.m_nFlags = 0;
		}
		if ((isMask & 2) != 0)
		{
			if (m_pM1I == null)
			{
				m_pM1I = new Motion1Info();
			}
			// The old rect starts as a copy of the current one, so Moved is false and the backup
			// code has a valid start before the first step.
			m_pM1I.m_sOldBRect = new AARect(m_sBRect);
			m_pM1I.m_nLastXMoveTime = time;
			m_pM1I.m_nLastYMoveTime = time;
			m_pM1I.m_nXSpeed = (short)xSpeed;
			m_pM1I.m_nYSpeed = (short)ySpeed;
			m_pM1I.m_easeDistTraveled = 0;
			m_pM1I.m_easeTimeTraveled = 0;
			m_pM1I.m_easeStartTime = 0;
			m_pM1I.m_easeDuration = 0;
			m_pM1I.m_easeDistance = 0;
			m_pM1I.m_easeFunction = 0;
		}
		if ((isMask & 4) != 0)
		{
			if (m_pM2I == null)
			{
				m_pM2I = new Motion2Info();
				// The turn array is sized only when the block is first created; with maxNumTurns 0
				// it stays null, so only types given a positive count can queue turns.
				if (maxNumTurns > 0)
				{
					m_pM2I.m_pTurns = new Turn[maxNumTurns];
				}
				else
				{
					m_pM2I.m_pTurns = null;
				}
			}
			m_pM2I.m_nNumTurns = 0;
			// Speed factor 100 is full speed; the three id fields start at byte.MaxValue, the same
			// value as NO_ID.
			m_pM2I.m_nSpeedFactor = 100;
			m_pM2I.m_nNextSpeedFactor = 100;
			m_pM2I.m_nSpeedFactorTime = time;
			m_pM2I.m_nSpeedFactorDuration = 0;
			m_pM2I.m_nEnteredTunnelId = byte.MaxValue;
			m_pM2I.m_nOnPlatformId = byte.MaxValue;
			m_pM2I.m_nOnSyncTileId = byte.MaxValue;
			m_pM2I.m_nInTunnelDuration = 0;
			m_pM2I.m_nFlags = 0;
			m_pM2I.m_nBackupCM = 2049;
			m_pM2I.m_nNoBackupCM = 0;
			m_pM2I.m_nTurnCM = 0;
		}
		if ((isMask & 8) != 0)
		{
			if (m_pM3I == null)
			{
				m_pM3I = new Motion3Info();
			}
			m_pM3I.m_nCollisionStopDuration = 100;
			// 4080 is 0xFF0: nibbles give RV 0 and LF and RT 15, so GetCADirs offers only the
			// opposite of the current motion until parm2 replaces it.
			m_pM3I.m_nCollisionDirOrder = 4080;
		}
		if ((isMask & 0x10) != 0)
		{
			if (m_pAI == null)
			{
				m_pAI = new AnimationInfo();
			}
			m_pAI.m_nFirstFrameOffset = 0;
			m_pAI.m_nCurrentFrame = 0;
			// Defaults: 250 ms frames and type 4, which UpdateAnimationData never advances and
			// IsAnimationComplete treats as finished; SetFrameSet later replaces these.
			m_pAI.m_nFrameInterval = 250;
			m_pAI.m_nAdjustedFrameInterval = 250;
			m_pAI.m_nFrameCount = 0;
			m_pAI.m_imageFrameCount = 0;
			m_pAI.m_eAnimType = 4;
			m_pAI.m_nLastFrameTimeOrDist = time;
			m_pAI.m_nFlags = 2;
			m_pAI.m_frameMap = null;
			m_pAI.m_rotation = 0;
		}
		if ((isMask & 0x20) != 0)
		{
			HealthStateInfo healthStateInfo;
			if (m_pCI == null)
			{
				healthStateInfo = new HealthStateInfo();
				m_pCI = healthStateInfo;
			}
			else
			{
				healthStateInfo = (HealthStateInfo)m_pCI;
			}
			// Starts healthy; duration -1 is what UpdateData treats as no pending transition.
			healthStateInfo.m_eHealthState = 2;
			healthStateInfo.m_eNextHealthState = 2;
			healthStateInfo.m_nHealthStateTime = time;
			healthStateInfo.m_nHealthStateDuration = -1;
		}
		if ((isMask & 0x40) != 0)
		{
			if (m_pBI == null)
			{
				m_pBI = new BlinkInfo();
			}
			m_pBI.m_nBlinkTime = time;
			// Blink durations of -1 and lifetime blink durations of 0 leave blinking off until
			// StartBlink or a type's own settings change them; UpdateData needs a positive
			// lifetime blink duration.
			m_pBI.m_nBlinkDuration = -1;
			m_pBI.m_nBlinkOnOffTime = time;
			m_pBI.m_nBlinkOnOffDuration = -1;
			m_pBI.m_nLifeTimeBlinkDuration = 0;
			m_pBI.m_nLifeTimeBlinkOnOffDuration = 0;
			m_pBI.m_nFlags = 0;
		}
		if ((isMask & 0x80) != 0)
		{
			ShooterInfo shooterInfo;
			if (m_pCI == null)
			{
				shooterInfo = new ShooterInfo();
				m_pCI = shooterInfo;
			}
			else
			{
				shooterInfo = (ShooterInfo)m_pCI;
			}
			// Default shooter timing; Init overwrites each of these fields from parm1 to parm5.
			shooterInfo.m_nFirstShotDelay = 0;
			shooterInfo.m_nLongShotInterval = 3000;
			shooterInfo.m_nShortShotInterval = 500;
			shooterInfo.m_nNumRapidFireShots = 3;
			shooterInfo.m_nCurrentShot = -1;
			shooterInfo.m_nLastShotTime = time;
			shooterInfo.m_eProjectileType = 0;
		}
		if ((isMask & 0x100) != 0)
		{
			RetractingSpikesInfo retractingSpikesInfo;
			if (m_pCI == null)
			{
				retractingSpikesInfo = new RetractingSpikesInfo();
				m_pCI = retractingSpikesInfo;
			}
			else
			{
				retractingSpikesInfo = (RetractingSpikesInfo)m_pCI;
			}
			// Default 1000 ms intervals; Init copies parm1 to parm3 over them.
			retractingSpikesInfo.m_nInitialDelay = 0;
			retractingSpikesInfo.m_nRaisedInterval = 1000;
			retractingSpikesInfo.m_nLoweredInterval = 1000;
			retractingSpikesInfo.m_nToggleTime = time;
		}
		if ((isMask & 0x200) != 0)
		{
			SwitchInfo switchInfo;
			if (m_pCI == null)
			{
				switchInfo = new SwitchInfo();
				m_pCI = switchInfo;
			}
			else
			{
				switchInfo = (SwitchInfo)m_pCI;
			}
			// Switch defaults with a 3000 ms toggle duration; Init copies type, link object and
			// duration from parm1 to parm3.
			switchInfo.m_eType = 0;
			switchInfo.m_eLinkObject = 0;
			switchInfo.m_nToggleTime = time;
			switchInfo.m_nToggleDuration = 3000;
			switchInfo.m_nFlags = 0;
		}
		if ((isMask & 0x400) != 0)
		{
			FanInfo fanInfo;
			if (m_pCI == null)
			{
				fanInfo = new FanInfo();
				m_pCI = fanInfo;
			}
			else
			{
				fanInfo = (FanInfo)m_pCI;
			}
			// The fan path rect starts as a copy of the object's own rect.
			fanInfo.m_sPathRect = new AARect(m_sBRect);
			fanInfo.m_nLastFanLinesCreationTime = time;
			fanInfo.m_nFanLinesCreationDelayTime = 0;
		}
		if ((isMask & 0x800) != 0)
		{
			WedgeInfo wedgeInfo;
			if (m_pCI == null)
			{
				wedgeInfo = new WedgeInfo();
				m_pCI = wedgeInfo;
			}
			else
			{
				wedgeInfo = (WedgeInfo)m_pCI;
			}
			wedgeInfo.m_nNextFrameSetIndex = 127;
		}
		if ((isMask & 0x1000) != 0)
		{
			AARect clipRect;
			if (m_pCI == null)
			{
				clipRect = new AARect();
				m_pCI = clipRect;
			}
			else
			{
				clipRect = (AARect)m_pCI;
			}
			// The projectile clip rect starts empty; Init fills it from parm1 to parm4 and Draw
			// clips the sprite to it.
			clipRect.RectSet(0, 0, 0, 0);
		}
	}

	public void Init(ObjType objectType, int frameSetIndex, int xLoc, int yLoc, int xSpeed, int ySpeed, Turn turn, int id, int groupId, int flags, int parm1, int parm2, int parm3, int parm4, int parm5)
	{
		int isMask = 0;
		// Every timer and effect start below shares this one timestamp.
		int time = m_pMgr.m_pTimer.Time();
		// REDRAW_OF (2) and VISIBLE_OF (0x10) are forced on top of the caller's flags, so a new
		// object is drawn.
		m_nFlags = (ushort)(flags | 2 | 0x10);
		SetId(id);
		SetGroupId(groupId);
		m_eObjectType = objectType;
		m_nFrameSetIndex = (byte)frameSetIndex;
		m_sBRect.x = xLoc;
		m_sBRect.y = yLoc;
		// Types with an image take the rect size from it and get a sprite object; without one the
		// rect is 64 by 64 and no sprite is made.
		if (m_pMgr.m_pGameImageMgr.GetObjectImage(m_eObjectType) != null)
		{
			m_sBRect.dx = m_pMgr.m_pGameImageMgr.GetObjectImageWidth(m_eObjectType);
			m_sBRect.dy = m_pMgr.m_pGameImageMgr.GetObjectImageHeight(m_eObjectType);
			CheckCreateGameObject();
		}
		else
		{
			m_sBRect.dx = (m_sBRect.dy = 64);
		}
		// Default collision category; most cases replace it and a few OR extra bits into it.
		m_nCollisionMask = 2048;
		switch (m_eObjectType)
		{
		case ObjType.PLAYER_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Motion 1, motion 2 with room for two turns, animation and health; the start frame
			// comes from m_pRandom.GetInt(4).
			isMask = 54;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 2);
			m_pAI.m_nCurrentFrame = (short)m_pMgr.m_pRandom.GetInt(4);
			m_nCollisionMask = 4194304;
			// Extra categories are ORed into the backup masks defaulted by
			// CheckCreateAndInitInfoStructs rather than replacing them.
			m_pM2I.m_nBackupCM |= 33554432;
			m_pM2I.m_nNoBackupCM |= 84805570;
			CheckCreateShadowObject();
			CreateTrailAndSetSortingOrder();
			break;
		case ObjType.MONSTER_1_OBJECT:
		case ObjType.MONSTER_2_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Same blocks as the player without health; no trail, sorted at slot 14.
			isMask = 22;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 2);
			m_pAI.m_nCurrentFrame = (short)m_pMgr.m_pRandom.GetInt(4);
			m_nCollisionMask = 2097152;
			m_pM2I.m_nBackupCM |= 36192448;
			m_pM2I.m_nNoBackupCM |= 1024;
			CheckCreateShadowObject();
			SetGameObjectSortingInfo(true, "AG Object Layer", 14);
			break;
		case ObjType.SINGLE_SPRING_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			CheckCreateShadowObject();
			// A spring with a speed becomes a mover: mask 30 adds motion 3, and parm1 and parm2
			// give its collision stop duration and direction order. A still spring only gets
			// animation.
			if (xSpeed != 0 || ySpeed != 0)
			{
				isMask = 30;
				CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
				m_pM3I.m_nCollisionStopDuration = (short)parm1;
				m_pM3I.m_nCollisionDirOrder = (short)parm2;
				m_nCollisionMask = 33554432;
				m_pM2I.m_nBackupCM |= 40730816;
				m_pM2I.m_nNoBackupCM |= 1049600;
				CreateTrailAndSetSortingOrder();
			}
			else
			{
				isMask = 16;
				CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
				SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			}
			// Seven steps over five image frames, {0,1,2,1,3,4,0}, with anim type 2; the current
			// step is set to the last one, which shows image frame 0.
			SetFrameSet(-1, -1, 50, 7, 2, forwardAnimation: true, 0, updateOnDistance: false, new int[7] { 0, 1, 2, 1, 3, 4, 0 });
			m_pAI.m_nCurrentFrame = 6;
			break;
		case ObjType.STOPPER_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			CheckCreateShadowObject();
			// Moving stoppers get motion blocks without animation (mask 14); still stoppers get no
			// blocks at all.
			if (xSpeed != 0 || ySpeed != 0)
			{
				isMask = 14;
				CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
				m_pM3I.m_nCollisionStopDuration = (short)parm1;
				m_pM3I.m_nCollisionDirOrder = (short)parm2;
				m_nCollisionMask = 33554432;
				m_pM2I.m_nBackupCM |= 38633664;
				if (m_eObjectType == ObjType.STOPPER_OBJECT)
				{
					m_pM2I.m_nBackupCM |= 2097152;
				}
				m_pM2I.m_nNoBackupCM |= 1049600;
				CreateTrailAndSetSortingOrder();
			}
			else
			{
				isMask = 0;
				CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
				SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			}
			break;
		case ObjType.SPIKE_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			CheckCreateShadowObject();
			if (xSpeed != 0 || ySpeed != 0)
			{
				isMask = 30;
				CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
				m_pM3I.m_nCollisionStopDuration = (short)parm1;
				m_pM3I.m_nCollisionDirOrder = (short)parm2;
				m_nCollisionMask = 33554432;
				m_pM2I.m_nBackupCM |= 38633664;
				if (m_eObjectType == ObjType.STOPPER_OBJECT)
				{
					m_pM2I.m_nBackupCM |= 2097152;
				}
				m_pM2I.m_nNoBackupCM |= 3146752;
				CreateTrailAndSetSortingOrder();
			}
			else
			{
				isMask = 16;
				CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
				SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			}
			// Three 100 ms frames with anim type 0, whether the spike moves or not.
			SetFrameSet(-1, -1, 100, 3, 0, forwardAnimation: true, 0, updateOnDistance: false, null);
			break;
		case ObjType.MOVING_STICKY_PLATFORM_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Always a mover; CreateTrailAndSetSortingOrder puts it on the background moving layer
			// with its trail.
			isMask = 14;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
			m_pM3I.m_nCollisionStopDuration = (short)parm1;
			m_pM3I.m_nCollisionDirOrder = (short)parm2;
			m_nCollisionMask = 16777216;
			m_pM2I.m_nBackupCM |= 622592;
			m_pM2I.m_nNoBackupCM |= 1048576;
			CreateTrailAndSetSortingOrder();
			break;
		case ObjType.MOVABLE_BLOCK_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 22;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
			// Starts stopped with duration -1, so UpdateData never restores full speed by itself.
			// Because time equals the speed factor time just set, this stop does not trigger the
			// hit shake or sticky particles in SetSpeedFactor.
			SetSpeedFactor(0, -1, 100, time);
			m_nCollisionMask = 33554432;
			m_pM2I.m_nBackupCM |= 37748740;
			m_pM2I.m_nNoBackupCM |= 19662784;
			CheckCreateShadowObject();
			SetGameObjectSortingInfo(true, "AG Object Layer", 10);
			break;
		case ObjType.BALL_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 22;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
			SetSpeedFactor(0, -1, 100, time);
			m_nCollisionMask = 33554432;
			m_pM2I.m_nBackupCM |= 37748736;
			m_pM2I.m_nNoBackupCM |= 19662786;
			CheckCreateShadowObject();
			CreateTrailAndSetSortingOrder();
			break;
		case ObjType.BOMB_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 22;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
			SetSpeedFactor(0, -1, 100, time);
			m_nCollisionMask = 33554432;
			m_pM2I.m_nBackupCM |= 37748736;
			m_pM2I.m_nNoBackupCM |= 19662786;
			CheckCreateShadowObject();
			CreateTrailAndSetSortingOrder();
			break;
		case ObjType.ROCK_1_OBJECT:
		case ObjType.ROCK_2_OBJECT:
		case ObjType.ROCK_3_OBJECT:
		case ObjType.BUSH_1_OBJECT:
		case ObjType.BUSH_2_OBJECT:
		case ObjType.BUSH_3_OBJECT:
		case ObjType.CACTUS_1_OBJECT:
		case ObjType.CACTUS_2_OBJECT:
		case ObjType.CACTUS_3_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			break;
		case ObjType.WALL_1_OBJECT:
		case ObjType.WALL_2_OBJECT:
		case ObjType.WALL_3_OBJECT:
		case ObjType.HEDGE_1_OBJECT:
		case ObjType.HEDGE_2_OBJECT:
		case ObjType.HEDGE_3_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			break;
		case ObjType.ONE_WAY_DOOR_YELLOW_OBJECT:
		case ObjType.ONE_WAY_DOOR_BLUE_OBJECT:
		case ObjType.ONE_WAY_DOOR_RED_OBJECT:
		case ObjType.ONE_WAY_DOOR_GREEN_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			// Doors with REVERSED_BY_SWITCH_OF animate backward and sit on the stagnant background
			// layer; others are row-sorted. DRAW_ON_DIFFERENT_LAYER_OF is set either way.
			SetFrameSet(-1, -1, 50, 2, 2, IsFlagSet(128), 0);
			if (IsFlagSet(128))
			{
				SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			}
			else
			{
				SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			}
			SetFlag(4);
			break;
		case ObjType.TWO_WAY_DOOR_YELLOW_OBJECT:
		case ObjType.TWO_WAY_DOOR_BLUE_OBJECT:
		case ObjType.TWO_WAY_DOOR_RED_OBJECT:
		case ObjType.TWO_WAY_DOOR_GREEN_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 150, 2, 2, IsFlagSet(128), 0);
			if (IsFlagSet(128))
			{
				SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			}
			else
			{
				SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			}
			SetFlag(4);
			break;
		case ObjType.SHOOTER_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 144;
			// Mask 144 is animation plus ShooterInfo; the five parameters then replace its timing
			// and projectile type.
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			((ShooterInfo)m_pCI).m_nFirstShotDelay = (short)parm1;
			((ShooterInfo)m_pCI).m_nLongShotInterval = (short)parm2;
			((ShooterInfo)m_pCI).m_nShortShotInterval = (short)parm3;
			((ShooterInfo)m_pCI).m_nNumRapidFireShots = (short)parm4;
			((ShooterInfo)m_pCI).m_eProjectileType = (byte)parm5;
			SetFrameSet(-1, -1, 150, 2, 2, IsFlagSet(128), 0);
			SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			break;
		case ObjType.ABOVE_GROUND_TUNNEL_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			// Keeps the default 2048 and adds 524288; sorted at slot 16 with
			// DRAW_ON_DIFFERENT_LAYER_OF.
			m_nCollisionMask |= 524288;
			SetFlag(4);
			SetGameObjectSortingInfo(true, "AG Object Layer", 16);
			break;
		case ObjType.FAN_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Mask 1040 is animation plus FanInfo. A reversed fan plays backward, and
			// STOPPED_OR_ROTATED_BY_SWITCH_OF freezes it with anim type 4; Load repeats that
			// check.
			isMask = 1040;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 50, 3, 0);
			if (IsFlagSet(128))
			{
				ClearAFlag(2);
			}
			if (IsFlagSet(64))
			{
				m_pAI.m_eAnimType = 4;
			}
			SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			break;
		case ObjType.GATE_GRAY_OBJECT:
		case ObjType.GATE_BLACK_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			// Four 150 ms frames with anim type 2: a reversed gate starts on its last frame,
			// otherwise it starts at frame 0 playing backward.
			SetFrameSet(-1, -1, 150, 4, 2);
			if (IsFlagSet(128))
			{
				m_pAI.m_nCurrentFrame = 3;
			}
			else
			{
				ClearAFlag(2);
			}
			SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			break;
		case ObjType.RETRACTING_SPIKES_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Mask 272 is animation plus RetractingSpikesInfo, with timing from parm1 to parm3;
			// reversed spikes start on the last frame and move to the background layer.
			isMask = 272;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 150, 6, 2);
			((RetractingSpikesInfo)m_pCI).m_nInitialDelay = (short)parm1;
			((RetractingSpikesInfo)m_pCI).m_nRaisedInterval = (short)parm2;
			((RetractingSpikesInfo)m_pCI).m_nLoweredInterval = (short)parm3;
			if (IsFlagSet(128))
			{
				m_pAI.m_nCurrentFrame = 5;
				SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			}
			else
			{
				ClearAFlag(2);
				SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			}
			SetFlag(4);
			break;
		case ObjType.STAGNANT_GOAL_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			// Four 100 ms frames, collision 131072, a shadow and slot 12.
			SetFrameSet(-1, -1, 100, 4, 1);
			m_nCollisionMask = 131072;
			SetFlag(4);
			CheckCreateShadowObject();
			SetGameObjectSortingInfo(true, "AG Object Layer", 12);
			break;
		case ObjType.GOAL_INDICATOR_OBJECT:
			// No size is set, so the rect keeps the image size or 64 by 64. m_pCI stays null here;
			// SetFrameSetAuto aims the indicator only after another JObject is stored there.
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 100, 3, 1);
			SetFlag(256);
			SetFlag(1024);
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(false, "Indicator Layer", 0);
			break;
		case ObjType.MOVING_GOAL_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Mask 30 with parm1 and parm2 as for the moving spring; UpdateAnimationData later
			// drives its trail width.
			isMask = 30;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time, 1);
			m_pM3I.m_nCollisionStopDuration = (short)parm1;
			m_pM3I.m_nCollisionDirOrder = (short)parm2;
			SetFrameSet(-1, -1, 100, 4, 1);
			m_nCollisionMask = 67108864;
			m_pM2I.m_nBackupCM |= 557056;
			CheckCreateShadowObject();
			CreateTrailAndSetSortingOrder();
			break;
		case ObjType.WEDGE_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 2064;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			// Mask 2064 is animation plus WedgeInfo; frame sets 2 and up get
			// DRAW_ON_DIFFERENT_LAYER_OF and slot 16, lower ones slot 4.
			SetFrameSet(-1, -1, 250, 1, 4);
			m_nCollisionMask |= 262144;
			if (m_nFrameSetIndex >= 2)
			{
				SetFlag(4);
				SetGameObjectSortingInfo(true, "AG Object Layer", 16);
			}
			else
			{
				SetGameObjectSortingInfo(true, "AG Object Layer", 4);
			}
			break;
		case ObjType.INVISIBLE_PU_OBSTACLE_OBJECT:
			// These types only set a collision category; no sorting is applied.
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 8192;
			break;
		case ObjType.INVISIBLE_MONSTER_OBSTACLE_OBJECT:
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 16384;
			break;
		case ObjType.INVISIBLE_MOVING_OBJECT_OBSTACLE_OBJECT:
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 32768;
			break;
		case ObjType.INVISIBLE_SYNC_TILE_OBJECT:
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 1114112;
			// Sync tiles also get CLOSED_OF.
			SetFlag(512);
			break;
		case ObjType.LARGE_WATER_OBJECT:
		case ObjType.LARGE_LAVA_OBJECT:
		{
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			// Three 200 ms frames per set; frame set 0 is marked NO_TRANSPARENT_PIX_OF.
			int interval = 200;
			SetFrameSet(-1, -1, interval, (m_eObjectType == ObjType.LARGE_WATER_OBJECT) ? 3 : 3, 0);
			m_nCollisionMask = 64;
			if (m_nFrameSetIndex == 0)
			{
				SetFlag(2048);
			}
			SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			break;
		}
		case ObjType.LARGE_HOLE_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 64;
			// NO_TRANSPARENT_PIX_OF for frame sets 0, 1 and 6 to 9.
			if (m_nFrameSetIndex == 0 || m_nFrameSetIndex == 1 || (m_nFrameSetIndex >= 6 && m_nFrameSetIndex <= 9))
			{
				SetFlag(2048);
			}
			SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			break;
		case ObjType.STICKY_PLATFORM_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 256;
			SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			break;
		case ObjType.ALIGNER_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 150, 4, 0);
			m_nCollisionMask = 512;
			SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			break;
		case ObjType.BELOW_GROUND_TUNNEL_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 128;
			SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			break;
		case ObjType.SWITCH_BLACK_OBJECT:
		case ObjType.SWITCH_BLUE_OBJECT:
		case ObjType.SWITCH_GRAY_OBJECT:
		case ObjType.SWITCH_GREEN_OBJECT:
		case ObjType.SWITCH_PURPLE_OBJECT:
		case ObjType.SWITCH_RED_OBJECT:
		case ObjType.SWITCH_YELLOW_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Mask 512 is SwitchInfo only; the switch does not animate.
			isMask = 512;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			((SwitchInfo)m_pCI).m_eType = (byte)parm1;
			((SwitchInfo)m_pCI).m_eLinkObject = (byte)parm2;
			((SwitchInfo)m_pCI).m_nToggleDuration = (short)parm3;
			m_nCollisionMask = 1024;
			SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			break;
		case ObjType.TUNNEL_FLOOR_OBJECT:
		case ObjType.BRIDGE_OBJECT:
		case ObjType.FLOWERS_1_OBJECT:
		case ObjType.FLOWERS_2_OBJECT:
		case ObjType.FLOWERS_3_OBJECT:
		case ObjType.PEBBLES_1_OBJECT:
		case ObjType.PEBBLES_2_OBJECT:
		case ObjType.WEEDS_1_OBJECT:
		case ObjType.WEEDS_2_OBJECT:
		case ObjType.DIRT_ARROW_OBJECT:
		case ObjType.BULL_SKULL_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 0;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			// These types share collision 16, which also keeps CheckSetGameObjectActive from
			// showing a shadow. Bridges use the Bridge Layer, tunnel floors are row-sorted at slot
			// 0, the rest sit on the stagnant background layer.
			m_nCollisionMask = 16;
			if (m_eObjectType == ObjType.BRIDGE_OBJECT && (m_nFrameSetIndex == 0 || m_nFrameSetIndex == 1))
			{
				SetFlag(2048);
			}
			if (m_eObjectType == ObjType.BRIDGE_OBJECT)
			{
				SetGameObjectSortingInfo(false, "Bridge Layer", 0);
			}
			else if (m_eObjectType == ObjType.TUNNEL_FLOOR_OBJECT)
			{
				SetGameObjectSortingInfo(true, "AG Object Layer", 0);
			}
			else
			{
				SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			}
			break;
		case ObjType.SHOOTER_FLOOR_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 250, 1, 4);
			m_nCollisionMask = 16;
			SetGameObjectSortingInfo(false, "BG Stagnant Layer", 0);
			break;
		case ObjType.S_POINTS_POWER_UP_OBJECT:
		case ObjType.M_POINTS_POWER_UP_OBJECT:
		case ObjType.L_POINTS_POWER_UP_OBJECT:
			m_sBRect.RectSetDimensions(64, 64);
			// Mask 81 is lifetime, animation and blink. Life is 10000 ms plus GetInt(2001), with
			// the last 2000 ms blinking every 100 ms; lacking motion 1, these are not faded by
			// GetAlpha.
			isMask = 81;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 100, 4, (m_eObjectType == ObjType.L_POINTS_POWER_UP_OBJECT) ? ((byte)0) : ((byte)1));
			SetLFlag(1);
			m_pLI.m_nLifeTime = (short)(10000 + m_pMgr.m_pRandom.GetInt(2001));
			m_pBI.m_nLifeTimeBlinkDuration = 2000;
			m_pBI.m_nLifeTimeBlinkOnOffDuration = 100;
			m_nCollisionMask = 8388608;
			CheckCreateShadowObject();
			SetGameObjectSortingInfo(true, "AG Object Layer", 2);
			break;
		case ObjType.S_POINTS_GHOST_OBJECT:
		case ObjType.M_POINTS_GHOST_OBJECT:
		case ObjType.L_POINTS_GHOST_OBJECT:
		case ObjType.MONSTER_1_GHOST_OBJECT:
		case ObjType.MONSTER_2_GHOST_OBJECT:
		case ObjType.GOAL_GHOST_OBJECT:
			// Mask 3 gives lifetime and motion 1, so these move, keep the default 1250 ms life
			// and, with MORTAL_OF set, fade through GetAlpha.
			isMask = 3;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetLFlag(1);
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(true, "AG Object Layer", 18);
			break;
		case ObjType.EXPLODING_OBJECT:
			// Mask 19 adds animation: three 100 ms frames within a 250 ms life.
			isMask = 19;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 100, 3, 2);
			SetLFlag(1);
			m_pLI.m_nLifeTime = 250;
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(true, "AG Object Layer", 18);
			break;
		case ObjType.EXPLODING_ROCKET_OBJECT:
			// No lifetime block; ONESHOT_MORTAL_OF is set on the animation block instead.
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 100, 6, 2);
			SetAFlag(1);
			SetFlag(1024);
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(true, "AG Object Layer", 18);
			break;
		case ObjType.EXPLODING_BOMB_OBJECT:
			isMask = 16;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 100, 6, 2);
			SetAFlag(1);
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(true, "AG Object Layer", 18);
			break;
		case ObjType.PLAYER_GHOST_OBJECT:
			// Has lifetime and motion blocks but no MORTAL_OF, so GetAlpha leaves it opaque.
			isMask = 19;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 150, 6, 0);
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(true, "AG Object Layer", 18);
			break;
		case ObjType.ARROW_OBJECT:
			isMask = 64;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(true, "AG Object Layer", 18);
			break;
		case ObjType.HORZ_BULLET_OBJECT:
		case ObjType.VERT_BULLET_OBJECT:
		case ObjType.HORZ_ROCKET_OBJECT:
		case ObjType.VERT_ROCKET_OBJECT:
			// Mask 4102 is motion 1, motion 2 without a turn array, and the AARect clip rect
			// filled from parm1 to parm4. Only a moving projectile gets a trail.
			isMask = 4102;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			((AARect)m_pCI).x = parm1;
			((AARect)m_pCI).y = parm2;
			((AARect)m_pCI).dx = parm3;
			((AARect)m_pCI).dy = parm4;
			m_pM2I.m_nNoBackupCM |= 39847936;
			m_nCollisionMask = 134217728;
			SetFlag(1024);
			if (xSpeed != 0 || ySpeed != 0)
			{
				CreateTrailAndSetSortingOrder();
			}
			break;
		case ObjType.SWITCH_COUNTER_OBJECT:
			// Life comes from parm1, and the nine 1000 ms frames start at 9 - life / 1000: parm1
			// 5000 gives frame 4, 9000 gives frame 0.
			isMask = 81;
			CheckCreateAndInitInfoStructs(isMask, xSpeed, ySpeed, time);
			SetFrameSet(-1, -1, 1000, 9, 2);
			SetLFlag(1);
			m_pLI.m_nLifeTime = (short)parm1;
			m_pBI.m_nLifeTimeBlinkDuration = 2000;
			m_pBI.m_nLifeTimeBlinkOnOffDuration = 100;
			m_pAI.m_nCurrentFrame = (short)(9 - m_pLI.m_nLifeTime / 1000);
			m_nCollisionMask = 268435456;
			SetGameObjectSortingInfo(false, "BG Special Normal Layer", 0);
			break;
		}
		// Appending a turn needs a motion 2 block with a turn array, i.e. a type that passed a
		// positive maxNumTurns.
		if (turn != null)
		{
			InsertTurnAt(m_pM2I.m_nNumTurns, turn);
		}
		// Picks frames from the completed state, e.g. the player's facing from its speed.
		SetFrameSetAuto();
		if (m_gameObject != null)
		{
			m_gameObject.name = m_pMgr.m_pGameImageMgr.GetObjectImage(m_eObjectType)._spritename + " (" + m_eObjectType.ToString() + ")";
		}
		if (m_shadowObject != null)
		{
			m_shadowObject.name = "Shadow for " + m_gameObject.name;
		}
		if (m_trailObject != null)
		{
			m_trailObject.name = "Trail for " + m_gameObject.name;
		}
		// Zero-duration triggers clear any shake, darken, rotation and scale tween left over.
		// STOPPED_OR_ROTATED_BY_SWITCH_OF starts the object darkened, and motion 2 flag 256 starts
		// it at scale 0.25 instead of the rest scale 1.005.
		TriggerShake(0);
		TriggerDarkenOrLighten(IsFlagSet(64), 0);
		TriggerRotate(0, 0, 0, 0, 0);
		TriggerScale(IsM2FlagSet(256) ? 0.25f : 1.005f, 0);
	}

	public void SetAdjustedFrameInterval()
	{
		if (m_pAI != null)
		{
			// Every branch copies the base interval, so the adjusted interval equals
			// m_nFrameInterval.
			switch (m_eObjectType)
			{
			case ObjType.PLAYER_OBJECT:
				m_pAI.m_nAdjustedFrameInterval = m_pAI.m_nFrameInterval;
				break;
			case ObjType.MONSTER_1_OBJECT:
			case ObjType.MONSTER_2_OBJECT:
				m_pAI.m_nAdjustedFrameInterval = m_pAI.m_nFrameInterval;
				break;
			default:
				m_pAI.m_nAdjustedFrameInterval = m_pAI.m_nFrameInterval;
				break;
			}
		}
	}

	public int GetSpeedDirectionFrameSetOffset()
	{
		// Facing offset from speed: 0 for negative y, 1 for positive y and also for no speed, 2
		// for negative x, 3 for positive x; x wins when both are set.
		int offset;
		if (m_pM1I.m_nXSpeed == 0)
		{
			if (m_pM1I.m_nYSpeed < 0)
			{
				offset = 0;
			}
			else
			{
				offset = 1;
			}
		}
		else if (m_pM1I.m_nXSpeed < 0)
		{
			offset = 2;
		}
		else
		{
			offset = 3;
		}
		return offset;
	}

	public int GetTurnDirectionFrameSetOffset()
	{
		// Same four offsets, chosen from the sign of the first queued turn and whether y speed is
		// zero; a turn must be queued.
		int offset;
		if (m_pM1I.m_nYSpeed == 0)
		{
			if (m_pM2I.m_pTurns[0].dir < 0)
			{
				offset = 0;
			}
			else
			{
				offset = 1;
			}
		}
		else if (m_pM2I.m_pTurns[0].dir < 0)
		{
			offset = 2;
		}
		else
		{
			offset = 3;
		}
		return offset;
	}

	public void SetFrameSet(int frameSetIndex)
	{
		// Switches frame set without touching timing; negative keeps the current set. The offset
		// is set times image frame count, e.g. set 3 with 4 image frames starts at 12.
		if (frameSetIndex >= 0)
		{
			m_nFrameSetIndex = (byte)frameSetIndex;
		}
		if (m_pAI != null)
		{
			m_pAI.m_nFirstFrameOffset = (short)(m_nFrameSetIndex * m_pAI.m_imageFrameCount);
		}
	}

	public void SetFrameSet(int frameSetIndex, int firstFrameOffset, int frameInterval, int frameCount, byte animType, bool forwardAnimation = true, int rotation = 0, bool updateOnDistance = false, int[] frameMap = null, int imageFrameCount = -1)
	{
		// Installs a full animation. Negative frameSetIndex keeps the current set, negative
		// firstFrameOffset derives it from the set, and the adjusted interval is refreshed at the
		// end.
		if (frameSetIndex >= 0)
		{
			m_nFrameSetIndex = (byte)frameSetIndex;
		}
		if (m_pAI != null)
		{
			m_pAI.m_nFrameInterval = (short)frameInterval;
			m_pAI.m_nFrameCount = (short)frameCount;
			m_pAI.m_frameMap = frameMap;
			// Image frame count: the argument if positive, else the step count without a map, else
			// the number of distinct map entries.
			if (imageFrameCount > 0)
			{
				m_pAI.m_imageFrameCount = (short)imageFrameCount;
			}
			else if (m_pAI.m_frameMap == null)
			{
				m_pAI.m_imageFrameCount = m_pAI.m_nFrameCount;
			}
			else
			{
				// Linear search for distinct entries: {0,1,2,1,3,4,0} gives 5, so frame set 2
				// would start at offset 10.
				int[] uniqueFrames = new int[m_pAI.m_nFrameCount];
				m_pAI.m_imageFrameCount = 0;
				for (int i = 0; i < m_pAI.m_nFrameCount; i++)
				{
					int j;
					for (j = 0; j < m_pAI.m_imageFrameCount && uniqueFrames[j] != m_pAI.m_frameMap[i]; j++)
					{
					}
					if (j == m_pAI.m_imageFrameCount)
					{
						uniqueFrames[j] = m_pAI.m_frameMap[i];
						m_pAI.m_imageFrameCount++;
					}
				}
			}
			m_pAI.m_eAnimType = animType;
			if (firstFrameOffset < 0)
			{
				m_pAI.m_nFirstFrameOffset = (short)(m_nFrameSetIndex * m_pAI.m_imageFrameCount);
			}
			else
			{
				m_pAI.m_nFirstFrameOffset = (short)firstFrameOffset;
			}
			if (forwardAnimation)
			{
				SetAFlag(2);
			}
			else
			{
				ClearAFlag(2);
			}
			m_pAI.m_rotation = rotation;
			if (updateOnDistance)
			{
				SetAFlag(8);
			}
			else
			{
				ClearAFlag(8);
			}
			SetAdjustedFrameInterval();
		}
	}

	public void SetFrameSetAuto()
	{
		SetFrameSetAuto(checkResetAnimation: true);
	}

	public short GetRollingDistanceFrameInterval(int diameter, int frameCount)
	{
		// Distance per frame so that frameCount frames span one circumference: 64 and 6 give π *
		// 64 / 6 = 33.5, truncated to 33; 64 and 12 give 16.
		return (short)(Math.PI * (double)diameter / (double)frameCount);
	}

	public void SetPlayerRollingAnimationInfo()
	{
		m_pAI.m_eAnimType = 0;
		m_pAI.m_nFrameCount = 6;
		m_pAI.m_nCurrentFrame = 0;
		// Six steps from 4 + min(facing, 2) * 10, so facing right shares the facing 2 frames at 24
		// and GetFrame mirrors them.
		m_pAI.m_nFirstFrameOffset = (short)(4 + Math.Min(GetSpeedDirectionFrameSetOffset(), 2) * 10);
		// Horizontal rolls use an all-zero map, showing one image frame spun by a full turn
		// against the x direction (-360 for positive x); vertical rolls cycle six real frames.
		if (m_pM1I.m_nXSpeed != 0)
		{
			m_pAI.m_frameMap = new int[6];
			m_pAI.m_rotation = -1 * Dfn.DIR(m_pM1I.m_nXSpeed) * 360;
		}
		else
		{
			m_pAI.m_frameMap = null;
		}
		// Motion 2 flag 256 advances every 50 ms; otherwise every 33 distance units (π * 64 / 6).
		if (IsM2FlagSet(256))
		{
			m_pAI.m_nFrameInterval = 50;
			ClearAFlag(8);
		}
		else
		{
			m_pAI.m_nFrameInterval = GetRollingDistanceFrameInterval(64, m_pAI.m_nFrameCount);
			SetAFlag(8);
		}
		m_pAI.m_nAdjustedFrameInterval = m_pAI.m_nFrameInterval;
	}

	public bool PlayerIsStanding()
	{
		// Standing frame sets are 4 to 7; rolling and the roll transition use 0 to 3.
		if (m_nFrameSetIndex >= 4)
		{
			return m_nFrameSetIndex < 8;
		}
		return false;
	}

	public bool PlayerIsRollingOrInRollTransition()
	{
		return m_nFrameSetIndex < 4;
	}

	public bool PlayerIsRolling()
	{
		if (m_nFrameSetIndex < 4)
		{
			// Only anim type 0 counts as a full roll; type 2 in the same sets is the transition.
			return m_pAI.m_eAnimType == 0;
		}
		return false;
	}

	public void SetFrameSetAuto(bool checkResetAnimation)
	{
		// The anim type before the change is kept, so a switch of type, or a current step past the
		// new count, restarts the animation unless checkResetAnimation is false, as after Load.
		byte oldAnimType = ((m_pAI != null) ? m_pAI.m_eAnimType : ((byte)4));
		switch (m_eObjectType)
		{
		case ObjType.PLAYER_OBJECT:
		{
			int dirOffset = GetSpeedDirectionFrameSetOffset();
			// Plunged (state 1) without M2 flag 256: one fixed frame, 46 or 47 by M2 flag 2.
			if (((HealthStateInfo)m_pCI).m_eHealthState == 1 && !IsM2FlagSet(256))
			{
				SetFrameSet(12 + dirOffset, 46 + (IsM2FlagSet(2) ? 0 : 1), 150, 1, 2);
			}
			else if (((HealthStateInfo)m_pCI).m_eHealthState == 0)
			{
				// Collapsed: three frames from 37 + min(facing, 2) * 3, so facing right reuses the
				// facing 2 frames.
				SetFrameSet(8 + dirOffset, 37 + Math.Min(dirOffset, 2) * 3, 200, 3, 2);
			}
			else if (IsM2FlagSet(8) || (m_pM2I.m_nSpeedFactor == 0 && (m_pMgr.m_pTimer.Time() == 0 || !PlayerIsRollingOrInRollTransition() || m_pMgr.m_pTimer.Elapsed(m_pM2I.m_nSpeedFactorTime, 50) || m_pMgr.IsStagnantStickyPlatformAt(m_sBRect))))
			{
				SetFrameSet(4 + dirOffset, 25 + Math.Min(dirOffset, 2) * 4, 220, 4, 0);
			}
			else
			{
				// Otherwise the one-step transition frame 3 + min(facing, 2) * 10 with anim type
				// 2; a player already in a rolling set goes straight to the full roll.
				int skippedFrames = 3;
				bool isRolling = PlayerIsRollingOrInRollTransition();
				SetFrameSet(0 + dirOffset, skippedFrames + Math.Min(dirOffset, 2) * 10, 75, 4 - skippedFrames, 2);
				if (isRolling)
				{
					SetPlayerRollingAnimationInfo();
				}
			}
			break;
		}
		case ObjType.MONSTER_1_OBJECT:
		case ObjType.MONSTER_2_OBJECT:
		{
			int dirOffset = GetSpeedDirectionFrameSetOffset();
			// Moving monsters, or all monsters once the last coin is taken, get four frames with
			// interval 220 plus GetInt(61); others three frames from 12 + facing * 3.
			if (m_pM2I.m_nSpeedFactor > 0 || m_pMgr.m_bGotLastCoin)
			{
				int interval = 220 + m_pMgr.m_pRandom.GetInt(61);
				SetFrameSet(0 + dirOffset, 0 + dirOffset * 4, interval, 4, 0);
			}
			else
			{
				SetFrameSet(4 + dirOffset, 12 + dirOffset * 3, 150, 3, 0);
			}
			break;
		}
		case ObjType.BALL_OBJECT:
			// Collision bit 0x10 selects one fixed frame, 7 or 8 by motion 2 flag 2; stopped or
			// flag 8 shows frame 0.
			if ((m_nCollisionMask & 0x10) != 0)
			{
				SetFrameSet(5, 7 + (IsM2FlagSet(2) ? 0 : 1), 250, 1, 4);
			}
			else if (m_pM2I.m_nSpeedFactor == 0 || IsM2FlagSet(8))
			{
				SetFrameSet(0, 0, 250, 1, 4);
			}
			else
			{
				// Distance-timed roll in frame sets 1 to 4: vertical facings share frames 1-3,
				// horizontal ones 4-6, played forward for even facing and backward for odd.
				// Example facing 3: set 4, offset 1 + 1 * 3 = 4, backward.
				int dirOffset = GetSpeedDirectionFrameSetOffset();
				SetFrameSet(1 + dirOffset, 1 + dirOffset / 2 * 3, GetRollingDistanceFrameInterval(64, 12), 3, 0, dirOffset % 2 == 0, 0, updateOnDistance: true);
			}
			break;
		case ObjType.BOMB_OBJECT:
			if ((m_nCollisionMask & 0x10) != 0)
			{
				SetFrameSet(5, 13 + (IsM2FlagSet(2) ? 0 : 1), 250, 1, 4);
			}
			else if (m_pM2I.m_nSpeedFactor == 0 || IsM2FlagSet(8))
			{
				SetFrameSet(0, 0, 250, 1, 0);
			}
			else
			{
				// Leaving the still set 0 forces a reset, since the still and rolling frames both
				// use anim type 0 and the type comparison alone would not restart the roll.
				if (m_nFrameSetIndex == 0)
				{
					oldAnimType = 4;
				}
				int dirOffset = GetSpeedDirectionFrameSetOffset();
				// Six frames per axis: offset 1 for vertical facings, 7 for horizontal ones.
				SetFrameSet(1 + dirOffset, 1 + dirOffset / 2 * 6, GetRollingDistanceFrameInterval(64, 6), 6, 0, dirOffset % 2 == 0, 0, updateOnDistance: true);
			}
			break;
		case ObjType.MOVABLE_BLOCK_OBJECT:
			if ((m_nCollisionMask & 0x10) != 0)
			{
				SetFrameSet(1, 1 + (IsM2FlagSet(2) ? 0 : 1), 250, 1, 4);
			}
			else
			{
				SetFrameSet(0, 0, 250, 1, 4);
			}
			break;
		case ObjType.SINGLE_SPRING_OBJECT:
			if (m_pM1I != null)
			{
				// Springs keep their frame set but move between 0-1 and 2-3 to match the axis: x
				// speed forces set 0, y speed forces set 2.
				if (m_nFrameSetIndex > 1 && m_pM1I.m_nXSpeed != 0)
				{
					SetFrameSet(0);
				}
				else if (m_nFrameSetIndex <= 1 && m_pM1I.m_nYSpeed != 0)
				{
					SetFrameSet(2);
				}
			}
			break;
		case ObjType.GOAL_INDICATOR_OBJECT:
			if (m_pCI != null)
			{
				// Aims at the JObject in m_pCI by comparing its centre with the view window: left
				// of it gives 5, 2 or 6 for above, within and below; within it gives 0 above and 1
				// otherwise; right of it 4, 3 or 7.
				int goalX = ((JObject)m_pCI).m_sBRect.RectGetCX();
				int goalY = ((JObject)m_pCI).m_sBRect.RectGetCY();
				if (goalX < m_pMgr.m_cView.m_sWindowBRectWC.x)
				{
					if (goalY < m_pMgr.m_cView.m_sWindowBRectWC.y)
					{
						SetFrameSet(5);
					}
					else if (goalY < m_pMgr.m_cView.m_sWindowBRectWC.y + m_pMgr.m_cView.m_sWindowBRectWC.dy)
					{
						SetFrameSet(2);
					}
					else
					{
						SetFrameSet(6);
					}
				}
				else if (goalX < m_pMgr.m_cView.m_sWindowBRectWC.x + m_pMgr.m_cView.m_sWindowBRectWC.dx)
				{
					if (goalY < m_pMgr.m_cView.m_sWindowBRectWC.y)
					{
						SetFrameSet(0);
					}
					else
					{
						SetFrameSet(1);
					}
				}
				else if (goalY < m_pMgr.m_cView.m_sWindowBRectWC.y)
				{
					SetFrameSet(4);
				}
				else if (goalY < m_pMgr.m_cView.m_sWindowBRectWC.y + m_pMgr.m_cView.m_sWindowBRectWC.dy)
				{
					SetFrameSet(3);
				}
				else
				{
					SetFrameSet(7);
				}
			}
			break;
		default:
			SetFrameSet(-1);
			break;
		}
		// A current step at or past the new count would address a frame outside the set, so it
		// forces a reset too.
		if (m_pAI != null && checkResetAnimation && (m_pAI.m_eAnimType != oldAnimType || m_pAI.m_nCurrentFrame >= m_pAI.m_nFrameCount))
		{
			ResetAnimation();
		}
		SetAdjustedFrameInterval();
	}

	public void ResetAnimation()
	{
		// Anim types other than 0 and 2 always restart forward; forward starts at step 0, backward
		// at the last step.
		if (m_pAI.m_eAnimType != 0 && m_pAI.m_eAnimType != 2)
		{
			SetAFlag(2);
		}
		if (IsAFlagSet(2))
		{
			m_pAI.m_nCurrentFrame = 0;
		}
		else
		{
			m_pAI.m_nCurrentFrame = (short)(m_pAI.m_nFrameCount - 1);
		}
		// Distance-timed animations restart their count at 0, time-based ones at now.
		if (IsAFlagSet(8))
		{
			m_pAI.m_nLastFrameTimeOrDist = 0;
		}
		else
		{
			m_pAI.m_nLastFrameTimeOrDist = m_pMgr.m_pTimer.Time();
		}
	}

	public bool TimeForNewAnimFrame()
	{
		// Distance timing compares accumulated distance with the base interval; time timing checks
		// the adjusted interval on the manager's timer.
		if (IsAFlagSet(8))
		{
			return m_pAI.m_nLastFrameTimeOrDist >= m_pAI.m_nFrameInterval;
		}
		return m_pMgr.m_pTimer.Elapsed(m_pAI.m_nLastFrameTimeOrDist, m_pAI.m_nAdjustedFrameInterval);
	}

	public void UpdateAnimationData()
	{
		if (IsAFlagSet(8))
		{
			// Adds the Manhattan distance moved since the old rect, e.g. x from 100 to 112 adds
			// 12; distance timing needs a motion 1 block.
			m_pAI.m_nLastFrameTimeOrDist += Math.Abs(m_sBRect.x - m_pM1I.m_sOldBRect.x) + Math.Abs(m_sBRect.y - m_pM1I.m_sOldBRect.y);
		}
		// Type 4 and single-step animations never advance, and a step is taken at most once per
		// call.
		if (m_pAI.m_eAnimType != 4 && m_pAI.m_nFrameCount > 1 && TimeForNewAnimFrame())
		{
			int nCurrentFrame = m_pAI.m_nCurrentFrame;
			// A one-element array lets Util.AdvanceCurrentFrame change the direction; the result
			// is copied back into FORWARD_ANIM_OF.
			bool[] bIsForwardAnimation = new bool[1]
			{
				IsAFlagSet(2)
			};
			m_pAI.m_nCurrentFrame = (short)Util.AdvanceCurrentFrame(m_pAI.m_eAnimType, bIsForwardAnimation, m_pAI.m_nCurrentFrame, m_pAI.m_nFrameCount);
			if (bIsForwardAnimation[0])
			{
				SetAFlag(2);
			}
			else
			{
				ClearAFlag(2);
			}
			// Timing restarts only when the step really changed, and NEW_ANIM_FRAME_OF marks it
			// until Draw clears it.
			if (m_pAI.m_nCurrentFrame != nCurrentFrame)
			{
				if (IsAFlagSet(8))
				{
					m_pAI.m_nLastFrameTimeOrDist = 0;
				}
				else
				{
					m_pAI.m_nLastFrameTimeOrDist = m_pMgr.m_pTimer.Time();
				}
				SetAFlag(4);
				// Trail width follows the frame: horizontal moving goals keep 50, vertical ones
				// take 50, 42.3, 27.5 or 8.8 for steps 0 to 3 as start width, with the previous
				// start width as end width so the trail tapers between steps.
				if (m_eObjectType == ObjType.MOVING_GOAL_OBJECT)
				{
					if (m_pM1I.m_nXSpeed != 0)
					{
						m_trailObjectRenderer.startWidth = 50f;
						m_trailObjectRenderer.endWidth = 50f;
					}
					else
					{
						float trailWidth;
						switch (m_pAI.m_nCurrentFrame)
						{
						case 1:
							trailWidth = 42.3f;
							break;
						case 2:
							trailWidth = 27.5f;
							break;
						case 3:
							trailWidth = 8.8f;
							break;
						default:
							trailWidth = 50f;
							break;
						}
						m_trailObjectRenderer.endWidth = m_trailObjectRenderer.startWidth;
						m_trailObjectRenderer.startWidth = trailWidth;
					}
				}
			}
		}
	}

	public bool IsAnimationComplete()
	{
		// Type 4 counts as complete at once; other types also wait a full frame interval, so the
		// last frame is shown for its whole interval.
		if (m_pAI.m_eAnimType == 4)
		{
			return true;
		}
		if (Util.IsAnimationComplete(m_pAI.m_eAnimType, m_pAI.m_nCurrentFrame, m_pAI.m_nFrameCount, (m_pAI.m_nFlags & 2) != 0) && TimeForNewAnimFrame())
		{
			return true;
		}
		return false;
	}

	public int GetFrame(out bool flipHorz, out bool flipVert)
	{
		// Returns the sprite index plus mirror flags. A running rotation overrides the animation;
		// otherwise it is the first frame offset plus the current step, mapped through frameMap
		// when present; without animation the frame set index is the frame. Per-type rules then
		// swap mirrored frames for their partner frame and a flip.
		flipHorz = false;
		flipVert = false;
		int frame;
		if (m_rotateDuration > 0)
		{
			frame = GetRotateFrame(GetRawRotateAngle());
		}
		else if (m_pAI != null)
		{
			int mappedFrame = ((m_pAI.m_frameMap != null) ? m_pAI.m_frameMap[m_pAI.m_nCurrentFrame] : m_pAI.m_nCurrentFrame);
			frame = m_pAI.m_nFirstFrameOffset + mappedFrame;
		}
		else
		{
			frame = m_nFrameSetIndex;
		}
		switch (m_eObjectType)
		{
		case ObjType.PLAYER_OBJECT:
			// Facing 3 already reuses the facing 2 frames chosen in SetFrameSetAuto, so it only
			// needs the flip.
			if (GetSpeedDirectionFrameSetOffset() == 3)
			{
				flipHorz = true;
			}
			break;
		case ObjType.MONSTER_1_OBJECT:
		case ObjType.MONSTER_2_OBJECT:
			// Monster frame sets are laid out per facing, so facing 3 steps back one set to the
			// facing 2 frames and flips: with 4 image frames, frame 13 becomes 9.
			if (GetSpeedDirectionFrameSetOffset() == 3)
			{
				frame -= m_pAI.m_imageFrameCount;
				flipHorz = true;
			}
			break;
		case ObjType.ALIGNER_OBJECT:
		case ObjType.ABOVE_GROUND_TUNNEL_OBJECT:
		case ObjType.ARROW_OBJECT:
		case ObjType.TUNNEL_FLOOR_OBJECT:
		case ObjType.SINGLE_SPRING_OBJECT:
		case ObjType.DIRT_ARROW_OBJECT:
			// For these types frame set 3 is drawn as set 2 flipped; without animation the frame
			// set is the frame, so it steps back by 1.
			if (m_nFrameSetIndex == 3)
			{
				frame -= ((m_pAI != null) ? m_pAI.m_imageFrameCount : 1);
				flipHorz = true;
			}
			break;
		case ObjType.FAN_OBJECT:
			// Fan frames come in groups of 3, four groups per cycle, and group 3 is group 2
			// flipped: frame 10 gives 10 / 3 = 3 and 3 % 4 = 3, so frame 7 flipped.
			if (frame / 3 % 4 == 3)
			{
				frame -= 3;
				flipHorz = true;
			}
			break;
		case ObjType.ONE_WAY_DOOR_YELLOW_OBJECT:
		case ObjType.ONE_WAY_DOOR_BLUE_OBJECT:
		case ObjType.ONE_WAY_DOOR_RED_OBJECT:
		case ObjType.ONE_WAY_DOOR_GREEN_OBJECT:
			// Doors use groups of 2 the same way: frame 6 becomes 4 flipped.
			if (frame / 2 % 4 == 3)
			{
				frame -= 2;
				flipHorz = true;
			}
			break;
		case ObjType.GATE_GRAY_OBJECT:
		case ObjType.GATE_BLACK_OBJECT:
			if (m_nFrameSetIndex == 1)
			{
				frame -= m_pAI.m_imageFrameCount;
				flipHorz = true;
			}
			break;
		case ObjType.SHOOTER_OBJECT:
			// Groups of 2 as for doors; rocket shooters then use frames 2 lower.
			if (frame / 2 % 4 == 3)
			{
				frame -= 2;
				flipHorz = true;
			}
			if (((ShooterInfo)m_pCI).m_eProjectileType == 1)
			{
				frame -= 2;
			}
			break;
		case ObjType.SHOOTER_FLOOR_OBJECT:
			// Frame 3 is frame 2 flipped.
			if (frame == 3)
			{
				frame--;
				flipHorz = true;
			}
			break;
		case ObjType.STAGNANT_GOAL_OBJECT:
		case ObjType.MOVING_GOAL_OBJECT:
			// Goals flip on steps 1 and 2 while playing backward.
			if (m_pAI.m_nCurrentFrame > 0 && m_pAI.m_nCurrentFrame < 3 && (m_pAI.m_nFlags & 2) == 0)
			{
				flipHorz = true;
			}
			break;
		case ObjType.WEDGE_OBJECT:
			// Wedge frames pair up: an odd frame means flipped, and halving gives the image frame,
			// so 5 becomes 2 flipped.
			flipHorz = frame % 2 == 1;
			frame /= 2;
			break;
		case ObjType.HORZ_BULLET_OBJECT:
		case ObjType.HORZ_ROCKET_OBJECT:
			// Horizontal projectile frame 1 is frame 0 flipped.
			if (frame == 1)
			{
				frame--;
				flipHorz = true;
			}
			break;
		}
		return frame;
	}

	public float GetAIRotateAngle()
	{
		float frameAngle = 0f;
		float imageFrameAngle = 0f;
		// A full turn on types 0 and 4 divides by the step count, so the last step does not repeat
		// the first; otherwise count - 1, so the last step reaches the full angle. Example: -360
		// over 6 steps gives -60 per step, step 3 at -180.
		if (Math.Abs(m_pAI.m_rotation) == 360 && (m_pAI.m_eAnimType == 0 || m_pAI.m_eAnimType == 4))
		{
			frameAngle = (float)m_pAI.m_rotation / (float)(int)m_pAI.m_nFrameCount;
			imageFrameAngle = (float)m_pAI.m_rotation / (float)(int)m_pAI.m_imageFrameCount;
		}
		else
		{
			frameAngle = (float)m_pAI.m_rotation / (float)(m_pAI.m_nFrameCount - 1);
			imageFrameAngle = (float)m_pAI.m_rotation / (float)(m_pAI.m_imageFrameCount - 1);
		}
		float angle = (float)(int)m_pAI.m_nCurrentFrame * frameAngle;
		// With a frame map each change of image frame already shows part of the turn, so one
		// image-frame angle per change up to the current step is taken back; the all-zero map of a
		// horizontal roll takes back nothing.
		if (m_pAI.m_frameMap != null)
		{
			int frameChanges = 0;
			int prevFrame = 0;
			for (int i = 0; i <= m_pAI.m_nCurrentFrame; i++)
			{
				if (i == 0 || m_pAI.m_frameMap[i] != prevFrame)
				{
					if (i > 0)
					{
						frameChanges++;
					}
					prevFrame = m_pAI.m_frameMap[i];
				}
			}
			angle -= (float)frameChanges * imageFrameAngle;
		}
		return angle;
	}

	public void SetAngles(bool flipHorz, bool flipVert)
	{
		Vector3 eulerAngles = new Vector3();
		// Flips are 180-degree turns about x or y, and z comes from a running rotation effect or
		// the animation's rotation; a flip reverses the sense of z, hence the negation. Draw
		// passes no flips and mirrors through negative scale instead.
		eulerAngles.x = (flipVert ? 180 : 0);
		eulerAngles.y = (flipHorz ? 180 : 0);
		if (m_rotateDuration > 0)
		{
			eulerAngles.z = GetAdjustedRotateAngle();
		}
		else if (m_pAI != null && m_pAI.m_rotation != 0)
		{
			eulerAngles.z = GetAIRotateAngle();
		}
		else
		{
			eulerAngles.z = 0f;
		}
		if (flipHorz)
		{
			eulerAngles.z *= -1f;
		}
		m_gameObject.transform.eulerAngles = eulerAngles;
	}

	public float GetScale()
	{
		float scale;
		// Linear tween clamped at the end; duration 0 means the end value. Example: 1.005 to 1.25
		// over 375 ms, 150 ms in, gives 1.005 + 150 * 0.245 / 375 = 1.103.
		if (m_scaleDuration == 0)
		{
			scale = m_scaleEndValue;
		}
		else
		{
			int elapsed = Math.Min(m_pMgr.m_pTimer.Time() - m_scaleStartTime, m_scaleDuration);
			scale = m_scaleStartValue + (float)elapsed * (m_scaleEndValue - m_scaleStartValue) / (float)m_scaleDuration;
		}
		return scale;
	}

	public void SetScale(bool flipHorz, bool flipVert)
	{
		float scale = GetScale();
		// A negative x or y scale mirrors the sprite.
		m_gameObject.transform.localScale = new Vector3(flipHorz ? (0f - scale) : scale, flipVert ? (0f - scale) : scale, 1f);
	}

	public float GetAlpha()
	{
		float result = 1f;
		// Only mortal objects with motion 1 and a sprite fade. With f the share of life used,
		// alpha = 2 - 2f capped at 1: full until half life, 0.5 at three quarters, 0 at the end.
		if (IsLFlagSet(1) && m_pM1I != null && m_gameObject != null)
		{
			float f = (float)(m_pMgr.m_pTimer.Time() - m_pLI.m_nBirthTime) / (float)(int)m_pLI.m_nLifeTime;
			float fadeStart = 0.5f;
			result = 1f / (fadeStart - 1f) * f + 1f / (1f - fadeStart);
			if (result > 1f)
			{
				result = 1f;
			}
		}
		return result;
	}

	public void SetColor()
	{
		float alpha = GetAlpha();
		Color color = new Color(1f, 1f, 1f, alpha);
		float darkenFactor = GetDarkenFactor();
		color.r = darkenFactor * color.r;
		color.g = darkenFactor * color.g;
		color.b = darkenFactor * color.b;
		// renderer.material gives the renderer its own copy in Unity, so the color is written only
		// when a fade or darken needs it or the material is not the shared one per
		// MaterialIsSharedMaterial, and only when the color differs.
		if ((alpha < 1f || darkenFactor < 1f || !UnityUtils.MaterialIsSharedMaterial(m_gameObjectRenderer.sharedMaterial)) && m_gameObjectRenderer.sharedMaterial.color != color)
		{
			m_gameObjectRenderer.material.color = color;
		}
	}

	public void GetAlignmentInfo(out int hAlign, out int vAlign, out int hMargin, out int vMargin)
	{
		// Alignment codes for RectAlignRect1InRect2. With motion 2 flag 256 they come from the
		// frame set of the stagnant object under the rect at layer 0, falling back to the speed
		// sign (negative 0, positive 2, none 1).
		if (IsM2FlagSet(256))
		{
			int frameSetIndex = m_pMgr.GetStagnantObjectAt(m_sBRect, 0).m_nFrameSetIndex;
			if (frameSetIndex == 2 || frameSetIndex == 5 || frameSetIndex == 7 || frameSetIndex == 8 || frameSetIndex == 13 || frameSetIndex == 17)
			{
				hAlign = 0;
			}
			else if (frameSetIndex == 3 || frameSetIndex == 4 || frameSetIndex == 6 || frameSetIndex == 9 || frameSetIndex == 12 || frameSetIndex == 16)
			{
				hAlign = 2;
			}
			else if (m_pM1I.m_nXSpeed < 0)
			{
				hAlign = 0;
			}
			else if (m_pM1I.m_nXSpeed > 0)
			{
				hAlign = 2;
			}
			else
			{
				hAlign = 1;
			}
		}
		else
		{
			hAlign = 1;
		}
		if (IsM2FlagSet(256))
		{
			int frameSetIndex2 = m_pMgr.GetStagnantObjectAt(m_sBRect, 0).m_nFrameSetIndex;
			if (frameSetIndex2 == 4 || frameSetIndex2 == 5 || frameSetIndex2 == 6 || frameSetIndex2 == 7 || frameSetIndex2 == 11 || frameSetIndex2 == 15)
			{
				vAlign = 0;
			}
			else if (frameSetIndex2 == 2 || frameSetIndex2 == 3 || frameSetIndex2 == 8 || frameSetIndex2 == 9 || frameSetIndex2 == 10 || frameSetIndex2 == 14)
			{
				vAlign = 2;
			}
			else if (m_pM1I.m_nYSpeed < 0)
			{
				vAlign = 0;
			}
			else if (m_pM1I.m_nYSpeed > 0)
			{
				vAlign = 2;
			}
			else
			{
				vAlign = 1;
			}
		}
		else if (m_eObjectType == ObjType.TUNNEL_FLOOR_OBJECT)
		{
			vAlign = 2;
		}
		else if ((m_nCollisionMask & 0x180007F8) != 0 || (m_eObjectType == ObjType.PLAYER_OBJECT && IsAFlagSet(8)) || m_eObjectType == ObjType.SINGLE_SPRING_OBJECT || m_eObjectType == ObjType.HEDGE_1_OBJECT)
		{
			vAlign = 1;
		}
		else
		{
			vAlign = 2;
		}
		hMargin = 0;
		// Bombs sit 8 units higher in their cell via a -8 margin; horizontal projectiles use code
		// 2 with margin 22.
		if (m_eObjectType == ObjType.BOMB_OBJECT)
		{
			vMargin = -8;
			return;
		}
		if (m_eObjectType == ObjType.HORZ_BULLET_OBJECT || m_eObjectType == ObjType.HORZ_ROCKET_OBJECT)
		{
			vAlign = 2;
			vMargin = 22;
			return;
		}
		vMargin = 0;
	}

	public AARect GetDrawRect(AAImage image = null, int frame = -1, float scale = -1f, int wCToSCX = 0, int wCToSCY = 0, bool getDrawRectAtNextTurn = false)
	{
		AARect drawRect = new AARect();
		// Missing arguments default to the object image, current frame and current scale.
		if (image == null)
		{
			image = m_pMgr.m_pGameImageMgr.GetObjectImage(m_eObjectType);
		}
		if (frame < 0)
		{
			frame = GetFrame(out var _, out var _);
		}
		if (scale < 0f)
		{
			scale = GetScale();
		}
		// Scales from 1 to 1.005 count as 1, so the rest scale 1.005 leaves the size exact.
		if (scale >= 1f && scale <= 1.005f)
		{
			scale = 1f;
		}
		// Example: a 64-wide frame at 1.103 gives 70 after truncation.
		int width = (int)((float)(int)image.GetFrameWidth(frame) * scale);
		int height = (int)((float)(int)image.GetFrameHeight(frame) * scale);
		// A rolling or flag-256 player is squared from its width.
		if (m_eObjectType == ObjType.PLAYER_OBJECT && (PlayerIsRolling() || IsM2FlagSet(256)))
		{
			height = width;
		}
		drawRect.RectSetDimensions(width, height);
		GetAlignmentInfo(out var hAlign, out var vAlign, out var hMargin, out var vMargin);
		// When asked, the rect is placed where the object will be at its first turn, moved only
		// along the axis of motion.
		if (getDrawRectAtNextTurn && m_pM2I != null && m_pM2I.m_nSpeedFactor > 0 && m_pM2I.m_nNumTurns > 0)
		{
			AARect turnRect = new AARect(m_sBRect);
			if (m_pM1I.m_nXSpeed != 0)
			{
				turnRect.x = m_pM2I.m_pTurns[0].loc;
			}
			else
			{
				turnRect.y = m_pM2I.m_pTurns[0].loc;
			}
			drawRect.RectAlignRect1InRect2(turnRect, hAlign, vAlign, hMargin, vMargin);
		}
		else
		{
			drawRect.RectAlignRect1InRect2(m_sBRect, hAlign, vAlign, hMargin, vMargin);
		}
		// Shifts from world to screen coordinates.
		drawRect.RectMove(wCToSCX, wCToSCY);
		return drawRect;
	}

	public AARect GetShadowRect(int wCToSCX, int wCToSCY)
	{
		AARect result = new AARect();
		// Empty rect without a shadow. The shadow is aligned with codes 1 and 4 in the shifted
		// bounding rect, margin 28, or 60 for a monster 1 with y speed.
		if (m_shadowObject != null)
		{
			AAImage objectImage = m_pMgr.m_pGameImageMgr.GetObjectImage(ObjType.SHADOW_OBJECT);
			AARect other = new AARect(m_sBRect);
			int vMargin = 28;
			result.RectSet(0, 0, (int)objectImage.GetFrameWidth(0), (int)objectImage.GetFrameHeight(0));
			if (m_eObjectType == ObjType.MONSTER_1_OBJECT && m_pM1I.m_nYSpeed != 0)
			{
				vMargin = 60;
			}
			else if (m_eObjectType == ObjType.MONSTER_2_OBJECT && m_pM1I.m_nYSpeed != 0)
			{
				vMargin = 28;
			}
			other.RectMove(wCToSCX, wCToSCY);
			result.RectAlignRect1InRect2(other, 1, 4, 0, vMargin);
		}
		return result;
	}

	public AARect GetProjectileSpriteClipRect(AARect bRectSC, int wCToSCX, int wCToSCY)
	{
		// The stored clip rect moved to screen space, with the cross axis copied from the draw
		// rect so clipping acts only along the direction of travel.
		AARect clipRect = new AARect((AARect)m_pCI);
		clipRect.RectMove(wCToSCX, wCToSCY);
		if (m_pM1I.m_nXSpeed != 0)
		{
			clipRect.y = bRectSC.y;
			clipRect.dy = bRectSC.dy;
		}
		else
		{
			clipRect.x = bRectSC.x;
			clipRect.dx = bRectSC.dx;
		}
		return clipRect;
	}

	public void SetShadowPositionAndScale(AARect objectRect, AARect shadowRect, int wCToSCX, int wCToSCY)
	{
		if (m_shadowObject != null)
		{
			UnityUtils.SetNormalGameObjectPosition(m_shadowObject, shadowRect, m_shakeDelta.x, m_shakeDelta.y);
			// Stretches the shadow in x to the object's width: a 64-wide rect over a 48-wide
			// shadow gives 1.33.
			m_shadowObject.transform.localScale = new Vector3((float)objectRect.dx / (float)shadowRect.dx, 1f, 1f);
		}
	}

	public void Draw(AARect clipRect, int wCToSCX, int wCToSCY)
	{
		AAImage objectImage = m_pMgr.m_pGameImageMgr.GetObjectImage(m_eObjectType);
		// Nothing is drawn without an image or without VISIBLE_OF; REDRAW_OF and NEW_ANIM_FRAME_OF
		// are cleared at the end only when an image exists.
		if (objectImage == null)
		{
			return;
		}
		if ((m_nFlags & 0x10) != 0)
		{
			AARect drawRect = null;
			AARect shadowRect = null;
			// A moving player whose roll transition (type 2) has finished switches to the full
			// roll here.
			if (m_eObjectType == ObjType.PLAYER_OBJECT && !IsM2FlagSet(8) && m_pM2I.m_nSpeedFactor > 0 && m_pAI.m_eAnimType == 2 && IsAnimationComplete())
			{
				SetPlayerRollingAnimationInfo();
			}
			int frame = GetFrame(out var flipHorz, out var flipVert);
			SetAngles(flipHorz: false, flipVert: false);
			SetScale(flipHorz, flipVert);
			SetColor();
			// Uses the scale SetScale just applied, without its mirror sign.
			drawRect = GetDrawRect(objectImage, frame, Mathf.Abs(m_gameObject.transform.localScale.x), wCToSCX, wCToSCY);
			shadowRect = GetShadowRect(wCToSCX, wCToSCY);
			// Projectiles with a clip rect draw only where the draw rect meets it, through a
			// custom sprite made once; when they do not meet, the sprite is neither shown nor
			// moved.
			if ((m_nCollisionMask & 0x8000000) != 0)
			{
				AARect spriteClipRect = GetProjectileSpriteClipRect(drawRect, wCToSCX, wCToSCY);
				AARect bRect = new AARect();
				drawRect.RectSetRectToIntersect(spriteClipRect, bRect);
				if (!bRect.RectIsEmpty())
				{
					CheckSetGameObjectActive(active: true);
					if (m_customSprite == null)
					{
						m_customSprite = new BasicSprite(objectImage._sprites[frame]);
					}
					UnityUtils.UpdateClippedBasicSprite(m_gameObjectRenderer, m_gameObjectFilter, objectImage._sprites[frame], m_customSprite, drawRect, spriteClipRect, flipHorz, flipVert);
					SetGameObjectPosition(bRect, shadowRect, wCToSCX, wCToSCY);
				}
			}
			else
			{
				CheckSetGameObjectActive(active: true);
				UnityUtils.UpdateBasicSprite(m_gameObjectRenderer, m_gameObjectFilter, objectImage._sprites[frame]);
				SetGameObjectPosition(drawRect, shadowRect, wCToSCX, wCToSCY);
			}
			// Row order is refreshed after positioning, with the frame needed for wedges.
			CheckUpdateGameObjectSortingOrder(frame);
		}
		ClearFlag(2);
		if (m_pAI != null)
		{
			ClearAFlag(4);
		}
	}

	public void GetEaseDeltaDistanceAndTime(int time, int dir, int[] dAndTDelta)
	{
		// Util.Ease gives the distance covered at the elapsed time; only the part beyond what was
		// already traveled is returned, signed by dir. Example: eased 40, traveled 30, dir -1
		// gives -10; the time used is reported the same way.
		int elapsed = time - m_pM1I.m_easeStartTime;
		int dist = Util.Ease(m_pM1I.m_easeFunction, elapsed, m_pM1I.m_easeDuration, m_pM1I.m_easeDistance);
		dAndTDelta[0] = dir * (dist - m_pM1I.m_easeDistTraveled);
		dAndTDelta[1] = elapsed - m_pM1I.m_easeTimeTraveled;
		m_pM1I.m_easeDistTraveled = dist;
		m_pM1I.m_easeTimeTraveled = elapsed;
	}

	public void GetDeltaDistanceAndTime(int time, int[] xDAndTDelta, int[] yDAndTDelta)
	{
		// Fills [distance, time] per axis. A still axis, or a zero speed factor, moves 0 but uses
		// all time since its last move, so its clock catches up to now.
		if (m_pM1I.m_nXSpeed == 0 || (m_pM2I != null && m_pM2I.m_nSpeedFactor == 0))
		{
			xDAndTDelta[1] = time - m_pM1I.m_nLastXMoveTime;
			xDAndTDelta[0] = 0;
		}
		else if (m_pM1I.m_easeFunction != 0 && time <= m_pM1I.m_easeStartTime + m_pM1I.m_easeDuration)
		{
			GetEaseDeltaDistanceAndTime(time, Dfn.DIR(m_pM1I.m_nXSpeed), xDAndTDelta);
		}
		else
		{
			// Otherwise speed is scaled by the speed factor percent, e.g. 300 at 50 becomes 150,
			// before Util converts it.
			int iSpeed = ((m_pM2I != null) ? ((int)m_pM1I.m_nXSpeed * (int)m_pM2I.m_nSpeedFactor / 100) : m_pM1I.m_nXSpeed);
			Util.GetDistAndTimeDeltas(iSpeed, time, m_pM1I.m_nLastXMoveTime, 500, xDAndTDelta);
		}
		if (m_pM1I.m_nYSpeed == 0 || (m_pM2I != null && m_pM2I.m_nSpeedFactor == 0))
		{
			yDAndTDelta[1] = time - m_pM1I.m_nLastYMoveTime;
			yDAndTDelta[0] = 0;
		}
		else if (m_pM1I.m_easeFunction != 0 && time <= m_pM1I.m_easeStartTime + m_pM1I.m_easeDuration)
		{
			GetEaseDeltaDistanceAndTime(time, Dfn.DIR(m_pM1I.m_nYSpeed), yDAndTDelta);
		}
		else
		{
			int iSpeed2 = ((m_pM2I != null) ? ((int)m_pM1I.m_nYSpeed * (int)m_pM2I.m_nSpeedFactor / 100) : m_pM1I.m_nYSpeed);
			Util.GetDistAndTimeDeltas(iSpeed2, time, m_pM1I.m_nLastYMoveTime, 500, yDAndTDelta);
		}
	}

	public int GetYDeltaDistanceFromXDeltaDistance(int xDelta)
	{
		// Keeps a diagonal step on its line with integer division; x speed must be nonzero.
		// Example: x 12 with speeds 100 and 50 gives 6.
		return xDelta * m_pM1I.m_nYSpeed / m_pM1I.m_nXSpeed;
	}

	public int GetXDeltaDistanceFromYDeltaDistance(int yDelta)
	{
		return yDelta * m_pM1I.m_nXSpeed / m_pM1I.m_nYSpeed;
	}

	public bool BackupToBeInsideRect(JObject collideObject, AARect collideRect)
	{
		// Backing up stays inside the rect when it is the world bounds (same instance) or an
		// object with a bit of 0x10800 lying behind this mover; otherwise it backs up to sit next
		// to it.
		if (collideRect == m_pMgr.m_cView.m_sWorldBRectWC)
		{
			return true;
		}
		if (collideObject != null && (collideObject.m_nCollisionMask & 0x10800) != 0 && ObjectIsInBack(collideObject))
		{
			return true;
		}
		return false;
	}

	public void GetBackupDeltaDistance(JObject collideObject, AARect collideRect, int[] xandYDelta)
	{
		if (BackupToBeInsideRect(collideObject, collideRect))
		{
			GetBackupDeltaDistanceToBeInsideRect(collideRect, xandYDelta);
		}
		else
		{
			GetBackupDeltaDistanceToBeNextToRect(collideRect, xandYDelta);
		}
	}

	public void GetBackupDeltaDistanceToBeNextToRect(AARect rect, int[] xAndYDelta)
	{
		// Finds the move from the current rect that leaves the old rect, carried along the path,
		// one unit short of touching rect; diffs holds the signed per-axis distances from
		// RectDistancesFromRect1ToRect2.
		int[] diffs = new int[2];
		m_pM1I.m_sOldBRect.RectDistancesFromRect1ToRect2(rect, diffs);
		// Example with y motion: old y 0, current y 20, distance 10 gives 9 - 20 = -11, ending at
		// y 9; x follows the line. When the motion axis distance is 0 the other axis distance is
		// used with a correction along the path, and with none the object returns to the old rect.
		if (m_pM1I.m_nXSpeed == 0 || diffs[0] == 0)
		{
			if (diffs[1] > 0)
			{
				xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] - 1 - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
			}
			else if (diffs[1] < 0)
			{
				xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] + 1 - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
			}
			else if (diffs[0] > 0)
			{
				xAndYDelta[1] = m_pM1I.m_sOldBRect.y - m_sBRect.y + (m_sBRect.x - m_pM1I.m_sOldBRect.x - (diffs[0] - 1)) * -Dfn.DIR(m_pM1I.m_nYSpeed);
				xAndYDelta[0] = 0;
			}
			else if (diffs[0] < 0)
			{
				xAndYDelta[1] = m_pM1I.m_sOldBRect.y - m_sBRect.y + (m_pM1I.m_sOldBRect.x - m_sBRect.x + (diffs[0] + 1)) * -Dfn.DIR(m_pM1I.m_nYSpeed);
				xAndYDelta[0] = 0;
			}
			else
			{
				xAndYDelta[0] = m_pM1I.m_sOldBRect.x - m_sBRect.x;
				xAndYDelta[1] = m_pM1I.m_sOldBRect.y - m_sBRect.y;
			}
		}
		else if (m_pM1I.m_nYSpeed == 0 || diffs[1] == 0)
		{
			if (diffs[0] > 0)
			{
				xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] - 1 - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
			}
			else if (diffs[0] < 0)
			{
				xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] + 1 - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
			}
			else if (diffs[1] > 0)
			{
				xAndYDelta[0] = m_pM1I.m_sOldBRect.x - m_sBRect.x + (m_sBRect.y - m_pM1I.m_sOldBRect.y - (diffs[1] - 1)) * -Dfn.DIR(m_pM1I.m_nXSpeed);
				xAndYDelta[1] = 0;
			}
			else if (diffs[1] < 0)
			{
				xAndYDelta[0] = m_pM1I.m_sOldBRect.x - m_sBRect.x + (m_pM1I.m_sOldBRect.y - m_sBRect.y + (diffs[1] + 1)) * -Dfn.DIR(m_pM1I.m_nXSpeed);
				xAndYDelta[1] = 0;
			}
			else
			{
				xAndYDelta[0] = m_pM1I.m_sOldBRect.x - m_sBRect.x;
				xAndYDelta[1] = m_pM1I.m_sOldBRect.y - m_sBRect.y;
			}
		}
		else if (diffs[1] > 0)
		{
			// Diagonal: overlap starts when the later of the two gaps closes, found by comparing
			// gap/speed ratios without division; the backup is made on that axis and the other
			// follows the line.
			if (diffs[0] > 0)
			{
				if (Math.Abs(m_pM1I.m_nYSpeed * (diffs[0] - 1)) < Math.Abs(m_pM1I.m_nXSpeed * (diffs[1] - 1)))
				{
					xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] - 1 - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
				}
				else
				{
					xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] - 1 - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
				}
			}
			else if (Math.Abs(m_pM1I.m_nYSpeed * (diffs[0] + 1)) < Math.Abs(m_pM1I.m_nXSpeed * (diffs[1] - 1)))
			{
				xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] - 1 - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
			}
			else
			{
				xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] + 1 - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
			}
		}
		else if (diffs[0] > 0)
		{
			if (Math.Abs(m_pM1I.m_nYSpeed * (diffs[0] - 1)) < Math.Abs(m_pM1I.m_nXSpeed * (diffs[1] + 1)))
			{
				xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] + 1 - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
			}
			else
			{
				xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] - 1 - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
			}
		}
		else if (Math.Abs(m_pM1I.m_nYSpeed * (diffs[0] + 1)) < Math.Abs(m_pM1I.m_nXSpeed * (diffs[1] + 1)))
		{
			xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] + 1 - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
		}
		else
		{
			xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] + 1 - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
		}
	}

	public void GetBackupDeltaDistanceToBeInsideRect(AARect rect, int[] xAndYDelta)
	{
		int[] diffs = new int[2];
		// xi and yi give the direction of travel, using the speed when the rect did not move on an
		// axis.
		int xi = m_sBRect.x - m_pM1I.m_sOldBRect.x;
		if (xi == 0)
		{
			xi = m_pM1I.m_nXSpeed;
		}
		int yi = m_sBRect.y - m_pM1I.m_sOldBRect.y;
		if (yi == 0)
		{
			yi = m_pM1I.m_nYSpeed;
		}
		// Without fitting distances the object returns to the old rect; single-axis movers use
		// their own axis, diagonal ones the axis picked by the ratio comparison.
		if (!m_pM1I.m_sOldBRect.RectDistancesFromInnerRect1ToOuterRect2(xi, yi, rect, diffs))
		{
			xAndYDelta[0] = m_pM1I.m_sOldBRect.x - m_sBRect.x;
			xAndYDelta[1] = m_pM1I.m_sOldBRect.y - m_sBRect.y;
		}
		else if (m_pM1I.m_nXSpeed == 0)
		{
			xAndYDelta[1] = diffs[1] - (m_sBRect.y - m_pM1I.m_sOldBRect.y);
			xAndYDelta[0] = 0;
		}
		else if (m_pM1I.m_nYSpeed == 0)
		{
			xAndYDelta[0] = diffs[0] - (m_sBRect.x - m_pM1I.m_sOldBRect.x);
			xAndYDelta[1] = 0;
		}
		else if (diffs[1] > 0)
		{
			if (diffs[0] > 0)
			{
				if (Math.Abs(m_pM1I.m_nYSpeed * diffs[0]) < Math.Abs(m_pM1I.m_nXSpeed * diffs[1]))
				{
					xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
				}
				else
				{
					xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
				}
			}
			else if (Math.Abs(m_pM1I.m_nYSpeed * diffs[0]) < Math.Abs(m_pM1I.m_nXSpeed * diffs[1]))
			{
				xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
			}
			else
			{
				xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
			}
		}
		else if (diffs[0] > 0)
		{
			if (Math.Abs(m_pM1I.m_nYSpeed * diffs[0]) < Math.Abs(m_pM1I.m_nXSpeed * diffs[1]))
			{
				xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
			}
			else
			{
				xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
			}
		}
		else if (Math.Abs(m_pM1I.m_nYSpeed * diffs[0]) < Math.Abs(m_pM1I.m_nXSpeed * diffs[1]))
		{
			xAndYDelta[1] = GetYDeltaDistanceFromXDeltaDistance(xAndYDelta[0] = diffs[0] - (m_sBRect.x - m_pM1I.m_sOldBRect.x));
		}
		else
		{
			xAndYDelta[0] = GetXDeltaDistanceFromYDeltaDistance(xAndYDelta[1] = diffs[1] - (m_sBRect.y - m_pM1I.m_sOldBRect.y));
		}
	}

	public void CheckDoTurn(int[] xAndYDelta)
	{
		// Moving on x with the first turn closer than the step, the step ends exactly there
		// without y motion. Next step the object starts on the location, x delta is 0 and a
		// 90-degree turn (dir ±1) puts the whole step on y. Example: x 100, turn at 128, step 40:
		// x moves 28, then y moves 40 * dir.
		if (m_pM2I.m_nNumTurns > 0 && m_pM1I.m_nXSpeed != 0 && Math.Abs(m_pM2I.m_pTurns[0].loc - m_sBRect.x) < Math.Abs(-xAndYDelta[0]))
		{
			int oldXDelta = xAndYDelta[0];
			xAndYDelta[0] = m_pM2I.m_pTurns[0].loc - m_sBRect.x;
			if (Math.Abs(m_pM2I.m_pTurns[0].dir) == 1 && xAndYDelta[0] == 0)
			{
				xAndYDelta[1] = (Math.Abs(-oldXDelta) - Math.Abs(xAndYDelta[0])) * m_pM2I.m_pTurns[0].dir;
			}
			else
			{
				xAndYDelta[1] = 0;
			}
			// On the turn location the turn takes effect: ±2 reverses (2 also stops), ±1 turns
			// onto the other axis with the same speed, 0 stops; then it is removed.
			if (xAndYDelta[0] == 0)
			{
				if (Math.Abs(m_pM2I.m_pTurns[0].dir) == 2)
				{
					ReverseSpeed(resetSpeedFactor: true);
					if (m_pM2I.m_pTurns[0].dir == 2)
					{
						SetSpeedFactor(0);
					}
				}
				else if (Math.Abs(m_pM2I.m_pTurns[0].dir) == 1)
				{
					SetSpeed(0, Math.Abs(m_pM1I.m_nXSpeed) * m_pM2I.m_pTurns[0].dir);
				}
				else if (m_pM2I.m_pTurns[0].dir == 0)
				{
					SetSpeedFactor(0);
				}
				EraseTurnAt(0);
			}
		}
		else
		{
			// Same handling for y motion.
			if (m_pM2I.m_nNumTurns <= 0 || m_pM1I.m_nYSpeed == 0 || Math.Abs(m_pM2I.m_pTurns[0].loc - m_sBRect.y) >= Math.Abs(-xAndYDelta[1]))
			{
				return;
			}
			int oldYDelta = xAndYDelta[1];
			xAndYDelta[1] = m_pM2I.m_pTurns[0].loc - m_sBRect.y;
			if (Math.Abs(m_pM2I.m_pTurns[0].dir) == 1 && xAndYDelta[1] == 0)
			{
				xAndYDelta[0] = (Math.Abs(-oldYDelta) - Math.Abs(xAndYDelta[1])) * m_pM2I.m_pTurns[0].dir;
			}
			else
			{
				xAndYDelta[0] = 0;
			}
			if (xAndYDelta[1] == 0)
			{
				if (Math.Abs(m_pM2I.m_pTurns[0].dir) == 2)
				{
					ReverseSpeed(resetSpeedFactor: true);
					if (m_pM2I.m_pTurns[0].dir == 2)
					{
						SetSpeedFactor(0);
					}
				}
				else if (Math.Abs(m_pM2I.m_pTurns[0].dir) == 1)
				{
					SetSpeed(Math.Abs(m_pM1I.m_nYSpeed) * m_pM2I.m_pTurns[0].dir, 0);
				}
				else if (m_pM2I.m_pTurns[0].dir == 0)
				{
					SetSpeedFactor(0);
				}
				EraseTurnAt(0);
			}
		}
	}

	public void CheckUndoTurn(int[] xAndYDelta)
	{
		// If the backward x distance exceeds the x covered since the old rect, part of this step
		// was on y before a turn. The turn is queued again at the current y, x returns only to the
		// old x, the rest goes along y toward the old y, and speed returns to the y axis.
		if (m_pM1I.m_nXSpeed != 0 && Math.Abs(m_sBRect.x - m_pM1I.m_sOldBRect.x) < Math.Abs(-xAndYDelta[0]))
		{
			Turn turn = new Turn(m_sBRect.y, Dfn.DIR(m_pM1I.m_nXSpeed));
			InsertTurnAt(0, turn);
			xAndYDelta[1] = (Math.Abs(-xAndYDelta[0]) - Math.Abs(m_sBRect.x - m_pM1I.m_sOldBRect.x)) * Dfn.DIR(m_pM1I.m_sOldBRect.y - m_sBRect.y);
			xAndYDelta[0] = m_pM1I.m_sOldBRect.x - m_sBRect.x;
			SetSpeed(0, Math.Abs(m_pM1I.m_nXSpeed) * Dfn.DIR(m_sBRect.y - m_pM1I.m_sOldBRect.y));
		}
		else if (m_pM1I.m_nYSpeed != 0 && Math.Abs(m_sBRect.y - m_pM1I.m_sOldBRect.y) < Math.Abs(-xAndYDelta[1]))
		{
			Turn turn2 = new Turn(m_sBRect.x, Dfn.DIR(m_pM1I.m_nYSpeed));
			InsertTurnAt(0, turn2);
			xAndYDelta[0] = (Math.Abs(-xAndYDelta[1]) - Math.Abs(m_sBRect.y - m_pM1I.m_sOldBRect.y)) * Dfn.DIR(m_pM1I.m_sOldBRect.x - m_sBRect.x);
			xAndYDelta[1] = m_pM1I.m_sOldBRect.y - m_sBRect.y;
			SetSpeed(Math.Abs(m_pM1I.m_nYSpeed) * Dfn.DIR(m_sBRect.x - m_pM1I.m_sOldBRect.x), 0);
		}
	}

	public void MoveForward(int xDelta, int yDelta, int xTime, int yTime)
	{
		int[] deltas = new int[2] { xDelta, yDelta };
		if (m_pM1I != null)
		{
			// The old position and move times are saved before moving, so Moved and the backup
			// code can compare; a motion 2 block lets CheckDoTurn clip or bend the step.
			m_pM1I.m_sOldBRect.x = m_sBRect.x;
			m_pM1I.m_sOldBRect.y = m_sBRect.y;
			SetLastMoveTimes(xTime, yTime);
		}
		if (m_pM2I != null)
		{
			CheckDoTurn(deltas);
		}
		m_sBRect.RectMove(deltas[0], deltas[1]);
	}

	public void MoveForward(int xDelta, int yDelta, int time)
	{
		MoveForward(xDelta, yDelta, time, time);
	}

	public void MoveForward()
	{
		if (m_pM1I != null)
		{
			int time = m_pMgr.m_pTimer.Time();
			int[] xDAndTDelta = new int[2];
			int[] yDAndTDelta = new int[2];
			GetDeltaDistanceAndTime(time, xDAndTDelta, yDAndTDelta);
			// The clocks advance by the time each delta reports rather than to now, so time the
			// helper did not use is counted again next step.
			MoveForward(xDAndTDelta[0], yDAndTDelta[0], m_pM1I.m_nLastXMoveTime + xDAndTDelta[1], m_pM1I.m_nLastYMoveTime + yDAndTDelta[1]);
		}
	}

	public void MoveBackward(int xDelta, int yDelta)
	{
		MoveBackward(xDelta, yDelta, checkUndoTurn: false);
	}

	public void MoveBackward(int xDelta, int yDelta, bool checkUndoTurn)
	{
		int[] xAndYDelta = new int[2] { xDelta, yDelta };
		// Backing up leaves the old rect and move times alone; with checkUndoTurn a turn crossed
		// this step is restored first.
		if (checkUndoTurn)
		{
			CheckUndoTurn(xAndYDelta);
		}
		m_sBRect.x += xAndYDelta[0];
		m_sBRect.y += xAndYDelta[1];
	}

	public void MoveBackward(JObject collideObject, AARect collideRect)
	{
		if (BackupToBeInsideRect(collideObject, collideRect))
		{
			MoveBackwardToBeInsideRect(collideRect);
		}
		else
		{
			MoveBackwardToBeNextToRect(collideRect);
		}
	}

	public void MoveBackwardToBeInsideRect(AARect collideRect)
	{
		int[] xAndYDelta = new int[2];
		GetBackupDeltaDistanceToBeInsideRect(collideRect, xAndYDelta);
		MoveBackward(xAndYDelta[0], xAndYDelta[1]);
	}

	public void MoveBackwardToBeNextToRect(AARect collideRect)
	{
		int[] xAndYDelta = new int[2];
		GetBackupDeltaDistanceToBeNextToRect(collideRect, xAndYDelta);
		MoveBackward(xAndYDelta[0], xAndYDelta[1]);
	}

	public bool Moved()
	{
		if (m_sBRect.x == m_pM1I.m_sOldBRect.x)
		{
			return m_sBRect.y != m_pM1I.m_sOldBRect.y;
		}
		return true;
	}

	public void SetLastMoveTimes(int xTime, int yTime)
	{
		m_pM1I.m_nLastXMoveTime = xTime;
		m_pM1I.m_nLastYMoveTime = yTime;
	}

	public void SetLocation(int xLoc, int yLoc)
	{
		m_sBRect.x = xLoc;
		m_sBRect.y = yLoc;
	}

	public void TriggerShake(int duration = 333, float startIntensity = 10f, float period = -1f, bool horzShake = false)
	{
		// Starts a shake now; Init calls it with duration 0 to clear one, and the delta restarts
		// at zero.
		m_shakeDuration = duration;
		m_shakeStartIntensity = startIntensity;
		m_shakePeriod = period;
		m_horzShake = horzShake;
		m_shakeStartTime = m_pMgr.m_pTimer.Time();
		m_shakeDelta.Set(0f, 0f, 0f);
	}

	public void UpdateShakeData()
	{
		// Tunnel floors copy the shake of the stagnant object at their rect on layer 1; an
		// above-ground tunnel passes its own result to the layer 0 object there.
		if (m_eObjectType == ObjType.TUNNEL_FLOOR_OBJECT)
		{
			Vector3 shakeDelta = m_pMgr.GetStagnantObjectAt(m_sBRect, 1).m_shakeDelta;
			m_shakeDelta.Set(shakeDelta.x, shakeDelta.y, shakeDelta.z);
			return;
		}
		Util.UpdateShakeData(m_pMgr.m_pTimer, m_shakeStartTime, ref m_shakeDuration, m_shakeStartIntensity, m_shakePeriod, m_horzShake, ref m_shakeDelta);
		if (m_eObjectType == ObjType.ABOVE_GROUND_TUNNEL_OBJECT)
		{
			m_pMgr.GetStagnantObjectAt(m_sBRect, 0).m_shakeDelta.Set(m_shakeDelta.x, m_shakeDelta.y, m_shakeDelta.z);
		}
	}

	public void TriggerRotate(int oldFrameSetIndex, int newFrameSetIndex, int numFramesPerSet, int rotation, int duration = 250, bool useMiddleFrame = true)
	{
		// While a rotation runs only its exact reverse is accepted; duration 0 always applies and
		// clears.
		if (duration != 0 && m_rotateDuration != 0 && rotation != -m_rotation)
		{
			return;
		}
		bool flag = IsFlagSet(128);
		// Reversed objects start from the last frame of the old set; old set 1 with 2 frames per
		// set and no reversal starts at frame 2.
		int frameOffset = (flag ? (numFramesPerSet - 1) : 0);
		int startFrame = oldFrameSetIndex * numFramesPerSet + frameOffset;
		m_rotation = rotation;
		// Reversing keeps progress: 100 ms into 250 leaves 150, so the start is backdated 150 ms
		// and the way back takes 100 ms.
		if (duration > 0 && m_rotateDuration > 0)
		{
			int elapsed = Math.Min(m_pMgr.m_pTimer.Time() - m_rotateStartTime, m_rotateDuration);
			int remaining = m_rotateDuration - elapsed;
			m_rotateStartTime = m_pMgr.m_pTimer.Time() - remaining;
		}
		else
		{
			m_rotateStartTime = m_pMgr.m_pTimer.Time();
		}
		m_rotateDuration = duration;
		m_numRotateFrames = 0;
		// 90 degrees shows start and end frames; 180 adds a middle frame from the same group of
		// four sets, index 3 when the old set is 0 or 1 in the group, else index 0. Example old 1,
		// new 2, 2 per set: frames 2, 6, 4.
		if (Math.Abs(rotation) == 90)
		{
			m_rotateFrames[m_numRotateFrames++] = startFrame;
			m_rotateFrames[m_numRotateFrames++] = startFrame + (newFrameSetIndex - oldFrameSetIndex) * numFramesPerSet;
		}
		else if (Math.Abs(rotation) == 180)
		{
			m_rotateFrames[m_numRotateFrames++] = startFrame;
			if (useMiddleFrame)
			{
				int middleFrameSet = oldFrameSetIndex / 4 * 4;
				if (oldFrameSetIndex % 4 < 2)
				{
					middleFrameSet += 3;
				}
				m_rotateFrames[m_numRotateFrames++] = startFrame + (middleFrameSet - oldFrameSetIndex) * numFramesPerSet;
			}
			m_rotateFrames[m_numRotateFrames++] = startFrame + (newFrameSetIndex - oldFrameSetIndex) * numFramesPerSet;
		}
		// The new frame set applies at once; GetFrame shows the rotation frames until the effect
		// ends.
		if (m_rotation != 0)
		{
			SetFrameSet(newFrameSetIndex);
		}
	}

	public void UpdateRotateData()
	{
		if (m_rotateDuration > 0)
		{
			int elapsed = m_pMgr.m_pTimer.Time() - m_rotateStartTime;
			if (elapsed > m_rotateDuration)
			{
				m_rotateDuration = 0;
			}
		}
	}

	public float GetRawRotateAngle()
	{
		if (m_rotateDuration == 0)
		{
			return 0f;
		}
		// Linear progress: 60 ms into 250 for 90 degrees gives 21.6.
		int elapsed = Math.Min(m_pMgr.m_pTimer.Time() - m_rotateStartTime, m_rotateDuration);
		return (float)(elapsed * m_rotation) / (float)m_rotateDuration;
	}

	public int GetRotateFrameIndex(float rawAngle)
	{
		// With two frames the switch is at half way; with three at 0.222 and 0.777 of the angle.
		float fraction = rawAngle / (float)m_rotation;
		if (m_numRotateFrames == 2)
		{
			if (fraction < 0.5f)
			{
				return 0;
			}
			return 1;
		}
		if (fraction < 0.222f)
		{
			return 0;
		}
		if (fraction < 0.777f)
		{
			return 1;
		}
		return 2;
	}

	public int GetRotateFrame(float rawAngle)
	{
		return m_rotateFrames[GetRotateFrameIndex(rawAngle)];
	}

	public float GetAdjustedRotateAngle()
	{
		// Rotation left to apply on top of the frame shown, which already depicts index * step
		// degrees. Example: 90 over 2 frames, raw 60 gives index 1 and 60 - 90 = -30, closing to 0
		// at the end.
		float rawRotateAngle = GetRawRotateAngle();
		float frameAngle = (float)m_rotation / (float)(m_numRotateFrames - 1);
		int rotateFrameIndex = GetRotateFrameIndex(rawRotateAngle);
		return rawRotateAngle - (float)rotateFrameIndex * frameAngle;
	}

	public void TriggerScale(float endValue, int duration = 375)
	{
		// Tweens from the current transform scale, or from the rest value 1.005 before a sprite
		// exists.
		m_scaleStartValue = ((m_gameObject != null) ? Mathf.Abs(m_gameObject.transform.localScale.x) : 1.005f);
		m_scaleEndValue = endValue;
		m_scaleStartTime = m_pMgr.m_pTimer.Time();
		m_scaleDuration = duration;
	}

	public void UpdateScaleData()
	{
		if (m_eObjectType == ObjType.PLAYER_OBJECT)
		{
			// Once the player's scale tween ends under flag 256, the animation freezes and the
			// manager's canyon splat is set; type 4 keeps this from repeating.
			if (IsM2FlagSet(256) && m_pAI.m_eAnimType != 4 && m_pMgr.m_pTimer.Time() - m_scaleStartTime > m_scaleDuration)
			{
				m_pAI.m_eAnimType = 4;
				m_pMgr.SetCanyonSplatParticleSystem(this);
			}
		}
		else if (m_scaleDuration > 0 && m_scaleEndValue == 1.25f && m_pMgr.m_pTimer.Time() - m_scaleStartTime > m_scaleDuration)
		{
			TriggerScale(1.005f, 375);
		}
	}

	public void TriggerDarkenOrLighten(bool darken, int duration = 250)
	{
		// Ignored while the same direction is already running; reversing keeps progress as in
		// TriggerRotate, and duration 0 applies at once.
		if (duration != 0 && m_darkenDuration != 0 && darken == m_darken)
		{
			return;
		}
		m_darken = darken;
		if (duration > 0 && m_darkenDuration > 0)
		{
			int elapsed = Math.Min(m_pMgr.m_pTimer.Time() - m_darkenStartTime, m_darkenDuration);
			int remaining = m_darkenDuration - elapsed;
			m_darkenStartTime = m_pMgr.m_pTimer.Time() - remaining;
		}
		else
		{
			m_darkenStartTime = m_pMgr.m_pTimer.Time();
		}
		m_darkenDuration = duration;
	}

	public void UpdateDarkenData()
	{
		if (m_darkenDuration > 0)
		{
			int elapsed = m_pMgr.m_pTimer.Time() - m_darkenStartTime;
			if (elapsed > m_darkenDuration)
			{
				m_darkenDuration = 0;
			}
		}
	}

	public float GetDarkenFactor()
	{
		if (m_darkenDuration == 0)
		{
			// Example 250 ms: darkening 100 ms in gives 1 - 100 * 0.5 / 250 = 0.8; lightening 100
			// ms in counts 150 and gives 0.7.
			return m_darken ? 0.5f : 1f;
		}
		int elapsed = Math.Min(m_pMgr.m_pTimer.Time() - m_darkenStartTime, m_darkenDuration);
		if (!m_darken)
		{
			elapsed = m_darkenDuration - elapsed;
		}
		return 1f - (float)elapsed * 0.5f / (float)m_darkenDuration;
	}

	public void UpdateData()
	{
		// A speed factor below or above 100 with duration 0 or more reverts to its next factor
		// when time runs out; -1 keeps it.
		if (m_pM2I != null && m_pM2I.m_nSpeedFactor != 100 && m_pM2I.m_nSpeedFactorDuration >= 0 && m_pMgr.m_pTimer.Elapsed(m_pM2I.m_nSpeedFactorTime, m_pM2I.m_nSpeedFactorDuration))
		{
			m_pM2I.m_nSpeedFactorTime = m_pMgr.m_pTimer.Time();
			SetSpeedFactor(m_pM2I.m_nNextSpeedFactor);
		}
		if (m_eObjectType == ObjType.PLAYER_OBJECT)
		{
			HealthStateInfo healthStateInfo = (HealthStateInfo)m_pCI;
			// A pending health state takes over when its time runs out and then has no further
			// transition.
			if (healthStateInfo.m_nHealthStateDuration >= 0 && healthStateInfo.m_eHealthState != healthStateInfo.m_eNextHealthState && m_pMgr.m_pTimer.Elapsed(healthStateInfo.m_nHealthStateTime, healthStateInfo.m_nHealthStateDuration))
			{
				healthStateInfo.m_nHealthStateTime = m_pMgr.m_pTimer.Time();
				SetHealthState(healthStateInfo.m_eNextHealthState, healthStateInfo.m_eNextHealthState, m_pMgr.m_pTimer.Time(), -1);
			}
		}
		if (m_pBI != null && IsBFlagSet(1))
		{
			// The blink may run on the aux timer. At the end of its duration blinking stops
			// visible; otherwise each on/off period toggles VISIBLE_OF, hiding the sprite when
			// turning off, and Draw shows it again.
			PeldaVioTimer peldaVioTimer = (IsBFlagSet(2) ? m_pMgr.m_pAuxTimer : m_pMgr.m_pTimer);
			if (m_pBI.m_nBlinkDuration >= 0 && peldaVioTimer.Elapsed(m_pBI.m_nBlinkTime, m_pBI.m_nBlinkDuration))
			{
				m_pBI.m_nBlinkTime = peldaVioTimer.Time();
				StopBlink();
			}
			else if (peldaVioTimer.Elapsed(m_pBI.m_nBlinkOnOffTime, m_pBI.m_nBlinkOnOffDuration))
			{
				m_pBI.m_nBlinkOnOffTime = peldaVioTimer.Time();
				if (IsFlagSet(16))
				{
					ClearFlag(16);
					CheckSetGameObjectActive(active: false);
				}
				else
				{
					SetFlag(16);
				}
			}
		}
		// The end-of-life blink starts when only its duration of life is left: 11000 ms life with
		// a 2000 ms blink starts 9000 ms after birth.
		if (m_pBI != null && IsLFlagSet(1) && m_pBI.m_nLifeTimeBlinkDuration > 0 && !IsBFlagSet(1) && m_pMgr.m_pTimer.Elapsed(m_pLI.m_nBirthTime, m_pLI.m_nLifeTime - m_pBI.m_nLifeTimeBlinkDuration))
		{
			StartBlink(m_pMgr.m_pTimer.Time(), m_pBI.m_nLifeTimeBlinkDuration, m_pBI.m_nLifeTimeBlinkOnOffDuration);
		}
		if (m_pAI != null)
		{
			UpdateAnimationData();
		}
		// A player still in a rolling set 50 ms after stopping is switched to standing frames,
		// unless the manager reports WillBeDead.
		if (m_eObjectType == ObjType.PLAYER_OBJECT && m_nFrameSetIndex >= 0 && m_nFrameSetIndex <= 3 && !m_pMgr.WillBeDead() && (m_pM2I.m_nSpeedFactor == 0 || IsM2FlagSet(8)) && m_pMgr.m_pTimer.Elapsed(m_pM2I.m_nSpeedFactorTime, 50))
		{
			SetFrameSetAuto();
		}
		UpdateShakeData();
		UpdateDarkenData();
		UpdateRotateData();
		UpdateScaleData();
		UpdateMoveSound();
	}

	public int GetDistToNextGridCrossingLocation()
	{
		if (m_pM1I.m_nXSpeed != 0)
		{
			return Math.Abs(m_sBRect.x - GetNextGridCrossingLocation(m_sBRect.x, m_pM1I.m_nXSpeed));
		}
		return Math.Abs(m_sBRect.y - GetNextGridCrossingLocation(m_sBRect.y, m_pM1I.m_nYSpeed));
	}

	public int GetNextGridCrossingLocation(int loc, int speed)
	{
		// Grid line at or past loc in the direction of speed. Division truncates toward zero, so
		// negatives need their own branch: 100 gives 128 for positive speed and 64 for negative;
		// -100 gives -64 and -128; a loc on a line returns itself.
		int gridLoc = loc / 64 * 64;
		if (loc >= 0)
		{
			if (speed > 0 && loc % 64 != 0)
			{
				gridLoc += 64;
			}
		}
		else if (speed < 0 && loc % 64 != 0)
		{
			gridLoc -= 64;
		}
		return gridLoc;
	}

	public void InsertTurnAt(int index, Turn turn)
	{
		// Shifts later turns up one place; the array needs a free slot, its length set by
		// maxNumTurns.
		for (int i = m_pM2I.m_nNumTurns; i > index; i--)
		{
			m_pM2I.m_pTurns[i] = m_pM2I.m_pTurns[i - 1];
		}
		m_pM2I.m_pTurns[index] = turn;
		m_pM2I.m_nNumTurns++;
	}

	public void EraseTurnAt(int index)
	{
		for (int i = index; i < m_pM2I.m_nNumTurns - 1; i++)
		{
			m_pM2I.m_pTurns[i] = m_pM2I.m_pTurns[i + 1];
		}
		m_pM2I.m_nNumTurns--;
		// Also resets m_nTurnCM.
		m_pM2I.m_nTurnCM = 0;
	}

	public void ClearTurns()
	{
		m_pM2I.m_nNumTurns = 0;
		m_pM2I.m_nTurnCM = 0;
	}

	public void SetFirstTurn(Turn turn)
	{
		if (m_pM2I.m_nNumTurns > 0)
		{
			m_pM2I.m_pTurns[0] = turn;
		}
		else
		{
			InsertTurnAt(m_pM2I.m_nNumTurns, turn);
		}
	}

	public void SetFirstTurn(int turnDir)
	{
		SetFirstTurn(turnDir, 0, turnAtFirstGridLoc: true);
	}

	public void SetFirstTurn(int turnDir, int turnCM, bool turnAtFirstGridLoc)
	{
		// Queues a turn at the next grid crossing on the axis of motion, or one cell farther when
		// turnAtFirstGridLoc is false. Example: x 100 with positive speed gives 128, or 192.
		Turn turn = new Turn(0, 0);
		turn.dir = (short)turnDir;
		if (m_pM1I.m_nXSpeed != 0)
		{
			turn.loc = (short)GetNextGridCrossingLocation(m_sBRect.x, m_pM1I.m_nXSpeed);
		}
		else
		{
			turn.loc = (short)GetNextGridCrossingLocation(m_sBRect.y, m_pM1I.m_nYSpeed);
		}
		if (!turnAtFirstGridLoc)
		{
			turn.loc += (short)((Dfn.DIR(m_pM1I.m_nXSpeed) + Dfn.DIR(m_pM1I.m_nYSpeed)) * 64);
		}
		SetFirstTurn(turn);
		m_pM2I.m_nTurnCM = turnCM;
	}

	public void SetSecondTurn(Turn turn)
	{
		// Replaces the second turn, or appends one only when a first turn exists.
		if (m_pM2I.m_nNumTurns > 1)
		{
			m_pM2I.m_pTurns[1] = turn;
		}
		else if (m_pM2I.m_nNumTurns > 0)
		{
			InsertTurnAt(m_pM2I.m_nNumTurns, turn);
		}
	}

	public void SetSecondTurn(int turnDir)
	{
		Turn turn = new Turn(0, 0);
		turn.dir = (short)turnDir;
		// One cell from the current cross-axis position in the first turn's direction: moving on x
		// at y 256 with first turn dir 1 gives 320.
		if (m_pM1I.m_nXSpeed != 0)
		{
			turn.loc = (short)(m_sBRect.y + m_pM2I.m_pTurns[0].dir * 64);
		}
		else
		{
			turn.loc = (short)(m_sBRect.x + m_pM2I.m_pTurns[0].dir * 64);
		}
		SetSecondTurn(turn);
	}

	public void SetSecondTurn(int xDir, int yDir)
	{
		Turn turn = new Turn(0, 0);
		if (xDir == 0)
		{
			turn.dir = (short)yDir;
			turn.loc = (short)(m_sBRect.x + m_pM2I.m_pTurns[0].dir * 64);
		}
		else
		{
			turn.dir = (short)xDir;
			turn.loc = (short)(m_sBRect.y + m_pM2I.m_pTurns[0].dir * 64);
		}
		SetSecondTurn(turn);
	}

	public void ReverseSpeed(bool resetSpeedFactor)
	{
		SetSpeed(m_pM1I.m_nXSpeed * -1, m_pM1I.m_nYSpeed * -1, setFrameSet: true, setLastMoveTimes: true, resetSpeedFactor);
	}

	public void SetSpeedDir(int xDir, int yDir)
	{
		SetSpeedDir(xDir, yDir, resetSpeedFactor: false);
	}

	public void SetSpeedDir(int xDir, int yDir, bool resetSpeedFactor)
	{
		// Keeps the magnitude from Util.GetMagnitudeSum and points it along xDir and yDir.
		int magnitudeSum = Util.GetMagnitudeSum(m_pM1I.m_nXSpeed, m_pM1I.m_nYSpeed);
		SetSpeed(xDir * magnitudeSum, yDir * magnitudeSum, setFrameSet: true, setLastMoveTimes: true, resetSpeedFactor);
	}

	public void SetSpeedMag(int speedMag)
	{
		SetSpeed(Dfn.DIR(m_pM1I.m_nXSpeed) * speedMag, Dfn.DIR(m_pM1I.m_nYSpeed) * speedMag, setFrameSet: true, setLastMoveTimes: true, resetSpeedFactor: false);
	}

	public void SetSpeed(JObject obj)
	{
		// Copies the other object's move clocks, speed and ease and resets this object's speed
		// factor to 100.
		SetLastMoveTimes(obj.m_pM1I.m_nLastXMoveTime, obj.m_pM1I.m_nLastYMoveTime);
		SetSpeed(obj.m_pM1I.m_nXSpeed, obj.m_pM1I.m_nYSpeed, setFrameSet: true, setLastMoveTimes: false, resetSpeedFactor: true);
		SetEase(obj);
	}

	public void SetSpeed(int xSpeed, int ySpeed)
	{
		SetSpeed(xSpeed, ySpeed, setFrameSet: true, setLastMoveTimes: true, resetSpeedFactor: false);
	}

	public void SetSpeed(int xSpeed, int ySpeed, bool setFrameSet)
	{
		SetSpeed(xSpeed, ySpeed, setFrameSet, setLastMoveTimes: true, resetSpeedFactor: false);
	}

	public void SetSpeed(int xSpeed, int ySpeed, bool setFrameSet, bool setLastMoveTimes, bool resetSpeedFactor)
	{
		if (setLastMoveTimes)
		{
			// When both components change, as on a switch of axis, the x and y clocks are swapped
			// so each carries over; a larger magnitude restarts both clocks at now.
			if (xSpeed != m_pM1I.m_nXSpeed && ySpeed != m_pM1I.m_nYSpeed)
			{
				SetLastMoveTimes(m_pM1I.m_nLastYMoveTime, m_pM1I.m_nLastXMoveTime);
			}
			if (Util.GetMagnitudeSum(xSpeed, ySpeed) > Util.GetMagnitudeSum(m_pM1I.m_nXSpeed, m_pM1I.m_nYSpeed))
			{
				SetLastMoveTimes(m_pMgr.m_pTimer.Time(), m_pMgr.m_pTimer.Time());
			}
		}
		m_pM1I.m_nXSpeed = (short)xSpeed;
		m_pM1I.m_nYSpeed = (short)ySpeed;
		// Facing frames follow the new speed, and resetSpeedFactor restores factor 100 with no
		// expiry.
		if (setFrameSet)
		{
			SetFrameSetAuto();
		}
		if (resetSpeedFactor)
		{
			SetSpeedFactor(100, -1, 100, m_pMgr.m_pTimer.Time(), setLastMoveTimes);
		}
	}

	public void SetSpeedFactor(int factor)
	{
		SetSpeedFactor(factor, -1, 100, m_pMgr.m_pTimer.Time(), setLastMoveTimes: true);
	}

	public void SetSpeedFactor(int factor, int duration)
	{
		SetSpeedFactor(factor, duration, 100, m_pMgr.m_pTimer.Time(), setLastMoveTimes: true);
	}

	public void SetSpeedFactor(int factor, int duration, int nextFactor)
	{
		SetSpeedFactor(factor, duration, nextFactor, m_pMgr.m_pTimer.Time(), setLastMoveTimes: true);
	}

	public void SetSpeedFactor(int factor, int duration, int nextFactor, int time)
	{
		SetSpeedFactor(factor, duration, nextFactor, time, setLastMoveTimes: true);
	}

	public void SetEase(JObject obj)
	{
		if (m_pM1I != null && obj.m_pM1I != null)
		{
			m_pM1I.m_easeFunction = obj.m_pM1I.m_easeFunction;
			m_pM1I.m_easeDuration = obj.m_pM1I.m_easeDuration;
			m_pM1I.m_easeDistance = obj.m_pM1I.m_easeDistance;
			m_pM1I.m_easeTimeTraveled = obj.m_pM1I.m_easeTimeTraveled;
			m_pM1I.m_easeStartTime = obj.m_pM1I.m_easeStartTime;
			m_pM1I.m_easeDistTraveled = obj.m_pM1I.m_easeDistTraveled;
		}
	}

	public void SetEase(int function, int duration, int distance = 0, int initialTimeTraveled = 0)
	{
		if (m_pM1I != null)
		{
			// A duration of 0 or less is derived from distance and speed, a distance of 0 or less
			// from duration and speed; speed here is the absolute sum of the components.
			m_pM1I.m_easeFunction = function;
			if (duration > 0)
			{
				m_pM1I.m_easeDuration = duration;
			}
			else
			{
				m_pM1I.m_easeDuration = GetSmoothTransitionEaseDuration(function, distance, Math.Abs(m_pM1I.m_nXSpeed + m_pM1I.m_nYSpeed));
			}
			if (distance > 0)
			{
				m_pM1I.m_easeDistance = distance;
			}
			else
			{
				m_pM1I.m_easeDistance = GetSmoothTransitionEaseDistance(function, duration, Math.Abs(m_pM1I.m_nXSpeed + m_pM1I.m_nYSpeed));
			}
			// initialTimeTraveled backdates the start and presets the distance covered, so the
			// first step does not repeat it.
			m_pM1I.m_easeTimeTraveled = initialTimeTraveled;
			m_pM1I.m_easeStartTime = m_pMgr.m_pTimer.Time() - initialTimeTraveled;
			m_pM1I.m_easeDistTraveled = Util.Ease(function, initialTimeTraveled, m_pM1I.m_easeDuration, m_pM1I.m_easeDistance);
		}
	}

	public int GetSmoothTransitionEaseDuration(int function, int distance, int speed)
	{
		// Milliseconds to cover distance at speed, scaled by 1000, 1500, 2000 or 2500 per function
		// pair; 250 for other functions or speed 0. Example: function 11, distance 128, speed 256
		// gives 500.
		int result = 250;
		if (speed > 0)
		{
			switch (function)
			{
			case 10:
			case 11:
				result = (int)(1000f * (float)distance / (float)speed);
				break;
			case 18:
			case 19:
				result = (int)(1500f * (float)distance / (float)speed);
				break;
			case 22:
			case 23:
				result = (int)(2000f * (float)distance / (float)speed);
				break;
			case 26:
			case 27:
				result = (int)(2500f * (float)distance / (float)speed);
				break;
			}
		}
		return result;
	}

	public int GetSmoothTransitionEaseDistance(int function, int duration, int speed)
	{
		// Inverse of the duration rule; 128 for other functions. SetSpeedFactor's SetEase(11, 125)
		// at speed 320 gives 125 * 320 / 1000 = 40.
		int distance = 128;
		switch (function)
		{
		case 10:
		case 11:
			distance = (int)((float)duration * (float)speed / 1000f);
			break;
		case 18:
		case 19:
			distance = (int)((float)duration * (float)speed / 1500f);
			break;
		case 22:
		case 23:
			distance = (int)((float)duration * (float)speed / 2000f);
			break;
		case 26:
		case 27:
			distance = (int)((float)duration * (float)speed / 2500f);
			break;
		}
		return distance;
	}

	public int GetMoveSound()
	{
		// Looping move sound for the current state; 78 is the value UpdateMoveSound treats as
		// none, used when stopped or without motion 2. Flag 8 takes precedence over the type.
		int result = 78;
		if (m_pM2I != null && m_pM2I.m_nSpeedFactor > 0)
		{
			if (IsM2FlagSet(8))
			{
				result = 47;
			}
			else if (m_eObjectType == ObjType.PLAYER_OBJECT)
			{
				result = 38;
			}
			else if (m_eObjectType == ObjType.BALL_OBJECT)
			{
				result = 39;
			}
			else if (m_eObjectType == ObjType.BOMB_OBJECT)
			{
				result = 40;
			}
			else if (m_eObjectType == ObjType.MOVABLE_BLOCK_OBJECT)
			{
				result = 20;
			}
			else if (m_eObjectType == ObjType.MOVING_STICKY_PLATFORM_OBJECT)
			{
				result = 46;
			}
			else if (m_eObjectType == ObjType.SPIKE_OBJECT)
			{
				result = 42;
			}
			else if (m_eObjectType == ObjType.STOPPER_OBJECT)
			{
				result = 41;
			}
			else if (m_eObjectType == ObjType.SINGLE_SPRING_OBJECT)
			{
				result = 43;
			}
			else if (m_eObjectType == ObjType.MONSTER_1_OBJECT)
			{
				result = 44;
			}
			else if (m_eObjectType == ObjType.MONSTER_2_OBJECT)
			{
				result = 45;
			}
		}
		return result;
	}

	public void UpdateMoveSound()
	{
		int soundIndex = m_pMgr.m_pSoundMgr.GetSoundIndex(this);
		int moveSound = GetMoveSound();
		// Acts only on change: stops the old sound unless it was 78 and loops the new one unless
		// it is 78.
		if (soundIndex != moveSound)
		{
			if (soundIndex != 78)
			{
				m_pMgr.m_pSoundMgr.StopSound(this);
			}
			if (moveSound != 78)
			{
				m_pMgr.m_pSoundMgr.PlaySound(moveSound, 1, true, this);
			}
		}
	}

	public void SetSpeedFactor(int factor, int duration, int nextFactor, int time, bool setLastMoveTimes)
	{
		// A higher factor restarts the move clocks, and leaving 0 starts a 125 ms ease of function
		// 11.
		if (setLastMoveTimes && factor > m_pM2I.m_nSpeedFactor)
		{
			SetLastMoveTimes(m_pMgr.m_pTimer.Time(), m_pMgr.m_pTimer.Time());
		}
		if (m_pM2I.m_nSpeedFactor == 0 && factor > 0)
		{
			SetEase(11, 125);
		}
		// Stopping from motion, later than the last change and without flag 8, shakes the camera
		// for the player unless turn bits 0x800C0 are set, and starts sticky particles when bits
		// 0x1000100 are set.
		if (m_pM2I.m_nSpeedFactor > 0 && factor == 0 && time > m_pM2I.m_nSpeedFactorTime && !IsM2FlagSet(8))
		{
			if (m_eObjectType == ObjType.PLAYER_OBJECT && (m_pM2I.m_nTurnCM & 0x800C0) == 0)
			{
				m_pMgr.TriggerSafeHitCameraShake();
			}
			if ((m_pM2I.m_nTurnCM & 0x1000100) != 0)
			{
				m_pMgr.SetStickyParticleSystem(this);
			}
		}
		m_pM2I.m_nSpeedFactor = (short)factor;
		m_pM2I.m_nNextSpeedFactor = (short)nextFactor;
		m_pM2I.m_nSpeedFactorTime = time;
		m_pM2I.m_nSpeedFactorDuration = (short)duration;
		UpdateMoveSound();
		SetFrameSetAuto();
	}

	public void SetHealthState(int state, int nextState, int time, int duration)
	{
		((HealthStateInfo)m_pCI).m_eHealthState = (byte)state;
		((HealthStateInfo)m_pCI).m_eNextHealthState = (byte)nextState;
		((HealthStateInfo)m_pCI).m_nHealthStateTime = time;
		((HealthStateInfo)m_pCI).m_nHealthStateDuration = (short)duration;
		// Facing and health frames are recomputed from the new state.
		SetFrameSetAuto();
	}

	public void StartBlink(int time, int duration, int onOffDuration)
	{
		StartBlink(time, duration, onOffDuration, blinkWithAuxTimer: false);
	}

	public void StartBlink(int time, int duration, int onOffDuration, bool blinkWithAuxTimer)
	{
		// Blinking begins in the visible phase; durations and period run on the chosen timer.
		SetBFlag(1);
		m_pBI.m_nBlinkTime = time;
		m_pBI.m_nBlinkDuration = (short)duration;
		SetFlag(16);
		m_pBI.m_nBlinkOnOffTime = time;
		m_pBI.m_nBlinkOnOffDuration = (short)onOffDuration;
		if (blinkWithAuxTimer)
		{
			SetBFlag(2);
		}
		else
		{
			ClearBFlag(2);
		}
	}

	public void StopBlink()
	{
		// Ends blinking with the object visible.
		ClearBFlag(1);
		SetFlag(16);
	}

	public int GET_RV_DIR_INDEX(int x)
	{
		// Nibble extractors for m_nCollisionDirOrder: 0x210 gives RV 0, LF 1, RT 2.
		return x & 0xF;
	}

	public int GET_LF_DIR_INDEX(int x)
	{
		return (x >> 4) & 0xF;
	}

	public int GET_RT_DIR_INDEX(int x)
	{
		return (x >> 8) & 0xF;
	}

	public void Handle3SameCADirIndeces(int[] dirIndeces)
	{
		// Random order for three equal indices: a random first, a second from GetInt(2) bumped
		// past the first, and the remainder of 0 + 1 + 2 as third. Example: first 1, draw 1
		// becomes 2, third 0.
		dirIndeces[0] = m_pMgr.m_pRandom.GetInt(3);
		dirIndeces[1] = m_pMgr.m_pRandom.GetInt(2);
		if (dirIndeces[1] == dirIndeces[0])
		{
			dirIndeces[1]++;
		}
		dirIndeces[2] = 3 - (dirIndeces[0] + dirIndeces[1]);
	}

	public void Handle2SameCADirIndeces(int[] dirIndeces, int sameIndex1, int sameIndex2, int diffIndex)
	{
		// Breaks a two-way tie: the odd index moves from 1 to 2 if needed, then one of the tied
		// pair is bumped by one at random. Example [0, 0, 1] becomes [1, 0, 2] or [0, 1, 2].
		if (dirIndeces[diffIndex] == 1)
		{
			dirIndeces[diffIndex]++;
		}
		if (m_pMgr.m_pRandom.GetInt(2) > 0)
		{
			dirIndeces[sameIndex1]++;
		}
		else
		{
			dirIndeces[sameIndex2]++;
		}
	}

	public int CheckAddCADir(int[][] dirs, int numDirs, int xDir, int yDir)
	{
		// Appends a candidate IsValidCADir accepts and returns the new count; dirs must have room.
		if (IsValidCADir(xDir, yDir))
		{
			dirs[numDirs][0] = xDir;
			dirs[numDirs][1] = yDir;
			numDirs++;
		}
		return numDirs;
	}

	public virtual bool IsValidCADir(int xDir, int yDir)
	{
		// Accepts every direction here; being virtual, subclasses may filter.
		return true;
	}

	public int GetCADirs(int[][] dirs)
	{
		// Builds candidate directions in priority order: RV is the opposite of motion, LF (y, -x)
		// and RT (-y, x) the two perpendiculars. Without motion 3 all indices are 0, giving a
		// random order.
		int xDir = Dfn.DIR(m_pM1I.m_nXSpeed);
		int yDir = Dfn.DIR(m_pM1I.m_nYSpeed);
		int[] dirIndeces = new int[3];
		if (m_pM3I != null)
		{
			dirIndeces[0] = GET_RV_DIR_INDEX(m_pM3I.m_nCollisionDirOrder);
			dirIndeces[1] = GET_LF_DIR_INDEX(m_pM3I.m_nCollisionDirOrder);
			dirIndeces[2] = GET_RT_DIR_INDEX(m_pM3I.m_nCollisionDirOrder);
		}
		// Ties are resolved first; the 15 checks keep two dropped candidates from counting as a
		// tie.
		if (dirIndeces[0] == dirIndeces[1] && dirIndeces[0] != 15)
		{
			if (dirIndeces[0] == dirIndeces[2])
			{
				Handle3SameCADirIndeces(dirIndeces);
			}
			else
			{
				Handle2SameCADirIndeces(dirIndeces, 0, 1, 2);
			}
		}
		else if (dirIndeces[0] == dirIndeces[2] && dirIndeces[0] != 15)
		{
			Handle2SameCADirIndeces(dirIndeces, 0, 2, 1);
		}
		else if (dirIndeces[1] == dirIndeces[2] && dirIndeces[1] != 15)
		{
			Handle2SameCADirIndeces(dirIndeces, 1, 2, 0);
		}
		int numDirs = 0;
		// Emits the candidate whose index equals 0, then 1, then 2.
		for (int i = 0; i < 3; i++)
		{
			if (i == dirIndeces[0])
			{
				numDirs = CheckAddCADir(dirs, numDirs, -xDir, -yDir);
			}
			else if (i == dirIndeces[1])
			{
				numDirs = CheckAddCADir(dirs, numDirs, yDir, -xDir);
			}
			else if (i == dirIndeces[2])
			{
				numDirs = CheckAddCADir(dirs, numDirs, -yDir, xDir);
			}
		}
		return numDirs;
	}

	public void SetLFlag(int flag)
	{
		// The flag helpers for each block do nothing when the block is missing and then report
		// false.
		if (m_pLI != null)
		{
			m_pLI.m_nFlags = Util.SetFlagByte(m_pLI.m_nFlags, flag);
		}
	}

	public void ClearLFlag(int flag)
	{
		if (m_pLI != null)
		{
			m_pLI.m_nFlags = Util.ClearFlagByte(m_pLI.m_nFlags, flag);
		}
	}

	public bool IsLFlagSet(int flag)
	{
		if (m_pLI != null)
		{
			return Util.IsFlagSetByte(m_pLI.m_nFlags, flag);
		}
		return false;
	}

	public void SetM2Flag(int flag)
	{
		if (m_pM2I != null)
		{
			m_pM2I.m_nFlags = Util.SetFlagUShort(m_pM2I.m_nFlags, flag);
		}
	}

	public void ClearM2Flag(int flag)
	{
		if (m_pM2I != null)
		{
			m_pM2I.m_nFlags = Util.ClearFlagUShort(m_pM2I.m_nFlags, flag);
		}
	}

	public bool IsM2FlagSet(int flag)
	{
		if (m_pM2I != null)
		{
			return Util.IsFlagSetUShort(m_pM2I.m_nFlags, flag);
		}
		return false;
	}

	public void SetAFlag(int flag)
	{
		if (m_pAI != null)
		{
			m_pAI.m_nFlags = Util.SetFlagByte(m_pAI.m_nFlags, flag);
		}
	}

	public void ClearAFlag(int flag)
	{
		if (m_pAI != null)
		{
			m_pAI.m_nFlags = Util.ClearFlagByte(m_pAI.m_nFlags, flag);
		}
	}

	public bool IsAFlagSet(int flag)
	{
		if (m_pAI != null)
		{
			return Util.IsFlagSetByte(m_pAI.m_nFlags, flag);
		}
		return false;
	}

	public void SetBFlag(int flag)
	{
		if (m_pBI != null)
		{
			m_pBI.m_nFlags = Util.SetFlagByte(m_pBI.m_nFlags, flag);
		}
	}

	public void ClearBFlag(int flag)
	{
		if (m_pBI != null)
		{
			m_pBI.m_nFlags = Util.ClearFlagByte(m_pBI.m_nFlags, flag);
		}
	}

	public bool IsBFlagSet(int flag)
	{
		if (m_pBI != null)
		{
			return Util.IsFlagSetByte(m_pBI.m_nFlags, flag);
		}
		return false;
	}

	public void SetSWFlag(int flag)
	{
		// These assume m_pCI holds a SwitchInfo.
		if (m_pCI != null)
		{
			((SwitchInfo)m_pCI).m_nFlags = Util.SetFlagByte(((SwitchInfo)m_pCI).m_nFlags, flag);
		}
	}

	public void ClearSWFlag(int flag)
	{
		if (m_pCI != null)
		{
			((SwitchInfo)m_pCI).m_nFlags = Util.ClearFlagByte(((SwitchInfo)m_pCI).m_nFlags, flag);
		}
	}

	public bool IsSWFlagSet(int flag)
	{
		if (m_pCI != null)
		{
			return Util.IsFlagSetByte(((SwitchInfo)m_pCI).m_nFlags, flag);
		}
		return false;
	}

	public void SetFlag(int flag)
	{
		m_nFlags = Util.SetFlagUShort(m_nFlags, flag);
	}

	public void ClearFlag(int flag)
	{
		m_nFlags = Util.ClearFlagUShort(m_nFlags, flag);
	}

	public bool IsFlagSet(int flag)
	{
		return Util.IsFlagSetUShort(m_nFlags, flag);
	}

	public void SetId(int id)
	{
		// Keeps the group byte and replaces the id byte.
		m_nId = (short)((m_nId & -256) | (id & 0xFF));
	}

	public int Id()
	{
		return m_nId & 0xFF;
	}

	public void SetGroupId(int groupId)
	{
		// Example: id 5, group 3 gives 0x0305; a group above 127 makes the short negative, but
		// GroupId masks it back.
		m_nId = (short)((m_nId & 0xFF) | (groupId << 8));
	}

	public int GroupId()
	{
		return (m_nId >> 8) & 0xFF;
	}

	public bool NextGridCrossingLocSameAsObject(JObject obj)
	{
		// True when each object's next grid crossing on its axis equals the other's current
		// coordinate on that axis.
		return ((m_pM1I.m_nXSpeed != 0 && GetNextGridCrossingLocation(m_sBRect.x, m_pM1I.m_nXSpeed) == obj.m_sBRect.x) || (m_pM1I.m_nYSpeed != 0 && GetNextGridCrossingLocation(m_sBRect.y, m_pM1I.m_nYSpeed) == obj.m_sBRect.y)) && ((obj.m_pM1I.m_nXSpeed != 0 && obj.GetNextGridCrossingLocation(obj.m_sBRect.x, obj.m_pM1I.m_nXSpeed) == m_sBRect.x) || (obj.m_pM1I.m_nYSpeed != 0 && obj.GetNextGridCrossingLocation(obj.m_sBRect.y, obj.m_pM1I.m_nYSpeed) == m_sBRect.y));
	}

	public bool ObjectIsInFront(JObject obj)
	{
		// Front and back are judged by Util relative to this object's speed.
		return Util.Rect2IsInFrontOfRect1(m_sBRect, m_pM1I.m_nXSpeed, m_pM1I.m_nYSpeed, obj.m_sBRect);
	}

	public bool ObjectIsInBack(JObject obj)
	{
		return Util.Rect2IsInBackOfRect1(m_sBRect, m_pM1I.m_nXSpeed, m_pM1I.m_nYSpeed, obj.m_sBRect);
	}

	public virtual void Load(MemFile mf)
	{
		// Reads what Save wrote, in the same order and only for blocks present, so the object must
		// already be built by Init with the same type.
		m_nFlags = mf.readUShort();
		m_nId = mf.readShort();
		m_nCollisionMask = mf.readInt();
		if (m_pLI != null)
		{
			m_pLI.m_nBirthTime = mf.readInt();
			m_pLI.m_nLifeTime = mf.readShort();
			m_pLI.m_nFlags = (byte)mf.readByte();
		}
		if (m_pM1I != null)
		{
			m_pM1I.m_nLastXMoveTime = mf.readInt();
			m_pM1I.m_nLastYMoveTime = mf.readInt();
			m_pM1I.m_sOldBRect.x = mf.readShort();
			m_pM1I.m_sOldBRect.y = mf.readShort();
			m_pM1I.m_easeDistTraveled = mf.readInt();
			m_pM1I.m_easeTimeTraveled = mf.readInt();
			m_pM1I.m_easeStartTime = mf.readInt();
			m_pM1I.m_easeDuration = mf.readInt();
			m_pM1I.m_easeDistance = mf.readInt();
			m_pM1I.m_easeFunction = mf.readInt();
		}
		if (m_pM2I != null)
		{
			int numTurns = mf.readShort();
			// Turns are rebuilt through InsertTurnAt into the existing array.
			ClearTurns();
			for (int i = 0; i < numTurns; i++)
			{
				Turn turn = new Turn(0, 0);
				turn.loc = mf.readShort();
				turn.dir = mf.readShort();
				InsertTurnAt(m_pM2I.m_nNumTurns, turn);
			}
			m_pM2I.m_nEnteredTunnelId = (byte)mf.readByte();
			m_pM2I.m_nOnPlatformId = (byte)mf.readByte();
			m_pM2I.m_nOnSyncTileId = (byte)mf.readByte();
			m_pM2I.m_nInTunnelDuration = mf.readShort();
			m_pM2I.m_nSpeedFactor = mf.readShort();
			m_pM2I.m_nNextSpeedFactor = mf.readShort();
			m_pM2I.m_nSpeedFactorTime = mf.readInt();
			m_pM2I.m_nSpeedFactorDuration = mf.readShort();
			m_pM2I.m_nFlags = mf.readUShort();
			m_pM2I.m_nTurnCM = mf.readInt();
		}
		if (m_pM3I != null)
		{
			m_pM3I.m_nCollisionStopDuration = mf.readShort();
			m_pM3I.m_nCollisionDirOrder = mf.readShort();
		}
		if (m_pAI != null)
		{
			m_pAI.m_nCurrentFrame = mf.readShort();
			m_pAI.m_nLastFrameTimeOrDist = mf.readInt();
			m_pAI.m_nFlags = (byte)mf.readByte();
			// A switched fan stays frozen, as in Init.
			if (m_eObjectType == ObjType.FAN_OBJECT && IsFlagSet(64))
			{
				m_pAI.m_eAnimType = 4;
			}
		}
		if (m_pBI != null)
		{
			m_pBI.m_nBlinkTime = mf.readInt();
			m_pBI.m_nBlinkDuration = mf.readShort();
			m_pBI.m_nBlinkOnOffTime = mf.readInt();
			m_pBI.m_nBlinkOnOffDuration = mf.readShort();
			m_pBI.m_nFlags = (byte)mf.readByte();
		}
		// One type-specific block, chosen in the same order as Save.
		if (m_eObjectType == ObjType.PLAYER_OBJECT)
		{
			((HealthStateInfo)m_pCI).m_eHealthState = (byte)mf.readByte();
			((HealthStateInfo)m_pCI).m_eNextHealthState = (byte)mf.readByte();
			((HealthStateInfo)m_pCI).m_nHealthStateTime = mf.readInt();
			((HealthStateInfo)m_pCI).m_nHealthStateDuration = mf.readShort();
		}
		else if (m_eObjectType == ObjType.SHOOTER_OBJECT)
		{
			((ShooterInfo)m_pCI).m_nCurrentShot = mf.readShort();
			((ShooterInfo)m_pCI).m_nLastShotTime = mf.readInt();
		}
		else if (m_eObjectType == ObjType.RETRACTING_SPIKES_OBJECT)
		{
			((RetractingSpikesInfo)m_pCI).m_nToggleTime = mf.readInt();
		}
		else if (m_pMgr.IsSwitchObject(m_eObjectType))
		{
			((SwitchInfo)m_pCI).m_nToggleTime = mf.readInt();
			((SwitchInfo)m_pCI).m_nFlags = (byte)mf.readByte();
		}
		else if (m_eObjectType == ObjType.FAN_OBJECT)
		{
			((FanInfo)m_pCI).m_nLastFanLinesCreationTime = mf.readInt();
			((FanInfo)m_pCI).m_nFanLinesCreationDelayTime = mf.readShort();
		}
		else if (m_eObjectType == ObjType.WEDGE_OBJECT)
		{
			((WedgeInfo)m_pCI).m_nNextFrameSetIndex = (byte)mf.readByte();
		}
		else if ((m_nCollisionMask & 0x8000000) != 0)
		{
			((AARect)m_pCI).x = mf.readInt();
			((AARect)m_pCI).y = mf.readInt();
			((AARect)m_pCI).dx = mf.readInt();
			((AARect)m_pCI).dy = mf.readInt();
		}
		// Frames are recomputed without resetting the animation, so the loaded step and timing
		// survive.
		SetFrameSetAuto(checkResetAnimation: false);
	}

	public virtual void Save(BinaryWriter dos)
	{
		int nFlags = m_nFlags;
		// -9 clears bit 8, OFF_SCREEN_OF, so it is never saved.
		nFlags &= -9;
		dos.Write((ushort)nFlags);
		dos.Write(m_nId);
		dos.Write(m_nCollisionMask);
		if (m_pLI != null)
		{
			dos.Write(m_pLI.m_nBirthTime);
			dos.Write(m_pLI.m_nLifeTime);
			dos.Write(m_pLI.m_nFlags);
		}
		if (m_pM1I != null)
		{
			dos.Write(m_pM1I.m_nLastXMoveTime);
			dos.Write(m_pM1I.m_nLastYMoveTime);
			dos.Write((short)m_pM1I.m_sOldBRect.x);
			dos.Write((short)m_pM1I.m_sOldBRect.y);
			dos.Write(m_pM1I.m_easeDistTraveled);
			dos.Write(m_pM1I.m_easeTimeTraveled);
			dos.Write(m_pM1I.m_easeStartTime);
			dos.Write(m_pM1I.m_easeDuration);
			dos.Write(m_pM1I.m_easeDistance);
			dos.Write(m_pM1I.m_easeFunction);
		}
		if (m_pM2I != null)
		{
			// Turn count first, then loc and dir for each turn.
			dos.Write(m_pM2I.m_nNumTurns);
			for (int i = 0; i < m_pM2I.m_nNumTurns; i++)
			{
				dos.Write(m_pM2I.m_pTurns[i].loc);
				dos.Write(m_pM2I.m_pTurns[i].dir);
			}
			dos.Write(m_pM2I.m_nEnteredTunnelId);
			dos.Write(m_pM2I.m_nOnPlatformId);
			dos.Write(m_pM2I.m_nOnSyncTileId);
			dos.Write(m_pM2I.m_nInTunnelDuration);
			dos.Write(m_pM2I.m_nSpeedFactor);
			dos.Write(m_pM2I.m_nNextSpeedFactor);
			dos.Write(m_pM2I.m_nSpeedFactorTime);
			dos.Write(m_pM2I.m_nSpeedFactorDuration);
			dos.Write(m_pM2I.m_nFlags);
			dos.Write(m_pM2I.m_nTurnCM);
		}
		if (m_pM3I != null)
		{
			dos.Write(m_pM3I.m_nCollisionStopDuration);
			dos.Write(m_pM3I.m_nCollisionDirOrder);
		}
		if (m_pAI != null)
		{
			dos.Write(m_pAI.m_nCurrentFrame);
			dos.Write(m_pAI.m_nLastFrameTimeOrDist);
			dos.Write(m_pAI.m_nFlags);
		}
		if (m_pBI != null)
		{
			dos.Write(m_pBI.m_nBlinkTime);
			dos.Write(m_pBI.m_nBlinkDuration);
			dos.Write(m_pBI.m_nBlinkOnOffTime);
			dos.Write(m_pBI.m_nBlinkOnOffDuration);
			dos.Write(m_pBI.m_nFlags);
		}
		// Only one type-specific block is written; the first matching test wins.
		if (m_eObjectType == ObjType.PLAYER_OBJECT)
		{
			dos.Write(((HealthStateInfo)m_pCI).m_eHealthState);
			dos.Write(((HealthStateInfo)m_pCI).m_eNextHealthState);
			dos.Write(((HealthStateInfo)m_pCI).m_nHealthStateTime);
			dos.Write(((HealthStateInfo)m_pCI).m_nHealthStateDuration);
		}
		else if (m_eObjectType == ObjType.SHOOTER_OBJECT)
		{
			dos.Write(((ShooterInfo)m_pCI).m_nCurrentShot);
			dos.Write(((ShooterInfo)m_pCI).m_nLastShotTime);
		}
		else if (m_eObjectType == ObjType.RETRACTING_SPIKES_OBJECT)
		{
			dos.Write(((RetractingSpikesInfo)m_pCI).m_nToggleTime);
		}
		else if (m_pMgr.IsSwitchObject(m_eObjectType))
		{
			dos.Write(((SwitchInfo)m_pCI).m_nToggleTime);
			dos.Write(((SwitchInfo)m_pCI).m_nFlags);
		}
		else if (m_eObjectType == ObjType.FAN_OBJECT)
		{
			dos.Write(((FanInfo)m_pCI).m_nLastFanLinesCreationTime);
			dos.Write(((FanInfo)m_pCI).m_nFanLinesCreationDelayTime);
		}
		else if (m_eObjectType == ObjType.WEDGE_OBJECT)
		{
			dos.Write(((WedgeInfo)m_pCI).m_nNextFrameSetIndex);
		}
		else if ((m_nCollisionMask & 0x8000000) != 0)
		{
			dos.Write(((AARect)m_pCI).x);
			dos.Write(((AARect)m_pCI).y);
			dos.Write(((AARect)m_pCI).dx);
			dos.Write(((AARect)m_pCI).dy);
		}
	}
}
