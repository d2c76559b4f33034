/*
 * Holds the list's items, each made of fields, along with the selection index, the enabled state
 * and pending fast scrolling. The JListLayout it owns keeps the geometry, options, timer and
 * decoration objects, and JListHelper writes into it directly. Fields and choices are always
 * appended to the last item, and SetBRects then measures columns and slots in world coordinates,
 * places every item and scrolls the selection into view. Selection, choice and scroll changes mark
 * items for redraw and move the selector and field choice arrows. Each frame, Animate advances the
 * layout's timer, moves every object, consumes fast scrolling and then calls Draw.
 */
using System;
using System.Collections.Generic;

// A menu or list: items made of fields, laid out, drawn and animated through its JListLayout
public class JList
{
	// item properties
	public const int FF_ITEM_NORMAL								= 0x0;
	public const int FF_PROPERTY_NORMAL							= 0x0;
	public const int FF_PROPERTY_INACTIVE						= 0x1;

	/// <summary>
	/// Item property bits tested in this class. Any one of ITEM_DISABLED, ITEM_INVISIBLE,
	/// ITEM_SEPARATOR or ITEM_UNSELECTABLE makes an item unselectable, and ITEM_ALTERNATE makes an
	/// item share a layout slot with the one before it.
	/// </summary>
	private const int ITEM_DISABLED								= 0x1;
	private const int ITEM_FIXED								= 0x10;
	private const int ITEM_INVISIBLE							= 0x1000;
	private const int ITEM_ALTERNATE							= 0x2000;
	private const int ITEM_SEPARATOR							= 0x4000;
	private const int ITEM_UNSELECTABLE							= 0x8000;

	// pointer events
	public const int PE_NONE									= 0;
	/// <summary>
	/// Return values of GetPointerEvent. For arrows, the scroll bar and decorations,
	/// outputValues[0] holds a direction of -1 or 1. For PE_ITEM it holds the item index.
	/// </summary>
	public const int PE_SCROLL_ARROW							= 1;
	public const int PE_SCROLL_BAR								= 2;
	public const int PE_DECORATION								= 3;
	public const int PE_ITEM									= 4;

	/// <summary>
	/// Static, so every list shares it. It is passed to each text object created here and in
	/// JListHelper, which lets those objects be reused.
	/// </summary>
	public static List<JGraphicalObject> m_textPool = new List<JGraphicalObject>();

	/// <summary>
	/// Owned by this list; JListHelper assigns its objects, colors and separations directly.
	/// </summary>
	public JListLayout m_cLayout;
	/// <summary>
	/// Of the three reserve sizes, only the item size is applied, to the item list's capacity; the
	/// field sizes are only stored.
	/// </summary>
	public int m_nItemVectorReserveSize;
	public int m_nFieldVectorReserveSize;
	public int m_nFieldChoiceVectorReserveSize;
	/// <summary>
	/// Set by the helper's motion methods and flipped by JListHelper.ReverseAllMotion; starts true.
	/// </summary>
	public bool m_objectsMovingIn;
	/// <summary>
	/// The largest foreground delay JListHelper.SetItemMotion gave an item. ReverseItemAndBgMotion
	/// passes it when delays are reversed.
	/// </summary>
	public int m_maxObjectMotionDelay;

	private List<JItem> m_pItems;
	/// <summary>
	/// -1 means no selection. SelectItem accepts any in-bounds index, so this can point at an item
	/// with no fields, which ValidItem rejects.
	/// </summary>
	private int m_nSelectedItem;
	/// <summary>
	/// Animate clears this while any object reports it is still moving; Enable sets it again.
	/// </summary>
	private bool m_bEnabled;
	/// <summary>
	/// Written only by SetFieldChoiceArrowBRects; read by Draw and by GetPointerEvent to decide
	/// whether the arrows are drawn or hit.
	/// </summary>
	private bool m_bFCArrowsVisible;
	/// <summary>
	/// Animation time of the last fast scroll step, used to size the next step in Animate.
	/// </summary>
	private int m_nLastFastScrollTime;

	public JList( AARect windowBRect, IDrawable pDrawable, int selectorType )
	{
		m_cLayout = new JListLayout( windowBRect, pDrawable, selectorType );
		m_pItems = new List<JItem>();
		m_nSelectedItem = -1;
		m_bEnabled = true;
		m_objectsMovingIn = true;
	}

	//------------------------------------------------------------------------
	// forwarding to the layout

	public void SetDrawTextAndTextColors( AADrawText normalFieldDrawText, AADrawText titleFieldDrawText, AATextColors normalFieldTextColors1, AATextColors normalFieldTextColors2, AATextColors selectedFieldTextColors, AATextColors unselectableFieldTextColors, AATextColors titleFieldTextColors )
	{
		m_cLayout.SetDrawTextAndTextColors( normalFieldDrawText, titleFieldDrawText, normalFieldTextColors1, normalFieldTextColors2, selectedFieldTextColors, unselectableFieldTextColors, titleFieldTextColors );
	}

	public void SetOptions( int options )
	{
		m_cLayout.SetOptions( options );
	}

	public void ClearOptions( int options )
	{
		m_cLayout.ClearOptions( options );
	}

	public void SetMargins( int bodyLeft, int bodyRight, int bodyTop, int bodyBottom,
	                       int titleLeft = Dfn.DEFAULT_TITLE_LEFT_MARGIN, int titleRight = Dfn.DEFAULT_TITLE_RIGHT_MARGIN,
	                       int titleTop = Dfn.DEFAULT_TITLE_TOP_MARGIN, int titleBottom = Dfn.DEFAULT_TITLE_BOTTOM_MARGIN,
	                       int subtitleTop = Dfn.DEFAULT_SUBTITLE_TOP_MARGIN, int subtitleBottom = Dfn.DEFAULT_SUBTITLE_BOTTOM_MARGIN,
	                       int scrollBarLeft = Dfn.DEFAULT_SCROLL_BAR_LEFT_MARGIN, int scrollBarRight = Dfn.DEFAULT_SCROLL_BAR_RIGHT_MARGIN )
	{
		m_cLayout.SetMargins( bodyLeft, bodyRight, bodyTop, bodyBottom, titleLeft, titleRight, titleTop, titleBottom, subtitleTop, subtitleBottom, scrollBarLeft, scrollBarRight );
	}

	public void SetSeparations( int scrollArrowTrack, int field, int item )
	{
		JListLayout l = m_cLayout;
		// The layout's current arrow and selector separations are passed back unchanged, so this
		// call changes only the scroll arrow track, field and item separations.
		l.SetSeparations( scrollArrowTrack, field, item, l.m_nFieldChoiceLeftArrowSeparation, l.m_nFieldChoiceRightArrowSeparation, l.m_nLeftSelectorSeparation, l.m_nRightSelectorSeparation );
	}

	public void SetAlignment( int horizontal, int vertical, AARect windowBRect )
	{
		m_cLayout.SetAlignment( horizontal, vertical, windowBRect );
	}

	public void SetVectorReserveSizes( int items, int fields, int fieldChoices )
	{
		m_nItemVectorReserveSize = items;
		m_nFieldVectorReserveSize = fields;
		m_nFieldChoiceVectorReserveSize = fieldChoices;
		// Math.Max keeps the capacity from ever dropping. Setting List.Capacity below Count
		// throws, and shrinking would only reallocate.
		m_pItems.Capacity = Math.Max( m_pItems.Capacity, items );
	}

	public AARect GetBRect()
	{
		// AARect is a reference type, so this returns the layout's own rect; changing it changes
		// the layout.
		return m_cLayout.m_sTotalBRect;
	}

	public int GetMaxAllowedBodyWidth()
	{
		return m_cLayout.GetMaxAllowedBodyWidth();
	}

	public int GetMaxNumBodyLines()
	{
		return m_cLayout.GetMaxNumBodyLines();
	}

	public bool IsScrollBarVisible()
	{
		return m_cLayout.m_bScrollBarVisible;
	}

	public void SetVisibleWindowMotion( int delay, int xSpeed, int ySpeed )
	{
		m_cLayout.SetVisibleWindowMotion( delay, xSpeed, ySpeed );
	}

