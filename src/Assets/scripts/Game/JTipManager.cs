/*
 * Shows gameplay hints one at a time. It loads each tip's text and its last allowed group and
 * level from a text asset, decides whether a tip may appear, and holds a requested tip pending
 * until a delay passes. It draws the tip as a background bubble with a pointing notch and wrapped
 * text, and records every shown tip in a saved bit mask so it is not shown again. Callers check
 * CanActivateTip, call ActivateTip, then call SetActiveTipBRects before drawing. Update runs each
 * frame and reports show and hide events through a two-element flag array. The enabled option and
 * the used-tip mask are saved and loaded separately through MemFile offsets.
 */
using System;
using System.IO;

public class JTipManager
{
	/// <summary>
	/// Each index is both the line of that tip in the tips asset and its bit in the saved used-tips
	/// mask. Lower indices can pre-empt higher ones in CanActivateTip.
	/// </summary>
	public const int			UNLOCK_ALL_LEVELS_TIP = 0;		// do not change these values
	public const int			START_LEVEL_TIP = 1;
	public const int			GET_OTHERS_TIP = 2;
	public const int			HIT_WALL_TIP = 3;
	public const int			STICKY_PLATFORM_TIP = 4;
	public const int			FALL_IN_WATER_TIP = 5;
	public const int			FALL_IN_HOLE_TIP = 6;
	public const int			HIT_SPRING_TIP = 7;
	public const int			HIT_STOPPER_TIP = 8;
	public const int			HIT_SPIKE_TIP = 9;
	public const int			HIT_RETRACTING_SPIKES_TIP = 10;
	public const int			MONSTER_1_HIT_PLAYER_TIP = 11;
	public const int			MONSTER_2_HIT_PLAYER_TIP = 12;
	public const int			HIT_MONSTER_1_TIP = 13;
	public const int			HIT_MONSTER_2_TIP = 14;
	public const int			HIT_MOVABLE_BLOCK_TIP = 15;
	public const int			HIT_BALL_TIP = 16;
	public const int			HIT_BOMB_TIP = 17;
	public const int			HIT_ONE_WAY_DOOR_TIP = 18;

	public const int			GATE_GRAY_OPEN_SWITCH_TIP = 19;
	public const int			GATE_BLACK_OPEN_SWITCH_TIP = 20;
	public const int			GATE_GRAY_OPEN_TIMED_SWITCH_TIP = 21;
	public const int			GATE_BLACK_OPEN_TIMED_SWITCH_TIP = 22;
	
	public const int			ONE_WAY_DOORS_YELLOW_OPEN_SWITCH_TIP = 23;
	public const int			ONE_WAY_DOORS_BLUE_OPEN_SWITCH_TIP = 24;
	public const int			ONE_WAY_DOORS_RED_OPEN_SWITCH_TIP = 25;
	public const int			ONE_WAY_DOORS_GREEN_OPEN_SWITCH_TIP = 26;

	public const int			ONE_WAY_DOORS_YELLOW_FLIP_SWITCH_TIP = 27;
	public const int			ONE_WAY_DOORS_BLUE_FLIP_SWITCH_TIP = 28;
	public const int			ONE_WAY_DOORS_RED_FLIP_SWITCH_TIP = 29;
	public const int			ONE_WAY_DOORS_GREEN_FLIP_SWITCH_TIP = 30;

	public const int			ONE_WAY_DOORS_YELLOW_FLIP_TIMED_SWITCH_TIP = 31;
	public const int			ONE_WAY_DOORS_BLUE_FLIP_TIMED_SWITCH_TIP = 32;
	public const int			ONE_WAY_DOORS_RED_FLIP_TIMED_SWITCH_TIP = 33;
	public const int			ONE_WAY_DOORS_GREEN_FLIP_TIMED_SWITCH_TIP = 34;

	public const int			TWO_WAY_DOORS_YELLOW_OPEN_SWITCH_TIP = 35;
	public const int			TWO_WAY_DOORS_BLUE_OPEN_SWITCH_TIP = 36;
	public const int			TWO_WAY_DOORS_RED_OPEN_SWITCH_TIP = 37;
	public const int			TWO_WAY_DOORS_GREEN_OPEN_SWITCH_TIP = 38;

