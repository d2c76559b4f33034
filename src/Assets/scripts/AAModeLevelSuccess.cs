/*
 * Runs the level-complete screen. StartMode builds a list with a heading, column titles, three
 * hidden stat rows (time, moves, score) and a closing line, then records the win and advances the
 * selected level. _ClickCallback then reveals and counts each row in turn through a per-roller
 * state machine. Each step passes through UpdateBestStatField, which sets the row's new-record
 * marker, and the score roller also adds its steps to the total score. A confirm key or a screen
 * resize jumps every roller to its end value, and a later confirm leaves through
 * _ModeChangeCallback. EndMode saves stats and releases the list, images and particles.
 */
using UnityEngine;
using System;

/// <summary>
/// Displays level success stats page.
/// </summary>
internal class AAModeLevelSuccess : AAMode
{
    /// <summary>
    /// One record buffer per stat index, where 0 is time, 1 is moves and 2 is score; the loop at
    /// the end of _InternalsAllocInit relies on this order.
    /// </summary>
    public const int NUM_RECORD_STRINGS = 3;
    public const int MAX_NUM_RECORD_CHARS = 100;// Max number of chars allowed in record strings.
    /// <summary>
    /// Field indices within a stat row, in append order: the name text, the best-value choice list
    /// with its record marker, and the rolling number.
    /// </summary>
    public const int NAME_LEVEL_SUCCESS_FIELD = 0;
    public const int BEST_LEVEL_SUCCESS_FIELD = 1;
    public const int YOU_LEVEL_SUCCESS_FIELD = 2;
    public const int NUM_LEVEL_SUCCESS_FIELDS = 3;
    /// <summary>
    /// Item indices follow the exact order of AppendItem calls in _InternalsAllocInit, so
    /// reordering those calls means renumbering these.
    /// </summary>
    public const int COMPLETED_LEVEL_SUCCESS_ITEM = 0;
    public const int SEPARATOR_1_LEVEL_SUCCESS_ITEM = 1;
    public const int TITLES_LEVEL_SUCCESS_ITEM = 2;
    public const int TIME_LEVEL_SUCCESS_ITEM = 3;
    public const int MOVES_LEVEL_SUCCESS_ITEM = 4;
    public const int SCORE_LEVEL_SUCCESS_ITEM = 5;
    public const int SEPARATOR_2_LEVEL_SUCCESS_ITEM = 6;
    public const int PRESS_OK_LEVEL_SUCCESS_ITEM = 7;
    public const int NUM_LEVEL_SUCCESS_ITEMS = 8;
    /// <summary>
    /// Roller indices double as the stat index passed to game data and the record arrays, since
    /// UpdateGameData forwards the roller number as the stat.
    /// </summary>
    public const int TIME_ROLLER = 0;
    public const int MOVES_ROLLER = 1;
    public const int SCORE_ROLLER = 2;
    public const int NUM_ROLLER_TYPES = 3;
    /// <summary>
    /// Each roller goes PRESHOW, PREROLL, ROLLING, POSTROLL, then the next roller restarts at
    /// PRESHOW; DONE is set only after the last roller or a jump to the end.
    /// </summary>
    public const int RS_PRESHOW = 0;
    public const int RS_PREROLL = 1;
    public const int RS_ROLLING = 2;
    public const int RS_POSTROLL = 3;
    public const int RS_DONE = 4;
    /// <summary>
    /// Values of m_rollsCompleted; once AFTER_ROLLS_FINISHED, score steps no longer add to the
    /// total score and confirm keys leave the screen at once.
    /// </summary>
    public const int BEFORE_ROLLS_FINISHED = 0;
    public const int AFTER_ROLLS_FINISHED = 1;
    public const int TEXT_ALLOC_SIZE = 16;
    public const int FIELD_TITLE_HVA = 256;
    public const int NAME_FIELD_HVA = 1024;
    public const int VALUE_FIELD_HVA = 1536;
    public const int MEDAL_FIELD_HVA = 1280;
    /// <summary>
    /// Timer ticks between roller steps; the preshow and preroll delays in _ResetPrivateData use
    /// the same units.
    /// </summary>
    public const int ROLLER_INTERVAL = 50;
    /// <summary>
    /// Target step count: each roller's delta is its range divided by this value, so most rolls
    /// take about twenty steps.
    /// </summary>
    public const int NUM_ROLLS = 20;

