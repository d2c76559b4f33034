/*
 * Maps integer resource IDs to paths inside a Resources folder, and loads text assets by those
 * paths. The constants fall into image (IDB_), data and text (IDX_) and sound (IDA_) groups, and
 * all of them feed one switch in GetResFileName that turns an ID into a path. GetTextAsset passes
 * that path to Unity's Resources.Load. Most paths are fixed strings. A few images and all the help
 * and message texts are built by GetFilenameAndPath, which gets a language code from
 * GetLanguageExtension, and that code comes from AGR.get().m_language. So a path obtained before a
 * language change still names the previous language's file.
 */
using System;
using UnityEngine;


//This class maps #define definitions to resource identifiers.
class ResDefs
{
    /// <summary>
    /// Every constant here is used as a case label in the single switch of GetResFileName, so each
    /// value must differ from every other value in the class, whatever group it sits in; two equal
    /// values would stop the switch from compiling. These five background IDs resolve to Bkg1,
    /// Bkg5, Bkg6, Bkg7 and Bkg8. The number in the resource name follows the constant's suffix,
    /// not its value: IDB_BG_5 is 1 but loads Bkg5.
    /// </summary>
    public const int IDB_BG_1 = 0;
    public const int IDB_BG_5 = 1;
    public const int IDB_BG_6 = 2;
    public const int IDB_BG_7 = 3;
    public const int IDB_BG_8 = 4;

    /// <summary>
    /// Preview counterparts of the backgrounds above. Each resolves to the same name with a PREV
    /// prefix, so IDB_BG_7_PREV (1003) loads PREVBkg7. A new background needs a case for both its
    /// plain ID and its preview ID, or the one without a case resolves to null.
    /// </summary>
    public const int IDB_BG_1_PREV = 1000;
    public const int IDB_BG_5_PREV = 1001;
    public const int IDB_BG_6_PREV = 1002;
    public const int IDB_BG_7_PREV = 1003;
    public const int IDB_BG_8_PREV = 1004;

    /// <summary>
    /// Actors and projectiles. IDB_PLAYER resolves to Armadillo rather than a name like Player, so
    /// look up the switch, not the constant name, before renaming an asset.
    /// </summary>
    public const int IDB_PLAYER = 5;
    public const int IDB_MONSTER_1 = 6;
    public const int IDB_MONSTER_2 = 7;
    public const int IDB_SINGLE_SPRING = 8;
    public const int IDB_STOPPER = 9;
    public const int IDB_SPIKE = 10;
    public const int IDB_MOVABLE_BLOCK = 11;
    public const int IDB_BALL = 12;
    public const int IDB_BOMB = 13;
    /// <summary>
    /// IDB_MOVING_GOAL resolves to Coin, the same resource as IDB_STAGNANT_GOAL further down, so
    /// replacing Coin changes both goals.
    /// </summary>
    public const int IDB_MOVING_GOAL = 14;
    /// <summary>
    /// IDB_MOVING_STICKY_PLATFORM and IDB_STICKY_PLATFORM are different IDs but both resolve to
    /// StickyPlatform.
    /// </summary>
    public const int IDB_MOVING_STICKY_PLATFORM = 15;
    public const int IDB_HORZ_BULLET = 16;
    public const int IDB_VERT_BULLET = 17;
    public const int IDB_HORZ_ROCKET = 18;
    public const int IDB_VERT_ROCKET = 19;

    /// <summary>
    /// Wall and hedge colours each get their own ID, resolved to a name built from the kind and the
    /// colour, such as WallGray or HedgeDarkGreen.
    /// </summary>
    public const int IDB_WALL_RED = 2000;
    public const int IDB_WALL_GRAY = 2001;
    public const int IDB_WALL_BROWN = 2002;

    public const int IDB_HEDGE_YELLOW = 2101;
    public const int IDB_HEDGE_GREEN = 2102;
    public const int IDB_HEDGE_DARK_GREEN = 2103;

    /// <summary>
    /// Rocks, bushes and cacti come in three numbered variants each, resolved to Rock1 to Rock3,
    /// Bush1 to Bush3 and Cactus1 to Cactus3.
    /// </summary>
    public const int IDB_ROCK_1 = 22;
    public const int IDB_ROCK_2 = 23;
    public const int IDB_ROCK_3 = 24;
    public const int IDB_BUSH_1 = 25;
    public const int IDB_BUSH_2 = 26;
    public const int IDB_BUSH_3 = 27;
    public const int IDB_CACTUS_1 = 28;
    public const int IDB_CACTUS_2 = 29;
    public const int IDB_CACTUS_3 = 30;

    /// <summary>
    /// IDB_STAGNANT_GOAL shares the Coin resource with IDB_MOVING_GOAL, while IDB_TRANSITION_COIN
    /// has its own TransitionCoin resource.
    /// </summary>
    public const int IDB_STAGNANT_GOAL = 3100;
    public const int IDB_TRANSITION_COIN = 3101;


    /// <summary>
    /// Gates resolve to GateGray and GateBlack; the retracting spikes below resolve to
    /// RetractingSpikes.
    /// </summary>
    public const int IDB_GATE_GRAY = 3201;
    public const int IDB_GATE_BLACK = 3202;

    public const int IDB_RETRACTING_SPIKES = 33;

    /// <summary>
    /// One-way and two-way doors have four colour IDs each, resolved to OneWayDoor or TwoWayDoor
    /// followed by the colour, e.g. IDB_TWO_WAY_DOOR_RED gives TwoWayDoorRed.
    /// </summary>
    public const int IDB_ONE_WAY_DOOR_YELLOW = 3401;
    public const int IDB_ONE_WAY_DOOR_BLUE = 3402;
    public const int IDB_ONE_WAY_DOOR_RED = 3403;
    public const int IDB_ONE_WAY_DOOR_GREEN = 3404;

    public const int IDB_TWO_WAY_DOOR_YELLOW = 3501;
    public const int IDB_TWO_WAY_DOOR_BLUE = 3502;
    public const int IDB_TWO_WAY_DOOR_RED = 3503;
    public const int IDB_TWO_WAY_DOOR_GREEN = 3504;

