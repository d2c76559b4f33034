/*
 * Manages a stack of background layers inside one bounding rectangle. Each LayerInfo pairs a
 * JGraphicalObject with fit flags, alignment, margins and an ownership flag. JBgManager builds
 * layers from image ids, text, raw data or existing objects, and places each one against m_sBRect
 * when it is added. When the rectangle changes it refits and realigns the layers, and Draw renders
 * them in list order, clipped to the rectangle. A deleted layer releases its object only when the
 * layer owns it.
 */
using UnityEngine;

//provides a group abstract interface to handle multiple bg graphical objects
//where each item in a group can have diff specifications.
public class LayerInfo
{
    public JGraphicalObject m_pObject;
    /// <summary>
    /// When set, SetBRect recomputes this layer's width as the manager's width minus twice hMargin.
    /// fitHeightToBRect does the same for height with vMargin.
    /// </summary>
    public bool fitWidthToBRect;
    public bool fitHeightToBRect;
    public int hAlign;
    public int vAlign;
    public int hMargin;
    public int vMargin;
    /// <summary>
    /// True when the manager owns m_pObject and must release it on deletion. It is false for
    /// objects passed in with copyObject false.
    /// </summary>
    public bool m_bDeleteObject;

    public LayerInfo(JGraphicalObject obj, bool fitWidthToBRect, bool fitHeightToBRect,
                    int hAlign, int vAlign, int hMargin, int vMargin,
                    bool deleteObject)
    {
        m_pObject = obj;
        this.fitWidthToBRect = fitWidthToBRect;
        this.fitHeightToBRect = fitHeightToBRect;
        this.hAlign = hAlign;
        this.vAlign = vAlign;
        this.hMargin = hMargin;
        this.vMargin = vMargin;
        m_bDeleteObject = deleteObject;

    }

    public void ReleaseObject()
    {
        if(m_pObject != null)
            m_pObject.ReleaseObject(false);
    }

    public void CheckSetGameObjectActive(bool active)
    {
        if(m_pObject != null)
            m_pObject.CheckSetGameObjectActive(active);
    }
};

public class JBgManager: IDrawable
{
    public const int BT_BACKGROUND_1 = 0;
    public const int BT_BACKGROUND_5 = 1;
    public const int BT_BACKGROUND_6 = 2;
    public const int BT_BACKGROUND_7 = 3;
    public const int BT_BACKGROUND_8 = 4;
    /// <summary>
    /// Count of the five background type constants above, which take the values 0 to 4.
    /// </summary>
    public const int _BT_NUM_TYPES   = 5;

    /// <summary>
    /// Returned by GetUnderDrawable.
    /// </summary>
    private IDrawable m_pUnderDrawable;  //the drawable beneath the bg manager

    public AARect m_sBRect;   //this is the BCS rectangle of a bg
    public System.Collections.Generic.List<LayerInfo> m_pLayers;
    private int m_nProperties;
    private string m_sortingLayerName;
    public JBgManager(IDrawable pUnderDrawable, AARect bRect, int properties, int imageVectorReserveSize, string sortingLayerName)
    {
        m_pUnderDrawable = pUnderDrawable;
        // The rectangle is copied, so later changes to the caller's rectangle do not move the
        // manager. A null rectangle gives a default AARect.
        if(bRect != null)
            m_sBRect = new AARect(bRect);
        else
            m_sBRect = new AARect();
        m_nProperties = properties;
        // The reserve size is only the list's initial capacity, and the list still grows past it.
        m_pLayers = new System.Collections.Generic.List<LayerInfo>(imageVectorReserveSize);
        m_sortingLayerName = sortingLayerName;
    }

    public void ReleaseObjects()
    {
        for(int i = 0; i < m_pLayers.Count; ++i)
            m_pLayers[i].ReleaseObject();
    }

    public void CheckSetGameObjectsActive(bool active)
    {
        for(int i = 0; i < m_pLayers.Count; ++i)
            m_pLayers[i].CheckSetGameObjectActive(active);
    }

    //a zPlane outside the list (e.g. -1) adds at the end of list (index N - 1)
    public void InsertLayerInfo(LayerInfo layerInfo, int zPlane)
    {
        // With 3 layers, zPlane 1 inserts before the current index 1, while zPlane 3 or -1 appends
        // at index 3. Lower indices are drawn first by Draw.
        if(zPlane >= 0 && zPlane < m_pLayers.Count)
            m_pLayers.Insert(zPlane, layerInfo);
        else
            m_pLayers.Add(layerInfo);
    }

