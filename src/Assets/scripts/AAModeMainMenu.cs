/*
 * Runs the front-end menus as a mode. It builds one JList at a time for the main, group, level,
 * store, options, stats, help, language and popup screens, feeds key, pointer and drag input to
 * it, and switches to other modes to play a level or show records. StartMode loads images and any
 * saved score, then _StartPlay picks the first menu from the previous mode ID. EndMode saves
 * flagged settings, keeps the menu state for a screen resize, and frees everything. Every screen
 * change goes through _ActivateMenu. A select or back pressed while items are shown first reverses
 * their motion, and _ClickCallback runs the stored action once that motion has finished.
 */
using System;
using UnityEngine;

internal class AAModeMainMenu : AAMode
{
    /// <summary>
    /// Passed as the selector type to CreateList for the main, store, options, stats, help and
    /// language lists; while it holds 2, _EndActiveMenu_TwoWayMotion adds no selector motion.
    /// </summary>
    public int MENU_SELECTOR_TYPE = 2;

    /// <summary>
    /// Hands mode ID 2 and the global mode manager to the AAMode base, then allocates the
    /// fixed-size text buffers that the group and level screens rewrite in place. Every image
    /// reference stays null until _LoadResources fills it, so StartMode must run before any menu is
    /// built.
    /// </summary>
    public AAModeMainMenu() : base(2, AGR.get().m_modeMgr)
    {
        this.m_sSelectedGroupBitmap = new AABitmap();
        this.m_sSelectedLevelBitmap = new AABitmap();
        this.m_pActiveMenu = null;
        this.m_pMapFrameImage = null;
        // Five background image slots, indexed by the background ID that _SetSelectedLevelBitmap
        // reads for a level; _LoadResources fills them from image IDs 1000 to 1004.
        this.m_pBgImages = new AAImage[5];
        for (int i = 0; i < 5; i++)
        {
            this.m_pBgImages[i] = null;
        }
        this.m_saveOnMenuChange = false;
        this.m_saveOnModeChange = false;
        // Eight value buffers shared by two screens: the group screen writes slots 0, 1, 2 and 5,
        // and the level screen writes all eight, so one screen's values persist until the next
        // write.
        this.m_pValueStrings = new char[8][];
        for (int i = 0; i < 8; i++)
        {
            this.m_pValueStrings[i] = new char[200];
        }
        this.m_clueString = new char[500];
        this.m_pNameString = new char[75];
        this.m_pTotalScoreString = new char[20];
        this.m_pLockedMsgBuf = new char[100];
        this.m_pLockedMsgBuf2 = new char[100];
        this.m_transition = new Transition();
        // Read and then cleared by _BuildMainMenu, so only the first main-menu build in this
        // object's life can move the title's start position.
        this.m_isFirstMainMenuActivation = true;
    }

    /// <summary>
    /// Writes the selected group's name, difficulty, levels played and beaten, stars earned and
    /// locked message into the shared buffers. It returns true while the group still needs levels
    /// unlocked; in that case the name is replaced by Txt(10). Group numbers are 1-based, as
    /// elsewhere here.
    /// </summary>
    private bool _SetSelectedGroupStrings(int selectedGroup)
    {
        JLevelsFileReader pLevelsFileReader = AGR.get().m_pLevelsFileReader;
        PeldaVioData pGameData = AGR.get().m_pGameData;
        string groupName;
        int numLevelsInGroup = pLevelsFileReader.GetNumLevelsInGroup(selectedGroup);
        int numLevelsToUnlock = pGameData.GetNumLevelsToUnlock(selectedGroup);
        bool result = false;
        // A count of zero means the group is open, so its own name from the levels file is used.
        if (numLevelsToUnlock == 0)
        {
            groupName = AGR.get().m_pLevelsFileReader.GetGroupName(selectedGroup);
        }
        else
        {
            groupName = AGR.get().m_pTxtMgr.Txt(10);
            result = true;
        }
        Util.StrCpy(this.m_pNameString, AGR.get().m_pLevelsFileReader.GetGroupNumberAndNameString(selectedGroup, groupName));
        Util.StrCpy(this.m_pValueStrings[0], AGR.get().m_pLevelsFileReader.GetGroupDifficultyName(selectedGroup));
        // Played and beaten both use the group's level count as denominator, e.g. 4 played of 10
        // levels gives "4/10".
        Util.StrCpy(this.m_pValueStrings[1], pGameData.GetNumLevelsPlayed(selectedGroup) + "/" + numLevelsInGroup);
        Util.StrCpy(this.m_pValueStrings[2], pGameData.GetNumLevelsBeaten(selectedGroup) + "/" + numLevelsInGroup);
        // The star denominator is levels × 3 × 3, matching the three star strings kept per level
        // with up to three stars each (see _SetSelectedLevelMaxStrings); a 10-level group shows
        // "n/90".
        Util.StrCpy(this.m_pValueStrings[5], string.Concat(pGameData.GetNumStarsEarnedOnGroup(selectedGroup), "/", (numLevelsInGroup * 3 * 3)));
        // The default single space has no "%d", so the replace below leaves it alone for an open
        // group. A count of 1 picks Txt(0x3d), anything above picks Txt(0x3e), and "%d" then
        // becomes the count, e.g. 3.
        string lockedMsg = " ";
        if (numLevelsToUnlock == 1)
        {
            lockedMsg = AGR.get().m_pTxtMgr.Txt(0x3d);
        }
        else if (numLevelsToUnlock > 1)
        {
            lockedMsg = AGR.get().m_pTxtMgr.Txt(0x3e);
        }
        lockedMsg = Util.StrReplace(lockedMsg, "%d", numLevelsToUnlock.ToString());
        Util.StrCpy(this.m_pLockedMsgBuf, lockedMsg);
        return result;
    }

    /// <summary>
    /// Fills the buffers with the widest content instead of a real group, so the first choice
    /// fields appended in _BuildSelectGroupMenu are sized for any group. The per-language tables
    /// give the group and difficulty text with the widest rendering; fixed "0/0" and "00/00" stand
    /// for the counters.
    /// </summary>
    private void _SetSelectedGroupMaxStrings()
    {
        int widestGroup = AGR.get().m_nWidestGroupNameGroups[AGR.get().m_language];
        Util.StrCpy(this.m_pNameString, AGR.get().m_pLevelsFileReader.GetGroupNumberAndNameString(widestGroup, AGR.get().m_pLevelsFileReader.GetGroupName(widestGroup)));
        Util.StrCpy(this.m_pValueStrings[0], AGR.get().m_pTxtMgr.Txt(AGR.get().m_nWidestDifficultyIds[AGR.get().m_language]));
        Util.StrCpy(this.m_pValueStrings[1], "0/0");
        Util.StrCpy(this.m_pValueStrings[2], "0/0");
        Util.StrCpy(this.m_pValueStrings[5], "00/00");
        // The plural locked text with the count for the last group keeps this row as wide as a
        // real locked message.
        string lockedMsg = Util.StrReplace(AGR.get().m_pTxtMgr.Txt(0x3e), "%d", AGR.get().m_pGameData.GetNumLevelsToUnlock(AGR.get().m_pLevelsFileReader.GetNumGroups(false)).ToString());
        Util.StrCpy(this.m_pLockedMsgBuf, lockedMsg);
    }

    /// <summary>
    /// Groups are 1-based and the image array is 0-based, so group 3 uses m_selectGroupImages[2],
    /// loaded from image 99. The bitmap is resized to that image's first frame. It was initialised
    /// with the largest frame over all groups, so this size never exceeds that.
    /// </summary>
    private void _SetSelectedGroupBitmap(int selectedGroup)
    {
        this.m_sSelectedGroupBitmap.SetSize((int)this.m_selectGroupImages[selectedGroup - 1].GetFrameWidth(0), (int)this.m_selectGroupImages[selectedGroup - 1].GetFrameHeight(0));
        this.m_sSelectedGroupBitmap.m_data = this.m_selectGroupImages[selectedGroup - 1];
        this.m_sSelectedGroupBitmap.m_prerenderBitmap = true;
    }

    /// <summary>
    /// Strings first, then the bitmap. The returned locked flag tells each caller which of the
    /// 65536 and 2097152 properties to set on field choice 0.
    /// </summary>
    private bool _SetSelectedGroupInfo(int selectedGroup)
    {
        bool result = this._SetSelectedGroupStrings(selectedGroup);
        this._SetSelectedGroupBitmap(selectedGroup);
        return result;
    }

    /// <summary>
    /// Group-screen rows come in three sets: items 4–6, 7–9 and 10–11. For each argument, a
    /// non-negative value clears 0x1000 on that one item and leaves the rest of its set untouched;
    /// a negative value sets 0x1000 on every item of the set.
    /// </summary>
    private void _ClearSGMenuItemPropertiesMulti(int a, int b, int c)
    {
        if (a >= 0)
        {
            this.m_pActiveMenu.ClearItemProperties(a, 0x1000);
        }
        else
        {
            this.m_pActiveMenu.SetItemProperties(4, 0x1000);
            this.m_pActiveMenu.SetItemProperties(5, 0x1000);
            this.m_pActiveMenu.SetItemProperties(6, 0x1000);
        }
        if (b >= 0)
        {
            this.m_pActiveMenu.ClearItemProperties(b, 0x1000);
        }
        else
        {
            this.m_pActiveMenu.SetItemProperties(7, 0x1000);
            this.m_pActiveMenu.SetItemProperties(8, 0x1000);
            this.m_pActiveMenu.SetItemProperties(9, 0x1000);
        }
        if (c >= 0)
        {
            this.m_pActiveMenu.ClearItemProperties(c, 0x1000);
        }
        else
        {
            this.m_pActiveMenu.SetItemProperties(10, 0x1000);
            this.m_pActiveMenu.SetItemProperties(11, 0x1000);
        }
    }

    /// <summary>
    /// Same rule as _ClearSGMenuItemPropertiesMulti for the level screen, whose three sets are
    /// items 3–9, 10–14 and 15–18.
    /// </summary>
    private void _ClearSLMenuItemPropertiesMulti(int a, int b, int c)
    {
        if (a >= 0)
        {
            this.m_pActiveMenu.ClearItemProperties(a, 0x1000);
        }
        else
        {
            this.m_pActiveMenu.SetItemProperties(3, 0x1000);
            this.m_pActiveMenu.SetItemProperties(4, 0x1000);
            this.m_pActiveMenu.SetItemProperties(5, 0x1000);
            this.m_pActiveMenu.SetItemProperties(6, 0x1000);
            this.m_pActiveMenu.SetItemProperties(7, 0x1000);
            this.m_pActiveMenu.SetItemProperties(8, 0x1000);
            this.m_pActiveMenu.SetItemProperties(9, 0x1000);
        }
        if (b >= 0)
        {
            this.m_pActiveMenu.ClearItemProperties(b, 0x1000);
        }
        else
        {
            this.m_pActiveMenu.SetItemProperties(10, 0x1000);
            this.m_pActiveMenu.SetItemProperties(11, 0x1000);
            this.m_pActiveMenu.SetItemProperties(12, 0x1000);
            this.m_pActiveMenu.SetItemProperties(13, 0x1000);
            this.m_pActiveMenu.SetItemProperties(14, 0x1000);
        }
        if (c >= 0)
        {
            this.m_pActiveMenu.ClearItemProperties(c, 0x1000);
        }
        else
        {
            this.m_pActiveMenu.SetItemProperties(15, 0x1000);
            this.m_pActiveMenu.SetItemProperties(16, 0x1000);
            this.m_pActiveMenu.SetItemProperties(17, 0x1000);
            this.m_pActiveMenu.SetItemProperties(18, 0x1000);
        }
    }

    private void _SetVisibleSelectGroupMenuItems(int selectedGroup)
    {
        PeldaVioData pGameData = AGR.get().m_pGameData;
        if (pGameData.GetNumLevelsToUnlock(selectedGroup) > 0)
        {
            if (AGR.get().m_bIsDemo && selectedGroup > 1)
            {
                this._ClearSGMenuItemPropertiesMulti(5, 8, -1);
            }
            else
            {
                this._ClearSGMenuItemPropertiesMulti(4, 7, 10);
            }
        }
        else
        {
            this._ClearSGMenuItemPropertiesMulti(6, 9, 11);
        }
        if (AGR.get().IsShowRemoveAdsMessageSet())
        {
            this.m_pActiveMenu.ClearItemProperties(13, 0x1000);
            return;
        }
        this.m_pActiveMenu.ClearItemProperties(12, 0x1000);
    }

    /// <summary>
    /// The clue is revealed only when the level is open today and has been beaten at least once;
    /// otherwise the Txt(0x80) text is used. The first argument alone does not account for group
    /// locking.
    /// </summary>
    private string GetClueString(bool levelIsUnlockedToday, int selectedGroup, int selectedLevel)
    {
        if (levelIsUnlockedToday && AGR.get().m_pGameData.GetNumTimesBeaten(selectedGroup, selectedLevel) > 0)
        {
            return AGR.get().m_pTxtMgr.Txt(0x81) + ": " + AGR.get().m_pLevelsFileReader.GetClue(selectedGroup, selectedLevel);
        }
        return AGR.get().m_pTxtMgr.Txt(0x80);
    }