	public const int			TWO_WAY_DOORS_YELLOW_ROTATE_SWITCH_TIP = 39;
	public const int			TWO_WAY_DOORS_BLUE_ROTATE_SWITCH_TIP = 40;
	public const int			TWO_WAY_DOORS_RED_ROTATE_SWITCH_TIP = 41;
	public const int			TWO_WAY_DOORS_GREEN_ROTATE_SWITCH_TIP = 42;

	public const int			SHOOTERS_FLIP_SWITCH_TIP = 43;
	public const int			SHOOTERS_STOP_SWITCH_TIP = 44;
	public const int			FAN_OFF_ON_SWITCH_TIP = 45;
	public const int			FAN_OFF_ON_TIMED_SWITCH_TIP = 46;
	public const int			FAN_SUCK_BLOW_SWITCH_TIP = 47;
	public const int			WEDGES_ROTATE_SWITCH_TIP = 48;
	public const int			OBJECTS_STOP_SWITCH_TIP = 49;
	public const int			OBJECTS_STOP_TIMED_SWITCH_TIP = 50;
	public const int			SPIKES_RETRACT_SWITCH_TIP = 51;
	
	public const int			HOLE_TUNNEL_TIP = 52;
	public const int			WEDGE_TIP = 53;
	public const int			FAN_TIP = 54;
	public const int			TUNNEL_TIP = 55;
	public const int			ROCKET_TIP = 56;
	public const int			BULLET_TIP = 57;
	public const int			ALIGNER_TIP = 58;
	public const int			CACTUS_TIP = 59;
	public const int			BONUS_POINTS_TIP = 60;
	public const int			EARLY_TURN_TIP = 61;
	public const int			REMOVE_ADS_TIP = 62;

	/// <summary>
	/// Sizes the tip arrays and the mask. LoadTips writes one entry per asset line, so the asset
	/// must hold at most this many lines.
	/// </summary>
	public const int			NUM_TIPS = 63;					// do not change this value
	
	/// <summary>
	/// Notch animation frames. SetBRectLocations picks a LEFT value and adds one to get the
	/// matching RIGHT value, so each RIGHT must stay exactly one above its LEFT.
	/// </summary>
	public const int			TND_DOWN_LEFT = 0;
	public const int			TND_DOWN_RIGHT = 1;
	public const int			TND_UP_LEFT = 2;
	public const int			TND_UP_RIGHT = 3;

	/// <summary>
	/// SetTipPlacement resolves TP_PREFER_ABOVE into TP_ABOVE or TP_BELOW before the placement is
	/// stored.
	/// </summary>
	public const int			TP_ABOVE = 0;
	public const int			TP_PREFER_ABOVE = 1;
	public const int			TP_BELOW = 2;
	
	/// <summary>
	/// Pixels by which the notch overlaps the bubble edge, so the two shapes join without a gap.
	/// </summary>
	public const int			BUBBLE_NOTCH_OVERLAP = 4;

	private AADrawText			m_pDrawText;					// pointer to canvas text drawing object
	private string[ ]			m_pTips;
	private JGridMask			m_cTipsUsedMask;
	/// <summary>
	/// -1 means no tip. Otherwise the tip is pending while m_bTipActive is false, and visible once
	/// Update sets that flag.
	/// </summary>
	private int					m_nActiveTip;
	private bool				m_bTipsEnabled;					// is tip function activated?
	private bool				m_bTipActive;					// is there an active tip currently being shown?
	/// <summary>
	/// Set when ActivateTip replaces a visible tip. Update reports it once as a deactivation, then
	/// clears it.
	/// </summary>
	private bool				m_bTipReplaced;
	/// <summary>
	/// Stops new activations through CanActivateTip but leaves a tip already pending or shown
	/// alone.
	/// </summary>
	private bool				m_bTipsBlocked;
	
	private PeldaVioTimer			m_pTimer;						// pointer to game timer object
	private PeldaVioTimer			m_pAuxTimer;					// pointer to auxtimer object
	
	/// <summary>
	/// Holds the game-timer time from ActivateTip while the tip is pending, then the aux-timer time
	/// once it is shown. The delay is measured on the first timer and both durations on the second.
	/// </summary>
	private int					m_nActiveTipTime;
	private int					m_nActiveTipDelay;
	/// <summary>
	/// A negative value means CanDeactivateTip never returns true.
	/// </summary>
	private int					m_nActiveTipMinDuration;
	/// <summary>
	/// A negative value means Update never hides the tip on its own.
	/// </summary>
	private int					m_nActiveTipMaxDuration;
	
