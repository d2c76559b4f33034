/*
 * Drives a rectangle from a start to an end location, either at fixed x and y speeds or along an
 * ease curve over a set duration. Flags form a small state machine. ResetMotion marks the motion
 * pending and places the rect at the start. UpdateMotionData switches to in-motion once the delay
 * has passed, snaps each finished axis to its end, and clears the flags when both are done. Move
 * advances the rect on each tick in between, and ReverseMotion turns the motion around mid-flight.
 */
using UnityEngine;

public class SimpleMotionInfo {
	public const int MOTION_PENDING_SMF = 1;
	public const int IN_MOTION_SMF = 2;
	public const int JUMP_TO_END_OF_MOTION_SMF = 4;
	public const int MOVE_IN_SMF = 8;

	public int m_nXSpeed;
	public int m_nYSpeed;
	public int m_nLastXMoveTime;
	public int m_nLastYMoveTime;
	public int m_nStartXLoc;
	public int m_nStartYLoc;
	public int m_nEndXLoc;
	public int m_nEndYLoc;
	public int m_nFlags;
	public int m_nDelay;
	public int m_easeFunction;
	public int m_duration;

	public SimpleMotionInfo ()
	{
	}

	public SimpleMotionInfo (SimpleMotionInfo motionInfo)
	{
		SetSimpleMotionInfo (motionInfo);
	}

	public void SetSimpleMotionInfo (SimpleMotionInfo motionInfo)
	{
		m_nXSpeed = motionInfo.m_nXSpeed;
		m_nYSpeed = motionInfo.m_nYSpeed;
		m_nLastXMoveTime = motionInfo.m_nLastXMoveTime;
		m_nLastYMoveTime = motionInfo.m_nLastYMoveTime;
		m_nStartXLoc = motionInfo.m_nStartXLoc;
		m_nStartYLoc = motionInfo.m_nStartYLoc;
		m_nEndXLoc = motionInfo.m_nEndXLoc;
		m_nEndYLoc = motionInfo.m_nEndYLoc;
		m_nFlags = motionInfo.m_nFlags;
		m_nDelay = motionInfo.m_nDelay;
		m_easeFunction = motionInfo.m_easeFunction;
		m_duration = motionInfo.m_duration;
	}

	public void SetSimpleMotionInfo (int delay, int xSpeed, int ySpeed, int lastXMoveTime, int lastYMoveTime, int flags, int easeFunction, int duration)
	{
		m_nXSpeed = xSpeed;
		m_nYSpeed = ySpeed;
		m_nLastXMoveTime = lastXMoveTime;
		m_nLastYMoveTime = lastYMoveTime;
		m_nFlags = flags;
		m_nDelay = delay;
		m_easeFunction = easeFunction;
		m_duration = duration;
	}

	public void SetSimpleMotionStartAndEndLocations (int startXLoc, int startYLoc, int endXLoc, int endYLoc)
	{
		m_nStartXLoc = startXLoc;
		m_nStartYLoc = startYLoc;
		m_nEndXLoc = endXLoc;
		m_nEndYLoc = endYLoc;
	}

	/// <summary>
	/// The aligned rect becomes the off-screen position. It starts from the group rect, or the
	/// item's own rect, and is aligned against outAlignRect on each axis by the sign of that axis's
	/// speed. Moving in and moving out use mirrored choices, and a zero speed uses 5.
	/// </summary>
	public void SetSimpleMotionStartAndEndLocations (AARect outAlignRect, AARect inGroupRect, AARect inRect)
	{
		AARect alignRect = (inGroupRect != null ? new AARect (inGroupRect) : new AARect (inRect));

		if ((m_nFlags & MOVE_IN_SMF) != 0) {
			alignRect.RectAlignRect1InRect2 (outAlignRect,
			                                 (m_nXSpeed < 0 ? 4 : (m_nXSpeed > 0 ? 3 : 5)),
			                                 (m_nYSpeed < 0 ? 4 : (m_nYSpeed > 0 ? 3 : 5)));
		} else {
			alignRect.RectAlignRect1InRect2 (outAlignRect,
			                                 (m_nXSpeed < 0 ? 3 : (m_nXSpeed > 0 ? 4 : 5)),
			                                 (m_nYSpeed < 0 ? 3 : (m_nYSpeed > 0 ? 4 : 5)));
		}

		// Shifting by the item's offset within its group keeps that offset at the off-position, so
		// grouped items move together.
		if (inGroupRect != null) {
			alignRect.RectMove (inRect.x - inGroupRect.x, inRect.y - inGroupRect.y);
		}

		// Moving in runs from the off-position to the item's rect; moving out runs the other way.
		if ((m_nFlags & MOVE_IN_SMF) != 0) {
			SetSimpleMotionStartAndEndLocations (alignRect.x, alignRect.y, inRect.x, inRect.y);
		} else {
			SetSimpleMotionStartAndEndLocations (inRect.x, inRect.y, alignRect.x, alignRect.y);
		}
	}

