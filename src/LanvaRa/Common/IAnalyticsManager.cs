/*
 * Contract for analytics logging that covers a prebuilt event, a single event name with one
 * parameter and value, achievement unlocks, share results and a level number.
 */
namespace LanvaRa.Common
{
    public interface IAnalyticsManager
    {
        void LogEvent(AnalyticsEvent analyticsEvent);

        void LogEvent(string eventName, string parameterName, string parameterValue);

        void LogAchievementUnlock(string id);

        void LogShareResult();

        void LogFacebookLevelAchieved(int level);
    }
}