	public bool IsVisibleWindowMotionComplete( int[] timeSinceCompletion )
	{
		return m_cLayout.IsVisibleWindowMotionComplete( timeSinceCompletion );
	}

	//------------------------------------------------------------------------
	// building

	// field objects scroll with the body unless they are fixed
	private int WorldCoords( int properties )
	{
		// The ITEM_FIXED bit is tested in the field or choice properties passed in, not in the
		// item's properties.
		return ( properties & ITEM_FIXED ) == 0 ? JGraphicalObject.PROP_WORLD_COORDS : 0;
	}

	private JItem LastItem()
	{
		// Throws ArgumentOutOfRangeException on an empty list, so every Append*Field call must
		// follow AppendItem.
		return m_pItems[m_pItems.Count - 1];
	}

	public void AppendItem( int properties, JGraphicalObject bgObject = null )
	{
		m_pItems.Add( new JItem( properties, this, bgObject ) );
	}

	public void AppendBasicField( int properties )
	{
		LastItem().AppendBasicField( properties );
	}

	public void AppendBasicTextField( int properties, object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int maxWidth, int maxHeight )
	{
		JItem item = LastItem();
		item.AppendBasicField( properties );
		JBasicField field = (JBasicField)item.LastField();
		// A null draw text or null colors falls back to the layout's normal ones. The colors are
		// chosen by the index of the last item, which lets GetNormalFieldTextColors vary them per
		// item.
		field.m_cObject.SetTextData( text, textOffset, textLength,
		                            drawText ?? m_cLayout.m_pNormalFieldDrawText,
		                            colors ?? m_cLayout.GetNormalFieldTextColors( m_pItems.Count - 1 ),
		                            properties, "List Fg Layer", 3, m_textPool, true, maxWidth, maxHeight );
		// The field's rect takes its size from the measured object; SetBRects reads these sizes
		// when it builds the columns.
		field.SetBRectDimensions();
	}

	public void AppendBasicImageField( int properties, int imageId, int numFrames, int numFramesPerDraw )
	{
		JItem item = LastItem();
		item.AppendBasicField( properties );
		JBasicField field = (JBasicField)item.LastField();
		field.m_cObject.SetImageData( imageId, numFrames, numFramesPerDraw, properties, "List Fg Layer", 3 );
		field.SetBRectDimensions();
	}

	// the separator is empty space of the given thickness (the magenta color is the transparent key)
	public void AppendBasicSeparatorField( uint color, int thickness )
	{
		JItem item = LastItem();
		// Properties are 0, so the separator is not fixed and scrolls with the body.
		item.AppendBasicField( 0 );
		JBasicField field = (JBasicField)item.LastField();
		// Width 0 lets the separator add height to its slot without widening any column.
		field.m_cObject.m_sBRect.RectSetDimensions( 0, thickness );
		field.SetBRectDimensions();
		// The separator bit keeps the item unselectable and makes JListHelper skip it for motion
		// and pulses.
		item.m_nProperties |= ITEM_SEPARATOR;
	}

	public void AppendChoiceListField( int properties )
	{
		LastItem().AppendChoiceListField( properties );
	}

	public void AppendChoiceNumberField( int properties, int minChoice, int maxChoice, int selectedChoice )
	{
		JItem item = LastItem();
		item.AppendChoiceNumberField( properties, minChoice, maxChoice, selectedChoice, m_cLayout.m_pNormalFieldDrawText, m_cLayout.GetNormalFieldTextColors( m_pItems.Count - 1 ) );
		JChoiceNumberField field = (JChoiceNumberField)item.LastField();
		// The number object and its optional stars object scroll with the body unless the field is
		// fixed.
		field.m_cObject.m_nProperties |= WorldCoords( properties );
		if ( field.m_starsObject != null )
		{
			field.m_starsObject.m_nProperties |= WorldCoords( properties );
		}
	}

	private void AppendFieldChoice( int itemIndex, JGraphicalObject obj )
	{
		JItem item = m_pItems[itemIndex];
		JField field = item.LastField();
		// The choice always goes to the item's last field, so a field's choices must be appended
		// before the next field.
		item.AppendFieldChoice( item.m_pFields.Count - 1, obj );
		// a choice list is always drawn through its selected choice
		if ( field.GetSelectedChoice() < 0 )
		{
			field.SelectChoice( 0 );
		}
	}

	public void AppendTextFieldChoice( int properties, object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int maxWidth, int maxHeight )
	{
		// Targets the last item; the other overload can add choices to an earlier item later.
		AppendTextFieldChoice( m_pItems.Count - 1, properties, text, textOffset, textLength, drawText, colors, maxWidth, maxHeight );
	}

	public void AppendTextFieldChoice( int itemIndex, int properties, object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int maxWidth, int maxHeight )
	{
		JGraphicalObject obj = JGraphicalObject.ReuseOrCreateTextObject( text, textOffset, textLength,
		                                                                 drawText ?? m_cLayout.m_pNormalFieldDrawText,
		                                                                 colors ?? m_cLayout.GetNormalFieldTextColors( itemIndex ),
		                                                                 properties | WorldCoords( properties ),
		                                                                 "List Fg Layer", 3, m_textPool, true, maxWidth, maxHeight );
		AppendFieldChoice( itemIndex, obj );
	}

	public void AppendDataFieldChoice( int itemIndex, int properties, object data )
	{
		// Data choices get no text, no size limits and no pool.
		AppendFieldChoice( itemIndex, JGraphicalObject.ReuseOrCreateDataObject( data, 0, 0, 0, properties | WorldCoords( properties ), "List Fg Layer", 3, 0, 0, null ) );
	}

	// the same object again: its content is rewritten by the caller when the choice changes
	public void AppendSameFieldChoice( int itemIndex )
	{
		// The explicit cast throws InvalidCastException if the last field is not a
		// JChoiceListField, and indexing throws if that field has no objects yet.
		List<JGraphicalObject> objects = ( (JChoiceListField)m_pItems[itemIndex].LastField() ).m_pObjects;
		AppendFieldChoice( itemIndex, objects[objects.Count - 1] );
	}

	public void AppendTextFieldTitle( int properties, object text, int textOffset, int textLength )
	{
		JListLayout l = m_cLayout;
		if ( l.m_pFieldTitles == null )
		{
			// The field titles item is created on the first title. It is not in the item list, so
			// it is never selected, hit or counted, but SetBRects measures it with the items.
			l.m_pFieldTitles = new JItem( 0, this, null );
		}
		l.m_pFieldTitles.AppendBasicField( properties );
		JBasicField field = (JBasicField)l.m_pFieldTitles.LastField();
		// Titles use the layout's title draw text and colors and have no width or height limit.
		field.m_cObject.SetTextData( text, textOffset, textLength, l.m_pTitleFieldDrawText, l.m_cTitleFieldTextColors, properties, "List Fg Layer", 3, m_textPool );
		// titles stay in screen coordinates
		field.m_sBRect.RectSetDimensions( field.m_cObject.m_sBRect.dx, field.m_cObject.m_sBRect.dy );
	}

	// the rect is set in SetBRects, as the items may not exist yet
	public void AppendMultiItemBgObject( int firstItem, int lastItem, JGraphicalObject bgObject )
	{
		MultiItemBgObjectInfo info = new MultiItemBgObjectInfo();
		info.m_nFirstItem = firstItem;
		info.m_nLastItem = lastItem;
		info.m_pBgObject = bgObject;
		// The shared background is forced into world coordinates so it scrolls with the items it
		// covers.
		bgObject.m_nProperties |= JGraphicalObject.PROP_WORLD_COORDS;
		m_cLayout.m_pBgObjects.Add( info );
	}

	public void DeleteLastItem()
	{
		// Objects are released before removal. A selection on the removed index is cleared, and
		// selections on earlier items stay.
		LastItem().ReleaseObjects();
		m_pItems.RemoveAt( m_pItems.Count - 1 );
		if ( m_nSelectedItem >= m_pItems.Count )
		{
			m_nSelectedItem = -1;
		}
	}

