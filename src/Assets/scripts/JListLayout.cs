/*
 * Lays out a bordered list window made of a title, an optional subtitle (field titles), a
 * scrolling body and a scroll bar, and drives its graphical objects. SetBRects is the entry point:
 * SetBRectDimensions sizes every part from the title, the content size and the option bits,
 * SetBRectLocations then places them inside the window rect, and the background manager's layers
 * are rebuilt from the base bg objects. The body works in world coordinates: m_sVisibleBodyBRect
 * is the visible window over m_sTotalBodyBRect, and GetWCToSCXY turns world positions into screen
 * positions. ProcessObject applies one command code to an object, and ProcessObjects runs it over
 * the parts that are currently shown. The visible window motion fields form a small pending,
 * moving, complete state machine that is advanced by the animation timer.
 */
using System;
using System.Collections.Generic;

public class JListLayout
{
	// options
	public const int DEFAULT_OPTION								= 0x0;
	/// <summary>
	/// Bit flags combined in m_nOptions through SetOptions and ClearOptions; the layout methods
	/// test them with bitwise AND, so any mix of them may be set at once.
	/// </summary>
	public const int NO_ITEMS_WRAP_OPTION						= 0x1;
	public const int PUT_TITLE_OUTSIDE_BORDER_OPTION			= 0x4;
	public const int PUT_TITLE_ON_BORDER_OPTION					= 0x8;
	public const int PUT_SCROLL_BAR_OUTSIDE_BORDER_OPTION		= 0x10;
	public const int PUT_SCROLL_BAR_ON_BORDER_OPTION			= 0x20;
	public const int ALTERNATE_ITEM_COLOR_OPTION				= 0x40;
	public const int MAKE_ITEMS_INVISIBLE_DURING_BG_ONE_SHOT_ANIM_OPTION = 0x80;
	public const int SHOW_SCROLL_BAR_OPTION						= 0x100;
	public const int SHOW_SMALL_FIELD_CHOICE_ARROWS_OPTION		= 0x200;
	public const int SHOW_LARGE_FIELD_CHOICE_ARROWS_OPTION		= 0x400;
	public const int SHOW_LOCK_OPTION							= 0x800;
	public const int SHOW_TITLE_DIVIDER_OPTION					= 0x1000;
	public const int SHOW_TITLE_LEFT_RIGHT_LINES_OPTION			= 0x2000;
	public const int SHOW_FIELD_TITLE_DIVIDER_OPTION			= 0x4000;
	public const int ALLOW_SCROLLING_OPTION						= 0x8000;
	public const int FORCE_SCROLL_BAR_VISIBLE_OPTION			= 0x10000;
	public const int CLIP_MOTION_TO_BODY_B_RECT_OPTION			= 0x20000;
	public const int SHOW_TITLE_CHOICE_ARROWS_OPTION			= 0x40000;
	public const int ENABLE_FAST_SCROLLING_OPTION				= 0x80000;
	public const int FIT_ITEM_BG_TO_ITEM_OPTION					= 0x100000;
	public const int FIT_SELECTOR_TO_ITEM_OPTION				= 0x200000;
	public const int DONT_EXTEND_MARGINS_FOR_SELECTOR_OPTION	= 0x400000;
	public const int SHOW_AND_SAVE_ITEM_PRTS_AS_THEY_ARE_DRAWN_OPTION = 0x800000;
	public const int DONT_USE_MAX_BODY_LINES_HEIGHT_OPTION		= 0x1000000;
	public const int DONT_SCALE_SELECTED_ITEM_OPTION			= 0x2000000;

	// process object functions
	public const int MOVE_AND_UPDATE_DATA_POF					= 0;
	/// <summary>
	/// Command codes for ProcessObject; each picks one branch of its switch, and a value with no
	/// case there does nothing.
	/// </summary>
	public const int MOVE_DX_DY_POF								= 1;
	public const int SET_FLAGS_POF								= 2;
	public const int CLEAR_FLAGS_POF							= 3;
	public const int CHECK_DRAW_POF								= 5;
	public const int SET_MOTION_POF								= 8;
	public const int REVERSE_MOTION_POF							= 9;
	public const int RESET_MOTION_POF							= 10;
	public const int JUMP_TO_END_OF_MOTION_POF					= 11;
	public const int CHECK_RESET_ANIMATION_POF					= 12;
	public const int SET_BLINK_POF								= 13;
	public const int START_BLINK_POF							= 14;
	public const int STOP_BLINK_POF								= 15;
	public const int IS_BLINKING_POF							= 16;
	public const int IS_IN_MOTION_OR_PENDING_POF				= 17;
	public const int SET_PULSE_POF								= 18;
	public const int TRIGGER_SCALE_POF							= 19;
	public const int SET_RANDOM_COLOR							= 20;
	public const int IS_PULSING_POF								= 21;

	// selector types
	public const int LEFT_SELECTOR								= 0;
	/// <summary>
	/// Selector types for m_eSelectorType; they decide the extra left and right body margins and
	/// which selector objects SetSelectorBRectLocations places.
	/// </summary>
	public const int LEFT_RIGHT_SELECTOR						= 1;
	public const int NO_SELECTOR								= 2;

	// widths and heights
	private int m_nMaxBodyHeight;
	/// <summary>
	/// m_nMaxBodyHeight is the body height used when the scroll bar shows. SetMaxAllowedBodyHeights
	/// picks either the raw pixel height that fits in the window or the height of the whole lines
	/// that fit.
	/// </summary>
	private int m_nMaxBodyPixelHeight;
	private int m_nMaxBodyLines;
	private int m_nMaxBodyLinesHeight;

	// overlaps and clipping
	private int m_nExtraTitleWidth;
	/// <summary>
	/// Extra widths added to whichever of the title or body is narrower, so that both end up the
	/// same total width.
	/// </summary>
	private int m_nExtraBodyWidth;

	// rect margins
	private int m_nExtraSubtitleTopMargin;
	/// <summary>
	/// Extra margins that make room for a title or scroll bar sitting on the border, and for the
	/// selectors.
	/// </summary>
	private int m_nExtraBodyTopMargin;
	private int m_nExtraBodyLeftMargin;
	private int m_nExtraBodyRightMargin;

	// options
	public int m_nOptions;
	
	/// <summary>
	/// Set only by SetScrollBarBRectDimensions. GetEmptyWidth, SetExtraTitleAndBodyWidths and
	/// ProcessObjects read it, so it reflects the most recent layout pass.
	/// </summary>
	public bool m_bScrollBarVisible;
	
	public int [] m_pMaxFieldWidths;
	public int m_nMaxFieldWidthArrayLength;
	
	public JItem m_pFieldTitles;

	public AATextColors m_cNormalFieldTextColors1;
	public AATextColors m_cNormalFieldTextColors2;
	public AATextColors m_cSelectedFieldTextColors;
	public AATextColors m_cUnselectableFieldTextColors;
	public AATextColors m_cTitleFieldTextColors;
	
	public AADrawText m_pNormalFieldDrawText;
	public AADrawText m_pTitleFieldDrawText;

	public int m_eSelectorType;

	public PeldaVioTimer m_cAnimTimer;

	// alignment	
	private int m_nHAlign;
	private int m_nVAlign;
	
	// bg
	public JBgManager m_pBgMgr;

	// rects
	public AARect m_sBodyBRect;
	/// <summary>
	/// m_sBodyBRect is the body's screen placement, m_sTotalBodyBRect is all the content in world
	/// coordinates starting at (0,0), and m_sVisibleBodyBRect is the world-coordinate part of it
	/// shown in the body. m_sTotalBRect is the whole list, which is aligned inside m_sWindowBRect.
	/// </summary>
	public AARect m_sSubtitleBRect;
	public AARect m_sScrollBarBRect;
	public AARect m_sTotalBRect;
	public AARect m_sWindowBRect;
	public AARect m_sTotalBodyBRect;
	public AARect m_sVisibleBodyBRect;
	public AARect m_sOldVisibleBodyBRect;

	// visible window motion
	public SimpleMotionInfo m_sVisWinSMI;
	/// <summary>
	/// Auto-scroll state for the visible window: a delay and speeds, plus flags that hold pending,
	/// moving or complete.
	/// </summary>
	public int m_nVisWinMotionDelay;
	public int m_nVisWinXScroll;
	public int m_nVisWinYScroll;
	public bool m_bVisWinInMotion;
	public bool m_bVisWinMotionPending;
	
	/// <summary>
	/// Shared output flag for the query commands of ProcessObject. The method only ever sets it to
	/// true, so a caller clears it before a batch of calls and reads it afterwards.
	/// </summary>
	public bool m_bProcObjOutputParm;
	
	// rect separations		
	public int m_nScrollArrowTrackSeparation;
	/// <summary>
	/// Pixel gaps between parts. m_nItemSeparation also serves as the line separation when the
	/// maximum body line count is worked out.
	/// </summary>
	public int m_nFieldSeparation;
	public int m_nItemSeparation;
	public int m_nFieldChoiceLeftArrowSeparation;
	public int m_nFieldChoiceRightArrowSeparation;
	public int m_nLeftSelectorSeparation;
	public int m_nRightSelectorSeparation;
			
	// objects
	public JGraphicalObject m_cBorderObject;
	public JGraphicalObject m_cTitleObject;
	public JGraphicalObject m_pTitleDividerObject;
	public JGraphicalObject m_pTitleLeftObject;
	public JGraphicalObject m_pTitleRightObject;
	public JGraphicalObject m_pTitleBgObject;
	public JGraphicalObject m_cScrollUpArrowObject;
	public JGraphicalObject m_cScrollDownArrowObject;
	public JGraphicalObject m_cScrollTrackObject;
	public JGraphicalObject m_cScrollTabObject;
	public JGraphicalObject m_pScrollBarBgObject;
	public JGraphicalObject m_cBodyBaseBgObject;
	public JGraphicalObject m_cTitleBaseBgObject;
	public JGraphicalObject m_cSubtitleBaseBgObject;
	public JGraphicalObject m_cScrollBarBaseBgObject;
	public JGraphicalObject m_cFieldChoiceLeftArrowObject;
	public JGraphicalObject m_cFieldChoiceRightArrowObject;
	public JGraphicalObject m_cSelectorObject1;
	public JGraphicalObject m_cSelectorObject2;
	public JGraphicalObject m_cLockObject;
	public JGraphicalObject m_selectObject;
	public JGraphicalObject m_selectBgObject;
	public List<JGraphicalObject> m_pFieldTitleDividerObjects;
	public List<MultiItemBgObjectInfo> m_pBgObjects;

	// constructor to set member variables

