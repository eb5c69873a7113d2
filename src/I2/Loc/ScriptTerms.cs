/*
 * Defines the shared vocabulary of a localization layer: a static table of string constants that
 * name translation terms, two small interfaces for supplying bundle asset loading and parameter
 * lookup from outside, and four enums for language loading state, spreadsheet update mode, plural
 * category and translation origin. Nothing here holds state or runs logic; every member is either
 * a compile-time constant or a contract. Callers pass a ScriptTerms constant wherever a term name
 * is expected, so a mistyped identifier becomes a compile error instead of a quietly different
 * string.
 */
using UnityEngine;
using System;

namespace I2.Loc
{
	/// <summary>
	/// Every constant's value is the exact text of its own identifier, e.g. SHARE_TEXT holds
	/// "SHARE_TEXT", so the identifier and the key are the same word. Because these are const
	/// fields, the compiler copies each string into every place that uses it; a changed value
	/// reaches another assembly only after that assembly is rebuilt. Being static, the class cannot
	/// be instantiated or inherited and carries no runtime state.
	/// </summary>
	public static class ScriptTerms
	{
		//--[ App ]-------------------------------------------------------
		public const string BANNER_TEXT               = "BANNER_TEXT";
		/// <summary>
		/// The comment headers group constants by screen or popup only for reading; a const is
		/// resolved by its identifier, so declaration order and grouping have no effect on any
		/// value.
		/// </summary>
		public const string SHARE_TEXT                = "SHARE_TEXT";
        public const string INVITE_TEXT               = "INVITE_TEXT";
		public const string SUPPORT_TEXT              = "SUPPORT_TEXT";

		//--[ General ]----------------------------------------------------
		public const string YES_BUTTON                = "YES_BUTTON";
		/// <summary>
		/// Each constant supplies only the key string. Adding a term means adding a constant whose
		/// value equals its name, keeping the pattern that lets the identifier be read as the key.
		/// </summary>
		public const string NO_BUTTON                 = "NO_BUTTON";
		public const string REPLAY_BUTTON             = "REPLAY_BUTTON";
		public const string RESUME_BUTTON             = "RESUME_BUTTON";
		public const string PLAY_BUTTON               = "PLAY_BUTTON";
		public const string LETS_PLAY_BUTTON          = "LETS_PLAY_BUTTON";
        public const string RESET_BUTTON              = "RESET_BUTTON";
		public const string SHARE_BUTTON              = "SHARE_BUTTON";
		public const string INVITE_BUTTON             = "INVITE_BUTTON";
		public const string SUPPORT_BUTTON            = "SUPPORT_BUTTON";
		public const string PRIVACY_BUTTON            = "PRIVACY_BUTTON";
		public const string SETTINGS_BUTTON           = "SETTINGS_BUTTON";
		public const string DONE_BUTTON               = "DONE_BUTTON";
		public const string ALERT_TITLE               = "ALERT_TITLE";
		public const string CANCEL_BUTTON             = "CANCEL_BUTTON";
		public const string NO_LOCALIZE               = "NO_LOCALIZE";
		public const string CHECK_INTERNET_CONNECTION = "CHECK_INTERNET_CONNECTION";
		public const string LOADING_LABEL             = "LOADING_LABEL";
		public const string COMMING_SOON_LABEL        = "COMMING_SOON_LABEL";
		/// <summary>
		/// Unlike its neighbours this key is mixed case, and default C# string equality is ordinal
		/// and case-sensitive, so "App_Name" and "APP_NAME" are different strings.
		/// </summary>
		public const string App_Name                  = "App_Name";

