/*
 * Tracks one play attempt's level, coin, time, move and score counters plus status flags, and
 * draws them as a horizontal strip of label sprites and digit sprites over a background layer. The
 * constructor builds every sprite, and SetBRectDimensions fixes the widths of the time, moves and
 * score values. GetMinMaxBgBRectDimensions then sizes the level and coin values and reports the
 * smallest background that fits. SetBRects must run after it, because it widens the m_sBRect
 * computed there to fill the real background and places each block left to right. The AddTo*
 * methods and UpdateTime set per-value dirty booleans that Update consumes by redrawing only those
 * values, while Draw repaints everything. Save and Load move the counters as eight ints in one
 * fixed order.
 */
using System;
using System.IO;
using UnityEngine;

public class JScoreManager
{
    public readonly uint FIELD_BG_RECT_COLOR = Util.MAKE_RGB(255u, 255u, 255u);

    // score_imageIndex
    public const int LEVEL_IMAGE = 0;
    public const int COINS_IMAGE = 1;
    public const int TIME_IMAGE = 2;
    public const int MOVES_IMAGE = 3;
    public const int SCORE_IMAGE = 4;
    public const int DIGITS_IMAGE = 5;
    public const int STARS_IMAGE = 6;
    public const int NUM_SB_IMAGE_TYPES = 7;

    // score_flags
    public const int SCOREBOARD_VALUE_HA = 0;
    /// <summary>
    /// Distinct bits OR-ed into m_flags and tested by mask, so another flag needs the next unused
    /// power of two.
    /// </summary>
    public const int UPDATE_TIME_SF = 1;
    public const int WON_SF = 2;
    public const int DIED_SF = 4;
    public const int LOGGED_SF = 8;

    /// <summary>
    /// Holds the *_SF bits and is saved and loaded as a raw int, so these bit values are part of
    /// the saved data.
    /// </summary>
    int m_flags;

    /// <summary>
    /// Group and level are drawn as "group, separator, level" and also select the star thresholds
    /// read from the levels file.
    /// </summary>
    int m_nLevel;

    int m_nGroup;

    JGraphicalObject m_levelImageObject;
    AARect m_sLevelValueBRect;
    JGraphicalObject[] m_levelValueObjects;

    /// <summary>
    /// m_nTotalCoins is the level's coin count and m_nCoins is the number collected; the collected
    /// value is drawn zero-padded to the total's digit count.
    /// </summary>
    int m_nTotalCoins;
    int m_nCoins;
    /// <summary>
    /// Dirty flags like this one are set when a counter changes and are cleared by Update after it
    /// redraws that value.
    /// </summary>
    bool m_bUpdateCoinsDisplay;
    JGraphicalObject m_coinsImageObject;
    AARect m_sCoinsValueBRect;
    JGraphicalObject[] m_coinsValueObjects;

    /// <summary>
    /// Holds the timer reading divided by 100 and capped at 35999 by UpdateTime, not the raw timer
    /// value.
    /// </summary>
    int m_nTime;
    bool m_bUpdateTimeDisplay;
    JGraphicalObject m_timeImageObject;
    AARect m_sTimeValueBRect;
    JGraphicalObject[] m_timeValueObjects;

    int m_nMoves;
    bool m_bUpdateMovesDisplay;
    JGraphicalObject m_movesImageObject;
    AARect m_sMovesValueBRect;
    JGraphicalObject[] m_movesValueObjects;

    int m_nScore;
    bool m_bUpdateScoreDisplay;
    JGraphicalObject m_scoreImageObject;
    AARect m_sScoreValueBRect;
    JGraphicalObject[] m_scoreValueObjects;

    PeldaVioTimer m_pTimer;


    /// <summary>
    /// m_sBRect is the content strip holding all blocks, and m_sBgBRect is the larger background it
    /// is aligned inside.
    /// </summary>
    AARect m_sBRect;
    AARect m_sBgBRect;
    PeldaVioImageManager m_pGameImageMgr;
    int m_nDigitWidth;
    int m_nDigitHeight;

    /// <summary>
    /// Neighbouring characters are placed digit width minus 4 apart, so each pair overlaps by 4
    /// pixels; this factor appears in every width and position formula below.
    /// </summary>
    public const int MIN_DIGIT_DX_OVERLAP = 4;					// = digit_dx-overlap of digit characters


    /// <summary>
    /// Minimum content width and height computed by GetMinMaxBgBRectDimensions, before SetBRects
    /// adds spare width.
    /// </summary>
    int m_nMinBRectDx;
    int m_nMinBRectDy;

    JBgManager m_pBgMgr;

