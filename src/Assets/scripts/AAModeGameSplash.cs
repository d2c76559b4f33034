/// <summary>
/// Runs splash mode 1, which shows a top-aligned image list and a bottom-aligned text list over a
/// background. The text list holds the version string and one text line, and the shared progress
/// bar is prepared. Click steps animate both lists. The first time both lists are enabled before
/// and after a step, _InitAppInternals sizes the progress bar to the load-image count and calls
/// PostSplashInit. After that, and only once _ModeChangeCallback has zeroed m_modeDuration, the
/// mode switches to mode 2. It switches either at once or after first reversing the text list's
/// incoming motion. On a screen resize, _StopPlay records in m_saveValues[0] which mode to come
/// back to.
/// </summary>
internal class AAModeGameSplash : AAMode
{
 override public void EndMode(int value)
 {
  // Timers are cancelled before both lists and the background layers are released.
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
  m_pList1.Draw(true, clipRect);
  m_pList2.Draw(true, clipRect);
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
   // Event 7 is handled exactly like event 1 with wParam 5.
   wParam = 5;
   goto case 1;
  case 1:
   switch(wParam)
   {
   case 5:
   case 11:
   case 53:
    // Set before the callback, so _ModeChangeCallback skips its own click step and the next
    // _ClickCallback switches without waiting for motion.
    m_advanceImmediately = true;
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
  AARect totalRectPixels = new AARect();
  totalRectPixels.RectSet(AGR.get().m_pProgressBar.GetBRect());
  
  // The count is 8 plus the image manager's load-object count, for example 8 + 12 = 20 when it
  // reports 12.
  int totalNumLoadObjectImages = 8 + AGR.get().m_pGameImageManager.GetNumLoadObjectImages();
  AGR.get().m_pProgressBar.Reset(totalNumLoadObjectImages);
  AGR.get().PostSplashInit();
  m_bInitAppInternals = false;
 }
 
 override public void _ClickCallback()
 {
  if(AGR.get().m_bIsAppletShuttingDown)
  {
   return;
  }
  
  if(m_modeState == 2)
  {
   m_transition.HandleClickCallback(this);
  }
  
  if(m_modeState == 3)
  {
   // Enabled state is sampled before and after Animate; internals are initialised only when both
   // lists were enabled on both samples.
   bool wasEnabled = (m_pList1.Enabled() && m_pList2.Enabled());
   
   if(m_pList1 != null)
   {
    m_pList1.Animate();
   }
   
   if(m_pList2 != null)
   {
    m_pList2.Animate();
   }
   
   bool isMotionComplete = (m_pList1.Enabled() && m_pList2.Enabled());
   
   if(m_bInitAppInternals && wasEnabled && isMotionComplete)
   {
    _InitAppInternals();
   }
   
   // m_modeDuration is zeroed by _ModeChangeCallback; until that happens, and until PostSplashInit
   // has run, no switch is attempted.
   if(!m_bInitAppInternals && 0 == m_modeDuration)
   {
    // The switch to mode 2 happens either when advancing immediately, or when the text list is not
    // moving in and both lists stayed enabled. If the text list is still moving in, its motion is
    // reversed instead so a later step can switch.
    if(m_advanceImmediately || (!m_pList2.m_objectsMovingIn && wasEnabled && isMotionComplete))
    {
     m_mgr.switchMode(2, 0, false);
    }
    else if(m_pList2.m_objectsMovingIn)
    {
     AGR.get().m_pListHelper.ReverseAllMotion(m_pList2, true, -1, 0, true);
    }
   }
  }
 }
 
 private void _StartModeChangeTimer()
 {
  m_modeChangeTimer.Restart();
  m_modeDuration = 2500;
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
  
  if(m_pList1 != null)
  {
   m_pList1.Enable();
  }
  
  if(m_pList2 != null)
  {
   m_pList2.Enable();
  }
  
  // Zeroing the duration is what allows _ClickCallback to attempt the switch to mode 2.
  m_modeDuration = 0;
  
  if(!m_advanceImmediately)
  {
   _ClickCallback();
  }
 }
 
 private void _LoadResources()
 {
  AGR.get().LoadGameSplashBackground(403, false, true);
 }
 
 private void _UnloadResources()
 {
 }
 
 private void _InternalsAllocInit()
 {
  m_bInitAppInternals = true;
  _LoadResources();
  
  m_pList1 = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, null, 3, 3, 3, 3, 3, 0, true, null, -1, null);
  
  m_pList1.SetAlignment(1, 0, AGR.get().m_sWindowRect);
  
  m_pList1.AppendItem(0);
  m_pList1.AppendBasicImageField(0, 126, 1, 1);
  m_pList1.SetBRects();
  
  // The progress bar starts at a count of 0 here and gets its real total only in
  // _InitAppInternals.
  AGR.get().m_pProgressBar.Reset(0);
  AGR.get().m_pProgressBar.SetMeasurements(0, 30);
  AGR.get().m_pProgressBar.SetBRects(0, 0);
  
  m_pList2 = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, null, 3, 3, 3, 3, 3, 0, true, null, -1, null);
  
