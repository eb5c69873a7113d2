/*
 * Groups the fixed values of Pyramid solitaire: score amounts, settings keys, the default ES2 save
 * settings, achievement and leaderboard names, and animation timings. The string values are what
 * get stored or sent. PyramidGameSettings reads and writes the settings using the same strings
 * written out as literals. PyramidStatisticsManager passes the achievement and leaderboard names
 * to the achievement and leaderboard managers.
 */
using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using System.Collections.Generic;


namespace LanvaRa.Pyramid
{
    // To help organize the lengthy set of constants used by Pyramid solitaire:
    public static class PyramidConstants
    {
        // Solitaire score calculations:
        public static class Solitaire
        {
            public const int DiscardPairBonus = 100;           // eliminating a pair
            public const int DiscardKingBonus = 200;           // eliminating a king

            public const int BestTimeBonusInput = 25;          // best time in seconds
            public const int WorstTimeBonusInput = 300;        // worst time in seconds
            public const int BestTimeBonusOutput = 22250;
            public const int WorstTimeBonusOutput = 0;

            public const int BestMovesBonusInput = 26;
            public const int WorstMovesBonusInput = 100;
            public const int BestMovesBonusOutput = 12750;
            public const int WorstMovesBonusOutput = 0;

            // Used for online submissions, this represents the best-case scenario
            public const int MaxPossibleScore = 63600;

            /// <summary>
            /// Seven values falling from 10000 to 500, which sum to 23000.
            /// </summary>
            public static List<int> RowsScores = new List<int>
            {
                10000,
                5000,
                3000,
                2000,
                1500,
                1000,
                500,
            };
        }

        // Game Settings:
        public static class Settings
        {
            /// <summary>
            /// The string values, not the constant names, are the stored keys.
            /// </summary>
            public const string RightHandOn = "RightHandOn";
            public const string StockRuns = "StockRuns";
            public const string ClearAllMode = "ClearAllMode";
            public const string PyramidMode = "PyramidMode";
            public const string AnimationDisabled = "AnimationDisabled";
            public const string AutoHintOn = "AutoHintOn";
            /// <summary>
            /// The key differs from the name here: CardBackType stores under "CardBackStyle", and
            /// PreviousCardsOrder below stores under "PyramidPreviousCardsOrder".
            /// </summary>
            public const string CardBackType = "CardBackStyle";
            public const string CardFaceType = "CardFaceStyle";
            public const string PreviousCardsOrder = "PyramidPreviousCardsOrder";
            public const string BackgroundSize = "BackgroundSize";
            public const string IsNewVersionFirstLoad = "IsNewVersionFirstLoad";
            public const string SubscribeToDailyPushNotification = "SubscribeToDailyPushNotification";
            public const string LastPlayedDailyDealDate = "LastPlayedDailyDealDate";

            /// <summary>
            /// Default ES2 settings that save to a file.
            /// </summary>
            public static ES2Settings DefaultSettings = new ES2Settings(ES2Settings.SaveLocation.File);
        }

        // Game Achievements:
        public static class Achievements
        {
            // Amount of wins achievements:
            public const string FirstWin = "First Win";
            /// <summary>
            /// Win-count achievements. PyramidStatisticsManager passes the total number of wins to
            /// each of them, including First Win.
            /// </summary>
            public const string Beginner = "Beginner";
            public const string Amateur = "Amateur";
            public const string Professional = "Professional";
            public const string Expert = "Expert";

            // Finish the win in specified seconds achievements:
            public const string QuickThinker = "Quick Thinker";
            /// <summary>
            /// The time achievements receive the winning time in whole seconds.
            /// </summary>
            public const string FastAsLightning = "Fast As Lightning";
            public const string WarpSpeed = "Warp Speed";

            // Finish the win in specified move achievements:
            public const string StepByStep = "Step By Step";
            /// <summary>
            /// The move achievements receive the winning move count.
            /// </summary>
            public const string Competent = "Competent";
            public const string MasterOfStrategy = "Master Of Strategy";

            public const string Share = "Share The Fun";
        }

        // Game Animations:
        public static class Animations
        {
            /// <summary>
            /// Animation timings and counts. Hints uses the separate hint text durations in
            /// Constants.Animations, not HintDuration.
            /// </summary>
            public const float DelayBetweenCards = 0.02f;
            public const float MatchDuration = 0.75f;
            public const int MatchRotationCount = 5;
            public const float JumpPower = 5f;
            public const float DelayBetweenCardsInRecycle = 0.04f;
            public const float JumpDuration = 0.5f;
            public const float HintDuration = 0.4f;
            public const float JumpScaleDuration = 0.2f;
        }

        /// <summary>
        /// Leaderboard names passed to UpdateLeaderboard by PyramidStatisticsManager.
        /// </summary>
        public static class Leaderboards
        {
            public const string HighScore = "High Score";
            public const string TotalWins = "Total Wins";
            public const string BestTime = "Best Time";
            public const string LeastMoves = "Least Moves";

            /// <summary>
            /// The elapsed time is multiplied by this before being truncated to int for the Best
            /// Time leaderboard, so 83.456 becomes 83456.
            /// </summary>
            public const int TimeMultiplier = 1000;
        }
    }
}