	public JListLayout( AARect windowBRect, IDrawable pDrawable, int selectorType ) 
	{
		// Every always-present object and rect is created here before any setter runs, because the
		// setters and SetBRects below write into them. The optional title, scroll bar and select
		// bg objects stay null until a caller assigns them.
		m_cAnimTimer = new PeldaVioTimer();
		
		m_pFieldTitleDividerObjects = new List<JGraphicalObject>();
		m_pBgObjects = new List<MultiItemBgObjectInfo>();
		
		m_sBodyBRect = new AARect();
		m_sSubtitleBRect = new AARect();
		m_sScrollBarBRect = new AARect();
		m_sTotalBRect = new AARect();
		m_sWindowBRect = new AARect();
		m_sTotalBodyBRect = new AARect();
		m_sVisibleBodyBRect = new AARect();
		m_sOldVisibleBodyBRect = new AARect();
		
		m_sVisWinSMI = new SimpleMotionInfo();
		
		m_cBorderObject = new JGraphicalObject();
		m_cTitleObject = new JGraphicalObject();
		m_cScrollUpArrowObject = new JGraphicalObject();
		m_cScrollDownArrowObject = new JGraphicalObject();
		m_cScrollTrackObject = new JGraphicalObject();
		m_cScrollTabObject = new JGraphicalObject();
		
		m_cBodyBaseBgObject = new JGraphicalObject();
		m_cTitleBaseBgObject = new JGraphicalObject();
		m_cSubtitleBaseBgObject = new JGraphicalObject();
		m_cScrollBarBaseBgObject = new JGraphicalObject();
		
		m_cFieldChoiceLeftArrowObject = new JGraphicalObject();
		m_cFieldChoiceRightArrowObject = new JGraphicalObject();
		
		m_cSelectorObject1 = new JGraphicalObject();
		m_cSelectorObject2 = new JGraphicalObject();
		
		m_cLockObject = new JGraphicalObject();
		
		m_selectObject = new JGraphicalObject();
	
		// Separations are needed before SetBRects at the end of the constructor, which passes
		// m_nItemSeparation as the body line separation.
		SetSeparations(16, SET_RANDOM_COLOR, 0, 16, 16, 16, 16);
		// No draw text is set yet, so the first SetBRects sees a body line height of 0 and gets
		// zero maximum body lines.
		SetDrawTextAndTextColors(null, null, Dfn.DEFAULT_LIST_FIELD_TEXT_COLORS, 
		                         Dfn.LIST_FIELD_TEXT_COLORS_2, Dfn.DEFAULT_LIST_SELECTED_FIELD_TEXT_COLORS, 
		                         Dfn.DEFAULT_LIST_UNSELECTABLE_FIELD_TEXT_COLORS, Dfn.DEFAULT_LIST_FIELD_TEXT_COLORS);
		SetAlignment(JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_MIDDLE, windowBRect);
		
		m_pMaxFieldWidths = null;
		m_pBgMgr = null;
		m_nOptions = DEFAULT_OPTION;
		
		m_pTitleBgObject = null;
		m_pTitleDividerObject = null;
		m_pTitleLeftObject = null;
		m_pTitleRightObject = null;
		
		m_pScrollBarBgObject = null;
		m_selectBgObject = null;
		
		m_pFieldTitles = null;

		m_eSelectorType = selectorType;
		
		// The visible window starts at world (0,0), which means the top-left of the content is
		// shown.
		m_sVisibleBodyBRect.RectSetLocation( 0, 0 ); // for initialization
		SetVisibleWindowMotion( 0, 0, 0 );
		m_nVisWinXScroll = m_nVisWinYScroll = 0;

		// The background manager has to exist before SetBRects, which clears its layers and adds
		// them again.
		m_pBgMgr = new JBgManager( pDrawable, null, 0, 4, "List Bg Manager Layer" );

		// The base bg object margins must be set before SetBRects, because GetEmptyWidth and
		// GetEmptyHeight read them through m_pMargins.
		SetMargins( PUT_SCROLL_BAR_ON_BORDER_OPTION, PUT_SCROLL_BAR_ON_BORDER_OPTION, 16, 16, PUT_SCROLL_BAR_ON_BORDER_OPTION, PUT_SCROLL_BAR_ON_BORDER_OPTION, 0, 0, 16, 16, 0, 0 );
		
		m_nMaxFieldWidthArrayLength = 0;
		
		m_bProcObjOutputParm = false;
		
		// The first layout pass with an empty body. It sizes the title, border and window
		// placement and builds the initial bg layers.
		SetBRects( 0, 0, 0 );
	}
	
	/// <summary>
	/// Releases every game object the layout owns: the bg manager's layers, the listed divider and
	/// bg objects, each always-present object, and the optional ones that are non-null. Both lists
	/// keep their entries afterwards.
	/// </summary>
	public void ReleaseObjects()
	{
		if ( m_pBgMgr != null )
		{
			m_pBgMgr.ReleaseObjects();
		}
		for ( int i = 0; i < m_pFieldTitleDividerObjects.Count; ++i )
		{
			m_pFieldTitleDividerObjects[i].ReleaseObject( false );
		}
		for ( int i = 0; i < m_pBgObjects.Count; ++i )
		{
			m_pBgObjects[i].ReleaseObject();
		}
		
		m_cBorderObject.ReleaseObject( false );
		m_cTitleObject.ReleaseObject( false );
		m_cScrollUpArrowObject.ReleaseObject( false );
		m_cScrollDownArrowObject.ReleaseObject( false );
		m_cScrollTrackObject.ReleaseObject( false );
		m_cScrollTabObject.ReleaseObject( false );

		m_cBodyBaseBgObject.ReleaseObject( false );
		m_cTitleBaseBgObject.ReleaseObject( false );
		m_cSubtitleBaseBgObject.ReleaseObject( false );
		m_cScrollBarBaseBgObject.ReleaseObject( false );
		
		m_cFieldChoiceLeftArrowObject.ReleaseObject( false );
		m_cFieldChoiceRightArrowObject.ReleaseObject( false );
		
		m_cSelectorObject1.ReleaseObject( false );
		m_cSelectorObject2.ReleaseObject( false );
		
		m_cLockObject.ReleaseObject( false );
		
		m_selectObject.ReleaseObject( false );

		if ( m_pTitleDividerObject != null )
		{
			m_pTitleDividerObject.ReleaseObject( false );
		}
		if ( m_pTitleLeftObject != null )
		{
			m_pTitleLeftObject.ReleaseObject( false );
		}
		if ( m_pTitleRightObject != null )
		{
			m_pTitleRightObject.ReleaseObject( false );
		}
		if ( m_pTitleBgObject != null )
		{
			m_pTitleBgObject.ReleaseObject( false );
		}
		
		if ( m_pScrollBarBgObject != null )
		{
			m_pScrollBarBgObject.ReleaseObject( false );
		}
		if ( m_selectBgObject != null )
		{
			m_selectBgObject.ReleaseObject( false );
		}
		if ( m_pFieldTitles != null )
		{
			m_pFieldTitles.ReleaseObjects();
		}	
	}
	
	/// <summary>
	/// Activates or deactivates the same set of objects that ReleaseObjects handles, null-checking
	/// the optional ones, including the field titles item.
	/// </summary>
	public void CheckSetGameObjectsActive( bool active )
	{
		if ( m_pBgMgr != null )
		{
			m_pBgMgr.CheckSetGameObjectsActive( active );
		}

		for ( int i = 0; i < m_pFieldTitleDividerObjects.Count; ++i )
		{
			m_pFieldTitleDividerObjects[i].CheckSetGameObjectActive( active );
		}
		for ( int i = 0; i < m_pBgObjects.Count; ++i )
		{
			m_pBgObjects[i].CheckSetGameObjectActive( active );
		}
		m_cBorderObject.CheckSetGameObjectActive( active );
		m_cTitleObject.CheckSetGameObjectActive( active );
		m_cScrollUpArrowObject.CheckSetGameObjectActive( active );
		m_cScrollDownArrowObject.CheckSetGameObjectActive( active );
		m_cScrollTrackObject.CheckSetGameObjectActive( active );
		m_cScrollTabObject.CheckSetGameObjectActive( active );

		m_cBodyBaseBgObject.CheckSetGameObjectActive( active );
		m_cTitleBaseBgObject.CheckSetGameObjectActive( active );
		m_cSubtitleBaseBgObject.CheckSetGameObjectActive( active );
		m_cScrollBarBaseBgObject.CheckSetGameObjectActive( active );

		m_cFieldChoiceLeftArrowObject.CheckSetGameObjectActive( active );
		m_cFieldChoiceRightArrowObject.CheckSetGameObjectActive( active );

		m_cSelectorObject1.CheckSetGameObjectActive( active );
		m_cSelectorObject2.CheckSetGameObjectActive( active );

		m_cLockObject.CheckSetGameObjectActive( active );
		
		m_selectObject.CheckSetGameObjectActive( active );

		if ( m_pTitleDividerObject != null )
		{
			m_pTitleDividerObject.CheckSetGameObjectActive( active );
		}
		if ( m_pTitleLeftObject != null )
		{
			m_pTitleLeftObject.CheckSetGameObjectActive( active );
		}
		if ( m_pTitleRightObject != null )
		{
			m_pTitleRightObject.CheckSetGameObjectActive( active );
		}
		if ( m_pTitleBgObject != null )
		{
			m_pTitleBgObject.CheckSetGameObjectActive( active );
		}
		
		if ( m_pScrollBarBgObject != null )
		{
			m_pScrollBarBgObject.CheckSetGameObjectActive( active );
		}
		if ( m_selectBgObject != null )
		{
			m_selectBgObject.CheckSetGameObjectActive( active );
		}
		if ( m_pFieldTitles != null )
		{
			m_pFieldTitles.CheckSetGameObjectsActive( active );
		}
	}
	
	/// <summary>
	/// Fills a two-element array with the world-to-screen offset: the body's screen position minus
	/// the visible window's world position. For example, with the body at (100,50) and the visible
	/// window at (0,120), the offset is (100,-70), so a world item at y=130 draws at screen y=60.
	/// </summary>
	public void GetWCToSCXY( int [] wCToSCXAndY )
	{
		wCToSCXAndY[0] = m_sBodyBRect.x - m_sVisibleBodyBRect.x;
		wCToSCXAndY[1] = m_sBodyBRect.y - m_sVisibleBodyBRect.y;
	}

	/// <summary>
	/// Moves rect in place from world to screen coordinates using the current scroll offset.
	/// </summary>
	public void ConvertToScreenCoordinates( AARect rect )
	{
		int [] wCToSCXAndY = new int[2];

		GetWCToSCXY( wCToSCXAndY );
		rect.RectMove( wCToSCXAndY[0], wCToSCXAndY[1] );
	}

	/// <summary>
	/// The reverse of ConvertToScreenCoordinates: moves rect in place from screen to world
	/// coordinates.
	/// </summary>
	public void ConvertToWorldCoordinates( AARect rect )
	{
		int [] wCToSCXAndY = new int[2];

		GetWCToSCXY( wCToSCXAndY );
		rect.RectMove( -wCToSCXAndY[0], -wCToSCXAndY[1] );
	}
	
