/*
 * Maps integer text IDs to localized strings in a Unity game that supports five languages. A
 * caller picks a language code, either its own or one from AutoDetectLanguage. SetLanguage turns
 * that code into a two-letter code and passes it to Language.SwitchLanguage. Txt then turns a
 * numeric ID into its key name through IDtoKEY and asks Language.Get for the text. Txt never reads
 * m_language, so the text it returns follows the most recent SwitchLanguage call rather than this
 * instance's field.
 */
using UnityEngine;

public class TextMgr
{
	/// <summary>
	/// Language codes 0 to 4 are contiguous, so NUM_LANGUAGES (5) is one past the last valid code.
	/// UNKNOWN_LANGUAGE (6) lies outside that range, and GetTwoCharCodeFromLanguage maps it to
	/// English like any other unlisted value.
	/// </summary>
	public const int AALANG_ENGLISH 				= 0;
	public const int AALANG_SPANISH 				= 1;
	public const int AALANG_FRENCH 					= 2;
	public const int AALANG_ITALIAN 				= 3;
	public const int AALANG_GERMAN 					= 4;
	public const int NUM_LANGUAGES 					= 5;
	public const int UNKNOWN_LANGUAGE 				= 6;

	/// <summary>
	/// Text IDs are not contiguous: 55, 56, 76, 100 and 105 to 118 have no constant, and two IDs
	/// jump to 1000 and 1001. Each ID needs a case in IDtoKEY that returns a key spelled like the
	/// constant's own name. An ID with no case there, such as 76, resolves to the SZ_UNKNOWN key
	/// instead.
	/// </summary>
	public const int SZ_COMPLETED                   = 0;
	public const int SZ_CONGRATULATIONS             = 1;
	public const int SZ_DEMO_OVER                   = 2;
	public const int SZ_EXIT                        = 3;
	public const int SZ_EXIT_AND_SAVE               = 4;
	public const int SZ_HELP                        = 5;
	public const int SZ_HIGH                        = 6;
	public const int SZ_LEV                         = 7;
	public const int SZ_LEVEL                       = 8;
	public const int SZ_FILE_SYSTEM_FULL            = 9;
	public const int SZ_LOCKED                      = 10;
	public const int SZ_LOW                         = 11;
	public const int SZ_MED                         = 12;
	public const int SZ_NO                          = 13;
	public const int SZ_OFF                         = 14;
	public const int SZ_ON                          = 15;
	public const int SZ_OK							= 16;
	public const int SZ_OPTIONS                     = 17;
	public const int SZ_PAUSED                      = 18;
	public const int SZ_RESUME                      = 19;
	public const int SZ_RESTART                     = 20;
	public const int SZ_PEEK_MODE                   = 21;
	public const int SZ_PLAY_MODE                   = 22;
	public const int SZ_TIPS                        = 23;
	public const int SZ_VIBR                        = 24;
	public const int SZ_WEBSITE                     = 25;
	public const int SZ_YES                         = 26;
	public const int SZ_SOUND						= 27;
	public const int SZ_STATS						= 28;
	public const int SZ_RECORDS						= 29;
	public const int SZ_PLAYER_STATS				= 30;
	public const int SZ_GROUP_STATS					= 31;
	public const int SZ_LEVEL_STATS					= 32;
	public const int SZ_SELECT_GROUP				= 33;
	public const int SZ_SELECT_LEVEL				= 34;
	public const int SZ_RESET_GAME					= 35;
	public const int SZ_BEST_TIME					= 36;
	public const int SZ_MIN_MOVES					= 37;
	public const int SZ_HI_SCORE					= 38;
	public const int SZ_BEST_N_TIME					= 39;
	public const int SZ_MIN_N_MOVES					= 40;
	public const int SZ_HI_N_SCORE					= 41;
	public const int SZ_PLAYED						= 42;
	public const int SZ_TIMES_PLAYED				= 43;
	public const int SZ_BEATEN						= 44;
	public const int SZ_TOTAL_N_TIME				= 45;
	public const int SZ_TOTAL_TIME					= 46;
	public const int SZ_GRP							= 47;
	public const int SZ_UNLOCK_N_AFTER				= 48;
	public const int SZ_LEVELS_PLAYED				= 49;
	public const int SZ_LEVELS_BEATEN				= 50;
	public const int SZ_GROUPS_UNLOCKED				= 51;
	public const int SZ_UNLOCK_NEXT_AFTER			= 52;
	public const int SZ_TOTAL_TIME_PLAYED			= 53;
	public const int SZ_TOTAL_SCORE                 = 54;
	/// <summary>
	/// 57 follows 54 directly, so 55 and 56 are unassigned numbers; passing either to Txt goes
	/// through IDtoKEY's default branch.
	/// </summary>
	public const int SZ_PLAY_WITH_SPACES			= 57;
	public const int SZ_DIFFICULTY					= 58;
	public const int SZ_UNPLAYED_LEVEL              = 59;
	public const int SZ_UNBEATEN_LEVEL              = 60;
	public const int SZ_LOCKED_GROUP_MSG_1_SINGULAR = 61;
	public const int SZ_LOCKED_GROUP_MSG_1_PLURAL   = 62;
	public const int SZ_LOCKED_GROUP_MSG_2          = 63;
	public const int SZ_LOCKED_LEVEL_MSG_1_SINGULAR = 64;
	public const int SZ_LOCKED_LEVEL_MSG_1_PLURAL   = 65;
	public const int SZ_LOCKED_LEVEL_MSG_2          = 66;
	public const int SZ_LOCKED_GROUP_DEMO_MSG_1     = 67;
	public const int SZ_LOCKED_GROUP_DEMO_MSG_2     = 68;
	public const int SZ_LOCKED_LEVEL_DEMO_MSG_1     = 69;
	public const int SZ_LOCKED_LEVEL_DEMO_MSG_2     = 70;
	public const int SZ_STATS_DEMO_MSG_1            = 71;
	public const int SZ_STATS_DEMO_MSG_2            = 72;
	public const int SZ_YOU			            	= 73;
	public const int SZ_PTS			                = 74;
	public const int SZ_BEST			            = 75;
	/// <summary>
	/// SZ_TIME is 77, not 76, which leaves 76 without a key.
	/// </summary>
	public const int SZ_TIME			            = 77;
	public const int SZ_MOVES			            = 78;
	public const int SZ_SCORE			            = 79;
	public const int SZ_TOTAL			            = 80;
	public const int SZ_EASY  		                = 81;
	public const int SZ_MEDIUM			            = 82;
	public const int SZ_HARD			            = 83;
	public const int SZ_SELECT_LANGUAGE	            = 84;
	public const int SZ_ENGLISH			            = 85;
	public const int SZ_SPANISH			            = 86;
	/// <summary>
	/// Portuguese has a name string here but no AALANG code or two-letter code, so
	/// AutoDetectLanguage sends a Portuguese device to English.
	/// </summary>
	public const int SZ_PORTUGUESE                  = 87;
	public const int SZ_BEAT_LEVEL_MSG_1            = 88;
	public const int SZ_BEAT_LEVEL_MSG_2            = 89;
	public const int SZ_BEAT_LEVEL_MSG_3            = 90;
	public const int SZ_BEAT_LEVEL_MSG_4            = 91;
	public const int SZ_BEAT_LEVEL_MSG_5            = 92;
	public const int SZ_PEEK_MODE_ALL_CAPS			= 93;
	public const int SZ_HOW_TO_PLAY					= 94;
	public const int SZ_OBSTACLES					= 95;
	public const int SZ_DANGERS						= 96;
	public const int SZ_SPECIALS					= 97;
	public const int SZ_ABOUT						= 98;
	public const int SZ_GROUP						= 99;