    /// <summary>
    /// Fills all eight value buffers plus the name, clue and two locked-message buffers for one
    /// level. It returns true when the group is still locked or the level is not open today, and
    /// the name is then replaced by Txt(10). prefetchname lets a caller supply the level name; the
    /// only caller here passes null, so the name comes from the levels file.
    /// </summary>
    private bool _SetSelectedLevelStrings(int selectedGroup, int selectedLevel, string prefetchname)
    {
        PeldaVioData pGameData = AGR.get().m_pGameData;
        int numLevelsToUnlock = pGameData.GetNumLevelsToUnlock(selectedGroup);
        string levelName;
        bool result = false;
        bool unlockedToday = AGR.get().m_pLevelsFileReader.LevelIsUnlockedToday(selectedGroup, selectedLevel);
        if (numLevelsToUnlock == 0 && unlockedToday)
        {
            if (prefetchname != null)
            {
                levelName = prefetchname;
            }
            else
            {
                levelName = AGR.get().m_pLevelsFileReader.GetName(selectedGroup, selectedLevel);
            }
        }
        else
        {
            levelName = AGR.get().m_pTxtMgr.Txt(10);
            result = true;
        }
        Util.StrCpy(this.m_pNameString, AGR.get().m_pLevelsFileReader.GetGroupLevelNumberAndNameString(selectedGroup, selectedLevel, levelName));
        // The best time, minimum moves and high score are written straight into buffers 0–2 by the
        // game data object. Buffers 3 and 4 get times played and total time, and 5–7 get the three
        // star strings.
        pGameData.GetBestTimeString(selectedGroup, selectedLevel, this.m_pValueStrings[0], false);
        pGameData.GetMinMovesString(selectedGroup, selectedLevel, this.m_pValueStrings[1], false);
        pGameData.GetHiScoreString(selectedGroup, selectedLevel, this.m_pValueStrings[2], false);
        Util.StrCpy(this.m_pValueStrings[3], pGameData.GetNumTimesPlayed(selectedGroup, selectedLevel).ToString());
        Util.FormatTimeString(pGameData.GetTotalTime(selectedGroup, selectedLevel), false, 0, this.m_pValueStrings[4]);
        Util.StrCpy(this.m_pValueStrings[5], pGameData.GetBestTimeStarsString(selectedGroup, selectedLevel));
        Util.StrCpy(this.m_pValueStrings[6], pGameData.GetMinMovesStarsString(selectedGroup, selectedLevel));
        Util.StrCpy(this.m_pValueStrings[7], pGameData.GetHiScoreStarsString(selectedGroup, selectedLevel));
        Util.StrCpy(this.m_clueString, this.GetClueString(unlockedToday, selectedGroup, selectedLevel));
        // The day check comes first. A level that is both in a locked group and closed today
        // therefore shows Txt(130) and the weekday message, with "%s" replaced by the day string,
        // not the unlock count.
        if (!unlockedToday)
        {
            Util.StrCpy(this.m_pLockedMsgBuf, AGR.get().m_pTxtMgr.Txt(130));
            string unlockDayMsg = AGR.get().m_pTxtMgr.Txt(0x83);
            unlockDayMsg = Util.StrReplace(unlockDayMsg, "%s", AGR.get().m_pLevelsFileReader.GetUnlockedDayOfWeekString(selectedGroup, selectedLevel));
            Util.StrCpy(this.m_pLockedMsgBuf2, unlockDayMsg);
        }
        else if (numLevelsToUnlock > 0)
        {
            string lockedMsg;
            if (numLevelsToUnlock == 1)
            {
                lockedMsg = AGR.get().m_pTxtMgr.Txt(0x40);
            }
            else
            {
                lockedMsg = AGR.get().m_pTxtMgr.Txt(0x41);
            }
            lockedMsg = Util.StrReplace(lockedMsg, "%d", numLevelsToUnlock.ToString());
            Util.StrCpy(this.m_pLockedMsgBuf, lockedMsg);
            Util.StrCpy(this.m_pLockedMsgBuf2, AGR.get().m_pTxtMgr.Txt(0x42));
        }
        else
        {
            // Spaces rather than empty text keep both message fields filled while nothing is
            // locked.
            Util.StrCpy(this.m_pLockedMsgBuf, " ");
            Util.StrCpy(this.m_pLockedMsgBuf2, " ");
        }
        return result;
    }

    /// <summary>
    /// Widest-content fill for the level screen, used before any real level is shown. In bonus mode
    /// (last main menu item 2) the name comes from the group numbered GetNumGroups(true) and the
    /// per-language widest bonus level; otherwise from the widest non-bonus group and level pair.
    /// The counters use the top of their number-field ranges: 999 moves, 999999 score, and 35999 as
    /// in the best-time field.
    /// </summary>
    private void _SetSelectedLevelMaxStrings()
    {
        int group;
        int level;
        if (AGR.get().m_eLastMainMenuItem == 2)
        {
            group = AGR.get().m_pLevelsFileReader.GetNumGroups(true);
            level = AGR.get().m_nWidestBonusLevelNameLevels[AGR.get().m_language];
        }
        else
        {
            group = AGR.get().m_nWidestLevelNameGroups[AGR.get().m_language];
            level = AGR.get().m_nWidestLevelNameLevels[AGR.get().m_language];
        }
        string name = AGR.get().m_pLevelsFileReader.FetchName(group, level);
        Util.StrCpy(this.m_pNameString, AGR.get().m_pLevelsFileReader.GetGroupLevelNumberAndNameString(group, level, name));
        Util.FormatTimeString(0, false, 1, this.m_pValueStrings[0]);
        Util.StrCpy(this.m_pValueStrings[1], 999.ToString());
        Util.StrCpy(this.m_pValueStrings[2], 999999.ToString());
        Util.StrCpy(this.m_pValueStrings[3], 999.ToString());
        Util.FormatTimeString(35999, false, 0, this.m_pValueStrings[4]);
        string lockedMsg = Util.StrReplace(AGR.get().m_pTxtMgr.Txt(0x41), "%d", AGR.get().m_pGameData.GetNumLevelsToUnlock(AGR.get().m_pLevelsFileReader.GetNumGroups(false)).ToString());
        Util.StrCpy(this.m_pLockedMsgBuf, lockedMsg);
        Util.StrCpy(this.m_pLockedMsgBuf2, AGR.get().m_pTxtMgr.Txt(0x42));
        // Three-star strings in all three star slots, the most any level can show.
        Util.StrCpy(this.m_pValueStrings[5], Util.GetStarsString(3));
        Util.StrCpy(this.m_pValueStrings[6], Util.GetStarsString(3));
        Util.StrCpy(this.m_pValueStrings[7], Util.GetStarsString(3));
        Util.StrCpy(this.m_clueString, "No Clue");
    }

    /// <summary>
    /// Sizes the level map to the level's columns and rows, gives it the background picked by the
    /// level's background ID among the five loaded images, and lets the levels file write the
    /// object colours into it.
    /// </summary>
    private void _SetSelectedLevelBitmap(int selectedGroup, int selectedLevel)
    {
        int[] colsAndRows = new int[2];
        AGR.get().m_pLevelsFileReader.GetNumColsAndRows(selectedGroup, selectedLevel, colsAndRows);
        this.m_sSelectedLevelBitmap.SetSize(colsAndRows[0], colsAndRows[1]);
        this.m_sSelectedLevelBitmap.SetBitmapBgInfo(this.m_pBgImages[AGR.get().m_pLevelsFileReader.GetBackgroundId(selectedGroup, selectedLevel)], 4);
        AGR.get().m_pLevelsFileReader.LoadObjectColors(selectedGroup, selectedLevel, this.m_sSelectedLevelBitmap);
        this.m_sSelectedLevelBitmap.m_prerenderBitmap = true;
    }

    /// <summary>
    /// Strings, then map. The returned locked flag decides which field-choice properties callers
    /// set on row 0.
    /// </summary>
    private bool _SetSelectedLevelInfo(int selectedGroup, int selectedLevel)
    {
        bool result = this._SetSelectedLevelStrings(selectedGroup, selectedLevel, null);
        this._SetSelectedLevelBitmap(selectedGroup, selectedLevel);
        return result;
    }

    /// <summary>
    /// Turns the stored best time, minimum moves and high score into star counts using the levels
    /// file's thresholds. It sets each count as the chosen frame on rows 9, 14 and 18, passing
    /// field argument 2.
    /// </summary>
    private void _SetSelectedLevelStars(int selectedGroup, int selectedLevel)
    {
        int bestTime = AGR.get().m_pGameData.GetBestTime(selectedGroup, selectedLevel);
        int numStarsFromBestTime = AGR.get().m_pLevelsFileReader.GetNumStarsFromBestTime(selectedGroup, selectedLevel, bestTime);
        this.m_pActiveMenu.SetSelectedFieldChoiceFrame(9, 2, numStarsFromBestTime);
        int minMoves = AGR.get().m_pGameData.GetMinMoves(selectedGroup, selectedLevel);
        int numStarsFromMinMoves = AGR.get().m_pLevelsFileReader.GetNumStarsFromMinMoves(selectedGroup, selectedLevel, minMoves);
        this.m_pActiveMenu.SetSelectedFieldChoiceFrame(14, 2, numStarsFromMinMoves);
        int hiScore = AGR.get().m_pGameData.GetHiScore(selectedGroup, selectedLevel);
        int numStarsFromHiScore = AGR.get().m_pLevelsFileReader.GetNumStarsFromHiScore(selectedGroup, selectedLevel, hiScore);
        this.m_pActiveMenu.SetSelectedFieldChoiceFrame(18, 2, numStarsFromHiScore);
    }

    /// <summary>
    /// A level is playable only when its group needs no more unlocks and the levels file reports it
    /// open today; the group check is first, so a locked group never reaches the day check.
    /// </summary>
    private bool LevelIsUnlocked(int selectedGroup, int selectedLevel)
    {
        if (AGR.get().m_pGameData.GetNumLevelsToUnlock(selectedGroup) > 0)
        {
            return false;
        }
        return AGR.get().m_pLevelsFileReader.LevelIsUnlockedToday(selectedGroup, selectedLevel);
    }

    private void _SetVisibleSelectLevelMenuItems(int selectedGroup, int selectedLevel)
    {
        PeldaVioData pGameData = AGR.get().m_pGameData;
        if (!this.LevelIsUnlocked(selectedGroup, selectedLevel))
        {
            if (AGR.get().m_bIsDemo && selectedGroup > 1)
            {
                this._ClearSLMenuItemPropertiesMulti(4, 11, -1);
            }
            else
            {
                this._ClearSLMenuItemPropertiesMulti(3, 10, 15);
            }
        }
        else if (pGameData.GetNumTimesPlayed(selectedGroup, selectedLevel) == 0)
        {
            if (AGR.get().m_pLevelsFileReader.IsTreasureHuntGroup(selectedGroup))
            {
                this._ClearSLMenuItemPropertiesMulti(7, 12, 17);
            }
            else if (AGR.get().m_pLevelsFileReader.GetGroupUnlockAt(selectedGroup) > 0)
            {
                this._ClearSLMenuItemPropertiesMulti(6, -1, -1);
            }
            else
            {
                this._ClearSLMenuItemPropertiesMulti(5, -1, -1);
            }
        }
        else if (pGameData.GetNumTimesBeaten(selectedGroup, selectedLevel) == 0)
        {
            this._ClearSLMenuItemPropertiesMulti(8, 13, 16);
        }
        else
        {
            this._ClearSLMenuItemPropertiesMulti(9, 14, 18);
        }
        // Only one bottom item is cleared, in priority order: clue 20, then remove-ads message 21,
        // then total score 19 for non-bonus groups. A bonus level with neither clue nor message
        // flags all three.
        if (AGR.get().m_pLevelsFileReader.LevelHasClue(selectedGroup, selectedLevel))
        {
            this.m_pActiveMenu.ClearItemProperties(20, 0x1000);
            return;
        }
        if (AGR.get().IsShowRemoveAdsMessageSet())
        {
            this.m_pActiveMenu.ClearItemProperties(21, 0x1000);
            return;
        }
        if (!AGR.get().m_pLevelsFileReader.IsBonusGroup(selectedGroup))
        {
            this.m_pActiveMenu.ClearItemProperties(19, 0x1000);
            return;
        }
        this.m_pActiveMenu.SetItemProperties(20, 0x1000);
        this.m_pActiveMenu.SetItemProperties(21, 0x1000);
        this.m_pActiveMenu.SetItemProperties(19, 0x1000);
    }

    /// <summary>
    /// The theme song is reset to 34 and the splash background is drawn every time. The image set
    /// is reloaded only when the previous mode ID is not 9.
    /// </summary>
    private void _LoadResources()
    {
        this.m_activeSong = 34;
        AGR.get().LoadGameSplashBackground(408, false, true);
        if (AGR.get().m_ePreviousModeID != 9)
        {
            for (int i = 0; i < 5; i++)
            {
                this.m_pBgImages[i] = AAImage.LoadImage(1000 + i, 1, 1);
            }
            int[] colsAndRows = new int[2];
            // Uses the same -1, -1 query as _BuildSelectLevelMenu does when sizing the first
            // choice, so Init and the build agree on the map size.
            AGR.get().m_pLevelsFileReader.GetNumColsAndRows(-1, -1, colsAndRows);
            this.m_pMapFrameImage = AAImage.LoadImage(118, 1, 9);
            this.m_sSelectedLevelBitmap.Init(colsAndRows[0], colsAndRows[1], 48, 16, 12, this.m_pMapFrameImage, 4, null, 0, 16, 16);
            int numGroups = AGR.get().m_pLevelsFileReader.GetNumGroups(false);
            this.m_selectGroupImages = new AAImage[numGroups];
            // Running maxima over every group's first image frame, so the group bitmap is
            // initialised once at a size that fits any group.
            this.m_maxSelectGroupImageWidth = (this.m_maxSelectGroupImageHeight = 0);
            for (int i = 0; i < numGroups; i++)
            {
                // Group images are loaded from consecutive IDs starting at 97, one per group, in
                // group order.
                this.m_selectGroupImages[i] = AAImage.LoadImage(97 + i, 1, 1);
                int width = (int)this.m_selectGroupImages[i].GetFrameWidth(0);
                int height = (int)this.m_selectGroupImages[i].GetFrameHeight(0);
                if (width > this.m_maxSelectGroupImageWidth)
                {
                    this.m_maxSelectGroupImageWidth = width;
                }
                if (height > this.m_maxSelectGroupImageHeight)
                {
                    this.m_maxSelectGroupImageHeight = height;
                }
            }
            this.m_sSelectedGroupBitmap.Init(this.m_maxSelectGroupImageWidth, this.m_maxSelectGroupImageHeight, 48, 8, 1, this.m_pMapFrameImage, 4, null, 0, this.m_maxSelectGroupImageWidth, this.m_maxSelectGroupImageHeight);
        }
    }

    /// <summary>
    /// Drops the references to the frame, background and group images. The loop reads the group
    /// count again, so it must match the count used when the array was allocated.
    /// </summary>
    private void _UnloadResources()
    {
        this.m_pMapFrameImage = null;
        for (int i = 0; i < 5; i++)
        {
            this.m_pBgImages[i] = null;
        }
        int numGroups = AGR.get().m_pLevelsFileReader.GetNumGroups(false);
        for (int i = 0; i < numGroups; i++)
        {
            this.m_selectGroupImages[i] = null;
        }
    }