    /// <summary>
    /// With a null timer or image manager no sprites or rects are built; only group, level and
    /// counters are set, so the graphics methods then find null fields.
    /// </summary>
    public JScoreManager(PeldaVioTimer timer, PeldaVioImageManager gameImageMgr)
    {
        // gameImageMgr is null when this object is created as a ref for graphical object
        if (timer != null && gameImageMgr != null)
        {
            // This must be assigned before SetLanguageDependentData and CreateValueObjects, which
            // both read images from it.
            m_pGameImageMgr = gameImageMgr;

            m_levelImageObject = new JGraphicalObject();
	
	        m_scoreImageObject=new JGraphicalObject();
	        SetLanguageDependentData();

	        m_sLevelValueBRect = new AARect();
	        // Five slots hold group digits, one separator and level digits; no star slot.
	        m_levelValueObjects = CreateValueObjects(5, false);


	        m_coinsImageObject=new JGraphicalObject();
	        m_coinsImageObject.SetData(m_pGameImageMgr.GetScoreboardImage(COINS_IMAGE), 0, 0, 0, 4, "Scoreboard Layer", 0, 0, 0, null); 
	        m_sCoinsValueBRect=new AARect();	
	        // Five slots hold collected-coin digits, one separator and total-coin digits.
	        m_coinsValueObjects=CreateValueObjects(5, false);

	
	        m_timeImageObject=new JGraphicalObject();
	        m_timeImageObject.SetData(m_pGameImageMgr.GetScoreboardImage(TIME_IMAGE), 0, 0, 0, 4, "Scoreboard Layer", 0, 0, 0, null); 
	        m_sTimeValueBRect = new AARect();
	        // Seven slots are 1 minute digit, separator, 2 second digits, separator, 1 fraction
	        // digit and the star in the last slot.
	        m_timeValueObjects = CreateValueObjects(7, true);
		

	        m_movesImageObject=new JGraphicalObject();
	        m_movesImageObject.SetData(m_pGameImageMgr.GetScoreboardImage(MOVES_IMAGE), 0, 0, 0, 4, "Scoreboard Layer", 0, 0, 0, null);
	        m_sMovesValueBRect = new AARect();
	        // Four slots are three move digits plus the star slot.
	        m_movesValueObjects = CreateValueObjects(4, true);


		
	        m_sScoreValueBRect = new AARect();
	        // Seven slots are six score digits plus the star slot.
	        m_scoreValueObjects = CreateValueObjects(7, true);
	

	        m_sBRect = new AARect();
	        m_sBgBRect = new AARect();


	        m_pTimer = timer;

	        // This needs the image manager and the value rects created above.
	        SetBRectDimensions();
	        m_pBgMgr = new JBgManager(null, null, 0, 0, "Score Bg Manager Layer");
	        ReloadBkg();

            // Sprites start inactive until a draw call positions and shows them.
            CheckSetGameObjectsActive(false);
        }

        m_nGroup = m_nLevel = 1;
	
	    Reset();
    }


    // numObjects=max total number of digit characters (including star characters if any)
    public JGraphicalObject[] CreateValueObjects(int numObjects, bool hasStars)
    {
        // Slots are filled in drawing order, and when hasStars is true the last slot always holds
        // the star sprite, which DrawNumberValue relies on.
        JGraphicalObject[] objs = new JGraphicalObject[numObjects];

        for (int i = 0; i < numObjects; i++)
        {
            objs[i] = new JGraphicalObject();
            if (hasStars && i == numObjects - 1)
            {
                objs[i].SetData(m_pGameImageMgr.GetScoreboardImage(STARS_IMAGE), 0, 0, 0, 4, "Scoreboard Layer", 0, 0, 0, null);
                objs[i].SetAnimation(0, 0, 5, 4, 0, true);
            }
            else
            {
                // Digit sprites use frames 0–9 for digits, and the draw calls use frames 10–13 of
                // the same image for separators.
                objs[i].SetData(m_pGameImageMgr.GetScoreboardImage(DIGITS_IMAGE), 0, 0, 0, 4, "Scoreboard Layer", 0, 0, 0, null);
                objs[i].SetAnimation(0, 0, 15, 4, 0, true);
            }
        }
        return objs;
    }

    public void ReloadBkg()
    {
        // The old layers are deleted first so that repeated calls replace the single background
        // layer instead of stacking layers.
        m_pBgMgr.DeleteLayers();
        m_pBgMgr.AddLayer(75, 1, 3, 0x10100000, -1, -1, 1, 1, 0, 0);
    }

