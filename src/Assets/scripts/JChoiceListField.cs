/*
 * Holds a set of alternative graphical objects for one field and shows one of them at a time,
 * tracked by a selected index that starts at -1 for "no selection". AppendChoice builds the set
 * and grows the field's bounding size to fit the largest choice. SelectChoice moves sizing, motion
 * info and the animating flag from the old choice to the new one. ScrollChoice picks the next
 * available choice through GetNewSelectedChoice, selects it, then tells the layout and list so the
 * arrows and foreground processing follow. Most per-choice methods check the index first, so they
 * do nothing while no choice is selected.
 */
using System.Collections.Generic;
using System;

internal class JChoiceListField : JField
{
        /// <summary>
        /// Choices in append order; an index into this list is what m_nSelectedChoice stores.
        /// </summary>
        public List<JGraphicalObject> m_pObjects;
        /// <summary>
        /// Index of the shown choice, or out of range (-1 at start) when none is selected.
        /// </summary>
        private int           m_nSelectedChoice;

    //------------------------------------------------------------------------

        public JChoiceListField(int type, int properties, JItem item) : 
	        base(type, properties, item)
        {
	        // The initial capacity comes from the owning list's reserve setting; the list still
	        // grows past it.
	        m_pObjects = 
		        new List<JGraphicalObject>(m_pItem.m_pList.m_nFieldChoiceVectorReserveSize);
	        m_nSelectedChoice = -1;
        }

    //------------------------------------------------------------------------

        public override void ReleaseObjects()
        {
	        // The base field's objects are released first, then each choice, with false passed to
	        // every one.
	        base.ReleaseObjects();
	        for (int i = 0; i < m_pObjects.Count; i++)
		        m_pObjects[i].ReleaseObject(false);
        }

    //------------------------------------------------------------------------

        public override void CheckSetGameObjectsActive( bool active )
        {
	        base.CheckSetGameObjectsActive(active);
	        for ( int i = 0; i < m_pObjects.Count; i++ )
		        m_pObjects[i].CheckSetGameObjectActive(active);
        }

    //------------------------------------------------------------------------

        public override void SetBRectLocations(AARect rect)
        {
	        // The horizontal and vertical alignment codes are masked out of the field's property
	        // bits and shifted down to small values before use.
	        m_sBRect.RectAlignRect1InRect2(rect, 
						           (m_nProperties & Dfn.FIELD_HORIZONTAL_ALIGN_MASK) 
							           >> Dfn.FIELD_HORIZONTAL_ALIGN_SHIFT, 
						           (m_nProperties & Dfn.FIELD_VERTICAL_ALIGN_MASK) 
							           >> Dfn.FIELD_VERTICAL_ALIGN_SHIFT);

	        // Only the shown choice is placed; the hidden choices keep their old locations until
	        // SelectChoice sizes them.
	        if (Dfn.INBOUNDS(m_nSelectedChoice, 0, (m_pObjects.Count - 1)))
	        {
		        JGraphicalObject obj = ObjectAt(m_nSelectedChoice);
		        // The choice is aligned inside the field's rect that was just computed, using its
		        // own alignment bits rather than the field's.
		        obj.SetBRectLocation(m_sBRect, 
						        (obj.m_nProperties & Dfn.FIELD_HORIZONTAL_ALIGN_MASK) 
							        >> Dfn.FIELD_HORIZONTAL_ALIGN_SHIFT, 
						        (obj.m_nProperties & Dfn.FIELD_VERTICAL_ALIGN_MASK) 
							        >> Dfn.FIELD_VERTICAL_ALIGN_SHIFT, 
						        0, 0);
	        }
        }

    //------------------------------------------------------------------------

        public override void ProcessFg(int procFunction, bool boolParm1, bool boolParm2, 
			     int intParm1, int intParm2, int intParm3, 
			     object objParm1, object objParm2, object objParm3)
        {
	        ProcessFg(ObjectAt(m_nSelectedChoice), 
				      procFunction, 
				      boolParm1, boolParm2, 
				      intParm1, intParm2, intParm3, 
				      objParm1, objParm2, objParm3);
        }