	// MEMBERS
    private JList m_pList;
    /// <summary>
    /// Each buffer holds up to MAX_NUM_RECORD_CHARS characters plus one extra slot.
    /// </summary>
    private char[][] m_pRecordStrings = new char[NUM_RECORD_STRINGS][];
    private string m_pTitleString;
    private int m_rollsCompleted;
    private int m_rollState;
    /// <summary>
    /// Timer value of the last roller state change; every delay and interval in _ClickCallback is
    /// measured from it.
    /// </summary>
    private int m_nLastRollTime;
    /// <summary>
    /// Index of the roller being animated; reaching NUM_ROLLER_TYPES means all three have finished.
    /// </summary>
    private int m_nCurRoller;
    private Transition m_transition;
    private bool m_isBonusGroup;
    /// <summary>
    /// Text of the closing line, left as a single space while the list is built and filled with the
    /// clue or the press-OK message afterwards.
    /// </summary>
    private char[] m_lastLineString = new char[500];
    private NumberRoller[] m_pNumRollers = new NumberRoller[NUM_ROLLER_TYPES];
    /// <summary>
    /// Particle objects spawned during this screen, destroyed and cleared in
    /// _InternalsDeallocUninit.
    /// </summary>
    public System.Collections.Generic.List<GameObject> m_particleSystems = new System.Collections.Generic.List<GameObject>();
    /// <summary>
    /// Indexed by starCount - 1 when a roller crosses a star threshold, so gaining 1 star plays 60
    /// and 3 stars plays 72.
    /// </summary>
    int[] m_starSounds = new int[] { 60, 67, 72 }; // C4/G4/C5

    /// <summary>
    /// Allocates the buffers and the three rollers once; later StartMode calls reset their values
    /// and reuse them.
    /// </summary>
    public AAModeLevelSuccess()
        : base(3, AGR.get().m_modeMgr)
    {
        for (int i = 0; i < NUM_RECORD_STRINGS; i++)
        {
            m_pRecordStrings[i] = new char[MAX_NUM_RECORD_CHARS + 1];
        }

        m_transition = new Transition();

        for (int i = 0; i < NUM_ROLLER_TYPES; i++)
        {
            m_pNumRollers[i] = new NumberRoller();
        }

        _ResetPrivateData();
    }

    // Reset private data.
    private void _ResetPrivateData()
    {
        m_pList = null;

        // Time and moves have no postroll delay; only score waits 250 after finishing, before the
        // screen enters RS_DONE.
        m_pNumRollers[TIME_ROLLER].delay_preshow = 500;
        m_pNumRollers[TIME_ROLLER].delay_preroll = 500;
        m_pNumRollers[TIME_ROLLER].delay_postroll = 0;
        m_pNumRollers[TIME_ROLLER].interval = ROLLER_INTERVAL;
        m_pNumRollers[TIME_ROLLER].delta = 0;
        m_pNumRollers[TIME_ROLLER].curValue = 0;
        m_pNumRollers[TIME_ROLLER].endValue = 0;
        m_pNumRollers[TIME_ROLLER].item = TIME_LEVEL_SUCCESS_ITEM;

        m_pNumRollers[MOVES_ROLLER].delay_preshow = 500;
        m_pNumRollers[MOVES_ROLLER].delay_preroll = 500;
        m_pNumRollers[MOVES_ROLLER].delay_postroll = 0;
        m_pNumRollers[MOVES_ROLLER].interval = ROLLER_INTERVAL;
        m_pNumRollers[MOVES_ROLLER].delta = 0;
        m_pNumRollers[MOVES_ROLLER].curValue = 0;
        m_pNumRollers[MOVES_ROLLER].endValue = 0;
        m_pNumRollers[MOVES_ROLLER].item = MOVES_LEVEL_SUCCESS_ITEM;

        m_pNumRollers[SCORE_ROLLER].delay_preshow = 500;
        m_pNumRollers[SCORE_ROLLER].delay_preroll = 500;
        m_pNumRollers[SCORE_ROLLER].delay_postroll = 250;
        m_pNumRollers[SCORE_ROLLER].interval = ROLLER_INTERVAL;
        m_pNumRollers[SCORE_ROLLER].delta = 0;
        m_pNumRollers[SCORE_ROLLER].curValue = 0;
        m_pNumRollers[SCORE_ROLLER].endValue = 0;
        m_pNumRollers[SCORE_ROLLER].item = SCORE_LEVEL_SUCCESS_ITEM;

        // Rewinds the state machine to the first roller's PRESHOW, so each StartMode replays the
        // full animation.
        m_nLastRollTime = 0;
        m_nCurRoller = 0;
        m_rollState = RS_PRESHOW;
        m_rollsCompleted = 0;
    }

    // Load resources.
    private void _LoadResources()
    {
        // Sets the screen background and builds the title from the level text plus the group and
        // level number, which CreateList then uses.
        int group = AGR.get().m_pScoreManager.Group();
        int level = AGR.get().m_pScoreManager.Level();

        AGR.get().LoadGameSplashBackground(404, false, true);
        m_pTitleString = AGR.get().m_pTxtMgr.Txt(8/*LEVEL*/) + " " + AGR.get().m_pLevelsFileReader.GetGroupLevelNumberString(group, level);

    }

    // Unload resources.
    private void _UnloadResources()
    {
    }

