// Creates the screens on first use and switches between them, behind AGR's coin transition or at once.
public class AAModeMgr
{
    public AAMode m_currentMode;
    // The switch that AGR.tickDispatch makes once the transition coins cover the screen
    public int m_nextMode;
    public int m_nextModeParm;

    // By mode id; 9 means no mode
    AAMode[] m_modes = new AAMode[9];

    AAMode _CreateMode(int id)
    {
        switch (id)
        {
            case 0: return new AAModeCompanySplash();
            case 1: return new AAModeGameSplash();
            case 2: return new AAModeMainMenu();
            case 3: return new AAModeLevelSuccess();
            case 4: return new AAModeGameSuccess();
            case 5: return new AAModeLevelSplash();
            case 6: return new AAModeStats();
            case 7: return new AAModePlay();
            default: return new AAModeAbout();
        }
    }

    void _StartMode(int id, int parm)
    {
        // Modes are created once and reused, so their fields carry over between visits.
        if (m_modes[id] == null)
            m_modes[id] = _CreateMode(id);
        m_currentMode = m_modes[id];
        m_currentMode.StartMode(parm);
    }

    public void switchMode(int id)
    {
        switchMode(id, 0, true);
    }

    public void switchMode(int id, int parm, bool transition)
    {
        AGR app = AGR.get();
        if (transition && !app.m_disableTransitions)
        {
            m_nextMode = id;
            m_nextModeParm = parm;
            // modes ask again every tick until the coins are in
            if (app.m_coinTransitionComplete || !app.m_coinTransitionMoveIn)
                app.SetTransitionCoinMotion(true);
            return;
        }
        if (m_currentMode != null)
        {
            m_currentMode.EndMode(id);
            // Recorded before the next mode starts, so its StartMode can tell where it came from.
            app.m_ePreviousModeID = m_currentMode.m_id;
        }
        _StartMode(id, parm);
    }

    // Rebuilds the current mode (id and parm -1) from its saved values, as on a resize
    public void ReloadMode(int id, int parm, bool updateStats)
    {
        AGR app = AGR.get();
        app.m_bResizingScreen = true;
        m_currentMode.EndMode(m_currentMode.m_id);
        if (updateStats)
            app.UpdateStats();
        m_currentMode.StartMode(parm);
        app.m_bResizingScreen = false;
    }

    public void Tick()
    {
        AAMode mode = m_currentMode;
        if (mode.m_modeDuration > 0)
        {
            mode.m_modeChangeTimer.UpdateTime();
            if (mode.m_modeChangeTimer.Time() >= mode.m_modeDuration)
            {
                // Cleared before the callback so the timed change fires only once.
                mode.m_modeDuration = 0;
                mode._ModeChangeCallback();
                // A mode change callback that switched without a transition has already ended this
                // mode, so its click callback must not run.
                if (mode != m_currentMode)
                    return;
            }
        }
        mode._ClickCallback();
    }

    public void HandleEvent(int eCode, int wParam, int dwParam)
    {
        m_currentMode.HandleEvent(eCode, wParam, dwParam);
    }

    public void HandleScreenResize(int width, int height)
    {
        AGR app = AGR.get();
        if (app.SizeIsSame(width, height))
            return;
        // Make the switch that waits for the coins first, as AGR.tickDispatch does: a splash would start its next mode too
        if (!app.m_coinTransitionComplete && app.m_coinTransitionMoveIn)
        {
            switchMode(m_nextMode, m_nextModeParm, false);
            app.SetTransitionCoinMotion(false);
        }
        AAMode mode = m_currentMode;
        app.m_bResizingScreen = true;
        // Ended with the resize flag set, so a mode such as AAModePlay keeps its images and writes
        // its state to m_saveValues before the sizes change.
        mode.EndMode(mode.m_id);
        app.UpdateScreenDependentData(width, height);
        app.m_numTimesResized++;
        // The splashes save the mode to go on with: themselves while loading, else the next screen
        int id = (mode.m_id == 1 || mode.m_id == AAMode.MODE_ID_LEVEL_SPLASH) ? app.m_saveValues[0] : mode.m_id;
        // A splash that saved another mode starts it as a fresh entry rather than a resize, with
        // the splash as the previous mode.
        if (id != mode.m_id)
        {
            app.m_bResizingScreen = false;
            app.m_ePreviousModeID = mode.m_id;
        }
        _StartMode(id, 0);
        app.m_bResizingScreen = false;
    }

    public int GetCurrentModeId()
    {
        return m_currentMode.m_id;
    }

    public void cancelTimers()
    {
        // Any value not above zero stops Tick from timing the mode change.
        m_currentMode.m_modeDuration = -1;
    }
}
