/*
 * Pauses the game while shown, shows a portrait or landscape layout, and starts a new deal in a
 * chosen mode or restarts the current one. Open makes the two background images transparent,
 * pauses through Communicator, hides the banner and subscribes to the UI manager's window-opened
 * event, whose handler shows the native ad unless this is the first load. Close undoes the pause,
 * banner and subscription and hides the ad. The first-load flag read in Open picks a taller bottom
 * panel with the replay/resume buttons hidden. Text sizing and landscape icon scaling rerun on
 * open, rotation and relocalization, usually after a one-frame wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Pyramid.UI
{
	using Common;
	using LanvaRa.UI;

	internal class PauseWindow : UIWindow
	{
		/// <summary>
		/// Extra bottom-panel height added on first load, before it is multiplied by the screen's
		/// long-side to short-side ratio in Open.
		/// </summary>
		[SerializeField] float _firstTimePortraitOffset = 180f;
		/// <summary>
		/// Height the first landscape mode button is compared with; a shorter button shrinks every
		/// landscape mode image by the same ratio.
		/// </summary>
		[SerializeField] float _preferedLandscapeButtonHeight = 247f;
		[SerializeField] GameObject _portraitWindow;
		[SerializeField] GameObject _landscapeWindow;
		[SerializeField] Image _backgroundLeft;
		[SerializeField] Image _backgroundTop;
		[SerializeField] UINativeAdView _nativeAdView;
		[SerializeField] Toggle _solvableOnlyLandscape;
		[SerializeField] Toggle _solvableOnlyPortrait;
		[SerializeField] GameObject _replayAndResumeButtonsPortrait;
		[SerializeField] GameObject _replayAndResumeButtonsLandscape;
		[SerializeField] RectTransform _bottomPanel;
		[SerializeField] RectTransform[] _landscapeModeButtons;
		[SerializeField] RectTransform[] _landscapeButtonModeImages;
		/// <summary>
		/// Bottom panel height captured on the first Open; -1 means not yet captured, so later
		/// opens restore from the original height rather than an enlarged one.
		/// </summary>
		private float _startSizeDeltaY = -1f;
		/// <summary>
		/// Copy of IsNewVersionFirstLoad taken in Open, so orientation changes and the ad handler
		/// follow the layout chosen at open even if the setting changes later.
		/// </summary>
		private bool _isFirstLoad;


		[SerializeField] private UIMinTextSize[] _buttonsTexts;

		public override void Open(System.Action done)
		{
			// Repeated Open calls return here, so HandleWindowOpened is never subscribed twice and
			// the panel height is not added to again.
			if (_isOpened)
				return;
			// Only alpha is cleared and RGB is kept; these same images are later passed to the
			// native ad view's Show.
			var imageTopColor = _backgroundTop.color;
			_backgroundTop.color = new Color(imageTopColor.r, imageTopColor.g, imageTopColor.b, 0);

			var imageLeftColor = _backgroundLeft.color;
			_backgroundLeft.color = new Color(imageLeftColor.r, imageLeftColor.g, imageLeftColor.b, 0);

			// Pausing happens before base.Open and is undone in Close, so every successful open
			// must be paired with a close.
			ServiceManager.Communicator.Pause(true);
			base.Open(done);
			// The ad view is positioned against this window's rect and starts with a fully
			// transparent panel.
			_nativeAdView.SetScreenRectTransform((RectTransform)transform);
			_nativeAdView.Panel.alpha = 0f;

			// Removed again in Close; the ad appears only when the UI manager raises
			// OnWindowOpened.
			_uiManager.OnWindowOpened += HandleWindowOpened;
			_isFirstLoad = PyramidGameSettings.IsNewVersionFirstLoad;

			if (_startSizeDeltaY < 0)
				_startSizeDeltaY = _bottomPanel.sizeDelta.y;

			if (_isFirstLoad)
			{
				// Long side is divided by short side whatever the orientation: 1920x1080 or
				// 1080x1920 both give 1920/1080 ≈ 1.78, so the default 180 adds about 320.
				float preferedScreenHeight = Screen.height;
				float preferedScreenWidth = Screen.width;
				if (preferedScreenWidth > preferedScreenHeight)
				{
					preferedScreenHeight = preferedScreenWidth;
					preferedScreenWidth = Screen.height;
				}
				var addToSizeDeltaY = _firstTimePortraitOffset * (preferedScreenHeight / preferedScreenWidth);
				_bottomPanel.sizeDelta = new Vector2(_bottomPanel.sizeDelta.x, _startSizeDeltaY + addToSizeDeltaY);
				// On first load the replay and resume buttons are hidden in both layouts, leaving
				// the mode buttons.
				_replayAndResumeButtonsPortrait.SetActive(false);
				_replayAndResumeButtonsLandscape.SetActive(false);
			}
			else
			{
				// Resets the height so an enlargement from an earlier first-load open does not
				// carry over.
				_bottomPanel.sizeDelta = new Vector2(_bottomPanel.sizeDelta.x, _startSizeDeltaY);
				_replayAndResumeButtonsPortrait.SetActive(true);
				_replayAndResumeButtonsLandscape.SetActive(true);
			}
			SetTexts();

			SetUpLandscapeButtons(CurrentOrientation);
			ServiceManager.BannerAdsController.BannerVisible = false;
		}

		public override void Close(System.Action done)
		{
			_uiManager.OnWindowOpened -= HandleWindowOpened;
			ServiceManager.Communicator.Pause(false);
			base.Close(done);
			ServiceManager.BannerAdsController.BannerVisible = true;
			_nativeAdView.Hide();
		}

		protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
		{
			base.HandleOrientationChanged(orientation, screenSize);
			if (orientation == Orientation.Landscape)
			{
				_portraitWindow.SetActive(false);
				_landscapeWindow.SetActive(true);
			}
			else
			{
				_portraitWindow.SetActive(true);
				_landscapeWindow.SetActive(false);
			}
			// On first load the ad is never shown, so it is not reoriented either.
			if (!_isFirstLoad)
				_nativeAdView.ChangeOrientation(orientation == Orientation.Landscape, _uiManager.DzOffsetMinScaled.x);
			SetTexts();
			SetUpLandscapeButtons(orientation);
		}

		protected override void OnLocalizeCall()
		{
			SetTexts();
		}

		/// <summary>
		/// Each mode button sets the mode, starts a deal and closes the window; only the portrait
		/// toggle is read, which works because the two toggle handlers keep both toggles equal.
		/// Clearing the first-load flag makes the next Open use the normal layout.
		/// </summary>
		public void OnStandartModeButtonClicked()
		{
			PyramidGameSettings.PyramidMode = PyramidMode.Standart;
			ServiceManager.Communicator.Play(_solvableOnlyPortrait.isOn ? DealType.Winning : DealType.Random);
			PyramidGameSettings.IsNewVersionFirstLoad = false;
			_uiManager.CloseActiveWindow();

		}

		public void OnGizaModeButtonClicked()
		{
			PyramidGameSettings.PyramidMode = PyramidMode.Giza;
			ServiceManager.Communicator.Play(_solvableOnlyPortrait.isOn ? DealType.Winning : DealType.Random);
			PyramidGameSettings.IsNewVersionFirstLoad = false;
			_uiManager.CloseActiveWindow();
		}

		public void OnSevenModeButtonClicked()
		{
			PyramidGameSettings.PyramidMode = PyramidMode.Seven;
			ServiceManager.Communicator.Play(_solvableOnlyPortrait.isOn ? DealType.Winning : DealType.Random);
			PyramidGameSettings.IsNewVersionFirstLoad = false;
			_uiManager.CloseActiveWindow();

		}

		/// <summary>
		/// Restarts the current deal without changing mode or the first-load flag.
		/// </summary>
		public void OnReplayButtonClicked()
		{
			ServiceManager.Communicator.Play(DealType.Restart);
			_uiManager.CloseActiveWindow();
		}

		public void OnDailyDealsClicked()
		{
			_uiManager.OpenWindow(_uiManager.GetWindow<DailyDealWindow>(), false);
		}

		/// <summary>
		/// Mirrors one solvable-only toggle into the other so both layouts show the same state.
		/// </summary>
		public void OnSolvableOnlyLandscapeClicked()
		{
			_solvableOnlyPortrait.isOn = _solvableOnlyLandscape.isOn;
		}

		public void OnSolvableOnlyPortraitClicked()
		{
			_solvableOnlyLandscape.isOn = _solvableOnlyPortrait.isOn;
		}

		public void OnCloseButtonClicked()
		{
			_uiManager.CloseActiveWindow();
		}

		/// <summary>
		/// A tap on the backdrop closes the window only on first load or for paid profiles;
		/// otherwise it does nothing.
		/// </summary>
		public void OnBlackBackClicked()
		{
			if (PyramidGameSettings.IsNewVersionFirstLoad || ServiceManager.ProfileMonetization == Monetization.Paid)
				OnCloseButtonClicked();
		}

		/// <summary>
		/// Can be called before Open so the ad has loaded by the time HandleWindowOpened shows it.
		/// </summary>
		public void PreloadNativeAd()
		{
			_nativeAdView.Preload();
		}

		private void HandleWindowOpened(UIWindow window)
		{
			if (!_isFirstLoad)
				_nativeAdView.Show(_backgroundTop, _backgroundLeft);
		}

		/// <summary>
		/// In landscape on an active object, scaling waits a frame so button rects reflect the new
		/// layout; otherwise it runs at once, because Unity cannot start a coroutine on an inactive
		/// GameObject.
		/// </summary>
		void SetUpLandscapeButtons(Orientation orientation)
		{
			if (gameObject.activeSelf && gameObject.activeInHierarchy && orientation == Orientation.Landscape)
				StartCoroutine(SetUpLandscapeButtonsRoutine());
			else
				SetUpLandscapeButtonScales();
		}

		IEnumerator SetUpLandscapeButtonsRoutine()
		{
			yield return null;
			SetUpLandscapeButtonScales();
		}

		/// <summary>
		/// Only the first button's height is measured. scale = height / preferred when shorter,
		/// e.g. 185.25 / 247 = 0.75; taller buttons keep 1, so images never grow.
		/// </summary>
		void SetUpLandscapeButtonScales()
		{
			float scale = 1;
			if (_landscapeModeButtons[0].rect.height < _preferedLandscapeButtonHeight)
			{
				scale = 1 / (_preferedLandscapeButtonHeight / _landscapeModeButtons[0].rect.height);
			}
			for (int i = 0; i < _landscapeButtonModeImages.Length; i++)
			{
				_landscapeButtonModeImages[i].localScale = new Vector3(scale, scale, 1);
			}
		}

		/// <summary>
		/// When inactive nothing runs; the texts are set up again on the next Open or orientation
		/// change.
		/// </summary>
		void SetTexts()
		{
			if (gameObject.activeInHierarchy && gameObject.activeSelf)
				StartCoroutine(SetTextsRoutine());
		}

		IEnumerator SetTextsRoutine()
		{
			yield return null;
			for (int i = 0; i < _buttonsTexts.Length; i++)
				_buttonsTexts[i].SetUp();
		}
	}
}