	/// <summary>
	/// Builds the screen-space clip rect for a world-coordinate object, starting from the body
	/// rect. Unless the clip-motion option is set, the rect is shifted to follow the object's
	/// motion so that a moving object is not cut off at the body edges.
	/// </summary>
	public void GetBodyClipRectSC( JGraphicalObject obj, AARect clipRect )
	{
		clipRect.RectSet( m_sBodyBRect );

		// With CLIP_MOTION_TO_BODY_B_RECT_OPTION set, the clip rect stays exactly the body rect.
		if ( ( m_nOptions & CLIP_MOTION_TO_BODY_B_RECT_OPTION ) == 0 )
		{
			if ( obj.m_pSMI != null )
			{
				// When bit 2 of the motion flags is set, the shift is the object's offset from its
				// motion end location if bit 8 is also set, and from its start location otherwise.
				if ( ( obj.m_pSMI.m_nFlags & 2 ) != 0 )
				{
					int movementDx;
					int movementDy;

					if ( ( obj.m_pSMI.m_nFlags & 8 ) != 0 )
					{
						movementDx = obj.m_sBRect.x - obj.m_pSMI.m_nEndXLoc;
						movementDy = obj.m_sBRect.y - obj.m_pSMI.m_nEndYLoc;
					}
					else
					{
						movementDx = obj.m_sBRect.x - obj.m_pSMI.m_nStartXLoc;
						movementDy = obj.m_sBRect.y - obj.m_pSMI.m_nStartYLoc;
					}

					clipRect.RectMove( movementDx, movementDy );
				}
			}
		}
	}

	/// <summary>
	/// Picks the rect that motion start and end locations are aligned against. A world-coordinate
	/// object gets the visible body rect when motion is clipped to the body; otherwise the window
	/// rect is used, converted to world coordinates for world-coordinate objects.
	/// </summary>
	public void SetOutAlignRect( JGraphicalObject obj, AARect outAlignRect )
	{
		if ( ( m_nOptions & CLIP_MOTION_TO_BODY_B_RECT_OPTION ) != 0 && ( obj.m_nProperties & JGraphicalObject.PROP_WORLD_COORDS ) != 0 )
		{
			outAlignRect.RectSet( m_sVisibleBodyBRect );
		}
		else
		{
			outAlignRect.RectSet( m_sWindowBRect );

			if ( ( obj.m_nProperties & JGraphicalObject.PROP_WORLD_COORDS ) != 0 )
			{
				ConvertToWorldCoordinates( outAlignRect );
			}
		}
	}

	/// <summary>
	/// Recomputes the object's motion start and end locations against the align rect from
	/// SetOutAlignRect. Objects without motion info are left unchanged.
	/// </summary>
	public void CheckUpdateSMIStartAndEndLocations( JGraphicalObject obj, AARect inGroupRect )
	{
		if ( obj.m_pSMI != null )
		{
			AARect out_align_rect = new AARect();
			SetOutAlignRect( obj, out_align_rect );
			obj.m_pSMI.SetSimpleMotionStartAndEndLocations( out_align_rect, inGroupRect, obj.m_sBRect );
		}
	}

	/// <summary>
	/// Gives the field choice arrows the selected object's motion info, so that they move with it,
	/// then recomputes their start and end locations. Each arrow is updated only if it and the
	/// selected object both have motion info.
	/// </summary>
	public void CheckUpdateFieldChoiceArrowSMIs( JGraphicalObject selectedObject, AARect inGroupRect )
	{
		if ( selectedObject != null && selectedObject.m_pSMI != null && m_cFieldChoiceLeftArrowObject.m_pSMI != null )
		{
			m_cFieldChoiceLeftArrowObject.m_pSMI.SetSimpleMotionInfo( selectedObject.m_pSMI );
		}
		if ( selectedObject != null && selectedObject.m_pSMI != null && m_cFieldChoiceRightArrowObject.m_pSMI != null )
		{
			m_cFieldChoiceRightArrowObject.m_pSMI.SetSimpleMotionInfo( selectedObject.m_pSMI );
		}

		CheckUpdateSMIStartAndEndLocations( m_cFieldChoiceLeftArrowObject, inGroupRect );
		CheckUpdateSMIStartAndEndLocations( m_cFieldChoiceRightArrowObject, inGroupRect );
	}
	
	public AADrawText GetFieldDrawText( bool isTitle )
	{
		return isTitle ? m_pTitleFieldDrawText : m_pNormalFieldDrawText;
	}
	
	/// <summary>
	/// With ALTERNATE_ITEM_COLOR_OPTION set, items at odd indices use the second color set, so item
	/// 3 gets m_cNormalFieldTextColors2 and item 4 gets m_cNormalFieldTextColors1. Without the
	/// option, every item uses the first set.
	/// </summary>
	public AATextColors GetNormalFieldTextColors( int itemIndex ) 
	{
		return ( ( m_nOptions & ALTERNATE_ITEM_COLOR_OPTION ) != 0 && ( itemIndex & 1 ) != 0 ) ? m_cNormalFieldTextColors2 : m_cNormalFieldTextColors1;
	}
	
	/// <summary>
	/// The scroll bar width is the widest of its four parts, with a floor of 0.
	/// </summary>
	public int GetMaxScrollComponentDx()
	{
		int maxScrollComponentDx = 0;

		maxScrollComponentDx = Math.Max( maxScrollComponentDx, m_cScrollUpArrowObject.m_sBRect.dx );
		maxScrollComponentDx = Math.Max( maxScrollComponentDx, m_cScrollDownArrowObject.m_sBRect.dx );
		maxScrollComponentDx = Math.Max( maxScrollComponentDx, m_cScrollTrackObject.m_sBRect.dx );
		maxScrollComponentDx = Math.Max( maxScrollComponentDx, m_cScrollTabObject.m_sBRect.dx );

		return maxScrollComponentDx;
	}

	/// <summary>
	/// The border thickness and inset are stored in the border object's data parameters. A
	/// thickness of 0 makes ProcessObjects skip the border.
	/// </summary>
	public int GetBorderThickness()
	{
		return m_cBorderObject.m_nDataParm2;
	}
	
	/// <summary>
	/// The inset is the gap from the total rect's edge to the border, and it counts twice in the
	/// empty width and height.
	/// </summary>
	public int GetBorderInset()
	{
		return m_cBorderObject.m_nDataParm1;
	}
	
	// a negative scrollBarBaseBgObjectWidth uses the scroll bar base bg object's width
	public int GetBorderOverlapDx( int scrollBarBaseBgObjectWidth )
	{
		// Returns how far the scroll bar pokes out past the border on the right. On the border,
		// half of whatever the bar is wider than the border sticks out, rounded up. For example,
		// thickness 4, bar width 20 and inset 2 give (20-4+1)/2 = 8, minus 2 = 6. Outside the
		// border, the whole bar width less the inset sticks out. Results never go below 0.
		if ( scrollBarBaseBgObjectWidth < 0 )
		{
			scrollBarBaseBgObjectWidth = m_cScrollBarBaseBgObject.m_sBRect.dx;
		}
		if ( ( m_nOptions & PUT_SCROLL_BAR_OUTSIDE_BORDER_OPTION ) != 0 )
		{
			return Math.Max( scrollBarBaseBgObjectWidth - GetBorderInset(), 0 );
		}
		else if ( ( m_nOptions & PUT_SCROLL_BAR_ON_BORDER_OPTION ) != 0 )
		{
			// The +1 rounds the half up, so an odd excess leaves the larger half outside.
			int scrollBarOverlap = ( Math.Max( GetBorderThickness(), scrollBarBaseBgObjectWidth ) - GetBorderThickness() + 1 ) / 2;

			return Math.Max( scrollBarOverlap - GetBorderInset(), 0 );
		}
		return 0;
	}

	/// <summary>
	/// The vertical counterpart of GetBorderOverlapDx, for the title base bg above the border: its
	/// full height outside the border, or half its excess over the thickness on the border, less
	/// the inset and never below 0.
	/// </summary>
	public int GetBorderOverlapDy()
	{
		if ( ( m_nOptions & PUT_TITLE_OUTSIDE_BORDER_OPTION ) != 0 )
		{
			return Math.Max( m_cTitleBaseBgObject.m_sBRect.dy - GetBorderInset(), 0 );
		}
		else if ( ( m_nOptions & PUT_TITLE_ON_BORDER_OPTION ) != 0 )
		{
			// For example, thickness 4, title height 31 and inset 0 give (31-4+1)/2 = 14 rows
			// above the border.
			int titleOverlap = ( Math.Max( GetBorderThickness(), m_cTitleBaseBgObject.m_sBRect.dy ) - GetBorderThickness() + 1 ) / 2;

			return Math.Max( titleOverlap - GetBorderInset(), 0 );
		}
		return 0;
	}
	
	/// <summary>
	/// The scroll bar base starts at the body base's right edge. It moves right past the border
	/// when placed outside it, or moves left by half its excess width so it straddles the border:
	/// right edge 500, width 20 and thickness 4 give 500-8 = 492.
	/// </summary>
	public int GetScrollBarBaseBgObjectXLoc()
	{
		int scrollBarBaseBgObjectXLoc = m_cBodyBaseBgObject.m_sBRect.x + m_cBodyBaseBgObject.m_sBRect.dx;

		if ( ( m_nOptions & PUT_SCROLL_BAR_OUTSIDE_BORDER_OPTION ) != 0 )
		{
			return scrollBarBaseBgObjectXLoc + GetBorderThickness();
		}
		else if ( ( m_nOptions & PUT_SCROLL_BAR_ON_BORDER_OPTION ) != 0 )
		{
			// This matches m_nExtraBodyRightMargin from SetExtraBaseBgObjectHorzMargins, so the
			// body widens by the amount the bar overlaps it.
			return scrollBarBaseBgObjectXLoc - ( m_cScrollBarBaseBgObject.m_sBRect.dx - GetBorderThickness() ) / 2;
		}
		return scrollBarBaseBgObjectXLoc;
	}
	
	/// <summary>
	/// The title base's top edge, measured from the border top plus the inset.
	/// </summary>
	public int GetTitleBaseBgObjectYLoc()
	{
		int titleBaseBgObjectYLoc = m_cBorderObject.m_sBRect.y + GetBorderInset();

		// Outside the border, the title ends where the border begins.
		if ( ( m_nOptions & PUT_TITLE_OUTSIDE_BORDER_OPTION ) != 0 )
		{
			return titleBaseBgObjectYLoc - m_cTitleBaseBgObject.m_sBRect.dy;
		}
		else if ( ( m_nOptions & PUT_TITLE_ON_BORDER_OPTION ) != 0 )
		{
			// On the border, the title is centered on the border line, with the extra half rounded
			// up above it.
			return titleBaseBgObjectYLoc - ( m_cTitleBaseBgObject.m_sBRect.dy - GetBorderThickness() + 1 ) / 2;
		}
		// With neither option, the title sits inside, just below the border thickness.
		return titleBaseBgObjectYLoc + GetBorderThickness();
	}
	
	/// <summary>
	/// The subtitle sits directly inside the border when the title is on or outside it, and
	/// otherwise below the title base.
	/// </summary>
	public int GetSubtitleBaseBgObjectYLoc()
	{
		int subtitleBaseBgObjectYLoc = m_cBorderObject.m_sBRect.y + GetBorderInset() + GetBorderThickness();
		
		if ( ( m_nOptions & ( PUT_TITLE_ON_BORDER_OPTION | PUT_TITLE_OUTSIDE_BORDER_OPTION ) ) != 0 )
		{
			return subtitleBaseBgObjectYLoc;
		}
		return subtitleBaseBgObjectYLoc + m_cTitleBaseBgObject.m_sBRect.dy;
	}
	
