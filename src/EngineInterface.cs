using System;
using UnityEngine;


/// @brief Encapsulates a tile-mapped bitmap with an optional border and background.
///
/// @invariant m_pixelSize > 0
public class AABitmap
{
    /// @brief The number of columns of graph paper in this bitmap.
///
/// @invariant m_numCols > 0
    private Int16 m_numCols;

    /// @brief The minimum number of columns of graph paper in this bitmap.
/// If is greater than 0, and there is a bg, then this bitmap is sure to take this many paper pixels in x.
///
/// @invariant m_numCols >= m_minCols
    private int m_minCols;

    /// @brief The number of paper pixels already laid out to the left of the leftmost column.  Usually 0.
///
/// @invariant m_numExtraColPixels >= 0
    private Int16 m_numExtraColPixels;

    /// @brief The number of rows of graph paper in this bitmap.
///
/// @invariant m_numRows > 0
    private Int16 m_numRows;

    /// @brief The minimum number of rows of graph paper in this bitmap.
/// If is greater than 0, and there is a bg, then this bitmap is sure to take this many paper pixels in y.
///
/// @invariant m_numRows >= m_minRows
    private int m_minRows;

    /// @brief The number of paper pixels already laid out to the top of the top row.  Usually 0.
///
/// @invariant m_numExtraRowPixels >= 0
    private Int16 m_numExtraRowPixels;

    /// @brief Number of pixels on the border, or 0 if we have no border.  
///
/// @invariant m_borderSize >= 0
    private Int16 m_borderSize;

    /// @brief Margin size of the bitmap in pixels.
///
/// @invariant m_margin >= 0
    private Int16 m_margin;

    /// @brief Graph paper pixel size, from the point of view of our GAMEL user.
///
/// @invariant m_pixelSize > 0
    private Int16 m_pixelSize;

    /// @brief The border image to display, or null for no image
/// @invariant If border image is non-null, this is AAImage
    private object m_borderData;
    private int m_borderProperties;

    /// @brief The bg image to display, or null if we have no bg.
/// @invariant If bg image is non-null, this is AAImage
    private object m_bgData;

    /// @brief The tilemap of the image for the control
    public System.Collections.Generic.List<int> m_tileMap;    

    /// @brief A mechanism to force drawing.  While true, the next UpdateBitmap call renders
/// the bitmap into its control and then sets this false.
    public bool m_prerenderBitmap;

    /// @brief The tile image used for the graph paper pixels, or null.
///
/// @invariant If non-null, this is AAImage
    public object m_data;

    /// @brief Constructor, marks new object for full rendering upon next draw.
    public AABitmap()
    {
        m_prerenderBitmap = true;
    }

    /// @brief Returns the ideal width, i.e., if it were possible to draw an exact number of paper pixels and border pixels.
/// Doesn't take a bg into account.
///
/// @invariant Result is usually relatively close to the width of the display in most screen pixels.
    public int GetIdealWidth()
    {
        return m_numCols * (m_pixelSize) + m_numExtraColPixels + 2 * m_borderSize + 2 * m_margin;
    }

    /// @brief Returns the ideal height.  See GetIdealWidth.
    public int GetIdealHeight()
    {
        return m_numRows * (m_pixelSize) + m_numExtraRowPixels + 2 * m_borderSize + 2 * m_margin;
    }

    /// @brief Returns the border width in paper pixels.
    public int GetBorderSize()
    {
        return m_borderSize;
    }

    /// @brief Returns the bitmap's border image properties.
    public int GetBorderProperties()
    {
        return m_borderProperties;
    }

    /// @brief Returns the pixel size in paper pixels.
    public int GetPixelSize()
    {
        return m_pixelSize;
    }

    /// @brief Returns the # of columns in the map.
    public int GetNumCols()
    {
        return m_numCols;
    }

    /// @brief Returns the # of rows in the map.
    public int GetNumRows()
    {
        return m_numRows;
    }