    /// <summary>
    /// Wedge, shooter and fan resolve to resources of the same names.
    /// </summary>
    public const int IDB_WEDGE = 36;
    public const int IDB_SHOOTER = 37;
    public const int IDB_FAN = 38;
    public const int IDB_ABOVE_GROUND_TUNNEL = 39;

    /// <summary>
    /// Some terrain names differ from their constants: IDB_LARGE_LAVA resolves to LargeMagma and
    /// IDB_LARGE_HOLE to Canyon. Search the switch by constant name before touching these assets.
    /// </summary>
    public const int IDB_LARGE_WATER = 4001;
    public const int IDB_LARGE_LAVA = 4002;
    public const int IDB_LARGE_HOLE = 41;
    public const int IDB_BRIDGE = 42;
    public const int IDB_FLOWERS_1 = 43;
    public const int IDB_FLOWERS_2 = 44;
    public const int IDB_FLOWERS_3 = 45;
    public const int IDB_PEBBLES_1 = 46;
    public const int IDB_PEBBLES_2 = 47;
    public const int IDB_WEEDS_1 = 48;
    public const int IDB_WEEDS_2 = 49;
    public const int IDB_DIRT_ARROW = 50;
    public const int IDB_BULL_SKULL = 51;
    public const int IDB_ALIGNER = 52;
    public const int IDB_STICKY_PLATFORM = 53;


    /// <summary>
    /// Seven switch colours, resolved to Switch followed by the colour, e.g. IDB_SWITCH_PURPLE
    /// gives SwitchPurple.
    /// </summary>
    public const int IDB_SWITCH_BLACK = 5401;
    public const int IDB_SWITCH_BLUE = 5402;
    public const int IDB_SWITCH_GRAY = 5403;
    public const int IDB_SWITCH_GREEN = 5404;
    public const int IDB_SWITCH_PURPLE = 5405;
    public const int IDB_SWITCH_RED = 5406;
    public const int IDB_SWITCH_YELLOW = 5407;

    /// <summary>
    /// Tunnel and shooter floor pieces resolve to BelowGroundTunnel, TunnelFloor and ShooterFloor.
    /// </summary>
    public const int IDB_BELOW_GROUND_TUNNEL = 55;
    public const int IDB_TUNNEL_FLOOR = 56;
    public const int IDB_SHOOTER_FLOOR = 57;

    /// <summary>
    /// The three points power-ups resolve to the lower-case names fruit1, fruit2 and fruit3, in the
    /// order small, medium, large.
    /// </summary>
    public const int IDB_S_POINTS_PU = 58;
    public const int IDB_M_POINTS_PU = 59;
    public const int IDB_L_POINTS_PU = 60;

    /// <summary>
    /// Exploding variants of obstacle, rocket and bomb, each resolved to a name with an Exploding
    /// prefix.
    /// </summary>
    public const int IDB_EXPLODING_OBSTACLE = 61;
    public const int IDB_EXPLODING_ROCKET = 62;
    public const int IDB_EXPLODING_BOMB = 63;

    /// <summary>
    /// IDB_ARROW resolves to Arrow and IDB_SWITCH_COUNTER to SwitchCounter.
    /// </summary>
    public const int IDB_ARROW = 64;
    public const int IDB_SWITCH_COUNTER = 68;

    /// <summary>
    /// Hint graphics resolve to NotchShort, TipBubble and Underline.
    /// </summary>
    public const int IDB_NOTCHES_SHORT = 6900;
    public const int IDB_TIP_BUBBLE = 6901;
    public const int IDB_UNDERLINE = 6902;

    /// <summary>
    /// IDB_GHOST_PLAYER resolves to ArmadilloGhost, following the player's Armadillo name, and
    /// IDB_GOAL_INDICATOR below resolves to CoinIndicator.
    /// </summary>
    public const int IDB_GHOST_PLAYER = 70;

    public const int IDB_GOAL_INDICATOR = 74;
    /// <summary>
    /// Status bar pieces. IDB_SCOREBOARD_BG resolves to StatusBar, and IDB_SCORE is the one
    /// localized name in this group; the others are fixed.
    /// </summary>
    public const int IDB_SCOREBOARD_BG = 75;
    public const int IDB_COINS = 76;
    public const int IDB_TIME = 77;
    public const int IDB_MOVES = 78;
    public const int IDB_SCORE = 79;
    public const int IDB_DIGITS = 80;

    public const int IDB_ELNEVAN_LOGO = 81;

    /// <summary>
    /// Level selector pieces. The nine group IDs run from 97 to 105 and resolve to SelectGroup1 to
    /// SelectGroup9, matching each constant's suffix.
    /// </summary>
    public const int IDB_SELECTOR = 95;

    public const int IDB_SELECT_GROUP_1 = 97;
    public const int IDB_SELECT_GROUP_2 = 98;
    public const int IDB_SELECT_GROUP_3 = 99;
    public const int IDB_SELECT_GROUP_4 = 100;
    public const int IDB_SELECT_GROUP_5 = 101;
    public const int IDB_SELECT_GROUP_6 = 102;
    public const int IDB_SELECT_GROUP_7 = 103;
    public const int IDB_SELECT_GROUP_8 = 104;
    public const int IDB_SELECT_GROUP_9 = 105;

    /// <summary>
    /// Scroll bar and field choice arrows, each resolved to a name written out from its constant,
    /// e.g. IDB_SMALL_FIELD_CHOICE_LEFT_ARROW gives SmallFieldChoiceLeftArrow.
    /// </summary>
    public const int IDB_SCROLL_UP_ARROW = 1060;
    public const int IDB_SCROLL_DOWN_ARROW = 107;
    public const int IDB_SCROLL_TRACK = 108;
    public const int IDB_SCROLL_TAB = 109;

    public const int IDB_LARGE_FIELD_CHOICE_LEFT_ARROW = 110;
    public const int IDB_LARGE_FIELD_CHOICE_RIGHT_ARROW = 111;
    public const int IDB_SMALL_FIELD_CHOICE_LEFT_ARROW = 112;
    public const int IDB_SMALL_FIELD_CHOICE_RIGHT_ARROW = 113;
    public const int IDB_LOCK = 114;