	/// <summary>
	/// The scroll bar shows when scrolling is allowed and the content is taller than the pixel
	/// height available, or whenever it is forced. This test reads m_sTotalBodyBRect and
	/// m_nMaxBodyPixelHeight, so both have to be current before it is called.
	/// </summary>
	public bool IsScrollBarVisible()
	{
		return ( ( m_nOptions & ALLOW_SCROLLING_OPTION ) != 0 && m_sTotalBodyBRect.dy > m_nMaxBodyPixelHeight ) || 
			( ( m_nOptions & FORCE_SCROLL_BAR_VISIBLE_OPTION ) != 0 );
	}
	
	/// <summary>
	/// Sizes the scroll bar parts and records the result in m_bScrollBarVisible. It needs
	/// m_nMaxBodyHeight, the arrow sizes and the body base height to be set first, because the
	/// scroll bar base takes its height from the body base.
	/// </summary>
	public void SetScrollBarBRectDimensions()
	{
		if ( IsScrollBarVisible() )
		{
			if ( m_pScrollBarBgObject != null && m_pScrollBarBgObject.m_pMargins != null )
			{
				m_sScrollBarBRect.RectSetDimensions( GetMaxScrollComponentDx(), m_nMaxBodyHeight - m_pScrollBarBgObject.m_pMargins.m_nTop - m_pScrollBarBgObject.m_pMargins.m_nBottom );
			}
			else
			{
				m_sScrollBarBRect.RectSetDimensions( GetMaxScrollComponentDx(), m_nMaxBodyHeight );
			}
			if ( m_pScrollBarBgObject != null )
			{
				m_pScrollBarBgObject.SetBRectDimensions( m_sScrollBarBRect.dx, m_sScrollBarBRect.dy );
			}

			m_cScrollTrackObject.SetBRectDimensions( -1, m_sScrollBarBRect.dy - m_cScrollUpArrowObject.m_sBRect.dy - m_cScrollDownArrowObject.m_sBRect.dy - 2 * m_nScrollArrowTrackSeparation );
			// The tab height scales with the visible share of the content and never drops below
			// 24. For example, a 200 track with a 284 body over 568 content gives 200*284/568 =
			// 100.
			m_cScrollTabObject.SetBRectDimensions( -1, Math.Max( m_cScrollTrackObject.m_sBRect.dy * m_sBodyBRect.dy / m_sTotalBodyBRect.dy, 24 ) );

			SetScrollBarBaseBgObjectDimensions();

			m_bScrollBarVisible = true;
		}
		else
		{
			// When hidden, the bar takes no width, so GetEmptyWidth adds nothing for it, and its
			// parts are deactivated.
			m_sScrollBarBRect.RectSetDimensions( 0, 0 );
			m_cScrollBarBaseBgObject.SetBRectDimensions( 0, 0 );

			if ( m_pScrollBarBgObject != null )
			{
				m_pScrollBarBgObject.CheckSetGameObjectActive( false );
			}
			m_cScrollUpArrowObject.CheckSetGameObjectActive( false );
			m_cScrollDownArrowObject.CheckSetGameObjectActive( false );
			m_cScrollTrackObject.CheckSetGameObjectActive( false );
			m_cScrollTabObject.CheckSetGameObjectActive( false );

			m_bScrollBarVisible = false;
		}
	}
	
	/// <summary>
	/// Evens out the title and body widths by giving the narrower one the difference. A title base
	/// of 300 over a body of 250 gives m_nExtraBodyWidth = 50. If the resulting total is still
	/// below a positive minWidth, both grow by the shortfall.
	/// </summary>
	public void SetExtraTitleAndBodyWidths(int minWidth)
	{
		m_nExtraTitleWidth = m_nExtraBodyWidth = 0;

		int bodyBaseBgObjectWidth = m_cBodyBaseBgObject.m_sBRect.dx;
		// A scroll bar inside the border counts toward the body side's width when compared with
		// the title.
		if ( m_bScrollBarVisible && ( m_nOptions & ( PUT_SCROLL_BAR_OUTSIDE_BORDER_OPTION | PUT_SCROLL_BAR_ON_BORDER_OPTION ) ) == 0 )
		{
			bodyBaseBgObjectWidth += m_cScrollBarBaseBgObject.m_sBRect.dx;
		}

		if ( m_cTitleBaseBgObject.m_sBRect.dx > bodyBaseBgObjectWidth )
		{
			m_nExtraBodyWidth += ( m_cTitleBaseBgObject.m_sBRect.dx - bodyBaseBgObjectWidth );
		}
		else
		{
			m_nExtraTitleWidth += ( bodyBaseBgObjectWidth - m_cTitleBaseBgObject.m_sBRect.dx );
		}
		
		// GetEmptyWidth includes the extra body margins, so SetExtraBaseBgObjectHorzMargins must
		// run before this.
		int totalWidth = GetEmptyWidth() + m_sBodyBRect.dx + m_nExtraBodyWidth;
		if ( minWidth > 0 && minWidth > totalWidth )
		{
			m_nExtraTitleWidth += ( minWidth - totalWidth );
			m_nExtraBodyWidth += ( minWidth - totalWidth );
		}
	}
	
	/// <summary>
	/// Works out the extra left and right body margins from the current option bits and selector
	/// type, starting each pass from 0.
	/// </summary>
	public void SetExtraBaseBgObjectHorzMargins()
	{
		m_nExtraBodyLeftMargin = m_nExtraBodyRightMargin = 0;
		if ( ( m_nOptions & PUT_SCROLL_BAR_ON_BORDER_OPTION ) != 0 )
		{
			// Room for the half of a border-straddling scroll bar that lies inside the border:
			// (max(4,20)-4)/2 = 8 for thickness 4 and width 20.
			m_nExtraBodyRightMargin = ( Math.Max( GetBorderThickness(), m_cScrollBarBaseBgObject.m_sBRect.dx ) - GetBorderThickness() ) / 2;
		}
		
		// Unless DONT_EXTEND_MARGINS_FOR_SELECTOR_OPTION is set, the left selector's width plus
		// separation is reserved on the left, and for LEFT_RIGHT_SELECTOR the right selector's is
		// added on the right.
		if ( ( m_nOptions & DONT_EXTEND_MARGINS_FOR_SELECTOR_OPTION ) == 0 )
		{
			if ( m_eSelectorType == LEFT_SELECTOR || m_eSelectorType == LEFT_RIGHT_SELECTOR )
			{
				m_nExtraBodyLeftMargin = m_cSelectorObject1.m_sBRect.dx + m_nLeftSelectorSeparation;
				if ( m_eSelectorType == LEFT_RIGHT_SELECTOR )
				{
					m_nExtraBodyRightMargin += m_nRightSelectorSeparation + m_cSelectorObject2.m_sBRect.dx;
				}
			}
		}
	}

	/// <summary>
	/// With the title on the border, the half of the title that hangs inside is added as top
	/// margin. It goes to the subtitle when a subtitle rect exists, and to the body otherwise, so
	/// the subtitle rect's dimensions must be set before this runs.
	/// </summary>
	public void SetExtraBaseBgObjectVertMargins()
	{
		m_nExtraSubtitleTopMargin = m_nExtraBodyTopMargin = 0;
		if ( ( m_nOptions & PUT_TITLE_ON_BORDER_OPTION ) != 0 )
		{
			if ( m_sSubtitleBRect.RectIsEmpty() )
			{
				m_nExtraBodyTopMargin = ( Math.Max( GetBorderThickness(), m_cTitleBaseBgObject.m_sBRect.dy ) - GetBorderThickness() ) / 2;
			}
			else
			{
				m_nExtraSubtitleTopMargin = ( Math.Max( GetBorderThickness(), m_cTitleBaseBgObject.m_sBRect.dy ) - GetBorderThickness() ) / 2;
			}
		}
	}
	
	/// <summary>
	/// The title base is as large as the larger of the title and its bg, plus the extra title
	/// width. It is called twice per layout, before and after the extra widths are known.
	/// </summary>
	public void SetTitleBaseBgObjectDimensions()
	{
		if ( m_pTitleBgObject != null )
		{
			m_cTitleBaseBgObject.SetBRectDimensions( Math.Max( m_cTitleObject.m_sBRect.dx, m_pTitleBgObject.m_sBRect.dx ) + m_nExtraTitleWidth, 
			                                        Math.Max( m_cTitleObject.m_sBRect.dy, m_pTitleBgObject.m_sBRect.dy ) );
		}
		else
		{
			m_cTitleBaseBgObject.SetBRectDimensions( m_cTitleObject.m_sBRect.dx + m_nExtraTitleWidth, m_cTitleObject.m_sBRect.dy );
		}
	}
	
	/// <summary>
	/// The scroll bar base matches the body base height, so the body base dimensions must be set
	/// before this.
	/// </summary>
	public void SetScrollBarBaseBgObjectDimensions()
	{
		if ( m_pScrollBarBgObject != null )
		{
			m_cScrollBarBaseBgObject.SetBRectDimensions( Math.Max( m_sScrollBarBRect.dx, m_pScrollBarBgObject.m_sBRect.dx ), m_cBodyBaseBgObject.m_sBRect.dy );
		}
		else
		{
			m_cScrollBarBaseBgObject.SetBRectDimensions( m_sScrollBarBRect.dx, m_cBodyBaseBgObject.m_sBRect.dy );
		}
	}

