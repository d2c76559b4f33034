/// <summary>
/// Maps each object type to an image id and frame count, and optionally to the accessory object
/// types that must be loaded with it. A caller creates an instance, calls the type-based
/// SetLoadObjectImageInfo, then reads m_nImageId, m_nNumFrames and the first m_nNumAccessoryObjects
/// entries of m_pAccessoryObjects. TierInfo.SetTierInfo does this with accessories turned off and
/// passes m_nImageId to PeldaVioImageManager.GetSize to size a tier. An instance can be reused,
/// because most cases reset every field through the two-argument overload before filling them.
/// </summary>
public class LoadObjectImageInfo
{
	/// <summary>
	/// Capacity of m_pAccessoryObjects. The longest list built below has six entries
	/// (SHOOTER_OBJECT), so appends stay within this capacity as long as each list starts from a
	/// reset count.
	/// </summary>
	public const int MAX_NUM_ACCESSORY_OBJECTS = 10;

	// Master image info.
	public int m_nImageId;
	/// <summary>
	/// Frame count for m_nImageId. It is set together with the id and is 0 for unlisted types.
	/// </summary>
	public int m_nNumFrames;

	// Accessory object info.
	public int m_nNumAccessoryObjects;
	/// <summary>
	/// Only indices below m_nNumAccessoryObjects are meaningful. Resetting the count does not clear
	/// the array, so older entries past the count stay in place.
	/// </summary>
	public ObjType[] m_pAccessoryObjects;

	/// <summary>
	/// Allocates the accessory buffer once, so repeated Set calls reuse it without reallocating.
	/// </summary>
	public LoadObjectImageInfo()
	{
		m_pAccessoryObjects = new ObjType[MAX_NUM_ACCESSORY_OBJECTS];
	}

	/// <summary>
	/// Sets the master image and frame count, and empties the accessory list by zeroing the count.
	/// Every case that appends accessories calls this first, so its appends start at index 0.
	/// </summary>
	public void SetLoadObjectImageInfo(int imageId, int numFrames)
	{
		m_nImageId = imageId;
		m_nNumFrames = numFrames;
		m_nNumAccessoryObjects = 0;
	}

