/*
 * Push notification contract with a prompt flag, a prompt call and a daily deal subscription
 * toggle.
 */
namespace LanvaRa.Common
{
    public interface IOneSignalController
    {
        bool ShouldPromptForPushRegistration { get; }

        void PromptForPushRegistration();

        void SubscribeForDailyDealPushNotifications(bool isSubscribe);
    }
}