	/// <summary>
	/// Sizes every part in a fixed order, because each step reads results of earlier ones: title,
	/// then vertical margins, then the max body heights from the empty height, then the body and
	/// scroll bar, then horizontal margins, then width balancing, then the final base, total and
	/// border sizes.
	/// </summary>
	public void SetBRectDimensions( int subtitleWidth, int subtitleHeight, int bodyWidth, int bodyHeight, int bodyLineHeight, int bodyLineSeparation, int minWidth )
	{
		// All extra widths and margins start at 0, so that the first title sizing and empty-height
		// calculation see no leftovers from a previous layout.
		m_nExtraTitleWidth = m_nExtraBodyWidth = m_nExtraSubtitleTopMargin = m_nExtraBodyTopMargin = m_nExtraBodyLeftMargin = m_nExtraBodyRightMargin = 0;

		if ( m_pTitleBgObject != null )
		{
			m_pTitleBgObject.SetBRectDimensions( m_cTitleObject.m_sBRect.dx, m_cTitleObject.m_sBRect.dy );
		}

		// A first title sizing with no extra width. GetEmptyHeight needs its height for the max
		// body height below.
		SetTitleBaseBgObjectDimensions();
		
		m_sSubtitleBRect.RectSetDimensions( subtitleWidth, subtitleHeight );

		// This needs the subtitle rect set just above, because it tests whether the rect is empty.
		SetExtraBaseBgObjectVertMargins();
		
		m_cSubtitleBaseBgObject.SetBRectDimensions( m_sSubtitleBRect.dx, m_sSubtitleBRect.dy + m_nExtraSubtitleTopMargin );

		// set max body height before setting scroll bar visibility or scroll bar bg dims
		SetMaxAllowedBodyHeights( bodyLineHeight, bodyLineSeparation );
		
		// With the scroll bar forced visible, short content is padded to the full body height so
		// the tab and track work out against at least one body height.
		m_sTotalBodyBRect.RectSet( 0, 0, bodyWidth,
								( ( m_nOptions & FORCE_SCROLL_BAR_VISIBLE_OPTION ) != 0 ) && ( bodyHeight < m_nMaxBodyHeight ) ?
								m_nMaxBodyHeight : bodyHeight );
		
		// scroll bar visibility check is done on m_sTotalBodyBRect, which is why m_sTotalBodyBRect is set here
		// so that SetScrollBarBaseBgObjectDimensions works properly (vs setting m_sBodyBRect.dx here)		
		m_sBodyBRect.RectSetDimensions( m_sTotalBodyBRect.dx, IsScrollBarVisible() ? m_nMaxBodyHeight : m_sTotalBodyBRect.dy );
		
		// An interim body base size. SetScrollBarBRectDimensions copies this height into the
		// scroll bar base.
		m_cBodyBaseBgObject.SetBRectDimensions( m_sBodyBRect.dx, m_sBodyBRect.dy + m_nExtraBodyTopMargin );
		
		// This sets m_bScrollBarVisible and the scroll bar base width, which the margin and width
		// steps below use.
		SetScrollBarBRectDimensions();

		// The horizontal margins depend on the scroll bar base width that was just set.
		SetExtraBaseBgObjectHorzMargins();

		// The body base is widened by the margins before SetExtraTitleAndBodyWidths compares it
		// with the title.
		m_cBodyBaseBgObject.SetBRectDimensions( m_nExtraBodyLeftMargin + m_sBodyBRect.dx + m_nExtraBodyRightMargin, m_sBodyBRect.dy + m_nExtraBodyTopMargin );
		
		// From here on, m_nExtraTitleWidth and m_nExtraBodyWidth are final.
		SetExtraTitleAndBodyWidths( minWidth );

		// The title is resized with its final extra width.
		SetTitleBaseBgObjectDimensions();
		
		// The subtitle base spans the full title base width.
		m_cSubtitleBaseBgObject.SetBRectDimensions( m_cTitleBaseBgObject.m_sBRect.dx, m_sSubtitleBRect.dy + m_nExtraSubtitleTopMargin );
		
		// The final body base width includes the margins and the extra body width.
		m_cBodyBaseBgObject.SetBRectDimensions( m_nExtraBodyLeftMargin + m_sBodyBRect.dx + m_nExtraBodyWidth + m_nExtraBodyRightMargin, m_sBodyBRect.dy + m_nExtraBodyTopMargin );

		m_sTotalBRect.RectSetDimensions( GetEmptyWidth() + m_sBodyBRect.dx + m_nExtraBodyWidth, GetEmptyHeight() + m_sBodyBRect.dy );
		// The border is shorter than the total rect by the amounts the scroll bar and title stick
		// out past it.
		m_cBorderObject.SetBRectDimensions( m_sTotalBRect.dx - GetBorderOverlapDx( -1 ), m_sTotalBRect.dy - GetBorderOverlapDy() );
		
		// The visible window is one body in size; only its location changes while scrolling.
		m_sVisibleBodyBRect.RectSetDimensions( m_sBodyBRect.dx, m_sBodyBRect.dy );
	}
	
	/// <summary>
	/// The horizontal space used by everything except the body content: border and inset on both
	/// sides, body margins, and either the scroll bar's overlap past the border or its full width
	/// when it sits inside.
	/// </summary>
	public int GetEmptyWidth()
	{
		int emptyWidth = 0;

		emptyWidth += ( GetBorderThickness() * 2 ) + ( GetBorderInset() * 2 );
		emptyWidth += m_cBodyBaseBgObject.m_pMargins.m_nLeft + m_nExtraBodyLeftMargin + m_cBodyBaseBgObject.m_pMargins.m_nRight + m_nExtraBodyRightMargin;

		if ( m_bScrollBarVisible )
		{
			if ( ( m_nOptions & PUT_SCROLL_BAR_OUTSIDE_BORDER_OPTION ) != 0 || ( m_nOptions & PUT_SCROLL_BAR_ON_BORDER_OPTION ) != 0 )
			{
				emptyWidth += GetBorderOverlapDx( -1 );
			}
			else
			{
				emptyWidth += m_cScrollBarBaseBgObject.m_sBRect.dx;
			}
		}
		
		return emptyWidth;
	}
	
	/// <summary>
	/// The widest body that fits in the window with the current border, margins and scroll bar.
	/// </summary>
	public int GetMaxAllowedBodyWidth()
	{
		return m_sWindowBRect.dx - GetEmptyWidth();
	}

	/// <summary>
	/// The vertical space used by everything except the body content: border and inset top and
	/// bottom, body margins and extra top margin, the title's overlap or full height, and the
	/// subtitle base height.
	/// </summary>
	public int GetEmptyHeight()
	{
		int emptyHeight = 0;

		emptyHeight += ( GetBorderThickness() * 2 ) + ( GetBorderInset() * 2 );
		emptyHeight += m_cBodyBaseBgObject.m_pMargins.m_nTop + m_cBodyBaseBgObject.m_pMargins.m_nBottom + m_nExtraBodyTopMargin;

		if ( ( m_nOptions & PUT_TITLE_OUTSIDE_BORDER_OPTION ) != 0 || ( m_nOptions & PUT_TITLE_ON_BORDER_OPTION ) != 0 )
		{
			emptyHeight += GetBorderOverlapDy();
		}
		else
		{
			emptyHeight += m_cTitleBaseBgObject.m_sBRect.dy;
		}
		
		emptyHeight += m_cSubtitleBaseBgObject.m_sBRect.dy;
		
		return emptyHeight;
	}
	
	/// <summary>
	/// Works out how many body lines fit. With a window height of 400 and an empty height of 100
	/// there are 300 pixels; line height 20 with separation 4 gives 1+(300-20)/24 = 12 lines and
	/// 20+11*24 = 284 pixels. A line height of 0 or less, or one taller than the space, gives 0
	/// lines.
	/// </summary>
	public void SetMaxAllowedBodyHeights( int bodyLineHeight, int bodyLineSeparation )
	{
		m_nMaxBodyPixelHeight = m_sWindowBRect.dy - GetEmptyHeight();
		if ( bodyLineHeight <= 0 || m_nMaxBodyPixelHeight < bodyLineHeight )
		{
			m_nMaxBodyLines = 0;
			m_nMaxBodyLinesHeight = 0;
		}
		else
		{
			// The first line needs no separation before it, which is why one line height is taken
			// off and added back as the leading 1.
			m_nMaxBodyLines = 1 + ( m_nMaxBodyPixelHeight - bodyLineHeight ) / ( bodyLineHeight + bodyLineSeparation );
			m_nMaxBodyLinesHeight = bodyLineHeight + ( m_nMaxBodyLines - 1 ) * ( bodyLineHeight + bodyLineSeparation );
		}
		
		// The height used when scrolling is either the raw pixel height or the whole-lines height,
		// so a scrolled body ends on a line boundary unless the option is set.
		if ( ( m_nOptions & DONT_USE_MAX_BODY_LINES_HEIGHT_OPTION ) != 0) 
		{
		m_nMaxBodyHeight = m_nMaxBodyPixelHeight;
		} 
		else 
		{
		m_nMaxBodyHeight = m_nMaxBodyLinesHeight;
		}
	}

	/// <summary>
	/// Places the tab centered on the scroll bar, with its offset down the track proportional to
	/// how far the visible window has scrolled.
	/// </summary>
	public void SetScrollTabBRectLocations()
	{
		int scrollTabYLoc = 0;
		
		if ( m_bScrollBarVisible )
		{
			int totalScrollSpace = m_sTotalBodyBRect.dy - m_nMaxBodyHeight;
			int tabScrollSpace = m_cScrollTrackObject.m_sBRect.dy - m_cScrollTabObject.m_sBRect.dy;
			// For example, a content height of 568 with a body of 284 leaves 284 to scroll, and a
			// track of 200 with a tab of 100 leaves 100. At visible y 142 the tab sits 142*100/284
			// = 50 down the track. If there is nothing to scroll, the tab stays at the top.
			scrollTabYLoc = totalScrollSpace > 0 ? ( m_sVisibleBodyBRect.y * tabScrollSpace / totalScrollSpace ) : 0;
		}
		
		m_cScrollTabObject.SetBRectLocation( m_sScrollBarBRect.x + ( m_sScrollBarBRect.dx - m_cScrollTabObject.m_sBRect.dx ) / 2, 
		                                    m_cScrollTrackObject.m_sBRect.y + scrollTabYLoc );
	}
	
	/// <summary>
	/// Places rect at (xLoc, yLoc), or, when a bg object is given, centers both rect and bg inside
	/// a box at that location as big as the larger of the two in each direction.
	/// </summary>
	public void SetRectAndBgObjectRectLocations( AARect rect, JGraphicalObject bgObject, int xLoc, int yLoc )
	{
		if ( bgObject != null )
		{
			// The union box keeps whichever of the two is larger at the given corner, so the
			// smaller one is centered on it.
			AARect rect_union_rect = new AARect( xLoc, yLoc, Math.Max( bgObject.m_sBRect.dx, rect.dx ), Math.Max( bgObject.m_sBRect.dy, rect.dy ) );

			bgObject.SetBRectLocation( rect_union_rect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_MIDDLE, 0, 0 );
			rect.RectAlignRect1InRect2( rect_union_rect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_MIDDLE, 0, 0 );
		}
		else
		{
			rect.RectSetLocation( xLoc, yLoc );
		}
	}
	
	/// <summary>
	/// Positions the title and its decorations inside the title base. The title is shifted right by
	/// half the extra title width, so the padding is split evenly between the two sides.
	/// </summary>
	public void SetTitleBRectLocations()
	{
		// The rect is captured as a reference, so after the next call it holds the moved location
		// that the decorations align to.
		AARect title_rect = m_pTitleBgObject != null ? m_pTitleBgObject.m_sBRect : m_cTitleObject.m_sBRect;

		int xLoc = m_cTitleBaseBgObject.m_sBRect.x + m_cTitleBaseBgObject.m_pMargins.m_nLeft + m_nExtraTitleWidth / 2;
		int yLoc = m_cTitleBaseBgObject.m_sBRect.y + m_cTitleBaseBgObject.m_pMargins.m_nTop;
		SetRectAndBgObjectRectLocations( m_cTitleObject.m_sBRect, m_pTitleBgObject, xLoc, yLoc );

		if ( m_pTitleDividerObject != null )
		{
			// The divider is as wide as the title text and sits at the bottom of the title area,
			// lifted by the title base's bottom margin.
			m_pTitleDividerObject.SetBRect( m_cTitleObject.m_sBRect.dx, m_pTitleDividerObject.m_sBRect.dy, title_rect, 
			                               JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_BOTTOM, 0, -m_cTitleBaseBgObject.m_pMargins.m_nBottom );
		}
		
		if ( m_pTitleLeftObject != null )
		{
			// The left and right objects each fill one half of the extra title width, at opposite
			// ends of the title area.
			m_pTitleLeftObject.SetBRect( m_nExtraTitleWidth / 2, m_pTitleLeftObject.m_sBRect.dy, title_rect, 
			                            JGraphicalObject.ALIGN_LEFT, JGraphicalObject.ALIGN_MIDDLE, 0, 0 );
		}
			
		if ( m_pTitleRightObject != null )
		{
			m_pTitleRightObject.SetBRect( m_nExtraTitleWidth / 2, m_pTitleRightObject.m_sBRect.dy, title_rect, 
			                             JGraphicalObject.ALIGN_RIGHT, JGraphicalObject.ALIGN_MIDDLE, 0, 0 );
		}
	}
	
