/// <summary>
/// Base for the fields of a list item: it keeps the field type, a property bitmask, the owning
/// JItem, a bounding rect and an optional background object. Subclasses implement ProcessFg for
/// their own graphical objects and can pass each one to the ProcessFg helper. The helper applies
/// the reveal-after-background rule and the selected or disabled text colours before the list
/// layout processes the object. The choice methods do nothing, or return 0, unless overridden.
/// </summary>
public abstract class JField
{
        public const int BASIC_FIELD = 0;
        public const int CHOICE_LIST_FIELD = 1;
        public const int CHOICE_NUMBER_FIELD = 2;

        private const int GROBJ_VISIBLE_BIT = JGraphicalObject.VISIBLE_GOF;

        public int m_eType;
        public int m_nProperties;
        public JItem m_pItem;
        public AARect m_sBRect;
        public JGraphicalObject m_pBgObject;

        public abstract void ProcessFg(int procFunction, bool boolParm1, bool boolParm2, 
			     int intParm1, int intParm2, int intParm3, 
			     object objParm1, object objParm2, object objParm3);

    //------------------------------------------------------------------------

        public JField( int type, int properties, JItem item )
        {
	        m_eType = type;
	        m_nProperties = properties;
	        m_pItem = item;
	        m_pBgObject = null;
	        m_sBRect = new AARect();
        }

    //------------------------------------------------------------------------

        public virtual void ReleaseObjects()
        { 
	        if (m_pBgObject != null)
		        m_pBgObject.ReleaseObject(false);
        }

    //------------------------------------------------------------------------
  
        public virtual void CheckSetGameObjectsActive(bool active)
        {
	        if (m_pBgObject != null)
		        m_pBgObject.CheckSetGameObjectActive(active);
        }

    //------------------------------------------------------------------------

        public virtual void SetBRectLocations(AARect rect)
        {
        }

    //------------------------------------------------------------------------

        public AATextColors GetOverrideColors()
        {
            // Selected colours come first. Otherwise an item whose unselectable bit is clear and
            // whose disabled bit is set gets the unselectable colours, and every other case
            // returns null.
            if ((m_pItem.m_nProperties & Dfn.ITEM_SELECTED_BIT) != 0)
	            return m_pItem.m_pList.m_cLayout.m_cSelectedFieldTextColors;
            if ( (~m_pItem.m_nProperties & Dfn.ITEM_UNSELECTABLE_BIT) != 0
	               && ( m_pItem.m_nProperties & Dfn.ITEM_DISABLED_BIT   ) != 0 )
	            return m_pItem.m_pList.m_cLayout.m_cUnselectableFieldTextColors;

	        return null;
        }

    //------------------------------------------------------------------------

        public void ProcessFg(JGraphicalObject obj, 
                        int procFunction, bool boolParm1, bool boolParm2, 
		                int intParm1, int intParm2, int intParm3, 
		                object objParm1, object objParm2, object objParm3)
        {
	        if (obj != null)
	        {
		        // At PROCESS_START_TRANSITION this applies only when the layout reveals fields
		        // after the background finishes and the item's background is a one-shot animation
		        // that holds its last frame.
		        if (procFunction == Dfn.PROCESS_START_TRANSITION 
			        && m_pItem.m_pBgObject != null
			        && (m_pItem.m_pList.m_cLayout.m_nOptions 
				        & Dfn.REVEAL_OPTIONS_ONLY_WHEN_BACKGROUND_FINISHED) != 0
			        && m_pItem.m_pBgObject.IsOneShotAnimation() 
			        && (m_pItem.m_pBgObject.m_pSAI.m_nFlags 
				        & Dfn.THGTREL_HOLD_FRAME_AT_THE_END) != 0 )
		        {
			        // If the object is not yet marked and the background is done, the object
			        // becomes visible and is marked. If it is marked but the background is not
			        // complete, the mark is cleared and the game object is deactivated, so a later
			        // transition can take the first branch again.
			        if ((obj.m_nFlags & Dfn.GROBJ_HIDDEN_UNTIL_BACKGROUND_FINISHED) == 0 
				        && m_pItem.m_pBgObject.IsAnimationComplete() )
				        obj.m_nFlags |= 
						        (GROBJ_VISIBLE_BIT
						        | Dfn.GROBJ_HIDDEN_UNTIL_BACKGROUND_FINISHED);
			        else 
				        if ( (obj.m_nFlags 
						        & Dfn.GROBJ_HIDDEN_UNTIL_BACKGROUND_FINISHED) != 0 
						        && !m_pItem.m_pBgObject.IsAnimationComplete())
				        {
				           obj.m_nFlags &= ~Dfn.GROBJ_HIDDEN_UNTIL_BACKGROUND_FINISHED;
				           obj.CheckSetGameObjectActive(false);
				        }
		        }

		        // For draw and dirty-rect passes, objParm1 is replaced by the override colours,
		        // discarding what the caller passed; it becomes null when neither colour case
		        // applies.
		        if (procFunction == Dfn.PROCESS_DRAW_STATE
			        || procFunction == Dfn.PROCESS_DIRTYRECT_CHECK)
			        objParm1 = GetOverrideColors();

		        m_pItem.m_pList.m_cLayout.ProcessObject(obj, 
						        procFunction, 
						        boolParm1, boolParm2, 
						        intParm1, intParm2, intParm3, 
						        objParm1, objParm2, objParm3);
	        }

        }
        public virtual void ScrollChoice(int scroll) {}
        public virtual void SetSelectedChoiceProperties(int properties) {}
        public virtual void ClearSelectedChoiceProperties(int properties)  {}
        public virtual void SetSelectedChoiceFrame(int frame)  {}
        public virtual int  GetSelectedChoice()  {  return 0;  }
        public virtual void SelectChoice(int choice) {}

        public virtual void SetLevel(int group, int level) {}
}
