/*
 * Shows one of five long text pages as a scrolling list, with the page picked by the integer given
 * to StartMode. StartMode loads a background and the page text, wraps the text to the list body
 * width and builds the list. It then either waits for a transition (state 2) or starts at once
 * (state 3). HandleEvent turns pointer presses, drags and keys into scrolling or a return to the
 * previous mode, and _ClickCallback applies the pending key action to the list and animates it.
 * EndMode undoes StartMode's steps in reverse order.
 */
using System.Collections.Generic;
using UnityEngine;

internal class AAModeAbout : AAMode
{
 override public void EndMode(int value)
 {
  // Timers are cancelled before the list is released, and the base class ends last, mirroring
  // StartMode.
  _StopPlay(value);
  _InternalsDeallocUninit(value);
  base.EndMode(value);
 }
 override public void
  StartMode(int value)
 {
  base.StartMode(value);
  _InternalsAllocInit(value);
  _StartPlay();
 }

 override public void Draw(AARect clipRect)
 {
  AGR.get().m_pBgManager.Draw(clipRect, 0, 0, true);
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
   m_pressedScrollTab = false;
   m_pressedText = false;
   
   // State 2 means a transition is still running, so a press skips it instead of reaching the
   // list.
   if(m_modeState == 2)
   {
    m_transition.SkipTransition(this);
   }
   else
   {
    // The one-element array is an out slot that GetPointerEvent fills with the hit index.
    int[] buttonIndex = new int[1];
    int buttonType = m_pList.GetPointerEvent(wParam, dwParam, buttonIndex);
    
    switch(buttonType)
    {
    case 1:
     _keymanager.ProcessKeyEvent(2, (buttonIndex[0] == -1) ? 1 : 2);
     break;
    case 2:
     // Index 0 of a type-2 hit is the scroll tab, which arms drag tracking for case 9; any other
     // index scrolls the window by that index.
     if(buttonIndex[0] == 0)
     {
      m_pressedScrollTab = true;
     }
     else
     {
      m_pList.SetVisibleWindowUpDownScroll(true, buttonIndex[0]);
     }
     break;
    case 4:
     m_pressedText = true;
     break;
    }
   }
   break;
  case 8:
   _keymanager.ProcessKeyEvent(3, _keymanager._key);
   break;
  case 9:
   if(m_pressedScrollTab)
   {
    // A tab drag goes through the tab-to-window mapping, while a text drag scrolls by the negated
    // dy, so a dy of -20 scrolls by 20.
    m_pList.SetVisibleWindowScroll(0, m_pList.GetWindowYScrollFromTabYScroll(AGR.get().GetPointerDragDy(dwParam)));
   }
   else if(m_pressedText)
   {
    m_pList.SetVisibleWindowScroll(0, -1 * AGR.get().GetPointerDragDy(dwParam));
   }
   break;
  case 2:
  case 3:
   // Keys reach the key manager only in state 3, and only the codes that _ClickCallback maps to
   // scrolling.
   if(m_modeState == 3)
   {
    switch(wParam)
    {
    case 50:
    case 52:
    case 54:
    case 56:
    case 1:
    case 2:
    case 3:
    case 4:
     _keymanager.ProcessKeyEvent(eCode, wParam);
     break;
    }
   }
   break;
  case 1:
   switch(wParam)
   {
   case 5:
   case 6:
   case 11:
   case 53:
    // During a transition, codes 5 and 53 only skip it, while 6 and 11 skip it and also switch
    // back to the previous mode.
    if(m_modeState == 2)
    {
     m_transition.SkipTransition(this);
     
     if(wParam != 6 && wParam != 11)
     {
      break;
     }
    }
    
    m_mgr.switchMode(AGR.get().m_ePreviousModeID, 0, true);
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
   int keyAction = _keymanager.GetKeyAction();
   
   // Each pair of key codes maps to one of four scroll calls: flag true or false, step +1 or -1.
   switch(keyAction)
   {
   default:
    break;
   case 54:
   case 4:
    m_pList.SetVisibleWindowUpDownScroll(true, 1);
    break;
   case 52:
   case 3:
    m_pList.SetVisibleWindowUpDownScroll(true, -1);
    break;
   case 56:
   case 2:
    m_pList.SetVisibleWindowUpDownScroll(false, 1);
    break;
   case 50:
   case 1:
    m_pList.SetVisibleWindowUpDownScroll(false, -1);
    break;
   }
   
   m_pList.Animate();
  }
 }
 
 private bool m_pressedScrollTab;
 private bool m_pressedText;
 private void _LoadResources(int resId)
 {
  // Previous mode 7 picks the tiled background here and the wood text colors in BuildList; any
  // other mode uses the splash background and dark brown colors.
  if(AGR.get().m_ePreviousModeID == 7)
  {
   AGR.get().LoadTiledBackground(119);
  }
  else
  {
   AGR.get().LoadGameSplashBackground(408, true, true);
  }
  
  TextAsset txtAsset = ResDefs.GetTextAsset(resId);
  m_fullText = txtAsset.text;
  
  AGR.get().m_pGameImageManager.LoadObjectImages(null);
 }
 
 private void _UnloadResources()
 {
  m_fullText = string.Empty;
  
  AGR.get().m_pGameImageManager.UnloadObjectImages(1);
 }
 
