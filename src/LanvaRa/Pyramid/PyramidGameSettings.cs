/*
 * Exposes each Pyramid setting as a static property that reads through SettingsResolver, with a
 * default for when nothing is stored, and writes back through it. Enums are stored as their int
 * values and cast back on read, so renumbering an enum changes what the stored numbers mean. Some
 * setters also call ServiceManager.Communicator after storing the value.
 */
using LanvaRa.Common;
using System.Collections.Generic;


namespace LanvaRa.Pyramid
{
    /// <summary>
    /// Establishes the settings properties that are accessible to Pyramid
    /// at runtime. They are retrieved from the settings store, falling back
    /// to a default value if they have not been saved yet.
    /// </summary>
    public static class PyramidGameSettings
    {
        // Pyramid-specific settings:

        public static bool RightHandOn
        {
            get
            {
                return SettingsResolver.GetSetting<bool>("RightHandOn", true);
            }
            set
            {
                SettingsResolver.SetSetting<bool>("RightHandOn", value);
                // LeftHanded is called whichever value was set.
                ServiceManager.Communicator.LeftHanded();
            }
        }

        public static PyramidStockRuns PyramidStockRuns
        {
            get
            {
                // When nothing is stored, 5 is cast to PyramidStockRuns.
                // PyramidSendWinningDealToServer also uses this int value, subtracting the runs
                // left from it.
                return (PyramidStockRuns)SettingsResolver.GetSetting<int>("StockRuns", 5);
            }
            set
            {
                SettingsResolver.SetSetting<int>("StockRuns", (int)value);
            }
        }

        public static bool ClearAllMode
        {
            get
            {
                return SettingsResolver.GetSetting<bool>("ClearAllMode", false);
            }
            set
            {
                SettingsResolver.SetSetting<bool>("ClearAllMode", value);
            }
        }

        public static PyramidMode PyramidMode
        {
            get
            {
                // The default 0 is whichever PyramidMode member has that value.
                return (PyramidMode)SettingsResolver.GetSetting<int>("PyramidMode", 0);
            }
            set
            {
                SettingsResolver.SetSetting<int>("PyramidMode", (int)value);
            }
        }

        public static bool IsAnimationDisabled
        {
            get
            {
                return SettingsResolver.GetSetting<bool>("AnimationDisabled", false);
            }
            set
            {
                SettingsResolver.SetSetting<bool>("AnimationDisabled", value);
                // The value is stored before SetAnimation is called.
                ServiceManager.Communicator.SetAnimation();
            }
        }

        public static string LastPlayedDailyDealDate
        {
            get
            {
                // Returns string.Empty when no date has been stored.
                return SettingsResolver.GetSetting<string>("LastPlayedDailyDealDate", string.Empty);
            }
            set
            {
                SettingsResolver.SetSetting<string>("LastPlayedDailyDealDate", value);
            }
        }

        public static bool AutoHintOn
        {
            get
            {
                return SettingsResolver.GetSetting<bool>("AutoHintOn", true);
            }
            set
            {
                SettingsResolver.SetSetting<bool>("AutoHintOn", value);
            }
        }

        public static CardBackType CardBack
        {
            get
            {
                // Defaults to style 4 and is stored under "CardBackStyle".
                return (CardBackType)SettingsResolver.GetSetting<int>("CardBackStyle", 4);
            }
            set
            {
                SettingsResolver.SetSetting<int>("CardBackStyle", (int)value);
                // ChangeCardBack is called after the new style is stored.
                ServiceManager.Communicator.ChangeCardBack();
            }
        }

        public static List<int> PreviousCardsOrder
        {
            get
            {
                // Returns null when no order has been stored, so callers must check before using
                // the list.
                return SettingsResolver.GetSetting<List<int>>("PyramidPreviousCardsOrder", null);
            }
            set
            {
                SettingsResolver.SetSetting<List<int>>("PyramidPreviousCardsOrder", value);
            }
        }

        public static bool IsNewVersionFirstLoad
        {
            get
            {
                // Reads true until something stores false.
                return SettingsResolver.GetSetting<bool>("IsNewVersionFirstLoad", true);
            }
            set
            {
                SettingsResolver.SetSetting<bool>("IsNewVersionFirstLoad", value);
            }
        }

        public static bool SubscribeToDailyPushNotification
        {
            get
            {
                return SettingsResolver.GetSetting<bool>("SubscribeToDailyPushNotification", false);
            }
            set
            {
                SettingsResolver.SetSetting<bool>("SubscribeToDailyPushNotification", value);
            }
        }
    }
}
