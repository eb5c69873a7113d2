/*
 * Reads and writes the Spider options through SettingsResolver under the keys in
 * SpiderConstants.Settings, each getter supplying a default when nothing is stored: deal and undo
 * unrestricted, auto hints on, left-handed and animation off, no saved card order. Setting
 * left-handedness or animation also tells the Communicator, so the scene can react at once.
 */
using LanvaRa.Common;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Spider
{
    public static class SpiderGameSettings
    {
        public static SuitCountMode SuitCountMode
        {
            // Stored as an int and cast back; the default is the SuitCountMode value 1.
            get { return (SuitCountMode)SettingsResolver.GetSetting(SpiderConstants.Settings.SuitCountMode, 1); }
            set { SettingsResolver.SetSetting(SpiderConstants.Settings.SuitCountMode, (int)value); }
        }
        public static bool UnrestrictedDealOn
        {
            // The engine reads this and UnrestrictedUndoOn at each deal, so a change applies from
            // the next game.
            get { return SettingsResolver.GetSetting(SpiderConstants.Settings.UnrestrictedDealOn, true); }
            set { SettingsResolver.SetSetting(SpiderConstants.Settings.UnrestrictedDealOn, value); }
        }
        public static bool UnrestrictedUndoOn
        {
            get { return SettingsResolver.GetSetting(SpiderConstants.Settings.UnrestrictedUndoOn, true); }
            set { SettingsResolver.SetSetting(SpiderConstants.Settings.UnrestrictedUndoOn, value); }
        }
        public static bool AutoHintOn
        {
            get { return SettingsResolver.GetSetting(SpiderConstants.Settings.AutoHintOn, true); }
            set { SettingsResolver.SetSetting(SpiderConstants.Settings.AutoHintOn, value); }
        }
        public static bool IsLeftHanded
        {
            get { return SettingsResolver.GetSetting(SpiderConstants.Settings.LeftHanded, false); }
            set
            {
                SettingsResolver.SetSetting(SpiderConstants.Settings.LeftHanded, value);
                ServiceManager.Communicator.LeftHanded();
            }
        }
        public static List<int> PreviousCardsOrder
        {
            // Null when no order has been saved; the engine then keeps the order it already has.
            get { return SettingsResolver.GetSetting<List<int>>(SpiderConstants.Settings.PreviousCardsOrder, null); }
            set { SettingsResolver.SetSetting(SpiderConstants.Settings.PreviousCardsOrder, value); }
        }
        public static bool IsAnimationDisabled
        {
            get { return SettingsResolver.GetSetting(SpiderConstants.Settings.AnimationDisabled, false); }
            set
            {
                SettingsResolver.SetSetting(SpiderConstants.Settings.AnimationDisabled, value);
                ServiceManager.Communicator.SetAnimation();
            }
        }
    }
}