	/// <summary>
	/// Positions the scroll bar base next to the body, then the bar inside it below the body's top
	/// margin, then the arrows and track.
	/// </summary>
	public void SetScrollBarBRectLocations()
	{
		m_cScrollBarBaseBgObject.SetBRectLocation( GetScrollBarBaseBgObjectXLoc(), m_cBodyBaseBgObject.m_sBRect.y );

		int xLoc = m_cScrollBarBaseBgObject.m_sBRect.x + m_cScrollBarBaseBgObject.m_pMargins.m_nLeft;
		int yLoc = m_cScrollBarBaseBgObject.m_sBRect.y + m_cBodyBaseBgObject.m_pMargins.m_nTop + m_nExtraBodyTopMargin;
		SetRectAndBgObjectRectLocations( m_sScrollBarBRect, m_pScrollBarBgObject, xLoc, yLoc );
		
		m_cScrollUpArrowObject.SetBRectLocation( m_sScrollBarBRect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_TOP, 0, 0 );
		m_cScrollTrackObject.SetBRectLocation( m_sScrollBarBRect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_MIDDLE, 0, 0 );
		m_cScrollDownArrowObject.SetBRectLocation( m_sScrollBarBRect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_BOTTOM, 0, 0 );
		// The tab comes last because its location is taken from the track's location.
		SetScrollTabBRectLocations();
	}
	
	/// <summary>
	/// Aligns the total rect in the window, then stacks the title, subtitle and body bases inside
	/// the border. These steps depend on the dimensions from SetBRectDimensions.
	/// </summary>
	public void SetBRectLocations()
	{
		// The stored horizontal and vertical alignment place the list inside the window rect.
		m_sTotalBRect.RectAlignRect1InRect2( m_sWindowBRect, m_nHAlign, m_nVAlign );
		
		// The border starts lower by the title's overlap, leaving room above it for a title on or
		// outside the border.
		m_cBorderObject.SetBRectLocation( m_sTotalBRect.x, m_sTotalBRect.y + GetBorderOverlapDy() );
		m_cTitleBaseBgObject.SetBRectLocation( m_sTotalBRect.x + GetBorderInset() + GetBorderThickness(), GetTitleBaseBgObjectYLoc() );
		m_cSubtitleBaseBgObject.SetBRectLocation( m_sTotalBRect.x + GetBorderInset() + GetBorderThickness(), GetSubtitleBaseBgObjectYLoc() );
		m_cBodyBaseBgObject.SetBRectLocation( m_sTotalBRect.x + GetBorderInset() + GetBorderThickness(), m_cSubtitleBaseBgObject.m_sBRect.y + m_cSubtitleBaseBgObject.m_sBRect.dy );

		SetTitleBRectLocations();
		
		// The body content is centered over the extra body width by adding half of it after the
		// margins.
		m_sBodyBRect.RectSetLocation( m_cBodyBaseBgObject.m_sBRect.x + m_cBodyBaseBgObject.m_pMargins.m_nLeft + m_nExtraBodyLeftMargin + m_nExtraBodyWidth / 2,
			                         m_cBodyBaseBgObject.m_sBRect.y + m_cBodyBaseBgObject.m_pMargins.m_nTop + m_nExtraBodyTopMargin );
		
		// With motion clipped to the body, the "List Body Layer" panel is sized to the body in
		// screen units, widened by 20 and moved left by 10 so it extends 10 on each side, and set
		// to clip its children.
		if ( !m_sBodyBRect.RectIsEmpty() && ( m_nOptions & CLIP_MOTION_TO_BODY_B_RECT_OPTION ) != 0 )
		{
			dfPanel result;
			result = UnityUtils.GetPanel( "List Body Layer" );
			Graphics gr;
			gr = AGR.get().m_graphics;
			result.Size = new UnityEngine.Vector2( gr.CanvasXToScreenX( (m_sBodyBRect.dx + 20) ), gr.CanvasYToScreenY( (m_sBodyBRect.dy) ) );
			result.RelativePosition = new UnityEngine.Vector3( gr.CanvasXToScreenX( (m_sBodyBRect.x - 10) ), gr.CanvasYToScreenY( (m_sBodyBRect.y) ) );
			result.ClipChildren = true;
			 
		}
		
		// The subtitle is inset by the body's left margin, so field titles line up with body
		// columns.
		m_sSubtitleBRect.RectSetLocation( m_cSubtitleBaseBgObject.m_sBRect.x + m_cBodyBaseBgObject.m_pMargins.m_nLeft + m_nExtraBodyWidth / 2,
			                             m_cSubtitleBaseBgObject.m_sBRect.y + m_cSubtitleBaseBgObject.m_pMargins.m_nTop + m_nExtraSubtitleTopMargin );

		SetScrollBarBRectLocations();
	}
	
	/// <summary>
	/// Redoes the whole layout for a body of the given content size. The body line height comes
	/// from the normal field font, and the subtitle takes its size from the field titles item. The
	/// bg layers are then rebuilt for the new rects.
	/// </summary>
	public void SetBRects( int bodyWidth, int bodyHeight, int minWidth )
	{
		// With no draw text, the line height is 0 and the maximum body lines come out as 0.
		int bodyLineHeight = m_pNormalFieldDrawText != null ? m_pNormalFieldDrawText.getFontHeight() : 0;

		if ( m_pFieldTitles != null )
		{
			SetBRectDimensions( m_pFieldTitles.m_sBRect.dx, m_pFieldTitles.m_sBRect.dy, bodyWidth, bodyHeight, bodyLineHeight, m_nItemSeparation, minWidth );
		}
		else
		{
			SetBRectDimensions( 0, 0, bodyWidth, bodyHeight, bodyLineHeight, m_nItemSeparation, minWidth );
		}
		SetBRectLocations();
		
		if ( m_pBgMgr != null )
		{
			// Old layers are dropped so that layers from a previous layout are not kept alongside
			// the new ones.
			m_pBgMgr.DeleteLayers();
			m_pBgMgr.SetBRect( m_sWindowBRect );

			AddLayers();
		}
	}
	
	/// <summary>
	/// Applies one command code to an object, using the layout's animation timer for anything
	/// time-based. A null obj is ignored. Query commands report through m_bProcObjOutputParm and
	/// only ever set it to true, so one flag can gather the result for a whole batch of objects.
	/// </summary>
	public void ProcessObject( JGraphicalObject obj, int procFunction, bool boolParm1 = false, bool boolParm2 = false, 
	                          int intParm1 = 0, int intParm2 = 0, int intParm3 = 0, object objParm1 = null, object objParm2 = null, object objParm3 = null )
	{
		if ( obj != null )
		{
			switch ( procFunction )
			{
			// After moving, the layout is flagged as still animating if this object has motion
			// left.
			case MOVE_AND_UPDATE_DATA_POF:
				obj.MoveAndUpdateData( m_cAnimTimer );

				if ( obj.InMotionOrPending() )
				{
					m_bProcObjOutputParm = true;
				}
				break;
			
			case MOVE_DX_DY_POF:
				obj.Move( intParm1, intParm2 );
				break;
				
			case SET_FLAGS_POF:
				// Setting INVISIBLE_GOF acts as a one-shot request: the game object is deactivated
				// and the bit is cleared again, so it is never left stored.
				obj.m_nFlags |= intParm1;
				if ( ( intParm1 & JGraphicalObject.INVISIBLE_GOF ) != 0 )
				{
					obj.CheckSetGameObjectActive( false );
					obj.m_nFlags &= ~JGraphicalObject.INVISIBLE_GOF;
				}
				break;
			
			case CLEAR_FLAGS_POF:
				obj.m_nFlags &= ~intParm1;
				// Clearing VISIBLE_GOF also deactivates the game object straight away.
				if ( ( intParm1 & JGraphicalObject.VISIBLE_GOF ) != 0 )
				{
					obj.CheckSetGameObjectActive( false );
				}
				break;
			
			case CHECK_DRAW_POF:
				// boolParm1 forces a draw; otherwise only objects marked with REDRAW_GOF are
				// drawn. objParm1 is an optional override color set and objParm2 an optional
				// container rect, and both must hold those types.
				if ( boolParm1 || ( obj.m_nFlags & JGraphicalObject.REDRAW_GOF ) != 0 )
				{
					int [] wCToSCXAndY = new int[] { 0, 0 };
					AARect clipRect = new AARect();

					if ( ( obj.m_nProperties & JGraphicalObject.PROP_WORLD_COORDS ) != 0 )
					{
						GetWCToSCXY( wCToSCXAndY );
					}

					AARect containerRect = (AARect)objParm2;

					// World-coordinate objects are drawn with the scroll offset and clipped to the
					// body clip rect, narrowed by the container rect when one is given.
					// Screen-coordinate objects are clipped to the container rect alone.
					if ( ( obj.m_nProperties & JGraphicalObject.PROP_WORLD_COORDS ) != 0 ) 
					{
						GetBodyClipRectSC( obj, clipRect );
						if ( containerRect != null )
						{
							containerRect.RectSetRectToIntersect( clipRect, clipRect );
						}
						containerRect = clipRect;
					}

					DrawGraphicalObject( obj, containerRect, wCToSCXAndY[0], wCToSCXAndY[1], (AATextColors)objParm1 );
				}
				break;
			
			case JUMP_TO_END_OF_MOTION_POF:
				obj.JumpToEndOfMotion();
				break;
			
			case RESET_MOTION_POF:
				obj.ResetMotion( m_cAnimTimer.Time( false ) );

				if ( boolParm1 && obj.InMotionOrPending() )
				{
					m_bProcObjOutputParm = true;
				}
				break;
			
			case CHECK_RESET_ANIMATION_POF:
				obj.CheckResetAnimation( boolParm1, m_cAnimTimer.Time( false ) );
				break;
			
			case SET_MOTION_POF:
				AARect out_align_rect = new AARect();
				SetOutAlignRect( obj, out_align_rect );
				// objParm2 and objParm3 must hold boxed ints and objParm1 an AARect or null;
				// anything else makes these casts throw.
				obj.SetMotion( intParm1, intParm2, intParm3, m_cAnimTimer.Time( false ), boolParm1, (int)objParm2, (int)objParm3, out_align_rect, (AARect)objParm1 );
				break;
			case REVERSE_MOTION_POF:
				obj.ReverseMotion( m_cAnimTimer.Time( false ), intParm1, intParm2 );
				break;
			
			case SET_BLINK_POF:
				obj.SetBlink( m_cAnimTimer.Time( false ), intParm1, intParm2, boolParm1 );
				break;
			
			case START_BLINK_POF:
				obj.StartBlink( m_cAnimTimer.Time( false ) );
				break;
			
			case STOP_BLINK_POF:
				obj.StopBlink();
				break;

			case IS_BLINKING_POF:
				if ( obj.m_pSBI != null && obj.m_pSBI.m_bBlink )
				{
					m_bProcObjOutputParm = true;
				}
				break;

			case IS_PULSING_POF:
				if ( ( obj.m_nFlags & JGraphicalObject.PULSE_GOF ) != 0 )
				{
					m_bProcObjOutputParm = true;
				}
				break;

			case IS_IN_MOTION_OR_PENDING_POF:
				if ( obj.InMotionOrPending() )
				{
					m_bProcObjOutputParm = true;
				}
				break;
			
			case SET_PULSE_POF:
				obj.SetPulse( boolParm1, m_cAnimTimer.Time(), intParm1 );
				break;
			
			case TRIGGER_SCALE_POF:
				// boolParm1 selects a scale pulse value of 1.1 instead of 1.0; 50 is passed as the
				// third argument.
				float pulseLength = boolParm1 ? 1.1f : 1.0f;
				obj.TriggerScale( m_cAnimTimer.Time(), pulseLength, 50 );
				break;
			
			case SET_RANDOM_COLOR:
				obj.SetRandomColor( 0x00000020 );
				break;			
			}
		}
	}
	
