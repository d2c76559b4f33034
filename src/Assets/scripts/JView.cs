/*
 * Moves a world-coordinate view window over a larger world and places the Unity main camera to
 * match it, plus an Adler-32 checksum helper. SetBRects must run first: it stores the screen-space
 * game and UI rects, derives the viewable world rect that clamps every window move, and records
 * the camera's base position. After that, CheckMoveWindowBRectWCAndUpdateData is the per-update
 * step: it applies any queued manual delta or the SimpleMotionInfo glide, optionally snaps the
 * window to the player, adds camera shake and repositions the camera. Both SetWindowMotion
 * overloads, StopWindowMotion and ResetWindowMotion only change the shared target rect, deltas and
 * the two follow flags that this step reads.
 */
using UnityEngine;

public class JView
{
    /// <summary>
    /// Rect names ending in WC hold world coordinates and those ending in SC hold screen
    /// coordinates; the target rect is where a glide is heading and the old rect is the window
    /// before the current update.
    /// </summary>
    public AARect m_sWorldBRectWC;
    public AARect m_sWindowBRectWC;
    public AARect m_sTargetWindowBRectWC;
    public AARect m_sGameWindowBRectSC;
    public AARect m_sUIWindowBRectSC;
    public AARect m_sViewableWorldBRectWC;
    public AARect m_sPlayableWorldBRectWC;
    public AARect m_sOldWindowBRectWC;
    /// <summary>
    /// Motion state for gliding the window rect toward m_sTargetWindowBRectWC.
    /// </summary>
    public SimpleMotionInfo m_sWBRectWCSMI;
    /// <summary>
    /// When true, every update re-places the window on the player instead of letting motion carry
    /// it.
    /// </summary>
    public bool m_bKeepPlayerInPlayerWindow;
    /// <summary>
    /// True while a glide aims at the player rather than at a viewable-world edge; when that glide
    /// finishes, the window locks back onto the player.
    /// </summary>
    public bool m_bWindowMovingTowardsPlayer;
    public PeldaVioTimer m_pTimer;
    /// <summary>
    /// Manual offsets queued by SetWindowMotion(int, int); they override the glide for one update
    /// and are then cleared.
    /// </summary>
    public int m_windowBRectXDelta;
    public int m_windowBRectYDelta;
    public float m_cameraShakeStartIntensity;
    public float m_cameraShakePeriod;
    public int m_cameraShakeStartTime;
    public int m_cameraShakeDuration;
    public bool m_cameraHorzShake;
    public Vector3 m_originalCameraPosition;
    public Vector3 m_cameraShakeDelta;

    public JView(PeldaVioTimer timer)
    {
        m_sWorldBRectWC = new AARect();
        m_sWindowBRectWC = new AARect();
        m_sTargetWindowBRectWC = new AARect();
        m_sGameWindowBRectSC = new AARect();
        m_sUIWindowBRectSC = new AARect();
        m_sViewableWorldBRectWC = new AARect();
        m_sPlayableWorldBRectWC = new AARect();
        m_sOldWindowBRectWC = new AARect();
        this.m_pTimer = timer;

        m_sWBRectWCSMI = new SimpleMotionInfo();
        m_bKeepPlayerInPlayerWindow = true;
        m_bWindowMovingTowardsPlayer = true;

        m_windowBRectXDelta = 0;
        m_windowBRectYDelta = 0;

        m_originalCameraPosition = default(Vector3);
        m_cameraShakeDelta = default(Vector3);
    }

    /// <summary>
    /// Works out the x offset that converts a world x into a UI screen x. It copies the UI rect,
    /// aligns the copy inside the window rect and subtracts the copy's x. For example, a UI x of 0
    /// and an aligned copy at 500 give -500.
    /// </summary>
    public int GetUIWCToSCX()
    {
        AARect UIWindowBRectWC = new AARect(this.m_sUIWindowBRectSC);
        UIWindowBRectWC.RectAlignRect1InRect2(this.m_sWindowBRectWC, 1, 1);
        return (m_sUIWindowBRectSC.x - UIWindowBRectWC.x);
    }

