/*
 * A plain data holder for a group: its levels, name and letter arrays, unlock threshold and
 * difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupInfo
{
	public int nLevels;
	public int difficulty;
	public const int GDIFF_EASY = 0;
	public const int GDIFF_MEDIUM = 1;
	public const int GDIFF_HARD = 2;
	
	public int nUnlockAt;
	public string [] m_names;
	public string [] m_groupLetters;
	public List<LevelInfo>m_levels = new List<LevelInfo>();
	
	public GroupInfo()
	{
		// The difficulty takes one of the GDIFF constants.
		difficulty = GDIFF_EASY;
		nUnlockAt = 0;
	}
} // class GroupInfo
