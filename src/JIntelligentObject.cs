/*
 * Moves an object around under a three-state AI: cruising in a random axis direction at reduced
 * speed, chasing a target, or avoiding it. UpdateData(target) drives everything. It runs the base
 * update, re-measures the offset to the target's centre and, at most once per m_nAiDelayTime, runs
 * the handler for the current state. Each handler re-picks a direction when its speed-variation
 * period runs out and switches state on distance thresholds. Every direction change goes through
 * SetSpeedOrFirstTurn, which either sets the speed or queues a turn. Load and Save must handle the
 * same fields in the same order.
 */
using System;
using System.IO;

/**
 *  Intelligent objects are objects capable of tracking m1
 *
 *  Notes: Cruising Magnitude is 70% of original speed assignment
 *         (set in constructor).
 *         When m1 is within 232 x and y, this character will switch to
 *         Chasing (or Avoiding) mode, and back to cruising when m1 is
 *         more than 288 away on x or y.
 */

class JIntelligentObject: JObject
{
    public JIntelligentObject(ObjType objectType, int frameSetIndex, int xLoc, int yLoc, int xSpeed, int ySpeed, Turn turn, JObjectManager mgr,
                                                          int id, int groupId, int flags, int parm1, int parm2, int parm3, int parm4, int parm5)
        : base(objectType, frameSetIndex, xLoc, yLoc, xSpeed, ySpeed, turn, mgr,
               id, groupId, flags, parm1, parm2, parm3, parm4, parm5)
    {
        // Distances start at 10000, well past the 232 and 288 thresholds, so IsValidCADir and the
        // state checks treat the target as far away until UpdateData measures it.
        m_nSpeedVariationTime = mgr.m_pTimer.Time();
        m_nVertDistToTarget = m_nHorzDistToTarget = 10000;
        m_nLastAiTime = mgr.m_pTimer.Time();
        m_nChasingAvoidingSpeedMag = (short)Util.GetMagnitudeSum(xSpeed, ySpeed);
        // Integer arithmetic truncates: a magnitude of 10 gives a cruising magnitude of 10*70/100
        // = 7, and 3 gives 2.
        m_nCruisingSpeedMag = (short)(m_nChasingAvoidingSpeedMag * 70 / 100);
        m_eAiState = CRUISING_STATE;
        m_nAiDelayTime = (short)(15 + m_pMgr.m_pRandom.GetInt(6));
        m_nSpeedVariationDuration = 0;
        m_bAvoidTarget = false;
    }

    /// <summary>
    /// Decides whether a direction pair is acceptable for the current state. When avoiding, a pair
    /// is rejected only if both axes match Dfn.DIR of the target offset. When chasing, at least one
    /// axis with a non-zero offset must match. When cruising, any pair passes.
    /// </summary>
    override public bool IsValidCADir(int xDir, int yDir)
    {
        if(m_eAiState == AVOIDING_STATE)
            return (Dfn.DIR(m_nHorzDistToTarget) != xDir || Dfn.DIR(m_nVertDistToTarget) != yDir);
        else if(m_eAiState == CHASING_STATE)
            return ((m_nHorzDistToTarget != 0 && Dfn.DIR(m_nHorzDistToTarget) == xDir) ||
                    (m_nVertDistToTarget != 0 && Dfn.DIR(m_nVertDistToTarget) == yDir));
        else
            return true;
    }

    /// <summary>
    /// This function will attempt to set a cruising state where the object
    /// will travel slowly horizontally or vertically with some speed variation.
    /// </summary>
    public void SetCruisingSpeed()
    {
        // Picks one of four axis-aligned unit directions (up, down, left, right), always at the
        // cruising magnitude.
        int dir = m_pMgr.m_pRandom.GetInt(4);
        switch(dir)
        {
            case 0:
                SetSpeedOrFirstTurn(0, -1, m_nCruisingSpeedMag);
                break;
            case 1:
                SetSpeedOrFirstTurn(0, 1, m_nCruisingSpeedMag);
                break;
            case 2:
                SetSpeedOrFirstTurn(-1, 0, m_nCruisingSpeedMag);
                break;
            case 3:
                SetSpeedOrFirstTurn(1, 0, m_nCruisingSpeedMag);
                break;
        }
    }