    public int GetUIWCToSCY()
    {
        AARect UIWindowBRectWC = new AARect(this.m_sUIWindowBRectSC);
        UIWindowBRectWC.RectAlignRect1InRect2(this.m_sWindowBRectWC, 1, 1);
        return (m_sUIWindowBRectSC.y - UIWindowBRectWC.y);
    }

    public void SetWindowBRectWCLocation(AARect playerBRect, AARect windowBRect)
    {
        // Places the window against the player rect, then clamps it inside the viewable world so
        // the view never shows beyond it.
        windowBRect.RectAlignRect1InRect2(playerBRect, 1, 1);
        windowBRect.RectEnsureRect1IsInRect2(m_sViewableWorldBRectWC);
    }

    /// <summary>
    /// loc and dim arrive and leave through the array. When the window sits at 0, the player band
    /// grows back to 0: loc 116 and dim 1048 become loc 0 and dim 1164. When the window end meets
    /// worldDim, dim grows to reach it. With worldDim 1280, 1164 becomes 1280.
    /// </summary>
    public void CheckExtendPlayerWindowBRectWC(int windowLoc, int windowDim, int worldDim, int[] playerWindowLocAndDim)
    {
        if (windowLoc == 0)
        {
            playerWindowLocAndDim[1] += playerWindowLocAndDim[0];
            playerWindowLocAndDim[0] = 0;
        }
        if ((windowLoc + windowDim) == worldDim)
        {
            playerWindowLocAndDim[1] += (worldDim - (playerWindowLocAndDim[0] + playerWindowLocAndDim[1]));
        }
    }

    public void CheckExtendPlayerWindowBRectWC(AARect windowBRect, AARect playerWindowBRect)
    {
        // One array carries x and dx, then y and dy, through the scalar overload. The viewable
        // world size is the extent.
        var playerWindowLocAndDim = new int[] { playerWindowBRect.x, playerWindowBRect.dx };
        CheckExtendPlayerWindowBRectWC(windowBRect.x, windowBRect.dx, m_sViewableWorldBRectWC.dx, playerWindowLocAndDim);
        playerWindowBRect.x = playerWindowLocAndDim[0];
        playerWindowBRect.dx = playerWindowLocAndDim[1];

        playerWindowLocAndDim[0] = playerWindowBRect.y;
        playerWindowLocAndDim[1] = playerWindowBRect.dy;
        CheckExtendPlayerWindowBRectWC(windowBRect.y, windowBRect.dy, m_sViewableWorldBRectWC.dy, playerWindowLocAndDim);
        playerWindowBRect.y = playerWindowLocAndDim[0];
        playerWindowBRect.dy = playerWindowLocAndDim[1];
    }

    public void GetPlayerWindowBRectWC(AARect playerBRect, AARect windowBRect, AARect playerWindowBRect)
    {
        // The player window is the view shrunk by RectInset(116, 116). It is widened again on any
        // side where the view touches the viewable-world edge, so the band can reach the world
        // border.
        playerWindowBRect.RectSet(windowBRect);
        playerWindowBRect.RectInset(116, 116);
        CheckExtendPlayerWindowBRectWC(windowBRect, playerWindowBRect);
    }