    // For each recordString, append gray, 4-digit string (space at end).
    private void AppendBestStatField(int group, int level, int stat)
    {
        // Adds the best-value choice list: choice 0 is the record string and choice 1 is the NEW
        // RECORD label, so selecting m_saveValues[stat] (0 or 1) switches between them.
        m_pList.AppendChoiceListField(MEDAL_FIELD_HVA);
        // Placeholder contents; _InternalsAllocInit refills this buffer with the stored stat via
        // GetStatString after the rows are built.
        Util.StrCpy(m_pRecordStrings[stat], "999999");
        Util.AppendStarsToString(m_pRecordStrings[stat], 4);
        m_pList.AppendTextFieldChoice(VALUE_FIELD_HVA, m_pRecordStrings[stat], 0, -1, null, null, -1, -1);
        m_pList.AppendTextFieldChoice(MEDAL_FIELD_HVA, AGR.get().m_pTxtMgr.Txt(134)/*NEW_RECORD*/, 0, -1, AGR.get().m_pFonts.Get("SMALLER_1"), Dfn.LEVEL_SUCCESS_NEW_RECORD_TEXT_COLORS, -1, -1);
    }

    // If new record for stat, write it.
    // Mark score for save if its a new record.
    // Mark score for save if its same as record but for the first time this mode.
    // Mark score for save if its the same as the last "new record" score and it's the final score but the actual record is better.
    //   This happens when the same level is replayed with the same score, and it has saved a better (lower) but similar string.
    private void UpdateBestStatField(int group, int level, int stat, int value, int endValue, bool isFirstTime, int itemIndex)
    {
        // m_saveValues[stat] is the record flag: 1 when the current value beats the stored best,
        // which is then replaced at once.
        if (AGR.get().m_pGameData.IsNewBestStat(group, level, stat, value))
        {
            AGR.get().m_pGameData.ReplaceStat(group, level, stat, value);
            AGR.get().m_saveValues[stat] = 1;
        }
        else if (!AGR.get().m_bResizingScreen && isFirstTime)
        {
            AGR.get().m_saveValues[stat] = 0;
        }
        else
        {
            // Clears a stale flag only on the step that reaches the end value, and only if the
            // stored best is now better than that value.
            if (AGR.get().m_saveValues[stat] == 1 && value == endValue && // last time before partial==end
                AGR.get().m_pGameData.IsWorseThanBestStat(group, level, stat, value))
            {
                AGR.get().m_saveValues[stat] = 0;
            }
        }
        // The first call selects the marker directly with no effect; later calls change it only
        // when the shown choice differs from the flag, moving one choice and spawning star
        // particles over the field.
        if (isFirstTime)
        {
            m_pList.SelectFieldChoice(itemIndex, BEST_LEVEL_SUCCESS_FIELD, AGR.get().m_saveValues[stat]);
        }
        else if (m_pList.GetSelectedFieldChoice(itemIndex, BEST_LEVEL_SUCCESS_FIELD) != AGR.get().m_saveValues[stat])
        {
            m_pList.ScrollFieldChoice(itemIndex, BEST_LEVEL_SUCCESS_FIELD, 1);
            var p = new AARect();
            m_pList.GetFieldBRect(itemIndex, BEST_LEVEL_SUCCESS_FIELD, p);
            UnityUtils.AddParticleSystem("objects/NewStarParticleSystem", p, m_particleSystems);
        }
    }

    // Create/"alloc" member data.
    private void _InternalsAllocInit()
    {
        // Get score data.
        int group = AGR.get().m_pScoreManager.Group();
        int level = AGR.get().m_pScoreManager.Level();
        int time = AGR.get().m_pScoreManager.Time();
        int moves = AGR.get().m_pScoreManager.GetNumMoves();
        int score = AGR.get().m_pScoreManager.Score();
        PeldaVioData gameData = AGR.get().m_pGameData;
        NumberRoller p;

        // The bonus-group flag decides how the level is advanced, whether the total score and
        // achievements are reported, and whether award screens are checked.
        m_isBonusGroup = AGR.get().m_pLevelsFileReader.IsBonusGroup(group);

        // Reset must precede _LoadResources, and both must precede CreateList, because the list
        // takes m_pTitleString as its title.
        _ResetPrivateData();
        _LoadResources();

        // Create list.
        m_pList = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager,
            2,
            m_pTitleString,
            3, 0,
            3,
            2/*TITLE_FIELD*/, 3, 0,
            true, null, -1, null);

        // Append sprites to list.
        AGR.get().m_pListHelper.AppendMultiItemBgObject(m_pList, 2/*Paper*/, 5);
        // Layout margins are set before any item is appended.
        m_pList.SetMargins(32, 32, TEXT_ALLOC_SIZE, 0, 32, 32, 0);

        // Item Visible:  Level is complete.
        m_pList.AppendItem(0);
        m_pList.AppendBasicTextField(FIELD_TITLE_HVA, AGR.get().m_pTxtMgr.Txt(0/*COMPLETE*/), 0, -1, AGR.get().m_pFonts.Get("LARGE"), Dfn.WOOD_SPLASH_TEXT_COLORS, -1, -1);

