/*
 * Reads the XML level definitions into per-group and per-level records, then answers queries about
 * them and turns a level's stored map into game objects. Load walks the document element by
 * element: leveldefinitions sets the language count, groups adds to the totals and the largest
 * board size, each group element appends a GroupInfo, and each level element parses its text block
 * into a LevelInfo. That LevelInfo is appended to the group its attribute names. The nlangs
 * attribute must come before any group or level, because every per-language array is sized from
 * it, and a group must come before its levels. A second reader loaded from the bonus file can be
 * merged in with AppendBonusLevelsFile, which adds that reader's first group as the last group
 * here; RemoveBonusLevels takes it off again. Queries take 1-based group and level numbers, and
 * the text getters pick from the per-language arrays by the selected language index.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Holds the parsed groups along with totals kept beside them. m_nGroups and m_nTotalLevels come
/// from the groups element's attributes and are adjusted by the bonus merge, while m_groups grows
/// by one entry per group element.
/// </summary>
public class JLevelsFileReader
{
	// string constants for group info
	  public const string NO_CLUE_STRING = "No Clue";

	/// <summary>
	/// The reader over the loaded bytes; set by Load(bool, string) and cleared by Delete, while the
	/// parsing methods take their reader as a parameter.
	/// </summary>
	private XmlReader	m_reader;
	/// <summary>
	/// Largest column count over the loaded files, from the groups element's maxcols and raised by
	/// AppendBonusLevelsFile; GetNumColsAndRows returns it when no level is given, and it sizes the
	/// preview frame list.
	/// </summary>
	private int m_nMaxNumCols;
	private int m_nMaxNumRows;
	/// <summary>
	/// Board size of the regular file alone, recorded when loading it so RemoveBonusLevels can drop
	/// back to it after a bonus merge raised the maximums; zero in a reader that loaded a bonus
	/// file.
	/// </summary>
	private int m_regularLevelsMaxNumCols;
	private int m_regularLevelsMaxNumRows;

	/// <summary>
	/// Group and level counts summed from groups attributes; the bonus merge adds one group and its
	/// levels, and GetNumGroups and GetTotalNumLevels subtract them again when bonus content is
	/// excluded.
	/// </summary>
	private int		m_nGroups;
	private int		m_nTotalLevels;

	// language information
	private	int		m_nLanguages;	// number of languages in the xml
	/// <summary>
	/// Index into every per-language name, instruction, clue and letter array, so it must stay
	/// below the nlangs count read from the file.
	/// </summary>
	private	int		m_language;		// currently selected language (by index)

	/// <summary>
	/// True when the last group is bonus content; IsBonusGroup, GetNumGroups, GetTotalNumLevels and
	/// RemoveBonusLevels all rely on that position.
	/// </summary>
	private bool	m_hasBonusLevels;

	/// <summary>
	/// Groups in file order; group number n is m_groups[n-1], and each level element is added to
	/// the group its group attribute names.
	/// </summary>
	private List<GroupInfo>	m_groups = new List<GroupInfo>();

  /// <summary>
  /// Built lazily on first use by CreateObject: value 0 marks the empty cell code, value 1 marks
  /// codes that become plain above-ground stagnant objects.
  /// </summary>
  private static Dictionary<string, int> s_simpleObjectNames;

  /// <summary>
  /// Built lazily by CreateObject: values 0 and 1 are the two monster families, 2 to 5 the four
  /// retracting spike variants.
  /// </summary>
  private static Dictionary<string, int> s_monsterAndSpikeNames;

	/// <summary>
	/// Only sets starting values; the language index passed in is used by every text getter until
	/// SetLanguage changes it.
	/// </summary>
	public JLevelsFileReader( int initlanguage)
	{
		m_nMaxNumCols = m_nMaxNumRows = 0;

		m_nGroups = 0;
		m_nTotalLevels = 0;
		m_nLanguages = 0;
		m_language = initlanguage;
		m_reader = null;

		m_hasBonusLevels = false;
	}

	/// <summary>
	/// Preview frame ids, two per cell, in the same layout as a level map. Load and
	/// AppendBonusLevelsFile grow it to the largest board and it never shrinks, so smaller boards
	/// use only its front part.
	/// </summary>
	List<int>	m_loadedPreviewFrames = new List<int>();

  /// <summary>
  /// Shared by every reader and handed to the bitmap by LoadObjectColors together with the frame
  /// list.
  /// </summary>
  private static AAImage m_previewFramesImage = AAImage.LoadImage(128, 1, 1);

  /// <summary>
  /// Picks the source bytes, parses them and records the bonus state. Passed text takes precedence;
  /// otherwise a bonus load reads the bonus file from disk and a regular load reads the bundled
  /// levels text asset. CRCs are computed only on the bonus branch, so GetLevelMapCRC32 returns 0
  /// for levels from a regular load.
  /// </summary>
  public void Load(bool isBonusLevelsFile, string textData = null)
  {
    byte[] bytes = null;
    if (textData != null)
      bytes = Encoding.UTF8.GetBytes(textData);
    else if (isBonusLevelsFile)
    {
      if (File.Exists(Dfn.BONUS_LEVELS_FILE_NAME))
        bytes = File.ReadAllBytes(Dfn.BONUS_LEVELS_FILE_NAME);
    }
    else
      bytes = ResDefs.GetTextAsset("levels/levels_txt").bytes;
    // A bonus file that does not exist leaves this reader empty: no groups, and HasBonusLevels
    // stays false.
    if (bytes == null)
      return;
    this.m_reader = XmlReader.Create(new MemoryStream(bytes));
    if (isBonusLevelsFile)
    {
      this.Load(this.m_reader, true);
      // A reader holding only bonus content has no regular part to fall back to, so its regular
      // maximums are zero.
      this.m_regularLevelsMaxNumCols = 0;
      this.m_regularLevelsMaxNumRows = 0;
      // A bonus file counts as having bonus levels only when its groups element declared at least
      // one level.
      this.m_hasBonusLevels = this.m_nTotalLevels > 0;
    }
    else
    {
      this.Load(this.m_reader, false);
      // Kept so RemoveBonusLevels can restore this size after a merge has raised the maximums.
      this.m_regularLevelsMaxNumCols = this.m_nMaxNumCols;
      this.m_regularLevelsMaxNumRows = this.m_nMaxNumRows;
      this.m_hasBonusLevels = false;
    }
    // Pads the preview list to cols*rows*2 entries; a 20 by 15 maximum gives 600. Entries already
    // present are kept, so a repeated load only adds the shortfall.
    for (int index = 0; index < this.m_nMaxNumCols * this.m_nMaxNumRows * 2; ++index)
    {
      if (index >= this.m_loadedPreviewFrames.Count)
        this.m_loadedPreviewFrames.Add(0);
    }
  }

  /// <summary>
  /// Drops the last group, the one AppendBonusLevelsFile added, and takes its levels off the total.
  /// The preview list keeps its larger size; map indexing always uses each level's own dimensions.
  /// </summary>
  public void RemoveBonusLevels()
  {
    // Without this check the last regular group would be removed.
    if (!m_hasBonusLevels)
      return;
    // Restores the board maximums recorded by Load on the regular file.
    m_nMaxNumCols = m_regularLevelsMaxNumCols;
    m_nMaxNumRows = m_regularLevelsMaxNumRows;
    m_nTotalLevels -= m_groups[m_nGroups - 1].nLevels;
    m_groups.RemoveAt(m_nGroups - 1);
    --m_nGroups;
    m_hasBonusLevels = false;
  }

  /// <summary>
  /// Merges a reader loaded from the bonus file: its first group becomes this reader's last group,
  /// and the totals and board maximums grow to cover it.
  /// </summary>
  public void AppendBonusLevelsFile(JLevelsFileReader bonusLevelsFileReader)
  {
    // A bonus reader with no declared levels, including one whose file did not exist, changes
    // nothing here.
    if (bonusLevelsFileReader.m_nTotalLevels <= 0)
      return;
    m_nMaxNumCols = Math.Max(m_nMaxNumCols, bonusLevelsFileReader.m_nMaxNumCols);
    m_nMaxNumRows = Math.Max(m_nMaxNumRows, bonusLevelsFileReader.m_nMaxNumRows);
    // Same padding as in Load, for the possibly larger board size.
    for (int index = 0; index < m_nMaxNumCols * m_nMaxNumRows * 2; ++index)
    {
      if (index >= m_loadedPreviewFrames.Count)
        m_loadedPreviewFrames.Add(0);
    }
    // Only the bonus reader's first group is taken, and the level count added is that group's
    // numlevels attribute.
    m_nTotalLevels += bonusLevelsFileReader.m_groups[0].nLevels;
    m_groups.Add(bonusLevelsFileReader.m_groups[0]);
    ++m_nGroups;
    m_hasBonusLevels = true;
  }

  /// <summary>
  /// Levels outside the bonus group are reported valid. A bonus level stays valid only when the
  /// freshly loaded bonus reader still has a level at that position in its group 1 and the two map
  /// CRCs match, so a changed or removed bonus level reads as stale.
  /// </summary>
  public bool BonusLevelIsStillValid(int group, int level, JLevelsFileReader bonusLevelsFileReader)
  {
    if (!this.IsBonusGroup(group))
      return true;
    // Positions beyond the fresh file's level count fall through to false.
    if (bonusLevelsFileReader.HasBonusLevels() && level <= bonusLevelsFileReader.GetNumLevelsInGroup(1))
    {
      uint crc = this.GetLevelMapCRC32(group, level);
      uint bonusCrc = bonusLevelsFileReader.GetLevelMapCRC32(1, level);
      if (bonusCrc == crc)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Logs every group name and each of its level names in the current language, the bonus group
  /// included.
  /// </summary>
  public void Test()
  {
    int numGroups = this.GetNumGroups(true);
    for (int group = 1; group <= numGroups; ++group)
    {
      Debug.Log(this.GetGroupName(group));
      int numLevels = this.GetNumLevelsInGroup(group);
      for (int level = 1; level <= numLevels; ++level)
        Debug.Log("  " + this.FetchName(group, level));
    }
  }

  /// <summary>
  /// Drops the XmlReader reference; the parsed groups stay usable.
  /// </summary>
  public void Delete()
  {
    this.m_reader = null;
  }

  /// <summary>
  /// Background types 0 to 4 map to the same image id; any other value gives -1.
  /// </summary>
  public int GetWorldBgImageId(int backgroundtype)
  {
    int imageId = -1;
    switch (backgroundtype)
    {
      case 0:
        imageId = 0;
        break;
      case 1:
        imageId = 1;
        break;
      case 2:
        imageId = 2;
        break;
      case 3:
        imageId = 3;
        break;
      case 4:
        imageId = 4;
        break;
    }
    return imageId;
  }

	// crc of level, use to make bonus levels immediately stale when changing bonus levels file
	public uint GetLevelMapCRC32(int group, int level)
	{
		// Computed by Util.crc32 over the level's two-layer map during a bonus load, and 0 for
		// levels loaded without CRC.
		return m_groups[group-1].m_levels[level-1].m_crc;
	}

	/// <summary>
	/// Reads the language count that sizes every per-language array created afterwards; a missing
	/// attribute converts to 0 and gives empty arrays.
	/// </summary>
	public void Load_leveldefinitions(XmlReader reader)
	{
		string	rawNLangs = reader["nlangs"];
		m_nLanguages = Convert.ToInt32( rawNLangs);
	}

	public void Load_groups(XmlReader reader)
	{
		// Adds rather than assigns, so repeated groups elements, or repeated loads into the same
		// instance, sum up.
		string	rawNum = reader["num"];
		m_nGroups += Convert.ToInt32( rawNum);

		string	rawTotalLevels = reader["totallevels"];
		m_nTotalLevels += Convert.ToInt32( rawTotalLevels);

		string	strMaxNumCols = reader["maxcols"];
		// The maximums only grow; a missing attribute converts to 0 and leaves the current value.
		m_nMaxNumCols = Math.Max( Convert.ToInt32( strMaxNumCols), m_nMaxNumCols);

		string	strMaxNumRows = reader["maxrows"];
		m_nMaxNumRows = Math.Max( Convert.ToInt32( strMaxNumRows), m_nMaxNumRows);
	}

	/// <summary>
	/// Creates a GroupInfo from the attributes, then reads the element's text child: one line per
	/// language, each either a letter prefix with a dot and a name, or a plain name.
	/// </summary>
	public void Load_group(XmlReader reader)
	{
		GroupInfo	groupInfo = new GroupInfo();
		// Added before its fields are filled; Load_level finds groups by position, so the nth
		// group element becomes group n.
		m_groups.Add( groupInfo);

		string	strNumLevels = reader["numlevels"];
		groupInfo.nLevels = Convert.ToInt32( strNumLevels);

		// establish difficulty
		string	str = reader["difficulty"];
		// Difficulty becomes 0, 1 or 2; any other text leaves the GroupInfo's default value.
		switch( str) {
			case "Easy":
				groupInfo.difficulty = 0;
				break;
			case "Medium":
				groupInfo.difficulty = 1;
				break;
			case "Hard":
				groupInfo.difficulty = 2;
				break;
		}

		string	strUnlockAt = reader[ "unlockAt"];
		// A missing unlockAt attribute converts to 0.
		groupInfo.nUnlockAt = Convert.ToInt32( strUnlockAt);

		// allocate name memory
		groupInfo.m_names = new string[m_nLanguages];
		// Group letters stay null for lines without a prefix, and GetGroupNumberString then shows
		// the number instead.
		groupInfo.m_groupLetters = new string[m_nLanguages];

		// Advances into the element's content; if the first child is not text, the names and
		// letters all stay null.
		reader.Read();
		if( reader.NodeType == XmlNodeType.Text)
		{
			string	nameStr = reader.Value;
			nameStr = nameStr.Trim();
			string	currLine = null;
			StringReader	sr = new StringReader(nameStr);
			for( int idx = 0; idx < m_nLanguages; idx++)
			{
				currLine = sr.ReadLine();
				currLine = currLine.Trim();
				// A dot as the second character marks a one-character prefix: "B. Desert Run"
				// gives letter "B" and name "Desert Run". A line whose first dot is anywhere else
				// is kept whole as the name.
				if (1 == currLine.IndexOf('.'))
				{
					char[]	splitChars = new char[1];
					splitChars[0] = '.';
					// The limit of 2 keeps any later dots inside the name part.
					string[] parts = currLine.Split(splitChars, 2); 
					groupInfo.m_groupLetters[idx] = parts[0].Trim();
					groupInfo.m_names[idx] = parts[1].Trim();
				}
				else 
				{
					groupInfo.m_groupLetters[idx] = null;
					groupInfo.m_names[idx] = currLine;
				}

			}
		}
	}

	/// <summary>
	/// Converts a time field to a count in which the first number weighs 600, the second 10 and the
	/// third 1. No pattern is anchored, so they are tried from most to least specific; the m:s
	/// pattern would also match inside "1:23.4". "1:23.4" gives 600+230+4=834, "23.4" gives 234,
	/// "1:23" gives 830, "45" gives 450, and text without digits gives 0. The part after the dot is
	/// added as a whole number, so "23.45" gives 230+45=275.
	/// </summary>
	public int _TimeStringToTenths(string str)
	{
		int		nHours = 0;
		int		nMinutes = 0;
		int		nTenths = 0;

		Regex	r1 = new Regex( @"(\d+):(\d+)\.(\d+)");
		Match	m1 = r1.Match( str);
		if( m1.Success)
		{
			nHours = Convert.ToInt32( m1.Groups[1].Value);
			nMinutes = Convert.ToInt32( m1.Groups[2].Value);
			nTenths = Convert.ToInt32( m1.Groups[3].Value);

			return ( (nHours * 60) * 10) + ( nMinutes * 10) + nTenths;
		}

		Regex	r3 = new Regex( @"(\d+)\.(\d+)");
		Match	m3 = r3.Match( str);
		if( m3.Success)
		{
			nMinutes = Convert.ToInt32( m3.Groups[1].Value);
			nTenths = Convert.ToInt32( m3.Groups[2].Value);

			return ( (nHours * 60) * 10) + ( nMinutes * 10) + nTenths;
		}

		Regex	r2 = new Regex( @"(\d+):(\d+)");
		Match	m2 = r2.Match( str);
		if( m2.Success)
		{
			nHours = Convert.ToInt32( m2.Groups[1].Value);
			nMinutes = Convert.ToInt32( m2.Groups[2].Value);
			
			return ( (nHours * 60) * 10) + ( nMinutes * 10) + nTenths;
		}

		Regex	r4 = new Regex( @"(\d+)");
		Match	m4 = r4.Match( str);
		if( m4.Success)
		{
			nMinutes = Convert.ToInt32( m4.Groups[1].Value);

			return ( (nHours * 60) * 10) + ( nMinutes * 10) + nTenths;
		}

		return 0;
	}

	/// <summary>
	/// Parses one level element. The attributes give the group number, an optional unlock date and
	/// the clue flag. The text child then holds, line by line: names, instructions and (only when
	/// hasClue is true) clues, one line per language for each. After those come a size line, a
	/// power-up line, a times line, a moves line, a scores line and one line per map row. The
	/// finished LevelInfo is appended to its group, so levels must appear in level order within it.
	/// </summary>
	public void Load_level(XmlReader reader, bool calcLevelCRC)
	{
		LevelInfo	levelInfo = new LevelInfo();
		
		string	stringGroup;
		int		iGroup;
		stringGroup = reader["group"];
		iGroup = Convert.ToInt32( stringGroup);

		char[]	splitChars = new char[1];
		splitChars[0] = '/';
		string[]	parms = null;
		string	stringUnlockOn = Convert.ToString( reader["unlockOn"]);
		// Split on '/' into month, day and year as parts 0, 1 and 2; anything other than exactly
		// three parts stores zeros, which LevelIsUnlockedToday treats as always available.
		parms = stringUnlockOn.Split( splitChars);
		if( 3 == parms.Length)
		{
			levelInfo.m_unlockOnMonth = Convert.ToInt32( parms[0]);
			levelInfo.m_unlockOnDay = Convert.ToInt32( parms[1]);
			levelInfo.m_unlockOnYear = Convert.ToInt32( parms[2]);
			// A year field under 100 is offset by 2000.
			if( levelInfo.m_unlockOnYear < 100)
				levelInfo.m_unlockOnYear += 2000;
		}
		else{
			levelInfo.m_unlockOnMonth = 0;
			levelInfo.m_unlockOnDay = 0;
			levelInfo.m_unlockOnYear = 0;
		}

		string	stringHasClue;
		bool	bHasClue;
		stringHasClue = reader["hasClue"];
		// A missing hasClue attribute converts to false.
		bHasClue = Convert.ToBoolean( stringHasClue);

		// allocate level-info name, instruction, and clue memory
		levelInfo.m_names = new string[m_nLanguages];
		levelInfo.m_instructions = new string[m_nLanguages];
		levelInfo.m_clues = new string[m_nLanguages];

		reader.Read();
		// Without a text child the level keeps per-language arrays of nulls and no map.
		if( reader.NodeType == XmlNodeType.Text)
		{
			string	infoStr = reader.Value;
			infoStr = infoStr.Trim();
			string	currLine = null;
			StringReader	sr = new StringReader(infoStr);
			int		idx;

			for( idx = 0; idx < m_nLanguages; idx++)
			{
				currLine = sr.ReadLine();
				levelInfo.m_names[idx] = currLine.Trim();
			}
			for( idx = 0; idx < m_nLanguages; idx++)
			{
				currLine = sr.ReadLine();
				levelInfo.m_instructions[idx] = currLine.Trim();
			}
			// With hasClue false, no clue lines are consumed, and every language gets
			// NO_CLUE_STRING, which LevelHasClue tests against.
			for( idx = 0; idx < m_nLanguages; idx++)
			{
				if( bHasClue == true)
				{
					currLine = sr.ReadLine();
					levelInfo.m_clues[idx] = currLine.Trim();
				}
				else
				{
					levelInfo.m_clues[idx] = NO_CLUE_STRING;
				}
			}

			string[]	items;
			char[]	splitChars1 = new char[1];
			splitChars1[0] = ' ';

			currLine = sr.ReadLine();
			// Size line: columns, rows, background type, then the playable rectangle as x, y, dx,
			// dy. It is split on single spaces, so fields must be separated by exactly one space.
			items = currLine.Trim().Split( splitChars1);
			levelInfo.m_nNumCols = Convert.ToInt32( items[0]);
			levelInfo.m_nNumRows = Convert.ToInt32( items[1]);
			levelInfo.m_backgroundType = Convert.ToInt32( items[2]);
			levelInfo.m_nWorldBgImageId = GetWorldBgImageId( levelInfo.m_backgroundType);

			levelInfo.m_sPlayableBRect.x = Convert.ToInt32( items[3]);
			levelInfo.m_sPlayableBRect.y = Convert.ToInt32( items[4]);
			levelInfo.m_sPlayableBRect.dx = Convert.ToInt32( items[5]);
			levelInfo.m_sPlayableBRect.dy = Convert.ToInt32( items[6]);

			// if playable brect not specified, make it the entire level
			if( levelInfo.m_sPlayableBRect.dx <= 0 || levelInfo.m_sPlayableBRect.dy <= 0)
			{
				// For example, dx 0 on a 12 by 9 level gives the rectangle 0, 0, 12, 9.
				levelInfo.m_sPlayableBRect.x = 0;
				levelInfo.m_sPlayableBRect.y = 0;
				levelInfo.m_sPlayableBRect.dx = levelInfo.m_nNumCols;
				levelInfo.m_sPlayableBRect.dy = levelInfo.m_nNumRows;
			}

			// power ups and points at bronze, silver, gold
			currLine = sr.ReadLine().Trim();

			// regex it out
			Regex		r1 = new Regex( @"P1=(\d+) P2=(\d+) P3=(\d+)");
			// The values of P1, P2 and P3 land at indices 0 to 2, which line up with the small,
			// medium and large power-up types from GetPowerUpInfoMap.
			Match		m1 = r1.Match( currLine);
			levelInfo.m_PowerUpValues[0] =	Convert.ToInt32( m1.Groups[1].Value);
			levelInfo.m_PowerUpValues[1] =	Convert.ToInt32( m1.Groups[2].Value);
			levelInfo.m_PowerUpValues[2] =	Convert.ToInt32( m1.Groups[3].Value);

			// times to do it in
			currLine = sr.ReadLine().Trim();
			items = currLine.Split( splitChars1);
			// Index 0 holds the three-star time limit and index 2 the one-star limit, matching how
			// GetNumStarsFromBestTime checks from index 2 down.
			levelInfo.m_bestTimes[0] = _TimeStringToTenths( items[0]);
			levelInfo.m_bestTimes[1] = _TimeStringToTenths( items[1]);
			levelInfo.m_bestTimes[2] = _TimeStringToTenths( items[2]);

			// min number of moves to solve it
			currLine = sr.ReadLine().Trim();

			// regex it out, get an array
			Regex		r2 = new Regex( @"(\d+) (\d+) (\d+)");
			Match		m2 = r2.Match( currLine);
			// As with times, index 0 is the fewest moves and is needed for three stars.
			levelInfo.m_minMoves[0] = Convert.ToInt32( m2.Groups[1].Value);
			levelInfo.m_minMoves[1] = Convert.ToInt32( m2.Groups[2].Value);
			levelInfo.m_minMoves[2] = Convert.ToInt32( m2.Groups[3].Value);

			// hi scores
			currLine = sr.ReadLine().Trim();

			// regex it out, get an array
			Regex		r3 = new Regex( @"(\d+) (\d+) (\d+)");
			Match		m3 = r3.Match( currLine);
			// For scores, index 0 is likewise the three-star threshold, but GetNumStarsFromHiScore
			// requires reaching it rather than staying under it.
			levelInfo.m_hiScores[0] = Convert.ToInt32( m3.Groups[1].Value);
			levelInfo.m_hiScores[1] = Convert.ToInt32( m3.Groups[2].Value);
			levelInfo.m_hiScores[2] = Convert.ToInt32( m3.Groups[3].Value);

			// get the level map
			char[]	objectMap = new char[ 2 * levelInfo.m_nNumCols * levelInfo.m_nNumRows];
			// Two entries per cell, row by row: cell (col,row) layer L sits at (row*cols+col)*2+L.
			// On a 10-column map, cell (3,2) layer 1 is at (2*10+3)*2+1 = 47. LoadObjects and the
			// other map readers use the same layout.
			int		iCurObj = 0;
			for ( int row = 0; row < levelInfo.m_nNumRows; row++)
			{
				currLine = sr.ReadLine().Trim();
				items = currLine.Split( splitChars1);

				for( int col = 0; col < levelInfo.m_nNumCols; col++)
				{
					// Each token has four characters: the first pair is the layer 0 code and the
					// second pair the layer 1 code. Both are looked up in MapObjects.TWOCC_TO_ID,
					// whose indexer throws for a pair it does not contain.
					string	twoLetterCode = items[col].Substring( 0, 2);
					string	nextTwoLetterCode = items[col].Substring( 2, 2);

					// insert both layers of the cell into the map
					objectMap[ iCurObj] =			MapObjects.TWOCC_TO_ID[ twoLetterCode];
					objectMap[ iCurObj + 1] =		MapObjects.TWOCC_TO_ID[ nextTwoLetterCode];
					iCurObj += 2;
				}
			}

			levelInfo.m_map = objectMap;
		    // Only bonus loads ask for the CRC; BonusLevelIsStillValid compares these values.
		    levelInfo.m_crc = calcLevelCRC ? Util.crc32( levelInfo.m_map, 0, levelInfo.m_map.Length) : 0;

			// count the coins!
			levelInfo.m_nCoins = 0;
			// Counts entries on both layers whose type is a moving or stagnant goal object;
			// GetNumCoins returns this count.
			for ( int i = 0; i < objectMap.Length; i++)
			{
				ObjType ot = MapObjects.MAPOBJID_TO_OBJTYPE[ objectMap[i]];
				if( ObjType.MOVING_GOAL_OBJECT == ot || ObjType.STAGNANT_GOAL_OBJECT == ot)
					levelInfo.m_nCoins++;
			}
		}

		// Store this new LevelInfo instance away.
		m_groups[iGroup - 1].m_levels.Add( levelInfo);
	}

	/// <summary>
	/// Walks the whole document and dispatches on element names; end tags, text and unknown
	/// elements are skipped. Load_group and Load_level read ahead to their text child, so that
	/// child is consumed before this loop's next Read.
	/// </summary>
	public void Load(XmlReader reader, bool calcLevelCRC)
	{
		while( reader.Read())
		{
			XmlNodeType	nType = reader.NodeType;
			if( nType != XmlNodeType.Element)
			{
				continue;
			}
			switch( reader.Name)
			{
				case "leveldefinitions":
				{
					Load_leveldefinitions( reader);
					break;
				}
				case "groups":
				{
					Load_groups( reader);
					break;
				}
				case "group":
				{
					Load_group( reader);
					break;
				}
				case "levels":
				{
					// The levels element carries nothing needed; its level children are handled as
					// they arrive.
					break;
				}
				case "level":
				{
					Load_level( reader, calcLevelCRC);
					break;
				}
				default:
				{
					// NOP
					break;
				}
			}
		}
	}

	/// <summary>
	/// Fills the three power-up types in the index order used for the P1 to P3 values; the array
	/// needs at least three slots.
	/// </summary>
	public void GetPowerUpInfoMap(ObjType[] map)
	{
		map[0] = ObjType.S_POINTS_POWER_UP_OBJECT;
		map[1] = ObjType.M_POINTS_POWER_UP_OBJECT;
		map[2] = ObjType.L_POINTS_POWER_UP_OBJECT;
	}

	/// <summary>
	/// Derives a switch's parameters from its offset within its family of ids: offset/4 gives
	/// xybase and offset%4 gives the colour index. Offset 6 gives xybase 1 and colour index 2, and
	/// index 2 is the one that gets 7000 as the last argument while the others get -1. slo is the
	/// family number chosen by the range checks in CreateObject.
	/// </summary>
	private void _CreateSwitchHelper( int idMapObj, int idMin, int slo, JObjectManager objectManager, int col, int row)
	{
		int		colorIdx;		// color index 0/1/2/3 = Y/B/G/R defined
		ObjType		ot = MapObjects.MAPOBJID_TO_OBJTYPE[ idMapObj];

		// compute indices used to set parameters for switch code
		int		xybase = ( idMapObj - idMin) / 4;

		// compute color index
		colorIdx = ( idMapObj - idMin) % 4;

		// set initial counter out so we don't have 4 switches counting in will fire in unison
		objectManager.CreateSwitchObjectCR( ot,
											MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
											col, row,
											xybase, colorIdx,
											slo, colorIdx == 2 ? 7000 : -1);
	}

	/// <summary>
	/// Creates a directional moving object from its offset within a family of ids. offset%4 picks
	/// the axis and sign: 0 gives -speed on x, 1 +speed on x, 2 -speed on y, 3 +speed on y.
	/// offset/4 picks the collision value: 1 gives collisionDirOrder1, 2 gives collisionDirOrder2,
	/// anything else keeps 0x0ff0. Offset 5 therefore moves at +speed on x with collisionDirOrder1.
	/// Nothing is created when a mask is given.
	/// </summary>
	private void _CreateMovingObjectHelper( int idMapObj, int idMin,
											int speed, int collisionDirOrder1, int collisionDirOrder2,
											JObjectManager objectManager, int col, int row,
											JGridMask objectMask)
	{
		ObjType			ot = MapObjects.MAPOBJID_TO_OBJTYPE[ idMapObj];

		int		speedX = 0;
		int		speedY = 0;
		int		gridCollisionDir = 0x0ff0;

		// compute indices used to set parameters for create object return value
		int		cellNum = ( idMapObj - idMin) % 4;

		int		xybase = ( idMapObj - idMin) / 4;

		switch( cellNum)
		{
			case 0:
				speedX = -speed;
				break;

			case 1:
				speedX = +speed;
				break;

			case 2:
				speedY = -speed;
				break;

			case 3:
				speedY = +speed;
				break;
		}

		switch( xybase)
		{
			case 1:
				gridCollisionDir = collisionDirOrder1;
				break;

			case 2:
				gridCollisionDir = collisionDirOrder2;
				break;

			default:
				break;
		}

		if( null == objectMask)
		{
			// The create calls take the y speed before the x speed.
			switch( ot)
			{
				case ObjType.MOVING_GOAL_OBJECT:
					// set power up value to 100 points
					objectManager.CreateMovingGoalObjectCR( ot,
															MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
															col, row,
															speedY, speedX,
															100, gridCollisionDir);
					break;

				// Sticky platforms go below ground, goal objects use their own call with the 100
				// value, and every other family goes above ground.
				case ObjType.MOVING_STICKY_PLATFORM_OBJECT:
					objectManager.CreateBelowGroundMovingObjectCR( ot,
															MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
															col, row,
															speedY, speedX,
															100, gridCollisionDir);
					break;

				default:
					objectManager.CreateAboveGroundMovingObjectCR(	ot,
																	MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	speedY, speedX,
																	0, 0, 100, gridCollisionDir);
					break;
			}
		}
	}

	/// <summary>
	/// Places a below-ground bridge in the same cell; horizontal picks the MAPOBJ_BEQUAL frame,
	/// otherwise the MAPOBJ_BPIPE frame.
	/// </summary>
	public void CreateBridge(bool horizontal, int col, int row, JObjectManager objectManager)
	{
		objectManager.CreateBelowGroundStagnantObjectCR(
			ObjType.BRIDGE_OBJECT,
			MapObjects.MAPOBJID_TO_FRAMENUM[horizontal ? MapObjects.GetId("MAPOBJ_BEQUAL") : MapObjects.GetId("MAPOBJ_BPIPE")],
			col, row, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// Turns one map id at one cell layer into zero or more objects. The simple-name table is
	/// checked first, then a switch on object type, then ranges of switch ids, then the monster and
	/// spike table. Most type cases return, but the block, ball, bomb, rock, goal and obstacle
	/// cases break and continue into the later checks. With a mask given, moving objects,
	/// power-ups, the player and monsters are skipped, and some stagnant types are created only
	/// where the mask bit is set. The other types, and all bridges, are created regardless of the
	/// mask.
	/// </summary>
	public void CreateObject(int idMapObj, int col, int row, int layer, JObjectManager objectManager, JGridMask objectMask)
	{
			ObjType		ot = MapObjects.MAPOBJID_TO_OBJTYPE[idMapObj];
			int		subframe;
			int		pipeframe;

			{
			// switch out the map objects we don't want
			string	strName = MapObjects.GetName(idMapObj);
			// An id without a name skips this table.
			if(null != strName)
			{
				if ( s_simpleObjectNames == null) s_simpleObjectNames = new Dictionary<string, int>(5) { { "MAPOBJ_00", 0 }, { "MAPOBJ_SK", 1 }, { "MAPOBJ_ST", 1 }, { "MAPOBJ_NH", 1 }, { "MAPOBJ_NV", 1 } };
				int tmp;
				if( s_simpleObjectNames.TryGetValue(strName, out tmp))
				{
					switch(tmp)
					{
					case 0:
						// blank block, no need to generate things
						return;
					// Created only when there is no mask or the mask's layer 1 bit is set for this
					// cell.
					case 1:
						// add a stagnant block of the ot type to the objectmask
						if( null == objectMask || objectMask.IsBitSet( col, row, 1))
						{
							objectManager.CreateAboveGroundStagnantObjectCR( ot, MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
								col, row, 0, 0, 0, 0, 0);
						}
						return;
					}
				}
			}
			}


			// Each moving family passes its first id, a speed and two collision values to
			// _CreateMovingObjectHelper, which decodes direction and collision from the id's
			// offset.
			switch( ot)
			{
				case ObjType.MOVING_STICKY_PLATFORM_OBJECT:
					_CreateMovingObjectHelper( idMapObj, MapObjects.GetId( "MAPOBJ_QU"),
								140, 0x0f0f, 0xff,
								objectManager, col, row, objectMask);
					return;

				case ObjType.MOVING_GOAL_OBJECT:
					_CreateMovingObjectHelper( idMapObj, MapObjects.GetId( "MAPOBJ_FU"),
								176, 0x0102, 0x12,
								objectManager, col, row, objectMask);
					return;

				case ObjType.SINGLE_SPRING_OBJECT:
					_CreateMovingObjectHelper(	idMapObj, MapObjects.GetId( "MAPOBJ_NU"),
												300, 0x0f0f, 0xff,
												objectManager, col, row, objectMask);
					return;

				case ObjType.STOPPER_OBJECT:
					_CreateMovingObjectHelper(	idMapObj, MapObjects.GetId( "MAPOBJ_ZU"),
												300, 0x0f0f, 0xff,
												objectManager, col, row, objectMask);
					return;

				case ObjType.SPIKE_OBJECT:
					_CreateMovingObjectHelper(	idMapObj, MapObjects.GetId( "MAPOBJ_KU"),
												300, 0x0f0f, 0xff,
												objectManager, col, row, objectMask);
					return;
					
				// These three are created as moving objects with zero speed, only without a mask;
				// the bridge under a ball is still placed when a mask is given.
				case ObjType.MOVABLE_BLOCK_OBJECT:
				case ObjType.BALL_OBJECT:
				case ObjType.BOMB_OBJECT:
					if( null == objectMask)
					{
					objectManager.CreateAboveGroundMovingObjectCR(	ot,
																	MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	0, 0,
																	0, 0, 0, 0);
					}
					{ if ( ot == ObjType.BALL_OBJECT) {
					// The two ball variants also lay a bridge below the ball, horizontal for
					// MAPOBJ_Ba and not horizontal for MAPOBJ_ba.
					if ( idMapObj == MapObjects.GetId("MAPOBJ_Ba")) {
						// we know we have a bridge, create it under the ball
						CreateBridge(true, col, row, objectManager);
					} else if ( idMapObj == MapObjects.GetId("MAPOBJ_ba")) {
						// we know we have a bridge, create it under the ball
						CreateBridge(false, col, row, objectManager);
					}}}
					break;

				case ObjType.ROCK_1_OBJECT:
				case ObjType.ROCK_2_OBJECT:
				case ObjType.ROCK_3_OBJECT:
				case ObjType.STAGNANT_GOAL_OBJECT:
					// Gated on the layer 1 mask bit, like the simple stagnant codes.
					if( null == objectMask || objectMask.IsBitSet( col, row, 1))
					{
						objectManager.CreateAboveGroundStagnantObjectCR(	ot,
																		MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row,
																		0, 0,
																		0, 0, 0);
					}
				{ if ( ot == ObjType.STAGNANT_GOAL_OBJECT) {	// we're going to build a bridge
					// Goal variants MAPOBJ_Go and MAPOBJ_go carry a bridge the same way, whether
					// or not the goal itself was created.
					if ( idMapObj == MapObjects.GetId("MAPOBJ_Go")) {
						CreateBridge(true, col, row, objectManager);
					} else if ( idMapObj == MapObjects.GetId("MAPOBJ_go")) {
						CreateBridge(false, col, row, objectManager);
					} }}
					break;

			case ObjType.INVISIBLE_SYNC_TILE_OBJECT:
				// The offset from MAPOBJ_7U is split by 5: the quotient goes in the seventh
				// argument and the remainder replaces the table frame, so offset 7 gives 1 and
				// frame 2.
				pipeframe = (idMapObj - MapObjects.GetId("MAPOBJ_7U"))/5;
				subframe = (idMapObj - MapObjects.GetId("MAPOBJ_7U")) % 5;
				objectManager.CreateAboveGroundStagnantObjectCR( ot, subframe,
																col, row,
																0, 0, pipeframe, 0, 0);	// "tag"
				return;

			case ObjType.ABOVE_GROUND_TUNNEL_OBJECT:
				// Same split by 5, counted from MAPOBJ_3U, but here the frame comes from the
				// table.
				pipeframe = (idMapObj - MapObjects.GetId("MAPOBJ_3U"))/5;
				objectManager.CreateAboveGroundStagnantObjectCR( ot, MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																col, row,
																0, 0, pipeframe, 0, 0);	// "tag"
				return;

				case ObjType.WEDGE_OBJECT:
				case ObjType.BUSH_1_OBJECT:
				case ObjType.BUSH_2_OBJECT:
				case ObjType.BUSH_3_OBJECT:
				case ObjType.CACTUS_1_OBJECT:
				case ObjType.CACTUS_2_OBJECT:
				case ObjType.CACTUS_3_OBJECT:
				case ObjType.WALL_1_OBJECT:
				case ObjType.WALL_2_OBJECT:
				case ObjType.WALL_3_OBJECT:
				case ObjType.HEDGE_1_OBJECT:
				case ObjType.HEDGE_2_OBJECT:
				case ObjType.HEDGE_3_OBJECT:
				case ObjType.INVISIBLE_PU_OBSTACLE_OBJECT:
				case ObjType.INVISIBLE_MONSTER_OBSTACLE_OBJECT:
					// The invisible power-up obstacle goes below ground when it comes from layer 0
					// and above ground otherwise; every other type in this group goes above
					// ground.
					if( ot == ObjType.INVISIBLE_PU_OBSTACLE_OBJECT && layer == 0)
					{
						objectManager.CreateBelowGroundStagnantObjectCR(	ot,
																		MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row,
																		0, 0, 0, 0, 0);
					}
					else
					{
						objectManager.CreateAboveGroundStagnantObjectCR(	ot,
																		MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row,
																		0, 0, 0, 0, 0);
					}

					switch( ot)
					{
					case ObjType.INVISIBLE_MONSTER_OBSTACLE_OBJECT:
						// Of this group, only the monster obstacle ids MAPOBJ_Ic and MAPOBJ_ic
						// carry a bridge.
						if ( idMapObj == MapObjects.GetId("MAPOBJ_Ic")) {
							CreateBridge(true, col, row, objectManager);
						} else if ( idMapObj == MapObjects.GetId("MAPOBJ_ic")) {
							CreateBridge(false, col, row, objectManager);
						}
						break;
					default:
						break;
					}
					break;

				case ObjType.INVISIBLE_MOVING_OBJECT_OBSTACLE_OBJECT:
					{
						// The frame is the offset from MAPOBJ_IH rather than a table frame.
						subframe = idMapObj - MapObjects.GetId("MAPOBJ_IH");
						objectManager.CreateAboveGroundStagnantObjectCR(	ot,
																		subframe,
																		col, row,
																		0, 0, 0, 0, 0);
					}
					return;

				case ObjType.ONE_WAY_DOOR_YELLOW_OBJECT:
				case ObjType.ONE_WAY_DOOR_BLUE_OBJECT:
				case ObjType.ONE_WAY_DOOR_RED_OBJECT:
				case ObjType.ONE_WAY_DOOR_GREEN_OBJECT:
					// Door and gate values go in the eighth argument, tunnel values in the
					// seventh. One-way doors divide the offset by 4, so offset 9 from MAPOBJ_DU
					// gives 2; two-way doors and gates divide by 2.
					pipeframe = (idMapObj - MapObjects.GetId("MAPOBJ_DU"))/4;
					objectManager.CreateAboveGroundStagnantObjectCR( ot, MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	0, 0, 0, pipeframe, 0);	// "tag"
					return;

				case ObjType.TWO_WAY_DOOR_YELLOW_OBJECT:
				case ObjType.TWO_WAY_DOOR_BLUE_OBJECT:
				case ObjType.TWO_WAY_DOOR_RED_OBJECT:
				case ObjType.TWO_WAY_DOOR_GREEN_OBJECT:
					pipeframe = (idMapObj - MapObjects.GetId("MAPOBJ_DH"))/2;
					objectManager.CreateAboveGroundStagnantObjectCR( ot, MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	0, 0, 0, pipeframe, 0);	// "tag"
					return;

				case ObjType.GATE_GRAY_OBJECT:
				case ObjType.GATE_BLACK_OBJECT:
					pipeframe = (idMapObj - MapObjects.GetId("MAPOBJ_HL"))/2;
					objectManager.CreateAboveGroundStagnantObjectCR( ot, MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	0, 0, 0, pipeframe, 0);	// "tag"
					return;

				case ObjType.BELOW_GROUND_TUNNEL_OBJECT:
					pipeframe = (idMapObj - MapObjects.GetId("MAPOBJ_3B"))/5;
					objectManager.CreateBelowGroundStagnantObjectCR( ot, MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	0, 0, pipeframe, 0, 0);	// "tag"
					return;

				// Ground surfaces and decorations, placed below ground with no mask check.
				case ObjType.STICKY_PLATFORM_OBJECT:
				case ObjType.ALIGNER_OBJECT:
				case ObjType.TUNNEL_FLOOR_OBJECT:
				case ObjType.LARGE_WATER_OBJECT:
				case ObjType.LARGE_LAVA_OBJECT:
				case ObjType.LARGE_HOLE_OBJECT:
				case ObjType.BRIDGE_OBJECT:
				case ObjType.FLOWERS_1_OBJECT:
				case ObjType.FLOWERS_2_OBJECT:
				case ObjType.FLOWERS_3_OBJECT:
				case ObjType.PEBBLES_1_OBJECT:
				case ObjType.PEBBLES_2_OBJECT:
				case ObjType.WEEDS_1_OBJECT:
				case ObjType.WEEDS_2_OBJECT:
				case ObjType.DIRT_ARROW_OBJECT:
				case ObjType.BULL_SKULL_OBJECT:
					objectManager.CreateBelowGroundStagnantObjectCR(	ot,
																	MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	0, 0, 0, 0, 0);
					return;

				case ObjType.S_POINTS_POWER_UP_OBJECT:
				case ObjType.M_POINTS_POWER_UP_OBJECT:
				case ObjType.L_POINTS_POWER_UP_OBJECT:
					// Power-ups, like the player below, are created only without a mask.
					if( null == objectMask)
					{
						objectManager.CreatePowerUpObjectCR( ot, col, row, true);
					}
					return;

				case ObjType.PLAYER_OBJECT:
					if( null == objectMask)
					{
						objectManager.CreatePlayerObjectCR(	ot,
															col, row, 0, 300);
					}
					return;

				case ObjType.SHOOTER_FLOOR_OBJECT:
					// The only type checked against the layer 0 mask bit.
					if( null == objectMask || objectMask.IsBitSet( col, row, 0))
					{
						objectManager.CreateBelowGroundStagnantObjectCR(	ot,
																		MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row,
																		0, 0, 0, 0, 0);
					}
					return;

				case ObjType.SHOOTER_OBJECT:
					if( null == objectMask || objectMask.IsBitSet( col, row, 1))
					{
						// The offset from MAPOBJ_VU divided by 4 chooses one of six argument sets:
						// offsets 0 to 3 give set 0, 4 to 7 set 1, and so on. An index above 5
						// creates nothing.
						int	idx = (idMapObj - MapObjects.GetId( "MAPOBJ_VU")) / 4;
						switch( idx)
						{
							case 0:
								objectManager.CreateShooterObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row, 0, 0,
																		0, 1500, 500, 2,
                    0);
								break;

							case 1:
								objectManager.CreateShooterObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row, 0, 0,
																		250, 1500, 500, 2,
                    0);
								break;

							case 2:
								objectManager.CreateShooterObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row, 0, 0,
																		0, 200, 200, 1,
                    0);
								break;

							case 3:
								objectManager.CreateShooterObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row, 0, 0,
																		100, 200, 200, 1,
                    0);
								break;

							case 4:
								objectManager.CreateShooterObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row, 0, 0,
																		0, 1000, 1000, 1,
                    1);
								break;

							case 5:
								objectManager.CreateShooterObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																		col, row, 0, 0,
																		500, 1000, 1000, 1,
                    1);
								break;
						}
					}
					return;

				case ObjType.FAN_OBJECT:
					int	fanStrengthfade = 0;
					// The offset from MAPOBJ_XU divided by 4 sets the last argument: 0 leaves 0, 1
					// passes 128, 2 passes 64. Creation is gated on the layer 1 mask bit.
					pipeframe = (idMapObj - MapObjects.GetId( "MAPOBJ_XU"))/4;
					switch( pipeframe)
					{
						case 1:
							fanStrengthfade = 128;
						break;
						case 2:
							fanStrengthfade = 64;
						break;
					}
					if( null == objectMask || objectMask.IsBitSet( col, row, 1))
	        		{
						objectManager.CreateAboveGroundStagnantObjectCR( ot, MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj],
																	col, row,
																	0, 0, 0, 0, fanStrengthfade);
	        		}
					return;

				// Types not listed here fall through to the id range checks below.
				default:
					break;
			}

		// Inclusive id ranges, one per switch family, each passing its family number as slo; the
		// first range containing the id is used. Switches are created regardless of the mask.
		if( idMapObj >= MapObjects.GetId("MAPOBJ_PG") && idMapObj <= MapObjects.GetId("MAPOBJ_Sg"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PG"), 0, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PS") && idMapObj <= MapObjects.GetId("MAPOBJ_SS"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PS"), 12, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PJ") && idMapObj <= MapObjects.GetId("MAPOBJ_sj"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PJ"), 1, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PW") && idMapObj <= MapObjects.GetId("MAPOBJ_sw"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PW"), 2, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PA") && idMapObj <= MapObjects.GetId("MAPOBJ_sa"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PA"), 3, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PI") && idMapObj <= MapObjects.GetId("MAPOBJ_si"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PI"), 4, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PV") && idMapObj <= MapObjects.GetId("MAPOBJ_SV"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PV"), 5, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PH") && idMapObj <= MapObjects.GetId("MAPOBJ_SH"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PH"), 6, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PM") && idMapObj <= MapObjects.GetId("MAPOBJ_SM"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PM"), 7, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PB") && idMapObj <= MapObjects.GetId("MAPOBJ_SB"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PB"), 8, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PC") && idMapObj <= MapObjects.GetId("MAPOBJ_SC"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PC"), 9, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PE") && idMapObj <= MapObjects.GetId("MAPOBJ_SE"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PE"), 10, objectManager, col, row);
			return;
		}
		else if( idMapObj >= MapObjects.GetId("MAPOBJ_PF") && idMapObj <= MapObjects.GetId("MAPOBJ_SF"))
		{
			_CreateSwitchHelper( idMapObj, MapObjects.GetId("MAPOBJ_PF"), 11, objectManager, col, row);
			return;
		}


		// switch out bull monster symbols
		string	strName2 = MapObjects.GetName(idMapObj);
		if(null != strName2)
		{
			// Three spellings per monster family share a value; the four spike spellings each have
			// their own.
			if ( s_monsterAndSpikeNames == null) s_monsterAndSpikeNames = new Dictionary<string, int>(10) { { "MAPOBJ_M1", 0 }, { "MAPOBJ_m1", 0 }, { "MAPOBJ_1m", 0 }, { "MAPOBJ_M2", 1 }, { "MAPOBJ_m2", 1 }, { "MAPOBJ_2m", 1 }, { "MAPOBJ_RS", 2 }, { "MAPOBJ_rS", 3 }, { "MAPOBJ_Rs", 4 }, { "MAPOBJ_rs", 5 } };
			int tmp;
			if( s_monsterAndSpikeNames.TryGetValue(strName2, out tmp))
			{
				switch(tmp)
				{
				// Both monster families create the monster only without a mask, and the second and
				// third spellings of each also lay a bridge, horizontal and not horizontal
				// respectively.
				case 0:
					if( null == objectMask)
					{
						objectManager.CreateMonsterObjectCR(	ot,
																col, row, 0, 108);
					}
					if( idMapObj == MapObjects.GetId( "MAPOBJ_m1"))
					{
						// we know we have a bridge, create it under the monster
						CreateBridge(true, col, row, objectManager);
					}
					else if( idMapObj == MapObjects.GetId( "MAPOBJ_1m"))
					{
						// we know we have a bridge, create it under the monster
						CreateBridge(false, col, row, objectManager);
					}
					break;
				case 1:
					if( null == objectMask)
					{
						objectManager.CreateMonsterObjectCR(	ot,
																col, row, 0, 108);
					}
					if( idMapObj == MapObjects.GetId( "MAPOBJ_m2"))
					{
						// we know we have a bridge, create it under the monster
						CreateBridge(true, col, row, objectManager);
					}
					else if( idMapObj == MapObjects.GetId( "MAPOBJ_2m"))
					{
						// we know we have a bridge, create it under the monster
						CreateBridge(false, col, row, objectManager);
					}
					break;
				// Retracting spikes ignore the mask; the four spellings differ only in the sixth
				// argument.
				case 2:
					objectManager.CreateRetractingSpikesObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj], 
						col, row, 0, 0, -1, 1000, 1000);
					break;
				case 3:
					objectManager.CreateRetractingSpikesObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj], 
												 col, row, 0, 0, 0, 1000, 1000);
					break;
				case 4:
					objectManager.CreateRetractingSpikesObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj], 
												 col, row, 0, 0, 500, 1000, 1000);
					break;
				case 5:
					objectManager.CreateRetractingSpikesObjectCR( MapObjects.MAPOBJID_TO_FRAMENUM[ idMapObj], 
												 col, row, 0, 0, 1000, 1000, 1000);
					break;
				}
			}
		}
	}

	/// <summary>
	/// A level of 0 or less returns the largest board across the loaded files and ignores group;
	/// otherwise it returns the level's own size. The array needs two slots.
	/// </summary>
	public void GetNumColsAndRows(int group, int level, int[] numColsAndRows)
	{
		numColsAndRows[0] = (level <= 0 ? m_nMaxNumCols : m_groups[group-1].m_levels[level-1].m_nNumCols);
		numColsAndRows[1] = (level <= 0 ? m_nMaxNumRows : m_groups[group-1].m_levels[level-1].m_nNumRows);
	}

	/// <summary>
	/// Load_level fills this with the whole board when the file gives a non-positive width or
	/// height.
	/// </summary>
	public AARect GetPlayableBRect(int group, int level)
	{
		return m_groups[group-1].m_levels[level-1].m_sPlayableBRect;
	}

	/// <summary>
	/// Same lookup as FetchName.
	/// </summary>
	public string GetName(int group, int level)
	{
		return m_groups[group-1].m_levels[level-1].m_names[m_language];
	}

	/// <summary>
	/// Compares against the local date field by field: a later year, the same year and a later
	/// month, or the same month on or after the day all count as unlocked.
	/// </summary>
	public bool LevelIsUnlockedToday(int group, int level)
	{
		LevelInfo	levelInfo = m_groups[group-1].m_levels[level-1];

		// some levels don't have unlock codes, they are always available
		if( levelInfo.m_unlockOnYear <= 0 || levelInfo.m_unlockOnMonth <= 0 || levelInfo.m_unlockOnDay <= 0)
		{
			return true;
		}
		int		nDay = DateTime.Now.Day;
		int		nMonth = DateTime.Now.Month;
		int		nYear = DateTime.Now.Year;

		// today is greater than year of unlock day
		if( nYear > levelInfo.m_unlockOnYear)
			return true;

		// today is in greater month than month of unlock day
		else if( nYear == levelInfo.m_unlockOnYear && nMonth > levelInfo.m_unlockOnMonth)
			return true;

		// today is greater or equal to unlocked day
		else if( nYear == levelInfo.m_unlockOnYear && nMonth == levelInfo.m_unlockOnMonth && nDay >= levelInfo.m_unlockOnDay)
			return true;

		return false;	// level unlock day is past today, so is not yet unlocked
	}

	/// <summary>
	/// Needs a level with a full unlock date, because the zeros stored for levels without one are
	/// not a valid DateTime and the constructor throws. The result is the DayOfWeek enum name.
	/// </summary>
	public string GetUnlockedDayOfWeekString(int group, int level)
	{
		LevelInfo	levelInfo = m_groups[group-1].m_levels[level-1];

		DateTime	dateTime = new DateTime(levelInfo.m_unlockOnYear, levelInfo.m_unlockOnMonth, levelInfo.m_unlockOnDay);
		return dateTime.DayOfWeek.ToString();
	}

  public string FetchName(int group, int level)
	{
    return this.m_groups[group - 1].m_levels[level - 1].m_names[this.m_language];
	}

  public string GetInstructions(int group, int level)
  {
    return this.m_groups[group - 1].m_levels[level - 1].m_instructions[this.m_language];
  }

  /// <summary>
  /// Returns NO_CLUE_STRING for levels loaded with hasClue false.
  /// </summary>
  public string GetClue(int group, int level)
  {
    return this.m_groups[group - 1].m_levels[level - 1].m_clues[this.m_language];
  }

  public int GetNumCoins(int group, int level)
  {
    return this.m_groups[group - 1].m_levels[level - 1].m_nCoins;
  }

  public int GetBackgroundType(int group, int level)
  {
    return this.m_groups[group - 1].m_levels[level - 1].m_backgroundType;
  }

  /// <summary>
  /// Derived from the background type by GetWorldBgImageId at load time, so it is -1 for types
  /// outside 0 to 4.
  /// </summary>
  public int GetBackgroundId(int group, int level)
  {
    return this.m_groups[group - 1].m_levels[level - 1].m_nWorldBgImageId;
  }

  public string GetGroupName(int group)
  {
    return this.m_groups[group - 1].m_names[this.m_language];
  }

  public int GetGroupDifficulty(int group)
  {
    return this.m_groups[group - 1].difficulty;
  }

  /// <summary>
  /// Maps difficulty 0 to 2 to text ids 81 to 83 from the text manager; any other value gives an
  /// empty string.
  /// </summary>
  public string GetGroupDifficultyName(int group)
  {
    switch (this.m_groups[group - 1].difficulty)
    {
      case 0:
        return AGR.get().m_pTxtMgr.Txt(81);
      case 1:
        return AGR.get().m_pTxtMgr.Txt(82);
      case 2:
        return AGR.get().m_pTxtMgr.Txt(83);
      default:
        return string.Empty;
    }
  }

  /// <summary>
  /// The unlockAt attribute as read, or 0 when it was absent.
  /// </summary>
  public int GetGroupUnlockAt(int group)
  {
    return this.m_groups[group - 1].nUnlockAt;
  }

  public void LoadBgInfo(int group, int level, JObjectManager objectManager)
  {
    objectManager.SetBgInfo(this.m_groups[group - 1].m_levels[level - 1].m_nWorldBgImageId);
  }

  /// <summary>
  /// Sets the background, then registers each of the three power-up types with the level's P1 to P3
  /// value, in the order from GetPowerUpInfoMap.
  /// </summary>
  public void LoadHeader(int group, int level, JObjectManager objectManager)
  {
    this.LoadBgInfo(group, level, objectManager);
    ObjType[] map = new ObjType[3];
    this.GetPowerUpInfoMap(map);
    for (int index = 0; index < 3; ++index)
      objectManager.AddPowerUpChoices(map[index], this.m_groups[group - 1].m_levels[level - 1].m_PowerUpValues[index]);
  }

  /// <summary>
  /// Creates objects in row-major order, layer 0 before layer 1 in each cell. The progress bar
  /// advances once per row, so a caller sizing it should count rows.
  /// </summary>
  public void LoadObjects(int group, int level, JObjectManager objectManager, JGridMask objectMask, JProgressBar progressBar)
  {
    LevelInfo levelInfo = this.m_groups[group - 1].m_levels[level - 1];
    int row = 0;
    for (int nNumRows = levelInfo.m_nNumRows; row < nNumRows; ++row)
    {
      for (int col = 0; col < levelInfo.m_nNumCols; ++col)
      {
        for (int layer = 0; layer < 2; ++layer)
        {
          int mapObjId = levelInfo.m_map[row * levelInfo.m_nNumCols * 2 + col * 2 + layer];
          this.CreateObject(mapObjId, col, row, layer, objectManager, objectMask);
        }
      }
      if (progressBar != null)
        progressBar.IncrementNumTasksDone(1);
    }
  }

  /// <summary>
  /// Fills the shared preview list with each map entry's preview frame, then points the bitmap at
  /// that list and the shared image. The list is handed over by reference, so a later call for
  /// another level changes what an earlier bitmap shows. Entries beyond this level's size keep
  /// whatever earlier calls wrote.
  /// </summary>
  public void LoadObjectColors(int group, int level, AABitmap pBitmap)
  {
    LevelInfo levelInfo = this.m_groups[group - 1].m_levels[level - 1];
    int row = 0; int numcols = levelInfo.m_nNumCols;
    for (int nNumRows = levelInfo.m_nNumRows; row < nNumRows; ++row)
    {
      for (int col = 0; col < numcols; ++col)
      {
        for (int layer = 0; layer < 2; ++layer)
        {
          int mapObjId = levelInfo.m_map[row * numcols * 2 + col * 2 + layer];
          this.m_loadedPreviewFrames[row * numcols * 2 + col * 2 + layer] = MapObjects.MAPOBJID_TO_PREVIEWFRAME[mapObjId];
        }
      }
    }
    pBitmap.m_tileMap = this.m_loadedPreviewFrames;
    pBitmap.m_data = m_previewFramesImage;
  }

  /// <summary>
  /// Flags every object type the level can need: the power-up types with a positive value, and the
  /// type of every map entry on both layers.
  /// </summary>
  public void SetLoadObjectImageMask(int group, int level, PeldaVioImageManager gameImageMgr)
  {
    LevelInfo levelInfo = this.m_groups[group - 1].m_levels[level - 1];
    ObjType[] map = new ObjType[3];
    this.GetPowerUpInfoMap(map);
    for (int index = 0; index < 3; ++index)
    {
      if (levelInfo.m_PowerUpValues[index] > 0)
        gameImageMgr.SetLoadObjectImageMaskBit(map[index], true);
    }
    int row = 0;
    int numcols = levelInfo.m_nNumCols;
    for (int nNumRows = levelInfo.m_nNumRows; row < nNumRows; ++row)
    {
      for (int col = 0; col < numcols; ++col)
      {
        for (int layer = 0; layer < 2; ++layer)
        {
          int mapObjId = levelInfo.m_map[row * numcols * 2 + col * 2 + layer];
          ObjType objType = MapObjects.MAPOBJID_TO_OBJTYPE[mapObjId];
          gameImageMgr.SetLoadObjectImageMaskBit(objType, true);
        }
      }
    }
  }

  /// <summary>
  /// Excluding bonus levels subtracts the last group's numlevels from the total.
  /// </summary>
  public int GetTotalNumLevels(bool includeBonusLevels)
  {
    if (!includeBonusLevels && this.m_hasBonusLevels)
      return this.m_nTotalLevels - this.m_groups[this.m_nGroups - 1].nLevels;
    return this.m_nTotalLevels;
  }

  public int GetNumGroups(bool includeBonusGroup)
  {
    if (!includeBonusGroup && this.m_hasBonusLevels)
      return this.m_nGroups - 1;
    return this.m_nGroups;
  }

  public bool HasBonusLevels()
  {
    return this.m_hasBonusLevels;
  }

  /// <summary>
  /// Only the last group can be the bonus group, and only once a bonus file has been loaded or
  /// appended.
  /// </summary>
  public bool IsBonusGroup(int group)
  {
    if (this.m_hasBonusLevels)
      return group == this.m_nGroups;
    return false;
  }

  /// <summary>
  /// A clue whose text equals NO_CLUE_STRING reads the same as having no clue.
  /// </summary>
  public bool LevelHasClue(int group, int level)
  {
    return this.m_groups[group - 1].m_levels[level - 1].m_clues[this.m_language].CompareTo(NO_CLUE_STRING) != 0;
  }

  /// <summary>
  /// A bonus group counts as a treasure hunt when its first level has a clue in the current
  /// language.
  /// </summary>
  public bool IsTreasureHuntGroup(int group)
  {
    if (this.IsBonusGroup(group))
      return this.LevelHasClue(group, 1);
    return false;
  }

  /// <summary>
  /// The bonus group shows its letter when the current language's name line had one, so with letter
  /// "B" its level 3 reads "B-3" through GetGroupLevelNumberString.
  /// </summary>
  public string GetGroupNumberString(int group)
  {
    if (this.IsBonusGroup(group) && this.m_groups[group - 1].m_groupLetters[this.m_language] != null)
      return this.m_groups[group - 1].m_groupLetters[this.m_language];
    return group.ToString();
  }

  public string GetGroupNumberAndNameString(int group, string name)
  {
    return this.GetGroupNumberString(group) + ". " + name;
  }

  public string GetGroupLevelNumberString(int group, int level)
  {
    return this.GetGroupNumberString(group) + "-" + level.ToString();
  }

  public string GetGroupLevelNumberAndNameString(int group, int level, string name)
  {
    return this.GetGroupLevelNumberString(group, level) + ". " + name;
  }

  public int GetNumLevelsInGroup(int group)
  {
    return this.m_groups[group - 1].nLevels;
  }

  /// <summary>
  /// Walks the groups, subtracting each group's level count until the index falls inside one. With
  /// groups of 10 and 8 levels, index 12 passes group 1 (12-10=2) and lands on group 2 level 3. An
  /// index past the last group leaves the defaults, group 1 level 1.
  /// </summary>
  public void GetGroupLevelFromStorageIndex(int storageindex, int[] groupAndLevel)
  {
    groupAndLevel[0] = 1;
    groupAndLevel[1] = 1;
    for (int index = 0; index < this.m_nGroups; ++index)
    {
      if (storageindex < this.m_groups[index].nLevels)
      {
        groupAndLevel[0] = index + 1;
        groupAndLevel[1] = storageindex + 1;
        break;
      }
      storageindex -= this.m_groups[index].nLevels;
    }
  }

  public int GetGroupFromStorageIndex(int storageindex)
  {
    int[] groupAndLevel = new int[2];
    this.GetGroupLevelFromStorageIndex(storageindex, groupAndLevel);
    return groupAndLevel[0];
  }

  public int GetLevelFromStorageIndex(int storageindex)
  {
    int[] groupAndLevel = new int[2];
    this.GetGroupLevelFromStorageIndex(storageindex, groupAndLevel);
    return groupAndLevel[1];
  }

  /// <summary>
  /// Inverse of GetGroupLevelFromStorageIndex: group 2 level 3 after a first group of 10 gives
  /// 10+2=12. The level is not checked against the group's size.
  /// </summary>
  public int GetStorageIndexFromGroupLevel(int group, int level)
  {
    int storageIndex = 0;
    for (int g = 1; g < group; ++g)
      storageIndex += this.m_groups[g - 1].nLevels;
    return storageIndex + (level - 1);
  }

  /// <summary>
  /// Takes effect on the next text lookup; nothing is reloaded.
  /// </summary>
  public void SetLanguage(int lang)
  {
    this.m_language = lang;
  }

  /// <summary>
  /// Extends the one-star threshold by the gap between the one- and two-star thresholds: 900 at
  /// index 1 and 1200 at index 2 give 1200+300=1500.
  /// </summary>
  public int Get0StarsBestTimeOrMinMovesStat(int group, int level, int stat)
  {
    int oneStarStat = this.GetStat(group, level, stat, 2);
    return oneStarStat + (oneStarStat - this.GetStat(group, level, stat, 1));
  }

  /// <summary>
  /// stat 0 reads best times, 1 minimum moves, and any other value hi scores; index 0 to 2 selects
  /// the threshold, with 0 the three-star one.
  /// </summary>
  public int GetStat(int group, int level, int stat, int index)
  {
    if (stat == 0)
      return this.m_groups[group - 1].m_levels[level - 1].m_bestTimes[index];
    if (stat == 1)
      return this.m_groups[group - 1].m_levels[level - 1].m_minMoves[index];
    return this.m_groups[group - 1].m_levels[level - 1].m_hiScores[index];
  }

	/// <summary>
	/// The share of the band from minValue to maxValue still left above value: value 1000 with min
	/// 900 and max 1200 gives 200/300, about 0.67, clamped into 0 to 1.
	/// </summary>
	public float GetBonusPointsFraction( int value, int minValue, int maxValue)
	{
		float	result = (float)(maxValue - value) / (float)(maxValue - minValue);
		result = Mathf.Min( result, 1.0f);	// clamp to 1
		result = Mathf.Max( result, 0.0f);	// clamp to 0
		return result;
	}

  /// <summary>
  /// Built for stats where lower is better, walking the thresholds from the one-star one down. If
  /// value is above a band's threshold, that band's points are scaled by how far into the band it
  /// reached and returned; otherwise the band's full points are added and the next band is tried.
  /// With thresholds 600, 900 and 1200 and value 1000, band 2 counts in full and band 1 adds its
  /// points times 0.67.
  /// </summary>
  public int GetBonusPointsFromStat(int group, int level, int stat, int value, int[] starBonusPoints, int zeroToOneStarDelta, int pointsPerIncrementPastMaxStars)
  {
    int points = 0;
    for (int index = 2; index >= 0; --index)
    {
      // The band above the one-star threshold has no upper threshold, so zeroToOneStarDelta sets
      // its width.
      int maxValue = index == 2 ? this.GetStat(group, level, stat, index) + zeroToOneStarDelta : this.GetStat(group, level, stat, index + 1);
      int minValue = this.GetStat(group, level, stat, index);
      if (value > minValue)
        return points + (int)(starBonusPoints[index] * this.GetBonusPointsFraction(value, minValue, maxValue));
      points += starBonusPoints[index];
    }
    // Beating the three-star threshold adds pointsPerIncrementPastMaxStars for each unit below it.
    return points + (this.GetStat(group, level, stat, 0) - value) * pointsPerIncrementPastMaxStars;
  }

  /// <summary>
  /// Times use a band 1200 wide above the one-star threshold; moves below use 100.
  /// </summary>
  public int GetBonusPointsFromTime(int group, int level, int time)
  {
    int[] starBonusPoints = new int[3];
    return this.GetBonusPointsFromStat(group, level, 0, time, starBonusPoints, 1200, 0);
  }

  public int GetBonusPointsFromMoves(int group, int level, int moves)
  {
    int[] starBonusPoints = new int[3];
    return this.GetBonusPointsFromStat(group, level, 1, moves, starBonusPoints, 100, 0);
  }

  /// <summary>
  /// Finds the first threshold, from one-star down, that bestTime exceeds. With 600, 900 and 1200,
  /// a time of 1000 exceeds 900 and gets 1 star, 1300 gets 0, and 600 or less gets 3.
  /// </summary>
  public int GetNumStarsFromBestTime(int group, int level, int bestTime)
  {
    for (int index = 2; index >= 0; --index)
    {
      if (bestTime > this.m_groups[group - 1].m_levels[level - 1].m_bestTimes[index])
        return 3 - (index + 1);
    }
    return 3;
  }

  /// <summary>
  /// Same rule as for times, applied to the move thresholds.
  /// </summary>
  public int GetNumStarsFromMinMoves(int group, int level, int minMoves)
  {
    for (int index = 2; index >= 0; --index)
    {
      if (minMoves > this.m_groups[group - 1].m_levels[level - 1].m_minMoves[index])
        return 3 - (index + 1);
    }
    return 3;
  }

  /// <summary>
  /// For scores the test is reversed: falling below a threshold stops the count, so reaching the
  /// index 0 value gives 3 stars.
  /// </summary>
  public int GetNumStarsFromHiScore(int group, int level, int hiScore)
  {
    for (int index = 2; index >= 0; --index)
    {
      if (hiScore < this.m_groups[group - 1].m_levels[level - 1].m_hiScores[index])
        return 3 - (index + 1);
    }
    return 3;
  }

}