    public bool CheckMoveWindowBRectWCAndUpdateData(AARect playerBRect)
    {
        // The saved copy is used only for the return value, which reports whether x or y changed.
        this.m_sOldWindowBRectWC.RectSet(this.m_sWindowBRectWC);
        // A player-bound glide that is not yet locked keeps re-aiming. Motion restarts at speed
        // 232 only when the player-based target has moved.
        if (m_bWindowMovingTowardsPlayer && !m_bKeepPlayerInPlayerWindow)
        {
            var oldTarget = new AARect(m_sTargetWindowBRectWC);
            SetWindowBRectWCLocation(playerBRect, m_sTargetWindowBRectWC);

            if (!oldTarget.RectsAreEqual(m_sTargetWindowBRectWC))
            {
                SetWindowMotion(0, 0, playerBRect,
                            232,
                            m_bKeepPlayerInPlayerWindow);
            }
        }

        // Queued manual deltas take priority over the glide. They are applied once, clamped to the
        // viewable world and zeroed.
        if ((m_windowBRectXDelta != 0) || (m_windowBRectYDelta != 0))
        {
            m_sWindowBRectWC.RectMove(m_windowBRectXDelta, m_windowBRectYDelta);
            m_sWindowBRectWC.RectEnsureRect1IsInRect2(m_sViewableWorldBRectWC);
            m_windowBRectXDelta = m_windowBRectYDelta = 0;
        }
        else
        {
            m_sWBRectWCSMI.Move(m_pTimer.Time(), m_sWindowBRectWC);
        }

        // Locking runs after movement, so the window lands on the player even if a glide or delta
        // moved it.
        if (m_bKeepPlayerInPlayerWindow)
        {
            SetWindowBRectWCLocation(playerBRect, m_sWindowBRectWC);
        }

        // When UpdateMotionData returns true, speeds are zeroed. A glide toward the player then
        // turns into a lock.
        if (m_sWBRectWCSMI.UpdateMotionData(m_pTimer, m_sWindowBRectWC))
        {
            m_sWBRectWCSMI.m_nXSpeed = 0;
            m_sWBRectWCSMI.m_nYSpeed = 0;

            if (m_bWindowMovingTowardsPlayer)
            {
                m_bKeepPlayerInPlayerWindow = true;
            }
        }

        // Shake is updated before the camera is placed, so this update's offset is included.
        UpdateCameraShakeData();
        SetGameCameraPosition();
        return ((m_sWindowBRectWC.x != m_sOldWindowBRectWC.x) ||
            (m_sWindowBRectWC.y != m_sOldWindowBRectWC.y));
    }

    /// <summary>
    /// Deltas add up across calls until the next update consumes them. Both flags are cleared so
    /// the window neither snaps back to the player nor resumes a glide.
    /// </summary>
    public void SetWindowMotion(int xDelta, int yDelta)
    {
        m_windowBRectXDelta += xDelta;
        m_windowBRectYDelta += yDelta;

        m_sWBRectWCSMI.m_nXSpeed = 0;
        m_sWBRectWCSMI.m_nYSpeed = 0;
        m_bWindowMovingTowardsPlayer = false;
        m_bKeepPlayerInPlayerWindow = false;
    }