	private int					m_tipNotchType;
	private int					m_tipPlacement;
	
	/// <summary>
	/// Per tip, the last group in which it may appear, and with m_pMaxTipLevels the last level
	/// within that group, both parsed by LoadTip.
	/// </summary>
	private int[ ]				m_pMaxTipGroups;
	private int[ ]				m_pMaxTipLevels;
	
	// use for drawing the tip itself onscreen
	private JGraphicalObject	m_bgObject;
	private JGraphicalObject	m_textObject;
	private JGraphicalObject	m_notchObject;
	
	public JTipManager( AADrawText drawText, PeldaVioTimer timer, PeldaVioTimer auxTimer )
	{
		// One row of NUM_TIPS bits; tip i is bit (i, 0, 0).
		m_cTipsUsedMask = new JGridMask( NUM_TIPS, 1, 1 );
		m_pDrawText = drawText;
		m_pTips = new string[ NUM_TIPS ];
		for( int i = 0; i < NUM_TIPS; ++i )
		{
			m_pTips[ i ] = null;
		}
		m_nActiveTip = -1;								// no tip being currently shown
		m_bTipsBlocked = false;
		m_bTipsEnabled = false;
		m_bTipActive = false;
		m_bTipReplaced = false;
		
		m_nActiveTipTime = 0;
		m_nActiveTipDelay = 0;
		m_nActiveTipMinDuration = 0;
		m_nActiveTipMaxDuration = 0;
		m_pTimer = timer;
		m_pAuxTimer = auxTimer;
		
		m_pMaxTipGroups = new int[ NUM_TIPS ];
		m_pMaxTipLevels = new int[ NUM_TIPS ];
		LoadTips();
		ResetState();
		
		m_bgObject = new JGraphicalObject( );
		m_notchObject = new JGraphicalObject( );
		m_textObject = new JGraphicalObject( );
		
		// m_bTipActive is still false here, so the text object is built with empty text.
		SetObjectData( );
		m_notchObject.SetAnimation( 0, 0, 4, 4, 0, true );
	}

	public void SetObjectData( )
	{
		m_bgObject.SetImageData( 6901, 1, 9, 805306368, "Tip Layer", Dfn.TIP_BG_ORDER, 0, 0, null );
		m_notchObject.SetImageData( 6900, 4, 1, 0, "Tip Layer", Dfn.TIP_NOTCH_ORDER, 0, 0, null );
		// A visible tip, for example after a screen resize, gets its text restored with a wrap
		// width of 500. Otherwise the text is empty.
		if( m_bTipActive )
		{
			m_textObject.SetTextData( m_pTips[ m_nActiveTip ], 0, m_pTips[ m_nActiveTip ].Length, 
								m_pDrawText, Dfn.TIP_TEXT_COLORS, 0, "Tip Layer", Dfn.TIP_TEXT_ORDER, null, true, 500, -1 );
		}
		else
		{
			m_textObject.SetTextData( string.Empty, 0, -1, m_pDrawText, Dfn.TIP_TEXT_COLORS, 0, "Tip Layer", 
										Dfn.TIP_TEXT_ORDER, null, true, -1, -1 );
		}
	}
	
	/// <summary>
	/// Rebuilds all three objects from scratch after releasing them.
	/// </summary>
	public void HandleScreenResize( )
	{
		ReleaseObjects( );
		SetObjectData( );
	}
	
	public void ReleaseObjects( )
	{
		m_bgObject.ReleaseObject( false );
		m_textObject.ReleaseObject( false );
		m_notchObject.ReleaseObject( false );
	}
	
	public void CheckSetGameObjectsActive( bool active )
	{
		m_bgObject.CheckSetGameObjectActive( active );
		m_textObject.CheckSetGameObjectActive( active );
		m_notchObject.CheckSetGameObjectActive( active );
	}
	
	/// <summary>
	/// Line format is group, dash, level, space, text. For "3-12 Watch out", dashIndex is 1 and
	/// spaceIndex is 4, giving group 3, then Substring(2, 2) gives level 12, and the text is "Watch
	/// out". A line with no dash, no space, or a space before the dash throws from Substring or
	/// Convert.
	/// </summary>
	public void LoadTip( string line, int index )
	{
		int dashIndex = line.IndexOf( '-' );
		int spaceIndex = line.IndexOf( ' ' );
		
		m_pMaxTipGroups[ index ] = Convert.ToInt32( line.Substring( 0, dashIndex ) );
		m_pMaxTipLevels[ index ] = Convert.ToInt32( line.Substring( dashIndex + 1, spaceIndex - dashIndex - 1 ) );
		m_pTips[ index ] = line.Substring( spaceIndex + 1 );
	}
	