	// the text of the item changed: measure its fields again
	public void ResetItem( int itemIndex )
	{
		// Only basic fields with valid data are measured again. Column widths and item positions
		// change only when SetBRects runs next.
		foreach ( JField field in m_pItems[itemIndex].m_pFields )
		{
			JBasicField basicField = field as JBasicField;
			if ( basicField != null && basicField.m_cObject.IsDataValid() )
			{
				basicField.m_cObject.SetBRectDimensions( 0, 0 );
				basicField.SetBRectDimensions();
				basicField.m_cObject.m_nFlags |= JGraphicalObject.REDRAW_GOF;
			}
		}
	}

	//------------------------------------------------------------------------
	// items

	public int GetNumItems()
	{
		return m_pItems.Count;
	}

	public JItem ItemAt( int index )
	{
		return m_pItems[index];
	}

	private bool ValidItem( int itemIndex )
	{
		// -1 fails the bounds check, and an item with no fields counts as invalid, so it can never
		// be drawn, hit or scrolled into view.
		return Dfn.INBOUNDS( itemIndex, 0, m_pItems.Count - 1 ) && m_pItems[itemIndex].m_pFields.Count > 0;
	}

	public bool ItemIsASeparator( int itemIndex )
	{
		return ( m_pItems[itemIndex].m_nProperties & ITEM_SEPARATOR ) != 0;
	}

	public bool ItemIsVisible( int itemIndex )
	{
		return ( m_pItems[itemIndex].m_nProperties & ITEM_INVISIBLE ) == 0;
	}

	public bool ItemIsInWindow( int itemIndex )
	{
		JItem item = m_pItems[itemIndex];
		// Fixed items always count as in the window. Others are tested against the visible body,
		// both rects in world coordinates.
		return ( item.m_nProperties & ITEM_FIXED ) != 0 || item.m_sBRect.RectIntersect( m_cLayout.m_sVisibleBodyBRect );
	}

	public bool ItemIsSelectable( int itemIndex )
	{
		return ValidItem( itemIndex ) && ( m_pItems[itemIndex].m_nProperties & ( ITEM_DISABLED | ITEM_INVISIBLE | ITEM_SEPARATOR | ITEM_UNSELECTABLE ) ) == 0;
	}

	private bool ItemIsDrawn( int itemIndex )
	{
		return ValidItem( itemIndex ) && ItemIsVisible( itemIndex ) && ItemIsInWindow( itemIndex );
	}

	public bool ItemIsPulsing( int itemIndex )
	{
		// The layout's shared output flag is cleared first, then any object processed may set it;
		// ItemIsInMotionOrPending, Animate and ResetObjectAnimationAndMotion use the same pattern.
		m_cLayout.m_bProcObjOutputParm = false;
		m_pItems[itemIndex].ProcessObjects( JListLayout.IS_PULSING_POF );
		return m_cLayout.m_bProcObjOutputParm;
	}

	public bool ItemIsInMotionOrPending( int itemIndex )
	{
		m_cLayout.m_bProcObjOutputParm = false;
		m_pItems[itemIndex].ProcessObjects( JListLayout.IS_IN_MOTION_OR_PENDING_POF );
		return m_cLayout.m_bProcObjOutputParm;
	}

	public bool IsItemBgAnimationComplete( int itemIndex )
	{
		JGraphicalObject bgObject = m_pItems[itemIndex].m_pBgObject;
		return bgObject == null || bgObject.IsAnimationComplete();
	}

	public void GetItemBRect( int itemIndex, AARect rect )
	{
		rect.RectSet( m_pItems[itemIndex].m_sBRect );
		// The item's rect is copied into the caller's rect and converted to screen coordinates,
		// leaving the item's world rect untouched.
		m_cLayout.ConvertToScreenCoordinates( rect );
	}

	public void GetFieldBRect( int itemIndex, int fieldIndex, AARect rect )
	{
		m_pItems[itemIndex].GetFieldBRect( fieldIndex, rect );
	}

	private void RedrawItem( JItem item )
	{
		// Sets REDRAW_GOF on every object of the item through the layout's generic processing.
		item.ProcessObjects( JListLayout.SET_FLAGS_POF, false, false, JGraphicalObject.REDRAW_GOF );
	}

	public void SetItemProperties( int itemIndex, int properties )
	{
		JItem item = m_pItems[itemIndex];
		// Bits are ORed in, never replaced. Making an item invisible deactivates its game objects
		// at once instead of waiting for Draw.
		item.m_nProperties |= properties;
		if ( ( properties & ITEM_INVISIBLE ) != 0 )
		{
			item.CheckSetGameObjectsActive( false );
		}
		RedrawItem( item );
	}

	// showing an alternate hides the other items sharing its slot
	public void ClearItemProperties( int itemIndex, int properties )
	{
		JItem item = m_pItems[itemIndex];
		item.m_nProperties &= ~properties;
		if ( ( properties & ITEM_INVISIBLE ) != 0 )
		{
			// Finds the group of items sharing a slot. The backward walk stops on the first item
			// without the alternate bit, or at item 0; the forward walk takes the alternates after
			// it. Example: item 3 normal, 4 and 5 alternates, item 6 normal; showing item 5 gives
			// first 3 and last 5, so items 3 and 4 are hidden.
			int first = itemIndex;
			int last = itemIndex;
			while ( ( m_pItems[first].m_nProperties & ITEM_ALTERNATE ) != 0 && first > 0 )
			{
				first--;
			}
			while ( last + 1 < m_pItems.Count && ( m_pItems[last + 1].m_nProperties & ITEM_ALTERNATE ) != 0 )
			{
				last++;
			}
			for ( int i = first; i <= last; i++ )
			{
				if ( i != itemIndex )
				{
					m_pItems[i].m_nProperties |= ITEM_INVISIBLE;
					m_pItems[i].CheckSetGameObjectsActive( false );
				}
			}
		}
		RedrawItem( item );
	}

	//------------------------------------------------------------------------
	// layout

