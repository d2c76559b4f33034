using System;

// Base of PeldaVioTimer: a millisecond clock on real time that counts only while started.
public abstract class JTimer
{
	public bool m_bStarted;
	public int m_nTime;				// ms counted
	public long m_nLastClockTime;	// system clock (ms) at the last update

	public virtual void Start()
	{
		m_bStarted = true;
		m_nLastClockTime = DateTime.Now.Ticks / 10000;
	}

	public virtual void Reset()
	{
		m_bStarted = false;
		m_nTime = 0;
		m_nLastClockTime = 0;
	}

	public void Restart()
	{
		Reset();
		Start();
	}

	public bool Started()
	{
		return m_bStarted;
	}

	public abstract void UpdateTime();

	public abstract void UpdateTime(int maxDeltaTime);

	public abstract int Time(bool updateTime);

	// ms since the last update, at most maxDeltaTime when that is >= 0
	protected int GetDeltaTime(long currentTime, int maxDeltaTime)
	{
		int delta = (int)(currentTime - m_nLastClockTime);
		if (maxDeltaTime >= 0 && delta > maxDeltaTime)
			delta = maxDeltaTime;
		return delta;
	}

	public bool Elapsed(int startTime, int duration)
	{
		return m_nTime - startTime >= duration;
	}
}