        //--[ Settings ]-------------------------------------------
        public const string SETTINGS_TITLE           = "SETTINGS_TITLE";
        public const string SECTION_GENERAL_TITLE    = "SECTION_GENERAL_TITLE";
        public const string SECTION_APPEARANCE_TITLE = "SECTION_APPEARANCE_TITLE";
        public const string SECTION_INFO_TITLE       = "SECTION_INFO_TITLE";
        public const string SOUNDS_LABEL             = "SOUNDS_LABEL";
        public const string ANIMATIONS_LABEL         = "ANIMATIONS_LABEL";
        public const string HINT_BUTTON              = "HINT_BUTTON";
        public const string TUTORIAL_TITLE           = "TUTORIAL_TITLE";
        /// <summary>
        /// The tutorial keys are numbered 0 to 6, seven in all. A key built at runtime as
        /// "TUTORIAL_TEXT_" + 3 equals TUTORIAL_TEXT_3, but such a built string is not a constant
        /// and gets no compile-time check that the index is in range.
        /// </summary>
        public const string TUTORIAL_TEXT_0          = "TUTORIAL_TEXT_0";
        public const string TUTORIAL_TEXT_1          = "TUTORIAL_TEXT_1";
        public const string TUTORIAL_TEXT_2          = "TUTORIAL_TEXT_2";
        public const string TUTORIAL_TEXT_3          = "TUTORIAL_TEXT_3";
        public const string TUTORIAL_TEXT_4          = "TUTORIAL_TEXT_4";
        public const string TUTORIAL_TEXT_5          = "TUTORIAL_TEXT_5";
        public const string TUTORIAL_TEXT_6          = "TUTORIAL_TEXT_6";
        public const string CARD_FACES_LABEL         = "CARD_FACES_LABEL";
        public const string CARD_BACKS_LABEL         = "CARD_BACKS_LABEL";
        public const string BACKGROUND_LABEL         = "BACKGROUND_LABEL";
        public const string FONT                     = "FONT";
        public const string RIGHT_HAND_LABEL         = "RIGHT_HAND_LABEL";
        public const string VERSION_LABEL            = "VERSION_LABEL";
        public const string COPYRIGHT_LABEL          = "COPYRIGHT_LABEL";
        public const string SETTINGS_OR_AUTO         = "SETTINGS_OR_AUTO";
        public const string SETTINGS_OR_PORTRAIT     = "SETTINGS_OR_PORTRAIT";
        public const string SETTINGS_OR_LANDSCAPE    = "SETTINGS_OR_LANDSCAPE";
		/// <summary>
		/// Nine SETTINGS_CB_ keys follow and five SETTINGS_BG_ keys after them; each option has its
		/// own constant, so a new option needs a new constant as well.
		/// </summary>
		public const string SETTINGS_CB_RED          = "SETTINGS_CB_RED";
		public const string SETTINGS_CB_BLUE         = "SETTINGS_CB_BLUE";
		public const string SETTINGS_CB_GOLDEN       = "SETTINGS_CB_GOLDEN";
		public const string SETTINGS_CB_PURPLE       = "SETTINGS_CB_PURPLE";
		public const string SETTINGS_CB_ROBOT        = "SETTINGS_CB_ROBOT";
		public const string SETTINGS_CB_PALM         = "SETTINGS_CB_PALM";
		public const string SETTINGS_CB_CACTUS       = "SETTINGS_CB_CACTUS";
		public const string SETTINGS_CB_BIRD         = "SETTINGS_CB_BIRD";
		public const string SETTINGS_CB_ABSTRACT     = "SETTINGS_CB_ABSTRACT";
		public const string SETTINGS_BG_RED          = "SETTINGS_BG_RED";
		public const string SETTINGS_BG_GREEN        = "SETTINGS_BG_GREEN";
		public const string SETTINGS_BG_AZURE        = "SETTINGS_BG_AZURE";
		public const string SETTINGS_BG_WOOD         = "SETTINGS_BG_WOOD";
		public const string SETTINGS_BG_LEAVES       = "SETTINGS_BG_LEAVES";

		//--[ Game Modes ]-------------------------------------------
		public const string GAME_MODE_LABEL          = "GAME_MODE_LABEL";
		/// <summary>
		/// Game mode keys; CLEAR_ALL_MODE_LABEL and SOLVABLE_ONLY sit in the same group but do not
		/// share the _MODE suffix, so a search by that suffix finds only three of them.
		/// </summary>
		public const string STANDART_MODE            = "STANDART_MODE";
		public const string GIZA_MODE                = "GIZA_MODE";
		public const string SEVEN_MODE               = "SEVEN_MODE";
		public const string CLEAR_ALL_MODE_LABEL     = "CLEAR_ALL_MODE_LABEL";
		public const string SOLVABLE_ONLY            = "SOLVABLE_ONLY";

