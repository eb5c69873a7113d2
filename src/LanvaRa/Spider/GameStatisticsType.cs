/*
 * Spider statistic kinds, fourteen values covering wins with and without undo, losses, formatted
 * rate and times, scores, moves and streaks.
 */
namespace LanvaRa.Spider
{
    public enum GameStatisticsType
    {
        TotalWins,
        TotalWinsWithoutUndo,
        TotalLosses,
        FormattedRate,
        HighScore,
        AverageScore,
        FormattedBestTime,
        FormattedAverageTime,
        FormattedWorstTime,
        LeastMoves,
        AverageMoves,
        MostMoves,
        StreakCurrent,
        StreakBest
    }
}
