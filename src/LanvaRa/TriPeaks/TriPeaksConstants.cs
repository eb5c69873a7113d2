/*
 * Groups fixed values for the TriPeaks game: scoring bonuses, achievement and leaderboard names,
 * keys for stored settings, animation timings and a default ES2 save setting. Most members are
 * compile-time constants, so their values are copied into the code that uses them; RowsScores and
 * DefaultSettings are static fields instead.
 */
using System.Collections.Generic;
using UnityEngine.UI.Extensions;

namespace LanvaRa.TriPeaks
{
    public static class TriPeaksConstants
    {
        #region

        public static class Solitaire
        {
            public const int DiscardPairBonus = 100;
            /// <summary>
            /// Discarding a king is worth twice a pair, 200 against 100.
            /// </summary>
            public const int DiscardKingBonus = 200;

            /// <summary>
            /// Inputs and outputs pair up by name. Best time 25 goes with 22250 and worst time 300
            /// with 0; the moves group pairs 26 with 12750 and 100 with 0.
            /// </summary>
            public const int BestTimeBonusInput = 25;
            public const int WorstTimeBonusInput = 300;
            public const int BestTimeBonusOutput = 22250;
            public const int WorstTimeBonusOutput = 0;

            public const int BestMovesBonusInput = 26;
            public const int WorstMovesBonusInput = 100;
            public const int BestMovesBonusOutput = 12750;
            public const int WorstMovesBonusOutput = 0;

            public const int MaxPossibleScore = 63600;
            /// <summary>
            /// Seven values falling from 10000 to 500, which sum to 23000. Unlike the constants,
            /// this is a mutable static list, so any code that reaches it can change its contents
            /// at run time.
            /// </summary>
            public static List<int> RowsScores = new List<int> { 10000, 5000, 3000,
                2000, 1500, 1000, 500 };
        }

        #endregion

        public class Achievements
        {
            /// <summary>
            /// These strings are achievement ids. SpiderStatisticsManager passes the same literal
            /// text, such as "First Win", "Champion" and "Novice", directly rather than through
            /// these constants, so an edit here does not reach those calls.
            /// </summary>
            public const string FirstWin = "First Win";
            public const string Beginner = "Beginner";
            public const string Amateur = "Amateur";
            public const string Professional = "Professional";
            public const string Expert = "Expert";
            public const string Legend = "Legend";
            public const string Adept = "Adept";
            public const string Guru = "Guru";
            public const string Champion = "Champion";
            public const string Failure = "Failure";

            public const string Share = "Share the Fun";
            public const string LongRun = "Long Run";
            public const string HotStreak = "Hot Streak";
            public const string Control = "Control the Sequence";
            public const string ChainMaster = "Chain Master";
            public const string KingOrder = "King of the Order";

            public const string Novice = "Novice";
            public const string Competent = "Competent";
            public const string Veteran = "Veteran";
            public const string Doyen = "Doyen";
            public const string SmartGuy = "Smart Guy";
            public const string CleverMan = "Clever Man";
            public const string Dominator = "Dominator";
            public const string HallFame = "Hall of the Fame";

            public const string QuickThinker = "Quick Thinker";
            public const string FullBlast = "Full Blast";

            public const string RaceAgainst = "Race Against Time";
            public const string WarpSpeed = "Warp Speed";
        }

        public static class Settings
        {
            /// <summary>
            /// TriPeaksGameSettings reads and writes several of these keys through
            /// SettingsResolver. The string itself is the stored key, so changing it leaves values
            /// saved under the old string unread.
            /// </summary>
            public const string RightHandOn = "RightHandOn";
            public const string StockRuns = "StockRuns";

            public const string ClearAllMode = "ClearAllMode";

            public const string PyramidMode = "PyramidMode";

            public const string AnimationDisabled = "AnimationDisabled";
            public const string AutoHintOn = "AutoHintOn";
            /// <summary>
            /// The constant names and the stored text differ here: CardBackType is stored as
            /// CardBackStyle, and CardFaceType as CardFaceStyle.
            /// </summary>
            public const string CardBackType = "CardBackStyle";
            public const string CardFaceType = "CardFaceStyle";
            /// <summary>
            /// Unlike the other keys, this stored text carries a TriPeaks prefix.
            /// </summary>
            public const string PreviousCardsOrder = "TriPeaksPreviousCardsOrder";
            public const string BackgroundSize = "BackgroundSize";

            public const string IsNewVersionFirstLoad = "IsNewVersionFirstLoad";
            public const string SubscribeToDailyPushNotification = "SubscribeToDailyPushNotification";
            public const string LastPlayedDailyDealDate = "LastPlayedDailyDealDate";

            /// <summary>
            /// Built once, when the class is first used, with ES2's File save location.
            /// </summary>
            public static ES2Settings DefaultSettings = new ES2Settings(ES2Settings.SaveLocation.File);
        }

        

        public static class Animations
        {
            public const float DelayBetweenCards = 0.02f;
            public const float MatchDuration = 0.75f;
            public const int MatchRotationCount = 5;
            public const float JumpPower = 5f;
            public const float DelayBetweenCardsInRecycle = 0.04f;

            public const float JumpDuration = 0.5f;
            public const float HintDuration = 0.4f;
            public const float JumpScaleDuration = 0.2f;
        }

        public static class Leaderboards
        {
            public const string HighScore = "High Score";
            public const string TotalWins = "Total Wins";
            public const string BestTime = "Best Time";
            public const string MostWins = "Most Wins In A Row";
            public const int TimeMultiplier = 1000;
        }
    }
}