    public void SetTextData()
    {
        // Replaces the level and score label images set by SetLanguageDependentData with text
        // entries drawn in the SMALLER_1 font, then scales both labels by 0.8.
        AADrawText pPopulationNumText = AGR.get().m_pFonts.Get("SMALLER_1");

        m_levelImageObject.SetTextData(AGR.get().m_pTxtMgr.Txt(8), 0, -1, pPopulationNumText, Dfn.SCOREBOARD_LEVEL_TEXT_COLORS, 0, "Scoreboard Layer", 0, null, true, -1, -1);
	
        m_scoreImageObject.SetTextData(AGR.get().m_pTxtMgr.Txt(79), 0, -1, pPopulationNumText, Dfn.SCOREBOARD_SCORE_TEXT_COLORS, 0, "Scoreboard Layer", 0, null, true, -1, -1);
	
        m_levelImageObject.TriggerScale(0, 0.8f, 0);
        m_scoreImageObject.TriggerScale(0, 0.8f, 0);
    }

    public void SetLanguageDependentData()
    {
        // Different languages require different image indexes.
        m_levelImageObject.SetData(m_pGameImageMgr.GetScoreboardImage(LEVEL_IMAGE), 0, 0, 0, 4, "Scoreboard Layer", 0, 0, 0, null);

        m_scoreImageObject.SetData(m_pGameImageMgr.GetScoreboardImage(SCORE_IMAGE), 0, 0, 0, 4, "Scoreboard Layer", 0, 0, 0, null);
    }

    public void ReleaseObjects()
    {
        // Graphical objects
        m_pBgMgr.ReleaseObjects();

        // Expects an instance built with a timer and image manager, since every array walked here
        // is created only in that branch of the constructor.
        m_levelImageObject.ReleaseObject(false);
        for (int i = 0; i < m_levelValueObjects.Length; i++)
            m_levelValueObjects[i].ReleaseObject(false);

        m_coinsImageObject.ReleaseObject(false);
        for (int i = 0; i < m_coinsValueObjects.Length; i++)
            m_coinsValueObjects[i].ReleaseObject(false);

        m_timeImageObject.ReleaseObject(false);
        for (int i = 0; i < m_timeValueObjects.Length; i++)
            m_timeValueObjects[i].ReleaseObject(false);

        m_movesImageObject.ReleaseObject(false);
        for (int i = 0; i < m_movesValueObjects.Length; i++)
            m_movesValueObjects[i].ReleaseObject(false);

        m_scoreImageObject.ReleaseObject(false);
        for (int i = 0; i < m_scoreValueObjects.Length; i++)
            m_scoreValueObjects[i].ReleaseObject(false);
    }

    public void CheckSetGameObjectsActive(bool active)
    {
        // Has the same precondition as ReleaseObjects and applies the same state to the
        // background, every label and every digit slot.
        m_pBgMgr.CheckSetGameObjectsActive(active);

        m_levelImageObject.CheckSetGameObjectActive(active);
        for (int i = 0; i < m_levelValueObjects.Length; i++)
            m_levelValueObjects[i].CheckSetGameObjectActive(active);

        m_coinsImageObject.CheckSetGameObjectActive(active);
        for (int i = 0; i < m_coinsValueObjects.Length; i++)
            m_coinsValueObjects[i].CheckSetGameObjectActive(active);

        m_timeImageObject.CheckSetGameObjectActive(active);
        for (int i = 0; i < m_timeValueObjects.Length; i++)
            m_timeValueObjects[i].CheckSetGameObjectActive(active);

        m_movesImageObject.CheckSetGameObjectActive(active);
        for (int i = 0; i < m_movesValueObjects.Length; i++)
            m_movesValueObjects[i].CheckSetGameObjectActive(active);

        m_scoreImageObject.CheckSetGameObjectActive(active);
        for (int i = 0; i < m_scoreValueObjects.Length; i++)
            m_scoreValueObjects[i].CheckSetGameObjectActive(active);
    }

    public void SetNumberValueBRectDimensions(AARect rect, int numDigits1, int numDigits2, int numDigits3, int symbolWidth1, int symbolWidth2, bool hasStars)
    {
        // Example with digit width 20: 1+2+1 digits give 4*20 - 3*4 = 68, two 12-wide symbols add
        // 8 each for 84, and a star adds its image width plus 4, leaving a gap instead of an
        // overlap.
        int numDigits = numDigits1 + numDigits2 + numDigits3;
        rect.RectSetDimensions(numDigits * m_nDigitWidth + (numDigits - 1) * (-MIN_DIGIT_DX_OVERLAP), m_nDigitHeight);
        if (symbolWidth1 > 0)
            rect.dx += symbolWidth1 + (-MIN_DIGIT_DX_OVERLAP);
        if (symbolWidth2 > 0)
            rect.dx += symbolWidth2 + (-MIN_DIGIT_DX_OVERLAP);
        if (hasStars)
            rect.dx += m_pGameImageMgr.GetScoreboardImageWidth(STARS_IMAGE) + MIN_DIGIT_DX_OVERLAP;
    }