	/// <summary>
	/// These two sit at 1000 and 1001, apart from the rest. Nothing in this class depends on
	/// numeric order, because IDtoKEY matches each constant by its value in a switch.
	/// </summary>
	public const int SZ_PRESS_ENTER					= 1000;
	public const int SZ_TAP_SCREEN					= 1001;

	/// <summary>
	/// Numbering resumes at 101 after the 1000 block, and 100 has no constant.
	/// </summary>
	public const int SZ_MAIN_MENU                   = 101;
	public const int SZ_BACK                        = 102;
	/// <summary>
	/// Like Portuguese, Russian and Romanian have name strings but no language code, so selecting
	/// them by code is not possible through this class.
	/// </summary>
	public const int SZ_RUSSIAN						= 103;
	public const int SZ_ROMANIAN					= 104;
	
	/// <summary>
	/// 119 follows 104, and 105 to 118 are unassigned.
	/// </summary>
	public const int SZ_LOADING                     = 119;
	public const int SZ_CONTINUE                    = 120;
	public const int SZ_STARS_EARNED                = 121;
	public const int SZ_STARS                       = 122;
	public const int SZ_LEADERBOARDS                = 123;
	public const int SZ_ACHIEVEMENTS                = 124;
	public const int SZ_FRUIT_EATEN                 = 125;
	public const int SZ_COMBO                       = 126;
	public const int SZ_MAX_COMBO                   = 127;
	public const int SZ_SOLVE_FOR_CLUE_MSG          = 128;
	public const int SZ_CLUE                        = 129;
	public const int SZ_DATE_LOCKED_LEVEL_MSG_1     = 130;
	public const int SZ_DATE_LOCKED_LEVEL_MSG_2     = 131;
	public const int SZ_TREASURE_HUNTS_PLAYED       = 132;
	public const int SZ_TREASURE_HUNTS_SOLVED       = 133;
	public const int SZ_NEW                         = 134;
	
