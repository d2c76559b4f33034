// A mode's transition in: it lasts until AGR's transition coins have moved out, then the mode is active.
public class Transition
{
    // Called every tick while the mode is in AAMode.STATE_TRANSITION_IN
    public void HandleClickCallback(AAMode mode)
    {
        if (AGR.get().m_coinTransitionComplete)
            _Finish(mode);
    }

    // Ends the transition now. Coins moving in are left alone: the mode switch waits for them.
    public void SkipTransition(AAMode mode)
    {
        if (!AGR.get().m_coinTransitionMoveIn)
            AGR.get().TransitionCoinsJumpToEndOfMotion();
        // Finishes only once, because _Finish moves the mode out of STATE_TRANSITION_IN.
        if (mode.m_modeState == AAMode.STATE_TRANSITION_IN)
            _Finish(mode);
    }

    void _Finish(AAMode mode)
    {
        // Set before TransitionFinished so that call sees the mode as active.
        mode.m_modeState = AAMode.STATE_ACTIVE;
        mode.TransitionFinished();
    }
}
