using UnityEngine;

/// <summary>
/// A path entry pairing a packed location with a direction, each narrowed to 16 bits.
/// </summary>
public class Turn
{
    public short loc;           // top four bits are flags, remainder is row or col of span
    public short dir;
    
    /// <summary>
    /// The casts keep only the low 16 bits, so arguments must fit a short. A value such as 40000
    /// wraps to -25536, and any value with bit 15 set comes out negative.
    /// </summary>
    public Turn(int location, int direction)
    {
        loc = (short)location;
        dir = (short)direction;
    }
}

public class LifetimeInfo
{
    public int m_nBirthTime;
    public short m_nLifeTime;
    /// <summary>
    /// A byte holds at most eight flag bits.
    /// </summary>
    public byte m_nFlags;         /* see FL_KILL_AT_LIMIT and
									 FL_ALLOCATED_FROM_POOL flags */
};

public class Motion1Info
{
    public AARect m_sOldBRect;          // used for last frame collision list update check
    public int m_nLastXMoveTime;
    /// <summary>
    /// At 200 Hz one tick is 5 ms, so 200 ticks make one second.
    /// </summary>
    public int m_nLastYMoveTime;     // in 200Hz systemtics
    /// <summary>
    /// 0xffff does not fit a short as a literal. Stored here it reads back as -1, so test for -1
    /// rather than 65535.
    /// </summary>
    public short m_nXSpeed;             // 0xffff for automatic speed, else 24.8 fixed S. pixels/sec
    public short m_nYSpeed;             // "
    public int m_easeDistTraveled;      // distance traveled in ease of movement
    public int m_easeTimeTraveled;      // time traveled in ease of movement
    public int m_easeStartTime;         // time start of ease of movement
    public int m_easeDuration;          // duration for movement
    public int m_easeDistance;          // distance for movement
    public int m_easeFunction;
}

public class Motion2Info
{
    public Turn[] m_pTurns;             // list of turns
    /// <summary>
    /// This count is held apart from m_pTurns.Length, and nothing here keeps the two in step.
    /// </summary>
    public short m_nNumTurns;           // the number of turns in the list
    public short m_nSpeedFactor;        // g_nSpeedFactor is a percentage
    public short m_nNextSpeedFactor;
    public short m_nSpeedFactorDuration;// the duration of g_nSpeedFactor (useful for ramps)
    public int m_nSpeedFactorTime;
    public byte m_nEnteredTunnelId;		// the id of this tunnel if entered
    public byte m_nOnPlatformId;		// the platform object id that we are on
    public byte m_nOnSyncTileId;		// the platform sync tile id that we are on
    public ushort m_nFlags;
    public short m_nInTunnelDuration;   // time since entered tunnel (used to force fired projectiles out for first 80ms)
    public int m_nBackupCM;
    public int m_nNoBackupCM;
    public int m_nTurnCM;
}

public class Motion3Info
{
    public short m_nCollisionStopDuration;      // duration for collision stop
    public short m_nCollisionDirOrder;          // direction order for the end of the collision stop duration
}

public class AnimationInfo
{
    public short m_nFirstFrameOffset;	// offset of 1st frame of animation into this object's image data
    public short m_nCurrentFrame;		// the byte offset into the ht data of the current frame
    public short m_nFrameInterval;		// time between frames in ms
    public short m_nAdjustedFrameInterval;	// adjusted for motion speed for jumpers on sloping platforms
    public short m_nFrameCount;			// number of frames in the animation
    public short m_imageFrameCount;             // <m_nFrameCount , if frame map is defined
    public byte m_eAnimType;			// forward, ping-pong
    public byte m_nFlags;
    public int m_nLastFrameTimeOrDist;	// time in systix of last frame; X dist travelled for cantaloups
                                        // time since entered dark lair
    public int[] m_frameMap;                    // frame map;
    /// <summary>
    /// At 1/256 degree per unit, 90 degrees is stored as 23040 and a full turn as 92160.
    /// </summary>
    public int m_rotation;                      // for entities that are implemented using AnimationInfo, record current rotation in 1/256 deg
                                                //  so that start frame can be calculated from rotation (and visa-versa)
};

public class HealthStateInfo
{
    public int m_nHealthStateTime;
    public byte m_eHealthState;
    public byte m_eNextHealthState;
    public short m_nHealthStateDuration;
}

public class BlinkInfo
{
    public int m_nBlinkTime;            // in systix; also used for tiles with sparkle lifetime hinting
    public int m_nBlinkOnOffTime;       // in systix
    /// <summary>
    /// The times above are in systix while these durations are in ms, so convert before comparing
    /// them. As shorts, durations top out at 32767 ms, about 32.8 s.
    /// </summary>
    public short m_nBlinkDuration;      // in ms
    public short m_nBlinkOnOffDuration; // in ms
    public short m_nLifeTimeBlinkDuration;      // in ms; -1 if not defined
    public short m_nLifeTimeBlinkOnOffDuration; // in ms; -1 if not defined
    public byte m_nFlags;
}

public class ShooterInfo
{
    public short m_nFirstShotDelay;     // time to wait before first generated shot
    public short m_nLongShotInterval;   // time between single shots or "bursts"
    public short m_nShortShotInterval;  // time between rapid fire shots
    public short m_nNumRapidFireShots;  // number of shots in a rapid fire burst
    public short m_nCurrentShot;                // number of the current shot
    public byte m_eProjectileType;
    public int m_nLastShotTime;         // For rapidfire: time last animation shot sequence was started;
                                            //  for non-rapid fire: time last shot was fired
}

public class RetractingSpikesInfo
{
    public int m_nToggleTime;
    public short m_nInitialDelay;       // delay before first toggle
    public short m_nRaisedInterval;     // delay between 
    public short m_nLoweredInterval;    // delay between toggles
}

public class SwitchInfo
{
    public int m_nToggleTime;
    public byte m_eType;
    public byte m_eLinkObject;
    public short m_nToggleDuration;
    public byte m_nFlags;
}

public class FanInfo
{
    public AARect m_sPathRect;
    public int m_nLastFanLinesCreationTime;
    public short m_nFanLinesCreationDelayTime;
}

public class WedgeInfo
{
    public byte m_nNextFrameSetIndex;
}