    //------------------------------------------------------------------------

        public void AppendChoice( JGraphicalObject obj )
        {
	        // The field rect's width and height grow to the maximum over all choices, so a later
	        // choice never shrinks it.
	        m_pObjects.Add(obj);
	        m_sBRect.dx = Math.Max(obj.m_sBRect.dx, m_sBRect.dx);
	        m_sBRect.dy = Math.Max(obj.m_sBRect.dy, m_sBRect.dy);
	        // This bit marks the object as belonging to a choice field.
	        obj.m_nProperties |= Dfn.FIELD_CHOICE_OBJECT_BIT; 
        }

    //------------------------------------------------------------------------

        public int GetNewSelectedChoice(int scroll)
        {
	        // If no available choice is found, the current index is returned unchanged.
	        int i = m_nSelectedChoice;
	        int dir = Dfn.DIR(scroll);
	        int j = m_nSelectedChoice + dir;
	        int k = 0;
	        bool found = false;
	        int n = 0;
	        // The index wraps around the list, k counts steps taken toward scroll, and unavailable
	        // choices are skipped. For example, with four choices, 1 selected, 2 and 3
	        // unavailable, scroll 2 and a step of +1: j=2 (k=1) is skipped, j=3 (k=2) is skipped,
	        // and j wraps to 0 with k held at 2. Choice 0 is available, so 0 is returned.
	        do {
		        j %= m_pObjects.Count;
		        if (j < 0)
			        j += m_pObjects.Count;
		        if (k != scroll)
			        k += dir;
		        if ((ObjectAt(j).m_nProperties 
				     & Dfn.FIELD_UNAVAILABLE_BIT) == 0)
		        {
			        i = j;
			        found = true;
			        if (k == scroll)
				        break;
		        }
		        // If a full lap finds nothing available, the loop stops. Once something has been
		        // found, it keeps going until k reaches scroll.
		        if (!found && ++n >= m_pObjects.Count)
			        break;
		        j += dir;
	           } while (true);

	        return i;
        }

    //------------------------------------------------------------------------

