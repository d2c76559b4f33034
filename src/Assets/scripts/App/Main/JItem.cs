/*
 * Represents one row of a JList. It owns an optional background graphical object and an ordered
 * list of fields, and lays the fields out left to right by the list layout's per-column maximum
 * widths. Processing, release and activation calls fan out to the background first and then to
 * each field in order.
 */
using System.Collections.Generic;

public class JItem {
	public int m_nProperties;
	public JList m_pList;
	public List<JField> m_pFields;
	public AARect m_sBRect;
	public JGraphicalObject m_pBgObject;

	public JItem (int properties, JList list, JGraphicalObject bgObject)
	{
		m_pList = list;
		m_sBRect = new AARect ();
		// This only pre-sizes the list's capacity from the owning list; the item has no fields
		// until the Append methods add them.
		m_pFields = new List<JField> (m_pList.m_nFieldVectorReserveSize);
		m_nProperties = properties;

		// If the item has an animated background, also add the body animated property
		// to force the animation of the entire list item.
		if ((m_nProperties & 8192) != 0) {
			m_nProperties |= 4096;
		}

		m_pBgObject = bgObject;

		if (m_pBgObject != null && (m_nProperties & 16) == 0) {
			m_pBgObject.m_nProperties |= 1073741824;
		}
	}

	public void ReleaseObjects ()
	{
		int i;

		for (i = 0; i < m_pFields.Count; i++) {
			m_pFields[i].ReleaseObjects ();
		}

		if (m_pBgObject != null) {
			m_pBgObject.ReleaseObject (false);
		}
	}

	public void CheckSetGameObjectsActive (bool active)
	{
		int i;

		for (i = 0; i < m_pFields.Count; i++) {
			m_pFields [i].CheckSetGameObjectsActive (active);
		}

		if (m_pBgObject != null) {
			m_pBgObject.CheckSetGameObjectActive (active);
		}
	}

	public void SetBRectLocations (AARect rect, int noBgObjectsBodyBRectDx, int noBgObjectItemHeight)
	{
		int i;
		JListLayout layout = m_pList.m_cLayout;
		AARect fieldRect = new AARect ();
		AARect tempRect;

		// A box of the given no-background body width and item height is aligned in rect with the
		// same (1, 1) arguments used for the background. The item's own rectangle is then aligned
		// inside that box.
		tempRect = new AARect (0, 0, noBgObjectsBodyBRectDx, noBgObjectItemHeight);

		if (m_pBgObject != null) {
			m_pBgObject.SetBRectLocation (rect, 1, 1, 0, 0);
		}

		tempRect.RectAlignRect1InRect2 (rect, 1, 1);
		// Bits 8–9 and 10–11 of the properties give the two alignment arguments. For example,
		// properties 1280 gives (1280 & 768) >> 8 = 1 and (1280 & 3072) >> 10 = 1.
		m_sBRect.RectAlignRect1InRect2 (tempRect, (m_nProperties & 768) >> 8, (m_nProperties & 3072) >> 10);
		fieldRect.RectSet (m_sBRect);

		for (i = 0; i < m_pFields.Count; i++) {
			// When the item has fewer fields than the layout has columns, the last field stretches
			// to the item's right edge. Every other field gets exactly its column's maximum width.
			if (i == m_pFields.Count - 1 && m_pFields.Count < layout.m_pMaxFieldWidths.Length) {
				fieldRect.dx = m_sBRect.x + m_sBRect.dx - fieldRect.x;
			} else {
				fieldRect.dx = layout.m_pMaxFieldWidths [i];
			}

			FieldAt (i).SetBRectLocations (fieldRect);
			// x always advances by the column width plus separation, not by any stretched width,
			// so fields line up with the same columns in the list's other items.
			fieldRect.x += layout.m_pMaxFieldWidths [i] + layout.m_nFieldSeparation;
		}
	}

	public void ProcessBg (int procFunction, bool boolParm1 = false, bool boolParm2 = false, int intParm1 = 0, int intParm2 = 0, int intParm3 = 0, object objParm1 = null, object objParm2 = null, object objParm3 = null)
	{
		m_pList.m_cLayout.ProcessObject (m_pBgObject, procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3);
	}