		//--[ Game Screen ]------------------------------------------
		public const string ERROR_TITLE               = "ERROR_TITLE";
		public const string PICKER_TITLE              = "PICKER_TITLE";
		public const string CONGRATS_TITLE            = "CONGRATS_TITLE";
		public const string MOVES_LABEL               = "MOVES_LABEL";
		public const string NO_MOVES_LABEL            = "NO_MOVES_LABEL";
		public const string SCORE_LABEL               = "SCORE_LABEL";
		public const string BEST_LABEL                = "BEST_LABEL";
		public const string CURRENT_LABEL             = "CURRENT_LABEL";
		public const string YOU_LABEL                 = "YOU_LABEL";
		public const string TIME_MOVES_LABEL          = "TIME_MOVES_LABEL";
		public const string TIME_LABEL                = "TIME_LABEL";
		public const string LEADERBOARDS_LABEL        = "LEADERBOARDS_LABEL";
		public const string UNDO_BUTTON               = "UNDO_BUTTON";
		/// <summary>
		/// UNDO_COUNT_LABEL is a distinct key from UNDO_BUTTON; the two strings share only a prefix
		/// and resolve independently.
		/// </summary>
		public const string UNDO_COUNT_LABEL          = "UNDO_COUNT_LABEL";
		public const string DRAW_BUTTON               = "DRAW_BUTTON";
		public const string RESTART_BUTTON            = "RESTART_BUTTON";
		public const string WAIT_LABEL                = "WAIT_LABEL";
		public const string STOCK_LABEL               = "STOCK_LABEL";
		public const string STOCK_RUNS_LABEL          = "STOCK_RUNS_LABEL";
		public const string WASTE_LABEL               = "WASTE_LABEL";
		public const string HOLE_LABEL                = "HOLE_LABEL";
		/// <summary>
		/// The HOLE_ keys form a family of seven including HOLE_LABEL; each numbered hole label is
		/// its own constant rather than a pattern to be filled in.
		/// </summary>
		public const string HOLE_ONE_LABEL            = "HOLE_ONE_LABEL";
		public const string HOLE_NINE_LABEL           = "HOLE_NINE_LABEL";
		public const string HOLE_EIGHTEEN_LABEL       = "HOLE_EIGHTEEN_LABEL";
		public const string HOLE_NEXT_LABEL           = "HOLE_NEXT_LABEL";
		public const string HOLE_PASSED_LABEL         = "HOLE_PASSED_LABEL";
		public const string HINT_MOVE_TEXT            = "HINT_MOVE_TEXT";
		public const string HINT_DRAW_A_CARD_TEXT     = "HINT_DRAW_A_CARD_TEXT";
		public const string HINT_NO_MOVES_TEXT        = "HINT_NO_MOVES_TEXT";
		public const string HINT_TAP_TO_CONTINUE_TEXT = "HINT_TAP_TO_CONTINUE_TEXT";

		//--[ Setings ]----------------------------------------------
		public const string SECTION_SOCIAL_TITLE      = "SECTION_SOCIAL_TITLE";
		/// <summary>
		/// This second settings group holds the social, platform-service and rating keys; it is
		/// separate from the earlier settings group only by its header.
		/// </summary>
		public const string SECTION_PLAY_GAMES_TITLE  = "SECTION_PLAY_GAMES_TITLE";
		public const string SECTION_GAME_CENTER_TITLE = "SECTION_GAME_CENTER_TITLE";
        public const string SECTION_GAME_CIRCLE_TITLE = "SECTION_GAME_CIRCLE_TITLE";
		public const string SECTION_GAME_TITLE        = "SECTION_GAME_TITLE";
		public const string SECTION_STANDARD_TITLE    = "SECTION_STANDARD_TITLE";
		public const string SECTION_CLEAR_ALL_TITLE   = "SECTION_CLEAR_ALL_TITLE";
		public const string SECTION_CARDS_RUN_TITLE   = "SECTION_CARDS_RUN_TITLE";
		public const string SECTION_CARDS_LEFT_TITLE  = "SECTION_CARDS_LEFT_TITLE";
		public const string AUTOHINT_LABEL            = "AUTOHINT_LABEL";
		public const string TWITTER_FOLLOW_BUTTON     = "TWITTER_FOLLOW_BUTTON";
		public const string FB_LIKE_BUTTON            = "FB_LIKE_BUTTON";
		public const string RATE_GAME_BUTTON          = "RATE_GAME_BUTTON";
		public const string RATE_WINDOW_TITLE         = "RATE_WINDOW_TITLE";
		public const string RATE_WINDOW_BODY          = "RATE_WINDOW_BODY";
		public const string RATE_WINDOW_REMIND        = "RATE_WINDOW_REMIND";
		public const string RATE_WINDOW_RATE          = "RATE_WINDOW_RATE";
		public const string RATE_WINDOW_CANCEL        = "RATE_WINDOW_CANCEL";
		public const string ORIENTATION_LABEL         = "ORIENTATION_LABEL";
		public const string MORE_GAMES_BUTTON         = "MORE_GAMES_BUTTON";
		public const string REMOVE_ADS_BUTTON         = "REMOVE_ADS_BUTTON";
		public const string WINNING_DEAL_BUTTON       = "WINNING_DEAL_BUTTON";
		public const string RANDOM_SHUFFLE_BUTTON     = "RANDOM_SHUFFLE_BUTTON";

