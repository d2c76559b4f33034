/// <summary>
/// Holds blink timing. The four-value setter starts the overall blink timer and the on/off timer at
/// the same time. The copy constructor copies all five fields through the copying setter; nothing
/// here reads them.
/// </summary>
public class SimpleBlinkInfo {
	public int m_nBlinkTime;
	public int m_nBlinkDuration;
	public int m_nBlinkOnOffTime;
	public int m_nBlinkOnOffDuration;
	public bool m_bBlink;
	
	public SimpleBlinkInfo ()
	{
	}
	
	public SimpleBlinkInfo (SimpleBlinkInfo blinkInfo)
	{
		SetSimpleBlinkInfo (blinkInfo);
	}
	
	public void SetSimpleBlinkInfo (int time, int blinkDuration, int blinkOnOffDuration, bool blink)
	{
		m_nBlinkTime = time;
		m_nBlinkDuration = blinkDuration;
		m_nBlinkOnOffTime = time;
		m_nBlinkOnOffDuration = blinkOnOffDuration;
		m_bBlink = blink;
	}
	
	public void SetSimpleBlinkInfo (SimpleBlinkInfo blinkInfo)
	{
		m_nBlinkTime = blinkInfo.m_nBlinkTime;
		m_nBlinkDuration = blinkInfo.m_nBlinkDuration;
		m_nBlinkOnOffTime = blinkInfo.m_nBlinkOnOffTime;
		m_nBlinkOnOffDuration = blinkInfo.m_nBlinkOnOffDuration;
		m_bBlink = blinkInfo.m_bBlink;
	}
}
