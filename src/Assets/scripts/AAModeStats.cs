/// <summary>
/// Shows one of four statistics tables (level records, player totals, group totals or per-level
/// stats), chosen by the value given to StartMode and kept in m_saveValues[0]. StartMode fills
/// per-column char buffers, builds the list through the shared list helper and then starts either a
/// transition (state 2) or play at once (state 3). Input events go into the key manager and are
/// read back in _ClickCallback, which scrolls rows or, for records and level stats, switches the
/// shown group and rewrites the rows in place. EndMode stores the selected group in m_saveValues[1]
/// and then releases the list and buffers. During a screen resize, StartMode reads back both saved
/// values instead of using defaults.
/// </summary>
internal class AAModeStats : AAMode {
    public const int MAX_NUM_STRING_ARRAYS = 5;
    public const int MAX_NUM_STAT_CHARS = 100;
    public const int PLAYER_STATS_LEFT_FIELD_HA = 0;
    public const int PLAYER_STATS_RIGHT_FIELD_HA = 1280;
    public const int DEMO_MSG_HA = 256;
    private JList m_pList;
    private int m_nNumStringArrays;
    private int m_nStringArraySize;
    private int m_nSelectedGroup;
    private int m_nStatsMenuItem;
    private bool m_pressedScrollTab;
    private bool m_pressedText;
    private Transition m_transition;
    /// <summary>
    /// Text buffers indexed as [column][row][char]. The five outer slots cap the column count, so
    /// _AllocStringArrays must never be asked for more than five. _ScrollList rewrites these
    /// buffers for the current rows and then calls ResetItem on those rows.
    /// </summary>
    private char[][][] m_pStrings = new char[5][][];
    /// <summary>
    /// Holds the list title. It is filled from GetGroupTitleString, and _ScrollList rewrites it
    /// when the group changes.
    /// </summary>
    private char[] m_pTitleString = new char[30];
    private JKeyManager _keymanager = new JKeyManager();
    /// <summary>
    /// The list is not made here. It is built in StartMode, so m_pList stays null until then.
    /// </summary>
    public AAModeStats() : base(6, AGR.get().m_modeMgr) {
        m_transition = new Transition();
        m_pList = null;
    }
    private void _LoadResources() {
        AGR.get().LoadGameSplashBackground(408, true, true);
    }
    private void _UnloadResources() {
    }
    /// <summary>
    /// Makes numArrays columns with arraySize rows each, and each row holds 101 chars
    /// (MAX_NUM_STAT_CHARS plus one). The callers pass 4, 5, 5 and 1 columns, all within the five
    /// slots. For example, records for groups whose largest has 12 levels get 4 × 12 buffers.
    /// </summary>
    private void _AllocStringArrays(int numArrays, int arraySize) {
        m_nNumStringArrays = numArrays;
        m_nStringArraySize = arraySize;
        for (int arrayIndex = 0; arrayIndex < m_nNumStringArrays; arrayIndex++) {
            m_pStrings[arrayIndex] = new char[m_nStringArraySize][];
            for (int stringIndex = 0; stringIndex < m_nStringArraySize; stringIndex++) {
                m_pStrings[arrayIndex][stringIndex] = new char[101];
            }
        }
    }
    /// <summary>
    /// Clears only the slots counted by m_nNumStringArrays and resets both sizes, so a later build
    /// can allocate again from nothing.
    /// </summary>
    private void _DeallocStringArrays() {
        for (int arrayIndex = 0; arrayIndex < m_nNumStringArrays; arrayIndex++) {
            if (m_pStrings[arrayIndex] != null) {
                m_pStrings[arrayIndex] = null;
            }
        }
        m_nNumStringArrays = 0;
        m_nStringArraySize = 0;
    }
    /// <summary>
    /// Every list gets option bit 40 added to the caller's options and combined with 672000. The
    /// two reserve sizes are the expected row count and the field count per row.
    /// </summary>
    private void _CreateStatsList(object szTitle, int itemVecReserveSize, int fieldVecReserveSize, int extraOptions) {
        int listStyle = 1;
        int titleBgStyle = 0;
        int scrollBarBgStyle = 0;
        extraOptions |= 40;
        m_pList = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, szTitle, listStyle, titleBgStyle, scrollBarBgStyle, 3, 3, 672000 | extraOptions, true, AGR.get().m_pFonts.Get("SMALLER_1"), -1, null);
        m_pList.SetMargins(16, 16, 16, 16);
        m_pList.SetVectorReserveSizes(itemVecReserveSize, fieldVecReserveSize, 0);
    }
    /// <summary>
    /// The level number starts at 1 and maps to buffer row level - 1. The four columns are the
    /// level label, best time, minimum moves and high score.
    /// </summary>
    private void _SetLevelRecordsStrings(int level) {
        PeldaVioData gameData = AGR.get().m_pGameData;
        Util.StrCpy(m_pStrings[0][level - 1], AGR.get().m_pLevelsFileReader.GetGroupLevelNumberString(m_nSelectedGroup, level));
        gameData.GetBestTimeString(m_nSelectedGroup, level, m_pStrings[1][level - 1], true);
        gameData.GetMinMovesString(m_nSelectedGroup, level, m_pStrings[2][level - 1], true);
        gameData.GetHiScoreString(m_nSelectedGroup, level, m_pStrings[3][level - 1], true);
    }
    /// <summary>
    /// Uses the item count before the append as the buffer row. So rows must be appended in level
    /// order, with level n landing when n - 1 items exist, or a row would show another level's
    /// text.
    /// </summary>
    private void _AppendLevelRecordsItem() {
        int itemIndex = m_pList.GetNumItems();
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[0][itemIndex], 0, -1, null, null, -1, -1);
        m_pList.AppendBasicTextField(512, m_pStrings[1][itemIndex], 0, -1, null, null, -1, -1);
        m_pList.AppendBasicTextField(512, m_pStrings[2][itemIndex], 0, -1, null, null, -1, -1);
        m_pList.AppendBasicTextField(512, m_pStrings[3][itemIndex], 0, -1, null, null, -1, -1);
    }
    private void _AppendLevelStatsItem() {
        int itemIndex = m_pList.GetNumItems();
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[0][itemIndex], 0, -1, null, null, -1, -1);
        m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[1][itemIndex], 0, -1, null, null, -1, -1);
        m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[2][itemIndex], 0, -1, null, null, -1, -1);
        m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[3][itemIndex], 0, -1, null, null, -1, -1);
        m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[4][itemIndex], 0, -1, null, null, -1, -1);
    }
    /// <summary>
    /// A bonus group shows its own name. Any other group shows text 99, a space and its number, so
    /// group 3 gives Txt(99) + " 3".
    /// </summary>
    private string GetGroupTitleString(int group) {
        if (AGR.get().m_pLevelsFileReader.IsBonusGroup(group)) {
            return AGR.get().m_pLevelsFileReader.GetGroupName(group);
        }
        return AGR.get().m_pTxtMgr.Txt(99) + " " + group;
    }
    /// <summary>
    /// Buffers and reserves are sized for the largest group, not the selected one, so _ScrollList
    /// can switch to any group without reallocating. For example, groups of 10, 15 and 12 levels
    /// give maxLevels 15, and selecting the 10-level group fills rows 0 to 9.
    /// </summary>
    private void _BuildRecordsList() {
        JLevelsFileReader levelsReader = AGR.get().m_pLevelsFileReader;
        int index;
        int numLevels = levelsReader.GetNumLevelsInGroup(m_nSelectedGroup);
        int maxLevels = 0;
        int numGroups = levelsReader.GetNumGroups(true);
        int listOptions = 262656;
        index = 1;
        for (; index <= numGroups; index++) {
            maxLevels = System.Math.Max(maxLevels, levelsReader.GetNumLevelsInGroup(index));
        }
        Util.StrCpy(m_pTitleString, GetGroupTitleString(m_nSelectedGroup));
        _CreateStatsList(m_pTitleString, maxLevels, 4, listOptions);
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(7));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(39));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(40));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(41));
        _AllocStringArrays(4, maxLevels);
        index = 1;
        for (; index <= numLevels; index++) {
            _SetLevelRecordsStrings(index);
            _AppendLevelRecordsItem();
        }
        // Bounds are set once, after every row is in. Item motion is left out while the screen is
        // being resized.
        m_pList.SetBRects();
        if (!AGR.get().m_bResizingScreen) {
            AGR.get().m_pListHelper.SetItemMotion(m_pList, 0, true, true, 0, -1, 38, 500, 0, 50, -1, null);
        }
    }
    /// <summary>
    /// The same row rules as _SetLevelRecordsStrings apply, with five columns: level label, times
    /// played, times beaten, stars text, and total time formatted by Util.FormatTimeString.
    /// </summary>
    private void _SetLevelStatsStrings(int level) {
        PeldaVioData gameData = AGR.get().m_pGameData;
        Util.StrCpy(m_pStrings[0][level - 1], AGR.get().m_pLevelsFileReader.GetGroupLevelNumberString(m_nSelectedGroup, level));
        Util.StrCpy(m_pStrings[1][level - 1], gameData.GetNumTimesPlayed(m_nSelectedGroup, level).ToString());
        Util.StrCpy(m_pStrings[2][level - 1], gameData.GetNumTimesBeaten(m_nSelectedGroup, level).ToString());
        Util.StrCpy(m_pStrings[3][level - 1], gameData.GetStarsString(m_nSelectedGroup, level));
        Util.FormatTimeString(gameData.GetTotalTime(m_nSelectedGroup, level), false, 0, m_pStrings[4][level - 1]);
    }
    /// <summary>
    /// Matches _BuildRecordsList but with five columns, and also sizes buffers for the largest
    /// group so _ScrollList can reuse them.
    /// </summary>
    private void _BuildLevelStatsList() {
        JLevelsFileReader levelsReader = AGR.get().m_pLevelsFileReader;
        int index;
        int numLevels = levelsReader.GetNumLevelsInGroup(m_nSelectedGroup);
        int maxLevels = 0;
        int numGroups = levelsReader.GetNumGroups(true);
        int listOptions = 262656;
        index = 1;
        for (; index <= numGroups; index++) {
            maxLevels = System.Math.Max(maxLevels, levelsReader.GetNumLevelsInGroup(index));
        }
        Util.StrCpy(m_pTitleString, GetGroupTitleString(m_nSelectedGroup));
        _CreateStatsList(m_pTitleString, maxLevels, 5, listOptions);
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(7));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(42));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(44));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(122));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(45));
        _AllocStringArrays(5, maxLevels);
        index = 1;
        for (; index <= numLevels; index++) {
            _SetLevelStatsStrings(index);
            _AppendLevelStatsItem();
        }
        m_pList.SetBRects();
        if (!AGR.get().m_bResizingScreen) {
            AGR.get().m_pListHelper.SetItemMotion(m_pList, 0, true, true, 0, -1, 38, 500, 0, 50, -1, null);
        }
    }
    /// <summary>
    /// Builds one row per group. The buffer and row index groupIndex starts at 0, while the level
    /// reader and game data take groupIndex + 1.
    /// </summary>
    private void _BuildGroupStatsList() {
        JLevelsFileReader levelsReader = AGR.get().m_pLevelsFileReader;
        PeldaVioData gameData = AGR.get().m_pGameData;
        int groupIndex;
        int numGroups = AGR.get().m_pLevelsFileReader.GetNumGroups(true);
        _CreateStatsList(AGR.get().m_pTxtMgr.Txt(31), numGroups, 5, 0);
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(47));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(48));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(42));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(44));
        AGR.get().m_pListHelper.AppendTextFieldTitle(m_pList, 2304, AGR.get().m_pTxtMgr.Txt(122));
        _AllocStringArrays(5, numGroups);
        for (groupIndex = 0; groupIndex < numGroups; groupIndex++) {
            m_pList.AppendItem(0);
            Util.StrCpy(m_pStrings[0][groupIndex], AGR.get().m_pLevelsFileReader.GetGroupNumberString(groupIndex + 1));
            m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[0][groupIndex], 0, -1, null, null, -1, -1);
            // In the demo build, every group after the first shows "*" in place of a
            // levels-to-unlock count.
            if (AGR.get().m_bIsDemo && groupIndex + 1 > 1) {
                Util.StrCpy(m_pStrings[1][groupIndex], "*");
            } else {
                Util.StrCpy(m_pStrings[1][groupIndex], gameData.GetNumLevelsToUnlock(groupIndex + 1).ToString());
            }
            m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[1][groupIndex], 0, -1, null, null, -1, -1);
            Util.StrCpy(m_pStrings[2][groupIndex], gameData.GetNumLevelsPlayed(groupIndex + 1) + "/" + levelsReader.GetNumLevelsInGroup(groupIndex + 1));
            m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[2][groupIndex], 0, -1, null, null, -1, -1);
            Util.StrCpy(m_pStrings[3][groupIndex], gameData.GetNumLevelsBeaten(groupIndex + 1) + "/" + levelsReader.GetNumLevelsInGroup(groupIndex + 1));
            m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[3][groupIndex], 0, -1, null, null, -1, -1);
            // The maximum stars for a group are its level count × 3 × 3, so a 10-level group reads
            // "earned/90".
            Util.StrCpy(m_pStrings[4][groupIndex], gameData.GetNumStarsEarnedOnGroup(groupIndex + 1) + "/" + (levelsReader.GetNumLevelsInGroup(groupIndex + 1) * 3 
                * 3));
            m_pList.AppendBasicTextField(DEMO_MSG_HA, m_pStrings[4][groupIndex], 0, -1, null, null, -1, -1);
        }
        // Demo builds with more than one group get two extra message rows (texts 71 and 72)
        // through the helper's AppendItem with style 3. These rows use no buffers.
        if (AGR.get().m_bIsDemo && numGroups > 1) {
            AGR.get().m_pListHelper.AppendItem(m_pList, 0, 3, new System.Nullable<UnityEngine.Color>());
            m_pList.AppendBasicTextField(DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(71), 0, -1, null, null, -1, -1);
            AGR.get().m_pListHelper.AppendItem(m_pList, 0, 3, new System.Nullable<UnityEngine.Color>());
            m_pList.AppendBasicTextField(DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(72), 0, -1, null, null, -1, -1);
        }
        m_pList.SetBRects();
        if (!AGR.get().m_bResizingScreen) {
            AGR.get().m_pListHelper.SetItemMotion(m_pList, 0, true, true, 0, -1, 38, 500, 0, 50, -1, null);
        }
    }
    /// <summary>
    /// Builds label/value rows: the label sits at offset 0 and the value at
    /// PLAYER_STATS_RIGHT_FIELD_HA. Values go in one buffer column of 13 rows: 9 fixed rows, plus 2
    /// treasure-hunt rows and 2 bonus rows when those counts are above zero. That makes 13 at most,
    /// matching the allocation.
    /// </summary>
    private void _BuildPlayerStatsList() {
        JLevelsFileReader levelsReader = AGR.get().m_pLevelsFileReader;
        PeldaVioData gameData = AGR.get().m_pGameData;
        int row = 0;
        int totalLevels = levelsReader.GetTotalNumLevels(false);
        // One-element arrays serve as out parameters that GetUnlockInfo fills in.
        int[] numUnlockedGroups = new int[1];
        int[] numLevelsToUnlock = new int[1];
        _CreateStatsList(AGR.get().m_pTxtMgr.Txt(30), 13, 2, 0);
        _AllocStringArrays(1, 13);
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(49), 0, -1, null, null, -1, -1);
        Util.StrCpy(m_pStrings[0][row], gameData.GetNumLevelsPlayed(true) + "/" + totalLevels);
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(50), 0, -1, null, null, -1, -1);
        Util.StrCpy(m_pStrings[0][row], gameData.GetNumLevelsBeaten(true) + "/" + totalLevels);
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(121), 0, -1, null, null, -1, -1);
        // As with groups, the star maximum is the total level count × 9.
        Util.StrCpy(m_pStrings[0][row], gameData.GetNumStarsEarnedOnAllGroups(false) + "/" + (totalLevels * 3 * 3));
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(51), 0, -1, null, null, -1, -1);
        gameData.GetUnlockInfo(numUnlockedGroups, null, numLevelsToUnlock);
        Util.StrCpy(m_pStrings[0][row], numUnlockedGroups[0] + "/" + levelsReader.GetNumGroups(false));
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(52), 0, -1, null, null, -1, -1);
        // In the demo build, once at least one group is unlocked, the levels-to-unlock value shows
        // "*" instead of a count.
        if (AGR.get().m_bIsDemo && numUnlockedGroups[0] >= 1) {
            Util.StrCpy(m_pStrings[0][row], "*");
        } else {
            Util.StrCpy(m_pStrings[0][row], numLevelsToUnlock[0].ToString());
        }
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(53), 0, -1, null, null, -1, -1);
        Util.FormatTimeString(gameData.GetTotalTime(false), false, 0, m_pStrings[0][row]);
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(54), 0, -1, null, null, -1, -1);
        Util.StrCpy(m_pStrings[0][row], gameData.GetTotalScore(false).ToString());
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(125), 0, -1, null, null, -1, -1);
        Util.StrCpy(m_pStrings[0][row], gameData.GetFruitEaten(false).ToString());
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(127), 0, -1, null, null, -1, -1);
        Util.StrCpy(m_pStrings[0][row], gameData.GetMaxCombo(false).ToString());
        m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        row++;
        // The optional rows keep advancing row, so each value gets its own buffer. If there are no
        // treasure hunts, the bonus rows take buffers 9 and 10 instead of 11 and 12.
        int numTHuntsPlayed = gameData.GetNumTHuntsPlayed();
        if (numTHuntsPlayed > 0) {
            m_pList.AppendItem(0);
            m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(132), 0, -1, null, null, -1, -1);
            Util.StrCpy(m_pStrings[0][row], numTHuntsPlayed.ToString());
            m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
            row++;
            m_pList.AppendItem(0);
            m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(133), 0, -1, null, null, -1, -1);
            Util.StrCpy(m_pStrings[0][row], gameData.GetNumTHuntsSolved().ToString());
            m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
            row++;
        }
        int numBonusLevelsPlayed = gameData.GetNumBonusLevelsPlayed();
        if (numBonusLevelsPlayed > 0) {
            m_pList.AppendItem(0);
            m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(140), 0, -1, null, null, -1, -1);
            Util.StrCpy(m_pStrings[0][row], numBonusLevelsPlayed.ToString());
            m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
            row++;
            m_pList.AppendItem(0);
            m_pList.AppendBasicTextField(0, AGR.get().m_pTxtMgr.Txt(141), 0, -1, null, null, -1, -1);
            Util.StrCpy(m_pStrings[0][row], gameData.GetNumBonusLevelsBeaten().ToString());
            m_pList.AppendBasicTextField(PLAYER_STATS_RIGHT_FIELD_HA, m_pStrings[0][row], 0, -1, null, null, -1, -1);
        }
        // Uses the same demo test as the levels-to-unlock row, and adds the two demo message rows
        // after all stats.
        if (AGR.get().m_bIsDemo && numUnlockedGroups[0] >= 1) {
            AGR.get().m_pListHelper.AppendItem(m_pList, 0, 3, new System.Nullable<UnityEngine.Color>());
            m_pList.AppendBasicTextField(DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(71), 0, -1, null, null, -1, -1);
            AGR.get().m_pListHelper.AppendItem(m_pList, 0, 3, new System.Nullable<UnityEngine.Color>());
            m_pList.AppendBasicTextField(DEMO_MSG_HA, AGR.get().m_pTxtMgr.Txt(72), 0, -1, null, null, -1, -1);
        }
        m_pList.SetBRects();
        if (!AGR.get().m_bResizingScreen) {
            AGR.get().m_pListHelper.SetItemMotion(m_pList, 0, true, true, 0, -1, 38, 500, 0, 50, -1, null);
        }
    }
    /// <summary>
    /// Menu items 2 to 5 select records, player stats, group stats and level stats in that order.
    /// Any other value builds nothing.
    /// </summary>
    private void _BuildStatsList() {
        switch (m_nStatsMenuItem) {
        case 2:
            _BuildRecordsList();
            break;
        case 3:
            _BuildPlayerStatsList();
            break;
        case 4:
            _BuildGroupStatsList();
            break;
        case 5:
            _BuildLevelStatsList();
            break;
        }
    }
    /// <summary>
    /// When resizing, the menu item and group come back from m_saveValues so the same table is
    /// rebuilt. Otherwise the group starts at 1, the menu item is saved for a later resize, and
    /// image 121 is drawn centered. The keys are reset last, so input from before the build is
    /// dropped.
    /// </summary>
    private void _InternalsAllocInit(int dwParam) {
        if (AGR.get().m_bResizingScreen) {
            m_nSelectedGroup = AGR.get().m_saveValues[1];
            m_nStatsMenuItem = AGR.get().m_saveValues[0];
        } else {
            m_nSelectedGroup = 1;
            m_nStatsMenuItem = dwParam;
            AGR.get().m_saveValues[0] = m_nStatsMenuItem;
            AAImage.DrawCenteredImage(121, AGR.get().m_sWindowRect, true);
        }
        _LoadResources();
        _BuildStatsList();
        _keymanager.ResetKeys();
    }
    /// <summary>
    /// Background layers are deleted only on a resize or an app shutdown. The list images and
    /// objects are released before the reference is cleared, and the string buffers are dropped
    /// last.
    /// </summary>
    private void _InternalsDeallocUninit() {
        if (AGR.get().m_bResizingScreen || AGR.get().m_bIsAppletShuttingDown) {
            AGR.get().DeleteBgMgrLayers();
        }
        if (AGR.get().m_pListHelper != null) {
            AGR.get().m_pListHelper.DeleteImages();
        }
        if (m_pList != null) {
            m_pList.ReleaseObjects();
        }
        m_pList = null;
        _UnloadResources();
        _DeallocStringArrays();
    }
    /// <summary>
    /// Reached either straight from _StartPlay or through TransitionFinished. In both cases it
    /// plays sound 34 and starts the list animation.
    /// </summary>
    public void _StartAction() {
        AGR.get().m_pSoundManager.PlaySound(34, 1, false, null, null);
        m_pList.StartAnimation();
    }
    public override void TransitionFinished() {
        _StartAction();
    }
    /// <summary>
    /// With resizing or transitions off, the mode enters state 3 and starts right away. Otherwise
    /// it waits in state 2 until the transition calls TransitionFinished. _ClickCallback runs
    /// either way, so a transition in progress is passed its callback.
    /// </summary>
    private void _StartPlay() {
        AGR.get().SetOverlayButtonInfo(true, 0, 6, false, 0, 5);
        _RedrawForm();
        if (AGR.get().m_bResizingScreen || AGR.get().m_disableTransitions) {
            m_modeState = 3;
            _StartAction();
        } else {
            m_modeState = 2;
        }
        _ClickCallback();
    }
    /// <summary>
    /// Saves the group so that a rebuild after a resize, which reads m_saveValues[1], shows the
    /// same group again.
    /// </summary>
    private void _StopPlay(int nextMode) {
        m_mgr.cancelTimers();
        AGR.get().m_saveValues[1] = m_nSelectedGroup;
    }
    private void _SuspendPlay() {
        m_mgr.cancelTimers();
        if (m_pList != null) {
            m_pList.PauseAnimation();
        }
    }
    /// <summary>
    /// While still in the transition state, a resume skips the transition to its end. Otherwise it
    /// redraws, unpauses the animation and clears keys held before the suspend.
    /// </summary>
    private void _ResumePlay() {
        AGR.get().m_pSoundManager.PlaySound(34, 1, true, null, null);
        if (m_modeState == 2) {
            m_transition.SkipTransition(this);
        } else {
            _RedrawForm();
            m_pList.UnpauseAnimation();
            _keymanager.ResetKeys();
        }
        _ClickCallback();
    }
    public override void StartMode(int value) {
        base.StartMode(value);
        _InternalsAllocInit(value);
        _StartPlay();
    }
    /// <summary>
    /// _StopPlay runs before the teardown so timers are cancelled and the group is saved while the
    /// mode is still whole.
    /// </summary>
    public override void EndMode(int value) {
        _StopPlay(value);
        _InternalsDeallocUninit();
        base.EndMode(value);
    }
    public override void Draw(AARect clipRect) {
        AGR.get().m_pBgManager.Draw(clipRect, 0, 0, true);
        m_pList.Draw(true, clipRect);
    }
    private void _RedrawForm() {
        Draw((AARect) null);
    }
    /// <summary>
    /// Moves to the next or previous group and reuses the existing rows instead of rebuilding the
    /// list. Rows present in both groups are rewritten and reset, missing rows are appended, and
    /// surplus rows are deleted from the end. For example, going from 12 levels to 8 resets rows 1
    /// to 8 and deletes four; going from 8 to 12 resets 8 and appends levels 9 to 12.
    /// </summary>
    private void _ScrollList(int scroll) {
        AARect oldRect = new AARect(m_pList.GetBRect());
        AARect newRect = new AARect();
        bool scrollBarWasVisible = m_pList.IsScrollBarVisible();
        int oldNumLevels = AGR.get().m_pLevelsFileReader.GetNumLevelsInGroup(m_nSelectedGroup);
        // The group stays within 1 and GetNumGroups(true), the same count the buffers were sized
        // for.
        m_nSelectedGroup = Util.ScrollValue(m_nSelectedGroup, scroll, 1, AGR.get().m_pLevelsFileReader.GetNumGroups(true), true);
        int newNumLevels = AGR.get().m_pLevelsFileReader.GetNumLevelsInGroup(m_nSelectedGroup);
        // After the new title text is written, the title bounds are measured again to fit it.
        Util.StrCpy(m_pTitleString, GetGroupTitleString(m_nSelectedGroup));
        m_pList.SetTitleBRectDimensions();
        int level;
        int maxLevels = System.Math.Max(oldNumLevels, newNumLevels);
        level = 1;
        for (; level <= maxLevels; level++) {
            if (level <= newNumLevels) {
                if (m_nStatsMenuItem == 2) {
                    _SetLevelRecordsStrings(level);
                } else {
                    _SetLevelStatsStrings(level);
                }
                if (level <= oldNumLevels) {
                    m_pList.ResetItem(level - 1);
                } else if (m_nStatsMenuItem == 2) {
                    _AppendLevelRecordsItem();
                } else {
                    _AppendLevelStatsItem();
                }
            } else {
                m_pList.DeleteLastItem();
            }
        }
        m_pList.SetBRects();
        newRect.RectSet(m_pList.GetBRect());
        // The old area is cleared to background only for list style 3, when the list bounds
        // changed, or when the scroll bar appeared or vanished. Otherwise the list redraw covers
        // the same pixels.
        if (AGR.get().m_pListHelper.GetListStyle() == 3 || !newRect.RectsAreEqual(oldRect) || m_pList.IsScrollBarVisible() != scrollBarWasVisible) {
            AGR.get().m_pBgManager.Draw(oldRect, 0, 0, true);
        }
        m_pList.Draw(true, null);
        m_pList.StartAnimation();
    }
    /// <summary>
    /// Does nothing during shutdown. In state 2 the call goes to the transition, which can move the
    /// mode to state 3, and the state 3 block then handles one key action in the same call. Keys
    /// 54/4 and 52/3 change the group only in records and level stats. Keys 56/2 and 50/1 scroll
    /// the visible rows by one. Animate runs on every state 3 call.
    /// </summary>
    public override void _ClickCallback() {
        if (AGR.get().m_bIsAppletShuttingDown) {
            return;
        }
        if (m_modeState == 2) {
            m_transition.HandleClickCallback(this);
        }
        if (m_modeState == 3) {
            int keyAction = _keymanager.GetKeyAction();
            switch (keyAction) {
            case 54:
            case 4:
                if (m_nStatsMenuItem == 2 || m_nStatsMenuItem == 5) {
                    _ScrollList(1);
                }
                break;
            case 52:
            case 3:
                if (m_nStatsMenuItem == 2 || m_nStatsMenuItem == 5) {
                    _ScrollList(-1);
                }
                break;
            case 56:
            case 2:
                m_pList.SetVisibleWindowUpDownScroll(false, 1);
                break;
            case 50:
            case 1:
                m_pList.SetVisibleWindowUpDownScroll(false, -1);
                break;
            }
            m_pList.Animate();
        }
    }
    /// <summary>
    /// Sends input to the list and key manager. Code 5 resumes, 4 suspends, and 7, 8 and 9 handle
    /// pointer press, release and drag. Codes 2 and 3 forward movement keys, and code 1 handles
    /// keys that wake the list or leave the mode.
    /// </summary>
    public override void HandleEvent(int eCode, int wParam, int dwParam) {
        switch (eCode) {
        case 5:
            _ResumePlay();
            break;
        case 7:
            // Both drag flags are cleared on every press, so a drag (code 9) acts only on what
            // this press hit.
            m_pressedScrollTab = false;
            m_pressedText = false;
            if (m_modeState == 2) {
                m_transition.SkipTransition(this);
            }
            // A press on a disabled list only enables and animates it. The press is not checked
            // for a hit.
            if (!m_pList.Enabled()) {
                m_pList.Enable();
                m_pList.Animate();
            } else {
                int[] pointerValue = new int[1];
                int pointerEvent = m_pList.GetPointerEvent(wParam, dwParam, pointerValue);
                switch (pointerEvent) {
                case 1:
                    // Pointer event 1 becomes key 1 for a value of -1 and key 2 otherwise.
                    // _ClickCallback reads these as visible-row scrolls by -1 and +1.
                    _keymanager.ProcessKeyEvent(2, pointerValue[0] == - 1 ? 1 : 2);
                    break;
                case 2:
                    // A value of 0 marks a grab on the scroll tab for later drags. Any other value
                    // scrolls the visible rows by that amount at once.
                    if (pointerValue[0] == 0) {
                        m_pressedScrollTab = true;
                    } else {
                        m_pList.SetVisibleWindowUpDownScroll(true, pointerValue[0]);
                    }
                    break;
                case 3:
                    // Pointer event 3 becomes key 3 or 4, which _ClickCallback reads as the
                    // previous or next group.
                    _keymanager.ProcessKeyEvent(2, pointerValue[0] == - 1 ? 3 : 4);
                    break;
                case 4:
                    m_pressedText = true;
                    break;
                }
            }
            break;
        case 8:
            _keymanager.ProcessKeyEvent(3, _keymanager._key);
            break;
        case 9:
            // A tab drag turns the pointer's dy into a window scroll through the list. A text drag
            // scrolls by -dy, so the content follows the pointer.
            if (m_pressedScrollTab) {
                m_pList.SetVisibleWindowScroll(0, m_pList.GetWindowYScrollFromTabYScroll(AGR.get().GetPointerDragDy(dwParam)));
            } else if (m_pressedText) {
                m_pList.SetVisibleWindowScroll(0, -AGR.get().GetPointerDragDy(dwParam));
            }
            break;
        case 2:
        case 3:
            // Keys are forwarded only in state 3 with an enabled list, and only these eight codes,
            // which are the ones _ClickCallback acts on.
            if (m_modeState == 3) {
                switch (wParam) {
                case 50:
                case 52:
                case 54:
                case 56:
                case 1:
                case 2:
                case 3:
                case 4:
                    if (m_pList.Enabled()) {
                        _keymanager.ProcessKeyEvent(eCode, wParam);
                    }
                    break;
                }
            }
            break;
        case 1:
            // Each listed key skips a running transition. If the list was disabled, the key
            // enables it, and except for 6 and 11 the press ends there. Keys 5, 53, 6 and 11
            // switch to mode 2. So with a disabled list, 5 takes two presses to leave, while 6
            // leaves in one.
            switch (wParam) {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 11:
            case 50:
            case 52:
            case 53:
            case 54:
            case 56:
                if (m_modeState == 2) {
                    m_transition.SkipTransition(this);
                }
                if (!m_pList.Enabled()) {
                    m_pList.Enable();
                    m_pList.Animate();
                    if (wParam != 6 && wParam != 11) {
                        break;
                    }
                }
                if (wParam == 5 || wParam == 53 || wParam == 6 || wParam == 11) {
                    m_mgr.switchMode(2, 0, true);
                }
                break;
            default:
                break;
            }
            break;
        // Suspending cancels timers and pauses the list animation, and _ResumePlay undoes this on
        // code 5.
        case 4:
            _SuspendPlay();
            break;
        default:
            break;
        }
    }
}
