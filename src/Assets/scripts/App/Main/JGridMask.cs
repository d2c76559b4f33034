/*
 * Stores one bit per cell of a columns × rows × planes grid in an int array, with each row of each
 * plane padded to whole 32-bit words. Load and Save stream the words in array order, so a saved
 * mask loads back correctly only into one built with the same dimensions.
 */
using System.IO;

public class JGridMask {
	public const int NUM_BITS_PER_WORD = 32;

	private int m_nNumRowWords;
	private int m_nNumRows;
	private int m_nNumPlanes;
	private int[] m_pMask;

	public JGridMask(int numCols, int numRows, int numPlanes)
	{
		// Rounds up: 33 columns need 2 words, while 32 need 1.
		m_nNumRowWords = (numCols + NUM_BITS_PER_WORD - 1) / NUM_BITS_PER_WORD;
		m_nNumRows = numRows;
		m_nNumPlanes = numPlanes;
		m_pMask = new int[m_nNumRowWords * m_nNumRows * m_nNumPlanes];
	}

	public void Load (MemFile mf)
	{
		for (int i = 0; i < m_nNumRowWords * m_nNumRows * m_nNumPlanes; i++) {
			m_pMask [i] = mf.readInt ();
		}
	}

	public void Save (BinaryWriter dos)
	{
		for (int i = 0; i < m_nNumRowWords * m_nNumRows * m_nNumPlanes; i++) {
			dos.Write (m_pMask [i]);
		}
	}

	public int GetWordIndex (int col, int row, int plane)
	{
		// Words are grouped by row, then by plane within the row, then by column word. With 2 row
		// words and 3 planes, col 40, row 1, plane 2 is word 1·6 + 2·2 + 1 = 11.
		return (row * m_nNumRowWords * m_nNumPlanes + plane * m_nNumRowWords + col / (int)(NUM_BITS_PER_WORD));
	}

	public int GetRowIndex (int row, int plane)
	{
		return (row * m_nNumRowWords * m_nNumPlanes + plane * m_nNumRowWords);
	}

	public void SetBit (int col, int row, int plane)
	{
		m_pMask [GetWordIndex (col, row, plane)] |= (1 << (col % NUM_BITS_PER_WORD));
	}

	public void ClearBit (int col, int row, int plane)
	{
		m_pMask [GetWordIndex (col, row, plane)] &= ~(1 << (col % NUM_BITS_PER_WORD));
	}

	public void ClearRow (int row, int plane)
	{
		int i;
		int rowIndex = GetRowIndex (row, plane);

		for (i = 0; i < m_nNumRowWords; i++) {
			m_pMask [rowIndex + i] = 0;
		}
	}

	public bool IsBitSet (int col, int row, int plane)
	{
		return (!((m_pMask [GetWordIndex (col, row, plane)] & (1 << col % NUM_BITS_PER_WORD)) == 0));
	}
}