    /// <summary>
    /// Dispatches on the menu index constants. The initial and in-options language menus (9 and 10)
    /// share one builder, and the reset (7), file-system-full (8) and local ad (11) screens come
    /// from AGR's popup builders. An unknown index builds nothing and leaves m_pActiveMenu as it
    /// was.
    /// </summary>
    private void _BuildMenu(int menuIndex, int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        switch (menuIndex)
        {
            case 0:
                this._BuildMainMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 1:
                this._BuildSelectGroupMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 2:
                this._BuildSelectLevelMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 3:
                this._BuildStoreMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 4:
                this._BuildOptionsMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 5:
                this._BuildStatsMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 6:
                this._BuildHelpMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 7:
                // The reset popup passes the itemIndex through as the starting choice, which
                // _ActivateMenuUnderPopUpMenu and the reset handler treat as item 0 yes, 1 no.
                this.m_pActiveMenu = AGR.get().BuildPopupDialog(AGR.get().m_pTxtMgr.Txt(0x23), null, AGR.get().m_pTxtMgr.Txt(0x1a), AGR.get().m_pTxtMgr.Txt(0xd), itemIndex);
                return;
            case 8:
                this.m_pActiveMenu = AGR.get().BuildPopupDialog(null, AGR.get().m_pTxtMgr.Txt(9), AGR.get().m_pTxtMgr.Txt(16), null, itemIndex);
                return;
            case 9:
            case 10:
                this._BuildSelectLanguageMenu(itemIndex, animateItems, animateSelectedItemBgObject);
                return;
            case 11:
                this.m_pActiveMenu = AGR.get().BuildLocalAdPopupDialog(itemIndex);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Builds the main list from seven text IDs, one row per ID. If the list is taller than the
    /// screen it adds a title and recomputes bounds; on the first activation after mode 1 it starts
    /// the title lower.
    /// </summary>
    private void _BuildMainMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        bool fitsScreen = true;
        int[] textIds = new int[]
        {
            57,
            120,
            139,
            151,
            17,
            28,
            5
        };
        this.m_pActiveMenu = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, this.MENU_SELECTOR_TYPE, 126, 3, 3, 3, 3, 0, 0, true, null, -1, null);
        this.m_pActiveMenu.SetMargins(32, 32, 16, 0, 32, 32, 0);
        for (int i = 0; i < textIds.Length; i++)
        {
            // A row is appended for every ID even when its text is skipped. Row positions
            // therefore stay fixed, so row 1 is always Continue and row 2 always the bonus entry
            // for the select handler.
            AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0, 3, null);
            // The Continue text (120) appears only with a valid saved game; the bonus text (139)
            // only when the levels file has bonus levels.
            if (textIds[i] != 120 || SaveFileMgr.GetInstance().ValidSavedGameFileExists(false))
            {
                if (textIds[i] != 139 || AGR.get().m_pLevelsFileReader.HasBonusLevels())
                {
                    string itemText;
                    if (textIds[i] == 139)
                    {
                        // The bonus row shows the name of the group numbered GetNumGroups(true)
                        // instead of fixed text.
                        itemText = AGR.get().m_pLevelsFileReader.GetGroupName(AGR.get().m_pLevelsFileReader.GetNumGroups(true));
                    }
                    else
                    {
                        itemText = AGR.get().m_pTxtMgr.Txt(textIds[i]);
                    }
                    this.m_pActiveMenu.AppendBasicTextField(256, itemText, 0, -1, null, null, -1, -1);
                }
            }
        }
        // Row 2 has no text without bonus levels, so a request to start on it falls back to row 0.
        if (itemIndex == 2 && !AGR.get().m_pLevelsFileReader.HasBonusLevels())
        {
            itemIndex = 0;
        }
        this.m_pActiveMenu.SetBRects();
        // When the bounds are taller than the screen a title is added, and !fitsScreen asks
        // _EndActiveMenu_TwoWayMotion to compute the bounds again with that title in place.
        if (this.m_pActiveMenu.GetBRect().dy > AGR.get().m_sScreenRect.dy)
        {
            fitsScreen = false;
            AGR.get().m_pListHelper.SetTitleData(this.m_pActiveMenu, AGR.get().m_pTxtMgr.Txt(101), 0, 0, true, null, null, -1);
        }
        this._EndActiveMenu_TwoWayMotion(itemIndex, animateItems, animateSelectedItemBgObject, true, !fitsScreen);
        // Only when the list fits, only on the first main-menu build, and only when arriving from
        // mode 1 is the title's start Y set to 16; the flag is cleared afterwards either way.
        if (fitsScreen && this.m_isFirstMainMenuActivation && AGR.get().m_ePreviousModeID == 1)
        {
            this.m_pActiveMenu.m_cLayout.m_cTitleObject.m_pSMI.m_nStartYLoc = 16;
        }
        this.m_isFirstMainMenuActivation = false;
    }

    /// <summary>
    /// Appends one row with a Txt(54) label and the current total score. The score text goes into
    /// m_pTotalScoreString and is set only here, so it refreshes only when a screen is rebuilt.
    /// </summary>
    private void _AppendTotalScoreItem(int itemProperties, int leftFieldProperties, int rightFieldProperties)
    {
        this.m_pActiveMenu.AppendItem(itemProperties);
        this.m_pActiveMenu.AppendBasicTextField(leftFieldProperties, AGR.get().m_pTxtMgr.Txt(54), 0, -1, null, Dfn.LIGHT_BROWN_SPLASH_NORMAL_TEXT_COLORS, -1, -1);
        Util.StrCpy(this.m_pTotalScoreString, AGR.get().m_pGameData.GetTotalScore(false).ToString());
        this.m_pActiveMenu.AppendBasicTextField(rightFieldProperties, this.m_pTotalScoreString, 0, -1, null, Dfn.LIGHT_BROWN_SPLASH_NORMAL_TEXT_COLORS, -1, -1);
    }

    /// <summary>
    /// Builds the group screen as 14 rows in the order of the SG constants. Rows 0, 2, 3, 4, 6, 9
    /// and 11 each hold one choice per group, so scrolling moves them together. The first group's
    /// choices are bound to the shared buffers holding widest content, and the real selection and
    /// lock properties are applied afterwards.
    /// </summary>
    private void _BuildSelectGroupMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        JLevelsFileReader pLevelsFileReader = AGR.get().m_pLevelsFileReader;
        int selectedGroup = AGR.get().m_pGameData.GetSelectedGroup(false);
        int numGroups = pLevelsFileReader.GetNumGroups(false);
        // Rows that get one choice per group; entry 0 is the image row, which is handled apart
        // from the others when selecting.
        int[] choiceItems = new int[]
        {
            0,
            2,
            3,
            4,
            6,
            9,
            11
        };
        // Rows are appended below in constant order: 0 image, 1 separator, 2 name, 3 difficulty, 4
        // lock message, 5 demo line, 6 played, 7 lock text, 8 demo line, 9 beaten, 10 unlock link,
        // 11 stars; 12 and 13 follow after the choices.
        this.m_pActiveMenu = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, AGR.get().m_pTxtMgr.Txt(0x21), 3, 0, 3, 2, 3, 33557504, true, null, -1, AGR.get().m_pTxtMgr.Txt(144));
        AGR.get().m_pListHelper.AppendMultiItemBgObject(this.m_pActiveMenu, 2, 11, 3);
        this.m_pActiveMenu.SetMargins(32, 32, 16, 0, 32, 32, 12);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0, 3, null);
        this.m_pActiveMenu.AppendBasicSeparatorField(0xFF00FFu, 16);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0x8001, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0x8101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x3a), null, -1, -1);
        this.m_pActiveMenu.AppendChoiceListField(512);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0x8001, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_bIsDemo ? AGR.get().m_pTxtMgr.Txt(0x43) : " ", null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x31), null, -1, -1);
        this.m_pActiveMenu.AppendChoiceListField(512);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0x8001, 3, 256, AGR.get().m_pTxtMgr.Txt(0x3f), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_bIsDemo ? AGR.get().m_pTxtMgr.Txt(0x44) : " ", null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x32), null, -1, -1);
        this.m_pActiveMenu.AppendChoiceListField(512);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0x8001, 3, 256, AGR.get().m_pTxtMgr.Txt(0x9d), Dfn.PAPER_SELECTED_TEXT_COLORS, -1, -1);
        // Row 10 (the Txt(0x9d) link) pulses; selecting it opens the store on item 1.
        this.m_pActiveMenu.SetItemAndBgPulse(10, true);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x79), null, -1, -1);
        this.m_pActiveMenu.AppendChoiceListField(512);
        // Groups run from 1 to the non-bonus group count. Group 1 creates the real choice fields
        // and each later group appends a copy of the same field on every choice row. Choice k − 1
        // therefore belongs to group k.
        for (int i = 1; i <= numGroups; i++)
        {
            if (i == 1)
            {
                // The bitmap and buffers hold the widest content while the first choices are
                // appended, so the fields are laid out for the largest group. Later updates
                // rewrite these same buffers and bitmap rather than appending new fields.
                this.m_sSelectedGroupBitmap.SetSize(this.m_maxSelectGroupImageWidth, this.m_maxSelectGroupImageHeight);
                this._SetSelectedGroupMaxStrings();
                this.m_pActiveMenu.AppendDataFieldChoice(0, 0x520, this.m_sSelectedGroupBitmap);
                this.m_pActiveMenu.AppendTextFieldChoice(2, 256, this.m_pNameString, 0, -1, null, Dfn.GROUP_NAME_TEXT_COLORS, -1, -1);
                this.m_pActiveMenu.AppendTextFieldChoice(3, 512, this.m_pValueStrings[0], 0, -1, null, null, -1, -1);
                this.m_pActiveMenu.AppendTextFieldChoice(4, 256, this.m_pLockedMsgBuf, 0, -1, null, null, -1, -1);
                this.m_pActiveMenu.AppendTextFieldChoice(6, 512, this.m_pValueStrings[1], 0, -1, null, null, -1, -1);
                this.m_pActiveMenu.AppendTextFieldChoice(9, 512, this.m_pValueStrings[2], 0, -1, null, null, -1, -1);
                this.m_pActiveMenu.AppendTextFieldChoice(11, 512, this.m_pValueStrings[5], 0, -1, null, null, -1, -1);
            }
            else
            {
                for (int j = 0; j < choiceItems.Length; j++)
                {
                    this.m_pActiveMenu.AppendSameFieldChoice(choiceItems[j]);
                }
            }
        }
        // Only now are the real strings and image for the selected group written over the widest
        // content.
        bool isLocked = this._SetSelectedGroupInfo(selectedGroup);
        // Choice indexes are 0-based, so group 4 selects choice 3.
        this.m_pActiveMenu.SelectFieldChoice(0, selectedGroup - 1);
        // A locked group gets 65536 and loses 2097152 on its image choice; an open one the
        // reverse. _HandleDirectionButton repeats the same toggle after every scroll.
        if (isLocked)
        {
            this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 65536);
            this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 2097152);
        }
        else
        {
            this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 2097152);
            this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 65536);
        }
        // Starts at 1 because row 0 was selected above; every other choice row is moved to the
        // same group index.
        for (int j = 1; j < choiceItems.Length; j++)
        {
            this.m_pActiveMenu.SelectFieldChoice(choiceItems[j], selectedGroup - 1);
        }
        // Row 12 is the total score and row 13 the pulsing remove-ads message, sized to the screen
        // width and one small-font line.
        this._AppendTotalScoreItem(33025, 0, 512);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 256, AGR.get().m_pTxtMgr.Txt(158), Dfn.LIGHT_BROWN_SPLASH_SELECTED_TEXT_COLORS, AGR.get().m_graphics.m_pixelScreenWidth, AGR.get().m_pFonts.Get("SMALL").getFontHeight());
        this.m_pActiveMenu.SetItemAndBgPulse(13, true);
        // Visibility runs after all rows exist and before SetBRects, so the bounds reflect the
        // chosen rows.
        this._SetVisibleSelectGroupMenuItems(selectedGroup);
        this.m_pActiveMenu.SetBRects();
        if (itemIndex >= 0)
        {
            this.m_pActiveMenu.SelectItem(itemIndex, animateSelectedItemBgObject);
        }
        // The group screen sets its own item, selector and title motion instead of calling
        // _EndActiveMenu_TwoWayMotion; this path has no selected-item delay.
        AGR.get().m_pListHelper.SetItemMotion(this.m_pActiveMenu, 1, true, false, 0, -1, 38, 500, 0, 50, -1, null);
        AGR.get().m_pListHelper.SetItemMotion(this.m_pActiveMenu, 1, false, false, 0, -1, 38, 500, 0, 50, -1, null);
        AGR.get().m_pListHelper.SetSelectorsOrFCArrowsMotion(this.m_pActiveMenu, false, 4, false, 18, 500, 0, 0);
        AGR.get().m_pListHelper.SetTitleMotion(this.m_pActiveMenu, 0, true, false, 38, 500, 0);
        AGR.get().m_pListHelper.SetTitleMotion(this.m_pActiveMenu, 0, false, animateItems, 38, 500, 0);
        this.m_pActiveMenu.SetItemAndBgPulse(0, true);
    }

    /// <summary>
    /// Builds the level screen as 22 rows in the order of the SL constants. Rows 0, 2, 3, 10, 13,
    /// 16 and 20 hold one choice per level. The best time, minimum moves and high score rows are
    /// number fields selected by value. In bonus mode only the selected bonus group's levels are
    /// appended; otherwise every level of every group is.
    /// </summary>
    private void _BuildSelectLevelMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        int selectedGroup;
        int selectedLevel;
        int firstGroup;
        int lastGroup;
        string title = null;
        int[] colsAndRows = new int[2];
        // Rows that get one choice per level; row 0, the map, is selected separately below.
        int[] choiceItems = new int[]
        {
            0,
            2,
            3,
            10,
            13,
            16,
            20
        };
        // Bonus mode (last main item 2) reads the bonus selection and limits the loop to that one
        // group; otherwise groups 1 to the non-bonus count are all included.
        if (AGR.get().m_eLastMainMenuItem == 2)
        {
            selectedGroup = AGR.get().m_pGameData.GetSelectedGroup(true);
            selectedLevel = AGR.get().m_pGameData.GetSelectedLevel(true);
            firstGroup = selectedGroup;
            lastGroup = selectedGroup;
        }
        else
        {
            selectedGroup = AGR.get().m_pGameData.GetSelectedGroup(false);
            selectedLevel = AGR.get().m_pGameData.GetSelectedLevel(false);
            firstGroup = 1;
            lastGroup = AGR.get().m_pLevelsFileReader.GetNumGroups(false);
        }
        // A bonus group shows its own name as title; other groups show Txt(0x22).
        if (AGR.get().m_pLevelsFileReader.IsBonusGroup(selectedGroup))
        {
            title = AGR.get().m_pLevelsFileReader.GetGroupName(selectedGroup);
        }
        else
        {
            title = AGR.get().m_pTxtMgr.Txt(0x22);
        }
        this.m_pActiveMenu = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, title, 3, 0, 3, 2, 3, 33557504, true, null, -1, AGR.get().m_pTxtMgr.Txt(143));
        AGR.get().m_pListHelper.AppendMultiItemBgObject(this.m_pActiveMenu, 2, 18, 3);
        this.m_pActiveMenu.SetMargins(32, 32, 16, 0, 32, 32, 0);
        // Reserves room for the 22 rows and one entry per level across all non-bonus groups.
        this.m_pActiveMenu.SetVectorReserveSizes(22, 0, AGR.get().m_pLevelsFileReader.GetTotalNumLevels(false));
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0, 3, null);
        this.m_pActiveMenu.AppendBasicSeparatorField(0xFF00FFu, 16);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0x8001, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0x8001, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_bIsDemo ? AGR.get().m_pTxtMgr.Txt(0x45) : " ", null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_pTxtMgr.Txt(59), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_pTxtMgr.Txt(142), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_pTxtMgr.Txt(135), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_pTxtMgr.Txt(60), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(36), null, -1, -1);
        // Best-time number field with range 0 to 35999, starting at 0; the level tag set next is
        // refreshed with SetFieldLevel on every scroll.
        this.m_pActiveMenu.AppendChoiceNumberField(33571328, 0, 35999, 0);
        this.m_pActiveMenu.SetFieldLevel(selectedGroup, selectedLevel);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0x8001, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_bIsDemo ? AGR.get().m_pTxtMgr.Txt(0x46) : " ", null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_pTxtMgr.Txt(136), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x2b), null, -1, -1);
        this.m_pActiveMenu.AppendChoiceListField(512);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x25), null, -1, -1);
        // Minimum-moves field with range 0 to 999 and high-score field below with range 0 to
        // 999999; both start at their maximum.
        this.m_pActiveMenu.AppendChoiceNumberField(33817088, 0, 999, 999);
        this.m_pActiveMenu.SetFieldLevel(selectedGroup, selectedLevel);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0x8001, 3, 256, AGR.get().m_pTxtMgr.Txt(0x9d), Dfn.PAPER_SELECTED_TEXT_COLORS, -1, -1);
        this.m_pActiveMenu.SetItemAndBgPulse(15, true);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x2e), null, -1, -1);
        this.m_pActiveMenu.AppendChoiceListField(512);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA001, 3, 256, AGR.get().m_pTxtMgr.Txt(137), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 0, AGR.get().m_pTxtMgr.Txt(0x26), null, -1, -1);
        this.m_pActiveMenu.AppendChoiceNumberField(33554944, 0, 999999, 999999);
        this.m_pActiveMenu.SetFieldLevel(selectedGroup, selectedLevel);
        this._AppendTotalScoreItem(33025, 0, 512);
        AGR.get().m_pListHelper.AppendItem(this.m_pActiveMenu, 0xA101, 3, null);
        this.m_pActiveMenu.AppendChoiceListField(256);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0xA101, 3, 256, AGR.get().m_pTxtMgr.Txt(158), Dfn.LIGHT_BROWN_SPLASH_SELECTED_TEXT_COLORS, AGR.get().m_graphics.m_pixelScreenWidth, AGR.get().m_pFonts.Get("SMALL").getFontHeight());
        this.m_pActiveMenu.SetItemAndBgPulse(21, true);
        // Same column and row query as _LoadResources, so the first map choice gets the size the
        // bitmap was initialised with.
        AGR.get().m_pLevelsFileReader.GetNumColsAndRows(-1, -1, colsAndRows);
        for (int i = firstGroup; i <= lastGroup; i++)
        {
            for (int j = 1; j <= AGR.get().m_pLevelsFileReader.GetNumLevelsInGroup(i); j++)
            {
                // The very first level creates the real fields bound to the buffers and bitmap,
                // which hold the widest content at this point. Every other level appends copies,
                // so choice n belongs to the nth level in loop order.
                if (i == firstGroup && j == 1)
                {
                    this.m_sSelectedLevelBitmap.SetSize(colsAndRows[0], colsAndRows[1]);
                    this._SetSelectedLevelMaxStrings();
                    this.m_pActiveMenu.AppendDataFieldChoice(0, 0x520, this.m_sSelectedLevelBitmap);
                    this.m_pActiveMenu.AppendTextFieldChoice(2, 256, this.m_pNameString, 0, -1, null, Dfn.LEVEL_NAME_TEXT_COLORS, -1, -1);
                    this.m_pActiveMenu.AppendTextFieldChoice(3, 256, this.m_pLockedMsgBuf, 0, -1, null, null, -1, -1);
                    this.m_pActiveMenu.AppendTextFieldChoice(10, 256, this.m_pLockedMsgBuf2, 0, -1, null, null, -1, -1);
                    this.m_pActiveMenu.AppendTextFieldChoice(13, 512, this.m_pValueStrings[3], 0, -1, null, null, -1, -1);
                    this.m_pActiveMenu.AppendTextFieldChoice(16, 512, this.m_pValueStrings[4], 0, -1, null, null, -1, -1);
                    this.m_pActiveMenu.AppendTextFieldChoice(20, 0x500, this.m_clueString, 0, -1, null, null, AGR.get().m_graphics.m_pixelScreenWidth, AGR.get().m_pFonts.Get("SMALL").getFontHeight());
                }
                else
                {
                    for (int k = 0; k < choiceItems.Length; k++)
                    {
                        this.m_pActiveMenu.AppendSameFieldChoice(choiceItems[k]);
                    }
                }
            }
        }
        // The real level data replaces the widest content only after all choices exist.
        bool isLocked = this._SetSelectedLevelInfo(selectedGroup, selectedLevel);
        int item;
        // In a bonus group the loop held only that group, so level 3 is choice 2. Otherwise the
        // levels file's storage index gives the position across all groups.
        if (AGR.get().m_pLevelsFileReader.IsBonusGroup(selectedGroup))
        {
            item = selectedLevel - 1;
        }
        else
        {
            item = AGR.get().m_pLevelsFileReader.GetStorageIndexFromGroupLevel(selectedGroup, selectedLevel);
        }
        this.m_pActiveMenu.SelectFieldChoice(0, item);
        if (isLocked)
        {
            this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 65536);
            this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 2097152);
        }
        else
        {
            this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 2097152);
            this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 65536);
        }
        for (int j = 1; j < choiceItems.Length; j++)
        {
            this.m_pActiveMenu.SelectFieldChoice(choiceItems[j], item);
        }
        // Number fields are selected by the stored value itself, not by a level index, e.g. a best
        // time of 120 selects 120.
        this.m_pActiveMenu.SelectFieldChoice(9, AGR.get().m_pGameData.GetBestTime(selectedGroup, selectedLevel));
        this.m_pActiveMenu.SelectFieldChoice(14, AGR.get().m_pGameData.GetMinMoves(selectedGroup, selectedLevel));
        this.m_pActiveMenu.SelectFieldChoice(18, AGR.get().m_pGameData.GetHiScore(selectedGroup, selectedLevel));
        this._SetVisibleSelectLevelMenuItems(selectedGroup, selectedLevel);
        this.m_pActiveMenu.SetBRects();
        if (itemIndex >= 0)
        {
            this.m_pActiveMenu.SelectItem(itemIndex, animateSelectedItemBgObject);
        }
        AGR.get().m_pListHelper.SetItemMotion(this.m_pActiveMenu, 1, true, false, 0, -1, 38, 500, 0, 50, -1, null);
        AGR.get().m_pListHelper.SetItemMotion(this.m_pActiveMenu, 1, false, false, 0, -1, 38, 500, 0, 50, -1, null);
        AGR.get().m_pListHelper.SetSelectorsOrFCArrowsMotion(this.m_pActiveMenu, false, 4, false, 18, 500, 0, 0);
        AGR.get().m_pListHelper.SetTitleMotion(this.m_pActiveMenu, 0, true, false, 38, 500, 0);
        AGR.get().m_pListHelper.SetTitleMotion(this.m_pActiveMenu, 0, false, animateItems, 38, 500, 0);
        this.m_pActiveMenu.SetItemAndBgPulse(0, true);
    }

    /// <summary>
    /// Builds the four store rows in the order of the STORE constants, so the select handler can
    /// switch on position. Items already bought get property 1 and a different text.
    /// </summary>
    private void _BuildStoreMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        this.m_pActiveMenu = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, this.MENU_SELECTOR_TYPE, AGR.get().m_pTxtMgr.Txt(0x97), 3, 0, 3, 3, 0, 0, true, AGR.get().m_pFonts.Get("SMALLER_2"), -1, null);
        this.m_pActiveMenu.SetMargins(32, 32, 16, 0);
        // While ads are enabled the remove-ads row shows Txt(0x98) with the price for the
        // "remove_ads_item_id" product filled in; otherwise it shows the Txt(0x9b) text.
        if (AGR.get().m_pGameData.AreAdsEnabled())
        {
            AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0, 3, 256, Util.PutPriceInString(AGR.get().m_pTxtMgr.Txt(0x98), "remove_ads_item_id"), null, -1, -1);
        }
        else
        {
            AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 1, 3, 256, AGR.get().m_pTxtMgr.Txt(0x9b), null, -1, -1);
        }
        // A non-zero unlock count for the last non-bonus group is taken to mean that unlocking
        // everything can still be bought.
        int numLevelsToUnlock = AGR.get().m_pGameData.GetNumLevelsToUnlock(AGR.get().m_pLevelsFileReader.GetNumGroups(false));
        if (numLevelsToUnlock > 0)
        {
            AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0, 3, 256, Util.PutPriceInString(AGR.get().m_pTxtMgr.Txt(0x99), "unlock_all_levels_item_id"), null, -1, -1);
        }
        else
        {
            AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 1, 3, 256, AGR.get().m_pTxtMgr.Txt(0x9c), null, -1, -1);
        }
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0, 3, 256, AGR.get().m_pTxtMgr.Txt(0x9a), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0, 3, 256, AGR.get().m_pTxtMgr.Txt(0x66), null, -1, -1);
        this._EndActiveMenu_TwoWayMotion(itemIndex, animateItems, animateSelectedItemBgObject, true, true);
    }

    /// <summary>
    /// Options rows: 0 volume and 1 tips (each added by AGR with left and right fields at 0 and
    /// 512), 2 language, 3 exit. Row spacing is set explicitly, with 24 as the third separation.
    /// </summary>
    private void _BuildOptionsMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        int nseparation = 24;
        this.m_pActiveMenu = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, this.MENU_SELECTOR_TYPE, AGR.get().m_pTxtMgr.Txt(17), 3, 0, 3, 3, 0, 512, true, null, -1, null);
        this.m_pActiveMenu.SetMargins(32, 32, 16, 0);
        this.m_pActiveMenu.SetSeparations(16, 36, nseparation);
        AGR.get().AppendVolumeMenuItem(this.m_pActiveMenu, 256, 0, 512, 512);
        AGR.get().AppendTipsMenuItem(this.m_pActiveMenu, 256, 0, 512, 512);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0, 3, 256, AGR.get().m_pTxtMgr.Txt(0x54), null, -1, -1);
        AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0, 3, 256, AGR.get().m_pTxtMgr.Txt(0x66), null, -1, -1);
        this._EndActiveMenu_TwoWayMotion(itemIndex, animateItems, animateSelectedItemBgObject, true, true);
    }

    /// <summary>
    /// Finishes a list built by the simple builders: optional bounds, an initial selection, two-way
    /// item motion, optional selector motion, title motion and pulsing. The selected item is passed
    /// to the first SetItemMotion, which fills selectedItemDelay. When selector motion is used, it
    /// starts 400 plus that delay later.
    /// </summary>
    private void _EndActiveMenu_TwoWayMotion(int itemIndex, bool animateItems, bool animateSelectedItemBgObject, bool setTitleMotion = true, bool setBRects = true)
    {
        if (setBRects)
        {
            this.m_pActiveMenu.SetBRects();
        }
        if (itemIndex >= 0)
        {
            this.m_pActiveMenu.SelectItem(itemIndex, animateSelectedItemBgObject);
        }
        int[] selectedItemDelay = new int[1];
        AGR.get().m_pListHelper.SetItemMotion(this.m_pActiveMenu, 3, true, false, 0, -1, 38, 500, 0, 50, itemIndex, selectedItemDelay);
        AGR.get().m_pListHelper.SetItemMotion(this.m_pActiveMenu, 2, false, false, 0, -1, 38, 500, 0, 50, -1, null);
        // With MENU_SELECTOR_TYPE left at 2 this is skipped, and selectedItemDelay is then not
        // read.
        if (this.MENU_SELECTOR_TYPE != 2)
        {
            AGR.get().m_pListHelper.SetSelectorsOrFCArrowsMotion(this.m_pActiveMenu, true, 4, false, 18, 500, 400 + selectedItemDelay[0], 0);
        }
        // Without title motion, a list built with animateItems resets its own animation and motion
        // instead.
        if (setTitleMotion)
        {
            AGR.get().m_pListHelper.SetTitleMotion(this.m_pActiveMenu, 0, true, false, 38, 500, 0);
            AGR.get().m_pListHelper.SetTitleMotion(this.m_pActiveMenu, 0, false, animateItems, 38, 500, 0);
        }
        else if (animateItems)
        {
            this.m_pActiveMenu.ResetObjectAnimationAndMotion();
        }
        AGR.get().m_pListHelper.SetItemPulse(this.m_pActiveMenu, true);
    }

    /// <summary>
    /// Shared builder for the plain text lists: a title from text ID title, then one row per ID
    /// from menu[0] to menu[nitems − 1], each with the given item properties. nitems must not
    /// exceed menu.Length.
    /// </summary>
    private void _BuildMenuHelper(int title, int[] menu, int nitems, int itemproperties, int itemIndex, bool animateItems, bool animateSelectedItemBgObject, AADrawText smallFontDrawText = null)
    {
        this.m_pActiveMenu = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, this.MENU_SELECTOR_TYPE, AGR.get().m_pTxtMgr.Txt(title), 3, 0, 3, 3, 0, 0, true, smallFontDrawText, -1, null);
        this.m_pActiveMenu.SetMargins(32, 32, 16, 0);
        for (int i = 0; i < nitems; i++)
        {
            AGR.get().m_pListHelper.AppendItemWithBasicTextField(this.m_pActiveMenu, 0, 3, itemproperties, AGR.get().m_pTxtMgr.Txt(menu[i]), null, -1, -1);
        }
        this._EndActiveMenu_TwoWayMotion(itemIndex, animateItems, animateSelectedItemBgObject, true, true);
    }

    /// <summary>
    /// Stats rows follow the STATS constants: 0 leaderboards, 1 achievements, 2–5 record views, 6
    /// exit (102).
    /// </summary>
    private void _BuildStatsMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        int[] menu = new int[]
        {
            123,
            124,
            29,
            30,
            31,
            32,
            102
        };
        this._BuildMenuHelper(28, menu, menu.Length, 256, itemIndex, animateItems, animateSelectedItemBgObject, null);
    }

    /// <summary>
    /// Help rows follow the HELP constants: 0–4 info pages, 5 report an issue (148), 6 exit (102).
    /// </summary>
    private void _BuildHelpMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        int[] menu = new int[]
        {
            94,
            95,
            96,
            97,
            98,
            148,
            102
        };
        this._BuildMenuHelper(5, menu, menu.Length, 256, itemIndex, animateItems, animateSelectedItemBgObject, null);
    }

    /// <summary>
    /// Five language rows in the order _GetLanguageMenuItem maps, then exit (102) at row 5; used
    /// for both menus 9 and 10.
    /// </summary>
    private void _BuildSelectLanguageMenu(int itemIndex, bool animateItems, bool animateSelectedItemBgObject)
    {
        int[] menu = new int[]
        {
            85,
            86,
            145,
            146,
            147,
            102
        };
        this._BuildMenuHelper(84, menu, menu.Length, 256, itemIndex, animateItems, animateSelectedItemBgObject, null);
    }

    /// <summary>
    /// Draws image 121 centred unless the previous mode is 1 or 9 or the screen is being resized.
    /// It then loads images and reads a saved game's score data.
    /// </summary>
    private void _InternalsAllocInit()
    {
        if (AGR.get().m_ePreviousModeID != 1 && AGR.get().m_ePreviousModeID != 9 && !AGR.get().m_bResizingScreen)
        {
            AAImage.DrawCenteredImage(121, AGR.get().m_sWindowRect, true);
        }
        this._LoadResources();
        // The saved-game memory file is kept loaded only for the validity check and score load,
        // and released right after.
        SaveFileMgr.GetInstance().SetKeepSavedGameMemFileLoaded(true);
        // If the score data fails to load, the saved game is erased. The score manager is reset in
        // both cases, so a loaded score is not kept here. This is skipped entirely when the
        // previous mode is 9.
        if (AGR.get().m_ePreviousModeID != 9 && SaveFileMgr.GetInstance().ValidSavedGameFileExists(true))
        {
            if (!AGR.get().m_pScoreManager.Load())
            {
                SaveFileMgr.GetInstance().EraseSavedGame();
            }
            AGR.get().m_pScoreManager.Reset();
        }
        SaveFileMgr.GetInstance().SetKeepSavedGameMemFileLoaded(false);
        // Both menu indexes start at the main menu, so the first _ActivateMenu records 0 as the
        // previous menu.
        this.m_nActiveMenu = 0;
        this.m_lastActiveMenu = 0;
    }

    /// <summary>
    /// Background layers are deleted only when resizing, shutting down, or moving to mode 5 or 0.
    /// In every case list helper images are deleted, the list objects released and local image
    /// references dropped.
    /// </summary>
    private void _InternalsDeallocUninit(int nextMode)
    {
        if (AGR.get().m_bResizingScreen || AGR.get().m_bIsAppletShuttingDown || nextMode == 5 || nextMode == 0)
        {
            AGR.get().DeleteBgMgrLayers();
        }
        if (AGR.get().m_pListHelper != null)
        {
            AGR.get().m_pListHelper.DeleteImages();
        }
        if (this.m_pActiveMenu != null)
        {
            this.m_pActiveMenu.ReleaseObjects();
        }
        this.m_pActiveMenu = null;
        this._UnloadResources();
    }

    /// <summary>
    /// Picks the first screen from how the mode was entered. A resize restores the menu, selection
    /// and previous menu that _StopPlay stored. Returning from modes 3, 4 or 7, or from mode 5
    /// unless the game was continued, reopens the level screen or the local ad popup. Modes 6 and 8
    /// reopen stats or help on the stored item, and mode 9 opens the initial language menu or the
    /// main menu.
    /// </summary>
    private void _StartPlay(int menuIndex)
    {
        if (AGR.get().m_bResizingScreen)
        {
            // A popup has nothing of its own behind it, so the screen it sits over is built first
            // without animation.
            if (this._IsAPopUpMenu(AGR.get().m_saveValues[0]))
            {
                this._ActivateMenuUnderPopUpMenu(AGR.get().m_saveValues[0]);
            }
            this._ActivateMenu(AGR.get().m_saveValues[0], AGR.get().m_saveValues[1], false, false, false);
            this.m_lastActiveMenu = AGR.get().m_saveValues[2];
        }
        else if ((AGR.get().m_ePreviousModeID == 3 || AGR.get().m_ePreviousModeID == 4 || AGR.get().m_ePreviousModeID == 7) || (AGR.get().m_ePreviousModeID == 5 && AGR.get().m_eLastMainMenuItem != 1))
        {
            // Only returns from modes 3 and 4 show an ad here; returns from 7 and 5 do not.
            if (AGR.get().m_ePreviousModeID == 3 || AGR.get().m_ePreviousModeID == 4)
            {
                AGR.get().ShowAd(false);
            }
            // The local ad flag is cleared as it is used, so the popup shows once and its
            // dismissal leads to the level screen.
            if (AGR.get().IsShowLocalAdSet())
            {
                AGR.get().ClearShowLocalAd();
                this._ActivateMenu(11, 0, false, true, true);
            }
            else
            {
                this._ActivateMenu(2, 0, true, true, true);
            }
        }
        else if (AGR.get().m_ePreviousModeID == 6)
        {
            // The stats and help handlers store their own row in m_eLastMainMenuItem before
            // switching modes, so coming back from 6 or 8 reselects that row.
            this._ActivateMenu(5, AGR.get().m_eLastMainMenuItem, true, true, true);
        }
        else if (AGR.get().m_ePreviousModeID == 8)
        {
            this._ActivateMenu(6, AGR.get().m_eLastMainMenuItem, true, true, true);
        }
        else if (AGR.get().m_ePreviousModeID == 9)
        {
            if (menuIndex == 9)
            {
                this._ActivateMenu(9, this._GetLanguageMenuItem(), true, false, true);
            }
            else
            {
                this._ActivateMenu(0, AGR.get().m_eLastMainMenuItem, true, false, true);
            }
        }
        else
        {
            this._ActivateMenu(0, AGR.get().m_eLastMainMenuItem, true, true, true);
        }
        // Run once right away so a freshly started list gets a first update without waiting for
        // the next callback.
        this._ClickCallback();
    }

    /// <summary>
    /// Saves options and stats if either flag is set, then clears both. Moving to mode 5 also stops
    /// all sounds and clears the remove-ads message flag. Pending timers are cancelled.
    /// </summary>
    private void _StopPlay(int nextMode)
    {
        if (this.m_saveOnMenuChange || this.m_saveOnModeChange)
        {
            SaveFileMgr.GetInstance().SaveOptionsAndStats();
            this.m_saveOnMenuChange = false;
            this.m_saveOnModeChange = false;
        }
        if (nextMode == 5)
        {
            AGR.get().m_pSoundManager.StopAll();
            AGR.get().ClearShowRemoveAdsMessage();
        }
        this.m_mgr.cancelTimers();
        // During a resize the current menu, selected row and previous menu go into
        // m_saveValues[0..2]. This runs before _InternalsDeallocUninit releases the list, which is
        // why EndMode calls _StopPlay first.
        if (AGR.get().m_bResizingScreen)
        {
            AGR.get().m_saveValues[0] = this.m_nActiveMenu;
            AGR.get().m_saveValues[1] = this.m_pActiveMenu.GetSelectedItem();
            AGR.get().m_saveValues[2] = this.m_lastActiveMenu;
        }
    }

    /// <summary>
    /// Cancels timers and pauses the list animation. Any list may be absent, hence the null check;
    /// _ResumePlay restores from here.
    /// </summary>
    private void _SuspendPlay()
    {
        this.m_mgr.cancelTimers();
        if (this.m_pActiveMenu != null)
        {
            this.m_pActiveMenu.PauseAnimation();
        }
    }

    /// <summary>
    /// If a transition was running it is skipped to its end. A popup is rebuilt over its base
    /// screen with its selection kept; any other menu restarts its song where allowed, redraws and
    /// resumes its animation. Keys are reset so input held across the pause does not repeat.
    /// </summary>
    private void _ResumePlay()
    {
        if (this.m_modeState == 2)
        {
            this.m_transition.SkipTransition(this);
        }
        else
        {
            if (this._IsAPopUpMenu(this.m_nActiveMenu))
            {
                int nActiveMenu = this.m_nActiveMenu;
                int selectedItem = this.m_pActiveMenu.GetSelectedItem();
                this._ActivateMenuUnderPopUpMenu(this.m_nActiveMenu);
                this._ActivateMenu(nActiveMenu, selectedItem, false, false, true);
            }
            else
            {
                if (this._CanPlayThemeSong())
                {
                    this._PlayThemeSong();
                }
                this.Draw(null);
                this.m_pActiveMenu.UnpauseAnimation();
            }
            this._keymanager.ResetKeys();
        }
        this._ClickCallback();
    }

    /// <summary>
    /// Base first, then resources and saved score, then the first screen; _StartPlay needs the
    /// images loaded by _InternalsAllocInit.
    /// </summary>
    public override void StartMode(int value)
    {
        base.StartMode(value);
        this._InternalsAllocInit();
        this._StartPlay(value);
    }

    /// <summary>
    /// Reverse order: the menu state is saved while the list still exists, then everything is
    /// released, then the base ends.
    /// </summary>
    public override void EndMode(int value)
    {
        this._StopPlay(value);
        this._InternalsDeallocUninit(value);
        base.EndMode(value);
    }

    /// <summary>
    /// Only menu 8, the file-system-full popup, counts as a main-menu popup.
    /// </summary>
    private bool _IsAMainPopUpMenu(int menuIndex)
    {
        bool result = false;
        int num = menuIndex;
        if (num == 8)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Only menu 7, the reset-game popup, counts as an options popup. Menu 11 is built as a popup
    /// dialog yet is in neither set, so it gets a drawn background and the normal motion rules.
    /// </summary>
    private bool _IsAnOptionsPopUpMenu(int menuIndex)
    {
        bool result = false;
        int num = menuIndex;
        if (num == 7)
        {
            result = true;
        }
        return result;
    }

    private bool _IsAPopUpMenu(int menuIndex)
    {
        return this._IsAMainPopUpMenu(menuIndex) || this._IsAnOptionsPopUpMenu(menuIndex);
    }

    /// <summary>
    /// Rebuilds, without animation, the screen a popup covers: options on row 5 under the reset
    /// popup, or main on row 0 under the file-system-full popup. The caller must then build the
    /// popup itself.
    /// </summary>
    private void _ActivateMenuUnderPopUpMenu(int menuIndex)
    {
        if (this._IsAnOptionsPopUpMenu(menuIndex))
        {
            this._ActivateMenu(4, 5, false, false, false);
            return;
        }
        if (this._IsAMainPopUpMenu(menuIndex))
        {
            this._ActivateMenu(0, 0, false, false, false);
        }
    }

    /// <summary>
    /// Popups skip the background so the screen built beneath them stays visible; other menus clear
    /// to the background first.
    /// </summary>
    public override void Draw(AARect clipRect)
    {
        if (!this._IsAPopUpMenu(this.m_nActiveMenu))
        {
            this._DrawBg(clipRect);
        }
        if (this.m_pActiveMenu != null)
        {
            this.m_pActiveMenu.Draw(true, clipRect);
        }
    }

    private void _DrawBg(AARect clipRect)
    {
        AGR.get().m_pBgManager.Draw(clipRect, 0, 0, true);
    }

    /// <summary>
    /// Only the initial language menu (9) plays no theme song.
    /// </summary>
    private bool _CanPlayThemeSong()
    {
        return this.m_nActiveMenu != 9;
    }

    private void _PlayThemeSong()
    {
        AGR.get().m_pSoundManager.PlaySound(this.m_activeSong, 1, false, null, null);
    }

    /// <summary>
    /// Starts the song, where allowed, and the list animation; called either directly by
    /// _ActivateMenu or after a transition.
    /// </summary>
    private void _StartAction()
    {
        if (this._CanPlayThemeSong())
        {
            this._PlayThemeSong();
        }
        this.m_pActiveMenu.StartAnimation();
    }

    /// <summary>
    /// Every screen change comes through here. It sets the overlay button, erases the selector when
    /// opening a popup over a normal menu, saves flagged options, releases the old list and builds
    /// the new one. Then it picks the song and draws. With a transition it waits in state 2;
    /// otherwise it enters state 3 and starts at once.
    /// </summary>
    private void _ActivateMenu(int menuIndex, int itemIndex = -1, bool animateItems = true, bool drawTransition = false, bool animateSelectedItemBgObject = true)
    {
        // The overlay button shows on every menu except main (0), initial language (9) and local
        // ad (11), and is hidden while the network ad flag is set.
        AGR.get().SetOverlayButtonInfo(menuIndex != 0 && menuIndex != 9 && menuIndex != 11 && !AGR.get().IsShowNetworkAdSet(), 0, 6, false, 0, 5);
        // Only when going from a normal menu into a popup; the old list is still alive here,
        // before ReleaseObjects below.
        if (!this._IsAPopUpMenu(this.m_nActiveMenu) && this._IsAPopUpMenu(menuIndex))
        {
            this.m_pActiveMenu.EraseSelector();
        }
        if (this.m_saveOnMenuChange)
        {
            SaveFileMgr.GetInstance().SaveOptionsAndStats();
            this.m_saveOnMenuChange = false;
        }
        if (this.m_pActiveMenu != null)
        {
            this.m_pActiveMenu.ReleaseObjects();
        }
        // The previous index is recorded before the build, so a store screen opened from the group
        // or level screen can return there.
        this.m_lastActiveMenu = this.m_nActiveMenu;
        this.m_nActiveMenu = menuIndex;
        this._BuildMenu(this.m_nActiveMenu, itemIndex, animateItems, animateSelectedItemBgObject);
        this._keymanager.ResetKeys();
        // The group, level and local ad screens use song 35; all others use 34.
        this.m_activeSong = ((this.m_nActiveMenu == 1 || this.m_nActiveMenu == 2 || this.m_nActiveMenu == 11) ? 35 : 34);
        this.Draw(null);
        // Transitions can be disabled globally. State 2 then hands control to m_transition, which
        // ends in TransitionFinished.
        if (drawTransition && !AGR.get().m_disableTransitions)
        {
            this.m_modeState = 2;
            return;
        }
        this.m_modeState = 3;
        this._StartAction();
    }

    /// <summary>
    /// A pending network ad is shown in place of starting the menu. _ClickCallback later starts the
    /// animation once no network ad is showing.
    /// </summary>
    public override void TransitionFinished()
    {
        if (AGR.get().IsShowNetworkAdSet())
        {
            AGR.get().ShowNetworkAd();
            return;
        }
        this._StartAction();
    }

    /// <summary>
    /// Per-update handler. In state 2 it forwards to the transition. In state 3 it starts an
    /// unstarted animation, turns repeated key actions into direction moves and animates one step.
    /// Once a reversed motion ends, it runs the stored select or back action.
    /// </summary>
    public override void _ClickCallback()
    {
        if (AGR.get().m_bIsAppletShuttingDown)
        {
            return;
        }
        if (this.m_modeState == 2)
        {
            this.m_transition.HandleClickCallback(this);
        }
        if (this.m_modeState == 3)
        {
            // Covers the case where a network ad delayed _StartAction in TransitionFinished: the
            // menu starts on the first update after the ad is gone.
            if (!this.m_pActiveMenu.AnimationStarted() && !AGR.get().IsNetworkAdShowing())
            {
                AGR.get().SetOverlayButtonInfo(true, 0, 6, false, 0, 5);
                this._StartAction();
            }
            // Read before animating. A deferred action runs only if the list was enabled both
            // before and after this step, not on the step that enables it.
            bool wasEnabled = this.m_pActiveMenu.Enabled();
            // Actions 4/54 move right, 3/52 left, 2/56 down and 1/50 up; each pair gives the same
            // move.
            switch (this._keymanager.GetKeyAction())
            {
                case 4:
                case 54:
                    this._HandleDirectionButton(1, 0, true);
                    break;
                case 3:
                case 52:
                    this._HandleDirectionButton(-1, 0, true);
                    break;
                case 2:
                case 56:
                    this._HandleDirectionButton(0, 1, true);
                    break;
                case 1:
                case 50:
                    this._HandleDirectionButton(0, -1, true);
                    break;
            }
            this.m_pActiveMenu.Animate();
            if (this.m_pActiveMenu.Enabled())
            {
                this._CheckActivateFileSystemFullMenu();
            }
            // An m_objectsMovingIn value of false after a select or back means the reversed motion
            // has finished. m_selectKeyPressed then picks between the stored select (with
            // m_itemSelected) and back.
            if (!this.m_pActiveMenu.m_objectsMovingIn && !this._IsAPopUpMenu(this.m_nActiveMenu) && wasEnabled && this.m_pActiveMenu.Enabled())
            {
                if (this.m_selectKeyPressed)
                {
                    this._HandleSelectEvent(this.m_itemSelected);
                    return;
                }
                this._HandleBackEvent();
            }
        }
    }

    /// <summary>
    /// A select either starts the exit motion and defers the action, or runs the screen's handler
    /// at once. Actions that stay on the screen or open outside views run at once: options choices
    /// 0 and 1, a locked level other than its store links 21 and 15, leaderboard and achievement
    /// views, report issue, and store purchases.
    /// </summary>
    private void _HandleSelectEvent(int itemIndex)
    {
        if (!this.m_pActiveMenu.Enabled())
        {
            this._JumpToEndOfMotion();
        }
        // In bonus mode (last main item 2) the bonus group and level are read; they feed only the
        // level-screen checks and handler.
        int selectedGroup = AGR.get().m_pGameData.GetSelectedGroup(AGR.get().m_eLastMainMenuItem == 2);
        int selectedLevel = AGR.get().m_pGameData.GetSelectedLevel(AGR.get().m_eLastMainMenuItem == 2);
        bool isOptionsChoice = this.m_nActiveMenu == 4 && (itemIndex == 0 || itemIndex == 1);
        // Rows 21 and 15 on a locked level open the store, so they still get the exit motion. Any
        // other row on a locked level goes straight to the handler, which does nothing, and the
        // screen stays.
        bool isLockedLevel = this.m_nActiveMenu == 2 && !this.LevelIsUnlocked(selectedGroup, selectedLevel) && itemIndex != 21 && itemIndex != 15;
        bool isSocialStats = this.m_nActiveMenu == 5 && (itemIndex == 0 || itemIndex == 1);
        bool isReportIssue = this.m_nActiveMenu == 6 && itemIndex == 5;
        bool isPurchase = this.m_nActiveMenu == 3 && itemIndex != 3;
        if (this.m_pActiveMenu.m_objectsMovingIn && !this._IsAPopUpMenu(this.m_nActiveMenu) && !isOptionsChoice && !isLockedLevel && !isSocialStats && !isReportIssue && !isPurchase)
        {
            // Stored for _ClickCallback, which calls _HandleSelectEvent again with this item once
            // the motion ends; the reversal goes to the else branch on that second call.
            this.m_selectKeyPressed = true;
            this.m_itemSelected = itemIndex;
            AGR.get().m_pListHelper.ReverseAllMotion(this.m_pActiveMenu, this.m_nActiveMenu == 1 || this.m_nActiveMenu == 2, -1, 0, true);
            if (this.m_nActiveMenu == 0)
            {
                // The main menu's title is sent above the screen by ending its motion at minus its
                // own height.
                this.m_pActiveMenu.m_cLayout.m_cTitleObject.m_pSMI.m_nEndYLoc = -this.m_pActiveMenu.m_cLayout.m_cTitleObject.m_sBRect.dy;
                return;
            }
        }
        else
        {
            switch (this.m_nActiveMenu)
            {
                case 0:
                    this._HandleMainMenuSelectEvent();
                    return;
                case 1:
                    this._HandleSelectGroupMenuSelectEvent(itemIndex);
                    return;
                case 2:
                    this._HandleSelectLevelMenuSelectEvent(itemIndex, selectedGroup, selectedLevel);
                    return;
                case 3:
                    this._HandleStoreMenuSelectEvent();
                    return;
                case 4:
                    this._HandleOptionsMenuSelectEvent();
                    return;
                case 5:
                    this._HandleStatsMenuSelectEvent();
                    return;
                case 6:
                    this._HandleHelpMenuSelectEvent();
                    return;
                case 7:
                    this._HandleResetGameMenuSelectEvent();
                    return;
                case 8:
                    this._HandleFileSystemFullMenuSelectEvent();
                    return;
                case 9:
                case 10:
                    this._HandleSelectLanguageMenuSelectEvent();
                    return;
                case 11:
                    this._HandleLocalAdDialogMenuSelectEvent();
                    return;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Mirrors _HandleSelectEvent for back. On a normal menu still shown, it reverses the motion
    /// and defers; otherwise it goes to the parent screen. Back on the main or initial language
    /// menu shuts the applet down.
    /// </summary>
    private void _HandleBackEvent()
    {
        if (!this.m_pActiveMenu.Enabled())
        {
            this._JumpToEndOfMotion();
        }
        if (this.m_pActiveMenu.m_objectsMovingIn && !this._IsAPopUpMenu(this.m_nActiveMenu))
        {
            this.m_selectKeyPressed = false;
            AGR.get().m_pListHelper.ReverseAllMotion(this.m_pActiveMenu, this.m_nActiveMenu == 1 || this.m_nActiveMenu == 2, -1, 0, true);
            if (this.m_nActiveMenu == 0)
            {
                this.m_pActiveMenu.m_cLayout.m_cTitleObject.m_pSMI.m_nEndYLoc = -this.m_pActiveMenu.m_cLayout.m_cTitleObject.m_sBRect.dy;
                return;
            }
        }
        else
        {
            switch (this.m_nActiveMenu)
            {
                case 0:
                    AGR.get().ShutDownApplet();
                    return;
                case 1:
                    this._ActivateMenu(0, 0, true, false, true);
                    return;
                case 2:
                    // In bonus mode the level screen returns to main menu row 2; otherwise it
                    // returns to the group screen.
                    if (AGR.get().m_eLastMainMenuItem == 2)
                    {
                        this._ActivateMenu(0, 2, true, false, true);
                        return;
                    }
                    this._ActivateMenu(1, 0, true, false, true);
                    return;
                case 3:
                    // The store returns to the group or level screen it was opened from, or else
                    // to main menu row 3.
                    if (this.m_lastActiveMenu == 1 || this.m_lastActiveMenu == 2)
                    {
                        this._ActivateMenu(this.m_lastActiveMenu, 0, true, false, true);
                        return;
                    }
                    this._ActivateMenu(0, 3, true, false, true);
                    return;
                case 4:
                    this._ActivateMenu(0, 4, true, false, true);
                    return;
                case 9:
                    AGR.get().ShutDownApplet();
                    return;
                case 10:
                    this._ActivateMenu(4, 2, true, false, true);
                    return;
                case 5:
                    this._ActivateMenu(0, 5, true, false, true);
                    return;
                case 6:
                    this._ActivateMenu(0, 6, true, false, true);
                    return;
                // The popups return to their base screens without animating items: reset to
                // options row 5, file-system-full to main row 0.
                case 7:
                    this._ActivateMenu(4, 5, false, false, true);
                    return;
                case 8:
                    this._ActivateMenu(0, 0, false, false, true);
                    return;
                case 11:
                    this._ActivateMenu(2, 0, true, false, true);
                    return;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// The chosen row is stored globally before acting; later code reads 2 as bonus mode and uses
    /// the value to pick the row to reselect on return.
    /// </summary>
    private void _HandleMainMenuSelectEvent()
    {
        int selectedItem = this.m_pActiveMenu.GetSelectedItem();
        AGR.get().m_eLastMainMenuItem = selectedItem;
        switch (selectedItem)
        {
            case 0:
                this._ActivateMenu(1, 0, true, false, true);
                break;
            case 1:
                // Continue loads the saved game and leaves this mode at once, without building
                // another menu.
                this.ContinueLevel();
                break;
            case 2:
                this._ActivateMenu(2, 0, true, false, true);
                break;
            case 3:
                this._ActivateMenu(3, 0, true, false, true);
                break;
            case 4:
                this._ActivateMenu(4, 0, true, false, true);
                break;
            case 5:
                this._ActivateMenu(5, 0, true, false, true);
                break;
            case 6:
                this._ActivateMenu(6, 0, true, false, true);
                break;
            case 7:
                AGR.get().ShutDownApplet();
                break;
        }
    }

    /// <summary>
    /// Row 13 (the remove-ads message) opens the store on row 0 and row 10 (the unlock link) on row
    /// 1. Any other row opens the level screen for the selected group.
    /// </summary>
    private void _HandleSelectGroupMenuSelectEvent(int itemIndex)
    {
        if (itemIndex == 13)
        {
            this._ActivateMenu(3, 0, true, false, true);
            return;
        }
        if (itemIndex == 10)
        {
            this._ActivateMenu(3, 1, true, false, true);
            return;
        }
        this._ActivateMenu(2, 0, true, false, true);
    }

    /// <summary>
    /// Resets timers and managers and sets the score manager's group, level and coin total. It then
    /// marks a new game and switches to mode 5.
    /// </summary>
    private void StartLevel(int group, int level)
    {
        AGR.get().ResetGameTimersAndManagers(true, false, false, true);
        AGR.get().m_pScoreManager.SetGroupAndLevel(group, level);
        AGR.get().m_pScoreManager.SetNumTotalCoins(AGR.get().m_pLevelsFileReader.GetNumCoins(group, level));
        AGR.get().m_bLoadNewGame = true;
        this.m_mgr.switchMode(5, 0, true);
    }

    /// <summary>
    /// Restores score, timer and tip state from the saved game while its memory file is kept
    /// loaded. It makes the saved group and level the current selection, marks the game as not new
    /// and switches to mode 5.
    /// </summary>
    private void ContinueLevel()
    {
        SaveFileMgr.GetInstance().SetKeepSavedGameMemFileLoaded(true);
        AGR.get().ResetGameTimersAndManagers(true, false, false, true);
        AGR.get().m_pScoreManager.Load();
        AGR.get().m_pTimer.Load();
        AGR.get().m_pTipManager.LoadState();
        AGR.get().m_pGameData.SetSelectedGroupLevel(AGR.get().m_pScoreManager.Group(), AGR.get().m_pScoreManager.Level());
        AGR.get().m_bLoadNewGame = false;
        SaveFileMgr.GetInstance().SetKeepSavedGameMemFileLoaded(false);
        this.m_mgr.switchMode(5, 0, true);
    }

    /// <summary>
    /// Store links first, matching the exceptions in _HandleSelectEvent. Any other row starts the
    /// level only when LevelIsUnlocked holds; otherwise nothing happens.
    /// </summary>
    private void _HandleSelectLevelMenuSelectEvent(int itemIndex, int selectedGroup, int selectedLevel)
    {
        if (itemIndex == 21)
        {
            this._ActivateMenu(3, 0, true, false, true);
            return;
        }
        if (itemIndex == 15)
        {
            this._ActivateMenu(3, 1, true, false, true);
            return;
        }
        if (this.LevelIsUnlocked(selectedGroup, selectedLevel))
        {
            this.StartLevel(selectedGroup, selectedLevel);
        }
    }

    /// <summary>
    /// Rows follow the STORE constants. Purchases and restore are handed to AGR or the Soomla store
    /// and do not change the screen; only exit moves on.
    /// </summary>
    private void _HandleStoreMenuSelectEvent()
    {
        int selectedItem = this.m_pActiveMenu.GetSelectedItem();
        switch (selectedItem)
        {
            case 0:
                AGR.get().BuyRemoveAdsItem();
                break;
            case 1:
                AGR.get().BuyUnlockAllLevelsItem();
                break;
            case 2:
                // A restore failure is only logged, so the store screen stays usable.
                try
                {
                    Soomla.Store.SoomlaStore.RestoreTransactions();
                }
                catch (Exception ex)
                {
                    Debug.Log("SOOMLA/UNITY" + ex.Message);
                }
                break;
            case 3:
                if (this.m_lastActiveMenu == 1 || this.m_lastActiveMenu == 2)
                {
                    this._ActivateMenu(this.m_lastActiveMenu, 0, true, false, true);
                    return;
                }
                this._ActivateMenu(0, 3, true, false, true);
                break;
        }
    }

    /// <summary>
    /// Selecting volume or tips cycles them as a right press would. Language opens menu 10 on the
    /// current language, exit returns to main row 4, and row 5 opens the reset popup on its second
    /// choice.
    /// </summary>
    private void _HandleOptionsMenuSelectEvent()
    {
        switch (this.m_pActiveMenu.GetSelectedItem())
        {
            case 0:
            case 1:
                this._HandleDirectionButton(1, 0, true);
                return;
            case 2:
                this._ActivateMenu(10, this._GetLanguageMenuItem(), true, false, true);
                return;
            case 3:
                this._ActivateMenu(0, 4, true, false, true);
                return;
            case 5:
                this._ActivateMenu(7, 1, true, false, true);
                return;
            default:
                return;
        }
    }

    private void _SetLanguage(int lang)
    {
        AGR.get().Application_SetLanguage(lang);
    }

    /// <summary>
    /// Maps languages 0–4 to the same row numbers; any other value gives row 0.
    /// </summary>
    private int _GetLanguageMenuItem()
    {
        int result = 0;
        switch (AGR.get().m_language)
        {
            case 0:
                result = 0;
                break;
            case 1:
                result = 1;
                break;
            case 2:
                result = 2;
                break;
            case 3:
                result = 3;
                break;
            case 4:
                result = 4;
                break;
        }
        return result;
    }

    /// <summary>
    /// Rows 0–4 pick a language; the exit row leaves the current one. The initial menu (9) always
    /// applies the choice and switches to mode 0. The options copy (10) applies and saves only a
    /// changed language, then returns to options row 2.
    /// </summary>
    private void _HandleSelectLanguageMenuSelectEvent()
    {
        int language = AGR.get().m_language;
        switch (this.m_pActiveMenu.GetSelectedItem())
        {
            case 0:
                language = 0;
                break;
            case 1:
                language = 1;
                break;
            case 2:
                language = 2;
                break;
            case 3:
                language = 3;
                break;
            case 4:
                language = 4;
                break;
        }
        if (this.m_nActiveMenu == 9 || language != AGR.get().m_language)
        {
            this._SetLanguage(language);
            this.m_saveOnMenuChange = true;
        }
        if (this.m_nActiveMenu == 9)
        {
            this.m_mgr.switchMode(0, 0, true);
            return;
        }
        this._ActivateMenu(4, 2, true, false, true);
    }

    /// <summary>
    /// Stores the chosen row globally, as the main handler does, so returning from mode 6 reselects
    /// it. Rows 0 and 1 open the platform leaderboard and achievement views, and rows 2–5 switch to
    /// mode 6 with the row as argument.
    /// </summary>
    private void _HandleStatsMenuSelectEvent()
    {
        int selectedItem = this.m_pActiveMenu.GetSelectedItem();
        AGR.get().m_eLastMainMenuItem = selectedItem;
        switch (selectedItem)
        {
            case 0:
                Social.ShowLeaderboardUI();
                return;
            case 1:
                Social.ShowAchievementsUI();
                return;
            case 2:
            case 3:
            case 4:
            case 5:
                this.m_mgr.switchMode(6, selectedItem, true);
                return;
            case 6:
                this._ActivateMenu(0, 5, true, false, true);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Rows 0–4 switch to mode 8 with the row as argument. Row 5 opens a mail link whose subject
    /// and body come from text 149 and 150, with the version, device model, OS and two-letter
    /// language code filled into the body's bracket tags.
    /// </summary>
    private void _HandleHelpMenuSelectEvent()
    {
        int selectedItem;
        string subject = null;
        string body = null;
        string url = null;
        selectedItem = this.m_pActiveMenu.GetSelectedItem();
        AGR.get().m_eLastMainMenuItem = selectedItem;
        switch (selectedItem)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                this.m_mgr.switchMode(8, selectedItem, true);
                return;
            case 5:
                subject = AGR.get().m_pTxtMgr.Txt(149);
                subject = WWW.EscapeURL(subject).Replace("+", "%20").Replace("%5cn", "%0D%0A");
                body = AGR.get().m_pTxtMgr.Txt(150);
                body = body.Replace("[AGR Ver]", AGR.get().m_versionString);
                body = body.Replace("[Device]", SystemInfo.deviceModel);
                body = body.Replace("[OS Ver]", SystemInfo.operatingSystem);
                body = body.Replace("[Lang]", TextMgr.GetTwoCharCodeFromLanguage(AGR.get().m_language));
                body = WWW.EscapeURL(body).Replace("+", "%20").Replace("%5cn", "%0D%0A");
                url = "mailto:support@game-help.example?subject=" + subject + "&body=" + body;
                Application.OpenURL(url);
                break;
            case 6:
                this._ActivateMenu(0, 6, true, false, true);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Applies the volume choice from row 0 and gives audible feedback. Level 0 stops all sound,
    /// level 1 stops everything and plays sound 26, and higher levels play the theme where allowed.
    /// The change is saved on the next menu or mode change.
    /// </summary>
    private void _HandleVolumeChoiceScrollEvent()
    {
        int selectedFieldChoice = this.m_pActiveMenu.GetSelectedFieldChoice(0, 1);
        AGR.get().m_pSoundManager.SetVolume(selectedFieldChoice);
        if (selectedFieldChoice == 0)
        {
            AGR.get().m_pSoundManager.StopAll();
        }
        else if (selectedFieldChoice == 1)
        {
            AGR.get().m_pSoundManager.StopAll();
            AGR.get().m_pSoundManager.PlaySound(26, 1, true, null, null);
        }
        else if (this._CanPlayThemeSong())
        {
            this._PlayThemeSong();
        }
        this.m_saveOnMenuChange = true;
    }

    /// <summary>
    /// Any tips choice above 0 enables tips; saved later like volume.
    /// </summary>
    private void _HandleTipsChoiceScrollEvent()
    {
        AGR.get().m_pTipManager.EnableTips(this.m_pActiveMenu.GetSelectedFieldChoice(1, 1) > 0);
        this.m_saveOnMenuChange = true;
    }

    /// <summary>
    /// Yes erases a valid saved game, resets the game data and flags a save; both answers return to
    /// options row 5.
    /// </summary>
    private void _HandleResetGameMenuSelectEvent()
    {
        switch (this.m_pActiveMenu.GetSelectedItem())
        {
            case 0:
                if (SaveFileMgr.GetInstance().ValidSavedGameFileExists(false))
                {
                    SaveFileMgr.GetInstance().EraseSavedGame();
                }
                AGR.get().m_pGameData.ResetGame();
                this.m_saveOnMenuChange = true;
                this._ActivateMenu(4, 5, true, false, true);
                return;
            case 1:
                this._ActivateMenu(4, 5, true, false, true);
                return;
            default:
                return;
        }
    }

    private void _HandleFileSystemFullMenuSelectEvent()
    {
        this._ActivateMenu(0, 0, false, false, true);
    }

    /// <summary>
    /// Row 1 starts the remove-ads purchase; either answer then opens the level screen.
    /// </summary>
    private void _HandleLocalAdDialogMenuSelectEvent()
    {
        if (this.m_pActiveMenu.GetSelectedItem() == 1)
        {
            AGR.get().BuyRemoveAdsItem();
        }
        this._ActivateMenu(2, 0, true, false, true);
    }

    /// <summary>
    /// Only the main menu shows this popup. The flag is cleared first, so it appears once per set.
    /// </summary>
    private void _CheckActivateFileSystemFullMenu()
    {
        if (this.m_nActiveMenu == 0 && AGR.get().m_bShowFileSystemFullMsg)
        {
            AGR.get().m_bShowFileSystemFullMsg = false;
            this._ActivateMenu(8, 0, true, false, true);
        }
    }

    /// <summary>
    /// Finishes any transition and enables the list, then animates once so the list settles before
    /// input is handled.
    /// </summary>
    private void _JumpToEndOfMotion()
    {
        if (this.m_modeState == 2)
        {
            this.m_transition.SkipTransition(this);
        }
        this.m_pActiveMenu.Enable();
        this.m_pActiveMenu.Animate();
        this._CheckActivateFileSystemFullMenu();
    }

    /// <summary>
    /// Moves within the active screen. On normal menus vertical input moves the selected row and
    /// horizontal input scrolls that row's choice. On the group and level screens either axis
    /// changes the selected group or level, and every choice row is scrolled by the same amount so
    /// they stay aligned.
    /// </summary>
    private void _HandleDirectionButton(int xDir, int yDir, bool animateBgObjects = true)
    {
        if (!this.m_pActiveMenu.Enabled())
        {
            this._JumpToEndOfMotion();
        }
        // Nothing moves while the list is not in its shown state, e.g. during a deferred exit
        // motion.
        if (!this.m_pActiveMenu.m_objectsMovingIn)
        {
            return;
        }
        if (xDir == 0 && this.m_nActiveMenu != 1 && this.m_nActiveMenu != 2)
        {
            this.m_pActiveMenu.ScrollItem(yDir, animateBgObjects);
            // Called directly so the new selection is animated in the same update.
            this._ClickCallback();
            return;
        }
        int scroll = xDir;
        if (this.m_nActiveMenu == 1)
        {
            // Vertical input on the group screen is treated as a horizontal step of the same sign.
            if (xDir == 0)
            {
                scroll = yDir;
            }
            AGR.get().m_pGameData.ScrollSelectedGroup(scroll, true, true);
            int selectedGroup = AGR.get().m_pGameData.GetSelectedGroup(false);
            bool isLocked = this._SetSelectedGroupInfo(selectedGroup);
            if (isLocked)
            {
                this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 65536);
                this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 2097152);
            }
            else
            {
                this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 2097152);
                this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 65536);
            }
            // Each per-group row is scrolled by the same step so every row stays on the new group;
            // row 0 is scrolled by the generic call at the end.
            this.m_pActiveMenu.ScrollFieldChoice(2, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(3, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(4, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(6, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(9, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(11, scroll);
            this._SetVisibleSelectGroupMenuItems(selectedGroup);
            this.m_saveOnModeChange = true;
        }
        else if (this.m_nActiveMenu == 2)
        {
            bool isBonus = AGR.get().m_eLastMainMenuItem == 2;
            int selectedGroup = AGR.get().m_pGameData.GetSelectedGroup(isBonus);
            int selectedLevel = AGR.get().m_pGameData.GetSelectedLevel(isBonus);
            int storageIndexFromGroupLevel = AGR.get().m_pLevelsFileReader.GetStorageIndexFromGroupLevel(selectedGroup, selectedLevel);
            if (isBonus)
            {
                // Bonus levels accept either axis as one step, e.g. a down press (0, 1) moves
                // forward one level.
                scroll = xDir + yDir;
                AGR.get().m_pGameData.ScrollSelectedBonusLevel(scroll, true);
            }
            else if (xDir == 0)
            {
                // Moving up from any level but the first goes to level 1 of the same group; from
                // level 1, vertical input changes the group.
                if (selectedLevel != 1 && yDir < 0)
                {
                    AGR.get().m_pGameData.SetSelectedGroupLevel(selectedGroup, 1);
                }
                else
                {
                    AGR.get().m_pGameData.ScrollSelectedGroup(yDir, true, true);
                }
            }
            else
            {
                AGR.get().m_pGameData.ScrollSelectedLevel(scroll, true, true, true);
            }
            selectedGroup = AGR.get().m_pGameData.GetSelectedGroup(isBonus);
            selectedLevel = AGR.get().m_pGameData.GetSelectedLevel(isBonus);
            // Vertical jumps can skip several choices, so the step becomes the difference in
            // storage index, e.g. from level 4 back to level 1 in one group gives −3.
            if (!isBonus && xDir == 0)
            {
                scroll = AGR.get().m_pLevelsFileReader.GetStorageIndexFromGroupLevel(selectedGroup, selectedLevel) - storageIndexFromGroupLevel;
            }
            bool isLocked = this._SetSelectedLevelInfo(selectedGroup, selectedLevel);
            if (isLocked)
            {
                this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 65536);
                this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 2097152);
            }
            else
            {
                this.m_pActiveMenu.SetSelectedFieldChoiceProperties(0, 2097152);
                this.m_pActiveMenu.ClearSelectedFieldChoiceProperties(0, 65536);
            }
            this.m_pActiveMenu.ScrollFieldChoice(2, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(3, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(10, scroll);
            // The number fields are re-tagged with the new level, then scrolled by the new value
            // minus the shown one, e.g. a stored best time of 120 against a shown 95 scrolls by
            // 25.
            this.m_pActiveMenu.SetFieldLevel(9, selectedGroup, selectedLevel);
            this.m_pActiveMenu.ScrollFieldChoice(9, AGR.get().m_pGameData.GetBestTime(selectedGroup, selectedLevel) - this.m_pActiveMenu.GetSelectedFieldChoice(9, 1));
            this.m_pActiveMenu.SetFieldLevel(14, selectedGroup, selectedLevel);
            this.m_pActiveMenu.ScrollFieldChoice(14, AGR.get().m_pGameData.GetMinMoves(selectedGroup, selectedLevel) - this.m_pActiveMenu.GetSelectedFieldChoice(14, 1));
            this.m_pActiveMenu.SetFieldLevel(18, selectedGroup, selectedLevel);
            this.m_pActiveMenu.ScrollFieldChoice(18, AGR.get().m_pGameData.GetHiScore(selectedGroup, selectedLevel) - this.m_pActiveMenu.GetSelectedFieldChoice(18, 1));
            this.m_pActiveMenu.ScrollFieldChoice(13, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(16, scroll);
            this.m_pActiveMenu.ScrollFieldChoice(20, scroll);
            this._SetVisibleSelectLevelMenuItems(selectedGroup, selectedLevel);
            this.m_saveOnModeChange = true;
        }
        // Scrolls the selected row's choice. On options this changes volume or tips; on the group
        // and level screens the selected row is among the ones already aligned.
        this.m_pActiveMenu.ScrollFieldChoice(this.m_pActiveMenu.GetSelectedItem(), scroll);
        if (this.m_nActiveMenu == 4)
        {
            if (this.m_pActiveMenu.GetSelectedItem() == 0)
            {
                this._HandleVolumeChoiceScrollEvent();
                return;
            }
            if (this.m_pActiveMenu.GetSelectedItem() == 1)
            {
                this._HandleTipsChoiceScrollEvent();
            }
        }
    }

    /// <summary>
    /// Undoes the press-scale made on an earlier pointer press when the pointer leaves it. An
    /// event-3 press scales back when the event or direction changes. An event-4 press on the group
    /// or level screen scales back when the pointer was dragged or the event changed. Release calls
    /// this with event 0 and null. In case 3, event 0 never equals 3, so outputValues is never
    /// read.
    /// </summary>
    public void CheckScaleDownMenuObjects(int evt, int[] outputValues)
    {
        switch (this.m_pressedPointerEvent)
        {
            case 3:
                if (evt != this.m_pressedPointerEvent || outputValues[0] != this.m_pressedOutputValues[0])
                {
                    this.m_pActiveMenu.TriggerSelectorOrFCArrowScale(false, (this.m_pressedOutputValues[0] >= 0) ? 1 : 0, false);
                }
                break;
            case 4:
                if (this.m_pressedActiveMenu == 1 || this.m_pressedActiveMenu == 2)
                {
                    if (AGR.get().PointerWasDragged() || evt != this.m_pressedPointerEvent)
                    {
                        this.m_pActiveMenu.TriggerItemAndBgScale(this.m_pressedOutputValues[0], false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Event codes: 1 select or back keys, 2/3 direction key events, 4 suspend, 5 resume, 7/9
    /// pointer press or move, 8 pointer release. The group and level screens handle the pointer
    /// differently because their rows scroll together.
    /// </summary>
    public override void HandleEvent(int eCode, int wParam, int dwParam)
    {
        bool isGroupOrLevelMenu = this.m_nActiveMenu == 1 || this.m_nActiveMenu == 2;
        switch (eCode)
        {
            case 1:
                switch (wParam)
                {
                    case 5:
                    case 53:
                        this._HandleSelectEvent(this.m_pActiveMenu.GetSelectedItem());
                        return;
                    case 6:
                    case 11:
                        this._HandleBackEvent();
                        return;
                }
                return;
            case 2:
            case 3:
                if (this.m_modeState == 3)
                {
                    // Direction keys go to the key manager only while the menu is interactive
                    // (state 3); _ClickCallback then turns its actions into moves.
                    switch (wParam)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 50:
                        case 52:
                        case 54:
                        case 56:
                            this._keymanager.ProcessKeyEvent(eCode, wParam);
                            return;
                    }
                }
                return;
            case 4:
                this._SuspendPlay();
                return;
            case 5:
                this._ResumePlay();
                return;
            case 7:
            case 9:
                if (!this.m_pActiveMenu.Enabled())
                {
                    this._JumpToEndOfMotion();
                }
                // While the list is not shown, the press is recorded with event 0, so a later
                // release makes no press-scale to undo.
                if (!this.m_pActiveMenu.m_objectsMovingIn)
                {
                    this.m_pressedActiveMenu = this.m_nActiveMenu;
                    this.m_pressedPointerEvent = 0;
                    return;
                }
                int[] pressedValues = new int[2];
                // Hit-tests the pointer; pressedValues[0] holds the row or direction, and
                // pressedValues[1] a choice index on the group and level screens.
                int pointerEvent = this.m_pActiveMenu.GetPointerEvent(wParam, dwParam, true, isGroupOrLevelMenu, pressedValues);
                int selectedItem = this.m_pActiveMenu.GetSelectedItem();
                this.CheckScaleDownMenuObjects(pointerEvent, pressedValues);
                switch (pointerEvent)
                {
                    case 3:
                        this.m_pActiveMenu.TriggerSelectorOrFCArrowScale(false, (pressedValues[0] >= 0) ? 1 : 0, true);
                        if (isGroupOrLevelMenu)
                        {
                            // On the group and level screens an arrow press becomes a key press (4
                            // for right, 3 for left) so the key manager repeats it while held; the
                            // release below sends the matching key-up.
                            this._keymanager.ProcessKeyEvent(2, (pressedValues[0] >= 0) ? 4 : 3);
                        }
                        break;
                    case 4:
                        if (this.m_nActiveMenu == 1)
                        {
                            // Only the image row with a valid choice and the two store links (13,
                            // 10 here; 21, 15 on the level screen) get the press scale, and only
                            // if the pointer has not been dragged.
                            if (!AGR.get().PointerWasDragged() && ((pressedValues[0] == 0 && pressedValues[1] >= 0) || pressedValues[0] == 13 || pressedValues[0] == 10))
                            {
                                this.m_pActiveMenu.TriggerItemAndBgScale(pressedValues[0], true);
                            }
                        }
                        else if (this.m_nActiveMenu == 2)
                        {
                            if (!AGR.get().PointerWasDragged() && ((pressedValues[0] == 0 && pressedValues[1] >= 0) || pressedValues[0] == 21 || pressedValues[0] == 15))
                            {
                                this.m_pActiveMenu.TriggerItemAndBgScale(pressedValues[0], true);
                            }
                        }
                        else if (this.m_pActiveMenu.ItemIsSelectable(pressedValues[0]) && pressedValues[0] != selectedItem)
                        {
                            this._HandleDirectionButton(0, pressedValues[0] - selectedItem, false);
                            this.m_pActiveMenu.Animate();
                        }
                        break;
                }
                // Kept so CheckScaleDownMenuObjects and the release handler can compare against
                // this press.
                this.m_pressedActiveMenu = this.m_nActiveMenu;
                this.m_pressedPointerEvent = pointerEvent;
                this.m_pressedOutputValues[0] = pressedValues[0];
                this.m_pressedOutputValues[1] = pressedValues[1];
                return;
            case 8:
                // A release counts only if the list is enabled and is still the screen that got
                // the press.
                if (this.m_pActiveMenu.Enabled() && this.m_pressedActiveMenu == this.m_nActiveMenu)
                {
                    this.CheckScaleDownMenuObjects(0, null);
                    // A drag on the group or level screen scrolls in the drag direction, unless a
                    // held arrow is already repeating through the key manager.
                    if (isGroupOrLevelMenu && AGR.get().PointerWasDragged())
                    {
                        if (!this._keymanager.IsActive())
                        {
                            int[] dragDir = new int[2];
                            AGR.get().CalculatePointerDragDir(wParam, dwParam, dragDir);
                            this._HandleDirectionButton(dragDir[0], dragDir[1], true);
                        }
                    }
                    else
                    {
                        int[] releasedValues = new int[2];
                        int releasedEvent = this.m_pActiveMenu.GetPointerEvent(wParam, dwParam, true, isGroupOrLevelMenu, releasedValues);
                        switch (releasedEvent)
                        {
                            case 3:
                                if (!isGroupOrLevelMenu)
                                {
                                    this._HandleDirectionButton(releasedValues[0], 0, true);
                                }
                                break;
                            case 4:
                                if (isGroupOrLevelMenu)
                                {
                                    // On the group and level screens a release on the image row
                                    // needs a valid choice; any other row selects.
                                    if (releasedValues[0] != 0 || releasedValues[1] >= 0)
                                    {
                                        this._HandleSelectEvent(releasedValues[0]);
                                    }
                                }
                                else if (this.m_pActiveMenu.ItemIsSelectable(releasedValues[0]))
                                {
                                    this._HandleSelectEvent(releasedValues[0]);
                                }
                                break;
                        }
                    }
                    // Ends any arrow repeat begun at press time by sending key-up for the key
                    // manager's current key.
                    if (isGroupOrLevelMenu)
                    {
                        this._keymanager.ProcessKeyEvent(3, this._keymanager._key);
                    }
                }
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// The only live list; replaced on every _ActivateMenu and null after EndMode.
    /// </summary>
    private JList m_pActiveMenu;

    /// <summary>
    /// Index of the shown screen, using the menu constants below (0–11).
    /// </summary>
    public int m_nActiveMenu;

    /// <summary>
    /// Screen shown before the current one; read by the store's exit to return to the group or
    /// level screen.
    /// </summary>
    public int m_lastActiveMenu;

    /// <summary>
    /// Group image shown by the group screen's row-0 choices; sized once for the largest group
    /// image, then pointed at the selected group's image.
    /// </summary>
    private AABitmap m_sSelectedGroupBitmap;

    /// <summary>
    /// Level map shown by the level screen's row-0 choices; redrawn from the levels file for each
    /// selected level.
    /// </summary>
    private AABitmap m_sSelectedLevelBitmap;

    private char[][] m_pValueStrings;

    /// <summary>
    /// Clue or its replacement text for the selected level, shown in level row 20.
    /// </summary>
    private char[] m_clueString;

    /// <summary>
    /// Name line for the selected group or level, including its number.
    /// </summary>
    private char[] m_pNameString;

    private char[] m_pTotalScoreString;

    /// <summary>
    /// First and second locked-message lines; the group screen writes only the first.
    /// </summary>
    private char[] m_pLockedMsgBuf;

    private char[] m_pLockedMsgBuf2;

    /// <summary>
    /// Set by option, language and reset changes; triggers a save on the next screen change or on
    /// leaving the mode.
    /// </summary>
    private bool m_saveOnMenuChange;

    /// <summary>
    /// Set whenever the selected group or level changes; triggers a save only when leaving the
    /// mode.
    /// </summary>
    private bool m_saveOnModeChange;

    private bool m_isFirstMainMenuActivation;

    /// <summary>
    /// Song ID played by _PlayThemeSong; 35 on the group, level and local ad screens, otherwise 34.
    /// </summary>
    private int m_activeSong;

    /// <summary>
    /// Frame image handed to both selection bitmaps at Init.
    /// </summary>
    private AAImage m_pMapFrameImage;

    private AAImage[] m_pBgImages;

    private AAImage[] m_selectGroupImages;

    /// <summary>
    /// Runs the screen transition while m_modeState is 2.
    /// </summary>
    private Transition m_transition;

    /// <summary>
    /// Screen, pointer event and hit values of the last pointer press, used on release and to undo
    /// press-scale.
    /// </summary>
    private int m_pressedActiveMenu;

    private int m_pressedPointerEvent;

    /// <summary>
    /// Tells _ClickCallback whether the deferred action after the exit motion is a select (with
    /// m_itemSelected) or a back.
    /// </summary>
    private bool m_selectKeyPressed;

    /// <summary>
    /// Largest group image frame size across all groups, computed in _LoadResources.
    /// </summary>
    private int m_maxSelectGroupImageWidth;

    private int m_maxSelectGroupImageHeight;

    private int m_itemSelected;

    private int[] m_pressedOutputValues = new int[2];

    /// <summary>
    /// Turns held direction keys and arrow presses into repeated key actions read by
    /// _ClickCallback.
    /// </summary>
    private JKeyManager _keymanager = new JKeyManager();

    /// <summary>
    /// Alignment values; the builders pass the same literals 256, 0 and 512 directly.
    /// </summary>
    public const int MAIN_MENU_HA = 256;

    public const int OPTIONS_MENU_HA = 256;

    public const int OPTIONS_MENU_LEFT_FIELD_HA = 0;

    public const int OPTIONS_MENU_RIGHT_FIELD_HA = 512;

    public const int STATS_MENU_HA = 256;

    public const int HELP_MENU_HA = 256;

    public const int SEL_LANG_MENU_HA = 256;

    public const int SG_MENU_HA = 256;

    public const int SG_MENU_LEFT_FIELD_HA = 0;

    public const int SG_MENU_RIGHT_FIELD_HA = 512;

    public const int SL_MENU_HA = 256;

    public const int SL_MENU_LEFT_FIELD_HA = 0;

    public const int SL_MENU_RIGHT_FIELD_HA = 512;

    /// <summary>
    /// Screen indexes used by _BuildMenu, _ActivateMenu and the event handlers; 7 and 8 are the
    /// popups.
    /// </summary>
    public const int MAIN_MENU = 0;

    public const int SELECT_GROUP_MENU = 1;

    public const int SELECT_LEVEL_MENU = 2;

    public const int STORE_MENU = 3;

    public const int OPTIONS_MENU = 4;

    public const int STATS_MENU = 5;

    public const int HELP_MENU = 6;

    public const int RESET_GAME_MENU = 7;

    public const int FILE_SYSTEM_FULL_MENU = 8;

    public const int INITIAL_SELECT_LANGUAGE_MENU = 9;

    public const int SELECT_LANGUAGE_MENU = 10;

    public const int LOCAL_AD_DIALOG_MENU = 11;

    public const int NUM_MENUS = 12;

    public const int YES_MENU_ITEM = 0;

    public const int NO_MENU_ITEM = 1;

    /// <summary>
    /// Main menu rows; each row is appended even when its text is skipped, so these positions stay
    /// fixed.
    /// </summary>
    public const int PLAY_MAIN_MENU_ITEM = 0;

    public const int CONTINUE_MAIN_MENU_ITEM = 1;

    public const int BONUS_LEVELS_MAIN_MENU_ITEM = 2;

    public const int STORE_MAIN_MENU_ITEM = 3;

    public const int OPTIONS_MAIN_MENU_ITEM = 4;

    public const int STATS_MAIN_MENU_ITEM = 5;

    public const int HELP_MAIN_MENU_ITEM = 6;

    public const int EXIT_MAIN_MENU_ITEM = 7;

    public const int NUM_MAIN_MENU_ITEMS = 8;

    /// <summary>
    /// Group-screen rows in append order; the per-group choice rows are 0, 2, 3, 4, 6, 9 and 11.
    /// </summary>
    public const int GROUP_IMAGE_SG_MENU_ITEM = 0;

    public const int SEPARATOR_SG_MENU_ITEM = 1;

    public const int GROUP_NAME_SG_MENU_ITEM = 2;

    public const int DIFFICULTY_SG_MENU_ITEM = 3;

    public const int LOCKED_MSG_1_SG_MENU_ITEM = 4;

    public const int LOCKED_DEMO_MSG_1_SG_MENU_ITEM = 5;

    public const int LEV_PLAYED_SG_MENU_ITEM = 6;

    public const int LOCKED_MSG_2_SG_MENU_ITEM = 7;

    public const int LOCKED_DEMO_MSG_2_SG_MENU_ITEM = 8;

    public const int LEV_BEATEN_SG_MENU_ITEM = 9;

    public const int LOCKED_MSG_3_SG_MENU_ITEM = 10;

    public const int STARS_EARNED_SG_MENU_ITEM = 11;

    public const int TOTAL_SCORE_SG_MENU_ITEM = 12;

    public const int REMOVE_ADS_MSG_SG_MENU_ITEM = 13;

    public const int NUM_SG_MENU_ITEMS = 14;

    /// <summary>
    /// Level-screen rows in append order; 9, 14 and 18 are number fields, and 0, 2, 3, 10, 13, 16
    /// and 20 hold one choice per level.
    /// </summary>
    public const int LEVEL_MAP_SL_MENU_ITEM = 0;

    public const int SEPARATOR_SL_MENU_ITEM = 1;

    public const int LEVEL_NAME_SL_MENU_ITEM = 2;

    public const int LOCKED_MSG_1_SL_MENU_ITEM = 3;

    public const int LOCKED_DEMO_MSG_1_SL_MENU_ITEM = 4;

    public const int UNPLAYED_LEVEL_SL_MENU_ITEM = 5;

    public const int NEW_UNLOCKED_LEVEL_SL_MENU_ITEM = 6;

    public const int TREASURE_HUNT_MSG_1_SL_MENU_ITEM = 7;

    public const int UNBEATEN_LEVEL_SL_MENU_ITEM = 8;

    public const int BEST_TIME_SL_MENU_ITEM = 9;

    public const int LOCKED_MSG_2_SL_MENU_ITEM = 10;

    public const int LOCKED_DEMO_MSG_2_SL_MENU_ITEM = 11;

    public const int TREASURE_HUNT_MSG_2_SL_MENU_ITEM = 12;

    public const int TIMES_PLAYED_SL_MENU_ITEM = 13;

    public const int MIN_MOVES_SL_MENU_ITEM = 14;

    public const int LOCKED_MSG_3_SL_MENU_ITEM = 15;

    public const int TOTAL_TIME_SL_MENU_ITEM = 16;

    public const int TREASURE_HUNT_MSG_3_SL_MENU_ITEM = 17;

    public const int HI_SCORE_SL_MENU_ITEM = 18;

    public const int TOTAL_SCORE_SL_MENU_ITEM = 19;

    public const int CLUE_SL_MENU_ITEM = 20;

    public const int REMOVE_ADS_MSG_SL_MENU_ITEM = 21;

    public const int NUM_SL_MENU_ITEMS = 22;

    public const int REMOVE_ADS_STORE_MENU_ITEM = 0;

    public const int UNLOCK_ALL_LEVELS_STORE_MENU_ITEM = 1;

    public const int RESTORE_PURCHASES_STORE_MENU_ITEM = 2;

    public const int EXIT_STORE_MENU_ITEM = 3;

    public const int NUM_STORE_MENU_ITEMS = 4;

    public const int VOLUME_OPTIONS_MENU_ITEM = 0;

    public const int TIPS_OPTIONS_MENU_ITEM = 1;

    public const int SELECT_LANGUAGE_OPTIONS_MENU_ITEM = 2;

    public const int EXIT_OPTIONS_MENU_ITEM = 3;

    public const int NUM_OPTIONS_MENU_ITEMS = 4;

    /// <summary>
    /// Row reselected on the options screen when leaving the reset popup.
    /// </summary>
    public const int RESET_GAME_OPTIONS_MENU_ITEM = 5;

    public const int LEADERBOARDS_STATS_MENU_ITEM = 0;

    public const int ACHIEVEMENTS_STATS_MENU_ITEM = 1;

    public const int RECORDS_STATS_MENU_ITEM = 2;

    public const int PLAYER_STATS_MENU_ITEM = 3;

    public const int GROUP_STATS_MENU_ITEM = 4;

    public const int LEVEL_STATS_MENU_ITEM = 5;

    public const int EXIT_STATS_MENU_ITEM = 6;

    public const int NUM_STATS_MENU_ITEMS = 7;

    public const int HOW_TO_PLAY_HELP_MENU_ITEM = 0;

    public const int OBSTACLES_HELP_MENU_ITEM = 1;

    public const int DANGERS_HELP_MENU_ITEM = 2;

    public const int SPECIALS_HELP_MENU_ITEM = 3;

    public const int ABOUT_HELP_MENU_ITEM = 4;

    public const int REPORT_AN_ISSUE_HELP_MENU_ITEM = 5;

    public const int EXIT_HELP_MENU_ITEM = 6;

    public const int NUM_HELP_MENU_ITEMS = 7;

    public const int ENGLISH_SELECT_LANGUAGE_MENU_ITEM = 0;

    public const int SPANISH_SELECT_LANGUAGE_MENU_ITEM = 1;

    public const int FRENCH_SELECT_LANGUAGE_MENU_ITEM = 2;

    public const int ITALIAN_SELECT_LANGUAGE_MENU_ITEM = 3;

    public const int GERMAN_SELECT_LANGUAGE_MENU_ITEM = 4;

    public const int EXIT_SELECT_LANGUAGE_MENU_ITEM = 5;

    public const int NUM_SELECT_LANGUAGE_ITEMS = 6;
}