		//--[ Statistics ]-----------------------------------------
		public const string STATISTICS_BUTTON         = "STATISTICS_BUTTON";
		/// <summary>
		/// Statistics keys split into section titles, STATS_ labels and RESET_STATS_BODY; the
		/// STATS_ prefix alone does not cover the section titles or the reset body.
		/// </summary>
		public const string STATISTICS_TITLE          = "STATISTICS_TITLE";
		public const string SECTION_SCORES_TITLE      = "SECTION_SCORES_TITLE";
		public const string SECTION_TIMES_TITLE       = "SECTION_TIMES_TITLE";
		public const string SECTION_TOTALS_TITLE      = "SECTION_TOTALS_TITLE";
		public const string SECTION_STREAKS_TITLE     = "SECTION_STREAKS_TITLE";
		public const string STATS_HIGH_LABEL          = "STATS_HIGH_LABEL";
		public const string STATS_AVERAGE_LABEL       = "STATS_AVERAGE_LABEL";
		public const string STATS_LEAST_MOVES_LABEL   = "STATS_LEAST_MOVES_LABEL";
		public const string STATS_AVERAGE_MOVES_LABEL = "STATS_AVERAGE_MOVES_LABEL";
		public const string STATS_HIGH_SCORE_LABEL    = "STATS_HIGH_SCORE_LABEL";
		public const string STATS_AVERAGE_SCORE_LABEL = "STATS_AVERAGE_SCORE_LABEL";
		public const string STATS_SHORTEST_LABEL      = "STATS_SHORTEST_LABEL";
		public const string STATS_AVERAGE_TIME_LABEL  = "STATS_AVERAGE_TIME_LABEL";
		public const string STATS_WINS_WO_UNDO_LABEL  = "STATS_WINS_WO_UNDO_LABEL";
		public const string STATS_MOST_LABEL          = "STATS_MOST_LABEL";
		public const string STATS_CURRENT_STREAK_LABEL= "STATS_CURRENT_STREAK_LABEL";
		public const string STATS_BEST_STREAK_LABEL   = "STATS_BEST_STREAK_LABEL";
		public const string STATS_WINS_LABEL          = "STATS_WINS_LABEL";
		public const string STATS_LOSSES_LABEL        = "STATS_LOSSES_LABEL";
		public const string STATS_CURRENT_LABEL       = "STATS_CURRENT_LABEL";
		public const string STATS_BEST_TIME_LABEL     = "STATS_BEST_TIME_LABEL";
		public const string STATS_RATE_LABEL          = "STATS_RATE_LABEL";
		public const string RESET_STATS_BODY          = "RESET_STATS_BODY";

		/// <summary>
		/// ACHIEVEMENTS_LABEL sits after the statistics group with no header of its own.
		/// </summary>
		public const string ACHIEVEMENTS_LABEL        = "ACHIEVEMENTS_LABEL";

		//--[ Rules ]----------------------------------------------
		public const string SECTION_RULES_TITLE       = "SECTION_RULES_TITLE";
		public const string FINISH_LABEL              = "FINISH_LABEL";

		public const string CARD_RANKS_LABEL          = "CARD_RANKS_LABEL";


		//--[ Quit Popup ]-------------------------------------------
		public const string QUIT_TITLE                = "QUIT_TITLE";
		/// <summary>
		/// QUIT_TITLE and QUIT_BODY form a title-and-body pair, the same split as the RATE_WINDOW_
		/// keys above.
		/// </summary>
		public const string QUIT_BODY                 = "QUIT_BODY";