	public const int SZ_TREASURE_HUNT_MSG_1         = 135;
	public const int SZ_TREASURE_HUNT_MSG_2         = 136;
	public const int SZ_TREASURE_HUNT_MSG_3         = 137;
	public const int SZ_FREE_MOVE                   = 138;
	public const int SZ_BONUS_LEVELS                = 139;
	public const int SZ_BONUS_LEVELS_PLAYED         = 140;
	public const int SZ_BONUS_LEVELS_BEATEN         = 141;
	public const int SZ_NEW_UNLOCKED_LEVEL          = 142;
	public const int SZ_PLAY                        = 143;
	public const int SZ_SELECT                      = 144;
	/// <summary>
	/// These names match AALANG_FRENCH, AALANG_ITALIAN and AALANG_GERMAN (2 to 4), the three
	/// non-English, non-Spanish languages that do have codes and two-letter codes.
	/// </summary>
	public const int SZ_FRENCH                      = 145;
	public const int SZ_ITALIAN                     = 146;
	public const int SZ_GERMAN                      = 147;
	
	public const int SZ_REPORT_AN_ISSUE             = 148;
	public const int SZ_REPORT_AN_ISSUE_SUBJECT     = 149;
	public const int SZ_REPORT_AN_ISSUE_BODY        = 150;
	public const int SZ_STORE                       = 151;
	public const int SZ_REMOVE_ADS                  = 152;
	public const int SZ_UNLOCK_ALL_LEVELS           = 153;
	public const int SZ_RESTORE_PURCHASES           = 154;
	public const int SZ_ADS_REMOVED                 = 155;
	
	public const int SZ_ALL_LEVELS_UNLOCKED         = 156;
	public const int SZ_OR_TAP_HERE                 = 157;
	public const int SZ_REMOVE_ADS_MSG              = 158;
	public const int SZ_LOCAL_AD_MSG                = 159;

	public const int SZ_YES_PLEASE                  = 160;
	public const int SZ_NO_THANKS                   = 161;
	
	
	/// <summary>
	/// Starts as UNKNOWN_LANGUAGE (6) and then holds the last code passed to SetLanguage exactly as
	/// given. That holds even when the code is out of range and English was requested in its place.
	/// </summary>
	private int     m_language = UNKNOWN_LANGUAGE;
	
	/// <summary>
	/// Applies the language at once, so a new instance has already called Language.SwitchLanguage.
	/// The bool from that call is not kept here, so a caller that needs to know whether the
	/// language was found must call SetLanguage itself.
	/// </summary>
	public TextMgr(int language)
	{
		SetLanguage(language);
	}

	/// <summary>
	/// Reads the device language from Unity's Application.systemLanguage. Only Spanish, French,
	/// Italian and German get their own codes. English and every other value, including Portuguese
	/// and Russian, fall through to AALANG_ENGLISH. The result is therefore always in 0..4 and
	/// never UNKNOWN_LANGUAGE.
	/// </summary>
	public static int AutoDetectLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Spanish:
				return AALANG_SPANISH;
				
			case SystemLanguage.French:
				return AALANG_FRENCH;
				
