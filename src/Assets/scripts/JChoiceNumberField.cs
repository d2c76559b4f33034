/*
 * Shows a number or time, chosen between a minimum and a maximum, as a list field, optionally with
 * a star rating beside it. The constructor builds a text object, plus a stars object when
 * FIELD_SHOW_BEST_SCORE_STARS is set, and sizes the field rect once from the widest possible value
 * before showing the selected one. ScrollChoice clamps a step with GetNewSelectedChoice and hands
 * the result to SelectChoice, which rewrites the text through SetSelectedChoiceString and lays out
 * both objects again. Star counts are looked up with the group and level given to SetLevel, which
 * both default to 1.
 */
using System;

internal class JChoiceNumberField : JField 
{
        public const int MAX_NUM_CNF_CHARS = 100;

        /// <summary>
        /// Tested against m_nProperties to decide whether star characters are appended into the
        /// main text buffer, apart from the stars object.
        /// </summary>
        private const int FIELD_STARS_TEXT_MASK = 134217728; // without FIELD_SHOW_BEST_SCORE_STARS

        private TextInfo m_sTextInfo;
        private TextInfo m_starsTextInfo = null;
        public JGraphicalObject m_cObject;
        public JGraphicalObject m_starsObject = null;
        private int m_nMinChoice;
        private int m_nMaxChoice;
        private int m_nSelectedChoice;

        private int m_group;
        private int m_level;

    //------------------------------------------------------------------------

        public JChoiceNumberField(int type, int properties, JItem item, 
			                      int minChoice, int maxChoice, 
			                      int selectedChoice, 
			                      AADrawText drawText, 
			                      AATextColors colors) : 
	        base(type, properties, item)
        {
	        m_nMinChoice = minChoice;
	        m_nMaxChoice = maxChoice;
	        m_nSelectedChoice = selectedChoice;
            m_group = 1;
            m_level = 1;

	        // This buffer, with one char beyond MAX_NUM_CNF_CHARS, is reused for every later text
	        // change; it holds the ten digits when CheckMakePrerenderedText first runs on it.
	        char[] str = new char[MAX_NUM_CNF_CHARS+1];
	        Util.StrCpy(str, "1234567890");
	        if ((m_nProperties & FIELD_STARS_TEXT_MASK) != 0)
		        Util.AppendStarsToString(str, Dfn.LEADING_AND_TRAILING_SPACE_AND_PADDING);

	        m_sTextInfo = new TextInfo( str, 
							        0, 
							        -1, 
							        drawText, 
							        colors, 
							        -1, -1);
	        m_cObject = 
		        JGraphicalObject.ReuseOrCreateDataObject(m_sTextInfo, 
							                             0, 0, 0, // x, y, frame
							                             Dfn.GROBJ_IS_FG_OBJECT_BIT, // flags
							                             "List Fg Layer", 3, 0, 0, // depth, scale, angle
							                             JList.m_textPool);
	        m_cObject.CheckMakePrerenderedText( m_sTextInfo, null );

        if ((m_nProperties & Dfn.FIELD_SHOW_BEST_SCORE_STARS) != 0)
	    {
            char[] starsStr = new char[MAX_NUM_CNF_CHARS+1];
            Util.StrCpy(starsStr, Util.GetStarsString(0));
            m_starsTextInfo = new TextInfo( starsStr, 
							                0, 
							                -1, 
							                drawText, 
							                colors, 
							                -1, -1);
	        m_starsObject = 
		        JGraphicalObject.ReuseOrCreateDataObject(m_starsTextInfo, 
							                             0, 0, 0, // x, y, frame
							                             Dfn.GROBJ_IS_FG_OBJECT_BIT, // flags
							                             "List Fg Layer", 3, 0, 0, // depth, scale, angle
							                             JList.m_textPool);
	        m_starsObject.CheckMakePrerenderedText( m_starsTextInfo, null );
        }

        // The widest possible value is written and measured first, and m_sBRect is copied from it,
        // so the field rect keeps one size whatever choice is shown; only then is the selected
        // value written and measured again.
        SetMaxSelectedChoiceString();
        m_cObject.SetBRectDimensions(0,0);
        m_sBRect.RectSet(m_cObject.m_sBRect);
        SetSelectedChoiceString();
        m_cObject.SetBRectDimensions(0,0);
        m_cObject.m_nProperties |= Dfn.FIELD_CHOICE_OBJECT_BIT;
        if (m_starsObject != null)
            m_starsObject.m_nProperties |= Dfn.FIELD_CHOICE_OBJECT_BIT;
        }

    //------------------------------------------------------------------------

        public override void ReleaseObjects()
        {
	        base.ReleaseObjects();
	        // The base call releases the background object before this field's own objects.
	        m_cObject.ReleaseObject(false);
            if (m_starsObject != null)
                m_starsObject.ReleaseObject(false);
        }

    //------------------------------------------------------------------------

        public override void CheckSetGameObjectsActive(bool active)
        {
	        base.CheckSetGameObjectsActive(active);
	        m_cObject.CheckSetGameObjectActive(active);
            if (m_starsObject != null)
                m_starsObject.CheckSetGameObjectActive(active);
        }