    public void SetImageBRectDimensions(AARect rect, AAImage image)
    {
        // Label size is taken from frame 0 of the image.
        rect.RectSetDimensions((int)image.GetFrameWidth(0), (int)image.GetFrameHeight(0));
    }

    public void SetBRectDimensions()
    {
        // Time, moves and score use fixed digit counts, so these widths never change; level and
        // coin widths depend on the current values and are set in GetMinMaxBgBRectDimensions.
        m_nDigitWidth = m_pGameImageMgr.GetScoreboardImageWidth(DIGITS_IMAGE);
        m_nDigitHeight = m_pGameImageMgr.GetScoreboardImageHeight(DIGITS_IMAGE);

        SetNumberValueBRectDimensions(m_sTimeValueBRect, 1, 2, 1, 12, 12, true);
        SetNumberValueBRectDimensions(m_sMovesValueBRect, 3, 0, 0, 0, 0, true);
        SetNumberValueBRectDimensions(m_sScoreValueBRect, 6, 0, 0, 0, 0, true);
    }

    public void GetMinMaxBgBRectDimensions(int[] minBRectDxAndDy, int[] maxBRectDy)
    {
        // Coins are sized with the total's digit count twice because the collected value is padded
        // to that width; the separators are 16 and 20 pixels wide.
        SetNumberValueBRectDimensions(m_sLevelValueBRect, Util.GetNumChars(m_nGroup), Util.GetNumChars(m_nLevel), 0, 16, 0, false);
        SetNumberValueBRectDimensions(m_sCoinsValueBRect, Util.GetNumChars(m_nTotalCoins), Util.GetNumChars(m_nTotalCoins), 0, 20, 0, false);

        m_nMinBRectDx = 0;
        // In portrait the level block is left out, matching SetBRects and Draw, which also skip it
        // there.
        if (!AGR.get().m_graphics.IsPortrait())
        {
            m_nMinBRectDx += m_levelImageObject.m_sBRect.dx + 4;
            m_nMinBRectDx += m_sLevelValueBRect.dx + 12;
        }

        // Each block is label width + 4 + value width, with 12 pixels between blocks; SetBRects
        // steps x with the same amounts, so the two methods must change together.
        m_nMinBRectDx += m_coinsImageObject.m_sBRect.dx + 4 + m_sCoinsValueBRect.dx + 12 + m_timeImageObject.m_sBRect.dx + 4 + m_sTimeValueBRect.dx + 12 + m_movesImageObject.m_sBRect.dx + 4 + m_sMovesValueBRect.dx + 12 + m_scoreImageObject.m_sBRect.dx + 4 + m_sScoreValueBRect.dx;

        m_nMinBRectDy = m_nDigitHeight;
        if (!AGR.get().m_graphics.IsPortrait())
            m_nMinBRectDy = Math.Max(m_levelImageObject.m_sBRect.dy, m_nMinBRectDy);
        m_nMinBRectDy = Math.Max(m_coinsImageObject.m_sBRect.dy, m_nMinBRectDy);
        m_nMinBRectDy = Math.Max(m_timeImageObject.m_sBRect.dy, m_nMinBRectDy);
        m_nMinBRectDy = Math.Max(m_movesImageObject.m_sBRect.dy, m_nMinBRectDy);
        m_nMinBRectDy = Math.Max(m_scoreImageObject.m_sBRect.dy, m_nMinBRectDy);
        // m_sBRect keeps this minimum size because SetBRects grows it from here.
        m_sBRect.RectSetDimensions(m_nMinBRectDx, m_nMinBRectDy);

        // Outputs use caller arrays: index 0 gets the minimum width plus 24, index 1 the minimum
        // height plus 20, and maxBRectDy[0] the same height, so the maximum height equals the
        // minimum.
        minBRectDxAndDy[0] = m_nMinBRectDx + 24;
        minBRectDxAndDy[1] = m_nMinBRectDy + 12 + 8;

        maxBRectDy[0] = m_nMinBRectDy + 12 + 8;
    }

    public void SetBRectLocation(AARect rect, int xLoc, int yLoc)
    {
        // Centres rect vertically in the strip, for example strip height 40 and rect height 30
        // give yLoc + 5.
        rect.RectSetLocation(xLoc, yLoc + (m_sBRect.dy - rect.dy) / 2);
    }