			case SystemLanguage.Italian:
				return AALANG_ITALIAN;
				
			case SystemLanguage.German:
				return AALANG_GERMAN;
				
			// The English label sits on the same branch as default, so removing it would not
			// change the result.
			case SystemLanguage.English:
			default:
				return AALANG_ENGLISH;
		}
	}
	
	/// <summary>
	/// Turns a language code into the two-letter code that Language.SwitchLanguage is called with.
	/// For example, AALANG_ITALIAN (3) gives "IT". AALANG_ENGLISH, NUM_LANGUAGES, UNKNOWN_LANGUAGE,
	/// negative numbers and any other unmatched value all give "EN", so the result is never empty.
	/// </summary>
	static public string GetTwoCharCodeFromLanguage(int language)
	{
		switch (language)
		{
		case AALANG_SPANISH: return "ES";
		case AALANG_FRENCH: return "FR";
		case AALANG_ITALIAN: return "IT";
		case AALANG_GERMAN: return "DE";
		default: return "EN";
		}
	}
	
	
	/// <summary>
	/// Calls the switch first and records the code second, returning whatever
	/// Language.SwitchLanguage reports. m_language is updated whether that result is true or false.
	/// For example, SetLanguage(AALANG_GERMAN = 4) calls SwitchLanguage("DE") and stores 4, while
	/// SetLanguage(UNKNOWN_LANGUAGE) calls SwitchLanguage("EN") and stores 6. The switch runs even
	/// when the code equals m_language, so repeating the same language still reaches
	/// Language.SwitchLanguage.
	/// </summary>
	public bool SetLanguage(int language)
	{
		// GetTwoCharCodeFromLanguage only yields EN, ES, FR, IT or DE, so SwitchLanguage receives
		// one of those five codes whatever integer comes in.
		bool foundLanguage = Language.SwitchLanguage(GetTwoCharCodeFromLanguage(language));
		// The comparison only guards the assignment. Writing the same value again would leave the
		// same state, and the SwitchLanguage call above runs in both cases.
		if (language != m_language)
		{
			m_language = language;
		}

		return foundLanguage;
	}
	
	/// <summary>
	/// Maps a numeric ID to the string key used for Language.Get. Each returned string is spelled
	/// like its constant, and that string, not the constant's name, is what must match a key in the
	/// language data. A new ID needs a case here, or Txt asks for "SZ_UNKNOWN". C# rejects two case
	/// labels with the same value, so a new constant that reuses a number already in this switch
	/// fails to compile once its case is added.
	/// </summary>
	public string IDtoKEY(int id)
	{ 	
		switch (id)
		{
			case SZ_COMPLETED:                   return "SZ_COMPLETED";
			case SZ_CONGRATULATIONS:             return "SZ_CONGRATULATIONS";
			case SZ_DEMO_OVER:                   return "SZ_DEMO_OVER";
			case SZ_EXIT:                        return "SZ_EXIT";                   
			case SZ_EXIT_AND_SAVE:               return "SZ_EXIT_AND_SAVE";               
			case SZ_HELP:                        return "SZ_HELP";                   
			case SZ_HIGH:                        return "SZ_HIGH";                   
			case SZ_LEV:                         return "SZ_LEV";                   
			case SZ_LEVEL:                       return "SZ_LEVEL";                   
			case SZ_FILE_SYSTEM_FULL:            return "SZ_FILE_SYSTEM_FULL";       
			case SZ_LOCKED:                      return "SZ_LOCKED";                   
			case SZ_LOW:                         return "SZ_LOW";                   
			case SZ_MED:                         return "SZ_MED";                   
			case SZ_NO:                          return "SZ_NO";                   
			case SZ_OFF:                         return "SZ_OFF";                   
			case SZ_ON:                          return "SZ_ON";                   
			case SZ_OK:							 return "SZ_OK";
			case SZ_OPTIONS:                     return "SZ_OPTIONS";                   
			case SZ_PAUSED:                      return "SZ_PAUSED";                   
			case SZ_RESUME:                      return "SZ_RESUME";                   
			case SZ_RESTART:                     return "SZ_RESTART";                 
			case SZ_PEEK_MODE:                   return "SZ_PEEK_MODE";                   
			case SZ_PLAY_MODE:                   return "SZ_PLAY_MODE";                   
			case SZ_TIPS:                        return "SZ_TIPS";                   
			case SZ_VIBR:                        return "SZ_VIBR";                   
			case SZ_WEBSITE:                     return "SZ_WEBSITE";                   
			case SZ_YES:                         return "SZ_YES";                   
			case SZ_SOUND:						 return "SZ_SOUND";
			case SZ_STATS:						 return "SZ_STATS";
			case SZ_RECORDS:					 return "SZ_RECORDS";
			case SZ_PLAYER_STATS:				 return "SZ_PLAYER_STATS";
			case SZ_GROUP_STATS:				 return "SZ_GROUP_STATS";
			case SZ_LEVEL_STATS:				 return "SZ_LEVEL_STATS";
			case SZ_SELECT_GROUP:				 return "SZ_SELECT_GROUP";
			case SZ_SELECT_LEVEL:				 return "SZ_SELECT_LEVEL";
			case SZ_RESET_GAME:					 return "SZ_RESET_GAME";
			case SZ_BEST_TIME:					 return "SZ_BEST_TIME";
			case SZ_MIN_MOVES:					 return "SZ_MIN_MOVES";
			case SZ_HI_SCORE:					 return "SZ_HI_SCORE";
			case SZ_BEST_N_TIME:				 return "SZ_BEST_N_TIME";
			case SZ_MIN_N_MOVES:				 return "SZ_MIN_N_MOVES";
			case SZ_HI_N_SCORE:					 return "SZ_HI_N_SCORE";
			case SZ_PLAYED:						 return "SZ_PLAYED";
			case SZ_TIMES_PLAYED:				 return "SZ_TIMES_PLAYED";
			case SZ_BEATEN:						 return "SZ_BEATEN";
			case SZ_TOTAL_N_TIME:				 return "SZ_TOTAL_N_TIME";
			case SZ_TOTAL_TIME:					 return "SZ_TOTAL_TIME";
			case SZ_GRP:						 return "SZ_GRP";
			case SZ_UNLOCK_N_AFTER:				 return "SZ_UNLOCK_N_AFTER";
			case SZ_LEVELS_PLAYED:				 return "SZ_LEVELS_PLAYED";
			case SZ_LEVELS_BEATEN:				 return "SZ_LEVELS_BEATEN";
			case SZ_GROUPS_UNLOCKED:			 return "SZ_GROUPS_UNLOCKED";
			case SZ_UNLOCK_NEXT_AFTER:			 return "SZ_UNLOCK_NEXT_AFTER";
			case SZ_TOTAL_TIME_PLAYED:			 return "SZ_TOTAL_TIME_PLAYED";
			case SZ_TOTAL_SCORE:                 return "SZ_TOTAL_SCORE";
			// SZ_PLAY (143) and SZ_NEW_UNLOCKED_LEVEL (142) appear out of numeric order. Case
			// order does not affect which branch a switch takes.
			case SZ_PLAY:                        return "SZ_PLAY";
			case SZ_PLAY_WITH_SPACES:			 return "SZ_PLAY_WITH_SPACES";
			case SZ_DIFFICULTY:					 return "SZ_DIFFICULTY";
			case SZ_UNPLAYED_LEVEL:              return "SZ_UNPLAYED_LEVEL";
			case SZ_NEW_UNLOCKED_LEVEL:			 return "SZ_NEW_UNLOCKED_LEVEL";
			case SZ_UNBEATEN_LEVEL:              return "SZ_UNBEATEN_LEVEL";
			case SZ_LOCKED_GROUP_MSG_1_SINGULAR: return "SZ_LOCKED_GROUP_MSG_1_SINGULAR"; 
			case SZ_LOCKED_GROUP_MSG_1_PLURAL:   return "SZ_LOCKED_GROUP_MSG_1_PLURAL"; 
			case SZ_LOCKED_GROUP_MSG_2:          return "SZ_LOCKED_GROUP_MSG_2"; 
			case SZ_LOCKED_LEVEL_MSG_1_SINGULAR: return "SZ_LOCKED_LEVEL_MSG_1_SINGULAR"; 
			case SZ_LOCKED_LEVEL_MSG_1_PLURAL:   return "SZ_LOCKED_LEVEL_MSG_1_PLURAL"; 
			case SZ_LOCKED_LEVEL_MSG_2:          return "SZ_LOCKED_LEVEL_MSG_2"; 
			case SZ_LOCKED_GROUP_DEMO_MSG_1:     return "SZ_LOCKED_GROUP_DEMO_MSG_1"; 
			case SZ_LOCKED_GROUP_DEMO_MSG_2:     return "SZ_LOCKED_GROUP_DEMO_MSG_2"; 
			case SZ_LOCKED_LEVEL_DEMO_MSG_1:     return "SZ_LOCKED_LEVEL_DEMO_MSG_1"; 
			case SZ_LOCKED_LEVEL_DEMO_MSG_2:     return "SZ_LOCKED_LEVEL_DEMO_MSG_2"; 
			case SZ_STATS_DEMO_MSG_1:            return "SZ_STATS_DEMO_MSG_1"; 
			case SZ_STATS_DEMO_MSG_2:            return "SZ_STATS_DEMO_MSG_2"; 
			case SZ_YOU:			             return "SZ_YOU"; 
			case SZ_PTS:			             return "SZ_PTS"; 
			case SZ_BEST:			             return "SZ_BEST"; 
			case SZ_TIME:			             return "SZ_TIME"; 
			case SZ_MOVES:			             return "SZ_MOVES"; 
			case SZ_SCORE:			             return "SZ_SCORE"; 
			case SZ_TOTAL:			             return "SZ_TOTAL"; 
			case SZ_EASY:  		                 return "SZ_EASY"; 
			case SZ_MEDIUM:			             return "SZ_MEDIUM"; 
			case SZ_HARD:			             return "SZ_HARD"; 
			case SZ_SELECT_LANGUAGE:	         return "SZ_SELECT_LANGUAGE"; 
			case SZ_ENGLISH:			         return "SZ_ENGLISH"; 
			case SZ_SPANISH:			         return "SZ_SPANISH"; 
			case SZ_PORTUGUESE:                  return "SZ_PORTUGUESE";
			case SZ_BEAT_LEVEL_MSG_1:            return "SZ_BEAT_LEVEL_MSG_1"; 
			case SZ_BEAT_LEVEL_MSG_2:            return "SZ_BEAT_LEVEL_MSG_2"; 
			case SZ_BEAT_LEVEL_MSG_3:            return "SZ_BEAT_LEVEL_MSG_3"; 
			case SZ_BEAT_LEVEL_MSG_4:            return "SZ_BEAT_LEVEL_MSG_4"; 
			case SZ_BEAT_LEVEL_MSG_5:            return "SZ_BEAT_LEVEL_MSG_5"; 
				
			case SZ_PEEK_MODE_ALL_CAPS:		     return "SZ_PEEK_MODE_ALL_CAPS"; 
			case SZ_HOW_TO_PLAY:				 return "SZ_HOW_TO_PLAY";
			case SZ_OBSTACLES:					 return "SZ_OBSTACLES";
			case SZ_DANGERS:					 return "SZ_DANGERS";
			case SZ_SPECIALS:					 return "SZ_SPECIALS";
			case SZ_ABOUT:						 return "SZ_ABOUT";
			case SZ_GROUP:						 return "SZ_GROUP";
			
			// SZ_PRESS_ENTER and SZ_TAP_SCREEN are matched by value like every other case, so
			// their 1000-range numbers need no special handling here.
			case SZ_PRESS_ENTER:				 return "SZ_PRESS_ENTER";

			case SZ_TAP_SCREEN:					 return "SZ_TAP_SCREEN";
			
			case SZ_MAIN_MENU:					 return "SZ_MAIN_MENU";
			case SZ_BACK:						 return "SZ_BACK";
			case SZ_RUSSIAN:					 return "SZ_RUSSIAN";
			case SZ_ROMANIAN:					 return "SZ_ROMANIAN";

			case SZ_LOADING:                    return "SZ_LOADING";
			case SZ_CONTINUE:                   return "SZ_CONTINUE";
			case SZ_STARS_EARNED:               return "SZ_STARS_EARNED";
			case SZ_STARS:                      return "SZ_STARS";
			case SZ_LEADERBOARDS:               return "SZ_LEADERBOARDS";
			case SZ_ACHIEVEMENTS:               return "SZ_ACHIEVEMENTS";
			case SZ_FRUIT_EATEN: 				return "SZ_FRUIT_EATEN";
			case SZ_COMBO: 						return "SZ_COMBO";
			case SZ_MAX_COMBO: 					return "SZ_MAX_COMBO";

			case SZ_SOLVE_FOR_CLUE_MSG:          return "SZ_SOLVE_FOR_CLUE_MSG";
			case SZ_CLUE:                       return "SZ_CLUE";
			case SZ_DATE_LOCKED_LEVEL_MSG_1:    return "SZ_DATE_LOCKED_LEVEL_MSG_1";
			case SZ_DATE_LOCKED_LEVEL_MSG_2:    return "SZ_DATE_LOCKED_LEVEL_MSG_2";
			case SZ_TREASURE_HUNTS_PLAYED:      return "SZ_TREASURE_HUNTS_PLAYED";
			case SZ_TREASURE_HUNTS_SOLVED:      return "SZ_TREASURE_HUNTS_SOLVED";
			case SZ_NEW:                        return "SZ_NEW";
				
			case SZ_TREASURE_HUNT_MSG_1:        return "SZ_TREASURE_HUNT_MSG_1";
			case SZ_TREASURE_HUNT_MSG_2:        return "SZ_TREASURE_HUNT_MSG_2";
			case SZ_TREASURE_HUNT_MSG_3:        return "SZ_TREASURE_HUNT_MSG_3";
			case SZ_FREE_MOVE:                  return "SZ_FREE_MOVE";
			case SZ_BONUS_LEVELS:               return "SZ_BONUS_LEVELS";
			case SZ_BONUS_LEVELS_PLAYED:        return "SZ_BONUS_LEVELS_PLAYED";
			case SZ_BONUS_LEVELS_BEATEN:        return "SZ_BONUS_LEVELS_BEATEN";
			case SZ_SELECT:                     return "SZ_SELECT";
			case SZ_FRENCH:                     return "SZ_FRENCH";
			case SZ_ITALIAN:                    return "SZ_ITALIAN";
			case SZ_GERMAN:                     return "SZ_GERMAN";
				
			case SZ_REPORT_AN_ISSUE:             return "SZ_REPORT_AN_ISSUE";
			case SZ_REPORT_AN_ISSUE_SUBJECT:     return "SZ_REPORT_AN_ISSUE_SUBJECT";
			case SZ_REPORT_AN_ISSUE_BODY:        return "SZ_REPORT_AN_ISSUE_BODY";
				
			case SZ_STORE:                       return "SZ_STORE";
			case SZ_REMOVE_ADS:                  return "SZ_REMOVE_ADS";
			case SZ_UNLOCK_ALL_LEVELS:           return "SZ_UNLOCK_ALL_LEVELS";
			case SZ_RESTORE_PURCHASES:           return "SZ_RESTORE_PURCHASES";
			case SZ_ADS_REMOVED:                 return "SZ_ADS_REMOVED";
				
			case SZ_ALL_LEVELS_UNLOCKED:         return "SZ_ALL_LEVELS_UNLOCKED";
			case SZ_OR_TAP_HERE:                 return "SZ_OR_TAP_HERE";
			case SZ_REMOVE_ADS_MSG:              return "SZ_REMOVE_ADS_MSG";
			case SZ_LOCAL_AD_MSG:                return "SZ_LOCAL_AD_MSG";

			case SZ_YES_PLEASE:                  return "SZ_YES_PLEASE";
			case SZ_NO_THANKS:                   return "SZ_NO_THANKS";

			// Any ID without a case yields this fixed key instead of null. That includes the gaps
			// 55, 56, 76, 100 and 105 to 118, the values between 161 and 1000, and negative
			// numbers. Txt therefore always passes a non-null key to Language.Get.
			default: return "SZ_UNKNOWN";
		}
	}
	
	/// <summary>
	/// Resolves an ID in two steps: IDtoKEY gives the key, then Language.Get looks it up. The
	/// language used is whichever one the latest Language.SwitchLanguage call selected. For
	/// example, Txt(SZ_BACK) with SZ_BACK = 102 becomes Language.Get("SZ_BACK"). What comes back
	/// for "SZ_UNKNOWN", or for any key the language data lacks, is up to Language.Get.
	/// </summary>
	public  string Txt(int id)
	{
		return  Language.Get(IDtoKEY(id));
	}	
	
}