	/// <summary>
	/// With setAccessoryObjects false, only the master image fields are set. For example,
	/// BOMB_OBJECT with true gives image 13, 15 frames, and the accessories EXPLODING_OBJECT and
	/// EXPLODING_BOMB_OBJECT with a count of 2.
	/// </summary>
	public void SetLoadObjectImageInfo(ObjType type, bool setAccessoryObjects)
	{
		// Here we should only put accessory objects that will appear 
		// with their master object in Play state.  
		switch(type) 
		{
			case ObjType.PLAYER_OBJECT:
				SetLoadObjectImageInfo(5, 48);
				if (setAccessoryObjects)
				{
					// Each post-increment writes at the current count and then advances it. After
					// these three lines the count is 3, and entries 0 to 2 hold the ghost, arrow
					// and shadow types.
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.PLAYER_GHOST_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.ARROW_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SHADOW_OBJECT;
				}
				break;
			case ObjType.PLAYER_GHOST_OBJECT:
				SetLoadObjectImageInfo(70, 6);
				break;
			case ObjType.ARROW_OBJECT:
				SetLoadObjectImageInfo(64, 3);
				break;
			case ObjType.MONSTER_1_OBJECT:
				SetLoadObjectImageInfo(6, 21);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.MONSTER_1_GHOST_OBJECT;
				}
				break;
			case ObjType.MONSTER_2_OBJECT:
				SetLoadObjectImageInfo(7, 21);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.MONSTER_2_GHOST_OBJECT;
				}
				break;
			// Ghost cases break without calling the two-argument overload. Image id, frame count
			// and accessory count therefore keep whatever an earlier call left, and on a fresh
			// instance they stay 0.
			case ObjType.MONSTER_1_GHOST_OBJECT:
				break;
			case ObjType.MONSTER_2_GHOST_OBJECT:
				break;
			case ObjType.SINGLE_SPRING_OBJECT:
				SetLoadObjectImageInfo(8, 15);
				break;
			case ObjType.STOPPER_OBJECT:
				SetLoadObjectImageInfo(9, 1);
				break;
			case ObjType.SPIKE_OBJECT:
				SetLoadObjectImageInfo(10, 3);
				break;
			case ObjType.MOVABLE_BLOCK_OBJECT:
				SetLoadObjectImageInfo(11, 3);
				break;
			case ObjType.BALL_OBJECT:
				SetLoadObjectImageInfo(12, 9);
				break;
			case ObjType.BOMB_OBJECT:
				SetLoadObjectImageInfo(13, 15);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.EXPLODING_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.EXPLODING_BOMB_OBJECT;
				}
				break;
			case ObjType.EXPLODING_OBJECT:
				SetLoadObjectImageInfo(61, 18);
				break;
			case ObjType.EXPLODING_BOMB_OBJECT:
				SetLoadObjectImageInfo(63, 6);
				break;
			case ObjType.STICKY_PLATFORM_OBJECT:
				SetLoadObjectImageInfo(53, 1);
				break;
			case ObjType.MOVING_STICKY_PLATFORM_OBJECT:
				SetLoadObjectImageInfo(15, 1);
				break;
			case ObjType.SHOOTER_OBJECT:
				SetLoadObjectImageInfo(37, 12);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.HORZ_BULLET_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.VERT_BULLET_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.HORZ_ROCKET_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.VERT_ROCKET_OBJECT;
					// Six appends, the most of any case, which is still below
					// MAX_NUM_ACCESSORY_OBJECTS. EXPLODING_OBJECT also appears in BOMB_OBJECT's
					// list.
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.EXPLODING_ROCKET_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.EXPLODING_OBJECT;
				}
				break;
			case ObjType.HORZ_BULLET_OBJECT:
				SetLoadObjectImageInfo(16, 1);
				break;
			case ObjType.VERT_BULLET_OBJECT:
				SetLoadObjectImageInfo(17, 2);
				break;
			case ObjType.HORZ_ROCKET_OBJECT:
				SetLoadObjectImageInfo(18, 1);
				if (setAccessoryObjects)
				{
					// Rockets list EXPLODING_ROCKET_OBJECT themselves, so the explosion type is
					// listed whether a rocket is requested directly or through SHOOTER_OBJECT.
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.EXPLODING_ROCKET_OBJECT;
				}
				break;
			case ObjType.VERT_ROCKET_OBJECT:
				SetLoadObjectImageInfo(19, 2);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.EXPLODING_ROCKET_OBJECT;
				}
				break;
			case ObjType.EXPLODING_ROCKET_OBJECT:
				SetLoadObjectImageInfo(62, 6);
				break;
			// All seven switch colours share SWITCH_COUNTER_OBJECT as their accessory and 8 frames
			// each. They differ only in image id, 5401 to 5407.
			case ObjType.SWITCH_BLACK_OBJECT:
				SetLoadObjectImageInfo(5401, 8);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SWITCH_COUNTER_OBJECT;
				}
				break;
			case ObjType.SWITCH_BLUE_OBJECT:
				SetLoadObjectImageInfo(5402, 8);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SWITCH_COUNTER_OBJECT;
				}
				break;
			case ObjType.SWITCH_GRAY_OBJECT:
				SetLoadObjectImageInfo(5403, 8);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SWITCH_COUNTER_OBJECT;
				}
				break;
			case ObjType.SWITCH_GREEN_OBJECT:
				SetLoadObjectImageInfo(5404, 8);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SWITCH_COUNTER_OBJECT;
				}
				break;
			case ObjType.SWITCH_PURPLE_OBJECT:
				SetLoadObjectImageInfo(5405, 8);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SWITCH_COUNTER_OBJECT;
				}
				break;
			case ObjType.SWITCH_RED_OBJECT:
				SetLoadObjectImageInfo(5406, 8);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SWITCH_COUNTER_OBJECT;
				}
				break;
			case ObjType.SWITCH_YELLOW_OBJECT:
				SetLoadObjectImageInfo(5407, 8);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.SWITCH_COUNTER_OBJECT;
				}
				break;
			case ObjType.SWITCH_COUNTER_OBJECT:
				SetLoadObjectImageInfo(68, 9);
				break;
			// Doors and gates use one consecutive id block per kind, with a fixed frame count per
			// kind: one-way doors 6, two-way doors 4 and gates 4.
			case ObjType.ONE_WAY_DOOR_YELLOW_OBJECT:
				SetLoadObjectImageInfo(3401, 6);
				break;
			case ObjType.ONE_WAY_DOOR_BLUE_OBJECT:
				SetLoadObjectImageInfo(3402, 6);
				break;
			case ObjType.ONE_WAY_DOOR_RED_OBJECT:
				SetLoadObjectImageInfo(3403, 6);
				break;
			case ObjType.ONE_WAY_DOOR_GREEN_OBJECT:
				SetLoadObjectImageInfo(3404, 6);
				break;
			case ObjType.TWO_WAY_DOOR_YELLOW_OBJECT:
				SetLoadObjectImageInfo(3501, 4);
				break;
			case ObjType.TWO_WAY_DOOR_BLUE_OBJECT:
				SetLoadObjectImageInfo(3502, 4);
				break;
			case ObjType.TWO_WAY_DOOR_RED_OBJECT:
				SetLoadObjectImageInfo(3503, 4);
				break;
			case ObjType.TWO_WAY_DOOR_GREEN_OBJECT:
				SetLoadObjectImageInfo(3504, 4);
				break;
			case ObjType.GATE_GRAY_OBJECT:
				SetLoadObjectImageInfo(3201, 4);
				break;
			case ObjType.GATE_BLACK_OBJECT:
				SetLoadObjectImageInfo(3202, 4);
				break;
			case ObjType.ALIGNER_OBJECT:
				SetLoadObjectImageInfo(52, 12);
				break;
			case ObjType.WEDGE_OBJECT:
				SetLoadObjectImageInfo(36, 2);
				break;
			case ObjType.ABOVE_GROUND_TUNNEL_OBJECT:
				SetLoadObjectImageInfo(39, 3);
				break;
			case ObjType.BELOW_GROUND_TUNNEL_OBJECT:
				SetLoadObjectImageInfo(55, 1);
				break;
			case ObjType.FAN_OBJECT:
				SetLoadObjectImageInfo(38, 9);
				break;
			case ObjType.S_POINTS_POWER_UP_OBJECT:
				SetLoadObjectImageInfo(58, 4);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.S_POINTS_GHOST_OBJECT;
				}
				break;
			// Like the monster ghosts, this case sets no fields.
			case ObjType.S_POINTS_GHOST_OBJECT:
				break;
			case ObjType.M_POINTS_POWER_UP_OBJECT:
				SetLoadObjectImageInfo(59, 4);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.M_POINTS_GHOST_OBJECT;
				}
				break;
			case ObjType.M_POINTS_GHOST_OBJECT:
				break;
			case ObjType.L_POINTS_POWER_UP_OBJECT:
				SetLoadObjectImageInfo(60, 4);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.L_POINTS_GHOST_OBJECT;
				}
				break;
			case ObjType.L_POINTS_GHOST_OBJECT:
				break;
			case ObjType.ROCK_1_OBJECT:
				SetLoadObjectImageInfo(22, 1);
				break;
			case ObjType.ROCK_2_OBJECT:
				SetLoadObjectImageInfo(23, 1);
				break;
			case ObjType.ROCK_3_OBJECT:
				SetLoadObjectImageInfo(24, 1);
				break;
			case ObjType.BUSH_1_OBJECT:
				SetLoadObjectImageInfo(25, 1);
				break;
			case ObjType.BUSH_2_OBJECT:
				SetLoadObjectImageInfo(26, 1);
				break;
			case ObjType.BUSH_3_OBJECT:
				SetLoadObjectImageInfo(27, 1);
				break;
			case ObjType.CACTUS_1_OBJECT:
				SetLoadObjectImageInfo(28, 1);
				break;
			case ObjType.CACTUS_2_OBJECT:
				SetLoadObjectImageInfo(29, 1);
				break;
			case ObjType.CACTUS_3_OBJECT:
				SetLoadObjectImageInfo(30, 1);
				break;
			case ObjType.TUNNEL_FLOOR_OBJECT:
				SetLoadObjectImageInfo(56, 3);
				break;
			case ObjType.SHOOTER_FLOOR_OBJECT:
				SetLoadObjectImageInfo(57, 3);
				break;
			// The two large liquid types have 144 frames, the highest frame count in this switch.
			case ObjType.LARGE_WATER_OBJECT:
				SetLoadObjectImageInfo(4001, 144);
				break;
			case ObjType.LARGE_LAVA_OBJECT:
				SetLoadObjectImageInfo(4002, 144);
				break;
			case ObjType.LARGE_HOLE_OBJECT:
				SetLoadObjectImageInfo(41, 18);
				break;
			case ObjType.BRIDGE_OBJECT:
				SetLoadObjectImageInfo(42, 6);
				break;
			case ObjType.FLOWERS_1_OBJECT:
				SetLoadObjectImageInfo(43, 1);
				break;
			case ObjType.FLOWERS_2_OBJECT:
				SetLoadObjectImageInfo(44, 1);
				break;
			case ObjType.FLOWERS_3_OBJECT:
				SetLoadObjectImageInfo(45, 1);
				break;
			case ObjType.PEBBLES_1_OBJECT:
				SetLoadObjectImageInfo(46, 1);
				break;
			case ObjType.PEBBLES_2_OBJECT:
				SetLoadObjectImageInfo(47, 1);
				break;
			case ObjType.WEEDS_1_OBJECT:
				SetLoadObjectImageInfo(48, 1);
				break;
			case ObjType.WEEDS_2_OBJECT:
				SetLoadObjectImageInfo(49, 1);
				break;
			case ObjType.DIRT_ARROW_OBJECT:
				SetLoadObjectImageInfo(50, 3);
				break;
			case ObjType.BULL_SKULL_OBJECT:
				SetLoadObjectImageInfo(51, 1);
				break;
			// Wall and hedge ids do not follow type order: WALL_1 uses 2002 and WALL_3 uses 2000.
			// Edit these entries by type name, not by pattern.
			case ObjType.WALL_1_OBJECT:
				SetLoadObjectImageInfo(2002, 18);
				break;
			case ObjType.WALL_2_OBJECT:
				SetLoadObjectImageInfo(2001, 18);
				break;
			case ObjType.WALL_3_OBJECT:
				SetLoadObjectImageInfo(2000, 18);
				break;
			case ObjType.HEDGE_1_OBJECT:
				SetLoadObjectImageInfo(2102, 18);
				break;
			case ObjType.HEDGE_2_OBJECT:
				SetLoadObjectImageInfo(2101, 18);
				break;
			case ObjType.HEDGE_3_OBJECT:
				SetLoadObjectImageInfo(2103, 18);
				break;
			case ObjType.RETRACTING_SPIKES_OBJECT:
				SetLoadObjectImageInfo(33, 6);
				break;
			// Both goal types list the same two accessories. GOAL_GHOST_OBJECT sets nothing, while
			// GOAL_INDICATOR_OBJECT sets image 74 with 24 frames.
			case ObjType.STAGNANT_GOAL_OBJECT:
				SetLoadObjectImageInfo(3100, 4);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.GOAL_GHOST_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.GOAL_INDICATOR_OBJECT;
				}
				break;
			case ObjType.MOVING_GOAL_OBJECT:
				SetLoadObjectImageInfo(14, 4);
				if (setAccessoryObjects)
				{
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.GOAL_GHOST_OBJECT;
					m_pAccessoryObjects[m_nNumAccessoryObjects++] = ObjType.GOAL_INDICATOR_OBJECT;
				}
				break;
			case ObjType.GOAL_GHOST_OBJECT:
				break;
			case ObjType.GOAL_INDICATOR_OBJECT:
				SetLoadObjectImageInfo(74, 24);
				break;
			case ObjType.SHADOW_OBJECT:
				SetLoadObjectImageInfo(127, 1);
				break;
			// Unlisted types get image id -1, 0 frames and no accessories. TierInfo passes this id
			// straight to PeldaVioImageManager.GetSize.
			default:
				SetLoadObjectImageInfo(-1, 0);
				break;
		}
	}
}