    public int GetLayerWidth(int index) { return m_pLayers[index].m_pObject.m_sBRect.dx; }
    /// <summary>
    /// On an empty list, index Count - 1 is -1 and the list indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public int GetLastLayerWidth() { return m_pLayers[m_pLayers.Count - 1].m_pObject.m_sBRect.dx; }
    public int GetLayerHeight(int index) { return m_pLayers[index].m_pObject.m_sBRect.dy; }
    public int GetLastLayerHeight() { return m_pLayers[m_pLayers.Count - 1].m_pObject.m_sBRect.dy; }
    public void SetLayerBRectLocation(int index, AARect alignRect, int hAlign, int vAlign, int hMargin, int vMargin)
    {
        m_pLayers[index].m_pObject.SetBRectLocation(alignRect, hAlign, vAlign, hMargin, vMargin);
    }
    public void MoveLayer(int index, int xDelta, int yDelta) { m_pLayers[index].m_pObject.Move(xDelta, yDelta); }

    public void AddBgLayer(int imageId, int properties, AARect bgBRect)
    {
        // Defaults to alignment (1, 1) and zero margins.
        AddBgLayer(imageId, properties, 1, 1, 0, 0, bgBRect);
    }

    public void AddBgLayer(int imageId, int properties, int hAlign, int vAlign, int hMargin, int vMargin, AARect bgBRect)
    {
        AARect localBgBRect = new AARect();
        int numBgLayers = 0;

        // The layer is first added with alignment (1, 1) and zero margins. Only its size is then
        // used to compute the requested alignment.
        AddLayer(imageId, 1, 1, properties, -1, -1, 0, 0, 0, 0);
        localBgBRect.dx = GetLastLayerWidth();
        localBgBRect.dy = GetLastLayerHeight();
        ++numBgLayers;
        // The move below is relative to m_sBRect's origin. It lands the layer on localBgBRect only
        // if the earlier (1, 1) placement left the layer at that origin. With m_sBRect at (100,
        // 50) and an aligned rectangle at (120, 60), the layer moves by (20, 10).
        localBgBRect.RectAlignRect1InRect2(m_sBRect, hAlign, vAlign, hMargin, vMargin);
        //move each layer corresponding to this bg
        for(int i = m_pLayers.Count - numBgLayers; i < m_pLayers.Count; i++)
            MoveLayer(i, localBgBRect.x - m_sBRect.x, localBgBRect.y - m_sBRect.y);
        // An optional output: it receives the aligned rectangle the new layer now occupies.
        if(bgBRect != null)
            bgBRect.RectSet(localBgBRect);
    }

    public void AddLayer(int imageId, int numFrames, int numFramesPerDraw, int properties,
                         int width = -1, int height = -1, int hAlign = 1, int vAlign = 1, int hMargin = 0, int vMargin = 0)
    {
        InsertLayer(-1, imageId, numFrames, numFramesPerDraw, properties, width, height, hAlign, vAlign, hMargin, vMargin);
    }

    public void InsertLayer(int zPlane, int imageId, int numFrames, int numFramesPerDraw, int properties,
                    int width, int height, int hAlign, int vAlign, int hMargin, int vMargin)
    {
        LayerInfo layerInfo = new LayerInfo(null, false, false, hAlign, vAlign, hMargin, vMargin, true);
        // With property bit 0x10000000 and no positive width, the width fills the manager's
        // rectangle less the margins: dx 300 with hMargin 10 gives 280. Bit 0x20000000 does the
        // same for height.
        if((properties & 0x10000000) != 0 && width <= 0)
        {
            width = m_sBRect.dx - 2 * hMargin;
            layerInfo.fitWidthToBRect = true;
        }
        if((properties & 0x20000000) != 0 && height <= 0)
        {
            height = m_sBRect.dy - 2 * vMargin;
            layerInfo.fitHeightToBRect = true;
        }
        layerInfo.m_pObject = new JGraphicalObject();
        layerInfo.m_pObject.SetImageData(imageId, numFrames, numFramesPerDraw, properties, m_sortingLayerName, 0, width, height);
        layerInfo.m_pObject.SetBRectLocation(m_sBRect, layerInfo.hAlign, layerInfo.vAlign, layerInfo.hMargin, layerInfo.vMargin);
        InsertLayerInfo(layerInfo, zPlane);
    }