            /// <summary>
            /// Fills the text buffer with a placeholder as wide as the largest value. Time fields
            /// format zero, passing whether the maximum reaches 10 minutes as Util.GetMinutes
            /// counts them. Other fields get maxChars '0' characters, where maxChars is the longer
            /// of the minimum's and maximum's character counts; for example, minimum 1 and maximum
            /// 250 give "000".
            /// </summary>
            public void SetMaxSelectedChoiceString()
        {
	        if ((m_nProperties & Dfn.FIELD_TIME_CHOICE_BIT) != 0)
		        Util.FormatTimeString(0, 
						        (Util.GetMinutes(m_nMaxChoice, Dfn.MINUTES_AROUND) >= 10), 
						        Dfn.FORMAT_TIME_STRING_TENTHS, 
						        (char[])m_sTextInfo.m_pText);
	        else
	        {
		       int minChoiceChars = Util.GetNumChars(m_nMinChoice);
		       int maxChoiceChars = Util.GetNumChars(m_nMaxChoice);
		       int maxChars = Math.Max(minChoiceChars, maxChoiceChars);
		        Util.StrSet((char[])m_sTextInfo.m_pText, '0', maxChars );
	        }
	        // The star suffix is part of the measured placeholder, so the field rect makes room
	        // for it.
	        if ((m_nProperties & FIELD_STARS_TEXT_MASK) != 0)
		        Util.AppendStarsToString((char[])m_sTextInfo.m_pText, Dfn.ONLY_SPACE_PADDING); 
        }

    //------------------------------------------------------------------------

        public void SetSelectedChoiceString()
        {
	        // Writes the selected value into the shared text buffer. When a stars object exists,
	        // its text is replaced by the star string for the count that the levels file reader
	        // returns for the current group and level: from best time for time fields, otherwise
	        // from minimum moves when FIELD_MOVES_CHOICE_BIT is set, else from high score.
	        if ((m_nProperties & Dfn.FIELD_TIME_CHOICE_BIT) != 0)
            {
		        Util.FormatTimeString(m_nSelectedChoice, 
						        false, 
						        Dfn.FORMAT_TIME_STRING_TENTHS, 
						        (char[])m_sTextInfo.m_pText);                
                // m_starsTextInfo exists only when FIELD_SHOW_BEST_SCORE_STARS was set at
                // construction, which is the same test as here.
                if ((m_nProperties & Dfn.FIELD_SHOW_BEST_SCORE_STARS) != 0)
                {
                    // set the number of best score stars for this time choice
                    int n = AGR.get().m_pLevelsFileReader.GetNumStarsFromBestTime(m_group, m_level, m_nSelectedChoice);
                    Util.StrCpy((char[])m_starsTextInfo.m_pText, Util.GetStarsString(n));
                }
	        }
	        else
	        {
		        // Plain decimal text written from index 0 of the buffer; for example, 42 becomes
		        // "42".
		        string tempChoice = m_nSelectedChoice.ToString(); 
        		Util.StrCpy( (char[])m_sTextInfo.m_pText, 0, tempChoice );
                if ((m_nProperties & Dfn.FIELD_SHOW_BEST_SCORE_STARS) != 0)
                {
                    int n;
                    if ((m_nProperties & Dfn.FIELD_MOVES_CHOICE_BIT) != 0) // minimum moves
                        n = AGR.get().m_pLevelsFileReader.GetNumStarsFromMinMoves(m_group, m_level, m_nSelectedChoice);
                    else // high score
                        n = AGR.get().m_pLevelsFileReader.GetNumStarsFromHiScore(m_group, m_level, m_nSelectedChoice);
                    
                    Util.StrCpy((char[])m_starsTextInfo.m_pText, Util.GetStarsString(n));                    
                }
	        }
	        if ((m_nProperties & FIELD_STARS_TEXT_MASK) != 0)
		        Util.AppendStarsToString((char[])m_sTextInfo.m_pText, 
						        Dfn.LEADING_AND_TRAILING_SPACE_BUT_NO_PADDING);

        }

    //------------------------------------------------------------------------

        public override void SetBRectLocations(AARect rect)
        {
	        // Alignment values are unpacked from m_nProperties with each mask-and-shift pair. The
	        // field rect is aligned inside the given rect and the text object inside the field
	        // rect. The stars object is then placed against the text object's rect with
	        // SET_BR_ANCHOR_RIGHT.
	        m_sBRect.RectAlignRect1InRect2(rect, 
						           (m_nProperties & Dfn.FIELD_HORIZONTAL_ALIGN_MASK) 
							           >> Dfn.FIELD_HORIZONTAL_ALIGN_SHIFT, 
						           (m_nProperties & Dfn.FIELD_VERTICAL_ALIGN_MASK) 
							           >> Dfn.FIELD_VERTICAL_ALIGN_SHIFT );
	        m_cObject.SetBRectLocation(m_sBRect, 
						       (m_nProperties & Dfn.FIELD_HORIZONTAL_ALIGN_MASK) 
							       >> Dfn.FIELD_HORIZONTAL_ALIGN_SHIFT, 
						       (m_nProperties & Dfn.FIELD_VERTICAL_ALIGN_MASK) 
							       >> Dfn.FIELD_VERTICAL_ALIGN_SHIFT, 0, 0);
            if (m_starsObject != null)
                m_starsObject.SetBRectLocation(m_cObject.m_sBRect, 
						         Dfn.SET_BR_ANCHOR_RIGHT, 0, 0, 0);
        }