        public override void ScrollChoice(int scroll)
        {
	        // The bounds check also ensures the list is not empty, so the modulo in
	        // GetNewSelectedChoice never divides by zero.
	        if (scroll != 0 && 
		        Dfn.INBOUNDS(m_nSelectedChoice, 0, m_pObjects.Count - 1) )
	        {
		        int selectedChoice = GetNewSelectedChoice(scroll);
		        if (m_nSelectedChoice != selectedChoice)
		        {
			        // The arrow notification and the foreground select run only when the index
			        // actually changes. The arrow rects are refreshed last, after the new choice
			        // is in place.
			        m_pItem.m_pList.m_cLayout.
					        ProcessFieldChoiceArrows(Dfn.PROCESS_FIELD_CHOICE_ARROW_SELECT,
								         false, false, 
								         Dfn.FIELD_CHOICE_ARROW_SELECT_SCROLL, 
								         0, 0,
					                     null, null, null);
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

        public override void SelectChoice(int index)
        {
	        // An out-of-range index skips all object work but is still stored at the end, so
	        // passing -1 clears the selection.
	        if (Dfn.INBOUNDS(index, 0, (m_pObjects.Count - 1)) )
	        {
		        JGraphicalObject newObj = ObjectAt(index);
		        // The new choice is sized and aligned to the field rect before it becomes visible.
		        newObj.SetBRect(0, 0, m_sBRect, 
						        (newObj.m_nProperties & Dfn.FIELD_HORIZONTAL_ALIGN_MASK) 
							        >> Dfn.FIELD_HORIZONTAL_ALIGN_SHIFT, 
						        (newObj.m_nProperties & Dfn.FIELD_VERTICAL_ALIGN_MASK) 
							        >> Dfn.FIELD_VERTICAL_ALIGN_SHIFT, 
						        0, 0);
		        if (Dfn.INBOUNDS(m_nSelectedChoice, 0, (m_pObjects.Count - 1)) )
		        {
			        JGraphicalObject oldObj = ObjectAt(m_nSelectedChoice);
			        if (newObj != oldObj)
			        {
				        oldObj.CheckSetGameObjectActive(false);
				        // The scale effect runs only while the owning item is selected and the
				        // layout lacks the PLAYERSELECT option. The old choice returns to 1.0 and
				        // the new one enlarges to 1.1.
				        if ((m_pItem.m_nProperties & Dfn.ITEM_SELECTED_BIT) != 0
					        && (m_pItem.m_pList.m_cLayout.m_nOptions 
						        & Dfn.PLAYERSELECT) == 0 )
				        {
					        oldObj.TriggerScale(m_pItem.m_pList.m_cLayout.m_cAnimTimer.Time(), 
							        1.0f, 0);
					        newObj.TriggerScale(m_pItem.m_pList.m_cLayout.m_cAnimTimer.Time(), 
							        1.1f, 0);
				        }
			        }

			        // transfer simple motions to new object if they exist
			        if (oldObj.m_pSMI != null || newObj.m_pSMI != null)
			        {
				        // When only the old choice has motion info, that object is handed over and
				        // the old reference is cleared. When both have it, the old values are
				        // copied into the new one.
				        if (newObj.m_pSMI == null)
				        {
					        newObj.m_pSMI = oldObj.m_pSMI;
					        oldObj.m_pSMI = null;
				        }
				        else if (oldObj.m_pSMI != null)
				        {
					        newObj.m_pSMI.SetSimpleMotionInfo(oldObj.m_pSMI);
				        }

				        // This runs whenever either choice had motion info, so the new choice's
				        // start and end locations match the item rect.
				        m_pItem.m_pList.m_cLayout.CheckUpdateSMIStartAndEndLocations(newObj, m_pItem.m_sBRect);
			        }

			        // if old object was animating, animate the new one too
			        if ((oldObj.m_nFlags & Dfn.GROBJ_ANIMATING_BIT) != 0)
				        newObj.SetFlags(Dfn.GROBJ_ANIMATING_BIT);

		           }
	        }
	        // The index is stored after the swap so that the old object can still be looked up
	        // above.
	        m_nSelectedChoice = index;
        }

    //------------------------------------------------------------------------

        public override int GetSelectedChoice()
        {
	        return m_nSelectedChoice;
        }

    //------------------------------------------------------------------------

        public JGraphicalObject GetSelectedChoiceObject()
        {
	        return ObjectAt(m_nSelectedChoice);
        }

    //------------------------------------------------------------------------

        public override void SetSelectedChoiceProperties(int properties)
        {
	        if (Dfn.INBOUNDS(m_nSelectedChoice, 0, (m_pObjects.Count - 1)) )
		        ObjectAt(m_nSelectedChoice).m_nProperties |= properties;
        }

    //------------------------------------------------------------------------

        public override void ClearSelectedChoiceProperties(int properties)
        {
	        if (Dfn.INBOUNDS(m_nSelectedChoice, 0, (m_pObjects.Count - 1)) )
		        ObjectAt(m_nSelectedChoice).m_nProperties &= ~properties;
        }

    //------------------------------------------------------------------------

        public override void SetSelectedChoiceFrame(int frame)
        {
	        if (Dfn.INBOUNDS(m_nSelectedChoice, 0, (m_pObjects.Count - 1)) )
		        ObjectAt(m_nSelectedChoice).m_nDataParm3 = frame;
        }

    //------------------------------------------------------------------------

        public JGraphicalObject ObjectAt(int index)
        {
	        // There is no bounds check here, so callers must pass an index inside the list.
	        return  m_pObjects[index];
        }
}
