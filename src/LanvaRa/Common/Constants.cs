/*
 * Groups the game's fixed values into nested static classes: cached Unity vectors, keys for saved
 * settings, iOS share activity identifiers, analytics names, animation timings, endpoints, sound
 * names, card sorting orders and UI timings. Most entries are const strings or numbers, and C#
 * copies a const value into each caller when it is compiled. The vectors, the save settings object
 * and the ES3 prefix are static fields, so they are read at run time.
 */
using UnityEngine;

namespace LanvaRa.Common
{
    /// <summary>
    /// Holds nothing directly; callers reach each value through its group, for example
    /// Constants.Solitaire.SortingDistance.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Static readonly copies of Unity's built-in unit vectors, plus one offset used for wrong
        /// moves.
        /// </summary>
        public static class Vector3Consts
        {
            public static readonly Vector3 Zero = Vector3.zero;
            public static readonly Vector3 One = Vector3.one;
            public static readonly Vector3 Left = Vector3.left;
            public static readonly Vector3 Right = Vector3.right;
            public static readonly Vector3 Up = Vector3.up;
            public static readonly Vector3 Down = Vector3.down;
            public static readonly Vector3 Back = Vector3.back;
            public static readonly Vector3 Forward = Vector3.forward;
            /// <summary>
            /// A quarter unit along +x. It is not a unit direction like the others, and it is the
            /// only vector here built from literal numbers.
            /// </summary>
            public static readonly Vector3 WrongMove = new Vector3(0.25f, 0, 0);
        }

        /// <summary>
        /// The 2D counterparts of the vectors above. There are no Back or Forward entries, because
        /// Vector2 has no depth axis.
        /// </summary>
        public static class Vector2Consts
        {
            public static readonly Vector2 Zero = Vector2.zero;
            public static readonly Vector2 One = Vector2.one;
            public static readonly Vector2 Left = Vector2.left;
            public static readonly Vector2 Right = Vector2.right;
            public static readonly Vector2 Up = Vector2.up;
            public static readonly Vector2 Down = Vector2.down;
        }

        /// <summary>
        /// Keys under which settings and game state are saved. The string value is the key, not the
        /// constant's name, so editing a value makes reads and writes use a different key.
        /// </summary>
        public static class Settings
        {
            public const string FirstLoad = "FirstLoad";
            public const string SoundOn = "SoundOn";
            public const string WinCount = "WinCount";
            public const string CardFaceType = "CardFaceType";
            /// <summary>
            /// The stored key is "Background", which is shorter than the constant's name.
            /// </summary>
            public const string BackgroundType = "Background";
            public const string AutoCompleteOn = "AutoCompleteOn";
            public const string CardHighlightingOn = "CardHighlightingOn";
            public const string TimeMovesOn = "TimeMovesOn";
            public const string PromptedPushRegistration = "PromptedPushRegistration";
            /// <summary>
            /// This value and the other upper-case, underscore-separated values below follow a
            /// different naming style from the save keys around them.
            /// </summary>
            public const string DebugModeKey = "ENABLE_DEBUG_LOGGING";
            public const string AmazonPlatformKey = "UNITY_AMAZON";
            public const string FreeVersionKey = "FREE_VERSION";
            public const string CardBackType = "CardBackType";
            public const string GameCardsState = "GameCardsState";
            public const string TestGameCardsState = "TestGameCardsState";
            public const string GoogleAdsMediationTestSuite = "GOOGLE_ADS_MEDIATION_TEST_SUITE";
            public const string SessionCount = "SessionCount";
            /// <summary>
            /// The key is stored as "RotationMode", not "OrientationType".
            /// </summary>
            public const string OrientationType = "RotationMode";
            /// <summary>
            /// The only settings object here. It is a single instance that saves to a file
            /// location, is created during type initialization and is shared by every caller, so a
            /// change made through one caller is seen by all of them.
            /// </summary>
            public static ES2Settings DefaultSettings = new ES2Settings(ES2Settings.SaveLocation.File);
            /// <summary>
            /// A plain static string rather than a const, so it can be reassigned at run time.
            /// </summary>
            public static string EasySafe3Prefix = "ES3";
        }

        public static class Achievements
        {
            /// <summary>
            /// Holds only a file name, with no folder part.
            /// </summary>
            public const string Filename = "Achievements.txt";
        }

