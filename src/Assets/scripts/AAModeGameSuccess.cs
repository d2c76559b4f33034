/*
 * Shows mode 4, a titled list of word-wrapped text loaded from a text asset. The text has
 * placeholders for total score and level count filled in, is padded with blank lines before and
 * after, and scrolls on its own. Key actions and pointer drags shift the scroll. The mode changes
 * on a non-drag click or confirm key once 2000 ms have passed on the shared timer, or when the
 * scroll completes after at least 3000 ms. _ModeChangeCallback lets GetNextAwardScreen pick the
 * next mode and argument. The text id is stored in m_saveValues[0] so a resize rebuilds the same
 * text.
 */
using System.Collections.Generic;
using UnityEngine;

internal class AAModeGameSuccess : AAMode
{
 override public void EndMode(int value)
 {
  _StopPlay(value);
  _InternalsDeallocUninit();
  base.EndMode(value);
 }
 override public void StartMode(int value)
 {
  base.StartMode(value);
  _InternalsAllocInit(value);
  _StartPlay();
 }
 
 override public void HandleEvent(int eCode, int wParam, int dwParam)
 {
  int id = 0;
  switch(eCode)
  {
  default:
   break;
  case 5:
   _ResumePlay();
   break;
  case 8:
   // A click that ended a drag never advances, and neither does any click before 2000 ms on the
   // shared timer since _StartPlay.
   if(!AGR.get().PointerWasDragged() && AGR.get().m_pTimer.Elapsed(id, 2000))
   {
    _ModeChangeCallback();
   }
   break;
  case 9:
   // While the scroll is still running, dragging moves the visible window by the negated drag
   // distance.
   if(!m_pList.IsVisibleWindowMotionComplete(null))
   {
    m_pList.SetVisibleWindowScroll(0, -AGR.get().GetPointerDragDy(dwParam));
   }
   break;
  case 2:
  case 3:
   switch(wParam)
   {
   case 1:
   case 2:
   case 50:
   case 56:
    // Only these four key codes reach the key manager; _ClickCallback later reads the resulting
    // action and turns it into a scroll offset.
    _keymanager.ProcessKeyEvent(eCode, wParam);
    break;
   }
   break;
  case 1:
   switch(wParam)
   {
   case 5:
   case 6:
   case 11:
   case 53:
    if(AGR.get().m_pTimer.Elapsed(id, 2000))
    {
     _ModeChangeCallback();
    }
    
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
  // One-element array used as an out value, filled by IsVisibleWindowMotionComplete with the
  // motion's total time.
  int[] totalTimeMillis = {-1};
  if(AGR.get().m_bIsAppletShuttingDown)
  {
   return;
  }
  
  int keyAction = _keymanager.GetKeyAction();
  switch(keyAction)
  {
  case 2:
  case 56:
   if(!m_pList.IsVisibleWindowMotionComplete(null))
   {
    m_pList.SetVisibleWindowScroll(0, 25);
   }
   break;
  case 1:
  case 50:
   if(!m_pList.IsVisibleWindowMotionComplete(null))
   {
    m_pList.SetVisibleWindowScroll(0, -50);
   }
   break;
  }
  AGR.get().m_pTimer.UpdateTime();
  m_pList.Animate();
  
  // For example, motion completing with totalTimeMillis at 2500 does not advance, while 3000 or
  // more does.
  if(m_pList.IsVisibleWindowMotionComplete(totalTimeMillis) && totalTimeMillis[0] >= 3000)
  {
   _ModeChangeCallback();
  }
 }
 
 override public void _ModeChangeCallback()
 {
  // Starts as mode 2 with argument 0; whatever GetNextAwardScreen leaves in the array is passed to
  // switchMode.
  int[] nextModeArgs = {2, 0};
  if(AGR.get().m_bIsAppletShuttingDown)
  {
   return;
  }
  
  AGR.get().GetNextAwardScreen(4, m_nTextId, nextModeArgs);
  
  m_mgr.switchMode(nextModeArgs[0], nextModeArgs[1], true);
 }
 
 private void _LoadResources()
 {
  AGR.get().LoadGameSplashBackground(408, true, true);
  
  TextAsset txtAsset = ResDefs.GetTextAsset(m_nTextId);
  m_fullText = txtAsset.text;
  
  // Text id 152 gets title text 2; every other id, including 153 and 154, gets title text 1.
  if(m_nTextId == 153)
  {
   m_pTitleString = AGR.get().m_pTxtMgr.Txt(1);
  }
  else if(m_nTextId == 154)
  {
   m_pTitleString = AGR.get().m_pTxtMgr.Txt(1);
  }
  else if(m_nTextId == 152)
  {
   m_pTitleString = AGR.get().m_pTxtMgr.Txt(2);
  }
  else
  {
   m_pTitleString = AGR.get().m_pTxtMgr.Txt(1);
  }
 }
 
 private void _UnloadResources()
 {
  m_fullText = string.Empty;
 }
 
 private string _MakeTextReplacements(string lineString)
 {
  lineString = lineString.Replace("PPPPPPPPP", AGR.get().m_pGameData.GetTotalScore(false).ToString());
  lineString = lineString.Replace("XX", AGR.get().m_pLevelsFileReader.GetTotalNumLevels(false).ToString());
  
  return lineString;
 }
 
 private void _InternalsAllocInit(int textId)
 {
  int i;
  int totalNumLines;
  int maxLineWidthPixels;
  PhraseWordWrapper phraseWordWrapper = new PhraseWordWrapper();
  List<string> lines = new List<string>();
  
  // On resize the text id comes back from m_saveValues[0] and the centered image is not redrawn;
  // otherwise the id is saved there for a later resize.
  if(AGR.get().m_bResizingScreen)
  {
   m_nTextId = AGR.get().m_saveValues[0];
  }
  else
  {
   AAImage.DrawCenteredImage(121, AGR.get().m_sWindowRect, true);
   
   m_nTextId = textId;
   AGR.get().m_saveValues[0] = m_nTextId;
  }
  
  _LoadResources();
  
  // The list is created with m_pTitleString, so _LoadResources has to run first.
  m_pList = AGR.get().m_pListHelper.CreateList(AGR.get().m_sWindowRect, AGR.get().m_pBgManager, 2, m_pTitleString, 3, 0, 3, 3, 3, 688128, true, null, -1, null);
  m_pList.SetMargins(32, 32, 16, 16, 32, 32, 16);
  m_pList.m_cLayout.m_cNormalFieldTextColors1 = Dfn.DARK_BROWN_SPLASH_TEXT_COLORS;
  m_pList.SetBRects();
  
  totalNumLines = m_pList.GetMaxNumBodyLines();
  
  maxLineWidthPixels = m_pList.GetMaxAllowedBodyWidth();
  
  phraseWordWrapper.Init(lines, AGR.get().m_pFonts.Get("SMALL"), maxLineWidthPixels);
  phraseWordWrapper.WrapString(m_fullText);
  
  // Reserves wrapped lines plus leading and trailing blanks; 20 wrapped lines with 10 body lines
  // reserve 20 + 10 + 5 = 35.
  m_pList.SetVectorReserveSizes(lines.Count + totalNumLines + totalNumLines / 2, 1, 0);
  
  i = 0;
  // A full body height of blank lines comes before the text, so the list opens on blanks.
  for(; i < totalNumLines; i++)
  {
   m_pList.AppendItem(0);
   m_pList.AppendBasicTextField(256, " ", 0, -1, null, null, -1, -1);
  }
  
  i = 0;
  for(; i < lines.Count; i++)
  {
   m_pList.AppendItem(0);
   string lineString = _MakeTextReplacements(lines[i]);
   m_pList.AppendBasicTextField(256, lineString, 0, -1, null, null, -1, -1);
  }
  
  // Trailing padding is half the body height in integer division, so 7 body lines give 3 blank
  // lines.
  totalNumLines /= 2;
  i = 0;
  for(; i < totalNumLines; i++)
  {
   m_pList.AppendItem(0);
   m_pList.AppendBasicTextField(256, " ", 0, -1, null, null, -1, -1);
  }
  
  m_pList.SetBRects();
  m_pList.SetVisibleWindowMotion(0, 0, 76);
  
  _keymanager.ResetKeys();
 }
 
 private void _InternalsDeallocUninit()
 {
  // Background layers are deleted only on a resize or shutdown.
  if(AGR.get().m_bResizingScreen || AGR.get().m_bIsAppletShuttingDown)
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
 
 private void _StartPlay()
 {
  AGR.get().SetOverlayButtonInfo(false, 0, 6, false, 0, 5);
  if(!AGR.get().m_bResizingScreen)
  {
   AGR.get().m_pSoundManager.PlaySound(34, 1, true, null, null);
  }
  
  _RedrawForm();
  
  // Elapsed checks in HandleEvent measure from this reset and start.
  AGR.get().m_pTimer.Reset();
  AGR.get().m_pTimer.Start();
  
  m_pList.StartAnimation();
  
  _ClickCallback();
 }
 
 private void _StopPlay(int nextMode)
 {
  if(!AGR.get().m_bResizingScreen)
  {
   AGR.get().m_pSoundManager.StopAll();
  }
  m_mgr.cancelTimers();
 }
 
 private void _SuspendPlay()
 {
  m_mgr.cancelTimers();
  if(AGR.get().m_pTimer != null)
  {
   AGR.get().m_pTimer.Pause();
  }
  
  if(m_pList != null)
  {
   m_pList.PauseAnimation();
  }
 }
 
 private void _ResumePlay()
 {
  // Resuming always replays the sound and redraws, whatever state the mode was in when suspended.
  AGR.get().m_pSoundManager.PlaySound(34, 1, true, null, null);
  _RedrawForm();
  m_pList.UnpauseAnimation();
  AGR.get().m_pTimer.Unpause();
  _keymanager.ResetKeys();
  _ClickCallback();
 }
 
 private void _RedrawForm()
 {
  AGR.get().m_pBgManager.Draw(null, 0, 0, true);
  m_pList.Draw(true, null);
 }
 
 public AAModeGameSuccess() : base(4, AGR.get().m_modeMgr)
 {
  m_pList = null;
  m_pTitleString = null;
 }
 
 private JList m_pList;
 private string m_pTitleString;
 private string m_fullText;
 private int m_nTextId;
 private JKeyManager _keymanager = new JKeyManager();
}
