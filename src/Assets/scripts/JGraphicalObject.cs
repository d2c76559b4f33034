/*
 * Wraps one drawable item (an image, bitmap, progress bar or text) together with its Unity
 * GameObject, a pixel bounding rect, and optional motion, animation, blink, margin, shake, scale,
 * pulse, bounce and fade state. Objects come from the ReuseOrCreate* factories, which pop an entry
 * from a pool list and run Init, or make a new one. The Set*Data methods then store the payload
 * and property bits and call SetBRectDimensions, which sizes the rect and creates or resizes the
 * Unity object. Each frame, Move and UpdateData advance the timers and raise REDRAW_GOF, and Draw
 * then pushes the result to Unity. ReleaseObject either hides the object and returns it to m_pool
 * or destroys its Unity object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JGraphicalObject
{
	/// <summary>
	/// Bits for m_nFlags, combined with OR. Of the BOUNCE bits, Draw honours LEFT over RIGHT and UP
	/// over DOWN when both of a pair are set.
	/// </summary>
	public const int ERASE_GOF = 0x00000001;
	public const int REDRAW_GOF = 0x00000002;
	public const int VISIBLE_GOF = 0x00000004;
	public const int PULSE_GOF = 0x00000008;
	public const int BOUNCE_LEFT_GOF = 0x00000010;
	public const int BOUNCE_RIGHT_GOF = 0x00000020;
	public const int BOUNCE_UP_GOF = 0x00000040;
	public const int BOUNCE_DOWN_GOF = 0x00000080;
	public const int FADE_OUT_GOF = 0x00000100;
	public const int KEEP_IN_WINDOW_GOF = 0x00000200;
	public const int INVISIBLE_GOF = 0x00001000;	// one-shot request: hide the game object now
	
	// object properties
	public const int PROP_NONE = 0;
	/// <summary>
	/// Bits for m_nProperties. The IMAGE, BITMAP, PROGRESS_BAR and TEXT bits decide how m_nData is
	/// cast. SetBRectDimensions and UpdateSprite both test them in the order bitmap, image,
	/// progress bar, text, so the first match wins.
	/// </summary>
	private const int PROP_IMAGE_OBJECT = 0x00000004;
	private const int PROP_BITMAP_OBJECT = 0x00000020;
	private const int PROP_PROGRESS_BAR_OBJECT = 0x00000040;
	/// <summary>
	/// Marks an object already sitting in its pool, so a second ReleaseObject does not add it
	/// twice. Init clears it on reuse.
	/// </summary>
	private const int PROP_RELEASED_OBJECT_TO_POOL = 0x00020000;
	/// <summary>
	/// Clamped objects never tile (see TileHorz/TileVert). They are stretched through localScale
	/// instead.
	/// </summary>
	private const int PROP_CLAMP_DIMENSIONS = 0x00080000;
	private const int PROP_ANIM_2X_WIDTH = 0x00100000;
	private const int PROP_MAINTAIN_ASPECT = 0x00400000;
	private const int PROP_TEXT_OBJECT = 0x00800000;
	private const int PROP_QUERY_TEXT = 0x01000000;
	private const int PROP_TILE_HORZ = 0x10000000;
	private const int PROP_TILE_VERT = 0x20000000;
	public const int PROP_WORLD_COORDS = 0x40000000;
	
	// Unity layers
	private const int DEFAULT_LAYER = 0;
	/// <summary>
	/// Objects on GUI_LAYER are positioned and updated through the dfPanel/dfControl helpers;
	/// objects on any other layer go through the plain GameObject and mesh path.
	/// </summary>
	private const int GUI_LAYER = 15;
	private const int GUI_BG_LAYER = 16;
	
	// sorting layer names
	private const string WORLD_BG_MANAGER_SORTING_LAYER_NAME = "World Bg Manager Layer";
	/// <summary>
	/// Sorting layer names that GetLayer maps to non-GUI Unity layers.
	/// </summary>
	private const string BUTTON_GUI_SORTING_LAYER_NAME = "Button GUI Bg Manager Layer";
	private const string SCOREBOARD_SORTING_LAYER_NAME = "Scoreboard Layer";
	
	// animation info flags and types
	private const int FORWARD_DIR_SAIF = 0x00000001;
	/// <summary>
	/// Bits in m_pSAI.m_nFlags. UpdateData turns DIR_CHANGED_SAIF into a redraw and Draw clears it.
	/// Init assigns ANIM_WAIT_UP_LOW as the animation type before its forced reset.
	/// </summary>
	private const int DIR_CHANGED_SAIF = 0x00000002;
	private const int ANIM_WAIT_UP_LOW = 4;
	
	// alignment
	public const int ALIGN_LEFT = 0;
	public const int ALIGN_CENTER = 1;
	public const int ALIGN_RIGHT = 2;
	public const int ALIGN_TOP = 0;
	public const int ALIGN_MIDDLE = 1;
	public const int ALIGN_BOTTOM = 2;
	
	/// <summary>
	/// Bounce amplitude. UpdateData computes the offset as 12 * sin(t / 150) truncated to int, so
	/// it swings between -12 and 12 pixels.
	/// </summary>
	private const float fBOUNCE_PIXELS = 12f;
	
	// Public fields
	public int m_nFlags;
	/// <summary>
	/// Pixel offset added when positioning the game object. UpdateShakeData recomputes it and
	/// TriggerShake zeroes it.
	/// </summary>
	public Vector3 m_shakeDelta = new Vector3();
	/// <summary>
	/// Free integer parameters. UpdateSprite uses m_nDataParm3 as the sprite index when there is no
	/// animation info.
	/// </summary>
	public int m_nDataParm1;
	public int m_nDataParm2;
	public int m_nDataParm3;
	public AARect m_sBRect; // b/c demos frequently use garbage collector, optimize and ini this at beginning
	/// <summary>
	/// Payload whose type follows the property bits: an AAImage, AABitmap, JProgressBar or
	/// TextInfo.
	/// </summary>
	public object m_nData; // use object to cover weird cases
	public int m_nProperties;
	public int m_bounceOffset;
	/// <summary>
	/// Fade window expressed as fractions of the motion duration; see the fade step in UpdateData.
	/// </summary>
	public float m_beginFadeAge;
	public float m_endFadeAge;
	public SimpleMotionInfo m_pSMI;
	public SimpleAnimationInfo m_pSAI;
	public SimpleBlinkInfo m_pSBI;
	public Margins m_pMargins;
	/// <summary>
	/// List that ReleaseObject returns this object to. When it is null, releasing destroys the
	/// Unity object instead.
	/// </summary>
	public List<JGraphicalObject> m_pool;
	public GameObject m_gameObject;
	/// <summary>
	/// Set for GUI-layer images, bitmaps and text labels. While m_dfControl is non-null,
	/// visibility, opacity and colour go to it rather than to the GameObject or MeshRenderer.
	/// </summary>
	public dfPanel m_dfPanel;
	public dfControl m_dfControl;
	/// <summary>
	/// Renderer and mesh for non-GUI sprites, filled in by UnityUtils.CreateBasicOrTiledGameObject.
	/// </summary>
	public MeshRenderer m_meshRenderer;
	public MeshFilter m_meshFilter;
	/// <summary>
	/// Chooses the Unity layer via GetLayer and the panel that text labels are created in.
	/// </summary>
	public string m_sortingLayerName;
	public int m_sortingOrder;
	// shake data
	public float m_shakeStartIntensity;
	public float m_shakePeriod;
	public int m_shakeStartTime;
	public int m_shakeDuration;
	public bool m_horzShake;
	// scale data
	public float m_scaleStartValue;
	public float m_scaleEndValue;
	public int m_scaleStartTime;
	public int m_scaleDuration;
	// pulse data
	public int m_pulseTimeShift;
	
	// Constructors
	public JGraphicalObject()
	{
        // Allocated before SetData, because SetData ends in SetBRectDimensions, which writes into
        // this rect.
        m_sBRect = new AARect();
		// initialize data members
		SetData(null, 0, 0, 0, 0, null, 0);
		// Init runs last and overwrites these flags. The info objects are null at this point, so
		// only its flag, shake, scale and pulse resets take effect.
		m_nFlags = 0;
		m_pSMI = null;
		m_pSAI = null;
		m_pSBI = null;
		m_pMargins = null;
		
		// Unity game object data
		m_gameObject = null;
		m_dfPanel = null;
		m_dfControl = null;
		m_meshRenderer = null;
		m_meshFilter = null;
		m_sortingLayerName = null;
		m_sortingOrder = 0;
		
		// reset other stuff
		Init();
	}
	
	/// <summary>
	/// Pooled objects are hidden and kept intact for reuse. forceDestroy, or the absence of a pool,
	/// destroys the Unity object instead.
	/// </summary>
	public void ReleaseObject(bool forceDestroy=false)
	{
		// The released bit guards against adding the same object to the pool twice.
		if (!forceDestroy && m_pool != null)
		{
			// return this to its pool
			if ((m_nProperties & PROP_RELEASED_OBJECT_TO_POOL) == 0)
			{
				CheckSetGameObjectActive(false);
				m_nProperties |= PROP_RELEASED_OBJECT_TO_POOL;
				m_pool.Add(this);
			}
		}
		else
		{
			// destroy all Unity data
			if (m_gameObject != null)
			{
				// The references are cleared so that a later SetBRectDimensions or
				// CheckMakePrerenderedText builds a fresh Unity object. m_nData and the info
				// objects are kept.
				UnityEngine.Object.Destroy(m_gameObject);
			}
			m_gameObject = null;
			m_dfPanel = null;
			m_dfControl = null;
			m_meshRenderer = null;
			m_meshFilter = null;
		}
	}
	
	/// <summary>
	/// dfControl visibility takes precedence over the GameObject's active state. Either one is
	/// written only when it differs from the requested value.
	/// </summary>
	public void CheckSetGameObjectActive(bool active)
	{
		if (m_dfControl != null)
		{
			if (active != m_dfControl.GetIsVisibleRaw())
			{
				m_dfControl.IsVisible = active;
			}
		}
		else if (m_gameObject != null)
		{
			if (active != m_gameObject.activeSelf)
			{
				m_gameObject.SetActive(active);
			}
		}
	}
	
	public void SetGameObjectScale(float x=1, float y=1, float z=1)
	{
		if (m_gameObject != null)
		{
			m_gameObject.transform.localScale = new Vector3(x, y, z);
		}
	}
	
	/// <summary>
	/// Changes only alpha and keeps rgb. In Unity, reading MeshRenderer.material gives this
	/// renderer its own material instance, so other objects are not affected.
	/// </summary>
	public void SetGameObjectOpacity(float a)
	{
		if (m_dfControl != null)
		{
			m_dfControl.Opacity = a;
		}
		else if (m_meshRenderer != null)
		{
			Color color = m_meshRenderer.material.color;
			m_meshRenderer.material.color = new Color(color.r, color.g, color.b, a);
		}
	}
	
	public void SetGameObjectColor(Color color)
	{
		if (m_dfControl != null)
		{
			m_dfControl.Color = color;
		}
		else if (m_meshRenderer != null)
		{
			m_meshRenderer.material.color = color;
		}
	}
	
	/// <summary>
	/// Keeps the current bounding size and moves only the position to (x, y).
	/// </summary>
	public void SetGameObjectPosition(int x, int y)
	{
        AARect brect = new AARect(x, y, m_sBRect.dx, m_sBRect.dy);
        SetGameObjectPosition(brect);
	}
    
    /// <summary>
    /// Does nothing until a game object exists. Both paths add the current shake offset to the
    /// rect.
    /// </summary>
    public void SetGameObjectPosition(AARect rect)
	{
		if (m_gameObject != null)
		{
			if (m_gameObject.layer == GUI_LAYER)
			{
				UnityUtils.SetDFGameObjectPosition(m_dfPanel, m_dfControl, rect, m_shakeDelta.x, m_shakeDelta.y);
			}
			else
			{
				UnityUtils.SetNormalGameObjectPosition(m_gameObject, rect, m_shakeDelta.x, m_shakeDelta.y);
			}
		}
	}

	/// <summary>
	/// Resets per-use state while keeping m_nData, the Unity object and the info objects, so a
	/// pooled object can be reused without reallocating them.
	/// </summary>
	public void Init()
	{
		// set up flags
		m_nFlags = REDRAW_GOF | VISIBLE_GOF;
		
		// clear object properties
		m_nProperties &= ~(PROP_RELEASED_OBJECT_TO_POOL | PROP_WORLD_COORDS);
		m_bounceOffset = 0;
		// Duration 0 zeroes the shake. The scale call with duration 0 sets the target to 1 and
		// applies it at once through UpdateScaleData.
		TriggerShake(0, 0);
		TriggerScale(0, 1, 0);
		m_pulseTimeShift = 0;
		
		// reset all data
		if (m_pSAI != null)
		{
			// Sets the animation type first so that the forced reset starts from that type.
			m_pSAI.m_eAnimType = ANIM_WAIT_UP_LOW;
			CheckResetAnimation(true, 0);
		}
		if (m_pSMI != null)
		{
			// Zeroes both speeds before resetting the motion at time 0.
			m_pSMI.m_nXSpeed = m_pSMI.m_nYSpeed = 0;
			ResetMotion(0);
		}
		// StopBlink also forces VISIBLE_GOF, which only matters if blink info exists.
		StopBlink();
	}
	
	public void SetFlags(int flags)
	{
		m_nFlags |= flags;
	}
	
	public void ClearFlags(int flags)
	{
		m_nFlags &= ~flags;
	}
	
	/// <summary>
	/// Returns true if any of the given bits is set, not only when all of them are.
	/// </summary>
	public bool IsFlagSet(int flag)
	{
		return (m_nFlags & flag) != 0;
	}
	
	/// <summary>
	/// Tiling is suppressed whenever clamping is on, because clamped images are scaled rather than
	/// repeated.
	/// </summary>
	public bool TileHorz()
	{
        return (m_nProperties & PROP_TILE_HORZ) != 0 && (m_nProperties & PROP_CLAMP_DIMENSIONS) == 0;
	}
	
	public bool TileVert()
	{
        return (m_nProperties & PROP_TILE_VERT) != 0 && (m_nProperties & PROP_CLAMP_DIMENSIONS) == 0;
	}

    /// <summary>
    /// Names other than the three listed, including null, fall back to GUI_LAYER. For example,
    /// "Scoreboard Layer" maps to 16 and "World Bg Manager Layer" maps to 0.
    /// </summary>
    public int GetLayer(string sortingLayerName)
    {
        int layer = GUI_LAYER; // we use GUI as default for scale purpose
        if (sortingLayerName != null && sortingLayerName.CompareTo(WORLD_BG_MANAGER_SORTING_LAYER_NAME) == 0)
        {
            layer = DEFAULT_LAYER;
        }
        else if (sortingLayerName != null && (sortingLayerName.CompareTo(BUTTON_GUI_SORTING_LAYER_NAME) == 0 || sortingLayerName.CompareTo(SCOREBOARD_SORTING_LAYER_NAME) == 0))
        {
            layer = GUI_BG_LAYER;
        }
        return layer;
    }
	
	/// <summary>
	/// Takes the last pool entry because removing from the end of a List does not shift elements.
	/// The entry is re-initialised but still carries its old m_nData for the Set*Data methods to
	/// reuse.
	/// </summary>
	public static JGraphicalObject ReuseOrCreateObject(List<JGraphicalObject> pool)
	{
		JGraphicalObject obj;
		if (pool != null && pool.Count > 0)
		{
			// reuse the last object in the pool
			int len = pool.Count - 1;
			obj = pool[len];
			pool.RemoveAt(len);
			obj.Init();
		}
		else
		{
			obj = new JGraphicalObject();
		}
		return obj;
	}
    
    /// <summary>
    /// Gets a pooled or new object and fills it through SetData. SetData also sizes its rect.
    /// </summary>
    public static JGraphicalObject ReuseOrCreateDataObject(object data, int dataParm1, int dataParm2, int dataParm3, int properties, string sortingLayerName, int sortingOrder, int width, int height, List<JGraphicalObject> pool)
    {
        JGraphicalObject obj = ReuseOrCreateObject(pool);
        obj.SetData(data, dataParm1, dataParm2, dataParm3, properties, sortingLayerName, sortingOrder, width, height, pool);
        return obj;
    }
    
    /// <summary>
    /// Replaces the payload, pool and all property bits. The rect is sized last because
    /// SetBRectDimensions reads m_nProperties and m_nData.
    /// </summary>
    public void SetData(object data, int dataParm1, int dataParm2, int dataParm3, int properties, string sortingLayerName, int sortingOrder, int width=0, int height=0, List<JGraphicalObject> pool=null)
    {
        m_nData = data;
        m_pool = pool;
        m_nDataParm1 = dataParm1;
		m_nDataParm2 = dataParm2;
		m_nDataParm3 = dataParm3;
		m_nProperties = properties;
        m_bounceOffset = 0;
        m_sortingLayerName = sortingLayerName;
        m_sortingOrder = sortingOrder;
        SetBRectDimensions(width, height);
    }
	
	/// <summary>
	/// Gets a pooled or new object and loads or reuses its image through SetImageData.
	/// </summary>
	public static JGraphicalObject ReuseOrCreateImageObject(int imageId, int numFrames, int numFramesPerDraw, int properties, string sortingLayerName, int sortingOrder, int width, int height, List<JGraphicalObject> pool)
	{
		JGraphicalObject obj = ReuseOrCreateObject(pool);
		obj.SetImageData(imageId, numFrames, numFramesPerDraw, properties, sortingLayerName, sortingOrder, width, height, pool);
		return obj;
	}
	
	/// <summary>
	/// Loads the image only when no data is held. A reused object keeps its existing data, cast to
	/// AAImage, and ignores imageId, numFrames and numFramesPerDraw.
	/// </summary>
	public void SetImageData(int imageId, int numFrames, int numFramesPerDraw, int properties, string sortingLayerName, int sortingOrder, int width=0, int height=0, List<JGraphicalObject> pool=null)
	{
		AAImage image;
		if (m_nData == null)
		{
			image = AAImage.LoadImage(imageId, numFrames, numFramesPerDraw);
		}
		else
		{
			image = (AAImage) m_nData;
		}
		
		// VISIBLE_GOF has the same value as PROP_IMAGE_OBJECT (0x4), so OR-ing it in marks the
		// object as an image for SetBRectDimensions and UpdateSprite.
		SetData(image, 0, 0, 0, properties | VISIBLE_GOF, sortingLayerName, sortingOrder, width, height, pool);
	}
	
    /// <summary>
    /// Requires textInfo.m_pPRT to be non-null. Compares the requested slice of text against the
    /// text that was prerendered.
    /// </summary>
    public static bool TextMatchesPrerenderedText(TextInfo textInfo)
    {
        return Text1MatchesText2(textInfo.m_pText, textInfo.m_nOffset, textInfo.m_nLength, textInfo.m_pPRT.m_text);
    }
    
    /// <summary>
    /// A negative length means "to the end". For example, "Hello world" with offset 6 and length 5
    /// gives "world". If text1 is neither a string nor a char[], the slice stays null and
    /// String.CompareTo(null) is nonzero, so the result is false.
    /// </summary>
    public static bool Text1MatchesText2(object text1, int text1Offset, int text1Length, string text2)
    {
        int length;
        string text1MinusOffsetAndLength = null;
        if (text1 is string)
        {
            string s = (string) text1;
            length = (text1Length < 0) ? s.Length : text1Length;
            text1MinusOffsetAndLength = s.Substring(text1Offset, length);
        }
        else if (text1 is char[])
        {
            char[] s = (char[]) text1;
            // Util.StrLen supplies the length for a char buffer when none is given.
            length = (text1Length < 0) ? Util.StrLen(s) : text1Length;
            text1MinusOffsetAndLength = new string((char[]) s, text1Offset, length);
        }
        return text2.CompareTo(text1MinusOffsetAndLength) == 0;
    }

	/// <summary>
	/// Rebuilds the prerendered label only when something visible differs: no game object yet, no
	/// prerendered text, or a change in colours, font size, outline size or text. Override colours
	/// take the place of the stored ones for both the comparison and the rebuild.
	/// </summary>
	public void CheckMakePrerenderedText(TextInfo textInfo, AATextColors overrideColors)
	{
		AATextColors usedColors = (overrideColors != null) ? overrideColors : textInfo.m_cColors;
		if (m_gameObject == null || textInfo.m_pPRT == null ||
			!usedColors.equals(textInfo.m_pPRT.m_colors) || textInfo.m_pDrawText._fontsize != textInfo.m_pPRT.m_fontSize || textInfo.m_pDrawText._outlinesize != textInfo.m_pPRT.m_outlineSize || !TextMatchesPrerenderedText(textInfo))
		{
			if (m_dfPanel == null)
			{
				// The panel is looked up by sorting layer only once and then cached.
				m_dfPanel = UnityUtils.GetPanel(m_sortingLayerName);
			}
            if (textInfo.m_pText is string)
            {
			    textInfo.m_pPRT = textInfo.m_pDrawText.makePrerenderedText((string) textInfo.m_pText, textInfo.m_nOffset,
				    (textInfo.m_nLength < 0) ? ((string) textInfo.m_pText).Length : textInfo.m_nLength,
				    usedColors, m_dfPanel, (dfLabel) m_dfControl, textInfo.m_screenSize);
            }
            else
            {
                textInfo.m_pPRT = textInfo.m_pDrawText.makePrerenderedText((char[]) textInfo.m_pText, textInfo.m_nOffset,
				    (textInfo.m_nLength < 0) ? Util.StrLen((char[]) textInfo.m_pText) : textInfo.m_nLength,
				    usedColors, m_dfPanel, (dfLabel) m_dfControl, textInfo.m_screenSize);
            }
			// The object adopts the label returned by makePrerenderedText as both its control and
			// its game object.
			m_dfControl = textInfo.m_pPRT.label;
			m_gameObject = textInfo.m_pPRT.label.gameObject;
		}
	}
    
	/// <summary>
	/// Without PROP_QUERY_TEXT this pops the last pool entry. With it, the pool is scanned for a
	/// label already showing the same text. The scan stops before the last index, so when nothing
	/// matches, len ends at Count-1: with three entries and no match, entry 2 is taken. The cast
	/// assumes the pool holds only text objects.
	/// </summary>
	public static JGraphicalObject ReuseOrCreateTextObject(object text, int textOffset, int textLength, int properties, List<JGraphicalObject> pool)
	{
		JGraphicalObject obj;
		if (pool != null && pool.Count > 0)
		{
            // use last object in the pool to minimize moving things around in the list
			int len = pool.Count - 1;
			if ((properties & PROP_QUERY_TEXT) != 0)
			{
                // search for same text
                for (len = 0; len < pool.Count - 1; len++)
                {
                    TextInfo textInfo = (TextInfo) pool[len].m_nData;
                    if (textInfo != null && textInfo.m_pPRT != null && textInfo.m_pPRT.m_text != null)
                    {
                        if (JGraphicalObject.Text1MatchesText2(text, textOffset, textLength, textInfo.m_pPRT.m_text))
                        {
                            break;
                        }
                    }
                }
            }
			// we found a pool object we can reuse
			obj = pool[len];
			pool.RemoveAt(len);
			obj.Init();
		}
		else
		{
			obj = new JGraphicalObject();
		}
		return obj;
	}

    /// <summary>
    /// Picks a pool entry, preferring matching text when PROP_QUERY_TEXT is set, then fills it
    /// through SetTextData.
    /// </summary>
    public static JGraphicalObject ReuseOrCreateTextObject(object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int properties, string sortingLayerName, int sortingOrder, List<JGraphicalObject> pool, bool makePrerenderedText = true, int maxWidth = -1, int maxHeight = -1)
    {
        JGraphicalObject obj = ReuseOrCreateTextObject(text, textOffset, textLength, properties, pool);
        obj.SetTextData(text, textOffset, textLength, drawText, colors, properties, sortingLayerName, sortingOrder, pool, makePrerenderedText, maxWidth, maxHeight);
        return obj;
    }

	/// <summary>
	/// Reuses the TextInfo held by a pooled object. The width and height passed to SetData are
	/// ignored, because PROP_TEXT_OBJECT makes SetBRectDimensions measure the text.
	/// </summary>
	public void SetTextData(object text, int textOffset, int textLength, AADrawText drawText, AATextColors colors, int properties, string sortingLayerName, int sortingOrder, List<JGraphicalObject> pool=null, bool makePrerenderedText=true, int maxWidth=-1, int maxHeight=-1)
	{
		TextInfo textInfo;
		if (m_nData == null)
		{
			textInfo = new TextInfo(text, textOffset, textLength, drawText, colors, maxWidth, maxHeight);
		}
		else
		{
			textInfo = (TextInfo) m_nData;
			textInfo.Set(text, textOffset, textLength, drawText, colors, maxWidth, maxHeight);
		}
		
		SetData(textInfo, 0, 0, 0, properties | PROP_TEXT_OBJECT, sortingLayerName, sortingOrder, 0, 0, pool);
		if (makePrerenderedText)
		{
			CheckMakePrerenderedText(textInfo, null);
			SetGameObjectPosition(0, -m_sBRect.dy); // force it offscreen to start, after it has been sized
		}
	}

    /// <summary>
    /// Copies another object's state. The payload reference is shared, not duplicated, while the
    /// info objects are copied into this object's own instances. SetData's default pool argument
    /// leaves m_pool null. Info objects that obj lacks are left as they are here.
    /// </summary>
    public void SetObjectData(JGraphicalObject obj, string sortingLayerName, int sortingOrder)
    {
        SetData(obj.m_nData, obj.m_nDataParm1, obj.m_nDataParm2, obj.m_nDataParm3, obj.m_nProperties, sortingLayerName, sortingOrder, obj.m_sBRect.dx, obj.m_sBRect.dy);
        // Location is copied after SetData, because SetData only sets dimensions.
        m_sBRect.RectSetLocation(obj.m_sBRect.x, obj.m_sBRect.y);
        m_nFlags = obj.m_nFlags;
        if (obj.m_pSAI != null)
        {
            if (m_pSAI == null)
            {
                m_pSAI = new SimpleAnimationInfo(obj.m_pSAI);
            }
            else
            {
                m_pSAI.SetSimpleAnimationInfo(obj.m_pSAI);
            }
        }
        if (obj.m_pSBI != null)
        {
            if (m_pSBI == null)
            {
                m_pSBI = new SimpleBlinkInfo(obj.m_pSBI);
            }
            else
            {
                m_pSBI.SetSimpleBlinkInfo(obj.m_pSBI);
            }
        }
        if (obj.m_pSMI != null)
        {
            if (m_pSMI == null)
            {
                m_pSMI = new SimpleMotionInfo(obj.m_pSMI);
            }
            else
            {
                m_pSMI.SetSimpleMotionInfo(obj.m_pSMI);
            }
        }
        if (obj.m_pMargins != null)
        {
            if (m_pMargins == null)
            {
                m_pMargins = new Margins(obj.m_pMargins);
            }
            else
            {
                m_pMargins.SetMargins(obj.m_pMargins);
            }
        }
    }
    
    /// <summary>
    /// Drops only the payload reference. The Unity object is untouched.
    /// </summary>
    public void DeleteData()
    {
        m_nData = null;
    }
    
    /// <summary>
    /// Also drops the motion, animation, blink and margin info, so the next Set* call recreates
    /// them.
    /// </summary>
    public void DeleteInternals()
    {
        DeleteData();
		m_pSMI = null;
		m_pSAI = null;
		m_pSBI = null;
		m_pMargins = null;
    }
    
    /// <summary>
    /// Measures within m_maxWidth and writes textInfo.m_screenSize, which makePrerenderedText later
    /// receives. The added 0.5 makes the caller's int cast round: 37.6 becomes 38.1 and then 38.
    /// </summary>
    public Vector2 MeasureText(TextInfo textInfo)
    {
        Vector2 totalDim;
        if (textInfo.m_pText is string)
        {
            totalDim = textInfo.m_pDrawText.measurePixelSize((string) textInfo.m_pText,
                textInfo.m_nOffset, (textInfo.m_nLength < 0) ? ((string) textInfo.m_pText).Length : textInfo.m_nLength,
                textInfo.m_maxWidth, out textInfo.m_screenSize);
        }
        else
        {
            totalDim = textInfo.m_pDrawText.measurePixelSize((char[]) textInfo.m_pText,
                textInfo.m_nOffset, (textInfo.m_nLength < 0) ? Util.StrLen((char[]) textInfo.m_pText) : textInfo.m_nLength,
                textInfo.m_maxWidth, out textInfo.m_screenSize);
        }
        totalDim.x += 0.5f;
        totalDim.y += 0.5f;
        return totalDim;
    }

	/// <summary>
	/// First picks a width and height for the payload type, then applies margins, then creates or
	/// resizes the Unity object for images and bitmaps.
	/// </summary>
	public void SetBRectDimensions(int width, int height)
	{
		// use object's ideal width and height, if appropriate
		if ((m_nProperties & PROP_BITMAP_OBJECT) != 0)
		{
			// Bitmaps always use their ideal size; the arguments are ignored.
			width = ((AABitmap) m_nData).GetIdealWidth();
			height = ((AABitmap) m_nData).GetIdealHeight();
		}
		// can't tile images if both width and height are 0... in that case, use the dimensions of the largest frame
		else if ((m_nProperties & PROP_IMAGE_OBJECT) != 0)
		{
			// The size of frame 0 is used. On an axis without tiling, the frame size replaces the
			// argument. On a tiled axis the argument is kept unless clamp plus maintain-aspect
			// derives it from the other axis. For example, with a 100x50 frame (aspect 2), both
			// tile bits set and a request of 0x30, the width becomes 60 and the height stays 30.
			int imgWidth = (int) ((AAImage) m_nData).GetFrameWidth(0);
			int imgHeight = (int) ((AAImage) m_nData).GetFrameHeight(0);
			float aspectRatio = ((float) imgWidth) / imgHeight;
			
			if ((m_nProperties & PROP_TILE_HORZ) == 0)
			{
				width = imgWidth;
			}
            else if ((m_nProperties & PROP_CLAMP_DIMENSIONS) != 0 && (m_nProperties & PROP_MAINTAIN_ASPECT) != 0)
			{
                // scale width based on given height
                if (width <= 0 || (height > 0 && ((float) width) / height < aspectRatio))
                {
                    width = (int) (height * aspectRatio + 0.5);
                }
			}
			
			if ((m_nProperties & PROP_TILE_VERT) == 0)
			{
				height = imgHeight;
			}
            else if ((m_nProperties & PROP_CLAMP_DIMENSIONS) != 0 && (m_nProperties & PROP_MAINTAIN_ASPECT) != 0)
			{
                // scale height based on given width
                if (height <= 0 || (width > 0 && ((float) width) / height > aspectRatio))
                {
                    // For example, with a request of 300x30 against aspect 2, 300/30 = 10 > 2, so
                    // the height becomes (int)(150 + 0.5) = 150.
                    height = (int) (width / aspectRatio + 0.5);
                }
			}
		}
		else if ((m_nProperties & PROP_PROGRESS_BAR_OBJECT) != 0)
		{
			// Progress bars report their own size.
			width = ((JProgressBar) m_nData).GetWidth();
			height = ((JProgressBar) m_nData).GetHeight();
		}
		else if ((m_nProperties & PROP_TEXT_OBJECT) != 0)
		{
            // attempt varying font sizes for fit text inside provided height
            TextInfo textInfo = (TextInfo) m_nData;
            Vector2 dim = new Vector2(0.0f, 0.0f);
            if (textInfo.m_maxHeight > 0)
            {
                // Tries "SMALL" and then "SMALLER_1" to "SMALLER_4", stopping at the first whose
                // measured height fits m_maxHeight. If none fits, the last font stays. The chosen
                // font permanently replaces textInfo.m_pDrawText.
                for (int i = 0; i < 5; i++)
                {
                    if (i == 0)
                    {
                        textInfo.m_pDrawText = AGR.get().m_pFonts.Get("SMALL");
                    }
                    else
                    {
                        textInfo.m_pDrawText = AGR.get().m_pFonts.Get("SMALLER_" + i);
                    }
                    dim = MeasureText(textInfo);
                    if ((int) dim.y <= textInfo.m_maxHeight)
                    {
                        break;
                    }
                }
            }
            else
            {
                dim = MeasureText(textInfo);
            }
			// Truncation here completes the rounding begun by the +0.5 in MeasureText.
			width = (int) dim.x;
			height = (int) dim.y;
		}
		m_sBRect.RectSetDimensions(width, height);
		// Margins are applied only to a non-empty rect, by insetting it with the negated margin
		// values.
		if (m_pMargins != null && !m_sBRect.RectIsEmpty())
		{
			m_sBRect.RectInset(-m_pMargins.m_nLeft, -m_pMargins.m_nRight, -m_pMargins.m_nTop, -m_pMargins.m_nBottom);
		}

        // The image's Unity object is created on first sizing from sprite frame 0 and resized on
        // later calls, through either the DF or the mesh path according to the layer.
        if ((m_nProperties & PROP_IMAGE_OBJECT) != 0)
        {
            AAImage image = ((AAImage) m_nData);
            BasicSprite sprite = image._sprites[0];
            int layer = GetLayer(m_sortingLayerName);
            if (m_gameObject == null)
            {
                // add UI or sprite to scene
                if (layer == GUI_LAYER)
                {
                    m_gameObject = UnityUtils.CreateDFGameObject(sprite,
                        m_sortingLayerName, m_sortingOrder,
                        GetLayer(m_sortingLayerName),
                        m_sBRect.dx, m_sBRect.dy,
                        TileHorz(), TileVert(),
                        image.GetNumFramesPerDraw(), out m_dfPanel, out m_dfControl);
                }
                else
                {
                    m_gameObject = UnityUtils.CreateBasicOrTiledGameObject(sprite,
                        m_sortingLayerName, m_sortingOrder,
                        GetLayer(m_sortingLayerName),
                        m_sBRect.dx, m_sBRect.dy,
                        TileHorz(), TileVert(),
                        image.GetNumFramesPerDraw(), out m_meshRenderer, out m_meshFilter);
                }
            }
            else
            {
                // resize UI or sprite
                if (layer == GUI_LAYER)
                {
                    UnityUtils.UpdateDFSprite(m_dfControl, sprite,
                        m_sBRect.dx, m_sBRect.dy, TileHorz(), TileVert(),
                        image.GetNumFramesPerDraw());
                }
                else
                {
                    UnityUtils.UpdateBasicOrTiledSprite(m_meshRenderer, m_meshFilter, sprite,
                        m_sBRect.dx, m_sBRect.dy, TileHorz(), TileVert(),
                        image.GetNumFramesPerDraw());
                }
            }
            // The clamp ratio is stored as m_scaleEndValue. UpdateScaleData, which still runs for
            // clamped objects that keep their aspect, then holds that scale instead of resetting
            // it to 1.
            if ((m_nProperties & PROP_CLAMP_DIMENSIONS) != 0)
            {
                m_scaleEndValue = width / image.GetFrameWidth(0);
                if ((m_nProperties & PROP_MAINTAIN_ASPECT) != 0)
                {
                    m_gameObject.transform.localScale = new Vector3(m_scaleEndValue, m_scaleEndValue, 1);
                }
                else
                {
                    m_gameObject.transform.localScale = new Vector3(m_scaleEndValue, height / image.GetFrameHeight(0), 1);
                }
            }
            if ((m_nProperties & PROP_ANIM_2X_WIDTH) != 0)
            {
                // Enlarges the scale by 1% on every axis.
                m_gameObject.transform.localScale *= 1.01f;
            }
        }
        else if ((m_nProperties & PROP_BITMAP_OBJECT) != 0)
        {
            // Bitmaps always use a DF object with no sprite and no tiling. UpdateBitmap runs on
            // every sizing.
            if (m_gameObject == null)
            {
                // new object
                m_gameObject = UnityUtils.CreateDFGameObject(null, m_sortingLayerName, m_sortingOrder,
                    GetLayer(m_sortingLayerName), m_sBRect.dx, m_sBRect.dy, false, false,
                    -1, out m_dfPanel, out m_dfControl);
            }
            ((AABitmap) m_nData).UpdateBitmap(m_gameObject, m_dfControl, m_sBRect.dx, m_sBRect.dy);
        }
	}
	
	public void SetBRectLocation(int xLoc, int yLoc)
	{
		m_sBRect.RectSetLocation(xLoc, yLoc);
	}
	
	// centers this PeldaVioObject's rectangle inside the alignRect, with specified margins
	public void SetBRectLocation(AARect alignRect, int hAlign, int vAlign, int hMargin, int vMargin)
	{
		m_sBRect.RectAlignRect1InRect2(alignRect, hAlign, vAlign, hMargin, vMargin);
	}

	// centers this PeldaVioObject's rectangle inside the alignRect, with specified margins
	public void SetBRect(int width, int height, AARect alignRect, int hAlign, int vAlign, int hMargin, int vMargin)
	{
        // Dimensions are set first because alignment depends on the final size, including margins.
        SetBRectDimensions(width, height);
        SetBRectLocation(alignRect, hAlign, vAlign, hMargin, vMargin);
	}
    
	/// <summary>
	/// Refreshes the visible content on each draw. For images, the sprite index is the animation's
	/// first frame offset plus its current frame (for example, 4 + 2 shows sprite 6), or
	/// m_nDataParm3 when there is no animation.
	/// </summary>
	public void UpdateSprite(object data, int properties, AARect screenRect, AARect clipRect, AATextColors overrideColors)
	{
        if ((properties & PROP_BITMAP_OBJECT) != 0)
        {
            ((AABitmap) data).UpdateBitmap(m_gameObject, m_dfControl, screenRect.dx, screenRect.dy);
        }
		else if ((properties & PROP_IMAGE_OBJECT) != 0)
		{
			int imageId = (m_pSAI != null) ? m_pSAI.m_nFirstFrameOffset + m_pSAI.m_nCurrentFrame : m_nDataParm3;
            if (m_gameObject.layer == GUI_LAYER)
            {
			    UnityUtils.UpdateDFSprite(m_dfControl, ((AAImage) data)._sprites[imageId], 0, 0, TileHorz(), TileVert(), ((AAImage) data).GetNumFramesPerDraw());
            }
            else
            {
			    UnityUtils.UpdateBasicOrTiledSprite(m_meshRenderer, m_meshFilter, ((AAImage) data)._sprites[imageId], 0, 0, TileHorz(), TileVert(), ((AAImage) data).GetNumFramesPerDraw());
            }
		}
		else if ((properties & PROP_PROGRESS_BAR_OBJECT) != 0)
		{
			// special progress bar load handling, as necessary
		}
		else if ((properties & PROP_TEXT_OBJECT) != 0)
		{
			// Rebuilds the label only if the text, colours or font changed.
			CheckMakePrerenderedText((TextInfo) data, overrideColors);
		}
	}
	
	/// <summary>
	/// Works on a copy of m_sBRect, so the bounce and world-to-screen offsets never accumulate. For
	/// example, x = 100 with BOUNCE_LEFT_GOF and an offset of 5 gives 95, and a world offset of -40
	/// then gives 55. REDRAW_GOF and DIR_CHANGED_SAIF are cleared even when the object is hidden.
	/// </summary>
	public void Draw(AARect clipRect, int wCToSCX = 0, int wCToSCY = 0, AATextColors overrideColors = null)
	{
		if ((m_nFlags & VISIBLE_GOF) != 0)
		{
			AARect screenRect = new AARect(m_sBRect);
			if ((m_nFlags & BOUNCE_LEFT_GOF) != 0)
			{
				screenRect.x -= m_bounceOffset;
			}
			else if ((m_nFlags & BOUNCE_RIGHT_GOF) != 0)
			{
				screenRect.x += m_bounceOffset;
			}
			if ((m_nFlags & BOUNCE_UP_GOF) != 0)
			{
				screenRect.y -= m_bounceOffset;
			}
			else if ((m_nFlags & BOUNCE_DOWN_GOF) != 0)
			{
				screenRect.y += m_bounceOffset;
			}
			
			if ((m_nProperties & PROP_WORLD_COORDS) != 0)
			{
				screenRect.RectMove(wCToSCX, wCToSCY);
			}
            
			// Reactivates the object here, since blinking or release may have deactivated it.
			CheckSetGameObjectActive(true);
			UpdateSprite(m_nData, m_nProperties, screenRect, clipRect, overrideColors);
			SetGameObjectPosition(screenRect);
		}
		m_nFlags &= ~REDRAW_GOF;
		if (m_pSAI != null)
		{
			m_pSAI.m_nFlags &= ~DIR_CHANGED_SAIF;
		}
	}

	/// <summary>
	/// Does not read VISIBLE_GOF. It is true only when some property bit is set and the rect is
	/// non-empty.
	/// </summary>
	public bool IsVisible()
	{
		return m_nProperties != 0 && !m_sBRect.RectIsEmpty();
	}
	
	public bool IsDataValid()
	{
		return m_nData != null;
	}
	
	/// <summary>
	/// Requests a redraw only when the position actually changes.
	/// </summary>
	public void Move(int xDelta, int yDelta)
	{
        m_sBRect.RectMove(xDelta, yDelta);
        if ((xDelta != 0) || (yDelta != 0))
        {
            m_nFlags |= JGraphicalObject.REDRAW_GOF;
        }
	}
	
	/// <summary>
	/// Requests a redraw when the motion info reports that it moved the rect.
	/// </summary>
	public void Move(int time)
	{
		if (m_pSMI != null && m_pSMI.Move(time, m_sBRect))
		{
			m_nFlags |= JGraphicalObject.REDRAW_GOF;
		}
	}
	
	/// <summary>
	/// Init calls this with a duration of 0, which together with the zeroed delta means no shake.
	/// </summary>
	public void TriggerShake(int time, int duration=333, float startIntensity=10, float period=-1, bool horzShake=false)
	{
		m_shakeDuration = duration;
		m_shakeStartIntensity = startIntensity;
		m_shakePeriod = period;
		m_horzShake = horzShake;
		m_shakeStartTime = time;
        m_shakeDelta.Set(0,0,0);
	}
	
	public void UpdateShakeData(PeldaVioTimer timer)
	{
        Util.UpdateShakeData(timer, m_shakeStartTime, ref m_shakeDuration, m_shakeStartIntensity, m_shakePeriod, m_horzShake, ref m_shakeDelta);
	}

	/// <summary>
	/// A running tween with the same target is not restarted, so repeating the call each frame is
	/// harmless. Each new tween starts from the current x scale, or from 1 if there is no game
	/// object. A duration of 0 applies the new value immediately.
	/// </summary>
	public void TriggerScale(int time, float endValue, int duration)
	{
		if (duration == 0 || endValue != m_scaleEndValue)
		{
			m_scaleStartValue = (m_gameObject != null) ? m_gameObject.transform.localScale.x : 1;
			m_scaleEndValue = endValue;
			m_scaleStartTime = time;
			m_scaleDuration = duration;
		}
		if (duration == 0)
		{
			UpdateScaleData(time);
		}
	}
	
	/// <summary>
	/// Linear interpolation with the elapsed time clamped to [0, duration]. For example, from 1 to
	/// 2 over 200 with 50 elapsed: 1 + 50 * 1 / 200 = 1.25.
	/// </summary>
	public float GetScale(int time)
	{
		float scale;
		if (m_scaleDuration == 0)
		{
			scale = m_scaleEndValue;
		}
		else
		{
			int elapsedTime = Math.Min(time - m_scaleStartTime, m_scaleDuration);
			if (elapsedTime < 0)
			{
				elapsedTime = 0;
			}
			scale = m_scaleStartValue + (elapsedTime * (m_scaleEndValue - m_scaleStartValue)) / m_scaleDuration;
		}
		return scale;
	}
	
	/// <summary>
	/// Clamped objects that do not keep their aspect are skipped, because SetBRectDimensions gives
	/// them different x and y scales that a uniform scale would overwrite.
	/// </summary>
	public void UpdateScaleData(int time)
	{
		if (m_gameObject != null)
		{
            // don't scale images that are clamped that maintain aspect
            if ((m_nProperties & PROP_CLAMP_DIMENSIONS) == 0 || (m_nProperties & PROP_MAINTAIN_ASPECT) != 0)
			{
				float scale = GetScale(time);
				if ((m_nFlags & PULSE_GOF) != 0)
				{
					// pulsate the object
					scale += (float) (0.025f * Math.Sin(((time - m_pulseTimeShift) / 150.0f)));
				}

				Vector3 newScale = new Vector3(scale, scale, 1);
				// The scale is written, and a redraw requested, only when it actually changes.
				if (newScale != m_gameObject.transform.localScale)
				{
					m_gameObject.transform.localScale = newScale;
					m_nFlags |= JGraphicalObject.REDRAW_GOF;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the new pulse state at once through UpdateScaleData.
	/// </summary>
	public void SetPulse(bool set, int time, int timeShift)
	{
		if (set)
		{
			m_nFlags |= PULSE_GOF;
		}
		else
		{
			m_nFlags &= ~PULSE_GOF;
		}
		m_pulseTimeShift = timeShift;
		UpdateScaleData(time);
	}
	
	public void SetRandomColor(int range)
	{
		int offset = AGR.get().m_pRandom.GetInt(range);
		// Produces an equal grey tint that darkens as the random offset grows. For example, an
		// offset of 40 gives (215, 215, 215, 255).
		Color32 color = new Color32((byte) (255 - offset), (byte) (255 - offset), (byte) (255 - offset), (byte) 255);
		SetGameObjectColor(color);
	}

	/// <summary>
	/// The ages are fractions of the motion duration; UpdateData applies the fade.
	/// </summary>
	public void SetFadeOut(bool set, float beginFadeAge = 0.5f, float endFadeAge = 1)
	{
		if (set)
		{
			// FADE_OUT_GOF = 0x00000100
			SetFlags(FADE_OUT_GOF);
			m_beginFadeAge = beginFadeAge;
			m_endFadeAge = endFadeAge;
		}
		else
		{
			ClearFlags(FADE_OUT_GOF);
		}
	}

    /// <summary>
    /// Advances animation, then motion, blink, shake, scale, bounce and fade, in that order. The
    /// bounce and DIR_CHANGED steps request a redraw themselves.
    /// </summary>
    public void UpdateData(PeldaVioTimer animTimer)
    {
        if (m_pSAI != null)
        {
            m_pSAI.UpdateAnimData(animTimer);
            if ((m_pSAI.m_nFlags & DIR_CHANGED_SAIF) != 0)
            {
                m_nFlags |= JGraphicalObject.REDRAW_GOF;
            }
        }
        if (m_pSMI != null)
        {
            m_pSMI.UpdateMotionData(animTimer, m_sBRect);
        }
        UpdateBlinkData(animTimer);
        // handle shake
        UpdateShakeData(animTimer);
        // handle scale
        UpdateScaleData(animTimer.Time());
        // handle bounce (e.g. object title)
        if ((m_nFlags & (BOUNCE_LEFT_GOF | BOUNCE_RIGHT_GOF | BOUNCE_UP_GOF | BOUNCE_DOWN_GOF)) != 0)
        {
            // Recomputed from absolute time, so every bouncing object shares the same phase.
            m_bounceOffset = (int) (fBOUNCE_PIXELS * Math.Sin((animTimer.Time() / 150.0f)));
            m_nFlags |= REDRAW_GOF;
        }
        // handle fading
        if ((m_nFlags & FADE_OUT_GOF) != 0 && m_pSMI != null)
        {
            float opacity;
            // Fading needs motion info because the progress is measured from m_nLastXMoveTime over
            // m_pSMI.m_duration. For example, with begin 0.5 and end 1, progress 0.75 gives
            // opacity 0.5, and progress 0.2 gives 1.6, which is capped at 1. There is no lower
            // cap.
            float percentageAMT = (float) (animTimer.Time() - m_pSMI.m_nLastXMoveTime) / (float) m_pSMI.m_duration;
            opacity = 1.0f - ((percentageAMT - m_beginFadeAge) / (m_endFadeAge - m_beginFadeAge));
            if (opacity > 1.0f)
            {
                opacity = 1.0f;
            }
            SetGameObjectOpacity(opacity);
        }
    }

    /// <summary>
    /// Moves first so that UpdateData works on the updated rect.
    /// </summary>
    public void MoveAndUpdateData(PeldaVioTimer animTimer)
    {
        Move(animTimer.Time(false));
        UpdateData(animTimer);
    }

	/// <summary>
	/// Creates the motion info on first use. The motion runs against this object's own rect.
	/// </summary>
	public void SetMotion(int delay, int xSpeed, int ySpeed, int time, bool moveIn, int easeFunction, int duration, AARect outAlignRect, AARect inGroupRect)
	{
		if (m_pSMI == null)
		{
			m_pSMI = new SimpleMotionInfo();
		}
		m_pSMI.SetSimpleMotionInfo(delay, xSpeed, ySpeed, time, moveIn, easeFunction, duration, outAlignRect, inGroupRect, m_sBRect);
	}

	public bool InMotionOrPending()
	{
		return m_pSMI != null && m_pSMI.InMotionOrPending();
	}

	/// <summary>
	/// Requests a redraw even when there is no motion info.
	/// </summary>
	public void JumpToEndOfMotion()
	{
		if (m_pSMI != null)
		{
			m_pSMI.JumpToEndOfMotion();
		}
		m_nFlags |= REDRAW_GOF;
	}

	public void ResetMotion(int time)
	{
		if (m_pSMI != null)
		{
			m_pSMI.ResetMotion(time, m_sBRect);
		}
	}

	public void ReverseMotion(int time, int delay = -1, int maxDelay = 0)
	{
		if (m_pSMI != null)
		{
			m_pSMI.ReverseMotion(time, delay, maxDelay);
		}
	}

	/// <summary>
	/// Creates the animation info on first use and (re)configures it.
	/// </summary>
	public void SetAnimation(int firstFrameOffset, int frameInterval, int frameCount, int animType, int time, bool forwardAnimation)
	{
		if (m_pSAI == null)
		{
			m_pSAI = new SimpleAnimationInfo();
		}
		m_pSAI.SetSimpleAnimationInfo(firstFrameOffset, frameInterval, frameCount, animType, time, forwardAnimation);
	}

	public void CheckResetAnimation(bool forceAnimReset, int time)
	{
		if (m_pSAI != null)
		{
			m_pSAI.CheckResetAnimation(forceAnimReset, time);
		}
	}

	public void JumpToEndOfAnimation()
	{
		if (m_pSAI != null)
		{
			m_pSAI.JumpToEndOfAnimation();
		}
		m_nFlags |= REDRAW_GOF;
	}

	/// <summary>
	/// Only toggles the direction bit. It neither raises DIR_CHANGED_SAIF nor requests a redraw.
	/// </summary>
	public void ReverseAnimation()
	{
		if (m_pSAI != null)
		{
			// if FORWARD_DIR_SAIF is set, unset it, else set it
			if ((m_pSAI.m_nFlags & FORWARD_DIR_SAIF) != 0)
			{
				m_pSAI.m_nFlags &= ~FORWARD_DIR_SAIF;
			}
			else
			{
				m_pSAI.m_nFlags |= FORWARD_DIR_SAIF;
			}
		}
	}
	
	public bool IsOneShotAnimation()
	{
		return m_pSAI != null && Util.IsOneShotAnimation(m_pSAI.m_eAnimType);
	}
	
	public bool IsAnimationComplete()
	{
		return m_pSAI != null && Util.IsAnimationComplete(m_pSAI.m_eAnimType, m_pSAI.m_nCurrentFrame, m_pSAI.m_nFrameCount, (m_pSAI.m_nFlags & FORWARD_DIR_SAIF) != 0);
	}
	
	/// <summary>
	/// Only configures the blink; StartBlink is what sets the timers running.
	/// </summary>
	public void SetBlink(int time, int blinkDuration, int blinkOnOffDuration, bool blink)
	{
		if (m_pSBI == null)
		{
			m_pSBI = new SimpleBlinkInfo();
		}

		m_pSBI.SetSimpleBlinkInfo(time, blinkDuration, blinkOnOffDuration, blink);
	}

	/// <summary>
	/// A negative blink duration blinks without end. Otherwise, once the duration has elapsed,
	/// StopBlink restores visibility. Each on/off period toggles VISIBLE_GOF: hiding deactivates
	/// the object immediately, while showing only requests a redraw, and Draw then reactivates the
	/// object.
	/// </summary>
	public void UpdateBlinkData(PeldaVioTimer animTimer)
	{
		if (m_pSBI != null)
		{
			if (m_pSBI.m_bBlink)
			{
				if (m_pSBI.m_nBlinkDuration >= 0 && animTimer.Elapsed(m_pSBI.m_nBlinkTime, m_pSBI.m_nBlinkDuration))
				{
					m_pSBI.m_nBlinkTime = animTimer.Time(false);
					StopBlink();
				}
				else if (animTimer.Elapsed(m_pSBI.m_nBlinkOnOffTime, m_pSBI.m_nBlinkOnOffDuration))
				{
					m_pSBI.m_nBlinkOnOffTime = animTimer.Time(false);
					if ((m_nFlags & VISIBLE_GOF) != 0)
					{
						m_nFlags &= ~VISIBLE_GOF;
						CheckSetGameObjectActive(false);
					}
					else
					{
						m_nFlags |= VISIBLE_GOF | REDRAW_GOF;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing without blink info. Both timers restart at the given time, and the object
	/// starts in the visible phase.
	/// </summary>
	public void StartBlink(int time)
	{
        if (m_pSBI != null)
        {
            m_nFlags |= JGraphicalObject.VISIBLE_GOF;
            m_pSBI.m_bBlink = true;
            m_pSBI.m_nBlinkTime = time;
            m_pSBI.m_nBlinkOnOffTime = time;
        }
	}
	
	public void StopBlink()
	{
		if (m_pSBI != null)
		{
			m_pSBI.m_bBlink = false;
			m_nFlags |= JGraphicalObject.VISIBLE_GOF;
		}
	}

	/// <summary>
	/// New margins take effect at the next SetBRectDimensions.
	/// </summary>
	public void SetMargins(int left, int right, int top, int bottom)
	{
		if (m_pMargins == null)
		{
			m_pMargins = new Margins();
		}
		m_pMargins.SetMargins(left, right, top, bottom);
	}
	
	/// <summary>
	/// Tests a 1x1 rect at (x, y) against the bounds, with the insets passed on to RectIntersect.
	/// </summary>
	public bool PointIntersectsBRect(int x, int y, int insetDx, int insetDy)
	{
		AARect iBRect = new AARect(x, y, 1, 1);
		return iBRect.RectIntersect(m_sBRect, insetDx, insetDy);
	}
    
    /// <summary>
    /// Requires a game object. Scales the bounds by the object's local scale and centres the result
    /// on m_sBRect. For example, 100x40 at a scale of 1.5 gives 150x60 around the same centre.
    /// </summary>
    public AARect GetScaledBRect(bool getScaledWidth=true, bool getScaledHeight=true)
    {
        AARect rect = new AARect();
        rect.dx = (int) (m_sBRect.dx * (getScaledWidth ? m_gameObject.transform.localScale.x : 1.0f));
        rect.dy = (int) (m_sBRect.dy * (getScaledHeight ? m_gameObject.transform.localScale.y : 1.0f));
        rect.RectAlignRect1InRect2(m_sBRect, ALIGN_CENTER, ALIGN_MIDDLE);
        return rect;
    }
}