    /// <summary>
    /// With both directions 0, the target is the player position and an 18 pause is set. Otherwise
    /// the target starts at the current window and is aligned to the viewable world. A direction of
    /// -1 maps to mode 0, 1 maps to 2, and 0 maps to 5. Speed components come from the target
    /// offset and speedMag.
    /// </summary>
    public void SetWindowMotion(int xDir, int yDir, AARect playerBRect, int speedMag, bool keepPlayerInPlayerWindow)
    {
        var xyVelocities = new int[2];

        int pauseDeltaT = 0;
        if ((xDir == 0) && (yDir == 0))
        {
            SetWindowBRectWCLocation(playerBRect, m_sTargetWindowBRectWC);
            m_bWindowMovingTowardsPlayer = true;
            pauseDeltaT = 18;
        }
        else
        {
            m_sTargetWindowBRectWC.RectSetLocation(m_sWindowBRectWC.x, m_sWindowBRectWC.y);
            m_sTargetWindowBRectWC.RectAlignRect1InRect2(m_sViewableWorldBRectWC,
                                    (xDir == 0 ? 5 : (1 + xDir)),
                                    (yDir == 0 ? 5 : (1 + yDir)));
            m_bWindowMovingTowardsPlayer = false;
        }

        Util.GetNewMagnitudeComponents(
            m_sTargetWindowBRectWC.x - m_sWindowBRectWC.x,
            m_sTargetWindowBRectWC.y - m_sWindowBRectWC.y,
            speedMag, xyVelocities);

        m_sWBRectWCSMI.SetSimpleMotionInfo(
            0,
            xyVelocities[0],
            xyVelocities[1],
            m_sWBRectWCSMI.m_nLastXMoveTime,
            m_sWBRectWCSMI.m_nLastYMoveTime,
            m_sWindowBRectWC.x,
            m_sWindowBRectWC.y,
            m_sTargetWindowBRectWC.x,
            m_sTargetWindowBRectWC.y,
            m_sWBRectWCSMI.m_nFlags,
            pauseDeltaT,
            1000);

        // With no motion pending, the motion is reset from now. When the motion is pending and a
        // pause is set, the last X move time is copied from the Y time.
        if (!m_sWBRectWCSMI.InMotionOrPending())
        {
            m_sWBRectWCSMI.ResetMotion(m_pTimer.Time(), m_sWindowBRectWC);
        }
        else if (pauseDeltaT != 0)
        {
            m_sWBRectWCSMI.m_nLastXMoveTime = m_sWBRectWCSMI.m_nLastYMoveTime;
        }

        // The window also locks when it is heading to the player and no speed is needed, meaning
        // it is already at the target.
        m_bKeepPlayerInPlayerWindow = keepPlayerInPlayerWindow ||
            (m_bWindowMovingTowardsPlayer && ((m_sWBRectWCSMI.m_nXSpeed == 0) &&
                                              (m_sWBRectWCSMI.m_nYSpeed == 0)));
    }

    public void StopWindowMotion()
    {
        // Zeroes the motion and sets both move times to now. The target becomes the current
        // window, so nothing resumes.
        m_sWBRectWCSMI.SetSimpleMotionInfo(0, 0, 0, m_pTimer.Time(),
            m_pTimer.Time(), 0, 0, 0, 0, 0, 0, 0);
        m_sTargetWindowBRectWC.RectSet(m_sWindowBRectWC);
        m_windowBRectXDelta = 0;
        m_windowBRectYDelta = 0;
        m_bWindowMovingTowardsPlayer = false;
        m_bKeepPlayerInPlayerWindow = false;
    }

    /// <summary>
    /// Only the settings and start time are recorded here. UpdateCameraShakeData turns them into an
    /// offset on each update.
    /// </summary>
    public void TriggerCameraShake(int duration = 100, float startIntensity = 5, float period = 10, bool horzShake = false)
    {
        this.m_cameraShakeDuration = duration;
        this.m_cameraShakeStartIntensity = startIntensity;
        this.m_cameraShakePeriod = period;
        this.m_cameraHorzShake = horzShake;
        this.m_cameraShakeStartTime = m_pTimer.Time();
        m_cameraShakeDelta.Set(0f, 0f, 0f);
    }

    public void UpdateCameraShakeData()
    {
        Util.UpdateShakeData(
            m_pTimer,
            m_cameraShakeStartTime,
            ref m_cameraShakeDuration,
            m_cameraShakeStartIntensity,
            m_cameraShakePeriod,
            m_cameraHorzShake,
            ref m_cameraShakeDelta);
    }

    public void SetGameCameraPosition()
    {
        // The camera moves by the window's offset from the game screen rect, starting from the
        // stored base position. x follows the window and y moves opposite to it. With base 0,
        // screen x 0 and window x 200, the camera x is 200. A window y of 200 gives camera y -200.
        Camera.main.transform.position = new Vector3(m_originalCameraPosition.x -
                                            (m_sGameWindowBRectSC.x - m_sWindowBRectWC.x) + m_cameraShakeDelta.x,
                                                     m_originalCameraPosition.y +
                                            (m_sGameWindowBRectSC.y - m_sWindowBRectWC.y) + m_cameraShakeDelta.y,
                                                     Camera.main.transform.position.z);
    }

