/*
 * Exposes persistent game settings as static typed properties, each reading and writing one key
 * through SettingsResolver, with a default used when nothing is stored. Enum values are stored as
 * ints. Several setters save first and then notify ServiceManager.Communicator, so a handler that
 * reads the property gets the new value. CardBack keeps no key here, and the orientation setter
 * applies the new mode to the screen at once.
 */
using UnityEngine;

namespace LanvaRa.Common
{
    public static class GameSettings
    {
        /// <summary>
        /// Is first load
        /// </summary>
        public static bool IsFirstLoad
        {
            // Reads true until a value has been written.
            get { return SettingsResolver.GetSetting<bool>("FirstLoad", true); }
            set { SettingsResolver.SetSetting<bool>("FirstLoad", value); }
        }

		/// <summary>
		/// Is Sound on
		/// </summary>
		public static bool IsSoundOn
		{
			get { return SettingsResolver.GetSetting<bool>("SoundOn", true); }
			set { SettingsResolver.SetSetting<bool>("SoundOn", value); }
		}

        /// <summary>
        /// Winning games count
        /// </summary>
        public static int WinCount
        {
            get { return SettingsResolver.GetSetting<int>("WinCount", 0); }
            set { SettingsResolver.SetSetting<int>("WinCount", value); }
        }

        /// <summary>
        /// Get Card Face
        /// </summary>
        public static CardFaceType CardFace
        {
            get 
            {
                // The key is looked up in both stores first, so a missing key yields Face_1
                // without a load.
                if (SettingsResolver.IsExist("CardFaceStyle"))
                    return (CardFaceType)SettingsResolver.GetSetting<int>("CardFaceStyle", (int)CardFaceType.Face_1);

                return CardFaceType.Face_1;
            }

            set
            {
                SettingsResolver.SetSetting<int>("CardFaceStyle", (int)value);
				ServiceManager.Communicator.ChangeCardFace();
			}
        }

		/// <summary>
		/// Get Card Back: the one value the cards and the splash show, kept by the Pyramid settings.
		/// </summary>
		public static CardBackType CardBack
		{
			// No key of its own: getter and setter both go through the Pyramid settings, so the
			// two values always agree.
			get { return Pyramid.PyramidGameSettings.CardBack; }

			set
			{
				Pyramid.PyramidGameSettings.CardBack = value;
			}
		}

		/// <summary>
		/// Get background type
		/// </summary>
		public static BackgroundType Background
        {
            // Stored as an int; Back_4 when nothing is saved.
            get { return (BackgroundType)SettingsResolver.GetSetting<int>("Background", (int)BackgroundType.Back_4); }

            set
            {
                SettingsResolver.SetSetting<int>("Background", (int)value);
                ServiceManager.Communicator.ChangeBackgroundType();
            }
        }

        /// <summary>
        /// Is Auto Complete on
        /// </summary>
        public static bool IsAutoCompleteOn
        {
            get { return SettingsResolver.GetSetting<bool>("AutoCompleteOn", true); }
            set { SettingsResolver.SetSetting<bool>("AutoCompleteOn", value); }
        }

        /// <summary>
        /// Is Highlight card on
        /// </summary>
        public static bool IsCardHighlightingOn
        {
            get { return SettingsResolver.GetSetting<bool>("CardHighlightingOn", true); }

            set
            {
                SettingsResolver.SetSetting<bool>("CardHighlightingOn", value);
				ServiceManager.Communicator.CardHighlight();
            }
        }

		/// <summary>
		/// Is Timer/Moves on for game
		/// </summary>
		public static bool IsTimeMovesOn
		{
			get { return SettingsResolver.GetSetting<bool>("TimeMovesOn", true); }

			set
			{
				SettingsResolver.SetSetting<bool>("TimeMovesOn", value);
				ServiceManager.Communicator.ChangeTimeMoves();
			}
		}

		/// <summary>
		/// Is there was message to registration for push notifications
		/// </summary>
		public static bool HasPromptedForPushRegistration
        {
            // The type is inferred from the default, so this stores a bool.
            get { return SettingsResolver.GetSetting("PromptedPushRegistration", false); }
            set { SettingsResolver.SetSetting("PromptedPushRegistration", value); }
        }

        /// <summary>
        /// Current cards deal state
        /// </summary>
        public static string GameCardsState
        {
            // Empty string when nothing is saved; DeleteGameCardsState removes the key from both
            // stores, so this reads empty again.
            get { return SettingsResolver.GetSetting("GameCardsState", string.Empty); }
            set { SettingsResolver.SetSetting("GameCardsState", value); }
        }

        public static string TestGameCardsState
        {
            // Kept under its own key, apart from GameCardsState.
            get { return SettingsResolver.GetSetting("TestGameCardsState", string.Empty); }
            set { SettingsResolver.SetSetting("TestGameCardsState", value); }
        }

        /// <summary>
        /// Delete current cards deal state
        /// </summary>
        public static void DeleteGameCardsState()
        {
            SettingsResolver.DeleteSetting("GameCardsState");
        }

		public static int SessionCount
		{
			get { return SettingsResolver.GetSetting<int>("SessionCount", 0); }
			set { SettingsResolver.SetSetting<int>("SessionCount", value); }
		}

		/// <summary>
		/// OrientationType
		/// </summary>
		public static OrientationType OrientationType
		{
			// Stored under the RotationMode key; the setter saves and then applies the mode to the
			// screen.
			get { return (OrientationType)SettingsResolver.GetSetting<int>("RotationMode", (int)OrientationType.Portrait); }
			set
			{
				SettingsResolver.SetSetting<int>("RotationMode", (int)value);

				SetAutorotationParams(value);
			}
		}

		/// <summary>
		/// Portrait maps to Portrait and Landscape to LandscapeLeft; Auto and any other value allow
		/// auto rotation.
		/// </summary>
		public static void SetAutorotationParams(OrientationType orientationType)
		{
			ScreenOrientation screenOrientation;

			switch (orientationType)
			{
				case OrientationType.Portrait:
					screenOrientation = ScreenOrientation.Portrait;
					break;
				case OrientationType.Landscape:
					screenOrientation = ScreenOrientation.LandscapeLeft;
					break;
				case OrientationType.Auto:
					screenOrientation = ScreenOrientation.AutoRotation;
					break;
				default:
					screenOrientation = ScreenOrientation.AutoRotation;
					break;
			}

			Screen.orientation = screenOrientation;
		}

		/// <summary>
		/// Coroutine that reassigns the orientation once per frame until Screen.orientation reports
		/// the target, then logs it; it ends at once if the screen is already there.
		/// </summary>
		private static System.Collections.IEnumerator ChangeOrientation(ScreenOrientation target)
		{
			bool completed = (Screen.orientation == target);

			while (!completed)
			{
				Screen.orientation = target;
				completed = (Screen.orientation == target);
				yield return null;
			}

			Debug.Log("UnityEngine.Screen.orientation " + Screen.orientation);
		}
	}
}