    public void SetBRects(AARect bgBRect)
    {
        int x;
        int nInc = 12;// dx increment between level, coins, time, ... area; minimum is 12
        // This counts blocks; the number of spaces between them is nNumGaps - 1, which is 3 in
        // portrait and 4 in landscape.
        int nNumGaps;// number of gaps between level, coins, time, ... area
        int nAddedtoIncrement;
        if (AGR.get().m_graphics.IsPortrait())
            nNumGaps = 4;
        else
            nNumGaps = 5;

        m_sBgBRect.RectSet(bgBRect);

        m_pBgMgr.SetBRect(m_sBgBRect);

        // Spare width is shared evenly between spaces, for example bg width 500, min width 400,
        // landscape: (500 - 424) / 4 = 19, so the strip grows by 76 and each space becomes 31.
        // Integer division drops any remainder, and a background narrower than the minimum gives a
        // negative share that shrinks the spaces below 12.
        nAddedtoIncrement = (m_sBgBRect.dx - (m_sBRect.dx + 24)) / (nNumGaps - 1);
        m_sBRect.dx += nAddedtoIncrement * (nNumGaps - 1);
        nInc += nAddedtoIncrement;

        m_sBRect.RectAlignRect1InRect2(m_sBgBRect, 1, 1);

        // align with integer coords
        if ((m_sBgBRect.dx - m_sBRect.dx) % 2 > 0)
            m_sBRect.x = m_sBRect.x + 1;
        if ((m_sBgBRect.dy - m_sBRect.dy) % 2 > 0)
            m_sBRect.y = m_sBRect.y + 1;

        // x walks left to right; labels are placed at an offset from the strip's left edge and
        // value rects are centred vertically in the strip.
        x = m_sBRect.x;
        if (!AGR.get().m_graphics.IsPortrait())
        {
            m_levelImageObject.SetBRectLocation(m_sBRect, 0, 1, x - m_sBRect.x, 0);
            x = x + m_levelImageObject.m_sBRect.dx + 4;
            SetBRectLocation(m_sLevelValueBRect, x, m_sBRect.y);
            x = x + m_sLevelValueBRect.dx + nInc;
        }

        m_coinsImageObject.SetBRectLocation(m_sBRect, 0, 1, x - m_sBRect.x, 0);
        x = x + m_coinsImageObject.m_sBRect.dx + 4;
        SetBRectLocation(m_sCoinsValueBRect, x, m_sBRect.y);
        x = x + m_sCoinsValueBRect.dx + nInc;

        m_timeImageObject.SetBRectLocation(m_sBRect, 0, 1, x - m_sBRect.x, 0);
        x = x + m_timeImageObject.m_sBRect.dx + 4;
        SetBRectLocation(m_sTimeValueBRect, x, m_sBRect.y);
        x = x + m_sTimeValueBRect.dx + nInc;

        m_movesImageObject.SetBRectLocation(m_sBRect, 0, 1, x - m_sBRect.x, 0);
        x = x + m_movesImageObject.m_sBRect.dx + 4;
        SetBRectLocation(m_sMovesValueBRect, x, m_sBRect.y);
        x = x + m_sMovesValueBRect.dx + nInc;

        m_scoreImageObject.SetBRectLocation(m_sBRect, 0, 1, x - m_sBRect.x, 0);
        x = x + m_scoreImageObject.m_sBRect.dx + 4;
        SetBRectLocation(m_sScoreValueBRect, x, m_sBRect.y);
    }

    public AARect GetBgBRect()
    {
        return m_sBgBRect;
    }

    public void Reset()
    {
        // Clears the per-attempt counters and status flags but keeps group, level and total coins;
        // UPDATE_TIME_SF stays set so Update polls the timer. No dirty flag is set here.
        m_nCoins = 0;
        m_nTime = 0;
        m_flags = UPDATE_TIME_SF;
        m_nMoves = 0;
        m_nScore = 0;
    }

    public int Level()
    {
        return m_nLevel;
    }

    public int Group()
    {
        return m_nGroup;
    }

    public void SetGroupAndLevel(int group, int level)
    {
        m_nGroup = group;
        m_nLevel = level;
    }

    public void SetNumTotalCoins(int numTotalCoins)
    {
        m_nTotalCoins = numTotalCoins;
    }

    public int GetNumTotalCoins()
    {
        return m_nTotalCoins;
    }

    public void AddToNumCoins(int delta)
    {
        // Unlike moves and score, the coin count has no upper cap.
        m_nCoins += delta;
        m_bUpdateCoinsDisplay = true;
    }

    public int GetNumCoins()
    {
        return m_nCoins;
    }

    public void SetUpdateTime(bool value)
    {
        // When timing is switched off while on, the timer is sampled one last time so the stored
        // time matches the moment it stopped.
        if (value == false)
        {
            if ((m_flags & UPDATE_TIME_SF) != 0)
                UpdateTime();
        }
        if (value)
            m_flags |= UPDATE_TIME_SF;
        else
            m_flags &= ~UPDATE_TIME_SF;
    }

