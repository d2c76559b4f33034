/*
 * Keeps a game's per-level statistics and its running totals, and reports achievements and
 * leaderboard scores through Unity's Social API and the Google Play Games plugin. Per-level stats
 * sit in one list per group, indexed [group-1][level-1], and the last group holds the bonus levels
 * whenever the level reader has them. The constructor sizes those lists from the level reader and
 * then resets everything. Load merges a local or cloud stats file into the current values, Save
 * writes the cloud layout, and UpdateBonusLevelStats matches bonus stats by CRC against a newer
 * bonus level set. Gameplay calls such as IncrementNumTimesBeaten, AddToTotalScore and ReplaceStat
 * cap their values and check achievement progress in the same step.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;

public class PeldaVioData
{
	/// <summary>
	/// Leaderboard identifiers, passed unchanged to Social.ReportScore by the Report* methods
	/// below.
	/// </summary>
	public const string TOTAL_SCORES_LEADERBOARD_ID = "<TOTAL_SCORES_LEADERBOARD_ID>";
	public const string STARS_EARNED_LEADERBOARD_ID = "<STARS_EARNED_LEADERBOARD_ID>";
	public const string BEST_TIME_SUMS_LEADERBOARD_ID = "<BEST_TIME_SUMS_LEADERBOARD_ID>";
	public const string MIN_MOVES_SUMS_LEADERBOARD_ID = "<MIN_MOVES_SUMS_LEADERBOARD_ID>";
	public const string HI_SCORE_SUMS_LEADERBOARD_ID = "<HI_SCORE_SUMS_LEADERBOARD_ID>";

	/// <summary>
	/// Achievement identifiers, passed to CheckReportProgress together with the threshold each one
	/// needs.
	/// </summary>
	public const string GOOD_STUDENT_ACHIEVEMENT_ID = "<GOOD_STUDENT_ACHIEVEMENT_ID>";
	public const string CONQUEROR_10_ACHIEVEMENT_ID = "<CONQUEROR_10_ACHIEVEMENT_ID>";
	public const string CONQUEROR_20_ACHIEVEMENT_ID = "<CONQUEROR_20_ACHIEVEMENT_ID>";
	public const string CONQUEROR_30_ACHIEVEMENT_ID = "<CONQUEROR_30_ACHIEVEMENT_ID>";
	public const string CONQUEROR_40_ACHIEVEMENT_ID = "<CONQUEROR_40_ACHIEVEMENT_ID>";
	public const string CONQUEROR_50_ACHIEVEMENT_ID = "<CONQUEROR_50_ACHIEVEMENT_ID>";
	public const string CONQUEROR_60_ACHIEVEMENT_ID = "<CONQUEROR_60_ACHIEVEMENT_ID>";
	public const string MASTER_ACHIEVEMENT_ID = "<MASTER_ACHIEVEMENT_ID>";
	public const string HIGH_ROLLER_2_ACHIEVEMENT_ID = "<HIGH_ROLLER_2_ACHIEVEMENT_ID>";
	public const string HIGH_ROLLER_5_ACHIEVEMENT_ID = "<HIGH_ROLLER_5_ACHIEVEMENT_ID>";
	public const string HIGH_ROLLER_10_ACHIEVEMENT_ID = "<HIGH_ROLLER_10_ACHIEVEMENT_ID>";
	public const string HIGH_ROLLER_20_ACHIEVEMENT_ID = "<HIGH_ROLLER_20_ACHIEVEMENT_ID>";
	public const string HIGH_ROLLER_30_ACHIEVEMENT_ID = "<HIGH_ROLLER_30_ACHIEVEMENT_ID>";
	public const string FRUIT_EATER_10_ACHIEVEMENT_ID = "<FRUIT_EATER_10_ACHIEVEMENT_ID>";
	public const string FRUIT_EATER_25_ACHIEVEMENT_ID = "<FRUIT_EATER_25_ACHIEVEMENT_ID>";
	public const string FRUIT_EATER_50_ACHIEVEMENT_ID = "<FRUIT_EATER_50_ACHIEVEMENT_ID>";
	public const string FRUIT_EATER_100_ACHIEVEMENT_ID = "<FRUIT_EATER_100_ACHIEVEMENT_ID>";
	public const string FRUIT_EATER_250_ACHIEVEMENT_ID = "<FRUIT_EATER_250_ACHIEVEMENT_ID>";
	public const string FRUIT_EATER_500_ACHIEVEMENT_ID = "<FRUIT_EATER_500_ACHIEVEMENT_ID>";
	public const string STAR_CHASER_10_ACHIEVEMENT_ID = "<STAR_CHASER_10_ACHIEVEMENT_ID>";
	public const string STAR_CHASER_25_ACHIEVEMENT_ID = "<STAR_CHASER_25_ACHIEVEMENT_ID>";
	public const string STAR_CHASER_50_ACHIEVEMENT_ID = "<STAR_CHASER_50_ACHIEVEMENT_ID>";
	public const string STAR_CHASER_100_ACHIEVEMENT_ID = "<STAR_CHASER_100_ACHIEVEMENT_ID>";
	public const string STAR_CHASER_250_ACHIEVEMENT_ID = "<STAR_CHASER_250_ACHIEVEMENT_ID>";
	public const string STAR_CHASER_500_ACHIEVEMENT_ID = "<STAR_CHASER_500_ACHIEVEMENT_ID>";
	public const string NINER_1_ACHIEVEMENT_ID = "<NINER_1_ACHIEVEMENT_ID>";
	public const string NINER_2_ACHIEVEMENT_ID = "<NINER_2_ACHIEVEMENT_ID>";
	public const string NINER_3_ACHIEVEMENT_ID = "<NINER_3_ACHIEVEMENT_ID>";
	public const string NINER_4_ACHIEVEMENT_ID = "<NINER_4_ACHIEVEMENT_ID>";
	public const string NINER_5_ACHIEVEMENT_ID = "<NINER_5_ACHIEVEMENT_ID>";
	public const string NINER_6_ACHIEVEMENT_ID = "<NINER_6_ACHIEVEMENT_ID>";
	public const string NINER_7_ACHIEVEMENT_ID = "<NINER_7_ACHIEVEMENT_ID>";
	public const string NINER_8_ACHIEVEMENT_ID = "<NINER_8_ACHIEVEMENT_ID>";
	public const string NINER_9_ACHIEVEMENT_ID = "<NINER_9_ACHIEVEMENT_ID>";
	public const string PERFECTIONIST_ACHIEVEMENT_ID = "<PERFECTIONIST_ACHIEVEMENT_ID>";
	public const string SCORE_KEEPER_100000_ACHIEVEMENT_ID = "<SCORE_KEEPER_100000_ACHIEVEMENT_ID>";
	public const string SCORE_KEEPER_250000_ACHIEVEMENT_ID = "<SCORE_KEEPER_250000_ACHIEVEMENT_ID>";
	public const string SCORE_KEEPER_500000_ACHIEVEMENT_ID = "<SCORE_KEEPER_500000_ACHIEVEMENT_ID>";
	public const string SCORE_KEEPER_1000000_ACHIEVEMENT_ID = "<SCORE_KEEPER_1000000_ACHIEVEMENT_ID>";
	public const string SCORE_KEEPER_2500000_ACHIEVEMENT_ID = "<SCORE_KEEPER_2500000_ACHIEVEMENT_ID>";
	public const string SCORE_KEEPER_5000000_ACHIEVEMENT_ID = "<SCORE_KEEPER_5000000_ACHIEVEMENT_ID>";
	public const string SCORE_KEEPER_10000000_ACHIEVEMENT_ID = "<SCORE_KEEPER_10000000_ACHIEVEMENT_ID>";
    /// <summary>
    /// Source of group and level counts, star thresholds, bonus and treasure-hunt group tests and
    /// level CRCs; almost every method here relies on it.
    /// </summary>
    JLevelsFileReader m_pLevelsFileReader;
	/// <summary>
	/// Outer index is group-1 and inner index is level-1; the inner lists can hold more entries
	/// than m_pNumLevels says, and every loop is bounded by m_pNumLevels.
	/// </summary>
	List<List<LevelStats>> m_pLevelStats = new List<List<LevelStats>>();
	List<LevelStats> m_unmatchedLevelStats = new List<LevelStats>(); // stats loaded from disk but not matched to anything
	/// <summary>
	/// Parallel to m_pLevelStats: the number of levels currently in use in each group.
	/// </summary>
	List<int> m_pNumLevels = new List<int>();
	/// <summary>
	/// Counts the bonus group when there is one, so m_nNumGroups - 1 is its 0-based index and
	/// m_nNumGroups is its 1-based number.
	/// </summary>
	int m_nNumGroups;
	/// <summary>
	/// Set by the constructor to the level count of group 1 only.
	/// </summary>
	int m_nNumDemoLevels;
    bool m_bUnlockAllLevels;
	bool m_adsEnabled;
    bool m_bIsDemo;

    int m_nSelectedGroup;			// These are group/level
    int m_nSelectedLevel;			//  selected in the ScreenSelect screen
    int m_selectedBonusLevel;		// These are the level selected in the bonus levels

	int m_nTotalScore;
	int m_fruitEaten;
	int m_maxCombo;
	int m_totalBonusLevelsTime;
	int m_totalBonusLevelsScore;
	int m_bonusLevelsFruitEaten;
	int m_maxBonusLevelsCombo;
	int m_tHuntsPlayed;
	int m_tHuntsSolved;
	int m_bonusLevelsPlayed;
	int m_bonusLevelsBeaten;

	/// <summary>
	/// Builds one LevelStats per level for every group the reader reports, then calls ResetGame so
	/// all values start from their reset state. AppendGroup runs before m_pNumLevels[groupIndex] is
	/// assigned because it is what adds that slot.
	/// </summary>
	public PeldaVioData(JLevelsFileReader levelsFileReader, bool isDemo)
	{
        m_pLevelsFileReader = levelsFileReader;
		m_bIsDemo = isDemo;

		m_nNumDemoLevels = 0;

        // Passing true here while Load and Save pass false suggests this count includes the bonus
        // group, since m_nNumGroups is later used as the bonus group number.
        m_nNumGroups = m_pLevelsFileReader.GetNumGroups (true);

        for (int groupIndex = 0; groupIndex < m_nNumGroups; ++groupIndex)
		{
			if (groupIndex >= m_pLevelStats.Count)
			{
				AppendGroup();
			}

            // The reader takes 1-based group numbers, so groupIndex + 1 is passed.
            m_pNumLevels[groupIndex] = m_pLevelsFileReader.GetNumLevelsInGroup(groupIndex + 1);

            // Only group 1 (index 0) adds to the demo level count.
            if (groupIndex < 1)
			{
				m_nNumDemoLevels += m_pNumLevels[groupIndex];
			}

			for (int levelIndex = 0; levelIndex < m_pNumLevels[groupIndex]; ++levelIndex)
			{
				if (levelIndex >= m_pLevelStats[groupIndex].Count)
				{
					AppendLevel(groupIndex);
				}
			}
		}

        ResetGame();
    }

	/// <summary>
	/// Adds one fresh LevelStats at the end of the given 0-based group; callers rely on this to
	/// keep the list at least as long as m_pNumLevels for that group.
	/// </summary>
	public void AppendLevel(int groupIndex)
	{
		LevelStats levelStat = new LevelStats();
        m_pLevelStats[groupIndex].Add(levelStat);
	}

	/// <summary>
	/// Adds a new group with a level count of 0 and an empty stats list, keeping m_pNumLevels and
	/// m_pLevelStats the same length.
	/// </summary>
	public void AppendGroup()
	{
		m_pNumLevels.Add(0);
		m_pLevelStats.Add(new List<LevelStats>());
    }

	/// <summary>
	/// Reconciles bonus level stats with a new bonus level reader while m_pLevelsFileReader still
	/// describes the previous set. The group count goes up or down by one when bonus levels appear
	/// or disappear. Stats still in range are kept only if BonusLevelIsStillValid accepts them. Any
	/// stats in m_unmatchedLevelStats whose CRC now matches a bonus level are merged in and removed
	/// from the list.
	/// </summary>
	public void UpdateBonusLevelStats(JLevelsFileReader bonusLevelsFileReader)
	{
        if (!bonusLevelsFileReader.HasBonusLevels())
		{
			if (m_pLevelsFileReader.HasBonusLevels())
			{
				// We had bonus levels but the game has deleted them
				--m_nNumGroups;
            }
			// With no bonus levels, the old bonus stats stay in m_pLevelStats but fall outside
			// m_nNumGroups, so no loop visits them.
			return;
		}

        if (!m_pLevelsFileReader.HasBonusLevels())
		{
			// We didn't have bonus levels but now the game has added them
			++m_nNumGroups;
			if (m_nNumGroups - 1 >= m_pLevelStats.Count)
			{
				AppendGroup();
			}
        }

		// The bonus group is always the last group, and the new reader keeps its bonus levels as
		// its group 1.
		int bonusGroupIndex = m_nNumGroups - 1;
        m_pNumLevels[bonusGroupIndex] = bonusLevelsFileReader.GetNumLevelsInGroup(1);
		
		for (int levelIndex = 0; levelIndex < m_pNumLevels[bonusGroupIndex]; ++levelIndex)
		{
			if (levelIndex >= m_pLevelStats[bonusGroupIndex].Count)
			{
				AppendLevel(bonusGroupIndex);
            }
            else
			{
				if (!m_pLevelsFileReader.BonusLevelIsStillValid(bonusGroupIndex + 1, levelIndex + 1, bonusLevelsFileReader))
				{
					// The CRCs have changed, so these stats are now invalid.
					m_pLevelStats[bonusGroupIndex][levelIndex].ResetStats();
				}
			}

			// A CRC of 0 is treated as not yet set, so stats that are new or were reset take the
			// CRC of the level now at this position.
			if (m_pLevelStats[bonusGroupIndex][levelIndex].m_crc == 0)
			{
				m_pLevelStats[bonusGroupIndex][levelIndex].m_crc = (int)bonusLevelsFileReader.GetLevelMapCRC32(1, levelIndex + 1);
            }
        }

		// i moves forward only when no match was found, because RemoveAt shifts the next entry
		// into slot i; each unmatched entry merges into at most one level, the first one with the
		// same CRC.
		for (int i = 0; i < m_unmatchedLevelStats.Count; )
		{
			int j;
			for (j = 0; j < m_pNumLevels[bonusGroupIndex]; ++j)
			{
				if (m_pLevelStats[bonusGroupIndex][j].m_crc == m_unmatchedLevelStats[i].m_crc)
				{
					m_pLevelStats[bonusGroupIndex][j].Merge(m_unmatchedLevelStats[i]);
					break;
				}
			}

			// j stops below the level count only when the inner loop ended on a match.
			if (j < m_pNumLevels[bonusGroupIndex])
			{
				m_unmatchedLevelStats.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}

	public static void FetchLeaderboards()
    {
    }

    /// <summary>
    /// Reads the cloud file or the local stats file and merges it into the current values instead
    /// of replacing them; returns false only when no file could be loaded. The caller should call
    /// UpdateBonusLevelStats first if bonus levels may have changed, because bonus record counts
    /// come from the current reader.
    /// </summary>
    public bool Load(bool loadCloudStats)
	{
		int gi;
        int li;
        int n;
        int numRegularGroups = m_pLevelsFileReader.GetNumGroups(false);
		// Bonus level count for the current reader, or 0 when there are no bonus levels.
		int numBonusLevels = m_pLevelsFileReader.HasBonusLevels() ? m_pNumLevels[m_nNumGroups - 1] : 0;
		MemFile mf;

		if (loadCloudStats)
		{
			mf = SaveFileMgr.GetInstance().CheckLoadCloudStatsMemFile(false);
		}
		else
		{
			mf = SaveFileMgr.GetInstance().CheckLoadStatsMemFile();
		}

		if (mf == null)
		{
			return false;
        }

        // Record data starts at byte offset 82; the bytes before it are not read here.
        mf.seek(82);

		/// Level statistics

		// The regular (non-bonus) group statistics always get loaded into m_pLevelStats.
		for (gi = 0; gi < numRegularGroups; ++gi)
		{
			for (li = 0; li < m_pNumLevels[gi]; ++li)
			{
				// Regular records carry no identifying data, so they are matched by position:
				// levels in group order, then level order.
				m_pLevelStats[gi][li].ReadFromFileAndMergeValues(mf, false);
			}
		}

		// Old local files store one bonus record per current bonus level, with no count in front
		// and in the same order as the levels.
		if (!loadCloudStats && SaveFileMgr.GetInstance().IsOldLocalStatsFile())
		{
			// The local stats file is version 2
			// - the bonus level statistics always get loaded into m_pLevelStats and are therefore transferred to the cloud.
			for (gi = 0; gi < numBonusLevels; ++gi)
			{
                m_pLevelStats[m_nNumGroups - 1][gi].ReadFromFileAndMergeValues(mf, false);
            }
        }
		else
		{
			// Unmatched stats are rebuilt from this file, so entries from an earlier load are
			// dropped.
			m_unmatchedLevelStats.Clear();
			
			// In the newer layout a count comes first, followed by that many bonus records that
			// carry extra data (the true flag), including the CRC used for matching.
			n = mf.readInt();	// num bonus levels
			for (gi = 0; gi < n; ++gi)
			{
				// Local records past the current bonus level count, and every cloud record, are
				// read as stand-alone LevelStats; local records inside the range merge by position
				// in the else branch.
				if (loadCloudStats || gi >= numBonusLevels)
				{
					LevelStats stats = new LevelStats();
					stats.ReadFromFile(mf, true);

					if (loadCloudStats)
					{
						// Try to merge these stats with the current bonus level stats (matching CRC32)

						for (li = 0; li < numBonusLevels; ++li)
						{
                            if (m_pLevelStats[m_nNumGroups - 1][li].m_crc == stats.m_crc)
							{
                                m_pLevelStats[m_nNumGroups - 1][li].Merge(stats);
								break;
							}
						}
						// li reaches numBonusLevels only when the loop finished without a break,
						// which means no CRC matched.
						if (li >= numBonusLevels)
						{
                            // There was no match so add it to the list of unmatched stats.
                            m_unmatchedLevelStats.Add(stats);
						}
					}
                    else
					{
						// These are local stats which don't need to be merged, so we just save them for later.
						m_unmatchedLevelStats.Add(stats);
					}
				}
				else
				{
                    // Merge the local level stats with the current level stats
                    m_pLevelStats[m_nNumGroups - 1][gi].ReadFromFileAndMergeValues(mf, true);
                }
            }
        }

		/// Overall statistics
		mf.readIntIfBetter(ref m_nTotalScore, true, 0);
		// Each total is passed by ref in the same order Save writes them; the field may be updated
		// from the file.
		mf.readIntIfBetter(ref m_fruitEaten, true, 0);
		mf.readIntIfBetter(ref m_maxCombo, true, 0);
		mf.readIntIfBetter(ref m_totalBonusLevelsTime, true, 0);
		mf.readIntIfBetter(ref m_totalBonusLevelsScore, true, 0);
		mf.readIntIfBetter(ref m_bonusLevelsFruitEaten, true, 0);
		mf.readIntIfBetter(ref m_maxBonusLevelsCombo, true, 0);
		mf.readIntIfBetter(ref m_tHuntsPlayed, true, 0);
		mf.readIntIfBetter(ref m_tHuntsSolved, true, 0);
		mf.readIntIfBetter(ref m_bonusLevelsPlayed, true, 0);
		mf.readIntIfBetter(ref m_bonusLevelsBeaten, true, 0);

		/// Options

		// If this is the local stats file (not the cloud), it might be an old file which contains options.
		// In that case we need to load the selected group and level (we don't need these if we're loading from cloud).
		// Otherwise, skip over the options.
		if (!loadCloudStats && SaveFileMgr.GetInstance().IsOldLocalStatsFile())
		{
			// Only old local files have options at this point; LoadOptions reads three ints from
			// here and updates the selection.
			LoadOptions(mf);
		}

        // Bit 0x01 can only turn unlock-all on and bit 0x02 can only turn ads off, so loading a
        // file never re-enables ads or re-locks levels. Example: flags 0x01 sets unlock-all and
        // disables ads.
        byte rbFlags = (byte)mf.readByte ();
        if ((rbFlags & 0x01) != 0)
        {
            m_bUnlockAllLevels = true;
        }
        if ((rbFlags & 0x02) == 0)
        {
            m_adsEnabled = false;
        }
        return true;
	}

	// Save the CLOUD file
	public void Save(System.IO.BinaryWriter dos)
	{
		int gi;
		int li;
		int numRegularGroups = m_pLevelsFileReader.GetNumGroups(false);
		int numBonusLevels = m_pLevelsFileReader.HasBonusLevels() ? m_pNumLevels[m_nNumGroups - 1] : 0;

		/// Level statistics

		// The regular (non-bonus) group statistics always get saved from m_pLevelStats.
        for (gi = 0; gi < numRegularGroups; ++gi)
        {
            for (li = 0; li < m_pNumLevels[gi]; ++li)
			{
				m_pLevelStats[gi][li].WriteToFile(dos, false);
			}
		}

		// This count covers both the current bonus levels and the unmatched stats, so Load reads
		// every entry back and matches it again by CRC.
		dos.Write(numBonusLevels + m_unmatchedLevelStats.Count);

		for (gi = 0; gi < numBonusLevels; ++gi)
		{
			m_pLevelStats[m_nNumGroups - 1][gi].WriteToFile(dos, true);
		}

		for (gi = 0; gi < m_unmatchedLevelStats.Count; ++gi)
		{
			m_unmatchedLevelStats[gi].WriteToFile(dos, true);
		}

		/// Overall statistics
		dos.Write(m_nTotalScore);
		dos.Write(m_fruitEaten);
		dos.Write(m_maxCombo);
		dos.Write(m_totalBonusLevelsTime);
		dos.Write(m_totalBonusLevelsScore);
		dos.Write(m_bonusLevelsFruitEaten);
		dos.Write(m_maxBonusLevelsCombo);
		dos.Write(m_tHuntsPlayed);
		dos.Write(m_tHuntsSolved);
		dos.Write(m_bonusLevelsPlayed);
		dos.Write(m_bonusLevelsBeaten);

        /// Rare bits
        byte rbFlags = 0;
        if (m_bUnlockAllLevels)
        {
            rbFlags |= 0x01;
        }
        if (m_adsEnabled)
        {
            rbFlags |= 0x02;
        }

        dos.Write(rbFlags);
    }

	/// <summary>
	/// Reads the selected group, level and bonus level as 1-based ints and checks each against the
	/// current counts. It returns false at the first value out of range, and later values are then
	/// left unread.
	/// </summary>
	public bool LoadOptions(MemFile mf)
	{
		// Most up-to-date version of the options file stores only these options: selected group, level, bonus level
        
        // Selected group
		m_nSelectedGroup = mf.readInt();
		if (m_nSelectedGroup < 1 || m_nSelectedGroup > m_nNumGroups)
        {
			return false;
        }

		// Selected level
		m_nSelectedLevel = mf.readInt();
		if (m_nSelectedLevel < 1 || m_nSelectedLevel > m_pNumLevels[m_nSelectedGroup - 1])
		{
			return false;
        }

		// Selected bonus level
        m_selectedBonusLevel = mf.readInt();
		// The bonus selection is only range-checked when bonus levels exist, because the bonus
		// group's level count is only meaningful then.
		if (m_pLevelsFileReader.HasBonusLevels())
		{
			if (m_selectedBonusLevel < 1 || m_selectedBonusLevel > m_pNumLevels[m_nNumGroups - 1])
			{
				return false;
			}
        }

        return true;
    }

    /// <summary>
    /// Loads the separate options file; returns false when it is missing or when a value fails the
    /// range checks.
    /// </summary>
    public bool LoadOptions()
    {
        MemFile mf = SaveFileMgr.GetInstance().CheckLoadOptionsMemFile();

		if (mf == null)
		{
			return false;
		}

        // Options start at byte offset 5, the same offset SaveOptions writes to.
        mf.seek(5);

        return LoadOptions(mf);
    }

	/// <summary>
	/// Writes the three selection ints at offset 5 in the order LoadOptions reads them.
	/// </summary>
	public void SaveOptions(MemFile mf)
	{
        mf.seek(5);

		// Selected group
		mf.writeInt(m_nSelectedGroup);

		// Selected level
		mf.writeInt(m_nSelectedLevel);

		// Selected bonus level
        mf.writeInt(m_selectedBonusLevel);
    }

	public void ResetOptions()
	{
		m_nSelectedGroup = 1;
		m_nSelectedLevel = 1;
        m_selectedBonusLevel = 1;
    }

	/// <summary>
	/// Clears only per-level records through LevelStats.ClearRecords; play counts, totals, flags
	/// and the selection are left alone, unlike ResetGame.
	/// </summary>
	public void ClearRecords()
	{
		for (int groupIndex = 0; groupIndex < m_nNumGroups; ++groupIndex)
		{
			for (int levelIndex = 0; levelIndex < m_pNumLevels[groupIndex]; ++levelIndex)
			{
                m_pLevelStats[groupIndex][levelIndex].ClearRecords();
			}
		}
	}

	/// <summary>
	/// A level counts as cleared when its best time is above 35999, its minimum moves are above 999
	/// and its high score is 0. These are the same limits that the display and cap code treat as
	/// "no record". Indices are 0-based here, unlike most public methods.
	/// </summary>
	public bool AreRecordsCleared(int groupIndex, int levelIndex)
	{
		return (m_pLevelStats[groupIndex][levelIndex].m_nBestTime > 35999 &&
				m_pLevelStats[groupIndex][levelIndex].m_nMinMoves > 999 &&
				m_pLevelStats[groupIndex][levelIndex].m_nHiScore == 0);
	}
	/// <summary>
	/// True only when every level in every group passes the per-level check; it returns false at
	/// the first level that has a record.
	/// </summary>
	public bool AreRecordsCleared()
	{
		for (int groupIndex = 0; groupIndex < m_nNumGroups; ++groupIndex)
		{
			for (int levelIndex = 0; levelIndex < m_pNumLevels[groupIndex]; ++levelIndex)
			{
				if (!AreRecordsCleared(groupIndex, levelIndex))
				{
					return false;
                }
            }
        }
        return true;
    }

	/// <summary>
	/// Resets every level's stats and every total, turns unlock-all off and ads on, and selects
	/// group 1, level 1 and bonus level 1. The constructor relies on this for all initial values.
	/// </summary>
	public void ResetGame()
	{
        for (int groupIndex = 0; groupIndex < m_nNumGroups; ++groupIndex)
		{
			for (int levelIndex = 0; levelIndex < m_pNumLevels[groupIndex]; ++levelIndex)
			{
				m_pLevelStats[groupIndex][levelIndex].ResetStats();
			}
		}

		m_nTotalScore = 0;
		m_fruitEaten = 0;
		m_maxCombo = 0;
		m_totalBonusLevelsTime = 0;
		m_totalBonusLevelsScore = 0;
		m_bonusLevelsFruitEaten = 0;
		m_maxBonusLevelsCombo = 0;
		m_tHuntsPlayed = 0;
		m_tHuntsSolved = 0;
		m_bonusLevelsPlayed = 0;
		m_bonusLevelsBeaten = 0;

        m_bUnlockAllLevels = false;
		m_adsEnabled = true;

        ResetOptions();
    }

	/// <summary>
	/// 0-based indices; a level counts as reset when its counts and total time are zero and its
	/// records are cleared.
	/// </summary>
	public bool AreStatsReset(int groupIndex, int levelIndex)
	{
		return (m_pLevelStats[groupIndex][levelIndex].m_nPlayed == 0 &&
				m_pLevelStats[groupIndex][levelIndex].m_nBeaten == 0 &&
				m_pLevelStats[groupIndex][levelIndex].m_nTotalTime == 0 &&
				AreRecordsCleared(groupIndex, levelIndex));
	}

	/// <summary>
	/// Checks every level first and then the eleven totals; the flags and the selection are not
	/// checked.
	/// </summary>
	public bool AreStatsReset()
	{
        for (int groupIndex = 0; groupIndex < m_nNumGroups; ++groupIndex)
		{
			for (int levelIndex = 0; levelIndex < m_pNumLevels[groupIndex]; ++levelIndex)
			{
				if (!AreStatsReset(groupIndex, levelIndex))
				{
					return false;
                }
            }
        }

		return (m_nTotalScore == 0 &&
				m_fruitEaten == 0 &&
				m_maxCombo == 0 &&
				m_totalBonusLevelsTime == 0 &&
				m_totalBonusLevelsScore == 0 &&
				m_bonusLevelsFruitEaten == 0 &&
				m_maxBonusLevelsCombo == 0 &&
				m_tHuntsPlayed == 0 &&
				m_tHuntsSolved == 0 &&
				m_bonusLevelsPlayed == 0 &&
				m_bonusLevelsBeaten == 0);
    }

	/// <summary>
	/// The per-level getters below take 1-based group and level numbers and subtract 1 to index the
	/// lists.
	/// </summary>
	public int GetNumTimesPlayed(int group, int level)
	{
		return m_pLevelStats[group - 1][level - 1].m_nPlayed;
	}

	public int GetNumTimesBeaten(int group, int level)
	{
		return m_pLevelStats[group - 1][level - 1].m_nBeaten;
    }

	public int GetTotalTime(int group, int level)
	{
		return m_pLevelStats[group - 1][level - 1].m_nTotalTime;
	}

	/// <summary>
	/// Adds up per-group sums over 1-based group numbers, leaving out bonus groups unless asked.
	/// Levels with no record add whatever placeholder time their stats hold.
	/// </summary>
	public int GetBestTimeSum(bool includeBonusLevels)
	{
		int total = 0;
		for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
		{
			if (includeBonusLevels || !m_pLevelsFileReader.IsBonusGroup(groupIndex))
			{
				total += GetBestTimeSum(groupIndex);
			}
        }

        return total;
    }
	public int GetBestTimeSum(int group)
	{
		int total = 0;
		for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
		{
			total += GetBestTime(group, levelIndex);
        }
        return total;
    }
	public int GetBestTime(int group, int level)
	{
		return m_pLevelStats[group - 1][level - 1].m_nBestTime;
	}
	/// <summary>
	/// Fills s with the formatted time, or the dash pattern when the time is above 35999; this
	/// covers levels with no record, which AreRecordsCleared also treats as above 35999.
	/// </summary>
	public void GetBestTimeString(int group, int level, char[] s, bool appendStars = false)
	{
		int time = GetBestTime(group, level);
		if (time <= 35999)
		{
			Util.FormatTimeString(time, false, 1, s);
		}
		else
		{
			Util.StrCpy(s, "-:--.-");
		}
		if (appendStars)
		{
			// Stars are computed from the raw stored time, so the level reader decides how many
			// stars a placeholder time earns.
			Util.AppendStarsToString(s, m_pLevelsFileReader.GetNumStarsFromBestTime(group, level, time));
		}
	}
	public string GetBestTimeStarsString(int group, int level)
	{
		int stars = m_pLevelsFileReader.GetNumStarsFromBestTime(group, level, m_pLevelStats[group - 1][level - 1].m_nBestTime);
        return Util.GetStarsString(stars);
    }

	/// <summary>
	/// Same shape as GetBestTimeSum, summing minimum moves instead; placeholder values of
	/// unrecorded levels are included.
	/// </summary>
	public int GetMinMovesSum(bool includeBonusLevels)
	{
		int total = 0;
		for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
		{
			if (includeBonusLevels || !m_pLevelsFileReader.IsBonusGroup(groupIndex))
            {
				total += GetMinMovesSum(groupIndex);
			}
		}
        return total;
    }
	public int GetMinMovesSum(int group)
	{
		int total = 0;
		for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
        {
			total += GetMinMoves(group, levelIndex);
		}
        return total;
    }
	public int GetMinMoves(int group, int level)
	{
		return m_pLevelStats[group - 1][level - 1].m_nMinMoves;
	}
	/// <summary>
	/// Values above 999 are the "no record" placeholder and are shown as "--".
	/// </summary>
	public void GetMinMovesString(int group, int level, char[] s, bool appendStars = false)
	{
		int moves = GetMinMoves(group, level);
		if (moves <= 999)
		{
			Util.StrCpy(s, moves.ToString());
		}
		else
		{
			Util.StrCpy(s, "--");
		}
		if (appendStars)
		{
			Util.AppendStarsToString(s, m_pLevelsFileReader.GetNumStarsFromMinMoves(group, level, moves));
        }
    }
	public string GetMinMovesStarsString(int group, int level)
	{
		int stars = m_pLevelsFileReader.GetNumStarsFromMinMoves(group, level, m_pLevelStats[group - 1][level - 1].m_nMinMoves);
        return Util.GetStarsString(stars);
    }

	/// <summary>
	/// Same shape as GetBestTimeSum, summing high scores; unrecorded levels hold 0 when cleared, as
	/// AreRecordsCleared requires.
	/// </summary>
	public int GetHiScoreSum(bool includeBonusLevels)
	{
		int total = 0;
		for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
		{
			if (includeBonusLevels || !m_pLevelsFileReader.IsBonusGroup(groupIndex))
            {
				total += GetHiScoreSum(groupIndex);
			}
		}
		return total;
	}
	public int GetHiScoreSum(int group)
	{
		int total = 0;
		for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
        {
			total += GetHiScore(group, levelIndex);
        }
        return total;
    }
	public int GetHiScore(int group, int level)
	{
		return m_pLevelStats[group - 1][level - 1].m_nHiScore;
    }
	/// <summary>
	/// High scores have no placeholder text; 0 is shown as "0".
	/// </summary>
	public void GetHiScoreString(int group, int level, char[] s, bool appendStars = false)
	{
		int score = GetHiScore(group, level);
        Util.StrCpy(s, score.ToString());
		if (appendStars)
		{
			Util.AppendStarsToString(s, m_pLevelsFileReader.GetNumStarsFromHiScore(group, level, score));
		}
	}
	public string GetHiScoreStarsString(int group, int level)
	{
		int stars = m_pLevelsFileReader.GetNumStarsFromHiScore(group, level, m_pLevelStats[group - 1][level - 1].m_nHiScore);
        return Util.GetStarsString(stars);
    }

	/// <summary>
	/// Stat codes: 0 is best time, 1 is minimum moves, and any other value is high score. The same
	/// mapping is used by the star and comparison methods below.
	/// </summary>
	public void GetStatString(int group, int level, int stat, char[] s, bool appendStars = false)
	{
		if (stat == 0)
		{
			GetBestTimeString(group, level, s, appendStars);
		}
		else if (stat == 1)
		{
			GetMinMovesString(group, level, s, appendStars);
		}
		else
		{
			GetHiScoreString(group, level, s, appendStars);
        }
    }
	/// <summary>
	/// Joins the three star strings in stat order: time, moves, then score.
	/// </summary>
	public string GetStarsString(int group, int level)
	{
		string s = string.Empty;
		s += GetBestTimeStarsString(group, level);
		s += GetMinMovesStarsString(group, level);
		s += GetHiScoreStarsString(group, level);
		return s;
	}
	/// <summary>
	/// stars starts at 0 and gains one reader lookup for the chosen stat, so the result is exactly
	/// that lookup.
	/// </summary>
	public int GetNumStarsEarnedOnStat(int group, int level, int stat)
	{
		int stars = 0;

		if (stat == 0)
		{
			stars += m_pLevelsFileReader.GetNumStarsFromBestTime(group, level, m_pLevelStats[group - 1][level - 1].m_nBestTime);
		}
		else if (stat == 1)
		{
			stars += m_pLevelsFileReader.GetNumStarsFromMinMoves(group, level, m_pLevelStats[group - 1][level - 1].m_nMinMoves);
		}
		else
		{
			stars += m_pLevelsFileReader.GetNumStarsFromHiScore(group, level, m_pLevelStats[group - 1][level - 1].m_nHiScore);
		}

		return stars;
    }
	/// <summary>
	/// Sums the stars of the three stat codes 0, 1 and 2.
	/// </summary>
	public int GetNumStarsEarnedOnLevel(int group, int level)
	{
		int stars = 0;

        for (int stat = 0; stat < 3; ++stat)
        {
            stars += GetNumStarsEarnedOnStat(group, level, stat);
        }
		return stars;
	}
	public int GetNumStarsEarnedOnGroup(int group)
	{
		int stars = 0;
		for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
        {
            stars += GetNumStarsEarnedOnLevel(group, levelIndex);
        }
        return stars;
    }
	/// <summary>
	/// ReplaceStat passes the level just changed as exceptLevel, so only other levels are checked
	/// for a full nine stars.
	/// </summary>
	public bool AtLeastOnePerfectLevelInGroup(int group, int exceptLevel)
	{
		for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
		{
            if (levelIndex != exceptLevel &&
					GetNumStarsEarnedOnLevel(group, levelIndex) == 9) // NUMSTATS * 3 = 9
            {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Adds up stars over 1-based groups, leaving out bonus groups unless asked; this is the value
	/// reported to the stars leaderboard and to star achievements.
	/// </summary>
	public int GetNumStarsEarnedOnAllGroups(bool includeBonusLevels)
	{
		int stars = 0;
		for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
		{
			if (includeBonusLevels || !m_pLevelsFileReader.IsBonusGroup(groupIndex))
            {
				stars += GetNumStarsEarnedOnGroup(groupIndex);
			}
		}
        return stars;
    }

	public int GetNumDemoLevels()
	{
		return m_nNumDemoLevels;
	}

	/// <summary>
	/// Counts the levels of a 1-based group that have been played at least once, not the number of
	/// plays.
	/// </summary>
	public int GetNumLevelsPlayed(int group)
	{
		int numLevelsPlayed = 0;
		
        for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
        {
            if (GetNumTimesPlayed(group, levelIndex) > 0)
            {
                ++numLevelsPlayed;
            }
        }
        return numLevelsPlayed;
    }

	public int GetNumLevelsPlayed(bool includeBonusLevels)
	{
		int numLevelsPlayed = 0;
		
        for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
        {
			if (includeBonusLevels || !m_pLevelsFileReader.IsBonusGroup(groupIndex))
            {
                numLevelsPlayed += GetNumLevelsPlayed(groupIndex);
            }
        }
        return numLevelsPlayed;
    }
	/// <summary>
	/// Counts the levels of a 1-based group that have been beaten at least once; unlock thresholds
	/// are compared against this count summed over regular groups.
	/// </summary>
	public int GetNumLevelsBeaten(int group)
	{
		int numLevelsBeaten = 0;
		
        for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
        {
			if (GetNumTimesBeaten(group, levelIndex) > 0)
            {
                ++numLevelsBeaten;
            }
        }
        return numLevelsBeaten;
    }
	public int GetNumLevelsBeaten(bool includeBonusLevels)
	{
		int numLevelsBeaten = 0;
		
        for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
        {
			if (includeBonusLevels || !m_pLevelsFileReader.IsBonusGroup(groupIndex))
            {
                numLevelsBeaten += GetNumLevelsBeaten(groupIndex);
            }
        }
        return numLevelsBeaten;
    }
	public int GetTotalTime(int group)
	{
		int total = 0;
		
        for (int levelIndex = 1; levelIndex <= m_pNumLevels[group - 1]; ++levelIndex)
        {
            total += GetTotalTime(group, levelIndex);
        }
        return total;
    }
	/// <summary>
	/// Per-level times of bonus groups are always skipped here; when bonus levels are included,
	/// m_totalBonusLevelsTime is added instead. That total grows by each raw time and has no 35999
	/// cap per level.
	/// </summary>
	public int GetTotalTime(bool includeBonusLevels)
	{
		int total = 0;
		
        for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
        {
			if (!m_pLevelsFileReader.IsBonusGroup(groupIndex))
            {
                total += GetTotalTime(groupIndex);
            }
        }
        if (includeBonusLevels)
        {
            total += m_totalBonusLevelsTime;
        }

        return total;
    }
	/// <summary>
	/// Regular and bonus scores are kept apart, so including bonus levels adds the two.
	/// </summary>
	public int GetTotalScore(bool includeBonusLevels)
	{
		if (includeBonusLevels)
        {
            return m_nTotalScore + m_totalBonusLevelsScore;
        }
        else
        {
            return m_nTotalScore;
        }
    }
	public int GetFruitEaten(bool includeBonusLevels)
	{
		if (includeBonusLevels)
        {
            return m_fruitEaten + m_bonusLevelsFruitEaten;
        }
        else
        {
            return m_fruitEaten;
        }
    }
	/// <summary>
	/// Regular and bonus combos are separate maxima, so including bonus levels takes the larger one
	/// rather than adding them.
	/// </summary>
	public int GetMaxCombo(bool includeBonusLevels)
	{
		if (includeBonusLevels)
        {
            return Math.Max(m_maxCombo, m_maxBonusLevelsCombo);
        }
        else
        {
            return m_maxCombo;
        }
    }
	public int GetNumTHuntsPlayed()
	{
		return m_tHuntsPlayed;
	}
	public int GetNumTHuntsSolved()
	{
		return m_tHuntsSolved;
	}
	public int GetNumBonusLevelsPlayed()
	{
		return m_bonusLevelsPlayed;
	}
	public int GetNumBonusLevelsBeaten()
	{
		return m_bonusLevelsBeaten;
	}
	/// <summary>
	/// Returns how many regular levels must be beaten before a 1-based group unlocks. Demo mode
	/// takes precedence over unlock-all for groups after the first.
	/// </summary>
	public int GetGroupUnlockAt(int group)
	{
		if (m_bIsDemo && group > 1)
		{
            // Demo versions are limited to playing the first group.
            return m_pLevelsFileReader.GetGroupUnlockAt(group) + m_nNumDemoLevels + 1;
        }

        if (m_bUnlockAllLevels)
        {
			// "UNLOCK ALL LEVELS"
            return 0;
        }

		return m_pLevelsFileReader.GetGroupUnlockAt(group);
    }
	/// <summary>
	/// Levels still to beat for this group, never below 0. Example: threshold 20 with 12 beaten
	/// gives 8; with 25 beaten it gives 0.
	/// </summary>
	public int GetNumLevelsToUnlock(int group)
	{
		int beaten = GetNumLevelsBeaten(false);
		int numLevelsToUnlock = GetGroupUnlockAt(group);

		return Math.Max(numLevelsToUnlock - beaten, 0);
    }

	// For the screen select menu, tells us everything we need to know about how many groups and levels are unlocked.
	// Any of the array parameters can be null; those values just won't be calculated.
	public void GetUnlockInfo(int[] numGroupsUnlocked, int[] numLevelsUnlocked, int[] numLevelsToUnlockNext)
	{
		// Each array parameter is used as a one-element output in slot 0.
		int groupIndex;
		int firstLockedGroupUnlockValue = 0;
		int numLevelsBeaten = GetNumLevelsBeaten(false);

		if (numGroupsUnlocked != null)
		{
			numGroupsUnlocked[0] = 0;
		}
		if (numLevelsUnlocked != null)
		{
			numLevelsUnlocked[0] = 0;
		}

		// Groups unlock in order; the loop stops at the first group whose threshold is above the
		// beaten count, so a later group with a lower threshold is not counted.
		for (groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
		{
			firstLockedGroupUnlockValue = GetGroupUnlockAt(groupIndex);
			if (firstLockedGroupUnlockValue > numLevelsBeaten)
			{
				break;
			}

			if (numGroupsUnlocked != null)
			{
				++numGroupsUnlocked[0];
			}
			if (numLevelsUnlocked != null)
			{
				numLevelsUnlocked[0] += m_pNumLevels[groupIndex - 1];
			}
		}

		// If every group is unlocked, firstLockedGroupUnlockValue holds the last group's
		// threshold, which is not above the beaten count, so the result is 0. Example: thresholds
		// 0, 10 and 25 with 12 beaten give 2 groups unlocked and 13 levels still needed.
		if (numLevelsToUnlockNext != null)
		{
			numLevelsToUnlockNext[0] = Math.Max(firstLockedGroupUnlockValue - numLevelsBeaten, 0);
		}
    }
	/// <summary>
	/// Lower is better for time and moves and higher is better for score; an equal value is neither
	/// new best nor worse in any of these comparisons.
	/// </summary>
	public bool IsNewBestTime(int group, int level, int time)
	{
		return time < GetBestTime(group, level);
	}
	public bool IsWorseThanBestTime(int group, int level, int time)
	{
		return time > GetBestTime(group, level);
	}
	public bool IsNewMinMoves(int group, int level, int moves)
	{
		return moves < GetMinMoves(group, level);
	}
	public bool IsWorseThanMinMoves(int group, int level, int moves)
	{
		return moves > GetMinMoves(group, level);
	}
	public bool IsNewHiScore(int group, int level, int score)
	{
		return score > GetHiScore(group, level);
	}
	public bool IsWorseThanHiScore(int group, int level, int score)
	{
		return score < GetHiScore(group, level);
	}
	public bool IsNewBestStat(int group, int level, int stat, int value)
	{
		if (stat == 0)
		{
			return IsNewBestTime(group, level, value);
		}
		else if (stat == 1)
		{
			return IsNewMinMoves(group, level, value);
		}
		else
		{
			return IsNewHiScore(group, level, value);
		}
    }
	public bool IsWorseThanBestStat(int group, int level, int stat, int value)
	{
		if (stat == 0)
		{
			return IsWorseThanBestTime(group, level, value);
		}
		else if (stat == 1)
		{
			return IsWorseThanMinMoves(group, level, value);
		}
		else
		{
			return IsWorseThanHiScore(group, level, value);
        }
    }
	/// <summary>
	/// Group is 1-based; bonus and regular groups compare against their own separate maximum.
	/// </summary>
	public bool IsNewMaxCombo(int group, int maxCombo)
	{
		if (m_pLevelsFileReader.IsBonusGroup(group))
        {
			return maxCombo > m_maxBonusLevelsCombo;
		}
		else
        {
			return maxCombo > m_maxCombo;
        }
    }

	/// <summary>
	/// Sends the score with a callback that ignores whether the report succeeded.
	/// </summary>
	public void ReportScore(int leaderboardIndex, string leaderboardId, int score)
	{
		Social.ReportScore(score, leaderboardId, (bool success) =>
		{
		});
	}
	public void ReportTotalScore()
	{
		ReportScore(0, TOTAL_SCORES_LEADERBOARD_ID, m_nTotalScore);
	}
	public void ReportStarsEarned()
	{
        // Star, time, moves and score sums are all reported without bonus groups.
        ReportScore(1, STARS_EARNED_LEADERBOARD_ID, GetNumStarsEarnedOnAllGroups (false));
	}
	public void ReportBestTimeSum()
	{
		ReportScore(2, BEST_TIME_SUMS_LEADERBOARD_ID, GetBestTimeSum(false));
	}
	public void ReportMinMovesSum()
	{
		ReportScore(3, MIN_MOVES_SUMS_LEADERBOARD_ID, GetMinMovesSum(false));
	}
	public void ReportHiScoreSum()
	{
		ReportScore(4, HI_SCORE_SUMS_LEADERBOARD_ID, GetHiScoreSum(false));
	}

	/// <summary>
	/// Decides whether a change from oldValue to curValue is worth reporting for an achievement
	/// that needs achievementValue. Reaching the target sends 100 percent through Social. Partial
	/// progress sends a step count through PlayGamesPlatform, and that count is clamped to the
	/// target first.
	/// </summary>
	public void CheckReportProgress(string achievementId, int achievementValue, int curValue, int oldValue, bool reportOnlyIf100Percent, string statId)
	{
        bool reportValue;
		if (reportOnlyIf100Percent)
        {
			// 1000/1000 vs 999/1000
            // old < ach && cur >= ach
            // !(old >= ach) && !(cur < ach)
			reportValue = (oldValue < achievementValue) && !(curValue < achievementValue);
		}
		else
        {
			// In this mode any increase is reported while the old value was still below the
			// target; for example, target 10 with old 3 and new 5 reports 5 steps.
			reportValue = (oldValue < achievementValue) && (curValue > oldValue);
        }

        if (reportValue)
        {
            // Values past the target are clamped so they report as completed rather than as more
            // steps than the target.
            if (curValue > achievementValue)
            {
                curValue = achievementValue;
            }
            if (curValue == achievementValue)
            {
                Social.ReportProgress (achievementId, 100.0, (bool result) => {});
            }
            else
            {
			    int percent = curValue;

			    // Large achievement values are scaled down to at most 10000 steps.
			    if (achievementValue > 10000)
			    {
				    // Example: target 250000 and current 100000 give 100000 * 10000 / 250000 =
				    // 4000 steps.
				    percent = (int)(percent * 10000.0 / achievementValue);
			    }

                PlayGamesPlatform.Instance.SetStepsAtLeast(achievementId, percent, (bool result) => {});
            }
        }
    }
    
	/// <summary>
	/// Checks each level-count milestone with the same old and new values; the last one's target is
	/// the total number of regular levels.
	/// </summary>
	public void CheckReportBeatLevelProgress(int curValue, int oldValue, bool reportOnlyIf100Percent)
	{
		string statId = "NumLevelsBeaten";
        CheckReportProgress(CONQUEROR_10_ACHIEVEMENT_ID, 10, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(CONQUEROR_20_ACHIEVEMENT_ID, 20, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(CONQUEROR_30_ACHIEVEMENT_ID, 30, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(CONQUEROR_40_ACHIEVEMENT_ID, 40, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(CONQUEROR_50_ACHIEVEMENT_ID, 50, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(CONQUEROR_60_ACHIEVEMENT_ID, 60, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(MASTER_ACHIEVEMENT_ID, m_pLevelsFileReader.GetTotalNumLevels(false), curValue, oldValue, reportOnlyIf100Percent, statId);
	}
	public void CheckReportTotalScoreProgress(int curValue, int oldValue, bool reportOnlyIf100Percent)
	{
		string statId = "TotalScore";
        CheckReportProgress(SCORE_KEEPER_100000_ACHIEVEMENT_ID, 100000, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(SCORE_KEEPER_250000_ACHIEVEMENT_ID, 250000, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(SCORE_KEEPER_500000_ACHIEVEMENT_ID, 500000, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(SCORE_KEEPER_1000000_ACHIEVEMENT_ID, 1000000, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(SCORE_KEEPER_2500000_ACHIEVEMENT_ID, 2500000, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(SCORE_KEEPER_5000000_ACHIEVEMENT_ID, 5000000, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(SCORE_KEEPER_10000000_ACHIEVEMENT_ID, 10000000, curValue, oldValue, reportOnlyIf100Percent, statId);
    }
	public void CheckReportFruitEatenProgress(int curValue, int oldValue, bool reportOnlyIf100Percent)
	{
		string statId = "FruitEaten";
        CheckReportProgress(FRUIT_EATER_10_ACHIEVEMENT_ID, 10, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(FRUIT_EATER_25_ACHIEVEMENT_ID, 25, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(FRUIT_EATER_50_ACHIEVEMENT_ID, 50, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(FRUIT_EATER_100_ACHIEVEMENT_ID, 100, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(FRUIT_EATER_250_ACHIEVEMENT_ID, 250, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(FRUIT_EATER_500_ACHIEVEMENT_ID, 500, curValue, oldValue, reportOnlyIf100Percent, statId);
    }
	public void CheckReportMaxComboProgress(int curValue, int oldValue, bool reportOnlyIf100Percent)
	{
		string statId = "MaxCombo";
        CheckReportProgress(HIGH_ROLLER_2_ACHIEVEMENT_ID, 2, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(HIGH_ROLLER_5_ACHIEVEMENT_ID, 5, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(HIGH_ROLLER_10_ACHIEVEMENT_ID, 10, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(HIGH_ROLLER_20_ACHIEVEMENT_ID, 20, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(HIGH_ROLLER_30_ACHIEVEMENT_ID, 30, curValue, oldValue, reportOnlyIf100Percent, statId);
    }
	public void CheckReportStarProgress(int curValue, int oldValue, bool reportOnlyIf100Percent)
	{
		string statId = "NumStarsEarned";
        CheckReportProgress(STAR_CHASER_10_ACHIEVEMENT_ID, 10, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(STAR_CHASER_25_ACHIEVEMENT_ID, 25, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(STAR_CHASER_50_ACHIEVEMENT_ID, 50, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(STAR_CHASER_100_ACHIEVEMENT_ID, 100, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(STAR_CHASER_250_ACHIEVEMENT_ID, 250, curValue, oldValue, reportOnlyIf100Percent, statId);
        CheckReportProgress(STAR_CHASER_500_ACHIEVEMENT_ID, 500, curValue, oldValue, reportOnlyIf100Percent, statId);
        // Target is the total number of regular levels times 3 stats times 3 stars, the same
        // nine-per-level maximum used by AtLeastOnePerfectLevelInGroup.
        CheckReportProgress(PERFECTIONIST_ACHIEVEMENT_ID, m_pLevelsFileReader.GetTotalNumLevels(false) * 3 * 3, curValue, oldValue, reportOnlyIf100Percent, statId);
	}
	/// <summary>
	/// Only groups 1 to 9 have an achievement here; any other group number does nothing.
	/// </summary>
	public void CheckReportNinerProgress(int group, int curValue, int oldValue, bool reportOnlyIf100Percent)
	{
		switch(group)
		{
			case 1: CheckReportProgress(NINER_1_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup1"); break; // NUMSTATS * 3 = 9
			case 2: CheckReportProgress(NINER_2_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup2"); break;
			case 3: CheckReportProgress(NINER_3_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup3"); break;
			case 4: CheckReportProgress(NINER_4_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup4"); break;
			case 5: CheckReportProgress(NINER_5_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup5"); break;
			case 6: CheckReportProgress(NINER_6_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup6"); break;
			case 7: CheckReportProgress(NINER_7_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup7"); break;
			case 8: CheckReportProgress(NINER_8_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup8"); break;
			case 9: CheckReportProgress(NINER_9_ACHIEVEMENT_ID, 9, curValue, oldValue, reportOnlyIf100Percent, "MaxLevelStarsEarnedGroup9"); break;
        }
    }
	public void CheckReportGoodStudentProgress(int curValue, int oldValue, bool reportOnlyIf100Percent)
	{
        // Target is the number of levels in group 1.
        CheckReportProgress(GOOD_STUDENT_ACHIEVEMENT_ID, m_pLevelsFileReader.GetNumLevelsInGroup(1), curValue, oldValue, reportOnlyIf100Percent, "NumLevelsBeatenGroup1");
    }

    /// <summary>
    /// Re-sends progress for every achievement and every leaderboard from the current totals. It
    /// passes old 0 and the increase mode, so each achievement whose current value is above 0 and
    /// whose target was not passed from 0 is reported.
    /// </summary>
    public void CheckReportAllAchievementProgressAndScores()
    {
        CheckReportBeatLevelProgress(GetNumLevelsBeaten(false), 0, false);
        CheckReportTotalScoreProgress(m_nTotalScore, 0, false);
        CheckReportFruitEatenProgress(m_fruitEaten, 0, false);
        CheckReportMaxComboProgress(m_maxCombo, 0, false);
        CheckReportStarProgress(GetNumStarsEarnedOnAllGroups(false), 0, false);

        // The value for each regular group is its best single-level star count, to compare against
        // the nine-star target.
        for (int groupIndex = 1; groupIndex <= m_nNumGroups; ++groupIndex)
        {
            if (!m_pLevelsFileReader.IsBonusGroup(groupIndex))
            {
                int maxStarsInLevel = 0;
                for (int levelIndex = 1; levelIndex <= m_pNumLevels[groupIndex - 1]; ++levelIndex)
                {
                    int stars = GetNumStarsEarnedOnLevel(groupIndex, levelIndex);
                    if (stars > maxStarsInLevel)
                    {
                        maxStarsInLevel = stars;
                    }
                }
                CheckReportNinerProgress(groupIndex, maxStarsInLevel, 0, false);
            }
        }
        // The int literal selects the per-group overload, so this counts levels beaten in group 1
        // only.
        CheckReportGoodStudentProgress(GetNumLevelsBeaten(1), 0, false);

        ReportTotalScore();
        ReportStarsEarned();
        ReportBestTimeSum();
        ReportMinMovesSum();
        ReportHiScoreSum();
    }

	/// <summary>
	/// Adds one play to a level, capped at 999. Bonus totals only change on a level's first play;
	/// the treasure-hunt count rises when this is the first level played in its group.
	/// </summary>
	public void IncrementNumTimesPlayed(int group, int level)
	{
        m_pLevelStats[group - 1][level - 1].m_nPlayed++;
		if (m_pLevelStats[group - 1][level - 1].m_nPlayed > 999)
		{
			m_pLevelStats[group - 1][level - 1].m_nPlayed = 999;
        }

		if (m_pLevelStats[group - 1][level - 1].m_nPlayed == 1 &&
			m_pLevelsFileReader.IsBonusGroup(group))
		{
			++m_bonusLevelsPlayed;

			if (m_pLevelsFileReader.IsTreasureHuntGroup(group) && GetNumLevelsPlayed(group) == 1)
			{
				++m_tHuntsPlayed;
            }
        }
    }
	/// <summary>
	/// Adds one win to a level, capped at 999, and acts only on the first win. For bonus levels it
	/// counts the win and counts a treasure hunt as solved once every level in that group is
	/// beaten. For regular levels it checks the level-count achievements.
	/// </summary>
	public void IncrementNumTimesBeaten(int group, int level)
	{
		m_pLevelStats[group - 1][level - 1].m_nBeaten++;
		if (m_pLevelStats[group - 1][level - 1].m_nBeaten > 999)
		{
			m_pLevelStats[group - 1][level - 1].m_nBeaten = 999;
        }

        if (m_pLevelStats[group - 1][level - 1].m_nBeaten == 1)
		{
			if (m_pLevelsFileReader.IsBonusGroup(group))
            {
				++m_bonusLevelsBeaten;

				if (m_pLevelsFileReader.IsTreasureHuntGroup(group) && GetNumLevelsBeaten(group) == m_pNumLevels[group - 1])
                {
					++m_tHuntsSolved;
                }
            }
            else
			{
                // Check for Goodstudent and Master.
				int numLevelsBeaten = GetNumLevelsBeaten(false);

				if (group == 1)
				{
					int numLevelsBeatenGroup1 = GetNumLevelsBeaten (group);
					// The old value is taken as one less than the new count, so achievements are
					// reported only when this first win reaches their target.
					CheckReportGoodStudentProgress(numLevelsBeatenGroup1, numLevelsBeatenGroup1 - 1, true);
                }
                CheckReportBeatLevelProgress(numLevelsBeaten, numLevelsBeaten - 1, true);
            }
        }
    }

	/// <summary>
	/// The per-level total is capped at 35999, while the bonus total takes the full uncapped time.
	/// </summary>
	public void AddToTotalTime(int group, int level, int time)
	{
		m_pLevelStats[group - 1][level - 1].m_nTotalTime += time;
        if (m_pLevelStats[group - 1][level - 1].m_nTotalTime > 35999)
		{
			m_pLevelStats[group - 1][level - 1].m_nTotalTime = 35999;
        }

        if (m_pLevelsFileReader.IsBonusGroup(group))
        {
            m_totalBonusLevelsTime += time;
        }
    }

	/// <summary>
	/// Scores are capped at 999999999; only regular-group scores are checked against score
	/// achievements, using the totals from before and after this add.
	/// </summary>
	public void AddToTotalScore(int group, int score)
	{
		if (m_pLevelsFileReader.IsBonusGroup(group))
		{
			m_totalBonusLevelsScore += score;
			if (m_totalBonusLevelsScore > 999999999)
			{
				m_totalBonusLevelsScore = 999999999;
            }
		}
        else
        {
			// Check for Scorekeeper
			int oldtot = m_nTotalScore;

            m_nTotalScore += score;
            if (m_nTotalScore > 999999999)
            {
                m_nTotalScore = 999999999;
            }

            CheckReportTotalScoreProgress(m_nTotalScore, oldtot, true);
        }
    }
	/// <summary>
	/// Fruit totals are capped at 9999; only regular-group fruit is checked against fruit
	/// achievements.
	/// </summary>
	public void AddToFruitEaten(int group, int numFruitEaten)
	{
		if (m_pLevelsFileReader.IsBonusGroup(group))
		{
			m_bonusLevelsFruitEaten += numFruitEaten;
			if (m_bonusLevelsFruitEaten > 9999)
			{
				m_bonusLevelsFruitEaten = 9999;
			}
		}
        else
        {
			// Check for Fruiteater
			int oldfruit = m_fruitEaten;

            m_fruitEaten += numFruitEaten;
            if (m_fruitEaten > 9999)
            {
                m_fruitEaten = 9999;
            }

            CheckReportFruitEatenProgress(m_fruitEaten, oldfruit, true);
        }
    }
	public void ReplaceMaxCombo(int group, int maxCombo) // Caller ensures the max combo num is greater than previous max combo num
	{
		// Bonus combos replace their own maximum and are not checked against any achievement.
		if (m_pLevelsFileReader.IsBonusGroup(group))
		{
			m_maxBonusLevelsCombo = maxCombo;
		}
        else
        {
			// Check for Highroller
			int oldcombo = m_maxCombo;
            m_maxCombo = maxCombo;

            CheckReportMaxComboProgress(m_maxCombo, oldcombo, true);
        }
    }
	/// <summary>
	/// Stores a new best value for one stat, mapping 0 to the 35999 or 999 "no record" placeholder
	/// for time and moves. For regular groups, if the stat's stars went up, it checks star
	/// achievements. Previous totals are rebuilt from the star change; for example, a level at 5
	/// stars whose stat goes from 1 to 3 gives new 7 and previous 5.
	/// </summary>
	public void ReplaceStat(int group, int level, int stat, int val)
	{
		// Stars must be read before the value is overwritten, because the previous level and total
		// star counts are derived from it.
		int prevStatStars = GetNumStarsEarnedOnStat(group, level, stat); // for Perfectionist achievement

		if (stat == 0)
		{
			if (val == 0)
            {
                val = 35999;
            }
            m_pLevelStats[group - 1][level - 1].m_nBestTime = val;
		}
		else if (stat == 1)
		{
			if (val == 0)
			{
				val = 999;
			}
			m_pLevelStats[group - 1][level - 1].m_nMinMoves = val;
		}
		else
		{
			m_pLevelStats[group - 1][level - 1].m_nHiScore = val;
		}

		int newStars = GetNumStarsEarnedOnStat(group, level, stat);

		if (!m_pLevelsFileReader.IsBonusGroup(group) && newStars > prevStatStars) // Skip statistics for bonus levels
		{
			// Check for niner(x)
			int newAllGroupsStars = GetNumStarsEarnedOnAllGroups(false);
			int newLevelStars = GetNumStarsEarnedOnLevel(group, level);
			int prevAllGroupsStars = newAllGroupsStars - newStars + prevStatStars;
			int prevLevelStars = newLevelStars - newStars + prevStatStars;

			// Progress for the group's nine-star achievement is only checked while no other level
			// in the group already has nine stars.
			if (!AtLeastOnePerfectLevelInGroup(group, level))
			{
				CheckReportNinerProgress(group, newLevelStars, prevLevelStars, true);
            }

			// Check for star chaser
			CheckReportStarProgress(newAllGroupsStars, prevAllGroupsStars, true);
		}
    }

	public void SetUnlockAllLevels(bool set)
    {
        m_bUnlockAllLevels = set;
    }

    public bool IsUnlockAllLevelsSet()
    {
        return m_bUnlockAllLevels;
    }

    public void SetAdsEnabled (bool enabled)
    {
        m_adsEnabled = enabled;
    }

    public bool AreAdsEnabled ()
    {
        return m_adsEnabled;
    }
	/// <summary>
	/// m_nNumGroups is passed as the 1-based number of the bonus group, the last group.
	/// </summary>
	public bool SelectedBonusLevelIsStillValid(JLevelsFileReader bonusLevelsFileReader)
	{
		return m_pLevelsFileReader.BonusLevelIsStillValid(m_nNumGroups, m_selectedBonusLevel, bonusLevelsFileReader);
	}

	/// <summary>
	/// Asking for the bonus group returns the last group number rather than a stored selection.
	/// </summary>
	public int GetSelectedGroup(bool getBonusGroup = false)
	{
		return getBonusGroup ? m_nNumGroups : m_nSelectedGroup;
	}
	public int GetSelectedLevel(bool getBonusLevel = false)
	{
		return getBonusLevel ? m_selectedBonusLevel : m_nSelectedLevel;
	}

    /// <summary>
    /// Selecting a level in a bonus group changes only the bonus level, so the regular group and
    /// level selection is kept.
    /// </summary>
    public void SetSelectedGroupLevel(int selectedGroup, int selectedLevel)
    {
        if (m_pLevelsFileReader.IsBonusGroup(selectedGroup))
		{
			m_selectedBonusLevel = selectedLevel;
        }
        else
        {
            m_nSelectedGroup = selectedGroup;
		    m_nSelectedLevel = selectedLevel;
        }
    }
    public void SetSelectedBonusLevel(int selectedLevel)
    {
        m_selectedBonusLevel = selectedLevel;
    }
    /// <summary>
    /// Moves the bonus selection within 1 to the bonus group's level count.
    /// </summary>
    public void ScrollSelectedBonusLevel(int scroll, bool wrapAround)
	{
		m_selectedBonusLevel = Util.ScrollValue(m_selectedBonusLevel, scroll, 1, m_pNumLevels[m_nNumGroups - 1], wrapAround);
	}

	/// <summary>
	/// Moves the selected group within 1 to the number of selectable groups; the selected level
	/// goes back to 1 only when the group actually changes.
	/// </summary>
	public void ScrollSelectedGroup(int scroll, bool wrapAround, bool isLockedGroupSelectable)
	{
		int[] numGroupsUnlocked = new int[1];
		int oldSelectedGroup = m_nSelectedGroup;

		if (isLockedGroupSelectable)
		{
			numGroupsUnlocked[0] = m_nNumGroups;
        }
		else
		{
			GetUnlockInfo(numGroupsUnlocked, null, null);
        }

        // With bonus levels present the limit is held to the regular groups, so scrolling never
        // lands on the bonus group.
        if (m_pLevelsFileReader.HasBonusLevels() && numGroupsUnlocked[0] > m_nNumGroups - 1)
        {
			// Scroll past the bonus levels to allow simple looping with wrapAround = true.  We stay within m_nNumGroups - 1 instead of m_nNumGroups.  Bonus levels can't be unlocked.
			numGroupsUnlocked[0] = m_nNumGroups - 1;
        }
		
        oldSelectedGroup = Util.ScrollValue(oldSelectedGroup, scroll, 1, numGroupsUnlocked[0], wrapAround);

		if (oldSelectedGroup != m_nSelectedGroup)
		{
			m_nSelectedGroup = oldSelectedGroup;
			m_nSelectedLevel = 1;
		}
    }
	/// <summary>
	/// With scrollSelectedGroup, moves through a 0-based storage index across all unlocked regular
	/// levels, so scrolling past a group's last level goes to the next group. Otherwise it moves
	/// within the current group's 1 to level count.
	/// </summary>
	public void ScrollSelectedLevel(int scroll, bool wrapAround, bool scrollSelectedGroup, bool isLockedGroupSelectable)
	{
		if (scrollSelectedGroup)
		{
			int[] numLevelsUnlocked = new int[1];
			int[] groupLevel = new int[2];
			int storageIndex = m_pLevelsFileReader.GetStorageIndexFromGroupLevel(m_nSelectedGroup, m_nSelectedLevel);
            int totalNumLevels = m_pLevelsFileReader.GetTotalNumLevels(false);

            if (isLockedGroupSelectable)
			{
				numLevelsUnlocked[0] = totalNumLevels;
			}
			else
			{
				GetUnlockInfo(null, numLevelsUnlocked, null);
			}

			// The upper limit is the unlocked level count minus 1, since storage indices start at
			// 0.
			storageIndex = Util.ScrollValue(storageIndex, scroll, 0, numLevelsUnlocked[0] - 1, wrapAround);
		    m_pLevelsFileReader.GetGroupLevelFromStorageIndex(storageIndex, groupLevel);

		    m_nSelectedGroup = groupLevel[0];
		    m_nSelectedLevel = groupLevel[1];
        }
        else
        {
			m_nSelectedLevel = Util.ScrollValue(m_nSelectedLevel, scroll, 1, m_pNumLevels[m_nSelectedGroup - 1], wrapAround);
        }
    }
}
