/*
 * Acts as the application-wide hub of a Unity game. One instance is published through the static
 * get() once startApp runs, and it holds the managers, screen rectangles, fonts, timers and
 * save-file manager that the rest of the game reaches through AGR.get(). tickDispatch drives
 * everything: the first tick runs PreSplashInit, later ticks run the mode manager's Tick, and
 * every tick advances and draws the overlay buttons and any running coin transition. Pointer and
 * key dispatch methods turn raw input into mode-manager events, but only while no coin transition
 * is running. PostSplashInit relies on the progress bar, save-file manager and tip manager that
 * PreSplashInit creates. Bonus levels arrive through a fetch callback, and cloud stats through
 * Play Games saved-game callbacks that set flags which tickDispatch consumes on a later tick.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.Advertisements;
using Soomla.Store;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

using Debug = UnityEngine.Debug;

public class AGR
{
    /// <summary>
    /// Screen-type codes. SetScreenInfo always assigns ST_240x320 to m_eScreenType, and the two
    /// ScreenTypeIsIn... helpers test whether a code belongs to one of two groups of these values.
    /// </summary>
    public const int ST_UNKNOWN = 0;
    public const int ST_240x240 = 1;
    public const int ST_240x320 = 2;
    public const int ST_320x240 = 3;
    public const int ST_176W = 4;
    public const int ST_120W = 5;
    public const int ST_54H = 6;
    public const int ST_220x176 = 7;

    /// <summary>
    /// Transition-coin tuning. In CreateTransitionCoins the per-row and per-column counts divide
    /// the screen width (portrait) or height (landscape), with the set chosen by the 640-pixel
    /// hi-res test. The percent, delay and duration values feed the random size, offset and timing
    /// in CreateTransitionCoins and SetTransitionCoinMotion, where each variation is passed to
    /// m_pRandom.GetInt and added to its minimum.
    /// </summary>
    public const int NUM_TRANSITION_COINS_PER_ROW_PORTRAIT_HI_RES = 10;
    public const int NUM_TRANSITION_COINS_PER_COL_LANDSCAPE_HI_RES = 10;
    public const int NUM_TRANSITION_COINS_PER_ROW_PORTRAIT_LO_RES = 8;
    public const int NUM_TRANSITION_COINS_PER_COL_LANDSCAPE_LO_RES = 8;
    public const int TRANSITION_COIN_COLOR_VARIATION = 32;
    public const int TRANSITION_COIN_MIN_SCALE_PERCENT = 240;
    public const int TRANSITION_COIN_SCALE_PERCENT_VARIATION = 20;
    public const int TRANSITION_COIN_OFFSET_PERCENT_VARIATION = 75;
    public const int TRANSITION_COIN_MOTION_EASE_FUNCTION = 18;
    public const int TRANSITION_COIN_MOTION_MIN_DELAY = 0;
    public const int TRANSITION_COIN_MOTION_DELAY_VARIATION = 100;
    public const int TRANSITION_COIN_MOTION_MIN_DURATION = 100;
    public const int TRANSITION_COIN_MOTION_DURATION_VARIATION = 200;
    public const int TRANSITION_COIN_MOTION_X_DIR = -1;
    public const int TRANSITION_COIN_MOTION_Y_DIR = 0;

    //Overlay button frames (OB) and the keys they send (OM), for SetOverlayButtonInfo
    public const int OB_NULL = 0;
    /// <summary>
    /// OB_PAUSE is a frame index for the left overlay button; OM_NULL and OM_PAUSE equal the
    /// default right and left key values of SetOverlayButtonInfo (5 and 6).
    /// </summary>
    public const int OB_PAUSE = 1;
    public const int OM_NULL = 5;
    public const int OM_PAUSE = 6;

    /// <summary>
    /// SetScreenInfo rebuilds the screen, window and button-GUI rectangles.
    /// m_sWindowAndScoreboardRect is set only by SetObjectAndScoreMgrBRects, as the
    /// board-plus-scoreboard area aligned within the screen rect.
    /// </summary>
    public AARect m_sScreenRect = new AARect();
    public AARect m_sWindowAndScoreboardRect = new AARect();
    public AARect m_sWindowRect = new AARect();
    public AARect m_sButtonGuiRect = new AARect();

    public AAModeMgr m_modeMgr;
    public KeyPad m_keyPad;
    public Graphics m_graphics;
    public FontCollection m_pFonts = new FontCollection();

    /// <summary>
    /// The main reader has the bonus reader's levels appended to it through AppendBonusLevelsFile,
    /// so level queries on m_pLevelsFileReader see both sets. The bonus reader is kept separately
    /// so that a newly fetched bonus file can replace its contents.
    /// </summary>
    public JLevelsFileReader m_pLevelsFileReader;
    public JLevelsFileReader m_pBonusLevelsFileReader;

    public PeldaVioData m_pGameData;
    public JBgManager m_pBgManager;
    public JListHelper m_pListHelper;
    public JProgressBar m_pProgressBar;

    public JObjectManager m_pObjectManager;
    public JScoreManager m_pScoreManager;

    public JSoundManager m_pSoundManager;
    public JTipManager m_pTipManager;
    public PeldaVioImageManager m_pGameImageManager;

    /// <summary>
    /// The sound, tip, score and object managers share m_pTimer and m_pAuxTimer, and
    /// ResetGameTimersAndManagers resets both together. Overlay buttons and transition coins use
    /// m_buttonTimer instead, which tickDispatch advances each tick.
    /// </summary>
    public PeldaVioTimer m_pTimer;
    public PeldaVioTimer m_pAuxTimer;
    public AARandom m_pRandom;

    public TextMgr m_pTxtMgr;
    /// <summary>
    /// ZOrder given to the next panel that SetupDFUISortingLayer creates. It only increases, so
    /// panels get their ZOrders in creation order.
    /// </summary>
    int _layerOrder;

    //Text
    string m_text;
    /// <summary>
    /// Debug overlay state. m_text holds newline-terminated lines and m_lines counts them.
    /// m_freezeText turns AddDebugText and SetDebugText into no-ops once FreezeDebugText runs.
    /// m_lineCounter numbers every added line and is never reset by a clear.
    /// </summary>
    int m_lines;
    bool m_freezeText;
    int m_lineCounter;

    public bool m_bLoadNewGame = true;
    /// <summary>
    /// Per-language records, filled by SetWidestTextInfo, of which group, level or difficulty text
    /// is widest in the SMALL font. Each array has five slots indexed by language, so a language
    /// value of 5 or more would be out of range here.
    /// </summary>
    public int[] m_nWidestGroupNameGroups = new int[5];
    public int[] m_nWidestLevelNameGroups = new int[5];
    public int[] m_nWidestLevelNameLevels = new int[5];
    public int[] m_nWidestBonusLevelNameLevels = new int[5];
    public int[] m_nWidestDifficultyIds = new int[5];

    public SaveFileMgr m_saveFileMgr;

    public bool m_started;
    public bool m_preSplashInitialized;
    public bool m_postSplashInitialized;
    public bool m_bIsAppletShuttingDown;
    public bool m_bIsDemo;
    public bool m_bShowFileSystemFullMsg;
    public bool m_bFileSystemFull;
    public bool m_bResizingScreen;

    public int m_ePreviousModeID = 1;

    public bool m_disableTransitions;

    public int m_eLastMainMenuItem;

    public int[] m_saveValues = new int[5];
    public bool m_bSuspended;
    public bool m_bPeekModeActive;
    public int m_nNextValidSavedGameCheckWriteValue;
    public int m_eScreenType;
    /// <summary>
    /// Id of the background currently loaded into m_pBgManager, or -1 when none is loaded. The
    /// Load... methods compare against it to skip reloading the same image, and
    /// CheckDeleteBgMgrLayers uses it to decide whether any layers exist.
    /// </summary>
    public int m_loadedBgImageId = -1;

    public int m_numTimesResized;
    public string m_versionString;
    public int m_language;
    public bool m_dontSaveOnSuspend;

    public bool m_saveOptionsFile;
    public bool m_okToUploadCloudStats;
    public bool m_callStatsCallback;
    public DateTime m_lastCloudStatsContentChangedDate;
    public string m_bonusLevelsModDate;
    public string m_bonusLevelsText;
    public GoogleAnalyticsV3 m_googleAnalytics;
    /// <summary>
    /// Set in PreSplashInit: 1 with the hi-res atlases and 2 with the lo-res ones.
    /// </summary>
    public float m_universalImageScale;

    public AGR()
    {
    }

    // static values for Universal Applets
    static AGR m_app = null;
    /// <summary>
    /// Returns the instance registered by startApp. It is null before startApp and again after
    /// destroyApp; this class also calls it on itself.
    /// </summary>
    public static AGR get()
    {
        return m_app;
    }

    /// <summary>
    /// Tints the topmost background layer (index GetNumLayers() - 1): half grey when darken is
    /// true, plain white otherwise. At least one layer must be loaded first.
    /// </summary>
    public void SetGameSplashBackgroundColor(bool darken)
    {
        Color color;
        if (darken)
        {
            color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
        else
        {
            color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        m_pBgManager.GetLayerGraphicalObject(m_pBgManager.GetNumLayers() - 1).SetGameObjectColor(color);
    }

    /// <summary>
    /// Loading the id that is already loaded only changes the tint, so no layers are rebuilt.
    /// Otherwise the old layers are removed and the flags are built from a base value, with one bit
    /// added when needsAdjustmentScale is true and another for every id except 404. The new id is
    /// then recorded so that the next call for it can short-circuit.
    /// </summary>
    public void LoadGameSplashBackground(int id, bool darken = false, bool needsAdjustmentScale = true)
    {
        if (id == m_loadedBgImageId)
        {
            SetGameSplashBackgroundColor(darken);
            return;
        }
        CheckDeleteBgMgrLayers();
        AARect bgRect = new AARect();
        int flags = 0x30080000;
        if (needsAdjustmentScale)
        {
            flags |= 0x100000;
        }
        if (id != 404)
        {
            flags |= 0x400000;
        }
        m_pBgManager.AddBgLayer(id, flags, bgRect);
        bgRect.RectSetRectToIntersect(m_sScreenRect, m_sWindowRect);
        m_loadedBgImageId = id;
        SetGameSplashBackgroundColor(darken);
    }

    /// <summary>
    /// Unlike the splash version, a repeated id returns without touching the tint. After the layer
    /// is added, the window rect is reset to the whole screen rect.
    /// </summary>
    public void LoadTiledBackground(int bgImageId)
    {
        if (bgImageId == m_loadedBgImageId)
        {
            return;
        }
        CheckDeleteBgMgrLayers();
        m_pBgManager.AddLayer(bgImageId, 1, 1, 0x30100000, -1, -1, 1, 1, 0, 0);
        m_sWindowRect.RectSet(m_sScreenRect);
        m_loadedBgImageId = bgImageId;
    }

    /// <summary>
    /// Skips the delete while m_loadedBgImageId is negative, meaning nothing has been loaded
    /// through these methods.
    /// </summary>
    public void CheckDeleteBgMgrLayers()
    {
        if (m_loadedBgImageId >= 0)
        {
            DeleteBgMgrLayers();
        }
    }

    /// <summary>
    /// Resets m_loadedBgImageId to -1 even when no background manager exists, so the next Load...
    /// call never short-circuits on a stale id.
    /// </summary>
    public void DeleteBgMgrLayers()
    {
        if (m_pBgManager != null)
        {
            m_pBgManager.DeleteLayers();
        }
        m_loadedBgImageId = -1;
    }

    /// <summary>
    /// Adds one item whose right field is a choice list. Choice 0 is text 14 and choice 1 is text
    /// 24. Then come either a single text-15 choice or three choices (texts 11, 12 and 6),
    /// depending on IsSetVolumeDisabled. The fields are added only when sound or vibration is
    /// enabled.
    /// </summary>
    public void AppendVolumeMenuItem(JList menu, int itemAlign, int leftFieldAlign, int rightFieldAlign, int fieldChoiceAlign)
    {
        m_pListHelper.AppendItem(menu, itemAlign, 3, null);
        if (!m_pSoundManager.IsSoundDisabled() || !m_pSoundManager.IsVibrationDisabled())
        {
            int volume = m_pSoundManager.GetVolume();
            menu.AppendBasicTextField(leftFieldAlign, get().m_pTxtMgr.Txt(27), 0, -1, null, null, -1, -1);
            menu.AppendChoiceListField(rightFieldAlign);
            menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(14), 0, -1, null, null, -1, -1);
            if (m_pSoundManager.IsVibrationDisabled())
            {
                // When vibration is disabled this choice gets fieldChoiceAlign | 1; it is the only
                // place that option bit is added.
                menu.AppendTextFieldChoice(fieldChoiceAlign | 1, get().m_pTxtMgr.Txt(24), 0, -1, null, null, -1, -1);
            }
            else
            {
                menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(24), 0, -1, null, null, -1, -1);
            }
            if (!m_pSoundManager.IsSoundDisabled())
            {
                if (m_pSoundManager.IsSetVolumeDisabled())
                {
                    menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(15), 0, -1, null, null, -1, -1);
                    // Only three choices (indices 0 to 2) exist in this branch, so the volume is
                    // capped at 2 before SelectFieldChoice. A stored volume of 4 becomes 2.
                    volume = Math.Min(volume, 2);
                }
                else
                {
                    menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(11), 0, -1, null, null, -1, -1);
                    menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(12), 0, -1, null, null, -1, -1);
                    menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(6), 0, -1, null, null, -1, -1);
                }
            }
            // The volume value doubles as the choice index: 0 and 1 pick the first two entries,
            // and higher values pick the volume entries appended after them.
            menu.SelectFieldChoice(volume);
        }
    }

    /// <summary>
    /// Two choices, text 14 at index 0 and text 15 at index 1. Index 1 is selected when tips are
    /// enabled.
    /// </summary>
    public void AppendTipsMenuItem(JList menu, int itemAlign, int leftFieldAlign, int rightFieldAlign, int fieldChoiceAlign)
    {
        m_pListHelper.AppendItem(menu, itemAlign, 3, null);
        menu.AppendBasicTextField(leftFieldAlign, get().m_pTxtMgr.Txt(23), 0, -1, null, null, -1, -1);
        menu.AppendChoiceListField(rightFieldAlign);
        menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(14), 0, -1, null, null, -1, -1);
        menu.AppendTextFieldChoice(fieldChoiceAlign, get().m_pTxtMgr.Txt(15), 0, -1, null, null, -1, -1);
        menu.SelectFieldChoice(m_pTipManager.TipsEnabled() ? 1 : 0);
    }

    /// <summary>
    /// Builds a list inside the window rect. With a title, the list uses title background style 0
    /// and list option 8; without one, style 3 and no options. Items are appended in the order
    /// message, item 1, item 2, each only when non-null, so selectedItem counts items in that
    /// order; a negative value leaves the selection alone. SetBRects runs after all items exist and
    /// before the selection is made.
    /// </summary>
    public JList BuildPopupDialog(string title, string msg, string item1Str, string item2Str, int selectedItem)
    {
        int titleBgStyle = 3;
        int listOptions = 0;
        if (title != null)
        {
            titleBgStyle = 0;
            listOptions = 8;
        }
        JList list = get().m_pListHelper.CreateList(get().m_sWindowRect, get().m_pBgManager, 1, title, 1, titleBgStyle, 3, 3, 3, listOptions, true, null, -1, null);
        list.SetSeparations(16, 20, 24);
        if (msg != null)
        {
            // The message item is appended after extra list options are set, and it uses flags
            // 0x8001 and width argument 600, whereas the choice items use 0 and -1.
            list.SetOptions(0x600000);
            get().m_pListHelper.AppendItemWithBasicTextField(list, 0x8001, 3, 256, msg, null, 600, -1);
        }
        if (item1Str != null)
        {
            get().m_pListHelper.AppendItemWithBasicTextField(list, 0, 3, 256, item1Str, null, -1, -1);
        }
        if (item2Str != null)
        {
            get().m_pListHelper.AppendItemWithBasicTextField(list, 0, 3, 256, item2Str, null, -1, -1);
        }
        list.SetBRects();
        if (selectedItem >= 0)
        {
            list.SelectItem(selectedItem, false);
        }
        return list;
    }

    /// <summary>
    /// Util.PutPriceInString puts the price of the remove-ads store item into message text 159.
    /// Texts 160 and 161 become the two choices, and the dialog has no title.
    /// </summary>
    public JList BuildLocalAdPopupDialog(int selectedItem = 0)
    {
        string msg = Util.PutPriceInString(m_pTxtMgr.Txt(159), "remove_ads_item_id");
        return BuildPopupDialog(null, msg, m_pTxtMgr.Txt(160), m_pTxtMgr.Txt(161), selectedItem);
    }

    /// <summary>
    /// Writes [next mode, next text id] into the two-element output array, starting from the
    /// default [2, 0]. The branches are tried in order and the first match wins. Demo finished
    /// (152), all levels beaten (151), and reaching the group-unlock count while unlock-all is off
    /// (153) all require currentMode 3. The last branch also runs when coming from text 153, so an
    /// unlock screen can lead on to a group-complete screen (154).
    /// </summary>
    public void GetNextAwardScreen(int currentMode, int currentTextId, int[] nextModeAndNextTextId)
    {
        PeldaVioData gameData = m_pGameData;
        JLevelsFileReader levelsReader = m_pLevelsFileReader;
        int numLevelsBeaten = gameData.GetNumLevelsBeaten(false);
        // One-element array used as an out parameter for GetUnlockInfo. Only the group slot is
        // requested; the other two outputs receive null.
        int[] unlockGroup = new int[1];
        int group = m_pScoreManager.Group();
        gameData.GetUnlockInfo(unlockGroup, null, null);
        nextModeAndNextTextId[0] = 2;
        nextModeAndNextTextId[1] = 0;
        if (currentMode == 3 && m_bIsDemo && numLevelsBeaten == gameData.GetNumDemoLevels())
        {
            nextModeAndNextTextId[0] = 4;
            nextModeAndNextTextId[1] = 152;
        }
        else if (currentMode == 3 && !m_bIsDemo && numLevelsBeaten == levelsReader.GetTotalNumLevels(false))
        {
            nextModeAndNextTextId[0] = 4;
            nextModeAndNextTextId[1] = 151;
        }
        else if (currentMode == 3 && !gameData.IsUnlockAllLevelsSet() && numLevelsBeaten == levelsReader.GetGroupUnlockAt(unlockGroup[0]))
        {
            nextModeAndNextTextId[0] = 4;
            nextModeAndNextTextId[1] = 153;
        }
        else if (currentMode == 3 || currentTextId == 153)
        {
            // Example: currentMode 5 with currentTextId 153 and every level of the score manager's
            // group beaten gives [4, 154]. If the group is incomplete, the default [2, 0] stays.
            if (gameData.GetNumLevelsBeaten(group) == levelsReader.GetNumLevelsInGroup(group))
            {
                nextModeAndNextTextId[0] = 4;
                nextModeAndNextTextId[1] = 154;
            }
        }
    }

    /// <summary>
    /// Guarded by m_started, so repeated calls do nothing until destroyApp clears it. It registers
    /// this instance as the shared one first, because later code reaches the managers through
    /// get(). It then clears every manager reference so that PreSplashInit rebuilds them on the
    /// first tick, and it starts Play Games sign-in and the store.
    /// </summary>
    public void startApp()
    {
        if (!m_started)
        {
            m_app = this;
            m_graphics = new Graphics();
            m_versionString = null;
            m_bonusLevelsModDate = "";
            m_bonusLevelsText = null;
            m_pFonts.Clear();
            m_pObjectManager = null;
            m_pScoreManager = null;
            m_pSoundManager = null;
            m_pTipManager = null;
            m_pBgManager = null;
            m_leftOverlayButton = null;
            m_rightOverlayButton = null;
            m_transitionCoins = null;
            m_pListHelper = null;
            m_pGameImageManager = null;
            m_pGameData = null;
            m_pLevelsFileReader = null;
            m_pBonusLevelsFileReader = null;
            m_pTimer = null;
            m_pAuxTimer = null;
            m_pRandom = null;
            m_pProgressBar = null;
            m_pTxtMgr = null;
            m_bIsAppletShuttingDown = false;
            m_bSuspended = false;
            m_bLoadNewGame = true;
            m_bFileSystemFull = false;
            m_bShowFileSystemFullMsg = false;
            m_preSplashInitialized = false;
            m_postSplashInitialized = false;
            m_language = 0;
            m_nNextValidSavedGameCheckWriteValue = 0;
            m_bIsDemo = false;
            m_okToUploadCloudStats = false;
            m_callStatsCallback = false;
            m_reportAchievementsAndScores = true;
            // Achievements and scores are reported either when cloud stats permit upload or after
            // REPORT_ACHIEVEMENTS_AND_SCORES_DELAY_TIME seconds, whichever tickDispatch sees
            // first.
            m_reportAchievementsAndScoresTime = Time.time + REPORT_ACHIEVEMENTS_AND_SCORES_DELAY_TIME;
            m_lastCloudStatsContentChangedDate = new DateTime(0L);
            m_dontSaveOnSuspend = false;

            // Saved games are enabled in the Play Games configuration because cloud stats are
            // stored as a saved game. The cloud file is opened only after sign-in succeeds.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Authentication successful");
                    string userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
                    Debug.Log(userInfo);
                    OpenAndroidCloudStatsFile();
                }
                else
                {
                    Debug.Log("Authentication failed");
                }
            });

            m_numTimesResized = 0;
            m_showNetworkAd = false;
            m_showLocalAd = false;
            m_showRemoveAdMessage = false;
            m_numTimesStartedSinceLastAd = 0;
            m_checkIAPPurchaseStatus = false;

            // The handlers are attached before SoomlaStore.Initialize, so an initialization event
            // raised during that call still reaches OnSoomlaStoreIntitialized. Each handler only
            // sets m_checkIAPPurchaseStatus; the actual balance check happens on a later tick.
            StoreEvents.OnItemPurchased += OnItemPurchased;
            StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
            StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreIntitialized;
            SoomlaStore.Initialize(new Soomla.Store.Example.IAPAssets());

            m_started = true;
        }
    }

    /// <summary>
    /// Pixel dimensions come from Graphics, and m_graphics exists only after startApp.
    /// </summary>
    public int GetScreenWidth()
    {
        return m_graphics.m_pixelScreenWidth;
    }

    public int GetScreenHeight()
    {
        return m_graphics.m_pixelScreenHeight;
    }

    public Graphics GetGraphics()
    {
        return m_graphics;
    }

    /// <summary>
    /// Runs once, from the first tickDispatch. It reads the stored bonus-levels date before
    /// fetching, so the fetch can pass that date. It then chooses atlases, creates the sorting
    /// panels, mode manager and keypad, and resolves the language. After that it builds timers,
    /// sound, background, overlay buttons, coins, list helper, progress bar, image manager and tip
    /// manager in dependency order: sound needs both timers, the progress bar needs the background
    /// manager, and the coins need m_pRandom and m_coinImage.
    /// </summary>
    private void PreSplashInit()
    {
        bool switchModes = false;
        MapObjects.Init();

        m_saveFileMgr = new SaveFileMgr();
        if (m_saveFileMgr.ValidStatsFileExists(false))
        {
            m_bonusLevelsModDate = m_saveFileMgr.GetBonusLevelsModDateFromDataFile();
        }
        PeldaVioData.FetchLeaderboards();
        FetchBonusLevelsFile();
        FetchCloudStatsFile();

        //Set screen info before creating the main menu because the widths of the columns
        //in the level select list are set based on the screen size.
        SetScreenInfo(GetScreenWidth(), GetScreenHeight());

        bool hi_res;
        String atlasName0;
        String atlasName1;

        // Hi-res requires both Screen dimensions to be at least 640. A 1280x600 screen is
        // therefore lo-res and gets the lo-res atlases with an image scale of 2.
        if (Screen.width >= 640 && Screen.height >= 640)
        {
            hi_res = true;
            m_universalImageScale = 1.0f;
            atlasName0 = "atlases/mainatlas_hi_res_prefab0";
            atlasName1 = "atlases/mainatlas_hi_res_prefab1";
        }
        else
        {
            hi_res = false;
            m_universalImageScale = 2.0f;
            atlasName0 = "atlases/mainatlas_lo_res_prefab0";
            atlasName1 = "atlases/mainatlas_lo_res_prefab1";
        }

        // Each atlas prefab is instantiated from Resources, and its dfAtlas component becomes one
        // of the two default atlases of the DF UI Root manager. AAImage receives both textures.
        dfAtlas mainAtlasUI0 = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(atlasName0))).GetComponent<dfAtlas>();
        dfAtlas mainAtlasUI1 = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(atlasName1))).GetComponent<dfAtlas>();

        dfGUIManager dfUI = GameObject.Find("DF UI Root").GetComponent<dfGUIManager>();
        dfUI.DefaultAtlas = mainAtlasUI0;
        dfUI.DefaultAtlas2 = mainAtlasUI1;

        AAImage.SetupAtlases(mainAtlasUI0.Texture, mainAtlasUI1.Texture, hi_res);

        SetupDFUISortingLayers();
        m_modeMgr = new AAModeMgr();
        m_keyPad = new KeyPad();

        m_versionString = "1.1.3";

        //Load options file
        if (m_saveFileMgr.ValidOptionsFileExists())
        {
            // Language 6 means no choice has been stored yet. A missing options file is treated
            // the same way, so the language is auto-detected and the options file is marked for
            // saving.
            m_language = m_saveFileMgr.GetLanguageFromDataFile();
        }
        else
        {
            m_language = 6;
        }
        if (m_language == 6)
        {
            switchModes = true;
            m_language = TextMgr.AutoDetectLanguage();
            m_saveOptionsFile = true;
        }
        else
        {
            switchModes = true;
            m_saveOptionsFile = false;
        }

        m_pTxtMgr = new TextMgr(m_language);

        m_pFonts.LoadFonts();

        m_pTimer = new PeldaVioTimer();
        m_pAuxTimer = new PeldaVioTimer();

        m_pSoundManager = new JSoundManager(m_pTimer, m_pAuxTimer);

        // If the sound options fail to load, the sound settings are reset and the options file is
        // marked to be rewritten. Without an options file nothing is loaded here.
        if (m_saveFileMgr.ValidOptionsFileExists())
        {
            if (!m_pSoundManager.Load())
            {
                m_pSoundManager.Reset();
                m_saveOptionsFile = true;
            }
        }

        // The background manager starts on the screen rect, and m_loadedBgImageId is reset so that
        // the first Load... call always adds a layer.
        m_pBgManager = new JBgManager(null, m_sScreenRect, 0, 2, "Default");
        m_loadedBgImageId = -1;

        m_pRandom = new AARandom();

        // The button timer is started here and advanced in tickDispatch, and overlay-button and
        // coin motions are timed against it. The left button uses image 123 with an animation set;
        // the right button uses image 124 with no animation.
        m_buttonTimer = new PeldaVioTimer();
        m_buttonTimer.Start();
        m_leftOverlayButton = new JGraphicalObject();
        m_leftOverlayButton.SetImageData(123, 2, 1, 0, "Button GUI Bg Manager Layer", 0, 0, 0, null);
        m_leftOverlayButton.SetAnimation(0, 0, 2, 4, 0, true);
        m_rightOverlayButton = new JGraphicalObject();
        m_rightOverlayButton.SetImageData(124, 1, 1, 0, "Button GUI Bg Manager Layer", 0, 0, 0, null);
        m_coinImage = AAImage.LoadImage(3101, 1, 1);

        // Both the coins and the button motion depend on m_sScreenRect, which SetScreenInfo has
        // already filled. UpdateScreenDependentData repeats these two calls after a resize.
        CreateTransitionCoins();
        SetOverlayButtonLocationsAndMotion();

        m_pListHelper = new JListHelper();
        m_pProgressBar = new JProgressBar(m_pBgManager);

        m_pGameImageManager = new PeldaVioImageManager();

        m_ePreviousModeID = 9;

        m_eLastMainMenuItem = 0;

        for (int i = 0; i < m_saveValues.Length; i++)
            m_saveValues[i] = 0;
        m_bResizingScreen = false;
        m_disableTransitions = false;

        m_pTipManager = new JTipManager(m_pFonts.Get("SMALL"), m_pTimer, m_pAuxTimer);

        if (!switchModes)
        {
            PostSplashInit();
        }

        if (!switchModes)
        {
            m_modeMgr.switchMode(2, 9, false);
        }
        else
        {
            m_modeMgr.switchMode(0, 0, false);
        }
        // Once this is set, later ticks call m_modeMgr.Tick instead of repeating this method.
        m_preSplashInitialized = true;
    }

    /// <summary>
    /// Loads the data the splash stage waits for, advancing the progress bar as it goes. Readers
    /// and game data are created only if still null. Stats and options are loaded or reset and then
    /// saved, and any bonus-levels text that arrived during startup is applied. The score manager
    /// is built before the object manager because the object manager takes it as a constructor
    /// argument.
    /// </summary>
    public void PostSplashInit()
    {
        bool ok = true;
        if (m_postSplashInitialized)
        {
            // A second call only marks every progress-bar task done and returns, so whatever
            // watches the bar can finish without any work being repeated.
            m_pProgressBar.IncrementNumTasksDone(m_pProgressBar.GetNumTasks());
            return;
        }
        m_pGameImageManager.LoadScoreboardImages();

        m_pProgressBar.IncrementNumTasksDone(1);
        m_pProgressBar.IncrementNumTasksDone(1);
        //Create file readers and read levels
        if (m_pLevelsFileReader == null)
        {
            m_pLevelsFileReader = new JLevelsFileReader(m_language);
            m_pLevelsFileReader.Load(false, null);
        }
        if (m_pBonusLevelsFileReader == null)
        {
            m_pBonusLevelsFileReader = new JLevelsFileReader(m_language);
            m_pBonusLevelsFileReader.Load(true, null);
        }

        // Bonus levels are appended after both readers have loaded, so SetWidestTextInfo below
        // measures regular and bonus names together.
        m_pLevelsFileReader.AppendBonusLevelsFile(m_pBonusLevelsFileReader);

        SetWidestTextInfo(m_language);
        m_pProgressBar.IncrementNumTasksDone(1);
        m_pProgressBar.IncrementNumTasksDone(1);
        m_pProgressBar.IncrementNumTasksDone(1);

        //Create game data and load game or create new game
        if (m_pGameData == null)
        {
            m_pGameData = new PeldaVioData(m_pLevelsFileReader, m_bIsDemo);
        }

        bool addStats = false;
        bool updateLocalStatsFile = false;
        // A stats file that exists but fails to load is reset. In that case, or when there is no
        // file, addStats is true for the SaveStats call.
        if (m_saveFileMgr.ValidStatsFileExists(false))
        {
            if (!m_pGameData.Load(false))
            {
                m_pGameData.ResetGame();
                addStats = true;
            }
        }
        else
        {
            addStats = true;
        }

        // Both cloud checks return true in this class, so this evaluates to false.
        updateLocalStatsFile = CloudIsAvailable() && !CloudStatsFileIsInCloud();
        m_saveFileMgr.SaveStats(addStats, updateLocalStatsFile);
        FetchCloudStatsFile();

        if (m_saveFileMgr.ValidOptionsFileExists())
        {
            if (!m_pTipManager.LoadOptions())
            {
                m_pTipManager.ResetOptions();
                m_saveOptionsFile = true;
            }
            // Game options are read only when IsOldLocalStatsFile is false; otherwise the
            // game-data options keep their current values.
            if (!m_saveFileMgr.IsOldLocalStatsFile())
            {
                if (!m_pGameData.LoadOptions())
                {
                    m_pGameData.ResetOptions();
                    m_saveOptionsFile = true;
                }
            }
            if (m_saveOptionsFile)
            {
                m_saveFileMgr.SaveOptions();
            }
        }
        else
        {
            // With no options file, the in-memory copy is discarded and a new file is written with
            // language value 6. Its result is the only thing that can make ok false.
            m_saveFileMgr.UnloadOptionsMemFile();
            ok = m_saveFileMgr.SaveOptions(6);
        }

        if (m_bonusLevelsText != null) // bonus levels have been updated so apply new ones.
        {
            // Text that BonusLevelsCallback stored before the readers existed replaces the bonus
            // reader's levels here. UpdateBonusLevels then rewires the main reader, saves, and
            // clears m_bonusLevelsText.
            m_pBonusLevelsFileReader.RemoveBonusLevels();
            m_pBonusLevelsFileReader.Load(true, m_bonusLevelsText);
            UpdateBonusLevels();
        }

        // A failed options save is recorded through both file-system-full flags instead of
        // stopping initialization.
        if (!ok)
        {
            //Can't create the save files due to lack of space
            m_bFileSystemFull = true;
            m_bShowFileSystemFullMsg = true;
            ok = true;
        }

        m_pProgressBar.IncrementNumTasksDone(1);

        //Create score manager
        m_pScoreManager = new JScoreManager(m_pTimer, m_pGameImageManager);

        m_pProgressBar.IncrementNumTasksDone(1);

        //Create object manager
        m_pObjectManager = new JObjectManager(
                m_pTimer,
                m_pAuxTimer,
                m_pRandom,
                m_pScoreManager,
                m_pGameImageManager,
                m_pSoundManager,
                m_pTipManager);

        // The scene must contain a GameObject named GoogleAnalyticsManager. Otherwise Find returns
        // null and the GetComponent call fails.
        m_googleAnalytics = GameObject.Find("GoogleAnalyticsManager").GetComponent<GoogleAnalyticsV3>();
        m_pProgressBar.IncrementNumTasksDone(1);

        m_postSplashInitialized = true;
    }


    protected void pauseApp()
    {
    }
    public void ShutDownApplet()
    {
        Application.Quit();
    }
    /// <summary>
    /// m_bIsAppletShuttingDown is raised first. The current mode is then ended with argument 9 and
    /// sounds are stopped before the save-file manager shuts down and the app quits.
    /// </summary>
    public void ShutDownAppletDispatch()
    {
        m_bIsAppletShuttingDown = true;
        //Clear the screen
        AAImage.DrawCenteredImage(121, m_sWindowRect, true);

        //Process Mode events/ overrides
        if (m_modeMgr.m_currentMode != null)
        {
            m_modeMgr.m_currentMode.EndMode(9);
        }
        //Notify the runtime applet components that we are shutting down
        if (m_pSoundManager != null)
        {
            m_pSoundManager.StopAll();
        }

        m_saveFileMgr.Shutdown();

        Application.Quit();
    }
    public void WaitForShutDownDispatch()
    {
    }
    /// <summary>
    /// Quits through ShutDownApplet, then drops all references and clears m_started so startApp
    /// could run again. get() returns null afterwards.
    /// </summary>
    protected void destroyApp(bool isUnconditional)
    {
        ShutDownApplet();
        WaitForShutDownDispatch();

        m_app = null;
        m_sScreenRect = null;
        m_sWindowRect = null;
        m_keyPad = null;
        m_modeMgr = null;

        m_pFonts.Clear();

        m_pGameImageManager = null;
        m_pScoreManager = null;
        m_pSoundManager = null;
        m_pTipManager = null;
        m_pBgManager = null;
        m_pListHelper = null;
        m_pObjectManager = null;
        m_pGameData = null;
        m_pLevelsFileReader = null;
        m_pBonusLevelsFileReader = null;
        m_pTimer = null;
        m_pAuxTimer = null;
        m_pRandom = null;
        m_pProgressBar = null;
        m_pTxtMgr = null;
        m_versionString = null;
        m_bonusLevelsModDate = "";
        m_bonusLevelsText = null;
        m_nWidestGroupNameGroups = null;
        m_nWidestLevelNameGroups = null;
        m_nWidestLevelNameLevels = null;
        m_nWidestBonusLevelNameLevels = null;
        m_nWidestDifficultyIds = null;
        m_started = false;
    }

    /// <summary>
    /// Appends one numbered line to a rolling buffer sized to the screen height. Before adding, the
    /// oldest lines are dropped while (m_lines + 1) * fontHeight exceeds the height. Example: with
    /// font height 20 and height 320, a buffer of 16 lines drops one, and the new line brings it
    /// back to 16. Without a SMALL font or a screen rect, 20 and 320 are used.
    /// </summary>
    public void AddDebugText(string text)
    {
        if (m_freezeText)
        {
            return;
        }
        int fontHeight = 20;
        int appletHeight = 320;
        if (m_pFonts.Get("SMALL") != null)
        {
            fontHeight = m_pFonts.Get("SMALL").getFontHeight();
        }
        if (m_sScreenRect != null)
        {
            appletHeight = m_sScreenRect.dy;
        }
        string lineText = m_lineCounter + ": ";
        if (m_text == null)
        {
            m_text = "";
            m_lines = 0;
        }
        else
        {
            if ((m_lines + 1) * fontHeight > appletHeight)
            {
                while ((m_lines + 1) * fontHeight > appletHeight)
                {
                    int newline = m_text.IndexOf('\n');
                    // If the first newline is the last character, only one line remains, so the
                    // buffer is emptied instead of being cut to an empty substring.
                    if ((newline + 1) < m_text.Length)
                    {
                        m_text = m_text.Substring(newline + 1);
                        m_lines--;
                    }
                    else
                    {
                        m_text = "";
                        m_lines = 0;
                    }
                }
            }
        }
        // Every line ends with a newline, which DrawDebugText relies on to split the lines.
        m_text += lineText + text + '\n';
        m_lines++;
        m_lineCounter++;
    }
    /// <summary>
    /// m_lines is reset by the next AddDebugText, while m_lineCounter keeps counting, so numbering
    /// continues after a clear.
    /// </summary>
    public void ClearDebugText()
    {
        m_text = null;
    }
    /// <summary>
    /// Replaces the buffer with a single line, unless the text is frozen.
    /// </summary>
    public void SetDebugText(string text)
    {
        if (m_freezeText)
        {
            return;
        }
        m_text = null;
        AddDebugText(text);
    }
    public void FreezeDebugText()
    {
        m_freezeText = true;
    }
    /// <summary>
    /// Draws each buffered line at x 0, moving down by the font height for each line. Nothing is
    /// drawn without text or without the SMALL font.
    /// </summary>
    public void DrawDebugText()
    {
        AADrawText g = m_pFonts.Get("SMALL");
        if (m_text == null)
        {
            return;
        }
        if (g == null)
        {
            return;
        }
        int p = 0;
        int nextnewline = 0;
        int nextlineysize = 0;
        while (p < m_text.Length)
        {
            nextnewline = m_text.IndexOf('\n', p);
            string line = m_text.Substring(p, nextnewline - p);
            g.drawText(line, 0, line.Length, 0, nextlineysize, Dfn.DEFAULT_LIST_FIELD_TEXT_COLORS, null);
            nextlineysize += g.getFontHeight();
            p = nextnewline + 1;
        }
    }


    /// <summary>
    /// Starts the in or out motion for each button. It sets the left button's frame and the keys
    /// both buttons send when a press is released on them; only the left button's frame is set. The
    /// defaults hide both buttons, with left key 6 (OM_PAUSE) and right key 5 (OM_NULL).
    /// </summary>
    public void SetOverlayButtonInfo(bool leftButtonVisible = false, int leftButtonFrame = 0, int leftButtonKey = 6, bool rightButtonVisible = false, int rightButtonFrame = 0, int rightButtonKey = 5)
    {
        SetOverlayButtonObjectMotion(m_leftOverlayButton, leftButtonVisible);
        SetOverlayButtonObjectMotion(m_rightOverlayButton, rightButtonVisible);

        m_leftOverlayButton.m_pSAI.m_nCurrentFrame = leftButtonFrame;
        m_leftOverlayButtonKey = leftButtonKey;
        m_rightOverlayButtonKey = rightButtonKey;
    }

    /// <summary>
    /// Bit 8 of the motion flags is compared with moveIn, and when they differ the motion is
    /// reversed at the current button time. Then, if bit 2 is clear and the button is not at the
    /// motion's end position, the motion restarts from now; a button already at its end stays where
    /// it is.
    /// </summary>
    public void SetOverlayButtonObjectMotion(JGraphicalObject button, bool moveIn)
    {
        if (moveIn != !((button.m_pSMI.m_nFlags & 8) == 0))
        {
            button.ReverseMotion(m_buttonTimer.Time(), -1, 0);
        }
        //If the motion is in progress or done...
        if ((button.m_pSMI.m_nFlags & 2) == 0)
        {
            if ((button.m_sBRect.x != button.m_pSMI.m_nEndXLoc)
                || (button.m_sBRect.y != button.m_pSMI.m_nEndYLoc))
            {
                button.ResetMotion(m_buttonTimer.Time());
            }
        }
    }

    /// <summary>
    /// Both buttons get a 400-unit motion with ease function 38; the left one moves with x
    /// direction 1 and the right one with -1. Each button is positioned, given its motion, and then
    /// positioned again with a different alignment argument.
    /// </summary>
    public void SetOverlayButtonLocationsAndMotion()
    {
        m_leftOverlayButton.SetBRectLocation(m_sScreenRect, 0, 0, 8, 8);
        m_leftOverlayButton.SetMotion(0, 1, 0, m_buttonTimer.Time(), true, 38, 400, m_sScreenRect, null);
        m_leftOverlayButton.SetBRectLocation(m_sScreenRect, 3, 0, 0, 8);
        m_rightOverlayButton.SetBRectLocation(m_sScreenRect, 2, 0, 8, 8);
        m_rightOverlayButton.SetMotion(0, -1, 0, m_buttonTimer.Time(), true, 38, 400, m_sScreenRect, null);
        m_rightOverlayButton.SetBRectLocation(m_sScreenRect, 4, 0, 0, 8);
    }

    /// <summary>
    /// Sizes a grid from a temporary coin, then replaces any old coins with enough new ones to
    /// cover the screen rect. In portrait only the column argument is set, from the screen width;
    /// in landscape only the row argument, from the height. Example: hi-res portrait with width 720
    /// passes ceil(720 / 10) = 72, and the temporary coin's resulting bRect becomes the grid cell
    /// size.
    /// </summary>
    public void CreateTransitionCoins()
    {
        int nCoinsPerCol = 0,
            nCoinsPerRow = 0;

        if (Screen.width >= 640 && Screen.height >= 640)
        {
            if (get().m_graphics.IsPortrait())
            {
                nCoinsPerCol = Mathf.CeilToInt(m_sScreenRect.dx / (float)NUM_TRANSITION_COINS_PER_ROW_PORTRAIT_HI_RES);
            }
            else
            {
                nCoinsPerRow = Mathf.CeilToInt(m_sScreenRect.dy / (float)NUM_TRANSITION_COINS_PER_COL_LANDSCAPE_HI_RES);
            }
        }
        else
        {
            if (get().m_graphics.IsPortrait())
            {
                nCoinsPerCol = Mathf.CeilToInt(m_sScreenRect.dx / (float)NUM_TRANSITION_COINS_PER_ROW_PORTRAIT_LO_RES);
            }
            else
            {
                nCoinsPerRow = Mathf.CeilToInt(m_sScreenRect.dy / (float)NUM_TRANSITION_COINS_PER_COL_LANDSCAPE_LO_RES);
            }
        }

        JGraphicalObject tempCoin = new JGraphicalObject();
        tempCoin.SetData(m_coinImage, 0, 0, 0, 0x30480004, "Button GUI Bg Manager Layer", 0, nCoinsPerCol, nCoinsPerRow, null);
        m_transitionCoinGridWidth = tempCoin.m_sBRect.dx;
        m_transitionCoinGridHeight = tempCoin.m_sBRect.dy;
        // The temporary coin is released as soon as its size is read; it exists only to measure
        // the grid.
        tempCoin.ReleaseObject(false);

        DestroyTrainsitionCoins();

        // Cell counts round up so that partial cells at the right and bottom edges still get
        // coins. Example: a 720x1200 rect with 72x72 cells gives 10 per row and 17 rows, so 170
        // coins.
        int nCoinsPerRowT = Mathf.CeilToInt((float)m_sScreenRect.dx / (float)m_transitionCoinGridWidth);
        int nTotalNumberOfCoins = Mathf.CeilToInt((float)m_sScreenRect.dy / (float)m_transitionCoinGridHeight) * nCoinsPerRowT;

        m_transitionCoins = new JGraphicalObject[nTotalNumberOfCoins];

        for (int i = 0; i < m_transitionCoins.Length; i++)
        {
            m_transitionCoins[i] = new JGraphicalObject();
            // Each coin's width is 240% of the cell width plus a random extra percentage from
            // GetInt(20), using integer division. With a cell width of 72 the base is 172.
            int coinWidth = TRANSITION_COIN_MIN_SCALE_PERCENT * m_transitionCoinGridWidth / 100
                                                    + m_pRandom.GetInt(TRANSITION_COIN_SCALE_PERCENT_VARIATION) * m_transitionCoinGridWidth / 100;
            // The argument 1 + i differs for every coin, and the coin width goes into the slot the
            // temporary coin used for its column count.
            m_transitionCoins[i].SetData(
                m_coinImage,
                0,
                0,
                0,
                0x30480004,
                "Button GUI Bg Manager Layer",
                1 + i,
                coinWidth,
                0,
                null);

            // Only every fourth coin (indices 0, 4, 8, ...) gets a random colour variation of 32.
            if ((i % 4) == 0)
                m_transitionCoins[i].SetRandomColor(TRANSITION_COIN_COLOR_VARIATION);

            // Coins are placed and drawn once at creation, before any motion is set.
            m_transitionCoins[i].SetBRectLocation(m_sScreenRect, 3, 0, 0, 0);
            m_transitionCoins[i].Draw(null, 0, 0, null);
        }

        //Randomize the transition coin layer order
        for (int j = 0; j < m_transitionCoins.Length; j++)
        {
            // Swaps slot j with a slot chosen by GetInt(Length - j) from j onward, so only slots
            // not yet fixed are picked. The array order, which SetTransitionCoinMotion maps to
            // grid positions, becomes random.
            int i = j + m_pRandom.GetInt(m_transitionCoins.Length - j);
            if (i != j)
            {
                JGraphicalObject tempCoinPtr = m_transitionCoins[j];
                m_transitionCoins[j] = m_transitionCoins[i];
                m_transitionCoins[i] = tempCoinPtr;
            }
        }
    }
    /// <summary>
    /// Releases each coin and drops the array; when the array is null, no coins are touched.
    /// CreateTransitionCoins calls this before allocating a new set.
    /// </summary>
    public void DestroyTrainsitionCoins()
    {
        if (m_transitionCoins != null)
        {
            if (m_transitionCoins.Length > 0)
            {
                for (int i = 0; i < m_transitionCoins.Length; i++)
                {
                    m_transitionCoins[i].ReleaseObject(false);
                }
            }
        }
        m_transitionCoins = null;
    }
    /// <summary>
    /// Gives every coin a random delay (0 plus GetInt(100)) and duration (100 plus GetInt(200)),
    /// restarts its motion, and then raises the flags tickDispatch watches. Moving in uses ease 18
    /// and first places each coin at its grid cell with a random offset; moving out uses ease 19
    /// from wherever the coins are.
    /// </summary>
    public void SetTransitionCoinMotion(bool moveIn)
    {
        int index;
        int nCoinsPerRow = Mathf.CeilToInt((float)m_sScreenRect.dx / (float)m_transitionCoinGridWidth);

        AARect initialCoinLocation = new AARect(0, 0, m_transitionCoinGridWidth, m_transitionCoinGridHeight);

        for (index = 0; index < m_transitionCoins.Length; index++)
        {
            JGraphicalObject coin = m_transitionCoins[index];
            int easeFunc;
            int randomDelay = TRANSITION_COIN_MOTION_MIN_DELAY + m_pRandom.GetInt(TRANSITION_COIN_MOTION_DELAY_VARIATION);
            int randomDuration = TRANSITION_COIN_MOTION_MIN_DURATION + m_pRandom.GetInt(TRANSITION_COIN_MOTION_DURATION_VARIATION);

            if (moveIn)
            {
                easeFunc = TRANSITION_COIN_MOTION_EASE_FUNCTION;

                //Randomize the initial location
                int x_percentage = m_pRandom.GetInt(TRANSITION_COIN_OFFSET_PERCENT_VARIATION) - TRANSITION_COIN_OFFSET_PERCENT_VARIATION / 2;
                // Offsets start at -37 percent because 75 / 2 is 37 in integer division. Example:
                // index 13 with 10 coins per row is column 3, row 1, so x is 3 cell widths plus
                // the offset percentage of one cell width.
                int y_percentage = m_pRandom.GetInt(TRANSITION_COIN_OFFSET_PERCENT_VARIATION) - TRANSITION_COIN_OFFSET_PERCENT_VARIATION / 2;
                initialCoinLocation.x = (index % nCoinsPerRow) * m_transitionCoinGridWidth + x_percentage * m_transitionCoinGridWidth / 100;
                initialCoinLocation.y = (index / nCoinsPerRow) * m_transitionCoinGridHeight + y_percentage * m_transitionCoinGridHeight / 100;

                coin.SetBRectLocation(initialCoinLocation, 1, 1, 0, 0);
            }
            else
            {
                easeFunc = TRANSITION_COIN_MOTION_EASE_FUNCTION + 1;
            }

            coin.SetMotion(randomDelay, -1, 0, m_buttonTimer.Time(), moveIn, easeFunc, randomDuration, m_sScreenRect, null);
            coin.ResetMotion(m_buttonTimer.Time());
        }

        // While m_coinTransitionComplete is false, input dispatch is blocked until tickDispatch
        // sees the out motion finish.
        m_coinTransitionMoveIn = moveIn;
        m_coinTransitionComplete = false;
        m_transitionCoinsInMotionOrPending = true;

        // Sound 58 plays for the in motion and sound 59 for the out motion.
        if (moveIn)
            m_pSoundManager.PlaySound(58, 1, true);
        else
            m_pSoundManager.PlaySound(59, 1, true);

    }

    /// <summary>
    /// Advances every coin and recomputes m_transitionCoinsInMotionOrPending, which is true if any
    /// coin is still moving or waiting. tickDispatch reads it on the next tick to decide whether to
    /// move to the next stage.
    /// </summary>
    public void MoveTransitionCoinsAndUpdateData()
    {
        if (m_transitionCoins != null && !m_coinTransitionComplete)
        {
            m_transitionCoinsInMotionOrPending = false;
            for (int i = 0; i < m_transitionCoins.Length; i++)
            {
                m_transitionCoins[i].MoveAndUpdateData(m_buttonTimer);
                if (m_transitionCoins[i].InMotionOrPending())
                {
                    m_transitionCoinsInMotionOrPending = true;
                }
            }
        }
    }
    /// <summary>
    /// Drawing stops once the transition is complete.
    /// </summary>
    public void DrawTransitionCoins()
    {
        if (m_transitionCoins != null && !m_coinTransitionComplete)
        {
            for (int i = 0; i < m_transitionCoins.Length; i++)
            {
                m_transitionCoins[i].Draw(null, 0, 0, null);
            }
        }
    }
    /// <summary>
    /// Snaps every coin to its end alignment and marks the transition complete at once. This method
    /// does not perform the mode switch that tickDispatch does after an in motion.
    /// </summary>
    public void TransitionCoinsJumpToEndOfMotion()
    {
        if (m_transitionCoins != null && !m_coinTransitionComplete)
        {
            for (int i = 0; i < m_transitionCoins.Length; i++)
            {
                m_transitionCoins[i].SetBRectLocation(m_sScreenRect, 4, 1, 0, 0);
                m_transitionCoins[i].Draw(null, 0, 0, null);
            }
            m_coinTransitionComplete = true;
        }
    }

    /// <summary>
    /// Pointer drag tracking, reset by pointerPressedDispatch. It holds the start point (for
    /// distance and direction), the last accepted point and direction (for filtering), and the
    /// summed absolute filtered movement, which lowers the reversal threshold once any movement has
    /// counted.
    /// </summary>
    public int m_pointerDragStartX;
    public int m_pointerDragStartY;
    public int m_pointerDragLastX;
    public int m_pointerDragLastY;
    public int m_pointerDragXDir;
    public int m_pointerDragYDir;
    public int m_totalPointerDragAbsDx;
    public int m_totalPointerDragAbsDy;
    public bool m_pointerDragged;
    /// <summary>
    /// Mode id at press time. Release and drag events reach the mode only if that mode is still
    /// current.
    /// </summary>
    public int m_pointerPressedModeId;
    public bool m_pointerPressedInButtonGui;
    public JGraphicalObject m_leftOverlayButton;
    public JGraphicalObject m_rightOverlayButton;
    AAImage m_coinImage;
    public JGraphicalObject[] m_transitionCoins;
    public int m_transitionCoinGridWidth;
    public int m_transitionCoinGridHeight;
    public bool m_coinTransitionMoveIn;
    public bool m_transitionCoinsInMotionOrPending;
    /// <summary>
    /// Starts true so that input is dispatched before any coin transition has run.
    /// </summary>
    public bool m_coinTransitionComplete = true;

    public bool m_pointerPressedInOverlayButton;
    public int m_leftOverlayButtonKey;
    public int m_rightOverlayButtonKey;

    public PeldaVioTimer m_buttonTimer;

    public void SetPointerDragStartLoc(int x, int y)
    {
        m_pointerDragStartX = x;
        m_pointerDragStartY = y;
    }
    public void SetPointerDragLastLoc(int x, int y)
    {
        m_pointerDragLastX = x;
        m_pointerDragLastY = y;
    }
    void SetPointerDragDir(int xDir, int yDir)
    {
        m_pointerDragXDir = xDir;
        m_pointerDragYDir = yDir;
    }
    /// <summary>
    /// Filters jitter. Movement whose direction value matches the stored drag direction passes
    /// unchanged. A change of direction must exceed a threshold (40 before any movement has been
    /// accepted, 20 after), and then only the excess beyond the threshold is returned. Example:
    /// with a new xDir of 1 differing from the stored one and a threshold of 40, a delta of 55
    /// returns 15 and a delta of 30 returns 0.
    /// </summary>
    public int GetPointerDragDx(int x)
    {
        int xDelta = x - m_pointerDragLastX;
        int xDir = Dfn.DIR(xDelta);
        int newDragThreshold = m_totalPointerDragAbsDx == 0 ? 40 : 20;
        if (xDir == m_pointerDragXDir)
            return xDelta;
        if (Math.Abs(xDelta) > newDragThreshold)
            return xDelta - xDir * newDragThreshold;
        return 0;
    }
    /// <summary>
    /// Same filter as GetPointerDragDx, applied to the y axis with m_totalPointerDragAbsDy and
    /// m_pointerDragYDir.
    /// </summary>
    public int GetPointerDragDy(int y)
    {
        int yDelta = y - m_pointerDragLastY;
        int yDir = Dfn.DIR(yDelta);
        int newDragThreshold = m_totalPointerDragAbsDy == 0 ? 40 : 20;
        if (yDir == m_pointerDragYDir)
            return yDelta;
        if (Math.Abs(yDelta) > newDragThreshold)
            return yDelta - yDir * newDragThreshold;
        return 0;
    }
    /// <summary>
    /// Manhattan distance from the press point; for example, a move from (10, 10) to (13, 6) gives
    /// 7.
    /// </summary>
    public int CalculatePointerDragDist(int x, int y)
    {
        int xDist = x - m_pointerDragStartX;
        int yDist = y - m_pointerDragStartY;
        return Math.Abs(xDist) + Math.Abs(yDist);
    }

    /// <summary>
    /// Reports only the dominant axis, into a two-element output array. On a tie the y axis wins.
    /// </summary>
    public void CalculatePointerDragDir(int x, int y, int[] dir)
    {
        int xDist = x - m_pointerDragStartX;
        int yDist = y - m_pointerDragStartY;
        if (Math.Abs(xDist) > Math.Abs(yDist))
        {
            dir[0] = Dfn.DIR(xDist);
            dir[1] = 0;
        }
        else
        {
            dir[0] = 0;
            dir[1] = Dfn.DIR(yDist);
        }
    }
    /// <summary>
    /// Maps the dominant axis to a key code: 3 left, 4 right, 1 up (negative y), 2 down. On a tie,
    /// including no movement at all, the vertical branch runs and returns 2.
    /// </summary>
    public int CalculatePointerDragKey(int x, int y)
    {
        int xDist = x - m_pointerDragStartX;
        int yDist = y - m_pointerDragStartY;
        int key;
        if (Math.Abs(xDist) > Math.Abs(yDist))
        {
            key = (xDist < 0) ? 3 : 4;
        }
        else
        {
            key = (yDist < 0) ? 1 : 2;
        }
        return key;
    }
    public bool PointerWasDragged()
    {
        return m_pointerDragged;
    }

    /// <summary>
    /// Resets all drag tracking to the press point. Overlay buttons are hit-tested only when no
    /// coin transition is running. A hit scales the button to 1.1 and tints it yellow, and only a
    /// press outside both buttons reaches the mode, as event 7. During a transition nothing is
    /// dispatched, but the drag state is still reset.
    /// </summary>
    public void pointerPressedDispatch(int x, int y)
    {
        SetPointerDragStartLoc(x, y);
        SetPointerDragLastLoc(x, y);
        SetPointerDragDir(0, 0);
        m_pointerDragged = false;
        m_totalPointerDragAbsDx = 0;
        m_totalPointerDragAbsDy = 0;
        m_pointerPressedModeId = m_modeMgr.GetCurrentModeId();
        m_pointerPressedInButtonGui = false;
        m_pointerPressedInOverlayButton = false;
        if (m_coinTransitionComplete)
        {
            if (m_leftOverlayButton.PointIntersectsBRect(x, y, -16, -16))
            {
                m_pointerPressedInOverlayButton = true;
                m_leftOverlayButton.TriggerScale(m_buttonTimer.Time(), 1.1f, 50);
                m_leftOverlayButton.SetGameObjectColor(Color.yellow);
            }
            else if (m_rightOverlayButton.PointIntersectsBRect(x, y, -16, -16))
            {
                m_pointerPressedInOverlayButton = true;
                m_rightOverlayButton.TriggerScale(m_buttonTimer.Time(), 1.1f, 50);
                m_rightOverlayButton.SetGameObjectColor(Color.yellow);
            }
            else
            {
                m_modeMgr.HandleEvent(7, x, y);
            }
        }
    }
    /// <summary>
    /// For a press that started in an overlay button, both buttons' scale and colour are restored.
    /// A key event is then sent with the key of whichever button the release lands in, which can
    /// differ from the button pressed; releasing outside both sends nothing. Other presses become
    /// event 8 only if the mode has not changed since the press.
    /// </summary>
    public void pointerReleasedDispatch(int x, int y)
    {
        if (m_coinTransitionComplete)
        {
            int currentModeID = m_modeMgr.GetCurrentModeId();
            if (m_pointerPressedInButtonGui)
            {
            }
            else if (m_pointerPressedInOverlayButton)
            {
                m_leftOverlayButton.TriggerScale(m_buttonTimer.Time(), 1.0f, 50);
                m_rightOverlayButton.TriggerScale(m_buttonTimer.Time(), 1.0f, 50);
                m_leftOverlayButton.SetGameObjectColor(Color.white);
                m_rightOverlayButton.SetGameObjectColor(Color.white);
                if (m_leftOverlayButton.PointIntersectsBRect(x, y, -16, -16))
                {
                    m_modeMgr.HandleEvent(1, m_leftOverlayButtonKey, 0);
                }
                else if (m_rightOverlayButton.PointIntersectsBRect(x, y, -16, -16))
                {
                    m_modeMgr.HandleEvent(1, m_rightOverlayButtonKey, 0);
                }
            }
            else if (currentModeID == m_pointerPressedModeId)
            {
                m_modeMgr.HandleEvent(8, x, y);
            }
        }
    }
    /// <summary>
    /// Only filtered movement counts as a drag, and it is sent to the mode as event 9. The last
    /// location advances only on an axis whose filtered delta is non-zero, so small reversals keep
    /// being measured from the last accepted point until one clears the threshold.
    /// </summary>
    public void pointerDraggedDispatch(int x, int y)
    {
        int dx = GetPointerDragDx(x);
        int dy = GetPointerDragDy(y);
        if (dx != 0 || dy != 0)
        {
            m_pointerDragged = true;
            if (m_coinTransitionComplete)
            {
                if (m_pointerPressedInButtonGui)
                {
                }
                else if (m_pointerPressedInOverlayButton)
                {
                }
                else if (m_modeMgr.GetCurrentModeId() == m_pointerPressedModeId)
                {
                    m_modeMgr.HandleEvent(9, x, y);
                }
            }
        }

        // The totals grow only with filtered movement. Once a total is non-zero, GetPointerDragDx
        // or GetPointerDragDy uses the lower threshold of 20 for that axis.
        m_totalPointerDragAbsDx += Math.Abs(dx);
        m_totalPointerDragAbsDy += Math.Abs(dy);
        if (x != m_pointerDragLastX)
            m_pointerDragXDir = Dfn.DIR(dx);
        if (y != m_pointerDragLastY)
            m_pointerDragYDir = Dfn.DIR(dy);
        if (dx != 0)
            m_pointerDragLastX = x;
        if (dy != 0)
            m_pointerDragLastY = y;
    }
    /// <summary>
    /// A mapped key press is sent to the mode manager twice, as event 2 and then as event 1. Key 0
    /// means unmapped and is ignored, and so is every key during a transition.
    /// </summary>
    public void keyPressedDispatch(KeyCode keycode)
    {
        if (m_coinTransitionComplete)
        {
            int key = m_keyPad.keyPressed(keycode);
            if (key != 0)
            {
                m_modeMgr.HandleEvent(2, key, 0);
                m_modeMgr.HandleEvent(1, key, 0);
            }
        }
    }
    /// <summary>
    /// A release sends event 3 only.
    /// </summary>
    public void keyReleasedDispatch(KeyCode keycode)
    {
        if (m_coinTransitionComplete)
        {
            int key = m_keyPad.keyReleased(keycode);
            if (key != 0)
            {
                m_modeMgr.HandleEvent(3, key, 0);
            }
        }
    }
    /// <summary>
    /// Resizes are forwarded only after PreSplashInit has built the mode manager.
    /// </summary>
    public void sizeChangedDispatch(int width, int height)
    {
        if (m_modeMgr != null)
        {
            m_modeMgr.HandleScreenResize(width, height);
        }
    }

    /// <summary>
    /// Ad scheduling state. A network or local ad is pending while its flag is set, and the
    /// remove-ads message flag is raised whenever an ad is scheduled. Every
    /// NUM_TIMES_STARTED_PER_AD counted starts trigger ShowAd.
    /// </summary>
    public bool m_showNetworkAd;
    public bool m_showLocalAd;
    public bool m_showRemoveAdMessage;
    public const int NUM_TIMES_STARTED_PER_AD = 5;
    public int m_numTimesStartedSinceLastAd;

    /// <summary>
    /// Does nothing while ads are disabled. Otherwise it resets the start counter and prefers a
    /// network ad when Advertisement.IsReady. With showImmediately false, the network ad stays
    /// pending for whoever checks IsShowNetworkAdSet. If no network ad is ready, a local ad is
    /// flagged instead.
    /// </summary>
    public void ShowAd(bool showImmediately)
    {
        if (m_pGameData.AreAdsEnabled())
        {
            m_numTimesStartedSinceLastAd = 0;
            m_showRemoveAdMessage = true;
            m_showNetworkAd = false;
            m_showLocalAd = false;
            if (Advertisement.IsReady())
            {
                m_showNetworkAd = true;
                if (showImmediately)
                {
                    ShowNetworkAd();
                }
            }
            else
            {
                m_showLocalAd = true;
            }
        }
    }
    public bool IsShowNetworkAdSet()
    {
        return m_showNetworkAd;
    }
    public bool IsNetworkAdShowing()
    {
        return Advertisement.isShowing;
    }
    /// <summary>
    /// The pending flag is cleared before showing so the same ad is not shown twice.
    /// </summary>
    public void ShowNetworkAd()
    {
        m_showNetworkAd = false;
        Advertisement.Show();
    }
    public bool IsShowLocalAdSet()
    {
        return m_showLocalAd;
    }
    public void ClearShowLocalAd()
    {
        m_showLocalAd = false;
    }

    /// <summary>
    /// Example: with ads enabled, the fifth call brings the counter to 5 and calls ShowAd(true),
    /// which resets the counter to 0, so an ad comes every five calls.
    /// </summary>
    public void IncrementNumTimesStartedSinceLastAd()
    {
        if (m_pGameData.AreAdsEnabled())
        {
            ++m_numTimesStartedSinceLastAd;
            if (m_numTimesStartedSinceLastAd >= NUM_TIMES_STARTED_PER_AD)
            {
                ShowAd(true);
            }
        }
    }
    public bool IsShowRemoveAdsMessageSet()
    {
        return m_showRemoveAdMessage;
    }
    public void ClearShowRemoveAdsMessage()
    {
        m_showRemoveAdMessage = false;
    }

    /// <summary>
    /// The handlers only set a flag. tickDispatch does the balance check once the store reports
    /// itself initialized and game data exists.
    /// </summary>
    public void OnSoomlaStoreIntitialized()
    {
        Debug.Log("------------------------------------------OnSoomlaStoreIntitialized Fired----------------------------------------------------");
        m_checkIAPPurchaseStatus = true;
    }

    /// <summary>
    /// A failed restore leaves the flag unchanged.
    /// </summary>
    public void OnRestoreTransactionsFinished(bool success)
    {
        if (success)
        {
            Debug.Log("------------------------------------------OnRestoreTransactionsFinished Fired----------------------------------------------------");
            m_checkIAPPurchaseStatus = true;
        }
    }
    /// <summary>
    /// Exceptions from the purchase call are logged and swallowed. A completed purchase is detected
    /// through OnItemPurchased, not here.
    /// </summary>
    public void BuyRemoveAdsItem()
    {
        try
        {
            Debug.Log("attempt to purchase");
            StoreInventory.BuyItem("remove_ads_item_id");
        }
        catch (System.Exception ex)
        {
            Debug.Log("SOOMLA/UNITY" + ex.Message);
        }

    }

    public void BuyUnlockAllLevelsItem()
    {
        try
        {
            Debug.Log("attempt to purchase");
            StoreInventory.BuyItem("unlock_all_levels_item_id");
        }
        catch (System.Exception ex)
        {
            Debug.Log("SOOMLA/UNITY" + ex.Message);
        }

    }
    public void OnItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        Debug.Log("------------------------------------------OnItemPurchased Fired----------------------------------------------------");
        m_checkIAPPurchaseStatus = true;
    }
    /// <summary>
    /// Applies owned store items to game data, changing each setting only when the item is owned
    /// and not yet applied. A remove-ads balance of 1 or more while ads are enabled turns ads off
    /// (the negation of true) and clears the remove-ads message; the unlock item sets unlock-all
    /// the same way. If anything changed, certain screens are reloaded and stats are saved.
    /// </summary>
    void CheckIAP_PurchaseStatus()
    {
        bool changed = false;
        bool itemPurchased = (StoreInventory.GetItemBalance("remove_ads_item_id") >= 1);
        if (itemPurchased && m_pGameData.AreAdsEnabled())
        {
            m_pGameData.SetAdsEnabled(!m_pGameData.AreAdsEnabled());
            if (!m_pGameData.AreAdsEnabled())
            {
                ClearShowRemoveAdsMessage();
            }
            changed = true;
        }
        itemPurchased = (StoreInventory.GetItemBalance("unlock_all_levels_item_id") >= 1);
        if (itemPurchased && !m_pGameData.IsUnlockAllLevelsSet())
        {
            m_pGameData.SetUnlockAllLevels(!m_pGameData.IsUnlockAllLevelsSet());
            changed = true;
        }
        if (changed)
        {
            // The active-menu value is read only while mode 2 is current, where the mode object is
            // cast to AAModeMainMenu; in any other mode it is -1.
            int nActiveMenu = (m_modeMgr.m_currentMode.m_id == 2) ? ((AAModeMainMenu)m_modeMgr.m_currentMode).m_nActiveMenu : -1;
            //Switch to the main menu, because if we are on it we need to reload it to add or remove the ads/store lines or if
            //we are on the options menu we need to remove the "remove ads option"
            if ((m_modeMgr.m_currentMode.m_id == 6 || m_modeMgr.m_currentMode.m_id == 2 &&
            (nActiveMenu == 3 || nActiveMenu == 1 || nActiveMenu == 2)))
            {
                m_modeMgr.ReloadMode(-1, -1, false);
            }
            // Stats are saved whether or not a reload happened, so the purchase result persists.
            m_saveFileMgr.SaveStats(true, true);
        }
    }
    /// <summary>
    /// Set by store events and cleared by tickDispatch just before CheckIAP_PurchaseStatus runs.
    /// </summary>
    public bool m_checkIAPPurchaseStatus;
    /// <summary>
    /// Per-frame driver. The button timer updates first so that the coin-state check, motions and
    /// draws below all use one time value. When coins moving in have all stopped, the mode switch
    /// held in m_nextMode happens behind the covering coins and the out motion starts. When the out
    /// motion ends, the transition is complete and input resumes.
    /// </summary>
    public void tickDispatch()
    {
        if (m_buttonTimer != null)
        {
            m_buttonTimer.UpdateTime();
        }
        //Process Mode events/ overrides
        if (m_transitionCoins != null && !m_coinTransitionComplete && !m_transitionCoinsInMotionOrPending)
        {
            if (m_coinTransitionMoveIn)
            {
                m_modeMgr.switchMode(m_modeMgr.m_nextMode, m_modeMgr.m_nextModeParm, false);
                // The timer is refreshed after the mode switch so that the out motion starts from
                // the time after the switch's work.
                m_buttonTimer.UpdateTime();
                SetTransitionCoinMotion(false);
            }
            else
            {
                m_coinTransitionComplete = true;
            }
        }

        // PreSplashInit runs on the first tick, before the overlay-button calls below, which need
        // the buttons it creates.
        if (!m_preSplashInitialized)
        {
            PreSplashInit();
        }
        else if (!AGR.get().m_bSuspended)
        {
            m_modeMgr.Tick();
        }

        m_leftOverlayButton.MoveAndUpdateData(m_buttonTimer);
        m_rightOverlayButton.MoveAndUpdateData(m_buttonTimer);
        MoveTransitionCoinsAndUpdateData();
        m_leftOverlayButton.Draw(null, 0, 0, null);
        m_rightOverlayButton.Draw(null, 0, 0, null);
        DrawTransitionCoins();

        //Check for completed transactions once the store is initialized.
        if (m_checkIAPPurchaseStatus && m_pGameData != null && SoomlaStore.Initialized)
        {
            // The flag is cleared before the check, so an event raised during the check sets it
            // again for the next tick.
            m_checkIAPPurchaseStatus = false;
            CheckIAP_PurchaseStatus();
        }


        //Call state on sync complete
        if (m_callStatsCallback)
        {
            // The flag is set in OnSavedGameDataRead, and StatsCallback runs here on the tick.
            StatsCallback();
            m_callStatsCallback = false;
        }

        //Call after new cloud stats file has been fed back or enough time has passed
        if (m_reportAchievementsAndScores && m_pGameData != null)
        {
            // Reports once per start or resume: either cloud stats are done
            // (m_okToUploadCloudStats) or the delay set in startApp or HandleResume has passed.
            if (m_okToUploadCloudStats || Time.time > m_reportAchievementsAndScoresTime)
            {
                m_reportAchievementsAndScores = false;
                m_pGameData.CheckReportAllAchievementProgressAndScores();
            }
        }
    }

    /// <summary>
    /// Saves stats on suspend once game data exists.
    /// </summary>
    public void HandleSuspend()
    {
        //Save on de-activation (going to the home screen)
        if (m_pGameData != null)
        {
            m_saveFileMgr.SaveStats(true, true);
        }
    }
    /// <summary>
    /// After PreSplashInit has run, refetches leaderboards, bonus levels and cloud stats, and
    /// rearms the delayed achievement report.
    /// </summary>
    public void HandleResume()
    {
        //Load on re-activation
        if (m_preSplashInitialized)
        {
            PeldaVioData.FetchLeaderboards();
            FetchBonusLevelsFile();
            // UpdateCloudStatsAtStartUpOnly returns false, so cloud stats are fetched on every
            // resume.
            if (!UpdateCloudStatsAtStartUpOnly())
            {
                FetchCloudStatsFile();
            }
            m_reportAchievementsAndScores = true;
            m_reportAchievementsAndScoresTime = Time.time + REPORT_ACHIEVEMENTS_AND_SCORES_DELAY_TIME;
        }
    }


    /// <summary>
    /// Membership tests over the ST_ codes.
    /// </summary>
    private bool ScreenTypeIsIn240To320Range(int screenType)
    {
        return (screenType == ST_240x240 || screenType == ST_240x320 || screenType == ST_320x240);
    }
    public bool ScreenTypeIsIn176To220Range(int screenType)
    {
        return (screenType == ST_176W || screenType == ST_220x176);
    }

    /// <summary>
    /// Fits the level board, scoreboard and camera to the screen. The level size is its columns and
    /// rows times 64. In portrait, the scoreboard background is 704 wide and aspect is 704 / 800 =
    /// 0.88; in landscape, its height of 704 is divided by 1024 minus the scoreboard and button-GUI
    /// heights. The level size divided by aspect gives the on-screen size: 10 columns are 640, and
    /// 640 / 0.88 rounds to 727.
    /// </summary>
    public void SetObjectAndScoreMgrBRects(int group, int level)
    {
        int[] bgTileSize = new int[2];
        int[] scoreboardBgHeight = new int[1];
        int[] clampedLevelSize = new int[2];
        AARect clampedBoardBRect = new AARect();
        AARect scoreboardBRect = new AARect();
        AARect levelPlayRect = new AARect();

        AARect scoreboardBgRect = new AARect();

        float aspect = 1.0f;
        m_pLevelsFileReader.GetNumColsAndRows(group, level, clampedLevelSize);

        clampedLevelSize[0] *= 64;
        clampedLevelSize[1] *= 64;

        m_pScoreManager.GetMinMaxBgBRectDimensions(bgTileSize, scoreboardBgHeight);

        if (get().m_graphics.m_screenWidth <= get().m_graphics.m_screenHeight)
        {
            //portrait orientation
            scoreboardBgRect.dx = 704;
            aspect = scoreboardBgRect.dx / 800f;
        }
        else
        {
            //landscape orientation
            scoreboardBgRect.dy = 704;
            aspect = (float)scoreboardBgRect.dy / (float)(1024 - scoreboardBgHeight[0] - m_sButtonGuiRect.dy);
        }
        int scaledLevelWidth = (int)(clampedLevelSize[0] / aspect + 0.5);
        int scaledLevelHeight = (int)(clampedLevelSize[1] / aspect + 0.5);
        clampedBoardBRect.dx = Math.Min(scaledLevelWidth, m_sScreenRect.dx);


        // The board takes the full scaled level height if that height plus the minimum tile height
        // fits, and the scoreboard then takes the leftover height up to its own height. Otherwise
        // the board is clipped so the full scoreboard fits.
        if (scaledLevelHeight + bgTileSize[1] <= m_sScreenRect.dy)
        {
            //We have enough vertical-space for the entire level.
            clampedBoardBRect.dy = scaledLevelHeight;
            scoreboardBRect.dy = Math.Min(m_sScreenRect.dy
                                  - scaledLevelHeight, scoreboardBgHeight[0]);
        }
        else
        {
            //We will need to hack a bit since we are clipping the height
            clampedBoardBRect.dy = m_sScreenRect.dy - scoreboardBgHeight[0];
            scoreboardBRect.dy = scoreboardBgHeight[0];
        }

        // The remaining scoreboard-background dimension is converted back by multiplying by aspect
        // and rounding to nearest.
        if (get().m_graphics.m_screenWidth <= get().m_graphics.m_screenHeight)
        {
            scoreboardBgRect.dy = (int)(clampedBoardBRect.dy * aspect + 0.5);
        }
        else
        {
            scoreboardBgRect.dx = (int)(clampedBoardBRect.dx * aspect + 0.5);
        }
        // The scoreboard is at least as wide as the minimum tile width, and as wide as the board
        // if that is wider.
        scoreboardBRect.dx = Math.Max(clampedBoardBRect.dx, bgTileSize[0]);

        // The combined rect's height is the board height plus the scoreboard height, and it is
        // aligned within the screen. The board and scoreboard are then aligned inside it with
        // different vertical arguments.
        m_sWindowAndScoreboardRect.RectSet(0, 0,
                                           scoreboardBRect.dx,
                                           clampedBoardBRect.dy + scoreboardBRect.dy);
        m_sWindowAndScoreboardRect.RectAlignRect1InRect2(m_sScreenRect, 1, 1);

        clampedBoardBRect.RectAlignRect1InRect2(m_sWindowAndScoreboardRect, 1, 0);

        //Get bRect for the render width and height
        scoreboardBgRect.RectAlignRect1InRect2(clampedBoardBRect, 1, 1);

        scoreboardBRect.RectAlignRect1InRect2(m_sWindowAndScoreboardRect, 1, 2);
        levelPlayRect.RectSet(m_pLevelsFileReader.GetPlayableBRect(group, level));
        // The playable rect is given in level cells and is scaled by 64 to match clampedLevelSize.
        levelPlayRect.RectMultiply(64);

        Camera cam = Camera.main;

        int extentDy = scoreboardBRect.dy + m_sButtonGuiRect.dy;

        // The orthographic size is half the visible height: the scoreboard background height plus
        // the scoreboard and button-GUI height scaled by aspect. The camera is raised by half that
        // extent times (1 - aspect); for example, an extent of 200 with aspect 0.88 gives 100 *
        // 0.12 = 12.
        cam.orthographicSize = (scoreboardBgRect.dy + (extentDy * (aspect))) / 2.0f;

        float camOffset = extentDy / 2.0f;
        camOffset *= (1.0f - aspect);

        //Center the camera
        Graphics graphics = get().m_graphics;
        cam.transform.position = new Vector3(
            graphics.m_pixelScreenWidth / 2f,
            graphics.m_pixelScreenHeight / 2f + camOffset,
            cam.transform.position.z
            );

        m_pObjectManager.SetBRects(clampedLevelSize[0], clampedLevelSize[1],
                                   scoreboardBgRect, clampedBoardBRect, levelPlayRect);

        m_pScoreManager.SetBRects(scoreboardBRect);
    }

    /// <summary>
    /// Creates one DF UI panel per named layer, in this order. Each call takes the next ZOrder, so
    /// the order of this list sets the ZOrders, from World Bg Manager Layer lowest to Button GUI Bg
    /// Manager Layer highest. Other code refers to these layers by name, for example the overlay
    /// buttons and coins use Button GUI Bg Manager Layer.
    /// </summary>
    public void SetupDFUISortingLayers()
    {
        SetupDFUISortingLayer("World Bg Manager Layer");
        SetupDFUISortingLayer("BG Stagnant Layer");
        SetupDFUISortingLayer("BG Special Normal Layer");
        SetupDFUISortingLayer("BG Special Water Splash Layer");
        SetupDFUISortingLayer("BG Moving Layer");
        SetupDFUISortingLayer("Shadow Layer");
        SetupDFUISortingLayer("AG Object Layer");
        SetupDFUISortingLayer("Indicator Layer");
        SetupDFUISortingLayer("Tip Layer");
        SetupDFUISortingLayer("Graphical Object Layer");
        SetupDFUISortingLayer("Default");
        SetupDFUISortingLayer("Score Bg Manager Layer");
        SetupDFUISortingLayer("Scoreboard Layer");
        SetupDFUISortingLayer("List Bg Manager Layer");
        SetupDFUISortingLayer("List Frame Layer");
        SetupDFUISortingLayer("List Bg Layer");
        SetupDFUISortingLayer("List Fg Layer");
        SetupDFUISortingLayer("List Body Layer");
        SetupDFUISortingLayer("List Overlay Layer");
        SetupDFUISortingLayer("Button GUI Bg Manager Layer");
    }

    /// <summary>
    /// Each panel covers the manager's screen size at position 0,0 and is named after its layer.
    /// </summary>
    public void SetupDFUISortingLayer(string layer)
    {
        GameObject dfUIRoot = GameObject.Find("DF UI Root");
        dfGUIManager dfUI = dfUIRoot.GetComponent<dfGUIManager>();
        Vector2 textureSize = dfUI.GetScreenSize();

        dfPanel dfUILayer = dfUI.AddControl<dfPanel>();
        dfUILayer.name = layer;
        dfUILayer.Size = textureSize;
        dfUILayer.ZOrder = _layerOrder;
        dfUILayer.RelativePosition = new Vector2(0, 0);

        _layerOrder++;
    }

    /// <summary>
    /// Both game timers are always reset. Objects are released before the object manager resets,
    /// and freeObjManVecBuffers is passed through to that reset.
    /// </summary>
    public void ResetGameTimersAndManagers(bool resetScoreManager, bool resetObjectManager, bool freeObjManVecBuffers, bool resetTipManager)
    {
        m_pTimer.Reset();
        m_pAuxTimer.Reset();
        if (resetScoreManager) m_pScoreManager.Reset();
        if (resetObjectManager)
        {
            m_pObjectManager.ReleaseObjects();
            m_pObjectManager.Reset(freeObjManVecBuffers);
        }
        if (resetTipManager) m_pTipManager.ResetState();
    }

    /// <summary>
    /// For one language, finds the difficulty text (ids 81 to 83), group heading and level heading
    /// with the largest SMALL-font width. Strict greater-than keeps the first one on ties. Bonus
    /// groups are skipped for group headings, and their levels are tracked separately by level
    /// number only, without the group.
    /// </summary>
    public void SetWidestTextInfo(int language)
    {
        AADrawText mediumFont = get().m_pFonts.Get("SMALL");
        int j;
        int i;

        int numGroups = m_pLevelsFileReader.GetNumGroups(true);
        int levelsInGroup;
        int xsize;

        int cur_group_length = 0;
        int cur_levelname_length = 0;
        int cur_levelnumber_length = 0; // levelnumber + levelname + groupnumber + groupname
        int cur_bonusnumber_length = 0; //level number for bonus levels
        int cur_difficulty_length = 0;

        for (j = 81; j <= 83; j++)
        {
            string difficutyName = m_pTxtMgr.Txt(j);
            xsize = mediumFont.MeasureTextWidth(difficutyName);
            if (xsize > cur_difficulty_length)
            {
                cur_difficulty_length = xsize;
                m_nWidestDifficultyIds[language] = j;
            }
        }

        for (j = 1; j <= numGroups; j++)
        {
            if (!m_pLevelsFileReader.IsBonusGroup(j))
            {
                string currentName = m_pLevelsFileReader.GetGroupNumberAndNameString(j, m_pLevelsFileReader.GetGroupName(j));
                xsize = mediumFont.MeasureTextWidth(currentName);
                if (xsize > cur_group_length)
                {
                    cur_group_length = xsize;
                    m_nWidestGroupNameGroups[language] = j;
                }
            }
            // Levels in every group, bonus or not, are measured and then split by IsBonusGroup.
            levelsInGroup = m_pLevelsFileReader.GetNumLevelsInGroup(j);
            for (i = 1; i <= levelsInGroup; i++)
            {
                string curLevelName = m_pLevelsFileReader.GetGroupLevelNumberAndNameString(j, i, m_pLevelsFileReader.GetName(j, i));
                xsize = mediumFont.MeasureTextWidth(curLevelName);
                if (m_pLevelsFileReader.IsBonusGroup(j) && xsize > cur_bonusnumber_length)
                {
                    cur_bonusnumber_length = xsize;
                    m_nWidestBonusLevelNameLevels[language] = i;
                }
                else if (!m_pLevelsFileReader.IsBonusGroup(j) && xsize > cur_levelname_length)
                {
                    cur_levelname_length = xsize;
                    m_nWidestLevelNameGroups[language] = j;
                    m_nWidestLevelNameLevels[language] = i;
                }
            }
        }
    }

    /*********************/
    public void Application_SetLanguage(int lang)
    {
        // Order matters: the levels reader and text manager switch language before
        // SetWidestTextInfo measures names, and then the tips, scoreboard images and score manager
        // text are reloaded.
        m_language = lang;

        m_pLevelsFileReader.SetLanguage(m_language);
        m_pTxtMgr.SetLanguage(m_language);
        SetWidestTextInfo(m_language);

        m_pTipManager.LoadTips();
        m_pGameImageManager.ReloadScoreboardLanguageDependentImages();
        m_pScoreManager.SetLanguageDependentData();
    }

    //Determine if w, h matches the current screen width and height.
    public bool SizeIsSame(int width, int height)
    {
        return ((width == m_graphics.m_screenWidth) && (height == m_graphics.m_screenHeight));
    }

    /*********************/
    private void SetScreenInfo(int width, int height)
    {
        // The button-GUI height is 0, so its rect is an empty strip at the bottom and the screen
        // rect takes the whole height; m_sWindowRect is reset to match. The screen type is always
        // ST_240x320.
        int buttonGuiHeight = 0;

        //Set the screen rect.
        m_sButtonGuiRect.RectSet(0, height - buttonGuiHeight, width, buttonGuiHeight);
        m_sScreenRect.RectSet(0, 0, width, height - m_sButtonGuiRect.dy);
        m_sWindowRect.RectSet(m_sScreenRect);

        m_eScreenType = ST_240x320;
    }

    /// <summary>
    /// Rebuilds everything sized from the screen. Graphics is updated first because SetScreenInfo
    /// reads its new pixel size. Managers that may not exist yet are checked for null, and the
    /// board and scoreboard rects are recomputed only when a level is loaded. The coin grid and
    /// overlay buttons are rebuilt last because they use the new screen rect.
    /// </summary>
    public void UpdateScreenDependentData(int width, int height)
    {
        GetGraphics().SetScreenAndCameraInfo(width, height);
        SetScreenInfo(GetScreenWidth(), GetScreenHeight());

        m_pFonts.UpdateFontSizes();
        m_pBgManager.SetBRect(m_sScreenRect);

        // the rebuilt status bar shows only when play draws it, as after the score manager's constructor
        if (m_pScoreManager != null) { m_pScoreManager.ReloadBkg(); m_pScoreManager.CheckSetGameObjectsActive(false); }
        m_pTipManager.HandleScreenResize();
        if (m_pObjectManager != null)
        {
            if (m_pObjectManager.IsLoaded())
            {
                SetObjectAndScoreMgrBRects(m_pScoreManager.Group(), m_pScoreManager.Level());
            }
        }
        if (m_pObjectManager != null) { m_pObjectManager.PreallocateFloatyPool(); }
        if (m_pObjectManager != null)
        {
            if (m_pObjectManager.AreGraphicalObjectsSet())
            {
                m_pObjectManager.SetGraphicalObjects(get().m_pFonts.Get("LARGE"), false,
                                                     m_bPeekModeActive && m_pObjectManager.AllowPeekMode());
            }
        }
        CreateTransitionCoins();
        SetOverlayButtonLocationsAndMotion();
    }

    /// <summary>
    /// Splits a comma-separated string into ints, with one more element than there are commas.
    /// Example: "3,14,15" gives [3, 14, 15]. An empty piece, such as from "" or from the trailing
    /// comma in "1,", makes int.Parse throw a FormatException.
    /// </summary>
    public int[] stringToIntArray(String str)
    {
        String figure;
        int j;
        int cnt = 0;
        int strLen = str.Length;
        for (j = 0; j < strLen; j++)
        {
            if (str[j] == ',')
            {
                cnt++;
            }
        }
        cnt++;
        int[] array = new int[cnt];
        int temp;
        int start = 0;
        int commaIndex = 0;
        for (j = 0; j < cnt; j++)
        {
            commaIndex = str.IndexOf(",", start);
            if (commaIndex >= 0)
            {
                figure = str.Substring(start, commaIndex - start);
            }
            else
            {
                figure = str.Substring(start);
            }
            temp = int.Parse(figure);
            array[j] = temp;
            // After the last piece commaIndex is -1, so start becomes 0, but the loop has already
            // reached its count.
            start = commaIndex + 1;

        }
        return array;
    }
    /// <summary>
    /// Applies a new bonus reader to saved state. A saved bonus game whose level is gone is erased,
    /// and an invalid selected bonus level falls back to 1. Stats are updated, and the main
    /// reader's bonus levels are replaced before widths are remeasured and options and stats are
    /// saved. The text is then written to the bonus levels file and the pending text is cleared.
    /// </summary>
    public void UpdateBonusLevels()
    {
        if (m_saveFileMgr.ValidSavedGameFileExists(true))
        {
            //removing bonus levels from memory may have invalidated the saved game group and level
            //that was loaded, so check now.
            if (!m_pLevelsFileReader.BonusLevelIsStillValid(m_saveFileMgr.GetSavedGameGroup(), m_saveFileMgr.GetSavedGameLevel(), m_pBonusLevelsFileReader))
            {
                m_saveFileMgr.EraseSavedGame();
            }
        }
        //the selected bonus, might have been deleted from list of bonus levels so
        //check that the selectedBonus level is still valid after updating the bonus levels and if not set it to 1
        if (!m_pGameData.SelectedBonusLevelIsStillValid(m_pBonusLevelsFileReader))
        {
            m_pGameData.SetSelectedBonusLevel(1);
        }
        m_pGameData.UpdateBonusLevelStats(m_pBonusLevelsFileReader);
        m_pLevelsFileReader.RemoveBonusLevels();
        m_pLevelsFileReader.AppendBonusLevelsFile(m_pBonusLevelsFileReader);
        SetWidestTextInfo(m_language);
        m_saveFileMgr.SaveOptionsAndStats();

        // File.WriteAllText overwrites any previous copy. This local file is what
        // FetchBonusLevelsFile checks for before sending the stored date.
        File.WriteAllText(Dfn.BONUS_LEVELS_FILE_NAME, m_bonusLevelsText);
        m_bonusLevelsText = null;
    }
    /// <summary>
    /// Refreshes whatever screen shows bonus levels after a new file arrives. Mode 6, or mode 2
    /// with active menu 0, is reloaded. Otherwise, if the last main-menu item was 2: with no bonus
    /// levels the mode switches to 2 with parameter 0, while in mode 2 the mode is reloaded, and
    /// with an invalid selected bonus level the mode switches to 2 with parameter 2.
    /// </summary>
    private void HandleModeForNewBonusLevelsFile()
    {
        if (m_modeMgr.m_currentMode.m_id == 6 ||
            (m_modeMgr.m_currentMode.m_id == 2 && ((AAModeMainMenu)m_modeMgr.m_currentMode).m_nActiveMenu == 0))
        {
            m_modeMgr.ReloadMode(-1, -1, false);
        }
        else if (m_eLastMainMenuItem == 2)
        {
            if (m_pBonusLevelsFileReader.GetTotalNumLevels(true) == 0)
            {
                //we have no bonus levels so switch to the the first bonus level list
                m_modeMgr.switchMode(2, 0, false);
            }
            else if (m_modeMgr.m_currentMode.m_id == 2)
            {
                m_modeMgr.ReloadMode(-1, -1, false);
            }
            else if (!m_pGameData.SelectedBonusLevelIsStillValid(m_pBonusLevelsFileReader))
            {
                //we were on a level screen and not the returning to main and the selected bonus level
                //was no longer valid
                m_modeMgr.switchMode(2, 2, false);
            }
        }
    }
    /// <summary>
    /// Three outcomes by status text. 304 leaves everything as it is. 200 with a non-empty date
    /// that differs from the stored one stores both the date and the text. Anything else is only
    /// logged. Once the readers exist, the bonus reader is reloaded from the text right away;
    /// before that, PostSplashInit applies the stored text.
    /// </summary>
    private void BonusLevelsCallback(string status, string text, string modification_date)
    {
        Debug.Log("**BonusLevelsCallback");
        switch (status)
        {
            case "304 Not Modified":
                Debug.Log("No Need to Update");
                break;
            case "200 OK":
                Debug.Log("NEW FILE");
                Debug.Log(modification_date);
                if (modification_date != null && modification_date.CompareTo("") != 0 && modification_date.CompareTo(m_bonusLevelsModDate) != 0)
                {
                    m_bonusLevelsModDate = modification_date;
                    m_bonusLevelsText = text;
                    // if we are done initializing then we can apply the levels now
                    if (m_pLevelsFileReader != null)
                    {
                        m_pBonusLevelsFileReader.RemoveBonusLevels(); // dumping everything since we are just getting the whole new file from the server
                        m_pBonusLevelsFileReader.Load(true, m_bonusLevelsText);
                        HandleModeForNewBonusLevelsFile();
                    }
                    //else we are not done initializing so the levels won't be applied until the initialization is over.
                }
                else
                {
                    Debug.Log("Not updating because bonus levels date is empty or the same as the local copy!");
                }
                break;
            default:
                // We have an error, the file was not downloaded, status contains the error message.
                Debug.Log(status);
                break;
        }
    }
    /// <summary>
    /// The stored date is sent only if it is non-empty and the local bonus levels file exists.
    /// Otherwise an empty date is passed, so a missing local copy is never paired with the stored
    /// date.
    /// </summary>
    public void FetchBonusLevelsFile()
    {
        if (m_bonusLevelsModDate != null && m_bonusLevelsModDate.CompareTo("") != 0 && File.Exists(Dfn.BONUS_LEVELS_FILE_NAME))
        {
            Debug.Log("Fetching bonus levels file with date: " + m_bonusLevelsModDate);
            S3.Fetch("/bonus_levels/levels.txt", BonusLevelsCallback, m_bonusLevelsModDate);
        }
        else
        {
            Debug.Log("Fetching bonus levels file with no date");
            S3.Fetch("/bonus_levels/levels.txt", BonusLevelsCallback, "");
        }
    }
    /// <summary>
    /// Loads game data with true, saves stats with both flags set, and permits upload.
    /// </summary>
    public void UpdateStats()
    {
        m_pGameData.Load(true);
        Debug.Log("--------------------Cloud stats merged-----------------------");
        m_saveFileMgr.SaveStats(true, true);
        m_okToUploadCloudStats = true;
    }
    /// <summary>
    /// In mode 6, mode 3, or mode 2 with active menu 1 or 2, the mode is reloaded with true as its
    /// last argument. Everywhere else the stats are updated directly.
    /// </summary>
    private void HandleModeForNewCloudStatsFile()
    {
        int nActiveMenu = (m_modeMgr.m_currentMode.m_id == 2) ? ((AAModeMainMenu)m_modeMgr.m_currentMode).m_nActiveMenu : -1;
        if ((m_modeMgr.m_currentMode.m_id == 6 || m_modeMgr.m_currentMode.m_id == 3 ||
            (m_modeMgr.m_currentMode.m_id == 2 && (nActiveMenu == 1 || nActiveMenu == 2))))
        {
            m_modeMgr.ReloadMode(-1, -1, true);
        }
        else
        {
            UpdateStats();
        }
    }

    /// <summary>
    /// Acts only when cloud data is held and game data exists. With a valid stats file, cloud stats
    /// that differ go through HandleModeForNewCloudStatsFile and identical ones only permit upload.
    /// Without a valid file, upload is permitted right away.
    /// </summary>
    public void StatsCallback()
    {
        bool cloudCloudFileIsDownloaded = CloudStatsFileIsDownloaded();

        if (m_pGameData == null)
        {
            return;
        }

        if (cloudCloudFileIsDownloaded) //no error
        {
            if (m_saveFileMgr.ValidStatsFileExists(true))
            {
                if (m_saveFileMgr.CloudStatsFileIsDifferentThanLocalStatsFile())
                {
                    //Are we on the main menu when we get the results back?
                    HandleModeForNewCloudStatsFile();
                }
                else
                {
                    Debug.Log("--------------------Cloud stats are the same as local stats. Nothing to do-----------------------");
                    m_okToUploadCloudStats = true;
                }
            }
            else
            {
                m_okToUploadCloudStats = true;
            }
        }
    }

    //Android Cloud Save Support

    public ISavedGameMetadata m_androidCloudStatsMetadata;
    /// <summary>
    /// The metadata of the open saved game, a pending metadata update, and the last bytes read. The
    /// two bool flags queue a reread or a rewrite for the next successful open.
    /// </summary>
    public SavedGameMetadataUpdate m_androidCloudStatsMetadataUpdate;
    public byte[] m_androidCloudStatsData;
    public bool m_androidRereadData;
    public bool m_androidRewriteData;

    /// <summary>
    /// Opens the cloud stats saved game from the network only, resolving conflicts with the
    /// original. The result arrives in OnSavedGameOpened.
    /// </summary>
    public void OpenAndroidCloudStatsFile()
    {
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(
            Dfn.CLOUD_STATS_FILE_NAME, DataSource.ReadNetworkOnly,
            ConflictResolutionStrategy.UseOriginal, OnSavedGameOpened);
    }

    /// <summary>
    /// Commits m_androidCloudStatsData with the pending metadata update. It needs metadata from a
    /// successful open.
    /// </summary>
    public void WriteAndroidCloudStatsFile()
    {
        PlayGamesPlatform.Instance.SavedGame.CommitUpdate(m_androidCloudStatsMetadata, m_androidCloudStatsMetadataUpdate, m_androidCloudStatsData, OnSavedGameWritten);
    }

    /// <summary>
    /// On success the metadata is kept and any queued rewrite or reread runs now. A failure does
    /// nothing here.
    /// </summary>
    public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            m_androidCloudStatsMetadata = metaData;
            if (m_androidRewriteData)
            {
                m_androidRewriteData = false;
                WriteAndroidCloudStatsFile();
            }
            if (m_androidRereadData)
            {
                m_androidRereadData = false;
                FetchCloudStatsFile();
            }
        }
    }

    /// <summary>
    /// On success the bytes are stored and StatsCallback is deferred to the next tick. On failure a
    /// reread is queued and the file is reopened, so the read repeats after the next successful
    /// open.
    /// </summary>
    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            m_androidCloudStatsData = data;
            m_callStatsCallback = true;
        }
        else
        {
            m_androidRereadData = true;
            OpenAndroidCloudStatsFile();
        }
    }

    /// <summary>
    /// After a successful write, the file is reopened if the returned metadata is closed, so later
    /// reads and writes have open metadata. A failed write queues a rewrite and reopens the file.
    /// </summary>
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (metaData != null && !metaData.IsOpen)
            {
                OpenAndroidCloudStatsFile();
            }
        }
        else
        {
            m_androidRewriteData = true;
            OpenAndroidCloudStatsFile();
        }
    }

    // end Android Cloud Support

    public bool CloudIsAvailable()
    {
        // Both cloud checks return true in this class, and UpdateCloudStatsAtStartUpOnly returns
        // false.
        return true;
    }
    public bool CloudStatsFileIsInCloud()
    {
        return true;
    }
    /// <summary>
    /// Data is present only between a successful read and the next FetchCloudStatsFile that finds
    /// open metadata.
    /// </summary>
    public bool CloudStatsFileIsDownloaded()
    {
        return (m_androidCloudStatsData != null);
    }
    public bool UpdateCloudStatsAtStartUpOnly()
    {
        return false;
    }
    /// <summary>
    /// Blocks upload until new data is read. With open metadata, the old data is cleared and a read
    /// is started; without it, a reread is queued for when OnSavedGameOpened succeeds.
    /// StatsCallback runs at once, and it does nothing while the data is null.
    /// </summary>
    public void FetchCloudStatsFile()
    {
        if (CloudIsAvailable() && CloudStatsFileIsInCloud())
        {
            m_okToUploadCloudStats = false;
            if (m_androidCloudStatsMetadata != null)
            {
                m_androidCloudStatsData = null;
                PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(m_androidCloudStatsMetadata, OnSavedGameDataRead);
            }
            else
            {
                m_androidRereadData = true;
            }
            StatsCallback();
        }
        else
        {
            m_okToUploadCloudStats = CloudIsAvailable();
        }
    }

    /// <summary>
    /// Armed in startApp and HandleResume, and cleared by tickDispatch once the report runs.
    /// </summary>
    public bool m_reportAchievementsAndScores;

    /// <summary>
    /// The Time.time value after which tickDispatch reports even without cloud upload permission.
    /// </summary>
    public float m_reportAchievementsAndScoresTime;

    public const float REPORT_ACHIEVEMENTS_AND_SCORES_DELAY_TIME = 5.0f; // seconds

}