    /// <summary>
    /// Boards and frames resolve to HorzBoard, VertBoard, WoodFrame, WoodBg and PaperFrame.
    /// </summary>
    public const int IDB_HORZ_BOARD = 116;
    public const int IDB_VERT_BOARD = 117;
    public const int IDB_WOOD_FRAME = 118;
    public const int IDB_WOOD_BG = 119;
    public const int IDB_PAPER_FRAME = 120;

    /// <summary>
    /// IDB_HOURGLASS has no case in GetResFileName, so it resolves to null; IDB_STARS resolves to
    /// Stars.
    /// </summary>
    public const int IDB_HOURGLASS = 121;
    public const int IDB_STARS = 122;

    /// <summary>
    /// Overlay buttons resolve to LeftOverlayButton and RightOverlayButton.
    /// </summary>
    public const int IDB_LEFT_OVERLAY_BUTTON = 123;
    public const int IDB_RIGHT_OVERLAY_BUTTON = 124;

    /// <summary>
    /// IDB_LEVEL and IDB_MAIN_MENU_TITLE are localized: their names are Level and Title followed by
    /// the capitalized language code, e.g. LevelFre and TitleFre with French selected.
    /// </summary>
    public const int IDB_LEVEL = 125;
    public const int IDB_MAIN_MENU_TITLE = 126;

    /// <summary>
    /// IDB_SHADOW resolves to ShadowCircle.
    /// </summary>
    public const int IDB_SHADOW = 127;


    /// <summary>
    /// Non-image data. IDX_PREVIEW_FRAMES resolves to the fixed name previewframes. Each text ID
    /// below resolves to a path of the form text, language folder, base name, underscore and
    /// language code. For example, IDX_TIPS_BIN with English selected becomes text/eng/tips_eng,
    /// which GetTextAsset(int) can load as a TextAsset.
    /// </summary>
    public const int IDX_PREVIEW_FRAMES = 128;

    public const int IDX_HELP_HOW_TO_PLAY_BIN = 145;
    public const int IDX_HELP_OBSTACLES_BIN = 146;
    public const int IDX_HELP_DANGERS_BIN = 147;
    public const int IDX_HELP_SPECIALS_BIN = 148;
    public const int IDX_HELP_ABOUT_BIN = 149;
    public const int IDX_TIPS_BIN = 150;
    public const int IDX_ENDING_TXT = 151;
    public const int IDX_DEMOOVER_TXT = 152;
    public const int IDX_UNLOCK_GROUP_TXT = 153;
    public const int IDX_BEAT_GROUP_TXT = 154;

    /// <summary>
    /// Sound IDs; each has a case that returns a fixed path under sounds/, so sounds do not depend
    /// on the language. Several IDs share a clip, so editing one file can change more than one
    /// event.
    /// </summary>
    public const int IDA_LEVELSTART = 156;
    public const int IDA_THEMESONG = 157;
    public const int IDA_LEVELSELECT = 158;
    public const int IDA_CHARGE = 159;
    public const int IDA_DEATH = 160;
    public const int IDA_LEVELSUCCESS_START = 161;
    /// <summary>
    /// The two roller IDs resolve to sounds/levelsuccess_roller and sounds/levelsuccess_roller_end.
    /// </summary>
    public const int IDA_LEVELSUCCESS_ROLLER = 1620;
    public const int IDA_LEVELSUCCESS_ROLLER_END = 1621;
    public const int IDA_LEVELSUCCESS_END = 163;
    public const int IDA_LEVELCOMPLETE = 164;
    public const int IDA_CRASH = 165;
    public const int IDA_SAFE_HIT = 166;
    public const int IDA_BREAK = 167;
    public const int IDA_GATEOPEN = 168;
    public const int IDA_GATECLOSE = 169;
    public const int IDA_FREEZE = 171;
    public const int IDA_UNFREEZE = 172;
    public const int IDA_SUCKBLOW = 173;
    public const int IDA_REVERSE = 174;
    public const int IDA_VOLUME = 175;
    public const int IDA_PUSHBLOCK = 176;
    public const int IDA_BALLCOLLISION = 178;
    public const int IDA_STICKYSTOP = 179;
    public const int IDA_EATFOOD = 180;
    public const int IDA_ROCKETEXPLODE = 182;
    public const int IDA_ALIGNER = 183;
    public const int IDA_TUNNELENTER = 184;
    public const int IDA_TUNNELEXIT = 185;
    public const int IDA_WIND = 186;
    public const int IDA_ROTATE = 187;
    public const int IDA_KILLMONSTER = 188;
    public const int IDA_SPIKESUP = 189;
    public const int IDA_SPIKESDOWN = 190;
    public const int IDA_WEDGE = 191;
    public const int IDA_LASER = 192;
    public const int IDA_LASERSON = 193;
    public const int IDA_LASERSOFF = 194;
    public const int IDA_BOMBCOLLISION = 195;
    /// <summary>
    /// Eight movement IDs (ball, bomb, stopper, spring, scorpion, snake, sticky and
    /// object-on-sticky) all resolve to sounds/playermove, while the player uses playermove2 and
    /// the spike uses spinningspikes.
    /// </summary>
    public const int IDA_PLAYER_MOVE = 196;
    public const int IDA_BALL_MOVE = 197;
    public const int IDA_BOMB_MOVE = 198;
    public const int IDA_STOPPER_MOVE = 199;
    public const int IDA_SPIKE_MOVE = 200;
    public const int IDA_SPRING_MOVE = 201;
    public const int IDA_SCORPION_MOVE = 202;
    public const int IDA_SNAKE_MOVE = 203;
    public const int IDA_STICKY_MOVE = 204;
    public const int IDA_OBJECT_ON_STICKY_MOVE = 205;
    public const int IDA_HIT_HEDGE = 206;
    public const int IDA_HIT_STOPPER = 207;
    public const int IDA_HIT_WALL = 208;
    public const int IDA_HIT_DOOR = 209;
    public const int IDA_PLAYER_FALL_IN_HOLE = 210;
    public const int IDA_PLAYER_FALL_IN_WATER = 211;
    public const int IDA_PLAYER_FALL_IN_LAVA = 212;
    public const int IDA_OBJECT_FALL_IN_HOLE = 213;
    public const int IDA_OBJECT_FALL_IN_WATER = 214;
    public const int IDA_OBJECT_FALL_IN_LAVA = 215;
    public const int IDA_FIRE_ROCKET = 216;