	/// <summary>
	/// Runs one command over every part of the layout that is currently shown, in back-to-front
	/// order: bg layers (only on a forced draw), border, title group, scroll bar, bg objects, then
	/// field titles and their dividers. The selector and field choice arrows are not included.
	/// </summary>
	public void ProcessObjects( int procFunction, bool boolParm1, bool boolParm2, int intParm1, int intParm2, int intParm3, object objParm1, object objParm2, object objParm3 )
	{
		// The bg layers are drawn only when boolParm1 forces it, because CHECK_DRAW_POF would
		// otherwise skip them anyway.
		if ( procFunction == CHECK_DRAW_POF && boolParm1 )
		{
			for ( int i = 0; i < m_pBgMgr.m_pLayers.Count; ++i )
			{
				ProcessObject( m_pBgMgr.m_pLayers[i].m_pObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			}
		}
		// A zero-thickness border is not processed.
		if ( GetBorderThickness() > 0 )
		{
			ProcessObject( m_cBorderObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
		}
		// The optional title parts may be null here; ProcessObject skips null objects.
		if ( !m_cTitleObject.m_sBRect.RectIsEmpty() )
		{

			ProcessObject( m_pTitleBgObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_cTitleObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_pTitleDividerObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_pTitleLeftObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_pTitleRightObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
		}
		if ( m_bScrollBarVisible )
		{
			ProcessObject( m_pScrollBarBgObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_cScrollUpArrowObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_cScrollDownArrowObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_cScrollTrackObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			ProcessObject( m_cScrollTabObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
		}
		for ( int i = 0; i < m_pBgObjects.Count; ++i )
		{
			ProcessObject( m_pBgObjects[i].m_pBgObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
		}
		if ( m_pFieldTitles != null )
		{
			m_pFieldTitles.ProcessObjects( procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			
			for ( int i = 0; i < m_pFieldTitleDividerObjects.Count; ++i )
			{
				ProcessObject( m_pFieldTitleDividerObjects[i], procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
			}
		}
		// Resetting motion also restarts the visible window's auto-scroll delay.
		if ( procFunction == RESET_MOTION_POF )
		{
			ResetVisibleWindowMotion();
		}
	}
	
	/// <summary>
	/// Sends the command to the left and right field choice arrows, in that order.
	/// </summary>
	public void ProcessFieldChoiceArrows( int procFunction, bool boolParm1, bool boolParm2, int intParm1, int intParm2, int intParm3, object objParm1, object objParm2, object objParm3 )
	{
		ProcessObject( m_cFieldChoiceLeftArrowObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
		ProcessObject( m_cFieldChoiceRightArrowObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
	}
	
	/// <summary>
	/// Sends the command to both selector objects, whatever m_eSelectorType is.
	/// </summary>
	public void ProcessSelector( int procFunction, bool boolParm1, bool boolParm2, int intParm1, int intParm2, int intParm3, object objParm1, object objParm2, object objParm3 )
	{
		ProcessObject( m_cSelectorObject1, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
		ProcessObject( m_cSelectorObject2, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
	}
	
	/// <summary>
	/// Handles the selectors first, then the field choice arrows.
	/// </summary>
	public void ProcessSelectorAndFieldChoiceArrows( int procFunction, bool boolParm1, bool boolParm2, int intParm1, int intParm2, int intParm3, object objParm1, object objParm2, object objParm3 )
	{
		ProcessSelector( procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
		ProcessFieldChoiceArrows( procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3 );
	}
	
	/// <summary>
	/// Places the selector objects beside the selected item's rect. Nothing moves for a null or
	/// empty rect or for NO_SELECTOR, and LEFT_SELECTOR leaves the second selector where it is.
	/// </summary>
	public void SetSelectorBRectLocations( AARect selectionBRect )
	{
		if ( selectionBRect != null && selectionBRect.dx > 0 && selectionBRect.dy > 0 && m_eSelectorType != NO_SELECTOR )
		{
			switch ( m_eSelectorType )
			{
			case LEFT_SELECTOR:
				m_cSelectorObject1.SetBRectLocation( selectionBRect, JGraphicalObject.ALIGN_LEFT, JGraphicalObject.ALIGN_MIDDLE, -m_nLeftSelectorSeparation, 0 );
				break;
			case LEFT_RIGHT_SELECTOR:
				m_cSelectorObject1.SetBRectLocation( selectionBRect, JGraphicalObject.ALIGN_LEFT, JGraphicalObject.ALIGN_MIDDLE, -m_nLeftSelectorSeparation, 0 );
				m_cSelectorObject2.SetBRectLocation( selectionBRect, JGraphicalObject.ALIGN_RIGHT, JGraphicalObject.ALIGN_MIDDLE, -m_nRightSelectorSeparation, 0 );
				break;
			}
		}
	}
	
	/// <summary>
	/// Only the locations are set here; the selector sizes stay as they are.
	/// </summary>
	public void SetSelectorBRects( AARect selectionBRect )
	{
		SetSelectorBRectLocations( selectionBRect );
	}
	
	/// <summary>
	/// Draws the object, then adds overlays chosen by its property bits. With the first bit, the
	/// select objects are hidden, the object is grayed and the lock object is centered on it in
	/// screen space. With the second, the lock is hidden, the object is set to white and the select
	/// and select bg objects are placed on it and drawn.
	/// </summary>
	public void DrawGraphicalObject( JGraphicalObject obj, AARect clipRect, int wCToSCX, int wCToSCY, AATextColors overrideColors )
	{
		obj.Draw( clipRect, wCToSCX, wCToSCY, overrideColors );
		// The object's rect is in the coordinates it was stored in, so it is moved by the scroll
		// offset before the lock is aligned to it.
		if ( ( obj.m_nProperties & FORCE_SCROLL_BAR_VISIBLE_OPTION ) != 0 )
		{
			m_selectObject.CheckSetGameObjectActive( false );
			m_selectBgObject.CheckSetGameObjectActive( false );

			AARect obj_bRect = new AARect( obj.m_sBRect );
			obj_bRect.RectMove( wCToSCX, wCToSCY );
			m_cLockObject.SetBRectLocation( obj_bRect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_MIDDLE, 0, 0 );

			obj.SetGameObjectColor( UnityEngine.Color.gray );
			m_cLockObject.Draw( clipRect, 0, 0, null );
		}
		else if ( ( obj.m_nProperties & FIT_SELECTOR_TO_ITEM_OPTION ) != 0)
			{
			//selection logic
			m_cLockObject.CheckSetGameObjectActive(false);

			obj.SetGameObjectColor( UnityEngine.Color.white );
			// The select bg is aligned to the bottom of the object's scaled screen rect with a
			// vertical offset of -12, and the select object to the bg with an offset of 20. Both
			// copy the object's scale, with the bg at 0.65 of it.
			AARect obj_bRect = obj.GetScaledBRect(false,true);
			obj_bRect.RectMove(wCToSCX, wCToSCY);
			m_selectBgObject.SetBRectLocation(obj_bRect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_BOTTOM, 0, -12);
			m_selectObject.SetBRectLocation(m_selectBgObject.m_sBRect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_BOTTOM, 0, 20);
			UnityEngine.Vector3 scale;
			
			scale = obj.m_gameObject.transform.localScale;
			m_selectObject.m_gameObject.transform.localScale = new UnityEngine.Vector3(scale.x, scale.y, scale.z);
			m_selectBgObject.m_gameObject.transform.localScale = new UnityEngine.Vector3(scale.x, scale.y, scale.z) * 0.65f;
			
			m_selectObject.Draw( clipRect, 0, 0, null );
			m_selectBgObject.Draw( clipRect, 0, 0, null );

		}
		
	}
	
	/// <summary>
	/// Stores the pixel gaps. They take effect at the next SetBRects or selector placement.
	/// </summary>
	public void SetSeparations( int scrollArrowTrack, int field, int item, int fieldChoiceLeftArrow, int fieldChoiceRightArrow, int leftSelector, int rightSelector )
	{
		m_nScrollArrowTrackSeparation = scrollArrowTrack;
		m_nFieldSeparation = field;
		m_nItemSeparation = item;
		m_nFieldChoiceLeftArrowSeparation = fieldChoiceLeftArrow;
		m_nFieldChoiceRightArrowSeparation = fieldChoiceRightArrow;
		m_nLeftSelectorSeparation = leftSelector;
		m_nRightSelectorSeparation = rightSelector;
	}
	
	/// <summary>
	/// Sets the inner margins of the four base bg objects. The subtitle gets only top and bottom
	/// margins and the scroll bar only left and right.
	/// </summary>
	public void SetMargins( int bodyLeft, int bodyRight, int bodyTop, int bodyBottom, int titleLeft, int titleRight, int titleTop, int titleBottom, int subtitleTop, int subtitleBottom, int scrollBarLeft, int scrollBarRight )
	{
		m_cBodyBaseBgObject.SetMargins( bodyLeft, bodyRight, bodyTop, bodyBottom );
		m_cTitleBaseBgObject.SetMargins( titleLeft, titleRight, titleTop, titleBottom );
		m_cSubtitleBaseBgObject.SetMargins( 0, 0, subtitleTop, subtitleBottom );
		m_cScrollBarBaseBgObject.SetMargins( scrollBarLeft, scrollBarRight, 0, 0 );
	}
	
	/// <summary>
	/// Stores the draw text and color sets that list items look up through GetFieldDrawText and
	/// GetNormalFieldTextColors. The normal draw text also sets the body line height at the next
	/// SetBRects.
	/// </summary>
	public void SetDrawTextAndTextColors( AADrawText normalFieldDrawText, AADrawText titleFieldDrawText, AATextColors normalFieldTextColors1, AATextColors normalFieldTextColors2, AATextColors selectedFieldTextColors, AATextColors unselectableFieldTextColors, AATextColors titleFieldTextColors)
	{
		m_pNormalFieldDrawText = normalFieldDrawText;
		m_pTitleFieldDrawText = titleFieldDrawText;
		
		m_cNormalFieldTextColors1 = normalFieldTextColors1;
		m_cNormalFieldTextColors2 = normalFieldTextColors2;
		m_cSelectedFieldTextColors = selectedFieldTextColors;
		m_cUnselectableFieldTextColors = unselectableFieldTextColors;
		m_cTitleFieldTextColors = titleFieldTextColors;
	}
	
	/// <summary>
	/// Stores the alignment used to place the total rect in the window. A null windowBRect keeps
	/// the current window rect, and the change takes effect at the next SetBRectLocations.
	/// </summary>
	public void SetAlignment( int horizontal, int vertical, AARect windowBRect )
	{
		m_nHAlign = horizontal;
		m_nVAlign = vertical;
		if ( windowBRect != null )
		{
			m_sWindowBRect.RectSet( windowBRect );
		}
	}	

	/// <summary>
	/// Two base bg objects can share one bg layer only if their properties and data match and they
	/// line up as adjacent pieces.
	/// </summary>
	public bool CanMergeBaseBgObjects( JGraphicalObject object1, JGraphicalObject object2 )
	{
		if ( object1.m_nProperties != object2.m_nProperties || object1.m_nData != object2.m_nData )
		{
			return false;
		}

		int[] bRectAlignValuesOnRect2 = new int[2];
		object1.m_sBRect.RectDistancesFromRect1ToRect2( object2.m_sBRect, bRectAlignValuesOnRect2 );

		// They must share x and width with a distance value of magnitude 1 on the y axis, or share
		// y and height with a distance value of magnitude 1 on the x axis, as reported by
		// RectDistancesFromRect1ToRect2.
		return ( object1.m_sBRect.x == object2.m_sBRect.x && object1.m_sBRect.dx == object2.m_sBRect.dx && Math.Abs( bRectAlignValuesOnRect2[1] ) == 1 ) || 
			( object1.m_sBRect.y == object2.m_sBRect.y && object1.m_sBRect.dy == object2.m_sBRect.dy && Math.Abs( bRectAlignValuesOnRect2[0] ) == 1 );
	}
	
	/// <summary>
	/// Adds a bg layer for the object, then scales the new layer's game object by 1.01 in x and y.
	/// </summary>
	public void AddLayer( JGraphicalObject baseBgObject, bool copyObject ) 
	{
		m_pBgMgr.AddLayer( baseBgObject, copyObject );
		// The new layer is the last one, at index GetNumLayers() - 1.
		m_pBgMgr.GetLayerGraphicalObject( m_pBgMgr.GetNumLayers() - 1 ).SetGameObjectScale( 1.01f, 1.01f, 1f );
	}
	
	/// <summary>
	/// Builds the bg layers from the base bg objects. The scroll bar, subtitle and title each
	/// either merge into the body's rect, when they can share its look, or get their own layer,
	/// checked in that order. The body layer is added last.
	/// </summary>
	public void AddLayers()
	{
		bool bodyIsVisible = m_cBodyBaseBgObject.IsVisible();
		
		// Merging grows the body base rect itself, so the original is saved here and restored at
		// the end; the layout depends on the body's own size.
		AARect saveRect = new AARect( m_cBodyBaseBgObject.m_sBRect );

		if ( m_cScrollBarBaseBgObject.IsVisible() )
		{
			if ( bodyIsVisible && ( m_nOptions & ( PUT_SCROLL_BAR_OUTSIDE_BORDER_OPTION | PUT_SCROLL_BAR_ON_BORDER_OPTION ) ) == 0 && 
				CanMergeBaseBgObjects( m_cBodyBaseBgObject, m_cScrollBarBaseBgObject ) )
			{
				// A scroll bar on or outside the border is never merged, because it does not sit
				// flush with the body.
				m_cBodyBaseBgObject.m_sBRect.RectSetRectToInclude( m_cScrollBarBaseBgObject.m_sBRect, m_cBodyBaseBgObject.m_sBRect );
			}
			else
			{
				AddLayer( m_cScrollBarBaseBgObject, false );
			}
		}
		if ( m_cSubtitleBaseBgObject.IsVisible() )
		{
			if ( bodyIsVisible && CanMergeBaseBgObjects( m_cBodyBaseBgObject, m_cSubtitleBaseBgObject ) )
			{
				m_cBodyBaseBgObject.m_sBRect.RectSetRectToInclude( m_cSubtitleBaseBgObject.m_sBRect, m_cBodyBaseBgObject.m_sBRect );
			}
			else
			{
				AddLayer( m_cSubtitleBaseBgObject, false );
			}
		}
		if ( m_cTitleBaseBgObject.IsVisible() )
		{
			if ( bodyIsVisible && ( m_nOptions & ( PUT_TITLE_OUTSIDE_BORDER_OPTION | PUT_TITLE_ON_BORDER_OPTION ) ) == 0 && CanMergeBaseBgObjects( m_cBodyBaseBgObject, m_cTitleBaseBgObject ) )
			{
				m_cBodyBaseBgObject.m_sBRect.RectSetRectToInclude( m_cTitleBaseBgObject.m_sBRect, m_cBodyBaseBgObject.m_sBRect );
			}
			else
			{
				AddLayer( m_cTitleBaseBgObject, false );
			}
		}
		if ( bodyIsVisible )
		{
			// The copy flag is true only when merging grew the rect, so the layer gets the merged
			// size while the body object is restored just after.
			AddLayer( m_cBodyBaseBgObject, !m_cBodyBaseBgObject.m_sBRect.RectsAreEqual( saveRect ) );
			m_cBodyBaseBgObject.m_sBRect.RectSet( saveRect );
		}
	}

	/// <summary>
	/// Adds option bits without clearing existing ones. SHOW_SCROLL_BAR_OPTION also turns on
	/// ALLOW_SCROLLING_OPTION, and clearing the first later leaves the second set.
	/// </summary>
	public void SetOptions( int options )
	{
		m_nOptions |= options;
		if ( ( m_nOptions & SHOW_SCROLL_BAR_OPTION ) != 0 )
		{
			m_nOptions |= ALLOW_SCROLLING_OPTION;
		}
	}
	
	/// <summary>
	/// Removes only the given bits. Layout changes take effect at the next SetBRects.
	/// </summary>
	public void ClearOptions( int options )
	{
		m_nOptions &= ~options;
	}

	/// <summary>
	/// Copies the total rect's width and height into a two-element array.
	/// </summary>
	public void GetTotalBRectDimensions( int[] widthAndHeight )
	{
		widthAndHeight[0] = m_sTotalBRect.dx;
		widthAndHeight[1] = m_sTotalBRect.dy;
	}
	
	/// <summary>
	/// The count of whole body lines from the last SetMaxAllowedBodyHeights, or 0 when no line fits
	/// or the line height is 0.
	/// </summary>
	public int GetMaxNumBodyLines()
	{
		return m_nMaxBodyLines;
	}
	
	public void GetTotalBRectLocation( int [] xAndYLoc )
	{
		xAndYLoc[0] = m_sTotalBRect.x;
		xAndYLoc[1] = m_sTotalBRect.y;
	}

	/// <summary>
	/// Sets the auto-scroll delay and speeds, then restarts the wait. With both speeds at 0,
	/// nothing is left pending.
	/// </summary>
	public void SetVisibleWindowMotion( int delay, int xSpeed, int ySpeed )
	{
		m_nVisWinMotionDelay = delay;
		m_sVisWinSMI.m_nXSpeed = xSpeed;
		m_sVisWinSMI.m_nYSpeed = ySpeed;
		
		ResetVisibleWindowMotion();
	}

	/// <summary>
	/// Stops any auto-scroll and restarts the delay from now. Motion becomes pending again only if
	/// a speed is non-zero.
	/// </summary>
	public void ResetVisibleWindowMotion()
	{
		m_bVisWinInMotion = false;
		m_sVisWinSMI.m_nLastXMoveTime = m_sVisWinSMI.m_nLastYMoveTime = m_cAnimTimer.Time( false );
		if ( m_sVisWinSMI.m_nXSpeed != 0 || m_sVisWinSMI.m_nYSpeed != 0 )
		{
			m_bVisWinMotionPending = true;
		}
		else
		{
			m_bVisWinMotionPending = false;
		}
	}
	
	/// <summary>
	/// Moves the auto-scroll state along. While moving, it checks whether each moving axis has
	/// reached the edge of the content in its direction; while pending, it starts motion once the
	/// delay has passed since the last move time. It only changes flags and times, not
	/// m_sVisibleBodyBRect.
	/// </summary>
	public void UpdateVisibleWindowMotionData()
	{
		if ( m_bVisWinInMotion )
		{
			bool X_motionCompleted = false;
			bool Y_motionCompleted = false;
			// A negative speed finishes at the content's left or top edge, and a positive one at
			// its right or bottom edge.
			if ( ( m_sVisWinSMI.m_nXSpeed < 0 && m_sVisibleBodyBRect.x <= m_sTotalBodyBRect.x ) || 
				( m_sVisWinSMI.m_nXSpeed > 0 && m_sVisibleBodyBRect.x + m_sVisibleBodyBRect.dx >= m_sTotalBodyBRect.x + m_sTotalBodyBRect.dx ) )
			{
				X_motionCompleted = true;
			}

			if ( ( m_sVisWinSMI.m_nYSpeed < 0 && m_sVisibleBodyBRect.y <= m_sTotalBodyBRect.y ) || 
				 ( m_sVisWinSMI.m_nYSpeed > 0 && m_sVisibleBodyBRect.y + m_sVisibleBodyBRect.dy >= m_sTotalBodyBRect.y + m_sTotalBodyBRect.dy ) )
			{
				Y_motionCompleted = true;
			}

			// Motion ends once every axis with a non-zero speed has finished. The end time is
			// recorded in m_nLastXMoveTime, which IsVisibleWindowMotionComplete measures from.
			if ( ( m_sVisWinSMI.m_nXSpeed == 0 || X_motionCompleted ) && ( m_sVisWinSMI.m_nYSpeed == 0 || Y_motionCompleted ) )
			{
				m_bVisWinInMotion = false;
				m_sVisWinSMI.m_nLastXMoveTime = m_cAnimTimer.Time( false );
			}
		}
		else if ( m_bVisWinMotionPending )
		{
			// Nothing is started until the animation timer is running.
			if ( m_cAnimTimer.Started() )
			{
				if ( m_cAnimTimer.Elapsed( m_sVisWinSMI.m_nLastXMoveTime, m_nVisWinMotionDelay ) )
				{
					m_sVisWinSMI.m_nLastXMoveTime = m_cAnimTimer.Time( false );
					m_sVisWinSMI.m_nLastYMoveTime = m_sVisWinSMI.m_nLastXMoveTime;
					
					m_bVisWinMotionPending = false;
					m_bVisWinInMotion = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Reports false while motion is pending or running, writing -1 into the optional out array.
	/// Otherwise it returns true and writes the time since motion last ended or was reset.
	/// </summary>
	public bool IsVisibleWindowMotionComplete( int []timeSinceCompletion )
	{
		if ( m_bVisWinMotionPending || m_bVisWinInMotion )
		{
			if ( timeSinceCompletion != null )
			{
				timeSinceCompletion[0] = -1;
			}
			return false;
		}
		if ( timeSinceCompletion != null )
		{
			timeSinceCompletion[0] = ( m_cAnimTimer.Time( false ) - m_sVisWinSMI.m_nLastXMoveTime );
		}
		return true;
	}
	
	/// <summary>
	/// Returns the bg object info at index. An index outside the list makes List throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public MultiItemBgObjectInfo MultiItemBgObjectAt(int index)
	{
		return m_pBgObjects[index];
	}
}