    public void SetWon(bool won)
    {
        if (won)
            m_flags |= WON_SF;
        else
            m_flags &= ~WON_SF;
    }

    public bool Won()
    {
        return (m_flags & WON_SF) != 0;
    }

    public void SetDied(bool died)
    {
        if (died)
            m_flags |= DIED_SF;
        else
            m_flags &= ~DIED_SF;
    }

    public bool Died()
    {
        return (m_flags & DIED_SF) != 0;
    }

    public void SetLogged(bool logged)
    {
        if (logged)
            m_flags |= LOGGED_SF;
        else
            m_flags &= ~LOGGED_SF;
    }

    public bool Logged()
    {
        return (m_flags & LOGGED_SF) != 0;
    }

    public void UpdateTime()
    {
        int oldTime = m_nTime;
        // Example: a timer reading of 123456 stores 1234. Any larger result is capped, and the
        // display is marked dirty only when the stored value changes.
        int nTemp = m_pTimer.Time() / 100;
        if (nTemp > 35999)
            nTemp = 35999;
        m_nTime = nTemp;
        if (m_nTime != oldTime)
            m_bUpdateTimeDisplay = true;
    }

    public int Time()
    {
        return m_nTime;
    }

    public void AddToNumMoves(int delta)
    {
        m_nMoves += delta;
        // The cap of 999 keeps the count within the three digits DrawMovesValue shows; negative
        // deltas are not limited.
        if (m_nMoves > 999)
            m_nMoves = 999;
        m_bUpdateMovesDisplay = true;
    }
    public int GetNumMoves()
    {
        return m_nMoves;
    }

    public void AddToScore(int delta)
    {
        m_nScore += delta;
        // The full delta goes to the group's running total before the local cap, so the total can
        // grow past what this scoreboard shows.
        AGR.get().m_pGameData.AddToTotalScore(m_nGroup, delta);
        // 999999 is the largest value the six score digits can show.
        if (m_nScore > 999999)
            m_nScore = 999999;
        m_bUpdateScoreDisplay = true;
    }

    public int Score()
    {
        return m_nScore;
    }

    public void DrawCharacter(JGraphicalObject obj, int x, int y, int frame, AARect clipRect)
    {
        // Moves the sprite, sets its frame directly without animating, then draws it.
        obj.SetBRectLocation(x, y);
        obj.m_pSAI.m_nCurrentFrame = frame;
        obj.Draw(clipRect, 0, 0, null);
    }

    public int DrawNumberValue(JGraphicalObject[] valueObjects, int startIndex, AARect rect, int value, int numDigits, AARect clipRect)
    {
        // Starts at the rightmost digit slot and walks left, taking value % 10 at each step. For
        // example, value 42, 3 digits and step 16 put 2, 4, 0 at x+32, x+16, x, so numbers are
        // zero-padded and higher digits that do not fit are dropped. Slot startIndex gets the
        // least significant digit.
        AARect rect2 = new AARect(rect.x + (numDigits - 1) * (m_nDigitWidth + (-MIN_DIGIT_DX_OVERLAP)), rect.y, m_nDigitWidth, m_nDigitHeight);
        int i, j;
        for (i = numDigits - 1, j = 0; i >= 0; i--, j++)
        {
            DrawCharacter(valueObjects[startIndex + j], rect2.x, rect2.y, value % 10, clipRect);
            rect2.x -= m_nDigitWidth + (-MIN_DIGIT_DX_OVERLAP);
            value /= 10;
        }
        return j;	// returns number of digits displayed
    }

