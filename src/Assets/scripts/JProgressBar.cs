/*
 * Models a segmented progress bar. The caller sets a total task count with Reset and reports work
 * through IncrementNumTasksDone, and the bar turns tasks done into a count of visible segments
 * that never shrinks until the next Reset. Size and layout come from SetMeasurements and
 * SetSegmentData. SetBRects turns them into a bounding rectangle, so it must be called again after
 * either changes. Draw walks the visible segments and picks which segment data point applies to
 * each. Drawing a single segment and the background is left empty for the owner to supply.
 */
using UnityEngine;
	public class JProgressBar
	{
		/// <summary>
		/// These are bit flags stored in m_nProperties. The low two bits describe the segment style
		/// and are replaced by SetSegmentData. Bit 4 marks a background image and is set or cleared
		/// by SetBgImage.
		/// </summary>
		public const int DEFAULT_PB_PROPERTY = 0;
		public const int IMAGE_SEGMENT_PB_PROPERTY = 1;
		public const int ITERPOLATE_SEGMENT_PB_PROPERTY = 2;
		public const int IMAGE_BG_PB_PROPERTY = 4;
		
		private int		m_nBorderThickness;
		private int		m_nSegmentWidth;
		private int		m_nSegmentHeight;
		private int		m_nSegmentSeparation;
		private int		m_nSegmentHorzMargin;
		private int		m_nSegmentVertMargin;
		private int		m_nNumSegments;
		private AAImage[]	m_pSegmentData;
		private int     m_nNumSegmentDataPoints;
		private int[]	m_pSegmentDataLocs;
		private AAImage		m_pBgImage;
		
		private int		m_nNumTasks;
		private int		m_nNumTasksDone;
		private int		m_nNumSegmentsVisible;
	
		private int m_nProperties;
		
		private AARect m_sBRect;
		
		
		/// <summary>
		/// The defaults are no border and 35 segments of 8 by 40, with a separation of 8 and
		/// margins of 4. SetSegmentData runs after SetMeasurements because image segments may
		/// override the width and height. SetBRects comes last so the rectangle uses the final
		/// sizes.
		/// </summary>
		public JProgressBar(JBgManager bgMgr)
		{
			m_sBRect = new AARect();
			m_nProperties = DEFAULT_PB_PROPERTY;
		
			SetMeasurements(0,35);
			SetColors(Dfn.DEFAULT_PROGRESS_BAR_BORDER_COLOR, Dfn.DEFAULT_PROGRESS_BAR_BG_COLOR);
		
			SetSegmentData(0, 0,  null,  0,  null, 0,  null,0,  null,0);
		
			SetBgImage(null);
		
			SetBRects(0,0);

			Reset(0);
		}
		
		/// <summary>
		/// Example with the defaults: the width is 35*8 + 34*8 + 0 + 2*4 = 560 and the height is 40
		/// + 0 + 2*4 = 48.
		/// </summary>
		public void SetBRectDimensions()
		{
			//Set Width & Height
			m_sBRect.RectSetDimensions(m_nNumSegments*m_nSegmentWidth+(m_nNumSegments-1)*m_nSegmentSeparation+2*m_nBorderThickness+2*m_nSegmentHorzMargin,  m_nSegmentHeight+2*m_nBorderThickness+2*m_nSegmentVertMargin);
		}
		public void SetBRectLocations(int xLoc, int yLoc)
		{
			//Set top left corner
			m_sBRect.RectSetLocation(xLoc, yLoc);
		}
		
		public int GetWidth()
		{
			return m_sBRect.dx;
		}
		
		public int GetHeight()
		{
			return m_sBRect.dy;
		}
		
		public AARect GetBRect()
		{
			return m_sBRect;
		}
		
		public void SetBRects()
		{
			SetBRects(0,0);
		}
		public void SetBRects(int xLoc, int yLoc)
		{
			SetBRectDimensions();
			SetBRectLocations(xLoc, yLoc);
		}
		
		/// <summary>
		/// Sets the total and hides all segments. A numTasks of 0 keeps the bar empty, because
		/// GetNumSegmentsVisible then returns 0.
		/// </summary>
		public void Reset(int numTasks)
		{
			m_nNumTasks = numTasks;
			m_nNumTasksDone = 0;
			m_nNumSegmentsVisible=0;
		}
		
		//Drawing
		public void DrawSegment(int segment, AARect segmentRect, int dataPoint, AARect clipRect)
		{
			//Decided that whether this is drawn as a box or any other format is up to the programmer creating and managing the progress bar.
		}
		
		public void DrawSegments(int firstSegment, int lastSegment, AARect clipRect)
		{
			int dataPoint, segment;
			// The rectangle starts at firstSegment's position inside the border and margins. It
			// moves right by one segment width plus the separation for each segment drawn.
			AARect segmentRect = new AARect(m_sBRect.x+m_nBorderThickness+m_nSegmentHorzMargin+firstSegment*(m_nSegmentWidth+m_nSegmentSeparation), m_sBRect.y+m_nBorderThickness+m_nSegmentVertMargin, m_nSegmentWidth,m_nSegmentHeight);
		
			// Scans data points from the last one down to index 1 and stops at the first whose
			// start location is below firstSegment. If none qualifies, the search ends at data
			// point 0.
			for(dataPoint=m_nNumSegmentDataPoints-1;dataPoint>0;dataPoint--)
			{
				if(firstSegment>m_pSegmentDataLocs[dataPoint]) break;
			}
		
			for(segment=firstSegment; segment<=lastSegment; segment++)
			{
				DrawSegment(segment, segmentRect, dataPoint, clipRect);
				segmentRect.x+=(m_nSegmentWidth+m_nSegmentSeparation);
				
				// Moves to the next data point once the following segment reaches that point's
				// start. Example: with locations {0, 10}, drawing from segment 0 uses data point 0
				// for segments 0 to 9 and data point 1 from segment 10 on.
				if(dataPoint<m_nNumSegmentDataPoints-1 && segment+1>=m_pSegmentDataLocs[dataPoint+1]) dataPoint++;
			}
		}
		
		public void DrawBg(AARect clipRect)
		{
			AARect bgRect = new AARect(m_sBRect);
			bgRect.RectInset(m_nBorderThickness, m_nBorderThickness);
			
			//Decided that whether this is drawn as a box or any other format is up to the programmer creating and managing the progress bar.
		}
		
		public void Draw(int xLoc, int yLoc, AARect clipRect)
		{
			SetBRectLocations(xLoc, yLoc);
			
			Draw(clipRect);
		}
		
		public void Draw(AARect clipRect)
		{
			DrawBg(clipRect);
			// Only segments made visible by progress are drawn, from 0 through
			// m_nNumSegmentsVisible-1. With none visible, the loop draws nothing.
			DrawSegments(0,m_nNumSegmentsVisible-1, clipRect);
		}
		
		public int GetNumSegmentsVisible()
		{
			// Integer division rounds down. Example: 15 tasks and 35 segments with 4 done gives
			// 140/15 = 9 segments.
			if(m_nNumTasks>0)
				return ((m_nNumTasksDone*m_nNumSegments)/m_nNumTasks);
			else
				return 0;
		}
		
		public int GetNumTasks()
		{
			return 	m_nNumTasks;
		}
		
		public void IncrementNumTasksDone(int increment)
		{
			// Completed tasks are capped at the total, and the visible count only rises. A
			// negative increment lowers the tally but leaves the shown segments in place.
			m_nNumTasksDone+=increment;
			if(m_nNumTasksDone>m_nNumTasks) m_nNumTasksDone=m_nNumTasks;
			
			int numSegmentsVisible = GetNumSegmentsVisible();
			if(numSegmentsVisible>m_nNumSegmentsVisible) m_nNumSegmentsVisible=numSegmentsVisible;
		}
		
		public void SetMeasurements(int borderThickness, int numSegments)
		{
			SetMeasurements(borderThickness,numSegments,8,40,8,4,4);
		}
		
		public void SetMeasurements(int borderThickness, int numSegments, int segmentWidth, int segmentHeight, int segmentSeparation, int segmentHorzMargin, int segmentVertMargin)
		{
			m_nBorderThickness = borderThickness;
			m_nNumSegments = numSegments;
			m_nSegmentWidth = segmentWidth;
			m_nSegmentHeight = segmentHeight;
			m_nSegmentSeparation = segmentSeparation;
			m_nSegmentHorzMargin = segmentHorzMargin;
			m_nSegmentVertMargin = segmentVertMargin;
		}
		
		public void SetColors(uint border, uint bg)
		{
		}
		
		public void SetSegmentData(int properties, int numSegmentDataPoints, AAImage segmentData1)
		{
			SetSegmentData(properties,numSegmentDataPoints,segmentData1,0, null, 0, null, 0, null, 0);
		}
		
		public void SetSegmentData(int properties, int numSegmentDataPoints, AAImage segmentData1, int segmentData1Loc, AAImage segmentData2, int segmentData2Loc, AAImage segmentData3, int segmentData3Loc, AAImage segmentData4, int segmentData4Loc)
		{
			AAImage[] segmentDataList = {segmentData1, segmentData2, segmentData3, segmentData4};
			int[] segmentDataListLocs = {segmentData1Loc, segmentData2Loc, segmentData3Loc, segmentData4Loc};
			// Only the two segment bits are cleared and set, leaving IMAGE_BG_PB_PROPERTY as
			// SetBgImage left it. At most four data points can be passed, and numSegmentDataPoints
			// says how many of them count.
			m_nProperties &= ~3;
			m_nProperties |= (properties&3);//Segment Property Bits;
			
			m_nNumSegmentDataPoints = numSegmentDataPoints;
			m_pSegmentData = segmentDataList;
			m_pSegmentDataLocs = segmentDataListLocs;
		
			// Image segments take their size from frame 0 of the first image, which must then be
			// non-null. Call SetBRects afterwards so the bar is resized.
			if((m_nProperties&IMAGE_SEGMENT_PB_PROPERTY)!=0)
			{
				m_nSegmentWidth=(int)m_pSegmentData[0].GetFrameWidth(0);
				m_nSegmentHeight=(int)m_pSegmentData[0].GetFrameHeight(0);
			}
		}
		
		public void SetBgImage(AAImage bgImage)
		{
			m_pBgImage = bgImage;
			
			if(m_pBgImage!=null)
				m_nProperties |= IMAGE_BG_PB_PROPERTY;
			else
				m_nProperties &= ~IMAGE_BG_PB_PROPERTY;
		}
	}