    /// <summary>
    /// This function will attempt to set a cruising state where the object
    /// will chase m1, using chasing speed magnitudes and with some speed variation.
    /// </summary>
    public void SetChasingSpeed()
    {
        int xDir = (int)Dfn.DIR(m_pM1I.m_nXSpeed);
        int yDir = (int)Dfn.DIR(m_pM1I.m_nYSpeed);
        int xToTargetDir = (int)Dfn.DIR(m_nHorzDistToTarget);
        int yToTargetDir = (int)Dfn.DIR(m_nVertDistToTarget);
        int chasingXDir = 0;
        int chasingYDir = 0;

        // Chooses one axis to chase. It is vertical if there is no horizontal offset, or if both
        // offsets are non-zero and the coin flip comes up above 0. Otherwise it is horizontal, so
        // exactly one of chasingXDir and chasingYDir may be non-zero.
        if(m_nHorzDistToTarget == 0 ||
           (m_nVertDistToTarget != 0 && m_pMgr.m_pRandom.GetInt(2) > 0))
            chasingYDir = yToTargetDir;
        else
            chasingXDir = xToTargetDir;
        // If m_pM1I's current heading differs from the chosen chase direction on both axes, and it
        // heads away from the target on either axis, the speed is first set to the negation of
        // m_pM1I's speed before the new direction is applied.
        if(xDir != chasingXDir && yDir != chasingYDir)
        {
            if(xDir == -xToTargetDir || yDir == -yToTargetDir)
                SetSpeed(-m_pM1I.m_nXSpeed, -m_pM1I.m_nYSpeed);
        }
        SetSpeedOrFirstTurn(chasingXDir, chasingYDir, m_nChasingAvoidingSpeedMag);
    }

    /// <summary>
    /// This function will attempt to set a cruising state where the object
    /// will run away from m1 by trying to find a like direction as to
    /// where m1 is on x and y.  This speed will use Chasing magnitude speeds
    /// with some speed variation.
    /// </summary>
    public void SetAvoidingSpeed()
    {
        int i, j;
        int nextIdx = 0;
        int[][] dirTable = new int[][]{ new int[]{0, -1}, new int[]{0, +1},
                                        new int[]{-1, 0}, new int[]{+1, 0} };


        // This is a partial random shuffle of the four directions. Step i draws an index from the
        // untried entries i..3 and stops at the first one that does not point toward the target on
        // any axis with a non-zero offset. A rejected entry is swapped into slot i so it is not
        // drawn again. If every entry is rejected, the last one drawn is used.
        for(i = 0; i < 4; ++i)
        {
            nextIdx = i + m_pMgr.m_pRandom.GetInt(4 - i);
            // With a vertical offset of 0 the vertical test always passes, so only entries whose x
            // matches Dfn.DIR of the horizontal offset are rejected.
            if((m_nHorzDistToTarget == 0 ||
                Dfn.DIR(m_nHorzDistToTarget) != dirTable[nextIdx][0]) &&
                (m_nVertDistToTarget == 0 ||
                Dfn.DIR(m_nVertDistToTarget) != dirTable[nextIdx][1]))
            {
                //direction not towards target
                 break;
            }
            if(nextIdx > i)
            {
                for(j = 0; j < 2; ++j)
                {
                    int t = dirTable[i][j];
                    dirTable[i][j] = dirTable[nextIdx][j];
                    dirTable[nextIdx][j] = t;
                }
            }
        }
        SetSpeedOrFirstTurn(dirTable[nextIdx][0], dirTable[nextIdx][1],
                             m_nChasingAvoidingSpeedMag);
    }

    public void SetSpeedOrFirstTurn(int xDir, int yDir, int speedMag)
    {
        // When the requested direction differs from m_pM1I's current heading on both axes, the
        // change is queued as a turn rather than applied at once. Every caller passes one zero
        // component, so xDir + yDir is the non-zero step. Otherwise pending turns are cleared and
        // the speed is set to the direction scaled by speedMag.
        if((int)Dfn.DIR(m_pM1I.m_nXSpeed) != xDir &&
           (int)Dfn.DIR(m_pM1I.m_nYSpeed) != yDir)
            SetFirstTurn(xDir + yDir);
        else
        {
            ClearTurns();
            SetSpeed(xDir * speedMag, yDir * speedMag);
        }
    }