        // Item Visible:  Separator.
        m_pList.AppendItem(0);
        m_pList.AppendBasicSeparatorField(16711935u, 32);

        // Item Visible:  Column Titles:  [Name][Best][You]
        m_pList.AppendItem(0);
        m_pList.AppendBasicField(0);
        m_pList.AppendBasicTextField(FIELD_TITLE_HVA, AGR.get().m_pTxtMgr.Txt(75/*NAME*/), 0, -1, null, Dfn.PAPER_TITLE_TEXT_COLORS, -1, -1);
        m_pList.AppendBasicTextField(FIELD_TITLE_HVA, AGR.get().m_pTxtMgr.Txt(73/*BEST*/), 0, -1, null, Dfn.PAPER_TITLE_TEXT_COLORS, -1, -1);

        // Item Invisible:  Roller Time.
        p = m_pNumRollers[TIME_ROLLER];
        // Time counts down from the larger of the level's 0-star time stat and the actual time.
        // Example: start 300, end 100 gives delta (100-300)/20 = -10, twenty steps; start 110
        // gives -10/20 = 0, clamped to -1, ten steps.
        p.curValue = Math.Max(AGR.get().m_pLevelsFileReader.Get0StarsBestTimeOrMinMovesStat(group, level, 0), time);
        p.endValue = time;
        p.delta = (p.endValue - p.curValue) / NUM_ROLLS;
        if (p.delta > -1)
        {
            p.delta = -1;
        }
        // Stat rows are appended with property 4096, which RS_PRESHOW or _JumpEndAnimation clears
        // to reveal them.
        m_pList.AppendItem(4096);
        m_pList.AppendBasicTextField(NAME_FIELD_HVA, AGR.get().m_pTxtMgr.Txt(77/*TIME*/), 0, -1, null, null, -1, -1);
        AppendBestStatField(group, level, 0);
        // The first-time call sets the record marker for the starting value, before any rolling.
        UpdateBestStatField(group, level, 0, p.curValue, p.endValue, true, TIME_LEVEL_SUCCESS_ITEM);
        // Time and moves pass the end value before the start value, while score passes start
        // before end, matching their counting directions.
        m_pList.AppendChoiceNumberField(33572352, p.endValue, p.curValue, p.curValue);
        m_pList.SetFieldLevel(group, level);

        // Item Invisible:  Roller Moves.
        p = m_pNumRollers[MOVES_ROLLER];
        // Moves count down the same way as time. If the actual count already equals or exceeds the
        // 0-star stat, start equals end and the first step snaps straight to the end.
        p.curValue = Math.Max(AGR.get().m_pLevelsFileReader.Get0StarsBestTimeOrMinMovesStat(group, level, 1), moves);
        p.endValue = moves;
        p.delta = (p.endValue - p.curValue) / NUM_ROLLS;
        if (p.delta > -1)
        {
            p.delta = -1;
        }
        m_pList.AppendItem(4096);
        m_pList.AppendBasicTextField(NAME_FIELD_HVA, AGR.get().m_pTxtMgr.Txt(78/*MOVES*/), 0, -1, null, null, -1, -1);
        AppendBestStatField(group, level, 1);
        UpdateBestStatField(group, level, 1, p.curValue, p.endValue, true, MOVES_LEVEL_SUCCESS_ITEM);
        m_pList.AppendChoiceNumberField(33818112, p.endValue, p.curValue, p.curValue);
        m_pList.SetFieldLevel(group, level);

        // Item Invisible:  Roller Score.
        p = m_pNumRollers[SCORE_ROLLER];
        // Score counts up from 0 with a delta of at least 1. Example: score 1000 gives 50 per
        // step; score 10 gives 0, clamped to 1, ten steps; score 0 snaps to 0 on the first step.
        p.curValue = 0;
        p.endValue = score;
        p.delta = (p.endValue - p.curValue) / NUM_ROLLS;
        if (p.delta < 1)
        {
            p.delta = 1;
        }
        m_pList.AppendItem(4096);
        m_pList.AppendBasicTextField(NAME_FIELD_HVA, AGR.get().m_pTxtMgr.Txt(79/*SCORE*/), 0, -1, null, null, -1, -1);
        AppendBestStatField(group, level, 2);
        UpdateBestStatField(group, level, 2, p.curValue, p.endValue, true, SCORE_LEVEL_SUCCESS_ITEM);
        m_pList.AppendChoiceNumberField(33555968, p.curValue, p.endValue, p.curValue);
        m_pList.SetFieldLevel(group, level);

        // Item Visible:  Separator.
        m_pList.AppendItem(0);
        m_pList.AppendBasicSeparatorField(16711935u, 32);

        // Item Invisible (or Visible when resizing):  Press OK.
        if (AGR.get().m_bResizingScreen)
        {
            m_pList.AppendItem(0);
        }
        else
        {
            m_pList.AppendItem(4096);
        }
        m_pList.AppendChoiceListField(MEDAL_FIELD_HVA);

