/*
 * Runs the level splash screen shown before play. Starting the mode loads the instructions, title
 * and background, builds a list of the level name, a separator, wrapped instruction lines, a
 * second separator and a progress item, then starts a transition or goes straight to the active
 * state. While active, each _ClickCallback animates the list, loads the level's images and objects
 * once the list is enabled, swaps the progress text to its second choice and pulses it. A select
 * key or _ModeChangeCallback sets m_modeDuration to zero; a later callback with loading finished
 * switches to m_nNextMode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

class AAModeLevelSplash : AAMode
{
    /// <summary>
    /// Item indices in append order. The instructions take m_nNumInstructionLines items starting at
    /// index 2, so the real index of the second separator and of the progress item grows by that
    /// count minus one.
    /// </summary>
    public const int LEVEL_NAME_LEVEL_SPLASH_ITEM = 0;
    public const int SEPARATOR_1_LEVEL_SPLASH_ITEM = 1;
    public const int INSTRUCTIONS_LEVEL_SPLASH_ITEM = 2;
    public const int SEPARATOR_2_LEVEL_SPLASH_ITEM = 3;
    public const int PROGRESS_BAR_LEVEL_SPLASH_ITEM = 4;

    //======================================================== JList

    private JList m_pList;

    //======================================================== Data

    private string m_pTitleString;

    /// <summary>
    /// Instructions for the current group and level. Set in _LoadResources and cleared in
    /// _UnloadResources.
    /// </summary>
    private string m_pInstructionsString;

    /// <summary>
    /// True until _LoadObjects finishes or a clear/menu key cancels loading. While it is true,
    /// _ClickCallback tries to load and never switches mode.
    /// </summary>
    private bool m_bLoadObjects;

    /// <summary>
    /// Set by clear/menu keys so _ModeChangeCallback skips its own _ClickCallback call.
    /// </summary>
    private bool m_advanceImmediately;

    //======================================================== Transition

    private Transition m_transition;

    //======================================================== Instructions

    private int m_nNumInstructionLines;

    /// <summary>
    /// Mode entered once loading is done and m_modeDuration is zero. It is MODE_ID_PLAY after init,
    /// or 2 after a clear/menu key.
    /// </summary>
    private int m_nNextMode;

    /// <summary>
    /// List animation time when loading ended; the progress item flips 400 units after this.
    /// </summary>
    private int m_nLoadObjectsFinishedTime;

    //========================================================

    public AAModeLevelSplash()
        : base(MODE_ID_LEVEL_SPLASH, AGR.get().m_modeMgr)
    {
        m_pList = null;
        m_pInstructionsString = null;
        m_bLoadObjects = true;
        m_transition = new Transition();
    }

    //==================================================================== Internals

    void _LoadResources()
    {
        m_pInstructionsString = AGR.get().m_pLevelsFileReader.GetInstructions(AGR.get().m_pScoreManager.Group(), AGR.get().m_pScoreManager.Level());
        AGR.get().m_pGameImageManager.LoadObjectImages(null);
        AGR.get().LoadGameSplashBackground(404, false, true);
        // Title is the SZ_LEVEL text, a space, then the group-level number string.
        m_pTitleString = AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_LEVEL) + " " + (AGR.get().m_pLevelsFileReader.GetGroupLevelNumberString(AGR.get().m_pScoreManager.Group(), AGR.get().m_pScoreManager.Level()));
    }

    void _UnloadResources()
    {
        // Only the instructions are dropped here; images are released elsewhere.
        m_pInstructionsString = null;
    }

    void _AppendLevelNameItem()
    {
        // Level name item, index 0, drawn in the HUGE font.
        m_pList.AppendItem(0);
        string str = AGR.get().m_pLevelsFileReader.GetName(AGR.get().m_pScoreManager.Group(), AGR.get().m_pScoreManager.Level());
        m_pList.AppendBasicTextField(256, str, 0, -1, AGR.get().m_pFonts.Get("HUGE"), Dfn.WOOD_SPLASH_TEXT_COLORS, -1, -1);
    }

    void _AppendInstructionsItem()
    {
        PhraseWordWrapper instructionsWordWrapper = new PhraseWordWrapper();
        List<string> instructionsLines = new List<string>();

        // Wrapping starts at 548 and narrows by 54 each pass until at least two lines come out.
        // For example, text that fits on one line at 548 is retried at 494, then 440, and so on.
        int wrapWidth = 548;

        int check;
        for(;;)
        {
            instructionsWordWrapper.ClearPhrases();
            instructionsWordWrapper.Init(instructionsLines, AGR.get().m_pFonts.Get("SMALL"), wrapWidth);
            instructionsWordWrapper.WrapString(m_pInstructionsString);

            if(instructionsLines.Count > 1)
                break;

            wrapWidth -= 54;

            // Stops at zero width, so the loop ends even if the text never splits into two lines.
            if(wrapWidth <= 0)
                break;
        }

        // Holds only when the loop ended by reaching two or more lines.
        Debug.Assert(instructionsLines.Count > 1);

        m_pList.SetVectorReserveSizes(instructionsLines.Count,1,0);
	    for(check = 0; check < instructionsLines.Count; ++check)
	    {
		    // Each wrapped line becomes its own list item, which is why later item indices depend
		    // on the line count.
		    m_pList.AppendItem(0);
		    m_pList.AppendBasicTextField(256, instructionsLines[check], 0, -1, null, null, -1, -1);
	    }
        // Kept so _BuildList and _ClickCallback can compute the shifted indices.
        m_nNumInstructionLines = instructionsLines.Count;
    }

    void _AppendProgressBarItem()
    {
        int nTextColorsIndex = 0;
        // Zero tasks for now; _LoadObjects resets the bar with the real task count.
        AGR.get().m_pProgressBar.Reset(0);
        AGR.get().m_pProgressBar.SetMeasurements(0, 13, 8, Dfn.PROGRESS_BAR_FOREGROUND_WIDTH, 8, 4, 4);
        AGR.get().m_pProgressBar.SetBRects();
        AGR.get().m_pListHelper.AppendItem(m_pList, 0, nTextColorsIndex, null);
        // Two choices: the loading text at choice 0, selected first, and text 1001 at choice 1,
        // which _ClickCallback scrolls to after loading.
        m_pList.AppendChoiceListField(256);
        m_pList.AppendTextFieldChoice(256, AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_LOADING), 0, -1, null, Dfn.LIGHT_HORZ_BOARD_NORMAL_TEXT_COLORS, -1, -1);
        m_pList.AppendTextFieldChoice(256, AGR.get().m_pTxtMgr.Txt(1001), 0, -1, null, Dfn.DARK_HORZ_BOARD_TEXT_COLORS, -1, -1);
        m_pList.SelectFieldChoice(0);
    }

    void _BuildList()
    {
        int titleBgGroup = 0;
        int listBgGroup = 2;
        m_pList = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager,
                                                         JListLayout.NO_SELECTOR, m_pTitleString, JListHelper.NO_LS,
                                                         titleBgGroup, JListHelper.NO_LS, listBgGroup, JListHelper.NO_LS,
                                                         0, true, null, -1, null);
        m_pList.SetMargins(Dfn.DEF_LIST_MARGIN_LEFT_SPLASH, Dfn.DEF_LIST_MARGIN_RIGHT_SPLASH, Dfn.LIST_SEPARATOR_WIDTH, Dfn.DEF_LIST_MARGIN_TOP, Dfn.DEF_LIST_MARGIN_BOTTOM, Dfn.PULSE_EXTRA_WIDTH, Dfn.PULSE_EXTRA_HEIGHT);

        _AppendLevelNameItem();

        m_pList.AppendItem(0);
        // First separator, item 1.
        m_pList.AppendBasicSeparatorField(0xff00ff, 60);

        _AppendInstructionsItem();
        // One background object spans all instruction items. With 3 lines it covers items 2 to 4.
        AGR.get().m_pListHelper.AppendMultiItemBgObject(m_pList, INSTRUCTIONS_LEVEL_SPLASH_ITEM, INSTRUCTIONS_LEVEL_SPLASH_ITEM + m_nNumInstructionLines - 1);

        m_pList.AppendItem(0);
        // Second separator, at index 2 plus the line count.
        m_pList.AppendBasicSeparatorField(0xff00ff, 68);

        // Progress item, at index PROGRESS_BAR_LEVEL_SPLASH_ITEM plus lines minus 1.
        _AppendProgressBarItem();

        // Rects are set only after every item has been appended.
        m_pList.SetBRects();

        // When the list is rebuilt for a screen resize, the level name's motion is not restarted.
        if (!AGR.get().m_bResizingScreen)
        {
            m_pList.SetItemMotion(LEVEL_NAME_LEVEL_SPLASH_ITEM, 0, -684, 0, true, 38, 500);
            m_pList.ResetObjectAnimationAndMotion();
        }
    }

    void _InternalsAllocInit()
    {
        // Reset on every start so each visit to the splash loads the level once.
        m_bLoadObjects = true;
        m_nNextMode = MODE_ID_PLAY;

        _LoadResources();
        _BuildList();
    }

    void _InternalsDeallocUninit()
    {
        AGR.get().DeleteBgMgrLayers();
        if (AGR.get().m_pListHelper != null)
            AGR.get().m_pListHelper.DeleteImages();
        if (m_pList != null)
            m_pList.ReleaseObjects();
        m_pList = null;

        _UnloadResources();
    }

    void _StartAction()
    {
        // During a resize the sound plays only if the saved state was transition-in.
        if (!AGR.get().m_bResizingScreen || AGR.get().m_saveValues[2] == STATE_TRANSITION_IN)
        {
            AGR.get().m_pSoundManager.PlaySound(JSoundManager.SND_ADVANCE_AFTER_SCORE_COUNTING, JSoundManager.PLAY_ONCE, true, null, null);
        }

        m_pList.StartAnimation();
        _StartModeChangeTimer();
    }

    //==================================================================== Transition

    public override void TransitionFinished()
    {
        _StartAction();
    }

    //==================================================================== Play Control

    void _StartPlay()
    {
        AGR.get().SetOverlayButtonInfo(true, AGR.OB_PAUSE, AGR.OM_PAUSE, false, AGR.OB_NULL, AGR.OM_NULL);
		
        // Drawn once before any transition begins.
        _RedrawForm();

         // For fast transitions, handle it in the first called to _ClickCallback

        if (AGR.get().m_bResizingScreen || AGR.get().m_disableTransitions)
        {
            m_modeState = STATE_ACTIVE;
            _StartAction();
        }
        else
        {
            m_modeState = STATE_TRANSITION_IN;
        }

        // The first callback either advances the transition or starts animating and loading.
        _ClickCallback();
    }

    void _PauseLists()
    {
        if (m_pList != null)
            m_pList.PauseAnimation();
    }

    void _UnpauseLists()
    {
        if (m_pList != null)
            m_pList.UnpauseAnimation();
    }

    void _StopPlay(int nextMode)
    {
        // Sounds keep playing only when resizing while loading is still pending.
        if (!AGR.get().m_bResizingScreen || !m_bLoadObjects)
            AGR.get().m_pSoundManager.StopAll();
        m_mgr.cancelTimers();

        if (AGR.get().m_bResizingScreen)
        {
            // On resize the current mode is saved if loading is unfinished, so the splash
            // restarts; otherwise play mode is saved.
            AGR.get().m_saveValues[0] = m_bLoadObjects ? m_id : MODE_ID_PLAY;
            AGR.get().m_saveValues[2] = m_modeState;
        }
    }

    void _SuspendPlay()
    {
        m_mgr.cancelTimers();

        _PauseLists();
    }

    void _ResumePlay()
    {
        // Resuming mid-transition jumps to its end, then runs a callback.
        if (m_modeState == STATE_TRANSITION_IN)	//If we are still transitioning the immediately skip to completion of transition
        {
            m_transition.SkipTransition(this);
            _ClickCallback();
        }
        else
        {
            // If loading is pending, redraw and continue the splash; if not, go straight to the
            // mode change.
            if (m_bLoadObjects)
            {
                _RedrawForm();
                _UnpauseLists();

                _StartModeChangeTimer();
                _ClickCallback();
            }
            else
            {
                _UnpauseLists();

                _ModeChangeCallback();
            }
        }
    }

    //==================================================================== AAMode Overrides

    public override void StartMode(int value)
    {
        base.StartMode(value);
        // Internals are built after the base start and before play starts.
        _InternalsAllocInit();
        _StartPlay();
    }

    public override void EndMode(int value)
    {
        // Play is stopped first so the resize save sees the current state before teardown.
        _StopPlay(value);
        _InternalsDeallocUninit();
        base.EndMode(value);
    }

    public override void Draw(AARect clipRect)
    {
        // Background first, then the list on top.
        AGR.get().m_pBgManager.Draw(clipRect, 0, 0, true);
        m_pList.Draw(true, clipRect);
    }

    void _RedrawForm()
    {
        Draw(null);
    }

    void _LoadObjects()
    {
	    int level,group;
	    int numLoadObjectMg,numLoadMg,numTasks;

	    group = AGR.get().m_pScoreManager.Group();
	    level = AGR.get().m_pScoreManager.Level();

	    AGR.get().m_pGameImageManager.UnloadObjectImages(1);

	    AGR.get().m_pLevelsFileReader.SetLoadObjectImageMask(group, level, AGR.get().m_pGameImageManager);
	    numLoadObjectMg = AGR.get().m_pGameImageManager.GetNumLoadObjectImages();

	    numLoadMg = AGR.get().m_pObjectManager.GetNumLoadTasks( AGR.get().m_pLevelsFileReader, group, level, AGR.get().m_bLoadNewGame);

	    // Task total is object images plus object load tasks plus 1 for the final step. For
	    // example, 12 images and 5 tasks give 18, with the last one ticked at the end.
	    numTasks = numLoadObjectMg + numLoadMg + 1;
	    AGR.get().m_pProgressBar.Reset(numTasks);
	    AGR.get().m_pGameImageManager.LoadObjectImages(AGR.get().m_pProgressBar);

        AGR.get().SetObjectAndScoreMgrBRects(group, level);
        // A new game loads the level fresh. Otherwise the level is loaded, then the two-argument
        // Load runs, and its false result raises FileLoadException.
        if (AGR.get().m_bLoadNewGame)
        {
            AGR.get().m_pObjectManager.Load(AGR.get().m_pLevelsFileReader,group,level,true,AGR.get().m_pProgressBar);
        }
        else
        {
            AGR.get().m_pObjectManager.Load(AGR.get().m_pLevelsFileReader,group,level,false,AGR.get().m_pProgressBar);
            if (!AGR.get().m_pObjectManager.Load(AGR.get().m_pLevelsFileReader, AGR.get().m_pProgressBar))
            {
                throw new System.IO.FileLoadException();
            }
        }
	    AGR.get().m_pProgressBar.IncrementNumTasksDone(1);

        m_bLoadObjects = false;
        // Finish time is recorded so the progress item flips after a delay.
        m_nLoadObjectsFinishedTime = m_pList.GetAnimationTime();
    }

    //==================================================================== Event Handling

    public override void HandleEvent(int eCode, int wParam, int dwParam)
    {
	    switch(eCode)
	    {
	    case JUP_VIRTUAL_KEY_RESUME:
		    _ResumePlay();
		    break;
	    case JTP_BUTTONPRESSED: 
		    // A touch button press is handled as the select key.
		    wParam = KeyPad.AVK_SELECT;
		    goto case JUP_KEYPRESSED; //FALLTHROUGH
	    case JUP_KEYPRESSED:
		    switch(wParam)
		    {
		    case KeyPad.AVK_CLR:
		    case KeyPad.AVK_MENU:
			    // While still loading, this only cancels loading; once objects exist, the game
			    // timers and managers are reset instead.
			    if(m_bLoadObjects)
				    m_bLoadObjects = false;
			    else
			    {
				    AGR.get().ResetGameTimersAndManagers(true,true,true,false);
			    }
			    m_nNextMode = 2;
                m_advanceImmediately = true;
			    _ModeChangeCallback();
			    break;
		    case KeyPad.AVK_5:
		    case KeyPad.AVK_SELECT:
			    // Select requests the mode change; the switch still waits for loading.
			    _ModeChangeCallback();
			    break;
		    default:
			    break;
		    }
		    break;
	    case JUP_VIRTUAL_KEY_SUSPEND:
		    _SuspendPlay();
		    break;
	    default:
		    break;
	    }
    }

    //==================================================================== Callbacks

    public override void _ClickCallback()
    {
        if (AGR.get().m_bIsAppletShuttingDown)
            return;

	    // Uses two separate ifs, so if the transition handler leaves the mode active, the active
	    // branch runs in the same call.
	    if(m_modeState == STATE_TRANSITION_IN)
		    m_transition.HandleClickCallback(this);

	    if(m_modeState == STATE_ACTIVE)
	    {
		    // Enabled state is read before Animate; loading runs only if the list was enabled both
		    // before and after animating.
		    bool bWasEnabled = m_pList.Enabled();
            if (m_pList != null)
                m_pList.Animate();

		    if(m_bLoadObjects && bWasEnabled && m_pList.Enabled())
			    _LoadObjects();

            // Real progress item index. With 3 instruction lines, 4 + 3 - 1 = 6.
            int ditemGridOffsetItemNum = PROGRESS_BAR_LEVEL_SPLASH_ITEM + m_nNumInstructionLines - 1;
		    // 400 animation units after loading, show choice 1 and reverse the item's background
		    // animation.
		    if(!m_bLoadObjects && m_pList.GetSelectedFieldChoice(ditemGridOffsetItemNum,0) == 0 && m_pList.AnimationTimeElapsed(m_nLoadObjectsFinishedTime, 400))
		    {
			    m_pList.ScrollFieldChoice(ditemGridOffsetItemNum, 1);
			    m_pList.ReverseItemBgAnimation(ditemGridOffsetItemNum);
		    }

		    // Pulsing starts once the reversed background finishes; the ItemIsPulsing check keeps
		    // it from restarting.
		    if(!m_bLoadObjects && m_pList.GetSelectedFieldChoice(ditemGridOffsetItemNum,0) == 1 && m_pList.IsItemBgAnimationComplete(ditemGridOffsetItemNum) && !m_pList.ItemIsPulsing(ditemGridOffsetItemNum))
		    {
			    m_pList.SetItemAndBgPulse(ditemGridOffsetItemNum, true);
		    }

		    // The switch happens only after loading is done and a mode change has zeroed the
		    // duration.
		    if(!m_bLoadObjects && m_modeDuration == 0)
            {
				m_mgr.switchMode(m_nNextMode,0,true);
            }
	    }
    }

    //==================================================================== Timer

    void _StartModeChangeTimer()
    {
    }

    public override void _ModeChangeCallback()
    {
        if (AGR.get().m_bIsAppletShuttingDown)
            return;

	    // A mode change request ends any running transition at once.
	    if(m_modeState == STATE_TRANSITION_IN)
		    m_transition.SkipTransition(this);

        if (m_pList != null)
            m_pList.Enable();
	    // A zero duration is the signal _ClickCallback waits for before switching mode.
	    m_modeDuration = 0;

        if (!m_advanceImmediately)
            _ClickCallback();
    }
}