    //------------------------------------------------------------------------

        public override void ProcessFg( int procFunction, bool boolParm1, bool boolParm2, 
			     int intParm1, int intParm2, int intParm3, 
			     object objParm1, object objParm2, object objParm3 )
        {
	        // Both objects go through JField's helper, so each gets the same transition reveal
	        // handling and colour override.
	        ProcessFg(m_cObject, procFunction, boolParm1, boolParm2, 
				       intParm1, intParm2, intParm3, 
				       objParm1, objParm2, objParm3);
            if (m_starsObject != null)
            {
                ProcessFg(m_starsObject, procFunction, boolParm1, boolParm2,  
				           intParm1, intParm2, intParm3, 
				           objParm1, objParm2, objParm3);
            }
        }

    //------------------------------------------------------------------------

        public int GetNewSelectedChoice(int scroll)
        {
	        // Clamps the stepped value into the inclusive range; for example, selected 5, range 1
	        // to 9 and scroll -10 give -5, which is raised to 1.
	        int newChoice = m_nSelectedChoice + scroll;
	        if (newChoice < m_nMinChoice) 
		        newChoice = m_nMinChoice;
	        if (newChoice > m_nMaxChoice) 
		        newChoice = m_nMaxChoice;

	        return newChoice;
        }

    //------------------------------------------------------------------------

        public override void ScrollChoice(int scroll)
        {
	        // A zero step, or one that clamps back to the current value at either end of the
	        // range, does nothing: no arrow processing and no new layout.
	        if (scroll != 0)
	        {
                int selectedChoice = GetNewSelectedChoice(scroll);
		        if (m_nSelectedChoice != selectedChoice )
		        {
			        // The choice arrow is processed with FIELD_CHOICE_ARROW_SELECT_SCROLL, then
			        // the new value is applied, then the foreground objects get PROCESS_SELECT
			        // with SELECTED_CHOICE_SCROLLED, and the arrow rects are recomputed last,
			        // after the text rect has been resized.
			        m_pItem.m_pList.m_cLayout.
					        ProcessFieldChoiceArrows(Dfn.PROCESS_FIELD_CHOICE_ARROW_SELECT,
								         false, false, 
								         Dfn.FIELD_CHOICE_ARROW_SELECT_SCROLL, 
								         0, 0, null, null, null);

			        SelectChoice(selectedChoice);

			        ProcessFg(Dfn.PROCESS_SELECT,
					          false, false, 
					          Dfn.SELECTED_CHOICE_SCROLLED, 
					          0, 0, 
					          null, null, null);

			        m_pItem.m_pList.SetFieldChoiceArrowBRects();
		        }

	        }
        }

    //------------------------------------------------------------------------

        public override void SelectChoice(int choice)
        {
	        // The value is stored as given, without the clamping that ScrollChoice applies.
	        m_nSelectedChoice = choice;
	        SetSelectedChoiceString();	
	        // The text is measured again and aligned within the unchanged m_sBRect, and the
	        // layout's CheckUpdateSMIStartAndEndLocations is given the object and the item rect.
	        // The stars object is then placed against the new text rect and passed to the layout
	        // the same way.
	        m_cObject.SetBRect(0, 0, m_sBRect, 
						        (m_nProperties & Dfn.FIELD_HORIZONTAL_ALIGN_MASK) 
							        >> Dfn.FIELD_HORIZONTAL_ALIGN_SHIFT, 
						        (m_nProperties & Dfn.FIELD_VERTICAL_ALIGN_MASK) 
							        >> Dfn.FIELD_VERTICAL_ALIGN_SHIFT, 
						       0, 0);
	        m_pItem.m_pList.m_cLayout.CheckUpdateSMIStartAndEndLocations(m_cObject, 
								                   m_pItem.m_sBRect);

            if (m_starsObject != null)
            {
                m_starsObject.SetBRectLocation(m_cObject.m_sBRect, 
						       Dfn.SET_BR_ANCHOR_RIGHT, 0, 0, 0);
                m_pItem.m_pList.m_cLayout.CheckUpdateSMIStartAndEndLocations(m_starsObject, 
						       m_pItem.m_sBRect);
            }
        }

        public override void SetLevel(int group, int level) 
        {
            // Only stored here; the star count shown changes at the next SetSelectedChoiceString,
            // for example through SelectChoice.
            m_group = group; 
            m_level = level;
        }

    //------------------------------------------------------------------------

        public override int GetSelectedChoice()
        {
	        return m_nSelectedChoice;
        }
}