    /// <summary>
    /// The sixteen combo IDs run from 1700 to 1715, so the clip number is the ID minus 1699:
    /// IDA_COIN_COMBO_5 is 1704 and loads sounds/coin_combo_5. Each combo still has its own case in
    /// the switch, so a new combo needs both a constant and a case.
    /// </summary>
    public const int IDA_COIN_TRANSITION_IN = 217;
    public const int IDA_COIN_TRANSITION_OUT = 218;
    public const int IDA_COIN_COMBO_1 = 1700;
    public const int IDA_COIN_COMBO_2 = 1701;
    public const int IDA_COIN_COMBO_3 = 1702;
    public const int IDA_COIN_COMBO_4 = 1703;
    public const int IDA_COIN_COMBO_5 = 1704;
    public const int IDA_COIN_COMBO_6 = 1705;
    public const int IDA_COIN_COMBO_7 = 1706;
    public const int IDA_COIN_COMBO_8 = 1707;
    public const int IDA_COIN_COMBO_9 = 1708;
    public const int IDA_COIN_COMBO_10 = 1709;
    public const int IDA_COIN_COMBO_11 = 1710;
    public const int IDA_COIN_COMBO_12 = 1711;
    public const int IDA_COIN_COMBO_13 = 1712;
    public const int IDA_COIN_COMBO_14 = 1713;
    public const int IDA_COIN_COMBO_15 = 1714;
    public const int IDA_COIN_COMBO_16 = 1715;


    /// <summary>
    /// These resolve to paths inside an images subfolder of Resources.
    /// IDX_PALETTE_SPLASH_MENU_BROWN_CENTER has the IDX_ prefix but resolves to
    /// images/GameSplashbrowntint.
    /// </summary>
    public const int IDB_GAME_SPLASH_CENTER = 403;
    public const int IDB_SPLASH_BACKGROUND = 404;
    public const int IDX_PALETTE_SPLASH_MENU_BROWN_CENTER = 408;

    /// <summary>
    /// IDB_BLANK resolves to the lower-case name blank.
    /// </summary>
    public const int IDB_BLANK = 413;

    /// <summary>
    /// Compares the language in AGR.get().m_language with five TextMgr language constants in turn
    /// and picks a three-letter lowercase code. The two flags then reshape the code, capitalization
    /// first and the underscore second. For French with both flags true, fre becomes Fre and then
    /// _Fre. Any other language value leaves the code empty; both reshaping steps are then skipped,
    /// so the result stays empty instead of becoming a lone underscore.
    /// </summary>
    public static string GetLanguageExtension(bool startWithUnderscore, 
                                              bool capitalizeFirstLetter)
    {
        // Read on every call, so the result always follows the current language setting rather
        // than one captured earlier.
        int lang = AGR.get().m_language;

        string extension = System.String.Empty;
        if (lang == TextMgr.AALANG_ENGLISH)
            extension = "eng";
        else if (lang == TextMgr.AALANG_SPANISH)
            extension = "spa";
        else if (lang == TextMgr.AALANG_FRENCH)
            extension = "fre";
        else if (lang == TextMgr.AALANG_ITALIAN)
            extension = "ita";
        else if (lang == TextMgr.AALANG_GERMAN)
            extension = "ger";

        // The length check guards extension[0], which would throw IndexOutOfRangeException on the
        // empty string left by an unmatched language.
        if (extension.Length > 0 && capitalizeFirstLetter)
        {
            extension = char.ToUpper(extension[0]) + extension.Substring(1);
        }

        // Applied after capitalization because the underscore goes in front; capitalizing
        // afterwards would act on the underscore instead of the first letter.
        if (extension.Length > 0 && startWithUnderscore)
        {
            extension = "_" + extension;
        }

        return extension;

    }


    /// <summary>
    /// Builds a path by joining, in order, an optional root folder, an optional language subfolder,
    /// the base name and an optional language suffix. The subfolder always uses the plain lowercase
    /// code, whatever the two suffix flags say. Example with German: root text, subfolder on, base
    /// help_about, suffix on with underscore and no capital gives text/ger/help_about_ger.
    /// </summary>
    public static string GetFilenameAndPath(string root,
                                            bool addLanguageSubfolder,
                                            string baseFilename, 
                                            bool addLanguageExtension,
                                            bool startExtensionWithUnderscore,
                                            bool capitalizeExtensionFirstLetter)
    {
        string result = System.String.Empty;

        // A null root adds nothing, while any non-null root gets a trailing slash; an empty root
        // therefore makes the path start with a slash.
        if (root != null)
        {
            result += root + "/";
        }

        // With an unmatched language the code is empty, so this step adds only a slash: root text
        // with base tips then yields text//tips.
        if (addLanguageSubfolder)
        {
            result += GetLanguageExtension(false, false) + "/";
        }

        result += baseFilename;

        // The suffix is joined straight onto the base name with no separator unless
        // startExtensionWithUnderscore is set, so Score with a capitalized English code becomes
        // ScoreEng.
        if (addLanguageExtension)
        {
            result += GetLanguageExtension(startExtensionWithUnderscore, capitalizeExtensionFirstLetter);
        }


        return result;

    }


    /// <summary>
    /// Resolves the ID through GetResFileName and loads the result from a Resources folder as a
    /// TextAsset. Resources.Load returns null when nothing is found at the path, and the cast keeps
    /// that null, so callers need to check the result. An ID with no case hands a null path on to
    /// Resources.Load.
    /// </summary>
    public static TextAsset GetTextAsset(int resourceId)
    {
        string resFilename = GetResFileName(resourceId);
        return (TextAsset)Resources.Load(resFilename, typeof(TextAsset));
    }

