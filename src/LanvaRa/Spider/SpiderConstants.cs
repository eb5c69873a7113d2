/*
 * Groups the Spider game's fixed values: setting keys, achievement and leaderboard names,
 * animation timings, and the scoring and sorting-order numbers used by the engine and the deck
 * classes.
 */
using LanvaRa.Common;

namespace LanvaRa.Spider
{
    public static class SpiderConstants
    {
        public static class Settings
        {
            /// <summary>
            /// Keys under which SpiderGameSettings stores each option through SettingsResolver.
            /// </summary>
            public const string SuitCountMode = "SuitsCountsMode";
            public const string UnrestrictedDealOn = "UnrestrictedDealOn";
            public const string UnrestrictedUndoOn = "UnrestrictedUndoOn";
            public const string AutoHintOn = "AutoHintOn";
            public const string AnimationDisabled = "AnimationDisabled";
            public const string LeftHanded = "LeftHanded";
            public const string PreviousCardsOrder = "SpiderPreviousCardsOrder";
            public static ES2Settings DefaultSettings = new ES2Settings(ES2Settings.SaveLocation.File);
        }

        public static class Achievements
        {
            public const string FirstWin = "First Win";
            public const string Beginner = "Beginner";
            public const string Amateur = "Amateur";
            public const string Professional = "Professional";
            public const string Expert = "Expert";
            public const string Champion = "Champion";
            public const string Share = "Share the Fun";
            public const string Novice = "Novice";
            public const string Competent = "Competent";
            public const string Veteran = "Veteran";
        }

        public static class Animations
        {
            public const float MoveDuration = 0.25f;
            public const float SimulateDuration = 1f;
            public const int MaxSortingOrder = 10000;
            /// <summary>
            /// Seconds without a touch before the hint shows by itself.
            /// </summary>
            public const float HintAutoShow = 15f;
            public const float DelayBetweenCards = 0.03f;
            public const float DealOnePause = 0.02f;
            public const float WinMovePause = 0.1f;
        }

        public static class Leaderboards
        {
            public const string OneSuitWins = "One Suit Wins";
            public const string TwoSuitsWins = "Two Suits Wins";
            public const string FourSuitsWins = "Four Suits Wins";
            public const string OneSuitScore = "One Suit Score";
            public const string TwoSuitsScore = "Two Suits Score";
            public const string FourSuitsScore = "Four Suits Score";
        }

        public static class Solitaire
        {
            public const int CardToFoundation = 10;
            public const int MaxMoves = 208;
            public const int DeckCardsCount = 52;
            public const int CardRevealed = 10;
            /// <summary>
            /// Added when a run goes home; undoing that move takes back 130 plus UndoPenalty, 135
            /// in all.
            /// </summary>
            public const int FoundationCompleted = 130;
            public const int UndoPenalty = 5;
            /// <summary>
            /// Charged when a dealt row is undone, in place of UndoPenalty.
            /// </summary>
            public const int UndoFromStockPenalty = 100;
            /// <summary>
            /// Divided by the whole seconds played, at least 1: a 500 s game gives a time bonus of
            /// 2000.
            /// </summary>
            public const int TimeBonus = 1000000;
            /// <summary>
            /// In WinBonus the move range from 51 to the suit mode's maximum is paired with the
            /// bonus range from MaxMovesBonus down to MinMovesBonus.
            /// </summary>
            public const int MinMoves = 51;
            public const int MaxMovesOneSuit = 150;
            public const int MaxMovesTwoSuits = 300;
            public const int MaxMovesFourSuits = 500;
            public const int MaxMovesBonus = 10000;
            public const int MinMovesBonus = 0;
            /// <summary>
            /// Sorting-order band size: foundation i starts at 1000 times (i + 1), while extra row
            /// i is pushed down by 1000 times i.
            /// </summary>
            public const int FoundationMaxSortingOrder = 1000;
            public const int DealOneMaxSortingOrder = 1000;
        }
    }
}