        /// <summary>
        /// These strings match UIKit's activity type identifiers for the iOS share sheet.
        /// </summary>
        public static class Activities
        {
            public const string FacebookActivity = "com.apple.UIKit.activity.PostToFacebook";
            public const string TwitterActivity = "com.apple.UIKit.activity.PostToTwitter";
            public const string WeiboActivity = "com.apple.UIKit.activity.PostToWeibo";
            public const string MessageActivity = "com.apple.UIKit.activity.Message";
            public const string MailActivity = "com.apple.UIKit.activity.Mail";
            public const string PrintActivity = "com.apple.UIKit.activity.Print";
            public const string CopyActivity = "com.apple.UIKit.activity.CopyToPasteboard";
            public const string ContactActivity = "com.apple.UIKit.activity.AssignToContact";
            public const string CameraActivity = "com.apple.UIKit.activity.SaveToCameraRoll";
            public const string FlickrActivity = "com.apple.UIKit.activity.PostToFlickr";
        }

        /// <summary>
        /// Analytics strings are split by role: Category and Label values, event Names, and
        /// Parameters used as keys for event data.
        /// </summary>
        public static class Analytics
        {
            public static class Category
            {
                public const string App = "App";
                public const string Game = "Game";
                public const string Settings = "Settings";
                public const string Statistics = "Statistics";
                public const string Info = "Info";
            }

            public static class Label
            {
                public const string Rate = "Rate";
                public const string Cancel = "Cancel";
                public const string Remind = "Remind";
                public const string Twitter = "Twitter";
                public const string FB = "FB";
            }

            /// <summary>
            /// Most event names combine a mode prefix (Random, Winning, DailyDeal) with a Start,
            /// Replay, Loss or Win suffix. Rate has the same string as Label.Rate.
            /// </summary>
            public static class Name
            {
                public const string RateMe = "RateMe";
                public const string Rate = "Rate";
                public const string GameLoss = "Game_Loss";
                public const string GameStart = "Game_Start";
                public const string RandomGameStart = "Random_Game_Start";
                public const string WinningGameStart = "Winning_Game_Start";
                /// <summary>
                /// DailyDealStart and DailyDealGameStart are separate strings, and only the second
                /// one has an underscore.
                /// </summary>
                public const string DailyDealStart = "DailyDealStart";
                public const string DailyDealGameStart = "DailyDeal_Game_Start";
                public const string GameReplay = "Game_Replay";
                public const string RandomGameReplay = "Random_Game_Replay";
                public const string WinningGameReplay = "Winning_Game_Replay";
                public const string DailyDealReplay = "DailyDeal_Game_Replay";
                public const string GameWin = "Game_Win";
                public const string RandomGameLoss = "Random_Game_Loss";
                public const string WinningGameLoss = "Winning_Game_Loss";
                public const string DailyDealGameLoss = "DailyDeal_Game_Loss";
                public const string RandomGameWin = "Random_Game_Win";
                /// <summary>
                /// RestartGameWin has no matching Start, Replay or Loss name in this group.
                /// </summary>
                public const string RestartGameWin = "Restart_Game_Win";
                public const string WinningGameWin = "Winning_Game_Win";
                public const string DailyDealGameWin = "DailyDeal_Game_Win";
                public const string Set = "Set";
                public const string Reset = "Reset";
                public const string MoreGames = "More_Games";
                public const string PrivacyPolicy = "Privacy_Policy";
                public const string Social = "Social";
                public const string Tutorial = "Tutorial";
                public const string Scoring = "Scoring";
                public const string Invite = "Invite";
                public const string CustomerSupport = "Customer_Support";
                public const string RemoveAds = "Remove_Ads";
                public const string Leaderboards = "Leaderboards";
                public const string Achievements = "Achievements";
                public const string DeviceConnected = "DeviceConnected";
                public const string VideoTutorial = "Video_Tutorial";
            }

            /// <summary>
            /// Keys for parameters attached to analytics events. Several of them match setting
            /// names, such as AutoComplete and TimeMoves.
            /// </summary>
            public static class Parameters
            {
                public const string Date = "Date";
                public const string Draw = "Draw";
                public const string SuitsCount = "SuitsCount";
                public const string SuitCountMode = "SuitCountMode";
                public const string Sounds = "Sounds";
                public const string CardFace = "CardFace";
                public const string CardBack = "CardBack";
                public const string Background = "Background";
                public const string AutoComplete = "AutoComplete";
                public const string CardHighlighting = "CardHighlighting";
                public const string TimeMoves = "TimeMoves";
                public const string UnrestrictedDeal = "UnrestrictedDeal";
                public const string UnrestrictedUndo = "UnrestrictedUndo";
                public const string HighlightCards = "HighlightCards";
                public const string AutoHints = "AutoHints";
                public const string Orientation = "Orientation";
                public const string Language = "Language";
                public const string StockRuns = "StockRuns";
                public const string Mode = "Mode";
                public const string CA = "CA";
            }
        }