        Util.StrCpy(m_lastLineString, " "); // Don't show this string now...wait for animation.
        // Sized to the full screen width and one line of the SMALL font.
        m_pList.AppendTextFieldChoice(MEDAL_FIELD_HVA, m_lastLineString, 0, -1, null, Dfn.WOOD_SPLASH_TEXT_COLORS, AGR.get().m_graphics.m_pixelScreenWidth, AGR.get().m_pFonts.Get("SMALL").getFontHeight());
        // Run after every item is appended, before the rect lookups that _ClickCallback and
        // UpdateBestStatField perform later.
        m_pList.SetBRects();

        // Update all 3 records.
        for (int i = 0; i < NUM_RECORD_STRINGS; i++)
        {
            // Index i is the stat index, so buffer i receives the stored time, moves or score
            // record string.
            AGR.get().m_pGameData.GetStatString(group, level, i, m_pRecordStrings[i], true);
        }

        // The closing line shows the level's clue when it has one; otherwise it shows the press-OK
        // message.
        if (AGR.get().m_pLevelsFileReader.LevelHasClue(group, level))
        {
            Util.StrCpy(m_lastLineString, AGR.get().m_pTxtMgr.Txt(129/*CLUE*/) + ": " + AGR.get().m_pLevelsFileReader.GetClue(group, level));
        }
        else
        {
            Util.StrCpy(m_lastLineString, AGR.get().m_pTxtMgr.Txt(1001)/*PRESS_OK_MSG*/);
        }

        // Set list index to first item.
        m_pList.SelectFieldChoice(0);