    public void AddLayer(object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int properties)
    {
        AddLayer(text, textOffset, textLength, drawText, colors, properties, 1,
                1, 0, 0);
    }

    public void AddLayer(object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int properties,
                         int hAlign, int vAlign, int hMargin, int vMargin)
    {
        InsertLayer(-1, text, textOffset, textLength, drawText, colors, properties, hAlign, vAlign, hMargin, vMargin);
    }

    public void InsertLayer(int zPlane, object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int properties,
                        int hAlign, int vAlign, int hMargin, int vMargin)
    {
        // Text layers never set the fit flags, so SetBRect passes 0 for both dimensions of these
        // layers.
        LayerInfo layerInfo = new LayerInfo(null, false, false, hAlign, vAlign, hMargin, vMargin, true);
        layerInfo.m_pObject = new JGraphicalObject();
        layerInfo.m_pObject.SetTextData(text, textOffset, textLength, drawText, colors, properties, m_sortingLayerName, 0);
        layerInfo.m_pObject.SetBRectLocation(m_sBRect, layerInfo.hAlign, layerInfo.vAlign, layerInfo.hMargin, layerInfo.vMargin);
        InsertLayerInfo(layerInfo, zPlane);
    }

    public void AddLayer(object data, AARect rect)
    {
        AddLayer(data, rect, JGraphicalObject.PROP_NONE);
    }

    //default hardcode to center
    public void AddLayer(object data, AARect rect, int properties)
    {
        AddLayer(data, rect, properties, 5, 5, 0, 0);
    }

    //handles rect of 0,0,0,0 and will resize and locate the dimensions when drawing
    //if the rect is 0,0,0,0, then the width and height will be bgBRect.bRect - 2 * wMargin (same for height)
    //if the rect is a size greater than 0, then origRect.RectAlignRect1InRect2(bgBRect, hAlign, vAlign, wMargin, hMargin) is used to find start coords
    public void AddLayer(object data, AARect rect, int properties, int hAlign, int vAlign, int hMargin, int vMargin)
    {
        LayerInfo layerInfo = new LayerInfo(null, false, false, hAlign, vAlign, hMargin, vMargin, true);

        // The caller's rectangle is changed in place when its width or height is not positive.
        if(rect.dx <= 0)
        {
            rect.dx = m_sBRect.dx - 2 * hMargin;
            layerInfo.fitWidthToBRect = true;
        }
        if(rect.dy <= 0)
        {
            rect.dy = m_sBRect.dy - 2 * vMargin;
            layerInfo.fitHeightToBRect = true;
        }
        layerInfo.m_pObject = new JGraphicalObject();
        layerInfo.m_pObject.SetData(data, 0, 0, 0, properties, m_sortingLayerName, 0, rect.dx, rect.dy);
        // The rectangle's own x and y are applied first, then the aligned placement in m_sBRect.
        layerInfo.m_pObject.SetBRectLocation(rect.x, rect.y);
        layerInfo.m_pObject.SetBRectLocation(m_sBRect, layerInfo.hAlign, layerInfo.vAlign, layerInfo.hMargin, layerInfo.vMargin);
        InsertLayerInfo(layerInfo, -1);
    }

    //copyObject makes a copy of obj that the manager releases when the layer is deleted
    public void AddLayer(JGraphicalObject obj, bool copyObject)
    {
        // With copyObject false, the layer only references the caller's object. DeleteLayer and
        // DeleteLayers will not release it, so the caller keeps ownership.
        LayerInfo layerInfo = new LayerInfo(null, false,  false, 5, 5, 0, 0, copyObject);
        if(copyObject)
        {
            layerInfo.m_pObject = new JGraphicalObject();
            layerInfo.m_pObject.SetObjectData(obj, m_sortingLayerName, 0);
        }
        else
            layerInfo.m_pObject = obj;
        InsertLayerInfo(layerInfo, -1);
    }

    public AARect GetLayerBRect(int index) { return m_pLayers[index].m_pObject.m_sBRect; }
    // use this function to modify the layer's bitmap ...
    public JGraphicalObject GetLayerGraphicalObject(int index) { return m_pLayers[index].m_pObject; }
    public int GetNumLayers() { return m_pLayers.Count; }

