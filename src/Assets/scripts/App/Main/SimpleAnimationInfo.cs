/// <summary>
/// Tracks a frame animation's current frame, interval and direction, with the direction kept as the
/// FORWARD_ANIM_SAF flag bit. Each setter resets the frame to 0. UpdateAnimData waits until the
/// interval has elapsed since the last frame time. It then lets Util.AdvanceCurrentFrame choose the
/// next frame, passing the direction in a one-element array so that call can change it, and writes
/// the direction back. Only a real frame change records the new time and sets NEW_ANIM_FRAME_SAF,
/// which this class never clears. JumpToEndOfAnimation picks the last frame when playing forward
/// and frame 0 otherwise.
/// </summary>
public class SimpleAnimationInfo {
	public const int FORWARD_ANIM_SAF = 1;
	public const int NEW_ANIM_FRAME_SAF = 2;
	
	public int m_nFirstFrameOffset;
	public int m_nCurrentFrame;
	public int m_nFrameInterval;
	public int m_nFrameCount;
	public int m_eAnimType;
	public int m_nLastFrameTime;
	public int m_nFlags;
	
	public SimpleAnimationInfo ()
	{
	}
	
	public SimpleAnimationInfo (SimpleAnimationInfo animInfo)
	{
		SetSimpleAnimationInfo (animInfo);
	}
		
	public void SetSimpleAnimationInfo (int firstFrameOffset, int frameInterval, int frameCount, int animType, int time, bool forwardAnimation)
	{
		m_nFirstFrameOffset = firstFrameOffset;
		m_nCurrentFrame = 0;
		m_nFrameInterval = frameInterval;
		m_nFrameCount = frameCount;
		m_eAnimType = animType;
		m_nLastFrameTime = time;
		m_nFlags = (forwardAnimation ? FORWARD_ANIM_SAF : 0);
	}
	
	public void SetSimpleAnimationInfo (SimpleAnimationInfo animInfo)
	{
		m_nFirstFrameOffset = animInfo.m_nFirstFrameOffset;
		m_nCurrentFrame = animInfo.m_nCurrentFrame;
		m_nFrameInterval = animInfo.m_nFrameInterval;
		m_nFrameCount = animInfo.m_nFrameCount;
		m_eAnimType = animInfo.m_eAnimType;
		m_nLastFrameTime = animInfo.m_nLastFrameTime;
		m_nFlags = animInfo.m_nFlags;
	}
	
	public void UpdateAnimData (PeldaVioTimer animTimer)
	{
		if (animTimer.Elapsed (m_nLastFrameTime, m_nFrameInterval)) {
			int oldFrame = m_nCurrentFrame;
			bool[] forwardAnim = new bool[] { (m_nFlags & FORWARD_ANIM_SAF) != 0 };

			m_nCurrentFrame = Util.AdvanceCurrentFrame (m_eAnimType, forwardAnim, m_nCurrentFrame, m_nFrameCount);

			if (forwardAnim [0]) {
				m_nFlags |= FORWARD_ANIM_SAF;
			} else {
				m_nFlags &= ~FORWARD_ANIM_SAF;
			}
				
			if (m_nCurrentFrame != oldFrame) {
				m_nLastFrameTime = animTimer.Time (false);
				m_nFlags |= NEW_ANIM_FRAME_SAF;
			}
		}
	}

	public void ResetAnimation (int time)
	{
		m_nCurrentFrame = 0;
		m_nLastFrameTime = time;
	}

	public void JumpToEndOfAnimation ()
	{
		if ((m_nFlags & FORWARD_ANIM_SAF) != 0) {
			m_nCurrentFrame = m_nFrameCount - 1;
		} else {
			m_nCurrentFrame = 0;
		}
	}
	
	public void CheckResetAnimation (bool forceAnimReset, int time)
	{
		if (forceAnimReset || Util.IsOneShotAnimation (m_eAnimType)) {
			ResetAnimation (time);
		}
	}
}