    /// @brief Initializes the bitmap.  Discards any previous data.
///
/// @param numCols Number of graph paper columns (which includes any border, but NOT any wide column creator or bg border).
/// @param numRows Number of graph paper row (which includes any border, but NOT any tall row creator or bg border).
/// @param borderSize Height and width of the border in graph paper pixels.
/// @param margin Margin size of the bitmap in pixels.
/// @param pixelSize Pixel size to display the bitmap pixels in GAMEL.
/// @param borderData Border image to use while rendering border, or null for no border image.
/// @param borderProperties Border properties to use while rendering border.
/// @param bgData Background image to use behind the graph paper pixels, or null if
///               there are to be no background pixels.
/// @param bgProperties Background properties to use while rendering behind the graph paper pixels.
/// @param minCols Minimum # of columns to add to this bmp if it has a bg.  Not for use w/bitmaps w/o bgs.
/// @param minRows Minimum # of rows to add to this bmp if it has a bg.  Not for use w/bitmaps w/o bgs.
    public void Init( int numCols, int numRows, int borderSize, int margin, int pixelSize,
                object borderData, int borderProperties,
                object bgData, int bgProperties, int minCols,
                int minRows)
    {
        m_minCols = minCols;
        m_minRows = minRows;
        m_pixelSize = (Int16)pixelSize;
        SetSize(numCols, numRows);
        m_borderSize = (Int16)borderSize;
        m_margin = (Int16)margin;
        SetBitmapBorderInfo(borderData, borderProperties);
        SetBitmapBgInfo(bgData, bgProperties);
        m_tileMap = null;
        m_prerenderBitmap = true;
    }

    public int GetNumExtraPixels(int numColsOrRows, int minNumColsOrRows)
    {
        int numExtraPixels = 0;

        if(numColsOrRows < minNumColsOrRows)
        {
            //due to creators minCol and minRows are even numbers (or 0 when no creator)
            //which fixes BasicControl assumption
            numExtraPixels = (minNumColsOrRows - numColsOrRows) * m_pixelSize;
            //odd pixelSize and odd # of cols should yield an even number of extra pixels
            if((numExtraPixels & 1) != 0)
                numExtraPixels++;
        }
        return numExtraPixels;
    }

    public void SetSize(int nCols, int nRows)
    {
        m_numRows = (Int16)nRows;
        m_numExtraRowPixels = (Int16)GetNumExtraPixels(m_numRows, m_minRows);
        m_numCols = (Int16)nCols;
        m_numExtraColPixels = (Int16)GetNumExtraPixels(m_numCols, m_minCols);
    }

    public void SetBitmapBorderInfo(object borderData, int borderProperties)
    {
        m_borderData = borderData;
        m_borderProperties = borderProperties;
    }

    /// @brief Sets the bitmap's background image.
///
/// @param bgData Background image or null to revert to no bg image.
/// @param bgProperties Background properties to use.
    public void SetBitmapBgInfo(object bgData, int bgProperties)
    {
        m_bgData = bgData;
    }

    public void UpdateBitmap(UnityEngine.GameObject gameObject, dfControl dfcontrol, float width, float height)
    {
        if(m_prerenderBitmap)
        {
            Graphics graphics = AGR.get().GetGraphics();
            AAImage image;
            dfPreviewMapSprite dfTileMap = (dfPreviewMapSprite)dfcontrol;

            dfTileMap.TileScale = new UnityEngine.Vector2(graphics.CanvasXToScreenX(AGR.get().m_universalImageScale),
                                                          graphics.CanvasYToScreenY(AGR.get().m_universalImageScale));
            image = (AAImage)m_data;
            if(image != null)
            {
                dfTileMap.AtlasIndex = image._sprites[0].textureIndex;
                dfTileMap.SpriteName = image._sprites[0].name;
            }
            dfTileMap.Pivot = dfPivotPoint.MiddleCenter;
            dfTileMap.TileMap = m_tileMap;
            dfTileMap.TileSizeInPixels = new UnityEngine.Vector2(m_pixelSize / AGR.get().m_universalImageScale,
                                                                 m_pixelSize / AGR.get().m_universalImageScale);
            image = (AAImage)m_borderData;
            if(image != null)
            {
                dfTileMap.BorderAtlasIndex = image._sprites[0].textureIndex;
                dfTileMap.BorderSpriteName = image._sprites[0].name;
            }
            image = (AAImage)m_bgData;
            if(image != null)
            {
                dfTileMap.BkgAtlasIndex = image._sprites[0].textureIndex;
                dfTileMap.BkgSpriteName = image._sprites[0].name;
            }
            if(width > 0 && height > 0)
            {
                dfTileMap.Size = new UnityEngine.Vector2(graphics.CanvasXToScreenX(width), graphics.CanvasYToScreenY(height));
                dfTileMap.BkgSize = new UnityEngine.Vector2(graphics.CanvasXToScreenX(width - 2 * m_borderSize),
                                                            graphics.CanvasYToScreenY(height - 2 * m_borderSize));
                dfTileMap.MapSize = new UnityEngine.Vector2(graphics.CanvasXToScreenX(width - 2 * m_borderSize - 2 * m_margin - m_numExtraColPixels),
                                                            graphics.CanvasYToScreenY(height - 2 * m_borderSize - 2 * m_margin - m_numExtraRowPixels));
            }
            dfTileMap.Invalidate();
            m_prerenderBitmap = false;
        }
    }
}