 private void BuildList(int titleId)
 {
  int i = 0;
  PhraseWordWrapper phraseWordWrapper = new PhraseWordWrapper();
  List<string> lines = new List<string>();
  
  int maxLineWidthPixels;
  string titleString;
  int titleBgStyle = 0;
  int scrollBarBgStyle = 0;
  // Every title except 98 also gets flag bit 16777216.
  int listFlags = 721152;
  
  titleString = AGR.get().m_pTxtMgr.Txt(titleId);
  
  if(titleId != 98)
  {
   listFlags |= 16777216;
  }
  
  m_pList = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, titleString, 3, titleBgStyle, scrollBarBgStyle, 3, 3, listFlags, true, AGR.get().m_pFonts.Get("SMALLER_1"), -1, null);
  
  m_pList.SetMargins(16, 16, 16, 16, 32, 32, 16, 0, 16, 16, 0, 16);
  m_pList.m_cLayout.m_cNormalFieldTextColors1 = (AGR.get().m_ePreviousModeID == 7) ? Dfn.WOOD_NORMAL_TEXT_COLORS : Dfn.DARK_BROWN_SPLASH_TEXT_COLORS;
  
  m_pList.SetBRects();
  maxLineWidthPixels = m_pList.GetMaxAllowedBodyWidth();
  
  m_pList.ClearOptions(65536);
  
  // The wrapper measures lines in the same font the list draws with, so each wrapped line fits
  // maxLineWidthPixels.
  phraseWordWrapper.Init(lines, AGR.get().m_pFonts.Get("SMALLER_1"), maxLineWidthPixels);
  phraseWordWrapper.WrapString(m_fullText);
  m_pList.SetVectorReserveSizes(lines.Count, 1, 0);
  for(i = 0; i < lines.Count; i++)
  {
   m_pList.AppendItem(0);
   string lineString = lines[i];
   
   // On the title-98 page, a line starting with "%s" is replaced by the version string.
   if(titleId == 98 && lineString[0] == '%' && lineString[1] == 's')
   {
    m_pList.AppendBasicTextField(0, AGR.get().m_versionString, 0, -1, null, null, -1, -1);
   }
   else
   {
    m_pList.AppendBasicTextField(0, lineString, 0, -1, null, null, -1, -1);
   }
  }
  
  m_pList.SetBRects();
 }
 
 private void _InternalsAllocInit(int menuId)
 {
  // During a screen resize, the saved id replaces the argument so the same page is rebuilt;
  // otherwise the id is saved for that case.
  if(AGR.get().m_bResizingScreen)
  {
   menuId = AGR.get().m_saveValues[0];
  }
  else
  {
   AGR.get().m_saveValues[0] = menuId;
  }
  
  int textId;
  int titleId;
  
  switch(menuId)
  {
  case 1:
   textId = 146;
   titleId = 95;
   break;
  case 2:
   textId = 147;
   titleId = 96;
   break;
  case 3:
   textId = 148;
   titleId = 97;
   break;
  case 4:
   textId = 149;
   titleId = 98;
   break;
  // Id 0 and any unknown id fall back to the first page.
  case 0:
  default:
   textId = 145;
   titleId = 94;
   break;
  }
  
  if(!AGR.get().m_bResizingScreen)
  {
   // The centered image is skipped on resize, which redraws without it.
   AAImage.DrawCenteredImage(121, AGR.get().m_sWindowRect, true);
  }
  
  _LoadResources(textId);
  
  _keymanager.ResetKeys();
  
  BuildList(titleId);
 }
 
 private void _InternalsDeallocUninit(int nextMode)
 {
  // Background layers are deleted only on resize, shutdown or a move to mode 7, and are kept
  // otherwise.
  if(AGR.get().m_bResizingScreen || AGR.get().m_bIsAppletShuttingDown || nextMode == 7)
  {
   AGR.get().DeleteBgMgrLayers();
  }
  
  if(AGR.get().m_pListHelper != null)
  {
   AGR.get().m_pListHelper.DeleteImages();
  }
  
  if(m_pList != null)
  {
   m_pList.ReleaseObjects();
  }
  
  m_pList = null;
  
  _UnloadResources();
 }
 
 public void _StartAction()
 {
  if(AGR.get().m_ePreviousModeID == 2)
  {
   AGR.get().m_pSoundManager.PlaySound(34, 1, false, null, null);
  }
  
  m_pList.StartAnimation();
 }
 
 private void _StartPlay()
 {
  AGR.get().SetOverlayButtonInfo(true, 0, 6, false, 0, 5);
  
  _RedrawForm();
  
  // A resize or disabled transitions skip state 2 and start the list animation at once.
  if(AGR.get().m_bResizingScreen || AGR.get().m_disableTransitions)
  {
   m_modeState = 3;
   _StartAction();
  }
  else
  {
   m_modeState = 2;
  }
  
  // One immediate callback drives the transition or processes any key state right away.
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
  if(AGR.get().m_ePreviousModeID == 2)
  {
   // The sound call matches _StartAction's, but with true as the third argument.
   AGR.get().m_pSoundManager.PlaySound(34, 1, true, null, null);
  }
  
  if(m_modeState == 2)
  {
   m_transition.SkipTransition(this);
  }
  else
  {
   _RedrawForm();
   m_pList.UnpauseAnimation();
   _keymanager.ResetKeys();
  }
  
  _ClickCallback();
 }
 
 private void _RedrawForm()
 {
  Draw(null);
 }
 
 /// <summary>
 /// Registers as mode 8 with the global mode manager.
 /// </summary>
 public AAModeAbout() : base(8, AGR.get().m_modeMgr)
 {
  m_transition = new Transition();
  
  m_pList = null;
  m_fullText = string.Empty;
 }

 
 private JList m_pList;
 private string m_fullText;
 private JKeyManager _keymanager = new JKeyManager();
 private Transition m_transition;
}