	public void LoadTips( )
	{
		int tipIndex = 0;
		string currLine;
		
		// Lines are read in order, so the n-th line of the asset becomes tip n.
		UnityEngine.TextAsset tipsText = (UnityEngine.TextAsset)ResDefs.GetTextAsset( 150 );
		StreamReader tipsReader = new StreamReader( new MemoryStream( tipsText.bytes ) );
		while( ( currLine = tipsReader.ReadLine( ) ) != null )
		{
			LoadTip( currLine, tipIndex );
			tipIndex++;
		}
	}
	
	/// <summary>
	/// With no options file this returns false and leaves m_bTipsEnabled unchanged. Otherwise any
	/// nonzero byte at offset 4 enables tips.
	/// </summary>
	public bool LoadOptions( )
	{
		MemFile optionsFileMemFile = SaveFileMgr.GetInstance( ).CheckLoadOptionsMemFile( );
		if( optionsFileMemFile == null )
			return false;
		optionsFileMemFile.seek( 4 );
		
		m_bTipsEnabled = ( optionsFileMemFile.readByte( ) == 0 ) ? false : true;
		
		return true;
	}
	
	public void SaveOptions( MemFile mf )
	{
		// Uses the same offset that LoadOptions reads, writing 0 or 1.
		mf.seek( 4 );
		
		mf.writeByte( ( ( m_bTipsEnabled == false ) ? (byte)0 : (byte)1 ) );
	}

	/// <summary>
	/// Returns false with the mask untouched when there is no saved game. Otherwise it seeks to the
	/// value of that constant and reads the mask from there.
	/// </summary>
	public bool LoadState( )
	{
		MemFile saveFileMemFile = SaveFileMgr.GetInstance( ).CheckLoadSavedGameMemFile( );
		if( saveFileMemFile == null )
			return false;
		saveFileMemFile.seek( TWO_WAY_DOORS_YELLOW_ROTATE_SWITCH_TIP );
		
		m_cTipsUsedMask.Load( saveFileMemFile );
		
		return true;
	}
	
	/// <summary>
	/// Writes only the mask; the caller controls where it lands in the stream.
	/// </summary>
	public void SaveState( BinaryWriter dos )
	{
		m_cTipsUsedMask.Save( dos );
	}
	
	/// <summary>
	/// Clears every used bit so all tips can show again. It does not touch the enabled option or a
	/// pending tip.
	/// </summary>
	public void ResetState( )
	{
		m_cTipsUsedMask.ClearRow( 0, 0 );
		m_bTipsBlocked = false;
	}
	
	public void ResetOptions( )
	{
		m_bTipsEnabled = false;
	}
	
	public void BlockTips( bool block )
	{
		m_bTipsBlocked = block;
	}
	
	public bool EnableTips( bool enable )
	{
		m_bTipsEnabled = enable;
		return true;
	}
					
	public bool TipsEnabled( )
	{ 
		return m_bTipsEnabled;
	}
	public bool TipActive( )
	{
		return m_bTipActive;
	}
	
	public void SetTipBRectDimensions( )
	{
		// The bubble is the text size plus 40 wide and 36 high. Text at 200x50 gives a 240x86
		// bubble, and with the text offset of 20,20 this leaves 20 pixels at the sides and top and
		// 16 at the bottom.
		m_bgObject.SetBRectDimensions( m_textObject.m_sBRect.dx + 16 + 12 + 12, m_textObject.m_sBRect.dy + 16 + 12 + 8 );
	}
	
	public int GetAboveTipBRectYLoc( int startY, int notchHeight )
	{
		// Places the bubble so the notch ends 12 pixels above startY. With startY 300, notch
		// height 16 and bubble height 86, this gives 300-12-12-85 = 191. The notch then starts at
		// 191+86-4 = 273 and ends at row 288.
		return startY - 12 - ( notchHeight - 4 ) - ( m_bgObject.m_sBRect.dy - 1 );
	}
	
