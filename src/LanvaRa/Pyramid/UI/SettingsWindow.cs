/*
 * Shows the current card face, card back, background and language as icons and lets each be
 * changed through a picker window, logging analytics for changes and for the info and social
 * buttons. Each picker click fills the shared picker's items and selected index, subscribes a
 * handler and opens it; the handler removes its own subscription, applies the setting, logs it and
 * updates the icon. Card face differs: the icon follows the picker live, and a picker item's Index
 * can map a list position to a CardFaceType. Anchors follow orientation, and minimum text sizing
 * reruns on open, rotation, relocalization and language change.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace LanvaRa.Pyramid.UI
{
	using Common;
	using LanvaRa.UI;

	public class SettingsWindow : UIWindow
	{
		[SerializeField] Button _removeAdsButton;
		[SerializeField] Image _cardFaceIcon;
		[SerializeField] Image _cardBackIcon;
		[SerializeField] Image _flagIcon;
		[SerializeField] Image _backgroundTypeIcon;


		/// <summary>
		/// Each supplies the ordered PickerItems list, whose entries carry a settings icon, a Name
		/// for analytics and an optional Index.
		/// </summary>
		[SerializeField] PickerSettings _cardFacePickerSettings;
		[SerializeField] PickerSettings _cardBackPickerSettings;
		[SerializeField] PickerSettings _backgroundPickerSettings;
		[SerializeField] PickerSettings _flagsPickerSettings;

		[SerializeField] SettingsToggles _settingsToggles;

		[SerializeField] UIMinTextSize[] _textsForSetMin;

		/// <summary>
		/// Last PickerWindow used, kept so the handlers unsubscribe from the same instance they
		/// subscribed to.
		/// </summary>
		PickerWindow _pickerWindow;
		/// <summary>
		/// Filled lazily on the first SetAnchors call from this object's children.
		/// </summary>
		UILayoutElement[] _layoutElements;

		/// <summary>
		/// Anchor min/max pairs passed to every child UILayoutElement; the landscape defaults give
		/// a narrower band than the portrait ones.
		/// </summary>
		[SerializeField] float _landscapeAnchorMin = 0.15f;
		[SerializeField] float _landscapeAnchorMax = 0.85f;
		[SerializeField] float _portraitAnchorMin = 0.072f;
		[SerializeField] float _portraitAnchorMax = 0.928f;

		public override void Open(System.Action done)
		{
			// Pausing here is undone in Close, so opens and closes must pair up.
			ServiceManager.Communicator.Pause(true);
			base.Open(done);
			SetEqualTextSize();
		}

		public override void Close(System.Action done)
		{
			ServiceManager.Communicator.Pause(false);
			base.Close(done);
		}

		/// <summary>
		/// Card face uses GetCardFaceIndex because its list order may differ from the enum;
		/// background and card back use the enum value directly as the list position. The flag uses
		/// the current language's position in GetAllLanguages(true), so the flags list must follow
		/// that order. Remove-ads is shown only for free profiles.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			_settingsToggles.Init();
			_cardFaceIcon.sprite = _cardFacePickerSettings.PickerItems[GetCardFaceIndex()].SettingsIcon;
			_cardFaceIcon.SetNativeSize();
			_backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[(int)GameSettings.Background].SettingsIcon;
			_backgroundTypeIcon.SetNativeSize();
			_cardBackIcon.sprite = _cardBackPickerSettings.PickerItems[(int)PyramidGameSettings.CardBack].SettingsIcon;
			_cardBackIcon.SetNativeSize();
			_flagIcon.sprite = _flagsPickerSettings.PickerItems[LocalizationManager.GetAllLanguages(true).IndexOf(LocalizationManager.CurrentLanguage)].SettingsIcon;
			_flagIcon.SetNativeSize();
			_removeAdsButton.gameObject.SetActive(ServiceManager.ProfileMonetization == Monetization.Free);
		}

		/// <summary>
		/// Volume is set to full or zero, and the choice is logged as 1 or 0.
		/// </summary>
		public void OnSoundsValueChanged(bool value)
		{
			GameSettings.IsSoundOn = value;
			AudioPlayer.Instance.SetVolume(value ? 1 : 0);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Settings",
				Name = "Set",
				Parameters = new Dictionary<string, object>
				{
					{ "Sounds", System.Convert.ToInt64(value) },
				}
			});
		}

		/// <summary>
		/// Subscribes to both change and close: the icon and setting follow each picker change, and
		/// the close handler only removes the two subscriptions.
		/// </summary>
		public void OnCardFaceClick()
		{
			_pickerWindow = _uiManager.GetWindow<PickerWindow>();
			_pickerWindow.OnPickerChangeValue += HandleCardFaceChanged;
			_pickerWindow.OnPickerClosed += HandleCardFacePickerClosed;
			_pickerWindow.Items = _cardFacePickerSettings.PickerItems;
			_pickerWindow.SelectedIndex = GetCardFaceIndex();
			_uiManager.OpenWindow(_pickerWindow, false);
		}

		/// <summary>
		/// The icon uses the list position; the setting uses the item's Index unless it is -1.
		/// Example: position 2 with Index 5 shows icon 2 and applies CardFaceType 5; Index -1
		/// applies 2.
		/// </summary>
		void HandleCardFaceChanged(int cardFace)
		{
			_cardFaceIcon.sprite = _cardFacePickerSettings.PickerItems[cardFace].SettingsIcon;
			_cardFaceIcon.SetNativeSize();
			if (_cardFacePickerSettings.PickerItems[cardFace].Index != -1)
				cardFace = _cardFacePickerSettings.PickerItems[cardFace].Index;
			StartCoroutine(ChangeCardFaceRoutine(cardFace));
		}

		/// <summary>
		/// Applied at end of frame; a value equal to the current one is skipped, so repeated picks
		/// of the same face log nothing. Values outside the list range log a warning instead of an
		/// analytics event.
		/// </summary>
		IEnumerator ChangeCardFaceRoutine(int cardFace)
		{
			yield return new WaitForEndOfFrame();
			if (GameSettings.CardFace != (CardFaceType)cardFace)
			{
				GameSettings.CardFace = (CardFaceType)cardFace;
				if (cardFace >= 0 && cardFace < _cardFacePickerSettings.PickerItems.Count)
				{
					ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
					{
						Category = "Settings",
						Name = "Set",
						Parameters = new Dictionary<string, object>
						{
							{ "CardFace", _cardFacePickerSettings.PickerItems[cardFace].Name },
						}
					});
				}
				else
				{
					Debug.LogWarning("Not supported cardFace " + cardFace);
				}
			}
		}

		/// <summary>
		/// Removes both card-face subscriptions so a later background or card-back pick does not
		/// also reach the card-face handler.
		/// </summary>
		void HandleCardFacePickerClosed(int cardFace)
		{
			_pickerWindow.OnPickerChangeValue -= HandleCardFaceChanged;
			_pickerWindow.OnPickerClosed -= HandleCardFacePickerClosed;
		}

		/// <summary>
		/// Runs only when the picker closes, so the background changes once, with the picker's
		/// final position used as the BackgroundType value.
		/// </summary>
		void HandleBackgroundChanged(int backType)
		{
			_pickerWindow.OnPickerClosed -= HandleBackgroundChanged;
			if (GameSettings.Background != (BackgroundType)backType)
			{
				GameSettings.Background = (BackgroundType)backType;
				if (backType >= 0 && backType < _backgroundPickerSettings.PickerItems.Count)
				{
					ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
					{
						Category = "Settings",
						Name = "Set",
						Parameters = new Dictionary<string, object>
						{
							{ "Background", _backgroundPickerSettings.PickerItems[backType].Name },
						}
					});
				}
				else
				{
					Debug.LogWarning("Not supported backType " + backType);
				}
			}

			_backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[backType].SettingsIcon;
			_backgroundTypeIcon.SetNativeSize();
		}


		/// <summary>
		/// Only OnPickerClosed is subscribed, so background and card back are applied on close, not
		/// live.
		/// </summary>
		public void OnBackgroundChangeClick()
		{
			_pickerWindow = _uiManager.GetWindow<PickerWindow>();
			_pickerWindow.OnPickerClosed += HandleBackgroundChanged;
			_pickerWindow.Items = _backgroundPickerSettings.PickerItems;
			_pickerWindow.SelectedIndex = (int)GameSettings.Background;
			_uiManager.OpenWindow(_pickerWindow, false);
		}

		/// <summary>
		/// Uses the separate FlagsPickerWindow; the selected index is the current language's
		/// position in the same list HandleLanguageChanged indexes.
		/// </summary>
		public void OnFlagClick()
		{
			FlagsPickerWindow pickerWindow = _uiManager.GetWindow<FlagsPickerWindow>();
			pickerWindow.OnPickerClosed += HandleLanguageChanged;
			pickerWindow.Items = _flagsPickerSettings.PickerItems;
			pickerWindow.SelectedIndex = LocalizationManager.GetAllLanguages(true).IndexOf(LocalizationManager.CurrentLanguage);
			_uiManager.OpenWindow(pickerWindow, false);
		}

		/// <summary>
		/// languageId indexes GetAllLanguages(true) and the flags list alike. Analytics and the
		/// icon update come before the language switch; text sizing reruns even when the language
		/// is unchanged.
		/// </summary>
		void HandleLanguageChanged(int languageId)
		{
			FlagsPickerWindow pickerWindow = _uiManager.GetWindow<FlagsPickerWindow>();
			pickerWindow.OnPickerClosed -= HandleLanguageChanged;
			List<string> languages = LocalizationManager.GetAllLanguages(true);
			string language = languages[languageId];
			if (language != LocalizationManager.CurrentLanguage)
			{
				ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
				{
					Category = "Settings",
					Name = "Set",
					Parameters = new Dictionary<string, object>
					{
						{ "Language", _flagsPickerSettings.PickerItems[languageId].Name },
					}
				});
				_flagIcon.sprite = _flagsPickerSettings.PickerItems[languageId].SettingsIcon;
				_flagIcon.SetNativeSize();
				LocalizationManager.CurrentLanguage = language;
			}
			SetEqualTextSize();
		}

		protected override void OnLocalizeCall()
		{
			SetEqualTextSize();
		}

		public void OnCardBackClick()
		{
			_pickerWindow = _uiManager.GetWindow<PickerWindow>();
			_pickerWindow.OnPickerClosed += HandleCardBackChanged;
			_pickerWindow.Items = _cardBackPickerSettings.PickerItems;
			_pickerWindow.SelectedIndex = (int)PyramidGameSettings.CardBack;
			_uiManager.OpenWindow(_pickerWindow, false);
		}

		/// <summary>
		/// Like the background handler: applied on close, logged only when changed, and the icon
		/// always updated.
		/// </summary>
		void HandleCardBackChanged(int cardBack)
		{
			_pickerWindow.OnPickerClosed -= HandleCardBackChanged;
			if (PyramidGameSettings.CardBack != (CardBackType)cardBack)
			{
				PyramidGameSettings.CardBack = (CardBackType)cardBack;
				if (cardBack >= 0 && cardBack < _cardBackPickerSettings.PickerItems.Count)
				{
					ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
					{
						Category = "Settings",
						Name = "Set",
						Parameters = new Dictionary<string, object>
						{
							{ "CardBack", _cardBackPickerSettings.PickerItems[cardBack].Name },
						}
					});
				}
				else
				{
					Debug.LogWarning("Not supported cardBack " + cardBack);
				}
			}

			_cardBackIcon.sprite = _cardBackPickerSettings.PickerItems[cardBack].SettingsIcon;
			_cardBackIcon.SetNativeSize();
		}

		public void OnRulesButtonClicked()
		{
			Debug.LogWarning("TODO: Show RulesWindow!");
			_uiManager.OpenWindow(_uiManager.GetWindow<ScoringWindow>(), true);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Scoring",
			});
		}

		public void OnTutorialButtonClicked()
		{
			_uiManager.OpenWindow(_uiManager.GetWindow<TutorialWindow>(), false);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Tutorial",
			});
		}

		public void OnLikeButtonClicked()
		{
			ServiceManager.Browser.OpenBrowser(ServiceManager.ProfileFbPageLink);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Social",
				Label = "FB",
			});
		}

		public void OnFollowButtonClicked()
		{
			ServiceManager.Browser.OpenBrowser(ServiceManager.ProfileTwitterLink);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Social",
				Label = "Twitter",
			});
		}

		public void OnInviteButtonClicked()
		{
			// Format arguments are the localized app name then the share link.
			string shareText = string.Format(ScriptLocalization.INVITE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink);
			ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, shareText);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Invite",
			});
		}

		public void OnRateButtonClicked()
		{
			ServiceManager.RateController.Rate();
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Rate",
			});
		}

		public void OnShareButtonClicked()
		{
			// Logs the same Info/Invite event as OnInviteButtonClicked, so analytics cannot tell
			// the two buttons apart.
			string shareText = string.Format(ScriptLocalization.INVITE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink);
			ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, shareText);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Invite",
			});
		}

		public void OnCustomerSupportButtonClicked()
		{
			ServiceManager.Browser.OpenCustomerSupport();
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Customer_Support",
			});
		}

		public void OnPrivacyPolicyButtonClicked()
		{
			ServiceManager.Browser.OpenBrowser(ServiceManager.ProfilePrivacyPolicyLink);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Privacy_Policy",
			});
		}

		public void OnRemoveAdsButtonClicked()
		{
			// Remove-ads and more-games open their URLs with Application.OpenURL rather than
			// ServiceManager.Browser.
			Application.OpenURL(ServiceManager.ProfileRemoveAdsUrl);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Remove_Ads",
			});
		}

		public void OnMoreGamesButtonClicked()
		{
			Application.OpenURL(ServiceManager.ProfilePublisherPageUrl);
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "More_Games",
			});
		}

		public void OnStatisticsButtonClicked()
		{
			_uiManager.OpenWindow(_uiManager.GetWindow<StatisticsMenuWindow>(), true);
		}

		public void OnDoneButtonClicked()
		{
			_uiManager.CloseActiveWindow();
		}

		protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
		{
			base.HandleOrientationChanged(orientation, screenSize);
			// Anchors are set first so text sizing measures the new layout.
			SetAnchors(orientation);
			SetEqualTextSize();
		}

		/// <summary>
		/// Every child layout element gets the same min/max pair for the current orientation.
		/// </summary>
		void SetAnchors(Orientation orientation)
		{
			if (_layoutElements == null)
				_layoutElements = GetComponentsInChildren<UILayoutElement>();
			for (int i = 0; i < _layoutElements.Length; i++)
				_layoutElements[i].SetAnchors(orientation == Orientation.Landscape ? _landscapeAnchorMin : _portraitAnchorMin,
					orientation == Orientation.Landscape ? _landscapeAnchorMax : _portraitAnchorMax);
		}

		/// <summary>
		/// When active, waits one frame before sizing; when inactive, sizes at once, since a
		/// coroutine cannot start there.
		/// </summary>
		void SetEqualTextSize()
		{
			if (gameObject.activeSelf && gameObject.activeInHierarchy)
				StartCoroutine(SetUpTextsRoutine());
			else
				SetUpTexts();
		}

		IEnumerator SetUpTextsRoutine()
		{
			yield return null;
			SetUpTexts();
		}

		void SetUpTexts()
		{
			for (int i = 0; i < _textsForSetMin.Length; i++)
				_textsForSetMin[i].SetUp();
		}

		/// <summary>
		/// Returns the list position whose Index matches the current CardFace; with no match it
		/// falls back to the enum value itself, e.g. CardFace 3 with no item Index 3 gives position
		/// 3.
		/// </summary>
		int GetCardFaceIndex()
		{
			int index = (int)GameSettings.CardFace;
			for (int i = 0; i < _cardFacePickerSettings.PickerItems.Count; i++)
			{
				if (_cardFacePickerSettings.PickerItems[i].Index == (int)GameSettings.CardFace)
				{
					index = i;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Editor context-menu action that fills the serialized text array with every UIMinTextSize
		/// in the children.
		/// </summary>
		[ContextMenu("Get UIMinTextSize")]
		void GetTexts()
		{
			_textsForSetMin = GetComponentsInChildren<UIMinTextSize>();
		}
	}
}
