/*
 * Holds one level's play counters and personal records, with a CRC value stored alongside them.
 * The file methods use a fixed order of six ints: played, beaten, total time, best time, minimum
 * moves and high score. The CRC follows only when the flag is set, so the reads must use the same
 * order and flag as WriteToFile. Merge and the merging read combine stored and incoming values
 * with a higher-is-better or lower-is-better rule for each field.
 */
using System.IO;

public class LevelStats
{
        public int m_nPlayed;
        public int m_nBeaten;
        public int m_nTotalTime;
        public int m_nBestTime;
        public int m_nMinMoves;
        public int m_nHiScore;
        public int m_crc;    // used for validating save data

    //------------------------------------------------------------------------

        public LevelStats()
        {
            ResetStats();
            // ResetStats does not touch m_crc, so it is zeroed separately here.
            m_crc = 0;
        }

    //------------------------------------------------------------------------

        public void ClearRecords()
        {
	        // Records start at their bounds from Dfn: the maximum time, the maximum moves and the
	        // minimum points.
	        m_nBestTime = Dfn.LEVELS_MAX_TIME;
	        m_nMinMoves = Dfn.LEVELS_MAX_MOVES;
	        m_nHiScore = Dfn.LEVELS_MIN_POINTS;
        }

    //------------------------------------------------------------------------

        public void ResetStats()
        {
	        m_nPlayed = 0;
	        m_nBeaten = 0;
	        m_nTotalTime = 0;
	        ClearRecords();
        }

    //------------------------------------------------------------------------

        public void ReadFromFileAndMergeValues(MemFile mf, bool readCrc)
        {
	        // The counters and high score pass a higher-is-better rule with 0 as the last
	        // argument; best time and minimum moves pass a lower-is-better rule with one below
	        // their maximum. The CRC is read plainly, not merged.
	        mf.readIntIfBetter(ref m_nPlayed, Dfn.RIIB_HIGHER_IS_BETTER, 0); 
            mf.readIntIfBetter(ref m_nBeaten, Dfn.RIIB_HIGHER_IS_BETTER, 0);
            mf.readIntIfBetter(ref m_nTotalTime, Dfn.RIIB_HIGHER_IS_BETTER, 0); 
            mf.readIntIfBetter(ref m_nBestTime, Dfn.RIIB_LOWER_IS_BETTER, Dfn.LEVELS_MAX_TIME-1);
	        mf.readIntIfBetter(ref m_nMinMoves, Dfn.RIIB_LOWER_IS_BETTER, Dfn.LEVELS_MAX_MOVES-1); 
            mf.readIntIfBetter(ref m_nHiScore, Dfn.RIIB_HIGHER_IS_BETTER, 0);
	        if (readCrc)
		        m_crc = mf.readInt();
        }

        public void ReadFromFile(MemFile mf, bool readCrc)
        {
	        // Overwrites every field with the stored values, with no merging.
	        m_nPlayed = mf.readInt(); 
            m_nBeaten = mf.readInt();
            m_nTotalTime = mf.readInt(); 
            m_nBestTime = mf.readInt();
	        m_nMinMoves = mf.readInt(); 
            m_nHiScore = mf.readInt();
	        if (readCrc)
		        m_crc = mf.readInt();
        }

        public void WriteToFile(BinaryWriter dos, bool writeCrc)
        {
	        dos.Write( (int) m_nPlayed ); 
            dos.Write( (int) m_nBeaten );
            dos.Write( (int) m_nTotalTime ); 
            dos.Write( (int) m_nBestTime );
	        dos.Write( (int) m_nMinMoves ); 
            dos.Write( (int) m_nHiScore );

	        if (writeCrc)
		        dos.Write( (int) m_crc );
        }

    //------------------------------------------------------------------------

        public void Merge(LevelStats stats)
        {
            // The incoming stats are the first argument and the current ones the second; m_crc is
            // not merged and keeps its current value.
            m_nPlayed = Util.MergeValues(stats.m_nPlayed, m_nPlayed, Dfn.HIGHER_IS_BETTER);    
            m_nBeaten = Util.MergeValues(stats.m_nBeaten, m_nBeaten, Dfn.HIGHER_IS_BETTER);         
            m_nTotalTime = Util.MergeValues(stats.m_nTotalTime, m_nTotalTime, Dfn.HIGHER_IS_BETTER); 
            m_nBestTime = Util.MergeValues(stats.m_nBestTime, m_nBestTime, Dfn.LOWER_IS_BETTER);        
            m_nMinMoves = Util.MergeValues(stats.m_nMinMoves, m_nMinMoves, Dfn.LOWER_IS_BETTER);        
            m_nHiScore = Util.MergeValues(stats.m_nHiScore, m_nHiScore, Dfn.HIGHER_IS_BETTER); 
        }
}