	public void SetBRects()
	{
		JListLayout l = m_cLayout;
		// A copy, so the field titles item is measured with the items without being added to the
		// list.
		List<JItem> items = new List<JItem>( m_pItems );
		int numCols = 0;
		int tableWidth;
		int bodyWidth;
		int bodyHeight;

		if ( l.m_pFieldTitles != null )
		{
			items.Add( l.m_pFieldTitles );
		}

		// column widths; the last field of an item with fewer fields spans the remaining columns
		foreach ( JItem item in items )
		{
			// The column count is the largest field count of any item or the titles.
			numCols = Math.Max( numCols, item.m_pFields.Count );
		}
		int[] cols = new int[numCols];
		// A field sets the width of its own column unless it is the last field of an item with
		// fewer fields than columns; that field spans the rest. Example: item A has widths 50, 80,
		// 40 and item B has 60, 200, so the columns are 60, 80, 40.
		foreach ( JItem item in items )
		{
			int count = item.m_pFields.Count;
			for ( int j = 0; j < count; j++ )
			{
				if ( j < count - 1 || count == numCols )
				{
					cols[j] = Math.Max( cols[j], item.FieldAt( j ).m_sBRect.dx );
				}
			}
		}
		// Column widths plus a separation between each pair. Continuing the example with
		// separation 10: 60 + 80 + 40 + 20 = 200.
		tableWidth = numCols > 0 ? ( numCols - 1 ) * l.m_nFieldSeparation : 0;
		foreach ( int w in cols )
		{
			tableWidth += w;
		}
		foreach ( JItem item in items )
		{
			int count = item.m_pFields.Count;
			if ( count > 0 && count < numCols )
			{
				// A short item needs its leading columns, its separations and its spanning last
				// field. For item B that is 60 + 10 + 200 = 270, which is more than 200, so the
				// last column grows by 70 to 110 and the table becomes 270 wide.
				int width = ( count - 1 ) * l.m_nFieldSeparation + item.LastField().m_sBRect.dx;
				for ( int j = 0; j < count - 1; j++ )
				{
					width += cols[j];
				}
				if ( width > tableWidth )
				{
					cols[numCols - 1] += width - tableWidth;
					tableWidth = width;
				}
			}
		}
		// The final column widths and their count are stored on the layout.
		l.m_pMaxFieldWidths = cols;
		l.m_nMaxFieldWidthArrayLength = numCols;

		// item dimensions
		bodyWidth = tableWidth;
		foreach ( JItem item in items )
		{
			int height = 0;
			foreach ( JField field in item.m_pFields )
			{
				height = Math.Max( height, field.m_sBRect.dy );
			}
			// Every item with fields is as wide as the table and as tall as its tallest field;
			// empty items get width 0.
			item.m_sBRect.RectSetDimensions( item.m_pFields.Count > 0 ? tableWidth : 0, height );
			if ( item.m_pBgObject != null && item.m_pFields.Count > 0 )
			{
				// The background is sized to the table; its resulting width may be larger, and
				// then it widens the body.
				item.m_pBgObject.SetBRectDimensions( tableWidth, height );
				bodyWidth = Math.Max( bodyWidth, item.m_pBgObject.m_sBRect.dx );
			}
		}
		foreach ( MultiItemBgObjectInfo info in l.m_pBgObjects )
		{
			Margins margins = info.m_pBgObject.m_pMargins;
			bodyWidth = Math.Max( bodyWidth, tableWidth + ( margins != null ? margins.m_nLeft + margins.m_nRight : 0 ) );
		}

		// slots: an alternate item shares the slot of the item before it, hidden items keep theirs
		List<int> slotHeights = new List<int>();
		// Items without fields keep slot -1, so they are never placed and get no slot.
		int[] slots = new int[m_pItems.Count];
		for ( int i = 0; i < m_pItems.Count; i++ )
		{
			JItem item = m_pItems[i];
			slots[i] = -1;
			if ( item.m_pFields.Count > 0 )
			{
				// An alternate shares the current slot. An alternate that comes first still opens
				// a slot, because none exists yet.
				if ( ( item.m_nProperties & ITEM_ALTERNATE ) == 0 || slotHeights.Count == 0 )
				{
					slotHeights.Add( 0 );
				}
				slots[i] = slotHeights.Count - 1;
				// A slot is as tall as the tallest item or item background placed in it.
				int height = item.m_pBgObject != null ? Math.Max( item.m_sBRect.dy, item.m_pBgObject.m_sBRect.dy ) : item.m_sBRect.dy;
				slotHeights[slots[i]] = Math.Max( slotHeights[slots[i]], height );
			}
		}
		// Slot heights plus a separation between each pair. Example: slots of 30, 40 and 30 with
		// separation 24 give 100 + 48 = 148.
		bodyHeight = slotHeights.Count > 0 ? ( slotHeights.Count - 1 ) * l.m_nItemSeparation : 0;
		foreach ( int h in slotHeights )
		{
			bodyHeight += h;
		}

		// The layout places the body from these sizes; the placement below reads
		// m_sTotalBodyBRect, which that call sets.
		l.SetBRects( bodyWidth, bodyHeight, 0 );

		// place the items in world coordinates
		int[] slotYLocs = new int[slotHeights.Count];
		// Slot tops run down from the body's top. With the example, they are y, y + 54 and y +
		// 118.
		int y = l.m_sTotalBodyBRect.y;
		for ( int s = 0; s < slotHeights.Count; s++ )
		{
			slotYLocs[s] = y;
			y += slotHeights[s] + l.m_nItemSeparation;
		}
		AARect slotRect = new AARect();
		for ( int i = 0; i < m_pItems.Count; i++ )
		{
			if ( slots[i] >= 0 )
			{
				// Each item is placed in a rect as wide as the body and as tall as its slot, and
				// is given its own width and height to align within it.
				slotRect.RectSet( l.m_sTotalBodyBRect.x, slotYLocs[slots[i]], bodyWidth, slotHeights[slots[i]] );
				m_pItems[i].SetBRectLocations( slotRect, tableWidth, m_pItems[i].m_sBRect.dy );
			}
		}

		// field titles and their dividers under the subtitle
		if ( l.m_pFieldTitles != null )
		{
			JItem titles = l.m_pFieldTitles;
			titles.SetBRectLocations( l.m_sSubtitleBRect, tableWidth, titles.m_sBRect.dy );
			// Dividers are paired with title fields by index; any extra on either side is ignored.
			for ( int i = 0; i < l.m_pFieldTitleDividerObjects.Count && i < titles.m_pFields.Count; i++ )
			{
				JGraphicalObject divider = l.m_pFieldTitleDividerObjects[i];
				AARect fieldRect = titles.FieldAt( i ).m_sBRect;
				// Each divider is as wide as its title field and keeps its own height.
				divider.SetBRect( fieldRect.dx, divider.m_sBRect.dy, fieldRect, JGraphicalObject.ALIGN_CENTER, 4, 0, 0 );
			}
		}

		// multi item bgs around their items
		foreach ( MultiItemBgObjectInfo info in l.m_pBgObjects )
		{
			// Cleared first, so a second SetBRects call recomputes the rect instead of growing it.
			info.m_sBRect.RectSetDimensions( 0, 0 );
			// The item range is inclusive and clamped to the list. Items without a slot are
			// skipped; if none is placed, the background gets a 0 by 0 rect.
			for ( int i = Math.Max( info.m_nFirstItem, 0 ); i <= info.m_nLastItem && i < m_pItems.Count; i++ )
			{
				if ( slots[i] < 0 )
				{
					continue;
				}
				if ( info.m_sBRect.RectIsEmpty() )
				{
					info.m_sBRect.RectSet( m_pItems[i].m_sBRect );
				}
				else
				{
					info.m_sBRect.RectSetRectToInclude( m_pItems[i].m_sBRect, info.m_sBRect );
				}
			}
			info.m_pBgObject.SetBRectDimensions( info.m_sBRect.dx, info.m_sBRect.dy );
			info.m_pBgObject.SetBRectLocation( info.m_sBRect, JGraphicalObject.ALIGN_CENTER, JGraphicalObject.ALIGN_MIDDLE, 0, 0 );
		}

		// A zero scroll clamps the window into the new body and, if the window moved, redraws the
		// items and moves the selector. SetSelectionBRects then runs anyway, so the selector is
		// updated even when the window stayed put.
		SetVisibleWindowScroll( 0, 0 );
		if ( ValidItem( m_nSelectedItem ) )
		{
			ScrollItemIntoView( m_nSelectedItem );
		}
		SetSelectionBRects();
	}

	public void SetTitleBRectDimensions()
	{
		JListLayout l = m_cLayout;
		// The title is measured first, because its background and the title base background take
		// their size from it.
		l.m_cTitleObject.SetBRectDimensions( 0, 0 );
		if ( l.m_pTitleBgObject != null )
		{
			l.m_pTitleBgObject.SetBRectDimensions( l.m_cTitleObject.m_sBRect.dx, l.m_cTitleObject.m_sBRect.dy );
		}
		l.SetTitleBaseBgObjectDimensions();
	}

	// selector around the selected item (or its row), in screen coordinates
	private void SetSelectionBRects()
	{
		// With no valid selection the selector rects stay where they were, while the field choice
		// arrows are still updated and may hide.
		if ( ValidItem( m_nSelectedItem ) )
		{
			JItem item = m_pItems[m_nSelectedItem];
			AARect rect = SelectionRect( item );
			m_cLayout.ConvertToScreenCoordinates( rect );
			m_cLayout.SetSelectorBRects( rect );
		}
		SetFieldChoiceArrowBRects();
	}

	private AARect SelectionRect( JItem item )
	{
		if ( ( m_cLayout.m_nOptions & JListLayout.FIT_SELECTOR_TO_ITEM_OPTION ) == 0 )
		{
			// By default the selector spans the whole body width at the item's height.
			// FIT_SELECTOR_TO_ITEM_OPTION shrinks it to the union of the item's field rects. Both
			// results are in world coordinates.
			return new AARect( m_cLayout.m_sTotalBodyBRect.x, item.m_sBRect.y, m_cLayout.m_sTotalBodyBRect.dx, item.m_sBRect.dy );
		}
		AARect rect = new AARect( item.FirstField().m_sBRect );
		foreach ( JField field in item.m_pFields )
		{
			rect.RectSetRectToInclude( field.m_sBRect, rect );
		}
		return rect;
	}

