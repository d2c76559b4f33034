/*
 * Builds and styles JList instances: sets fonts and text colors, loads frame, board and divider
 * images once and caches them, and fills the list layout's title, scroll bar, selector, arrow,
 * overlay and border objects from image ids and data. Backgrounds come from CreateAndSetBgObject,
 * which draws on static pools shared by every helper. The common item and multi item background
 * styles chosen in CreateList stay in the helper, and later AppendItem and AppendMultiItemBgObject
 * calls with NO_LS fall back to them. Motion methods turn a motion type into speeds and stagger
 * delays over items, title, selectors and arrows, then reset the list's animation and motion.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class JListHelper
{
	/// <summary>
	/// NO_LS means no background. In the append methods it also means "use the common style".
	/// </summary>
	public const int BOARD_LS						= 0;
	public const int WOOD_FRAME_SOLID_WOOD_BG_LS	= 1;
	public const int PAPER_FRAME_SOLID_PAPER_BG_LS	= 2;
	public const int NO_LS							= 3;
	
	/// <summary>
	/// Every move-in type is below MOVE_OUT_TO_TOP; the motion methods rely on that order to tell
	/// moving in from moving out.
	/// </summary>
	public const int MOVE_IN_FROM_TOP				= 0;
	public const int MOVE_IN_FROM_BOTTOM			= 1;
	public const int MOVE_IN_FROM_LEFT				= 2;
	public const int MOVE_IN_FROM_RIGHT				= 3;
	public const int MOVE_IN_FROM_LEFT_AND_RIGHT	= 4;
	public const int MOVE_OUT_TO_TOP				= 5;
	public const int MOVE_OUT_TO_BOTTOM				= 6;
	public const int MOVE_OUT_TO_LEFT				= 7;
	public const int MOVE_OUT_TO_RIGHT				= 8;
	public const int MOVE_OUT_TO_LEFT_AND_RIGHT		= 9;
	
	/// <summary>
	/// Rewritten by every CreateList call, so one helper follows the last list it created.
	/// </summary>
	private int m_eListStyle;
	private int m_eCommonItemBgStyle;
	private int m_eCommonMultiItemBgStyle;
	
	/// <summary>
	/// Loaded on first use by CheckLoadImages or CreateDividerObject and kept until DeleteImages.
	/// </summary>
	private AAImage						m_pHorzBoardImage;
	private AAImage						m_pVertBoardImage;
	private AAImage						m_pWoodFrameImage;
	private AAImage						m_pWoodBgImage;
	private AAImage						m_pPaperFrameImage;
	private AAImage						m_underlineImage;
	/// <summary>
	/// Static pools shared by all helper instances. The horizontal board pool is used only for
	/// backgrounds on the list background layer.
	/// </summary>
	private static List<JGraphicalObject>	m_horzBoardPool		= new List<JGraphicalObject>();
	private static List<JGraphicalObject>	m_vertBoardPool		= new List<JGraphicalObject>();
	private static List<JGraphicalObject>	m_woodFramePool		= new List<JGraphicalObject>();
	private static List<JGraphicalObject>	m_paperFramePool	= new List<JGraphicalObject>();
		
	public JListHelper()
	{
		m_pHorzBoardImage	= null;
		m_pVertBoardImage	= null;
		m_pWoodFrameImage	= null;
		m_pWoodBgImage		= null;
		m_pPaperFrameImage	= null;
		m_underlineImage	= null;

		m_eListStyle				= JListHelper.NO_LS;
		m_eCommonItemBgStyle		= JListHelper.NO_LS;
		m_eCommonMultiItemBgStyle	= JListHelper.NO_LS;
	}

	public void DeleteImages()
	{
		// Only the references are dropped; the next use loads the images again.
		m_pHorzBoardImage	= null;
		m_pVertBoardImage	= null;
		m_pWoodFrameImage	= null;
		m_pWoodBgImage		= null;
		m_pPaperFrameImage	= null;
		m_underlineImage	= null;
	}

	public void SetTitleData(JList list, object title, int titleBgStyle, int options = 0, bool useLargeFontForTitle = true, AADrawText smallFontDrawText = null, AADrawText largeFontDrawText = null, int titleMaxWidth = -1)
	{
		if(smallFontDrawText == null) smallFontDrawText	= AGR.get().m_pFonts.Get("SMALL");
        if(largeFontDrawText == null) largeFontDrawText = AGR.get().m_pFonts.Get("LARGE");

		// The old title background and title object are released before any replacement, including
		// when title is null.
		if(list.m_cLayout.m_pTitleBgObject != null)
			list.m_cLayout.m_pTitleBgObject.ReleaseObject(false);
		list.m_cLayout.m_cTitleObject.ReleaseObject(false);
		
		if(titleBgStyle != NO_LS)
		{
			// Title backgrounds always use the horizontal board when the style is BOARD_LS. Option
			// bit 262144 selects the wider margins.
			list.m_cLayout.m_pTitleBgObject = CreateAndSetBgObject(titleBgStyle,
																	true,
                                                                    (options & 262144) != 0,
																	false,
																	null,
																    "List Bg Layer", 1);
		}
		
		if(title != null)
		{
            // A string or char array becomes a text title in the large or small font, with board
            // text colors over a board background.
            if(title is string || title is char[])
			{
				AATextColors titleTextColors = Dfn.DEFAULT_TITLE_TEXT_COLORS;
				if(titleBgStyle == BOARD_LS) titleTextColors = Dfn.LIGHT_HORZ_BOARD_TITLE_TEXT_COLORS;
                // The title object is replaced by a pooled or new text object instead of being
                // rewritten.
                list.m_cLayout.m_cTitleObject = JGraphicalObject.ReuseOrCreateTextObject(title,
																							0, -1,
                                                                                            useLargeFontForTitle ? largeFontDrawText : smallFontDrawText,
                                                                                            titleTextColors,
																							0,
																					        "List Fg Layer", 3,
																							JList.m_textPool,
																							true,
																							titleMaxWidth);
			}
			else
			{
				// Any other title is unboxed as an int image id; a boxed value of another type
				// throws InvalidCastException.
				list.m_cLayout.m_cTitleObject.SetImageData((int)title,
															1, 1, 0,
															"List Fg Layer", 3,
															0, 0, null);
            }
        }
	}

	public JList CreateList(AARect windowBRect, IDrawable pDrawable,
                            int selectorType = 2,
                            object title = null,
                            int listStyle = JListHelper.NO_LS,
                            int titleBgStyle = NO_LS,
                            int scrollBarBgStyle = NO_LS,
                            int commonMultiItemBgStyle = NO_LS,
                            int commonItemBgStyle = NO_LS,
                            int options = 0,
                            bool useLargeFontForTitle = true,
                            AADrawText smallFontDrawText = null,
                            int titleMaxWidth = -1,
                            string selectButtonOverlayText = null)
    {
		// The title always uses the LARGE font as its large font; only the small font can be
		// supplied.
		AADrawText			titleFont			= AGR.get().m_pFonts.Get("LARGE");
		JList				list_inst;

		if(smallFontDrawText == null) smallFontDrawText	= AGR.get().m_pFonts.Get("SMALL");

        list_inst = new JList(windowBRect, pDrawable, selectorType);
		// Defaults come first. The list style, then the common multi item style, then the common
		// item style each overwrite some of these colors, so the last one applied wins. Example: a
		// wood list with BOARD_LS item backgrounds ends with light board normal colors and dark
		// board selected colors.
		list_inst.SetDrawTextAndTextColors(smallFontDrawText,
											smallFontDrawText,
											Dfn.DEFAULT_LIST_FIELD_TEXT_COLORS,
											Dfn.LIST_FIELD_TEXT_COLORS_2,
											Dfn.DEFAULT_LIST_SELECTED_FIELD_TEXT_COLORS,
                                            Dfn.DEFAULT_LIST_UNSELECTABLE_FIELD_TEXT_COLORS,
											Dfn.DEFAULT_LIST_FIELD_TEXT_COLORS);
		m_eListStyle			= listStyle;
		if(m_eListStyle == WOOD_FRAME_SOLID_WOOD_BG_LS)
		{
			list_inst.m_cLayout.m_cNormalFieldTextColors1	= Dfn.WOOD_NORMAL_TEXT_COLORS;
			list_inst.m_cLayout.m_cTitleFieldTextColors		= Dfn.WOOD_TITLE_TEXT_COLORS;
			list_inst.m_cLayout.m_cSelectedFieldTextColors	= Dfn.WOOD_SELECTED_TEXT_COLORS;
		}
		else if(m_eListStyle == PAPER_FRAME_SOLID_PAPER_BG_LS)
		{
			list_inst.m_cLayout.m_cNormalFieldTextColors1	= Dfn.PAPER_NORMAL_TEXT_COLORS;
			list_inst.m_cLayout.m_cTitleFieldTextColors		= Dfn.PAPER_TITLE_TEXT_COLORS;
		}
		SetListStyle(list_inst, listStyle, options);
		
		SetTitleData(list_inst, title, titleBgStyle, options, useLargeFontForTitle, smallFontDrawText, titleFont, titleMaxWidth);
		
		if(scrollBarBgStyle != NO_LS)
		{
			list_inst.m_cLayout.m_pScrollBarBgObject = CreateAndSetBgObject(scrollBarBgStyle,
																				false,
																				false,
																				false,
																				null,
                                                                                "List Bg Layer", 1);
		}
		
		// Option bit 256 gives the scroll bar its images, bits 512 or 1024 give the field choice
		// arrows theirs, and bit 2048 adds the lock and select overlay.
		if((options & 256) != 0)
			SetScrollBarObjects(list_inst);
		SetSelectorObjects(list_inst, selectorType);
		if((options & 512) != 0 || (options & 1024) != 0)
			SetFieldChoiceArrowObjects(list_inst, options);
		
		if((options & 2048) != 0)
		{
			list_inst.m_cLayout.m_cLockObject.SetImageData(114,
												   2, 1, 0,
												   "List Overlay Layer", 4,
												   0, 0, null);
			
			JGraphicalObject selectBgObject = CreateAndSetBgObject(BOARD_LS, true, false, false, null, "List Overlay Layer", 1);
			list_inst.m_cLayout.m_selectBgObject = selectBgObject;
			list_inst.m_cLayout.m_selectObject.SetTextData(selectButtonOverlayText,
				0, -1,
				AGR.get().m_pFonts.Get("SMALLER_3"),
				Dfn.SELECT_BUTTON_OVERLAY_TEXT_COLORS,
				0,
				"List Overlay Layer", 4,
				null, true);
			
			// adjust margins (which larger texts may not fit in)
			
			float width = list_inst.m_cLayout.m_selectObject.m_sBRect.dx * 0.35f + 144f;
			width /= 1.3f;
			
			selectBgObject.SetMargins((int)width, (int)width, 0, 0);
			selectBgObject.SetBRectDimensions(list_inst.m_cLayout.m_selectObject.m_sBRect.dx,
											  list_inst.m_cLayout.m_selectObject.m_sBRect.dy);
			
			selectBgObject.TriggerScale(0, 0.65f, 0);
			// The horizontal board image is already loaded here, because the BOARD_LS background
			// above loads it; this stores its last frame index.
			selectBgObject.m_nDataParm3 = m_pHorzBoardImage.GetNumFrames() - 1;
		}
		
		m_eCommonMultiItemBgStyle = commonMultiItemBgStyle;
		if(m_eCommonMultiItemBgStyle == JListHelper.WOOD_FRAME_SOLID_WOOD_BG_LS)
		{
			list_inst.m_cLayout.m_cNormalFieldTextColors1 = Dfn.WOOD_NORMAL_TEXT_COLORS;
		}
		else if(m_eCommonMultiItemBgStyle == JListHelper.PAPER_FRAME_SOLID_PAPER_BG_LS)
		{
			list_inst.m_cLayout.m_cNormalFieldTextColors1 = Dfn.PAPER_NORMAL_TEXT_COLORS;
		}

		m_eCommonItemBgStyle			= commonItemBgStyle;
		if(m_eCommonItemBgStyle != JListHelper.NO_LS)
		{
			// Any common item background style sets the item separation to 24.
			list_inst.m_cLayout.m_nItemSeparation = 24;
			if(m_eCommonItemBgStyle == JListHelper.BOARD_LS)
			{
				list_inst.m_cLayout.m_cNormalFieldTextColors1	= Dfn.LIGHT_HORZ_BOARD_NORMAL_TEXT_COLORS;
				list_inst.m_cLayout.m_cSelectedFieldTextColors	= Dfn.DARK_HORZ_BOARD_TEXT_COLORS;
			}
		}

		if((options & 4096) != 0)
			list_inst.m_cLayout.m_pTitleDividerObject = CreateDividerObject();

		// The options are applied last, so all the objects above are set before the layout sees
		// them.
		list_inst.SetOptions(options);
		return list_inst;
	}

	public void SetScrollBarObjects(JList list)
	{
		// Both scroll arrows, the track and the tab are always set together, each with its own
		// image id and layer order.
		list.m_cLayout.m_cScrollUpArrowObject.SetImageData(1060,
															1, 1, 0,
															"List Fg Layer", 3,
															0, 0, null);
		list.m_cLayout.m_cScrollDownArrowObject.SetImageData(107,
																1, 1, 0,
																"List Fg Layer", 3,
																0, 0, null);

		list.m_cLayout.m_cScrollUpArrowObject.SetFlags(64);
		list.m_cLayout.m_cScrollDownArrowObject.SetFlags(128);
		
		list.m_cLayout.m_cScrollTrackObject.SetImageData(108,
															1, 1, 536870912,
															"List Fg Layer", 2,
															0, 0, null);
		list.m_cLayout.m_cScrollTabObject.SetImageData(109,
														1, 3, 536870912,
														"List Fg Layer", 3,
														0, 0, null);
	}

	public void SetFieldChoiceArrowObjects(JList list, int options)
	{
		// Bit 1024 selects one pair of arrow images and otherwise the other pair is used; both
		// pairs go on the overlay layer.
		if((options & 1024) != 0)
		{
			list.m_cLayout.m_cFieldChoiceLeftArrowObject.SetImageData(110,
																		1, 1, 0,
																		"List Overlay Layer", 3,
																		0, 0, null);
			list.m_cLayout.m_cFieldChoiceRightArrowObject.SetImageData(111,
																		1, 1, 0,
																		"List Overlay Layer", 3,
																		0, 0, null);
		}
		else
		{
			list.m_cLayout.m_cFieldChoiceLeftArrowObject.SetImageData(112,
																		1, 1, 0,
																		"List Overlay Layer", 3,
																		0, 0, null);
			list.m_cLayout.m_cFieldChoiceRightArrowObject.SetImageData(113,
																		1, 1, 0,
																		"List Overlay Layer", 3,
																		0, 0, null);
		}
		list.m_cLayout.m_cFieldChoiceLeftArrowObject.SetFlags(16);
		list.m_cLayout.m_cFieldChoiceRightArrowObject.SetFlags(32);
	}

	public void SetSelectorObjects(JList list, int selectorType)
	{
		// Type 0 sets one animated selector and type 1 sets two; any other type leaves the
		// selector objects as they were.
		if(selectorType == 0 || selectorType == 1)
		{
			list.m_cLayout.m_cSelectorObject1.SetImageData(95,
															6, 1, 0,
															"List Overlay Layer", 3,
															0, 0, null);
			list.m_cLayout.m_cSelectorObject1.SetAnimation(0, 100, 6, 0, 0, true);

			if(selectorType == 1)
			{
				list.m_cLayout.m_cSelectorObject2.SetImageData(95,
																6, 1, 0,
																"List Overlay Layer", 3,
																0, 0, null);
				list.m_cLayout.m_cSelectorObject2.SetAnimation(0, 100, 6, 0, 0, true);
			}
		}
	}

	public void CheckLoadImages(int style, bool useHorzBoard)
	{
		// Each image is loaded only while its reference is null. BOARD_LS loads the horizontal or
		// the vertical board image, depending on the flag; NO_LS loads nothing.
		switch(style)
		{
			case BOARD_LS + 0:
				if(useHorzBoard)
				{
					if(m_pHorzBoardImage == null) m_pHorzBoardImage = AAImage.LoadImage(116, 4, 3);
				}
				else
				{
					if(m_pVertBoardImage == null) m_pVertBoardImage = AAImage.LoadImage(117, 1, 3);
				}
				break;
			case WOOD_FRAME_SOLID_WOOD_BG_LS:
				if(m_pWoodFrameImage == null) m_pWoodFrameImage = AAImage.LoadImage(118, 1, 9);
				if(m_pWoodBgImage == null) m_pWoodBgImage = AAImage.LoadImage(119, 1, 1);
				break;
			case PAPER_FRAME_SOLID_PAPER_BG_LS:
				if(m_pPaperFrameImage == null) m_pPaperFrameImage = AAImage.LoadImage(120, 1, 9);
				break;
			default:
				break;
		}
	}
	
	public void SetListBaseBgObjects(JList list, int options, object data, int properties)
	{
		// The body and subtitle base backgrounds always get the given data. Option bits 4 or 8
		// clear the title base, and bits 16 or 32 clear the scroll bar base.
		list.m_cLayout.m_cBodyBaseBgObject.SetData(data, 0, 0, 0,
													properties, 
													null, 0, 0, 0, null);
		if((options & 4) != 0 || (options & 8) != 0)
		{
			list.m_cLayout.m_cTitleBaseBgObject.SetData(null, 0, 0, 0,
				                                        0, 
				                                        null, 0, 0, 0, null);
		}
		else
		{
			list.m_cLayout.m_cTitleBaseBgObject.SetData(data, 0, 0, 0,
				properties, 
				null, 0, 0, 0, null);
		}
		list.m_cLayout.m_cSubtitleBaseBgObject.SetData(data, 0, 0, 0,
													   properties, 
													   null, 0, 0, 0, null);
		if((options & 16) != 0 || (options & 32) != 0)
		{
			list.m_cLayout.m_cScrollBarBaseBgObject.SetData(null, 0, 0, 0,
				0, 
				null, 0, 0, 0, null);
		}
		else
		{
			list.m_cLayout.m_cScrollBarBaseBgObject.SetData(data, 0, 0, 0,
				properties, 
				null, 0, 0, 0, null);
		}
	}
	
	public void SetListStyle(JList list, int style, int options)
	{
		// The horizontal board image is loaded even for BOARD_LS, although that style sets no
		// border here.
		CheckLoadImages(style, true);

		switch(style)
		{
		case WOOD_FRAME_SOLID_WOOD_BG_LS:
			// Only the wood and paper styles set a border; other styles leave it unchanged.
			list.m_cLayout.m_cBorderObject.SetData(m_pWoodFrameImage, 20, 28, 0, 805306372, 
													"List Frame Layer", 0, 0, 0, null);
			break;
		case PAPER_FRAME_SOLID_PAPER_BG_LS:
			list.m_cLayout.m_cBorderObject.SetData(m_pPaperFrameImage, 0, 36, 0, 805306372, 
													"List Frame Layer", 0,
													0, 0, null);
			break;
		default:
			break;
		}
	}
	
	public int GetListStyle()
	{
		return m_eListStyle;
	}

	public JGraphicalObject CreateAndSetBgObject(int style,
												 bool useHorzBoard,
												 bool useWideHorzBoardMagins,
                                                 bool setAnimation,
                                                 System.Nullable<Color> color = null,
                                                 string sortingLayerName = "List Bg Layer",
                                                 int sortingOrder = 1)
    {
		// Every caller in this class passes only a board, wood or paper style, because each
		// filters out NO_LS before calling.
		JGraphicalObject	bgObject	= null;

		CheckLoadImages(style, useHorzBoard);
		switch(style)
		{
		case BOARD_LS:
			{
				if(useHorzBoard)
				{
                    bgObject = JGraphicalObject.ReuseOrCreateDataObject(m_pHorzBoardImage,
                                                                        0, 0, 0, 268435460,
                                                                        sortingLayerName, sortingOrder,
                                                                        0, 0, sortingLayerName == "List Bg Layer" ? m_horzBoardPool : null);
					if(setAnimation)
						bgObject.SetAnimation(0, 100, 4, 2, 0, false);
					
					// Horizontal boards get left and right margins only, 108 or 136 on each side.
					int margin = 108;
					if(useWideHorzBoardMagins)
						margin = 136;
					bgObject.SetMargins(margin, margin, 0, 0);
				}
				else
				{
                    bgObject = JGraphicalObject.ReuseOrCreateDataObject(m_pVertBoardImage,
                                                                        0, 0, 0, 536870916,
                                                                        sortingLayerName, sortingOrder,
                                                                        0, 0, m_vertBoardPool);
					// ONLY TOP AND BOTTOM MARGINS
					bgObject.SetMargins(0, 0, 
									28, 28);
				}
			}
			break;
		case WOOD_FRAME_SOLID_WOOD_BG_LS:
            bgObject = JGraphicalObject.ReuseOrCreateDataObject(m_pWoodFrameImage, 0, 0, 0,
                                                                805306372,
                                                                sortingLayerName, sortingOrder,
                                                                0, 0, m_woodFramePool);
			bgObject.SetMargins(36, 36, 
							  36, 36);
			break;
		case PAPER_FRAME_SOLID_PAPER_BG_LS:
            bgObject = JGraphicalObject.ReuseOrCreateDataObject(m_pPaperFrameImage, 0, 0, 0,
                                                                805306372,
                                                                sortingLayerName, sortingOrder,
                                                                0, 0, m_paperFramePool);
			bgObject.SetMargins(36, 36, 
							  32, 32);
			break;
		}

		// A given color is applied as is; otherwise SetRandomColor is called with 32.
		if(color.HasValue) 
	        bgObject.SetGameObjectColor(color.Value);
		else
	        bgObject.SetRandomColor(32);
		return bgObject;
	}

	public JGraphicalObject CreateDividerObject()
	{
		// The underline image is cached, but each call creates a new, unpooled divider object.
		if(m_underlineImage == null) m_underlineImage = AAImage.LoadImage(6902, 1, 3);

		var divider = new JGraphicalObject();
		
		divider.SetData(m_underlineImage, 0, 0, 0, 268435460,
			                                    "List Fg Layer", 3, 0, 0, null);
		
		return divider;
	}

	public void AppendItem(JList list, int properties, int bgStyle = JListHelper.NO_LS, Color? bgColor = null)
	{
		JGraphicalObject	bgObject	= null;
		
		// NO_LS falls back to the common item style. Item backgrounds are animated horizontal
		// boards and take the given color or a random one.
		if(bgStyle == JListHelper.NO_LS) 
			bgStyle = m_eCommonItemBgStyle;
		if(bgStyle != JListHelper.NO_LS)
			bgObject = CreateAndSetBgObject(bgStyle, true, false, true, bgColor);
		
		list.AppendItem(properties, bgObject);
	}
	
	public void AppendItemWithBasicTextField(JList list,
											 int itemproperties, int bgStyle,
											 int fieldproperties, object text,
											 AATextColors textColors = null,
											 int  maxWidth = -1, int maxHeight = -1)
	{
		// The text field uses the whole text and the layout's normal draw text.
		AppendItem(list, itemproperties, bgStyle);
		list.AppendBasicTextField(fieldproperties, text, 0, -1, null, textColors, maxWidth, maxHeight);
	}

	public void AppendMultiItemBgObject(JList list, int firstItem, int lastItem)
	{
		AppendMultiItemBgObject(list, firstItem, lastItem, JListHelper.NO_LS);
	}
	
	public void AppendMultiItemBgObject(JList list, int firstItem, int lastItem, int style)
	{
		JGraphicalObject	bgObject	= null;
		
		// When both the given and common styles are NO_LS, no background is created and nothing is
		// appended.
		if(style == JListHelper.NO_LS) 
			style	= m_eCommonMultiItemBgStyle;
		if(style != JListHelper.NO_LS)
		{
			bgObject = CreateAndSetBgObject(style, true, false, false);
			list.AppendMultiItemBgObject(firstItem, lastItem, bgObject);
		}
	}

	public void AppendTextFieldTitle(JList list, int properties, object text)
	{
		AppendTextFieldTitle(list, properties, text, 0, -1);
	}
	
	public void AppendTextFieldTitle(JList list, int properties, object text, int textOffset, int textLength)
	{
		JGraphicalObject	dividerObject	= null;
		
		// With option bit 16384, one divider is added per title in the same order, so SetBRects
		// can pair them by index.
		if((list.m_cLayout.m_nOptions & 16384) != 0)
		{
			dividerObject =  CreateDividerObject();
			list.m_cLayout.m_pFieldTitleDividerObjects.Add(dividerObject);
		}
		// dividerObject may be null if the divider option is not used
		list.AppendTextFieldTitle(properties, text, textOffset, textLength);
	}

	public int GetXSpeedFromMotionType(int motionType)
	{
		int		xSpeed	= 0;
		
		// Positive x goes with moving in from the left, moving out to the right and moving out
		// left and right; negative x goes with the mirror types. The two left-and-right types get
		// opposite starting signs.
		switch(motionType)
		{
			case JListHelper.MOVE_IN_FROM_LEFT + 0:
			case JListHelper.MOVE_OUT_TO_RIGHT + 0:
			case JListHelper.MOVE_OUT_TO_LEFT_AND_RIGHT + 0:
				xSpeed = 684;
				break;
			case JListHelper.MOVE_IN_FROM_RIGHT + 0:
			case JListHelper.MOVE_IN_FROM_LEFT_AND_RIGHT + 0:
			case JListHelper.MOVE_OUT_TO_LEFT + 0:
				xSpeed = -684;
				break;
			default:
				break;
		}
		
		return xSpeed;
	}
	
	public int GetYSpeedFromMotionType(int motionType)
	{
		int		ySpeed	= 0;
		
		// Moving in from the top or out to the bottom gets positive y; moving in from the bottom
		// or out to the top gets negative y. Horizontal types get 0.
		switch(motionType)
		{
			case JListHelper.MOVE_IN_FROM_TOP + 0:
			case JListHelper.MOVE_OUT_TO_BOTTOM + 0:
				ySpeed = 684;
				break;
			case JListHelper.MOVE_IN_FROM_BOTTOM + 0:
			case JListHelper.MOVE_OUT_TO_TOP + 0:
				ySpeed = -684;
				break;
			default:
				break;
		}
		
		return ySpeed;
	}
	
	public void SetItemMotion(JList list, int motionType,
							  bool isFgMotion = true, // or it's background motion
							  bool resetAnimationAndMotion = true,
							  int firstItem = 0, int lastItem = -1,
							  int easeFunction = 38, int duration = 500,
							  int initialDelay = 0, int delayIncrement = 50,
							  int selectedItem = -1, int[] selectedItemDelay = null)
	{
		int		itemIndex, delay, startIndex, endIndex, indexAdjust;
		int		xSpeed			= GetXSpeedFromMotionType(motionType);
		int		ySpeed			= GetYSpeedFromMotionType(motionType);
		bool	objectsMovingIn	= (motionType < JListHelper.MOVE_OUT_TO_TOP);
		AARect	prevVisibleBRect	= null;
		AARect	visibleBRect;

		list.m_objectsMovingIn	= objectsMovingIn;

		if(lastItem < 0) 
			lastItem = list.GetNumItems() - 1;
		// These two types walk from the last item down to the first; all others walk upwards. A
		// lastItem below 0 means the last item.
		if(motionType == JListHelper.MOVE_IN_FROM_TOP + 0 || motionType == JListHelper.MOVE_OUT_TO_BOTTOM + 0)
		{
			startIndex	= lastItem;
			endIndex 	= firstItem - 1;
			indexAdjust	= -1;
		}
		else
		{
			startIndex	= firstItem;
			endIndex 	= lastItem + 1;
			indexAdjust	= 1;
		}
		delay 				= initialDelay;
		if(isFgMotion)
		{
			list.m_maxObjectMotionDelay		= delay;
		}
		
		for(itemIndex = startIndex; itemIndex != endIndex; itemIndex += indexAdjust)
		{
			visibleBRect	= list.ItemAt(itemIndex).m_sBRect;
			// Items outside the window and separators get no motion and do not advance the delay.
			if(!list.ItemIsInWindow(itemIndex) || list.ItemIsASeparator(itemIndex)) continue;
			
			// Delay is increased for items that do not intersect the
			// previously moved item, i.e. are not adjacent to it.
			
			if(prevVisibleBRect != null && !prevVisibleBRect.RectIntersect(visibleBRect))
			{
				delay				+= delayIncrement;
				if(isFgMotion)
				{
					list.m_maxObjectMotionDelay		= delay;
				}
			}
			if(isFgMotion)
			{
				list.SetItemMotion(itemIndex, delay, xSpeed, ySpeed, objectsMovingIn, 
										easeFunction, duration);
				// The selected item's field choice arrows move with it and share its delay, which
				// is also reported through selectedItemDelay.
				if(itemIndex == selectedItem)
				{
					list.SetSelectorOrFCArrowMotion(false, 0, delay, xSpeed, ySpeed, objectsMovingIn, 
											   easeFunction, duration, true);
					list.SetSelectorOrFCArrowMotion(false, 1, delay, xSpeed, ySpeed, objectsMovingIn, 
											   easeFunction, duration, true);
					if(selectedItemDelay != null) selectedItemDelay[0] = delay;
				}
			}
			else
			{
				list.SetItemBgMotion(itemIndex, delay, xSpeed, ySpeed, objectsMovingIn, 
										   easeFunction, duration);
			}
			if(motionType == JListHelper.MOVE_IN_FROM_LEFT_AND_RIGHT + 0 || motionType == JListHelper.MOVE_OUT_TO_LEFT_AND_RIGHT + 0)
			{
				// For left-and-right types, the x direction flips after each moved item, so items
				// alternate sides.
				xSpeed					*= -1;
			}
			prevVisibleBRect				= visibleBRect;

		} // END for each item in the list
		
		if(resetAnimationAndMotion) 
			list.ResetObjectAnimationAndMotion();
	}
	
	public void SetSelectorsOrFCArrowsMotion(JList list, bool setSelectors, int motionType, bool resetAnimationAndMotion = true,
												   int easeFunction = 18, int duration = 500,
												   int initialDelay = 400, int delayIncrement = 0)
	{
		int				xSpeed			= GetXSpeedFromMotionType(motionType);
		int				ySpeed			= GetYSpeedFromMotionType(motionType);
		bool			objectsMovingIn	= (motionType < JListHelper.MOVE_OUT_TO_TOP);
		
		if(setSelectors)
		{
			// The second selector or right arrow starts at initialDelay; the first or left one
			// follows after delayIncrement, mirrored for left-and-right types. Neither is grouped
			// with the selected item.
			list.SetSelectorOrFCArrowMotion(true, 1, initialDelay, xSpeed, ySpeed, objectsMovingIn, 
											   easeFunction, duration, false);
			if(motionType == JListHelper.MOVE_IN_FROM_LEFT_AND_RIGHT + 0 || motionType == JListHelper.MOVE_OUT_TO_LEFT_AND_RIGHT + 0)
			{
				xSpeed			*= -1;
			}
			list.SetSelectorOrFCArrowMotion(true, 0, initialDelay + delayIncrement, xSpeed, ySpeed, objectsMovingIn, 
											   easeFunction, duration, false);
		}
		else
		{
			list.SetSelectorOrFCArrowMotion(false, 1, initialDelay, xSpeed, ySpeed, objectsMovingIn, 
					easeFunction, duration, false);
			if(motionType == JListHelper.MOVE_IN_FROM_LEFT_AND_RIGHT + 0 || motionType == JListHelper.MOVE_OUT_TO_LEFT_AND_RIGHT + 0)
			{
				xSpeed			*= -1;
			}
			list.SetSelectorOrFCArrowMotion(false, 0, initialDelay + delayIncrement, xSpeed, ySpeed, objectsMovingIn, 
					easeFunction, duration, false);
		}
		
		if(resetAnimationAndMotion) 
			list.ResetObjectAnimationAndMotion();
	}

	public void SetTitleMotion(JList list, int motionType, bool isFgMotion = true,
							  bool resetAnimationAndMotion = true,
							  int easeFunction = 38, int duration = 500,
							  int initialDelay = 0)
	{
		int		xSpeed			= GetXSpeedFromMotionType(motionType);
		int		ySpeed			= GetYSpeedFromMotionType(motionType);
		bool	objectsMovingIn	= (motionType < JListHelper.MOVE_OUT_TO_TOP);
		
		// Foreground moves the title, its divider and field titles; background moves the title
		// background, border, scroll bar and shared backgrounds.
		if(isFgMotion)
			list.SetTitleMotion(initialDelay, 
					xSpeed, ySpeed, objectsMovingIn, 
					easeFunction, duration);
		else
			list.SetTitleBgMotion(initialDelay, 
					xSpeed, ySpeed, objectsMovingIn, 
					easeFunction, duration);
		
		if(resetAnimationAndMotion)
			list.ResetObjectAnimationAndMotion();
	}

	public void ReverseAllMotion(JList list, bool reverseDelays = true,
								 int selectedItem = -1, int selectedItemDelay = 0,
								 bool resetMotion = true)
	{
		int		itemIndex;
		
		// The direction flag is flipped before reversing, so it matches the reversed motion.
		list.m_objectsMovingIn	= !list.m_objectsMovingIn;

		list.ReverseTitleAndBgMotion();
		for(itemIndex = 0; itemIndex < list.GetNumItems(); itemIndex++)
		{
			// Invisible items are skipped. The selected item keeps the given delay without
			// reversed delays; the others pass -1 and may reverse their delays.
			if(!list.ItemIsVisible(itemIndex)) continue;
			if(itemIndex == selectedItem)
				list.ReverseItemAndBgMotion(itemIndex, selectedItemDelay, false);
			else
				list.ReverseItemAndBgMotion(itemIndex, -1, reverseDelays);
			// Each reversed item also stops pulsing and scales back down.
			list.SetItemAndBgPulse(itemIndex, false);
			list.TriggerItemAndBgScale(itemIndex, false);
		}
		// The selectors and arrows get the selected item's delay only when a selected item was
		// given, and -1 otherwise.
		list.ReverseSelectorsAndFCArrowsMotion(selectedItem >= 0 ? selectedItemDelay : -1);

		if(resetMotion)
			list.ResetObjectAnimationAndMotion();
	}

	public void SetItemPulse(JList list, bool set)
	{
		int		itemIndex;

		for(itemIndex = 0; itemIndex < list.GetNumItems(); itemIndex++)
		{
			// The same items that get motion pulse: those in the window, excluding separators.
			if(!list.ItemIsInWindow(itemIndex) || list.ItemIsASeparator(itemIndex)) continue;
			list.SetItemAndBgPulse(itemIndex, set);
		}
	}
   
    public AAImage GetHorzBoardImage()
    {
        return m_pHorzBoardImage;
    }
};

/// <summary>
/// A background spanning items m_nFirstItem through m_nLastItem inclusive; JList.SetBRects
/// recomputes m_sBRect each time as the union of the placed items in that range.
/// </summary>
public class MultiItemBgObjectInfo
{
	public JGraphicalObject	m_pBgObject;
	public int				m_nFirstItem;
	public int				m_nLastItem;
	public AARect			m_sBRect;
	
	public MultiItemBgObjectInfo()
	{
		m_pBgObject					= null;
		m_nFirstItem = m_nLastItem	= 0;
		m_sBRect					= new AARect();
	}
	
	public void ReleaseObject()
	{
		// Both methods do nothing when no background object is set.
		if(m_pBgObject != null)
			m_pBgObject.ReleaseObject(false);
	}
	
	public void CheckSetGameObjectActive(bool active)
	{
		if(m_pBgObject != null)
			m_pBgObject.CheckSetGameObjectActive(active);
	}
};