	public void ProcessFieldFgs (int procFunction, bool boolParm1 = false, bool boolParm2 = false, int intParm1 = 0, int intParm2 = 0, int intParm3 = 0, object objParm1 = null, object objParm2 = null, object objParm3 = null)
	{
		int i;

		// The forced flag reaches only the fields. ProcessObjects passes its own unchanged
		// boolParm2 to both calls, so the background still gets the caller's value.
		if (procFunction == 5 && (m_nProperties & 16) == 0) {
			boolParm2 = true;
		}

		for (i = 0; i < m_pFields.Count; i++) {
			FieldAt (i).ProcessFg (procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3);
		}
	}

	public void ProcessObjects (int procFunction, bool boolParm1 = false, bool boolParm2 = false, int intParm1 = 0, int intParm2 = 0, int intParm3 = 0, object objParm1 = null, object objParm2 = null, object objParm3 = null)
	{
		ProcessBg (procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3);
		ProcessFieldFgs (procFunction, boolParm1, boolParm2, intParm1, intParm2, intParm3, objParm1, objParm2, objParm3);
	}

	public void AppendBasicField (int properties)
	{
		JBasicField field = new JBasicField (0, properties, this);

		m_pFields.Add ((JField)field);
	}

	public void AppendChoiceListField (int properties)
	{
		JChoiceListField field = new JChoiceListField (1, properties, this);

		m_pFields.Add ((JField)field);
	}

	public void AppendChoiceNumberField (int properties, int minChoice, int maxChoice, int selectedChoice, AADrawText drawText, AATextColors colors)
	{
		JChoiceNumberField field = new JChoiceNumberField (2, properties, this, minChoice, maxChoice, selectedChoice, drawText, colors);

		m_pFields.Add ((JField)field);
	}

	public void GetFieldBRect (int index, AARect rect)
	{
		rect.RectSet (FieldAt (index).m_sBRect);
		// The field keeps its rectangle in layout coordinates; the caller's rect receives it and
		// is then converted to screen coordinates.
		m_pList.m_cLayout.ConvertToScreenCoordinates (rect);
	}

	/// <summary>
	/// The field must be a JChoiceListField or the cast throws. Like the select, level and
	/// get-choice methods, this has no index guard, so a bad index throws from the List indexer.
	/// </summary>
	public void AppendFieldChoice (int fieldIndex, JGraphicalObject obj)
	{
		((JChoiceListField)FieldAt (fieldIndex)).AppendChoice (obj);
	}

	public void ScrollFieldChoice (int fieldIndex, int scroll)
	{
		if (Dfn.INBOUNDS (fieldIndex, 0, m_pFields.Count - 1)) {
			FieldAt (fieldIndex).ScrollChoice (scroll);
		}
	}

	public void SelectFieldChoice (int fieldIndex, int choice)
	{
		FieldAt (fieldIndex).SelectChoice (choice);
	}

	public void SetFieldLevel (int fieldIndex, int group, int level)
	{
		FieldAt (fieldIndex).SetLevel (group, level);
	}

	public int GetSelectedFieldChoice (int fieldIndex)
	{
		return FieldAt (fieldIndex).GetSelectedChoice ();
	}

	public void SetSelectedFieldChoiceProperties (int fieldIndex, int properties)
	{
		if (Dfn.INBOUNDS (fieldIndex, 0, m_pFields.Count - 1)) {
			FieldAt (fieldIndex).SetSelectedChoiceProperties (properties);
		}
	}

	public void ClearSelectedFieldChoiceProperties (int fieldIndex, int properties)
	{
		if (Dfn.INBOUNDS (fieldIndex, 0, m_pFields.Count - 1)) {
			FieldAt (fieldIndex).ClearSelectedChoiceProperties (properties);
		}
	}

	public void SetSelectedFieldChoiceFrame (int fieldIndex, int frame)
	{
		if (Dfn.INBOUNDS (fieldIndex, 0, m_pFields.Count - 1)) {
			FieldAt (fieldIndex).SetSelectedChoiceFrame (frame);
		}
	}

	public JField FieldAt (int index)
	{
		return m_pFields [index];
	}

	public JField FirstField ()
	{
		// FirstField and LastField throw on an item with no fields.
		return m_pFields [0];
	}

	public JField LastField ()
	{
		return m_pFields [m_pFields.Count - 1];
	}
}