	// the selected choice object of the item's last choice field, if any
	private JGraphicalObject GetChoiceObject( JItem item )
	{
		// Scans from the last field backwards. A choice list with no selected choice is skipped,
		// but a number field is returned as found.
		for ( int i = item.m_pFields.Count - 1; i >= 0; i-- )
		{
			JChoiceListField listField = item.FieldAt( i ) as JChoiceListField;
			if ( listField != null && listField.GetSelectedChoice() >= 0 )
			{
				return listField.GetSelectedChoiceObject();
			}
			JChoiceNumberField numberField = item.FieldAt( i ) as JChoiceNumberField;
			if ( numberField != null )
			{
				return numberField.m_cObject;
			}
		}
		return null;
	}

	public void SetFieldChoiceArrowBRects()
	{
		JListLayout l = m_cLayout;
		AARect rect = null;
		JGraphicalObject choiceObject = null;

		// Title arrows take precedence over field arrows. The title rect is used without
		// conversion, while a field choice rect is converted from world to screen coordinates.
		if ( ( l.m_nOptions & JListLayout.SHOW_TITLE_CHOICE_ARROWS_OPTION ) != 0 )
		{
			rect = new AARect( l.m_cTitleObject.m_sBRect );
		}
		else if ( ( l.m_nOptions & ( JListLayout.SHOW_SMALL_FIELD_CHOICE_ARROWS_OPTION | JListLayout.SHOW_LARGE_FIELD_CHOICE_ARROWS_OPTION ) ) != 0
		         && ValidItem( m_nSelectedItem ) )
		{
			choiceObject = GetChoiceObject( m_pItems[m_nSelectedItem] );
			if ( choiceObject != null )
			{
				rect = new AARect( choiceObject.m_sBRect );
				l.ConvertToScreenCoordinates( rect );
			}
		}

		// Without a target rect, both arrows are deactivated, and Draw and GetPointerEvent ignore
		// them through this flag.
		m_bFCArrowsVisible = rect != null;
		if ( !m_bFCArrowsVisible )
		{
			l.m_cFieldChoiceLeftArrowObject.CheckSetGameObjectActive( false );
			l.m_cFieldChoiceRightArrowObject.CheckSetGameObjectActive( false );
			return;
		}

		JGraphicalObject left = l.m_cFieldChoiceLeftArrowObject;
		JGraphicalObject right = l.m_cFieldChoiceRightArrowObject;
		// Arrows sit outside the rect, each spaced by its separation and centered vertically.
		// Example: rect x 100, dx 80, y 50, dy 20; 16 by 16 arrows with separation 4 go to x 80
		// and x 184, both at y 52.
		left.SetBRectLocation( rect.x - l.m_nFieldChoiceLeftArrowSeparation - left.m_sBRect.dx, rect.y + ( rect.dy - left.m_sBRect.dy ) / 2 );
		right.SetBRectLocation( rect.x + rect.dx + l.m_nFieldChoiceRightArrowSeparation, rect.y + ( rect.dy - right.m_sBRect.dy ) / 2 );
		left.m_nFlags |= JGraphicalObject.REDRAW_GOF;
		right.m_nFlags |= JGraphicalObject.REDRAW_GOF;
		if ( choiceObject != null )
		{
			// Only a field choice arrow gets its motion data updated for the selected item; title
			// arrows do not.
			l.CheckUpdateFieldChoiceArrowSMIs( choiceObject, m_pItems[m_nSelectedItem].m_sBRect );
		}
	}

	//------------------------------------------------------------------------
	// selection

	public int GetSelectedItem()
	{
		return m_nSelectedItem;
	}

	public void SelectItem( int itemIndex, bool animateSelectedItemBgObject = true )
	{
		bool scale = ( m_cLayout.m_nOptions & JListLayout.DONT_SCALE_SELECTED_ITEM_OPTION ) == 0;

		// An out-of-bounds index is ignored and the current selection stays.
		if ( !Dfn.INBOUNDS( itemIndex, 0, m_pItems.Count - 1 ) )
		{
			return;
		}
		// Deselecting first keeps the selected bit and the scale on a single item.
		DeselectItem();
		JItem item = m_pItems[itemIndex];
		m_nSelectedItem = itemIndex;
		item.m_nProperties |= Dfn.ITEM_SELECTED_BIT;
		if ( scale )
		{
			item.ProcessObjects( JListLayout.TRIGGER_SCALE_POF, true );
		}
		if ( animateSelectedItemBgObject )
		{
			item.ProcessBg( JListLayout.CHECK_RESET_ANIMATION_POF, true );
		}
		RedrawItem( item );
		// An in-bounds item with no fields is still selected, but it is not scrolled into view.
		if ( ValidItem( itemIndex ) )
		{
			ScrollItemIntoView( itemIndex );
		}
		SetSelectionBRects();
	}

	public void DeselectItem()
	{
		// Clears the bit and scales the item back down. m_nSelectedItem becomes -1 even if it was
		// already out of bounds; Draw then hides the selector.
		if ( Dfn.INBOUNDS( m_nSelectedItem, 0, m_pItems.Count - 1 ) )
		{
			JItem item = m_pItems[m_nSelectedItem];
			item.m_nProperties &= ~Dfn.ITEM_SELECTED_BIT;
			if ( ( m_cLayout.m_nOptions & JListLayout.DONT_SCALE_SELECTED_ITEM_OPTION ) == 0 )
			{
				item.ProcessObjects( JListLayout.TRIGGER_SCALE_POF, false );
			}
			RedrawItem( item );
		}
		m_nSelectedItem = -1;
	}

	// moves scroll items, then on to the next selectable one in the same direction
	public void ScrollItem( int scroll, bool animateSelectedItemBgObject = true )
	{
		int count = m_pItems.Count;
		int dir = Dfn.DIR( scroll );
		// With no selection, a backward scroll starts from Count, so -1 lands on the last item,
		// and a forward scroll from -1 lands on item 0.
		int i = ( m_nSelectedItem < 0 && dir < 0 ? count : m_nSelectedItem ) + scroll;

		if ( dir == 0 || count == 0 )
		{
			return;
		}
		// Tries each index at most once, so a list with no selectable item ends with the selection
		// unchanged. Example: 5 items, selected 3, scroll +2 gives 5, which wraps to 0; if item 0
		// is unselectable, item 1 is tried.
		for ( int tries = count; tries > 0; tries-- )
		{
			if ( i < 0 || i >= count )
			{
				// With NO_ITEMS_WRAP_OPTION, running past either end keeps the current selection.
				if ( ( m_cLayout.m_nOptions & JListLayout.NO_ITEMS_WRAP_OPTION ) != 0 )
				{
					return;
				}
				i = ( i % count + count ) % count;
			}
			if ( ItemIsSelectable( i ) )
			{
				// Landing on the selected item again does nothing, so it is not rescaled or
				// re-animated.
				if ( i != m_nSelectedItem )
				{
					SelectItem( i, animateSelectedItemBgObject );
				}
				return;
			}
			i += dir;
		}
	}

	public void EraseSelector()
	{
		// Hides the selectors and arrows without changing the selection.
		m_cLayout.m_cSelectorObject1.CheckSetGameObjectActive( false );
		m_cLayout.m_cSelectorObject2.CheckSetGameObjectActive( false );
		m_cLayout.m_cFieldChoiceLeftArrowObject.CheckSetGameObjectActive( false );
		m_cLayout.m_cFieldChoiceRightArrowObject.CheckSetGameObjectActive( false );
	}

	//------------------------------------------------------------------------
	// field choices: without a field index they act on the item's last field

	private bool ValidField( int itemIndex, int fieldIndex )
	{
		return ValidItem( itemIndex ) && Dfn.INBOUNDS( fieldIndex, 0, m_pItems[itemIndex].m_pFields.Count - 1 );
	}

	private int LastFieldIndex( int itemIndex )
	{
		// Returns -1 for an invalid item, which ValidField then rejects.
		return ValidItem( itemIndex ) ? m_pItems[itemIndex].m_pFields.Count - 1 : -1;
	}

	public void SelectFieldChoice( int choice )
	{
		// Acts on the last item's last field, for use while building.
		SelectFieldChoice( m_pItems.Count - 1, choice );
	}

	public void SelectFieldChoice( int itemIndex, int choice )
	{
		SelectFieldChoice( itemIndex, LastFieldIndex( itemIndex ), choice );
	}