	public void SetSimpleMotionInfo (int delay, int xSpeed, int ySpeed, int time, bool moveIn, int easeFunction, int duration, AARect outAlignRect, AARect inGroupRect, AARect inRect)
	{
		SetSimpleMotionInfo (delay, xSpeed, ySpeed, time, time, moveIn ? MOVE_IN_SMF : 0, easeFunction, duration);
		SetSimpleMotionStartAndEndLocations (outAlignRect, inGroupRect, inRect);
	}

	public void SetSimpleMotionInfo (int delay, int xSpeed, int ySpeed, int lastXMoveTime, int lastYMoveTime, int startXLoc, int startYLoc, int endXLoc, int endYLoc, int flags, int easeFunction, int duration)
	{
		SetSimpleMotionInfo (delay, xSpeed, ySpeed, lastXMoveTime, lastYMoveTime, flags, easeFunction, duration);
		SetSimpleMotionStartAndEndLocations (startXLoc, startYLoc, endXLoc, endYLoc);
	}

	public bool InMotionOrPending ()
	{
		return ((m_nFlags & MOTION_PENDING_SMF) != 0 || (m_nFlags & IN_MOTION_SMF) != 0);
	}

	public void JumpToEndOfMotion ()
	{
		if (InMotionOrPending ()) {
			m_nFlags |= JUMP_TO_END_OF_MOTION_SMF;
		}
	}

	/// <summary>
	/// Any nonzero speed makes the motion pending again from time and puts the rect back at its
	/// start. With both speeds 0 nothing would move, so pending is cleared.
	/// </summary>
	public void ResetMotion (int time, AARect rect)
	{
		m_nFlags &= ~IN_MOTION_SMF;
		m_nLastXMoveTime = m_nLastYMoveTime = time;

		if (m_nXSpeed != 0 || m_nYSpeed != 0) {
			m_nFlags |= MOTION_PENDING_SMF;
			rect.x = m_nStartXLoc;
			rect.y = m_nStartYLoc;
		} else {
			m_nFlags &= ~MOTION_PENDING_SMF;
		}
	}

	public void ReverseMotion (int time, int delay, int maxDelay)
	{
		m_nXSpeed *= -1;
		m_nYSpeed *= -1;

		int temp = m_nStartXLoc;
		m_nStartXLoc = m_nEndXLoc;
		m_nEndXLoc = temp;
		temp = m_nStartYLoc;
		m_nStartYLoc = m_nEndYLoc;
		m_nEndYLoc = temp;

		if ((m_nFlags & MOVE_IN_SMF) != 0) {
			m_nFlags &= ~MOVE_IN_SMF;
		} else {
			m_nFlags |= MOVE_IN_SMF;
		}

		// A negative delay keeps the current one, and a positive maxDelay mirrors it: maxDelay 300
		// with delay 100 gives 200.
		if (delay >= 0) {
			m_nDelay = delay;
		}

		if (maxDelay > 0) {
			m_nDelay = maxDelay - m_nDelay;
		}

		if (m_easeFunction != Dfn.NO_EASE_FUNCTION) {
			// Mirrors the elapsed time so the eased motion resumes from the same spot. If it
			// started at 1000 with duration 400 and is reversed at 1100, the new start is 2200 −
			// 1000 − 400 = 800, so 300 of 400 ms already count as done.
			m_nLastXMoveTime = 2 * time - m_nLastXMoveTime - m_duration;

			if (m_nLastXMoveTime < 0) {
				m_nLastXMoveTime = 0;
			}
		}

		// Other ease functions are swapped in pairs, odd values down by one and even values up by
		// one, so 3 becomes 2 and 4 becomes 5.
		if (m_easeFunction != Dfn.NO_EASE_FUNCTION && m_easeFunction != Dfn.LINEAR_FUNCTION) {
			if (m_easeFunction % 2 == 1) {
				m_easeFunction--;
			} else {
				m_easeFunction++;
			}
		}
	}

	public void GetDistDeltas (int time, int[] xAndYDelta)
	{
		int[] xDist = new int[2];
		int[] yDist = new int[2];

		Util.GetDistAndTimeDeltas (m_nXSpeed, time, m_nLastXMoveTime, 500, xDist);
		Util.GetDistAndTimeDeltas (m_nYSpeed, time, m_nLastYMoveTime, 500, yDist);

		// The last-move times advance by the time part that GetDistAndTimeDeltas reports, not to
		// time itself.
		m_nLastXMoveTime += xDist [1];
		m_nLastYMoveTime += yDist [1];
		xAndYDelta [0] = xDist [0];
		xAndYDelta [1] = yDist [0];
	}

