/*
 * Contract for posting an integer score to a leaderboard identified by a string.
 */
namespace LanvaRa.Common
{
    public interface ILeaderboardsManager
    {
        void UpdateLeaderboard(string id, int score);
    }
}
