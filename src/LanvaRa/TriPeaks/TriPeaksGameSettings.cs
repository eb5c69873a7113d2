/*
 * Exposes TriPeaks settings as static properties that read and write through SettingsResolver.
 * Each property uses a key from TriPeaksConstants.Settings and its own default for when nothing is
 * stored. Nothing is cached, so every get goes to the resolver. The RightHandOn and
 * IsAnimationDisabled setters also notify ServiceManager.Communicator after storing the new value.
 */
using System.Collections.Generic;
using UnityEngine.UI.Extensions;
using LanvaRa.Common;

namespace LanvaRa.TriPeaks
{
    public static class TriPeaksGameSettings
    {
        public static bool RightHandOn
        {
            get
            {
                // Reads true when no value has been stored.
                return SettingsResolver.GetSetting(TriPeaksConstants.Settings.RightHandOn, true);
            }
            set
            {
                SettingsResolver.SetSetting(TriPeaksConstants.Settings.RightHandOn, value);
                // Called on every set, even when the value is unchanged, and only after the new
                // value has been stored.
                ServiceManager.Communicator.LeftHanded();
            }
        }

        public static bool IsAnimationDisabled
        {
            get
            {
                return SettingsResolver.GetSetting(TriPeaksConstants.Settings.AnimationDisabled, false);    
            }
            set
            {
                SettingsResolver.SetSetting(TriPeaksConstants.Settings.AnimationDisabled, value);
                ServiceManager.Communicator.SetAnimation();
            }
        }

        public static string LastPlayedDailyDealDate
        {
            get
            {
                // Reads as an empty string until a date is stored.
                return SettingsResolver.GetSetting(TriPeaksConstants.Settings.LastPlayedDailyDealDate, string.Empty);
            }
            set
            {
                SettingsResolver.SetSetting(TriPeaksConstants.Settings.LastPlayedDailyDealDate, value);
            }
        }
        
        public static bool AutoHintOn
        {
            get
            {
                return SettingsResolver.GetSetting(TriPeaksConstants.Settings.AutoHintOn, true);
            }
            set
            {
                SettingsResolver.SetSetting(TriPeaksConstants.Settings.AutoHintOn, value);
            }
        }
        
        public static List<int> PreviousCardsOrder
        {
            get
            {
                // Returns null when nothing is stored, so callers must check for null before using
                // the list.
                return SettingsResolver.GetSetting<List<int>>(TriPeaksConstants.Settings.PreviousCardsOrder, null);
            }
            set
            {
                SettingsResolver.SetSetting(TriPeaksConstants.Settings.PreviousCardsOrder, value);
            }
        }

        public static bool IsNewVersionFirstLoad
        {
            get
            {
                // Reads true until some code stores false.
                return SettingsResolver.GetSetting(TriPeaksConstants.Settings.IsNewVersionFirstLoad, true);
            }
            set
            {
                SettingsResolver.SetSetting(TriPeaksConstants.Settings.IsNewVersionFirstLoad, value);
            }
        }

        public static bool SubscribeToDailyPushNotification
        {
            get
            {
                return SettingsResolver.GetSetting(TriPeaksConstants.Settings.SubscribeToDailyPushNotification, false);
            }
            set
            {
                SettingsResolver.SetSetting(TriPeaksConstants.Settings.SubscribeToDailyPushNotification, value);
            }
        }
    }
}