    /// <summary>
    /// Matches by reference and removes only the first matching layer. If no layer holds obj,
    /// nothing happens.
    /// </summary>
    public void DeleteLayer(JGraphicalObject obj)
    {
        for(int i = 0; i < m_pLayers.Count; ++i)
        {
            if(m_pLayers[i].m_pObject == obj)
            {
                DeleteLayer(i);
                break;
            }
        }
    }

    public void DeleteLayer(int index)
    {
        LayerInfo layerInfo = m_pLayers[index];
        // The object is released only for owned layers. The reference is cleared either way before
        // the entry is removed.
        if(layerInfo.m_bDeleteObject)
            layerInfo.ReleaseObject();
        layerInfo.m_pObject = null;
        m_pLayers.RemoveAt(index);
    }

    public void DeleteLayers() { DeleteLayers(false); }
    public void DeleteLayers(bool freeVectorBuffer)
    {
        // Releases every owned object, drops all references, then empties the list.
        // freeVectorBuffer does not affect this.
        for(int i = 0; i < m_pLayers.Count; ++i)
        {
            if(m_pLayers[i].m_bDeleteObject)
                m_pLayers[i].ReleaseObject();
            m_pLayers[i].m_pObject = null;
        }
        m_pLayers.Clear();
    }

    /// <summary>
    /// Takes a copy of the new rectangle's values. Each layer gets its fitted width and height on
    /// fitted axes and 0 on the others.
    /// </summary>
    public void SetBRect(AARect bRect)
    {
        m_sBRect.RectSet(bRect);
        LayerInfo layerInfo;
        for(int i = 0; i < m_pLayers.Count; ++i)
        {
            layerInfo = m_pLayers[i];
            int width = 0;
            int height = 0;
            if(layerInfo.fitWidthToBRect)
                width = m_sBRect.dx - 2 * layerInfo.hMargin;
            if(layerInfo.fitHeightToBRect)
                height = m_sBRect.dy - 2 * layerInfo.vMargin;
            layerInfo.m_pObject.SetBRectDimensions(width, height);
            // Layers whose alignment is (5, 5) on both axes are resized but not relocated. Any
            // other alignment is re-applied against the new rectangle.
            if(layerInfo.hAlign != 5 ||
               layerInfo.vAlign != 5)
                layerInfo.m_pObject.SetBRectLocation(m_sBRect, layerInfo.hAlign, layerInfo.vAlign, layerInfo.hMargin, layerInfo.vMargin);
        }
    }


    /// <summary>
    /// The rectangle and every layer move by the same delta, so their relative placement is kept.
    /// </summary>
    public void MoveBRects(int dx, int dy)
    {
        m_sBRect.RectMove(dx, dy);
        for(int i = 0; i < m_pLayers.Count; ++i)
            m_pLayers[i].m_pObject.Move(dx, dy);
    }

    public void Draw(AARect rect, int wCToSCX = 0, int wCToSCY = 0, bool rectIsInScreenCoordinates = true)
    {
        AARect objRect = new AARect(m_sBRect);

        // With property bit 0x40000000 the bounding rectangle is shifted by the conversion
        // offsets. m_sBRect at (0, 0) with offsets (10, 20) becomes (10, 20).
        if((m_nProperties & 0x40000000) != 0)
            objRect.RectMove(wCToSCX, wCToSCY);
        if(rect != null)
        {
            // A clip rectangle not in screen coordinates is shifted by the same offsets before the
            // intersection. A null clip rectangle skips clipping altogether.
            if(!rectIsInScreenCoordinates)
            {
                AARect boundingBRect = new AARect(rect);
                boundingBRect.RectMove(wCToSCX, wCToSCY);
                objRect.RectSetRectToIntersect(boundingBRect, objRect);
            }
            else
                objRect.RectSetRectToIntersect(rect, objRect);
            // An empty intersection means nothing is drawn at all.
            if(objRect.RectIsEmpty())
                return;
        }
        // Every layer is drawn with the same clipped rectangle, index 0 first.
        for(int i = 0; i < m_pLayers.Count; ++i)
            m_pLayers[i].m_pObject.Draw(objRect, wCToSCX, wCToSCY);
    }

    public void DrawableDraw(AARect rect, int wCToSCX, int wCToSCY)
    {
        // The IDrawable entry point always treats its rectangle as screen coordinates.
        Draw(rect, wCToSCX, wCToSCY, true);
    }

    public IDrawable GetUnderDrawable() { return m_pUnderDrawable; }
};