        // Save data.
        if (!AGR.get().m_bResizingScreen)
        {
            // Increment num times beaten.
            gameData.IncrementNumTimesBeaten(group, level);

            // Advance to, or load next, level.  This will be saved.
            if (m_isBonusGroup)
            {
                // Bonus levels advance through their own selection; regular levels advance through
                // ScrollSelectedLevel, which saves.
                gameData.ScrollSelectedBonusLevel(1, false);
            }
            else
            {
                gameData.ScrollSelectedLevel(1, false, true, true); // Save data now.
            }

            // Save options
            SaveFileMgr.GetInstance().SaveOptions();
        }
    }

    // Release "alloc'ed" member data.
    private void _InternalsDeallocUninit()
    {
        // Teardown mirrors _InternalsAllocInit, so a later StartMode starts from a null list and
        // an empty particle list.
        AGR.get().DeleteBgMgrLayers();

        if (AGR.get().m_pListHelper != null)
        {
            AGR.get().m_pListHelper.DeleteImages();
        }

        if (m_pList != null)
        {
            m_pList.ReleaseObjects();
        }
        m_pList = null;

        _UnloadResources();
        for (var i = 0; i < m_particleSystems.Count; ++i)
            UnityEngine.Object.Destroy(m_particleSystems[i]);
        m_particleSystems.Clear();
    }

    // Start music and timer on transition finished.
    private void _StartAction()
    {
        // Music is not restarted when the screen is only rebuilt for a resize.
        if (!AGR.get().m_bResizingScreen)
        {
            AGR.get().m_pSoundManager.PlaySound(31, 1, true, null, null);
        }
        // The timer and list animation start here, either when the transition finishes or directly
        // from _StartPlay.
        AGR.get().m_pTimer.Start();
        m_pList.StartAnimation();
    }

    public override void TransitionFinished()
    {
        _StartAction();
    }

    // Start/Restart Level Success.
    private void _StartPlay()
    {
        // Mode state 2 runs the transition from _ClickCallback, and state 3 runs the roller
        // animation.
        AGR.get().SetOverlayButtonInfo(false, 1,
                           6, false, 0, 5);

        _RedrawForm();

        if (AGR.get().m_bResizingScreen)
        {
            // On resize, rolls are marked finished before the jump, so the jump neither re-adds
            // score to the total nor replays the end sound.
            m_modeState = 3;
            _StartAction();
            m_rollsCompleted = AFTER_ROLLS_FINISHED; // counted before the resize
            _JumpEndAnimation();
        }
        else if (AGR.get().m_disableTransitions)
        {
            // With transitions disabled, play starts at once and the first tick runs immediately.
            m_modeState = 3;
            _StartAction();
            _ClickCallback(); // start playing.
        }
        else
        {
            // The transition runs from _ClickCallback; TransitionFinished then calls _StartAction.
            m_modeState = 2;
            _ClickCallback(); // start transition.
        }
    }

    // Stop Level Success.
    private void _StopPlay(int nextMode)
    {
        // Forces the final values, including total-score additions and record flags, to be applied
        // before stats are saved below.
        if (m_rollsCompleted != AFTER_ROLLS_FINISHED)
        {
            _JumpEndAnimation();
        }
        if (!AGR.get().m_bResizingScreen)
        {
            AGR.get().m_pSoundManager.StopAll();
        }
        // Cancels this mode's pending timers before saving, so no timer callback runs after the
        // stop.
        m_mgr.cancelTimers();

        SaveFileMgr.GetInstance().SaveStats(true, true);

        // Achievement and score reporting is skipped for bonus groups.
        if (!m_isBonusGroup)
        {
            AGR.get().m_pGameData.CheckReportAllAchievementProgressAndScores();
        }
    }

    // Suspend Level Success.
    private void _SuspendPlay()
    {
        // The timer and list are null-checked because a suspend may arrive when they are not set
        // up.
        m_mgr.cancelTimers();
        if (AGR.get().m_pTimer != null)
        {
            AGR.get().m_pTimer.Pause();
        }
        if (m_pList != null)
        {
            m_pList.PauseAnimation();
        }
    }

    // Resume Level Success.
    private void _ResumePlay()
    {
        // A suspend during the transition skips the rest of it on resume instead of restarting it.
        if (m_modeState == 2)
        {
            m_transition.SkipTransition(this);
        }
        else
        {
            _RedrawForm();
            m_pList.UnpauseAnimation();
            AGR.get().m_pTimer.Unpause();
            // m_nCurRoller equals NUM_ROLLER_TYPES only after all rollers have finished.
            if (m_nCurRoller == NUM_ROLLER_TYPES)
            {
                _StartModeChangeTimer();
            }
        }
        // Runs one tick immediately so the screen updates without waiting for the next timer
        // callback.
        _ClickCallback();
    }

    // Mode Interface ***************************************

    // Start Level Success mode.
    public override void StartMode(int value)
    {
        // Builds the list before _StartPlay, which draws it and may jump the animation.
        base.StartMode(value);
        _InternalsAllocInit();      // "alloc"
        _StartPlay();               // "init"
    }

    // End Level Success mode.
    public override void EndMode(int value)
    {
        // _StopPlay needs the list and rollers still alive, so it runs before teardown.
        _StopPlay(value);
        _InternalsDeallocUninit();   // "uninit"
        base.EndMode(value);
    }

    // Draw Level Success mode.
    public override void Draw(AARect clipRect)
    {
        // The background is drawn first, then the list on top.
        AGR.get().m_pBgManager.Draw(clipRect, 0, 0, true);
        m_pList.Draw(true, clipRect);
    }

    private void _RedrawForm()
    {
        Draw(null);
    }

    // Mode interface to handle events while mode is active.
    public override void HandleEvent(int eCode, int wParam, int dwParam)
    {
        // Event 5 resumes, event 4 suspends, and event 7 is handled like event 1 with key code 5.
        switch (eCode)
        {
            case 5:
                _ResumePlay();
                break;
            case 7:
                wParam = 5;
                goto case 1;
            case 1:
                switch (wParam)
                {
                    case 5:
                    case 6:
                    case 11:
                    case 53:
                        // While rolls are unfinished, the first press jumps to the end; keys 6 and
                        // 11 then leave at once, while 5 and 53 need a second press to leave.
                        if (m_rollsCompleted != AFTER_ROLLS_FINISHED)
                        {
                            _JumpEndAnimation();
                            if (wParam != 6 && wParam != 11)
                            {
                                break;
                            }
                        }
                        _ModeChangeCallback();
                        break;
                    default:
                        break;
                }
                break;
            case 4:
                _SuspendPlay();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Applies one roller step to the record flags; for the score roller it also adds the step's
    /// gain to the total score and reports the total when the end value is reached.
    /// </summary>
    private void UpdateGameData(int roller, int oldValue, int newValue, int endValue)
    {
        int group = AGR.get().m_pScoreManager.Group();
        int level = AGR.get().m_pScoreManager.Level();
        UpdateBestStatField(group, level, roller, newValue, endValue, false, m_pNumRollers[roller].item);
        if (roller == 2)
        {
            PeldaVioData g = AGR.get().m_pGameData;
            // No score is added once rolls are finished; a resize sets this before jumping, so a
            // score that was already counted is not added again.
            if (m_rollsCompleted != AFTER_ROLLS_FINISHED)
            {
                g.AddToTotalScore(group, newValue - oldValue);
            }
            if (!m_isBonusGroup && newValue == m_pNumRollers[roller].endValue)
            {
                g.ReportTotalScore();
            }
        }
    }

    // Jump to last stage of animations.
    private void _JumpEndAnimation()
    {
        // Skipping the transition lets a key press during the opening transition land directly on
        // the final values.
        if (m_modeState == 2)
        {
            m_transition.SkipTransition(this);
        }
        for (int i = 0; i < NUM_ROLLER_TYPES; i++)
        {
            // Each row is revealed and scrolled by its remaining distance, so a row still at its
            // start moves the full range in one call.
            m_pList.ClearItemProperties(m_pNumRollers[i].item, 4096);
            int oldValue = m_pNumRollers[i].curValue;
            m_pNumRollers[i].curValue = m_pNumRollers[i].endValue;
            m_pList.ScrollFieldChoice(m_pNumRollers[i].item, YOU_LEVEL_SUCCESS_FIELD, m_pNumRollers[i].curValue - oldValue);
            UpdateGameData(i, oldValue, m_pNumRollers[i].curValue, m_pNumRollers[i].endValue);
        }

        _StartModeChangeTimer();

        // Stops the rolling sound; the finish sound plays only if the rolls had not already
        // finished, which also skips it on resize.
        AGR.get().m_pSoundManager.StopSound(32, true, false);
        if (!AGR.get().m_bResizingScreen && m_rollsCompleted != AFTER_ROLLS_FINISHED)
        {
            AGR.get().m_pSoundManager.PlaySound(33, 1, true, null, null);
        }
        
        // RS_DONE with m_nCurRoller below the roller count lets the next tick's RS_DONE case set
        // m_nCurRoller and m_rollsCompleted to finished.
        m_rollState = RS_DONE;
        m_pList.Draw(true, null);
        _ClickCallback();

    }

    // Mode Interface for handling time events while mode is active.

    // Main Loop
    public override void _ClickCallback()
    {
        // Check if device is shutting down.
        if (AGR.get().m_bIsAppletShuttingDown)
        {
            return;
        }

		// Check for active/inactive transitions.
        if (m_modeState == 2)
        {
            // While the mode is in transition state, Transition drives each tick.
            m_transition.HandleClickCallback(this);
        }

        // Handle animation and timing events here.
        if (m_modeState == 3)
        {
            m_pList.Animate();

            // Animate stats.
            if (m_nCurRoller < NUM_ROLLER_TYPES)
            {
                PeldaVioTimer timer = AGR.get().m_pTimer;
                NumberRoller nr = m_pNumRollers[m_nCurRoller];

                // Roller delays are checked against freshly updated time, measured from
                // m_nLastRollTime.
                timer.UpdateTime();
                switch (m_rollState)
                {
                    case RS_PRESHOW:
                        if (timer.Elapsed(m_nLastRollTime, nr.delay_preshow))
                        {
                            var p = new AARect();
                            m_nLastRollTime = timer.Time();
                            m_rollState = RS_PREROLL;
                            // Reveals the row and plays the appear particles over its rect once
                            // the preshow delay has passed.
                            m_pList.ClearItemProperties(nr.item, 4096);
                            m_pList.GetItemBRect(nr.item, p);
                            UnityUtils.AddParticleSystem("objects/LevelSuccessItemAppearParticleSystem", p, m_particleSystems);
                        }
                        break;
                    case RS_PREROLL:
                        if (timer.Elapsed(m_nLastRollTime, nr.delay_preroll))
                        {
                            m_nLastRollTime = timer.Time();
                            m_rollState = RS_ROLLING;
                            // Rolling sound 32 loops until the roller reaches its end value or a
                            // jump stops it.
                            AGR.get().m_pSoundManager.PlaySound(32, 1, true, null, null);
                        }
                        break;
                    case RS_ROLLING:
                        if (timer.Elapsed(m_nLastRollTime, nr.interval))
                        {
                            m_nLastRollTime = timer.Time();

                            JLevelsFileReader lfr = AGR.get().m_pLevelsFileReader;
                            int oldValue = nr.curValue;
                            int group = AGR.get().m_pScoreManager.Group();
                            int level = AGR.get().m_pScoreManager.Level();
                            var itemRect = new AARect();
                            // Clamps to the end value when the next step would reach or pass it in
                            // the roller's direction, so the value never overshoots.
                            if (nr.delta >= 0 && nr.curValue + nr.delta >= nr.endValue)
                            {
                                nr.curValue = nr.endValue;
                            }
                            else if (nr.delta < 0 && nr.curValue + nr.delta <= nr.endValue)
                            {
                                nr.curValue = nr.endValue;
                            }
                            else
                            {
                                nr.curValue = nr.curValue + nr.delta;
                            }
                            m_pList.ScrollFieldChoice(nr.item, YOU_LEVEL_SUCCESS_FIELD, nr.delta);

                            // Star particles are centred horizontally in the rolling number's
                            // field, shifted left by NUM_ROLLS pixels.
                            m_pList.GetFieldBRect(nr.item, YOU_LEVEL_SUCCESS_FIELD, itemRect);
                            itemRect.x += itemRect.dx / 2;
                            itemRect.x -= NUM_ROLLS; // offset for text
                            if (m_nCurRoller == 0)
                            {
                                // The star count is compared before and after the step, so
                                // particles and a note fire each time a threshold is crossed, in
                                // either direction.
                                int starCount = lfr.GetNumStarsFromBestTime(group, level, nr.curValue);
                                if (starCount != lfr.GetNumStarsFromBestTime(group, level, oldValue))
                                {
                                    UnityUtils.AddParticleSystem("objects/NewStarParticleSystem", itemRect, m_particleSystems);
                                    AGR.get().m_pSoundManager.PlaySound(m_starSounds[starCount - 1], 1, true, null, null);
                                }
                            }
                            else if (m_nCurRoller == 1)
                            {
                                int starCount = lfr.GetNumStarsFromMinMoves(group, level, nr.curValue);
                                if (starCount != lfr.GetNumStarsFromMinMoves(group, level, oldValue))
                                {
                                    UnityUtils.AddParticleSystem("objects/NewStarParticleSystem", itemRect, m_particleSystems);
                                    AGR.get().m_pSoundManager.PlaySound(m_starSounds[starCount - 1], 1, true, null, null);
                                }
                            }
                            else
                            {
                                int starCount = lfr.GetNumStarsFromHiScore(group, level, nr.curValue);
                                if (starCount != lfr.GetNumStarsFromHiScore(group, level, oldValue))
                                {
                                    UnityUtils.AddParticleSystem("objects/NewStarParticleSystem", itemRect, m_particleSystems);
                                    AGR.get().m_pSoundManager.PlaySound(m_starSounds[starCount - 1], 1, true, null, null);
                                }
                            }

                            // Updates the record marker, and for score the total, on every step,
                            // not just at the end.
                            UpdateGameData(m_nCurRoller, oldValue, nr.curValue, nr.endValue);

                            if (nr.curValue == nr.endValue)
                            {
                                m_rollState = RS_POSTROLL;
                                AGR.get().m_pSoundManager.StopSound(32, true, true);
                                AGR.get().m_pSoundManager.PlaySound(76, 1, true, null, null);
                            }
                        }
                        break;
                    case RS_POSTROLL:
                        // After the post-roll delay, the next roller starts at PRESHOW; after the
                        // third, the finish sound plays and the screen becomes finished.
                        if (timer.Elapsed(m_nLastRollTime, nr.delay_postroll))
                        {
                            m_nLastRollTime = timer.Time();
                            m_nCurRoller++;
                            if (m_nCurRoller == NUM_ROLLER_TYPES)
                            {
                                _StartModeChangeTimer();
                                AGR.get().m_pSoundManager.PlaySound(33, 1, true, null, null);
                                m_rollsCompleted = AFTER_ROLLS_FINISHED;
                                m_rollState = RS_DONE;
                            }
                            else
                            {
                                m_rollState = RS_PRESHOW;
                            }
                        }
                        break;
                    case RS_DONE:
                        // Also reached after _JumpEndAnimation, which leaves m_nCurRoller
                        // unchanged; this case makes the finished state consistent.
                        m_rollsCompleted = AFTER_ROLLS_FINISHED;
                        m_nCurRoller = NUM_ROLLER_TYPES;
                        break;
                    default:
                        break;
                }
            }

            // Animate last line if it wasnt animated earlier.
            if (m_rollState == RS_DONE && !m_pList.ItemIsVisible(PRESS_OK_LEVEL_SUCCESS_ITEM))
            {
                m_pList.ClearItemProperties(PRESS_OK_LEVEL_SUCCESS_ITEM, 4096);
                m_pList.SetItemMotion(PRESS_OK_LEVEL_SUCCESS_ITEM, 0, 0, -340, true, 38, 500);
                m_pList.ResetItemMotion(PRESS_OK_LEVEL_SUCCESS_ITEM);
            }

            // Once animation complete, Flash 'OK' button'.
            if (m_rollState == RS_DONE && !m_pList.ItemIsInMotionOrPending(PRESS_OK_LEVEL_SUCCESS_ITEM) && !m_pList.ItemIsPulsing(PRESS_OK_LEVEL_SUCCESS_ITEM))
            {
                m_pList.SetItemAndBgPulse(PRESS_OK_LEVEL_SUCCESS_ITEM, true);
            }
        }

        // Sounds update on every tick unless the app is shutting down.
        AGR.get().m_pSoundManager.UpdateAllSounds();
    }

    private void _StartModeChangeTimer()
    {
    }

    // Go to next appropreate screen.
    public override void _ModeChangeCallback()
    {
        // The default target is mode 2 with value 0; GetNextAwardScreen may overwrite both
        // entries.
        int[] ret = new int[] { 2, 0 };
        int group = AGR.get().m_pScoreManager.Group();
        int level = AGR.get().m_pScoreManager.Level();

        // Check if device is shutting down.
        if (AGR.get().m_bIsAppletShuttingDown)
        {
            return;
        }

        // Check for first time beaten.
        if (!m_isBonusGroup && AGR.get().m_pGameData.GetNumTimesBeaten(group, level) == 1)
        {
            AGR.get().GetNextAwardScreen(3, 0,
                ret);
        }

        // Switch Mode.
        AGR.get().ResetGameTimersAndManagers(true, false, false, false);
        m_mgr.switchMode(ret[0], ret[1], true);
    }
}
