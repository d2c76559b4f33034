/*
 * Runs the in-level play mode: it draws the level, routes key and pointer input, and manages the
 * pause menu, peek mode, tips, timers and a local ad dialog, with most shared state held on the
 * AGR singleton. StartMode builds the menu and dialog, restores state saved before a screen
 * resize, and then either starts the action or waits in STATE_TRANSITION_IN until
 * TransitionFinished. Each _ClickCallback call reconciles the requested pause-menu state, advances
 * timers and animation, and checks for a win or a death. Input arrives through HandleEvent and
 * goes to the ad dialog, then the pause menu, then gameplay, in that order of priority. EndMode
 * saves or erases the game and writes view state into m_saveValues slots 0 to 4 for the next
 * StartMode.
 */
using System;

using UnityEngine;

class AAModePlay : AAMode, IDrawable
{
    /// <summary>
    /// Indices of the pause menu items. They match only because _InternalsAllocInit appends the
    /// items in this exact order, so adding or moving an item means updating these values,
    /// NUM_PAUSE_MENU_ITEMS and the switch in _HandlePauseMenuSelectEvent together.
    /// </summary>
    public const int RESUME_PAUSE_MENU_ITEM = 0;
    public const int RESTART_PAUSE_MENU_ITEM = 1;
    public const int PEEK_MODE_PAUSE_MENU_ITEM = 2;
    public const int VOLUME_PAUSE_MENU_ITEM = 3;
    public const int TIPS_PAUSE_MENU_ITEM = 4;
    public const int HELP_PAUSE_MENU_ITEM = 5;
    public const int EXIT_PAUSE_MENU_ITEM = 6;
    public const int NUM_PAUSE_MENU_ITEMS = 7;
    /// <summary>
    /// Horizontal alignment values passed to the list helper and to the volume and tips items; the
    /// right-field value is also OR-ed into the list's title style.
    /// </summary>
    public const int PAUSE_MENU_HA = 0;
    public const int PAUSE_MENU_LEFT_FIELD_HA = 0;
    public const int PAUSE_MENU_RIGHT_FIELD_HA = 512;
    /// <summary>
    /// Created in _InternalsAllocInit and released and nulled in _InternalsDeallocUninit, so it is
    /// only usable between StartMode and EndMode.
    /// </summary>
    private JList m_pPauseMenu = null;
    private JList m_localAdDialog = null;
    /// <summary>
    /// m_bPauseMenuActive is the menu's current state and m_bActivatePauseMenu the requested one.
    /// Key handlers only flip the request, and _ClickCallback applies it through _PausePlay or
    /// _UnpausePlay when the two differ.
    /// </summary>
    private bool m_bPauseMenuActive = false;
    /// <summary>
    /// Only ever set to false in this class, but _StopPlay still reads it when it saves whether the
    /// menu should reopen after a resize.
    /// </summary>
    private bool m_bActivatePauseMenuAfterTransition = false;
    /// <summary>
    /// Set by _HandleTipActivated and _StartOrUnpauseTimers; when a tip ends, _ClickCallback
    /// unpauses the main timer only if this is true, so a timer that was already paused stays
    /// paused.
    /// </summary>
    private bool m_bUnpauseAfterTip = true;
    private bool m_bActivatePauseMenu = false;
    private bool m_bPeekModeActive = false;
    /// <summary>
    /// Records which label m_pPeekModeItemText currently holds, so _PausePlay rebuilds the peek
    /// item only after peek mode has changed.
    /// </summary>
    private bool m_bPeekModeActiveTextLoaded = false;
    private bool m_saveOnMenuClose = false;
    private bool m_localAdDialogActive = false;
    /// <summary>
    /// Fixed 30-character buffer that receives the peek or play label through Util.StrCpy and is
    /// then handed to the menu as the peek item's text.
    /// </summary>
    private char[] m_pPeekModeItemText = new char[30];
    /// <summary>
    /// Score-manager time captured when play starts or restarts; _UpdateGameData subtracts it to
    /// get the time played in this session.
    /// </summary>
    private int m_nGameStartTime = 0;
    /// <summary>
    /// The direction key whose press started window motion in peek mode. Only a release of that
    /// same key stops the motion, and 0 means none is held.
    /// </summary>
    private int m_nPeekModeKeyPressed = 0;
    private string m_pauseMenuTitleString = null;
    private EasterEggs _eastereggs = new EasterEggs();
    private Transition m_transition = null;
    /// <summary>
    /// Set on a pointer press and cleared on the next press. In peek mode, a release with this set
    /// and no drag leaves peek mode.
    /// </summary>
    private bool m_sendSelectKey = false;
    /// <summary>
    /// Makes sure a single press-drag gesture produces at most one direction or menu key, and only
    /// after the drag covers a distance of 40.
    /// </summary>
    private bool m_movedOnDrag = false;
    /// <summary>
    /// Pointer event and output value from the last press or drag on a menu. _HandleMenuEvent uses
    /// them to reset a decoration arrow's scale once the pointer moves off it.
    /// </summary>
    private int[] m_pressedOutputValue = new int[1];
    private int m_pressedPointerEvent = 0;

    /// <summary>
    /// Registers as MODE_ID_PLAY with the shared mode manager; everything else is built later in
    /// StartMode.
    /// </summary>
    public AAModePlay() : base(MODE_ID_PLAY, AGR.get().m_modeMgr){
        m_transition = new Transition();
    }

    public void AddLayer(object data, AARect rect, int properties){
    }
	
    /// <summary>
    /// Target and background images are reloaded here only on return from MODE_ID_PAUSE_MENU
    /// without a resize, because _UnloadResources drops them on every exit that is not a resize.
    /// The window rect is always widened to include the scoreboard.
    /// </summary>
    protected void _LoadResources(){
        if (!AGR.get().m_bResizingScreen && AGR.get().m_ePreviousModeID == MODE_ID_PAUSE_MENU){
            //load targets
            AGR.get().m_pLevelsFileReader.SetLoadObjectImageMask(AGR.get().m_pScoreManager.Group(),
                                                      AGR.get().m_pScoreManager.Level(), AGR.get().m_pGameImageManager);
            AGR.get().m_pGameImageManager.LoadObjectImages(null);

            //load bg's
            AGR.get().m_pLevelsFileReader.LoadBgInfo(AGR.get().m_pScoreManager.Group(),
                                                     AGR.get().m_pScoreManager.Level(), AGR.get().m_pObjectManager);
        }

        //window's rect is window and scoreboard's rect
        AGR.get().m_sWindowRect.RectSet(AGR.get().m_sWindowAndScoreboardRect);
    }

    /// <summary>
    /// Skipped during a screen resize so the level's images stay loaded while the mode is rebuilt
    /// at the new size.
    /// </summary>
    protected void _UnloadResources() {
        if (!AGR.get().m_bResizingScreen) {
            //unload targets
            AGR.get().m_pGameImageManager.UnloadObjectImages(1);

            //unload bg images
            AGR.get().m_pObjectManager.UnloadBgImage(true);
        }
    }
    
    /// <summary>
    /// Greys out Restart once the last coin has been collected, so a finished level cannot be
    /// replayed from the menu; _PausePlay runs this again each time the menu opens.
    /// </summary>
    protected void _SetRestartItemProperties() {
        if (AGR.get().m_pObjectManager.GotLastCoin())
            m_pPauseMenu.SetItemProperties(RESTART_PAUSE_MENU_ITEM, JList.FF_PROPERTY_INACTIVE);
        else
            m_pPauseMenu.ClearItemProperties(RESTART_PAUSE_MENU_ITEM, JList.FF_PROPERTY_INACTIVE);
    }

    /// <summary>
    /// Greys out the peek item whenever the object manager disallows peek mode at that moment.
    /// </summary>
    protected void _SetPeekModeItemProperties() {
        if (!AGR.get().m_pObjectManager.AllowPeekMode())
            m_pPauseMenu.SetItemProperties(PEEK_MODE_PAUSE_MENU_ITEM, JList.FF_PROPERTY_INACTIVE);
        else
            m_pPauseMenu.ClearItemProperties(PEEK_MODE_PAUSE_MENU_ITEM, JList.FF_PROPERTY_INACTIVE);
    }