		//--[ Scoring Popup ]----------------------------------------
		public const string SCORING_TITLE             = "SCORING_TITLE";
		/// <summary>
		/// Scoring popup keys; only one body key exists here, SCORING_BODY_PYRAMID.
		/// </summary>
		public const string SCORING_BODY_PYRAMID      = "SCORING_BODY_PYRAMID";
		public const string COLUMNS_CLEARED_LABEL     = "COLUMNS_CLEARED_LABEL";
		public const string CARDS_CLEARED_LABEL       = "CARDS_CLEARED_LABEL";
		public const string CARDS_LEFT_LABEL          = "CARDS_LEFT_LABEL";


		//--[ Daily Deals Popup ]-------------------------------------
		public const string DAILY_DEALS_JANUARY = "DAILY_DEALS_JANUARY";
		/// <summary>
		/// Eleven months have a full-name key and a three-letter key, while May has only
		/// DAILY_DEALS_MAY, so a table built from these month keys holds 23 entries, not 24.
		/// </summary>
		public const string DAILY_DEALS_JAN = "DAILY_DEALS_JAN";
		public const string DAILY_DEALS_FEBRUARY = "DAILY_DEALS_FEBRUARY";
		public const string DAILY_DEALS_FEB = "DAILY_DEALS_FEB";
		public const string DAILY_DEALS_MARCH = "DAILY_DEALS_MARCH";
		public const string DAILY_DEALS_MAR = "DAILY_DEALS_MAR";
		public const string DAILY_DEALS_APRIL = "DAILY_DEALS_APRIL";
		public const string DAILY_DEALS_APR = "DAILY_DEALS_APR";
		public const string DAILY_DEALS_MAY = "DAILY_DEALS_MAY";
		public const string DAILY_DEALS_JUNE = "DAILY_DEALS_JUNE";
		public const string DAILY_DEALS_JUN = "DAILY_DEALS_JUN";
		public const string DAILY_DEALS_JULY = "DAILY_DEALS_JULY";
		public const string DAILY_DEALS_JUL = "DAILY_DEALS_JUL";
		public const string DAILY_DEALS_AUGUST = "DAILY_DEALS_AUGUST";
		public const string DAILY_DEALS_AUG = "DAILY_DEALS_AUG";
		public const string DAILY_DEALS_SEPTEMBER = "DAILY_DEALS_SEPTEMBER";
		public const string DAILY_DEALS_SEP = "DAILY_DEALS_SEP";
		public const string DAILY_DEALS_OCTOBER = "DAILY_DEALS_OCTOBER";
		public const string DAILY_DEALS_OCT = "DAILY_DEALS_OCT";
		public const string DAILY_DEALS_NOVEMBER = "DAILY_DEALS_NOVEMBER";
		public const string DAILY_DEALS_NOV = "DAILY_DEALS_NOV";
		public const string DAILY_DEALS_DECEMBER = "DAILY_DEALS_DECEMBER";
		public const string DAILY_DEALS_DEC = "DAILY_DEALS_DEC";
		/// <summary>
		/// The seven weekday keys run Sunday to Saturday, the same order as System.DayOfWeek, where
		/// Sunday is 0; an array of these keys in this order can be indexed by (int)DayOfWeek, e.g.
		/// Wednesday gives index 3.
		/// </summary>
		public const string DAILY_DEALS_SUNDAY = "DAILY_DEALS_SUNDAY";
		public const string DAILY_DEALS_MONDAY = "DAILY_DEALS_MONDAY";
		public const string DAILY_DEALS_TUESDAY = "DAILY_DEALS_TUESDAY";
		public const string DAILY_DEALS_WEDNESDAY = "DAILY_DEALS_WEDNESDAY";
		public const string DAILY_DEALS_THURSDAY = "DAILY_DEALS_THURSDAY";
		public const string DAILY_DEALS_FRIDAY = "DAILY_DEALS_FRIDAY";
		public const string DAILY_DEALS_SATURDAY = "DAILY_DEALS_SATURDAY";