	public bool Move (int time, AARect rect)
	{
		bool movedGraphics = false;

		if ((m_nFlags & IN_MOTION_SMF) != 0) {
			if (m_easeFunction == Dfn.NO_EASE_FUNCTION) {
				int[] xAndYDelta = new int[2];

				GetDistDeltas (time, xAndYDelta);
				rect.RectMove (xAndYDelta [0], xAndYDelta [1]);
				movedGraphics = (xAndYDelta [0] != 0 || xAndYDelta [1] != 0);
			} else {
				// Eased motion sets the position outright from the time since m_nLastXMoveTime,
				// which serves both axes. That time is clamped to the duration so it never runs
				// past the curve.
				double t = (time - m_nLastXMoveTime) / 1000d;
				double tf = m_duration / 1000d;
				double xs = m_nStartXLoc, ys = m_nStartYLoc;
				double xd = m_nEndXLoc - m_nStartXLoc, yd = m_nEndYLoc - m_nStartYLoc;

				if (t > tf)
					t = tf;

				rect.x = (int)Util.Ease (m_easeFunction, t, xs, xd, tf);
				rect.y = (int)Util.Ease (m_easeFunction, t, ys, yd, tf);

				m_nLastYMoveTime = time;
				movedGraphics = true;
			}
		}

		return movedGraphics;
	}

	public bool XMotionComplete (PeldaVioTimer animTimer, AARect rect)
	{
		// Without easing, an axis is done once Util.ThresholdCrossed sees its position pass the
		// end location for the speed's sign. With easing, both axes finish once the duration has
		// elapsed since m_nLastXMoveTime.
		return (m_easeFunction == Dfn.NO_EASE_FUNCTION && Util.ThresholdCrossed (rect.x, m_nXSpeed, m_nEndXLoc)) || (m_easeFunction != Dfn.NO_EASE_FUNCTION && !(animTimer.Time () - m_nLastXMoveTime < m_duration));
	}

	public bool YMotionComplete (PeldaVioTimer animTimer, AARect rect)
	{
		return (m_easeFunction == Dfn.NO_EASE_FUNCTION && Util.ThresholdCrossed (rect.y, m_nYSpeed, m_nEndYLoc)) || (m_easeFunction != Dfn.NO_EASE_FUNCTION && !(animTimer.Time () - m_nLastXMoveTime < m_duration));
	}

	public bool UpdateMotionData (PeldaVioTimer animTimer, AARect rect)
	{
		bool animationComplete = false;

		// Jumping to the end also completes a motion still waiting on its delay.
		if ((m_nFlags & IN_MOTION_SMF) != 0 || ((m_nFlags & MOTION_PENDING_SMF) != 0 && (m_nFlags & JUMP_TO_END_OF_MOTION_SMF) != 0)) {
			bool xMotionComplete = false;
			bool yMotionComplete = false;

			if (m_nXSpeed != 0) {
				if ((m_nFlags & JUMP_TO_END_OF_MOTION_SMF) != 0 || XMotionComplete (animTimer, rect)) {
					xMotionComplete = true;
					rect.x = m_nEndXLoc;
				}
			}

			if (m_nYSpeed != 0) {
				if ((m_nFlags & JUMP_TO_END_OF_MOTION_SMF) != 0 || YMotionComplete (animTimer, rect)) {
					yMotionComplete = true;
					rect.y = m_nEndYLoc;
				}
			}

			// An axis with zero speed counts as done, so a motion along one axis completes on that
			// axis alone.
			if (m_nXSpeed == 0 || xMotionComplete) {
				if (m_nYSpeed == 0 || yMotionComplete) {
					m_nFlags &= ~(MOTION_PENDING_SMF | IN_MOTION_SMF | JUMP_TO_END_OF_MOTION_SMF);
					animationComplete = true;
				}
			}
		} else if ((m_nFlags & MOTION_PENDING_SMF) != 0) {
			// Adding the delay, instead of taking the current time, starts the motion when the
			// delay ran out, even if this check runs later.
			if (animTimer.Started () && animTimer.Elapsed (m_nLastXMoveTime, m_nDelay)) {
				m_nLastXMoveTime += m_nDelay;
				m_nLastYMoveTime = m_nLastXMoveTime;
				m_nFlags &= ~MOTION_PENDING_SMF;
				m_nFlags |= IN_MOTION_SMF;
			}
		} else {
			// With neither flag set there is nothing to move, so the motion reports complete.
			animationComplete = true;
		}

		return animationComplete;
	}
}