    /// <summary>
    /// Sets the AI delay, the initial direction and the speed-variation period for the new state.
    /// Cruising uses 15 plus GetInt(6) and 1000 plus GetInt(2001). Avoiding and chasing use 10 plus
    /// GetInt(6) and 500 plus GetInt(501), so they react more often. An unknown state only stores
    /// the value. m_nSpeedVariationTime is not reset here.
    /// </summary>
    public void SetState(int state)
    {
        m_eAiState = (byte)state;
        switch(m_eAiState)
        {
        case CRUISING_STATE:
            m_nAiDelayTime = (short)(15 + m_pMgr.m_pRandom.GetInt(6));
            SetCruisingSpeed();
            m_nSpeedVariationDuration =
                                        (short)(1000 + m_pMgr.m_pRandom.GetInt(2001));
            break;

        case AVOIDING_STATE:
            m_nAiDelayTime = (short)(10 + m_pMgr.m_pRandom.GetInt(6));
            SetAvoidingSpeed();           // Speeds/Turn behaviors
            m_nSpeedVariationDuration =
                                        (short)(500 + m_pMgr.m_pRandom.GetInt(501));
            break;
        case CHASING_STATE:
            m_nAiDelayTime = (short)(10 + m_pMgr.m_pRandom.GetInt(6));
            SetChasingSpeed();            // Speeds/Turn behaviors
            m_nSpeedVariationDuration =
                                        (short)(500 + m_pMgr.m_pRandom.GetInt(501));
            break;
         default:
            break;
        }
    }

    public void UpdateCruisingData()
    {
        if(m_pMgr.m_pTimer.Elapsed(m_nSpeedVariationTime,
                                                      m_nSpeedVariationDuration))
        {
            m_nSpeedVariationTime = m_pMgr.m_pTimer.Time();
            SetCruisingSpeed();
            m_nSpeedVariationDuration =
                                        (short)(1000 + m_pMgr.m_pRandom.GetInt(2001));
        }
        // Entering chase or avoid needs both offsets under 232, while leaving needs either offset
        // over 288. The gap keeps the state from flickering. An offset of (200, 250) stays
        // cruising, and (200, 100) switches state.
        if(Math.Abs(m_nHorzDistToTarget) < 232 &&
           Math.Abs(m_nVertDistToTarget) < 232)
        {
            //if object gets close to target then go into
            //Chasing (or Avoiding) state
            SetState(m_bAvoidTarget ? AVOIDING_STATE : CHASING_STATE);
        }
    }

    public void UpdateAvoidingData()
    {
        if(m_pMgr.m_pTimer.Elapsed(m_nSpeedVariationTime,
                                                  m_nSpeedVariationDuration))
        {
            m_nSpeedVariationTime = m_pMgr.m_pTimer.Time();
            SetAvoidingSpeed();
            m_nSpeedVariationDuration =
                                         (short)(500 + m_pMgr.m_pRandom.GetInt(501));
        }
        // Returns to cruising only when either offset exceeds 288. At (250, 100) avoiding
        // continues, even though cruising would not have entered it there.
        if(Math.Abs(m_nHorzDistToTarget) > 288 ||
           Math.Abs(m_nVertDistToTarget) > 288)
        {
            // Go back into cruising mode
            SetState(CRUISING_STATE);
        }
    }

    public void UpdateChasingData()
    {
        if(m_pMgr.m_pTimer.Elapsed(m_nSpeedVariationTime,
                                                      m_nSpeedVariationDuration))
        {
            m_nSpeedVariationTime = m_pMgr.m_pTimer.Time();
            SetChasingSpeed();
            m_nSpeedVariationDuration =
                                        (short)(500 + m_pMgr.m_pRandom.GetInt(501));
        }
        // Uses the same 288 exit threshold as avoiding. Chasing at (300, 0) goes back to cruising.
        if(Math.Abs(m_nHorzDistToTarget) > 288 ||
           Math.Abs(m_nVertDistToTarget) > 288)
        {
            // Go back into cruising mode
            SetState(CRUISING_STATE);
        }
    }