	public int GetAboveNotchBRectYLoc( )
	{
		return m_bgObject.m_sBRect.y + m_bgObject.m_sBRect.dy - BUBBLE_NOTCH_OVERLAP;
	}

	/// <summary>
	/// Mirror of the above case. With startY 300 and notch height 16 the bubble starts at 324, and
	/// GetBelowNotchBRectYLoc puts the notch at 324-16+4 = 312, which is 12 pixels below the point.
	/// </summary>
	public int GetBelowTipBRectYLoc( int startY, int notchHeight )
	{
		return startY + 12 + ( notchHeight - 4 );
	}
	
	public int GetBelowNotchBRectYLoc( )
	{
		return m_bgObject.m_sBRect.y - m_notchObject.m_sBRect.dy + BUBBLE_NOTCH_OVERLAP;
	}
	
	/// <summary>
	/// Needs the bubble size from SetTipBRectDimensions first. The tip goes below only when an
	/// above placement would put the bubble top past pBounds.y.
	/// </summary>
	public void SetTipPlacement( int y, int placement, AARect pBounds )
	{
		if( placement == TP_PREFER_ABOVE )
		{
			if( GetAboveTipBRectYLoc( y, m_notchObject.m_sBRect.dy ) < pBounds.y )
			{
				placement = TP_BELOW;
			}
			else
			{
				placement = TP_ABOVE;
			}
		}
		m_tipPlacement = placement;
	}
	
	public void SetBRectLocations( int x, int y, AARect pBounds )
	{
		// The bubble is centred on x, and by default the notch's left edge sits at x.
		int bgX = x - m_bgObject.m_sBRect.dx / 2;
		int bgY;
		int notchX = x;
		int notchY;

		if( m_tipPlacement == TP_ABOVE )
		{
			bgY = GetAboveTipBRectYLoc( y, m_notchObject.m_sBRect.dy );
			m_bgObject.SetBRectLocation( bgX, bgY );
			notchY = GetAboveNotchBRectYLoc( );
			m_tipNotchType = TND_DOWN_LEFT;
		}
		else
		{
			bgY = GetBelowTipBRectYLoc( y, m_notchObject.m_sBRect.dy );
			m_bgObject.SetBRectLocation( bgX, bgY );
			notchY = GetBelowNotchBRectYLoc( );
			m_tipNotchType = TND_UP_LEFT;
		}
		m_bgObject.m_sBRect.RectEnsureRect1IsInRect2( pBounds, true );

		// If x falls in the right quarter of the clamped bubble, the notch switches to its RIGHT
		// frame and moves so its right column sits on x. For a bubble at x=100 with width 240 the
		// threshold is 280, so x=290 switches.
		if( x >= m_bgObject.m_sBRect.x + m_bgObject.m_sBRect.dx * 3 / 4 )
		{
			m_tipNotchType++;
			notchX -= m_notchObject.m_sBRect.dx - 1;
		}
		m_notchObject.SetBRectLocation( notchX, notchY );
		m_notchObject.m_pSAI.m_nCurrentFrame = m_tipNotchType;

		m_textObject.SetBRectLocation( m_bgObject.m_sBRect.x + 8 + 12, m_bgObject.m_sBRect.y + 8 + 12 );
	}

	// tip functions
	//
	public bool LevelAllowsTip( int index, int group, int level )
	{
		// With limits 2-5, any level in group 1 is allowed. Group 2 allows levels up to 5, not 6,
		// and group 3 allows none.
		return   ( group <  m_pMaxTipGroups[ index ] ) ||
				 ( group == m_pMaxTipGroups[ index ] &&
				 !( level>  m_pMaxTipLevels[ index ] ) );
	}
	
	public bool TipHasBeenUsed( int index )
	{
		return m_cTipsUsedMask.IsBitSet( index, 0, 0 );
	}
	
	/// <summary>
	/// A tip may also pre-empt a pending or shown tip, but only one with a higher index.
	/// </summary>
	public bool CanActivateTip( int index, int group, int level )
	{
		return 
		(
			m_bTipsEnabled &&
			!m_bTipsBlocked &&
			LevelAllowsTip( index, group, level ) &&
			!TipHasBeenUsed( index ) &&
			( m_nActiveTip == -1 || index < m_nActiveTip )
		);
	}
	
