/*
 * Wraps the stored Klondike settings as static properties over SettingsResolver. Each property
 * reads with a default when its key is absent and writes straight back; a few setters also notify
 * the communicator. Deal numbers are created on first read and wrapped into range on write. Game
 * statistics are stored as one value per field, under keys such as Draw1GamesWon. Reading builds a
 * GameStatistics from those keys, and writing compares with a cached copy and stores only the
 * fields that changed.
 */
using System.Collections.Generic;
using UnityEngine;
using LanvaRa.Common;

namespace LanvaRa.Klondike
{
	public static class KlondikeGameSettings
	{
		#region Game Settings

		public static bool IsLeftHanded
		{
			// Right-handed unless set.
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.LeftHanded, false); }
			set
			{
				SettingsResolver.SetSetting(KlondikeConstants.Settings.LeftHanded, value);
				// The communicator is told after the value is stored.
				ServiceManager.Communicator.LeftHanded();
			}
		}

		public static List<int> PreviousCardsOrder
		{
			// Null when no order has been stored; the engine then keeps its in-memory order.
			get { return SettingsResolver.GetSetting<List<int>>(KlondikeConstants.Settings.PreviousCardsOrder, null); }
			set { SettingsResolver.SetSetting<List<int>>(KlondikeConstants.Settings.PreviousCardsOrder, value); }
		}

		public static bool IsAnimationDisabled
		{
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.AnimationDisabled, false); }
			set
			{
				SettingsResolver.SetSetting(KlondikeConstants.Settings.AnimationDisabled, value);
				// Stores first, then tells the communicator to apply the animation setting.
				ServiceManager.Communicator.SetAnimation();
			}
		}

		public static bool SubscribeToDailyPushNotification
		{
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.SubscribeToDailyPushNotification, false); }
			set
			{
				SettingsResolver.SetSetting(KlondikeConstants.Settings.SubscribeToDailyPushNotification, value);
			}
		}

		public static bool IsDrawOne
		{
			// Draw one is the default mode.
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.IsDrawOne, true); }
			set
			{
				SettingsResolver.SetSetting(KlondikeConstants.Settings.IsDrawOne, value);
			}
		}

		public static bool IsVegasMode
		{
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.IsVegasMode, false); }
			set
			{
				SettingsResolver.SetSetting(KlondikeConstants.Settings.IsVegasMode, value);
			}
		}

		public static bool IsVegasCumulative
		{
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.IsVegasCumulative, false); }
			set
			{
				SettingsResolver.SetSetting(KlondikeConstants.Settings.IsVegasCumulative, value);
			}
		}

		public static string GameID
		{
			// An empty ID means the statistics are not shared; the statistics manager synchronizes
			// only when an ID is set.
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.GameID, string.Empty); }
			set { SettingsResolver.SetSetting(KlondikeConstants.Settings.GameID, value); }
		}

		public static int DrawOneDealNumber
		{
			get
			{
				// IsExist tells a stored 0 from a missing key, so a stored deal number of 0 is
				// kept.
				if (SettingsResolver.IsExist(KlondikeConstants.Settings.DrawOneDealNumber))
				{
					return SettingsResolver.GetSetting(KlondikeConstants.Settings.DrawOneDealNumber, 0);
				}

				// The first read picks a random number from 0 to 444999 and stores it, so later
				// reads return the same number until it is set.
				int number = Random.Range(0, KlondikeConstants.Settings.MaxDrawOneDealNumber);
				SettingsResolver.SetSetting(KlondikeConstants.Settings.DrawOneDealNumber, number);
				return number;
			}
			
			set
			{
				// One wrap and then a clamp: 445003 becomes 3, -5 becomes 0, and 900000 becomes
				// 455000, then is clamped to 445000.
				if(value >= KlondikeConstants.Settings.MaxDrawOneDealNumber)
				{
					value -= KlondikeConstants.Settings.MaxDrawOneDealNumber;
				}
				value = Mathf.Clamp(value, 0, KlondikeConstants.Settings.MaxDrawOneDealNumber);
				SettingsResolver.SetSetting(KlondikeConstants.Settings.DrawOneDealNumber, value);
			}
		}

		public static int DrawThreeDealNumber
		{
			get
			{
				// Draw three keeps its own number under its own key, with the same rules.
				if (SettingsResolver.IsExist(KlondikeConstants.Settings.DrawThreeDealNumber))
				{
					return SettingsResolver.GetSetting(KlondikeConstants.Settings.DrawThreeDealNumber, 0);
				}

				int number = Random.Range(0, KlondikeConstants.Settings.MaxDrawThreeDealNumber);
				SettingsResolver.SetSetting(KlondikeConstants.Settings.DrawThreeDealNumber, number);
				return number;
			}
			
			set
			{
				if(value >= KlondikeConstants.Settings.MaxDrawThreeDealNumber)
				{
					value -= KlondikeConstants.Settings.MaxDrawThreeDealNumber;
				}
				value = Mathf.Clamp(value, 0, KlondikeConstants.Settings.MaxDrawThreeDealNumber);
				SettingsResolver.SetSetting(KlondikeConstants.Settings.DrawThreeDealNumber, value);
			}
		}

		public static string DrawOneStats
		{
			// An empty string when nothing is stored.
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.DrawOneStats, string.Empty); }
			set { SettingsResolver.SetSetting(KlondikeConstants.Settings.DrawOneStats, value); }
		}

		public static string DrawThreeStats
		{
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.DrawThreeStats, string.Empty); }
			set { SettingsResolver.SetSetting(KlondikeConstants.Settings.DrawThreeStats, value); }
		}

		public static string LocalStatisticsSnapshot
		{
			get { return SettingsResolver.GetSetting(KlondikeConstants.Settings.LocalStatisticsSnapshot, string.Empty); }
			set { SettingsResolver.SetSetting(KlondikeConstants.Settings.LocalStatisticsSnapshot, value); }
		}

		// для перехода на статистику в JSON формате
		
		private static GameStatistics _drawOneStatistics = null;
		/// <summary>
		/// Cached copies of the statistics last read or written, which SetStatistics compares
		/// against to skip unchanged fields.
		/// </summary>
		private static GameStatistics _drawThreeStatistics;

		public static bool isHaveDrawOneStatistics
		{
			get
			{
				// A stored total-games key marks draw-one statistics as already in the per-field
				// format; LoadData uses this to decide whether to convert an old file.
				return SettingsResolver.IsExist("Draw1TotalGamesPlayed");
			}
		}
		
		public static bool isHaveDrawThreeStatistics
		{
			get
			{
				return SettingsResolver.IsExist("Draw3TotalGamesPlayed");
			}
		}

		public static GameStatistics DrawOneStatistics
		{
			get
			{
				// Each read refreshes the cache from storage, then reads storage again for the
				// value it returns.
				_drawOneStatistics = GetStatistics("Draw1");

				return GetStatistics("Draw1");
			}

			set
			{
				// Writes go through SetStatistics, which stores only the fields that changed.
				SetStatistics("Draw1", value);
			}
		}
		
		public static GameStatistics DrawThreeStatistics
		{
			get
			{
				_drawThreeStatistics = GetStatistics("Draw3");

				return GetStatistics("Draw3");
			}

			set
			{
				SetStatistics("Draw3", value);
			}
		}

		static GameStatistics GetStatistics(string name)
		{
			// Keys join the record's name and the field name, for example Draw1GamesWon when the
			// name is Draw1; a missing key reads as 0.
			GameStatistics result = GameStatistics.GetEmptyStatistics(name);
			result.TotalGamesPlayed = GetStatisticsIntField(result.Name + "TotalGamesPlayed");
			result.GamesWon = GetStatisticsIntField(result.Name + "GamesWon");
			result.GamesLost = GetStatisticsIntField(result.Name + "GamesLost");
			result.ShortestWinningTime = GetStatisticsFloatField(result.Name + "ShortestWinningTime");
			result.LongestWinningTime = GetStatisticsFloatField(result.Name + "LongestWinningTime");
			result.CumulativeWinningTime = GetStatisticsFloatField(result.Name + "CumulativeWinningTime");
			result.AverageWinningTime = GetStatisticsFloatField(result.Name + "AverageWinningTime");
			result.LeastWinningMoves = GetStatisticsIntField(result.Name + "LeastWinningMoves");
			result.MostWinningMoves = GetStatisticsIntField(result.Name + "MostWinningMoves");
			result.CumulativeWinningMoves = GetStatisticsIntField(result.Name + "CumulativeWinningMoves");
			result.AverageWinningMoves = GetStatisticsIntField(result.Name + "AverageWinningMoves");
			result.HighStandardScore = GetStatisticsIntField(result.Name + "HighStandardScore");
			result.HighVegasScore = GetStatisticsIntField(result.Name + "HighVegasScore");
			result.CurrentCumulativeVegasScore = GetStatisticsIntField(result.Name + "CurrentCumulativeVegasScore");
			result.HighCumulativeVegasScore = GetStatisticsIntField(result.Name + "HighCumulativeVegasScore");
			result.CurrentWinningStreak = GetStatisticsIntField(result.Name + "CurrentWinningStreak");
			result.LongestWinningStreak = GetStatisticsIntField(result.Name + "LongestWinningStreak");
			result.CurrentLosingStreak = GetStatisticsIntField(result.Name + "CurrentLosingStreak");
			result.LongestLosingStreak = GetStatisticsIntField(result.Name + "LongestLosingStreak");
			return result;
		}

		// Set method
		static void SetStatistics(string name, GameStatistics value)
		{
			// Any name other than Draw1 is treated as draw three.
			if (name == "Draw1")
			{
				// On a first write the cache is filled from storage, so the comparisons start from
				// what is stored.
				if (_drawOneStatistics == null)
				{
					_drawOneStatistics = GetStatistics("Draw1");
				}
			}
			else
			{
				if (_drawThreeStatistics == null)
				{
					_drawThreeStatistics = GetStatistics("Draw3");
				}
			}

			// Example: if only GamesWon changed, from 4 to 5, then only the Draw1GamesWon key is
			// written.
			GameStatistics old = name == "Draw1" ? _drawOneStatistics : _drawThreeStatistics;
			
			// Update Statictics
			if(value.TotalGamesPlayed != old.TotalGamesPlayed)
			{
				SetStatisticsField(old.Name + "TotalGamesPlayed", value.TotalGamesPlayed);
				// The cache takes each new value, so the next write compares against what was
				// stored last.
				old.TotalGamesPlayed = value.TotalGamesPlayed;
			}

			if(value.GamesWon != old.GamesWon)
			{
				SetStatisticsField(old.Name + "GamesWon", value.GamesWon);
				old.GamesWon = value.GamesWon;
			}

			if(value.GamesLost != old.GamesLost)
			{
				SetStatisticsField(old.Name + "GamesLost", value.GamesLost);
				old.GamesLost = value.GamesLost;
			}

			if(value.ShortestWinningTime != old.ShortestWinningTime)
			{
				SetStatisticsField(old.Name + "ShortestWinningTime", value.ShortestWinningTime);
				old.ShortestWinningTime = value.ShortestWinningTime;
			}

			if(value.LongestWinningTime != old.LongestWinningTime)
			{
				SetStatisticsField(old.Name + "LongestWinningTime", value.LongestWinningTime);
				old.LongestWinningTime = value.LongestWinningTime;
			}

			if(value.CumulativeWinningTime != old.CumulativeWinningTime)
			{
				SetStatisticsField(old.Name + "CumulativeWinningTime", value.CumulativeWinningTime);
				old.CumulativeWinningTime = value.CumulativeWinningTime;
			}

			if(value.AverageWinningTime != old.AverageWinningTime)
			{
				SetStatisticsField(old.Name + "AverageWinningTime", value.AverageWinningTime);
				old.AverageWinningTime = value.AverageWinningTime;
			}

			if(value.LeastWinningMoves != old.LeastWinningMoves)
			{
				SetStatisticsField(old.Name + "LeastWinningMoves", value.LeastWinningMoves);
				old.LeastWinningMoves = value.LeastWinningMoves;
			}

			if(value.MostWinningMoves != old.MostWinningMoves)
			{
				SetStatisticsField(old.Name + "MostWinningMoves", value.MostWinningMoves);
				old.MostWinningMoves = value.MostWinningMoves;
			}

			if(value.CumulativeWinningMoves != old.CumulativeWinningMoves)
			{
				SetStatisticsField(old.Name + "CumulativeWinningMoves", value.CumulativeWinningMoves);
				old.CumulativeWinningMoves = value.CumulativeWinningMoves;
			}

			if(value.AverageWinningMoves != old.AverageWinningMoves)
			{
				SetStatisticsField(old.Name + "AverageWinningMoves", value.AverageWinningMoves);
				old.AverageWinningMoves = value.AverageWinningMoves;
			}

			if(value.HighStandardScore != old.HighStandardScore)
			{
				SetStatisticsField(old.Name + "HighStandardScore", value.HighStandardScore);
				old.HighStandardScore = value.HighStandardScore;
			}

			if(value.HighVegasScore != old.HighVegasScore)
			{
				SetStatisticsField(old.Name + "HighVegasScore", value.HighVegasScore);
				old.HighVegasScore = value.HighVegasScore;
			}

			if(value.CurrentCumulativeVegasScore != old.CurrentCumulativeVegasScore)
			{
				SetStatisticsField(old.Name + "CurrentCumulativeVegasScore", value.CurrentCumulativeVegasScore);
				old.CurrentCumulativeVegasScore = value.CurrentCumulativeVegasScore;
			}

			if(value.HighCumulativeVegasScore != old.HighCumulativeVegasScore)
			{
				SetStatisticsField(old.Name + "HighCumulativeVegasScore", value.HighCumulativeVegasScore);
				old.HighCumulativeVegasScore = value.HighCumulativeVegasScore;
			}

			if(value.CurrentWinningStreak != old.CurrentWinningStreak)
			{
				SetStatisticsField(old.Name + "CurrentWinningStreak", value.CurrentWinningStreak);
				old.CurrentWinningStreak = value.CurrentWinningStreak;
			}

			if(value.LongestWinningStreak != old.LongestWinningStreak)
			{
				SetStatisticsField(old.Name + "LongestWinningStreak", value.LongestWinningStreak);
				old.LongestWinningStreak = value.LongestWinningStreak;
			}

			if(value.CurrentLosingStreak != old.CurrentLosingStreak)
			{
				SetStatisticsField(old.Name + "CurrentLosingStreak", value.CurrentLosingStreak);
				old.CurrentLosingStreak = value.CurrentLosingStreak;
			}

			if(value.LongestLosingStreak != old.LongestLosingStreak)
			{
				SetStatisticsField(old.Name + "LongestLosingStreak", value.LongestLosingStreak);
				old.LongestLosingStreak = value.LongestLosingStreak;
			}
		}
		
		// Statistics Methods
		static int GetStatisticsIntField(string name)
		{
			// A missing key reads as 0. Int fields use the int overload and float fields the float
			// one, so each key keeps a single type.
			return SettingsResolver.GetSetting(name, 0);
		}
		
		static float GetStatisticsFloatField(string name)
		{
			return SettingsResolver.GetSetting(name, 0.0f);
		}

		/// <summary>
		/// The int and float overloads store under the same types the reads above expect.
		/// </summary>
		static void SetStatisticsField(string name, int value)
		{
			SettingsResolver.SetSetting(name, value);
		}

		static void SetStatisticsField(string name, float value)
		{
			SettingsResolver.SetSetting(name, value);
		}
		
		#endregion
	}
}
