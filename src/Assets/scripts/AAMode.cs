// Base of the screens. AAModeMgr starts one at a time, ticks it and routes the input events to it.
public class AAMode
{
    // m_modeState
    public const int STATE_ENDED = 0;
    public const int STATE_STARTED = 1;
    public const int STATE_TRANSITION_IN = 2;   // waiting for AGR's transition coins to move out
    public const int STATE_ACTIVE = 3;

    // Mode ids (AAModeMgr._CreateMode)
    public const int MODE_ID_MAIN_MENU = 2;
    public const int MODE_ID_WON = 3;
    public const int MODE_ID_LEVEL_SPLASH = 5;
    public const int MODE_ID_PLAY = 7;
    public const int MODE_ID_PAUSE_MENU = 8;    // the help pages, also opened from the pause menu

    // HandleEvent codes, as AGR dispatches them (keys are KeyPad.AVK_*)
    public const int JUP_KEYPRESSED = 1;        // key pressed, or an overlay button tapped
    public const int JTP_KEYPRESSED = 2;        // key down
    public const int JTP_KEYRELEASED = 3;       // key up
    public const int JUP_VIRTUAL_KEY_SUSPEND = 4;
    public const int JUP_VIRTUAL_KEY_RESUME = 5;
    public const int JTP_BUTTONPRESSED = 7;     // pointer at (wParam, dwParam)
    public const int JTP_BUTTONRELEASED = 8;
    public const int JTP_BUTTONDRAGGED = 9;

    public int m_id;
    public AAModeMgr m_mgr;
    /// <summary>
    /// One of the STATE_* values.
    /// </summary>
    public int m_modeState;
    // Countdown to _ModeChangeCallback in ms: > 0 running, 0 run out, -1 none
    public int m_modeDuration;
    public PeldaVioTimer m_modeChangeTimer = new PeldaVioTimer();

    public AAMode(int id, AAModeMgr mgr)
    {
        m_id = id;
        m_mgr = mgr;
    }

    /// <summary>
    /// Subclasses call this first and then build their screen, so the countdown always starts at
    /// -1.
    /// </summary>
    public virtual void StartMode(int value)
    {
        m_modeState = STATE_STARTED;
        m_modeDuration = -1;
    }

    // nextModeId: the mode that follows (the same id when rebuilt, 9 at shut down)
    public virtual void EndMode(int nextModeId)
    {
        m_modeState = STATE_ENDED;
        m_modeDuration = -1;
    }

    public virtual void HandleEvent(int eCode, int wParam, int dwParam)
    {
    }

    public virtual void Draw(AARect clipRect)
    {
    }

    // AGR's coins have moved out: the mode starts its action
    public virtual void TransitionFinished()
    {
    }

    // The tick of every frame
    public virtual void _ClickCallback()
    {
    }

    // m_modeDuration has run out
    public virtual void _ModeChangeCallback()
    {
    }

    public virtual void EasterEggCallback(string keyString)
    {
    }
}
