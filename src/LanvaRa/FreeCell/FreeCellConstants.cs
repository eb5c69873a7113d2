/*
 * Groups FreeCell string identifiers and numeric tuning values into nested static classes. These
 * hold achievement and leaderboard names, a card animation delay, a settings key and scoring
 * constants. Every member is a const, so its value is copied into callers when they are compiled,
 * and changing one means rebuilding any code that uses it.
 */
namespace LanvaRa.FreeCell
{
    public static class FreeCellConstants
    {
        public static class Achievements
        {
            public const string FirstWin = "First Win";
            public const string Beginner = "Beginner";
            public const string Amateur = "Amateur";
            public const string Professional = "Professional";
            public const string Novice = "Novice";
            public const string Competent = "Competent";
            public const string Veteran = "Veteran";
            public const string QuickThinker = "Quick Thinker";
            public const string FastAsLightning = "Fast As Lightning";
            public const string WarpSpeed = "Warp Speed";
            public const string Share = "Share the Fun";
        }

        public static class Animations
        {
            /// <summary>
            /// Delay of 0.02 per card, so ten cards in sequence add up to 0.2.
            /// </summary>
            public const float DelayBetweenCards = 0.02f;
        }

        public static class Leaderboards
        {
            public const string HighScore = "High Score";
            public const string BestTime = "Best Time";
            public const string TotalWins = "Total Wins";

            /// <summary>
            /// Multiplying a time of 12.5 by this value gives 12500.
            /// </summary>
            public const int TimeMultiplier = 1000;
        }

        public static class Settings
        {
            /// <summary>
            /// Settings key string under which the previous card order is named.
            /// </summary>
            public const string PreviousCardsOrder = "FreeCellPreviousCardsOrder";
        }

        public static class Solitaire
        {
            /// <summary>
            /// Scoring points per card sent to a foundation, alongside the undo penalty and time
            /// bonus below.
            /// </summary>
            public const int CardToFoundation = 10;
            public const int UndoPenalty = 5;
            public const int TimeBonus = 1000000;
            /// <summary>
            /// MaxMoves is four times MinMoves, since 208 = 4 × 52, and 52 equals a full deck's
            /// card count.
            /// </summary>
            public const int MinMoves = 52;
            public const int MaxMoves = 208;
            /// <summary>
            /// Bonus bounds run from 100000 at the top down to 0 at the bottom.
            /// </summary>
            public const int MaxMovesBonus = 100000;
            public const int MinMovesBonus = 0;
        }
    }
}
