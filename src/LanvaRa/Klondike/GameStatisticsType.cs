/*
 * Klondike statistic kinds, seventeen values starting with TotalGamesPlayed at 0. They cover game
 * counts, shortest, longest and average winning times and moves, high scores per scoring mode, and
 * winning and losing streaks.
 */
namespace LanvaRa.Klondike
{
    public enum GameStatisticsType
    {
        TotalGamesPlayed,
        GamesWon,
        GamesLost,
        ShortestWinningTime,
        LongestWinningTime,
        AverageWinningTime,
        LeastWinningMoves,
        MostWinningMoves,
        AverageWinningMoves,
        HighStandardScore,
        HighVegasScore,
        CurrentCumulativeVegasScore,
        HighCumulativeVegasScore,
        CurrentWinningStreak,
        LongestWinningStreak,
        CurrentLosingStreak,
        LongestLosingStreak
    }
}