    public void UpdateData(JObject targetObject)
    {
        // The base update runs first, so the offsets and the AI decisions below use positions
        // after this tick's movement.
        UpdateData();
        // The offset is target centre minus own centre, cast to short. A positive horizontal value
        // means the target's centre lies at a larger x.
        m_nHorzDistToTarget = (short)(targetObject.m_sBRect.RectGetCX() -
                                               m_sBRect.RectGetCX());
        m_nVertDistToTarget = (short)(targetObject.m_sBRect.RectGetCY() -
                                               m_sBRect.RectGetCY());
        if(Moved())
            SetFrameSetAuto();
        // The per-state handlers run only once the AI delay has elapsed since the last AI step.
        // Between steps the object keeps its current speed and turns.
        if(m_pMgr.m_pTimer.Elapsed(m_nLastAiTime, m_nAiDelayTime))
        {
            m_nLastAiTime = m_pMgr.m_pTimer.Time();
            switch(m_eAiState)
            {
            case CRUISING_STATE:
                UpdateCruisingData();
                break;
            case AVOIDING_STATE:
                UpdateAvoidingData();
                break;
            case CHASING_STATE:
                UpdateChasingData();
                break;
            }
        }
    }

    /// <summary>
    /// Reads fields in exactly the order Save writes them: int, short, short, short, byte, int,
    /// short, short, short, byte. Adding or reordering a field needs the same change in both
    /// methods.
    /// </summary>
    override public void Load(MemFile mf)
    {
        base.Load(mf);
        m_nSpeedVariationTime = mf.readInt();
        m_nSpeedVariationDuration = mf.readShort();
        m_nHorzDistToTarget = mf.readShort();
        m_nVertDistToTarget = mf.readShort();
        m_eAiState = (byte)mf.readByte();
        m_nLastAiTime = mf.readInt();
        m_nAiDelayTime = mf.readShort();
        m_nChasingAvoidingSpeedMag = mf.readShort();
        m_nCruisingSpeedMag = mf.readShort();
        m_bAvoidTarget = (mf.readByte() != 0);
    }

    override public void Save(BinaryWriter dos)
    {
        base.Save(dos);
        dos.Write(m_nSpeedVariationTime);
        dos.Write(m_nSpeedVariationDuration);
        dos.Write(m_nHorzDistToTarget);
        dos.Write(m_nVertDistToTarget);
        // m_eAiState is a byte, so this writes one byte, matching readByte in Load.
        dos.Write(m_eAiState);
        dos.Write(m_nLastAiTime);
        dos.Write(m_nAiDelayTime);
        dos.Write(m_nChasingAvoidingSpeedMag);
        dos.Write(m_nCruisingSpeedMag);
        // The flag is written as one byte, 1 or 0, and Load treats any non-zero byte as true.
        dos.Write(m_bAvoidTarget ? (byte)1 : (byte)0);
    }

    // Statics
    public const int CRUISING_STATE = 0;
    /// <summary>
    /// Values stored in m_eAiState and switched on by SetState, IsValidCADir and UpdateData.
    /// </summary>
    public const int AVOIDING_STATE = 1;
    public const int CHASING_STATE  = 2;

    //Private members
    private  int            m_nLastAiTime;
    /// <summary>
    /// Start time of the current speed-variation period. The direction is re-picked when
    /// m_nSpeedVariationDuration has elapsed since this time.
    /// </summary>
    private  int            m_nSpeedVariationTime;
    private  short          m_nSpeedVariationDuration;
    /// <summary>
    /// Minimum time between AI steps, measured from m_nLastAiTime.
    /// </summary>
    private  short          m_nAiDelayTime;
    private  short          m_nHorzDistToTarget;
    private  short          m_nVertDistToTarget;
    private  short          m_nCruisingSpeedMag;
    private  short          m_nChasingAvoidingSpeedMag;
    /// <summary>
    /// When set, coming close to the target leads to the avoiding state instead of chasing.
    /// </summary>
    private  bool            m_bAvoidTarget;
    private  byte           m_eAiState;
}