    public void DrawNumberValue(JGraphicalObject[] valueObjects, AARect rect,
        int value1, int numDigits1, int value2, int numDigits2, int value3, int numDigits3,
        int symbolIndex1, int symbolWidth1, int symbolIndex2, int symbolWidth2, int hAlign, AARect clipRect, int numStars)
    {
        int startIndex = 0;

        AARect rect2 = new AARect();

        // A negative digit count means the value's own digit count is used.
        if (numDigits1 < 0)
            numDigits1 = Util.GetNumChars(value1);
        if (numDigits2 < 0)
            numDigits2 = Util.GetNumChars(value2);
        if (numDigits3 < 0)
            numDigits3 = Util.GetNumChars(value3);

        // The drawn group is sized with the same formula as the layout rects and then aligned
        // inside rect with hAlign.
        SetNumberValueBRectDimensions(rect2, numDigits1, numDigits2, numDigits3, symbolWidth1, symbolWidth2, numStars >= 0);
        rect2.RectAlignRect1InRect2(rect, hAlign, 0);

        // Slots are used in order: digits 1, symbol 1, digits 2, symbol 2, digits 3; all of these
        // must fit in the array ahead of the star slot.
        if (numDigits1 > 0)
        {
            startIndex += DrawNumberValue(valueObjects, startIndex, rect2, value1, numDigits1, clipRect);
            rect2.x += numDigits1 * (m_nDigitWidth + (-MIN_DIGIT_DX_OVERLAP));
        }

        if (symbolWidth1 > 0)
        {
            rect2.dx = symbolWidth1;	// set to actual width
            DrawCharacter(valueObjects[startIndex++], rect2.x, rect2.y, symbolIndex1, clipRect);
            rect2.x += symbolWidth1 + (-MIN_DIGIT_DX_OVERLAP);
        }

        if (numDigits2 > 0)
        {
            startIndex += DrawNumberValue(valueObjects, startIndex, rect2, value2, numDigits2, clipRect);
            rect2.x += numDigits2 * (m_nDigitWidth + (-MIN_DIGIT_DX_OVERLAP));
        }

        if (symbolWidth2 > 0)
        {
            rect2.dx = symbolWidth2;	// set to actual width
            DrawCharacter(valueObjects[startIndex++], rect2.x, rect2.y, symbolIndex2, clipRect);
            rect2.x += symbolWidth2 + (-MIN_DIGIT_DX_OVERLAP);
        }

        if (numDigits3 > 0)
        {
            startIndex += DrawNumberValue(valueObjects, startIndex, rect2, value3, numDigits3, clipRect);
            rect2.x += numDigits3 * (m_nDigitWidth + (-MIN_DIGIT_DX_OVERLAP));
        }

        // Slots left unused are hidden so digits from a longer earlier value do not stay on
        // screen; the last slot is skipped when a star will go there.
        for (; startIndex < valueObjects.Length; startIndex++)
        {
            if (startIndex == valueObjects.Length - 1 && numStars >= 0)
                break;
            valueObjects[startIndex].CheckSetGameObjectActive(false);
        }
        // A negative numStars means no star; otherwise it is the star sprite's frame, drawn 8
        // pixels right and 8 pixels up from the end of the digits.
        if (numStars >= 0)
        {
            rect2.x += 8;
            DrawCharacter(valueObjects[startIndex++], rect2.x, rect2.y + (-8), numStars, clipRect);
        }
    }

    public void DrawLevelValue(AARect clipRect)
    {
        // Example: group 3, level 12 draws "3", separator frame 10, then "12", using four of the
        // five slots and hiding the fifth.
        DrawNumberValue(m_levelValueObjects, m_sLevelValueBRect, m_nGroup, -1, m_nLevel, -1, 0, 0, 10, 16, 0, 0, 0, clipRect, -1);
    }

    public void DrawLevel(AARect clipRect)
    {
        m_levelImageObject.Draw(clipRect, 0, 0, null);
        DrawLevelValue(clipRect);
    }

    public void DrawCoinsValue(AARect clipRect)
    {
        int nCoinDigits = Util.GetNumChars(m_nTotalCoins);
        // Example: total 25 and 7 collected draw "07", separator frame 11, then "25".
        DrawNumberValue(m_coinsValueObjects, m_sCoinsValueBRect, m_nCoins, nCoinDigits, m_nTotalCoins, -1, 0, 0, 11, 20, 0, 0, 0, clipRect, -1);
    }

    public void DrawCoins(AARect clipRect)
    {
        m_coinsImageObject.Draw(clipRect, 0, 0, null);
        DrawCoinsValue(clipRect);
    }

    public void DrawTimeValue(AARect clipRect)
    {
        // Under ten minutes it draws minutes, frame 12, two-digit seconds, frame 13 and one
        // fraction digit; from ten minutes on the fraction and second separator are dropped. Star
        // counts come from the levels file's best-time thresholds.
        int mins = Util.GetMinutes(m_nTime, 1);
        bool hasSingleDigit = (mins < 10);
        if (hasSingleDigit)
        {
            DrawNumberValue(m_timeValueObjects, m_sTimeValueBRect, mins, -1, Util.GetSeconds(m_nTime, 1), 2, Util.GetSecondsFraction(m_nTime, 1), 1, 12, 12, 13, 12, 0, clipRect, AGR.get().m_pLevelsFileReader.GetNumStarsFromBestTime(m_nGroup, m_nLevel, m_nTime));
        }
        else
        {
            DrawNumberValue(m_timeValueObjects, m_sTimeValueBRect, mins, -1, Util.GetSeconds(m_nTime, 1), 2, 0, 0, 12, 12, 0, 0, 0, clipRect, AGR.get().m_pLevelsFileReader.GetNumStarsFromBestTime(m_nGroup, m_nLevel, m_nTime));
        }
    }

    public void DrawTime(AARect clipRect)
    {
        m_timeImageObject.Draw(clipRect, 0, 0, null);
        DrawTimeValue(clipRect);
    }