	/// <summary>
	/// Does not check CanActivateTip itself. It hides any visible tip at once and starts the delay
	/// on the game timer.
	/// </summary>
	public void ActivateTip( int index, int delay, int minDuration, int maxDuration ) 
	{
		if( m_bTipActive && m_nActiveTip >= 0  )
		{
			m_bTipReplaced = true;
		}
		m_bTipActive = false;
		m_nActiveTip = index;
		m_nActiveTipTime = m_pTimer.Time( );
		m_nActiveTipDelay = delay;
		m_nActiveTipMinDuration = minDuration;
		m_nActiveTipMaxDuration = maxDuration;
	}
	
	/// <summary>
	/// Requires m_nActiveTip &gt;= 0. The order matters: size first, then choose the placement from
	/// that size, then position everything.
	/// </summary>
	public void SetActiveTipBRects( int xLoc, int yLoc, int placement, AARect boundsRect )
	{
		// initialize the tip and its dimensions first
		m_textObject.SetTextData( m_pTips[ m_nActiveTip ], 0, m_pTips[ m_nActiveTip ].Length, 
									m_pDrawText, Dfn.TIP_TEXT_COLORS, 0, "Tip Layer", Dfn.TIP_TEXT_ORDER, null, true, 500, -1 );
		SetTipBRectDimensions( );
		
		// calculate whether the tip should be placed above or below the coord
		SetTipPlacement( yLoc, placement, boundsRect );	
		
		// position the tip and its appendages
		SetBRectLocations( xLoc, yLoc, boundsRect );
	}
	
	/// <summary>
	/// Measured on the aux timer from the moment Update showed the tip.
	/// </summary>
	public bool CanDeactivateTip( )
	{
		return m_nActiveTipMinDuration >= 0 && m_pAuxTimer.Elapsed( m_nActiveTipTime, m_nActiveTipMinDuration );
	}
	
	public int GetActiveTip( )
	{
		return m_nActiveTip;
	}
	
	/// <summary>
	/// Leaves m_bTipReplaced alone.
	/// </summary>
	public void DeactivateTip( ) 
	{
		m_bTipActive = false;
		m_nActiveTip = -1;
		CheckSetGameObjectsActive( false );
	}

	public void DrawActiveTip( AARect clipRect, int wCToSCX, int wCToSCY )
	{
		if( m_bTipActive )
		{
			m_bgObject.Draw( clipRect, wCToSCX, wCToSCY, null );
			m_notchObject.Draw( clipRect, wCToSCX, wCToSCY, null );
			m_textObject.Draw( clipRect, wCToSCX, wCToSCY, null );
		}
	}

	/// <summary>
	/// Slot 0 is set when a tip became visible this call, and slot 1 when one was hidden or
	/// replaced. The array must have at least two elements.
	/// </summary>
	public void Update( bool[ ] tipActivatedAndDeactivated )
	{
		tipActivatedAndDeactivated[ 0 ] = false;
		tipActivatedAndDeactivated[ 1 ] = false;
		
		if( m_bTipActive )
		{
			if( m_nActiveTipMaxDuration >= 0 &&
				m_pAuxTimer.Elapsed( m_nActiveTipTime, m_nActiveTipMaxDuration ) 
			)
			{
				DeactivateTip( );
				tipActivatedAndDeactivated[ 1 ] = true;
			}
		}
		else if( m_nActiveTip >= 0 )								// activate tip
		{
			// A replacement is reported on the first call after it, even if the new tip is still
			// waiting out its delay.
			if( m_bTipReplaced )
			{
				tipActivatedAndDeactivated[ 1 ] = true;
				m_bTipReplaced = false;
			}
			
			if( m_pTimer.Elapsed( m_nActiveTipTime, m_nActiveTipDelay ) )
			{
				m_bTipActive = true;
				// From here the durations count on the aux timer, starting when the tip is shown.
				m_nActiveTipTime = m_pAuxTimer.Time( );
				
				// A tip is marked used only when it is shown. A tip replaced during its delay can
				// therefore be requested again.
				m_cTipsUsedMask.SetBit( m_nActiveTip, 0, 0 );
				tipActivatedAndDeactivated[ 0 ] = true;
			}
		}
	}

	/// <summary>
	/// Meaningful only after SetActiveTipBRects has sized and placed the bubble.
	/// </summary>
	public AARect GetTipBRect( )					{ return m_bgObject.m_sBRect; }
	public AARect GetNotchBRect( )					{ return m_notchObject.m_sBRect; }
}