  m_pList2.SetAlignment(1, 2, AGR.get().m_sWindowRect);
  
  m_pList2.AppendItem(0);
  m_pList2.AppendBasicTextField(256, AGR.get().m_versionString, 0, -1, null, Dfn.COLOR_SPLASH_TEXT_COLORS, -1, -1);
  m_pList2.AppendItem(0);
  m_pList2.AppendBasicTextField(256, AGR.get().m_pTxtMgr.Txt(119), 0, -1, null, Dfn.COLOR_SPLASH_TEXT_COLORS, -1, -1);
  
  m_pList2.SetBRects();
  
  // Motion is only attached when not resizing, so after a resize both lists appear already in
  // place.
  if(!AGR.get().m_bResizingScreen)
  {
   AGR.get().m_pListHelper.SetItemMotion(m_pList1, 0, true, true, 0, -1, 34, 700, 0, 50, -1, null);
   AGR.get().m_pListHelper.SetItemMotion(m_pList2, 1, true, true, 0, -1, 38, 500, 500, 500, -1, null);
  }
 }
 
 private void _InternalsDeallocUninit()
 {
  AGR.get().DeleteBgMgrLayers();
  
  if(AGR.get().m_pListHelper != null)
  {
   AGR.get().m_pListHelper.DeleteImages();
  }
  
  if(m_pList1 != null)
  {
   m_pList1.ReleaseObjects();
  }
  
  if(m_pList2 != null)
  {
   m_pList2.ReleaseObjects();
  }
  
  m_pList1 = null;
  m_pList2 = null;
  
  _UnloadResources();
 }

 private void _StartAction()
 {
  AGR.get().m_pSoundManager.PlaySound(34, 1, false, null, null);
  m_pList1.StartAnimation();
  m_pList2.StartAnimation();
  
  _StartModeChangeTimer();
 }
 
 private void _StartPlay()
 {
  AGR.get().SetOverlayButtonInfo(false, 0, 6, false, 0, 5);
  
  _RedrawForm();
  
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

 private void _PauseLists()
 {
  if(m_pList1 != null)
  {
   m_pList1.PauseAnimation();
  }
  
  if(m_pList2 != null)
  {
   m_pList2.PauseAnimation();
  }
 }
 
 private void _UnpauseLists()
 {
  if(m_pList1 != null)
  {
   m_pList1.UnpauseAnimation();
  }
  
  if(m_pList2 != null)
  {
   m_pList2.UnpauseAnimation();
  }
 }
 
 private void _StopPlay(int nextMode)
 {
  m_mgr.cancelTimers();
  
  if(AGR.get().m_bResizingScreen)
  {
   // While initialisation is still pending, m_id is saved; otherwise 2 is saved.
   AGR.get().m_saveValues[0] = m_bInitAppInternals ? m_id : 2;
  }
 }
 
 private void _SuspendPlay()
 {
  m_mgr.cancelTimers();
  _PauseLists();
 }
 
 private void _ResumePlay()
 {
  // The branches mirror _StartPlay: skip a running transition, restart the action if init is
  // pending, otherwise go straight to the mode change.
  if(m_modeState == 2)
  {
   m_transition.SkipTransition(this);
   _ClickCallback();
  }
  else if(m_bInitAppInternals)
  {
   AGR.get().m_pSoundManager.PlaySound(34, 1, true, null, null);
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
 
 private void _RedrawForm()
 {
  Draw(null);
 }
 
 public AAModeGameSplash() : base(1, AGR.get().m_modeMgr)
 {
  m_pList1 = null;
  m_pList2 = null;
  m_bInitAppInternals = true;
  m_transition = new Transition();
 }
 
 private JList m_pList1;
 private JList m_pList2;
 
 private bool m_bInitAppInternals;
 /// <summary>
 /// Once set, _ClickCallback switches modes without waiting for list motion; nothing shown clears
 /// it.
 /// </summary>
 private bool m_advanceImmediately;
 private Transition m_transition;
}