        //--[ Languages ]------------------------------------------
        public const string LANGUAGE_LABEL           = "LANGUAGE_LABEL";
        /// <summary>
        /// Seven language keys; each SETTINGS_LN_ value names a language option and carries no
        /// culture code.
        /// </summary>
        public const string SETTINGS_LN_ENGLISH      = "SETTINGS_LN_ENGLISH";
        public const string SETTINGS_LN_FRENCH       = "SETTINGS_LN_FRENCH";
        public const string SETTINGS_LN_GERMAN       = "SETTINGS_LN_GERMAN";
        public const string SETTINGS_LN_ITALIAN      = "SETTINGS_LN_ITALIAN";
        public const string SETTINGS_LN_PORTUGUESE   = "SETTINGS_LN_PORTUGUESE";
        public const string SETTINGS_LN_RUSSIAN      = "SETTINGS_LN_RUSSIAN";
        public const string SETTINGS_LN_SPANISH      = "SETTINGS_LN_SPANISH";

        /// <summary>
        /// These daily deal keys follow the language group outside their header. Two of them start
        /// with DAILY_DEAL_ rather than DAILY_DEALS_, so a search by the longer prefix misses them.
        /// </summary>
        public const string DAILY_DEALS_BUTTON_TEXT = "DAILY_DEALS_BUTTON_TEXT";
        public const string DAILY_DEALS_LABEL = "DAILY_DEALS_LABEL";
        public const string DAILY_DEALS_DISCLAIMER = "DAILY_DEALS_DISCLAIMER";
        public const string DAILY_DEALS_PUSH_NOTIFICATION = "DAILY_DEALS_PUSH_NOTIFICATION";
        public const string DAILY_DEAL_SUBSCRIBE_FOR_PUSH_NOTIFICATIONS = "DAILY_DEAL_SUBSCRIBE_FOR_PUSH_NOTIFICATIONS";
        public const string DAILY_DEALS_LOCAL_PUSH_TEXT = "DAILY_DEALS_LOCAL_PUSH_TEXT";
        public const string DAILY_DEALS_CANCEL_BUTTON = "DAILY_DEALS_CANCEL_BUTTON";
        public const string DAILY_DEAL_SHARE_TEXT = "DAILY_DEAL_SHARE_TEXT";
    }

    /// <summary>
    /// Contract for loading a Unity asset by path from a bundle; implementers are supplied from
    /// outside this file.
    /// </summary>
    public interface IResourceManager_Bundles
    {
        /// <summary>
        /// UnityEngine.Object is written in full because both System and UnityEngine are imported
        /// and each defines Object, so the bare name would be ambiguous (CS0104). The return type
        /// is the common base, so callers cast the result to the asset type they passed in.
        /// </summary>
        UnityEngine.Object LoadFromBundle (string path, System.Type assetType);
    }

    /// <summary>
    /// Contract for resolving a named parameter to its text; any class implementing this single
    /// method can serve as the source of parameter values.
    /// </summary>
    public interface ILocalizationParamsManager
    {
        /// <summary>
        /// Takes a parameter name and returns its value as a string; what a missing name yields is
        /// left to each implementer.
        /// </summary>
        string GetParameterValue(string Param);
    }


    /// <summary>
    /// The values 1, 2 and 4 are distinct powers of two, so they combine by bitwise OR into one
    /// value, e.g. DISABLED | NOT_LOADED = 5. There is no [Flags] attribute, so ToString on 5
    /// prints "5" rather than both names, and the default value 0 has no name.
    /// </summary>
    public enum eLanguageDataFlags
    {
        DISABLED        = 1,
        KEEP_LOADED     = 2,
        NOT_LOADED      = 4,
    }

    /// <summary>
    /// Values run 0 to 3 and are mutually exclusive, not bit flags. None is 0, so an unset field of
    /// this type reads as None. The explicit numbers keep each member's integer fixed even if
    /// members are reordered.
    /// </summary>
    public enum eSpreadsheetUpdateMode
    {
        None        = 0,
        Replace     = 1,
        Merge       = 2,
        AddNewTerms = 3,
    }

    /// <summary>
    /// Six plural categories numbered 0 to 5; Zero is 0 and is therefore the default value of an
    /// unset field of this type.
    /// </summary>
    public enum ePluralType
    {
        Zero        =0,
        One         =1,
        Two         =2,
        Few         =3,
        Many        =4,
        Plural      =5
    };

    /// <summary>
    /// Backed by a byte, so each value takes one byte. Normal and AutoTranslated are powers of two
    /// and can combine into 3; the default 0 has no name.
    /// </summary>
    public enum TranslationFlag : byte
	{
		Normal          = 1,
		AutoTranslated  = 2,
	};
}