    /// <summary>
    /// Takes the path as given, relative to a Resources folder and without a file extension. A
    /// string already built by GetFilenameAndPath fits here, and it skips the ID lookup.
    /// </summary>
    public static TextAsset GetTextAsset(string filename)
    {
        return (TextAsset)Resources.Load(filename, typeof(TextAsset));
    }



    /// <summary>
    /// Looks the ID up in one switch and returns the matching path relative to a Resources folder.
    /// Most cases return a fixed string. The localized ones call GetFilenameAndPath, so their
    /// result depends on the language at the moment of the call. The cases are grouped by the
    /// comments, not ordered by value, so search by constant name when editing.
    /// </summary>
    public static string GetResFileName(int resourceId)
    {
        // Stays null for any ID that has no case below, and that null is how an unknown ID reaches
        // the caller.
        string result = null;

        switch (resourceId)
        {
            //Backgrounds
            case IDB_BG_1:
                result = "Bkg1";
                break;
            case IDB_BG_5:
                result = "Bkg5";
                break;
            case IDB_BG_6:
                result = "Bkg6";
                break;
            case IDB_BG_7:
                result = "Bkg7";
                break;
            case IDB_BG_8:
                result = "Bkg8";
                break;
            case IDB_BG_1_PREV:
                result = "PREVBkg1";
                break;
            case IDB_BG_5_PREV:
                result = "PREVBkg5";
                break;
            case IDB_BG_6_PREV:
                result = "PREVBkg6";
                break;
            case IDB_BG_7_PREV:
                result = "PREVBkg7";
                break;
            case IDB_BG_8_PREV:
                result = "PREVBkg8";
                break;

            //Characters and Characters-related objects
            case IDB_PLAYER:
                result = "Armadillo";
                break;
            case IDB_MONSTER_1:
                result = "Monster1";
                break;
            case IDB_MONSTER_2:
                result = "Monster2";
                break;
            case IDB_SINGLE_SPRING:
                result = "SingleSpring";
                break;
            case IDB_STOPPER:
                result = "Stopper";
                break;
            case IDB_SPIKE:
                result = "Spike";
                break;
            case IDB_MOVABLE_BLOCK:
                result = "MovableBlock";
                break;
            case IDB_BALL:
                result = "Ball";
                break;
            case IDB_BOMB:
                result = "Bomb";
                break;
            case IDB_MOVING_GOAL:
                // Same resource as IDB_STAGNANT_GOAL.
                result = "Coin";
                break;
            case IDB_MOVING_STICKY_PLATFORM:
                result = "StickyPlatform";
                break;
            case IDB_HORZ_BULLET:
                result = "HorzBullet";
                break;
            case IDB_VERT_BULLET:
                result = "VertBullet";
                break;
            case IDB_HORZ_ROCKET:
                result = "HorzRocket";
                break;
            case IDB_VERT_ROCKET:
                result = "VertRocket";
                break;

            //Obstacles, Dangers and Barriers
            case IDB_WALL_RED:
                result = "WallRed";
                break;
            case IDB_WALL_GRAY:
                result = "WallGray";
                break;
            case IDB_WALL_BROWN:
                result = "WallBrown";
                break;
            case IDB_HEDGE_YELLOW:
                result = "HedgeYellow";
                break;
            case IDB_HEDGE_GREEN:
                result = "HedgeGreen";
                break;
            case IDB_HEDGE_DARK_GREEN:
                result = "HedgeDarkGreen";
                break;
            case IDB_ROCK_1:
                result = "Rock1";
                break;
            case IDB_ROCK_2:
                result = "Rock2";
                break;
            case IDB_ROCK_3:
                result = "Rock3";
                break;
            case IDB_BUSH_1:
                result = "Bush1";
                break;
            case IDB_BUSH_2:
                result = "Bush2";
                break;
            case IDB_BUSH_3:
                result = "Bush3";
                break;
            case IDB_CACTUS_1:
                result = "Cactus1";
                break;
            case IDB_CACTUS_2:
                result = "Cactus2";
                break;
            case IDB_CACTUS_3:
                result = "Cactus3";
                break;
            case IDB_STAGNANT_GOAL:
                // Same Coin resource as IDB_MOVING_GOAL.
                result = "Coin";
                break;
            case IDB_TRANSITION_COIN:
                result = "TransitionCoin";
                break;

            //Gates, Spikes, Doors
            case IDB_GATE_GRAY:
                result = "GateGray";
                break;
            case IDB_GATE_BLACK:
                result = "GateBlack";
                break;
            case IDB_RETRACTING_SPIKES:
                result = "RetractingSpikes";
                break;
            case IDB_ONE_WAY_DOOR_YELLOW:
                result = "OneWayDoorYellow";
                break;
            case IDB_ONE_WAY_DOOR_BLUE:
                result = "OneWayDoorBlue";
                break;
            case IDB_ONE_WAY_DOOR_RED:
                result = "OneWayDoorRed";
                break;
            case IDB_ONE_WAY_DOOR_GREEN:
                result = "OneWayDoorGreen";
                break;
            case IDB_TWO_WAY_DOOR_YELLOW:
                result = "TwoWayDoorYellow";
                break;
            case IDB_TWO_WAY_DOOR_BLUE:
                result = "TwoWayDoorBlue";
                break;
            case IDB_TWO_WAY_DOOR_RED:
                result = "TwoWayDoorRed";
                break;
            case IDB_TWO_WAY_DOOR_GREEN:
                result = "TwoWayDoorGreen";
                break;
            case IDB_WEDGE:
                result = "Wedge";
                break;
            case IDB_SHOOTER:
                result = "Shooter";
                break;
            case IDB_FAN:
                result = "Fan";
                break;

            //Terrain and Props
            case IDB_ABOVE_GROUND_TUNNEL:
                result = "AboveGroundTunnel";
                break;
            case IDB_LARGE_WATER:
                result = "LargeWater";
                break;
            case IDB_LARGE_LAVA:
                // The resource name differs from the constant: lava loads LargeMagma.
                result = "LargeMagma";
                break;
            case IDB_LARGE_HOLE:
                // The hole loads Canyon.
                result = "Canyon";
                break;
            case IDB_BRIDGE:
                result = "Bridge";
                break;
            case IDB_FLOWERS_1:
                result = "Flowers1";
                break;
            case IDB_FLOWERS_2:
                result = "Flowers2";
                break;
            case IDB_FLOWERS_3:
                result = "Flowers3";
                break;
            case IDB_PEBBLES_1:
                result = "Pebbles1";
                break;
            case IDB_PEBBLES_2:
                result = "Pebbles2";
                break;
            case IDB_WEEDS_1:
                result = "Weeds1";
                break;
            case IDB_WEEDS_2:
                result = "Weeds2";
                break;
            case IDB_DIRT_ARROW:
                result = "DirtArrow";
                break;
            case IDB_BULL_SKULL:
                result = "BullSkull";
                break;
            case IDB_ALIGNER:
                result = "Aligner";
                break;
            case IDB_STICKY_PLATFORM:
                // Same StickyPlatform resource as IDB_MOVING_STICKY_PLATFORM.
                result = "StickyPlatform";
                break;

            //Switches
            case IDB_SWITCH_BLACK:
                result = "SwitchBlack";
                break;
            case IDB_SWITCH_BLUE:
                result = "SwitchBlue";
                break;
            case IDB_SWITCH_GRAY:
                result = "SwitchGray";
                break;
            case IDB_SWITCH_GREEN:
                result = "SwitchGreen";
                break;
            case IDB_SWITCH_PURPLE:
                result = "SwitchPurple";
                break;
            case IDB_SWITCH_RED:
                result = "SwitchRed";
                break;
            case IDB_SWITCH_YELLOW:
                result = "SwitchYellow";
                break;
            case IDB_BELOW_GROUND_TUNNEL:
                result = "BelowGroundTunnel";
                break;
            case IDB_TUNNEL_FLOOR:
                result = "TunnelFloor";
                break;
            case IDB_SHOOTER_FLOOR:
                result = "ShooterFloor";
                break;

            //Points-up power-ups
            case IDB_S_POINTS_PU:
                // Lower-case names, unlike most image resources in this switch.
                result = "fruit1";
                break;
            case IDB_M_POINTS_PU:
                result = "fruit2";
                break;
            case IDB_L_POINTS_PU:
                result = "fruit3";
                break;

            //Bombs
            case IDB_EXPLODING_OBSTACLE:
                result = "ExplodingObstacle";
                break;
            case IDB_EXPLODING_ROCKET:
                result = "ExplodingRocket";
                break;
            case IDB_EXPLODING_BOMB:
                result = "ExplodingBomb";
                break;

            //Race mode stuff
            case IDB_ARROW:
                result = "Arrow";
                break;
            case IDB_SWITCH_COUNTER:
                result = "SwitchCounter";
                break;

            //Hints
            case IDB_NOTCHES_SHORT:
                result = "NotchShort";
                break;
            case IDB_TIP_BUBBLE:
                result = "TipBubble";
                break;
            case IDB_UNDERLINE:
                result = "Underline";
                break;

            //Intro animation stuff
            case IDB_GHOST_PLAYER:
                result = "ArmadilloGhost";
                break;
            case IDB_GOAL_INDICATOR:
                result = "CoinIndicator";
                break;

            //Status bar
            case IDB_SCOREBOARD_BG:
                result = "StatusBar";
                break;
            case IDB_COINS:
                result = "Coins";
                break;
            case IDB_TIME:
                result = "Time";
                break;
            case IDB_MOVES:
                result = "Moves";
                break;
            case IDB_SCORE:
                // Localized with no root, no subfolder, no underscore and a capital first letter:
                // ScoreEng with English selected, plain Score with an unmatched language.
                result = GetFilenameAndPath(null, false, "Score", true, false, true);
                break;
            case IDB_DIGITS:
                result = "Digits";
                break;

            case IDB_ELNEVAN_LOGO:
                result = "AALogo";
                break;

            case IDB_LEVEL:
                // Same pattern as the score: LevelSpa with Spanish selected.
                result = GetFilenameAndPath(null, false, "Level", true, false, true);
                break;

            //Level selector stuff
            case IDB_SELECTOR:
                result = "Selector";
                break;
            case IDB_STARS:
                result = "Stars";
                break;
            case IDB_SELECT_GROUP_1:
                result = "SelectGroup1";
                break;
            case IDB_SELECT_GROUP_2:
                result = "SelectGroup2";
                break;
            case IDB_SELECT_GROUP_3:
                result = "SelectGroup3";
                break;
            case IDB_SELECT_GROUP_4:
                result = "SelectGroup4";
                break;
            case IDB_SELECT_GROUP_5:
                result = "SelectGroup5";
                break;
            case IDB_SELECT_GROUP_6:
                result = "SelectGroup6";
                break;
            case IDB_SELECT_GROUP_7:
                result = "SelectGroup7";
                break;
            case IDB_SELECT_GROUP_8:
                result = "SelectGroup8";
                break;
            case IDB_SELECT_GROUP_9:
                result = "SelectGroup9";
                break;
            case IDB_SCROLL_UP_ARROW:
                result = "ScrollUpArrow";
                break;
            case IDB_SCROLL_DOWN_ARROW:
                result = "ScrollDownArrow";
                break;
            case IDB_SCROLL_TRACK:
                result = "ScrollTrack";
                break;
            case IDB_SCROLL_TAB:
                result = "ScrollTab";
                break;
            case IDB_LARGE_FIELD_CHOICE_LEFT_ARROW:
                result = "LargeFieldChoiceLeftArrow";
                break;
            case IDB_LARGE_FIELD_CHOICE_RIGHT_ARROW:
                result = "LargeFieldChoiceRightArrow";
                break;
            case IDB_SMALL_FIELD_CHOICE_LEFT_ARROW:
                result = "SmallFieldChoiceLeftArrow";
                break;
            case IDB_SMALL_FIELD_CHOICE_RIGHT_ARROW:
                result = "SmallFieldChoiceRightArrow";
                break;
            case IDB_LOCK:
                result = "Lock";
                break;
            case IDB_HORZ_BOARD:
                result = "HorzBoard";
                break;
            case IDB_VERT_BOARD:
                result = "VertBoard";
                break;
            case IDB_WOOD_FRAME:
                result = "WoodFrame";
                break;
            case IDB_WOOD_BG:
                result = "WoodBg";
                break;
            case IDB_PAPER_FRAME:
                result = "PaperFrame";
                break;
            case IDB_LEFT_OVERLAY_BUTTON:
                result = "LeftOverlayButton";
                break;
            case IDB_RIGHT_OVERLAY_BUTTON:
                result = "RightOverlayButton";
                break;
            case IDB_MAIN_MENU_TITLE:
                // Same pattern again: TitleIta with Italian selected.
                result = GetFilenameAndPath(null, false, "Title", true, false, true);
                break;
            case IDB_SHADOW:
                result = "ShadowCircle";
                break;

            case IDB_BLANK:
                result = "blank";
                break;

            case IDB_GAME_SPLASH_CENTER:
                // Unlike most images above, these three paths start with an images subfolder.
                result = "images/GameSplash";
                break;
            case IDB_SPLASH_BACKGROUND:
                result = "images/SplashBack";
                break;
            case IDX_PALETTE_SPLASH_MENU_BROWN_CENTER:
                result = "images/GameSplashbrowntint";
                break;


            case IDX_PREVIEW_FRAMES:
                result = "previewframes";
                break;

            case IDX_HELP_HOW_TO_PLAY_BIN:
                // The base name carries a _touch part, so with Italian selected this resolves to
                // text/ita/help_how_to_play_touch_ita.
                result = GetFilenameAndPath("text", true, "help_how_to_play_touch", true, true, false);
                break;
            case IDX_HELP_OBSTACLES_BIN:
                // All the text cases share one pattern: root text, language subfolder, then the
                // lowercase code after an underscore.
                result = GetFilenameAndPath("text", true, "help_obstacles", true, true, false);
                break;
            case IDX_HELP_DANGERS_BIN:
                result = GetFilenameAndPath("text", true, "help_dangers", true, true, false);
                break;
            case IDX_HELP_SPECIALS_BIN:
                result = GetFilenameAndPath("text", true, "help_specials", true, true, false);
                break;
            case IDX_HELP_ABOUT_BIN:
                result = GetFilenameAndPath("text", true, "help_about", true, true, false);
                break;
            case IDX_TIPS_BIN:
                result = GetFilenameAndPath("text", true, "tips", true, true, false);
                break;
            case IDX_ENDING_TXT:
                result = GetFilenameAndPath("text", true, "ending", true, true, false);
                break;
            case IDX_DEMOOVER_TXT:
                result = GetFilenameAndPath("text", true, "demoover", true, true, false);
                break;
            case IDX_UNLOCK_GROUP_TXT:
                result = GetFilenameAndPath("text", true, "unlockgroup", true, true, false);
                break;
            case IDX_BEAT_GROUP_TXT: 
                result = GetFilenameAndPath("text", true, "beatgroup", true, true, false);
                break;



            //sound resources
            case IDA_LEVELSTART:                    //from a file
                // Sound paths are fixed and ignore the language setting.
                result = "sounds/levelstart";
                break;
            case IDA_THEMESONG:               //idem
                result = "sounds/armadillo";
                break;
            case IDA_LEVELSELECT:            //idem
                result = "sounds/levelselect";
                break;
            case IDA_LEVELSUCCESS_END:            //idem
                result = "sounds/levelsuccess_end";
                break;
            case IDA_CHARGE:                  //idem 
                result = "sounds/charge";
                break;
            case IDA_DEATH:                    //idem
                // Loads the clip named death2, not death.
                result = "sounds/death2";
                break;
            case IDA_LEVELSUCCESS_START:         //idem
                result = "sounds/levelsuccess_start";
                break;
            case IDA_LEVELSUCCESS_ROLLER:
                result = "sounds/levelsuccess_roller";
                break;

            case IDA_LEVELSUCCESS_ROLLER_END:
                result = "sounds/levelsuccess_roller_end";
                break;


            case IDA_LEVELCOMPLETE:          //idem
                result = "sounds/levelcomplete";
                break;
            case IDA_CRASH:                  //idem
                result = "sounds/crash";
                break;
            case IDA_SAFE_HIT:                   //idem
                result = "sounds/safehit";
                break;
            case IDA_BREAK:                     //idem
                result = "sounds/break";
                break;
            case IDA_GATEOPEN:               //idem
                result = "sounds/gateopen";
                break;
            case IDA_GATECLOSE:                 //idem
                result = "sounds/gateclos";
                break;
            case IDA_FREEZE:                  //idem
                result = "sounds/freeze";
                break;
            case IDA_UNFREEZE:                //idem
                result = "sounds/unfreeze";
                break;
            case IDA_SUCKBLOW:                //idem
                result = "sounds/suckblow";
                break;
            case IDA_REVERSE:                //idem
                result = "sounds/reverse";
                break;
            case IDA_VOLUME:                  //idem
                result = "sounds/volume";
                break;
            case IDA_PUSHBLOCK:               //idem
                result = "sounds/push";
                break;
            case IDA_BALLCOLLISION:          //idem
                result = "sounds/ballcollision";
                break;
            case IDA_BOMBCOLLISION:          //idem
                result = "sounds/bombcollision";
                break;
            case IDA_STICKYSTOP:             //idem
                result = "sounds/stickystop";
                break;
            case IDA_EATFOOD:                //idem
                result = "sounds/eatfood";
                break;
            case IDA_ROCKETEXPLODE:          //idem
                result = "sounds/rocketexplode";
                break;
            case IDA_ALIGNER:                //idem
                result = "sounds/aligner";
                break;
            case IDA_TUNNELENTER:            //idem
                result = "sounds/tunnelenter";
                break;
            case IDA_TUNNELEXIT:                //idem
                result = "sounds/tunnelexit";
                break;
            case IDA_WIND:                    //idem
                result = "sounds/wind";
                break;
            case IDA_ROTATE:                  //idem
                result = "sounds/rotate";
                break;
            case IDA_KILLMONSTER:                //idem
                result = "sounds/killmonster";
                break;
            case IDA_SPIKESUP:                    //idem
                result = "sounds/spikesup";
                break;
            case IDA_SPIKESDOWN:                    //idem
                result = "sounds/spikesdown";
                break;
            case IDA_WEDGE:                     //idem
                result = "sounds/wedge";
                break;
            case IDA_LASER:                     //idem
                result = "sounds/laser";
                break;
            case IDA_LASERSON:                     //idem
                result = "sounds/laserson";
                break;
            case IDA_LASERSOFF:                     //idem
                result = "sounds/lasersoff";
                break;
            case IDA_PLAYER_MOVE:                     //idem
                // The player's movement uses playermove2; the other movement IDs below share
                // playermove.
                result = "sounds/playermove2";
                break;

            case IDA_BALL_MOVE:                     //idem
                // The ball, bomb, stopper, spring, scorpion, snake, sticky and object-on-sticky
                // movement cases all return this same clip.
                result = "sounds/playermove";
                break;

            case IDA_BOMB_MOVE:                     //idem
                result = "sounds/playermove";
                break;

            case IDA_STOPPER_MOVE:                     //idem
                result = "sounds/playermove";
                break;

            case IDA_SPIKE_MOVE:                     //idem
                // The spike's movement uses its own spinningspikes clip instead of playermove.
                result = "sounds/spinningspikes";
                break;

            case IDA_SPRING_MOVE:                     //idem
                result = "sounds/playermove";
                break;

            case IDA_SCORPION_MOVE:                     //idem
                result = "sounds/playermove";
                break;

            case IDA_SNAKE_MOVE:                     //idem
                result = "sounds/playermove";
                break;

            case IDA_STICKY_MOVE:                    //idem
                result = "sounds/playermove";
                break;

            case IDA_OBJECT_ON_STICKY_MOVE:                     //idem
                result = "sounds/playermove";
                break;

            case IDA_HIT_HEDGE:                     //idem
                result = "sounds/hitbush";
                break;

            case IDA_HIT_STOPPER:                     //idem
                // IDA_SAFE_HIT, IDA_HIT_STOPPER and IDA_HIT_DOOR all resolve to sounds/safehit.
                result = "sounds/safehit";
                break;

            case IDA_HIT_WALL:                     //idem
                result = "sounds/hitwall";
                break;

            case IDA_HIT_DOOR:                     //idem
                result = "sounds/safehit";
                break;

            case IDA_PLAYER_FALL_IN_HOLE:                     //idem
                // All three player fall IDs, into a hole, water or lava, share sounds/falling.
                result = "sounds/falling";
                break;

            case IDA_PLAYER_FALL_IN_WATER:                     //idem
                result = "sounds/falling";
                break;

            case IDA_PLAYER_FALL_IN_LAVA:                     //idem
                result = "sounds/falling";
                break;

            case IDA_OBJECT_FALL_IN_HOLE:                     //idem
                // All three object fall IDs share sounds/objplunge, which is separate from the
                // player's falling clip.
                result = "sounds/objplunge";
                break;

            case IDA_OBJECT_FALL_IN_WATER:                     //idem
                result = "sounds/objplunge";
                break;

            case IDA_OBJECT_FALL_IN_LAVA:                     //idem
                result = "sounds/objplunge";
                break;

            case IDA_COIN_TRANSITION_IN:
                // The coin transition in and out IDs load separate clips, coinsin and coinsout.
                result = "sounds/coinsin";
                break;

            case IDA_COIN_TRANSITION_OUT:
                result = "sounds/coinsout";
                break;

            case IDA_COIN_COMBO_1:                     //idem
                // Each combo case appends its own number to coin_combo_, matching the constant's
                // suffix.
                result = "sounds/coin_combo_1";
                break;

            case IDA_COIN_COMBO_2:                     //idem
                result = "sounds/coin_combo_2";
                break;

            case IDA_COIN_COMBO_3:                     //idem
                result = "sounds/coin_combo_3";
                break;

            case IDA_COIN_COMBO_4:                     //idem
                result = "sounds/coin_combo_4";
                break;

            case IDA_COIN_COMBO_5:                     //idem
                result = "sounds/coin_combo_5";
                break;

            case IDA_COIN_COMBO_6:                     //idem
                result = "sounds/coin_combo_6";
                break;


            case IDA_COIN_COMBO_7:                     //idem
                result = "sounds/coin_combo_7";
                break;


            case IDA_COIN_COMBO_8:                     //idem
                result = "sounds/coin_combo_8";
                break;


            case IDA_COIN_COMBO_9:                     //idem
                result = "sounds/coin_combo_9";
                break;


            case IDA_COIN_COMBO_10:                     //idem
                result = "sounds/coin_combo_10";
                break;


            case IDA_COIN_COMBO_11:                     //idem
                result = "sounds/coin_combo_11";
                break;

            case IDA_COIN_COMBO_12:                     //idem
                result = "sounds/coin_combo_12";
                break;

            case IDA_COIN_COMBO_13:                     //idem
                result = "sounds/coin_combo_13";
                break;

            case IDA_COIN_COMBO_14:                     //idem
                result = "sounds/coin_combo_14";
                break;

            case IDA_COIN_COMBO_15:                     //idem
                result = "sounds/coin_combo_15";
                break;

            case IDA_COIN_COMBO_16:                     //idem
                result = "sounds/coin_combo_16";
                break;


            case IDA_FIRE_ROCKET:                    //idem
                // Firing a rocket reuses the sounds/laser clip that IDA_LASER also loads.
                result = "sounds/laser";
                break;





        }

        // Null when no case matched; GetTextAsset(int) passes that null to Resources.Load
        // unchanged.
        return result;
    }
}
