/*
 * Exposes translated interface strings as named static read-only properties, each of which
 * forwards one fixed key to LocalizationManager.GetTranslation and returns whatever string that
 * call gives back. Callers write ScriptLocalization.SCORE_LABEL rather than passing a key literal,
 * so a misspelled property name fails to compile, while a misspelled key passed directly would
 * not. The class keeps no state of its own: it has no fields, no cache and no constructor, so
 * every read is a fresh lookup and no setup call is needed first. The set of keys is closed, so
 * supporting a new key means adding a property here with a matching literal.
 */
namespace I2.Loc
{ 
    /// <summary>
    /// Being static, the class cannot be instantiated or derived from, and callers reach its
    /// properties only through the type name. It declares no fields, so concurrent or repeated
    /// readers share nothing here beyond the call each of them makes to LocalizationManager.
    /// </summary>
    public static class ScriptLocalization
    {
        /// <summary>
        /// Every property below follows this pattern. It has a get accessor and no set accessor, so
        /// assigning to it is a compile error. Its body passes a string literal spelled exactly
        /// like the property name. The compiler does not check that the literal and the name agree,
        /// so editing one without the other quietly points the property at a different entry.
        /// </summary>
        public static string ACHIEVEMENTS_LABEL
        {
            // The result is not stored. A caller that keeps the returned string holds the text as
            // it was at that read. Reading the property again makes a new GetTranslation call,
            // which returns different text if LocalizationManager's answer for this key has
            // changed in the meantime.
            get { return LocalizationManager.GetTranslation("ACHIEVEMENTS_LABEL"); }
        } 
        public static string ALERT_TITLE
        {
            get { return LocalizationManager.GetTranslation("ALERT_TITLE"); }
        } 
        public static string ANIMATIONS_LABEL
        {
            get { return LocalizationManager.GetTranslation("ANIMATIONS_LABEL"); }
        } 
        public static string AUTOHINT_LABEL
        {
            get { return LocalizationManager.GetTranslation("AUTOHINT_LABEL"); }
        } 
        /// <summary>
        /// The key keeps the same mixed casing as the property name, and the casing is part of the
        /// literal as written. The property sits after AUTOHINT_LABEL because the listing follows
        /// ordinal character order. In that order, uppercase U (0x55) comes before lowercase p
        /// (0x70).
        /// </summary>
        public static string App_Name
        {
            get { return LocalizationManager.GetTranslation("App_Name"); }
        } 
        public static string BACKGROUND_LABEL
        {
            get { return LocalizationManager.GetTranslation("BACKGROUND_LABEL"); }
        } 
        public static string BANNER_TEXT
        {
            get { return LocalizationManager.GetTranslation("BANNER_TEXT"); }
        } 
        public static string BEST_LABEL
        {
            get { return LocalizationManager.GetTranslation("BEST_LABEL"); }
        } 
        public static string CANCEL_BUTTON
        {
            get { return LocalizationManager.GetTranslation("CANCEL_BUTTON"); }
        } 
        /// <summary>
        /// CARDS_CLEARED_LABEL and CARDS_LEFT_LABEL come before CARD_BACKS_LABEL under the same
        /// ordinal order. Comparing CARDS with CARD_, the letter S (0x53) sorts ahead of the
        /// underscore (0x5F). The order has no effect on behavior; it only decides where a new
        /// property lands so the listing stays consistent.
        /// </summary>
        public static string CARDS_CLEARED_LABEL
        {
            get { return LocalizationManager.GetTranslation("CARDS_CLEARED_LABEL"); }
        } 
        public static string CARDS_LEFT_LABEL
        {
            get { return LocalizationManager.GetTranslation("CARDS_LEFT_LABEL"); }
        } 
        public static string CARD_BACKS_LABEL
        {
            get { return LocalizationManager.GetTranslation("CARD_BACKS_LABEL"); }
        } 
        public static string CARD_FACES_LABEL
        {
            get { return LocalizationManager.GetTranslation("CARD_FACES_LABEL"); }
        } 
        public static string CARD_RANKS_LABEL
        {
            get { return LocalizationManager.GetTranslation("CARD_RANKS_LABEL"); }
        } 
        /// <summary>
        /// This getter only yields text for the key. It performs no connectivity check, and nothing
        /// here decides when the message is shown.
        /// </summary>
        public static string CHECK_INTERNET_CONNECTION
        {
            get { return LocalizationManager.GetTranslation("CHECK_INTERNET_CONNECTION"); }
        } 
        public static string CLEAR_ALL_MODE_LABEL
        {
            get { return LocalizationManager.GetTranslation("CLEAR_ALL_MODE_LABEL"); }
        } 
        public static string COLUMNS_CLEARED_LABEL
        {
            get { return LocalizationManager.GetTranslation("COLUMNS_CLEARED_LABEL"); }
        } 
        public static string COMMING_SOON_LABEL
        {
            get { return LocalizationManager.GetTranslation("COMMING_SOON_LABEL"); }
        } 
        public static string CONGRATS_TITLE
        {
            get { return LocalizationManager.GetTranslation("CONGRATS_TITLE"); }
        } 
        public static string COPYRIGHT_LABEL
        {
            get { return LocalizationManager.GetTranslation("COPYRIGHT_LABEL"); }
        } 
        public static string CURRENT_LABEL
        {
            get { return LocalizationManager.GetTranslation("CURRENT_LABEL"); }
        } 
        /// <summary>
        /// DAILY_DEALS_APR and DAILY_DEALS_APRIL are distinct keys with distinct properties.
        /// Neither getter derives its text from the other, so each needs its own entry in the
        /// translation source. The same holds for every short and long pair in this group.
        /// </summary>
        public static string DAILY_DEALS_APR
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_APR"); }
        } 
        public static string DAILY_DEALS_APRIL
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_APRIL"); }
        } 
        public static string DAILY_DEALS_AUG
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_AUG"); }
        } 
        public static string DAILY_DEALS_AUGUST
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_AUGUST"); }
        } 
        public static string DAILY_DEALS_BUTTON_TEXT
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_BUTTON_TEXT"); }
        } 
        /// <summary>
        /// DAILY_DEALS_CANCEL_BUTTON is a key of its own beside CANCEL_BUTTON and
        /// RATE_WINDOW_CANCEL, so each can carry different text. Changing one entry leaves the
        /// others as they were.
        /// </summary>
        public static string DAILY_DEALS_CANCEL_BUTTON
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_CANCEL_BUTTON"); }
        } 
        public static string DAILY_DEALS_DEC
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_DEC"); }
        } 
        public static string DAILY_DEALS_DECEMBER
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_DECEMBER"); }
        } 
        public static string DAILY_DEALS_DISCLAIMER
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_DISCLAIMER"); }
        } 
        public static string DAILY_DEALS_FEB
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_FEB"); }
        } 
        public static string DAILY_DEALS_FEBRUARY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_FEBRUARY"); }
        } 
        /// <summary>
        /// Weekday keys such as DAILY_DEALS_FRIDAY sit among the month keys because the listing is
        /// sorted by name, not by calendar. Nothing in this class maps a day or month number to a
        /// property. Any such mapping lives with the caller and has to name these properties one by
        /// one.
        /// </summary>
        public static string DAILY_DEALS_FRIDAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_FRIDAY"); }
        } 
        public static string DAILY_DEALS_JAN
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_JAN"); }
        } 
        public static string DAILY_DEALS_JANUARY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_JANUARY"); }
        } 
        public static string DAILY_DEALS_JUL
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_JUL"); }
        } 
        public static string DAILY_DEALS_JULY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_JULY"); }
        } 
        public static string DAILY_DEALS_JUN
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_JUN"); }
        } 
        public static string DAILY_DEALS_JUNE
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_JUNE"); }
        } 
        public static string DAILY_DEALS_LABEL
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_LABEL"); }
        } 
        /// <summary>
        /// The getter passes only a key and no arguments. If the stored text contains anything
        /// meant to be filled in, that substitution happens in the calling code after this property
        /// returns.
        /// </summary>
        public static string DAILY_DEALS_LOCAL_PUSH_TEXT
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_LOCAL_PUSH_TEXT"); }
        } 
        public static string DAILY_DEALS_MAR
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_MAR"); }
        } 
        public static string DAILY_DEALS_MARCH
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_MARCH"); }
        } 
        public static string DAILY_DEALS_MAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_MAY"); }
        } 
        public static string DAILY_DEALS_MONDAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_MONDAY"); }
        } 
        public static string DAILY_DEALS_NOV
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_NOV"); }
        } 
        public static string DAILY_DEALS_NOVEMBER
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_NOVEMBER"); }
        } 
        public static string DAILY_DEALS_OCT
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_OCT"); }
        } 
        public static string DAILY_DEALS_OCTOBER
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_OCTOBER"); }
        } 
        /// <summary>
        /// DAILY_DEALS_PUSH_NOTIFICATION, DAILY_DEALS_LOCAL_PUSH_TEXT and
        /// DAILY_DEAL_SUBSCRIBE_FOR_PUSH_NOTIFICATIONS are three unrelated lookups as far as this
        /// class is concerned. Shared words in their names link nothing, and reading them schedules
        /// or sends nothing.
        /// </summary>
        public static string DAILY_DEALS_PUSH_NOTIFICATION
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_PUSH_NOTIFICATION"); }
        } 
        public static string DAILY_DEALS_SATURDAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_SATURDAY"); }
        } 
        public static string DAILY_DEALS_SEP
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_SEP"); }
        } 
        public static string DAILY_DEALS_SEPTEMBER
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_SEPTEMBER"); }
        } 
        public static string DAILY_DEALS_SUNDAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_SUNDAY"); }
        } 
        public static string DAILY_DEALS_THURSDAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_THURSDAY"); }
        } 
        public static string DAILY_DEALS_TUESDAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_TUESDAY"); }
        } 
        public static string DAILY_DEALS_WEDNESDAY
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEALS_WEDNESDAY"); }
        } 
        /// <summary>
        /// DAILY_DEAL_SHARE_TEXT follows all the DAILY_DEALS_ entries. At the eleventh character
        /// the underscore (0x5F) sorts after S (0x53), which places it after DAILY_DEALS_WEDNESDAY.
        /// </summary>
        public static string DAILY_DEAL_SHARE_TEXT
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEAL_SHARE_TEXT"); }
        } 
        public static string DAILY_DEAL_SUBSCRIBE_FOR_PUSH_NOTIFICATIONS
        {
            get { return LocalizationManager.GetTranslation("DAILY_DEAL_SUBSCRIBE_FOR_PUSH_NOTIFICATIONS"); }
        } 
        public static string DONE_BUTTON
        {
            get { return LocalizationManager.GetTranslation("DONE_BUTTON"); }
        } 
        public static string DRAW_BUTTON
        {
            get { return LocalizationManager.GetTranslation("DRAW_BUTTON"); }
        } 
        public static string ERROR_TITLE
        {
            get { return LocalizationManager.GetTranslation("ERROR_TITLE"); }
        } 
        public static string FB_LIKE_BUTTON
        {
            get { return LocalizationManager.GetTranslation("FB_LIKE_BUTTON"); }
        } 
        public static string FINISH_LABEL
        {
            get { return LocalizationManager.GetTranslation("FINISH_LABEL"); }
        } 
        /// <summary>
        /// FONT is fetched and returned as a string like every other entry. This class does no
        /// conversion, so whatever the entry holds reaches the caller as text to be interpreted
        /// there.
        /// </summary>
        public static string FONT
        {
            get { return LocalizationManager.GetTranslation("FONT"); }
        } 
        public static string GAME_MODE_LABEL
        {
            get { return LocalizationManager.GetTranslation("GAME_MODE_LABEL"); }
        } 
        /// <summary>
        /// GIZA_MODE, SEVEN_MODE and STANDART_MODE are spread across the listing by sort order.
        /// They are independent keys, and each literal must match its entry character for character
        /// for the lookup to find it.
        /// </summary>
        public static string GIZA_MODE
        {
            get { return LocalizationManager.GetTranslation("GIZA_MODE"); }
        } 
        public static string HINT_BUTTON
        {
            get { return LocalizationManager.GetTranslation("HINT_BUTTON"); }
        } 
        /// <summary>
        /// The four HINT_*_TEXT keys are separate lookups. Which one fits a given board state is
        /// decided by the caller, not here.
        /// </summary>
        public static string HINT_DRAW_A_CARD_TEXT
        {
            get { return LocalizationManager.GetTranslation("HINT_DRAW_A_CARD_TEXT"); }
        } 
        public static string HINT_MOVE_TEXT
        {
            get { return LocalizationManager.GetTranslation("HINT_MOVE_TEXT"); }
        } 
        public static string HINT_NO_MOVES_TEXT
        {
            get { return LocalizationManager.GetTranslation("HINT_NO_MOVES_TEXT"); }
        } 
        public static string HINT_TAP_TO_CONTINUE_TEXT
        {
            get { return LocalizationManager.GetTranslation("HINT_TAP_TO_CONTINUE_TEXT"); }
        } 
        /// <summary>
        /// HOLE_ONE_LABEL, HOLE_NINE_LABEL and HOLE_EIGHTEEN_LABEL are whole keys, not built from a
        /// number, so any other count would need its own key and property. HOLE_LABEL,
        /// HOLE_NEXT_LABEL and HOLE_PASSED_LABEL are likewise fixed lookups with no argument.
        /// </summary>
        public static string HOLE_EIGHTEEN_LABEL
        {
            get { return LocalizationManager.GetTranslation("HOLE_EIGHTEEN_LABEL"); }
        } 
        public static string HOLE_LABEL
        {
            get { return LocalizationManager.GetTranslation("HOLE_LABEL"); }
        } 
        public static string HOLE_NEXT_LABEL
        {
            get { return LocalizationManager.GetTranslation("HOLE_NEXT_LABEL"); }
        } 
        public static string HOLE_NINE_LABEL
        {
            get { return LocalizationManager.GetTranslation("HOLE_NINE_LABEL"); }
        } 
        public static string HOLE_ONE_LABEL
        {
            get { return LocalizationManager.GetTranslation("HOLE_ONE_LABEL"); }
        } 
        public static string HOLE_PASSED_LABEL
        {
            get { return LocalizationManager.GetTranslation("HOLE_PASSED_LABEL"); }
        } 
        public static string INVITE_BUTTON
        {
            get { return LocalizationManager.GetTranslation("INVITE_BUTTON"); }
        } 
        public static string INVITE_TEXT
        {
            get { return LocalizationManager.GetTranslation("INVITE_TEXT"); }
        } 
        public static string LANGUAGE_LABEL
        {
            get { return LocalizationManager.GetTranslation("LANGUAGE_LABEL"); }
        } 
        public static string LEADERBOARDS_LABEL
        {
            get { return LocalizationManager.GetTranslation("LEADERBOARDS_LABEL"); }
        } 
        public static string LETS_PLAY_BUTTON
        {
            get { return LocalizationManager.GetTranslation("LETS_PLAY_BUTTON"); }
        } 
        public static string LOADING_LABEL
        {
            get { return LocalizationManager.GetTranslation("LOADING_LABEL"); }
        } 
        public static string MORE_GAMES_BUTTON
        {
            get { return LocalizationManager.GetTranslation("MORE_GAMES_BUTTON"); }
        } 
        public static string MOVES_LABEL
        {
            get { return LocalizationManager.GetTranslation("MOVES_LABEL"); }
        } 
        public static string NO_BUTTON
        {
            get { return LocalizationManager.GetTranslation("NO_BUTTON"); }
        } 
        /// <summary>
        /// NO_LOCALIZE goes through the same GetTranslation call as every other property. Nothing
        /// in this class treats it specially or bypasses the lookup for it.
        /// </summary>
        public static string NO_LOCALIZE
        {
            get { return LocalizationManager.GetTranslation("NO_LOCALIZE"); }
        } 
        public static string NO_MOVES_LABEL
        {
            get { return LocalizationManager.GetTranslation("NO_MOVES_LABEL"); }
        } 
        public static string ORIENTATION_LABEL
        {
            get { return LocalizationManager.GetTranslation("ORIENTATION_LABEL"); }
        } 
        public static string PICKER_TITLE
        {
            get { return LocalizationManager.GetTranslation("PICKER_TITLE"); }
        } 
        public static string PLAY_BUTTON
        {
            get { return LocalizationManager.GetTranslation("PLAY_BUTTON"); }
        } 
        public static string PRIVACY_BUTTON
        {
            get { return LocalizationManager.GetTranslation("PRIVACY_BUTTON"); }
        } 
        /// <summary>
        /// QUIT_BODY precedes QUIT_TITLE because B sorts before T. The two are fetched
        /// independently, so a dialog built from both makes two calls, and the two texts are read
        /// at two different moments.
        /// </summary>
        public static string QUIT_BODY
        {
            get { return LocalizationManager.GetTranslation("QUIT_BODY"); }
        } 
        public static string QUIT_TITLE
        {
            get { return LocalizationManager.GetTranslation("QUIT_TITLE"); }
        } 
        public static string RANDOM_SHUFFLE_BUTTON
        {
            get { return LocalizationManager.GetTranslation("RANDOM_SHUFFLE_BUTTON"); }
        } 
        public static string RATE_GAME_BUTTON
        {
            get { return LocalizationManager.GetTranslation("RATE_GAME_BUTTON"); }
        } 
        /// <summary>
        /// RATE_WINDOW_BODY, RATE_WINDOW_CANCEL, RATE_WINDOW_RATE, RATE_WINDOW_REMIND and
        /// RATE_WINDOW_TITLE share a prefix only. No type groups them, so code that needs the whole
        /// set must read each property itself.
        /// </summary>
        public static string RATE_WINDOW_BODY
        {
            get { return LocalizationManager.GetTranslation("RATE_WINDOW_BODY"); }
        } 
        public static string RATE_WINDOW_CANCEL
        {
            get { return LocalizationManager.GetTranslation("RATE_WINDOW_CANCEL"); }
        } 
        public static string RATE_WINDOW_RATE
        {
            get { return LocalizationManager.GetTranslation("RATE_WINDOW_RATE"); }
        } 
        public static string RATE_WINDOW_REMIND
        {
            get { return LocalizationManager.GetTranslation("RATE_WINDOW_REMIND"); }
        } 
        public static string RATE_WINDOW_TITLE
        {
            get { return LocalizationManager.GetTranslation("RATE_WINDOW_TITLE"); }
        } 
        public static string REMOVE_ADS_BUTTON
        {
            get { return LocalizationManager.GetTranslation("REMOVE_ADS_BUTTON"); }
        } 
        public static string REPLAY_BUTTON
        {
            get { return LocalizationManager.GetTranslation("REPLAY_BUTTON"); }
        } 
        public static string RESET_BUTTON
        {
            get { return LocalizationManager.GetTranslation("RESET_BUTTON"); }
        } 
        public static string RESET_STATS_BODY
        {
            get { return LocalizationManager.GetTranslation("RESET_STATS_BODY"); }
        } 
        public static string RESTART_BUTTON
        {
            get { return LocalizationManager.GetTranslation("RESTART_BUTTON"); }
        } 
        public static string RESUME_BUTTON
        {
            get { return LocalizationManager.GetTranslation("RESUME_BUTTON"); }
        } 
        public static string RIGHT_HAND_LABEL
        {
            get { return LocalizationManager.GetTranslation("RIGHT_HAND_LABEL"); }
        } 
        public static string SCORE_LABEL
        {
            get { return LocalizationManager.GetTranslation("SCORE_LABEL"); }
        } 
        public static string SCORING_BODY_PYRAMID
        {
            get { return LocalizationManager.GetTranslation("SCORING_BODY_PYRAMID"); }
        } 
        public static string SCORING_TITLE
        {
            get { return LocalizationManager.GetTranslation("SCORING_TITLE"); }
        } 
        /// <summary>
        /// The SECTION_*_TITLE properties run from SECTION_APPEARANCE_TITLE to SECTION_TOTALS_TITLE
        /// with no collection over them. Code that needs every section title has to list them
        /// itself, and a new section needs a property here as well as an entry.
        /// SECTION_GAME_CENTER_TITLE precedes SECTION_GAME_TITLE because C sorts before T.
        /// </summary>
        public static string SECTION_APPEARANCE_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_APPEARANCE_TITLE"); }
        } 
        public static string SECTION_CARDS_LEFT_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_CARDS_LEFT_TITLE"); }
        } 
        public static string SECTION_CARDS_RUN_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_CARDS_RUN_TITLE"); }
        } 
        public static string SECTION_CLEAR_ALL_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_CLEAR_ALL_TITLE"); }
        } 
        public static string SECTION_GAME_CENTER_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_GAME_CENTER_TITLE"); }
        } 
        public static string SECTION_GAME_CIRCLE_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_GAME_CIRCLE_TITLE"); }
        } 
        public static string SECTION_GAME_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_GAME_TITLE"); }
        } 
        public static string SECTION_GENERAL_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_GENERAL_TITLE"); }
        } 
        public static string SECTION_INFO_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_INFO_TITLE"); }
        } 
        public static string SECTION_PLAY_GAMES_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_PLAY_GAMES_TITLE"); }
        } 
        public static string SECTION_RULES_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_RULES_TITLE"); }
        } 
        public static string SECTION_SCORES_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_SCORES_TITLE"); }
        } 
        public static string SECTION_SOCIAL_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_SOCIAL_TITLE"); }
        } 
        public static string SECTION_STANDARD_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_STANDARD_TITLE"); }
        } 
        public static string SECTION_STREAKS_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_STREAKS_TITLE"); }
        } 
        public static string SECTION_TIMES_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_TIMES_TITLE"); }
        } 
        public static string SECTION_TOTALS_TITLE
        {
            get { return LocalizationManager.GetTranslation("SECTION_TOTALS_TITLE"); }
        } 
        /// <summary>
        /// Each SETTINGS_BG_ choice has its own property, and the choice is not passed in as a
        /// value. A list that grows by one choice therefore needs one more property here and one
        /// more entry in the translation source.
        /// </summary>
        public static string SETTINGS_BG_AZURE
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_BG_AZURE"); }
        } 
        public static string SETTINGS_BG_GREEN
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_BG_GREEN"); }
        } 
        public static string SETTINGS_BG_LEAVES
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_BG_LEAVES"); }
        } 
        public static string SETTINGS_BG_RED
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_BG_RED"); }
        } 
        public static string SETTINGS_BG_WOOD
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_BG_WOOD"); }
        } 
        public static string SETTINGS_BUTTON
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_BUTTON"); }
        } 
        /// <summary>
        /// SETTINGS_CB_RED and SETTINGS_BG_RED are different keys despite the shared suffix, so
        /// their texts can differ. The group prefix is part of the literal passed to the lookup.
        /// </summary>
        public static string SETTINGS_CB_ABSTRACT
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_ABSTRACT"); }
        } 
        public static string SETTINGS_CB_BIRD
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_BIRD"); }
        } 
        public static string SETTINGS_CB_BLUE
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_BLUE"); }
        } 
        public static string SETTINGS_CB_CACTUS
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_CACTUS"); }
        } 
        public static string SETTINGS_CB_GOLDEN
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_GOLDEN"); }
        } 
        public static string SETTINGS_CB_PALM
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_PALM"); }
        } 
        public static string SETTINGS_CB_PURPLE
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_PURPLE"); }
        } 
        public static string SETTINGS_CB_RED
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_RED"); }
        } 
        public static string SETTINGS_CB_ROBOT
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_CB_ROBOT"); }
        } 
        /// <summary>
        /// The SETTINGS_LN_ names are fetched through the same lookup as everything else. Nothing
        /// here pins them to one language, so what they return follows LocalizationManager like any
        /// other key.
        /// </summary>
        public static string SETTINGS_LN_ENGLISH
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_LN_ENGLISH"); }
        } 
        public static string SETTINGS_LN_FRENCH
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_LN_FRENCH"); }
        } 
        public static string SETTINGS_LN_GERMAN
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_LN_GERMAN"); }
        } 
        public static string SETTINGS_LN_ITALIAN
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_LN_ITALIAN"); }
        } 
        public static string SETTINGS_LN_PORTUGUESE
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_LN_PORTUGUESE"); }
        } 
        public static string SETTINGS_LN_RUSSIAN
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_LN_RUSSIAN"); }
        } 
        public static string SETTINGS_LN_SPANISH
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_LN_SPANISH"); }
        } 
        /// <summary>
        /// SETTINGS_OR_AUTO, SETTINGS_OR_LANDSCAPE and SETTINGS_OR_PORTRAIT only supply text.
        /// Reading them changes no setting and queries no device state.
        /// </summary>
        public static string SETTINGS_OR_AUTO
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_OR_AUTO"); }
        } 
        public static string SETTINGS_OR_LANDSCAPE
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_OR_LANDSCAPE"); }
        } 
        public static string SETTINGS_OR_PORTRAIT
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_OR_PORTRAIT"); }
        } 
        public static string SETTINGS_TITLE
        {
            get { return LocalizationManager.GetTranslation("SETTINGS_TITLE"); }
        } 
        public static string SEVEN_MODE
        {
            get { return LocalizationManager.GetTranslation("SEVEN_MODE"); }
        } 
        public static string SHARE_BUTTON
        {
            get { return LocalizationManager.GetTranslation("SHARE_BUTTON"); }
        } 
        /// <summary>
        /// Reading SHARE_TEXT or INVITE_TEXT only fetches text. No sharing or invitation is started
        /// by these properties.
        /// </summary>
        public static string SHARE_TEXT
        {
            get { return LocalizationManager.GetTranslation("SHARE_TEXT"); }
        } 
        public static string SOLVABLE_ONLY
        {
            get { return LocalizationManager.GetTranslation("SOLVABLE_ONLY"); }
        } 
        public static string SOUNDS_LABEL
        {
            get { return LocalizationManager.GetTranslation("SOUNDS_LABEL"); }
        } 
        public static string STANDART_MODE
        {
            get { return LocalizationManager.GetTranslation("STANDART_MODE"); }
        } 
        public static string STATISTICS_BUTTON
        {
            get { return LocalizationManager.GetTranslation("STATISTICS_BUTTON"); }
        } 
        public static string STATISTICS_TITLE
        {
            get { return LocalizationManager.GetTranslation("STATISTICS_TITLE"); }
        } 
        /// <summary>
        /// The STATS_ labels are independent reads. STATS_AVERAGE_LABEL and
        /// STATS_AVERAGE_SCORE_LABEL, for example, are unrelated keys. No label here includes the
        /// statistic's value, which the caller supplies alongside.
        /// </summary>
        public static string STATS_AVERAGE_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_AVERAGE_LABEL"); }
        } 
        public static string STATS_AVERAGE_MOVES_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_AVERAGE_MOVES_LABEL"); }
        } 
        public static string STATS_AVERAGE_SCORE_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_AVERAGE_SCORE_LABEL"); }
        } 
        public static string STATS_AVERAGE_TIME_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_AVERAGE_TIME_LABEL"); }
        } 
        public static string STATS_BEST_STREAK_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_BEST_STREAK_LABEL"); }
        } 
        public static string STATS_BEST_TIME_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_BEST_TIME_LABEL"); }
        } 
        public static string STATS_CURRENT_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_CURRENT_LABEL"); }
        } 
        public static string STATS_CURRENT_STREAK_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_CURRENT_STREAK_LABEL"); }
        } 
        public static string STATS_HIGH_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_HIGH_LABEL"); }
        } 
        public static string STATS_HIGH_SCORE_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_HIGH_SCORE_LABEL"); }
        } 
        public static string STATS_LEAST_MOVES_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_LEAST_MOVES_LABEL"); }
        } 
        public static string STATS_LOSSES_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_LOSSES_LABEL"); }
        } 
        public static string STATS_MOST_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_MOST_LABEL"); }
        } 
        public static string STATS_RATE_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_RATE_LABEL"); }
        } 
        public static string STATS_SHORTEST_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_SHORTEST_LABEL"); }
        } 
        public static string STATS_WINS_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_WINS_LABEL"); }
        } 
        public static string STATS_WINS_WO_UNDO_LABEL
        {
            get { return LocalizationManager.GetTranslation("STATS_WINS_WO_UNDO_LABEL"); }
        } 
        public static string STOCK_LABEL
        {
            get { return LocalizationManager.GetTranslation("STOCK_LABEL"); }
        } 
        public static string STOCK_RUNS_LABEL
        {
            get { return LocalizationManager.GetTranslation("STOCK_RUNS_LABEL"); }
        } 
        public static string SUPPORT_BUTTON
        {
            get { return LocalizationManager.GetTranslation("SUPPORT_BUTTON"); }
        } 
        public static string SUPPORT_TEXT
        {
            get { return LocalizationManager.GetTranslation("SUPPORT_TEXT"); }
        } 
        public static string TIME_LABEL
        {
            get { return LocalizationManager.GetTranslation("TIME_LABEL"); }
        } 
        public static string TIME_MOVES_LABEL
        {
            get { return LocalizationManager.GetTranslation("TIME_MOVES_LABEL"); }
        } 
        /// <summary>
        /// Tutorial pages use the numbered keys TUTORIAL_TEXT_0 through TUTORIAL_TEXT_6, seven in
        /// all. There is no indexer or array, so a caller showing page n must pick the matching
        /// property itself. An index past 6 has nothing here to read, and an eighth page would need
        /// a new property and key.
        /// </summary>
        public static string TUTORIAL_TEXT_0
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TEXT_0"); }
        } 
        public static string TUTORIAL_TEXT_1
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TEXT_1"); }
        } 
        public static string TUTORIAL_TEXT_2
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TEXT_2"); }
        } 
        public static string TUTORIAL_TEXT_3
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TEXT_3"); }
        } 
        public static string TUTORIAL_TEXT_4
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TEXT_4"); }
        } 
        public static string TUTORIAL_TEXT_5
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TEXT_5"); }
        } 
        public static string TUTORIAL_TEXT_6
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TEXT_6"); }
        } 
        /// <summary>
        /// TUTORIAL_TITLE follows the numbered texts because, after TUTORIAL_T, the letter E (0x45)
        /// sorts before I (0x49).
        /// </summary>
        public static string TUTORIAL_TITLE
        {
            get { return LocalizationManager.GetTranslation("TUTORIAL_TITLE"); }
        } 
        public static string TWITTER_FOLLOW_BUTTON
        {
            get { return LocalizationManager.GetTranslation("TWITTER_FOLLOW_BUTTON"); }
        } 
        public static string UNDO_BUTTON
        {
            get { return LocalizationManager.GetTranslation("UNDO_BUTTON"); }
        } 
        /// <summary>
        /// UNDO_COUNT_LABEL takes no count. The number shown beside the label, or inserted into it,
        /// comes from the caller.
        /// </summary>
        public static string UNDO_COUNT_LABEL
        {
            get { return LocalizationManager.GetTranslation("UNDO_COUNT_LABEL"); }
        } 
        /// <summary>
        /// VERSION_LABEL returns only the translated text for its key. This class reads and appends
        /// no version value.
        /// </summary>
        public static string VERSION_LABEL
        {
            get { return LocalizationManager.GetTranslation("VERSION_LABEL"); }
        } 
        public static string WAIT_LABEL
        {
            get { return LocalizationManager.GetTranslation("WAIT_LABEL"); }
        } 
        public static string WASTE_LABEL
        {
            get { return LocalizationManager.GetTranslation("WASTE_LABEL"); }
        } 
        public static string WINNING_DEAL_BUTTON
        {
            get { return LocalizationManager.GetTranslation("WINNING_DEAL_BUTTON"); }
        } 
        public static string YES_BUTTON
        {
            get { return LocalizationManager.GetTranslation("YES_BUTTON"); }
        } 
        /// <summary>
        /// YOU_LABEL ends the ordinal listing, so a new key whose name sorts after it would be
        /// added below this property.
        /// </summary>
        public static string YOU_LABEL
        {
            get { return LocalizationManager.GetTranslation("YOU_LABEL"); }
        } 
    }
}
