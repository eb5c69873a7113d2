using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
    /// <summary>
    /// Starts the OneSignal push SDK with the app id and project number from the project profile.
    /// It then adds or removes a "daily_deals" tag for the device. The prompt members report false
    /// and do nothing, so the SDK is the only thing that can ask for push permission.
    /// </summary>
    public class OneSignalController : MonoBehaviour, IOneSignalController
    {

        #region IOneSignalController implementation

        public bool ShouldPromptForPushRegistration
        {
            get
            {
                return false;
            }
        }

        public void PromptForPushRegistration()
        {
        }

        #endregion IOneSignalController implementation

        #region Fields

        private static OneSignal.NotificationOpened _handleNotificationCallback;

        [SerializeField]
        private int _eventsToPushRegistration = 3;

        #endregion Fields

        #region IOneSignalController implementation

        public void InitOneSignal(ProjectProfile profile, bool debugMode)
        {
            // Both the log level and the visual level are raised to INFO, and only in debug mode.
            if (debugMode)
            {
                OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.INFO, OneSignal.LOG_LEVEL.INFO);
            }

            // The builder registers the opened-notification handler and turns off display of
            // notifications that arrive while the app is in focus. The settings below are applied
            // before EndInit finishes the setup.
            OneSignal.UnityBuilder builder = OneSignal.StartInit(profile.OsAppId, profile.GoogleProjectNumber)
                                    .HandleNotificationOpened(HandleNotification)
                                    .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None);

            var settings = new Dictionary<string, bool>
            {
                { "kOSSettingsAutoPrompt", false },
                { "kOSSettingsInAppLaunchURL", true }
            };

            builder.Settings(settings)
                .EndInit();
        }

        public void SubscribeForDailyDealPushNotifications(bool isSubscribe)
        {
            // Subscribing sets the tag to "yes". Unsubscribing deletes the tag instead of writing
            // another value.
            if (isSubscribe)
            {
                OneSignal.SendTag("daily_deals", "yes");
            }
            else
            {
                OneSignal.DeleteTag("daily_deals");
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// This method is static, so it can be passed to the static builder call and needs no
        /// instance.
        /// </summary>
        private static void HandleNotification(OSNotificationOpenedResult result)
        {
            var payload = result.notification.payload;
        }

        #endregion
    }
}
