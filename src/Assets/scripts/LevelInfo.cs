/*
 * A plain data record for one level: unlock date, text arrays, grid size, background, coins,
 * per-slot scores, playable rectangle and map characters.
 */
using UnityEngine;

public class LevelInfo
{
	public int m_unlockOnDay;
	public int m_unlockOnMonth;
	public int m_unlockOnYear;
	public string [] m_names;
	public string [] m_instructions;
	public string [] m_clues;
	public int m_nNumCols;
	public int m_nNumRows;
	public int m_backgroundType;
	public int m_nWorldBgImageId;
	public int m_nCoins;

	/// <summary>
	/// These are allocated with three entries each, so indices 0..2 are valid without null checks.
	/// </summary>
	public int [] m_PowerUpValues = new int[3];
	public int [] m_bestTimes = new int[3];
	public int [] m_minMoves = new int[3];
	public int [] m_hiScores = new int[3];

	public AARect m_sPlayableBRect;

	public char [] m_map;
	public uint m_crc;

	//--------------------------------------------------
    public LevelInfo()
	{
		m_nWorldBgImageId = -1; // invalid
		m_sPlayableBRect = new AARect();
	}
} // class LevelInfo
