
/// <summary>
/// Caches object and scoreboard images, loading object images either on demand or in batches chosen
/// through a bitmask kept per tier. Callers mark types with SetLoadObjectImageMaskBit, or a whole
/// tier with SetLoadObjectImageMask, and then call LoadObjectImages, which loads each marked type
/// whose slot is still empty and then clears that tier's mask and counters. Scoreboard images go
/// into a separate array, filled by LoadScoreboardImages. Each TierInfo holds its tier's first
/// type, image count, mask and pending-load counters. There is a single tier here, covering 92
/// object slots.
/// </summary>
public class PeldaVioImageManager
{
	public const int NUM_TIERS = 1;

	public const int TIER_1 = 1;
	public const int ALL_TIERS = 1;

	public const ObjType FIRST_TIER_1_OBJECT = ObjType.PLAYER_OBJECT;

	AAImage[] m_pObjectImages;
	AAImage[] m_pScoreboardImages;

	public const int LARGEST_SCOREBOARD_IMAGE = 80;

	// Tier Information.
	TierInfo[] m_pTiersInfo;

	public PeldaVioImageManager()
	{
		// Object slots are indexed by (int)ObjType, so a type's integer value must stay below 92.
		// There are seven scoreboard slots, indexed 0 to 6.
		m_pObjectImages = new AAImage[92];
		m_pScoreboardImages = new AAImage[7];

		m_pTiersInfo = new TierInfo[NUM_TIERS];
		for (int i = 0; i < NUM_TIERS; i++)
			m_pTiersInfo[i] = new TierInfo();

		for (int i = 0; i < 92; i++)
			m_pObjectImages[i] = null;

		for (int i = 0; i < 7; i++)
			m_pScoreboardImages[i] = null;

		// SetTierInfo also works out the tier's largest image size and clears its load mask, so
		// the tier is ready for marking.
		m_pTiersInfo[0].SetTierInfo(ObjType.PLAYER_OBJECT, 92);
	}

	public void SetLoadObjectImageMask(int tierMask)
	{
		for (int i = 0; i < NUM_TIERS; i++)
		{
			// The shift is evaluated before the AND, so this tests bit i of tierMask. ALL_TIERS
			// (1) selects tier 0.
			if ((1 << i & tierMask) != 0)
			{
				// Set load tier info.
				TierInfo tierInfo = m_pTiersInfo[i];
				// Every word is set to -1, so all 160 mask bits are marked, including bits past
				// m_nNumImages. LoadObjectImages only scans the first m_nNumImages bits, and it
				// skips slots that are already loaded.
				tierInfo.m_nNumLoadImages = tierInfo.m_nNumImages;
				tierInfo.m_nLargestLoadImageSize = tierInfo.m_nLargestImageSize;

				// Set load image mask.
				for (int j = 0; j < TierInfo.NUM_MASK_WORDS; j++)
					tierInfo.m_pLoadImageMask[j] = -1;
			}
		}
	}

	public int GetTier(ObjType type)
	{
		// Types of 92 or more return -1. Otherwise tiers are scanned from the last one down, and
		// the first tier whose first type is not above the given type wins. If no tier qualifies,
		// the loop runs out and the result is -1.
		int tier = -1;

		if ((int)type < 92)
		{
			tier = NUM_TIERS - 1;
			for (; tier >= 0; tier--)
			{
				if ((int) type >= (int) m_pTiersInfo[tier].m_nFirstImage)
					break;
			}
		}

		return tier;
	}

	/// <summary>
	/// Any non-negative image id yields 20000, and a negative id yields 0. For example, GetSize(-1)
	/// returns 0.
	/// </summary>
	public static int GetSize(int imageId)
	{
		int size = 0;

		if (imageId >= 0)
			size = 20000;

		return size;
	}

	public void SetLoadObjectImageMaskBit(ObjType type, bool setAccessoryImageBits)
	{
		// Get tier info.
		int tier = GetTier(type);

		// Check for empty type.
		if (tier >= 0 && tier < NUM_TIERS)
		{
			// Determine additional image info.
			LoadObjectImageInfo loadInfo = new LoadObjectImageInfo();
			TierInfo tierInfo = m_pTiersInfo[tier];
			// This is the type's bit position inside its own tier's mask.
			int bitNum = (int) type - (int) tierInfo.m_nFirstImage;

			// Set master image info.
			loadInfo.SetLoadObjectImageInfo(type, setAccessoryImageBits);

			// Update mask info if this image hasn't already been loaded.
			if (m_pObjectImages[(int)type] == null &&
				!tierInfo.IsLoadImageMaskBitSet(bitNum))
			{
				// Update load image info.
				int size = GetSize(loadInfo.m_nImageId);
				if (size > tierInfo.m_nLargestLoadImageSize)
					tierInfo.m_nLargestLoadImageSize = size;

				// Update mask and counter.
				tierInfo.SetLoadObjectImageMaskBit(bitNum);
				// The counter rises only when the bit was newly set, so marking the same type
				// twice counts once. Accessory types are marked afterward by recursion, even when
				// the master type was already marked.
				tierInfo.m_nNumLoadImages++;
			}

			// Set accessory image info.
			for (int i = 0; i < loadInfo.m_nNumAccessoryObjects; i++)
				SetLoadObjectImageMaskBit(loadInfo.m_pAccessoryObjects[i], false);
		}
	}

	public int GetNumLoadObjectImages()
	{
		int numImages = 0;
		for (int i = 0; i < NUM_TIERS; i++)
			numImages += m_pTiersInfo[i].m_nNumLoadImages;
		return numImages;
	}

