//basic field has a drawable object in addition to the b rect
class JBasicField: JField
{
    /// <summary>
    /// Drawable that gives this field its size and position. SetBRectLocations copies its rectangle
    /// into the field's own.
    /// </summary>
    public JGraphicalObject m_cObject;

    public JBasicField(int type, int properties, JItem item): base(type, properties, item)
    {
        m_cObject = new JGraphicalObject();
    }

    override public void ReleaseObjects()
    {
        base.ReleaseObjects();
        m_cObject.ReleaseObject(false);
    }

    override public void CheckSetGameObjectsActive(bool active)
    {
        base.CheckSetGameObjectsActive(active);
        m_cObject.CheckSetGameObjectActive(active);
    }

    public void SetBRectDimensions() //probably should not be used...
    {
        // Takes the drawable's width and height. When property bit 0x10 is clear, it also sets bit
        // 0x40000000 on the drawable's properties.
        m_sBRect.RectSetDimensions(m_cObject.m_sBRect.dx, m_cObject.m_sBRect.dy);
        if((m_nProperties & 0x10) == 0)
            m_cObject.m_nProperties |= 0x40000000;
    }

    override public void SetBRectLocations(AARect rect)
    {
        // With bit 0x08 set, the drawable's width is forced to rect.dx (height 0) before
        // placement.
        if((m_nProperties & 0x08) != 0)
            m_cObject.SetBRectDimensions(rect.dx, 0);
        // Bits 8–9 and 10–11 become the alignment pair, with zero margins. Properties 0x500 give
        // (1, 1).
        m_cObject.SetBRectLocation(rect, (m_nProperties >> 8) & 3,
                (m_nProperties >> 10) & 3, 0, 0);
        m_sBRect.RectSet(m_cObject.m_sBRect);
    }

    override public void ProcessFg(int procFunction, bool boolParm1, bool boolParm2,
                     int intParm1, int intParm2, int intParm3, object objParm1,
                     object objParm2, object objParm3)
    {
        // Passes all arguments to the overload that takes the target graphical object, using
        // m_cObject.
        ProcessFg(m_cObject, procFunction, boolParm1, boolParm2,
                       intParm1, intParm2, intParm3, objParm1, objParm2,
                       objParm3);
    }
}