        /// <summary>
        /// Timing and distance values for card animation. MoveDuration and RotationDuration are
        /// both 0.25, the same as UI.FadeTime.
        /// </summary>
        public static class Animations
        {
            public const float MoveDuration = 0.25f;
            public const float SimulateDuration = 1f;
            /// <summary>
            /// One millionth, the smallest value in this group.
            /// </summary>
            public const float MinimumDuration = 0.000001f;
            public const float MinMovingDist = 0.001f;
            public const float HighlightDuration = 1.5f;
            public const float SuitEffectDelay = 0.2f;
            public const float WrongMoveDuration = 0.5f;
            public const float HintFadeDuration = 0.2f;
            public const float HintTextDuration = 1.5f;
            /// <summary>
            /// At 7, this is far longer than the other hint text durations (1.5, 1 and 0.4).
            /// </summary>
            public const float HintLimitTextDuration = 7f;
            public const float HintFlashShowTextDuration = 1f;
            public const float HintFlashHideTextDuration = 0.4f;
            public const float RotationDuration = 0.25f;
        }

        public static class CrossPromo
        {
            public const string FirebaseEditorDbUrl = "https://YOUR_FIREBASE_PROJECT.firebaseio.com";
            public const string FirebaseDbUrl = "https://YOUR_FIREBASE_PROJECT.firebaseio.com";
            public const string FirebaseStorageUrl = "gs://YOUR_FIREBASE_PROJECT.appspot.com";
        }

        /// <summary>
        /// A tag name together with the value that marks a subscription.
        /// </summary>
        public static class DailyDealsTags
        {
            public const string SubscribeToDailyDeals = "daily_deals";
            public const string SubscribeTag = "yes";
        }

        public static class Solitaire
        {
            public const float DragDeadDistance = 0.1f;
            public const int DefaultMaxCards = 15;
            /// <summary>
            /// Within one card, the back sorts below the face and the overlay sorts above both. The
            /// gaps between these values leave room for layers in between.
            /// </summary>
            public const int BackSortingOrder = 1;
            public const int FaceSortingOrder = 2;
            public const int OverlaySortingOrder = 4;
            /// <summary>
            /// WinAnimationFlyAndRotate starts at MaxSortingOrder and adds this amount for each
            /// card it launches, so the first card gets 1000 and the fifth gets 1080. There,
            /// MaxSortingOrder is a starting point, not a limit.
            /// </summary>
            public const int SortingDistance = 20;
            public const int WrongMoveSortingDistance = 10;
            public const int MoreGamesAppStoreId = 0;
            public const int MaxSortingOrder = 1000;
        }

        /// <summary>
        /// Names used to look up sound clips. As with the save keys, only the string values matter.
        /// </summary>
        public static class SoundNames
        {
            public const string MoveFoundation = "MoveFoundation";
            public const string CardMove = "CardMove";
            public const string CardDraw = "CardDraw";
            public const string Shuffle = "Shuffle";
            public const string UndoMove = "UndoMove";
            public const string DealDown = "DealDown";
            public const string WrongMove = "WrongMove";
            public const string Victory = "Victory";
            public const string Hint = "Hint";
            public const string CardOpen = "CardOpen";
            public const string DealCard = "DealCard";
            public const string FillDeck = "FillDeck";
            public const string DealDeck = "DealDeck";
            public const string RecycleWaste = "RecycleWaste";
            public const string CardRun = "CardRun";
            public const string StockShift = "StockShift";
        }

        public static class UI
        {
            public const float FadeTime = 0.25f;
            public const float WindowTime = 0.35f;
            public const float WindowFade = 0.85f;
            /// <summary>
            /// This is zero, so adding it to a layout currently makes no difference.
            /// </summary>
            public const float BannerSeparator = 0f;
            public const float BannerWorldOffset = 0.2f;
        }
    }
}