	public void BeginLoadImages(int largestImageId)
	{
	}

	public void BeginLoadObjectImages()
	{
		int largestSize = 0;
		for (int i = 0; i < NUM_TIERS; i++)
		{
			if (m_pTiersInfo[i].m_nLargestLoadImageSize > largestSize)
				largestSize = m_pTiersInfo[i].m_nLargestLoadImageSize;
		}
	}

	public void EndLoadImages()
	{
	}

	public void LoadObjectImage(ObjType type)
	{
		// Load master object image.
		ObjType saveType = type;
		// A negative image id leaves the slot null, so later calls will try to load it again.
		if (m_pObjectImages[(int)type] == null)
		{
			LoadObjectImageInfo loadInfo = new LoadObjectImageInfo();
			loadInfo.SetLoadObjectImageInfo(type, false);

			if (loadInfo.m_nImageId >= 0)
			{
				m_pObjectImages[(int)type] = AAImage.LoadImage(loadInfo.m_nImageId, 
					loadInfo.m_nNumFrames, 1);
			}
		}

		// Update object type.
		if (type != saveType)
			m_pObjectImages[(int)saveType] = m_pObjectImages[(int)type];
	}

	/// <summary>
	/// Tiers with no pending loads are skipped. The progress bar advances once per marked bit, even
	/// when that image was already cached.
	/// </summary>
	public void LoadObjectImages(JProgressBar progressBar)
	{
		// Load object images masked in the load object image mask.
		BeginLoadObjectImages();
		for (int i = 0; i < NUM_TIERS; i++)
		{
			TierInfo tierInfo = m_pTiersInfo[i];
			if (tierInfo.m_nNumLoadImages > 0)
			{
				// Check each image to see if it is masked or not.
				for (int j = 0; j < tierInfo.m_nNumImages; j++)
				{
					if (tierInfo.IsLoadImageMaskBitSet(j))
					{
						// This maps mask bit j back to its type. For example, bit 3 gives the
						// tier's first type plus 3.
						LoadObjectImage((ObjType) (j + (int) tierInfo.m_nFirstImage));
						if (progressBar != null)
							progressBar.IncrementNumTasksDone(1);
					}
				}

				// Clear mask.
				tierInfo.ClearLoadObjectImageMask();
			}
		}
		EndLoadImages();
	}

	public void LoadScoreboardImages()
	{
		BeginLoadImages(LARGEST_SCOREBOARD_IMAGE);

		// Slot 5 receives a 15-frame image and slot 6 a 5-frame image. Slots 0 through 4 receive
		// single-frame images.
		m_pScoreboardImages[5] = AAImage.LoadImage(LARGEST_SCOREBOARD_IMAGE, 15, 1);
		m_pScoreboardImages[6] = AAImage.LoadImage(122, 5, 1);

		m_pScoreboardImages[0] = AAImage.LoadImage(125, 1, 1);
		m_pScoreboardImages[1] = AAImage.LoadImage(76, 1, 1);
		m_pScoreboardImages[2] = AAImage.LoadImage(77, 1, 1);
		m_pScoreboardImages[3] = AAImage.LoadImage(78, 1, 1);
		m_pScoreboardImages[4] = AAImage.LoadImage(79, 1, 1);

		EndLoadImages();
	}

	/// <summary>
	/// Only slots 0 and 4 are replaced. The other scoreboard slots keep their current images.
	/// </summary>
	public void ReloadScoreboardLanguageDependentImages()
	{
		m_pScoreboardImages[0] = AAImage.LoadImage(125, 1, 1);
		m_pScoreboardImages[4] = AAImage.LoadImage(79, 1, 1);
	}

	/// <summary>
	/// Only the cached images are dropped. Load masks and counters are left unchanged.
	/// </summary>
	public void UnloadObjectImages(int tierMask)
	{
		for (int i = 0; i < NUM_TIERS; i++)
		{
			if ((1 << i & tierMask) != 0)
			{
				TierInfo tierInfo = m_pTiersInfo[i];
				for (int j = 0; j < tierInfo.m_nNumImages; j++)
					m_pObjectImages[(int)tierInfo.m_nFirstImage + j] = null;
			}
		}
	}

	public void UnloadScoreboardImages()
	{
		for (int i = 0; i < 7; i++)
			m_pScoreboardImages[i] = null;
	}

	public void UnloadAllImages()
	{
		UnloadObjectImages(ALL_TIERS);
		UnloadScoreboardImages();
	}

	/// <summary>
	/// This can still return null when the type has a negative image id.
	/// </summary>
	public AAImage GetObjectImage(ObjType type)
	{
		if (m_pObjectImages[(int)type] == null)
			LoadObjectImage(type);
		return m_pObjectImages[(int)type];
	}

	public int GetObjectImageWidth(ObjType type)
	{
		// The slot must already be loaded, for example through GetObjectImage. A null slot throws
		// a NullReferenceException.
		return (int) m_pObjectImages[(int)type].GetFrameWidth(0);
	}

	public int GetObjectImageHeight(ObjType type)
	{
		return (int) m_pObjectImages[(int)type].GetFrameHeight(0);
	}

	/// <summary>
	/// The type must be a slot index from 0 to 6.
	/// </summary>
	public AAImage GetScoreboardImage(int type)
	{
		return m_pScoreboardImages[type];
	}

	public int GetScoreboardImageWidth(int type)
	{
		return (int) m_pScoreboardImages[type].GetFrameWidth(0);
	}

	public int GetScoreboardImageHeight(int type)
	{
		return (int) m_pScoreboardImages[type].GetFrameHeight(0);
	}
}