    public void DrawMovesValue(AARect clipRect)
    {
        // Moves are always displayed with 3 digits so moves and score display blocks look the same
        int nMovesDigits = 3;

        // The star frame comes from the levels file's move thresholds for this group and level.
        int nNumMovesStars =
           AGR.get().m_pLevelsFileReader.GetNumStarsFromMinMoves(m_nGroup, m_nLevel, m_nMoves);

        DrawNumberValue(m_movesValueObjects, m_sMovesValueBRect, m_nMoves, nMovesDigits, 0, 0, 0, 0, 0, 0, 0, 0, 0, clipRect, nNumMovesStars);
    }

    public void DrawMoves(AARect clipRect)
    {
        m_movesImageObject.Draw(clipRect, 0, 0, null);
        DrawMovesValue(clipRect);
    }

    public void DrawScoreValue(AARect clipRect)
    {
        // Since width of score value rect is fixed, it should always be displayed with same number of digits or left alignment of numbers will not be correct
        int nScoreDigits = 6;
        // The star frame comes from the levels file's high-score thresholds for this group and
        // level.
        int nNumScoreStars = AGR.get().m_pLevelsFileReader.GetNumStarsFromHiScore(m_nGroup, m_nLevel, m_nScore);

        DrawNumberValue(m_scoreValueObjects, m_sScoreValueBRect, m_nScore, nScoreDigits, 0, 0, 0, 0, 0, 0, 0, 0, 0, clipRect, nNumScoreStars);
    }

    public void DrawScore(AARect clipRect)
    {
        m_scoreImageObject.Draw(clipRect, 0, 0, null);
        DrawScoreValue(clipRect);
    }

    public void Draw(AARect clipRect)
    {
        // Intersect clip rect with bg BRect, not scoreboard BRect

        AARect bgClipRect = new AARect();
        // With a null clip the whole background rect is used; the blocks still receive the
        // caller's original clip, which may be null.
        if (clipRect != null)
            m_sBgBRect.RectSetRectToIntersect(clipRect, bgClipRect);
        else
            bgClipRect = m_sBgBRect;

        // Draw bg

        m_pBgMgr.Draw(bgClipRect, 0, 0, true);

        // Level is drawn only in landscape, matching the layout from SetBRects.
        if (!AGR.get().m_graphics.IsPortrait())
            DrawLevel(clipRect);
        DrawCoins(clipRect);
        DrawTime(clipRect);
        DrawMoves(clipRect);
        DrawScore(clipRect);
    }

    public void Update()
    {
        // The timer is polled first so the time dirty flag is current before the redraw checks.
        if ((m_flags & UPDATE_TIME_SF) != 0)
            UpdateTime();

        if (m_bUpdateCoinsDisplay)
        {
            // Only the changed value is redrawn, with no clip and no label or background repaint.
            DrawCoinsValue(null);
            m_bUpdateCoinsDisplay = false;
        }
        if (m_bUpdateTimeDisplay)
        {
            DrawTimeValue(null);
            m_bUpdateTimeDisplay = false;
        }
        if (m_bUpdateMovesDisplay)
        {
            DrawMovesValue(null);
            m_bUpdateMovesDisplay = false;
        }
        if (m_bUpdateScoreDisplay)
        {
            DrawScoreValue(null);
            m_bUpdateScoreDisplay = false;
        }
    }

    public bool Load()
    {
        // Returns false when no saved game exists; otherwise reads the scoreboard fields after the
        // first 3 bytes.
        MemFile mf = SaveFileMgr.GetInstance().CheckLoadSavedGameMemFile();
        if (mf == null)
            return false;
        mf.seek(3);
        Load(mf);
        return true;
    }

    public void Load(MemFile mf)
    {
        // Reads eight ints in exactly the order Save writes them. No dirty flag is set, so the
        // values reach the screen on the next Draw or change.
        m_nGroup = mf.readInt();
        m_nLevel = mf.readInt();
        m_nTotalCoins = mf.readInt();
        m_nCoins = mf.readInt();
        m_nTime = mf.readInt();
        m_flags = mf.readInt();
        m_nMoves = mf.readInt();
        m_nScore = mf.readInt();
    }

    public void Save(BinaryWriter dos)
    {
        // Writes eight ints in the order Load reads them back; adding or moving a field changes
        // the saved layout for both methods.
        dos.Write(m_nGroup);

        dos.Write(m_nLevel);

        dos.Write(m_nTotalCoins);

        dos.Write(m_nCoins);

        dos.Write(m_nTime);

        dos.Write(m_flags);

        dos.Write(m_nMoves);

        dos.Write(m_nScore);
    }
}
