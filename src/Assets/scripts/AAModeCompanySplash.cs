/// <summary>
/// Runs splash mode 0, which shows one image over a loaded background and then hands over to mode
/// 1. StartMode builds the list and background before _StartPlay, and EndMode cancels timers before
/// releasing them. Once the entry transition finishes, or at once when transitions are off, a sound
/// plays, the list animates and the mode timer restarts. HandleEvent sends lifecycle and key events
/// to _SuspendPlay, _ResumePlay or _ModeChangeCallback. m_modeState decides whether clicks still go
/// to m_transition or step the list animation.
/// </summary>
internal class AAModeCompanySplash : AAMode
{
 override public void EndMode(int value)
 {
  // Timers are cancelled first, before the list and background layers they could act on are
  // released.
  _StopPlay(value);
  _InternalsDeallocUninit();
  base.EndMode(value);
 }
 
 override public void StartMode(int value)
 {
  base.StartMode(value);
  _InternalsAllocInit();
  _StartPlay();
 }

 override public void Draw(AARect clipRect)
 {
  AGR.get().m_pBgManager.Draw(clipRect, 0, 0, true);
  // Dereferences m_pList without a check, so drawing is only valid between _InternalsAllocInit and
  // _InternalsDeallocUninit.
  m_pList.Draw(true, clipRect);
 }
 
 override public void TransitionFinished()
 {
  _StartAction();
 }
 
 override public void HandleEvent(int eCode, int wParam, int dwParam)
 {
  switch(eCode)
  {
  default:
   break;
  case 5:
   _ResumePlay();
   break;
  case 7:
   // Event 7 is rewritten as event 1 with wParam 5, so it takes the same mode-change path as that
   // key.
   wParam = 5;
   goto case 1;
  case 1:
   switch(wParam)
   {
   case 5:
   case 11:
   case 53:
    _ModeChangeCallback();
    break;
   case 6:
    AGR.get().ShutDownApplet();
    break;
   default:
    break;
   }
   break;
  case 4:
   _SuspendPlay();
   break;
  }
 }
 
 private void _InitAppInternals()
 {
  _InternalsDeallocUninit();
  AGR.get().PostSplashInit();
  m_bInitAppInternals = false;
 }

 override public void _ClickCallback()
 {
  if(AGR.get().m_bIsAppletShuttingDown)
  {
   return;
  }
  
  // Both checks run on each call: in state 2 the click goes to m_transition, and in state 3 it
  // steps the list animation.
  if(m_modeState == 2)
  {
   m_transition.HandleClickCallback(this);
  }
  
  if(m_modeState == 3 && m_pList != null)
  {
   m_pList.Animate();
  }
 }
 
 private void _StartModeChangeTimer()
 {
  m_modeChangeTimer.Restart();
  m_modeDuration = 2000;
 }
 
 override public void _ModeChangeCallback()
 {
  if(AGR.get().m_bIsAppletShuttingDown)
  {
   return;
  }
  
  if(m_modeState == 2)
  {
   m_transition.SkipTransition(this);
  }
  
  if(m_pList != null)
  {
   m_pList.Enable();
  }
  
  // After enabling the list, the list gets one last click step before the mode manager moves on to
  // mode 1.
  _ClickCallback();
  m_mgr.switchMode(1, 0, true);
 }
 
 private void _LoadResources()
 {
  // The last argument is true only after the screen has been resized at least once.
  AGR.get().LoadGameSplashBackground(404, false, (AGR.get().m_numTimesResized > 0));
 }
 
 private void _InternalsAllocInit()
 {
  m_bInitAppInternals = true;
  _LoadResources();
  
  // The list holds a single item with one image field; SetBRects must follow the appends so their
  // rectangles are laid out.
  m_pList = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, null, 3, 3, 3, 3, 3, 0, true, null, -1, null);
  
  m_pList.AppendItem(0);
  m_pList.AppendBasicImageField(256, 81, 1, 1);
  
  m_pList.SetBRects();
 }
 
 private void _InternalsDeallocUninit()
 {
  AGR.get().DeleteBgMgrLayers();
  
  if(AGR.get().m_pListHelper != null)
  {
   AGR.get().m_pListHelper.DeleteImages();
  }
  
  if(m_pList != null)
  {
   m_pList.ReleaseObjects();
  }
  
  m_pList = null;
 }

 private void _StartAction()
 {
  AGR.get().m_pSoundManager.PlaySound(34, 1, false, null, null);
  m_pList.StartAnimation();
  
  _StartModeChangeTimer();
 }
 
 private void _StartPlay()
 {
  AGR.get().SetOverlayButtonInfo(false, 0, 6, false, 0, 5);
  
  _RedrawForm();
  
  // Resizing or disabled transitions skip state 2 and start the action now; otherwise
  // TransitionFinished starts it later.
  if(AGR.get().m_bResizingScreen || AGR.get().m_disableTransitions)
  {
   m_modeState = 3;
   _StartAction();
  }
  else
  {
   m_modeState = 2;
  }
  
  _ClickCallback();
 }
 
 private void _StopPlay(int nextMode)
 {
  m_mgr.cancelTimers();
 }
 
 private void _SuspendPlay()
 {
  m_mgr.cancelTimers();
  
  if(m_pList != null)
  {
   m_pList.PauseAnimation();
  }
 }
 
 private void _ResumePlay()
 {
  // In state 2 the transition is skipped. While m_bInitAppInternals is set, the sound, animation
  // and 2000 value are restarted. Otherwise the mode change runs at once.
  if(m_modeState == 2)
  {
   m_transition.SkipTransition(this);
   _ClickCallback();
  }
  else if(m_bInitAppInternals)
  {
   AGR.get().m_pSoundManager.PlaySound(34, 1, true, null, null);
   _RedrawForm();
   
   if(m_pList != null)
   {
    m_pList.UnpauseAnimation();
   }
   
   _StartModeChangeTimer();
   _ClickCallback();
  }
  else
  {
   if(m_pList != null)
   {
    m_pList.UnpauseAnimation();
   }
   
   _ModeChangeCallback();
  }
 }
 
 private void _RedrawForm()
 {
  Draw(null);
 }
 
 public AAModeCompanySplash() : base(0, AGR.get().m_modeMgr)
 {
  m_pList = null;
  m_bInitAppInternals = true;
  m_transition = new Transition();
 }
 
 private JList m_pList;
 
 private bool m_bInitAppInternals;
 private Transition m_transition;
}