    public void ResetWindowMotion(AARect playerBRect)
    {
        // StopWindowMotion clears the keep flag, so the flag must be set after it.
        SetWindowBRectWCLocation(playerBRect, m_sWindowBRectWC);
        StopWindowMotion();
        m_bKeepPlayerInPlayerWindow = true;
        SetGameCameraPosition();
    }

    public void SetBRects(int worldWidth, int worldHeight, AARect gameWindowBRectSC, AARect uiWindowBRectSC, AARect playableBRectWC, AARect playerBRectWC)
    {
        m_sGameWindowBRectSC.RectSet(gameWindowBRectSC);
        m_sUIWindowBRectSC.RectSet(uiWindowBRectSC);

        m_sWorldBRectWC.RectSetDimensions(worldWidth, worldHeight);

        m_sWindowBRectWC.RectSetDimensions(m_sGameWindowBRectSC.dx, m_sGameWindowBRectSC.dy);
        m_sTargetWindowBRectWC.RectSetDimensions(m_sGameWindowBRectSC.dx, m_sGameWindowBRectSC.dy);

        // Each viewable size is the larger of the playable and window sizes, capped at the world
        // size. For example, playable 800 with window 1024 gives 1024, or 900 if the world is only
        // 900 wide.
        m_sViewableWorldBRectWC.dx = System.Math.Max(playableBRectWC.dx, m_sWindowBRectWC.dx);
        if (m_sViewableWorldBRectWC.dx > m_sWorldBRectWC.dx)
        {
            m_sViewableWorldBRectWC.dx = m_sWorldBRectWC.dx;
        }
        m_sViewableWorldBRectWC.dy = System.Math.Max(playableBRectWC.dy, m_sWindowBRectWC.dy);
        if (m_sViewableWorldBRectWC.dy > m_sWorldBRectWC.dy)
        {
            m_sViewableWorldBRectWC.dy = m_sWorldBRectWC.dy;
        }

        m_sViewableWorldBRectWC.RectAlignRect1InRect2(playableBRectWC, 1, 1);
        m_sViewableWorldBRectWC.RectEnsureRect1IsInRect2(m_sWorldBRectWC);

        m_sPlayableWorldBRectWC.RectSet(playableBRectWC);

        // The camera's current position becomes the base that SetGameCameraPosition offsets, so
        // this must run while the camera is at its base.
        m_originalCameraPosition = Camera.main.transform.position;

        // A zero-duration shake sets the shake start time and clears the shake offset.
        TriggerCameraShake(0, 5f, 10f, false);

        if (playerBRectWC != null)
        {
            ResetWindowMotion(playerBRectWC);
        }
    }
}
namespace ComponentAce.Compression.Libs.zlib
{
	internal sealed class Adler32
    {
        // largest prime smaller than 65536
        private const int BASE = 65521;
        // NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1
        private const int NMAX = 5552;

        public Adler32()
        { 
        }

        /// <summary>
        /// Standard Adler-32. s1 sums the bytes and s2 sums the running s1, both kept modulo 65521.
        /// Bytes are taken in chunks of at most NMAX, with 16 per unrolled step, before each
        /// reduction. A null buffer returns 1, the starting value. For example, adler 1 with the
        /// single byte 97 gives s1 98 and s2 98, so the result is 98&lt;&lt;16|98.
        /// </summary>
        internal long adler32(long adler, byte[] buf,int index, int len) 
        {
            if (buf == null) 
            {
                return 1L;
            }

            long s1=adler&0xffff;
            long s2=(adler>>16)&0xffff;
            int k;

            while(len > 0) 
            {
                k=len<NMAX?len:NMAX;
                len-=k;
                while(k>=16)
                {
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;
                    s1 += (buf[index++]&0xff); s2+=s1;

                    k-=16;
                }
                if(k!=0)
                {
                    do 
                    {
                        s1+=(buf[index++]&0xff);
                        s2+=s1;
                    }
                    while(--k!=0);
                }
                s1%=BASE;
                s2%=BASE;
            }                        
            return((s2<<16)|s1);
        }
    }
}