    /// <summary>
    /// While peek mode is on, the item offers a way back to play; otherwise it offers peek mode.
    /// </summary>
    protected void _SetPeekModeItemText() {
        m_bPeekModeActiveTextLoaded = m_bPeekModeActive;
        if (m_bPeekModeActive)
            Util.StrCpy(m_pPeekModeItemText, AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_PLAY_MODE));
        else
            Util.StrCpy(m_pPeekModeItemText, AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_PEEK_MODE));
    }

    /// <summary>
    /// Builds the pause menu and the ad dialog and chooses the starting state from three cases: a
    /// resize restores m_saveValues, a return from MODE_ID_PAUSE_MENU reopens the menu on Help, and
    /// a fresh start begins with the menu closed on Resume.
    /// </summary>
    protected void _InternalsAllocInit(){
        //constructor variables
        int listStyle = 1;
        int titleBgStyle = 0;
        int titleOnBorder = 8;

        // On return from the help mode an hourglass covers the window while the images reload.
        if (!AGR.get().m_bResizingScreen && AGR.get().m_ePreviousModeID == MODE_ID_PAUSE_MENU) {
            // clear window
            AAImage.DrawCenteredImage(
                ResDefs.IDB_HOURGLASS, AGR.get().m_sWindowRect, true);
        }

        //load images
        _LoadResources();
        
        // build pause menu
        m_pauseMenuTitleString = AGR.get().m_pLevelsFileReader.GetGroupLevelNumberString(AGR.get().m_pScoreManager.Group(), AGR.get().m_pScoreManager.Level()) + " " + AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_PAUSED);
        // The title joins the group and level number string with the paused text.
        m_pPauseMenu = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, this, JListLayout.NO_SELECTOR, m_pauseMenuTitleString, 
         listStyle, titleBgStyle, JListHelper.NO_LS, 
         JListHelper.NO_LS, JListHelper.NO_LS, 
         PAUSE_MENU_RIGHT_FIELD_HA | titleOnBorder, true, null, -1, 
         null);
        
        
        // Items must be appended in the order of the *_PAUSE_MENU_ITEM constants, since selection
        // handling compares item indices against them.
        m_pPauseMenu.SetMargins(16, 32, 16, 16);
        m_pPauseMenu.SetSeparations(16, 44, 24);
        m_pPauseMenu.AppendItem(JList.FF_ITEM_NORMAL);
        m_pPauseMenu.AppendBasicTextField(PAUSE_MENU_HA, 
                AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_RESUME), 
                JList.FF_PROPERTY_NORMAL, -1, null,
                null, -1, -1);
        m_pPauseMenu.AppendItem(JList.FF_ITEM_NORMAL);
        m_pPauseMenu.AppendBasicTextField(PAUSE_MENU_HA, 
                AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_RESTART), 
                JList.FF_PROPERTY_NORMAL, -1, null,
                null, -1, -1);
        // Properties can only be set once the item exists, so each property call follows the
        // append for its item.
        _SetRestartItemProperties();

        // Peek mode carries over from AGR only across a resize or a return from help, and only
        // while it is still allowed; when it is lost, tips are unblocked again, because
        // _ActivatePeekMode(true) blocked them.
        if (AGR.get().m_bResizingScreen || AGR.get().m_ePreviousModeID == MODE_ID_PAUSE_MENU){
            if (AGR.get().m_bPeekModeActive){
                m_bPeekModeActive = AGR.get().m_pObjectManager.AllowPeekMode();
                if (!m_bPeekModeActive)
                    AGR.get().m_pTipManager.BlockTips(false);
            }
            else
                m_bPeekModeActive = false;
        }
        else
            m_bPeekModeActive = false;

        // The text must be loaded into the buffer before the field is appended, because the field
        // is given the buffer itself.
        _SetPeekModeItemText();
        m_pPauseMenu.AppendItem(JList.FF_ITEM_NORMAL);
        m_pPauseMenu.AppendBasicTextField(PAUSE_MENU_HA, m_pPeekModeItemText,
                JList.FF_PROPERTY_NORMAL, -1, null,
                null, -1, -1);
        _SetPeekModeItemProperties();

        AGR.get().AppendVolumeMenuItem(m_pPauseMenu, JList.FF_ITEM_NORMAL, JList.FF_PROPERTY_NORMAL, PAUSE_MENU_RIGHT_FIELD_HA, PAUSE_MENU_RIGHT_FIELD_HA);
        AGR.get().AppendTipsMenuItem(m_pPauseMenu, JList.FF_ITEM_NORMAL, JList.FF_PROPERTY_NORMAL, PAUSE_MENU_RIGHT_FIELD_HA, PAUSE_MENU_RIGHT_FIELD_HA);
        m_pPauseMenu.AppendItem(JList.FF_ITEM_NORMAL);
        m_pPauseMenu.AppendBasicTextField(PAUSE_MENU_HA, 
                AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_HELP), 
                JList.FF_PROPERTY_NORMAL, -1, null,
                null, -1, -1);

        // Exit is the last item. When the file system is full its label leaves out saving.
        m_pPauseMenu.AppendItem(JList.FF_ITEM_NORMAL);

        m_pPauseMenu.AppendBasicTextField(PAUSE_MENU_HA, 
                AGR.get().m_bFileSystemFull ? AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_EXIT) : AGR.get().m_pTxtMgr.Txt(TextMgr.SZ_EXIT_AND_SAVE), 
                JList.FF_PROPERTY_NORMAL, -1, null,
                null, -1, -1);

        // Recomputes the item rectangles after all items exist; _PausePlay repeats this after it
        // resets the peek item.
        m_pPauseMenu.SetBRects();

        // Selection follows the same three cases as peek mode: after a resize the saved index,
        // after help the Help item, and otherwise Resume.
        if (AGR.get().m_bResizingScreen)
            m_pPauseMenu.SelectItem(AGR.get().m_saveValues[1]);
        else if (AGR.get().m_ePreviousModeID == MODE_ID_PAUSE_MENU)
            m_pPauseMenu.SelectItem(HELP_PAUSE_MENU_ITEM);
        else
            m_pPauseMenu.SelectItem(RESUME_PAUSE_MENU_ITEM);

        //build local ad dialog
        m_localAdDialog = AGR.get().BuildLocalAdPopupDialog(AGR.get().m_bResizingScreen ? AGR.get().m_saveValues[4] : 0);
        // Slot 3 says whether the ad dialog was open before the resize and slot 4 holds its
        // selected item; on any other start the dialog begins closed on item 0.
        m_localAdDialogActive = AGR.get().m_bResizingScreen && AGR.get().m_saveValues[3] > 0;

        // Clears any old key sequences before registering the single unlock sequence for this
        // session; matches are reported through EasterEggCallback.
        _eastereggs.Reset();
        _eastereggs.AddLock("LLRRLLRRUDUD", this);

        // Large-font game objects are set up only on a fresh entry; after a resize or a return
        // from help the object manager keeps the ones it already has.
        if (!AGR.get().m_bResizingScreen && AGR.get().m_ePreviousModeID != MODE_ID_PAUSE_MENU)
            AGR.get().m_pObjectManager.SetGraphicalObjects(
                AGR.get().m_pFonts.Get("LARGE"), true, false);

        //initial menu activation and deactivation
        m_bPauseMenuActive = (AGR.get().m_bResizingScreen && AGR.get().m_saveValues[0] > 0) || 
                                (!AGR.get().m_bResizingScreen && AGR.get().m_ePreviousModeID == MODE_ID_PAUSE_MENU);
        m_bActivatePauseMenuAfterTransition = false;
        // The menu opens at start if slot 0 was set before a resize, or on return from help
        // without a resize. The request flag is set to the same value so that _ClickCallback does
        // not toggle it at once.
        m_bActivatePauseMenu = m_bPauseMenuActive;
        m_nPeekModeKeyPressed = 0;
        // With the menu closed, its game objects are deactivated so they stay hidden during play.
        if (!m_bPauseMenuActive)
            m_pPauseMenu.CheckSetGameObjectsActive(false);
    }

    /// <summary>
    /// One key string forces a win, and the other shows tip 0 and unlocks all levels, but only
    /// while the player is not about to die.
    /// </summary>
    override public void EasterEggCallback(string keyString) {
        //force a win
        if (keyString.CompareTo("RRLLRRLLDUDU") == 0) {
            // A forced win before the timer ever ran would skip the play count that
            // _StartMainTimer records, so the count is incremented here instead.
            if (!AGR.get().m_pTimer.Started() && AGR.get().m_pTimer.IsFirstTimeStarted()) {
                // increment times played stat
                AGR.get().m_pGameData.IncrementNumTimesPlayed(AGR.get().m_pScoreManager.Group(), AGR.get().m_pScoreManager.Level());
            }
            AGR.get().m_pObjectManager.ForceWin();
        }
        else if (keyString.CompareTo("LLRRLLRRUDUD") == 0 && !AGR.get().m_pObjectManager.WillBeDead()){
            AGR.get().m_pObjectManager.ActivateTip(0);
            AGR.get().m_pGameData.SetUnlockAllLevels(true);
        }
    }

    /// <summary>
    /// Teardown mirrors _InternalsAllocInit: the key sequences, background layers and list images
    /// go first, then both lists release their objects and are nulled, and the images are unloaded
    /// last.
    /// </summary>
    protected void _InternalsDeallocUninit(int nextMode){
        //delete layers
        _eastereggs.Reset();

        AGR.get().DeleteBgMgrLayers();

        if (AGR.get().m_pListHelper != null)
            AGR.get().m_pListHelper.DeleteImages();

        if (m_localAdDialog != null)
            m_localAdDialog.ReleaseObjects();

        if (m_pPauseMenu != null)
            m_pPauseMenu.ReleaseObjects();

        m_localAdDialog = null;
        m_pPauseMenu = null;;

        _UnloadResources();
    }

    /// <summary>
    /// Order matters: base setup first, then menu and dialog construction, then _StartPlay, which
    /// draws and may start the action at once.
    /// </summary>
    override public void StartMode(int value){
        base.StartMode(value);
        _InternalsAllocInit();
        _StartPlay();
    }

    /// <summary>
    /// _StopPlay runs first because it reads the pause menu and ad dialog selections into
    /// m_saveValues before _InternalsDeallocUninit nulls them.
    /// </summary>
    override public void EndMode(int value){
        _StopPlay(value);
        _InternalsDeallocUninit(value);
        base.EndMode(value);
    }

    /// <summary>
    /// Draws only the pause menu, over the scene that is already on screen.
    /// </summary>
    void DarkenBgAndDrawPauseMenu(AARect clipRect)
    {
        m_pPauseMenu.Draw(true, clipRect);
    }

    /// <summary>
    /// Layers from back to front: the play scene, then the pause menu if it is open, then the ad
    /// dialog on top.
    /// </summary>
    override public void Draw(AARect clipRect)
    {
        DrawableDraw(clipRect, 0, 0);

        if (m_bPauseMenuActive)
        {
            m_pPauseMenu.Draw(true, clipRect);
        }

        if (m_localAdDialogActive)
        {
            m_localAdDialog.Draw(true, clipRect);
        }
    }
 
    /// <summary>
    /// A null rect means the whole screen. The background is drawn first, then the level objects,
    /// then the score board.
    /// </summary>
    public void DrawableDraw(AARect rect, int wCToSCX, int wCToSCY)
    {
        if (rect == null)
            rect = AGR.get().m_sScreenRect;

        //bg image and manager
        AGR.get().m_pBgManager.Draw(rect, 0, 0, true);
        //object manager
        AGR.get().m_pObjectManager.Draw(true);
        //score manager
        AGR.get().m_pScoreManager.Draw(rect);
    }

    /// <summary>
    /// Animation state paused here is kept and resumed by _UnpauseLists when play resumes from
    /// suspension.
    /// </summary>
    protected void _PauseLists()
    {
        if (m_localAdDialog != null)
            m_localAdDialog.PauseAnimation();

        if (m_pPauseMenu != null)
            m_pPauseMenu.PauseAnimation();
    }

    protected void _UnpauseLists()
    {
        if (m_localAdDialog != null)
            m_localAdDialog.UnpauseAnimation();

        if (m_pPauseMenu != null)
            m_pPauseMenu.UnpauseAnimation();
    }

    /// <summary>
    /// The play count is incremented only when the timer reports its first start, so pausing and
    /// resuming does not count as a new play.
    /// </summary>
    private void _StartMainTimer()
    {
        //update stats
        if (AGR.get().m_pTimer.IsFirstTimeStarted())
        {
            int group = AGR.get().m_pScoreManager.Group();
            int level = AGR.get().m_pScoreManager.Level();

            AGR.get().m_pGameData.IncrementNumTimesPlayed(group, level);
        }

        //start timer
        AGR.get().m_pTimer.Start();
    }

    /// <summary>
    /// Starts the timer the first time, so the stats in _StartMainTimer run once; on later calls it
    /// only unpauses.
    /// </summary>
    private void _StartOrUnpauseMainTimer()
    {
        if (!AGR.get().m_pTimer.Started())
            _StartMainTimer();
        else
            AGR.get().m_pTimer.Unpause();
    }

    /// <summary>
    /// Adds the session's play time to the level total. Both times are rounded to the nearest ten
    /// before they are subtracted: a start of 104 and an end of 1236 give 124 - 10 = 114. The total
    /// score is reported on restart or death outside bonus groups, and the result is logged to
    /// analytics once per level attempt.
    /// </summary>
    private void _UpdateGameData(bool restartPlay)
    {
        //get data
        JScoreManager scoreManager = AGR.get().m_pScoreManager;
        PeldaVioData gameData = AGR.get().m_pGameData;
        int group = scoreManager.Group();
        int level = scoreManager.Level();
        // level stats
        int timePlayed = (AGR.get().m_pScoreManager.Time() + 5)/10 - (m_nGameStartTime + 5)/10;
        bool died = AGR.get().m_pObjectManager.WillBeDead();
        bool won = AGR.get().m_pObjectManager.GotLastCoin();

        //update stats
        gameData.AddToTotalTime(group, level, timePlayed);

        if (restartPlay || died){
            if (!AGR.get().m_pLevelsFileReader.IsBonusGroup(group)){
                // report total score
                gameData.ReportTotalScore();
            }
        }

        //report stats to google analytics
        if (AGR.get().m_googleAnalytics != null && !scoreManager.Logged()){
            // Only finished attempts are logged: a restart, a death or a win. SetLogged keeps a
            // later stop from logging the same attempt again.
            if (restartPlay || died || won){
                Util.LogGame(AGR.get().m_googleAnalytics, group, level, won, died, scoreManager.GetNumCoins(), scoreManager.Time(), scoreManager.GetNumMoves(), scoreManager.Score());
                scoreManager.SetLogged(true);
            }
        }
    }

    /// <summary>
    /// Only the time is captured; this is the baseline _UpdateGameData subtracts from.
    /// </summary>
    private void _SetGameStartTimeAndScore()
    {
        m_nGameStartTime = AGR.get().m_pScoreManager.Time();
    }

    /// <summary>
    /// The main timer is touched only while the menu is closed. With a tip showing, it records
    /// whether to unpause after the tip; otherwise it starts or unpauses when the player cannot
    /// move or peek mode is on, and leaves it alone when the player can move. The aux timer runs in
    /// every case.
    /// </summary>
    private void _StartOrUnpauseTimers(bool playerCanMove)
    {
        if(!m_bPauseMenuActive){
            //start or unpause
            if (AGR.get().m_pTipManager.TipActive())
                m_bUnpauseAfterTip = !playerCanMove;
            else if (!playerCanMove || m_bPeekModeActive)
                _StartOrUnpauseMainTimer();
        }

        //do the aux timer
        if (!AGR.get().m_pAuxTimer.Started())
            AGR.get().m_pAuxTimer.Start();
        else
            AGR.get().m_pAuxTimer.Unpause();
    }

    /// <summary>
    /// Runs on each fresh start and each restart. A network ad shows a tip about removing ads;
    /// otherwise, if a local ad is pending, the flag is cleared, the pause menu is closed and the
    /// ad dialog opens.
    /// </summary>
    private void _IncrementNumTimesStartedSinceLastAd()
    {
        //increment
        AGR.get().IncrementNumTimesStartedSinceLastAd();

        //check network ad
        if (AGR.get().IsNetworkAdShowing()){
            //show network ad notication
            AGR.get().m_pObjectManager.ActivateTip(JTipManager.REMOVE_ADS_TIP, 0, 250, -1);
        }
        else if (AGR.get().IsShowLocalAdSet()){
            //clear flag
            AGR.get().ClearShowLocalAd();

            //close the pause menu
            if (m_bPauseMenuActive)
                _UnpausePlay();

            //activate
            m_localAdDialogActive = true;
            // Resets the selection so the dialog always opens on its first item.
            m_localAdDialog.DeselectItem();
            m_localAdDialog.SelectItem(0);

            m_localAdDialog.Draw(true, null);
            m_localAdDialog.StartAnimation();
        }
    }

    /// <summary>
    /// Begins live play, either straight from _StartPlay or after the transition in. It adds player
    /// arrows, shows the start-level tip, starts menu animations, music and timers, records the
    /// start time and counts the start toward ads.
    /// </summary>
    private void _StartAction()
    {
        bool playerCanMove = AGR.get().m_pObjectManager.PlayerCanMove();
        _CheckCreatePlayerArrows(playerCanMove);
        
        AGR.get().m_pObjectManager.ActivateTip(JTipManager.START_LEVEL_TIP, 0, 250, -1);

        //start animation of menu
        if (m_localAdDialogActive)
            m_localAdDialog.StartAnimation();
        // A dialog or menu restored after a resize starts animating here.
        if (m_bPauseMenuActive)
            m_pPauseMenu.StartAnimation();

        //start music
        if (!AGR.get().m_bResizingScreen || AGR.get().m_saveValues[2] == AAMode.STATE_TRANSITION_IN){
            // Music starts on a fresh start, or after a resize that happened during the transition
            // in; it is skipped while the menu is open or when the player cannot move.
            if (!m_bPauseMenuActive && playerCanMove)
                AGR.get().m_pSoundManager.PlaySound(JSoundManager.SND_MOVE_LOOP, 1);
        }

        //start timers
        _StartOrUnpauseTimers(playerCanMove);

        //score at start of level time
        _SetGameStartTimeAndScore();

        // A resize is not counted as a new start.
        if (!AGR.get().m_bResizingScreen)
            _IncrementNumTimesStartedSinceLastAd();
    }

    /// <summary>
    /// After the transition ends, the open menu or dialog is redrawn before the action starts.
    /// </summary>
    override public void TransitionFinished()
    {
        //redraw for LARGE font
        if (m_bPauseMenuActive)
            DarkenBgAndDrawPauseMenu(null);
        if (m_localAdDialogActive)
            m_localAdDialog.Draw(true, null);

        //start the action
        _StartAction();
    }

    /// <summary>
    /// The second argument is 1 while the ad dialog is closed and 0 while it is open; the fourth
    /// allows the peek button only when peek mode is allowed and no coin transition is moving in.
    /// </summary>
    private void SetButtonGUISoftButtons()
    {
        //primary mode's overlay
        bool ignoreMenu = m_localAdDialogActive;
        AGR.get().SetOverlayButtonInfo(
            true, !ignoreMenu?1:0, 6, 
            (AGR.get().m_pObjectManager.AllowPeekMode() && !AGR.get().m_coinTransitionMoveIn), 0, 49);
    }

    /// <summary>
    /// With a resize or transitions disabled there is no transition, so the mode goes straight to
    /// STATE_ACTIVE and starts the action. Otherwise TransitionFinished starts it later. One click
    /// callback runs right away in both cases.
    /// </summary>
    private void _StartPlay()
    {
        SetButtonGUISoftButtons();
        
        Draw(null);

        if (AGR.get().m_bResizingScreen || AGR.get().m_disableTransitions){
            m_modeState = AAMode.STATE_ACTIVE;
            _StartAction();
        }
        else
            m_modeState = AAMode.STATE_TRANSITION_IN;
        
        _ClickCallback();

    }

    /// <summary>
    /// Saves stats and decides what happens to the saved game. Then, depending on the next mode and
    /// on whether the screen is resizing, it resets the managers or keeps level state, and writes
    /// the view state into m_saveValues for the next StartMode.
    /// </summary>
    private void _StopPlay(int nextMode){

        //update stats
        _UpdateGameData(false);

        //stop sounds
        if (!AGR.get().m_bResizingScreen)
            AGR.get().m_pSoundManager.StopAll();

        //cancel timers
        m_mgr.cancelTimers();

        //optionally save game
        SaveFileMgr saveFileMgr = SaveFileMgr.GetInstance();
        // Achievements and scores are checked only outside bonus groups, as with the score report
        // in _UpdateGameData.
        saveFileMgr.SaveOptionsAndStats();
        if (!AGR.get().m_pLevelsFileReader.IsBonusGroup(AGR.get().m_pScoreManager.Group()))
            AGR.get().m_pGameData.CheckReportAllAchievementProgressAndScores();

        // When leaving without a win, a running level that is not about to die is saved so it can
        // resume. If no level is running to save, an existing save is erased once the timer has
        // been started at least once. A win always erases any existing save.
        if (nextMode != AAMode.MODE_ID_WON){
            if (!AGR.get().m_bResizingScreen)
                AAImage.DrawCenteredImage(ResDefs.IDB_HOURGLASS, AGR.get().m_sWindowRect, true);

            if (AGR.get().m_pTimer.Started() && !AGR.get().m_pObjectManager.WillBeDead())
                saveFileMgr.SaveGame();
            else if (saveFileMgr.ValidSavedGameFileExists(false)) {
                if (AGR.get().m_pTimer.Started() || AGR.get().m_pTimer.IsFirstTimeStarted())
                    saveFileMgr.EraseSavedGame();
            }
        }
        else if (saveFileMgr.ValidSavedGameFileExists(false))
            saveFileMgr.EraseSavedGame();

        //prior scores -- clear scoring history manager
        if (!AGR.get().m_bResizingScreen && nextMode != AAMode.MODE_ID_PAUSE_MENU)
            AGR.get().ResetGameTimersAndManagers(false, true, true, false);
        else if (!AGR.get().m_bResizingScreen && nextMode == AAMode.MODE_ID_PAUSE_MENU)
            AGR.get().m_pObjectManager.CheckSetGameObjectsActive(false);
        else if (AGR.get().m_bResizingScreen)
            AGR.get().m_pObjectManager.DestroyAndRecreateAllGameObjectTrails();

        // Score board objects are hidden on every exit, including a resize, where _StartPlay
        // redraws them.
        AGR.get().m_pScoreManager.CheckSetGameObjectsActive(false);

        //tips deactivation
        if (AGR.get().m_bResizingScreen)
            _PauseTimers();
        else
            AGR.get().m_pTipManager.DeactivateTip();

        //save state values
        AGR.get().m_saveValues[0] = (m_bPauseMenuActive || (m_modeState == AAMode.STATE_TRANSITION_IN && m_bActivatePauseMenuAfterTransition)) ? 1 : 0;
        // The slots are read back by _InternalsAllocInit and _StartAction after a resize: 0 is
        // menu open, 1 is the menu selection, 2 is the mode state, 3 is dialog open and 4 is the
        // dialog selection.
        AGR.get().m_saveValues[1] = m_pPauseMenu.GetSelectedItem();
        AGR.get().m_saveValues[2] = m_modeState;
        AGR.get().m_saveValues[3] = m_localAdDialogActive ? 1 : 0;
        AGR.get().m_saveValues[4] = m_localAdDialog.GetSelectedItem();

        // Kept on AGR so that a return from help or a resize can restore peek mode.
        AGR.get().m_bPeekModeActive = m_bPeekModeActive;
    }
    
    /// <summary>
    /// Restarts the current level in place. The menu and peek mode are closed first and the stats
    /// are recorded before ResetGameTimersAndManagers, because _UpdateGameData reads time, score
    /// and coins from the score manager.
    /// </summary>
    private void _RestartPlay()
    {
        //clear window
        AAImage.DrawCenteredImage(ResDefs.IDB_HOURGLASS, AGR.get().m_sWindowRect, true);

        //deactivate menu
        m_bActivatePauseMenu = false;
        // Both the request flag and the actual flag are cleared, so _ClickCallback does not reopen
        // the menu.
        m_bPauseMenuActive = false;
        m_pPauseMenu.CheckSetGameObjectsActive(false);

        //deactivate peek mode
        if (m_bPeekModeActive)
            _ActivatePeekMode(false);

        //update data
        _UpdateGameData(true);

        //save all stats
        SaveFileMgr.GetInstance().SaveStats(true, true);

        //stop sounds
        AGR.get().m_pSoundManager.StopAll();
        
        //prior scores -- clear scoring history manager
        AGR.get().ResetGameTimersAndManagers(true, true, false, false);

        //tips deactivation
        AGR.get().m_pTipManager.DeactivateTip();
        
        //reload level
        AGR.get().m_pObjectManager.Load(AGR.get().m_pLevelsFileReader, AGR.get().m_pScoreManager.Group(), AGR.get().m_pScoreManager.Level(), true, null);
        // The reloaded level needs its large-font objects, soft buttons and player arrows set up
        // again before the redraw.
        AGR.get().m_pObjectManager.SetGraphicalObjects(
                AGR.get().m_pFonts.Get("LARGE"), true, false);

        SetButtonGUISoftButtons();

        AGR.get().m_pObjectManager.CreatePlayerArrows();

        //start action minus menu
        Draw(null);

        //start music
        AGR.get().m_pSoundManager.PlaySound(JSoundManager.SND_MOVE_LOOP, 1);

        //start timers
        _StartOrUnpauseTimers(true);

        //score at start of level time
        _SetGameStartTimeAndScore();

        // Each restart counts toward the ad trigger and can open the local ad dialog.
        _IncrementNumTimesStartedSinceLastAd();
    }

    /// <summary>
    /// Every subsystem is checked for null, so this can also run during teardown; clearing
    /// direction events drops any queued moves.
    /// </summary>
    void _PauseTimers()
    {
        if (AGR.get().m_pTimer != null)
            AGR.get().m_pTimer.Pause();
        if (AGR.get().m_pAuxTimer != null)
            AGR.get().m_pAuxTimer.Pause();
        if (AGR.get().m_pObjectManager != null)
            AGR.get().m_pObjectManager.ClearDirEvents();
    }

    /// <summary>
    /// Opens the pause menu. It pauses the timers, refreshes the Restart and peek items, rebuilds
    /// the peek item only if its label is out of date, and reselects Resume before it draws and
    /// animates.
    /// </summary>
    void _PausePlay()
    {
        _eastereggs.RestartKeys();
        //pause timer
        _PauseTimers();

        _SetRestartItemProperties();
        // ResetItem followed by SetBRects rebuilds the item's layout from the new text in
        // m_pPeekModeItemText.
        if (m_bPeekModeActive != m_bPeekModeActiveTextLoaded) {
            _SetPeekModeItemText();
            m_pPauseMenu.ResetItem(PEEK_MODE_PAUSE_MENU_ITEM);
            m_pPauseMenu.SetBRects();
        }
        _SetPeekModeItemProperties();

        //activate and draw menu
        m_pPauseMenu.ResetObjectAnimationAndMotion();
        // Deselecting first makes sure SelectItem treats Resume as a fresh selection even if it
        // was already selected.
        m_pPauseMenu.DeselectItem();
        m_pPauseMenu.SelectItem(RESUME_PAUSE_MENU_ITEM);

        m_bPauseMenuActive = true;
        DarkenBgAndDrawPauseMenu(null);
        m_pPauseMenu.StartAnimation();
    }

    /// <summary>
    /// Arrows are shown only in live play: menu closed, player able to move and peek mode off.
    /// </summary>
    void _CheckCreatePlayerArrows(bool playerCanMove) {
        if(!m_bPauseMenuActive && playerCanMove && !m_bPeekModeActive)
            AGR.get().m_pObjectManager.CreatePlayerArrows();
    }

    /// <summary>
    /// Closes the pause menu. Options are saved if volume or tips changed while it was open, the
    /// tip is dropped if tips are now disabled, the scene is redrawn and the timers resume; all
    /// sounds stop when the volume is 0.
    /// </summary>
    void _UnpausePlay()
    {
        //deactivate menu
        bool playerCanMove = AGR.get().m_pObjectManager.PlayerCanMove();

        if (m_saveOnMenuClose) {
            SaveFileMgr.GetInstance().SaveOptionsAndStats();
            m_saveOnMenuClose = false;
        }

        m_bActivatePauseMenu = false;
        m_bPauseMenuActive = false;
        m_pPauseMenu.CheckSetGameObjectsActive(false);

        _CheckCreatePlayerArrows(playerCanMove);

        if(!AGR.get().m_pTipManager.TipsEnabled())
            AGR.get().m_pTipManager.DeactivateTip();

        Draw(null);
        _StartOrUnpauseTimers(playerCanMove);

        if(AGR.get().m_pSoundManager.GetVolume() == 0)
            AGR.get().m_pSoundManager.StopAll();
    }

    /// <summary>
    /// The app is being suspended. Timers and pending timer callbacks stop and list animations
    /// freeze; _ResumePlay undoes this.
    /// </summary>
    private void _SuspendPlay()
    {
        _eastereggs.RestartKeys();
        //timers should not be started
        _PauseTimers();
        m_mgr.cancelTimers();

        //lists pause, this will be remembered 
        _PauseLists();
    }

    private void _ResumePlay()
    {
        // A suspension during the transition in simply skips to the end of the transition.
        if(m_modeState == STATE_TRANSITION_IN)
            m_transition.SkipTransition(this);
        else{
            bool playerCanMove = AGR.get().m_pObjectManager.PlayerCanMove();
            _CheckCreatePlayerArrows(playerCanMove);

            //must redraw during transition since the play bitmap is overwritten
            Draw(null);

            // move from suspend state to pause menu active or not depending on whether or not menu was running earlier
            _StartOrUnpauseTimers(playerCanMove);
           
            //unpause lists
            _UnpauseLists();
        }

        //no extra click processing needed
        _ClickCallback();
    }

    /// <summary>
    /// Remembers whether the main timer was running before the tip paused it, so the end of the tip
    /// can restore that state.
    /// </summary>
    private void _HandleTipActivated()
    {
        //remember whether or not we should unpause after the tip
        m_bUnpauseAfterTip = !AGR.get().m_pTimer.Paused();

        //pause timers
        AGR.get().m_pTimer.Pause();
    }

    /// <summary>
    /// Runs on each click callback. During the transition in it forwards to the transition. In
    /// STATE_ACTIVE it applies a pending menu toggle, updates the timers, and then either animates
    /// the open menus or advances the game and checks for a win or a death.
    /// </summary>
    override public void _ClickCallback()
    {
        bool[] cancel = new bool[2];

        if (AGR.get().m_bIsAppletShuttingDown)
            return;

        // The transition handler can change m_modeState, so the active check below runs on a fresh
        // value.
        if(m_modeState == STATE_TRANSITION_IN)
            m_transition.HandleClickCallback(this);

        if(m_modeState == STATE_ACTIVE){

            // activate or deactivate menu if necessary
            if(m_bActivatePauseMenu != m_bPauseMenuActive){
                // The request flag differs from the actual state only after a key handler flipped
                // it; this is the one place where the change is applied.
                if (m_bActivatePauseMenu)
                    _PausePlay();
                else
                    _UnpausePlay();
            }

            //update times
            AGR.get().m_pAuxTimer.UpdateTime();
            AGR.get().m_pTimer.UpdateTime(105);

            // While a menu or the dialog is open the level is frozen: no object animation, no
            // score update and no win or death check.
            if(m_localAdDialogActive || m_bPauseMenuActive){
                if (m_localAdDialogActive)
                    m_localAdDialog.Animate();
                if (m_bPauseMenuActive)
                    m_pPauseMenu.Animate();
            }else{
                //animate
                AGR.get().m_pObjectManager.Animate(cancel);
                // cancel[1] reports that a tip has ended and cancel[0] that a new tip was
                // activated by the animation.
                if(cancel[1] && m_bUnpauseAfterTip)
                    AGR.get().m_pTimer.Unpause(false);
                if(cancel[0])
                    _HandleTipActivated();

                //update score
                AGR.get().m_pScoreManager.Update();
            
                //check user status
                if(AGR.get().m_pObjectManager.Won())
                    m_mgr.switchMode(AAMode.MODE_ID_WON);
                else if(AGR.get().m_pObjectManager.Died())
                    _RestartPlay();
                else if(m_bPeekModeActive){
                    // Peek mode ends on its own once the player is doomed or has collected the
                    // last coin.
                    if(AGR.get().m_pObjectManager.WillBeDead() || AGR.get().m_pObjectManager.GotLastCoin())
                        _ActivatePeekMode(false);
                }
            }
        }
        
        // Soft buttons are refreshed only while this mode is still current, since switchMode above
        // may already have changed modes.
        if (m_id == m_mgr.m_currentMode.m_id) {
            SetButtonGUISoftButtons();
        }

        AGR.get().m_pObjectManager.UpdateAllParticleSystems();
        AGR.get().m_pSoundManager.UpdateAllSounds();
    }

    /// <summary>
    /// Volume and Tips selected with SELECT move their choice forward by one and then apply it, as
    /// a left or right press would.
    /// </summary>
    private void _HandlePauseMenuSelectEvent()
    {
        int item = m_pPauseMenu.GetSelectedItem();

        switch (item){
            case RESUME_PAUSE_MENU_ITEM:
                _UnpausePlay();
                break;
            case PEEK_MODE_PAUSE_MENU_ITEM:
                _ActivatePeekMode(!m_bPeekModeActive);
                break;
            case RESTART_PAUSE_MENU_ITEM:
                _RestartPlay();
                break;
            case VOLUME_PAUSE_MENU_ITEM:
                m_pPauseMenu.ScrollFieldChoice(m_pPauseMenu.GetSelectedItem(), 1); // cycle since item is selected
                _HandleVolumeChoiceScrollEvent();
                break;
            case TIPS_PAUSE_MENU_ITEM:
                m_pPauseMenu.ScrollFieldChoice(m_pPauseMenu.GetSelectedItem(), 1); // cycle since item is selected
                _HandleTipsChoiceScrollEvent();
                break;
            case HELP_PAUSE_MENU_ITEM:
                m_mgr.switchMode(AAMode.MODE_ID_PAUSE_MENU);
                break;
            case EXIT_PAUSE_MENU_ITEM:
                //exit game
                m_mgr.switchMode(AAMode.MODE_ID_MAIN_MENU);
                break;
        }
    }

    /// <summary>
    /// Item 1 is the purchase choice; any selection closes the dialog.
    /// </summary>
    private void _HandleLocalAdDialogMenuSelectEvent()
    {
        if (m_localAdDialog.GetSelectedItem() == 1)
            AGR.get().BuyRemoveAdsItem();

        //forget it
        m_localAdDialogActive = false;
        m_localAdDialog.CheckSetGameObjectsActive(false);
    }

    /// <summary>
    /// Applies the selected volume choice and plays a move sound so the new level can be heard. The
    /// options are saved later, when the menu closes.
    /// </summary>
    private void _HandleVolumeChoiceScrollEvent()
    {
        int selectedFieldChoice = m_pPauseMenu.GetSelectedFieldChoice(VOLUME_PAUSE_MENU_ITEM, 1);

        AGR.get().m_pSoundManager.SetVolume(selectedFieldChoice);
        AGR.get().m_pSoundManager.PlaySound(JSoundManager.SND_PLAYER_MOVE, 1);

        m_saveOnMenuClose = true;
    }

    /// <summary>
    /// A choice index above 0 enables tips and 0 disables them.
    /// </summary>
    private void _HandleTipsChoiceScrollEvent()
    {
        AGR.get().m_pTipManager.EnableTips(m_pPauseMenu.GetSelectedFieldChoice(TIPS_PAUSE_MENU_ITEM, 1) > 0);
        m_saveOnMenuClose = true;
    }

    /// <summary>
    /// Shared menu input: (0,0) selects the current item, a nonzero xVal scrolls the selected
    /// item's field choice, and a nonzero yVal moves the selection by that many items.
    /// </summary>
    private void _HandleMenuButton(JList menu, int xVal, int yVal)
    {
        if (xVal == 0 && yVal == 0)
        {
            if (menu == m_pPauseMenu)
                _HandlePauseMenuSelectEvent();
            else
                _HandleLocalAdDialogMenuSelectEvent();

            return;
        }else if (xVal != 0){
            // After a horizontal scroll on the pause menu, the volume and tips settings are
            // applied immediately.
            menu.ScrollFieldChoice(menu.GetSelectedItem(), xVal);
            if (menu == m_pPauseMenu) {
                if (menu.GetSelectedItem() == VOLUME_PAUSE_MENU_ITEM)
                    _HandleVolumeChoiceScrollEvent();
                else if (menu.GetSelectedItem() == TIPS_PAUSE_MENU_ITEM)
                    _HandleTipsChoiceScrollEvent();
            }
        }else if (yVal != 0){
            menu.ScrollItem(yVal);
        }
    }

    /// <summary>
    /// Maps keypad digits onto the same unit steps as the arrows (2 and UP to (0,-1), 8 and DOWN to
    /// (0,1), 4 and LEFT to (-1,0), 6 and RIGHT to (1,0)); 5 becomes SELECT. Other keys are
    /// dropped.
    /// </summary>
    private void _HandleEvent(int eCode, int key)
    {
        switch(key)
        {
            case KeyPad.AVK_2:
            case KeyPad.AVK_UP:
                _HandleEvent(eCode, key, 0, -1);
                break;

            case KeyPad.AVK_8:
            case KeyPad.AVK_DOWN:
                _HandleEvent(eCode, key, 0, 1);
                break;

            case KeyPad.AVK_4:
            case KeyPad.AVK_LEFT:
                _HandleEvent(eCode, key, -1, 0);
                break;

            case KeyPad.AVK_6:
            case KeyPad.AVK_RIGHT:
                _HandleEvent(eCode, key, 1, 0);
                break;

            case KeyPad.AVK_5:
            case KeyPad.AVK_SELECT:
                _HandleEvent(eCode, KeyPad.AVK_SELECT, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Turns key and pointer input into menu actions. A drag of at least 40 becomes a single
    /// direction key per gesture, arrow keys feed the unlock sequence on the pause menu, a press
    /// moves the selection, and a release selects or scrolls.
    /// </summary>
    private void _HandleMenuEvent(JList menu, int eCode, int key, int xVal, int yVal)
    {
        //buttons
        if (eCode == JTP_BUTTONDRAGGED && 
            !m_movedOnDrag && AGR.get().CalculatePointerDragDist(xVal, yVal) >= 40){

            // From here on the drag is treated as a key, so it can feed the unlock sequence below.
            key = AGR.get().CalculatePointerDragKey(xVal, yVal);
            m_movedOnDrag = true;
        }
        if (menu.Enabled())
        {
            if (menu == m_pPauseMenu)
            {
                // A complete sequence sets the request flag to false, so _ClickCallback closes the
                // menu; any other key restarts the sequence.
                if (eCode == JUP_KEYPRESSED || key != 0) {
                    if(key == KeyPad.AVK_UP || key == KeyPad.AVK_DOWN || key == KeyPad.AVK_LEFT || key == KeyPad.AVK_RIGHT) {
                            if(_eastereggs.SendKey(key))
                                m_bActivatePauseMenu = false;
                    } else
                        _eastereggs.RestartKeys();    
                }
            }
            //button press
            if (eCode == JTP_BUTTONPRESSED || eCode == JTP_BUTTONDRAGGED){
                // The menu writes into pressedOutputValue either the item index or, for a
                // decoration, a signed direction whose sign picks which arrow is scaled.
                int[] pressedOutputValue = new int[1];
            
                int pe = menu.GetPointerEvent(xVal, yVal, true, false, pressedOutputValue);
                int selectedItem = menu.GetSelectedItem();
                // If the pointer has moved off the decoration pressed earlier, that arrow's scale
                // is reset.
                if (m_pressedPointerEvent == JList.PE_DECORATION) {
                    if (pe != m_pressedPointerEvent || pressedOutputValue[0] != m_pressedOutputValue[0])
                        menu.TriggerSelectorOrFCArrowScale(false, m_pressedOutputValue[0] < 0 ? (0) : (1), false);
                }

                switch(pe)
                {
                    case JList.PE_DECORATION:
                        menu.TriggerSelectorOrFCArrowScale(false, pressedOutputValue[0] < 0 ? (0) : (1), true);
                        break;

                    case JList.PE_ITEM:
                        // A press on another selectable item moves the selection by the difference
                        // in indices: from item 1, pressing item 4 scrolls by 3.
                        if (menu.ItemIsSelectable(pressedOutputValue[0]) && pressedOutputValue[0] != selectedItem) {
                            _HandleMenuButton(menu, 0, pressedOutputValue[0] - selectedItem);
                            menu.Animate();
                        }
                        break;
                }

                m_pressedPointerEvent = pe;
                m_pressedOutputValue[0] = pressedOutputValue[0];
            }

            //button release
            else if (eCode == JTP_BUTTONRELEASED) {
                // A release on a decoration scrolls the field choice by the signed output value; a
                // release on a selectable item selects it.
                int[] pressedOutputValue = new int[1];
                int pe = menu.GetPointerEvent(xVal, yVal, true, false, pressedOutputValue);
                switch(pe)
                {
                    case JList.PE_DECORATION:
                        menu.TriggerSelectorOrFCArrowScale(false, pressedOutputValue[0] < 0 ? (0) : (1), false);
                        _HandleMenuButton(menu, pressedOutputValue[0], 0);
                        break;

                    case JList.PE_ITEM:
                        if (menu.ItemIsSelectable(pressedOutputValue[0])) 
                            _HandleMenuButton(menu, 0, 0);
                        break;
                }
            }

            //key press
            else
            {
                // Key input arrives with xVal and yVal already set by the keypad mapping.
                _HandleMenuButton(menu, xVal, yVal);
            }
        }
        else if (eCode != JTP_BUTTONRELEASED)
        {
            // Any input other than a release on a disabled menu enables it instead of acting on
            // it.
            menu.Enable();
            menu.Animate();
        }
    }

    /// <summary>
    /// Main input path. JTP key presses and releases only drive the peek window's motion.
    /// Everything else goes to the ad dialog, then to the pause menu, and otherwise to gameplay,
    /// where the handling depends on peek mode, a paused timer, death, a finished level or normal
    /// play.
    /// </summary>
    private void _HandleEvent(int eCode, int key, int xVal, int yVal)
    {
        // A new press starts a new gesture, so the select and drag flags are reset.
        if (eCode == JTP_BUTTONPRESSED){
            m_sendSelectKey = false;
            m_movedOnDrag = false;
        }

        // In peek mode, a key press starts window motion in its direction only if it differs from
        // the key already held, so a repeated press does not restart the motion.
        if (eCode == JTP_KEYPRESSED){
            if (m_bPeekModeActive) {
                if (key != m_nPeekModeKeyPressed) {
                    AGR.get().m_pObjectManager.SetWindowMotion(xVal, yVal, null, 232, false);
                    m_nPeekModeKeyPressed = key;
                }
            }
        } else if (eCode == JTP_KEYRELEASED) {
            if (m_bPeekModeActive) {
                if (key == m_nPeekModeKeyPressed) {
                    AGR.get().m_pObjectManager.StopWindowMotion();
                    m_nPeekModeKeyPressed = 0;
                }
            }
        }

        else if (m_localAdDialogActive){
            // The ad dialog takes priority over the pause menu.
            _HandleMenuEvent(m_localAdDialog, eCode, key, xVal, yVal);
        }else if(m_bPauseMenuActive){
            _HandleMenuEvent(m_pPauseMenu, eCode, key, xVal, yVal);
        }else{ // playing handle touches
            bool checkTip = false;

            _eastereggs.RestartKeys();

            // Any gameplay input breaks a partly entered unlock sequence.
            if(m_bPeekModeActive){
                if (eCode == JTP_BUTTONDRAGGED) {

                    // z converts screen pixels into camera units. The orthographic size is half
                    // the view height in world units, so with a size of 5 on a 1000-pixel-high
                    // screen, z is 0.01. The drag is negated so the view follows the finger.
                    float z = Camera.main.orthographicSize / (AGR.get().GetGraphics().m_pixelScreenHeight / 2f);
                    AGR.get().m_pObjectManager.SetWindowMotion(
                        (int)(-AGR.get().GetPointerDragDx(xVal) * z),
                        (int)(-AGR.get().GetPointerDragDy(yVal) * z));
                } else if (eCode == JTP_BUTTONPRESSED){
                    m_sendSelectKey = true;
                } else if (eCode == JTP_BUTTONRELEASED) {
                    //a tap without dragging drops out of peek mode
                    if (m_sendSelectKey && !AGR.get().PointerWasDragged())
                        _ActivatePeekMode(false);
                }else if(key == KeyPad.AVK_SELECT)
                    _ActivatePeekMode(false);
            }else if (AGR.get().m_pTimer.Paused()){
                // With the timer paused, only presses and keys matter. A press counts as SELECT,
                // which closes a tip that may be closed and starts or unpauses the timer.
                if (eCode == JTP_BUTTONDRAGGED ||
                    eCode == JTP_BUTTONRELEASED)
                    return;
                if (eCode == JTP_BUTTONPRESSED)
                    key = KeyPad.AVK_SELECT;
                if(key == KeyPad.AVK_SELECT){
                    if(AGR.get().m_pTipManager.TipActive()){
                        if(AGR.get().m_pTipManager.CanDeactivateTip()){
                            _StartOrUnpauseMainTimer();
                            AGR.get().m_pTipManager.DeactivateTip();
                            AGR.get().m_pObjectManager.EraseAndDraw(true);
                        }
                    }else
                        _StartOrUnpauseMainTimer();
                }else if(xVal != 0 || yVal != 0){
                    // A direction also leaves the paused state. If this closed a tip,
                    // HandleDirectionButton gets false as its third argument, so a tip shown for
                    // an object does not also move the player.
                    if(!AGR.get().m_pTipManager.TipActive() || AGR.get().m_pTipManager.CanDeactivateTip()){
                        //drop out of tm pause
                        bool showTipDeactivated = false;

                        _StartOrUnpauseMainTimer();

                        //handle click while active and not dead and level not over
                        if(AGR.get().m_pTipManager.TipActive()){
                            AGR.get().m_pTipManager.DeactivateTip();
                            AGR.get().m_pObjectManager.EraseAndDraw(true);

                            showTipDeactivated = true;
                        }

                        //for arrows, do move ... if showed tip and obj activated, don't move
                        checkTip = AGR.get().m_pObjectManager.HandleDirectionButton(xVal, yVal, !showTipDeactivated);
                    }
                }
            }else if(AGR.get().m_pObjectManager.Died(false)){
                // Once the player has died, the next press or key restarts the level.
                if (eCode == JTP_BUTTONDRAGGED || 
                    eCode == JTP_BUTTONRELEASED)
                    return;
                    
                _RestartPlay();
            
            }else if(AGR.get().m_pObjectManager.GotLastCoin()){ //level over
                if (eCode == JTP_BUTTONDRAGGED ||
                    eCode == JTP_BUTTONRELEASED) 
                    return;

                // After the last coin, a press or SELECT goes on to the win mode.
                if (eCode == JTP_BUTTONPRESSED || key == KeyPad.AVK_SELECT)
                    m_mgr.switchMode(AAMode.MODE_ID_WON);
            }else{
                // In normal play, taps do nothing; a drag produces one move, and only once it
                // reaches a distance of 40.
                if (eCode == JTP_BUTTONPRESSED || eCode == JTP_BUTTONRELEASED)
                    return;
                if (eCode == JTP_BUTTONDRAGGED) {
                    if (m_movedOnDrag || AGR.get().CalculatePointerDragDist(xVal, yVal) < 40)
                        return;
                }

                // The drag is turned into a unit direction, and m_movedOnDrag makes sure the
                // gesture does not move again.
                if (eCode == JTP_BUTTONDRAGGED) {
                    int[] dirOutputValue = new int[2];
                    AGR.get().CalculatePointerDragDir(xVal, yVal, dirOutputValue);
                    xVal = dirOutputValue[0];
                    yVal = dirOutputValue[1];
                    m_movedOnDrag = true;
                }

                //for key send core key
                if (xVal != 0 || yVal != 0){
                    checkTip = AGR.get().m_pObjectManager.HandleDirectionButton(xVal, yVal, true);
                }
            }
            
            //activation of tip or something else is pending
            if(checkTip){
                //check for arrows
                if (AGR.get().m_pObjectManager.NeedToKillPlayerArrows()) {
                    //kill arrows
                    AGR.get().m_pObjectManager.KillPlayerArrows();

                    //redraw minus tip
                    AGR.get().m_pObjectManager.EraseAndDraw(false);
                }else // redraw with tip
                    AGR.get().m_pObjectManager.DrawActiveTip();

                //handle the activation of the tip
                _HandleTipActivated();
            }
        }
        
        if (m_id == m_mgr.m_currentMode.m_id) {
            SetButtonGUISoftButtons();
        }
    }

    /// <summary>
    /// Closes the pause menu first in all cases. Turning peek mode on starts or unpauses the main
    /// timer and closes any tip; turning it off stops the window motion and forgets the held key.
    /// Tips stay blocked for as long as peek mode is on.
    /// </summary>
    private void _ActivatePeekMode(bool activate)
    {
        if (m_bPauseMenuActive)
            _UnpausePlay();
        
        if (activate){
            //activate is pressed and it is active so there must be no tip active nor timer ticking
            _StartOrUnpauseMainTimer();

            //close tip if any
            if(AGR.get().m_pTipManager.TipActive()){
                AGR.get().m_pTipManager.DeactivateTip();
                AGR.get().m_pObjectManager.EraseAndDraw(true); // redraw minus tip
            }
        }

        // The motion calls below depend on the new value, so it must be stored first.
        m_bPeekModeActive = activate;

        if(m_bPeekModeActive){
            AGR.get().m_pObjectManager.SetPeekModeObjectMotion(true);
            AGR.get().m_pObjectManager.StopWindowMotion();
        }else{
            AGR.get().m_pObjectManager.SetPeekModeObjectMotion(false);
            AGR.get().m_pObjectManager.SetWindowMotion(0, 0, null, 232, false);
            m_nPeekModeKeyPressed = 0;
        }

        AGR.get().m_pTipManager.BlockTips(activate);
    }

    /// <summary>
    /// Entry point for events. Pointer events and JUP key presses skip the transition in and are
    /// handled at once. JTP key presses and releases carry only directions, and only in
    /// STATE_ACTIVE. The resume and suspend events call _ResumePlay and _SuspendPlay.
    /// </summary>
    override public void HandleEvent(int eCode, int wParam, int dwParam)
    {
        switch(eCode)
        {
            case JUP_VIRTUAL_KEY_RESUME:
                _ResumePlay();
                break;

            case JTP_BUTTONPRESSED:
            case JTP_BUTTONRELEASED:
            case JTP_BUTTONDRAGGED:
                if(m_modeState == STATE_TRANSITION_IN)
                    m_transition.SkipTransition(this); // redraw since transition uses the bitmap

                _HandleEvent(eCode, 0, wParam, dwParam);
                break;

            case JTP_KEYPRESSED:
            case JTP_KEYRELEASED:
                switch (wParam) {
                    case KeyPad.AVK_4:
                    case KeyPad.AVK_LEFT:
                    case KeyPad.AVK_6:
                    case KeyPad.AVK_RIGHT:
                    case KeyPad.AVK_2:
                    case KeyPad.AVK_UP:
                    case KeyPad.AVK_8:
                    case KeyPad.AVK_DOWN:
                        // send direction press event
                        if (m_modeState == STATE_ACTIVE)
                            _HandleEvent(eCode, wParam);
                        break;
                }
                break;

            case JUP_KEYPRESSED:
                if(m_modeState == STATE_TRANSITION_IN)
                    m_transition.SkipTransition(this); // must redraw since transition uses the bitmap

                switch(wParam)
                {
                    case KeyPad.AVK_4:
                    case KeyPad.AVK_LEFT:
                    case KeyPad.AVK_6:
                    case KeyPad.AVK_RIGHT:
                    case KeyPad.AVK_2:
                    case KeyPad.AVK_UP:
                    case KeyPad.AVK_8:
                    case KeyPad.AVK_DOWN:
                    case KeyPad.AVK_SELECT:
                    case KeyPad.AVK_5:
                        _HandleEvent(eCode, wParam);            // only send key press if there was a direction pressed
                        break;

                    // Keys 1 and 3 toggle peek mode, but only while it is allowed.
                    case KeyPad.AVK_1:
                    case KeyPad.AVK_3:
                        if (AGR.get().m_pObjectManager.AllowPeekMode())
                            _ActivatePeekMode(!m_bPeekModeActive);
                        break;

                    // Soft keys feed the unlock sequence only while the pause menu is open; a
                    // complete sequence requests that the menu close.
                    case KeyPad.AVK_SOFT1:
                    case KeyPad.AVK_SOFT2:
                        if(m_bPauseMenuActive)
                        {
                            if(_eastereggs.SendKey(wParam))
                                m_bActivatePauseMenu = false;
                        }
                        break;

                    // These keys close the ad dialog if it is open, and otherwise flip the menu
                    // request, which _ClickCallback applies on its next call.
                    case KeyPad.AVK_STAR:
                    case KeyPad.AVK_CLR:
                    case KeyPad.AVK_MENU:
                        if(m_localAdDialogActive){
                            m_localAdDialogActive = false;
                            m_localAdDialog.CheckSetGameObjectsActive(false);
                        }else
                            m_bActivatePauseMenu = !m_bActivatePauseMenu;
                        break;
                 
                    // The pound key restarts the level, unless the last coin has already been
                    // collected.
                    case KeyPad.AVK_POUND:
                        _eastereggs.RestartKeys();
                        if(!AGR.get().m_pObjectManager.GotLastCoin())
                            _RestartPlay();
                        break;
                    default:
                        _eastereggs.RestartKeys();
                        break;
                }
                break;
            case JUP_VIRTUAL_KEY_SUSPEND:
                _SuspendPlay();
                break;
        }
    }
}
