/*
 * Contract for reporting an integer count against an achievement identified by a string.
 */
namespace LanvaRa.Common
{
    public interface IAchievementsManager
    {
        void UpdateAchievement(string id, int count);
    }
}