	public void SelectFieldChoice( int itemIndex, int fieldIndex, int choice )
	{
		if ( ValidField( itemIndex, fieldIndex ) )
		{
			m_pItems[itemIndex].SelectFieldChoice( fieldIndex, choice );
			// When the selected item changes, the arrows are placed again, because the new choice
			// object may have a different size.
			RedrawItem( m_pItems[itemIndex] );
			if ( itemIndex == m_nSelectedItem )
			{
				SetFieldChoiceArrowBRects();
			}
		}
	}

	public void ScrollFieldChoice( int itemIndex, int scroll )
	{
		ScrollFieldChoice( itemIndex, LastFieldIndex( itemIndex ), scroll );
	}

	public void ScrollFieldChoice( int itemIndex, int fieldIndex, int scroll )
	{
		if ( ValidField( itemIndex, fieldIndex ) )
		{
			m_pItems[itemIndex].ScrollFieldChoice( fieldIndex, scroll );
			RedrawItem( m_pItems[itemIndex] );
			if ( itemIndex == m_nSelectedItem )
			{
				SetFieldChoiceArrowBRects();
			}
		}
	}

	public int GetSelectedFieldChoice( int itemIndex, int fieldIndex )
	{
		// Returns -1 when the item or field is invalid.
		return ValidField( itemIndex, fieldIndex ) ? m_pItems[itemIndex].GetSelectedFieldChoice( fieldIndex ) : -1;
	}

	public void SetSelectedFieldChoiceProperties( int itemIndex, int properties )
	{
		if ( ValidItem( itemIndex ) )
		{
			// Only the item's last field is affected.
			m_pItems[itemIndex].SetSelectedFieldChoiceProperties( LastFieldIndex( itemIndex ), properties );
			RedrawItem( m_pItems[itemIndex] );
		}
	}

	public void ClearSelectedFieldChoiceProperties( int itemIndex, int properties )
	{
		if ( ValidItem( itemIndex ) )
		{
			m_pItems[itemIndex].ClearSelectedFieldChoiceProperties( LastFieldIndex( itemIndex ), properties );
			RedrawItem( m_pItems[itemIndex] );
		}
	}

	public void SetSelectedFieldChoiceFrame( int itemIndex, int fieldIndex, int frame )
	{
		if ( ValidItem( itemIndex ) )
		{
			// The field index is passed to the item without a bounds check here.
			m_pItems[itemIndex].SetSelectedFieldChoiceFrame( fieldIndex, frame );
		}
	}

	public void SetFieldLevel( int group, int level )
	{
		SetFieldLevel( m_pItems.Count - 1, group, level );
	}

	public void SetFieldLevel( int itemIndex, int group, int level )
	{
		if ( ValidItem( itemIndex ) )
		{
			// The level is set on the item's last field.
			m_pItems[itemIndex].SetFieldLevel( LastFieldIndex( itemIndex ), group, level );
		}
	}

	//------------------------------------------------------------------------
	// animation and motion

	private void ProcessAllObjects( int procFunction, bool boolParm1 = false, int intParm1 = 0, int intParm2 = 0 )
	{
		// Processing runs in a fixed order: layout objects, every item (including hidden ones),
		// then the selector and the field choice arrows. The second bool parameter is always
		// false.
		m_cLayout.ProcessObjects( procFunction, boolParm1, false, intParm1, intParm2, 0, null, null, null );
		foreach ( JItem item in m_pItems )
		{
			item.ProcessObjects( procFunction, boolParm1, false, intParm1, intParm2 );
		}
		m_cLayout.ProcessSelectorAndFieldChoiceArrows( procFunction, boolParm1, false, intParm1, intParm2, 0, null, null, null );
	}

	public void StartAnimation()
	{
		// Reset and then Start restart the layout's animation timer, which drives all motion and
		// the fast scroll timing.
		m_cLayout.m_cAnimTimer.Reset();
		m_cLayout.m_cAnimTimer.Start();
	}

	public bool AnimationStarted()
	{
		return m_cLayout.m_cAnimTimer.Started();
	}

	public void PauseAnimation()
	{
		m_cLayout.m_cAnimTimer.Pause();
	}

	public void UnpauseAnimation()
	{
		m_cLayout.m_cAnimTimer.Unpause();
	}

	public int GetAnimationTime()
	{
		return m_cLayout.m_cAnimTimer.Time( false );
	}

	public bool AnimationTimeElapsed( int startTime, int duration )
	{
		return m_cLayout.m_cAnimTimer.Elapsed( startTime, duration );
	}

	public void Animate()
	{
		JListLayout l = m_cLayout;

		// The timer is updated once, before any object moves, so every object sees the same time
		// this frame.
		l.m_cAnimTimer.UpdateTime();
		l.m_bProcObjOutputParm = false;
		ProcessAllObjects( JListLayout.MOVE_AND_UPDATE_DATA_POF );
		// Any object still moving sets the flag, and the list stays disabled until a frame where
		// none does.
		m_bEnabled = !l.m_bProcObjOutputParm;

		int time = l.m_cAnimTimer.Time( false );
		l.UpdateVisibleWindowMotionData();
		if ( l.m_bVisWinInMotion )
		{
			int[] deltas = new int[2];
			// While the visible window has a motion, the window is scrolled by that motion's
			// distance deltas for this time.
			l.m_sVisWinSMI.GetDistDeltas( time, deltas );
			SetVisibleWindowScroll( deltas[0], deltas[1] );
		}

		// fast scrolling eats the pending window scroll
		if ( l.m_nVisWinYScroll != 0 )
		{
			// The step is the fast scroll speed times the time since the last step, divided by
			// 1000, but at least 1, capped to what remains, with the sign of the pending scroll.
			// Example: speed 2000 and 16 elapsed give 32; with -20 pending, the step is -20.
			int dist = Math.Max( 1, Dfn.DEFAULT_LIST_ITEM_FAST_SCROLL_Y_SPEED * ( time - m_nLastFastScrollTime ) / 1000 );
			dist = Math.Min( dist, Math.Abs( l.m_nVisWinYScroll ) ) * Dfn.DIR( l.m_nVisWinYScroll );
			int oldYLoc = l.m_sVisibleBodyBRect.y;
			m_nLastFastScrollTime = time;
			SetVisibleWindowScroll( 0, dist );
			// If the window did not move, because it hit the body's edge, the pending scroll is
			// dropped so it cannot stall there.
			l.m_nVisWinYScroll = l.m_sVisibleBodyBRect.y == oldYLoc ? 0 : l.m_nVisWinYScroll - dist;
		}

		// An unforced draw, with no clip rect, ends every frame.
		Draw( false, null );
	}

	public void Enable()
	{
		// Jumps every object to the end of its motion, so the list can be used at once.
		ProcessAllObjects( JListLayout.JUMP_TO_END_OF_MOTION_POF );
		m_bEnabled = true;
	}

	public bool Enabled()
	{
		return m_bEnabled;
	}

	public void ResetObjectAnimationAndMotion()
	{
		m_cLayout.m_bProcObjOutputParm = false;
		// Resets motion with true. If any object is still in motion or pending, the list is
		// disabled until Animate sees it done; animations are then reset as well.
		ProcessAllObjects( JListLayout.RESET_MOTION_POF, true );
		if ( m_cLayout.m_bProcObjOutputParm )
		{
			m_bEnabled = false;
		}
		ProcessAllObjects( JListLayout.CHECK_RESET_ANIMATION_POF );
	}

	public void ResetItemMotion( int itemIndex )
	{
		m_pItems[itemIndex].ProcessObjects( JListLayout.RESET_MOTION_POF, true );
	}

	public void ReverseItemBgAnimation( int itemIndex )
	{
		if ( m_pItems[itemIndex].m_pBgObject != null )
		{
			m_pItems[itemIndex].m_pBgObject.ReverseAnimation();
		}
	}

	public void SetItemMotion( int itemIndex, int delay, int xSpeed, int ySpeed, bool moveIn, int easeFunction, int duration )
	{
		JItem item = m_pItems[itemIndex];
		// Only the field foreground objects move, grouped by the item's world rect.
		item.ProcessFieldFgs( JListLayout.SET_MOTION_POF, moveIn, false, delay, xSpeed, ySpeed, item.m_sBRect, easeFunction, duration );
	}

