using UnityEngine;

public class TextInfo {
	public object m_pText;				// String or PrerenderedText object
	public int m_nOffset;
	public int m_nLength;
	public int m_maxWidth;
	public int m_maxHeight;
	public AADrawText m_pDrawText;
	public AATextColors m_cColors = new AATextColors ();
	public PrerenderedText m_pPRT;		// Either ==null or points to last prerendered text used for this object
	public Vector2 m_screenSize;		// Screen size for last prerendered text used for this object

	public TextInfo (object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int maxWidth, int maxHeight)
	{
		Set (text, textOffset, textLength, drawText, colors, maxWidth, maxHeight);
		m_pPRT = null;
		m_screenSize.Set (0.0f, 0.0f);
	}

	public void Set (object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int maxWidth, int maxHeight)
	{
		m_pText = text;
		m_nOffset = textOffset;
		m_nLength = textLength;
		m_maxWidth = maxWidth;
		m_maxHeight = maxHeight;
		m_pDrawText = drawText;
		m_cColors._c0 = colors._c0;
		m_cColors._c1 = colors._c1;
		m_cColors._c2 = colors._c2;
		m_cColors._type = colors._type;
	}
}
