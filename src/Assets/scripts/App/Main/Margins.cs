/// <summary>
/// Holds four integer margins. The copy constructor and the Margins overload of SetMargins copy
/// each value, so later changes to the source leave the copy unchanged.
/// </summary>
public class Margins {
	public int m_nLeft;
	public int m_nRight;
	public int m_nTop;
	public int m_nBottom;
	
	public Margins ()
	{
	}
	
	public Margins (Margins margins)
	{
		SetMargins (margins);
	}
	
	public void SetMargins (int left, int right, int top, int bottom)
	{
		m_nLeft = left;
		m_nRight = right;
		m_nTop = top;
		m_nBottom = bottom;
	}
	
	public void SetMargins (Margins margins)
	{
		m_nLeft = margins.m_nLeft;
		m_nRight = margins.m_nRight;
		m_nTop = margins.m_nTop;
		m_nBottom = margins.m_nBottom;
	}
}