	public void SetItemBgMotion( int itemIndex, int delay, int xSpeed, int ySpeed, bool moveIn, int easeFunction, int duration )
	{
		// Only the item's background moves, with no group rect.
		m_pItems[itemIndex].ProcessBg( JListLayout.SET_MOTION_POF, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
	}

	// title foreground: title, its divider and side pieces, field titles and their dividers
	public void SetTitleMotion( int delay, int xSpeed, int ySpeed, bool moveIn, int easeFunction, int duration )
	{
		JListLayout l = m_cLayout;
		int pof = JListLayout.SET_MOTION_POF;

		l.ProcessObject( l.m_cTitleObject, pof, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
		l.ProcessObject( l.m_pTitleDividerObject, pof, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
		l.ProcessObject( l.m_pTitleLeftObject, pof, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
		l.ProcessObject( l.m_pTitleRightObject, pof, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
		if ( l.m_pFieldTitles != null )
		{
			l.m_pFieldTitles.ProcessFieldFgs( pof, moveIn, false, delay, xSpeed, ySpeed, l.m_pFieldTitles.m_sBRect, easeFunction, duration );
		}
		foreach ( JGraphicalObject divider in l.m_pFieldTitleDividerObjects )
		{
			l.ProcessObject( divider, pof, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
		}
	}

	// title background: title bg, border, scroll bar and the multi item bgs
	public void SetTitleBgMotion( int delay, int xSpeed, int ySpeed, bool moveIn, int easeFunction, int duration )
	{
		JListLayout l = m_cLayout;
		int pof = JListLayout.SET_MOTION_POF;
		// The same delay, speed and easing apply to the title background, the border and all
		// scroll bar objects.
		JGraphicalObject[] objects = { l.m_pTitleBgObject, l.m_cBorderObject, l.m_pScrollBarBgObject, l.m_cScrollUpArrowObject, l.m_cScrollDownArrowObject, l.m_cScrollTrackObject, l.m_cScrollTabObject };

		foreach ( JGraphicalObject obj in objects )
		{
			l.ProcessObject( obj, pof, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
		}
		foreach ( MultiItemBgObjectInfo info in l.m_pBgObjects )
		{
			l.ProcessObject( info.m_pBgObject, pof, moveIn, false, delay, xSpeed, ySpeed, null, easeFunction, duration );
		}
	}

	private JGraphicalObject SelectorOrFCArrow( bool selector, int index )
	{
		// Index 0 picks the first selector or the left arrow; any other index picks the second
		// selector or the right arrow.
		if ( selector )
		{
			return index == 0 ? m_cLayout.m_cSelectorObject1 : m_cLayout.m_cSelectorObject2;
		}
		return index == 0 ? m_cLayout.m_cFieldChoiceLeftArrowObject : m_cLayout.m_cFieldChoiceRightArrowObject;
	}

	public void SetSelectorOrFCArrowMotion( bool selector, int index, int delay, int xSpeed, int ySpeed, bool moveIn, int easeFunction, int duration, bool withSelectedItem )
	{
		AARect inGroupRect = null;

		// With withSelectedItem, the selected item's screen rect is passed as the group rect;
		// otherwise, or with no valid selection, no group rect is passed.
		if ( withSelectedItem && ValidItem( m_nSelectedItem ) )
		{
			inGroupRect = new AARect( m_pItems[m_nSelectedItem].m_sBRect );
			m_cLayout.ConvertToScreenCoordinates( inGroupRect );
		}
		m_cLayout.ProcessObject( SelectorOrFCArrow( selector, index ), JListLayout.SET_MOTION_POF, moveIn, false, delay, xSpeed, ySpeed, inGroupRect, easeFunction, duration );
	}

	public void ReverseTitleAndBgMotion()
	{
		m_cLayout.ProcessObjects( JListLayout.REVERSE_MOTION_POF, false, false, -1, 0, 0, null, null, null );
	}

	public void ReverseItemAndBgMotion( int itemIndex, int delay, bool reverseDelays )
	{
		// With reverseDelays, the largest foreground delay is passed as the second int parameter,
		// otherwise 0.
		m_pItems[itemIndex].ProcessObjects( JListLayout.REVERSE_MOTION_POF, false, false, delay, reverseDelays ? m_maxObjectMotionDelay : 0 );
	}

	public void ReverseSelectorsAndFCArrowsMotion( int delay )
	{
		m_cLayout.ProcessSelectorAndFieldChoiceArrows( JListLayout.REVERSE_MOTION_POF, false, false, delay, 0, 0, null, null, null );
	}

	public void SetItemAndBgPulse( int itemIndex, bool set )
	{
		// Each item gets its own random value from the game random's GetInt with the pulse time
		// shift variation.
		m_pItems[itemIndex].ProcessObjects( JListLayout.SET_PULSE_POF, set, false, AGR.get().m_pRandom.GetInt( Dfn.DEFAULT_LIST_ITEM_PULSE_TIME_SHIFT_VARIATION ) );
	}

	public void TriggerItemAndBgScale( int itemIndex, bool scaleUp )
	{
		m_pItems[itemIndex].ProcessObjects( JListLayout.TRIGGER_SCALE_POF, scaleUp );
	}

	public void TriggerSelectorOrFCArrowScale( bool selector, int index, bool scaleUp )
	{
		m_cLayout.ProcessObject( SelectorOrFCArrow( selector, index ), JListLayout.TRIGGER_SCALE_POF, scaleUp );
	}

	//------------------------------------------------------------------------
	// drawing and lifetime

	public void Draw( bool force, AARect clipRect )
	{
		JListLayout l = m_cLayout;
		int drawPof = JListLayout.CHECK_DRAW_POF;

		// The layout's objects are drawn first, then the items, then the selector and arrows.
		l.ProcessObjects( drawPof, force, false, 0, 0, 0, null, clipRect, null );
		for ( int i = 0; i < m_pItems.Count; i++ )
		{
			if ( ItemIsDrawn( i ) )
			{
				m_pItems[i].ProcessObjects( drawPof, force, false, 0, 0, 0, null, clipRect, null );
			}
			else
			{
				// Items not drawn have their game objects deactivated, so scrolled-out or hidden
				// items disappear.
				m_pItems[i].CheckSetGameObjectsActive( false );
			}
		}

		// The selector is drawn only while the selected item itself is drawn. Field choice arrows
		// are not deactivated here; SetFieldChoiceArrowBRects does that.
		if ( ItemIsDrawn( m_nSelectedItem ) )
		{
			l.ProcessSelector( drawPof, force, false, 0, 0, 0, null, clipRect, null );
		}
		else
		{
			l.m_cSelectorObject1.CheckSetGameObjectActive( false );
			l.m_cSelectorObject2.CheckSetGameObjectActive( false );
		}
		if ( m_bFCArrowsVisible )
		{
			l.ProcessFieldChoiceArrows( drawPof, force, false, 0, 0, 0, null, clipRect, null );
		}
	}

	public void ReleaseObjects()
	{
		// Releases item objects and then layout objects; the item list itself is kept.
		foreach ( JItem item in m_pItems )
		{
			item.ReleaseObjects();
		}
		m_cLayout.ReleaseObjects();
	}

	public void CheckSetGameObjectsActive( bool active )
	{
		foreach ( JItem item in m_pItems )
		{
			item.CheckSetGameObjectsActive( active );
		}
		m_cLayout.CheckSetGameObjectsActive( active );
	}

	//------------------------------------------------------------------------
	// pointer and window scrolling

	public int GetPointerEvent( int x, int y, int[] outputValues )
	{
		// The defaults check the field choice arrows and skip unselectable items.
		return GetPointerEvent( x, y, true, false, outputValues );
	}

	public int GetPointerEvent( int x, int y, bool checkDecorations, bool includeUnselectableItems, int[] outputValues )
	{
		JListLayout l = m_cLayout;

		// outputValues needs at least one element. It is 0 unless a hit below writes a direction
		// or an index.
		outputValues[0] = 0;
		// Scroll bar parts are tested only when the bar is both visible and enabled by option.
		// They are tested first, so they win over items below them.
		if ( l.m_bScrollBarVisible && ( l.m_nOptions & JListLayout.SHOW_SCROLL_BAR_OPTION ) != 0 )
		{
			if ( l.m_cScrollUpArrowObject.PointIntersectsBRect( x, y, Dfn.SCROLL_ARROW_HOTSPOT_INSET_DX, Dfn.SCROLL_ARROW_HOTSPOT_INSET_DY ) )
			{
				outputValues[0] = -1;
				return PE_SCROLL_ARROW;
			}
			if ( l.m_cScrollDownArrowObject.PointIntersectsBRect( x, y, Dfn.SCROLL_ARROW_HOTSPOT_INSET_DX, Dfn.SCROLL_ARROW_HOTSPOT_INSET_DY ) )
			{
				outputValues[0] = 1;
				return PE_SCROLL_ARROW;
			}
			if ( l.m_cScrollTabObject.PointIntersectsBRect( x, y, Dfn.SCROLL_BAR_HOTSPOT_INSET_DX, Dfn.SCROLL_BAR_HOTSPOT_INSET_DY ) )
			{
				return PE_SCROLL_BAR;
			}
			if ( l.m_cScrollTrackObject.PointIntersectsBRect( x, y, Dfn.SCROLL_BAR_HOTSPOT_INSET_DX, Dfn.SCROLL_BAR_HOTSPOT_INSET_DY ) )
			{
				// A track hit pages toward the tab: -1 above the tab's top, 1 otherwise.
				outputValues[0] = y < l.m_cScrollTabObject.m_sBRect.y ? -1 : 1;
				return PE_SCROLL_BAR;
			}
		}

		if ( checkDecorations && m_bFCArrowsVisible )
		{
			// The hotspot insets depend on whether the arrows are on the title or on a field.
			bool title = ( l.m_nOptions & JListLayout.SHOW_TITLE_CHOICE_ARROWS_OPTION ) != 0;
			int insetDx = title ? Dfn.TITLE_CHOICE_ARROW_HOTSPOT_INSET_DX : Dfn.FIELD_CHOICE_ARROW_HOTSPOT_INSET_DX;
			int insetDy = title ? Dfn.TITLE_CHOICE_ARROW_HOTSPOT_INSET_DY : Dfn.FIELD_CHOICE_ARROW_HOTSPOT_INSET_DY;
			if ( l.m_cFieldChoiceLeftArrowObject.PointIntersectsBRect( x, y, insetDx, insetDy ) )
			{
				outputValues[0] = -1;
				return PE_DECORATION;
			}
			if ( l.m_cFieldChoiceRightArrowObject.PointIntersectsBRect( x, y, insetDx, insetDy ) )
			{
				outputValues[0] = 1;
				return PE_DECORATION;
			}
		}

		// items are hit in screen coordinates, inside the body when it scrolls
		AARect point = new AARect( x, y, 1, 1 );
		// With a scroll bar visible, points outside the visible body miss every item, including
		// items that overflow it.
		if ( l.m_bScrollBarVisible && !point.RectIntersect( l.m_sBodyBRect ) )
		{
			return PE_NONE;
		}
		AARect rect = new AARect();
		for ( int i = 0; i < m_pItems.Count; i++ )
		{
			JItem item = m_pItems[i];
			if ( !ItemIsDrawn( i ) || ( !includeUnselectableItems && !ItemIsSelectable( i ) ) )
			{
				continue;
			}
			GetItemBRect( i, rect );
			if ( point.RectIntersect( rect, Dfn.ITEM_HOTSPOT_INSET_DX, Dfn.ITEM_HOTSPOT_INSET_DY ) )
			{
				outputValues[0] = i;
				// A second element, if present, gets the field index under the point, or -1. The
				// last matching field wins.
				if ( outputValues.Length > 1 )
				{
					outputValues[1] = -1;
					for ( int j = 0; j < item.m_pFields.Count; j++ )
					{
						item.GetFieldBRect( j, rect );
						if ( point.RectIntersect( rect ) )
						{
							outputValues[1] = j;
						}
					}
				}
				return PE_ITEM;
			}
		}
		return PE_NONE;
	}

	private void ScrollItemIntoView( int itemIndex )
	{
		AARect rect = m_pItems[itemIndex].m_sBRect;
		AARect window = m_cLayout.m_sVisibleBodyBRect;

		// An item above the window is aligned to its top.
		if ( rect.y < window.y )
		{
			SetVisibleWindowScroll( 0, rect.y - window.y );
		}
		else if ( rect.y + rect.dy > window.y + window.dy )
		{
			// An item below the window is brought up until its bottom meets the window's bottom,
			// but never past its top reaching the window's top. Example: window y 0, dy 100; item
			// y 150, dy 30 gives min(150, 80) = 80. With dy 300 instead, it gives 150.
			SetVisibleWindowScroll( 0, Math.Min( rect.y - window.y, rect.y + rect.dy - window.y - window.dy ) );
		}
	}

	// moves the visible window by dx, dy, kept inside the total body
	public void SetVisibleWindowScroll( int dx, int dy )
	{
		JListLayout l = m_cLayout;
		AARect window = l.m_sVisibleBodyBRect;
		AARect total = l.m_sTotalBodyBRect;

		// The old window rect is kept on the layout before moving.
		l.m_sOldVisibleBodyBRect.RectSet( window );
		// The window's position is clamped so it stays inside the total body. Example: body y 0,
		// dy 500 and window dy 100 limit y to 0 through 400. A window taller than the body ends at
		// the body's top.
		window.RectSetLocation( Math.Max( total.x, Math.Min( window.x + dx, total.x + total.dx - window.dx ) ),
		                       Math.Max( total.y, Math.Min( window.y + dy, total.y + total.dy - window.dy ) ) );
		// Only an actual move repositions the scroll tab, marks all items and shared backgrounds
		// for redraw, and moves the selector.
		if ( !window.RectsAreEqual( l.m_sOldVisibleBodyBRect ) )
		{
			l.SetScrollTabBRectLocations();
			l.m_cScrollTabObject.m_nFlags |= JGraphicalObject.REDRAW_GOF;
			foreach ( JItem item in m_pItems )
			{
				RedrawItem( item );
			}
			foreach ( MultiItemBgObjectInfo info in l.m_pBgObjects )
			{
				info.m_pBgObject.m_nFlags |= JGraphicalObject.REDRAW_GOF;
			}
			SetSelectionBRects();
		}
	}

	// a line or a page up or down
	public void SetVisibleWindowUpDownScroll( bool page, int dir )
	{
		JListLayout l = m_cLayout;
		// A line is the normal font height plus the item separation; the font height counts as 0
		// when there is no draw text. A page is the visible body height.
		int lineHeight = ( l.m_pNormalFieldDrawText != null ? l.m_pNormalFieldDrawText.getFontHeight() : 0 ) + l.m_nItemSeparation;
		int scroll = dir * ( page ? l.m_sBodyBRect.dy : lineHeight );

		if ( ( l.m_nOptions & JListLayout.ENABLE_FAST_SCROLLING_OPTION ) != 0 )
		{
			// The step timer restarts only when no fast scroll is pending, so the first step's
			// elapsed time counts from this request.
			if ( l.m_nVisWinYScroll == 0 )
			{
				m_nLastFastScrollTime = l.m_cAnimTimer.Time( false );
			}
			l.m_nVisWinYScroll += scroll;
		}
		else
		{
			SetVisibleWindowScroll( 0, scroll );
		}
	}

	public int GetWindowYScrollFromTabYScroll( int tabYScroll )
	{
		JListLayout l = m_cLayout;
		int tabScrollSpace = l.m_cScrollTrackObject.m_sBRect.dy - l.m_cScrollTabObject.m_sBRect.dy;

		// Maps tab travel onto window travel in proportion. Example: track 200 and tab 40 leave
		// 160; body 1000 and visible 200 leave 800; moving the tab by 40 scrolls the window by
		// 200. A tab as tall as the track gives 0.
		return tabScrollSpace > 0 ? tabYScroll * ( l.m_sTotalBodyBRect.dy - l.m_sBodyBRect.dy ) / tabScrollSpace : 0;
	}
}
