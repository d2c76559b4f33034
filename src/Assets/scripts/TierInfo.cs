public class TierInfo
{
	public const int NUM_MASK_WORDS = 5;
	public const int NUM_BITS_PER_MASK_WORD = 32;

	public ObjType m_nFirstImage;
	public int m_nNumImages;
	public int m_nLargestImageSize;
	public int m_nNumLoadImages;
	public int m_nLargestLoadImageSize;
	public int[] m_pLoadImageMask;

	public TierInfo()
	{
		m_pLoadImageMask = new int[NUM_MASK_WORDS];
	}

	public void SetTierInfo(ObjType firstImage, int numImages)
	{
		// Set tier image range.
		m_nFirstImage = firstImage;
		m_nNumImages = numImages;

		// Find largest object image size in the tier.
		m_nLargestImageSize = 0;
		for (int i = 0; i < m_nNumImages; i++)
		{
			// Compute size.
			// Don't include accessory objects here!
			// This will result in loading accessory object images that may be larger than
			// the master image they're accessed by, into the master image's image pointer.
			LoadObjectImageInfo loadInfo = new LoadObjectImageInfo();
			loadInfo.SetLoadObjectImageInfo((ObjType)(i + (int)m_nFirstImage), false);
			int size = PeldaVioImageManager.GetSize(loadInfo.m_nImageId);

			// Update largest size.
			if (size > m_nLargestImageSize)
				m_nLargestImageSize = size;
		}

		// Clear load object image mask.
		ClearLoadObjectImageMask();
	}

	public void ClearLoadObjectImageMask()
	{
		m_nNumLoadImages = 0;
		m_nLargestLoadImageSize = 0;
		for (int i = 0; i < NUM_MASK_WORDS; i++)
			m_pLoadImageMask[i] = 0;
	}

	public bool IsLoadImageMaskBitSet(int bitNum)
	{
		return ((1 << (bitNum % NUM_BITS_PER_MASK_WORD) & m_pLoadImageMask[bitNum / NUM_BITS_PER_MASK_WORD]) != 0);
	}

	public void SetLoadObjectImageMaskBit(int bitNum)
	{
		m_pLoadImageMask[bitNum / NUM_BITS_PER_MASK_WORD] |= (1 << (bitNum % NUM_BITS_PER_MASK_WORD));
	}
}
