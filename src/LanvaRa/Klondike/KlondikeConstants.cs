/*
 * Holds the fixed values the Klondike code shares: keys for stored settings, achievement and
 * leaderboard IDs, animation delays in seconds, and the scoring rules in points.
 */
using UnityEngine;

namespace LanvaRa.Klondike
{
	public static class KlondikeConstants
	{
		public static class Settings
		{
			/// <summary>
			/// Keys for stored settings; renaming one leaves any value stored under the old key
			/// unread.
			/// </summary>
			public const string IsDrawOne = "IsDrawOne";
			public const string IsVegasMode = "IsVegasMode";
			public const string IsVegasCumulative = "IsVegasCumulative";
			public const string AnimationDisabled = "AnimationDisabled";
			public const string SubscribeToDailyPushNotification = "SubscribeToDailyPushNotification";
			public const string LeftHanded = "LeftHanded";
			public const string PreviousCardsOrder = "PreviousCardsOrder";
			public const string DrawOneDealNumber = "DrawOneDealNumber";
			public const string DrawThreeDealNumber = "DrawThreeDealNumber";
			public const string GameID = "GameID";
			
			/// <summary>
			/// Deal numbers are drawn from 0 up to this value, with the value itself excluded from
			/// the draw.
			/// </summary>
			public const int MaxDrawOneDealNumber = 445000;
			public const int MaxDrawThreeDealNumber = 445000;
			
			public const string DrawOneStats = "DrawOneStats";
			public const string DrawThreeStats = "DrawThreeStats";

			public const string LocalStatisticsSnapshot = "LocalStatisticsSnapshot";

			/// <summary>
			/// Shared ES2 settings that save to a file.
			/// </summary>
			public static ES2Settings DefaultSettings = new ES2Settings(ES2Settings.SaveLocation.File);
		}

		public static class Achievements
		{
			/// <summary>
			/// Passed as IDs to the achievements manager, together with counts or scores.
			/// </summary>
			public const string FirstWin = "First Win";
			public const string Novice = "Novice";
			public const string Amateur = "Amateur";
			public const string Professional = "Professional";
			public const string Expert = "Expert";
			public const string Guru = "Guru";
			public const string BragAboutIt = "Brag About It";
			public const string VegasBaby = "Vegas Baby";
			public const string HighRoller = "High Roller";
			public const string Loser = "Loser";
			public const string Streak = "Streak";
			public const string QuickThinker = "Quick Thinker";
			public const string Smarty = "Smarty";
			public const string HighScore = "High Score";
			public const string Champ = "Champ";
			public const string Legend = "Legend";
		}
		
		public static class Animations
		{
			/// <summary>
			/// Seconds between dealt cards; autocomplete waits three of these per card.
			/// </summary>
			public const float DelayBetweenCards = 0.03f;
			public const float DrawThreeDelay = 0.05f;
		}

		public static class Leaderboards
		{
			public const string DrawOneWins = "DrawOneWins";
			public const string DrawOneHighStandard = "DrawOneHighStandard";
			public const string DrawOneHighVegasCumulative = "DrawOneHighVegasCumulative";
			public const string DrawOneBestTime = "DrawOneBestTime";
			
			public const string DrawThreeWins = "DrawThreeWins";
			public const string DrawThreeHighStandard = "DrawThreeHighStandard";
			public const string DrawThreeHighVegasCumulative = "DrawThreeHighVegasCumulative";
			public const string DrawThreeBestTime = "DrawThreeBestTime";

			/// <summary>
			/// Best times go to the leaderboards in thousandths of a second: a 95-second win is
			/// sent as 95000.
			/// </summary>
			public const int TimeMultiplier = 1000;
		}
		
		public static class Solitaire
		{
			// Score values
			public const int CardToFoundation = 10;
			public const int CardToTableau = 5;
			/// <summary>
			/// A card taken back from a foundation costs 15, more than the 10 it earned going up,
			/// so shuffling it back and forth loses points.
			/// </summary>
			public const int CardFromFoundation = -15;
			public const int OpenCardInTableau = 5;
			public const int UndoPenalty = 2;
			public const int TimePenalty = 2;
			/// <summary>
			/// Standard costs of a pass through the stock; undo and every ten seconds of play each
			/// cost 2.
			/// </summary>
			public const int PassDeckInDrawOneMode = -100;
			public const int PassDeckInDrawThreeMode = -20;
			/// <summary>
			/// Divided by the win time in seconds, with a floor of 30: a 70-second win earns 10000.
			/// </summary>
			public const int TimeBonus = 700000;
			/// <summary>
			/// At a standard win, 52 moves pair with the 100000 move bonus and 208 moves with 0.
			/// </summary>
			public const int MinMoves = 52;
			public const int MaxMoves = 208;
			public const int MaxMovesBonus = 100000;
			public const int MinMovesBonus = 0;
			
			// Vegas score
			public const int VegasAddToFoundationScore = 5;
			public const int VegasStartScore = -52;
		}
	}
}
