/*
 * Keeps a pausable elapsed time in milliseconds in JTimer's m_nTime, adding wall-clock deltas only
 * while unpaused, and can write that count to saved game data or read it back.
 */
using System.IO;

public class PeldaVioTimer : JTimer
{
	public bool m_bPaused;

	public PeldaVioTimer()
	{
		m_bPaused = true;
	}

	public override void Start()
	{
		m_bPaused = false;
		base.Start();
	}

	public override void Reset()
	{
		m_bPaused = true;
		base.Reset();
	}

	public void Pause()
	{
		Pause(false);
	}

	public void Pause(bool updateTime)
	{
		if (m_bStarted && !m_bPaused)
		{
			if (updateTime)
				UpdateTime();
			m_bPaused = true;
		}
	}

	public void Unpause()
	{
		Unpause(true);
	}

	public void Unpause(bool updateTime)
	{
		if (m_bStarted && m_bPaused)
		{
			if (updateTime)
				UpdateTime();
			m_bPaused = false;
		}
	}

	public bool IsFirstTimeStarted()
	{
		return (m_nTime == 0);
	}

	public override void UpdateTime()
	{
		UpdateTime(-1);
	}

	public override void UpdateTime(int maxDeltaTime)
	{
		// Ticks are 100 ns units, so dividing by 10000 gives milliseconds. The clock mark is
		// refreshed even while paused, so a paused interval is not added when the timer resumes.
		if (m_bStarted)
		{
			// Get current time.
			long currentTime = System.DateTime.Now.Ticks / 10000;

			// Ignore pause updates.
			if (!m_bPaused)
				m_nTime += GetDeltaTime(currentTime, maxDeltaTime);

			// Update system clock.
			m_nLastClockTime = currentTime;
		}
	}

	public int Time()
	{
		return Time(false);
	}

	public override int Time(bool updateTime)
	{
		if (updateTime)
			UpdateTime();
		return m_nTime;
	}

	public bool Paused()
	{
		return m_bPaused;
	}

	public bool Load()
	{
		MemFile loadFile = SaveFileMgr.GetInstance().CheckLoadSavedGameMemFile();
		if (loadFile == null)
			return false;
		loadFile.seek(35);
		Load(loadFile);
		return true;
	}

	public void Load(MemFile mf)
	{
		// Reads the single int that Save writes, so the two must stay in step with the save
		// layout.
		m_nTime = mf.readInt();
	}

	public void Save(BinaryWriter dos)
	{
		dos.Write(m_nTime);
	}
}
